/*
 * Relays a request for the general context menu from the web view to the host. The handler for
 * "ShowContextMenu" deserializes the CommandCall and converts its first argument to
 * ShowContextMenu. It then calls the callback with two float position pairs, XPos/YPos and
 * PageX/PageY.
 */
using System;
using Velvario.WebViewCommunication.Communication;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace CylaNex.ReportDesigner.Commands.Receivers
{
    class ShowContextMenuCommandReceiver
    {
        public const string CommandName = "ShowContextMenu";

        public delegate void ShowContextMenuDelegate(float x, float y, float pageX, float pageY);

        public static void Register(
            WebViewManager webViewManager,
            ShowContextMenuDelegate onShowContextMenu)
        {
            if (webViewManager == null)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }

            if (onShowContextMenu == null)
            {
                throw new ArgumentNullException(nameof(onShowContextMenu));
            }

            webViewManager.CommunicationManager.RegisterInteropMessageHandler(
                CommandName,
                message =>
                {
                    CommandCall commandCall = JsonConvert.DeserializeObject<CommandCall>(message);
                    // Args must be an object array and its first item a JSON object. If not, the
                    // handler throws before the callback runs.
                    JObject jRoot = ((object[])commandCall.Args)[0] as JObject;

                    ShowContextMenu updatedTextBoxContent =
                        jRoot.ToObject<ShowContextMenu>();

                    //Invoke on show context menu with the args
                    onShowContextMenu.Invoke(updatedTextBoxContent.XPos, updatedTextBoxContent.YPos, updatedTextBoxContent.PageX, updatedTextBoxContent.PageY);
                });
        }

        /// <summary>
        /// JSON numbers, whole or fractional, convert to these float fields, and any missing key
        /// stays 0.
        /// </summary>
        sealed class ShowContextMenu
        {
            public float XPos { get; set; }
            public float YPos { get; set; }
            public float PageX { get; set; }
            public float PageY { get; set; }
        }
    }
}
