/*
 * Tracks one team member's assignments, keyed by the Email field, and answers schedule questions
 * against them: whether a date span is over-allocated or falls in time off, which spans of two
 * assignments overlap with a combined Peak above 1, and a status plus text details for a single
 * day. SetProjects must run first to load the member's assignments; until then every assignment
 * query sees an empty array. Holidays and personal time off are read from Global on each call and
 * turned into concrete dates by GetHolidayDate. Working days come from the resource's calendar in
 * the project file exposed by TeamSchedulingAppInterop.
 */
namespace Velvario.TeamScheduling
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using API.Models;
    using Models;
    using GlobalTemplate.Standard;
    using ValdeTra.Mpp;
    using ValdeTra.src.support.Tracking;
    using ValdeTra.Support.Collections;
    using static SolroTro.Models.TemplateOptions;

    public class TeamMemberWorkScheduleCalendar
    {
        /// <summary>
        /// Status codes returned by MPXCalendar.GetWorkingStatus. GetDayStatus treats 2, 3 and 5 as
        /// non-working days, and the detail builders use 0, 1 and 4 versus 2, 3 and 5 to pick which
        /// calendar rule to name.
        /// </summary>
        private const int WorkingOnDefaultWorkWeek = 0;
        private const int WorkingOnException = 1;
        private const int NonWorkingOnDefaultWorkWeek = 2;
        private const int NonWorkingOnException = 3;
        private const int WorkingOnNonDefaultWorkWeek = 4;
        private const int NonWorkingOnNonDefaultWorkWeek = 5;

        /// <summary>
        /// Matched exactly against assignment emails in SetProjects and against lowercased resource
        /// emails in GetResourceCalendar, so a resource calendar is found only when this value is
        /// already lowercase; it is also the key for personal time off in
        /// Global.GetResourceOptions.
        /// </summary>
        public string Email;
        /// <summary>
        /// Empty until SetProjects replaces it, so queries made before that report no assignments
        /// rather than failing on null.
        /// </summary>
        private AssignmentInfo[] m_Assignments = new AssignmentInfo[0];

        public TeamMemberWorkScheduleCalendar()
        {
        }

        /// <summary>
        /// Returns null for a null resource. Wraps each stored assignment in a ResourceAssignment
        /// spanning its start and finish dates, keeps the original AssignmentInfo in Tag, and adds
        /// only those not flagged unscheduled to Scheduled, widening EarliestStart and LatestFinish
        /// to their dates.
        /// </summary>
        public AssignmentsRollup GetAssignmentsRollup(Resource teamMemberResource)
        {
            if (teamMemberResource == null)
                return null;
            var result = new AssignmentsRollup(teamMemberResource, 0, true);
            result.Scheduled = new List<ResourceAssignment>();
            // Unscheduled stays empty and RowsUnscheduled is set to zero, because the loop below
            // skips unscheduled items.
            result.Unscheduled = new ArrayList();

            var ras = from ra in m_Assignments
                select new ResourceAssignment(teamMemberResource, ra.StartDate, ra.FinishDate) {Tag = ra};
            foreach (var ra in ras)
            {
                if (ra.IsUnscheduled == false)
                {
                    result.Scheduled.Add(ra);
                    if (ra.Start.Date < result.EarliestStart)
                        result.EarliestStart = ra.Start.Date;
                    if (ra.Finish.Date > result.LatestFinish)
                        result.LatestFinish = ra.Finish.Date;
                }
            }

            // Called only after every scheduled item has been added, and before CalculateRows.
            result.ConcatScheduled();
            result.RowsUnscheduled = 0;

            result.CalculateRows();

            return result;
        }

        /// <summary>
        /// Collects assignments whose span touches or overlaps start–finish and sums their Peak
        /// over the whole window, even when they do not overlap each other: Peaks of 0.6 on Monday
        /// and 0.6 on Thursday inside a Monday–Friday window give 1.2, so the result is true. The
        /// out array holds those assignments only when true; otherwise it is empty.
        /// </summary>
        public bool IsOverallocated(DateTime start, DateTime finish, out AssignmentInfo[] overlappedAssignments)
        {
            var overlappingAssignments = m_Assignments.Where(assignment => IntervalsOverlap(start, finish, assignment.StartDate, assignment.FinishDate)).ToArray();
            if (overlappingAssignments.Length == 0)
            {
                overlappedAssignments = new AssignmentInfo[0];
                return false;
            }

            var sum = overlappingAssignments.Sum(assignment => assignment.Peak);
            var overAllocated = sum > 1;
            if (overAllocated)
                overlappedAssignments = overlappingAssignments;
            else
                overlappedAssignments = new AssignmentInfo[0];

            return overAllocated;
        }

        /// <summary>
        /// Unlike IsInTimeOff, any overlap counts here. Each entry's start is resolved in start's
        /// year and its end in finish's year, ending at 23:59:59 of the end day. Global holidays
        /// are compared with the full times, personal time off with start.Date and finish.Date.
        /// Holidays come first in the out array.
        /// </summary>
        public bool IsOverlappingTimeOffHoliday(DateTime start, DateTime finish, out Holiday[] overlappingTimeOffs)
        {
            var overlappingHolidays = Global.GetGlobalHolidays().Where(holiday =>
            {
                var holidayStart = GetHolidayDate(holiday.StartDate, holiday.Yearly, start.Year, false);
                var holidayFinish = GetHolidayDate(holiday.EndDate, holiday.Yearly, finish.Year, true);
                return IntervalsOverlap(start, finish, holidayStart, holidayFinish);
            }).ToArray();

            var overlappingPersonalTimeOff = Global.GetResourceOptions(Email).TimeOff.Where(timeOff =>
            {
                var timeOffStart = GetHolidayDate(timeOff.StartDate, timeOff.Yearly, start.Year, false);
                var timeOffFinish = GetHolidayDate(timeOff.EndDate, timeOff.Yearly, finish.Year, true);
                return IntervalsOverlap(start.Date, finish.Date, timeOffStart, timeOffFinish);
            }).ToArray();
            var result = overlappingHolidays.Concat(overlappingPersonalTimeOff).ToArray();
            overlappingTimeOffs = result;
            return result.Length != 0;
        }

        /// <summary>
        /// Returns the stored array itself, not a copy.
        /// </summary>
        public AssignmentInfo[] GetAllAssignments()
        {
            return m_Assignments;
        }

        /// <summary>
        /// Uses the range overloads, which need a single holiday or time-off entry to cover the
        /// whole start–finish span; a span that only partly overlaps one returns false.
        /// </summary>
        public bool IsInTimeOff(DateTime start, DateTime finish)
        {
            var holidays = GetHolidays(start, finish);
            if (holidays.Length > 0)
                return true;
            var personalTimeOffs = GetTimeOffs(start, finish);
            if (personalTimeOffs.Length > 0)
                return true;
            return false;
        }

        /// <summary>
        /// Checks in a fixed order and returns at the first match: a non-working day on the
        /// resource calendar, then assignments (Overallocated when their Peak sum exceeds 1, else
        /// Assigned), then global holidays, then personal time off, else Free. An assignment
        /// therefore hides a holiday on the same day.
        /// </summary>
        public DayStatusValues GetDayStatus(DateTime day, out string details)
        {
            var sb = new StringBuilder();
            var resourceCalendar = GetResourceCalendar();
            MPXCalendarException workingException = null;
            MPXCalendarWorkWeek workWeek = null;
            // Stays -1 when no calendar is found, which matches none of the status codes.
            var statusBasedOnCalendar = -1;
            if (resourceCalendar != null)
            {
                statusBasedOnCalendar = resourceCalendar.GetWorkingStatus(day, out workingException, out workWeek);
                if (statusBasedOnCalendar == NonWorkingOnDefaultWorkWeek ||
                    statusBasedOnCalendar == NonWorkingOnException ||
                    statusBasedOnCalendar == NonWorkingOnNonDefaultWorkWeek)
                {
                    details = GetNonWorkingTimeDetails(resourceCalendar, day, statusBasedOnCalendar, workingException, workWeek);
                    return DayStatusValues.NonWorking;
                }
            }

            var assignments = m_Assignments.Where(assignment =>
            {
                // The day spans 00:00:00 to 23:59:59 and assignments are compared by date only, so
                // an assignment that ends at 09:00 still marks its whole finish day.
                var dayStart = day.Date;
                var dayFinish = day.Date.AddDays(1).AddSeconds(-1);
                return IntervalsOverlap(dayStart, dayFinish, assignment.StartDate.Date, assignment.FinishDate.Date);
            }).ToArray();
            if (assignments.Length > 0)
            {
                details = GetAssignedDetails(assignments);

                var sumPeak = assignments.Sum(assignment => assignment.Peak);
                if (sumPeak > 1)
                    return DayStatusValues.Overallocated;
                return DayStatusValues.Assigned;
            }

            var holidays = GetHolidays(day);
            if (holidays.Length > 0)
            {
                details = GetHolidayDetails(holidays);
                return DayStatusValues.TimeOff;
            }

            var timeOffs = GetTimeOffs(day);
            if (timeOffs.Length > 0)
            {
                details = GetTimeOffDetails(timeOffs);
                return DayStatusValues.TimeOff;
            }


            // With no calendar a free day gets empty details; otherwise the details list that
            // day's working hours and the calendar rule behind them.
            if (resourceCalendar == null)
                details = string.Empty;
            else
                details = GetWorkingTimeDetails(resourceCalendar, day, statusBasedOnCalendar, workingException, workWeek);
            return DayStatusValues.Free;
        }

        /// <summary>
        /// Replaces the stored assignments with those from all projects whose Email equals this
        /// member's Email exactly, case included; assignments of other members are dropped.
        /// </summary>
        internal void SetProjects(ProjectInfo[] projects)
        {
            var assignments = new List<AssignmentInfo>();
            foreach (var project in projects)
            {
                foreach (var assignment in project.Assignments)
                {
                    if (assignment.Email == Email)
                        assignments.Add(assignment);
                }
            }

            m_Assignments = assignments.ToArray();
        }

        /// <summary>
        /// Writes each project name on its own line, followed by its task names indented four
        /// spaces, grouping by the project of each assignment's task. GroupBy runs lazily inside
        /// the foreach, so a failed task or project lookup is logged and the text built so far is
        /// returned.
        /// </summary>
        private string GetAssignedDetails(AssignmentInfo[] assignmentInfo)
        {
            var details = new StringBuilder();
            try
            {
                var groupByProjectId = assignmentInfo.GroupBy(assignment =>
                {
                    var task = TeamWorkSchedule.Instance.GetTaskById(assignment.TeamTaskId);
                    return task.TeamProjectId;
                });

                foreach (var assignmentGroup in groupByProjectId)
                {
                    var project = TeamWorkSchedule.Instance.GetProjectById(assignmentGroup.Key);
                    details.AppendLine(project.Name);
                    foreach (var assignment in assignmentGroup)
                    {
                        var task = TeamWorkSchedule.Instance.GetTaskById(assignment.TeamTaskId);
                        details.AppendLine(string.Format("    {0}", task.Name));
                    }
                }
            }
            catch (Exception ex)
            {
                Tracking.WriteLocalLogError(ex);
            }

            return details.ToString();
        }

        /// <summary>
        /// On equal values both helpers return a.
        /// </summary>
        private static DateTime MaxDate(DateTime a, DateTime b)
        {
            if (b > a)
                return b;
            return a;
        }

        private static DateTime MinDate(DateTime a, DateTime b)
        {
            if (b < a)
                return b;
            return a;
        }

        /// <summary>
        /// Compares each pair of assignments once, each one only with those after it, and records
        /// their shared span when they strictly overlap and their two Peaks sum above 1. Example:
        /// 1–10 at 0.7 and 5–15 at 0.5 give a range of 5–10. Assignments that only touch at an
        /// endpoint give nothing, and neither do three at 0.4 each, because each pair sums to 0.8.
        /// Ranges are not merged and may repeat.
        /// </summary>
        public DateRange[] GetOverallocationIntervals()
        {
            var overAllocationRanges = new List<DateRange>();
            for (int assignmentIndex = 0; assignmentIndex < m_Assignments.Length; assignmentIndex++)
            {
                var currentAssignment = m_Assignments[assignmentIndex];
                var overlappingAssignments = from assn in m_Assignments.Skip(assignmentIndex + 1)
                    where
                        currentAssignment.StartDate < assn.FinishDate &&
                        assn.StartDate < currentAssignment.FinishDate &&
                        currentAssignment.Peak + assn.Peak > 1
                    select assn;

                foreach (var overlappingAssignment in overlappingAssignments)
                {
                    overAllocationRanges.Add(new DateRange
                    {
                        Start = MaxDate(currentAssignment.StartDate, overlappingAssignment.StartDate),
                        Finish = MinDate(currentAssignment.FinishDate, overlappingAssignment.FinishDate),
                    });
                }
            }

            var result = overAllocationRanges.ToArray();
            return result;
        }

        /// <summary>
        /// Shows the raw stored StartDate and EndDate strings, not the year-resolved dates, one
        /// entry per line indented four spaces.
        /// </summary>
        private static string GetHolidayDetails(Holiday[] holidays)
        {
            var sb = new StringBuilder();
            var detailsArr = holidays.Select(holiday => string.Format("'{0}' holiday ({1} - {2})", holiday.Name, holiday.StartDate, holiday.EndDate));
            foreach (var row in detailsArr)
            {
                sb.AppendLine("    " + row);
            }

            var result = sb.ToString();
            return result;
        }

        private static string GetTimeOffDetails(Holiday[] timeOffs)
        {
            var sb = new StringBuilder();
            var detailsArr = timeOffs.Select(
                timeOff => string.Format("'{0}' time-off ({1} - {2})", timeOff.Name, timeOff.StartDate, timeOff.EndDate));
            foreach (var row in detailsArr)
            {
                sb.AppendLine("    " + row);
            }

            var result = sb.ToString();
            return result;
        }

        /// <summary>
        /// Produces a single line, without a trailing newline, naming the calendar rule that makes
        /// the day non-working, using localized templates from the project file; working codes give
        /// an empty string. A missing exception falls back to an empty name and the given
        /// calendar's name.
        /// </summary>
        private static string GetNonWorkingTimeDetails(MPXCalendar calendar, DateTime day, int statusBasedOnCalendar, MPXCalendarException exception, MPXCalendarWorkWeek workWeek)
        {
            var sb = new StringBuilder();
            switch (statusBasedOnCalendar)
            {
                case NonWorkingOnDefaultWorkWeek:
                    sb.Append("    " + string.Format(TeamSchedulingAppInterop.GetProjectFile().Lang.ValueForKey("kDefaultWorkWeekOnCalendar"), calendar.Name));
                    break;
                case NonWorkingOnException:
                    sb.Append("    " + string.Format(TeamSchedulingAppInterop.GetProjectFile().Lang.ValueForKey("kExceptionXOnCalendarY"), exception != null ? exception.Name : string.Empty, exception != null ? exception.ParentCalendar.Name : calendar.Name));
                    break;
                case NonWorkingOnNonDefaultWorkWeek:
                    sb.Append("    " + string.Format(TeamSchedulingAppInterop.GetProjectFile().Lang.ValueForKey("kNonDefaultWorkWeekOnCalendar"), workWeek.Name, workWeek.GetCalendarName()));
                    break;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Lists up to three working spans from calendar.getCalHours in the current culture's short
        /// time format. The first is always written; the second and third only when their Interval
        /// is positive. A blank line, a localized "based on" header and the calendar rule follow.
        /// </summary>
        private string GetWorkingTimeDetails(MPXCalendar calendar, DateTime day, int statusBasedOnCalendar, MPXCalendarException exception, MPXCalendarWorkWeek workWeek)
        {
            var sb = new StringBuilder();

            var toString = TeamSchedulingAppInterop.GetProjectFile().Lang.ValueForKey("kChangeWorkingTime_To");
            var workingTimes = calendar.getCalHours(day);
            sb.AppendLine(string.Format("    • {0} {1} {2}", workingTimes.FromTime1.ToString(System.Globalization.DateTimeFormatInfo.CurrentInfo.ShortTimePattern), toString, workingTimes.ToTime1.ToString(System.Globalization.DateTimeFormatInfo.CurrentInfo.ShortTimePattern)));
            if (workingTimes.Interval2 > 0)
            {
                sb.AppendLine(string.Format("    • {0} {1} {2}", workingTimes.FromTime2.ToString(System.Globalization.DateTimeFormatInfo.CurrentInfo.ShortTimePattern), toString, workingTimes.ToTime2.ToString(System.Globalization.DateTimeFormatInfo.CurrentInfo.ShortTimePattern)));
            }
            if (workingTimes.Interval3 > 0)
            {
                sb.AppendLine(string.Format("    • {0} {1} {2}", workingTimes.FromTime3.ToString(System.Globalization.DateTimeFormatInfo.CurrentInfo.ShortTimePattern), toString, workingTimes.ToTime3.ToString(System.Globalization.DateTimeFormatInfo.CurrentInfo.ShortTimePattern)));
            }

            sb.AppendLine();

            sb.AppendLine(TeamSchedulingAppInterop.GetProjectFile().Lang.ValueForKey("kBasedOn"));
            switch (statusBasedOnCalendar)
            {
                case WorkingOnDefaultWorkWeek: sb.AppendLine("    " + string.Format(TeamSchedulingAppInterop.GetProjectFile().Lang.ValueForKey("kDefaultWorkWeekOnCalendar"), calendar.Name));
                    break;
                case WorkingOnException: sb.AppendLine("    " + string.Format(TeamSchedulingAppInterop.GetProjectFile().Lang.ValueForKey("kExceptionXOnCalendarY"), exception != null ? exception.Name : string.Empty, exception != null ? exception.ParentCalendar.Name : calendar.Name));
                    break;
                case WorkingOnNonDefaultWorkWeek: sb.AppendLine("    " + string.Format(TeamSchedulingAppInterop.GetProjectFile().Lang.ValueForKey("kNonDefaultWorkWeekOnCalendar"), workWeek.Name, workWeek.GetCalendarName()));
                    break;
            }

            return sb.ToString();
        }

        /// <summary>
        /// A day matches from the resolved start up to, but not including, 23:59:59 of the resolved
        /// end day; both dates of a yearly holiday are moved into the year of day.
        /// </summary>
        public Holiday[] GetHolidays(DateTime day)
        {
            var result = Global.GetGlobalHolidays().Where(holiday =>
            {
                var holidayStart = GetHolidayDate(holiday.StartDate, holiday.Yearly, day.Year, false);
                var holidayEnd = GetHolidayDate(holiday.EndDate, holiday.Yearly, day.Year, true);
                return DateBetween(day, holidayStart, holidayEnd);
            }).ToArray();
            return result;
        }

        /// <summary>
        /// Matches only holidays that cover the whole start–finish span, not ones that merely
        /// overlap it.
        /// </summary>
        public Holiday[] GetHolidays(DateTime start, DateTime finish)
        {
            var result = Global.GetGlobalHolidays().Where(holiday =>
            {
                var holidayStart = GetHolidayDate(holiday.StartDate, holiday.Yearly, start.Year, false);
                var holidayEnd = GetHolidayDate(holiday.EndDate, holiday.Yearly, finish.Year, true);
                return holidayStart <= start && holidayEnd >= finish;
            }).ToArray();
            return result;
        }

        /// <summary>
        /// Same day test as GetHolidays(DateTime), applied to this member's personal time off.
        /// </summary>
        public Holiday[] GetTimeOffs(DateTime day)
        {
            var result = Global.GetResourceOptions(Email).TimeOff.Where(
                timeOff =>
                {
                    return DateBetween(day,
                        GetHolidayDate(timeOff.StartDate, timeOff.Yearly, day.Year, false),
                        GetHolidayDate(timeOff.EndDate, timeOff.Yearly, day.Year, true));
                }).ToArray();
            return result;
        }

        /// <summary>
        /// Same containment test as GetHolidays(DateTime, DateTime), applied to personal time off.
        /// </summary>
        public Holiday[] GetTimeOffs(DateTime start, DateTime finish)
        {
            var result = Global.GetResourceOptions(Email).TimeOff.Where(
                timeOff =>
                {
                    var timeOffStart = GetHolidayDate(timeOff.StartDate, timeOff.Yearly, start.Year, false);
                    var timeOffEnd = GetHolidayDate(timeOff.EndDate, timeOff.Yearly, finish.Year, true);
                    return timeOffStart <= start && timeOffEnd >= finish;
                }).ToArray();
            return result;
        }

        /// <summary>
        /// Returns null only when there is no project file. Finds the first resource whose
        /// lowercased email equals Email, fetches that resource again by its UniqueID, and falls
        /// back to the project calendar when no resource matches or the resource has no calendar of
        /// its own.
        /// </summary>
        private MPXCalendar GetResourceCalendar()
        {
            var mppFile = TeamSchedulingAppInterop.GetProjectFile();
            if (mppFile == null)
                return null;
            var resource = mppFile.GetAllResources().Cast<Resource>().FirstOrDefault(r => !string.IsNullOrEmpty(r.EmailAddress) && r.EmailAddress.ToLower() == Email);
            if (resource != null)
                resource = mppFile.getResourceByUniqueID(resource.UniqueID);
            if (resource == null || resource.ResourceCalendar == null)
            {
                return mppFile.GetProjectCalendar();
            }

            return resource.ResourceCalendar;
        }

        /// <summary>
        /// Turns a stored date string into a DateTime; empty input returns DateTime.MinValue at
        /// once. Yearly means recurring only when it reads "yes" in any case. A null Yearly throws
        /// in ToLower, is logged, and counts as non-recurring.
        /// </summary>
        private static DateTime GetHolidayDate(string dateStr, string yearlyStr, int currentYear, bool isFinishDate)
        {
            if (string.IsNullOrEmpty(dateStr))
                return DateTime.MinValue;

            var isRecurring = false;
            try
            {
                yearlyStr = yearlyStr.ToLower();
                isRecurring = yearlyStr == "yes";
            }
            catch (Exception ex)
            {
                Tracking.WriteLocalLogError(ex);
            }

            var holidayDate = DateTime.MinValue;
            // Parsing uses the current culture, and on failure holidayDate is DateTime.MinValue. A
            // recurring date keeps its month and day and takes currentYear, so 2020-12-25 checked
            // in 2024 becomes 2024-12-25. Moving 29 February into a non-leap year makes the
            // DateTime constructor throw.
            if (DateTime.TryParse(dateStr, out holidayDate))
            {
                if (isRecurring)
                {
                    if (holidayDate.Year != currentYear)
                        holidayDate = new DateTime(currentYear, holidayDate.Month, holidayDate.Day);
                }
            }

            // Finish dates are stretched to the last second of their day: 2024-05-03 becomes
            // 2024-05-03 23:59:59.
            if (isFinishDate)
            {
                holidayDate = holidayDate.AddDays(1).AddSeconds(-1);
            }

            return holidayDate;
        }

        /// <summary>
        /// Start is inclusive, end is exclusive.
        /// </summary>
        private static bool DateBetween(DateTime date, DateTime intervalStart, DateTime intervalEnd)
        {
            if (date < intervalStart)
                return false;
            return date < intervalEnd;
        }

        /// <summary>
        /// Closed intervals: spans that only share an endpoint still overlap, unlike the strict
        /// test in GetOverallocationIntervals.
        /// </summary>
        private static bool IntervalsOverlap(DateTime s1, DateTime f1, DateTime s2, DateTime f2)
        {
            return s1 <= f2 && s2 <= f1;
        }

        /// <summary>
        /// Overlap of two assignments from GetOverallocationIntervals: Start is the later start and
        /// Finish the earlier finish.
        /// </summary>
        public class DateRange
        {
            public DateTime Start { get; set; }
            public DateTime Finish { get; set; }
        }
    }
}
