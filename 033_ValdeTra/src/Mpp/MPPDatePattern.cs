/*
 * Provides timescale label data for MPPDatePattern. It builds a catalogue of sample labels per
 * time unit on first use, measures and caches how wide each label ID renders, and computes a
 * column width that fits the bottom tier and the middle tier stacked above it. It also picks a
 * default label ID per tier and unit. GetTimescaleSamples triggers SetTimescaleSamples, whose
 * TimescaleSample objects format their text at once through GetTimescaleText. GetSize combines the
 * cached widths from GetIDSize with the span ratio from GetRatio and GetSeconds. Widths are
 * character counts times a fixed 8 units, not font measurements.
 */
using ValdeTra.Support.Collections;
using System;
using System.Resources;

namespace ValdeTra.Mpp
{
    public partial class MPPDatePattern
    {
        /// <summary>
        /// Lists all six orderings of the month, day and year components of a date.
        /// </summary>
        enum MDYOrder
        {
            MDY,
            DMY,
            DYM,
            MYD,
            YMD,
            YDM
        }

        /// <summary>
        /// Returns the sample list stored for the unit, building all nine lists on the first call.
        /// A unit not matched by the switch returns null. The same ArrayList instance is handed out
        /// on every call, so anything a caller adds or removes stays for later callers.
        /// </summary>
        public ArrayList GetTimescaleSamples(UnitsTypes mUnitType)
        {
            // The flag is set only at the end of SetTimescaleSamples, so an exception part-way
            // through leaves it false and the next call builds every list again.
            if (!IsTimescaleSamplesInitialized)
            {
                SetTimescaleSamples();
            }
            ArrayList result = null;
            switch (mUnitType)
            {
                case UnitsTypes.Minutes: result = TimescaleSampleMinutes; break;
                case UnitsTypes.Hours: result = TimescaleSampleHours; break;
                case UnitsTypes.Days: result = TimescaleSampleDays; break;
                case UnitsTypes.Weeks: result = TimescaleSampleWeeks; break;
                case UnitsTypes.ThirdsOfMonths: result = TimescaleSampleThirdsOfMonths; break;
                case UnitsTypes.Months: result = TimescaleSampleMonths; break;
                case UnitsTypes.Quarters: result = TimescaleSampleQuarters; break;
                case UnitsTypes.Years: result = TimescaleSampleYears; break;
                case UnitsTypes.HalfYears: result = TimescaleSampleHalfYears; break;
            }
            return result;
        }

