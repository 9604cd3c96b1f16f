/*
 * Sends a table definition and its data as one insert command and ignores any reply. SetArguments
 * builds the call with a new Guid Id and Args holding the TableVisualElement first and the
 * TableDataSet second. Call rejects a null WebViewManager, then passes the prepared call to
 * SendCommandCall.
 */
using System;
using CylaNex.SharedModels.Models.ReportData;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;

namespace CylaNex.ReportDesigner.Commands
{
    public class InsertTableCommand : AbstractCommand
    {
        private InsertTableCommand(CommandCall commandCall)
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

        public static InsertTableCommand SetArguments(TableVisualElement tableVisualElement, TableDataSet tableData)
        {
            // Neither argument is checked; a null TableDataSet is sent as a null second argument.
            var commandCall = new CommandCall()
            {
                Name = nameof(InsertTableCommand),
                Id = Guid.NewGuid().ToString(),
                Args = new object[] { tableVisualElement, tableData }
            };

            var command = new InsertTableCommand(commandCall);

            return command;
        }
    }
}
