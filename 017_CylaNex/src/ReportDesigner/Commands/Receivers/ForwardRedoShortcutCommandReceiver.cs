/*
 * Registers a handler under ForwardRedoShortcutCommand that runs the given Action for every
 * matching message. A null manager or Action throws at registration, and the handler never reads
 * the message text it receives.
 */
using System;
using Velvario.WebViewCommunication.WebView;

namespace CylaNex.ReportDesigner.Commands.Receivers
{
    internal class ForwardRedoShortcutCommandReceiver
    {
        public const string CommandName = "ForwardRedoShortcutCommand";

        public static void Register(WebViewManager webViewManager, Action onRedoShortcutForwarded)
        {
            if (webViewManager == null)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }

            if (onRedoShortcutForwarded == null)
            {
                throw new ArgumentNullException(nameof(onRedoShortcutForwarded));
            }

            webViewManager.CommunicationManager.RegisterInteropMessageHandler(CommandName, message =>
            {
                onRedoShortcutForwarded.Invoke();
            });
        }
    }
}
