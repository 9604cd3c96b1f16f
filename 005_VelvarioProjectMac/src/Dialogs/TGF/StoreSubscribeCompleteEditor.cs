/*
 * Shows a bundled HTML subscription page for the editor purchase as a lazily created single
 * instance. Element ids map to handlers that buy, restore, open legal pages or show the
 * subscription terms dialog.
 */
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.VelvarioTracking;
using AppKit;
using Foundation;

namespace Velvario.ProjectMac.Dialogs.TGF
{
	public class StoreSubscribeCompleteEditor : HtmlDialogHost
	{
		private static StoreSubscribeCompleteEditor instance;

		public static StoreSubscribeCompleteEditor Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new StoreSubscribeCompleteEditor();
				}
				return instance;
			}
		}

		private StoreSubscribeCompleteEditor()
		{
			Size = new System.Drawing.Size(520, 574);
			Html = ReadHtmlFromProject("SubscriptionsMac.SubscribeProjectPlan_AppleStore.html");
			ClickHandlersById.Add("purchase", Subscribe);
			ClickHandlersById.Add("terms-of-use", TermsOfUse);
			ClickHandlersById.Add("privacy-policy", PrivacyPolicy);
			ClickHandlersById.Add("subscriptions-terms", SubscriptionTerms);
			ClickHandlersById.Add("restore", Restore);
		}

		public void Subscribe()
		{
			AppDelegate.PurchaseEdtior();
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
			AppDelegate.RestoreEditor();
		}

		/// <summary>
		/// Reads the stored editor symbol and price after each load, falling back separately to "$"
		/// and "129.99", so an empty store shows "$129.99". The plan dialogs read the same keys.
		/// </summary>
		public override void OnFinishedLoad(string url)
		{
			var currencySymbol = NSUserDefaults.StandardUserDefaults.StringForKey("EditorCurrencySymbol");
			var price = NSUserDefaults.StandardUserDefaults.StringForKey("EditorPrice");
            
			currencySymbol = string.IsNullOrEmpty(currencySymbol) ? "$" : currencySymbol;
			price = string.IsNullOrEmpty(price) ? "129.99" : price;
            
			var fullPrice = $"{currencySymbol}{price}";
			CallJavascript("SetPrice('" + fullPrice + "')");
		}
	}
}
