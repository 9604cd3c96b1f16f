/*
 * Builds and sends the command that takes no arguments and is named after this class. SetArguments
 * is the only way to create an instance, since the constructor is private, and Call hands the
 * prepared CommandCall to the base class's SendCommandCall.
 */
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using System;

namespace Velvario.Views.Timeline.src.Commands.Send
{
    public class DisplayAsCalloutCommand : AbstractCommand
    {
        private DisplayAsCalloutCommand(CommandCall commandCall) : base(commandCall)
        {
        }

        public void Call(WebViewManager webViewManager)
        {
            if (webViewManager == null)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }
            SendCommandCall(webViewManager);
        }

        /// <summary>
        /// The command name comes from nameof, so renaming the class changes the name the web side
        /// receives. Each call gets a fresh GUID as its Id.
        /// </summary>
        public static DisplayAsCalloutCommand SetArguments()
        {
            CommandCall commandCall = new CommandCall()
            {
                Name = nameof(DisplayAsCalloutCommand),
                Id = Guid.NewGuid().ToString(),
                Args = new object[] { }
            };
            var command = new DisplayAsCalloutCommand(commandCall);
            return command;
        }
    }
}
