/*
 * Shows a bundled HTML page offering standard and business subscriptions as a lazily created
 * single instance. After each load it sends both prices to SetPrice. UpdatePlansInfo then chooses
 * which offers the page shows from the current plan, the license mode and ShowOnlyBusiness. Clicks
 * on page elements map to purchase, restore, legal-page and terms handlers.
 */
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.VelvarioTracking;
using Foundation;

namespace Velvario.ProjectMac.Dialogs.TGF
{
	public class StoreSubscribeProjectPlanDialog : HtmlDialogHost
	{
		private static StoreSubscribeProjectPlanDialog instance;
	    /// <summary>
	    /// Set by callers to hide the standard offer; it takes effect on the next load or
	    /// UpdatePlansInfo call.
	    /// </summary>
	    public bool ShowOnlyBusiness = false;

		public static StoreSubscribeProjectPlanDialog Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new StoreSubscribeProjectPlanDialog();
				}
				return instance;
			}
		}

		private StoreSubscribeProjectPlanDialog()
		{
			Size = new System.Drawing.Size(700, 634);
			Html = ReadHtmlFromProject("SubscriptionsMac.SubscriptionPlans_AppleStore.html");
			ClickHandlersById.Add("link-more-info", MoreInformation);
			ClickHandlersById.Add("link-terms-of-use", TermsOfUse);
			ClickHandlersById.Add("link-privacy-policy", PrivacyPolicy);
			ClickHandlersById.Add("link-subscription-terms", SubscriptionTerms);
			ClickHandlersById.Add("link-restore-subscription", Restore);
			ClickHandlersById.Add("button-buy-standard", PurchaseStandardSubscription);
			ClickHandlersById.Add("button-buy-business", PurchaseBusinessSubscription);
		}

		public void PurchaseStandardSubscription()
		{
			AppDelegate.PurchaseEdtior();
		}

		public void PurchaseBusinessSubscription()
		{
			AppDelegate.PurchaseBusiness();
		}

		public void TermsOfUse()
		{
			MacUtils.OpenUrl("https://www.scheduler-app.example/terms/");
		}

		public void PrivacyPolicy()
		{
			MacUtils.OpenUrl("https://www.scheduler-app.example/privacy/");
		}

		public void SubscriptionTerms()
		{
			new SubscriptionTermsDialog().showDialog();
		}

		public void Restore()
		{
			SubscriptionWindow.Instance.RefreshData();
			SubscriptionWindow.Instance.showDialog();
		}

		public void MoreInformation()
		{
			MacUtils.OpenUrl("https://www.scheduler-app.example/articles/macstorepv/");
		}

		public void UpdatePlansInfo()
		{
		    // The standard offer is hidden when a standard plan is active, the license is already
		    // EDIT, or ShowOnlyBusiness is set. The business trial is also hidden, but only for an
		    // EDIT license without sign-in.
		    if (UPSHelper.Instance.IsActiveStandardPlan() || AppDelegate.LicenseMode == LicenseModeEnum.EDIT || ShowOnlyBusiness)
			{
				CallJavascript("HideStandardSubscription()");
				if (!UPSHelper.Instance.IsLoggedIn() && AppDelegate.LicenseMode == LicenseModeEnum.EDIT)
				{
					CallJavascript("HideBusinessTrial()");
				}
			}
			else
			{
				CallJavascript("ShowBothSubscriptions()");
			}
		}

		public override void OnFinishedLoad(string url)
		{
			// Prices are set before the visibility calls; the first argument is the editor price
			// and the second the business price.
			CallJavascript("SetPrice('" + GetPrice(false) + "','" + GetPrice(true) + "')");
			UpdatePlansInfo();
		}

		private string GetPrice(bool isForBusiness)
		{
			// Editor and business keys are read separately. Empty values fall back to "$" and to
			// "129.99" or "199.99", so with nothing stored the page gets "$129.99" and "$199.99".
			var currencySymbol = isForBusiness ? NSUserDefaults.StandardUserDefaults.StringForKey("BusinessCurrencySymbol") : NSUserDefaults.StandardUserDefaults.StringForKey("EditorCurrencySymbol");
			var price = isForBusiness ? NSUserDefaults.StandardUserDefaults.StringForKey("BusinessPrice") : NSUserDefaults.StandardUserDefaults.StringForKey("EditorPrice");
			currencySymbol = string.IsNullOrEmpty(currencySymbol) ? "$" : currencySymbol;
			if (isForBusiness)
			{
				price = string.IsNullOrEmpty(price) ? "199.99" : price;
			}
			else
			{
				price = string.IsNullOrEmpty(price) ? "129.99" : price;
			}
			return string.Format("{0}{1}", currencySymbol, price);
		}
	}
}
