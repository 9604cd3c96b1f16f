/*
 * Supplies an NSTableView with its row count from the public Columns list and can reorder that
 * list in place, using ColumnTitle's own comparison.
 */
using System;
using System.Collections.Generic;
using AppKit;
using ValdeTra.Mpp;

namespace Velvario.ProjectMac.Dialogs.Dashboard
{
    /// <summary>
    /// This class controls the data content of the table view
    /// </summary>
    public class ColumnsTableDataSource : NSTableViewDataSource
    {
        public List<ColumnTitle> Columns = new List<ColumnTitle>();

        //constructor
        public ColumnsTableDataSource()
        {
        }

        //overrides NSTableViewDataSource
        public override nint GetRowCount(NSTableView tableView)
        {
            return Columns.Count;
        }

        /// <summary>
        /// Sorts Columns in place. Descending multiplies each comparison result by -1, so the order
        /// is exactly reversed. List.Sort is not stable, so equal titles may swap places.
        /// </summary>
        public void Sort(bool ascending = true)
        {
            if (ascending)
            {
                Columns.Sort((x, y) => {
                    return x.CompareTo(y);
                });
            }
            else
            {
                Columns.Sort((x, y) => {
                    return -1 * x.CompareTo(y);
                });
            }
        }
    }
}
