
/*
 * Records where a direct purchase was opened from, such as trial or subscription states,
 * enforcement variants, or Other.
 */
namespace Velvario.ProjectMac.Dialogs.TGF
{
    public enum DirectPurchaseOpenedFrom
    {
        TrialOver,
        TrialAlmostOver,
        SubscriptionExpired,
        Other,
        TrialOverEnforcement,
        SubscriptionExpiredEnforcement
    }
}
