/*
 * Gathers usage statistics for a project file into one StatisticsModel. The parameterless
 * constructor creates every section, and callers fill platform, license and client details through
 * setters. setFile and setProject then read counts, settings and feature flags from the MPPFile.
 * The error setters mark the file section as failed with a fixed error name, and the guarded
 * setters swallow exceptions so they never stop the caller. A one-shot flag, raised by
 * ScheduleSend and read once by Resend, tells the caller whether the collected data still needs
 * sending.
 */
using VelvarioStatisticsModel_PCL;
using ValdeTra.Mpp;
using System.Linq;
using System.Text.RegularExpressions;
using System;

namespace ValdeTra.support.Statistics
{
    public class StatisticsLogic
    {
        /// <summary>
        /// Model that every setter writes into. setFile(), setPlatform and setProject replace whole
        /// sections, so section references taken earlier can go stale.
        /// </summary>
        public StatisticsModel statisticData;
        /// <summary>
        /// Project the statistics are read from. setFile(MPPFile) may set it to null, and
        /// setProject then reads nothing from it.
        /// </summary>
        private MPPFile file;

        /// <summary>
        /// Error names written to the file section. NONE also fills ResourceTypes for a project
        /// without resources.
        /// </summary>
        private const string ERROR_NONE = "NONE";
        private const string ERROR_OPEN = "OPEN";
        private const string ERROR_IMPORT = "IMPORT";
        private const string ERROR_DISPLAY = "DISPLAY";

        /// <summary>
        /// A feature is reported as custom only when its count exceeds its threshold. For example,
        /// four base calendars exceed 3 and set CustomCalendarsUsed, and a single subproject
        /// already exceeds 0.
        /// </summary>
        private const int COUNT_DEFAULT_BASE_CALENDARS = 3;
        private const int COUNT_DEFAULT_FILTERS = 72;
        private const int COUNT_DEFAULT_TABLES = 27;
        private const int COUNT_DEFAULT_VIEWS = 25;
        private const int COUNT_DEFAULT_SUBPROJECTS = 0;

        /// <summary>
        /// One-shot flag set by ScheduleSend and cleared by Resend and by setFile(MPPFile).
        /// </summary>
        private Boolean toBeSent = false;

        /// <summary>
        /// Only the MSP section is created here. File, Platform and PP365 are left to the model's
        /// own defaults or to later calls such as setPlatform and setProject.
        /// </summary>
        public StatisticsLogic(MPPFile mFile)
        {
            file = mFile;
            statisticData = new StatisticsModel();
            statisticData.MSP = new ProjectStatisticsModel();
        }
        /// <summary>
        /// Creates every section and records the open source as "Computer". setPlatform later
        /// overwrites it with the lowercase "computer".
        /// </summary>
        public StatisticsLogic()
        {
            statisticData = new StatisticsModel();
            statisticData.File = new FileDataModel();
            statisticData.Platform = new PlatformStatisticsModel();
            statisticData.PP365 = new ProjectStatisticsModel();
            statisticData.MSP = new ProjectStatisticsModel();

            setOpenFrom("Computer");
        }

        /// <summary>
        /// Any exception is swallowed, so if Platform is not set the call has no effect.
        /// </summary>
        public void setOpenFrom(String from)
        {
            try
            {
                statisticData.Platform.OpenFrom = from;
            }
            catch { };
        }

        private void setOpenError()
        {
            statisticData.File.OpenError = true;
        }

        /// <summary>
        /// Marks the file as failed with OPEN. Like the import and display variants, it ignores any
        /// exception, for example when the File section is missing.
        /// </summary>
        public void setErrorOpen()
        {
            try
            {
                setOpenError();
                statisticData.File.ErrorName = ERROR_OPEN;
            }
            catch { };
        }

        public void setErrorImport()
        {
            try
            {
                setOpenError();
                statisticData.File.ErrorName = ERROR_IMPORT;
            }
            catch { };
        }

        public void setErrorDisplay()
        {
            try
            {
                setOpenError();
                statisticData.File.ErrorName = ERROR_DISPLAY;
            }
            catch { };
        }

        /// <summary>
        /// A null key is stored as an empty string. Every other argument is copied as given, null
        /// included.
        /// </summary>
        public void setLicense(string dates, string email, string key, string mode, string name, string token, string type)
        {
            if (key == null) key = string.Empty;

            statisticData.Platform.LicenseDates = dates;
            statisticData.Platform.LicenseEmail = email;
            statisticData.Platform.LicenseKey = key;
            statisticData.Platform.LicenseMode = mode;
            statisticData.Platform.LicenseName = name;
            statisticData.Platform.LicenseToken = token;
            statisticData.Platform.LicenseType = type;
        }

