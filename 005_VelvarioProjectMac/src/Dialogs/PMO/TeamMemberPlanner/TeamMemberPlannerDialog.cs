/*
 * Shows one team member's assignments from the team work schedule in a planner control, inside a
 * modal window. Picking a member by name or email rebuilds the planner, the scrollbars and the
 * assignments combo. Only tasks of the open plan can be edited, through the date and duration
 * editors or the planner itself. Each edit is registered on m_UndoRedoEditAction before the field
 * changes. OK hands that action to the plan's undo manager, while closing without OK calls
 * SwitchValues on it instead. The static Show checks login, business plan and hidden-warning
 * settings, pauses the undo manager around the modal loop, and refills the active view when
 * changes were accepted.
 */
using AppKit;
using CoreGraphics;
using System;
using System.Linq;
using Foundation;
using ObjCRuntime;
using System.Timers;
using ValdeTra.src.support.UndoSystem.EditActions;
using ValdeTra.Mpp;
using System.Runtime.InteropServices;
using GarnoRen;
using ValdeTra.src.support.Tracking;
using AlveTra.Gantt_Chart;
using ValdeTra.src.util;
using Velvario.ProjectMac.Dialogs.PMO.WorkScheduleCalendar;
using Velvario.ProjectMac.VelvarioTracking;
using Newtonsoft.Json.Linq;
using Task = ValdeTra.Mpp.Task;
using AlveTra;
using AlveTra.PMO.TeamMembersPlanner;
using AlveTra.PMO.TeamMembersPlanner.Models;
using Velvario.TeamScheduling.API.Models;
using Velvario.TeamScheduling;
using System.Threading.Tasks;
using System.Net.Http;
using SolroTro.Funks;

namespace Velvario.ProjectMac.Dialogs.PMO.TeamMemberPlanner
{
	[Register("TeamMemberPlannerDialog")]
	public partial class TeamMemberPlannerDialog : NSWindowController, IAttachedMpp
	{
		/// <summary>
		/// These flags all derive from m_Type, fixed at construction; NotSet matches none of them.
		/// </summary>
		public bool IsStandalone => m_Type == Types.Standalone;
		
		public bool IsOverallocationWarning => m_Type == Types.OverallocationWarning;
		
		public bool IsTimeOffWarning => m_Type == Types.TimeOffWarning;
		
		/// <summary>
		/// The plan whose tasks are edited; its undo manager receives the edit action when OK is
		/// pressed after an edit.
		/// </summary>
		public MPPFile MppFile { get; private set; }
		
		/// <summary>
		/// Resources that have an email address and that UPSHelper counts as team members. Both
		/// member combos list them in this order, so a combo index is an index into this array.
		/// </summary>
		private Resource[] m_TeamMembers = new Resource[0];
		
		/// <summary>
		/// The selected member's assignments from the team calendar, in the same order as the items
		/// of cbAssignments.
		/// </summary>
		private AssignmentInfo[] m_Assignments = new AssignmentInfo[0];
		
		/// <summary>
		/// Collects every field edit made while the dialog is open; it is registered with the undo
		/// manager only on OK after an edit.
		/// </summary>
		private readonly TeamMembersPlannerDialogEditAction m_UndoRedoEditAction = new TeamMembersPlannerDialogEditAction();
		
		private Types m_Type;
		
		private Task m_CurrentTask;
		
		private Resource m_SelectedTeamMember;
		
		private bool m_FromWorkSchedule;
		
		/// <summary>
		/// Set by every edit path; OK only registers the undo action when this is true.
		/// </summary>
		private bool m_EditPerformed;
		
		private NSTrackingArea m_TrackingArea;
		
		/// <summary>
		/// True while SetTeamMember selects combo items and rebuilds the planner, so both member
		/// combo handlers return early instead of re-entering SetTeamMember.
		/// </summary>
		private bool m_UpdatingSelectedTeamMember;
		
		/// <summary>
		/// ScrollWheel uses these two times to ignore movement on one axis within 200 ms of a
		/// scroll on the other.
		/// </summary>
		private DateTime m_LastVerticalScrollTime = DateTime.MinValue;
		
		private DateTime m_LastHorizontalScrollTime = DateTime.MinValue;
		
		/// <summary>
		/// Vertical scroll range in pixels: 20 plus rows times the planner bar height, recomputed
		/// by SetTeamMember.
		/// </summary>
		private int m_MaxVScroll;
		
		/// <summary>
		/// True while CbAssignments_SelectionChanged fills the editors, so their change events do
		/// not write into tasks.
		/// </summary>
		private bool m_ChangingAssignment;
		
		private NSScroller m_VPlannerScroller;
		
		private NSScroller m_HPlannerScroller;
		
		private bool m_RefreshingHorizontalScrollBar;
		
		/// <summary>
		/// Token from BeginModalSession, ended once the loop in ShowDialog exits.
		/// </summary>
		private nint m_Session;
		
		private bool m_Running;
		
		#region Constructors
		
