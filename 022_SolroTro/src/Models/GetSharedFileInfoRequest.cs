/*
 * Account email and token, plus an ExternalId, all plain strings.
 */
namespace SolroTro.Models
{
    public class GetSharedFileInfoRequest
    {
        public string Email { get; set; }
        public string Token { get; set; }
        public string ExternalId { get; set; }
    }
}
