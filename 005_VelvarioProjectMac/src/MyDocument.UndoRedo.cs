/*
 * Undo and redo for the document, plus a helper that re-indexes a grid selection against the full
 * task list. Undo and redo first check the user's rights, then stop if a subproject task or
 * protected project blocks editing. On new-style screens they do nothing while a cell is being
 * edited. They send the request to the collaboration manager in task update mode, and otherwise to
 * the file's undo manager. After a local change they mark the document dirty and refresh the
 * screen; older screens are fully repopulated instead.
 */
using AppKit;
using Foundation;
using ValdeTra;
using ValdeTra.Mpp;
using AlveTra;
using AlveTra.Collaborative_Gantt_Chart;
using AlveTra.Screens;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Nevron.Nov;
using Nevron.Nov.Dom;
using Nevron.Nov.Graphics;
using Nevron.Nov.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CollaborationService.Shared;
using Velvario.Crypto;
using SolroTro;
using static System.Math;
using static System.Threading.SpinWait;
using Task = ValdeTra.Mpp.Task;

namespace Velvario.ProjectMac
{
    public partial class MyDocument : NSDocument, IRefreshableUPS
    {
        /// <summary>
        /// Builds a selection matrix indexed by position in the full task list rather than by
        /// visible grid row, so a selection survives when the grid shows only a subset of tasks.
        /// The matrix keeps the grid matrix's column count, with extra rows for tasks not shown in the grid.
        /// </summary>
        public static BitMatrix GetSelectionMatrixAssociateToAllItems(GridView gridView, ViewData viewData)
        {
            // Extra rows equal the number of tasks hidden from the grid. Example: a 50-row
            // selection, 10 grid rows and 30 tasks give 50 + 20 = 70 rows. Max keeps the count
            // from shrinking when the grid has more rows than tasks.
            BitMatrix newMatrix = new(gridView.selectionMatrix.RowsCount + Max(0, viewData.AllTasks.Count - gridView.gridContent.Count), gridView.selectionMatrix.ColumnsCount);

            // optimize algorithm
            Dictionary<Task, int> rowCacheForTasks = [];
            // Maps each task to its index once, so each selected cell needs only a dictionary
            // lookup rather than a search of AllTasks; a repeated task keeps its last index.
            for (int i = 0; i < viewData.AllTasks.Count; i++)
            {
                rowCacheForTasks[(Task)viewData.AllTasks[i]] = i;
            }

            // If there is no selected-cell list, nothing is set and an all-clear matrix is
            // returned.
            gridView.selectionMatrix.GetSelectedCells()?.ForEach(
                cell =>
                {
                    if (cell.row < gridView.gridContent.Count && cell.col < gridView.gridContent[cell.row].Count && gridView.gridContent[cell.row][cell.col].mppItem != null)
                    {
                        if (gridView.gridContent[cell.row][cell.col].mppItem is Task)
                        {
                            Task task = gridView.gridContent[cell.row][cell.col].mppItem as Task;
                            // A task cell moves to the task's position in AllTasks; the task must
                            // be present there, or the lookup throws KeyNotFoundException.
                            newMatrix.Set(rowCacheForTasks[task], cell.col, true);
                        }
                        else
                        {
                            // Non-task items keep their grid row.
                            newMatrix.Set(cell.row, cell.col, true);
                        }
                    }
                    else // empty rows below tasks.
                    {
                        if (viewData.ItemsType == ClassType.Task)
                        {
                            // Empty rows under the tasks shift down by the number of hidden tasks
                            // so they stay after every task. Example: 10 grid rows, 30 tasks, row
                            // 12 becomes 32.
                            newMatrix.Set(cell.row + viewData.AllTasks.Count - gridView.gridContent.Count, cell.col, true);
                        }
                        else
                        {
                            // In resource views, empty rows are not shifted.
                            newMatrix.Set(cell.row, cell.col, true);
                        }
                    }
                });

            return newMatrix;
        }
        /// <summary>
        /// Points AllItems at the task list or the resource list, matching the active view's item
        /// type.
        /// </summary>
        private void RefreshAllItems()
        {
            if (mppFile.ActiveViewData.ItemsType == ValdeTra.Mpp.ClassType.Task)
            {
                mppFile.ActiveViewData.AllItems = mppFile.ActiveViewData.AllTasks;
            }
            else
            {
                mppFile.ActiveViewData.AllItems = mppFile.ActiveViewData.AllResources;
            }
        }

