namespace Velvario.ProjectMac
{
	[global::Foundation.Register ("FooterAccessory")]
	public class FooterAccessory : global::AppKit.NSView
	{
		
		// Called when created from unmanaged code
		public FooterAccessory (global::ObjCRuntime.NativeHandle handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[global::Foundation.Export ("initWithCoder:")]
		public FooterAccessory (global::Foundation.NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}
	}
}
