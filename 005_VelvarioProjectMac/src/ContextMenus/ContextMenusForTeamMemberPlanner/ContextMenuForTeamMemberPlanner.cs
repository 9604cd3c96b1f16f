/*
 * Builds the Team Member Planner context menu with one Insert Task item carrying a 20x20 bundle
 * icon. No Activated handler is attached here; the item is exposed as InsertTask for its owner to
 * wire.
 */
using AppKit;
using CoreGraphics;
using ValdeTra.Mpp;

namespace Velvario.ProjectMac.ContextMenus.ContextMenusForTeamMemberPlanner
{
    public class ContextMenuForTeamMemberPlanner : NSMenu
    {
        public NSMenuItem InsertTask { get; set; }

        public ContextMenuForTeamMemberPlanner()
        {
            InsertTask = new NSMenuItem();
            InsertTask.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/InsertTask.png").CGImage, new CGSize(20, 20));
            InsertTask.Title = AppDelegate.lang.ValueForKey("kInsertTask");
            AddItem(InsertTask);
        }
    }
}
