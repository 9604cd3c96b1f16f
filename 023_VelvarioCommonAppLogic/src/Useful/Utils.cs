/*
 * Static helpers for a timescale-based project view. They prepare a loaded project file for
 * display, convert calendar units into on-screen pixels, snap and shift dates to timescale unit
 * boundaries, look up tasks and resources, and validate a numeric PIN. SetFile sets the language,
 * fills in a default date option and hands the views to RemoveUnknownViews, which filters that
 * dictionary in place. The timescale helpers all read the same Timescale tiers: PixelsPerDay
 * builds on PixelsPerColumn, GetStep builds on GetUnitSize, and CorrectStartDate snaps with
 * InitDate before shifting with CorrectDate. ZoomTo rewrites the active view's tier units, counts,
 * labels and Size from a requested span and window width. The class keeps no fields of its own
 * beyond two tick constants.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ValdeTra.Mpp;
using ValdeTra.src;
using ValdeTra.src.util;

namespace Velvario.CommonAppLogic.Useful
{
    /// <summary>
    /// Generic utility methods
    /// </summary>
    public sealed class Utils
    {
        /// <summary>
        /// One day in DateTime ticks: 24 hours × 3600 seconds × 10,000,000 ticks per second =
        /// 864,000,000,000.
        /// </summary>
        public const long TICKS_IN_DAY = 864000000000;
        /// <summary>
        /// One hour in ticks: 3600 × 10,000,000 = 36,000,000,000, which is a twenty-fourth of
        /// TICKS_IN_DAY.
        /// </summary>
        public const long TICKS_PER_HOUR = 36000000000;

        /// <summary>
        /// Helper method used in accessing the language dictionary.  All code that reads from the dictionary
        /// should use this function so that we get a consistent error message when an expected key is missing.  
        /// </summary>
        public static string LangValue(Lang Lang, String value)
        {
            // Looks the key up and returns its text through ToString. A null result returns a
            // readable placeholder naming the key instead of throwing, so callers still get a
            // string. Any exception from the lookup, including one caused by a null Lang, is
            // rethrown as a plain Exception whose message starts with the key; the original
            // exception is not attached as an inner exception.
            try
            {
                object objstr = Lang.HPVDictionary[value];
                return (objstr == null) ? "Utils:The key " + value + " was not found" : objstr.ToString();
            }
            catch (Exception ex)
            {
                throw new Exception("Utils.LangValue(" + value + "): " + ex.Message);
            }
        }

        /// <summary>
        /// Prepares a loaded file for display by changing it and returning the same instance, so
        /// the return value only allows chaining. The language is assigned first. A missing
        /// OptionsViewDate is then created with that language and given the GetDateFormat default,
        /// while an existing one keeps its own default. The views are filtered last, which throws
        /// ArgumentNullException for null Views after the other changes have already been applied.
        /// </summary>
        public static MPPFile SetFile(MPPFile mppFile, Lang language)
        {
            mppFile.Lang = language;
            if (mppFile.OptionsViewDate == null)
            {
                mppFile.OptionsViewDate = new OptionsViewDate(language);
                mppFile.OptionsViewDate.Default = GetDateFormat();
            }

            RemoveUnknownViews(mppFile.Views);

            return mppFile;
        }

        /// <summary>
        /// Filters the dictionary in place. Views of every listed screen type are kept. Gantt
        /// views, and any screen type not listed, are kept only when their Guid equals the report
        /// designer screen Guid. Kept entries are collected in a second dictionary first, because
        /// adding or removing entries in the dictionary being enumerated would make the foreach
        /// throw InvalidOperationException.
        /// </summary>
        public static void RemoveUnknownViews(Dictionary<string, ViewData> views)
        {
            if(views == null)
            {
                throw new ArgumentNullException("views");
            }

            // We display only Microsoft Project views understood by us
            Dictionary<string, ViewData> savedViews = new Dictionary<string, ViewData>();
            foreach (KeyValuePair<string, ViewData> viewInfo in views)
            {
                // Each listed type falls through to a plain break with matching still true; only
                // the Gantt/default branch can clear it.
                bool matching = true;
                switch (viewInfo.Value.ScreenType)
                {
                    case ScreenTypes.Report:
                    case ScreenTypes.Graph:
                    case ScreenTypes.Network:
                    case ScreenTypes.Sheet:
                    case ScreenTypes.ReportDesigner:
                    case ScreenTypes.NetworkDiagram:
                    case ScreenTypes.Form:
                    case ScreenTypes.Combination:
                    case ScreenTypes.Multiple:
                    case ScreenTypes.Text:
                    case ScreenTypes.Calendar:
                    case ScreenTypes.Unknown:
                    case ScreenTypes.Macro:
                        break;
                    case ScreenTypes.Gantt:
                    default:
                        // We display Gantt chart if and only if it is our predefined report designer
                        if (viewInfo.Value.Guid != ValdeTra.src.util.Utils.ReportDesignerScreenGuid)
                        {
                            matching = false;
                        }

                        break;
                }

                if (matching)
                {
                    savedViews.Add(viewInfo.Key, viewInfo.Value);
                }
            }

            // The same dictionary object is cleared and refilled rather than replaced, so a caller
            // holding it, such as SetFile through mppFile.Views, sees the filtered set.
            views.Clear();
            foreach (KeyValuePair<string, ViewData> viewInfo in savedViews)
            {
                views.Add(viewInfo.Key, viewInfo.Value);
            }
        }

        /// <summary>
        /// Returns true only when all three checks pass: Show is at least 2, the bottom tier counts
        /// in Days, and its Count is at most 2. For example, Show 3 with a Days × 1 bottom tier
        /// gives true, while Days × 3 or a Weeks bottom tier gives false.
        /// </summary>
        public static bool HasBackgroundNonWorkingRepresentation(Timescale timescale)
        {
            bool showbackground = true;

            // Check whether we need to draw background non working time representation
            if (timescale.Show < 2)
            {
                showbackground = false;
            }
            else if (timescale.BottomTier.Units != UnitsTypes.Days)
            {
                showbackground = false;
            }
            else if (timescale.BottomTier.Count > 2)
            {
                showbackground = false;
            }

            return showbackground;
        }

        //Used to correct the Start and Finish properties of a Task based on the Timescale of the view
        // start +- count = correct start 
        public static DateTime CorrectStartDate(DateTime date, Timescale timescale)
        {
            // Snaps the date back to the start of its tier unit first, so the shift starts from a
            // unit boundary. With a Days tier of Count 1, a start at noon becomes midnight and
            // then moves four days earlier.
            date = InitDate(date, timescale);
            return CorrectDate(date, timescale, -1);
        }

        //Used to correct the Start and Finish properties of a Task based on the Timescale of the view
        public static DateTime CorrectFinishDate(DateTime date, Timescale timescale)
        {
            // The finish is only truncated to midnight, not snapped to a unit boundary, before it
            // moves forward by four tier units.
            SetTime000(ref date);
            return CorrectDate(date, timescale, 1);
        }

        /// <summary>
        /// Shifts a date by a fixed four steps of the visible tier, using the middle tier when the
        /// bottom tier is hidden; sign sets the direction. Each step is the tier unit times
        /// tier.Count, so a Weeks tier of Count 2 with sign 1 moves 4 × 2 × 7 = 56 days ahead.
        /// Unrecognised units return the date unchanged.
        /// </summary>
        public static DateTime CorrectDate(DateTime date, Timescale timescale, int sign)
        {
            int count = 4;
            Timescale.Tier tier = timescale.BottomTier;
            if (!timescale.ShowBottomTier) 
            {
                tier = timescale.MiddleTier;
            }
            switch (tier.Units) 
            {
                case UnitsTypes.Minutes:
                    return date.AddMinutes(sign * tier.Count * count);
                case UnitsTypes.Hours:
                    return date.AddHours(  sign * tier.Count * count);
                case UnitsTypes.Days:
                    return date.AddDays(   sign * tier.Count * count);
                case UnitsTypes.Weeks:
                    return date.AddDays(   sign * tier.Count * count * 7);
                // Thirds of a month are approximated in whole months by integer division of Count
                // × 4 / 3. Count 1 moves one month and Count 3 moves four. Truncation is toward
                // zero, so sign -1 with Count 1 gives -1 month.
                case UnitsTypes.WeeksOfMonth:
                    return date.AddMonths( sign * tier.Count * count / 3);
                case UnitsTypes.Months:
                    return date.AddMonths( sign * tier.Count * count);
                case UnitsTypes.Quarters:
                    return date.AddMonths( sign * tier.Count * count * 3);
                case UnitsTypes.HalfYears:
                    return date.AddMonths( sign * tier.Count * count * 6);
                case UnitsTypes.Years:
                    return date.AddMonths( sign * tier.Count * count * 12);
                default:
                    return date;
            }
        }

        /// <summary>
        /// Overload that always derives the base size from the date pattern instead of taking a
        /// caller-supplied value.
        /// </summary>
        public static int GetUnitSize(Timescale mTimescale, MPPDatePattern mDatePattern, int xZoom)
        {
            return GetUnitSize(mTimescale, mDatePattern, xZoom, false, 0);
        }

        //Approximate
        public static int GetUnitSize(Timescale mTimescale, MPPDatePattern mDatePattern, int xZoom, bool mUseSpecifiedUnitSize, int mUnitSize)
        {
            int UnitSize = mUseSpecifiedUnitSize ? mUnitSize : 20;

            if (!mUseSpecifiedUnitSize)
            {
                // When no explicit size is requested, the base width comes from the date pattern
                // for this timescale and replaces the mUnitSize argument.
                mUnitSize = mDatePattern.GetSize(mTimescale);
            }
            // Scales the base by the timescale Size percentage and then by the zoom percentage,
            // truncating to int. A base of 30 at Size 150 and zoom 200 gives 30 × 150 / 100.0 =
            // 45, then 45 × 200 / 100 = 90 pixels.
            UnitSize = (int)(mUnitSize * mTimescale.Size / 100.0 * xZoom / 100);
            // Zero or negative results are clamped, so the returned width is at least 1.
            if (UnitSize < 1)
            {
                UnitSize = 1;
            }

            return UnitSize;
        }

        /// <summary>
        /// Passes -1 as the unit size, which the full overload treats as a request to derive the
        /// size from the date pattern.
        /// </summary>
        public static float GetStep(Timescale mTimescale, MPPDatePattern mDatePattern, UnitsTypes mUnitType, int mSize, int mCount, bool mSame, int xZoom)
        {
            return GetStep(mTimescale, mDatePattern, mUnitType, mSize, mCount, mSame, xZoom, -1);
        }

        /// <summary>
        /// This method defines the step (the count of pixels between two consecutive moments in time) based 
        /// on unit, size and zoom.
        /// </summary>
        public static float GetStep(Timescale mTimescale, MPPDatePattern mDatePattern, UnitsTypes mUnitType, 
                                    int mSize, int mCount, bool mSame, int xZoom, int mUnitSize)
        {
            double Step = 1.0;
            // A mUnitSize of -1 selects the pattern-derived base. Any other value, including zero,
            // is used as the explicit base in GetUnitSize, and the result is still clamped to at
            // least one pixel.
            Step = GetUnitSize(mTimescale, mDatePattern, xZoom, mUnitSize != -1 /*mUseSpecifiedUnitSize*/, mUnitSize);

            // Converts the unit size by how many units fit in one day. Minutes multiply by 1440
            // and hours by 24. Longer units divide by their average length in days: weeks 7,
            // thirds of a month 10, months 365 / 12, quarters 91.25, half-years 182.5, years 365.
            // Unlisted units keep the unit size. Example: unit size 20 with Weeks gives 20 / 7 ≈
            // 2.857.
            switch (mUnitType)
            {
                case UnitsTypes.Minutes:
                    Step *= 24 * 60;
                    break;
                case UnitsTypes.Hours:
                    Step *= 24;
                    break;
                case UnitsTypes.Days:
                    Step *= 1;
                    break;
                case UnitsTypes.Weeks:
                    Step /= 7;
                    break;
                case UnitsTypes.WeeksOfMonth:
                    Step /= 10;
                    break;
                case UnitsTypes.Months:
                    Step /= 30.41666666666666666;
                    break;
                case UnitsTypes.Quarters:
                    Step /= 91.25;
                    break;
                case UnitsTypes.HalfYears:
                    Step /= 182.5;
                    break;
                case UnitsTypes.Years:
                    Step /= 365;
                    break;
            }
            // The step is then spread over mCount units per column, so 2.857 with mCount 2 gives
            // about 1.43.
            Step /= mCount;

            return (float)Step;
        }

        /// <summary>
        /// This method will return the corrected beginning of unit corresponded to passed time
        /// </summary>
        public static DateTime SetStartCount(DateTime mDate, UnitsTypes mUnitType, 
                                             int mYearStartMonth, int mWeekStartDay, int mCount)
        {
            // Rounds mDate down to the first moment of the mCount-unit block that contains it,
            // counting blocks from the hour, day, month or year start. Minutes, hours, days,
            // months, quarters and half-years divide by mCount and throw when it is 0. Weeks,
            // thirds of a month and years snap to a single unit. Units not in the switch return
            // mDate unchanged.
            DateTime StartCount = mDate;

            switch (mUnitType)
            {
                case UnitsTypes.Minutes:
                    if(mCount == 0)
                    {
                        throw new Exception("GanttUnit.SetStartCount: mCount is 0. Avoided divide by 0.");
                    }

                    // Integer division truncates the minute to a multiple of mCount within the
                    // hour, so minute 47 with mCount 15 gives 45; seconds are dropped.
                    StartCount = new DateTime(mDate.Year, mDate.Month, mDate.Day, mDate.Hour,
                                              mDate.Minute / mCount * mCount, 0);
                    break;
                case UnitsTypes.Hours:
                    if(mCount == 0)
                    {
                        throw new Exception("GanttUnit.SetStartCount: mCount is 0. Avoided divide by 0.");
                    }

                    StartCount = new DateTime(mDate.Year, mDate.Month, mDate.Day, mDate.Hour / mCount * mCount, 0, 0);
                    break;
                case UnitsTypes.Days:
                    if(mCount == 0)
                    {
                        throw new Exception("GanttUnit.SetStartCount: mCount is 0. Avoided divide by 0.");
                    }

                    // Blocks are counted from the 1st of the month: day 17 with mCount 5 gives (16
                    // / 5) × 5 + 1 = 16. The time of day is reset to midnight.
                    int day = (((mDate.Day - 1) / mCount) * mCount) + 1;
                    StartCount = new DateTime(mDate.Year, mDate.Month, 1, 0, 0, 0);
                    StartCount = StartCount.AddDays(day - 1);
                    break;
                case UnitsTypes.Weeks:
                    // Steps back to the most recent mWeekStartDay, counting Sunday as 0 as
                    // DayOfWeek does. The C# remainder keeps the dividend's sign, so for a start
                    // day from 0 to 6 the offset lies between -6 and 0. With start day 1 on a
                    // Wednesday (3), (1 - 3 - 7) % 7 = -2 moves back to Monday; on a Sunday, (1 -
                    // 0 - 7) % 7 = -6.
                    StartCount = mDate.AddDays((mWeekStartDay - Convert.ToInt32(StartCount.DayOfWeek) - 7) % 7);
                    // Drops the time of day once the day is fixed.
                    StartCount = new DateTime(StartCount.Year, StartCount.Month, StartCount.Day);
                    break;
                case UnitsTypes.WeeksOfMonth:
                    // Thirds of a month start on days 1, 11 and 21. Day 31 is first treated as 30,
                    // so it falls into the third starting on the 21st instead of forming a block
                    // of its own.
                    int lday = mDate.Day < 31 ? mDate.Day : 30;
                    StartCount = new DateTime(mDate.Year, mDate.Month, ((lday - 1) / 10) * 10 + 1, 0, 0, 0);
                    break;
                case UnitsTypes.Months:
                    if(mCount == 0)
                    {
                        throw new Exception("GanttUnit.SetStartCount: mCount is 0. Avoided divide by 0.");
                    }

                    // Months are grouped from January: month 8 with mCount 3 gives (7 / 3) × 3 + 1
                    // = 7, which is July.
                    int month = (((mDate.Month - 1) / mCount) * mCount) + 1;
                    StartCount = new DateTime(mDate.Year, 1, 1, 0, 0, 0);
                    StartCount = StartCount.AddMonths(month - 1);
                    break;
                case UnitsTypes.Quarters:
                    if(mCount == 0)
                    {
                        throw new Exception("GanttUnit.SetStartCount: mCount is 0. Avoided divide by 0.");
                    }

                    // Quarters are numbered from 0, grouped by mCount and converted back to a
                    // month. Month 5 with mCount 2 gives quarter 4 / 3 = 1, then 1 / 2 = 0, so
                    // January; with mCount 1 it gives April.
                    month = ((((mDate.Month - 1) / 3) / mCount) * mCount * 3) + 1;
                    StartCount = new DateTime(mDate.Year, 1, 1, 0, 0, 0);
                    StartCount = StartCount.AddMonths(month - 1);
                    break;
                case UnitsTypes.HalfYears:
                    if(mCount == 0)
                    {
                        throw new Exception("GanttUnit.SetStartCount: mCount is 0. Avoided divide by 0.");
                    }

                    // Uses the same scheme with six-month halves, so the result is January or July
                    // for mCount 1 and January for any mCount above 1.
                    month = ((((mDate.Month - 1) / 6) / mCount) * mCount * 6) + 1;
                    StartCount = new DateTime(mDate.Year, 1, 1, 0, 0, 0);
                    StartCount = StartCount.AddMonths(month - 1);
                    break;
                case UnitsTypes.Years:
                    StartCount = new DateTime(mDate.Year, 1, 1, 0, 0, 0);
                    break;
            }

            return StartCount;
        }

        /// <summary>
        /// This methods calculates difference in units between 2 moments in time
        /// </summary>
        public static int UnitsDif(DateTime mStart, DateTime mFinish, UnitsTypes mUnitType)
        {
            // Counts whole units between two moments and returns a negative count when mStart is
            // later than mFinish. Time-based units truncate the elapsed span toward zero. Months,
            // quarters, half-years and years compare calendar fields and ignore the day, so the
            // last day of one month to the first of the next counts as one month. Unrecognised
            // units give 0.
            int Value = 0;
            TimeSpan diff;
            int sign = +1;

            // swap Start and Finish if needed
            if (mStart.Ticks > mFinish.Ticks)
            {
                // The dates are swapped so every case works on an ordered pair, and the sign is
                // applied at the end; this makes UnitsDif(a, b) equal to -UnitsDif(b, a).
                DateTime t = mFinish;
                mFinish = mStart;
                mStart = t;

                sign = -1;
            }

            switch (mUnitType)
            {
                case UnitsTypes.Minutes:
                    diff = mFinish.Subtract(mStart);
                    Value = (int)diff.TotalMinutes;
                    break;
                case UnitsTypes.Hours:
                    diff = mFinish.Subtract(mStart);
                    Value = (int)diff.TotalHours;
                    break;
                case UnitsTypes.Days:
                    diff = mFinish.Subtract(mStart);
                    Value = (int)diff.TotalDays;
                    break;
                case UnitsTypes.Weeks:
                    diff = mFinish.Subtract(mStart);
                    // Whole weeks come from whole days: 13 days 20 hours gives 13 / 7 = 1.
                    Value = ((int)diff.TotalDays / 7);
                    break;
                case UnitsTypes.WeeksOfMonth:
                    // Each month counts as three thirds, plus the day difference in tens. From day
                    // 5 of month 1 to day 25 of month 3 gives 2 × 3 + 20 / 10 = 8. A negative day
                    // difference truncates toward zero, so day 25 to day 5 of the next month gives
                    // 3 + (-20 / 10) = 1.
                    Value = (mFinish.Year - mStart.Year) * 12 * 3;
                    Value += (mFinish.Month - mStart.Month) * 3;
                    Value += (mFinish.Day - mStart.Day)/10;
                    break;
                case UnitsTypes.Months:
                    Value = (mFinish.Year - mStart.Year) * 12;
                    Value += mFinish.Month - mStart.Month;
                    break;
                case UnitsTypes.Quarters:
                    Value = (mFinish.Year - mStart.Year) * 4;
                    // The month part may be negative and truncates toward zero: from month 11 of
                    // one year to month 2 of the next gives 4 + (-9 / 3) = 1.
                    Value += (mFinish.Month - mStart.Month) / 3;
                    break;
                case UnitsTypes.HalfYears:
                    Value = (mFinish.Year - mStart.Year) * 2;
                    Value += (mFinish.Month - mStart.Month) / 6;
                    break;
                case UnitsTypes.Years:
                    Value = mFinish.Year - mStart.Year;
                    break;
            }

            return Value * sign;
        }

        public static int UnitsDifCount(DateTime mStart, DateTime mFinish, UnitsTypes mUnitType, int mCount)
        {
            // Converts a unit difference into columns of mCount units, truncating toward zero, so
            // 10 days with mCount 3 gives 3. An mCount of 0 is rejected with an exception before
            // the division.
            if(mCount == 0)
            {
                throw new Exception("GanttUnit.UnitsDifCount: mCount is 0. Avoided divide by 0.");
            }

            return UnitsDif(mStart, mFinish, mUnitType) / mCount;
        }

        public static DateTime AddUnit(DateTime mDate, UnitsTypes mUnitType, int count)
        {
            // Moves mDate by count units; a negative count moves backward, and unrecognised units
            // return mDate unchanged. Months, quarters and half-years use AddMonths, which clamps
            // the day to the target month's length.
            DateTime Value = mDate;
            switch (mUnitType)
            {
                case UnitsTypes.Minutes:
                    Value = mDate.AddMinutes(count);
                    break;
                case UnitsTypes.Hours:
                    Value = mDate.AddHours(count);
                    break;
                case UnitsTypes.Days:
                    Value = mDate.AddDays(count);
                    break;
                case UnitsTypes.Weeks:
                    Value = mDate.AddDays(count * 7);
                    break;
                case UnitsTypes.WeeksOfMonth:
                    // Whole multiples of three move by months. The remainder moves ten days per
                    // third, with the day wrapped on a 30-day month. Day 25 with count 1 gives day
                    // 35, which is above 30, so one month is added, the day becomes 5, and
                    // AddDays(5 - 25) lands on the 5th of the next month. Day 5 with count -2
                    // gives day -15, so one month is removed, the day becomes 15, and ten days are
                    // added.
                    Value = mDate.AddMonths(count / 3);
                    int day = mDate.Day + 10 * (count % 3);
                    if (day < 0)
                    {
                        Value = Value.AddMonths(-1);
                        day  += 30;
                    }
                    else if (day > 30)
                    {
                        Value = Value.AddMonths(1);
                        day  -= 30;
                    }
                    Value = Value.AddDays(day - mDate.Day);
                    break;
                case UnitsTypes.Months:
                    Value = mDate.AddMonths(count);
                    break;
                case UnitsTypes.Quarters:
                    Value = mDate.AddMonths(count * 3);
                    break;
                case UnitsTypes.HalfYears:
                    Value = mDate.AddMonths(count * 6);
                    break;
                case UnitsTypes.Years:
                    Value = mDate.AddYears(count);
                    break;
            }

            return Value;
        }


        /// <summary>
        /// The method used to calculate number of pixels representing one day according to Timescale
        /// </summary>
        public static float PixelsPerDay(ViewData view)
        {
            //Use bottom tier if shown
            if (view.Timescale.Show > 1)
            {
                // A Show value above 1 makes the bottom tier drive the scale; otherwise the middle
                // tier's units and count are used, with the same Size percentage either way.
                return PixelsPerDay(view.Timescale.BottomTier.Units, 
                                    view.Timescale.BottomTier.Count, 
                                    view.Timescale.Size);
            }
            else
            {
                return PixelsPerDay(view.Timescale.MiddleTier.Units, 
                                    view.Timescale.MiddleTier.Count, 
                                    view.Timescale.Size);
            }
        }

        public static float PixelsPerDay(UnitsTypes units, int count, int size)
        {
            // Divides one column's pixel width by the average days one unit spans; Hours multiply
            // by 24 instead. Weeks at Count 1 and Size 100 give a 36-pixel column, and 36 / 7 ≈
            // 5.14 pixels per day. Minutes and unrecognised units return the column width
            // unchanged.
            float Value = PixelsPerColumn(units, count, size);

            switch (units)
            {
                case UnitsTypes.Years:
                    return Value / (float)365.0;
                case UnitsTypes.HalfYears:
                    return Value / (float)182.5;
                case UnitsTypes.Quarters:
                    return Value / (float)91.2;
                case UnitsTypes.Months:
                    return Value / (float)30.4;
                case UnitsTypes.WeeksOfMonth:
                    return Value / (float)10.133333;
                case UnitsTypes.Weeks:
                    return Value / (float)7.0;
                case UnitsTypes.Days:
                    return Value / (float)1.0;
                case UnitsTypes.Hours:
                    return Value / (float)(1.0 / 24.0);
            }

            return Value;
        }

        /// <summary>
        /// The method used to compute Hours (Minutes) per Entry/Column.
        /// </summary>
        public static int GetHoursPerColumn(UnitsTypes units)
        {
            // 168, one week of hours, is returned for any unit not listed, including Minutes.
            // Convert.ToInt32 rounds to the nearest integer: 91.2 × 24 = 2188.8 becomes 2189, 30.4
            // × 24 = 729.6 becomes 730, and 10.1333 × 24 ≈ 243.2 becomes 243.
            int value = 168;
            switch (units)
            {
                case UnitsTypes.Years:
                    value = Convert.ToInt32(365.0 * 24.0);
                    break;
                case UnitsTypes.HalfYears:
                    value = Convert.ToInt32(182.5 * 24.0);
                    break;
                case UnitsTypes.Quarters:
                    value = Convert.ToInt32(91.2 * 24.0);
                    break;
                case UnitsTypes.Months:
                    value = Convert.ToInt32(30.4 * 24.0);
                    break;
                case UnitsTypes.WeeksOfMonth:
                    value = Convert.ToInt32(10.1333 * 24);
                    break;
                case UnitsTypes.Weeks:
                    value = 7 * 24;
                    break;
                case UnitsTypes.Days:
                    value = 24;
                    break;
                case UnitsTypes.Hours:
                    value = 1;
                    break;
            }

            return value;
        }

        /// <summary>
        /// Keeps the calendar date and drops the time of day. The value is rebuilt from parts, so
        /// its Kind is DateTimeKind.Unspecified whatever the input's Kind.
        /// </summary>
        public static void SetTime000(ref DateTime date)
        {
            date = new DateTime(date.Year, date.Month, date.Day, 0, 0, 0);
        }

        public static void SetTime235959(ref DateTime date)
        {
            SetTime000(ref date);
            // Builds 23:59:59 by adding to midnight instead of constructing it, so the result
            // stays on the same day with the Unspecified kind set by SetTime000.
            date = date.AddHours(23.0);
            date = date.AddMinutes(59.0);
            // Adding 59 seconds after 23:59 gives 23:59:59 of the same day.
            date = date.AddSeconds(59.0);
        }

        //Used to correct the Start property on a Task based on the Timescale of the view
        //Hour minute = 0; day = 'start day is converted to week start'; month = 'start is converted to the month start'; month % 3 (2, 5, 8, 11); month % 6 (5, 11); onlyyear: month  = 1 day = 1
        
        public static DateTime InitDate(DateTime date, Timescale timescale)
        {
            // Snaps a date back to the start of the visible tier's unit, using the middle tier
            // when the bottom tier is hidden, and clears the finer time fields. Unlike
            // SetStartCount, it does not group units by tier.Count. Unrecognised units return the
            // date unchanged.
            Timescale.Tier tier = timescale.BottomTier;
            if (!timescale.ShowBottomTier)
            {
                tier = timescale.MiddleTier;
            }
            switch (tier.Units)
            {
                case UnitsTypes.Minutes:
                    date = new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, 0);
                    break;
                case UnitsTypes.Hours:
                    date = new DateTime(date.Year, date.Month, date.Day, date.Hour, 0, 0);
                    break;
                case UnitsTypes.Days:
                    date = new DateTime(date.Year, date.Month, date.Day);
                    break;
                case UnitsTypes.Weeks:
                    date = new DateTime(date.Year, date.Month, date.Day);
                    // Weeks always start on Sunday here, because DayOfWeek counts Sunday as 0; a
                    // Wednesday moves back three days.
                    date = date.AddDays(-1.0 * (int)date.DayOfWeek);
                    break;
                case UnitsTypes.WeeksOfMonth:
                    date = new DateTime(date.Year, date.Month, date.Day);
                    // (Day - 1) % 10 is the offset within a ten-day block, so the date moves back
                    // to day 1, 11, 21 or 31. Day 17 moves back 6 to day 11, while day 31 gives 0
                    // and stays where it is.
                    date = date.AddDays(-1.0 * (((date.Day - 1) % 10)));
                    break;
                case UnitsTypes.Months:
                    date = new DateTime(date.Year, date.Month, 1);
                    break;
                case UnitsTypes.Quarters:
                    date = new DateTime(date.Year, date.Month, 1);
                    // Quarters begin in months 1, 4, 7 and 10: month 8 moves back 7 % 3 = 1 month
                    // to July.
                    date = date.AddMonths(-1 * (((date.Month - 1) % 3)));
                    break;
                case UnitsTypes.HalfYears:
                    date = new DateTime(date.Year, date.Month, 1);
                    // Half-years begin in month 1 or 7: month 11 moves back 10 % 6 = 4 months to
                    // July.
                    date = date.AddMonths(-1 * (((date.Month - 1) % 6)));
                    break;
                case UnitsTypes.Years:
                    date = new DateTime(date.Year, 1, 1);
                    break;
            }

            return date;
        }

        public static string AllDaysWorking(MPPFile mppFile, DateTime startDate, DateTime finishDate)
        {
            // Get days from DateTime
            DateTime start = new DateTime(startDate.Year, startDate.Month, startDate.Day, 0, 0, 0);
            // Both ends are truncated to midnight, so the count and loop cover whole calendar days
            // from start to finish inclusive.
            DateTime finish = new DateTime(finishDate.Year, finishDate.Month, finishDate.Day, 0, 0, 0);

            // Start and finish on the same day give one character. A finish exactly one day before
            // the start gives 0 and an empty string. An earlier finish makes the count negative,
            // and the string constructor throws ArgumentOutOfRangeException.
            int count = finish.Subtract(start).Days + 1;

            // Fill all days as working one
            StringBuilder sb = new StringBuilder(new string('1', count));

            DateTime date;
            // Working days are judged only by the project calendar, not by any task or resource
            // calendar.
            MPXCalendar calendar = mppFile.GetProjectCalendar();

            // Set not working days
            for (date = start; date.Ticks <= finish.Ticks; date = date.AddDays(1.0))
            {
                // The index is the day offset from start, rounded by Convert.ToInt32; the range
                // check keeps every write inside the string, with '1' for a working date and '0'
                // otherwise.
                int i = Convert.ToInt32((date - start).TotalDays);
                if (i >= 0 && i < sb.Length)
                {
                    sb[i] = calendar.isWorkingDate(date) ? '1' : '0';
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Gets task from mppFile with specified ID as long as it exists
        /// </summary>
        /// <param name="mppFile"></param>
        /// <param name="id">ID</param>
        /// <returns>Task with specified ID</returns>
        public static Task GetTaskWithID(MPPFile mppFile, int id)
        {
            // Linear scan of AllTasks that returns the first task whose ID equals id, or null when
            // none matches.
            Task task = null;
            foreach (Task t in mppFile.AllTasks)
            {
                if (t.ID == id)
                {
                    task = t;
                    break;
                }
            }

            return task;
        }

        /// <summary>
        /// Gets task from mppFile that has ResourceAssignment with specified ID as long as it exists
        /// </summary>
        /// <param name="mppFile"></param>
        /// <param name="id">ID</param>
        /// <returns>Task with specified ID</returns>
        public static Task GetTaskWithAssignmentID(MPPFile mppFile, int id)
        {
            // Matches on the assignment's AssignmentUniqueID rather than a task ID, and returns
            // the first task owning such an assignment, or null.
            Task task = null;
            foreach (Task t in mppFile.AllTasks)
            {
                // The inner break only leaves the assignment loop; this check at the start of the
                // next task ends the outer loop once a match has been found.
                if (task != null)
                {
                    break;
                }

                foreach (ResourceAssignment assignment in t.ResourceAssignments)
                {
                    if (assignment.AssignmentUniqueID == id)
                    {
                        task = t;
                        break;
                    }
                }
            }

            return task;
        }

        /// <summary>
        /// Gets resource from mppFile with specified ID as long as it exists
        /// </summary>
        /// <param name="mppFile"></param>
        /// <param name="id">ID</param>
        /// <returns>Resource with specified ID</returns>
        public static Resource GetResourceWithID(MPPFile mppFile, int id)
        {
            // Linear scan of AllResources by ID that returns the first match, or null.
            Resource resource = null;
            foreach (Resource r in mppFile.AllResources)
            {
                if (r.ID == id)
                {
                    resource = r;
                    break;
                }
            }

            return resource;
        }

        /// <summary>
        /// Supplies the default that SetFile gives a newly created OptionsViewDate; every call
        /// returns the same number.
        /// </summary>
        public static int GetDateFormat()
        {
            return 9;
        }

        /// <summary>
        /// Returns "NA" only for that exact text; any other string, including the same date written
        /// another way, passes through unchanged.
        /// </summary>
        public static string CheckDateCorrection(string inputDate)
        {
            if (inputDate == "01/01/0001")
            {
                return "NA";
            }

            return inputDate;
        }

        /// <summary>
        /// Both tier-specific variants delegate to PixelsPerColumn with the same arguments, so
        /// middle and bottom tiers are sized alike.
        /// </summary>
        public static int PixelsPerMiddleColumn(UnitsTypes MiddleUnits, int Count, int Size)
        {
            return PixelsPerColumn(MiddleUnits, Count, Size);
        }

        public static int PixelsPerBottomColumn(UnitsTypes BottomUnits, int Count, int Size)
        {
            return PixelsPerColumn(BottomUnits, Count, Size);
        }

        /// <summary>
        /// Column width in pixels for one column at Size percent, shared among Count units. Days
        /// and hours start from 16 base pixels, months from 32, and the other listed units from 36.
        /// Each base is scaled by Size / (100 × Count) and rounded up. Months at Size 100 and Count
        /// 1 give 32, Days at Size 150 and Count 2 give 12, and Days at Size 110 give 17.6, rounded
        /// up to 18. Minutes and unrecognised units keep 16.
        /// </summary>
        public static int PixelsPerColumn(UnitsTypes Units, int Count, int Size)
        {
            float Result = 16;
            switch (Units)
            {
                case UnitsTypes.Years:
                    Result = (float)36 * Size / (100 * Count);
                    break;
                case UnitsTypes.HalfYears:
                    Result = (float)36 * Size / (100 * Count);
                    break;
                case UnitsTypes.Quarters:
                    Result = (float)36 * Size / (100 * Count);
                    break;
                case UnitsTypes.Months:
                    Result = (float)32 * Size / (100 * Count);
                    break;
                case UnitsTypes.WeeksOfMonth:
                    Result = (float)36 * Size / (100 * Count);
                    break;
                case UnitsTypes.Weeks:
                    Result = (float)36 * Size / (100 * Count);
                    break;
                case UnitsTypes.Days:
                    Result = (float)16 * Size / (100 * Count);
                    break;
                case UnitsTypes.Hours:
                    Result = (float)16 * Size / (100 * Count);
                    break;
            }

            return (int)Math.Ceiling(Result);
        }

        /// <summary>
        /// Sums four individual digits, the sum must be a multiple of 5, 
        /// the PIN must be a multiple of 47 and above 0.
        /// </summary>
        /// <param name="sPIN">PIN as string</param>
        /// <returns>TRUE, if the PIN has been accepted as valid.</returns>
        public static bool CheckPIN(string sPIN)
        {
            try
            {
                // Convert.ToInt32 returns 0 for null, so null fails the positivity test.
                // Non-numeric or out-of-range text throws, and the catch turns that into false.
                int PIN = Convert.ToInt32(sPIN);

                // PIN / 1000 takes everything above the hundreds place, so for values over 9999 it
                // is more than one digit. Example: "235" gives 0 + 2 + 3 + 5 = 10, a multiple of
                // 5, and 235 = 47 × 5, so it is accepted. "47" fails because 4 + 7 = 11.
                return (((PIN / 1000) + ((PIN / 100) % 10) + ((PIN / 10) % 10) + (PIN % 10)) % 5 == 0 &&
                        (PIN % 47) == 0 &&
                        PIN > 0);
            }

            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Zooms the timescale so that the selected number of days fits into the given width
        /// </summary>
        /// <param name="mppFile">must contain EarliestStart</param>
        /// <param name="selectionNumber">choose timespan: Week(1), Two Weeks(2), Month(3), Quarter(4), Optimal(6), Custom(7)</param>
        /// <param name="selectionArgument">selectionNumber=7</param>
        /// <param name="selectionCount">selectionNumber=7</param>
        /// <param name="width">Width of the window</param>
        public static void ZoomTo(MPPFile mppFile, int selectionNumber, string selectionArgument, string selectionCount, int width)
        {
            // The active view's timescale is changed in place and nothing is returned. Selections
            // 1 to 4 pick 7, 14, 30 or 91 days; any other number starts from 1 day.
            Timescale timescale = mppFile.ActiveViewData.Timescale;
            double Days = 1.0;

            if (selectionNumber == 1)
            {
                Days= 7;
            }
            else if (selectionNumber == 2)
            {
                Days = 14;
            }
            else if (selectionNumber == 3)
            {
                Days = 30;
            }
            else if (selectionNumber == 4)
            {
                Days = 91;
            }


            int period = 1;
            // A count that parses multiplies the base span, so selection 2 with "3" gives 42 days.
            // When parsing fails, TryParse sets period to 0, which matters for selection 7 below,
            // where every span is multiplied by period.
            if (Int32.TryParse(selectionCount, out period))
            {
                Days *= period;
            }

            // Optimal setting
            if (selectionNumber == 6)
            {
                // For the optimal selection, the span from the earliest task start to the latest
                // task finish replaces whatever the count produced. Null entries and tasks flagged
                // IsNull are skipped.
                DateTime startTime = System.DateTime.MaxValue;
                DateTime finishTime = System.DateTime.MinValue;
                foreach (object taskObject in mppFile.AllTasks)
                {
                    if (taskObject != null && taskObject is Task)
                    {
                        Task task = (Task)taskObject;
                        if (!task.IsNull)
                        {
                            if (task.Start.Ticks < startTime.Ticks)
                            {
                                startTime = task.Start.Date;
                            }
                            if (task.Finish.Ticks > finishTime.Ticks)
                            {
                                finishTime = task.Finish.Date;
                            }
                        }
                    }
                }

                // Both ends were taken as dates without time, so the span is a whole number of
                // days.
                Days = Math.Ceiling(finishTime.Subtract(startTime).TotalDays);
            }

            if (selectionNumber == 7)
            {
                // For the custom selection, the unit name picks a fixed day length multiplied by
                // the parsed count: 30-day months, 90-day quarters and 360-day years. An unmatched
                // name keeps the earlier value.
                if (selectionArgument.Equals("Day(s)"))
                {
                    Days = 1 * period;
                }
                else if (selectionArgument.Equals("Week(s)"))
                {
                    Days = 7 * period;
                }
                else if (selectionArgument.Equals("Thirds of Month(s)"))
                {
                    Days = 10 * period;
                }
                else if (selectionArgument.Equals("Month(s)"))
                {
                    Days = 30 * period;
                }
                else if (selectionArgument.Equals("Quarter(s)"))
                {
                    Days = 90 * period;
                }
                else if (selectionArgument.Equals("Half Year(s)"))
                {
                    Days = 180 * period;
                }
                else if (selectionArgument.Equals("Year(s)"))
                {
                    Days = 360 * period;
                }
            }

            // Target width of one day in pixels. Width 700 over 7 days gives 100, which is in the
            // band above 40 and selects 12-hour columns under day headers. Width 600 over 30 days
            // gives 20, which is not above 20 and so selects weeks under months.
            var pixelsPerDay = (float)(width / Days);
            // The bands are tested from the largest down, so the first threshold exceeded wins;
            // 1.25 pixels per day or less falls through to years over years.
            if (pixelsPerDay > 480)
            {
                // Increase to Hour : Day
                timescale.BottomTier.Units = UnitsTypes.Hours;
                timescale.MiddleTier.Units = UnitsTypes.Days;
                timescale.BottomTier.Count = 1;
                timescale.MiddleTier.Count = 1;
            }
            else if (pixelsPerDay > 240)
            {
                // Increase to Hour : Day
                timescale.BottomTier.Units = UnitsTypes.Hours;
                timescale.MiddleTier.Units = UnitsTypes.Days;
                timescale.BottomTier.Count = 2;
                timescale.MiddleTier.Count = 1;
            }
            else if (pixelsPerDay > 120)
            {
                // Increase to Hour : Day
                timescale.BottomTier.Units = UnitsTypes.Hours;
                timescale.MiddleTier.Units = UnitsTypes.Days;
                timescale.BottomTier.Count = 4;
                timescale.MiddleTier.Count = 1;
            }
            else if (pixelsPerDay > 40)
            {
                // Increase to Hour : Day
                timescale.BottomTier.Units = UnitsTypes.Hours;
                timescale.MiddleTier.Units = UnitsTypes.Days;
                timescale.BottomTier.Count = 12;
                timescale.MiddleTier.Count = 1;
            }
            else if (pixelsPerDay > 20)
            {
                // Day : Week
                timescale.BottomTier.Units = UnitsTypes.Days;
                timescale.MiddleTier.Units = UnitsTypes.Weeks;
                timescale.BottomTier.Count = 1;
                timescale.MiddleTier.Count = 1;
            }
            else if (pixelsPerDay > 5)
            {
                // Week : Month
                timescale.BottomTier.Units = UnitsTypes.Weeks;
                timescale.MiddleTier.Units = UnitsTypes.Months;
                timescale.BottomTier.Count = 1;
                timescale.MiddleTier.Count = 1;
            }
            else if (pixelsPerDay > 2.5)
            {
                // Week : Month
                timescale.BottomTier.Units = UnitsTypes.Weeks;
                timescale.MiddleTier.Units = UnitsTypes.Months;
                timescale.BottomTier.Count = 2;
                timescale.MiddleTier.Count = 1;
            }
            else if (pixelsPerDay > (float)1.25)
            {
                // Month : Quarter
                timescale.BottomTier.Units = UnitsTypes.Months;
                timescale.MiddleTier.Units = UnitsTypes.Quarters;
                timescale.BottomTier.Count = 1;
                timescale.MiddleTier.Count = 1;
            }
            else
            {
                // Year : Year
                timescale.BottomTier.Units = UnitsTypes.Years;
                timescale.MiddleTier.Units = UnitsTypes.Years;
                timescale.BottomTier.Count = 1;
                timescale.MiddleTier.Count = 1;
            }

            // Size is set to 100 before the two offsets are measured, so offset2 - offset1 is the
            // width of one day at that baseline. The labels are reset to the date pattern defaults
            // for tiers 1, 2 and 3 to match the new units.
            timescale.Size = 100;            
            timescale.BottomTier.Label = mppFile.DatePattern.GetTimescaleDefaultID(1, timescale.BottomTier.Units);
            timescale.MiddleTier.Label = mppFile.DatePattern.GetTimescaleDefaultID(2, timescale.MiddleTier.Units);
            timescale.TopTier.Label    = mppFile.DatePattern.GetTimescaleDefaultID(3, timescale.TopTier.Units);
            float offset1 = TimescaleViewModel.getOffsetForDate(mppFile.EarliestStart, mppFile, timescale);
            float offset2 = TimescaleViewModel.getOffsetForDate(mppFile.EarliestStart.AddDays(1), mppFile, timescale);
            
            // Rescales Size so one day spans pixelsPerDay. If a day measures 20 pixels at Size 100
            // and the target is 100, Size becomes 500; the cast truncates toward zero.
            timescale.Size = (int)(100.0f * pixelsPerDay / (offset2 - offset1));
        }

        /// <summary>
        /// Shows tasks with needed outline level and hide others
        /// </summary>
        /// <param name="mppFile">MPP file</param>
        /// <param name="level">OutlineLevel to show</param>
        public static void ShowOutlineLevel(MPPFile mppFile, int level)
        {
            foreach (Task task in mppFile.AllTasks)
            {
                // Only the Collapsed flags change. Collapsed tasks above the requested level are
                // expanded, expanded tasks exactly at that level are collapsed, and deeper tasks
                // keep their state. With level 2, outline-1 tasks end expanded and outline-2 tasks
                // end collapsed.
                if (task.Collapsed && (task.OutlineLevel < level))
                {
                    task.Collapsed = false;
                }

                if (!task.Collapsed && (task.OutlineLevel == level))
                {
                    task.Collapsed = true;
                }
            }
        }

        /// <summary>
        /// Uncollapse all tasks
        /// </summary>
        /// <param name="mppFile">MPP file</param>
        public static void ShowAllLevels(MPPFile mppFile)
        {
            foreach (Task task in mppFile.AllTasks)
            {
                // Clears Collapsed on every task regardless of outline level.
                task.Collapsed = false;
            }
        }
    }
}
