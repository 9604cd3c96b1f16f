/*
 * Receives the messages the page sends through ecCommunicationManager and hands each body to the
 * owning view's web view, which raises WindowMessageReceived. Any exception is recorded instead of
 * reaching WebKit.
 */
using System;
using Newtonsoft.Json;
using ValdeTra.src.support.Tracking;
using WebKit;

namespace Velvario.ProjectMac.PVScreens.EnhancedCalendarView.WebView
{
    public class EnhancedWebMessageHandler : WKScriptMessageHandler
    {
        private readonly EnhancedCalendarView _enhancedCalendarView;

        public EnhancedWebMessageHandler(EnhancedCalendarView enhancedCalendarView)
        {
            _enhancedCalendarView = enhancedCalendarView;
        }

        public override void DidReceiveScriptMessage(WKUserContentController userContentController, WKScriptMessage message)
        {
            if (_enhancedCalendarView == null)
            {
                return;
            }

            try
            {
                // A body that is not a string becomes null here and is passed on as null.
                var body = message.Body as Foundation.NSString;
                                          
                _enhancedCalendarView.WebView.OnWindowMessageReceived(body);
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }
        }
    }
}
