/*
 * A nib-registered view for the scaling accessory; both native constructors call an empty
 * Initialize, so it adds no behavior beyond NSView.
 */
using Foundation;
using AppKit;
using ObjCRuntime;
using ValdeTra.Mpp;
using AlveTra;

namespace Velvario.ProjectMac
{
	[Register ("ScalingAccessory")]
	public partial class ScalingAccessory : NSView
	{
		// Called when created from unmanaged code
		public ScalingAccessory (NativeHandle handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public ScalingAccessory (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}
	}
}
