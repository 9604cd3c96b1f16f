namespace Velvario.ProjectMac
{
	[global::Foundation.Register ("EmptyMarginsAndBordersAccessory")]
	public class EmptyMarginsAndBordersAccessory : global::AppKit.NSView
	{
		
		// Called when created from unmanaged code
		public EmptyMarginsAndBordersAccessory (global::ObjCRuntime.NativeHandle handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[global::Foundation.Export ("initWithCoder:")]
		public EmptyMarginsAndBordersAccessory (global::Foundation.NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}
	}
}
