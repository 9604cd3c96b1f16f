/*
 * Tracking body for one project generation: credentials, the inputs, the generated output text,
 * and the input and output token counts.
 */
using System;

namespace SolroTro.src.Models.Tracking
{
    public sealed class TrackGenerateProjectRequest
    {
        public string Email { get; set; }
        public string Token { get; set; }
        public string ProjectName { get; set; }
        public DateTime ProjectStartDate { get; set; }
        public string ProjectDescription { get; set; }
        public string Output { get; set; }
        public int InputTokens { get; set; }
        public int OutputTokens { get; set; }
    }
}
