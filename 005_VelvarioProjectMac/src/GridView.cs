/*
 * Shows a project's tasks or resources in an editable grid and hooks the base grid's edit,
 * selection, column, hyperlink and row-move callbacks to the document model. Populate stores the
 * cell packages, the file and the item type, and the callbacks later read that state. After a
 * model change, most paths mark the document dirty and repopulate the enclosing screen. Dragging
 * the outline cue in the Name column to indent or outdent takes three steps: MouseDown detects the
 * press, MouseDragged computes and clamps a level offset and moves a black line, and MouseUp
 * applies the offset. Standard edit-menu actions go to the document's action delegates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;
using ValdeTra.Mpp;
using Mpp = ValdeTra.Mpp;
using ValdeTra;
using ValdeTra.support.CopyPasteCutDelete;
using Velvario.CommonAppLogic;

namespace Velvario.ProjectMac
{
    /// <summary>
    /// Registers the class with the Objective-C runtime under the name "GridView", so a nib can
    /// create it by that name.
    /// </summary>
    [Foundation.Register("GridView")]
    public class GridView : EditableGrid
    {
        /// <summary>
        /// Holds the per-view column widths and collapse state, updated by the columnResized and
        /// rowCollapsedOrExpanded callbacks.
        /// </summary>
        public GridViewModel gridViewModel = new GridViewModel();

        /// <summary>
        /// A nib-loaded instance comes through here and gets its callbacks from AwakeFromNib rather
        /// than from this constructor.
        /// </summary>
        public GridView (ObjCRuntime.NativeHandle handle) : base (handle) {}
        /// <summary>
        /// Programmatic creation wires the callbacks at once.
        /// </summary>
        public GridView ()
        {
            init();
        }

        /// <summary>
        /// Set by MouseDown only when the press lands inside a Name cell's outline cue band;
        /// MouseDragged and MouseUp read it to choose between indent dragging and the base grid
        /// behavior.
        /// </summary>
        bool lastMouseDownOnIndentDraggingCue = false;
        /// <summary>
        /// Clamp range for the drag offset, rebuilt at the start of each indent drag: the minimum
        /// is zero or negative (how far out) and the maximum is zero or positive (how far in).
        /// </summary>
        int minOutlineLevelOffsetForSelection = 0, maxOutlineLevelOffsetForSelection = 0;
        /// <summary>
        /// Outline levels to apply on mouse-up; zero means the pointer ended at the starting level.
        /// </summary>
        int currentOutlineLevelOffsetForDragging = 0;
        /// <summary>
        /// When set, DeleteSelectedRows calls this instead of marking the document dirty and
        /// repopulating.
        /// </summary>
        public Action refreshView = null;

        /// <summary>
        /// Sets grid options and assigns every callback closure; the closures read fields such as
        /// parentFile and gridContent that Populate fills later.
        /// </summary>
        void init()
        {
            firstColumnIsFixed = true;
            RowHeight = 22;
            canReorderColumns = true;

            // Opens the column definition dialog for the double-clicked header column of this
            // window's document.
            headerDoubleClicked = col =>
            {
                ColumnDefinitionWindow win = new ColumnDefinitionWindow(NSDocumentController.SharedDocumentController.DocumentForWindow(Window) as MyDocument, col, false);
                win.showDialog();
			};

            AllowsColumnSelection = canSelectColumns;

            // The final argument to ShowInfoDialogForItem is true for the Gantt, task sheet and
            // resource sheet screens and false for other screens. CanDoubleClickOnCell is cleared
            // for half a second after a single click on a hyperlink indicator.
            cellDoubleClicked = (row, col) =>
            {
                object item = GetSelectedItem();
                if (item != null && CanDoubleClickOnCell)
                    if (FindEnclosingPVScreen().Document.CurrentScreen is GanttChartScreen || FindEnclosingPVScreen().Document.CurrentScreen is TaskSheetScreen ||
                        FindEnclosingPVScreen().Document.CurrentScreen is ResourceSheetScreen)
                        FindEnclosingPVScreen().Document.ShowInfoDialogForItem(item, true);
                    else
                        FindEnclosingPVScreen().Document.ShowInfoDialogForItem(item, false);
            };

            // Saves the new width in the view model so it carries through repopulation.
            columnResized = delegate (int col)
            {
                gridViewModel.setColumnWidth(col, (int)TableColumns()[col].Width);
                (NSDocumentController.SharedDocumentController.DocumentForWindow(Window) as MyDocument).SetDirty();
            };

            // Reorders the underlying table's column list to match the header. For columns [A,B,C]
            // moved from 0 to 2: removing A gives [B,C], and inserting at 2 gives [B,C,A].
            columnMoved = delegate (int oldColumn, int newColumn)
            {
                ValdeTra.Mpp.Table table = (headerContent[0].mppItem as ViewData).Table;
                object columnToMove = table.Columns[oldColumn];
                table.Columns.RemoveAt(oldColumn);
                table.Columns.Insert(newColumn, columnToMove);

                (NSDocumentController.SharedDocumentController.DocumentForWindow(Window) as MyDocument).SetDirty();
            };

            // keep track of whether the outlines of the task have been toggled
            rowCollapsedOrExpanded = delegate (int row)
            {
                // The row's item is taken from its first cell. The screen is repopulated because
                // collapsing or expanding changes which rows exist.
                gridViewModel.collapseMppItem(gridContent[row][0].mppItem);

                (NSDocumentController.SharedDocumentController.DocumentForWindow(Window) as MyDocument).SetDirty();
                (FindEnclosingPVScreen() as AbstractPVScreen).Populate(true);
            };

            // Only the "hyperlink.gif" indicator is handled, and only when the row has an item.
            clickedIndicator = (NSEvent theEvent, string indicator, int row, int col, object mppItem) =>
            {
                if (mppItem != null)
                {
                    // Device-dependent bits are masked off so the later comparison matches Command
                    // alone; Command with another modifier does not count.
                    NSEventModifierMask flags = theEvent.ModifierFlags & NSEventModifierMask.DeviceIndependentModifierFlagsMask;
                    if (indicator == "hyperlink.gif")
                    {
                        // A first click blocks the cell double-click handler for 0.5 seconds, so a
                        // quick second click on the icon does not also open the info dialog.
                        if (theEvent.ClickCount == 1)
                        {
                            // single click will wait to possibly be a double-click. Once it is known it is a single click do the below, otherwise this gets reset to true in the other logic below
                            CanDoubleClickOnCell = false;
                            this.Invoke(() => CanDoubleClickOnCell = true, 0.5);
                        }
                        //double command-clicking can also happen as a double clicking event
                        if (flags == NSEventModifierMask.CommandKeyMask || theEvent.ClickCount == 2)
                        {
                            CanDoubleClickOnCell = true;
                            OpenHyperlink(mppItem);
                        }
                    }
                }
            };

            // A row inside gridContent edits an existing item. A row past it is the blank entry
            // row, which inserts a new task or resource at that index using the header cell's
            // field type.
            editingEnded = (row, col, newVal) =>
            {
                if (row < gridContent.Count)
                {
                    GridViewModelPackage.GridCellViewModelPackage o = gridContent[row][col];
                    // Unchanged text returns before anything is marked dirty or repopulated.
                    if (o.text == newVal) // only update if the value changed
                        return;
                    // Any exception from SetField is caught here, and the method still goes on to
                    // mark the document dirty and repopulate.
                    try
                    {
                        if (o.mppItem is Mpp.Task)
                            (o.mppItem as Mpp.Task).SetField(o.fieldType, newVal.Trim());
                        else if (o.mppItem is Mpp.Resource)
                            (o.mppItem as Mpp.Resource).SetField(o.fieldType, newVal.Trim());
                    }
                    catch (Exception) { }
                }
                else
                {
                    GridViewModelPackage.GridCellViewModelPackage o = headerContent[col];
                    try
                    {
                        if (itemsType == ClassType.RESOURCE)
                        {
                            // AllItems is reassigned after insertion so the active item list
                            // includes the new resource.
                            Resource resource = parentFile.ActiveViewData.InsertResource(row);
                            parentFile.ActiveViewData.AllItems = parentFile.ActiveViewData.AllResources;
                            resource.SetField(o.fieldType, newVal);
                        }
                        else if (itemsType == ClassType.TASK)
                        {
                            // Same steps as the resource branch: insert at the row index, refresh
                            // AllItems, then set the edited field.
                            ValdeTra.Mpp.Task task = parentFile.ActiveViewData.InsertTask(row);
                            parentFile.ActiveViewData.AllItems = parentFile.ActiveViewData.AllTasks;
                            task.SetField(o.fieldType, newVal);
                        }

                    }
                    catch (Exception) { }
                }

                // These steps run for both branches.
                MyDocument document = NSDocumentController.SharedDocumentController.DocumentForWindow(Window) as MyDocument;
                document.SetDirty();
                document.ChangesWereMade = true;
                document.CurrentScreen.Populate(true);  // can't simple call .refresh() because we did not change a value, we inserted a new item into our data structures
            };

            // Keeps whole-row selection consistent and publishes the selected items to the
            // enclosing screen.
            selectionChanged = () =>
            {
                GetSelectedColumns();

                var pvScreen = FindEnclosingPVScreen();

                // If any item is selected in the 1st column they all have to be selected
                List<int> selectedRows = selectionMatrix.GetSelectedCellsInColumn(0);
                if (selectedRows != null)
                {
                    // Compares the selection count before and after extending the rows, and
                    // redraws only if extending the rows added cells.
                    int sel = selectionMatrix.Count;
                    foreach (int row in selectedRows)
                        selectionMatrix.SetRow(row, true);

                    if (sel != selectionMatrix.Count)
                        SetNeedsDisplay();
                }

                // Gets null when columns are selected or nothing is selected.
                if (pvScreen != null)
                    pvScreen.SelectedItems = GetSelectedItems();
            };

            // Only task rows can move. Negative indices skip the move, but the grid is still
            // deselected and repopulated. Resource views throw.
            rowMoveRequested = (row, moveTo) =>
            {
                ViewData viewData = parentFile.ActiveViewData;
                switch (viewData.ItemsType)
                {
                    case ClassType.TASK:
                        if (row >= 0 && moveTo >= 0)
                        {
                            viewData.MoveTask(row, moveTo);
                            viewData.AllItems = viewData.AllTasks;
                        }
                        break;
                    default:
                        throw new NotImplementedException("Moving resources is not yet implemented");
                }
                DeselectAll();
                MyDocument.CurrentDocument?.SetDirty();
                FindEnclosingPVScreen().Populate(true);
            };
        }

        /// <summary>
        /// Opens the item's hyperlink address; items that are neither a task nor a resource are
        /// ignored.
        /// </summary>
        public static void OpenHyperlink(object mppItem)
        {
            if (mppItem is Mpp.Task task)
                MacUtils.OpenUrl(task.HyperlinkAddress);
            else if (mppItem is Resource resource)
                MacUtils.OpenUrl(resource.HyperlinkAddress);
        }

		/// <summary>
		/// Walks up the superview chain to the first AbstractPVScreen ancestor, returning null if
		/// the top is reached without one.
		/// </summary>
		public AbstractPVScreen FindEnclosingPVScreen()
		{
			NSView mySuper = Superview;
			while (!(mySuper is AbstractPVScreen))
			{
				if (mySuper != null)
					mySuper = mySuper.Superview;
				else
					return null;
			}
			return mySuper as AbstractPVScreen;
		}

        /// <summary>
        /// Nib-loaded instances get their callbacks here, after the base finishes awaking.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            init();
        }

        /// <summary>
        /// Must run before the callbacks fire, since they use parentFile, itemsType, gridContent
        /// and headerContent. Editability follows the active view's screen type.
        /// </summary>
        public void Populate(MPPFile mppFile, GridViewModelPackage package, int headerHeight)
        {
            this.headerHeight = headerHeight;
            gridContent = package.grid;
            headerContent = package.header;
            ViewData viewData = mppFile.ActiveViewData;
            CanEdit = MPPFile.IsScreenEditable(viewData.ScreenType, false);
            parentFile = mppFile;
            itemsType = viewData.ItemsType;

			// The header menu is attached only while the view is in a window, because the document
			// is looked up through that window.
			if (Window != null)
  				headerMenu = (NSDocumentController.SharedDocumentController.DocumentForWindow(Window) as MyDocument).gridHeaderMenu;

            // Row height comes from the first cell; an empty grid keeps the previous height.
            if (gridContent.Count > 0)
                RowHeight = gridContent[0][0].height;

            Populate();
        }

		/// <summary>
		/// Deletes without refreshing each time, then repopulates once. The offset corrects for
		/// indices that shift as columns are removed: for selected columns 1 and 3 in that order,
		/// column 1 is removed and then 3-1=2 is removed, which was originally column 3.
		/// </summary>
		public override void DeleteSelectedColumns()
		{
            List<int> columns = GetSelectedColumns();
            int offset = 0;
            foreach(int col in columns)
            {
                DeleteColumn(col - offset, false);
                offset += 1; // removing the column shifts the indices of the following columns up by 1
            }
            FindEnclosingPVScreen().Populate(true);
		}

        /// <summary>
        /// Deselects first so the selection matrix holds no indices of the removed column.
        /// </summary>
        public void DeleteColumn (int col, bool triggerRefresh = true)
		{
            DeselectAll();
            parentFile.ActiveViewData.Table.Columns.RemoveAt(col);

            if (triggerRefresh)
                FindEnclosingPVScreen().Populate(true);
        }

        /// <summary>
        /// Maps the grid selection onto a matrix over all of the view's items, then deletes through
        /// the delete manager.
        /// </summary>
        public override void DeleteSelectedRows ()
        {
            ViewData vd = parentFile.ActiveViewData;
            BitMatrix selectionMatrix = MyDocument.GetSelectionMatrixAssociateToAllItems(this, vd);
            DeleteManager.DeteleForSelection(vd, selectionMatrix);
            
            if (refreshView != null)
                refreshView();
            else
            {
                MyDocument.CurrentDocument?.SetDirty();
                FindEnclosingPVScreen().Populate(true);
            }
        }

        /// <summary>
        /// Cursor priority: a resize cursor over an editable Name cell's outline cue, then a
        /// pointing hand over a hyperlink indicator, then a pointing hand over non-blank text in
        /// hyperlink fields.
        /// </summary>
        protected override NSCursor cursorForEvent(NSEvent theEvent)
        {
            NSCursor result = base.cursorForEvent(theEvent);
            CoreGraphics.CGPoint loc = ConvertPointFromView(theEvent.LocationInWindow, null);
            int row = (int)GetRow(loc), col = (int)GetColumn(loc);

            if (row != -1 && col != -1 && col < headerContent.Count && row < gridContent.Count)
            {
                GridViewModelPackage.GridCellViewModelPackage p = gridContent[row][col];
                EditableGrid.EditableGridCell cell = GetView(col, row) as EditableGrid.EditableGridCell;
                // The cue band lies strictly between outline*w and (outline+1)*w in cell
                // coordinates. For outline 2 and widthPerOutlineLevel 16, x must be between 32 and
                // 48.
                if (cell != null && p.fieldType == (int)FieldType.Name && p.outline >= 0 && CanEdit)
                {
                    loc = cell.ConvertPointFromView(theEvent.LocationInWindow, null);
                    if (loc.X > p.outline * widthPerOutlineLevel && loc.X < (p.outline + 1) * widthPerOutlineLevel)
                        result = NSCursor.ResizeLeftRightCursor;
                }
                else if (!dragging && p.images != null)
                {
                    // Only the first hyperlink indicator is tested; the loop stops there whether
                    // or not the pointer is on it.
                    for (int i = 0; i < p.images.Count; i++)
                    {
                        if (p.images[i] == "hyperlink.gif")
                        {
                            loc = cell.ConvertPointFromView(theEvent.LocationInWindow, null);
                            if (cell.indicatorsView.Subviews[i].Frame.Contains(loc))
                                result = NSCursor.PointingHandCursor;
                            break;
                        }
                    }
                }
                else if (!dragging && !string.IsNullOrWhiteSpace(p.text))
                {
                    if (p.fieldType == (int)FieldType.Hyperlink || p.fieldType == (int)FieldType.HyperlinkAddress ||
                        p.fieldType == (int)FieldType.HyperlinkSubAddress || p.fieldType == (int)FieldType.HyperlinkResourceGuid ||
                        p.fieldType == (int)FieldType.HyperlinkTaskGuid || p.fieldType == (int)FieldType.HyperlinkProjectGuid ||
                        p.fieldType == (int)FieldType.HyperlinkSiteAddress || p.fieldType == (int)FieldType.HyperlinkScreenTip)
                        result = NSCursor.PointingHandCursor;
                }
            }

            return result;
        }

        public override void MouseUp(NSEvent theEvent)
        {
            // Finishes an indent drag. Otherwise the release goes to the base grid.
            if (lastMouseDownOnIndentDraggingCue && dragging)
            {
                dragging = false;
                lastMouseDownOnIndentDraggingCue = false;
                if (draggingLineIndicator != null)
                    draggingLineIndicator.RemoveFromSuperview();
                draggingLineIndicator = null;

                // An offset of zero means no level change, so the model is untouched.
                if (currentOutlineLevelOffsetForDragging != 0)
                {
                    bool hasToRefresh = false;
                    // Applies one level per pass, re-reading the selection each time. An offset of
                    // -2 runs two single-level outdents, and the screen repopulates only if any
                    // pass reported a change.
                    for (int k = 1; k <= Math.Abs(currentOutlineLevelOffsetForDragging); k++)
                    {
                        if (currentOutlineLevelOffsetForDragging > 0)
                            hasToRefresh |= parentFile.ActiveViewData.IndentTasks(GetSelectedItems().Cast<Mpp.Task>().ToList(), 1);
                        else
                            hasToRefresh |= parentFile.ActiveViewData.OutdentTasks(GetSelectedItems().Cast<Mpp.Task>().ToList(), 1);
                    }
                    if (hasToRefresh)
                    {
                        MyDocument.CurrentDocument?.SetDirty();
                        FindEnclosingPVScreen().Populate(true);
                    }
                }
            }
            else
                base.MouseUp(theEvent);
        }

        /// <summary>
        /// During an indent drag, moves a vertical line to the target outline level. Other drags go
        /// to the base grid.
        /// </summary>
        public override void MouseDragged(NSEvent theEvent)
        {
            CoreGraphics.CGPoint loc = ConvertPointFromView(theEvent.LocationInWindow, null);
            // Ignores drag events whose position equals the drag start point.
            if (draggingStartPoint == loc) // prevent mysterious mouse-dragged storms when opening the app using double-click (apparently generates click, dragging, dragging, dragging, .....)
                return;

            // Tells a deferred MouseDown replay that a drag has begun, so the replay is skipped.
            draggingStartedMeanwhile = true;
            if (lastMouseDownOnIndentDraggingCue)
            {
                if (!dragging)
                {
                    // With no item selection (or with columns selected) the indent drag does not
                    // start.
                    if (GetSelectedItems() == null)
                        return;
                    dragging = true;
                    draggingLineIndicator = new CustomBackgroundNSView { backgroundColor = NSColor.Black };
                    Superview.AddSubview(draggingLineIndicator);

                    // Maps each task with a non-zero UniqueID to the previous such task's level
                    // plus one, which is the deepest level it can take. For levels [1,2,1] the
                    // limits are 1, 2 and 3.
                    var tasksWithOutlines = new Dictionary<Mpp.Task, int>();
                    var parent = parentFile.AllTasks;
                    int p = 0;
                    foreach (Mpp.Task t in parent)
                    {
                        if (t.UniqueID != 0)
                        {
                            tasksWithOutlines[t] = p + 1;
                            p = t.OutlineLevel;
                        }
                    }

                    // 1000 is a starting sentinel for the minimum. The loop takes the smallest
                    // level-1 among the selected tasks and the largest limit-minus-level, then the
                    // minimum is negated. Selected levels 2 and 3 give a minimum of 1, so the
                    // offset can go down to -1.
                    minOutlineLevelOffsetForSelection = 1000;
                    maxOutlineLevelOffsetForSelection = 0;
                    foreach (Mpp.Task t in GetSelectedItems())
                    {
                        int x = t.OutlineLevel - 1;
                        if (x < minOutlineLevelOffsetForSelection)
                            minOutlineLevelOffsetForSelection = x;
                        if (tasksWithOutlines.ContainsKey(t))
                        {
                            int y = tasksWithOutlines[t] - t.OutlineLevel;
                            if (y > maxOutlineLevelOffsetForSelection)
                                maxOutlineLevelOffsetForSelection = y;
                        }
                    }
                    minOutlineLevelOffsetForSelection *= -1;
                }

                // Pointer position in the start cell's own coordinates, matching the cue band
                // measured in MouseDown.
                loc = GetView((int)draggingStartLocation.col, (int)draggingStartLocation.row).ConvertPointFromView(theEvent.LocationInWindow, null);

                NSView viewAtPoint = GetView((int)draggingStartLocation.col, (int)draggingStartLocation.row);

                // Target level under the pointer minus the start cell's level. For w=16, outline 1
                // and x=55: 55/16=3, so the offset is 3-1=2 before clamping.
                currentOutlineLevelOffsetForDragging = (int)loc.X / widthPerOutlineLevel - gridContent[draggingStartLocation.row][draggingStartLocation.col].outline;
                if (currentOutlineLevelOffsetForDragging < minOutlineLevelOffsetForSelection) currentOutlineLevelOffsetForDragging = minOutlineLevelOffsetForSelection;
                if (currentOutlineLevelOffsetForDragging > maxOutlineLevelOffsetForSelection) currentOutlineLevelOffsetForDragging = maxOutlineLevelOffsetForSelection;
                // A 2-point-wide, full-height line at the cell's left edge plus the target level
                // times the level width.
                draggingLineIndicator.Frame = new CoreGraphics.CGRect(viewAtPoint.Frame.Left + ((currentOutlineLevelOffsetForDragging + gridContent[draggingStartLocation.row][draggingStartLocation.col].outline) * widthPerOutlineLevel),
                        0, 2, Bounds.Height);

            }
            else
                base.MouseDragged(theEvent);
        }

        /// <summary>
        /// Resets the drag state on each press, so a drag that ended without MouseUp does not carry
        /// over.
        /// </summary>
        public override void MouseDown(NSEvent theEvent)
        {
            dragging = false;
            lastMouseDownOnIndentDraggingCue = false;

            CoreGraphics.CGPoint loc = ConvertPointFromView(theEvent.LocationInWindow, null);
            int row = (int)GetRow(loc), col = (int)GetColumn(loc);

            if (row != -1 && col != -1 && col < headerContent.Count && row < gridContent.Count)
            {
                // Recorded for any valid cell; MouseDragged uses it to find the cell and its
                // outline level.
                draggingStartLocation = new ValdeTra.BitMatrix.Coord(row, col);
                GridViewModelPackage.GridCellViewModelPackage p = gridContent[row][col];
                EditableGrid.EditableGridCell cell = GetView(col, row) as EditableGrid.EditableGridCell;
                if (cell != null && p.fieldType == (int)FieldType.Name && p.outline >= 0 && CanEdit)
                {
                    loc = cell.ConvertPointFromView(theEvent.LocationInWindow, null);
                    if (loc.X > p.outline * widthPerOutlineLevel && loc.X < (p.outline + 1) * widthPerOutlineLevel)
                    {
                        lastMouseDownOnIndentDraggingCue = true;

                        // A cue press on an already selected cell delays the base MouseDown by the
                        // double-click interval and skips it if dragging started meanwhile, so the
                        // drag keeps the current selection. On an unselected cell the base runs at
                        // once to select it first.
                        if (selectionMatrix.Get(row, col))
                        {
                            draggingStartedMeanwhile = false;
                            // the problem is: we don't need these calls for dragging, but we need them for normal single-cell editing.
                            // therefore only do this when mouse has not yet been dragged
                            this.Invoke(() => {
                                //if mouse has not yet been dragged and no new selection has been created while the invoke had been in the queue, recreate the mouse down event
                                if (!draggingStartedMeanwhile)
                                    base.MouseDown(theEvent);
                            }, NSEvent.DoubleClickInterval);
                        }
                        else
                            base.MouseDown(theEvent);
                        return;
                    }
                }
            }

            base.MouseDown(theEvent);
        }

        /// <summary>
        /// Returns null when columns are selected or no cells are selected. Otherwise it returns
        /// the first-column item of each selected row, once per row, in ascending row order. Rows
        /// past gridContent are skipped.
        /// </summary>
        public List<object> GetSelectedItems()
        {
            if (GetSelectedColumns() != null)
                return null;

            var l = GetSelectedCells();
            if (l == null)
                return null;

            SortedSet<int> selected_rows = new SortedSet<int>();
            foreach (var t in l)
            {
                selected_rows.Add(t.row);
            }

            List<object> selectedObjects = new List<object>();
            foreach (int sel in selected_rows)
            {
                if (sel < gridContent.Count)
                    selectedObjects.Add(gridContent[sel][0].mppItem);
            }
            return selectedObjects;
        }

        /// <summary>
        /// Prefers the selection cursor's row; a cursor on the blank entry row yields null without
        /// checking the selection.
        /// </summary>
        public object GetSelectedItem()
        {
            if (selectionCursor != null)
            {
                if (selectionCursor.row < gridContent.Count)
                    return gridContent[selectionCursor.row][0].mppItem;
                else
                    return null;
            }
            List<object> l = GetSelectedItems();
            if (l != null && l.Count > 0)
                return l[0];
            else
                return null;
        }

        /// <summary>
        /// Each exported selector lets the standard menu command reach this view through the
        /// responder chain and runs the matching delegate on the window's document, if one is set.
        /// </summary>
        [Export("undo:")]
        public void undo(NSObject sender)
        {
            (NSDocumentController.SharedDocumentController.DocumentForWindow(Window) as MyDocument).UndoAction?.Invoke();
        }

        [Export("redo:")]
        public void redo(NSObject sender)
        {
            (NSDocumentController.SharedDocumentController.DocumentForWindow(Window) as MyDocument).RedoAction?.Invoke();
        }

        [Export("copy:")]
        public void copy(NSObject sender)
        {
            (NSDocumentController.SharedDocumentController.DocumentForWindow(Window) as MyDocument).CopyAction?.Invoke();
        }

        [Export("cut:")]
        public void cut(NSObject sender)
        {
            (NSDocumentController.SharedDocumentController.DocumentForWindow(Window) as MyDocument).CutAction?.Invoke();
        }

        [Export("paste:")]
        public void paste(NSObject sender)
        {
            (NSDocumentController.SharedDocumentController.DocumentForWindow(Window) as MyDocument).PasteAction?.Invoke();
        }

        [Export("delete:")]
        public void delete(NSObject sender)
        {
            (NSDocumentController.SharedDocumentController.DocumentForWindow(Window) as MyDocument).DeleteAction?.Invoke();
        }

        [Export("selectAll:")]
        public void selectall(NSObject sender)
        {
            (NSDocumentController.SharedDocumentController.DocumentForWindow(Window) as MyDocument).SelectAllAction?.Invoke();
        }
    }
}
