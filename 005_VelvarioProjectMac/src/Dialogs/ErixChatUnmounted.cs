/*
 * Hosts a view supplied by the caller in a non-modal window and reports how the window was closed.
 * SetView sizes the window around the view, and showDialog centres and shows it. On close,
 * dialogResult becomes Cancel unless a result was already chosen, and then OnClose is called.
 */
using System;

using Foundation;
using AppKit;
using ObjCRuntime;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac.Dialogs
{
	[Register ("ErixChatUnmounted")]
	public partial class ErixChatUnmounted : NSWindowController
	{
		public DialogResult dialogResult = DialogResult.None;
        public Action OnClose;

        #region Constructors

		// Called when created from unmanaged code
		public ErixChatUnmounted (NativeHandle handle) : base (handle)
        {
			Initialize();
		}
		
		// Called when created directly from a XIB file
		public ErixChatUnmounted () : base ("ErixChatUnmounted")
        {
		}

		// Called when created from XIB
		[Export("initWithCoder:")]
		public ErixChatUnmounted (NSCoder coder) : base (coder)
        {
			Initialize();
		}
		
		// Shared initialization code
		void Initialize ()
        {
		}
		
		#endregion


		/// <summary>
		/// The window is made 20 points taller than the view, and the view sits at the bottom-left
		/// of mainView.
		/// </summary>
		public void SetView(NSView view)
		{
			Window.SetFrame(new CoreGraphics.CGRect(0, 0, view.Frame.Width, view.Frame.Height+20), true);
			mainView.AddSubview(view);
			view.SetFrameOrigin(new CoreGraphics.CGPoint(0, 0));
		}

        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
			// Closing without a chosen result counts as Cancel, so OnClose never sees None.
			if(dialogResult == DialogResult.None)
                dialogResult = DialogResult.Cancel;
            OnClose?.Invoke();
        }

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            Tracking.Track_DialogOpened(GetType().Name);
        }

        /// <summary>
        /// Returns immediately; the outcome arrives later through OnClose.
        /// </summary>
        public void showDialog()
		{
			Window.Center();
			ShowWindow(new NSObject());
		}

        public enum DialogResult 
        {
            Mount,
            Cancel,
            None
        }
    }
}
