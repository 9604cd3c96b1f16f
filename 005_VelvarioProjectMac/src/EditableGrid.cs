/*
 * Shows a spreadsheet-like grid on an NSTableView, drawing its cells from gridContent rows and
 * headerContent column descriptions, and keeps its own cell selection in a BitMatrix instead of
 * the table's row selection. Populate builds one table column per header entry plus a trailing
 * filler column, then installs a data source that counts data rows plus trailing empty rows and a
 * delegate whose GetViewForItem sets up a reused EditableGridCell for every cell. Mouse and key
 * events go through MouseDown, MouseDragged, PerformClick and PerformKeyDown into selectionMatrix
 * and selectionCursor, and each cell paints its highlight from that state. When firstColumnIsFixed
 * is set, a second EditableGrid that shows only column 0 is placed beside the scroll view and kept
 * scrolled to the same vertical offset. Edits end through field editor callbacks, which either
 * pass the new text to editingEnded or write it back into gridContent.
 */
using System;
using System.Collections.Generic;
using Foundation;
using AppKit;
using ObjCRuntime;
using ValdeTra.Mpp;
using CoreGraphics;
using Velvario.CommonAppLogic;
using ValdeTra;
using CoreText;
using System.Linq;
using System.Threading.Tasks;
using GridCellViewModelPackage = Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage;

namespace Velvario.ProjectMac
{
	/// <summary>
	/// Registers the class with the Objective-C runtime under "EditableGrid", so nib files can
	/// create it by that name.
	/// </summary>
	[Register("EditableGrid")]
    public class EditableGrid: NSTableView
	{
	    /// <summary>
	    /// Both images are loaded once from the app bundle's Resources/Images folder and shared by
	    /// all grids; GetViewForItem gives collapsed rows expandImg and all other collapsable rows
	    /// collapseImg.
	    /// </summary>
	    private static NSImage collapseImg = new NSImage(NSBundle.MainBundle.BundlePath + "/Contents/Resources/Images/minus.png");
	    private static NSImage expandImg = new NSImage(NSBundle.MainBundle.BundlePath + "/Contents/Resources/Images/plus.png");
	    /// <summary>
	    /// Set by a field editor's editingStarted callback and cleared by editorClosed and
	    /// EndEditing; while it is non-null PerformKeyDown ignores typing and arrow keys (except in
	    /// the project goals dialog), and PerformClick returns early when the clicked cell is the
	    /// one being edited.
	    /// </summary>
	    public ValdeTra.BitMatrix.Coord currentlyEdditedCellLocation;
        /// <summary>
        /// Handed to each cell that shows indicator icons or the goals-dialog bar icon; the cell's
        /// PerformClick calls it with the event, the name of the indicator image hit, the row, the
        /// column and the cell's item.
        /// </summary>
        protected Action<NSEvent, String, int, int, object> clickedIndicator = null;
        
        
		/// <summary>
		/// Row and column pair compared by value; PreviousSelectedCell and NewSelectedCell start at
		/// (-1, -1), and PerformClick treats a Row of -1 as unset by testing Row &gt; -1.
		/// </summary>
		public class GridPoint
		{
			public int Row;
			public int Col;
		    
			public GridPoint(int r, int c)
			{
				this.Row = r;
				this.Col = c;
			}

			/// <summary>
			/// Returns false for null or for any object that is not a GridPoint, and true only when
			/// both Row and Col match.
			/// </summary>
			public override bool Equals(object obj)
			{
				GridPoint p = obj as GridPoint;
				if (p == null) return false;

				return (this.Row == p.Row && this.Col == p.Col);
			}
		}
	    
		/// <summary>
		/// Used when the runtime creates the grid from a native handle, as when loading a nib; init
		/// then runs from AwakeFromNib.
		/// </summary>
		public EditableGrid(NativeHandle handle) : base(handle) {}


		/// <summary>
		/// The focused cell, which EditableGridCell.DrawRect frames in black; null means no focus,
		/// and then PerformKeyDown neither starts editing nor moves with the arrow keys.
		/// </summary>
		protected ValdeTra.BitMatrix.Coord selectionCursor;
		private EditableGrid fixedColumn;
		/// <summary>
		/// The getter hands out a new Coord, so a caller that changes it does not move the cursor;
		/// the setter stores the given instance itself and redraws.
		/// </summary>
		public ValdeTra.BitMatrix.Coord SelectionFocus
		{
			get
			{
				if (this.selectionCursor == null) return null;
				return new ValdeTra.BitMatrix.Coord(this.selectionCursor.row, this.selectionCursor.col);
			}
		    set
			{
			    this.selectionCursor = value;
				this.SetNeedsDisplay();
			}
		}
		/// <summary>
		/// One bit per row and data column; Populate creates it with gridContent.Count rows and
		/// then resizes it to RowCount, so trailing empty rows can be selected as well.
		/// </summary>
		public ValdeTra.BitMatrix selectionMatrix;

		/// <summary>
		/// True only on the companion grid Populate builds for a fixed first column; the mouse
		/// handlers return at once on that grid, so all selection work happens in the main grid.
		/// </summary>
		private Boolean isTheFixedColumn;

        /// <summary>
        /// The setter only keeps a true value in HPP mode or on a table definition grid, so setting
        /// true elsewhere leaves both canEdit and CanDelete false.
        /// </summary>
        public Boolean CanEdit
        {
            get {
                return canEdit;
            }
            set {
                canEdit = value && (AppDelegate.HPPMode || AppDelegate.IsTableDefinitionGrid);
                CanDelete = value && (AppDelegate.HPPMode || AppDelegate.IsTableDefinitionGrid);
		    }
        }

        /// <summary>
        /// Returns 0 until selectionMatrix exists; PerformClick uses it to tell a lone selected
        /// cell from a larger selection.
        /// </summary>
        public int GetSelectedCellsCount
		{
			get
			{
				return selectionMatrix == null ? 0 : selectionMatrix.Count;
			}
		}

		/// <summary>
		/// One list per data row, holding one package per data column in headerContent order;
		/// ColumnDidMove moves the same index in every row and in headerContent to keep them
		/// aligned.
		/// </summary>
		public List<List<GridCellViewModelPackage>> gridContent;
		public List<GridCellViewModelPackage> headerContent;
		public Boolean firstColumnIsFixed = false;
		private Boolean canEdit = false;
		public Boolean canReorderColumns = false;
		public Boolean canResizeColumns = true;
		public Boolean canSelectMultipleCells = true;
		public Boolean canSelectCells = true;
		public Boolean canSelectColumns = true;
		public Boolean canSelectRows = true;
		public Boolean canInsert = true;
		public Boolean canAppend = true;
	    public int canReorderRowsByDraggingColumn; //-1 is no, any nonnegative number is the selected column
        public Action<int> headerDoubleClicked = null;//passes the column index
		public Action<int, int> cellDoubleClicked = null;//passes the row and column index
		public Action<int> columnResized = null;
		public Action<int, int> columnMoved = null;//oldIndex, newIndex
		public Action<int> rowCollapsedOrExpanded = null;//index of the row; from collapsed to expanded or viceversa
		/// <summary>
		/// When set, a finished edit passes row, column and new text here and the grid leaves
		/// gridContent alone; when null, the delegate writes the text back into gridContent itself.
		/// </summary>
		public Action<int, int, String> editingEnded = null;
		public Action<int, int> rowMoveRequested = null;//from , to
		/// <summary>
		/// Populate calls this directly on every run; selection changes reach it through
		/// _selectionChanged.
		/// </summary>
		public Action selectionChanged = null;
		public Action selectionDeleted = null;
	    public bool IsProjectGoalsDialog = false;
	    public Action<NSEvent> MovingWithKeys;
	    public Action<int, int, EditableGridCell> ClickOnGrid;
	    public Action<NSEvent> MouseMovingInGrid;
	    public bool NeedToUpdateGridCellValue = false;
	    public bool IsPredecessorsGrid = false;
        /// <summary>
        /// When false, a mouse down on a cell that is already selected schedules no delayed click,
        /// so that click neither starts editing nor changes the selection.
        /// </summary>
        protected Boolean CanDoubleClickOnCell {
        get;
        set;
        } = true;
	    public Boolean CanDelete
	    {
	        get;
	        set;
        } = true;

	    /// <summary>
	    /// KeyDown sets the key flag and clears the mouse flag, MouseDown does the opposite;
	    /// PerformClick in the goals dialog reads WasEnteredByMouse to tell a mouse click from
	    /// keyboard navigation.
	    /// </summary>
	    private bool _wasKeyPressed = false;
	    private bool _wasEnteredByMouse = false;

	    public bool WasKeyPressed
	    {
	        get => _wasKeyPressed;
            set => _wasKeyPressed = value;
        }
        public bool WasEnteredByMouse
	    {
	        get => _wasEnteredByMouse;
            set => _wasEnteredByMouse = value;
        }

	    public NSMenu headerMenu = null;


		/// <summary>
		/// Delivers MouseMoved events so the cursor can change over cells; ViewDidEndLiveResize
		/// replaces it with one built on the new bounds.
		/// </summary>
		private NSTrackingArea trackingArea = null;

		public MPPFile parentFile = null;

		/// <summary>
		/// Twenty blank rows are appended after the data when the project is editable or this is a
		/// table definition grid, and only while canAppend is true; they show header defaults and
		/// can be typed into.
		/// </summary>
		public int trailingEmptyRowsCount = AppDelegate.ProjectIsEditable || AppDelegate.IsTableDefinitionGrid ? 20 : 0;
		/// <summary>
		/// Indent per outline level: a cell at outline 2 gets its editor shifted 40 points and its
		/// collapse button placed between x 20 and 40.
		/// </summary>
		protected int widthPerOutlineLevel = 20;

		/// <summary>
		/// Height given to MyTableHeaderView on a full rebuild, copied to the companion grid, and
		/// used by MouseMoved as the header band in scroll view coordinates.
		/// </summary>
		public int headerHeight = 40;


		/// <summary>
		/// Read only by PerformClick in the goals dialog, which skips starting an edit when
		/// NewSelectedCell.Row is one more than PreviousSelectedCell.Row and the click came from
		/// the mouse.
		/// </summary>
		public GridPoint PreviousSelectedCell = new GridPoint(-1, -1);
		
		public GridPoint NewSelectedCell = new GridPoint(-1, -1);

		/// <summary>
		/// Starts as the value -1 cast to ClassType; it is passed to MPPField.CreateField to build
		/// default values for cells in empty rows.
		/// </summary>
		public ValdeTra.Mpp.ClassType itemsType = (ClassType)(-1);

		/// <summary>
		/// Forces the next Populate to rebuild every column; ColumnDidMove and resizing a fixed
		/// first column set it, and Populate clears it at the end of each run.
		/// </summary>
		protected Boolean headerDirty = true;
		Foundation.NSObject observer;



		/// <summary>
		/// The headerContent list used in the last full rebuild; Populate compares it entry by
		/// entry with the current header to choose the fast reload path.
		/// </summary>
		private List<GridCellViewModelPackage> prevHeader = null;

		/// <summary>
		/// Unless a mouse drag is running or Shift is held, forgets the shift-extension snapshot so
		/// the next Shift extension starts from the current selection, then raises
		/// selectionChanged.
		/// </summary>
		private void _selectionChanged()
		{
			if (dragging == false && (NSEvent.CurrentModifierFlags & NSEventModifierMask.DeviceIndependentModifierFlagsMask & NSEventModifierMask.ShiftKeyMask) == 0) commitExpandedSelection();
			if (selectionChanged != null) selectionChanged();
		}

