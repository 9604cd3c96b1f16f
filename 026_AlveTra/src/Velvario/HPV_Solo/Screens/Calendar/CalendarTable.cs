/*
 * Draws a paged grid of weeks, seven day columns per row, and turns mouse input into day or task
 * selection, drag-to-move and drag-to-resize edits. Process builds the CalendarMPP helper from a
 * project file and routes its dialog callbacks to this control's delegates. DrawTable paints the
 * cells and asks that helper to draw each week's tasks. SetDates sets StartDate, CurrentDate and
 * TotalRows; the scroll and selection methods then move CurrentRow and CurrentDate together. Mouse
 * down, move and up share coord, SelectedDay and the two state enums, so a drag or resize is only
 * committed on mouse up after a move has advanced its state.
 */
using System;
using System.Collections.Generic;
using ValdeTra.Mpp;
using AlveTra.PseudoDrawing;
using AlveTra;
using AlveTra.PseudoInteractions;
using ValdeTra.Support.Collections;
using AlveTra.Screens;

namespace Velvario.HPV_Solo.Screens.Calendar
{
	public class CalendarTable : UserControl
	{
		/// <summary>
		/// Null until Process runs; most members check it before use.
		/// </summary>
		internal CalendarMPP MPPCalendar;
		internal ScreenControl ScreenControlParent;

		/// <summary>
		/// CurrentRow counts week rows from StartDate, and RowsPerPage of them are visible at once.
		/// </summary>
		public int RowsPerPage, CurrentRow, TotalRows;
		private int CurrentColumn;
		public int ColumnsPerPage;
		/// <summary>
		/// Set from the control size in CalendarTable_Resize and SetRowsPerPage. The mouse handlers
		/// divide by them, so they must be nonzero before input arrives.
		/// </summary>
		public int RowHeight, ColumnWidth;

	    /// <summary>
	    /// CurrentDate is the date in the top-left cell; StartDate and FinishDate are the range
	    /// snapped to whole weeks by SetDates.
	    /// </summary>
	    private DateTime StartDate, FinishDate, CurrentDate;

		private readonly AlveTra.PseudoDrawing.Font font = new AlveTra.PseudoDrawing.Font("Arial", 8);
		private readonly AlveTra.PseudoDrawing.StringFormat format = new AlveTra.PseudoDrawing.StringFormat();

		/// <summary>
		/// DateTime.MinValue here means a task was clicked rather than a day, which OnDoubleClick
		/// uses to choose its action.
		/// </summary>
		DateTime SelectedDay;

		/// <summary>
		/// Last mouse-down point; the resize outline grows rightward from its X.
		/// </summary>
		private int[] coord = new int[2];
		
		public Cursor MoveCursor = AlveTra.PseudoInteractions.CustomCursors.CursorMove;
		public Cursor ResizeCursor = AlveTra.PseudoInteractions.CustomCursors.Resize;
		public Cursor MovingCursor = AlveTra.PseudoInteractions.CustomCursors.Moving;

		public DraggingState draggingState;
		private AlveTra.Rectangle dragTask;

		public ResizingState resizingState;
		public bool CanResize;
		private AlveTra.Rectangle resizeTask;
		/// <summary>
		/// Top of the sub-row where a resize began, so the outline stays on that bar's line.
		/// </summary>
		private int resizeYposition;
		public int ResizeXoffset;
		/// <summary>
		/// GetSelectedDay returns NavigationSelectedDay instead of SelectedDay only while this is
		/// set.
		/// </summary>
		private bool NavigatedWithArrows = false;
		private DateTime NavigationSelectedDay = DateTime.MinValue;

		public Func<ArrayList, int, int, int> ShowCalendarTimescale;

		public Action<ValdeTra.Mpp.Task, object> ShowTaskInfoDialog;
		public Action<ValdeTra.Mpp.Task> ShowReccuringTaskInfoDialog;
		public Action<string> OnMonthLabelChanged;
		public ArrayList selectedItems => MPPCalendar.selectedTask;
		

