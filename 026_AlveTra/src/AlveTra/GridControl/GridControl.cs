/*
 * Shows a project's tasks or resources as a grid of TRow rows and TColumn columns, built from the
 * table of a project file and view. Init picks the items for the view's screen type, then builds
 * the columns, the real rows and a fixed set of empty trailing rows, resets scrolling and focuses
 * the first cell. The grid holds the selection, the focused cell, the cell under the pointer and
 * the mapping from the vertical scroll value to a row index. Dialogs, tooltips, context menus and
 * collaboration messages go out through delegate fields that the host assigns.
 */
using System;
using Velvario.TeamScheduling;
using AlveTra.Collaborative_Gantt_Chart;
using AlveTra.PseudoDrawing;
using AlveTra.PseudoInteractions;
using AlveTra.Screens;
using ValdeTra;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using ValdeTra.support.CopyPasteCutDelete;
using System.Collections.Generic;

namespace AlveTra.GridControl
{
	public partial class GridControl : UserControl, IDisposable
	{
		/// <summary>
		/// Filled from the table's DateFormat each time Init runs.
		/// </summary>
		public int DatePattern;
		public bool KeyControl, KeyShift;
		private System.EventHandler EditControlTextChanged;
		public bool InTaskUpdateConfigurator= false, InRecursiveHide= false, initialResize= true;

		public object NativeGrid = null;

		public ScreenTypes ScreenType;

		/// <summary>
		/// Host callbacks for cell tooltips; the OverCell setter calls them with ?.Invoke, so any
		/// left unassigned are skipped.
		/// </summary>
		public Action<TCell, string> AddToolTip;
		public Action<TCell, int, int, int, int> ShowSubprojectRefreshPopover;
		public Action DoNotShowSubprojectRefreshPopover;
		public Action RemoveToolTip;

		private AlveTra.PseudoInteractions.Control m_PlaceHolder;
		public SelectedItems SelectedItems;
		public Lang Lang;
		public ValdeTra.Mpp.MPPFile mFile;
		public ValdeTra.Mpp.ViewData mView;
		private ValdeTra.Mpp.Table mTable;
		public TColumnsCollection TColumns;
		public TRowsCollection TRows;
		public TRow TRowEmpty;
		public TRowsCollection TRowsEmpty;

		#region Type Definitions
		#endregion

		#region Constants
		#endregion

		#region Controls
		#endregion

		#region Private Fields

		/// <summary>
		/// These messages are looked up in Global.lang.HPVDictionary by field initializers, which
		/// run before the constructor body, so the dictionary must already hold these keys when a
		/// grid is created.
		/// </summary>
		private string msgHyperlinkWarning = Global.lang.HPVDictionary["kHyperlink_WarningMsg"].ToString();
		private string msgOpenLinkWarning = Global.lang.HPVDictionary["kOpenLink_WarningMsg"].ToString();
		private string msgHyperlinkTaskInformation = Global.lang.HPVDictionary["kHyperlink_TaskInformation"].ToString();
		private string msgHyperlinkResourceInformation = Global.lang.HPVDictionary["kHyperlink_ResourceInformation"].ToString();
		private string msgHyperlinkTaskNotes = Global.lang.HPVDictionary["kHyperlink_TaskNotes"].ToString();
		private string msgHyperlinkResourceNotes = Global.lang.HPVDictionary["kHyperlink_ResourceNotes"].ToString();
		private bool ExtendSelection = false;

		public bool UseLevel = false;
		public int ZoomX = 100;
		public int ZoomY = 100;

		private bool _wasEnteredByMouse = false;
		private bool useIdentation = true;
		private bool usePlusMinus = true;
		public bool ResetScroll = true;

		public bool WasEnteredByMouse
		{
			get { return _wasEnteredByMouse; }
			set { _wasEnteredByMouse = value; }
		}

