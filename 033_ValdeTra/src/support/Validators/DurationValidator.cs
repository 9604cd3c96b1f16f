/*
 * Turns typed duration text such as "3 days" into a Duration by splitting it into digits and unit
 * text. The unit text is matched against spellings looked up in the file's language table. The
 * constructor taking a file builds the lists of accepted spellings for minutes, hours, days,
 * weeks, months and the EDay unit. It also builds one DurationTimeUnits per unit kind from the
 * index set in the file's edit options, and a match on any spelling returns that kind's object.
 * GetValidatedUserInput and IsValidInput share ParseInput, which throws a FormatException with a
 * localized message on bad text.
 */
using ValdeTra.Mpp;
using ValdeTra.Support;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ValdeTra.support.Validators
{
    public class DurationValidator : IValidator
    {
        /// <summary>
        /// Each list holds six looked-up spellings: the singular and plural key for each of the
        /// indices 0, 1 and 2.
        /// </summary>
        private readonly List<string> m_DayList;
        private readonly List<string> m_HourList;
        private readonly List<string> m_MinList;
        private readonly List<string> m_MonthList;
        private readonly List<string> m_WeekList;
        private readonly List<string> m_EDaysList;


        /// <summary>
        /// These objects are what a match returns. Any accepted spelling of a kind maps to the
        /// single pair of spellings picked by the edit options.
        /// </summary>
        private DurationTimeUnits m_UserSettedTimeUnitsDays;
        private DurationTimeUnits m_UserSettedTimeUnitsHours;
        private DurationTimeUnits m_UserSettedTimeUnitsMinutes;
        private DurationTimeUnits m_UserSettedTimeUnitsMonths;
        private DurationTimeUnits m_UserSettedTimeUnitsWeeks;
        private DurationTimeUnits m_UserSettedTimeUnitsEDays;

        /// <summary>
        /// Protected so a subclass can reach the language table for its own error message and unit
        /// lookups.
        /// </summary>
        protected MPPFile m_File;

        /// <summary>
        /// Leaves m_File and all lists null, while ParseInput and GetTimeUnit rely on the lists and
        /// file that only the other constructor fills.
        /// </summary>
        public DurationValidator()
        { }

        public DurationValidator(MPPFile file)
        {
            m_MinList = new List<string>();
            m_HourList = new List<string>();
            m_MonthList = new List<string>();
            m_WeekList = new List<string>();
            m_DayList = new List<string>();
            m_EDaysList = new List<string>();

            // Must be set before the Set calls below, because each of them reads m_File.Lang and
            // SetUserTimeUnits also reads m_File.Options.
            m_File = file;

            SetMinutesValues();
            SetHoursValues();
            SetDaysValues();
            SetWeeksValues();
            SetMonthsValues();
            SetUserTimeUnits();
            SetEDaysValues();

        }

        private void SetMonthsValues()
        {
            // Looks up keys "kDate_0_Mon", "kDate_0_Mons" and so on through "kDate_2_Mons", adding
            // six entries in that order.
            for (int i = 0; i <= 2; i++)
            {
                m_MonthList.Add(m_File.Lang.ValueForKey("kDate_" + i.ToString() + "_Mon"));
                m_MonthList.Add(m_File.Lang.ValueForKey("kDate_" + i.ToString() + "_Mons"));
            }
        }

        private void SetWeeksValues()
        {
            for (int i = 0; i <= 2; i++)
            {
                m_WeekList.Add(m_File.Lang.ValueForKey("kDate_" + i.ToString() + "_Wk"));
                m_WeekList.Add(m_File.Lang.ValueForKey("kDate_" + i.ToString() + "_Wks"));
            }
        }

        private void SetDaysValues()
        {
            for (int i = 0; i <= 2; i++)
            {
                m_DayList.Add(m_File.Lang.ValueForKey("kDate_" + i.ToString() + "_Day"));
                m_DayList.Add(m_File.Lang.ValueForKey("kDate_" + i.ToString() + "_Days"));
            }
        }

        private void SetHoursValues()
        {
            for (int i = 0; i <= 2; i++)
            {
                m_HourList.Add(m_File.Lang.ValueForKey("kDate_" + i.ToString() + "_Hr"));
                m_HourList.Add(m_File.Lang.ValueForKey("kDate_" + i.ToString() + "_Hrs"));
            }
        }

        private void SetMinutesValues()
        {
            for (int i = 0; i <= 2; i++)
            {
                m_MinList.Add(m_File.Lang.ValueForKey("kDate_" + i.ToString() + "_Min"));
                m_MinList.Add(m_File.Lang.ValueForKey("kDate_" + i.ToString() + "_Mins"));
            }
        }

        private void SetEDaysValues()
        {
            for (int i = 0; i <= 2; i++)
            {
                m_EDaysList.Add(m_File.Lang.ValueForKey("kDate_" + i.ToString() + "_EDay"));
                m_EDaysList.Add(m_File.Lang.ValueForKey("kDate_" + i.ToString() + "_EDays"));
            }
        }

        /// <summary>
        /// Each kind uses its option value as the key index. For example, a TimeUnits_Minutes value
        /// of 1 gives the keys "kDate_1_Min" and "kDate_1_Mins".
        /// </summary>
        private void SetUserTimeUnits()
        {
            m_UserSettedTimeUnitsMinutes = new DurationTimeUnits(
                m_File.Lang.ValueForKey("kDate_" + m_File.Options.Edit.TimeUnits_Minutes.ToString() + "_Min"),
                m_File.Lang.ValueForKey("kDate_" + m_File.Options.Edit.TimeUnits_Minutes.ToString() + "_Mins")
                );

            m_UserSettedTimeUnitsHours = new DurationTimeUnits(
                m_File.Lang.ValueForKey("kDate_" + m_File.Options.Edit.TimeUnits_Hours.ToString() + "_Hr"),
                m_File.Lang.ValueForKey("kDate_" + m_File.Options.Edit.TimeUnits_Hours.ToString() + "_Hrs")
                );

            m_UserSettedTimeUnitsDays = new DurationTimeUnits(
                m_File.Lang.ValueForKey("kDate_" + m_File.Options.Edit.TimeUnits_Days.ToString() + "_Day"),
                m_File.Lang.ValueForKey("kDate_" + m_File.Options.Edit.TimeUnits_Days.ToString() + "_Days")
                );

            m_UserSettedTimeUnitsWeeks = new DurationTimeUnits(
                m_File.Lang.ValueForKey("kDate_" + m_File.Options.Edit.TimeUnits_Weeks.ToString() + "_Wk"),
                m_File.Lang.ValueForKey("kDate_" + m_File.Options.Edit.TimeUnits_Weeks.ToString() + "_Wks")
                );

            m_UserSettedTimeUnitsMonths = new DurationTimeUnits(
                m_File.Lang.ValueForKey("kDate_" + m_File.Options.Edit.TimeUnits_Months.ToString() + "_Mon"),
                m_File.Lang.ValueForKey("kDate_" + m_File.Options.Edit.TimeUnits_Months.ToString() + "_Mons")
                );

            // The EDay unit takes its index from the TimeUnits_Days option, not from a separate
            // setting.
            m_UserSettedTimeUnitsEDays = new DurationTimeUnits(
                m_File.Lang.ValueForKey("kDate_" + m_File.Options.Edit.TimeUnits_Days.ToString() + "_EDay"),
                m_File.Lang.ValueForKey("kDate_" + m_File.Options.Edit.TimeUnits_Days.ToString() + "_EDays")
                );
        }

        /// <summary>
        /// Any FormatException from ParseInput reaches the caller unchanged.
        /// </summary>
        public virtual Duration GetValidatedUserInput(string input)
        {
            DurationTimeUnits timeUnit;
            float parsedNumber;

            ParseInput(input, out timeUnit, out parsedNumber);

            var validatedDuration = new Duration(parsedNumber, timeUnit);

            return validatedDuration;
        }

        /// <summary>
        /// Returns false for any exception, which includes the NullReferenceException raised when
        /// input is null.
        /// </summary>
        public bool IsValidInput(string input)
        {
            DurationTimeUnits timeUnit;
            float parsedNumber;
            try
            {
                ParseInput(input, out timeUnit, out parsedNumber);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void ParseInput(string input, out DurationTimeUnits timeUnit, out float parsedNumber)
        {
            // Spaces are removed and case is lowered before splitting, so "3 D" is handled like
            // "3d".
            input = input.Replace(" ", "");
            input = input.ToLower();

            string number = "";

            var i = 0;
            // i advances only past non-number characters; a matched character is removed from
            // position i. For example "3d4" gives number "34" with "d" as
            // the unit text.
            while (i < input.Length)
            {
                if (Char.IsDigit(input[i]) || input[i].Equals('.') || input[i].Equals(','))
                {
                    number = number + input[i];
                    input = input.Remove(i, 1);
                }
                else
                {
                    i++;
                }
            }

            // Starts as a non-null unit with null spellings, so text that is only a number, like
            // "5", passes the null check below and keeps this unit.
            timeUnit = new DurationTimeUnits(null, null);

            // Every '?' is removed, but only when one sits at the start or end. For example, "d?"
            // becomes "d", while "d?d" is kept and then fails to match.
            if (input.StartsWith("?") || input.EndsWith("?"))
            {
                input = input.Replace("?", "");
            }

            if (input != "")
            {
                // Returns null when no list matches, which makes the check below throw.
                timeUnit = GetTimeUnit(input);
            }
            // Only a decimal point is allowed, in the current culture's format. Signs and
            // thousands separators fail, so "1,5" fails under a culture whose separator is '.'. An
            // empty number, as in "d", also fails.
            if (timeUnit == null || !float.TryParse(number, NumberStyles.AllowDecimalPoint, CultureInfo.CurrentCulture, out parsedNumber))
            {
                throw new FormatException(m_File.Lang.ValueForKey("kDuration_ErrorMessage"));
            }
        }

        /// <summary>
        /// Lists are checked in a fixed order and the first match wins, so a spelling found in
        /// several lists maps to the earliest kind checked.
        /// </summary>
        protected DurationTimeUnits GetTimeUnit(string timeUnit)
        {
            if (IsStringInList(m_MinList, timeUnit))
            {
                return m_UserSettedTimeUnitsMinutes;
            }

            if (IsStringInList(m_HourList, timeUnit))
            {
                return m_UserSettedTimeUnitsHours;
            }

            if (IsStringInList(m_DayList, timeUnit))
            {
                return m_UserSettedTimeUnitsDays;
            }

            if (IsStringInList(m_WeekList, timeUnit))
            {
                return m_UserSettedTimeUnitsWeeks;
            }

            if (IsStringInList(m_MonthList, timeUnit))
            {
                return m_UserSettedTimeUnitsMonths;
            }

            if (IsStringInList(m_EDaysList, timeUnit))
            {
                return m_UserSettedTimeUnitsEDays;
            }

            return null;
        }

        /// <summary>
        /// Compares ordinally, ignoring case, against each entry in turn.
        /// </summary>
        private bool IsStringInList(List<string> timeUnitsList, string timeUnit)
        {
            foreach (var tu in timeUnitsList)
            {
                if (string.Equals(timeUnit, tu, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