		/// <summary>
		/// A drag goes CAN_DRAG on mouse down, DRAGGING on the first move, and back to CANNOT_DRAG
		/// on mouse up.
		/// </summary>
		public enum DraggingState
		{
			CAN_DRAG,
			DRAGGING,
			CANNOT_DRAG
		}

		/// <summary>
		/// A resize goes RESIZE_STARTED on mouse down, RESIZING on the first move, and back to
		/// CANNOT_RESIZE on mouse up.
		/// </summary>
		public enum ResizingState
		{
			RESIZE_STARTED,
			RESIZING,
			CANNOT_RESIZE
		}

	    public CalendarTable()
		{
			InitializeComponent();

			//init vars
			RowsPerPage = 4;
			CurrentRow = 0;
			CurrentColumn = 0;
			ColumnsPerPage = 7;

			format.Alignment = StringAlignment.Far;
			format.Trimming = StringTrimming.Character;

			draggingState = DraggingState.CANNOT_DRAG;

			resizingState = ResizingState.CANNOT_RESIZE;
			CanResize = false;
		}

		public void Process(MPPFile mFile)
		{
		    // Rebuilding the helper replaces its previous layout. The mouse-up handlers call
		    // Process after each edit so the new dates are drawn.
		    MPPCalendar = new CalendarMPP(mFile, ScreenControlParent.AllTasks);
			MPPCalendar.Table = this;

			    // The lambdas read this control's delegates at call time, so the host may assign
			    // them after Process.
			    MPPCalendar.ShowTaskInfoDialog = (Task task, object obj) => ShowTaskInfoDialog?.Invoke(task, obj);
			    MPPCalendar.ShowReccuringTaskInfoDialog = task => ShowReccuringTaskInfoDialog?.Invoke(task);
			MPPCalendar.ShowTimescale = delegate(ArrayList calendars, int projectCalendar, int currentCalendar)
			{
				return (int)ShowCalendarTimescale?.Invoke(calendars, projectCalendar, currentCalendar);
			};
		}

		private void InitializeComponent()
		{
			Name = "CalendarTable";
			Size = new Size(0, 0);
		}
		public void OnPaint(PaintEventArgs e)
		{
			e.Graphics.Clear(Color.LightGray);
			DrawTable(e.Graphics);
		}

		public void OnMouseDown(MouseEventArgs e)
		{
			Parent.Focus();
			coord[0] = e.X;
			coord[1] = e.Y;
			// Sub-rows are 16 pixels high and the first band is the day header, giving intSub = (y
			// in cell)/16 - 1. With RowHeight 100 and e.Y 150, y in cell is 50, so intSub is 2; at
			// e.Y 146 the remainder 46 % 16 is 14, the gap between bars, so intSub becomes -1.
			int wRow = e.Y / RowHeight;
			int wColumn = e.X / ColumnWidth;
			int intSub = e.Y % RowHeight / 16 - 1;
			if (!(e.Y % RowHeight % 16 < 14)) intSub = -1;
			// Fraction of the day's width to the left of the pointer, 0 at the cell's left edge.
			var xSub = (double)(e.X % ColumnWidth) / ColumnWidth;
			bool crosshatches = true;
			// Row 2, column 3 gives CurrentDate plus 17 days.
			SelectedDay = CurrentDate.AddDays(7 * wRow + wColumn);

			if (MPPCalendar != null)
			{
				if (!(intSub < 0))
				{
					// A true result from SelectTask means a task was hit, so the day frame is not
					// drawn.
					crosshatches = !MPPCalendar.SelectTask(SelectedDay, intSub, xSub);
				}
				else
				{
					MPPCalendar.SetNotSelected();
				}
			}

			if (!crosshatches) { SelectedDay = DateTime.MinValue; }

			// Finds the Task object with the helper's selected ID so the IsFixed check below can
			// use it.
			foreach (Task task in Global.app.activeView.View.AllTasks)
			{
				if (task.ID == MPPCalendar.mSelectedID)
				{
					MPPCalendar.SelectedTask = task;
					break;
				}
			}
			Refresh();

			((ScreenControl)Parent).RaiseSelectionChanged((ScreenControl)Parent, MPPCalendar.selectedTask);

			// Only in HPPMode and only for a task that is not fixed does the press arm an edit: a
			// resize when CanResize is set, otherwise a drag.
			if (Global.HPPMode && MPPCalendar.SelectedTask != null && !MPPCalendar.SelectedTask.IsFixed)
			{
					if (!CanResize)
						draggingState = DraggingState.CAN_DRAG;
					else
					{
						resizingState = ResizingState.RESIZE_STARTED;
						// With wRow 1, RowHeight 100 and intSub 2, the outline's top is 100 + 48 =
						// 148.
						resizeYposition = (wRow * RowHeight) + ((intSub + 1) * 16);
					}
			}
		}

