/*
 * Onboarding event names, each value equal to its constant's name. Blank lines split them into
 * three groups. The first covers opening and dismissing the dialog and choosing how to start a
 * project. The second covers skipping the welcome and the generate, regenerate, accept and
 * blank-project actions. The third covers the save, learn-more and share prompts.
 */
namespace SolroTro.src.Models.Onboarding
{
    public static class OnboardingEvents
    {
        public const string Begin = "Begin";
        public const string OpenDialog = "OpenDialog";
        public const string ClickOpenExistingProject = "ClickOpenExistingProject";
        public const string ClickCreateNewProject = "ClickCreateNewProject";
        public const string ClickCreateWithErixAi = "ClickCreateWithErixAi";
        public const string ClickCreateBlankProject = "ClickCreateBlankProject";
        public const string ClickCreateFromTemplate = "ClickCreateFromTemplate";
        public const string ClickSkip = "ClickSkip";
        public const string DismissDialog = "DismissDialog";
        public const string DismissMessage = "DismissMessage";

        public const string SkipWelcomeToProjectPlan365 = "SkipWelcomeToProjectPlan365";
        public const string ClickGenerateProject = "ClickGenerateProject";
        public const string ClickRegenerateProject = "ClickRegenerateProject";
        public const string AcceptProjectFromErix = "AcceptProjectFromErix";
        public const string CreateBlankProject = "CreateBlankProject";

        public const string ClickSaveNow = "ClickSaveNow";
        public const string ClickLearnMore = "ClickLearnMore";
        public const string ClickShareNow = "ClickShareNow";

    }
}
