using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using AlveTra;
using AlveTra.Gantt_Chart;
using AlveTra.PMO.TeamMembersPlanner.Models;
using AlveTra.PMO.TeamMembersPlanner.Renderers;
using AlveTra.Screens;
using AlveTra.PseudoInteractions;
using AlveTra.PseudoDrawing;
using AlveTra.PMO.WorkScheduleCalendar;

using ValdeTra.Mpp;
using Velvario.TeamScheduling;
using Velvario.TeamScheduling.API.Models;

namespace AlveTra.PMO.TeamMembersPlanner
{
	public class TeamMembersPlannerControl : UserControl, IDisposable
	{
		#region Constants

		/// <summary>
		/// Reuses the calendar control's day-status colours so both views show time off and
		/// overallocation the same way.
		/// </summary>
		public static readonly Color Color_TimeOff = WorkScheduleCalendarControl.Color_DayStatus_TimeOff;
		public static readonly Color Color_Overallocated = WorkScheduleCalendarControl.Color_DayStatus_Overallocated;

		/// <summary>
		/// Field identifiers passed to Task.SetField when a drag ends; a move writes one of the
		/// first two depending on Task.IsManual, and a resize writes the last.
		/// </summary>
		private const int FieldId_StartDateManual = 35;
		private const int FieldId_ActualStart = 1283;
		private const int FieldId_ActualFinish = 1284;

		#endregion


		#region Data Types

		public class TaskAddedEventArgs : EventArgs
		{
			public Task NewTask
			{
				get;
				set;
			}
		}

		public class TaskEditEventArgs : EventArgs
		{
			public Task Task
			{
				get;
				set;
			}
			public int FieldId
			{
				get;
				set;
			}
		}

		/// <summary>
		/// Holds the state of one drag gesture, from mouse down until EndEditing clears it; the
		/// renderer reads it through the control's Guide field.
		/// </summary>
		public class EditingGuide
		{
			public enum EditTypes
			{
				NotSet,
				NewItem,
				MoveItem,
				Resize,
			}


			#region Properties

			public readonly EditTypes EditType = EditTypes.NotSet;

			public AssignmentItem OriginalItem
			{
				get;
				private set;
			} = null;

			public AssignmentItem ModifiedItem
			{
				get;
				private set;
			} = null;

			/// <summary>
			/// Horizontal pixel distance from StartMousePosition, updated on every mouse move while
			/// the guide exists.
			/// </summary>
			public int OffsetX
			{
				get;
				set;
			} = 0;

			/// <summary>
			/// Set to minus the bar's drawn width, so a resize can shrink the bar to zero width but
			/// no further; for a 60 px bar the offset stops at -60.
			/// </summary>
			public int MinResizeOffsetX
			{
				get;
				private set;
			} = 0;

			/// <summary>
			/// Stored in assignment-area coordinates, that is, with the header height already
			/// subtracted from Y.
			/// </summary>
			public readonly Point StartMousePosition = new Point(-1, -1);

			#endregion


			#region Constructors

			public EditingGuide(AssignmentItem originalItem, EditTypes editType, Point startMousePosition)
			{
				this.EditType = editType;
				this.OriginalItem = originalItem;
				this.StartMousePosition = startMousePosition;
				this.MinResizeOffsetX = -(int)originalItem.DrawingInfo.Width;


				if (originalItem != null)
				{
					// ModifiedItem is a separate clone, so preview changes leave OriginalItem,
					// whose dates the end-of-edit methods read, untouched.
					this.ModifiedItem = OriginalItem.Clone();
				}
			}

			#endregion

		}

		#endregion


		#region Events

		public event EventHandler<TaskAddedEventArgs> TaskAdded;
		public event EventHandler<TaskEditEventArgs> BeforeTaskEdited;
		public event EventHandler<TaskEditEventArgs> TaskEdited;

		#endregion


		#region Properties

		/// <summary>
		/// Number of team member rows skipped from the top of Items when drawing.
		/// </summary>
		public int VScrollIndex;
		/// <summary>
		/// Pixel offset applied to both the drawing transform and hit testing, so the two stay
		/// aligned.
		/// </summary>
		public int VScrollOffsetY = 0;

		public ViewData View = null;

		public HScrollBarAdv HScrollBar
		{
			get;
			private set;
		}

		private PanelDB m_TimescalePanel = null;

		/// <summary>
		/// Each delegate defaults to an empty body, so calling it before the host assigns one does
		/// nothing instead of throwing.
		/// </summary>
		public ShowToolTipDelegate ShowToolTip = new ShowToolTipDelegate(
			delegate (string text, int x, int y) { }
		);

		public HideToolTipDelegate HideToolTip = new HideToolTipDelegate(
			delegate () { }
		);

		public ShowTimescaleDialogDelegate ShowTimescaleDialog = new ShowTimescaleDialogDelegate(
			delegate () { }
		);

		public ShowTaskInformationDialogDelegate ShowTaskInformationDialog = new ShowTaskInformationDialogDelegate(
			delegate (Task task) { }
		);

