using Foundation;
using AppKit;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
	/// <summary>
	/// The registered name must match the class name used in the XIB so that AppKit can create this
	/// view.
	/// </summary>
	[Register ("TimescaleAccessory")]
	public class TimescaleAccessory : NSView
	{
        #region Constructors

        // Called when created from unmanaged code
        public TimescaleAccessory(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public TimescaleAccessory(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Shared initialization code
        void Initialize()
        {
        }

        #endregion
    }
}
