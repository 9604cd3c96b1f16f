/*
 * Request body with email, token, a store receipt string and a From value.
 */
namespace SolroTro.Models
{
    public class UpdateStoreSubscriptionRequest
    {
        public string Email { get; set; }
        public string Token { get; set; }
        public string Receipt { get; set; }
        public string From { get; set; }
    }
}