        public void setProduct(String name, String version)
        {
            statisticData.Platform.ProductName = name;
            statisticData.Platform.ProductVersion = version;
        }

        public void setClient(String browser, String os, String ip)
        {
            statisticData.Platform.Browser = browser;
            statisticData.Platform.OperatingSystem = os;
            statisticData.Platform.UserIP = ip;

        }

        public void ScheduleSend()
        {
            toBeSent = true;
        }

        /// <summary>
        /// Returns the flag and clears it, so after one ScheduleSend only the first call returns
        /// true. For example, ScheduleSend then Resend gives true, and a second Resend gives false.
        /// </summary>
        public bool Resend()
        {
            bool res = toBeSent;

            toBeSent = false;
            return res;
        }

        /// <summary>
        /// Stores the file and clears any pending send. It writes into the existing File section,
        /// so that section must already exist, as it does after the parameterless constructor. With
        /// a file, ErrorName is NONE when it opened without errors and OPEN otherwise. With null,
        /// the section gets empty text, an empty data array, OpenError true and ErrorName OPEN.
        /// </summary>
        public void setFile(MPPFile mFile)
        {
            file = mFile;
            toBeSent = false;

            FileDataModel fdm = statisticData.File;
            if (file != null)
            {
                // Copies the file bytes into a new array, or uses an empty array when there are
                // none.
                fdm.Data = file.FileData != null ? file.FileData.ToArray() : new Byte[0];
                fdm.Protected = file.Protected;
                fdm.OpenError = !file.OpenNoErrors;
                fdm.ErrorName = file.OpenNoErrors ? ERROR_NONE : ERROR_OPEN;
                fdm.ProjectName = file.ProjectHeader.ProjectTab;
                fdm.OpenDuration = file.OpenDuration.TotalSeconds;
                fdm.OpenError = !file.OpenNoErrors;
                fdm.CreatedWith = file.ApplicationName;
                fdm.FormatVersion = file.FormatVersion;
                fdm.DefaultLanguageID = file.CultureID;
                fdm.StandardUSHours = file.UsesUSStandardHours;
            }
            else
            {
                fdm.CreatedWith = "";
                fdm.Data = new Byte[0];
                fdm.DefaultLanguageID = 1033;
                fdm.ProjectName = "";
                fdm.OpenError = true;
                fdm.ErrorName = ERROR_OPEN;
                fdm.StandardUSHours = true;
            }
        }

        /// <summary>
        /// Replaces the File section with a new model filled from the stored file, which must not
        /// be null. Unlike setFile(MPPFile), it sets neither ErrorName nor StandardUSHours and
        /// leaves the send flag alone.
        /// </summary>
        public void setFile()
        {
            FileDataModel fileData = new FileDataModel();
            statisticData.File = fileData;
            fileData.Data = file.FileData != null ? file.FileData.ToArray() : new Byte[0];
            fileData.Protected = file.Protected;
            fileData.OpenError = !file.OpenNoErrors;
            fileData.ProjectName = file.ProjectHeader.ProjectTab;
            fileData.OpenDuration = file.OpenDuration.TotalSeconds;
            fileData.OpenError = !file.OpenNoErrors;
            fileData.CreatedWith = file.ApplicationName;
            fileData.FormatVersion = file.FormatVersion;
            fileData.DefaultLanguageID = file.CultureID;
        }

        public void setDateFormat()
        {
            try
            {
                // Cleared first so that a failure inside GetDate leaves an empty format; the catch
                // writes the same empty value.
                statisticData.Platform.DateFormat = "";
                statisticData.Platform.DateFormat = file.OptionsViewDate.GetDate(file.OptionsViewDate.DateTemplate, file.OptionsViewDate.Default, file);
            }
            catch (Exception)
            {
                statisticData.Platform.DateFormat = string.Empty;
            }
        }

        /// <summary>
        /// Replaces the Platform section with fixed values and empty license fields. This discards
        /// anything set earlier by setOpenFrom, setLicense, setProduct or setClient.
        /// </summary>
        public void setPlatform()
        {
            PlatformStatisticsModel platform = new PlatformStatisticsModel();
            statisticData.Platform = platform;

            platform.Browser = "Edge";
            platform.OpenFrom = "computer";
            platform.OperatingSystem = "Windows";
            platform.ProductName = "PVS";
            platform.ProductVersion = "2017";
            platform.LicenseDates = "";
            platform.LicenseEmail = "";
            platform.LicenseKey = "";
            platform.LicenseMode = "";
            platform.LicenseName = "";
            platform.LicenseToken = "";
            platform.LicenseType = "";
            platform.UserIP = "127.0.0.1";
            platform.DateFormat = "mm/dd/yy";
        }

