/*
 * Names of CSS classes shared by the grid and report views, kept as static readonly strings so
 * that callers all use one spelling. The first group covers the grid's indicator column and row
 * expand and collapse images. It also covers indicator icons for constraints, scheduling,
 * deadlines, completion, notes, hyperlinks, recurring tasks and subprojects, plus task status
 * markers. The second group covers task usage and resource usage reports, with separate classes
 * for item and child rows and cells.
 */
namespace Velvario.CommonAppLogic.Useful
{
    public static class CssClasses
    {
        //Project Related
        public static readonly string ColumnIndicatorsImage = "GridColumnIndicators";
        /// <summary>
        /// Row expand and collapse images sit next to the indicator column image in the grid.
        /// </summary>
        public static readonly string GridRowCollapsedImage = "GridRowCollapsed";
        public static readonly string GridRowExpandedImage = "GridRowExpanded";
        public static readonly string GridGraphicalIndicators = "GridGraphicalIndicators";
        public static readonly string GridIndicatorsInflexibleConstraint = "GridIndicatorsInflexibleConstraint";
        public static readonly string GridIndicatorsNotScheduled = "GridIndicatorsNotScheduled";
        public static readonly string GridIndicatorsFlexibleConstraint = "GridIndicatorsFlexibleConstraint";
        public static readonly string GridIndicatorsDeadline = "GridIndicatorsDeadline";
        public static readonly string GridIndicatorsTaskCompleted = "GridIndicatorsTaskCompleted";
        public static readonly string GridIndicatorsTaskNotes = "GridIndicatorsTaskNotes";
        public static readonly string GridIndicatorsHyperlink = "GridIndicatorsHyperlink";
        public static readonly string GridIndicatorsTaskRecurring = "GridIndicatorsTaskRecurring";
        public static readonly string GridIndicatorsSubproject = "GridIndicatorsSubproject";
        /// <summary>
        /// Task status markers for complete, late and on-schedule tasks.
        /// </summary>
        public static readonly string GridStatusTaskComplete = "GridStatusTaskComplete";
        public static readonly string GridStatusTaskLate = "GridStatusTaskLate";
        public static readonly string GridStatusTaskOnSchedule = "GridStatusTaskOnSchedule";

        //Reports related

        //Task Usage
        public static readonly string TaskUsageItemRow = "TaskUsageItemRow";
        /// <summary>
        /// Item and child rows and cells get separate classes, and only item cells have a
        /// non-working variant.
        /// </summary>
        public static readonly string TaskUsageChildRow = "TaskUsageChildRow";
        public static readonly string TaskUsageItemCell = "TaskUsageItemCell";
        public static readonly string TaskUsageChildCell = "TaskUsageChildCell";
        public static readonly string TaskUsageItemCell_NonWorking = "TaskUsageItemCell_NonWorking";

        //Resource Usage
        public static readonly string ResourceUsageItemRow = "ResourceUsageItemRow";
        /// <summary>
        /// Mirrors the task usage set for resource usage reports.
        /// </summary>
        public static readonly string ResourceUsageChildRow = "ResourceUsageChildRow";
        public static readonly string ResourceUsageItemCell = "ResourceUsageItemCell";
        public static readonly string ResourceUsageChildCell = "ResourceUsageChildCell";
        public static readonly string ResourceUsageItemCell_NonWorking = "ResourceUsageItemCell_NonWorking";
    }
}
