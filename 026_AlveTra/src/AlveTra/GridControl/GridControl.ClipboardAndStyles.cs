/*
 * Grid commands for inserting and pasting resources, cutting and pasting tasks and resources,
 * clipboard copy, paste, cut and delete, text styles, task linking, and cell pixel positions. Most
 * commands follow one order: change the view model (mView), rebuild the grid rows with
 * SetAllItems, set Global.app.changesWereMade, refresh the screen, and then move the focus back to
 * a saved row and column position. Clipboard commands take the selection as a BitMatrix from
 * GetSelectedCellsFromGrid and keep their data in mFile.clipboardData, so copy, cut and paste
 * share that project-level slot. In a collaborative session, paste, delete, cut and SetTextStyle
 * send their work to CollaborationManager with a view model of task order and columns, and return
 * before any local change. Local clipboard edits are wrapped in SaveSelection and RestoreSelection
 * so the selection survives the refresh.
 */
using System;
using System.Collections.Generic;
using ValdeTra;
using ValdeTra.Mpp;
using static ValdeTra.Mpp.UndoRedo;
using ValdeTra.Support;
using ValdeTra.Support.Collections;
using ValdeTra.support.CopyPasteCutDelete;
using AlveTra.Screens;
using CollaborationService.Shared.Models;
using static ValdeTra.src.support.Tracking.Tracking;
using AlveTra.Collaborative_Gantt_Chart;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using Task = ValdeTra.Mpp.Task;
using ValdeTra.support.SharedMPPFieldTypes;
using AlveTra.PseudoDrawing;

namespace AlveTra.GridControl
{
	public partial class GridControl : Screens.UserControl
    {
        public void InsertResource()
        {
            // Both branches read FocusedCell, so nothing happens without a focused cell.
            if (FocusedCell == null)
                return;

            Track_InsertResource(InsertNewItemSources.CONTEXT_MENU);

            // With whole rows selected, as many resources are inserted as there are distinct
            // selected rows, starting at the lowest one. Otherwise one resource is inserted at the
            // focused row.
            if (SelectedRows != null && SelectedRows.Count > 0)
            {
                int firstIdx;
                List<Resource> ts;
                int colIdx = TColumns.IndexOf(FocusedCell.PColumn);
                ArrayList selectedIndexes = new ArrayList();
                // Several grid rows can map to one model index, so duplicates are dropped. For
                // example, rows at indexes 5, 3 and 5 give {5, 3}, sorted to [3, 5], and two
                // resources are inserted at index 3.
                foreach (TRow r in SelectedRows)
                {
                    int i = GetIndex(r);
                    if (!selectedIndexes.Contains(i))
                        selectedIndexes.Add(i);
                }
                
                if (selectedIndexes.Count == 0)
                    return;

                selectedIndexes.Sort();

                firstIdx = (int)selectedIndexes[0];

                // Each new resource then gets its own Name written into the FIELD_ID field.
                ts = mView.InsertResources(firstIdx, selectedIndexes.Count);
                foreach (Resource ts_task in ts)
                {
                    ts_task.SetField((int)Task.Field.FIELD_ID, ts_task.Name, null);
                }

                Global.app.changesWereMade = true;

                // SetAllItems rebuilds TRows from the view, so the focus target is looked up only
                // after this call.
                SetAllItems();
                SelectedCells.Clear();

                ScreenControlParent.RefreshScreen(true);

                TCell move2Cell;
                // firstIdx is a model index and is converted to a grid row with
                // GetIndexForVisibleIndex. A negative index, which GetIndex can return for a row
                // without an item, sends the focus to the last grid row.
                move2Cell = firstIdx < 0 ? TRows[TRows.Count - 1].Cells[colIdx] : TRows[GetIndexForVisibleIndex(firstIdx)].Cells[colIdx];
                FocusedCell = null;
                SelectCell(move2Cell, true);
            }
            else
            {
                TCell oldCell = FocusedCell;
                int top = 0;
                int col = TColumns.IndexOf(FocusedCell.PColumn);
                // The grid position is taken before the insert. The focus returns to the same row
                // and column position, or to the last row when the focused row was not in TRows.
                int row = TRows.IndexOf(FocusedCell.PRow);

                top = GetIndex(FocusedCell.PRow);

                Resource _t = null;
                _t = mView.InsertResource(top);

                SetAllItems();

                // The name is part of the insert's one undo step, as ViewData.InsertResources names its resources.
                mFile.undoManager.Pause();
                _t.SetField((int)Task.Field.FIELD_ID, "<New Resource>", null);
                mFile.undoManager.Resume();

                Global.app.changesWereMade = true;

                SelectedCells.Clear();

                ScreenControlParent.RefreshScreen(true);

                TCell move2Cell;
                move2Cell = row < 0 ? TRows[TRows.Count - 1].Cells[col] : TRows[row].Cells[col];
                FocusedCell = null;
                // The old cell is unselected explicitly because SelectedCells.Clear alone does not
                // reach the TCell object kept in oldCell.
                oldCell.Selected = false;
                SelectCell(move2Cell, true);
            }
        }

