// Stands in for Apple's legacy WebKit web view (WebView, WebFrame, WebFrameLoadDelegate) on this host.
// No page is loaded and no script runs: a load keeps the request's URL, a script answers an empty string.
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace WebKit
{
	/// <summary>
	/// Each load goes through WebFrame to WebView.Load, which sets MainFrameUrl and appends it to a
	/// history list that CanGoBack and GoBack walk. FrameLoadDelegate, the confirmation panel and
	/// the alert event are never called here, unlike WebKit.
	/// </summary>
	public delegate bool WebViewConfirmationPanel (WebView sender, string withMessage, WebFrame initiatedByFrame);

	public class WebViewJavaScriptFrameEventArgs : EventArgs
	{
		public WebViewJavaScriptFrameEventArgs (string withMessage, WebFrame initiatedByFrame)
		{
			WithMessage = withMessage;
			InitiatedByFrame = initiatedByFrame;
		}

		public string WithMessage { get; set; }
		public WebFrame InitiatedByFrame { get; set; }
	}

	[Register ("WebFrameLoadDelegate", false)]
	public class WebFrameLoadDelegate : NSObject
	{
		public virtual void StartedProvisionalLoad (WebView sender, WebFrame forFrame) { }
		public virtual void ReceivedServerRedirectForProvisionalLoad (WebView sender, WebFrame forFrame) { }
		public virtual void CommitedLoad (WebView sender, WebFrame forFrame) { }
		public virtual void FinishedLoad (WebView sender, WebFrame forFrame) { }
		public virtual void FailedLoadWithError (WebView sender, NSError error, WebFrame forFrame) { }
		public virtual void FailedProvisionalLoad (WebView sender, NSError error, WebFrame forFrame) { }
		public virtual void ReceivedTitle (WebView sender, string title, WebFrame forFrame) { }
	}

	[Register ("WebFrame", true)]
	public class WebFrame : NSObject
	{
		internal WebFrame (WebView webView)
		{
			WebView = webView;
		}

		public WebView WebView { get; }

		public string Name => "";

		public void LoadRequest (NSUrlRequest request) => WebView.Load (request?.Url);

		public void LoadHtmlString (string htmlString, NSUrl baseUrl) => WebView.Load (baseUrl);

		public void LoadHtmlString (NSString htmlString, NSUrl baseUrl) => WebView.Load (baseUrl);

		public void StopLoading ()
		{
		}

		public void Reload ()
		{
		}
	}

	[Register ("WebView", true)]
	public class WebView : NSView
	{
		readonly System.Collections.Generic.List<string> history = new System.Collections.Generic.List<string> ();

		public WebView () : this (CGRect.Empty)
		{
		}

		public WebView (CGRect frame) : base (frame)
		{
			MainFrame = new WebFrame (this);
		}

		/// <summary>
		/// frameName and groupName are ignored here, unlike WebKit, which uses them to name the
		/// main frame and its group.
		/// </summary>
		public WebView (CGRect frame, string frameName, string groupName) : this (frame)
		{
		}

		public WebView (NSCoder coder) : base (coder)
		{
			MainFrame = new WebFrame (this);
		}

		public WebFrame MainFrame { get; }
		public WebFrameLoadDelegate FrameLoadDelegate { get; set; }
		public NSObject PolicyDelegate { get; set; }
		public NSObject UIDelegate { get; set; }
		public string MainFrameUrl { get; set; } = "";
		public string MainFrameTitle => "";
		public bool DrawsBackground { get; set; } = true;
		public string CustomUserAgent { get; set; }
		public bool IsLoading => false;

		public WebViewConfirmationPanel UIRunJavaScriptConfirmationPanel { get; set; }

		public event EventHandler<WebViewJavaScriptFrameEventArgs> UIRunJavaScriptAlertPanelMessage;

		internal void Load (NSUrl url)
		{
			MainFrameUrl = url?.AbsoluteString ?? "";
			history.Add (MainFrameUrl);
		}

		public string StringByEvaluatingJavaScriptFromString (string script) => string.Empty;

		public bool CanGoBack () => history.Count > 1;

		public bool GoBack ()
		{
			if (!CanGoBack ())
				return false;
			history.RemoveAt (history.Count - 1);
			MainFrameUrl = history [history.Count - 1];
			return true;
		}

		public void Reload (NSObject sender)
		{
		}

		public void StopLoading (NSObject sender)
		{
		}
	}
}
