// Stands in for Apple's AppKit framework (NSTableView, NSOutlineView, their columns, cells, rows, headers, data sources and delegates) on this host: rows come from the data source, selection is kept, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	[Flags]
	public enum NSTableViewGridStyle : ulong
	{
		None = 0,
		SolidVerticalLine = 1,
		SolidHorizontalLine = 2,
		DashedHorizontalGridLine = 8,
	}

	[Flags]
	public enum NSTableColumnResizing : ulong
	{
		None = 0,
		Autoresizing = 1,
		UserResizingMask = 2,
	}

	public enum NSTableViewSelectionHighlightStyle : long
	{
		None = -1,
		Regular = 0,
		SourceList = 1,
	}

	public enum NSTableViewDropOperation : ulong
	{
		On,
		Above,
	}

	public enum NSTableViewColumnAutoresizingStyle : ulong
	{
		None,
		Uniform,
		Sequential,
		ReverseSequential,
		LastColumnOnly,
		FirstColumnOnly,
	}

	public enum NSTableViewStyle : long
	{
		Automatic,
		FullWidth,
		Inset,
		SourceList,
		Plain,
	}

	public enum NSTableViewRowSizeStyle : long
	{
		Default = -1,
		Custom = 0,
		Small = 1,
		Medium = 2,
		Large = 3,
	}

	[Register ("NSTableColumn", true)]
	public class NSTableColumn : NSObject
	{
		public NSTableColumn ()
		{
		}

		public NSTableColumn (string identifier)
		{
			Identifier = identifier;
		}

		protected internal NSTableColumn (NativeHandle handle) : base (handle)
		{
		}

		public virtual string Identifier { get; set; }
		public virtual string Title { get => HeaderCell.StringValue; set => HeaderCell.StringValue = value ?? ""; }
		public virtual nfloat Width { get; set; } = 100;
		public virtual nfloat MinWidth { get; set; } = 10;
		public virtual nfloat MaxWidth { get; set; } = 100000;
		public virtual bool Editable { get; set; } = true;
		public virtual bool Hidden { get; set; }
		public virtual string HeaderToolTip { get; set; }
		public virtual NSTableColumnResizing ResizingMask { get; set; } = NSTableColumnResizing.Autoresizing | NSTableColumnResizing.UserResizingMask;
		public virtual NSTableHeaderCell HeaderCell { get; set; } = new NSTableHeaderCell ();
		public virtual NSCell DataCell { get; set; } = new NSTextFieldCell ();
		public virtual NSSortDescriptor SortDescriptorPrototype { get; set; }
		public NSTableView TableView { get; internal set; }

		/// <summary>
		/// The column keeps its width in this stub, unlike AppKit, where this sizes the column to
		/// fit its header cell.
		/// </summary>
		public virtual void SizeToFit ()
		{
		}
	}

	[Register ("NSTableCellView", true)]
	public class NSTableCellView : NSView
	{
		public NSTableCellView ()
		{
		}

		public NSTableCellView (CGRect frameRect) : base (frameRect)
		{
		}

		protected internal NSTableCellView (NativeHandle handle) : base (handle)
		{
		}

		public NSTableCellView (NSCoder coder) : base (coder)
		{
		}

		public virtual NSTextField TextField { get; set; }
		public virtual NSImageView ImageView { get; set; }
		public virtual NSObject ObjectValue { get; set; }
		public virtual NSBackgroundStyle BackgroundStyle { get; set; }
	}

	public enum NSBackgroundStyle : long
	{
		Normal = 0,
		Emphasized = 1,
		Raised = 2,
		Lowered = 3,
	}

	[Register ("NSTableRowView", true)]
	public class NSTableRowView : NSView
	{
		public NSTableRowView ()
		{
		}

		public NSTableRowView (CGRect frameRect) : base (frameRect)
		{
		}

		protected internal NSTableRowView (NativeHandle handle) : base (handle)
		{
		}

		public virtual bool Selected { get; set; }
		public virtual bool Emphasized { get; set; }
		public virtual NSColor BackgroundColor { get; set; }
		public virtual NSTableViewSelectionHighlightStyle SelectionHighlightStyle { get; set; }

		public virtual void DrawSelection (CGRect dirtyRect)
		{
		}

		public virtual void DrawBackground (CGRect dirtyRect)
		{
		}
	}

	[Register ("NSTableHeaderView", true)]
	public class NSTableHeaderView : NSView
	{
		public NSTableHeaderView ()
		{
		}

		public NSTableHeaderView (CGRect frameRect) : base (frameRect)
		{
		}

		protected internal NSTableHeaderView (NativeHandle handle) : base (handle)
		{
		}

		public virtual NSTableView TableView { get; set; }

		public virtual nint GetColumn (CGPoint point) => TableView?.GetColumn (point) ?? -1;
	}

	[Register ("NSTableHeaderCell", true)]
	public class NSTableHeaderCell : NSTextFieldCell
	{
		public NSTableHeaderCell ()
		{
		}

		public NSTableHeaderCell (string aString) : base (aString)
		{
		}

		public NSTableHeaderCell (NSCoder coder) : base (coder)
		{
		}

		protected internal NSTableHeaderCell (NativeHandle handle) : base (handle)
		{
		}
	}

	[Register ("NSTableViewDataSource", false)]
	[Model]
	[Protocol]
	public class NSTableViewDataSource : NSObject
	{
		public NSTableViewDataSource ()
		{
		}

		protected NSTableViewDataSource (NSObjectFlag t) : base (t)
		{
		}

		protected internal NSTableViewDataSource (NativeHandle handle) : base (handle)
		{
		}

		public virtual nint GetRowCount (NSTableView tableView) => 0;
		public virtual NSObject GetObjectValue (NSTableView tableView, NSTableColumn tableColumn, nint row) => null;

		public virtual void SetObjectValue (NSTableView tableView, NSObject theObject, NSTableColumn tableColumn, nint row)
		{
		}

		public virtual void SortDescriptorsChanged (NSTableView tableView, NSSortDescriptor [] oldDescriptors)
		{
		}

		public virtual bool WriteRows (NSTableView tableView, NSIndexSet rowIndexes, NSPasteboard pboard) => false;
		public virtual NSDragOperation ValidateDrop (NSTableView tableView, INSDraggingInfo info, nint row, NSTableViewDropOperation dropOperation) => NSDragOperation.None;
		public virtual bool AcceptDrop (NSTableView tableView, INSDraggingInfo info, nint row, NSTableViewDropOperation dropOperation) => false;

		public virtual void DraggingSessionEnded (NSTableView tableView, NSDraggingSession draggingSession, CGPoint endedAtScreenPoint, NSDragOperation operation)
		{
		}
	}

	[Register ("NSTableViewDelegate", false)]
	[Model]
	[Protocol]
	public class NSTableViewDelegate : NSObject
	{
		public NSTableViewDelegate ()
		{
		}

		protected NSTableViewDelegate (NSObjectFlag t) : base (t)
		{
		}

		protected internal NSTableViewDelegate (NativeHandle handle) : base (handle)
		{
		}

		public virtual NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row) => null;
		public virtual NSTableRowView CoreGetRowView (NSTableView tableView, nint row) => null;
		public virtual nfloat GetRowHeight (NSTableView tableView, nint row) => tableView.RowHeight;
		public virtual bool ShouldSelectRow (NSTableView tableView, nint row) => true;
		public virtual bool SelectionShouldChange (NSTableView tableView) => true;
		public virtual bool ShouldEditTableColumn (NSTableView tableView, NSTableColumn tableColumn, nint row) => true;
		public virtual bool ShouldReorder (NSTableView tableView, nint columnIndex, nint newColumnIndex) => true;

		public virtual void SelectionDidChange (NSNotification notification)
		{
		}

		public virtual void DidClickTableColumn (NSTableView tableView, NSTableColumn tableColumn)
		{
		}

		public virtual void ColumnDidResize (NSNotification notification)
		{
		}

		public virtual void ColumnDidMove (NSNotification notification)
		{
		}

		public virtual void WillDisplayCell (NSTableView tableView, NSObject cell, NSTableColumn tableColumn, nint row)
		{
		}
	}

	[Register ("NSTableView", true)]
	public class NSTableView : NSControl
	{
		public static readonly NSString SelectionDidChangeNotification = new NSString ("NSTableViewSelectionDidChangeNotification");

		readonly List<NSTableColumn> columns = new List<NSTableColumn> ();
		readonly SortedSet<nint> selectedRows = new SortedSet<nint> ();
		readonly SortedSet<nint> selectedColumns = new SortedSet<nint> ();
		readonly Dictionary<string, NSNib> nibs = new Dictionary<string, NSNib> ();
		readonly Dictionary<(nint Column, nint Row), NSView> cellViews = new Dictionary<(nint Column, nint Row), NSView> ();

		public NSTableView ()
		{
		}

		public NSTableView (CGRect frameRect) : base (frameRect)
		{
		}

		protected NSTableView (NSObjectFlag t) : base (t)
		{
		}

		protected internal NSTableView (NativeHandle handle) : base (handle)
		{
		}

		public NSTableView (NSCoder coder) : base (coder)
		{
		}

		public event EventHandler SelectionDidChange;
		public event EventHandler DoubleClick;

		public virtual NSTableViewDataSource DataSource { get; set; }
		public virtual NSTableViewDelegate Delegate { get; set; }
		public virtual NSObject WeakDelegate { get; set; }
		public virtual nfloat RowHeight { get; set; } = 17;
		public virtual CGSize IntercellSpacing { get; set; } = new CGSize (3, 2);
		public virtual NSTableViewGridStyle GridStyleMask { get; set; }
		public virtual NSColor GridColor { get; set; }
		public virtual NSColor BackgroundColor { get; set; }
		public virtual bool UsesAlternatingRowBackgroundColors { get; set; }
		public virtual bool AllowsMultipleSelection { get; set; }
		public virtual bool AllowsEmptySelection { get; set; } = true;
		public virtual bool AllowsColumnSelection { get; set; }
		public virtual bool AllowsColumnReordering { get; set; } = true;
		public virtual bool AllowsColumnResizing { get; set; } = true;
		public virtual bool AllowsTypeSelect { get; set; } = true;
		public virtual NSTableViewSelectionHighlightStyle SelectionHighlightStyle { get; set; }
		public virtual NSTableViewColumnAutoresizingStyle ColumnAutoresizingStyle { get; set; }
		public virtual NSTableViewStyle Style { get; set; }
		public virtual NSTableViewRowSizeStyle RowSizeStyle { get; set; }
		public virtual NSTableHeaderView HeaderView { get; set; } = new NSTableHeaderView ();
		public virtual NSView CornerView { get; set; }
		public virtual NSSortDescriptor [] SortDescriptors {
			get => sortDescriptors;
			set {
				var old = sortDescriptors;
				sortDescriptors = value ?? new NSSortDescriptor [0];
				DataSource?.SortDescriptorsChanged (this, old);
			}
		}
		NSSortDescriptor [] sortDescriptors = new NSSortDescriptor [0];
		public virtual Selector DoubleAction { get; set; }
		public virtual string AutosaveName { get; set; }
		public virtual bool AutosaveTableColumns { get; set; }
		public virtual nint ClickedRow { get; set; } = -1;
		public virtual nint ClickedColumn { get; set; } = -1;
		public virtual nint EditedRow { get; private set; } = -1;
		public virtual nint EditedColumn { get; private set; } = -1;

		public virtual NSTableColumn [] TableColumns () => columns.ToArray ();

		public virtual nint ColumnCount => columns.Count;

		/// <summary>
		/// The data source is asked again at every read in this stub, unlike AppKit, where the row
		/// count is kept until the table is reloaded or told the number of rows changed.
		/// </summary>
		public virtual nint RowCount => DataSource?.GetRowCount (this) ?? 0;

		public virtual void AddColumn (NSTableColumn tableColumn)
		{
			columns.Add (tableColumn);
			tableColumn.TableView = this;
		}

		public virtual void RemoveColumn (NSTableColumn tableColumn)
		{
			columns.Remove (tableColumn);
			tableColumn.TableView = null;
		}

		public virtual void MoveColumn (nint oldIndex, nint newIndex)
		{
			var column = columns [(int) oldIndex];
			columns.RemoveAt ((int) oldIndex);
			columns.Insert ((int) newIndex, column);
		}

		public virtual nint FindColumn (NSString identifier) => columns.FindIndex (c => c.Identifier == identifier?.ToString ());

		public virtual NSTableColumn FindTableColumn (NSString identifier) => columns.FirstOrDefault (c => c.Identifier == identifier?.ToString ());

		public virtual void ReloadData ()
		{
			var count = RowCount;
			selectedRows.RemoveWhere (r => r >= count);
			DropViews (cellViews.Keys.ToList ());
		}

		public virtual void ReloadData (NSIndexSet rowIndexes, NSIndexSet columnIndexes) =>
			DropViews (cellViews.Keys.Where (c => rowIndexes.Contains ((nuint) c.Row) && columnIndexes.Contains ((nuint) c.Column)).ToList ());

		// A reload lets go of the cells' views; the delegate is asked for them again.
		void DropViews (List<(nint Column, nint Row)> cells)
		{
			foreach (var cell in cells) {
				cellViews [cell].RemoveFromSuperview ();
				cellViews.Remove (cell);
			}
		}

		/// <summary>
		/// Every kept cell view is dropped here, unlike AppKit, which only takes up the new row
		/// count and keeps the views of rows it still shows.
		/// </summary>
		public virtual void NoteNumberOfRowsChanged () => ReloadData ();

		public virtual nint SelectedRow => selectedRows.Count == 0 ? -1 : selectedRows.Min;

		public virtual nint SelectedColumn => selectedColumns.Count == 0 ? -1 : selectedColumns.Min;

		public virtual nint SelectedRowCount => selectedRows.Count;

		public virtual NSIndexSet SelectedRows => NSIndexSet.FromArray (selectedRows.ToArray ());

		public virtual NSIndexSet SelectedColumns => NSIndexSet.FromArray (selectedColumns.ToArray ());

		public virtual bool IsRowSelected (nint row) => selectedRows.Contains (row);

		public virtual bool IsColumnSelected (nint column) => selectedColumns.Contains (column);

		public virtual void SelectRow (nint row, bool byExtendingSelection) => SelectRows (NSIndexSet.FromIndex (row), byExtendingSelection);

		// Selecting rows tells the delegate, as a click does.
		public virtual void SelectRows (NSIndexSet indexes, bool byExtendingSelection)
		{
			if (!byExtendingSelection)
				selectedRows.Clear ();
			foreach (var row in indexes?.ToArray () ?? new nuint [0])
				selectedRows.Add ((nint) row);
			NotifySelection ();
		}

		public virtual void SelectColumns (NSIndexSet indexes, bool byExtendingSelection)
		{
			if (!byExtendingSelection)
				selectedColumns.Clear ();
			foreach (var column in indexes?.ToArray () ?? new nuint [0])
				selectedColumns.Add ((nint) column);
		}

		public virtual void DeselectRow (nint row)
		{
			if (selectedRows.Remove (row))
				NotifySelection ();
		}

		public virtual void DeselectColumn (nint column) => selectedColumns.Remove (column);

		/// <summary>
		/// AllowsEmptySelection is not consulted in this stub, unlike AppKit, where this does
		/// nothing when an empty selection is not allowed.
		/// </summary>
		public virtual void DeselectAll (NSObject sender)
		{
			selectedColumns.Clear ();
			if (selectedRows.Count == 0)
				return;
			selectedRows.Clear ();
			NotifySelection ();
		}

		/// <summary>
		/// AllowsMultipleSelection is not consulted here, unlike AppKit, which selects every row
		/// only when the table allows multiple selection.
		/// </summary>
		public virtual void SelectAll (NSObject sender)
		{
			var count = RowCount;
			for (nint row = 0; row < count; row++)
				selectedRows.Add (row);
			NotifySelection ();
		}

		void NotifySelection ()
		{
			TellSelectionDidChange (new NSNotification (SelectionDidChangeNotification, this, null));
			SelectionDidChange?.Invoke (this, EventArgs.Empty);
		}

		internal virtual void TellSelectionDidChange (NSNotification notification) => Delegate?.SelectionDidChange (notification);

		// Fires the double action, as a double-click on the row does.
		public virtual void PerformDoubleClick (nint row)
		{
			ClickedRow = row;
			DoubleClick?.Invoke (this, EventArgs.Empty);
		}

		public virtual void ScrollRowToVisible (nint row)
		{
		}

		public virtual void ScrollColumnToVisible (nint column)
		{
		}

		public virtual void EditColumn (nint column, nint row, NSEvent theEvent, bool select)
		{
			EditedColumn = column;
			EditedRow = row;
		}

		/// <summary>
		/// Every row is RowHeight plus the vertical intercell spacing tall in this stub, and the
		/// delegate's GetRowHeight is never asked, unlike AppKit, where a delegate giving row
		/// heights makes rows of varied height; with the defaults, row 3 starts at 3 × (17 + 2) =
		/// 57.
		/// </summary>
		public virtual CGRect RectForRow (nint row) => new CGRect (0, row * (RowHeight + IntercellSpacing.Height), Frame.Width, RowHeight + IntercellSpacing.Height);

		public virtual CGRect RectForColumn (nint column)
		{
			nfloat x = 0;
			for (int i = 0; i < column && i < columns.Count; i++)
				x += columns [i].Width + IntercellSpacing.Width;
			return new CGRect (x, 0, column >= 0 && column < columns.Count ? columns [(int) column].Width : 0, Frame.Height);
		}

		public virtual CGRect GetCellFrame (nint column, nint row)
		{
			var c = RectForColumn (column);
			var r = RectForRow (row);
			return new CGRect (c.X, r.Y, c.Width, r.Height);
		}

		public virtual nint GetRow (CGPoint point)
		{
			var row = (nint) (nint) Math.Floor ((double) (point.Y / (RowHeight + IntercellSpacing.Height)));
			return row >= 0 && row < RowCount ? row : -1;
		}

		public virtual nint GetColumn (CGPoint point)
		{
			nfloat x = 0;
			for (int i = 0; i < columns.Count; i++) {
				x += columns [i].Width + IntercellSpacing.Width;
				if (point.X < x)
					return i;
			}
			return -1;
		}

		public virtual NSRange RowsInRect (CGRect rect)
		{
			var height = RowHeight + IntercellSpacing.Height;
			var first = (nint) Math.Max (0, Math.Floor ((double) (rect.Y / height)));
			var last = (nint) Math.Min ((double) RowCount, Math.Ceiling ((double) (rect.Bottom / height)));
			return new NSRange (first, Math.Max (0, last - first));
		}

		// The row of the cell whose view is the view or holds it; -1 for a view in no cell.
		public virtual nint RowForView (NSView view)
		{
			for (var v = view; v != null; v = v.Superview)
				foreach (var cell in cellViews)
					if (cell.Value == v)
						return cell.Key.Row;
			return -1;
		}

		/// <summary>
		/// Always -1 in this stub, unlike AppKit, which gives the column of the cell holding the
		/// view.
		/// </summary>
		public virtual nint ColumnForView (NSView view) => -1;

		// Nothing is laid out on screen: a cell's view is asked of the delegate when first wanted and kept
		// in the table at the cell's place, as a table keeps the views of the rows it shows.
		public virtual NSView GetView (nint column, nint row, bool makeIfNecessary)
		{
			if (cellViews.TryGetValue ((column, row), out var view) || !makeIfNecessary || column < 0 || column >= columns.Count)
				return view;
			view = ViewFromDelegate (columns [(int) column], row);
			if (view != null) {
				cellViews [(column, row)] = view;
				view.Frame = GetCellFrame (column, row);
				AddSubview (view);
			}
			return view;
		}

		internal virtual NSView ViewFromDelegate (NSTableColumn column, nint row) => Delegate?.GetViewForItem (this, column, row);

		public virtual NSView GetView (nint column, nint row) => GetView (column, row, true);

		public virtual NSObject [] AccessibilityColumns => TableColumns ();

		/// <summary>
		/// A new row view is made on each call and kept nowhere here, and none is given without
		/// makeIfNecessary, unlike AppKit, which hands back the row view it already holds for a
		/// loaded row.
		/// </summary>
		public virtual NSTableRowView GetRowView (nint row, bool makeIfNecessary) =>
			makeIfNecessary ? Delegate?.CoreGetRowView (this, row) ?? new NSTableRowView () : null;

		// No nib file exists here: the nib registered for the identifier makes a view of the class registered
		// under the nib's name, loaded as the nib would be for its owner; a view with no nib is not made.
		public virtual NSView MakeView (string identifier, NSObject owner)
		{
			if (identifier == null || !nibs.TryGetValue (identifier, out var nib) || !(Nib.Make (Nib.Registered (nib.NibName)) is NSView view))
				return null;
			Nib.Load (view, view, owner);
			view.Identifier = identifier;
			return view;
		}

		public virtual void RegisterNib (NSNib nib, string identifier) => nibs [identifier] = nib;

		public virtual void SetDropRowDropOperation (nint row, NSTableViewDropOperation dropOperation)
		{
		}

		public virtual void SetDraggingSourceOperationMask (NSDragOperation mask, bool isLocal)
		{
		}

		public virtual void SizeLastColumnToFit ()
		{
		}

		public virtual void NoteHeightOfRowsWithIndexesChanged (NSIndexSet indexSet)
		{
		}

		public virtual void BeginUpdates ()
		{
		}

		public virtual void EndUpdates ()
		{
		}

		/// <summary>
		/// Selected row indexes are not shifted past the inserted or removed rows in this stub,
		/// unlike AppKit, which moves the selection with its rows; only indexes at or past the new
		/// count are dropped.
		/// </summary>
		public virtual void InsertRows (NSIndexSet indexes, NSTableViewAnimation animationOptions) => ReloadData ();

		public virtual void RemoveRows (NSIndexSet indexes, NSTableViewAnimation animationOptions) => ReloadData ();

	}

	[Flags]
	public enum NSTableViewAnimation : ulong
	{
		None = 0,
		Fade = 1,
		Gap = 2,
		SlideUp = 0x10,
		SlideDown = 0x20,
		SlideLeft = 0x30,
		SlideRight = 0x40,
	}

	[Register ("NSOutlineViewDataSource", false)]
	[Model]
	[Protocol]
	public class NSOutlineViewDataSource : NSObject
	{
		public NSOutlineViewDataSource ()
		{
		}

		protected NSOutlineViewDataSource (NSObjectFlag t) : base (t)
		{
		}

		protected internal NSOutlineViewDataSource (NativeHandle handle) : base (handle)
		{
		}

		public virtual nint GetChildrenCount (NSOutlineView outlineView, NSObject item) => 0;
		public virtual NSObject GetChild (NSOutlineView outlineView, nint childIndex, NSObject item) => null;
		public virtual bool ItemExpandable (NSOutlineView outlineView, NSObject item) => false;
		public virtual NSObject GetObjectValue (NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item) => null;

		public virtual void SetObjectValue (NSOutlineView outlineView, NSObject theObject, NSTableColumn tableColumn, NSObject item)
		{
		}
	}

	[Register ("NSOutlineViewDelegate", false)]
	[Model]
	[Protocol]
	public class NSOutlineViewDelegate : NSObject
	{
		public NSOutlineViewDelegate ()
		{
		}

		protected NSOutlineViewDelegate (NSObjectFlag t) : base (t)
		{
		}

		protected internal NSOutlineViewDelegate (NativeHandle handle) : base (handle)
		{
		}

		public virtual NSView GetView (NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item) => null;
		public virtual nfloat GetRowHeight (NSOutlineView outlineView, NSObject item) => outlineView.RowHeight;
		public virtual bool ShouldSelectItem (NSOutlineView outlineView, NSObject item) => true;
		public virtual bool ShouldEditTableColumn (NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item) => true;
		public virtual bool ShouldExpandItem (NSOutlineView outlineView, NSObject item) => true;
		public virtual bool ShouldCollapseItem (NSOutlineView outlineView, NSObject item) => true;

		public virtual void SelectionDidChange (NSNotification notification)
		{
		}

		public virtual void ItemDidExpand (NSNotification notification)
		{
		}

		public virtual void ItemDidCollapse (NSNotification notification)
		{
		}
	}

	// The outline's rows are its expanded items in order, asked of the data source.
	[Register ("NSOutlineView", true)]
	public class NSOutlineView : NSTableView
	{
		readonly HashSet<NSObject> expanded = new HashSet<NSObject> ();
		List<(NSObject Item, NSObject Parent, nint Level)> rows;

		public NSOutlineView ()
		{
		}

		public NSOutlineView (CGRect frameRect) : base (frameRect)
		{
		}

		protected NSOutlineView (NSObjectFlag t) : base (t)
		{
		}

		protected internal NSOutlineView (NativeHandle handle) : base (handle)
		{
		}

		public NSOutlineView (NSCoder coder) : base (coder)
		{
		}

		public new virtual NSOutlineViewDataSource DataSource { get; set; }
		public new virtual NSOutlineViewDelegate Delegate { get; set; }
		public virtual NSTableColumn OutlineTableColumn { get; set; }
		public virtual nfloat IndentationPerLevel { get; set; } = 16;
		public virtual bool IndentationMarkerFollowsCell { get; set; } = true;
		public virtual bool AutoresizesOutlineColumn { get; set; } = true;
		public virtual bool AutosaveExpandedItems { get; set; }

		List<(NSObject Item, NSObject Parent, nint Level)> Rows {
			get {
				if (rows != null)
					return rows;
				rows = new List<(NSObject, NSObject, nint)> ();
				Collect (null, 0);
				return rows;
			}
		}

		void Collect (NSObject parent, nint level)
		{
			if (DataSource == null)
				return;
			var count = DataSource.GetChildrenCount (this, parent);
			for (nint i = 0; i < count; i++) {
				var child = DataSource.GetChild (this, i, parent);
				rows.Add ((child, parent, level));
				if (child != null && expanded.Contains (child))
					Collect (child, level + 1);
			}
		}

		public override nint RowCount => Rows.Count;

		internal override void TellSelectionDidChange (NSNotification notification) => Delegate?.SelectionDidChange (notification);

		public override void ReloadData ()
		{
			rows = null;
			base.ReloadData ();
		}

		public virtual void ReloadItem (NSObject item) => ReloadData ();

		public virtual void ReloadItem (NSObject item, bool reloadChildren) => ReloadData ();

		public virtual NSObject ItemAtRow (nint row) => row >= 0 && row < Rows.Count ? Rows [(int) row].Item : null;

		public virtual nint RowForItem (NSObject item) => Rows.FindIndex (r => r.Item == item);

		public virtual NSObject GetParent (NSObject item) => Rows.FirstOrDefault (r => r.Item == item).Parent;

		/// <summary>
		/// An item not among the rows gives level 0 in this stub, unlike AppKit, which gives -1.
		/// </summary>
		public virtual nint LevelForItem (NSObject item) => item == null ? -1 : Rows.FirstOrDefault (r => r.Item == item).Level;

		public virtual nint LevelForRow (nint row) => row >= 0 && row < Rows.Count ? Rows [(int) row].Level : -1;

		public virtual bool IsItemExpanded (NSObject item) => item != null && expanded.Contains (item);

		public virtual bool IsExpandable (NSObject item) => DataSource?.ItemExpandable (this, item) ?? false;

		public virtual void ExpandItem (NSObject item) => ExpandItem (item, false);

		public virtual void ExpandItem (NSObject item, bool expandChildren)
		{
			if (item == null) {
				foreach (var row in Rows.Where (r => r.Parent == null).ToList ())
					ExpandItem (row.Item, expandChildren);
				return;
			}
			if (!IsExpandable (item))
				return;
			expanded.Add (item);
			rows = null;
			if (expandChildren)
				foreach (var row in Rows.Where (r => r.Parent == item).ToList ())
					ExpandItem (row.Item, true);
		}

		public virtual void CollapseItem (NSObject item) => CollapseItem (item, false);

		/// <summary>
		/// collapseChildren is ignored here: descendants stay marked expanded and show again when
		/// the item is next expanded, unlike AppKit, which collapses them too when it is true.
		/// </summary>
		public virtual void CollapseItem (NSObject item, bool collapseChildren)
		{
			if (item == null) {
				expanded.Clear ();
				rows = null;
				return;
			}
			expanded.Remove (item);
			rows = null;
		}

		// A row's view is asked of the outline's delegate for the row's item, and kept as a table keeps it.
		internal override NSView ViewFromDelegate (NSTableColumn column, nint row) => Delegate?.GetView (this, column, ItemAtRow (row));
	}
}