        internal void InsertNewItem()
        {
        }

        public void CopyUsingCopyPasteManager()
        {
            try
            {
                // The copy is kept in the project's clipboardData rather than the system
                // clipboard, which PasteUsingCopyPasteManager reads later. The false flag is what
                // distinguishes this copy from the copy made by a collaborative cut.
                mFile.clipboardData = CopyPasteManager.ClipboardDataForSelection(mView, GetSelectedCellsFromGrid(), false);
            }
            catch (SelectionException e)
            {
                TreatSelectionException?.Invoke(e, false);
            }
        }

        public CollaborationViewModel GetCollaborationViewModel(BitMatrix bitMatrix = null)
        {
            // Without a matrix the current grid selection is used.
            if (bitMatrix == null)
                bitMatrix = GetSelectedCellsFromGrid();
            var clmns = mView.Table.Columns;
            // Column field types are listed in table order, so an index in the selection matrix
            // can be paired with its field type.
            var clmnsFieldType = clmns.Select(c => ((Column)c).FieldType).ToArray();

            HashSet<int> collapsedTasksIds = new HashSet<int>();
            List<int> uniqOrderIds = new List<int>();
            // Every task's UniqueID in view order, plus the set of collapsed tasks, is sent with
            // the selection bit matrix, so the selection is described together with the row order
            // and collapse state the user saw.
            foreach (Task t in mView.AllTasks)
            {
                uniqOrderIds.Add(t.UniqueID);
                if (t.Collapsed)
                    collapsedTasksIds.Add(t.UniqueID);
            }
            CollaborationViewModel collaborationViewModel = new CollaborationViewModel()
            {
                Selection = bitMatrix.GetSharedBitMatrix(),
                TaskUniqueIdList = uniqOrderIds,
                CollapsedTasksUniqueIds = collapsedTasksIds,
                ColumnsFieldType = clmnsFieldType
            };

            return collaborationViewModel;
        }

        public Dictionary<string, Dictionary<int, object>> GetCollaborativeSharedObjectDictionaryForPaste(BitMatrix bitMatrix, ValdeTra.support.CopyPasteCutDelete.ClipboardData clipboard)
        {
            Dictionary<string, Dictionary<int, object>> sharedDataDictionary = null;
            // A dictionary is built only for a plain-text clipboard with no JSON format. In every
            // other case null is returned and the collaboration manager gets no pre-parsed values.
            if (clipboard.UnicodeText != null && clipboard.ClipboardFormatJson == null)
            {
                string clipboardData = clipboard.UnicodeText;
                // Rows are split on Environment.NewLine and columns on tabs, as in spreadsheet
                // text.
                string[] rowData = clipboardData.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

                var columns = mView.Table.Columns;
		        // Pasted text is anchored at the topmost selected row and at the leftmost selected
		        // column within that row.
		        var topRow = bitMatrix.GetSelectedCells().Select(cell => cell.row).Min();
		        var leftMostCol = bitMatrix.GetSelectedCells().Where(cell => cell.row == topRow).Select(cell => cell.col).Min();

                int firstCellX = leftMostCol;
                sharedDataDictionary = new Dictionary<string, Dictionary<int, object>>();
                for (int i = 0; i < rowData.Length; i++)
                {
                    var curRow = rowData[i];

                    // A trailing newline gives an empty last entry, which is skipped. For example,
                    // "A\tB" + NewLine + "C" + NewLine with the anchor in column 2 gives A in
                    // column 2, B in column 3, and C in column 2.
                    if (i == rowData.Length - 1 && curRow == "")
                        break;

                    var curColData = curRow.Split('\t');
                    int firstCol = firstCellX;
                    for (int j = 0; j < curColData.Length; j++)
                    {
                        // Empty values, and values that would land past the last table column, are
                        // skipped.
                        if (curColData[j] != "" && j + firstCol < columns.Count)
                        {
                            var newVal = curColData[j];
                            try
                            {
                                // Predecessor text is normalized before it is parsed. If
                                // correction throws, the raw text is used.
                                if (((Column)columns[firstCol + j]).FieldType == (int)Task.Field.FIELD_PREDECESSORS)
                                {
                                    newVal = FieldValuesCorrector.GetCorrectPredecessorValue(newVal);
                                }
                            }
                            catch (Exception e)
                            {
                            }

                            var fieldType = ((Column)columns[firstCol + j]).FieldType;
                            // Each value is parsed as a task field of the target column's type and
                            // converted to a shared object.
                            var mppField = MPPField.CreateField(mFile, ClassType.TASK, fieldType, newVal, true);
                            object obj = SharedMPPFieldUtils.GetSharedObject(mppField);
                            // Keys are the pasted text and then the field type. The same text
                            // pasted into the same field type on several rows is stored once, and
                            // the first occurrence wins.
                            if (!sharedDataDictionary.ContainsKey(newVal))
                            {
                                sharedDataDictionary[newVal] = new Dictionary<int, object>();
                            }
                            if (!sharedDataDictionary[newVal].ContainsKey(fieldType))
                            {
                                sharedDataDictionary[newVal][fieldType] = obj;
                            }
                        }
                    }
                }
            }
            return sharedDataDictionary;
        }

