/*
 * Turns a loaded project file into the data the calendar view shows: task events, the resources
 * that have assignments, and non-working time taken from the project calendar's exceptions.
 * ExtractData and ExtractDataForHPW run the same three steps and differ only in the task shape;
 * the HPW variant carries its dates as formatted strings. Task titles come from text styles
 * matched by task type, and recurring exceptions become recurrence fields (type name, day,
 * position, month). RefreshResources rebuilds the resource list and, when it differs, rewrites the
 * caller's list in place and trims the project's selected resources to match.
 */
using Velvario.EnhancedCalendar.SharedModels.Enums;
using Velvario.EnhancedCalendar.SharedModels.Models;
using ValdeTra.Mpp;
using System;
using System.Collections.Generic;
using System.Linq;
using Task = ValdeTra.Mpp.Task;

namespace Velvario.EnhancedCalendarView.Web
{
    public static class ProjectDataExtractor
    {
        public static EnhancedCalendarData ExtractData(MPPFile projectFile, List<Task> tasks, List<EnhancedCalendarTaskTextStyle> styles, bool showProjectSummaryTask = false)
        {
            var taskList = GetEvents(projectFile, tasks, styles, showProjectSummaryTask);
            var calendarResources = GetResources(projectFile);
            var nonWorkingTimeEvents = GetNonWorkingTimesEvents(projectFile.GetProjectCalendar());

            return new EnhancedCalendarData() { Tasks = taskList, Resources = calendarResources, NonWorkingTimeEvents = nonWorkingTimeEvents };
        }

        /// <summary>
        /// Same steps as ExtractData, but tasks are built by GetTaskForHPW, so their dates are
        /// strings.
        /// </summary>
        public static EnhancedCalendarDataHPW ExtractDataForHPW(MPPFile projectFile, List<Task> tasks, List<EnhancedCalendarTaskTextStyle> styles, bool showProjectSummaryTask = false)
        {
            var taskList = GetEventsForHPW(projectFile, tasks, styles, showProjectSummaryTask);
            var calendarResources = GetResources(projectFile);
            var nonWorkingTimeEvents = GetNonWorkingTimesEvents(projectFile.GetProjectCalendar());

            return new EnhancedCalendarDataHPW() { Tasks = taskList, Resources = calendarResources, NonWorkingTimeEvents = nonWorkingTimeEvents };
        }

        public static List<EnhancedCalendarTask> GetEvents(MPPFile projectFile, List<Task> projectTasks, List<EnhancedCalendarTaskTextStyle> styles, bool showProjectSummaryTask = false)
        {
            List<EnhancedCalendarTask> tasks = new List<EnhancedCalendarTask>();
            foreach (Task t in projectTasks)
            {
                // A task is kept when it is a non-null, non-summary task, or when its UniqueID is
                // 0 and the flag asks for it; in that case it is kept even though it is a summary.
                // IsNull is tested first, so Summary is never read for a null task.
                if ((!t.IsNull && !(bool)t.Summary) || ((t.UniqueID == 0) && showProjectSummaryTask))
                {
                    tasks.Add(GetTask(projectFile, styles, t));
                }
            }
            return tasks;
        }

        public static List<EnhancedCalendarTaskHPW> GetEventsForHPW(MPPFile projectFile, List<Task> projectTasks, List<EnhancedCalendarTaskTextStyle> styles, bool showProjectSummaryTask = false)
        {
            List<EnhancedCalendarTaskHPW> tasks = new List<EnhancedCalendarTaskHPW>();
            foreach (Task t in projectTasks)
            {
                if ((!t.IsNull && !(bool)t.Summary) || ((t.UniqueID == 0) && showProjectSummaryTask))
                {
                    tasks.Add(GetTaskForHPW(projectFile, styles, t));
                }
            }
            return tasks;
        }

        /// <summary>
        /// Wraps every resource that has an assignment as unselected and sorts the result by name;
        /// resources without assignments are left out.
        /// </summary>
        private static List<SelectableEnhancedCalendarResource> GetResources(MPPFile projectFile)
        {
            var resources = new List<SelectableEnhancedCalendarResource>();
            var assignedResources = GetAssignedResources(projectFile);
            foreach (var resource in assignedResources)
            {
                resources.Add(new SelectableEnhancedCalendarResource
                {
                    Resource = new EnhancedCalendarResource
                    {
                        Id = resource.ID,
                        ResourceName = resource.Name
                    },
                    Selected = false
                });
            }
            // OrderBy is stable, so equal names keep their input order; RefreshResources compares
            // lists position by position, so this order matters.
            var orderedResources = resources.OrderBy(x => x.Resource.ResourceName).ToList();
            return orderedResources;
        }

        public static List<EnhancedNonWorkingTimeEvent> GetNonWorkingTimesEvents(MPXCalendar calendar)
        {
            var events = new List<EnhancedNonWorkingTimeEvent>();
            // A calendar without exceptions yields an empty list rather than null; working
            // exceptions are skipped.
            if (calendar.HasExceptions())
            {
                foreach (MPXCalendarException exception in calendar.Exceptions)
                {
                    if (!exception.IsWorking)
                    {
                        events.Add(CreateNonWorkingTimeEvent(exception));
                    }
                }
            }
            return events;
        }