		// Called when created from unmanaged code
		private TeamMemberPlannerDialog (NativeHandle handle) : base (handle)
		{
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		private TeamMemberPlannerDialog (NSCoder coder) : base (coder)
		{
		}
		
		// Call to load from the XIB/NIB file
		private TeamMemberPlannerDialog (MPPFile mpp, bool fromWorkSchedule, Types type = Types.Standalone, Resource teamMember = null, Task currentTask = null) // standalone
			: base ("TeamMemberPlannerDialog")
		{
			// Only stores the arguments; AwakeFromNib reads them when the nib loads and builds the
			// UI from them.
			MppFile = mpp;
			m_FromWorkSchedule = fromWorkSchedule;
			m_Type = type;
			m_CurrentTask = currentTask;
			m_SelectedTeamMember = teamMember;
		}
		
		#endregion
		
		public override void WindowDidLoad ()
		{
			base.WindowDidLoad();
			
			Window.Center();
			
			// The event name joins the class name and the type, for example
			// TeamMemberPlannerDialog_TimeOffWarning.
			Tracking.Track_DialogOpened(GetType().Name + "_" + m_Type);
			
			Window.MakeFirstResponder(teamMemberPlannerControlView);
			Window.ContentView.AcceptsTouchEvents = true;
		}
		
		private void SetupTrackingArea()
		{
			// Removes and disposes any earlier area, so only one area covers the current content
			// bounds.
			if(m_TrackingArea != null)
			{
				Window.ContentView.RemoveTrackingArea(m_TrackingArea);
				m_TrackingArea.Dispose();
			}
			
			m_TrackingArea = new NSTrackingArea(Window.ContentView.Bounds,
				NSTrackingAreaOptions.ActiveInKeyWindow,
				this, null);
			
			Window.ContentView.AddTrackingArea(m_TrackingArea);
		}
		
		public override void MouseDown(NSEvent theEvent)
		{
			base.MouseDown(theEvent);
			
			// A click anywhere ends an edit in progress in the duration field and puts that editor
			// back into stepper mode.
			assignmentDurationEditor.EndEditing();
			assignmentDurationEditor.editorType = MPPFieldEditor.EditorType.Stepper;
		}
		
		/// <summary>
		/// Call to load from the XIB/NIB file
		/// </summary>
		[Export("awakeFromNib")]
		public void AwakeFromNib()
		{
			// The planner accepts edits only when the app can use team scheduling.
			teamMemberPlannerControlView.PlannerControl.Editable = Global.app.CanUseTeamScheduling();
			teamMemberPlannerControlView.RefreshScreenController = RefreshScreenController;
			teamMemberPlannerControlView.PlannerControl.TaskAdded += PlannerControl_TaskAdded;
			teamMemberPlannerControlView.PlannerControl.BeforeTaskEdited += PlannerControl_BeforeTaskEdited;
			teamMemberPlannerControlView.PlannerControl.TaskEdited += PlannerControl_TaskEdited;
			teamMemberPlannerControlView.PlannerControl.SelectedAssignmentChanged += PlannerControl_SelectedAssignmentChanged;
			
			cbTeamMembersName.SelectionChanged += CbTeamMembersName_SelectionChanged;
			cbTeamMembersEmail.SelectionChanged += CbTeamMembersEmail_SelectionChanged;
			cbAssignments.SelectionChanged += CbAssignments_SelectionChanged;
			
			btnViewWorkSchedule.Activated += BtnViewWorkSchedule_Activated;
			btnHelp.Activated += BtnHelp_Activated;
			btnOk.Activated += BtnOk_Activated;
			btnCancel.Activated += BtnCancel_Activated;
			
			// The scrollers must exist before SetTeamMember runs below, because it sets their knob
			// size and position.
			InitializePlannerScrollbars();
			legendView.SetTeamMemberPlannerLegend();
			
			((IUndoEditAction)m_UndoRedoEditAction).Initialize(MppFile.undoManager, null, (ClassType)(-1), -1, Guid.NewGuid());
			
			// localization
			SetLanguage();
			
			// Data
			SetTeamMembers();
			
			// The ignore checkbox matters only for the two warning types; the OK handler reads it
			// only for those.
			if(IsStandalone)
			{
				// This window is only called from ribbon, so show window title
				lbTitle.Hidden = true;
				checkboxIgnoreThisWarning.Hidden = true;
			}
			if(m_FromWorkSchedule)
				btnViewWorkSchedule.Hidden = true;
			
			// Set selected team member
			if(m_SelectedTeamMember != null)
			{
				// Update in case is currently empty
				m_SelectedTeamMember = m_TeamMembers
					.FirstOrDefault(m => m.EmailAddress?.Equals(m_SelectedTeamMember.EmailAddress, StringComparison.InvariantCulture) == true);
				
				// The member passed to Show is a clone, so it is matched back by email
				// (case-sensitive) to an entry of m_TeamMembers. If no entry matches, nothing is
				// selected.
				if(m_SelectedTeamMember == null)
					SetTeamMember(-1);
				else
					SetTeamMember(Array.IndexOf(m_TeamMembers, m_SelectedTeamMember));
			}
			else
				SetTeamMember(m_TeamMembers.Length > 0 ? 0 : -1);
			
			// Date editors
			assignmentStartEditor.DatePickerValueChanged += AssignmentStartEditor_DatePickerValueChanged;
			assignmentFinishEditor.DatePickerValueChanged += AssignmentFinishEditor_DatePickerValueChanged;
			assignmentDurationEditor.StepperValueChanged += AssignmentDurationEditor_StepperValueChanged;
			// Dates change only through the picker, whose change event drives the handlers below.
			assignmentStartEditor.CanEnterText = false;
			assignmentFinishEditor.CanEnterText = false;
			assignmentFinishEditor.IsForFinishDate = true;
			
			// Ventura font fixes on group boxes
			if (AppDelegate.IsVenturaOrHigher)
			{
				boxTeamMember.TitlePosition = NSTitlePosition.BelowTop;
				boxPlannedTasks.TitlePosition = NSTitlePosition.BelowTop;
				boxSelectedTask.TitlePosition = NSTitlePosition.BelowTop;
			}
		}
		
		/// <summary>
		/// Writes the duration editor's value into TASK_NUMBER10 of the selected task. It does
		/// nothing while the editors are being filled or when the assignment is not from this plan.
		/// </summary>
		private void AssignmentDurationEditor_StepperValueChanged()
		{
			if(m_ChangingAssignment)
				return;
			
			Task task = GetEditedTask();
			if (task == null)
			{
				return;
			}
			
			// The index is saved first because the refresh below runs SetTeamMember, which
			// deselects and refills cbAssignments; the saved index is selected again afterwards.
			nint i = cbAssignments.SelectedIndex;
			
			// Registration comes before SetField, so the edit action sees the task before the
			// change.
			m_UndoRedoEditAction.RegisterTaskEdit(task, (int)Column.TASK_NUMBER10);
			
			task.SetField(
				(int)Column.TASK_NUMBER10,
				assignmentDurationEditor.GetRightStringValue()
			);
			
			// Update displays
			teamMemberPlannerControlView.RefreshScreenController(true, true);
			cbAssignments.SelectItem(i);
			
			m_EditPerformed = true;
		}
		
		/// <summary>
		/// Same flow as the duration handler, writing the finish picker's value into TASK_DATE4.
		/// </summary>
		private void AssignmentFinishEditor_DatePickerValueChanged()
		{
			if(m_ChangingAssignment)
				return;
			
			Task task = GetEditedTask();
			if (task == null)
			{
				return;
			}
			
			nint i = cbAssignments.SelectedIndex;
			
			m_UndoRedoEditAction.RegisterTaskEdit(task, (int)Column.TASK_DATE4);
			
			task.SetField(
				(int)Column.TASK_DATE4,
				assignmentFinishEditor.GetRightStringValue()
			);
			
			// Update displays
			teamMemberPlannerControlView.RefreshScreenController(true, true);
			cbAssignments.SelectItem(i);
			
			m_EditPerformed = true;
		}
		
		/// <summary>
		/// Same flow as the duration handler, writing the start picker's value into TASK_DATE3.
		/// </summary>
		private void AssignmentStartEditor_DatePickerValueChanged()
		{
			if(m_ChangingAssignment)
				return;
			
			Task task = GetEditedTask();
			if (task == null)
			{
				return;
			}
			
			nint i = cbAssignments.SelectedIndex;
			
			m_UndoRedoEditAction.RegisterTaskEdit(task, (int)Column.TASK_DATE3);
			
			task.SetField(
				(int)Column.TASK_DATE3,
				assignmentStartEditor.GetRightStringValue()
			);
			
			// Update displays
			teamMemberPlannerControlView.RefreshScreenController(true, true);
			cbAssignments.SelectItem(i);
			
			m_EditPerformed = true;
		}
		
		/// <summary>
		/// Goes from the selected combo index to the assignment, then the team task, then its
		/// project. It returns the plan's own task only when the project GUID equals the current
		/// drive file id or "local-file". It returns null when nothing is selected or the project
		/// is another one. GetEarliestLocalAssignment and CbAssignments_SelectionChanged use the
		/// same ownership test.
		/// </summary>
		private Task GetEditedTask()
		{
			if(cbAssignments.SelectedIndex < 0)
				return null;
			
			AssignmentInfo ai = m_Assignments[cbAssignments.SelectedIndex];
			TaskInfo ti = TeamWorkSchedule.Instance.GetTaskById(ai.TeamTaskId);
			ProjectInfo pi = TeamWorkSchedule.Instance.GetProjectById(ti.TeamProjectId);
			
			// If is from this plan, get the real task
			if(pi.GUID == TeamSchedulingAppInterop.GetDrive365FileId() || pi.GUID == "local-file")
			{
				return MppFile.getTaskByUniqueID(ti.TaskUniqueId);
			}
			
			return null;
		}
		
		private void SetLanguage()
		{
			Window.Title = AppDelegate.lang.ValueForKey("kTeamScheduling_TeamMemberPlanner");
			
			// The warning titles insert the member's name, so they are used only when a member was
			// passed in; otherwise the generic title shows.
			if(IsOverallocationWarning && m_SelectedTeamMember != null)
				lbTitle.StringValue = string.Format(AppDelegate.lang.ValueForKey("kTeamMemberPlanner_OverallocationWarning"), m_SelectedTeamMember.Name);
			else if(IsTimeOffWarning && m_SelectedTeamMember != null)
				lbTitle.StringValue = string.Format(AppDelegate.lang.ValueForKey("kTeamMemberPlanner_TimeOffWarning"), m_SelectedTeamMember.Name);
			else
				lbTitle.StringValue = AppDelegate.lang.ValueForKey("kTeamScheduling_TeamMemberPlanner");
			
			boxTeamMember.Title = AppDelegate.lang.ValueForKey("kTeamMemberPlanner_TeamMember");
			lbMemberName.StringValue = AppDelegate.lang.ValueForKey("kTeamMemberPlanner_Name");
			lbEmail.StringValue = AppDelegate.lang.ValueForKey("kTeamMemberPlanner_Email");
			boxPlannedTasks.Title = AppDelegate.lang.ValueForKey("kTeamMemberPlanner_PlannedTasks");
			boxSelectedTask.Title = AppDelegate.lang.ValueForKey("kTeamMemberPlanner_SelectedTask");
			
			if(IsTimeOffWarning)
				lbNote.StringValue = AppDelegate.lang.ValueForKey("kTeamMemberPlanner_Note_2");
			else
				lbNote.StringValue = AppDelegate.lang.ValueForKey("kTeamMemberPlanner_Note_1");
			
			lbExternalTaskWarning.StringValue = AppDelegate.lang.ValueForKey("kTeamMemberPlanner_ExternalTaskWarning");
			lbExternalTaskWarning.Hidden = true;
			
			lbTaskName.StringValue =    AppDelegate.lang.ValueForKey("TASK_NAME") + ":";
			lbTaskStart.StringValue =   AppDelegate.lang.ValueForKey("TASK_START") + ":";
			lbTaskFinish.StringValue =  AppDelegate.lang.ValueForKey("TASK_FINISH") + ":";
			lbTaskDuration.StringValue =AppDelegate.lang.ValueForKey("TASK_DURATION") + ":";
			lbProject.StringValue =     AppDelegate.lang.ValueForKey("TASK_PROJECT") + ":";
			lbProjectName.StringValue =  "";
			
			checkboxIgnoreThisWarning.Title = AppDelegate.lang.ValueForKey("kWarning_Save_Ignore");
			
			btnViewWorkSchedule.Title = AppDelegate.lang.ValueForKey("kTeamMemberPlanner_ViewWorkScheduleCalendar");
			btnHelp.Title = MyDocument.GetRibbonText("kHelp");
			btnOk.Title = MyDocument.GetRibbonText("kOK");
			btnCancel.Title = MyDocument.GetRibbonText("kCancel");
			
			// For English only, both member combos get fixed X positions and a width of 212,
			// keeping their Y and height.
			if (AppDelegate.lang.ShortLanguage == "En")
			{
				cbTeamMembersName.Frame = new CGRect(64, cbTeamMembersName.Frame.Y, 212, cbTeamMembersName.Frame.Height);
				cbTeamMembersEmail.Frame = new CGRect(333, cbTeamMembersEmail.Frame.Y, 212, cbTeamMembersEmail.Frame.Height);
			}
		}
		
		private void SetTeamMembers()
		{
			// An empty result leaves both combos with no items, and AwakeFromNib then selects
			// index -1.
			m_TeamMembers = MppFile.GetAllResources().Cast<Resource>()
				.Where(r => !string.IsNullOrEmpty(r.EmailAddress) && UPSHelper.Instance.IsTeamMember(r)).ToArray();
			
			cbTeamMembersName.RemoveAll();
			cbTeamMembersEmail.RemoveAll();
			
			if(m_TeamMembers.Length > 0)
			{
				var names = m_TeamMembers.Select(r => new NSString(r.Name)).ToArray();
				cbTeamMembersName.Add(names);
				
				// Emails are shown in lower case; the same lower-case form is used as the key into
				// the team calendar.
				var emails = m_TeamMembers.Select(r => new NSString(r.EmailAddress.ToLower())).ToArray();
				cbTeamMembersEmail.Add(emails);
			}
		}
		
		/// <summary>
		/// Selects the member at the given index, or clears the selection when it is -1. It then
		/// rebuilds the planner model, resets both scrollers, reloads the assignments combo,
		/// scrolls to a starting date and resets the editors to "NA". RefreshScreenController also
		/// calls it after every edit, so it must work for the member already selected.
		/// </summary>
		private void SetTeamMember(int teamMemberIndex)
		{
			m_UpdatingSelectedTeamMember = true;
			
			// Select in combos
			if (teamMemberIndex == -1)
			{
				if (cbTeamMembersName.SelectedIndex >= 0)
					cbTeamMembersName.DeselectItem(cbTeamMembersName.SelectedIndex);
				
				if (cbTeamMembersEmail.SelectedIndex >= 0)
					cbTeamMembersEmail.DeselectItem(cbTeamMembersEmail.SelectedIndex);
			}
			else
			{
				cbTeamMembersName.SelectItem(teamMemberIndex);
				cbTeamMembersEmail.SelectItem(teamMemberIndex);
			}
			// The planner's layout and timescale come from the plan view whose Guid equals
			// TeamMembersPlannerGuid.
			var view = MppFile.Views.FirstOrDefault(v => v.Value.Guid == Utils.TeamMembersPlannerGuid).Value;
			
			// Get selected user, and new copy of it so we can modify calendar without saving processing
			Resource selectedUser = teamMemberIndex == -1 ? null : m_TeamMembers[teamMemberIndex];
			
			m_SelectedTeamMember = selectedUser;
			
			// Compute heights
			m_MaxVScroll = 20;
			
			// Prepare member's calendar
			TeamMemberItem[] teamMemberItems = null;
			if (selectedUser != null)
			{
				// RollupAssignments and CollapsedInResourceUsage are set on a clone, so the plan's
				// own resource is not changed.
				Resource resourceClone = selectedUser.Clone() as Resource;
				
				// Calculate rollup calendar
				resourceClone.RollupAssignments = TeamWorkSchedule.Instance.TeamCalendar.GetTeamMemberCalendar(resourceClone.EmailAddress.ToLower()).GetAssignmentsRollup(resourceClone);
				resourceClone.CollapsedInResourceUsage = false;
				
				// For example, 3 rollup rows with a bar height of 30 give m_MaxVScroll = 20 + 90 =
				// 110.
				m_MaxVScroll += resourceClone.RollupAssignments.Rows * view.TPLayout.BarHeightTeamPlanner;
				
				// Prepare model for planner
				teamMemberItems = new[]
				{
					new TeamMemberItem(resourceClone),
				};
			}
			else
			{
				teamMemberItems = new TeamMemberItem[0];
			}
			
			// Set initial zoom and date
			teamMemberPlannerControlView.View = view;
			teamMemberPlannerControlView.PlannerControl.Init(view, teamMemberItems);
			
			// Scroll Bars
			m_RefreshingHorizontalScrollBar = true;
			// The knob covers 1/Maximum of the track, and its position is Value/Maximum; for
			// example, Value 40 of Maximum 200 gives 0.2.
			m_HPlannerScroller.KnobProportion = 1f / teamMemberPlannerControlView.PlannerControl.HScrollBar.Maximum;
			m_HPlannerScroller.FloatValue = (float)teamMemberPlannerControlView.PlannerControl.HScrollBar.Value / teamMemberPlannerControlView.PlannerControl.HScrollBar.Maximum;
			
			// The vertical scroller goes back to the top for every rebuild.
			m_VPlannerScroller.KnobProportion = 1f / m_MaxVScroll;
			m_VPlannerScroller.FloatValue = 0f;
			
			m_RefreshingHorizontalScrollBar = false;
			
			m_UpdatingSelectedTeamMember = false;
			
			// Assignments
			if (cbAssignments.SelectedIndex >= 0)
				cbAssignments.DeselectItem(cbAssignments.SelectedIndex);
			
			// Without a member there is nothing to choose, so the assignments combo is disabled.
			if (teamMemberIndex == -1)
				cbAssignments.Enabled = false;
			else
				cbAssignments.Enabled = true;
			
			SetAssignments();
			
			// If a current task is passed, scroll to it
			if(m_CurrentTask != null)
				SetInitialDate(m_CurrentTask.Start.Date);
			else
			{
				// It not, check if there are local assignments, and go at first
				AssignmentInfo ai = GetEarliestLocalAssignment();
				if(ai != null)
					SetInitialDate(ai.StartDate);
			}
			
			// Update assignment input fields
			lbProjectName.StringValue = "";
			assignmentStartEditor.Enabled = false;
			assignmentStartEditor.SetText("NA");
			assignmentFinishEditor.Enabled = false;
			assignmentFinishEditor.SetText("NA");
			assignmentDurationEditor.Enabled = false;
			assignmentDurationEditor.SetText("");
		}
		
		private void SetAssignments()
		{
			// With no member, only the array is emptied; the combo items are not touched.
			if(m_SelectedTeamMember == null)
			{
				m_Assignments = new AssignmentInfo[0];
				return;
			}
			
			m_Assignments = TeamWorkSchedule.Instance.TeamCalendar.GetTeamMemberCalendar(m_SelectedTeamMember.EmailAddress.ToLower()).GetAllAssignments();
			
			cbAssignments.RemoveAll();
			if(m_Assignments.Length > 0)
			{
				// Item names come from the team task of each assignment, in array order, so combo
				// index and array index match.
				var taskNames = m_Assignments.Select(assign => new NSString(TeamWorkSchedule.Instance.GetTaskById(assign.TeamTaskId).Name)).ToArray();
				cbAssignments.Add(taskNames);
			}
		}
		
		private void SetInitialDate(DateTime date)
		{
			// Uses the bottom tier's units when it is shown, otherwise the middle tier's. It steps
			// back three of those units so the date is not at the left edge; with days, day 10
			// scrolls to day 7. The horizontal scroller is then synced to the planner's scrollbar.
			var view = MppFile.Views.FirstOrDefault(v => v.Value.Guid == Utils.TeamMembersPlannerGuid).Value;
			UnitsTypes unitType = view.Timescale.ShowBottomTier ? view.Timescale.BottomTier.Units : view.Timescale.MiddleTier.Units;
			DateTime d = GanttUnit.AddUnit(date, unitType, -3);
			
			teamMemberPlannerControlView.PlannerControl.ScrollToDate(d);
			teamMemberPlannerControlView.PlannerControl.Invalidate();
			
			m_HPlannerScroller.KnobProportion = 1f / teamMemberPlannerControlView.PlannerControl.HScrollBar.Maximum;
			m_HPlannerScroller.FloatValue = (float)teamMemberPlannerControlView.PlannerControl.HScrollBar.Value / teamMemberPlannerControlView.PlannerControl.HScrollBar.Maximum;
		}
		
		private AssignmentInfo GetEarliestLocalAssignment()
		{
			// Scans only the assignments of this plan. On equal start dates the strict comparison
			// keeps the first one found. It returns null when there is none.
			AssignmentInfo earliest = null;
			foreach(AssignmentInfo ai in m_Assignments)
			{
				TaskInfo ti = TeamWorkSchedule.Instance.GetTaskById(ai.TeamTaskId);
				ProjectInfo pi = TeamWorkSchedule.Instance.GetProjectById(ti.TeamProjectId);
				if(pi.GUID == TeamSchedulingAppInterop.GetDrive365FileId() || pi.GUID == "local-file")
				{
					if(earliest == null)
						earliest = ai;
					else if(earliest.StartDate > ai.StartDate)
						earliest = ai;
				}
			}
			
			return earliest;
		}
		
		#region Events
		
		
		private void BtnCancel_Activated(object sender, EventArgs e)
		{
			// Close runs WindowWillClose with ChangesAccepted still false.
			Close();
		}
		
		public bool ChangesAccepted {get; private set;}
		
		private void BtnOk_Activated(object sender, EventArgs e)
		{
			// Must be set before Close, because WindowWillClose reads it.
			ChangesAccepted = true;
			if (m_EditPerformed)
			{
				MppFile.undoManager.RegisterAction(m_UndoRedoEditAction, true);
				Global.app.changesWereMade = true;
			}
			
			// Ticking the box hides this warning type from now on: it is saved in AppSettings and
			// in user defaults, and Show returns early for that type.
			if(IsOverallocationWarning && checkboxIgnoreThisWarning.State == NSCellStateValue.On)
			{
				Global.app.AppSettings.HideOverallocationAlerts = true;
				NSUserDefaults.StandardUserDefaults.SetBool(true, "HideOverallocation");
			}
			else if(IsTimeOffWarning && checkboxIgnoreThisWarning.State == NSCellStateValue.On)
			{
				Global.app.AppSettings.HideScheduleDuringTimeOffHoliday = true;
				NSUserDefaults.StandardUserDefaults.SetBool(true, "HideScheduleDuringTimeOffHoliday");
			}
			
			Close();
		}
		
		private void BtnHelp_Activated(object sender, EventArgs e)
		{
			// Opens the link that ExternalFunkLinkBuilder returns for the given id.
			MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(383));
		}
		
