using Newtonsoft.Json;

namespace Velvario.Views.AiStatusReport.Models
{
    /// <summary>
    /// The payload of REPORT_ERROR: the page shows a title and a subtitle.
    /// </summary>
    public class ReportGenerationError
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("subtitle")]
        public string Message { get; set; }
    }
}
