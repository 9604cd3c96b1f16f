using CylaNex.SharedModels.src.Models.ReportData;
using System.Linq;

namespace CylaNex.SharedModels.Models.ReportData
{
    public class ChartData
    {

        public string[] Labels { get; set; } = new string[0];

        /// <summary>
        /// Data sets of the chart, each one aligned with the labels by index.
        /// </summary>
        public ChartDataSet[] DataSets { get; set; } = new ChartDataSet[0];

        /// <summary>
        /// Defines the grouping hierarchy in case that we want to use some group by we product a heirarchy that represents the groupings that we use, and the array
        /// that each group holds (a forest of trees to visualize better)
        /// </summary>
        public ChartHierarchyLevel[] Hierarchy { get; set; } = new ChartHierarchyLevel[0];

        /// <summary>
        /// A generic error that shows on the report visul element section
        /// </summary>
        public Error Error { get; set; } = null;

        public ChartData()
        {
        }

        /// <summary>
        /// Error is not copied and stays null in the copy.
        /// </summary>
        public ChartData(ChartData sourceChartData)
        {
            this.Labels = sourceChartData.Labels.ToArray();
            this.DataSets = sourceChartData.DataSets.Select(ds => new ChartDataSet(ds)).ToArray();
            this.Hierarchy = sourceChartData.Hierarchy.Select(h => new ChartHierarchyLevel(h)).ToArray();
        }
    }

    public class ChartDataGroup
    {
        /// <summary>
        /// Name of the group that is being created. So for example when chart uses "group by" as its property, we need to create a 
        /// grouping that corresponds to that "group by", with one group for each value of the group by property, 
        /// each named such that the client knows which values it represents.
        /// </summary>
        public string GroupName { get; set; }
        /// <summary>
        /// How deep in hierarchy is this element, or depth level is a better lable
        /// </summary>
        public int DepthLevel { get; set; }
        /// <summary>
        /// IDs of the sub items of this group
        /// </summary>
        public int[] SubItems { get; set; }

        public ChartDataGroup()
        {

        }

        public ChartDataGroup(ChartDataGroup sourceDataGroup)
        {
            this.GroupName = sourceDataGroup.GroupName;
            this.DepthLevel = sourceDataGroup.DepthLevel;
            // A null SubItems on the source throws here, since no default array is assigned.
            this.SubItems = sourceDataGroup.SubItems.ToArray();
        }
    }

    public class ChartDataSet
    {

        /// <summary>
        /// NotSet is -1, so Work starts at 0 and the following members count up from there.
        /// </summary>
        public enum ChartDataTypes
        {
            NotSet = -1,
            Work,
            Duration,
            // No need for a specific sub-data type here, so its either Currency or ExtendedDuration types
            Cost,
            Percent,
            Number,
        }

        public string Label { get; set; } = string.Empty;
        /// <summary>
        /// Each entry lines up by index with ChartData.Labels; there is no check that the lengths
        /// match.
        /// </summary>
        public float[] Data { get; set; } = new float[0];
        public ChartDataTypes DataType { get; set; } = ChartDataTypes.NotSet;

        public ChartDataSet()
        {

        }

        public ChartDataSet(ChartDataSet sourceChartDataSet)
        {
            this.Label = sourceChartDataSet.Label;
            this.Data = sourceChartDataSet.Data.ToArray();
            this.DataType = sourceChartDataSet.DataType;
        }
    }

}
