/*
 * Sends a single showPageBreaks flag as a command without a reply handler. SetArguments wraps the
 * flag in a one-element Args array with a fresh Guid Id. Call rejects a null manager and sends
 * with no callback, so the same command carries both true and false.
 */
using System;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;

namespace CylaNex.ReportDesigner.Commands
{
    public class ShowPageBreaksCommand : AbstractCommand
    {
        private ShowPageBreaksCommand(CommandCall commandCall)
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

        public static ShowPageBreaksCommand SetArguments(bool showPageBreaks)
        {
            var commandCall = new CommandCall()
            {
                Name = nameof(ShowPageBreaksCommand),
                Id = Guid.NewGuid().ToString(),
                Args = new object[] { showPageBreaks }
            };

            var command = new ShowPageBreaksCommand(commandCall);

            return command;
        }
    }
}
