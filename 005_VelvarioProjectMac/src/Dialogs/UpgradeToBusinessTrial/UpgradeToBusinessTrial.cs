/*
 * An NSWindow loaded from a nib that, once awake, calls StopModal as it closes, so that a
 * RunModalForWindow call on it can return.
 */
using Foundation;
using AppKit;
using ObjCRuntime;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac.Dialogs.UpgradeToBusinessTrial
{
	[Register ("UpgradeToBusinessTrial")]
	public class UpgradeToBusinessTrial : NSWindow
	{
		public UpgradeToBusinessTrial (NativeHandle handle) : base (handle)
		{
			
		}

		[Export ("initWithCoder:")]
		public UpgradeToBusinessTrial (NSCoder coder) : base (coder)
		{
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			this.WillClose += (sender, e) => {
				NSApplication.SharedApplication.StopModal ();
			};
		}
	}
}
