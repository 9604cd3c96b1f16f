/*
 * Builds each recent-folder row from the "DataCell" template: the folder name goes in the main
 * text field, the display path in the field tagged 3, and the icon in the image view. Editing of
 * rows is turned off. The casts expect every item to be a RecentFolderDataItem and the template to
 * have a text field with tag 3.
 */
using AppKit;
using CoreGraphics;
using Foundation;

namespace Velvario.ProjectMac.CustomViews.BackStage.SaveAs
{
    public class RecentFolderDelegate : NSOutlineViewDelegate
    {
        public override bool ShouldEditTableColumn(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
        {
            return false;
        }

        public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
        {
            NSTableCellView view = (NSTableCellView)outlineView.MakeView("DataCell", this);
            view.TextField.StringValue = (item as RecentFolderDataItem).FolderName;
            ((NSTextField)view.ViewWithTag(3)).StringValue = (item as RecentFolderDataItem).DisplayedFolderPath;
            view.ImageView.Image = (item as RecentFolderDataItem).Image;

            return view;
        }
    }
}
