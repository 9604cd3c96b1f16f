/*
 * Shows a campaign banner as an HTML page inside a web view and routes the page's two buttons back
 * into native code. SetupCampaign sets the banner and button text for the campaign type, registers
 * the click handlers, loads an embedded HTML page and shows the bar. When the page finishes
 * loading, the delegate calls OnWebViewFinishedLoad, which injects the stored text and makes each
 * button navigate to its own id. The delegate catches that navigation, stops it and passes the URL
 * to HandleUrlNavigation, which runs the matching handler.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using SolroTro;
using SolroTro.src;
using SolroTro.src.Models;
using Velvario.ProjectMac.Dialogs.TGF;
using System.Collections.Generic;
using System.IO;
using System;
using WebKit;
using System.Reflection;

namespace Velvario.ProjectMac
{
	public class CampaignBar : NSView
	{
		public bool IsVisible { get => !Hidden; set => Hidden = !value; }

		private WebView webView;
		Dictionary<string, Action> _clickHandlersById = new Dictionary<string, Action>();
		string m_BannerText;
		string m_CtaButtonText;
		Campaign _campaign;
		public Action ClosedCampaignBar;


		public CampaignBar(CGRect frame) : base(frame)
		{
			// Keeps only the size of the given frame; the origin is reset to 0,0.
			Frame = new CGRect(0, 0, frame.Width, frame.Height);
			AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
			Initialize();
		}
		public CampaignBar(NativeHandle handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public CampaignBar(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		/// <summary>
		/// All three constructors call this. It creates the web view with this view's frame and
		/// with the load delegate that calls back into this bar, then hides the bar until
		/// SetupCampaign shows it.
		/// </summary>
		void Initialize()
		{
			webView = new WebView(Frame)
			{
				AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable,
				FrameLoadDelegate = new CampaignBarWebViewDelegate(this)
			};
			AddSubview(webView);
			IsVisible = false;
		}
		/// <summary>
		/// Clearing first drops any handlers left from an earlier campaign. The keys are the button
		/// ids that the injected scripts navigate to. The campaign is kept so OnCtaButtonClicked
		/// can choose the right dialog.
		/// </summary>
		public void InitButtonEvents(Campaign campaign)
		{
			_campaign = campaign;
			_clickHandlersById.Clear();
			_clickHandlersById.Add("cta-btn", OnCtaButtonClicked);
			_clickHandlersById["close-btn"] = OnCloseClicked;
		}

		/// <summary>
		/// A campaign value other than A, B, C or D falls through the switch and does nothing.
		/// </summary>
		void OnCtaButtonClicked()
		{
			switch (_campaign)
			{
				case Campaign.A:
					OnCtaButtonCampaignAClicked();
					break;
				case Campaign.B:
					OnCtaButtonCampaignBClicked();
					break;
				case Campaign.C:
					OnCtaButtonCampaignCClicked();
					break;
				case Campaign.D:
					OnCtaButtonCampaignDClicked();
					break;
			}
		}

		void OnCtaButtonCampaignAClicked()
		{
			// Each CTA handler runs on the main thread and shows its dialog. After showDialog
			// returns, it asks the current document, if there is one, to refresh its banner.
			BeginInvokeOnMainThread(() =>
			{
				var dialog = new CampaignsUpdatePaymentMethodDialog("campaignA");
				dialog.showDialog();				
				MyDocument.CurrentDocument?.RefreshCampaignBanner();
			});
		}
		void OnCtaButtonCampaignBClicked()
		{
			BeginInvokeOnMainThread(() =>
			{
				var dialog = new CampaignsEnableAutoRenewDialog();
				dialog.showDialog();				
				// ShowManagePlan is read only after showDialog returns, so it reflects what was
				// chosen in the dialog.
				if (dialog.ShowManagePlan)
				{
					UPSHelper.Instance.HandleManagePlan();
				}
				MyDocument.CurrentDocument?.RefreshCampaignBanner();
			});
		}
		void OnCtaButtonCampaignCClicked()
		{
			BeginInvokeOnMainThread(() =>
			{
				var dialog = new CampaignsRenewDialog();
				dialog.showDialog();
				MyDocument.CurrentDocument?.RefreshCampaignBanner();
			});

		}
		void OnCtaButtonCampaignDClicked()
		{
			BeginInvokeOnMainThread(() =>
			{
				var dialog = new CampaignsUpdatePaymentMethodDialog("campaignD");
				dialog.showDialog();				
				MyDocument.CurrentDocument?.RefreshCampaignBanner();
			});
		}

		/// <summary>
		/// Hides the bar before notifying any listener on ClosedCampaignBar.
		/// </summary>
		protected void OnCloseClicked()
		{
			IsVisible = false;
			ClosedCampaignBar?.Invoke();
		}

		/// <summary>
		/// Order matters here: both text fields must be set before the HTML starts loading, because
		/// OnWebViewFinishedLoad reads them when loading ends.
		/// </summary>
		public void SetupCampaign(CampaignDetailsForTeamResponse campaign)
		{
			SetUpContent(campaign);

			InitButtonEvents(campaign.CampaignType);
			webView.MainFrame.LoadHtmlString(ReadHtmlContent(), new NSUrl(string.Empty));
			IsVisible = true;
		}


		public void SetUpContent(CampaignDetailsForTeamResponse campaign)
		{
			switch (campaign.CampaignType)
			{
				case Campaign.A:
					m_BannerText = string.Format(AppDelegate.lang.ValueForKey("CampaignA_BannerText"), campaign.Discount);
					m_CtaButtonText = AppDelegate.lang.ValueForKey("CampaignA_BannerButtonText");
					break;
				case Campaign.B:
					m_BannerText = string.Format(AppDelegate.lang.ValueForKey("CampaignB_BannerText"), campaign.Discount);
					m_CtaButtonText = AppDelegate.lang.ValueForKey("CampaignB_BannerButtonText");
					break;
				case Campaign.C:
					// Counts whole days from today's date to the subscription finish date,
					// truncated by the int cast. For example, a finish date three days after today
					// gives 3 and the plural text, while 1, 0 or a negative count selects the
					// _day1 text. The day count and the discount are passed to the format in that
					// order.
					var daysLeft = (int)(UPSHelper.Instance.SubscriptionResponse.FinishDate.Value - DateTime.Now.Date).TotalDays;
					var localizedKey = daysLeft > 1 ? "CampaignC_BannerText" : "CampaignC_BannerText_day1";
					m_BannerText = string.Format(AppDelegate.lang.ValueForKey(localizedKey), daysLeft, campaign.Discount);
					m_CtaButtonText = AppDelegate.lang.ValueForKey("CampaignC_BannerButtonText");
					break;
				case Campaign.D:
					// Campaign D's text depends only on whether the card has already expired; no
					// discount is formatted into it.
					m_BannerText = campaign.HasCCAlreadyExpired ? AppDelegate.lang.ValueForKey("CampaignD_CardExpiredBannerText") : AppDelegate.lang.ValueForKey("CampaignD_CardAboutToExpireBannerText");
					m_CtaButtonText = AppDelegate.lang.ValueForKey("CampaignD_BannerButtonText");
					break;
			}
		}

		/// <summary>
		/// Reads the banner page from a resource embedded in the assembly that defines
		/// AccountClient.
		/// </summary>
		string ReadHtmlContent()
		{
			string resource = null;
			using (Stream stream = typeof(AccountClient).GetTypeInfo().Assembly.GetManifestResourceStream("SolroTro.src.LocalDialogs.CampaignBar.html"))
			using (var reader = new StreamReader(stream))
			{
				resource = reader.ReadToEnd();
			}
			return resource;
		}

		public void OnWebViewFinishedLoad()
		{
			// The banner text goes into a JavaScript template literal and is set as innerHTML, so
			// it can carry markup. The button text is set as plain innerText.
			webView.StringByEvaluatingJavaScriptFromString("document.getElementById('bar-text').innerHTML = `" + m_BannerText + "`;");
			webView.StringByEvaluatingJavaScriptFromString("document.getElementById('cta-text').innerText = `" + m_CtaButtonText + "`;");
			// Instead of calling native code, each button sets window.location to its own id.
			// StartedProvisionalLoad in the delegate intercepts that load.
			webView.StringByEvaluatingJavaScriptFromString("document.getElementById('cta-btn').onclick = function() { window.location = 'cta-btn'; };");
			webView.StringByEvaluatingJavaScriptFromString("document.getElementById('close-btn').onclick = function() { window.location = 'close-btn'; };");
		}

		/// <summary>
		/// Runs the handler of the first key found anywhere in the URL, then stops. A URL that
		/// contains no known id does nothing.
		/// </summary>
		public void HandleUrlNavigation(string url)
		{
			foreach (var kvp in _clickHandlersById)
			{
				if (url.Contains(kvp.Key))
				{
					kvp.Value?.Invoke();
					return;
				}
			}
		}
	}
	/// <summary>
	/// Passes WebView frame-load events on to the CampaignBar that owns it.
	/// </summary>
	internal class CampaignBarWebViewDelegate : WebFrameLoadDelegate
	{
		private readonly CampaignBar campaignBar;

		public CampaignBarWebViewDelegate(CampaignBar bar)
		{
			campaignBar = bar;
		}

		public override void FinishedLoad(WebView sender, WebFrame forFrame)
		{
			campaignBar.OnWebViewFinishedLoad();
		}

		public override void StartedProvisionalLoad(WebView sender, WebFrame forFrame)
		{
			// The check uses the main frame's URL. A load whose URL has neither button id goes
			// ahead untouched. A load with one is stopped, so the banner page stays in place.
			string url = sender.MainFrameUrl;
			//Handle the CTA/Close button clicks instead of navigating
			if (url.Contains("cta-btn") || url.Contains("close-btn"))
			{
				forFrame.StopLoading();
				campaignBar.HandleUrlNavigation(url);
			}
		}
	}
}
