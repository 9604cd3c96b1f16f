/*
 * Backs a nib-loaded view; both constructors run Initialize, which turns on ClipsToBounds only
 * when AppDelegate reports Sonoma or later.
 */
using AppKit;
using CoreGraphics;
using Foundation;

namespace Velvario.ProjectMac.Unify.Team
{
    [Register("SetPasswordView")]
	public class SetPasswordView : ClipToBoundsNSView
	{
        public SetPasswordView(ObjCRuntime.NativeHandle handle) : base (handle)
        {
            Initialize();
		}

		[Export ("initWithCoder:")]
		public SetPasswordView (NSCoder coder) : base (coder)
		{
            Initialize();
        }

        private void Initialize()
        {
            // fix for rounded corners on Sonoma
            if (AppDelegate.IsSonomaOrHigher)
                ClipsToBounds = true;
        }

    }
}
