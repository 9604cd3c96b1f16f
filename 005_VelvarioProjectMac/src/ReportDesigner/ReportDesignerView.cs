/*
 * Hosts the report designer page in an NSView. Each constructor builds a ReportDesignerWebView
 * sized to the view's frame and configured by ReportDesignerWebViewManager, which routes page
 * messages back through this view's WebView property. Print and export calls record a tracking
 * event and then pass the work to the web view.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using Velvario.ProjectMac.VelvarioTracking;
using Velvario.ProjectMac.ReportDesigner.WebView;
using System.Threading.Tasks;
using WebKit;

namespace Velvario.ProjectMac.ReportDesigner
{
    [Register("ReportDesignerView")]
    public class ReportDesignerView : NSView
    {
        public ReportDesignerWebView WebView      { get; private set; }

        // constructors
        public ReportDesignerView()
        {
            Initialize();
        }

        public ReportDesignerView(ObjCRuntime.NativeHandle handle)
            : base(handle)
        {
            Initialize();
        }

        [Export ("initWithCoder:")]
        public ReportDesignerView(NSCoder coder)
            : base(coder)
        {
            Initialize();
		}


        // methods
        private void Initialize()
        {
            SetupWebView();
		}

        private void SetupWebView()
        {
            // Passing this view lets the message handler reach WebView later. WebView is still
            // null at this point, which is fine because the handler reads it only when a page
            // message arrives.
            var webViewConfiguration = ReportDesignerWebViewManager.CreateWebViewConfiguration(this);

            WebView = new ReportDesignerWebView(new CGRect(0, 0, Frame.Width, Frame.Height), webViewConfiguration);
            // Width and height follow later resizes of this view, so a view created with an empty
            // frame still lets the web view grow with it.
            WebView.AutoresizingMask = NSViewResizingMask.WidthSizable
                | NSViewResizingMask.HeightSizable;
            AddSubview(WebView);
        }

        [Export("awakeFromNib")]
        public void AwakeFromNib()
        {
        }

        public NSPrintOperation GetPrintOperation(NSPrintInfo printInfo)
        {
            HTrack.TrackEvent(HTrack.Events.HPM_VR_Print);

            // Returns null when no web view has been set up.
            return WebView?.GetPrintOperation(printInfo);
        }

        public Task<NSData> ExportToPdf()
        {
            HTrack.TrackEvent(HTrack.Events.HPM_VR_ExportPdf);

            WKPdfConfiguration pdfConfiguration = new WKPdfConfiguration();
            return WebView.CreatePdfAsync(pdfConfiguration);
        }

        public Task<NSImage> ExportToPng()
        {
            HTrack.TrackEvent(HTrack.Events.HPM_VR_ExportPng);

            WKSnapshotConfiguration snapshotConfiguration = new WKSnapshotConfiguration();
            return WebView.TakeSnapshotAsync(snapshotConfiguration);
        }
    }
}
