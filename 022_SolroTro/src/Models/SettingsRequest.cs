/*
 * Request body holding only the caller's email and token.
 */
using Newtonsoft.Json;

namespace SolroTro.Models
{
    public class SettingsRequest
    {
        public string Email { get; set; }
        public string Token { get; set; }
    }
}
