using Foundation;
using AppKit;
using ObjCRuntime;

namespace Velvario.ProjectMac.CustomViews.FontController
{
    [Register("FontView")]
    public partial class FontView : NSView
    {
        #region Constructors

        // Called when created from unmanaged code
        public FontView(NativeHandle handle) : base(handle)
        {
            // Both constructors call Initialize, so the setup runs whether the view comes from a
            // native handle or from a XIB.
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public FontView(NSCoder coder) : base(coder)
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
