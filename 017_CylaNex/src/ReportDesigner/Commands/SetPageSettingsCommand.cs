/*
 * Sends a page width and height as a command with no reply. SetArguments stores them in Args as
 * width then height under a new Guid Id, without validating them, so zero or negative sizes pass
 * through unchanged. Call checks the manager and sends.
 */
using System;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;

namespace CylaNex.ReportDesigner.Commands
{
    public class SetPageSettingsCommand : AbstractCommand
    {
        private SetPageSettingsCommand(CommandCall commandCall)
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

        public static SetPageSettingsCommand SetArguments(double width, double height)
        {
            // Both values are doubles, so swapped arguments compile and arrive in each other's
            // place.
            var commandCall = new CommandCall()
            {
                Name = nameof(SetPageSettingsCommand),
                Id = Guid.NewGuid().ToString(),
                Args = new object[] { width, height }
            };

            var command = new SetPageSettingsCommand(commandCall);

            return command;
        }
    }
}
