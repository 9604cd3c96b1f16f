/*
 * Registers the NSView subclass RegisterControl for Objective-C so it can be built from a native
 * handle or a coder.
 */
using Foundation;
using AppKit;
using CoreGraphics;
using ObjCRuntime;



namespace Velvario.ProjectMac
{
	[Register ("RegisterControl")]
	public class RegisterControl : NSView
	{ 
		public RegisterControl (NativeHandle handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public RegisterControl (NSCoder coder) : base (coder)
		{            
			Initialize ();
		}

		void Initialize ()
		{
		}

	}
}
