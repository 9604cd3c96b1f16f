/*
 * Pairs the grid package and Gantt package produced for one screen.
 */
namespace Velvario.CommonAppLogic
{
    public class GanttChartScreenViewModelPackage : IViewModelPackage
    {
        public GridViewModelPackage gridViewPackage;
        public GanttChartViewModelPackage ganttViewpackage;
    }
}
