/*
 * Shows the project's resources in a grid with its own vertical scroll bar, and passes most screen
 * commands (fill, scroll, find and replace, formatting, clipboard, printing) on to the
 * GridControl. Fill loads the file, initialises the grid and sizes the scroll bar. Later scroll
 * and find calls keep the bar's Value and the grid's scroll position in step. Edit mode is tracked
 * through the grid's EditControlChanged event; while a cell editor is open the scroll bar is
 * disabled and outside scroll requests are ignored. Printing through IPrintable builds a
 * GridTimescaleViewsPrintComputations on first use and caches it until ResetPagesCounters clears
 * it.
 */
using System;
using System.Linq;
using AlveTra;
using ValdeTra;
using ValdeTra.Mpp;
using AlveTra.Screens;
using AlveTra.PseudoDrawing;
using AlveTra.PseudoInteractions;
using ValdeTra.Support.Collections;
using AlveTra.GridControl;
using ValdeTra.support.Fill;

namespace Velvario.HPV_Solo.Screens.Resource_Sheet
{
    public class SResourceSheet : ScreenControl, IDisposable, IPrintable
    {
        private Panel panelScroll;

        /// <summary>
        /// Set only by the EditControlChanged handler in the constructor; ScrollVTo reads it to
        /// ignore scroll requests while a cell is being edited.
        /// </summary>
        public bool IsInEditMode { get; set; }

        private Panel panelGrid;
        private Panel panel;
        public VScrollBarAdv vScrollBar;
        public GridControl gridControl;

        /// <summary>
        /// Callbacks raised by TaskInformation and TaskNotes with the focused resource; either may
        /// be left null, and each is invoked null-safely.
        /// </summary>
        public Action<Resource> ShowResourceInfo;
        public Action<Resource> ShowResourceInfoNotes;


        public SResourceSheet()
        {
            InitializeComponent();
            // A non-null sender means an edit control has opened, so IsInEditMode becomes true and
            // the scroll bar is disabled; a null sender clears the flag and enables the bar again.
            gridControl.EditControlChanged += delegate (object sender) { vScrollBar.Enabled = !(IsInEditMode = sender != null); };
            // Find matching is set to the resource name column.
            FindTasks_status.FieldType = Column.RESOURCE_NAME;

        }

        /// <summary>
        /// Builds a 312x352 layout: a 296-wide grid panel on the left and a 16-wide strip on the
        /// right, holding a 336-tall scroll bar above a 16x16 filler panel. It also wires the
        /// highlight row and mouse events to the grid.
        /// </summary>
        private void InitializeComponent()
        {
            panelScroll = new Panel();
            vScrollBar = new VScrollBarAdv();
            panel = new Panel();
            panelGrid = new Panel();
            gridControl = new GridControl();

            gridControl.ScreenControlParent = this;

            // 
            // panelScroll
            // 
            panelScroll.Location = new Point(296, 0);
            panelScroll.Name = "panelScroll";
            panelScroll.Size = new Size(16, 352);
            // 
            // vScrollBar
            // 
            vScrollBar.Location = new Point(0, 0);
            vScrollBar.Name = "vScrollBar";
            vScrollBar.Size = new Size(16, 336);
            vScrollBar.Scroll += vScrollBar_Scroll;
            // 
            // panel
            // 
            panel.Location = new Point(0, 336);
            panel.Name = "panel";
            panel.Size = new Size(16, 16);
            // 
            // panelGrid
            // 
            panelGrid.Location = new Point(0, 0);
            panelGrid.Name = "panelGrid";
            panelGrid.Size = new Size(296, 352);
            // 
            // gridControl
            // 
            gridControl.Highlight = -1;
            gridControl.Location = new Point(0, 0);
            gridControl.Name = "gridControl";
            gridControl.Size = new Size(292, 348);

            // 
            // SResourceSheet
            // 
            Name = "SResourceSheet";
            Size = new Size(312, 352);
            HighlightRowChanged += SResourceSheet_HighlightRowChanged;
            HighlightMousePositionChanged += SResourceSheet_HighlightMousePositionChanged;
        }

        public override void SetVisibleListItemsForLowerView(ArrayList visibleItems)
        {
            // Unlike Fill, this initialises the grid with only the supplied visible items.
            gridControl.Init(Global.app.mFile, View, visibleItems);
        }

