/*
 * Turns mouse presses and releases and key presses into grid selection, editing and command
 * actions. A press is routed by button and by region: the header row, the row-header column
 * (column 0), data cells, or the empty placeholder rows that follow the real rows. A press can
 * start a resize, a move, an outline or a fill, and the release ends it. A right-button release
 * picks a context menu. Presses and key handling share the KeyControl and KeyShift flags, the
 * SelectedCells anchor, CurrentRow, _inFillAction, characterKey and the bit matrix. ProcessKey
 * sets characterKey for the same keystroke that OnKeyPress reads afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Dynamic;
using System.Threading.Tasks;

using ValdeTra.Mpp;
using ValdeTra;
using ValdeTra.support;
using ValdeTra.util;

using AlveTra.Screens;
using AlveTra.GridControl;
using AlveTra.PseudoDrawing;
using AlveTra.PseudoInteractions;

using Table = ValdeTra.Mpp.Table;

namespace AlveTra.GridControl
{
    public partial class GridControl : AlveTra.Screens.UserControl
{
        #region Event handlers

        /// <summary>
        /// A press on the fill handle only arms a fill and returns. Any other press first brings
        /// the modifier flags in line with ModifierKeys and takes focus, then is handled by button
        /// and by screen region.
        /// </summary>
        public void OnMouseDown(MouseEventArgs e)
        {
            // save the MouseDown location for context menu
            clickedLocation = e.Location;

            // The fill handle is checked before anything else, so a press on it returns before
            // focus, the modifier flags or the edit control are touched.
            if (IsMouseOnFillControl(new Point(e.X, e.Y)))
            {
                if (!SelectedCells.IsEmpty)
                {
                    // The current selection is copied into FillSelection, with its top-left cell
                    // as the anchor, so that OnMouseUp can fill from it. With an empty selection,
                    // FillSelection is not assigned here.
                    SelectedCells.FillSelection = SelectedCells.ToList();
                    SelectedCells.FirstSelectedCell = SelectedCells.TopLeftCell;
                }

                // OnMouseUp reads this flag, runs FillInGrid with a series fill on release, and
                // then clears it.
                _inFillAction = true;

                return;
            }

            // get back to the default key control status when the modifier is no longer held
            if (ModifierKeys != Keys.Control && KeyControl)
            {
                // KeyControl is cleared whenever ModifierKeys is not exactly Control; Control held
                // together with Shift also differs. The screen is then refreshed.
                KeyControl = false;
                ScreenControlParent.RefreshScreen(true, false);
            }

            // Shift is brought in line the same way, but without a refresh.
            if (ModifierKeys != Keys.Shift && KeyShift)
                KeyShift = false;

            Focus();
 
            // Everything below runs only when HideEditControl returns true; otherwise the press
            // has no further effect.
            if (HideEditControl())
            {
                //Enable left and right buttons event
                if (e.Button == MouseButtons.Left)
                {
                    // Header row. The test uses <=, so a press exactly on the header's bottom edge
                    // still counts as a header press.
                    if (e.Y <= TColumns.Height)
                    {
                        // The old anchor column is saved before both anchors are cleared, because
                        // a Shift-click uses it as the start of a range.
                        TColumn firstColumn = SelectedFirstColumn;
                        SelectedFirstRow = null;
                        SelectedFirstColumn = null;

                        // GetColumnAction classifies X as the corner, a column body, a move area
                        // or a resize edge. The column index is looked up here but only the Down
                        // case uses it.
                        ColumnAction columnAction = GetColumnAction(e.X);
                        int columnIndex = GetColumnAt(e.X);
                        switch (columnAction)
                        {
                            // The corner cell selects the whole grid.
                            case ColumnAction.Cross:

                                SelectAll(true);

                                break;

                            case ColumnAction.Down:

                                // Control-click opens a new group in SelectedCells before the
                                // column is selected.
                                if (KeyControl)
                                {
                                    SelectedCells.CreateNewGroup();
                                }

                                if (KeyShift)
                                {
                                    // Shift-click restores the saved anchor, and
                                    // HandleColumnSelectWithMouse selects from it to the column
                                    // under X.
                                    SelectedFirstColumn = firstColumn;
                                    HandleColumnSelectWithMouse(e.X);
                                }
                                else
                                {
                                   // A plain click makes the clicked column both the new anchor
                                   // and the selected column.
                                   SelectColumn(SelectedFirstColumn = TColumns[columnIndex], true);
                                }

                                break;

                            case ColumnAction.Move:

                                // Starts a column drag; OnMouseUp finishes it through CEndMove
                                // while MovingColumn is set.
                                CStartMove(e.X);

                                break;

                            case ColumnAction.Out:

                                break;

                            case ColumnAction.Resize:

                                // Starts a column resize. CEndResize completes it on release, or
                                // OnMouseLeave snaps it if the pointer leaves the grid.
                                CStartResize(e.X);

                                break;

                            case ColumnAction.Show:

                                // The Show action starts a resize through the same call as the
                                // Resize action.
                                CStartResize(e.X);

                                break;
                        }
                    }
                    else
                    {
                        // Outside the header both anchors are reset; only a row-header click sets
                        // SelectedFirstRow again.
                        SelectedFirstRow = null;
                        SelectedFirstColumn = null;

                        // GetRowAt gives an index into TRows, or -1. On -1 the branches below look
                        // up the empty placeholder rows with GetEmptyRowAt.
                        int y = GetRowAt(e.Y);
                        // Presses left of column 0's width act on whole rows.
                        if (e.X < TColumns[0].Width)
                        {
                            // Row actions reuse the ColumnAction values: Show selects the row,
                            // while Resize and Move start row gestures that OnMouseUp ends.
                            switch (GetRowAction(e.Y))
                            {
                                case ColumnAction.Show:

                                    // The row is selected only when the index is a valid TRows
                                    // index; otherwise the empty placeholder rows are tried.
                                    if (y != -1 && y < TRows.Count)
                                    {
                                        // Control-click on a row that is not yet selected opens a
                                        // new group; Control-click on an already selected row does
                                        // not.
                                        if (KeyControl && !TRows[y].Selected)
                                        {
                                            SelectedCells.CreateNewGroup();
                                        }
                                        TRow r;
                                        // The row becomes both SelectedFirstRow and CurrentRow,
                                        // and Shift+Up and Shift+Down in ProcessKey extend the
                                        // range from there. SelectRow's third argument is false
                                        // while Shift is held.
                                        SelectedFirstRow = r = TRows[y];
                                        SelectRow(r, true, !KeyShift);
                                        CurrentRow = TRows[y];

                                        // On iOS the highlight position is raised using the
                                        // press's Y value.
                                        if (Global.Platform == Platform.IOS)
                                            ScreenControlParent.RaiseHighlightMousePositionChanged(this, e.Y);
                                    }
                                    else
                                    {
                                        // Single Empty Row
                                        y = GetEmptyRowAt(e.Y);
                                        // Placeholder rows are selected the same way, but through
                                        // SelectRow's two-argument form and without the iOS
                                        // highlight.
                                        if (y != -1 && y < TRowsEmpty.Count)
                                        {
                                            if (KeyControl)
                                            {
                                                SelectedCells.CreateNewGroup();
                                            }
                                            TRow r;
                                            SelectedFirstRow = r = TRowsEmpty[y];
                                            SelectRow(r, true);
                                            CurrentRow = TRowsEmpty[y];
                                        }
                                    }

                                    break;

                                case ColumnAction.Resize:

                                    // Starts a row-height drag. REndResize ends it on release, and
                                    // OnMouseLeave ends it with RResize(-1).
                                    RStartResize(e.Y);

                                    break;

                                case ColumnAction.Move:

                                    // Starts a row drag, which REndMove ends on release.
                                    RStartMove(e.Y);

                                    break;
                            }

                        }
                        else
                        {
                            // A data-cell press leaves no row anchor, so Shift+Up and Shift+Down
                            // afterwards move the focused cell instead of extending rows.
                            SelectedFirstRow = null;

                            if (y != -1)
                            {
                                // Index of the column under X, or -1 when X is outside every
                                // column.
                                int columnIndex = GetColumnAt(e.X);
                                if (columnIndex != -1)
                                {
                                    // Once a subproject load, or an expand that needs
                                    // recalculation, has happened, needsUpdate skips the
                                    // hyperlink, selection and editing steps below.
                                    // handlingPlusMinus keeps a glyph click from opening the
                                    // editor.
                                    bool needsUpdate = false;
                                    bool handlingPlusMinus = false;
                                    // The expand/collapse glyph is hit-tested only when the row
                                    // has children and this cell shows the glyph.
                                    if (TRows[y].HasPlusMinus && TRows[y].Cells[columnIndex].ShowPlusMinus)
                                    {
                                        // The glyph's right edge sits 14 pixels into the cell, or
                                        // at the row's own indent when the project header indents
                                        // names.
                                        int indent = 14;
                                        if (mFile.ProjectHeader.IndentName)
                                            indent = TRows[y].Indent;

                                        Point pt = GetCellStart(e.X, e.Y);
                                        // The hit box runs from pt.X+indent-14 to pt.X+indent
                                        // across and from pt.Y+2 to pt.Y+14 down, each side
                                        // widened by PlusMinusIconExtraTouchArea. Example: cell
                                        // start (100,40), indent 14 and an extra area of 4 give X
                                        // 96..118 and Y 38..58.
                                        if ((e.X >= pt.X + indent - 14 - Global.PlusMinusIconExtraTouchArea) && (e.X <= pt.X + indent + Global.PlusMinusIconExtraTouchArea))
                                        {
                                            if ((e.Y >= pt.Y + 2 - Global.PlusMinusIconExtraTouchArea) && (e.Y <= pt.Y + 14 + Global.PlusMinusIconExtraTouchArea))
                                            {
                                                // The glyph reacts only if the parent screen can
                                                // collapse or expand, or IsGroup returns true.
                                                if (ScreenControlParent.CanCollapse || ScreenControlParent.CanExpand || IsGroup())
                                                {
                                                    handlingPlusMinus = true;
                                                    // A row whose subproject is not loaded yet has it
                                                    // loaded under a wait cursor instead of being
                                                    // toggled. needsUpdate then skips the rest of the
                                                    // press.
                                                    if (TRows[y].MustLoadSubProject)
                                                    {
                                                        Cursor = Cursors.WaitCursor;
                                                        ValdeTra.Mpp.Task subProject = (ValdeTra.Mpp.Task)TRows[y].Tag;

                                                        ScreenControlParent.LoadSubproject(subProject);
                                                        needsUpdate = true;
                                                        Cursor = Cursors.Default;
                                                    }
                                                    else
                                                    {
                                                        TRow gridRow = TRows[y];
                                                        ValdeTra.Mpp.Task task = gridRow.Tag as ValdeTra.Mpp.Task;
                                                        if (task != null && (task.IsSubproject || task.IsSubprojectTask))
                                                        {
                                                            // For a subproject or subproject task, the action is
                                                            // registered with the undo manager as a cell action
                                                            // on the task, before any before-event is raised.
                                                            mFile.undoManager.RegisterAction(ValdeTra.Mpp.UndoRedo.ActionType.Cell, task, ClassType.Task, 28673, null);
                                                        }
                                                        // The row's current Expanded state decides whether
                                                        // the before-collapse or the before-expand event is
                                                        // raised with the row index and the row.
                                                        if (TRows[y].Expanded)
                                                        {
                                                            RaiseBeforeCollapse(y, TRows[y]);
                                                        }
                                                        else
                                                        {
                                                            RaiseBeforeExpand(y, TRows[y]);

                                                            object tag = TRows[y].Tag;
                                                            // Expanding a task row sets needsUpdate when the
                                                            // parent screen can refill its controls and the view
                                                            // has no grouping. Selection and editing for this
                                                            // press are then skipped.
                                                            if (ScreenControlParent.CanFillControlsAgain && tag != null && tag is ValdeTra.Mpp.Task && mView.Group.IsNoGroup)
                                                            {
                                                                needsUpdate = true; // To recalculate task dates
                                                            }
                                                        }
                                                        // After the event the clicked cell is selected;
                                                        // handlingPlusMinus still keeps the editor closed
                                                        // below.
                                                        SelectCell(TRows[y].Cells[columnIndex], true);
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    if (!needsUpdate)
                                    {
                                        // Hyperlink handling applies when the cell shows the
                                        // item's hyperlink (HasHyperlink) or is itself a hyperlink
                                        // field (isHyperlink).
                                        if (TRows[y].Cells[columnIndex].HasHyperlink || TRows[y].Cells[columnIndex].isHyperlink)
                                        {
                                            Point cellStartPoint = GetCellStart(e.X, e.Y);
                                            // Subtracting the cell start gives OverHyperlink
                                            // coordinates relative to the cell. Example: a press
                                            // at (130,52) in a cell starting at (100,40) becomes
                                            // (30,12).
                                            cellStartPoint.X = e.X - cellStartPoint.X;
                                            cellStartPoint.Y = e.Y - cellStartPoint.Y;
                                            TCell clickedCell = TRows[y].Cells[columnIndex];
                                            bool overHyperLink = clickedCell.OverHyperlink(cellStartPoint);
                                            string hyperlink = "";
                                            // In indicator cells, the link is followed on a press
                                            // anywhere in the cell, not only over the link area.
                                            if (overHyperLink ||
                                                clickedCell.isIndicator)
                                            {
                                                if (TRows[y].Tag is ValdeTra.Mpp.Task )
                                                {
                                                    ValdeTra.Mpp.Task task = TRows[y].Tag as ValdeTra.Mpp.Task;

                                                    // When both flags are set, the cell text wins
                                                    // because it is assigned second.
                                                    if (TRows[y].Cells[columnIndex].HasHyperlink)
                                                        hyperlink = task.HyperlinkHref;

                                                    if (TRows[y].Cells[columnIndex].isHyperlink)
                                                        hyperlink = TRows[y].Cells[columnIndex].Text;

                                                    // A dangerous href needs confirmation, and the
                                                    // prompt shows HyperlinkHref in place of $URL$. With
                                                    // no ShowYesNoMessageBox handler the null result is
                                                    // not equal to true, so the link is not followed.
                                                    if (task.isHyperlinkHrefDangerous)
                                                    {
                                                        if (ShowYesNoMessageBox?.Invoke(msgHyperlinkWarning.Replace("$URL$", task.HyperlinkHref), Global.ProductName) == true)
                                                            FollowLink(hyperlink);
                                                    }                                                        
                                                    else
                                                        FollowLink(hyperlink);
                                                }

                                                // Resource rows follow the same rules, using the
                                                // resource's href and danger flag.
                                                if (TRows[y].Tag is ValdeTra.Mpp.Resource )
                                                {
                                                    ValdeTra.Mpp.Resource resource =
                                                        TRows[y].Tag as ValdeTra.Mpp.Resource;

                                                    if (TRows[y].Cells[columnIndex].HasHyperlink)
                                                        hyperlink =  resource.HyperlinkHref;

                                                    if (TRows[y].Cells[columnIndex].isHyperlink)
                                                        hyperlink = TRows[y].Cells[columnIndex].Text;

                                                    if (resource.isHyperlinkHrefDangerous)
                                                    {
                                                        if (ShowYesNoMessageBox?.Invoke(msgHyperlinkWarning.Replace("$URL$", resource.HyperlinkHref), Global.ProductName) == true)
                                                            FollowLink(hyperlink);
                                                    }
                                                    else
                                                        FollowLink(hyperlink);

                                                }

                                            }
                                        }

                                        // reEdit is set when the press lands on the already
                                        // focused cell and that cell is the only one selected, so
                                        // clicking the current cell again opens the editor.
                                        bool reEdit = false;
                                        TCell cell = TRows[y].Cells[columnIndex];
                                        if (FocusedCell == cell && SelectedCells.Count == 1)
                                            reEdit = true;

                                        // Control-click opens a new selection group before the
                                        // cell is selected.
                                        if (KeyControl)
                                            SelectedCells.CreateNewGroup();

                                        // In HPP mode, pressing while the cursor is a
                                        // horizontal-resize arrow starts an outline drag, which
                                        // CellEndOutline finishes on release.
                                        if (Cursor == Cursors.SizeWE && Global.HPPMode)
                                        {
                                            CellStartOutline(e.Location, cell);
                                            // With more than one cell or row selected, a press
                                            // inside the selection keeps it as it is; a press
                                            // outside selects only this cell.
                                            if (SelectedCells.Count > 1 || SelectedRows.Count > 1)
                                            {
                                                if (!SelectedCells.Contains(cell) && !SelectedRows.Contains(TRows[y]))
                                                {
                                                    SelectedCells.FirstSelectedCell = TRows[y].Cells[columnIndex];
                                                    SelectCell(TRows[y].Cells[columnIndex], true);
                                                }
                                            }
                                            else
                                            {
                                                SelectedCells.FirstSelectedCell = cell;
                                                SelectCell(cell, true);
                                            }
                                        }
                                        else
                                        {
                                            // On iOS the highlight is cleared before an ordinary
                                            // cell selection.
                                            if (Global.Platform == Platform.IOS)
                                            {
                                                Highlight = -1;
                                                ScreenControlParent.RaiseHighlightMousePositionChanged(this, -1);
                                            }
                                            // FirstSelectedCell is the anchor that OnMouseUp
                                            // clears and that the Home key walks left from.
                                            SelectedCells.FirstSelectedCell = cell;
                                            SelectCell(cell, !KeyShift);
                                        }

                                        // While an outline drag is in progress, the editor never
                                        // opens.
                                        if (OutliningCell)
                                            reEdit = false;

                                        // The editor opens on a single click when the cell was
                                        // clicked again or a virtual keyboard is showing, the grid
                                        // is editable, and the press was not on the glyph.
                                        // _wasEnteredByMouse records mouse entry, while typing in
                                        // OnKeyPress clears it.
                                        if ((reEdit || Global.VirtualKeyboardIsShowing?.Invoke() == true) && IsEditable() && (e.Clicks == 1) && !handlingPlusMinus)
                                        {
                                            ShowEditControl(FocusedCell, 0);
                                            if (EditControl != null)
                                            {
                                                EditControl.Focus();
                                                _wasEnteredByMouse = true;
                                            }
                                        }
                                        else if (reEdit && !IsEditable() && e.Clicks == 1 && !handlingPlusMinus)
                                        {
                                            // Clicking the current cell again on a non-editable
                                            // grid raises OnEditForbidden instead.
                                            OnEditForbidden?.Invoke();
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Single Empty Row
                                y = GetEmptyRowAt(e.Y);
                                // The x > 0 tests below leave out column 0.
                                int x = GetColumnAt(e.X);
                                if (y >= 0 && x > 0)
                                {
                                    if (y < TRowsEmpty.Count)
                                    {
                                        bool reEdit = false;
                                        // Placeholder rows skip the single-selection check used
                                        // for real rows; clicking the focused placeholder cell
                                        // again is enough to reopen the editor.
                                        if (FocusedCell == TRowsEmpty[y].Cells[x])
                                            reEdit = true;

                                            SelectedCells.FirstSelectedCell = TRowsEmpty[y].Cells[x];
                                        SelectCell(TRowsEmpty[y].Cells[x], true);

                                        if ((reEdit || Global.VirtualKeyboardIsShowing?.Invoke() == true) && IsEditable() && e.Clicks == 1)
                                        {
                                            ShowEditControl(FocusedCell, 0);
                                            if (EditControl != null)
                                            {
                                                EditControl.Focus();
                                                _wasEnteredByMouse = true;
                                            }
                                        }
                                        else if (reEdit && !IsEditable() && e.Clicks == 1)
                                        {
                                            OnEditForbidden?.Invoke();
                                        }
                                    }
                                }
                                else if (y < 0 && x > 0)
                                {
                                    bool reEdit = false;
                                    // When no empty row is under the pointer, the first empty
                                    // row's cell in this column is used. Here a showing virtual
                                    // keyboard alone does not open the editor.
                                    if (FocusedCell == TRowsEmpty[0].Cells[x])
                                        reEdit = true;
                                    SelectedCells.FirstSelectedCell = TRowsEmpty[0].Cells[x];
                                    SelectCell(TRowsEmpty[0].Cells[x], true);

                                    if (reEdit && IsEditable() && e.Clicks == 1)
                                    {
                                        ShowEditControl(FocusedCell, 0);
                                        if (EditControl != null)
                                        {
                                            EditControl.Focus();
                                            _wasEnteredByMouse = true;
                                        }
                                    }
                                    else if (reEdit && !IsEditable() && e.Clicks == 1)
                                    {
                                        OnEditForbidden?.Invoke();
                                    }
                                }
                            }
                        }

                    }
                }
                else if (e.Button == MouseButtons.Right)
                {
                    //When a cell selected is the right cell show a menu
                    if (e.Y <= TColumns.Height)
                    {
                        // Constraint report headers ignore right-click selection.
                        if (mView != null && mView.ScreenType == ScreenTypes.CONSTRAINT_REPORT) return;
                        
                        int columnIndex = GetColumnAt(e.X);
                        if (columnIndex != -1)
                        {
                            // Right-clicking the corner selects everything. Another header selects
                            // its column only if it is not already selected, so an existing column
                            // selection is kept for the context menu that OnMouseUp shows.
                            if (columnIndex == 0)
                            {
                                SelectAll(true);
                            }
                            else
                            {
                                if (!TColumns[columnIndex].Selected)
                                    SelectColumn(TColumns[columnIndex], true);
                            }
                        }
                    }
                    else
                    {
                        // Right-clicks on rows and cells likewise keep a selection the press falls
                        // inside and otherwise select just the item under the pointer. The
                        // empty-row lookup is used when GetRowAt returns -1.
                        int y = GetRowAt(e.Y);
                        if (e.X <= TColumns[0].Width)
                        {
                            // Rows
                            if (y != -1)
                            {
                                // Rows
                                if (!TRows[y].Selected)
                                    SelectRow(TRows[y], true);
                            }
                            else
                            {
                                // Single Empty Row
                                y = GetEmptyRowAt(e.Y);
                                // The empty row index is checked against -1 here.
                                if (y != -1 && !TRowsEmpty[y].Selected)
                                    SelectRow(TRowsEmpty[y], true);
                            }

                        }
                        else
                        {
                            // Cells
                            if (y != -1)
                            {
                                int columnIndex = GetColumnAt(e.X);
                                if (columnIndex != -1)
                                {
                                    // The highlight is cleared before the right-click selection.
                                    Highlight = -1;
                                    if (!TRows[y].Cells[columnIndex].Selected)
                                    {
                                        SelectedCells.FirstSelectedCell = TRows[y].Cells[columnIndex];
                                        SelectCell(TRows[y].Cells[columnIndex], true);
                                    }
                                }
                            }
                            else
                            {
                                // Single Empty Row
                                y = GetEmptyRowAt(e.Y);
                                int x = GetColumnAt(e.X);
                                if (x != -1 && y != -1)
                                {
                                    Highlight = -1;
                                    if (!TRowsEmpty[y].Cells[x].Selected)
                                    {
                                        SelectedCells.FirstSelectedCell = TRowsEmpty[y].Cells[x];
                                        SelectCell(TRowsEmpty[y].Cells[x], true);
                                    }
                                }

                            }
                        }
                    }
                }
            }
        }
                
        /// <summary>
        /// Anchor row for keyboard range extension. Row-header clicks set it, and
        /// SetCurrentRowAndSelect moves it during Shift+Up and Shift+Down.
        /// </summary>
        public TRow CurrentRow { get; set; }

        /// <summary>
        /// The grid counts as fully selected when any fixed column is in SelectedColumns; OnMouseUp
        /// then shows the tables menu.
        /// </summary>
        bool IsAllSelected()
        {
            return SelectedColumns.Any(c => c.Fixed);
        }
        /// <summary>
        /// True when every non-fixed column is selected; with no non-fixed columns, All returns
        /// true. The Delete key shows an error message instead when this is true, and OnMouseUp
        /// shows the tables menu.
        /// </summary>
        public bool AllNonFixedColumnsSelected
        {
            get
            {
                return TColumns
                  .Where(c => !c.Fixed)
                  .All(c => SelectedColumns.Contains(c));
            }
        }
        
        /// <summary>
        /// The grid counts as editing whenever an edit control instance exists.
        /// </summary>
        internal bool IsInEdit()
        {
            return EditControl != null;
        }


        /// <summary>
        /// Always clears the anchor cell. A right-button release chooses a context menu, and a
        /// left-button release ends resize, move and outline gestures. A pending fill runs
        /// afterwards for any button and is then cleared.
        /// </summary>
        public void OnMouseUp(MouseEventArgs e)
        {
            SelectedCells.FirstSelectedCell = null;

            if (e.Button == MouseButtons.Right)
            {

                if (mFile != null)
                {

                    //if Select all of Rows and Columns, popup TablesMenu
                    if (IsAllSelected() || AllNonFixedColumnsSelected)
                    {
                        // A full selection, by either test, gets the tables menu before the
                        // position is looked at.
                        ShowContextMenuTables?.Invoke();
                    }
                    else if (e.Y < TColumns.Height)
                    {
                        // Header releases right of column 0 get the column menu unless
                        // GetColumnAction reports Out; releases over column 0 get the tables menu.
                        if (e.X > TColumns[0].Width)
                        {
                            if (GetColumnAction(e.X) != ColumnAction.Out)
                            {
                                if (mView != null && mView.ScreenType == ScreenTypes.CONSTRAINT_REPORT) return;
                                
                                ShowContextMenuColumns?.Invoke();
                            }
                        }
                        else
                        {
                            ShowContextMenuTables?.Invoke();
                        }

                    }
                    //When a cell selected is the right cell show a menu
                    else
                    {
                        // Releases outside every column (Out) show no menu.
                        if (GetColumnAction(e.X) != ColumnAction.Out)
                        {
                            if (mView != null && mView.ScreenType == ScreenTypes.CONSTRAINT_REPORT)
                            {
                                // In constraint reports, no menu appears for the unassigned panel
                                // or for column index 2.
                                if (Parent.Name == "panelGridUnassigned" || GetColumnAt(e.X) == 2 /*Work or Duration Column*/)
                                    return;
                            }

                            int y = GetRowAt(e.Y);
                            if (e.X > TColumns[0].Width)
                            {
                                // Assignment views use their own cell menu and skip the bit
                                // matrix. Other views first mark the row in the bit matrix that
                                // DeleteItem_Click uses, then pick the task or resource menu from
                                // mView.ItemsType.
                                if ((mView.ScreenType == ScreenTypes.ASSIGNMENT_SHEET) ||
                                    (mView.ScreenType == ScreenTypes.ASSIGNMENT_SCHEDULE))
                                {
                                    ShowContextMenuAssignmentCell?.Invoke(y);
                                }
                                else
                                {
                                    SetRowsInBitMatrix(e, y);

                                    if (mView.ItemsType == ClassType.Task)
                                    {
                                        ShowContextMenuTaskCell?.Invoke(y);
                                    }
                                    else if (mView.ItemsType == ClassType.Resource)
                                    {
                                        ShowContextMenuResourceCell?.Invoke(y);
                                    }
                                }
                            }
                            // After the cell menu, the row menu is also raised when any rows are
                            // selected. Releases over column 0 reach only this step.
                            if (SelectedRows.Count == 0)
                            {
                                return;
                            }

                            if (mView.ItemsType == ClassType.Task)
                            {
                                ShowContextMenuTaskRow?.Invoke(y);
                            }
                            else if (mView.ItemsType == ClassType.Resource)
                            {
                                ShowContextMenuResourceRow?.Invoke(y);
                            }
                        }
                    }
                }
            }

            else if (e.Button == MouseButtons.Left)
            {
                // Each flag is checked separately, so every gesture still active is ended.
                if (Resizing)
                    CEndResize();

                if (ResizingRows)
                    REndResize();

                if (MovingColumn)
                    CEndMove();

                if (MovingRow)
                    REndMove();

                if (OutliningCell)
                    CellEndOutline(e.Location);
            }
            // The fill runs after the resize and move endings, for a release of any button.
            if (_inFillAction)
                FillInGrid(ValdeTra.support.Fill.FillType.Series);

            _inFillAction = false;
        }


        /// <summary>
        /// Builds a new matrix sized for all real and empty rows and marks a single row. Empty rows
        /// come after the real ones: with 10 real rows, a release on empty row 2 marks row 12. If
        /// neither lookup finds a row, no row is marked.
        /// </summary>
        private void SetRowsInBitMatrix(MouseEventArgs e, int row)
        {
            m_SelectedCellsBitMatrix = new BitMatrix(TRows.Count + TRowsEmpty.Count, TColumns.Count);

            if (row < 0)
            {
                row = GetEmptyRowAt(e.Y);
                if (row >= 0)
                    row += TRows.Count;
            }

            if (row >= 0)
            {
                m_SelectedCellsBitMatrix.SetRow(row, true);
            }
        }

        /// <summary>
        /// Deletes through the delete manager, using whatever row SetRowsInBitMatrix marked last.
        /// </summary>
        private void DeleteItem_Click(object sender, EventArgs e)
        {
            DeleteUsingDeleteManager(m_SelectedCellsBitMatrix);
        }

        /// <summary>
        /// Leaving the grid hides any column tooltip, ends an active resize, clears the highlight
        /// and restores the default cursor.
        /// </summary>
        protected void OnMouseLeave(EventArgs e)
        {
            HideColumnTooltipForColumnIfNeeded();

            if (Resizing)
            {
                // A column resize snaps to whichever of start or end is closer to pos. Example:
                // start 100, end 200 and pos 130 give distances 30 and 70, so the width is set at
                // 100.
                int pos1 = (System.Math.Abs(pos - start) < System.Math.Abs(pos - end) ? start : end);
                CResize(pos1);
            }

            if (ResizingRows)
            {
                // A row resize is ended with -1 as the position.
                RResize(-1);
            }

            if (Highlight >= 0)
            {
                ScreenControlParent.RaiseHighlightMousePositionChanged(this, -1);
            }

            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Each key-down copies the modifier state into these flags for the mouse handlers and
        /// ProcessKey.
        /// </summary>
        protected void OnKeyDown(KeyEventArgs e)
        {
            KeyControl = e.Control;
            KeyShift = e.Shift;
        }

        /// <summary>
        /// Any key-up clears both flags, even when a non-modifier key is released; OnMouseDown
        /// later brings them back in line with ModifierKeys.
        /// </summary>
        protected void OnKeyUp(KeyEventArgs e)
        {
            KeyControl = false;
            KeyShift = false;
        }

        /// <summary>
        /// Starts editing from typing. characterKey comes from ProcessKey for the same keystroke,
        /// and only characters with code 32 or higher open the editor, with the typed character as
        /// its first input.
        /// </summary>
        public void OnKeyPress(KeyPressEventArgs e)
        {
            if (characterKey)
            {
                //Select the edit control directly if a character key was pressed

                if (e.KeyChar >= 32 /*ascii*/)
                {
                    // Non-editable grids raise OnEditForbidden.
                    if (IsEditable() && EditControl == null)
                        ShowEditControl(FocusedCell, e.KeyChar);
                    else
                        OnEditForbidden?.Invoke();

                    // When the editor does not yet have focus, it is focused, _wasEnteredByMouse
                    // is cleared and the focused cell is selected again.
                    if (EditControl != null)
                    {
                        if (!EditControl.Focused)
                        {
                            EditControl.Focus();
                            _wasEnteredByMouse = false;
                            SelectCell(FocusedCell, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns whether the screen should refresh. Selection shortcuts run first, then
        /// navigation without Control, then Control navigation, then commands. One key can reach
        /// several of these blocks, because most cases break instead of returning.
        /// </summary>
        public bool ProcessKey(Keys keyData)
        {
            bool bForceRefresh = false;
            characterKey = false;

            switch (keyData)
            {
                // Shift+Space selects rows and returns at once, so none of the later blocks run.
                case Keys.Shift | Keys.Space:
                    SelectRows(true);
                    bForceRefresh = true;
                    return true;

                // Control+Space selects columns and carries on through the remaining blocks.
                case Keys.Control | Keys.Space:
                    SelectColumns(true);
                    bForceRefresh = true;
                    break;

                case Keys.Control | Keys.Shift | Keys.Space:
                    SelectAll(true);
                    break;
            }

            // Without Control, Shift is stored in KeyShift and removed from keyData, so the
            // navigation cases match shifted and unshifted keys alike. Every later comparison in
            // this method sees this reduced value.
            if (!KeyControl)
            {
                if ((keyData & Keys.Shift) == Keys.Shift)
                {
                    KeyShift = true;
                    keyData ^= Keys.Shift;
                }

                if (FocusedCell != null)
                {
                    TCell cell = null;

                    // Each case sets a target cell; the block after the switch scrolls to it,
                    // selects it and makes it the focused cell.
                    switch (keyData)
                    {
                        case Keys.Tab:

                            Focus();
                            if (FocusedCell != null)
                            {

                                // Tab changes FocusedCell directly here and also passes the new
                                // cell on to the common block.
                                cell = NextCell(FocusedCell, true);
                                if (cell != null)
                                {
                                    FocusedCell.Focused = false;
                                    FocusedCell = cell;
                                    FocusedCell.Focused = true;
                                }
                            }

                            bForceRefresh = false;
                            break;

                        case Keys.Right:     //Arrow Key

                            // Right and Left are ignored while whole rows are selected.
                            if (SelectedRows.Count > 0)
                                break;

                            Focus();
                            SelectedFirstRow = null;
                            cell = NextCell(FocusedCell, false);
                            if (cell != null)
                                SelectCell(cell, true);

                            bForceRefresh = false;
                            break;

                        case Keys.Left:      //Arrow Key
                            if (SelectedRows.Count > 0)
                                break;

                            Focus();
                            cell = PreviousCell(FocusedCell, false);
                            if (cell != null)
                                SelectCell(cell, true);
                            bForceRefresh = false;
                            break;

                        case Keys.Up:        //Arrow Key
                            Focus();
                            // With a row anchor and Shift held, Up and Down step the row range
                            // from CurrentRow's cell at index 1. cell stays null here, so the
                            // common block is skipped.
                            if (SelectedFirstRow != null && KeyShift)
                            {
                                TCell cellpn = PreviousRow(CurrentRow.Cells[1]);
                                if (cellpn.PRow != CurrentRow)
                                {
                                    SetCurrentRowAndSelect(cellpn);
                                    EnsureVisible(cellpn);
                                }
                            }
                            else
                            {
                                cell = PreviousRow(FocusedCell);
                                if (cell != null)
                                    SelectCell(cell, true);
                                bForceRefresh = true;
                            }
                            break;

                        case Keys.Down:      //Arrow Key
                            Focus();
                            if (SelectedFirstRow != null && KeyShift)
                            {
                                // Shift+Down extends from CurrentRow the same way, stopping when
                                // NextRow finds no further row.
                                TCell cellnn = NextRow(CurrentRow.Cells[1]);
                                if (cellnn != null)
                                {
                                    SetCurrentRowAndSelect(cellnn);
                                    EnsureVisible(cellnn);
                                }
                            }
                            else
                            {
                                cell = NextRow(FocusedCell);
                                if (cell != null)
                                    SelectCell(cell, true);
                                bForceRefresh = true;
                            }
                            break;

                        // Page Down walks down from the focused cell, adding row heights while
                        // they fit in the control height minus the scroll bar and the header.
                        // Example: 100 pixels with 20-pixel rows fits four rows and lands on the
                        // fifth. If the rows run out first, the last fitting row is used.
                        case Keys.Next:      //Page Down

                            TCell firstDisplayedCellNext = FocusedCell;
                            cell = FocusedCell;

                            int scrollHeight = this.Height - (this.hScrollBar.Visible ? this.hScrollBar.Height : 0) - this.TColumns[0].Height;
                            int rowsHeight1 = 0;
                            while (cell != null && rowsHeight1 + cell.PRow.Height < scrollHeight)
                            {
                                rowsHeight1 += cell.PRow.Height;
                                firstDisplayedCellNext = cell;

                                cell = NextRow(cell);
                            }

                            if (cell == null)
                            {
                                cell = firstDisplayedCellNext;
                            }

                            bForceRefresh = false;
                            break;

                        case Keys.Prior:     //Page Up

                            // Page Up does the same height walk upward through PreviousRow.
                            TCell lastDisplayedCell = FocusedCell;
                            cell = FocusedCell;

                            int scrollHeight2 = Height - (hScrollBar.Visible ? hScrollBar.Height : 0) - TColumns[0].Height;
                            int rowsHeight2 = 0;
                            while (cell != null && rowsHeight2 + cell.PRow.Height < scrollHeight2)
                            {
                                rowsHeight2 += cell.PRow.Height;
                                lastDisplayedCell = cell;

                                cell = PreviousRow(cell);
                            }

                            if (cell == null)
                                cell = lastDisplayedCell;

                            bForceRefresh = true;
                            break;

                        case Keys.Home:

                            // Home walks left from SelectedCells.FirstSelectedCell until it
                            // reaches a fixed column or the start, ending on the leftmost
                            // non-fixed cell. Without an anchor cell, the focused cell is kept.
                            TCell lastFixedColumnCell = FocusedCell;
                            cell = SelectedCells.FirstSelectedCell;
                            while (cell != null && !cell.PColumn.Fixed)
                            {
                                lastFixedColumnCell = cell;
                                cell = PreviousCell(cell, false);
                            }

                            cell = lastFixedColumnCell;
                            bForceRefresh = true;

                            break;

                        case Keys.End:

                            // End walks right from the focused cell to the last non-fixed cell.
                            TCell lastCell = FocusedCell;
                            cell = FocusedCell;

                            while (cell != null && !cell.PColumn.Fixed)
                            {
                                lastCell = cell;
                                cell = NextCell(cell, false);
                            }

                            cell = lastCell;
                            bForceRefresh = true;
                            break;

                        case Keys.Delete:

                            // When all non-fixed columns are selected, Delete only shows a
                            // message. Otherwise it deletes the active view's item when no cell is
                            // being edited and the view is editable, then re-sorts and refilters
                            // dashboard files.
                            if (AllNonFixedColumnsSelected)
                            {
                                ShowMessageBox?.Invoke(mFile.Lang.ValueForKeyNewLine("kHideColumn_All_Error"), Global.ProductName);
                            }
                            else
                            {
                                if (EditedCell == null && Global.app.ViewIsEditable())
                                {
                                    Global.app.activeView.DeleteItem();
                                    if (Global.app.mFile.IsDashboardFile)
                                    {
                                        ResortRefilterAllItems?.Invoke();
                                    }
                                }
                            }

                            break;


                        default:

                            // Keys with either of these flag bits set are not character keys; any
                            // other key sets characterKey for OnKeyPress.
                            if (((int)keyData & 0x40000) != 0 || ((int)keyData & 0x20000) != 0)
                            {
                                //Disable Control and Shift key cells
                            }
                            else
                            {
                                characterKey = true;
                            }

                            bForceRefresh = false;
                            break;
                    }

                    if (cell != null)
                    {
                        bool bEmpty = false;
                        // The target's row is looked up in TRows first and then in TRowsEmpty, and
                        // bEmpty records which list the index belongs to. Tablets clear the
                        // selection when the target is in an empty row.
                        int rowIndex = TRows.IndexOf(cell.PRow);
                        if (rowIndex < 0)
                        {
                            // Touch2
                            if (Global.IsTablet)
                                SelectAll(false);

                            rowIndex = TRowsEmpty.IndexOf(cell.PRow);
                            bEmpty = true;
                        }

                        int columnIndex = TColumns.IndexOf(cell.PColumn);
                        // The target is applied only if HideEditControl succeeds. The cell is
                        // fetched again from its indices; on tablets GetCellByPosition uses the
                        // column index and the focused row's index.
                        if (HideEditControl())
                        {
                            if (rowIndex >= 0)
                            {
                                if (Global.IsTablet)
                                    cell = GetCellByPosition(new CellPosition(columnIndex, GetIndex(FocusedCell.PRow)));
                                else
                                    cell = bEmpty ? TRowsEmpty[rowIndex].Cells[columnIndex] : TRows[rowIndex].Cells[columnIndex];
                            }

                            EnsureVisible(cell);
                            SelectCell(cell, true);
                            FocusedCell = cell;
                        }
                    }

                }
            }

            // Control without Shift handles Control+Home and Control+End after the Control bit is
            // removed. This is skipped when TRows is empty or no cell is focused.
            if (KeyControl && !KeyShift)
            {
                if (FocusedCell != null && TRows.Count > 0)
                {
                    keyData &= ~(Keys.Control);

                    TCell cell = null;
                    switch (keyData)
                    {
                        case Keys.Home:

                            // Control+Home goes to the first non-fixed cell of the first row.
                            TRow firstRow = TRows[0];
                            foreach (TCell celli in firstRow.Cells)
                                if (!celli.PColumn.Fixed)
                                {
                                    cell = celli;
                                    break;
                                }

                            bForceRefresh = true;
                            break;

                        case Keys.End:

                            // Control+End goes to the last cell of the last visible row.
                            TRow lastRow = TRows[0];
                            foreach (TRow celli in TRows)
                                if (celli.Visible)
                                    lastRow = celli; //This will assign the style properly in case we have row grouping and the last one is collapsed

                            try
                            {
                                cell = lastRow.Cells[lastRow.Cells.Count - 1];    //It can fail if we haven't a Columns collection 
                            }
                            catch
                            {
                            }

                            bForceRefresh = true;
                            break;
                    }

                    if (cell != null)
                    {
                        FocusedCell.Selected = false; //This will assign the previous style to the row in the case we have row grouping
                        FocusedCell.Focused = false;  //See ReorderCellsInSelection
                        EnsureVisible(cell);
                        SelectCell(cell, true);
                        FocusedCell = cell;
                    }
                }
            }

            // Control+Shift+E loads the focused row's subproject, under a wait cursor, when it has
            // not been loaded yet.
            if (keyData == (Keys.Control | Keys.Shift | Keys.E))
            {
                if (FocusedCell != null)
                {
                    if (FocusedCell.PRow.MustLoadSubProject)
                    {
                        Cursor = Cursors.WaitCursor;
                        ValdeTra.Mpp.Task subProject = (ValdeTra.Mpp.Task)FocusedCell.PRow.Tag;
                        ScreenControlParent.LoadSubproject(subProject);
                        Cursor = Cursors.Default;
                    }
                }
            }

            switch (keyData)
            {
                // Alt+Left and Alt+Right scroll the timescale and leave the refresh result
                // unchanged.
                case Keys.Alt | Keys.Left:
                    ScreenControlParent.ScrollTimescaleLeft();
                    break;

                case Keys.Alt | Keys.Right:
                    ScreenControlParent.ScrollTimescaleRight();
                    break;
            }

            switch (keyData)
            {
                // Format the current column <Alt+F3>
                case Keys.Alt | Keys.F3:

                    // Format Column
                    FormatColumn();
                    bForceRefresh = true;
                    break;
            }

            switch (keyData)
            {
                // Alt+Shift+Plus and Alt+Shift+Minus expand or collapse the selected rows.
                case Keys.Alt | Keys.Shift | Keys.Oemplus:
                    ScreenControlParent.ExpandSelected();
                    bForceRefresh = true;
                    break;

                case Keys.Alt | Keys.Shift | Keys.OemMinus:
                    ScreenControlParent.CollapseSelected();
                    bForceRefresh = true;
                    break;
            }

            // F8 switches ExtendSelection on or off.
            if (keyData == Keys.F8) 
                ExtendSelection = !ExtendSelection;

            // Insert adds a column when any columns are selected, and otherwise a blank item.
            if (keyData == Keys.Insert )
            {
                if (SelectedColumns.Count > 0)
                {
                    ScreenControlParent.InsertColumn();
                }
                else
                {
                    ScreenControlParent.InsertBlankItem();                                  
                }
                bForceRefresh = true;
            }
            return bForceRefresh;
        }

        /// <summary>
        /// Moves the keyboard range onto cell's row. A row outside the selection is added, with
        /// SelectRow's second argument true only while nothing is selected. Stepping back into the
        /// selection deselects CurrentRow, which shrinks the range. CurrentRow then becomes the
        /// target row, taken from TRows or TRowsEmpty.
        /// </summary>
        private void SetCurrentRowAndSelect(TCell cell)
        {
            if (!SelectedRows.Contains(cell.PRow))
            {
                SelectRow(cell.PRow, SelectedRows.Count == 0);
            }
            else
            {
                SelectedRows.Remove(CurrentRow);
                CurrentRow.Selected = false;
            }
            int rowIndex = TRows.IndexOf(cell.PRow);
            if (rowIndex >= 0)
                CurrentRow = TRows[rowIndex];
            else
            {
                rowIndex = TRowsEmpty.IndexOf(cell.PRow);
                CurrentRow = TRowsEmpty[rowIndex];
            }
        }

        /// <summary>
        /// Closes the gate, so ReorderCellsInSelection does nothing until it is opened again.
        /// </summary>
        private void StopReorderCellsInSelection()
        {
            _canReorderCells = false;
        }

        /// <summary>
        /// Opens the gate and applies the reorder once straight away.
        /// </summary>
        private void StartReorderCellsInSelection()
        {
            _canReorderCells = true;
            ReorderCellsInSelection();
        }

        /// <summary>
        /// Reorders only the last group of SelectedCells, and does nothing while the gate is closed
        /// or there are no groups.
        /// </summary>
        public void ReorderCellsInSelection()
        {
            if (_canReorderCells)
            {
                // For making the last group in selection stands in first place and the first at the end
                TCellsGroup group = SelectedCells.CellGroups.LastOrDefault();
                if (group != null)
                {
                    group.Reorder(true);
                }
            }
        }

        /// <summary>
        /// Process a command key.
        /// </summary>
        /// <param name="keyData">One of the Keys values that represents the key to process.</param>
        /// <returns>
        /// true if the key was processed by the control; otherwise, false.
        /// </returns>
        protected bool ProcessDialogKey(Keys keyData)
        {
            // The refresh flag from ProcessKey is returned unchanged.
            bool bForceRefresh = ProcessKey(keyData);

            return bForceRefresh;
        }
        #endregion

    }
}