		/// <summary>
		/// (-1, -1) means no cell is under the pointer; X is a row index into TRows and Y is a cell
		/// index within that row.
		/// </summary>
		private Point _OverCell = new Point(-1, -1);
		/// <summary>
		/// Write-only. Nothing happens unless the coordinate actually changes; then the current
		/// cell and column tooltips are removed before the new cell's tooltip is shown. Example:
		/// moving from (2,3) to (2,4) removes one tip and adds the other, setting (2,3) twice does
		/// nothing the second time, and setting (-1,-1) only clears. A collaborative tooltip takes
		/// precedence over the cell's own tooltip, which is shown only if ShowTooltip() allows it
		/// and its text is not empty.
		/// </summary>
		private Point OverCell
		{
			set
			{
				if (value.X != _OverCell.X || value.Y != _OverCell.Y)
				{
					RemoveToolTip?.Invoke();

					HideColumnTooltipForColumnIfNeeded();

					_OverCell = value;
					if (_OverCell.X >= 0 && _OverCell.Y >= 0)
					{
						var cell = TRows[_OverCell.X].Cells[_OverCell.Y];
						if (cell.TooltipInCollaborative != null)
						{
							AddToolTip?.Invoke(cell, cell.TooltipInCollaborative);
						}
						else if (cell.ShowTooltip() && cell.Tooltip != string.Empty)
						{
							string tip = cell.Tooltip;
							AddToolTip?.Invoke(cell, cell.Tooltip);
						}
					}
				}
			}
		}

		public ValdeTra.Support.Collections.ArrayList ClipboardTasks = new ValdeTra.Support.Collections.ArrayList();
		public ValdeTra.Support.Collections.ArrayList ClipboardResources = new ValdeTra.Support.Collections.ArrayList();
		public ValdeTra.Support.Collections.ArrayList ClipboardColumns = new ValdeTra.Support.Collections.ArrayList();
		public ValdeTra.Support.Collections.ArrayList ParentTasks = new ValdeTra.Support.Collections.ArrayList();
		public List<KeyValuePair<int, int>> PredecessorIndex = new List<KeyValuePair<int,int>>();
		private bool isPartial = false;
		private bool isCut = false;
		public bool CommaPressed = false;
		public string oldtext = "";
		private bool Resizing = false;
		private bool ResizingRows = false;
		public bool MovingColumn = false;
		public bool MovingRow = false;
		private bool OutliningCell = false;
		private bool _inFillAction = false;
		private TColumn _selectedLastColumn = null;
		private bool characterKey = false;
		private bool _canReorderCells = true;
		/// <summary>
		/// Init replaces these selection containers with new instances, so any references held
		/// elsewhere go stale after a re-init.
		/// </summary>
		public HashSet<TColumn> SelectedColumns = new HashSet<TColumn>();
		public SelectedRows SelectedRows = new SelectedRows();
		public TCellsSelection SelectedCells = new TCellsSelection();
		private ValdeTra.Support.Collections.ArrayList PartialySelected = new ValdeTra.Support.Collections.ArrayList();
		private ValdeTra.Support.Collections.ArrayList ColumnFieldTypes = new ValdeTra.Support.Collections.ArrayList();
		private ValdeTra.Support.Collections.ArrayList names = new ValdeTra.Support.Collections.ArrayList();
		public List<int> saved_SelectedRows = new List<int>();
		public List<int> saved_SelectedColumns = new List<int>();
		public List<Point> saved_SelectedCells = new List<Point>();
		private List<TCellsGroup> saved_SelectedGroups = new List<TCellsGroup>();
		private Dictionary<TCellsGroup, List<Point>> saved_SelectedGroupsCellsDict = new Dictionary<TCellsGroup, List<Point>>();
		public PseudoDrawing.Size saved_FocusCell = PseudoDrawing.Size.Empty;
		private bool isSelectAllSelection = false;
		public TRow SelectedFirstRow = null;
		private TColumn lastSelectedColumn = null;
		private CellPosition EditedCellPosition = null;
		private TCell editedCell = null;
		private int indexOldColumn = -1;
		private TColumn oldColumnGlobal = null;
		public int IndexOfNameColumnValue = -1;

		/// <summary>
		/// Each starts as a no-op lambda, so the grid can call them, as the OverCell setter does,
		/// without a null check until the host supplies real handlers.
		/// </summary>
		public ShowWorkScheduleFloatingPanelForResourceDelegate ShowWorkScheduleFloatingPanelForResource = (x, topCellY, bottomCellY, date, teamMemberEmail) => { };
		public ShowColumnTooltipForColumnDelegate ShowColumnTooltipForColumn = (x, y, field, areElementsOfTypeTask) => { };
		public HideColumnTooltipForColumnIfNeededDelegate HideColumnTooltipForColumnIfNeeded = () => { };
		public HideColumnTooltipForColumnNowDelegate HideColumnTooltipForColumnNow = () => { };