		public RefreshScreenControllerDelegate RefreshScreenController = new RefreshScreenControllerDelegate(
			delegate (bool newItems, bool preserveScroll) { }
		);

		public ShowContextMenuDelegate ShowContextMenu = new ShowContextMenuDelegate(
			delegate () { }
		);

		public bool Editable
		{
			get;
			set;
		} = false;

		public AssignmentItem HoveredAssignment
		{
			get;
			private set;
		} = null;

		private AssignmentItem m_SelectedAssignment = null;

		public EditingGuide Guide = null;

		public IReadOnlyList<TeamMemberItem> Items
		{
			get;
			private set;
		} = new TeamMemberItem[0];

		#endregion


		#region Constructors

		/// <summary>
		/// The header panel's focus and invalidate callbacks are relayed to this control's own
		/// handlers, so a repaint request from the header invalidates the whole control.
		/// </summary>
		public TeamMembersPlannerControl()
		{
			m_TimescalePanel = new PanelDB();
			m_TimescalePanel.OnFocus = TimeScalePanel_OnFocus;
			m_TimescalePanel.OnInvalidate = TimeScalePanel_OnInvalidate;
			m_TimescalePanel.OnInvalidateRect = TimeScalePanel_OnInvalidateRect;

			HScrollBar = new HScrollBarAdv();
			HScrollBar.Scroll += HScrollBar_Scroll;
		}

		#endregion


		#region Event Handlers

		private void TimeScalePanel_OnFocus()
		{
			OnFocus?.Invoke();
		}

		private void TimeScalePanel_OnInvalidate()
		{
			OnInvalidate?.Invoke();
		}

		private void TimeScalePanel_OnInvalidateRect(Rectangle rectangle)
		{
			OnInvalidateRect?.Invoke(rectangle);
		}

		private void HScrollBar_Scroll(object sender, ScrollEventArgs e)
		{
			ScrollToHorizontal(e.NewValue);
		}

		#endregion


		#region Functions

		/// <summary>
		/// Moves the visible window by whole scroll steps; each step equals Count units of the
		/// displayed tier. With Value 1, newValue 3 and a tier count of 2, CurrentDate moves
		/// forward by 4 units.
		/// </summary>
		public void ScrollToHorizontal(int newValue)
		{
			// Upper bound is the highest Value a scroll bar can reach, Maximum - LargeChange + 1;
			// any value out of range is ignored.
			if (newValue < HScrollBar.Minimum || newValue > (HScrollBar.Maximum - HScrollBar.LargeChange +  1))
			{
				return;
			}



			UnitsTypes unitType = this.View.Timescale.ShowBottomTier ? this.View.Timescale.BottomTier.Units : this.View.Timescale.MiddleTier.Units;
			int unitCount = this.View.Timescale.ShowBottomTier ? this.View.Timescale.BottomTier.Count : this.View.Timescale.MiddleTier.Count;

			int unitDiff = (newValue - HScrollBar.Value) * unitCount;
			DateTime newStartDate = GanttUnit.AddUnit(CurrentDate, unitType, unitDiff);

			// A target outside the file's allowed date range leaves both CurrentDate and the
			// scroll position unchanged.
			if (newStartDate < MPPFile.MinAllowedDate || newStartDate > MPPFile.MaxAllowedDate)
			{
				return;
			}

			CurrentDate = newStartDate;
			// Value is updated only after the date, because unitDiff above is measured from the
			// old Value.
			HScrollBar.Value = newValue;

			if (m_TimescalePanel.mDraw != null)
			{
				m_TimescalePanel.mDraw.SetDate(CurrentDate);
				m_TimescalePanel.Invalidate(true);
			}
		}

		/// <summary>
		/// Converts the date distance into scroll steps and delegates to ScrollToHorizontal, which
		/// may still reject the result.
		/// </summary>
		public void ScrollToDate(DateTime newDate)
		{
			if (newDate < MPPFile.MinAllowedDate || newDate > MPPFile.MaxAllowedDate)
			{
				return;
			}

			UnitsTypes unitType = this.View.Timescale.ShowBottomTier ? this.View.Timescale.BottomTier.Units : this.View.Timescale.MiddleTier.Units;

			int unitCount = this.View.Timescale.ShowBottomTier ? this.View.Timescale.BottomTier.Count : this.View.Timescale.MiddleTier.Count;
			int unitDiff = GanttUnit.UnitsDifCount(CurrentDate, newDate, unitType, unitCount);

			ScrollToHorizontal(HScrollBar.Value + unitDiff);
		}

		/// <summary>
		/// Hit test over every assignment of every member; bars without DrawingInfo, which Draw
		/// clears at the start of each paint, are never hit. The first match in member order wins.
		/// </summary>
		private AssignmentItem GetAssignmentAt(int x, int y)
		{
			AssignmentItem result = Items
				.SelectMany(item => item.Assignments)
				.Where(assignment => assignment.DrawingInfo != null)
				.FirstOrDefault(assignment =>
				{
					RectangleF bounds = new RectangleF(
						assignment.DrawingInfo.X,
						(assignment.DrawingInfo.Y + this.VScrollOffsetY),
						assignment.DrawingInfo.Width,
						assignment.DrawingInfo.Height
					);

					return bounds.Contains(x, y);
				});

			return result;
		}

