/*
 * Holds one depth level of a chart's group hierarchy and can deep-copy another level by copying
 * each of its groups.
 */
using System.Linq;

namespace CylaNex.SharedModels.Models.ReportData
{
    public class ChartHierarchyLevel
    {
        public int DepthLevel { get; set; }

        public ChartDataGroup[] Groups { get; set; }

        public ChartHierarchyLevel()
        {
            
        }

		public ChartHierarchyLevel(ChartHierarchyLevel sourceHierarchyLevel)
        {
            this.DepthLevel = sourceHierarchyLevel.DepthLevel;
            // Builds a new array of new ChartDataGroup objects; if the source's Groups is null,
            // Select throws ArgumentNullException.
            this.Groups = sourceHierarchyLevel.Groups.Select(g => new ChartDataGroup(g)).ToArray();
        }
    }
}
