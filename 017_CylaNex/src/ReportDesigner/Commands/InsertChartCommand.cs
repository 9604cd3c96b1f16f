/*
 * Sends a chart's definition together with its data as one insert command, without handling any
 * reply. SetArguments pairs the ChartVisualElement and ChartData in Args in that order under a
 * fresh Guid Id. Call checks the manager and sends with no result callback, so the caller gets
 * nothing back about the insert.
 */
using System;
using CylaNex.SharedModels.Models.ReportData;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;

namespace CylaNex.ReportDesigner.Commands
{
    public class InsertChartCommand : AbstractCommand
    {
        private InsertChartCommand(CommandCall commandCall)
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

        public static InsertChartCommand SetArguments(ChartVisualElement chartVisualElement, ChartData chartData)
        {
            // A new Guid on each call gives every insert its own Id, even when the same chart is
            // inserted twice.
            var commandCall = new CommandCall()
            {
                Name = nameof(InsertChartCommand),
                Id = Guid.NewGuid().ToString(),
                Args = new object[] { chartVisualElement, chartData }
            };

            var command = new InsertChartCommand(commandCall);

            return command;
        }
    }
}
