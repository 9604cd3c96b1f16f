/*
 * Holds the outcome of generating a status report. The two factory methods set Status to "Success"
 * or "Error" and fill only the fields that belong to that outcome.
 */
namespace Sites.AIStatusReport.Models
{
    public class AIStatusReportResultModel
    {
        public string? ReportId { get; set; }

        public string? ReportContent { get; set; }

        public string Status { get; set; }

        public string? ErrorMessage { get; set; }

        public int? ErrorCode { get; set; }

        public static AIStatusReportResultModel Success(string reportId, string content) => new()
        {
            ReportId = reportId,
            ReportContent = content,
            Status = "Success"
        };

        /// <summary>
        /// Leaves ReportId and ReportContent null, so callers can tell the outcomes apart by
        /// Status.
        /// </summary>
        public static AIStatusReportResultModel Error(int code, string message) => new()
        {
            Status = "Error",
            ErrorCode = code,
            ErrorMessage = message
        };
    }
}
