namespace Velvario.ProjectMac
{
	[global::Foundation.Register ("HeaderAccessory")]
	public class HeaderAccessory : global::AppKit.NSView
	{
		
		// Called when created from unmanaged code
		public HeaderAccessory (global::ObjCRuntime.NativeHandle handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[global::Foundation.Export ("initWithCoder:")]
		public HeaderAccessory (global::Foundation.NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}
	}
}
