using AppKit;
using Foundation;
using ObjCRuntime;

namespace Velvario.ProjectMac.CustomViews.DropboxSignInControlOverlay
{
	/// <summary>
	/// Plain root view of the Dropbox sign-in overlay; the controller casts its View to this type.
	/// </summary>
	[Register("DropboxSignInOverlayView")]
	public class DropboxSignInOverlayView : NSView
	{
		#region Constructors

		// Called when created from unmanaged code
		public DropboxSignInOverlayView(NativeHandle handle) : base(handle)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public DropboxSignInOverlayView(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		// Shared initialization code
		void Initialize()
		{
		}
		#endregion
	}
}