        /// <summary>
        /// Fills nine lists, one per unit, reusing l, d, start, finish and unit, so each section
        /// must reassign all five before adding. The arguments after the ID are fixed text (null
        /// means render it), how many consecutive values to render, and the from-start, from-end
        /// and day-of-year suffix flags. Then come the sample moment, the range start and finish,
        /// and the unit. Each TimescaleSample formats its text inside its constructor, so
        /// GetTimescaleText and the suffix strings must already work when this runs.
        /// </summary>
        private void SetTimescaleSamples()
        {
            TimescaleSampleMinutes = new ArrayList();
            ArrayList l = TimescaleSampleMinutes;
            DateTime
                d = new DateTime(2014, 1, 28, 13, 45, 0),
                start = new DateTime(2014, 1, 28, 13, 45, 0),
                finish = new DateTime(2014, 1, 28, 13, 48, 0);
            UnitsTypes unit = UnitsTypes.Minutes;
            // With count 2 the label shows d and d plus one minute, then ', ...' because the
            // two-value constructor treats the count as the real count.
            l.Add(new TimescaleSample(this, 33, null, 2, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 34, null, 3, false, false, false, d, start, finish, unit));
            // From-start rows begin at d and render 2, 3 or 4 successive values, followed by a
            // space and the FromStart text.
            l.Add(new TimescaleSample(this, 36, null, 2, true, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 82, null, 3, true, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 83, null, 4, true, false, false, d, start, finish, unit));
            // From-end rows are shifted so their last value lands on finish, three minutes after
            // d. Count 2 starts at +2 and shows +2 and +3. Count 3 starts at +1 and shows +1 to
            // +3. Count 4 starts at d and shows +0 to +3.
            l.Add(new TimescaleSample(this, 37, null, 2, false, true, false, d.AddMinutes(2), start, finish, unit));
            l.Add(new TimescaleSample(this, 80, null, 3, false, true, false, d.AddMinutes(1), start, finish, unit));
            l.Add(new TimescaleSample(this, 81, null, 4, false, true, false, d, start, finish, unit));
            // Every list ends with an entry for ID 35, the same ID GetTimescaleDefaultID falls
            // back to. Its text argument is the member None rather than a literal null.
            l.Add(new TimescaleSample(this, 35,                        None, 0, false, false, false, d, start, finish, unit));

            TimescaleSampleHours = new ArrayList();
            l = TimescaleSampleHours;
            // Hours span three hours from d to finish, and the from-end rows below start two, one
            // and zero hours after d, so they all end on finish.
            unit = UnitsTypes.Hours;
            d = new DateTime(2014, 1, 28, 11, 0, 0);
            start = new DateTime(2014, 1, 28, 11, 0, 0);
            finish = new DateTime(2014, 1, 28, 14, 0, 0);
            l.Add(new TimescaleSample(this, 28, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 29, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 120, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 30, null, 2, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 31, null, 2, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 32, null, 2, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 38, null, 2, true, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 78, null, 3, true, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 79, null, 4, true, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 39, null, 2, false, true, false, d.AddHours(2), start, finish, unit));
            l.Add(new TimescaleSample(this, 76, null, 3, false, true, false, d.AddHours(1), start, finish, unit));
            l.Add(new TimescaleSample(this, 77, null, 4, false, true, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 35,                        None, 1, false, false, false, d, start, finish, unit));

            TimescaleSampleDays = new ArrayList();
            l = TimescaleSampleDays;
            unit = UnitsTypes.Days;
            d = new DateTime(2014, 1, 28, 0, 0, 0);
            start = new DateTime(2014, 1, 28, 0, 0, 0);
            // Days span three days from d to finish, giving the from-end rows the same +2, +1 and
            // +0 offsets as minutes and hours.
            finish = new DateTime(2014, 1, 31, 0, 0, 0);
            l.Add(new TimescaleSample(this, 22, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 111, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 23, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 112, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 113, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 114, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 108, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 109, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 110, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 105, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 106, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 107, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 121, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 24, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 25, null, 2, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 115, null, 2, false, false, false, d, start, finish, unit));
            // These rows start one day before d, so a count-3 label renders d minus one day, d,
            // and d plus one day.
            l.Add(new TimescaleSample(this, 18, null, 2, false, false, false, d.AddDays(-1), start, finish, unit));
            l.Add(new TimescaleSample(this, 19, null, 3, false, false, false, d.AddDays(-1), start, finish, unit));
            l.Add(new TimescaleSample(this, 119, null, 3, false, false, false, d.AddDays(-1), start, finish, unit));
            l.Add(new TimescaleSample(this, 20, null, 3, false, false, false, d.AddDays(-1), start, finish, unit));
            l.Add(new TimescaleSample(this, 26, null, 2, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 52, null, 2, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 27, null, 2, false, false, false, d, start, finish, unit));
            // This row starts 27 days before d and renders that day and the one after it.
            l.Add(new TimescaleSample(this, 21, null, 2, false, false, false, d.AddDays(-27), start, finish, unit));
            // Day-of-year rows render a single value 100 days after d with the DayOfYear suffix.
            // With count 1 no ', ...' is added.
            l.Add(new TimescaleSample(this, 117, null, 1, false, false, true, d.AddDays(+100), start, finish, unit));
            l.Add(new TimescaleSample(this, 116, null, 1, false, false, true, d.AddDays(+100), start, finish, unit));
            l.Add(new TimescaleSample(this, 118, null, 1, false, false, true, d.AddDays(+100), start, finish, unit));
            l.Add(new TimescaleSample(this, 40, null, 2, true, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 55, null, 3, true, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 56, null, 4, true, false, false, d, start, finish, unit));
            // From-end days start at +2, +1 and +0 days and end on finish, three days after d.
            l.Add(new TimescaleSample(this, 41, null, 2, false, true, false, d.AddDays(2), start, finish, unit));
            l.Add(new TimescaleSample(this, 53, null, 3, false, true, false, d.AddDays(1), start, finish, unit));
            l.Add(new TimescaleSample(this, 54, null, 4, false, true, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 35,                        None, 1, false, false, false, d, start, finish, unit));

            TimescaleSampleWeeks = new ArrayList();
            l = TimescaleSampleWeeks;
            unit = UnitsTypes.Weeks;
            // d and start fall on one day and finish is 21 days later. The from-end count-2 row at
            // d plus 14 days therefore shows +14 and +21 days, and the count-4 rows from d show 0,
            // 7, 14 and 21 days.
            d = new DateTime(2014, 1, 27, 0, 0, 0);
            start = new DateTime(2014, 1, 27, 0, 0, 0);
            finish = new DateTime(2014, 2, 17, 0, 0, 0);
            l.Add(new TimescaleSample(this, 12, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 13, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 14, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 15, null, 2, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 89, null, 2, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 16, null, 2, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 17, null, 2, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 87, null, 2, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 88, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 100, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 102, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 101, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 96, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 93, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 94, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 95, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 97, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 98, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 99, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 90, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 91, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 92, null, 1, false, false, false, d, start, finish, unit));
            // Rows with explicit text are stored as given, so their count and suffix flags have no
            // effect.
            l.Add(new TimescaleSample(this, 50, "1, 2, ... 52,1,2,...", 1, false, false, false, d, start, finish, unit));
            // The placeholder ddd is replaced by the first three characters of d's full weekday
            // name in Culture, so the example follows the configured language.
            l.Add(new TimescaleSample(this, 103, "ddd 1, ..., ddd 52, ddd 1, ...".Replace("ddd", d.ToString("dddd", Culture).Substring(0, 3)), 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 104, "1 1, ..., 7 1, 1 2, ..., 7 52", 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 42, null, 2, true, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 69, null, 4, true, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 70, null, 4, true, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 43, null, 2, false, true, false, d.AddDays(2 * 7), start, finish, unit));
            l.Add(new TimescaleSample(this, 67, null, 4, false, true, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 68, null, 4, false, true, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 35,                        None, 1, false, false, false, d, start, finish, unit));

            TimescaleSampleThirdsOfMonths = new ArrayList();
            l = TimescaleSampleThirdsOfMonths;
            unit = UnitsTypes.ThirdsOfMonths;
            // TimescaleSample.Init advances each rendered step for this unit by a fixed 10 days.
            d = new DateTime(2014, 1, 1, 0, 0, 0);
            start = new DateTime(2014, 1, 1, 0, 0, 0);
            finish = new DateTime(2014, 1, 1, 0, 0, 0);
            l.Add(new TimescaleSample(this, 136, null, 3, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 137, null, 3, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 138, null, 3, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 139, null, 3, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 140, null, 3, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 141, null, 2, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 142, null, 3, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 143, null, 3, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 144, null, 3, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 145, null, 3, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 146, null, 3, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 147, null, 3, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 148, null, 3, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 149, null, 2, false, false, false, d, start, finish, unit));
            // Uses the constructor that takes a separate real count. One value is rendered, but
            // the real count of 3 still makes Init append ', ...'.
            l.Add(new TimescaleSample(this, 150, null, 1, false, false, false, d, start, finish, unit, 3));
            l.Add(new TimescaleSample(this, 35,                        None, 1, false, false, false, d, start, finish, unit));

            // Months finish three months after d, and the from-end rows start at +2, +1 and +0
            // months.
            TimescaleSampleMonths = new ArrayList();
            l = TimescaleSampleMonths;
            unit = UnitsTypes.Months;
            d = new DateTime(2014, 1, 1, 0, 0, 0);
            start = new DateTime(2014, 1, 1, 0, 0, 0);
            finish = new DateTime(2014, 4, 1, 0, 0, 0);
            l.Add(new TimescaleSample(this, 7, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 8, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 9, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 10, null, 2, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 11, null, 2, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 57, null, 2, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 85, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 86, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 44, null, 2, true, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 60, null, 3, true, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 61, null, 4, true, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 45, null, 2, false, true, false, d.AddMonths(2), start, finish, unit));
            l.Add(new TimescaleSample(this, 58, null, 3, false, true, false, d.AddMonths(1), start, finish, unit));
            l.Add(new TimescaleSample(this, 59, null, 4, false, true, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 35,                        None, 1, false, false, false, d, start, finish, unit));

            // Quarters finish nine months after d. The from-end count-2 row at +6 months renders
            // +6 and +9 months and ends there.
            TimescaleSampleQuarters = new ArrayList();
            l = TimescaleSampleQuarters;
            unit = UnitsTypes.Quarters;
            d = new DateTime(2014, 1, 1, 0, 0, 0);
            start = new DateTime(2014, 1, 1, 0, 0, 0);
            finish = new DateTime(2014, 10, 1, 0, 0, 0);
            l.Add(new TimescaleSample(this, 2, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 3, null, 1, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 5, null, 2, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 4, null, 2, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 6, null, 2, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 62, null, 2, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 51, null, 2, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 46, null, 2, true, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 65, null, 4, true, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 66, null, 4, true, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 47, null, 2, false, true, false, d.AddMonths(6), start, finish, unit));
            l.Add(new TimescaleSample(this, 63, null, 4, false, true, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 64, null, 4, false, true, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 35,                        None, 1, false, false, false, d, start, finish, unit));

            // Half-year from-end rows, unlike those of the other units, are not shifted and start
            // at d.
            TimescaleSampleHalfYears = new ArrayList();
            l = TimescaleSampleHalfYears;
            unit = UnitsTypes.HalfYears;
            d = new DateTime(2014, 1, 1, 0, 0, 0);
            start = new DateTime(2014, 1, 1, 0, 0, 0);
            finish = new DateTime( 2003, 1, 1, 0, 0, 0);
            l.Add(new TimescaleSample(this, 123, null, 2, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 124, null, 2, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 125, null, 2, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 126, null, 2, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 127, null, 2, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 128, null, 2, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 129, null, 2, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 130, null, 3, true, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 131, null, 3, true, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 132, null, 3, true, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 133, null, 3, false, true, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 134, null, 3, false, true, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 135, null, 3, false, true, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 35,                        None, 1, false, false, false, d, start, finish, unit));

            // Year from-end rows start at +2, +1 and +0 years, the same offsets the other units
            // use.
            TimescaleSampleYears = new ArrayList();
            l = TimescaleSampleYears;
            unit = UnitsTypes.Years;
            d = new DateTime(2014, 1, 1, 0, 0, 0);
            start = new DateTime(2014, 1, 1, 0, 0, 0);
            finish = new DateTime(2005, 1, 1, 0, 0, 0);
            l.Add(new TimescaleSample(this, 0, null, 2, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 1, null, 2, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 75, null, 2, false, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 48, null, 2, true, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 73, null, 3, true, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 74, null, 4, true, false, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 49, null, 2, false, true, false, d.AddYears(2), start, finish, unit));
            l.Add(new TimescaleSample(this, 71, null, 3, false, true, false, d.AddYears(1), start, finish, unit));
            l.Add(new TimescaleSample(this, 72, null, 4, false, true, false, d, start, finish, unit));
            l.Add(new TimescaleSample(this, 35,                        None, 1, false, false, false, d, start, finish, unit));

            // Set only after all nine lists exist, so GetTimescaleSamples skips rebuilding from
            // now on.
            IsTimescaleSamplesInitialized = true;
        }