        /// <summary>
        /// Pastes what the project's clipboard holds at the top-left selected cell; in a shared
        /// session the paste goes to the collaboration manager only, as a delete does.
        /// </summary>
        public void PasteUsingCopyPasteManager()
        {
            var clipboard = mFile.clipboardData;
            // With nothing copied or cut yet, paste does nothing.
            if (clipboard == null)
                return;
            try
            {
                var selectedCells = GetSelectedCellsFromGrid();
                if (IsCollaborative)
                {
                    // Only the collaboration manager acts here. The grid is not refreshed and
                    // changesWereMade is not set locally.
                    CollaborationManager.Instance.Paste(clipboard, GetCollaborationViewModel(selectedCells), GetCollaborativeSharedObjectDictionaryForPaste(selectedCells, clipboard));
                    return;
                }
                // The selection is saved before the paste changes the rows, so RestoreSelection
                // can reapply it after the refresh.
                SaveSelection();
                CopyPasteManager.Paste(clipboard, mView, selectedCells);
                Global.app.changesWereMade = true;
                ScreenControlParent.RefreshScreen(true);
                RestoreSelection();
            }
            catch (SelectionException e)
            {
                TreatSelectionException?.Invoke(e, true);
            }
        }

	    public void DeleteUsingDeleteManager(BitMatrix selectedCells = null)
        {
            // A column-only selection hides columns instead of deleting data, but only when no
            // fixed column is selected, more than one non-fixed column exists, and not all of them
            // are selected. For example, with 5 non-fixed columns and 2 selected, those columns
            // are hidden. With all 5 selected, the data is deleted.
            bool hasFixedColSelected = SelectedColumns.Any(c => c.Fixed);
            var visibleColsCount = TColumns.Where(col => !col.Fixed).Count();

            if (!hasFixedColSelected && SelectedColumns.Count > 0 && visibleColsCount > 1 && !AllNonFixedColumnsSelected)
            {
                HideColumn();
            }
            else
            {
                // A focused subproject task is removed with DeleteSubTask whatever cells are
                // selected, and the method returns without running DeleteManager.
                if (FocusedCell != null && FocusedCell.PRow.Tag != null && FocusedCell.PRow.Tag is Task)
                {
                    Task t = (Task)FocusedCell.PRow.Tag;
                    if (t.IsSubprojectTask)
                    {
                        mView.DeleteSubTask(t);
                        Global.app.changesWereMade = true;
                        ScreenControlParent.RefreshScreen(true);
                        return;
                    }
                }
                try
                {
                    if (selectedCells == null)
                        selectedCells = GetSelectedCellsFromGrid();
                    // The delete is sent to the collaboration manager with the view model, and
                    // nothing is deleted locally.
                    if (IsCollaborative)
                    {
                        AlveTra.Collaborative_Gantt_Chart.CollaborationManager.Instance.Delete(GetCollaborationViewModel(selectedCells));
                        return;
                    }
                    SaveSelection();
                    DeleteManager.DeteleForSelection(mView, selectedCells);
                    Global.app.changesWereMade = true;
                    ScreenControlParent.RefreshScreen(true);
                    RestoreSelection();
                }
                catch (SelectionException e)
                {
                    // A selection the delete manager rejects only triggers a refresh, unlike copy,
                    // paste and cut, which pass it to TreatSelectionException.
                    ScreenControlParent.RefreshScreen(true);
                }                
            }
        }

