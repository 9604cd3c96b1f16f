/*
 * Shows a 580 by 424 notice from ReadOnlyCollaborate.html naming the team. The organization name
 * from the subscription response fills {team-name} when the HTML is built, and the team name is
 * applied again during placeholder preparation. Continue closes the dialog; team-roles-info opens
 * the team roles info URL and leaves the dialog open.
 */
using AppKit;
using Foundation;
using System;
using System.Drawing;

using AlveTra;
using ValdeTra.src.support.Tracking;
using SolroTro.src;

namespace Velvario.ProjectMac.Dialogs.TGF
{
    public class ReadOnlyCollaborationDialog : HtmlDialogHost {


        public ReadOnlyCollaborationDialog()
        {
            Size = new CoreGraphics.CGSize(580, 424);

            ClickHandlersById.Add("continue", Continue);
            ClickHandlersById.Add("team-roles-info", TeamRolesInfo);

            Html = ReadHtmlFromProject("ReadOnlyCollaborate.html").Replace("{team-name}", UPSHelper.Instance.SubscriptionResponse.OrganizationName);
        }

        public override void OnPreparePlaceholders()
        {
            try
            {
                SetPlaceholder("{team-name}", UPSHelper.Instance.TeamName);
            }
            catch (Exception)
            {
            }
        }

        void Continue()
        {
            Close();
        }

        void TeamRolesInfo()
        {            
            MacUtils.OpenUrl(TgfUrls.MoreInfoTeamRoles);
        }
    }
}
