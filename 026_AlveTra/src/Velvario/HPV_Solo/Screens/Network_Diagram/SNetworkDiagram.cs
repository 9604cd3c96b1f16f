/*
 * Displays the project's tasks as a network diagram inside a scrollable panel and handles its
 * selection, outlining, editing gestures and printing. Fill builds a NetworkDiagram from the
 * MPPFile, binds it to panelNetwork and sizes both scroll bars. After that the scroll bar values
 * are copied into networkDiagram.Offset, which the panel uses for drawing and the mouse handlers
 * use for hit-testing. Outline commands change each task's Collapsed flag, then call
 * RecalculatePosition and recompute the scroll ranges. Printing has two paths: the
 * PrintStart/Print/PrintEnd event sequence, and the IPrintable members backed by a lazily built
 * NetworkPrintComputations. Dialogs and menus are reached only through the public delegate fields.
 */
using System;
using AlveTra.PseudoInteractions;
using AlveTra.PseudoDrawing;
using AlveTra;
using ValdeTra.Support.Collections;
using AlveTra.Screens;
using ValdeTra.Mpp;
using Velvario.HPV_Solo.Screens.Network_Diagram;
using AlveTra.Gantt_Chart;
using Velvario.HPV_Solo.Screens.Print;

namespace Velvario.HPV_Solo.Screens.Network_Diagram
{
    /// <summary>
    /// Screen showing the project tasks as a network diagram.
    /// </summary>
    public class SNetworkDiagram : ScreenControl, IDisposable, IPrintable
    {
        /// <summary>
        /// SetOptions runs here so the capability flags exist before the first Fill. networkDiagram
        /// stays null until Fill, which is why the scroll handlers and NetworkScrollToZero check it
        /// for null.
        /// </summary>
        public SNetworkDiagram()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            SetOptions();
            SetLanguage(false);
        }