		/// <summary>
		/// Marks every cell, including those of the trailing empty rows, and puts the focus on row
		/// 0, column 0.
		/// </summary>
		public void SelectAll()
		{
			selectionMatrix.SetAll(true);
			if (selectionChanged != null) _selectionChanged();

			selectionCursor = new BitMatrix.Coord(0, 0);
			SetNeedsDisplay();
		}

        /// <summary>
        /// Clears every bit and removes the focus, so arrow keys do nothing until a cell is clicked
        /// or selected again.
        /// </summary>
        public void ClearSelection()
		{
			selectionMatrix.SetAll(false);
			if (selectionChanged != null) _selectionChanged();

			selectionCursor = null;
			SetNeedsDisplay();
		}

		/// <summary>
		/// Besides the visible content area it also invalidates the scroll view's superview, where
		/// the fixed-column companion sits, so both show the new state.
		/// </summary>
		public void SetSelectedStateForCell(int row, int col, Boolean selected)
		{
			selectionMatrix.Set(row, col, selected);
			if (selectionChanged != null) _selectionChanged();
			SetNeedsDisplayInRect(EnclosingScrollView.ContentView.Bounds);
			EnclosingScrollView.Superview.SetNeedsDisplayInRect(EnclosingScrollView.Superview.Bounds);
		}

		/// <summary>
		/// Sets or clears every column of the row and redraws the whole grid.
		/// </summary>
		public void SetSelectedStateForRow(int row, Boolean selected)
		{
			selectionMatrix.SetRow(row, selected);
			if (selectionChanged != null) _selectionChanged();

			SetNeedsDisplay();
		}

		/// <summary>
		/// Sets or clears every row of the column, trailing empty rows included, and redraws the
		/// whole grid.
		/// </summary>
		public void SetSelectedStateForCol(int col, Boolean selected)
		{
			selectionMatrix.SetColumn(col, selected);
			if (selectionChanged != null) _selectionChanged();

			SetNeedsDisplay();
		}

		/// <summary>
		/// Return false before Populate has created selectionMatrix instead of failing.
		/// </summary>
		public Boolean GetSelectedStateForCell(int row, int col)
		{
			return selectionMatrix != null && selectionMatrix[row, col];
		}

		public Boolean GetSelectedStateForRow(int row)
		{
			return selectionMatrix != null && selectionMatrix.GetRowSelectedState(row);
		}

		public Boolean GetSelectedStateForColumn(int col)
		{
			return selectionMatrix != null && selectionMatrix.GetColumnSelectedState(col);
		}

		/// <summary>
		/// Reads selectionMatrix directly, so it needs Populate to have run; PerformDelete uses it
		/// to choose row deletion.
		/// </summary>
		public Boolean AllSelected
		{
			get
			{
				return selectionMatrix.AllSelected();
			}
		}

		public List<int> GetSelectedColumns()
		{
			return selectionMatrix.GetSelectedColumns();
		}

		public List<int> GetSelectedRows()
		{
			return selectionMatrix.GetSelectedRows();
		}

		public List<BitMatrix.Coord> GetSelectedCells()
		{
			return selectionMatrix.GetSelectedCells();
		}

		/// <summary>
		/// Drops the old tracking area and adds one over the new Bounds so mouse-moved events keep
		/// arriving; unlike the one made in init, this one does not ask for cursor updates.
		/// </summary>
		public override void ViewDidEndLiveResize()
		{
			base.ViewDidEndLiveResize();

			if (canSelectCells && !isTheFixedColumn)
			{
				if (trackingArea != null) RemoveTrackingArea(trackingArea);
				trackingArea = new NSTrackingArea(Bounds, (NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.InVisibleRect), this, null);
				AddTrackingArea(trackingArea);
			}

		}

		/// <summary>
		/// Grows gridContent with rows filled from headerContent defaults until the row exists,
		/// then sets only that cell's text; with 5 rows and row 7 requested, rows 5, 6 and 7 are
		/// added and row 7's text is replaced.
		/// </summary>
		public void SetValueForCell(nint row, int col, string newVal, TextStyle textStyle = null)
		{
			for (int r = gridContent.Count; r < row + 1; r++)
			{
				List<GridCellViewModelPackage> line = new List<GridCellViewModelPackage>();
				for (int c = 0; c < headerContent.Count; c++)
				{
					GridCellViewModelPackage header = headerContent[c];
					line.Add(new GridCellViewModelPackage
					{
						dataType = header.dataType,
						fieldType = header.fieldType,
						width = header.width,
						isEditable = header.isEditable,
						ItemList = header.ItemList,
						dateFormat = header.dateFormat,
						mppData = header.mppData,
						text = header.mppData == null ? "" : header.mppData.ToString(),
						textStyle = textStyle,
						datePickerShowsClock = header.datePickerShowsClock,
						negativeDuration = header.negativeDuration
					});
					// For date cells with a format, the default text becomes the date formatted
					// with it instead of the value's ToString text.
					if (line[c].mppData is MPPDate date && line[c].dateFormat != null)
						line[c].text = date.Date.ToString(line[c].dateFormat);
				}
				gridContent.Add(line);
			}
			gridContent[(int)row][col].text = newVal;
		}

		/// <summary>
		/// Used when code creates a grid directly, such as the fixed-column companion; it runs the
		/// same init as nib loading.
		/// </summary>
		public EditableGrid()
		{
			init();
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			init();
		}

		/// <summary>
		/// Registers the cell nib under the identifier GetViewForItem asks for and turns off the
		/// table's own visible selection, since selection lives in selectionMatrix.
		/// </summary>
		private void init()
		{
			RegisterNib(new NSNib("EditableGridCell", null), "EditableGridCell");

			RefusesFirstResponder = false;
			AllowsColumnSelection = false;
			AllowsEmptySelection = true;
			AllowsMultipleSelection = false;
			SelectionHighlightStyle = NSTableViewSelectionHighlightStyle.None;
			ColumnAutoresizingStyle = NSTableViewColumnAutoresizingStyle.LastColumnOnly;
			IntercellSpacing = new CGSize(0.0f, 4);

			// Reports double clicks only on the header (ClickedRow is -1), and only for columns
			// other than the first and the trailing filler column.
			this.DoubleClick += delegate (object sender, EventArgs e)
			{
				if (ClickedColumn > 0 && ClickedColumn < this.ColumnCount - 1 && ClickedRow == -1 && headerDoubleClicked != null) headerDoubleClicked((int)ClickedColumn);
			};

			// Puts an empty view in the corner above the vertical scroller in place of the table's
			// default corner view.
			CornerView = new NSView(Bounds);


			// Adds a tracking area over the grid so MouseMoved, MouseEntered and MouseExited get
			// called.
			if (canSelectCells && !isTheFixedColumn)
			{
				trackingArea = new NSTrackingArea(Bounds, (NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.CursorUpdate | NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.InVisibleRect), this, null);
				AddTrackingArea(trackingArea);
			}

			IntercellSpacing = new CGSize(1f, 1f); // We need 1 to differentiate the header from the first line of the table
		}


		/// <summary>
		/// AppKit asks the table through this selector whether a subview may become first responder
		/// for an event; answering true lets the field editors inside cells take focus when
		/// clicked.
		/// </summary>
		[Export("validateProposedFirstResponder:forEvent:")]
		public bool ValidateProposedFirstResponder1(NSResponder r, NSEvent e)
		{
			return true;
		}

		/// <summary>
		/// Lets the grid become first responder so it receives KeyDown for arrow keys, deletion and
		/// typing.
		/// </summary>
		public override bool AcceptsFirstResponder()
		{
			return true;
		}

		/// <summary>
		/// On a layer-backed grid the invalidation is also passed down to the layers of the
		/// subviews that overlap the rect.
		/// </summary>
		public override void SetNeedsDisplayInRect(CGRect invalidRect)
		{
			base.SetNeedsDisplayInRect(invalidRect);
			if (Layer != null) SetNeedsDisplayInRectRecursive(this, invalidRect);
		}

		/// <summary>
		/// Converts the rect into each child's coordinates and recurses, skipping children whose
		/// converted overlap has zero width and height; it stops at an EditableGridCell and does
		/// not go into the cell's own subviews.
		/// </summary>
		private void SetNeedsDisplayInRectRecursive(NSView view, CGRect invalidRect)
		{
			if (view.Layer != null) view.Layer.SetNeedsDisplayInRect(invalidRect);

			if (view is EditableGridCell) return;
			foreach (NSView v in view.Subviews)
			{
				CGRect viewRect = v.Frame;
				viewRect.Intersect(invalidRect);
				viewRect = view.ConvertRectToView(viewRect, v);
				if (viewRect.Width == 0 && viewRect.Height == 0) continue;
				SetNeedsDisplayInRectRecursive(v, viewRect);
			}
		}

