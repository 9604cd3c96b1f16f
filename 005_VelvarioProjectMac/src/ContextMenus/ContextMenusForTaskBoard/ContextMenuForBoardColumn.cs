/*
 * Builds the task board column context menu. All four items get localized titles and 20x20 bundle
 * icons, but only Rename is always added. Delete, Move Left and Move Right are added only when the
 * task board active at construction says they apply. Handlers re-read Global.app.activeView at
 * click time and cast it to STaskBoard before renaming, deleting or moving the column.
 */
using AppKit;
using CoreGraphics;
using Velvario.HPV_Solo.src.Screens.Task_Board;
using ValdeTra.Mpp;
using AlveTra;

namespace Velvario.ProjectMac.ContextMenus.ContextMenusForTaskBoard
{
    public class ContextMenuForBoardColumn : NSMenu
    {
        public NSMenuItem RenameColumnMenuItem { get; set; }
        public NSMenuItem DeleteColumnMenuItem { get; set; }
        public NSMenuItem MoveColumnLeftMenuItem { get; set; }
        public NSMenuItem MoveColumnRightMenuItem { get; set; }

        public ContextMenuForBoardColumn()
        {
            RenameColumnMenuItem = new NSMenuItem();
            DeleteColumnMenuItem = new NSMenuItem();
            MoveColumnLeftMenuItem = new NSMenuItem();
            MoveColumnRightMenuItem = new NSMenuItem();

            RenameColumnMenuItem.Title = AppDelegate.lang.HPVDictionary["kAgileTaskBoardContextMenuRename"].ToString().RemoveAmp();
            DeleteColumnMenuItem.Title = AppDelegate.lang.HPVDictionary["kAgileTaskBoardContextMenuDelete"].ToString().RemoveAmp();
            MoveColumnLeftMenuItem.Title = AppDelegate.lang.HPVDictionary["kAgileTaskBoardContextMenuMoveLeft"].ToString().RemoveAmp();
            MoveColumnRightMenuItem.Title = AppDelegate.lang.HPVDictionary["kAgileTaskBoardContextMenuMoveRight"].ToString().RemoveAmp();

            RenameColumnMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/TimelineViewCopyFullSize.png").CGImage, new CGSize(20, 20));
            DeleteColumnMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Delete.png").CGImage, new CGSize(20, 20));
            MoveColumnLeftMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Undo.png").CGImage, new CGSize(20, 20));
            MoveColumnRightMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Redo.png").CGImage, new CGSize(20, 20));

            AddItem(RenameColumnMenuItem);

            // This is a direct cast, so building this menu while the active view is not an
            // STaskBoard throws InvalidCastException.
            STaskBoard tasBoard = (STaskBoard)Global.app.activeView;
            // These checks run once, here, so the item set reflects the board's state when the
            // menu was built. For example, a board whose MoveLeftMenuItemEnabled returns false
            // omits Move Left entirely rather than showing it disabled.
            if (tasBoard.DeleteColumnMenuItemEnabled())
            {
                AddItem(DeleteColumnMenuItem);
            }
            if (tasBoard.MoveLeftMenuItemEnabled())
            {
                AddItem(MoveColumnLeftMenuItem);
            }
            if (tasBoard.MoveRightMenuItemEnabled())
            {
                AddItem(MoveColumnRightMenuItem);
            }

            // Handlers are attached even to items that were not added; those items simply never
            // appear in this menu.
            RenameColumnMenuItem.Activated += (sender, e) =>
            {
                ((STaskBoard)Global.app.activeView).RenameBoardColumn();
            };

            DeleteColumnMenuItem.Activated += (sender, e) =>
            {
                ((STaskBoard)Global.app.activeView).DeleteBoardColumn();
            };

            MoveColumnLeftMenuItem.Activated += (sender, e) =>
            {
                ((STaskBoard)Global.app.activeView).MoveLeftBoardColumn();
            };

            MoveColumnRightMenuItem.Activated += (sender, e) =>
            {
                ((STaskBoard)Global.app.activeView).MoveRightBoardColumn();
            };
        }
    }
}
