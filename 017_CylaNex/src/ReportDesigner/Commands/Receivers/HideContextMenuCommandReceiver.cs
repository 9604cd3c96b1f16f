/*
 * Registers a handler under HideContextMenu that calls the given parameterless delegate for each
 * matching message and disregards the message body. A null manager or delegate throws
 * ArgumentNullException at registration rather than later inside the handler.
 */
using System;
using Velvario.WebViewCommunication.WebView;

namespace CylaNex.ReportDesigner.Commands.Receivers
{
    internal class HideContextMenuCommandReceiver
    {
        public const string CommandName = "HideContextMenu";

        public static void Register(WebViewManager webViewManager, HideContextMenuDelegate onHide)
        {
            if (webViewManager == null)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }

            if (onHide == null)
            {
                throw new ArgumentNullException(nameof(onHide));
            }

            webViewManager.CommunicationManager.RegisterInteropMessageHandler(CommandName, message =>
            {
                onHide.Invoke();
            });
        }

        public delegate void HideContextMenuDelegate();
    }
}
