/*
 * A view controller that loads the FormatBarStyle interface from the main bundle and exposes its
 * root view already typed as the editor.
 */
using Foundation;
using AppKit;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
    [Register("FormatBarStyleController")]
    public partial class FormatBarStyleController : NSViewController
    {
        public FormatBarStyleController (NativeHandle handle) : base (handle)
        {
            Initialize();
        }

        // Called when created from unmanaged code
        [Export("initWithCoder:")]
        public FormatBarStyleController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Call to load from the XIB/NIB file
        public FormatBarStyleController() : base("FormatBarStyle", NSBundle.MainBundle)
        {
            Initialize();
        }
        #region private
        /// <summary>
        /// Casts the base view on each read, so callers can reach InitializeView and the models
        /// without casting.
        /// </summary>
        new public FormatBarStyle View
        {
            get { return (FormatBarStyle) base.View; }
        }
        #endregion

        void Initialize()
        {
        }
    }
}