		#endregion

		/// <summary>
		/// In the lower pane of a split window the grid always reports no grouping, whatever the
		/// view says.
		/// </summary>
		public bool HasNoGroup
		{
			get
			{
				if (ScreenControlParent.IsLower)
					return true;
				return mView.HasNoGroup;
			}
		}

		/// <summary>
		/// Setting this unmarks the old cell before swapping, broadcasts the new focus to
		/// collaborators only when the cell really changes, and updates the placeholder. Assigning
		/// null only clears the old cell.
		/// </summary>
		private TCell _FocusedCell = null;
		public TCell FocusedCell
		{
			get
			{
				return _FocusedCell;
			}
			set
			{
                if (_FocusedCell != null)
                {
                    // The getter still returns the old cell here, because _FocusedCell has not
                    // been reassigned yet.
                    FocusedCell.IsPlaceHolderShown = false;
                    _FocusedCell.Focused = false;
                }

				// Must be computed before the assignment below; afterwards the two references
				// would always be equal.
				bool doesFocusedCellChange = _FocusedCell != value;

				_FocusedCell = value;

				if (_FocusedCell != null)
				{
					if (doesFocusedCellChange && Global.app.InCollaboration)
					{
						// SendFocusCell reads FocusedCell, so it has to run after the new value is
						// stored.
						SendFocusCell();
					}
					_FocusedCell.Focused = true;
				
	                // While indent/outdent is in progress the placeholder is left alone. When the
	                // same cell is set again, the placeholder is re-shown only if one still
	                // exists.
	                if (IsEditable() && !m_IsInIndentOutdent)
	                {
	                    if (doesFocusedCellChange)
	                    {
	                        SetPlaceholderAfterFocusCellChanged();
	                    }
	                    else if (m_PlaceHolder != null) // check if we never removed placeholder
	                    {
	                        FocusedCell.IsPlaceHolderShown = true;
	                    }
	                }
				}
			}
		}

        /// <summary>
        /// Removes the old placeholder, then creates and attaches a new one, in that order, and
        /// returns keyboard focus to the grid.
        /// </summary>
        private void SetPlaceholderAfterFocusCellChanged()
        {
            if (IsEditable())
            {
                RemovePlaceHolder();
                CreatePlaceHolder();
                SetAndAddPlaceHolder();
                Focus();
            }
        }

		/// <summary>
		/// Requires a non-null FocusedCell. A row tagged with a Task is sent by the task's
		/// UniqueID; an untagged row is sent by its index in TRowsEmpty. A row tagged with anything
		/// else sends nothing. The editing flag is true while an edit control exists.
		/// </summary>
		public void SendFocusCell()
		{
			var editing = EditControl != null;
			if (FocusedCell.PRow.Tag != null)
			{
				if (FocusedCell.PRow.Tag is Task)
					CollaborationManager.Instance.SelectFocusCell((FocusedCell.PRow.Tag as Task).UniqueID, FocusedCell.PColumn.FieldType, editing);
			}
			else
			{
				CollaborationManager.Instance.SelectFocusCellEmptyTRow(TRowsEmpty.IndexOf(FocusedCell.PRow), FocusedCell.PColumn.FieldType, editing);
			}
		}

		/// <summary>
		/// When true, OnPaint swallows exceptions thrown while drawing.
		/// </summary>
		public bool IsCollaborative
		{
			get; set;
		}

		#region GetPlaceHolder


		private void SetAndAddPlaceHolder()
		{
		}

		private void CreatePlaceHolder()
		{
		}

		private void CreatePlaceHolderForUpAndDown()
		{
		}

        private void InitDurationUpAndDown()
		{
		}

        private void InitCompleteUpAndDown()
        {
        }

        private void PlaceHolderButtonDown_MouseDown(object sender, MouseEventArgs e)
		{
		}

		private void PlaceHolderButtonDown_MouseUp(object sender, MouseEventArgs e)
		{
        }

        private void PlaceHolderButtonUp_MouseDown(object sender, MouseEventArgs e)
        {
        }

        private void PlaceHolderButtonUp_MouseUp(object sender, MouseEventArgs e)
		{
		}


		private void RemovePlaceHolder()
		{
		}

