/*
 * Native view class for the legend print accessory, registered with the Objective-C runtime so a
 * nib can create it. Both constructors call an empty Initialize hook.
 */
using Foundation;
using AppKit;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
	[Register("EmptyLegendAccessory")]
	public partial class EmptyLegendAccessory : NSView
	{
        public EmptyLegendAccessory(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public EmptyLegendAccessory(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
            // Do any additional setup after loading the view.
        }
	}
}
