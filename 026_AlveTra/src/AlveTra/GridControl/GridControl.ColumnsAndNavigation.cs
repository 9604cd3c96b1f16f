/*
 * Handles column editing, row and cell navigation, scrolling and selection reporting for the grid
 * control, a partial class that works on the shared TColumns, TRows, TRowsEmpty and TRowEmpty
 * collections. Hiding, inserting and reformatting a column change those collections and then
 * refresh the active view inside SaveSelection/RestoreSelection pairs. Inserting is split in two:
 * InsertColumn records the target index and column in fields, and AfterInsertColumnDefition uses
 * them once the column definition dialog succeeds. Keyboard movement goes through NextCell,
 * PreviousCell, NextRow and PreviousRow, and EnsureVisible turns a row position into the
 * visible-row count that ScreenControlParent.ScrollVTo expects.
 */
using ValdeTra.Mpp;
using static ValdeTra.Mpp.UndoRedo;
using ValdeTra.Support.Collections;
using AlveTra.PseudoDrawing;
using AlveTra.PseudoInteractions;
using AlveTra.Screens;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

using PSize = AlveTra.PseudoDrawing.Size;

namespace AlveTra.GridControl
{
    public partial class GridControl : UserControl, IDisposable
    {
        /// <summary>
        /// Orders objects that are boxed ints by subtracting them, so the sign of the result gives
        /// the order.
        /// </summary>
        public class IntegerComparer : IComparer<Object>
        {
            public int Compare(Object x, Object y)
            {
                return (int)x - (int)y;
            }
        }

        /// <summary>
        /// Immutable pair of a column index and a row index.
        /// </summary>
        public class CellPosition
        {
            public readonly int Column;
            public readonly int Row;
            public CellPosition(int column, int row)
            {
                Column = column;
                Row = row;
            }
        }

        /// <summary>
        /// Indents tasks, in HPP mode only. With several rows selected, every selected row whose
        /// tag is a task is indented. Otherwise only the focused row's task is. In collaborative
        /// mode the unique IDs go to the collaboration manager. Otherwise mView.IndentTasks does
        /// the work, and its result decides whether the change flag is set and the screen
        /// refreshed. The flag m_IsInIndentOutdent and the saved selection are set up before the
        /// work and undone at the end.
        /// </summary>
        public void IndentSelected(int levels = 1)
        {
            if (Global.HPPMode)
            {
                m_IsInIndentOutdent = true;
                SaveSelection(false);
                ArrayList SelRows = GetSelectedRows();
                if (SelRows.Count > 1)
                {
                    // more than 1 line selected, update all
                    List<ValdeTra.Mpp.Task> tasks = new List<ValdeTra.Mpp.Task>();
                    foreach (TRow focRow in SelRows)
                        if (focRow.Tag is ValdeTra.Mpp.Task)
                            tasks.Add((ValdeTra.Mpp.Task)(focRow.Tag));
                    if(IsCollaborative)
                    {
                        AlveTra.Collaborative_Gantt_Chart.CollaborationManager.Instance.Indent(tasks.Select(t => t.UniqueID).ToList());
                    }
                    else
                    {
                        // When the project summary task is shown, indenting it is refused with a
                        // message. The same message appears when no project task exists.
                        if (mFile.ProjectHeader.ShowProjectSummaryTask && (tasks.Contains(mFile.ProjectTask) || mFile.ProjectTask == null))
                        {
                            ShowMessageBox?.Invoke(mFile.Lang.ValueForKeyNewLine("kIndentOutdent_ProjectSummary_Error"), Global.ProductName);
                            return;
                        }
                        bool performAction = mView.IndentTasks(tasks, levels);
                        if (performAction)
                        {
                            Global.app.changesWereMade = true;
                            ScreenControlParent.RefreshScreen(true);
                        }
                    }
                }
                else
                {
                    // only update the focused task
                    if (FocusedCell == null)
                        return;
                    // The focused row's tag is taken as a task, so a non-task or null tag ends the
                    // method.
                    ValdeTra.Mpp.Task focTask = FocusedCell.PRow.Tag as ValdeTra.Mpp.Task;
                    if (focTask == null)
                        return;
                    if (mFile.ProjectHeader.ShowProjectSummaryTask && (focTask == mFile.ProjectTask || mFile.ProjectTask == null))
                    {
                        ShowMessageBox?.Invoke(mFile.Lang.ValueForKeyNewLine("kIndentOutdent_ProjectSummary_Error"), Global.ProductName);
                        return;
                    }
                    if (IsCollaborative)
                    {
                        AlveTra.Collaborative_Gantt_Chart.CollaborationManager.Instance.Indent(new List<int> { focTask.UniqueID });
                    }
                    else
                    {
                        bool performAction = mView.IndentTasks(new List<ValdeTra.Mpp.Task> { focTask }, levels);
                        if (performAction)
                        {
                            ScreenControlParent.RefreshScreen(true);
                            Global.app.changesWereMade = true;
                        }
                    }

                }
                RestoreSelection(false);
                m_IsInIndentOutdent = false;
            }
        }

