namespace Velvario.ProjectMac
{
	[global::Foundation.Register ("EmptyTimescaleAccessory")]
	public class EmptyTimescaleAccessory : global::AppKit.NSView
	{
		
		// Called when created from unmanaged code
		public EmptyTimescaleAccessory (global::ObjCRuntime.NativeHandle handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[global::Foundation.Export ("initWithCoder:")]
		public EmptyTimescaleAccessory (global::Foundation.NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}
	}
}
