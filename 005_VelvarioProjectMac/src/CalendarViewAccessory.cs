/*
 * Native view class for the calendar print accessory, registered with the Objective-C runtime so a
 * nib can create it. Both constructors call an Initialize hook that holds no setup.
 */
using Foundation;
using AppKit;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
	[Register("CalendarViewAccessory")]
	public partial class CalendarViewAccessory : NSView
	{
        public CalendarViewAccessory(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public CalendarViewAccessory(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
            // Do any additional setup after loading the view.
        }
	}
}
