using System;
using SolroTro.Models;

namespace Velvario.GlobalTemplate.Standard
{
    /// <summary>
    /// Extensions to the UPSClient library.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Get the index of the ProjectSummary.
        /// </summary>
        public static int GetProjectSummary(this TemplateOptions options)
        {
            // The stored value is text. The index comes from Global.StringToInt, and
            // SetProjectSummary writes back through Global.IntToString, so the two must stay
            // paired.
            return Global.StringToInt(options.ProjectSummary);
        }

        /// <summary>
        /// Get the index of the RiskManagement.
        /// </summary>
        public static int GetRiskManagement(this TemplateOptions options)
        {
            // Same text-to-index pairing as ProjectSummary, with SetRiskManagement writing back
            // through Global.IntToString.
            return Global.StringToInt(options.RiskManagement);
        }

        /// <summary>
        /// Get the index of the TaskMode.
        /// </summary>
        public static int GetTaskMode(this TemplateOptions options)
        {
            // Only the exact, case-sensitive text "Auto Scheduled" maps to 0. Every other value
            // maps to 1, including null, an empty string or a different casing. SetTaskMode writes
            // "Manually Scheduled" for any nonzero index, so reading and then writing again can
            // replace an unrecognised stored value.
            return options.TaskMode == "Auto Scheduled" ? 0 : 1;
        }

        /// <summary>
        /// Get the ID of the Max Cost Field.
        /// </summary>
        public static int GetMaxCostFieldId(this TemplateOptions options)
        {
            return options.MaxCostFieldId;
        }

        /// <summary>
        /// Get the index of the TasStatusMethod.
        /// </summary>
        public static int GetTaskStatusMethod(this TemplateOptions options)
        {
            return options.TaskStatusMethodIndex;
        }

        /// <summary>
        /// Get the flag for if this object has been modified.
        /// </summary>
        public static bool GetSetByUserFlag(this TemplateOptions options)
        {
            return options.SetByUser;
        }

        /// <summary>
        /// Determines if Sunday is a working day.
        /// </summary>
        public static bool GetWorkingSunday(this TemplateOptions options)
        {
            // WorkDays positions follow the GetWeekStart indexes: 0 is Sunday through 6 is
            // Saturday. The array needs at least 7 entries, or these accessors throw.
            return options.WorkDays[0];
        }

        /// <summary>
        /// Determines if Monday is a working day.
        /// </summary>
        public static bool GetWorkingMonday(this TemplateOptions options)
        {
            return options.WorkDays[1];
        }

        /// <summary>
        /// Determines if Tuesday is a working day.
        /// </summary>
        public static bool GetWorkingTuesday(this TemplateOptions options)
        {
            return options.WorkDays[2];
        }

        /// <summary>
        /// Determines if Wednesday is a working day.
        /// </summary>
        public static bool GetWorkingWednesday(this TemplateOptions options)
        {
            return options.WorkDays[3];
        }

        /// <summary>
        /// Determines if Thursday is a working day.
        /// </summary>
        public static bool GetWorkingThursday(this TemplateOptions options)
        {
            return options.WorkDays[4];
        }

        /// <summary>
        /// Determines if Friday is a working day.
        /// </summary>
        public static bool GetWorkingFriday(this TemplateOptions options)
        {
            return options.WorkDays[5];
        }

        /// <summary>
        /// Determines if Saturday is a working day.
        /// </summary>
        public static bool GetWorkingSaturday(this TemplateOptions options)
        {
            return options.WorkDays[6];
        }

        /// <summary>
        /// Get the index for WeekStart.
        /// </summary>
        public static int GetWeekStart(this TemplateOptions options)
        {
            switch (options.WeekStart)
            {
                case "Sunday":
                    return 0;
                case "Monday":
                    return 1;
                case "Tuesday":
                    return 2;
                case "Wednesday":
                    return 3;
                case "Thursday":
                    return 4;
                case "Friday":
                    return 5;
                case "Saturday":
                    return 6;
                default:
                    // Null or unrecognised text, such as "monday" in lower case, reads as 0
                    // (Sunday). This is indistinguishable from a real Sunday. Writing that index
                    // back through SetWeekStart stores "Sunday" and overwrites the original text.
                    return 0;
            } // switch
        }

        /// <summary>
        /// Get the index for the TaskType.
        /// </summary>
        public static int GetTaskType(this TemplateOptions options)
        {
            switch (options.TaskType)
            {
                case "Fixed Duration":
                    return 0;
                case "Fixed Work":
                    return 1;
                case "Fixed Units":
                    return 2;
                default:
                    // Null or unrecognised task type text reads as 0, the same index as "Fixed
                    // Duration". Writing it back through SetTaskType then stores "Fixed Duration".
                    return 0;
            } // switch
        }

        /// <summary>
        /// Get the currency code used.
        /// </summary>
        public static string GetCurrency(this TemplateOptions options)
        {
            return options.Currency;
        }