		private void BtnViewWorkSchedule_Activated(object sender, EventArgs e)
		{
			// Passes the selected member's lower-case email, or null when no member is selected.
			WorkScheduleCalendarDialog.Show(MppFile, true, m_SelectedTeamMember?.EmailAddress?.ToLower());
		}
		
		private void CbAssignments_SelectionChanged(object sender, EventArgs e)
		{
			// Prevent date control from firing change events while we update them
			m_ChangingAssignment = true;
			
			// On deselection the editors are reset, and the guard is cleared before the early
			// return; otherwise later editor events would stay blocked.
			if (cbAssignments.SelectedIndex == -1)
			{
				lbProjectName.StringValue = "";
				assignmentStartEditor.Enabled = false;
				assignmentStartEditor.SetText("NA");
				assignmentFinishEditor.Enabled = false;
				assignmentFinishEditor.SetText("NA");
				assignmentDurationEditor.Enabled = false;
				assignmentDurationEditor.SetText("");
				
				m_ChangingAssignment = false;
				return;
			}
			
			AssignmentInfo ai = m_Assignments[cbAssignments.SelectedIndex];
			TaskInfo ti = TeamWorkSchedule.Instance.GetTaskById(ai.TeamTaskId);
			ProjectInfo pi = TeamWorkSchedule.Instance.GetProjectById(ti.TeamProjectId);
			
			lbProjectName.StringValue = pi.Name;
			
			// The same ownership test as GetEditedTask: only assignments of the open plan are
			// editable.
			bool isOwn = pi.GUID == TeamSchedulingAppInterop.GetDrive365FileId() || pi.GUID == "local-file";
			
			if(isOwn)
			{
				Task task = MppFile.getTaskByUniqueID(ti.TaskUniqueId);
				
				// For this plan's tasks, the duration comes from the MPP task. For other projects
				// it is computed from the assignment's start and finish on the project calendar,
				// in days.
				InitMppFieldEditor(assignmentDurationEditor, task.Duration, MPPFieldType.MPPDuration,
					forDuration: true);
			}
			else
			{
				MPPDuration duration = new MPPDuration(MppFile, ai.StartDate, ai.FinishDate,
					MppFile.GetProjectCalendar(), TimeUnitsEnum.Days);
				
				InitMppFieldEditor(assignmentDurationEditor, duration, MPPFieldType.MPPDuration,
					forDuration: true);
			}
			
			InitMppFieldEditor(assignmentStartEditor, new MPPDate(MppFile, ai.StartDate), MPPFieldType.MPPDate, displayNoneAsOption: true);
			InitMppFieldEditor(assignmentFinishEditor, new MPPDate(MppFile, ai.FinishDate), MPPFieldType.MPPDate, displayNoneAsOption: true);
			
			// For non editable, disable editable inputs
			assignmentStartEditor.Enabled = isOwn && ti.PercentComplete == 0;
			assignmentFinishEditor.Enabled = isOwn && ti.PercentComplete == 0;
			assignmentDurationEditor.Enabled = isOwn && ti.PercentComplete == 0;
			
			lbExternalTaskWarning.Hidden = isOwn;
			
			DateTime date = ai.StartDate.Date;
			// Scrolls only when the start date is outside the visible range, so a visible
			// assignment does not move the planner.
			if(!teamMemberPlannerControlView.PlannerControl.IsVisible(date))
				SetInitialDate(date);
			
			teamMemberPlannerControlView.BecomeFirstResponder();
			
			// Done
			m_ChangingAssignment = false;
		}
		
