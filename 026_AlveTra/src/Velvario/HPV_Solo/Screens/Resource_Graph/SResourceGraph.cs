/*
 * Hosts a resource graph as a split screen: a left pane of resources and a right pane that draws
 * their load over time, each with its own horizontal scroll bar and a splitter between them. Both
 * panes share one ResGraph created in Fill. Every scroll, zoom, timescale or resize path updates
 * that object's hScrollLeft, hScroll or unit date, calls Generate with the right pane's client
 * size, and then invalidates both controls. The zoom, timescale, print and go-to methods read
 * resGraph and mppFile, so Fill must run before them. Printing goes through the
 * PrintStart/Print/PrintEnd overrides or through the IPrintable members, which lazily build a
 * ResourceGraphPrintComputations for page counts and layout.
 */
namespace Velvario.HPV_Solo.Screens.Resource_Graph
{
    using System;
    using AlveTra;
    using AlveTra.Screens;
    using ValdeTra.Mpp;
    using ValdeTra.Support;
    using Task_Usage;
    using ValdeTra.Support.Collections;
    using Print;
    using AlveTra.PseudoInteractions;
    using AlveTra.PseudoDrawing;

    public class SResourceGraph : ScreenControl, IDisposable, IPrintable
    {
        private int Pattern;
        private MPPFile mppFile;

        public ResGraph resGraph;
        public AlveTra.PseudoInteractions.Panel panelLeft;
        public HScrollBarAdv hScrollBarLeft;
        public AlveTra.PseudoInteractions.Panel panelRight;
        public HScrollBarAdv hScrollBarRight;
        public ResourceGraphControlLeft controlLeft;
        public ResourceGraphControlRight controlRight;
        private Splitter splitter;        

        /// <summary>
        /// Receives the graph's unit, the right pane's width and the current zoom level, and
        /// returns the level to apply; ShowZoom reads its result.
        /// </summary>
        public Func<Unit, Int32, Double, Double> ShowZoomDialog;
        public Action ShowResourceGraphTimescale;
        /// <summary>
        /// Raised with the new left bar value after a left scroll that changes hScrollLeft, and
        /// after GoToID moves to a resource.
        /// </summary>
        public Action<Int32> LeftScrollWasChanged;
        /// <summary>
        /// Raised with the right bar position after each right-bar scroll event and from GoToDate.
        /// </summary>
        public Action<Int32> RightScrollWasChanged;
        public Action<Resource> ShowResourceInformation;
        public Action<Resource> ShowResourceNotes;

        public SResourceGraph() : base()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Lays out a 344 by 352 screen: the left panel at x 0 is 214 wide, the 3-pixel splitter is
        /// at x 214, and the right panel at x 217 is 127 wide. Each pane's control sits above a
        /// 16-pixel bar at y 332. Both bars move one step per small or large change, so the
        /// LargeChange - 1 terms in the Maximum formulas below add nothing.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelLeft = new AlveTra.PseudoInteractions.Panel();
            this.controlLeft = new ResourceGraphControlLeft();
            this.hScrollBarLeft = new HScrollBarAdv();
            this.splitter = new Splitter();
            this.panelRight = new AlveTra.PseudoInteractions.Panel();
            this.controlRight = new ResourceGraphControlRight();
            this.hScrollBarRight = new HScrollBarAdv();
            //
            // panelLeft
            //
            this.panelLeft.Location = new AlveTra.PseudoDrawing.Point(0, 0);
            this.panelLeft.Name = "panelLeft";
            this.panelLeft.Size = new AlveTra.PseudoDrawing.Size(214, 352);
            //
            // controlLeft
            //
            this.controlLeft.Location = new AlveTra.PseudoDrawing.Point(0, 0);
            this.controlLeft.Size = new AlveTra.PseudoDrawing.Size(210, 332);
            //
            // hScrollBarLeft
            //
            this.hScrollBarLeft.Location = new AlveTra.PseudoDrawing.Point(0, 332);
            this.hScrollBarLeft.Name = "hScrollBarLeft";
            this.hScrollBarLeft.Size = new AlveTra.PseudoDrawing.Size(210, 16);
            this.hScrollBarLeft.SmallChange = 1;
            this.hScrollBarLeft.LargeChange = 1;
            this.hScrollBarLeft.Scroll += new ScrollEventHandler(this.hScrollBarLeft_Scroll);
            this.hScrollBarLeft.ValueChanged += new EventHandler(this.hScrollBarLeft_ValueChanged);
            //
            // splitter
            //
            this.splitter.Location = new AlveTra.PseudoDrawing.Point(214, 0);
            this.splitter.Name = "splitter";
            this.splitter.Size = new AlveTra.PseudoDrawing.Size(3, 352);
            this.splitter.SplitterMoved += new SplitterEventHandler(this.splitter_SplitterMoved);
            //
            // panelRight
            //
            this.panelRight.Location = new AlveTra.PseudoDrawing.Point(217, 0);
            this.panelRight.Name = "panelRight";
            this.panelRight.Size = new AlveTra.PseudoDrawing.Size(127, 352);
            //
            // controlRight
            //
            this.controlRight.Location = new AlveTra.PseudoDrawing.Point(0, 0);
            this.controlRight.Size = new AlveTra.PseudoDrawing.Size(123, 332);
            //
            // hScrollBarRight
            //
            this.hScrollBarRight.Location = new AlveTra.PseudoDrawing.Point(0, 332);
            this.hScrollBarRight.Name = "hScrollBarRight";
            this.hScrollBarRight.Size = new AlveTra.PseudoDrawing.Size(123, 16);
            this.hScrollBarRight.SmallChange = 1;
            this.hScrollBarRight.LargeChange = 1;
            this.hScrollBarRight.Scroll += new ScrollEventHandler(this.hScrollBarRight_Scroll);
            //
            // SResourceGraph
            //
            this.Name = "SResourceGraph";
            this.Size = new AlveTra.PseudoDrawing.Size(344, 352);
        }

