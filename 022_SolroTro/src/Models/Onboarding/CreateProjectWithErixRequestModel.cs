/*
 * Request body for generating a project: credentials, name, start date and description, plus
 * client fields defaulting to -1, "old_app" and "onboarding".
 */
using Newtonsoft.Json;
using System;

namespace SolroTro.src.Models.Onboarding
{
    public class CreateProjectWithErixRequestModel
    {
        public string Email { get; set; }
        public string Token { get; set; }
        public string ProjectName { get; set; }
        public DateTime ProjectStartDate { get; set; }
        public string ProjectDescription { get; set; }
        public int ClientVersion { get; set; } = -1;
        public string ClientAppName { get; set; } = "old_app";
        public string ClientFlowInitiator { get; set; } = "onboarding";
    }
}