        /// <summary>
        /// Needs gridContent and headerContent set and the grid inside a scroll view, since it
        /// reads EnclosingScrollView; it reloads rows only when the header is unchanged and
        /// rebuilds every column otherwise, restoring the scroll position in both cases.
        /// </summary>
        public void Populate()
		{
			// The matrix is created only on the first run; later runs resize the existing one so
			// its bits stay.
			if (canSelectCells || canSelectColumns || canSelectRows || canSelectMultipleCells) if (selectionMatrix == null) selectionMatrix = new BitMatrix(gridContent.Count, headerContent.Count);

			CGRect oldVisibleRect = this.EnclosingScrollView.DocumentVisibleRect;

			if (selectionChanged != null) selectionChanged();
			// A header counts as changed when the count differs or any entry differs in text,
			// height, field type, alignment, width or wrapping.
			if (!headerDirty && prevHeader != null) //we check first if header has changed since the last time we populated this
			{
				if (prevHeader.Count != headerContent.Count)
				{ //definetly we need to make the full populate
				    
					headerDirty = true;
				}
				if (!headerDirty)
				{
					for (int i = 0; i < prevHeader.Count; i++)
					{
						if (headerContent[i].text != prevHeader[i].text || headerContent[i].height != prevHeader[i].height ||
							headerContent[i].fieldType != prevHeader[i].fieldType || headerContent[i].textAlignment != prevHeader[i].textAlignment ||
							headerContent[i].width != prevHeader[i].width || headerContent[i].wraps != prevHeader[i].wraps)
						{
							headerDirty = true;
							break;
						}
					}
				}
				// Fast path: ReloadData asks the data source and delegate again, the matrix
				// follows RowCount (data plus trailing rows), and the old visible rect is scrolled
				// back into view.
				if (!headerDirty)
				{
					//trying to resolve performance... if header didn't change, do reload in a smarter way
					ReloadData();
					selectionMatrix.SetSize((int)RowCount, headerContent.Count);
					this.ScrollRectToVisible(oldVisibleRect);
				}
			}
			

            // Full rebuild: the delegate and data source stay detached while columns are removed
            // and added, and new ones are installed once the columns exist.
            if (headerDirty)
			{
				prevHeader = headerContent;
				if (canSelectMultipleCells) if (this.Window != null) this.Window.AcceptsMouseMovedEvents = true;
				AllowsColumnReordering = canReorderColumns;
				AllowsColumnResizing = canResizeColumns;
				Delegate = null;
				DataSource = null;
				// The header view is replaced by one headerHeight tall that keeps the old width;
				// the header menu is attached only while the grid is in a window.
				if (HeaderView != null)
				{
					HeaderView = new MyTableHeaderView(new CGRect(0, 0, HeaderView.Frame.Width, headerHeight));
				    if (Window != null)
					HeaderView.Menu = this.headerMenu;
				}
				

				if (this.Window != null) this.Window.MakeFirstResponder(this);
				while (ColumnCount > 0)
				{
					RemoveColumn(this.TableColumns()[0]);
				}
				// Each column gets its index as identifier and its width, title, wrapping and
				// first image from the header package; alignment 1 is left, 2 right and 3 center,
				// and any other value keeps the default.
				int k = 0;
				foreach (GridCellViewModelPackage pack in this.headerContent)
				{
					MyNSTableColumn col = new MyNSTableColumn(k.ToString());
					col.Width = (float)pack.width;
					col.ResizingMask = NSTableColumnResizing.UserResizingMask;
					col.HeaderCell = new MyTableHeaderCell();
					col.HeaderCell.Bordered = true;
				    col.HeaderCell.DrawsBackground = false;
                    col.HeaderCell.Title = pack.text;
					col.HeaderCell.Wraps = pack.wraps;
					if (pack.images != null && pack.images.Count > 0)
					{
						col.HeaderCell.Image = MacUtils.loadImageFromBundle("Images/Indicators/" + pack.images[0]);
					}
					switch (pack.textAlignment)
					{
						case 1:
							col.HeaderCell.Alignment = NSTextAlignment.Left;
							break;
						case 2:
							col.HeaderCell.Alignment = NSTextAlignment.Right;
							break;
						case 3:
							col.HeaderCell.Alignment = NSTextAlignment.Center;
							break;
					}
					AddColumn(col);
					// With a fixed first column, resizing column 0 also resizes the companion's
					// scroll view to the new width plus 2 and its only column to the new width.
					if (k == 0 && firstColumnIsFixed)
					{
						col.widthChanged = (nfloat w) => {
							fixedColumn.EnclosingScrollView.Frame = new CGRect(0, 0, w + 2, this.EnclosingScrollView.Frame.Height);
							fixedColumn.TableColumns()[0].Width = w;
						};
					}
					k++;
				}
				// Trailing filler column with a header of its own; it gets the width left to the
				// right of the last data column, cannot be reordered (ShouldReorder), and gets a
				// plain white view from GetViewForItem.
				NSTableColumn lastCol = new NSTableColumn(k.ToString());
				lastCol.Width = this.Bounds.Width - RectForColumn(this.ColumnCount - 1).Right;
				lastCol.MinWidth = 0;
				lastCol.MaxWidth = 0.01f;
				lastCol.ResizingMask = NSTableColumnResizing.Autoresizing;
				lastCol.HeaderCell = new MyTableHeaderCell();
				lastCol.HeaderCell.Bordered = true;
                lastCol.HeaderCell.DrawsBackground = false;
                lastCol.HeaderCell.Title = "";
				AddColumn(lastCol);

				DataSource = new GridViewDataSource();

				Delegate = new GridViewDelegate(this);

				// Resized after the data source is installed, so RowCount already counts the
				// trailing empty rows.
				selectionMatrix.SetSize((int)RowCount, headerContent.Count);
				this.ScrollRectToVisible(oldVisibleRect);
			}


			if (firstColumnIsFixed)
			{

				if (fixedColumn == null)
				{
					// The companion is built once; it refuses first responder so key events stay
					// with the main grid, and copies the grid lines and their color.
					fixedColumn = new EditableGrid
					{
						RefusesFirstResponder = true,
						isTheFixedColumn = true,
						canSelectCells = true
					};
					fixedColumn.gridContent = new List<List<GridCellViewModelPackage>>();
					fixedColumn.headerContent = new List<GridCellViewModelPackage> { headerContent[0] };
					fixedColumn.GridStyleMask = this.GridStyleMask;
					fixedColumn.GridColor = this.GridColor;

					MyScrollView scroll = new MyScrollView();

					// Each bounds change of the main clip view scrolls the companion to the same
					// vertical offset with x held at 0, so its rows stay level with the main
					// grid's rows.
					PostsBoundsChangedNotifications = true;
					NSNotificationCenter.DefaultCenter.AddObserver(NSView.BoundsChangedNotification, notif =>
					{
						scroll.ContentView.ScrollToPoint(new CGPoint(0, this.EnclosingScrollView.ContentView.Bounds.Top));
						scroll.ReflectScrolledClipView(scroll.ContentView);
					}, this.EnclosingScrollView.ContentView);

					scroll.BorderType = this.EnclosingScrollView.BorderType;
					scroll.DocumentView = fixedColumn;
					scroll.BackgroundColor = NSColor.Red;

					scroll.AutoresizingMask = NSViewResizingMask.HeightSizable | NSViewResizingMask.MaxXMargin;

					// The companion's scroll view goes into the same superview as the main scroll
					// view, made layer-backed, with a flexible height and right margin.
					this.EnclosingScrollView.Superview.WantsLayer = true;
					this.EnclosingScrollView.Superview.AddSubview(scroll);

				}

				// Each run refills the companion with header entry 0 and the first package of
				// every row; it holds the same package objects, so a change to one shows in both
				// grids after a reload.
				fixedColumn.headerContent.Clear();
				fixedColumn.headerContent.Add(headerContent[0]);
				fixedColumn.gridContent.Clear();
				foreach (List<GridCellViewModelPackage> line in this.gridContent)
				{
					fixedColumn.gridContent.Add(new List<GridCellViewModelPackage> { line[0] });
				}

			    // Copying headerDirty makes the companion rebuild its single column whenever the
			    // main grid rebuilds.
			    fixedColumn.headerHeight = headerHeight;
				fixedColumn.headerDirty = headerDirty;
                
			    fixedColumn.RowHeight = this.RowHeight;
				fixedColumn.Populate();

                // The companion is sized to the first column's width plus 2 and scrolled to the
                // main grid's current vertical offset right away, without waiting for a bounds
                // change.
                fixedColumn.EnclosingScrollView.Frame = new CGRect(this.EnclosingScrollView.Frame.Y, this.EnclosingScrollView.Frame.X, this.TableColumns()[0].Width + 2, this.EnclosingScrollView.Frame.Height);
				NSScrollView scr = fixedColumn.EnclosingScrollView;
				scr.ContentView.ScrollToPoint(new CGPoint(0, this.EnclosingScrollView.ContentView.Bounds.Top));
				scr.ReflectScrolledClipView(scr.ContentView);
			}

			// Cleared here so the next call takes the fast path unless the header changes.
			headerDirty = false;
		}
		/// <summary>
		/// Ends a drag; for a row move it removes the indicator line, clamps the drop row to
		/// gridContent.Count and passes rowMoveRequested the start row and the drop row minus one,
		/// so dragging row 3 and releasing over row 6 requests (3, 5).
		/// </summary>
		public override void MouseUp(NSEvent theEvent)
		{
			if (isTheFixedColumn) return;
			if (!AppDelegate.ProjectIsEditable && !AppDelegate.IsTableDefinitionGrid) return;
			if (dragging == true)
			{
				if (draggingForMovingRows == true)
				{
					if (draggingLineIndicator != null) draggingLineIndicator.RemoveFromSuperview();
					draggingForMovingRows = false;
					CGPoint location = this.ConvertPointFromView(theEvent.LocationInWindow, null);
					if (location.X == ColumnCount - 1) location.X--;//otherwise it might return the index of the last column - 1, till we remove the last column
					int row = (int)GetRow(location);
					if (row > this.gridContent.Count) row = this.gridContent.Count;
					if (rowMoveRequested != null) rowMoveRequested(draggingStartLocation.row, row - 1);
					else throw new NotImplementedException();
				}
				dragging = false;
				draggingStartLocation = null;
			}

		}

		/// <summary>
		/// Arrow by default; a crosshair over cells when cells can be selected; an I-beam over the
		/// focused editable cell; up-down arrows during a row-move drag or over a selected cell in
		/// the reorder column when one row is selected.
		/// </summary>
		protected virtual NSCursor cursorForEvent(NSEvent theEvent)
		{
			NSCursor ret = NSCursor.ArrowCursor;

			CGPoint tableLocation = ConvertPointFromView(theEvent.LocationInWindow, null);
			nint r = GetRow(tableLocation);
			nint c = GetColumn(tableLocation);
			// Column indexes at or past headerContent.Count belong to the filler column, which
			// keeps the arrow cursor.
			if (r != -1 && c != -1 && c < headerContent.Count)
			{
				EditableGridCell cell = GetView(c, r, false) as EditableGridCell;

				if (canSelectCells == true && cell != null) ret = NSCursor.CrosshairCursor;
				if (cell != null && cell.fieldEditor.isEditable && cell != null)
				{
					if (SelectionFocus != null && SelectionFocus.row == (int)r && SelectionFocus.col == (int)c) ret = NSCursor.IBeamCursor;
				}

				if (draggingForMovingRows == true || 
				    (r < this.gridContent.Count && 
				     dragging == false && 
				     c == canReorderRowsByDraggingColumn && 
				     GetSelectedStateForCell((int)r, (int)c) && 
				     GetSelectedRows()?.Count == 1 ))
				     ret = NSCursor.ResizeUpDownCursor;
			}
			return ret;
		}
		/// <summary>
		/// MouseMovingInGrid is raised even on the companion grid; the cursor that stays set is the
		/// one cursorForEvent returns.
		/// </summary>
		public override void MouseMoved(NSEvent theEvent)
		{
		    MouseMovingInGrid?.Invoke(theEvent);
			
			if (isTheFixedColumn) return;
			if (this.EnclosingScrollView.ConvertPointFromView(theEvent.LocationInWindow, null).Y < headerHeight) NSCursor.ArrowCursor.Set();
			var tempCursor = cursorForEvent(theEvent);
			tempCursor.Set();
		}
		/// <summary>
		/// Cursor rects are switched back on when the pointer leaves, after MouseEntered had
		/// switched them off so they could not reset the cursors MouseMoved sets.
		/// </summary>
		public override void MouseExited(NSEvent theEvent)
		{
			base.MouseExited(theEvent);

			Window.EnableCursorRects();
		}
		public override void MouseEntered(NSEvent theEvent)
		{
			base.MouseEntered(theEvent);
			
			Window.DisableCursorRects();
		}
		/// <summary>
		/// Table coordinates of the last mouse down; MouseDragged ignores drag events still at
		/// exactly this point.
		/// </summary>
		protected CGPoint draggingStartPoint = CGPoint.Empty;
		/// <summary>
		/// Records the start cell and whether it was selected, which MouseDragged needs to choose
		/// between a row move and extending a selection; the filler column and points outside cells
		/// are ignored.
		/// </summary>
		public override void MouseDown(NSEvent theEvent)
		{
		    _wasKeyPressed = false;
		    _wasEnteredByMouse = true;
			
			dragging = false;
			draggingForMovingRows = false;
			CGPoint tableLocation = ConvertPointFromView(theEvent.LocationInWindow, null);
		    draggingStartPoint = tableLocation;
			nint r = GetRow(tableLocation);
			nint c = GetColumn(tableLocation);
			if (r != -1 && c != -1 && c < ColumnCount - 1)
			{
				draggingStartLocation = new BitMatrix.Coord((int)r, (int)c);
				draggignStartLocationWasSelected = selectionMatrix.Get(draggingStartLocation.row, draggingStartLocation.col);
				EditableGridCell cell = GetView(c, r, false) as EditableGridCell;
				if (cell != null) {
				    // In the goals dialog ClickOnGrid is raised and the click handled at once,
				    // with no delay and no drag tracking.
				    if (IsProjectGoalsDialog) {
                        ClickOnGrid?.Invoke((int)r, (int)c, cell);
				        cell.PerformClick(theEvent);
                        return;
                    }
				    // A click on a selected cell waits one system double-click interval and is
				    // dropped if a drag started meanwhile, so dragging selected cells does not
				    // start editing; clicks on unselected cells act at once.
				    if (draggignStartLocationWasSelected)
				    {
				        draggingStartedMeanwhile = false;
				        if(CanDoubleClickOnCell)
				            Invoke(() =>
				            {
				                if (!draggingStartedMeanwhile) cell.PerformClick(theEvent);
				            }, NSEvent.DoubleClickInterval);
				    }
				    else cell.PerformClick(theEvent);
				    cursorForEvent(theEvent).Set();
				}
					
			}
		}
		
		
		/// <summary>
		/// Black bar, 3 points high, shown in the superview during a row-move drag to mark the drop
		/// position; MouseUp removes it.
		/// </summary>
		protected CustomBackgroundNSView draggingLineIndicator;
		protected Boolean dragging = false;
		private Boolean draggingForMovingRows = false;
		protected ValdeTra.BitMatrix.Coord draggingStartLocation = null;
		private Boolean draggignStartLocationWasSelected = false;
		
