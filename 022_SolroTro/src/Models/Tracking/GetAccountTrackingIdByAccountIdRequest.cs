/*
 * Request body posted to look up a tracking id by integer AccountId.
 */
namespace SolroTro.src.Models.Tracking
{
    public sealed class GetAccountTrackingIdByAccountIdRequest
    {
        public int AccountId { get; set; }
        public string Token { get; set; }
    }
}
