/*
 * Passes a timeline editing action reported by the web view to the host. The handler deserializes
 * the message into a CommandCall, reads the first argument as a JSON object, binds it to a
 * one-property parameter class and calls the delegate with the resulting TimelineTrackingActions
 * value.
 */
using Velvario.Views.Timeline.src.Data;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Velvario.Views.Timeline.src.Commands.Receive
{
    public class ReceiveTimelineEditingAction
    {
        public const string CommandName = "ReceiveTimelineEditingAction";

        public delegate void ReceiveTimelineEditingActionCommandDelegate(TimelineDataExtractor.TimelineTrackingActions timelineEditingAction);

        public static void Register(WebViewManager webViewManager, ReceiveTimelineEditingActionCommandDelegate receiveTimelineEditingAction)
        {
            if (webViewManager == null)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }
            if (receiveTimelineEditingAction == null)
            {
                throw new ArgumentNullException(CommandName);
            }

            webViewManager.CommunicationManager.RegisterInteropMessageHandler(CommandName, definition =>
            {
                CommandCall cc = JsonConvert.DeserializeObject<CommandCall>(definition);
                // The first argument must be a JSON object; other arguments, if any, are never
                // read.
                JObject @params = cc.Args[0] as JObject;
                // Json.NET converts the TimelineEditingAction field to the enum; if the field is
                // absent, the enum's default value, the one numbered 0, is passed on.
                ReceiveTimelineEditingActionParameters parameters = @params.ToObject<ReceiveTimelineEditingActionParameters>();
                receiveTimelineEditingAction(parameters.TimelineEditingAction);
            });
        }

        /// <summary>
        /// Private and sealed because only this handler binds to it; its property name sets the
        /// JSON field the web side must send.
        /// </summary>
        private sealed class ReceiveTimelineEditingActionParameters
        {
            public TimelineDataExtractor.TimelineTrackingActions TimelineEditingAction { get; set; }
        }
    }
}
