/*
 * Delivers the web view's report of the selected timeline element to the host. The handler parses
 * the raw message as a CommandCall, takes its first argument as a JSON object, maps that onto a
 * task unique ID and a removal flag, and passes both to the callback.
 */
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Velvario.Views.Timeline.src.Commands.Receive
{
    public class ReceiveCurrentSelectedElementCommand
    {
        public const string CommandName = "ReceiveCurrentSelectedElementCommand";

        public delegate void ReceiveCurrentSelectedElementCommandDelegate(int taskUID, bool forRemove);

        public static void Register(WebViewManager webViewManager, ReceiveCurrentSelectedElementCommandDelegate ReceiveCurrentSelectedElementCommand)
        {
            if (webViewManager == null)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }
            if (ReceiveCurrentSelectedElementCommand == null)
            {
                throw new ArgumentNullException(CommandName);
            }

            webViewManager.CommunicationManager.RegisterInteropMessageHandler(CommandName, message =>
            {
                CommandCall cc = JsonConvert.DeserializeObject<CommandCall>(message);
                // Only the first argument is read, and it has to be a JSON object: any other token
                // gives a null @params, and the next line then fails.
                JObject @params = cc.Args[0] as JObject;
                // Json.NET matches JSON property names to these properties without regard to case;
                // a missing property keeps its default, 0 or false.
                ReceiveCurrentSelectedElementCommandParameters parameters = @params.ToObject<ReceiveCurrentSelectedElementCommandParameters>();
                ReceiveCurrentSelectedElementCommand(parameters.TaskUniqueID, parameters.ForRemove);
            });
        }

        /// <summary>
        /// Public shape of the first message argument; renaming a property changes which JSON field
        /// it binds to.
        /// </summary>
        public class ReceiveCurrentSelectedElementCommandParameters
        {
            public int TaskUniqueID { get; set; }
            public bool ForRemove { get; set; }
        }
    }
}
