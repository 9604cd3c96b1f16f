/*
 * Native container for the timeline's web content. Every constructor creates a TimelineWebView
 * sized to the current frame and adds it as a subview, so WebView exists as soon as the view does.
 * The print, PDF and PNG methods each record a tracking event and hand the work to that web view.
 */
using Foundation;
using AppKit;
using CoreGraphics;
using ObjCRuntime;
using Velvario.ProjectMac.VelvarioTracking;
using Velvario.ProjectMac.TimelineView.WebView;
using WebKit;

namespace Velvario.ProjectMac.TimelineView {
    [Register("TimelineScreenView")]
    public class TimelineScreenView : NSView {
        public TimelineWebView WebView { get; private set; }

        public TimelineScreenView() {
            Initialize();
        }

        public TimelineScreenView(NativeHandle handle) : base(handle) {
            Initialize();
        }

        [Export("initWithCoder:")]
        public TimelineScreenView(NSCoder coder) : base(coder) {
            Initialize();
        }

        private void Initialize() {
            SetupWebView();
        }

        /// <summary>
        /// The configuration factory receives this view. The autoresizing mask makes the web view
        /// follow this view's width and height.
        /// </summary>
        private void SetupWebView() {
            var configuration = TimelineViewWebViewManager.CreateWebViewConfiguration(this);

            WebView = new TimelineWebView(new CGRect(0, 0, Frame.Width, Frame.Height), configuration);
            WebView.AutoresizingMask = NSViewResizingMask.HeightSizable | NSViewResizingMask.WidthSizable | NSViewResizingMask.MinXMargin | NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinYMargin | NSViewResizingMask.MaxYMargin;

            AddSubview(WebView);
        }

        [Export("awakeFromNib")]
        public void AwakeFromNib() {
        }

        public NSPrintOperation GetPrintOperation(NSPrintInfo printInfo) {
            HTrack.TrackEvent(HTrack.Events.HPM_TM_Print);
            // Without a web view the result is null.
            return WebView?.GetPrintOperation(printInfo) ?? null;
        }

        /// <summary>
        /// Both export methods return WebKit's asynchronous result directly, so the tracking event
        /// is recorded before the export runs, even if the export later fails.
        /// </summary>
        public System.Threading.Tasks.Task<NSData> ExportToPdf() {
            HTrack.TrackEvent(HTrack.Events.HPM_TM_ExportPdf);
            var pdfConfiguration = new WKPdfConfiguration();
            return WebView.CreatePdfAsync(pdfConfiguration);
        }

        public System.Threading.Tasks.Task<NSImage> ExportToPng() {
            HTrack.TrackEvent(HTrack.Events.HPM_TM_ExportPng);
            var configuration = new WKSnapshotConfiguration();
            return WebView.TakeSnapshotAsync(configuration);
        }
    }
}
