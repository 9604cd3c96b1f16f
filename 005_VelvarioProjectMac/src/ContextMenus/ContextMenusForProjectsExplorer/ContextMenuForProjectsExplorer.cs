/*
 * Builds the Projects Explorer context menu with Open, Share, Delete and Rename entries. The menu
 * stores no row or controller. Each click walks from the clicked NSMenuItem to its menu's
 * delegate, the table behind that delegate, the table's delegate, and that delegate's
 * ProjectsExplorerControlController. It then fetches the CloudItem at the table's clicked row and
 * hands it to the matching controller method.
 */
using System;
using AppKit;
using CoreGraphics;
using ValdeTra.Mpp;
using Velvario.ProjectMac.CustomViews.ProjectsExplorer;
using PrinoZa;

namespace Velvario.ProjectMac.ContextMenus.ContextMenusForProjectsExplorer
{
    public class ContextMenuForProjectsExplorer : NSMenu
    {
        public NSMenuItem OpenMenuItem { get; set; }
        public NSMenuItem ShareMenuItem { get; set; }
        public NSMenuItem DeleteMenuItem { get; set; }
        public NSMenuItem RenameMenuItem { get; set; }

        public ContextMenuForProjectsExplorer()
        {
            OpenMenuItem = new NSMenuItem();
            ShareMenuItem = new NSMenuItem();
            DeleteMenuItem = new NSMenuItem();
            RenameMenuItem = new NSMenuItem();

            OpenMenuItem.Title = AppDelegate.lang.HPVDictionary["kFile_Open"].ToString().RemoveAmp();
            ShareMenuItem.Title = AppDelegate.lang.HPVDictionary["kFile_Share"].ToString().RemoveAmp();
            DeleteMenuItem.Title = AppDelegate.lang.HPVDictionary["kAgileTaskBoardContextMenuDelete"].ToString().RemoveAmp();
            RenameMenuItem.Title = AppDelegate.lang.HPVDictionary["kAgileTaskBoardContextMenuRename"].ToString().RemoveAmp();

            AddItem(OpenMenuItem);
            AddItem(ShareMenuItem);
            AddItem(DeleteMenuItem);
            AddItem(RenameMenuItem);

            OpenMenuItem.Activated += (sender, e) =>
            {
                // Any exception from the lookup chain or from the controller call is caught and
                // discarded here, so a failed Open shows nothing to the user. The other three
                // handlers follow the same pattern.
                try
                {
                    getPECController(sender).PerformDefaultActionOnCloudItem(getClickedRow(sender));
                }
                catch (Exception)
                { 
                }
            };
            ShareMenuItem.Activated += (sender, e) =>
            {
                try
                {
                    getPECController(sender).ShareToolStripMenuItem_Click(getClickedRow(sender));
                }
                catch (Exception)
                { 
                }
            };
            DeleteMenuItem.Activated += (sender, e) =>
            {
                try
                {
                    getPECController(sender).DeleteToolStripMenuItem_Click(getClickedRow(sender));
                }
                catch (Exception)
                { 
                }
            };
            RenameMenuItem.Activated += (sender, e) =>
            {
                try
                {
                    getPECController(sender).RenameToolStripMenuItem_Click(getClickedRow(sender));
                }
                catch (Exception)
                { 
                }
            };
        }

        /// <summary>
        /// Uses the table's ClickedRow, the row that was right-clicked (AppKit gives -1 when no row
        /// was), as an index into the data source's current files-and-folders list. The row is read
        /// at click time, so it matches the current listing.
        /// </summary>
        CloudItem getClickedRow(object sender)
        {
            var table = getTable(sender);
            return ((ProjectsExplorerDataSource)table.DataSource).GetFilesAndFolders()[(int)table.ClickedRow];
        }

        NSTableView getTable(object sender)
        {
            // Requires the menu's delegate to be a ProjectsExplorerMenuDelegate; any other
            // delegate makes this cast throw.
            return ((ProjectsExplorerMenuDelegate)((NSMenuItem)sender).Menu.Delegate).Table;
        }

        ProjectsExplorerTableDelegate getTableDelegate(object sender)
        {
            return (ProjectsExplorerTableDelegate)getTable(sender).Delegate;
        }

        /// <summary>
        /// Reached through the table delegate, so the table's Delegate must be a
        /// ProjectsExplorerTableDelegate.
        /// </summary>
        ProjectsExplorerControlController getPECController(object sender)
        {
            return getTableDelegate(sender).PecController;
        }
    }
}