		/// <summary>
		/// Cleared by MouseDown on a selected cell and set by any drag that moved, so the delayed
		/// click in MouseDown knows whether to run.
		/// </summary>
		protected Boolean draggingStartedMeanwhile = false;

		/// <summary>
		/// The first moved drag event turns dragging on; later ones either move the row indicator
		/// or extend a rectangular selection from the start cell to the cell under the pointer.
		/// </summary>
		public override void MouseDragged(NSEvent theEvent)
		{
			if (isTheFixedColumn) return;
		    if (!AppDelegate.ProjectIsEditable && !AppDelegate.IsTableDefinitionGrid) return;
		    CGPoint cp = this.ConvertPointFromView(theEvent.LocationInWindow, null);
		    if (draggingStartPoint == cp) return;
		    draggingStartedMeanwhile = true;
            if (dragging == false)
			{
				dragging = true;
				if (draggingStartLocation != null)
				{
					if (draggingStartLocation.col == -1 || draggingStartLocation.row == -1)
					{
						dragging = false;
						draggingStartLocation = null;
                        return;
					}
				}
			}

            CGPoint currentPoint = this.ConvertPointFromView(theEvent.LocationInWindow, null);
			if (currentPoint.X == ColumnCount - 1) currentPoint.X--;//otherwise it might return the index of the last column - 1, till we remove the last column
			int row = (int)GetRow(currentPoint);
            int col = (int)GetColumn(currentPoint);

            if (draggingStartLocation != null) {
                // Row-move mode starts when the drag began in the reorder column on a selected
                // cell and GetSelectedRows reports exactly one row.
                if (canReorderRowsByDraggingColumn == draggingStartLocation.col && draggignStartLocationWasSelected && GetSelectedRows()?.Count == 1) {
                    if (draggingForMovingRows == false) {
                        draggingForMovingRows = true;
                        List<int> selectedRows = GetSelectedRows();
                        // Entering row-move mode selects the whole of each selected row; the focus
                        // stays where it was if that cell is still selected, otherwise it goes to
                        // column 1 of the first selected row.
                        BitMatrix.Coord currentFocus = new BitMatrix.Coord(this.SelectionFocus.row,this.SelectionFocus.col);
                        ClearSelection();
                        foreach (int r in selectedRows) {
                            SetSelectedStateForRow(r, true);
                        }
                        if (GetSelectedStateForCell(currentFocus.row, currentFocus.col)) this.SelectionFocus = currentFocus;
                        else this.SelectionFocus = new BitMatrix.Coord(selectedRows[0], 1);
                        draggingLineIndicator = new CustomBackgroundNSView();
                        draggingLineIndicator.backgroundColor = NSColor.Black;
                        Superview.AddSubview(draggingLineIndicator);
                    }
                    // The drop row is clamped to gridContent.Count, so a row cannot be dropped
                    // among the trailing empty rows; with RowHeight 20, spacing 1 and row 4, the
                    // bar's y is 4 * 21 - 1 = 83.
                    if (row > this.gridContent.Count)
                        row = this.gridContent.Count;
                    draggingLineIndicator.Frame = new CGRect(0, ((float)row) * (RowHeight + this.IntercellSpacing.Height) - 1, this.Bounds.Width, 3);
                    cursorForEvent(theEvent).Set();
                    return;
                }
                // Only drags over a real cell extend the selection, and only when several cells
                // may be selected.
                if (canSelectMultipleCells && row >= 0 && col >= 0)
                    expandSelection(draggingStartLocation, new BitMatrix.Coord(row, col));
            }
			cursorForEvent(theEvent).Set();
		}

		/// <summary>
		/// Takes the distinct data rows that have any selected cell and removes them from the
		/// highest index down, so earlier indexes stay valid: with rows 2 and 5 selected, row 5
		/// goes first, then row 2.
		/// </summary>
		public virtual void DeleteSelectedRows()
		{
		    if (!CanDelete) return;
			var s = selectionMatrix.GetSelectedCells().Where(cell => cell.row < gridContent.Count).OrderByDescending(cell => cell.row).Select(cell => cell.row).Distinct();
			foreach (var t in s)
			{
				if (t < gridContent.Count) gridContent.RemoveAt(t);
			}
			ReloadData();
		}
		public virtual void DeleteSelectedColumns()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Deletes rows when GetSelectedColumns returns null or everything is selected and deletes
		/// columns otherwise, then raises selectionDeleted; nothing happens while CanDelete is
		/// false.
		/// </summary>
		public void PerformDelete()
		{
		    if (!CanDelete) return;
			if (GetSelectedColumns() == null || AllSelected) DeleteSelectedRows();
			else DeleteSelectedColumns();

			if(selectionDeleted != null) selectionDeleted();
		}

		/// <summary>
		/// Keys PerformKeyDown does not consume go on to NSTableView's own handling.
		/// </summary>
		public override void KeyDown(NSEvent theEvent)
		{
		    _wasKeyPressed = true;
		    _wasEnteredByMouse = false;
			if (PerformKeyDown(theEvent)) return;


			base.KeyDown(theEvent);
		}

        /// <summary>
        /// Moves the existing focus object to the given cell, selects only that cell and scrolls
        /// its row into view; it does nothing without a focus and does not raise selectionChanged.
        /// </summary>
        public void SelectCell(int row, int col) {
            if (selectionCursor != null) {
                selectionCursor.row = row;
                selectionCursor.col = col;
                selectionMatrix.SetAll(false);
                selectionMatrix.Set(selectionCursor.row, selectionCursor.col, true);
                 base.SetNeedsDisplay();
                 ScrollRowToVisible(selectionCursor.row);
            }
        }

		/// <summary>
		/// Returns true when it consumed the key; the first block starts editing on typed input,
		/// the second moves the focus with the arrow keys or deletes.
		/// </summary>
		public bool PerformKeyDown(NSEvent theEvent)
		{
            NSEventModifierMask modifiers = NSEvent.CurrentModifierFlags & NSEventModifierMask.DeviceIndependentModifierFlagsMask;
            if (currentlyEdditedCellLocation == null || IsProjectGoalsDialog){ //don't allow keyboard selection while editing
                // Typing starts editing only for a letter or digit with no modifier other than
                // Shift or Caps Lock, when editing is allowed, a cell has focus, its editor is
                // editable, and either its column header or its row package is editable.
                if (theEvent.Characters.ToLower().Length > 0 && Char.IsLetterOrDigit(theEvent.CharactersIgnoringModifiers.ToLower(), 0) && canEdit && (modifiers & ~NSEventModifierMask.ShiftKeyMask & ~NSEventModifierMask.AlphaShiftKeyMask) == 0 && selectionCursor != null && (GetView(selectionCursor.col, selectionCursor.row, true) as EditableGridCell).fieldEditor.isEditable && (headerContent[selectionCursor.col].isEditable || (selectionCursor.row < gridContent.Count && gridContent[selectionCursor.row][selectionCursor.col] != null && gridContent[selectionCursor.row][selectionCursor.col].isEditable)))
                {
                    if (selectionCursor == null) return false;
                    selectionMatrix.SetAll(false);
                    selectionMatrix.Set(selectionCursor.row, selectionCursor.col, true);
                    SetNeedsDisplay();
                    ScrollRowToVisible(selectionCursor.row);
                    ScrollColumnToVisible(selectionCursor.col);
                    EditableGridCell cell = GetView(selectionCursor.col, selectionCursor.row, false) as EditableGridCell;
                    // The typed characters sit in the placeholder label while StartEditing runs,
                    // and the label gets its old text back once StartEditing returns.
                    String oldStringValue = cell.fieldEditor.StringValue;
                    cell.fieldEditor.placeHolderLabel.StringValue = theEvent.Characters;
                    if (canEdit && cell.fieldEditor.parentFile == null && parentFile != null) cell.fieldEditor.parentFile = parentFile;
                    if (IsProjectGoalsDialog) {
                        MovingWithKeys?.Invoke(theEvent);
                    }
                    cell.fieldEditor.StartEditing();
                    cell.fieldEditor.placeHolderLabel.StringValue = oldStringValue;
                    return true;
                }
            }            
            if (currentlyEdditedCellLocation == null || IsProjectGoalsDialog){ //don't allow keyboard selection while editing
                if (selectionCursor == null) return false;
                int newRow = selectionCursor.row;
                int newCol = selectionCursor.col;
                Boolean didMove = false;
                // Left stops at column 0, right at the last data column, up at row 0, and down at
                // the last row of RowCount, trailing empty rows included.
                if (theEvent.KeyCode == 123) //left arrow
                {
                    if (selectionCursor.col > 0)
                    {
                        didMove = true;
                        newCol--;
                    }
                }
                
                if (theEvent.KeyCode == 126) //up
                {
                    if (selectionCursor.row > 0)
                    {
                        didMove = true;
                        newRow--;
                    }
                }
                if (theEvent.KeyCode == 125) //down
                {
                    if (selectionCursor.row < RowCount - 1)
                    {
                        didMove = true;
                        newRow++;
                    }
                }
                if (theEvent.KeyCode == 124) //right
                {
                    if (selectionCursor.col < headerContent.Count - 1)
                    {
                        didMove = true;
                        newCol++;
                    }
                }
                if (didMove)
                {
                    // Without Shift or Command the selection becomes the single target cell; with
                    // Shift it extends from the anchor, so Shift+Down twice from (3,2) first
                    // selects rows 3 to 4 and then rows 3 to 5 of column 2; with Command alone the
                    // key is consumed and the selection stays.
                    if ((modifiers & (NSEventModifierMask.ShiftKeyMask | NSEventModifierMask.CommandKeyMask)) == 0)
                    {
                        DeselectAll();
                        selectionCursor = new BitMatrix.Coord(newRow, newCol);
                        SetSelectedStateForCell(newRow, newCol, true);
                    }
                    else if ((modifiers & NSEventModifierMask.ShiftKeyMask) == NSEventModifierMask.ShiftKeyMask)
                    {
                        expandSelection(selectionCursor, new BitMatrix.Coord(newRow, newCol));
                    }
                    ScrollRowToVisible(selectionCursor.row);
                    ScrollColumnToVisible(selectionCursor.col);
                    return true;
                }
                if (theEvent.KeyCode == 51 || theEvent.KeyCode == 117) //del or forward del
                {
                    PerformDelete();
                    return true;
                }
            }
            return false;
		}

		/// <summary>
		/// Takes first responder back from any cell editor and forgets the edited cell; nothing
		/// changes while the grid is not in a window.
		/// </summary>
		public void EndEditing()
		{
			if (this.Window != null)
			{

				this.Window.MakeFirstResponder(this);
				currentlyEdditedCellLocation = null;

			}
		}

		/*
		 * 
		 * The following implicit NSTableView methods might behave unexpectable.
		 * For now it's advised not to use them.
		 */

