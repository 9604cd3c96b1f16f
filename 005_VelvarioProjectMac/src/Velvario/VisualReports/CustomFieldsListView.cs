/*
 * A table listing the display names of the controller's fields, which can be reordered by drag and
 * drop or by a context menu with Move Up, Move Down and Delete. Initialize stores the file and
 * controller, builds the names through SetListView(true), forwards the data source's drag-end
 * callback to OnUpdateFiledsOrder and builds the menu. The nested data source and delegate hold
 * the same List<string>, so a reorder made through the data source changes what the delegate
 * draws. Changes are reported out through OnUpdateFiledsOrder after drags and moves, and through
 * OnDeleteListItem with the removed display name.
 */
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Foundation;
using ValdeTra.Mpp;
using ValdeTra.src.support.VisualReports.FieldsPanelLists;
using Velvario.ProjectMac.ReportDesigner;
using Velvario.ProjectMac;
using CylaNex.SharedModels.Models.ReportDefinition.Fields;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;
using ObjCRuntime;

namespace Velvario.VisualReports
{
	[Register("CustomFieldsListView")]
	public class CustomFieldsListView : NSTableView
	{
		NSMenu _contextMenu;

		public Action OnUpdateFiledsOrder;
		public Action<string> OnDeleteListItem;

		MPPFile _mfile;
		CustomFieldsListViewDataSource _listDataSource;
		CustomFieldsListViewDelegate _listDelegate;

		ProjectMac.CustomFieldsPanelController _controller;
		/// <summary>
		/// Together with the 160-point cap, up to eight 20-point rows fit before the list must
		/// scroll.
		/// </summary>
		int _rowHeight = 20;
		int _listViewMaxHeight = 160;

		public class CustomFieldsListViewDataSource : NSTableViewDataSource
		{
			public Action OnUpdateFiledsOrder;

			/// <summary>
			/// The same list object the delegate holds, so edits here show in both.
			/// </summary>
			List<string> _dataSource;
			public List<string> DataSource
			{
				get{
					return _dataSource;
				}
				set{
					_dataSource = value;
				}
			}

			public CustomFieldsListViewDataSource(List<string> dataSource)
			{
				_dataSource = dataSource;
			}

			public override nint GetRowCount(NSTableView tableView)
			{
				return _dataSource.Count;
			}

			public override NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				return new NSString(_dataSource[(int)row].ToString());
			}

			public override NSDragOperation ValidateDrop(NSTableView tableView, INSDraggingInfo info, nint row, NSTableViewDropOperation dropOperation)
			{
				// Every drop is retargeted to fall between rows rather than onto one, and is
				// always proposed as a move.
				tableView.SetDropRowDropOperation(row, NSTableViewDropOperation.Above);
				return NSDragOperation.Move;
			}

			public override bool AcceptDrop(NSTableView tableView, INSDraggingInfo info, nint row, NSTableViewDropOperation dropOperation)
			{
				// Only drags that carry the type written by WriteRows are accepted; any other drop
				// returns false.
				var data = info.DraggingPasteboard.GetDataForType("VisualReportsListDragging");
				if (data != null)
				{
					var indexes = NSKeyedUnarchiver.UnarchiveObject(data) as NSIndexSet;
					if (indexes != null)
					{
						nint to = row;
						var moveUp = (nint)indexes.FirstIndex < to;
						// A drop row after the dragged row is lowered by one to allow for the
						// removed row. E.g. with A B C D E, dropping B above row 4 inserts at 3,
						// giving A C D B E.
						if (moveUp && (to > 0))
						{
							to -= 1;
						}

						// Save all items being drag to the "to" place
						var count = (int)indexes.Count;
						// NSIndexSet yields indexes in ascending order, so the dragged items keep
						// their relative order when reinserted.
						List<string> temp = new List<string>();
						var indexNumbers = indexes.ToArray();
						for (int i = 0; i < count; i++)
						{
							var item = _dataSource[(int)indexNumbers[i]];
							temp.Add(item);
						}

						// Delete all items being drag
						for (var i = count - 1; i >= 0; i--)
						{
							// Removing from the highest index down keeps the lower indexes valid.
							// With A B C D E and indexes {1,3}, D goes first and then B, leaving A
							// C E.
							_dataSource.RemoveAt((int)indexNumbers[i]);
						}

						// Insert all items being drap to "to" place
						foreach (var aObj in temp)
						{
							// Once the target passes the end of the shortened list, the item is
							// appended.
							if (to < _dataSource.Count)
							{
								_dataSource.Insert((int)to, aObj);
							}
							else
							{
								_dataSource.Add(aObj);
							}

							// Update our selection information
							if (to <= row)
							{
								row += 1;
							}
							to += 1;
						}

						// The delegate holds the same list, so the reload draws the new order.
						tableView.ReloadData();
						return true;
					}
				}

				return false;
			}

