/*
 * Keeps one work calendar per team member, keyed by lower-cased email, and answers scheduling
 * questions by handing them to that member's calendar. SetTeamMembers has to run before
 * SetTeamSchedulingData, because the second call only passes projects to calendars that already
 * exist. Each query lower-cases the email before the lookup. An empty or unregistered email gets a
 * neutral answer: not overallocated, no time off, or a day status taken from the open project's
 * calendar or, if no project is open, from a weekend rule.
 */
using System;
using System.Collections.Generic;
using Velvario.GlobalTemplate.Standard;
using Velvario.TeamScheduling.API.Models;
using Velvario.TeamScheduling.Models;
using static SolroTro.Models.TemplateOptions;

namespace Velvario.TeamScheduling
{
    /// <summary>
    /// Provides calendar queries for team members.
    /// </summary>
    public class TeamWorkScheduleCalendar
    {
        /// <summary>
        /// SetTeamMembers empties and rebuilds this index, so anyone not in the latest email list
        /// has no calendar.
        /// </summary>
        Dictionary<string, TeamMemberWorkScheduleCalendar> m_TeamMemberCalendarsByEmail = new Dictionary<string, TeamMemberWorkScheduleCalendar>();

        /// <summary>
        /// Indicates the day of the week that starts the week. 
        /// </summary>
        public DayOfWeek FirstDayOfWeek 
        { 
            get 
            { 
                // Read on every access from the project currently open, so the value can change
                // between calls.
                var projectFile = TeamSchedulingAppInterop.GetProjectFile();

                if (projectFile == null)
                    return System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;

                // The header value is cast as is, so its numbering is taken to be DayOfWeek's,
                // where Sunday is 0.
                return (DayOfWeek)projectFile.ProjectHeader.WeekStartDay;
            } 
        }

        /// <summary>
        /// Updates calendars indexes.
        /// </summary>
        public void SetTeamMembers(string[] teamMembersEmail)
        {
            // reinitialize member calendars
            m_TeamMemberCalendarsByEmail.Clear();

            // With null input the index stays empty after the Clear above, and every query then
            // falls back to the neutral answers.
            if (teamMembersEmail == null)
                return;

            foreach (var email in teamMembersEmail)
            {
                // Lower-casing here matches the lookup in GetTeamMemberCalendar. Emails that
                // differ only in case end up as one entry, and the later one replaces the earlier.
                var teamMemberEmail = email.ToLower();

                m_TeamMemberCalendarsByEmail[teamMemberEmail] = new TeamMemberWorkScheduleCalendar
                {
                    Email = teamMemberEmail
                };
            }
        }

        /// <summary>
        /// Updates calendars indexes.
        /// </summary>
        public void SetTeamSchedulingData(ProjectInfo[] projects)
        {
            // Every registered member gets the whole project array. Emails that were never
            // registered get no data.
            foreach (var kv in m_TeamMemberCalendarsByEmail)
            {
                kv.Value.SetProjects(projects);
            }
        }

        /// <summary>
        /// Returns the calendar of a team member.
        /// </summary>
        public TeamMemberWorkScheduleCalendar GetTeamMemberCalendar(string email)
        {
            if (string.IsNullOrEmpty(email))
                return null;

            // A missing key leaves calendar null, and the null-safe wrappers below check for that.
            m_TeamMemberCalendarsByEmail.TryGetValue(email.ToLower(), out var calendar);

            return calendar;
        }

        /// <summary>
        /// Null-safe is overallocated method.
        /// </summary>
        public bool IsOverallocated(string email, DateTime start, DateTime finish, out AssignmentInfo[] overlappedAssignments)
        {
            var calendar = GetTeamMemberCalendar(email);

            // An unknown member counts as free. The out array is empty rather than null, so
            // callers can loop over it without a check.
            if (calendar == null)
            {
                overlappedAssignments = new AssignmentInfo[0];
                return false;
            }

            return calendar.IsOverallocated(start, finish, out overlappedAssignments);
        }

        /// <summary>
        /// Null-safe IsOverlappingTimeOffHoliday method.
        /// </summary>
        public bool IsOverlappingTimeOffHoliday(string email, DateTime start, DateTime finish, out Holiday[] timeOffs)
        {
            var calendar = GetTeamMemberCalendar(email);

            if (calendar == null)
            {
                timeOffs = new Holiday[0];
                return false;
            }

            return calendar.IsOverlappingTimeOffHoliday(start, finish, out timeOffs);
        }

        /// <summary>
        /// Null-safe IsInTimeOff method.
        /// </summary>
        public bool IsInTimeOff(string email, DateTime start, DateTime finish)
        {
            var calendar = GetTeamMemberCalendar(email);

            if (calendar == null)
            {
                return false;
            }

            return calendar.IsInTimeOff(start, finish);
        }

        /// <summary>
        /// Null-safe GetDayStatus method.
        /// Returns DayStatus.Free for team members that can't be found.
        /// Returns the project calendar for a specif week day, if it exists.
        /// </summary>
        public DayStatusValues GetDayStatus(string email, DateTime day, out string details)
        {
            var calendar = GetTeamMemberCalendar(email);

            if (calendar == null)
            {
                // This default remains only if no project is open. It is overwritten below when a
                // project is open.
                details = "Unable to fetch team scheduling data!";

                var projectFile = TeamSchedulingAppInterop.GetProjectFile();

                if (projectFile != null)
                {
                    var projectCalendar = projectFile.GetProjectCalendar();

                    details = $"Based on '{projectCalendar.Name}' project calendar!";

                    // The open project's calendar decides the day. For example, a holiday in that
                    // calendar gives NonWorking, and the reason from IsWorkingDate is discarded.
                    if (projectCalendar.IsWorkingDate(day, out var _))
                        return DayStatusValues.Free;

                    return DayStatusValues.NonWorking;
                }

                // With no project open, only the weekday decides the result: Saturday gives
                // NonWorking and Wednesday gives Free. Assigned, TimeOff and Overallocated never
                // come from this path.
                details = "";
                return IsWeekend(day) ? DayStatusValues.NonWorking : DayStatusValues.Free;
            }

            return calendar.GetDayStatus(day, out details);
        }

        /// <summary>
        /// Returns true if day is sat or sun, false otherwise.
        /// </summary>
        private static bool IsWeekend(DateTime day)
        {
            var weekDay = day.DayOfWeek;

            // The weekend is fixed to Saturday and Sunday and does not use FirstDayOfWeek or any
            // project calendar.
            return weekDay == DayOfWeek.Saturday || weekDay == DayOfWeek.Sunday;
        }
    }
}