		[Obsolete("Use GetSelectedStateForRow instead", true)]
		public override Boolean IsRowSelected(nint row)
		{
			// This reports NSTableView's own row selection, which SelectionShouldChange keeps
			// unchanged, not selectionMatrix; with the error flag on the Obsolete attribute, C#
			// calls to it do not compile.
			return base.IsRowSelected(row);
		}
		[Obsolete("Use GetSelectedStateForColumn instead")]
		public override Boolean IsColumnSelected(nint column)
		{
			// Also reports NSTableView's own column selection rather than selectionMatrix; this
			// Obsolete attribute only warns.
			return base.IsColumnSelected(column);
		}
		/// <summary>
		/// Menu Select All: selects every cell only when a current document exists and its rights
		/// check allows select-all.
		/// </summary>
		public override void SelectAll(Foundation.NSObject sender)
		{
		    if (MyDocument.CurrentDocument != null && MyDocument.CurrentDocument.CheckRightsForFunc (MppPlusUtils.ToggleableFunctionalities.selectall)) {
                this.SelectAll();
            }
		}
		/// <summary>
		/// Both DeselectAll forms clear the matrix-based selection and the focus instead of the
		/// table's own selection.
		/// </summary>
		public void DeselectAll()
		{
			this.ClearSelection();
		}

		public override void DeselectAll(NSObject sender)
		{
			this.ClearSelection();
		}

		[Obsolete("Use SetSelectedStateForColumn instead")]
		public override void DeselectColumn(nint column)
		{
			base.DeselectColumn(column);
		}

		[Obsolete("Use SetSelectedStateForRow instead")]
		public override void DeselectRow(nint row)
		{
			base.DeselectRow(row);
		}

		[Obsolete("Just don't...",true)]
		public override void EditColumn(nint column, nint row, NSEvent theEvent, Boolean select)
		{
			base.EditColumn(column, row, theEvent, select);
		}

		[Obsolete("Use EndEditing() instead", true)]
		public override void EndEditing(NSText textObj)
		{
			base.EndEditing(textObj);
		}

		[Obsolete("Use SetSelectedStateForColumn instead", true)]
		public override void SelectColumns(NSIndexSet indexes, Boolean byExtendingSelection)
		{
			base.SelectColumns(indexes, byExtendingSelection);
		}

		[Obsolete("Use SetSelectedStateForCell instead", true)]
		public override void SelectCell(NSCell aCell)
		{
			base.SelectCell(aCell);
		}

		[Obsolete("Use SetSelectedStateForRow instead", true)]
		public override void SelectRows(NSIndexSet indexes, Boolean byExtendingSelection)
		{
			base.SelectRows(indexes, byExtendingSelection);
		}

		/// <summary>
		/// With a fixed first column, points within the first column's width from the visible left
		/// edge count as column 0, because the companion covers that strip; with the visible rect
		/// starting at 300 and a width of 120, x 350 gives column 0.
		/// </summary>
		public override nint GetColumn(CGPoint point)
		{
			if (firstColumnIsFixed && point.X <= this.VisibleRect().Left + headerContent[0].width) return 0;
			return base.GetColumn(point);
		}

		/// <summary>
		/// Selection as it was when a Shift extension began, and the anchor it began from; each
		/// extension step restores this snapshot and applies a fresh rectangle, so pulling back
		/// shrinks the selection.
		/// </summary>
		private ValdeTra.BitMatrix selectionWhenExpandingStarted = null;
		private ValdeTra.BitMatrix.Coord selectionExpansionStartedFrom = null;

		/// <summary>
		/// Marks the rectangle between the anchor and the target: from (2,1) to (4,3) it selects
		/// rows 2 to 4 in columns 1 to 3 and puts the focus on (4,3).
		/// </summary>
		private void expandSelection(ValdeTra.BitMatrix.Coord from, ValdeTra.BitMatrix.Coord to)
		{
			if (selectionWhenExpandingStarted == null)
			{
				selectionWhenExpandingStarted = this.selectionMatrix.Clone();
				selectionExpansionStartedFrom = from;
			}
			else
			{
				this.selectionMatrix = this.selectionWhenExpandingStarted.Clone();
				from = selectionExpansionStartedFrom;
			}

			int minCol = Math.Min(from.col, to.col);
			int maxCol = Math.Max(from.col, to.col);
			int minRow = Math.Min(from.row, to.row);
			int maxRow = Math.Max(from.row, to.row);


			for (int c = minCol; c < maxCol + 1; c++)
			{
				// When the row span equals RowCount the whole column is set, as with header
				// Shift-clicks, which pass row 0 and row RowCount.
				if (maxRow - minRow == this.RowCount) this.selectionMatrix.SetColumn(c, true);
				else
				{
					for (int r = minRow; r < maxRow + 1; r++)
					{
						this.selectionMatrix.Set(r, c, true);
					}
				}
			}
			// The target object itself becomes the focus, not a copy.
			selectionCursor = to;

			if (selectionChanged != null) _selectionChanged();
			this.SetNeedsDisplay();
		}

		/// <summary>
		/// Ends a Shift extension session; the next expandSelection takes a new snapshot and
		/// anchor.
		/// </summary>
		private void commitExpandedSelection()
		{
			selectionWhenExpandingStarted = null;
			selectionExpansionStartedFrom = null;
		}