        public bool IsUndoRedoRunning { get; private set; } = false;

        private void UndoActionImpl(AbstractPVScreen currentScreen) {
            if (CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.undo)) {
                // Both guards return before any undo, so nothing changes when editing is blocked.
                if (ShowCannotEditSubprojectTask())
                    return;

                if (ShowProjectIsProtectedWarning())
                    return;

                if (currentScreen is INewScreen) {
                    // While a cell editor is open, the undo is ignored.
                    if (!((INewScreen)currentScreen).GetScreenControl().IsInEdit()) {
                        if (IsInTaskUpdateMode) {
                            // Collaborative undo bypasses the local undo stack, so no dirty flag
                            // or refresh happens here.
                            CollaborationManager.Instance.Undo();
                        } else {
                            // Queried before Undo, while the action being undone is still current.
                            bool shouldRestoreFocusedCell = mppFile.undoManager.ShouldRestoreFocusedCell();
                            INewScreen newScreen = (INewScreen)currentScreen;
                            var screenControl = newScreen.GetScreenControl();

                            if (shouldRestoreFocusedCell && IsCurrentScreenWithGrid(screenControl)) {
                                // The selection is saved before the undo can change the grid rows.
                                newScreen.GetGridControl()?.SaveSelection(false);
                            }

                            // Like the focus check, this must run before Undo changes the stack.
                            bool wasStyleAction = mppFile.undoManager.IsStyleAction(false);
                            mppFile.undoManager.Undo();
                            SetDirty();
                            if (wasStyleAction) {
                                // Empty cells are restyled so they match the restored style.
                                newScreen.GetGridControl()?.UpdateEmptyCellsStyle(false);
                            }
                            screenControl.RefreshScreen(true, preserveFocus: true);
                            screenControl.RefreshTable();

                            if (shouldRestoreFocusedCell && IsCurrentScreenWithGrid(screenControl)) {
                                // Restored only after the refresh has rebuilt the rows.
                                newScreen.GetGridControl()?.RestoreSelection(false);
                            }
                        }
                    }
                } else {
                    // Screens that are not new-style get a full repopulate instead of a refresh.
                    mppFile.undoManager.Undo();
                    SetDirty();
                    CurrentScreen.Populate(true);
                }
                // Runs after any path that passed the rights check and neither guard, including an
                // ignored undo during editing.
                SetSubprojectButtonsAvailability(mppFile.ActiveViewData.Group);
            }
        }

        private void RedoActionImpl(AbstractPVScreen currentScreen) {
            if (CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.redo)) {
                if (ShowCannotEditSubprojectTask())
                    return;

                if (ShowProjectIsProtectedWarning())
                    return;

                if (currentScreen is INewScreen) {
                    if (!((INewScreen)currentScreen).GetScreenControl().IsInEdit()) {
                        if (IsInTaskUpdateMode) {
                            // Returns at once, so the local redo and refresh below are skipped.
                            CollaborationManager.Instance.Redo();
                            return;
                        }
                        // Unlike undo, redo does not save or restore the selection or update
                        // empty-cell styles.
                        mppFile.undoManager.Redo();
                        SetDirty();
                        var screenControl = ((INewScreen)currentScreen).GetScreenControl();
                        screenControl.RefreshScreen(true, preserveFocus: true);
                        screenControl.RefreshTable();
                    }
                } else {
                    mppFile.undoManager.Redo();
                    SetDirty();
                    CurrentScreen.Populate(true);
                }
            }
        }
    }
}
