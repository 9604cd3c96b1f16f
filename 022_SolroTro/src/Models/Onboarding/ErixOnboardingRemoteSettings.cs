/*
 * Host, live path and beta path of the remote project-generation app, plus a default limit of 10
 * MB for picked attachment files.
 */
namespace SolroTro.src.Models.Onboarding
{
    public static class ErixOnboardingRemoteSettings
    {
        public const string Host = "api-az.project-ai.example";

        public const string ProjectGenerationPathLive = "egp/embedded/project-generation/app/";

        public const string ProjectGenerationPathBeta = "egp-beta/embedded/project-generation/app/";

        public const int DefaultAttachmentPickerMaxFileSizeMb = 10;
    }
}
