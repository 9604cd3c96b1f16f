/*
 * Shows one of two portal detail pages in an authenticated web dialog and closes as soon as
 * anything else loads or is requested. The lite page is chosen only when the user is in a trial
 * with auto-renew enabled.
 */
namespace Velvario.ProjectMac.Dialogs.TGF
{
  using ValdeTra.src.support.Tracking;
  using System.Drawing;
  using SolroTro.src;

  public class FewMoreDetails : HtmlDialogHost
  {
    public FewMoreDetails()
    {
      if (UPSHelper.Instance.IsInTrial() && UPSHelper.Instance.IsAutoRenewEnabled())
      {
        Url = TgfUrls.Portal.FewMoreDetailsLite;
      }
      else
      {
        Url = TgfUrls.Portal.FewMoreDetails;
      }
      Size = new CoreGraphics.CGSize(700, 544);
      SetAuthCookies = true;
    }

    public override void OnFinishedLoad(string url)
    {
      // These are exact string comparisons, not prefix matches, so a query string or trailing
      // slash on either page closes the dialog.
      if(url != TgfUrls.Portal.FewMoreDetails && url != TgfUrls.Portal.FewMoreDetailsLite)
      {
        Close();
      }
    }

    public override bool IsAllowedUrl(string url)
    {
      // A refused URL both returns false and closes the dialog.
      if (url != TgfUrls.Portal.FewMoreDetails && url != TgfUrls.Portal.FewMoreDetailsLite)
      {
        Close();
        return false;
      }
      return true;
    }


    public override void OnClosePressed()
    {
      base.OnClosePressed();
      Tracking.TrackEvent(Tracking.TrackedEvents.Tracking_TGF_FewMoreDetailsDialogCloseButton);
    }

  }
}