        /// <summary>
        /// Milestone is checked first, so an inactive milestone still gets MilestoneTasks; a task
        /// that is neither a milestone nor inactive falls back to All.
        /// </summary>
        public static EnhancedCalendarTextStyleTypeEnum GetTaskStyleType(Task task)
        {
            if ((bool)task.Milestone)
            {
                return EnhancedCalendarTextStyleTypeEnum.MilestoneTasks;
            }
            else if (!task.IsActive)
            {
                return EnhancedCalendarTextStyleTypeEnum.InactiveTasks;
            }
            return EnhancedCalendarTextStyleTypeEnum.All;
        }

        /// <summary>
        /// Joins each field's text in FieldsList order with ", ", using the project's default date
        /// option and language; texts A and B give "A, B", and an empty FieldsList gives "". The
        /// separator is added only once the title is non-empty, so a first field with empty text
        /// leaves no leading comma.
        /// </summary>
        public static string SetTitle(EnhancedCalendarTaskTextStyle taskStyle, Task task, MPPFile projectFile)
        {
            string title = "";
            foreach (int fieldType in taskStyle.FieldsList)
            {
                if (title != "")
                    title += ", ";

                title += task.GetTaskFieldText(fieldType, projectFile.OptionsViewDate.Default, projectFile.Lang);
            }
            return title;
        }

        private static EnhancedNonWorkingTimeEvent CreateNonWorkingTimeEvent(MPXCalendarException exception)
        {
            // FinishDate is one day past ToDate, so an exception that ends on day 5 gets a
            // FinishDate on day 6.
            var nonWorkingTimeEvent = new EnhancedNonWorkingTimeEvent
            {
                Id = exception.Index,
                Title = exception.Name,
                StartDate = exception.FromDate,
                FinishDate = exception.ToDate.AddDays(1)
            };
            // Each recurrence type stores its enum name as RecurrenceType plus the fields that
            // type needs; an unmatched type leaves only Id, Title and the two dates filled.
            switch (exception.Units)
            {
                case MPXCalendarException.RecurrenceType.Daily:
                    nonWorkingTimeEvent.RecurrenceType = MPXCalendarException.RecurrenceType.Daily.ToString();
                    break;
                case MPXCalendarException.RecurrenceType.Weekly:
                    nonWorkingTimeEvent.RecurrenceType = MPXCalendarException.RecurrenceType.Weekly.ToString();
                    nonWorkingTimeEvent.ByDay = MapToFullCalendarDayIndices(exception.WeekDays);
                    break;
                case MPXCalendarException.RecurrenceType.Monthly:
                    nonWorkingTimeEvent.RecurrenceType = MPXCalendarException.RecurrenceType.Monthly.ToString();
                    // Here ByDay holds the day of the month taken from MonthDay, not a weekday
                    // index.
                    nonWorkingTimeEvent.ByDay = new List<int> { exception.MonthDay.Day };
                    break;
                case MPXCalendarException.RecurrenceType.MonthlyAdv:
                    nonWorkingTimeEvent.RecurrenceType = MPXCalendarException.RecurrenceType.MonthlyAdv.ToString();
                    // ByDay is the weekday enum's integer value minus one (3 becomes 2); ByPos is
                    // -1 for the last week, otherwise the week enum's value plus one (0 becomes
                    // 1).
                    nonWorkingTimeEvent.ByDay = new List<int> { (int)exception.WeekDay - 1 };
                    if (exception.MonthWeek == MPXCalendarException.MonthWeekType.Last)
                    {
                        nonWorkingTimeEvent.ByPos = new List<int> { -1 };
                    }
                    else
                    {
                        nonWorkingTimeEvent.ByPos = new List<int> { ((int)exception.MonthWeek) + 1 };
                    }
                    break;
                case MPXCalendarException.RecurrenceType.Yearly:
                    nonWorkingTimeEvent.RecurrenceType = MPXCalendarException.RecurrenceType.Yearly.ToString();
                    // ByDay is the day of the month and ByMonth the month, both taken from
                    // YearDate.
                    nonWorkingTimeEvent.ByDay = new List<int> { exception.YearDate.Day };
                    nonWorkingTimeEvent.ByMonth = exception.YearDate.Month;
                    break;
                case MPXCalendarException.RecurrenceType.YearlyAdv:
                    nonWorkingTimeEvent.RecurrenceType = MPXCalendarException.RecurrenceType.YearlyAdv.ToString();
                    // Same day and position rules as MonthlyAdv, with ByMonth taken from
                    // YearMonth.
                    nonWorkingTimeEvent.ByDay = new List<int> { (int)exception.WeekDay - 1 };
                    nonWorkingTimeEvent.ByMonth = exception.YearMonth;
                    if (exception.MonthWeek == MPXCalendarException.MonthWeekType.Last)
                    {
                        nonWorkingTimeEvent.ByPos = new List<int> { -1 };
                    }
                    else
                    {
                        nonWorkingTimeEvent.ByPos = new List<int> { ((int)exception.MonthWeek) + 1 };
                    }
                    break;
                default:
                    break;
            }
            return nonWorkingTimeEvent;
        }

