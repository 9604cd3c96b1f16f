/*
 * Email and token pair posted by GetSubscriptionInfo to fetch subscription details.
 */
namespace SolroTro
{
    public class SubscriptionRequest
    {
        public string Email { get; set; }
        public string Token { get; set; }
    }
}
