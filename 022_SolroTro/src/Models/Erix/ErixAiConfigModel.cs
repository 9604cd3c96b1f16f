/*
 * Holds the single flag EnableErixAIAutoOpen, bound to the JSON name of the same spelling;
 * GetDefault sets it to true, while a new instance has it false.
 */
using Newtonsoft.Json;

namespace SolroTro.src.Models.Erix
{
    public sealed class ErixAiConfigModel
    {
        [JsonProperty("EnableErixAIAutoOpen")]
        public bool EnableErixAIAutoOpen { get; set; }

        public static ErixAiConfigModel GetDefault()
        {
            return new ErixAiConfigModel()
            {
                EnableErixAIAutoOpen = true
            };
        }
    }
}
