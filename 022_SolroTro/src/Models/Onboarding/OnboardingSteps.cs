/*
 * Onboarding steps, with None as zero and the default, and the rest numbered 1 to 6 in order.
 */
namespace SolroTro.src.Models.Onboarding
{
    public enum OnboardingSteps
    {
        None = 0,
        Generic,
        WelcomeToProjectPlan365,
        CreateNewProject,
        CreateWithErix,
        IAMSaveYourProject,
        IAMShareYourProject
    }
}
