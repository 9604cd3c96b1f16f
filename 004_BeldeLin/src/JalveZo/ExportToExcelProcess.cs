/*
 * Builds an Excel workbook with ClosedXML from a project file, either as three fixed template
 * sheets or as the task, resource and assignment sheets and columns chosen in ExportToExcelModel.
 * CreateExcel first filters tasks and resources into private lists, then each sheet builder
 * gathers rows as lists of FieldValueAndType and writes them from row 1, or from row 2 when a
 * header row is written. While writing, FormatCell sets a shared _cellDataType for each cell that
 * GetCellValue reads next, so the two must be called in that order for every cell. An instance
 * keeps the file, model and workbook of its last call.
 */
using ClosedXML.Excel;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using File = ValdeTra.Mpp.MPPFile;

namespace JalveZo
{
    public class ExportToExcelProcess
    {
        private File _file;
        private XLWorkbook _xLWorkbook;
        private ExportToExcelModel _exportModel;
        /// <summary>
        /// Data type FormatCell chose for the cell being written; it is overwritten for each cell
        /// and holds only until the next FormatCell call.
        /// </summary>
        private XLDataType _cellDataType;

        /// <summary>
        /// Filled by FilterTasks and FilterResources before any sheet is built, then read by
        /// GetTasksValues and GetResourcesValues.
        /// </summary>
        private ArrayList _filteredTasksList;
        private ArrayList _filteredResourcesList;

        /// <summary>
        /// Filtering must run before the sheets are built because the value builders read the
        /// filtered lists; the workbook is disposed after saving, so each call creates a new one.
        /// </summary>
        public void CreateExcel(string path, File file, ExportToExcelModel exportModel)
        {
            _file = file;
            _exportModel = exportModel;
            _xLWorkbook = new XLWorkbook();

            FilterTasks();
            FilterResources();

            if (_exportModel.ShouldExportBasedOnTemplate)
                CreateExcelBasedOnTemplate();
            else
                CreateExcelBasedOnUserPreferences();
            _xLWorkbook.SaveAs(path);
            _xLWorkbook.Dispose();
        }
        /// <summary>
        /// Same steps as the path overload, but saves into a new MemoryStream that the caller owns;
        /// only the workbook is disposed, not the stream.
        /// </summary>
        public MemoryStream CreateExcel(File file, ExportToExcelModel exportModel)
        {
            _file = file;
            _exportModel = exportModel;
            _xLWorkbook = new XLWorkbook();

            FilterTasks();
            FilterResources();

            if (_exportModel.ShouldExportBasedOnTemplate)
                CreateExcelBasedOnTemplate();
            else
                CreateExcelBasedOnUserPreferences();


            MemoryStream memory = new MemoryStream();

            _xLWorkbook.SaveAs(memory);
            _xLWorkbook.Dispose();
            return memory;
        }

