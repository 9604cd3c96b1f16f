/*
 * Opens a purchase page in an authenticated web dialog and reports through HasPurchased whether
 * the flow reached a thank-you page or the loading page. The start URL comes from the constructor
 * flag and the current subscription state. Navigation outside the listed purchase and trial-add
 * prefixes hides the web view behind the loading indicator.
 */
namespace Velvario.ProjectMac.Dialogs.TGF
{
  using System;
  using SolroTro.src;

  internal class BuyMoreSubscriptionsDialog : HtmlDialogHost
  {
    public bool HasPurchased { get; set; }

    public BuyMoreSubscriptionsDialog(bool isForAddMoreSubscriptions = false)
    {
      if (isForAddMoreSubscriptions)
      {
          Url = TgfUrls.Portal.AddSubscriptionsWhileInTrialPurchase;
      }
      else
      {
          // A null BussinesTrialWhilePurchased counts as false.
          bool bussinesTrialWhilePurchased = UPSHelper.Instance.SubscriptionResponse.BussinesTrialWhilePurchased.HasValue && UPSHelper.Instance.SubscriptionResponse.BussinesTrialWhilePurchased.Value;
          // A business team gets PurchaseBusiness unless the flag is true, in which case it gets
          // PurchaseStandard. Every other team gets PurchaseStandard. For example, a business team
          // with the flag null opens PurchaseBusiness.
          Url = UPSHelper.Instance.IsTeamTypeBusiness() 
              ? bussinesTrialWhilePurchased ? TgfUrls.Portal.PurchaseStandard : TgfUrls.Portal.PurchaseBusiness
              : TgfUrls.Portal.PurchaseStandard;
      }
      Size = new CoreGraphics.CGSize(900, 780);
      SetAuthCookies = true;
    }

    public override void OnFinishedLoad(string url)
    {
      // This is a case-insensitive substring test on the whole URL. Hiding the back button removes
      // the way back into the finished checkout, and the early return keeps the dialog open.
      if (url.ToLower().Contains("thank"))
      {
        BackButton.Hidden = true;
        HasPurchased = true;
        return;
      }
      // The loading page also counts as a purchase, but here the dialog closes.
      if (url.StartsWith(TgfUrls.Portal.Loading))
      {
        HasPurchased = true;
        Close();
      }
    }

    public override bool IsAllowedUrl(string url)
    {
      if (url.StartsWith(TgfUrls.Portal.PurchaseBusiness)
        || url.StartsWith(TgfUrls.Portal.PurchaseStandard)
        || url.StartsWith(TgfUrls.Portal.PlaceOrder)
        || url.StartsWith(TgfUrls.Portal.ThankYouPurchase)
        || url.StartsWith(TgfUrls.Portal.OrderRejected)
        || url.StartsWith(TgfUrls.Portal.AddSubscriptionsWhileInTrialPurchase)
        || url.StartsWith(TgfUrls.Portal.AddSubscriptionsWhileInTrial)
        || url.StartsWith(TgfUrls.Portal.AddSubscriptionsWhileInTrialAutocompleted)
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
