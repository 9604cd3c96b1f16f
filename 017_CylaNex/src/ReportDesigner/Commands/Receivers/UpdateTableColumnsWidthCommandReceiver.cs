/*
 * Sends new table column widths from the web view to the host. The handler for
 * "UpdateTableColumnsWidth" deserializes the CommandCall and converts its first argument to
 * UpdateTableColumnsWidth. It then calls the callback with the element Guid and the ColumnWidths
 * array.
 */
using System;
using Velvario.WebViewCommunication.Communication;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CylaNex.ReportDesigner.Commands.Receivers
{
    class UpdateTableColumnsWidthCommandReceiver
    {
        public const string CommandName = "UpdateTableColumnsWidth";

        public delegate void UpdateTableColumnsWidthDelegate(Guid visualElementGuid, int[] widths);

        public static void Register(WebViewManager webViewManager, UpdateTableColumnsWidthDelegate onUpdateTableColumnsWidth)
        {
            if (webViewManager == null)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }

            if (onUpdateTableColumnsWidth == null)
            {
                throw new ArgumentNullException(nameof(onUpdateTableColumnsWidth));
            }

            webViewManager.CommunicationManager.RegisterInteropMessageHandler(
                CommandName,
                message =>
                {
                    //Parse the message
                    CommandCall commandCall = JsonConvert.DeserializeObject<CommandCall>(message);
                    // If Args is not an object array, the cast throws. If the first item is not a
                    // JSON object, jRoot is null and ToObject throws.
                    JObject jRoot = ((object[])commandCall.Args)[0] as JObject;

                    UpdateTableColumnsWidth updateTableColumnsWidth =
                        jRoot.ToObject<UpdateTableColumnsWidth>();

                    //Invoke on update columns width with the args
                    onUpdateTableColumnsWidth.Invoke(updateTableColumnsWidth.Guid, updateTableColumnsWidth.ColumnWidths);
                });
        }

        /// <summary>
        /// ColumnWidths is passed on as received, for example [192, 192, 192, 192] for four
        /// columns. It is null if the key is missing, and nothing here checks its length.
        /// </summary>
        public sealed class UpdateTableColumnsWidth
        {
            public Guid Guid { get; set; }
            public int[] ColumnWidths { get; set; }
        }
    }
}