		private void CreatePlaceHolderForDropButton()
		{
		}

        private void RefreshPlaceHolderLocation()
        {
        }

		private void OnPlaceHolderButtonOnClick(object sender, EventArgs args)
		{
		}

		#endregion

		#region Get/Set Functions

		/// <summary>
		/// Counts every row in TRows, hidden rows included.
		/// </summary>
		public int ItemsCount
		{
			get
			{
				return TRows.Count;
			}
		}

		/// <summary>
		/// Index into TRows of the first row shown; the "Real" value below counts visible rows
		/// only.
		/// </summary>
		public int vScrollBar_Value;
		public int mVScrollBar_Value_Real;
		/// <summary>
		/// The setter maps a count of visible rows to a TRows index by walking the rows and
		/// counting the visible ones. Example: with visibility [yes, no, yes, yes] and value 1, the
		/// count reaches 1 at i=2, so vScrollBar_Value becomes 2. A value past the last visible
		/// row, or an empty TRows, gives TRows.Count.
		/// </summary>
		public int vScrollBar_Value_Real
		{
			get
			{
				return mVScrollBar_Value_Real;
			}
			set
			{
				mVScrollBar_Value_Real = value;
				int doubleValue = -1;
				int ii = -1;
				for (int i = 0; i < TRows.Count; i++)
				{
					if (TRows[i].Visible)
						doubleValue++;
					if (doubleValue == mVScrollBar_Value_Real)
					{
						ii = i;
						break;
					}
				}

				vScrollBar_Value = ii >= 0 ? ii : TRows.Count;
				// The placeholder is moved only when it exists, a matching row was found and the
				// focused row's index is at or beyond the new value.
				if (m_PlaceHolder != null && FocusedCell != null)
				{
					var indOfFocusedCell = FocusedCell.PRow.RowIndexOrMinusOneIfNotInRows;
					if (indOfFocusedCell >= value)
					{
						if (ii != -1)
						{
							RefreshPlaceHolderLocation();
						}
					}
				}
			}
		}

		private int _Highlight = -1;
		/// <summary>
		/// The value is stored even when TRows is null. Otherwise it is passed to the rows, and the
		/// old and new highlighted rows are repainted only after the control has been created.
		/// </summary>
		public int Highlight
		{
			get
			{
				return _Highlight;
			}
			set
			{
				_Highlight = value;
				if (TRows != null)
				{
					var oldHighlight = TRows.Highlight;
					TRows.Highlight = _Highlight;
					if (Created)
						Invalidate(oldHighlight, _Highlight);
				}

			}
		}

		#endregion

		public AlveTra.PseudoInteractions.HScrollBarAdv hScrollBar;
		public AlveTra.PseudoInteractions.VScrollBarAdv vScrollBar;
		public Action<Task, object> ShowTaskInfo;
		public Action<Task> ShowReccuringTaskInfo;
		public Action<Resource> ShowResourceInfo;
		public Action<object> ShowAssignmentInfo;
        public Func<string,string, bool> ShowYesNoMessageBox;
		public Action<string, string> ShowMessageBox;

		//flags used for indent/outdent in case of partial row selection
		private bool m_IsInIndentOutdent = false;

		private TColumn _selectedFirstColumn = null;
		private PseudoDrawing.Point clickedLocation;
		private bool m_IsMouseDownFired = false;
		public BitMatrix m_SelectedCellsBitMatrix;
		#region Constructor/Initialisation

		/// <summary>
		/// InitializeComponent must run first because Init sets hScrollBar.Maximum. Init(null,
		/// null) builds the default table with only empty rows. The handler keeps horizontal
		/// scrolling disabled while an edit control exists, that is, while the sender is not null.
		/// </summary>
		public GridControl()
		{
			InitializeComponent();
			ScreenType = ScreenTypes.BarChart;
			Init(null, null);
			SetLanguage(false);
            EditControlChanged += (sender) => hScrollBar.Enabled = sender == null;
		}

