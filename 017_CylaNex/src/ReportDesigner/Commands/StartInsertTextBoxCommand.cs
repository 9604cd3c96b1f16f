/*
 * Starts a text box placement and hands the resulting position and size to a callback.
 * SetArguments gives the call a fresh Guid Id and leaves Args unset. Call always attaches a
 * handler, which reads the reply's Result as a JObject, maps it onto TextBoxPositioningResult and
 * passes Left, Top, Width and Height to the delegate in that order.
 */
using System;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using Newtonsoft.Json.Linq;

namespace CylaNex.ReportDesigner.Commands
{
    public class StartInsertTextBoxCommand : AbstractCommand
    {
        private StartInsertTextBoxCommand(CommandCall commandCall)
                                                                                                            : base(commandCall)
        {
        }

        /// <summary>
        /// The callback is required here, unlike the optional ones in GetViewportCenterCommand and
        /// InitializeReportDesignerCommand, and a handler is attached on every call.
        /// </summary>
        public void Call(WebViewManager webViewManager, OnTextBoxPositioningReceivedDelegate onTextBoxPositioningReceived)
        {
            if (webViewManager == null)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }

            SendCommandCall(webViewManager, message =>
            {
                // Result must hold a JObject whose properties map onto TextBoxPositioningResult;
                // this handler reads Result directly instead of going through GetResultAs.
                var result = message.Result as JObject;
                var textBoxPositioningResult = result.ToObject<TextBoxPositioningResult>();

                onTextBoxPositioningReceived.Invoke(textBoxPositioningResult.Left, textBoxPositioningResult.Top, textBoxPositioningResult.Width, textBoxPositioningResult.Height);
            });
        }

        public static StartInsertTextBoxCommand SetArguments()
        {
            var commandCall = new CommandCall()
            {
                Name = nameof(StartInsertTextBoxCommand),
                Id = Guid.NewGuid().ToString(),
            };

            var command = new StartInsertTextBoxCommand(commandCall);

            return command;
        }

        public delegate void OnTextBoxPositioningReceivedDelegate(int left, int top, int width, int height);

        /// <summary>
        /// Public shape of the positioning reply: four integers deserialized from the result.
        /// </summary>
        public class TextBoxPositioningResult
        {
            public int Left { get; set; }
            public int Top { get; set; }
            public int Width { get; set; }
            public int Height { get; set; }
        }
    }
}
