/*
 * Holds a team's planning settings, working days, holidays, resource options and organizer data
 * (calendars, tables and reports), and converts them to and from JSON text with Newtonsoft.
 * fromJson and toJson never throw: bad or empty input gives null in one direction and an empty
 * string in the other. The constructors fill every list and the organizer, so a newly built object
 * has no null collections. JSON that sets one of them to null still replaces it.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SolroTro.Models
{
    public class TemplateOptions
    {
        #region fields ======================================================

        public string Currency { get; set; }
        public string WeekStart { get; set; }
        public string TaskType { get; set; }
        public string TaskMode { get; set; }
        public string ProjectSummary { get; set; }
        public string RiskManagement { get; set; }
        /// <summary>
        /// No length is enforced; the array starts null and keeps whatever length the JSON
        /// supplies.
        /// </summary>
        public bool[] WorkDays { get; set; }
        public int TaskStatusMethodIndex { get; set; }
        public int MaxCostFieldId { get; set; }
        public bool SetByUser { get; set; }
        public string ErrorMessage { get; set; }
        public int TeamId { get; set; }
        public string BusinessName { get; set; }
        public List<Holiday> Holidays { get; set; }
        public List<ResourceOptions> TeamOptions { get; set; }
        public bool TeamOptionsOnly { get; set; }

        public Organizer OrganizerData { get; set; }
        public string FileId { get; set; }
        public bool IsEditable { get; set; }
        #endregion ===========================================================

        /// <summary>
        /// Fills the collections before Newtonsoft sets properties. By default Newtonsoft adds JSON
        /// items into an existing list rather than replacing it, so these start empty and then
        /// receive the incoming entries.
        /// </summary>
        public TemplateOptions()
        {
            Holidays = new List<Holiday>();
            TeamOptions = new List<ResourceOptions>();
            OrganizerData = new Organizer();
        }

        #region json ========================================================

        public static TemplateOptions fromJson(string data)
        {
            // Null or empty text returns null without calling Newtonsoft.
            if (!string.IsNullOrEmpty(data))
            {
                try
                {
                    // The JSON text null also deserializes to null.
                    return JsonConvert.DeserializeObject<TemplateOptions>(data);
                }
                catch { ;}
            }
            // Reached for empty input and for any exception from deserializing, such as malformed
            // JSON or a type mismatch, so callers cannot tell these cases apart.
            return null;
        }

        public static string toJson(TemplateOptions data)
        {
            // A null argument skips serialization and yields an empty string, not the JSON text
            // null.
            if (data != null)
            {
                try
                {
                    return JsonConvert.SerializeObject(data);
                }
                catch { ;}
            }
            // Also reached if SerializeObject throws, for example on a self-referencing loop, so
            // an empty string means no JSON was produced.
            return string.Empty;
        }

        #endregion ============================================================

        #region Inner structures ============================================

        /// <summary>
        /// One resource's settings: identity, type, department, an hours array of unchecked length,
        /// and its own time-off entries in the Holiday shape.
        /// </summary>
        public class ResourceOptions
        {
            public int Id { get; set; }
            public string Email { get; set; }
            public string Name { get; set; }
            public string Type { get; set; }
            public string Department { get; set; }
            public int[] Hours { get; set; }
            public bool Deleted { get; set; }

            public List<Holiday> TimeOff { get; set; }

            public ResourceOptions()
            {
                TimeOff = new List<Holiday>();
            }
        }

        /// <summary>
        /// Dates and the yearly flag are kept as plain strings; nothing here parses or validates
        /// them.
        /// </summary>
        public class Holiday
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public string StartDate { get; set; }
            public string EndDate { get; set; }
            public string Yearly { get; set; }
        }

        /// <summary>
        /// Groups calendars, tables and reports; the constructor fills all three lists, so a new
        /// Organizer never has null lists.
        /// </summary>
        public class Organizer
        {
            public List<Calendar> Calendars { get; set; }
            public List<Table> Tables { get; set; }
            public List<Report> Reports { get; set; }

            public Organizer()
            {
                Calendars = new List<Calendar>();
                Tables = new List<Table>();
                Reports = new List<Report>();
            }
        }

        /// <summary>
        /// Shared base of Calendar, Table and Report; Renamed and Deleted are nullable, so each has
        /// three states: true, false and absent.
        /// </summary>
        public class OrganizerItem
        {
            public int ID { get; set; }
            public int TeamID { get; set; }
            public string Name { get; set; }
            public bool? Renamed { get; set; }
            public bool? Deleted { get; set; }
            /// <summary>
            /// Returns Name, which can be null, so formatting an item as text shows its name.
            /// </summary>
            public override string ToString()
            {
                return Name;
            }
        }

        public class Calendar : OrganizerItem
        {
            public List<CalendarException> Exceptions { get; set; }
            public List<CalendarWeek> WorkWeeks { get; set; }
            public Calendar()
            {
                Exceptions = new List<CalendarException>();
                WorkWeeks = new List<CalendarWeek>();
            }
        }

        /// <summary>
        /// One exception to a calendar, linked by CalendarID, with up to three From and To time
        /// pairs; the short fields are plain numbers with no range checks here.
        /// </summary>
        public class CalendarException
        {
            public int ID { get; set; }
            public int CalendarID { get; set; }
            public string Name { get; set; }
            /// <summary>
            /// DateTime is a value type, so a value missing from the JSON leaves DateTime.MinValue
            /// rather than null.
            /// </summary>
            public DateTime Start { get; set; }
            public DateTime End { get; set; }
            public bool IsWorking { get; set; }
            public DateTime FromTime1 { get; set; }
            public DateTime FromTime2 { get; set; }
            public DateTime FromTime3 { get; set; }
            public DateTime ToTime1 { get; set; }
            public DateTime ToTime2 { get; set; }
            public DateTime ToTime3 { get; set; }
            public short Units { get; set; }
            public short Every { get; set; }
            public short WeekDays { get; set; }
            public short MonthDay { get; set; }
            public short MonthWeek { get; set; }
            public short MonthWeekDay { get; set; }
            public DateTime YearDate { get; set; }
            public short YearMonth { get; set; }
            public bool? Deleted { get; set; }
        }

        /// <summary>
        /// One work week for a calendar, linked by CalendarID. For each of the seven days from
        /// Sunday to Saturday it holds an IsDefault flag, an IsWorking flag and three From and To
        /// time pairs.
        /// </summary>
        public class CalendarWeek
        {
            public int ID { get; set; }
            public int CalendarID { get; set; }
            public string Name { get; set; }
            public DateTime Start { get; set; }
            public DateTime End { get; set; }
            public bool SundayIsDefault { get; set; }
            public bool SundayIsWorking { get; set; }
            public DateTime SundayFromTime1 { get; set; }
            public DateTime SundayFromTime2 { get; set; }
            public DateTime SundayFromTime3 { get; set; }
            public DateTime SundayToTime1 { get; set; }
            public DateTime SundayToTime2 { get; set; }
            public DateTime SundayToTime3 { get; set; }
            public bool MondayIsDefault { get; set; }
            public bool MondayIsWorking { get; set; }
            public DateTime MondayFromTime1 { get; set; }
            public DateTime MondayFromTime2 { get; set; }
            public DateTime MondayFromTime3 { get; set; }
            public DateTime MondayToTime1 { get; set; }
            public DateTime MondayToTime2 { get; set; }
            public DateTime MondayToTime3 { get; set; }
            public bool TuesdayIsDefault { get; set; }
            public bool TuesdayIsWorking { get; set; }
            public DateTime TuesdayFromTime1 { get; set; }
            public DateTime TuesdayFromTime2 { get; set; }
            public DateTime TuesdayFromTime3 { get; set; }
            public DateTime TuesdayToTime1 { get; set; }
            public DateTime TuesdayToTime2 { get; set; }
            public DateTime TuesdayToTime3 { get; set; }
            public bool WednesdayIsDefault { get; set; }
            public bool WednesdayIsWorking { get; set; }
            public DateTime WednesdayFromTime1 { get; set; }
            public DateTime WednesdayFromTime2 { get; set; }
            public DateTime WednesdayFromTime3 { get; set; }
            public DateTime WednesdayToTime1 { get; set; }
            public DateTime WednesdayToTime2 { get; set; }
            public DateTime WednesdayToTime3 { get; set; }
            public bool ThursdayIsDefault { get; set; }
            public bool ThursdayIsWorking { get; set; }
            public DateTime ThursdayFromTime1 { get; set; }
            public DateTime ThursdayFromTime2 { get; set; }
            public DateTime ThursdayFromTime3 { get; set; }
            public DateTime ThursdayToTime1 { get; set; }
            public DateTime ThursdayToTime2 { get; set; }
            public DateTime ThursdayToTime3 { get; set; }
            public bool FridayIsDefault { get; set; }
            public bool FridayIsWorking { get; set; }
            public DateTime FridayFromTime1 { get; set; }
            public DateTime FridayFromTime2 { get; set; }
            public DateTime FridayFromTime3 { get; set; }
            public DateTime FridayToTime1 { get; set; }
            public DateTime FridayToTime2 { get; set; }
            public DateTime FridayToTime3 { get; set; }
            public bool SaturdayIsDefault { get; set; }
            public bool SaturdayIsWorking { get; set; }
            public DateTime SaturdayFromTime1 { get; set; }
            public DateTime SaturdayFromTime2 { get; set; }
            public DateTime SaturdayFromTime3 { get; set; }
            public DateTime SaturdayToTime1 { get; set; }
            public DateTime SaturdayToTime2 { get; set; }
            public DateTime SaturdayToTime3 { get; set; }
            public bool? Deleted { get; set; }
        }

        /// <summary>
        /// Table layout with a column list and display options, keeping EnglishName apart from the
        /// inherited Name.
        /// </summary>
        public class Table : OrganizerItem
        {
            public string EnglishName { get; set; }
            public bool AutoAdjust { get; set; }
            public short DateFormat { get; set; }
            public bool LockFirstColumn { get; set; }
            public bool ResourceFlag { get; set; }
            public short RowHeight { get; set; }
            public bool ShowInMenu { get; set; }
            public List<TableColumn> Columns { get; set; }
            public Table()
            {
                Columns = new List<TableColumn>();
            }
        }

        /// <summary>
        /// A table column linked to its table by TableID; FieldType is an int whose values are not
        /// defined here.
        /// </summary>
        public class TableColumn
        {
            public int ID { get; set; }
            public int TableID { get; set; }
            public string Title { get; set; }
            public short AlignData { get; set; }
            public short AlignTitle { get; set; }
            public int FieldType { get; set; }
            public bool TextWrapping { get; set; }
            public short Width { get; set; }
            public bool Wrapping { get; set; }
            public bool? Deleted { get; set; }
        }

        /// <summary>
        /// A report identified by a Guid as well as the inherited ID, with its Definition held as
        /// one string.
        /// </summary>
        public class Report : OrganizerItem
        {
            public Guid Guid { get; set; }
            public string Definition { get; set; }
            public DateTime ModifyDate { get; set; }
        }

        #endregion ============================================================
    }
}
