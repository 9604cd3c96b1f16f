namespace Velvario.ProjectMac.Dialogs.TGF
{
  using SolroTro.src;

  /// <summary>
  /// The billing flow opened on the payment information page, for the campaign whose banner
  /// asked for it.
  /// </summary>
  public class CampaignsUpdatePaymentMethodDialog : BillingDialog
  {
    public CampaignsUpdatePaymentMethodDialog(string campaign)
    {
      Url = TgfUrls.Portal.EditPaymentInformation + "?isFromApp=true&campaign=" + campaign;
    }
  }
}
