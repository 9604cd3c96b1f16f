/*
 * Draws a one-row header of weekday initials across seven columns, starting at WeekStartDay and
 * wrapping through the week. Day names come from the current culture, with an English fallback.
 * The column width formula and the DrawLine/DrawRect helpers are the ones CustomCalendarView uses.
 * Any exception thrown while drawing is passed to MainClass.ShowErrorAtDrawing.
 */
using System;

using AppKit;
using System.Globalization;

namespace Velvario.ProjectMac
{
	[Foundation.RegisterAttribute("CalendarHeader")]
	public class CalendarHeader : ClipToBoundsNSView
	{
		/// <summary>
		/// Seven abbreviated names, indexed like DayOfWeek with Sunday first. Drawing takes only
		/// the first character of each, so every entry must be non-empty.
		/// </summary>
		string[] abbreviateDayNames;
		int _weekStartDay;


		public CalendarHeader() {
			init();
		}

		public CalendarHeader(ObjCRuntime.NativeHandle handle) : base(handle) {
			init();
		}

		private void init() {
			if (AppDelegate.IsSonomaOrHigher) {
				ClipsToBounds = true;
			}
			_weekStartDay = 0;

			CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;

			abbreviateDayNames = culture.DateTimeFormat.AbbreviatedDayNames;
			// Falls back to English names when the culture gives fewer than seven, and again below
			// when any name is empty, because DrawRect reads character [0] of each name.
			if (abbreviateDayNames == null || abbreviateDayNames.Length < 7)
                abbreviateDayNames = new[] { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat" };
            bool count = false;
            foreach (var name in abbreviateDayNames)
            {
                if (String.IsNullOrEmpty(name))
                {
                    count = true;
                    break; 
                }
            }
            if(count)
                abbreviateDayNames = new[] { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat" };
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
				// Changing the start day shifts every column label, so the whole header is marked
				// for redraw.
				SetNeedsDisplayInRect(new CoreGraphics.CGRect(0, 0, (nfloat)Frame.Width, (nfloat)Frame.Height));
			}
		}

		public override void DrawRect(CoreGraphics.CGRect dirtyRect)
		{
			base.DrawRect(dirtyRect);
			NSColor.White.SetFill();
			NSGraphics.RectFill(dirtyRect);

			try
			{
				int day = WeekStartDay;
				// Column width is truncated to whole points, the same formula
				// CustomCalendarView.DrawRect uses for its grid.
				float w = (int)((nfloat)Frame.Width / 7);

				for (int j = 0; j < 7; j++)
				{
					float x = j * w;

					// day++ % 7 wraps the week. With WeekStartDay 1 the columns read Mon to Sat,
					// and the seventh column takes index 7 % 7 = 0, which is Sunday.
					NSTextFieldCell cell5 = new NSTextFieldCell(abbreviateDayNames[day++%7][0].ToString())
					{
						BackgroundStyle = NSBackgroundStyle.Normal,
						Bezeled = false,
						Bordered = false,
						CellType = NSCellType.Text,
						LineBreakMode = NSLineBreakMode.Clipping,
						Alignment = NSTextAlignment.Center,
						UsesSingleLineMode = true,
						Editable = false,
						TextColor = NSColor.DarkGray
					};
					cell5.DrawWithFrame(new CoreGraphics.CGRect(x, 2, w, (nfloat)Frame.Height), this);
				}

				NSColor.Black.Set();
				NSBezierPath.DefaultLineWidth = (nfloat)1.5;
				for (int i = 0; i < 7; i++)
				{
					CustomCalendarView.DrawLine(i * w, 0, i * w, (float)Frame.Height);
				}
				CustomCalendarView.DrawRect(0, 0, (float)Frame.Width, (float)Frame.Height);
			}
			catch (Exception ex) 
			{
				MainClass.ShowErrorAtDrawing(ex);
			}
		}
	}
}
