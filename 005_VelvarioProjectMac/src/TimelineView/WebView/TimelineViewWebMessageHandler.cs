/*
 * Forwards messages posted by the timeline page's script to the TimelineWebView of the screen view
 * it was built with. A body that is not a string arrives as null. An exception while forwarding is
 * recorded and not rethrown, and with no screen view messages are dropped.
 */
using System;
using Foundation;
using WebKit;

namespace Velvario.ProjectMac.TimelineView.WebView {
    public class TimelineViewWebMessageHandler : WKScriptMessageHandler {
        private readonly TimelineScreenView _timelineViewWebMessageHandler;

        public TimelineViewWebMessageHandler(TimelineScreenView timelineView) {
            _timelineViewWebMessageHandler = timelineView;
        }

        public override void DidReceiveScriptMessage(WKUserContentController userContentController, WKScriptMessage message) {
            if (_timelineViewWebMessageHandler == null) {
                return;
            }

            try {
                var messageAsString = message.Body as NSString;

                _timelineViewWebMessageHandler.WebView.OnWindowMessageReceived(messageAsString);

            } catch (Exception ex) {
                ValdeTra.src.support.Tracking.Tracking.TrackError(ex);
            }
        }
    }
}
