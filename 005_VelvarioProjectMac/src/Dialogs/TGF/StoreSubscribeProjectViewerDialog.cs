/*
 * Shows a bundled HTML plan page for viewer users as a lazily created single instance, offering
 * standard and business subscriptions and, optionally, an advanced viewer option. ShowDialog
 * resets DialogResult, applies the option flag and plan visibility, then shows the window.
 * OnFinishedLoad repeats the price and visibility calls after each page load. Choosing the
 * advanced viewer option closes the dialog with DialogResult set for the caller to read.
 */
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.VelvarioTracking;
using Foundation;
using AppKit;

namespace Velvario.ProjectMac.Dialogs.TGF
{
	public class StoreSubscribeProjectViewerDialog : HtmlDialogHost
	{
		/// <summary>
		/// NotSet is restored at each ShowDialog; only the advanced viewer button sets
		/// ShowAdvancedViewer.
		/// </summary>
		public enum DialogResults
		{
			NotSet,
			ShowAdvancedViewer
		};

		private static StoreSubscribeProjectViewerDialog instance;

		/// <summary>
		/// Read on each load; ShowDialog overwrites it from its argument.
		/// </summary>
		public bool ShowAdvancedViewerOption = true;

		public DialogResults DialogResult { get; private set; }

		public static StoreSubscribeProjectViewerDialog Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new StoreSubscribeProjectViewerDialog();
				}
				return instance;
			}
		}

		private StoreSubscribeProjectViewerDialog()
		{
			Size = new System.Drawing.Size(700, 664);
			Html = ReadHtmlFromProject("SubscriptionsMac.SubscriptionPlansViewer_AppleStore.html");
			ClickHandlersById.Add("link-more-info", MoreInformation);
			ClickHandlersById.Add("link-terms-of-use", TermsOfUse);
			ClickHandlersById.Add("link-privacy-policy", PrivacyPolicy);
			ClickHandlersById.Add("link-subscription-terms", SubscriptionTerms);
			ClickHandlersById.Add("link-restore-subscription", Restore);
			ClickHandlersById.Add("button-buy-standard", PurchaseStandardSubscription);
			ClickHandlersById.Add("button-buy-business", PurchaseBusinessSubscription);
			ClickHandlersById.Add("button-advanced-viewer", ShowAdvancedViewerDialog);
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
			MacUtils.OpenUrl("https://filereader-site.example/terms");
		}

		public void PrivacyPolicy()
		{
			MacUtils.OpenUrl("https://filereader-site.example/privacy");
		}

		public void SubscriptionTerms()
		{
			new SubscriptionTermsDialog().showDialog();
		}

		public void ShowAdvancedViewerDialog()
		{
			// The result is set before Close so it is already available when the dialog's closing
			// is observed.
			DialogResult = DialogResults.ShowAdvancedViewer;
			Close();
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

		public override void OnFinishedLoad(string url)
		{
			CallJavascript("SetPrice('" + GetPrice(false) + "','" + GetPrice(true) + "')");
			if (ShowAdvancedViewerOption)
			{
				CallJavascript("ShowAdvancedViewerOption()");
			}
			else
			{
				CallJavascript("HideAdvancedViewerOption()");
			}
			UpdatePlansInfo();
		}

		/// <summary>
		/// Unlike the plan dialog, this has no business-only flag or business trial handling. The
		/// standard offer is hidden for an active standard plan or an EDIT license.
		/// </summary>
		private void UpdatePlansInfo()
		{
			if (UPSHelper.Instance.IsActiveStandardPlan() || AppDelegate.LicenseMode == LicenseModeEnum.EDIT)
			{
				CallJavascript("HideStandardSubscription()");
			}
			else
			{
				CallJavascript("ShowBothSubscriptions()");
			}
		}

		private string GetPrice(bool isForBusiness)
		{
			// Uses the same fallback as the plan dialog: with nothing stored, editor gives
			// "$129.99" and business gives "$199.99".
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

		public void ShowDialog(bool showAdvancedViewerOption = true)
		{
			// Resetting here stops a result from an earlier showing of the reused instance from
			// carrying into this one.
			DialogResult = DialogResults.NotSet;
			ShowAdvancedViewerOption = showAdvancedViewerOption;
			UpdatePlansInfo();
			Window.OrderFront(this);
			if (ShowAdvancedViewerOption)
			{
				CallJavascript("ShowAdvancedViewerOption()");
			}
			else
			{
				CallJavascript("HideAdvancedViewerOption()");
			}
			showDialog();
		}
	}
}
