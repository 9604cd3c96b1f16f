/*
 * Holds the raw bytes of one opened file together with what opening it produced: protection, any
 * failure and its error name, timing, producer, format version and language settings.
 */
namespace VelvarioStatisticsModel_PCL
{
    public class FileDataModel
    {
        public byte[] Data { get; set; }
        public bool Protected { get; set; }
        public bool OpenError { get; set; }
        public string ErrorName { get; set; }
        public string ProjectName { get; set; }
        public double OpenDuration { get; set; }
        public string CreatedWith { get; set; }
        public int FormatVersion { get; set; }
        public int DefaultLanguageID { get; set; }
        public bool StandardUSHours { get; set; }
    }
}
