using Foundation;

namespace Velvario.ProjectMac
{
	partial class OAuthWindow
	{
		[Outlet]
		AppKit.NSProgressIndicator activityIndicator { get; set; }

		[Outlet]
		WebKit.WKWebView webview { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (activityIndicator != null) {
				activityIndicator.Dispose ();
				activityIndicator = null;
			}

			if (webview != null) {
				webview.Dispose ();
				webview = null;
			}
		}
	}
}
