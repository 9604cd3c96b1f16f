/*
 * One Success flag; TrackingClient checks only status codes, not this body.
 */
namespace SolroTro.src.Models.Tracking
{
    public sealed class LogAccountTrackingIdResponse
    {
        public bool Success { get; set; }
    }
}
