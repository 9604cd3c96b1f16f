using Foundation;
using AppKit;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
    /// <summary>
    /// Empty container view for the import options step.
    /// </summary>
    [Register("ImportOptionsControl")]
    public class ImportOptionsControl : NSView
    {
        #region Constructors

        // Called when created from unmanaged code
        public ImportOptionsControl(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public ImportOptionsControl(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// No setup is needed; this is kept so that both construction paths have one shared hook.
        /// </summary>
        void Initialize()
        {
        }
        #endregion
    }
}