        /// <summary>
        /// Tests bits 0 through 6 of the flags value and adds i - 1 for each set bit i, in
        /// ascending order; bits 1 and 2 set give [0, 1], and bit 0 set gives -1.
        /// </summary>
        public static List<int> MapToFullCalendarDayIndices(MPXCalendarException.RecurrenceDays recurrenceDays)
        {
            var days = new List<int>();
            for (int i = 0; i < 7; i++)
            {
                var flag = (1 << i);
                if (flag != 0 && ((int)recurrenceDays & flag) == flag)
                {
                    days.Add(i - 1); //Adjust for numerals, as Sunday is 0, Monday is 1, etc.
                }
            }
            return days;
        }

        public static EnhancedCalendarTask GetTask(MPPFile projectFile, List<EnhancedCalendarTaskTextStyle> styles, Task task)
        {
            // UniqueId is taken from task.ID; the title starts as the task name and is replaced
            // below when a style supplies fields.
            var newTask = new EnhancedCalendarTask()
            {
                UniqueId = task.ID,
                Title = task.Name,
                StartDate = (DateTime)task.Start,
                FinishDate = (DateTime)task.Finish,
                Type = GetTaskStyleType(task),
                IsCritical = (bool)task.Critical
            };
            // Expects styles to hold an entry for the task's type; when there are several, the
            // first match is used.
            var style = styles.FirstOrDefault(st => st.Type == newTask.Type);
            if (style.FieldsList.Count > 0)
            {
                newTask.Title = SetTitle(style, task, projectFile);
            }
            return newTask;
        }

        public static EnhancedCalendarTaskHPW GetTaskForHPW(MPPFile projectFile, List<EnhancedCalendarTaskTextStyle> styles, Task task)
        {
            // The format writes year-month-day, a literal T, 24-hour time and then the K
            // specifier's time-zone part, which depends on the DateTime's Kind.
            var despiseThiscustomFormat = "yyyy-MM-ddTHH:mm:ssK";

            var newTask = new EnhancedCalendarTaskHPW()
            {
                UniqueId = task.ID,
                Title = task.Name,
                StartDate = task.Start.Date.ToString(despiseThiscustomFormat),
                FinishDate = task.Finish.Date.ToString(despiseThiscustomFormat),
                Type = GetTaskStyleType(task),
                IsCritical = (bool)task.Critical
            };
            var style = styles.FirstOrDefault(st => st.Type == newTask.Type);
            if (style.FieldsList.Count > 0)
            {
                newTask.Title = SetTitle(style, task, projectFile);
            }
            return newTask;
        }

        public static bool RefreshResources(MPPFile projectFile, List<SelectableEnhancedCalendarResource> resources)
        {
            var currentResources = GetResources(projectFile);
            // The comparer checks only Id and name, position by position, so a renamed, added,
            // removed or reordered resource counts as a change, while Selected flags do not.
            bool hasChanges = !currentResources.SequenceEqual(resources, new ResourceComparer());
            if (hasChanges)
            {
                // The caller's list is cleared and refilled in place rather than replaced, so
                // every holder of that list sees the new resources.
                resources.Clear();
                resources.AddRange(currentResources);
                //Update selected resources in calendar definition
                projectFile.EnhancedCalendarDefinition.SelectedResources = projectFile.EnhancedCalendarDefinition.SelectedResources.Where(resourceCalendar => resources.Any(resource => resource.Resource.Id == resourceCalendar.Id)).ToList();
                // After the pruning above, every selected Id has a match in resources, so the
                // lookup finds an entry to mark; when nothing changed, the Selected flags are left
                // untouched.
                foreach (var resource in projectFile.EnhancedCalendarDefinition.SelectedResources)
                {
                    //update resources info selected/unselected
                    resources.FirstOrDefault(res => res.Resource.Id == resource.Id).Selected = true;
                }
            }
            return hasChanges;
        }

        private static List<Resource> GetAssignedResources(MPPFile projectFile)
        {
            // Collects the resource of every assignment, skipping assignments without one, and
            // Distinct removes repeated resources.
            return projectFile.GetAllAssignments().Cast<ResourceAssignment>().Where(ra => ra.Resource != null).Select(ra => ra.Resource).Distinct().ToList();
        }
    }

    /// <summary>
    /// Equality used by RefreshResources: Id and name must both match and Selected is ignored.
    /// Hashing on Id alone stays consistent, because equal items share an Id.
    /// </summary>
    internal class ResourceComparer : IEqualityComparer<SelectableEnhancedCalendarResource>
    {
        public bool Equals(SelectableEnhancedCalendarResource x, SelectableEnhancedCalendarResource y)
        {
            return x.Resource.Id == y.Resource.Id && x.Resource.ResourceName == y.Resource.ResourceName;
        }

        public int GetHashCode(SelectableEnhancedCalendarResource obj)
        {
            return obj.Resource.Id.GetHashCode();
        }
    }
}
