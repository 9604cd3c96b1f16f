/*
 * Classifies a view by its ScreenType: the resource sheet counts as a resource screen, and the
 * Gantt chart and task sheet both count as task screens.
 */
using ValdeTra.Mpp;

namespace ValdeTra.support.CopyPasteCutDelete
{
    internal class Utils
    {
        public static bool IsScreenResource(ViewData viewData)
        {
            return viewData.ScreenType == ScreenTypes.RESOURCE_SHEET;
        }

        public static bool IsScreenTask(ViewData viewData)
        {
            return viewData.ScreenType == ScreenTypes.GANTT_CHART || viewData.ScreenType == ScreenTypes.TASK_SHEET;
        }
    }
}
