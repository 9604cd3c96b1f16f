/*
 * Lets the web timeline hand a redo keyboard shortcut over to the host. Register ties a command
 * name to a callback, and each interop message under that name runs the callback; the message body
 * is ignored.
 */
using Velvario.WebViewCommunication.WebView;
using System;

namespace Velvario.Views.Timeline.src.Commands.Receive
{
    internal class ForwardRedoShortcutCommandReceiver
    {
        public const string CommandName = "ForwardRedoShortcutCommand";

        /// <summary>
        /// Both arguments are checked before anything is registered, so a null argument throws and
        /// leaves no handler behind.
        /// </summary>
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
