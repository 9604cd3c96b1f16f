/*
 * Native view class for the footer print accessory, registered with the Objective-C runtime so a
 * nib can create it. Both constructors call an empty Initialize hook.
 */
using Foundation;
using AppKit;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
	[Register("EmptyFooterAccessory")]
	public partial class EmptyFooterAccessory : NSView
	{
        public EmptyFooterAccessory(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public EmptyFooterAccessory(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
            // Do any additional setup after loading the view.
        }
	}
}
