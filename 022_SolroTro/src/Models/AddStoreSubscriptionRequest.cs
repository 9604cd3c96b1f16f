/*
 * Request body pairing the caller's email and token with a store receipt string and a From value.
 */
using Newtonsoft.Json;

namespace SolroTro.Models
{
    public class AddStoreSubscriptionRequest
    {
        public string Email { get; set; }

        public string Token { get; set; }

        public string Receipt { get; set; }

        public string From { get; set; }
    }
}