        /// <summary>
        /// Copies the selection with the selected summaries' subtasks, then deletes it; in a shared
        /// session the delete goes to the collaboration manager only.
        /// </summary>
        public void CutUsingCutManager()
        {
            try
            {
                var selectedCells = GetSelectedCellsFromGrid();
                if (IsCollaborative)
                {
                    // In a shared session the clipboard is still filled locally, with the true
                    // flag, before the delete is sent, so a later paste has the cut data.
                    mFile.clipboardData = CopyPasteManager.ClipboardDataForSelection(mView, selectedCells, true);
                    CollaborationManager.Instance.Delete(GetCollaborationViewModel(selectedCells));
                    return;
                }
                SaveSelection();
                // The local cut both deletes the selection and returns the data that becomes the
                // project's clipboard.
                mFile.clipboardData = CutManager.CutSelection(mView, selectedCells);
                Global.app.changesWereMade = true;
                ScreenControlParent.RefreshScreen(true);
                RestoreSelection();
            }
            catch (SelectionException e)
            {
                TreatSelectionException?.Invoke(e, false);
            }
        }

        public void CutTask()
        {
            // A row with no item can be cut only as part of a multi-item selection.
            if (FocusedCell == null || (FocusedCell.PRow.Tag == null && !(SelectedItems.Count > 1)))
                return;

            // The command acts only on whole rows: either no columns are selected or every column
            // is.
            if (SelectedColumns.Count != 0 && SelectedColumns.Count != TColumns.Count)
                return;

            TCell oldCell = FocusedCell;
            int col = TColumns.IndexOf(FocusedCell.PColumn);
            // The position is saved before the cut. Afterwards the focus goes to the same row
            // index if it still exists, or to the first empty row. For example, cutting row 9 of
            // 10 leaves 9 rows, so the focus moves to TRowsEmpty[0].
            int row = TRows.IndexOf(FocusedCell.PRow);

            if(SelectedItems.Count > 1)
            {
                mView.CutTasks(SelectedItems.ToArrayList());
            }
            else
            {
                int index1 = GetIndex(FocusedCell.PRow);
                if (index1 == -1)
                    return;

                mView.CutTask(index1);
            }

            SetAllItems();

            Global.app.changesWereMade = true;

            SelectedCells.Clear();

            ScreenControlParent.RefreshScreen(true);

            TCell move2Cell;
            move2Cell = row < TRows.Count && row != -1 ? TRows[row].Cells[col] : TRowsEmpty[0].Cells[col];
            FocusedCell = null;
            oldCell.Selected = false;
            SelectCell(move2Cell, true);
        }
        
        public void CutResource()
        {
            // Same guards and focus handling as CutTask, applied to resources through CutResources
            // and CutResource.
            if (FocusedCell == null || (FocusedCell.PRow.Tag == null && !(SelectedItems.Count > 1)))
                return;

            if (SelectedColumns.Count != 0 && SelectedColumns.Count != TColumns.Count)
                return;

            TCell oldCell = FocusedCell;
            int col = TColumns.IndexOf(FocusedCell.PColumn);
            int row = TRows.IndexOf(FocusedCell.PRow);

            if (SelectedItems.Count > 1)
            {
                mView.CutResources(SelectedItems.ToArrayList());
            }
            else
            {
                int index1 = GetIndex(FocusedCell.PRow);
                if (index1 == -1)
                    return;

                mView.CutResource(index1);
            }

            SetAllItems();

            Global.app.changesWereMade = true;

            SelectedCells.Clear();

            ScreenControlParent.RefreshScreen(true);

            TCell move2Cell;
            move2Cell = row < TRows.Count && row != -1 ? TRows[row].Cells[col] : TRowsEmpty[0].Cells[col];
            FocusedCell = null;
            oldCell.Selected = false;
            SelectCell(move2Cell, true);
        }

        internal bool CutToClipboard()
        {
            return false;
        }

        public void PasteTask()
        {
            // HasPasteTasks must report that task data is held before anything is done.
            if (FocusedCell == null || !mFile.HasPasteTasks())
                return;

            TCell oldCell = FocusedCell;
            int top = 0;
            int col = TColumns.IndexOf(FocusedCell.PColumn);
            int row = TRows.IndexOf(FocusedCell.PRow);

            top = GetIndex(FocusedCell.PRow);
            if (top == -1)
                return;

            // At model index 0, with the project summary task shown and the focused row holding
            // that task (or no project task existing), the localized kInsert_Above_Error message
            // is shown instead of pasting.
            if (top == 0 && mFile.ProjectHeader.ShowProjectSummaryTask && FocusedCell.PRow.Tag != null && (FocusedCell.PRow.Tag == mFile.ProjectTask || mFile.ProjectTask == null))
            {
                ShowMessageBox?.Invoke(mFile.Lang.ValueForKeyNewLine("kInsert_Above_Error"), Global.ProductName);
            }
            else
            {
                mView.PasteTask(top);

                SetAllItems();

                Global.app.changesWereMade = true;

                SelectedCells.Clear();

                ScreenControlParent.RefreshScreen(true);

                TCell move2Cell;
                // After the paste the focus returns to the saved row position, or to the last row
                // when the focused row was not in TRows.
                move2Cell = row < 0 ? TRows[TRows.Count - 1].Cells[col] : TRows[row].Cells[col];
                FocusedCell = null;
                oldCell.Selected = false;
                SelectCell(move2Cell, true);
            }
        }

