/*
 * Shows the enterprise reports portal page in an authenticated web dialog with JavaScript alert
 * and confirmation panels enabled. When navigation starts toward the report designer, it hands off
 * to a separate designer dialog. StartedProvisionalLoad skips a repeat of the last URL it saw,
 * closes this dialog on a designer URL, and opens the designer in one of two ways depending on
 * AppDelegate.IsMonterayOrHigher. OnFinishedLoad tracks the dialog as opened on every finished
 * load and shows the back button only on pages whose URL contains "/Add".
 */
namespace Velvario.ProjectMac.Dialogs.TGF
{
  using ValdeTra.src.support.Tracking;
  using Velvario.ProjectMac.Dialogs.EnterpriseReports;
  using System;
  using System.Drawing;
  using SolroTro.src;

  public class EnterpriseReports : HtmlDialogHost
  {
    /// <summary>
    /// Holds the last URL passed to StartedProvisionalLoad; it starts empty so the first navigation
    /// is always handled.
    /// </summary>
    private string _oldUrl = string.Empty;

    public EnterpriseReports()
    {
      Url = TgfUrls.Portal.EnterpriseReports;
      Size = new CoreGraphics.CGSize(900, 700);
      SetAuthCookies = true;
      AddUIRunJavaScriptConfirmationPanelEvent = true;
      AddUIRunJavaScriptAlertPanel = true;
    }

    public override bool IsAllowedUrl(string url)
    {
      if (url.ToString().StartsWith(TgfUrls.Portal.EnterpriseReports)
        || url.ToString().StartsWith(TgfUrls.Portal.EnterpriseReportsDelete)
        || url.ToString().StartsWith(TgfUrls.EnterpriseReportsDesigner))
      {
        return true;
      }
      return false;
    }

    public override void OnClosePressed()
    {
      Tracking.TrackEvent(Tracking.TrackedEvents.Tracking_TGF_EnterpriseReports_Close);
      base.OnClosePressed();
    }

    public override void OnFinishedLoad(string url)
    {
      HideLoading();
      base.OnFinishedLoad(url);
      // The flag is set again after the base call, so it is true after every load whatever the
      // base call leaves it at.
      AddUIRunJavaScriptConfirmationPanelEvent = true;
      Tracking.Track_DialogOpened(GetType().Name);

      // Contains is case-sensitive, so a URL containing only "/add" keeps the back button hidden.
      ShowBackButton(url.ToString().Contains("/Add"));
    }

    /// <summary>
    /// Builds a cookie from name, value, path "/" and a fixed domain, then stores it in the shared
    /// cookie storage. Any exception is swallowed, so a failure leaves no trace.
    /// </summary>
    public void SetCookies(string cookieName, string cookieValue)
    {
      try
      {
        using(var dictionary = new Foundation.NSMutableDictionary())
        {
          dictionary.Add(Foundation.NSHttpCookie.KeyName, new Foundation.NSString(cookieName));
          dictionary.Add(Foundation.NSHttpCookie.KeyValue, new Foundation.NSString(cookieValue));
          dictionary.Add(Foundation.NSHttpCookie.KeyPath, new Foundation.NSString("/"));
          dictionary.Add(Foundation.NSHttpCookie.KeyDomain, new Foundation.NSString("www.example-scheduler.example"));
          var cookie = Foundation.NSHttpCookie.CookieFromProperties(dictionary);
          Foundation.NSHttpCookieStorage.SharedStorage.SetCookie(cookie);
        }
      }
      catch(Exception)
      {
      }
    }

    public override void StartedProvisionalLoad(string url)
    {
      // The same URL twice in a row is ignored, so repeated start callbacks for one navigation
      // open the designer only once.
      if (_oldUrl == url)
      {
        return;
      }
      _oldUrl = url;
      if (url.ToString().StartsWith(TgfUrls.EnterpriseReportsDesigner))
      {
        // This dialog closes before the designer opens, and any exception while opening the
        // designer is swallowed.
        Close();
        try
        {
          if(AppDelegate.IsMonterayOrHigher)
          {
            var dlg = new EnterpriseReportsDesignerDialog(url);
            dlg.ShowDialog();
          }
          else
          {
            // Otherwise a shared designer instance is reused: Url must be assigned before
            // NavigateToUrl, which runs after the dialog is shown.
            var designerDlg = EnterpriseReportsDesignerDialog.GetInstance();
            designerDlg.Url = url;
            designerDlg.ShowDialog();
            designerDlg.NavigateToUrl();
          }
        }
        catch(Exception)
        {
        }
      }

      else
      {
        // Only URLs that are not designer URLs reach the base handling.
        base.StartedProvisionalLoad(url);
      }
    }
  }
}