        /// <summary>
        /// Get the currency index used.
        /// </summary>
        public static int GetCurrencyIndex(this TemplateOptions options)
        {
            // The result depends on Currency being text that Global.CurrencyToInt recognises. A
            // code set through the string overload may not be in the list.
            return Global.CurrencyToInt(options.Currency);
        }

        /// <summary>
        /// Using the index value set the currency.
        /// </summary>
        public static void SetCurrency(this TemplateOptions options, int index)
        {
            // The index must be a valid position in Global.Currencies, or the lookup throws.
            // GetCurrencyIndex and this method only round-trip while both use that same list.
            options.Currency = Global.Currencies[index];
        }

        /// <summary>
        /// Set the project summary by the index.
        /// </summary>
        public static void SetProjectSummary(this TemplateOptions options, int index)
        {
            options.ProjectSummary = Global.IntToString(index);
        }

        /// <summary>
        /// Set the risk management by the index.
        /// </summary>
        public static void SetRiskManagement(this TemplateOptions options, int index)
        {
            options.RiskManagement = Global.IntToString(index);
        }

        /// <summary>
        /// Sets the TaskMode by the index.
        /// </summary>
        public static void SetTaskMode(this TemplateOptions options, int index)
        {
            options.TaskMode = index == 0 ? "Auto Scheduled" : "Manually Scheduled";
        }

        /// <summary>
        /// Set the TaskStatusMethod by the index.
        /// </summary>
        public static void SetTaskStatusMethod(this TemplateOptions options, int index)
        {
            // The index is stored as given, with no range check. Callers must pass a value valid
            // for their own list.
            options.TaskStatusMethodIndex = index;
        }

        /// <summary>
        /// Set the Max Cost Field.
        /// </summary>
        public static void SetMaxCostFieldId(this TemplateOptions options, int id)
        {
            // The id is stored without validation.
            options.MaxCostFieldId = id;
        }

        /// <summary>
        /// Sets the flag if this has been modified.
        /// </summary>
        public static void SetFlagSetByUser(this TemplateOptions options)
        {
            // This only ever sets the flag to true. Nothing in this class clears it.
            options.SetByUser = true;
        }

        /// <summary>
        /// Sets the task type by index.
        /// </summary>
        public static void SetTaskType(this TemplateOptions options, int index)
        {
            // An index outside 0 to 2 matches no case, so TaskType is left unchanged. The order
            // must match GetTaskType for a value to round-trip.
            switch (index)
            {
                case 0:
                    options.TaskType = "Fixed Duration";
                    break;
                case 1:
                    options.TaskType = "Fixed Work";
                    break;
                case 2:
                    options.TaskType = "Fixed Units";
                    break;
            } // switch
        }

        /// <summary>
        /// Set the week start by index.
        /// </summary>
        public static void SetWeekStart(this TemplateOptions options, int index)
        {
            // An index outside 0 to 6 matches no case, so WeekStart keeps its previous value with
            // no error raised. These indexes must stay in the same order as the cases in
            // GetWeekStart.
            switch (index)
            {
                case 0:
                    options.WeekStart = "Sunday";
                    break;
                case 1:
                    options.WeekStart = "Monday";
                    break;
                case 2:
                    options.WeekStart = "Tuesday";
                    break;
                case 3:
                    options.WeekStart = "Wednesday";
                    break;
                case 4:
                    options.WeekStart = "Thursday";
                    break;
                case 5:
                    options.WeekStart = "Friday";
                    break;
                case 6:
                    options.WeekStart = "Saturday";
                    break;
            } // switch
        }

        /// <summary>
        /// Flag the day as a work day or is down time.
        /// </summary>
        public static void SetWorkingSunday(this TemplateOptions options, bool value)
        {
            // Writes straight into the shared WorkDays array of this options object. SetByUser is
            // not set here; call SetFlagSetByUser separately if the change should count as a user
            // edit.
            options.WorkDays[0] = value;
        }

        /// <summary>
        /// Flag the day as a work day or is down time.
        /// </summary>
        public static void SetWorkingMonday(this TemplateOptions options, bool value)
        {
            options.WorkDays[1] = value;
        }

        /// <summary>
        /// Flag the day as a work day or is down time.
        /// </summary>
        public static void SetWorkingTuesday(this TemplateOptions options, bool value)
        {
            options.WorkDays[2] = value;
        }

        /// <summary>
        /// Flag the day as a work day or is down time.
        /// </summary>
        public static void SetWorkingWednesday(this TemplateOptions options, bool value)
        {
            options.WorkDays[3] = value;
        }

        /// <summary>
        /// Flag the day as a work day or is down time.
        /// </summary>
        public static void SetWorkingThursday(this TemplateOptions options, bool value)
        {
            options.WorkDays[4] = value;
        }

        /// <summary>
        /// Flag the day as a work day or is down time.
        /// </summary>
        public static void SetWorkingFriday(this TemplateOptions options, bool value)
        {
            options.WorkDays[5] = value;
        }

