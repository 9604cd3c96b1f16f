using System;
using AppKit;
using Foundation;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
    /// <summary>
    /// A modal "Loading" window with a spinning indicator. Callback runs once the window is up;
    /// the work it starts closes the dialog when done.
    /// </summary>
    [Register("LoadingDialog")]
    public class LoadingDialog : NSWindowController
    {
        public Action Callback;

        public LoadingDialog() : base("LoadingDialog")
        {
        }

        // Called when created from unmanaged code
        public LoadingDialog(NativeHandle handle) : base(handle)
        {
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public LoadingDialog(NSCoder coder) : base(coder)
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            Window.Title = AppDelegate.ApplicationName;
            loadingLabel.StringValue = MyDocument.GetRibbonText("kFile_LoadingMsg");
        }

        public void ShowDialog()
        {
            Window.Center();
            progressIndicator.StartAnimation(this);
            Callback?.Invoke();
            NSApplication.SharedApplication.RunModalForWindow(Window);
        }

        public override void Close()
        {
            progressIndicator.StopAnimation(this);
            base.Close();
        }

        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            NSApplication.SharedApplication.StopModal();
        }

        [Outlet]
        AppKit.NSTextField loadingLabel { get; set; }

        [Outlet]
        AppKit.NSProgressIndicator progressIndicator { get; set; }
    }
}