        /// <summary>
        /// Forwards every value change, including ones made from code, through the scroll handler.
        /// BarLeftScrollHTo ignores a value equal to hScrollLeft, so a change already applied by a
        /// Scroll event is not generated twice.
        /// </summary>
        public void hScrollBarLeft_ValueChanged(object sender, EventArgs e)
        {
            hScrollBarLeft_Scroll(this.hScrollBarLeft, new ScrollEventArgs(ScrollEventType.ThumbPosition, this.hScrollBarLeft.Value));
        }

        /// <summary>
        /// Plain Left/Right step the resource pane and Alt+Left/Right step the timescale pane. Each
        /// of these returns false once handled, whether or not the bar moved; any other key returns
        /// true.
        /// </summary>
        public Boolean ProcessDialogKey(Keys keyData)
        {
            Boolean r = true;
            switch (keyData)
            {
                case Keys.Left:
                    if (this.hScrollBarLeft.Value > this.hScrollBarLeft.Minimum)
                    {
                        this.hScrollBarLeft.Value--;
                        BarLeftScrollHTo(this.hScrollBarLeft.Value);
                    }
                    r = false;
                    break;
                case Keys.Right:
                    // Maximum - LargeChange + 1 is the largest value the bar can reach; with
                    // LargeChange 1 and Maximum 9 the bar stops at 9.
                    if (this.hScrollBarLeft.Value < this.hScrollBarLeft.Maximum - this.hScrollBarLeft.LargeChange + 1)
                    {
                        this.hScrollBarLeft.Value++;
                        BarLeftScrollHTo(this.hScrollBarLeft.Value);
                    }
                    r = false;
                    break;
                case Keys.Left | Keys.Alt:
                    if (this.hScrollBarRight.Value > this.hScrollBarRight.Minimum)
                    {
                        this.hScrollBarRight.Value--;
                        // Routed through the scroll handler rather than BarRightScrollHTo, so the
                        // upper view of a split window and RightScrollWasChanged also follow; the
                        // handler does not read the null sender.
                        this.hScrollBarRight_Scroll(null, new ScrollEventArgs(ScrollEventType.ThumbPosition, this.hScrollBarRight.Value));
                    }
                    r = false;
                    break;
                case Keys.Right | Keys.Alt:
                    if (this.hScrollBarRight.Value < this.hScrollBarRight.Maximum - this.hScrollBarRight.LargeChange + 1)
                    {
                        this.hScrollBarRight.Value++;
                        this.hScrollBarRight_Scroll(null, new ScrollEventArgs(ScrollEventType.ThumbPosition, this.hScrollBarRight.Value));
                    }
                    r = false;
                    break;
            }
            return r;
        }

