/*
 * Backs a flat, single-level outline view listing recent folders. Each RecentFolderDataItem holds
 * a folder's name, its path, an icon and a second copy of the path prepared for display.
 * RecentFolderDataSource serves those items from its Items list as top-level rows. It returns each
 * item itself as the row value, so a delegate can read the fields straight from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Velvario.ProjectMac.CustomViews.BackStage.SaveAs
{
    public class RecentFolderDataItem : NSObject
    {
        public string FolderName;
        public string FolderPath;
        public string DisplayedFolderPath;
        public NSImage Image;
        public bool IsFromCloud;

        public RecentFolderDataItem(string title, string folderPath, NSImage image, bool isFromCloud)
        {
            FolderName = title;
            FolderPath = folderPath;
            DisplayedFolderPath = folderPath;
            Image = image;
            IsFromCloud = isFromCloud;

            if (!isFromCloud)
                DisplayedFolderPath = DisplayedFolderPath.Replace("file://", string.Empty);
        }
    }

    public class RecentFolderDataSource : NSOutlineViewDataSource
    {
        /// <summary>
        /// Rows appear in list order. Filling or reordering this list changes what the outline view
        /// shows on its next reload.
        /// </summary>
        public List<RecentFolderDataItem> Items = new List<RecentFolderDataItem>();

        public RecentFolderDataSource() : base()
        {

        }

        public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
        {
            // A null item means the invisible root, so the whole list becomes top-level rows.
            // Every other row reports zero children.
            if (item == null)
            {
                return Items.Count;
            }

            return 0;
        }

        public override bool ItemExpandable(NSOutlineView outlineView, NSObject item)
        {
            return false;
        }

        public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
        {
            // The parent item is ignored because only root rows exist. childIndex must lie within
            // Items, or ElementAt throws.
            return Items.ElementAt((int)childIndex);
        }

        public override NSObject GetObjectValue(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
        {
            return item;
        }
    }
}
