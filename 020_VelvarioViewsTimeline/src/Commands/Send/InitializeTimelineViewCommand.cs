/*
 * Sends the web view the initial timeline state: the definition, data, regional settings and both
 * scroll positions. SetArguments packs these into a CommandCall with a fresh GUID; Call sends it,
 * and when a callback is supplied it reads the reply as a bool and passes it on as the success
 * flag.
 */
using Velvario.Views.Timeline.SharedModels.Models;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using System;

namespace Velvario.Views.Timeline.src.Commands.Send
{
    public class InitializeTimelineViewCommand : AbstractCommand
    {
        private InitializeTimelineViewCommand(CommandCall commandCall) : base(commandCall)
        {
        }

        public void Call(WebViewManager webViewManager, OnResultReceivedDelegate onResultReceived = null)
        {
            if (webViewManager == null)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }
            // Without a callback the command is sent with no result handler, so any reply goes
            // unread.
            if (onResultReceived == null)
            {
                SendCommandCall(webViewManager);
            }
            else
            {
                SendCommandCall(webViewManager, commandCallResult =>
                {
                    // The reply must be convertible to bool by GetResultAs. The null-conditional
                    // check is redundant here, since this branch runs only with a non-null
                    // callback.
                    onResultReceived?.Invoke(commandCallResult.GetResultAs<bool>());
                });
            }
        }

        public delegate void OnResultReceivedDelegate(bool success);

        public static InitializeTimelineViewCommand SetArguments(
            TimelineDefinition timelineDefinition,
            TimelineData timelineData,
            TimelineRegionalSettings regionalSettings,
            int horizontalScrollValue,
            int verticalScrollValue)
        {
            CommandCall commandCall = new CommandCall()
            {
                Name = nameof(InitializeTimelineViewCommand),
                Id = Guid.NewGuid().ToString(),
                Args = new object[] { timelineDefinition, timelineData, regionalSettings, horizontalScrollValue, verticalScrollValue }
            };
            var command = new InitializeTimelineViewCommand(commandCall);
            return command;
        }
    }
}
