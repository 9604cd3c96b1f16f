/*
 * Builds the task board's per-task context menu with Delete, Information, Assign and Mark 100%
 * Complete items, each with a localized title and a 20x20 bundle icon. Delete and Mark Complete
 * first run the document's subproject and protection checks, then call the STaskBoard active at
 * click time. Information and Assign run no such checks.
 */
using AppKit;
using CoreGraphics;
using ValdeTra.Mpp;
using Velvario.HPV_Solo.src.Screens.Task_Board;
using AlveTra;

namespace Velvario.ProjectMac.ContextMenus.ContextMenusForTaskBoard
{
    public class ContextMenuForTask : NSMenu
    {
        public NSMenuItem DeleteTaskMenuItem { get; set; }
        public NSMenuItem TaskInformationMenuItem { get; set; }
        public NSMenuItem AssignResourcesMenuItem { get; set; }
        public NSMenuItem MarkCompleteMenuItem { get; set; }

        /// <summary>
        /// Kept for the handlers: the edit checks and the assign-members dialog go through this
        /// document.
        /// </summary>
        MyDocument _document;

        public ContextMenuForTask(MyDocument document)
        {
            _document = document;
            DeleteTaskMenuItem = new NSMenuItem();
            TaskInformationMenuItem = new NSMenuItem();
            AssignResourcesMenuItem = new NSMenuItem();
            MarkCompleteMenuItem = new NSMenuItem();

            DeleteTaskMenuItem.Title = AppDelegate.lang.HPVDictionary["kAgileTaskBoardContextMenuDeleteTask"].ToString().RemoveAmp();
            TaskInformationMenuItem.Title = AppDelegate.lang.HPVDictionary["kAgileTaskBoardContextMenuInformation"].ToString().RemoveAmp();
            AssignResourcesMenuItem.Title = AppDelegate.lang.HPVDictionary["kAssign"].ToString().RemoveAmp();
            MarkCompleteMenuItem.Title = AppDelegate.lang.HPVDictionary["kAgileTaskBoardContextMenuMark100Complete"].ToString().RemoveAmp();

            TaskInformationMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/TaskInformation.png").CGImage, new CGSize(20, 20));
            DeleteTaskMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Delete.png").CGImage, new CGSize(20, 20));
            MarkCompleteMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/ReportsIndicators/tasktype/taskType_1.bmp").CGImage, new CGSize(20, 20));
            AssignResourcesMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Assign.png").CGImage, new CGSize(20, 20));

            AddItem(DeleteTaskMenuItem);
            AddItem(TaskInformationMenuItem);
            AddItem(AssignResourcesMenuItem);
            AddItem(MarkCompleteMenuItem);


            // ShowCannotEditSubprojectTask is checked before ShowProjectIsProtectedWarning. If the
            // first returns true, the second is never reached, so at most one warning path runs
            // per click.
            DeleteTaskMenuItem.Activated += (sender, e) =>
            {
                if (_document.ShowCannotEditSubprojectTask())
                {
                    return;
                }
                if (_document.ShowProjectIsProtectedWarning())
                {
                    return;
                }

                ((STaskBoard)Global.app.activeView).DeleteTaskMenuItem();
            };

            // Calls TaskInformation on the active view without casting, unlike the edit handlers.
            TaskInformationMenuItem.Activated += (sender, e) =>
            {
                Global.app.activeView.TaskInformation();
            };

            // Assigning members needs an active view. With none, the click does nothing; with one,
            // the document opens its dialog.
            AssignResourcesMenuItem.Activated += (sender, e) =>
            {
                if (Global.app.activeView != null)
                {
                    _document.ShowAssignMembersDialog();
                }
            };

            // Same two guards as Delete, in the same order, before the active board marks the task
            // complete.
            MarkCompleteMenuItem.Activated += (sender, e) =>
            {
                if (_document.ShowCannotEditSubprojectTask())
                {
                    return;
                }
                if (_document.ShowProjectIsProtectedWarning())
                {
                    return;
                }

                ((STaskBoard)Global.app.activeView).MarkTaskCompleted();
            };
        }
    }
}