		public AssignmentItem SelectedAssignment
		{
			get
			{
				return m_SelectedAssignment;
			}
			// Assigning the current value again is a no-op; a real change repaints and raises
			// SelectedAssignmentChanged.
			set
			{
				if (value == m_SelectedAssignment)
				{
					return;
				}

				m_SelectedAssignment = value;
				this.Invalidate(true);

				SelectedAssignmentChanged?.Invoke(this, EventArgs.Empty);
			}
		}
		public event EventHandler SelectedAssignmentChanged;

		private bool CanEdit()
		{
			return Editable;
		}

		/// <summary>
		/// An assignment is editable only when editing is enabled, its Tag is an AssignmentInfo,
		/// its team task and team project both resolve, the task has no progress, and the project's
		/// GUID equals the current drive file id, or "local-file" when there is none.
		/// </summary>
		private bool CanEdit(AssignmentItem assignment)
		{
			if (!CanEdit())
			{
				return false;
			}

			if (assignment == null)
			{
				return false;
			}

			string currentOAuthClientId = (TeamSchedulingAppInterop.GetDrive365FileId() ?? "local-file");
			AssignmentInfo assignmentInfo = assignment.ResourceAssignment.Tag as AssignmentInfo;

			if (assignmentInfo == null)
			{
				return false;
			}

			TaskInfo teamTask = TeamWorkSchedule.Instance.GetTaskById(assignmentInfo.TeamTaskId);

			if (teamTask == null)
			{
				return false;
			}

			ProjectInfo teamProject = TeamWorkSchedule.Instance.GetProjectById(teamTask.TeamProjectId);

			if (teamProject == null)
			{
				return false;
			}

			// Any progress at all (PercentComplete above 0) locks the bar.
			if (teamTask.PercentComplete > 0)
			{
				return false;
			}

			return (teamProject.GUID == currentOAuthClientId);
		}

		/// <summary>
		/// Inclusive range test; callers use it with -13..0 to detect the 13 px grip zone at a
		/// bar's right edge.
		/// </summary>
		private static bool IsWithing(float p, int lower, int higher)
		{
			return p >= lower && p <= higher;
		}

		#endregion


		#region Mouse Events

		private void TimeScalePanel_OnMouseMove(MouseEventArgs e)
		{
			if (m_TimescalePanel == null || m_TimescalePanel.mDraw == null)
			{
				return;
			}

			this.Cursor = Cursors.Default;

			// Tooltip text comes from the header renderer for the point under the cursor; an empty
			// result leaves the current tooltip showing.
			PointF tipPoint = m_TimescalePanel.mDraw.GetTipPoint(e.X, e.Y);
			string txt = m_TimescalePanel.mDraw.GetTipText(tipPoint);

			if (!string.IsNullOrEmpty(txt))
			{
				ShowToolTip(txt, e.X, e.Y);
			}
		}

		/// <summary>
		/// Y here is already relative to the assignment area. While a guide exists only its offset
		/// changes; otherwise the method hit tests, updates hover and cursor, and shows or hides
		/// the tooltip.
		/// </summary>
		private void TasksPanel_OnMouseMove(MouseEventArgs e)
		{
			if (this.Guide != null)
			{
				this.Guide.OffsetX = (e.X - this.Guide.StartMousePosition.X);

				if (this.Guide.EditType == EditingGuide.EditTypes.Resize)
				{
					// Prevents the preview from flipping the bar when dragging its right edge past
					// its left edge.
					if (this.Guide.OffsetX < this.Guide.MinResizeOffsetX)
					{
						this.Guide.OffsetX = this.Guide.MinResizeOffsetX;
					}
				}

				Invalidate(true);
			}
			else
			{
				AssignmentItem assignment = GetAssignmentAt(e.X, e.Y);
				bool canEdit = CanEdit(assignment);

				// Hover tracking follows the control-wide Editable flag, not the per-assignment
				// check, so read-only bars are still highlighted while editing is on.
				if (CanEdit())
				{
					this.HoveredAssignment = assignment;
				}

				if (assignment == null)
				{
					this.Cursor = Cursors.Default;
					this.HideToolTip();
				}
				else
				{
					if (canEdit)
					{
						// Cursor is a resize arrow when the mouse is at most 13 px left of the
						// bar's right edge; with the edge at 200, x = 190 gives -10, so resize.
						if (IsWithing(e.X - (assignment.DrawingInfo.X + assignment.DrawingInfo.Width), -13, 0))
						{
							this.Cursor = Cursors.SizeWE;
						}
						else
						{
							this.Cursor = CustomCursors.Moving;
						}
					}

					ShowToolTip(GetToolTipText(assignment), e.X, e.Y);
				}

				Invalidate(true);
			}
		}