		public void OnMouseUp(MouseEventArgs e)
		{
			if (!Global.HPPMode) return;
			// A resize is committed only if a mouse move has changed RESIZE_STARTED to RESIZING; a
			// plain click just resets the state.
			switch (resizingState)
			{
				case ResizingState.RESIZING:
					resizingState = ResizingState.CANNOT_RESIZE;
					CanResize = false;
					resizeTask = AlveTra.Rectangle.Empty;
					this.Cursor = AlveTra.PseudoInteractions.Cursors.Default;

					int selTask = MPPCalendar.SelectedID;
					if (selTask == -1) return;
					
					int resizeRow = e.Y / RowHeight;
					int resizeColumn = e.X / ColumnWidth;

					DateTime resizeDate = CurrentDate.AddDays(7 * resizeRow + resizeColumn);

					Task rTask = Global.app.mFile.GetTaskById(selTask);
					// A release past the right edge, or within 5 pixels of it, moves the finish to
					// the next working date after the last day of the task's finish week, at noon.
					if (e.X > Width || Width - e.X <= 5)
					{
						int wWeek = MPPCalendar.GetWeek(MPPCalendar.SelectedTask.Finish.Date);

						DateTime dtBeg = MPPCalendar.GetWeekStart(wWeek);
						DateTime dtEnd = dtBeg.AddDays(6);

						// The week end comes from AddDays on the week start; at midnight it is
						// moved to 17:00 before the next working date is searched for.
						if (dtEnd.Hour == 0)
							dtEnd = dtEnd.AddHours(17);

						resizeDate = rTask.ParentFile.GetProjectCalendar().getNextWorkingDate(dtEnd);
						resizeDate = new DateTime(resizeDate.Year, resizeDate.Month, resizeDate.Day, 12, 0, 0);
					}

					else
					{
						// A release left of the control takes the day before the computed date.
						if (e.X < 0)
						{
							resizeDate = resizeDate.AddDays(-1);
						}

						else
						{
							// The left half of a cell gives noon and the right half 17:00. With
							// ColumnWidth 100 and e.X 230, the offset is 30, which is under 50, so
							// the result is noon.
							bool morning = ((e.X % ColumnWidth) < ColumnWidth / 2);
							resizeDate = (morning == true) ? new DateTime(resizeDate.Year, resizeDate.Month, resizeDate.Day, 12, 0, 0) : new DateTime(resizeDate.Year, resizeDate.Month, resizeDate.Day, 17, 0, 0);
						}
					}

					// A finish equal to the current one leaves the task unchanged and only
					// repaints.
					if (DateTime.Compare(resizeDate, rTask.Finish.Date) == 0)
					{
						resizingState = ResizingState.CANNOT_RESIZE;
						CanResize = false;
						this.Invalidate(true);
						return;
					}

					// The field is written as a string, and Process then rebuilds the helper so
					// the new bar is laid out.
					rTask.SetField(Column.TASK_FINISH, resizeDate.ToString(), true);

					Process(Global.app.mFile);

					this.Invalidate(true);

					// Marks the open file as changed.
					Global.app.changesWereMade = true;
					break;
				case ResizingState.RESIZE_STARTED:
					resizingState = ResizingState.CANNOT_RESIZE;
					CanResize = false;
					break;
			}

			switch (draggingState)
			{
				case DraggingState.DRAGGING:
					draggingState = DraggingState.CANNOT_DRAG;
					dragTask = AlveTra.Rectangle.Empty;
					this.Cursor = AlveTra.PseudoInteractions.Cursors.Default;

					int selection = MPPCalendar.SelectedID;
					if (selection == -1) return;

					int row = e.Y / RowHeight;
					int column = e.X / ColumnWidth;

					DateTime date = CurrentDate.AddDays(7 * row + column);
					// The left half of a cell takes the file's default start hour and the right
					// half takes noon.
					bool morning = ((e.X % ColumnWidth) < ColumnWidth / 2);
					date = (morning == true) ? new DateTime(date.Year, date.Month, date.Day, Global.app.mFile.DateTimeSettings.DefaultStartTimeAsDate.Hour, 0, 0) : new DateTime(date.Year, date.Month, date.Day, 12, 0, 0);

					Task task = Global.app.mFile.GetTaskById(selection);

					// A start equal to the current one leaves the task unchanged and only
					// repaints.
					if (DateTime.Compare(date, task.Start.Date) == 0)
					{
						draggingState = DraggingState.CANNOT_DRAG;
						this.Invalidate(true);
						return;
					}

					task.SetField(Column.TASK_START, date.ToString(), true);

					Process(Global.app.mFile);

					this.Invalidate(true);

					Global.app.changesWereMade = true;

					break;
				case DraggingState.CAN_DRAG:
					draggingState = DraggingState.CANNOT_DRAG;
					break;
			}

			// The clicked day becomes the base for later arrow-key navigation.
			NavigationSelectedDay = SelectedDay;
		}