        public void PasteResource()
        {
            // Mirrors PasteTask for resources, without the project summary check.
            if (FocusedCell == null || !mFile.HasPasteResources())
                return;

            TCell oldCell = FocusedCell;
            int top = 0;
            int col = TColumns.IndexOf(FocusedCell.PColumn);
            int row = TRows.IndexOf(FocusedCell.PRow);

            top = GetIndex(FocusedCell.PRow);
            if (top == -1)
                return;

            mView.PasteResource(top);

            SetAllItems();

            Global.app.changesWereMade = true;

            SelectedCells.Clear();

            ScreenControlParent.RefreshScreen(true);

            TCell move2Cell;
            move2Cell = row < 0 ? TRows[TRows.Count - 1].Cells[col] : TRows[row].Cells[col];
            FocusedCell = null;
            oldCell.Selected = false;
            SelectCell(move2Cell, true);
        }

        internal bool PasteFromClipboard()
        {
            return true;
        }

        internal bool ClearContent()
        {
            return true;
        }

        private void ClearPercentComplete(Task myTask)
        {
        }

        public TextStyleEx GetTextStyle()
        {
            TextStyleEx style = null;
            // If more than one full row is selected, get the style of the tasks of these rows
            if (SelectedRows.Count > 1)
            {
                // The query is lazy, so FirstOrDefault, Count and Skip each call GetItemTextStyle
                // again. When no row gives a style, null is returned and the comparison is
                // skipped.
                IEnumerable<TextStyleEx> ret = SelectedRows.Cast<TRow>().Where(t => t != null && t.Tag != null)
                    .Select(r => mView.GetItemTextStyle(r.Tag))
                    .Where(ts => ts != null);
                style = ret.FirstOrDefault();
                if (ret.Count() > 1)
                {
                    // The first style is marked unset when any other style differs in Bold or
                    // Italic. For example, bold, bold and plain rows mark it unset.
                    style.isStyleUnset = ret.Skip(1).Any(s => s.Bold != style.Bold || s.Italic != style.Italic);
                }
                return style;
            }
            if (SelectedRows.Count == 1)
            {
                TRow r = (TRow)SelectedRows[0];
                style = mView.GetItemTextStyle(r.Tag);
                return style;
            }
            // If no full rows are selected, then get the style of the cells
            else if (SelectedCells.Count > 1)
            {
                IEnumerable<TextStyleEx> ret = SelectedCells.Cast<TCell>().Where(t => t != null && t.Tag != null)
                    .Select(c => mView.GetItemTextStyle(c.Tag, c.PColumn.FieldType))
                    .Where(ts => ts != null);
                style = ret.FirstOrDefault();

                if (ret.Count() > 1)
                {
                    style.isStyleUnset = ret.Skip(1).Any(s => s.Bold != style.Bold || s.Italic != style.Italic);
                }
                return style;
            }
            else if (SelectedCells.Count == 1)
            {
                // A single selected cell is read through TopLeftCell rather than by enumerating
                // SelectedCells.
                TCell c = SelectedCells.TopLeftCell;
                int colid = c.PColumn.FieldType;
                style = mView.GetItemTextStyle(c.Tag, colid);
                return style;
            }
            return style;
        }

        public void ClearFormatting()
        {
            // One Style undo action is registered before any item changes, rather than one per row
            // or cell.
            this.mFile.undoManager.RegisterAction(ActionType.Style, null, (ClassType)(-1));
            // If one or more full rows selected, clear formatting for all tasks of these rows
            if (SelectedRows.Count > 0)
            {
                foreach (TRow r in SelectedRows)
                {
                    mView.ClearFormatting(r.Tag);
                }
            }
            else
            {             
                // If no full rows are selected, then clear formatting for cell
                if (!SelectedCells.IsEmpty)
                {
                    foreach (TCell c in SelectedCells)
                    {
                        int colid = c.PColumn.FieldType;
                        mView.ClearFormatting(c.Tag, colid);
                    }
                }
            }
            ScreenControlParent.RefreshScreen(false);
            // Row heights are recalculated after the refresh. Among the style methods, only
            // ClearFormatting does this.
            AutoresizeRows();
        }