        /// <summary>
        /// Converts minutes to hours at two decimals; for example, 150 minutes gives 2.5.
        /// </summary>
        private double getHours(double min) { return System.Math.Round(min / 60.0, 2); }
        /// <summary>
        /// Rounds the minutes to a whole number, then divides by 480 to three decimals. For
        /// example, 1000.4 minutes becomes 1000 and then 2.083.
        /// </summary>
        private double getDays(double min) { return System.Math.Round(System.Math.Round(min) / 480.0, 3); }

        /// <summary>
        /// Replaces the PP365 section and fills it from the stored file inside one try block, and
        /// IsValid becomes true only if every step completes. On any exception, the text fields
        /// become empty and the dates become the current time. Counters and flags set before the
        /// failure keep their values. With a null file nothing is read, and IsValid keeps the new
        /// model's initial value.
        /// </summary>
        public void setProject()
        {
            ProjectStatisticsModel project = new ProjectStatisticsModel();
            statisticData.PP365 = project;

            if (file != null)
            {
                try
                {
                    //Gets the Project Header Info
                    Task header = file.getTaskByUniqueID(0) != null ? file.getTaskByUniqueID(0) : file.ProjectTask;

                    // Custom fields count as used when any task or resource custom field is set,
                    // and custom views when any view is marked custom.
                    project.CustomCalendarsUsed = file.BaseCalendars.Count > COUNT_DEFAULT_BASE_CALENDARS;
                    project.CustomFieldsUsed = file.Task_Custom_Fields.Values.Any(x => ((CustomField)x).IsSet) || file.Resource_Custom_Fields.Values.Any(x => ((CustomField)x).IsSet);
                    project.CustomFiltersUsed = file.Filters.Count > COUNT_DEFAULT_FILTERS;
                    project.CustomTablesUsed = file.Tables.Count > COUNT_DEFAULT_TABLES;
                    project.CustomViewsUsed = file.Views.Values.Any(v => v.IsCustom);

                    // Baselines count as used when any of baseline start, work or duration is
                    // non-zero, or when the baseline cost is non-zero.
                    project.BaselinesUsed = !(header.BaselineStart.Ticks == 0 && header.BaselineWork.Work == 0 && header.BaselineDuration.Duration == 0) || header.BaselineCost.Cost != 0;
                    project.CreationDateForMpp = file.ProjectHeader.DateCreated;
                    project.Currency = file.CurrencySettings.getCurrencyName();
                    // WeekStartDay is cast straight to System.DayOfWeek, so 0 gives "Sunday" and 1
                    // gives "Monday".
                    project.DayOfWeekStart = ((System.DayOfWeek)file.ProjectHeader.WeekStartDay).ToString();
                    project.DaysPerMonth = (double)file.DefaultSettings.DefaultDaysPerMonth;
                    project.DefaultScheduleMode = Norm(file.DefaultSettings.DefaultTaskMode.ToString());
                    project.DefaultTaskType = Norm(file.DefaultSettings.DefaultTaskType.ToString());
                    project.DefaultView = file.DefaultViewName;
                    project.DurationType = Norm(file.Options.Schedule.DurationTypeUnits.ToString());
                    project.GroupByUsed = file.UsesGroupByFeature;
                    project.HoursPerDay = (double)file.DefaultSettings.DefaultHoursInDay;
                    project.HoursPerWeek = (double)file.DefaultSettings.DefaultHoursInWeek;
                    project.NumberOfResources = file.AllResources.Count;
                    project.NumberOfTasks = file.AllTasks.Count;
                    project.OvertimeUsed = header.OvertimeWork.Work != 0;
                    // Duration is reported in days through getDays and total work in hours through
                    // getHours, both from the span's total minutes.
                    project.ProjectDuration = getDays(header.Duration.Span().TotalMinutes);
                    project.ProjectFinish = header.Finish.Date;
                    project.ProjectStart = header.Start.Date;
                    project.ResourcePoolUsed = file.HasResourcePool;
                    project.SubprojectsUsed = file.SubProjectsInfo.Count > COUNT_DEFAULT_SUBPROJECTS;
                    // A negative cost is reported as its absolute value; for example, -250 becomes
                    // 250.
                    project.TotalProjectCost = (double)header.Cost.Cost >= 0 ? (double)header.Cost.Cost : Math.Abs((double)header.Cost.Cost);
                    project.TotalWorkHours = getHours(header.Work.Span().TotalMinutes);

                    // One pass over all tasks. OutlineLevels keeps the deepest level seen, and
                    // CriticalPathTasks counts critical tasks that are not summaries. Each other
                    // flag turns true on the first matching task and stays true.
                    foreach (Task task in file.AllTasks)
                    {
                        if (task.OutlineLevel > project.OutlineLevels) project.OutlineLevels = task.OutlineLevel;
                        if (task.Critical != null && task.Critical.Bool && (task.Summary == null || !task.Summary.Bool)) project.CriticalPathTasks++;
                        if (task.Recurring != null && task.Recurring.Bool) project.RecurringTasksUsed = true;
                        if (task.Milestone != null && task.Milestone.Bool) project.MilestonesUsed = true;
                        // A task counts as linked when it has predecessors or successors, but only
                        // when its Predecessors list is not null.
                        if (task.Predecessors != null && (task.Predecessors.Count != 0 || task.Successors.Count != 0)) project.LinkedTasksUsed = true;
                        if (task.hasSplit) project.SplitTasksUsed = true;
                        if (task.ConstraintType != null && task.ConstraintType.Type != 0) project.TaskConstraintsUsed = true;
                        // Any non-null notes text, even an empty one, marks notes as used.
                        if (task.NotesText != null) project.TaskNotesUsed = true;

                    }

                    // Material and cost resources set their own flags, and every other type counts
                    // as a work resource. Each overallocated resource adds one to
                    // OverallocatedResources.
                    foreach (Resource resource in file.AllResources)
                    {
                        if (resource.Type.ResourceType == MPPResourceTypeEnum.MATERIAL)
                        {
                            project.MaterialResourceType = true;
                        }
                        else if (resource.Type.ResourceType == MPPResourceTypeEnum.COST)
                        {
                            project.CostResourceType = true;
                        }
                        else
                        {
                            project.WorkResourceType = true;
                        }
                        if (resource.Overallocated.Bool)
                        {
                            project.OverallocatedResources++;
                        }
                    }

                    // Builds a space-separated list in the fixed order WORK, MATERIAL, COST with a
                    // trailing space, for example "WORK COST ".
                    if (project.WorkResourceType) project.ResourceTypes += "WORK ";
                    if (project.MaterialResourceType) project.ResourceTypes += "MATERIAL ";
                    if (project.CostResourceType) project.ResourceTypes += "COST ";
                    if (String.IsNullOrEmpty(project.ResourceTypes)) project.ResourceTypes = ERROR_NONE;
                    // Look up the Gantt Chart View by its en_US name first,
                    // then by its name in the selected Locale
                    String defaultGanttName = file.Lang.ValueForKey("kView_Gantt_Chart");
                    // Yields null when neither name is a view key. DefaultColumns then stays empty
                    // and the tier flags are not set.
                    ViewData ganttView = file.Views.ContainsKey("Gantt Chart") ? file.Views["Gantt Chart"] :
                                         file.Views.ContainsKey(defaultGanttName) ? file.Views[defaultGanttName] : null;
                    project.DefaultColumns = "";
                    if (ganttView != null && ganttView.Table != null)
                    {
                        // Each column's field type is looked up in TASK_COLUMNS_KEYS and passed
                        // through Norm, giving space-separated names with a trailing space.
                        foreach (Column column in ganttView.Table.Columns) project.DefaultColumns += Norm(ColumnTitles.TASK_COLUMNS_KEYS[column.FieldType]) + " ";
                    }
                    if (ganttView != null && ganttView.Timescale != null)
                    {
                        project.ShowBottomTier = ganttView.Timescale.ShowBottomTier;
                        project.ShowMiddleTier = ganttView.Timescale.ShowMiddleTier;
                        project.ShowTopTier = ganttView.Timescale.ShowTopTier;
                    }
                    //If this line is reached without an exception it should be the be working data
                    project.IsValid = true;
                }
                catch (Exception)
                {
                    project.IsValid = false;
                }
            }

            if (!project.IsValid)
            {
                project.CreationDateForMpp = System.DateTime.Now;
                project.ProjectFinish = System.DateTime.Now;
                project.ProjectStart = System.DateTime.Now;
                project.Currency = "";
                project.DefaultTaskType = "";
                project.DefaultScheduleMode = "";
                project.DefaultView = "";
                project.DefaultColumns = "";
                project.DayOfWeekStart = "";
                project.DurationType = "";
                project.ResourceTypes = "";
            }
        }

        /// <summary>
        /// Turns an identifier-style name into PascalCase. Underscores become spaces, the text is
        /// lowercased, each word's first letter is capitalized, " Id" becomes " ID" when the text
        /// ends with it, and then spaces are removed. For example, "TASK_UNIQUE_ID" becomes "task
        /// unique id", then "Task Unique Id", then "Task Unique ID" and finally "TaskUniqueID".
        /// </summary>
        private string Norm(string text)
        {
            text = text.Replace("_", " ").ToLower();
            text = Regex.Replace(text, @"(^\w)|(\s\w)", m => m.Value.ToUpper());
            // Once the ending matches, Replace changes every " Id" in the text, not only the last
            // one.
            if (text.EndsWith(" Id")) text = text.Replace(" Id", " ID");
            return text.Replace(" ", "");
        }
    }
}