		public void OnDoubleClick(EventArgs e)
		{
			// A selected day opens calendar options; a selected task opens its info dialog.
			if (SelectedDay !=  DateTime.MinValue) {ShowOptions();}
			else { MPPCalendar.ShowTaskInfo(); }
		}

		public void CalendarTable_Resize(object sender, EventArgs e)
		{
			// Integer division: a Width of 705 gives columns of 100 pixels, and the 5 leftover
			// pixels stay unused.
			ColumnWidth = (Width / ColumnsPerPage);
			RowHeight = (Height / RowsPerPage);
		}

		public void CalendarTable_MouseMove(object sender, MouseEventArgs e)
		{
			if (!Global.HPPMode) return;

			//calendar resizing
			if (resizingState == ResizingState.RESIZE_STARTED && MPPCalendar.SelectedTask != null)
			{
				// The first move after an armed resize starts the actual resize.
				resizingState = ResizingState.RESIZING;
				this.Cursor = this.ResizeCursor;
			}
			else if(draggingState == DraggingState.CANNOT_DRAG && resizingState != ResizingState.RESIZING)
			{
				// While idle, hovering repeats the same hit test as OnMouseDown and updates
				// SelectedDay.
				int wRow = e.Y / RowHeight;
				int wColumn = e.X / ColumnWidth;
				int intSub = e.Y % RowHeight / 16 - 1;
				if (!(e.Y % RowHeight % 16 < 14)) intSub = -1;
				var xSub = (double)(e.X % ColumnWidth) / ColumnWidth;
				SelectedDay = CurrentDate.AddDays(7 * wRow + wColumn);

				if (MPPCalendar != null)
				{
					if (!(intSub < 0))
					{
						MPPCalendar.GetTaskIdByDateAndSubRow(SelectedDay, intSub, xSub);
					}
				}
			}
			else
			{
				if (resizingState == ResizingState.RESIZING && MPPCalendar.SelectedTask != null)
				{
					this.Cursor = this.ResizeCursor;

					// The outline is drawn only while the pointer is right of the press point.
					int width = e.X - coord[0];
					if (width > 0)
					{
						resizeTask = new AlveTra.Rectangle(coord[0], resizeYposition, width, 12);
						this.Invalidate(true);
					}
				}
				else if (draggingState == DraggingState.DRAGGING && MPPCalendar.SelectedTask != null)
				{


					// Works out the dragged outline's width in day columns.
					double duration;
					double dStart = 0, dFinish = 0;
					bool take_dur = false;
					if (MPPCalendar.SelectedTask.Milestone.Bool)
					{
						// A milestone gets one column.
						duration = 1;
					}
					else
					{
						if (MPPCalendar.SelectedTask.Duration.Type == TimeUnitsEnum.TimeUnitDays)
						{
							duration = (double)MPPCalendar.SelectedTask.Duration.Duration;
						}

						else
						{
							int wWeek = MPPCalendar.GetWeek(MPPCalendar.SelectedTask.Start.Date);
							DateTime dtBeg = MPPCalendar.GetWeekStart(wWeek);

							dStart = MPPCalendar.GetDistance(dtBeg, MPPCalendar.SelectedTask.Start.Date);
							dFinish = MPPCalendar.GetDistance(dtBeg, MPPCalendar.SelectedTask.Finish.Date);
							// Columns from the start to the finish, capped at the end of the week:
							// a start offset of 2.5 and a finish of 9 give 7 - 2.5 = 4.5.
							duration = (((dFinish <= 7) ? dFinish : 7) - dStart);
							take_dur = true;
						}
					}
					int nWidth;
					// Without HoursAsStandard the width is the uncapped start-to-finish span; with
					// it, the width is the duration less 2 pixels.
					if (!MPPCalendar.HoursAsStandard)
					{
						if (!take_dur)
						{
							int wWeek = MPPCalendar.GetWeek(MPPCalendar.SelectedTask.Start.Date);
							DateTime dtBeg = MPPCalendar.GetWeekStart(wWeek);

							dStart = MPPCalendar.GetDistance(dtBeg, MPPCalendar.SelectedTask.Start.Date);
							dFinish = MPPCalendar.GetDistance(dtBeg, MPPCalendar.SelectedTask.Finish.Date);
						}

						nWidth = (int)(ColumnWidth * (dFinish - dStart));
					}
					else
						nWidth = (int)(ColumnWidth * duration) - 2;

					// The outline follows the pointer, 12 pixels high.
					dragTask = new AlveTra.Rectangle(e.X, e.Y, nWidth, 12);
					this.Invalidate(true);
				}
				else if (draggingState == DraggingState.CAN_DRAG && MPPCalendar.SelectedTask != null)
				{
					// The first move after an armed drag starts the actual drag.
					draggingState = DraggingState.DRAGGING;
					this.Cursor = this.MovingCursor;
				}
			}
		}

