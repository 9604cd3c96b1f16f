/*
 * Builds and wires the gantt screen: a grid and a gantt control side by side, split by a splitter,
 * sharing one vertical scroll bar. Scroll events clamp the value and pass it to both controls so
 * their rows stay aligned. Grid collapse, expand and row-height changes are mirrored in the gantt.
 * Highlights are turned from grid rows into visible indexes for the gantt.
 */
using System;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using AlveTra.Gantt_Chart;
using AlveTra.GridControl;
using AlveTra.PseudoDrawing;

namespace AlveTra.Screens
{
    public partial class SGanttChart : ScreenControl, IDisposable, IPrintable
    {
        private PseudoInteractions.Panel panelScroll;
        private PseudoInteractions.Panel panelGrid;
        private PseudoInteractions.Panel panelGantt;
        private PseudoInteractions.Panel panel;
        public PseudoInteractions.VScrollBarAdv vScrollBar;
        public GridControl.GridControl gridControl;
        public GanttControl ganttControl;
        private PseudoInteractions.Splitter splitter;

        public Action<MPPFile, ArrayList> ShowAssignResources;
        public Action<Task> ShowTaskInfo;
        public Action<Task, bool> ShowRecurringTaskInfo;
        public Action<Task> ShowTaskInfoNotes;
        public Action<Task> ShowTaskNotification;

        /// <summary>
        /// When false, scroll changes no longer move the grid and gantt.
        /// </summary>
        private bool vScrollBar_ValueChangedAllowed = true;
        public bool splitter_SplitterMovedAllowed = false;
        private GridTimescaleViewsPrintComputations _GridTimescaleViewsPrintComputations = null;
        /// <summary>
        /// PrintPage replaces it with a pen scaled to the page zoom.
        /// </summary>
        private Pen bordersPen = Pens.Black;

        public SGanttChart() : base()
        {
            InitializeComponent();

            // A saved split is applied only when the base constructor provided a view.
            if (View != null)
            {
                int tempSplit = this.View.Split;
                UpdateSplitterPosition(tempSplit);
            }

            gridControl.NumberOfRowsForRowChanged += new GridControl.GridControl.DelegateNumberOfRowsForRowChanged(gridControl_NumberOfRowsForRowChanged);
            gridControl.Focus();

            // An open editor (non-null sender) sets IsInEditMode and disables the scroll bar; a
            // closed editor enables it again.
            gridControl.EditControlChanged += new ChangedEventHandler((sender) => vScrollBar.Enabled = !((IsInEditMode = sender != null)));

            // Gives the gantt a direct reference to its grid.
            ganttControl.linkedGrid = gridControl;

            SetOptions();
        }

        private void InitializeComponent()
        {
            this.panelScroll = new PseudoInteractions.Panel();
            this.vScrollBar = new PseudoInteractions.VScrollBarAdv();

            this.panel = new PseudoInteractions.Panel();
            this.panelGrid = new PseudoInteractions.Panel();
            this.gridControl = new GridControl.GridControl();
            gridControl.ScreenControlParent = this;
            this.splitter = new PseudoInteractions.Splitter();
            this.panelGantt = new PseudoInteractions.Panel();
            this.ganttControl = new Gantt_Chart.GanttControl(this);
            
            // 
            // panelScroll
            // 
            this.panelScroll.Location = new Point(680, 0);
            this.panelScroll.Name = "panelScroll";
            this.panelScroll.Size = new Size(16, 352);
            // 
            // vScrollBar
            // 
            this.vScrollBar.Location = new Point(0, 0);
            this.vScrollBar.Name = "vScrollBar";
            this.vScrollBar.Size = new Size(16, 336);
            this.vScrollBar.ValueChanged += new EventHandler(vScrollBar_ValueChanged);
            this.vScrollBar.Scroll += new PseudoInteractions.ScrollEventHandler(vScrollBar_Scroll);
            // 
            // panel
            // 
            this.panel.Location = new Point(0, 336);
            this.panel.Name = "panel";
            this.panel.Size = new Size(16, 16);

            // 
            // panelGrid
            // 
            this.panelGrid.Location = new Point(0, 0);
            this.panelGrid.Name = "panelGrid";
            this.panelGrid.Size = new Size(634, 352);
            // 
            // gridControl
            //
            this.gridControl.Highlight = -1;
            this.gridControl.Location = new Point(0, 0);
            this.gridControl.Name = "gridControl";
            this.gridControl.Size = new Size(600, 348);
            this.gridControl.AfterCollapse += new GridControl.GridControl.RowAfterCollapseDelegate(gridControl_AfterCollapse);
            this.gridControl.AfterExpand += new GridControl.GridControl.RowAfterExpandDelegate(gridControl_AfterExpand);
            // 
            // splitter
            // 
            this.splitter.Location = new Point(604, 0);
            this.splitter.Name = "splitter";
            this.splitter.Size = new Size(4, 352);
            splitter.DoubleClick += new EventHandler(splitter_DoubleClick);
            splitter.SplitterMoved += new PseudoInteractions.SplitterEventHandler(splitter_SplitterMoved);
            // 
            // panelGantt
            // 
            this.panelGantt.Location = new Point(608, 0);
            this.panelGantt.Name = "panelGantt";
            this.panelGantt.Size = new Size(72, 352);

            // 
            // ganttControl
            // 
            this.ganttControl.File = null;
            this.ganttControl.Highlight = -1;
            this.ganttControl.Location = new Point(0, 0);
            this.ganttControl.Name = "ganttControl";
            this.ganttControl.Size = new Size(68, 348);
            // 
            // SGanttChart
            // 
            Name = "SGanttChart";
            Size = new Size(696, 352);

            this.HighlightRowChanged += SGanttChart_HighlightRowChanged;
            this.HighlightMousePositionChanged += SGanttChart_HighlightMousePositionChanged;
            this.Resize += SGanttChart_Resize;
        }

