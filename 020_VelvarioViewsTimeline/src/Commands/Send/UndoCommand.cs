/*
 * Builds the command call named UndoCommand, which takes no arguments, and sends it to the web
 * view through a WebViewManager. The constructor is private, so SetArguments is the only way to
 * get an instance.
 */
using System;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;

namespace Velvario.Views.Timeline.Commands.Send
{
    public sealed class UndoCommand : AbstractCommand
    {
        #region Methods

        private UndoCommand(CommandCall commandCall) : base(commandCall) { }

        public void Call(WebViewManager webViewManager)
        {
            if (webViewManager == null)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }

            SendCommandCall(webViewManager);
        }

        public static UndoCommand SetArguments()
        {
            // Args is an empty array rather than null. Id is a new GUID string for every instance,
            // so two undo commands never share an Id.
            var commandCall = new CommandCall
            {
                Name = "UndoCommand",
                Id = Guid.NewGuid().ToString(),
                Args = new object[] { }
            };

            var createTimelineCommand = new UndoCommand(commandCall);

            return createTimelineCommand;
        }

        #endregion
    }
}
