/*
 * Opens the purchase-options page during a trial, or otherwise a renew page chosen by team type,
 * in an authenticated web dialog. A loaded URL containing "thank" in any case sets HasPurchased
 * and hides the back button without closing. Navigation is limited to the purchase, renew, order
 * and options prefixes. Anything else hides the web view and shows only the loading indicator.
 */
namespace Velvario.ProjectMac.Dialogs.TGF
{
  using System;
  using System.Drawing;
  using SolroTro.src;

  public class DirectPurchaseDialog : HtmlDialogHost
  {
    public bool HasPurchased { get; set; }

    public DirectPurchaseDialog()
    {
      if (UPSHelper.Instance.IsInTrial())
      {
          Url = TgfUrls.Portal.PurchaseOptions;
      }
      else
      {
          // Outside a trial, business teams renew on the business page and all other teams on the
          // standard page.
          Url = UPSHelper.Instance.IsTeamTypeBusiness()
              ? TgfUrls.Portal.RenewBusiness
              : TgfUrls.Portal.RenewStandard;
      }

      Size = new CoreGraphics.CGSize(950, 780);
      SetAuthCookies = true;
    }

    public override void OnFinishedLoad(string url)
    {
      // Unlike BuyMoreSubscriptionsDialog, there is no loading-page branch, so this dialog never
      // closes itself.
      if (url.ToLower().Contains("thank"))
      {
        BackButton.Hidden = true;
        HasPurchased = true;
      }
    }

    public override bool IsAllowedUrl(string url)
    {
      if (url.StartsWith(TgfUrls.Portal.PurchaseBusiness)
        || url.StartsWith(TgfUrls.Portal.PurchaseStandard)
        || url.StartsWith(TgfUrls.Portal.RenewStandard)
        || url.StartsWith(TgfUrls.Portal.RenewBusiness)
        || url.StartsWith(TgfUrls.Portal.PlaceOrder)
        || url.StartsWith(TgfUrls.Portal.ThankYouPurchase)
        || url.StartsWith(TgfUrls.Portal.PurchaseOptions)
        || url.StartsWith(TgfUrls.Portal.OrderRejected)
        )
      {
        return true;
      }
      HideWebView(true);
      ShowLoading();
      ShowOnlyLoading = true;

      return false;
    }
  }
}
