/*
 * Builds the screen package from one MPP file in a fixed order. The grid package is generated
 * first. Its visible items are then copied into the Gantt view model as its task list, along with
 * OnlyOneBar. Only after that is the Gantt package generated.
 */
using System.Collections.Generic;
using ValdeTra.Mpp;

namespace Velvario.CommonAppLogic
{
    public class GanttChartScreenViewModel : IViewModel
    {

        public bool OnlyOneBar
        {
            get; set;
        } = true;

        public GridViewModel gridViewModel;
        public GanttChartViewModel ganttViewModel;

        public IViewModelPackage GenerateViewModelPackage(MPPFile mppFile)
        {
            GanttChartScreenViewModelPackage package = new GanttChartScreenViewModelPackage();

            package.gridViewPackage = gridViewModel.GenerateViewModelPackage(mppFile) as GridViewModelPackage;

            // A fresh list each call keeps tasks from earlier calls out.
            ganttViewModel.leftGridTasks = new List<Task>();
            foreach (Task task in package.gridViewPackage.visibleItems)
            {
                ganttViewModel.leftGridTasks.Add(task);
            }
            ganttViewModel.OnlyOneBar = OnlyOneBar;

            package.ganttViewpackage = ganttViewModel.GenerateViewModelPackage(mppFile) as GanttChartViewModelPackage;

            return package;
        }
    }
}
