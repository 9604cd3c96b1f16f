/*
 * Drives the projects explorer table through three parts. A data source holds the list of cloud
 * files and folders, a menu delegate hides context-menu entries by clicked item and storage type,
 * and a table delegate builds the name and date-modified cells. The other two parts read the data
 * source's list through GetFilesAndFolders. Sorting records the choice in user defaults, reorders
 * the list through CloudUtils and then restores the selected item. The table delegate reports
 * selection changes to the ProjectsExplorerControlController by row index.
 */
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Foundation;
using Velvario.ProjectMac.ContextMenus.ContextMenusForProjectsExplorer;
using PrinoZa;
using AlveTra;

namespace Velvario.ProjectMac.CustomViews.ProjectsExplorer
{
    class ProjectsExplorerDataSource : NSTableViewDataSource
    {
        /// <summary>
        /// Holds the caller's list itself, not a copy, and is passed to ApplySort by ref, so after
        /// a sort this field holds whatever list ApplySort leaves in it.
        /// </summary>
        private List<CloudItem> FilesAndFolders;

        internal ProjectsExplorerDataSource(List<CloudItem> filesAndFolders)
        {
            UpdateContents(filesAndFolders);
        }

        #region SortLogic

        public void Sort(string key, bool ascending)
        {
            CloudUtils.SortingLogic sortLogic = CloudUtils.GetSortingLogicFromKeyAndDirection(key, ascending);

            // The chosen logic is saved as its integer value in text form under
            // ProjectExplorerSortingLogic before the list is sorted.
            Foundation.NSUserDefaults.StandardUserDefaults.SetString(((int) sortLogic).ToString(), "ProjectExplorerSortingLogic");
            
            CloudUtils.ApplySort(ref FilesAndFolders, sortLogic);
        }

        /// <summary>
        /// Maps a sorting logic back to a table sort descriptor keyed on Name or lastEditedDate;
        /// any value outside the four cases returns null.
        /// </summary>
        public NSSortDescriptor GetSortDescriptorFromSortingLogic(CloudUtils.SortingLogic sortingLogic)
        {
            NSSortDescriptor sortDescriptor = null;

            switch (sortingLogic)
            {
                case CloudUtils.SortingLogic.NameAsc:
                    sortDescriptor = new NSSortDescriptor("Name", true);
                    break;
                case CloudUtils.SortingLogic.DateAsc:
                    sortDescriptor = new NSSortDescriptor("lastEditedDate", false);
                    break;
                case CloudUtils.SortingLogic.NameDesc:
                    sortDescriptor = new NSSortDescriptor("Name", false);
                    break;
                case CloudUtils.SortingLogic.DateDesc:
                    sortDescriptor = new NSSortDescriptor("lastEditedDate", true);
                    break;
                default:
                    break;
            }

            return sortDescriptor;           
        }

        public override void SortDescriptorsChanged(NSTableView tableView, NSSortDescriptor[] oldDescriptors)
        {
            // The selected item is captured before sorting, because afterwards the same row index
            // points at a different item.
            var cloudItem = tableView.SelectedRow >= 0 ? FilesAndFolders[(int) tableView.SelectedRow] : null;
            
            NSSortDescriptor[] newDescriptors = tableView.SortDescriptors;
            // Only the first, primary descriptor drives the sort.
            Sort(newDescriptors[0].Key, newDescriptors[0].Ascending);
            tableView.ReloadData();

            if (cloudItem == null) 
                return;
            
            // Finds the captured item's new position by == comparison and selects that row alone;
            // if the item is not found, no row is selected here.
            var i = 0;
            var found = false;
            foreach (var item in FilesAndFolders)
            {
                if (item == cloudItem)
                {
                    found = true;
                    break;
                }

                i++;
            }

            if (found)
                tableView.SelectRow(i, false);
        }

        #endregion

        public override nint GetRowCount(NSTableView tableView)
        {
            return FilesAndFolders.Count;
        }

        internal void UpdateContents(List<CloudItem> filesAndFolders)
        {
            FilesAndFolders = filesAndFolders;
        }

        internal List<CloudItem> GetFilesAndFolders()
        {
            return FilesAndFolders;
        }

    }

    /// <summary>
    /// Sets the visibility of the first four context-menu items each time the menu opens, based on
    /// the clicked item, storage type, save mode and HPPMode. The later rules only hide items: for
    /// a Dropbox file outside save mode with HPPMode on, item 0 shows, the Dropbox rule hides items
    /// 1 and 2, and item 3 is left as it was.
    /// </summary>
    public class ProjectsExplorerMenuDelegate : NSMenuDelegate
    {
        private readonly ContextMenuForProjectsExplorer _menu;
        private readonly CloudUtils.CloudStorage _cloudType;
        private readonly bool _saveMode;

        internal NSTableView Table;
        public ProjectsExplorerMenuDelegate(NSMenu menu, NSTableView table, CloudUtils.CloudStorage cloudType, bool saveMode = false)
        {
            // The menu must be a ContextMenuForProjectsExplorer; any other menu type makes this
            // cast throw.
            _menu = (ContextMenuForProjectsExplorer) menu;
            Table = table;
            _cloudType = cloudType;
            _saveMode = saveMode;
        }

