namespace Velvario.ProjectMac.Dialogs.TGF
{
  /// <summary>
  /// The billing page, where automatic renewal is turned back on; ShowManagePlan is set when the
  /// user moves on to change the plan.
  /// </summary>
  public class CampaignsEnableAutoRenewDialog : BillingDialog
  {
  }
}