        /// <summary>
        /// Returns true only when the project summary task is shown and the focused row is that
        /// task, or when no project task exists. Returns false when there is no focused cell or the
        /// row tag is null.
        /// </summary>
        public bool SummaryTaskSelected()
        {
            if (FocusedCell == null)
                return false;

            ValdeTra.Mpp.Task focTask = (ValdeTra.Mpp.Task)(FocusedCell.PRow.Tag);
            if (focTask == null)
                return false;

            if (mFile.ProjectHeader.ShowProjectSummaryTask && (focTask == mFile.ProjectTask || mFile.ProjectTask == null))
            {
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true only when the focused cell's column is selected and the grid has more than
        /// two columns.
        /// </summary>
        public bool  HideState()
        {
            if (FocusedCell != null)
            {
                return FocusedCell.PColumn.Selected && TColumns.Count > 2;   
             }
            else
            {
                return false;

            }
        }
        /// <summary>
        /// Removes the selected columns from the grid, or the focused column when none are
        /// selected. Each column's cells are taken out of every task row and every empty filler row
        /// before the column itself is removed. An undo step of type Column is registered first. A
        /// neighbouring column is then selected, the horizontal scroll range is shrunk, and the
        /// whole view is refreshed.
        /// </summary>
        public void HideColumn()
        {
            if (AllNonFixedColumnsSelected)
                 return;
      
            // The target index comes from the focused cell's column, or else from the first
            // selected column. It is used later to choose which column to select after the
            // removal.
            int Index = -1;


            if (FocusedCell != null)
                Index = TColumns.IndexOf(FocusedCell.PColumn);
            else
            {
                int index = 0;
                foreach (TColumn col in TColumns.GetList())
                {
                    if (col.Selected)
                    {
                        Index = index;
                        break;
                    }
                    index++;
                }
            }
            if (Index < 0 || Index >= TColumns.Count)
            {
                return;
            }
            if (FocusedCell == null) return;

            // In the upper view, while an auto filter or the task update configurator is active,
            // the column's RightButton is disposed before the column goes away.
            if (Global.app.activeView == Global.app.upperView)
                if ((mFile.AutoFilterActive || InTaskUpdateConfigurator) && TColumns[Index].RightButton != null)
                      TColumns[Index].RightButton.Dispose();

            // A selection that includes any fixed column cancels the whole hide, and no undo step
            // is registered.
            bool hff = SelectedColumns.Any(c => c.Fixed == true);
            if (hff)
                return;

            mFile.undoManager.RegisterAction(ActionType.Column);

            List<TColumn> colSelected = SelectedColumns.Count > 0 ? SelectedColumns.ToList() : new List<TColumn>() { FocusedCell.PColumn };

            // Each removed column changes the later indexes, so i is looked up again for every
            // column instead of being taken from the first pass.
            foreach (TColumn col in colSelected)
            {
                int i = TColumns.IndexOf(col);
                foreach (TRow row in TRows.GetList())
                {
                    row.Cells.RemoveAt(i);
                }
                foreach (TRow row in TRowsEmpty.GetList())
                {
                    row.Cells.RemoveAt(i);
                }

                TColumns.RemoveAt(i);
                // TRowEmpty is trimmed separately only when it is not also in TRowsEmpty, so its
                // cell is not removed twice.
                if (!TRowsEmpty.Contains(TRowEmpty))
                    TRowEmpty.Cells.RemoveAt(i);
            }

            UpdateRowIndexes(TRows);
            UpdateColumnIndexes();
            // The column that moved into the removed slot is selected. If the last column was
            // removed, the one before it is selected. If neither exists, the cell at column 1, row
            // 1 is selected. KeyShift is cleared around SelectColumn and then restored, so the
            // user's shift state does not reach that call.
            if (Index < TColumns.Count)
            {

                bool prevKeyShift = KeyShift;

                KeyShift = false;

                SelectColumn(TColumns[Index], true);

                KeyShift = prevKeyShift;
            }
            else if (Index - 1 < TColumns.Count && Index - 1 >= 0)
            {

                bool prevKeyShift = KeyShift;

                KeyShift = false;

                SelectColumn(TColumns[Index - 1], true);
                KeyShift = prevKeyShift;
            }
            else
                if (TColumns.Count > 1)
            {
                if (TColumns[1].Cells.Count > 1)
                    SelectCell(TColumns[1].Cells[1], true);
                Invalidate(true);
            }

            // Value and Maximum both drop by the number of removed columns, and only while Minimum
            // stays below the new Maximum. Example: Minimum 0, Maximum 10, Value 4, two columns
            // removed gives Value 2 and Maximum 8.
            if (hScrollBar.Minimum < hScrollBar.Maximum - colSelected.Count)
            {
                hScrollBar.RaiseEvents = true;
                hScrollBar.Value = Math.Max(hScrollBar.Minimum, hScrollBar.Value - colSelected.Count);
                hScrollBar.Maximum -= colSelected.Count;
            }

            SaveSelection(false);
            Global.app.activeView.RefreshScreen(true, true); // refresh both grid and timescale to recalculate task bars in case PlannedStart was deleted
            RestoreSelection(false);

            Global.app.changesWereMade = true;
            cellstart = FocusedCell;
            Invalidate(true);

            // In a split window the other pane's table is refreshed too, because both panes show
            // the same table.
            if (Global.app.IsWindowSplit)
            {
                if (ScreenControlParent.IsLower)
                    Global.app.upperView.RefreshTable();
                else
                    Global.app.lowerView.RefreshTable();
            }
        }

        /// <summary>
        /// Compares the grid columns with the table definition. A different count, or any field
        /// type that differs at the same position, triggers a full Init. Otherwise ApplyOptions is
        /// enough. Titles and ColumnIndex are updated while the columns are compared, up to the
        /// first mismatch.
        /// </summary>
        public void RefreshColumns()
        {
            bool reinit = false;
            if (TColumns.Count != mTable.Columns.Count)
                reinit = true;
            else
            {
                for (int i = 0; i < TColumns.Count; i++)
                {
                    TColumns[i].SetTitle();
                    TColumns[i].ColumnIndex = i;
                    if (TColumns[i].FieldType != ((Column)mTable.Columns[i]).FieldType)
                    {
                        reinit = true;
                        break;
                    }
                }
            }
            if (reinit)
            {
                Init(mFile, mView, AllItems);
            }
            else
            {
                ApplyOptions();
            }
        }
        /// <summary>
        /// With newItems set, every column is refreshed and TRows is rebuilt from AllItems. Without
        /// it, only the cell texts of rows that have a tag are refreshed.
        /// </summary>
        public void RefreshItems(bool newItems, bool preserveFocus = false)
        {
            if (newItems)
            {
                // To keep focus, the focused cell's position is stored before the rows are rebuilt
                // and looked up again afterwards, because the old cell objects do not survive.
                PSize entryCellIndex = PSize.Empty;
                SelectAll(false);
                if (preserveFocus)
                    entryCellIndex = GetCellIndex(FocusedCell, true);

                foreach (TColumn col in TColumns)
                {
                    col.Refresh();
                    // In collaborative mode the column cell lists are emptied and the old TRows is
                    // not disposed.
                    if (IsCollaborative)
                        col.Cells.Clear();
                }

                if(!IsCollaborative && TRows != null)
                {
                    TRows.Dispose();
                }
                TRows = new TRowsCollection(this, AllItems, TColumns, mFile != null ? mFile.ProjectHeader.ShowProjectSummaryTask : true, mView.ScreenType);
                if (preserveFocus)
                {
                    TCell newFocusedCell = SetCellByIndex(entryCellIndex, true);

                    if (newFocusedCell != null)
                    {
                        SelectCell(newFocusedCell, true);
                    }
                }

                // The focused cell is given focus again if the rebuild left it unfocused.
                if (FocusedCell != null && !FocusedCell.Focused)
                {
                    SetFocusCell();
                }
            }
            else
            {
                foreach (TRow row in TRows)
                {
                    if (row.Tag != null)
                    {
                        foreach (TCell cell in row.Cells)
                        {
                            cell.RefreshText();
                        }
                    }
                }
            }
            Invalidate(true);
        }

        /// <summary>
        /// Restyles every cell of the empty filler rows. For undo/redo a fresh default TextStyle
        /// replaces TextStyles.AllStyle first, so the cells take the reset style.
        /// </summary>
        public void UpdateEmptyCellsStyle(bool isUndoRedo = false)
        {
            if(isUndoRedo) // if it's undo redo we apply a new default gantt style
            {
                TextStyles.AllStyle = new ValdeTra.Mpp.TextStyle();
            }
            foreach (TRow EmptyRow in TRowsEmpty)
            {
                foreach (TCell EmptyRowCell in EmptyRow.Cells)
                {
                    EmptyRowCell.UpdateStyle();
                }
            }
        }

        public ScreenControl ScreenControlParent { get; set; }

        /// <summary>
        /// Starts a column insert at the focused column, or else at the first selected column. The
        /// index and the column now at that index are kept in indexOldColumn and oldColumnGlobal,
        /// so AfterInsertColumnDefition can finish the insert either here, when the dialog returns
        /// true, or later from elsewhere.
        /// </summary>
        public void InsertColumn()
        {
            int Index = -1;
            if (FocusedCell != null)
                Index = TColumns.IndexOf(FocusedCell.PColumn);
            else
            {
                int index = 0;
                foreach (TColumn col in TColumns.GetList())
                {
                    if (col.Selected)
                    {
                        Index = index;
                        break;
                    }
                    index++;
                }
            }
            if (Index < 0 || Index >= TColumns.Count)
            {
                return;
            }

            TColumn newCol = TColumns[Index];
            Column definition = (Column)mTable.Columns[Index];
            bool? retCode = ShowColumnDefinition?.Invoke(Index, true);

            indexOldColumn = Index;
            oldColumnGlobal = newCol;

            if (retCode != null &&  (bool)retCode)
            {
                AfterInsertColumnDefition();
            }

        }

        /// <summary>
        /// Builds the grid side of a newly defined column. mTable.Columns[Index] is read as the new
        /// definition, while oldColumnGlobal is the column that now moves one place right. Nothing
        /// happens unless InsertColumn has stored both fields, and both are cleared at the end so
        /// the insert cannot run twice.
        /// </summary>
        public void AfterInsertColumnDefition()
        {
            if (indexOldColumn == -1 || oldColumnGlobal == null)
                return;

            int Index = indexOldColumn;

            TColumn newCol = oldColumnGlobal;

            // In the upper view, an auto filter is created for the new field type if none exists
            // yet.
            if (Global.app.activeView == Global.app.upperView)
            {
                Column definition = mTable.Columns[Index] as Column;
                if (Global.app.upperView.View.AutoFilter.Columns[definition.FieldType] == null)
                {
                    ClassType ViewItemType = Global.app.upperView.View.ItemsType;
                    int ColumnFieldType = definition.FieldType;
                    ColumnAutoFilter ValueCol = new ColumnAutoFilter(mFile, AutoFilterListItemGenericTag.GenericInformationTypes.All, ColumnFieldType, ViewItemType, ScreenType);
                    Global.app.upperView.View.AutoFilter.AddColumn(ColumnFieldType, ValueCol);
                }
            }
            TColumn col = new TColumn(this, (Column)mTable.Columns[Index], false);
            TColumns.Insert(Index, col);

            // In collaborative mode the column is inserted but its cells are not built here; the
            // collaboration manager is asked to update the other task fields and the method
            // returns.
            if(IsCollaborative)
            {
                AlveTra.Collaborative_Gantt_Chart.CollaborationManager.Instance.UpdateTaskOtherFields(false);
                return;
            }

            // aR is true only for the first task row. For that row the new column's Cells list is
            // first padded with cells for every row that comes before it in the old column's list,
            // so both lists keep the same row order.
            bool aR = true;
            foreach (TRow row in TRows.GetList())
            {
                TCell cell = new TCell(col, row, row.Tag);
                row.Cells.Insert(Index, cell);
                if (aR)
                {
                    foreach (TCell ss in newCol.Cells)
                    {
                        if (ss.PRow != cell.PRow)
                            col.Cells.Add(new TCell(col, ss.PRow, ss.Tag));
                        else
                            break;
                    }
                }
                col.Cells.Add(cell);
                aR = false;
            }

            // When there are no task rows, the same padding is done for the empty filler rows so
            // their cells line up with the rows.
            aR = TRows.Count == 0;
            // Each filler row gets a cell at the same index, and the column's cell list continues
            // with them.
            foreach (TRow row in TRowsEmpty.GetList())
            {
                TCell cell = new TCell(col, row);
                row.Cells.Insert(Index, cell);
                if (aR)
                {
                    foreach (TCell ss in newCol.Cells)
                    {
                        if (ss.PRow != cell.PRow)
                            col.Cells.Add(new TCell(col, ss.PRow, ss.Tag));
                        else
                            break;
                    }
                }
                col.Cells.Add(cell);
                aR = false;
            }

            // The standalone empty row gets its cell, and the horizontal scroll range grows by one
            // column.
            TRowEmpty.Cells.Insert(Index, new TCell(col, TRowEmpty));
            hScrollBar.Maximum++;
            Invalidate(true);
        
            if (Global.app.IsWindowSplit)
            {
                if (ScreenControlParent.IsLower)
                    Global.app.upperView.RefreshTable();
                else
                    Global.app.lowerView.RefreshTable();
            }
            SaveSelection(false);
            Global.app.activeView.RefreshScreen(true, true); // refresh both grid and timescale to recalculate task bars in case PlannedStart was added
            RestoreSelection(false);
            Global.app.changesWereMade = true;

            indexOldColumn = -1;
            oldColumnGlobal = null;
        }

        /// <summary>
        /// Returns 1000 when the column counts differ, the index of the first column whose field
        /// type differs from the table, or 0 when all of them match.
        /// </summary>
        public int CheckColumnsToBeCorrect()
        {
            if (TColumns.Count != mTable.Columns.Count)
                return  1000;
            else
            {
                for (int i = 0; i < TColumns.Count; i++)
                {
                    if (TColumns[i].FieldType != ((Column)mTable.Columns[i]).FieldType)
                        return i;
                }
            return 0;
            }
        }

        /// <summary>
        /// Counts the visible rows from 0 through _index and subtracts one. Example: rows visible,
        /// hidden, visible with _index 2 give 1. Returns -1 when none of those rows is visible.
        /// </summary>
        public int GetRowVisibleIndex(int _index)
        {
            int VisibleIndex = -1;
            for (int index = 0; index <= _index && index < TRows.Count; index++)
            {
                if (TRows[index].Visible)
                    VisibleIndex += 1;
            }
            return VisibleIndex;
        }

        /// <summary>
        /// Returns the first row position that has exactly vi visible rows before it. Example: rows
        /// visible, hidden, visible with vi 1 return 1, the hidden row. Returns -1 when the rows
        /// run out first.
        /// </summary>
        public int GetIndexForVisibleIndex(int vi)
        {
            int index = 0;
            int visIndex = 0;
            foreach (TRow tRow in TRows)
            {
                if (visIndex == vi)
                    return index;

                if (tRow.Visible)
                    visIndex++;

                index++;
            }

            return -1;
        }

        /// <summary>
        /// Counts the visible, non-external rows before the given index. Returns -1 when the row
        /// there is external or the index is past the end.
        /// </summary>
        public int GetVisibleIndexForIndex(int index)
        {
            int i = 0;
            int visIndex = 0;

            foreach (TRow tRow in TRows)
            {
                if (i == index)
                    return tRow.External ? -1 : visIndex;

                if (tRow.Visible && !tRow.External)
                    visIndex++;

                i++;
            }

            return -1;
        }

        /// <summary>
        /// Text form of the grid: the column texts joined with the current culture's list separator
        /// on one line, then each row's own text.
        /// </summary>
        public override string ToString()
        {
            StringBuilder i = new StringBuilder();
            if (TColumns.Count > 0)
            {
                i.Append(TColumns[0].ToString());
                for (int j = 1; j < TColumns.Count; j++)
                {
                    i.Append(CultureInfo.CurrentCulture.TextInfo.ListSeparator.ToString());
                    i.Append(TColumns[j].ToString());
                }
                i.Append(Environment.NewLine);
            }
            for (int j = 0; j < TRows.Count; j++)
            {
                i.Append(TRows[j].ToString());
            }
            return i.ToString();
        }

        /// <summary>
        /// Finds the task name column for task views or the resource name column for resource
        /// views. The result is also stored in IndexOfNameColumnValue, and -1 means no view or no
        /// such column.
        /// </summary>
        public int IndexOfNameColumn
        {
            get
            {
                if (mView == null)
                    return -1;

                int index = -1;
                foreach (TColumn col in TColumns)
                {
                    index++;
                    if ((mView.ItemsType == ClassType.Task && col.FieldType == Column.TASK_NAME)
                        || (mView.ItemsType == ClassType.Resource && col.FieldType == Column.RESOURCE_NAME))
                    {
                        IndexOfNameColumnValue = index;
                        return index;
                    }
                }

                IndexOfNameColumnValue = -1;
                return -1;
            }
        }

        public event ChangedEventHandler EditControlChanged;

        /// <summary>
        /// Any exception thrown by the link handler is caught and replaced by a warning message.
        /// </summary>
        private void FollowLink(string mLink)
        {
            try
            {
                OnFollowLink?.Invoke(mLink);
            }
            catch
            {
                ShowMessageBox?.Invoke(msgOpenLinkWarning, Global.ProductName);
            }
        }

        /// <summary>
        /// Moves right from mCell, skipping columns whose width is 0. With ChangeRow set, passing
        /// the last column wraps to the next row from NextRow, starting at the first non-zero-width
        /// column from index 1, so column 0 is never picked. Returns null when no cell qualifies.
        /// </summary>
        private TCell NextCell(TCell mCell, bool ChangeRow)
        {

            if (mCell == null)
                return null;

            TCell newSel = null;
            int indexCurrent = mCell.PRow.Cells.IndexOf(mCell);
            int indexCol = indexCurrent + 1;

            if (!ChangeRow)
            {
                indexCurrent = mCell.PRow.Cells.IndexOf(mCell);
                while (indexCol < TColumns.Count && TColumns[indexCol].Width == 0)
                    indexCol += 1;
                if (indexCol < TColumns.Count && indexCol != indexCurrent)
                    newSel = mCell.PRow.Cells[indexCol];
            }
            else
            {
                indexCurrent = mCell.PRow.Cells.IndexOf(mCell);
                while (indexCol < TColumns.Count && TColumns[indexCol].Width == 0)
                    indexCol += 1;
                if (indexCol < TColumns.Count && indexCol != indexCurrent)
                {
                    newSel = mCell.PRow.Cells[indexCol];
                }
                else
                {
                    mCell = NextRow(mCell);
                    if (mCell != null)
                    {
                        indexCol = 1;
                        while (indexCol < TColumns.Count && TColumns[indexCol].Width == 0)
                            indexCol += 1;
                        if (indexCol < TColumns.Count)
                            newSel = mCell.PRow.Cells[indexCol];
                    }
                }
            }

            return newSel;
        }

        /// <summary>
        /// Moves left within the row, skipping zero-width columns. The loop stops at index 1, so
        /// column 0 is never returned. Only the same-row case picks a cell; with ChangeRow set the
        /// result stays null.
        /// </summary>
        private TCell PreviousCell(TCell mCell, bool ChangeRow)
        {
            TCell newSel = null;

            if (mCell == null)
                return newSel;

            int indexCurrent = mCell.PRow.Cells.IndexOf(mCell);
            int indexCol = indexCurrent - 1;

            if (!ChangeRow)
            {
                indexCurrent = mCell.PRow.Cells.IndexOf(mCell);
                while (indexCol > 0 && TColumns[indexCol].Width == 0)
                    indexCol -= 1;
                if (indexCol > 0 && indexCol != indexCurrent)
                    newSel = mCell.PRow.Cells[indexCol];
            }

            return newSel;
        }

        /// <summary>
        /// Finds the cell in the same column on the next row. Hidden task rows are skipped. Past
        /// the last visible task row, or from the last task row, it goes to the first empty filler
        /// row. From a filler row it goes to the next filler row. After the last filler row it
        /// returns null.
        /// </summary>
        private TCell NextRow(TCell mCell)
        {
            TCell newSel = null;

            if (mCell == null)
                return newSel;

            int index = TRows.IndexOf(mCell.PRow) + 1;
            int indexCol = mCell.PRow.Cells.IndexOf(mCell);
            if (index > 0 && index < TRows.Count)
            {
                while (index < TRows.Count && !TRows[index].Visible)
                    index += 1;
                if (index < TRows.Count)
                {
                    newSel = TRows[index].Cells[indexCol];
                }
                else if ((TRowsEmpty.Count > 0))
                {
                    newSel = TRowsEmpty[0].Cells[indexCol];
                }
            }
            else
            {
                // When TRows is empty, index is 0 and equals the count, but the row count check
                // sends it to the filler-row lookup instead.
                if (index == TRows.Count && TRows.Count > 0)
                    index = 0;
                else
                    index = TRowsEmpty.IndexOf(mCell.PRow) + 1;
                if (index < TRowsEmpty.Count && index >= 0)
                {
                    newSel = TRowsEmpty[index].Cells[indexCol];
                }
            }

            return newSel;
        }

        /// <summary>
        /// Finds the cell in the same column on the row above, skipping hidden task rows. The first
        /// task row returns itself, as does a row with no visible row above it. From the first
        /// filler row it goes back to the last visible task row, and from later filler rows to the
        /// previous filler row.
        /// </summary>
        private TCell PreviousRow(TCell mCell)
        {
            TCell newSel = null;

            if (mCell == null)
                return newSel;

            int index = TRows.IndexOf(mCell.PRow) - 1;
            int indexCol = mCell.PRow.Cells.IndexOf(mCell);
            if (TRows.IndexOf(mCell.PRow) == 0)
                newSel = mCell;
            else if (index >= 0)
            {
                while (index >= 0 && !TRows[index].Visible)
                    index -= 1;
                if (index >= 0)
                {
                    newSel = TRows[index].Cells[indexCol];
                }
                else
                    newSel = mCell;
            }
            else
            {
                index = TRowsEmpty.IndexOf(mCell.PRow) - 1;
                if (index < 0)
                {
                    index = TRows.Count - 1;
                    while (index >= 0 && !TRows[index].Visible)
                        index -= 1;
                    if (index >= 0)
                        newSel = TRows[index].Cells[indexCol];
                    else
                        newSel = mCell;
                }
                else
                {
                    newSel = TRowsEmpty[index].Cells[indexCol];
                }
            }

            return newSel;
        }

        /// <summary>
        /// Scrolls horizontally to the cell's column and then vertically to its row.
        /// </summary>
        public void EnsureVisible(TCell mCell)
        {
            EnsureVisible(mCell.PColumn);
            EnsureVisible(mCell.PRow);
        }

        /// <summary>
        /// The scroll value is compared with the column index minus one. Scrolling left sets the
        /// value to it directly. Scrolling right raises the value one step at a time until the
        /// column's right edge fits within Width, stopping at that index.
        /// </summary>
        private void EnsureVisible(TColumn mColumn)
        {
            int i = TColumns.IndexOf(mColumn) - 1;
            if (i < hScrollBar.Value)
            {
                hScrollBar.Value = i;
            }
            else if (i > hScrollBar.Value)
            {
                int j = GetColumnStart(i + 1) + mColumn.Width;
                while (j > Width)
                {
                    if (hScrollBar.Value < i)
                        hScrollBar.Value += 1;
                    else
                        break;
                    j = GetColumnStart(i + 1) + mColumn.Width;
                }
            }
        }

        /// <summary>
        /// A positive addToVScroll just scrolls both scroll values down by that amount. Otherwise
        /// the row's position is found in task rows followed by filler rows, with a fallback that
        /// matches by Tag. The view is then scrolled until the row fits.
        /// </summary>
        public void EnsureVisible(TRow mRow, int addToVScroll = 0)
        {
            if (addToVScroll > 0)
            {
                vScrollBar.Value += addToVScroll;
                vScrollBar_Value += addToVScroll;
                ScreenControlParent.ScrollVTo(vScrollBar_Value);
            }
            else
            {
                int k;
                int index = vScrollBar_Value;
                int i = TRows.IndexOf(mRow);
                if (i < 0)
                {
                    i = TRowsEmpty.IndexOf(mRow);
                    if (i >= 0)
                        i += TRows.Count;
                }

                if (i == -1)
                {
                    i = 0;
                    foreach (TRow row in TRows)
                    {
                        if (row.Tag != null && row.Tag.Equals(mRow.Tag))
                        {
                            break;
                        }
                        i++;
                    }
                }
                // ScrollVTo takes a count of visible rows, so the position is converted. Example:
                // task rows visible, hidden, visible and i 2 give k 1. For filler row i 4 after
                // three task rows, two of them visible, k is -1 + 2 + (4 - 3) = 2.
                if (i < index) // if the index is less than the value of the srollbar, make the row with index equal to index
                {
                    vScrollBar_Value = i;

                    k = -1;
                    if (i < TRows.Count)
                    {
                        for (int j = 0; j <= i; j++)
                        {
                            if (TRows[j].Visible)
                                k += 1;
                        }
                    }
                    else
                    {
                        for (int j = 0; j < TRows.Count; j++)
                            if (TRows[j].Visible)
                                k += 1;

                        k += i - TRows.Count;
                    }

                    ScreenControlParent.ScrollVTo(k);
                }
                else if (i > index)
                {
                    // Scrolls down one row at a time until the row's bottom sits within Height
                    // less 16, or until the scroll value reaches the row. ScrollVTo is called only
                    // when the value changed.
                    int j = GetRowStart(i) + mRow.Height;
                    while (j > Height - 16)
                    {
                        if (vScrollBar_Value < i)
                            vScrollBar_Value += 1;
                        else
                            break;
                        j = GetRowStart(i) + mRow.Height;
                    }

                    if (index != vScrollBar_Value)
                    {
                        k = -1;
                        if (vScrollBar_Value < TRows.Count)
                        {
                            for (int n = 0; n <= vScrollBar_Value; n++)
                            {
                                if (TRows[n].Visible)
                                    k += 1;
                            }
                        }
                        else
                        {
                            for (int n = 0; n < TRows.Count; n++)
                                if (TRows[n].Visible)
                                    k += 1;

                            k += vScrollBar_Value - TRows.Count;
                        }

                        ScreenControlParent.ScrollVTo(k);
                    }
                }
            }
        }

        /// <summary>
        /// Paging variant that looks only at task rows. When scrolling down it advances while the
        /// row's bottom is still below 0, which brings the row to the top. The scroll call goes to
        /// the ScreenControl found two parents up.
        /// </summary>
        private void EnsureVisibleForPage(TRow mRow)
        {
            int k;
            int index = vScrollBar_Value;
            int i = TRows.IndexOf(mRow);
            if (i < index)
            {
                vScrollBar_Value = i;

                k = -1;
                for (int j = 0; j <= i; j++)
                {
                    if (TRows[j].Visible)
                        k += 1;
                }
                ((ScreenControl)(Parent.Parent)).ScrollVTo(k);
            }
            else if (i > index)
            {
                int j = GetRowStart(i) + mRow.Height;
                while (j > 0)
                {
                    if (vScrollBar_Value < i)
                        vScrollBar_Value += 1;
                    else
                        break;
                    j = GetRowStart(i) + mRow.Height;
                }

                if (index != vScrollBar_Value)
                {
                    k = -1;
                    for (int n = 0; n <= vScrollBar_Value; n++)
                    {
                        if (TRows[n].Visible)
                            k += 1;
                    }

                    ((ScreenControl)(Parent.Parent)).ScrollVTo(k);
                }
            }
        }

        private void menuColumnHide_Click(object sender, EventArgs e)
        {
            HideColumn();
        }
        private void SetHighlight(int _NewHighlite)
        {
            ScreenControl screenControlParent = ScreenControlParent;
            if (screenControlParent != null)
                screenControlParent.HightlightRow = _NewHighlite;
        }

        /// <summary>
        /// Changes Highlight only when the row under the highlight differs, then calls Update so
        /// the control repaints at once.
        /// </summary>
        public void HighlightEventHandler(object sender, HighlightEventArgs e)
        {
            int indxRow = GetRowAt(e.HighlightedRow);
            if (indxRow != Highlight)
                Highlight = indxRow;
            Update();
        }

        /// <summary>
        /// Opens the column definition dialog for the focused or first selected column, except in
        /// the Calendar view. df keeps the field type from before the dialog. If the same Column
        /// object now has another type, every task row's cell at that index is rebuilt. A new auto
        /// filter is always registered for the column's field type on the upper view.
        /// </summary>
        private void FormatColumn()
        {
            if (mView != null && mView.ScreenType == ScreenTypes.Calendar)
                return;

            int Index = -1;
            if (FocusedCell != null)
                Index = TColumns.IndexOf(FocusedCell.PColumn);
            else
            {
                int index = 0;
                foreach (TColumn col in TColumns.GetList())
                {
                    if (col.Selected)
                    {
                        Index = index;
                        break;
                    }
                    index++;
                }
            }
            if (Index < 0 || Index >= TColumns.Count)
            {
                return;
            }
            Column definition = (Column)mTable.Columns[Index];
            int df = definition.FieldType;
            bool? retCode = ShowColumnDefinition?.Invoke(Index, false);
            if (retCode != null &&  (bool)retCode)
            {
                TColumn newCol = TColumns[Index];
                // While the auto filter is on, the RightButton takes the new field type and is
                // then disposed.
                if (Global.app.mFile.AutoFilterActive)
                {
                    newCol.RightButton.FieldType = newCol.FieldType;
                    (FocusedCell != null ? FocusedCell.PColumn : newCol).RightButton.Dispose();
                }
                ColumnAutoFilter newAutoFilter = new ColumnAutoFilter(mFile, AutoFilterListItemGenericTag.GenericInformationTypes.All,
                    newCol.FieldType, mView.ItemsType, mView.ScreenType);
                Global.app.upperView.View.AutoFilter.AddColumn(newCol.FieldType, newAutoFilter);
                
                newCol.SetTitle();
                if (df != definition.FieldType)
                {
                    foreach (TRow row in TRows.GetList())
                    {
                        row.Cells[Index] = new TCell(newCol, row, row.Tag);
                    }
                }
                SaveSelection(false);
                Global.app.activeView.RefreshScreen(true, true); // refresh both grid and timescale to recalculate task bars in case PlannedStart was added
                RestoreSelection(false);

                Invalidate(true);

                FocusedCell = FocusedCell;
                Global.app.changesWereMade = true;
            }
        }

        private void menuColumnInsert_Click(object sender, EventArgs e)
        {
            InsertColumn();
        }
        private void menuColumnSort_Click(object sender, EventArgs e)
        {
            ((ScreenControl)(Parent.Parent)).Sort();
        }

        private void menuMoreTables_Click(object sender, EventArgs e)
        {
        }

        private void menuTablesTable_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Repaints only the strips of the old and new highlighted rows, each spanning the full
        /// client width. Indexes outside TRows are ignored.
        /// </summary>
        protected void Invalidate(int OldHighlightedRow, int NewHighlightedRow)
        {
            int x, y, width, height;

            if (OldHighlightedRow >= 0 && OldHighlightedRow < TRows.Count)
            {
                x = 0;
                y = GetRowStart(OldHighlightedRow);
                width = ClientRectangle.Width;
                height = TRows[OldHighlightedRow].Height;
                Invalidate(new Rectangle(x, y, width, height));
            }
            if (NewHighlightedRow >= 0 && NewHighlightedRow < TRows.Count)
            {
                x = 0;
                y = GetRowStart(NewHighlightedRow);
                width = ClientRectangle.Width;
                height = TRows[NewHighlightedRow].Height;
                Invalidate(new Rectangle(x, y, width, height));
            }
        }

        private void contextMenuTables_Popup(object sender, EventArgs e)
        {
        }

        private void SetLanguage(bool ByPass)
        {
        }

        /// <summary>
        /// Clears the selection collections, disposes the rows and the standalone empty row,
        /// disposes every cell in each column's list, and then disposes the columns.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (SelectedCells != null)
                SelectedCells.Clear();

            if (SelectedColumns != null)
                SelectedColumns.Clear();

            if (SelectedItems != null)
                SelectedItems.Clear();

            if (SelectedRows != null)
                SelectedRows.Clear();

            if (TRows != null)
                TRows.Dispose();

            if (TRowEmpty != null)
                TRowEmpty.Dispose();

            if (TColumns != null)
            {
                foreach (TColumn tColumn in TColumns)
                {
                    foreach (TCell tCell in tColumn.Cells)
                        tCell.Dispose();
                }
                TColumns.Dispose();
            }
        }

        /// <summary>
        /// Counts the task rows that are visible and not external.
        /// </summary>
        internal int GetVisibleRowsCount()
        {
            int v = 0;
            for (int i = 0; i < TRows.Count; i++)
            {
                TRow row1 = TRows[i];
                if (row1.Visible && !row1.External)
                {
                    v++;
                }
            }
            return v;
        }

        private void GridControl_Load(object sender, EventArgs e)
        {
            Focus();
            Invalidate(true);
        }


        /// <summary>
        /// Asks each cell of the visible rows to grow its row for large fonts, only when the parent
        /// screen allows rows to be resized.
        /// </summary>
        public void EnlargeTheRowsToFitLargeFonts()
        {
            if (ScreenControlParent.CanResizeRowsInGrid)
            {
                for (int i = 0; i < TRows.Count; i++)
                {
                    if (TRows[i].Visible)
                    {
                        for (int j = 0; j < TRows[i].Cells.Count; j++)
                            TRows[i].Cells[j].EnlargeTheRowToFitLargeFonts(false);
                    }
                }
                ScreenControlParent.Invalidate(true);
            }
        }

        /// <summary>
        /// Sets the focused task from the focused row and stops there for the lower view. In the
        /// upper view it rebuilds the selection lists that belong to the sheet type and then raises
        /// the parent's event with SelectedItems.
        /// </summary>
        private void RaiseSelectionChanged()
        {
            if (FocusedCell == null)
                return;

            if (FocusedCell.PRow == null)
                return;

            if (FocusedCell.PRow.Tag is Task)
                mFile.FocusedTask = (Task)FocusedCell.PRow.Tag;

            if (ScreenControlParent == Global.app.lowerView)
                return;

            if (ScreenControlParent.View != null)
            {
                switch (ScreenControlParent.View.ScreenType)
                {
                    // In a resource sheet, resource rows add their own resource and task rows add
                    // their assignment's resource, with UnassignedRes used when none is set. Items
                    // made by a group style are left out, and duplicates are skipped.
                    case ScreenTypes.ResourceSheet:
                        SelectedResources.Clear();
                        foreach (TCell cell in SelectedCells)
                        {
                            if (cell.PRow.Tag is Resource)
                                if (((Resource)cell.PRow.Tag).IsCreatedByAGroupStyle == false)
                                    if (SelectedResources.Contains(cell.Tag) == false)
                                        SelectedResources.Add(cell.Tag);
                            if (cell.PRow.Tag is Task)
                                if (((Task)cell.PRow.Tag).IsCreatedByAGroupStyle == false)
                                {
                                    Resource res = ((ResourceAssignment)cell.PRow.Tag2).Resource;
                                    if (res == null) res = Global.app.UnassignedRes;
                                    if (SelectedResources.Contains(res) == false) SelectedResources.Add(res);
                                }
                        }
                        ScreenControlParent.RaiseSelectionChanged(ScreenControlParent, SelectedItems.ToArrayList());
                        break;

                    // In a task usage sheet, task rows add their cell tag and resource rows add
                    // their parent row's tag, each only once.
                    case ScreenTypes.TaskUsageSheet:
                        SelectedTasks.Clear();
                        foreach (TCell cell in SelectedCells)
                        {
                            if (cell.PRow.Tag is Task)
                                if (((Task)cell.PRow.Tag).IsCreatedByAGroupStyle == false)
                                    if (SelectedTasks.Contains(cell.Tag) == false)
                                        SelectedTasks.Add(cell.Tag);
                            if (cell.PRow.Tag is Resource)
                                if (SelectedTasks.Contains(cell.PRow.Parent.Tag) == false)
                                    SelectedTasks.Add(cell.PRow.Parent.Tag);
                        }
                        ScreenControlParent.RaiseSelectionChanged(ScreenControlParent, SelectedItems.ToArrayList());
                        break;

                    default:
                        ScreenControlParent.RaiseSelectionChanged(ScreenControlParent, SelectedItems.ToArrayList());
                        break;
                }
            }
        }

        /// <summary>
        /// Sets the column header height to the timescale height, so the grid header stays the same
        /// height as the timescale, and repaints the parent screen.
        /// </summary>
        internal void RedrawWindowToAccommodateTimescaleChanges()
        {
            TColumns.Height = mView.Timescale.Height;
            ScreenControlParent.Invalidate(true);
        }
    }
}
