/*
 * Passes a batch of display order changes from the web view to the host. The handler for
 * "UpdateDisplayOrderCommand" deserializes the CommandCall and takes its first argument as a JSON
 * array. It converts that array to UpdatedDisplayOrder items and hands the whole array to the
 * callback in one call.
 */
using System;
using Velvario.WebViewCommunication.Communication;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CylaNex.ReportDesigner.Commands.Receivers
{
    class UpdateDisplayOrderCommandReceiver
    {
        public const string CommandName = "UpdateDisplayOrderCommand";

        public delegate void OnUpdateDisplayOrderCommandReceiverDelegate(UpdatedDisplayOrder[] updatedItems);

        public static void Register(
            WebViewManager webViewManager,
            OnUpdateDisplayOrderCommandReceiverDelegate onVisualElementDeleted)
        {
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
                    // The first argument must be an array, not an object, because a JSON object
                    // here leaves jRoot null and ToObject then throws. An empty array becomes an
                    // empty UpdatedDisplayOrder array.
                    JArray jRoot = ((object[])commandCall.Args)[0] as JArray;

                    UpdatedDisplayOrder[] updatedItems =
                        jRoot.ToObject<UpdatedDisplayOrder[]>();

                    //Invoke on display order update with the args
                    onVisualElementDeleted.Invoke(updatedItems);
                });
        }

        /// <summary>
        /// Each entry pairs an element's Guid with its new display order value.
        /// </summary>
        public sealed class UpdatedDisplayOrder
        {
            public Guid Guid { get; set; }
            public int DisplayOrder { get; set; }
        }
    }
}
