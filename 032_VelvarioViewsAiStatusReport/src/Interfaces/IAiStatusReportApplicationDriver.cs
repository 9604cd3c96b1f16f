using System.Threading.Tasks;
using Velvario.Views.AiStatusReport.Models;

namespace Velvario.Views.AiStatusReport.Interfaces
{
    /// <summary>
    /// What the AI status report view asks of the application that hosts it.
    /// </summary>
    public interface IAiStatusReportApplicationDriver : IAiStatusReportDialogs, IAiStatusReportUtils, IAiStatusReportHistory, IAiStatusReportTranslations
    {
        /// <summary>
        /// Generates a report for the open project; the result is the report's markdown.
        /// </summary>
        Task<string> GenerateReportAsync(AiReportRequest request);

        Task<byte[]> PrintHtmlToPdfAsync(string htmlDocument);

        void ShowWebViewIfScreenIsActive();
    }
}
