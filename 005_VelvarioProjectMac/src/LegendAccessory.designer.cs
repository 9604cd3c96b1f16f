namespace Velvario.ProjectMac
{
	[global::Foundation.Register ("LegendAccessory")]
	public class LegendAccessory : global::AppKit.NSView
	{
		// Called when created from unmanaged code
		public LegendAccessory (global::ObjCRuntime.NativeHandle handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[global::Foundation.Export ("initWithCoder:")]
		public LegendAccessory (global::Foundation.NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}
	}
}