        /// <summary>
        /// Restricts the graph to the given resources and returns the left pane to its first row.
        /// </summary>
        public override void SetVisibleListItemsForLowerView(ArrayList visibleItems)
        {
            this.resGraph.SetVisibleResources(visibleItems);
            hScrollBarLeft.Minimum = 0;

            if (this.resGraph.isEmpty)
            {
                hScrollBarLeft.Maximum = hScrollBarLeft.LargeChange - 1;
            }
            else
            {
                // The range counts visible rows past resStart. For example, 10 items, resStart 0
                // and LargeChange 1 give Maximum 9, so the values run from 0 to 9. The empty case
                // keeps Maximum at LargeChange - 1, which leaves 0 as the only value.
                hScrollBarLeft.Maximum = visibleItems.Count - 1 + (hScrollBarLeft.LargeChange - 1) - this.resGraph.resStart;
            }

            // hScrollLeft is reset together with the bar, so BarLeftScrollHTo's change test stays
            // in step with the bar.
            hScrollBarLeft.Value = 0;
            this.resGraph.hScrollLeft = 0;
            this.resGraph.Generate(this.controlRight.panel.ClientSize.Width, this.controlRight.panel.ClientSize.Height, true);
            this.controlLeft.Invalidate(true);
            this.controlRight.Invalidate(true);
            this.Invalidate(true);
        }

        public override ArrayList GetSelectedItems() { return this.resGraph.selectedItems; }

        /// <summary>
        /// Loads a project and resets both panes: the left pane to the first resource and the right
        /// pane to two steps before the project's earliest start.
        /// </summary>
        public override void Fill(MPPFile mFile, String ViewName)
        {
            if (mFile == null)
                return;

            mFile.reprocessResourceData();
            base.Fill(mFile, ViewName);

            if (!Filled)
            {
                if (View.AdvancedPrintSettings != null)
                {
                    PageSettings pageSettings = new PageSettings(((AdvancedPrintSettings)View.AdvancedPrintSettings).GetPrinterSettings());
                    pageSettings.Landscape = true;
                }
            }

            Filled = true;
            mppFile = mFile;

            // The ResGraph is created only on the first fill; later fills, such as through
            // ApplyOptions, reuse it. Both pane controls point at this same instance, so they draw
            // the same state.
            if (this.resGraph == null) this.resGraph = new ResGraph(mFile, this.View, this);

            this.controlLeft.panel.resGraph = this.resGraph;
            this.controlRight.panel.resGraph = this.resGraph;
            this.hScrollBarLeft.Minimum = 0;

            if (this.resGraph.isEmpty)
            {
                this.hScrollBarLeft.Maximum = this.hScrollBarLeft.LargeChange - 1;
            }
            else
            {
                // Counts the view's full resource list here, whereas
                // SetVisibleListItemsForLowerView counts only the visible items.
                this.hScrollBarLeft.Maximum = View.AllResources.Count - 1 + (this.hScrollBarLeft.LargeChange - 1) - this.resGraph.resStart;
            }

            this.hScrollBarLeft.Value = 0;
            this.resGraph.hScrollLeft = 0;
            // The date is reset to EarliestStart and then moved by -2, so it matches hScroll -2.
            // BarRightScrollHTo later moves the date by the difference between the old and new
            // positions, which relies on this match.
            this.resGraph.hScroll = -2;
            this.resGraph.unit.hDate = new DateTime(mppFile.EarliestStart.Ticks);
            this.resGraph.unit.ChangeDate(this.resGraph.hScroll);
            // The temporary range of -5 to 100 lets Value take -2 before Generate runs; Maximum is
            // then narrowed to the step count reported for the pane width.
            this.hScrollBarRight.Minimum = -5;
            this.hScrollBarRight.Maximum = 100;
            this.hScrollBarRight.Value = this.resGraph.hScroll;
            this.resGraph.Generate(this.controlRight.panel.ClientSize.Width, this.controlRight.panel.ClientSize.Height, true);
            this.hScrollBarRight.Maximum = this.resGraph.GetHSteps(this.controlRight.panel.ClientSize.Width) + this.hScrollBarRight.LargeChange - 1;
            this.controlLeft.Invalidate(true);
            this.controlRight.Invalidate(true);
            this.SetOptions();
            this.resGraph.resourceList = View.AllResources;
            // Generates again after resourceList is set to all resources, so the final picture
            // uses that list.
            this.resGraph.Generate(this.controlRight.panel.ClientSize.Width, this.controlRight.panel.ClientSize.Height, true);
            this.Invalidate(true);
            this.Focus();
        }

        protected override Boolean ZoomInState() { return this.resGraph.zoom.IsLastIn(); }

        protected override Boolean ZoomOutState() { return this.resGraph.zoom.IsLastOut(); }

