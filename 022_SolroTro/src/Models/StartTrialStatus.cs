/*
 * Three trial-start outcomes; Ok, listed first, is the default value.
 */
namespace SolroTro.Models
{
    public enum StartTrialStatus
    {
        Ok,
        Error,
        TrialAlreadyStarted
    }
}
