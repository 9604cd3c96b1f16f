/*
 * Native view class for the header print accessory, registered with the Objective-C runtime so a
 * nib can create it. Both constructors call an empty Initialize hook.
 */
using Foundation;
using AppKit;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
	[Register("EmptyHeaderAccessory")]
	public partial class EmptyHeaderAccessory : NSView
	{
        public EmptyHeaderAccessory(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public EmptyHeaderAccessory(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
            // Do any additional setup after loading the view.
        }
	}
}
