/*
 * Turns date text into a DateTime for a project file, trying the file's default date pattern, then
 * the round-trip "o" format, then general parsing, then MPPDate as a last resort. When the text
 * carries no time of day, the file's default start or end time is added, chosen by whether a
 * finish date is being parsed. HasTextExplicitTime decides that case and
 * AddDefaultStartOrEndTimeOfDay applies the time.
 */
using ValdeTra.Mpp;
using System;
using System.Globalization;
using System.Linq;

namespace ValdeTra.src.util
{
    public static class DateUtil
    {
        public static bool HasTextExplicitTime(String text, DateTime date, string[] timeSeparators = null)
        {
            timeSeparators = timeSeparators ?? new string[] { ":" };

            // Any non-midnight parsed time counts as explicit; a typed midnight is caught only by
            // the text check below.
            if (date.TimeOfDay.TotalSeconds != 0)
            {
                // Explicit time, parsed by .NET
                return true;
            }

            string[] dateTimeSeparators = new[] { "T", " ", "@" };
            var textSplitDateTime = text.Split(dateTimeSeparators, StringSplitOptions.RemoveEmptyEntries);
            // For example 'Mon 00:00' splits into 'Mon' and '00:00', and '00:00' splits on ':'
            // into two parts, so it counts as explicit although the parsed time is zero.
            return textSplitDateTime.Any(part => part.Split(timeSeparators, StringSplitOptions.RemoveEmptyEntries).Length > 1);
        }

        public static DateTime AddDefaultStartOrEndTimeOfDay(MPPFile mppFile, DateTime newDate, bool isFinishDate)
        {
            // The default DateTime, which a failed TryParse leaves, passes through with no time
            // added.
            if (newDate != new DateTime())
            {
                if (isFinishDate)
                {
                    // TimeOfDay is a value type, so this check fails only when DateTimeSettings is
                    // null.
                    if (mppFile.DateTimeSettings?.DefaultEndTimeAsDate.TimeOfDay != null)
                    {
                        newDate = newDate + mppFile.DateTimeSettings.DefaultEndTimeAsDate.TimeOfDay;
                    }
                }
                else
                {
                    if (mppFile.DateTimeSettings?.DefaultStartTimeAsDate.TimeOfDay != null)
                    {
                        newDate = newDate + mppFile.DateTimeSettings.DefaultStartTimeAsDate.TimeOfDay;
                    }
                }
            }

            return newDate;
        }

        public static bool ParseDate(MPPFile mppFile, string date, out DateTime newDate, bool isFinishDate = false)
        {
            bool ret_val = false;

            // The default entry of the view's pattern list is cast to DateFormat and its text is
            // used as the exact parse format.
            var patternField = (DateFormat)mppFile.OptionsViewDate.Patterns[mppFile.OptionsViewDate.Default];
            var dateformat = patternField.ToString();

            try
            {
                // first must check if this date is in our format, because we need to support all formats
                newDate = DateTime.ParseExact(date, dateformat, CultureInfo.CurrentCulture);
                if (mppFile.OptionsViewDate.Default == (int)DateType.dateTypeMFD && mppFile.ProjectHeader?.StartDate != null)
                {
                    //then we should use projeect start date year and month
                    newDate = new DateTime(mppFile.ProjectHeader.StartDate.Year, mppFile.ProjectHeader.StartDate.Month, newDate.Day);
                    if (isFinishDate && mppFile.DateTimeSettings?.DefaultEndTimeAsDate.TimeOfDay != null)
                    {
                        newDate = newDate + mppFile.DateTimeSettings.DefaultEndTimeAsDate.TimeOfDay;
                    }
                }

                else if (!patternField.HasTime && !HasTextExplicitTime(date, newDate))
                {
                    newDate = AddDefaultStartOrEndTimeOfDay(mppFile, newDate, isFinishDate);
                }

                ret_val = true;
            }

            catch
            {
                try
                {
                    newDate = DateTime.ParseExact(date, "o", CultureInfo.CurrentCulture);
                    if (!HasTextExplicitTime(date, newDate))
                    {
                        newDate = AddDefaultStartOrEndTimeOfDay(mppFile, newDate, isFinishDate);
                    }
                    // A match here returns at once, skipping the MPPDate attempt.
                    return true;
                }
                catch { }

                // On failure newDate is DateTime's default, which the call below leaves unchanged.
                ret_val = DateTime.TryParse(date, out newDate);
                if (!HasTextExplicitTime(date, newDate))
                {
                    newDate = AddDefaultStartOrEndTimeOfDay(mppFile, newDate, isFinishDate);
                }
            }

            // Last Ditch Attempt
            if (!ret_val && mppFile != null)
            {
                try
                {
                    MPPDate d = new MPPDate(mppFile, date, false);
                    newDate = d.Date;
                    // Success needs MPPDate to report the text both correct and in range; an
                    // exception keeps the earlier failed result and newDate.
                    ret_val = d.correct && d.inrange;
                }
                catch (Exception)
                {
                }
            }

            return ret_val;
        }
    }
}
