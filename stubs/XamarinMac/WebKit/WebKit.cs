// Stands in for Apple's WebKit framework (WKWebView and its configuration, delegates, scheme handlers, cookie store) on this host.
// No page is loaded and no script runs: a load keeps the request's URL, evaluating JavaScript completes with no result.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppKit;
using CoreGraphics;
using Foundation;

namespace WebKit
{
	public enum WKUserScriptInjectionTime : long
	{
		AtDocumentStart,
		AtDocumentEnd,
	}

	public enum WKNavigationActionPolicy : long
	{
		Cancel,
		Allow,
	}

	public enum WKNavigationType : long
	{
		LinkActivated,
		FormSubmitted,
		BackForward,
		Reload,
		FormResubmitted,
		Other = -1,
	}

	[Register ("WKUserScript", true)]
	public class WKUserScript : NSObject
	{
		public WKUserScript (NSString source, WKUserScriptInjectionTime injectionTime, bool forMainFrameOnly)
		{
			Source = source;
			InjectionTime = injectionTime;
			IsForMainFrameOnly = forMainFrameOnly;
		}

		public WKUserScript (string source, WKUserScriptInjectionTime injectionTime, bool forMainFrameOnly) : this (new NSString (source), injectionTime, forMainFrameOnly)
		{
		}

		public NSString Source { get; }
		public WKUserScriptInjectionTime InjectionTime { get; }
		public bool IsForMainFrameOnly { get; }
	}

	public interface IWKScriptMessageHandler : ObjCRuntime.INativeObject
	{
		void DidReceiveScriptMessage (WKUserContentController userContentController, WKScriptMessage message);
	}

	public abstract class WKScriptMessageHandler : NSObject, IWKScriptMessageHandler
	{
		public abstract void DidReceiveScriptMessage (WKUserContentController userContentController, WKScriptMessage message);
	}

	[Register ("WKScriptMessage", true)]
	public class WKScriptMessage : NSObject
	{
		public WKScriptMessage (string name, NSObject body, WKWebView webView)
		{
			Name = name;
			Body = body;
			WebView = webView;
			Uri url = webView?.Url;
			if (url != null && url.IsAbsoluteUri)
				FrameInfo.SecurityOrigin = new WKSecurityOrigin { Protocol = url.Scheme, Host = url.Host, Port = url.IsDefaultPort ? 0 : url.Port };
		}

		public string Name { get; }
		public NSObject Body { get; }
		public WKWebView WebView { get; }
		public WKFrameInfo FrameInfo { get; } = new WKFrameInfo ();
	}

	[Register ("WKUserContentController", true)]
	public class WKUserContentController : NSObject
	{
		readonly Dictionary<string, IWKScriptMessageHandler> handlers = new Dictionary<string, IWKScriptMessageHandler> ();
		readonly List<WKUserScript> scripts = new List<WKUserScript> ();

		public WKUserScript [] UserScripts => scripts.ToArray ();

		/// <summary>
		/// A second handler added under a name already in use replaces the first here; WebKit
		/// raises an exception when a handler with that name has already been added.
		/// </summary>
		public void AddScriptMessageHandler (IWKScriptMessageHandler scriptMessageHandler, string name) => handlers [name] = scriptMessageHandler;

		public void RemoveScriptMessageHandler (string name) => handlers.Remove (name);

		public void RemoveAllScriptMessageHandlers () => handlers.Clear ();

		public void AddUserScript (WKUserScript userScript) => scripts.Add (userScript);

		public void RemoveAllUserScripts () => scripts.Clear ();

		// What a page's window.webkit.messageHandlers.<name>.postMessage(body) hands to the handler.
		public bool PostMessage (string name, NSObject body, WKWebView webView)
		{
			if (!handlers.TryGetValue (name, out var handler))
				return false;
			handler.DidReceiveScriptMessage (this, new WKScriptMessage (name, body, webView));
			return true;
		}
	}

