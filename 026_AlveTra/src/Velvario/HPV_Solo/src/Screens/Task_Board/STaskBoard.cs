/*
 * Draws a task board whose columns are either board status columns or sprints, and turns mouse
 * input into selection, drag-and-drop reordering, column editing and task creation. Fill takes a
 * snapshot of the view's tasks, and PrefetchTasks groups and sorts them into one list per column.
 * PerformSearch narrows those lists into a second dictionary, which is otherwise the very same
 * instance as the full one. When flagged, OnPaint measures card heights into caches, lays cards
 * out top to bottom, and records the rectangles it drew so the mouse handlers can hit-test against
 * them. Dragging is tracked with a placeholder slot in OnMouseMove and committed in OnMouseUp
 * through MoveTaskTo, which rewrites ordering ids, reassigns the column and re-sorts; text boxes,
 * dialogs and menus are requested from the host through the public Action callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using AlveTra;
using AlveTra.Screens;
using PseudoDrawing = AlveTra.PseudoDrawing;
using PseudoInteractions = AlveTra.PseudoInteractions;

using ValdeTra.Mpp;
using static ValdeTra.Mpp.UndoRedo;
using ValdeTra.Support.Collections;
using ValdeTra.src.mpp.Agile;

namespace Velvario.HPV_Solo.src.Screens.Task_Board
{
    /// <summary>
    /// Mouse handlers read the clickable element lists filled by the last OnPaint, so hit-testing
    /// matches what was last drawn rather than the current data.
    /// </summary>
    public class STaskBoard : ScreenControl
    {
        #region Types

        /// <summary>
        /// A rectangle recorded while painting and hit-tested later. X is stored before the
        /// horizontal scroll shift. Y of header elements is the fixed header position, while Y of
        /// body elements is in content space before the vertical scroll shift, so handlers remove
        /// the scroll offsets from the mouse point before comparing.
        /// </summary>
        private class ClickableElement
        {
            /// <summary>
            /// AddNewColumn, BoardColumnTitle and SprintTitle are recorded in the header list by
            /// the title drawing methods; the add-task entries and Task are recorded in the body
            /// list.
            /// </summary>
            public enum Types
            {
                AddNewTask,
                AddNewTaskTextBoxPlaceholder,
                AddNewTaskClose,
                AddNewTaskAdd,
                AddNewColumn,
                Search,
                Task,
                BoardColumnTitle,
                SprintTitle
            }

            public Types Type;
            public int X;
            public int Y;
            public int Width;
            public int Height;
            /// <summary>
            /// Set only for elements of type Task; the mouse handlers read it to select a card or
            /// to find the card a drop lands after.
            /// </summary>
            public Task Task;
        }

        /// <summary>
        /// Gray slot showing where a dragged card would land. OnMouseMove creates it on the first
        /// drag step and keeps updating its column and row; OnMouseUp commits the move when Moved
        /// is true and then discards it.
        /// </summary>
        private class PlaceholderTask
        {
            public int Height;
            private int columnIndex;
            private int rowIndex;

            /// <summary>
            /// -1 means not yet set. The first value written to ColumnIndex or RowIndex is copied
            /// here and kept for the rest of the drag; OnMouseUp passes InitialColumnIndex to
            /// MoveTaskTo as the source column.
            /// </summary>
            public int InitialColumnIndex = -1;
            public int InitialRowIndex = -1;

            public int ColumnIndex
            {
                get { return columnIndex; }
                set
                {
                    if (InitialColumnIndex == -1)
                        InitialColumnIndex = value;
                    columnIndex = value;
                }
            }

            public int RowIndex
            {
                get { return rowIndex; }
                set
                {
                    if (InitialRowIndex == -1)
                        InitialRowIndex = value;
                    rowIndex = value;
                }
            }

            /// <summary>
            /// True once either index differs from its first value. Starting at column 1 row 3, a
            /// slot at column 1 row 3 gives false, while column 2 row 0 gives true.
            /// </summary>
            public bool Moved
            {
                get { return ColumnIndex != InitialColumnIndex || RowIndex != InitialRowIndex; }
            }
        }

        #endregion
        #region Private Members

        /// <summary>
        /// Taken from the application in Initialize and replaced by the file passed to Fill; every
        /// column, sprint and undo lookup on this board goes through it.
        /// </summary>
        private MPPFile mppFile = null;

        /// <summary>
        /// Column i starts at LeftMargin + i * (ColumnWidth + ColumnHorizontalSpace), so column 2
        /// starts at 54 + 2 * 240 = 534. Painting, hit-testing and editor positioning all repeat
        /// this formula with these constants, so changing one constant moves all of them together.
        /// </summary>
        private const int TopMargin = 46;
        private const int LeftMargin = 54;
        private const int ColumnWidth = 212;
        private const int ColumnHorizontalSpace = 28;
        private const int ColumnVerticalSpace = 12;

        private const int ColumnTitleWidth = 36;
        private const int ColumnTitleHeight = 18;
        private const int ColumnTitleBottomPadding = 20;

        /// <summary>
        /// Card drawing is clipped below this height and the vertical scroll bar starts here;
        /// OnMouseMove ignores drag positions at or above it.
        /// </summary>
        private const int HeaderHeight = 84;

        private const int AddNewTaskPlusWidth = 36;
        private const int AddNewTaskTextWidth = 176;
        private const int AddNewTaskHeight = 36;
        private const int AddNewTaskBoxHeight = 108;

        /// <summary>
        /// Card layout constants shared by GetTaskDataDrawOffsets, which computes card heights, and
        /// DrawTask, which draws with those heights; both must add the same margins, or cards
        /// overlap or leave gaps.
        /// </summary>
        private const int TaskNameWidth = 180;
        private const int TaskNameTopMargin = 14;
        private const int TaskNameBottomMargin = 15;
        private const int TaskNameLeftMargin = 13;

        private const int TaskResourceSeparatorWidth = 180;
        private const int TaskResourceSeparatorLeftMargin = 16;

        private const int TaskResourceNamesWidth = 168;
        private const int TaskResourceNamesTopMargin = 12;
        private const int TaskResourceNamesBottomMargin = 13;
        private const int TaskResourceNamesLeftMargin = 31;
        private const int ResourceNamesIconLeftMargin = 13;
        private const int ResourceNamesIconSize = 13;

        /// <summary>
        /// In control coordinates, without scroll adjustment. The mouse down, move and up handlers
        /// update it; DrawTask reads it to place the dragged card, and ScrollTimer_Tick reads it to
        /// decide on edge scrolling.
        /// </summary>
        private PseudoDrawing.Point mousePosition;
        private PseudoDrawing.Point mouseDownLocation;
        /// <summary>
        /// The negated scroll bar values. Adding them to content coordinates gives screen
        /// positions, and subtracting them from a mouse point gives content positions.
        /// </summary>
        private int scrollOffsetX = 0;
        private int scrollOffsetY = 0;
        private int mouseDownOffsetY = 0;

        private readonly PseudoDrawing.Pen TaskOutlinePen;

        /// <summary>
        /// Running top of the next card while a column is painted. OnPaint resets it for each
        /// column, and DrawNewTask, DrawTask and the skip branches in OnPaint advance it by each
        /// element's height plus a 12 pixel gap.
        /// </summary>
        private int currentTaskY = 0;

        public readonly PseudoInteractions.VScrollBarAdv vScrollBar;
        public readonly PseudoInteractions.HScrollBarAdv hScrollBar;
        private readonly AlveTra.Utility.Timer scrollTimer;

        private readonly PseudoDrawing.Color BackgroundColor = PseudoDrawing.Color.FromArgb(255, 230, 230, 230);
        private readonly PseudoDrawing.Color AddNewTaskPlusBackgroundColor = PseudoDrawing.Color.FromArgb(255, 37, 99, 35);
        private readonly PseudoDrawing.Color OutlineColor = PseudoDrawing.Color.FromArgb(255, 37, 99, 35);

        private readonly PseudoDrawing.Brush ColumnTitleBrush = new PseudoDrawing.SolidBrush(PseudoDrawing.Color.FromArgb(255, 68, 68, 68));
        private readonly PseudoDrawing.Brush AddNewColumnTitleBrush = new PseudoDrawing.SolidBrush(PseudoDrawing.Color.FromArgb(255, 49, 117, 40));
        private readonly PseudoDrawing.Brush TaskResourceSeparatorBrush = new PseudoDrawing.SolidBrush(PseudoDrawing.Color.FromArgb(255, 210, 210, 210));
        /// <summary>
        /// The moving brushes repeat the normal task colors with alpha 120, so the card being
        /// dragged is drawn translucent over the board.
        /// </summary>
        private readonly PseudoDrawing.Brush MovingTaskResourceSeparatorBrush = new PseudoDrawing.SolidBrush(PseudoDrawing.Color.FromArgb(120, 210, 210, 210));
        private readonly PseudoDrawing.Brush TaskNameBrush = new PseudoDrawing.SolidBrush(PseudoDrawing.Color.FromArgb(255, 68, 68, 68));
        private readonly PseudoDrawing.Brush MovingTaskNameBrush = new PseudoDrawing.SolidBrush(PseudoDrawing.Color.FromArgb(120, 68, 68, 68));
        private readonly PseudoDrawing.Brush TaskBackgroundBrush = PseudoDrawing.Brushes.White;
        private readonly PseudoDrawing.Brush MovingTaskBackgroundBrush = new PseudoDrawing.SolidBrush(PseudoDrawing.Color.FromArgb(120, 255, 255, 255));
        private readonly PseudoDrawing.Brush TaskPlaceholderBrush = new PseudoDrawing.SolidBrush(PseudoDrawing.Color.FromArgb(255, 105, 105, 105));

        private readonly PseudoDrawing.Font ColumnTitleFont = new PseudoDrawing.Font("Arial", 11f, PseudoDrawing.FontStyle.Bold);
        private readonly PseudoDrawing.Font TaskNameFont = new PseudoDrawing.Font("Arial", 10f, PseudoDrawing.FontStyle.Regular);
        private readonly PseudoDrawing.Font TaskResourceNamesFont = new PseudoDrawing.Font("Arial", 8f, PseudoDrawing.FontStyle.Regular);

        /// <summary>
        /// Set up in Initialize so titles stay on one line with an ellipsis; task names and
        /// resource names use word trimming on OSX.
        /// </summary>
        private readonly PseudoDrawing.StringFormat ColumnTitleStringFormat = new PseudoDrawing.StringFormat();
        private readonly PseudoDrawing.StringFormat StringFormatWordTrimming = new PseudoDrawing.StringFormat();

        /// <summary>
        /// Set whenever tasks or their text may have changed. Measuring needs a Graphics, so every
        /// card is remeasured in the next OnPaint, which then clears this flag.
        /// </summary>
        private bool mustRefreshDrawOffsetsCache = false;
        /// <summary>
        /// The key is the column position, 0 to count - 1, matching the index order of BoardColumns
        /// or Sprints for the current mode. PrefetchTasks rebuilds it.
        /// </summary>
        private readonly Dictionary<int, List<Task>> allTasksByColumn = new Dictionary<int, List<Task>>();
        /// <summary>
        /// Points to allTasksByColumn itself when no search is active. PerformSearch, MoveTask and
        /// SortTasks compare the two references to tell whether a separate filtered copy must be
        /// kept in step.
        /// </summary>
        private Dictionary<int, List<Task>> filteredTasksByColumn = null; // A subset of allTasksByColumn, ready to draw
        /// <summary>
        /// All three caches are keyed by UniqueID and filled with Add, so they must be cleared
        /// before a full refill; RegenerateCache and CacheTaskDrawOffsets both do this.
        /// </summary>
        private readonly Dictionary<int, int> cachedTaskNameHeight = new Dictionary<int, int>(); // uniqueID -> taskNameHeight
        private readonly Dictionary<int, int> cachedResourceNamesHeight = new Dictionary<int, int>(); // uniqueID -> resourceNamesHeight
        private readonly Dictionary<int, TaskDataDrawOffsets> cachedTaskDrawOffsets = new Dictionary<int, TaskDataDrawOffsets>(); // uniqueID -> TaskDataDrawOffsets

        /// <summary>
        /// Measured heights of one card: TaskHeight is the whole card, and the other two are the
        /// wrapped text blocks inside it.
        /// </summary>
        private struct TaskDataDrawOffsets
        {
            public int TaskHeight;
            public int TaskNameHeight;
            public int ResourceNamesHeight;
        }

        /// <summary>
        /// Both lists are cleared and refilled by every OnPaint. OnMouseUp hit-tests header
        /// elements with the raw mouse Y, because the header does not scroll vertically.
        /// </summary>
        private readonly List<ClickableElement> headerClickableElements = new List<ClickableElement>();
        private readonly List<ClickableElement> clickableElements = new List<ClickableElement>();

        /// <summary>
        /// Set by OnMouseDown when a card is hit and cleared when a click misses every card; menu
        /// commands and drags act on it.
        /// </summary>
        private Task selectedTask = null;
        public Task SelectedTask { get { return selectedTask; } }
        /// <summary>
        /// Where inside the card the mouse went down, so the dragged card keeps the same grab point
        /// under the cursor.
        /// </summary>
        private int selectedTaskOffsetX = 0;
        private int selectedTaskOffsetY = 0;
        /// <summary>
        /// While true, OnPaint draws the add-task box under the add-task button in the first
        /// column, and ComputeTotalHeight reserves 120 extra pixels for it.
        /// </summary>
        private bool showAddNewTaskBox = false;
        /// <summary>
        /// Set by OnMouseMove when a selected card is dragged and cleared at the start of
        /// OnMouseUp. While it is true, the card is drawn at the mouse and is not recorded as
        /// clickable.
        /// </summary>
        private bool movingTask = false;

        private PlaceholderTask placeholderTask = null;
        /// <summary>
        /// Everything below the header, in control coordinates. OnPaint clips card drawing to it so
        /// cards scrolled upward do not cover the column titles; OnResize rebuilds it.
        /// </summary>
        private Rectangle headerClipRectangle;

        /// <summary>
        /// maximumColumnHeight comes from ComputeTotalHeight and totalWidth from ComputeTotalWidth;
        /// each one sets the maximum of its scroll bar.
        /// </summary>
        private int maximumColumnHeight = 0;
        private int totalWidth = 0;

        /// <summary>
        /// Chosen in Fill. When true the columns are sprints and tasks are grouped by Sprint;
        /// otherwise they are grouped by BoardStatus.
        /// </summary>
        private bool isSprintPlanningBoard = false;
        /// <summary>
        /// Both are created in Fill to match the mode, so sorting and ordering ids use the sprint
        /// or the board-status ids consistently. PrefetchTasks and MoveTaskTo depend on them, so
        /// Fill must run first.
        /// </summary>
        private TaskBoardComparer? taskBoardComparer;
        private OrderingId? orderingIdHelper;

        /// <summary>
        /// Snapshot of the view's filtered tasks taken in Fill. PrefetchTasks groups it, and
        /// SortTasks uses its length to choose between sequential and parallel sorting.
        /// </summary>
        private Task[]? allViewTasks = new Task[0];

        /// <summary>
        /// Column being renamed, copied from currentColumnIndex in RenameBoardColumn so that
        /// SetNewBoardColumnName changes that column even if the mouse has moved since.
        /// </summary>
        private int activeColumnIndex = -1;
        /// <summary>
        /// Column under the last mouse event, clamped to the column range; the column menu commands
        /// and their enabled checks read it.
        /// </summary>
        private int currentColumnIndex = -1;

        #endregion

        #region Public Members

        /// <summary>
        /// Hooks the host wires up to show dialogs, editors and menus; each is invoked with ?. so
        /// an unset hook does nothing.
        /// </summary>
        public Action<MPPFile, ArrayList>? ShowAssignResources;
        public Action<Task>? ShowTaskInfo;
        public Action<Task>? ShowTaskNotes;
        public Action<Task, bool>? ShowRecurringTaskInfo;
        public Action<PseudoDrawing.Point, PseudoDrawing.Size>? ShowAddTaskTextBox;
        public Action<bool>? HideAddTaskTextBox;
        public Action<PseudoDrawing.Point, PseudoDrawing.Size>? ShowNewColumnTextBox;
        public Action? HideNewColumnTextBox;
        public Action<PseudoDrawing.Point, PseudoDrawing.Size, string>? ShowBoardColumnTextBox;
        public Action? HideBoardColumnTextBox;
        public Action<string, string>? ShowMessageBox;
        public Action? ShowTaskContextMenu;
        public Action? ShowSprintTitleContextMenu;
        public Action? ShowBoardColumnContextMenu;
        public Action? RefreshHorizontalScroll;

        #endregion

        #region Constructor

        /// <summary>
        /// The readonly pen, scroll bars and timer must be created here, before Initialize
        /// configures them.
        /// </summary>
        public STaskBoard()
        {
            this.TaskOutlinePen = new PseudoDrawing.Pen(new PseudoDrawing.SolidBrush(OutlineColor), 2);
            this.vScrollBar = new PseudoInteractions.VScrollBarAdv();
            this.hScrollBar = new PseudoInteractions.HScrollBarAdv();
            this.scrollTimer = new AlveTra.Utility.Timer();
            Initialize();
        }

        public STaskBoard(ViewData view)
           :this()
        {
        }

        /// <summary>
        /// Applies the string formats and places both scroll bars from the current Width and
        /// Height; OnResize repositions them later. The bar thickness is
        /// TaskResourceSeparatorLeftMargin, which is 16 pixels.
        /// </summary>
        void Initialize()
        {
            this.ColumnTitleStringFormat.Trimming = PseudoDrawing.StringTrimming.EllipsisCharacter;
            this.ColumnTitleStringFormat.FormatFlags = PseudoDrawing.StringFormatFlags.NoWrap;

            this.StringFormatWordTrimming.Trimming = PseudoDrawing.StringTrimming.Word;

            this.mppFile = Global.app.mFile;

            this.vScrollBar.Name = "vScrollBar";
            this.vScrollBar.Location = new PseudoDrawing.Point(Width - TaskResourceSeparatorLeftMargin, HeaderHeight);
            this.vScrollBar.Size = new PseudoDrawing.Size(TaskResourceSeparatorLeftMargin, Height - HeaderHeight);
            vScrollBar.Minimum = 0;
            vScrollBar.SmallChange = 10;
            vScrollBar.LargeChange = 10;
            // Scroll events go to the handlers below, which hide open editors and move the view.
            vScrollBar.Scroll += VScrollBar_Scroll;
            vScrollBar.Value = 0;

            this.hScrollBar.Name = "hScrollBar";
            this.hScrollBar.Location = new PseudoDrawing.Point(0, Height - TaskResourceSeparatorLeftMargin);
            this.hScrollBar.Size = new PseudoDrawing.Size(Width, TaskResourceSeparatorLeftMargin);
            hScrollBar.Minimum = 0;
            hScrollBar.SmallChange = 10;
            hScrollBar.LargeChange = 10;
            hScrollBar.Scroll += HScrollBar_Scroll;
            hScrollBar.Value = 0;

            
            this.headerClipRectangle = new Rectangle(0, HeaderHeight, Width, Height - HeaderHeight);

        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Writes 100% into the task's percent complete field and flags unsaved changes. It then
        /// refreshes without regrouping, so the card stays in its current column and is only
        /// remeasured.
        /// </summary>
        public void MarkTaskCompleted()
        {
            if (selectedTask == null) return;

            selectedTask.SetField(Column.TASK_PERCENT_COMPLETE, "100%");

            Global.app.changesWereMade = true;
            RefreshScreen(false);
        }

        /// <summary>
        /// After DeleteItem succeeds, clears the selection and resets Filled to force a full Fill,
        /// so the task snapshot and column groups are rebuilt without the deleted task.
        /// </summary>
        public void DeleteTaskMenuItem()
        {
            if (DeleteItem())
            {
                selectedTask = null;
                this.Filled = false;
                this.Fill(View.mFile, View.Name);
                Global.app.changesWereMade = true;

                this.Invalidate(true);
            }
        }

        /// <summary>
        /// Moves the column under the last mouse event one place right, then regroups, because
        /// column indexes and dictionary keys change. Any exception is swallowed, so a failure ends
        /// the command silently.
        /// </summary>
        public void MoveRightBoardColumn()
        {
            try
            {
                BoardColumn column = mppFile.BoardColumns[currentColumnIndex];
                mppFile.BoardColumns.MoveRight(column);

                Global.app.changesWereMade = true;
                RefreshScreen(true);
            }
            catch
            { }
        }

        /// <summary>
        /// Mirror of MoveRightBoardColumn, moving the column one place left;
        /// MoveLeftMenuItemEnabled reports it as enabled only from index 2 on.
        /// </summary>
        public void MoveLeftBoardColumn()
        {
            try
            {
                BoardColumn column = mppFile.BoardColumns[currentColumnIndex];
                mppFile.BoardColumns.MoveLeft(column);

                Global.app.changesWereMade = true;
                RefreshScreen(true);
            }
            catch
            { }
        }

        /// <summary>
        /// Deletes the column under the last mouse event. A Deleted result regroups and marks
        /// changes, and StillHasTasks shows a localized message; any other result, or an exception,
        /// does nothing.
        /// </summary>
        public void DeleteBoardColumn()
        {
            try
            {
                BoardColumn column = mppFile.BoardColumns[currentColumnIndex];
                BoardColumns.DeleteResult result = mppFile.BoardColumns.Delete(column);
                if (result == BoardColumns.DeleteResult.Deleted)
                {
                    RefreshScreen(true);
                    Global.app.changesWereMade = true;
                }
                else if (result == BoardColumns.DeleteResult.StillHasTasks)
                {
                    ShowMessageBox?.Invoke(Global.lang.HPVDictionary["kAgileTaskBoardNotEmptyColumn"].ToString(), Global.ProductName);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Opens the host's title editor over the column title. The position adds the horizontal
        /// scroll offset because the editor is placed in control coordinates: column 1 with no
        /// scroll gives x = 54 + 212 + 28 = 294 and y = 46.
        /// </summary>
        public void RenameBoardColumn()
        {
            try
            {
                this.activeColumnIndex = currentColumnIndex;

                BoardColumn column = mppFile.BoardColumns[activeColumnIndex];

                int x = LeftMargin + column.Index * ColumnWidth + ColumnHorizontalSpace * column.Index + this.scrollOffsetX;
                int y = TopMargin;
                PseudoDrawing.Size size = new PseudoDrawing.Size(ColumnWidth, ColumnTitleHeight);
                PseudoDrawing.Point pt = new PseudoDrawing.Point(x, y);

                this.ShowBoardColumnTextBox?.Invoke(pt, size, column.Title);
            }
            catch
            { }
        }

        /// <summary>
        /// Empty text is ignored. Uses activeColumnIndex from RenameBoardColumn, and refreshes
        /// without regrouping because only the title changed.
        /// </summary>
        public void SetNewBoardColumnName(string newText)
        {
            if (string.IsNullOrEmpty(newText))
                return;  
            
            BoardColumn column = mppFile.BoardColumns[activeColumnIndex];
            column.SetTitle(newText);

            Global.app.changesWereMade = true;
            RefreshScreen(false);
        }

        /// <summary>
        /// Open editors are hidden because their positions were computed for the old layout. Both
        /// bars are shortened by 16 pixels so they do not overlap in the lower right corner, and
        /// the extents are recomputed because the scroll maxima depend on Width and Height.
        /// </summary>
        public void OnResize()
        {
            HideNewColumnTextBox?.Invoke();
            HideBoardColumnTextBox?.Invoke();

            vScrollBar.Location = new PseudoDrawing.Point(Width - TaskResourceSeparatorLeftMargin, HeaderHeight);
            vScrollBar.Size = new PseudoDrawing.Size(TaskResourceSeparatorLeftMargin, Height - HeaderHeight - TaskResourceSeparatorLeftMargin);

            hScrollBar.Location = new PseudoDrawing.Point(0, Height - TaskResourceSeparatorLeftMargin);
            hScrollBar.Size = new PseudoDrawing.Size(Width - TaskResourceSeparatorLeftMargin, TaskResourceSeparatorLeftMargin);

            this.headerClipRectangle = new Rectangle(0, HeaderHeight, Width, Height - HeaderHeight);

            ComputeTotalWidth();
            ComputeTotalHeight();
            Invalidate(true);
        }

        /// <summary>
        /// newItems true rebuilds the column groups from the task snapshot; false only clears the
        /// measured heights. Either way OnPaint remeasures every card, because the flag is set.
        /// </summary>
        public override void RefreshScreen(bool newItems, bool preserveFocus = false)
        {
            this.mustRefreshDrawOffsetsCache = true;
            RegenerateCache(newItems);

            ComputeTotalHeight();
            SetOptions();
            Invalidate(true);
        }

        /// <summary>
        /// Finds the selected task by reference among the view's visible tasks, because
        /// View.DeleteTask takes an index. Returns false when nothing is selected or the task is
        /// not in that list.
        /// </summary>
        public override bool DeleteItem()
        {
            if (selectedTask == null) return false;

            int index = -1;
            List<Task> visibleTasks = View.GetVisibleTasks();
            for (int i = 0; i < visibleTasks.Count; ++i)
            {
                if (selectedTask == visibleTasks.ElementAt(i))
                {
                    index = i;
                    break;
                }
            }

            if (index == -1)
                return false;

            View.DeleteTask(index);
            return true;
        }

        /// <summary>
        /// Hands the file and a one-element list holding the selected task to the host's resource
        /// assignment hook; SetAssignments does exactly the same.
        /// </summary>
        public override void showAssignResources()
        {
            if (selectedTask == null) return;
            ArrayList arrayList = new ArrayList
            {
                selectedTask
            };
            if (arrayList.Count > 0)
            {
                ShowAssignResources?.Invoke(this.mppFile, arrayList);
            }
        }

        public override void SetAssignments()
        {
            if (selectedTask == null) return;
            ArrayList arrayList = new ArrayList
            {
                selectedTask
            };
            if (arrayList.Count > 0)
            {
                ShowAssignResources?.Invoke(this.mppFile, arrayList);
            }
        }

        /// <summary>
        /// Recurring tasks that have a RecurringTask go to the recurring dialog, and all other
        /// tasks go to the plain information dialog; OnMouseDoubleClick uses the same rule.
        /// </summary>
        public override void TaskInformation()
        {
            if (selectedTask == null) return;
            if (selectedTask.Recurring != null && (bool)selectedTask.Recurring && selectedTask.RecurringTask != null)
            {
                ShowRecurringTaskInfo?.Invoke(selectedTask, true);
            }
            else
            {
                ShowTaskInfo?.Invoke(selectedTask);
            }
        }

        /// <summary>
        /// Skips tasks flagged IsNull as well as an empty selection.
        /// </summary>
        public override void TaskNotes()
        {
            if (selectedTask == null) return;
            if (selectedTask.IsNull) return;
            ShowTaskNotes?.Invoke(selectedTask);
        }

        /// <summary>
        /// Appends a new task after the last visible task, names it, and places it in the board
        /// column and sprint with UniqueID 0, at ordering id 0. TaskBoardComparer breaks ties at
        /// ordering id 0 by start date and then UniqueID. Resetting Filled makes Fill rebuild the
        /// snapshot so the new card appears.
        /// </summary>
        public void AddNewTask(string taskName)
        {
            if (string.IsNullOrEmpty(taskName))
                return;

            List<Task> allViewTasks = View.GetVisibleTasks();

            Task task = View.InsertTask(allViewTasks.Count, (Guid?)null);
            task.SetField(Column.TASK_NAME, taskName);

            task.BoardStatus = mppFile.BoardColumns.GetByUniqueId(0);
            task.BoardStatusColumnOrderingId = 0;
            task.NextAvailableBoardStatusColumnOrderingId = 0;

            task.Sprint = mppFile.Sprints.GetByUniqueId(0);
            task.SprintColumnOrderingId = 0;
            task.NextAvailableSprintColumnOrderingId = 0;

            Global.app.changesWereMade = true;
            this.Filled = false;
            this.Fill(View.mFile, View.Name);
        }

        #endregion

        #region Protected Members

        public override void InsertNewItem()
        {
        }

        /// <summary>
        /// Turns Global.app.SwitchFill on during the base fill when this board has not been filled
        /// yet, then restores the caller's value. It then chooses the board mode, takes the task
        /// snapshot and regroups. The comparer and ordering helper must exist before
        /// RegenerateCache, since PrefetchTasks sorts and balances with them.
        /// </summary>
        public override void Fill(MPPFile mFile, string ViewName)
        {
            bool switchFill = Global.app.SwitchFill;
            this.mppFile = mFile;

            if (!this.Filled && !Global.app.SwitchFill)
            {
                Global.app.SwitchFill = true;
            }

            base.Fill(mFile, ViewName);

            Global.app.SwitchFill = switchFill;

            this.Filled = true;
            var view = mFile.Views[ViewName];

            // The mode depends on the view's English name matching this exact string; any other
            // name gives the board-status mode.
            this.isSprintPlanningBoard = view.EnglishName == "Sprint Planning Board";

            this.taskBoardComparer = new TaskBoardComparer(this.isSprintPlanningBoard);
            if (this.isSprintPlanningBoard)
                orderingIdHelper = new SprintColumnOrderingId();
            else
                orderingIdHelper = new BoardStatusColumnOrderingId();

            this.allViewTasks = view.AllFiltredTasks.Cast<Task>().ToArray();
            this.mustRefreshDrawOffsetsCache = true;
            RegenerateCache(true);

            ComputeTotalHeight();
            SetOptions();
        }

        /// <summary>
        /// Filtering is offered only for the view whose English name is exactly TaskBoard, and the
        /// splitter is turned off.
        /// </summary>
        protected override void SetOptions()
        {
            base.SetOptions();
            this.CanFilter = !string.IsNullOrEmpty(this.View.EnglishName) && this.View.EnglishName.Equals("TaskBoard");
            this.CanViewTaskInformation = true;
            this.CanViewTaskNotes = true;
            this.HasSplitter = false;
        }

        #endregion

        #region Paint

        /// <summary>
        /// Paints in two passes: first the column titles, shifted only horizontally, then the
        /// cards, clipped below the header and shifted by both scroll offsets. The dragged card is
        /// drawn last so it sits above the others.
        /// </summary>
        public void OnPaint(PaintEventArgs e)
        {
            // The offsets are derived again from the scroll bar values on every paint, so code
            // that sets a bar's Value directly is still honored here.
            scrollOffsetX = -Clamp(hScrollBar.Minimum, hScrollBar.Maximum, hScrollBar.Value);
            scrollOffsetY = -Clamp(vScrollBar.Minimum, vScrollBar.Maximum, vScrollBar.Value);

            e.Graphics.Clear(this.BackgroundColor);

            // Rebuilt from scratch, so only what this paint draws becomes clickable.
            this.headerClickableElements.Clear();
            this.clickableElements.Clear();

            e.Graphics.Save();
            e.Graphics.TranslateTransform(this.scrollOffsetX, 0);

            if (isSprintPlanningBoard)
            {
                for (int i = 0; i < this.mppFile.Sprints.Count; ++i)
                {
                    Sprint sprint = this.mppFile.Sprints[i];
                    this.DrawColumnTitle(e.Graphics, sprint);
                }
            }
            else
            {
                for (int i = 0; i < this.mppFile.BoardColumns.Count; ++i)
                {
                    BoardColumn column = this.mppFile.BoardColumns[i];
                    this.DrawColumnTitle(e.Graphics, column);
                }

                if (Global.HPPMode)
                    this.DrawAddNewColumn(e.Graphics);
            }

            // The X shift is undone so the clip rectangle is set in control coordinates, then
            // applied again together with the Y shift for the card area.
            e.Graphics.TranslateTransform(-this.scrollOffsetX, 0);
            e.Graphics.SetClip(this.headerClipRectangle, PseudoDrawing.CombineMode.Replace);
            e.Graphics.TranslateTransform(this.scrollOffsetX, 0);
            e.Graphics.Save();
            e.Graphics.TranslateTransform(0, this.scrollOffsetY);

            int x = 0;
            int y = 0;

            // When the cache is stale, remeasures every card with this paint's Graphics; this also
            // recomputes the scroll extents.
            if (mustRefreshDrawOffsetsCache)
            {
                this.CacheTaskDrawOffsets(e.Graphics);
                this.mustRefreshDrawOffsetsCache = false;
            }

            for (int i = 0; i < this.filteredTasksByColumn!.Count; ++i)
            {
                // Every column's cards start at y 86 in content coordinates, two pixels below the
                // 84 pixel header.
                this.currentTaskY = 86;

                List<Task> column = this.filteredTasksByColumn[i];

                // Same column formula as the titles, so cards line up under their headers.
                int taskX = LeftMargin + i * ColumnWidth + i * ColumnHorizontalSpace;

                // The add-task button and box exist only in the first column, and only in HPPMode.
                if (Global.HPPMode)
                {
                    if (i == 0)
                    {
                        this.DrawNewTask(e.Graphics);

                        if (this.showAddNewTaskBox)
                        {
                            this.DrawAddNewTaskBox(e.Graphics, taskX, this.currentTaskY);

                            // Check if we need to ensure the whole box add task box is onscreen
                            int tryY = (this.currentTaskY + this.scrollOffsetY) - HeaderHeight;
                            // When the open box starts above the visible area, the view scrolls so
                            // the box shows and this paint stops early; ScrollVerticallyBy
                            // invalidates, which paints again. Example: currentTaskY 134 and
                            // scrollOffsetY -100 give 134 - 100 - 84 = -50, so the view scrolls up
                            // by 50.
                            if (tryY < 0)
                            {
                                ScrollVerticallyBy(tryY);
                                return;
                            }

                            // The same check horizontally: a negative screen X scrolls left and
                            // stops this paint.
                            int tryX = (taskX + scrollOffsetX);
                            if (tryX < 0)
                            {
                                ScrollHorizontallyBy(tryX);
                                return;
                            }

                            // Room for the box, which is 108 pixels tall, plus the 12 pixel gap.
                            this.currentTaskY += 120;
                        }
                    }
                }

                int placeholderTaskY = 0;
                for (int j = 0; j < column.Count; ++j)
                {
                    Task task = column[j];

                    TaskDataDrawOffsets drawOffsets = GetCachedTaskDrawOffsets(e.Graphics, task);
                    // When the placeholder sits at row j, a gap of its height is left before task
                    // j, and its top is remembered for drawing after the loop.
                    if (this.placeholderTask != null && this.placeholderTask.ColumnIndex == i && this.placeholderTask.RowIndex == j)
                    {
                        placeholderTaskY = currentTaskY;

                        this.currentTaskY += this.placeholderTask.Height + 12;
                    }

                    // The dragged card keeps its old slot, so the column does not collapse while
                    // dragging. Its slot position is saved, but the card itself is drawn only
                    // after all columns.
                    if (this.selectedTask == task && this.movingTask)
                    {
                        x = taskX;
                        y = this.currentTaskY;

                        this.currentTaskY += drawOffsets.TaskHeight;
                        this.currentTaskY += 12;
                        continue;
                    }

                    // Cards wholly below the control, or hidden above the header, are not drawn
                    // and so are not clickable. They still advance the Y cursor so later cards
                    // stay in place.
                    if (this.currentTaskY + scrollOffsetY > this.Height ||
                        this.currentTaskY + drawOffsets.TaskHeight < -scrollOffsetY + HeaderHeight)
                    {
                        this.currentTaskY += drawOffsets.TaskHeight;
                        this.currentTaskY += 12;
                        continue;
                    }
                    this.DrawTask(e.Graphics, task, taskX, this.currentTaskY, ref drawOffsets);
                }

                // Draw placeholder (gray rectangle)
                if (this.placeholderTask != null)
                {
                    if (this.placeholderTask.ColumnIndex == i)
                    {
                        // A placeholder row at or past the end of the column goes after the last
                        // card.
                        if (this.placeholderTask.RowIndex >= column.Count)
                        {
                            placeholderTaskY = this.currentTaskY;
                        }

                        e.Graphics.FillRectangle(this.TaskPlaceholderBrush, taskX, placeholderTaskY, ColumnWidth, this.placeholderTask.Height);
                    }
                }
            }

            // x and y hold the dragged card's slot, but DrawTask replaces them with the mouse
            // position.
            if (this.selectedTask != null && this.movingTask)
            {
                TaskDataDrawOffsets drawOffsets = GetCachedTaskDrawOffsets(e.Graphics, this.selectedTask);
                this.DrawTask(e.Graphics, this.selectedTask, x, y, ref drawOffsets);
            }

            // Pairs with the two Save calls made earlier in this paint.
            e.Graphics.Restore();
            e.Graphics.Restore();
        }

        /// <summary>
        /// Places the title by column.Index rather than by the loop counter, and records it as a
        /// header element for right-click menus.
        /// </summary>
        private void DrawColumnTitle(PseudoDrawing.Graphics graphics, BoardColumn column)
        {
            int x = LeftMargin + column.Index * ColumnWidth + ColumnHorizontalSpace * column.Index;
            int y = TopMargin;
            graphics.DrawString(column.Title, this.ColumnTitleFont, this.ColumnTitleBrush, new Rectangle(x, y, ColumnWidth, ColumnTitleHeight), this.ColumnTitleStringFormat);

            this.headerClickableElements.Add(new ClickableElement(){ Type = ClickableElement.Types.BoardColumnTitle, X = x, Y = y, Width = ColumnWidth, Height = ColumnTitleHeight });
        }

        /// <summary>
        /// Sprint version of the board column overload, recording a SprintTitle element.
        /// </summary>
        private void DrawColumnTitle(PseudoDrawing.Graphics graphics, Sprint sprint)
        {
            int x = LeftMargin + sprint.Index * ColumnWidth + ColumnHorizontalSpace * sprint.Index;
            int y = TopMargin;
            graphics.DrawString(sprint.Title, this.ColumnTitleFont, this.ColumnTitleBrush, new Rectangle(x, y, ColumnWidth, ColumnTitleHeight), this.ColumnTitleStringFormat);

            this.headerClickableElements.Add(new ClickableElement() { Type = ClickableElement.Types.SprintTitle, X = x, Y = y, Width = ColumnWidth, Height = ColumnTitleHeight });
        }

        /// <summary>
        /// Placed in the slot after the last column: with 3 columns, x = 54 + 240 * 3 = 774.
        /// </summary>
        private void DrawAddNewColumn(PseudoDrawing.Graphics graphics)
        {
            int x = LeftMargin + ((ColumnWidth + ColumnHorizontalSpace) * this.mppFile.BoardColumns.Count);
            int y = TopMargin;
            graphics.DrawString(Global.lang.ValueForKey( "kAgileAddNewColumn"), this.ColumnTitleFont, this.AddNewColumnTitleBrush, new Rectangle(x, y, ColumnWidth, ColumnTitleHeight), this.ColumnTitleStringFormat);

            this.headerClickableElements.Add(new ClickableElement() { Type = ClickableElement.Types.AddNewColumn, X = x, Y = y, Width = ColumnWidth, Height = ColumnTitleHeight });
        }

        /// <summary>
        /// Draws the add-task button at the top of the first column and advances the cursor by its
        /// 36 pixel height plus a 12 pixel gap.
        /// </summary>
        private void DrawNewTask(PseudoDrawing.Graphics graphics)
        {
            int x = LeftMargin;

            this.clickableElements.Add(new ClickableElement() { Type = ClickableElement.Types.AddNewTask, X = x, Y = this.currentTaskY, Width = ColumnWidth, Height = AddNewTaskHeight });

            graphics.FillRectangle(new PseudoDrawing.SolidBrush(this.AddNewTaskPlusBackgroundColor), x, this.currentTaskY, AddNewTaskPlusWidth, AddNewTaskHeight);
            graphics.DrawString("+", new PseudoDrawing.Font("Arial", 18f, PseudoDrawing.FontStyle.Bold), PseudoDrawing.Brushes.White, new PseudoDrawing.Point((int) (x + 7.5), (int) (this.currentTaskY + 2.5)));
            x += AddNewTaskPlusWidth;

            graphics.FillRectangle(PseudoDrawing.Brushes.White, x, this.currentTaskY, AddNewTaskTextWidth, 36);
            graphics.DrawString(ValdeTra.Mpp.MPPUtility.RemoveAmp(Global.lang.ValueForKey("kEdit_NewTask")), this.TaskNameFont, PseudoDrawing.Brushes.Black, x + 10, this.currentTaskY + 10);

            this.currentTaskY += AddNewTaskHeight + 12;
        }

        /// <summary>
        /// Draws one card from the top given by x and y, using heights measured earlier, and
        /// records it as clickable unless it is the dragged card. The drawing steps must follow the
        /// same order and margins as GetTaskDataDrawOffsets.
        /// </summary>
        private void DrawTask(PseudoDrawing.Graphics graphics, Task task, int x, int y, ref TaskDataDrawOffsets taskDataDrawOffsets)
        {
            bool hasResourceNames = task.ResourceNames.Count() > 0;
            // True when the top of the card is not below the bottom of the control; cards that
            // start further down are not recorded as clickable.
            bool visible = y + scrollOffsetY <= Height;
            // Top of the card before y is advanced through it, used for the clickable rectangle.
            int tempY = y;
            RectangleF? originalClippingRect = null;
            Rectangle? clippingRect = null;
            bool isPartOfMovingTask = this.selectedTask == task && this.movingTask;
            // The dragged card follows the mouse and keeps the grab offset; subtracting the scroll
            // offset cancels the translation already applied to the Graphics. The clip is narrowed
            // to the card here and restored at the end.
            if (this.selectedTask == task && this.movingTask)
            {
                x = this.mousePosition.X - this.selectedTaskOffsetX - this.scrollOffsetX;
                y = this.mousePosition.Y - this.selectedTaskOffsetY - this.scrollOffsetY;

                originalClippingRect = graphics.ClipBounds;
                clippingRect = new Rectangle(x, y, ColumnWidth, taskDataDrawOffsets.TaskHeight);
                graphics.SetClip(clippingRect.Value, PseudoDrawing.CombineMode.Replace);
            }

            // The selection outline starts one pixel up and to the left of the card.
            int rightBottomShadowX = x - 1;
            int rightBottomShadowY = y - 1;

            // Draw the whole task rectangle with the confined size
            graphics.FillRectangle(isPartOfMovingTask ? this.MovingTaskBackgroundBrush : this.TaskBackgroundBrush, x, y, ColumnWidth, taskDataDrawOffsets.TaskHeight);

            // A finished task shows image 1 of the board image list in the top right corner of its
            // card.
            if (task.PercentComplete.CanShow100Percent)
            {
                graphics.DrawImage(PseudoDrawing.TaskBoardImages.agileImages.Images[1], x + ColumnWidth - 22, y + 6);
            }

            // On OSX the name is drawn with word trimming and 2 pixels further right; elsewhere no
            // string format is passed. The name rectangle is 5 pixels taller than the measured
            // height.
            y += TaskNameTopMargin;

            // Draw the task name with the word trimming
            if (Global.Platform.Equals(Platform.OSX))
                graphics.DrawString(task.Name, this.TaskNameFont, isPartOfMovingTask ? this.MovingTaskNameBrush : this.TaskNameBrush, new Rectangle(x + TaskNameLeftMargin + (Global.Platform.Equals(Platform.OSX) ? 2 : 0), y, TaskNameWidth, taskDataDrawOffsets.TaskNameHeight + 5), this.StringFormatWordTrimming); 
            else
                graphics.DrawString(task.Name, this.TaskNameFont, isPartOfMovingTask ? this.MovingTaskNameBrush : this.TaskNameBrush, new Rectangle(x + TaskNameLeftMargin + (Global.Platform.Equals(Platform.OSX) ? 2 : 0), y, TaskNameWidth, taskDataDrawOffsets.TaskNameHeight + 5), null);

            y += taskDataDrawOffsets.TaskNameHeight;

            y += TaskNameBottomMargin;

            // Only cards with resource names get the separator line and the resource line, which
            // has image 2 of the board image list beside it. On OSX that text is drawn 4 pixels
            // higher, in a rectangle 10 pixels taller, with word trimming.
            if (hasResourceNames)
            {
                // The separator is drawn 6 pixels above the point reached after the name's bottom
                // margin.
                graphics.FillRectangle(isPartOfMovingTask ? this.MovingTaskResourceSeparatorBrush : this.TaskResourceSeparatorBrush, x + TaskResourceSeparatorLeftMargin, y - 6, TaskResourceSeparatorWidth, 1);

                y += 1;

                y += TaskResourceNamesTopMargin;

                graphics.DrawImage(PseudoDrawing.TaskBoardImages.agileImages.Images[2], x + ResourceNamesIconLeftMargin, y - 2);

                if (Global.Platform.Equals(Platform.OSX))
                    graphics.DrawString(task.ResourceNames.ToString(), this.TaskResourceNamesFont, isPartOfMovingTask ? this.MovingTaskNameBrush : this.TaskNameBrush, new Rectangle(x + TaskResourceNamesLeftMargin, y - 4, TaskResourceNamesWidth, taskDataDrawOffsets.ResourceNamesHeight + 10), this.StringFormatWordTrimming);
                else
                    graphics.DrawString(task.ResourceNames.ToString(), this.TaskResourceNamesFont, isPartOfMovingTask ? this.MovingTaskNameBrush : this.TaskNameBrush, new Rectangle(x + TaskResourceNamesLeftMargin, y, TaskResourceNamesWidth, taskDataDrawOffsets.ResourceNamesHeight), null);

            }

            // The outline is drawn only for the selected card, and only when it is not being
            // dragged.
            if (this.selectedTask == task && !this.movingTask)
            {
                graphics.DrawRectangle(this.TaskOutlinePen, rightBottomShadowX, rightBottomShadowY,
                    ColumnWidth + 2, taskDataDrawOffsets.TaskHeight);
            }

            // Every card except the dragged one advances the cursor here; the dragged card's slot
            // was already advanced in OnPaint.
            if (this.selectedTask != task || !this.movingTask)
            {
                this.currentTaskY += taskDataDrawOffsets.TaskHeight;
                this.currentTaskY += 12;
            }

            if (visible && !isPartOfMovingTask)
                this.clickableElements.Add(new ClickableElement() { Type = ClickableElement.Types.Task, Task = task, X = x, Y = tempY, Width = ColumnWidth, Height = taskDataDrawOffsets.TaskHeight });

            if (originalClippingRect != null)
            {
                graphics.SetClip(originalClippingRect.Value);
            }
        }

        /// <summary>
        /// Converts a content position to control coordinates by adding the scroll offsets, because
        /// the host places the text box over the control; the box is 172 by 30 pixels.
        /// </summary>
        private void ShowAddNewTaskTextBox(int x, int y)
        {
            PseudoDrawing.Point pt = new(x + scrollOffsetX, y + scrollOffsetY);
            PseudoDrawing.Size size = new(ColumnWidth -40, AddNewTaskHeight -6);
            ShowAddTaskTextBox?.Invoke(pt, size);
        }

        /// <summary>
        /// Draws the add-task box and records its close button, text field and Add button as
        /// clickable. The host text box is placed again on every paint at x + 20, y + 35, so it
        /// follows scrolling while the box stays open.
        /// </summary>
        private void DrawAddNewTaskBox(PseudoDrawing.Graphics graphics, int x, int y)
        {
            graphics.FillRectangle(this.TaskBackgroundBrush, x, y, ColumnWidth, AddNewTaskBoxHeight);

            int closeX = x + 186;
            int closeY = y + 1;
            graphics.DrawImage(PseudoDrawing.TaskBoardImages.agileImages.Images[0], x + 186, y + 1);
            this.clickableElements.Add(new ClickableElement() { Type = ClickableElement.Types.AddNewTaskClose, X = closeX, Y = closeY, Width = 26, Height = 26 });

            graphics.DrawRectangle(new PseudoDrawing.Pen(new PseudoDrawing.SolidBrush(PseudoDrawing.Color.FromArgb(255, 212, 212, 212)), 1), x + 11, y + 27, 190, 29);
            this.clickableElements.Add(new ClickableElement() { Type = ClickableElement.Types.AddNewTaskTextBoxPlaceholder, X = x + 12, Y = y + ColumnHorizontalSpace, Width = 188, Height = 27 });

            using (PseudoDrawing.StringFormat format = new PseudoDrawing.StringFormat())
            {
                format.FormatFlags = PseudoDrawing.StringFormatFlags.NoWrap;
                format.Trimming = PseudoDrawing.StringTrimming.Character;

                ShowAddNewTaskTextBox(x + ColumnTitleBottomPadding, y + 35);
            }

            using (PseudoDrawing.StringFormat format = new PseudoDrawing.StringFormat())
            {
                format.LineAlignment = PseudoDrawing.StringAlignment.Center;
                format.Alignment = PseudoDrawing.StringAlignment.Center;

                graphics.FillRectangle(new PseudoDrawing.SolidBrush(PseudoDrawing.Color.FromArgb(255, 210, 210, 210)), x + 126, y + 74, 75, 25);
                graphics.DrawString(Global.lang.ValueForKey("kAgileAdd"), this.TaskNameFont, TaskNameBrush, new Rectangle(x + 128, y + 75, 69, 23), format);
                this.clickableElements.Add(new ClickableElement() { Type = ClickableElement.Types.AddNewTaskAdd, X = x + 131, Y = y + 74, Width = 70, Height = 25 });
            }
        }

        /// <summary>
        /// Closes the box, passing false to the host hook, and recomputes the height because the
        /// 120 pixels reserved for the box are no longer needed.
        /// </summary>
        private void OnAddNewTaskBoxClose()
        {
            HideAddTaskTextBox?.Invoke(false);

            showAddNewTaskBox = false;
            ComputeTotalHeight();
            Invalidate(true);
        }

        private void OnAddNewTaskClicked()
        {
            showAddNewTaskBox = true;
            ComputeTotalHeight();
            Invalidate(true);
        }

        /// <summary>
        /// Passes true to the host's hide hook, where closing passes false, then refreshes the
        /// active view with regrouping.
        /// </summary>
        public void OnAddNewTaskAddClicked()
        {
            showAddNewTaskBox = false;

            HideAddTaskTextBox?.Invoke(true);
            Global.app.activeView.RefreshScreen(true);
        }

        /// <summary>
        /// Scrolls fully right first so the new-column slot is visible. ScrollHorizontallyBy
        /// updates scrollOffsetX at once, so the editor position computed below already includes
        /// it.
        /// </summary>
        private void OnAddNewColumnClicked()
        {
            this.ScrollHorizontallyBy(hScrollBar.Maximum - hScrollBar.Value);

            int x = LeftMargin + ((ColumnWidth + ColumnHorizontalSpace) * this.mppFile.BoardColumns.Count) + this.scrollOffsetX;
            int y = TopMargin;
            PseudoDrawing.Point pt = new(x, y);
            PseudoDrawing.Size size = new PseudoDrawing.Size(ColumnWidth, ColumnTitleHeight);
            ShowNewColumnTextBox?.Invoke(pt, size);
            Invalidate(true);
        }

        /// <summary>
        /// An Added result regroups so the new column gets its own list, AlreadyExists shows a
        /// localized message, and an empty name only repaints.
        /// </summary>
        public void AddNewColumn(string newColumnName)
        {
            if (!string.IsNullOrEmpty(newColumnName))
            {
                var result = mppFile.BoardColumns.Add(newColumnName);
                if (result == ValdeTra.src.mpp.Agile.BoardColumns.AddBoardColumnResult.Added)
                {
                    this.mustRefreshDrawOffsetsCache = true;
                    RegenerateCache(true);
                    Global.app.changesWereMade = true;
                }
                else if (result == ValdeTra.src.mpp.Agile.BoardColumns.AddBoardColumnResult.AlreadyExists)
                {
                    ShowMessageBox?.Invoke(Global.lang.HPVDictionary["kAgileTaskBoardColumnNameAlreadyExists"].ToString(), Global.ProductName);
                }
            }

            Invalidate(true);
        }

        /// <summary>
        /// Editors are hidden because they sit at fixed control positions that scrolling would make
        /// stale; the view then moves by the difference between the new and old values.
        /// </summary>
        public void VScrollBar_Scroll(object sender, PseudoInteractions.ScrollEventArgs e)
        {
            this.HideAddTaskTextBox?.Invoke(false);
            this.HideNewColumnTextBox?.Invoke();
            this.HideBoardColumnTextBox?.Invoke();

            ScrollVerticallyBy(e.NewValue - e.OldValue);
        }

        public void HScrollBar_Scroll(object sender, PseudoInteractions.ScrollEventArgs e)
        {
            this.HideAddTaskTextBox?.Invoke(false);
            this.HideNewColumnTextBox?.Invoke();
            this.HideBoardColumnTextBox?.Invoke();

            ScrollHorizontallyBy(e.NewValue - e.OldValue);
        }

        /// <summary>
        /// Requests that land outside the bar's range are ignored, not clamped: Value 90, Maximum
        /// 100 and amount 20 give 110, so nothing moves. The offset is updated at once, so later
        /// code in the same call sees it.
        /// </summary>
        private void ScrollVerticallyBy(int amount)
        {
            int value = vScrollBar.Value + amount;
            if (value < vScrollBar.Minimum || value > vScrollBar.Maximum)
                return;

            this.vScrollBar.Value = value;
            this.scrollOffsetY = -vScrollBar.Value;
            Invalidate(true);
        }

        /// <summary>
        /// Horizontal version of ScrollVerticallyBy, with the same rule of ignoring out-of-range
        /// requests.
        /// </summary>
        private void ScrollHorizontallyBy(int amount)
        {
            int value = hScrollBar.Value + amount;
            if (value < hScrollBar.Minimum || value > hScrollBar.Maximum)
                return;

            hScrollBar.Value = value;
            this.scrollOffsetX = -hScrollBar.Value;
            Invalidate(true);
        }

        /// <summary>
        /// Auto-scrolls while a card is dragged near an edge, by as many pixels as the pointer is
        /// inside the 70 pixel zone. Example: HeaderHeight 84 gives a top zone ending at 154, so a
        /// pointer at y 124 scrolls up by 30.
        /// </summary>
        private void ScrollTimer_Tick(object sender, EventArgs e)
        {
            if (!movingTask)
                return;

            // Vertical Scrolling

            int minHeightToStartScrolling = HeaderHeight + 70;
            int maxHeightToStartScrolling = Height - 70;

            if (mousePosition.Y >= 0 && mousePosition.Y <= minHeightToStartScrolling)
            {
                int diff = minHeightToStartScrolling - mousePosition.Y;
                // When a step would pass the top, Value is set directly and scrollOffsetY is not
                // touched here; OnPaint derives the offset again from Value.
                if (vScrollBar.Value - diff < vScrollBar.Minimum)
                {
                    vScrollBar.Value = 0;
                }
                else
                {
                    ScrollVerticallyBy(-diff);
                }

                Invalidate(true);
            }
            else if (mousePosition.Y <= Height && mousePosition.Y >= maxHeightToStartScrolling)
            {
                int diff = mousePosition.Y - maxHeightToStartScrolling;
                if (vScrollBar.Value + diff > vScrollBar.Maximum)
                {
                    vScrollBar.Value = vScrollBar.Maximum;
                }
                else
                {
                    ScrollVerticallyBy(diff);
                }

                Invalidate(true);
            }

            // Horizontal Scrolling

            int minWidthToStartScrolling = 70;
            int maxWidthToStartScrolling = Width - 70;

            // The vertical case checks for a non-negative Y, but no lower bound is checked here,
            // so a pointer to the left of the control also scrolls left.
            if (mousePosition.X <= minWidthToStartScrolling)
            {
                int diff = minWidthToStartScrolling - mousePosition.X;
                if (hScrollBar.Value - diff < hScrollBar.Minimum)
                {
                    hScrollBar.Value = 0;
                }
                else
                {
                    ScrollHorizontallyBy(-diff);
                }

                Invalidate(true);
            }
            else if (mousePosition.X >= maxWidthToStartScrolling)
            {
                int diff = mousePosition.X - maxWidthToStartScrolling;
                if (hScrollBar.Value + diff > hScrollBar.Maximum)
                {
                    hScrollBar.Value = hScrollBar.Maximum;
                }
                else
                {
                    ScrollHorizontallyBy(diff);
                }

                Invalidate(true);
            }
        }

        /// <summary>
        /// An empty query restores the shared dictionary. Otherwise a task matches on a lowercase
        /// substring hit in its name or, failing that, in its resource names, so each task is added
        /// at most once.
        /// </summary>
        public void PerformSearch(string query)
        {
            if (query.Length == 0)
            {
                this.filteredTasksByColumn = this.allTasksByColumn;
                ComputeTotalHeight();
                Invalidate(true);
                return;
            }

            // Initialize the filtered dictionary if it hasn't already
            if (this.filteredTasksByColumn == this.allTasksByColumn)
            {
                // Creates one empty list for each key from 0 to count - 1 the first time; later
                // searches reuse and clear those lists.
                this.filteredTasksByColumn = new Dictionary<int, List<Task>>();
                for (int i = 0; i < this.allTasksByColumn!.Keys.Count; ++i)
                {
                    this.filteredTasksByColumn.Add(i, new List<Task>());
                }
            }
            else
            {
                for (int i = 0; i < this.filteredTasksByColumn!.Keys.Count; ++i)
                {
                    this.filteredTasksByColumn[i].Clear();
                }
            }

            // Each column is handled by a single parallel iteration, so matches keep the column's
            // sort order; the lock guards the list being added to.
            query = query.ToLower();

            // use parrallel loops to speed up the search.
            System.Threading.Tasks.Parallel.ForEach(this.allTasksByColumn!, (columnTasks, s) =>
            {
                for (int j = 0; j < columnTasks.Value.Count; ++j)
                {
                    Task task = columnTasks.Value[j];
                    if (task.Name.ToLower().Contains(query))
                    {
                        lock (this.filteredTasksByColumn[columnTasks.Key])
                        {
                            this.filteredTasksByColumn[columnTasks.Key].Add(task); 
                        }
                        continue;
                    }
                    if (task.ResourceNames.ToString().ToLower().Contains(query))
                    {
                        lock (this.filteredTasksByColumn[columnTasks.Key])
                        {
                            this.filteredTasksByColumn[columnTasks.Key].Add(task); 
                        }
                        continue;
                    }
                }
            });

            ComputeTotalHeight();
            Invalidate(true);
        }

        /// <summary>
        /// The wheel moves the view by the event's Delta, and out-of-range results are ignored:
        /// Value 50 and Delta 120 give -70, so nothing scrolls. The add-task text box is hidden
        /// with true.
        /// </summary>
        public void OnMouseWheel(PseudoInteractions.MouseEventArgs e)
        {
            HideAddTaskTextBox?.Invoke(true);

            int value = vScrollBar.Value - e.Delta;

            if (value >= vScrollBar.Minimum && value <= vScrollBar.Maximum)
                vScrollBar.Value = value;

            Invalidate(true);
        }

        /// <summary>
        /// Acts on the task selected by the preceding mouse down, not on the clicked point.
        /// </summary>
        public void OnMouseDoubleClick(PseudoInteractions.MouseEventArgs e, PseudoDrawing.Point point)
        {
            if (e.Button == PseudoInteractions.MouseButtons.Left && selectedTask != null)
            {
                if (selectedTask.Recurring != null && (bool)selectedTask.Recurring && selectedTask.RecurringTask != null)
                {
                    ShowRecurringTaskInfo?.Invoke(selectedTask, true);
                }
                else
                {
                    ShowTaskInfo?.Invoke(selectedTask);
                }
            }
        }

        /// <summary>
        /// Converts the point to content coordinates and works out the column under it. Example:
        /// content X 600 gives (600 - 54) / 240 = 2, clamped to the column range; the +1 and -1
        /// cancel out. Only Task elements are handled here; OnMouseUp acts on the other clickable
        /// types.
        /// </summary>
        public void OnMouseDown(PseudoInteractions.MouseEventArgs e, PseudoDrawing.Point point)
        {
            this.HideNewColumnTextBox?.Invoke();
            this.HideBoardColumnTextBox?.Invoke();

            this.mouseDownLocation = point;
            this.mousePosition = point;
            this.mouseDownOffsetY = scrollOffsetY;

            int relativeMouseDownLocationX = this.mouseDownLocation.X + -this.scrollOffsetX;
            int relativeMouseDownLocationY = this.mouseDownLocation.Y + -this.scrollOffsetY;

            int targetColumnCount = this.isSprintPlanningBoard ? this.mppFile.Sprints.Count : this.mppFile.BoardColumns.Count;
            int targetColumnIndex = (Clamp(0, targetColumnCount - 1, (relativeMouseDownLocationX - LeftMargin) / (ColumnWidth + ColumnHorizontalSpace)) + 1);
            this.currentColumnIndex = targetColumnIndex - 1;
            
            for (int i = 0; i < this.clickableElements.Count; ++i)
            {
                ClickableElement element = this.clickableElements[i];
                // The hit test includes both edges, so a point on a shared border matches
                // whichever element comes first in the list.
                if (relativeMouseDownLocationX < element.X || relativeMouseDownLocationX > element.X + element.Width ||
                    relativeMouseDownLocationY < element.Y || relativeMouseDownLocationY > element.Y + element.Height)
                {
                    continue;
                }

                if (element.Type == ClickableElement.Types.Task)
                {
                    // Records the grab offset and clears any drag state, so a new drag starts
                    // fresh in OnMouseMove.
                    this.selectedTask = element.Task;
                    this.selectedTaskOffsetX = relativeMouseDownLocationX - element.X;
                    this.selectedTaskOffsetY = relativeMouseDownLocationY - element.Y;
                    this.movingTask = false;
                    this.placeholderTask = null;

                    Invalidate(true);
                    return;
                }
            }
            
            // A click that misses every card clears the selection.
            this.selectedTask = null;
            this.selectedTaskOffsetX = 0;
            this.selectedTaskOffsetY = 0;
            Invalidate(true);
        }

        public bool DeleteColumnMenuItemEnabled()
        {
            // Column 0 is never reported as deletable.
            return currentColumnIndex > 0;
        }

        public bool MoveLeftMenuItemEnabled()
        {
            // Enabled from column 2 on, so column 1 is never offered a swap into position 0.
            return currentColumnIndex > 0 && currentColumnIndex > 1;
        }

        public bool MoveRightMenuItemEnabled()
        {
            // Enabled for columns 1 to count - 2.
            return currentColumnIndex > 0 && currentColumnIndex < mppFile.BoardColumns.Count - 1;
        }

        /// <summary>
        /// Ends any drag and commits the placeholder position if it moved, then handles the click.
        /// Actions run only when no drag was in progress, so releasing a dragged card over a button
        /// triggers nothing else.
        /// </summary>
        public void OnMouseUp(PseudoInteractions.MouseEventArgs e, PseudoDrawing.Point point)
        {
            bool isMovingTask = this.movingTask;
            this.movingTask = false;

            if (this.placeholderTask != null)
            {
                if (this.placeholderTask.Moved && this.placeholderTask.InitialColumnIndex != -1)
                {
                    // selectedTask is non-null here because OnMouseMove creates a placeholder only
                    // while a task is selected.
                    MoveTaskTo(this.selectedTask!, this.placeholderTask.ColumnIndex, this.placeholderTask.RowIndex, this.placeholderTask.InitialColumnIndex);
                }
                this.placeholderTask = null;
            }

            Invalidate(true);

            // Check if mouse down a on clickable element
            mousePosition = point;
            // hScrollBar.Value is used as the horizontal offset here, and OnPaint derives
            // scrollOffsetX from the same value. The raw Y is used first because header elements
            // do not scroll vertically.
            int relativeMouseDownLocationX = mousePosition.X + hScrollBar.Value;
            int relativeMouseDownLocationY = mousePosition.Y;

            int targetColumnCount = this.isSprintPlanningBoard ? this.mppFile.Sprints.Count : this.mppFile.BoardColumns.Count;
            int targetColumnIndex = (Clamp(0, targetColumnCount - 1, (relativeMouseDownLocationX - LeftMargin) / (ColumnWidth + ColumnHorizontalSpace)) + 1);
            this.currentColumnIndex = targetColumnIndex - 1;

            for (int i = 0; i < this.headerClickableElements.Count; ++i)
            {
                ClickableElement element = this.headerClickableElements[i];
                if (relativeMouseDownLocationX < element.X || relativeMouseDownLocationX > element.X + element.Width ||
                    relativeMouseDownLocationY < element.Y || relativeMouseDownLocationY > element.Y + element.Height)
                {
                    continue;
                }

                switch (element.Type)
                {
                    // Adding a column responds only to the left button, while both title types
                    // open their menus only on the right button.
                    case ClickableElement.Types.AddNewColumn:
                        if (Global.HPPMode && !isMovingTask && e.Button == PseudoInteractions.MouseButtons.Left)
                            this.OnAddNewColumnClicked();
                        return;
                    case ClickableElement.Types.BoardColumnTitle:
                        if (Global.HPPMode && !isMovingTask && e.Button == PseudoInteractions.MouseButtons.Right)
                        {
                            this.ShowBoardColumnContextMenu?.Invoke();
                        }
                        return;
                    case ClickableElement.Types.SprintTitle:
                        if (Global.HPPMode && !isMovingTask && e.Button == PseudoInteractions.MouseButtons.Right)
                        {
                            this.ShowSprintTitleContextMenu?.Invoke();
                        }
                        return;
                }
            }

            // Body elements are in content coordinates, so the vertical scroll is removed only at
            // this point.
            relativeMouseDownLocationY += -this.scrollOffsetY;

            for (int i = 0; i < this.clickableElements.Count; ++i)
            {
                ClickableElement element = this.clickableElements[i];
                if (relativeMouseDownLocationX < element.X || relativeMouseDownLocationX > element.X + element.Width ||
                    relativeMouseDownLocationY < element.Y || relativeMouseDownLocationY > element.Y + element.Height)
                {
                    continue;
                }

                switch (element.Type)
                {
                    case ClickableElement.Types.AddNewTaskClose:
                        if (!isMovingTask)
                            this.OnAddNewTaskBoxClose();
                        return;
                    case ClickableElement.Types.AddNewTask:
                        if (Global.HPPMode && !isMovingTask)
                            this.OnAddNewTaskClicked();
                        return;
                    case ClickableElement.Types.AddNewTaskAdd:
                        if (Global.HPPMode && !isMovingTask)
                            this.OnAddNewTaskAddClicked();
                        return;
                    case ClickableElement.Types.AddNewTaskTextBoxPlaceholder:
                        if (Global.HPPMode && !isMovingTask)
                        {
                        }
                        return;
                    case ClickableElement.Types.AddNewColumn:
                        if (Global.HPPMode && !isMovingTask && e.Button == PseudoInteractions.MouseButtons.Left)
                            this.OnAddNewColumnClicked();
                        return;
                    case ClickableElement.Types.BoardColumnTitle:
                        if (Global.HPPMode && !isMovingTask && e.Button == PseudoInteractions.MouseButtons.Right)
                        {
                            this.ShowBoardColumnContextMenu?.Invoke();
                        }
                        return;
                    case ClickableElement.Types.SprintTitle:
                        if (Global.HPPMode && !isMovingTask && e.Button == PseudoInteractions.MouseButtons.Right)
                        {
                            this.ShowSprintTitleContextMenu?.Invoke();
                        }
                        return;
                    // A right click on a card opens the task context menu for the task selected at
                    // mouse down.
                    case ClickableElement.Types.Task:
                        if (Global.HPPMode && !isMovingTask && e.Button == PseudoInteractions.MouseButtons.Right && this.selectedTask != null)
                        {
                            this.ShowTaskContextMenu?.Invoke();
                        }
                        return;
                }
            }
        }

        /// <summary>
        /// While a selected card is dragged with either button in HPPMode, keeps the placeholder at
        /// the slot under the pointer; afterwards it resets the cursor.
        /// </summary>
        public void OnMouseMove(PseudoInteractions.MouseEventArgs e, PseudoDrawing.Point point)
        {
            mousePosition = point;
            int relativeMouseDownLocationX = mousePosition.X + -this.scrollOffsetX;
            int relativeMouseDownLocationY = mousePosition.Y + -this.scrollOffsetY;

            int targetColumnCount = this.isSprintPlanningBoard ? this.mppFile.Sprints.Count : this.mppFile.BoardColumns.Count;
            int targetColumnIndex = (Clamp(0, targetColumnCount - 1, (relativeMouseDownLocationX - LeftMargin) / (ColumnWidth + ColumnHorizontalSpace)) + 1);
            this.currentColumnIndex = targetColumnIndex - 1;

            if (Global.HPPMode && this.selectedTask != null && (e.Button == PseudoInteractions.MouseButtons.Left || e.Button == PseudoInteractions.MouseButtons.Right))
            {
                Cursor = PseudoInteractions.Cursors.Default;
                this.movingTask = true;

                if (this.placeholderTask == null)
                {
                    if (cachedTaskDrawOffsets.TryGetValue(this.selectedTask.UniqueID, out TaskDataDrawOffsets drawOffsets))
                    {
                        // The placeholder copies the card's measured height, or uses 50 pixels if
                        // the card was never measured.
                        this.placeholderTask = new PlaceholderTask() { Height = drawOffsets.TaskHeight };
                    }
                    else
                    {
                        this.placeholderTask = new PlaceholderTask() { Height = 50 };
                    }
                }

                // Find the closest Y for TaskClickableElements
                int minDiff = 0;
                Task? closestTask = null;

                // Positions in the header, in the left margin or in a gap between columns return
                // early and leave the placeholder where it last was.
                if (relativeMouseDownLocationY <= HeaderHeight)
                {
                    Invalidate(true);
                    return;
                }

                if (Between(relativeMouseDownLocationX, 0, LeftMargin))
                {
                    Invalidate(true);
                    return;
                }

                for (int i = 0; i < targetColumnCount; ++i)
                {
                    // Gap i runs from the right edge of column i to the left edge of column i + 1,
                    // so gap 0 spans 266 to 294.
                    int minX = LeftMargin + ((i + 1) * ColumnWidth) + (i * ColumnHorizontalSpace);
                    int maxX = minX + ColumnHorizontalSpace;
                    if (Between(relativeMouseDownLocationX, minX, maxX))
                    {
                        Invalidate(true);
                        return;
                    }
                }

                // Looks for the card in the pointer's column whose vertical center is the lowest
                // one above the pointer; minDiff holds the largest such center seen so far. The
                // placeholder then goes right after that card, or at row 0 if no center is above
                // the pointer.
                for (int i = 0; i < this.clickableElements.Count; ++i)
                {
                    ClickableElement element = this.clickableElements[i];
                    if (element.Type != ClickableElement.Types.Task)
                        continue;

                    // Only the horizontal bounds are checked, so cards above or below the pointer
                    // in that column all take part.
                    if (relativeMouseDownLocationX < element.X || relativeMouseDownLocationX > element.X + element.Width)
                        continue;

                    // The placeholder is placed if the mouse Y is greater than the clickable element Y + its own H/2.
                    int clickableElementCenterY = element.Y + element.Height / 2;
                    // If the mouse Y is greater than the clickable element Y + its own H/2
                    // we have found our task
                    if (clickableElementCenterY < relativeMouseDownLocationY)
                    {
                        // Keep the lowest such task above the mouse
                        if (minDiff <= clickableElementCenterY)
                        {
                            minDiff = clickableElementCenterY;
                            closestTask = (Task?)element.Task;
                        }
                    }
                }
                
                this.placeholderTask.ColumnIndex = targetColumnIndex - 1;

                if (closestTask == null)
                {
                    this.placeholderTask.RowIndex = 0;
                }
                else
                {
                    // The row comes from the filtered list, which is what GetAboveBelowTasks
                    // expects; a card not found there gives -1 + 1 = 0.
                    this.placeholderTask.RowIndex = this.GetTaskRow(closestTask, this.placeholderTask.ColumnIndex) + 1;
                }

                // Moving into another column can make it the tallest one, so the scroll range is
                // recomputed.
                if (placeholderTask.InitialColumnIndex != placeholderTask.ColumnIndex)
                {
                    ComputeTotalHeight();
                }

                Invalidate(true);
            }

            // Hovering the add-task text field leaves the cursor as it is; every other position
            // sets the default cursor.
            for (int i = 0; i < this.clickableElements.Count; ++i)
            {
                ClickableElement element = this.clickableElements[i];
                if (relativeMouseDownLocationX < element.X|| relativeMouseDownLocationX > element.X + element.Width ||
                    relativeMouseDownLocationY < element.Y || relativeMouseDownLocationY > element.Y + element.Height)
                {
                    continue;
                }

                if (element.Type == ClickableElement.Types.AddNewTaskTextBoxPlaceholder)
                {
                    return;
                }

                this.Cursor = PseudoInteractions.Cursors.Default;
                return;
            }
            this.Cursor = PseudoInteractions.Cursors.Default;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Clears all three measurement caches; with newItems it also regroups, which drops any
        /// active search.
        /// </summary>
        private void RegenerateCache(bool newItems = false)
        {
            this.cachedTaskNameHeight.Clear();
            this.cachedResourceNamesHeight.Clear();
            this.cachedTaskDrawOffsets.Clear();

            if (newItems)
            {
                PrefetchTasks();
            }
        }

        /// <summary>
        /// Drops IsNull, summary and non-agile tasks, then, for each column in index order,
        /// collects the tasks whose Sprint or BoardStatus is that column object. Claimed tasks
        /// leave the pool, so later columns scan fewer, and tasks matching no column appear on no
        /// column. Each column is then sorted and passed to CheckForBalance.
        /// </summary>
        private void PrefetchTasks()
        {
            this.allTasksByColumn.Clear();

            List<Task> allTasks = new List<Task>(this.allViewTasks);
            allTasks.RemoveAll(task => task.IsNull || task.Summary.Bool || !task.Agile.Bool);

            if (isSprintPlanningBoard)
            {
                for (int i = 0; i < this.mppFile.Sprints.Count; ++i)
                {
                    Sprint sprint = this.mppFile.Sprints[i];

                    List<Task> tasksByColumn = new List<Task>();

                    this.allTasksByColumn[i] = tasksByColumn;

                    // Get all the tasks of the current column
                    for (int j = 0; j < allTasks.Count; ++j)
                    {
                        Task task = allTasks[j];

                        if (task.Sprint != sprint) continue;

                        tasksByColumn.Add(task);
                    }

                    allTasks.RemoveAll(t => tasksByColumn.Contains(t));

                    tasksByColumn.Sort(this.taskBoardComparer);

                    this.orderingIdHelper.CheckForBalance(tasksByColumn);
                }
            }
            else
            {
                for (int i = 0; i < this.mppFile.BoardColumns.Count; ++i)
                {
                    BoardColumn column = this.mppFile.BoardColumns[i];

                    List<Task> tasksByColumn = new List<Task>();

                    this.allTasksByColumn[i] = tasksByColumn;

                    // Get all the tasks of the current column
                    for (int j = 0; j < allTasks.Count; ++j)
                    {
                        Task task = allTasks[j];

                        if ((task.Summary.Bool || !task.Agile.Bool) || task.BoardStatus != column) continue;

                        tasksByColumn.Add(task);
                    }

                    allTasks.RemoveAll(t => tasksByColumn.Contains(t));

                    tasksByColumn.Sort(this.taskBoardComparer);

                    this.orderingIdHelper.CheckForBalance(tasksByColumn);
                }
            }

            // Regrouping discards any search, because the filtered view becomes the full
            // dictionary again.
            filteredTasksByColumn = allTasksByColumn;

            SortTasks();

            this.mustRefreshDrawOffsetsCache = true;
        }

        /// <summary>
        /// Height of the name wrapped at 180 pixels, rounded up, plus 3: a measured 31.2 gives 32 +
        /// 3 = 35. It is cached per UniqueID until the caches are cleared.
        /// </summary>
        private int CachedTaskNameHeight(PseudoDrawing.Graphics graphics, Task task)
        {
            if (!this.cachedTaskNameHeight.TryGetValue(task.UniqueID, out int taskNameHeight))
            {
                taskNameHeight = (int) Math.Ceiling(graphics.MeasureString(task.Name, this.TaskNameFont, TaskNameWidth).Height) + 3;
                this.cachedTaskNameHeight.Add(task.UniqueID, taskNameHeight);
            }

            return taskNameHeight;
        }

        /// <summary>
        /// Height of the resource names wrapped at 168 pixels and rounded up, cached per UniqueID.
        /// </summary>
        private int CachedResourceNamesHeight(PseudoDrawing.Graphics graphics, Task task)
        {
            if (!this.cachedResourceNamesHeight.TryGetValue(task.UniqueID, out int resourceNamesHeight))
            {
                resourceNamesHeight = (int) Math.Ceiling(graphics.MeasureString(task.ResourceNames.ToString(), this.TaskResourceNamesFont, TaskResourceNamesWidth).Height);
                this.cachedResourceNamesHeight.Add(task.UniqueID, resourceNamesHeight);
            }

            return resourceNamesHeight;
        }

        /// <summary>
        /// Fallback for cards that CacheTaskDrawOffsets did not measure; it measures and caches
        /// them on first use.
        /// </summary>
        private TaskDataDrawOffsets GetCachedTaskDrawOffsets(PseudoDrawing.Graphics graphics, Task task)
        {
            if (!this.cachedTaskDrawOffsets.TryGetValue(task.UniqueID, out var drawOffset))
            {
                drawOffset = GetTaskDataDrawOffsets(graphics, task);
                this.cachedTaskDrawOffsets.Add(task.UniqueID, drawOffset);
            }

            return drawOffset;
        }

        /// <summary>
        /// Measures every task in every column of the full grouping, not just the search result, so
        /// searching needs no remeasure; it then recomputes both scroll extents.
        /// </summary>
        private void CacheTaskDrawOffsets(PseudoDrawing.Graphics graphics)
        {
            this.cachedTaskNameHeight.Clear();
            this.cachedResourceNamesHeight.Clear();
            this.cachedTaskDrawOffsets.Clear();

            for (int i = 0; i < this.allTasksByColumn.Count; ++i)
            {
                List<Task> column = this.allTasksByColumn[i];
                for (int j = 0; j < column.Count; ++j)
                {
                    Task task = column[j];

                    TaskDataDrawOffsets drawOffsets = GetTaskDataDrawOffsets(graphics, task);
                    this.cachedTaskDrawOffsets.Add(task.UniqueID, drawOffsets);
                }
            }

            this.ComputeTotalHeight();
            this.ComputeTotalWidth();
        }

        /// <summary>
        /// TaskHeight is the top margin plus the name plus the bottom margin, plus the separator,
        /// margins and resource names when there are any. Example: a name of 35 with no resources
        /// gives 14 + 35 + 15 = 64; with resource names of 12 it becomes 64 + 12 + 12 + 13 + 1 =
        /// 102.
        /// </summary>
        private TaskDataDrawOffsets GetTaskDataDrawOffsets(PseudoDrawing.Graphics graphics, Task task)
        {
            TaskDataDrawOffsets drawOffsets = new TaskDataDrawOffsets();

            bool isPartOfMovingTask = this.selectedTask == task && this.movingTask;
            bool hasResourceNames = task.ResourceNames.Count() > 0;

            drawOffsets.TaskNameHeight = CachedTaskNameHeight(graphics, task);
            drawOffsets.ResourceNamesHeight = 0;
            drawOffsets.TaskHeight = drawOffsets.TaskNameHeight + TaskNameTopMargin + TaskNameBottomMargin;

            if (hasResourceNames)
            {
                drawOffsets.ResourceNamesHeight = CachedResourceNamesHeight(graphics, task);
                drawOffsets.TaskHeight += drawOffsets.ResourceNamesHeight + TaskResourceNamesTopMargin + TaskResourceNamesBottomMargin + 1;
            }

            if (isPartOfMovingTask)
            {
                return drawOffsets;
            }

            return drawOffsets;
        }

        #endregion
        #region Task Moving
        /// <summary>
        /// Translates a slot in the filtered column into neighbors in the full column, so ordering
        /// ids stay consistent with tasks hidden by a search. Example: full [A, B, C, D] and
        /// filtered [B, D] give, for row 1, below D and above C; row 2 gives above D and no task
        /// below; row 0 gives below A.
        /// </summary>
        private void GetAboveBelowTasks(Task task, int dstColumnIndex, int dstRowIndex, out Task? aboveTask, out Task? belowTask)
        {
            aboveTask = null;
            belowTask = null;

            List<Task> allTasks = this.allTasksByColumn[dstColumnIndex];
            List<Task> filteredTasks = this.filteredTasksByColumn[dstColumnIndex];

            if (filteredTasks.Count == 0 || dstRowIndex == 0)
            {
                if (allTasks.Count > 0)
                    belowTask = (Task?)allTasks.First();
            }
            else if (dstRowIndex == filteredTasks.Count)
            {
                aboveTask = (Task?)filteredTasks.Last();

                for (int i = 0; i < allTasks.Count; ++i)
                {
                    Task runTask = allTasks.ElementAt(i);
                    if (runTask == aboveTask)
                    {
                        if (i < allTasks.Count - 1)
                            belowTask = allTasks[i + 1];
                        break;
                    }
                }
            }
            else
            {
                belowTask = filteredTasksByColumn[dstColumnIndex][dstRowIndex];

                for (int i = 0; i < allTasks.Count; ++i)
                {
                    Task runTask = allTasks.ElementAt(i);
                    if (runTask == belowTask)
                    {
                        if (i > 0)
                            aboveTask = (Task?)allTasks.ElementAt(i - 1);

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Records an undo action before changing anything, then picks the ordering id operation
        /// from the neighbors; both missing means the first task of an empty column, which needs no
        /// sort. A column change also reassigns Sprint or BoardStatus and moves the task between
        /// lists, and finally the destination column is balanced from a copy of its list.
        /// </summary>
        private void MoveTaskTo(Task task, int dstColumnIndex, int dstRowIndex, int initialColumnIndex)
        { 
            mppFile.undoManager.RegisterAction(isSprintPlanningBoard? ActionType.SprintChanged:ActionType.BoardStatusChanged, task);

            bool needToSort = true;
            Task? aboveTask;
            Task? belowTask;
            this.GetAboveBelowTasks(task, dstColumnIndex, dstRowIndex, out aboveTask, out belowTask);

            if (aboveTask == null && belowTask == null)
            {
                this.orderingIdHelper.SetFirstTask(task);
                needToSort = false;
            }
            else if (aboveTask != null && belowTask != null)
            {
                this.orderingIdHelper.MoveTaskBetween(task, aboveTask, belowTask);
            }
            else if (aboveTask == null && belowTask != null)
            {
                this.orderingIdHelper.MoveTaskFirst(task, belowTask);
            }
            else if (aboveTask != null && belowTask == null)
            {
                this.orderingIdHelper.MoveTaskLast(task, aboveTask);
            }

            if (dstColumnIndex != initialColumnIndex)
            {
                if (isSprintPlanningBoard)
                {
                    // The column index doubles as the Sprints or BoardColumns index, which holds
                    // because PrefetchTasks keyed the lists in that order.
                    task.Sprint = mppFile.Sprints[dstColumnIndex];
                }
                else
                {
                    task.BoardStatus = mppFile.BoardColumns[dstColumnIndex];
                }

                this.MoveTask(task, initialColumnIndex, dstColumnIndex);
            }

            if (needToSort)
            {
                SortTasks();
            }

            this.orderingIdHelper.CheckForBalance(new List<Task>(allTasksByColumn[dstColumnIndex]));

            Global.app.changesWereMade = true;
            Invalidate(true);
        }

        /// <summary>
        /// Moves the task between the two full lists, applies the new board status's percent
        /// complete when it has one (50 becomes "50%"), and re-sorts; task.BoardStatus is read in
        /// both modes. The filtered lists are updated only when a search has made them a separate
        /// dictionary.
        /// </summary>
        private void MoveTask(Task task, int srcColumnIndex, int dstColumnIndex)
        {
            List<Task> allTasksSrcColumn = this.allTasksByColumn[srcColumnIndex];
            List<Task> allTasksDstColumn = this.allTasksByColumn[dstColumnIndex];
            allTasksSrcColumn.Remove(task);

            allTasksDstColumn.Add(task);
            if (task.BoardStatus!.PercentComplete.HasValue)
                task.SetField(Column.TASK_PERCENT_COMPLETE, task.BoardStatus!.PercentComplete.ToString() + "%");
            allTasksDstColumn.Sort(this.taskBoardComparer);

            if (this.filteredTasksByColumn != this.allTasksByColumn)
            {
                this.filteredTasksByColumn![srcColumnIndex].Remove(task);

                List<Task> filteredTasksDstColumn = this.filteredTasksByColumn[dstColumnIndex];
                filteredTasksDstColumn.Add(task);
                filteredTasksDstColumn.Sort(this.taskBoardComparer);
            }
        }

        /// <summary>
        /// With fewer than 200 tasks in the snapshot, columns are sorted one after another;
        /// otherwise each column is sorted by its own parallel worker, so no list is touched by two
        /// workers. The threshold counts the whole snapshot, including tasks not shown.
        /// </summary>
        private void SortTasks()
        {
            bool needToSortFilteredTasks = this.filteredTasksByColumn != this.allTasksByColumn;

            if (this.allViewTasks!.Length < 200)
            {
                for (int i = 0; i < this.allTasksByColumn.Count; ++i)
                {
                    this.allTasksByColumn[i].Sort(this.taskBoardComparer);

                    if (needToSortFilteredTasks)
                        this.filteredTasksByColumn![i].Sort(this.taskBoardComparer);
                }
            }
            else
            {
                System.Threading.Tasks.Parallel.ForEach(this.allTasksByColumn, columnTasks =>
                {
                    columnTasks.Value.Sort(this.taskBoardComparer);
                });

                if (needToSortFilteredTasks)
                {
                    System.Threading.Tasks.Parallel.ForEach(this.filteredTasksByColumn!, columnTasks =>
                    {
                        columnTasks.Value.Sort(this.taskBoardComparer);
                    });
                }
            }
        }

        /// <summary>
        /// Searches the filtered column by reference and returns -1 when the task is absent.
        /// </summary>
        private int GetTaskRow(Task task, int column)
        {
            List<Task> tasksInColumn = filteredTasksByColumn![column];
            for (int i = 0; i < tasksInColumn.Count; ++i)
            {
                if (tasksInColumn[i] == task)
                {
                    return i;
                }
            }

            return -1;
        }

        #endregion

        #region Task Comparer

        /// <summary>
        /// Orders by the mode's ordering id, then by start date (ScheduledStart when present, else
        /// Start), then by UniqueID, so two tasks compare equal only if they share a UniqueID.
        /// </summary>
        private class TaskBoardComparer : IComparer<Task>
        {
            private readonly bool sprints = false;

            public TaskBoardComparer(bool sprints)
            {
                this.sprints = sprints;
            }

            public int Compare(Task t1, Task t2)
            {
                int retVal = 0;

                if (this.sprints)
                {
                    retVal = t1.SprintColumnOrderingId.CompareTo(t2.SprintColumnOrderingId);
                }
                else
                {
                    retVal = t1.BoardStatusColumnOrderingId.CompareTo(t2.BoardStatusColumnOrderingId);
                }

                if (retVal == 0)
                {
                    var d1 = t1.ScheduledStart == null ? t1.Start.Date : t1.ScheduledStart.Date;
                    var d2 = t2.ScheduledStart == null ? t2.Start.Date : t2.ScheduledStart.Date;
                    retVal = d1.CompareTo(d2);

                    if (retVal == 0)
                    {
                        return t1.UniqueID.CompareTo(t2.UniqueID);
                    }
                }

                return retVal;
            }
        }

        #endregion

        #region Logic

        /// <summary>
        /// Each column starts at 130 and adds each measured card plus 12. Column 0 adds the 36
        /// pixel button plus 12, and 120 more while the add box is open; the column holding a
        /// moving placeholder adds its height. The tallest column minus the control height is the
        /// scroll maximum, so 900 and 600 give 300.
        /// </summary>
        public void ComputeTotalHeight()
        {
            // Columns and total
            this.maximumColumnHeight = 0;
            for (int i = 0; i < this.filteredTasksByColumn!.Count; ++i)
            {
                List<Task> column = this.filteredTasksByColumn[i];
                int height = 130;

                for (int j = 0; j < column.Count; ++j)
                {
                    Task task = column[j];
                    if (!this.cachedTaskDrawOffsets.ContainsKey(task.UniqueID))
                    {
                        maximumColumnHeight = Height; // Try again in the next OnPaint
                        continue;
                    }

                    var drawOffsets = this.cachedTaskDrawOffsets[task.UniqueID];
                    height += drawOffsets.TaskHeight + ColumnVerticalSpace;
                }

                if (i == 0)
                {
                    height += AddNewTaskHeight + ColumnVerticalSpace;
                    if (this.showAddNewTaskBox)
                    {
                        height += 120;
                    }
                }

                if (placeholderTask != null && movingTask && placeholderTask.ColumnIndex == i)
                {
                    height += placeholderTask.Height + ColumnVerticalSpace;
                }

                if (height > maximumColumnHeight)
                {
                    maximumColumnHeight = height;
                }
            }
            
            // if our scrollbar is below x value, set the scrollbar to x.
            vScrollBar.Maximum = Math.Max(0, maximumColumnHeight - this.Height); // Fix for the crash
            
            // if an item got deleted and the scrollbar max size decreased, set the scrollbar to x so we can't scroll below 0.
            if (vScrollBar.Value > vScrollBar.Maximum)
            {
                // A Value beyond the shrunk maximum goes back to the top, not to the new maximum.
                vScrollBar.Value = 0;
                this.scrollOffsetY = 0;
            }

            // We don't need the Vertical ScrollBar if we don't have enough datas to show
            if (maximumColumnHeight <= this.Height)
            {
                vScrollBar.Visible = false;
            }
            else
            {
                vScrollBar.Visible = true;
            }

            if (vScrollBar.Value < vScrollBar.Minimum)
                vScrollBar.Value = vScrollBar.Minimum;

            if (vScrollBar.Value > vScrollBar.Maximum)
                vScrollBar.Value = vScrollBar.Maximum;
        }

        /// <summary>
        /// Board mode counts one extra slot for the add-column header, and sprint mode does not.
        /// Example: 4 board columns give 5 slots, so 54 + 5 * 212 + 5 * 28 + 54 + 16 = 1324, and a
        /// 1000 pixel wide control gets a maximum of 324.
        /// </summary>
        private void ComputeTotalWidth()
        {
            int targetColumnCount = (this.isSprintPlanningBoard ? this.mppFile.Sprints.Count : this.mppFile.BoardColumns.Count + 1);
            this.totalWidth = LeftMargin + targetColumnCount * ColumnWidth + targetColumnCount * ColumnHorizontalSpace + LeftMargin + 16; // Adding some right padding

            // if our scrollbar is below x value, set the scrollbar to x.
            hScrollBar.Maximum = Math.Max(0, totalWidth - this.Width); // Fix for the crash

            // We don't need the Horizontal ScrollBar if we don't have enough datas to show
            if (totalWidth <= Width)
            {
                hScrollBar.Visible = false;
            }
            else
            {
                hScrollBar.Visible = true;
            }

            if (hScrollBar.Value < hScrollBar.Minimum)
                hScrollBar.Value = hScrollBar.Minimum;

            if (hScrollBar.Value > hScrollBar.Maximum)
                hScrollBar.Value = hScrollBar.Maximum;

            // Lets the host react after the horizontal bar's range and visibility change.
            this.RefreshHorizontalScroll?.Invoke();
        }
        
        /// <summary>
        /// The arguments are min, max, value in that order, unlike Math.Clamp.
        /// </summary>
        private static int Clamp(int min, int max, int value)
        {
            if (value < min) return min;
            if (value > max) return max;
            return value;
        }

        /// <summary>
        /// Inclusive at both ends.
        /// </summary>
        private static bool Between(int value, int min, int max)
        {
            return value >= min && value <= max;
        }
        #endregion
    }
}
