/*
 * A view loaded as the root of the ViewAccessory nib and reached through
 * ViewAccessoryController.View. It carries advanced print settings, view data and a represented
 * object as plain settable properties.
 */
using Foundation;
using AppKit;
using ObjCRuntime;
using ValdeTra.Mpp;

namespace Velvario.ProjectMac
{
	public partial class ViewAccessory : NSView
	{
        public AlveTra.AdvancedPrintSettings AdvancedPrintSettings { get; set; }
        public ValdeTra.Mpp.ViewData ViewData { get; set; }
        public NSObject RepresentedObject { get; set; }

        public ViewAccessory(NativeHandle handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public ViewAccessory (NSCoder coder) : base(coder)
		{
			Initialize();
		}

		void Initialize()
		{
			
		}

		public override void AwakeFromNib()
		{
			// Note: this version of AwakeFromNib() will be called after all outlets are initialized.

			base.AwakeFromNib();
		}
	}
}