		/// <summary>
		/// Binds an editor to a value, its type and the plan. The text is set only when the value
		/// is not null; otherwise the editor keeps its previous text.
		/// </summary>
		private void InitMppFieldEditor(MPPFieldEditor fieldEditor, object mppData, MPPFieldType type, bool forDuration = false, bool displayNoneAsOption = false)
		{
			fieldEditor.mppData = mppData;
			fieldEditor.mppDataType = type;
			fieldEditor.parentFile = MppFile;
			fieldEditor.DisplayNoneAsOption = displayNoneAsOption;
			
			if(mppData != null)
				fieldEditor.SetText(mppData.ToString());
			
			fieldEditor.allowKeyboardForLists = true;
			fieldEditor.IsPlaceHolderShown = false;
			fieldEditor.TextColor = NSColor.Black;
			fieldEditor.isEditable = true;
		}
		
		private void CbTeamMembersEmail_SelectionChanged(object sender, EventArgs e)
		{
			// The guard stops the selection that SetTeamMember makes in this combo from calling
			// SetTeamMember again; the name handler below uses the same guard.
			if(m_UpdatingSelectedTeamMember)
				return;
			
			SetTeamMember((int)cbTeamMembersEmail.SelectedIndex);
			
			teamMemberPlannerControlView.BecomeFirstResponder();
		}
		
