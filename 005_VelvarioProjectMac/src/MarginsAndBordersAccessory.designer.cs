namespace Velvario.ProjectMac
{
	[global::Foundation.Register ("MarginsAndBordersAccessory")]
	public class MarginsAndBordersAccessory : global::AppKit.NSView
	{
		// Called when created from unmanaged code
		public MarginsAndBordersAccessory (global::ObjCRuntime.NativeHandle handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[global::Foundation.Export ("initWithCoder:")]
		public MarginsAndBordersAccessory (global::Foundation.NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}
	}
}
