/*
 * Carries table cell formatting changes from the web view to the host. The handler for
 * "UpdateTableCellFormat" deserializes the CommandCall and converts its first argument to
 * UpdateTableCellFormat. CreateTableVisualElementCellFormatObject then copies every field except
 * Guid into a new TableVisualElementCellFormat. The callback receives the Guid and that object as
 * two separate arguments.
 */
using System;
using Velvario.WebViewCommunication.Communication;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;

namespace CylaNex.ReportDesigner.Commands.Receivers
{
    class UpdateTableCellFormatCommandReceiver
    {
        public const string CommandName = "UpdateTableCellFormat";

        public delegate void UpdateTableCellFormatDelegate(Guid visualElementGuid, TableVisualElementCellFormat tableVisualElementCellFormat);

        public static void Register(WebViewManager webViewManager, UpdateTableCellFormatDelegate onUpdateTableCellFormat)
        {
            if (webViewManager == null)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }

            if (onUpdateTableCellFormat == null)
            {
                throw new ArgumentNullException(nameof(onUpdateTableCellFormat));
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

                    UpdateTableCellFormat updateTableVisualElementCellFormat =
                        jRoot.ToObject<UpdateTableCellFormat>();

                    // Converting here keeps the payload type UpdateTableCellFormat out of the
                    // callback's signature, which takes only the shared model type.
                    TableVisualElementCellFormat tableVisualElementCellFormatObj = 
                        CreateTableVisualElementCellFormatObject(updateTableVisualElementCellFormat);

                    //Invoke on update cell format with the args
                    onUpdateTableCellFormat.Invoke(updateTableVisualElementCellFormat.Guid, tableVisualElementCellFormatObj);
                });
        }

        /// <summary>
        /// Copies each property one to one. A null argument throws NullReferenceException on the
        /// first read. FontName, FontSize, TextColor and BackgroundColor are copied as received,
        /// and each is null when the JSON lacked that key. Because the method is public and static,
        /// it can map a payload without a web view.
        /// </summary>
        public static TableVisualElementCellFormat CreateTableVisualElementCellFormatObject(
            UpdateTableCellFormat updateTableCellFormatObj)
        {
            return new TableVisualElementCellFormat
            {
                Column = updateTableCellFormatObj.Column,
                Row = updateTableCellFormatObj.Row,
                IsBold = updateTableCellFormatObj.IsBold,
                IsItalic = updateTableCellFormatObj.IsItalic,
                IsUnderline = updateTableCellFormatObj.IsUnderline,
                FontName = updateTableCellFormatObj.FontName,
                FontSize = updateTableCellFormatObj.FontSize,
                TextColor = updateTableCellFormatObj.TextColor,
                BackgroundColor = updateTableCellFormatObj.BackgroundColor,
                TextAlignment = updateTableCellFormatObj.TextAlignment
            };
        }

        /// <summary>
        /// Binds the JSON keys of the call's first argument. Guid is not copied into the format
        /// object; the handler passes it to the callback on its own.
        /// </summary>
        public sealed class UpdateTableCellFormat
        {
            public Guid Guid { get; set; }
            public int Column { get; set; }
            public int Row { get; set; }
            public bool IsBold { get; set; }
            public bool IsItalic { get; set; }
            public bool IsUnderline { get; set; }
            public string FontName { get; set; }
            public string FontSize { get; set; }
            public string TextColor { get; set; }
            public string BackgroundColor { get; set; }
            public Alignment TextAlignment { get; set; }
        }
    }
}
