/*
 * Request body carrying a TemplateOptions set with the caller's email and token.
 */
namespace SolroTro.Models
{
    public class SettingsSetRequest
    {
        public string Email { get; set; }
        public string Token { get; set; }
        public TemplateOptions Options { get; set; }
    }
}