		/// <summary>
		/// Without a view this goes straight to the full Init with no items. Otherwise task screens
		/// take a clone of the parent's tasks and resource screens take a clone of the view's
		/// resources, or only the work resources for ResourceSheetWork. Any other screen type
		/// passes null.
		/// </summary>
		public void Init(ValdeTra.Mpp.MPPFile _MPPFile, ValdeTra.Mpp.ViewData _View)
		{
			if (_View == null)
				Init(_MPPFile, _View, null);
			else
			{
				ValdeTra.Support.Collections.ArrayList itemList = null;
				ScreenType = _View.ScreenType;
				switch (_View.ScreenType)
				{
					case ScreenTypes.TASK_SHEET:
					case ScreenTypes.Calendar:
					case ScreenTypes.BarChart:
						itemList = (ArrayList)ScreenControlParent.AllTasks.Clone();
						break;
					case ScreenTypes.ResourceSheet:
					case ScreenTypes.ResourceUsage:
						itemList = (ArrayList)_View.AllResources.Clone();
						// UseLevel is true only when the first resource has a negative UniqueID;
						// an empty list gives false.
						UseLevel = itemList.Count > 0 && ((Resource)itemList[0]).UniqueID < 0;
						break;
					case ScreenTypes.ResourceSheetWork:
						itemList = new ArrayList();
						ArrayList allResources = (ArrayList)_View.AllResources.Clone();
						foreach (Resource r in allResources)
						{
							if (r.IsWork())
								itemList.Add(r);
						}
						UseLevel = itemList.Count > 0 && ((Resource)itemList[0]).UniqueID < 0;
						break;
				}
				Init(_MPPFile, _View, itemList);
			}
		}

		/// <summary>
		/// Rebuilds all grid state for a file, view and item list, resetting selections first.
		/// Without a view it uses an "Entry" table with a 34-pixel header and always resets
		/// scrolling, but skips RefreshColumns and SetFocusCell.
		/// </summary>
		public void Init(ValdeTra.Mpp.MPPFile _MPPFile, ValdeTra.Mpp.ViewData _View, ValdeTra.Support.Collections.ArrayList  AllItems)
		{
			SelectedItems = new SelectedItems();
			SelectedResources = new ValdeTra.Support.Collections.ArrayList();
			SelectedTasks = new ValdeTra.Support.Collections.ArrayList();
			SelectedCells = new TCellsSelection();
			SelectedRows = new SelectedRows();
			SelectedColumns = new HashSet<TColumn>();

			this.AllItems = AllItems;
			int hHeader = 51;
			mTable = null;

			mFile = _MPPFile;
			mView = _View;

			ValdeTra.Support.Collections.ArrayList colct = null;
			TCell.GraphicsForMeasurement = PseudoDrawing.Measurement.Graphics;

			if (mView == null)
			{
				this.mTable = new ValdeTra.Mpp.Table("Entry", false, Global.app.Lang);
				colct = new ValdeTra.Support.Collections.ArrayList();
				DatePattern = this.mTable.DateFormat;
				TColumns = new TColumnsCollection(this, mTable, 34);
				TRowEmpty = new TRow(this, null, TColumns.GetList(), null, null);
				TRowsEmpty = new TRowsCollection(this, TColumns);
				// EmptyRowsCount rows, 50 by default, are added with a null item after the real
				// rows; later changes to that count take effect at the next Init.
				for (int i = 0; i < EmptyRowsCount; i++)
					TRowsEmpty.Add(null);
				// The project summary row setting comes from the file header and defaults to true
				// when there is no file.
				TRows = new TRowsCollection(this, colct, TColumns, mFile != null ?mFile.ProjectHeader.ShowProjectSummaryTask : true);
				vScrollBar_Value_Real = 0;
				// The horizontal maximum is two less than the column count; for example, 10
				// columns give 8.
				this.hScrollBar.Maximum = this.TColumns.Count - 2;
			}
			else
			{
				mTable = _View.Table;
				colct = AllItems;
				if (_View.ScreenType == ScreenTypes.ResourceSheet || _View.ScreenType == ScreenTypes.TASK_SHEET)
					hHeader = 18;

				if (mTable != null)
				{
					var myfont = new PseudoDrawing.Font("Arial", 7.9f);
					foreach (ValdeTra.Mpp.Column c in mTable.Columns)
					{
						var maxSize = TCell.GraphicsForMeasurement. MeasureString(c.Title, myfont).Height;
						if (hHeader < maxSize)
							hHeader = (int)Math.Ceiling((double)maxSize);
					}
				}

				DatePattern = mTable.DateFormat;
				ValdeTra.Support.Collections.ArrayList tableName = new ValdeTra.Support.Collections.ArrayList();
				bool resourceFlag = mTable.ResourceFlag;
				foreach (ValdeTra.Mpp.Table t in mFile.Tables)
				{
					if (t.ResourceFlag == resourceFlag && t.ShowInMenu)
					{
						tableName.Add(t.Name);
					}
				}
				tableName.Sort();

				DatePattern = mTable.DateFormat;

				// The right buttons of the previous columns are disposed before those columns are
				// replaced.
				if (this.TColumns != null)
					this.TColumns.DisposeRightButtons();

				// The header height given to the new columns is the view's timescale height.
				hHeader = _View.Timescale.Height;
				TColumns = new TColumnsCollection(this, mTable, hHeader);
				TRowEmpty = new TRow(this, null, TColumns.GetList(), null, null);
				TRowsEmpty = new TRowsCollection(this, TColumns);
				for (int i = 0; i < EmptyRowsCount; i++)
					TRowsEmpty.Add(null);
				TRows = new TRowsCollection(this, colct, TColumns, mFile != null ?mFile.ProjectHeader.ShowProjectSummaryTask  : true, _View.ScreenType);
				// With ResetScroll false, a re-init keeps the current vertical and horizontal
				// scroll positions.
				if (ResetScroll)
				{
					vScrollBar_Value_Real = 0;
					this.hScrollBar.Maximum = this.TColumns.Count - 2;
				}
				RefreshColumns();
				SetFocusCell();
			}
			// In the lower pane of a split window the plus/minus boxes are turned off, and a bar
			// chart there also drops indentation.
			if (Global.app.IsWindowSplit)
			{
				if (ScreenControlParent!= null)
				{
					if (ScreenControlParent.IsLower)
					{
						usePlusMinus = false;
						if (ScreenControlParent.View.ScreenType == ScreenTypes.BarChart)
							useIdentation = false;
					}
				}
			}
			this.Invalidate(true);
		Invalidate(true);
				
		}

