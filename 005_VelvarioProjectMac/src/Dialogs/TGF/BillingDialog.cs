/*
 * Hosts the portal billing page in an authenticated web dialog and limits navigation to a fixed
 * set of portal URL prefixes. Any other URL hides the web view and leaves only the loading
 * indicator. The dialog closes itself when a page finishes loading on the loading page or the
 * manage-plan page. ShowManagePlan tells the caller, after closing, that the manage-plan page was
 * reached. Subscription data is refreshed from the server on the loading-page exit and on the
 * close button.
 */
namespace Velvario.ProjectMac.Dialogs.TGF
{
  using ValdeTra.src.support.Tracking;
  using System;
  using SolroTro.src;


  public class BillingDialog : HtmlDialogHost
  {
    /// <summary>
    /// Set only by OnFinishedLoad, when a manage-plan URL finishes loading, just before Close.
    /// </summary>
    public bool ShowManagePlan { get; set; }
    public BillingDialog() : base(TgfUrls.Portal.Billing + "?isFromAppWithoutManagePlan=false")
    {
      Size = new CoreGraphics.CGSize(900, 780);
      SetAuthCookies = true;
    }

    public override bool IsAllowedUrl(string url)
    {
      // These are prefix matches, so query strings and subpaths of each listed page also pass; one
      // match is enough to allow the URL.
      if (url.ToString().StartsWith(TgfUrls.Portal.Billing)
        || url.ToString().StartsWith(TgfUrls.Portal.EditPaymentInformation)
        || url.ToString().StartsWith(TgfUrls.Portal.AddSubscriptionsWhileInTrialPurchase)
        || url.ToString().StartsWith(TgfUrls.Portal.AddSubscriptionsWhileInTrialAutocompleted)
        || url.ToString().StartsWith(TgfUrls.Portal.AddSubscriptionsWhileInTrial)
        || url.ToString().StartsWith(TgfUrls.Portal.SavePaymentInformation)
        || url.ToString().StartsWith(TgfUrls.Portal.TeamMembers)
        || url.ToString().StartsWith(TgfUrls.Portal.ManagePlan)
        )
      {
        return true;
      }
      // A refused URL does not close the dialog; it switches to a loading-only view.
      HideWebView(true);
      ShowLoading();
      ShowOnlyLoading = true;

      return false;
    }

    public override bool ShouldSetBackOldUrlIfUrlIsNotAllowed()
    {
      return true;
    }

    public override void OnFinishedLoad(string url)
    {
      // Reaching the loading page ends the portal flow, so subscription state is fetched again
      // before closing.
      if (url.StartsWith(TgfUrls.Portal.Loading))
      {
        UPSHelper.Instance.RefreshSubscriptionFromServer(false, false, true, true);
        Close();
      }

      if (url.StartsWith(TgfUrls.Portal.ManagePlan))
      {
        ShowManagePlan = true;
        Close();
      }
    }

    public override void OnClosePressed()
    {
      base.OnClosePressed();
      // The refresh runs after the base close handling and before the tracking event.
      UPSHelper.Instance.RefreshSubscriptionFromServer(false, false, true, true);
      Tracking.TrackEvent(Tracking.TrackedEvents.Tracking_TGF_BillingDialogCloseButton);
    }
  }

}
