/*
 * Platform identifiers for onboarding: four abbreviations, each with a Site and a Store variant,
 * and each value equal to its name.
 */
namespace SolroTro.src.Models.Onboarding
{
    public static class OnboardingPlatforms
    {
        public const string HppSite = "HppSite";
        public const string HppStore = "HppStore";

        public const string PvSite = "PvSite";
        public const string PvStore = "PvStore";

        public const string HpmSite = "HpmSite";
        public const string HpmStore = "HpmStore";

        public const string PvmSite = "PvmSite";
        public const string PvmStore = "PvmStore";
    }
}
