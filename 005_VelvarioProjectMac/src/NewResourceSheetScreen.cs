/*
 * Hosts a resource sheet grid inside a native Mac view and keeps a separate native vertical
 * scroller in step with the scroll bar of the SResourceSheet model. AwakeFromNib builds the
 * scroller and hooks the grid callbacks. Fill then binds the document's file and active view data
 * to the model, initializes the native grid, and wires scroll and repaint events in both
 * directions. Scroll positions map between the model's integer range 0..Maximum and the scroller's
 * 0..1 float value. BeforePrint and AfterPrint must run as a pair, because the first zeroes scroll
 * positions that only the second restores.
 */
using Foundation;
using AppKit;
using System;
using CoreGraphics;
using System.Collections.Generic;
using Velvario.HPV_Solo.Screens.Resource_Sheet;
using AlveTra.GridControl;
using AlveTra.Screens;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
    [Register("NewResourceSheetScreen")]
    public partial class NewResourceSheetScreen : AbstractPVScreen, INewScreen
    {
        /// <summary>
        /// Model behind the native grid. It is created in Init, so it exists before AwakeFromNib
        /// and Fill use it.
        /// </summary>
        public SResourceSheet SResourceSheet;

        public ScreenControl GetScreenControl()
        {
            return this.SResourceSheet;
        }

        /// <summary>
        /// Width in points of the native vertical scroller placed at the right edge of the grid.
        /// </summary>
        private int sliderWidth = 15;
        /// <summary>
        /// Native scroller that mirrors SResourceSheet.vScrollBar. It is created in AwakeFromNib,
        /// so any method that touches it needs that call to have run first.
        /// </summary>
        private NSScroller vScroller;
        /// <summary>
        /// Token returned by AddObserver in WillBeVisible, kept so that WillBeHide can unregister
        /// the same observer.
        /// </summary>
        private NSObject NSWindowDidResizeNotificationObject;

        /// <summary>
        /// Scroll positions saved by BeforePrint and written back by AfterPrint.
        /// </summary>
        private int lastVScrollBarValue;
        private int lastmVScrollBar_Value_Real;
        private int lastvScrollBar_Value;

        /// <summary>
        /// Ribbon buttons turned on while this screen is active. EnableButtons returns this same
        /// list instance on every call.
        /// </summary>
        protected List<RibbonButtonEnum> _enableButtons = new List<RibbonButtonEnum> { 
                RibbonButtonEnum.Paste,
                RibbonButtonEnum.Cut,
                RibbonButtonEnum.Copy,
                RibbonButtonEnum.SelectAll,

                RibbonButtonEnum.Sort,
                RibbonButtonEnum.Filter,
                RibbonButtonEnum.Tables,

                RibbonButtonEnum.InsertColumn,
                RibbonButtonEnum.ResourceInfo,
                RibbonButtonEnum.ResourceNotes,
                RibbonButtonEnum.DeleteResource,
                RibbonButtonEnum.InsertResource,
                
                RibbonButtonEnum.ImportResourcePool,
                RibbonButtonEnum.ExportResourcePool,

                RibbonButtonEnum.GoTo,
                RibbonButtonEnum.SendAsAttachment,
                RibbonButtonEnum.EmailLink,
                RibbonButtonEnum.ShareLink,
                RibbonButtonEnum.Find,
                RibbonButtonEnum.AutoFilter,
                RibbonButtonEnum.CustomFields,

				RibbonButtonEnum.Font,
                RibbonButtonEnum.TextStyles,

                RibbonButtonEnum.Group,
                RibbonButtonEnum.Agile,
                RibbonButtonEnum.LevelAll,
                RibbonButtonEnum.LevelResources,
                RibbonButtonEnum.ClearLevelling,
                RibbonButtonEnum.Fill
        };

        public NewResourceSheetScreen(NativeHandle handle) : base(handle)
        {
            this.Init();
        }

        [Export("initWithCoder:")]
        public NewResourceSheetScreen(NSCoder coder) : base(coder)
        {
            this.Init();
        }

        public NewResourceSheetScreen(CGRect rect) : base(rect)
        {
            this.Init();
        }

        public virtual void Init()
        {
            // The view name is looked up in the localized dictionary and is later passed to
            // SResourceSheet.Fill.
            this.viewName = AppDelegate.lang.HPVDictionary["kView_Resource_Sheet"].ToString();
            this.screenFunc = MppPlusUtils.ToggleableFunctionalities.resourceSheetScreen;
            this.SResourceSheet = new SResourceSheet();
            // When the model asks for a resource's info or notes, the matching document dialog
            // opens for that resource.
            this.SResourceSheet.ShowResourceInfo = delegate (ValdeTra.Mpp.Resource resource)
            {
                this.Document.ShowResourceInfoDialog(resource, true);
            };
            this.SResourceSheet.ShowResourceInfoNotes = delegate (ValdeTra.Mpp.Resource resource)
            {
                this.Document.ShowResourceNotesDialog(resource, true);
            };
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Wheel or trackpad deltas from the grid move the native scroller through
            // DeltaYChange.
            this.gridControl.OnDeltaYChanged = DeltaYChange;
            this.gridControl.OnEditControlChanged = delegate ()
            {
                // The scroller is disabled while a cell is being edited, which matches
                // DeltaYChange ignoring deltas during editing.
                this.vScroller.Enabled = this.gridControl.EditControl == null;
            };

            // The scroller sits just right of the grid and spans the full height of this view.
            // Resize recomputes the same frame.
            this.vScroller = new NSScroller(new CGRect(this.gridControl.Bounds.Width, 0, this.sliderWidth, this.Bounds.Height));
            this.vScroller.ScrollerStyle = NSScrollerStyle.Legacy;
            this.AddSubview(this.vScroller);

            this.vScroller.Enabled = true;
            this.vScroller.Target = this;
            this.vScroller.FloatValue = 0;

            // Resort and refilter requests from the grid are carried out on the document.
            this.SResourceSheet.gridControl.ResortRefilterAllItems = delegate ()
            {
                Document.ResortRefilterAllItems(true);
            };
        }

        /// <summary>
        /// Unregisters the resize observer added by WillBeVisible, if one was ever added.
        /// </summary>
        public void WillBeHide()
        {
            if (this.NSWindowDidResizeNotificationObject != null)
            {
                NSNotificationCenter.DefaultCenter.RemoveObserver(this.NSWindowDidResizeNotificationObject);
            }
        }

        public void WillBeVisible()
        {
            // Each call registers a new observer for resize notifications from any window, since
            // the object is null. It overwrites the stored token, so calls should be balanced with
            // WillBeHide.
            this.NSWindowDidResizeNotificationObject = NSNotificationCenter.DefaultCenter.AddObserver(new NSString("NSWindowDidResizeNotification"), new Action<NSNotification>(this.ResizeObserver), null);
        }

        public void ResizeObserver(NSNotification notify)
        {
            this.Resize();
        }

        /// <summary>
        /// The grid lays itself out first, then the scroller is placed at the grid's new width.
        /// </summary>
        public void Resize()
        {
            this.gridControl.Resize();
            this.vScroller.Frame = new CGRect(this.gridControl.Bounds.Width, 0, this.sliderWidth, this.Bounds.Height);
        }

		/// <summary>
		/// Converts a scroll delta into a new model scroll value. With Maximum 100, the scroller at
		/// 0.5 and deltaY 10, the position becomes 0.5 - 10/200 = 0.45, and (int)(0.45 * 100) = 45.
		/// Dividing by Maximum * 2 makes one delta unit move half a value step.
		/// </summary>
		private void DeltaYChange(nfloat deltaY)
		{
            if(this.gridControl.EditControl != null)
            {
                return;
            }
            // This value is read before the scroller moves, so the model is written only when the
            // truncated value actually changes.
            int lastValue = this.SResourceSheet.vScrollBar.Value;
            this.vScroller.FloatValue = (float)(this.vScroller.FloatValue - deltaY / (this.SResourceSheet.vScrollBar.Maximum * 2));
            int newValue = (int)(this.vScroller.FloatValue * this.SResourceSheet.vScrollBar.Maximum);

			if (lastValue != newValue)
			{
                this.SResourceSheet.vScrollBar.RaiseEvents = true;
                this.SResourceSheet.vScrollBar.Value = newValue;
            }
		}

		//----------------------------------------------------------------------
		/// <summary>
		/// Enables. / Disables. buttons for the screen.
		/// </summary>
		public override List<RibbonButtonEnum> EnableButtons
        {
            get
            {
                return this._enableButtons;
            }
        }

        /// <summary>
        /// A new list is built on every get, so changing the returned list does not affect later
        /// calls.
        /// </summary>
        public override List<RibbonButtonEnum> DisableButtons
        {
            get
            {
                return new List<RibbonButtonEnum> { RibbonButtonEnum.Subproject, RibbonButtonEnum.ExportToMyCalendar };
            }
        }

        //----------------------------------------------------------------------
        /// <summary>
        /// Filling screen variables and data for populating for the first time.
        /// </summary>
        public override void FillScreen()
        {
            // Only refreshes the model through Populate. Fill, which binds the file and wires
            // events, is not called from here.
            this.Populate();
        }

        //----------------------------------------------------------------------
        /// <summary>
        /// Populateing the screen.
        /// </summary>
        public override void Populate(bool newItems = true)
        {
            // newItems is passed straight through, and the second argument is always false here.
            this.SResourceSheet.RefreshScreen(newItems, false);
        }

        //----------------------------------------------------------------------
        /// <summary>
        /// Filling the screen.
        /// </summary>
        public void Fill()
        {
            // Any open cell editor is removed before the grid is rebuilt.
            if (this.gridControl.EditControl != null)
            {
                this.gridControl.RemoveEditControl();
            }

            // Native frame size, truncated to whole pixels when the model grid is sized from it
            // below.
            var frameH = this.gridControl.Frame.Width;
            var frameV = this.gridControl.Frame.Height;

            // Points the shared global state at this document's file and this screen's model.
            AlveTra.Global.app.mFile = this.Document.mppFile;
            AlveTra.Global.app.activeView = this.SResourceSheet;
            AlveTra.Global.app.upperView = this.SResourceSheet;
            this.SResourceSheet.gridControl.Size = new AlveTra.PseudoDrawing.Size((int)frameH, (int)frameV);

            this.SResourceSheet.View = this.Document.mppFile.ActiveViewData;
            // Rows get a minimum height of 22 before the model fills them.
            this.SResourceSheet.View.MinRowHeight = 22;
            this.SResourceSheet.Fill(this.Document.mppFile, this.viewName);

            this.gridControl.Initialize(this.SResourceSheet, this.Document, false);

            // The knob covers one value step of the track. With Maximum 50, it takes 1/50 = 0.02
            // of the track.
            this.vScroller.KnobProportion = (nfloat)(1.0f / this.SResourceSheet.vScrollBar.Maximum);

            // uvolnit listener
            this.vScroller.Activated -= VScrollerActivated;
            // Removing the handler before adding it keeps exactly one attached, however often Fill
            // runs.
            this.vScroller.Activated += VScrollerActivated;

            this.SResourceSheet.ActionsAfterActivated();

            // Repaint requests from the model are forwarded to the native grid.
            SResourceSheet.OnInvalidate = () =>
            {
                this.gridControl.Invalidate();
            };

            // Same remove-then-add pattern, this time for the model-to-scroller direction.
            this.SResourceSheet.vScrollBar.RefreshRealScroll -= this.RefreshRealScroll;
            this.SResourceSheet.vScrollBar.RefreshRealScroll += this.RefreshRealScroll;
            this.SResourceSheet.gridControl.Focus();

            // Positions the scroller for the current grid width before its value is set.
            this.Resize();

            // Syncs the scroller to the model's current position. For example, value 30 of Maximum
            // 120 gives 0.25.
            this.vScroller.FloatValue = (float)this.SResourceSheet.vScrollBar.Value / (float)this.SResourceSheet.vScrollBar.Maximum;
        }

        /// <summary>
        /// Handler for the model's RefreshRealScroll event. It recomputes the knob size and
        /// position from the model's Value and Maximum.
        /// </summary>
        private void RefreshRealScroll(object sender, EventArgs e)
        {
            this.vScroller.KnobProportion = (nfloat)(1.0f / this.SResourceSheet.vScrollBar.Maximum);
            this.vScroller.FloatValue = (float)this.SResourceSheet.vScrollBar.Value / (float)this.SResourceSheet.vScrollBar.Maximum;
        }

        /// <summary>
        /// The scroller's 0..1 position is scaled back to the model range. For example, 0.4 with
        /// Maximum 80 gives 32.
        /// </summary>
        public void VScrollerActivated(object sender, EventArgs e)
        {
            int newValue = (int)(this.vScroller.FloatValue * this.SResourceSheet.vScrollBar.Maximum);
            this.SResourceSheet.vScrollBar.RaiseEvents = true;
            this.SResourceSheet.vScrollBar.Value = newValue;
        }

        public override void BeforePrint()
        {
            // The static print flag applies to all cells, and AfterPrint clears it.
            TCell.IsForPrint = true;
            this.lastVScrollBarValue = this.SResourceSheet.vScrollBar.Value;
            this.lastmVScrollBar_Value_Real = this.SResourceSheet.gridControl.mVScrollBar_Value_Real;
            this.lastvScrollBar_Value = this.SResourceSheet.gridControl.vScrollBar_Value;
            // Zeroing all three positions makes the printout start from the first row.
            this.SResourceSheet.vScrollBar.Value = 0;
            this.SResourceSheet.gridControl.mVScrollBar_Value_Real = 0;
            this.SResourceSheet.gridControl.vScrollBar_Value = 0;
        }

        /// <summary>
        /// Restores exactly the values saved by BeforePrint, so it only makes sense after that
        /// call.
        /// </summary>
        public override void AfterPrint()
        {
            TCell.IsForPrint = false;
            this.SResourceSheet.vScrollBar.Value = this.lastVScrollBarValue;
            this.SResourceSheet.gridControl.mVScrollBar_Value_Real = this.lastmVScrollBar_Value_Real;
            this.SResourceSheet.gridControl.vScrollBar_Value = this.lastvScrollBar_Value;
        }

        public override NSView Print(NSPrintInfo printInfo, MyDocument myDocument = null, bool forExportToImage = false)
        {
			if (forExportToImage)
			{
                // For image export, the view covers all rows plus the timescale height, not just
                // the visible part.
                var totalHeight = this.SResourceSheet.gridControl.TotalHeightOfTheRows + this.SResourceSheet.View.Timescale.Height;
				int totalWidth = 0;

				// The width is the sum of all column widths, for example 100 + 150 + 80 = 330.
				foreach (TColumn tColumn in this.SResourceSheet.gridControl.TColumns)
				{
					totalWidth += tColumn.Width;
				}

				return new NewGridControl(new CGRect(0, 0, totalWidth, totalHeight), this.SResourceSheet, myDocument, forPrint: true);
            }

            // Otherwise, a print view sized to the paper given in printInfo is returned.
            return new NSPrintView(this.SResourceSheet, this.SResourceSheet, printInfo, new CGRect(0, 0, printInfo.PaperSize.Width, printInfo.PaperSize.Height));
        }

        #region AbstractScreen members

        /// <summary>
        /// Returns the model's grid, not the native gridControl outlet.
        /// </summary>
        public AlveTra.GridControl.GridControl GetGridControl()
        {
            return this.SResourceSheet.gridControl;
        }

        /// <summary>
        /// Sets the native grid's DisableEvents flag, and EnableEvents clears it.
        /// </summary>
        public void DisableEvents()
        {
            this.gridControl.DisableEvents = true;
        }

        public void EnableEvents()
        {
            this.gridControl.DisableEvents = false;
        }

        public override void GoToID(object mObject, int mID)
        {
            this.SResourceSheet.GoToID(mObject, mID);
        }

        #endregion
    }
}
