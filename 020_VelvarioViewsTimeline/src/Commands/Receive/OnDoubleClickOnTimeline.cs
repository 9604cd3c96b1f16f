/*
 * Reports a double-click on the timeline from the web view to the host. Register binds the command
 * name to a parameterless delegate, which runs once for each message under that name.
 */
using Velvario.WebViewCommunication.WebView;
using System;

namespace Velvario.Views.Timeline.src.Commands.Receive
{
    public class OnDoubleClickOnTimeline
    {
        public const string CommandName = "OnDoubleClickOnTimeline";

        public delegate void OnDoubleClickOnTimelineDelegate();

        public static void Register(WebViewManager webViewManager, OnDoubleClickOnTimelineDelegate OnDoubleClickOnTimeline)
        {
            if (webViewManager == null)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }
            if (OnDoubleClickOnTimeline == null)
            {
                throw new ArgumentNullException(CommandName);
            }

            // The message body is not parsed, so a double-click carries no position or element to
            // the callback.
            webViewManager.CommunicationManager.RegisterInteropMessageHandler(CommandName, message =>
            {
                OnDoubleClickOnTimeline.Invoke();
            });
        }
    }
}
