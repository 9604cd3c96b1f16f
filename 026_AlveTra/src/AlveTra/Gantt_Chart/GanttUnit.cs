/*
 * Converts between calendar dates and the time-scale units of a Gantt chart (minutes through
 * years, plus ten-day thirds of a month) and builds the pixel sizes and header labels for them.
 * AddUnit steps a date by whole units; SetStart and SetStartCount floor a date to the start of the
 * unit or group of units that holds it; SetFinish and SetFinishCount return the start of the
 * following unit or group. UnitsDif and UnitsDifCount count whole units between two dates.
 * GetUnitSize and GetStep turn a timescale's unit size and zoom into a width per day. The Get*Text
 * methods format labels from the shared date-order options, and Compare ranks two unit spans.
 */
using ValdeTra.Mpp;
using System;

namespace AlveTra.Gantt_Chart
{
    public class GanttUnit
    {
        /// <summary>
        /// Moves mDate by count units; count may be negative. Weeks become 7 days each, quarters 3
        /// months and half years 6 months. A unit value not matched by any case returns mDate
        /// unchanged.
        /// </summary>
        public static DateTime AddUnit(DateTime mDate, UnitsTypes mUnitType, int count)
        {
            DateTime result = mDate;

            switch (mUnitType)
            {
                case UnitsTypes.Minutes:
                    result = mDate.AddMinutes(count);
                    break;

                case UnitsTypes.Hours:
                    result = mDate.AddHours(count);
                    break;

                case UnitsTypes.Days:
                    result = mDate.AddDays(count);
                    break;

                case UnitsTypes.Weeks:
                    result = mDate.AddDays(count * 7);
                    break;

                // Part_Months counts in ten-day steps, three to a month: count / 3 whole months
                // are added first, then the leftover thirds shift the day by 10 each, wrapping
                // into the next or previous month past day 30. Example: 25 Mar with count 1 gives
                // 0 months, MonthPartDay 35, so 25 Apr and day 5, then 25 Apr + (5 - 25) days = 5
                // Apr.
                case UnitsTypes.Part_Months:
                    result = mDate.AddMonths(count / 3);

                    int MonthPartDay = mDate.Day + 10 * (count % 3);
                    // C# division and remainder truncate toward zero, so a negative count gives a
                    // negative remainder. Example: 5 Mar with count -1 gives MonthPartDay -5, so 5
                    // Feb and day 25, then 5 Feb + 20 days = 25 Feb.
                    if (MonthPartDay < 0)
                    {
                        result = result.AddMonths(-1);
                        MonthPartDay += 30;
                    }
                    else if (MonthPartDay > 30)
                    {
                        result = result.AddMonths(1);
                        MonthPartDay -= 30;
                    }
                    result = result.AddDays(MonthPartDay - mDate.Day);
                    break;

                case UnitsTypes.Months:
                    result = mDate.AddMonths(count);
                    break;

                case UnitsTypes.Quarters:
                    result = mDate.AddMonths(count * 3);
                    break;

                case UnitsTypes.Half_Years:
                    result = mDate.AddMonths(count * 6);
                    break;

                case UnitsTypes.Years:
                    result = mDate.AddYears(count);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Calls the full overload with a year start month of 1.
        /// </summary>
        public static DateTime SetStart(DateTime mDate, UnitsTypes mUnitType, int mWeekStartDay)
        {
            return SetStart(mDate, mUnitType, 1, mWeekStartDay);
        }

        /// <summary>
        /// Floors mDate to the first instant of the unit that holds it, clearing the smaller
        /// fields. mWeekStartDay is compared with DayOfWeek, so Sunday is 0.
        /// </summary>
        public static DateTime SetStart(DateTime mDate, UnitsTypes mUnitType, int mYearStartMonth, int mWeekStartDay)
        {
            DateTime result = mDate;

            switch (mUnitType)
            {
                case UnitsTypes.Minutes:
                    result = new DateTime(mDate.Year, mDate.Month, mDate.Day, mDate.Hour, mDate.Minute, 0);
                    break;

                case UnitsTypes.Hours:
                    result = new DateTime(mDate.Year, mDate.Month, mDate.Day, mDate.Hour, 0, 0);
                    break;

                case UnitsTypes.Days:
                    result = new DateTime(mDate.Year, mDate.Month, mDate.Day, 0, 0, 0);
                    break;

                case UnitsTypes.Weeks:
                    // For a week start day from 0 to 6 the offset lies from -6 to 0, moving back
                    // to the latest week start on or before the date. Example: Wednesday (3) with
                    // Monday (1) as start gives (1 - 3 - 7) % 7 = -2. The time of day is kept in
                    // this case.
                    result = mDate.AddDays((mWeekStartDay - (int)result.DayOfWeek - 7) % 7);
                    break;

                case UnitsTypes.Part_Months:
                    // Day 31 is treated as 30 so it lands in the third part instead of a fourth.
                    // Days 1-10 give 1, 11-20 give 11, 21-30 give 21; for example day 17 gives (16
                    // / 10) * 10 + 1 = 11.
                    int SetDay = mDate.Day < 31 ? mDate.Day : 30;
                    result = new DateTime(mDate.Year, mDate.Month, ((SetDay - 1) /  10) * 10 + 1, 0, 0, 0);
                    break;

                case UnitsTypes.Months:
                    result = new DateTime(mDate.Year, mDate.Month, 1, 0, 0, 0);
                    break;

                case UnitsTypes.Quarters:
                    // Example: May (5) gives (4 / 3) * 3 + 1 = 4, so 1 Apr.
                    result = new DateTime(mDate.Year, ((mDate.Month - 1) / 3) * 3 + 1, 1, 0, 0, 0);
                    break;

                case UnitsTypes.Half_Years:
                    result = new DateTime(mDate.Year, ((mDate.Month - 1) / 6) * 6 + 1, 1, 0, 0, 0);
                    break;

                case UnitsTypes.Years:
                    result = new DateTime(mDate.Year, 1, 1, 0, 0, 0);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Like SetStart, but floors to a boundary that is a whole multiple of mCount units, so
        /// grouped header cells (for example 15-minute or 6-hour blocks) line up. The cases that
        /// divide by mCount throw when it is 0; Weeks, Part_Months and Years ignore mCount and do
        /// not check it.
        /// </summary>
        public static DateTime SetStartCount(DateTime mDate, UnitsTypes mUnitType, int mYearStartMonth, int mWeekStartDay, int mCount)
        {
            DateTime result = mDate;

            int value;
            int year;
            int ss;
            int part;

            switch (mUnitType)
            {
                case UnitsTypes.Minutes:
                    if (mCount == 0)
                        throw new Exception("GanttUnit.SetStartCount: mCount is 0. Avoided divide by 0.");

                    // Example: minute 47 with mCount 15 gives (47 / 15) * 15 = 45.
                    result = new DateTime(mDate.Year, mDate.Month, mDate.Day, mDate.Hour, (mDate.Minute / mCount) * mCount, 0);
                    break;

                case UnitsTypes.Hours:
                    if (mCount == 0)
                        throw new Exception("GanttUnit.SetStartCount: mCount is 0. Avoided divide by 0.");

                    result = new DateTime(mDate.Year, mDate.Month, mDate.Day, (mDate.Hour / mCount) * mCount, 0, 0);
                    break;

                case UnitsTypes.Days:
                    if (mCount == 0)
                        throw new Exception("GanttUnit.SetStartCount: mCount is 0. Avoided divide by 0.");

                    // Days are grouped from the start of the week: first the week start is found
                    // as in SetStart, then the whole days since it are rounded down to a multiple
                    // of mCount. Example: a Friday with Monday as start and mCount 2 gives ss 4, 4
                    // / 2 * 2 = 4, so that Friday at midnight.
                    result = mDate.AddDays((mWeekStartDay - (int)result.DayOfWeek - 7) % 7);
                    // Both dates still share the same time of day here, so the difference is a
                    // whole number of days from 0 to 6.
                    ss = mDate.Subtract(result).Days;
                    result = result.AddDays((ss / mCount) * mCount);
                    result = new DateTime(result.Year, result.Month, result.Day, 0, 0, 0);
                    break;

                case UnitsTypes.Weeks:
                    // Same week start as SetStart, but with the time of day cleared.
                    result = mDate.AddDays((mWeekStartDay - (int)result.DayOfWeek - 7) % 7);
                    result = new DateTime(result.Year, result.Month, result.Day);
                    break;

                case UnitsTypes.Part_Months:
                    int SetDay = mDate.Day < 31 ? mDate.Day : 30;
                    result = new DateTime(mDate.Year, mDate.Month, ((SetDay - 1) / 10) * 10 + 1, 0, 0, 0);
                    break;

                case UnitsTypes.Months:
                    if (mCount == 0)
                        throw new Exception("GanttUnit.SetStartCount: mCount is 0. Avoided divide by 0.");

                    // Groups are counted from January. Example: August (8) with mCount 3 gives (7
                    // / 3) * 3 + 1 = 7, so 1 Jul.
                    value = ((mDate.Month - 1) / mCount) * mCount + 1;
                    result = new DateTime(mDate.Year, 1, 1, 0, 0, 0);
                    result = result.AddMonths(value - 1);
                    break;

                case UnitsTypes.Quarters:
                    if (mCount == 0)
                        throw new Exception("GanttUnit.SetStartCount: mCount is 0. Avoided divide by 0.");

                    // Quarters are numbered 0 to 3, rounded down to a multiple of mCount, then
                    // turned back into a starting month. Example: November with mCount 2 gives
                    // part 3, (3 / 2) * 2 = 2, value 7, so 1 Jul.
                    part = (mDate.Month - 1) / 3;
                    value = ((part / mCount) * mCount) * 3 + 1;
                    result = new DateTime(mDate.Year, 1, 1, 0, 0, 0);
                    result = result.AddMonths(value - 1);
                    break;

                case UnitsTypes.Half_Years:
                    if (mCount == 0)
                        throw new Exception("GanttUnit.SetStartCount: mCount is 0. Avoided divide by 0.");

                    // Example: August with mCount 2 gives part 1, (1 / 2) * 2 = 0, value 1, so 1
                    // Jan.
                    part = (mDate.Month - 1) / 6;
                    value = ((part / mCount) * mCount) * 6 + 1;
                    result = new DateTime(mDate.Year, 1, 1, 0, 0, 0);
                    result = result.AddMonths(value - 1);
                    break;

                case UnitsTypes.Years:
                    result = new DateTime(mDate.Year, 1, 1, 0, 0, 0);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Calls the full overload with a year start month of 1.
        /// </summary>
        public static DateTime SetFinish(DateTime mDate, UnitsTypes mUnitType, int mWeekStartDay)
        {
            return SetFinish(mDate, mUnitType, 1, mWeekStartDay);
        }

        /// <summary>
        /// Returns the start of the unit after the one holding mDate, an exclusive end, so a date
        /// already on a unit start still moves forward one whole unit.
        /// </summary>
        public static DateTime SetFinish(DateTime mDate, UnitsTypes mUnitType, int mYearStartMonth, int mWeekStartDay)
        {
            DateTime result = mDate;

            switch (mUnitType)
            {
                case UnitsTypes.Minutes:
                    result = new DateTime(mDate.Year, mDate.Month, mDate.Day, mDate.Hour, mDate.Minute, 0);
                    result = result.AddMinutes(1);
                    break;

                case UnitsTypes.Hours:
                    result = new DateTime(mDate.Year, mDate.Month, mDate.Day, mDate.Hour, 0, 0);
                    result = result.AddHours(1);
                    break;

                case UnitsTypes.Days:
                    result = new DateTime(mDate.Year, mDate.Month, mDate.Day, 0, 0, 0);
                    result = result.AddDays(1);
                    break;

                case UnitsTypes.Weeks:
                    result = new DateTime(mDate.Year, mDate.Month, mDate.Day, 0, 0, 0);
                    // Adding 7 makes the offset 1 to 7, so the result is the next week start
                    // strictly after the date. Example: Wednesday with Monday as start gives -2 +
                    // 7 = 5 days; a Monday gives 0 + 7, the following Monday.
                    result = result.AddDays((mWeekStartDay - (int)result.DayOfWeek - 7) % 7 + 7);
                    break;

                case UnitsTypes.Part_Months:
                    int SetDay = mDate.Day < 31 ? mDate.Day : 30;
                    result = new DateTime(mDate.Year, mDate.Month, ((SetDay - 1) / 10) * 10 + 1, 0, 0, 0);
                    // Floors to the part start, then steps one part through AddUnit. Example: 25
                    // Mar floors to 21 Mar; AddUnit gives day 31, so 21 Apr and day 1, then 1 Apr.
                    result = AddUnit(result, UnitsTypes.Part_Months, 1);
                    break;

                case UnitsTypes.Months:
                    result = new DateTime(mDate.Year, mDate.Month, 1, 0, 0, 0);
                    result = result.AddMonths(1);
                    break;

                case UnitsTypes.Quarters:
                    result = new DateTime(mDate.Year, 1, 1, 0, 0, 0);
                    // Yields the month after the quarter. Example:
                    // February gives 1 Jan + 3 months = 1 Apr. This matches Months and Years,
                    // which return the next start.
                    result = result.AddMonths(((mDate.Month - 1) / 3 + 1) * 3);
                    break;

                case UnitsTypes.Half_Years:
                    result = new DateTime(mDate.Year, 1, 1, 0, 0, 0);
                    // Example: August gives (7 / 6 + 1) * 6 = 12 months after 1 Jan, so 1 Jan of
                    // the next year.
                    result = result.AddMonths(((mDate.Month - 1) / 6 + 1) * 6);
                    break;

                case UnitsTypes.Years:
                    result = new DateTime(mDate.Year + 1, 1, 1, 0, 0, 0);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Extends the SetFinish end so that the span from mStart covers a whole number of mCount
        /// units. Example: Months, mStart 1 Jan, mDate 15 May, mCount 3: the end is 1 Jun, cDif 5,
        /// 5 % 3 = 2, so 1 month is added, giving 1 Jul, 6 months from mStart.
        /// </summary>
        public static DateTime SetFinishCount(DateTime mStart, DateTime mDate, UnitsTypes mUnitType, int mYearStartMonth, int mWeekStartDay, int mCount)
        {
            DateTime result = SetFinish(mDate, mUnitType, mYearStartMonth, mWeekStartDay);
            int cDif = UnitsDif(mStart, result, mUnitType);
            // An mCount of 0 makes the integer remainder throw DivideByZeroException.
            if ((cDif % mCount) != 0)
                result = AddUnit(result, mUnitType, mCount - cDif % mCount);
            return result;
        }

        /// <summary>
        /// Returns the signed number of whole units from mStart to mFinish. Time-based units
        /// truncate the TimeSpan; calendar units compare year, month and day fields, ignoring
        /// smaller fields.
        /// </summary>
        public static int UnitsDif(DateTime mStart, DateTime mFinish, UnitsTypes mUnitType)
        {
            int result = 0;
            TimeSpan ts;    
            int sign = 1;

            // Dates are swapped so the field arithmetic runs on an ordered pair; sign restores the
            // direction, so reversed arguments give the negated count.
            if (mStart.Ticks > mFinish.Ticks)
            {
                DateTime tmp = mFinish;
                mFinish = mStart;
                mStart = tmp;
                sign = -1;
            }

            switch (mUnitType)
            {
                case UnitsTypes.Minutes:
                    ts = mFinish.Subtract(mStart);
                    result = (int)ts.TotalMinutes;
                    break;

                case UnitsTypes.Hours:
                    ts = mFinish.Subtract(mStart);
                    result = (int)ts.TotalHours;
                    break;

                case UnitsTypes.Days:
                    ts = mFinish.Subtract(mStart);
                    result = (int)ts.TotalDays;
                    break;

                case UnitsTypes.Weeks:
                    ts = mFinish.Subtract(mStart);
                    // The cast to int happens before the division, so whole days are divided by 7
                    // and truncated.
                    result = (int)ts.TotalDays / 7;
                    break;

                case UnitsTypes.Part_Months:
                    // A year counts 36 parts and a month 3, plus the day difference in tens.
                    // Example: 5 Jan to 25 Feb gives 0 + 3 + 20 / 10 = 5.
                    result = (mFinish.Year - mStart.Year) * 12 * 3 + (mFinish.Month - mStart.Month) * 3 + (mFinish.Day - mStart.Day) / 10;
                    break;

                case UnitsTypes.Months:
                    // Only fields are compared, so 31 Jan to 1 Feb counts as 1 month.
                    result = (mFinish.Year - mStart.Year) * 12 + mFinish.Month - mStart.Month;
                    break;

                case UnitsTypes.Quarters:
                    // Example: Nov 2023 to Feb 2024 gives 4 + (2 - 11) / 3 = 4 - 3 = 1.
                    result = (mFinish.Year - mStart.Year) * 4 + (mFinish.Month - mStart.Month) / 3;
                    break;

                case UnitsTypes.Half_Years:
                    result = (mFinish.Year - mStart.Year) * 2 + (mFinish.Month - mStart.Month) / 6;
                    break;

                case UnitsTypes.Years:
                    result = (mFinish.Year - mStart.Year);
                    break;
            }

            return result * sign;
        }

        /// <summary>
        /// Counts whole groups of mCount units, truncated toward zero. Example: 7 months with
        /// mCount 3 gives 2; -7 months gives -2.
        /// </summary>
        public static int UnitsDifCount(DateTime mStart, DateTime mFinish, UnitsTypes mUnitType, int mCount)
        {
            if (mCount == 0)
                throw new Exception("GanttUnit.UnitsDifCount: mCount is 0. Avoided divide by 0.");

            int value = UnitsDif(mStart, mFinish, mUnitType) / mCount;
            return value;
        }

        /// <summary>
        /// Always takes the unit size from the date pattern.
        /// </summary>
        public static float GetUnitSize(Timescale mTimescale, MPPDatePattern mDatePattern, int xZoom)
        {
            return GetUnitSize(mTimescale, mDatePattern, xZoom, false, 0);
        }

        /// <summary>
        /// Returns the drawn width of one unit: the base size, taken from mUnitSize or from
        /// mDatePattern.GetSize when mUseSpecifiedUnitSize is false, scaled by mTimescale.Size and
        /// xZoom, each read as a percentage.
        /// </summary>
        public static float GetUnitSize(Timescale mTimescale, MPPDatePattern mDatePattern, int xZoom, bool mUseSpecifiedUnitSize, int mUnitSize = 0)
        {
            float result = mUseSpecifiedUnitSize ? mUnitSize : 20;

            if (!mUseSpecifiedUnitSize)
                mUnitSize = mDatePattern.GetSize(mTimescale);

            // Example: base size 30, Size 100 and zoom 150 give 30 * 100 / 100 * 150 / 100 = 45.
            result = (float)mUnitSize * (float)mTimescale.Size / 100f * xZoom / 100f; // Default drawing size
            return result;
        }

        /// <summary>
        /// Passes -1 as the unit size, which the full overload takes to mean the size from the date
        /// pattern.
        /// </summary>
        public static float GetStep(Timescale mTimescale, MPPDatePattern mDatePattern, UnitsTypes mUnitType, int mSize, int mCount, bool mSame, int xZoom = 100)
        {
            return GetStep(mTimescale, mDatePattern, mUnitType, mSize, mCount, mSame, xZoom, -1);
        }

        /// <summary>
        /// Returns the width of one day when one group of mCount units spans the unit size: the
        /// width is multiplied by the number of units in a day, or divided by the days in a unit,
        /// then divided by mCount.
        /// </summary>
        public static float GetStep(Timescale mTimescale, MPPDatePattern mDatePattern, UnitsTypes mUnitType, int mSize, int mCount, bool mSame, int xZoom, int mUnitSize)
        {
            double result = 1;
            result = GetUnitSize(mTimescale, mDatePattern, xZoom, !(mUnitSize == -1), mUnitSize);
            switch (mUnitType)
            {
                case UnitsTypes.Minutes:
                    // A day holds 1440 minutes, so the width per day is 1440 times the width per
                    // minute.
                    result *= 1440;
                    break;

                case UnitsTypes.Hours:
                    result *= 24;
                    break;

                case UnitsTypes.Days:
                    result *= 1;
                    break;

                case UnitsTypes.Weeks:
                    result /= 7;
                    break;

                case UnitsTypes.Part_Months:
                    result /= 10;
                    break;

                case UnitsTypes.Months:
                    // Month lengths use fixed averages: 365 / 12 days for a month, 365 / 4 for a
                    // quarter, 365 / 2 for a half year and 365 for a year, with ten days for a
                    // part month.
                    result /= 30.4166666666666666666666666666667;
                    break;

                case UnitsTypes.Quarters:
                    result /= 91.25;
                    break;

                case UnitsTypes.Half_Years:
                    result /= 182.5;
                    break;

                case UnitsTypes.Years:
                    result /= 365;
                    break;
            }

            // Example: unit size 45, Weeks, mCount 1 gives 45 / 7, about 6.43 per day.
            result /= mCount;

            return (float)result;
        }

        /// <summary>
        /// Builds the short label for the lowest header row. Order and Separator come from the
        /// shared date view options; unmatched units give an empty string.
        /// </summary>
        public static string GetBottomText(DateTime mDate, UnitsTypes mUnitType)
        {
            int ptrn = Global.app.OptionsViewDate.Order;
            string separator = Global.app.OptionsViewDate.Separator;
            string st = "";

            switch (mUnitType)
            {
                case UnitsTypes.Minutes:
                    st = mDate.Minute.ToString();
                    break;

                case UnitsTypes.Hours:
                    st = mDate.Hour.ToString();
                    break;

                case UnitsTypes.Days:
                    // Takes the first character of the abbreviated day name, as formatted by the
                    // current culture.
                    st = mDate.ToString("ddd")[0].ToString();
                    break;

                case UnitsTypes.Weeks:
                    string d = mDate.Day.ToString();
                    string m = mDate.Month.ToString();

                    if (ptrn == 0 || ptrn == 3 || ptrn == 4) // mdy myd ymd
                        st = m + separator + d;
                    else
                        st = d + separator + m;
                    break;

                case UnitsTypes.Part_Months:
                    // Labels the three ten-day parts of the month; days 21 and later, including
                    // 31, all give "E".
                    if (mDate.Day < 11)
                        st = "B";
                    else if (mDate.Day < 21)
                        st = "M";
                    else
                        st = "E";
                    break;

                case UnitsTypes.Months:
                    st = mDate.ToString("MMM");
                    break;

                case UnitsTypes.Quarters:
                    st = "Qtr " + ((mDate.Month - 1) / 3 + 1).ToString();
                    break;

                case UnitsTypes.Half_Years:
                    st = "H" + ((mDate.Month - 1) / 6 + 1).ToString();
                    break;

                case UnitsTypes.Years:
                    st = "'" + mDate.ToString("yy");
                    break;
            }

            return st;
        }

        /// <summary>
        /// Builds the longer label for the middle header row. Minutes and hours use the culture's
        /// short time pattern; Weeks follows one of six field orders chosen by Order.
        /// </summary>
        public static string GetMiddleText(DateTime mDate, UnitsTypes mUnitType)
        {
            int ptrn = Global.app.OptionsViewDate.Order;
            string separator = Global.app.OptionsViewDate.Separator;
            string st = "";
            string d, m, y, parg = "";
            int part;

            switch (mUnitType)
            {
                case UnitsTypes.Minutes:
                    st = mDate.ToString("t");
                    break;

                case UnitsTypes.Hours:
                    st = mDate.ToString("t");
                    break;

                case UnitsTypes.Days:
                    st = mDate.ToString("ddd");
                    d = mDate.ToString("dd");
                    m = mDate.ToString("MMM");

                    if (ptrn == 0 || ptrn == 3 || ptrn == 4) // mdy myd ymd
                        st += " " + m + " " + d;
                    else
                        st += " " + d + " " + m;

                    break;

                case UnitsTypes.Weeks:
                    // The day carries a trailing comma so it reads as a separator when a field
                    // follows it.
                    d = mDate.Day.ToString() + ",";
                    m = mDate.ToString("MMM");
                    y = "'" + mDate.ToString("yy");

                    if (ptrn == 0)
                        st = m + " " + d + " " + y;
                    if (ptrn == 1)
                        st = d + " " + m + " " + y;
                    if (ptrn == 2)
                        st = d + " " + y + " " + m;
                    if (ptrn == 3)
                        st = m + " " + y + " " + d;
                    if (ptrn == 4)
                        st = y + " " + m + " " + d;
                    if (ptrn == 5)
                        st = y + " " + d + " " + m;

                    // When the day is the last field (orders 3 and 4) its comma is dropped.
                    // Example: order 4 gives "'24 Mar 5," which becomes "'24 Mar 5".
                    if (st[st.Length - 1] == ',')
                        st = st.Substring(0, st.Length - 1);

                    break;
                case UnitsTypes.Part_Months:
                    d = mDate.Day.ToString();
                    m = mDate.ToString("MMMM");

                    if (ptrn == 0 || ptrn == 3 || ptrn == 4) // mdy myd ymd
                        st = m + " " + d;
                    else
                        st = d + " " + m;

                    break;

                case UnitsTypes.Months:
                    st = mDate.ToString("MMMM");
                    break;

                case UnitsTypes.Quarters:
                    part = (mDate.Month - 1) / 3 + 1;
                    // Adds the English ordinal suffix for quarters 1 to 4.
                    if (part == 1) parg = "st";
                    if (part == 2) parg = "nd";
                    if (part == 3) parg = "rd";
                    if (part == 4) parg = "th";
                    st = part.ToString() + parg + " Quarter";
                    break;

                case UnitsTypes.Half_Years:
                    part = (mDate.Month - 1) / 6 + 1;
                    if (part == 1) parg = "st";
                    if (part == 2) parg = "nd";
                    st = part.ToString() + parg + " Half";
                    break;

                case UnitsTypes.Years:
                    st = mDate.ToString("yyyy");
                    break;
            }

            return st;
        }


        /// <summary>
        /// Builds the label for the top header row; for every unit it produces the same strings as
        /// GetMiddleText.
        /// </summary>
        public static string GetTopText(DateTime mDate, UnitsTypes mUnitType)
        {
            int ptrn = Global.app.OptionsViewDate.Order;
            string separator = Global.app.OptionsViewDate.Separator;
            string st = "";
            string d, m, y, parg = "";
            int part;

            switch (mUnitType)
            {
                case UnitsTypes.Minutes:
                    st = mDate.ToString("t");
                    break;

                case UnitsTypes.Hours:
                    st = mDate.ToString("t");
                    break;

                case UnitsTypes.Days:
                    st = mDate.ToString("ddd");
                    d = mDate.ToString("dd");
                    m = mDate.ToString("MMM");

                    if (ptrn == 0 || ptrn == 3 || ptrn == 4) // mdy myd ymd
                        st += " " + m + " " + d;
                    else
                        st += " " + d + " " + m;

                    break;

                case UnitsTypes.Weeks:
                    d = mDate.Day.ToString() + ",";
                    m = mDate.ToString("MMM");
                    y = "'" + mDate.ToString("yy");

                    if (ptrn == 0)
                        st = m + " " + d + " " + y;
                    if (ptrn == 1)
                        st = d + " " + m + " " + y;
                    if (ptrn == 2)
                        st = d + " " + y + " " + m;
                    if (ptrn == 3)
                        st = m + " " + y + " " + d;
                    if (ptrn == 4)
                        st = y + " " + m + " " + d;
                    if (ptrn == 5)
                        st = y + " " + d + " " + m;

                    if (st[st.Length - 1] == ',')
                        st = st.Substring(0, st.Length - 1);

                    break;

                case UnitsTypes.Part_Months:
                    d = mDate.Day.ToString();
                    m = mDate.ToString("MMMM");

                    if (ptrn == 0 || ptrn == 3 || ptrn == 4) // mdy myd ymd
                        st = m + " " + d;
                    else
                        st = d + " " + m;

                    break;

                case UnitsTypes.Months:
                    st = mDate.ToString("MMMM");
                    break;

                case UnitsTypes.Quarters:
                    part = (mDate.Month - 1) / 3 + 1;
                    if (part == 1) parg = "st";
                    if (part == 2) parg = "nd";
                    if (part == 3) parg = "rd";
                    if (part == 4) parg = "th";
                    st = part.ToString() + parg + " Quarter";
                    break;

                case UnitsTypes.Half_Years:
                    part = (mDate.Month - 1) / 6 + 1;
                    if (part == 1) parg = "st";
                    if (part == 2) parg = "nd";
                    st = part.ToString() + parg + " Half";
                    break;

                case UnitsTypes.Years:
                    st = mDate.ToString("yyyy");
                    break;
            }

            return st;
        }

        /// <summary>
        /// Returns true when lowerCount of lowerUnit spans no more minutes than upperCount of
        /// upperUnit. Each unit is turned into minutes with fixed lengths.
        /// </summary>
        public static bool Compare(UnitsTypes lowerUnit, int lowerCount, UnitsTypes upperUnit, int upperCount)
        {
            int upper = 0;
            int lower = 0;

            switch (lowerUnit)
            {
                case UnitsTypes.Minutes:
                    lower = lowerCount;
                    break;

                case UnitsTypes.Hours:
                    lower = 60 * lowerCount;
                    break;

                case UnitsTypes.Days:
                    lower = 1440 * lowerCount;
                    break;

                case UnitsTypes.Weeks:
                    lower = 10080 * lowerCount;
                    break;

                case UnitsTypes.Part_Months:
                    // Months and longer use 30-day months: a part month is 10 days, a month 30, a
                    // quarter 90, a half year 180 and a year 360 days, in minutes.
                    lower = 14400 * lowerCount;
                    break;

                case UnitsTypes.Months:
                    lower = 43200 * lowerCount;
                    break;

                case UnitsTypes.Quarters:
                    lower = 129600 * lowerCount;
                    break;

                case UnitsTypes.Half_Years:
                    lower = 259200 * lowerCount;
                    break;

                case UnitsTypes.Years:
                    lower = 518400 * lowerCount;
                    break;
            }

            switch (upperUnit)
            {
                case UnitsTypes.Minutes:
                    upper = upperCount;
                    break;

                case UnitsTypes.Hours:
                    upper = 60 * upperCount;
                    break;

                case UnitsTypes.Days:
                    upper = 1440 * upperCount;
                    break;

                case UnitsTypes.Weeks:
                    upper = 10080 * upperCount;
                    break;

                case UnitsTypes.Part_Months:
                    upper = 14400 * upperCount;
                    break;

                case UnitsTypes.Months:
                    upper = 43200 * upperCount;
                    break;

                case UnitsTypes.Quarters:
                    upper = 129600 * upperCount;
                    break;

                case UnitsTypes.Half_Years:
                    upper = 259200 * upperCount;
                    break;

                case UnitsTypes.Years:
                    upper = 518400 * upperCount;
                    break;
            }

            // Example: 7 Days (10080) against 1 Week (10080) gives true; 2 Weeks against 13 Days
            // gives false.
            bool result = lower <= upper; // lowerUnit is lower or equal to upperUnit
            return result;
        }
    }
}
