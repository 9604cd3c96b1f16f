/*
 * Builds a command carrying one boolean flag and hands it to the inherited SendCommandCall without
 * waiting for a result. The constructor is private, so an instance comes only from SetArguments,
 * after which the caller invokes Call with a non-null WebViewManager.
 */
using System;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;

namespace CylaNex.ReportDesigner.Commands
{
    internal class BeforeAfterPrintCommand : AbstractCommand
    {
        private BeforeAfterPrintCommand(CommandCall commandCall)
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

        public static BeforeAfterPrintCommand SetArguments(bool beforePrint)
        {
            // No Id is set here, whereas the other commands shown here fill one in. Name comes
            // from nameof, so renaming the class changes the command name.
            var commandCall = new CommandCall()
            {
                Name = nameof(BeforeAfterPrintCommand),
                Args = new object[] { beforePrint }
            };

            var command = new BeforeAfterPrintCommand(commandCall);

            return command;
        }
    }
}
