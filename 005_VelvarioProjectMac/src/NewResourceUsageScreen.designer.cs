using Foundation;
using AppKit;
using System.CodeDom.Compiler;

namespace Velvario.ProjectMac
{
    partial class NewResourceUsageScreen
    {
        [Outlet]
        NewGridControl gridControl { get; set; }

        [Outlet]
        NewResourceUsageControl resourceUsageControl { get; set; }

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

            if (resourceUsageControl != null)
            {
                resourceUsageControl.Dispose();
                resourceUsageControl = null;
            }
        }
    }
}
