/*
 * Connects the web view's "ReportDesignerHtmlLoaded" message to a parameterless host callback,
 * after rejecting a null manager or callback.
 */
using System;
using Velvario.WebViewCommunication.Communication;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using Newtonsoft.Json;

namespace CylaNex.ReportDesigner.Commands.Receivers
{
    class ReportDesignerHtmlLoadedReceiver
    {
        public const string CommandName = "ReportDesignerHtmlLoaded";

        /// <summary>
        /// Takes no arguments, because the handler reads nothing from the message.
        /// </summary>
        public delegate void ReportDesignerHtmlLoadedReceivedDelegate();

        public static void Register(WebViewManager webViewManager, ReportDesignerHtmlLoadedReceivedDelegate reportDesignerHtmlLoadedReceived)
        {
            if (webViewManager == null)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }

            if (reportDesignerHtmlLoadedReceived == null)
            {
                throw new ArgumentNullException(nameof(reportDesignerHtmlLoadedReceived));
            }

            // The handler never parses the message text and only invokes the callback, so the
            // payload can be anything.
            webViewManager.CommunicationManager.RegisterInteropMessageHandler(
                CommandName,
                message =>
                {
                    reportDesignerHtmlLoadedReceived.Invoke();
                });
        }
    }
}