		/// <summary>
		/// Visible span starts at CurrentDate and covers as many whole units as fit in the control
		/// width, using the bottom tier's step size. With a step of 25 px and a width of 510, 20
		/// units are visible and both ends count as visible.
		/// </summary>
		public bool IsVisible(DateTime date)
		{
			float step = GanttUnit.GetStep(this.View.Timescale, this.View.mFile.DatePattern, this.View.Timescale.BottomTier.Units, this.View.Timescale.Size, this.View.Timescale.BottomTier.Count, this.View.Timescale.BottomTier.Units == this.View.Timescale.MiddleTier.Units && this.View.Timescale.BottomTier.Count == this.View.Timescale.MiddleTier.Count, 100);
			int visibleUnitCount = (int)Math.Floor(this.Width / step);


			UnitsTypes unitType = this.View.Timescale.ShowBottomTier ? this.View.Timescale.BottomTier.Units : this.View.Timescale.MiddleTier.Units;

			DateTime startDate = CurrentDate;
			DateTime finishDate = GanttUnit.AddUnit(startDate, unitType, visibleUnitCount);


			return (date >= startDate && date <= finishDate);
		}

		public void OnMouseMove(MouseEventArgs e)
		{
			// MousePosition keeps raw control coordinates; the end-of-edit methods compare only
			// its X with the guide's start X, and X is never shifted.
			this.MousePosition = new Point(e.X, e.Y);

			if (m_TimescalePanel.ClientRectangle.Contains(e.X, e.Y))
			{
				TimeScalePanel_OnMouseMove(e);
			}
			else
			{
				int x = e.X;
				int y = (e.Y - m_TimescalePanel.Height);

				TasksPanel_OnMouseMove(new MouseEventArgs(e.Button, e.Clicks, x, y, e.Delta));
			}
		}

		public void OnMouseDown(MouseEventArgs e)
		{
			MousePosition = new Point(e.X, e.Y);

			// Presses in the header area are ignored; only the assignment area starts selection or
			// editing.
			if (m_TimescalePanel.ClientRectangle.Contains(e.X, e.Y))
			{
			}
			else
			{
				int x = e.X;
				int y = (e.Y - m_TimescalePanel.Height);

				TasksPanel_OnMouseDown(e.Button, x, y);
			}
		}

		private void TasksPanel_OnMouseDown(MouseButtons button, int x, int y)
		{
			if (button == MouseButtons.Left)
			{
				AssignmentItem assignment = GetAssignmentAt(x, y);

				// A press on empty space first commits any drag still in progress before the
				// selection is cleared.
				if (assignment == null)
				{
					EndEditing();
				}

				bool canEdit = CanEdit(assignment);

				SelectedAssignment = assignment;

				// Selection happens even for read-only bars; only editable ones start a guide, as
				// a resize inside the right-edge grip zone and as a move elsewhere.
				if (canEdit && assignment != null)
				{
					float right = assignment.DrawingInfo.X + assignment.DrawingInfo.Width;

					if (IsWithing(x - right, -13, 0))
					{
						this.Guide = new EditingGuide(assignment, EditingGuide.EditTypes.Resize, new Point(x, y));
					}
					else
					{
						// starting dragging

						this.Guide = new EditingGuide(assignment, EditingGuide.EditTypes.MoveItem, new Point(x, y));
					}
				}

				Invalidate(true);
			}
		}

		/// <summary>
		/// Commits the current drag by type (new-item guides commit nothing here), then copies the
		/// selected bar's drawing bounds onto the matching entry in Items and drops the guide.
		/// </summary>
		public void EndEditing()
		{
			if (Guide == null)
			{
				return;
			}

			switch (this.Guide.EditType)
			{
				case EditingGuide.EditTypes.NewItem:
					// newItem
					break;
				case EditingGuide.EditTypes.MoveItem:
					EndEditing_MoveItem();
					break;
				case EditingGuide.EditTypes.Resize:
					// resize_bar
					EndEditing_ResizeItem();
					break;
				default:
					break;
			}

			// Copies the selected item's drawing bounds to the assignment in Items that has the
			// same Id and TeamTaskId.
			if (SelectedAssignment != null)
			{
				AssignmentInfo selectedInfo = SelectedAssignment.ResourceAssignment.Tag as AssignmentInfo;
				// Matched by Id and TeamTaskId instead of by reference, so the copy still finds
				// its target when Items holds different instances of the same assignment.
				AssignmentItem matchingItem = Items.SelectMany(member => member.Assignments)
					.FirstOrDefault(item =>
					{
						AssignmentInfo info = item.ResourceAssignment.Tag as AssignmentInfo;

						return (
							selectedInfo.Id == info.Id &&
							selectedInfo.TeamTaskId == info.TeamTaskId
						);
					});
				if (matchingItem != null)
				{
					matchingItem.DrawingInfo = SelectedAssignment.DrawingInfo.Clone();
				}
			}

			Guide = null;
		}