		private void DrawTable(Graphics g)
		{
			PointF StartPoint = new PointF(-1, -1);
			DateTime wDate = CurrentDate;

			// In each row the cells are drawn first, then the tasks, then the selection frame, so
			// the frame stays visible over the bars.
			for (var wCurrentRow = CurrentRow; wCurrentRow < CurrentRow + RowsPerPage; wCurrentRow++)
			{
				// Saves the row's first date so the task and frame passes can start again from it.
				DateTime copy = wDate;

				for (var wColumn = CurrentColumn; wColumn < ColumnsPerPage; wColumn++)
				{
					DrawCell(g, wDate, RowHeight, ColumnWidth, StartPoint, false, true);
					StartPoint.X += ColumnWidth;
					wDate = wDate.AddDays(1);
				}

				StartPoint.X = -1;

				wDate = copy;
				DrawTasks(g, wDate, RowHeight, ColumnWidth, StartPoint, false);

				for (var wColumn = CurrentColumn; wColumn < ColumnsPerPage; wColumn++)
				{
					if (wDate == SelectedDay)
					{
						// The selected day gets two nested black frames.
						g.DrawRectangle(Pens.Black, StartPoint.X, StartPoint.Y, ColumnWidth - 1, RowHeight - 1);
						g.DrawRectangle(Pens.Black, StartPoint.X + 1, StartPoint.Y + 1, ColumnWidth - 3, RowHeight - 3);
					}
					StartPoint.X += ColumnWidth;
					wDate = wDate.AddDays(1);
				}
				StartPoint.X = -1;
				StartPoint.Y += RowHeight;
			}

			// The outline is drawn in one paint only and then cleared, so each mouse move must set
			// it again. A resize outline takes priority over a drag outline.
			if (Global.HPPMode && resizeTask != AlveTra.Rectangle.Empty)
			{
				Pen pen = new Pen(Color.Gray, 2);
				g.DrawRectangle(pen, resizeTask);
				resizeTask = AlveTra.Rectangle.Empty;
			}
			else if (Global.HPPMode && dragTask != AlveTra.Rectangle.Empty)
			{
				Pen pen = new Pen(Color.Gray, 2);
				g.DrawRectangle(pen, dragTask);
				dragTask = AlveTra.Rectangle.Empty;
			}
		}