        private void vScrollBar_Scroll(object sender, PseudoInteractions.ScrollEventArgs e)
        {
            int newValue = e.NewValue;
            // The value is clamped, so -3 with Minimum 0 becomes 0, and is applied only after
            // Fill.
            newValue = Math.Max(vScrollBar.Minimum, newValue);
            newValue = Math.Min(vScrollBar.Maximum, newValue);
            if (Filled)
            {
                vScrollBar.Value = newValue;
            }
        }

        private void vScrollBar_ValueChanged(object sender, EventArgs e)
        {
            // Both controls get the same index only after Fill and while the flag allows it.
            if (Filled && vScrollBar_ValueChangedAllowed)
            {
                gridControl.ScrollVTo(vScrollBar.Value);
                ganttControl.ScrollVTo(vScrollBar.Value);
            }
        }

        //Moves the splitter so that it fits the visible grid columns.
        private void splitter_DoubleClick(object sender, EventArgs e)
        {
            if (gridControl != null && gridControl.TColumns != null)
            {
                int width = gridControl.TColumns[0].Width;
                // Adds columns until the width reaches the splitter. For example, 40 plus 100,
                // 100, 100 against 300 stops at 340, giving a split of 345.
                for (int i = gridControl.hScrollBar.Value + 1; i < gridControl.TColumns.Count && width < splitter.SplitPosition; i++)
                    width += gridControl.TColumns[i].Width;
                splitter.SplitPosition = width + 5;
            }
        }

        private void splitter_SplitterMoved(object sender, PseudoInteractions.SplitterEventArgs e)
        {
        }

        private void SGanttChart_HighlightMousePositionChanged(object sender, HighlightEventArgs e)
        {
            int highlightedRow = e.HighlightedRow;
            // In the lower view the gantt gets the visible index of the row under the mouse;
            // otherwise it gets the row index. The original value is restored for the grid.
            if (ReferenceEquals(this, Global.app.lowerView))
            {
                e.HighlightedRow = gridControl.GetRowVisibleIndex(gridControl.GetRowAt(e.HighlightedRow));
            }
            else
            {
                e.HighlightedRow = gridControl.GetRowAt(e.HighlightedRow);
            }
            ganttControl.HighlightEventHandler(sender, e);
            e.HighlightedRow = highlightedRow;
            gridControl.HighlightEventHandler(sender, e);
        }

        private void SGanttChart_HighlightRowChanged(object sender, HighlightEventArgs e)
        {
            gridControl.Highlight = e.HighlightedRow;
            // The grid takes the raw row, and the gantt takes its visible index.
            ganttControl.Highlight = gridControl.GetRowVisibleIndex(e.HighlightedRow);
        }

        private void gridControl_NumberOfRowsForRowChanged(int RowRealIndex, int NewNumberOfRows)
        {
            ganttControl.NumberOfRowsForRowChanged(RowRealIndex, NewNumberOfRows);
        }

        private void gridControl_AfterCollapse(int Index, int Count)
        {
            ganttControl.Collapse(Index, Count);
        }

        private void gridControl_AfterExpand(int Index, int Count)
        {
            ganttControl.Expand(Index, Count);
        }

        private void SGanttChart_Resize(object sender, EventArgs e)
        {
            splitter_SplitterMoved(null, null);
        }
    }
}
