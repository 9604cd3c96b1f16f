/*
 * Hooks a parameterless callback to incoming interop messages named CloseFieldsPanel. Register
 * checks both arguments before registering, so the handler never holds a null delegate, and the
 * handler ignores the message body entirely.
 */
using System;
using Velvario.WebViewCommunication.WebView;

namespace CylaNex.ReportDesigner.Commands.Receivers
{
    internal class CloseFieldsPanelReceiver
    {
        public const string CommandName = "CloseFieldsPanel";

        public static void Register(WebViewManager webViewManager, CloseFieldsPanelDelegate onCloseFieldsPanel)
        {
            if (webViewManager == null)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }

            if (onCloseFieldsPanel == null)
            {
                throw new ArgumentNullException(nameof(onCloseFieldsPanel));
            }

            webViewManager.CommunicationManager.RegisterInteropMessageHandler(CommandName, message =>
            {
                onCloseFieldsPanel.Invoke();
            });
        }

        public delegate void CloseFieldsPanelDelegate();
    }
}
