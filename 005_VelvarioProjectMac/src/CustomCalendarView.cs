/*
 * Draws one month as a 7-by-6 grid of day cells, filling each day according to the working status
 * that CurrentCaledar reports, and outlines a selected cell that mouse clicks can move. Every
 * property setter requests a full redraw, and SelectedCell also raises SelectedCellChanged.
 * Columns are shifted by WeekStartDay through ShiftedDayOfWeek, and the static DrawLine and
 * DrawRect helpers are shared with CalendarHeader. Drawing calls CurrentCaledar for each day
 * shown, and any exception thrown while drawing goes to MainClass.ShowErrorAtDrawing.
 */
using System;

using AppKit;
using Foundation;
using CoreGraphics;
using ValdeTra.Mpp;
using System.Drawing;

namespace Velvario.ProjectMac
{
	[Register("CustomCalendarView")]
	public class CustomCalendarView : ClipToBoundsNSView
	{
		private DateTime _currentMonthDateTime;
		private MPXCalendar _currentCaledar;
		/// <summary>
		/// Column and row of the outlined cell, with row 0 at the top. When it is null, DrawRect
		/// selects the day of CurrentMonthDateTime.
		/// </summary>
		private Cell _selectedCell;
		public Action<Cell> SelectedCellChanged;

		int _weekStartDay;

		public CustomCalendarView() {
			init();
		}

		public CustomCalendarView(ObjCRuntime.NativeHandle handle) : base(handle) {
			init();
		}

		private void init() {
			if (AppDelegate.IsSonomaOrHigher) {
				ClipsToBounds = true;
			}
			_weekStartDay = 0;
		}

		public DateTime CurrentMonthDateTime {
			get {
				return _currentMonthDateTime;
			}

			set {
				_currentMonthDateTime = value;
				SetNeedsDisplayInRect(new CGRect(0, 0, (nfloat)Frame.Width, (nfloat)Frame.Height));
			}
		}

		public MPXCalendar CurrentCaledar {
			get {
				return _currentCaledar;
			}

			set {
				_currentCaledar = value;
				SetNeedsDisplayInRect(new CGRect(0, 0, (nfloat)Frame.Width, (nfloat)Frame.Height));
			}
		}

		public Cell SelectedCell {
			get {
				return _selectedCell;
			}

			set {
				_selectedCell = value;
				SelectedCellChanged?.Invoke(SelectedCell);
				SetNeedsDisplayInRect(new CGRect(0, 0, (nfloat)Frame.Width, (nfloat)Frame.Height));
			}
		}

		public int WeekStartDay
		{
			get
			{
				return _weekStartDay;
			}
			set
			{
				_weekStartDay = value;
				SetNeedsDisplayInRect(new CoreGraphics.CGRect(0, 0, (nfloat)Frame.Width, (nfloat)Frame.Height));
			}
		}

		/// <summary>
		/// Strokes with the current stroke color and NSBezierPath.DefaultLineWidth, which callers
		/// set beforehand.
		/// </summary>
		public static void DrawLine(float x, float y, float x2, float y2)
		{
			PointF from = new PointF(x, y);
			PointF to = new PointF(x2, y2);
			NSBezierPath.StrokeLine(from, to);
		}

		/// <summary>
		/// Takes two opposite corners, not a width and height, and strokes the four edges between
		/// them.
		/// </summary>
		public static void DrawRect(float x, float y, float x2, float y2)
		{
			DrawLine(x, y, x, y2);
			DrawLine(x2, y, x2, y2);
			DrawLine(x, y2, x2, y2);
			DrawLine(x2, y, x, y);
		}

