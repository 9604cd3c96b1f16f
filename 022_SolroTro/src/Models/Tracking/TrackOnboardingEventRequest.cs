/*
 * Tracking body for one onboarding event: credentials, an optional tracking id, step, event name,
 * free string parameters and platform.
 */
using System;
using System.Collections.Generic;

namespace SolroTro.src.Models.Tracking
{
    public sealed class TrackOnboardingEventRequest
    {
        public string Email { get; set; }
        public string Token { get; set; }
        public Guid? TrackingId { get; set; }
        public string Step { get; set; }
        public string EventName { get; set; }
        public Dictionary<string, string> Parameters { get; set; }
        public string Platform { get; set; }
    }
}