        /// <summary>
        /// Zooming in and out follow the same steps: change the zoom level, return the timescale to
        /// two steps before the earliest start, regenerate, and recompute how far the right bar can
        /// scroll.
        /// </summary>
        public override void ZoomIn()
        {
            this.resGraph.zoom.Decrease();
            this.resGraph.hScroll = -2;
            this.resGraph.unit.hDate = new DateTime(mppFile.EarliestStart.Ticks);
            this.resGraph.unit.ChangeDate(this.resGraph.hScroll);
            // -2 is clamped into the bar's current range before it is assigned, because Maximum
            // may still be the smaller value from the previous zoom. With Minimum -5 and Maximum
            // -3, for example, the bar gets -3.
            this.hScrollBarRight.Value = Math.Min(Math.Max(resGraph.hScroll, this.hScrollBarRight.Minimum), this.hScrollBarRight.Maximum);
            this.resGraph.Generate(this.controlRight.panel.ClientSize.Width, this.controlRight.panel.ClientSize.Height, false);
            this.hScrollBarRight.Maximum = this.resGraph.GetHSteps(this.controlRight.panel.ClientSize.Width) + this.hScrollBarRight.LargeChange - 1;
            this.controlRight.Invalidate(true);
            this.controlLeft.Invalidate(true);
        }

        public override void ZoomOut()
        {
            this.resGraph.zoom.Increase();
            this.resGraph.hScroll = -2;
            this.resGraph.unit.hDate = new DateTime(mppFile.EarliestStart.Ticks);
            this.resGraph.unit.ChangeDate(this.resGraph.hScroll);
            this.hScrollBarRight.Value = Math.Min(Math.Max(resGraph.hScroll, this.hScrollBarRight.Minimum), this.hScrollBarRight.Maximum);
            this.resGraph.Generate(this.controlRight.panel.ClientSize.Width, this.controlRight.panel.ClientSize.Height, false);
            this.hScrollBarRight.Maximum = this.resGraph.GetHSteps(this.controlRight.panel.ClientSize.Width) + this.hScrollBarRight.LargeChange - 1;
            this.controlRight.Invalidate(true);
            this.controlLeft.Invalidate(true);
        }

        public override void ShowZoom()
        {
            if (this.resGraph != null)
            {
                // Records the pane width on the zoom object before the dialog opens, then applies
                // the returned level and resets the timescale the same way ZoomIn does.
                this.resGraph.zoom.viewSize = this.controlRight.panel.ClientSize.Width;
                Double? newZoom = ShowZoomDialog?.Invoke(resGraph.unit, resGraph.zoom.viewSize, resGraph.zoom.currentLevel);
                // newZoom is null when no dialog handler is set, and then .Value throws. An
                // unchanged level (Cancel) leaves the unit as the graph has it.
                if (newZoom.Value != this.resGraph.zoom.currentLevel)
                    this.resGraph.zoom.currentLevel = newZoom.Value;
                this.resGraph.hScroll = -2;
                this.resGraph.unit.hDate = new DateTime(mppFile.EarliestStart.Ticks);
                this.resGraph.unit.ChangeDate(this.resGraph.hScroll);
                this.hScrollBarRight.Value = Math.Min(Math.Max(resGraph.hScroll, this.hScrollBarRight.Minimum), this.hScrollBarRight.Maximum);
                this.resGraph.Generate(this.controlRight.panel.ClientSize.Width, this.controlRight.panel.ClientSize.Height, false);
                this.hScrollBarRight.Maximum = this.resGraph.GetHSteps(this.controlRight.panel.ClientSize.Width) + this.hScrollBarRight.LargeChange - 1;
                this.controlRight.Invalidate(true);
                this.controlLeft.Invalidate(true);
            }
        }

        /// <summary>
        /// Turns on go-to, timescale, zoom, sort, filter, print, information, notes and the
        /// splitter for this screen, and turns auto-filter off.
        /// </summary>
        protected override void SetOptions()
        {
            this.CanGoTo = true;
            this.HasTimescale = true;
            this.HasZoom = true;
            this.HasSort = true;
            this.CanFilter = true;
            this.CanAutoFilter = false;
            this.CanPrint = true;
            this.CanViewTaskInformation = true;
            this.CanViewTaskNotes = true;
            this.HasSplitter = true;
        }

