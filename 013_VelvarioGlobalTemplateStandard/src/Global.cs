/*
 * Keeps one set of template settings in static fields and moves it between a local store, a remote
 * settings service and open MPP project files. Init loads the settings from the store through the
 * get/set delegates, or seeds the store with the defaults. RefreshSettings pulls fresh settings
 * through the client and writes them back to the store, and SetSettings pushes them out.
 * ApplySettings copies the settings into a file in a fixed order: options, work week, holidays,
 * calendars, tables, reports, then team. The GetFile* methods read calendars, tables and reports
 * out of a file and mark them with ID -2. The Clone helpers copy the stored items and turn -2 into
 * -1, and the apply methods skip items still marked -2.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using SolroTro;
using SolroTro.Models;
using ValdeTra.Mpp;
using ValdeTra.src.support.TaskStatusMethod;
using ValdeTra.src.support.RiskManagement;
using ValdeTra.Support.Collections;
using CylaNex.SharedModels.Models.ReportDefinition;

namespace Velvario.GlobalTemplate.Standard
{
    /// <summary>
    /// Every member is static, so one settings object serves every caller in the process. Call Init
    /// before the refresh and set methods, so that _client and the store delegates are the ones the
    /// host meant to use.
    /// </summary>
    public class Global
    {
        #region Members
        /// <summary>
        /// The three schedule type labels. SetType writes one of them into a resource's Type,
        /// SetHours compares against them, and TypeToInt maps them to 0, 1 and 2.
        /// </summary>
        private const string FullTime = "Full Time";
        private const string PartTime = "Part Time";
        private const string Custom = "Custom";
        /// <summary>
        /// Each entry must be a code, a single space, then the symbol in parentheses, because
        /// SetFileOptions splits on the space and strips the first and last characters of the
        /// second part. CurrencyToInt returns an entry's position in this array.
        /// </summary>
        public static readonly string[] Currencies = new[]
        {
            "USD ($)",
            "EUR (€)",
            "GBP (£)",
            "JPY (¥)",
            "CHF (CHF)",
            "CAD ($)",
            "AUD ($)"
        };
        /// <summary>
        /// These defaults stay in force until Init finds stored settings or a refresh replaces
        /// them. The WorkDays array starts at Sunday, so the default week is Monday to Friday. The
        /// Yes/No fields are read through StringToBool, and the task type and task mode strings
        /// must turn into enum member names through StringForEnum.
        /// </summary>
        private static TemplateOptions _settings = new TemplateOptions
        {
            WeekStart = "Sunday",
            Currency = Currencies[0],
            TaskType = "Fixed Duration",
            TaskMode = "Auto Scheduled",
            ProjectSummary = "No",
            RiskManagement = "No",
            WorkDays = new[] { false, true, true, true, true, true, false },
            TaskStatusMethodIndex = 0, // 0 = Percent Completed, 1 = Cost
            MaxCostFieldId = 0,
            SetByUser = false
        };
        /// <summary>
        /// DateTime.MinValue ticks mean "never refreshed". Only a successful RefreshSettings or
        /// RefreshSettingsAsync changes this, so settings loaded by Init alone leave HasSettings
        /// false.
        /// </summary>
        public static long _lastUpdate = DateTime.MinValue.Ticks;
        /// <summary>
        /// Holds a client built with null and 0 until Init assigns the real one.
        /// </summary>
        private static GlobalClient _client = new GlobalClient(null, 0);
        /// <summary>
        /// Until Init supplies delegates, reads return an empty string and writes report false
        /// without storing anything. Init keeps these defaults for any delegate passed as null.
        /// </summary>
        private static Func<string> _getData = () => string.Empty;
        private static Func<string, bool> _setData = (data) => false;
        #endregion

        #region Properties
        /// <summary>
        /// True only once a refresh from the service has succeeded in this process.
        /// </summary>
        public static bool HasSettings => _lastUpdate != DateTime.MinValue.Ticks;
        #endregion

        #region Methods

        /// <summary>
        /// Returns the live shared object, not a copy. Changes made by a caller are therefore seen
        /// by ApplySettings, SetSettings and every getter below.
        /// </summary>
        public static TemplateOptions GetSettings() => _settings;

        /// <summary>
        /// The order matters here. The delegates must be in place before _getData is called, and
        /// the business name is set last, so that it is not lost when the stored JSON replaces
        /// _settings.
        /// </summary>
        public static void Init(GlobalClient client, string name, Func<string> getData = null, Func<string, bool> setData = null)
        {
            _client = client;
            if (getData != null) _getData = getData;
            if (setData != null) _setData = setData;
            // When the stored text parses into settings, it replaces the defaults. When fromJson
            // yields null, the defaults are written to the store instead, so the next start finds
            // something to load. In that branch the JSON is written before BusinessName is set, so
            // the stored copy does not carry the name.
            var currentSettings = TemplateOptions.fromJson(_getData());
            if (currentSettings != null)
                _settings = currentSettings;
            else
                _setData(TemplateOptions.toJson(_settings));
            _settings.BusinessName = name;
        }

        /// <summary>
        /// Any exception makes this return false. Steps that already ran are not undone: if
        /// _setData throws, _settings and _lastUpdate have already been replaced.
        /// </summary>
        public static bool RefreshSettings(string email, string token, int timeOutInSeconds = 0)
        {
            var result = false;
            try
            {
                var request = new SettingsRequest
                {
                    Email = email,
                    Token = token
                };
                var response = _client.GetSettings(request, timeOutInSeconds);
                // The whole settings object is replaced, so earlier changes to the old object that
                // were not pushed are dropped. If the response carries null Options, _settings
                // becomes null, and the null checks in SetSettings and ApplySettings then make
                // them return early.
                _settings = response.Options;
                _lastUpdate = DateTime.Now.Ticks;
                _setData(TemplateOptions.toJson(_settings));
                result = true;
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Follows the same steps as RefreshSettings: fetch, replace, stamp the time, persist. It
        /// returns false on any exception.
        /// </summary>
        public static async Task<bool> RefreshSettingsAsync(string email, string token, int timeOutInSeconds = 0)
        {
            var ret = false;
            try
            {
                var request = new SettingsRequest
                {
                    Email = email,
                    Token = token
                };
                var settings = await _client.GetSettingsAsync(request, timeOutInSeconds);
                _settings = settings.Options;
                _lastUpdate = DateTime.Now.Ticks;
                _setData(TemplateOptions.toJson(_settings));
                ret = true;
            }
            catch (Exception)
            {
            }
            return ret;
        }

        /// <summary>
        /// This sends the whole current settings object to the service. It does not write to the
        /// local store and does not touch _lastUpdate. It returns the service's Success flag, or
        /// false when the result is null or an exception is thrown.
        /// </summary>
        public static bool SetSettings(string email, string token, TemplateOptions.ResourceOptions options = null, int timeOutInSeconds = 0)
        {
            if (_settings == null) return false;
            try
            {
                // Passing options changes the shared settings for good: the team list shrinks to
                // this one entry and TeamOptionsOnly stays true after the call, whether or not the
                // send succeeds.
                if (options != null)
                {
                    _settings.TeamOptionsOnly = true;
                    _settings.TeamOptions.Clear();
                    _settings.TeamOptions.Add(options);
                }
                var request = new SettingsSetRequest
                {
                    Email = email,
                    Token = token,
                    Options = _settings
                };
                var result = _client.SetSettings(request, timeOutInSeconds);
                return result?.Success ?? false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The asynchronous form of SetSettings, with the same team-list change and the same
        /// false-on-failure rule.
        /// </summary>
        public static async Task<bool> SetSettingsAsync(string email, string token, TemplateOptions.ResourceOptions options = null, int timeOutInSeconds = 0)
        {
            if (_settings == null) return false;
            try
            {
                if (options != null)
                {
                    _settings.TeamOptionsOnly = true;
                    _settings.TeamOptions.Clear();
                    _settings.TeamOptions.Add(options);
                }
                var request = new SettingsSetRequest
                {
                    Email = email,
                    Token = token,
                    Options = _settings
                };
                var result = await _client.SetSettingsAsync(request, timeOutInSeconds);
                return result?.Success ?? false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// SetFileWorkWeek and SetFileHolidays both edit the project calendar, and holidays clear
        /// its exceptions first. SetFileTeam runs last and uses the settings' WorkDays to size Full
        /// Time and Part Time hours. Holidays, OrganizerData and TeamOptions must be non-null, or
        /// this throws.
        /// </summary>
        public static void ApplySettings(MPPFile file)
        {
            if (_settings == null) return;

            SetFileOptions(file, _settings);
            SetFileWorkWeek(file, _settings.WorkDays);
            SetFileHolidays(file, _settings.Holidays);
            SetFileCalendars(file, _settings.OrganizerData.Calendars);
            SetFileTables(file, _settings.OrganizerData.Tables);
            SetFileReports(file, _settings.OrganizerData.Reports);
            SetFileTeam(file, _settings.TeamOptions, _settings.WorkDays);
        }

        private static void SetFileOptions(MPPFile file, TemplateOptions options)
        {

            // Enum.Parse takes the day name, for example "Sunday", gives DayOfWeek 0 and stores it
            // as an int. Any text that is not a DayOfWeek name throws.
            file.ProjectHeader.WeekStartDay = (int)Enum.Parse(typeof(DayOfWeek), options.WeekStart);

            // Each view's timescale gets the same week start, so the views agree with the project
            // header. Views without a timescale are skipped.
            foreach (var v in file.Views.Values)
            {
                if (v != null && v.Timescale != null)
                    v.Timescale.WeekStart = file.ProjectHeader.WeekStartDay;
            }

            // The old symbol is captured before it is overwritten, so UpdateCurrencyFormat still
            // knows which symbol it is replacing.
            var previousCurrencySymbol = file.CurrencySettings.CurrencySymbol;
            // For "EUR (€)" the split gives "EUR" and "(€)", and Substring(1, 3 - 2) gives "€".
            // For "CHF (CHF)" the symbol becomes "CHF". A value with no space would make
            // currency[1] throw.
            var currency = options.Currency.Split(" ".ToCharArray());
            file.CurrencySettings.setCurrencyName(currency[0]);
            file.CurrencySettings.CurrencySymbol = currency[1].Substring(1, currency[1].Length - 2);
            file.UpdateCurrencyFormat(previousCurrencySymbol);

            // "Fixed Duration" becomes "FIXED_DURATION", which must be a member name of
            // MPPTaskTypeEnum, or Enum.Parse throws.
            var type = StringForEnum(options.TaskType);
            var taskType = Enum.Parse(typeof(MPPTaskTypeEnum), type);
            file.DefaultSettings.DefaultTaskType = (MPPTaskTypeEnum)taskType;

            // In the same way, "Auto Scheduled" becomes "AUTO_SCHEDULED" for MPPTaskModeEnum.
            type = StringForEnum(options.TaskMode);
            var taskMode = Enum.Parse(typeof(MPPTaskModeEnum), type);
            file.DefaultSettings.DefaultTaskMode = (MPPTaskModeEnum)taskMode;

            file.ProjectHeader.ShowProjectSummaryTask = StringToBool(options.ProjectSummary);

            // Only the exact text "Yes" turns risk management on. Any other value, including
            // "yes", turns it off.
            if (StringToBool(options.RiskManagement)) EnableRiskManagement(file);
            else DisableRiskManagement(file);

            SetTaskStatusMethodForFile(file, options);
        }

        /// <summary>
        /// Entry i of workDays maps to day number i + 1, so index 0 (Sunday) is day 1. Only the
        /// days whose state differs are changed. workDays needs at least seven entries.
        /// </summary>
        private static void SetFileWorkWeek(MPPFile file, bool[] workDays)
        {
            var calendar = file.GetProjectCalendar();
            for (int i = 0, day = 1; day <= 7; day++, i++)
            {
                if (workDays[i] != calendar.isWorkingDay(day))
                    calendar.SetWorkingDay(day, workDays[i], true);
            }
        }

        public static void SetFileCalendars(MPPFile file, List<TemplateOptions.Calendar> calendars)
        {
            // Items with ID -2 came out of a file through GetFileCalendars and are skipped. Base
            // calendars are matched by exact name, and a missing one is created.
            foreach (var calendar in calendars.Where(i => (int)i.ID != -2))
            {
                var baseCalendar = file.BaseCalendars.Cast<MPXCalendar>()
                    .Where(c => c.Name == calendar.Name)
                    .FirstOrDefault();
                if (baseCalendar == null)
                    baseCalendar = file.AddBaseCalendar(calendar.Name);

                // The exceptions are cleared first so that applying twice does not duplicate them.
                // Each one is rebuilt from the settings, with Index counting 0, 1, 2 in list
                // order.
                baseCalendar.Exceptions.Clear();
                var exceptionIndex = 0;
                foreach (var ex in calendar.Exceptions)
                {
                    // The day of the month is kept as the day part of a date in January of year 1:
                    // MonthDay 15 becomes 0001-01-15, and Convert reads it back through .Day. A
                    // MonthDay of 0 or above 31 throws ArgumentOutOfRangeException.
                    var baseCalendarException = new MPXCalendarException(file, baseCalendar)
                    {
                        FromDate = ex.Start,
                        ToDate = ex.End,
                        Name = ex.Name,
                        Units = (MPXCalendarException.RecurrenceType)(int)ex.Units,
                        Every = ex.Every,
                        FromTime1 = ex.FromTime1,
                        FromTime2 = ex.FromTime2,
                        FromTime3 = ex.FromTime3,
                        ToTime1 = ex.ToTime1,
                        ToTime2 = ex.ToTime2,
                        ToTime3 = ex.ToTime3,
                        IsWorking = ex.IsWorking,
                        MonthDay = new DateTime(1, 1, ex.MonthDay),
                        MonthWeek = (MPXCalendarException.MonthWeekType)ex.MonthWeek,
                        WeekDay = (DayOfWeek)ex.MonthWeekDay,
                        YearDate = ex.YearDate,
                        WeekDays = (MPXCalendarException.RecurrenceDays)ex.WeekDays,
                        YearMonth = ex.YearMonth
                    };
                    // Intervals and occurrences are worked out only after every field above is
                    // set, because they depend on those fields.
                    baseCalendarException.CalculateIntervals();
                    baseCalendarException.setOccurrences();
                    baseCalendarException.Index = exceptionIndex++;
                    baseCalendar.Exceptions.Add(baseCalendarException);
                }

                // The first work week is the calendar's base week and fills the calendar's own
                // Days and Hours. This matches Convert, which puts a "[Default]" week first. With
                // no weeks at all, the loop moves on, and the exceptions it already replaced stay
                // replaced.
                var week = calendar.WorkWeeks.FirstOrDefault();
                if (week == null) continue;
                SetCalendarWeekDays(week, baseCalendar.Days);
                SetCalendarWeekHours(week, baseCalendar.Hours);

                // The counter is reused to number the extra work weeks from 0. Skip(1) leaves out
                // the base week handled above.
                baseCalendar.WorkWeeks.Clear();
                exceptionIndex = 0;
                foreach (var w in calendar.WorkWeeks.Skip(1))
                {
                    var baseCalendarWeek = new MPXCalendarWorkWeek(file, baseCalendar, true)
                    {
                        FromDate = w.Start,
                        ToDate = w.End,
                        Index = exceptionIndex++,
                        Name = w.Name
                    };
                    SetCalendarWeekDays(w, baseCalendarWeek.Days);
                    SetCalendarWeekHours(w, baseCalendarWeek.Hours);
                }
            }
        }

        /// <summary>
        /// An index of 0 picks the percent-complete method and any other value picks the cost
        /// method. The file's existing StatusTableId is kept, and the status table is re-created
        /// after the method changes.
        /// </summary>
        public static void SetTaskStatusMethodForFile(MPPFile file, TemplateOptions options)
        {
            var model = new TaskStatusMethodModel();
            model.TaskStatusMethodType = options.TaskStatusMethodIndex == 0
                ? (ProjectTaskStatusMethod)ProjectTaskStatusMethod.TASK_STATUS_PERC
                : (ProjectTaskStatusMethod)ProjectTaskStatusMethod.TASK_STATUS_COST;

            model.MaxCostFieldId = options.MaxCostFieldId;
            model.StatusTableId = file.ProjectTaskStatusMethod.StatusTableId;

            file.ProjectTaskStatusMethod.SetTaskStatusMethod(model);

            file.InitStatusTable(file.GetStatusTableName(), false);
            // The check here is for exactly 1. When it holds, the chosen cost custom field gets
            // the localized "kMax_Cost" name and the column titles are refreshed. SetColumnsTitle
            // still runs when the mapping gives -1 and the rename is skipped.
            if (options.TaskStatusMethodIndex == 1)
            {
                var idMaxCustomField = GetMaxCostCustomFieldID(options.MaxCostFieldId);
                if (idMaxCustomField != -1)
                    ((CustomField)file.Task_Custom_Fields[idMaxCustomField]).Name = file.Lang.ValueForKey("kMax_Cost").ToString();
                file.SetColumnsTitle();
            }
        }

        /// <summary>
        /// Writes 1 for a working day and 0 for a day off, Sunday first. This is the same layout
        /// that Convert(MPXCalendarWorkWeek) reads back with Days[i] == 1.
        /// </summary>
        private static void SetCalendarWeekDays(TemplateOptions.CalendarWeek week, int[] days)
        {
            days[0] = System.Convert.ToInt32(week.SundayIsWorking);
            days[1] = System.Convert.ToInt32(week.MondayIsWorking);
            days[2] = System.Convert.ToInt32(week.TuesdayIsWorking);
            days[3] = System.Convert.ToInt32(week.WednesdayIsWorking);
            days[4] = System.Convert.ToInt32(week.ThursdayIsWorking);
            days[5] = System.Convert.ToInt32(week.FridayIsWorking);
            days[6] = System.Convert.ToInt32(week.SaturdayIsWorking);
        }

        /// <summary>
        /// Writes into the seven existing hour objects: index 0 with Day 1 for Sunday, up to index
        /// 6 with Day 7 for Saturday. Each day's intervals are recomputed only after all six times
        /// for that day are set.
        /// </summary>
        private static void SetCalendarWeekHours(TemplateOptions.CalendarWeek week, MPXCalendarHours[] hours)
        {
            hours[0].Day = 1;
            hours[0].FromTime1 = week.SundayFromTime1;
            hours[0].FromTime2 = week.SundayFromTime2;
            hours[0].FromTime3 = week.SundayFromTime3;
            hours[0].ToTime1 = week.SundayToTime1;
            hours[0].ToTime2 = week.SundayToTime2;
            hours[0].ToTime3 = week.SundayToTime3;
            hours[0].CalculateIntervals();

            hours[1].Day = 2;
            hours[1].FromTime1 = week.MondayFromTime1;
            hours[1].FromTime2 = week.MondayFromTime2;
            hours[1].FromTime3 = week.MondayFromTime3;
            hours[1].ToTime1 = week.MondayToTime1;
            hours[1].ToTime2 = week.MondayToTime2;
            hours[1].ToTime3 = week.MondayToTime3;
            hours[1].CalculateIntervals();

            hours[2].Day = 3;
            hours[2].FromTime1 = week.TuesdayFromTime1;
            hours[2].FromTime2 = week.TuesdayFromTime2;
            hours[2].FromTime3 = week.TuesdayFromTime3;
            hours[2].ToTime1 = week.TuesdayToTime1;
            hours[2].ToTime2 = week.TuesdayToTime2;
            hours[2].ToTime3 = week.TuesdayToTime3;
            hours[2].CalculateIntervals();

            hours[3].Day = 4;
            hours[3].FromTime1 = week.WednesdayFromTime1;
            hours[3].FromTime2 = week.WednesdayFromTime2;
            hours[3].FromTime3 = week.WednesdayFromTime3;
            hours[3].ToTime1 = week.WednesdayToTime1;
            hours[3].ToTime2 = week.WednesdayToTime2;
            hours[3].ToTime3 = week.WednesdayToTime3;
            hours[3].CalculateIntervals();

            hours[4].Day = 5;
            hours[4].FromTime1 = week.ThursdayFromTime1;
            hours[4].FromTime2 = week.ThursdayFromTime2;
            hours[4].FromTime3 = week.ThursdayFromTime3;
            hours[4].ToTime1 = week.ThursdayToTime1;
            hours[4].ToTime2 = week.ThursdayToTime2;
            hours[4].ToTime3 = week.ThursdayToTime3;
            hours[4].CalculateIntervals();

            hours[5].Day = 6;
            hours[5].FromTime1 = week.FridayFromTime1;
            hours[5].FromTime2 = week.FridayFromTime2;
            hours[5].FromTime3 = week.FridayFromTime3;
            hours[5].ToTime1 = week.FridayToTime1;
            hours[5].ToTime2 = week.FridayToTime2;
            hours[5].ToTime3 = week.FridayToTime3;
            hours[5].CalculateIntervals();

            hours[6].Day = 7;
            hours[6].FromTime1 = week.SaturdayFromTime1;
            hours[6].FromTime2 = week.SaturdayFromTime2;
            hours[6].FromTime3 = week.SaturdayFromTime3;
            hours[6].ToTime1 = week.SaturdayToTime1;
            hours[6].ToTime2 = week.SaturdayToTime2;
            hours[6].ToTime3 = week.SaturdayToTime3;
            hours[6].CalculateIntervals();
        }

        /// <summary>
        /// Items with ID -2 and tables with no columns are skipped. A file table is matched by a
        /// non-empty EnglishName with the same ResourceFlag, then by Name with the same
        /// ResourceFlag, and a new one is added if neither matches.
        /// </summary>
        public static void SetFileTables(MPPFile file, List<TemplateOptions.Table> tables)
        {
            foreach (var table in tables.Where(i => (int)i.ID != -2))
            {
                if (table.Columns.Count == 0) continue;

                var fileTable = file.Tables.Cast<Table>()
                    .Where(t => t.EnglishName == table.EnglishName && !string.IsNullOrEmpty(t.EnglishName) && t.ResourceFlag == table.ResourceFlag)
                    .FirstOrDefault();

                if (fileTable == null)
                    fileTable = file.Tables.Cast<Table>()
                        .Where(t => t.Name == table.Name && t.ResourceFlag == table.ResourceFlag)
                        .FirstOrDefault();

                if (fileTable == null)
                {
                    fileTable = new Table();
                    file.Tables.Add(fileTable);
                }
                
                fileTable.Name = table.Name;
                // EnglishName is set from Name, so on a later apply the first lookup matches this
                // table by that name. FullName is filled only when the table has none.
                fileTable.EnglishName = table.Name;
                if (string.IsNullOrEmpty(fileTable.FullName))
                    fileTable.FullName = table.Name;
                fileTable.AutoAdjust = table.AutoAdjust;
                fileTable.DateFormat = (int)table.DateFormat;
                fileTable.LockFirstColumn = table.LockFirstColumn;
                fileTable.ResourceFlag = table.ResourceFlag;
                fileTable.RowHeight = (int)table.RowHeight;
                fileTable.ShowInMenu = table.ShowInMenu;

                // The column list is replaced as a whole, so file columns that are not in the
                // settings are removed. The settings' TextWrapping and Wrapping map back to
                // HeaderWrapping and ContentWrapping.
                fileTable.Columns = new ArrayList();
                foreach (var column in table.Columns)
                {
                    var fileColumn = new Column(fileTable)
                    {
                        AlignData = column.AlignData,
                        AlignTitle = column.AlignTitle,
                        FieldType = column.FieldType,
                        HeaderWrapping = column.TextWrapping,
                        Title = column.Title,
                        Width = column.Width,
                        ContentWrapping = column.Wrapping
                    };
                    fileTable.Columns.Add(fileColumn);
                }
            }
        }

        /// <summary>
        /// Items with ID -2 are skipped. The report that gets added is always the one deserialized
        /// from Definition, titled with report.Name.
        /// </summary>
        public static void SetFileReports(MPPFile file, List<TemplateOptions.Report> reports)
        {
            foreach (var report in reports.Where(i => (int)i.ID != -2))
            {
                var visualReport = file.VisualReports.Cast<ReportDefinition>()
                    .Where(r => !string.IsNullOrEmpty(r.Title) && !string.IsNullOrEmpty(report.Name) && r.Title == report.Name)
                    .FirstOrDefault();
                if (visualReport == null)
                {
                    visualReport = new ReportDefinition();
                }
                // A null Definition makes DeserializeObject throw, and a Definition of JSON null
                // gives null, so setting Title throws. Both are caught, and that report is skipped
                // without any signal to the caller.
                try
                {
                    var visualReportDefinition = JsonConvert.DeserializeObject<ReportDefinition>(report.Definition);
                    visualReport = visualReportDefinition;
                    visualReport.Title = report.Name;
                    file.VisualReports.AddReport(visualReport);
                }
                catch 
                {
                    //Report definition is not a valid report.
                }
            }
        }

        /// <summary>
        /// Clears every exception on the project calendar and then adds the holidays, numbering
        /// them from 0. A holiday whose Yearly is "Yes" repeats yearly, with YearDate taken from
        /// its start. Any other value makes a one-off daily range.
        /// </summary>
        private static void SetFileHolidays(MPPFile file, List<TemplateOptions.Holiday> holidays)
        {
            var exceptionIndex = 0;
            var calendar = file.GetProjectCalendar();
            calendar.Exceptions.Clear();
            foreach (var holiday in holidays)
            {
                var calendarException = new MPXCalendarException(file, calendar)
                {
                    FromDate = holiday.GetStartDate(),
                    ToDate = holiday.GetFinishDate(),
                    Name = holiday.Name,
                    Units = StringToBool(holiday.Yearly) ? MPXCalendarException.RecurrenceType.Yearly : MPXCalendarException.RecurrenceType.Daily
                };
                if (calendarException.Units == MPXCalendarException.RecurrenceType.Yearly)
                    calendarException.YearDate = calendarException.FromDate;
                calendarException.setOccurrences();
                calendarException.Index = exceptionIndex++;
                calendar.Exceptions.Add(calendarException);
            }
        }

        /// <summary>
        /// Resources are found by email and created from email and name when missing. The name of
        /// an existing resource is not updated.
        /// </summary>
        private static void SetFileTeam(MPPFile file, List<TemplateOptions.ResourceOptions> teamOptions, bool[] workWeek)
        {
            foreach (var resourceOption in teamOptions)
            {
                var resource = file.GetResource(resourceOption.Email);
                if (resource == null)
                {
                    resource = file.AddResource(resourceOption.Email, resourceOption.Name);
                }
                SetResource(file, resource, resourceOption, workWeek);
            }
        }

        /// <summary>
        /// For each of the seven days, the existing hours are copied into a new hours object that
        /// starts from the file culture's default intervals. That object is then resized to the
        /// target hours, and the day is marked working exactly when its hours are above 0. Time off
        /// then replaces the calendar's exceptions.
        /// </summary>
        private static void SetResource(MPPFile file, Resource resource, TemplateOptions.ResourceOptions options, bool[] workWeek)
        {
            var calendar = resource.ResourceCalendar;
            // GetHours rewrites options.Hours and options.Type in place. During ApplySettings
            // these are the entries of the shared TeamOptions list.
            var hours = GetHours(options, workWeek);
            for (int i = 0; i < 7; i++)
            {
                var workingHours = new MPXCalendarHours(resource.ParentFile, calendar, calendar.Hours[i]);
                workingHours.SetDefaultIntervals(resource.ParentFile.CultureID);
                calendar.Hours[i] = workingHours;
                SetCalendarHours(hours[i], workingHours);
                calendar.Days[i] = hours[i] > 0 ? 1 : 0;
            }
            SetTimeOff(file, calendar, options.TimeOff);
        }

        /// <summary>
        /// Nothing changes when the total already matches. Otherwise the intervals are reset to the
        /// -1 defaults and then reshaped. The sums in the middle two branches give the requested
        /// total only when those defaults hold four hours in the first block and four in the
        /// second.
        /// </summary>
        private static void SetCalendarHours(int hours, MPXCalendarHours calendarHours)
        {
            if (hours != calendarHours.IntervalTotal)
            {
                calendarHours.SetDefaultIntervals(-1);

                calendarHours.IntervalTotal = hours;
                if (hours == 0)
                    calendarHours.ClearIntervals();
                else if (hours <= 4)
                {
                    // Up to 4 hours, the first block keeps its start and ends earlier by 4 minus
                    // hours, and the second block shrinks to nothing at FromTime3. For 3 hours,
                    // extraHours is -1, so ToTime1 moves back one hour and Interval1 is 3.
                    var extraHours = hours - 4;
                    calendarHours.ToTime2 = calendarHours.FromTime2 = calendarHours.FromTime3;
                    calendarHours.Interval2 = 0;
                    calendarHours.ToTime1 = calendarHours.ToTime1.AddHours(extraHours);
                    calendarHours.Interval1 = hours;
                }
                else if (hours <= 12)
                {
                    // From 5 to 12 hours, only the end of the second block moves. For 10 hours,
                    // extraHours is 2, so ToTime2 moves two hours later and Interval2 grows by 2.
                    // For 6 hours, both move back by 2.
                    var extraHours = hours - 8;
                    calendarHours.ToTime2 = calendarHours.ToTime2.AddHours(extraHours);
                    calendarHours.Interval2 += extraHours;
                }
                else
                {
                    // Above 12 hours, both blocks shrink to nothing at FromTime3, and the first
                    // block then runs from FromTime3 for the full count. For 16 hours, it ends 16
                    // hours after FromTime3.
                    calendarHours.ToTime2 = calendarHours.FromTime2 = calendarHours.FromTime3;
                    calendarHours.Interval2 = 0;
                    calendarHours.ToTime1 = calendarHours.FromTime1 = calendarHours.FromTime3;
                    calendarHours.ToTime1 = calendarHours.ToTime1.AddHours(hours);
                    calendarHours.Interval1 = hours;
                }
            }
        }

        /// <summary>
        /// Builds the resource calendar's exceptions in the same way as SetFileHolidays, after
        /// clearing the old ones, so time off not in the list is removed.
        /// </summary>
        private static void SetTimeOff(MPPFile file, MPXCalendar calendar, List<TemplateOptions.Holiday> timeOffs)
        {
            var exceptionIndex = 0;
            calendar.Exceptions.Clear();
            foreach (var timeOff in timeOffs)
            {
                var calendarException = new MPXCalendarException(file, calendar)
                {
                    FromDate = timeOff.GetStartDate(),
                    ToDate = timeOff.GetFinishDate(),
                    Name = timeOff.Name,
                    Units = StringToBool(timeOff.Yearly) ? MPXCalendarException.RecurrenceType.Yearly : MPXCalendarException.RecurrenceType.Daily
                };
                if (calendarException.Units == MPXCalendarException.RecurrenceType.Yearly)
                    calendarException.YearDate = calendarException.FromDate;
                calendarException.setOccurrences();
                calendarException.Index = exceptionIndex++;
                calendar.Exceptions.Add(calendarException);
            }
        }

        private static string StringForEnum(string value)
        {
            // "Auto Scheduled" becomes "AUTO_SCHEDULED". A null value throws.
            return value.ToUpperInvariant().Replace(" ", "_");
        }

        public static DateTime StringToDate(string date)
        {
            // The format is month and day without a fixed width, then a four-digit year, read with
            // the invariant culture. Text in any other shape throws FormatException.
            return DateTime.ParseExact(date, "M/d/yyyy", CultureInfo.InvariantCulture);
        }

        public static string DateToString(DateTime date)
        {
            // Writes the same format that StringToDate reads, so the two round-trip.
            return date.ToString("M/d/yyyy", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The Yes/No helpers below are case-sensitive: only "Yes" counts as true or 1, and only 1
        /// counts as "Yes" for an int.
        /// </summary>
        internal static string BoolToString(bool value)
        {
            return value ? "Yes" : "No";
        }

        internal static string IntToString(int value)
        {
            return value == 1 ? "Yes" : "No";
        }

        internal static bool StringToBool(string value)
        {
            return value == "Yes";
        }

        internal static int StringToInt(string value)
        {
            return value == "Yes" ? 1 : 0;
        }

        /// <summary>
        /// FeatureAvailable is set on RiskManagementSystem itself, so it covers the whole process,
        /// not just this file. Any exception is swallowed so that SetFileOptions can still set the
        /// task status method.
        /// </summary>
        private static void EnableRiskManagement(MPPFile file)
        {
            // METHOD: Change the MPP configuration to enable Risk Management 
            try
            {
                // Set availability feature to On
                RiskManagementSystem.FeatureAvailable = true;
                // Set module ID on the file
                var moduleid = 428;
                file.RiskManagement.Enable(moduleid);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Only the file is changed here. FeatureAvailable is left as it is, and exceptions are
        /// swallowed.
        /// </summary>
        private static void DisableRiskManagement(MPPFile file)
        {
            try
            {
                file.RiskManagement.Disable();
            }
            catch
            {
            }
        }

        /// <summary>
        /// The schedule's Hours and Type are updated in place first. A copy is returned, so later
        /// changes to the returned array do not reach the settings.
        /// </summary>
        private static int[] GetHours(TemplateOptions.ResourceOptions schedule, bool[] workWeek)
        {
            SetHours(schedule, schedule.Type, workWeek);
            return (int[]) schedule.Hours.Clone();
        }

        /// <summary>
        /// When workWeek is null, nothing changes, not even Type. A Custom schedule keeps its
        /// hours. Full Time gets 8 on each working day, and any other type, Part Time included,
        /// gets 4. Working days are 0 hours either way. SetType then relabels by the result, so
        /// Custom hours that happen to be 8 on every working day become Full Time.
        /// </summary>
        private static void SetHours(TemplateOptions.ResourceOptions schedule, string type, bool[] workWeek)
        {
            if (workWeek == null) return;
            for (var i = 0; i < schedule.Hours.Length; i++)
                schedule.Hours[i] = type == Custom ? schedule.Hours[i] : (workWeek[i] ? (type == FullTime ? 8 : 4) : 0);
            SetType(schedule, workWeek);
        }

        /// <summary>
        /// Index 0 means 8 hours per working day and any other index means 4, using the shared
        /// WorkDays.
        /// </summary>
        internal static void SetHours(TemplateOptions.ResourceOptions schedule, int index)
        {
            for (var i = 0; i < schedule.Hours.Length; i++)
                schedule.Hours[i] = _settings.WorkDays[i] ? (index == 0 ? 8 : 4) : 0;
            SetType(schedule, _settings.WorkDays);
        }

        /// <summary>
        /// Takes seven day strings, Sunday first. Anything that does not parse as an int becomes 0
        /// through GetValue, and the type is then worked out again from the shared WorkDays.
        /// </summary>
        internal static void SetHours(TemplateOptions.ResourceOptions schedule, string d0, string d1, string d2, string d3, string d4, string d5, string d6)
        {
            schedule.Hours[0] = GetValue(d0);
            schedule.Hours[1] = GetValue(d1);
            schedule.Hours[2] = GetValue(d2);
            schedule.Hours[3] = GetValue(d3);
            schedule.Hours[4] = GetValue(d4);
            schedule.Hours[5] = GetValue(d5);
            schedule.Hours[6] = GetValue(d6);
            SetType(schedule, _settings.WorkDays);
        }

        private static int GetValue(string val)
        {
            return int.TryParse(val, out var value) ? value : 0;
        }

        private static void SetType(TemplateOptions.ResourceOptions schedule, bool[] workWeek)
        {
            // Full Time is tested first. With Monday to Friday working, [0,8,8,8,8,8,0] is Full
            // Time, [0,4,4,4,4,4,0] is Part Time and [0,8,8,8,8,4,0] is Custom. With no working
            // days and all-zero hours, the first test already passes, so the result is Full Time.
            schedule.Type = HasHours(schedule, 8, workWeek) ? FullTime : (HasHours(schedule, 4, workWeek) ? PartTime : Custom);
        }

        private static bool HasHours(TemplateOptions.ResourceOptions schedule, int hours, bool[] workWeek)
        {
            // A schedule fails the test as soon as a working day differs from the target, or a day
            // off has any hours.
            for (var i = 0; i < schedule.Hours.Length; i++)
                if ((workWeek[i] && schedule.Hours[i] != hours) || (!workWeek[i] && schedule.Hours[i] != 0)) return false;
            return true;
        }

        public static int TypeToInt(string type)
        {
            // Any text other than the two fixed labels maps to 2, the same as Custom.
            return type == FullTime ? 0 : (type == PartTime ? 1 : 2);
        }

        public static List<TemplateOptions.OrganizerItem> GetFileCalendars(MPPFile file)
        {
            // The "Standard" calendar is left out by exact name. Convert sets ID to -1, and then
            // ID is set to -2 to mark the item as coming from the file, so the apply methods skip
            // it until Clone turns it into -1.
            return file.BaseCalendars.Cast<MPXCalendar>().Where(c => c.Name != "Standard").Select(Convert).Cast<TemplateOptions.OrganizerItem>()
                .Select(i => { i.ID = -2; return i; }).ToList();
        }

        public static List<TemplateOptions.OrganizerItem> GetFileReports(MPPFile file)
        {
            return file.VisualReports.Cast<ReportDefinition>().Select(Convert).Cast<TemplateOptions.OrganizerItem>()
                .Select(i => { i.ID = -2; return i; }).ToList();
        }

        public static List<TemplateOptions.OrganizerItem> GetFileVisualReportPresets(List<ReportDefinition> presets)
        {
            // Presets are converted like file reports and marked -2 in the same way.
            return presets.Select(Convert).Cast<TemplateOptions.OrganizerItem>()
                .Select(i => { i.ID = -2; return i; }).ToList();
        }

        private static TemplateOptions.Report Convert(ReportDefinition reportDefinition)
        {
            // The whole report definition is stored as JSON, which SetFileReports deserializes
            // when it applies the report. TeamID comes from the current settings, and ModifyDate
            // is the time of conversion.
            return new TemplateOptions.Report
            {
                ID = -1,
                Name = reportDefinition.Title,
                Guid = reportDefinition.Guid,
                TeamID = _settings.TeamId,
                Definition = JsonConvert.SerializeObject(reportDefinition),
                ModifyDate = DateTime.Now
            };
        }

        internal static TemplateOptions.Report Clone(TemplateOptions.Report report)
        {
            // A file-marked ID of -2 becomes -1, and any other ID is kept. TeamID is taken from
            // the current settings, not from the report.
            return new TemplateOptions.Report
                {
                    ID = (int)report.ID == -2 ? -1 : report.ID,
                    Name = report.Name,
                    Guid = report.Guid,
                    TeamID = _settings.TeamId,
                    Definition = report.Definition,
                    ModifyDate = report.ModifyDate,
                    Renamed = report.Renamed,
                    Deleted = report.Deleted
                };
        }

        public static List<TemplateOptions.OrganizerItem> GetGlobalCalendars()
        {
            // The clones are shallow: their Exceptions and WorkWeeks lists are the same list
            // objects held in _settings.
            return _settings.OrganizerData.Calendars.Select(Clone).Cast<TemplateOptions.OrganizerItem>().ToList();
        }

        public static List<TemplateOptions.Holiday> GetGlobalHolidays()
        {
            // Each holiday is copied field by field, so edits to the result do not change the
            // stored holidays.
            return _settings.Holidays.Select(Clone).ToList();
        }

        private static TemplateOptions.Calendar Convert(MPXCalendar calendar)
        {
            // The calendar's own Days and Hours are wrapped as a "[Default]" week with empty dates
            // and put first. SetFileCalendars reads the first week as the base week and the rest
            // through Skip(1), so the two round-trip.
            var defaultWorkWeek = new MPXCalendarWorkWeek(calendar.Days, calendar.Hours, new DateTime(), new DateTime(), "[Default]");
            var workWeeks = Enumerable.Repeat(defaultWorkWeek, 1).Concat(calendar.WorkWeeks).ToList();
            TemplateOptions.Calendar ret;
            ret = new TemplateOptions.Calendar
            {
                ID = -1,
                Name = calendar.Name,
                TeamID = _settings.TeamId,
                Exceptions = calendar.Exceptions.Select(Convert).ToList(),
                WorkWeeks = workWeeks.Select(Convert).ToList()
            };

            return ret;
        }

        private static TemplateOptions.CalendarException Convert(MPXCalendarException exception)
        {
            // MonthDay keeps only the day part of the stored date, the inverse of new DateTime(1,
            // 1, n) in SetFileCalendars. The enum fields are narrowed to short.
            return new TemplateOptions.CalendarException
            {
                ID = -1,
                End = exception.ToDate,
                Every = (short)exception.Every,
                FromTime1 = exception.FromTime1,
                FromTime2 = exception.FromTime2,
                FromTime3 = exception.FromTime3,
                IsWorking = exception.IsWorking,
                MonthDay = (short)exception.MonthDay.Day,
                MonthWeek = (short)exception.MonthWeek,
                MonthWeekDay = (short)exception.WeekDay,
                Start = exception.FromDate,
                ToTime1 = exception.ToTime1,
                ToTime2 = exception.ToTime2,
                ToTime3 = exception.ToTime3,
                Name = exception.Name,
                Units = (short)exception.Units,
                WeekDays = (short)exception.WeekDays,
                YearDate = exception.YearDate,
                YearMonth = (short)exception.YearMonth
            };
        }

        private static TemplateOptions.CalendarWeek Convert(MPXCalendarWorkWeek week)
        {
            // Hours index 0 and Days index 0 are Sunday, and a Days value of exactly 1 means
            // working. Every IsDefault flag is written as false.
            return new TemplateOptions.CalendarWeek
            {
                ID = -1,
                End = week.ToDate,
                Name = week.Name,
                Start = week.FromDate,
                SundayFromTime1 = week.Hours[0].FromTime1,
                SundayFromTime2 = week.Hours[0].FromTime2,
                SundayFromTime3 = week.Hours[0].FromTime3,
                SundayToTime1 = week.Hours[0].ToTime1,
                SundayToTime2 = week.Hours[0].ToTime2,
                SundayToTime3 = week.Hours[0].ToTime3,
                SundayIsDefault = false,
                SundayIsWorking = week.Days[0] == 1,
                MondayFromTime1 = week.Hours[1].FromTime1,
                MondayFromTime2 = week.Hours[1].FromTime2,
                MondayFromTime3 = week.Hours[1].FromTime3,
                MondayToTime1 = week.Hours[1].ToTime1,
                MondayToTime2 = week.Hours[1].ToTime2,
                MondayToTime3 = week.Hours[1].ToTime3,
                MondayIsDefault = false,
                MondayIsWorking = week.Days[1] == 1,
                TuesdayFromTime1 = week.Hours[2].FromTime1,
                TuesdayFromTime2 = week.Hours[2].FromTime2,
                TuesdayFromTime3 = week.Hours[2].FromTime3,
                TuesdayToTime1 = week.Hours[2].ToTime1,
                TuesdayToTime2 = week.Hours[2].ToTime2,
                TuesdayToTime3 = week.Hours[2].ToTime3,
                TuesdayIsDefault = false,
                TuesdayIsWorking = week.Days[2] == 1,
                WednesdayFromTime1 = week.Hours[3].FromTime1,
                WednesdayFromTime2 = week.Hours[3].FromTime2,
                WednesdayFromTime3 = week.Hours[3].FromTime3,
                WednesdayToTime1 = week.Hours[3].ToTime1,
                WednesdayToTime2 = week.Hours[3].ToTime2,
                WednesdayToTime3 = week.Hours[3].ToTime3,
                WednesdayIsDefault = false,
                WednesdayIsWorking = week.Days[3] == 1,
                ThursdayFromTime1 = week.Hours[4].FromTime1,
                ThursdayFromTime2 = week.Hours[4].FromTime2,
                ThursdayFromTime3 = week.Hours[4].FromTime3,
                ThursdayToTime1 = week.Hours[4].ToTime1,
                ThursdayToTime2 = week.Hours[4].ToTime2,
                ThursdayToTime3 = week.Hours[4].ToTime3,
                ThursdayIsDefault = false,
                ThursdayIsWorking = week.Days[4] == 1,
                FridayFromTime1 = week.Hours[5].FromTime1,
                FridayFromTime2 = week.Hours[5].FromTime2,
                FridayFromTime3 = week.Hours[5].FromTime3,
                FridayToTime1 = week.Hours[5].ToTime1,
                FridayToTime2 = week.Hours[5].ToTime2,
                FridayToTime3 = week.Hours[5].ToTime3,
                FridayIsDefault = false,
                FridayIsWorking = week.Days[5] == 1,
                SaturdayFromTime1 = week.Hours[6].FromTime1,
                SaturdayFromTime2 = week.Hours[6].FromTime2,
                SaturdayFromTime3 = week.Hours[6].FromTime3,
                SaturdayToTime1 = week.Hours[6].ToTime1,
                SaturdayToTime2 = week.Hours[6].ToTime2,
                SaturdayToTime3 = week.Hours[6].ToTime3,
                SaturdayIsDefault = false,
                SaturdayIsWorking = week.Days[6] == 1
            };
        }

        internal static TemplateOptions.Calendar Clone(TemplateOptions.Calendar calendar)
        {
            // A shallow copy that turns ID -2 into -1. The Exceptions and WorkWeeks lists are
            // shared with the source, and TeamID is kept.
            return new TemplateOptions.Calendar
            {
                ID = (int)calendar.ID == -2 ? -1 : calendar.ID,
                Name = calendar.Name,
                TeamID = calendar.TeamID,
                Exceptions = calendar.Exceptions,
                WorkWeeks = calendar.WorkWeeks
            };
        }

        public static List<TemplateOptions.OrganizerItem> GetFileTaskTables(MPPFile file)
        {
            // File tables are split by ResourceFlag: false gives task tables here, and true gives
            // resource tables in the next method. Both are marked -2.
            return file.Tables.Cast<Table>().Where(t => !t.ResourceFlag).Select(Convert).Cast<TemplateOptions.OrganizerItem>()
                .Select(i => { i.ID = -2; return i; }).ToList();
        }

        public static List<TemplateOptions.OrganizerItem> GetFileResourceTables(MPPFile file)
        {
            return file.Tables.Cast<Table>().Where(t => t.ResourceFlag).Select(Convert).Cast<TemplateOptions.OrganizerItem>()
                .Select(i => { i.ID = -2; return i; }).ToList();
        }

        public static List<TemplateOptions.OrganizerItem> GetGlobalTaskTables()
        {
            // Splits the stored tables by ResourceFlag in the same way. Their IDs go through
            // Clone, so -2 becomes -1.
            return _settings.OrganizerData.Tables.Where(t => !t.ResourceFlag).Select(Clone).Cast<TemplateOptions.OrganizerItem>().ToList();
        }

        public static List<TemplateOptions.OrganizerItem> GetGlobalResourceTables()
        {
            return _settings.OrganizerData.Tables.Where(t => t.ResourceFlag).Select(Clone).Cast<TemplateOptions.OrganizerItem>().ToList();
        }

        public static List<TemplateOptions.OrganizerItem> GetGlobalReports()
        {
            return _settings.OrganizerData.Reports.Select(Clone).Cast<TemplateOptions.OrganizerItem>().ToList();
        }

        private static TemplateOptions.Table Convert(Table table)
        {
            // Reads a file table into the settings form, narrowing DateFormat and RowHeight to
            // short. TeamID comes from the current settings.
            return new TemplateOptions.Table
            {
                ID = -1,
                Name = table.Name,
                EnglishName = table.EnglishName,
                ResourceFlag = table.ResourceFlag,
                AutoAdjust = table.AutoAdjust,
                DateFormat = (short)table.DateFormat,
                LockFirstColumn = table.LockFirstColumn,
                RowHeight = (short)table.RowHeight,
                ShowInMenu = table.ShowInMenu,
                TeamID = _settings.TeamId,
                Columns = table.Columns.Cast<Column>().Select(Convert).ToList()
            };
        }

        private static TemplateOptions.TableColumn Convert(Column column)
        {
            // HeaderWrapping maps to TextWrapping and ContentWrapping to Wrapping, the reverse of
            // the mapping in SetFileTables.
            return new TemplateOptions.TableColumn
            {
                ID = -1,
                AlignData = (short)column.AlignData,
                AlignTitle = (short)column.AlignTitle,
                FieldType = column.FieldType,
                TextWrapping = column.HeaderWrapping,
                Title = column.Title,
                Width = (short)column.Width,
                Wrapping = column.ContentWrapping
            };
        }

        internal static TemplateOptions.Table Clone(TemplateOptions.Table table)
        {
            // The Columns list is shared with the source table, so editing a column through the
            // clone also changes the stored table.
            return new TemplateOptions.Table
            {
                ID = (int)table.ID == -2 ? -1 : table.ID,
                Name = table.Name,
                TeamID = table.TeamID,
                ResourceFlag = table.ResourceFlag,
                AutoAdjust = table.AutoAdjust,
                DateFormat = table.DateFormat,
                LockFirstColumn = table.LockFirstColumn,
                RowHeight = table.RowHeight,
                ShowInMenu = table.ShowInMenu,
                EnglishName = table.EnglishName,
                Columns = table.Columns
            };
        }

        internal static TemplateOptions.Holiday Clone(TemplateOptions.Holiday holiday)
        {
            return new TemplateOptions.Holiday
            {
                EndDate = holiday.EndDate,
                Id = holiday.Id,
                Name = holiday.Name,
                StartDate = holiday.StartDate,
                Yearly = holiday.Yearly
            };
        }

        public static TemplateOptions.ResourceOptions GetResourceOptions(string email)
        {
            // An existing entry is returned as a copy, with a cloned Hours array and cloned time
            // off. Edits stay local until SetResourceOptions stores them.
            var i = _settings?.TeamOptions.Where(o => o.Email == email).FirstOrDefault();
            if (i != null)
                return new TemplateOptions.ResourceOptions
                {
                    Id = i.Id,
                    Email = i.Email,
                    Hours = (int[])i.Hours.Clone(),
                    Name = i.Name,
                    Type = i.Type,
                    TimeOff = i.TimeOff.Select(Clone).ToList()
                };
            // With no entry for this email, a Full Time schedule with Id -1 is made and sized from
            // the settings' WorkDays. When _settings is null, SetHours returns at once, so the
            // hours stay 0 while Type is still Full Time.
            var r = new TemplateOptions.ResourceOptions
            {
                Id = -1,
                Email = email,
                Hours = new int[7],
                Name = string.Empty,
                Type = FullTime,
                TimeOff = new List<TemplateOptions.Holiday>()
            };
            SetHours(r, r.Type, _settings?.WorkDays);
            return r;
        }

        public static void SetResourceOptions(TemplateOptions.ResourceOptions options)
        {
            // Only an entry with the same Id, and an Id other than -1, is replaced. A new schedule
            // from GetResourceOptions is therefore never added here. The caller's object is stored
            // as it is, not copied.
            var item = _settings.TeamOptions.FirstOrDefault(i => i.Id == options.Id && (int)i.Id != -1);
            if (item != null)
            {
                var index = _settings.TeamOptions.IndexOf(item);
                _settings.TeamOptions[index] = options;
            }
        }

        public static bool IsOverlapping(List<TemplateOptions.Holiday> items)
        {
            // Holidays are split into one-off and yearly lists and checked separately. A one-off
            // holiday is never compared against a yearly one.
            var daily = items.Where(i => !i.GetYearly()).Select(s => new { StartDate = s.GetStartDate(), EndDate = s.GetFinishDate() }).ToList();
            var yearly = items.Where(i => i.GetYearly()).Select(s => new { StartDate = s.GetStartDate(), EndDate = s.GetFinishDate() }).ToList();

            // Two one-off ranges overlap when each starts on or before the other's end, so ranges
            // that share one day count. ReferenceEquals skips comparing an entry with itself. Two
            // entries with equal dates are still separate objects and are reported as overlapping.
            var a = daily.Any(r => daily.Where(q => !ReferenceEquals(q, r)).Any(q => q.EndDate >= r.StartDate && q.StartDate <= r.EndDate));
            if (a) return true;

            var hs = new HashSet<DateTime>();
            foreach (var y in yearly)
            {
                // Only the start date and its anniversaries up to the end date are recorded, one
                // year apart. Two yearly holidays clash only when one of those exact dates
                // repeats. When the start is after the end, nothing is recorded.
                for (var d = y.StartDate; d <= y.EndDate; d = d.AddYears(1))
                {
                    if (hs.Contains(d)) return true;
                    hs.Add(d);
                }
            }

            return false;
        }

        public static bool StartDatesAreBeforeFinishDates(List<TemplateOptions.Holiday> items)
        {
            // An equal start and finish passes, and an empty list returns true.
            return items.Select(s => new { StartDate = s.GetStartDate(), EndDate = s.GetFinishDate() }).All(i => DateTime.Compare(i.StartDate, i.EndDate) <= 0);
        }

        public static int CurrencyToInt(string currency)
        {
            // Returns -1 for text that is not exactly one of the listed currencies.
            return Array.IndexOf(Currencies, currency);
        }

        /// <summary>
        /// Looks at the stored tables, skipping file-marked and empty ones, and stops at the first
        /// whose name contains statusName. That table is compared with a freshly built status table
        /// by column count and field type, with column 7 left out of the type check.
        /// </summary>
        public static StatusTableInGlobalSettingsCases CheckStatusTableWithTaskMethodInGlobalSettings(MPPFile file, string statusName)
        {
            foreach (var table in _settings.OrganizerData.Tables
                .Where(i => (int)i.ID != -2))
            {
                if (table.Columns.Count == 0)
                {
                    continue;
                }
                if (table.Name.Contains(statusName))
                {
                    var statusTable = new Table(statusName, false, file.Lang);

                    if (table.Columns.Count != statusTable.Columns.Count)
                    {
                        return StatusTableInGlobalSettingsCases.StatusTableNameUsedWithoutTaskMethod;
                    }

                    for (var index = 0; index < table.Columns.Count; index++)
                    {
                        if (((Column)statusTable.Columns[index]).FieldType != table.Columns[index].FieldType && index != 7)
                        {
                            return StatusTableInGlobalSettingsCases.StatusTableNameUsedWithoutTaskMethod;
                        }
                    }

                    // Column 7 is then set on the stored table itself, to 32 for percent complete
                    // or to the mapped cost field otherwise. With a MaxCostFieldId outside 1 to
                    // 10, -1 is what gets written. Column 7 must exist at this point.
                    var ValueToSet = _settings.TaskStatusMethodIndex == 0
                        ? 32
                        : GetMaxCostCustomFieldID(_settings.MaxCostFieldId);

                    if(table.Columns[7].FieldType != ValueToSet)
                    {
                        table.Columns[7].FieldType = ValueToSet;
                    }

                    return StatusTableInGlobalSettingsCases.StatusTableNameUsedWithTaskMethod;
                }
            }
            return StatusTableInGlobalSettingsCases.StatusTableNameNotUsed;
        }

        /// <summary>
        /// Tells whether a stored table reuses the status table's name, and if so whether its
        /// columns match the status layout.
        /// </summary>
        public enum StatusTableInGlobalSettingsCases
        {
            StatusTableNameUsedWithoutTaskMethod,
            StatusTableNameUsedWithTaskMethod,
            StatusTableNameNotUsed
        }

        /// <summary>
        /// Maps MaxCostFieldId values 1 to 10 to custom field IDs, and anything else to -1.
        /// SetTaskStatusMethodForFile skips the rename when it gets -1.
        /// </summary>
        private static int GetMaxCostCustomFieldID(int maxCostId)
        {
            switch (maxCostId)
            {
                case 1: return 106;
                case 2: return 107;
                case 3: return 108;
                case 4: return 258;
                case 5: return 259;
                case 6: return 260;
                case 7: return 261;
                case 8: return 262;
                case 9: return 263;
                case 10: return 264;
                default: return -1;
            }
        }

        #endregion
    }
}
