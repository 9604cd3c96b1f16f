/*
 * Reply with a success flag, an error string and a TemplateOptions set.
 */
using Newtonsoft.Json;

namespace SolroTro.Models
{
    public class SettingsResponse
    {
        public string Error { get; set; }
        public bool Success { get; set; }

        public TemplateOptions Options { get; set; }
    }
}