		private void CbTeamMembersName_SelectionChanged(object sender, EventArgs e)
		{
			if(m_UpdatingSelectedTeamMember)
				return;
			
			SetTeamMember((int)cbTeamMembersName.SelectedIndex);
			teamMemberPlannerControlView.BecomeFirstResponder();
		}
		
		/// <summary>
		/// Rebuilds the planner for the member already selected. IndexOf finds it because
		/// SetTeamMember always stores an element of m_TeamMembers. The earlier date is restored
		/// only when preserveScroll is true and that date lies inside the planner's new
		/// start–finish range. The horizontal scroller is then synced again.
		/// </summary>
		private void RefreshScreenController(bool newItems, bool preserveScroll)
		{
			if(m_SelectedTeamMember == null)
				return;
			
			DateTime currentDate = teamMemberPlannerControlView.PlannerControl.CurrentDate;
			
			SetTeamMember(Array.IndexOf(m_TeamMembers, m_SelectedTeamMember));
			
			teamMemberPlannerControlView.SetNeedsDisplayInRect(teamMemberPlannerControlView.Bounds);
			
			if(preserveScroll && teamMemberPlannerControlView.PlannerControl.StartDate <= currentDate && teamMemberPlannerControlView.PlannerControl.FinishDate >= currentDate)
				teamMemberPlannerControlView.PlannerControl.ScrollToDate(currentDate);
			
			m_HPlannerScroller.KnobProportion = 1f / teamMemberPlannerControlView.PlannerControl.HScrollBar.Maximum;
			m_HPlannerScroller.FloatValue = (float)teamMemberPlannerControlView.PlannerControl.HScrollBar.Value / teamMemberPlannerControlView.PlannerControl.HScrollBar.Maximum;
		}
		