	[Register ("WKPreferences", true)]
	public class WKPreferences : NSObject
	{
		public bool JavaScriptEnabled { get; set; } = true;
		public bool JavaScriptCanOpenWindowsAutomatically { get; set; }
		public nfloat MinimumFontSize { get; set; }
	}

	public interface IWKUrlSchemeTask : ObjCRuntime.INativeObject
	{
		NSUrlRequest Request { get; }
		void DidReceiveResponse (NSUrlResponse response);
		void DidReceiveData (NSData data);
		void DidFinish ();
		void DidFailWithError (NSError error);
	}

	public interface IWKUrlSchemeHandler : ObjCRuntime.INativeObject
	{
		void StartUrlSchemeTask (WKWebView webView, IWKUrlSchemeTask urlSchemeTask);
		void StopUrlSchemeTask (WKWebView webView, IWKUrlSchemeTask urlSchemeTask);
	}

	[Register ("WKWebViewConfiguration", true)]
	public class WKWebViewConfiguration : NSObject
	{
		readonly Dictionary<string, IWKUrlSchemeHandler> schemeHandlers = new Dictionary<string, IWKUrlSchemeHandler> (StringComparer.OrdinalIgnoreCase);

		public WKUserContentController UserContentController { get; set; } = new WKUserContentController ();
		public WKPreferences Preferences { get; set; } = new WKPreferences ();
		public WKWebsiteDataStore WebsiteDataStore { get; set; } = WKWebsiteDataStore.DefaultDataStore;
		public string ApplicationNameForUserAgent { get; set; }
		public bool SuppressesIncrementalRendering { get; set; }

		/// <summary>
		/// Any scheme is accepted here, even http or https, which WebKit refuses with an exception
		/// because it handles them itself.
		/// </summary>
		public void SetUrlSchemeHandler (IWKUrlSchemeHandler urlSchemeHandler, string urlScheme) => schemeHandlers [urlScheme] = urlSchemeHandler;

		public IWKUrlSchemeHandler GetUrlSchemeHandler (string urlScheme) => schemeHandlers.TryGetValue (urlScheme, out var handler) ? handler : null;
	}

	[Register ("WKNavigation", true)]
	public class WKNavigation : NSObject
	{
	}

	[Register ("WKFrameInfo", true)]
	public class WKFrameInfo : NSObject
	{
		public bool MainFrame { get; set; } = true;
		public NSUrlRequest Request { get; set; }
		public WKSecurityOrigin SecurityOrigin { get; set; }
	}

	// The scheme, host and port of the page a frame shows (port 0: the scheme's default).
	[Register ("WKSecurityOrigin", true)]
	public class WKSecurityOrigin : NSObject
	{
		public string Protocol { get; set; }
		public string Host { get; set; }
		public nint Port { get; set; }
	}

	[Register ("WKNavigationAction", true)]
	public class WKNavigationAction : NSObject
	{
		public WKNavigationAction (NSUrlRequest request, WKNavigationType navigationType)
		{
			Request = request;
			NavigationType = navigationType;
		}

		public NSUrlRequest Request { get; }
		public WKNavigationType NavigationType { get; }
		public WKFrameInfo SourceFrame { get; set; }
		public WKFrameInfo TargetFrame { get; set; }
	}

	[Register ("WKWindowFeatures", true)]
	public class WKWindowFeatures : NSObject
	{
	}

	public interface IWKNavigationDelegate : ObjCRuntime.INativeObject
	{
	}

