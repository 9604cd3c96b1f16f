/*
 * Sends a whole Report along with two flags, newItems and preserveFocus, without reading any
 * reply. SetArguments places report, newItems and preserveFocus in Args in that order under a
 * fresh Guid Id. Call verifies the manager and hands the call to SendCommandCall.
 */
using System;
using CylaNex.SharedModels.Models;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;

namespace CylaNex.ReportDesigner.Commands
{
    public class RefreshReportCommand : AbstractCommand
    {
        private RefreshReportCommand(CommandCall commandCall)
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

        public static RefreshReportCommand SetArguments(Report report, bool newItems, bool preserveFocus)
        {
            // The two booleans are positional and of the same type, so swapping them at a call
            // site compiles but sends each in the other's place.
            var commandCall = new CommandCall()
            {
                Name = nameof(RefreshReportCommand),
                Id = Guid.NewGuid().ToString(),
                Args = new object[] { report, newItems, preserveFocus }
            };

            var command = new RefreshReportCommand(commandCall);

            return command;
        }
    }
}
