/*
 * Builds the usage screen package from two parts: the grid package is generated first, and its
 * visible items then become the chart's row list. This order is required, because the chart throws
 * while its row list is unset.
 */
using ValdeTra;
using ValdeTra.Mpp;

using ValdeTra.Support.Collections;



namespace Velvario.CommonAppLogic
{
    public class UsageScreenViewModel : IViewModel
    {
        public MPPFile mppFile;
        public GridViewModel gridViewModel; 
        public UsageChartViewModel usageChartModel;

        public UsageScreenViewModel()
        {
            this.gridViewModel = new GridViewModel();
            this.usageChartModel = new UsageChartViewModel();
        }

        public IViewModelPackage GenerateViewModelPackage(MPPFile mppFile)
        {
            UsageScreenViewModelPackage res = new UsageScreenViewModelPackage();
            res.gridViewModelPackage = gridViewModel.GenerateViewModelPackage(mppFile) as GridViewModelPackage;

            // the chart rows follow the order of the grid rows
            usageChartModel.leftGridItems = res.gridViewModelPackage.visibleItems;
            // usageChartModel's timescaleViewModel must already be assigned, because the chart
            // uses it to build the timescale header.
            res.usageChartViewModelPackage = usageChartModel.GenerateViewModelPackage(mppFile) as UsageChartViewModelPackage;
            return res;
        }
    }

    public class UsageScreenViewModelPackage : IViewModelPackage
    {
        public GridViewModelPackage gridViewModelPackage;
        public UsageChartViewModelPackage usageChartViewModelPackage;
    }
}
