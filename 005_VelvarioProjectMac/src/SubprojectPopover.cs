/*
 * Builds the popover for inserting a subproject, either from a Drive 365 file or from a file on
 * the computer. In enterprise builds AwakeFromNib hides the Drive 365 button and shrinks the
 * layout; otherwise it wires that button. The computer button is wired in every build. Both
 * handlers track the click, then stop if the app shows a business-plan upgrade prompt or the
 * project is protected. Only after that do they pick a file and hand its stream to
 * document.InsertSubproject.
 */
using System;
using AppKit;
using PrinoZa;
using System.IO;
using Foundation;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
	[Register ("SubprojectPopover")]
	public class SubprojectPopover : NSView
	{
		[Outlet]
		private NSButton computerButton { get; set; }

		[Outlet]
		private MyDocument document { get; set; }

		[Outlet]
		private NSButton drive365Button { get; set; }

		#region Init and Dispose

		public SubprojectPopover (NativeHandle handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public SubprojectPopover (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		private void Initialize ()
		{
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			//Enterprise -> Hide Drive365
			if (AppDelegate.Enterprise) {
				drive365Button.Hidden = true;
				// The popover narrows by the hidden button's width less 20, and the computer
				// button slides left by that full width. Example: a 300-wide popover with a
				// 100-wide Drive 365 button and the computer button at x 150 becomes 220 wide,
				// with the button at x 50.
				Frame = new CoreGraphics.CGRect (Frame.X, Frame.Y, Frame.Width - drive365Button.Frame.Width + 20, Frame.Height);
				computerButton.Frame = new CoreGraphics.CGRect (computerButton.Frame.X - drive365Button.Frame.Width, computerButton.Frame.Y, computerButton.Frame.Width, computerButton.Frame.Height);


			}
			else
			{
			drive365Button.Image = MacUtils.loadImageFromBundle ("Images/FilePicker/drive365.png");
				drive365Button.Activated += (sender, e) => {
					ValdeTra.src.support.Tracking.Tracking.Track_ClickFromRibbon (ValdeTra.src.support.Tracking.Tracking.RibbonButtons.kRBTN_Subprojects_Insert_Drive);
					if ((NSApplication.SharedApplication.Delegate as AppDelegate).ShowBusinessPlanUpgrade (VelvarioTracking.HTrack.Events.HPM_WhyUpgrade_SubprojectsDrive365))
						return;

					if (document.ShowProjectIsProtectedWarning ())
						return;
					CloudItem item = (NSApplication.SharedApplication.Delegate as AppDelegate).OpenDrive365 ("");
					// A null item or a null stream ends the click quietly.
					if (item != null && item.stream != null) {
						// The local path joins the project path and the item name with a
						// backslash, and the item's full path goes in as the third argument. The
						// cloud id, history entry and check-out run only if insertion returns a
						// subproject.
						var subproject = document.InsertSubproject (item.stream, document.GetProjectPath () + "\\" + item.Name, item.FullPath);
						if (subproject != null) {
							subproject.CloudFileId = item.Id;
							document.mppFile.UserActivityHistory.AddInsertSubProjectActivity (item.Name, "Drive 365");
							document.CheckOutFile (subproject.VisiblePath, true, item);
						}
					}
				};
			}

			computerButton.Image = MacUtils.loadImageFromBundle ("Images/FilePicker/Computer.png");

			computerButton.Activated += (sender, e) => {
				ValdeTra.src.support.Tracking.Tracking.Track_ClickFromRibbon (ValdeTra.src.support.Tracking.Tracking.RibbonButtons.kRBTN_Subprojects_Insert_Local);
				if ((NSApplication.SharedApplication.Delegate as AppDelegate).ShowBusinessPlanUpgrade (VelvarioTracking.HTrack.Events.HPM_WhyUpgrade_Subprojects_Computer))
					return;

				if (document.ShowProjectIsProtectedWarning ())
					return;
				CloudItem item = (NSApplication.SharedApplication.Delegate as AppDelegate).OpenFromComputerStream ();
				if (item != null && item.stream != null) {
					// The file is checked out first, and that stream, not item.stream, is the one
					// inserted. On success the subproject keeps it; on failure it is checked back
					// in.
					Stream stream = document.CheckOutFile (item.FullPath, false);
					if (stream != null) {
						var subproject = document.InsertSubproject (stream, item.FullPath, "");
						if (subproject != null) {
							document.mppFile.UserActivityHistory.AddInsertSubProjectActivity (item.Name, "Local Device");
							subproject.stream = stream;
						} else {
							document.CheckInFile (stream);
						}
					}
				}
			};


			// The as casts skip buttons that are plain NSButton instances. The Drive 365 button is
			// tagged even when it is hidden in enterprise builds.
			LockableButton computerButtonLB = computerButton as LockableButton;
			if (computerButtonLB != null) {
				computerButtonLB.IsRibbonFunctionality = true;
				computerButtonLB.ButtonTypeProperty = ValdeTra.src.util.RibbonButtonItemsManager.RibbonButtonItemType.kFile_Subprojects_InsertCompter;
			}
			LockableButton drive365ButtonLB = drive365Button as LockableButton;
			if (drive365ButtonLB != null) {
				drive365ButtonLB.IsRibbonFunctionality = true;
				drive365ButtonLB.ButtonTypeProperty = ValdeTra.src.util.RibbonButtonItemsManager.RibbonButtonItemType.kFile_Subprojects_InsertDrive365;
			}
		}

		private void ReleaseDesignerOutlets ()
		{
			if (document != null) {
				document.Dispose ();
				document = null;
			}

			if (drive365Button != null) {
				drive365Button.Dispose ();
				drive365Button = null;
			}

			if (computerButton != null) {
				computerButton.Dispose ();
				computerButton = null;
			}
		}

		#endregion
	}
}
