/*
 * Carries every option the Excel export reads: which sheets to build, their names, column lists,
 * filters and row options. When ShouldExportBasedOnTemplate is set, the export ignores the sheet
 * flags, names, column lists and filters. It writes three fixed sheets over all items instead.
 */
using System.Collections.Generic;
using ValdeTra.Mpp;

namespace BeldeLin
{
    public class ExportToExcelModel
    {
        public string PathForExportedFile { get; set; }

        public bool ShouldExportBasedOnTemplate { get; set; }

        public bool ShouldExportTasks { get; set; }

        public bool ShouldExportResources { get; set; }

        public bool ShouldExportAssignments { get; set; }

        public bool ShouldExportIncludeHeaders { get; set; }

        /// <summary>
        /// Adds assignment rows under each task or resource row, and puts unassigned assignments at
        /// the top of the resource sheet.
        /// </summary>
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
        /// When this is Mac, every sheet builder skips automatic column width adjustment.
        /// </summary>
        public Platform Platform { get; set; }
    }
}
