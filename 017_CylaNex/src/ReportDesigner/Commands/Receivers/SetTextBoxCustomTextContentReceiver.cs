/*
 * Forwards text box content edits from the web view to the host. Register validates its arguments
 * and registers a handler for "SetTextBoxCustomTextContent". That handler deserializes the
 * CommandCall, converts the first argument to UpdatedTextBoxContent and calls the callback with
 * the element Guid and the new HTML content.
 */
using System;
using Velvario.WebViewCommunication.Communication;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CylaNex.ReportDesigner.Commands.Receivers
{
    class SetTextBoxCustomTextContentReceiver
    {
        public const string CommandName = "SetTextBoxCustomTextContent";

        public delegate void SetTextBoxCustomTextContentReceiverDelegate(Guid visualElementGuid, string content);

        public static void Register(
            WebViewManager webViewManager,
            SetTextBoxCustomTextContentReceiverDelegate onSetTextBoxCustomTextContent)
        {
            if (webViewManager == null)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }

            if (onSetTextBoxCustomTextContent == null)
            {
                throw new ArgumentNullException(nameof(onSetTextBoxCustomTextContent));
            }

            webViewManager.CommunicationManager.RegisterInteropMessageHandler(
                CommandName,
                message =>
                {
                    //Parse the message
                    CommandCall commandCall = JsonConvert.DeserializeObject<CommandCall>(message);
                    // If Args is not an object array, the cast throws. If the first item is not a
                    // JSON object, jRoot is null and ToObject throws, so the callback never runs.
                    JObject jRoot = ((object[])commandCall.Args)[0] as JObject;

                    UpdatedTextBoxContent updatedTextBoxContent =
                        jRoot.ToObject<UpdatedTextBoxContent>();

                    //Invoke on content change with the args
                    onSetTextBoxCustomTextContent.Invoke(updatedTextBoxContent.Guid, updatedTextBoxContent.HtmlTextContent);
                });
        }

        /// <summary>
        /// Newtonsoft matches JSON keys to these property names without regard to case. A missing
        /// key leaves the default value, either Guid.Empty or a null string, which is passed on as
        /// is.
        /// </summary>
        public sealed class UpdatedTextBoxContent
        {
            public Guid Guid { get; set; }
            public string HtmlTextContent { get; set; }
        }
    }
}
