/*
 * Walks up the superview chain from a cell to the CustomTableRowView that holds it, and returns
 * null if there is none.
 */
using AppKit;

namespace Velvario.ProjectMac
{
    public static class TableViewExtensions
    {
        public static NSTableRowView GetRowView(this NSTableCellView cellView)
        {
            var view = cellView.Superview;
            while (view != null && !(view is CustomTableRowView))
            {
                view = view.Superview;
            }
            return view as NSTableRowView;
        }
    }
}
