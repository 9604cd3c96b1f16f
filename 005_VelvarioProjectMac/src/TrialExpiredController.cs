using Foundation;
using AppKit;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
    /// <summary>
    /// Loads the "TrialExpired" nib from the main bundle.
    /// </summary>
    [Register("TrialExpiredController")]
    public class TrialExpiredController : NSViewController
    {
        #region Constructors

        // Called when created from unmanaged code
        public TrialExpiredController (NativeHandle handle) : base (handle)
        {
            Initialize ();
        }

        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public TrialExpiredController (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        // Call to load from the XIB/NIB file
        public TrialExpiredController () : base ("TrialExpired", NSBundle.MainBundle)
        {
            Initialize ();
        }

        // Shared initialization code
        void Initialize ()
        {
        }

        #endregion
        //strongly typed view accessor
        public new TrialExpired View {
            get {
                // The cast throws InvalidCastException if the nib's root view is not a
                // TrialExpired.
                return (TrialExpired)base.View;
            }
        }

    }
}
