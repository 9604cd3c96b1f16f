/*
 * Ribbon popover with two assignment buttons: one sets resource assignments for the selected task,
 * the other opens the dialog for assigning team members. The document and both buttons arrive as
 * nib outlets. AwakeFromNib fills in images and titles, attaches the click handlers and registers
 * both buttons as ribbon items of that document. SetLocksForButtons can be called later to show or
 * hide the team member button's lock.
 */
using Foundation;
using AppKit;
using ObjCRuntime;
using Velvario.ProjectMac.ContextMenus.ContextMenuForTimeline;
using ValdeTra.src.support.Tracking;
using ValdeTra.src.util;

namespace Velvario.ProjectMac.PopoversRibbon
{
	[Register("AssignPopover")]
	public class AssignPopover : NSView
	{
		#region Constructors

		public AssignPopover(NativeHandle handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public AssignPopover(Foundation.NSCoder coder) : base(coder)
		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			resourceButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/Assign.png");
			teamMemberButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/Assign.png");
			resourceButton.Title = MyDocument.GetRibbonItemText("kFRMTableMore_Resource", 15);
			teamMemberButton.Title = MyDocument.GetRibbonItemText("TgfDlg_AddNewMember_Title2", 15);
			resourceButton.Activated += (sender, e) =>
			{
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.More_Assign);

				// Only screens implementing INewScreen expose a screen control that can set
				// assignments; on any other screen, or when no task is selected, the click is only
				// recorded.
				if (document.CurrentScreen is INewScreen)
				{
					INewScreen newScreen = (INewScreen)document.CurrentScreen;
					if (document.GetSelectedTask(newScreen) != null)
						newScreen.GetScreenControl().SetAssignments();
				}
			};
			teamMemberButton.Activated += (sender, e) =>
			{
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.More_AssignTeamMember);
				document.ShowAssignMembersDialog();
			};

			// Chained assignment: the team member button gets the document first, and the resource
			// button is then given the same value.
			resourceButton.ParentDocument = teamMemberButton.ParentDocument = document;
			resourceButton.IsRibbonFunctionality = true;
			teamMemberButton.IsRibbonFunctionality = true;
			resourceButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.Resource;
			teamMemberButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.Team_Unassign;
		}
		#endregion

		#region Properties
		[Outlet]
		MyDocument document { get; set; }

		[Outlet]
		LockableButton resourceButton { get; set; }
		[Outlet]
		LockableButton teamMemberButton { get; set; }

		#endregion
		public void SetLocksForButtons()
		{
			// The lock shows only when the license mode is not EDIT and the user is also not
			// logged in; the resource button is never locked here.
			teamMemberButton.ShowLock = AppDelegate.LicenseMode != LicenseModeEnum.EDIT && !UPSHelper.Instance.IsLoggedIn();
		}

		private void ReleaseDesignerOutlets()
		{
			if (resourceButton != null)
			{
				resourceButton.Dispose();
				resourceButton = null;
			}

			if (teamMemberButton != null)
			{
				teamMemberButton.Dispose();
				teamMemberButton = null;
			}

			if (document != null)
			{
				document.Dispose();
				document = null;
			}
		}
	}
}
