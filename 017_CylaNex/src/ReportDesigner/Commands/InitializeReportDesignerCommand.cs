/*
 * Sends the report definition, its data and the designer configuration as one command, and can
 * report back a boolean outcome. SetArguments places the three objects in Args in the fixed order
 * definition, data, config, with a fresh Guid as Id. Call then sends it and attaches a handler
 * only when a delegate is given.
 */
using System;
using CylaNex.ReportDesigner.Models;
using CylaNex.SharedModels.Models.ReportData;
using CylaNex.SharedModels.Models.ReportDefinition;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;

namespace CylaNex.ReportDesigner.Commands
{
    public class InitializeReportDesignerCommand : AbstractCommand
    {
        public delegate void OnResultReceivedDelegate(bool success);

        private InitializeReportDesignerCommand(CommandCall commandCall)
                                                                                                    : base(commandCall)
        {
        }

        public void Call(WebViewManager webViewManager, OnResultReceivedDelegate onResultReceived = null)
        {
            if (webViewManager == null)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }

            if (onResultReceived == null)
            {
                SendCommandCall(webViewManager, null);
            }
            else
            {
                // The handler reads the reply as a bool through GetResultAs and passes it straight
                // to the delegate as the success flag.
                SendCommandCall(webViewManager, commandCallResult =>
                {
                    onResultReceived?.Invoke(commandCallResult.GetResultAs<bool>());
                });
            }
        }

        public static InitializeReportDesignerCommand SetArguments(ReportDefinition reportDefinition, ReportData reportData, ReportDesignerConfig config)
        {
            // None of the three objects is checked for null; each goes into its Args position as
            // given.
            var commandCall = new CommandCall()
            {
                Name = nameof(InitializeReportDesignerCommand),
                Id = Guid.NewGuid().ToString(),
                Args = new object[] { reportDefinition, reportData, config }
            };

            var command = new InitializeReportDesignerCommand(commandCall);

            return command;
        }
    }
}
