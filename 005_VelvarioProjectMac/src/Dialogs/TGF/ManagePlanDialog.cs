/*
 * Shows the manage-plan page in the WK dialog host, marked as a UPS dialog. It hides the close
 * button on each finished load and closes on the loading page. Manage-plan and loading URLs are
 * allowed. A purchase URL is refused but sets PlanWasChanged, shows the close button and leaves
 * only the loading view.
 */
namespace Velvario.ProjectMac.Dialogs.TGF
{
  using System;
  using SolroTro.src;
  public class ManagePlanDialog : HtmlDialogHostWK
  {
    public bool PlanWasChanged { get; set; }

    public ManagePlanDialog() :
      base()
    {
      Url = TgfUrls.Portal.ManagePlan + "?isFromAppWithoutManagePlan=false";
      Size = new CoreGraphics.CGSize(940, 650);
      IsUPSDialog = true;
      SetAuthCookies = true;
    }

    public override void OnFinishedLoad(string url)
    {
      // Hidden after every finished load; only the purchase branch of IsAllowedUrl shows it again.
      HideCloseButton();
      if (url.StartsWith(TgfUrls.Portal.Loading))
      {
        Close();
      }
    }

    public override bool IsAllowedUrl(string url)
    {
      if (url.StartsWith(TgfUrls.Portal.ManagePlan) || url.StartsWith(TgfUrls.Portal.Loading))
      {
        return true;
      }
      // Any other refused URL returns false with no change to the dialog.
      if (url.StartsWith(TgfUrls.Portal.PurchaseStandard) || url.StartsWith(TgfUrls.Portal.PurchaseBusiness))
      {
        ShowCloseButton();
        HideWebView(true);
        ShowLoading();
        PlanWasChanged = true;
        ShowOnlyLoading = true;
      }
      return false;
    }
  }
}