        public override ArrayList GetSelectedItems()
        {
            return gridControl.SelectedItems.ToArrayList();
        }

        public override void CloseEditControl()
        {
            // Any exception thrown while hiding the edit control is swallowed, so this method
            // never throws.
            try
            {
                if (gridControl.EditControl != null)
                {
                    gridControl.HideEditControl();
                }
            }
            catch { }
        }
        public override void Fill(MPPFile mFile, string ViewName)
        {
            // A null file is ignored; Filled stays as it was and the grid is not touched.
            if (mFile == null) return;
            // The resource data is reprocessed first, before the base fill and grid initialisation
            // that follow.
            mFile.reprocessResourceData();
            base.Fill(mFile, ViewName);
            // ScrollVTo moves nothing until Filled is true.
            Filled = true;
            gridControl.Init(mFile, View);
            vScrollBar.Value = 0;
            // The range is 9 beyond the item count; for example, 20 items give Maximum 29.
            vScrollBar.Maximum = 9 + gridControl.ItemsCount;
            SetOptions();
            Invalidate(true);
        }
        private void vScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            // The bar's new position is passed straight to the grid as the scroll index, and the
            // grid is then repainted.
            gridControl.ScrollVTo(e.NewValue);
            gridControl.Invalidate(true);
        }

        public override void AutoFilterActivate(bool Active)
        {
                gridControl.RightButtons_Activate(Active);
        }

        public override void RefreshTable()
        {
            gridControl.RefreshColumns();
        }

        public override void RefreshScreenControl()
        {
            RefreshTable();
        }

        /// <summary>
        /// The grid's row list is rebuilt and refreshed on every call, but the scroll range is only
        /// recomputed when new items were added.
        /// </summary>
        public override void RefreshScreen(bool newItems, bool preserveFocus = false)
        {
            gridControl.SetAllItems();
            gridControl.RefreshItems(newItems, preserveFocus);
            gridControl.DefaultExpand();
            if (newItems)
            {
                ScrollRangeUpdate();
            }
        }

        public override void ScrollRangeUpdate()
        {
            // The range can only grow: with Maximum 29, 15 rows keep it at 29, while 25 rows raise
            // it to 34.
            vScrollBar.Maximum = Math.Max(vScrollBar.Maximum, 9 + gridControl.TRows.Count);
        }
        public override void ScrollVTo(int index)
        {
            // On non-tablet devices, scroll requests are dropped while a cell is being edited, so
            // the editor stays where it is.
            if (IsInEditMode && !Global.IsTablet) return;
            // The index is clamped to the bar's range; with a range of 0..34, -5 becomes 0 and 50
            // becomes 34.
            index = Math.Max(vScrollBar.Minimum, index);
            index = Math.Min(vScrollBar.Maximum, index);
            if (Filled)
            {
                vScrollBar.Value = index;
                gridControl.ScrollVTo(index);
            }
        }
        protected override bool HideState()
        {
            return gridControl.HideState();
        }
        public override void HideColumn()
        {
            gridControl.HideColumn();
        }
        /// <summary>
        /// Called from every Fill; it switches on each listed capability for this screen.
        /// </summary>
        protected override void SetOptions()
        {
            CanGoTo = true;
            CanInsert = true;
            HasSort = true;
            CanFilter = true;
            CanAutoFilter = true;
            CanCopy = true;
            CanExport = true;
            CanChangeTable = true;
            CanPrint = true;
            CanViewTaskInformation = true;
            CanViewTaskNotes = true;
            CanGroup = true;
            CanInsertNewTask = true;
            CanFind = true;
            CanSelectAll = true;
            
        }

        /// <summary>
        /// Sets the starting point for find. With no focused cell the search starts at index 0
        /// going down. Otherwise Index becomes the focused row's position in TRows. That counter
        /// advances over hidden rows too, so the index is a list position, not a visible-row count.
        /// If the focused row is hidden, Index keeps its previous value.
        /// </summary>
        public override void FindTasks_Initiate()
        {
            FindTasks_status.MaximumIndex = gridControl.TRows.Count - 1;
            TRow focused = gridControl.FocusedCell != null ? gridControl.FocusedCell.PRow : null;

            if (focused == null)
            {
                FindTasks_status.Index = 0;
                FindTasks_status.Direction = FindTasks_Status.EDirection.Down;
            }
            else
            {
                TRow current;
                int index2 = 0;
                foreach (object trow in gridControl.TRows)
                {
                    current = (TRow)trow;
                    if (current.Visible)
                    {
                        if (current == focused)
                        {
                            FindTasks_status.Index = index2;
                            break;
                        }
                    }
                    index2++;
                }
            }
        }

