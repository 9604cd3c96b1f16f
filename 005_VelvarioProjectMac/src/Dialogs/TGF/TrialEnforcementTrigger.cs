/*
 * Actions that can trigger trial enforcement; Save is zero, so an unset value reads as Save.
 */
namespace Velvario.ProjectMac.Dialogs.TGF
{
    public enum TrialEnforcementTrigger
    {
        Save = 0,
        Open,
        
        Export,
        Print,
        Import,
        
        CreateNew,
        Share,
        
        OnboardingActivationBar,
        ShowOnStartup
    }
}
