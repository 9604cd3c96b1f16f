using System.Linq;
using ValdeTra.Mpp;

namespace ValdeTra.src.support.CalendarView
{
    /// <summary>
    /// The Enhanced Calendar view every project offers beside the calendar view of the file.
    /// </summary>
    public static class EnhancedCalendarViewUtils
    {
        public const string EnhancedCalendarEnglishName = "Enhanced Calendar";

        /// <summary>
        /// Adds the view to the file unless it has it: a copy of the calendar view of the file or,
        /// failing that, of the global template.
        /// </summary>
        public static void AddEnhancedCalendarView(MPPFile file)
        {
            if (file.Views.Values.Any(v => v.EnglishName == EnhancedCalendarEnglishName))
                return;

            ViewData calendar = file.Views.Values.FirstOrDefault(v => v.ScreenType == ScreenTypes.CALENDAR)
                ?? file.Global?.Views.Values.FirstOrDefault(v => v.ScreenType == ScreenTypes.CALENDAR && v.EnglishName != EnhancedCalendarEnglishName);

            ViewData view;
            if (calendar == null)
            {
                view = new ViewData
                {
                    ScreenType = ScreenTypes.CALENDAR,
                    Layout = ViewData.LayoutType.SingleView
                };
            }
            else
            {
                view = (ViewData)calendar.Clone();
            }

            // Not a view of the file: the readers add it before they read the file's views, whose
            // IDs start at 1, so it takes no ID of theirs (-1, as the global template's views).
            view.ID = -1;
            view.EnglishName = EnhancedCalendarEnglishName;
            view.Name = file.Lang.ValueForKey("kView_EnhancedCalendar");
            view.ShowInMenu = true;

            file.addView(view);
        }
    }
}
