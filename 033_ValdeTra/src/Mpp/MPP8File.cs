using ValdeTra.poifs.filesystem;

using System;
using System.Collections.Generic;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// This class encapsulates all of the logic required to extract data from a
    /// Microsoft Project MPP8 (Project 98) file.
    /// </summary>
    /// <remarks>
    /// The project data sits in the storage "   1". Each table directory (TBkndTask, TBkndRsc,
    /// TBkndAssn, TBkndCal, TBkndCons) holds a "FixFix   0" stream of fixed-size blocks and, when
    /// any block carries text, a "FixDeferFix   0" stream. A block refers to its text with a
    /// negative value v; the text starts at -1 - v in the FixDeferFix stream, so -5 is offset 4.
    /// Blocks whose unique ID is negative are unused slots.
    /// </remarks>
    internal class MPP8File
    {
        /// <summary>
        ///  Constructor.
        /// </summary>
        /// <param name="mFile">parent file</param>
        internal MPP8File(MPPFile mFile)
        {
            this.mFile = mFile;
        }

        /// <summary>
        ///  Entry point used to trigger the process of extracting data from the
        ///  file into the MPX data structures.
        /// </summary>
        /// <param name="file">MPX file data structure to be populated</param>
        /// <param name="root">POI file system directory containing the Microsoft
        /// Project data</param>
        internal void process(MPPFile file, DirectoryEntry root)
        {
            file.RaiseLoadProgressChanged(2);
            DirectoryEntry projectDir = (DirectoryEntry)root.getEntry("   1");

            processPropertyData(file, projectDir);

            file.RaiseLoadProgressChanged(7);
            // Calendars come first: resources take their calendar from the map filled here.
            Dictionary<int, MPXCalendar> resourceCalendarMap = new Dictionary<int, MPXCalendar>();
            processCalendarData(file, projectDir, resourceCalendarMap);

            file.RaiseLoadProgressChanged(10);
            processResourceData(file, projectDir, resourceCalendarMap);
            file.AllResources.Sort(new ResourceComparer());

            file.RaiseLoadProgressChanged(20);
            processTaskData(file, projectDir);

            file.RaiseLoadProgressChanged(35);
            processConstraintData(file, projectDir);

            file.RaiseLoadProgressChanged(40);
            processAssignmentData(file, projectDir);

            file.RaiseLoadProgressChanged(75);
        }

        /// <summary>
        /// Reads the "Props" stream of projectDir into the project header and the default, time
        /// and currency settings. Project 98 uses the same property ids as the later versions.
        /// </summary>
        private void processPropertyData(MPPFile file, DirectoryEntry projectDir)
        {
            DocumentInputStream inputStream = new DocumentInputStream((DocumentEntry)projectDir.getEntry("Props"));
            byte[] data = new byte[inputStream.Length];
            inputStream.Read(data, 0, data.Length);
            file.Options = new Options(data);

            Props8 props = new Props8(new DocumentInputStream((DocumentEntry)projectDir.getEntry("Props")));

            if (props.m_map.ContainsKey(Props.NAME)) file.ProjectHeader.ProjectTab = props.getUnicodeString(Props.NAME);
            if (props.m_map.ContainsKey(Props.CALENDAR)) file.ProjectHeader.Calendar = props.getUnicodeString(Props.CALENDAR);
            if (props.m_map.ContainsKey(Props.START)) file.ProjectHeader.StartDate = file.ProjectHeader.SavedStartDate = props.getTimestamp(Props.START);
            if (props.m_map.ContainsKey(Props.FINISH)) file.ProjectHeader.SavedFinishDate = props.getTimestamp(Props.FINISH);

            if (file.ProjectHeader.StartDate != DateTime.MinValue && file.ProjectHeader.FinishDate != DateTime.MinValue) file.ProjectHeader.IsFirst = false;

            if (props.m_map.ContainsKey(Props.DATE_CREATED)) file.ProjectHeader.DateCreated = props.getTimestamp(Props.DATE_CREATED);
            if (props.m_map.ContainsKey(Props.DATE_LAST_UPDATED)) file.ProjectHeader.DateLastUpdated = props.getTimestamp(Props.DATE_LAST_UPDATED);
            if (props.m_map.ContainsKey(Props.DATE_STATUS)) file.ProjectHeader.StatusDate = props.getTimestamp(Props.DATE_STATUS);
            if (props.m_map.ContainsKey(Props.WEEK_START_DAY)) file.ProjectHeader.WeekStartDay = props.getShort(Props.WEEK_START_DAY);
            if (props.m_map.ContainsKey(Props.FISCAL_YEAR_START)) file.ProjectHeader.FiscalYear = props.getShort(Props.FISCAL_YEAR_START);

            DateTimeSettings dateTimeSettings = file.DateTimeSettings;
            dateTimeSettings.setDefaultStartTime = props.getTime(Props.START_TIME);
            dateTimeSettings.setDefaultEndTime = props.getTime(Props.END_TIME);

            DefaultSettings defaultSettings = file.DefaultSettings;
            defaultSettings.setDefaultDaysPerMonth = props.getShort(Props.DAYS_PER_MONTH);
            defaultSettings.DefaultTaskType = (MPPTaskTypeEnum)props.getShort(Props.TASK_TYPE);
            defaultSettings.setDefaultDurationUnits = (TimeUnitsEnum)props.getShort(Props.DURATION_UNITS);
            // Minutes: 480 is 8 hours per day, 2400 is 40 hours per week.
            defaultSettings.setDefaultHoursInDay = props.getInt(Props.HOURS_PER_DAY) / 60F;
            defaultSettings.setDefaultHoursInWeek = props.getInt(Props.HOURS_PER_WEEK) / 60F;
            defaultSettings.setDefaultOvertimeRate = new MPXRate(props.getDouble(Props.OVERTIME_RATE), 1);
            defaultSettings.setDefaultStandardRate = new MPXRate(props.getDouble(Props.STANDARD_RATE), 1);
            defaultSettings.setSplitInProgressTasks = props.getBoolean(Props.SPLIT_TASKS);
            defaultSettings.setUpdatingTaskStatusUpdatesResourceStatus = props.getBoolean(Props.TASK_UPDATES_RESOURCE);

            CurrencySettings currencySettings = file.CurrencySettings;
            currencySettings.CurrencyDigits = props.getShort(Props.CURRENCY_DIGITS);
            currencySettings.CurrencySymbol = props.getUnicodeString(Props.CURRENCY_SYMBOL);
            currencySettings.SymbolPosition = props.getShort(Props.CURRENCY_PLACEMENT);
            file.UpdateCurrencyFormat("");

            file.Outline_Code.ProcessProps();
            ValdeTra.src.support.CalendarView.EnhancedCalendarViewUtils.AddEnhancedCalendarView(file);
        }

        /// <summary>
        /// Reads the base calendars, then the resource calendars, of TBkndCal. A block holds the
        /// unique ID, the base calendar's unique ID (-1 for a base calendar), the resource's unique
        /// ID and the name. Calendars take the default working week and hours.
        /// </summary>
        private void processCalendarData(MPPFile file, DirectoryEntry projectDir, Dictionary<int, MPXCalendar> resourceCalendarMap)
        {
            DirectoryEntry calDir = (DirectoryEntry)projectDir.getEntry("TBkndCal");
            FixFix calFixFix = new FixFix(CALENDAR_BLOCK_SIZE, new DocumentInputStream((DocumentEntry)calDir.getEntry("FixFix   0")));
            FixDeferFix calFixDeferFix = getFixDeferFix(calDir);

            HashSet<int> seen = new HashSet<int>();
            // Pass 0 reads the base calendars, pass 1 the resource calendars that refer to them.
            for (int pass = 0; pass < 2; pass++)
            {
                for (int loop = 0; loop < calFixFix.ItemCount; loop++)
                {
                    byte[] data = calFixFix.getByteArrayValue(loop);
                    int uniqueID = MPPUtility.getInt(data, CALENDAR_UNIQUE_ID);
                    int baseCalendarID = MPPUtility.getInt(data, CALENDAR_BASE_ID);
                    if (uniqueID < 0 || seen.Contains(uniqueID) || (pass == 0) != (baseCalendarID < 0))
                    {
                        continue;
                    }

                    MPXCalendar cal;
                    if (pass == 0)
                    {
                        cal = file.addDefaultBaseCalendar();
                        cal.Name = getString(calFixDeferFix, data, CALENDAR_NAME);
                    }
                    else
                    {
                        int resourceID = MPPUtility.getInt(data, CALENDAR_RESOURCE_ID);
                        if (resourceCalendarMap.ContainsKey(resourceID))
                        {
                            continue;
                        }
                        cal = file.addDefaultResourceCalendar(baseCalendarID);
                        cal.ResourceID = resourceID;
                        cal.Name = resourceID.ToString();
                        resourceCalendarMap.Add(resourceID, cal);
                    }

                    cal.UniqueID = uniqueID;
                    seen.Add(uniqueID);
                    file.Calendars.Add(cal);
                }
            }
        }

        /// <summary>
        /// Reads TBkndRsc. Unique ID 0 is the file's placeholder resource and is skipped.
        /// </summary>
        private void processResourceData(MPPFile file, DirectoryEntry projectDir, Dictionary<int, MPXCalendar> resourceCalendarMap)
        {
            DirectoryEntry rscDir = (DirectoryEntry)projectDir.getEntry("TBkndRsc");
            FixFix rscFixFix = new FixFix(RESOURCE_BLOCK_SIZE, new DocumentInputStream((DocumentEntry)rscDir.getEntry("FixFix   0")));
            FixDeferFix rscFixDeferFix = getFixDeferFix(rscDir);

            HashSet<int> seen = new HashSet<int>();
            for (int loop = 0; loop < rscFixFix.ItemCount; loop++)
            {
                byte[] data = rscFixFix.getByteArrayValue(loop);
                int uniqueID = MPPUtility.getInt(data, RESOURCE_UNIQUE_ID);
                if (uniqueID <= 0 || !seen.Add(uniqueID))
                {
                    continue;
                }

                Resource resource = file.addResource();
                resource.InitFields();
                resource.UniqueID = uniqueID;
                resource.ID = MPPUtility.getInt(data, RESOURCE_ID);
                resource.Name = getString(rscFixDeferFix, data, RESOURCE_NAME);
                // Hundredths of a percent: 10000 is 100%.
                resource.MaxUnits = new MPPPercent(file, MPPUtility.getInt(data, RESOURCE_MAX_UNITS) / 100.0);

                MPXCalendar cal;
                if (resourceCalendarMap.TryGetValue(uniqueID, out cal))
                {
                    resource.ResourceCalendar = cal;
                    cal.Name = resource.Name;
                }
                else
                {
                    resource.ResourceCalendar = file.GetProjectCalendar();
                }
            }
        }

        /// <summary>
        /// Reads TBkndTask. A block starts with the unique ID and the ID. Project 98 leaves
        /// stale copies of a task behind that carry the ID of the next task; blocks follow unique
        /// ID order, so for each ID the last block is the live one. Tasks are added in ID order,
        /// which gives the outline its shape.
        /// </summary>
        private void processTaskData(MPPFile file, DirectoryEntry projectDir)
        {
            DirectoryEntry taskDir = (DirectoryEntry)projectDir.getEntry("TBkndTask");
            FixFix taskFixFix = new FixFix(TASK_BLOCK_SIZE, new DocumentInputStream((DocumentEntry)taskDir.getEntry("FixFix   0")));
            FixDeferFix taskFixDeferFix = getFixDeferFix(taskDir);

            SortedDictionary<int, byte[]> taskMap = new SortedDictionary<int, byte[]>();
            for (int loop = 0; loop < taskFixFix.ItemCount; loop++)
            {
                byte[] data = taskFixFix.getByteArrayValue(loop);
                if (MPPUtility.getInt(data, TASK_UNIQUE_ID) < 0 || MPPUtility.getInt(data, TASK_ID) < 0)
                {
                    continue;
                }
                taskMap[MPPUtility.getInt(data, TASK_ID)] = data;
            }

            file.TasksUniqueIDs = new ValdeTra.Support.Collections.SortedList();
            file.TasksIDs = new ValdeTra.Support.Collections.SortedList<int, Task>();
            file.allTasks.Clear();

            Dictionary<int, int> parentMap = new Dictionary<int, int>();
            foreach (KeyValuePair<int, byte[]> entry in taskMap)
            {
                byte[] data = entry.Value;
                Task task = file.addTask();
                task.InitFields(true);
                task.UniqueID = MPPUtility.getInt(data, TASK_UNIQUE_ID);
                task.OldUniqueID = task.UniqueID;
                task.ID = entry.Key;
                task.VisibleID = task.ID;
                task.IsNull = false;
                file.allTasks.Add(task.UniqueID, task);
                file.TasksUniqueIDs.Add(task.UniqueID, task);
                file.TasksIDs.Add(task.ID, task);

                task.Name = getString(taskFixDeferFix, data, TASK_NAME);
                task.OutlineLevel = MPPUtility.getShort(data, TASK_OUTLINE_LEVEL);
                task.OutlineLevelOriginal = task.OutlineLevel;
                parentMap[task.UniqueID] = MPPUtility.getInt(data, TASK_PARENT_UNIQUE_ID);

                task.Estimated = new MPPBool(file, (MPPUtility.getShort(data, TASK_DURATION_UNITS) & DURATION_CONFIRMED_MASK) != 0);
                task.Duration = new MPPDuration(file, MPPUtility.getInt(data, TASK_DURATION), MPPUtility.getShort(data, TASK_DURATION_UNITS), task.Estimated.Bool);
                task.RemainingDuration = new MPPDuration(file, task.Duration);
                task.Start = new MPPDate(file, MPPUtility.getTimestamp(data, TASK_START));
                task.Finish = new MPPDate(file, MPPUtility.getTimestamp(data, TASK_FINISH));
                task.Created = new MPPDate(file, MPPUtility.getTimestamp(data, TASK_CREATED));
                task.ConstraintType = new MPPConstraintType(file, MPPUtility.getShort(data, TASK_CONSTRAINT_TYPE));
                task.ConstraintDate = new MPPDate(file, MPPUtility.getTimestamp(data, TASK_CONSTRAINT_DATE));
                task.Type = new MPPTaskType(file, MPPUtility.getShort(data, TASK_TYPE));
                task.Milestone = new MPPBool(file, MPPUtility.getInt(data, TASK_DURATION) == 0 && task.UniqueID != 0);
                // Only a recurring task's summary carries a recurrence block.
                task.Recurring = new MPPBool(file, MPPUtility.getInt(data, TASK_RECURRING_DATA) < 0);

                if (file.ProjectHeader.IsFirst)
                {
                    file.ProjectHeader.IsFirst = false;
                    file.ProjectHeader.StartDate = task.Start.Date;
                    file.ProjectHeader.FinishDate = task.Finish.Date;
                }
                else
                {
                    if (task.Start.Date != DateTime.MinValue && task.Start.Date < file.ProjectHeader.StartDate) file.ProjectHeader.StartDate = task.Start.Date;
                    if (task.Finish.Date > file.ProjectHeader.FinishDate) file.ProjectHeader.FinishDate = task.Finish.Date;
                }
            }

            foreach (KeyValuePair<int, int> entry in parentMap)
            {
                if (file.TasksUniqueIDs.Contains(entry.Value))
                {
                    ((Task)file.TasksUniqueIDs[entry.Key]).ParentTask = (Task)file.TasksUniqueIDs[entry.Value];
                }
            }

            if (file.TasksUniqueIDs.Contains(0))
            {
                ((Task)file.TasksUniqueIDs[0]).Name = file.ProjectHeader.ProjectTab;
            }
        }

        /// <summary>
        /// Reads the task links of TBkndCons: the predecessor's and the successor's unique IDs,
        /// the link type and the lag with its units, laid out as in the later versions.
        /// </summary>
        private void processConstraintData(MPPFile file, DirectoryEntry projectDir)
        {
            DirectoryEntry consDir = (DirectoryEntry)projectDir.getEntry("TBkndCons");
            FixFix consFixFix = new FixFix(CONSTRAINT_BLOCK_SIZE, new DocumentInputStream((DocumentEntry)consDir.getEntry("FixFix   0")));

            HashSet<int> seen = new HashSet<int>();
            for (int loop = 0; loop < consFixFix.ItemCount; loop++)
            {
                byte[] data = consFixFix.getByteArrayValue(loop);
                int uniqueID = MPPUtility.getInt(data, CONSTRAINT_UNIQUE_ID);
                int task1 = MPPUtility.getInt(data, CONSTRAINT_TASK1);
                int task2 = MPPUtility.getInt(data, CONSTRAINT_TASK2);
                if (uniqueID < 0 || task1 == task2 || !seen.Add(uniqueID))
                {
                    continue;
                }

                Task link1 = file.getTaskByUniqueID(task1);
                Task link2 = file.getTaskByUniqueID(task2);
                if (link1 == null || link2 == null)
                {
                    continue;
                }

                RelationEnum type = (RelationEnum)MPPUtility.getShort(data, CONSTRAINT_TYPE);
                int lag = MPPUtility.getInt(data, CONSTRAINT_LAG);
                int lagUnits = MPPUtility.getShort(data, CONSTRAINT_LAG_UNITS);

                MPPRelation rel = link2.addPredecessor(link1, file);
                rel.Type = type;
                rel.Duration = new MPPDuration(file, lag, lagUnits);

                MPPRelation targetRelation = link1.addSuccessor(link2, file);
                targetRelation.Type = type;
                targetRelation.Duration = new MPPDuration(file, lag, lagUnits);
            }
        }

        /// <summary>
        /// Reads TBkndAssn. Tasks without a resource carry an assignment to a resource that does
        /// not exist; those, and the stale copies left beside an assignment, are dropped.
        /// </summary>
        private void processAssignmentData(MPPFile file, DirectoryEntry projectDir)
        {
            DirectoryEntry assnDir = (DirectoryEntry)projectDir.getEntry("TBkndAssn");
            FixFix assnFixFix = new FixFix(ASSIGNMENT_BLOCK_SIZE, new DocumentInputStream((DocumentEntry)assnDir.getEntry("FixFix   0")));

            HashSet<long> seen = new HashSet<long>();
            for (int loop = 0; loop < assnFixFix.ItemCount; loop++)
            {
                byte[] data = assnFixFix.getByteArrayValue(loop);
                int assignID = MPPUtility.getInt(data, ASSIGNMENT_UNIQUE_ID);
                int taskID = MPPUtility.getInt(data, ASSIGNMENT_TASK_UNIQUEID);
                int resourceID = MPPUtility.getInt(data, ASSIGNMENT_RESOURCE_UNIQUEID);

                Task task = file.getTaskByUniqueID(taskID);
                Resource resource = file.getResourceByUniqueID(resourceID);
                if (assignID < 0 || task == null || resource == null || !seen.Add(((long)taskID << 32) | (uint)resourceID))
                {
                    continue;
                }

                ResourceAssignment assignment = task.addResourceAssignment(resource);
                resource.addResourceAssignment(assignment);
                assignment.AssignmentUniqueID = assignID;
                assignment.LinkedFields = new MPPBool(file, false);
                assignment.Start = new MPPDate(file, MPPUtility.getTimestamp(data, ASSIGNMENT_START));
                assignment.Finish = new MPPDate(file, MPPUtility.getTimestamp(data, ASSIGNMENT_FINISH));
                // Hundredths of a percent: 10000 is 100%.
                assignment.Units = new MPPPercent(file, MPPUtility.getInt(data, ASSIGNMENT_UNITS) / 100.0);
                assignment.AssignmentPeakUnits = Convert.ToDecimal(assignment.Units.Percent / 100);
                // Thousandths of a minute, as the later versions keep work.
                assignment.Work = new MPPWork(file, (double)MPPUtility.getInt(data, ASSIGNMENT_WORK), assignment.Resource);
                assignment.WorkContour = new MPPWorkContour(file, MPPWorkContourEnum.FLAT);
                assignment.SetCalendar();

                if (!file.AssignmentsByAssignID.ContainsKey(assignID))
                {
                    file.AssignmentsByAssignID.Add(assignID, assignment);
                }
            }
        }

        /// <summary>
        /// The FixDeferFix stream of dir, or null when the table holds no text.
        /// </summary>
        private static FixDeferFix getFixDeferFix(DirectoryEntry dir)
        {
            if (!dir.hasEntry("FixDeferFix   0"))
            {
                return null;
            }
            return new FixDeferFix(new DocumentInputStream((DocumentEntry)dir.getEntry("FixDeferFix   0")));
        }

        /// <summary>
        /// The text a block refers to at offset; empty when the reference is not negative.
        /// </summary>
        private static string getString(FixDeferFix deferFix, byte[] data, int offset)
        {
            int reference = MPPUtility.getInt(data, offset);
            if (deferFix == null || reference >= 0)
            {
                return string.Empty;
            }
            return deferFix.getUnicodeString(-1 - reference);
        }

        internal MPPFile mFile;

        private const int TASK_BLOCK_SIZE = 316;
        private const int TASK_UNIQUE_ID = 0x00;
        private const int TASK_ID = 0x04;
        private const int TASK_PARENT_UNIQUE_ID = 0x2c;
        private const int TASK_OUTLINE_LEVEL = 0x30;
        /// <summary>
        /// Tenths of a minute, followed by the units code.
        /// </summary>
        private const int TASK_DURATION = 0x44;
        private const int TASK_DURATION_UNITS = 0x48;
        private const int DURATION_CONFIRMED_MASK = 0x20;
        private const int TASK_START = 0x60;
        private const int TASK_FINISH = 0x64;
        private const int TASK_CONSTRAINT_TYPE = 0x58;
        private const int TASK_CONSTRAINT_DATE = 0x78;
        private const int TASK_TYPE = 0x86;
        private const int TASK_CREATED = 0x8A;
        private const int TASK_NAME = 0x108;
        private const int TASK_RECURRING_DATA = 0x138;

        private const int RESOURCE_BLOCK_SIZE = 196;
        private const int RESOURCE_UNIQUE_ID = 0x00;
        private const int RESOURCE_ID = 0x04;
        private const int RESOURCE_MAX_UNITS = 0x34;
        private const int RESOURCE_NAME = 0xa8;

        private const int ASSIGNMENT_BLOCK_SIZE = 204;
        private const int ASSIGNMENT_UNIQUE_ID = 0x00;
        private const int ASSIGNMENT_TASK_UNIQUEID = 0x10;
        private const int ASSIGNMENT_RESOURCE_UNIQUEID = 0x14;
        private const int ASSIGNMENT_START = 0x18;
        private const int ASSIGNMENT_FINISH = 0x1c;
        private const int ASSIGNMENT_UNITS = 0x4c;
        private const int ASSIGNMENT_WORK = 0x50;

        private const int CALENDAR_BLOCK_SIZE = 36;
        private const int CALENDAR_UNIQUE_ID = 0x00;
        private const int CALENDAR_BASE_ID = 0x04;
        private const int CALENDAR_RESOURCE_ID = 0x08;
        private const int CALENDAR_NAME = 0x14;

        private const int CONSTRAINT_BLOCK_SIZE = 20;
        private const int CONSTRAINT_UNIQUE_ID = 0x00;
        private const int CONSTRAINT_TASK1 = 0x04;
        private const int CONSTRAINT_TASK2 = 0x08;
        private const int CONSTRAINT_TYPE = 0x0c;
        private const int CONSTRAINT_LAG_UNITS = 0x0e;
        private const int CONSTRAINT_LAG = 0x10;
    }
}