		/// <summary>
		/// Writes the header and every non-empty data row as lines joined by the current culture's
		/// list separator, with commas in text turned into spaces; with ";" as separator a header
		/// of Name and Start gives "Name;Start".
		/// </summary>
		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			string separator = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator;
			if (headerContent.Count > 0)
			{
				sb.Append(headerContent[0].text.Replace(",", " "));
				for (int i = 1; i < headerContent.Count; i++)
				{
					sb.Append(separator);
					sb.Append(headerContent[i].text.Replace(",", " "));
				}
				sb.Append(Environment.NewLine);
			}
			foreach (List<GridCellViewModelPackage> line in gridContent)
			{
				if (line.Count == 0) continue;
				sb.Append(line[0].text.Replace(",", " "));
				for (int i = 1; i < line.Count; i++)
				{
					sb.Append(separator);
					sb.Append(line[i].text.Replace(",", " "));
				}
				sb.Append(Environment.NewLine);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Row count is the data rows plus trailingEmptyRowsCount while canAppend is true: 12 rows
		/// with 20 trailing gives 32.
		/// </summary>
		public class GridViewDataSource : NSTableViewDataSource
		{
			public override nint GetRowCount(NSTableView tableView)
			{
				return (tableView as EditableGrid).gridContent.Count + ((tableView as EditableGrid).canAppend ? (tableView as EditableGrid).trailingEmptyRowsCount : 0);
			}
		}

		/// <summary>
		/// Header view that remembers the last column hit-tested, mapping the fixed first column's
		/// strip to column 0 the same way EditableGrid.GetColumn does.
		/// </summary>
		public class MyTableHeaderView : NSTableHeaderView
		{
		    public nint lastClickedColumn = 0;
		    
			EditableGrid grid { get { return this.TableView as EditableGrid; } }

			public MyTableHeaderView(CGRect r) : base(r)
			{
			}

			/// <summary>
			/// Gives a menu only for data columns, storing the column in the window's document as
			/// menuForColumn first; the filler column and points outside columns get no menu.
			/// </summary>
			public override NSMenu MenuForEvent(NSEvent theEvent)
			{
				var tableCell = TableView.GetColumn(ConvertPointFromView(theEvent.LocationInWindow, null));
				if (tableCell > -1 && tableCell < TableView.ColumnCount - 1)
				{
					MyDocument doc = NSDocumentController.SharedDocumentController.DocumentForWindow(this.Window) as MyDocument;
					if (doc != null) doc.menuForColumn = (int)tableCell;
					return base.MenuForEvent(theEvent);
				}
				return null;
			}

			public override nint GetColumn(CGPoint point)
			{
				if (grid.firstColumnIsFixed && point.X <= this.VisibleRect().Left + grid.headerContent[0].width) lastClickedColumn = 0;
				else lastClickedColumn = base.GetColumn(point);
				return lastClickedColumn;
			}
		}

		/// <summary>
		/// Table delegate that keeps NSTableView's own selection still, mirrors column resizes and
		/// moves into headerContent and gridContent, handles header clicks, and builds every cell
		/// view.
		/// </summary>
		private class GridViewDelegate : NSTableViewDelegate
		{
		    private EditableGrid grid;

			public GridViewDelegate(EditableGrid grid)
			{
			    this.grid = grid;
			}

			/// <summary>
			/// Returning false keeps NSTableView's row selection from ever changing; all selection
			/// lives in selectionMatrix.
			/// </summary>
			public override bool SelectionShouldChange(NSTableView tableView)
			{
				return false;
			}

			/// <summary>
			/// The first column and the trailing filler column can neither be moved nor be a drop
			/// target.
			/// </summary>
			public override bool ShouldReorder(NSTableView tableView, nint columnIndex, nint newColumnIndex)
			{
				return grid.canReorderColumns == true && columnIndex != 0 && newColumnIndex != 0 && columnIndex != tableView.ColumnCount - 1 && newColumnIndex != tableView.ColumnCount - 1;
			}

			/// <summary>
			/// Finds the resized column by identity, ignores the filler column, and stores the new
			/// width back into its header package, truncated to a whole number.
			/// </summary>
			public override void ColumnDidResize(NSNotification notification)
			{
				NSTableColumn resizedColumn = notification.UserInfo.ObjectForKey(new NSString("NSTableColumn")) as NSTableColumn;
				int index = Array.IndexOf(grid.TableColumns(), resizedColumn);
			    if (index >= grid.headerContent.Count) return;
				grid.headerContent[index].width = (int)resizedColumn.Width;
				if (index < grid.headerContent.Count && grid.columnResized != null) grid.columnResized(index);

				// Resizing a fixed first column also resizes the companion and marks the header
				// dirty, so the next Populate rebuilds the columns.
				if (grid.firstColumnIsFixed && index == 0)
				{
					grid.headerDirty = true;
					grid.fixedColumn.TableColumns()[0].Width = resizedColumn.Width;
                    grid.fixedColumn.EnclosingScrollView.Frame = new CGRect(grid.EnclosingScrollView.Frame.Y, grid.EnclosingScrollView.Frame.X, resizedColumn.Width + 2, grid.EnclosingScrollView.Frame.Height);
				}
			}

			/// <summary>
			/// Moves the header package and the same cell in every row from the old index to the
			/// new one, then rebuilds; moving 2 to 4 takes index 2 out and inserts it at 4,
			/// shifting entries 3 and 4 left by one.
			/// </summary>
			public override void ColumnDidMove(NSNotification notification)
			{
				int newColumnIndex = (int)(notification.UserInfo.ObjectForKey(new NSString("NSNewColumn")) as NSNumber);
				int prevColumnIndex = (int)(notification.UserInfo.ObjectForKey(new NSString("NSOldColumn")) as NSNumber);

				var hcopy = grid.headerContent[prevColumnIndex];
				grid.headerContent.RemoveAt(prevColumnIndex);
				grid.headerContent.Insert(newColumnIndex, hcopy);
				grid.headerDirty = true;

				foreach (List<GridCellViewModelPackage> line in grid.gridContent)
				{
					var tmpc = line[prevColumnIndex];
					line.RemoveAt(prevColumnIndex);
					line.Insert(newColumnIndex, tmpc);
				}
				if (grid.columnMoved != null && grid.canReorderColumns) grid.columnMoved(prevColumnIndex, newColumnIndex);
				// A full Populate rebuilds the columns, so their identifiers match their positions
				// again.
				grid.Populate();

			}

			/// <summary>
			/// A click recorded as column 0 by the header view, such as on the fixed strip, is
			/// treated as a click on the first column; clicking column 0 selects all.
			/// </summary>
			public override void DidClickTableColumn(NSTableView tableView, NSTableColumn tableColumn)
			{
				if ((grid.HeaderView as MyTableHeaderView).lastClickedColumn == 0) tableColumn = tableView.TableColumns()[0];
				if (grid.canSelectColumns == true)
				{
					int columnIndex = Array.IndexOf(grid.TableColumns(), tableColumn);
					if (columnIndex > 0 && columnIndex < grid.headerContent.Count)
					{
						// Caps Lock is masked out; a plain click replaces the selection with the
						// column, Command adds the column, and Shift extends from the focused
						// column to the clicked one.
						NSEventModifierMask modifiers = NSEvent.CurrentModifierFlags & NSEventModifierMask.DeviceIndependentModifierFlagsMask & ~NSEventModifierMask.AlphaShiftKeyMask;
						if (modifiers == 0) grid.ClearSelection();
						if (modifiers == NSEventModifierMask.CommandKeyMask || modifiers == 0)
						{
							grid.selectionCursor = new BitMatrix.Coord(0, columnIndex);
							grid.SetSelectedStateForCol(columnIndex, true);
						}
						else if (modifiers == NSEventModifierMask.ShiftKeyMask)
						{
							if (grid.selectionCursor != null)
							{
								// Shift path: restores any snapshot, ends the session, selects
								// whole columns from the focused column to the clicked one, then
								// puts the focus back on its old cell and makes that cell the new
								// anchor.
								if (grid.selectionWhenExpandingStarted != null) grid.selectionMatrix = grid.selectionWhenExpandingStarted.Clone();
								grid.selectionWhenExpandingStarted = null;
								grid.selectionExpansionStartedFrom = null;
								BitMatrix.Coord curs = new BitMatrix.Coord(grid.selectionCursor.row, grid.selectionCursor.col);

								grid.expandSelection(new BitMatrix.Coord(0, grid.selectionCursor.col), new BitMatrix.Coord((int)tableView.RowCount, columnIndex));
								grid.selectionCursor = curs;
								grid.selectionExpansionStartedFrom = curs;

								int minC = Math.Min(grid.selectionCursor.col, columnIndex);
								int maxC = Math.Max(grid.selectionCursor.col, columnIndex);
								for (int c = minC; c < maxC + 1; c++)
								{
									grid.selectionMatrix.SetColumn(c, true);
								}
								grid.SetNeedsDisplay();
								if (grid.selectionChanged != null) grid._selectionChanged();
							}
							else
							{
								grid.selectionCursor = new BitMatrix.Coord(0, columnIndex);
								grid.SetSelectedStateForCol(columnIndex, true);
							}
						}
					}
					else if (columnIndex == 0) grid.SelectAll();
				}
			}



			/************************************************GRID VIEW DELEGATE*******************************************************************************/
			public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
			{

				// Finds the column by identity; unknown columns get no view, and the filler column
				// gets a reused or new plain white view.
				int col = Array.IndexOf(tableView.TableColumns(), tableColumn);
				if (col == -1) return null;

				if (col == tableView.ColumnCount - 1)
				{
					NSView view = tableView.MakeView("emptyCell", tableView);
					if (view == null) view = new CustomBackgroundNSView { backgroundColor = NSColor.White, Identifier = "emptyCell" };
					return view;
				}


				// Stays null for the trailing empty rows, which are built from the header instead.
				GridCellViewModelPackage cellPackage = null;
				if (row < grid.gridContent.Count) cellPackage = grid.gridContent[(int)row][col];
				// Views come from a reuse queue and may carry another cell's state, so every
				// property below is reset before use.
				EditableGridCell ret = tableView.MakeView("EditableGridCell", this) as EditableGridCell;


				//we start from zero every time so we can reinit everything in case we pick a reused cell
				ret.Frame = new CGRect(0, 0, (nfloat)grid.headerContent[col].width, grid.RowHeight);
				ret.grid = grid;
				ret.row = (int)row;
				ret.col = (int)col;
				ret.backgroundColor = NSColor.White;
				ret.colapseExpand.Hidden = true;
				ret.colapseExpand.Enabled = false;
				ret.colapseExpand.Frame = new CGRect(-10, -10, 0, 0);

				ret.fieldEditor.Hidden = true;
				ret.indicatorsView.Hidden = true;
				ret.clickedIndicator = null;
				ret.cellPackage = cellPackage;

				

				if (cellPackage != null)
				{
					ret.fieldEditor.fieldType = cellPackage.fieldType; //this is set in order to distinguis when we need to open a link or an attachment or an email
                    if (tableView is EditableGrid editableGrid)
                    {
                        ret.fieldEditor.IsForPredecessors = editableGrid.IsPredecessorsGrid;
                    }
				}

				// Empty row: the editor takes its type, lists and formats from the column header,
				// and editability from the grid's CanEdit.
				if (cellPackage == null) //empty row
				{
					GridCellViewModelPackage cell = grid.headerContent[col];

					ret.Frame = new CoreGraphics.CGRect(0, 0, (float)tableColumn.Width, grid.RowHeight);
					//first, set editable status
					ret.fieldEditor.isEditable = (tableView as EditableGrid).CanEdit;
					ret.fieldEditor.Frame = ret.Bounds;
					ret.fieldEditor.SetText("");

					ret.fieldEditor.mppDataType = cell.dataType;
					ret.fieldEditor.fieldType = cell.fieldType;
					ret.fieldEditor.parentFile = (tableView as EditableGrid).parentFile;
					ret.fieldEditor.ItemList = cell.ItemList;
					ret.fieldEditor.IsListStrict = cell.isListStrict;
					ret.fieldEditor.DateFormat = cell.dateFormat;
					ret.fieldEditor.datePickerShowsClock = cell.datePickerShowsClock;
					ret.fieldEditor.negativeDuration = cell.negativeDuration;

					ret.fieldEditor.AllowsCommaSeparatedItems = cell.AllowsCommaSeparatedItems;
					// Default values: a duration of 1 day, today's date at the file's default
					// start time (08:00 gives today at 08:00), 0 percent, or otherwise a field
					// from CreateField with itemsType.
					switch (ret.fieldEditor.mppDataType)
					{
						case MPPFieldType.MPPDuration:
							ret.fieldEditor.mppData = new MPPDuration(ret.fieldEditor.parentFile, 1, TimeUnitsEnum.Day, true, false);
							break;
						case MPPFieldType.MPPDate:
							// Needs parentFile set on the grid, since the default start time is
							// read from it.
							DateTime initDateTime = ret.fieldEditor.parentFile.DateTimeSettings.DefaultStartTimeAsDate;
							DateTime now = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, initDateTime.Hour, initDateTime.Minute, initDateTime.Second, initDateTime.Millisecond);
							ret.fieldEditor.mppData = new MPPDate(ret.fieldEditor.parentFile, now);
							break;
						case MPPFieldType.MPPPercent:
							ret.fieldEditor.mppData = new MPPPercent(ret.fieldEditor.parentFile, 0);
							break;
						default:
							ret.fieldEditor.mppData = MPPField.CreateField(ret.fieldEditor.parentFile, (tableView as EditableGrid).itemsType, ret.fieldEditor.fieldType, "", true);
							break;
					}

					ret.fieldEditor.PopupContainer = grid;

					// Without an editingEnded handler, the edit creates rows up to this one
					// through SetValueForCell, stores the editor's value object in the cell and
					// reloads.
					ret.fieldEditor.editingEnded = (newVal) =>
					{
						grid.EndEditing();
						if (grid.editingEnded != null) grid.editingEnded((int)row, (int)col, newVal);
						else
						{
							grid.SetValueForCell(row, col, newVal);
							grid.gridContent[(int)row][col].mppData = ret.fieldEditor.mppData;
							tableView.ReloadData();

						}

					};

					// These two callbacks keep currentlyEdditedCellLocation in step with the
					// editor, which PerformKeyDown and PerformClick read.
					ret.fieldEditor.editingStarted = () =>
					{
						grid.currentlyEdditedCellLocation = new BitMatrix.Coord((int)row, (int)col);
					};
					ret.fieldEditor.editorClosed = () =>
					{
						grid.currentlyEdditedCellLocation = null;
					};

					ret.fieldEditor.Hidden = false;

				}
				else
				{
					// Indicator cell: icons and tooltip come from GridViewModel.getIndicators and
					// are laid out left to right 4 points apart, so three 16-point icons sit at x
					// 0, 20 and 40.
					if (cellPackage.images != null) //the cell will contain indicators
					{
						ret.Frame = new CoreGraphics.CGRect(0, 0, (float)tableColumn.Width, grid.RowHeight);
						ImagesAndTooltipsCollection indicators = GridViewModel.getIndicators(cellPackage.column, cellPackage.mppItem, AppDelegate.lang);
						List<NSImage> iconImages = GetIndicators(indicators.GetImages());
						string tooltipInd = indicators.GetTooltipString();
						if (!string.IsNullOrWhiteSpace(tooltipInd))
							ret.indicatorsView.ToolTip = tooltipInd;

						var previousFrameValue = ret.Frame;


						//compute actual frame for the cell
						ret.Frame = new CGRect(0, 0, (iconImages[0].Size.Width + 4) * iconImages.Count, ret.Frame.Height);
						ret.indicatorsView.Frame = ret.Frame;
						switch (cellPackage.textAlignment)
						{
							case 1:
								ret.indicatorsView.AutoresizingMask = (NSViewResizingMask.HeightSizable | NSViewResizingMask.MaxXMargin);
								break;
							case 2:
								ret.indicatorsView.AutoresizingMask = (NSViewResizingMask.HeightSizable | NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinXMargin);
								break;
							case 3:
								ret.indicatorsView.AutoresizingMask = (NSViewResizingMask.HeightSizable | NSViewResizingMask.MinXMargin);
								break;
						}
						ret.Frame = previousFrameValue;

						/*** remove all the images from this cell first ***/
						while (ret.indicatorsView.Subviews.Length > 0)
							ret.indicatorsView.Subviews[0].RemoveFromSuperview();
						
						int k = 0;
						for (int i = 0; i < iconImages.Count; i++)
						{
							NSImage image = iconImages[i];
							ret.indicatorsView.AddSubview(new NSImageView(new CGRect(((k) * (image.Size.Width+4)) , 0	, image.Size.Width, ret.Bounds.Height))
							{
								Image = iconImages[i]
							});
							k++;
						}
						ret.clickedIndicator = grid.clickedIndicator;
						ret.indicatorsView.Hidden = false;
					}
					else if (!string.IsNullOrEmpty(cellPackage.barImage))
                    {
						ret.Frame = new CoreGraphics.CGRect(0, 0, (float)tableColumn.Width, grid.RowHeight);
                        if (grid.IsProjectGoalsDialog)
                        {
                            while (ret.indicatorsView.Subviews.Length > 0)
						        ret.indicatorsView.Subviews[0].RemoveFromSuperview();
                            int indicatorRowSize = (int)grid.RowHeight - 2;
                            NSImageView indicatorsList = new NSImageView(new CoreGraphics.CGRect(((float)tableColumn.Width - indicatorRowSize ) / 2, 1, indicatorRowSize, indicatorRowSize))
                                {
                                    Image = MacUtils.loadImageFromBundle("Images/Indicators/" + cellPackage.barImage)
                                };
                            ret.indicatorsView.AddSubview(indicatorsList);
                            ret.clickedIndicator = grid.clickedIndicator;
                        }
                        else
                        {
                            // The bar is inset 5 points on each side, RowHeight minus 5 high, and
                            // placed at y (RowHeight - 10) / 2.
                            var bar = GetBarView(cellPackage.barImage,
                                new CGSize(tableColumn.Width - 10, grid.RowHeight - 5));
                            bar.Frame = new CGRect(5, (grid.RowHeight - 10) / 2, tableColumn.Width - 10,
                                grid.RowHeight - 5);
                            while (ret.indicatorsView.Subviews.Length > 0)
                                ret.indicatorsView.Subviews[0].RemoveFromSuperview();

                            ret.indicatorsView.AddSubview(bar);
                        }
						ret.indicatorsView.Hidden = false;
					}
					else
					{

						// Text cell: editability and values come from the cell's own package.
						ret.Frame = new CoreGraphics.CGRect(0, 0, (float)tableColumn.Width, grid.RowHeight);
						//first, set editable status
						ret.fieldEditor.isEditable = cellPackage.isEditable;
						/*** remove all the images from this cell first ***/
						while (ret.indicatorsView.Subviews.Length > 0)
							ret.indicatorsView.Subviews[0].RemoveFromSuperview();

						// Looks up a resource in the app's file with the cell's text as name; an
						// icon is shown when that resource is a team member, or when no resource
						// matches and the name itself is one, and the label then starts at x 26.
						if (cellPackage.fieldType == (int)Column.TASK_UNIQUE_ID) //the cell shows an icon indicator when it corresponds to a resource modeling a team member
						{
							//get the name...
							string itemTitle = cellPackage.text ?? "";
							if (!string.IsNullOrEmpty(itemTitle))
							{
								//...to check if we're dealing with a resource and if is a team member
								var resource = AlveTra.Global.app.mFile.GetAllResources().FirstOrDefault(r => ((Resource)r).Name == itemTitle);
								if (resource != null && UPSHelper.Instance.IsTeamMember((Resource)resource) ||
									resource == null && UPSHelper.Instance.IsTeamMember(itemTitle))
								{
									NSImage image = MacUtils.loadImageFromBundle("Images/teamMemberIconTGF.png");
									ret.indicatorsView.AddSubview(new NSImageView(new CGRect(0 + 3, 3,
										image.Size.Width, ret.Bounds.Height))
									{
										Image = image
									});

									ret.indicatorsView.Frame = ret.Frame;
									ret.indicatorsView.Hidden = false;
									ret.fieldEditor.placeHolderLabel.Frame = new CGRect(26, 0, ret.fieldEditor.placeHolderLabel.Frame.Width, ret.fieldEditor.placeHolderLabel.Frame.Height);
								}

							}
						}
						
						ret.fieldEditor.Frame = ret.Bounds;
						ret.fieldEditor.SetText(cellPackage.text == null ? "" : cellPackage.text);

						ret.fieldEditor.mppDataType = cellPackage.dataType;
						ret.fieldEditor.fieldType = cellPackage.fieldType;
						ret.fieldEditor.mppData = cellPackage.mppData;
						ret.fieldEditor.ItemList = cellPackage.ItemList;
						ret.fieldEditor.IsListStrict = cellPackage.isListStrict;
						ret.fieldEditor.DateFormat = cellPackage.dateFormat;
						ret.fieldEditor.datePickerShowsClock = cellPackage.datePickerShowsClock;
						ret.fieldEditor.negativeDuration = cellPackage.negativeDuration;

						// The editor's file comes from the item's task or resource; for other
						// items it keeps whatever file the reused view had.
						if (cellPackage.mppItem is ValdeTra.Mpp.Task)
						{
							ret.fieldEditor.parentFile = (cellPackage.mppItem as ValdeTra.Mpp.Task).ParentFile;
						}
						else if(cellPackage.mppItem is ValdeTra.Mpp.Resource)
						{
							ret.fieldEditor.parentFile = (cellPackage.mppItem as ValdeTra.Mpp.Resource).ParentFile;
						}
						
						ret.fieldEditor.PopupContainer = grid;

						// A text style sets the label color and alignment; the font size is capped
						// at 10 and then scaled by 1.5, so 12 becomes 15 and 8 becomes 12.
						if (cellPackage.textStyle != null)
						{
							ret.fieldEditor.placeHolderLabel.TextColor = NSColor.FromCalibratedRgba(cellPackage.textStyle.CellColor.R / 255f, cellPackage.textStyle.CellColor.G / 255f, cellPackage.textStyle.CellColor.B / 255f, 1);
							switch (cellPackage.textAlignment)
							{
								case 1:
									ret.fieldEditor.placeHolderLabel.Alignment = NSTextAlignment.Left;
									break;
								case 2:
									ret.fieldEditor.placeHolderLabel.Alignment = NSTextAlignment.Right;
									break;
								case 3:
									ret.fieldEditor.placeHolderLabel.Alignment = NSTextAlignment.Center;
									break;
							}

							#region Resize text in rows
							int fontSize = (int)cellPackage.textStyle.FontSize;

							int maxFontSize = 10;

							if (fontSize > maxFontSize)
							{
								fontSize = maxFontSize;
							}
							#endregion

							ret.fieldEditor.placeHolderLabel.Font = MacUtils.getFont(cellPackage.textStyle.FontName, (int)(fontSize * 1.5f), cellPackage.textStyle.Bold, cellPackage.textStyle.Italic, false);
						}

						ret.fieldEditor.placeHolderLabel.Cell.SetSendsActionOnEndEditing(true);
						// Without an editingEnded handler only the package's text is updated, then
						// the table reloads.
						ret.fieldEditor.editingEnded = (newVal) =>
						{
			                grid.EndEditing();
							if (grid.editingEnded != null) grid.editingEnded((int)row, (int)col, newVal);
							else
							{
								cellPackage.text = newVal;
								tableView.ReloadData();
							}

						};
						ret.fieldEditor.editingStarted = () =>
						{
							grid.currentlyEdditedCellLocation = new BitMatrix.Coord((int)row, (int)col);
						};
						ret.fieldEditor.editorClosed = () =>
						{
							grid.currentlyEdditedCellLocation = null;
						};

						// Outlined rows shift the editor right by outline times
						// widthPerOutlineLevel; with outline 3 the editor starts at 60 and a
						// collapse button, if the row can collapse, sits at 40 with width 20.
						if (cellPackage.outline > 0)
						{
							ret.fieldEditor.placeHolderLabel.Cell.Wraps = true;
							ret.fieldEditor.placeHolderLabel.Cell.LineBreakMode = NSLineBreakMode.TruncatingTail;
							int outlineShift = cellPackage.outline * grid.widthPerOutlineLevel;
							ret.fieldEditor.Frame = new CGRect(outlineShift, 0, ret.Frame.Width - outlineShift, ret.Bounds.Height);
							if (cellPackage.collapsable == true)
							{
								ret.colapseExpand.Frame = new CGRect(outlineShift - grid.widthPerOutlineLevel, 0, grid.widthPerOutlineLevel, tableView.RowHeight);
								ret.colapseExpand.Image = cellPackage.collapsed ? expandImg : collapseImg;
								ret.grid = grid;
							}
							ret.row = (int)row;
							// The button is shown for any outlined row; for rows that cannot
							// collapse it keeps the zero-size frame set during the reset above, so
							// nothing appears.
							ret.colapseExpand.Hidden = false;
							ret.colapseExpand.Enabled = true;
						}

						ret.fieldEditor.Hidden = false;
					}
					
				}
				// The first column is always white; other columns use the package's color when it
				// has one and keep the white set during the reset otherwise.
				if ((col != 0) && (cellPackage != null) && (cellPackage.backgroundColor != null))
				{


					MPPColor c = cellPackage.backgroundColor;
					ret.backgroundColor = NSColor.FromCalibratedRgba(c.R / 255f, c.G / 255f, c.B / 255f, 1);
				}
				else if (col == 0)
				{
					ret.backgroundColor = NSColor.White;
				}

				// Hyperlink fields are drawn blue and underlined; a Command-click on them opens
				// the link in PerformClick.
				if (ret.fieldEditor.fieldType == (int)Column.TASK_HYPERLINK
					|| ret.fieldEditor.fieldType == (int)Column.TASK_HYPERLINK_ADDRESS
					|| ret.fieldEditor.fieldType == (int)Column.TASK_HYPERLINK_SUBADDRESS)
				{
					
					ret.fieldEditor.placeHolderLabel.TextColor = NSColor.Blue;
					CTStringAttributes attr = new CTStringAttributes();
					attr.UnderlineStyle = CTUnderlineStyle.Single;
					NSMutableAttributedString str = new NSMutableAttributedString(ret.fieldEditor.placeHolderLabel.StringValue, attr);
					ret.fieldEditor.placeHolderLabel.AttributedStringValue = str;
				}

				// Down or Return after editing moves the selection to the next row of the same
				// column; Up moves to the previous row and leaves the selection as it is on row 0,
				// where only editing ends.
				ret.fieldEditor.OnKeyUp = (keyCode) =>
				{
				    grid.WasKeyPressed = true;
                    int rowIndex = (int)row;
					if (keyCode == 125 || keyCode == 36) //down or return
					{
						if (ShouldStayInEditor(ret))
							return;
						
						rowIndex++;
						grid.DeselectAll();
						ret.fieldEditor.EndEditing();
						grid.selectionCursor = new BitMatrix.Coord(rowIndex, col);
						grid.SetSelectedStateForCell(rowIndex, (int)col, true);
						grid.Window.MakeFirstResponder(grid);
                        
					}
					if (keyCode == 126) //up
					{
						if (ShouldStayInEditor(ret))
							return;
						
						rowIndex--;
						ret.fieldEditor.EndEditing();
						if (rowIndex >= 0)
						{
							grid.DeselectAll();
							grid.selectionCursor = new BitMatrix.Coord(rowIndex, col);
							grid.SetSelectedStateForCell(rowIndex, (int)col, true);
							grid.Window.MakeFirstResponder(grid);
						}
					}

				};

				// The goals dialog always advances one row when editing ends; other grids advance
				// only for the text movement the code checks for.
				ret.fieldEditor.OnDidEditing = notification =>
				{
					var rowIndex = (int)row;

				    if (grid.IsProjectGoalsDialog)
				    {
						ProjectGoalsDialogEditingNotificationManagement(notification, ret, rowIndex, col);
				        return;
				    }
				    
					NSObject u = notification.UserInfo["NSTextMovement"];
					if (u is NSNumber) {
						if (((NSNumber)u).Int32Value == 16) //down or return
						{
							rowIndex++;
							grid.DeselectAll();
							ret.fieldEditor.EndEditing();
							grid.selectionCursor = new BitMatrix.Coord(rowIndex, col);
							grid.SetSelectedStateForCell(rowIndex, (int)col, true);
						}
					}

				};

				return ret;
			}

			/// <summary>
			/// Clears NeverCloseEditor first so EndedEditing can close the editor, commits the
			/// current text, then selects the same column in the next row.
			/// </summary>
			private void ProjectGoalsDialogEditingNotificationManagement(Foundation.NSNotification notification, EditableGridCell cell, int currentRow, int col)
			{
			    currentRow++;
			    cell.fieldEditor.NeverCloseEditor = false;
			    grid.DeselectAll();
			    cell.fieldEditor.EndedEditing(cell.fieldEditor.StringValue, true);
			    grid.selectionCursor = new BitMatrix.Coord(currentRow, col);
			    grid.SetSelectedStateForCell(currentRow, col, true);
            }
			/// <summary>
			/// Only in the goals dialog, column 1: keeps the editor open while the drop-down
			/// editor's selected range is shorter or longer than its whole text.
			/// </summary>
			private bool ShouldStayInEditor(EditableGridCell cell)
			{
				if (grid.IsProjectGoalsDialog)
					if (cell.col == 1)
						if(cell.fieldEditor.MPPFiledDropDown != null && 
						   cell.fieldEditor.MPPFiledDropDown.CurrentEditor != null && (cell.fieldEditor.MPPFiledDropDown.CurrentEditor.SelectedRange.Length != cell.fieldEditor.MPPFiledDropDown.CurrentEditor.Value.Length))
							return true;
					

				return false;
			}

			/// <summary>
			/// The string holds at least nine '~'-separated integers: start shape, type and color,
			/// middle shape, pattern and color, finish shape, type and color; "2~1~3~0~4~7~2~1~3"
			/// gives a start with shape 2, type 1 and color 3, and int.Parse throws on non-numeric
			/// parts.
			/// </summary>
			private NSView GetBarView(string barImage, CoreGraphics.CGSize frameSize)
			{
				string[] parsedData = barImage.Split('~');
				var style = new FormatBarStyle.ShapeModel{Shape = int.Parse(parsedData[0]), Type = int.Parse(parsedData[1]), Color = MacUtils.GetColorAsNSColor(int.Parse(parsedData[2]))};
				var middle = new FormatBarStyle.MiddleModel{Shape = int.Parse(parsedData[3]), Pattern = int.Parse(parsedData[4]), Color = MacUtils.GetColorAsNSColor(int.Parse(parsedData[5]))};
				var finish = new FormatBarStyle.ShapeModel{Shape = int.Parse(parsedData[6]), Type = int.Parse(parsedData[7]), Color = MacUtils.GetColorAsNSColor(int.Parse(parsedData[8]))};
				
				return SampleBarBuilder.Create(frameSize, middle, style, finish);
			}
			/// <summary>
			/// Returns null for a null or empty list, otherwise one bundle image per name under
			/// Images/Indicators, in the same order.
			/// </summary>
			public List<NSImage> GetIndicators(List<string> bundles)
			{
				if (bundles != null && bundles.Count > 0)
				{
					List<NSImage> r = new List<NSImage>();
					foreach (string s in bundles)
					{
						r.Add(MacUtils.loadImageFromBundle("Images/Indicators/" + s));
					}
					return r;
				}
				return null;
			}
		}
	    
