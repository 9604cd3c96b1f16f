/*
 * Response body read for AccountTrackingId; a missing JSON property leaves Guid.Empty.
 */
using System;

namespace SolroTro.src.Models.Tracking
{
    public sealed class GetAccountTrackingIdResponse
    {
        public Guid AccountTrackingId { get; set; }
    }
}