			public override bool WriteRows(NSTableView tableView, NSIndexSet rowIndexes, NSPasteboard pboard)
			{
				// Sets up the pasteboard and writes data to be dragged
				var data = NSKeyedArchiver.GetArchivedData(rowIndexes);
				var types = new string[] { "VisualReportsListDragging" };
				pboard.DeclareTypes(types, this);
				pboard.SetDataForType(data, "VisualReportsListDragging");

				return true;
			}

			public override void DraggingSessionEnded(NSTableView tableView, NSDraggingSession draggingSession, CGPoint endedAtScreenPoint, NSDragOperation operation)
			{
				// Runs whenever a drag session ends, whether or not a drop was accepted.
				if (OnUpdateFiledsOrder != null)
				{
					OnUpdateFiledsOrder();
				}
			}
		}

		public class CustomFieldsListViewDelegate : NSTableViewDelegate
		{
			// Events
			public Action<int> ClickOnCell;

			List<string> _dataSource;
			public List<string> DataSource
			{
				get
				{
					return _dataSource;
				}
				set
				{
					_dataSource = value;
				}
			}

			public CustomFieldsListViewDelegate(List<string> dataSource)
			{
				_dataSource = dataSource;
			}

			public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				// A new read-only text field is built for each row request; no views are reused.
				var ret = new NSTextField
				{
					StringValue = _dataSource[(int)row],
					BackgroundColor = NSColor.Clear,
					Bordered = false,
					Editable = false,
					Selectable = true,
				};

