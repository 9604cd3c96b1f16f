/*
 * Receives messages posted by page scripts and forwards each string body to the view's
 * ReportDesignerWebView, which raises its WindowMessageReceived event.
 */
using Foundation;
using ValdeTra.src.support.Tracking;
using System;
using WebKit;

namespace Velvario.ProjectMac.ReportDesigner.WebView
{
	public class ReportDesignerWebMessageHandler : WKScriptMessageHandler
	{
		private readonly ReportDesignerView _reportDesignerView;

        public ReportDesignerWebMessageHandler(ReportDesignerView reportDesignerView)
        {
            _reportDesignerView = reportDesignerView;
        }

		public override void DidReceiveScriptMessage(WKUserContentController userContentController, WKScriptMessage message)
		{
			if (_reportDesignerView == null)
				return;

			// Exceptions are recorded through tracking rather than propagated out of the WebKit
			// callback.
			try
			{
				var data = message.Body as NSString;
				_reportDesignerView.WebView.OnWindowMessageReceived(data);
			}
			catch (Exception e)
			{
				Tracking.TrackError(e, null);
			}
		}
	}
}