        public void UpdateTextStyle(TextStyleFields _field, object value)
        {
            // As in ClearFormatting, the undo action is registered once, and selected rows take
            // priority over selected cells.
            this.mFile.undoManager.RegisterAction(ActionType.Style, null, (ClassType)(-1));
            // If one or more full rows selected, set style for all tasks of these rows
            if (SelectedRows.Count > 0)
            {
                foreach (TRow r in SelectedRows)
                {
                    mView.UpdateItemTextStyle(r.Tag, _field, value);
                }
            }
            else
            {

                // If no full rows are selected, then set style for cell
                if (!SelectedCells.IsEmpty)
                {
                    foreach (TCell c in SelectedCells)
                    {
                        int colid = c.PColumn.FieldType;
                        mView.UpdateItemTextStyle(c.Tag, _field, value, colid);
                    }
                }
            }

            ScreenControlParent.RefreshScreen(false);
        }

        public void SetTextStyle(TextStyleEx style)
        {
            // The undo action is registered even in a shared session, where the change itself goes
            // to the collaboration manager.
            this.mFile.undoManager.RegisterAction(ActionType.Style, null, (ClassType)(-1));
            if(IsCollaborative)
            {
                List<UniqueIdAndFieldType> tasks = new List<UniqueIdAndFieldType>();
                // If one or more full rows selected, set style for all tasks of these rows
                if (SelectedRows.Count > 0)
                {
                    foreach (TRow r in SelectedRows)
                    {
                        var task = ((Task)r.Tag);
                        if (task == null)
                            continue;
                        // Full rows are sent with the field value 65535, where the cell branch
                        // sends each cell's column field type. Rows or cells with no task are
                        // skipped.
                        tasks.Add(new UniqueIdAndFieldType(task.UniqueID, 65535));
                    }
                }
                else
                {
                    // If no full rows are selected, then set style for cell
                    if (!SelectedCells.IsEmpty)
                    {
                        foreach (TCell c in SelectedCells)
                        {
                            int colid = c.PColumn.FieldType;
                            var task = ((Task)c.Tag);
                            if (task == null)
                                continue;
                            tasks.Add(new UniqueIdAndFieldType(task.UniqueID, colid));
                        }
                    }
                }
                // The collaboration manager is called only when at least one task was collected.
                if(tasks.Any())
                {
                    CollaborationManager.Instance.SetTextStyle(style, tasks);
                }
            }
            else
            {
                // If one or more full rows selected, set style for all tasks of these rows
                if (SelectedRows.Count > 0)
                {
                    // someStyle is a working copy of the requested style, passed through SetStyle
                    // with the unset flag. When the flag is clear, the same style object is
                    // applied to every item.
                    TextStyleEx someStyle = new TextStyleEx(style);
                    someStyle.SetStyle(style.isStyleUnset);
                    foreach (TRow r in SelectedRows)
                    {
                        // For a mixed selection, each item gets a fresh copy that keeps its own
                        // Bold and Italic. For example, bold row A and italic row B keep those
                        // while the rest of the style is applied to both.
                        if (someStyle.isStyleUnset)
                        {
                            style = new TextStyleEx(someStyle);
                            TextStyleEx _style = mView.GetItemTextStyle(r.Tag);
                            style.Bold = _style.Bold;
                            style.Italic = _style.Italic;
                        }

                        mView.SetItemTextStyle(r.Tag, style);
                    }
                }
                else
                {
                    // If no full rows are selected, then set style for cell
                    if (!SelectedCells.IsEmpty)
                    {
                        TextStyleEx someStyle = new TextStyleEx(style);
                        someStyle.SetStyle(style.isStyleUnset);
                        foreach (TCell c in SelectedCells)
                        {
                            if (someStyle.isStyleUnset)
                            {
                                style = new TextStyleEx(someStyle);
                                TextStyleEx _style = mView.GetItemTextStyle(c.Tag, c.PColumn.FieldType);
                                style.Bold = _style.Bold;
                                style.Italic = _style.Italic;
                            }

                            mView.SetItemTextStyle(c.Tag, style, c.PColumn.FieldType);
                        }
                    }
                }
                ScreenControlParent.RefreshScreen(false);
            }
        }

        public Task GetActiveTask()
        {
            Task activeTask = null;
            if (FocusedCell != null)
            {
                // The focused row's item wins. Without a focused cell, the first selected row is
                // used, and otherwise null is returned.
                activeTask = (Task)FocusedCell.PRow.Tag;
            }
            else
            {
                if (SelectedRows.Count > 0)
                {
                    activeTask = (Task)((TRow)SelectedRows[0]).Tag;
                }
            }
            return activeTask;
        }

        /// <summary>
        /// Returns the selected tasks
        /// </summary>
        /// <param name="excludeSummaries">Whether to exclude summary tasks</param>
        public List<Task> GetSelectedTasks(bool excludeSummaries=true)
        {
            List<Task> selectedTasks = new List<Task>();
            // Tasks come back in the order GetSelectedRows gives. Rows holding anything other than
            // a Task are skipped.
            ArrayList selected = GetSelectedRows();
            foreach (TRow row in selected)
            {
                if (row.Tag is Task)
                {
                    Task t = (Task)row.Tag;
                    if (excludeSummaries && t.Summary.Bool)
                    {
                        continue;
                    }
                    selectedTasks.Add(t);
                }
            }
            return selectedTasks;
        }

