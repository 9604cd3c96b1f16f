/*
 * Bridges WebKit callbacks to EnterpriseReportsDesignerDialog. The navigation delegate turns page
 * events into the dialog's Navigated and FinishedLoad callbacks, allows every navigation, and
 * sends redirects to a fixed vendor prefix to BackToUps. The UI delegate opens requests for new
 * windows in the external browser and shows JavaScript alerts and confirms as sheets on the
 * dialog's window.
 */
using Velvario.ProjectMac.Dialogs.TGF;
using WebKit;
using Foundation;
using AppKit;
using System;

namespace Velvario.ProjectMac.Dialogs.EnterpriseReports
{
    public class MyIWKNavigationDelegate : WKNavigationDelegate
    {
        EnterpriseReportsDesignerDialog _dialog;

        public MyIWKNavigationDelegate(EnterpriseReportsDesignerDialog d)
        {
            _dialog = d;
        }

        /// <summary>
        /// Fires once per completed main navigation and drives the dialog's close-or-track logic in
        /// OnFinishedLoad.
        /// </summary>
        [Export("webView:didFinishNavigation:")]
        public override void DidFinishNavigation(WKWebView webView,
            WKNavigation navigation)
        {
            _dialog?.FinishedLoad();
        }

        [Export("webView:decidePolicyForNavigationAction:decisionHandler:")]
        public override void DecidePolicy(WKWebView webView, WKNavigationAction navigationAction, Action<WKNavigationActionPolicy> decisionHandler)
        {
            // Every navigation is allowed. Leaving the vendor site is handled separately by the
            // URL checks.
            decisionHandler (WKNavigationActionPolicy.Allow);
        }

        [Export ("webView:didStartProvisionalNavigation:")]
        public void DidStartProvisionalNavigation (WKWebView webView, WKNavigation navigation)
        {
            // Passes the address being loaded to Navigated, where OnNavigated matches it against
            // the vendor prefix.
            _dialog?.Navigated(webView.Url.ToString());
        }

        public override void DidReceiveServerRedirectForProvisionalNavigation(WKWebView webView, WKNavigation navigation)
        {
            // Catches server redirects that would not appear as a new provisional start. The
            // case-insensitive prefix match is the same one OnNavigated uses.
            if (webView != null && webView.Url != null && webView.Url.ToString().ToLower().StartsWith("https://www.scheduling-vendor.example/"))
            {
                _dialog?.BackToUps();
            }
        }
    }

    public class MYWKUIDelegate : WKUIDelegate
    {
        EnterpriseReportsDesignerDialog _dialog;

        public MYWKUIDelegate(EnterpriseReportsDesignerDialog d)
        {
            _dialog = d;
        }

        /// <summary>
        /// Returning null means WebKit creates no new view. A link that targets a new window opens
        /// in the default browser instead.
        /// </summary>
        public override WKWebView CreateWebView(WKWebView webView, WKWebViewConfiguration configuration, WKNavigationAction navigationAction, WKWindowFeatures windowFeatures)
        {
            if (navigationAction.Request != null && navigationAction.Request.Url != null)
                MacUtils.OpenUrl(navigationAction.Request.Url.ToString());

            return null;
        }

        public override void RunJavaScriptConfirmPanel(WKWebView webView, string message, WKFrameInfo frame, Action<bool> completionHandler)
        {
            if (_dialog == null)
            {
                completionHandler(false);
                return;
            }

            var alertDialog = new NSAlert()
            {
                MessageText = message
            };
            alertDialog.AddButton(MyDocument.GetRibbonText("kBool_yes"));
            alertDialog.AddButton(MyDocument.GetRibbonText("kBool_no"));
            // The first button added, the localized "yes", maps to true. Every other result,
            // including dismissal, maps to false.
            var result = alertDialog.RunSheetModal(_dialog?.Window);
            if (result == (int)NSAlertButtonReturn.First)
            {
                completionHandler(true);
                return;
            }
            completionHandler(false);
        }

        public override void RunJavaScriptAlertPanel(WKWebView webView, string message, WKFrameInfo frame, Action completionHandler)
        {
            if (_dialog == null)
            {
                // Without a dialog this calls completionHandler and returns.
                completionHandler();
                return;
            }

            var alertDialog = new NSAlert()
            {
                MessageText = message
            };
            // Blocks on the sheet until OK is pressed, then tells WebKit that the alert has
            // finished.
            alertDialog.AddButton(MyDocument.GetRibbonText("kOK"));
            alertDialog.RunSheetModal(_dialog.Window);
            completionHandler();
        }
    }
}