		private void EndEditing_MoveItem()
		{
			// A click without horizontal movement writes nothing.
			if (Guide.OffsetX == 0)
			{
				return;
			}

			// Assignments with no local task, that is, from other projects, are not written at
			// all.
			Task localTask = this.Guide.OriginalItem.GetLocalTask();

			if (localTask != null)
			{
				UnitsTypes unitType = this.View.Timescale.ShowBottomTier ? this.View.Timescale.BottomTier.Units : this.View.Timescale.MiddleTier.Units;
				int unitCount = this.View.Timescale.ShowBottomTier ? this.View.Timescale.BottomTier.Count : this.View.Timescale.MiddleTier.Count;

				float unitSize = GanttUnit.GetStep(this.View.Timescale, this.View.mFile.DatePattern, unitType, this.View.Timescale.Size, unitCount, this.View.Timescale.BottomTier.Units == this.View.Timescale.MiddleTier.Units && this.View.Timescale.BottomTier.Count == this.View.Timescale.MiddleTier.Count, 100);
				int diffX = (MousePosition.X - this.Guide.StartMousePosition.X);

				// Pixel distance becomes a rounded unit count, applied as days to the original
				// start. With 45 px moved and a 20 px step, 2.25 rounds to 2, so the start moves 2
				// days later; a drag under half a step writes the unchanged date.
				float unitDiff = diffX / unitSize;
				double unitDiffClamped = Math.Round(unitDiff);

				DateTime startDate = this.Guide.OriginalItem.ResourceAssignment.Start.Date;
				DateTime finishDate = startDate.AddDays(unitDiffClamped);

				// The new start, held in finishDate, goes to the manual start field for manual
				// tasks and to the actual start field otherwise.
				int fieldId = (localTask.IsManual ? FieldId_StartDateManual : FieldId_ActualStart);
				BeforeTaskEdited?.Invoke(this, new TaskEditEventArgs() { Task = localTask, FieldId = fieldId });
				// Value is written as a general short date-time string in the current culture.
				localTask.SetField(fieldId, finishDate.ToString("g"), true, false, null, false, false);
				TaskEdited?.Invoke(this, new TaskEditEventArgs() { Task = localTask, FieldId = fieldId});

				// Refresh asks the host to rebuild items while keeping the scroll position, so the
				// moved bar is redrawn from the updated task.
				RefreshScreenController(true, true);
			}
		}

		private void EndEditing_ResizeItem()
		{
			if (Guide.OffsetX == 0)
			{
				return;
			}

			Task localTask = this.Guide.OriginalItem.GetLocalTask();

			if (localTask != null)
			{
				UnitsTypes unitType = this.View.Timescale.ShowBottomTier ? this.View.Timescale.BottomTier.Units : this.View.Timescale.MiddleTier.Units;
				int unitCount = this.View.Timescale.ShowBottomTier ? this.View.Timescale.BottomTier.Count : this.View.Timescale.MiddleTier.Count;

				float unitSize = GanttUnit.GetStep(this.View.Timescale, this.View.mFile.DatePattern, unitType, this.View.Timescale.Size, unitCount, this.View.Timescale.BottomTier.Units == this.View.Timescale.MiddleTier.Units && this.View.Timescale.BottomTier.Count == this.View.Timescale.MiddleTier.Count, 100);
				int diffX = (MousePosition.X - this.Guide.StartMousePosition.X);

				// Same clamp as the live preview, so the committed finish never precedes the bar's
				// drawn start.
				if (diffX < Guide.MinResizeOffsetX)
				{
					diffX = Guide.MinResizeOffsetX;
				}

				float unitDiff = diffX / unitSize;
				double unitDiffClamped = Math.Round(unitDiff);

				// Only the finish changes; the start stays, so the duration grows or shrinks by
				// the rounded unit count, applied as days.
				DateTime finishDate = this.Guide.OriginalItem.ResourceAssignment.Finish.Date;
				DateTime newFinishDate = finishDate.AddDays(unitDiffClamped);

				BeforeTaskEdited?.Invoke(this, new TaskEditEventArgs() { Task = localTask, FieldId = FieldId_ActualFinish });
				localTask.SetField(
					FieldId_ActualFinish,
					newFinishDate.ToString("g"),
					true,
					false,
					null,
					false,
					false
				);
				TaskEdited?.Invoke(this, new TaskEditEventArgs() { Task = localTask, FieldId = FieldId_ActualFinish });

				RefreshScreenController(true, true);
			}
		}

		/// <summary>
		/// Release in the assignment area always commits the drag first, then reselects whatever
		/// bar is under the cursor.
		/// </summary>
		public void OnMouseUp(MouseEventArgs e)
		{
			this.MousePosition = new Point(e.X, e.Y);

			if (m_TimescalePanel.ClientRectangle.Contains(e.X, e.Y))
			{
			}
			else
			{
				int x = e.X;
				int y = (e.Y - m_TimescalePanel.Height);

				EndEditing();

				AssignmentItem assignment = GetAssignmentAt(x, y);
				this.SelectedAssignment = assignment;

				// Right-click on empty space opens the context menu only while editing is enabled.
				if (e.Button == MouseButtons.Right && assignment == null && CanEdit())
				{
					ShowContextMenu.Invoke();
				}

				Invalidate(true);
			}
		}

