/*
 * Sends an updated visual element definition in three argument shapes that share one command name.
 * Each SetArguments overload builds a call named UpdateVisualElementCommand with a fresh Guid Id.
 * Tables and charts send their definition plus data, while the ReportVisualElement overload sends
 * the definition alone. Call then sends without a result callback.
 */
using System;
using CylaNex.SharedModels.Models.ReportData;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;

namespace CylaNex.ReportDesigner.Commands
{
    internal class UpdateVisualElementCommand : AbstractCommand
    {
        private UpdateVisualElementCommand(CommandCall commandCall)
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

        /// <summary>
        /// Table overload: Args holds two entries, the TableVisualElement and then its
        /// TableDataSet.
        /// </summary>
        public static UpdateVisualElementCommand SetArguments(TableVisualElement definition, TableDataSet data)
        {
            var commandCall = new CommandCall()
            {
                Name = nameof(UpdateVisualElementCommand),
                Id = Guid.NewGuid().ToString(),
                Args = new object[] { definition, data }
            };

            var command = new UpdateVisualElementCommand(commandCall);

            return command;
        }

        /// <summary>
        /// Chart overload: the same two-entry layout as the table one, with ChartVisualElement
        /// first and ChartData second.
        /// </summary>
        public static UpdateVisualElementCommand SetArguments(ChartVisualElement definition, ChartData data)
        {
            var commandCall = new CommandCall()
            {
                Name = nameof(UpdateVisualElementCommand),
                Id = Guid.NewGuid().ToString(),
                Args = new object[] { definition, data }
            };

            var command = new UpdateVisualElementCommand(commandCall);

            return command;
        }

        /// <summary>
        /// Args has a single entry here, against two in the table and chart overloads, although all
        /// three use the same Name.
        /// </summary>
        public static UpdateVisualElementCommand SetArguments(ReportVisualElement definition)
        {
            var commandCall = new CommandCall()
            {
                Name = nameof(UpdateVisualElementCommand),
                Id = Guid.NewGuid().ToString(),
                Args = new object[] { definition }
            };

            var command = new UpdateVisualElementCommand(commandCall);

            return command;
        }
    }
}