        /// <summary>
        /// Column width is the largest of three values: the widest bottom-tier label, the
        /// middle-tier label width divided among the bottom cells it spans, and MinSize. Example:
        /// bottom Days count 1 and middle Weeks count 1 give a ratio of 604800 / 86400 = 7. A
        /// middle width of 100 then needs ceil(100 / 7) = 15 per column, so with a bottom width of
        /// 40 the result is 40, or MinSize if that is larger.
        /// </summary>
        public int GetSize(Timescale mTimescale)
        {
            int result;

            int idSize = GetIDSize(mTimescale.BottomTier.Label);
            int middleIDSize = GetIDSize(mTimescale.MiddleTier.Label);
            // The bottom tier is passed first, so the ratio is the middle span over the bottom
            // span.
            double ratio = GetRatio(mTimescale.BottomTier.Units, mTimescale.BottomTier.Count, mTimescale.MiddleTier.Units, mTimescale.MiddleTier.Count);
            result = Math.Max(idSize, (int)Math.Ceiling(middleIDSize / ratio)); // stacking
            result = Math.Max(result, mTimescale.MinSize);

            return result;
        }

        /// <summary>
        /// Gives how many bottom-tier spans fit in one middle-tier span, using nominal seconds.
        /// Example: bottom Hours count 1 and middle Days count 1 give 86400 / 3600 = 24. The ratio
        /// is clamped to at least 1, so a middle tier finer than the bottom tier can never make
        /// GetSize divide by less than 1 and enlarge the width.
        /// </summary>
        private double GetRatio(UnitsTypes mUnit1, int mCount1, UnitsTypes mUnit2, int mCount2)
        {
            // Each seconds value is cast to double before it is multiplied by its count, so a
            // product such as a year's seconds times a large count cannot overflow int.
            double ratio = (double)GetSeconds(mUnit2) * mCount2 / ((double)GetSeconds(mUnit1) * mCount1);
            if (ratio < 1) ratio = 1;

            return ratio;
        }