        /// <summary>
        /// Copies the unit settings into mTimescale, lets the handler edit them, then reads them
        /// back and rebuilds from five steps before the earliest start. zoom.Update brings the zoom
        /// level in line with the chosen unit indexes.
        /// </summary>
        public override void ShowTimescale()
        {
            this.resGraph.unit.ToTimescale(this.resGraph.mTimescale);
            ShowResourceGraphTimescale?.Invoke();
            this.resGraph.unit.FromTimescale(this.resGraph.mTimescale);
            this.hScrollBarRight.Minimum = -5;
            this.hScrollBarRight.Maximum = 1;
            this.resGraph.hScroll = -5;
            this.resGraph.unit.hDate = new DateTime(mppFile.EarliestStart.Ticks);
            this.resGraph.unit.ChangeDate(this.resGraph.hScroll);
            this.hScrollBarRight.Value = this.resGraph.hScroll;
            this.resGraph.zoom.Update(this.resGraph.unit.topUnitsIndex, this.resGraph.unit.bottomUnitsIndex, this.resGraph.unit.sizeIndex);
            this.resGraph.Generate(this.controlRight.panel.ClientSize.Width, this.controlRight.panel.ClientSize.Height, false);
            // Maximum is kept at no less than Minimum + LargeChange - 1, so the range always has
            // one reachable value. With Minimum -5, LargeChange 1 and GetHSteps -7, i is -7, which
            // is below -4, so Maximum becomes -5.
            Int32 i = this.resGraph.GetHSteps(this.controlRight.panel.ClientSize.Width) + this.hScrollBarRight.LargeChange - 1;
            if (i < this.hScrollBarRight.Minimum + this.hScrollBarRight.LargeChange)
                i = this.hScrollBarRight.Minimum + this.hScrollBarRight.LargeChange - 1;
            this.hScrollBarRight.Maximum = i;
            this.controlRight.Invalidate(true);
            this.controlLeft.Invalidate(true);
        }

        /// <summary>
        /// Refills from the application's current project and the active view's name; it does
        /// nothing before the first Fill.
        /// </summary>
        public override void ApplyOptions()
        {
            if (this.Filled)
            {
                this.Fill(Global.app.mFile, Global.app.activeView.View.Name);
            }
        }

        /// <summary>
        /// Repeats the fill when the screen moves to a new parent, provided it was already filled
        /// with a project.
        /// </summary>
        protected void OnParentChanged(EventArgs e)
        {
            if (this.Parent != null && this.Filled)
            {
                if (this.mppFile != null)
                {
                    this.ApplyOptions();
                }
            }
        }

        /// <summary>
        /// Writes only a position that differs, so when two split views mirror each other's
        /// splitter, the echoed position is not assigned again.
        /// </summary>
        public override void UpdateSplitterPosition(Int32 newSplitPosition) { if (this.splitter.SplitPosition != newSplitPosition) this.splitter.SplitPosition = newSplitPosition; }

        public override Int32 GetSplitPosition() { return this.splitter.SplitPosition; }

        public override void HideTimescaleScrollBar() { }

        public override void UnhideTimescaleScrollBar() { }

        public override Int32 GetTimescaleScrollBarValue() { return this.hScrollBarRight.Value; }

        /// <summary>
        /// Positions outside Minimum to Maximum - LargeChange + 1 are ignored. Otherwise the graph
        /// moves first and then the bar. Unlike the scroll handler, this neither forwards the
        /// position to the upper view nor raises RightScrollWasChanged, so a call from another view
        /// does not send the position back.
        /// </summary>
        public override void ScrollTimescaleTo(Int32 hScroll)
        {
            if (hScroll < this.hScrollBarRight.Minimum || hScroll > this.hScrollBarRight.Maximum - this.hScrollBarRight.LargeChange + 1)
                return;
            BarRightScrollHTo(hScroll);
            this.hScrollBarRight.Value = hScroll;
        }

        public override void SetScrollBarMaximumValue(Int32 maxValue) { this.hScrollBarRight.Maximum = maxValue; }

        public override Int32 GetScrollBarMaximumValue() { return this.hScrollBarRight.Maximum; }

        /// <summary>
        /// Restores the limit used after Generate: the step count for the right pane's width plus
        /// LargeChange - 1.
        /// </summary>
        public override void ResetScrollBarMaximumValueToDefault()
        {
            this.hScrollBarRight.Maximum = this.resGraph.GetHSteps(controlRight.panel.ClientSize.Width) + this.hScrollBarRight.LargeChange - 1;
        }

        public void hScrollBarLeft_Scroll(object sender, ScrollEventArgs e) { BarLeftScrollHTo(e.NewValue); }

        /// <summary>
        /// When the new first row differs from hScrollLeft, the graph is regenerated, both panes
        /// repaint, the selection is announced again and LeftScrollWasChanged fires. A null
        /// resGraph, as before Fill, or an unchanged value does nothing.
        /// </summary>
        private void BarLeftScrollHTo(Int32 NewValue)
        {
            if (this.resGraph != null)
            {
                if (NewValue - this.resGraph.hScrollLeft != 0)
                {
                    this.resGraph.hScrollLeft = NewValue;
                    this.resGraph.Generate(this.controlRight.panel.ClientSize.Width, this.controlRight.panel.ClientSize.Height, true);
                    this.controlLeft.Invalidate(true);
                    this.controlRight.Invalidate(true);
                    this.RaiseSelectionChanged(this, this.resGraph.selectedItems);
                    LeftScrollWasChanged?.Invoke(NewValue);
                }
            }
        }

