/*
 * Handles interactive row-height resizing, column and row drag-moving, outline expand/collapse and
 * outdent, and a few layout measurements for the grid. Each drag runs as a start, move and end
 * call sequence that shares the fields pos, row and column and the flags ResizingRows,
 * MovingColumn and MovingRow. The field pos holds the coordinate of the guide line last drawn with
 * ControlPaint.DrawReversibleLine, with -1 meaning no line is on screen, so the next step can
 * erase that line by drawing it again. The end step commits the change. Row heights raise
 * NumberOfRowsForRowChanged, column moves register an undo action and reorder grid and table
 * columns together, and row moves go to the view or to the collaboration manager.
 */
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using AlveTra.Common;
using AlveTra.Gantt_Chart;
using AlveTra.PseudoDrawing;
using AlveTra.PseudoInteractions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlveTra.GridControl
{
    public partial class GridControl : Screens.UserControl, IDisposable
    {
        public void AutoresizeRows()
        {
            // The screen test reduces to: the type is Gantt, Detail or Task.
            if (Global.HPPMode && mView != null && (!(mView.ScreenType != ScreenTypes.Gantt && mView.ScreenType != ScreenTypes.Detail) ||
                mView.ScreenType == ScreenTypes.Task))
            {
                // Only selected rows wrapped over more than one text row are recomputed. ToList
                // takes a snapshot before SetRows changes them.
                foreach (TRow c in GetSelectedRows().Cast<TRow>().Where(r => r.Rows > 1).ToList())
                {
                    c.SetRows(true);
                    foreach (TCell p in c.Cells)
                    {
                        p.RefreshText();
                        p.EnlargeTheRowToFitLargeFonts(false);
                    }
                    if (NumberOfRowsForRowChanged != null)
                    {
                        // The index reported is the row's position in its parent grid's TRows,
                        // matching the RowRealIndex parameter of the event.
                        NumberOfRowsForRowChanged(c.ParentGrid.TRows.IndexOf(c), c.Rows);
                    }
                }

                // Row heights may have changed, so the placeholder row is rebuilt at its new
                // place, but only for an editable grid.
                if (IsEditable())
                {
                    RemovePlaceHolder();
                    CreatePlaceHolder();
                    SetAndAddPlaceHolder();
                }

                ScreenControlParent.Invalidate(true);

                // When the window is split, the opposite pane is repainted as well as this one.
                if (Global.app.IsWindowSplit)
                {
                    if (ScreenControlParent.IsLower)
                        Global.app.upperView.Invalidate(true);
                    else
                        Global.app.lowerView.Invalidate(true);
                }
            }
        }

        /// <summary>
        /// Unlike AutoresizeRows, this covers every wrapped row regardless of selection, and each
        /// change raises the event with a repaint.
        /// </summary>
        public void ResetNumberOfRowsForWrappedRows()
        {
            foreach (TRow c in TRows)
            {
                if (c.Rows > 1)
                {
                    c.SetRows(true);
                    RaiseNumberOfRowsForRowChanged(c.RowIndex, c.Rows, true);
                }
            }
        }

        public delegate void DelegateNumberOfRowsForRowChanged(int RowRealIndex, int NewNumberOfRows);
        public event DelegateNumberOfRowsForRowChanged NumberOfRowsForRowChanged;
        /// <summary>
        /// Notifies subscribers first, repaints only when asked, and refreshes the placeholder
        /// location on every call.
        /// </summary>
        public void RaiseNumberOfRowsForRowChanged(int RowRealIndex, int NewNumberOfRows, bool Invalidate)
        {
            if (NumberOfRowsForRowChanged != null)
            {
                NumberOfRowsForRowChanged(RowRealIndex, NewNumberOfRows);
            }
            if (Invalidate) ScreenControlParent.Invalidate(true);
            RefreshPlaceHolderLocation();
        }

        private void RStartResize(int y)
        {
            // pos = -1 marks that no guide line is drawn yet, so REndResize does nothing if the
            // mouse never moved.
            pos = -1;
            ResizingRows = true;
            row = GetRowAtForResize(y);
        }

        private void RResize(int y)
        {
            // Redraws only when the pointer moved and stays above the horizontal scroll bar. The
            // old line is drawn again first because a reversible line drawn twice is erased.
            if (pos != y && y < (Height - (hScrollBar.Visible ? hScrollBar.Height : 0)))
            {
                if (pos != -1)
                {
                    ControlPaint.DrawReversibleLine(
                        PointToScreen(new Point(0, pos)),
                        PointToScreen(new Point(Width, pos)), SystemColors.Window);
                }

                ControlPaint.DrawReversibleLine(
                    PointToScreen(new Point(0, y)),
                    PointToScreen(new Point(Width, y)), SystemColors.Window);

                pos = y;
            }
        }

        private void REndResize()
        {
            ResizingRows = false;
            if (pos != -1)
            {
                ControlPaint.DrawReversibleLine(
                    PointToScreen(new Point(0, pos)),
                    PointToScreen(new Point(Width, pos)), SystemColors.Window);

                // Commits the height: row is the index captured by RStartResize and pos is the
                // last guide-line position.
                TRow r = TRows[row];
                int minRows = 1;
                int rowStart = GetRowStart(row);
                // A task row needs at least its bar rows plus the text rows above and below each
                // bar. If the task has no style entry for this view name, the floor is raised to
                // the table's row height.
                if (r.Tag is Task)
                {
                    Task l = (Task)r.Tag;
                    minRows = mView.BarRows;
                    for (int i = 0; i < mView.BarRows; i++)
                    {
                        minRows += mView.TextTop[i] + mView.TextBottom[i];
                    }
                    if (!l.Styles.Contains(mView.Name)) minRows = Math.Max(mView.Table.RowHeight, minRows);
                }
                // Rounds the dragged height to the nearest whole text row, then clamps it to
                // [minRows, 20]. Example: rowStart 100, RowHeight 20, pos 155 gives (55 + 10) / 20
                // = 3 rows.
                r.Rows = Math.Min(20, Math.Max(minRows, (pos - rowStart + r.RowHeight / 2) / r.RowHeight));
                RaiseNumberOfRowsForRowChanged(row, r.Rows, true);
                ScreenControlParent.Invalidate(true);
            }
        }

        public void CStartMove(int x)
        {
            // Records the dragged column index. pos = -1 means no guide line has been drawn.
            MovingColumn = true;
            column = GetColumnAt(x);
            pos = -1;
        }

        public void CMove(int x, bool CalledFirstTime)
        {
            int last_column = GetColumnAt(x);
            // Ignores pointer positions outside any column.
            if (last_column < 0 || last_column >= TColumns.Count) return;

            int column_start = GetColumnStart(last_column);
            int column_finish = column_start + TColumns[last_column].Width;

            // Auto-scroll: when the column under the pointer runs past the right edge, the view
            // scrolls one step and the method re-runs once with CalledFirstTime false. This limits
            // the recursion to one level.
            if (column_finish > Width && hScrollBar.Value < hScrollBar.Maximum && CalledFirstTime)
            {
                hScrollBar.RaiseEvents = true;
                hScrollBar.Value = Math.Min(hScrollBar.Maximum, hScrollBar.Value + 1);
                CMove(x, false);
            }
            else if (last_column == 0 && hScrollBar.Value > hScrollBar.Minimum && CalledFirstTime)
            {
                // Scrolling left when the pointer is over column 0 works the same way, with the
                // step going toward the scroll bar minimum.
                pos = -1;
                hScrollBar.RaiseEvents = true;
                hScrollBar.Value = Math.Max(hScrollBar.Minimum, hScrollBar.Value - 1);
                CMove(x, false);
            }
            else
            {
                // The guide line snaps to the right edge of the column under the pointer, marking
                // an insert after that column.
                x = column_finish;
                if (pos != x)
                {
                    if (pos != -1)
                    {
                        ControlPaint.DrawReversibleLine(
                            PointToScreen(new Point(pos, 0)),
                            PointToScreen(new Point(pos, Height - hScrollBar.Height)), SystemColors.Window);
                    }

                    ControlPaint.DrawReversibleLine(
                        PointToScreen(new Point(x, 0)),
                        PointToScreen(new Point(x, Height - hScrollBar.Height)), SystemColors.Window);

                    pos = x;
                }
            }
        }


        public void CEndMove()
        {
            MovingColumn = false;
            if (pos != -1)
            {
                ControlPaint.DrawReversibleLine(
                    PointToScreen(new Point(pos, 0)),
                    PointToScreen(new Point(pos, Height - hScrollBar.Height)), SystemColors.Window);

                // The drop target is taken from the current mouse position, not from the last
                // guide line.
                int curr_column = GetColumnAt(PointToClient(MousePosition).X);

                // When the pointer is over column 0 in a scrolled view, the scroll bar value is
                // used as the target column index.
                if (curr_column == 0 && hScrollBar.Value > hScrollBar.Minimum)
                {
                    hScrollBar.RaiseEvents = true;
                    curr_column = hScrollBar.Value;
                }

                // These early returns skip the placeholder refresh and the repaints at the end of
                // the method.
                if (curr_column < 0 || curr_column >= TColumns.Count) return;

                // Dropping on the dragged column itself, or right after the column in front of it,
                // would leave the order unchanged.
                if (column == curr_column || column == curr_column + 1) return;


                // The undo action is registered before MoveColumn changes the order.
                mFile.undoManager.RegisterAction(UndoRedo.ActionType.Column);
                MoveColumn(curr_column);


                Global.app.changesWereMade = true;
            }

            RefreshPlaceHolderLocation();

            if (Parent != null) Parent.Invalidate(true);
            Invalidate(true);
            ScreenControlParent.RefreshTable();
        }

        /// <summary>
        /// Moves the column at index column to just after curr_column. The same remove and insert
        /// is applied to the grid columns, the table's columns and every row's cells, including the
        /// empty rows, so all of them stay aligned by index.
        /// </summary>
        private void MoveColumn(int curr_column)
        {
            TColumn col = TColumns[column];
            TColumns.Remove(col);
            // After removal, later indices shift down by one, so a rightward move inserts at
            // curr_column itself. Example: moving column 1 after column 4 removes index 1 and
            // inserts at 4. Moving column 5 after column 2 inserts at 3.
            TColumns.Insert(curr_column + (column < curr_column ? 0 : 1), col);

            Column tableColumn = col.GetColumnBase();
            mTable.Columns.Remove(tableColumn);
            mTable.Columns.Insert(curr_column + (column < curr_column ? 0 : 1), tableColumn);
            foreach (TRow r in TRows)
            {
                TCell c = r.Cells[column];
                r.Cells.Remove(c);
                r.Cells.Insert(curr_column + (column < curr_column ? 0 : 1), c);
            }

            foreach (TRow r in TRowsEmpty)
            {
                TCell c = r.Cells[column];
                r.Cells.Remove(c);
                r.Cells.Insert(curr_column + (column < curr_column ? 0 : 1), c);
            }
        }


        /*
         * Method for moving the Indicators column next to the Filler column
         */
        public void MoveColumnForNewFile()
        {
            column = TColumns.FindIndex(c => c.GetColumnBase().FieldType == Column.TASK_INDICATORS); // for removing Indicators from list

            // The Indicators column is then inserted right after the column whose field type is
            // TASK_ID.
            int filterColRealIndex = TColumns.FindIndex(c => c.GetColumnBase().FieldType == Column.TASK_ID);
            MoveColumn(filterColRealIndex);

            RefreshPlaceHolderLocation();

            Parent?.Invalidate(true);
            Invalidate(true);
            ScreenControlParent.RefreshTable();
            // column is reset to 0 because the shared drag field was borrowed for this move.
            column = 0;
        }

        /// <summary>
        /// Runs only while the left button is held and some columns are already selected. It
        /// returns the down-arrow cursor when it handles the click, and null otherwise.
        /// </summary>
        private Cursor HandleColumnSelectWithMouse(int x)
        {
            // Handle Column Selection
            if ((MouseButtons == MouseButtons.Left))
            {
                //check if a column at x was clicked
                int index = GetColumnAt(x);
                if (index >= 0 && index < TColumns.Count)
                {
                    TColumn column = TColumns[index];
                    //i.e. if colums are selected wih left mouse button
                    if (SelectedColumns.Count > 0)
                    {
                        //if the control key is not pressed
                        //select a range of columns
                        if (SelectedFirstColumn != null && !KeyControl)
                        {
                            int firstCol = Math.Min(SelectedFirstColumn.ColumnIndex, column.ColumnIndex);
                            int lastCol = Math.Max(SelectedFirstColumn.ColumnIndex, column.ColumnIndex);
                            // don't select if already selected
                            if (column != _selectedLastColumn)
                            {
                                _selectedLastColumn = column;
                                // The selection is cleared and the range rebuilt with KeyShift
                                // forced true. The focused cell and the real KeyShift state are
                                // restored afterward.
                                TCell focused = FocusedCell;
                                SelectAll(false);
                                bool shift = KeyShift;
                                KeyShift = true;
                                if (firstCol >= 0) SelectColumn(TColumns[firstCol], false);
                                if (lastCol >= 0) SelectColumn(TColumns[lastCol], false);
                                FocusedCell = focused;
                                KeyShift = shift;
                            }
                        }
                        else
                        {
                            SelectColumn(column);
                        }
                        Invalidate(true);
                        return CustomCursors.CursorDownArrow;
                    }
                }

            }
            return null;
        }



        private void RStartMove(int x)
        {
            // x is used as a vertical position here and in RMove. It goes to GetRowAt and is
            // compared with the header height.
            MovingRow = true;
            row = GetRowAt(x);
            TRow tRow = TRows[row];
            // select rows to move as well if task has subtasks
            bool isHSAS = false;
            List<TRow> rows = new List<TRow>();
            // rows that have this row as parent
            for (int i = row + 1; i < TRows.Count; i++)
            {
                TRow r = TRows[i];
                TRow r2 = r.Parent;
                while (r2 != null)
                {
                    if (r2 == tRow)
                    {
                        rows.Add(r);
                        break;
                    }
                    else if (r2.Parent != r2)
                    {
                        r2 = r2.Parent;
                    }
                    else
                    {
                        r2 = null;
                    }
                }
            }
            // rows that have this row as parent, but are not registered as parent
            Task task2 = tRow.Tag is Task ? (Task)tRow.Tag : null;
            // Summary tasks also bring along the visible rows whose Tag is one of the view's null
            // subtasks, because these are not linked through Parent.
            if (task2 != null && !task2.IsNull && task2.Summary.Bool)
            {
                List<Task> subTasks = mView.GetNullSubTasks(task2);
                rows.AddRange(TRows.Where(r => r.Visible && subTasks.Cast<object>().Contains(r.Tag)).ToList());
            }

            // Border updates are paused while rows are added, then resumed once. The grid is
            // repainted only if at least one visible row was added.
            SelectedCells.StopUpdatingBorders();
            foreach (TRow r in rows)
            {
                if (!r.Visible) continue;
                r.Selected = true;
                SelectedRows.Add(r);
                isHSAS = true;
            }
            SelectedCells.StartUpdatingBorders();
            if (isHSAS) Invalidate(true);
            pos = -1;
        }

        private void RMove(int x, bool CalledFirstTime)
        {
            // Pointer above the header bottom: on the first call the view scrolls to the top, and
            // the guide line snaps to the header bottom, which marks an insert at the very top.
            if (x < TColumns.Height)
            {
                if (CalledFirstTime)
                {
                    if (ScreenControlParent != null)
                    {
                        if (ScreenControlParent.VScrollBarValue > 0)
                        {
                            ScreenControlParent.ScrollVTo(0);
                            pos = -1;
                        }
                    }
                }

                x = TColumns.Height;
                if (pos != x)
                {
                    if (pos != -1)
                    {
                        ControlPaint.DrawReversibleLine(
                            PointToScreen(new Point(0, pos)), PointToScreen(new Point(Width, pos)), SystemColors.Window);
                    }

                    ControlPaint.DrawReversibleLine(
                        PointToScreen(new Point(0, x)), PointToScreen(new Point(Width, x)), SystemColors.Window);

                    pos = x;
                }
            }
            else
            {
                int curr_row = GetRowAt(x);
                // Below the last row, the target becomes the last visible row. The loop runs from
                // the end, and _n keeps the first visible index it meets.
                if (curr_row < 0 || curr_row >= TRows.Count)
                {
                    int _n = -1;
                    for (int i = TRows.Count - 1; i >= 0; i--)
                    {
                        TRow r = TRows[i];
                        if (r.Visible)
                        {
                            if (_n == -1) _n = i;
                        }
                    }
                    if (_n > -1) curr_row = _n;
                }


                int row_start = GetRowStart(curr_row);
                int row_finish = row_start + TRows[curr_row].Height;

                // scroll down
                if (row_finish >= Height - hScrollBar.Height)
                {

                    int lastInView = 0;
                    int firstFromEnd = 0;
                    int r = Height - TColumns.Height - hScrollBar.Height;
                    for (int i = TRows.Count - 1; i >= 0; i--)
                    {
                        TRow _r = TRows[i];
                        if (_r.Visible)
                        {
                            if (firstFromEnd == 0) firstFromEnd = i;
                            r -= _r.Height;
                            if (r > 0) lastInView = i;
                            else break;
                        }
                    }

                    int visibleUntilLast = 0;
                    for (int i = 0; i < lastInView; i++)
                    {
                        TRow _r = TRows[i];
                        if (_r.Visible)
                        {
                            visibleUntilLast++;
                        }
                    }
                    if (visibleUntilLast > 0 && ScreenControlParent != null)
                    {
                        ScreenControlParent.ScrollVTo(visibleUntilLast);

                        // After scrolling, the guide line is placed under the last visible row
                        // (firstFromEnd).
                        row_start = GetRowStart(firstFromEnd);
                        row_finish = row_start + TRows[firstFromEnd].Height;
                        pos = -1;
                    }
                }

                TRow row = TRows[curr_row];

                // A selected row belongs to the dragged block, so no line is drawn. pos becomes -1
                // and REndMove does nothing.
                if (row.Selected)
                {
                    x = -1;
                }
                else
                {
                    x = row_finish;
                }

                if (pos != x)
                {
                    if (pos != -1)
                    {
                        ControlPaint.DrawReversibleLine(
                            PointToScreen(new Point(0, pos)), PointToScreen(new Point(Width, pos)), SystemColors.Window);
                    }

                    if (x != -1)
                    {
                        ControlPaint.DrawReversibleLine(
                        PointToScreen(new Point(0, x)), PointToScreen(new Point(Width, x)), SystemColors.Window);
                    }

                    pos = x;
                }
            }
        }

        private void REndMove()
        {
            MovingRow = false;
            if (pos != -1)
            {
                ControlPaint.DrawReversibleLine(
                    PointToScreen(new Point(0, pos)),
                    PointToScreen(new Point(Width, pos)), SystemColors.Window);

                // pos - 1 falls inside the row whose bottom edge is the guide line, so that row is
                // the one to insert after. A value of -1 means the top.
                int after_row = GetRowAt(pos - 1);
                if (row == after_row + 1) return;

                //prohibit moving rows at top if project summary is shown
                if (after_row == -1 && mFile.ProjectHeader.ShowProjectSummaryTask)
                    return;

                // Grid rows are mapped to view indices through GetIndex. If the target row has no
                // index, the move is abandoned.
                int move_row = GetIndex(TRows[row]);
                int after_row2 = after_row >= 0 ? GetIndex(TRows[after_row]) : -1;
                if (after_row2 == -1 && after_row > -1) return;

                MoveTasks(move_row, after_row2);
            }
        }

        private void MoveTasks(int moveRow, int afterRow)
        {
            try
            {
                // In collaborative mode, tasks are resolved by visible-task index, with unique ID
                // 0 standing for the top. Focus is put on cell 1 of the previously focused grid
                // row, and the move is left to the collaboration manager.
                if (IsCollaborative)
                {
                    var tasks = mView.GetVisibleTasks();
                    var moveTask = tasks[moveRow];
                    var afterTask = afterRow >= 0 ? tasks[afterRow] : mFile.getTaskByUniqueID(0);
                    int focusRow = -1;
                    if(FocusedCell != null)
                    {
                        focusRow = TRows.IndexOf(FocusedCell.PRow);
                    }

                    SelectedCells.Clear();
                    if (focusRow != -1)
                        SelectCell(TRows[focusRow].Cells[1]);

                    Collaborative_Gantt_Chart.CollaborationManager.Instance.MoveTasks(moveTask.UniqueID, afterTask.UniqueID);
                    return;
                }

                    TCell scs = null;
                int focusRow1 = -1;

                // In local mode, the view reorders its tasks and AllItems is refilled from a copy
                // of the view's task list.
                mView.MoveTask(moveRow, afterRow);
                AllItems.Clear();
                AllItems.AddRange(mView.AllTasks.GetRange(0, mView.AllTasks.Count));

                Global.app.changesWereMade = true;

                if (FocusedCell != null)
                {
                    focusRow1 = TRows.IndexOf(FocusedCell.PRow);
                    if (focusRow1 != -1)
                    {
                        // The new focus row is afterRow if the focused row was above it, otherwise
                        // afterRow + 1.
                        focusRow1 = focusRow1 < afterRow ? afterRow : afterRow + 1;
                    }
                }

                SelectedCells.Clear();
                ScreenControlParent.RefreshScreen(true, false);

                // A focus index inside the grid selects the whole row. With no focus, SelectCell
                // receives null.
                if (focusRow1 < TRows.Count && focusRow1 != -1)
                {
                    SelectRow(TRows[focusRow1]);
                }
                else
                {
                    if (focusRow1 != -1)
                    {
                        scs = TRows[focusRow1].Cells[1];
                    }
                    SelectCell(scs);
                }
            }
            catch (Exception)
            {
                // no need to handle this exception at present
            }

        }

        /// <summary>
        /// Sums the heights of visible rows only. The header height is not included.
        /// </summary>
        public int TotalHeightOfTheRows
        {
            get
            {
                int height = 0;
                for (int i = 0; i < TRows.Count; i++)
                {
                    if (TRows[i].Visible) height += TRows[i].Height;
                }
                return height;
            }
        }

        public void GetStartAndFinishDatesForVisibleItems(out DateTime start, out DateTime finish, bool ConsiderBarText, Timescale timescale, Point Zoom, bool IsPrinting)
        {
            // The range starts inverted, from project finish to earliest start, so the first item
            // widens it. Any bound still at its starting value at the end falls back to the
            // project bounds.
            start = mFile.ProjectHeader.FinishDate;
            finish = mFile.EarliestStart;

            try
            {
                Bitmap b = new Bitmap(1, 1);
                Graphics g = Measurement.Graphics;

                bool IsGanttChart = ScreenControlParent is Screens.SGanttChart;
                Font DefaultFontBold = null;
                foreach (TRow tRow in TRows)
                {
                    if (!tRow.Visible) continue;
                    object item = null;
                    // The item comes from Tag, or from Tag2 when Tag is null.
                    if (tRow.Tag != null) item = tRow.Tag;
                    else item = tRow.Tag2;
                    if (item != null)
                    {
                        if (item is Task)
                        {
                            Task task = (Task)item;

                            if (!task.IsNull)
                            {
                                if ((DateTime)task.Start < start) start = (DateTime)task.Start;
                                if ((DateTime)task.Finish > finish) finish = (DateTime)task.Finish;

                                if (ConsiderBarText && timescale != null)
                                {
                                    // uNit is the bottom-tier unit size divided by the days in one
                                    // unit, measured from the current date. This turns bar-text
                                    // lengths into days.
                                    float tier = GanttUnit.GetUnitSize(timescale, mFile.DatePattern, Zoom.X);
                                    DateTime StartingDate = DateTime.Now;
                                    DateTime FinishingDate = GanttUnit.AddUnit(StartingDate, timescale.BottomTier.Units, timescale.BottomTier.Count);
                                    TimeSpan span = FinishingDate - StartingDate;
                                    float uNit = tier / (float)span.TotalDays;

                                    float step = GanttUnit.GetStep(timescale, mFile.DatePattern, timescale.BottomTier.Units, timescale.Size, timescale.BottomTier.Count, timescale.Same, Zoom.X);
                                    // Both text lengths are reset to -1 before
                                    // ComputeBarTextLength fills them. The bar height passed in is
                                    // at least 1, scaled by the Zoom.Y percentage.
                                    task.LeftBarTextLength = task.RightBarTextLength = -1;


                                    DrawTask.ComputeBarTextLength(task, mFile, g, new SizeF(step, Math.Max(1, ScreenControlParent.View.GLayout.BarHeight) * Zoom.Y / 100), mFile.OptionsViewDate.Default, ScreenControlParent.View.Name, true, mFile.Lang, Zoom, null);
                                    // Widens the range so bar text fits: 20 units of margin on the
                                    // left and 15 on the right. Example: uNit 10 and a left text
                                    // of 75 gives ceil(95 / 10) = 10 days before the start.
                                    DateTime CheckingStart = task.Start.Date.AddDays(-Math.Ceiling((double)(20 + task.LeftBarTextLength) / uNit));
                                    if (CheckingStart < start) start = CheckingStart;
                                    DateTime CheckingFinish = task.Finish.Date.AddDays(Math.Ceiling((double)(15 + task.RightBarTextLength) / uNit));
                                    if (CheckingFinish > finish) finish = CheckingFinish;
                                }
                            }
                        }

                        // Resource assignments widen the range by their own dates only, with no
                        // bar-text allowance.
                        if (item is ResourceAssignment)
                        {
                            ResourceAssignment ra = (ResourceAssignment)item;
                            if ((DateTime)ra.Start < start) start = (DateTime)ra.Start;
                            if ((DateTime)ra.Finish > finish) finish = (DateTime)ra.Finish;
                        }
                    }
                }
                g.Dispose();
                b.Dispose();
            }
            catch
            {
                // On any exception the project bounds are used, replacing whatever the loop had
                // found.
                start = mFile.EarliestStart;
                finish = mFile.ProjectHeader.FinishDate;
            }

            if (start == mFile.ProjectHeader.FinishDate)
                start = mFile.EarliestStart;

            if (finish == mFile.EarliestStart)
                finish = mFile.ProjectHeader.FinishDate;
        }

        /// <summary>
        /// Returns page counts as X across and Y down. Columns are packed greedily, left to right,
        /// at ZoomX percent.
        /// </summary>
        public Point PrintPagesOccupiedAtZoom(SizeF PageSize, int ZoomX, int ZoomY)
        {
            Point Pages = new Point(0, 0);
            int width = 0;
            int height;

            Pages.X = 1;

            foreach (TColumn c in TColumns)
            {
                int w = (c.Width * ZoomX) / 100;
                // A column that does not fit starts a new page. A single column wider than the
                // page still counts as one page.
                if (width + w <= PageSize.Width)
                {
                    width += w;
                }
                else
                {
                    Pages.X++;
                    width = w;
                }
            }

            // Every vertical page starts with the header height. Example: page 100, header 20,
            // rows of 30 gives 20+30+30 = 80, and the next row starts page 2 at 50.
            height = TColumns[0].Height * ZoomY / 100;
            Pages.Y = 1;
            foreach (TRow r in TRows)
            {
                if (!r.Visible) continue;
                int h = (r.Height * ZoomY) / 100;
                if (height + h <= PageSize.Height)
                {
                    height += h;
                }
                else
                {
                    Pages.Y++;
                    height = (TColumns[0].Height * ZoomY) / 100 + h;
                }
            }
            return Pages;
        }

        public void ApplyOptions()
        {
            // A table DateFormat of 255 defers to the file's default date option.
            if (mTable.DateFormat == 255)
            {
                DatePattern = mFile.OptionsViewDate.Default;
            }
            else
            {
                DatePattern = mTable.DateFormat;
            }
            // Each cell's Text is cleared, then the grid is invalidated, so text produced with the
            // previous pattern is dropped.
            foreach (TRow r in TRows.GetList())
            {
                foreach (TCell c in r.Cells)
                {
                    c.Text = null;
                }
            }
            Invalidate(true);
        }

        public void ShowLevel(int level)
        {
            SaveSelection(false);

            // Collapsed parents above the target level are expanded, and expanded rows at the
            // level are collapsed. Count is re-read each iteration, so rows added by an expansion
            // are also visited.
            for (int i = 0; i < TRows.Count; i++)
            {
                if (!TRows[i].Expanded && TRows[i].SubRows.Count > 0)
                {
                    if (TRows[i].Level < level)
                        RaiseBeforeExpand(i, null);
                }
                if (TRows[i].Expanded)
                {
                    if (TRows[i].Level == level)
                        RaiseBeforeCollapse(i, null);
                }
            }

            RestoreSelection(false);
        }

        public void ExpandAll()
        {
            for (int i = 0; i < TRows.Count; i++)
            {
                // In the Indeterminate screen type, any collapsed row is expanded even without
                // sub-rows. Otherwise a row needs sub-rows, or must load a subproject.
                if (mView != null && mView.ScreenType == ScreenTypes.Indeterminate)
                {
                    if (!TRows[i].Expanded || TRows[i].MustLoadSubProject)
                        RaiseBeforeExpand(i, null);
                }
                else if (!TRows[i].Expanded && TRows[i].SubRows.Count > 0 || TRows[i].MustLoadSubProject)
                    RaiseBeforeExpand(i, null);
            }
        }

        public void CollapseAll()
        {
            // Walks from last to first, so children, which follow their parent, are collapsed
            // before the parent.
            for (int i = TRows.Count - 1; i >= 0; i--)
            {
                if (TRows[i].Expanded)
                    RaiseBeforeCollapse(i, null);
            }
        }

        public void ExpandSelected()
        {
            SelectRows(false);
            // Iterates a clone because raising expand events may change the live selection. A lone
            // selected row is passed to the handler, otherwise null.
            ArrayList SelectedRows = this.SelectedRows.Clone();
            bool b = SelectedRows.Count == 1;
            foreach (TRow r in SelectedRows)
            {
                if (!r.Expanded || r.MustLoadSubProject)
                {
                    if (TRows.IndexOf(r) >= 0)
                        RaiseBeforeExpand(TRows.IndexOf(r), b ? r : null);
                }
            }
        }

        public void CollapseSelected()
        {
            SelectRows(false);
            bool fnd;
            LinkedList<TRow> parentsProcessed = new LinkedList<TRow>();
            // A selected leaf whose parent is not selected adds its parent to the selection, with
            // KeyControl forced on to keep the existing selection. The loop restarts after each
            // change because SelectedRows was modified. parentsProcessed stops the same leaf from
            // being handled twice.
            do
            {
                fnd = false;
                foreach (TRow r in SelectedRows)
                {
                    if (r.SubRows.Count == 0 && r.Parent != null && !parentsProcessed.Contains(r) && !SelectedRows.Contains(r.Parent))
                    {
                        parentsProcessed.AddLast(r);
                        KeyControl = true;
                        SelectRow(r.Parent, false);
                        KeyControl = false;
                        fnd = true;
                        break;
                    }
                }
            }
            while (fnd);

            // As in ExpandSelected, the row itself is passed only when exactly one row is
            // selected.
            bool b = SelectedRows.Count == 1;
            foreach (TRow r in SelectedRows)
            {
                if (r.Expanded)
                    if (TRows.IndexOf(r) >= 0)
                        RaiseBeforeCollapse(TRows.IndexOf(r), b ? r : null);
            }
        }


        private void OutlineSelected(int levels)
        {
            // The sign picks the direction. Example: -2 outdents by 2 levels, and 0 does nothing.
            if (levels == 0)
                return;

            if (levels > 0)
            {
                IndentSelected(levels);
            }
            else
            {
                OutdentSelected(levels * -1);
            }
        }

        public void OutdentSelected(int levels = 1)
        {
            // Does nothing outside HPPMode. The selection is saved, and m_IsInIndentOutdent is set
            // for the duration.
            if (Global.HPPMode)
            {
                m_IsInIndentOutdent = true;
                SaveSelection(false);
                var selRows = GetSelectedRows();
                if (selRows.Count > 1)
                {
                    List<Task> tasks = new List<Task>();
                    foreach (TRow item in selRows) if (item.Tag is Task) tasks.Add((Task)item.Tag);
                    
                    // Collaborative mode sends only the unique IDs. The levels count is used only
                    // by the local view.
                    if(IsCollaborative)
                    {
                        Collaborative_Gantt_Chart.CollaborationManager.Instance.Outdent(tasks.Select(t => t.UniqueID).ToList());
                    }
                    else
                    {
                        // With the project summary shown, outdenting is refused if the project
                        // task is selected or missing. The refusal shows a message and returns.
                        if (mFile.ProjectHeader.ShowProjectSummaryTask && (tasks.Contains(mFile.ProjectTask) || null == mFile.ProjectTask))
                        {
                            ShowMessageBox?.Invoke(mFile.Lang.ValueForKeyNewLine("kIndentOutdent_ProjectSummary_Error"), Global.ProductName);
                            return;
                        }
                        var res = mView.OutdentTasks(tasks, levels);
                        if (res)
                        {
                            Global.app.changesWereMade = true;
                            ScreenControlParent.RefreshScreen(true, false);
                        }
                    }
                }
                else
                {
                    // With one row or none, the focused row's task is outdented. The
                    // project-summary check comes before the collaborative branch.
                    if (FocusedCell == null) return;
                    Task f = (Task)FocusedCell.PRow.Tag;
                    if (f == null) return;
                    if (mFile.ProjectHeader.ShowProjectSummaryTask && (f == mFile.ProjectTask || null == mFile.ProjectTask))
                    {
                        ShowMessageBox?.Invoke(mFile.Lang.ValueForKeyNewLine("kIndentOutdent_ProjectSummary_Error"), Global.ProductName);
                        return;
                    }
                    if (IsCollaborative)
                    {
                        Collaborative_Gantt_Chart.CollaborationManager.Instance.Outdent(new List<int> { f.UniqueID });
                    }
                    else
                    {
                        var res = mView.OutdentTasks(new List<Task>() { f }, levels);
                        if (res)
                        {
                            ScreenControlParent.RefreshScreen(true, false);
                            Global.app.changesWereMade = true;
                        }
                    }
                }
                RestoreSelection(false);
                m_IsInIndentOutdent = false;
            }
        }
    }
}