		/// <summary>
		/// Appends a task to the view's file, records the insertion in the user activity history,
		/// notifies listeners, and asks the host to rebuild the items.
		/// </summary>
		public Task AddTask()
		{
			Task newTask = this.View.mFile.AddTaskAtEnd();
			this.View.mFile.UserActivityHistory.InsertTaskActivity(newTask.UniqueID);

			TaskAdded?.Invoke(this, new TaskAddedEventArgs() { NewTask = newTask });

			RefreshScreenController(true, true);

			return newTask;
		}

		public void OnMouseDoubleClick(MouseEventArgs e)
		{
			this.MousePosition = new Point(e.X, e.Y);

			if (e.Button == MouseButtons.Left)
			{
				if (m_TimescalePanel.ClientRectangle.Contains(e.X, e.Y))
				{
					TimeScalePanel_OnDoubleClick();
				}
				else
				{
					int x = e.X;
					int y = (e.Y - m_TimescalePanel.Height);

					TasksPanel_OnDoubleClick(x, y);
				}
			}
		}

		private void TimeScalePanel_OnDoubleClick()
		{
			ShowTimescaleDialog();
		}

		/// <summary>
		/// Selection is cleared before the hit test; double-clicking a bar therefore leaves nothing
		/// selected.
		/// </summary>
		private void TasksPanel_OnDoubleClick(int x, int y)
		{
			this.SelectedAssignment = null;

			AssignmentItem assignment = GetAssignmentAt(x, y);

			if (assignment != null)
			{
				OnAssignmentDoubleClick(assignment);
			}
		}

		/// <summary>
		/// Local assignments open the task information dialog; assignments without a local task do
		/// nothing.
		/// </summary>
		private void OnAssignmentDoubleClick(AssignmentItem assignment)
		{
			Task localTask = assignment.GetLocalTask();

			if (localTask == null)
			{
				OnExternalAssignmentDoubleClick();
			}
			else
			{
				OnLocalAssignmentDoubleClick(localTask);
			}
		}

		private void OnLocalAssignmentDoubleClick(Task task)
		{
			ShowTaskInformationDialog(task);
		}

		private void OnExternalAssignmentDoubleClick()
		{
		}

		#endregion


		#region User Interface

		/// <summary>
		/// Builds the multi-line hover text from the team schedule; if the task or project can't be
		/// resolved the result is empty. Percent complete is stored as a fraction, so 0.456 shows
		/// as 45.6%.
		/// </summary>
		private string GetToolTipText(AssignmentItem assignment)
		{
			AssignmentInfo assignmentInfo = assignment.ResourceAssignment.Tag as AssignmentInfo;
			TaskInfo teamTask = TeamWorkSchedule.Instance.GetTaskById(assignmentInfo.TeamTaskId);

			if (teamTask == null)
			{
				return "";
			}

			ProjectInfo teamProject = TeamWorkSchedule.Instance.GetProjectById(teamTask.TeamProjectId);

			if (teamProject == null)
			{
				return "";
			}

			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("{0}: {1}", Global.lang.ValueForKey("TASK_NAME"), teamTask.Name);
			sb.AppendLine();
			sb.AppendLine();
			sb.AppendFormat("{0}: {1}", Global.lang.ValueForKey("TASK_START"), this.View.mFile.OptionsViewDate.GetDefaultDate(assignmentInfo.StartDate, this.View.mFile));
			sb.AppendLine();
			sb.AppendFormat("{0}: {1}", Global.lang.ValueForKey("TASK_FINISH"), this.View.mFile.OptionsViewDate.GetDefaultDate(assignmentInfo.FinishDate, this.View.mFile));
			sb.AppendLine();
			sb.AppendLine();
			sb.AppendFormat("{0}: {1:0.##}%", Global.lang.ValueForKey("TASK_PERCENT_COMPLETE"), teamTask.PercentComplete * 100);
			sb.AppendLine();
			sb.AppendLine();
			sb.AppendFormat("{0}: {1}", Global.lang.ValueForKey("TASK_PROJECT"), teamProject.Name);

			return sb.ToString();
		}

		#endregion


		#region Drawing

		public void SetupScrollBars()
		{
			SetupHorizontalScrollBar();
		}