        /// <summary>
        /// When the window is split, the same position is pushed to the upper view so both
        /// timescales stay aligned.
        /// </summary>
        public void hScrollBarRight_Scroll(object sender, ScrollEventArgs e)
        {
            BarRightScrollHTo(e.NewValue);
            if (Global.app.IsWindowSplit)
            {
                Global.app.upperView.ScrollTimescaleTo(e.NewValue);
            }
            RightScrollWasChanged?.Invoke(e.NewValue);
        }

        /// <summary>
        /// Moves the unit date by the step difference before storing the new position; storing
        /// first would make that difference 0. For example, hScroll -2 and NewValue 3 call
        /// ChangeDate(5).
        /// </summary>
        private void BarRightScrollHTo(Int32 NewValue)
        {
            if (this.resGraph != null)
            {
                if (NewValue - this.resGraph.hScroll != 0)
                {
                    this.resGraph.unit.ChangeDate(NewValue - this.resGraph.hScroll);
                    this.resGraph.hScroll = NewValue;
                    this.resGraph.Generate(this.controlRight.panel.ClientSize.Width, this.controlRight.panel.ClientSize.Height, false);
                    this.controlRight.Invalidate(true);
                    this.controlLeft.Invalidate(true);
                }
            }
        }

        private void controlLeft_Resize(object sender, EventArgs e)
        {
            if (this.resGraph != null && this.resGraph.ok)
            {
                this.controlLeft.Invalidate(true);
            }
        }

        private void controlRight_Resize(object sender, EventArgs e)
        {
            if (this.resGraph != null && this.resGraph.ok)
            {
                // When a narrower pane allows fewer steps than the current position, the position
                // is pulled back to the last step. Any exception from setting the bar's Value is
                // swallowed; Maximum is recalculated only after Generate below.
                Int32 pHSteps = this.resGraph.GetHSteps(this.controlRight.panel.ClientSize.Width);
                if (pHSteps < this.resGraph.hScroll)
                {
                    this.resGraph.hScroll = pHSteps;
                    try
                    {
                        this.hScrollBarRight.Value = this.resGraph.hScroll;
                    }
                    catch { }
                }
                this.resGraph.Generate(this.controlRight.panel.ClientSize.Width, this.controlRight.panel.ClientSize.Height, false);
                this.hScrollBarRight.Maximum = this.resGraph.GetHSteps(this.controlRight.panel.ClientSize.Width) + this.hScrollBarRight.LargeChange - 1;
                this.controlLeft.Invalidate(true);
                this.controlRight.Invalidate(true);
            }
        }

        private void SResourceGraph_Load(object sender, EventArgs e)
        {
            this.Focus();
        }

        private void SResourceGraph_VisibleChanged(object sender, EventArgs e)
        {
            this.Focus();
        }

        /// <summary>
        /// Copies a moved splitter position to the other half of a split window, but only when that
        /// view has a splitter.
        /// </summary>
        private void splitter_SplitterMoved(object sender, EventArgs e)
        {
            if (this == Global.app.upperView && Global.app.IsWindowSplit && Global.app.lowerView.HasSplitter)
            {
                Global.app.lowerView.UpdateSplitterPosition(this.splitter.SplitPosition);
            }
            if (this == Global.app.lowerView && Global.app.IsWindowSplit && Global.app.upperView.HasSplitter)
            {
                Global.app.upperView.UpdateSplitterPosition(this.splitter.SplitPosition);
            }
        }

        /// <summary>
        /// Passes the graph's current resource, if any, to the information handler; TaskNotes does
        /// the same for notes.
        /// </summary>
        public override void TaskInformation()
        {
            if (this.resGraph.res != null)
            {
                Resource selectedTask = this.resGraph.res;
                ShowResourceInformation?.Invoke(selectedTask);
            }
        }

        public override Boolean HasPrintData() { return !this.resGraph.isEmpty; }

        /// <summary>
        /// Prepares each print pass: a 30-unit header and footer, no legend, and prevLine set to -1
        /// so the graph starts from its first line. Print calls this again to begin each further
        /// copy.
        /// </summary>
        public override void PrintStart(object sender, PrintEventArgs e)
        {
            base.PrintStart(sender, e);
            PrintData.FooterHeight = (Int32)30F;
            PrintData.HeaderHeight = (Int32)30F;
            PrintData.LegendHeight = 0;
            this.resGraph.prevLine = -1;
        }