        #region Methods
        /// <summary>
        /// Template mode always adds all three sheets with fixed names and default columns,
        /// whatever the ShouldExport flags, sheet names and column lists hold.
        /// </summary>
        private void CreateExcelBasedOnTemplate()
        {
            CreateTasksSheetBasedOnDefaultTemplate();
            CreateResourcesSheetBasedOnDefaultTemplate();
            CreateAssignmentsSheetBasedOnDefaultTemplate();
        }
        /// <summary>
        /// Each sheet is added only when its flag is set; with no flag set the workbook gets no
        /// sheets.
        /// </summary>
        private void CreateExcelBasedOnUserPreferences()
        {
            if (_exportModel.ShouldExportTasks)
                CreateTaskSheetBasedOnUserPreferences();
            if (_exportModel.ShouldExportResources)
                CreateResourceSheetBasedOnUserPreferences();
            if (_exportModel.ShouldExportAssignments)
                CreateAssignmentSheetBasedOnUserPreferences();
        }
        /// <summary>
        /// Header text goes into row 1, one column per entry, starting at column A.
        /// </summary>
        private void AddColumnNamesToWorkSheet(IXLWorksheet worksheet, List<ColumnIdAndExcelName> columns)
        {
            for (int i = 0; i < columns.Count; i++)
            {
                worksheet.Cell(1, i + 1).Value = columns[i].ExcelColumnName;
            }
        }
        private void AddColumnNamesToWorkSheet(IXLWorksheet worksheet, List<string> columns)
        {
            for (int i = 0; i < columns.Count; i++)
            {
                worksheet.Cell(1, i + 1).Value = columns[i];
            }
        }
        /// <summary>
        /// Each inner list becomes one row starting at the given row, with entry i in column i+1;
        /// for example, with row 2 and three lists, rows 2, 3 and 4 are filled.
        /// </summary>
        private void AddValuesToWorkSheet(IXLWorksheet worksheet, List<List<FieldValueAndType>> fieldTypeAndValueList, int row)
        {
            foreach (var valueList in fieldTypeAndValueList)
            {

                for (int column = 0; column < valueList.Count; column++)
                {
                    // FormatCell must come first: it sets _cellDataType, which GetCellValue reads
                    // to decide whether text becomes a number or a date.
                    FormatCell(worksheet.Cell(row, column + 1), valueList[column].Type);
                    worksheet.Cell(row, column + 1).Value = GetCellValue(valueList[column].Value);
                }
                row++;
            }
        }
        /// <summary>
        /// Text is stored as the number or date the column's field type chose when it reads as
        /// one; any other value keeps its own type.
        /// </summary>
        private XLCellValue GetCellValue(object value)
        {
            if (value is string text)
            {
                // Parsed with the invariant culture and NumberStyles.Float: "12.5" becomes 12.5,
                // while "1,250" has a group separator that Float does not allow, so it stays text.
                if (_cellDataType == XLDataType.Number && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
                    return number;
                // Date text is parsed with the current culture, unlike numbers; strings in Text
                // and Boolean columns are left as text.
                if (_cellDataType == XLDataType.DateTime && DateTime.TryParse(text, out var date))
                    return date;
            }
            // Non-strings, such as the Cost and Percent values read from cost, rate and percent
            // fields, are stored by their own runtime type.
            return XLCellValue.FromObject(value);
        }
        /// <summary>
        /// Column order on the sheet follows TaskColumns; when headers are on they take row 1 and
        /// the data starts at row 2.
        /// </summary>
        private void CreateTaskSheetBasedOnUserPreferences()
        {

            var worksheet = _xLWorkbook.Worksheets.Add(_exportModel.TasksSheetName);

            var columnIds = _exportModel.TaskColumns.Select(column => column.ColumnId).ToList();

            var fieldTypeAndValueList = GetTasksValues(columnIds);


            int startAddAt = 1;
            if (_exportModel.ShouldExportIncludeHeaders)
            {
                AddColumnNamesToWorkSheet(worksheet, _exportModel.TaskColumns);
                startAddAt++;
            }

            AddValuesToWorkSheet(worksheet, fieldTypeAndValueList, startAddAt);
            if (_exportModel.Platform != Platform.Mac)
            {
                worksheet.Columns().AdjustToContents();
            }
        }
        private void CreateResourceSheetBasedOnUserPreferences()
        {
            var worksheet = _xLWorkbook.Worksheets.Add(_exportModel.ResourcesSheetName);

            // Only the ids go to the value builder; the header text stays in ResourceColumns for
            // AddColumnNamesToWorkSheet.
            var columnIds = _exportModel.ResourceColumns.Select(column => column.ColumnId).ToList();

            List<List<FieldValueAndType>> fieldTypeAndValueList = GetResourcesValues(columnIds);

            int startAddAt = 1;

            if (_exportModel.ShouldExportIncludeHeaders)
            {
                AddColumnNamesToWorkSheet(worksheet, _exportModel.ResourceColumns);
                startAddAt++;
            }

            AddValuesToWorkSheet(worksheet, fieldTypeAndValueList, startAddAt);

            if (_exportModel.Platform != Platform.Mac)
            {
                worksheet.Columns().AdjustToContents();
            }
        }
        /// <summary>
        /// Assignment columns carry a ClassType for each column, so the header text comes from
        /// ColumnName and is written here instead of through AddColumnNamesToWorkSheet.
        /// </summary>
        private void CreateAssignmentSheetBasedOnUserPreferences()
        {
            var worksheet = _xLWorkbook.Worksheets.Add(_exportModel.AssignmentsSheetName);

            var columnIdsAndTypes = _exportModel.AssignmentColumns.Select(column => column.ColumnIdAndType).ToList();
            var fieldTypeAndValueList = GetAssignmentsValues(columnIdsAndTypes);

            int startAddAt = 1;

            if (_exportModel.ShouldExportIncludeHeaders)
            {
                for (int i = 0; i < _exportModel.AssignmentColumns.Count; i++)
                {
                    worksheet.Cell(startAddAt, i + 1).Value = _exportModel.AssignmentColumns[i].ColumnName;
                }
                startAddAt++;
            }

            AddValuesToWorkSheet(worksheet, fieldTypeAndValueList, startAddAt);


            if (_exportModel.Platform != Platform.Mac)
            {
                worksheet.Columns().AdjustToContents();
            }
        }
        /// <summary>
        /// Headers always take row 1 and the data starts at row 2; Utils.DefaultTaskColumns feeds
        /// both the values and the header names, so they line up column by column.
        /// </summary>
        private void CreateTasksSheetBasedOnDefaultTemplate()
        {
            var worksheet = _xLWorkbook.Worksheets.Add("Task_Table");

            var fieldTypeAndValueList = GetTasksValues(Utils.DefaultTaskColumns);
            var columnNames = Utils.GetColumnNamesListForExcel(Utils.GetTasksColumnNames(_file, Utils.DefaultTaskColumns));


            AddColumnNamesToWorkSheet(worksheet, columnNames);
            AddValuesToWorkSheet(worksheet, fieldTypeAndValueList, 2);
            if (_exportModel.Platform != Platform.Mac)
            {
                worksheet.Columns().AdjustToContents();
            }
        }
        /// <summary>
        /// Chooses _cellDataType from the field's CLR type and sets a number format on some cells;
        /// int, number, date and boolean cells keep their default format.
        /// </summary>
        private void FormatCell(IXLCell cell, System.Type columnType)
        {
            if(columnType == typeof(int))
            {
                _cellDataType = XLDataType.Number;
			}
			else if (columnType == typeof(MPPCost))
			{
				_cellDataType = XLDataType.Number;
				// Prefixes the file's currency symbol: with "$" the format is "$0.00", so 12.5
				// shows as $12.50.
				cell.Style.NumberFormat.Format = _file.CurrencySettings.CurrencySymbol + "0.00";
			}
			else if (columnType == typeof(MPPWork) || columnType == typeof(MPPDuration))
			{
				// Work and duration values arrive as display text and are kept as text, not
				// parsed.
				_cellDataType = XLDataType.Text;
			}
			else if (columnType == typeof(MPPNumber))
			{
				_cellDataType = XLDataType.Number;
			}
			else if (columnType == typeof(MPPRate))
			{
				_cellDataType = XLDataType.Number;
				// Same currency format with a literal "/h" appended: with "$", 40 shows as
				// $40.00/h.
				cell.Style.NumberFormat.Format = _file.CurrencySettings.CurrencySymbol + "0.00\"/h\"";
			}
			else if (columnType == typeof(MPPPercent) || columnType == typeof(MPPUnits))
			{
                // The percent sign is quoted, so Excel treats it as a literal and does not scale
                // by 100: 50 shows as 50.00%.
                cell.Style.NumberFormat.Format = "0.00\"%\"";
				_cellDataType = XLDataType.Number;
			}
			else if (columnType == typeof(MPPDate))
			{
				try
				{
					_cellDataType = XLDataType.DateTime;
				}
				catch (Exception)
				{
					_cellDataType = XLDataType.Text;
				}
			}
			else if (columnType == typeof(MPPBool))
			{
				_cellDataType = XLDataType.Boolean;
			}
			else
			{
				// Any other type is marked as text and given the "@" text format.
				_cellDataType = XLDataType.Text;
				cell.Style.NumberFormat.Format = "@";
			}
		}
        private void CreateResourcesSheetBasedOnDefaultTemplate()
        {
            var worksheet = _xLWorkbook.Worksheets.Add("Resource_Table");
            var fieldTypeAndValueList = GetResourcesValues(Utils.DefaultResourcesColumns);
            var columnNames = Utils.GetColumnNamesListForExcel(Utils.GetResourcesColumnNames(_file, Utils.DefaultResourcesColumns));

            AddColumnNamesToWorkSheet(worksheet, columnNames);

            AddValuesToWorkSheet(worksheet, fieldTypeAndValueList, 2);
            if (_exportModel.Platform != Platform.Mac)
            {
                worksheet.Columns().AdjustToContents();
            }
        }
        private void CreateAssignmentsSheetBasedOnDefaultTemplate()
        {
            var worksheet = _xLWorkbook.Worksheets.Add("Assignment_Table");
            var fieldTypeAndValueList = GetAssignmentsValues(Utils.DefaultAssignmentsColumns);
            var columnNames = Utils.GetColumnNamesListForExcel(Utils.GetAssignmentsColumnNames(_file, Utils.DefaultAssignmentsColumns));

            AddColumnNamesToWorkSheet(worksheet, columnNames);

            AddValuesToWorkSheet(worksheet, fieldTypeAndValueList, 2);
            if (_exportModel.Platform != Platform.Mac)
            {
                worksheet.Columns().AdjustToContents();
            }
        }
        /// <summary>
        /// Cost, rate and percent fields return their raw Cost or Percent, so they land as numbers.
        /// Other non-null fields return the display text for the file's language, which
        /// GetCellValue may turn into a number or date. A null field gives an empty string.
        /// </summary>
        private object GetCorrectValueForTask(Task task, int column)
        {
            var value = MPPFields.GetTaskPropertyValue(column, task);

            if (value != null)
            {
                if (value is MPPCost)
                {
                    return ((MPPCost)value).Cost;
                }
                else if (value is MPPRate)
                {
                    return ((MPPRate)value).Cost;
                }
                else if (value is MPPPercent)
                {
                    return ((MPPPercent)value).Percent;
                }
                else
                {
                    return task.GetTaskFieldText(column, 0, _file.Lang);
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Same rules as the task version, applied to resource fields.
        /// </summary>
        private object GetCorrectValueForResource(Resource resource, int column)
        {
            var value = MPPFields.GetResourcePropertyValue(column, resource);
            if (value != null)
            {
                if (value is MPPCost)
                {
                    return ((MPPCost)value).Cost;
                }
                else if (value is MPPRate)
                {
                    return ((MPPRate)value).Cost;
                }
                else if (value is MPPPercent)
                {
                    return ((MPPPercent)value).Percent;
                }
                else
                {
                    return resource.GetResourceFieldText(column, 0, _file.Lang);
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Same rules again; the ClassType goes with the column id to both the value lookup and the
        /// text lookup.
        /// </summary>
        private object GetCorrectValueForAssignment(ResourceAssignment assignment, int column, ClassType type)
        {
            var value = MPPFields.GetAssignmentPropertyValue(column, assignment, type);
            if (value != null)
            {
                if (value is MPPCost)
                {
                    return ((MPPCost)value).Cost;
                }
                else if (value is MPPRate)
                {
                    return ((MPPRate)value).Cost;
                }
                else if (value is MPPPercent)
                {
                    return ((MPPPercent)value).Percent;
                }
                else
                {
                    return assignment.GetAssignmentFieldText(column, assignment, type, 0, _file.Lang);
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Builds one row per filtered task. When assignment rows are on, each task is followed by
        /// one row per assignment that has a resource, read through the same column ids as
        /// assignment fields with ClassType.Task; for example, a task with two such assignments
        /// gives three rows.
        /// </summary>
        private List<List<FieldValueAndType>> GetTasksValues(List<int> columnIds)
        {
            var fieldValueAndTypeList = new List<List<FieldValueAndType>>();
            foreach (Task task in _filteredTasksList)
            {
                var valueList = new List<FieldValueAndType>();
                foreach (var columnId in columnIds)
                {
                    var cell = new FieldValueAndType();
                    cell.Value = GetCorrectValueForTask(task, columnId);
                    cell.Type = task.GetTaskFieldType(columnId);
                    valueList.Add(cell);
                }
                fieldValueAndTypeList.Add(valueList);

                if (_exportModel.ShouldExportIncludeAssignmentRows)
                {
                    foreach (ResourceAssignment assignment in task.ResourceAssignments)
                    {
                        // Assignments without a resource get no row.
                        if (assignment.Resource != null)
                        {
                            valueList = new List<FieldValueAndType>();
                            foreach (var columnId in columnIds)
                            {
                                var cell = new FieldValueAndType();
                                cell.Value = GetCorrectValueForAssignment(assignment, columnId, ClassType.Task);
                                cell.Type = assignment.GetAssignmentFieldType(columnId, ClassType.Task);
                                valueList.Add(cell);
                            }
                            fieldValueAndTypeList.Add(valueList);
                        }
                    }
                }
            }
            return fieldValueAndTypeList;
        }
        private List<List<FieldValueAndType>> GetResourcesValues(List<int> columnIds)
        {
            var fieldValueAndTypeList = new List<List<FieldValueAndType>>();
            // With assignment rows on and unassigned assignments in the file, the sheet starts
            // with a row for the resource returned by GetNewUnassigned, followed by one row for
            // each unassigned assignment; these rows do not check for a resource.
            if (_exportModel.ShouldExportIncludeAssignmentRows)
            {
                List<ResourceAssignment> unassignedList = _file.GetAllUnassigned();
                if (unassignedList.Count != 0)
                {

                    Resource res = _file.GetNewUnassigned();
                    var valueList = new List<FieldValueAndType>();
                    foreach (var columnId in columnIds)
                    {
                        var cell = new FieldValueAndType();
                        cell.Value = GetCorrectValueForResource(res, columnId);
                        cell.Type = res.GetResourceFieldType(columnId);
                        valueList.Add(cell);
                    }
                    fieldValueAndTypeList.Add(valueList);

                    foreach (ResourceAssignment assignment in unassignedList)
                    {
                        valueList = new List<FieldValueAndType>();
                        foreach (var columnId in columnIds)
                        {
                            var cell = new FieldValueAndType();
                            cell.Value = GetCorrectValueForAssignment(assignment, columnId, ClassType.Resource);
                            cell.Type = assignment.GetAssignmentFieldType(columnId, ClassType.Resource);
                            valueList.Add(cell);
                        }
                        fieldValueAndTypeList.Add(valueList);
                    }

                }
            }
            // Next comes each filtered resource, followed by its assignments that have a resource
            // when assignment rows are on.
            foreach (Resource resource in _filteredResourcesList)
            {
                var valueList = new List<FieldValueAndType>();
                foreach (var columnId in columnIds)
                {
                    var cell = new FieldValueAndType();
                    cell.Value = GetCorrectValueForResource(resource, columnId);
                    cell.Type = resource.GetResourceFieldType(columnId);
                    valueList.Add(cell);
                }
                fieldValueAndTypeList.Add(valueList);
                if (_exportModel.ShouldExportIncludeAssignmentRows)
                {
                    foreach (ResourceAssignment assignment in resource.ResourceAssignments)
                    {
                        if (assignment.Resource != null)
                        {
                            valueList = new List<FieldValueAndType>();
                            foreach (var columnId in columnIds)
                            {
                                var cell = new FieldValueAndType();
                                cell.Value = GetCorrectValueForAssignment(assignment, columnId, ClassType.Resource);
                                cell.Type = assignment.GetAssignmentFieldType(columnId, ClassType.Resource);
                                valueList.Add(cell);
                            }
                            fieldValueAndTypeList.Add(valueList);
                        }
                    }
                }
            }
            return fieldValueAndTypeList;
        }
        /// <summary>
        /// Builds one row per assignment that has a resource, walking every task in the file rather
        /// than the filtered list, so the task filter does not limit this sheet.
        /// </summary>
        private List<List<FieldValueAndType>> GetAssignmentsValues(List<ColumnIdAndType> columnIdsAndType)
        {
            var fieldValueAndTypeList = new List<List<FieldValueAndType>>();

            foreach (Task task in _file.AllTasks)
            {
                foreach (ResourceAssignment assignment in task.ResourceAssignments)
                {
                    if (assignment.Resource != null)
                    {
                        var valueList = new List<FieldValueAndType>();
                        foreach (var idAndType in columnIdsAndType)
                        {
                            var cell = new FieldValueAndType();
                            // Column id 14 is read from the owning task and id 1 from the assigned
                            // resource; every other id is read from the assignment with the
                            // column's own ClassType.
                            if (idAndType.ColumnId == 14)
                            {
                                cell.Value = GetCorrectValueForTask(task, idAndType.ColumnId);
                                cell.Type = task.GetTaskFieldType(idAndType.ColumnId);
                            }
                            else if (idAndType.ColumnId == 1)
                            {
                                cell.Value = GetCorrectValueForResource(assignment.Resource, idAndType.ColumnId);
                                cell.Type = assignment.Resource.GetResourceFieldType(idAndType.ColumnId);
                            }
                            else
                            {
                                cell.Value = GetCorrectValueForAssignment(assignment, idAndType.ColumnId, idAndType.Type);
                                cell.Type = assignment.GetAssignmentFieldType(idAndType.ColumnId, idAndType.Type);
                            }
                            valueList.Add(cell);
                        }
                        fieldValueAndTypeList.Add(valueList);
                    }
                }
            }
            return fieldValueAndTypeList;
        }
        /// <summary>
        /// Template mode or the ignore flag takes every task; otherwise a ViewData set up as a task
        /// sheet with the Entry table applies TaskFilter.
        /// </summary>
        private void FilterTasks()
        {
            if (_exportModel.ShouldExportBasedOnTemplate || _exportModel.ShouldIgnoreTaskFilter == true)
            {
                // Clone gives a separate list, so the removal below leaves the file's own task
                // list untouched.
                _filteredTasksList = (ArrayList)_file.AllTasks.Clone();
            }
            else
            {
                ViewData viewData = new ViewData();
                var table = new Table("Entry", false, _file.Lang);
                viewData.Table = table;
                viewData.Name = "Gantt Chart";
                viewData.TableName = table.Name;
                viewData.Filter = _exportModel.TaskFilter;
                viewData.Highlight = false;
                viewData.mFile = _file;
                viewData.AllTasks = (ArrayList)_file.AllTasks.Clone();
                viewData.ItemsType = ClassType.Task;
                viewData.ScreenType = ScreenTypes.TaskSheet;
                viewData.PrepareSubviews();
                // Without a filter, the unfiltered copy in AllTasks is used instead.
                if (viewData.Filter != null)
                {
                    viewData.FilterAllTasks();
                }
                _filteredTasksList = (ArrayList)(viewData.Filter != null ? viewData.AllFiltredTasks : viewData.AllTasks).Clone();
            }
            // Tasks with UniqueID 0 are dropped in both paths, so they never get a row on the task
            // sheet.
            _filteredTasksList.RemoveAll((task) => ((Task)task).UniqueID == 0);
        }
        /// <summary>
        /// Works like FilterTasks but for resources, using ResourceFilter and a resource sheet
        /// view; no entries are removed afterwards.
        /// </summary>
        private void FilterResources()
        {
            if (_exportModel.ShouldExportBasedOnTemplate || _exportModel.ShouldIgnoreResourceFilter == true)
            {
                _filteredResourcesList = (ArrayList)_file.AllResources.Clone();
            }
            else
            {
                ViewData viewData = new ViewData();
                var table = new Table("Entry", false, _file.Lang);
                viewData.Table = table;
                viewData.Name = "Resource Sheet";
                viewData.TableName = table.Name;
                viewData.Filter = _exportModel.ResourceFilter;
                viewData.Highlight = false;
                viewData.mFile = _file;
                viewData.AllResources = (ArrayList)_file.AllResources.Clone();
                viewData.ItemsType = ClassType.Resource;
                viewData.ScreenType = ScreenTypes.ResourceSheet;
                viewData.PrepareSubviews();
                if (viewData.Filter != null)
                {
                    // FilterAllResources is given the file's own list, while the view holds a
                    // clone of it.
                    viewData.FilterAllResources(_file.AllResources);
                }
                _filteredResourcesList = (ArrayList)(viewData.Filter != null ? viewData.AllFiltredResource : viewData.AllResources).Clone();
            }
        }
        #endregion
    }
}
