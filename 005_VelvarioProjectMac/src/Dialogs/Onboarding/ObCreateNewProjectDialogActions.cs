/*
 * Choices from the create-new-project onboarding dialog; NotSet is zero, so it is the default
 * value.
 */
using AppKit;
using CoreGraphics;
using Foundation;


namespace Velvario.ProjectMac.Dialogs.Onboarding
{
    public enum ObCreateNewProjectDialogActions
    {
        NotSet = 0,
        
        Dismiss,
        Skip,

        CreateWithErixAi,
        CreateBlankProject,
        CreateFromTemplate
    }
}