        public override void Print(object sender, PrintPageEventArgs e)
        {
            // Each pass clears the page and renders the next one. With a page range, pages before
            // FromPage are drawn and then wiped by the next pass's Clear, so output starts at
            // FromPage and stops once TotalPages reaches ToPage.
            do
            {
                e.Graphics.Clear(AlveTra.PseudoDrawing.Color.White);
                PrintData.PrintDirection = PrintUtility.PrintDirection.Horizontal;
                AlveTra.RectangleF printableArea;
                PrintData.StartNewPage(e, out printableArea);
                Boolean ok;
                // The date range is the whole project, from its earliest start to the project
                // finish, when the page setup asks for all dates; otherwise it is the page setup's
                // own start and finish.
                e.HasMorePages = this.resGraph.Print(e.Graphics,
                    mppFile.PageSetupTimescaleType == ValdeTra.Mpp.PageSetupTimescaleType.AllDates ? Global.app.mFile.EarliestStart : mppFile.PageSetupTimescaleDateRangeStart,
                    mppFile.PageSetupTimescaleType == ValdeTra.Mpp.PageSetupTimescaleType.AllDates ? Global.app.mFile.ProjectHeader.FinishDate: mppFile.PageSetupTimescaleDateRangeFinish,
                    printableArea.Location,
                    printableArea.Width,
                    printableArea.Height,
                    100,
                    out ok);
                e.Graphics.DrawRectangle(AlveTra.PseudoDrawing.Pens.Black, printableArea.Left, printableArea.Top, printableArea.Width - 1, printableArea.Height - 1);
                if (e.PageSettings.PrinterSettings.PrintRange == PrintRange.SomePages && !(PrintData.TotalPages < e.PageSettings.PrinterSettings.ToPage))
                    e.HasMorePages = false;
            }
            while (e.PageSettings.PrinterSettings.PrintRange == PrintRange.SomePages && PrintData.TotalPages < e.PageSettings.PrinterSettings.FromPage);
            // After the last page, the shared copy counter is decremented, and the whole graph
            // prints again while copies remain. With Copies 2, the first finish leaves 1 and
            // restarts; the second leaves 0 and stops.
            if (!e.HasMorePages)
            {
                if (--ScreenControl.AditionalPrintData.Copies > 0)
                {
                    e.HasMorePages = true;
                    PrintStart(sender, new PrintEventArgs());
                }
            }
        }

        public override void PrintEnd(object sender, PrintEventArgs e) { base.PrintEnd(sender, e); }

        public override void TaskNotes()
        {
            if (this.resGraph.res != null)
            {
                Resource selectedTask = this.resGraph.res;
                ShowResourceNotes?.Invoke(selectedTask);
            }
        }

