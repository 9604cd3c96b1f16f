/*
 * Connects the web view's "OnVisualElementDeleted" message to a host callback. Register checks
 * both arguments and then registers a handler. The handler deserializes the message as a
 * CommandCall, converts its first argument to OnVisualElementDeletedArgs and passes that Guid to
 * the callback.
 */
using System;
using Velvario.WebViewCommunication.Communication;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CylaNex.ReportDesigner.Commands.Receivers
{
    public static class OnVisualElementDeletedReceiver
    {
        public const string CommandName = "OnVisualElementDeleted";

        public delegate void OnVisualElementDeletedReceiverDelegate(Guid visualElementGuid);

        public static void Register(
            WebViewManager webViewManager,
            OnVisualElementDeletedReceiverDelegate onVisualElementDeleted)
        {
            // Both checks run before anything is registered, so a null argument leaves the
            // communication manager unchanged.
            if (webViewManager == null)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }

            if (onVisualElementDeleted == null)
            {
                throw new ArgumentNullException(nameof(onVisualElementDeleted));
            }

            webViewManager.CommunicationManager.RegisterInteropMessageHandler(
                CommandName,
                message =>
                {
                    //Parse the message
                    CommandCall commandCall = JsonConvert.DeserializeObject<CommandCall>(message);
                    // Args must be an object array whose first item is a JSON object. Otherwise
                    // the cast throws, or jRoot is null and ToObject throws.
                    JObject jRoot = ((object[])commandCall.Args)[0] as JObject;

                    OnVisualElementDeletedArgs onVisualElementDeletedArgs =
                        jRoot.ToObject<OnVisualElementDeletedArgs>();

                    //Invoke on delete with the args
                    onVisualElementDeleted.Invoke(onVisualElementDeletedArgs.Guid);
                });
        }

        /// <summary>
        /// Describes the shape of the message's first argument. A missing Guid key leaves
        /// Guid.Empty.
        /// </summary>
        public sealed class OnVisualElementDeletedArgs
        {
            public Guid Guid { get; set; }
        }
    }
}
