/*
 * Registers a handler under ForwardSaveShortcutCommand that runs the given Action for every
 * matching message. Null arguments throw ArgumentNullException before anything is registered, and
 * the message body plays no part in the call.
 */
using System;
using Velvario.WebViewCommunication.WebView;

namespace CylaNex.ReportDesigner.Commands.Receivers
{
    internal class ForwardSaveShortcutCommandReceiver
    {
        public const string CommandName = "ForwardSaveShortcutCommand";

        public static void Register(WebViewManager webViewManager, Action onSaveShortcutForwarded)
        {
            if (webViewManager == null)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }

            if (onSaveShortcutForwarded == null)
            {
                throw new ArgumentNullException(nameof(onSaveShortcutForwarded));
            }

            webViewManager.CommunicationManager.RegisterInteropMessageHandler(CommandName, message =>
            {
                onSaveShortcutForwarded.Invoke();
            });
        }
    }
}
