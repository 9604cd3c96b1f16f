/*
 * Builds the sprint column context menu with a single Manage Sprints item. Clicking it runs the
 * document's subproject and protection checks and, only when both return false, opens a new
 * ManageSprintsDialog for that document.
 */
using AppKit;
using CoreGraphics;
using ValdeTra.Mpp;
using Velvario.ProjectMac.Dialogs;

namespace Velvario.ProjectMac.ContextMenus.ContextMenusForTaskBoard
{
    public class ContextMenuForSprintColumn : NSMenu
    {
        public NSMenuItem ManageSprintsMenuItem { get; set; }

        public ContextMenuForSprintColumn(MyDocument document)
        {
            ManageSprintsMenuItem = new NSMenuItem();
            ManageSprintsMenuItem.Title = AppDelegate.lang.HPVDictionary["kAgileManageSprints"].ToString().RemoveAmp();
            ManageSprintsMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Agile/manage.png").CGImage, new CGSize(20, 20));
            AddItem(ManageSprintsMenuItem);

            // This handler captures the constructor's document parameter, so the dialog targets
            // the document the menu was built for.
            ManageSprintsMenuItem.Activated += (sender, e) =>
            {
                if (document.ShowCannotEditSubprojectTask())
                {
                    return;
                }
                if (document.ShowProjectIsProtectedWarning())
                {
                    return;
                }

                ManageSprintsDialog dialog = new ManageSprintsDialog(document);
                dialog.showDialog();
            };
        }
    }
}
