/*
 * Receives messages that page scripts post through WebKit's script message handler interface and
 * forwards each body, as a string, to its owning `OnboardingDialog`. Missing or empty bodies are
 * dropped.
 */
namespace Velvario.ProjectMac.Dialogs.TGF
{
    using Foundation;
    using ValdeTra.src.support.Tracking;
    using WebKit;

    internal class OnboardingScriptMessageHandler : NSObject, IWKScriptMessageHandler
    {
        private readonly OnboardingDialog _dialog;

        public OnboardingScriptMessageHandler(OnboardingDialog dialog)
        {
            _dialog = dialog;
        }

        /// <summary>
        /// The `Export` selector is what lets the Objective-C runtime find this callback.
        /// Exceptions raised while forwarding are tracked so none propagate back into WebKit.
        /// </summary>
        [Export("userContentController:didReceiveScriptMessage:")]
        public void DidReceiveScriptMessage(
            WKUserContentController userContentController,
            WKScriptMessage message)
        {
            try
            {
                var json = message.Body?.ToString();
                if (string.IsNullOrEmpty(json))
                {
                    return;
                }

                _dialog.OnBridgeMessageReceived(json);
            }
            catch (System.Exception ex)
            {
                Tracking.TrackError(ex);
            }
        }
    }
}
