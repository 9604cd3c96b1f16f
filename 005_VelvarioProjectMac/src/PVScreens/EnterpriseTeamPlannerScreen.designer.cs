using AppKit;
using Foundation;
using Velvario.ProjectMac.CustomViews.PMO.TeamMembersPlanner;

namespace Velvario.ProjectMac.PVScreens
{
    partial class EnterpriseTeamPlannerScreen
    {
        [Outlet]
        NewGridControl gridControl { get; set; }

        [Outlet]
        TeamMemberPlannerControlView plannerControl { get; set; }

        [Outlet]
        NSSplitView splitView { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (splitView != null)
            {
                splitView.Dispose();
                splitView = null;
            }

            if (gridControl != null)
            {
                gridControl.Dispose();
                gridControl = null;
            }

            if (plannerControl != null)
            {
                plannerControl.Dispose();
                plannerControl = null;
            }
        }
    }
}