        /// <summary>
        /// Returns the nominal length of one unit in seconds. Units from thirds of months upward
        /// use fixed day counts, so ratios between them are approximate. Any unit not listed counts
        /// as one second.
        /// </summary>
        private int GetSeconds(UnitsTypes mUnit)
        {
            int result;
            switch (mUnit)
            {
                case UnitsTypes.Minutes: result = 60; break;
                case UnitsTypes.Hours: result = 3600; break;
                case UnitsTypes.Days: result = 86400; break;
                case UnitsTypes.Weeks: result = 604800; break;
                case UnitsTypes.ThirdsOfMonths: result = 864000; break; // 10 days
                case UnitsTypes.Months: result = 2592000; break; // 30 days
                case UnitsTypes.Quarters: result = 7862400; break; // 91 days
                case UnitsTypes.HalfYears: result = 15724800; break; // 182 days
                case UnitsTypes.Years: result = 31536000; break; // 365 days
                default: result = 1; break;
            }
            return result;
        }

        /// <summary>
        /// Returns the width of the widest text the label ID produces, measured once and then read
        /// from UnitSizes. The probe covers 12 consecutive months, with seven moments two days
        /// apart in each. Offsets 0, 2, 4, 6, 8, 10 and 12 days leave remainders 0, 2, 4, 6, 1, 3
        /// and 5 mod 7, so all seven weekdays and all twelve month names are measured. baseDate and
        /// finish stay fixed for every probe.
        /// </summary>
        public int GetIDSize(int ID)
        {
            if (UnitSizes[ID] != null)
                return (int)UnitSizes[ID];
            else
            {
                int result;
                int maxWidth = 0;
                // The probe moment has two-digit hour and minute values, so time labels are
                // measured at full width.
                DateTime year = new DateTime(2006, 1, 10, 11, 22, 00);
                DateTime baseDate = new DateTime(1931, 1, 10, 0, 0, 00);
                DateTime finish = new DateTime(2028, 1, 10, 0, 0, 00);
                DateTime x = year;
                String s;
                for (int m = 0; m < 12; m++) // months
                {
                    for (int i = 0; i < 5 + 2; i++) // days of week
                    {
                        s = GetTimescaleText(ID, x, baseDate, finish);
                        maxWidth = Math.Max(maxWidth, GetStringWidth(s));
                        x = x.AddDays(2);
                    }
                    // x is reset to the month-advanced base instead of continuing on, so each
                    // month is probed on days 10 to 22 of that month.
                    year = year.AddMonths(1);
                    x = year;
                }
                result = maxWidth;
                // Caching by ID lets later calls skip the 84 GetTimescaleText calls (12 months
                // times 7 probes).
                UnitSizes[ID] = result;
                return result;
            }
        }

