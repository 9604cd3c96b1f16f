/*
 * Hosts the calendar's web page as a native view. Every constructor runs Initialize, which sets
 * resizing and adds an EnhancedCalendarWebView built from the configuration
 * EnhancedCalendarWebViewManager supplies. EnhancedCalendarScreen owns this view and calls its
 * print and export methods, each of which records a tracking event before delegating. The PNG and
 * PDF exports first ask the page for its full content size. They then stretch the web view's frame
 * to that size so the output covers the whole calendar, not just the visible part, and put the
 * original frame back afterwards.
 */
using System;
using System.Threading.Tasks;
using AppKit;
using CoreGraphics;
using Foundation;
using Velvario.ProjectMac.VelvarioTracking;
using Velvario.ProjectMac.PVScreens.EnhancedCalendarView.WebView;
using ObjCRuntime;
using WebKit;

namespace Velvario.ProjectMac.PVScreens.EnhancedCalendarView
{
    [Register(nameof(EnhancedCalendarView))]
    public class EnhancedCalendarView : NSView
    {
        public EnhancedCalendarWebView WebView { get; private set; }

        public EnhancedCalendarScreen EnhancedCalendar { get; set; }

        public EnhancedCalendarView()
        {
            Initialize();
        }

        public EnhancedCalendarView(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public EnhancedCalendarView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public EnhancedCalendarView(CGRect frame)
        {
            // Frame is set before Initialize so the web view is created at this size.
            Frame = frame;
            Initialize();
        }

        void Initialize()
        {
            // The view resizes with its superview in both directions.
            AutoresizingMask = NSViewResizingMask.MaxYMargin | NSViewResizingMask.MinYMargin | NSViewResizingMask.HeightSizable | NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinXMargin | NSViewResizingMask.WidthSizable;
            
            SetupWebView();
        }

        private void SetupWebView()
        {
            // The configuration carries the scheme handler, the messaging script and the message
            // handler, so it has to be complete before the web view is created with it.
            var configuration = EnhancedCalendarWebViewManager.CreateWebViewConfiguration(this);
            this.WebView = new EnhancedCalendarWebView(new CGRect(0, 0, Frame.Width, Frame.Height), configuration);

            this.WebView.AutoresizingMask = NSViewResizingMask.MaxYMargin | NSViewResizingMask.MinYMargin | NSViewResizingMask.HeightSizable | NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinXMargin | NSViewResizingMask.WidthSizable;
            AddSubview(this.WebView);
        }

        [Export("awakeFromNib")]
        public void AwakeFromNib()
        {
        }

        public NSPrintOperation GetPrintOperation(NSPrintInfo printInfo)
        {
            HTrack.TrackEvent(HTrack.Events.HPM_EC_Print);

            // Null when no web view exists.
            return this.WebView?.GetPrintOperation(printInfo) ?? null;
        }

        public Task<NSData> ExportToPdf()
        {
            HTrack.TrackEvent(HTrack.Events.HPM_EC_ExportPdf);
            return ExportToPdfAsync();
        }

        public Task<NSImage> ExportToPng()
        {
            HTrack.TrackEvent(HTrack.Events.HPM_EC_ExportPng);
            return CaptureWebViewImageAsync();
        }

        public async Task<NSImage> CaptureWebViewImageAsync()
        {
            var snapshotConfiguration = new WKSnapshotConfiguration();
            var origFrame = WebView.Frame;
            // The TaskCompletionSource turns the callback-based WebKit calls into an awaitable
            // task.
            var tcs = new TaskCompletionSource<NSImage>();

            // The script returns the page's scroll width and the scroll height of the element with
            // id calendar. Any result other than an array, such as a failed evaluation, fails the
            // task.
            WebView.EvaluateJavaScript("[document.body.scrollWidth, document.getElementById('calendar').scrollHeight];", (result, error) =>
            {
                if (result is NSArray resultArray)
                {
                    int width = resultArray.GetItem<NSNumber>(0).Int32Value;
                    // Twenty points are added to the height, so content measuring 1200 by 900
                    // gives a 1200 by 920 frame.
                    int height = resultArray.GetItem<NSNumber>(1).Int32Value + 20;
                    WebView.Frame = new CGRect(0, 0, width, height);

                    WebView.TakeSnapshot(snapshotConfiguration, (image, snapshotError) =>
                    {
                        WebView.Frame = origFrame; // Restore original frame
                        if (image != null)
                            tcs.TrySetResult(image);
                        else
                            tcs.TrySetException(new Exception("Failed to capture snapshot."));
                    });
                }
                else
                    tcs.TrySetException(new Exception("Failed to get result from JavaScript evaluation."));
            });

            return await tcs.Task;
        }

        public async Task<NSData> ExportToPdfAsync()
        {
            // Uses the same measurement as the PNG capture, but through the awaitable WebKit
            // calls. The frame is restored on every path.
            var pdfConfiguration = new WKPdfConfiguration();
            var origFrame = WebView.Frame;

            try
            {
                var jsResult = await WebView.EvaluateJavaScriptAsync("[document.body.scrollWidth, document.getElementById('calendar').scrollHeight];");

                if (jsResult is NSArray resultArray)
                {
                    int width = resultArray.GetItem<NSNumber>(0).Int32Value;
                    int height = resultArray.GetItem<NSNumber>(1).Int32Value + 20;
                    WebView.Frame = new CGRect(0, 0, width, height);

                    NSData nsData = await WebView.CreatePdfAsync(pdfConfiguration);

                    WebView.Frame = origFrame;

                    return nsData;
                }
                else
                {
                    WebView.Frame = origFrame;
                    throw new Exception("Failed to get result from JavaScript evaluation.");
                }
            }
            catch (Exception ex)
            {
                WebView.Frame = origFrame;
                // Errors are rethrown as a plain Exception whose message is the original one with
                // a prefix.
                throw new Exception("Error in ExportToPdfAsync: " + ex.Message);
            }
        }
    }
}