        /// <summary>
        /// Disposes only the graph; the print computations are disposed when their property is set
        /// again.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (resGraph != null)
                resGraph.Dispose();
        }

        #region both

        private ResourceGraphPrintComputations _ResourceGraphPrintComputations = null;

        /// <summary>
        /// Built on first read and cached until set to null. The page size comes from the printer's
        /// default page settings, adjusted by ScreenControl.PrintStart. The date range follows the
        /// page setup as in Print, but is taken from the screen's own project. The setter disposes
        /// the previous instance before replacing it.
        /// </summary>
        public ResourceGraphPrintComputations ResourceGraphPrintComputations
        {
            get
            {
                if (_ResourceGraphPrintComputations == null)
                {
                    AlveTra.PseudoDrawing.SizeF totalSize = PrintEngine.GetUsefulAreaOfThePage(PageSettings).Size;
                    ScreenControl.PrintStart(this, ref totalSize);

                    DateTime start = mppFile.PageSetupTimescaleType == ValdeTra.Mpp.PageSetupTimescaleType.AllDates ? mppFile.EarliestStart : mppFile.PageSetupTimescaleDateRangeStart;
                    DateTime finish = mppFile.PageSetupTimescaleType == ValdeTra.Mpp.PageSetupTimescaleType.AllDates ? mppFile.ProjectHeader.FinishDate : mppFile.PageSetupTimescaleDateRangeFinish;

                    this._ResourceGraphPrintComputations = new ResourceGraphPrintComputations(this,
                        totalSize, start, finish);
                    _ResourceGraphPrintComputations.Compute();
                }
                return _ResourceGraphPrintComputations;
            }
            set
            {
                if (_ResourceGraphPrintComputations != null)
                    _ResourceGraphPrintComputations.Dispose();

                _ResourceGraphPrintComputations = value;
            }
        }

        private void PrintStart(AlveTra.Rectangle UsefullPageSize)
        {
            this.ResetPagesCounters();
        }

        /// <summary>
        /// Discards the cached page layout, which the setter disposes.
        /// </summary>
        private void PrintEnd()
        {
            this.ResourceGraphPrintComputations = null;
        }

        #endregion

        /// <summary>
        /// Reading this, NumberOfRows or NumberOfPages builds the page layout if none is cached.
        /// </summary>
        public Int32 NumberOfColumns { get { return this.ResourceGraphPrintComputations.NumberOfColumns; } }

        /// <summary>
        /// Counts every resource in the view, whereas HasPrintData asks whether the graph itself is
        /// empty.
        /// </summary>
        public bool HasDataToPrint
        {
            get
            {
                return View.AllResources.Count > 0;
            }
        }

        public Int32 NumberOfRows { get { return this.ResourceGraphPrintComputations.NumberOfRows; } }

        /// <summary>
        /// Rebuilds the page layout at once, so page counts read afterwards match the current page
        /// settings and data.
        /// </summary>
        public void ResetPagesCounters()
        {
            this.ResourceGraphPrintComputations = null;
            var r = this.ResourceGraphPrintComputations; // Needed to force the compute to execute
        }



        private String Name
        {
            get { return this.mppFile.ProjectHeader.ProjectTab; }
            set { }
        }

        /// <summary>
        /// The shared ScreenControl routine handles the page first, and then the layout draws the
        /// graph part for that index.
        /// </summary>
        public void PrintPage(PrintPageEventArgs e, Int32 index)
        {
            ScreenControl.PrintPage(this, ref e, this, index);
            this.ResourceGraphPrintComputations.PrintPage(e, index);
        }

        /// <summary>
        /// index must be a valid position in PagesInfo, whose entries are cast to
        /// PageInfoResourceGraph.
        /// </summary>
        public Boolean IsPageBlank(Int32 index) { return ((PageInfoResourceGraph)ResourceGraphPrintComputations.PagesInfo[index]).IsBlank; }

        public void SetPageIsBlank(Int32 index)
        {
        }

        /// <summary>
        /// Takes the printer's default page settings from the base page settings;
        /// IPrintable.PageSettings returns the same.
        /// </summary>
        private PageSettings PageSettings
        {
            get { return base.PageSettings.GetPrinterSettings().DefaultPageSettings; }
        }

        public Int32 NumberOfPages { get { return ResourceGraphPrintComputations.NumberOfPages; } }

        PageSettings IPrintable.PageSettings { get { return base.PageSettings.GetPrinterSettings().DefaultPageSettings; } }

        #region GoTo
        /// <summary>
        /// Scrolls the resource pane so that the resource with the given ID becomes the first row.
        /// Its index is its position in resourceList, counted from 0, and resourceList must hold a
        /// List&lt;object&gt; for the cast to succeed.
        /// </summary>
        public override void GoToID(Object mObject, Int32 mID)
        {
            Int32 iTimelineIndex = 0;
            foreach (Resource mResource in (System.Collections.Generic.List<object>)this.controlLeft.panel.resGraph.resourceList)
            {
                if (mResource.ID == mID)
                {
                    // Clamped to the reachable range, so an index beyond Maximum does not throw.
                    hScrollBarLeft.Value = Math.Max(hScrollBarLeft.Minimum, Math.Min(iTimelineIndex, hScrollBarLeft.Maximum - hScrollBarLeft.LargeChange + 1));
                    // The graph takes the clamped bar value, so hScrollLeft and the bar agree. For
                    // example, index 12 with Maximum 9 gives 9 for both.
                    resGraph.hScrollLeft = hScrollBarLeft.Value;
                    resGraph.Generate(this.controlRight.panel.Width, this.controlRight.panel.Height, true);
                    LeftScrollWasChanged?.Invoke(hScrollBarLeft.Value);
                    Invalidate(true);
                }
                iTimelineIndex++;
            }
        }

        /// <summary>
        /// Moves the timescale by setting the unit date directly. hScroll and the bar keep their
        /// values, and the handler receives the unchanged bar position.
        /// </summary>
        public override void GoToDate(DateTime mDate)
        {
            this.controlRight.panel.resGraph.unit.hDate = mDate;
            this.controlRight.panel.Refresh();
            this.RightScrollWasChanged?.Invoke(hScrollBarRight.Value);
            Invalidate(true);
        }



        #endregion
        void IPrintable.PrintStart(AlveTra.RectangleF UsefullPageSize)
        {
        }

        void IPrintable.PrintEnd()
        {
        }
    }
}
