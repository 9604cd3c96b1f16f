/*
 * Bundles one report: file data, platform data, and two project readings under PP365 and MSP.
 */
namespace VelvarioStatisticsModel_PCL
{
    public class StatisticsModel
    {
        public FileDataModel File { get; set; }
        public PlatformStatisticsModel Platform { get; set; }
        public ProjectStatisticsModel PP365 { get; set; }
        public ProjectStatisticsModel MSP { get; set; }
    }
}
