/*
 * Packages the Guid of one visual element into a command and passes it to SendCommandCall with no
 * result callback. Creation goes through SetArguments because the constructor is private; Call
 * only checks the manager for null before sending.
 */
using System;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;

namespace CylaNex.ReportDesigner.Commands
{
    public class DeleteVisualElementCommand : AbstractCommand
    {
        private DeleteVisualElementCommand(CommandCall commandCall)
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

        public static DeleteVisualElementCommand SetArguments(Guid guid)
        {
            // The call Id is the element's own Guid string rather than a fresh Guid, so two
            // deletes of the same element share an Id; the Guid is also carried as the sole
            // argument.
            var commandCall = new CommandCall()
            {
                Name = nameof(DeleteVisualElementCommand),
                Id = guid.ToString(),
                Args = new object[] { guid }
            };

            var command = new DeleteVisualElementCommand(commandCall);

            return command;
        }
    }
}