	[Register ("WKNavigationDelegate", false)]
	public class WKNavigationDelegate : NSObject, IWKNavigationDelegate
	{
		/// <summary>
		/// These base methods act here: DecidePolicy allows the navigation and the rest just
		/// return. In Xamarin.Mac's model class the base of such a method throws, so an override
		/// that calls base behaves differently.
		/// </summary>
		public virtual void DecidePolicy (WKWebView webView, WKNavigationAction navigationAction, Action<WKNavigationActionPolicy> decisionHandler) => decisionHandler (WKNavigationActionPolicy.Allow);
		public virtual void DidStartProvisionalNavigation (WKWebView webView, WKNavigation navigation) { }
		public virtual void DidReceiveServerRedirectForProvisionalNavigation (WKWebView webView, WKNavigation navigation) { }
		public virtual void DidFailProvisionalNavigation (WKWebView webView, WKNavigation navigation, NSError error) { }
		public virtual void DidCommitNavigation (WKWebView webView, WKNavigation navigation) { }
		public virtual void DidFinishNavigation (WKWebView webView, WKNavigation navigation) { }
		public virtual void DidFailNavigation (WKWebView webView, WKNavigation navigation, NSError error) { }
	}

	public interface IWKUIDelegate : ObjCRuntime.INativeObject
	{
	}

	[Register ("WKUIDelegate", false)]
	public class WKUIDelegate : NSObject, IWKUIDelegate
	{
		/// <summary>
		/// The bases act here as well: no new view is made, an alert completes at once and a
		/// confirm answers false.
		/// </summary>
		public virtual WKWebView CreateWebView (WKWebView webView, WKWebViewConfiguration configuration, WKNavigationAction navigationAction, WKWindowFeatures windowFeatures) => null;
		public virtual void RunJavaScriptAlertPanel (WKWebView webView, string message, WKFrameInfo frame, Action completionHandler) => completionHandler ();
		public virtual void RunJavaScriptConfirmPanel (WKWebView webView, string message, WKFrameInfo frame, Action<bool> completionHandler) => completionHandler (false);
		public virtual void DidClose (WKWebView webView) { }
	}

	[Register ("WKHTTPCookieStore", true)]
	public class WKHttpCookieStore : NSObject
	{
		readonly List<NSHttpCookie> cookies = new List<NSHttpCookie> ();

		/// <summary>
		/// The completion runs on the calling thread before the method returns, here and in
		/// SetCookie and DeleteCookie; WKHTTPCookieStore calls it later, asynchronously.
		/// </summary>
		public void GetAllCookies (Action<NSHttpCookie []> completionHandler)
		{
			NSHttpCookie [] all;
			lock (cookies)
				all = cookies.ToArray ();
			completionHandler (all);
		}

		public Task<NSHttpCookie []> GetAllCookiesAsync ()
		{
			lock (cookies)
				return Task.FromResult (cookies.ToArray ());
		}

		public void SetCookie (NSHttpCookie cookie, Action completionHandler)
		{
			lock (cookies) {
				cookies.RemoveAll (c => c.Name == cookie.Name && c.Domain == cookie.Domain && c.Path == cookie.Path);
				cookies.Add (cookie);
			}
			completionHandler?.Invoke ();
		}

		public Task SetCookieAsync (NSHttpCookie cookie)
		{
			SetCookie (cookie, null);
			return Task.CompletedTask;
		}

		public void DeleteCookie (NSHttpCookie cookie, Action completionHandler)
		{
			lock (cookies)
				cookies.Remove (cookie);
			completionHandler?.Invoke ();
		}

		public Task DeleteCookieAsync (NSHttpCookie cookie)
		{
			DeleteCookie (cookie, null);
			return Task.CompletedTask;
		}
	}

	[Register ("WKWebsiteDataStore", true)]
	public class WKWebsiteDataStore : NSObject
	{
		public static WKWebsiteDataStore DefaultDataStore { get; } = new WKWebsiteDataStore ();

		public static WKWebsiteDataStore NonPersistentDataStore => new WKWebsiteDataStore ();

		public WKHttpCookieStore HttpCookieStore { get; } = new WKHttpCookieStore ();
	}

	[Register ("WKPDFConfiguration", true)]
	public class WKPdfConfiguration : NSObject
	{
		public CGRect Rect { get; set; }
	}

