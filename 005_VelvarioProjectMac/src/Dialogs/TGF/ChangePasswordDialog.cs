/*
 * Shows the portal change-password page in an authenticated web dialog that allows only that page
 * and its confirmation page. When a loaded URL contains the confirmation marker,
 * PasswordWasChanged is set and the back button hidden, but the dialog stays open.
 */
namespace Velvario.ProjectMac.Dialogs.TGF
{
  using System;
  using SolroTro.src;

  public class ChangePasswordDialog : HtmlDialogHost
  {
    public bool PasswordWasChanged { get; set; }

    public ChangePasswordDialog() :
      base()
    {
      Url = TgfUrls.Portal.ChangePassword;
      Size = new CoreGraphics.CGSize(900, 600);
      SetAuthCookies = true;
    }

    public override void OnFinishedLoad(string url)
    {
      // ToLowerInvariant keeps the marker match independent of the current culture.
      if (url.ToLowerInvariant().Contains("passwordwaschanged"))
      {
        BackButton.Hidden = true;
        PasswordWasChanged = true;
      }
    }

    public override bool IsAllowedUrl(string url)
    {
      if (url.StartsWith(TgfUrls.Portal.ChangePassword)
        || url.StartsWith(TgfUrls.Portal.PasswordWasChanged)
        )
      {
        return true;
      }
      return false;
    }
  }
}