        public void LinkTasks()
        {
            // Summary tasks are included, so they can be linked too.
            List<Task> selectedTasks = GetSelectedTasks(false);
            bool exceptionThrown = false;
            string exceptionString = "";

            if (selectedTasks.Count == 0)
            {
                return;
            }

            if (selectedTasks.Count == 1)
            {
		        // A single selected task cannot be chained, so a localized alert is shown instead.
		        var str = string.Format(mFile.Lang.ValueForKey("kLink_OneTaskAlert"),
			        mFile.Lang.ValueForKey("kLink"), mFile.Lang.ValueForKey("kLink"), mFile.Lang.ValueForKey("kTask"));
		        ShowMessageBox?.Invoke(str, mFile.Lang.ValueForKey("kFRMPlanningWizard"));
            }
            else
            {
                // Tasks are chained in selection order, each consecutive pair making the first
                // task a predecessor of the second. For example, [T3, T7, T9] gives T7 the
                // predecessor 3 and T9 the predecessor 7, using visible IDs.
                for (int i = 0; i < selectedTasks.Count - 1; i++)
                {
                    Task firstTask = selectedTasks[i];
                    Task secondTask = selectedTasks[i + 1];
                    // A pair is skipped when either task is null, a null task, or has a UniqueID
                    // of 0 or less, or when both are the same task.
                    if (firstTask != null && secondTask != null && secondTask != firstTask && !firstTask.IsNull && !secondTask.IsNull && firstTask.UniqueID > 0 && secondTask.UniqueID > 0)
                    {
                        try
                        {
                            string newPreds;
                            string currentPreds = secondTask.Predecessors.ToString();
                            if (!string.IsNullOrEmpty(currentPreds))
                            {
                                string[] predecessors = currentPreds.Split(',');
                                // A predecessor counts as present only if a comma-separated entry
                                // equals the bare visible ID, and only then is appending skipped.
                                if (!predecessors.Contains(firstTask.VisibleID.ToString()))
                                {
                                    newPreds = currentPreds + "," + firstTask.VisibleID;
                                    secondTask.SetField((int)Task.Field.FIELD_PREDECESSORS, newPreds, true);
                                }
                            }
                            else
                            {
                                newPreds = firstTask.VisibleID.ToString();
                                secondTask.SetField((int)Task.Field.FIELD_PREDECESSORS, newPreds, true);
                            }
                            Global.app.changesWereMade = true;

                            // The screen is refreshed after each linked pair, so later pairs are
                            // handled after the earlier changes are shown.
                            SaveSelection();
                            ScreenControlParent.RefreshScreen(false);
                            RestoreSelection();
                        }
                        catch (MPPPredecessorsException e)
                        {
                            // Only the first predecessor error's message is kept. One message box
                            // is shown after every pair has been tried.
                            if (!exceptionThrown)
                            {
                                exceptionString = e.GetPredecessorExceptionMessage(mFile.Lang);
                            }
                            exceptionThrown = true;
                        }
                    }
                }
                if (exceptionThrown)
                {
                    ShowMessageBox?.Invoke(exceptionString, Global.ProductName);
                }
            }
        }

	    public void UnlinkTasks()
        {
            List<Task> tasks = GetSelectedTasks(false);
            bool exceptionThrown = false;
            string exceptionString = "";

            if (tasks.Count == 0)
            {
                return;
            }

            // With one task selected, all of its predecessors are cleared.
            if (tasks.Count == 1)
            {
                Task t = tasks[0];
                if (!t.IsNull)
                    t.SetField((int)Task.Field.FIELD_PREDECESSORS, "", true);
                Global.app.changesWereMade = true;
            }
            else
            {
                foreach (Task t in tasks)
                {
                    try
                    {
                        string currentPreds = t.Predecessors.ToString();
                        MPPRelationList predList = new MPPRelationList(t.ParentFile, currentPreds);
                        // With several tasks, only links between selected tasks are removed, and
                        // links to unselected tasks stay. For example, selecting T2 and T5 where
                        // T5 has predecessors 2 and 4 leaves only 4.
                        int removedRelations = predList.RemoveIf(rel => rel.RelTask != null && tasks.Contains(rel.RelTask));
                        if (removedRelations > 0)
                        {
                            string newPreds = predList.ToString();
                            // The field is written only when the rebuilt predecessor text differs
                            // from the current text.
                            if (newPreds != currentPreds)
                            {
                                t.SetField((int)Task.Field.FIELD_PREDECESSORS, newPreds, true);

                                Global.app.changesWereMade = true;
                            }
                        }
                    }
                    catch (MPPPredecessorsException e)
                    {
                        if (!exceptionThrown)
                        {
                            exceptionString = e.GetPredecessorExceptionMessage(mFile.Lang);
                        }
                        exceptionThrown = true;
                    }
                }
            }

            if(exceptionThrown)
            {
                ShowMessageBox?.Invoke(exceptionString, Global.ProductName);
            }

            // The refresh runs whether or not any predecessor changed.
            SaveSelection();

            ScreenControlParent.RefreshScreen(false);
            RestoreSelection();
        }