	[Register ("WKSnapshotConfiguration", true)]
	public class WKSnapshotConfiguration : NSObject
	{
		public CGRect Rect { get; set; }
		public NSNumber SnapshotWidth { get; set; }
		public bool AfterScreenUpdates { get; set; } = true;
	}

	[Register ("WKWebView", true)]
	public class WKWebView : NSView
	{
		readonly List<NSUrl> history = new List<NSUrl> ();

		public WKWebView (CGRect frame, WKWebViewConfiguration configuration) : base (frame)
		{
			Configuration = configuration ?? new WKWebViewConfiguration ();
		}

		public WKWebView (NSCoder coder) : base (coder)
		{
			Configuration = new WKWebViewConfiguration ();
		}

		public WKWebViewConfiguration Configuration { get; }
		public IWKNavigationDelegate NavigationDelegate { get; set; }
		public IWKUIDelegate UIDelegate { get; set; }
		public NSUrl Url { get; private set; }
		public string Title { get; private set; }
		public bool IsLoading => false;
		public string CustomUserAgent { get; set; }
		public bool AllowsBackForwardNavigationGestures { get; set; }
		public bool AllowsMagnification { get; set; }
		public nfloat Magnification { get; set; } = 1;
		public bool CanGoBack => history.Count > 1;
		public bool CanGoForward => false;

		/// <summary>
		/// No delegate hears of a load here: NavigationDelegate gets no policy, start or finish
		/// call, and Title stays null. A null URL clears Url without adding to history.
		/// </summary>
		WKNavigation Load (NSUrl url)
		{
			Url = url;
			if (url != null)
				history.Add (url);
			return new WKNavigation ();
		}

		public WKNavigation LoadRequest (NSUrlRequest request) => Load (request?.Url);

		public WKNavigation LoadHtmlString (string htmlString, NSUrl baseUrl) => Load (baseUrl);

		public WKNavigation LoadHtmlString (NSString htmlString, NSUrl baseUrl) => Load (baseUrl);

		public WKNavigation LoadFileUrl (NSUrl url, NSUrl readAccessUrl) => Load (url);

		public WKNavigation Reload () => new WKNavigation ();

		/// <summary>
		/// The current entry is dropped, not kept for going forward, so CanGoForward stays false.
		/// History must hold two URLs for this to move: after loading a then b, GoBack leaves Url
		/// at a and CanGoBack false.
		/// </summary>
		public WKNavigation GoBack ()
		{
			if (!CanGoBack)
				return null;
			history.RemoveAt (history.Count - 1);
			Url = history [history.Count - 1];
			return new WKNavigation ();
		}

		public void StopLoading ()
		{
		}

		public void EvaluateJavaScript (string javascript, Action<NSObject, NSError> completionHandler) => completionHandler?.Invoke (null, null);

		public void EvaluateJavaScript (NSString javascript, Action<NSObject, NSError> completionHandler) => completionHandler?.Invoke (null, null);

		public Task<NSObject> EvaluateJavaScriptAsync (string javascript) => Task.FromResult<NSObject> (null);

		public Task<NSObject> EvaluateJavaScriptAsync (NSString javascript) => Task.FromResult<NSObject> (null);

		// Nothing is drawn here: no snapshot, no PDF, no print operation.
		public void TakeSnapshot (WKSnapshotConfiguration snapshotConfiguration, Action<NSImage, NSError> completionHandler) => completionHandler?.Invoke (null, null);

		public Task<NSImage> TakeSnapshotAsync (WKSnapshotConfiguration snapshotConfiguration) => Task.FromResult<NSImage> (null);

		public void CreatePdf (WKPdfConfiguration pdfConfiguration, Action<NSData, NSError> completionHandler) => completionHandler?.Invoke (null, null);

		public Task<NSData> CreatePdfAsync (WKPdfConfiguration pdfConfiguration) => Task.FromResult<NSData> (null);

		public NSPrintOperation GetPrintOperation (NSPrintInfo printInfo) => null;
	}
}
