/*
 * Feeds the export dialog's table of tasks. The data source reports how many tasks its events list
 * holds. The delegate builds an EventCellView for each row from the task at that index and the
 * reminder it was given. The dialog controller fills events and hands the same data source to the
 * delegate, so both read one list.
 */
using System;
using System.Collections.Generic;
using Foundation;
using AppKit;
using CoreGraphics;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac.Dialogs.ExportToMyCalendar
{
    public class EventsTableDataSource : NSTableViewDataSource
    {
        public List<Task> events = new List<Task>();

        public EventsTableDataSource()
        {

        }

        // MARK: - NSTableViewDataSource
        public override nint GetRowCount(NSTableView tableView)
        {
            return events.Count;
        }
    }

    public class EventsTableDelegate : NSTableViewDelegate
    {
        private const string CellIdentifier = "TableCell";
        private TimeSpan reminder;
        private EventsTableDataSource DataSource;
        public EventsTableDelegate(EventsTableDataSource datasource, TimeSpan _reminder)
        {
            DataSource = datasource;
            reminder = _reminder;
        }
        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            NSView cell = tableView.MakeView(CellIdentifier, this);
            // The row number indexes events directly, so the list must keep its length while the
            // table shows it, or this throws.
            var task = DataSource.events[(int) row];
            if (cell == null)
            {
                cell = new NSView();
            }

            // Each call returns a newly built 399 by 90 row filled by Init.
            var eventCellView = new EventCellView(new CGRect(0, 0, 399, 90));
            eventCellView.Init(task, reminder);
            return eventCellView;
        }
    }
}
