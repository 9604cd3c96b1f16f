/*
 * Choices from the welcome-to-project onboarding dialog; NotSet is zero and the default.
 */
using AppKit;
using CoreGraphics;
using Foundation;


namespace Velvario.ProjectMac.Dialogs.Onboarding
{
    public enum ObWelcomeToProjectDialogActions
    {
        NotSet = 0,
        
        Skip,
        CreateNewProject,
        OpenExistingProject
    }
}
