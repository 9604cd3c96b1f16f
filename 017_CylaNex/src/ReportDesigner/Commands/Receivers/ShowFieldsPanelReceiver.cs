/*
 * Asks the host to show the fields panel for one element. Register rejects null arguments, then
 * registers a handler for "ShowFieldsPanel". That handler takes the first call argument as a Guid
 * string and passes the parsed Guid to the callback.
 */
using System;
using Velvario.WebViewCommunication.Communication;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CylaNex.ReportDesigner.Commands.Receivers
{
    class ShowFieldsPanelReceiver
    {
        public const string CommandName = "ShowFieldsPanel";

        public delegate void ShowFieldsPanelDelegate(Guid visualElementGuid);

        public static void Register(WebViewManager webViewManager, ShowFieldsPanelDelegate onShowFieldsPanel)
        {
            if (webViewManager == null)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }

            if (onShowFieldsPanel == null)
            {
                throw new ArgumentNullException(nameof(onShowFieldsPanel));
            }

            webViewManager.CommunicationManager.RegisterInteropMessageHandler(
                CommandName,
                message =>
                {
                    //Parse the message
                    CommandCall commandCall = JsonConvert.DeserializeObject<CommandCall>(message);
                    // Guid.Parse accepts the standard text forms, such as the hyphenated
                    // 36-character form. Any other text, or an argument that is not a string,
                    // throws before the callback runs.
                    Guid visualElementGuid = Guid.Parse((string) ((object[])commandCall.Args)[0]);

                    //Invoke on show fields panel with the args
                    onShowFieldsPanel.Invoke(visualElementGuid);
                });
        }
    }
}
