/*
 * Holds the request id parsed from the start-generation reply, which is then used to poll for the
 * result.
 */
using System;

namespace SolroTro.src.Models.Onboarding
{
    public sealed class StartGenerateProjectResponse
    {
        public Guid RequestId { get; set; }
    }
}