		public override void DrawRect(CGRect dirtyRect)
		{
			base.DrawRect(dirtyRect);
			NSColor.White.SetFill();
			NSGraphics.RectFill(dirtyRect);

			try
			{
				float w = (int)((nfloat)Frame.Width / 7);
				float h = (int)((nfloat)Frame.Height / 6);
				int maxDays = DateTime.DaysInMonth(CurrentMonthDateTime.Year, CurrentMonthDateTime.Month);
				var firstDate = new DateTime(CurrentMonthDateTime.Year, CurrentMonthDateTime.Month, 1);
				// Column that the 1st of the month falls in. For example, a month starting on
				// Wednesday with WeekStartDay 0 gives 3.
				int startDayIndex = ShiftedDayOfWeek(firstDate);

				for (int j = 0; j < 7; j++)
				{
					for (int i = 0; i < 6; i++)
					{
						float x = j * w;
						// Row i sits i+1 cell heights below the top edge, so row 0 is the top row.
						float y = (i + 1) * h;
						y = (float)((nfloat)Frame.Height - (nfloat)y);

						NSColor.White.SetFill();
						NSGraphics.RectFill(new CoreGraphics.CGRect(x, y, w, h));

						int dateInMonth = i * 7 + j;
						// Cell index minus the first day's column gives the date. With
						// startDayIndex 3, row 0 column 3 is day 1, columns 0 to 2 stay blank, and
						// so do cells past maxDays.
						int textDay = dateInMonth - startDayIndex + 1;

						if (textDay >= 1 && textDay <= maxDays && dateInMonth >= startDayIndex)
						{
							DateTime dateToDraw = new DateTime(CurrentMonthDateTime.Year, CurrentMonthDateTime.Month, textDay);
							bool changedCell = false;

							switch (CurrentCaledar.GetWorkingStatus(dateToDraw))
							{
							case (int)MPXCalendar.DAY_WORKING.DATE_WORKING:
								NSColor.FromDeviceRgba((nfloat)0.8784314f, (nfloat)1.0f, (nfloat)1.0f, (nfloat)1.0f).SetFill();
								NSGraphics.RectFill(new CoreGraphics.CGRect(x, y, w, h));
								changedCell = true;
								break;
							case (int)MPXCalendar.DAY_WORKING.DATE_NONWORKING:
								NSColor.LightGray.SetFill();
								NSGraphics.RectFill(new CoreGraphics.CGRect(x, y, w, h));
								break;
							case (int)MPXCalendar.DAY_WORKING.DATE_EXCEPTION_NON_WORK_DAY:
								NSColor.FromPatternImage(MacUtils.loadImageFromBundle("Images/ChangeWorkingTimeCalendar/ExceptionNonWorkingDayBackGround.PNG")).SetFill();
								NSGraphics.RectFill(new CoreGraphics.CGRect(x, y, w, h));
								changedCell = true;
								break;
							case (int)MPXCalendar.DAY_WORKING.DATE_EXCEPTION_WORKINGDAY:
								NSColor.FromDeviceRgba((nfloat)0.98039216f, (nfloat)0.98039216f, (nfloat)0.8235294f, (nfloat)1.0f).SetFill();
								NSGraphics.RectFill(new CoreGraphics.CGRect(x, y, w, h));
								changedCell = true;
								break;
							case (int)MPXCalendar.DAY_WORKING.DATE_WORKWEEK_NON_WORKING:
								NSColor.FromPatternImage(MacUtils.loadImageFromBundle("Images/ChangeWorkingTimeCalendar/backgroundWorkWeekNonWorking.png")).SetFill();
								NSGraphics.RectFill(new CoreGraphics.CGRect(x, y, w, h));
								changedCell = true;
								break;
							}

							NSTextFieldCell cell = new NSTextFieldCell(textDay.ToString())
							{
								BackgroundStyle = NSBackgroundStyle.Normal,
								Bezeled = false,
								Bordered = false,
								CellType = NSCellType.Text,
								LineBreakMode = NSLineBreakMode.Clipping,
								Alignment = NSTextAlignment.Center,
								UsesSingleLineMode = true,
								Editable = false,
								TextColor = NSColor.Black
							};
							if (changedCell)
								cell.Font = MacUtils.getFont(cell.Font.FontName, 11, true, false, false);

							cell.DrawWithFrame(new CoreGraphics.CGRect(x, y + 5, w, h), this);
							if (changedCell)
							{
								NSBezierPath.DefaultLineWidth = (nfloat)0.5;
								DrawLine(x + 5, y + 5, x + w - 5, y + 5);
							}
						}
					}
				}

				// Grid lines are drawn at 1.5 points. The lines at i*w stop at the left edge of
				// the last column, so the separate line at Frame.Width closes the right edge.
				NSColor.Black.Set();
				NSBezierPath.DefaultLineWidth = (nfloat)1.5;

				for (int i = 0; i < 7; i++)
				{
					DrawLine(0, i * h, (float)Frame.Width, i * h);

					DrawLine(i * w, 0, i * w, (float)Frame.Height);
				}
				DrawLine((float)Frame.Width, 0, (float)Frame.Width, (float)Frame.Height);
				NSBezierPath.DefaultLineWidth = (nfloat)4;


				if (SelectedCell == null)
				{
					// The initial selection is the day of CurrentMonthDateTime. For example,
					// startDayIndex 3 and Day 15 give index 17, which is row 2, column 3.
					var index = startDayIndex + CurrentMonthDateTime.Day - 1;
					var row = index / 7;
					var col = index - row * 7;
					float x = col * w;
					float x2 = w + x;

					float y = (float)((nfloat)Frame.Height - (nfloat)((row + 1) * h) - 1);
					float y2 = h + y - 1;

					DrawRect(x, y, x2, y2);
					// Setting the property here raises SelectedCellChanged and queues another
					// redraw, which then takes the else branch.
					SelectedCell = new Cell(col, row);
				}
				else
				{
					var index = SelectedCell.row * 7 + SelectedCell.col;
					var col = SelectedCell.col;
					var row = SelectedCell.row;

					// A selection left on a blank cell, for example after the month changes, moves
					// to the nearest real day. With startDayIndex 3 and 30 days, the last day is
					// index 32, which is row 4, column 4.
					if (index < startDayIndex)
					{
						// jump to 1st day
						row = startDayIndex / 7;
						col = startDayIndex - row * 7;
						SelectedCell = new Cell(col, row);
					}
					else if (index >= startDayIndex + maxDays)
					{
						// jump to last day
						row = (startDayIndex + maxDays - 1) / 7;
						col = startDayIndex + maxDays -1 - row * 7;
						SelectedCell = new Cell(col, row);
					}


					DrawRect(col * w, (float)((nfloat)Frame.Height - (nfloat)((row + 1) * h) - 1), col * w + w, (float)((nfloat)Frame.Height - (nfloat)((row + 1) * h) - 1) + h - 1);
				}
			} catch (Exception ex)
			{
				MainClass.ShowErrorAtDrawing(ex);
			}
		}

