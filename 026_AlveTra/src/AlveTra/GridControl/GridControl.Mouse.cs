/*
 * Handles the grid's mouse input. OnMouseMove chooses the cursor, forwards active column or row
 * resizes and moves, and extends column, row or cell-area selections while the left button is
 * held. It also tracks the hovered cell so each cell gets leave and move notifications.
 * HandleSelectAreaOfCell turns a pointer position into a rectangular cell selection over data rows
 * (TRows) and trailing empty rows (TRowsEmpty). OnDoubleClick clears drag flags, fits columns on
 * header double-clicks and raises info events for the task, resource or assignment under the
 * pointer. ApplyBestFit and ExpandColumns round widths up to multiples of TColumn.WidthMultiplier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlveTra.PseudoDrawing;
using AlveTra.PseudoInteractions;
using AlveTra.Screens;
using MPP = ValdeTra.Mpp;
using static AlveTra.PseudoInteractions.Keys;
using AlveTra.Collaborative_Gantt_Chart;

namespace AlveTra.GridControl
{
    public partial class GridControl : UserControl, IDisposable
    {
        /// <summary>
        /// Runs on every pointer move. Drags that are already in progress win first, then the
        /// header band, then the anchored row or column drags, then plain cell hovering. The cursor
        /// is chosen in a local variable and assigned once near the end so that later overrides
        /// (wait cursor, fill handle) can replace it.
        /// </summary>
        public void OnMouseMove(MouseEventArgs e)
        {
            // Focus is requested on every move, and the event is dropped if the control still is
            // not focused afterward, so an unfocusable grid never changes cursor or selection.
            Focus();

            if (!Focused)
                return;

            // With fewer than two columns nothing below is evaluated. The code treats column 0 as
            // the row-header strip (see the e.X < TColumns[0].Width test further down).
            if (TColumns.Count < 2)
                return;

            int colIndex = GetColumnAt(e.X);
            int rowIndex = GetRowAt(e.Y);

            // OverCell holds the row index in X and the column index in Y. The header tooltip
            // below reads _OverCell.Y as a column index for that reason.
            OverCell = new Point(rowIndex, colIndex);

            Cursor cursor;
            ColumnAction columnAction;

            // Over a real cell, each move either raises ShowSubprojectRefreshPopover with the
            // cell, pointer and indices, or raises DoNotShowSubprojectRefreshPopover, so the
            // popover follows the cell's ShouldRefreshSubproject flag.
            if (rowIndex >= 0 && colIndex >= 0)
            {
                var c = TRows[rowIndex].Cells[colIndex];
                if (c.ShouldRefreshSubproject)
                {
                    ShowSubprojectRefreshPopover?.Invoke(c, e.X, e.Y, colIndex, rowIndex);
                }
                else
                {
                    DoNotShowSubprojectRefreshPopover?.Invoke();
                }
            }

            // A resize in progress takes over the move entirely. A column resize is checked before
            // a row resize, so if both flags were set only CResize would run.
            if (Resizing || ResizingRows)
            {
                if (Resizing)
                {
                    CResize(e.X);
                }
                else
                    RResize(e.Y);
            }
            else
            {
                // While a column or row is being dragged, only the relevant coordinate is
                // forwarded, with true as the second argument, and no cursor or hover update
                // happens on this move.
                if (MovingColumn)
                {
                    CMove(e.X, true);
                }
                else if (MovingRow)
                {
                    RMove(e.Y, true);
                }
                else
                {
                    // The header band is handled here only when no rows are selected. With rows
                    // selected, a pointer over the header falls to the row-drag branch below,
                    // which is what lets a row drag scroll upward.
                    if (e.Y <= TColumns.Height && SelectedRows.Count == 0)
                    {
                        columnAction = GetColumnAction(e.X);
                        switch (columnAction)
                        {
                            case ColumnAction.Cross:

                                cursor = CustomCursors.CursorCross;
                                break;

                            case ColumnAction.Down:

                                cursor = CustomCursors.CursorDownArrow;
                                if (MouseButtons == MouseButtons.Left)
                                {
                                    // With the left button held over a header's Down zone, the
                                    // column selection is extended. A null result, when the
                                    // pointer is also above the data rows, extends an anchored
                                    // cell selection along row 0 to the column under the pointer
                                    // instead.
                                    Cursor temp = HandleColumnSelectWithMouse(e.X);
                                    if (temp == null)
                                    {
                                        int row = GetRowAt(e.Y);
                                        // check if this situation occurs like Hybrid Mode, Cost and then select by mouse a cell 
                                        if (row < 0)
                                        {
                                            // Select cell area here!   
                                            // check selection first
                                            if (MouseButtons == MouseButtons.Left && !SelectedCells.IsEmpty && SelectedCells.FirstSelectedCell != null)
                                            {
                                                int col = GetColumnAt(e.X);
                                                HandleSelectAreaOfCell(e, 0, col);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Without a button held, the tooltip is anchored 2 px above
                                    // the bottom edge of the hovered header. The last argument is
                                    // true only when the view lists tasks.
                                    TColumn column = TColumns[_OverCell.Y];
                                    ShowColumnTooltipForColumn((int)column.LocationX, (int)column.LocationY + column.Height - 2, column.FieldType, mView != null && mView.ItemsType == MPP.ClassType.Task);
                                }

                                break;

                            case ColumnAction.Move:

                                cursor = CustomCursors.CursorMove;
                                break;

                            case ColumnAction.Out:

                                cursor = Cursors.Default;
                                break;

                            case ColumnAction.Resize:

                                cursor = CustomCursors.CursorVResize;
                                break;

                            case ColumnAction.Show:

                                // Show deliberately uses the same vertical-resize cursor as
                                // Resize.
                                cursor = CustomCursors.CursorVResize;
                                break;

                            default:

                                cursor = Cursors.Default;
                                break;
                        }

                        // Cursor is written only on change, to avoid reassigning it on every move.
                        if (cursor != Cursor)
                            Cursor = cursor;
                    }
                    else
                    {
                        // Below the header, or with rows selected, the branch depends on which
                        // drag anchor is set: a column anchor, a row anchor, or neither, meaning
                        // plain cell interaction.
                        if (SelectedFirstColumn != null)
                        {
                            cursor = CustomCursors.CursorCross;
                            columnAction = GetColumnAction(e.X);

                            // While a column drag is anchored, the cross cursor is kept unless the
                            // pointer is in a Down zone and HandleColumnSelectWithMouse returns a
                            // cursor of its own.
                            if (columnAction == ColumnAction.Down)
                            {
                                Cursor temp = HandleColumnSelectWithMouse(e.X);
                                if (temp != null)
                                {
                                    cursor = temp;
                                }
                            }
                        }
                        else if (SelectedFirstRow != null)
                        {
                            // With a row anchor set, the move extends a row selection whenever the
                            // left button is held on the row-header Show zone.
                            cursor = CustomCursors.CursorRightArrow;

                            switch (GetRowAction(e.Y))
                            {
                                case ColumnAction.Show:

                                    cursor = CustomCursors.CursorRightArrow;


                                    if (e.Button == MouseButtons.Left)
                                    {
                                        // if it is autoFilter mode do not select rows
                                        if (mFile != null && mFile.AutoFilterActive)
                                        {
                                            // In auto-filter mode, holding Shift or Control
                                            // returns before any selection change and before the
                                            // cursor is updated.
                                            if (KeyShift || KeyControl)
                                                return;
                                        }

                                        // The selection is cleared and rebuilt from the anchor to
                                        // the pointer on every move. Border updating is paused
                                        // until StartUpdatingBorders, after all SelectRow calls
                                        // are done.
                                        SelectAll(false);
                                        SelectedCells.StopUpdatingBorders();

                                        // A non-negative index means the anchor is a data row.
                                        // Otherwise the anchor is looked up in TRowsEmpty in the
                                        // else branch.
                                        int first = TRows.IndexOf(SelectedFirstRow);
                                        if (first >= 0)
                                        {
                                            int last = GetRowAt(e.Y);

                                            // If the pointer is past the data rows, the empty row
                                            // under it is used, falling back to the last empty
                                            // row. The selection then runs from the anchor to the
                                            // end of TRows plus empty rows 0..last. Example:
                                            // first=3, TRows.Count=10, last=2 selects data rows
                                            // 3..9 and empty rows 0..2.
                                            if (last == -1)
                                            {
                                                last = GetEmptyRowAt(e.Y);
                                                if (last == -1)
                                                    last = TRowsEmpty.Count - 1;

                                                // KeyControl is held true only around these
                                                // SelectRow calls and reset to false right after, in
                                                // each of the four range cases.
                                                KeyControl = true;

                                                for (int i = first; i < TRows.Count; i++)
                                                    SelectRow(TRows[i], true);

                                                for (int i = 0; i <= last; i++)
                                                    SelectRow(TRowsEmpty[i], true);

                                                // A pointer above the header scrolls toward the row
                                                // before last. When last is 0 it also reveals the
                                                // final data row, so the boundary between the lists
                                                // stays visible. Otherwise the row after last is
                                                // revealed.
                                                if (e.Y <= TColumns.Height)
                                                {
                                                    EnsureVisible(last > 0 ? TRowsEmpty[last - 1] : TRowsEmpty[last], 0);

                                                    if (last == 0 && TRows.Count > 0)
                                                        EnsureVisible(TRows[TRows.Count - 1], 0);
                                                }
                                                else
                                                {
                                                    EnsureVisible(last < TRowsEmpty.Count - 1 ? TRowsEmpty[last + 1] : TRowsEmpty[last], 0);
                                                }

                                                KeyControl = false;
                                            }
                                            else
                                            {
                                                // Both ends lie in data rows, so the range is
                                                // clamped to TRows. Example: first=5, last=2 gives
                                                // min=2, max=5 and selects rows 2..5 in either drag
                                                // direction.
                                                int min = Math.Max(0, Math.Min(first, last));
                                                int max = Math.Min(Math.Max(first, last), TRows.Count - 1);

                                                KeyControl = true;

                                                for (int i = min; i <= max; i++)
                                                {
                                                    SelectRow(TRows[i], true);
                                                }

                                                // Within 50 px below the header the grid scrolls up
                                                // by one row past last, otherwise down by one.
                                                // Reaching the final data row also reveals the first
                                                // empty row.
                                                if (e.Y <= TColumns.Height + 50)
                                                {
                                                    EnsureVisible(last > 0 ? TRows[last - 1] : TRows[last], 0);
                                                }
                                                else
                                                {
                                                    EnsureVisible(last < TRows.Count - 1 ? TRows[last + 1] : TRows[last], 0);
                                                    if (last == TRows.Count - 1 && TRowsEmpty.Count > 0)
                                                        EnsureVisible(TRowsEmpty[0], 0);
                                                }

                                                KeyControl = false;
                                            }
                                        }
                                        else
                                        {
                                            // Here the anchor is an empty row, so first indexes
                                            // TRowsEmpty while last still comes from the data-row
                                            // lookup.
                                            first = TRowsEmpty.IndexOf(SelectedFirstRow);
                                            int last = GetRowAt(e.Y);

                                            // The pointer is also over the empty rows (or past
                                            // them, falling back to the last one), so only
                                            // TRowsEmpty entries min..max are selected.
                                            if (last == -1)
                                            {
                                                last = GetEmptyRowAt(e.Y);
                                                if (last == -1)
                                                    last = TRowsEmpty.Count - 1;

                                                int min = Math.Max(0, Math.Min(first, last));
                                                int max = Math.Min(Math.Max(first, last), TRowsEmpty.Count - 1);

                                                KeyControl = true;

                                                for (int i = min; i <= max; i++)
                                                {
                                                    SelectRow(TRowsEmpty[i], true);
                                                }

                                                bool scrollUp = false;
                                                // The scroll target is one row outside the selected
                                                // range. scrollUp is chosen when the pointer is
                                                // above the header or the drag moved above the
                                                // anchor. Example: first=4, last=1 gives min=1,
                                                // max=4, scrolls to empty row 0.
                                                int RowToScrollIndexUp = min > 0 ? min - 1 : min;
                                                int RowToScrollIndexDown = max < TRowsEmpty.Count - 1 ? max + 1: max;
                                                if (e.Y <= TColumns.Height || last < first) scrollUp = true;
                                                EnsureVisible(scrollUp ? TRowsEmpty[RowToScrollIndexUp] : TRowsEmpty[RowToScrollIndexDown], 0);

                                                // When scrolling up from empty row 0, the final data
                                                // row is revealed as well so the join between the
                                                // two lists stays on screen.
                                                if (min == 0 & scrollUp && TRows.Count > 0)
                                                    EnsureVisible(TRows[TRows.Count - 1], 0);

                                                KeyControl = false;
                                            }
                                            else
                                            {
                                                // The anchor is an empty row and the pointer is on
                                                // data row last. Empty rows 0..first and data rows
                                                // last..end are selected. Example: first=2, last=7,
                                                // TRows.Count=10 selects empty rows 0..2 and data
                                                // rows 7..9.
                                                KeyControl = true;
                                                for (int i = 0; i <= first; i++)
                                                {
                                                    SelectRow(TRowsEmpty[i], true);
                                                }
                                                for (int i = last; i < TRows.Count; i++)
                                                {
                                                    SelectRow(TRows[i], true);
                                                }

                                                if (e.Y > TColumns.Height + 50)
                                                {
                                                    EnsureVisible(last < TRows.Count - 1 ? TRows[last + 1] : TRows[last], 0);
                                                    if (last == TRows.Count - 1)
                                                        EnsureVisible(TRowsEmpty[0], 0);
                                                }
                                                else
                                                    EnsureVisible(last > 0 ? TRows[last - 1] : TRows[last], 0);

                                                KeyControl = false;
                                            }
                                        }
                                        // Border updates resume only after the whole range is
                                        // selected, then the control and its children are
                                        // repainted once.
                                        SelectedCells.StartUpdatingBorders();
                                        Invalidate(true);
                                    }
                                    break;

                                case ColumnAction.Resize:

                                    // The Resize zone of the row header shows a north-south
                                    // cursor. The row resize itself is driven by ResizingRows
                                    // above.
                                    cursor = Cursors.SizeNS;
                                    break;

                                case ColumnAction.Move:

                                    cursor = CustomCursors.CursorMove;
                                    break;
                            }
                        }
                        else
                        {
                            // During an outline drag, once the pointer has moved more than 10 px
                            // horizontally from clickedLocation, control passes to CellOutline and
                            // the method returns without touching the cursor or hover state.
                            if (OutliningCell)
                            {
                                if (clickedLocation.X - e.Location.X > 10 || e.Location.X - clickedLocation.X > 10)
                                {
                                    CellOutline(e.Location);
                                    return;
                                }
                            }
                            columnAction = GetColumnAction(e.X);

                            if (columnAction == ColumnAction.Out)
                            {
                                // Out means the pointer is right of the last column. A held cell
                                // selection is then extended to the last column at the pointer's
                                // row.
                                cursor = Cursors.Default;
                                // Check if it is selecting cells
                                if (MouseButtons == MouseButtons.Left && !SelectedCells.IsEmpty && SelectedCells.FirstSelectedCell != null)
                                {
                                    int col = TColumns.Count - 1;
                                    int row = GetRowAt(e.Y);
                                    HandleSelectAreaOfCell(e, row, col);
                                }
                            }
                            else
                            {
                                cursor = CustomCursors.CursorCross;
                                // Over the column-0 strip the row-header zones override the cross
                                // cursor. Any other action keeps the cross.
                                if (e.X < TColumns[0].Width)
                                {
                                    switch (GetRowAction(e.Y))
                                    {
                                        case ColumnAction.Show:
                                            cursor = CustomCursors.CursorRightArrow;
                                            break;
                                        case ColumnAction.Resize:
                                            cursor = Cursors.SizeNS;
                                            break;
                                        case ColumnAction.Move:
                                            cursor = CustomCursors.CursorMove;
                                            break;
                                    }
                                }

                                // Fresh indices are taken here. If the left button holds an
                                // anchored cell selection, the area is extended. Otherwise the
                                // plus/minus and hyperlink cursors are checked.
                                int colIndex2 = GetColumnAt(e.X);
                                int rowIndex2 = GetRowAt(e.Y);

                                //Select Area of cells
                                if (MouseButtons == MouseButtons.Left && !SelectedCells.IsEmpty && SelectedCells.FirstSelectedCell != null)
                                {
                                    HandleSelectAreaOfCell(e, rowIndex2, colIndex2);
                                }
                                else
                                {
                                    #region Plus Minus Cursor
                                    if (rowIndex2 != -1 && colIndex2 != -1)
                                    {
                                        TRow row = TRows[rowIndex2];
                                        if (row.HasPlusMinus && row.Cells[colIndex2].ShowPlusMinus)
                                        {
                                            int indent = row.Indent;
                                            Point cellStart = GetCellStart(e.X, e.Y);
                                            // The expand/collapse glyph hit box spans 14 px left
                                            // of the indent and 2..14 px below the cell top.
                                            // Example: cellStart.X=100, indent=30 accepts x from
                                            // 116 to 130.
                                            if (e.X >= cellStart.X + indent - 14 && e.X <= cellStart.X + indent && e.Y >= cellStart.Y + 2 && e.Y <= cellStart.Y + 14)
                                            {
                                                cursor = Cursors.Default;
                                            }
                                        }
                                        if (row.Cells[colIndex2].HasHyperlink || row.Cells[colIndex2].isHyperlink)
                                        {
                                            Point cellStart = GetCellStart(e.X, e.Y);
                                            // cellStart is turned into the pointer's offset inside
                                            // the cell, which is the coordinate OverHyperlink
                                            // takes.
                                            cellStart.X = e.X - cellStart.X;
                                            cellStart.Y = e.Y - cellStart.Y;
                                            bool overHyperlink = row.Cells[colIndex2].OverHyperlink(cellStart);
                                            if (overHyperlink)
                                                cursor = Cursors.Hand;
                                        }
                                    }
                                    #endregion
                                    // The highlight event is raised only when the hovered row
                                    // differs from Highlight, and it passes the raw Y rather than
                                    // the row index.
                                    if (Highlight != rowIndex2)
                                    {
                                        ScreenControlParent.RaiseHighlightMousePositionChanged(this, e.Y);
                                    }
                                }
                            }
                        }

                        // In an editable grid, a band 40 px wide starting at the indented text of
                        // a task-name cell shows a horizontal-resize cursor, unless the cell has
                        // DisableOutline set.
                        if (IsEditable())
                        {
                            int colIndex2 = GetColumnAt(e.X);
                            int rowIndex2 = GetRowAt(e.Y);

                            if (colIndex2 >= 0 && rowIndex2 >= 0)
                            {
                                if (TColumns[colIndex2].FieldType == MPP.Column.TASK_NAME)
                                {
                                    TCell cell = TRows[rowIndex2].Cells[colIndex2];

                                    if (!cell.DisableOutline)
                                    {
                                        Point cellP = GetCellLocation(cell);

                                        cellP.X += cell.Indent;

                                        if (e.X > cellP.X && e.X < cellP.X + 40)
                                        {
                                            cursor = Cursors.SizeWE;
                                        }
                                    }
                                }
                            }
                        }

                        // This single assignment applies whichever cursor the branches above
                        // settled on.
                        if (Cursor != cursor)
                            Cursor = cursor;

                        // While a collaborative edit is waiting for its response, the wait cursor
                        // replaces the one just set.
                        if (IsCollaborative)
                        {
                            if (CollaborationManager.Instance.WaitEditResponse)
                            {
                                Cursor = Cursors.WaitCursor;
                            }
                        }
                    }
                    // The fill handle overrides every cursor chosen above in this branch,
                    // including the wait cursor.
                    if (IsMouseOnFillControl(new PseudoDrawing.Point(e.X, e.Y)))
                    {
                        Cursor = CustomCursors.CursorCross;
                    }

                    // HoveredCell stores row in X and column in Y. When the pointer moves to a
                    // different cell, the old cell gets OnMouseLeave before the new one gets
                    // OnMouseMove.
                    if (rowIndex > -1 && colIndex > -1 && rowIndex < TRows.Count)
                    {
                        TCell cell = null;

                        if (HoveredCell != null && (HoveredCell.Value.X != rowIndex || HoveredCell.Value.Y != colIndex))
                        {
                            cell = this.GetCellAt((Point)HoveredCell);
                            if (cell != null)
                                cell.OnMouseLeave();
                        }

                        cell = this.GetCellAt(rowIndex, colIndex);
                        // GetCellAt returns null for indices it cannot resolve, which clears the
                        // hover instead of keeping a stale cell.
                        if (cell == null)
                            HoveredCell = null;
                        else
                        {
                            HoveredCell = new Point(rowIndex, colIndex);
                            cell.OnMouseMove(e.X, e.Y);
                        }
                    }
                    else
                    {
                        // Off the cells, the team-schedule floating panel is hidden if it is
                        // active and visible but the pointer is not over it.
                        if (Velvario.TeamScheduling.TeamWorkSchedule.Active && Velvario.TeamScheduling.TeamSchedulingAppInterop.GetWorkScheduleFloatingPanelIsVisible() && !Velvario.TeamScheduling.TeamSchedulingAppInterop.GetWorkScheduleFloatingPanelIsMouseOver())
                        {
                            Velvario.TeamScheduling.TeamSchedulingAppInterop.HideWorkScheduleFloatingPanel();
                        }

                        // The hovered cell receives OnMouseLeave once and is forgotten, so a later
                        // return to it raises a fresh move.
                        if ((rowIndex == -1 || colIndex == -1) && HoveredCell != null)
                        {
                            TCell cell = this.GetCellAt((Point)HoveredCell);
                            if (cell != null)
                                cell.OnMouseLeave();
                            HoveredCell = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        ///   Handles the select area of cell.
        /// </summary>
        /// <param name="e">  The <see cref="MouseEventArgs "/> instance containing the event data. </param>
        /// <param name="rIndex"> Index of the row. </param>
        /// <param name="cIndex"> Index of the column. </param>
        private void HandleSelectAreaOfCell(MouseEventArgs e, int rIndex, int cIndex)
        {
            // During a fill action the column is pinned to the column of the last cell in
            // FillSelection, so the area grows only along rows.
            if (_inFillAction)
            {
                if (SelectedCells.FillSelection.Count > 0)
                {
                    var columnIndex = SelectedCells.FillSelection[SelectedCells.FillSelection.Count() - 1].PColumn.ColumnIndex;
                    cIndex = columnIndex;
                }
            }

            // Shift with no row or column selection makes the pointed cell the new anchor and
            // returns. If either index is negative the method falls through to the area logic
            // instead.
            if (KeyShift && this.SelectedRows.Count == 0 && SelectedColumns.Count == 0)
            {
                if (rIndex >= 0 && cIndex >= 0)
                {
                    if (rIndex < TRows.Count && cIndex < TRows[rIndex].Cells.Count)
                    {
                        TCell nCell = TRows[rIndex].Cells[cIndex];
                        SelectCell(SelectedCells.FirstSelectedCell = nCell, !KeyShift);
                    }
                    return;
                }
            }

            // Callers check that FirstSelectedCell is non-null before calling. BottomRightCell is
            // read so that Shift moves onto the current corner cell do not reselect the same area.
            int fRow = SelectedCells.FirstSelectedCell.PRow.RowIndex;
            TCell last = SelectedCells.BottomRightCell;
            int? lRow = last?.PRow.RowIndex;
            int fCol = SelectedCells.FirstSelectedCell.PColumn.ColumnIndex;

            // The merged list puts the data rows first and then the empty rows, so empty row i
            // sits at index TRows.Count + i. This lets one rectangle span both lists.
            List<TRow> mergedList = TRows.ToList();
            mergedList.AddRange(TRowsEmpty.ToList());

            // There are four cases: the pointer on a data row or an empty row, times the anchor on
            // a data row or an empty row. Any index out of range skips the selection.
            if (rIndex >= 0 && rIndex < TRows.Count)
            {
                if (fRow >= 0 && fRow < TRows.Count)
                {
                    if (cIndex >= 0 && cIndex < TColumns.Count)
                    {
                        if (KeyShift)
                        {
                            // Under Shift the area is rebuilt only when the pointer's row or
                            // column differs from the current bottom-right corner.
                            if (rIndex != lRow || !(last != null && last.PColumn.ColumnIndex == cIndex))
                            {
                                SelectAreaOfCells(TRows, fRow, fCol, rIndex, cIndex, true);
                            }
                        }
                        else
                        {
                            SelectAreaOfCells(TRows, fRow, fCol, rIndex, cIndex, true);
                        }
                    }
                }
                else
                {
                    fRow = TRowsEmpty.IndexOf(SelectedCells.FirstSelectedCell.PRow);
                    if (fRow >= 0 && fRow < TRowsEmpty.Count)
                    {
                        if (cIndex >= 0 && cIndex < TColumns.Count)
                        {
                            // The anchor is empty row fRow and the pointer is on data row rIndex.
                            // Example: TRows.Count=10, fRow=1, rIndex=8 selects merged rows 8..11.
                            SelectAreaOfCells(mergedList, rIndex, fCol, TRows.Count + fRow, cIndex, true);
                        }
                    }
                }
            }
            else
            {
                // The pointer is not on a data row, so its position is resolved against the empty
                // rows. A miss there leaves the selection unchanged.
                rIndex = GetEmptyRowAt(e.Y);
                if (rIndex >= 0 && rIndex < TRowsEmpty.Count)
                {
                    if (fRow >= 0 && fRow < TRows.Count)
                    {
                        if (cIndex >= 0 && cIndex < TColumns.Count)
                        {
                            // The anchor is a data row and the pointer is on empty row rIndex, so
                            // the end index is shifted past the data rows into the merged list.
                            SelectAreaOfCells(mergedList, fRow, fCol, TRows.Count + rIndex, cIndex, true);
                        }
                    }
                    else
                    {
                        fRow = TRowsEmpty.IndexOf(SelectedCells.FirstSelectedCell.PRow);
                        if (fRow >= 0 && fRow < TRowsEmpty.Count)
                        {
                            if (cIndex >= 0 && cIndex < TColumns.Count)
                            {
                                if (KeyShift)
                                {
                                    // Both ends lie in TRowsEmpty, so indices are used directly.
                                    // Under Shift the rebuild is skipped when row and column match
                                    // those read from BottomRightCell.
                                    if (rIndex != lRow ||
                                        !(TColumns.IndexOf(last?.PColumn) == cIndex))
                                    {
                                        SelectAreaOfCells(TRowsEmpty, rIndex, fCol, fRow, cIndex, true);
                                    }
                                }
                                else
                                {
                                    SelectAreaOfCells(TRowsEmpty, rIndex, fCol, fRow, cIndex, true);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The point is read as X = row, Y = column, matching how HoveredCell is stored.
        /// </summary>
        private TCell GetCellAt(Point location)
        {
            return GetCellAt(location.X, location.Y);
        }

        /// <summary>
        /// Any exception from the lookup, such as an out-of-range index, yields null. Callers treat
        /// null as no cell.
        /// </summary>
        private TCell GetCellAt(int rowIndex, int colIndex)
        {
            try
            {
                return TRows[rowIndex].Cells[colIndex];
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Holds (row, column) of the cell that last received OnMouseMove. It is null when no cell
        /// is hovered and is written only by this class.
        /// </summary>
        public Point? HoveredCell { get; private set; }

        protected void OnMouseWheel(MouseEventArgs e)
        {
        }

        /// <summary>
        /// Resets every drag flag first, so a double-click never leaves a resize, move or outline
        /// drag active. It then handles header fits and opens info for the row under the pointer.
        /// </summary>
        public void OnDoubleClick(EventArgs e)
        {
            MovingColumn = false;
            MovingRow = false;
            OutliningCell = false;
            Resizing = false;
            ResizingRows = false;

            // The position comes from the live mouse position, since the event args carry no
            // coordinates.
            Point cursorPosition = PointToClient(MousePosition);

            #region Apply Best Fit
            // A double-click inside a header's body, more than 2 px from either edge, formats that
            // column. This requires rows to exist or Global.HPPMode to be on.
            if (cursorPosition.Y < TColumns.Height && (TRows.Count > 0 || Global.HPPMode))
            {
                int delta = GetColumnStartAt(cursorPosition.X);
                int colIndex = GetColumnAt(cursorPosition.X);

                if (colIndex != -1)
                {
                    int width = TColumns[colIndex].Width;

                    if (cursorPosition.X > delta + 2 && cursorPosition.X < delta + width - 2)
                        FormatColumn();
                }
            }
            if (MouseButtons == MouseButtons.Left ||
                MouseButtons == MouseButtons.Middle ||
                MouseButtons == MouseButtons.None)
            {
                Point cursorPosition2 = PointToClient(MousePosition);

                if (cursorPosition2.Y < TColumns.Height && (TRows.Count > 0 || Global.HPPMode))
                {
                    // A double-click on a header border fits a column to its text. The code first
                    // decides which column the border belongs to.
                    ColumnAction colAction = GetColumnAction(cursorPosition2.X);
                    if (colAction == ColumnAction.Resize)
                    {
                        int colIndex = GetColumnAt(cursorPosition2.X);
                        TColumn column = TColumns[colIndex];

                        // If the next column is narrower than one WidthMultiplier step, that
                        // column is fitted instead.
                        if (colIndex + 1 < TColumns.Count && TColumns[colIndex + 1].Width < TColumn.WidthMultiplier)
                        {
                            colIndex++;
                            column = TColumns[colIndex];
                        }
                        else
                        {
                            // Otherwise x is the left edge of colIndex: the column-0 width plus
                            // the widths of the scrolled-in columns before it. Example: col0=40,
                            // hScrollBar.Value=0, colIndex=3, col1=100, col2=80 gives x=220, and a
                            // pointer at 223 fits column 2.
                            int x = TColumns[0].Width;
                            for (int i = hScrollBar.Value + 1; i < colIndex; i++)
                                x += TColumns[i].Width;

                            if (cursorPosition2.X - x >= 0 && cursorPosition2.X - x <= 6)
                            {
                                colIndex--;
                                column = TColumns[colIndex];
                            }
                        }

                        ApplyBestFit(colIndex);
                    }
                }
            }
            #endregion

            // Row and column come from the first position sample, not the one taken in the
            // best-fit block.
            int rIndex, cIndex;
            rIndex = GetRowAt(cursorPosition.Y);
            cIndex = GetColumnAt(cursorPosition.X);

            // If this is Assignment grouped by resource then there should not be an event on % work complete cell
            if (Parent != null && Parent.Name == "panelGridUnassigned" && cIndex == 1)
                return;


            // DE21801
            if (mView != null && mView.ScreenType == MPP.ScreenTypes.TEAM_PLANNER && cIndex == 2)
            {
                // In the Team Planner view, column 2 is hit-tested against each assignment's drawn
                // rectangle from the active view's file. The first unscheduled hit raises
                // ShowTaskInfo with a null field and stops.
                var assignments = Global.app.activeView.View.mFile.AllResourceAssignments;
                foreach (MPP.ResourceAssignment a in assignments)
                {

                    if (cursorPosition.X >= a.DrawStart + a.DrawOffset.X && cursorPosition.X <= a.DrawFinish + a.DrawOffset.X && cursorPosition.Y >= a.DrawOffset.Y && cursorPosition.Y <= a.DrawHeight + a.DrawOffset.Y)
                    {
                        if (a.IsUnscheduled)
                        {
                            MPP.Task val = a.Task;
                            ShowTaskInfo?.Invoke(val, null); 
                            break;
                        }
                    }
                }

            }
            else if (rIndex >= 0 && rIndex < TRows.Count && cIndex >= 0 && cIndex < TColumns.Count)
            {
                // The selection is saved before any info event is raised and restored afterward,
                // so the dialogs leave the grid's selection as it was.
                SaveSelection(true);


                // Rows tagged with a task and no Tag2 open recurring-task info for recurring
                // tasks. Other non-null, non-group tasks open task info focused on the clicked
                // column's field.
                if (TRows[rIndex].Tag != null && TRows[rIndex].Tag is MPP.Task && TRows[rIndex].Tag2 == null)
                {
                    var task = (MPP.Task)TRows[rIndex].Tag;
                    if (!(task is null || task.IsNull) || task.RecurringTask == null)
                    {
                        string mappedFieldName = TColumns[cIndex].Title;
                        if (task.Recurring != null && (bool)task.Recurring && task.RecurringTask != null)
                        {
                            ShowReccuringTaskInfo?.Invoke(task);
                        }
                        else
                        if (!task.IsNull && !task.IsGroup)
                        {
                            ShowTaskInfo?.Invoke(task, TColumns[cIndex].FieldType);
                        }
                    }
                }

                // Tasks tab last row is empty and should fail standard condition, so adding new one
                if (rIndex < TRows.Count && TRows[rIndex].Tag != null && TRows[rIndex].Tag is MPP.Resource && TRows[rIndex].Tag2 == null)
                {
                    // Rows tagged with a resource and no Tag2 open resource info, except for null
                    // or group resources.
                    var resource = (MPP.Resource)TRows[rIndex].Tag;
                    if (resource != null && !resource.IsNull && !resource.IsGroup)
                    {
                        ShowResourceInfo?.Invoke(resource);
                    }
                }
                // Any row with Tag2 set is treated as an assignment row, and Tag2 is cast to
                // ResourceAssignment.
                if (rIndex < TRows.Count && TRows[rIndex].Tag != null && TRows[rIndex].Tag2 != null)
                {
                    var assignment = (MPP.ResourceAssignment)TRows[rIndex].Tag2;
                    if (assignment != null)
                    {
                        ShowAssignmentInfo?.Invoke(assignment);
                    }
                }
                RestoreSelection(false);
            }
        }

        /// <summary>
        /// The width is the column's text width, but at least 10, rounded up to the next multiple
        /// of TColumn.WidthMultiplier. Example with a multiplier of 8: 37 becomes (4 + 1) * 8 = 40,
        /// while 40 stays 40.
        /// </summary>
        public void ApplyBestFit(int columnIndex)
        {
            TColumn column = TColumns[columnIndex];

            int width = Math.Max(10, column.TextWidth);
            if (width % TColumn.WidthMultiplier != 0)
                width = (int)(((int)(width / TColumn.WidthMultiplier) + 1) * TColumn.WidthMultiplier);

            // Columns whose FieldType is 65535 keep their current width. The wrap, placeholder and
            // repaint steps still run for them.
            if (column.FieldType != 65535)
            {
                column.Width = width;
            }

            #region Wrap
            // Fitting the task-name column changes where names wrap, so the wrapped-row counts are
            // recalculated.
            if (column.FieldType == MPP.Column.TASK_NAME)
            {
                ResetNumberOfRowsForWrappedRows();
            }
            #endregion

            // The placeholder is repositioned and the control repainted after the width change.
            RefreshPlaceHolderLocation();
            Invalidate(true);
        }

        /// <summary>
        /// Only widens columns whose text is wider than the column, rounding up as ApplyBestFit
        /// does but with no 10 px minimum. It neither repaints nor recomputes wrapping.
        /// </summary>
        public void ExpandColumns()
        {
            foreach (TColumn column in TColumns)
            {
                if (column.TextWidth > column.Width)
                {
                    int width = column.TextWidth;
                    if (width % TColumn.WidthMultiplier != 0)
                        width = (int)(((int)(width / TColumn.WidthMultiplier) + 1) * TColumn.WidthMultiplier);

                    if (column.FieldType != 65535)
                    {
                        column.Width = width;
                    }
                }
            }
        }
        #region Properties
        /// <summary>
        /// Setting the anchor column to null also clears _selectedLastColumn, so a column range
        /// never outlives its starting column.
        /// </summary>
        private TColumn SelectedFirstColumn
        {
            get => _selectedFirstColumn;
            set
            {
                _selectedFirstColumn = value;

                if (_selectedFirstColumn == null)
                {
                    _selectedLastColumn = null;
                }
            }
        }

        #endregion
    }

}
