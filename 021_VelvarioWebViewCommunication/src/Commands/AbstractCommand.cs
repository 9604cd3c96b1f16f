/*
 * Wraps one CommandCall so it can be sent to a web view as JSON through a WebViewManager,
 * optionally with a callback for the matching CommandCallResult. When a callback is given, it is
 * registered with the manager's CommunicationManager under the call's Id before the message is
 * posted, so even a reply that arrives quickly finds its handler.
 */
using Velvario.WebViewCommunication.WebView;
using Velvario.WebViewCommunication.Communication;
using System;
using Newtonsoft.Json;

namespace Velvario.WebViewCommunication.Commands
{
    public abstract class AbstractCommand
    {
        public delegate void CommandCallResultReceivedDelegate(CommandCallResult commandCallResult);

        public readonly CommandCall CommandCall;

        protected AbstractCommand(CommandCall commandCall)
        {
            CommandCall = commandCall;
        }

        public void SendCommandCall(WebViewManager webViewManager, CommandCallResultReceivedDelegate onCommandCallResultReceived = null)
        {
            if (CommandCall == null) {
                throw new ArgumentNullException ("webViewManager");
            }

            if (webViewManager == null) {
                throw new ArgumentNullException ("webViewManager");
            }

            if (onCommandCallResultReceived != null)
            {
                // The handler parses the raw reply JSON into a CommandCallResult, and
                // CommunicationManager runs it through the web view dispatcher.
                webViewManager.CommunicationManager.RegisterInteropMessageHandler(CommandCall.Id, (interopMessage =>
                {
                    var commandCallResult = JsonConvert.DeserializeObject<CommandCallResult>(interopMessage);
                    onCommandCallResultReceived.Invoke(commandCallResult);
                }));
            }

            var commandCallJsonStr = JsonConvert.SerializeObject(CommandCall);
            webViewManager.PostWindowMessage(commandCallJsonStr);
        }
    }
}
