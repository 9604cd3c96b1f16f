using Sites.AIStatusReport.Models;
using Velvario.Views.AiStatusReport.Models;

namespace Velvario.Views.AiStatusReport.Common
{
    /// <summary>
    /// What is sent to the report service: the page's options, who asks, and the plan data the
    /// report is written from.
    /// </summary>
    public class AiStatusReportGenerationRequest
    {
        public AiReportRequest Request { get; set; }
        public string Email { get; set; }
        public string Token { get; set; }
        public MppData MppData { get; set; }
        public string Source { get; set; }
        public string AppRef { get; set; }
    }
}