		/// <summary>
		/// Turns the click into a grid cell with y flipped so row 0 is the top row, and selects it
		/// only when that cell holds a day of the month.
		/// </summary>
		public override void MouseUp(NSEvent theEvent)
		{
			nfloat mouseX = theEvent.LocationInWindow.X - (nfloat)Frame.X;
			nfloat mouseY = Frame.Height - (theEvent.LocationInWindow.Y - (nfloat)Frame.Y - (nfloat)41);

			int col = (int)Math.Floor(mouseX / ((nfloat)Frame.Width / 7));
			int row = (int)Math.Floor(mouseY / ((nfloat)Frame.Height / 6));

			int maxDays = DateTime.DaysInMonth(CurrentMonthDateTime.Year, CurrentMonthDateTime.Month);
			var firstDate = new DateTime(CurrentMonthDateTime.Year, CurrentMonthDateTime.Month, 1);
			int startDayIndex = ShiftedDayOfWeek(firstDate);
			int dateInMonth = row * 7 + col;
			int textDay = dateInMonth - startDayIndex + 1;

			if (textDay >= 1 && textDay <= maxDays && dateInMonth >= startDayIndex)
			{
				SelectedCell = new Cell(col, row);
				SetNeedsDisplayInRect(new CoreGraphics.CGRect(0, 0, (nfloat)Frame.Width, (nfloat)Frame.Height));
			}
		}

		int ShiftedDayOfWeek(DateTime date)
		{
			// Shifts DayOfWeek so that WeekStartDay maps to column 0. With WeekStartDay 1, Monday
			// gives (1+6)%7 = 0 and Sunday gives 6.
			return ((int)date.DayOfWeek + (7 - WeekStartDay)) % 7;
		}

		/// <summary>
		/// Grid position of a day cell, with row 0 being the top row.
		/// </summary>
		public class Cell
		{
			public Cell(int _col, int _row)
			{
				col = _col;
				row = _row;
			}
			public int col;
			public int row;
		}
	}
}
