/*
 * A window controller for a modal registration dialog that hosts a RegisterControlController's
 * view in registerPanel. showDialog runs the window modally, and WindowWillClose ends the modal
 * loop and unregisters the hosted controller from UPSHelper.
 */
using Foundation;
using AppKit;
using ObjCRuntime;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac
{
    [Register ("RegisterNewDialog")]
	public class RegisterNewDialog : NSWindowController
	{
        /// <summary>
        /// Created by the field initializer, before any constructor body runs; its nib loads only
        /// when View is first read.
        /// </summary>
        RegisterControlController registerController = new RegisterControlController();

		public RegisterNewDialog () : base ("RegisterNewDialog")
		{
			Initialize ();
		}

		// Called when created from unmanaged code
		public RegisterNewDialog (NativeHandle handle) : base (handle)
		{
			Initialize ();
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public RegisterNewDialog (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		// Shared initialization code
		void Initialize ()
		{
        }

		public override void WindowDidLoad ()
		{
			base.WindowDidLoad ();
			// Logs the dialog opening under its class name, "RegisterNewDialog".
			Tracking.Track_DialogOpened (this.GetType().Name);
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			closeButton.Activated += (sender, e) => {
				Close ();
			};
			closeButton.Title = MyDocument.GetRibbonText ("kFile_Close");
            // Reading View loads the controller's nib, which runs its AwakeFromNib and registers
            // it with UPSHelper.
            registerPanel.AddSubview(registerController.View);
			Window.Title = AppDelegate.lang.ValueForKey ("kLicense_Register");
		}

		public void showDialog ()
		{
			// Blocks until StopModal is called in WindowWillClose, then hides the window.
			NSApplication.SharedApplication.RunModalForWindow (Window);
			Window.OrderOut (this);
		}

		[Export ("windowWillClose:")]
		public void WindowWillClose (NSNotification notification)
		{
			NSApplication.SharedApplication.StopModal ();
			UPSHelper.Instance.RemoveRefreshable(registerController);
		}

		[Outlet]
		NSButton closeButton { get; set; }

		[Outlet]
		NSView registerPanel { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (registerPanel != null) {
				registerPanel.Dispose ();
				registerPanel = null;
			}

			if (closeButton != null) {
				closeButton.Dispose ();
				closeButton = null;
			}
		}
	}
}
