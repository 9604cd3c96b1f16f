/*
 * Connects the team-scheduling library to this Mac app. It fills the library's interop delegates
 * with app-side callbacks for credentials, the current project, screen refreshes and the
 * work-schedule floating panel. SetupTeamScheduling does all the wiring and subscribes to schedule
 * data changes; the other methods are those callbacks. When a task's resources or dates change,
 * OnTaskSetField checks each team member's assignment against the shared team calendar and opens
 * planner warnings. Schedule data changes refill or refresh the active view.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using AlveTra;
using ValdeTra.Mpp;
using ValdeTra.src.support;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.CustomViews.PMO.WorkSchedule;
using Velvario.ProjectMac.Dialogs.PMO.TeamMemberPlanner;
using Velvario.TeamScheduling;
using Velvario.TeamScheduling.API.Models;
using System;
using System.Linq;
using SolroTro;
using static SolroTro.Models.TemplateOptions;

namespace Velvario.ProjectMac
{
	public static class TeamSchedulingHelpers
	{
		public static void SetupTeamScheduling()
		{
			TeamSchedulingAppInterop.GetUseBetaServices = GetUseBetaServices;
			TeamSchedulingAppInterop.GetUpsEmail = GetUpsEmail;
			TeamSchedulingAppInterop.GetUpsToken = GetUpsToken;
			TeamSchedulingAppInterop.GetTeamMembersEmail = GetTeamMembersEmail;
			TeamSchedulingAppInterop.GetDrive365FileId = GetDrive365FileId;
			TeamSchedulingAppInterop.GetProjectFile = GetProjectFile;
			TeamSchedulingAppInterop.RefreshScreen = RefreshScreen;
			TeamSchedulingAppInterop.HideWorkScheduleFloatingPanel = HideWorkScheduleFloatingPanel;
			TeamSchedulingAppInterop.GetWorkScheduleFloatingPanelWidth = GetWorkScheduleFloatingPanelWidth;
			TeamSchedulingAppInterop.GetWorkScheduleFloatingPanelHeight = GetWorkScheduleFloatingPanelHeight;
			TeamSchedulingAppInterop.GetWorkScheduleFloatingPanelIsMouseOver = GetWorkScheduleFloatingPanelIsMouseOver;
			TeamSchedulingAppInterop.GetWorkScheduleFloatingPanelIsVisible = GetWorkScheduleFloatingPanelIsVisible;

			AppInterop.OnProjectCalculated = OnProjectCalculated;
			AppInterop.IsTeamMember = IsTeamMember;
			AppInterop.OnTaskSetField = OnTaskSetField;
			AppInterop.ShowInformationMessageBox = ShowInformationMessageBox;
			AppInterop.SwitchToView = (string viewName) =>
			{
				MyDocument.CurrentDocument?.SwitchToView(viewName, false, Tracking.SwitchViewTrigger.Other);
			};
			AppInterop.GetCurrentViewName = () => AppDelegate.GetProjectFile()?.ActiveViewData?.Name;

			// Activation is read once here from the app's team-scheduling check; each call to this
			// method also adds another DataChanged handler.
			TeamWorkSchedule.Active = Global.app.CanUseTeamScheduling();
			TeamWorkSchedule.Instance.DataChanged += TeamWorkSchedule_DataChanged;
		}

		static bool GetUseBetaServices()
		{
			return AppDelegate.UseBetaServices;
		}

		static string GetUpsEmail()
		{
			return UPSHelper.Instance.Email;
		}

		static string GetUpsToken()
		{
			return UPSHelper.Instance.Token;
		}

		static string[] GetTeamMembersEmail()
		{
			// Emails are lower-cased, and a null team list yields an empty array rather than null.
			return UPSHelper.Instance.TeamMembers?.Select(tm => tm.Email.ToLower()).ToArray() ?? new string[] { };
		}

		/// <summary>
		/// Looks for the open document holding the current project; the first match decides. It
		/// returns that document's file id only when its cloud consumer is "drive365" in any letter
		/// case, and null otherwise.
		/// </summary>
		static string GetDrive365FileId()
		{
			var mppFile = GetProjectFile();
			var documents = NSDocumentController.SharedDocumentController.Documents;
			foreach (var doc in documents)
			{
				if (doc is MyDocument myDoc && myDoc.mppFile == mppFile)
				{
					if (myDoc.fileLocation != null && myDoc.fileLocation.cloudConsumer != null && myDoc.fileLocation.cloudConsumer.ToLowerInvariant() == "drive365")
					{
						return myDoc.fileLocation.Id;
					}
					return null;
				}
			}

			return null;
		}

		static MPPFile GetProjectFile()
		{
			var mppFile = AppDelegate.Instance.GetCurrentProject();
			if (mppFile == null)
			{
				var mainWindow = NSApplication.SharedApplication.MainWindow?.WindowController as IAttachedMpp;
				var modalWindow = NSApplication.SharedApplication.ModalWindow?.WindowController as IAttachedMpp;
				var currentWindow = NSApplication.SharedApplication.CurrentEvent?.Window?.WindowController as IAttachedMpp;
				var parentWindow = NSApplication.SharedApplication.CurrentEvent?.Window?.ParentWindow?.WindowController as IAttachedMpp;
				var attached = mainWindow ?? modalWindow ?? currentWindow ?? parentWindow;
				if (attached != null)
					return attached.MppFile;
			}
			return mppFile;
		}

		static void RefreshScreen()
		{
			// Exceptions from either view refresh are swallowed, and a failure in the upper view
			// skips the lower one.
			try
			{
				Global.app?.upperView?.RefreshScreen(false);
				Global.app?.lowerView?.RefreshScreen(false);
			}
			catch (Exception ex)
			{
			}
		}

		static void HideWorkScheduleFloatingPanel()
		{
			WorkScheduleFloatingPanelManager.Instance.Hide();
		}

		static float GetWorkScheduleFloatingPanelWidth()
		{
			return WorkScheduleFloatingPanelManager.Instance.Width;
		}

		static float GetWorkScheduleFloatingPanelHeight()
		{
			return WorkScheduleFloatingPanelManager.Instance.Height;
		}

		static bool GetWorkScheduleFloatingPanelIsMouseOver()
		{
			return WorkScheduleFloatingPanelManager.Instance.IsMouseOver();
		}

		static bool GetWorkScheduleFloatingPanelIsVisible()
		{
			return WorkScheduleFloatingPanelManager.Instance.IsVisible();
		}

		static void OnProjectCalculated()
		{
			TeamWorkSchedule.Instance.OnLocalProjectChanged();
		}

		static bool IsTeamMember(string emailAddress)
		{
			try
			{
				return UPSHelper.Instance.IsTeamMemberByEmail(emailAddress);
			
			}catch(Exception ex)
			{
				Tracking.TrackError(ex);
			}

			return false;
		}

		/// <summary>
		/// Control returns to the caller at the await, so the caller continues while the warning
		/// dialogs appear about half a second later.
		/// </summary>
		static async void OnTaskSetField(Task task, int fieldId, string oldValue, string newValue)
		{
            if(!Global.app.CanUseTeamScheduling())
            {
                return;
            }

			// Only changes to resource names, start or finish are checked, and an unchanged value
			// is ignored.
			if (fieldId == Column.TASK_RESOURCE_NAMES || fieldId == Column.TASK_START || fieldId == Column.TASK_FINISH)
			{
				if (newValue == oldValue) {
					return;
				}

				var processedTeamMembers = new System.Collections.Generic.List<Resource>();
				var overallocatedTeamMembers = new System.Collections.Generic.List<Resource>();
				var scheduledDuringTimeOffTeamMembers = new System.Collections.Generic.List<Resource>();

				foreach (ResourceAssignment ra in task.ResourceAssignments)
				{
					if (ra.Resource != null && !string.IsNullOrEmpty(ra.Resource.EmailAddress) && UPSHelper.Instance.IsTeamMember(ra.Resource))
					{
						var lowerCaseEmail = ra.Resource.EmailAddress.ToLower();
						// The same copy goes into both lists, so the reference check further down
						// recognizes a member who is both overallocated and on time off.
						var resourceCopy = (ra.Resource.Clone() as Resource);

						AssignmentInfo[] assignments = null;
						// Both checks use the lower-cased email and the assignment's start and
						// finish dates, without times.
						if (TeamWorkSchedule.Instance.TeamCalendar.IsOverallocated(lowerCaseEmail, ra.Start.Date, ra.Finish.Date, out assignments))
						{
							overallocatedTeamMembers.Add(resourceCopy);
						}

						Holiday[] holidays = null;
						if (TeamWorkSchedule.Instance.TeamCalendar.IsOverlappingTimeOffHoliday(lowerCaseEmail, ra.Start.Date, ra.Finish.Date, out holidays))
						{
							scheduledDuringTimeOffTeamMembers.Add(resourceCopy);
						}
					}
				}

				await System.Threading.Tasks.Task.Delay(500);

				foreach (var r in overallocatedTeamMembers)
				{
					TeamMemberPlannerDialog.Show(task.ParentFile, false, TeamMemberPlannerDialog.Types.OverallocationWarning, r, task);
					processedTeamMembers.Add(r);
				}

				// Example: a member who is both overallocated and on holiday gets only the
				// overallocation dialog, because that member was recorded in processedTeamMembers
				// first.
				foreach (var r in scheduledDuringTimeOffTeamMembers)
				{
					if (!processedTeamMembers.Contains(r))
					{
						TeamMemberPlannerDialog.Show(task.ParentFile, false, TeamMemberPlannerDialog.Types.TimeOffWarning, r, task);
						processedTeamMembers.Add(r);
					}
				}
			}
		}

		static void ShowInformationMessageBox(string text)
		{
			// Runs on the main thread and shows the message as a sheet on the main window.
			AppDelegate.Instance.InvokeOnMainThread(() =>
			{
				NSAlert alert = new NSAlert();
				alert.MessageText = text;
				alert.AlertStyle = NSAlertStyle.Informational;
				alert.RunSheetModal(NSApplication.SharedApplication.MainWindow);
			});
		}

		static void TeamWorkSchedule_DataChanged(object sender, EventArgs e)
		{
			try
			{
				// The team members planner view is refilled from the current project, with
				// SwitchFill set, before a full refresh; any other view only gets
				// RefreshScreen(false).
				if (Global.app.activeView is AlveTra.PMO.TeamMembersPlanner.STeamMembersPlanner)
				{
					Global.app.SwitchFill = true;
					Global.app.activeView.Fill(GetProjectFile(), Global.app.activeView.View.Name);
					Global.app.activeView.RefreshScreen(true, false);
				}
				else
				{
					Global.app?.activeView?.RefreshScreen(false);
				}
				// The planner dialog is notified after the view update, and any exception is
				// reported to tracking instead of propagating.
				TeamMemberPlannerDialog.OnTeamWorkScheduleDataChanged();
			}
			catch (Exception ex)
			{
				Tracking.TrackError(ex);
			}
		}

	}
}