		/// <summary>
		/// Focuses and selects cell 1, the second cell, of the first real row, or of the first
		/// empty row when there are no real rows. With fewer than two columns, focus just stays
		/// cleared.
		/// </summary>
		private void SetFocusCell()
		{
			FocusedCell = null;
			if (TColumns.Count < 2)
				return;
			if (TRows.Count > 0)
			{
				FocusedCell = TRows[0].Cells[1];
				FocusedCell.Focused = true;
				SelectCell(FocusedCell, true);
			}
			else if (TRowsEmpty.Count > 0)
			{
				FocusedCell = TRowsEmpty[0].Cells[1];
				FocusedCell.Focused = true;
				SelectCell(FocusedCell, true);
			}
		}

		/// <summary>
		/// Creates both scroll bars and wires their scroll and value-changed events to the handlers
		/// below.
		/// </summary>
		private void InitializeComponent()
		{
			this.hScrollBar = new AlveTra.PseudoInteractions.HScrollBarAdv();
			// 
			// hScrollBar
			// 
			this.hScrollBar.Name = "hScrollBar";
			this.hScrollBar.Size = new PseudoDrawing.Size(328, 16);
			this.hScrollBar.ValueChanged += new System.EventHandler(this.hScrollBar_ValueChanged);
			this.hScrollBar.Scroll += new AlveTra.PseudoInteractions.ScrollEventHandler(this.hScrollBar_Scroll);
			// 
			// GridControl
			// 
			this.Name = "GridControl";
			this.Size = new PseudoDrawing.Size(328, 416);
			// 
			// vScrollBar
			// 
			this.vScrollBar = new AlveTra.PseudoInteractions.VScrollBarAdv();
			this.vScrollBar.Name = "vScrollBar";
			this.vScrollBar.Size = new PseudoDrawing.Size(50, 300);
			this.vScrollBar.ValueChanged += new System.EventHandler(this.vScrollBar_ValueChanged);
			this.vScrollBar.Scroll += new AlveTra.PseudoInteractions.ScrollEventHandler(this.vScrollBar_Scroll);

		}

		private void hScrollBar_Scroll(object sender, AlveTra.PseudoInteractions.ScrollEventArgs e)
		{
			this.Invalidate(true);
		}

		private void vScrollBar_Scroll(object sender, AlveTra.PseudoInteractions.ScrollEventArgs e)
		{
			this.Invalidate(true);

		}

