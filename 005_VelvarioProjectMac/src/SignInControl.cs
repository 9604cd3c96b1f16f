/*
 * Native AppKit view registered with Objective-C as SignInControl. Both the handle constructor and
 * the nib-decoding constructor run the same Initialize hook.
 */
using Foundation;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
    [Register("SignInControl")]
    public class SignInControl : AppKit.NSView
    {
        public SignInControl (NativeHandle handle) : base (handle)
        {
            Initialize ();
        }

        [Export ("initWithCoder:")]
        public SignInControl (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        void Initialize ()
        {

        }
    }
}
