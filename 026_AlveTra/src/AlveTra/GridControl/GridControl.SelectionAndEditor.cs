/*
 * Keeps the grid's selection state (focused cell, selected rows, selected columns and groups of
 * selected cells) consistent as the user clicks with or without the Control and Shift modifiers,
 * and runs the in-cell editor from opening to commit. SaveSelection records the selection as row
 * and column indexes so that RestoreSelection can rebuild it on recreated row objects;
 * SaveSelection must therefore run first. The selection methods share KeyControl, KeyShift,
 * ExtendSelection, cellstart and FocusedCell, and wrap bulk changes in
 * StopUpdatingBorders/StartUpdatingBorders. The editor methods share EditedCell, EditControl and
 * the InRecursiveHide guard. HideEditControl commits the value either at once or through a
 * continuation passed to UpdateField, then clears the editor state and refreshes the screen.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using AlveTra.PseudoDrawing;
using ValdeTra.Mpp;
using AlveTra.PseudoInteractions;
using AlveTra.Screens;
using Point = AlveTra.PseudoDrawing.Point;
using ValdeTra.src.support;
using ValdeTra.src.support.Tracking;


namespace AlveTra.GridControl
{
    public partial class GridControl : UserControl, IDisposable
    {
        #region "Selection functions"

        /// <summary>
        /// Rebuilds the selection from the saved_* collections filled by SaveSelection. It forces
        /// KeyControl on so that SelectRow and SelectColumn add to the selection instead of
        /// replacing it. The caller's modifier flags are put back at the end, or in the catch block
        /// if a step throws.
        /// </summary>
        public void RestoreSelection(bool preserveFocus = false)
        {
            // The modifier flags are backed up because this method overrides them to drive
            // SelectRow and SelectColumn in additive mode.
            var KeyShift_bak = KeyShift;
            var KeyControl_bak = KeyControl;

            try
            {
                // KeyShift is cleared so the row and column selections below never take their
                // range-extension branches.
                KeyShift = false;
                SelectAll(false);

                // Border recomputation is suspended during the bulk rebuild and resumed before
                // each normal return.
                SelectedCells.StopUpdatingBorders();

                // When the saved selection covered every row and every column, one SelectAll
                // replaces replaying each index.
                if(isSelectAllSelection)
                {
                    SelectAll(true);
                    if(preserveFocus)
                    {
                        // SetCellByIndex maps the saved index back to a cell. If it yields null,
                        // focus stays where SelectAll placed it.
                        var restoredFocusCell = SetCellByIndex(saved_FocusCell);
                        if (restoredFocusCell != null)
                            FocusedCell = SetCellByIndex(saved_FocusCell);
                    }

                    KeyShift = KeyShift_bak;
                    SelectedCells.StartUpdatingBorders();
                    return;
                }

                // With KeyControl on and KeyShift off, SelectRow takes its additive branch, so
                // each restored row joins the earlier ones.
                KeyControl = true;

                // Rows restored whole are recorded here so that the cell-group pass below skips
                // their cells.
                HashSet<int> restoredRows = new HashSet<int>();
                int lastRow = -1;

                // Rows are replayed in ascending order so that adjacent indexes share one cell
                // group and a gap starts a new group. For example, saved rows 2, 3 and 7 give the
                // groups {2,3} and {7}.
                foreach (var R in saved_SelectedRows.OrderBy(r => r))
                {
                    if (lastRow != -1 && lastRow != R - 1)
                    {
                        SelectedCells.CreateNewGroup();
                    }

                    TRow rowToSelect = null;
                    // Indexes past TRows address the trailing empty rows, matching the numbering
                    // in UpdateRowIndexes. With 10 rows, index 11 maps to TRowsEmpty[1]. Indexes
                    // beyond both lists are skipped.
                    if (R < TRows.Count)
                    {
                        rowToSelect = TRows[R];
                    }
                    else if (R >= TRows.Count && R < TRows.Count + TRowsEmpty.Count)
                    {
                        rowToSelect = TRowsEmpty[R - TRows.Count];
                    }

                    if(rowToSelect != null)
                    {
                        SelectRow(rowToSelect, false);
                        restoredRows.Add(R);
                        // A collapsed row counts its children as covered. A collapsed row 4 with 2
                        // children sets lastRow to 6, so a saved row 7 continues the same group
                        // instead of opening a new one.
                        lastRow = R + (rowToSelect.Expanded ? 0 : rowToSelect.NumberOfChildren);
                    }
                    
                }

                int lastCol = -1;
                // Columns use the same adjacency grouping as rows. An index beyond TColumns is not
                // selected but still advances lastCol.
                foreach (var C in saved_SelectedColumns.OrderBy(c => c))
                {
                    if (lastCol != -1 && lastCol != C - 1)
                    {
                        SelectedCells.CreateNewGroup();
                    }
                    lastCol = C;
                    if (C < TColumns.Count)
                        SelectColumn(TColumns[C], false);
                }

                // The focus cell is resolved now but assigned only after the modifier flags are
                // restored.
                TCell focusCell = preserveFocus ? SetCellByIndex(saved_FocusCell) : null;

                // Each saved group object is the key to its list of (column, row) points. The
                // cells therefore come from the snapshot taken in SaveSelection, not from the
                // group's current contents.
                foreach (var G in saved_SelectedGroups)
                {
                    List<Point> cells = saved_SelectedGroupsCellsDict[G];
                    TCellsGroup selectedCells = new TCellsGroup();
                    if (cells != null)
                    {
                        foreach (var C in cells)
                        {

                            // Cells in rows already restored whole are skipped, because SelectRow
                            // has covered them.
                            if (restoredRows.Contains(C.Y))
                                continue;

                            // Point.X holds the column index and Point.Y the row index, as
                            // SaveSelection wrote them.
                            if (C.X < TColumns.Count)
                            {
                                TCell cell = null;

                                if (C.Y < TRows.Count)
                                {
                                    cell = TRows[C.Y].Cells[C.X];
                                }
                                else if(C.Y >= TRows.Count && C.Y < TRows.Count + TRowsEmpty.Count)
                                {
                                    cell = TRowsEmpty[C.Y - TRows.Count].Cells[C.X];
                                }

                                if (cell != null)
                                {
                                    cell.Selected = true;
                                    selectedCells.Add(cell);
                                }
                            }
                        }
                    }
                    // A group whose cells all fell out of range is dropped rather than added
                    // empty.
                    if(selectedCells.Any())
                        SelectedCells.CellGroups.Add(selectedCells);
                }

                // Every group is reordered before borders resume, including the groups created
                // while restoring rows and columns.
                foreach (var G in SelectedCells.CellGroups)
                {
                    G.Reorder(true);
                }

                SelectedCells.StartUpdatingBorders();

                KeyControl = KeyControl_bak;
                KeyShift = KeyShift_bak;

                if (preserveFocus)
                    FocusedCell = focusCell;

                // If the restored focus lies outside the rebuilt selection, focus moves to the
                // selection's top-left cell.
                if (!SelectedCells.Contains(FocusedCell))
                {
                    FocusedCell.Focused = false;
                    FocusedCell = SelectedCells.TopLeftCell;
                }
            }
            catch(Exception ex)
            {
                // On failure the error is tracked, the modifier flags are restored and the focus
                // cell is reset. The selection may be only partly rebuilt.
                Tracking.TrackError(ex);
                KeyControl = KeyControl_bak;
                KeyShift = KeyShift_bak;
                SetFocusCell();
            }

            // This runs after both the success path and the failure path.
            SetPlaceholderAfterFocusCellChanged();
        }

        /// <summary>
        /// Stores indexes rather than object references, so the snapshot survives the row and
        /// column objects being rebuilt as long as their indexes still line up.
        /// </summary>
        public void SaveSelection(bool preserveFocus = false)
        {
            // Every saved collection is cleared first, so repeated calls never accumulate stale
            // entries.
            saved_SelectedColumns.Clear();
            saved_SelectedRows.Clear();
            saved_SelectedGroups.Clear();
            saved_SelectedGroupsCellsDict.Clear();

            foreach (TRow R in this.SelectedRows)
            {
                saved_SelectedRows.Add(R.RowIndex);
            }

            foreach (var C in SelectedColumns)
            {
                saved_SelectedColumns.Add(C.ColumnIndex);
            }

            foreach (var group in SelectedCells.CellGroups)
            {
                List<Point> cells = new List<Point>();
                foreach (TCell cell in group)
                {
                    // Each point is written as (column, row), and RestoreSelection reads X as the
                    // column and Y as the row.
                    cells.Add(new Point(cell.PColumn.ColumnIndex, cell.PRow.RowIndex));
                }
                saved_SelectedGroupsCellsDict.Add(group, cells);
            }

            // A new list is taken so that later changes to CellGroups do not alter the saved group
            // order. The group objects themselves remain keys into saved_SelectedGroupsCellsDict.
            saved_SelectedGroups = SelectedCells.CellGroups.ToList();

            // Select-all is detected by counts alone. With 20 rows and 6 columns, saving 20 rows
            // and 6 columns sets the flag even if the selection was built by several Ctrl-clicks.
            isSelectAllSelection = saved_SelectedRows.Count == TRows.Count
                && saved_SelectedColumns.Count == TColumns.Count;

            // Without preserveFocus, saved_FocusCell keeps whatever value an earlier call stored.
            if(preserveFocus)
                saved_FocusCell = GetCellIndex(FocusedCell);
        }

        // Seems select cell defines treatment of clicks on cell in lokup screen
        public void SelectCell(TCell mCell, bool updateFocus = true)
        {
            // In MethodLookup screens, a click on a cell whose column has FieldType 144 is ignored
            // completely, with no change to focus or selection.
            if (mView != null && mView.ScreenType == ScreenTypes.MethodLookup && mCell.PColumn.FieldType == 144) return;

            HideColumnTooltipForColumnNow();

            // Focus moves only when the caller asks for it and the cell differs from the current
            // focus.
            if (updateFocus && FocusedCell != mCell)
            {
                if (FocusedCell != null)
                    FocusedCell.Focused = false;
                FocusedCell = mCell;
                FocusedCell.Focused = true;
            }

            // A plain click clears everything, selects only this cell and makes it the anchor
            // (cellstart) for later Shift ranges.
            if (!KeyControl && !KeyShift && !ExtendSelection)
            {
                SelectAll(false);
                mCell.Selected = true;
                SelectedCells.Add(mCell);
                cellstart = mCell;
                mCell.Selected = true;
                if (updateFocus && FocusedCell != null)
                    FocusedCell.Focused = true;
                Invalidate(true);
            }

            // A Ctrl-click puts an unselected cell in a new group and makes it the anchor.
            // Ctrl-clicking a cell that is already selected leaves it selected rather than
            // toggling it off.
            if (KeyControl)
            {
                if (!mCell.Selected)
                {
                    SelectedCells.CreateNewGroup();
                    mCell.Selected = true;
                    cellstart = mCell;
                    SelectedCells.Add(mCell);
                }
                Invalidate(true);
            }


            // Shift or ExtendSelection stretches a rectangle from cellstart to the clicked cell.
            // With an empty selection this branch does nothing.
            if ((KeyShift || ExtendSelection) && !KeyControl)
            {
                if (!SelectedCells.IsEmpty)
                {
                    bool selectedRows = SelectedRows.Any();
                    bool selectedColumns = SelectedColumns.Any();

                    // A clicked cell without a Tag collapses the selection to that cell instead of
                    // extending it.
                    if (mCell.Tag != null)
                    {
                        SelectedCells.Add(mCell);
                        mCell.Selected = true;

                        // When whole rows are selected, the anchor becomes the first cell of the
                        // first entry in SelectedRows, or of the last entry when the click lands
                        // above that row. The range then grows from the far edge of the existing
                        // row block.
                        if(selectedRows)
                        {
                            cellstart = ((TRow)SelectedRows[0]).Cells[0];
                            if(mCell.PRow.RowIndex < cellstart.PRow.RowIndex)
                            {
                                cellstart = ((TRow)SelectedRows[SelectedRows.Count - 1]).Cells[0];
                            }
                        }

                        // A rectangle is drawn only when the anchor has a Tag or columns are
                        // selected. Otherwise the selection collapses to the clicked cell, which
                        // also takes focus.
                        if (cellstart.Tag != null || SelectedColumns.Any())
                        {
                            SelectAreaOfCells(cellstart, mCell, false);
                        }
                        else
                        {
                            SelectedCells.Clear();
                            SelectedCells.Add(mCell);

                            FocusedCell = mCell;
                            FocusedCell.Focused = true;
                        }
                    }
                    else
                    {
                        SelectedCells.Clear();
                        SelectedCells.Add(mCell);
                        FocusedCell.Focused = true;
                    }

                    // If rows or columns were selected before the click, the new rectangle is
                    // widened back to full rows or columns. SelectRows and SelectColumns rebuild
                    // that shape from SelectedCells.
                    if (selectedColumns)
                    {
                        SelectColumns(false);
                    }
                    if (selectedRows)
                    {
                        SelectRows(false);
                    }
                    Invalidate(true);
                }
            }

            // The clicked row's item joins SelectedItems in every mode, and SelectionChanged is
            // raised even when nothing changed.
            if (!SelectedItems.Contains(mCell.PRow.Tag)) SelectedItems.Add(mCell.PRow.Tag);
            RaiseSelectionChanged();
        }

        /// <summary>
        /// Rejects cells that lack a row or column, clamps negative indexes to 0, then delegates to
        /// the index overload with TRows cast to List&lt;TRow&gt;.
        /// </summary>
        public void SelectAreaOfCells(TCell cell1, TCell cell2, bool DoInvalidate)
        {

            if (cell1 == null || cell2 == null || cell1.PRow == null || cell2.PRow == null || 
                cell1.PColumn == null || cell2.PColumn == null)
            {
                return;
            }

            int rowIndex1 = cell1.PRow.RowIndex;
            int columnIndex1 = cell1.PColumn.ColumnIndex;
            int rowIndex2 = cell2.PRow.RowIndex;
            int columnIndex2 = cell2.PColumn.ColumnIndex;
            if (rowIndex1 < 0) rowIndex1 = 0;
            if (columnIndex1 < 0) columnIndex1 = 0;
            if (rowIndex2 < 0) rowIndex2 = 0;
            if (columnIndex2 < 0) columnIndex2 = 0;

            SelectAreaOfCells((List<TRow>)TRows, rowIndex1, columnIndex1, rowIndex2, columnIndex2, DoInvalidate);
        }

        /// <summary>
        /// Only the current group is cleared, so groups built earlier with Ctrl-clicks survive a
        /// Shift-extension.
        /// </summary>
        public void SelectAreaOfCells(List<TRow> rows, int RowIndex1, int ColumnIndex1, int RowIndex2, int ColumnIndex2, bool DoInvalidate)
        {
            bool added = false;
            
            SelectedCells.ClearCurrentGroup();

            if (FocusedCell != null)
            {
                FocusedCell.Focused = true;
            }

            //some swaps for usefull calculations
            if (RowIndex1 > RowIndex2)
            {
                // The three steps swap the values without a temporary. With RowIndex1=7 and
                // RowIndex2=3 they give 10, then 10-3=7, then 10-7=3, ending as 3 and 7.
                RowIndex1 += RowIndex2;
                RowIndex2 = RowIndex1 - RowIndex2;
                RowIndex1 -= RowIndex2;
            }
            if (ColumnIndex1 > ColumnIndex2)
            {
                ColumnIndex1 += ColumnIndex2;
                ColumnIndex2 = ColumnIndex1 - ColumnIndex2;
                ColumnIndex1 -= ColumnIndex2;
            }

            // When the active view's table locks the first column, column 0 is never part of a
            // rectangle, so a range 0..3 becomes 1..3. The flag is read from Global.app.activeView
            // rather than from this control's view.
            if(ColumnIndex1 == 0 && Global.app.activeView.View.Table.LockFirstColumn)
                ColumnIndex1 = 1;
            
            if (RowIndex1 < 0) RowIndex1 = 0;
            // The bottom row is clamped to the last row of the list. For example, a RowIndex2 of
            // 40 with 25 rows becomes 24.
            if (RowIndex2 >= rows.Count) RowIndex2 = rows.Count - 1;

            // The top-left cell is captured before the loops so it can take focus afterwards.
            var topLeft = rows[RowIndex1].Cells[ColumnIndex1];
            
            SelectedCells.StopUpdatingBorders();

            for (int r = RowIndex1; r <= RowIndex2; r++)
            {
                TRow row = rows[r];

                // Rows whose Visible is false are neither selected nor added to SelectedItems.
                if (!row.Visible)
                    continue;

                for (int c = ColumnIndex1; c <= ColumnIndex2; c++)
                {
                    TCell cell = row.Cells[c];
                    cell.Selected = true;
                    SelectedCells.Add(cell, false);
                }

                // added records whether any item newly entered SelectedItems, and SelectionChanged
                // is raised only in that case.
                if (!SelectedItems.Contains(row.Tag))
                {
                    SelectedItems.Add(row.Tag);
                    added = true;
                }
            }

            //apply the selection from FillSelection if it is set to the right area
            if(_inFillAction)
            {
                // While a fill action runs, the fill cells are merged into the selection as well.
                foreach (var cell in SelectedCells.FillSelection)
                {
                    SelectedCells.Add(cell, false);
                }
            }

            // Whole-row selection takes precedence over whole-column selection when the rectangle
            // is widened.
            if (SelectedRows.Any())
            {
                SelectRows(false);
            }
            else if (SelectedColumns.Any())
            {
                SelectColumns(false);
            }

            SelectedCells.StartUpdatingBorders();

            if (added)
                RaiseSelectionChanged();

            // If focus falls outside the new rectangle, it moves to the rectangle's top-left cell.
            if (!SelectedCells.Contains(FocusedCell))
            {
                FocusedCell.Focused = false;
                FocusedCell = topLeft;
                FocusedCell.Focused = true;
            }

            if (DoInvalidate) Invalidate(true);
        }

        /// <summary>
        /// Does nothing on MethodLookup screens. Focus moves to this column's cell in the first
        /// row, or in the first empty row when the grid has no rows.
        /// </summary>
        public void SelectColumn(TColumn mColumn, bool updateFocus=true)
        {
            if (mView != null && mView.ScreenType == ScreenTypes.MethodLookup) return;

            bool changedFocus = false;
            TCell firstColumnCell = null;
            if (mColumn.ColumnIndex >= 0)
            {
                if (TRows.Count > 0 && TRows[0].Cells.Count > mColumn.ColumnIndex)
                    firstColumnCell = TRows[0].Cells[mColumn.ColumnIndex];
                else if (TRowsEmpty.Count > 0 && TRowsEmpty[0].Cells.Count > mColumn.ColumnIndex)
                    firstColumnCell = TRowsEmpty[0].Cells[mColumn.ColumnIndex];
            }

            // With Shift held, focus stays put because the range below is measured from the
            // focused column.
            if (updateFocus && !KeyShift && FocusedCell != null && firstColumnCell != null && FocusedCell != firstColumnCell)
            {
                FocusedCell.Focused = false;
                FocusedCell = firstColumnCell;
                FocusedCell.Focused = true;
                changedFocus = true;
            }

            // Ctrl on an already selected column changes nothing but a repaint when focus moved.
            // SelectedItems and AfterSelectColumn are skipped in that case.
            if (KeyControl && mColumn.Selected)
            {
                if (changedFocus)
                    Invalidate(true);
            }
            else
            {
                if (KeyControl)
                {
                    mColumn.Selected = true;
                    SelectedColumns.Add(mColumn);
                    Invalidate(true);
                }
                else if (KeyShift && FocusedCell != null)
                {
                    // Shift selects every column between the focused and the clicked column, both
                    // included. With the focus in column 2 and a click on column 5, columns 2 to 5
                    // are selected. Indexes beyond TColumns are skipped.
                    var currentColumn = mColumn.ColumnIndex;
                    var focusedColumn = FocusedCell.PColumn.ColumnIndex;

                    int firstColIndex = Math.Min(currentColumn, focusedColumn);
                    int lastColIndex = Math.Max(currentColumn, focusedColumn);

                    for (int col = firstColIndex; col <= lastColIndex; col++)
                    {
                        if (TColumns.Count > col)
                        {
                            TColumn column = TColumns[col];
                            if (!column.Selected)
                            {
                                column.Selected = true;
                                SelectedColumns.Add(column);
                            }

                        }
                    }
                    ReorderCellsInSelection();
                    Invalidate(true);
                }
                else
                {
                    SelectAll(false);
                    SelectedColumns.Add(mColumn);
                    mColumn.Selected = true;
                    // A plain click sets the anchor to this column's cell in the last empty row,
                    // which requires TRowsEmpty to be non-empty.
                    cellstart = TRowsEmpty[TRowsEmpty.Count - 1].Cells[TColumns.IndexOf(mColumn)];
                    Invalidate(true);
                }

                // Selecting a column marks the item of every visible row as selected.
                SelectedItems.Clear();
                foreach (TRow row in TRows.GetList())
                    if (row.Visible) SelectedItems.Add(row.Tag);

                RaiseSelectionChanged();

                AfterSelectColumn?.Invoke(mColumn);
            }
        }

        public void SelectRow(TRow mRow, bool updateFocus = true)
        {
            // This overload always repaints.
            SelectRow(mRow, true, updateFocus);            
        }

        public void SelectRow(TRow mRow, bool DoInvalidate, bool updateFocus=true)
        {
            // A hidden or unselectable row is ignored, and no event is raised.
            if (mRow == null || !mRow.Visible) return;
            if (!IsRowSelectable(mRow)) return;
            // second condition IsGroup() check isn't what it is looks like for cell-level components
            bool changedFocus = false;
            TCell firstRowCell = null;
            // Focus goes to cell index 1 rather than 0, so the row needs at least two columns for
            // focus to move.
            if (TColumns.Count > 1)
            {
                firstRowCell = mRow.Cells[1];
            }

            if (updateFocus && firstRowCell != null && FocusedCell != firstRowCell)
            {
                if (FocusedCell != null)
                    FocusedCell.Focused = false;
                FocusedCell = firstRowCell;
                FocusedCell.Focused = true;
                changedFocus = true;
            }

            // Ctrl on an already selected row only updates focus. The additive branch below then
            // finds the row selected and just repaints.
            if (KeyControl && mRow.Selected)
            {
                if (changedFocus && DoInvalidate)
                    Invalidate(true);
            }

            if (!KeyControl && !KeyShift)
            {
                SelectAll(false);
                SelectedRows.Add(mRow);
                mRow.Selected = true;
                if (updateFocus && FocusedCell != null)
                    FocusedCell.Focused = true;
                if (DoInvalidate)
                    Invalidate(true);
            }

            if (KeyControl && !KeyShift)
            {
                if (!mRow.Selected)
                {
                    mRow.Selected = true;
                    SelectedRows.Add(mRow);
                }

                if(DoInvalidate)
                    Invalidate(true);
            }

            // Shift extends from the most recently added entry in SelectedRows to mRow. TRows and
            // TRowsEmpty are searched separately, and IndexOf returns -1 for a row in the other
            // list, which produces the four cases below.
            if (KeyShift)
            {
                if (SelectedRows.Count == 0)
                {
                    SelectAll(false);
                    SelectedRows.Add(mRow);
                    mRow.Selected = true;
                    if (DoInvalidate)
                        Invalidate(true);
                }
                else
                {
                    TRow LastSelectedRow = (TRow)SelectedRows[SelectedRows.Count - 1];
                    int firstIndex = TRows.IndexOf(LastSelectedRow);
                    int lastIndex = TRows.IndexOf(mRow);

                    SelectedCells.StopUpdatingBorders();
                        
                    StopReorderCellsInSelection();                        

                    // The anchor row is one of the trailing empty rows.
                    if(firstIndex < 0) //selected row is in TRowsEmpty
                    {
                        firstIndex = TRowsEmpty.IndexOf(LastSelectedRow);

                        if (lastIndex < 0) //mrow is in TRowsEmpty
                        {
                            lastIndex = TRowsEmpty.IndexOf(mRow);
                            // Both rows are empty rows, so the range between them is selected. If
                            // mRow is in neither list, lastIndex stays -1 and negative indexes are
                            // skipped.
                            int first1 = Math.Min(firstIndex, lastIndex);
                            int last1 = Math.Max(firstIndex, lastIndex);
                            for (int ind = first1; ind <= last1; ind++)
                            {
                                if (ind < 0)
                                    continue;

                                TRow row = TRowsEmpty[ind];                                    
                                row.Selected = true;

                                if (!SelectedRows.Contains(row))
                                    SelectedRows.Add(row);
                            }
                        }
                        else //mrow is in TRows
                        {
                            // With 10 rows, the anchor at TRowsEmpty[2] and mRow at TRows[7], rows
                            // 7 to 9 and empty rows 0 and 1 are selected. The anchor itself is
                            // already selected.
                            for (int ind = lastIndex; ind < TRows.Count; ind++)
                            {
                                TRow row = TRows[ind];
                                row.Selected = true;
                                if (!SelectedRows.Contains(row))
                                    SelectedRows.Add(row);
                            }

                            for (int ind = 0; ind < firstIndex; ind++)
                            {
                                TRow row = TRowsEmpty[ind];
                                row.Selected = true;
                                if (!SelectedRows.Contains(row))
                                    SelectedRows.Add(row);
                            }
                        }
                    }
                    else //selected row is in TRows
                    {
                        if (lastIndex < 0) //mrow is in TRowsEmpty
                        {
                            // With the anchor in TRows and the target in the empty rows, the range
                            // runs from the anchor to the end of TRows and then through empty rows
                            // 0..target inclusive.
                            lastIndex = TRowsEmpty.IndexOf(mRow);
                            for (int ind = firstIndex; ind < TRows.Count; ind++)
                            {
                                TRow row = TRows[ind];
                                row.Selected = true;
                                if (!SelectedRows.Contains(row))
                                    SelectedRows.Add(row);
                            }

                            for (int ind = 0; ind <= lastIndex; ind++)
                            {
                                TRow row = TRowsEmpty[ind];
                                row.Selected = true;
                                if (!SelectedRows.Contains(row))
                                    SelectedRows.Add(row);
                            }
                        }
                        else //mrow is in TRows
                        {
                            // Both rows are in TRows, so the inclusive range between them is
                            // selected with hidden rows skipped. Only this case adds each row's
                            // item to SelectedItems.
                            int first1 = Math.Min(firstIndex, lastIndex);
                            int last1 = Math.Max(firstIndex, lastIndex);
                            for (int ind = first1; ind <= last1; ind++)
                            {
                                TRow row = TRows[ind];

                                if (!row.Visible)
                                    continue;

                                row.Selected = true;
                                if (!SelectedRows.Contains(row))
                                    SelectedRows.Add(row);

                                if (!SelectedItems.Contains(row.Tag))
                                    SelectedItems.Add(row.Tag);
                            }
                        }
                    }    

                    SelectedCells.StartUpdatingBorders();

                    // Reordering is re-enabled and then run once for the whole batch instead of
                    // once per added row.
                    StartReorderCellsInSelection();
                    ReorderCellsInSelection();

                    if (DoInvalidate)
                        Invalidate(true);
                }
            }

            // As in SelectCell, the clicked row's item is added and SelectionChanged is raised on
            // every call.
            if (!SelectedItems.Contains(mRow.Tag)) SelectedItems.Add(mRow.Tag);
            RaiseSelectionChanged();
        }

        /// <summary>
        /// Turns the current cell selection into whole-column selection. It collects the distinct
        /// columns of the selected cells, clears everything, then selects those columns in index
        /// order, starting a new group at each gap. Cells in columns 1, 2 and 5 give the groups
        /// {1,2} and {5}.
        /// </summary>
        private void SelectColumns(bool DoInvalidate)
        {
            List<TCell> Cells = SelectedCells.ToList();
            SelectAll(false);

            HashSet<TColumn> columns = new HashSet<TColumn>();
            foreach(TCell cell in Cells)
            {
                columns.Add(cell.PColumn);
            }
            var sortedColumns = columns.ToList();
            sortedColumns.Sort((c1, c2) => c1.ColumnIndex - c2.ColumnIndex);

            int lastIndex = -1;
            foreach (var column in sortedColumns)
            {
                int currentIndex = column.ColumnIndex;

                if (lastIndex != -1 && lastIndex != currentIndex - 1)
                {
                    SelectedCells.CreateNewGroup();
                }
                lastIndex = currentIndex;

                column.Selected = true;
                SelectedColumns.Add(column);
            }

            // Borders are recomputed explicitly once all the columns have been added.
            SelectedCells.ForceUpdateBorders();


            if (DoInvalidate) Invalidate(true);
        }

        /// <summary>
        /// Turns the current cell selection into whole-row selection, grouping adjacent rows the
        /// same way RestoreSelection does.
        /// </summary>
        private void SelectRows(bool DoInvalidate)
        {
            List<TCell> Cells = SelectedCells.ToList();
            SelectAll(false);

            HashSet<TRow> rows = new HashSet<TRow>();
            foreach (TCell cell in Cells)
            {
                rows.Add(cell.PRow);
            }

            var sortedRows = rows.ToList();
            sortedRows.Sort((r1, r2) => r1.RowIndex - r2.RowIndex);

            int lastIndex = -1;

            foreach (var row in sortedRows)
            {
                int currentIndex = row.RowIndex;

                if (lastIndex != -1 && lastIndex != currentIndex - 1)
                {
                    SelectedCells.CreateNewGroup();
                }
                // A collapsed row 3 with 2 children sets lastIndex to 5, so row 6 continues the
                // same group.
                lastIndex = currentIndex + (row.Expanded ? 0 : row.NumberOfChildren);

                row.Selected = true;
                SelectedRows.Add(row);
            }

            SelectedCells.ForceUpdateBorders();

            if (DoInvalidate) Invalidate(true);
        }

        /// <summary>
        /// With true, focuses cell 1 of the row at the scroll position and marks every column and
        /// every row selected. With false, clears rows, columns, cells and items. BeforeSelectAll
        /// fires first in both cases.
        /// </summary>
        public void SelectAll(bool Select)
        {
            BeforeSelectAll?.Invoke(Select);

            if (Select)
            {
                TCell cell = null;
                if (TColumns.Count > 1 && TRows.Count > 0)
                {
                    int firstIndex;

                    // The scroll value is clamped to the last row. A value of 40 with 25 rows
                    // focuses row 24.
                    if (vScrollBar_Value < TRows.Count)
                    {
                        firstIndex = vScrollBar_Value;
                    }
                    else
                    {
                        firstIndex = TRows.Count - 1;
                    }

                    cell = TRows[firstIndex].Cells[1];
                }

                if (FocusedCell != null && cell != null && FocusedCell != cell)
                {
                    FocusedCell.Focused = false;
                    FocusedCell = cell;
                    FocusedCell.Focused = true;
                }

                SelectedCells.Clear();

                TColumns.SelectAll();
                // SelectedColumns is replaced by a fresh set filled from a clone of the column
                // list, cast to List<object>.
                SelectedColumns = new HashSet<TColumn>();
                foreach (TColumn c in (List<object>)TColumns.GetListClone())
                {
                    SelectedColumns.Add(c);
                }
                Invalidate(true);

                SelectedItems.Clear();
                SelectedRows.Clear();
                // SelectedRows receives every row, hidden ones included, while SelectedItems
                // receives only visible rows. Empty rows are not included.
                foreach (TRow row in TRows.GetList())
                {
                    SelectedRows.Add(row);
                    if (row.Visible) SelectedItems.Add(row.Tag);
                }

                RaiseSelectionChanged();
            }
            else
            {
                SelectedCells.Clear();
                // Deselection writes the _Selected backing fields directly rather than the
                // Selected property. No SelectionChanged is raised on this path.
                foreach (TRow row in SelectedRows)
                {
                    row._Selected = false;
                }
                SelectedRows.Clear();

                foreach (TColumn col in SelectedColumns)
                {
                    col._Selected = false;
                }
                SelectedColumns.Clear();

                SelectedItems.Clear();
                Invalidate(true);
            }
        }

        /// <summary>
        /// Numbers the rows consecutively, then continues the count through the empty rows. With 10
        /// rows and 3 empty rows, the empty rows get 10, 11 and 12, which is how RestoreSelection
        /// tells them apart. When rows is null, the empty rows start at 0.
        /// </summary>
        public void UpdateRowIndexes(TRowsCollection rows)
        {
            int index = 0;
            if(rows != null)
            {
                foreach (TRow row in rows)
                {
                    row.RowIndex = index;
                    index++;
                }
            }
            // The empty rows are renumbered only when TRowEmpty is set.
            if (TRowEmpty != null)
            {
                foreach (TRow rowemp in TRowsEmpty)
                {
                    rowemp.RowIndex = index;
                    index++;
                }
            }
        }

        /// <summary>
        /// Column indexes are kept equal to their positions in TColumns, which the index-based
        /// selection code reads.
        /// </summary>
        public void UpdateColumnIndexes()
        {
            int index = 0;

            foreach (TColumn col in TColumns)
            {
                col.ColumnIndex = index;
                index++;
            }
        }

        /// <summary>
        /// Starts from IsEditable and the absence of grouping. In task views, a row inside TRows
        /// that holds a subproject task is not editable, and with includeSubprojectSummary a
        /// subproject summary is not editable either. Row indexes outside TRows keep the general
        /// result.
        /// </summary>
        public bool IsItemEditable(int row, bool includeSubprojectSummary = false)
        {
            bool allow = IsEditable() && !IsGroup();

            if(allow)
                if (mView.ItemsType == ClassType.Task)
                    if (row >= 0 && row < TRows.Count)
                    {
                        object item = TRows[row].Tag;

                        if (item != null)
                            if (((Task)item).IsSubprojectTask)
                                allow = false;
                            else if(includeSubprojectSummary)
                                allow = !((Task)item).IsSubproject;
                    }

            return allow;
        }

        /// <summary>
        /// A row is unselectable only when HPPMode is on, a view exists and that view is grouped.
        /// </summary>
        private bool IsRowSelectable(TRow row)
        {
            bool selectable = true;
            if (!Global.HPPMode || mView == null)
                return selectable;

            if(IsGroup())
                return !selectable;

            return selectable;
        }

        internal bool IsGroup()
        {
            // True when a view is present and its HasNoGroup flag is false.
            return mView != null && !mView.HasNoGroup;
        }

        /// <summary>
        /// Editing is possible only in HPPMode on Gantt, task sheet or resource sheet screens whose
        /// table exists and is not in compare mode. In grouped views, the focused row must also
        /// hold a Task, and that check can only turn true into false.
        /// </summary>
        public bool IsEditable()
        {
            bool editable = false;

            if (Global.HPPMode &&
                mView != null &&
                (mView.ScreenType == ScreenTypes.Gantt ||
                 mView.ScreenType == ScreenTypes.TASK_SHEET ||
                 mView.ScreenType == ScreenTypes.RESOURCE_SHEET)
                )
            {
                editable = mTable != null && !mTable.IsCompare();
            }

            if(mView != null && !mView.HasNoGroup)
            {
                Task task = FocusedCell?.PRow?.Tag as Task;
                if (task == null)
                {
                    editable = false;
                }                    
            }

            return editable;
        }

        private bool IsGanttView()
        {
            return mView != null && mView.ScreenType == ScreenTypes.Gantt;
        }

        #endregion

        #region "Edit Control functions"

        internal PseudoInteractions.Control EditControl
        {
            get { return _mEditControl; }
            // Every assignment, null included, raises EditControlChanged with the new control.
            set
            {
                _mEditControl = value;               
                EditControlChanged?.Invoke(_mEditControl);
            }
        }

        /// <summary>
        /// Keeps EditedCellPosition in step with the cell: it is cleared for null, otherwise
        /// computed by GetCellPosition at assignment time.
        /// </summary>
        TCell EditedCell
        {
            get { return editedCell; }
            set
            {
                editedCell = value;
                if (editedCell == null)
                {
                    EditedCellPosition = null;
                }
                else
                {
                    EditedCellPosition = GetCellPosition(editedCell);
                }
            }
        }

        /// <summary>
        /// Maps a pixel position to a cell and opens its editor. Column 0 or no column aborts. A y
        /// outside the rows targets TRowEmpty, which gets the editor without being selected. The
        /// chained assignment sets FirstSelectedCell and passes the same cell to SelectCell.
        /// </summary>
        private void ShowEditControl(int x, int y)
        {
            if (mFile == null) return;
            int column = GetColumnAt(x);
            if (column <= 0) return;
            TRow row = TRowEmpty;

            int r = GetRowAt(y);
            if (r >= 0) row = TRows[r];

            EditedCell = row.Cells[column];
            if (row != TRowEmpty)
                SelectCell(SelectedCells.FirstSelectedCell = EditedCell);

            EditControl = EditedCell.GetEditControl();
        }

        /// <summary>
        /// Opens the editor for a given cell and does nothing without a file. OnShowEditControl
        /// handlers receive the cell and key code. When ExistEditControl reports true, the editor
        /// becomes a blank Control that is shared with the cell.
        /// </summary>
        public void ShowEditControl(TCell mCell, int keyCode = 0)
        {
            if (mCell == null || mFile == null) return;

            EditedCell = mCell;
            EditControl = EditedCell.GetEditControl();

            OnShowEditControl?.Invoke(EditedCell, keyCode);
            EditedCell.parametersForEditor = null;

            if (ExistEditControl != null && ExistEditControl())
            {
                EditControl = new AlveTra.PseudoInteractions.Control();
                EditedCell.EditControl = EditControl;
            }

            if (EditControl != null)
            {
                // A pending mouse-down flag is consumed instead of removing the placeholder, so
                // the placeholder is removed only when the editor was not opened by a mouse press.
                if (m_IsMouseDownFired)
                {
                    m_IsMouseDownFired = false;
                }
                else
                {
                    RemovePlaceHolder();                    
                }

                SendFocusCell();
                DisableControls?.Invoke();
            }
        }

        private void EditControl_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Commits and closes the editor. Returns false when a hide is already running or the value
        /// check fails, in which case the editor keeps focus, and true otherwise. InRecursiveHide
        /// blocks re-entry from events raised while committing.
        /// </summary>
        public bool HideEditControl()
        {
            if (InRecursiveHide)
                return false;

            InRecursiveHide = true;

            // Text supplied by an external editor is wrapped in a new Control so that UpdateField
            // reads it like any other editor.
            if (GetTextEditControl != null)
            {
                var textControl = GetTextEditControl();
                if (textControl != null)
                {
                    EditControl = new PseudoInteractions.Control();
                    EditControl.Text = textControl;
                }
            }

            if (EditControl != null && mFile != null && EditedCell != null)
            {
                SendFocusCell();

                // A failed value check clears the guard and leaves editing in progress.
                if (CheckEditControlValue != null && !CheckEditControlValue())
                {
                    EditControl.Focus();
                    InRecursiveHide = false;
                    return false;
                }

                TCell.UpdateFieldEventArgs e = new TCell.UpdateFieldEventArgs();

                // Without a TaskSetField hook, or in resource views, the update is applied at
                // once. Otherwise UpdateField receives a continuation that does the cleanup, and
                // the guard stays set until that continuation runs.
                if (TCell.TaskSetField == null || mView.ItemsType == ClassType.Resource)
                {

                    EditedCell.UpdateField(EditControl, e, null);

                    EditedCell.RemoveEditControl();

                    SelectedCells.Clear();
                    EditedCell.Selected = false;

                    // In collaborative mode the screen is not refreshed here.
                    if(!IsCollaborative)
                    {
                    if (mView != null)
                    {
                        if (mView.ItemsType == ClassType.Resource)
                        {
                            ScreenControlParent.RefreshScreen(true);
                        }
                        else
                        {
                                ScreenControlParent.RefreshScreen(e.NewItemAdded, true);

                                ViewData currentView = Global.app.activeView.View;
                                // After the risk field is edited in the "Risk View" with risk
                                // management enabled, a view grouped by "Group by Risk" is
                                // regrouped through SwitchToGroupAction using the group's name.
                                if(
                                    EditedCell.PColumn != null && 
                                    Global.app.mFile.RiskManagement.Enabled && 
                                    EditedCell.PColumn.FieldType == Global.app.mFile.RiskManagement.RiskFieldId && 
                                    currentView.EnglishName == "Risk View")
                                {
                                    var isGroupedByRisk = currentView.Group != null && 
                                        currentView.Group.EnglishName == "Group by Risk";

                                    if(isGroupedByRisk)
                                    {
                                            SwitchToGroupAction?.Invoke(Global.app.activeView.View.Group.Name);
                                    }
                                }
                        }
                    }
                    }
                }
                else
                {
                    EditedCell.UpdateField(EditControl, e, () =>
                    {
                        EditedCell.RemoveEditControl();

                        SelectedCells.Clear();
                        EditedCell.Selected = false;

                            if(!IsCollaborative)
                            {
                                if(mView != null)
                                {
                                    if (mView.ItemsType == ClassType.Resource)
                                    {
                                        ScreenControlParent.RefreshScreen(true);
                                    }
                                    else
                                    {
                                        ScreenControlParent.RefreshScreen(e.NewItemAdded, Global.IsTablet);
                                    }
                                }
                            }                        

                        OnHideEditControl?.Invoke();

                        EditControl = null;
                        EditedCell = null;
                        InRecursiveHide = false;
                    });
                }
            }
            else
            {
                // When there is no editor, file or edited cell, the editor state is simply reset.
                OnHideEditControl?.Invoke();

                EditControl = null;
                EditedCell = null;
                InRecursiveHide = false;
            }

            // In the immediate-commit case the editor state is reset here, after the value has
            // been written.
            if (TCell.TaskSetField == null || mView.ItemsType == ClassType.Resource)
            {
                OnHideEditControl?.Invoke();

                EditControl = null;
                EditedCell = null;
                InRecursiveHide = false;
            }

            // EnableControls runs on every path that returns true.
            EnableControls?.Invoke();

            return true;
        }

        /// <summary>
        /// Discards the editor without calling UpdateField. EditControl and EditedCell are cleared
        /// even when no editor was open.
        /// </summary>
        internal void CancelEditControl()
        {
            if (EditControl != null && mFile != null)
            {
                EditedCell.RemoveEditControl();
                EditedCell.Selected = false;

                SelectedCells.Clear();

                Invalidate(true);
            }

            EditControl = null;
            EditedCell = null;
        }

        #endregion
    }
}