		public void DrawCell(Graphics g, DateTime date, float rowHeight, float columnWidth, PointF start, bool printing, bool showDay)
		{
			// Non-working days get the greyer fill; the 14-pixel header band matches the band that
			// the hit test treats as no sub-row.
			g.FillRectangle(WorkingDay(date) ? Brushes.White : Brushes.WhiteSmoke, start.X, start.Y, columnWidth - 1, rowHeight - 1);
			g.FillRectangle(Brushes.Gainsboro, start.X, start.Y, columnWidth - 1, 14);

			g.DrawLine(Pens.Gray, start.X, start.Y + rowHeight - 1,
				start.X + columnWidth - 1, start.Y + rowHeight - 1);

			g.DrawLine(Pens.Gray, start.X + columnWidth - 1, start.Y,
				start.X + columnWidth - 1, start.Y + rowHeight - 1);

			var wTitle = "";

			// On screen, the first of a month is prefixed with the month abbreviation.
			if (!printing && date.Day == 1)
				wTitle = date.ToString("MMM") + " ";

			wTitle += date.Day.ToString();
			// When printing, showDay decides whether the day number appears.
			if (!printing || (printing && showDay))
				g.DrawString(wTitle, font, Brushes.Black, new AlveTra.Rectangle(start.X, start.Y, columnWidth - 4, 14), format);
		}

		public void DrawTasks(Graphics g, DateTime date, float RowHeight, float ColumnWidth, PointF start, bool printing)
		{
			if(MPPCalendar!= null)
			{
				// Task bars for the seven days from date are drawn by the helper.
				MPPCalendar.DrawWeekTasks(g, date, RowHeight, ColumnWidth, start, printing);
			}
		}

		public void SetSelectedID(int mID)
		{
			if(MPPCalendar != null)
				MPPCalendar.SelectedID = mID;
		}
		public void ShowTaskInfo()
		{
			if (MPPCalendar != null)
				MPPCalendar.ShowTaskInfo();
		}
		public void ShowNotes()
		{
			if (MPPCalendar != null)
				MPPCalendar.ShowNotes();
		}
		public bool HasInfo()
		{
			return (MPPCalendar != null && MPPCalendar.HasInfo());
		}
		public bool HasNotes()
		{
			return (MPPCalendar != null && MPPCalendar.HasNotes());
		}

		//drawinterface
		public void AddOverflowForWeek(DateTime currentDate, SortedList overflows, float RowHeight)
		{
			if (MPPCalendar != null)
				MPPCalendar.AddOverflowForWeek(currentDate, overflows, RowHeight);
		}


		/// <summary>
		/// Snaps the start back to its week's first day and the finish forward to its week's last
		/// day, using the helper's ShiftedDayOfWeek when present and otherwise the Sunday-based
		/// DayOfWeek. A Wednesday start goes back 3 days. TotalRows uses the unsnapped finish: 20
		/// days after StartDate gives 20/7 + 1 = 3 rows.
		/// </summary>
		public void SetDates(DateTime startDate, DateTime finishDate)
		{
			SelectedDay = startDate;
			StartDate = (MPPCalendar != null) ? startDate.AddDays(-1 * MPPCalendar.ShiftedDayOfWeek(startDate)) : startDate.AddDays(-1 * (int)startDate.DayOfWeek);
			FinishDate = (MPPCalendar != null) ? finishDate.AddDays(-1 * MPPCalendar.ShiftedDayOfWeek(finishDate) + 6) : finishDate.AddDays(-1 * (int)finishDate.DayOfWeek + 6);

			CurrentDate = StartDate;
			TotalRows = finishDate.Subtract(StartDate).Days / 7 + 1;
		}

		public int GetRowsCount()
		{
			return TotalRows;
		}
		public void SetDate(DateTime date)
		{
			CurrentDate = date;
			// Whole weeks from StartDate to the given date.
			CurrentRow = date.Subtract(StartDate).Days / 7;
		}

