/*
 * A nib-registered view used in printing; both native constructors call an empty Initialize, so it
 * adds no behavior beyond NSView.
 */
using Foundation;
using AppKit;
using ObjCRuntime;
using ValdeTra.Mpp;

namespace Velvario.ProjectMac
{
	[Register ("TextViewsControlForPrint")]
	public partial class TextViewsControlForPrint : NSView
	{
		// Called when created from unmanaged code
		public TextViewsControlForPrint (NativeHandle handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public TextViewsControlForPrint (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}
	}
}
