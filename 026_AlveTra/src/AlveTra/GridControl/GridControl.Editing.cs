/*
 * Keyboard navigation, copy and the delete/insert commands of the grid control live here. Arrow,
 * Return and Escape keys close the cell editor through HideEditControl or CancelEditControl and
 * move the focus to a neighbouring cell. Copy and delete act on either the multi-item selection or
 * the focused row, and send the work to mView. Insert commands call mView, rebuild AllItems with
 * SetAllItems, refresh the screen and then reselect a cell by its saved row and column index. Rows
 * are split into data rows (TRows) and trailing empty rows (TRowsEmpty), and most index arithmetic
 * here converts between those two lists and one visible order.
 */
using AlveTra.PseudoInteractions;
using Markup = System.Collections.Generic.Dictionary<string, string>;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Timers;
using ValdeTra.Mpp;
using ValdeTra;
using AlveTra.Screens;
using ValdeTra.src.support.Tracking;
using ValdeTra.Support.Collections;
using AlveTra.Collaborative_Gantt_Chart;

namespace AlveTra.GridControl
{
    public partial class GridControl : UserControl, IDisposable
    {
        #region Methods
        #region Editing

        /// <summary>
        /// This method handles the keyboard commands that do not pertain to editing values
        /// in the cells. Editing key commands are handled by the EditForm.cs file.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void EditControl_KeyDown(object sender, PseudoInteractions.KeyEventArgs e)
        {
            // Every key press first resets the comma state, so CommaPressed and oldtext only
            // describe the key press being handled now.
            TCell cell = null;
            CommaPressed = false;
            oldtext = "";
            switch (e.KeyData)
            {
                // Return and Down both move to the next row; they differ only in how they store
                // the result and in Return suppressing the key.
                case Keys.Return:
                    // navigate to the next visible row
                    TCell EditedCell = GetCellByPosition(EditedCellPosition);
                    // The target is found before the editor closes, and is kept as column and row
                    // indexes rather than as a cell, because closing the editor can add rows to
                    // TRows (see the count check below).
                    TCell nextrow = NextRow(EditedCell);
                    // In collaborative mode the move starts from the focused cell instead of the
                    // cell at the saved edit position.
                    if (IsCollaborative)
                        nextrow = NextRow(FocusedCell);

                    int iColumn = -1;
                    int iRow = -1;
                    bool _isEmpty = false;
                    if (nextrow != null)
                    {
                        iColumn = TColumns.IndexOf(nextrow.PColumn);
                        iRow = TRows.IndexOf(nextrow.PRow);
                        // A row not found in TRows is looked up in TRowsEmpty, and _isEmpty
                        // records which list the index belongs to.
                        if (iRow < 0)
                        {
                            _isEmpty = true;
                            iRow = TRowsEmpty.IndexOf(nextrow.PRow);
                        }
                    }
                    var wasRows = TRows.Count;
                    // Navigation happens only if HideEditControl reports that the editor closed;
                    // otherwise the editor stays open and the key does nothing more.
                    if (HideEditControl())
                    {
                        if (iColumn >= 0 && iRow >= 0)
                        {
                            if (_isEmpty)
                            {
                                // If committing the edit turned an empty row into a data row, the
                                // empty list has shifted. Example: target was TRowsEmpty[1] and
                                // TRows grew from 5 to 6, so focus goes to TRowsEmpty[0].
                                if (iRow > 0 && wasRows != TRows.Count)
                                    iRow = 0;
                                cell = TRowsEmpty[iRow].Cells[iColumn];
                            }
                            else
                                cell = TRows[iRow].Cells[iColumn];

                            // The focus is cleared before SelectCell, the same order used after
                            // each edit below.
                            FocusedCell = null;
                            EnsureVisible(cell);
                            SelectCell(cell, true);
                        }
                        Focus();
                        // Only Return suppresses the key press, and only after the editor closed.
                        e.SuppressKeyPress = true;
                        break;
                    }
                    break;
                case Keys.Down:
                    TCell EditedCellDown = GetCellByPosition(EditedCellPosition);
                    TCell nextrowDown = NextRow(EditedCellDown);
                    if (IsCollaborative)
                        nextrowDown = NextRow(FocusedCell);

                    int iColumnDown = -1;
                    int iRowDown = -1;
                    bool _isEmptyDown = false;
                    if (nextrowDown != null)
                    {
                        iColumnDown = TColumns.IndexOf(nextrowDown.PColumn);
                        iRowDown = TRows.IndexOf(nextrowDown.PRow);
                        if (iRowDown < 0)
                        {
                            _isEmptyDown = true;
                            iRowDown = TRowsEmpty.IndexOf(nextrowDown.PRow);
                        }
                    }
                    var wasRowsDown = TRows.Count;
                    // Unlike Return, Down writes the target straight into FocusedCell and does not
                    // suppress the key press.
                    if (HideEditControl())
                    {
                        if (iColumnDown >= 0 && iRowDown >= 0)
                        {
                            if (_isEmptyDown)
                            {
                                if (iRowDown > 0 && wasRowsDown != TRows.Count)
                                    iRowDown = 0;
                                FocusedCell = TRowsEmpty[iRowDown].Cells[iColumnDown];
                            }
                            else
                                FocusedCell = TRows[iRowDown].Cells[iColumnDown];

                            EnsureVisible(FocusedCell);
                            SelectCell(FocusedCell, true);
                        }
                        Focus();
                    }
                    break;
                case Keys.Escape:
                    EscapeKeyAction(e);
                    break;
                case Keys.Up:
                    TCell EditedCellUp = GetCellByPosition(EditedCellPosition);
                    // Up uses PreviousRow but otherwise follows the same index capture as Down.
                    TCell nextrowUp = PreviousRow(EditedCellUp);
                    if (IsCollaborative)
                        nextrowUp = PreviousRow(FocusedCell);

                    int iColumnUp = -1;
                    int iRowUp = -1;
                    bool _isEmptyUp = false;
                    if (nextrowUp != null)
                    {
                        iColumnUp = TColumns.IndexOf(nextrowUp.PColumn);
                        iRowUp = TRows.IndexOf(nextrowUp.PRow);
                        if (iRowUp < 0)
                        {
                            _isEmptyUp = true;
                            iRowUp = TRowsEmpty.IndexOf(nextrowUp.PRow);
                        }
                    }
                    var wasRowsUp = TRows.Count;
                    if (HideEditControl())
                    {
                        if (iColumnUp >= 0 && iRowUp >= 0)
                        {
                            if (_isEmptyUp)
                            {
                                // When the row above is an empty row, the focus goes to
                                // TRows[Count - 2] instead of the found index, and only if there
                                // are at least two data rows; otherwise FocusedCell keeps its
                                // value.
                                if (TRows.Count > 1)
                                    FocusedCell = TRows[TRows.Count - 1 - 1].Cells[iColumnUp];
                            }
                            else
                                FocusedCell = TRows[iRowUp].Cells[iColumnUp];
                        }
                        // These run even if no target was found, so they then act on the current
                        // FocusedCell.
                        EnsureVisible(FocusedCell);
                        SelectCell(FocusedCell, true);
                        Focus();
                    }
                    break;
                case Keys.Left:
                    // fix for a bug when holding down the left/right arrow keys
                    if (_wasEnteredByMouse)
                        return;
                    _wasEnteredByMouse = true;

                    // navigate to the previous visible cell
                    TCell EditedCellLeft = GetCellByPosition(EditedCellPosition);
                    // The false argument is passed on to PreviousCell as given.
                    TCell nextLeft = PreviousCell(EditedCellLeft, false);
                    if (IsCollaborative)
                        nextLeft = PreviousCell(FocusedCell, false);

                    int iColumnLeft = -1;
                    int iRowLeft = -1;
                    bool _isEmptyLeft = false;
                    if (nextLeft != null)
                    {
                        iColumnLeft = TColumns.IndexOf(nextLeft.PColumn);
                        iRowLeft = TRows.IndexOf(nextLeft.PRow);
                        if (iRowLeft < 0)
                        {
                            _isEmptyLeft = true;
                            iRowLeft = TRowsEmpty.IndexOf(nextLeft.PRow);
                        }
                    }
                    var wasRowsLeft = TRows.Count;
                    if (HideEditControl())
                    {
                        if (iColumnLeft >= 0 && iRowLeft >= 0)
                        {
                            // A target in the empty rows is replaced by the same column on the
                            // last data row; with no data rows, FocusedCell is left unchanged.
                            if (_isEmptyLeft)
                            {
                                iRowLeft = TRows.Count - 1;
                                if (iRowLeft >= 0)
                                    FocusedCell = TRows[iRowLeft].Cells[iColumnLeft];
                            }
                            else
                                FocusedCell = TRows[iRowLeft].Cells[iColumnLeft];
                        }
                        EnsureVisible(FocusedCell);
                        SelectCell(FocusedCell, true);
                        Focus();
                    }
                    break;
                case Keys.Right:
                    // fix for a bug when holding down the left/right arrow keys
                    if (_wasEnteredByMouse)
                        return;
                    // Same guard as Left: the flag is set before moving, so a held key moves only
                    // one cell.
                    _wasEnteredByMouse = true;

                    // navigate to the next visible cell
                    TCell EditedCellRight = GetCellByPosition(EditedCellPosition);
                    // The false argument is passed on to NextCell as given.
                    TCell nextRight = NextCell(EditedCellRight, false);
                    if (IsCollaborative)
                        nextRight = NextCell(FocusedCell, false);

                    int iColumnRight = -1;
                    int iRowRight = -1;
                    bool _isEmptyRight = false;
                    if (nextRight != null)
                    {
                        iColumnRight = TColumns.IndexOf(nextRight.PColumn);
                        iRowRight = TRows.IndexOf(nextRight.PRow);
                        if (iRowRight < 0)
                        {
                            _isEmptyRight = true;
                            iRowRight = TRowsEmpty.IndexOf(nextRight.PRow);
                        }
                    }
                    var wasRowsRight = TRows.Count;
                    if (HideEditControl())
                    {
                        if (iColumnRight >= 0 && iRowRight >= 0)
                        {
                            // As with Left, an empty-row target is moved to the last data row in
                            // the same column.
                            if (_isEmptyRight)
                            {
                                iRowRight = TRows.Count - 1;
                                if (iRowRight >= 0)
                                    FocusedCell = TRows[iRowRight].Cells[iColumnRight];
                            }
                            else
                                FocusedCell = TRows[iRowRight].Cells[iColumnRight];
                        }
                        EnsureVisible(FocusedCell);
                        SelectCell(FocusedCell, true);
                        Focus();
                    }
                    break;
                default:
                    // A comma saves the editor text as it was before the comma and raises
                    // CommaPressed for the editing code to use.
                    if (e.KeyData == Keys.Oemcomma)
                    {
                        oldtext = EditControl.Text;
                        CommaPressed = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Cancels the edit and reselects the cell that had the focus. The argument is optional so
        /// this can be called without a key event; the key press is suppressed only when there is
        /// one.
        /// </summary>
        internal void EscapeKeyAction(PseudoInteractions.KeyEventArgs e = null)
        {
            // The focused cell is saved first because it is cleared before SelectCell.
            TCell cell = FocusedCell;
            CancelEditControl();
            FocusedCell = null;
            EnsureVisible(cell);
            SelectCell(cell, true);
            if (e != null)
                e.SuppressKeyPress = true;
        }
        #endregion Editing

        #region Copy, Cut & Paste
        /// <summary>
        /// HPPMode copies whole task items through the view; otherwise the selected cell text goes
        /// to the clipboard.
        /// </summary>
        public void CopyTask()
        {
            if (Global.HPPMode)
            {
                CopyTaskData();
            }
            else
            {
                CopyToClipboard();
            }
        }

        /// <summary>
        /// Copies tasks as items. There must be a focused row that holds an item, or a selection of
        /// more than one item.
        /// </summary>
        public void CopyTaskData()
        {
            if (FocusedCell == null || (FocusedCell.PRow.Tag == null && !(SelectedItems.Count > 1)))
                return;
            // A column selection is accepted only if it is empty or covers every column, so only
            // whole rows are copied.
            if (SelectedColumns.Count != 0 && SelectedColumns.Count != TColumns.Count)
                return;
            if (SelectedItems.Count > 1)
            {
                // With several items selected, all of them are copied and the focused row is
                // ignored.
                mView.CopyTasks(SelectedItems.ToArrayList());
            }
            else { 
                int currentIndex = 0;

                // GetIndex turns the grid row into the view's item index; a negative result means
                // the row maps to no item, and nothing is copied.
                currentIndex = GetIndex(FocusedCell.PRow);

                if (currentIndex < 0)
                    return;

                mView.CopyTask(currentIndex);
            }
        }

        /// <summary>
        /// Same choice as CopyTask, but for resource items.
        /// </summary>
        public void CopyResource()
        {
            if (Global.HPPMode)
            {
                CopyResourceData();
            }
            else
            {
                CopyToClipboard();
            }
        }

        /// <summary>
        /// Uses the same checks as CopyTaskData and calls the view's resource copy methods.
        /// </summary>
        public void CopyResourceData()
        {
            if (FocusedCell == null || (FocusedCell.PRow.Tag == null && !(SelectedItems.Count > 1)))
                    return;
            if (SelectedColumns.Count != 0 && SelectedColumns.Count != TColumns.Count)
                return;
            if (SelectedItems.Count > 1)
            {
                mView.CopyResources(SelectedItems.ToArrayList());
            }
            else { 
                int currentIndex = 0;

                currentIndex = GetIndex(FocusedCell.PRow);
                if (currentIndex < 0)
                    return;

                mView.CopyResource(currentIndex);
            }
        }

        /// <summary>
        /// Writes the selection as tab-separated text, one line per row, in ascending row and
        /// column order. When the selection is not a full rectangle it returns false and resets
        /// KeyControl.
        /// </summary>
        public bool CopyToClipboard()
        {
            if (!SelectionOkForCopyToClipboard(out ArrayList usedColumns, out ArrayList usedRows)) 
            {
                KeyControl = false;
                return false;
            }

            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            foreach (int i in usedRows)
            {
                // usedRows holds TRows indexes from SelectionOkForCopyToClipboard, so any index
                // outside TRows raises an exception that carries the bad index.
                if (i < 0 || i >= TRows.Count)
                    throw new Exception($"{i}");

                TRow row = TRows[i];
                bool first = true;
                foreach (int j in usedColumns)
                {
                    // Column 0 is always left out of the text, and the first copied column gets no
                    // leading tab.
                    if (j == 0)
                        continue;
                    TCell cell = row.Cells[j];
                    if (!first)
                        builder.Append('\t');
                    builder.Append(cell.Text);
                    first = false;
                }
                // Each row ends with a newline, including the last, so two rows and two columns
                // give "a\tb" NEWLINE "c\td" NEWLINE.
                builder.Append(Environment.NewLine);
            }
            mView.SetClipboardData(builder.ToString());
            return true;
        }

        /// <summary>
        /// Returns true only when the selected cells fill a full rectangle of rows and columns. The
        /// out lists receive the distinct column and row indexes, sorted ascending.
        /// </summary>
        public bool SelectionOkForCopyToClipboard(out ArrayList UsedColumns, out ArrayList UsedRows)
        {
            try
            {
                UsedColumns = new ArrayList();
                UsedRows = new ArrayList();
                // An empty selection fails here, with both out lists set to empty.
                if (SelectedCells.IsEmpty)
                    return false;
                var comparer = new IntegerComparer();
                ArrayList points = new ArrayList();
                foreach (TCell cell in SelectedCells)
                {
                    // Fixed cells, hidden rows and cells whose row or column is not in the grid
                    // lists are left out and do not count toward the rectangle.
                    if (cell.Fixed)
                        continue;
                    if (!cell.PRow.Visible)
                        continue;
                    int row = TRows.IndexOf(cell.PRow);
                    int column = TColumns.IndexOf(cell.PColumn);
                    if (row == -1 || column == -1)
                        continue;
                    points.Add(new PseudoDrawing.Point(column, row));
                    if (!UsedColumns.Contains(column))
                        UsedColumns.Add(column);
                    if (!UsedRows.Contains(row))
                        UsedRows.Add(row);
                }

                // A quick size check: an L-shaped pick of 3 cells covers 2 rows and 2 columns, and
                // 3 is not 4, so it fails.
                if (points.Count != UsedRows.Count * UsedColumns.Count)
                    return false;

                UsedColumns.Sort(comparer);
                UsedRows.Sort(comparer);
                // The count can still match without a full rectangle if a cell is listed twice.
                // The grid of flags checks that every row and column pair was actually hit.
                bool[,] cells = new bool[UsedColumns.Count, UsedRows.Count];
                cells.Initialize();
                foreach (PseudoDrawing.Point point in points)
                {
                    cells[UsedColumns.IndexOf(point.X), UsedRows.IndexOf(point.Y)] = true;
                }
                foreach (bool value in cells)
                {
                    if (!value)
                        return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a new exception whose message starts with this
                // method's name.
                throw new Exception($"GridControl.SelectionOkForCopyToClipboard: {ex.Message}");
            }
        }

        /// <summary>
        /// Builds a row-by-column bit matrix of everything selected: whole columns, whole rows,
        /// then single cells. Row numbers are shifted to the view's item order.
        /// </summary>
        public BitMatrix GetSelectedCellsFromGrid()
        {
            // Get the selected cells; their rows count in the view's list, whose hidden project
            // summary at its head has no row in the grid
            int first = AllItems.Count > 0 && AllItems[0] is Task && ((Task)AllItems[0]).UniqueID == 0 && !mFile.ProjectHeader.ShowProjectSummaryTask ? 1 : 0;
            // The matrix has room for the offset, all data rows and all empty rows, so empty-row
            // indexes fit as well.
            ValdeTra.BitMatrix cellsToCopy = new ValdeTra.BitMatrix(first + TRows.Count + TRowsEmpty.Count, TColumns.Count);
            int index;
            foreach (TColumn column in SelectedColumns)
            {
                cellsToCopy.SetColumn(column.ColumnIndex, true);
            }
            foreach (TRow row in SelectedRows)
            {
                index = first + row.RowIndex;
                cellsToCopy.SetRow(index, true);
            }
            foreach (TCell cell in SelectedCells)
            {
                index = first + cell.PRow.RowIndex;
                cellsToCopy.Set(index, cell.PColumn.ColumnIndex, true);
            }
            return cellsToCopy;
        }

        public bool CopyToClipboardMPP()
        {
            return true;
        }
        #endregion Copy, Cut & Paste

        #region Edit

        /// <summary>
        /// Deletes the selected tasks, or the focused row's task. It then rebuilds the item list,
        /// refreshes the screen and moves the focus to the same row position.
        /// </summary>
        public void DeleteTask()
        {
            if (FocusedCell == null || (FocusedCell.PRow.Tag == null && !(SelectedItems.Count > 1)))
                return;
            if (SelectedColumns.Count != 0 && SelectedColumns.Count != TColumns.Count)
                return;
            // The focused cell and its column and row indexes are saved before the delete, because
            // the refresh rebuilds the rows.
            TCell cell = FocusedCell;
            int iColumn = TColumns.IndexOf(FocusedCell.PColumn);
            int iRow = TRows.IndexOf(FocusedCell.PRow);
            TCell c;
            if (SelectedItems.Count > 1)
            {
                mView.DeleteTasks(SelectedItems.ToArrayList());
            }
            else { 

                int currentIndex = GetIndex(FocusedCell.PRow);

                // A row with no item index stops the method before anything is changed.
                if (currentIndex == -1)
                    return;

                mView.DeleteTask(currentIndex);
            }
            // AllItems must be rebuilt before the refresh so that later index lookups match the
            // new task list.
            SetAllItems();
            Global.app.changesWereMade = true;
            SelectedCells.Clear();
            ScreenControlParent.RefreshScreen(true,false);
            // If the old row position no longer exists, the focus goes to the first empty row.
            // Example: deleting row 4 of 5 leaves 4 data rows, so TRowsEmpty[0] is selected.
            if (iRow >= TRows.Count || iRow == -1)
                c = TRowsEmpty[0].Cells[iColumn];
            else
                c = TRows[iRow].Cells[iColumn];
            FocusedCell = null;
            cell.Selected = false;
            SelectCell(c, true);
        }

        /// <summary>
        /// Same steps as DeleteTask, with the view's resource delete methods.
        /// </summary>
        public void DeleteResource()
        {
            if (FocusedCell == null || (FocusedCell.PRow.Tag == null && !(SelectedItems.Count > 1)))
                return;
            if (SelectedColumns.Count != 0 && SelectedColumns.Count != TColumns.Count)
                return;
            TCell cell = FocusedCell;
            int iColumn = TColumns.IndexOf(FocusedCell.PColumn);
            int iRow = TRows.IndexOf(FocusedCell.PRow);
            TCell c;
            if (SelectedItems.Count > 1)
            {
                mView.DeleteResources(SelectedItems.ToArrayList());
            }
            else { 

                int currentIndex = GetIndex(FocusedCell.PRow);

                if (currentIndex == -1)
                    return;

                mView.DeleteResource(currentIndex);
            }
            SetAllItems();
            Global.app.changesWereMade = true;
            SelectedCells.Clear();
            ScreenControlParent.RefreshScreen(true,false);
            if (iRow >= TRows.Count || iRow == -1)
                c = TRowsEmpty[0].Cells[iColumn];
            else
                c = TRows[iRow].Cells[iColumn];
            FocusedCell = null;
            cell.Selected = false;
            SelectCell(c, true);
        }

        internal bool DeleteItem()
        {
            return true;
        }

        /// <summary>
        /// Returns the whole selected rows if there are any; otherwise it returns the distinct rows
        /// of the selected cells, in selection order.
        /// </summary>
        private ArrayList GetSelectedRows()
        {
            ArrayList ret = new ArrayList();
            if (SelectedRows.Count > 0)
                ret.AddRange(SelectedRows);
            else
            {
                foreach (TCell cell in SelectedCells)
                {
                    if (!ret.Contains(cell.PRow))
                        ret.Add(cell.PRow);
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the cell's row index as Height and column index as Width; a null cell gives 0,0.
        /// </summary>
        public PseudoDrawing.Size GetCellIndex(TCell cell)
        {
            PseudoDrawing.Size ret = new PseudoDrawing.Size();

            if (cell != null)
            {
                ret.Height = cell.PRow.RowIndex;
                ret.Width = cell.PColumn.ColumnIndex;
            }
            return ret;
        }

        /// <summary>
        /// Gives the same result as the one-argument overload.
        /// </summary>
        public PseudoDrawing.Size GetCellIndex(TCell cell, bool checkEmpty)
        {
            PseudoDrawing.Size ret = new PseudoDrawing.Size();

            if (cell != null)
            {
                ret.Height = cell.PRow.RowIndex;
                ret.Width = cell.PColumn.ColumnIndex;
            }
            return ret;
        }

        /// <summary>
        /// Data rows come first, then empty rows; hidden rows and rows marked External are left
        /// out. CellPosition row numbers are indexes into this list.
        /// </summary>
        List<TRow> GetVisibleRows(bool includeEmptyRows = true)
        {
            var visibleRows = new List<TRow>();
            visibleRows.AddRange(TRows.Where(r => r.Visible && !r.External));
            if (includeEmptyRows)
            {
                visibleRows.AddRange(TRowsEmpty.Where(r => r.Visible && !r.External));
            }
            return visibleRows;
        }

        /// <summary>
        /// Turns a cell into a column and visible-row position. A null cell, or a column or row
        /// that cannot be found, gives 0 in that part.
        /// </summary>
        public CellPosition GetCellPosition(TCell cell)
        {
            int column = 0;
            int row = 0;
            var allRows = GetVisibleRows(true);

            if (cell != null)
            {
                column = TColumns.IndexOf(cell.PColumn);
                if (column == -1)
                {
                    column = 0;
                }
                row = allRows.IndexOf(cell.PRow);
                if (row == -1)
                {
                    row = 0;
                }
            }
            return new CellPosition(column, row);
        }

        /// <summary>
        /// Turns a saved position back into a cell from the current rows, so it still works after
        /// the rows were rebuilt.
        /// </summary>
        public TCell GetCellByPosition(CellPosition pos)
        {
            if (pos == null)
            {
                return null;
            }
            TCell cell = null;
            TRow row = null;
            var allRows = GetVisibleRows(true);
            if (pos.Row < allRows.Count)
            {
                row = allRows[pos.Row];
            }
            // A row past the visible list falls back to the first data row, or the first empty row
            // when there is no data row. With neither, the exception is caught and null is
            // returned.
            if (row == null)
            {
                try
                {
                    row = TRows.Count > 0 ? TRows[0] : TRowsEmpty[0];
                }
                catch (Exception)
                {
                    return null;
                }
            }
            // A column past the row's cells falls back to the first cell, and a row with no cells
            // gives null.
            if (pos.Column >= row.Cells.Count && row.Cells.Count > 0)
            {
                cell = row.Cells[0];
            }
            else if (row.Cells.Count == 0)
            {
                cell = null;
            }
            else
            {
                cell = row.Cells[pos.Column];
            }
            return cell;
        }

        /// <summary>
        /// An index of 0,0 is changed to column 1, and row -1 means the last data row. Any other
        /// row outside TRows uses the first empty row.
        /// </summary>
        public TCell SetCellByIndex(PseudoDrawing.Size index)
        {
            TCell ret = null;

            if (index.IsEmpty)
                index.Width = 1;
            if (index.Height == -1)
                index.Height = TRows.Count - 1;

            // If TRows is empty, row -1 stays -1 and so picks TRowsEmpty[0]. A column past the
            // row's cells gives null.
            TRow row = index.Height < TRows.Count && index.Height >= 0 ? TRows[index.Height] : TRowsEmpty[0];
            if (index.Width < row.Cells.Count)
                ret = row.Cells[index.Width];
            return ret;
        }

        /// <summary>
        /// Like the first overload, but rows past TRows count into the empty rows.
        /// </summary>
        public TCell SetCellByIndex(PseudoDrawing.Size index, bool setEmpty)
        {
            TCell ret = null;

            if (index.IsEmpty)
                index.Width = 1;
            if (index.Height == -1)
                index.Height = TRows.Count - 1;

            // Example: with 10 data rows, Height 12 picks TRowsEmpty[2] if it exists, otherwise
            // TRowsEmpty[0]; a negative Height picks TRowsEmpty[0].
            TRow row = index.Height < 0
                            ? TRowsEmpty[0]
                            : index.Height >= TRows.Count
                            ? index.Height - TRows.Count < TRowsEmpty.Count ? TRowsEmpty[index.Height - TRows.Count] : TRowsEmpty[0]
                            : TRows[index.Height];
            if (index.Width < row.Cells.Count)
                ret = row.Cells[index.Width];
            return ret;
        }

        /// <summary>
        /// Inserts new tasks above the focus. With whole rows selected, it inserts one task for
        /// each distinct item index above the first selected item. Otherwise it inserts one task
        /// above the focused row. blank leaves the new task unnamed.
        /// </summary>
        public void InsertTask(bool blank = false)
        {
            if (FocusedCell == null) return; TCell c;
            if (SelectedRows != null && SelectedRows.Count > 0)
            {
                int iColumn = TColumns.IndexOf(FocusedCell.PColumn);
                ArrayList tasksToIndent = new ArrayList();
                List<int> indicies = new List<int>();
                foreach (TRow r in SelectedRows)
                {
                    // Several grid rows can map to the same item index, so duplicates are dropped
                    // before counting how many tasks to insert.
                    int i = GetIndex(r);
                    if (!tasksToIndent.Contains(i))
                        tasksToIndent.Add(i);
                }
                if (tasksToIndent.Count == 0)
                    return;
                tasksToIndent.Sort();
                indicies.Sort();
                int firstTaskIndex = (int)tasksToIndent[0];
                // Inserting above the shown project summary task is refused with a message.
                if (firstTaskIndex == 0 && mFile.ProjectHeader.ShowProjectSummaryTask && TRows[0].Tag != null && (TRows[0].Tag == mFile.ProjectTask || mFile.ProjectTask == null))
                {
                    ShowMessageBox?.Invoke(mFile.Lang.ValueForKeyNewLine("kInsert_Above_Error"),Global.ProductName);
                    return;
                }

                if (IsCollaborative)
                {
                    if (indicies.Count > 0)
                    {
                        var idx = indicies[0];
                        CollaborationManager.Instance.AddTaskAbove(idx,tasksToIndent.Count,blank);
                    }
                    else
                        CollaborationManager.Instance.InsertTask(GetCollaborationViewModel(null), firstTaskIndex, !blank);
                }
                else
                {
                    // The view inserts the whole block at once at the lowest selected index.
                    mView.InsertTasks(firstTaskIndex, tasksToIndent.Count, blank);
                    Global.app.changesWereMade = true;
                    SetAllItems();
                    SelectedCells.Clear();
                    ScreenControlParent.RefreshScreen(true,false);
                    // A negative first index (a row with no item) moves the focus to the last data
                    // row. Otherwise the item index is turned back into a grid row with
                    // GetIndexForVisibleIndex.
                    if (firstTaskIndex < 0)
                        c = TRows[TRows.Count - 1].Cells[iColumn];
                    else
                        c = TRows[GetIndexForVisibleIndex((int)firstTaskIndex)].Cells[iColumn];
                    FocusedCell = null;
                    SelectCell(c, true);
                }
            }
            else
            {
                if (FocusedCell == null)
                    return;
                TCell cell = FocusedCell;
                int currentIndex = 0;
                int iColumn = TColumns.IndexOf(FocusedCell.PColumn);
                int iRow = TRows.IndexOf(FocusedCell.PRow);

                currentIndex = GetIndex(FocusedCell.PRow);

                // Same check as for a row selection: no insert above the shown project summary.
                if (currentIndex == 0 && mFile.ProjectHeader.ShowProjectSummaryTask && FocusedCell.PRow.Tag != null && (FocusedCell.PRow.Tag == mFile.ProjectTask || mFile.ProjectTask == null))
                {
                    ShowMessageBox?.Invoke(mFile.Lang.ValueForKeyNewLine("kInsert_Above_Error"),Global.ProductName);
                    return;
                }

                if (IsCollaborative)
                {
                    CollaborationManager.Instance.InsertTask(GetCollaborationViewModel(null), currentIndex, !blank);
                }
                else
                {
                    Task newTask = null;
                    // If the visible row above is a subproject task, or an expanded subproject,
                    // the new task is added inside it with InsertSubTask instead of at the index.
                    var above = GetAboveRow(FocusedCell.PRow);
                    if (above != null && above.Tag != null && above.Tag is Task)
                    {
                        var t = (Task)above.Tag;
                        if (t.IsSubprojectTask || (t.IsSubproject && !t.Collapsed))
                        {
                            newTask = mView.InsertSubTask(t);
                        }
                    }
                    if (newTask == null)
                        newTask = mView.InsertTask(currentIndex, (Guid?)null);
                    // A failed insert stops here, before the rebuild and the refresh.
                    if (newTask == null)
                        return;
                    SetAllItems();
                    // A blank insert keeps the new task unnamed. The name is part of the insert's
                    // one undo step, as ViewData.InsertTasks names its tasks; recording is then left
                    // as it was (Insert Summary at the end inserts a second task while it is paused).
                    bool paused = mFile.undoManager.IsRegisteringPaused;
                    mFile.undoManager.Pause();
                    if (!blank)
                        newTask.SetField(Column.TASK_NAME, "<New Task>");
                    mFile.undoManager.IsRegisteringPaused = paused;
                    Global.app.changesWereMade = true;
                    SelectedCells.Clear();
                    ScreenControlParent.RefreshScreen(true, false);
                    // The focus returns to the saved row position, or to the last data row when
                    // the focus was on an empty row.
                    if (iRow < 0)
                        c = TRows[TRows.Count - 1].Cells[iColumn];
                    else
                        c = TRows[iRow].Cells[iColumn];
                    FocusedCell = null;
                    cell.Selected = false;
                    SelectCell(c, true);

                }

            }
        }

        /// <summary>
        /// Inserts a task and names it as a summary, then indents the following task under it. When
        /// the focus was on an empty row or a null task, it first inserts a second task to indent.
        /// </summary>
        public void InsertSummaryTask()
        {
            if (FocusedCell == null)
                return;
            bool deselect = false;
            int iColumn = TColumns.IndexOf(FocusedCell.PColumn);
            int iRow = TRows.IndexOf(FocusedCell.PRow);
            // Empty rows have index -1 in TRows, so their position is taken from TRowsEmpty, and
            // deselect marks this case.
            if ((iRow < 0) || ((Task)FocusedCell.PRow.Tag).IsNull)
            {
                //on mobile deselect cells if deleted task
                if (Global.IsTablet)
                    SelectAll(false);
                iRow = TRowsEmpty.IndexOf(FocusedCell.PRow);
                deselect = true;
            }

            // The row is selected so that InsertTask takes its row-selection branch.
            SelectRow(FocusedCell.PRow, true);
            var count = ScreenControlParent.AllTasks.Count;
            InsertTask();
            var countAfter = ScreenControlParent.AllTasks.Count;
            // An unchanged task count means the insert was refused or failed, so nothing more is
            // done.
            if (count == countAfter)
                return;
            // After InsertTask the focus is on the new task, which becomes the summary.
            Task t = (Task)FocusedCell.PRow.Tag;
            // The name and the indent below are part of the insert's one undo step.
            mFile.undoManager.Pause();
            t.SetField(Column.TASK_NAME, "<New Summary Task>");
            // The row after the new summary is focused; its task, or a second task inserted in the
            // empty-row case, is indented under the summary.
            TCell c = NextRow(FocusedCell);
            SelectCell(c, true);
            Task nextRow;
            if (!deselect)
            {
                nextRow = (Task)c.PRow.Tag;
            }
            else {
                InsertTask();
                nextRow = (Task)FocusedCell.PRow.Tag;
            }
            List<Task> tlist = new List<Task>(){nextRow};
                mView.IndentTasks(tlist);
            mFile.undoManager.Resume();
            TCell cell = FocusedCell;
            SelectedCells.Clear();

            ScreenControlParent.RefreshScreen(true, false);
            TCell cell2;
            // The focus goes back to the saved row position, or to the last data row when that
            // position was negative.
            if (iRow < 0)
                cell2 = TRows[TRows.Count - 1].Cells[iColumn];
            else
                cell2 = TRows[iRow].Cells[iColumn];
            FocusedCell = null;
            cell.Selected = false;
            SelectCell(cell2, true);
        }

        /// <summary>
        /// Inserts a task above the focus and turns it into a milestone that starts on the project
        /// start date. Returns the new task, or null when nothing was inserted.
        /// </summary>
        public Task InsertMilestone()
        {
            if (FocusedCell == null)
                return null;
            int iColumn = TColumns.IndexOf(FocusedCell.PColumn);
            int iRow = TRows.IndexOf(FocusedCell.PRow);
            SelectRow(FocusedCell.PRow, true);
            var count = ScreenControlParent.AllTasks.Count;
            InsertTask();
            var countAfter = ScreenControlParent.AllTasks.Count;
            // As in InsertSummaryTask, the task count is compared to see whether the insert
            // happened.
            if (count == countAfter)
            {
                return null;
            }
            Task t = (Task)FocusedCell.PRow.Tag;
            // The milestone's fields are part of the insert's one undo step.
            mFile.undoManager.Pause();
            t.SetField(Column.TASK_NAME, "<New Milestone Task>");
            t.SetField(Column.TASK_START, mFile.ProjectHeader.StartDate.ToLongDateString());
            t.SetField(Column.TASK_DURATION,"0 day?");
            t.SetField(Column.TASK_ACTUAL_DURATION, "0");
            mFile.undoManager.Resume();
            // The Milestone flag is set after Resume, so it is not part of the paused block.
            t.Milestone = new MPPBool(mFile, "true");
            t.Milestone.Bool = true;
            TCell cell = FocusedCell;
            SelectedCells.Clear();
            ScreenControlParent.RefreshScreen(true,false);
            TCell cell2;
            if (iRow < 0)
                cell2 = TRows[TRows.Count - 1].Cells[iColumn];
            else
                cell2 = TRows[iRow].Cells[iColumn];
            FocusedCell = null;
            cell.Selected = false;
            SelectCell(cell2, true);
            return t;
        }

        /// <summary>
        /// Maps a grid row to the view's item index. For a data row this is its visible index; for
        /// an empty row it is the count of visible rows plus its place among the empty rows. A null
        /// row or an unknown data row gives -1.
        /// </summary>
        public int GetIndex(TRow row)
        {
            int ret = -1;
            if (row == null)
                return ret;
            if (row.Tag == null)
            {
                ret = TRowsEmpty.IndexOf(row);
                // Example: with 8 visible rows, the third empty row gives index 2 + 8 = 10.
                ret += GetVisibleRowsCount();
            }
            else
            {
                ret = GetVisibleIndexForIndex(TRows.IndexOf(row));
            }
            return ret;
        }

        /// <summary>
        /// Returns the last visible data row before the given row. It returns null for the first
        /// row. A row not in TRows, such as an empty row, never stops the loop, so it gets the last
        /// visible data row.
        /// </summary>
        public TRow GetAboveRow(TRow row)
        {
            TRow ret = null;
            if (row == null)
                return ret;
            foreach (TRow r in TRows)
            {
                if (r != row)
                {
                    if (r.Visible)
                        ret = r;
                }
                else
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Rebuilds AllItems from the view: tasks through the screen's task list, otherwise the
        /// view's resources. It is called after each insert or delete so that later index lookups
        /// match the new item list.
        /// </summary>
        public void SetAllItems()
        {
            bool isTasksView = mView.ItemsType == ClassType.Tasks;
            AllItems.Clear();
            if (isTasksView)
            {
                ScreenControlParent.SetAllTasks();
                AllItems.AddRange(ScreenControlParent.AllTasks);
            }
            else
            {
                AllItems.AddRange(mView.AllResources);
            }
        }

        /// <summary>
        /// Inserts a task named "&lt;New Task&gt;" above the focused row and returns it. It does
        /// not refresh the screen or change the selection. It returns null with no focus, above the
        /// shown project summary, or when the view inserts nothing.
        /// </summary>
        public Task InsertSubprojectTask()
        {
            Task newTask = null;
            // When no cell has the focus, SetFocusCell is tried once before giving up.
            if (FocusedCell == null)
                SetFocusCell();
            if (FocusedCell == null)
                return newTask;

            TCell cell = FocusedCell;
            int currentIndex = 0;

            int iColumn = TColumns.IndexOf(FocusedCell.PColumn);
            int iRow = TRows.IndexOf(FocusedCell.PRow);

            currentIndex = GetIndex(FocusedCell.PRow);

            if (currentIndex == 0 && mFile.ProjectHeader.ShowProjectSummaryTask && FocusedCell.PRow.Tag != null && (FocusedCell.PRow.Tag == mFile.ProjectTask || mFile.ProjectTask == null))
                return newTask;

            newTask = mView.InsertTask(currentIndex, (Guid?)null);
            if (newTask == null)
                return newTask;
            newTask.SetField(Column.TASK_NAME, "<New Task>");
            SetAllItems();
            Global.app.changesWereMade = true;
            return newTask;
        }

        /// <summary>
        /// Inserts a recurring summary task with one subtask for each date, replacing the active
        /// task if asked. It returns the data-row index of the new focus, or -1 when no cell has
        /// the focus.
        /// </summary>
        public int InsertRecurringTask(ArrayList taskDates, RecurringTask recurringInfo, string duration, bool shouldDeleteTask)
        {
            if (FocusedCell == null)
                return -1;
            Tracking.Track_InsertRecurringTask(Tracking.InsertNewItemSources.Dialog);

            //Create recurring Summary Task
            TCell cell = FocusedCell;
            int currentIndex;
            int iColumn = TColumns.IndexOf(FocusedCell.PColumn);
            int iRow = TRows.IndexOf(FocusedCell.PRow);

            Task rowTask = null;

            if (shouldDeleteTask)
            {
                // The active task is saved before it is deleted and is passed to the new summary
                // task. DeleteTask also moves the focus, so the index below is read from the newly
                // focused row.
                rowTask = GetActiveTask();
                DeleteTask();
            }
            currentIndex = GetIndex(FocusedCell.PRow);

            // The summary takes the current index, and the post-increment makes the subtasks start
            // at the next one. Example: index 4 puts the summary at 4 and the first subtask at 5.
            Task summaryTask = mView.InsertRecurringSummaryTask(currentIndex++, recurringInfo, rowTask);

            if (taskDates.Count > 0)
                InsertRecurringSubTasks(summaryTask, currentIndex, taskDates, recurringInfo, duration);

            SetAllItems();
            Global.app.changesWereMade = true;
            SelectedCells.Clear();
            ScreenControlParent.RefreshScreen(true, false);
            // The focus returns to the saved row position, or to the last data row when the focus
            // was on an empty row.
            TCell c = iRow < 0 ? TRows[TRows.Count - 1].Cells[iColumn] : TRows[iRow].Cells[iColumn];
            FocusedCell = null;
            cell.Selected = false;
            SelectCell(c, true);
            return TRows.IndexOf(FocusedCell.PRow);
        }

        /// <summary>
        /// Passes the call on to the view unchanged; nameOffset is forwarded as given.
        /// </summary>
        public void InsertRecurringSubTasks(Task summaryTask, int rowIndex, ArrayList taskDates, RecurringTask recurringInfo, string duration, int nameOffset = 0)
        {
            mView.InsertRecurringSubTasks(summaryTask, rowIndex, taskDates, recurringInfo, duration, nameOffset);
        }
        #endregion Edit
        #endregion Methods
    }
}