	    /// <summary>
	    /// Cell view loaded from the "EditableGridCell" nib with a collapse button, a field editor
	    /// and an indicator container; GetViewForItem sets it up on each reuse, and it turns clicks
	    /// into selection changes and paints the selection.
	    /// </summary>
	    [Register("EditableGridCell")]
		public class EditableGridCell : CustomBackgroundNSView
		{
		    /// <summary>
		    /// Null for the trailing empty rows, in which case the column header decides
		    /// selectability and editability.
		    /// </summary>
		    public GridCellViewModelPackage cellPackage = null;

			public EditableGrid grid = null;
			public int row;
			public int col;
			public MPPFieldEditor fieldEditor { get { return this.editor; } set { editor = value; } }
			public NSButton colapseExpand { get { return this.colexp; } }
			public NSView indicatorsView { get { return this.indicatorsContainer; } }

		    public Action<NSEvent, String, int, int, Object> clickedIndicator = null;

		    [Outlet]
		    private NSButton colexp { get; set; }

		    [Outlet]
		    private MPPFieldEditor editor { get; set; }

		    [Outlet]
		    private NSView indicatorsContainer { get; set; }

		    public EditableGridCell()
		    {
		    }

		    public EditableGridCell(NSCoder coder) : base(coder)
		    {
		    }