        #region Windows Form Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelScroll = new Panel();
            this.vScrollBarNetwork = new VScrollBarAdv();
            this.panel = new Panel();
            this.hScrollBarNetwork = new HScrollBarAdv();
            this.panelNetwork = new PanelNetwork();
            this.panelScroll.Location = new AlveTra.PseudoDrawing.Point(360, 0);
            this.panelScroll.Name = "panelScroll";
            this.panelScroll.Size = new AlveTra.PseudoDrawing.Size(16, 328);
            this.vScrollBarNetwork.Location = new AlveTra.PseudoDrawing.Point(0, 0);
            this.vScrollBarNetwork.Name = "vScrollBarNetwork";
            this.vScrollBarNetwork.Size = new AlveTra.PseudoDrawing.Size(16, 312);
            this.vScrollBarNetwork.ValueChanged += new EventHandler(vScrollBarNetwork_ValueChanged);
            this.panel.Location = new AlveTra.PseudoDrawing.Point(0, 312);
            this.panel.Name = "panel";
            this.panel.Size = new AlveTra.PseudoDrawing.Size(16, 16);
            this.hScrollBarNetwork.Location = new AlveTra.PseudoDrawing.Point(0, 312);
            this.hScrollBarNetwork.Name = "hScrollBarNetwork";
            this.hScrollBarNetwork.Size = new AlveTra.PseudoDrawing.Size(360, 16);
            this.hScrollBarNetwork.ValueChanged += new EventHandler(hScrollBarNetwork_ValueChanged);
            this.panelNetwork.Location = new AlveTra.PseudoDrawing.Point(0, 0);
            this.panelNetwork.Name = "panelNetwork";
            this.panelNetwork.Size = new AlveTra.PseudoDrawing.Size(360, 312);
            this.Name = "SNetworkDiagram";
            this.Size = new AlveTra.PseudoDrawing.Size(376, 328);
        }
        #endregion

        private Panel panelScroll;
        private Panel panel;

        /// <summary>
        /// The Value of each scroll bar is kept equal to the matching axis of networkDiagram.Offset
        /// by the Scroll and ValueChanged handlers below.
        /// </summary>
        public VScrollBarAdv vScrollBarNetwork;
        public PanelNetwork panelNetwork;
        public HScrollBarAdv hScrollBarNetwork;

        /// <summary>
        /// Assigned in Fill once the diagram is built. Until then it is null, and ShowZoom, the
        /// double-click dependency lookup and IPrintable.Name all read it.
        /// </summary>
        MPPFile mppFile = null;

        /// <summary>
        /// A new instance is created on every Fill, and ApplyOptions goes through Fill too.
        /// Selection, zoom and offset therefore live on this object and are lost when it is
        /// replaced.
        /// </summary>
        NetworkDiagram networkDiagram;
        
        // Keyboard state
        public bool KeyControl = false;
        /// <summary>
        /// These two flags, with KeyControl above, are public and are not set anywhere in this
        /// class. The mouse handlers read them: Ctrl toggles membership in the selection, Shift
        /// adds children or successors, and either one keeps the existing selection during a
        /// marking-box selection.
        /// </summary>
        public bool KeyShift = false;

        /// <summary>
        /// Host-supplied callbacks. Each one is invoked with ?.Invoke, so any callback left unset
        /// turns its action into a no-op. ShowZoomNetworkDiagram returns the zoom the user picked.
        /// </summary>
        public Func<PanelNetwork, NetworkDiagram, MPPFile, int> ShowZoomNetworkDiagram = null;
        public Action<Task, object> ShowTaskInfoDialog;
        public Action<Task> ShowReccuringTaskInfoDialog;
        public Action<MPPFile, Task, Task> ShowTaskDependencyDialog;
        public Action ShowTaskContextMenu;
        public Action ShowContextMenuForScreen;

        #region ScreenCommon Methods

        /// <summary>
        /// Replaces the diagram's task list with the items the lower view exposes and rebuilds the
        /// layout. It assumes Fill has already created networkDiagram.
        /// </summary>
        public override void SetVisibleListItemsForLowerView(ArrayList visibleItems)
        {
            networkDiagram.allTasks = visibleItems;
            networkDiagram.Fill();
            panelNetwork.networkDiagram = networkDiagram;
            panelNetwork.Invalidate(true);
            this.Invalidate(true);
        }

        /// <summary>
        /// Gets an array of visualization items which are selected.
        /// </summary>
        public override ArrayList GetSelectedItems()
        {
            // Returns the diagram's own list rather than a copy, so a caller that changes it
            // changes the diagram's selection.
            return networkDiagram.SelectedMPPTasks;
        }

        public override void SetAllTasks()
        {
            AllTasks = View.GetAllTasks();
        }

        /// <summary>
        /// Redraws the screen
        /// </summary>
        public override void RefreshScreen(bool newItems, bool preserveFocus = false)
        {
            // newItems is passed straight through as the invalidate-children flag, so a plain
            // refresh repaints only this control's surface.
            this.Invalidate(newItems);
        }

        /// <summary>
        /// Draws the screen contents
        /// </summary>
        public override void Fill(MPPFile mFile, string ViewName)
        {
            // The order matters here. Filled must be true before NetworkSetHScrollMax and
            // NetworkSetVScrollMax run, because both fall back to a fixed 0..100 range while
            // Filled is false or networkDiagram is null.
            base.Fill(mFile, ViewName);
            Filled = true;
            SetAllTasks();
            // The zoom is reset to 100 on every Fill, so a refill through ApplyOptions also
            // discards any zoom the user chose.
            this.panelNetwork.Zoom = 100;
            this.panelNetwork.Parent = this;
            this.networkDiagram = new NetworkDiagram(mFile, this.panelNetwork);
            // Fill progress from the new diagram is forwarded to this screen's load-progress event
            // through networkDiagram_FillProgressChanged.
            this.networkDiagram.FillProgressChanged += new MPPFile.LoadProgressChangedDelegate(networkDiagram_FillProgressChanged);
            this.networkDiagram.Fill();
            this.panelNetwork.networkDiagram = networkDiagram;
            this.panelNetwork.Invalidate(true);
            // mppFile is assigned before the FocusedTask check below, which reads it.
            this.mppFile = mFile;
            NetworkSetHScrollMax();
            NetworkSetVScrollMax();
            // This clears both the offset and the scroll bars. As a result, PositionPixels in the
            // loop below returns absolute diagram coordinates.
            NetworkScrollToZero();
            SetOptions();
            // When the file has a focused task, its block is selected and scrolled into view.
            // Otherwise the first block is selected, provided any exist.
            if(mppFile.FocusedTask != null && !mppFile.FocusedTask.IsNull)
            {
                foreach(NetworkDiagram.NetworkTask nt in this.networkDiagram.Tasks)
                    if (nt.MppTask == mppFile.FocusedTask)
                    {
                        networkDiagram.SelectBlock(nt);
                        // The offset is negated because PositionPixels adds it, and a diagram
                        // scrolled by Offset appears shifted left and up on the panel.
                        AlveTra.PseudoDrawing.PointF Offset = new PointF(-networkDiagram.Offset.X, -networkDiagram.Offset.Y);
                        AlveTra.PseudoDrawing.PointF pos = nt.PositionPixels(Offset, networkDiagram.Zoom);
                        AlveTra.PseudoDrawing.SizeF size = nt.SizePixels(networkDiagram.Zoom);
                        // The bar steps by SmallChange (20) until the block's right edge plus a 10
                        // px margin fits in the panel. Example: a block at X 500 and 100 wide in a
                        // 360 px panel needs Value + 360 >= 610, so Value stops at 260 after 13
                        // steps.
                        while (hScrollBarNetwork.Value + panelNetwork.Width < pos.X + size.Width + 10f)
                            hScrollBarNetwork.Value += hScrollBarNetwork.SmallChange;
                        // Calling the Scroll handler directly copies the new Value into
                        // networkDiagram.Offset, in case ValueChanged did not already do so.
                        hScrollBarNetwork_Scroll(this, new AlveTra.PseudoInteractions.ScrollEventArgs(hScrollBarNetwork.Value));
                        while (vScrollBarNetwork.Value + panelNetwork.Height < pos.Y + size.Height + 10f)
                            vScrollBarNetwork.Value += vScrollBarNetwork.SmallChange;
                        vScrollBarNetwork_Scroll(this, new AlveTra.PseudoInteractions.ScrollEventArgs(vScrollBarNetwork.Value));
                    }
            }
            else if (this.networkDiagram.Tasks.Count > 0)
            {
                // With no focused task, the first block in Tasks is selected, so a non-empty
                // diagram always opens with a selection.
                networkDiagram.SelectBlock((NetworkDiagram.NetworkTask)this.networkDiagram.Tasks[0]);
            }
            Invalidate(true);
            this.panelNetwork.Invalidate(true);
        }

        /// <summary>
        /// Resizes the drawing window and repositions the scrollbar after the screensize has changed.
        /// 
        /// </summary>
        private void NetworkSetHScrollMax()
        {
            try
            {
                hScrollBarNetwork.Minimum = 0;
                if (Filled && networkDiagram != null)
                {
                    // Each arrow step is 20 px and each page step 60 px. These are also the steps
                    // Fill uses when it scrolls the focused block into view.
                    hScrollBarNetwork.SmallChange = 20;
                    hScrollBarNetwork.LargeChange = 60;
                    // SizePixelsReset comes first so that SizePixels reflects the current zoom.
                    // Example: a diagram 1000 px wide in a 360 px panel gives Maximum 740. Any
                    // diagram narrower than the panel plus 10 px still gets Maximum 110.
                    networkDiagram.SizePixelsReset();
                    // Dont forget - scroll maximum =  Max - LargeChange (unknown in this case)
                    // I.e. for this effect we have to increase added number by LargeChange
                    hScrollBarNetwork.Maximum = (int)Math.Max(10, networkDiagram.SizePixels.Width - panelNetwork.Width) + 100;
                }
                else
                {
                    // Before the first Fill, the bar gets a harmless fixed range and is moved back
                    // to the start.
                    hScrollBarNetwork.Maximum = 100;
                    hScrollBarNetwork.Value = 0;
                }
            } 
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// Resizes the drawing window and repositions the scrollbar after the screensize has changed.
        /// 
        /// </summary>
        private void NetworkSetVScrollMax()
        {
            try
            {
                vScrollBarNetwork.Minimum = 0;
                if (Filled && networkDiagram != null)
                {
                    vScrollBarNetwork.SmallChange = 20;
                    vScrollBarNetwork.LargeChange = 60;
                    networkDiagram.SizePixelsReset();
                    // Same formula as the horizontal bar. Example: a diagram 900 px high in a 312
                    // px panel gives Maximum 588 + 100 = 688.
                    vScrollBarNetwork.Maximum = (int)Math.Max(10, networkDiagram.SizePixels.Height - panelNetwork.Height) + 100;
                }
                else
                {
                    vScrollBarNetwork.Maximum = 100;
                    vScrollBarNetwork.Value = 0;
                }
            } 
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// Resets the position to the upper left corner of the diagram
        /// </summary>
        public void NetworkScrollToZero()
        {   // If network has been filled at least once
            // vScrollBarNetwork is tested because this method can run before InitializeComponent
            // has created the bars. networkDiagram is tested because it exists only after Fill.
            if(networkDiagram != null && vScrollBarNetwork != null)
            {
                // The offset and both bar values are set to zero together, so the ValueChanged
                // handlers find no difference and do not repaint.
                networkDiagram.Offset.X = networkDiagram.Offset.Y = 0; 
                vScrollBarNetwork.Value = 0; 
                hScrollBarNetwork.Value = 0;
            }
        }
        /// <summary>
        /// Called when the vertical scrollbar has been resized.
        /// </summary>
        public void vScrollBarNetwork_Resize(object sender, EventArgs e)
        {
            NetworkSetVScrollMax();
            panelNetwork.Invalidate(true);
        }
        /// <summary>
        /// Called when the horizontal scrollbar has been resized.
        /// </summary>
        public void hScrollBarNetwork_Resize(object sender, EventArgs e)
        {
            NetworkSetHScrollMax();
            panelNetwork.Invalidate(true);
        }
        /// <summary>
        /// Called when the vertical scrollbar has been manipulated.
        /// </summary>
        public void vScrollBarNetwork_Scroll(object sender, ScrollEventArgs e)
        {
            if(networkDiagram != null)
            {
                panelNetwork.HideEditControl();
                // The diagram changes, and the panel repaints, only when the new value actually
                // differs from the stored offset. This prevents a repaint when Scroll and
                // ValueChanged both report the same position.
                if (e.NewValue - networkDiagram.Offset.Y != 0)
                {
                    networkDiagram.Offset.Y = e.NewValue;
                    panelNetwork.Invalidate(true);
                }
            }
        }

        /// <summary>
        /// Called when the vertical scrollbar has been manipulated.
        /// </summary>
        public void vScrollBarNetwork_ValueChanged(object sender, EventArgs e)
        {
            if (networkDiagram != null)
            {
                panelNetwork.HideEditControl();
                // Same synchronisation as vScrollBarNetwork_Scroll, but the value is read from the
                // bar itself because EventArgs carries no new value.
                if (vScrollBarNetwork.Value - networkDiagram.Offset.Y != 0)
                {
                    networkDiagram.Offset.Y = (int)vScrollBarNetwork.Value;
                    panelNetwork.Invalidate(true);
                }
            }
        }

        /// <summary>
        /// Called when the horizontal scrollbar has been manipulated.
        /// </summary>
        public void hScrollBarNetwork_Scroll(object sender, ScrollEventArgs e)
        {
            if (networkDiagram != null)
            {
                panelNetwork.HideEditControl();
                // Horizontal counterpart of vScrollBarNetwork_Scroll. Offset.X follows the
                // reported value and the panel repaints only when it moved.
                if (e.NewValue - networkDiagram.Offset.X != 0)
                {
                    networkDiagram.Offset.X = e.NewValue;
                    panelNetwork.Invalidate(true);
                }
            }
        }

        /// <summary>
        /// Called when the horizontal scrollbar has been manipulated.
        /// </summary>
        public void hScrollBarNetwork_ValueChanged(object sender, EventArgs e)
        {
            if (networkDiagram != null)
            {
                panelNetwork.HideEditControl();
                // Keeps Offset.X equal to the horizontal bar's Value whenever that Value is
                // changed in code, for example in Fill or GoToID.
                if (hScrollBarNetwork.Value - networkDiagram.Offset.X != 0)
                {
                    networkDiagram.Offset.X = (int)hScrollBarNetwork.Value;
                    panelNetwork.Invalidate(true);
                }
            }
        }

        /// <summary>
        /// Handles the vertical mouse wheel if its within the drawing area.
        /// </summary>
        void NetworkMouseWheel(object sender, MouseEventArgs e)
        {
            panelNetwork.HideEditControl();
            networkDiagram.Offset.Y += e.Delta;
            panelNetwork.Invalidate(true);
        }

        public override void InsertNewItem()
        {
            // Assumes Fill has run. The diagram adds the task itself, and only the panel is
            // repainted.
            networkDiagram.AddNewTask();
            panelNetwork.Invalidate(true);
        }

        public override void ZoomIn()
        {
            // The first reset removes the offset that applied at the old scale. The maxima are
            // then recomputed for the new diagram size. The second reset puts the view and both
            // bars back at the origin, inside the new ranges.
            NetworkScrollToZero();
            panelNetwork.ZoomIn();
            NetworkSetHScrollMax();
            NetworkSetVScrollMax();
            NetworkScrollToZero();
            panelNetwork.Invalidate(true);
        }

        public override void ZoomOut()
        {
            // Same sequence as ZoomIn, with the diagram shrinking instead of growing.
            NetworkScrollToZero();
            panelNetwork.ZoomOut();
            NetworkSetHScrollMax();
            NetworkSetVScrollMax();
            NetworkScrollToZero();
            panelNetwork.Invalidate(true);
        }

        protected override bool ZoomInState()
        {
            // Delegates to the panel, which knows the zoom limits.
            return this.panelNetwork.ZoomInState();
        }

        protected override bool ZoomOutState()
        {
            return this.panelNetwork.ZoomOutState();
        }

        /// <summary>
        /// Hadles changing the Zoom.
        /// </summary>
        public override void ShowZoom()
        {
            // The result is null only when no callback is set. In that case nothing changes;
            // otherwise the zoom returned by the dialog is applied and the view is reset to the
            // top-left.
            int? newZoom = ShowZoomNetworkDiagram?.Invoke(panelNetwork, networkDiagram, mppFile);
            if (newZoom != null)
            {
                panelNetwork.ChangeZoom((int)newZoom);
                NetworkSetHScrollMax();
                NetworkSetVScrollMax();
                panelNetwork.Invalidate(true);
                NetworkScrollToZero();
            }
        }

        /// <summary>
        /// Set-up all the screen options based on app state
        /// </summary>
        protected override void SetOptions()
        {
            // Called both from the constructor and at the end of Fill, so the flags reflect
            // ReadOnly as it stands after each refill.
            CanGoTo = true;
            HasZoom = true;
            CanFilter = true;
            CanAutoFilter = false;
            HasSort = false;
            CanPrint = true;
            RaisesLoadProgressChanged = true;
            CanExpand = true;
            CanCollapse = true;
            CanViewTaskInformation = true;
            CanViewTaskNotes = true;
            // CanInsertNewTask is only ever set to true here and is never cleared, so once set it
            // stays set for this instance.
            if (!ReadOnly)
            {
                CanInsertNewTask = true;
            }
        }

        public override void ApplyOptions()
        {
            // Refills from the application's current file and active view, but only if this screen
            // has been filled before. An unfilled screen is left untouched.
            if (Filled)
            {
                Fill(Global.app.mFile, Global.app.activeView.View.Name);
            }
        }

        #endregion

        #region Notes / Information / Context menu

        /// <summary>
        /// Show the task information dialog for the currently selected task.
        /// </summary>
        public override void TaskInformation()
        {
            // Both a focused block and a non-null underlying task are required. FocusedTask is the
            // diagram's current block, which the mouse handlers change through SelectBlock.
            if(networkDiagram.FocusedTask != null && !networkDiagram.FocusedTask.MppTask.IsNull)
            {
                Task t = networkDiagram.FocusedTask.MppTask;
                // Recurring is a nullable flag. Only a task marked recurring that also has a
                // RecurringTask goes to the recurring dialog, and the method then returns so that
                // the normal dialog is not also shown.
                if (t.Recurring != null && (bool)t.Recurring && t.RecurringTask != null)
                {
                    ShowReccuringTaskInfoDialog?.Invoke(t);
                    return;
                }
                ShowTaskInfoDialog?.Invoke(t, null);
            }
        }

        public override void TaskNotes()
        {
            if (networkDiagram.FocusedTask != null && !networkDiagram.FocusedTask.MppTask.IsNull)
            {
                // Reuses the task information dialog and passes "Notes" as the second argument,
                // where TaskInformation passes null.
                ShowTaskInfoDialog?.Invoke(networkDiagram.FocusedTask.MppTask, "Notes");
            }
        }

        public override void ActionsAfterActivated()
        {
            base.ActionsAfterActivated();
            // Focus is moved to the panel so keyboard input goes to the diagram rather than to the
            // screen container.
            panelNetwork.Focus();
        }

        protected void OnParentChanged(EventArgs e)
        {
            if (Parent != null && Filled)
            {
                if (mppFile != null)
                    ApplyOptions();
            }
        }

        #endregion

        #region Outlining

        /// <summary>
        /// Expand selected tasks
        /// </summary>
        public override void ExpandSelected()
        {
            // Only the Collapsed flags of the selected tasks change; nothing else is touched. A
            // subproject that is not loaded is skipped, since it has no children to show.
            foreach (NetworkDiagram.NetworkTask NT in networkDiagram.SelectedTasks)
            {
                if (NT.MppTask.IsSubproject && !NT.MppTask.IsSubprojectLoaded)
                    continue;

                // Only Expand
                NT.MppTask.Collapsed = false;
            }
            // Positions must be recalculated before the scroll maxima are recomputed, because the
            // maxima read the diagram's pixel size.
            networkDiagram.RecalculatePosition();
            NetworkSetHScrollMax();
            NetworkSetVScrollMax();

            this.Invalidate(true);
        }

        /// <summary>
        /// Collapse selected tasks
        /// </summary>
        public override void CollapseSelected()
        {
            // Returns early when nothing is selected. The focus handling below reads FocusedTask
            // without a null check.
            if (networkDiagram.SelectedTasks == null || networkDiagram.SelectedTasks.Count == 0) return;
            foreach (NetworkDiagram.NetworkTask NT in networkDiagram.SelectedTasks)
                NT.MppTask.Collapsed = true;

            networkDiagram.RecalculatePosition();
            NetworkSetHScrollMax();
            NetworkSetVScrollMax();

            // If collapsing hid the focused block (for example, it was a child of a collapsed
            // task), selection moves to the nearest selected block that is still visible.
            if (networkDiagram.FocusedTask.Visible)
                networkDiagram.SelectBlock(networkDiagram.FocusedTask);
            else
            {
                NetworkDiagram.NetworkTask Nt = null;
                // The starting limit is the task count, so only selected blocks whose Manhattan
                // distance to the focused block is below that count can win. Example: with 10
                // tasks and visible selected blocks at distances 3 and 5, the one at 3 is chosen.
                // If none qualifies, the selection is not changed.
                int Dist = networkDiagram.Tasks.Count;
                foreach (NetworkDiagram.NetworkTask NT in networkDiagram.SelectedTasks)
                    if (NT.Visible)
                        if (Dist > NetworkDiagram.ManhattanDistance(NT, networkDiagram.FocusedTask))
                        {
                            Nt = NT;
                            Dist = NetworkDiagram.ManhattanDistance(NT, networkDiagram.FocusedTask);
                        }
                if (Nt != null)
                    networkDiagram.SelectBlock(Nt);
            }
            this.Invalidate(true);
        }
        public override void ShowLevel(int level)
        {
            // Every task below the requested outline level is expanded and every other task
            // collapsed. Example: with level 2, tasks at outline level 1 expand and tasks at level
            // 2 or deeper collapse.
            foreach (NetworkDiagram.NetworkTask NT in networkDiagram.Tasks)
                if (NT.MppTask.OutlineLevel < level)
                    NT.MppTask.Collapsed = false;
                else
                    NT.MppTask.Collapsed = true;

            networkDiagram.RecalculatePosition();
            NetworkSetHScrollMax();
            NetworkSetVScrollMax();

            this.Invalidate(true);
        }

        /// <summary>
        /// Expand all tasks
        /// </summary>
        public override void ExpandAll()
        {
            // Unlike ExpandSelected, this clears Collapsed on every task, including subprojects
            // that are not loaded.
            foreach (NetworkDiagram.NetworkTask NT in networkDiagram.Tasks)
                NT.MppTask.Collapsed = false;

            networkDiagram.RecalculatePosition();
            NetworkSetHScrollMax();
            NetworkSetVScrollMax();

            this.Invalidate(true);
        }
        #endregion

        #region Link & unlink tasks

        /// <summary>
        /// Links a successor
        /// </summary>
        public override bool LinkTasks()
        {
            return true;
        }

        /// <summary>
        /// Removes a predecessor
        /// </summary>
        public override bool UnlinkTasks()
        {
            if (ReadOnly)
                return false;

            return true;
        }
        #endregion


        #region Printing

        /// <summary>
        /// Determines if the screen has data to print.
        /// </summary>
        public override bool HasPrintData()
        {
            // Checks the active view's task list rather than networkDiagram.Tasks, which
            // HasDataToPrint uses for the IPrintable path.
            return Global.app.activeView.View.AllTasks.Count > 0;
        }


        /// <summary>
        /// Prepares the print data for the network diagram.
        /// </summary>
        public override void PrintStart(object sender, PrintEventArgs e)
        {
            // The current zoom and offset are saved before printing changes them. PrintEnd
            // restores them with RestoreSettings.
            networkDiagram.SaveSettings();

            base.PrintStart(sender, e);

            PrintData.LegendHeight = 130;
            PrintData.HeaderHeight = 30;
            PrintData.FooterHeight = 30;
            // The stage drives Print: 2 prints diagram pages, 1000 prints the legend page, and
            // 1002 prints the extra page used in preview.
            PrintData.Stage = 2;
        }


        /// <summary>
        ///  Handles the printing events, sends all the pages to the printer.
        /// </summary>
        public override void Print(object sender, PrintPageEventArgs e)
        {
            // The loop repeats a page when printing a range and the page counter is still below
            // FromPage. Pages before the range are laid out but are not the ones finally kept.
            do
            {
                e.Graphics.Clear(Color.White);
                // Check page layout, limit whole diagram into this area
                RectangleF PageLimits;

                // The zoom is chosen only while no page has been counted yet, so it stays the same
                // for every page of one run.
                if (PrintData.TotalPages == 0)
                {
                    switch (PageSettings.Scaling)
                    {
                        // Default scaling prints at 100 %, and Adjust prints at the user's
                        // percentage. Both save settings first so PrintEnd can restore the screen
                        // zoom.
                        case ScalingType.Default:
                            {
                                networkDiagram.SaveSettings();
                                networkDiagram.Zoom = 100;
                            }
                            break;
                        case ScalingType.Adjust:
                            {
                                networkDiagram.SaveSettings();
                                networkDiagram.Zoom = PageSettings.AdjustTo;
                            }
                            break;
                        case ScalingType.Fit:
                            {
                                // Calculate legend area
                                RectangleF MyMargins = new RectangleF(
                                    e.MarginBounds.Left, e.MarginBounds.Top,
                                    e.MarginBounds.Width, e.MarginBounds.Height - PrintData.LegendHeight - PrintData.HeaderHeight - PrintData.FooterHeight);

                                // Set the zoom from approximative calculations.
                                // Adjust a little bit to speed up the search
                                networkDiagram.SaveSettings();
                                // This is the space available across the requested number of
                                // pages. Example: FitTo.Width 2 and a usable width of 700 px give
                                // 1400 px for the whole diagram.
                                float apW = PageSettings.FitTo.Width * MyMargins.Width;
                                float apH = PageSettings.FitTo.Height * MyMargins.Height;

                                // Starting at 101 makes the first pass test 100. The zoom then
                                // drops one percent at a time until the diagram fits both limits
                                // or the zoom reaches 10.
                                networkDiagram.Zoom = 101;
                                do
                                {
                                    networkDiagram.Zoom--;
                                    networkDiagram.SizePixelsReset();
                                } while (networkDiagram.Zoom > 10 &&
                                    (networkDiagram.SizePixels.Width > apW ||
                                    networkDiagram.SizePixels.Height > apH));

                                // Sanity check
                                networkDiagram.Zoom = (int)Math.Max(Math.Min(networkDiagram.Zoom, 100), 10);
                                networkDiagram.SizePixelsReset();
                                // The zoom that was found is written back to AdjustTo, so the page
                                // settings record the scale actually used.
                                PageSettings.AdjustTo = networkDiagram.Zoom;
                            }
                            break;
                    }
                    // The pixel size at the print zoom drives the more-pages test after each
                    // diagram page.
                    PrintData.SizeInPixels = networkDiagram.SizePixels;
                }

                // Updates PageLimits
                PrintData.StartNewPage(e, out PageLimits);

                // The previous clip is saved so it can be restored at the end of the page. Drawing
                // is clipped to the page limits in between.
                Rectangle oldClip = e.Graphics.Clip;

                e.Graphics.SetClip(PageLimits);

                // Contents to that area
                switch (PrintData.Stage)
                {
                    case 2:
                        // The offset moves the diagram so that the current page's cell lands
                        // inside the page limits. Example: a limit at Left 50 and 700 wide on page
                        // column 2 gives Offset.X = -50 + 700 = 650, so diagram x 700 is drawn at
                        // page x 50.
                        networkDiagram.Offset = new PointF(
                            -PageLimits.Left + (PrintData.PageColumn - 1) * PageLimits.Width,
                            -PageLimits.Top + (PrintData.PageRow - 1) * PageLimits.Height);
                        networkDiagram.Draw(e.Graphics, networkDiagram.Zoom);
                        break;
                    // The legend page uses the same bottom-of-margin area that PrintLegendPage
                    // computes.
                    case 1000:
                        PrintLegendPage(null, e);
                        break;
                    case 1002:
                        // The extra page keeps requesting further pages while the total page count
                        // is not a multiple of the column count.
                        e.HasMorePages = PrintData.TotalPages % PrintData.PageColumns != 0;
                        break;
                }

                // The frame line scales with the print zoom. Example: zoom 50 gives a 0.5 px line.
                float linewidth = networkDiagram.Zoom / 100f;
                // Draw page bounds
                e.Graphics.DrawRectangle(new Pen(Color.Black, linewidth), PageLimits.Left, PageLimits.Top, PageLimits.Width - 1, PageLimits.Height - 1);

                // Maintain the printing stage.
                if (PrintData.Stage == 2)
                {
                    // More pages remain while the printed rows or columns have not covered the
                    // diagram. Example: with pages 500 px high and a diagram 1200 px high, row 2
                    // covers 1000 px, so another row follows.
                    e.HasMorePages = PrintData.PageRow * PageLimits.Height < PrintData.SizeInPixels.Height
                                     || PrintData.PageColumn * PageLimits.Width < PrintData.SizeInPixels.Width;
                    if (!e.HasMorePages && PageSettings.PrintLegend == LegendType.OnNewPage)
                    {
                        // When the diagram is finished and the legend belongs on its own page, one
                        // more page is requested in legend stage.
                        PrintData.Stage = 1000;
                        e.HasMorePages = true;
                    }
                }
                else
                {
                    // We are printting the legend
                    if (PrintData.Legend && PageSettings.PrintLegend == LegendType.OnNewPage)
                        e.HasMorePages = false;
                }

                // Check to see if we need to do an extra page
                if (PrintData.PrintPreview && !e.HasMorePages &&
                    PrintData.Stage != 1002 &&
                    (PrintData.TotalPages % PrintData.PageColumns != 0) &&
                    PrintData.PageRows > 8)
                {
                    // In preview, with more than 8 page rows and a page count that does not fill
                    // the last row of columns, an extra stage-1002 page is requested.
                    PrintData.Stage = 1002;
                    e.HasMorePages = true;
                }

                // Restrict to the printed document the real pages printed.
                if (!PrintData.PrintPreview && e.PageSettings.PrinterSettings.PrintRange == PrintRange.SomePages && PrintData.TotalPages >= e.PageSettings.PrinterSettings.ToPage)
                    e.HasMorePages = false;

                // The saved clip is restored with Replace, so the next page starts with an
                // unclipped surface.
                e.Graphics.SetClip(oldClip, CombineMode.Replace);

            } while (e.PageSettings.PrinterSettings.PrintRange == PrintRange.SomePages && PrintData.TotalPages < e.PageSettings.PrinterSettings.FromPage);

            // After the last page, one copy is used up. If copies remain, printing restarts from
            // PrintStart on the same job.
            if (!e.HasMorePages)
                if (--AditionalPrintData.Copies > 0)
                {
                    e.HasMorePages = true;
                    PrintStart(sender, new PrintEventArgs());
                }
        }

        /// <summary>
        /// Draws the legend in the whole page area.
        /// </summary>
        public override void PrintLegend(PrintPageEventArgs e, RectangleF Where)
        {
            // The legend fills the whole given rectangle, using the screen's view and the current
            // HPP mode.
            PrintUtility.DrawNetworkLegend(e.Graphics, Where,
              View, Global.HPPMode);
        }

        public override void PrintLegendPage(object sender, PrintPageEventArgs e)
        {
            // Print legend
            Rectangle LegendArea = new Rectangle(e.MarginBounds.Left, e.MarginBounds.Bottom - PrintData.FooterHeight - PrintData.LegendHeight,
                e.MarginBounds.Width, PrintData.LegendHeight);

            PrintUtility.DrawNetworkLegend(e.Graphics, (RectangleF)LegendArea,
              View, Global.HPPMode);
        }

        public override void PrintEnd(object sender, PrintEventArgs e)
        {
            base.PrintEnd(sender, e);
            // Undoes the zoom and offset changes made while printing, so the screen returns to
            // what the user last saw.
            networkDiagram.RestoreSettings();
        }



        #endregion

        #region Mouse methods

        /// <summary>
        /// Handles panel doubleclick events.
        /// </summary>
        public void panelNetwork_DoubleClick(object sender, EventArgs e, AlveTra.PseudoDrawing.Point mousePosition)
        {
            // A double-click does two things: it opens task information when it lands on a block,
            // and it opens the dependency dialog when it lands near a relation line.
            if (Filled && networkDiagram != null)
            {
                networkDiagram.MouseSelection = false;
                // convert mouselocation to absolute pixel location
                AlveTra.PseudoDrawing.Point mouseLocation = mousePosition;

                AlveTra.PseudoDrawing.PointF pos;
                AlveTra.PseudoDrawing.SizeF size;
                // The negated scroll offset converts diagram positions into panel positions, so
                // they can be compared with the click point.
                AlveTra.PseudoDrawing.PointF Offset = new PointF(0, 0);
                Offset.X = -networkDiagram.Offset.X;
                Offset.Y = -networkDiagram.Offset.Y;

                // Handle task configuration dialog
                foreach (NetworkDiagram.NetworkTask NT in networkDiagram.Tasks)
                {
                    if (!NT.Visible)
                        continue;
                    pos = NT.PositionPixels(Offset, networkDiagram.Zoom);
                    size = NT.SizePixels(networkDiagram.Zoom);

                    // TaskInformation acts on the diagram's FocusedTask, not on NT. It can run
                    // once for each block that contains the point.
                    if (mouseLocation.X >= pos.X && mouseLocation.X <= pos.X + size.Width && mouseLocation.Y >= pos.Y && mouseLocation.Y <= pos.Y + size.Height)
                        TaskInformation();
                }

                // Handle task dependency dialog
                int x = ((MouseEventArgs)e).X;
                int y = ((MouseEventArgs)e).Y;
                // dM is the acceptance limit for GanttControl.DistancePow. Only path points whose
                // value is below 100 can pick a relation, and the smallest value wins.
                float dM = 100;
                int index = -1;
                ArrayList aux = new ArrayList();
                AlveTra.RectangleF am = new RectangleF();
                // First pass: collect the indexes of relations whose path bounding box contains
                // the click. This is cheap and narrows the candidates.
                for (int i = 0; i < NetworkDiagram.allRelations.Count; i++)
                {
                    am = ((GraphicsPath)((MPPRelation)NetworkDiagram.allRelations[i]).RelRegion).GetBounds();
                    if (am.Contains(x, y))
                        aux.Add(i);
                }
                if (aux.Count != 0)
                {
                    Task lhsT, rhsT;
                    for (int i = 0; i < aux.Count; i++)
                    {
                        // Second pass: among the candidates, choose the relation with the path
                        // point closest to the click.
                        PointF[] points = ((GraphicsPath)((MPPRelation)NetworkDiagram.allRelations[(int)aux[i]]).RelRegion).PathPoints;
                        for (int j = 0; j < points.Length; j++)
                        {
                            float dist = GanttControl.DistancePow(points[j].X, points[j].Y, x, y);
                            if (dist < dM)
                            {
                                dM = dist;
                                index = (int)aux[i];
                            }
                        }
                    }
                    // If there are candidates but no path point comes within the limit, nothing
                    // opens.
                    if (index == -1)
                        return;

                    rhsT = ((MPPRelation)NetworkDiagram.allRelations[index]).RelTask;
                    lhsT = null;
                    // Finds a task that lists the relation's task as a successor. The break below
                    // leaves only the inner loop, so when several tasks match, the last one in
                    // AllTasks is used.
                    for (int i = 0; i < mppFile.AllTasks.Count; i++)
                    {
                        if (((Task)mppFile.AllTasks[i]).Successors == null)
                            continue;
                        for (int j = 0; j < ((Task)mppFile.AllTasks[i]).Successors.Count; j++)
                        {
                            if (((Task)mppFile.AllTasks[i]).Successors[j].RelTask.UniqueID == rhsT.UniqueID)
                            {
                                lhsT = (Task)mppFile.AllTasks[i];
                                break;
                            }
                        }
                    }
                    if (lhsT != null)
                    {
                        // The dialog receives the predecessor and successor. The diagram is
                        // refilled afterwards only when editing is allowed.
                        ShowTaskDependencyDialog?.Invoke(mppFile, lhsT, rhsT);
                        if (!ReadOnly)
                            networkDiagram.Fill();
                    }
                    if (!ReadOnly)
                        NetworkDiagram.allRelations.Clear();
                }
            }
        }

        /// <summary>
        /// Handles click events on the network panel.
        /// </summary>
        public void panelNetwork_Click(object sender, EventArgs e)
        {
            // The screen takes focus first and then hands it to the panel, so the panel ends up
            // focused.
            Focus();
            panelNetwork.Focus();
        }

        /// <summary>
        /// Handles mouse down events on the network panel
        /// </summary>
        public void panelNetwork_MouseDown(object sender, MouseEventArgs e, AlveTra.PseudoDrawing.Point mousePosition)
        {
            Focus();
            panelNetwork.Focus();
            // The mouse position arrives in panel coordinates, so each block's position is shifted
            // by the negated scroll offset before comparison.
            if (Filled && networkDiagram != null)
            {
                AlveTra.PseudoDrawing.Point mouseLocation = mousePosition;

                AlveTra.PseudoDrawing.PointF pos;
                AlveTra.PseudoDrawing.SizeF size;

                // pixels in diagram is converted to pixels in panel
                AlveTra.PseudoDrawing.PointF Offset = new PointF(0, 0);
                Offset.X = -networkDiagram.Offset.X;
                Offset.Y = -networkDiagram.Offset.Y;

                foreach (NetworkDiagram.NetworkTask NT in networkDiagram.Tasks)
                {
                    if (!NT.Visible)
                        continue;
                    pos = NT.PositionPixels(Offset, networkDiagram.Zoom);
                    size = NT.SizePixels(networkDiagram.Zoom);

                    // Normal task selection
                    if (mouseLocation.X >= pos.X && mouseLocation.X <= pos.X + size.Width && mouseLocation.Y >= pos.Y && mouseLocation.Y <= pos.Y + size.Height)
                    {
                        // show context menu
                        if (e.Button == MouseButtons.Right)
                        {
                            // A right-click on a block selects it before showing the task menu, so
                            // the menu acts on that block.
                            networkDiagram.SelectBlock(NT);
                            this.Invalidate(true);

                            ShowTaskContextMenu?.Invoke();

                            return;
                        }
                        // Ctrl+Click extends or shrinks the selection
                        if (KeyControl)
                        {
                            // Ctrl-click toggles: a selected block is removed only if it is not
                            // the last one, and an unselected block is added. Newly added blocks
                            // also focus the field that was clicked.
                            if (NT.Selected)
                            {
                                if (networkDiagram.SelectedTasks.Count > 1)
                                    networkDiagram.ShrinkSelection(NT);
                            }
                            else
                            {
                                networkDiagram.ExtendSelection(NT);
                                // Also select text field if its clicked.
                                networkDiagram.SelectedField = NT.getSelectedField(mouseLocation);

                                // Sets the focus when handling click events in the network diagram.
                                if (networkDiagram.SelectedField != null)
                                {
                                    networkDiagram.SelectedField.ctrl.Focus();
                                }
                            }
                        }
                        // Shift+Click selects all children
                        else if (KeyShift)
                        {
                            // Shift-click on a summary task adds its children; on any other task
                            // it adds its successors. The clicked block is then added as well.
                            if (NT.MppTask.Summary.Bool)
                                networkDiagram.SelectAllChildren(NT);
                            else
                                networkDiagram.SelectAllSuccessors(NT);
                            networkDiagram.ExtendSelection(NT);
                            // Also select text field if its clicked.
                            networkDiagram.SelectedField = NT.getSelectedField(mouseLocation);

                            // Sets the focus when handling click events in the network diagram.
                            if (networkDiagram.SelectedField != null)
                            {
                                networkDiagram.SelectedField.ctrl.Focus();
                            }
                        }
                        else
                        {
                            // A plain click selects only this block and records it as the drag
                            // anchor. Dragging is enabled only when editing is allowed, and
                            // MouseUp uses the anchor and MouseDownLocation.
                            networkDiagram.SelectBlock(NT);
                            if (!ReadOnly)
                                networkDiagram.MouseDrag = true;
                            networkDiagram.MouseDownLocation = mouseLocation;
                            networkDiagram.DragAnchor = NT;
                            Cursor = CustomCursors.CursorCross;

                            // Also select text field if its clicked.
                            networkDiagram.SelectedField = NT.getSelectedField(mouseLocation);
                            
                            // Sets the focus when handling click events in the network diagram.
                            if (networkDiagram.SelectedField != null)
                            {
                                networkDiagram.SelectedField.ctrl.Focus();
                            }
                        }
                        Invalidate(true);
                        return;
                    }
                    else if (e.Button == MouseButtons.Left && NT.HasPlusMinus) // Handle click on expand / collapse button
                    {
                        // The expand/collapse button sits 12 px above the block and a tenth of the
                        // block's width in from its left edge, and is as large as the first
                        // plus/minus image.
                        float eX = pos.X + size.Width / 10;
                        float eY = pos.Y - 12;
                        float eW = eX + PlusMinus.PlusMinusImages.Images[0].Width;
                        float eH = eY + PlusMinus.PlusMinusImages.Images[0].Height;
                        if (mouseLocation.X >= eX && mouseLocation.X <= eW
                            && mouseLocation.Y >= eY && mouseLocation.Y <= eH)
                        {
                            networkDiagram.SelectBlock(NT);

                            //Bugfix for task not listed in the screen
                            int id = NT.MppTask.ID;

                            // The task ID is captured beforehand because Fill rebuilds the blocks.
                            // Selection is then found again by ID instead of through NT.
                            if (NT.Collapsed)
                            {
                                if (!NT.MppTask.IsSubproject || NT.MppTask.IsSubprojectLoaded)
                                {
                                    NT.MppTask.Collapsed = false;
                                    // A full refill runs only when the diagram holds a different
                                    // number of children than the file reports for this task. In
                                    // that case, just this task's children in the list are
                                    // replaced.
                                    if (NT.Children.Count != mppFile.NumberOfChildrenForTaskByOutlineLevel(NT.MppTask))
                                    {
                                        //Only update the not-expanded tasks because full expansion
                                        //can be very slow
                                        mppFile.RemoveChildTasksFromTheList(NT.MppTask, networkDiagram.allTasks);
                                        mppFile.AddChildTasksToTheList(NT.MppTask, networkDiagram.allTasks, View);

                                        networkDiagram.Fill();

                                        //Set selected task after fill
                                        foreach (NetworkDiagram.NetworkTask nt in networkDiagram.Tasks)
                                        {
                                            if (nt.MppTask.ID == id)
                                            {
                                                networkDiagram.SelectBlock(nt);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Collapsing needs no refill; RecalculatePosition below hides the
                                // children.
                                NT.MppTask.Collapsed = true;
                            }
                            networkDiagram.RecalculatePosition();
                            NetworkSetHScrollMax();
                            NetworkSetVScrollMax();
                            this.Invalidate(true);
                            return;
                        }
                    }
                }

                // else clear Selection and start to drag a marking box
                if (e.Button == MouseButtons.Right)
                {
                    // A right-click on empty space opens the screen-level menu instead of the task
                    // menu.
                    ShowContextMenuForScreen?.Invoke();
                }
                else
                {
                    // A left-click on empty space starts a marking box anchored at this point.
                    // MouseUp finishes it.
                    networkDiagram.MouseDownLocation = mouseLocation;
                    networkDiagram.MouseSelection = true;
                    Cursor = CustomCursors.CursorCross;
                }

                Invalidate(true);
            }
        }
        /// <summary>
        /// Handles mouse up events from the network panel.
        /// </summary>
        public void panelNetwork_MouseUp(object sender, MouseEventArgs e, AlveTra.PseudoDrawing.Point mousePosition)
        {
            // The cursor is reset on every release. Nothing else happens unless MouseDown started
            // a marking box or a drag.
            Cursor = AlveTra.PseudoInteractions.Cursors.Default;
            if (!(networkDiagram.MouseSelection || networkDiagram.MouseDrag))
                return;

            AlveTra.PseudoDrawing.Point mouseLocation = mousePosition;

            AlveTra.PseudoDrawing.PointF pos;
            AlveTra.PseudoDrawing.SizeF size;
            AlveTra.PseudoDrawing.PointF Offset = new PointF(0, 0);
            Offset.X = -networkDiagram.Offset.X;
            Offset.Y = -networkDiagram.Offset.Y;

            AlveTra.PseudoDrawing.Point p1 = networkDiagram.MouseDownLocation;
            AlveTra.PseudoDrawing.Point p2 = mouseLocation;

            if (networkDiagram.MouseSelection)
            {
                // The corners are swapped so p1 is the top-left. Example: pressing at (200,50) and
                // releasing at (100,150) gives the box (100,50)-(200,150).
                if (p1.X > p2.X)
                {
                    int tmp = p1.X;
                    p1.X = p2.X;
                    p2.X = tmp;
                }
                if (p1.Y > p2.Y)
                {
                    int tmp = p1.Y;
                    p1.Y = p2.Y;
                    p2.Y = tmp;
                }
                // clear selection
                bool clearSelection = true;

                // Select all tasks within the marking rectangle.
                bool foundAtTask = false;
                foreach (NetworkDiagram.NetworkTask NT in networkDiagram.Tasks)
                {
                    if (!NT.Visible)
                        continue;
                    pos = NT.PositionPixels(Offset, networkDiagram.Zoom);
                    size = NT.SizePixels(networkDiagram.Zoom);
                    AlveTra.RectangleF NTR = new AlveTra.RectangleF(pos, size);
                    AlveTra.RectangleF markingrect = new AlveTra.RectangleF(p1.X, p1.Y, p2.X - p1.X, p2.Y - p1.Y);
                    AlveTra.RectangleF intersection = AlveTra.RectangleF.Intersect(NTR, markingrect);
                    if (!intersection.IsEmpty)
                    {
                        // The existing selection is cleared once, at the first block touched by
                        // the box, and only when neither Ctrl nor Shift is held. An empty box
                        // therefore leaves the selection as it was.
                        if (clearSelection)
                        {
                            if (!KeyControl && !KeyShift)
                                networkDiagram.ClearSelection();
                            clearSelection = false;
                        }
                        networkDiagram.ExtendSelection(NT);
                        foundAtTask = true;
                    }
                }
                // else create new task
                if (!foundAtTask && !ReadOnly)
                {
                    Rectangle r = new Rectangle(p1.X, p1.Y, p2.X - p1.X, p2.Y - p1.Y);
                    // A box that touches no block creates a task only if it is more than 10 px
                    // wide or high. Example: a 30x5 box creates one, an 8x8 box does not.
                    if (r.Width > 10 || r.Height > 10)
                    {
                        networkDiagram.AddNewTask();
                        Filled = true;
                    }
                }
                networkDiagram.MouseSelection = false;
            }
            else
            {
                // Drag release: the drag flag is cleared first, so a read-only return still ends
                // the drag.
                networkDiagram.MouseDrag = false;
                if (ReadOnly)
                    return;
                // Then link everything
                foreach (NetworkDiagram.NetworkTask NT in networkDiagram.Tasks)
                {
                    if (!NT.Visible)
                        continue;
                    pos = NT.PositionPixels(Offset, networkDiagram.Zoom);
                    size = NT.SizePixels(networkDiagram.Zoom);
                    AlveTra.RectangleF NTR = new AlveTra.RectangleF(pos, size);

                    // Releasing over a block links the anchor to that block, unless the block is
                    // the anchor itself. Either way the method returns without repainting.
                    if (NTR.Contains(new PointF(mouseLocation.X, mouseLocation.Y)))
                    {
                        // if its not the same object
                        if (NT != networkDiagram.DragAnchor)
                            networkDiagram.LinkTasks(NT);
                        return;
                    }
                }
                // Create new empty task as successor
                networkDiagram.AddNewSuccessorTask();
                // This line is reached only when the release point hits no visible block; in that
                // case the diagram has just created a new successor of the anchor.
                Filled = true;
            }
            this.panelNetwork.Invalidate(true);
        }
        /// <summary>
        /// Handles mouse move events from the network panel.
        /// </summary>
        public void panelNetwork_MouseMove(object sender, MouseEventArgs e, AlveTra.PseudoDrawing.Point mousePosition)
        {
            AlveTra.PseudoDrawing.Point mouseLocation = mousePosition;

            // The hover position is stored on the diagram so IsOverTask and the painting code can
            // use it.
            networkDiagram.MouseLocation = mouseLocation;

            // highlight task when hovering over it.
            if (!networkDiagram.MouseSelection && !networkDiagram.MouseDrag)
            {
                // The cursor changes while hovering over a block only when no box or drag is in
                // progress, so the cross cursor stays on during those gestures.
                if (networkDiagram.IsOverTask())
                    Cursor = CustomCursors.CursorCross;
                else
                    Cursor = Cursors.Default;
            }

            this.Invalidate(true);
        }

        private void panelNetwork_MouseWheel(object sender, MouseEventArgs e)
        {
            // The delta is inverted so that a positive wheel delta moves the view up. Example:
            // Value 300 with delta 120 becomes 180.
            int scroll = -e.Delta;
            int scrollPos = vScrollBarNetwork.Value + scroll;
            // Clamped to the bar's range, so the wheel cannot scroll past either end.
            vScrollBarNetwork.Value = Math.Min(Math.Max(vScrollBarNetwork.Minimum, scrollPos), vScrollBarNetwork.Maximum);
            // The scroll handler is called explicitly so the diagram offset follows the new Value.
            vScrollBarNetwork_Scroll(vScrollBarNetwork, new AlveTra.PseudoInteractions.ScrollEventArgs(vScrollBarNetwork.Value));
            this.Invalidate(true);
        }

        #endregion

        #region Screen notifications
        private void SNetworkDiagram_GotFocus(object sender, EventArgs e)
        {
            // Focus received by the screen is passed on to the diagram panel.
            panelNetwork.Focus();
        }
        #endregion

        #region IDisposable Members

        public void SNetworkDiagram_MouseWheel(object sender, MouseEventArgs e)
        {
            // Mouse wheel events on the screen itself are handled exactly like wheel events on the
            // panel.
            panelNetwork_MouseWheel(sender, e);
        }

        void IDisposable.Dispose()
        {
            // Only the diagram is disposed here. networkDiagram is null if Fill never ran.
            if (networkDiagram != null)
                networkDiagram.Dispose();
        }

        public bool ReadOnly
        {
            get => Global.HPPMode && !IsLower ? true : true;
        }

        #endregion
        
        private void networkDiagram_FillProgressChanged(int _NewValue)
        {
            // Passes diagram fill progress on to the screen's load-progress notification.
            OnLoadProgressChanged(_NewValue);
        }

        #region Print computations

        /// <summary>
        /// Cached page layout for the IPrintable path. It is built on first access and discarded
        /// through the setter.
        /// </summary>
        private NetworkPrintComputations _NetworkPrintComputations = null;

        public NetworkPrintComputations NetworkPrintComputations
        {
            get
            {
                // The layout is built only when nothing is cached. The useful page area comes from
                // the printer's default page settings.
                if (_NetworkPrintComputations == null)
                {
                    AlveTra.PseudoDrawing.SizeF UsefulPageSize = AlveTra.PrintEngine.GetUsefulAreaOfThePage(PageSettings.GetPrinterSettings().DefaultPageSettings).Size;
                    PrintStart(this, ref UsefulPageSize);

                    switch (PageSettings.Scaling)
                    {
                        case ScalingType.Default:
                            _NetworkPrintComputations = new NetworkPrintComputations(networkDiagram, PageSettings, 100, UsefulPageSize);
                            _NetworkPrintComputations.Compute();
                            break;
                        case ScalingType.Adjust:
                            _NetworkPrintComputations = new NetworkPrintComputations(networkDiagram, PageSettings, PageSettings.AdjustTo, UsefulPageSize);
                            _NetworkPrintComputations.Compute();
                            break;
                        case ScalingType.Fit:
                            this.Cursor = Cursors.WaitCursor;
                            networkDiagram.SaveSettings();
                            networkDiagram.Zoom = 100;
                            networkDiagram.SizePixelsReset();

                            // The estimate is taken from the 100 % size. Example: FitTo.Width 2 on
                            // a 800 px page with a diagram 4000 px wide gives 40. The smaller of
                            // the width and height estimates is used.
                            int zoom = (int)(PageSettings.FitTo.Width * UsefulPageSize.Width * 100f / networkDiagram.SizePixels.Width);
                            zoom = Math.Min((int)(PageSettings.FitTo.Height * UsefulPageSize.Height * 100f / networkDiagram.SizePixels.Height), zoom);

                            // The estimate is clamped to 10..100 before the diagram's own settings
                            // are restored.
                            zoom = Math.Max(Math.Min(100, zoom), 10);
                            networkDiagram.RestoreSettings();
                            // The search steps down one percent at a time from the estimate. It
                            // stops at the first zoom whose column count and count of rows
                            // containing tasks fit the FitTo pages.
                            for (int Zoom = zoom; Zoom >= 10 ; Zoom--)
                            {
                                _NetworkPrintComputations = new NetworkPrintComputations(networkDiagram, PageSettings, Zoom, UsefulPageSize);
                                _NetworkPrintComputations.Compute(true);
                                if (_NetworkPrintComputations.NumberOfColumns <= PageSettings.FitTo.Width &&
                                    _NetworkPrintComputations.NumberOfRowsWithTasks <= PageSettings.FitTo.Height )
                                {
                                    break;
                                    
                                }
                                // Each layout that does not fit is disposed before the next
                                // attempt, except at zoom 10. That last layout is kept as the
                                // result even if it does not fit.
                                if (Zoom > 10)
                                    _NetworkPrintComputations.Dispose();
                            }
                            // The search used the quick Compute(true). The layout finally chosen
                            // gets a full Compute.
                            _NetworkPrintComputations.Compute();
                            this.Cursor = Cursors.Default;
                            break;
                    }
                }

                return _NetworkPrintComputations;
            }
            set
            {
                // Assigning a new value, including null, disposes the previous layout first, so
                // the cached layout always belongs to this property.
                if (_NetworkPrintComputations != null)
                    _NetworkPrintComputations.Dispose();
                _NetworkPrintComputations = value;
            }
        }

        void IPrintable.PrintStart(RectangleF UsefullPageSize)
        {
            // Dropping the cache forces NetworkPrintComputations to be rebuilt for the current
            // page settings on the next read below.
            ResetPagesCounters();
            // Set up useful things / eg fonts
            // Merge from pagetasks - setup font size
            AlveTra.PseudoDrawing.Bitmap emptyImg = new AlveTra.PseudoDrawing.Bitmap(1, 1);
            AlveTra.PseudoDrawing.Graphics g = AlveTra.PseudoDrawing.Measurement.Graphics;

            // Requires at least one task. The first block's size at the print zoom determines the
            // font.
            NetworkDiagram.NetworkTask newt = (NetworkDiagram.NetworkTask)networkDiagram.Tasks[0];
            // The font is stored in a static field shared by all blocks, and is sized so that four
            // lines of text fill one block's height.
            NetworkDiagram.NetworkTask.font = NetworkDiagram.FontForHeight(
                g,
                newt.SizePixels(NetworkPrintComputations.Zoom).Height / (4f),
                NetworkPrintComputations.Zoom, false);
            g.Dispose();
            emptyImg.Dispose();
        }

        void IPrintable.PrintEnd()
        {
            ResetPagesCounters();
        }

        public int NumberOfColumns
        {
            get
            {
                // Reading this builds the page layout if it is not cached yet.
                return NetworkPrintComputations.NumberOfColumns;
            }
        }

        public bool HasDataToPrint
        {
            get { return networkDiagram.Tasks.Count > 0; }
        }

        public int NumberOfRows
        {
            get
            {
                return NetworkPrintComputations.NumberOfRows;
            }
        }

        public void ResetPagesCounters()
        {
            // Goes through the setter, so the old layout is disposed before the cache is cleared.
            NetworkPrintComputations = null;
        }

        string IPrintable.Name
        {
            // The printable name is the project tab text from the file header, so mppFile must be
            // set.
            get { return mppFile.ProjectHeader.ProjectTab; }
        }

        public void PrintPage(PrintPageEventArgs e, int index)
        {
            // The shared page furniture is drawn first. Drawing is then clipped to the margin
            // bounds.
            ScreenControl.PrintPage(this, ref e, this, index);

            e.Graphics.SetClip(e.MarginBounds);

            // Each page entry is either a diagram page or a notes page, and is drawn by the
            // matching routine.
            object pageInfo = NetworkPrintComputations.PagesInfo[index];
            if (pageInfo is PageInfoNetwork)
            {
                PageInfoNetwork pt = (PageInfoNetwork)pageInfo;
                NetworkPrintComputations.PrintPage(e, pt);
            }
            if (pageInfo is AlveTra.PageInfoNotes)
            {
                AlveTra.PageInfoNotes p = (AlveTra.PageInfoNotes)pageInfo;
                AlveTra.NotesPrintComputations.PrintPage(e, p.Lines, p.Zoom);
            }
        }

        public bool IsPageBlank(int index)
        {
            // Every page entry is expected to derive from PageInfoBase, which carries the blank
            // flag.
            return ((PageInfoBase)NetworkPrintComputations.PagesInfo[index]).IsBlank;
        }

        public void SetPageIsBlank(int index)
        {
        }

        PageSettings IPrintable.PageSettings
        {
            // Page settings always come from the printer's default page settings.
            get { return PageSettings.GetPrinterSettings().DefaultPageSettings; }
        }

        public int NumberOfPages
        {
            // The page count is the number of entries in the computed layout, including notes
            // pages.
            get { return NetworkPrintComputations.PagesInfo.Count; }
        }

        #endregion

        #region Context menu handlers

        private void menuContextTaskInformation_Click(object sender, EventArgs e)
        {
            TaskInformation();
        }

        private void menuContextTaskNotes_Click(object sender, EventArgs e)
        {
            TaskNotes();
        }

        private void menuContextSplit_Click(object sender, EventArgs e)
        {
        }

        private void menuContextZoom_Click(object sender, EventArgs e)
        {
            ShowZoom();
        }

        private void NetworkContextMenu_Popup(object sender, EventArgs e)
        {
        }

        private void menuContextHyperlinkOpen_Click(object sender, EventArgs e)
        {
            // Opening in the same window and in a new window both call OpenHyperlink with the
            // focused task.
            OpenHyperlink(networkDiagram.FocusedTask.MppTask);
        }

        private void menuContextHyperlinkOpenNewWnd_Click(object sender, EventArgs e)
        {
            OpenHyperlink(networkDiagram.FocusedTask.MppTask);
        }

        private void menuContextHyperlinkCopy_Click(object sender, EventArgs e)
        {
            CopyHyperlink(networkDiagram.FocusedTask.MppTask);
        }

        private void menuContextHyperlinkAddFav_Click(object sender, EventArgs e)
        {
            AddHyperlinkToFavourites(networkDiagram.FocusedTask.MppTask);
        }

        #endregion

        public override void GoToID(object mObject, int mID)
        {
            // Nothing happens when no block has this ID.
            NetworkDiagram.NetworkTask nt = networkDiagram.TaskWithID(mID);

            if (nt != null)
            {
                // Turning RaiseEvents on makes the Value assignments below fire ValueChanged,
                // which moves the diagram offset.
                vScrollBarNetwork.RaiseEvents = true;
                hScrollBarNetwork.RaiseEvents = true;
                networkDiagram.SelectBlock(nt);
                RaiseSelectionChanged(this, networkDiagram.SelectedTasks);
                AlveTra.PseudoDrawing.SizeF size = nt.SizePixels(networkDiagram.Zoom);
                AlveTra.PseudoDrawing.PointF pos = new PointF(nt.Position.X, nt.Position.Y);
                // Position is scaled by 1.4 times the block size to get pixels. Example:
                // Position.X 5 with blocks 100 wide gives 700.
                pos.X *= size.Width * 1.4f;
                pos.Y *= size.Height * 1.4f;
                // A block within half a panel of the left edge is scrolled to directly. Otherwise
                // it is roughly centred. Example: 700 in a 360 px panel gives 700 - 180 + 100 =
                // 620, capped at Maximum.
                float X = (pos.X - panelNetwork.Width / 2) < 0 ? pos.X : pos.X - panelNetwork.Width / 2 + size.Width;
                hScrollBarNetwork.Value = (int)(X > hScrollBarNetwork.Maximum ? hScrollBarNetwork.Maximum : X);
                // Same centring rule vertically. A block near the top is scrolled to one block
                // height above its position.
                float Y = (pos.Y - panelNetwork.Height / 2) < 0 ? pos.Y - size.Height : pos.Y - panelNetwork.Height / 2 + size.Height;
                vScrollBarNetwork.Value = (int)(Y > vScrollBarNetwork.Maximum ? vScrollBarNetwork.Maximum : Y);
            }
        }
        public override void GoToDate(System.DateTime mDate)
        {
            return;
        }

        public override void showAssignResources()
        {
        }

        public void SetLanguage(bool ByPass)
        {
        }
    }
}
