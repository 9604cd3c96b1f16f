/*
 * Writes an ImportModel's task and resource tables into an MPPFile. Import applies the project
 * settings first, sets ImportIsRunning, fills resources into the first resource view and tasks
 * into the first task view, then clears the flag. The allowed-column dictionaries map each
 * whitelisted field id to the header names it accepts, which the mapping step in
 * ImportFromExcelCsv matches against. Tasks are inserted blank, filled field by field in whitelist
 * order, given predecessors in a later pass, and then the project start is set and the schedule is
 * recalculated with PDM. GetCorectValueForField adjusts percentages, outline levels and
 * predecessor values before each SetField call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Mpp;
using ValdeTra.src.schedule.PDM;

namespace VelvaRa
{
    /// <summary>
    /// Orders field ids by their position in TaskColumnsAllowed; an id missing from the list gets
    /// IndexOf -1 and sorts before all listed ids.
    /// </summary>
    public class ColumnsComparer : IComparer<int>
    {
        public int Compare(int x, int y)
        {
            return ImportFromExcelCsvProcess.TaskColumnsAllowed.IndexOf(x)
                .CompareTo(ImportFromExcelCsvProcess.TaskColumnsAllowed.IndexOf(y));
        }
    }
    public static class ImportFromExcelCsvProcess
    {
        /// <summary>
        /// These field ids are compared with the keys of file.ColumnsTask and file.ColumnsResource
        /// and with header field types.
        /// </summary>
        private const int TaskNameColumnId = 14;
        private const int ResourceNamesColumnId = 49;
        private const int PercentCompleteColumnId = 32;
        private const int StartColumnId = 35;
        private const int FinishColumnId = 36;
        private const int PredecessorsColumnId = 47;
        private const int OutlineLevelColumnId = 85;
        /// <summary>
        /// This has the same value as ResourceMaxUnitsColumnId, so the ×100 scaling for this id in
        /// GetCorectValueForField also applies to resource tables.
        /// </summary>
        private const int PercentAllocColumnId = 4;

        private const int ResourceNameColumnId = 1;
        private const int ResourceMaxUnitsColumnId = 4;
        private const int ResourceStandardRateColumnId = 6;
        private const int ResourceCostPerUseColumnId = 18;

        /// <summary>
        /// This list is both the whitelist of importable task fields and the order in which they
        /// are written. For example, 14 (task name) comes before 35 and 36 (start and finish),
        /// which come before 85 (outline level).
        /// </summary>
        public static List<int> TaskColumnsAllowed = new List<int>
        {
            1279, 1280, 14, 29, 47, 48, 35, 36, 49, 0,
            5, 32, 85, 16, 94, 217, 8, 43, 44, 27,
            6, 1, 23, 51, 54, 57, 60, 63, 66, 67,
            68, 69, 70, 317, 318, 319, 320, 321, 322, 323,
            324, 325, 326, 327, 328, 329, 330, 331, 332, 333,
            334, 335, 336, 103, 104, 105, 275, 276, 277, 278,
            279, 280, 281, 52, 55, 58, 61, 64, 282, 284,
            286, 288, 290, 53, 56, 59, 62, 65, 283, 285,
            287, 289, 291, 87, 88, 89, 90, 91, 302, 303,
            304, 305, 306, 307, 308, 309, 310, 311, 312, 313,
            314, 315, 316, 265, 266, 267, 268, 269, 270, 271,
            272, 273, 274, 106, 107, 108, 258, 259, 260, 261,
            262, 263, 264, 92, 24, 128
        };

        /// <summary>
        /// This list is only a whitelist; ImportResources writes resource fields in header order
        /// and does not sort them.
        /// </summary>
        public static List<int> ResourceColumnsAllowed = new List<int>{
            1, 300, 6, 18, 4, 2, 299, 3, 28, 8,
            9, 30, 31, 32, 97, 98, 99, 100, 101, 225,
            226, 227, 228, 229, 230, 231, 232, 233, 234, 235,
            236, 237, 238, 239, 240, 241, 242, 243, 244, 117,
            118, 119, 183, 184, 185, 186, 187, 188, 189, 102,
            103, 104, 105, 106, 220, 221, 222, 223, 224, 107,
            108, 109, 110, 111, 190, 191, 192, 193, 194, 112,
            113, 114, 115, 116, 205, 206, 207, 208, 209, 210,
            211, 212, 213, 214, 215, 216, 217, 218, 219, 173,
            174, 175, 176, 177, 178, 179, 180, 181, 182, 123,
            124, 125, 166, 167, 168, 169, 170, 171, 172, 0,
            35
        };
        /// <summary>
        /// Only columns the file defines and the whitelist allows are included. Each list starts
        /// with the column's own name, followed by any aliases.
        /// </summary>
        public static Dictionary<int, List<string>> GetAllowedTaskColumnsIdAndNames(MPPFile file)
        {
            Dictionary<int, List<string>> allowedIdAndNamesList 
                = new Dictionary<int, List<string>>();
            foreach (KeyValuePair<int, ColumnTitle> columnTitlePair in file.ColumnsTask)
            {
                if (TaskColumnsAllowed.Contains(columnTitlePair.Key))
                {
                    List<string> namesList = new List<string>();
                    namesList.Add(columnTitlePair.Value.Name);
                    AddAditionalTaskColumnNames(columnTitlePair.Key, namesList, file, columnTitlePair.Value.Name);
                    allowedIdAndNamesList.Add(columnTitlePair.Key, namesList);

                }
            }

            return allowedIdAndNamesList;
        }
      
        /// <summary>
        /// Adds alias header names for a few fields, using fixed texts or localized names from the
        /// language dictionary. It also adds the underscore form of the name when that form differs
        /// from the original.
        /// </summary>
        private static void AddAditionalTaskColumnNames(int columnId, 
            List<string> namesList, 
            MPPFile file, 
            string columnName)
        {
            if (columnId.Equals(TaskNameColumnId))
            {
                namesList.Add(file.Lang.HPVDictionary["kTaskFieldColumn_Name"].ToString());
            }
            if (columnId.Equals(ResourceNamesColumnId))
            {
                namesList.Add("Assigned to");
            }
            if (columnId.Equals(PercentCompleteColumnId))
            {
                namesList.Add("% Done");
            }
            if (columnId.Equals(StartColumnId))
            {
                namesList.Add("Start Date");
            }
            if (columnId.Equals(FinishColumnId))
            {
                namesList.Add("End Date");
            }

            string columnNameForExcel = GetColumnNameForExcel(columnName);
            if (!columnNameForExcel.Equals(columnName))
            {
                namesList.Add(columnNameForExcel);
            }
        }

        /// <summary>
        /// Replaces spaces with underscores and "%" with "Percent". For example, "% Complete"
        /// becomes "Percent_Complete".
        /// </summary>
        public static string GetColumnNameForExcel(string columnNameFromProject)
        {
            var columnNameForExcel = columnNameFromProject.Replace(' ', '_');
            if (columnNameForExcel.Contains('%'))
            {
                columnNameForExcel = columnNameForExcel.Replace("%", "Percent");
            }

            return columnNameForExcel;
        }
        public static Dictionary<int, List<string>> GetAllowedResourceColumnsIdAndNames(MPPFile file)
        {
            Dictionary<int, List<string>> allowedIdAndNamesList
                = new Dictionary<int, List<string>>();
            foreach (KeyValuePair<int, ColumnTitle> columnTitlePair in file.ColumnsResource)
            {
                if (ResourceColumnsAllowed.Contains(columnTitlePair.Key))
                {
                    List<string> namesList = new List<string>();
                    namesList.Add(columnTitlePair.Value.Name);
                    AddAditionalResourceColumnNames(columnTitlePair.Key, namesList, file, columnTitlePair.Value.Name);
                    allowedIdAndNamesList.Add(columnTitlePair.Key, namesList);

                }
            }

            return allowedIdAndNamesList;

        }
        
        private static void AddAditionalResourceColumnNames(int columnId,
            List<string> namesList, MPPFile file, string columnName)
        {

            if (columnId.Equals(ResourceCostPerUseColumnId))
            {
                namesList.Add(file.Lang.HPVDictionary["kResourceFieldColumn_CostUse"].ToString());
            }
            if (columnId.Equals(ResourceNameColumnId))
            {
                namesList.Add(file.Lang.HPVDictionary["kResourceFieldColumn_ResourceName"].ToString());
            }
            if (columnId.Equals(ResourceMaxUnitsColumnId))
            {
                namesList.Add(file.Lang.HPVDictionary["kResourceFieldColumn_MaxUnits"].ToString());
            }
            if (columnId.Equals(ResourceStandardRateColumnId))
            {
                namesList.Add(file.Lang.HPVDictionary["kResourceFieldColumn_StdRate"].ToString());
            }
            
            string columnNameForExcel = GetColumnNameForExcel(columnName);
            if (!columnNameForExcel.Equals(columnName))
            {
                namesList.Add(columnNameForExcel);
            }
        }
        /// <summary>
        /// Writes the task-column name of each id to debug output.
        /// </summary>
        private static void DumpColumnName(List<int> columns, MPPFile file)
        {
            foreach (var i in columns)
            {
                System.Diagnostics.Debug.WriteLine(file.ColumnsTask[i].Name);
            }
        }
        
        /// <summary>
        /// Returns header positions sorted by whitelist order. For example, FieldTypes 36, 14, 85
        /// have whitelist positions 7, 2, 12, so the result is 1, 0, 2. Field ids must be unique,
        /// because each id is a dictionary key; removing -1 entries after mapping keeps them
        /// unique.
        /// </summary>
        private static List<int> SortTaskTableColumns(Header taskHeader)
        {
            SortedDictionary<int, int> sortedNumbers =
            new SortedDictionary<int, int>(
                new ColumnsComparer());
            for (int i = 0; i < taskHeader.FieldTypes.Count; i++)
            {
                sortedNumbers.Add(taskHeader[i], i);
            }

            return sortedNumbers.Select(columnWithIndex => columnWithIndex.Value).ToList();
        }
        
        private static int NumberOfHiddenTasks(ViewData viewData)
        {
            return viewData.AllTasks.Cast<Task>().Count(task => task.IsHidden);
        }
        
        /// <summary>
        /// Each row's cells are read by header position, so each row must hold one cell per
        /// remaining header id. All blank tasks are inserted before any fields are set, and
        /// predecessors are set in a separate later pass, so a link to a later row finds an
        /// existing task.
        /// </summary>
        private static void ImportTasks(Table taskTable, ViewData viewData)
        {
            int numberOfHidenTasks = NumberOfHiddenTasks(viewData);
            DumpColumnName(taskTable.Header.FieldTypes, viewData.mFile);
            List<int> sortedColumns = SortTaskTableColumns(taskTable.Header);
            
            var sortedIndexes = new List<int>();
            for (int i = 0; i < taskTable.Header.FieldTypes.Count; i++)
            {
                sortedIndexes.Add(taskTable.Header.FieldTypes[sortedColumns[i]]);
            }
            DumpColumnName(sortedIndexes, viewData.mFile);
            // Hidden tasks are counted in AllTasks, but the insert below at the visible count
            // adds each new task after all of them, so the first new task sits at Count.
            int tasksCounter = viewData.AllTasks.Count;

            foreach (var row in taskTable.Rows)
            {
                viewData.InsertTask(viewData.AllTasks.Count - numberOfHidenTasks);
            }

            int firstTaskNumberToSet = tasksCounter;
            foreach (var row in taskTable.Rows)
            {
                Task task = (Task)viewData.AllTasks[tasksCounter];
                tasksCounter++;
                for (int i = 0; i < taskTable.Header.FieldTypes.Count; i++)
                {
                    
                    int columnToSet = sortedColumns[i];
                    int fieldType = taskTable.Header[columnToSet];
                    if (fieldType == PredecessorsColumnId)
                    {
                        continue;
                    }
                    object value = GetCorectValueForField(fieldType, row[columnToSet].Value, taskTable);
                    
                    bool isTaskAutomatic = task.TaskMode.TaskMode == MPPTaskModeEnum.Automatic;
                    if (fieldType.Equals(OutlineLevelColumnId))
                    {
                        int newOutlineLevel = 0;
                        if (int.TryParse(value.ToString(), out newOutlineLevel)                            
                            && newOutlineLevel != task.OutlineLevel)
                        {
                            // Changes the level one step per SetField call. For example, going
                            // from 1 to 3 sets 2 and then 3.
                            int logicalChange = newOutlineLevel < task.OutlineLevel ? -1 : 1;
                            int currentOutlineLevel = task.OutlineLevel;
                            while (currentOutlineLevel != newOutlineLevel)
                            {

                                task.SetField(OutlineLevelColumnId,
                                    (currentOutlineLevel + logicalChange).ToString(),
                                    false, false);
                                currentOutlineLevel = currentOutlineLevel + logicalChange;
                            }
                        }
                    }
                    else
                    {
                        task.SetField(fieldType,
                                         value.ToString(),
                                         isTaskAutomatic,
                                         false);
                    }
                }
            }

            // This second pass sets only predecessors. An MPPPredecessorsException leaves that
            // task's predecessors unset, and the pass continues with the other rows.
            tasksCounter = firstTaskNumberToSet;
            foreach (var row in taskTable.Rows)
            {
                Task task = (Task)viewData.AllTasks[tasksCounter];
                tasksCounter++;

                for (int i = 0; i < taskTable.Header.FieldTypes.Count; i++)
                {
                    int columnToSet = sortedColumns[i];
                    int fieldType = taskTable.Header[columnToSet];
                    if (fieldType != PredecessorsColumnId)
                    {
                        continue;
                    }
                    try
                    {
                        object value = GetCorectValueForField(fieldType, row[columnToSet].Value, taskTable);
                        bool isTaskAutomatic = task.TaskMode.TaskMode == MPPTaskModeEnum.Automatic;
                        var outlineValue = value.ToString();
                        task.SetField(fieldType,
                            outlineValue,
                            isTaskAutomatic,
                            false);
                    }
                    catch (MPPPredecessorsException)
                    {
                    }

                }
            }
            // Once tasks exist, the project start is taken from the first task's Start, and then
            // the schedule is recalculated.
            if (viewData.mFile.AllTasks.Count > 0)
            {
                viewData.mFile.SetStartDate((DateTime)((Task)viewData.mFile.AllTasks[0]).Start);
            }

		    PDM.CalculateProject(viewData.mFile, false);
        }
        
        /// <summary>
        /// For percent complete, a double of 1 or less is treated as a fraction, so 0.5 becomes 50
        /// and 75 stays 75. Field id 4 always scales by 100, so 1 becomes 100. An outline level
        /// gains one when the table's minimum level is 0, so 0 becomes 1.
        /// </summary>
        private static object GetCorectValueForField(int columnType, object valueForField, Table table)
        {
            if (columnType == PercentCompleteColumnId && valueForField is double)
            {
                double tmp = (double)valueForField;
                if (tmp <= 1)
                {
                    valueForField = tmp * 100; 
                }
            }
            if (columnType == PercentAllocColumnId  && valueForField is double)
            {
                valueForField = (double) valueForField * 100;
            }
            
            if (columnType == OutlineLevelColumnId)
            {
                int newOutlineLevel = 0;
                if (int.TryParse(valueForField.ToString(), out newOutlineLevel)
                    && table.MinimumOutlineValue == 0)
                {
                    valueForField = newOutlineLevel + 1;
                }
            }

            if (columnType == PredecessorsColumnId)
            {
                if (valueForField is string)
                {
                    var stringValue = (string) valueForField;
                    
                    try
                    {
                        valueForField = FieldValuesCorrector.GetCorrectPredecessorValue(stringValue);
                    }
                    catch (Exception)
                    {
                        //This exception will be handeled on lower level
                        //The stringValue is used for checking whether it a problem because of additional
                        //caracteres like quotation marks
                        valueForField = stringValue;
                    }
                }
                // A numeric predecessor above 1000 in a table with fewer than 1000 rows is turned
                // into a grouped string when no digit group starts with 0. Under a comma-grouping
                // culture, 1203 becomes "1,203", while 1005 gives "1,005" and stays a double.
                if (valueForField is double)
                {
                    var doubleValue = (double)valueForField;
                    if (doubleValue > 1000 && table.Rows.Count < 1000)
                    {
                        var preparedString = String.Format("{0:n0}", doubleValue);
                        var hasAllRightDigits = preparedString.Split(",".ToCharArray()).All(s => !s.StartsWith("0"));
                        if (hasAllRightDigits)
                        {
                            valueForField = preparedString;
                        }
                    }
                }
            }
            return valueForField;
        }

        /// <summary>
        /// A new project defaults to manual task mode, and working weekends install a separate
        /// calendar.
        /// </summary>
        private static void SetProjectSettings(ImportModel importModel, MPPFile mppFile)
        {
            if (importModel.AsNewProject)
            {
                mppFile.DefaultSettings.DefaultTaskMode = MPPTaskModeEnum.Manual;
            }

            if (importModel.WeekendsAreWorking)
            {
                SetCalendarSettings(mppFile);
            }
        }

        /// <summary>
        /// Copies the project calendar, makes the copy the project calendar by name, and then reads
        /// GetProjectCalendar again for the timescale. Saturday and Sunday each get 8–12 as normal
        /// time and 13–17 as overtime, with the intervals built on today's date.
        /// </summary>
        private static void SetCalendarSettings(MPPFile mppFile)
        {
            var calendar = mppFile.AddCopyOfBaseCalendar(mppFile.GetProjectCalendar(), "Standard with weekend working");
            
            mppFile.ProjectHeader.Calendar = calendar.Name;
            mppFile.ActiveViewData.Timescale.Calendar = mppFile.GetProjectCalendar().UniqueID;
            
            MPXCalendarHours workCalendarHoursForSunday = calendar.addCalendarHours((int)DayType.Sunday);
            workCalendarHoursForSunday.SetInterval(new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, 8, 0, 0),
                                                        new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, 12, 0, 0),
                                                        IntervalType.InRange);
            workCalendarHoursForSunday.SetInterval(new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, 13, 0, 0),
                                                        new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, 17, 0, 0),
                                                        IntervalType.InRangeOvertime );

            MPXCalendarHours workCalendarHoursForSaturday = calendar.addCalendarHours((int)DayType.Saturday);
            workCalendarHoursForSaturday.SetInterval(new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, 8, 0, 0),
                                                        new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, 12, 0, 0),
                                                        IntervalType.InRange);
            workCalendarHoursForSaturday.SetInterval(new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, 13, 0, 0),
                                                        new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, 17, 0, 0),
                                                        IntervalType.InRangeOvertime);
        }

        /// <summary>
        /// Appends one resource per row at the end of the list and writes fields in header order,
        /// passing null as the third SetField argument.
        /// </summary>
        private static void ImportResources(Table resourceTable, ViewData viewData)
        {
            foreach (var row in resourceTable.Rows)
            {
                Resource resource = viewData.InsertResource(viewData.AllResources.Count);
                for (int i = 0; i < resourceTable.Header.FieldTypes.Count; i++)
                {
                    int fieldType = resourceTable.Header[i];
                    object value = GetCorectValueForField(fieldType, row[i].Value, resourceTable);
                    resource.SetField(fieldType,
                        value.ToString(),
                        null,
                        false);
                }
            }
        }

        /// <summary>
        /// Resources are imported before tasks. If no view of the needed screen type exists, null
        /// is passed on as the view data.
        /// </summary>
        public static void Import(ImportModel importModel, MPPFile mppFile)
        {
            SetProjectSettings(importModel, mppFile);
            mppFile.ImportIsRunning = true;

            if (importModel.ImportResources)
            {
                ViewData datasheetViewData = null;
                foreach (var view in mppFile.Views)
                {
                    if (view.Value.ScreenType == ScreenTypes.Resource)
                    {
                        datasheetViewData = view.Value;
                        break;
                    }
                    
                }

                ImportResources(importModel.ResourceTable, datasheetViewData);
            }
            if (importModel.ImportTasks)
            {
                ViewData ganttViewData = null;
                foreach (var view in mppFile.Views)
                {
                    if (view.Value.ScreenType == ScreenTypes.Task)
                    {
                        ganttViewData = view.Value;
                        break;
                    }

                }
                ImportTasks(importModel.TaskTable, ganttViewData);
            }

            mppFile.ImportIsRunning = false;

        }


    }
}
