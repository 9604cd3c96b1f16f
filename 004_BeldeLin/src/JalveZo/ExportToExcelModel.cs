/*
 * Carries the options an Excel export reads: whether to use the default template or the user's own
 * choices, which sheets to add with their names and columns, whether to write headers and
 * assignment rows, task and resource filters with switches to bypass them, and the target
 * platform. The small column classes pair a field id with a header text or a ClassType.
 */
using ValdeTra.Mpp;
using System;
using System.Collections.Generic;

namespace JalveZo
{
    public class ColumnIdAndExcelName
    {
        public int ColumnId { get; set; }
        public string ExcelColumnName { get; set; }
    }
    public class ColumnIdAndType
    {
        public int ColumnId { get; set; }
        /// <summary>
        /// Passed with the column id to the assignment field lookups.
        /// </summary>
        public ClassType Type { get; set; }
        public ColumnIdAndType(int columnId, ClassType type)
        {
            ColumnId = columnId;
            Type = type;
        }
    }
    public class ColumnNameIdAndType
    {
        public string ColumnName { get; set; }
        public ColumnIdAndType ColumnIdAndType { get; set; }
    }
    public class ExportToExcelModel
    {
        public string PathForExportedFile { get; set; }

        /// <summary>
        /// When true, the export builds fixed sheets and columns over all tasks and resources, so
        /// the sheet flags, names, column lists and filters are not read.
        /// </summary>
        public bool ShouldExportBasedOnTemplate { get; set; }

        public bool ShouldExportTasks { get; set; }

        public bool ShouldExportResources { get; set; }

        public bool ShouldExportAssignments { get; set; }

        public bool ShouldExportIncludeHeaders { get; set; }

        public bool ShouldExportIncludeAssignmentRows { get; set; }

        public string TasksSheetName { get; set; }

        public string ResourcesSheetName { get; set; }

        public string AssignmentsSheetName { get; set; }

        public List<ColumnIdAndExcelName> TaskColumns { get; set; }

        public List<ColumnIdAndExcelName> ResourceColumns { get; set; }

        public List<ColumnNameIdAndType> AssignmentColumns { get; set; }

        public Filter TaskFilter { get; set; }

        public Filter ResourceFilter { get; set; }

        public bool ShouldIgnoreTaskFilter { get; set; }

        public bool ShouldIgnoreResourceFilter { get; set; }

        /// <summary>
        /// Defaults to Windows; column widths are autofitted on every platform except Mac.
        /// </summary>
        public Platform Platform { get; set; } = Platform.Windows;
    }
}
