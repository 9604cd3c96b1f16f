/*
 * Registers a handler under ForwardUndoShortcutCommand that runs the given Action for every
 * matching message. Both arguments are validated first, so the handler never holds a null Action,
 * and the incoming message text is discarded.
 */
using System;
using Velvario.WebViewCommunication.WebView;

namespace CylaNex.ReportDesigner.Commands.Receivers
{
    internal class ForwardUndoShortcutCommandReceiver
    {
        public const string CommandName = "ForwardUndoShortcutCommand";

        public static void Register(WebViewManager webViewManager, Action onUndoShortcutForwarded)
        {
            if (webViewManager == null)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }

            if (onUndoShortcutForwarded == null)
            {
                throw new ArgumentNullException(nameof(onUndoShortcutForwarded));
            }

            webViewManager.CommunicationManager.RegisterInteropMessageHandler(CommandName, message =>
            {
                onUndoShortcutForwarded.Invoke();
            });
        }
    }
}
