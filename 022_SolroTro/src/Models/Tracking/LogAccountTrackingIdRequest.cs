/*
 * Request body posting a TrackingId together with the Email and Token pair.
 */
using System;

namespace SolroTro.src.Models.Tracking
{
    public sealed class LogAccountTrackingIdRequest
    {
        public string Email { get; set; }
        public string Token { get; set; }
        public Guid TrackingId { get; set; }
    }
}
