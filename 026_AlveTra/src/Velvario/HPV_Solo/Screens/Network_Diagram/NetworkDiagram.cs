/*
 * Builds a network diagram of a project's tasks on an integer grid and paints it with zoom,
 * scrolling, selection and page-by-page printing. Fill runs in two stages: a queue orders the
 * tasks so each one normally comes after its still-pending predecessors, and a layout pass places
 * one NetworkTask block per task in columns and rows using its outline parent, its predecessors
 * and collision checks. A relaxation loop over the Line list then pushes successors to the right
 * of their predecessors. Each position is saved as InitialPosition, and RecalculatePosition
 * rebuilds the visible layout from those saved positions after blocks are collapsed or expanded.
 * Draw returns without painting until Fill has completed. It turns grid cells into pixels through
 * Zoom and Offset and paints lines before blocks. Selection lives in three fields that move
 * together, SelectedTasks, SelectedMPPTasks and FocusedTask, and arrow-key moves pick the nearest
 * block by Manhattan distance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using AlveTra;
using AlveTra.PseudoDrawing;
using AlveTra.PseudoInteractions;
using AlveTra.Screens;

using AlveTra.Common;
using static AlveTra.Common.DrawShape;

namespace Velvario.HPV_Solo.Screens.Network_Diagram
{
    /// <summary>
    /// Holds the whole diagram state: the block and line lists, the grid extent, view settings
    /// (Zoom, Offset), selection, mouse state and saved print state. It depends on a panel that
    /// sits inside a ScreenControl, because both the task list and later selection notifications
    /// are reached through that control.
    /// </summary>
    [Serializable()]
    public class NetworkDiagram : IDisposable
    {
        /// <summary>
        /// Project the diagram is built from. Fill throws, and then swallows, an exception when it
        /// is null. RaiseSelectionChanged writes the focused task back into it.
        /// </summary>
        MPPFile mFile = null;
        /// <summary>
        /// The panel is only used as the start of the walk up the control tree to the owning
        /// ScreenControl.
        /// </summary>
        PanelNetwork panel = null;
        
        /// <summary>
        /// Flat task list taken from the owning screen control in the constructor. Fill reads it in
        /// index order and may skip index 0 when it is the hidden project summary.
        /// </summary>
        public ArrayList allTasks = null;
        /// <summary>
        /// Static, so every diagram instance shares one list. The constructor replaces it, Draw
        /// clears it, and each Line.Draw appends the relation it has just painted, so it holds the
        /// relations of the most recent Draw call of any instance.
        /// </summary>
        public static ArrayList allRelations = null;
        /// <summary>
        /// Blocks in the order Fill created them. This is the order of activeTasks with IsNull
        /// tasks left out, and the layout pass depends on it through its running index j.
        /// </summary>
        public ArrayList Tasks = new ArrayList();
        public ArrayList Lines = new ArrayList();
        /// <summary>
        /// Zoom in percent. At 100 a block measures 250 by 72 pixels, and every pixel size scales
        /// linearly with this value.
        /// </summary>
        public int Zoom = 100;
        /// <summary>
        /// Copy taken by SaveSettings and put back by RestoreSettings.
        /// </summary>
        public int ZoomOld = 100;

        /// <summary>
        /// Grid extent in cells: the largest column and row reached during Fill. Height starts at
        /// -1 so that the first top-level block, placed at 1 + Height, lands in row 0.
        /// </summary>
        public Size SizeBlocks;
        /// <summary>
        /// Cached pixel extent of the diagram. A Width of -1 marks the cache as stale.
        /// </summary>
        private SizeF _SizePixels = new SizeF(-1, -1);
        /// <summary>
        /// Computes the right and bottom edge of all visible blocks at the current Zoom, measured
        /// from a zero origin. Example at Zoom 100: a block at cell (2,1) starts at 2 × 350 = 700
        /// and 1 × 100.8 = 100.8, so the extent becomes at least 950 × 172.8.
        /// </summary>
        public SizeF SizePixels
        {
            get
            {
                // Only Width is tested, which is why SizePixelsReset only needs to set Width to
                // -1.
                if (_SizePixels.Width != -1) return _SizePixels;
                else
                {
                    PointF location = new PointF(0, 0);
                    // Starting from zero means an empty diagram, or one where every block is
                    // hidden, reports 0 × 0.
                    _SizePixels.Width = _SizePixels.Height = 0;

                    for (int i = Tasks.Count - 1; i >= 0; i--)
                    {
                        NetworkTask nTask = (NetworkTask)Tasks[i];
                        if (nTask != null && nTask.Visible)
                        {
                            PointF pLoc = nTask.PositionPixels(location, this.Zoom);
                            SizeF pSiz = nTask.SizePixels(this.Zoom);

                            if (pLoc.X + pSiz.Width > _SizePixels.Width) _SizePixels.Width = pLoc.X + pSiz.Width;
                            if (pLoc.Y + pSiz.Height > _SizePixels.Height) _SizePixels.Height = pLoc.Y + pSiz.Height;
                        }
                    }

                    return _SizePixels;
                }
            }
        }

        /// <summary>
        /// Call this whenever Zoom, Offset or block positions change, so the next read of
        /// SizePixels measures again.
        /// </summary>
        public void SizePixelsReset()
        {
            _SizePixels.Width = -1;
        }

        /// <summary>
        /// Walks up the Parent chain from the panel until it reaches a ScreenControl. It returns
        /// null if there is none, and callers such as the constructor dereference the result
        /// without a check.
        /// </summary>
        public ScreenControl ScreenControlParent
        {
            get
            {
                Control c = null;
                c = panel.Parent;
                while (c != null && !(c is ScreenControl)) c = c.Parent;
                
                return c is ScreenControl ? c as ScreenControl : null;
            }
        }
        
        /// <summary>
        /// Kept in step with SelectedMPPTasks: the same blocks in the same order, once as
        /// NetworkTask and once as the project Task. The Task list is what gets passed on in
        /// selection notifications.
        /// </summary>
        public ArrayList SelectedTasks = new ArrayList();
        public ArrayList SelectedMPPTasks = new ArrayList();

        /// <summary>
        /// The block that arrow-key moves start from and that RaiseSelectionChanged reports.
        /// MoveVertically and MoveHorizontally dereference it, so it must be set before they run.
        /// </summary>
        public NetworkTask FocusedTask = null;
        public NetworkTask.SelectedField SelectedField = null;

        /// <summary>
        /// Scroll position in pixels. Drawing uses -Offset as its origin, so a larger Offset moves
        /// the content left and up.
        /// </summary>
        public PointF Offset = new PointF(0, 0);
        public PointF OffsetOld = new PointF(0, 0);
        /// <summary>
        /// Set at the end of a successful Fill. Until then Draw returns immediately.
        /// </summary>
        private bool Filled = false;

        /// <summary>
        /// Mouse state read by Draw, which paints the rubber-band rectangle or the drag line, and
        /// by IsOverTask for hit testing.
        /// </summary>
        public Point MouseDownLocation;
        public Point MouseLocation;
        public bool MouseSelection = false;
        public bool MouseDrag = false;
        public NetworkTask DragAnchor = null;

        /// <summary>
        /// The panel must already be inside a ScreenControl when this runs, because the task list
        /// is read through ScreenControlParent with no null check.
        /// </summary>
        public NetworkDiagram(MPPFile _mFile, PanelNetwork _panel)
        {
            _SizePixels.Width = -1;
            Offset.X = Offset.Y = 0;
            this.mFile = _mFile;
            this.panel = _panel;


            allTasks = ScreenControlParent.AllTasks;
            // Replaces the shared static relation list for every instance, not just this one.
            allRelations = new ArrayList();
        }

        /// <summary>
        /// Fill reports progress as 5, then 10, then steps of ten during the layout pass, and
        /// finally 100.
        /// </summary>
        public event MPPFile.LoadProgressChangedDelegate FillProgressChanged;

        public void OnFillProgressChanged(int newvalue)
        {
            if (FillProgressChanged != null) FillProgressChanged(newvalue);
        }

        /// <summary>
        /// Clears the Selected flags and all three selection fields without raising a
        /// selection-changed notification.
        /// </summary>
        public void ClearSelection()
        {
            foreach (NetworkTask nTask in SelectedTasks) nTask.Selected = false;
            SelectedTasks.Clear();
            SelectedMPPTasks.Clear();

            FocusedTask = null;
        }

        /// <summary>
        /// Makes nTask the only selected block: it clears the previous flags and lists, adds nTask
        /// to both lists, focuses it and notifies.
        /// </summary>
        public void SelectBlock(NetworkTask nTask)
        {
            foreach (NetworkTask nt in SelectedTasks) nt.Selected = false;
            SelectedTasks.Clear();
            SelectedMPPTasks.Clear();

            this.SelectedTasks.Add(nTask);
            this.SelectedMPPTasks.Add(nTask.MppTask);

            nTask.Selected = true;
            this.FocusedTask = nTask;

            RaiseSelectionChanged();
        }

        /// <summary>
        /// Adds nTask to the selection and skips entries that are already there, so calling it
        /// twice for one block leaves a single entry. The focus always moves to nTask.
        /// </summary>
        public void ExtendSelection(NetworkTask nTask)
        {
            if (!this.SelectedTasks.Contains(nTask)) this.SelectedTasks.Add(nTask);
            if (!this.SelectedMPPTasks.Contains(nTask.MppTask)) this.SelectedMPPTasks.Add(nTask.MppTask);

            nTask.Selected = true;
            this.FocusedTask = nTask;

            RaiseSelectionChanged();
        }

        /// <summary>
        /// After removal the focus passes to the last block still in SelectedTasks, so at least one
        /// other block must remain selected.
        /// </summary>
        public void ShrinkSelection(NetworkTask nTask)
        {
            this.SelectedTasks.Remove(nTask);
            this.SelectedMPPTasks.Remove(nTask.MppTask);

            nTask.Selected = false;

            this.FocusedTask = (NetworkTask)SelectedTasks[SelectedTasks.Count - 1];

            RaiseSelectionChanged();
        }

        /// <summary>
        /// Follows LinesToSuccessors depth first and extends the selection with every reachable
        /// block. A block reached along several paths is visited once per path, but ExtendSelection
        /// keeps only one entry for it.
        /// </summary>
        public void SelectAllSuccessors(NetworkTask nTask)
        {
            foreach (Line line in nTask.LinesToSuccessors)
            {
                this.ExtendSelection(line.last);
                this.SelectAllSuccessors(line.last);
            }

            RaiseSelectionChanged();
        }

        /// <summary>
        /// Selects only the direct children of nTask, not deeper descendants.
        /// </summary>
        public void SelectAllChildren(NetworkTask nTask)
        {
            foreach (NetworkTask subTask in nTask.Children) this.ExtendSelection(subTask);

            RaiseSelectionChanged();
        }

        /// <summary>
        /// Direction -1 means left or up and +1 means right or down. KeyShift extends the selection
        /// instead of replacing it.
        /// </summary>
        public void MoveLeft(bool KeyShift) { MoveHorizontally(-1, KeyShift); }
        public void MoveRight(bool KeyShift) { MoveHorizontally(1, KeyShift); }
        public void MoveUp(bool KeyShift) { MoveVertically(-1, KeyShift); }
        public void MoveDown(bool KeyShift) { MoveVertically(1, KeyShift); }

        /// <summary>
        /// Finds the nearest visible block strictly above (Direction -1) or strictly below (+1) the
        /// focused block. Blocks in the same column win over all others, and within either group
        /// the smallest Manhattan distance wins. Example moving down from (2,3): a block at (2,7)
        /// at distance 4 beats a block at (3,4) at distance 2, because only the first shares the
        /// column.
        /// </summary>
        private void MoveVertically(int Direction, bool KeyShift)
        {
            NetworkTask newFocusedTask = null;
            bool FromRule1 = false;   // equal vertical
            // Starting at Tasks.Count caps the search: a block from another column is only taken
            // when it is closer than the number of blocks. The first same-column block is taken at
            // any distance.
            int minMD = Tasks.Count;
            foreach (NetworkTask nTask in Tasks)
                if (nTask.Visible)
                    if (nTask.Position.Y * Direction > FocusedTask.Position.Y * Direction)
                    {
                        // Multiplying both sides by Direction turns "below" into "above" for
                        // Direction -1, so a single comparison covers both directions.
                        if (nTask.Position.X == FocusedTask.Position.X)
                        {
                            if (!FromRule1)
                            {
                                // if we have already a task from Rule-1,
                                // we don't care anymore about Rule-2
                                newFocusedTask = nTask;
                                minMD = ManhattanDistance(nTask, FocusedTask);
                                FromRule1 = true;
                            }
                            else if (ManhattanDistance(nTask, FocusedTask) < minMD)
                            {
                                newFocusedTask = nTask;
                                minMD = ManhattanDistance(nTask, FocusedTask);
                            }
                        }
                        else
                        {
                            // Once a same-column candidate exists, blocks from other columns are
                            // ignored completely.
                            if (!FromRule1)
                                // if we have already a task from Rule-1,
                                // we don't care anymore about Rule-2
                                if (ManhattanDistance(nTask, FocusedTask) < minMD)
                                {
                                    newFocusedTask = nTask;
                                    minMD = ManhattanDistance(nTask, FocusedTask);
                                }
                        }
                    }

            MoveToNextTask(newFocusedTask, KeyShift);
        }

        /// <summary>
        /// Picks the nearest visible block strictly left or right of the focus, with no preference
        /// for the same row. Ties keep the block that comes first in Tasks, because the comparison
        /// is strict. The same Tasks.Count cap on distance applies.
        /// </summary>
        private void MoveHorizontally(int Direction, bool KeyShift)
        {
            NetworkTask newFocusedTask = null;
            int minMD = Tasks.Count;
            foreach (NetworkTask nTask in Tasks)
                if (nTask.Visible)
                    if (nTask.Position.X * Direction > FocusedTask.Position.X * Direction)
                        if (minMD > ManhattanDistance(nTask, FocusedTask))
                        {
                            newFocusedTask = nTask;
                            minMD = ManhattanDistance(nTask, FocusedTask);
                        }

            //----- move on...
            MoveToNextTask(newFocusedTask, KeyShift);
        }

        /// <summary>
        /// When no candidate was found, the selection and focus are left unchanged.
        /// </summary>
        private void MoveToNextTask(NetworkTask newFocusedTask, bool KeyShift)
        {
            if (newFocusedTask != null)
            {
                if (KeyShift) ExtendSelection(newFocusedTask);
                else SelectBlock(newFocusedTask);
                FocusedTask = newFocusedTask;
            }
        }

        /// <summary>
        /// Distance in grid cells, not pixels. For example, (1,2) and (4,0) are 3 + 2 = 5 apart.
        /// </summary>
        public static int ManhattanDistance(NetworkTask nTask1, NetworkTask nTask2)
        {
            return Math.Abs(nTask1.Position.X - nTask2.Position.X) + Math.Abs(nTask1.Position.Y - nTask2.Position.Y);
        }

        /// <summary>
        /// Copies rather than aliases the current view, then marks the pixel size stale because it
        /// depends on Zoom.
        /// </summary>
        public void SaveSettings()
        {
            ZoomOld = Zoom;
            OffsetOld = new PointF(Offset.X, Offset.Y);
            SizePixelsReset();
        }

        /// <summary>
        /// Puts back the view saved by SaveSettings and marks the pixel size stale.
        /// </summary>
        public void RestoreSettings()
        {
            Zoom = ZoomOld;
            Offset = new PointF(OffsetOld.X, OffsetOld.Y);
            SizePixelsReset();
        }

        /// <summary>
        /// Scans every block, hidden ones included, for another block on the same cell. Each call
        /// costs one pass over Tasks.
        /// </summary>
        public bool PositionOccupied(NetworkTask task)
        {

            foreach (NetworkTask nTask in Tasks)
            {
                if (task.Position == nTask.Position && task != nTask)
                {
                    // there is a block already on this position
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Moves the block down one row at a time until its cell is free, then grows
        /// SizeBlocks.Height when the block ends below it. Example: a block at (3,2) with rows 2
        /// and 3 of column 3 taken ends at (3,4).
        /// </summary>
        public void SetOnPositionNotOccupied(NetworkTask task)
        {
            bool moveDown;
            do
            {
                moveDown = false;
                if (PositionOccupied(task))
                {
                    moveDown = true;
                    task.Position.Offset(0, 1);
                }
            } while (moveDown);

            // Only the height is updated here. The width is tracked by Fill after this call.
            if (task.Position.Y > this.SizeBlocks.Height)
            {
                this.SizeBlocks.Height = task.Position.Y;
            }
        }

        /// <summary>
        /// Returns the first block whose project task has the given ID, or null when there is none.
        /// </summary>
        public NetworkTask TaskWithID(int ID)
        {
            if (Tasks != null)
            {
                foreach (NetworkTask nTask in Tasks) if (nTask.MppTask.ID == ID) return nTask;
            }
            return null;
        }

        /// <summary>
        /// Rebuilds blocks, lines and layout from allTasks. Any exception is swallowed. If one
        /// occurs before the end, Filled keeps its previous value and the lists may be left
        /// half-built.
        /// </summary>
        public void Fill()
        {
            try
            {
                // This exception goes straight to the outer catch, so a missing file simply
                // produces no diagram.
                if (mFile == null) { throw new Exception("must specify a file"); }

                // With an empty task list nothing is cleared or rebuilt, and the previous diagram
                // stays as it was.
                if (allTasks.Count > 0)
                {
                    // For each outline level, the most recent block seen at that level. A task at
                    // level L becomes a child of Ancestors[L-1]. The task count serves as an upper
                    // bound for the number of levels.
                    NetworkTask[] Ancestors = new NetworkTask[allTasks.Count];

                    Tasks.Clear();
                    Lines.Clear();

                    // The grid restarts empty. Height -1 makes the first top-level block land in
                    // row 0.
                    SizeBlocks.Width = 0;
                    SizeBlocks.Height = -1;
                    _SizePixels.Width = _SizePixels.Height = -1;
                    Offset.X = 0;
                    Offset.Y = 0;

                    ArrayList activeTasks = new ArrayList();

                    // Skips entry 0 when the project summary is not to be shown and that entry
                    // carries VisibleUniqueID 0.
                    int skipper = 0;
                    if (!this.mFile.ProjectHeader.ShowProjectSummaryTask)
                        if (((Task)allTasks[0]).VisibleUniqueID == 0)
                            skipper = 1;

                    OnFillProgressChanged(5);

                    // breadth-first search

                    Queue<Task> unvTasks = new Queue<Task>(allTasks.Count);
                    // VisibleUniqueIDs of tasks already placed. It is used to detect unplaced
                    // predecessors and duplicates.
                    Dictionary<int, bool> visTasks = new Dictionary<int, bool>(allTasks.Count);

                    // Queues every non-null task in list order.
                    for (int t = skipper; t < allTasks.Count; t++)
                    {
                        Task mTask = (Task)allTasks[t];
                        if (mTask != null)
                        {
                            unvTasks.Enqueue(mTask);
                        }
                    }

                    // A task whose predecessor is still queued and not yet placed goes back to the
                    // end of the queue, so it is placed after that predecessor. Example: list
                    // order B, A with A before B: B is dequeued, A is still waiting, so B is
                    // re-queued; A is placed, then B.
                    while (unvTasks.Count > 0)
                    {
                        Task mTask = unvTasks.Dequeue();

                        //check if all predecessor tasks are added to the list
                        if ((mTask.Predecessors != null) && (mTask.Predecessors.Count > 0))
                        {
                            bool allPredecessorsAdded = true;
                            foreach (MPPRelation rel in mTask.Predecessors)
                            {
                                // Only predecessors still waiting in the queue can hold a task
                                // back. Predecessors missing from the list are ignored.
                                if (unvTasks.Contains(rel.RelTask))
                                {
                                    if (!visTasks.ContainsKey(rel.RelTask.VisibleUniqueID))
                                    {
                                        unvTasks.Enqueue(mTask);
                                        allPredecessorsAdded = false;
                                        break;
                                    }
                                }
                            }

                            if (!allPredecessorsAdded) continue;
                        }

                        // A second task with the same VisibleUniqueID is dropped.
                        if (visTasks.ContainsKey(mTask.VisibleUniqueID))
                        {
                            // ignore task, it is already contained (which should never apply)
                        }
                        else
                        {
                            visTasks.Add(mTask.VisibleUniqueID, true);
                            // IsNull tasks are recorded in activeTasks but get no block. This is
                            // why the layout pass keeps a separate index into Tasks.
                            activeTasks.Add(mTask);
                            if (mTask.IsNull) continue;

                            NetworkTask nTask = new NetworkTask();
                            nTask.MppTask = mTask;
                            nTask.DetermineType();
                            // HasPlusMinus later compares this control with the upper view.
                            nTask.ParentScreenControl = ScreenControlParent;
                            Tasks.Add(nTask);
                        }
                    }

                    OnFillProgressChanged(10);

                    //==================================================
                    // phase 1: set elements without connections
                    int j = 0;
                    // Layout pass. Each task in placement order gets a cell from its outline
                    // parent, is then moved by its predecessors, then any collision is resolved,
                    // and finally it is recorded as the latest block of its outline level.
                    for (int i = 0; i < activeTasks.Count; i++)
                    {
                        Task mTask = (Task)activeTasks[i];
                        if (mTask.IsNull) continue;

                        // j advances only for tasks that are not IsNull, matching the creation
                        // step, so Tasks[j-1] is the current block and Tasks[j-2] the one created
                        // just before it.
                        NetworkTask nTask = (NetworkTask)Tasks[j++];
                        // Reports progress about every tenth task. Example with 100 tasks: i = 0
                        // reports 10 (the lower bound), i = 20 reports 20, i = 90 reports 90. With
                        // fewer than 10 tasks there are no reports here.
                        if (activeTasks.Count / 10 > 0 && i % (activeTasks.Count / 10) == 0) OnFillProgressChanged(Math.Max(10, (i / (activeTasks.Count / 10)) * 10));
                        NetworkTask tempNT = null;
                        try
                        {
                            // A task with a recorded block one outline level above becomes that
                            // block's child.
                            if (mTask.VisibleOutlineLevel - 1 >= 0 && mTask.VisibleOutlineLevel - 1 < Ancestors.Length && Ancestors[mTask.VisibleOutlineLevel - 1] != null)
                            {
                                // if there is an ancestor above current OutlineLevel, use this
                                nTask.Parent = Ancestors[mTask.VisibleOutlineLevel - 1];
                                Ancestors[mTask.VisibleOutlineLevel - 1].Children.Add(nTask);

                                // The first child goes one column right of its parent in the same
                                // row. It is never placed above the lowest row used so far, except
                                // for the very first task.
                                if (Ancestors[mTask.VisibleOutlineLevel - 1].Children.Count == 1)
                                {
                                    // this is the first task
                                    // position is position of parent plus X-Offset plus Y-Offset
                                    nTask.Position = Ancestors[mTask.VisibleOutlineLevel - 1].Position;
                                    nTask.Position.Offset(1, 0);
                                    // Example: parent at (0,0) and SizeBlocks.Height already 3, so
                                    // the child goes to (1,3) instead of (1,0).
                                    if (i > 0) nTask.Position.Y = Math.Max(nTask.Position.Y, this.SizeBlocks.Height);
                                }
                                else
                                {
                                    // set position
                                    nTask.Position = Ancestors[mTask.VisibleOutlineLevel - 1].Position;
                                    nTask.Position.Offset(1, 0);
                                    // tempNT is the previous sibling. Later predecessor checks
                                    // test against it.
                                    tempNT = Ancestors[mTask.VisibleOutlineLevel - 1].Child(Ancestors[mTask.VisibleOutlineLevel - 1].Children.Count - 2);
                                    // A later sibling starts below the whole subtree of the
                                    // previous sibling. Example: sibling in row 2 whose
                                    // descendants reach row 4 has BlockHeight 4 - 2 + 1 = 3, so
                                    // this child goes to row 5 or lower.
                                    nTask.Position.Y = Math.Max(nTask.Position.Y, tempNT.Position.Y + tempNT.BlockHeight);

                                    if (i > 0) nTask.Position.Y = Math.Max(nTask.Position.Y, this.SizeBlocks.Height);
                                }
                            }
                            else
                            {
                                // beginn at X=0, Y=1
                                nTask.Position.X = 0;
                                // A top-level task starts in column 0, one row below the lowest
                                // row used so far.
                                nTask.Position.Y = 1 + this.SizeBlocks.Height;
                            }
                        }
                        catch (Exception)
                        {
                        }

                        //==================================================
                        try
                        {
                            // Predecessors can override the position from the outline step. Their
                            // IDs are also collected for the second predecessor pass below.
                            if (nTask.MppTask.Predecessors != null && nTask.MppTask.Predecessors.Count > 0)
                            {
                                // if there are predecessors, use this to set the position
                                MPPRelationList predList = nTask.MppTask.Predecessors;
                                // preds holds the predecessor IDs in list order. k advances only
                                // after an entry has been handled without an exception.
                                int[] preds = new int[predList.Count];
                                int k = 0;
                                foreach (MPPRelation relation in predList)
                                {
                                    try
                                    {
                                        int thisID = relation.RelTask.ID;
                                        preds[k] = thisID;

                                        // When the predecessor is the previous sibling, or the
                                        // task itself, the block sits one column right of that
                                        // sibling in the same row, and a connecting line is added.
                                        if (tempNT != null && (thisID == nTask.MppTask.ID || thisID == tempNT.MppTask.ID))
                                        {
                                            // set position as last position plus X-Offset plus Y-Offset
                                            nTask.Position = tempNT.Position;
                                            nTask.Position.Offset(1, 0);

                                            // and create a line
                                            Lines.Add(new Line(tempNT, nTask));
                                        }
                                        else if ((j - 1 - 1) >= 0 && ((NetworkTask)Tasks[j - 1 - 1]).MppTask.ID == thisID && thisID == nTask.MppTask.ID - 1)
                                        {
                                            NetworkTask temp = (NetworkTask)Tasks[j - 1 - 1];
                                            nTask.Position = temp.Position;
                                            nTask.Position.Offset(1, 0);

                                            Lines.Add(new Line(temp, nTask));
                                        }
                                        else
                                        {  // if delivered version of MPXJ file.java is changed to deliver them ordered, the following lines can be
                                            // deleted (then, the previous else if would apply at any time)
                                            NetworkTask temp = TaskWithID(thisID);
                                            if (temp != null)
                                            {
                                                if (temp.Parent == nTask.Parent)
                                                {
                                                    nTask.Position = temp.Position;
                                                    nTask.Position.Offset(1, 0);
                                                }
                                                else
                                                {
                                                    // set position as last position plus Y-Offset
                                                    nTask.Position.X = 1 + temp.Position.X;
                                                }
                                                Lines.Add(new Line(temp, nTask));
                                            }
                                        }
                                        k++;
                                    }
                                    catch (Exception)
                                    { }
                                }

                                // get position to the hightest Predecessor
                                // all predecessors stand left from the selected one
                                for (k = 0; k < preds.Length; k++)
                                {
                                    // Each predecessor ID is matched against the first block that
                                    // carries it. SetPositionAndChildrenForPredecessor then moves
                                    // this block and its subtree to the right of that block when
                                    // needed and resolves collisions.
                                    bool allPredecessorsModified = false;
                                    for (int idxNT = 0; idxNT < Tasks.Count; idxNT++)
                                    {
                                        NetworkTask nt = (NetworkTask)Tasks[idxNT];
                                        if (nt.MppTask.ID == preds[k] && nt != nTask)
                                        {
                                            allPredecessorsModified = true;
                                            nTask.SetPositionAndChildrenForPredecessor(this, nt);
                                            Lines.Add(new Line(nt, nTask));
                                            break;
                                        }
                                    }

                                    if (!allPredecessorsModified)
                                    {
                                        // could happen, when predecessors are not fetched by MPXJ
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }

                        //--------------------------------------------------
                        SetOnPositionNotOccupied(nTask);

                        // Grows the grid extent to include the final cell of this block.
                        if (nTask.Position.X > SizeBlocks.Width) SizeBlocks.Width = nTask.Position.X;
                        if (nTask.Position.Y > SizeBlocks.Height) SizeBlocks.Height = nTask.Position.Y;

                        try
                        {
                            // Records this block as the latest one at its outline level, so the
                            // next task one level deeper becomes its child.
                            if (mTask.IsNull == false && mTask.VisibleOutlineLevel >= 0 && mTask.VisibleOutlineLevel < Ancestors.Length)
                            {
                                Ancestors[mTask.VisibleOutlineLevel] = nTask;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                    //==================================================
                    // phase 2: set elements with connections
                    // loop until there is no change, at most 500 iterations
                    int itr = 0;
                    // Relaxation: each pass moves the successor end of every line that is not
                    // strictly right of its predecessor. Passes repeat until one pass moves
                    // nothing, or 500 passes have run. Example: A→B with both in column 2 moves B
                    // to column 3 and then to a free row.
                    int maxitr = 500;
                    bool noChange;
                    do
                    {
                        noChange = true;
                        foreach (Line line in Lines)
                        {
                            if (line.first.Position.X >= line.last.Position.X)
                            {
                                // set respectively move last and all succeebding Y-Coordinates down
                                line.last.SetPositionAndChildrenForPredecessor(this, line.first);
                                // Whenever the condition holds,
                                // SetPositionAndChildrenForPredecessor moves the successor, so the
                                // pass really did change something.
                                noChange = false;
                            }
                        }
                        itr++;
                    } while ((!noChange) && (itr < maxitr));

                    // mark that block-structure has been filled into class
                    Filled = true;
                    // Snapshot of the full layout. RecalculatePosition always starts again from
                    // it, so repeated collapse and expand operations do not add up.
                    foreach (NetworkTask nT in Tasks) nT.InitialPosition = nT.Position;

                    // Applies the current collapse state to the freshly built layout.
                    RecalculatePosition();

                    OnFillProgressChanged(100);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Derives the visible layout from InitialPosition. Rows that hold no visible block are
        /// squeezed out. Then every visible successor of a hidden block is pulled left next to the
        /// nearest visible ancestor of that hidden block, and its own successors follow.
        /// </summary>
        public void RecalculatePosition()
        {
            // Both arrays are indexed by grid row.
            bool[] usedArrayLine = new bool[Tasks.Count + 1];
            int[] numberOfEmptyLinesBefore = new int[Tasks.Count + 1];

            // Always starts from the layout saved by Fill, never from the previous visible layout.
            foreach (NetworkTask nTask in Tasks) nTask.Position = nTask.InitialPosition;

            // Marks every row that holds at least one visible block.
            foreach (NetworkTask nTask in Tasks)
                if (nTask.Visible)
                    usedArrayLine[nTask.Position.Y] = true;

            // Running count of empty rows from row 1 up to row i. Example: visible blocks in rows
            // 0, 3 and 4 give counts 1 and 2 for rows 1 and 2, and 2 for rows 3 and 4, so rows 3
            // and 4 become rows 1 and 2.
            for (int i = 1; i <= Tasks.Count; i++)
                if (usedArrayLine[i])
                    numberOfEmptyLinesBefore[i] = numberOfEmptyLinesBefore[i - 1];
                else
                    numberOfEmptyLinesBefore[i] = numberOfEmptyLinesBefore[i - 1] + 1;

            // Hidden blocks are shifted by the same count. They are not drawn, but their positions
            // stay consistent with the rest.
            foreach (NetworkTask nTask in Tasks)
                nTask.Position.Y -= numberOfEmptyLinesBefore[nTask.Position.Y];

            // relocate rows in relation to moved blocks
            foreach (Line line in Lines)
                if (!line.first.Visible)
                    if (line.last.Visible)
                    {
                        // VisibleParent climbs from the hidden block to its nearest visible
                        // ancestor. Top-level blocks are always visible, so the climb always ends.
                        NetworkTask visibleFirst = line.first.VisibleParent;

                        // With more than two incoming lines, the block must also stay right of the
                        // rightmost visible predecessor. Example: visible ancestor in column 1 and
                        // another visible predecessor in column 4 give column max(2, 5) = 5.
                        if (line.last.LinesFromPredecessors.Count > 2)
                        {
                            // depends... Correct for task after summary task
                            int x = 0;
                            foreach (Line temp in line.last.LinesFromPredecessors)
                                if (temp.Visible)
                                    if (temp.first.Position.X > x)
                                        x = temp.first.Position.X;
                            line.last.Position.X = Math.Max(visibleFirst.Position.X + 1, x + 1);
                        }
                        else
                            line.last.Position.X = visibleFirst.Position.X + 1;

                        // The moved block's successors are pulled left in turn.
                        MoveSuccessorsLeft(line.last);
                    }
        }

        /// <summary>
        /// Pulls each visible successor to the column right after this block, or right after its
        /// rightmost visible predecessor when it has more than two incoming lines. A successor only
        /// ever moves left, and only one that actually moved is followed further.
        /// </summary>
        private void MoveSuccessorsLeft(NetworkTask nTask)
        {
            foreach (Line line in nTask.LinesToSuccessors)
            {
                bool moved = false;
                // Lines whose end is hidden are skipped, along with everything beyond them.
                if (line.Visible)
                {
                    if (line.last.LinesFromPredecessors.Count > 2)
                    {
                        // depends... Correct for task after summary task
                        int x = 0;
                        foreach (Line temp in line.last.LinesFromPredecessors)
                            if (temp.Visible)
                                if (temp.first.Position.X > x)
                                    x = temp.first.Position.X;
                        // Example: this block in column 2, other visible predecessors reaching
                        // column 5, successor in column 9: it moves to max(3, 6) = 6.
                        if (line.last.Position.X > Math.Max(nTask.Position.X + 1, x + 1))
                        {
                            line.last.Position.X = Math.Max(nTask.Position.X + 1, x + 1);
                            moved = true;
                        }
                    }
                    else if (line.last.Position.X > nTask.Position.X + 1)
                    {
                        line.last.Position.X = nTask.Position.X + 1;
                        moved = true;
                    }

                    // Recursing only for moved blocks stops the walk where the layout was already
                    // tight.
                    if (moved) MoveSuccessorsLeft(line.last);
                }
            }
        }

        /// <summary>
        /// Screen drawing. Text fonts come from the shared fonts instead of being measured again
        /// for each block.
        /// </summary>
        public void Draw(Graphics g, int Zoom)
        {
            Draw(g, Zoom, false);
        }

        /// <summary>
        /// Draws lines, then blocks, then the mouse rectangle or drag line. Each stage swallows its
        /// own exceptions, so a failure in one stage does not stop the others.
        /// </summary>
        public void Draw(Graphics g, int Zoom, bool IsPrinting)
        {
            // Nothing is drawn until Fill has completed.
            if (!Filled) return;
            // Stores the zoom passed in, but does not reset the cached SizePixels.
            this.Zoom = Zoom;
            try
            {
                //--- laod fonts
                if (this.Tasks != null && this.Tasks.Count >= 1)
                {
                    try
                    {
                        NetworkTask nt = (NetworkTask)Tasks[0];
                        // Font height limit is block height / 4.5, leaving room for four text
                        // rows. At Zoom 100 that is 72 / 4.5 = 16 pixels.
                        NetworkTask.font = NetworkDiagram.FontForHeight(g, (nt.SizePixels(this.Zoom).Height / 4.5f), Zoom, false);
                    }
                    catch (Exception)
                    { }
                }
                else NetworkTask.font = new Font("Arial", 8);

                // The strike-out variant is derived from the shared font, so both fonts change
                // together.
                NetworkTask.inactiveFont = new Font(NetworkTask.font, FontStyle.Strikeout);

                //----
                PointF Origin = new PointF(-Offset.X, -Offset.Y);

                // draw lines
                try
                {
                    // Rebuilt on every draw, so it only holds the relations of lines painted in
                    // this pass.
                    NetworkDiagram.allRelations.Clear();
                    foreach (Line line in Lines)
                        if (line.Visible)
                            line.Draw(g, Origin, Zoom, (line.first.Position.X < line.last.Position.X));
                }
                catch (Exception)
                {

                }

                // draw blocks
                try
                {
                    // Blocks are painted after the lines, so they cover the line ends that lie
                    // inside them.
                    foreach (NetworkTask nTask in Tasks)
                    {
                        if (nTask != null && nTask.Visible)
                        {
                            nTask.Draw(g, Origin, Zoom, IsPrinting);
                        }
                    }
                }
                catch (Exception)
                {

                }

                //----draw selection
                if (MouseSelection)
                {
                    // The rectangle corners are put in order so that width and height are
                    // positive, whatever direction the mouse was dragged in.
                    Point p1 = MouseDownLocation;
                    Point p2 = MouseLocation;

                    //--- only allow selection from left to right, top to bottom
                    //order the points:
                    if (p1.X > p2.X)
                    {
                        int tempVar = p1.X;
                        p1.X = p2.X;
                        p2.X = tempVar;
                    }
                    if (p1.Y > p2.Y)
                    {
                        int tempVar2 = p1.Y;
                        p1.Y = p2.Y;
                        p2.Y = tempVar2;
                    }

                    // The rectangle is in control pixels and is not affected by Offset or Zoom.
                    g.DrawRectangle(Pens.Black, p1.X, p1.Y, p2.X - p1.X, p2.Y - p1.Y);
                }
                //dragline
                if (MouseDrag)
                {
                    // Straight line from the press point to the current mouse point.
                    g.DrawLine(Pens.Black, MouseDownLocation, MouseLocation);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// View state saved by Print_Start and restored by Print_Finish.
        /// </summary>
        PointF OffsetPrint;
        PointF OriginPrint;
        int ZoomPrint = 100;

        /// <summary>
        /// Prepares page-by-page printing. The print origin is the given point negated and shifted
        /// by one pixel, and Offset starts there, so the first page shows the content from that
        /// point.
        /// </summary>
        public void Print_Start(Point origin)
        {
            // Print measures how far into the content a page starts as Offset minus OriginPrint,
            // which is 0 for the first page.
            OriginPrint.X = -origin.X - 1;
            OriginPrint.Y = -origin.Y - 1;
            SizePixelsReset();

            OffsetPrint = this.Offset;

            this.Offset.X = -origin.X - 1;
            this.Offset.Y = -origin.Y - 1;

            ZoomPrint = this.Zoom;
        }

        /// <summary>
        /// Restores the view saved by Print_Start. Print calls it after the last page.
        /// </summary>
        public void Print_Finish()
        {
            this.Offset = OffsetPrint;

            this.Zoom = ZoomPrint;

            SizePixelsReset();
        }

        /// <summary>
        /// Prints one page at the current Offset, then moves Offset on: right by one page width,
        /// or, after the last column, back to the left edge and down one page height. It returns
        /// true while more pages follow.
        /// </summary>
        public bool Print(Graphics g, RectangleF dest)
        {
            //return true if this was the last page
            //dest = Parameter from Canvas
            RectangleF realPage = new RectangleF(dest.Location, dest.Size);
            // The caller's clip is saved and put back after the page has been drawn.
            RectangleF Clip = (RectangleF)g.ClipBounds;
            bool lastX = false;
            // On the last column the page is narrowed so it ends 20 pixels past the content.
            // Example: content 950 wide, page 600, second column starting 600 in: 1200 > 960, so
            // the width shrinks by 1200 - 950 - 20 = 230 to 370.
            if (Offset.X - OriginPrint.X + dest.Width > (SizePixels.Width + 10))
            {
                realPage.Width -= ((Offset.X - OriginPrint.X + dest.Width) - (SizePixels.Width) - 20);
                lastX = true;
            }
            bool lastY = false;
            // Same trimming vertically, with a 10-pixel margin past the content.
            if (Offset.Y - OriginPrint.Y + dest.Height > (SizePixels.Height + 10))
            {
                realPage.Height -= ((Offset.Y - OriginPrint.Y + dest.Height) - (SizePixels.Height) - 10);
                lastY = true;
            }
            // Clips the drawing to the trimmed page.
            g.SetClip(realPage);
            Draw(g, Zoom, true);
            g.SetClip(Clip);

            // After the last column, the next call starts a new row of pages at the left edge.
            if (lastX)
            {
                Offset.X = OriginPrint.X;
                Offset.Y += dest.Height;
            }
            else
                Offset.X += dest.Width;

            if (lastY && lastX)
            {
                Print_Finish();
            }
            // False only when this page was both the last column and the last row. By then the
            // view has already been restored.
            return !(lastY && lastX);
        }

        //-------------------------------------------------------
        public static Font FontForHeight(Graphics g, float height, int Zoom, bool Bold)
        {
            Font f = null;
            // Tries Tahoma from 10 × Zoom / 100 points down to 3 points in steps of a quarter
            // point. It returns the first size whose measured sample line is lower than the given
            // height. At Zoom 100 the first try is 10 points.
            for (float temp = 10 * Zoom / 100.0f; temp >= 3.0; temp -= 0.25f)
            {
                // if lower limit of 3 do not fit, nothing will fit anyway
                if (f != null) f.Dispose();
                f = new Font("Tahoma", temp, Bold ? FontStyle.Bold : FontStyle.Regular);
                // The caller owns the returned font. Rejected sizes are disposed on the next pass
                // of the loop.
                if (g.MeasureString("ABCDEFGHIJKLMOPQRSTUVWXYZabcdefghijklmnopqrstuvwyz", f).Height < height)
                    return f;
            }

            // When nothing down to 3 points fits, a 1-point font is returned anyway.
            f = new Font("Tahoma", 1, Bold ? FontStyle.Bold : FontStyle.Regular);
            return f;
        }

        //-------------------------------------------------------
        public bool IsOverTask()
        {
            // Hit test of MouseLocation against the screen rectangles of all visible blocks, in
            // the same coordinates Draw uses. Pixel values are truncated to integers.
            PointF Origin = new PointF(0, 0);
            Origin.X = -this.Offset.X;
            Origin.Y = -this.Offset.Y;

            PointF pLoc;
            SizeF pSiz;
            foreach (NetworkTask nTask in Tasks)
            {
                if (!nTask.Visible)
                    continue;
                pLoc = nTask.PositionPixels(Origin, this.Zoom);
                pSiz = nTask.SizePixels(this.Zoom);

                Rectangle r = new Rectangle(new Point((int)pLoc.X, (int)pLoc.Y), new Size((int)pSiz.Width, (int)pSiz.Height));
                if (r.Contains(MouseLocation)) return true;
            }
            return false;
        }

        /// <summary>
        /// Pushes the focused task into the project on every call. The selection is forwarded only
        /// when the window is split and this diagram is not in the lower view. FocusedTask must be
        /// set before this runs.
        /// </summary>
        private void RaiseSelectionChanged()
        {
            this.mFile.FocusedTask = FocusedTask.MppTask;

            if (Global.app.IsWindowSplit == false) return;
            if (ScreenControlParent == Global.app.lowerView) return;

            ScreenControlParent.RaiseSelectionChanged(this.ScreenControlParent, SelectedMPPTasks);
        }

        //-------------------------------------------------------
        public void DeleteSelectedTasks() { }
        public void AddNewTask() { }
        public void AddNewSuccessorTask() { }
        public void LinkTasks(NetworkTask nTask) { }

        /// <summary>
        /// Empties the block and line lists.
        /// </summary>
        public void Dispose()
        {
            if (this.Tasks != null) this.Tasks.Clear();
            if (this.Lines != null) this.Lines.Clear();
        }

        //====================================================================================
        //
        // class NetworkTask
        //
        //====================================================================================
        [Serializable()]
        public class NetworkTask : IDisposable
        {
            #region Fields

            /// <summary>
            /// One entry for each value a block can show, keyed by property name. DrawTextLine
            /// rewrites their pixel rectangles on every draw, so hit tests with IsSelected use the
            /// layout from the most recent draw.
            /// </summary>
            public Dictionary<string, SelectedField> Fields;

            /// <summary>
            /// Decides the shape and colours, through Shapes[(int)taskType], and which texts appear
            /// in each row.
            /// </summary>
            public TaskType taskType;

            public SelectedField getSelectedField(Point point)
            {
                return null;
            }

            /// <summary>
            /// Localised labels drawn in front of the values. They are read once, when the block is
            /// created.
            /// </summary>
            public string m_Start = Global.lang.HPVDictionary["kFRMNetwork_Start"].ToString();
            public string m_ID = Global.lang.HPVDictionary["kFRMNetwork_ID"].ToString();
            public string m_Finish = Global.lang.HPVDictionary["kFRMNetwork_Finish"].ToString();
            public string m_Duration = Global.lang.HPVDictionary["kFRMNetwork_Dur"].ToString();
            public string m_MileStart = Global.lang.HPVDictionary["kFRMNetwork_MileStart"].ToString();
            public string m_Res = Global.lang.HPVDictionary["kFRMNetwork_Res"].ToString();
            public string m_Comp = Global.lang.HPVDictionary["kFRMNetwork_Compl"].ToString();

            /// <summary>
            /// Compared with the upper view to decide whether the expand/collapse icon is shown.
            /// </summary>
            public ScreenControl ParentScreenControl = null;

            /// <summary>
            /// The project task this block shows. Draw does nothing when it is null or IsNull.
            /// </summary>
            public Task MppTask = null;

            //====================================================================================
            // structure
            //====================================================================================
            //Hierarchical structure
            public NetworkTask Parent = null;
            /// <summary>
            /// Blocks one outline level deeper, attached by Fill in placement order. Child(i) reads
            /// from this list.
            /// </summary>
            public ArrayList Children = new ArrayList();

            //Position in the screen
            public Point Position = new Point(0, 0);

            //initial saved position
            public Point InitialPosition = new Point(0, 0);

            //Connection elements
            public ArrayList LinesFromPredecessors = new ArrayList();
            public ArrayList LinesToSuccessors = new ArrayList();

            //====================================================================================
            // drawing stuff
            //====================================================================================
            private bool selected = false;
            /// <summary>
            /// Written by the Height property.
            /// </summary>
            private int _height = -1;
            #endregion Fields

            #region Methods

            /// <summary>
            /// Creates the eight field descriptors that DrawTextLine fills with rectangles.
            /// </summary>
            public NetworkTask()
            {
                Fields = new Dictionary<string, SelectedField>(8);

                Fields.Add("Name", new SelectedField(this, "Name"));
                Fields.Add("Start", new SelectedField(this, "Start"));
                Fields.Add("VisibleID", new SelectedField(this, "VisibleID"));
                Fields.Add("Finish", new SelectedField(this, "Finish"));
                Fields.Add("Duration", new SelectedField(this, "Duration"));
                Fields.Add("MilestoneStart", new SelectedField(this, "MilestoneStart"));
                Fields.Add("ResourceNames", new SelectedField(this, "ResourceNames"));
                Fields.Add("PercentComplete", new SelectedField(this, "PercentComplete"));
            }

            /// <summary>
            /// Paints the shape, the expand/collapse icon, four rows of text and the completion
            /// mark. All of this is skipped when the block lies outside the clip.
            /// </summary>
            public void Draw(Graphics g, PointF Offset, int Zoom, bool IsPrinting)
            {
                if (MppTask == null) return;
                try
                {
                    if (MppTask.IsNull) return;
                }
                catch
                {
                    return;
                }

                try
                {
                    // When printing, the font is measured again on the printer graphics instead of
                    // reusing the screen font.
                    if (IsPrinting)
                        font = NetworkDiagram.FontForHeight(g, (SizePixels(Zoom).Height / 4.5f), Zoom, false);

                    SizeF pSiz = SizePixels(Zoom);
                    PointF pLoc = PositionPixels(Offset, Zoom);

                    //View Port check:
                    if (g.ClipBounds.IntersectsWith(new Rectangle(pLoc.X, pLoc.Y, pSiz.Width, pSiz.Height)))
                    {

                        // Selection colouring is turned off while printing.
                        Shapes[(int)taskType].Draw(g, pLoc, pSiz, Zoom, MppTask, this.selected && !IsPrinting);

                        int k;

                        if (HasPlusMinus && !IsPrinting)
                        {
                            // Image 0 for a collapsed block and image 1 for an expanded one. It is
                            // drawn 12 pixels above the block, a tenth of the width in from its
                            // left edge.
                            Image plusOrMinus = PlusMinus.PlusMinusImages.Images[(this.Collapsed == true) ? 0 : 1];

                            g.DrawImage(plusOrMinus, (int)(pLoc.X + pSiz.Width / 10), (int)(pLoc.Y) - 12);
                        }

                        //Draw Texts
                        for (int crt = 0; crt < 4; crt++)
                            DrawTextLine(g, crt, pLoc, pSiz, Zoom, MppTask, IsPrinting);

                        //Draw Complete Indicator
                        k = 10;
                        // Completion mark: one diagonal for a partly done task, and a second,
                        // crossing diagonal when it is completed, giving an X. Example at width
                        // 250: from 25 at the top to 225 at the bottom.
                        try
                        {
                            if ((MppTask.PercentComplete.Percent > 0) && (MppTask.PercentComplete.Percent <= 100))
                            {
                                Pen p = Shapes[(int)taskType].ForePen;
                                // When the block is selected, a new pen in a contrasting colour is
                                // used instead of the shape's pen.
                                if (selected &&  !IsPrinting) p = new Pen(ConvertMPP.Color(MPPColors.ContrastingColor(ConvertMPP.MPPColor(p.Color))), p.Width);
                                p.Width = (Zoom / 100.0f < 1) ? (Zoom / 100.0f) : 1;
                                //first --> middle
                                PointF pl1 = pLoc;
                                pl1.Offset(pSiz.Width / k, 0);
                                PointF pl2 = pLoc;
                                pl2.Offset((pSiz.Width * (k - 1) / k), pSiz.Height);
                                g.DrawLine(p, pl1, pl2);

                                if (MppTask.PercentComplete.IsCompleted)
                                {
                                    PointF pl3 = pLoc;
                                    pl3.Offset((pSiz.Width * (k - 1) / k), 0);
                                    PointF pl4 = pLoc;
                                    pl4.Offset(pSiz.Width / k, pSiz.Height);
                                    g.DrawLine(p, pl3, pl4);
                                }
                            }
                        }
                        catch (Exception)
                        { }
                    }
                }
                catch (Exception)
                { }
            }

            /// <summary>
            /// Draws text row crt (0 to 3) of a block, each row a quarter of its height high, and
            /// records where each value sits in Fields. Row 0 is the name, row 1 start and ID, row
            /// 2 finish and duration, row 3 resources, ID or percent complete, depending on the
            /// task type.
            /// </summary>
            public void DrawTextLine(Graphics g, int crt, PointF p, SizeF s, int Zoom, Task mTask, bool IsPrinting)
            {
                try
                {
                    // k = 10 insets the text a tenth of the block width from each side.
                    int k = 10;
                    PointF p1 = p;
                    // p1 starts the right-hand column at half the width plus 10 × Zoom / 100.
                    // Example at Zoom 100, width 250: x + 135.
                    p1.Offset(s.Width / 2.0f + 10 * Zoom / 100.0f, crt * s.Height / 4.0f);
                    PointF p2 = p;
                    // p2 is the left text edge (x + 27 at width 250) and p3 the right end of the
                    // separator (x + 223).
                    p2.Offset(s.Width / k + 2, crt * s.Height / 4.0f);
                    PointF p3 = p;
                    p3.Offset((s.Width * (k - 1) / k) - 2, crt * s.Height / 4.0f);

                    //
                    //LETS DRAW LINES:
                    //
                    int hDist = 0;

                    // A separator line goes above every row except row 0. For milestones there is
                    // none above row 1 either, because their name spans rows 0 and 1.
                    if (crt != 0)
                    {
                        // && binds tighter than ||, so the line is skipped only when crt is 1 and
                        // the block is a milestone.
                        if (crt != 1 || taskType != TaskType.CriticalMilestone && taskType != TaskType.NoncriticalMilestone)
                        {
                            Pen pen = Shapes[(int)taskType].ForePen;
                            Pen p_temp = new Pen(pen.Color, pen.Width);
                            // A highlighted task takes its separator colour from box style 13,
                            // unless that colour value is 255.
                            if (mTask.Highlighted.Contains(Global.app.activeView.View.Name))
                            {
                                //---------------------------------
                                BoxStyleNetworkDiagram bs = (BoxStyleNetworkDiagram)Global.app.activeView.View.BoxStyles[13];

                                if (bs.Color != 255) p_temp = new Pen(ScreenGantt.GetColor(bs.Color));
                                //---------------------------------
                            }
                            p_temp.Width = (Zoom / 100.0f < 1) ? (Zoom / 100.0f) : 1;
                            if (selected&& !IsPrinting) p_temp = new Pen(ConvertMPP.Color(MPPColors.ContrastingColor(ConvertMPP.MPPColor(p_temp.Color))), p_temp.Width);
                            g.DrawLine(p_temp, p2, p3);
                        }
                    }

                    int maxHeight = 6;
                    int maxFontReduceZoom = (200 - 3 * Zoom);
                    if (maxFontReduceZoom < 0) maxFontReduceZoom = 0;

                    // A missing Active value is replaced by a new true value that is stored on the
                    // task itself.
                    if (mTask.Active == null) mTask.Active = new MPPBool(mTask.ParentFile, true);

                    // Black text for active tasks and gray for inactive ones, switched to a
                    // contrasting colour when the block is selected on screen.
                    SolidBrush b = new SolidBrush(mTask.Active.Bool ? Color.Black : Color.Gray);
                    if (selected &&  !IsPrinting) b = new SolidBrush(ConvertMPP.Color(MPPColors.ContrastingColor(ConvertMPP.MPPColor(b.Color))));

                    switch (crt)
                    {
                        //---------------- Name     -----------------
                        case 0:
                            switch (taskType)
                            {
                                case TaskType.Critical:
                                case TaskType.Noncritical:
                                case TaskType.CriticalSummary:
                                case TaskType.NoncriticalSummary:
                                case TaskType.CriticalSubProject:
                                case TaskType.NoncriticalSubProject:

                                    // Active names are bold. Inactive names use the strike-out
                                    // font.
                                    Font font1 = new Font(mTask.Active.Bool ? font : inactiveFont, mTask.Active.Bool ? FontStyle.Bold : FontStyle.Strikeout);
                                    RectangleF rect11 = new RectangleF(p2.X, p2.Y, s.Width * (k - 2) / k, s.Height / 4);
                                    g.DrawString(MppTask.Name, font1, b, rect11, new StringFormat());
                                    Fields["Name"].Size = rect11.Size;
                                    Fields["Name"].Location = rect11.Location;
                                    break;

                                case TaskType.CriticalMilestone:
                                case TaskType.NoncriticalMilestone:
                                    Font font2 = new Font(mTask.Active.Bool ? font : inactiveFont, mTask.Active.Bool ? FontStyle.Bold : FontStyle.Strikeout);
                                    // A milestone name is centred over two rows, which is why row
                                    // 1 draws nothing for milestones.
                                    RectangleF rect12 = new RectangleF(p2.X, p2.Y, s.Width * (k - 2) / k, s.Height / 2);
                                    StringFormat sf12 = new StringFormat();
                                    sf12.Alignment = StringAlignment.Center;
                                    sf12.LineAlignment = StringAlignment.Center;
                                    g.DrawString(MppTask.Name, font2, b, rect12, sf12);
                                    Fields["Name"].Size = rect12.Size;
                                    Fields["Name"].Location = rect12.Location;
                                    break;
                            }
                            break;
                        //---------------- Start     -----------------
                        case 1:
                            // Only these types show start and ID in row 1.
                            TaskType[] t = { TaskType.Critical, TaskType.Noncritical, TaskType.CriticalSummary, TaskType.NoncriticalSummary, TaskType.CriticalSubProject, TaskType.NoncriticalSubProject };
                            if (!t.Contains(taskType)) break;
                            RectangleF r1 = new RectangleF(p2.X, p2.Y, s.Width * (k - 2) / k / 2, s.Height / 4);
                            // The right column loses the same 10 × Zoom / 100 that p1 adds, so it
                            // ends at nine tenths of the block. Example at width 250, Zoom 100:
                            // starts at 135, is 90 wide, ends at 225.
                            RectangleF r2 = new RectangleF(p1.X, p1.Y, s.Width * (k - 2) / k / 2 - 10 * Zoom / 100.0f, s.Height / 4);
                            g.DrawString(m_Start + " " + MppTask.Start.ToShortDate(), mTask.Active.Bool ? font : inactiveFont, b, r1, new StringFormat());
                            g.DrawString(m_ID + " " + MppTask.VisibleID.ToString(), mTask.Active.Bool ? font : inactiveFont, b, r2, new StringFormat());
                            // Field rectangles begin after the measured label plus its space, so
                            // they cover only the value.
                            SizeF size = g.MeasureString(m_Start + " ", mTask.Active.Bool ? font : inactiveFont);
                            Fields["Start"].Size = new SizeF(r1.Size.Width - size.Width, r1.Height);
                            Fields["Start"].Location = new PointF(r1.Location.X + size.Width, r1.Y);
                            size = g.MeasureString(m_ID + " ", mTask.Active.Bool ? font : inactiveFont);
                            Fields["VisibleID"].Size = new SizeF(r2.Size.Width - size.Width, r2.Height);
                            Fields["VisibleID"].Location = new PointF(r2.Location.X + size.Width, r2.Y);
                            break;
                        //---------------- Finish    -----------------
                        case 2:
                            switch (taskType)
                            {
                                case TaskType.Critical:
                                case TaskType.Noncritical:
                                case TaskType.CriticalSummary:
                                case TaskType.NoncriticalSummary:
                                case TaskType.CriticalSubProject:
                                case TaskType.NoncriticalSubProject:
                                    RectangleF rFinish = new RectangleF(p2.X, p2.Y, s.Width * (k - 2) / k / 2, s.Height / 4);
                                    RectangleF rDuration = new RectangleF(p1.X, p1.Y, s.Width * (k - 2) / k / 2 - 10 * Zoom / 100.0f, s.Height / 4);
                                    string sTemp = MppTask.Duration.ToString(Global.lang);
                                    g.DrawString(m_Finish + " " + MppTask.Finish.ToShortDate(), mTask.Active.Bool ? font : inactiveFont, b, rFinish, new StringFormat());
                                    g.DrawString(m_Duration + " " + sTemp, mTask.Active.Bool ? font : inactiveFont, b, rDuration, new StringFormat());
                                    SizeF sizeFinish = g.MeasureString(m_Finish + " ", mTask.Active.Bool ? font : inactiveFont);
                                    Fields["Finish"].Size = new SizeF(rFinish.Size.Width - sizeFinish.Width, rFinish.Height);
                                    Fields["Finish"].Location = new PointF(rFinish.Location.X + sizeFinish.Width, rFinish.Y);
                                    sizeFinish = g.MeasureString(m_Duration + " ", mTask.Active.Bool ? font : inactiveFont);
                                    Fields["Duration"].Size = new SizeF(rDuration.Size.Width - sizeFinish.Width, rDuration.Height);
                                    Fields["Duration"].Location = new PointF(rDuration.Location.X + sizeFinish.Width, rDuration.Y);
                                    break;
                                case TaskType.CriticalMilestone:
                                case TaskType.NoncriticalMilestone:
                                    // Milestones show their start date centred in row 2 under a
                                    // different label.
                                    string s2 = m_MileStart + " " + MppTask.Start.ToShortDate();
                                    RectangleF r21 = new RectangleF(p2.X, p2.Y, s.Width * (k - 2) / k, s.Height / 4);
                                    StringFormat sf2 = new StringFormat();
                                    sf2.Alignment = StringAlignment.Center;
                                    sf2.LineAlignment = StringAlignment.Center;
                                    g.DrawString(s2, mTask.Active.Bool ? font : inactiveFont, b, r21, sf2);
                                    SizeF size2 = g.MeasureString(m_MileStart + " ", mTask.Active.Bool ? font : inactiveFont);
                                    Fields["MilestoneStart"].Size = new SizeF(r21.Size.Width - size2.Width, r21.Height);
                                    Fields["MilestoneStart"].Location = new PointF(r21.Location.X + size2.Width, r21.Y);
                                    break;
                            }
                            break;
                        //---------------- Resource  -----------------
                        case 3:
                            switch (taskType)
                            {
                                case TaskType.Critical:
                                case TaskType.Noncritical:
                                    // Only plain tasks (Critical and Noncritical) show resource
                                    // names in row 3.
                                    RectangleF r11 = new RectangleF(p2.X, p2.Y, s.Width * (k - 2) / k, s.Height / 4);
                                    g.DrawString(m_Res + " " + (string)MppTask.ResourceNames, mTask.Active.Bool ? font : inactiveFont, b, r11, new StringFormat());
                                    SizeF s11 = g.MeasureString(m_Res + " ", mTask.Active.Bool ? font : inactiveFont);
                                    Fields["ResourceNames"].Size = new SizeF(r11.Size.Width - s11.Width, r11.Height);
                                    Fields["ResourceNames"].Location = new PointF(r11.Location.X + s11.Width, r11.Y);
                                    break;
                                case TaskType.CriticalMilestone:
                                case TaskType.NoncriticalMilestone:
                                    // Milestones show their ID in row 3 instead.
                                    string s2 = m_ID + " " + MppTask.VisibleID.ToString();
                                    RectangleF r21 = new RectangleF(p2.X, p2.Y, s.Width * (k - 2) / k, s.Height / 4);
                                    StringFormat sf2 = new StringFormat();
                                    sf2.Alignment = StringAlignment.Center;
                                    sf2.LineAlignment = StringAlignment.Center;
                                    g.DrawString(s2, mTask.Active.Bool ? font : inactiveFont, b, r21, sf2);
                                    SizeF s3 = g.MeasureString(m_ID + " ", mTask.Active.Bool ? font : inactiveFont);
                                    Fields["VisibleID"].Size = new SizeF(r21.Size.Width - s3.Width, r21.Height);
                                    Fields["VisibleID"].Location = new PointF(r21.Location.X + s3.Width, r21.Y);

                                    break;

                                case TaskType.CriticalSummary:
                                case TaskType.NoncriticalSummary:
                                case TaskType.CriticalSubProject:
                                case TaskType.NoncriticalSubProject:
                                    // Summary and subproject blocks show percent complete in row
                                    // 3.
                                    string s4 = m_Comp + " " + MppTask.PercentComplete;
                                    RectangleF r41 = new RectangleF(p2.X, p2.Y, s.Width * (k - 2) / k, s.Height / 4);
                                    g.DrawString(s4, mTask.Active.Bool ? font : inactiveFont, b, r41, new StringFormat());
                                    SizeF s5 = g.MeasureString(m_Comp + " ", mTask.Active.Bool ? font : inactiveFont);
                                    Fields["PercentComplete"].Size = new SizeF(r41.Size.Width - s5.Width, r41.Height);
                                    Fields["PercentComplete"].Location = new PointF(r41.Location.X + s5.Width, r41.Y);

                                    break;
                            }
                            break;
                    }
                }
                catch
                {
                }
            }

            //Position in Pixels
            public NetworkTask VisibleParent
            {
                // Nearest visible ancestor. It must only be read on a block that has a parent,
                // because the walk starts at Parent without a null check.
                get
                {
                    NetworkTask tmp = this.Parent;
                    while (!tmp.Visible) tmp = tmp.Parent;
                    return tmp;
                }
            }

            /// <summary>
            /// Grid cell to pixels: the pitch is 1.4 times the block size, which leaves a 40% gap.
            /// Example at Zoom 100: column 2, row 1 is at 700, 100.8 before Offset is added.
            /// </summary>
            public PointF PositionPixels(PointF Offset, int Zoom)
            {
                SizeF siz = SizePixels(Zoom);

                PointF pLoc = new PointF(Position.X, Position.Y);
                pLoc.X *= (siz.Width * 14 / 10);
                pLoc.Y *= (siz.Height * 14 / 10);
                pLoc.Offset(Offset.X, Offset.Y);
                return pLoc;
            }

            /// <summary>
            /// Block size is the same for every task and depends only on Zoom. Example: Zoom 50
            /// gives 125 by 36.
            /// </summary>
            public SizeF SizePixels(int Zoom)
            {
                return new SizeF(250 * Zoom / 100.0f, 72 * Zoom / 100.0f);
            }

            public bool Selected
            {
                get { return selected; }
                set { selected = value; }
            }

            /// <summary>
            /// Taken straight from the project task, so collapsing in the project hides the
            /// children here.
            /// </summary>
            public bool Collapsed
            {
                get
                {
                    return MppTask.Collapsed;
                }
            }

            /// <summary>
            /// A block is visible when every ancestor is visible and not collapsed. Top-level
            /// blocks are always visible.
            /// </summary>
            public bool Visible
            {
                get
                {
                    return (Parent == null) || (Parent.Visible && !Parent.Collapsed);
                }
            }

            /// <summary>
            /// Number of rows the block and all its descendants span. Example: a block in row 2
            /// whose deepest descendant is in row 4 gives 3.
            /// </summary>
            public int BlockHeight
            {
                get
                {
                    return ChildMaxYPosition(this) - Position.Y + 1;
                }
            }

            /// <summary>
            /// Deepest row among the block and all its descendants, found recursively.
            /// </summary>
            public static int ChildMaxYPosition(NetworkTask nTask)
            {
                int ret = nTask.Position.Y;
                if (nTask.Children.Count == 0)
                    return nTask.Position.Y;
                else
                {
                    // calculate the children position
                    foreach (NetworkTask temp in nTask.Children)
                        ret = Math.Max(ChildMaxYPosition(temp), ret);

                    return ret;
                }
            }

            public int Height
            {
                get
                {
                    // calculate the hights of the task
                    if (Children.Count == 0)
                    {
                        int _temp;
                        return _height = _temp = 1;
                    }
                    else
                    {
                        _height = 0;
                        foreach (NetworkTask temp in Children)
                        {
                            if (_height < (temp.Position.Y - this.Position.Y + temp.Height))
                            {
                                _height = temp.Position.Y - this.Position.Y + temp.Height;
                            }
                        }
                        return Math.Min(1, _height);
                    }
                }
            }

            /// <summary>
            /// The expand/collapse icon appears only in the upper view, only when the project shows
            /// outline symbols, and only on summaries and subprojects.
            /// </summary>
            public bool HasPlusMinus
            {
                get
                {
                    if (ParentScreenControl != Global.app.upperView) return false;
                    if (!MppTask.ParentFile.ProjectHeader.ShowOutlineSymbol) return false;
                    return (MppTask.Summary.Bool || MppTask.IsSubproject);
                }
            }

            public NetworkTask Child(int i)
            {
                return (NetworkTask)Children[i];
            }

            /// <summary>
            /// The critical flag picks the colour family. Later checks override earlier ones, so
            /// subproject wins over summary, and summary wins over milestone. Example: a critical
            /// task marked both summary and milestone becomes CriticalSummary.
            /// </summary>
            public void DetermineType()
            {
                //Set default type
                taskType = TaskType.Critical;

                //---
                if (MppTask != null)
                {
                    if (MppTask.Critical.Bool == true)
                    {
                        taskType = TaskType.Critical;
                        if (MppTask.Milestone.Bool == true)
                        {
                            taskType = TaskType.CriticalMilestone;
                        }
                        if (MppTask.Summary.Bool == true)
                        {
                            //Set type to Critical Summary
                            taskType = TaskType.CriticalSummary;
                        }
                        if (MppTask.IsSubproject == true)
                        {
                            //Set type to Critical Subproject
                            taskType = TaskType.CriticalSubProject;
                        }
                    }
                    else
                    {
                        //Task is noncritical
                        taskType = TaskType.Noncritical;
                        if (MppTask.Milestone.Bool == true)
                        {
                            taskType = TaskType.NoncriticalMilestone;
                        }
                        if (MppTask.Summary.Bool == true)
                        {
                            //Set type to Noncritcal Summary
                            taskType = TaskType.NoncriticalSummary;
                        }
                        if (MppTask.IsSubproject == true)
                        {
                            //Set type to Non critical Subproject
                            taskType = TaskType.NoncriticalSubProject;
                        }
                    }
                }
            }

            /// <summary>
            /// Moves this block, and recursively its children, to the right of pred when it is not
            /// already right of it, then resolves collisions. A block already further right is left
            /// untouched, so this never moves anything left.
            /// </summary>
            public void SetPositionAndChildrenForPredecessor(NetworkDiagram ndiag, NetworkTask pred)
            {
                if (this.Position.X <= pred.Position.X)
                {
                    // Example: pred in column 3 and this block in column 1 give column 4. A child
                    // in column 2 then goes to column 5.
                    this.Position.X = pred.Position.X + 1;
                    // shift all child tasks to the right
                    foreach (NetworkTask sTask in Children)
                        sTask.SetPositionAndChildrenForPredecessor(ndiag, this);
                    // Moving down to a free row happens after the children have been processed and
                    // does not move them down too.
                    ndiag.SetOnPositionNotOccupied(this);
                }
            }

            /// <summary>
            /// Disposes the subtree recursively, then detaches the children.
            /// </summary>
            public void Dispose()
            {
                foreach (NetworkTask nTask in Children)
                {
                    nTask.Dispose();
                }
                Children.Clear();
            }

            #endregion Methods

            #region Classes

            //====================================================================================
            // Class SelectetedField
            //
            // handels the operation if a field is selected in the NetworkScreen (Mouse)
            //                                  and in the upperView (keyboare)
            //====================================================================================
            [Serializable()]
            public class SelectedField
            {
                /// <summary>
                /// Pixel rectangle of the value text, written by DrawTextLine on each draw.
                /// </summary>
                public PointF Location;
                public SizeF Size;
                public NetworkTask ParentTask;
                public string PropertyName;
                public string FieldValue;

                public SelectedField()
                {
                    Location = new PointF(0, 0);
                    Size = new SizeF(0, 0);
                    ParentTask = null;
                    PropertyName = "";
                }

                public SelectedField(NetworkTask p, string n)
                {
                    Location = new PointF(0, 0);
                    Size = new SizeF(0, 0);
                    ParentTask = p;
                    PropertyName = n;
                }

                /// <summary>
                /// True when the point lies inside the value rectangle from the last draw.
                /// </summary>
                public bool IsSelected(Point point)
                {
                    RectangleF r = new RectangleF(Location, Size);
                    return r.Contains(new PointF(point.X, point.Y));
                }

                public Control ctrl = null;

                /// <summary>
                /// Builds a new control over the field's last drawn rectangle, 2 pixels lower,
                /// showing the current value. The caller owns it.
                /// </summary>
                public Control getControl()
                {
                    Control c = new Control();
                    c.Size = new Size((int)Size.Width, (int)Size.Height);
                    c.Location = new Point((int)Location.X, (int)Location.Y + 2);
                    c.Text = getFieldValue();
                    return c;
                }

                public bool ReadOnly
                {
                    get
                    {
                        return true;
                    }
                }

                public bool getReadOnly()
                {
                    if (ReadOnly) return true;
                    else if (ParentTask.MppTask.Summary.Bool) if (this.PropertyName == "Name" || this.PropertyName == "PercentComplete") return false;
                            else return true;
                    else if (this.PropertyName == "VisibleID") return true;

                    return false;
                }

                /// <summary>
                /// Returns the field's value as text. An unknown property name gives an empty
                /// string.
                /// </summary>
                private string getFieldValue()
                {
                    switch (this.PropertyName)
                    {
                        case "Name": return this.ParentTask.MppTask.Name;
                        case "VisibleID": return this.ParentTask.MppTask.VisibleID.ToString();
                        case "Start": return this.ParentTask.MppTask.Start.ToShortDateString();
                        case "Finish": return this.ParentTask.MppTask.Finish.ToShortDateString();
                        case "ResourceNames": return (string)this.ParentTask.MppTask.ResourceNames;
                        case "MilestoneStart": return this.ParentTask.MppTask.Start.ToShortDateString();
                        case "Duration": return this.ParentTask.MppTask.Duration.ToString(Global.lang);
                        case "PercentComplete": return this.ParentTask.MppTask.PercentComplete.ToString();
                    }
                    return "";
                }

            }

            //====================================================================================
            // class Shape
            //
            // Styles of four Shapes, the task can be shown as
            //====================================================================================
            [Serializable()]
            public class Shape
            {
                /// <summary>
                /// The order must match TaskShapeName, which gives the same names as strings.
                /// </summary>
                [Serializable()]
                public enum TaskShape
                {
                    Rectangle,
                    RoundRectangle,
                    Parallelogram,
                    Hexagon
                } // end of enum TaskShape

                public static readonly string[] TaskShapeName = { "Rectangle",
                                    "RoundRectangle",
                                    "Parallelogram",
                                    "Hexagon"};


                //====================================================================================
                // NetworkTask.Shape properties
                //====================================================================================

                public const int TaskShapes = 4;

                public TaskType taskType;

                public TaskShape shape;
                public Color ForeColor;
                public Color BackColor;
                /// <summary>
                /// ForePen and BackBrush are shared by every block of this type. Draw changes them
                /// temporarily and restores them before returning.
                /// </summary>
                public Pen ForePen;
                public SolidBrush BackBrush;
                public int LineWidth;
                /// <summary>
                /// Pen used for the outline of the shape.
                /// </summary>
                private Pen BorderPen;

                /// <summary>
                /// Pens and brush are created once here and reused for every draw.
                /// </summary>
                public Shape(TaskType _taskType,
                            TaskShape _shape,
                            Color _ForeColor,
                            Color _BackColor,
                            int _LineWidth)
                {
                    this.taskType = _taskType;
                    this.shape = _shape;
                    this.ForeColor = _ForeColor;
                    this.BackColor = _BackColor;
                    this.LineWidth = _LineWidth;
                    this.ForePen = new Pen(this.ForeColor, this.LineWidth);
                    this.BorderPen = new Pen(this.ForeColor, this.LineWidth);
                    this.BackBrush = new SolidBrush(this.BackColor);
                }

                //====================================================================================
                //Draw Shape
                //
                //====================================================================================
                public void Draw(Graphics g, PointF Where, SizeF HowBig, int Zoom, Task mTask, bool Selected)
                {
                    //Zoom factor
                    float lw = ForePen.Width;
                    // Original widths are saved so they can be restored at the end.
                    float blw = BorderPen.Width;
                    // Width shrinks only once the scaled width drops below 1. Example: width 2 at
                    // Zoom 40 becomes 0.8, while at Zoom 60 it stays 2.
                    ForePen.Width = ((ForePen.Width * Zoom / 100.0f) < 1) ? (ForePen.Width * Zoom / 100.0f) : (ForePen.Width);
                    BorderPen.Width = ((BorderPen.Width * Zoom / 100.0f) < 1) ? (BorderPen.Width * Zoom / 100.0f) : (BorderPen.Width);
                    //---
                    Boolean _highlighted = mTask.Highlighted.Contains(Global.app.activeView.View.Name);
                    SolidBrush acBackBrush = BackBrush;
                    Pen acForePen = ForePen;
                    // A highlighted task takes its fill and pen colours from box style 13, unless
                    // a colour is 255.
                    if (_highlighted)
                    {
                        //Check for highlighted Box Style
                        BoxStyleNetworkDiagram bs = (BoxStyleNetworkDiagram)Global.app.activeView.View.BoxStyles[13];

                        if (bs.BackgroundColor != 255) BackBrush = new SolidBrush(ScreenGantt.GetColor(bs.BackgroundColor));
                        if (bs.Color != 255) ForePen = new Pen(ScreenGantt.GetColor(bs.Color), acForePen.Width);
                    }

                    // Selection replaces fill and pen with contrasting colours.
                    if (Selected == true)
                    {
                        ForePen = new Pen(ConvertMPP.Color(MPPColors.ContrastingColor(ConvertMPP.MPPColor(ForePen.Color))), acForePen.Width);
                        BackBrush = new SolidBrush(ConvertMPP.Color(MPPColors.ContrastingColor(ConvertMPP.MPPColor(BackBrush.Color))));
                    }
                    //---

                    //Draw shape:
                    switch (shape)
                    {
                        // Fill first, then the outline over it.
                        case TaskShape.Rectangle:
                            g.FillRectangle(BackBrush, Where.X, Where.Y, HowBig.Width, HowBig.Height);
                            g.DrawRectangle(BorderPen, Where.X, Where.Y, HowBig.Width, HowBig.Height);
                            break;
                        // Draws an ellipse that fills the block's box.
                        case TaskShape.RoundRectangle:
                            g.FillEllipse(BackBrush, Where.X, Where.Y, HowBig.Width, HowBig.Height);
                            g.DrawEllipse(BorderPen, Where.X, Where.Y, HowBig.Width, HowBig.Height);
                            break;
                        // Top edge starts a tenth of the width in from the left and bottom edge
                        // ends a tenth in from the right. Example at width 250: top 25 to 250,
                        // bottom 0 to 225.
                        case TaskShape.Parallelogram:
                            int p = 10; //Parallelogram overhang
                            PointF[] points = new PointF[] {
                                            new PointF(Where.X + HowBig.Width / p, Where.Y),
                                            new PointF(Where.X + HowBig.Width, Where.Y),
                                            new PointF(Where.X + HowBig.Width * (p - 1) / p, Where.Y + HowBig.Height),
                                            new PointF(Where.X, Where.Y + HowBig.Height)
                                            };
                            g.FillPolygon(BackBrush, points);
                            g.DrawPolygon(BorderPen, points);
                            break;
                        // The side points sit at half height, and the top and bottom edges are
                        // inset a tenth of the width on each side.
                        case TaskShape.Hexagon:
                            int h = 10; //Hexagon overhang
                            PointF[] points1 = new PointF[] {
                                            new PointF(Where.X + HowBig.Width / h, Where.Y),
                                            new PointF(Where.X + HowBig.Width * (h - 1) / h, Where.Y),
                                            new PointF(Where.X + HowBig.Width, Where.Y + HowBig.Height / 2),
                                            new PointF(Where.X + HowBig.Width * (h - 1) / h, Where.Y + HowBig.Height),
                                            new PointF(Where.X + HowBig.Width / h, Where.Y + HowBig.Height),
                                            new PointF(Where.X, Where.Y + HowBig.Height / 2)
                                            };
                            g.FillPolygon(BackBrush, points1);
                            g.DrawPolygon(BorderPen, points1);
                            break;
                    }

                    //------- Back to normal
                    BackBrush = acBackBrush;
                    // Putting the shared objects back keeps highlight and selection colours from
                    // leaking into the next block of this type.
                    ForePen = acForePen;
                    //---
                    BorderPen.Width = blw;
                    ForePen.Width = lw;
                }

            } // end of class Shape

            //====================================================================================
            public static Shape[] Shapes = new Shape[] {
         new Shape( TaskType.Critical,           Shape.TaskShape.Rectangle, Color.Red,  Color.White,     2),
         new Shape( TaskType.Noncritical,        Shape.TaskShape.Rectangle, Color.Blue, Color.LightCyan, 1),
         new Shape( TaskType.CriticalMilestone,  Shape.TaskShape.Hexagon,   Color.Red,  Color.White,     2),
         new Shape( TaskType.NoncriticalMilestone,Shape.TaskShape.Hexagon,  Color.Blue, Color.LightCyan, 1),
         new Shape( TaskType.CriticalSummary,    Shape.TaskShape.Parallelogram, Color.Red,  Color.White,     2),
         new Shape( TaskType.NoncriticalSummary, Shape.TaskShape.Parallelogram, Color.Blue, Color.LightCyan, 1),
         new Shape( TaskType.CriticalSubProject, Shape.TaskShape.Parallelogram, Color.Red,  Color.LightGray, 2),
         new Shape( TaskType.NoncriticalSubProject,Shape.TaskShape.Parallelogram,Color.Blue,Color.LightGray, 1)
         };

            #endregion Classes

            #region Enums

            /// <summary>
            /// The values index Shapes directly, so the order of Shapes must follow these numbers.
            /// </summary>
            public enum TaskType
            {
                Critical = 0,
                Noncritical = 1,
                CriticalMilestone = 2,
                NoncriticalMilestone = 3,
                CriticalSummary = 4,
                NoncriticalSummary = 5,
                CriticalSubProject = 6,
                NoncriticalSubProject = 7
            }

            public const int TaskTypes = 6;
            public static string[] TaskTypeName = { "Critical",
                                  "Noncritical",
                                  "CriticalMilestone",
                                  "NoncriticalMilestone",
                                  "CriticalSummary",
                                  "NoncriticalSummary"};
            #endregion Enums

            /// <summary>
            /// Set by NetworkDiagram.Draw and shared by all blocks. When printing, NetworkTask.Draw
            /// replaces it with a size measured on the printer graphics.
            /// </summary>
            public static Font font = null;
            public static Font inactiveFont = null;
        } // end of class NetworkTask

        //====================================================================================
        //
        // class Line
        //
        //====================================================================================
        [Serializable()]
        public class Line
        {
            /// <summary>
            /// Predecessor end of the connection.
            /// </summary>
            public NetworkTask first;
            public NetworkTask last;

            /// <summary>
            /// A line is drawn only when both ends are visible.
            /// </summary>
            public bool Visible
            {
                get { return first.Visible && last.Visible; }
            }

            //Connection element
            public Line(NetworkTask first, NetworkTask last)
            {
                // Creating a line registers it in the successor list of first and the predecessor
                // list of last, so creating one is enough to link both blocks.
                this.first = first;
                this.last = last;
                Random r = new Random();
                r.Next();

                last.LinesFromPredecessors.Add(this);
                first.LinesToSuccessors.Add(this);
            }

            /// <summary>
            /// Extra horizontal offset of the elbow, added to its 15-pixel base distance.
            /// </summary>
            private int Shift = 0;

            /// <summary>
            /// Draws an elbow connector from first to last with an arrowhead, records its path on
            /// the project relation, and adds the relation to allRelations.
            /// </summary>
            public void Draw(Graphics g, PointF Offset, int Zoom, bool NormalDirection)
            {
                try
                {
                    //---- search Color
                    Pen p = NetworkTask.Shapes[(int)first.taskType].ForePen;
                    Pen p_temp = new Pen(p.Color, p.Width);

                    // The red critical pen is used only when both ends are Critical,
                    // CriticalMilestone or CriticalSummary. Any other pair uses the blue
                    // non-critical pen.
                    bool full = ((first.taskType == NetworkTask.TaskType.Critical) || (first.taskType == NetworkTask.TaskType.CriticalMilestone) || (first.taskType == NetworkTask.TaskType.CriticalSummary))
                            && (
                                (last.taskType == NetworkTask.TaskType.Critical) ||
                                (last.taskType == NetworkTask.TaskType.CriticalMilestone) ||
                                (last.taskType == NetworkTask.TaskType.CriticalSummary)
                               );

                    if (!full)
                    {
                        p = NetworkTask.Shapes[(int)NetworkTask.TaskType.Noncritical].ForePen;
                        p_temp = new Pen(p.Color, p.Width);
                    }
                    //----

                    p_temp.Width = ((p_temp.Width * Zoom / 100.0f) < 1) ? (p_temp.Width * Zoom / 100.0f) : (p_temp.Width);
                    // Works on a copy, so the shared shape pen keeps its width.
                    p = p_temp;

                    //---- draw Line
                    PointF p1 = first.PositionPixels(Offset, Zoom);
                    // p1 is first at the right edge, mid-height, and p2 is last at the left edge,
                    // mid-height.
                    PointF p2 = last.PositionPixels(Offset, Zoom);
                    SizeF s1 = first.SizePixels(Zoom);
                    SizeF s2 = last.SizePixels(Zoom);

                    p1.Offset(s1.Width, s1.Height / 2);
                    p2.Offset(0, s2.Height / 2);
                    PointF pl1 = new PointF(p1.X, p1.Y);
                    // The vertical part of the elbow runs 15 × Zoom / 100 pixels right of first's
                    // right edge.
                    pl1.Offset((15 + Shift) * Zoom / 100.0f, 0);
                    // The start is moved back to first's centre. The block, painted later, covers
                    // this part.
                    p1.Offset(-s1.Width / 2, 0);

                    // Integer arithmetic: Zoom 100 gives 5 and Zoom 50 gives 2. This is the size
                    // of the bevelled corners.
                    int pl_Hight = 5 * Zoom / 100;
                    PointF pl2 = new PointF(pl1.X, pl1.Y);
                    pl1.Offset(-pl_Hight, 0);
                    // Math.Sign turns the corner up or down depending on where last lies. It is 0
                    // when both are in the same row.
                    pl2.Offset(0, Math.Sign(p2.Y - p1.Y) * pl_Hight);

                    // Example at Zoom 100, first at (0,0) and last one row down in column 1: p1
                    // (125,36), pl1 (260,36), pl2 (265,41), pl3 (265,131.8), pl4 (270,136.8), p2
                    // (350,136.8).
                    PointF pl3 = new PointF(pl2.X, p2.Y);

                    PointF pl4 = new PointF(pl3.X, pl3.Y);

                    pl3.Offset(0, -Math.Sign(p2.Y - p1.Y) * pl_Hight);
                    pl4.Offset(pl_Hight, 0);

                    //draw only visible lines:
                    if (LineIntersectsRect(p1, pl1, (RectangleF)g.Clip) == false
                  && LineIntersectsRect(pl1, pl2, (RectangleF)g.Clip) == false
                  && LineIntersectsRect(pl2, pl3, (RectangleF)g.Clip) == false
                  && LineIntersectsRect(pl3, pl4, (RectangleF)g.Clip) == false
                  && LineIntersectsRect(pl4, p2, (RectangleF)g.Clip) == false)
                        return;

                    MPPRelation relationship = null;
                    foreach (MPPRelation rel in this.last.MppTask.Predecessors)
                        relationship = rel.RelTask.Successors.RelationForTask(last.MppTask);

                    if (relationship == null) return; // kann eigentlich nie passieren, macht aber in der Praxis Probleme :-(

                    relationship.RelRegion = ScreenGantt.CreateGraphicsPath();

                    //------- draw Connection
                    GraphicsPath theRegion = (GraphicsPath)relationship.RelRegion;
                    // A fresh path on every draw holds only the current positions.
                    theRegion.AddLine(p1, pl1);
                    theRegion.AddLine(pl1, pl2);
                    theRegion.AddLine(pl2, pl3);
                    theRegion.AddLine(pl3, pl4);
                    theRegion.AddLine(pl4, p2);

                    g.DrawLine(p, p1, pl1);
                    g.DrawLine(p, pl1, pl2);
                    g.DrawLine(p, pl2, pl3);
                    g.DrawLine(p, pl3, pl4);
                    g.DrawLine(p, pl4, p2);

                    //------ draw Triangle
                    float t = Math.Max(2, 10 * Zoom / 100.0f);
                    // Arrowhead length is at least 2 pixels, and its half-height is four fifths of
                    // that length, again at least 2. At Zoom 100: 10 long, 8 half-high.
                    SolidBrush b = new SolidBrush(p.Color);

                    // Forward lines get an arrowhead pointing right into last's left edge.
                    if (NormalDirection == true)
                    {
                        PointF p3 = new PointF(p2.X - t, p2.Y - Math.Max(2, t * 4 / 5));
                        PointF p4 = new PointF(p2.X - t, p2.Y + Math.Max(2, t * 4 / 5));
                        theRegion.AddPolygon(new PointF[] { p2, p3, p4 });
                        g.FillPolygon(b, new PointF[] { p2, p3, p4 });
                    }
                    else
                    {
                        // Backward lines put an arrowhead pointing left at last's right edge, one
                        // block width past p2.
                        PointF p3 = new PointF(p2.X + t + 250 * Zoom / 100.0f, p2.Y - Math.Max(2, t * 4 / 5));
                        PointF p4 = new PointF(p2.X + t + 250 * Zoom / 100.0f, p2.Y + Math.Max(2, t * 4 / 5));
                        theRegion.AddPolygon(new PointF[] { new PointF(p2.X + 250 * Zoom / 100.0f, p2.Y), p3, p4 });
                        g.FillPolygon(b, new PointF[] { new PointF(p2.X + 250 * Zoom / 100.0f, p2.Y), p3, p4 });
                    }

                    // Only relations whose line was actually painted in this pass are collected.
                    allRelations.Add(relationship);
                }
                catch (Exception)
                {
                }
            }
        } // end of class Line

        /// <summary>
        /// True when the segment from p1 to p2 touches the rectangle: an end lies inside it or the
        /// segment crosses one of its sides.
        /// </summary>
        private static bool LineIntersectsRect(PointF p1, PointF p2, RectangleF r)
        {
            // An end inside the rectangle is enough. Otherwise each of the four sides is tested.
            if (r.Contains(p1) || r.Contains(p2))
                return true;
            PointF lt = new PointF(r.Left, r.Top), rt = new PointF(r.Right, r.Top);
            PointF lb = new PointF(r.Left, r.Bottom), rb = new PointF(r.Right, r.Bottom);
            return LineIntersectsLine(p1, p2, lt, rt) || LineIntersectsLine(p1, p2, rt, rb) ||
                   LineIntersectsLine(p1, p2, rb, lb) || LineIntersectsLine(p1, p2, lb, lt);
        }

        private static bool LineIntersectsLine(PointF a1, PointF a2, PointF b1, PointF b2)
        {
            // Cross product of the two directions. 0 means parallel or collinear, which counts as
            // no crossing here.
            float d = (a2.X - a1.X) * (b2.Y - b1.Y) - (a2.Y - a1.Y) * (b2.X - b1.X);
            if (d == 0)
                return false;
            // t is the position along segment a and u the position along segment b. Both within
            // 0..1 means a crossing. Example: a from (0,0) to (2,2) and b from (0,2) to (2,0) give
            // d = -8 and t = u = 0.5, so they cross.
            float t = ((b1.X - a1.X) * (b2.Y - b1.Y) - (b1.Y - a1.Y) * (b2.X - b1.X)) / d;
            float u = ((b1.X - a1.X) * (a2.Y - a1.Y) - (b1.Y - a1.Y) * (a2.X - a1.X)) / d;
            return t >= 0 && t <= 1 && u >= 0 && u <= 1;
        }
    }
}
