namespace Velvario.ProjectMac
{
	[global::Foundation.Register ("EmptyScalingAccessory")]
	public class EmptyScalingAccessory : global::AppKit.NSView
	{
		
		// Called when created from unmanaged code
		public EmptyScalingAccessory (global::ObjCRuntime.NativeHandle handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[global::Foundation.Export ("initWithCoder:")]
		public EmptyScalingAccessory (global::Foundation.NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}
	}
}