		public DateTime GetDate()
		{
			return CurrentDate;
		}

		public DateTime GetSelectedDay()
		{
			return (!(NavigationSelectedDay == DateTime.MinValue) && NavigatedWithArrows) ? NavigationSelectedDay : SelectedDay;
		}

		public void SetSelectedDay(DateTime selectedDay)
		{
			NavigationSelectedDay = selectedDay;
			int wRow = CurrentRow;
			// Integer division truncates toward zero, so days before StartDate get an extra -1: 3
			// days before gives 0 - 1 = -1.
			int sRow = selectedDay.Subtract(StartDate).Days / 7 + (selectedDay < StartDate ? -1 : 0);
			bool minus = (sRow < 0);
			bool rownminus = wRow < 0;
			// Compares pages of RowsPerPage rows. A day on an earlier page scrolls back a full
			// page, a day on a later page advances one row, and otherwise CurrentRow becomes the
			// day's row. With RowsPerPage 4, CurrentRow 5 and sRow 2, CurrentRow becomes 1.
			if (wRow / RowsPerPage + (rownminus?-1:0) > sRow / RowsPerPage + (minus?-1:0))
			{
				CurrentRow = CurrentRow - RowsPerPage;
				CurrentDate = StartDate.AddDays(CurrentRow * 7);
			}
			else if (wRow / RowsPerPage + (rownminus ? -1 : 0) < sRow / RowsPerPage + (minus ? -1 : 0))
			{
				CurrentRow = CurrentRow + 1;
				CurrentDate = StartDate.AddDays(CurrentRow * 7);
			}
			else
				CurrentRow = selectedDay.Subtract(StartDate).Days / 7 + (selectedDay < StartDate ? -1 : 0);

			SelectedDay = selectedDay;
		}

		public void SetNavigatedWithArrows(bool navigatedWithArrows)
		{
			NavigatedWithArrows = navigatedWithArrows;
		}

		public void SetLabel()
		{
			// Names the month of the top row's last day, so a row that spans two months shows the
			// later one.
			var label = CurrentDate.AddDays(6).ToString("MMMM yyyy");
			OnMonthLabelChanged?.Invoke(label);
		}

		private bool WorkingDay(DateTime day)
		{
			bool res;
			if (MPPCalendar == null)
			{
				// Without a helper, Monday to Friday count as working days.
				res = day.DayOfWeek != DayOfWeek.Sunday && day.DayOfWeek != DayOfWeek.Saturday;
			}
			else
			{
				res = MPPCalendar.WorkingDay(day);
			}
			return res;
		}

		public void SetVScroll(int rows)
		{
			// Scrolling is ignored during a resize.
			if (Global.HPPMode && (resizingState == ResizingState.RESIZING)) return;
			// Any wheel delta moves one row, and a positive delta scrolls up: 120 gives CurrentRow
			// - 1.
			if (rows > 0) rows = 1;
			if (rows < 0) rows = -1;
			CurrentRow += -rows;

			CurrentDate = StartDate.AddDays(CurrentRow * 7);
			SetLabel();

			this.Refresh();
		}

		public void SetVBScroll(int row)
		{
			CurrentRow = row;
			// The selected day becomes 08:00 on the previous CurrentDate before the view jumps to
			// the new row.
			CurrentDate = CurrentDate.Date + new TimeSpan(8, 0, 0);
			SelectedDay = CurrentDate;
			CurrentDate = StartDate.AddDays(CurrentRow * 7);

			SetLabel();

			this.Refresh();
		}

		public int GetRow()
		{
			return CurrentRow;
		}

		public int GetRowsPerPage()
		{
			return RowsPerPage;
		}

		public void  SetRowsPerPage(int rows)
		{
			// A value of zero is ignored, which keeps the height division valid.
			if (rows != 0)
			{
				RowsPerPage = rows;
				RowHeight = (Height / RowsPerPage);
			}
		}

		public void ShowOptions()
		{
			if (MPPCalendar != null)
			{
				// Repaints only when SetCalendar returns true.
				if(MPPCalendar.SetCalendar())
					this.Refresh();
			}
		}
		
	}
}
