/*
 * Builds an Excel workbook with ClosedXML from a project file and either saves it to a path or
 * returns it as a memory stream. Each CreateExcel call stores the file and options in fields,
 * filters tasks and resources into lists, then fills sheets from fixed default columns or from the
 * user's chosen columns and flags. Each sheet gets one row of value/type pairs per item, optional
 * headers in row 1 and values below, with each cell formatted by its field type. Every call
 * overwrites the shared fields, so the helpers only make sense within a single export.
 */
using ValdeTra.Mpp;
using System.IO;
using ClosedXML.Excel;
using ValdeTra.Support.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BeldeLin
{
    public class ExportToExcelProcess
    {
        /// <summary>
        /// Project being exported; reassigned at the start of each CreateExcel call and read by the
        /// filters, by the value getters for its language and by FormatCell for its currency
        /// symbol.
        /// </summary>
        ValdeTra.Mpp.MPPFile _file;

        /// <summary>
        /// A new workbook per CreateExcel call; every sheet builder adds to it, and it is disposed
        /// right after saving.
        /// </summary>
        XLWorkbook _xLWorkbook;

        ExportToExcelModel _exportModel;

        /// <summary>
        /// Tasks left after FilterTasks; this must be filled before GetTasksValues runs, since that
        /// method reads its task rows from here.
        /// </summary>
        ArrayList _filteredTasksList;

        /// <summary>
        /// Resources left after FilterResources; GetResourcesValues reads its resource rows from
        /// here.
        /// </summary>
        ArrayList _filteredResourcesList;

        /// <summary>
        /// Filtering has to run before the sheet builders because the task and resource collectors
        /// read the filtered lists, not the file.
        /// </summary>
        public void CreateExcel(string path, ValdeTra.Mpp.MPPFile file, ExportToExcelModel exportModel)
        {
            _file = file;
            _exportModel = exportModel;

            _xLWorkbook = new XLWorkbook();

            FilterTasks();
            FilterResources();

            if (_exportModel.ShouldExportBasedOnTemplate)
            {
                CreateExcelBasedOnTemplate();
            }
            else
            {
                CreateExcelBasedOnUserPreferences();
            }

            // The workbook is written to the given path and then disposed, so it cannot be reused
            // after the call.
            _xLWorkbook.SaveAs(path);

            _xLWorkbook.Dispose();
        }

        /// <summary>
        /// Same steps as the path overload, but the workbook is saved into a new MemoryStream,
        /// which is returned and then owned by the caller.
        /// </summary>
        public MemoryStream CreateExcel(ValdeTra.Mpp.MPPFile file, ExportToExcelModel exportModel)
        {
            _file = file;
            _exportModel = exportModel;

            _xLWorkbook = new XLWorkbook();

            FilterTasks();
            FilterResources();

            if (_exportModel.ShouldExportBasedOnTemplate)
            {
                CreateExcelBasedOnTemplate();
            }
            else
            {
                CreateExcelBasedOnUserPreferences();
            }

            MemoryStream fs = new MemoryStream();
            _xLWorkbook.SaveAs(fs);

            _xLWorkbook.Dispose();

            return fs;
        }

        /// <summary>
        /// Template mode always adds all three sheets with fixed names and default column ids. It
        /// ignores the per-sheet flags, sheet names, column lists and headers option, and always
        /// writes headers.
        /// </summary>
        void CreateExcelBasedOnTemplate()
        {
            CreateTasksSheetBasedOnDefaultTemplate();

            CreateResourcesSheetBasedOnDefaultTemplate();

            CreateAssignmentsSheetBasedOnDefaultTemplate();
        }

        /// <summary>
        /// Sheets are added only for flags that are set, in the order tasks, resources,
        /// assignments.
        /// </summary>
        void CreateExcelBasedOnUserPreferences()
        {
            if (_exportModel.ShouldExportTasks)
            {
                CreateTaskSheetBasedOnUserPreferences();
            }

            if (_exportModel.ShouldExportResources)
            {
                CreateResourceSheetBasedOnUserPreferences();
            }

            if (_exportModel.ShouldExportAssignments)
            {
                CreateAssignmentSheetBasedOnUserPreferences();
            }
        }

        /// <summary>
        /// Writes header text across row 1 from column A in list order, so header i sits above
        /// column i + 1, which AddValuesToWorkSheet fills for the same index.
        /// </summary>
        void AddColumnNamesToWorkSheet(IXLWorksheet worksheet, List<ColumnIdAndExcelName> columns)
        {
            for (int i = 0; i < columns.Count; i++)
            {
                worksheet.Cell(1, i + 1).Value = columns[i].ExcelColumnName;
            }
        }

        /// <summary>
        /// Same layout for plain header strings, as produced for the template sheets.
        /// </summary>
        void AddColumnNamesToWorkSheet(IXLWorksheet worksheet, List<string> columns)
        {
            for (int i = 0; i < columns.Count; i++)
            {
                worksheet.Cell(1, i + 1).Value = columns[i];
            }
        }

        /// <summary>
        /// Each inner list becomes one row starting at the given row, with element j going to
        /// column j + 1; e.g. row 2 with three inner lists fills rows 2, 3 and 4. The data type is
        /// set after the value so FormatCell converts the stored value.
        /// </summary>
        void AddValuesToWorkSheet(IXLWorksheet worksheet, List<List<FieldValueAndType>> fieldTypeAndValueList, int row)
        {
            foreach (var typeValueList in fieldTypeAndValueList)
            {
                for (int j = 0; j < typeValueList.Count; j++)
                {
                    worksheet.Cell(row, j + 1).Value = typeValueList[j].Value;
                    FormatCell(worksheet.Cell(row, j + 1), typeValueList[j].Type);
                }
                row++;
            }
        }

        /// <summary>
        /// Values are read for the TaskColumns ids in list order, and the same list supplies the
        /// headers, so the two stay aligned by position.
        /// </summary>
        void CreateTaskSheetBasedOnUserPreferences()
        {
            var tasksSheet = _xLWorkbook.Worksheets.Add(_exportModel.TasksSheetName);
            var taskColumidIds = _exportModel.TaskColumns.Select(column => column.ColumnId).ToList();
            List<List<FieldValueAndType>> fieldTypeAndValuesList = GetTasksValues(taskColumidIds);

            // Values start in row 1 without headers and in row 2 with them.
            int rowCounter = 1;
            if (_exportModel.ShouldExportIncludeHeaders)
            {
                AddColumnNamesToWorkSheet(tasksSheet, _exportModel.TaskColumns);
                rowCounter++;
            }

            AddValuesToWorkSheet(tasksSheet, fieldTypeAndValuesList, rowCounter);

            //Workaround for Mac platform possible bug, because the method to adjust columns works not correctly
            if (_exportModel.Platform != Platform.Mac)
            {
                tasksSheet.Columns().AdjustToContents();
            }
        }

        void CreateResourceSheetBasedOnUserPreferences()
        {
            var resourcesSheet = _xLWorkbook.Worksheets.Add(_exportModel.ResourcesSheetName);
            var resourceColumnIds = _exportModel.ResourceColumns.Select(column => column.ColumnId).ToList();
            List<List<FieldValueAndType>> fieldTypeAndValues = GetResourcesValues(resourceColumnIds);

            int rowCounter = 1;
            if (_exportModel.ShouldExportIncludeHeaders)
            {
                AddColumnNamesToWorkSheet(resourcesSheet, _exportModel.ResourceColumns);
                rowCounter++;
            }

            AddValuesToWorkSheet(resourcesSheet, fieldTypeAndValues, rowCounter);

            //Workaround for Mac platform possible bug, because the method to adjust columns works not correctly
            if (_exportModel.Platform != Platform.Mac)
            {
                resourcesSheet.Columns().AdjustToContents();
            }
        }

        void CreateAssignmentSheetBasedOnUserPreferences()
        {
            var assignmentsSheet = _xLWorkbook.Worksheets.Add(_exportModel.AssignmentsSheetName);
            // The header text and the id/type pairs both come from the AssignmentColumns list,
            // keeping their positions aligned.
            var assignmentColumnIdsAndTypes = _exportModel.AssignmentColumns.Select((column) => column.ColumnIdAndType).ToList();
            var fieldTypeAndValueList = GetAssignmentsValues(assignmentColumnIdsAndTypes);

            int rowCounter = 1;
            if (_exportModel.ShouldExportIncludeHeaders)
            {
                // Written inline because AddColumnNamesToWorkSheet has no overload for
                // ColumnNameIdAndType items.
                for (int i = 0; i < _exportModel.AssignmentColumns.Count; i++)
                {
                    assignmentsSheet.Cell(rowCounter, i + 1).Value = _exportModel.AssignmentColumns[i].ColumnName;
                }
                rowCounter++;
            }

            AddValuesToWorkSheet(assignmentsSheet, fieldTypeAndValueList, rowCounter);

            //Workaround for Mac platform possible bug, because the method to adjust columns works not correctly
            if (_exportModel.Platform != Platform.Mac)
            {
                assignmentsSheet.Columns().AdjustToContents();
            }
        }

        /// <summary>
        /// Header names are looked up for the same default id list used for values, so they line up
        /// by position; headers always fill row 1 and values start at row 2.
        /// </summary>
        void CreateTasksSheetBasedOnDefaultTemplate()
        {
            var tasksSheet = _xLWorkbook.Worksheets.Add("Task_Table");
            var fieldTypeAndValuesList = GetTasksValues(Utils.DefaultTaskColumns);
            var columnNames = Utils.GetColumnNamesListForExcel(Utils.GetTasksColumnNames(_file, Utils.DefaultTaskColumns));

            AddColumnNamesToWorkSheet(tasksSheet, columnNames);
            AddValuesToWorkSheet(tasksSheet, fieldTypeAndValuesList, 2);

            //Workaround for Mac platform possible bug, because the method to adjust columns works not correctly
            if (_exportModel.Platform != Platform.Mac)
            {
                tasksSheet.Columns().AdjustToContents();
            }
        }

        /// <summary>
        /// Sets the cell's data type and number format from the field's .NET type, and any type not
        /// listed falls back to text. Cost, rate and percent values arrive as raw numbers and all
        /// others as display text, so the int, number, date and bool branches convert that text.
        /// </summary>
        void FormatCell(IXLCell cell, Type columnType)
        {
            if (columnType == typeof(int))
            {
                cell.DataType = XLDataType.Number;
            }
            else if (columnType == typeof(MPPCost))
            {
                cell.DataType = XLDataType.Number;
                // The file's currency symbol prefixes a two-decimal format; e.g. symbol $ gives
                // $0.00, so 12.5 shows as $12.50.
                cell.Style.NumberFormat.Format = _file.CurrencySettings.CurrencySymbol + "0.00";
            }
            else if (columnType == typeof(MPPWork) || columnType == typeof(MPPDuration) || columnType == typeof(MPPUnits))
            {
                // These stay text because their values are the field's display text.
                cell.DataType = XLDataType.Text;
            }
            else if (columnType == typeof(MPPNumber))
            {
                cell.DataType = XLDataType.Number;
            }
            else if (columnType == typeof(MPPRate))
            {
                cell.DataType = XLDataType.Number;
                // Same as cost with a literal /h suffix; e.g. 40 shows as $40.00/h.
                cell.Style.NumberFormat.Format = _file.CurrencySettings.CurrencySymbol + "0.00\"/h\"";
            }
            else if (columnType == typeof(MPPPercent))
            {
                // The % is a quoted literal, so the number is not scaled: 45 shows as 45.00%,
                // where an unquoted % format would show 4500.00%.
                cell.Style.NumberFormat.Format = "0.00\"%\"";
                cell.DataType = XLDataType.Number;
            }
            else if (columnType == typeof(MPPDate))
            {
                try
                {
                    // Converting the stored text to a date throws when it cannot be parsed; the
                    // cell then stays text.
                    cell.DataType = XLDataType.DateTime;
                }
                catch (Exception)
                {
                    cell.DataType = XLDataType.Text;
                }
            }
            else if (columnType == typeof(MPPBool))
            {
                cell.DataType = XLDataType.Boolean;
            }
            else
            {
                cell.DataType = XLDataType.Text;
            }
        }

        void CreateResourcesSheetBasedOnDefaultTemplate()
        {
            var resourcesSheet = _xLWorkbook.Worksheets.Add("Resource_Table");

            var fieldTypeAndValuesList = GetResourcesValues(Utils.DefaultResourcesColumns);
            var columnNames = Utils.GetColumnNamesListForExcel(Utils.GetResourcesColumnNames(_file, Utils.DefaultResourcesColumns));
            AddColumnNamesToWorkSheet(resourcesSheet, columnNames);

            AddValuesToWorkSheet(resourcesSheet, fieldTypeAndValuesList, 2);

            //Workaround for Mac platform possible bug, because the method to adjust columns works not correctly
            if (_exportModel.Platform != Platform.Mac)
            {
                resourcesSheet.Columns().AdjustToContents();
            }
        }

        void CreateAssignmentsSheetBasedOnDefaultTemplate()
        {
            var assignmentsSheet = _xLWorkbook.Worksheets.Add("Assignment_Table");

            var fieldTypeAndValueList = GetAssignmentsValues(Utils.DefaultAssignmentsColumns);
            var columnNames = Utils.GetColumnNamesListForExcel(Utils.GetAssignmentsColumnNames(_file, Utils.DefaultAssignmentsColumns));
            AddColumnNamesToWorkSheet(assignmentsSheet, columnNames);

            AddValuesToWorkSheet(assignmentsSheet, fieldTypeAndValueList, 2);

            //Workaround for Mac platform possible bug, because the method to adjust columns works not correctly
            if (_exportModel.Platform != Platform.Mac)
            {
                assignmentsSheet.Columns().AdjustToContents();
            }
        }

        /// <summary>
        /// Cost, rate and percent fields return their raw number so the cell can be numeric. Any
        /// other non-null field returns its display text in the file's language, and a null field
        /// returns an empty string.
        /// </summary>
        object GetCorrectValueForTask(ValdeTra.Mpp.Task task, int column)
        {
            var rawDataToGet = MPPFields.GetTaskPropertyValue(column, task);
            if (rawDataToGet != null)
            {
                if (rawDataToGet is MPPCost)
                {
                    return ((MPPCost)rawDataToGet).Cost;
                }
                else if (rawDataToGet is MPPRate)
                {
                    return ((MPPRate)rawDataToGet).Cost;
                }
                else if (rawDataToGet is MPPPercent)
                {
                    return ((MPPPercent)rawDataToGet).Percent;
                }
                else
                {
                    return task.GetTaskFieldText(column, 0, _file.Lang);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Same value rules as for tasks, read from the resource's fields.
        /// </summary>
        object GetCorrectValueForResource(ValdeTra.Mpp.Resource resource, int column)
        {
            var rawDataToGet = MPPFields.GetResourcePropertyValue(column, resource);
            if (rawDataToGet != null)
            {
                if (rawDataToGet is MPPCost)
                {
                    return ((MPPCost)rawDataToGet).Cost;
                }
                else if (rawDataToGet is MPPRate)
                {
                    return ((MPPRate)rawDataToGet).Cost;
                }
                else if (rawDataToGet is MPPPercent)
                {
                    return ((MPPPercent)rawDataToGet).Percent;
                }
                else
                {
                    return resource.GetResourceFieldText(column, 0, _file.Lang);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Same value rules as for tasks; type tells which field set the column id is read from for
        /// this assignment.
        /// </summary>
        object GetCorrectValueForAssignment(ResourceAssignment assignment, int column, ClassType type)
        {
            var rawDataToGet = MPPFields.GetAssignmentPropertyValue(column, assignment, type);
            if (rawDataToGet != null)
            {
                if (rawDataToGet is MPPCost)
                {
                    return ((MPPCost)rawDataToGet).Cost;
                }
                else if (rawDataToGet is MPPRate)
                {
                    return ((MPPRate)rawDataToGet).Cost;
                }
                else if (rawDataToGet is MPPPercent)
                {
                    return ((MPPPercent)rawDataToGet).Percent;
                }
                else
                {
                    return assignment.GetAssignmentFieldText(column, assignment, type, 0, _file.Lang);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds one row per filtered task in list order, each cell holding a value and its field
        /// type. With assignment rows on, each task row is followed by one row per assignment that
        /// has a resource, read with the same ids as assignment fields under ClassType.task. E.g. a
        /// task with three assignments, one lacking a resource, yields three rows in all.
        /// </summary>
        List<List<FieldValueAndType>> GetTasksValues(List<int> columnIds)
        {
            var values = new List<List<FieldValueAndType>>();

            foreach (ValdeTra.Mpp.Task task in _filteredTasksList)
            {
                var fieldTypeAndValues = new List<FieldValueAndType>();
                foreach (var column in columnIds)
                {
                    var fieldTypeAndValue = new FieldValueAndType();
                    fieldTypeAndValue.Value = GetCorrectValueForTask(task, column);
                    fieldTypeAndValue.Type = task.GetTaskFieldType(column);
                    fieldTypeAndValues.Add(fieldTypeAndValue);
                }
                values.Add(fieldTypeAndValues);

                if (_exportModel.ShouldExportIncludeAssignmentRows)
                {
                    foreach (ResourceAssignment assignment in task.ResourceAssignments)
                    {
                        // Assignments without a resource get no row.
                        if (assignment.Resource != null)
                        {
                            fieldTypeAndValues = new List<FieldValueAndType>();
                            foreach (var column in columnIds)
                            {
                                var fieldTypeAndValue = new FieldValueAndType();
                                fieldTypeAndValue.Value = GetCorrectValueForAssignment(assignment, column, ClassType.task);
                                fieldTypeAndValue.Type = assignment.GetAssignmentFieldType(column, ClassType.task);
                                fieldTypeAndValues.Add(fieldTypeAndValue);
                            }

                            values.Add(fieldTypeAndValues);
                        }
                    }
                }
            }

            return values;
        }

        /// <summary>
        /// Same row shape as GetTasksValues. With assignment rows on and unassigned assignments
        /// present, the list opens with a row for the object from GetNewUnassigned, then one row
        /// per unassigned assignment, before the filtered resources.
        /// </summary>
        List<List<FieldValueAndType>> GetResourcesValues(List<int> columnIds)
        {
            var values = new List<List<FieldValueAndType>>();

            //Prepend Corresponding unassigned resource to the top
            if (_exportModel.ShouldExportIncludeAssignmentRows)
            {
                var allUnassigned = _file.GetAllUnassigned();
                // With no unassigned assignments the whole group, including its leading resource
                // row, is left out.
                if (allUnassigned.Count > 0)
                {
                    var unassignedResource = _file.GetNewUnassigned();
                    var fieldTypeAndValues = new List<FieldValueAndType>();
                    foreach (var column in columnIds)
                    {
                        var fieldTypeAndValue = new FieldValueAndType();
                        fieldTypeAndValue.Value = GetCorrectValueForResource(unassignedResource, column);
                        fieldTypeAndValue.Type = unassignedResource.GetResourceFieldType(column);
                        fieldTypeAndValues.Add(fieldTypeAndValue);
                    }
                    values.Add(fieldTypeAndValues);

                    foreach (var assignment in allUnassigned)
                    {
                        fieldTypeAndValues = new List<FieldValueAndType>();
                        foreach (var column in columnIds)
                        {
                            var fieldTypeAndValue = new FieldValueAndType();
                            fieldTypeAndValue.Value = GetCorrectValueForAssignment(assignment, column, ClassType.resource);
                            fieldTypeAndValue.Type = assignment.GetAssignmentFieldType(column, ClassType.resource);
                            fieldTypeAndValues.Add(fieldTypeAndValue);
                        }

                        values.Add(fieldTypeAndValues);
                    }
                }
            }

            // Each filtered resource row is followed, when assignment rows are on, by its
            // assignments that have a resource, read under ClassType.resource.
            foreach (ValdeTra.Mpp.Resource resource in _filteredResourcesList)
            {
                var fieldTypeAndValues = new List<FieldValueAndType>();
                foreach (var column in columnIds)
                {
                    var fieldTypeAndValue = new FieldValueAndType();
                    fieldTypeAndValue.Value = GetCorrectValueForResource(resource, column);
                    fieldTypeAndValue.Type = resource.GetResourceFieldType(column);
                    fieldTypeAndValues.Add(fieldTypeAndValue);
                }
                values.Add(fieldTypeAndValues);

                if (_exportModel.ShouldExportIncludeAssignmentRows)
                {
                    foreach (ResourceAssignment assignment in resource.ResourceAssignments)
                    {
                        if (assignment.Resource != null)
                        {
                            fieldTypeAndValues = new List<FieldValueAndType>();
                            foreach (var column in columnIds)
                            {
                                var fieldTypeAndValue = new FieldValueAndType();
                                fieldTypeAndValue.Value = GetCorrectValueForAssignment(assignment, column, ClassType.resource);
                                fieldTypeAndValue.Type = assignment.GetAssignmentFieldType(column, ClassType.resource);
                                fieldTypeAndValues.Add(fieldTypeAndValue);
                            }

                            values.Add(fieldTypeAndValues);
                        }
                    }
                }
            }

            return values;
        }

        /// <summary>
        /// Rows come from every task in the file, not the filtered list, so the task and resource
        /// filters do not narrow this sheet. Each assignment with a resource gives one row whose
        /// cells follow the given id/type list in order.
        /// </summary>
        List<List<FieldValueAndType>> GetAssignmentsValues(List<ColumnIdAndType> columnIdsAndType)
        {
            var values = new List<List<FieldValueAndType>>();

            foreach (ValdeTra.Mpp.Task task in _file.AllTasks)
            {
                foreach (ResourceAssignment assignment in task.ResourceAssignments)
                {
                    if (assignment.Resource != null)
                    {
                        var fieldTypeAndValues = new List<FieldValueAndType>();
                        foreach (var columnIdAndType in columnIdsAndType)
                        {
                            var fieldTypeAndValue = new FieldValueAndType();

                            //Task column
                            if (columnIdAndType.ColumnId == 14)
                            {
                                fieldTypeAndValue.Value = GetCorrectValueForTask(task, columnIdAndType.ColumnId);
                                fieldTypeAndValue.Type = task.GetTaskFieldType(columnIdAndType.ColumnId);
                            }
                            //Resource column
                            else if (columnIdAndType.ColumnId == 1)
                            {
                                fieldTypeAndValue.Value = GetCorrectValueForResource(assignment.Resource, columnIdAndType.ColumnId);
                                fieldTypeAndValue.Type = assignment.Resource.GetResourceFieldType(columnIdAndType.ColumnId);
                            }
                            else
                            {
                                fieldTypeAndValue.Value = GetCorrectValueForAssignment(assignment, columnIdAndType.ColumnId, columnIdAndType.Type);
                                fieldTypeAndValue.Type = assignment.GetAssignmentFieldType(columnIdAndType.ColumnId, columnIdAndType.Type);
                            }

                            fieldTypeAndValues.Add(fieldTypeAndValue);
                        }

                        values.Add(fieldTypeAndValues);
                    }
                }
            }

            return values;
        }

        /// <summary>
        /// Template mode or the ignore flag copies all tasks. Otherwise an in-memory Gantt Chart
        /// view over the Entry table lets the view's own filter logic run on a copy of the tasks.
        /// FilterAllTasks runs only when a filter is set, and the result is copied from
        /// AllFiltredTasks either way.
        /// </summary>
        void FilterTasks()
        {
            if (_exportModel.ShouldExportBasedOnTemplate || _exportModel.ShouldIgnoreTaskFilter)
            {
                _filteredTasksList = (ArrayList)_file.AllTasks.Clone();
            }
            else
            {
                ValdeTra.Mpp.ViewData viewData = new ValdeTra.Mpp.ViewData();
                Table entryTable = new Table("Entry", false, _file.Lang);
                viewData.Table = entryTable;
                viewData.Name = "Gantt Chart";
                viewData.TableName = entryTable.Name;
                viewData.Filter = _exportModel.TaskFilter;
                viewData.Highlight = false;
                viewData.mFile = _file;
                // The view gets a shallow copy of the list, not the file's own ArrayList.
                viewData.AllTasks = (ArrayList)_file.AllTasks.Clone();
                viewData.ItemsType = ClassType.task;
                viewData.ScreenType = ScreenTypes.GANTT_CHART;
                viewData.PrepareSubviews();

                if (viewData.Filter != null)
                {
                    viewData.FilterAllTasks();
                }

                _filteredTasksList = (ArrayList)viewData.AllFiltredTasks.Clone();
            }

            // Applied after both branches, so tasks with UniqueID 0 never get a row; because the
            // list is a copy, the file's task list keeps them.
            _filteredTasksList.RemoveAll(task => ((ValdeTra.Mpp.Task)task).UniqueID == 0);
        }

        /// <summary>
        /// Mirrors FilterTasks with a Resource Sheet view and FilterAllResources, but nothing is
        /// removed afterward, so every resource the view returns is kept.
        /// </summary>
        void FilterResources()
        {
            if (_exportModel.ShouldExportBasedOnTemplate || _exportModel.ShouldIgnoreResourceFilter)
            {
                _filteredResourcesList = (ArrayList)_file.AllResources.Clone();
            }
            else
            {
                ValdeTra.Mpp.ViewData viewData = new ValdeTra.Mpp.ViewData();
                Table entryTable = new Table("Entry", false, _file.Lang);
                viewData.Table = entryTable;
                viewData.Name = "Resource Sheet";
                viewData.TableName = entryTable.Name;
                viewData.Filter = _exportModel.ResourceFilter;
                viewData.Highlight = false;
                viewData.mFile = _file;
                viewData.AllResources = (ArrayList)_file.AllResources.Clone();
                viewData.ItemsType = ClassType.resource;
                viewData.ScreenType = ScreenTypes.RESOURCE_SHEET;
                viewData.PrepareSubviews();

                if (viewData.Filter != null)
                {
                    // Unlike the task filter, this call is passed the file's full resource list.
                    viewData.FilterAllResources(_file.AllResources);
                }

                _filteredResourcesList = (ArrayList)viewData.AllFiltredResource.Clone();
            }
        }
    }
}
