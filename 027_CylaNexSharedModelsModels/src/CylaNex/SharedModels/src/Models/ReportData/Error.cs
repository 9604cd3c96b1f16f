/*
 * Carries one error message string as part of report data.
 */
namespace CylaNex.SharedModels.src.Models.ReportData
{
    public class Error
    {
        public string Message { get; set; }
    }
}
