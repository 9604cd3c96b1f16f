/*
 * Signals the host that the timeline page has loaded in the web view. Register binds the command
 * name to a parameterless delegate, which runs once for each message under that name.
 */
using Velvario.WebViewCommunication.WebView;
using System;

namespace Velvario.Views.Timeline.src.Commands.Receive
{
    public class TimelineViewHtmlLoaded
    {
        public const string CommandName = "TimelineViewHtmlLoaded";

        public delegate void TimelineViewHtmlLoadedDelegate();

        public static void Register(WebViewManager webViewManager, TimelineViewHtmlLoadedDelegate timelineViewHtmlLoaded)
        {
            if (webViewManager == null)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }
            if (timelineViewHtmlLoaded == null)
            {
                throw new ArgumentNullException(CommandName);
            }

            // The message content is ignored, so each arrival triggers the callback whatever it
            // carries.
            webViewManager.CommunicationManager.RegisterInteropMessageHandler(CommandName, (message) =>
            {
                timelineViewHtmlLoaded.Invoke();
            });
        }
    }
}