		/// <summary>
		/// Scroll range spans StartDate to FinishDate in shown-tier steps, with a margin added on
		/// each side, and Value is placed at CurrentDate's step from StartDate.
		/// </summary>
		public void SetupHorizontalScrollBar()
		{
			if (View?.Timescale == null)
			{
				return;
			}

			// Minimum -5 lets the user scroll five steps before StartDate; Maximum adds the
			// distance plus a further margin.
			HScrollBar.Minimum = -5;
			HScrollBar.Value = 0;

			MPPFile mppFile = View.mFile;
			Timescale timescale = View.Timescale;

			DateTime startDate;
			DateTime finishDate;

			GetViewDates(this.View, Items, out startDate, out finishDate);

			UnitsTypes unitType = timescale.ShowBottomTier ? timescale.BottomTier.Units : timescale.MiddleTier.Units;
			int unitCount = timescale.ShowBottomTier ? timescale.BottomTier.Count : timescale.MiddleTier.Count;
			int yearStartMonth = timescale.ShowBottomTier ? timescale.BottomYearStartMonth : timescale.MiddleYearStartMonth;

			// Extends FinishDate when the view has already scrolled past it, before the range is
			// computed.
			if (CurrentDate > FinishDate && mppFile != null)
			{
				FinishDate = GanttUnit.SetFinishCount(StartDate, finishDate, unitType, yearStartMonth, timescale.WeekStart, unitCount);
			}

			HScrollBar.Maximum = (HScrollBar.Minimum + GanttUnit.UnitsDifCount(StartDate, FinishDate, unitType, unitCount) + 5 + 5);

			try
			{
				HScrollBar.Value = GanttUnit.UnitsDifCount(StartDate, CurrentDate, unitType, unitCount);
			}
			catch
			{
				if (mppFile == null)
				{
					return;
				}

				if (CurrentDate > finishDate)
				{
					FinishDate = GanttUnit.SetFinishCount(StartDate, CurrentDate, unitType, yearStartMonth, timescale.WeekStart, unitCount);
				}
				else if (CurrentDate < StartDate)
				{
					StartDate = GanttUnit.SetStartCount(CurrentDate, unitType, yearStartMonth, timescale.WeekStart, unitCount);
				}

				HScrollBar.Maximum = (HScrollBar.Minimum + GanttUnit.UnitsDifCount(StartDate, FinishDate, unitType, unitCount) + 9 + 10);
				HScrollBar.Value = GanttUnit.UnitsDifCount(StartDate, CurrentDate, unitType, unitCount);
			}
		}

		public void SetItems(IReadOnlyList<TeamMemberItem> items)
		{
			this.Items = items;
		}

		/// <summary>
		/// Header panel geometry is recomputed on every paint from the current width and timescale
		/// height; the header renderer is created on first paint and later only resynced to
		/// CurrentDate.
		/// </summary>
		public void Draw(Graphics g)
		{
			if (this.View != null)
			{
				m_TimescalePanel.Location = new Point(0, 0);
				m_TimescalePanel.Name = "m_TimescalePanel";
				m_TimescalePanel.Size = new Size(Width, View.Timescale.Height);
				m_TimescalePanel.ClientRectangle = new Rectangle(m_TimescalePanel.Location, m_TimescalePanel.Size);

				if (m_TimescalePanel.mDraw == null)
				{
					DrawHeader headerRenderer = new DrawHeader(View, View.Timescale, View.mFile.ProjectHeader.StartDate.Date, View.mFile.EarliestStart.Date, View.mFile.ProjectHeader.FinishDate.Date, View.mFile.DatePattern, m_TimescalePanel, -1);
					m_TimescalePanel.mDraw = headerRenderer;

					m_TimescalePanel.mDraw.SetDate(this.CurrentDate);
				}
				else if (m_TimescalePanel.mDraw.GetDate() != this.CurrentDate)
				{
					this.m_TimescalePanel.mDraw.SetDate(this.CurrentDate);
				}

				m_TimescalePanel.OnPaint(new PaintEventArgs(g, new Rectangle(0, 0, Width, m_TimescalePanel.Height)));




				// Clearing bounds before rendering means only bars given DrawingInfo during this
				// paint can be hit tested or matched in EndEditing.
				DiscardDrawingInfo();

				var ItemsToDraw = Items.Skip(VScrollIndex).ToArray();

				g.Save();
				// Rows are drawn in a space starting below the header and shifted by the scroll
				// offset; the clip below undoes the offset so nothing paints over the header.
				g.TranslateTransform(0, (m_TimescalePanel.Height + VScrollOffsetY));

				int x = 0;
				int y = (-VScrollOffsetY);
				int width = Width;
				int height = ((Height - m_TimescalePanel.Height) + -(VScrollOffsetY));
				g.SetClip(new Rectangle(x, y, width, height), CombineMode.Replace);
				g.Clip = new Rectangle(x, y, width, height);
				g.ClipBounds = new Rectangle(x, y, width, height);
				g.VisibleClipBounds = new Rectangle(x, y, width, height);

				// Layer order matters: background, then grid lines, then bars, then the drag guide
				// on top.
				TeamMembersPlannerBackgroundRenderer.DrawBackground(g, View, this.CurrentDate, ItemsToDraw);
				TeamMembersPlannerRenderer.DrawGridLines(g, View, this.CurrentDate, ItemsToDraw, 100, 100);
				TeamMembersPlannerRenderer.DrawAssignments(g, View, this, this.CurrentDate, ItemsToDraw, 100, 100);
				TeamMembersPlannerRenderer.DrawGuides(g, View, this);

				g.Restore();
			}
		}

