/*
 * Base request carrying the email and token that identify the user.
 */
using Newtonsoft.Json;

namespace SolroTro.src.Models
{
    public class AIStatusReportHooksRequest
    {
        public string Email { get; set; }
        public string Token { get; set; }
    }
}
