/*
 * Lets the web view ask the host to open the task information dialog. The handler deserializes the
 * message into a CommandCall, binds its first argument, a JSON object, to a parameter class and
 * calls the delegate with the task unique ID it holds.
 */
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Velvario.Views.Timeline.src.Commands.Receive
{
    public class ShowTaskInfoDialogCommand
    {
        public const string CommandName = "ShowTaskInfoDialogCommand";

        public delegate void ShowTaskInfoDialogCommandDelegate(int taskUID);

        public static void Register(WebViewManager webViewManager, ShowTaskInfoDialogCommandDelegate showTaskInfoDialogCommand)
        {
            if (webViewManager == null)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }
            if (showTaskInfoDialogCommand == null)
            {
                throw new ArgumentNullException(CommandName);
            }

            webViewManager.CommunicationManager.RegisterInteropMessageHandler(CommandName, message =>
            {
                CommandCall cc = JsonConvert.DeserializeObject<CommandCall>(message);
                // Only the first argument is read, and it has to be a JSON object.
                JObject @params = cc.Args[0] as JObject;
                // A missing TaskUniqueID field binds as 0, and that 0 reaches the delegate
                // unchanged.
                ShowTaskInfoDialogCommandParameters parameters = @params.ToObject<ShowTaskInfoDialogCommandParameters>();
                showTaskInfoDialogCommand(parameters.TaskUniqueID);
            });
        }

        /// <summary>
        /// Public shape of the first argument; its one property names the JSON field the sender
        /// must use.
        /// </summary>
        public class ShowTaskInfoDialogCommandParameters
        {
            public int TaskUniqueID { get; set; }
        }
    }
}
