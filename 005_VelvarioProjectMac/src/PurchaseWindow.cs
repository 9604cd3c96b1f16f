/*
 * Presents the purchase overlay view, reached through the document outlet, inside this window as
 * an application-modal dialog. showDialog sizes the window, moves the overlay into its content
 * view and blocks in the modal loop; closing the window calls WindowWillClose, which stops that
 * loop so showDialog can hide the window.
 */
using System;
using AppKit;

namespace Velvario.ProjectMac
{
    [Foundation.Register("PurchaseWindow")]
    public class PurchaseWindow : AppKit.NSWindowController
    {
        #region Constructors
        // Called when created from unmanaged code
        public PurchaseWindow(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Foundation.Export("initWithCoder:")]
        public PurchaseWindow(Foundation.NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Shared initialization code
        void Initialize()
        {
        }
        #endregion
        public void showDialog()
        {
            // The content size comes from the overlay's second subview, so the overlay needs at
            // least two subviews.
            Window.SetContentSize(document.PurchaseOverlay.Subviews[1].Bounds.Size);
            document.PurchaseOverlay.RemoveFromSuperview();
            document.PurchaseOverlay.Frame = Window.ContentView.Bounds;
            Window.ContentView.AddSubview(document.PurchaseOverlay);
            Window.Center();

            // Blocks here until StopModal runs in WindowWillClose.
            NSApplication.SharedApplication.RunModalForWindow(Window);
            NSApplication.SharedApplication.EndSheet(Window);
            Window.OrderOut(this);
        }
        [Foundation.Export("windowWillClose:")]
        public void WindowWillClose(Foundation.NSNotification notification)
        {
            NSApplication.SharedApplication.StopModal();
        }

        [Foundation.Outlet]
        MyDocument document { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (document != null)
            {
                document.Dispose();
                document = null;
            }
        }
    }
}
