/*
 * Provides the base window controller for the store dialogs, loaded from the
 * StoreEnforcementDialogBase nib. It supplies the close and back buttons, a loading spinner and a
 * white background. It disables most menus when the nib wakes and enables them again in Close.
 * Subclasses set Size, and showDialog centers the window and runs an app-modal session loop. That
 * loop blocks the caller until Close or the window closing clears the running flag, or until the
 * session stops continuing.
 */
using System;
using CoreGraphics;
using Foundation;
using AppKit;

namespace Velvario.ProjectMac.Dialogs.TGF
{
    /// <summary>
    /// The registered name lets the nib refer to this class.
    /// </summary>
    [Register("StoreEnforcementDialogBase")]
    public class StoreEnforcementDialogBase : NSWindowController
    {
        public StoreEnforcementDialogBase () : base ("StoreEnforcementDialogBase") { 
        }

        public StoreEnforcementDialogBase (ObjCRuntime.NativeHandle handle) : base (handle){
		
        }

        [Export ("initWithCoder:")]
        public StoreEnforcementDialogBase (NSCoder coder) : base (coder)
        {
        }

        CGSize _size;
        /// <summary>
        /// Changing Size after the window is shown resizes it straight away. Before that, the value
        /// is only stored and showDialog applies it.
        /// </summary>
        protected CGSize Size { 
            get {
                return _size;
            }
            set {
                _size = value;
                if(_windowIsShowing){
                    RefreshWindowSize();
                }
            }
        }

        protected NSButton CloseButton {
            get {
                return closeButton;
            }
        }

        protected NSButton BackButton {
            get {
                return backButton;
            }
        }

        protected NSProgressIndicator ActivityIndicator {
            get {
                return activityIndicator;
            }
        }

        /// <summary>
        /// Set by showDialog. It tells the Size setter whether to resize the live window.
        /// </summary>
        bool _windowIsShowing = false;

        /// <summary>
        /// Token from BeginModalSession. showDialog's loop runs this session and then ends it.
        /// </summary>
        protected nint session;
        /// <summary>
        /// Keeps showDialog's loop going. Close and WindowWillClose clear it.
        /// </summary>
        protected bool running;

        protected bool IsSingleViewDialog;

        /// <summary>
        /// Layout values that subclasses use to size and place their views.
        /// </summary>
        protected int marginTop = 20;
        protected int dialogWidth = 950;

        [Export ("awakeFromNib")]
        public override void AwakeFromNib ()
        {
            base.AwakeFromNib ();
            closeButton.Image = MacUtils.loadImageFromBundle ("Images/closeButtonTGF.png");
            backButton.Image = MacUtils.loadImageFromBundle ("Images/backButtonTGF.png");
            var spinnerSize = activityIndicator.Frame.Size;
            // Centers the spinner in the Size rectangle. For example, a 950 by 650 Size with a
            // 32-point spinner puts its origin at (459, 309).
            activityIndicator.Frame = new CGRect(new CGPoint(Size.Width / 2 - spinnerSize.Width / 2, Size.Height / 2 - spinnerSize.Height / 2), spinnerSize);
            activityIndicator.StartAnimation (this);
            backgroundView.backgroundColor = NSColor.White;
            Window.MovableByWindowBackground = true;
            // Stays in effect until Close calls AppDelegate.EnableAllMenus.
            AppDelegate.Instance.DisableAllMenusExceptEditAndHelp();
        }

        /// <summary>
        /// Keeps the window's top edge in place while the height changes, because Cocoa's origin is
        /// at the bottom left. For example, y 100 with height 650 resized to 500 gives y 250.
        /// </summary>
        public void RefreshWindowSize(){
            Window.SetFrame(new CGRect(Window.Frame.X, Window.Frame.Y + Window.Frame.Height-Size.Height, Size.Width, Size.Height), true);
        }

        /// <summary>
        /// Centers the window on its screen, then alternates between a modal session pass and the
        /// default-mode run loop. The loop ends when running is cleared or the session stops
        /// continuing. The call returns only after EndModalSession.
        /// </summary>
        public void showDialog(){
            running = true;
            Window.SetFrame(new CGRect(Window.Screen.Frame.Width/2 - Size.Width/2, Window.Screen.Frame.Height/2 - Size.Height/2, Size.Width, Size.Height), true);
            session = NSApplication.SharedApplication.BeginModalSession (Window);
            _windowIsShowing = true;

            int runResult = (int)NSRunResponse.Continues;
            while (running && runResult == (int)NSRunResponse.Continues) {
                runResult = (int)NSApplication.SharedApplication.RunModalSession (session);
                NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
            }

            NSApplication.SharedApplication.EndModalSession (session);
        }

        /// <summary>
        /// Clearing running lets showDialog's loop exit on its next check.
        /// </summary>
        public override void Close()
        {
            AppDelegate.EnableAllMenus();
            running = false;
            base.Close();
        }

        /// <summary>
        /// Handles the window closing without Close, for example from the title bar. It stops the
        /// modal session and clears the loop flag.
        /// </summary>
        [Export ("windowWillClose:")]
        public void WindowWillClose (NSNotification notification) {
            NSApplication.SharedApplication.StopModal ();
            running = false;
        }

        public void HideLoading(){
            activityIndicator.Hidden = true;
            activityIndicator.StopAnimation (this);
        }

        [Outlet]
        AppKit.NSProgressIndicator activityIndicator { get; set; }

        [Outlet]
        AppKit.NSButton backButton { get; set; }

        [Outlet]
        CustomBackgroundNSView backgroundView { get; set; }

        [Outlet]
        AppKit.NSButton closeButton { get; set; }

        void ReleaseDesignerOutlets ()
        {
            if (backButton != null) {
                backButton.Dispose ();
                backButton = null;
            }

            if (backgroundView != null) {
                backgroundView.Dispose ();
                backgroundView = null;
            }

            if (closeButton != null) {
                closeButton.Dispose ();
                closeButton = null;
            }

            if (activityIndicator != null) {
                activityIndicator.Dispose ();
                activityIndicator = null;
            }
        }
    }
}