		/// <summary>
		/// Keeps the combo in step with the planner: the selected planner item's Tag holds its
		/// AssignmentInfo, whose index in m_Assignments is the combo index.
		/// </summary>
		private void PlannerControl_SelectedAssignmentChanged(object sender, EventArgs e)
		{
			AssignmentItem ai = teamMemberPlannerControlView.PlannerControl.SelectedAssignment;
			if(ai == null)
			{
				if (cbAssignments.SelectedIndex >= 0)
					cbAssignments.DeselectItem(cbAssignments.SelectedIndex);
				
				return;
			}
			
			AssignmentInfo aInfo = ai.ResourceAssignment.Tag as AssignmentInfo;
			cbAssignments.SelectItem(Array.IndexOf(m_Assignments, aInfo));
		}
		
		private void PlannerControl_TaskEdited(object sender, TeamMembersPlannerControl.TaskEditEventArgs e)
		{
			// The planner has already raised BeforeTaskEdited, so here only the edit flag is set.
			m_EditPerformed = true;
		}

		private void PlannerControl_BeforeTaskEdited(object sender, TeamMembersPlannerControl.TaskEditEventArgs e)
		{
			// Runs before the planner changes the field, so the undo action sees the task before
			// the edit.
			m_UndoRedoEditAction.RegisterTaskEdit(e.Task, e.FieldId);
		}

