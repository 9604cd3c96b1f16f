/*
 * Builds the network diagram's task context menu with Information and Notes entries, each with a
 * localized title and a 20x20 bundle icon. Clicks call TaskInformation or TaskNotes on the view
 * active at click time. This menu holds no document and runs no edit checks.
 */
using AppKit;
using CoreGraphics;
using ValdeTra.Mpp;
using AlveTra;

namespace Velvario.ProjectMac.ContextMenus.ContextMenusForNetworkDiagram
{
    public class ContextMenuForTask : NSMenu
    {
        public NSMenuItem InformationMenuItem { get; set; }
        public NSMenuItem NotesMenuItem { get; set; }

        public ContextMenuForTask()
        {
            InformationMenuItem = new NSMenuItem();
            NotesMenuItem = new NSMenuItem();

            InformationMenuItem.Title = AppDelegate.lang.HPVDictionary["kProject_TaskInfo"].ToString().RemoveAmp();
            NotesMenuItem.Title = AppDelegate.lang.HPVDictionary["kProject_TaskNotes"].ToString().RemoveAmp();

            InformationMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/TaskInformation.png").CGImage, new CGSize(20, 20));
            NotesMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/TaskNotes.png").CGImage, new CGSize(20, 20));

            AddItem(InformationMenuItem);
            AddItem(NotesMenuItem);

            // The view is looked up when the item is clicked, not when the menu is built, so the
            // menu follows whichever view is active then.
            InformationMenuItem.Activated += (sender, e) =>
            {
                Global.app.activeView.TaskInformation();
            };

            NotesMenuItem.Activated += (sender, e) =>
            {
                Global.app.activeView.TaskNotes();
            };
        }
    }
}
