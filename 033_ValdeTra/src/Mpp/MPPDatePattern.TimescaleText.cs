/*
 * Builds the localized label texts of timescale tiers from a format ID and the date that begins a
 * tier unit. The constructor loads words from the language dictionary, each with an English
 * fallback, and reads the regional separator and day, month, year order from the current culture,
 * while day and month names come from Culture. GetTimescaleText first looks the ID up in
 * RelativeIDs, whose labels count units from the project start or finish through UnitIndex, and
 * otherwise cuts the date into names, numbers, quarter, half and third of month and picks a layout
 * by ID. NumericDate, MonthDay and Hour apply the stored order and separator to those pieces.
 */
using ValdeTra.Support.Collections;
using System;
using System.Globalization;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// The labels of the timescale tiers: one format ID per label, as the timescale dialog lists
    /// them (0 to 150, 35 being no label).
    /// </summary>
    public partial class MPPDatePattern
    {
        public ArrayList TimescaleSampleYears;
        public ArrayList TimescaleSampleHalfYears;
        public ArrayList TimescaleSampleQuarters;
        public ArrayList TimescaleSampleMonths;
        public ArrayList TimescaleSampleThirdsOfMonths;
        public ArrayList TimescaleSampleWeeks;
        public ArrayList TimescaleSampleDays;
        public ArrayList TimescaleSampleHours;
        public ArrayList TimescaleSampleMinutes;
        public bool IsTimescaleSamplesInitialized;

        /// <summary>Widest label of each format ID, measured once by GetIDSize.</summary>
        public Hashtable UnitSizes = new Hashtable();

        public String None;
        public String FromStart;
        public String FromEnd;
        public String DayOfYear;
        public CultureInfo Culture;

        /// <summary>
        /// Set once in the constructor from the regional pattern; NumericDate, MonthDay and format
        /// 86 depend on it.
        /// </summary>
        private MDYOrder mOrder;
        /// <summary>
        /// The regional separator found by GetDateSeparator, placed between numeric date parts.
        /// </summary>
        private String mSeparator;
        /// <summary>
        /// Indexed by (int)UnitsTypes, as is mAbbreviations, so a translated list must keep the
        /// same count and order, empty entry included, or the indexing fails.
        /// </summary>
        private String[] mWords;
        private String[] mAbbreviations;
        /// <summary>
        /// Indexed by quarter or half minus 1, so it needs four entries.
        /// </summary>
        private String[] mOrdinals;
        /// <summary>
        /// Indexed by the third of the month, 0 to 2, as is mThirdLetters.
        /// </summary>
        private String[] mThirds;
        private String[] mThirdLetters;
        private String mQtr;

        // Label IDs counting units from the project start or back from its finish: unit, then
        // word, letter and number forms from start, then the same from end.
        private static readonly int[,] RelativeIDs =
        {
            { (int)UnitsTypes.Minutes, 36, 82, 83, 37, 80, 81 },
            { (int)UnitsTypes.Hours, 38, 78, 79, 39, 76, 77 },
            { (int)UnitsTypes.Days, 40, 55, 56, 41, 53, 54 },
            { (int)UnitsTypes.Weeks, 42, 69, 70, 43, 67, 68 },
            { (int)UnitsTypes.Months, 44, 60, 61, 45, 58, 59 },
            { (int)UnitsTypes.Quarters, 46, 65, 66, 47, 63, 64 },
            { (int)UnitsTypes.HalfYears, 130, 131, 132, 133, 134, 135 },
            { (int)UnitsTypes.Years, 48, 73, 74, 49, 71, 72 },
        };

        public MPPDatePattern(Lang mLang)
        {
            // Day and month names use this culture, but the separator and order below come from
            // CultureInfo.CurrentCulture.
            Culture = mLang.ApplicationCulture ?? CultureInfo.CurrentCulture;
            None = Text(mLang, "kTimescaleLabel_None", "(None)");
            FromStart = Text(mLang, "kTimescaleLabel_FromStart", "(From Start)");
            FromEnd = Text(mLang, "kTimescaleLabel_FromEnd", "(From End)");
            DayOfYear = Text(mLang, "kTimescaleLabel_DayOfYear", "(Day of Year)");
            // Split(',') keeps empty items, which preserves the positions the unit indexing relies
            // on.
            mWords = Text(mLang, "kTimescaleLabel_Units", "Minute,Hour,Day,Week,,Month,Quarter,Half,Year").Split(',');
            mAbbreviations = Text(mLang, "kTimescaleLabel_UnitLetters", "M,H,D,W,,M,Q,H,Y").Split(',');
            mOrdinals = Text(mLang, "kTimescaleLabel_Ordinals", "1st,2nd,3rd,4th").Split(',');
            mThirds = Text(mLang, "kTimescaleLabel_Thirds", "Beginning,Middle,End").Split(',');
            mThirdLetters = Text(mLang, "kTimescaleLabel_ThirdLetters", "B,M,E").Split(',');
            mQtr = Text(mLang, "kTimescaleLabel_Qtr", "Qtr");

            DateTimeFormatInfo regional = CultureInfo.CurrentCulture.DateTimeFormat;
            mSeparator = GetDateSeparator(regional);
            // The short pattern is used when it shows a year; otherwise the long pattern is
            // searched for the same letters.
            String pattern = regional.ShortDatePattern.IndexOf('y') >= 0 ? regional.ShortDatePattern : regional.LongDatePattern;
            // Only the first occurrence of each letter counts. Example: "dd.MM.yyyy" gives d 0, M
            // 3, y 6, hence DMY; "yyyy-MM-dd" gives y 0, M 5, d 8, hence YMD.
            int d = pattern.IndexOf('d'), m = pattern.IndexOf('M'), y = pattern.IndexOf('y');
            // MDY stays when a letter is missing or the positions run month, day, year.
            mOrder = MDYOrder.MDY;
            if (d >= 0 && m >= 0 && y >= 0)
            {
                if (d < m && m < y) mOrder = MDYOrder.DMY;
                else if (d < y && y < m) mOrder = MDYOrder.DYM;
                else if (m < y && y < d) mOrder = MDYOrder.MYD;
                else if (y < m && m < d) mOrder = MDYOrder.YMD;
                else if (y < d && d < m) mOrder = MDYOrder.YDM;
            }
        }

        private static String Text(Lang mLang, String mKey, String mDefault)
        {
            String value;
            // A key missing from HPVDictionary falls back to the built-in English text.
            return mLang.HPVDictionary.TryGetValue(mKey, out value) ? value : mDefault;
        }

        /// <summary>
        /// The separator between the first two fields of the short date pattern, for example "."
        /// for "dd.MM.yyyy"; the format's own DateSeparator when the pattern has none.
        /// </summary>
        public static String GetDateSeparator(DateTimeFormatInfo mFormat)
        {
            String pattern = mFormat.ShortDatePattern;
            // Skips any leading non-field characters, then the first field's letters; j then runs
            // to the next field letter. Example "M/d/yyyy": i stops at 1 and j at 2, giving "/";
            // in "d MMMM yyyy" the text between is a space, trimmed to nothing, so DateSeparator
            // is returned.
            int i = 0;
            while (i < pattern.Length && "dMy".IndexOf(pattern[i]) < 0) i++;
            while (i < pattern.Length && "dMy".IndexOf(pattern[i]) >= 0) i++;
            int j = i;
            while (j < pattern.Length && "dMy".IndexOf(pattern[j]) < 0) j++;
            String separator = pattern.Substring(i, j - i).Trim();
            return separator.Length > 0 ? separator : mFormat.DateSeparator;
        }

        /// <summary>
        /// The label of format ID for the tier unit starting at mDate. The relative formats count
        /// units from mStart (1, 2 ... and -1, -2 ... before it) or back from mFinish (1 for the unit
        /// that ends the project, -1, -2 ... after it); there is no unit 0.
        /// </summary>
        public String GetTimescaleText(int ID, DateTime mDate, DateTime mStart, DateTime mFinish)
        {
            // Relative IDs are tested first; a match returns here and never reaches the calendar
            // switch below.
            for (int i = 0; i < RelativeIDs.GetLength(0); i++)
            {
                for (int j = 1; j < 7; j++)
                {
                    if (RelativeIDs[i, j] != ID) continue;
                    // Column 0 of the row is the unit; columns 1 to 3 count from the start and 4
                    // to 6 back from the finish.
                    UnitsTypes unit = (UnitsTypes)RelativeIDs[i, 0];
                    long count;
                    if (j < 4)
                    {
                        // Week boundaries for this count are taken at mDate's own weekday.
                        count = UnitIndex(mDate, unit, mDate.DayOfWeek) - UnitIndex(mStart, unit, mDate.DayOfWeek);
                        // Zero and above shift up by one so the start's own unit is 1. Example in
                        // days: start on the 1st and mDate the 3rd give 2 + 1 = 3; mDate the day
                        // before the start gives -1.
                        count = count >= 0 ? count + 1 : count;
                    }
                    else
                    {
                        // One tick before the finish, so a finish exactly on a unit boundary, such
                        // as midnight, makes the unit before it the last one.
                        DateTime last = mFinish.Ticks > 0 ? mFinish.AddTicks(-1) : mFinish;
                        count = UnitIndex(last, unit, mDate.DayOfWeek) - UnitIndex(mDate, unit, mDate.DayOfWeek) + 1;
                        // Example in days with the finish at midnight starting the 10th: last
                        // falls on the 9th, so mDate the 9th gives 1, and the 10th gives 0,
                        // shifted to -1.
                        count = count > 0 ? count : count - 1;
                    }
                    // (j - 1) % 3 picks the form: 0 for word and count, 1 for letter and count, 2
                    // for the bare number.
                    switch ((j - 1) % 3)
                    {
                        case 0: return mWords[(int)unit] + " " + count;
                        case 1: return mAbbreviations[(int)unit] + count;
                        default: return count.ToString();
                    }
                }
            }

            // Every piece is built before the switch, whichever one the ID needs.
            DateTimeFormatInfo f = DateTimeFormatInfo.GetInstance(Culture);
            String day = mDate.Day.ToString();
            String ddd = f.GetAbbreviatedDayName(mDate.DayOfWeek);
            String ddi = f.GetShortestDayName(mDate.DayOfWeek);
            // First letter of the full day name; m below does the same with the month name.
            String di = f.GetDayName(mDate.DayOfWeek).Substring(0, 1);
            String mmm = f.GetAbbreviatedMonthName(mDate.Month);
            String mmmm = f.GetMonthName(mDate.Month);
            String m = mmmm.Substring(0, 1);
            String yy = mDate.ToString("yy", Culture);
            // An apostrophe before the two-digit year.
            String yyy = "'" + yy;
            String yyyy = mDate.ToString("yyyy", Culture);
            // Months 1 to 3 give quarter 1 and 10 to 12 quarter 4; halves split after month 6.
            int quarter = (mDate.Month - 1) / 3 + 1;
            int half = (mDate.Month - 1) / 6 + 1;
            // Days 1 to 10 give 0, 11 to 20 give 1, and 21 to the month's end 2, since Min caps
            // day 31's value of 3; thirdDay is then 1, 11 or 21.
            int third = Math.Min((mDate.Day - 1) / 10, 2);
            String thirdDay = (1 + 10 * third).ToString();
            String thirdLetter = mThirdLetters[third];

            // IDs without a case, such as 35, return the empty string.
            switch (ID)
            {
                // years
                case 0: return yyyy;
                case 1: return yyy;
                case 75: return yy;
                // half years
                case 123: return mOrdinals[half - 1] + " " + mWords[(int)UnitsTypes.HalfYears];
                case 124: return mWords[(int)UnitsTypes.HalfYears] + " " + half + ", " + yyyy;
                case 125: return mWords[(int)UnitsTypes.HalfYears] + " " + half;
                case 126: return mAbbreviations[(int)UnitsTypes.HalfYears] + half + " " + yyy;
                case 127: return mAbbreviations[(int)UnitsTypes.HalfYears] + half;
                case 128: return half.ToString();
                case 129: return half + mAbbreviations[(int)UnitsTypes.HalfYears] + yy;
                // quarters
                case 2: return mOrdinals[quarter - 1] + " " + mWords[(int)UnitsTypes.Quarters];
                case 3: return mQtr + " " + quarter + ", " + yyyy;
                case 4: return mAbbreviations[(int)UnitsTypes.Quarters] + quarter + " " + yyy;
                case 5: return mQtr + " " + quarter;
                case 6: return mAbbreviations[(int)UnitsTypes.Quarters] + quarter;
                case 62: return quarter.ToString();
                case 51: return quarter + mAbbreviations[(int)UnitsTypes.Quarters] + yy;
                // months
                case 7: return mDate.ToString(f.YearMonthPattern, Culture);
                case 8: return mmm + " " + yyy;
                case 9: return mmmm;
                case 10: return mmm;
                case 11: return m;
                case 57: return mDate.Month.ToString();
                case 85: return mDate.Month + " " + yyy;
                case 86: return mOrder >= MDYOrder.YMD ? yy + mSeparator + mDate.Month : mDate.Month + mSeparator + yy;
                // thirds of months
                case 136: return thirdDay;
                case 137: return thirdLetter;
                case 138: return mThirds[third];
                case 139: return NumericDate(mDate, thirdDay, false);
                case 140: return NumericDate(mDate, thirdLetter, false);
                case 141: return mmmm + " " + mThirds[third];
                case 142: return MonthDay(mmm, thirdDay);
                case 143: return MonthDay(mmm, thirdLetter);
                case 144: return MonthDay(mmmm, thirdDay);
                case 145: return NumericDate(mDate, thirdDay, true);
                case 146: return NumericDate(mDate, thirdLetter, true);
                case 147: return MonthDay(mmm, thirdDay) + ", " + yyy;
                case 148: return MonthDay(mmm, thirdLetter) + ", " + yyy;
                case 149: return MonthDay(mmmm, thirdDay) + ", " + yyyy;
                case 150: return mmmm + " " + mThirds[third] + ", " + yyyy;
                // weeks
                case 12: return MonthDay(mmmm, day) + ", " + yyyy;
                case 13: return MonthDay(mmm, day) + ", " + yyy;
                case 14: return MonthDay(mmmm, day);
                case 15: return MonthDay(mmm, day);
                case 16: return NumericDate(mDate, day, true);
                case 17: return NumericDate(mDate, day, false);
                case 87: return day;
                case 88: return ddd + " " + day;
                case 89: return MonthDay(m, day);
                case 90: return ddd + " " + NumericDate(mDate, day, false);
                case 91: return ddi + " " + NumericDate(mDate, day, false);
                case 92: return di + " " + NumericDate(mDate, day, false);
                case 93: return ddd + " " + MonthDay(mmm, day);
                case 94: return ddi + " " + MonthDay(mmm, day);
                case 95: return di + " " + MonthDay(mmm, day);
                case 96: return ddd + " " + MonthDay(mmmm, day);
                case 97: return ddd + " " + MonthDay(m, day);
                case 98: return ddi + " " + MonthDay(m, day);
                case 99: return di + " " + MonthDay(m, day);
                case 100: return ddd + " " + NumericDate(mDate, day, true);
                case 101: return ddd + " " + MonthDay(mmm, day) + ", " + yyy;
                case 102: return ddd + " " + MonthDay(mmmm, day) + ", " + yyy;
                case 50: return WeekOfYear(mDate, f).ToString();
                case 103: return ddd + " " + WeekOfYear(mDate, f);
                // The weekday number counts from the culture's first day of the week. Example:
                // first day Monday and mDate a Wednesday give (3 - 1 + 7) % 7 + 1 = 3, followed by
                // the week of year.
                case 104: return (((int)mDate.DayOfWeek - (int)f.FirstDayOfWeek + 7) % 7 + 1) + " " + WeekOfYear(mDate, f);
                // days
                case 18: return f.GetDayName(mDate.DayOfWeek);
                case 19: return ddd;
                case 20: return di;
                case 119: return ddi;
                case 21: return day;
                case 22: return ddd + " " + MonthDay(mmm, day) + ", " + yyy;
                case 23: return ddd + " " + MonthDay(mmm, day);
                case 24: return MonthDay(mmm, day) + ", " + yyy;
                case 25: return MonthDay(mmm, day);
                case 26: return NumericDate(mDate, day, true);
                case 27: return NumericDate(mDate, day, false);
                case 52: return ddd + " " + NumericDate(mDate, day, true);
                case 105: return ddd + " " + day;
                case 106: return ddi + " " + day;
                case 107: return di + " " + day;
                case 108: return ddd + " " + NumericDate(mDate, day, false);
                case 109: return ddi + " " + NumericDate(mDate, day, false);
                case 110: return di + " " + NumericDate(mDate, day, false);
                case 111: return ddd + " " + MonthDay(mmmm, day);
                case 112: return ddd + " " + MonthDay(m, day);
                case 113: return ddi + " " + MonthDay(m, day);
                case 114: return di + " " + MonthDay(m, day);
                case 115: return MonthDay(m, day);
                case 121: return di + day;
                case 116: return mDate.DayOfYear + " " + yyy;
                case 117: return mDate.DayOfYear + " " + yyyy;
                case 118: return mDate.DayOfYear.ToString();
                // hours
                case 28: return ddd + " " + MonthDay(mmm, day) + ", " + Hour(mDate, f, true);
                case 29: return MonthDay(mmm, day) + ", " + Hour(mDate, f, true);
                case 30: return mDate.ToString(f.ShortTimePattern, Culture);
                case 31: return Hour(mDate, f, true);
                case 32: return Hour(mDate, f, false);
                case 120: return NumericDate(mDate, day, false) + " " + Hour(mDate, f, true);
                // minutes
                case 33: return mDate.ToString(f.ShortTimePattern, Culture);
                case 34: return mDate.Minute.ToString();
            }
            return "";
        }

        /// <summary>
        /// Month, day and, with mYear, two-digit year in the regional order, the day part being
        /// given (a day number, or a thirds-of-month letter).
        /// </summary>
        private String NumericDate(DateTime mDate, String mDay, bool mYear)
        {
            // y is the two-digit year in Culture.
            String s = mSeparator, mo = mDate.Month.ToString(), y = mDate.ToString("yy", Culture);
            switch (mOrder)
            {
                // Without a year, year-first and year-middle orders keep only their day and month
                // order, e.g. YMD prints month then day and DYM day then month.
                case MDYOrder.DMY: return mYear ? mDay + s + mo + s + y : mDay + s + mo;
                case MDYOrder.DYM: return mYear ? mDay + s + y + s + mo : mDay + s + mo;
                case MDYOrder.MYD: return mYear ? mo + s + y + s + mDay : mo + s + mDay;
                case MDYOrder.YMD: return mYear ? y + s + mo + s + mDay : mo + s + mDay;
                case MDYOrder.YDM: return mYear ? y + s + mDay + s + mo : mDay + s + mo;
                default: return mYear ? mo + s + mDay + s + y : mo + s + mDay;
            }
        }

        private String MonthDay(String mMonth, String mDay)
        {
            // Day comes first for DMY, DYM and YDM; all other orders put the month first, with a
            // space between.
            return mOrder == MDYOrder.DMY || mOrder == MDYOrder.DYM || mOrder == MDYOrder.YDM ? mDay + " " + mMonth : mMonth + " " + mDay;
        }

        /// <summary>
        /// The hour as the short time pattern shows it, without the minutes: "8 AM" (or "8") in a
        /// 12-hour culture, "08" in a 24-hour one.
        /// </summary>
        private String Hour(DateTime mDate, DateTimeFormatInfo f, bool mDesignator)
        {
            String pattern = f.ShortTimePattern;
            // Removes "mm" with the character before it, normally the separator: "h:mm tt" becomes
            // "h tt" and "HH:mm" becomes "HH". A pattern starting with "mm" is left as is.
            int i = pattern.IndexOf("mm");
            if (i > 0) pattern = pattern.Remove(i - 1, 3);
            // Without the designator "h tt" reduces to "h"; a single letter gets "%" so ToString
            // reads it as a custom specifier rather than a standard format.
            if (!mDesignator) pattern = pattern.Replace("tt", "");
            pattern = pattern.Trim();
            return mDate.ToString(pattern.Length == 1 ? "%" + pattern : pattern, Culture);
        }

        private static int WeekOfYear(DateTime mDate, DateTimeFormatInfo f)
        {
            // Uses the culture's calendar, week rule and first day, so the number for one date can
            // differ between cultures.
            return f.Calendar.GetWeekOfYear(mDate, f.CalendarWeekRule, f.FirstDayOfWeek);
        }

        /// <summary>
        /// A running number of the unit holding mDate; weeks begin on mWeekStart.
        /// </summary>
        private static long UnitIndex(DateTime mDate, UnitsTypes mUnit, DayOfWeek mWeekStart)
        {
            // Months counted from year 0, so months, quarters, halves and thirds are running
            // counts across years.
            long months = mDate.Year * 12L + mDate.Month - 1;
            // Tick-based units divide the ticks; the week case adds 1 to the day number so it
            // matches DayOfWeek, Monday being 1, then steps up at each mWeekStart: with Monday as
            // start, days 0 to 6 give 1 and day 7 gives 2.
            switch (mUnit)
            {
                case UnitsTypes.Minutes: return mDate.Ticks / TimeSpan.TicksPerMinute;
                case UnitsTypes.Hours: return mDate.Ticks / TimeSpan.TicksPerHour;
                case UnitsTypes.Days: return mDate.Ticks / TimeSpan.TicksPerDay;
                // Day 0 of the ticks is a Monday.
                case UnitsTypes.Weeks: return (mDate.Ticks / TimeSpan.TicksPerDay + 1 - (int)mWeekStart + 7) / 7;
                // Three thirds per month, split at the same days 10 and 20 as the labels.
                case UnitsTypes.ThirdsOfMonths: return months * 3 + Math.Min((mDate.Day - 1) / 10, 2);
                case UnitsTypes.Months: return months;
                case UnitsTypes.Quarters: return months / 3;
                case UnitsTypes.HalfYears: return months / 6;
                // Years, and any unit not listed, use the calendar year.
                default: return mDate.Year;
            }
        }
    }
}
