/*
 * Shows the portal cancel-subscription page in an authenticated web dialog that allows only the
 * cancel page and its confirmation page. SubscriptionWasCanceled becomes true once a loaded URL
 * contains the confirmation marker, in any letter case.
 */
namespace Velvario.ProjectMac.Dialogs.TGF
{
  using System;
  using SolroTro.src;

  public class CancelSubscriptionDialog : HtmlDialogHost
  {
    public bool SubscriptionWasCanceled { get; set; }

    public CancelSubscriptionDialog()
    {
      Url = TgfUrls.Portal.CancelSubscription;
      Size = new CoreGraphics.CGSize(700, 500);
      SetAuthCookies = true;
    }

    public override void OnFinishedLoad(string url)
    {
      if (url.ToLowerInvariant().Contains("subscriptioncanceled"))
      {
        BackButton.Hidden = true;
        SubscriptionWasCanceled = true;
      }
    }

    public override bool IsAllowedUrl(string url)
    {
      // Unlike the purchase dialogs, a refused URL here does not switch to the loading view.
      if (
        url.StartsWith(TgfUrls.Portal.CancelSubscription)
        || url.StartsWith(TgfUrls.Portal.SubscriptionCanceled)
        )
      {
        return true;
      }
      return false;
    }
  }
}
