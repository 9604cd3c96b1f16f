/*
 * Hosts the promotional HTML panel in a WebView and turns clicks inside the page into .NET events.
 * Initialize reads ChatWithErixAd HTML from an embedded resource, loads it into a WebView that
 * fills the view, and installs a frame-load delegate. Once the page loads, the delegate injects
 * script that makes the two buttons navigate to their own ids. It intercepts that navigation,
 * stops it and raises OnCloseClicked or OnChatNowClicked.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using WebKit;
using System.Reflection;
using SolroTro;
using System.IO;

namespace Velvario.ProjectMac.CustomViews.ChatWithErixAd
{
	public class ChatWithErixAdView : NSView
	{
		private WebView m_WebView;

		public ChatWithErixAdView ()
		{
			Initialize();
		}

		public ChatWithErixAdView(NativeHandle handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public ChatWithErixAdView(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		private void Initialize()
		{
			// The WebView takes the frame size at construction time and then follows resizes
			// through its autoresizing mask.
			m_WebView = new WebView(new CGRect(0, 0, Frame.Width, Frame.Height));
			m_WebView.AutoresizingMask = NSViewResizingMask.HeightSizable | NSViewResizingMask.WidthSizable;

			var htmlPage = ReadHtmlFromProject("ChatWithErix.html");

			m_WebView.MainFrame.LoadHtmlString(htmlPage, new NSUrl(""));
			AddSubview(m_WebView);
			// The delegate is set after the HTML load is started; FinishedLoad is what hooks up
			// the buttons.
			m_WebView.FrameLoadDelegate = new WebViewDelegate(this);
		}

		protected static string ReadHtmlFromProject(string file)
		{
			string result = null;

			// The resource is looked up in the assembly that defines AccountClient, under the
			// SolroTro.src.LocalDialogs prefix plus the file name.
			using (var stream = (typeof(AccountClient).GetTypeInfo()).Assembly.GetManifestResourceStream("SolroTro.src.LocalDialogs." + file))
				using (var reader = new StreamReader(stream))
					result = reader.ReadToEnd();

			return result;
		}

		public event EventHandler OnCloseClicked;
		public event EventHandler OnChatNowClicked;

		private class WebViewDelegate : WebFrameLoadDelegate
		{
			private readonly ChatWithErixAdView adView;

			public const string CloseButtonId = "close-btn";
			public const string ChatNowButtonId = "chatnow";

			public WebViewDelegate(ChatWithErixAdView adView)
			{
				this.adView = adView;
			}

			public override void FinishedLoad(WebView sender, WebFrame forFrame)
			{
				// Each injected handler sets window.location to the button id, which starts a
				// navigation that StartedProvisionalLoad can catch.
				sender.StringByEvaluatingJavaScriptFromString("document.getElementById('close-btn').onclick = function() { window.location = 'close-btn';};");
				sender.StringByEvaluatingJavaScriptFromString("document.getElementById('chatnow').onclick = function() { window.location = 'chatnow';};");
			}

			public override void StartedProvisionalLoad(WebView sender, WebFrame forFrame)
			{
				// The close id is tested first, so one navigation raises at most one event.
				// Stopping the frame keeps the page from actually leaving the loaded HTML.
				if (sender.MainFrameUrl.Contains(CloseButtonId))
				{
					forFrame.StopLoading();
					adView.OnCloseClicked?.Invoke(sender, EventArgs.Empty);
					return;
				}
				if (sender.MainFrameUrl.Contains(ChatNowButtonId))
				{
					forFrame.StopLoading();
					adView.OnChatNowClicked?.Invoke(sender, EventArgs.Empty);
				}
			}
		}
	}
}
