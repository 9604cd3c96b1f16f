/*
 * Shows a bundled HTML purchase page for the advanced viewer subscription as a lazily created
 * single instance. Element ids are mapped to handlers that start the purchase, open legal pages in
 * the browser, show the terms dialog or open the subscription window for restoring. After each
 * load the page receives the stored price through SetPrice.
 */
using AppKit;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.VelvarioTracking;
using Foundation;

namespace Velvario.ProjectMac.Dialogs.TGF
{
	public class StoreSubscribeAdvancedViewer : HtmlDialogHost
	{
		private static StoreSubscribeAdvancedViewer instance;

		public static StoreSubscribeAdvancedViewer Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new StoreSubscribeAdvancedViewer();
				}
				return instance;
			}
		}

		private StoreSubscribeAdvancedViewer()
		{
			Size = new System.Drawing.Size(700, 634);
			Html = ReadHtmlFromProject("SubscriptionsMac.AdvancedViewerSubscription.html");
			ClickHandlersById.Add("link-more-info", MoreInformation);
			ClickHandlersById.Add("link-terms-of-use", TermsOfUse);
			ClickHandlersById.Add("link-privacy-policy", PrivacyPolicy);
			ClickHandlersById.Add("link-subscription-terms", SubscriptionTerms);
			ClickHandlersById.Add("link-restore-subscription", Restore);
			ClickHandlersById.Add("button-buy-advanced", PurchaseAdvancedSubscription);
		}

		public void PurchaseAdvancedSubscription()
		{
			AppDelegate.PurchaseViewer();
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

		public void Restore()
		{
			// RefreshData runs before showDialog so the window opens with current subscription
			// data.
			SubscriptionWindow.Instance.RefreshData();
			SubscriptionWindow.Instance.showDialog();
		}

		public void MoreInformation()
		{
			MacUtils.OpenUrl("https://www.scheduler-app.example/articles/macstorepv/");
		}

		public override void OnFinishedLoad(string url)
		{
			CallJavascript("SetPrice('" + GetPrice() + "')");
		}

		/// <summary>
		/// Falls back for each part separately: with nothing stored the result is "$19.99", and a
		/// stored symbol "€" with price "21.99" gives "€21.99". The value is inserted into the
		/// script call as a single-quoted string.
		/// </summary>
		private string GetPrice()
		{
			var currencySymbol = NSUserDefaults.StandardUserDefaults.StringForKey("ViewerCurrencySymbol");
			var price = NSUserDefaults.StandardUserDefaults.StringForKey("ViewerPrice");
            
			currencySymbol = string.IsNullOrEmpty(currencySymbol) ? "$" : currencySymbol;
			price = string.IsNullOrEmpty(price) ? "19.99" : price;
			return string.Format("{0}{1}", currencySymbol, price);
		}

		public void showDialog()
		{
			Window.OrderFront(this);
			base.showDialog();
		}
	}
}