        /// <summary>
        /// Flag the day as a work day or is down time.
        /// </summary>
        public static void SetWorkingSaturday(this TemplateOptions options, bool value)
        {
            options.WorkDays[6] = value;
        }

        /// <summary>
        /// Sets the currency code to use.
        /// </summary>
        public static void SetCurrency(this TemplateOptions options, string value)
        {
            // The code is stored without checking it against Global.Currencies. GetCurrencyIndex
            // then relies on whatever Global.CurrencyToInt returns for a code that is not listed.
            options.Currency = value;
        }

        /// <summary>
        /// Set the members of the calendar to new objects.
        /// </summary>
        public static TemplateOptions.Calendar Clone(this TemplateOptions.Calendar calendar)
        {
            // Copying is delegated to Global.Clone. This overload is chosen by the static Calendar
            // type, including when called from the OrganizerItem overload.
            return Global.Clone(calendar);
        }

        /// <summary>
        /// Set the members of the table to new objects.
        /// </summary>
        public static TemplateOptions.Table Clone(this TemplateOptions.Table table)
        {
            return Global.Clone(table);
        }

        /// <summary>
        /// Clones a report.
        /// </summary>
        public static TemplateOptions.Report Clone(this TemplateOptions.Report report)
        {
            return Global.Clone(report);
        }

        /// <summary>
        /// Clones an item in the organizer.
        /// </summary>
        public static TemplateOptions.OrganizerItem Clone(this TemplateOptions.OrganizerItem item)
        {
            // Each case calls the typed Clone overload for that subtype. A null item, or an
            // OrganizerItem that is not a Calendar, Table or Report, returns null rather than
            // throwing. Callers must handle a null result.
            switch (item)
            {
                case TemplateOptions.Calendar calendar:
                    return Clone(calendar);

                case TemplateOptions.Table table:
                    return Clone(table);

                case TemplateOptions.Report report:
                    return Clone(report);

                default:
                    return null;
            } // switch
        }

        /// <summary>
        /// Get the start date as a datetime structure.
        /// </summary>
        public static DateTime GetStartDate(this TemplateOptions.Holiday holiday)
        {
            // Holiday dates are kept as text. Reading uses Global.StringToDate and writing uses
            // Global.DateToString, so a date set through SetStartDate reads back in the same form.
            return Global.StringToDate(holiday.StartDate);
        }

        /// <summary>
        /// Get the finish date as a datetime structure.
        /// </summary>
        public static DateTime GetFinishDate(this TemplateOptions.Holiday holiday)
        {
            // The finish date is read from the EndDate field.
            return Global.StringToDate(holiday.EndDate);
        }

        /// <summary>
        /// Get the yearly flag as a boolean.
        /// </summary>
        public static bool GetYearly(this TemplateOptions.Holiday holiday)
        {
            // Yearly is stored as text. This converts it with Global.StringToBool, the counterpart
            // of Global.BoolToString used by SetYearly.
            return Global.StringToBool(holiday.Yearly);
        }

        /// <summary>
        /// Set the date using a datetime structure.
        /// </summary>
        public static void SetStartDate(this TemplateOptions.Holiday holiday, DateTime date)
        {
            holiday.StartDate = Global.DateToString(date);
        }

        /// <summary>
        /// Set the date using a datetime structure.
        /// </summary>
        public static void SetFinishDate(this TemplateOptions.Holiday holiday, DateTime date)
        {
            // Writes the EndDate field, which GetFinishDate reads back.
            holiday.EndDate = Global.DateToString(date);
        }

        /// <summary>
        /// Set the yearly using a boolean.
        /// </summary>
        public static void SetYearly(this TemplateOptions.Holiday holiday, bool yearly)
        {
            holiday.Yearly = Global.BoolToString(yearly);
        }

        /// <summary>
        /// Get the index of the ScheduleType.
        /// </summary>
        public static int GetScheduleIndex(this TemplateOptions.ResourceOptions options)
        {
            // The schedule index is derived from the stored Type through Global.TypeToInt. The
            // mapping itself lives in Global.
            return Global.TypeToInt(options.Type);
        }

        /// <summary>
        /// Set each of the days of the week and there working hours.
        /// </summary>
        public static void SetSchedule(this TemplateOptions.ResourceOptions options, string d0, string d1, string d2, string d3, string d4, string d5, string d6)
        {
            // The seven day arguments are passed to Global.SetHours in the order given, unchanged.
            // Their order must match what SetHours expects.
            Global.SetHours(options, d0, d1, d2, d3, d4, d5, d6);
        }

        /// <summary>
        /// Set the schedule by the index value.
        /// </summary>
        public static void SetSchedule(this TemplateOptions.ResourceOptions options, int index)
        {
            // The index is handed to Global.SetHours as is. Any validation of its range happens
            // there.
            Global.SetHours(options, index);
        }
    } // class
} // namespace
