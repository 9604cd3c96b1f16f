/*
 * Request body posted to fetch an account's tracking id by Email and Token.
 */
namespace SolroTro.src.Models.Tracking
{
    public sealed class GetAccountTrackingIdRequest
    {
        public string Email { get; set; }
        public string Token { get; set; }
    }
}
