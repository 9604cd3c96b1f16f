namespace Velvario.ProjectMac.Dialogs.TGF
{
  /// <summary>
  /// The renewal page for the team's plan, opened from the campaign banner.
  /// </summary>
  public class CampaignsRenewDialog : DirectPurchaseDialog
  {
  }
}