        /// <summary>
        /// Approximates width as 8 per character plus 8 on each side. For example, a 6-character
        /// label gives 6 * 8 + 16 = 64.
        /// </summary>
        private int GetStringWidth(String mText)
        {
            return mText.Length * 8 + 2 * 8; // padding
        }

        /// <summary>
        /// Chooses the label ID a tier shows by default for a unit. Only tiers 1 to 3 are mapped;
        /// any other tier, or a unit missing from the switch, falls back to 35.
        /// </summary>
        public int GetTimescaleDefaultID(int mTier, UnitsTypes mUnit)
        {
            int result = 35;
            switch ((int)mUnit)
            {
                case (int)UnitsTypes.Minutes:
                    switch (mTier)
                    {
                        case 1: result = 34; break;
                        case 2: result = 33; break;
                        case 3: result = 33; break;
                    }
                    break;
                case (int)UnitsTypes.Hours:
                    switch (mTier)
                    {
                        case 1: result = 32; break;
                        case 2: result = 30; break;
                        case 3: result = 31; break;
                    }
                    break;
                case (int)UnitsTypes.Days:
                    switch (mTier)
                    {
                        case 1: result = 20; break;
                        case 2: result = 23; break;
                        case 3: result = 23; break;
                    }
                    break;
                case (int)UnitsTypes.Weeks:
                    switch (mTier)
                    {
                        case 1: result = 17; break;
                        case 2: result = 13; break;
                        case 3: result = 12; break;
                    }
                    break;
                case (int)UnitsTypes.ThirdsOfMonths:
                    switch (mTier)
                    {
                        case 1: result = 137; break;
                        case 2: result = 144; break;
                        case 3: result = 137; break;
                    }
                    break;
                case (int)UnitsTypes.Months:
                    switch (mTier)
                    {
                        case 1: result = 10; break;
                        case 2: result = 9; break;
                        case 3: result = 7; break;
                    }
                    break;
                case (int)UnitsTypes.Quarters:
                    switch (mTier)
                    {
                        case 1: result = 5; break;
                        case 2: result = 2; break;
                        case 3: result = 3; break;
                    }
                    break;
                case (int)UnitsTypes.HalfYears:
                    switch (mTier)
                    {
                        case 1: result = 127; break;
                        case 2: result = 123; break;
                        case 3: result = 123; break;
                    }
                    break;
                case (int)UnitsTypes.Years:
                    switch (mTier)
                    {
                        case 1: result = 1; break;
                        case 2: result = 0; break;
                        case 3: result = 0; break;
                    }
                    break;
            }
            return result;
        }
    }
}
