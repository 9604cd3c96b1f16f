using Foundation;
using AppKit;

namespace Velvario.ProjectMac.Dialogs.PMO.TeamMemberPlanner
{
	partial class TeamMemberPlannerDialog
	{
		[Outlet]
		MPPFieldEditor assignmentDurationEditor { get; set; }

		[Outlet]
		MPPFieldEditor assignmentFinishEditor { get; set; }

		[Outlet]
		MPPFieldEditor assignmentStartEditor { get; set; }

		[Outlet]
		NSBox boxPlannedTasks { get; set; }

		[Outlet]
		NSBox boxSelectedTask { get; set; }

		[Outlet]
		NSBox boxTeamMember { get; set; }

		[Outlet]
		NSButton btnCancel { get; set; }

		[Outlet]
		NSButton btnHelp { get; set; }

		[Outlet]
		NSButton btnOk { get; set; }

		[Outlet]
		NSButton btnViewWorkSchedule { get; set; }

		[Outlet]
		NSComboBox cbAssignments { get; set; }

		[Outlet]
		NSComboBox cbTeamMembersEmail { get; set; }

		[Outlet]
		NSComboBox cbTeamMembersName { get; set; }

		[Outlet]
		NSButton checkboxIgnoreThisWarning { get; set; }

		[Outlet]
		NSTextField lbEmail { get; set; }

		[Outlet]
		NSTextField lbExternalTaskWarning { get; set; }

		[Outlet]
		NSTextField lbMemberName { get; set; }

		[Outlet]
		NSTextField lbNote { get; set; }

		[Outlet]
		NSTextField lbProject { get; set; }

		[Outlet]
		NSTextField lbProjectName { get; set; }

		[Outlet]
		NSTextField lbTaskDuration { get; set; }

		[Outlet]
		NSTextField lbTaskFinish { get; set; }

		[Outlet]
		NSTextField lbTaskName { get; set; }

		[Outlet]
		NSTextField lbTaskStart { get; set; }

		[Outlet]
		NSTextField lbTitle { get; set; }

		[Outlet]
		Velvario.ProjectMac.CustomViews.PMO.WorkScheduleLegendView legendView { get; set; }

		[Outlet]
		Velvario.ProjectMac.CustomViews.PMO.TeamMembersPlanner.TeamMemberPlannerControlView teamMemberPlannerControlView { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
			if (btnCancel != null) {
				btnCancel.Dispose ();
				btnCancel = null;
			}

			if (btnHelp != null) {
				btnHelp.Dispose ();
				btnHelp = null;
			}

			if (btnOk != null) {
				btnOk.Dispose ();
				btnOk = null;
			}

			if (btnViewWorkSchedule != null) {
				btnViewWorkSchedule.Dispose ();
				btnViewWorkSchedule = null;
			}

			if (cbAssignments != null) {
				cbAssignments.Dispose ();
				cbAssignments = null;
			}

			if (cbTeamMembersEmail != null) {
				cbTeamMembersEmail.Dispose ();
				cbTeamMembersEmail = null;
			}

			if (cbTeamMembersName != null) {
				cbTeamMembersName.Dispose ();
				cbTeamMembersName = null;
			}

			if (checkboxIgnoreThisWarning != null) {
				checkboxIgnoreThisWarning.Dispose ();
				checkboxIgnoreThisWarning = null;
			}

			if (legendView != null) {
				legendView.Dispose ();
				legendView = null;
			}

			if (teamMemberPlannerControlView != null) {
				teamMemberPlannerControlView.Dispose ();
				teamMemberPlannerControlView = null;
			}

			if (assignmentStartEditor != null) {
				assignmentStartEditor.Dispose ();
				assignmentStartEditor = null;
			}

			if (assignmentFinishEditor != null) {
				assignmentFinishEditor.Dispose ();
				assignmentFinishEditor = null;
			}

			if (assignmentDurationEditor != null) {
				assignmentDurationEditor.Dispose ();
				assignmentDurationEditor = null;
			}

			if (lbTitle != null) {
				lbTitle.Dispose ();
				lbTitle = null;
			}

			if (boxTeamMember != null) {
				boxTeamMember.Dispose ();
				boxTeamMember = null;
			}

			if (boxPlannedTasks != null) {
				boxPlannedTasks.Dispose ();
				boxPlannedTasks = null;
			}

			if (boxSelectedTask != null) {
				boxSelectedTask.Dispose ();
				boxSelectedTask = null;
			}

			if (lbMemberName != null) {
				lbMemberName.Dispose ();
				lbMemberName = null;
			}

			if (lbEmail != null) {
				lbEmail.Dispose ();
				lbEmail = null;
			}

			if (lbProjectName != null) {
				lbProjectName.Dispose ();
				lbProjectName = null;
			}

			if (lbProject != null) {
				lbProject.Dispose ();
				lbProject = null;
			}

			if (lbNote != null) {
				lbNote.Dispose ();
				lbNote = null;
			}

			if (lbExternalTaskWarning != null) {
				lbExternalTaskWarning.Dispose ();
				lbExternalTaskWarning = null;
			}

			if (lbTaskName != null) {
				lbTaskName.Dispose ();
				lbTaskName = null;
			}

			if (lbTaskStart != null) {
				lbTaskStart.Dispose ();
				lbTaskStart = null;
			}

			if (lbTaskFinish != null) {
				lbTaskFinish.Dispose ();
				lbTaskFinish = null;
			}

			if (lbTaskDuration != null) {
				lbTaskDuration.Dispose ();
				lbTaskDuration = null;
			}
		}
	}
}
