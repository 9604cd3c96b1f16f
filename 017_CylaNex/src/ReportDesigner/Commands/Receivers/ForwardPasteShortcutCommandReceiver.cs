/*
 * Registers a handler for ForwardPasteShortcutCommand messages that invokes a plain Action each
 * time one arrives. Both arguments are null-checked up front, and the message content is ignored,
 * so any payload triggers the same paste call.
 */
using System;
using Velvario.WebViewCommunication.WebView;
using Newtonsoft.Json;

namespace CylaNex.ReportDesigner.Commands.Receivers
{
    internal class ForwardPasteShortcutCommandReceiver
    {
        public const string CommandName = "ForwardPasteShortcutCommand";

        public static void Register(WebViewManager webViewManager, Action onPasteShortcutForwarded)
        {
            if (webViewManager == null)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }

            if (onPasteShortcutForwarded == null)
            {
                throw new ArgumentNullException(nameof(onPasteShortcutForwarded));
            }

            webViewManager.CommunicationManager.RegisterInteropMessageHandler(CommandName, message =>
            {
                onPasteShortcutForwarded.Invoke();
            });
        }
    }
}