        public override void MenuWillOpen(NSMenu menu)
        {
            // Any exception while configuring, including one from an out-of-range clicked row, is
            // swallowed, and items already set keep their new state.
            try
            {
                var cloudItems = ((ProjectsExplorerDataSource) Table.DataSource).GetFilesAndFolders();

                if (Table.ClickedRow >= cloudItems.Count || Table.ClickedRow < 0)
                {
                    menu.CancelTracking();
                }

                var cloudItem = cloudItems[(int) Table.ClickedRow];

                // Item 0 is hidden only in save mode for non-folders; items 1 and 2 are shown for
                // files and hidden for folders.
                _menu.ItemAt(0).Hidden = _saveMode && cloudItem.isFolder == false;
                _menu.ItemAt(1).Hidden = _menu.ItemAt(2).Hidden = cloudItem.isFolder;
                if (_cloudType == CloudUtils.CloudStorage.Drive365 || _cloudType == CloudUtils.CloudStorage.SharePoint || cloudItem.isDivisionFolder)
                {
                    _menu.ItemAt(3).Hidden = true;
                }
                else if (_cloudType == CloudUtils.CloudStorage.Dropbox)
                {
                    _menu.ItemAt(1).Hidden = _menu.ItemAt(2).Hidden = true;
                }

                if (Global.HPPMode == false)
                {
                    _menu.ItemAt(2).Hidden = true;
                    _menu.ItemAt(3).Hidden = true;
                }
            }
            catch (Exception ex)
            {
                //ignored
            }
        }

        public override void MenuWillHighlightItem(NSMenu menu, NSMenuItem item)
        {
        }
    }

    /// <summary>
    /// Builds cells for the name and date-modified columns from the data source's list and forwards
    /// selection changes to the controller; the constructor requires pecController to be a
    /// ProjectsExplorerControlController, because it reads its CloudConsumer straight away.
    /// </summary>
    class ProjectsExplorerTableDelegate : NSTableViewDelegate
    {
        private readonly ProjectsExplorerDataSource DataSource;
        private readonly NSImage MppImage = MacUtils.loadImageFromBundle("Images/FilePicker/projectonline.png");
        private readonly NSImage FolderImage = NSImage.ImageNamed(NSImageName.Folder);

        internal ProjectsExplorerControlController PecController;
        private NSTableView _table;

        public CloudStorageConsumer _cloudConsumer;

        internal ProjectsExplorerTableDelegate(ProjectsExplorerDataSource datasource, NSTableView table, NSViewController pecController)
        {
            DataSource = datasource;
            PecController = pecController as ProjectsExplorerControlController;
            _table = table;
            _cloudConsumer = PecController.CloudConsumer;
        }

        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {

            // Cells are reused by column title; a new cell is built only when none can be reused,
            // with an icon and wide text in the name column or gray text in other columns.
            NSTableCellView view = (NSTableCellView)tableView.MakeView(tableColumn.Title, this);
            // The row counts as a folder when the data source or the item is null.
            var isFolder = DataSource?.GetFilesAndFolders()[(int) row]?.isFolder ?? true;

            if (view == null)
            {
                view = new NSTableCellView();

                if (tableColumn.Identifier == "NameColumnID")
                {
                    view.ImageView = new NSImageView(new CGRect(30f, 0f, 16f, 16f));
                    view.AddSubview(view.ImageView);
                    view.TextField = new NSTextField(new CGRect(50f, 0f, 500f, 16f));
                }
                else
                {
                    view.TextField = new NSTextField(new CGRect(4f, 00f, 179f, 16f));
                    view.TextField.TextColor = NSColor.SystemGray;
                }

                view.TextField.AutoresizingMask = NSViewResizingMask.WidthSizable;
                view.AddSubview(view.TextField);
                view.Identifier = tableColumn.Title;

                view.TextField.BackgroundColor = NSColor.Clear;
                view.TextField.Bordered = false;

                view.TextField.Selectable = false;
                view.TextField.Editable = false;
            }

            // Tag is set on every call, because a reused cell still carries the row it showed
            // before.
            view.TextField.Tag = row;

            switch (tableColumn.Identifier)
            {
                case "NameColumnID":
                    view.ImageView.Image = isFolder ? FolderImage : MppImage;
                    view.TextField.StringValue = DataSource.GetFilesAndFolders()[(int)row].Name;
                    break;

                case "DateModifiedColumnID":

                    var dateTime = DataSource.GetFilesAndFolders()[(int) row].lastEditedDate;

                    // A MinValue date is shown as an empty string instead of being formatted.
                    if (dateTime == DateTime.MinValue)
                    {
                        view.TextField.StringValue = "";
                    }
                    else
                    {
                        // Box dates are shown unchanged, while others go through ToLocalTime; "g"
                        // gives the current culture's short date followed by its short time.
                        DateTime localDate = _cloudConsumer is BoxConsumer ? dateTime : dateTime.ToLocalTime();
                        view.TextField.StringValue = localDate.ToString("g", System.Globalization.CultureInfo.CurrentCulture);
                    }

                    break;

                default:
                    break;
            }
            return view;
        }

        #region Events
        [Export("selectionChanged")]
        public override void SelectionDidChange(NSNotification notification)
        {
            // SelectedRow is -1 when nothing is selected, and that value is forwarded unchanged.
            PecController.SelectItemByIndex((int)_table.SelectedRow);
        }

        #endregion

    }

}
