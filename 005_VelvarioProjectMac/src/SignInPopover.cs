/*
 * NSView subclass registered for the nib as SignInPopover; its constructors and AwakeFromNib only
 * defer to NSView.
 */
using Foundation;
using AppKit;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
	[Register("SignInPopover")]
	public partial class SignInPopover : NSView
	{
		public SignInPopover(NativeHandle handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public SignInPopover(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		void Initialize()
		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
		}
	}
}