				return ret;
			}
		}


		[Export("initWithCoder:")]
		public CustomFieldsListView(NSCoder coder) : base(coder)
		{

		}

		public CustomFieldsListView(NativeHandle handle) : base(handle)
 		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			// For receiving drop
			RegisterForDraggedTypes(new string[] { "VisualReportsListDragging" });

			// Enables dragging images from our app and allows dragging out of the app as well
			SetDraggingSourceOperationMask(NSDragOperation.Move, true);
		}

		public void Initialize(MPPFile file, ProjectMac.CustomFieldsPanelController controller)
		{
			_mfile = file;
			_controller = controller;

			// This call creates _listDataSource, which the next statement subscribes to, so the
			// order of these two steps matters.
			SetListView(true);

			_listDataSource.OnUpdateFiledsOrder += (() =>
			{
				if (OnUpdateFiledsOrder != null)
				{
                    OnUpdateFiledsOrder();
				}
			});

			// Initialize for Context Menu
			InitializeContextMenu();
		}

		public void SetListView(bool initialization = false)
		{
			List<string> fielsNames = new List<string>();

			// With no fields, the table is hidden and the names, height and data source are left
			// as they were.
			if (_controller.Fields == null || _controller.Fields.Count == 0)
			{
				Hidden = true;
				return;
			}
			Hidden = false;

			if (_controller.ClassType == FieldTypes.Task)
			{
				foreach (var aField in _controller.Fields)
				{
					// Each field is tried on its own: one whose title lookup throws is skipped
					// silently, so the names can be fewer than the fields.
					try
					{
						// In the Time category only valid timephased fields get titles; other
						// fields are dropped.
						if (_controller.FieldsPanelModel.Category == FieldCategory.Time)
						{
							if (TaskChartElementFieldsLists.IsVaildTaskTimeField(aField))
							{
								fielsNames.Add(_mfile.Lang.GetTaskTimephasedFieldTitle((TaskTimephasedFields)aField));
							}
						}
						else
						{
							if (ColumnTitles.TASK_COLUMNS_KEYS[aField] != null)
							{
								fielsNames.Add(_mfile.Lang.ValueForKey(ColumnTitles.TASK_COLUMNS_KEYS[aField]));
							}
						}
					}
					catch
					{}
				}
			}
			else if (_controller.ClassType == FieldTypes.Resource)
			{
				foreach (var aField in _controller.Fields)
				{
					try
					{
						var keyName = ColumnTitles.RESOURCE_COLUMNS_KEYS[aField];
						if (keyName != null)
						{
							fielsNames.Add(_mfile.Lang.ValueForKey(keyName));
						}
					}
					catch
					{}
				}
			}
			else
			{
				// This branch has no try, so an exception from GetFieldName reaches the caller.
				foreach (var aField in _controller.Fields)
				{
					var keyName = GoalTableElementFieldsLists.GetFieldName(aField, _mfile.Lang);
					fielsNames.Add(keyName);
				}				
			}


			// Height follows the field count, not the name count. For example, 5 fields give 100
			// points, while 12 give 240, capped to 160.
			var height = _rowHeight * _controller.Fields.Count;
			if (height > _listViewMaxHeight)
			{
				height = _listViewMaxHeight;
			}
			EnclosingScrollView.Frame = new CGRect(EnclosingScrollView.Frame.Location, 
												   new CGSize(EnclosingScrollView.Frame.Width, height));
			
			// The first call creates the data source and delegate over one shared list. Later
			// calls clear the old list and point both at the new one.
			if (initialization)
			{
				_listDataSource = new CustomFieldsListViewDataSource(fielsNames);
				_listDelegate = new CustomFieldsListViewDelegate(fielsNames);
				DataSource = _listDataSource;
				Delegate = _listDelegate;
			}
			else
			{
				_listDataSource.DataSource.Clear();
				_listDelegate.DataSource.Clear();

				_listDataSource.DataSource = fielsNames;
				_listDelegate.DataSource = fielsNames;

				ReloadData();

				// Automatically high light the last member of newly changed list
				ScrollRowToVisible(_listDelegate.DataSource.Count - 1);
			}		
		}

		/// <summary>
		/// Returns the live list the table draws from, or null before Initialize has built it.
		/// </summary>
		public List<string> GetListDataSourceItems()
		{
			if (_listDataSource == null)
			{
				return null;
			}

			return _listDataSource.DataSource;
		}

		public override void UpdateTrackingAreas()
		{
			base.UpdateTrackingAreas();

			foreach (var trackingArea in TrackingAreas())
			{
				RemoveTrackingArea(trackingArea);
			}

			var trackingAreaOptions = NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.ActiveInActiveApp;
			var trackingArea1 = new NSTrackingArea(this.Bounds, trackingAreaOptions, this, null);
			this.AddTrackingArea(trackingArea1);
		}

		void InitializeContextMenu()
		{
			// Titles come from localized strings; the menu order is Move Up, Move Down, then
			// Delete.
			var deleteMenuItem = new NSMenuItem(_mfile.Lang.ValueForKey("kGlobalSettings_Delete"), DeleteRow);
			var moveUpMenuItem = new NSMenuItem(_mfile.Lang.ValueForKey("kExportExcel_Move") + " " + _mfile.Lang.ValueForKey("kFRMFindTask_Search_Up"), MoveUpRow);
			var moveDownMenuItem = new NSMenuItem(_mfile.Lang.ValueForKey("kExportExcel_Move") + " " + _mfile.Lang.ValueForKey("kFRMFindTask_Search_Down"), MoveDownRow);
			var size = new CGSize(15, 15);
			deleteMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/VisualReports/listViewDelete.png").CGImage, size);
			moveUpMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/VisualReports/listViewUp.png").CGImage, size);
			moveDownMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/VisualReports/listViewDown.png").CGImage, size);

			_contextMenu = new NSMenu();
			_contextMenu.AddItem(moveUpMenuItem);
			_contextMenu.AddItem(moveDownMenuItem);
			_contextMenu.AddItem(deleteMenuItem);

			this.Menu = _contextMenu;
		}

		void DeleteRow(object sender, EventArgs e)
		{
			// ClickedRow is the row that was right-clicked and is -1 outside any row; the range
			// check rejects that.
			int row = (int)ClickedRow;
			if (row >= 0 && row < _listDataSource.DataSource.Count)
			{
				var deletedItem = _listDataSource.DataSource[row];
				// Removing the item from the shared list updates the delegate too. The listener
				// receives the display name, not a field value.
				_listDataSource.DataSource.RemoveAt(row);
				ReloadData();

                if (OnDeleteListItem != null)
				{
					OnDeleteListItem(deletedItem);
				}
			}
		}

		void MoveUpRow(object sender, EventArgs e)
		{
			int row = (int)ClickedRow;
			// Excludes the first row and the -1 no-row value.
			if (row > 0)
			{
				var item = _listDataSource.DataSource[row];
				_listDataSource.DataSource.RemoveAt(row);
				_listDataSource.DataSource.Insert(row-1, item);
				ReloadData();
				// Passing false replaces the selection, so only the moved item is selected at its
				// new place.
				SelectRow(row - 1, false);

				if (OnUpdateFiledsOrder != null)
				{
					OnUpdateFiledsOrder();
				}
			}
		}

		void MoveDownRow(object sender, EventArgs e)
		{
			int row = (int)ClickedRow;
			// Excludes the last row; with 3 items, only rows 0 and 1 can move down.
			if (row >= 0 && row < _listDataSource.DataSource.Count - 1)
			{
				var item = _listDataSource.DataSource[row];
				_listDataSource.DataSource.RemoveAt(row);
				_listDataSource.DataSource.Insert(row + 1, item);
				ReloadData();
				SelectRow(row + 1, false);

				if (OnUpdateFiledsOrder != null)
				{
					OnUpdateFiledsOrder();
				}
			}
		}
	}
}