		    public EditableGridCell(NativeHandle handle) : base(handle)
		    {
		    }

		    public EditableGridCell(CGRect frame) : base(frame)
		    {
		    }

            public override void AwakeFromNib()
			{
				base.AwakeFromNib();
				init();
			}
            
			/// <summary>
			/// The collapse button clears the selection and reports the cell's row; GetViewForItem
			/// updates row on reuse, so the report matches the row shown.
			/// </summary>
			private void init()
			{
			    colapseExpand.Activated += delegate
			    {
			        grid.DeselectAll();
			        if (grid.rowCollapsedOrExpanded != null) grid.rowCollapsedOrExpanded(row);
			    };
			    fieldEditor.allowKeyboardForLists = true;
			    fieldEditor.IsInEditableGridCell = true;
				fieldEditor.IsNibEditControl = false;
			}


            /// <summary>
            /// Replaces the whole selection with one cell, or with the cell's whole row when
            /// forCell is false, and puts the focus on the cell.
            /// </summary>
            private void ClearAndPerformNewSelection(int row, int col, bool forCell = true) {
			    grid.ClearSelection();
                grid.selectionCursor = new BitMatrix.Coord(row, col);
                if (forCell) grid.SetSelectedStateForCell(row, col, true);
                else grid.SetSelectedStateForRow(row, true);
			}

			/// <summary>
			/// True when this cell is the one whose editor is open.
			/// </summary>
			private bool AlreadyEditingCurrentCell()
			{
			    if ((grid.currentlyEdditedCellLocation != null) && 
			        (grid.currentlyEdditedCellLocation.col == col) && 
			        (grid.currentlyEdditedCellLocation.row == row))
			    {
			        return true;
			    }

			    return false;
			}
            /// <summary>
            /// Goals dialog: a click on an unselected cell selects it, and a click on a selected
            /// one starts editing unless the mouse just moved one row down; other grids handle
            /// modifiers and click counts below.
            /// </summary>
            public void PerformClick(NSEvent theEvent) {
                if (grid.IsProjectGoalsDialog) {
					if (AlreadyEditingCurrentCell())
						return;

                    if (!grid.GetSelectedStateForCell(row, col))
                    {
                        ClearAndPerformNewSelection(row, col, true);
                    }
                    else
                    {
						ClearAndPerformNewSelection(row, col, true);
		                if (grid.NewSelectedCell.Row > -1 && grid.NewSelectedCell.Row == grid.PreviousSelectedCell.Row + 1 &&
		                    grid.WasEnteredByMouse)
		                {
			                
		                    return;
		                }
						if (grid.canEdit)
                        {
							if (editor.parentFile == null)
                                editor.parentFile = grid.parentFile;
                            editor.StartEditing();
                        }
                    }
		            
                    return;
                }
                // Cells marked not selectable, or empty-row cells whose column is, ignore clicks.
                if (cellPackage != null && !cellPackage.Selectable || cellPackage == null && !grid.headerContent[col].Selectable)
                    return;
                NSEventModifierMask modifiers = theEvent.ModifierFlags & NSEventModifierMask.DeviceIndependentModifierFlagsMask & ~NSEventModifierMask.AlphaShiftKeyMask;
                if (modifiers == 0) //clear selection unless editing
                {
                    // Plain single click: the first click selects the cell, and a click on the
                    // only selected cell edits it, or toggles an Icon cell between a check mark
                    // and empty and commits at once.
                    if (theEvent.ClickCount == 1)
                    {
                        if (AlreadyEditingCurrentCell())
                            return;

                        if (grid.canSelectCells && (!grid.GetSelectedStateForCell(row, col) || grid.GetSelectedCellsCount != 1))
                        {
	                        grid.EndEditing();
	                        ClearAndPerformNewSelection(row, col, true);
                        }
                        else if (row >= grid.gridContent.Count && grid.headerContent[col].isEditable == true ||
                            row < grid.gridContent.Count && grid.gridContent[row][col].isEditable == true)
                        {
	                        ClearAndPerformNewSelection(row, col, true);
	                        if (grid.canEdit == true)
	                        {
		                        if (editor.parentFile == null)
			                        editor.parentFile = grid.parentFile;

		                        if (editor.mppDataType == MPPFieldType.Icon)
		                        {
			                        editor.placeHolderLabel.StringValue =
				                        editor.placeHolderLabel.StringValue == "✓" ? string.Empty : "✓";
			                        editor.EndedEditing(editor.placeHolderLabel.StringValue, true);
		                        }
		                        else
		                        {
			                        editor.StartEditing();
		                        }
	                        }
                        }
                    }
                    else if (theEvent.ClickCount == 2 && grid.canSelectRows == true)
                    {
                        ClearAndPerformNewSelection(row, col, false);

                        if (grid.cellDoubleClicked != null) grid.cellDoubleClicked(row, col);
                    }
                }
                else if (modifiers == NSEventModifierMask.CommandKeyMask)
                {
                    grid.selectionCursor = new BitMatrix.Coord(row, col);
                    grid.SetSelectedStateForCell(row, col, true);
                }
                else if (modifiers == NSEventModifierMask.ShiftKeyMask)
                {
                    if (grid.selectionCursor != null)
                    {
                        grid.expandSelection(grid.selectionCursor, new BitMatrix.Coord(row, col));
                    }
                    else
                    {
                        grid.SetSelectedStateForCell(row, col, true);
                        grid.selectionCursor = new BitMatrix.Coord(row, col);
                    }
                }
                if (modifiers == NSEventModifierMask.CommandKeyMask) {
                    if(this.fieldEditor.fieldType == (int)Column.TASK_HYPERLINK
					|| this.fieldEditor.fieldType == (int)Column.TASK_HYPERLINK_ADDRESS
					|| this.fieldEditor.fieldType == (int)Column.TASK_HYPERLINK_SUBADDRESS) {
					    GridView.OpenHyperlink(cellPackage.mppItem);
				    }
				}
                // Indicator subviews were added in the order of cellPackage.images, so the subview
                // under the pointer gives the index of the image name passed to the callback.
                if (clickedIndicator != null)
                {
                    CGPoint mp = ConvertPointFromView(theEvent.LocationInWindow, null);
                    for (int i = 0; i < indicatorsView.Subviews.Length; i++)
                    {
                        if (indicatorsView.Subviews[i].Frame.Contains(mp))
                        {
                            this.clickedIndicator(theEvent, cellPackage.images[i], row, col, cellPackage.mppItem);
                            return;
                        }
                    }
                }
            }

			/// <summary>
			/// Selected cells are filled light blue by swapping backgroundColor only for the base
			/// draw, and the focused cell also gets a 2-point black frame; drawing errors go to
			/// MainClass.ShowErrorAtDrawing instead of out of DrawRect.
			/// </summary>
			public override void DrawRect(CGRect dirtyRect)
			{
				try {
					if (grid.GetSelectedStateForCell(row, col))
					{
						NSColor temp = backgroundColor;
						backgroundColor = NSColor.FromCalibratedRgba(214.0f / 255, 234.0f / 255, 1, 1);
						base.DrawRect(dirtyRect);
						backgroundColor = temp;
						if (grid.selectionCursor != null && grid.selectionCursor.row == this.row && grid.selectionCursor.col == this.col)
						{
							NSColor.Black.SetFill();
							NSGraphics.FrameRectWithWidth(this.Bounds, 2f);
						}
					}
					else
					{
						base.DrawRect(dirtyRect);
					}
				} catch (Exception e) {
					MainClass.ShowErrorAtDrawing (e);
				}
			}
			
			/// <summary>
			/// Disposes the three nib outlets and clears them, so the properties read null
			/// afterwards.
			/// </summary>
			void ReleaseDesignerOutlets()
			{
				if (colexp != null) {
				    colexp.Dispose();
				    colexp = null;
				}
				if (editor != null) {
				    editor.Dispose();
				    editor = null;
				}
				if (indicatorsContainer != null) {
				    indicatorsContainer.Dispose();
				    indicatorsContainer = null;
				}
			}
		}

        //This class is used to disable the cursor rectangles
        public class MyScrollView: NSScrollView{
            /// <summary>
            /// Returning null means neither this scroll view nor the companion grid in it is ever
            /// the target of a click, so the click goes to a view behind it, such as the main grid,
            /// whose GetColumn maps that strip to column 0.
            /// </summary>
            public override NSView HitTest(CGPoint aPoint)
            {
                return null;
            }
            /// <summary>
            /// Empty overrides, so pointer entry and exit over the companion call neither the base
            /// handlers nor the grid's cursor rect switching.
            /// </summary>
            public override void MouseEntered(NSEvent theEvent)
            {
            }
            public override void MouseExited(NSEvent theEvent)
            {
            }
            
            
        }
	}


}