		/// <summary>
		/// New tasks get the selected member's name in TASK_TEXT11, and the planner scrolls to the
		/// new task's start date. Nothing happens without a member.
		/// </summary>
		private void PlannerControl_TaskAdded(object sender, TeamMembersPlannerControl.TaskAddedEventArgs e)
		{
			if(m_SelectedTeamMember == null)
				return;
			
			e.NewTask.SetField(
				(int)Column.TASK_TEXT11,
				m_SelectedTeamMember.Name
			);
			
			m_EditPerformed = true;
			teamMemberPlannerControlView.PlannerControl.ScrollToDate(e.NewTask.Start.Date.Date);
		}
		
		#endregion
		
		#region Planner Scrollbars
		
		private void InitializePlannerScrollbars()
		{
			InitializeVerticalPlannerScroller();
			InitializeHorizontalPlannerScroller();
		}
		
		private void InitializeVerticalPlannerScroller()
		{
			// A 15 px scroller along the right edge, as tall as the planner view. Its handler
			// turns the knob fraction into a negative pixel offset.
			int scrollerWidth = 15;
			var viewHeight = teamMemberPlannerControlView.Bounds.Height;
			var X = teamMemberPlannerControlView.Bounds.Width - scrollerWidth;
			int Y = 0;
			
			m_VPlannerScroller = new NSScroller(new CGRect(X, Y, scrollerWidth, viewHeight));
			m_VPlannerScroller.ScrollerStyle = NSScrollerStyle.Legacy;
			teamMemberPlannerControlView.AddSubview(m_VPlannerScroller);
			
			m_VPlannerScroller.Enabled = true;
			m_VPlannerScroller.Target =  this;
			m_VPlannerScroller.Activated += (sender, e) =>
				{
					// The knob fraction is scaled back to pixels; e.g. 0.5 with m_MaxVScroll 120
					// gives an offset of -60.
					float d = m_VPlannerScroller.FloatValue * m_MaxVScroll;
					teamMemberPlannerControlView.PlannerControl.VScrollOffsetY = -(int)d;
					
					teamMemberPlannerControlView.PlannerControl.Invalidate();
				};
		}
		
		private void InitializeHorizontalPlannerScroller()
		{
			// A bottom strip 15 px high, as wide as the view minus the 15 px vertical scroller.
			// Its handler turns the knob fraction into a scrollbar value; for example, 0.25 of
			// Maximum 400 gives 100.
			var scrollerHeight = teamMemberPlannerControlView.Bounds.Width - 15;
			int scrollerWidth = 15;
			int X = 0;
			int Y = 0;
			
			m_HPlannerScroller = new NSScroller(new CGRect(X, Y, scrollerHeight, scrollerWidth));
			m_HPlannerScroller.ScrollerStyle = NSScrollerStyle.Legacy;
			teamMemberPlannerControlView.AddSubview(m_HPlannerScroller);
			
			m_HPlannerScroller.Enabled = true;
			m_HPlannerScroller.Target =  this;
			m_HPlannerScroller.Activated += (sender, e) =>
				{
					float d = m_HPlannerScroller.FloatValue * teamMemberPlannerControlView.PlannerControl.HScrollBar.Maximum;
					// RaiseEvents is set before Value, so the planner's scrollbar raises its
					// events for this change.
					teamMemberPlannerControlView.PlannerControl.HScrollBar.RaiseEvents = true;
					teamMemberPlannerControlView.PlannerControl.HScrollBar.Value = (int)d;
				};
		}
		
		#endregion
		
		#region Scrolling
		
		public override void ScrollWheel(NSEvent theEvent)
		{
			base.ScrollWheel(theEvent);
			
			var deltaX = theEvent.DeltaX;
			var deltaY = theEvent.DeltaY;
			
			// Small movements count as none: under 0.1 horizontally and under 0.5 vertically. The
			// larger axis wins, and it is ignored within 200 ms of a scroll on the other axis. For
			// example, deltaX 2 and deltaY 0.3 scroll horizontally unless a vertical scroll
			// happened in the last 200 ms.
			var absVelocityX = Math.Abs((double)deltaX);
			if (absVelocityX < 0.1f)
			{
				absVelocityX = 0;
			}
			
			var absVelocityY = Math.Abs((double)deltaY);
			if (absVelocityY < 0.5f)
			{
				absVelocityY = 0;
			}
			
			if(absVelocityX == 0 && absVelocityY == 0)
				return;
			
			if(absVelocityX > absVelocityY)
			{
				if((DateTime.UtcNow - m_LastVerticalScrollTime).TotalMilliseconds < 200)
					return;
				DeltaXChanged(deltaX);
				m_LastHorizontalScrollTime = DateTime.UtcNow;
			}
			else
			{
				if((DateTime.UtcNow - m_LastHorizontalScrollTime).TotalMilliseconds < 200)
					return;
				DeltaYChanged(deltaY);
				m_LastVerticalScrollTime = DateTime.UtcNow;
			}
		}
		
		private void DeltaXChanged(nfloat deltaX)
		{
			// The delta is halved and moves the knob fraction by delta/Maximum; for example,
			// deltaX 20 becomes 10, which with Maximum 200 moves the fraction back 0.05. The
			// planner is only updated when the integer position changes.
			deltaX /= 2;
			var hScroll = teamMemberPlannerControlView.PlannerControl.HScrollBar;
			var oldValue = hScroll.Value;
			
			m_HPlannerScroller.FloatValue -= (float)(deltaX / hScroll.Maximum);
			var newValue = (int)(m_HPlannerScroller.FloatValue * hScroll.Maximum);
			
			if(oldValue != newValue)
			{
				hScroll.RaiseEvents = true;
				hScroll.Value = newValue;
			}
		}
		