        public ArrayList GetSortedRows()
        {
            ArrayList sortedRows = new ArrayList();
            ArrayList selectedRows = GetSelectedRows();
            return sortedRows;
        }

        public ArrayList GetSortedItems()
        {
            ArrayList sortedRows = new ArrayList();
            ArrayList selectedRows = GetSelectedRows();
            return sortedRows;
        }

        public ArrayList GetSortedParents()
        {
            ArrayList sortedRows = new ArrayList();
            ArrayList selectedRows = GetSelectedRows();
            return sortedRows;
        }

        public void IndentTasks()
        {
        }

        public void OutdentTasks()
        {
        }

        private Point GetCellStart(int x, int y)
        {
            // Either coordinate stays -1 when the lookup methods find no column or row there.
            Point p = new Point(-1, -1);
            p.X = GetColumnStartAt(x);
            p.Y = GetRowStartAt(y);
            return p;
        }

        public Point GetCellLocation(TCell mCell)
        {
            Point p = new Point(-1, -1);
            int col;
            int row;

            col = TColumns.IndexOf(mCell.PColumn);
            // A cell in a placeholder row is not in TRows, so its position is counted past the
            // real rows by adding TRows.Count to its index in TRowsEmpty.
            row = TRows.IndexOf(mCell.PRow);
            if (row < 0)
            {
                row = TRowsEmpty.IndexOf(mCell.PRow);
                p.Y = GetRowStart(TRows.Count + row);
            }
            else
            {
                p.Y = GetRowStart(row);
            }

            p.X = GetColumnStart(col);

            return p;
        }

        public Point GetCellLocation(int x, int y)
        {
            // Y starts below the column header and adds row heights from row 0 until the total
            // passes y. Scrolling and row visibility are not considered here. Past the real rows,
            // the height of TRowEmpty is added repeatedly.
            Point p = new Point(0, TColumns.Height);
            int col;
            TRow r = null;

            col = GetColumnAt(x);
            p.X = GetColumnStart(col);
            int i = 0;
            do
            {
                if (i < TRows.Count)
                    r = TRows[i++];
                else r = TRowEmpty;
                p.Y += r.Height;
            } while (p.Y < y);
            // The overshoot is removed to give the row's top. For example, with a header of 20,
            // rows of 18 and y = 50, the total goes 38, 56, and the result is 38. A y inside the
            // header still gives the first row's top, because the loop body runs once.
            p.Y -= r.Height;

            return p;
        }

        private int GetRowStartAt(int y)
        {
            // -1 is returned when y is inside the header, or past the visible rows within the
            // control's Height.
            int max = -1;
            int h = TColumns.Height;

            if (y >= h)
            {
                // Visible rows are counted from the first scrolled-in row. For example, with a
                // header of 20, rows of 18, scroll at 0 and y = 45, row 0 ends at 38 (≤ 45) and
                // row 1 ends at 56 (> 45), so the result is 38.
                for (int i = vScrollBar_Value; i < TRows.Count && h < Height; i++)
                {
                    TRow r = TRows[i];
                    if (r.Visible)
                    {
                        if (h + r.Height > y)
                        {
                            max = h;
                            break;
                        }
                        else
                        {
                            h += r.Height;
                        }
                    }
                }
            }
            return max;
        }

        public int GetRowStart(int index)
        {
            int h = TColumns.Height;
            // The top is measured from the first scrolled-in row: the heights of visible rows from
            // vScrollBar_Value to index − 1 are added to the header height. For example, with
            // scroll at 2, index 5 and rows of 18, the result is 20 + 3 × 18 = 74. An index at or
            // above the scroll position gives the header height.
            if (index > vScrollBar_Value)
            {
                int i = vScrollBar_Value;
                while (i < index)
                {
                    if (i < 0)
                    {
                    }
                    else
                    {
                        TRow r;
                        if (i < TRows.Count)
                            r = TRows[i];
                        else r = TRowsEmpty[i - TRows.Count];
                        if (r.Visible)
                            h += r.Height;
                    }
                    i++;
                }
            }
            return h;
        }
    }
}