		/// <summary>
		/// The placeholder is moved only when the focused cell's column lies past the scroll value;
		/// this dereferences FocusedCell, so a focused cell must exist whenever a placeholder does.
		/// </summary>
		private void hScrollBar_ValueChanged(object sender, System.EventArgs e)
		{
            if (m_PlaceHolder != null)
            {
                if (TColumns.IndexOf(FocusedCell.PColumn) > hScrollBar.Value)
                {
                    RefreshPlaceHolderLocation();
                }
            }
            this.Invalidate(true);
		}

		/// <summary>
		/// The vertical value is applied through ScrollVTo only while a placeholder exists;
		/// otherwise this handler does nothing.
		/// </summary>
		public void vScrollBar_ValueChanged(object sender, System.EventArgs e)
		{
            if (m_PlaceHolder != null)
            {
                ScrollVTo(vScrollBar.Value);
            }
		}

		#endregion

		#region Events

		/// <summary>
		/// Calls the BeforeExpand handler, expands, then raises the after-event with the count that
		/// Expand returned. OnBeforeCollapse follows the same order.
		/// </summary>
		protected virtual void OnBeforeExpand(int e, object s = null)
		{
			if (this.BeforeExpand != null)
				BeforeExpand(e);

			int c = Expand(e, s);

			RaiseAfterExpand(e, c);
		}
		protected virtual void OnBeforeCollapse(int e, object s = null)
		{
			if (this.BeforeCollapse != null)
				BeforeCollapse(e);

			int c = Collapse(e, s);

			RaiseAfterCollapse(e, c);
		}

		protected virtual void OnAfterExpand(int e, int c)
		{
			if (this.AfterExpand != null)
				AfterExpand(e, c);
		}

		protected virtual void OnAfterCollapse(int e, int c)
		{
			if (this.AfterCollapse != null)
				AfterCollapse(e, c);
		}
		#endregion

		/// <summary>
		/// In collaborative mode any exception from Draw is swallowed so painting never throws;
		/// otherwise exceptions propagate to the caller.
		/// </summary>
		public void OnPaint(PaintEventArgs e)
		{
			if (IsCollaborative)
			{
				try
				{
					Draw(e.Graphics, e.ClipRectangle);
				}
				catch (Exception)
				{
				}
			}
			else
			{
				Draw(e.Graphics, e.ClipRectangle);
			}
		}

		TCell cellstart;

		public ArrayList SelectedResources;
		public ArrayList SelectedTasks;
		public Action<TColumn> AfterSelectColumn = null;
		public Action<bool> BeforeSelectAll = null;

		public ArrayList AllItems = null;
		public int EmptyRowsCount = 50;
		protected int ParentVScrollValue = 0;

		private AlveTra.PseudoInteractions.Control _mEditControl;
		
		public Action<TCell, int> OnShowEditControl;
		public Action DisableControls;
		
		public Action ShowContextMenuColumns = null;
		public Action<int> ShowContextMenuTaskCell = null;
		public Action<int> ShowContextMenuResourceCell = null;
		public Action<int> ShowContextMenuAssignmentCell = null;
		public Action<int> ShowContextMenuTaskRow = null;
		public Action<int> ShowContextMenuResourceRow = null;
		public Action ShowContextMenuTables = null;

		public Func<bool> CheckEditControlValue;
		public Action OnEditForbidden;
		#region ChangeTable

		public Action ResortRefilterAllItems;
		public Action<string> SwitchToGroupAction;
		#endregion

		#region outline
		private TCell outlineCell;
		private TCell outlineFocus;
		private PseudoDrawing.Point outlineCellLocation;
		private int outlineLevelDelta;
		RectangleF _fillRectangle;
		#endregion

		public Action OnHideEditControl;
		public Action EnableControls;
		public Func<string> GetTextEditControl;
		public Func<bool> ExistEditControl;

		#region Public Functions

		public Action<SelectionException, bool> TreatSelectionException;

		public AlveTra.Screens.ScreenControl.AditionalPrintData PrintData;

		public int column;
		public int start;
		public int end;
		public int pos;
		public int row;

		public Func<int, bool, bool> ShowColumnDefinition;
		#endregion

		#region EventHandlers

		public Action<string> OnFollowLink;

		#endregion
	}
}