        public override int ReplaceWith()
        {
            TRow focused = gridControl.FocusedCell != null ? gridControl.FocusedCell.PRow : null;

            return ComputeReplaceWith(focused, true);
        }

        public override int ReplaceAllWith()
        {
            return ComputeReplaceAllWith(gridControl, true);
        }

        public override void SelectAll()
        {
            gridControl.SelectAll(true);
        }

        /// <summary>
        /// Downward search: the "visible" counter advances for every row and so tracks the TRows
        /// position, while "real" counts only visible rows. Only rows past Index are tested, and
        /// Tag2 is matched instead of Tag when it is set. A match is selected and its column-1 cell
        /// focused. The bar is then set one row above the match, so a match at visible row 5 gives
        /// Value 4. Index keeps the list position.
        /// </summary>
        public override bool FindTasks_FindNext()
        {
            TRow trow;
            if (FindTasks_status.Direction == FindTasks_Status.EDirection.Down)
            {
                int visible = 0, real = 0;
                foreach (object t in gridControl.TRows)
                {
                    trow = (TRow)t;
                    if (trow.Visible)
                    {
                        if (visible > FindTasks_status.Index)
                        {
                            object item_match = trow.Tag;
                            if (trow.Tag2 != null) item_match = trow.Tag2;
                            if (FindTasks_DoesThisTaskMatches(item_match, View.ItemsType))
                            {
                                gridControl.KeyControl = false;
                                gridControl.SelectRow(trow, true);
                                gridControl.FocusedCell = trow.Cells[1];
                                vScrollBar.Value = Math.Max(vScrollBar.Minimum, real - 1);
                                Invalidate(true);
                                FindTasks_status.Index = visible;
                                return true;
                            }
                        }
                        real++;
                    }
                    visible++;
                }
            }
            else
            {
                // Upward search starts one row before Index, capped at the last row, and walks
                // back to row 0. Unlike the downward branch, only Tag is matched.
                for (int i = Math.Min(gridControl.TRows.Count - 1, FindTasks_status.Index - 1); i >= 0; i--)
                {
                    trow = gridControl.TRows[i];
                    if (trow.Visible)
                    {
                        object item_match = trow.Tag;
                        if (FindTasks_DoesThisTaskMatches(item_match, View.ItemsType))
                        {
                            // The row at the previous Index is deselected by hand before the match
                            // is marked selected; the bar uses the match's visible index minus
                            // one.
                            gridControl.TRows[FindTasks_status.Index].Selected = false;
                            trow.Selected = true;
                            gridControl.FocusedCell = trow.Cells[1];
                            vScrollBar.Value = Math.Max(vScrollBar.Minimum, gridControl.GetRowVisibleIndex(i) - 1);
                            Invalidate(true);
                            FindTasks_status.Index = i;
                            return true;
                        }
                    }
                }
            }
            // Reached when no later or earlier row matches; the search status is left unchanged.
            return false;
        }

        public override void GetTextStyle(ref TextStyleEx _style)
        {
            // The caller's style is replaced by the grid's current style.
            _style = gridControl.GetTextStyle();

        }

        public override void UpdateTextStyle(TextStyleFields field, object value)
        {
            gridControl.UpdateTextStyle(field, value);
            // Marks the application as modified so the formatting change counts as unsaved.
            Global.app.changesWereMade = true;
        }

        public override void ClearFormatting()
        {
            gridControl.ClearFormatting();
            Global.app.changesWereMade = true;

        }

        public override void InsertColumn()
        {
            gridControl.InsertColumn();
        }

        void SResourceSheet_HighlightRowChanged(object sender, HighlightEventArgs e)
        {
            gridControl.Highlight = e.HighlightedRow;
        }

        public override void ApplyOptions()
        {
            gridControl.ApplyOptions();
        }

