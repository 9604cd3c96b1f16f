/*
 * Keeps a Gantt chart's grid in step with a shared project during collaboration. When connected,
 * Fill hands the work to the collaboration manager, and CollaborativeRefresh rebuilds the view on
 * the main thread under the shared MPP lock. A refresh records the focused cell's position and the
 * grid selection, refills the view and screen, then restores both; a row that still has a task is
 * matched by its unique ID. UpdateFocusCells paints other users' focused cells with their colour
 * and name and marks what they are editing. It keeps the last models it received so each refresh
 * can apply them again, and _focusedCells and _rowsInEdit hold exactly what was marked so the next
 * call can clear it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CollaborationService.Shared.Models;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using AlveTra.GridControl;
using AlveTra.PseudoDrawing;
using AlveTra.PseudoInteractions;
using AlveTra.Screens;

namespace AlveTra.Collaborative_Gantt_Chart
{
    /// <summary>
    ///     Collaborative gantt chart.
    /// </summary>
    public class CollaborativeGanttChart : SGanttChart
    {
        /// <summary>
        /// Invokes the task on main thread.
        ///
        /// This is a functionality for Xamarin.Form projec.
        /// It's using to fix the problem that SignalR Client does.
        /// will call OnUpdateMPP nad OnSetFocusCellId on seperate thread.
        /// </summary>
        public Action<Action> InvokeOnMainThread;

        #region Fields

        /// <summary>
        /// Cells currently painted for other users; every UpdateFocusCells call resets these cells
        /// and empties this list before marking again, so stale markers do not remain.
        /// </summary>
        private readonly List<TCell> _focusedCells = new List<TCell>();

        /// <summary>
        /// Rows marked as edited by another user when no matching cell was found; reset and emptied
        /// together with _focusedCells.
        /// </summary>
        private readonly List<TRow> _rowsInEdit = new List<TRow>();

        private readonly object _locker = new object();

        private List<int> _selectedRows = new List<int>();

        private List<int> _selectedColumns = new List<int>();

        /// <summary>
        /// Set by CollaborativeRefresh to true when the view shows a different number of tasks than
        /// the project holds.
        /// </summary>
        public bool IsFilterOrAutoFilterUsed = false;

        #endregion

        #region Properties

        /// <summary>
        /// When true, a refresh whose focus was on an empty row moves the focus to the first empty
        /// row; every refresh sets it back to false.
        /// </summary>
        public bool WasEditting { get; set; } = false;

        #endregion

        #region Constructors

        public CollaborativeGanttChart()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// The base chart is filled only when not connected; when connected, nothing is filled here
        /// and the manager is asked to update other task fields instead.
        /// </summary>
        public override void Fill(MPPFile mFile, string ViewName)
        {
            if (!CollaborationManager.Instance.Connected)
            {
                base.Fill(mFile, View.Name);

                return;
            }

            CollaborationManager.Instance.UpdateTaskOtherFields(true);
        }

        public void CollaborativeRefresh(bool refreshEmptyRows = false, bool fill = false)
        {
            InvokeOnMainThread?.Invoke(() =>
            {
                var mFile = Global.app.mFile;
                // Holds CollaborationManager.MppLocker for the whole rebuild, so any other code
                // taking the same lock waits until focus and selection are restored.
                lock (CollaborationManager.MppLocker)
                {
                    if (fill)
                        base.Fill(mFile, View.Name);

                    TCell focusCell = gridControl.FocusedCell;
                    int columnIndex = -1;
                    int rowIndex = -1;
                    bool isEmptyRow = false;
                    // Task row count before the refill; used below to shift an empty-row focus by
                    // the number of task rows added or removed.
                    int preview = gridControl.TRows.Count;
                    // Remembers the focus as column and row indexes; a row that is not among the
                    // task rows is looked up among the empty rows and flagged, so the focus can be
                    // placed back by position after the rows are rebuilt.
                    if (focusCell != null)
                    {
                        columnIndex = focusCell.PRow.Cells.IndexOf(focusCell);
                        rowIndex = focusCell.PRow.ParentGrid.TRows.IndexOf(focusCell.PRow);
                        if (rowIndex == -1)
                        {
                            rowIndex = focusCell.PRow.ParentGrid.TRowsEmpty.IndexOf(focusCell.PRow);
                            isEmptyRow = true;
                        }
                    }

                    // Kept so the same highlight value can be written back at the end of the
                    // refresh.
                    int  tmp = this.gridControl.Highlight;
                    SaveGridSelection();
                    ClearGridSelection();

                    DateTime t5 = DateTime.Now;
                    // Counts project tasks as the view would show them unfiltered: when the header
                    // hides the project summary task, a task with unique ID 0 is not counted.
                    int projTasks = mFile.AllTasks.Count();
                    if (!mFile.ProjectHeader.ShowProjectSummaryTask)
                    {
                        if (mFile.TasksUniqueIDs.Contains(0)) projTasks--;
                    }

                    View.Fill(mFile, "Collaborative Gantt Chart");

                    t5 = DateTime.Now;

                    // From here on the view works with the filtered task list, whose count is
                    // compared with projTasks next.
                    View.AllTasks = View.AllFiltredTasks;

                    // For example, 20 project tasks with 15 left after filtering gives true; equal
                    // counts give false.
                    IsFilterOrAutoFilterUsed = (projTasks != View.AllTasks.Count) ? true : false;

                    RefreshScreen();

                    if (refreshEmptyRows)
                    {
                        // Replaces the empty-row collection with a new one holding EmptyRowsCount
                        // entries, then renumbers the task rows.
                        gridControl.TRowsEmpty = new TRowsCollection(gridControl, gridControl.TColumns);
                        for (int i = 0; i < gridControl.EmptyRowsCount; i++)
                            gridControl.TRowsEmpty.Add(null);

                        gridControl.UpdateRowIndexes(gridControl.TRows);
                    }

                    RestoreGridSelection();

                    if (focusCell != null)
                    {
                        // A focused row that had a task is restored by task unique ID and field
                        // type, because the task may now sit at another index.
                        if (focusCell.PRow.Tag != null)
                        {
                            SetFocusedCell(focusCell, columnIndex);
                        }
                        else
                        {
                            // A row without a task is restored by position: the same task-row
                            // index; for an empty row, either the first empty row after an edit or
                            // the old empty index shifted by the change in task row count.
                            if (!isEmptyRow)
                                gridControl.FocusedCell = gridControl.TRows[rowIndex].Cells[columnIndex];
                            else if (WasEditting)
                            {
                                gridControl.FocusedCell = gridControl.TRowsEmpty[0].Cells[columnIndex];
                            }
                            else {
                                int sfdg = gridControl.TRows.Count;
                                // Example: with 10 task rows before and 12 after, focus on empty
                                // row 3 gives 10-12+3 = 1, so empty row 1. With 15 rows after, it
                                // gives -2, so focus goes to task row 15-2 = 13. The index is also
                                // capped at the last empty row.
                                int index = Math.Min(preview - sfdg + rowIndex, gridControl.TRowsEmpty.Count - 1);
                                if (index >= 0)
                                    gridControl.FocusedCell = gridControl.TRowsEmpty[index].Cells[columnIndex];
                                else {
                                    gridControl.FocusedCell = gridControl.TRows[sfdg + index].Cells[columnIndex];
                                }
                            }
                        }
                    }

                    // Applies the last received markers to the rebuilt cells without invalidating,
                    // because both controls are invalidated at the end.
                    UpdateFocusCells(_latestFocusCellModel, false);

                    this.gridControl.Highlight = tmp;

                    ScrollRangeUpdate();
                }


                // Runs outside the lock after each refresh; the cursor returns to the default only
                // when no edit response is awaited.
                WasEditting = false;
                if (!CollaborationManager.Instance.WaitEditResponse) Cursor = Cursors.Default;


                gridControl.Invalidate(true);
                ganttControl.Invalidate(true);
            });
        }

        private void ClearGridSelection()
        {
            gridControl.SelectAll(false);
        }

        private void SaveGridSelection()
        {
            gridControl.SaveSelection(true);
        }

        private void RestoreGridSelection()
        {
            gridControl.RestoreSelection(true);
        }

        /// <summary>
        /// Sets the focused cell.
        /// </summary>
        /// <param name="focusedCell">Focused cell.</param>
        private void SetFocusedCell(TCell focusedCell, int columnIndex = -1)
        {
            // Casts the tag to Task, so callers must pass only cells whose row carries a task.
            var uid = ((Task) focusedCell.PRow.Tag).UniqueID;
            var fieldType = focusedCell.PColumn.FieldType;

            TCell toFocused = null;

            foreach (var row in this.gridControl.TRows)
            {
                if ((row.Tag as Task)?.UniqueID == uid)
                {
                    // Prefers the cell at the old column index if it still shows the same field;
                    // otherwise it takes the first cell in the row with that field type.
                    if (columnIndex >= 0 &&
                        columnIndex < row.Cells.Count &&
                        row.Cells[columnIndex].PColumn.FieldType == fieldType)
                    {
                        toFocused = row.Cells[columnIndex];
                    }
                    else
                    {
                        foreach (var cell in row.Cells)
                            if (cell.PColumn.FieldType == fieldType)
                            {
                                toFocused = cell;
                                break;
                            }
                    }

                    break;
                }
            }


            // If no row has that unique ID or no cell has the field, the focus is left unchanged.
            if (toFocused != null)
            {
                // UseTimeStampFromSelectCell is false only while this programmatic focus change
                // happens, then it is turned back on.
                CollaborationManager.Instance.UseTimeStampFromSelectCell = false;

                this.gridControl.FocusedCell = toFocused;

                CollaborationManager.Instance.UseTimeStampFromSelectCell = true;
            }
        }


        /// <summary>
        ///     <c>RefreshScreen</c>.
        /// </summary>
        private void RefreshScreen()
        {
            gridControl.SetAllItems();
            gridControl.RefreshItems(true, false);
            ganttControl.RefreshItems(true);

            gridControl.DefaultExpand();
        }


        /// <summary>
        /// The last focus models received; CollaborativeRefresh passes them back in so other users'
        /// markers reappear after the rows are rebuilt.
        /// </summary>
        private IEnumerable<FocusCellModel> _latestFocusCellModel =
            new List<FocusCellModel>();

        /// <summary>
        /// Clears every marker set by the previous call. For each other user's model, it colours
        /// the matching cell and sets its tooltip to the user's name, or, when no cell is found but
        /// the user is editing, marks the whole row.
        /// </summary>
        public void UpdateFocusCells(IEnumerable<FocusCellModel> cells, bool toInvalidate = true)
        {
            int userId = CollaborationManager.Instance.UserId;

            //Remove other user focusedCell for this view
            foreach (var cell in _focusedCells)
            {
                cell.CollaborationColor = Color.Transparent;
                cell.PRow.ConcurentEditable = false;
                cell.ConcurentEditable = false;
                cell.TooltipInCollaborative = null;
            }

            foreach (var row in _rowsInEdit)
            {
                row.ConcurentEditable = false;
            }

            _rowsInEdit.Clear();
            _focusedCells.Clear();

            // Turned into a list once, so the models are enumerated a single time and the same
            // list is stored in _latestFocusCellModel.
            var newFocusedCells = cells.ToList();

            foreach (var focusCellModel in newFocusedCells)
            {
                // The local user's own focus is never shown as a collaborator marker.
                if (focusCellModel.UserId == userId)
                    continue;

                var cell = FindCell(focusCellModel);

                if (cell != null)
                {
                    cell.CollaborationColor = Color.FromArgb(focusCellModel.Color);
                    // Without an online-user entry, the cell is coloured but gets no tooltip.
                    if (CollaborationManager.Instance.OnlineUsers.ContainsKey(focusCellModel.UserId))
                        cell.TooltipInCollaborative =
                            CollaborationManager.Instance.OnlineUsers[focusCellModel.UserId].Name;

                    // Editing marks both the cell and its row.
                    if (focusCellModel.InEdit)
                    {
                        cell.PRow.ConcurentEditable = true;
                        cell.ConcurentEditable = true;
                    }

                    _focusedCells.Add(cell);
                }
                else if (focusCellModel.InEdit)
                {
                    // A null cell means the row was not found or has no cell for that field; for
                    // an editing user, the row alone is still marked if it is found.
                    var row = FindRow(focusCellModel);
                    if (row != null)
                    {
                        row.ConcurentEditable = true;
                        _rowsInEdit.Add(row);
                    }
                }
            }

            _latestFocusCellModel = newFocusedCells;

            if (toInvalidate)
                gridControl.Invalidate(true);
        }

        /// <summary>
        /// A TaskUniqueId of -1 selects an empty row by EmptyRowIndex; otherwise the task row with
        /// that unique ID is searched. An out-of-range empty index, a missing row or a row without
        /// the field gives null.
        /// </summary>
        private TCell FindCell(FocusCellModel focusCellModel)
        {
            if (focusCellModel.TaskUniqueId != -1)
            {
                foreach (var row in gridControl.TRows)
                {
                    if ((row.Tag as Task)?.UniqueID == focusCellModel.TaskUniqueId)
                    {
                        foreach (var cell in row.Cells)
                        {
                            if (cell.PColumn.FieldType == focusCellModel.FieldType)
                                return cell;
                        }

                        // Stops at the first row with the task's unique ID, even when none of its
                        // cells has the field.
                        break;
                    }
                }
            }
            else
            {
                if (focusCellModel.EmptyRowIndex >= 0 &&
                    focusCellModel.EmptyRowIndex < gridControl.TRowsEmpty.Count)
                {
                    foreach (var cell in gridControl.TRowsEmpty[focusCellModel.EmptyRowIndex].Cells)
                    {
                        if (cell.PColumn.FieldType == focusCellModel.FieldType)
                            return cell;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same lookup as FindCell, but it returns the row itself; UpdateFocusCells uses it when no
        /// cell with the field was found.
        /// </summary>
        private TRow FindRow(FocusCellModel focusCellModel)
        {
            if (focusCellModel.TaskUniqueId != -1)
            {
                foreach (var row in gridControl.TRows)
                {
                    if ((row.Tag as Task)?.UniqueID == focusCellModel.TaskUniqueId)
                    {
                        return row;
                    }
                }
            }
            else
            {
                if (focusCellModel.EmptyRowIndex >= 0 &&
                    focusCellModel.EmptyRowIndex < gridControl.TRowsEmpty.Count)
                    return gridControl.TRowsEmpty[focusCellModel.EmptyRowIndex];
            }

            return null;
        }

        #endregion
    }
}
