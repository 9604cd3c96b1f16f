/*
 * Relays a context menu request for a single element from the web view to the host. The handler
 * for "ShowContextMenuForElement" deserializes the CommandCall and converts its first argument to
 * ShowContextMenuForElement. It calls the callback with the element Guid and the XPos/YPos pair,
 * and unlike ShowContextMenuCommandReceiver it passes no page coordinates.
 */
using System;
using Velvario.WebViewCommunication.Communication;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CylaNex.ReportDesigner.Commands.Receivers
{
    class ShowContextMenuForElementCommandReceiver
    {
        public const string CommandName = "ShowContextMenuForElement";

        public delegate void ShowContextMenuForElementDelegate(Guid visualElementGuid, float x, float y);



        public static void Register(
            WebViewManager webViewManager,
            ShowContextMenuForElementDelegate onShowContextMenuForElement)
        {
            if (webViewManager == null)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }

            if (onShowContextMenuForElement == null)
            {
                throw new ArgumentNullException(nameof(onShowContextMenuForElement));
            }

            webViewManager.CommunicationManager.RegisterInteropMessageHandler(
                CommandName,
                message =>
                {
                    CommandCall commandCall = JsonConvert.DeserializeObject<CommandCall>(message);
                    // If Args is not an object array, the cast throws. If its first item is not a
                    // JSON object, jRoot is null and ToObject throws, so the callback never runs.
                    JObject jRoot = ((object[])commandCall.Args)[0] as JObject;

                    ShowContextMenuForElement showContextMenuForElement =
                        jRoot.ToObject<ShowContextMenuForElement>();

                    //Invoke on show context menu with the args
                    onShowContextMenuForElement.Invoke(showContextMenuForElement.Guid, showContextMenuForElement.XPos, showContextMenuForElement.YPos);
                });
        }

        /// <summary>
        /// A missing Guid key leaves Guid.Empty, which the handler passes to the callback
        /// unchanged.
        /// </summary>
        sealed class ShowContextMenuForElement
        {
            public Guid Guid { get; set; }
            public float XPos { get; set; }
            public float YPos { get; set; }
        }
    }
}
