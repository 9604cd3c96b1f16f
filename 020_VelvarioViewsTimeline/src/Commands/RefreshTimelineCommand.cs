/*
 * Wraps a timeline refresh as a command call named RefreshTimelineCommand and sends it to the web
 * view. The call carries the timeline definition, data, regional settings, two scroll offsets and
 * a flag for skipping undo/redo. The constructor is private, so callers first get an instance from
 * SetArguments and then pass a WebViewManager to Call.
 */
using System;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using Velvario.Views.Timeline.SharedModels.Models;

namespace Velvario.Views.Timeline.Commands
{
    public class RefreshTimelineCommand : AbstractCommand
    {
        #region Methods

        private RefreshTimelineCommand(CommandCall commandCall) : base(commandCall) { }

        public void Call(WebViewManager webViewManager)
        {
            if (webViewManager == null)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }

            // Uses the overload without a result callback, so no reply is handed back to the
            // caller.
            SendCommandCall(webViewManager);
        }

        public static RefreshTimelineCommand SetArguments
        (
            TimelineDefinition timelineDefinition,
            TimelineData timelineData,
            TimelineRegionalSettings regionalSettings,
            int horizontalScrollValue,
            int verticalScrollValue,
            bool skipUndoRedo
        )
        {
            // Args is positional: the six values travel in exactly this order, so adding or
            // reordering parameters changes what each index holds. Id is a new GUID string, in its
            // 36-character hyphenated form, for each instance.
            var commandCall = new CommandCall
            {
                Name = "RefreshTimelineCommand",
                Id = Guid.NewGuid().ToString(),
                Args = new object[]
                {
                    timelineDefinition,
                    timelineData,
                    regionalSettings,
                    horizontalScrollValue,
                    verticalScrollValue,
                    skipUndoRedo
                }
            };

            var createTimelineCommand = new RefreshTimelineCommand(commandCall);

            return createTimelineCommand;
        }

        #endregion
    }
}
