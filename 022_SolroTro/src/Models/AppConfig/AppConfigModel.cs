/*
 * Feature switches from the app configuration; GetDefault turns both on, while a freshly
 * constructed instance leaves both off.
 */
namespace SolroTro.src.Models.AppConfig
{
    public class AppConfigModel
    {
        public bool EnableOnboardingExperience { get; set; }
        public bool EnableCreateWithErixWizard { get; set; }

        public static AppConfigModel GetDefault()
        {
            return new AppConfigModel()
            {
                EnableOnboardingExperience = true,
                EnableCreateWithErixWizard = true
            };
        }
    }
}
