/*
 * Describes where and how a file was opened: the product, browser and operating system, the user's
 * address, the date format and the licence details. Every property is a string, so dates, modes
 * and keys are held as text.
 */
namespace VelvarioStatisticsModel_PCL
{
    public class PlatformStatisticsModel
    {
        public string OpenFrom { get; set; }
        public string ProductName { get; set; }
        public string ProductVersion { get; set; }
        public string Browser { get; set; }
        public string OperatingSystem { get; set; }
        public string UserIP { get; set; }
        public string DateFormat { get; set; }
        public string LicenseDates { get; set; }
        public string LicenseEmail { get; set; }
        public string LicenseKey { get; set; }
        public string LicenseMode { get; set; }
        public string LicenseName { get; set; }
        public string LicenseToken { get; set; }
        public string LicenseType { get; set; }
    }
}
