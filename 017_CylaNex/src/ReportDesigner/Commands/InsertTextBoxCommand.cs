/*
 * Sends one TextBoxVisualElement as an insert command without reading a reply. SetArguments gives
 * it a fresh Guid Id and a one-element Args array. Call throws ArgumentNullException for a null
 * manager and otherwise passes null as the result callback. StartInsertTextBoxCommand, by
 * contrast, does read a reply.
 */
using System;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;

namespace CylaNex.ReportDesigner.Commands
{
    public class InsertTextBoxCommand : AbstractCommand
    {
        private InsertTextBoxCommand(CommandCall commandCall)
                                                                                        : base(commandCall)
        {
        }

        public void Call(WebViewManager webViewManager)
        {
            if (webViewManager == null)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }

            SendCommandCall(webViewManager, null);
        }

        public static InsertTextBoxCommand SetArguments(TextBoxVisualElement textBoxVisualElement)
        {
            var commandCall = new CommandCall()
            {
                Name = nameof(InsertTextBoxCommand),
                Id = Guid.NewGuid().ToString(),
                Args = new object[] { textBoxVisualElement }
            };

            var command = new InsertTextBoxCommand(commandCall);

            return command;
        }
    }
}