		private void DiscardDrawingInfo()
		{
			foreach (TeamMemberItem item in this.Items)
			{
				foreach (AssignmentItem assignment in item.Assignments)
				{
					assignment.DrawingInfo = null;
				}
			}
		}

		#endregion


		#region Public Properties

		public DateTime StartDate
		{
			get;
			private set;
		}

		public DateTime FinishDate
		{
			get;
			private set;
		}

		public DateTime CurrentDate
		{
			get;
			private set;
		}

		/// <summary>
		/// Recomputes the date range after a timescale change; SetDates resets CurrentDate to
		/// StartDate, so the earlier date is saved first and scrolled back to when restoreDate is
		/// true. Uses the header renderer that Draw creates on first paint.
		/// </summary>
		public void RedrawWindowToAccommodateTimescaleChanges(bool restoreDate = true)
		{
			DateTime currentDate = this.CurrentDate;

			SetDates();

			m_TimescalePanel.Height = this.View.Timescale.Height;

			m_TimescalePanel.mDraw.SetDate(this.CurrentDate);

			SetupScrollBars();
			Invalidate(true);

			if (restoreDate)
			{
				ScrollToDate(currentDate);
			}
		}

		#endregion


		#region Misc Functions

		/// <summary>
		/// Order matters: dates are derived from the items, and the scroll bar from the dates.
		/// </summary>
		public void Init(ViewData view, IReadOnlyList<TeamMemberItem> items)
		{
			if (items == null)
			{
				throw new ArgumentNullException(nameof(items));
			}

			this.View = view ?? throw new ArgumentNullException(nameof(view));

			SetItems(items);

			SetDates();

			SetupScrollBars();
			Invalidate(true);
		}

		/// <summary>
		/// Takes the item date span and passes it through GanttUnit with the shown tier's unit,
		/// count, year-start month and week start, then starts the view at the new StartDate.
		/// </summary>
		private void SetDates()
		{
			GetViewDates(this.View, Items, out DateTime startDate, out DateTime finishDate);

			UnitsTypes unitType = this.View.Timescale.ShowBottomTier ? this.View.Timescale.BottomTier.Units : this.View.Timescale.MiddleTier.Units;
			int unitCount = this.View.Timescale.ShowBottomTier ? this.View.Timescale.BottomTier.Count : this.View.Timescale.MiddleTier.Count;
			int yearStartMonth = this.View.Timescale.ShowBottomTier ? this.View.Timescale.BottomYearStartMonth : this.View.Timescale.MiddleYearStartMonth;

			StartDate = GanttUnit.SetStartCount(startDate, unitType, yearStartMonth, this.View.Timescale.WeekStart, unitCount);
			FinishDate = GanttUnit.SetFinishCount(StartDate, finishDate, unitType, yearStartMonth, this.View.Timescale.WeekStart, unitCount);
			this.CurrentDate = this.StartDate;

			if (m_TimescalePanel?.mDraw != null)
			{
				m_TimescalePanel.mDraw.SetDate(this.CurrentDate);
			}
		}

		/// <summary>
		/// Earliest assignment start and latest assignment finish, both with their time of day
		/// dropped; when there are no assignments, the project header's start and finish are used.
		/// currentProjectOnly keeps only assignments that have a local task.
		/// </summary>
		public static void GetViewDates(ViewData view, IReadOnlyList<TeamMemberItem> items, out DateTime startDate, out DateTime finishDate, bool currentProjectOnly = false)
		{
			var assignments = items.SelectMany(item => item.Assignments).ToArray();

			if (currentProjectOnly)
			{
				assignments = assignments.Where(item => item.GetLocalTask() != null).ToArray();
			}


			startDate = DateTime.MaxValue;

			var startDates = assignments.Select(assignment => assignment.ResourceAssignment.Start.Date);
			foreach (DateTime dt in startDates)
			{
				if (dt < startDate)
				{
					startDate = dt;
				}
			}

			finishDate = DateTime.MinValue;

			var finishDates = assignments.Select(assignment => assignment.ResourceAssignment.Finish.Date);
			foreach (DateTime dt in finishDates)
			{
				if (dt > finishDate)
				{
					finishDate = dt;
				}
			}

			// MaxValue and MinValue act as "none found" markers; an empty set leaves them
			// unchanged and triggers the fallback.
			if (startDate == DateTime.MaxValue)
			{
				startDate = view.mFile.ProjectHeader.StartDate;
			}
			if (finishDate == DateTime.MinValue)
			{
				finishDate = view.mFile.ProjectHeader.FinishDate;
			}
		}

		#endregion


		#region IDisposable Support

		public void Dispose()
		{
		}

		#endregion


		#region Delegates

		public delegate void RefreshScreenControllerDelegate(bool newItems, bool preserveScroll);
		public delegate void ShowContextMenuDelegate();
		public delegate void ShowTimescaleDialogDelegate();
		public delegate void HideToolTipDelegate();
		public delegate void ShowToolTipDelegate(string text, int x, int y);
		public delegate void ShowTaskInformationDialogDelegate(Task task);

		#endregion
	}
}