		private void DeltaYChanged(nfloat deltaY)
		{
			// The delta is tripled. For example, deltaY 2 becomes 6, which with m_MaxVScroll 120
			// moves the knob back 0.05. The offset is stored negated, as in the vertical
			// scroller's handler.
			deltaY *= 3;
			
			var oldValue = teamMemberPlannerControlView.PlannerControl.VScrollOffsetY;
			
			m_VPlannerScroller.FloatValue -= (float)(deltaY / m_MaxVScroll);
			var newValue = (int)(m_VPlannerScroller.FloatValue * m_MaxVScroll);
			
			if(oldValue != -newValue)
			{
				teamMemberPlannerControlView.PlannerControl.VScrollOffsetY = -newValue;
				
				teamMemberPlannerControlView.PlannerControl.Invalidate();
			}
		}
		
		#endregion
		
		#region Modal
		
		/// <summary>
		/// Runs a modal session by hand. Each pass lets the session handle events, then blocks in
		/// the run loop until an input source fires. The loop ends when RunModalSession stops
		/// returning Continues, which follows StopModal in WindowWillClose. The session is then
		/// ended.
		/// </summary>
		public void ShowDialog()
		{
			m_Running = true;
			
			m_Session = NSApplication.SharedApplication.BeginModalSession(Window);
			nint res = (int)NSRunResponse.Continues;
			
			this.Window.Center();
			
			while(m_Running && res == (int)NSRunResponse.Continues)
			{
				res = NSApplication.SharedApplication.RunModalSession(m_Session);
				NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
			}

			NSApplication.SharedApplication.EndModalSession(m_Session);
		}
		
		[Export("windowWillClose:")]
		public void WindowWillClose(NSNotification notification)
		{
			// Without OK, the recorded edit action is not registered; SwitchValues is called on it
			// instead.
			if(!ChangesAccepted)
				((IUndoEditAction)m_UndoRedoEditAction).SwitchValues();
			
			NSApplication.SharedApplication.StopModal();
		}
		
		#endregion
		
		#region Static
		
		/// <summary>
		/// NotSet matches none of the IsStandalone, IsOverallocationWarning or IsTimeOffWarning
		/// flags.
		/// </summary>
		public enum Types
		{
			NotSet,
			Standalone,
			OverallocationWarning,
			TimeOffWarning,
		}
		
		/// <summary>
		/// Allows one dialog at a time: Show returns at once while it is set. It goes back to null
		/// after the modal loop returns or an exception is caught.
		/// </summary>
		private static TeamMemberPlannerDialog m_Instance = null;
		/// <summary>
		/// Blocks until the dialog closes. If the user is not logged in, it shows the get-started
		/// dialog, whose callback calls Show again with the same arguments. Non-business teams get
		/// the upgrade prompt, and warning types whose alerts are hidden return early. The undo
		/// manager is paused around the modal run, and the current screen's events are disabled
		/// during it. Accepted changes refill and refresh the active view.
		/// </summary>
		public static void Show(MPPFile mpp, bool fromWorkSchedule, Types type = Types.Standalone, Resource teamMember = null, Task currentTask = null)
		{
			if(m_Instance != null)
				return;
			
			try
			{
				UPSHelper upsh = UPSHelper.Instance;
				if(!upsh.IsLoggedIn())
				{
					upsh.ShowGetStartedDialog(HTrack.Events.HPM_WhyUpgrade_TeamMemberPlanner, delegate
					{
						Show(mpp, fromWorkSchedule, type, teamMember, currentTask);
					}, false);
					
					return;
				}
				
				if(!upsh.IsTeamTypeBusiness())
				{
					AppDelegate.Instance.ShowBusinessPlanUpgrade(HTrack.Events.HPM_WhyUpgrade_TeamMemberPlanner);
					return;
				}
				
				if(type == Types.OverallocationWarning && Global.app.AppSettings.HideOverallocationAlerts)
					return;

				if(type == Types.TimeOffWarning && Global.app.AppSettings.HideScheduleDuringTimeOffHoliday)
					return;

				// The dialog works on a clone of the passed member; AwakeFromNib swaps it for the
				// entry of m_TeamMembers with the same email.
				if (teamMember != null)
					teamMember = teamMember.Clone() as Resource;
				
				mpp.undoManager.Pause();
				
				m_Instance = new TeamMemberPlannerDialog(mpp, fromWorkSchedule, type, teamMember, currentTask);
				
				MyDocument documentController = NSDocumentController.SharedDocumentController.CurrentDocument as MyDocument;
				INewScreen currentScreen = documentController?.CurrentScreen as INewScreen;
				currentScreen?.DisableEvents();
				
				m_Instance.ShowDialog();
				
				currentScreen?.EnableEvents();
				
				if(m_Instance.ChangesAccepted)
				{
					Global.app.SwitchFill = true;
					Global.app.activeView.Fill(m_Instance.MppFile, Global.app.activeView.View.Name);
					Global.app.activeView.RefreshScreen(true, false);
				}
				
				mpp.undoManager.Resume();
			}
			catch(Exception e)
			{
				Tracking.TrackError(e);
			}
			
			m_Instance = null;
		}
		
		#endregion
		
		#region External Refresh
		
		/// <summary>
		/// Entry point for team schedule changes; it does nothing when no dialog is open and
		/// otherwise refreshes while keeping the scroll position.
		/// </summary>
		public static void OnTeamWorkScheduleDataChanged()
		{
			if(m_Instance == null)
				return;
			
			m_Instance.RefreshDialog();
		}
		
		public void RefreshDialog()
		{
			RefreshScreenController(true, true);
		}
		
		#endregion
	}
}
