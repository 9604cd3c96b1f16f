/*
 * Shows resource usage as a split view, with a grid on the left and a time-phased usage control on
 * the right. Both are driven by one SResourceUsage model, and a native vertical scroller sits to
 * the right of the split. AwakeFromNib creates the scroller, routes scroll deltas from both
 * controls through DeltaYChange, and records the split position when the divider moves. Fill binds
 * the document and active view data to the model, initializes both controls against it, and wires
 * scroller and repaint events in both directions, mapping the model's 0..Maximum range onto the
 * scroller's 0..1. BeforePrint zeroes the grid and chart scroll positions and AfterPrint restores
 * them, while image export places grid and chart side by side.
 */
using System;
using AlveTra.Screens;
using AppKit;
using CoreGraphics;
using Foundation;
using AlveTra.GridControl;
using System.Collections.Generic;
using AlveTra.Gantt_Chart;
using Velvario.HPV_Solo.Screens.Resource_Usage;
using CoreAnimation;
using AlveTra.PseudoDrawing;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
    [Register("NewResourceUsageScreen")]
    public partial class NewResourceUsageScreen : AbstractPVScreen, INewScreen
    {
        /// <summary>
        /// Model shared by the grid, the usage control and the scroller. It is created in
        /// Initialize, before AwakeFromNib runs.
        /// </summary>
        public SResourceUsage SResourceUsage;

        /// <summary>
        /// Width in points of the native scroller placed to the right of the split view.
        /// </summary>
        private int sliderWidth = 15;
        private NSScroller vScroller;

        /// <summary>
        /// Saved by BeforePrint and restored by AfterPrint. lastvScroll holds the usage chart's own
        /// vertical offset.
        /// </summary>
        int lastVScrollBarValue;
        int lastmVScrollBar_Value_Real;
        int lastvScrollBar_Value;
        int lastvScroll;

        public NewResourceUsageScreen(NativeHandle handle) : base(handle)
        {
            this.Initialize();
        }

        [Export("initWithCoder:")]
        public NewResourceUsageScreen(NSCoder coder) : base(coder)
        {
            this.Initialize();
        }

        private void Initialize()
        {
            // The localized view name is later passed to SResourceUsage.Fill.
            this.viewName = AppDelegate.lang.HPVDictionary["kView_Resource_Usage"].ToString();
            this.screenFunc = MppPlusUtils.ToggleableFunctionalities.taskUsageScreen;
            this.SResourceUsage = new SResourceUsage();
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            var splitDelegate = new CustomSplitViewDelegate();
            // After a divider drag, both controls are laid out again. When view data is present,
            // the grid's new width is stored as the view's split.
            splitDelegate.OnResize = () =>
            {
                Resize();

                if (SResourceUsage.View != null)
                {
                    SResourceUsage.View.Split = (int)this.gridControl.Frame.Width;
                }
            };

            // The grid and the usage control feed the same handler, so scrolling over either one
            // moves the same scroller and model value.
            this.gridControl.OnDeltaYChanged = DeltaYChange;
            this.gridControl.OnEditControlChanged = delegate ()
            {
                // The scroller is disabled while a grid cell is being edited.
                this.vScroller.Enabled = gridControl.EditControl == null;
            };

            this.resourceUsageControl.OnDeltaYChanged = DeltaYChange;
            this.splitView.Delegate = splitDelegate;
            // The scroller sits at the split view's width and spans the full height of this view.
            // Resize recomputes the same frame.
            this.vScroller = new NSScroller(new CGRect(this.splitView.Bounds.Width, 0, this.sliderWidth, this.Bounds.Height));
            this.vScroller.ScrollerStyle = NSScrollerStyle.Legacy;
            this.AddSubview(this.vScroller);
            this.vScroller.Enabled = true;
            this.vScroller.Target = this;
            this.vScroller.FloatValue = 0;

            // Info and notes requests from the model open the document's dialogs for the given
            // item.
            this.SResourceUsage.ShowInfoDialog = resource =>
            {
                this.Document.ShowInfoDialogForItem(resource);
            };
            this.SResourceUsage.ShowNotesDialog = resource =>
            {
                this.Document.ShowNotesDialogForItem(resource);
            };
        }

        /// <summary>
        /// The scroller moves by deltaY / (Maximum * 2). With Maximum 200, position 0.1 and deltaY
        /// -20, it becomes 0.1 + 20/400 = 0.15, and the model value becomes (int)(0.15 * 200) = 30.
        /// Deltas are ignored while a cell is being edited.
        /// </summary>
        private void DeltaYChange(nfloat deltaY)
        {
            if (this.gridControl.EditControl != null)
            {
                return;
            }
            // This value is compared after the move, so the model is written only when the
            // truncated value changes.
            int lastValue = this.SResourceUsage.vScrollBar.Value;
            this.vScroller.FloatValue = (float)(this.vScroller.FloatValue - deltaY / (this.SResourceUsage.vScrollBar.Maximum * 2));
            int newValue = (int)(this.vScroller.FloatValue * this.SResourceUsage.vScrollBar.Maximum);

            if (lastValue != newValue)
            {
                this.SResourceUsage.vScrollBar.RaiseEvents = true;
                this.SResourceUsage.vScrollBar.Value = newValue;
            }
        }

        #region OnlyAbstractscreens

        public override List<RibbonButtonEnum> EnableButtons
        {
            get
            {
                // A fresh list is built on every get.
                return new List<RibbonButtonEnum>() {
                    RibbonButtonEnum.SelectAll,
                    RibbonButtonEnum.GoTo,
                    RibbonButtonEnum.ResourceInfo,
                    RibbonButtonEnum.ResourceNotes,

                    RibbonButtonEnum.Sort,
                    RibbonButtonEnum.Filter,
                    RibbonButtonEnum.Outline,
                    RibbonButtonEnum.Tables,
                    RibbonButtonEnum.Zoom,

                    RibbonButtonEnum.InsertColumn,
                    RibbonButtonEnum.Timescale,

                    RibbonButtonEnum.SendAsAttachment,
                    RibbonButtonEnum.EmailLink,
                    RibbonButtonEnum.ShareLink,
                    RibbonButtonEnum.Find,
                    RibbonButtonEnum.AutoFilter,

                    RibbonButtonEnum.ImportResourcePool,

                    RibbonButtonEnum.Agile,

                    RibbonButtonEnum.LevelAll,
                    RibbonButtonEnum.LevelResources,
                    RibbonButtonEnum.ClearLevelling,
                };
            }
        }

        public override List<RibbonButtonEnum> DisableButtons
        {
            get
            {
                return new List<RibbonButtonEnum> { RibbonButtonEnum.Subproject, RibbonButtonEnum.ExportToMyCalendar };
            }
        }

        #endregion

        #region AbstractScreen members

        public void DisableEvents()
        {
        }

        public void EnableEvents()
        {
        }

        public void Fill()
        {
            // Any open cell editor is removed before the controls are rebuilt.
            if (this.gridControl.EditControl != null)
            {
                this.gridControl.RemoveEditControl();
            }

            var frameH = this.gridControl.Frame.Width;
            var frameV = this.gridControl.Frame.Height;

            // Points the shared global state at this document's file and this model.
            AlveTra.Global.app.mFile = this.Document.mppFile;
            AlveTra.Global.app.activeView = this.SResourceUsage;
            AlveTra.Global.app.upperView = this.SResourceUsage;

            // Both the tree and the usage panel get the grid's frame size, truncated to whole
            // pixels.
            this.SResourceUsage.mppTree.Size = new AlveTra.PseudoDrawing.Size((int)frameH, (int)frameV);
            this.SResourceUsage.panelResUsage.Size = new AlveTra.PseudoDrawing.Size((int)frameH, (int)frameV);

            this.SResourceUsage.View = this.Document.mppFile.ActiveViewData;
            // A minimum row height of 22 is set before the model fills its rows.
            this.SResourceUsage.View.MinRowHeight = 22;
            this.SResourceUsage.Fill(this.Document.mppFile, this.viewName);

            this.gridControl.Initialize(this.SResourceUsage, Document, false);
            // The usage control is initialized with the grid as well as with the model and the
            // document.
            this.resourceUsageControl.Initialize(this.SResourceUsage, this.Document, this.gridControl, false);

            // The knob covers one value step. With Maximum 40, it takes 0.025 of the track.
            this.vScroller.KnobProportion = (nfloat)(1.0f / this.SResourceUsage.vScrollBar.Maximum);

            // uvolnit listener
            this.vScroller.Activated -= VScrollerActivated;
            // Removing before adding keeps a single handler attached, however often Fill runs.
            this.vScroller.Activated += VScrollerActivated;

            this.SResourceUsage.ActionsAfterActivated();
            // A single repaint request from the model redraws both halves.
            SResourceUsage.OnInvalidate = () =>
            {
                this.gridControl.Invalidate();
                this.resourceUsageControl.Invalidate();
            };

            // Same single-handler pattern, for updates from the model to the scroller.
            this.SResourceUsage.vScrollBar.RefreshRealScroll -= this.RefreshRealScroll;
            this.SResourceUsage.vScrollBar.RefreshRealScroll += this.RefreshRealScroll;
            this.SResourceUsage.mppTree.Focus();

            // Both controls are laid out directly, and then the scroller is set from the model's
            // Value / Maximum.
            this.gridControl.Resize();
            this.resourceUsageControl.Resize();
            this.vScroller.FloatValue = (float)this.SResourceUsage.vScrollBar.Value / (float)this.SResourceUsage.vScrollBar.Maximum;
        }

        /// <summary>
        /// Recomputes the knob size and position from the model's current Value and Maximum.
        /// </summary>
        private void RefreshRealScroll(object sender, EventArgs e)
        {
            this.vScroller.KnobProportion = (nfloat)(1.0f / this.SResourceUsage.vScrollBar.Maximum);
            this.vScroller.FloatValue = (float)this.SResourceUsage.vScrollBar.Value / (float)this.SResourceUsage.vScrollBar.Maximum;
        }

        /// <summary>
        /// The scroller position is scaled back to the model range. For example, 0.6 with Maximum
        /// 50 gives 30.
        /// </summary>
        public void VScrollerActivated(object sender, EventArgs e)
        {
            int newValue = (int)(this.vScroller.FloatValue * this.SResourceUsage.vScrollBar.Maximum);
            this.SResourceUsage.vScrollBar.RaiseEvents = true;
            this.SResourceUsage.vScrollBar.Value = newValue;
        }

        public override void FillScreen()
        {
            // Unlike the resource sheet screen, FillScreen here runs the full Fill.
            this.Fill();
        }

        public override void Populate(bool newItems = true)
        {
            // Refreshes the model only, and the second argument is always false here.
            this.SResourceUsage.RefreshScreen(newItems, false);
        }

        #endregion

        #region AbstractResourceUsage members

        public AlveTra.GridControl.GridControl GetGridControl()
        {
            // Callers receive the model's tree grid, not the native gridControl outlet.
            return this.SResourceUsage.mppTree;
        }

        public ScreenControl GetScreenControl()
        {
            return this.SResourceUsage;
        }

        public void Resize()
        {
            // The scroller is placed first at the split view's current width, then both halves lay
            // themselves out.
            this.vScroller.Frame = new CGRect(this.splitView.Bounds.Width, 0, this.sliderWidth, this.Bounds.Height);

            this.gridControl.Resize();
            this.resourceUsageControl.Resize();
        }

        public void WillBeHide()
        {

        }

        public void WillBeVisible()
        {
        }

        public override void BeforePrint()
        {
            // Sets the cell print flag, saves all four positions, then zeroes them so the output
            // starts at the first row.
            TCell.IsForPrint = true;
            this.lastVScrollBarValue = this.SResourceUsage.vScrollBar.Value;
            this.lastmVScrollBar_Value_Real = this.SResourceUsage.mppTree.mVScrollBar_Value_Real;
            this.lastvScrollBar_Value = this.SResourceUsage.mppTree.vScrollBar_Value;

            this.lastvScroll = this.SResourceUsage.resUsage.vScroll;
            this.SResourceUsage.vScrollBar.Value = 0;
            this.SResourceUsage.mppTree.mVScrollBar_Value_Real = 0;
            this.SResourceUsage.mppTree.vScrollBar_Value = 0;

            this.SResourceUsage.resUsage.vScroll = 0;
        }

        public override void AfterPrint()
        {
            // Restores the values saved in BeforePrint, so the two must be called as a pair.
            TCell.IsForPrint = false;
            this.SResourceUsage.vScrollBar.Value = this.lastVScrollBarValue;
            this.SResourceUsage.mppTree.mVScrollBar_Value_Real = this.lastmVScrollBar_Value_Real;
            this.SResourceUsage.mppTree.vScrollBar_Value = this.lastvScrollBar_Value;

            this.SResourceUsage.resUsage.vScroll = this.lastvScroll;
        }

        public override NSView Print(NSPrintInfo printInfo, MyDocument myDocument = null, bool forExportToImage = false)
        {
			if (forExportToImage)
			{
                // Full content height, made of all rows plus the timescale.
                var totalHeight = this.SResourceUsage.mppTree.TotalHeightOfTheRows + this.SResourceUsage.View.Timescale.Height;
                int totalWidth = 0;

                // The grid width is the sum of all column widths.
                foreach (TColumn tColumn in this.SResourceUsage.mppTree.TColumns)
                {
                    totalWidth += tColumn.Width;
                }

                var grid = new NewGridControl(new CGRect(0, 0, totalWidth, totalHeight), this.SResourceUsage, myDocument, forPrint: true);
                // The chart width is one timescale unit's size times the horizontal scroll range.
                // A unit of 30 with Maximum 40 gives 1200.
                var ganttWidth = GanttUnit.GetUnitSize(this.SResourceUsage.resUsage.mTimescale, myDocument.mppFile.DatePattern, this.SResourceUsage.resUsage.ZoomX) * this.SResourceUsage.resUsage.hScrollBar.Maximum;
                // The chart is created at the origin and then moved to the right of the grid, so
                // the combined view is totalWidth + ganttWidth wide.
                var gantt = new NewResourceUsageControl(new CGRect(0, 0, ganttWidth, totalHeight));
                gantt.Initialize(this.SResourceUsage, myDocument, grid, forPrint: true);

                // The container's height is taken from the grid's frame.
                var view = new CustomPrintView(new CGRect(0, 0, totalWidth + ganttWidth, grid.Frame.Height));
                gantt.Frame = new CGRect(totalWidth, 0, ganttWidth, totalHeight);
                view.AddSubview(grid);
                view.AddSubview(gantt);
                return view;
            }

            // Regular printing uses a print view over the model, sized to the paper.
            return new NSPrintView(this.SResourceUsage, this.SResourceUsage, printInfo, new CGRect(0, 0, printInfo.PaperSize.Width, printInfo.PaperSize.Height));
        }

        public override void GoToID(object mObject, int mID)
        {
            // Both navigation calls pass straight through to the model.
            this.SResourceUsage.GoToID(mObject, mID);
        }

        public override void GoToDate(DateTime date)
        {
            this.SResourceUsage.GoToDate(date);
        }
        #endregion
    }
}
