/*
 * Outcomes of the create-with-Erix dialog; NotSet is zero and the default.
 */
namespace Velvario.ProjectMac.Dialogs.Onboarding
{
    public enum ObCreateWithErixDialogActions
    {
        NotSet = 0,
        
        Skip,
        GenerationError,
        AcceptProject,
        CreateBlankProject,
        LoadError
    }
}
