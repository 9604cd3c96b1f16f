/*
 * Writes the open project out as MSPDI XML and reads such XML back into this file. The export
 * builds one XElement tree in a single expression: header values, then calendars, tasks, resources
 * and assignments, each turned into elements by a helper. XmlValue drops null values, so absent
 * fields leave no element. The import works in a fixed order. Calendars come first, because the
 * task and resource readers look theirs up by UID. Then tasks, then resources, then assignments,
 * which need both earlier maps. The Xml* readers match child elements by local name only and give
 * null for missing or unparsable text, so each caller supplies its own fallback with ??.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Microsoft Project XML (MSPDI): the project header, calendars, tasks with their links and
    /// baselines, resources and assignments. Durations and work are ISO 8601 spans, link lags are
    /// tenths of a minute, units are fractions (1 = 100%).
    /// </summary>
    public partial class MPPFile
    {
        /// <summary>
        /// Every exported element is created in this namespace. The import ignores namespaces,
        /// because XmlChild and XmlChildren compare local names only.
        /// </summary>
        private static readonly XNamespace MSPDI = "http://schemas.microsoft.com/project";
        // The resource types in the order of their numbers in the XML format.
        private static readonly MPPResourceTypeEnum[] XmlResourceTypes = { MPPResourceTypeEnum.MATERIAL, MPPResourceTypeEnum.WORK, MPPResourceTypeEnum.COST };

        /// <summary>
        /// The MSPDI link type codes are those of RelationEnum: 0 FF, 1 FS, 2 SF, 3 SS.
        /// </summary>
        public void ExportToXML(Stream stream)
        {
            // Looked up once so the header's CalendarUID can name it; a project without a project
            // calendar writes -1.
            MPXCalendar projectCalendar = GetProjectCalendar();
            // Tasks of inserted subprojects are left out. The assignments below are gathered from
            // this same list, so their assignments are left out too.
            List<Task> tasks = AllTasks.Cast<Task>().Where(t => !t.IsSubprojectTask).ToList();

            // XmlValue returns null for a null value or a MinValue date, and LINQ to XML ignores
            // null content, so unset header fields produce no element. Path is written out in full
            // because MPPFile has a string field named Path. MinutesPerDay is the hours times 60,
            // so an 8 hour day writes 480.
            XElement project = new XElement(MSPDI + "Project",
                XmlValue("SaveVersion", 14),
                XmlValue("Name", System.IO.Path.GetFileName(FileName)),
                XmlValue("Title", ProjectHeader.ProjectTab),
                XmlValue("Subject", ProjectHeader.Subject),
                XmlValue("Category", ProjectHeader.Category),
                XmlValue("Company", ProjectHeader.Company),
                XmlValue("Manager", ProjectHeader.Manager),
                XmlValue("Author", ProjectHeader.Author),
                XmlValue("CreationDate", ProjectHeader.DateCreated),
                XmlValue("LastSaved", DateTime.Now),
                XmlValue("ScheduleFromStart", ProjectHeader.StartSoon),
                XmlValue("StartDate", ProjectHeader.StartDate),
                XmlValue("FinishDate", ProjectHeader.FinishDate),
                XmlValue("FYStartDate", ProjectHeader.FiscalYear),
                XmlValue("CurrencyDigits", CurrencySettings.CurrencyDigits),
                XmlValue("CurrencySymbol", CurrencySettings.CurrencySymbol),
                XmlValue("CurrencyCode", CurrencySettings.getCurrencyName()),
                XmlValue("CurrencySymbolPosition", CurrencySettings.SymbolPosition),
                XmlValue("CalendarUID", projectCalendar != null ? projectCalendar.UniqueID : -1),
                XmlValue("DefaultStartTime", DateTimeSettings.DefaultStartTimeAsDate.ToString("HH:mm:ss", CultureInfo.InvariantCulture)),
                XmlValue("DefaultFinishTime", DateTimeSettings.DefaultEndTimeAsDate.ToString("HH:mm:ss", CultureInfo.InvariantCulture)),
                XmlValue("MinutesPerDay", (int)Math.Round(DefaultSettings.DefaultHoursInDay * 60)),
                XmlValue("MinutesPerWeek", (int)Math.Round(DefaultSettings.DefaultHoursInWeek * 60)),
                XmlValue("DaysPerMonth", DefaultSettings.DefaultDaysPerMonth),
                XmlValue("DefaultTaskType", (int)DefaultSettings.DefaultTaskType),
                XmlValue("DurationFormat", new MPPDuration(this, 0m, Options.Schedule.DurationTypeUnits).TypeAsInt),
                XmlValue("WeekStartDay", ProjectHeader.WeekStartDay),
                XmlValue("StatusDate", ProjectHeader.StatusDate),
                XmlValue("CurrentDate", ProjectHeader.CurrentDate),
                new XElement(MSPDI + "Calendars", Calendars.Cast<MPXCalendar>().Select(CalendarToXml)),
                new XElement(MSPDI + "Tasks", tasks.Select(TaskToXml)),
                new XElement(MSPDI + "Resources", AllResources.Cast<Resource>().Select(ResourceToXml)),
                new XElement(MSPDI + "Assignments", tasks.SelectMany<Task, ResourceAssignment>(t => t.ResourceAssignments.Cast<ResourceAssignment>()).Select(AssignmentToXml)));

            // The document is saved with a UTF-8 declaration marked standalone.
            new XDocument(new XDeclaration("1.0", "UTF-8", "yes"), project).Save(stream);
        }

        /// <summary>
        /// Reads the project into this file, which holds the template's views and tables: its
        /// calendars, tasks, resources and assignments are replaced by those of the XML.
        /// </summary>
        public void ImportFromXML(Stream stream)
        {
            // XDocument.Load throws on malformed XML before any field of this file is touched. A
            // well-formed document whose root is not named Project, in any namespace, is rejected
            // with the language's invalid file message.
            XElement project = XDocument.Load(stream).Root;
            if (project == null || project.Name.LocalName != "Project")
            {
                throw new MPXException(Lang.ValueForKeyNewLine("kException_InvalidFile"));
            }

            // IsXML marks the file as read from XML. Text fields of the header become empty when
            // the XML lacks them, and most dates and numbers keep the values already held.
            // StatusDate is the exception: it is cleared to MinValue when missing. A missing
            // ScheduleFromStart means scheduling from the start.
            IsXML = true;
            // Title wins over Name; when both are missing, the tab name stays as it was.
            ProjectHeader.ProjectTab = XmlText(project, "Title") ?? XmlText(project, "Name") ?? ProjectHeader.ProjectTab;
            ProjectHeader.Subject = XmlText(project, "Subject") ?? "";
            ProjectHeader.Category = XmlText(project, "Category") ?? "";
            ProjectHeader.Company = XmlText(project, "Company") ?? "";
            ProjectHeader.Manager = XmlText(project, "Manager") ?? "";
            ProjectHeader.Author = XmlText(project, "Author") ?? "";
            ProjectHeader.DateCreated = XmlDate(project, "CreationDate") ?? ProjectHeader.DateCreated;
            ProjectHeader.DateLastUpdated = XmlDate(project, "LastSaved") ?? ProjectHeader.DateLastUpdated;
            ProjectHeader.StartSoon = XmlBool(project, "ScheduleFromStart") ?? true;
            // The start date is also stored as the saved start date, so both are equal right after
            // the import.
            ProjectHeader.StartDate = ProjectHeader.SavedStartDate = XmlDate(project, "StartDate") ?? ProjectHeader.StartDate;
            ProjectHeader.FinishDate = XmlDate(project, "FinishDate") ?? ProjectHeader.FinishDate;
            ProjectHeader.StatusDate = XmlDate(project, "StatusDate") ?? DateTime.MinValue;
            ProjectHeader.CurrentDate = XmlDate(project, "CurrentDate") ?? ProjectHeader.CurrentDate;
            ProjectHeader.FiscalYear = XmlInt(project, "FYStartDate") ?? ProjectHeader.FiscalYear;
            ProjectHeader.WeekStartDay = XmlInt(project, "WeekStartDay") ?? ProjectHeader.WeekStartDay;

            // XmlInt rounds, so a digits value written as 2.0 reads as 2. The short casts narrow
            // the rounded int to the settings' field type.
            CurrencySettings.CurrencyDigits = (short)(XmlInt(project, "CurrencyDigits") ?? CurrencySettings.CurrencyDigits);
            CurrencySettings.CurrencySymbol = XmlText(project, "CurrencySymbol") ?? CurrencySettings.CurrencySymbol;
            CurrencySettings.SymbolPosition = (short)(XmlInt(project, "CurrencySymbolPosition") ?? CurrencySettings.SymbolPosition);
            // The currency name is only replaced when the element exists. UpdateCurrencyFormat
            // runs after all four currency fields have been set.
            if (XmlText(project, "CurrencyCode") != null)
            {
                CurrencySettings.setCurrencyName(XmlText(project, "CurrencyCode"));
            }
            UpdateCurrencyFormat("");

            // Times are parsed as a TimeSpan from text such as 08:00:00 and stored as
            // DateTime.MinValue plus that span, a time of day with no real date.
            TimeSpan? startTime = XmlTime(project, "DefaultStartTime");
            TimeSpan? finishTime = XmlTime(project, "DefaultFinishTime");
            if (startTime != null) DateTimeSettings.setDefaultStartTime = DateTime.MinValue + startTime.Value;
            if (finishTime != null) DateTimeSettings.setDefaultEndTime = DateTime.MinValue + finishTime.Value;
            // Each setting changes only when its element is present. MinutesPerDay 480 gives 8
            // hours a day, and MinutesPerWeek 2400 gives 40 hours a week.
            if (XmlInt(project, "MinutesPerDay") != null) DefaultSettings.setDefaultHoursInDay = XmlInt(project, "MinutesPerDay").Value / 60.0f;
            if (XmlInt(project, "MinutesPerWeek") != null) DefaultSettings.setDefaultHoursInWeek = XmlInt(project, "MinutesPerWeek").Value / 60.0f;
            if (XmlInt(project, "DaysPerMonth") != null) DefaultSettings.setDefaultDaysPerMonth = (short)XmlInt(project, "DaysPerMonth").Value;
            // The task type number is cast straight to MPPTaskTypeEnum, the reverse of the int
            // cast the export uses.
            if (XmlInt(project, "DefaultTaskType") != null) DefaultSettings.DefaultTaskType = (MPPTaskTypeEnum)XmlInt(project, "DefaultTaskType").Value;

            // Calendars are read before anything else because the task and resource readers take
            // this UID map to attach their calendars.
            Dictionary<int, MPXCalendar> calendars = CalendarsFromXml(XmlChild(project, "Calendars"));
            MPXCalendar projectCalendar;
            // A missing CalendarUID looks up -1. The header keeps its calendar name unless a
            // calendar with that UID was read.
            if (calendars.TryGetValue(XmlInt(project, "CalendarUID") ?? -1, out projectCalendar))
            {
                ProjectHeader.Calendar = projectCalendar.Name;
            }

            // Tasks and resources each come back as a UID map, and the assignment reader uses both
            // to join each Assignment to its task and resource.
            Dictionary<int, Task> tasks = TasksFromXml(XmlChild(project, "Tasks"), calendars);
            Dictionary<int, Resource> resources = ResourcesFromXml(XmlChild(project, "Resources"), calendars);
            AssignmentsFromXml(XmlChild(project, "Assignments"), tasks, resources);

            // PostProcessing runs once all items, links and assignments exist; ProjectTask is
            // looked up only after it.
            PostProcessing();
            // Merging is skipped for subprojects. The merged map starts as a new empty dictionary
            // before the file's resources are merged into it.
            if (_MergeResources && !IsSubProject)
            {
                AllResourcesMerged = new Dictionary<string, Resource>();
                MergeAllResources(AllResources);
            }
            // The XML holds no sprints: the default ones follow the no-sprint entry, as a scheduled .mpp gets them.
            Sprints.ManageSprints(false);

            // The task with unique ID 0 becomes ProjectTask. When the XML gave it no name, it
            // takes the project title.
            ProjectTask = getTaskByUniqueID(0);
            if (ProjectTask != null && string.IsNullOrEmpty(ProjectTask.Name))
                ProjectTask.Name = ProjectHeader.ProjectTab;
        }

        #region Export

        /// <summary>
        /// Writes one Calendar element: its UID, name, base flag, the UID of its base, and seven
        /// WeekDays. Exceptions and WorkWeeks are written only when their lists are not empty. A
        /// work week's ToDate is written as 23:59 of its last day, so the final day is covered
        /// whole.
        /// </summary>
        private XElement CalendarToXml(MPXCalendar cal)
        {
            // A base calendar has no base of its own, so -1 is written. The import reads
            // BaseCalendarUID only for calendars that are not base calendars.
            MPXCalendar baseCalendar = cal.IsBaseCalendar ? null : cal.BaseCalendar;
            return new XElement(MSPDI + "Calendar",
                XmlValue("UID", cal.UniqueID),
                XmlValue("Name", cal.Name),
                XmlValue("IsBaseCalendar", cal.IsBaseCalendar),
                XmlValue("BaseCalendarUID", baseCalendar != null ? baseCalendar.UniqueID : -1),
                new XElement(MSPDI + "WeekDays", Enumerable.Range(1, 7).Select(day => WeekDayToXml(day, cal.GetWorkingDay(day), cal.Hours[day - 1]))),
                cal.Exceptions.Count == 0 ? null : new XElement(MSPDI + "Exceptions", cal.Exceptions.Select(CalendarExceptionToXml)),
                cal.WorkWeeks.Count == 0 ? null : new XElement(MSPDI + "WorkWeeks", cal.WorkWeeks.Select(week => new XElement(MSPDI + "WorkWeek",
                    new XElement(MSPDI + "TimePeriod", XmlValue("FromDate", week.FromDate), XmlValue("ToDate", week.ToDate.Date.AddDays(1).AddMinutes(-1))),
                    XmlValue("Name", week.SaveName),
                    new XElement(MSPDI + "WeekDays", Enumerable.Range(1, 7).Select(day => WeekDayToXml(day, week.GetWorkingDay(day), week.Hours[day - 1])))))));
        }

        /// <summary>
        /// A day left to the base calendar (DEFAULT) is not written.
        /// </summary>
        private static XElement WeekDayToXml(int day, int working, MPXCalendarHours hours)
        {
            if (working != MPXCalendar.WORKING && working != MPXCalendar.NON_WORKING)
            {
                return null;
            }

            // A non-working day is written with DayWorking 0 and no WorkingTimes; a working day
            // carries its intervals.
            return new XElement(MSPDI + "WeekDay",
                XmlValue("DayType", day),
                XmlValue("DayWorking", working == MPXCalendar.WORKING),
                working == MPXCalendar.WORKING ? WorkingTimesToXml(hours) : null);
        }

        private static XElement WorkingTimesToXml(MPXCalendarHours hours)
        {
            // No hours, or hours that add up to nothing, leave a working day without WorkingTimes.
            // The import then gives such a day default intervals.
            if (hours == null || hours.IntervalTotal <= 0)
            {
                return null;
            }

            // The three fixed slots are listed in order, and only those with positive hours are
            // written. A day with a morning and an afternoon shift gives two WorkingTime elements,
            // and the empty third slot is dropped.
            var intervals = new[]
            {
                new { Hours = hours.Interval1, From = hours.FromTime1, To = hours.ToTime1 },
                new { Hours = hours.Interval2, From = hours.FromTime2, To = hours.ToTime2 },
                new { Hours = hours.Interval3, From = hours.FromTime3, To = hours.ToTime3 },
            };
            // Times use the invariant culture, so the digits and separators do not follow the
            // machine's culture.
            return new XElement(MSPDI + "WorkingTimes", intervals.Where(i => i.Hours > 0).Select(i => new XElement(MSPDI + "WorkingTime",
                XmlValue("FromTime", i.From.ToString("HH:mm:ss", CultureInfo.InvariantCulture)),
                XmlValue("ToTime", i.To.ToString("HH:mm:ss", CultureInfo.InvariantCulture)))));
        }

        /// <summary>
        /// The MSPDI exception types are the values of RecurrenceType; MonthItem counts weekdays
        /// from 3 (Sunday), Month from 0 (January).
        /// </summary>
        private static XElement CalendarExceptionToXml(MPXCalendarException ex)
        {
            // These flags choose the recurrence fields. Weekly writes DaysOfWeek, the two Adv
            // types write MonthItem and MonthPosition, both yearly types write Month, and plain
            // Monthly and Yearly write MonthDay.
            MPXCalendarException.RecurrenceType type = ex.Units;
            bool monthly = type == MPXCalendarException.RecurrenceType.Monthly || type == MPXCalendarException.RecurrenceType.MonthlyAdv;
            bool yearly = type == MPXCalendarException.RecurrenceType.Yearly || type == MPXCalendarException.RecurrenceType.YearlyAdv;
            bool byPosition = type == MPXCalendarException.RecurrenceType.MonthlyAdv || type == MPXCalendarException.RecurrenceType.YearlyAdv;

            // Occurrences is written as at least 1, so an exception holding 0 writes 1. ToDate
            // becomes 23:59 of the last day. A working exception is passed as its own hours
            // object, so its own intervals are written.
            return new XElement(MSPDI + "Exception",
                XmlValue("EnteredByOccurrences", false),
                new XElement(MSPDI + "TimePeriod", XmlValue("FromDate", ex.FromDate.Date), XmlValue("ToDate", ex.ToDate.Date.AddDays(1).AddMinutes(-1))),
                XmlValue("Occurrences", Math.Max(1, ex.Occurrences)),
                XmlValue("Name", ex.SaveName),
                XmlValue("Type", (int)type),
                XmlValue("Period", ex.Every),
                type == MPXCalendarException.RecurrenceType.Weekly ? XmlValue("DaysOfWeek", (int)ex.WeekDays) : null,
                byPosition ? XmlValue("MonthItem", (int)ex.WeekDay + 3) : null,
                byPosition ? XmlValue("MonthPosition", (int)ex.MonthWeek) : null,
                type == MPXCalendarException.RecurrenceType.Yearly ? XmlValue("Month", ex.YearDate.Month - 1) : type == MPXCalendarException.RecurrenceType.YearlyAdv ? XmlValue("Month", ex.YearMonth - 1) : null,
                (monthly || yearly) && !byPosition ? XmlValue("MonthDay", ex.MonthDay.Day) : null,
                XmlValue("DayWorking", ex.IsWorking),
                ex.IsWorking ? WorkingTimesToXml(ex) : null);
        }

        /// <summary>
        /// Writes one Task element with its scalar fields, durations and work as ISO spans, its
        /// predecessor links and its baselines. Flags that are null are left out by XmlValue,
        /// except Active, which counts a missing value as active. A missing Type or ConstraintType
        /// writes 0.
        /// </summary>
        private XElement TaskToXml(Task t)
        {
            // OutlineLevel is taken from OutlineLevelOriginal. Slack is MppValue rounded to an
            // integer, and the two percent fields are rounded to whole numbers, so 33.4 writes 33.
            return new XElement(MSPDI + "Task",
                XmlValue("UID", t.UniqueID),
                XmlValue("ID", t.ID),
                XmlValue("Name", t.Name),
                XmlValue("Active", t.Active == null || t.Active.Bool),
                XmlValue("Manual", t.IsManual),
                XmlValue("Type", t.Type != null ? (int)t.Type.TaskType : 0),
                XmlValue("IsNull", t.IsNull),
                XmlValue("CreateDate", XmlDateOf(t.Created)),
                XmlValue("WBS", t.WBS),
                XmlValue("OutlineNumber", t.OutlineNumber),
                XmlValue("OutlineLevel", t.OutlineLevelOriginal),
                XmlValue("Priority", t.Priority),
                XmlValue("Start", XmlDateOf(t.Start)),
                XmlValue("Finish", XmlDateOf(t.Finish)),
                DurationToXml("Duration", t.Duration),
                WorkToXml("Work", t.Work),
                XmlValue("EffortDriven", t.EffortDriven?.Bool),
                XmlValue("Estimated", t.Estimated?.Bool),
                XmlValue("Milestone", t.Milestone?.Bool),
                XmlValue("Summary", t.Summary?.Bool),
                XmlValue("Critical", t.Critical?.Bool),
                XmlValue("EarlyStart", XmlDateOf(t.EarlyStart)),
                XmlValue("EarlyFinish", XmlDateOf(t.EarlyFinish)),
                XmlValue("LateStart", XmlDateOf(t.LateStart)),
                XmlValue("LateFinish", XmlDateOf(t.LateFinish)),
                XmlValue("FreeSlack", t.FreeSlack != null ? (int)Math.Round(t.FreeSlack.MppValue) : 0),
                XmlValue("TotalSlack", t.TotalSlack != null ? (int)Math.Round(t.TotalSlack.MppValue) : 0),
                XmlValue("FixedCost", t.FixedCost?.Cost),
                XmlValue("PercentComplete", t.PercentComplete != null ? (int)Math.Round(t.PercentComplete.Percent) : 0),
                XmlValue("PercentWorkComplete", t.PercentWorkComplete != null ? (int)Math.Round(t.PercentWorkComplete.Percent) : 0),
                XmlValue("Cost", t.Cost?.Cost),
                XmlValue("ActualStart", XmlDateOf(t.ActualStart)),
                XmlValue("ActualFinish", XmlDateOf(t.ActualFinish)),
                DurationToXml("ActualDuration", t.ActualDuration),
                XmlValue("ActualCost", t.ActualCost?.Cost),
                WorkToXml("ActualWork", t.ActualWork),
                DurationToXml("RemainingDuration", t.RemainingDuration),
                XmlValue("RemainingCost", t.RemainingCost?.Cost),
                WorkToXml("RemainingWork", t.RemainingWork),
                XmlValue("ConstraintType", t.ConstraintType != null ? (int)t.ConstraintType.Type : 0),
                XmlValue("CalendarUID", t.TaskCalendar != null ? t.TaskCalendar.UniqueID : -1),
                XmlValue("ConstraintDate", XmlDateOf(t.ConstraintDate)),
                XmlValue("Deadline", XmlDateOf(t.Deadline)),
                XmlValue("Notes", string.IsNullOrEmpty(t.Notes) ? null : t.NotesText),
                XmlValue("HideBar", t.HideBar?.Bool),
                XmlValue("Rollup", t.Rollup?.Bool),
                t.Predecessors == null ? null : t.Predecessors.Cast<MPPRelation>().Where(r => r.RelTask != null).Select(r => new XElement(MSPDI + "PredecessorLink",
                    XmlValue("PredecessorUID", r.RelTask.UniqueID),
                    XmlValue("Type", (int)r.Type),
                    XmlValue("CrossProject", false),
                    XmlValue("LinkLag", r.Duration != null ? (int)Math.Round(r.Duration.MppValue) : 0),
                    XmlValue("LagFormat", r.Duration != null ? r.Duration.TypeAsInt : 7))),
                BaselinesToXml(t));
        }

        /// <summary>
        /// Type is the index of the resource's kind in XmlResourceTypes, so a work resource writes
        /// 1, and a resource without a type is written as work. MaxUnits is a fraction: 150 percent
        /// writes 1.5. A missing rate writes format 2, which RateUnits reads back as hours.
        /// </summary>
        private XElement ResourceToXml(Resource r)
        {
            return new XElement(MSPDI + "Resource",
                XmlValue("UID", r.UniqueID),
                XmlValue("ID", r.ID),
                XmlValue("Name", r.Name),
                XmlValue("Type", Array.IndexOf(XmlResourceTypes, r.Type != null ? r.Type.ResourceType : MPPResourceTypeEnum.WORK)),
                XmlValue("IsNull", r.IsNull),
                XmlValue("Initials", r.Initials),
                XmlValue("MaterialLabel", r.MaterialLabel),
                XmlValue("Group", r.Group),
                XmlValue("EmailAddress", r.EmailAddress),
                XmlValue("MaxUnits", r.MaxUnits != null ? r.MaxUnits.Percent / 100 : 1),
                WorkToXml("Work", r.Work),
                WorkToXml("ActualWork", r.ActualWork),
                WorkToXml("RemainingWork", r.RemainingWork),
                XmlValue("StandardRate", r.StandardRate?.Cost),
                XmlValue("StandardRateFormat", r.StandardRate != null ? RateFormat(r.StandardRate.Type) : 2),
                XmlValue("Cost", r.Cost?.Cost),
                XmlValue("OvertimeRate", r.OvertimeRate?.Cost),
                XmlValue("OvertimeRateFormat", r.OvertimeRate != null ? RateFormat(r.OvertimeRate.Type) : 2),
                XmlValue("CostPerUse", r.CostPerUse?.Cost),
                XmlValue("ActualCost", r.ActualCost?.Cost),
                XmlValue("CalendarUID", r.ResourceCalendar != null ? r.ResourceCalendar.UniqueID : -1),
                XmlValue("Notes", string.IsNullOrEmpty(r.Notes) ? null : r.NotesText),
                XmlValue("CreationDate", XmlDateOf(r.Created)),
                BaselinesToXml(r));
        }

        /// <summary>
        /// Points at its task and resource by UID. An assignment without a resource writes -65535,
        /// the same value the import looks up when ResourceUID is missing. Units is a fraction, as
        /// MaxUnits is, and a missing Units writes 1.
        /// </summary>
        private XElement AssignmentToXml(ResourceAssignment ra)
        {
            return new XElement(MSPDI + "Assignment",
                XmlValue("UID", ra.AssignmentUniqueID),
                XmlValue("TaskUID", ra.Task.UniqueID),
                XmlValue("ResourceUID", ra.Resource != null ? ra.Resource.UniqueID : -65535),
                XmlValue("ActualCost", ra.ActualCost?.Cost),
                XmlValue("ActualFinish", XmlDateOf(ra.ActualFinish)),
                XmlValue("ActualStart", XmlDateOf(ra.ActualStart)),
                WorkToXml("ActualWork", ra.ActualWork),
                XmlValue("Cost", ra.Cost?.Cost),
                XmlValue("Delay", ra.Delay != null ? (int)Math.Round(ra.Delay.MppValue) : 0),
                XmlValue("Finish", XmlDateOf(ra.Finish)),
                WorkToXml("RemainingWork", ra.RemainingWork),
                XmlValue("Start", XmlDateOf(ra.Start)),
                XmlValue("Units", ra.Units != null ? ra.Units.Percent / 100 : 1),
                WorkToXml("Work", ra.Work),
                XmlValue("WorkContour", ra.WorkContour != null ? (int)ra.WorkContour.WorkContour : 0),
                BaselinesToXml(ra));
        }

        /// <summary>
        /// Baseline 0 is the plain BaselineXxx field, baselines 1 to 10 are BaselineNXxx; a field the
        /// item does not have, or that is empty, is not written.
        /// </summary>
        private static IEnumerable<XElement> BaselinesToXml(object item)
        {
            // Baselines 0 to 10 are tried for any item. Reflection finds the properties, so tasks,
            // resources and assignments share this code.
            for (int number = 0; number <= 10; number++)
            {
                // Start and finish are written when set. Duration, work and cost are written only
                // when non-zero, so a baseline holding only zeros writes nothing.
                var values = new List<XElement>
                {
                    XmlValue("Start", XmlDateOf(GetBaselineField(item, number, "Start") as MPPDate)),
                    XmlValue("Finish", XmlDateOf(GetBaselineField(item, number, "Finish") as MPPDate)),
                };
                MPPDuration duration = GetBaselineField(item, number, "Duration") as MPPDuration;
                if (duration != null && duration.MppValue != 0)
                    values.AddRange(DurationToXml("Duration", duration));
                MPPWork work = GetBaselineField(item, number, "Work") as MPPWork;
                if (work != null && work.MppValueRaw != 0)
                    values.Add(WorkToXml("Work", work));
                MPPCost cost = GetBaselineField(item, number, "Cost") as MPPCost;
                if (cost != null && cost.Cost != 0)
                    values.Add(XmlValue("Cost", cost.Cost));

                // XmlValue and WorkToXml give null for missing values. These are removed so that
                // the count tells whether the baseline has any content.
                values.RemoveAll(v => v == null);
                // Only a baseline with at least one value yields an element, with its Number
                // written first.
                if (values.Count > 0)
                    yield return new XElement(MSPDI + "Baseline", XmlValue("Number", number), values);
            }
        }

        private static object GetBaselineField(object item, int number, string field)
        {
            // The property name is Baseline, then the number unless it is 0, then the field.
            // Number 0 with Start gives BaselineStart, and number 3 with Cost gives Baseline3Cost.
            // A missing or write-only property gives null.
            PropertyInfo property = item.GetType().GetProperty("Baseline" + (number > 0 ? number.ToString(CultureInfo.InvariantCulture) : "") + field);
            return property != null && property.CanRead ? property.GetValue(item) : null;
        }

        /// <summary>
        /// An estimated duration takes the unit code plus 32, as MSPDI writes it.
        /// </summary>
        private static IEnumerable<XElement> DurationToXml(string name, MPPDuration duration)
        {
            // A null duration yields an empty sequence rather than null, so the result can go into
            // XElement content and into AddRange alike.
            if (duration == null)
            {
                return Enumerable.Empty<XElement>();
            }

            // MppValue is in tenths of a minute, so it is divided by 10 before XmlSpan. For
            // example, 4800 becomes 480 minutes, written PT8H0M0S.
            return new[]
            {
                XmlValue(name, XmlSpan(duration.MppValue / 10)),
                XmlValue(name + "Format", duration.TypeAsInt + (duration.Estimated ? 32 : 0)),
            };
        }

        private static XElement WorkToXml(string name, MPPWork work)
        {
            // The raw work value is divided by 1000 and written as minutes, so a raw 480000 writes
            // PT8H0M0S. Null work writes no element.
            return work == null ? null : XmlValue(name, XmlSpan(work.MppValueRaw / 1000));
        }

        /// <summary>
        /// Hours, and any unit not listed, fall to code 2. RateUnits below maps the codes back, and
        /// a code it has no case for, such as 6, reads as hours.
        /// </summary>
        private static int RateFormat(TimeUnitsEnum units)
        {
            switch (units)
            {
                case TimeUnitsEnum.MINUTES: return 1;
                case TimeUnitsEnum.DAYS: return 3;
                case TimeUnitsEnum.WEEKS: return 4;
                case TimeUnitsEnum.MONTHS: return 5;
                case TimeUnitsEnum.YEARS: return 7;
                default: return 2;
            }
        }

        private static TimeUnitsEnum RateUnits(int format)
        {
            switch (format)
            {
                case 1: return TimeUnitsEnum.MINUTES;
                case 3: return TimeUnitsEnum.DAYS;
                case 4: return TimeUnitsEnum.WEEKS;
                case 5: return TimeUnitsEnum.MONTHS;
                case 7: return TimeUnitsEnum.YEARS;
                default: return TimeUnitsEnum.HOURS;
            }
        }

        /// <summary>
        /// Unset dates, whether null or MinValue, become null, so XmlValue writes no element for
        /// them.
        /// </summary>
        private static DateTime? XmlDateOf(MPPDate date)
        {
            return date == null || date.Date == DateTime.MinValue ? (DateTime?)null : date.Date;
        }

        /// <summary>
        /// Rounds to milliseconds and splits the absolute value into hours, minutes and seconds.
        /// Hours are never carried into days, and a negative span gets a leading minus. For
        /// example, 90.5 minutes is 5430 seconds, written PT1H30M30S, and -0.25 writes -PT0H0M15S.
        /// </summary>
        private static string XmlSpan(double minutes)
        {
            double seconds = Math.Round(Math.Abs(minutes) * 60, 3);
            long whole = (long)Math.Floor(seconds);
            // The seconds part adds the fraction back onto whole % 60, so 61.5 seconds writes
            // PT0H1M1.5S.
            return (minutes < 0 ? "-" : "") + "PT" + (whole / 3600) + "H" + (whole / 60 % 60) + "M" + (seconds - whole + whole % 60).ToString("0.###", CultureInfo.InvariantCulture) + "S";
        }

        /// <summary>
        /// A null value, or a MinValue date, gives no element.
        /// </summary>
        private static XElement XmlValue(string name, object value)
        {
            // Booleans become 1 and 0, and dates become the sortable form with no offset. Anything
            // else becomes its invariant text, so decimals keep a dot whatever the culture.
            string text;
            if (value == null)
                return null;
            if (value is bool)
                text = (bool)value ? "1" : "0";
            else if (value is DateTime)
            {
                if ((DateTime)value == DateTime.MinValue)
                    return null;
                text = ((DateTime)value).ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
            }
            else
                text = Convert.ToString(value, CultureInfo.InvariantCulture);
            return new XElement(MSPDI + name, text);
        }

        #endregion

        #region Import

        /// <summary>
        /// Replaces the file's calendars with those of the XML and returns them by UID. When the
        /// Calendars element is missing, the early return keeps the current calendars and gives an
        /// empty map, so no task or resource finds a calendar by UID.
        /// </summary>
        private Dictionary<int, MPXCalendar> CalendarsFromXml(XElement calendarsNode)
        {
            var calendars = new Dictionary<int, MPXCalendar>();
            if (calendarsNode == null)
            {
                return calendars;
            }

            // The old calendars are disposed from a copy of the list, and then both lists are
            // emptied before any new calendar is added.
            foreach (MPXCalendar old in Calendars.Cast<MPXCalendar>().ToList())
                old.Dispose();
            Calendars.Clear();
            BaseCalendars.Clear();

            List<XElement> nodes = XmlChildren(calendarsNode, "Calendar").ToList();
            // Base calendars first, so the others find theirs.
            foreach (XElement node in nodes.OrderBy(n => XmlBool(n, "IsBaseCalendar") == false))
            {
                // A missing UID reads as 0. A node without IsBaseCalendar counts as a base
                // calendar, both here and in the sort above, because the null from XmlBool is not
                // false.
                int uid = XmlInt(node, "UID") ?? 0;
                MPXCalendar cal;
                if (XmlBool(node, "IsBaseCalendar") == false)
                {
                    // An unknown base falls back to the Standard calendar; -1 would make a base calendar.
                    int baseUid = XmlInt(node, "BaseCalendarUID") ?? 0;
                    cal = addResourceCalendar(baseUid == -1 ? 0 : baseUid);
                }
                else
                {
                    cal = addBaseCalendar();
                }

                // The UID from the XML replaces whatever the add call assigned, so tasks and
                // resources find the calendar by the number the file uses.
                cal.UniqueID = uid;
                cal.Name = XmlText(node, "Name") ?? "";

                foreach (XElement day in XmlChildren(XmlChild(node, "WeekDays"), "WeekDay"))
                {
                    // DayType 1 to 7 are weekdays. 0 marks an exception held as a WeekDay with its
                    // own TimePeriod, and any other value is ignored.
                    int dayType = XmlInt(day, "DayType") ?? 0;
                    bool working = XmlBool(day, "DayWorking") ?? false;
                    if (dayType >= 1 && dayType <= 7)
                    {
                        // Each listed day gets new hours. A working day with no usable WorkingTime
                        // falls back to default intervals rather than staying empty.
                        cal.SetWorkingDay(dayType, working, false);
                        MPXCalendarHours hours = cal.addCalendarHours(dayType);
                        if (working && !WorkingTimesFromXml(day, hours))
                            hours.SetDefaultIntervals(this);
                    }
                    else if (dayType == 0)
                    {
                        // The exception spans FromDate to ToDate, or a single day when ToDate is
                        // missing. It is working only if the day says so and at least one interval
                        // was read.
                        MPXCalendarException ex = cal.addCalendarException(-1);
                        XElement period = XmlChild(day, "TimePeriod");
                        ex.FromDate = XmlDate(period, "FromDate") ?? DateTime.MinValue;
                        ex.ToDate = XmlDate(period, "ToDate") ?? ex.FromDate;
                        ex.IsWorking = working && WorkingTimesFromXml(day, ex);
                        ex.setOccurrences();
                    }
                }

                // Exceptions in their own list carry recurrence data and are read by
                // CalendarExceptionFromXml.
                foreach (XElement node2 in XmlChildren(XmlChild(node, "Exceptions"), "Exception"))
                {
                    CalendarExceptionFromXml(node2, cal.addCalendarException(-1));
                }

                // Work weeks are read like the calendar's week days: days outside 1 to 7 are
                // skipped, and a missing ToDate makes a one-day week.
                foreach (XElement weekNode in XmlChildren(XmlChild(node, "WorkWeeks"), "WorkWeek"))
                {
                    MPXCalendarWorkWeek week = cal.addCalendarWorkWeek(-1);
                    XElement period = XmlChild(weekNode, "TimePeriod");
                    week.FromDate = XmlDate(period, "FromDate") ?? DateTime.MinValue;
                    week.ToDate = XmlDate(period, "ToDate") ?? week.FromDate;
                    week.Name = XmlText(weekNode, "Name") ?? "";
                    foreach (XElement day in XmlChildren(XmlChild(weekNode, "WeekDays"), "WeekDay"))
                    {
                        int dayType = XmlInt(day, "DayType") ?? 0;
                        if (dayType < 1 || dayType > 7)
                            continue;
                        bool working = XmlBool(day, "DayWorking") ?? false;
                        week.SetWorkingDay(dayType, working);
                        MPXCalendarHours hours = week.addCalendarHours(dayType);
                        if (working && !WorkingTimesFromXml(day, hours))
                            hours.SetDefaultIntervals(this);
                    }
                }

                // For base calendars only, any weekday the XML did not list gets hours. These are
                // default intervals when the calendar counts the day as working, and empty hours
                // otherwise.
                for (int day = 1; day <= 7 && cal.IsBaseCalendar; day++)
                {
                    if (cal.Hours[day - 1] == null && cal.isWorkingDay(day))
                        cal.addCalendarHours(day).SetDefaultIntervals(this);
                    else if (cal.Hours[day - 1] == null)
                        cal.addCalendarHours(day);
                }

                // With a duplicate UID, the later calendar replaces the earlier one in the map,
                // though both are added to Calendars.
                calendars[uid] = cal;
                Calendars.Add(cal);
            }

            return calendars;
        }

        /// <summary>
        /// Fills one recurring exception. A missing Period means every 1, and a missing Type means
        /// Daily. Month and MonthDay default to 0 and 1 and are used only by the types that need
        /// them.
        /// </summary>
        private static void CalendarExceptionFromXml(XElement node, MPXCalendarException ex)
        {
            XElement period = XmlChild(node, "TimePeriod");
            ex.FromDate = XmlDate(period, "FromDate") ?? DateTime.MinValue;
            ex.ToDate = XmlDate(period, "ToDate") ?? ex.FromDate;
            ex.Name = XmlText(node, "Name") ?? "";
            ex.Every = XmlInt(node, "Period") ?? 1;

            int type = XmlInt(node, "Type") ?? (int)MPXCalendarException.RecurrenceType.Daily;
            // Enum.IsDefined guards the cast, so a Type number with no RecurrenceType member
            // becomes Daily.
            ex.Units = Enum.IsDefined(typeof(MPXCalendarException.RecurrenceType), type) ? (MPXCalendarException.RecurrenceType)type : MPXCalendarException.RecurrenceType.Daily;
            int month = XmlInt(node, "Month") ?? 0;
            int monthDay = XmlInt(node, "MonthDay") ?? 1;
            switch (ex.Units)
            {
                case MPXCalendarException.RecurrenceType.Weekly:
                    ex.WeekDays = (MPXCalendarException.RecurrenceDays)(XmlInt(node, "DaysOfWeek") ?? 0);
                    break;
                case MPXCalendarException.RecurrenceType.Monthly:
                    // MonthDay keeps the day of the month the exception recurs on; a missing
                    // MonthDay reads as 1.
                    ex.MonthDay = new DateTime(1, 1, monthDay);
                    break;
                case MPXCalendarException.RecurrenceType.Yearly:
                    // Month in the XML counts from 0, so Month 0 with MonthDay 15 gives a YearDate
                    // of 15 January.
                    ex.YearDate = new DateTime(1, month + 1, monthDay);
                    break;
                case MPXCalendarException.RecurrenceType.MonthlyAdv:
                case MPXCalendarException.RecurrenceType.YearlyAdv:
                    ex.YearMonth = month + 1;
                    ex.MonthWeek = (MPXCalendarException.MonthWeekType)(XmlInt(node, "MonthPosition") ?? 0);
                    // MonthItem 3 is Sunday, so subtracting 3 gives the DayOfWeek number:
                    // MonthItem 4 becomes Monday, and a missing value becomes Sunday.
                    ex.WeekDay = (DayOfWeek)((XmlInt(node, "MonthItem") ?? 3) - 3);
                    break;
            }

            // The exception serves as its own hours object. It is working only when DayWorking is
            // set and at least one interval was read.
            ex.IsWorking = (XmlBool(node, "DayWorking") ?? false) && WorkingTimesFromXml(node, ex);
            ex.setOccurrences();
        }

        /// <summary>
        /// A ToTime at or before its FromTime ends on the next day (00:00:00 is midnight).
        /// </summary>
        private static bool WorkingTimesFromXml(XElement node, MPXCalendarHours hours)
        {
            // At most three WorkingTime entries are read, one per interval slot. n counts the
            // intervals set and picks the next slot, so a skipped entry leaves no gap.
            int n = 0;
            foreach (XElement time in XmlChildren(XmlChild(node, "WorkingTimes"), "WorkingTime").Take(3))
            {
                TimeSpan? from = XmlTime(time, "FromTime");
                TimeSpan? to = XmlTime(time, "ToTime");
                if (from == null || to == null)
                    continue;
                DateTime start = DateTime.MinValue + from.Value;
                DateTime finish = DateTime.MinValue + to.Value;
                // FromTime 22:00:00 with ToTime 06:00:00 gives an 8 hour interval that ends on the
                // next day.
                if (finish <= start)
                    finish = finish.AddDays(1);
                // The pre-increment numbers the slots 1, 2 and 3 in the order the entries were
                // read.
                hours.SetInterval(start, finish, (IntervalType)(++n));
            }

            return n > 0;
        }

        /// <summary>
        /// Rebuilds the task list from the XML and returns the tasks by UID. All tasks are made in
        /// a first pass ordered by ID, and links are added in a second pass, so a predecessor that
        /// appears later in the file is still found.
        /// </summary>
        private Dictionary<int, Task> TasksFromXml(XElement tasksNode, Dictionary<int, MPXCalendar> calendars)
        {
            var tasks = new Dictionary<int, Task>();
            var links = new List<KeyValuePair<Task, XElement>>();

            // Every task index is cleared or replaced before reading, so no earlier task remains,
            // even when the XML has no Tasks element.
            AllTasks.Clear();
            allTasks.Clear();
            TasksUniqueIDs = new ValdeTra.Support.Collections.SortedList();
            TasksIDs = new ValdeTra.Support.Collections.SortedList<int, Task>();

            // Nodes without an ID sort as 0, at the front, and the stable sort keeps file order
            // among equal IDs.
            foreach (XElement node in XmlChildren(tasksNode, "Task").OrderBy(n => XmlInt(n, "ID") ?? 0))
            {
                Task task = addTask();
                task.InitFields(true);
                // OldUniqueID starts equal to the UID read.
                task.UniqueID = task.OldUniqueID = XmlInt(node, "UID") ?? 0;
                task.ID = task.VisibleID = XmlInt(node, "ID") ?? 0;
                task.Name = XmlText(node, "Name") ?? "";
                task.IsNull = XmlBool(node, "IsNull") ?? false;
                // Without an OutlineLevel element, the task with UID 0 takes level 0 and every
                // other task takes level 1.
                task.OutlineLevel = task.OutlineLevelOriginal = XmlInt(node, "OutlineLevel") ?? (task.UniqueID == 0 ? 0 : 1);
                task.Active = new MPPBool(this, XmlBool(node, "Active") ?? true);
                task.TaskMode = new MPPTaskMode(this, (XmlBool(node, "Manual") ?? false) ? MPPTaskModeEnum.MANUALLY_SCHEDULED : MPPTaskModeEnum.AUTO_SCHEDULED);
                task.Type = new MPPTaskType(this, XmlInt(node, "Type") ?? (int)DefaultSettings.DefaultTaskType);
                task.Created = new MPPDate(this, XmlDate(node, "CreateDate") ?? DateTime.Now);
                task.Priority = XmlInt(node, "Priority") ?? task.Priority;

                bool estimated = XmlBool(node, "Estimated") ?? false;
                task.Estimated = new MPPBool(this, estimated);
                // Start falls back to the project start, and Finish to the task's start.
                // RemainingDuration without its own element is built from Duration.
                task.Start = new MPPDate(this, XmlDate(node, "Start") ?? ProjectHeader.StartDate);
                task.Finish = new MPPDate(this, XmlDate(node, "Finish") ?? task.Start.Date);
                task.Duration = XmlDuration(node, "Duration", estimated) ?? task.Duration;
                task.ActualDuration = XmlDuration(node, "ActualDuration", false) ?? task.ActualDuration;
                task.RemainingDuration = XmlDuration(node, "RemainingDuration", false) ?? new MPPDuration(this, task.Duration);
                task.Work = XmlWork(node, "Work") ?? task.Work;
                task.ActualWork = XmlWork(node, "ActualWork") ?? task.ActualWork;
                task.RemainingWork = XmlWork(node, "RemainingWork") ?? task.RemainingWork;
                task.ActualStart = new MPPDate(this, XmlDate(node, "ActualStart") ?? DateTime.MinValue);
                task.ActualFinish = new MPPDate(this, XmlDate(node, "ActualFinish") ?? DateTime.MinValue);
                task.EarlyStart = new MPPDate(this, XmlDate(node, "EarlyStart") ?? DateTime.MinValue);
                task.EarlyFinish = new MPPDate(this, XmlDate(node, "EarlyFinish") ?? DateTime.MinValue);
                task.LateStart = new MPPDate(this, XmlDate(node, "LateStart") ?? DateTime.MinValue);
                task.LateFinish = new MPPDate(this, XmlDate(node, "LateFinish") ?? DateTime.MinValue);
                task.PercentComplete = new MPPPercent(this, XmlNumber(node, "PercentComplete") ?? 0);
                task.PercentWorkComplete = new MPPPercent(this, XmlNumber(node, "PercentWorkComplete") ?? 0);
                task.Cost = new MPPCost(this, XmlNumber(node, "Cost") ?? 0);
                task.FixedCost = new MPPCost(this, XmlNumber(node, "FixedCost") ?? 0);
                task.ActualCost = new MPPCost(this, XmlNumber(node, "ActualCost") ?? 0);
                task.RemainingCost = new MPPCost(this, XmlNumber(node, "RemainingCost") ?? 0);
                task.EffortDriven = new MPPBool(this, XmlBool(node, "EffortDriven") ?? false);
                task.Milestone = new MPPBool(this, XmlBool(node, "Milestone") ?? false);
                task.Summary = new MPPBool(this, XmlBool(node, "Summary") ?? false);
                task.Critical = new MPPBool(this, XmlBool(node, "Critical") ?? false);
                task.HideBar = new MPPBool(this, XmlBool(node, "HideBar") ?? false);
                task.Rollup = new MPPBool(this, XmlBool(node, "Rollup") ?? false);
                task.ConstraintType = new MPPConstraintType(this, XmlInt(node, "ConstraintType") ?? 0);
                task.ConstraintDate = new MPPDate(this, XmlDate(node, "ConstraintDate") ?? DateTime.MinValue);
                task.Deadline = new MPPDate(this, XmlDate(node, "Deadline") ?? DateTime.MinValue);
                task.ScheduledStart = new MPPDate(this, task.Start.Date);
                task.ScheduledFinish = new MPPDate(this, task.Finish.Date);
                task.ScheduledDuration = new MPPDuration(this, task.Duration);
                // Slack is read in the units TaskToXml writes it in: MppValue with duration format
                // 7, not estimated.
                task.TotalSlack = new MPPDuration(this, XmlNumber(node, "TotalSlack") ?? 0, 7, false);
                task.FreeSlack = new MPPDuration(this, XmlNumber(node, "FreeSlack") ?? 0, 7, false);

                // The notes text is kept as read in NotesText and passed through TextToRtf for
                // Notes. TaskToXml writes NotesText back out.
                string notes = XmlText(node, "Notes");
                if (!string.IsNullOrEmpty(notes))
                {
                    task.Notes = TextToRtf(notes);
                    task.NotesText = notes;
                }

                MPXCalendar calendar;
                // Only a base calendar is taken as a task calendar. A resource calendar's UID, or
                // an unknown one, leaves TaskCalendar as InitFields set it.
                if (calendars.TryGetValue(XmlInt(node, "CalendarUID") ?? -1, out calendar) && calendar.IsBaseCalendar)
                    task.TaskCalendar = calendar;

                BaselinesFromXml(node, task);
                // SetStatus runs after the dates, percentages and baselines have been set.
                task.SetStatus();

                // The task is indexed by UID in three maps and by ID in one. A duplicate UID or ID
                // replaces the earlier entry in those maps.
                tasks[task.UniqueID] = task;
                allTasks[task.UniqueID] = task;
                TasksUniqueIDs[task.UniqueID] = task;
                TasksIDs[task.ID] = task;
                links.Add(new KeyValuePair<Task, XElement>(task, node));
            }

            foreach (KeyValuePair<Task, XElement> pair in links)
            {
                foreach (XElement link in XmlChildren(pair.Value, "PredecessorLink"))
                {
                    Task predecessor;
                    // A link to a UID that is not among the tasks read is dropped. A missing
                    // LinkLag means no lag, a missing LagFormat is 7, as TaskToXml writes for a
                    // link without a lag duration, and a missing Type is finish-to-start.
                    if (!tasks.TryGetValue(XmlInt(link, "PredecessorUID") ?? -1, out predecessor))
                        continue;
                    MPPDuration lag = new MPPDuration(this, XmlNumber(link, "LinkLag") ?? 0, XmlInt(link, "LagFormat") ?? 7, false);
                    // Type is cast straight to RelationEnum, whose numbers are the MSPDI link
                    // codes.
                    AddLink(predecessor, pair.Key, (RelationEnum)(XmlInt(link, "Type") ?? (int)RelationEnum.FINISH_START), lag);
                }
            }

            return tasks;
        }

        /// <summary>
        /// Reads each Resource in ID order and returns the resources by UID.
        /// </summary>
        private Dictionary<int, Resource> ResourcesFromXml(XElement resourcesNode, Dictionary<int, MPXCalendar> calendars)
        {
            var resources = new Dictionary<int, Resource>();
            AllResources.Clear();
            // Assignments are cleared here too, since AssignmentsFromXml only adds to the list.
            AllResourceAssignments.Clear();

            foreach (XElement node in XmlChildren(resourcesNode, "Resource").OrderBy(n => XmlInt(n, "ID") ?? 0))
            {
                int uid = XmlInt(node, "UID") ?? 0;
                // Unique ID 0 is skipped and never becomes a resource, as in the .mpp readers.
                if (uid == 0)
                    continue;
                Resource res = addResource();
                res.InitFields();
                res.Schedule(false);
                res.UniqueID = uid;
                // Without an ID, the resource's ID is its UID.
                res.ID = XmlInt(node, "ID") ?? uid;
                res.Name = XmlText(node, "Name") ?? "";
                res.IsNull = XmlBool(node, "IsNull") ?? false;
                // The XML Type number indexes XmlResourceTypes: 0 material, 1 work, 2 cost. A
                // missing Type gives a work resource.
                res.Type = new MPPResourceType(this, XmlResourceTypes[XmlInt(node, "Type") ?? 1]);
                res.Initials = XmlText(node, "Initials") ?? "";
                res.MaterialLabel = XmlText(node, "MaterialLabel") ?? "";
                res.Group = XmlText(node, "Group") ?? "";
                res.EmailAddress = XmlText(node, "EmailAddress") ?? "";
                // MaxUnits is a fraction: 0.5 becomes 50 percent, and a missing value becomes 100
                // percent.
                res.MaxUnits = new MPPPercent(this, (XmlNumber(node, "MaxUnits") ?? 1) * 100);
                res.Work = XmlWork(node, "Work") ?? res.Work;
                res.ActualWork = XmlWork(node, "ActualWork") ?? res.ActualWork;
                res.RemainingWork = XmlWork(node, "RemainingWork") ?? res.RemainingWork;
                // Rates keep their amount as given. The format code becomes the time unit through
                // RateUnits, and a missing code means hours.
                res.StandardRate = new MPPRate(this, XmlNumber(node, "StandardRate") ?? 0, RateUnits(XmlInt(node, "StandardRateFormat") ?? 2));
                res.OvertimeRate = new MPPRate(this, XmlNumber(node, "OvertimeRate") ?? 0, RateUnits(XmlInt(node, "OvertimeRateFormat") ?? 2));
                res.Cost = new MPPCost(this, XmlNumber(node, "Cost") ?? 0);
                res.CostPerUse = new MPPCost(this, XmlNumber(node, "CostPerUse") ?? 0);
                res.ActualCost = new MPPCost(this, XmlNumber(node, "ActualCost") ?? 0);
                res.Created = new MPPDate(this, XmlDate(node, "CreationDate") ?? DateTime.Now);

                string notes = XmlText(node, "Notes");
                if (!string.IsNullOrEmpty(notes))
                {
                    res.Notes = TextToRtf(notes);
                    res.NotesText = notes;
                }

                MPXCalendar calendar;
                calendars.TryGetValue(XmlInt(node, "CalendarUID") ?? -1, out calendar);
                // Material and cost resources take the project calendar and no base. A work
                // resource whose CalendarUID names a non-base calendar takes that calendar, which
                // is tied back to it by ResourceID. Any other work resource gets a calendar from
                // CreateCalendar.
                if (res.Type.ResourceType != MPPResourceTypeEnum.WORK)
                {
                    res.BaseCalendar = null;
                    res.ResourceCalendar = GetProjectCalendar();
                }
                else if (calendar != null && !calendar.IsBaseCalendar)
                {
                    calendar.ResourceID = res.UniqueID;
                    res.ResourceCalendar = calendar;
                    res.BaseCalendar = calendar.BaseCalendarName;
                }
                else
                {
                    res.CreateCalendar();
                }

                BaselinesFromXml(node, res);
                resources[uid] = res;
            }

            return resources;
        }

        /// <summary>
        /// Adds each assignment to its task, and also to its resource when the ResourceUID is
        /// known. An assignment whose task is missing, or is a null task, is skipped.
        /// </summary>
        private void AssignmentsFromXml(XElement assignmentsNode, Dictionary<int, Task> tasks, Dictionary<int, Resource> resources)
        {
            foreach (XElement node in XmlChildren(assignmentsNode, "Assignment"))
            {
                Task task;
                if (!tasks.TryGetValue(XmlInt(node, "TaskUID") ?? -1, out task) || task.IsNull)
                    continue;

                Resource res;
                ResourceAssignment ra;
                // A missing ResourceUID looks up -65535, the value AssignmentToXml writes for an
                // assignment with no resource. A UID not among the resources gives an assignment
                // without a resource.
                if (resources.TryGetValue(XmlInt(node, "ResourceUID") ?? -65535, out res))
                {
                    ra = (ResourceAssignment)task.addResourceAssignment(res);
                    res.addResourceAssignment(ra);
                }
                else
                {
                    ra = (ResourceAssignment)task.addResourceAssignment();
                }

                // A missing UID takes ResourceAssignmentUniqueID.
                ra.AssignmentUniqueID = XmlInt(node, "UID") ?? ResourceAssignmentUniqueID;
                ra.LinkedFields = new MPPBool(this, false);
                // Units 1.5 becomes 150 percent, and AssignmentPeakUnits keeps the fraction 1.5.
                ra.Units = new MPPPercent(this, (XmlNumber(node, "Units") ?? 1) * 100);
                ra.AssignmentPeakUnits = ra.Units.Percent / 100;
                ra.Work = XmlWork(node, "Work") ?? new MPPWork(this, 0m);
                ra.ActualWork = XmlWork(node, "ActualWork") ?? new MPPWork(this, 0m);
                // Remaining work without its own element is built from Work. Start and Finish
                // default to the task's dates.
                ra.RemainingWork = XmlWork(node, "RemainingWork") ?? new MPPWork(this, ra.Work);
                ra.Cost = new MPPCost(this, XmlNumber(node, "Cost") ?? 0);
                ra.ActualCost = new MPPCost(this, XmlNumber(node, "ActualCost") ?? 0);
                ra.Start = new MPPDate(this, XmlDate(node, "Start") ?? task.Start.Date);
                ra.Finish = new MPPDate(this, XmlDate(node, "Finish") ?? task.Finish.Date);
                ra.ActualStart = new MPPDate(this, XmlDate(node, "ActualStart") ?? DateTime.MinValue);
                ra.ActualFinish = new MPPDate(this, XmlDate(node, "ActualFinish") ?? DateTime.MinValue);
                ra.Delay = new MPPDuration(this, XmlNumber(node, "Delay") ?? 0, 7, false);
                ra.WorkContour = new MPPWorkContour(this, XmlInt(node, "WorkContour") ?? 0);
                // Resume and Stop default to the assignment's start. SetCalendar runs once the
                // dates are set.
                ra.resumeDate = XmlDate(node, "Resume") ?? ra.Start.Date;
                ra.stopDate = XmlDate(node, "Stop") ?? ra.resumeDate;
                ra.SetCalendar();
                BaselinesFromXml(node, ra);
                // The task's resource names are rebuilt from its assignments each time one is
                // added.
                task.ResourceNames = new MPPTextList(this, task.ResourceAssignments);
            }
        }

        /// <summary>
        /// Sets each field that a Baseline element holds. A Number outside 0 to 10 is ignored, and
        /// a field the item's type lacks is skipped by SetBaselineField.
        /// </summary>
        private void BaselinesFromXml(XElement node, object item)
        {
            foreach (XElement baseline in XmlChildren(node, "Baseline"))
            {
                int number = XmlInt(baseline, "Number") ?? 0;
                if (number < 0 || number > 10)
                    continue;
                if (XmlDate(baseline, "Start") != null)
                    SetBaselineField(item, number, "Start", new MPPDate(this, XmlDate(baseline, "Start").Value));
                if (XmlDate(baseline, "Finish") != null)
                    SetBaselineField(item, number, "Finish", new MPPDate(this, XmlDate(baseline, "Finish").Value));
                if (XmlChild(baseline, "Duration") != null)
                    SetBaselineField(item, number, "Duration", XmlDuration(baseline, "Duration", false));
                if (XmlChild(baseline, "Work") != null)
                    SetBaselineField(item, number, "Work", XmlWork(baseline, "Work"));
                if (XmlChild(baseline, "Cost") != null)
                    SetBaselineField(item, number, "Cost", new MPPCost(this, XmlNumber(baseline, "Cost") ?? 0));
            }
        }

        private static void SetBaselineField(object item, int number, string field, object value)
        {
            // Uses the same naming rule as GetBaselineField. A null value, such as the result for
            // an empty Duration, leaves the field as it was.
            PropertyInfo property = item.GetType().GetProperty("Baseline" + (number > 0 ? number.ToString(CultureInfo.InvariantCulture) : "") + field);
            if (property != null && property.CanWrite && value != null)
                property.SetValue(item, value);
        }

        /// <summary>
        /// The span is read in tenths of a minute; the format code (plus 32 when estimated) is the
        /// MPP duration unit code.
        /// </summary>
        private MPPDuration XmlDuration(XElement node, string name, bool estimated)
        {
            // PT8H0M0S reads as 480 minutes and is stored as 4800 tenths. Without a Format
            // element, the project's default duration unit is used.
            string text = XmlText(node, name);
            if (string.IsNullOrEmpty(text))
                return null;
            int format = XmlInt(node, name + "Format") ?? new MPPDuration(this, 0m, Options.Schedule.DurationTypeUnits).TypeAsInt;
            // XmlConvert.ToTimeSpan parses the ISO 8601 span; text it cannot parse throws rather
            // than giving null. A format with 32 added marks the duration as estimated.
            return new MPPDuration(this, (decimal)(XmlConvert.ToTimeSpan(text).TotalMinutes * 10), format, estimated || (format & 0x20) != 0);
        }

        private MPPWork XmlWork(XElement node, string name)
        {
            string text = XmlText(node, name);
            // Work is handed to MPPWork as the parsed TimeSpan. Empty or missing text gives null,
            // so the caller's fallback applies.
            return string.IsNullOrEmpty(text) ? null : new MPPWork(this, XmlConvert.ToTimeSpan(text));
        }

        private static XElement XmlChild(XElement node, string name)
        {
            // Matching on LocalName finds the child whether or not the file uses the MSPDI
            // namespace. The first match wins, and a null node gives null, so lookups can run down
            // missing branches.
            return node?.Elements().FirstOrDefault(e => e.Name.LocalName == name);
        }

        private static IEnumerable<XElement> XmlChildren(XElement node, string name)
        {
            // A null parent gives an empty sequence, so loops over missing lists do nothing.
            return node == null ? Enumerable.Empty<XElement>() : node.Elements().Where(e => e.Name.LocalName == name);
        }

        private static string XmlText(XElement node, string name)
        {
            // Value joins all the text inside the element. A missing element gives null, and an
            // empty one gives the empty string.
            return XmlChild(node, name)?.Value;
        }

        private static int? XmlInt(XElement node, string name)
        {
            decimal? value = XmlNumber(node, name);
            // Math.Round rounds halves to even, so 2.6 reads as 3 and 2.5 reads as 2.
            return value == null ? (int?)null : (int)Math.Round(value.Value);
        }

        private static decimal? XmlNumber(XElement node, string name)
        {
            decimal value;
            // The Float style with the invariant culture accepts 1.5 and 1e2 but not 1,5. Missing
            // text fails TryParse and gives null.
            return decimal.TryParse(XmlText(node, name), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : (decimal?)null;
        }

        private static bool? XmlBool(XElement node, string name)
        {
            string text = XmlText(node, name);
            // 1, or true in any letter case, is true. Any other non-empty text, such as 0 or yes,
            // is false.
            return string.IsNullOrEmpty(text) ? (bool?)null : text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        private static DateTime? XmlDate(XElement node, string name)
        {
            DateTime value;
            // Parsed with the invariant culture and no style flags, so a value without an offset
            // is kept as written.
            return DateTime.TryParse(XmlText(node, name), CultureInfo.InvariantCulture, DateTimeStyles.None, out value) ? value : (DateTime?)null;
        }

        private static TimeSpan? XmlTime(XElement node, string name)
        {
            TimeSpan value;
            // 08:00:00 gives eight hours. Text TimeSpan cannot read gives null, so that interval
            // or default time is skipped.
            return TimeSpan.TryParse(XmlText(node, name), CultureInfo.InvariantCulture, out value) ? value : (TimeSpan?)null;
        }

        #endregion
    }
}
