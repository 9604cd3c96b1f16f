/*
 * Shows a bundled HTML page with the team's organization name put in place of {team-name`}. It
 * wires two click handlers: "continue" closes the dialog and "team-roles-info" opens the
 * team-roles info URL.
 */
namespace Velvario.ProjectMac.Dialogs.TGF
{
  using System;
  using System.Drawing;
  using SolroTro.src;

  public class FeatureForEditorsDialog : HtmlDialogHost
  {
    public FeatureForEditorsDialog()
    {
      Size = new Size(580, 404);
      // Stays empty when there is no subscription response or no organization name, so the
      // placeholder is replaced with an empty string.
      string teamName = "";
      if(UPSHelper.Instance.SubscriptionResponse != null && UPSHelper.Instance.SubscriptionResponse.OrganizationName != null)
      {
        teamName = UPSHelper.Instance.SubscriptionResponse.OrganizationName;
      }
      Html = ReadHtmlFromProject("FeatureForEditors.html")
       .Replace("{team-name}", teamName);
      ClickHandlersById.Add("continue", ContinueClick);
      ClickHandlersById.Add("team-roles-info", TeamRolesInfo);
    }

    private void ContinueClick()
    {
      Close();
    }

    private void TeamRolesInfo()
    {
      MacUtils.OpenUrl(TgfUrls.MoreInfoTeamRoles);
    }
  }
}