        public override void ActionsAfterActivated()
        {
            base.ActionsAfterActivated();
            // After activation the default expansion is applied again, and the grid takes keyboard
            // focus.
            DefaultExpand();
            gridControl.Focus();
        }

        public override void DefaultExpand()
        {
            gridControl.DefaultExpand();
        }


        // COPY PASTE

        public override bool CopyToClipboard()
        {
            // Copy only runs when no cell editor is open; false tells the caller that nothing was
            // copied here.
            if (gridControl.EditControl == null)
            {
                gridControl.CopyUsingCopyPasteManager();
                return true;
            }
            return false;
        }

        public override bool PasteFromClipboard()
        {
            // Paste, cut, delete and fill all require HPPMode and no open cell editor; otherwise
            // they report false or do nothing.
            if (Global.HPPMode)
            {
                if (gridControl.EditControl == null)
                {
                    gridControl.PasteUsingCopyPasteManager();
                    return true;
                }
            }
            return false;
        }

        public override bool CutToClipboard()
        {
            if (Global.HPPMode)
            {
                if (gridControl.EditControl == null)
                {
                    gridControl.CutUsingCutManager();
                    return true;
                }
            }
            return false;
        }

        public override bool DeleteItem()
        {
            if (Global.HPPMode)
            {
                if (gridControl.EditControl == null)
                {
                    gridControl.DeleteUsingDeleteManager(null);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Fill in selected cell/cells according to the fill type
        /// </summary>
        public override void FillInGrid(FillType type)
        {
            if (Global.HPPMode)
            {
                if (gridControl.EditControl == null)
                {
                    gridControl.FillInGrid(type);
                }
            }
        }


        /// <summary>
        /// Clear content in this grid
        /// </summary>
        public override bool ClearContent()
        {
            // The grid's result is returned after the application refreshes the items of this
            // view.
            if (!Global.HPPMode) return false;
            var newItemsAdded = gridControl.ClearContent();
            Global.app.RefreshItems(View.Name);
            return newItemsAdded;
        }

        public override void InsertNewItem()
        {
            gridControl.InsertResource();
        }

        /// <summary>
        /// Undo and Redo report success without doing any work in this class.
        /// </summary>
        public override bool Undo()
        {
            return true;
        }
        public override bool Redo()
        {
            return true;
        }
        public override bool IsInEdit()
        {
            return gridControl.IsInEdit();
        }

        // Task Information / Task Notes
        public override void TaskInformation()
        {
            // Info is shown only for a focused row whose Tag is a real resource, not a null
            // placeholder or a group. The cast expects the Tag to be a Resource.
            if (gridControl.FocusedCell != null)
            {
                if (gridControl.FocusedCell.PRow.Tag != null)
                {
                    Resource r = (Resource)gridControl.FocusedCell.PRow.Tag;
                    if (!r.IsNull && !r.IsGroup)
                        ShowResourceInfo?.Invoke(r);
                }
            }
        }

        public override bool HasPrintData()
        {
            // Counts grid items, while the IPrintable HasDataToPrint counts TRows.
            return gridControl.ItemsCount > 0;
        }

        public override void PrintStart(object sender, PrintEventArgs e)
        {
            gridControl.PrintStart(sender, e, this);
            // The grid prepares its print data first, and the screen then takes a copy of the
            // grid's PrintData.
            PrintData = gridControl.PrintData;
        }

        public override void Print(object sender, PrintPageEventArgs e)
        {
            gridControl.Print(sender, e);
        }

        public override void PrintEnd(object sender, PrintEventArgs e)
        {
            gridControl.PrintEnd(sender, e);
        }

        /// <summary>
        /// Only visible rows are counted, so the bar lands one row above the match. The loop does
        /// not stop at a match, so with several rows sharing the ID the last one decides the final
        /// selection and scroll.
        /// </summary>
        public override void GoToID(object mObject, int mID)
        {
            int visible = 0;
            foreach (TRow item in gridControl.TRows)
            {
                if (item.Visible)
                {
                    Resource r = item.Tag as Resource;
                    if (r != null && r.ID == mID)
                    {
                        gridControl.KeyControl = false;
                        gridControl.SelectRow(item, true);
                        // These bar flags are set before Value is assigned here;
                        // FindTasks_FindNext assigns Value without them.
                        vScrollBar.ToRefreshRealScroll = true;
                        vScrollBar.RaiseEvents = true;
                        vScrollBar.Value = Math.Max(vScrollBar.Minimum, visible - 1);
                        Invalidate(true);
                    }
                    visible++;
                }
            }
        }

        public override void TaskNotes()
        {
            if (gridControl.FocusedCell != null)
            {
                if (gridControl.FocusedCell.PRow.Tag != null)
                {
                    Resource r = (ValdeTra.Mpp.Resource)gridControl.FocusedCell.PRow.Tag;
                    if (!r.IsNull && !r.IsGroup)
                        ShowResourceInfoNotes?.Invoke(r);
                }
            }
        }

        void SResourceSheet_HighlightMousePositionChanged(object sender, HighlightEventArgs e)
        {
            gridControl.HighlightEventHandler(sender, e);
        }


        #region Printing handle
        /// <summary>
        /// Cache for the print layout, built on first access of the property below and cleared by
        /// ResetPagesCounters.
        /// </summary>
        private GridTimescaleViewsPrintComputations _GridTimescaleViewsPrintComputations = null;
        public GridTimescaleViewsPrintComputations GridTimescaleViewsPrintComputations
        {
            get
            {
                if (_GridTimescaleViewsPrintComputations == null)
                {
                    Point ppi = new Point();
                    ValdeTra.Mpp.MPPFile f = this.gridControl.mFile;
                    // For the entire project, the timescale runs from the earliest start to the
                    // project finish date; otherwise it uses the configured page setup date range.
                    DateTime start1 = f.PageSetupTimescaleType == PageSetupTimescaleType.EntireProject ? f.EarliestStart : f.PageSetupTimescaleDateRangeStart;
                    DateTime finish1 = f.PageSetupTimescaleType == PageSetupTimescaleType.EntireProject ? f.ProjectHeader.FinishDate : f.PageSetupTimescaleDateRangeFinish;

                    // The useful page area comes from the printer's default page settings and is
                    // then adjusted by ScreenControl.PrintStart through the ref.
                    SizeF newSize = PrintEngine.GetUsefulAreaOfThePage(PageSettings.PrinterSettings.DefaultPageSettings).Size;
                    ScreenControl.PrintStart(this, ref newSize);

                    // Default prints at zoom 100 and Adjust at AdjustTo on both axes. Fit tries
                    // zooms from 100 down to 10 and keeps the first whose column pages fit
                    // FitTo.Width and whose grid row pages fit FitTo.Height. Any other scaling
                    // value leaves the cache null.
                    switch (PageSettings.Scaling)
                    {
                        case ScalingType.Default:
                            ppi = new Point(100, 100);
                            _GridTimescaleViewsPrintComputations = new GridTimescaleViewsPrintComputations(gridControl, true, null,
                                start1, finish1, ppi, -1, -1, PageSettings, newSize);
                            _GridTimescaleViewsPrintComputations.Compute();
                            break;
                        case ScalingType.Adjust:
                            ppi = new Point(PageSettings.AdjustTo, PageSettings.AdjustTo);
                            _GridTimescaleViewsPrintComputations = new GridTimescaleViewsPrintComputations(gridControl, true, null,
                                start1, finish1, ppi, -1, -1, PageSettings, newSize);
                            _GridTimescaleViewsPrintComputations.Compute();
                            break;
                        case ScalingType.Fit:
                            Cursor = Cursors.WaitCursor;
                            // A failed attempt is disposed, except at zoom 10, which is kept as
                            // the last result. The chosen computation is then computed again
                            // without the flag.
                            for (int i = 100; i >= 10; i--)
                            {

                                ppi = new Point(i, i);
                                _GridTimescaleViewsPrintComputations = new GridTimescaleViewsPrintComputations(gridControl, true, null,
                                    start1, finish1, ppi, -1, -1, PageSettings, newSize);
                                _GridTimescaleViewsPrintComputations.Compute(true);
                                if (_GridTimescaleViewsPrintComputations.NumberOfColumns <= PageSettings.FitTo.Width &&
                                    _GridTimescaleViewsPrintComputations.NumberOfRowsWithGrid <= PageSettings.FitTo.Height)
                                    break;// Finish searching, parameters are found
                                else
                                    if (i > 10) _GridTimescaleViewsPrintComputations.Dispose();
                            }
                            _GridTimescaleViewsPrintComputations.Compute();
                            Cursor = Cursors.Default;

                            break;
                    }

                }
                return _GridTimescaleViewsPrintComputations;
            }
        }


        /// <summary>
        /// Clears any cached layout, then reads the property so the computations are rebuilt for
        /// this print run.
        /// </summary>
        void IPrintable.PrintStart(RectangleF UsefullPageSize)
        {
            ResetPagesCounters();
            var tmp = GridTimescaleViewsPrintComputations;
        }
        void IPrintable.PrintEnd()
        {
            // Disposes the cached layout; the reference itself is only set to null by
            // ResetPagesCounters.
            GridTimescaleViewsPrintComputations.Dispose();
        }


        #endregion

        #region IPrintable Members

        public int NumberOfColumns
        {
            get
            {
                return GridTimescaleViewsPrintComputations.NumberOfColumns;
            }
        }

        /// <summary>
        /// Counts all TRows, including hidden ones.
        /// </summary>
        public bool HasDataToPrint
        {
            get
            {
                return gridControl.TRows.Count > 0;
            }
        }
        public int NumberOfRows
        {
            get
            {
                return GridTimescaleViewsPrintComputations.NumberOfRows;
            }
        }

        /// <summary>
        /// Disposes the cache and sets it to null, so the next property read builds a fresh layout
        /// for the current page settings.
        /// </summary>
        public void ResetPagesCounters()
        {
            if (_GridTimescaleViewsPrintComputations != null)
                _GridTimescaleViewsPrintComputations.Dispose();
            _GridTimescaleViewsPrintComputations = null;
        }

        /// <summary>
        /// The printable name is the project header's ProjectTab value.
        /// </summary>
        string IPrintable.Name { get { return gridControl.mFile.ProjectHeader.ProjectTab; } }
        /// <summary>
        /// Each page index selects a PagesInfo entry. A grid-timescale page draws its subset of
        /// grid rows and columns at the page zoom, starting at the margin origin. A notes page
        /// prints its text lines at its own zoom.
        /// </summary>
        public void PrintPage(PrintPageEventArgs e, int index)
        {
            ScreenControl.PrintPage(this, ref e, this, index);
            object page = this.GridTimescaleViewsPrintComputations.PagesInfo[index];
            if (page is PageInfoGridTimescale)
            {
                PageInfoGridTimescale pageInfo = (PageInfoGridTimescale)page;
                float firstColumnWidth = 0;


                if (pageInfo.IncludesGrid) //Print Grid
                {
                    gridControl.Print(e.Graphics, e.MarginBounds.Location, pageInfo.Zoom, pageInfo.GridRowsIndexes, pageInfo.GridColumnsIndexes);
                    firstColumnWidth = pageInfo.GridColumnsWidth(gridControl.TColumns);
                }

            }
            else if (page is PageInfoNotes)
            {
                PageInfoNotes pageInfo = (PageInfoNotes)page;
                NotesPrintComputations.PrintPage(e, pageInfo.Lines, pageInfo.Zoom);

            }

        }


        /// <summary>
        /// The cast expects each PagesInfo entry to derive from PageInfoBase; reading this may
        /// build the layout if it is not cached yet.
        /// </summary>
        public bool IsPageBlank(int index)
        {
            return ((PageInfoBase)this.GridTimescaleViewsPrintComputations.PagesInfo[index]).IsBlank;
        }
        public void SetPageIsBlank(int index)
        {
            ((PageInfoBase)this.GridTimescaleViewsPrintComputations.PagesInfo[index]).IsBlank = true;
        }

        /// <summary>
        /// Comes from the printer settings' default page settings, not from the screen's own
        /// PageSettings object.
        /// </summary>
        PageSettings IPrintable.PageSettings
        {
            get
            {
                return PageSettings.GetPrinterSettings().DefaultPageSettings;
            }
        }

        /// <summary>
        /// Reading any page count may build the layout if it is not cached yet.
        /// </summary>
        public int NumberOfPages
        {
            get
            {
                return GridTimescaleViewsPrintComputations.NumberOfPages;
            }
        }

        #endregion
    }
}
