/*
 * Polled result of project generation: the project and the success and completion flags, mapped
 * from lower-case JSON names.
 */
using Newtonsoft.Json;

namespace SolroTro.src.Models.Onboarding
{
    public sealed class CreateProjectWithErixResultModel
    {
        [JsonProperty("project")]
        public CreateProjectWithErixProjectModel Project { get; set; }

        [JsonProperty("success")]
        public bool Success { get; set; }

        [JsonProperty("completed")]
        public bool Completed { get; set; }
    }
}
