using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Sites.AIStatusReport.Models;
using Velvario.Views.AiStatusReport.Models;

namespace Velvario.Views.AiStatusReport.Common
{
    /// <summary>
    /// Asks the report service for a report. A refusal, by HTTP status or by an error result,
    /// comes back as ReportGenerationException; a network failure as HttpRequestException.
    /// </summary>
    public sealed class AiStatusReportGenerator
    {
        static readonly HttpClient Client = new HttpClient();

        readonly string _serviceUrl;

        public AiStatusReportGenerator(string serviceUrl)
        {
            _serviceUrl = serviceUrl;
        }

        /// <summary>
        /// Returns the report's markdown.
        /// </summary>
        public async Task<string> GenerateAsync(AiStatusReportGenerationRequest request)
        {
            var body = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
            using (var response = await Client.PostAsync(_serviceUrl, body))
            {
                var text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    throw new ReportGenerationException((int)response.StatusCode, text);
                }

                var result = JsonConvert.DeserializeObject<AIStatusReportResultModel>(text);
                if (result == null || result.Status != "Success")
                {
                    throw new ReportGenerationException(result?.ErrorCode ?? 500, result?.ErrorMessage);
                }
                return result.ReportContent;
            }
        }
    }
}
