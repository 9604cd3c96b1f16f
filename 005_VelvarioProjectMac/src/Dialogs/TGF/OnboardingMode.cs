/*
 * Onboarding paths the dialog can take; None is zero and the default.
 */
namespace Velvario.ProjectMac.Dialogs.TGF
{
    public enum OnboardingMode
    {
        None = 0,

        ViewExistingMpp,
        EditExistingMpp,
        CreateNewWithAI,
        ExploreApplication
    }
}
