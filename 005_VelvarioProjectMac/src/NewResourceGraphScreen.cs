/*
 * Hosts the resource graph view on macOS as a split view whose left and right panes hold two
 * drawing controls, both rendering the same SResourceGraph screen object. AwakeFromNib sets up the
 * split view and the callbacks through which the graph asks the document to show dialogs. Fill
 * then binds the active document, initializes both controls and fills the graph. Resize and Fill
 * record the controls' frames. Image export in Print moves both controls into a print view side by
 * side, and AfterPrint returns them to their panes at the recorded frames.
 */
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using Velvario.HPV_Solo.Screens.Resource_Graph;
using AlveTra;
using AlveTra.Screens;

namespace Velvario.ProjectMac
{
    [Register ("NewResourceGraphScreen")]
    public class NewResourceGraphScreen : AbstractPVScreen, INewScreen {
	    
        #region Members
	    public SResourceGraph SResourceGraph;
        private int _lastVScrollBarValue, _lastHScrollBarValue;
        /// <summary>
        /// Last known frames of the two controls inside the split view, captured by Fill and Resize
        /// and used by AfterPrint to undo the repositioning done by Print.
        /// </summary>
        private CGRect leftFrame, rightFrame;
        private NSObject NSWindowDidResizeNotificationObject;
        private int _sliderWidth = 15;
        #endregion

        #region  Constructors
        public NewResourceGraphScreen (NativeHandle handle) : base (handle)
        {
            Initialize();
        }
        [Export ("initWithCoder:")]
        public NewResourceGraphScreen (NSCoder coder) : base (coder)
        {
            Initialize();
        }
        /// <summary>
        /// Shared by both constructors so the localized view name, the functionality id and the
        /// screen object exist before AwakeFromNib wires callbacks to SResourceGraph.
        /// </summary>
        void Initialize()
        {
            viewName = AppDelegate.lang.HPVDictionary["kView_Resource_Graph"].ToString();
            screenFunc = MppPlusUtils.ToggleableFunctionalities.resourceGraphScreen;
            SResourceGraph = new SResourceGraph();
        }

        #endregion
        #region AbstractPVScreen Functions
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            // Any divider drag calls Resize through the delegate, so both controls lay out again
            // and the recorded frames stay current.
            CustomSplitViewDelegate customSplitViewDelegate = new CustomSplitViewDelegate();
            customSplitViewDelegate.OnResize = () => this.Resize();
            splitView.Delegate = customSplitViewDelegate;
            // Places divider 0 at 200 points, giving the left pane its starting width.
            splitView.SetPositionOfDivider(200, 0);
            // Dialog callbacks are attached once per view load here, not on every Fill.
            SetEvents();
        }
        public void WillBeHide()
        {
            if (NSWindowDidResizeNotificationObject != null) NSNotificationCenter.DefaultCenter.RemoveObserver(NSWindowDidResizeNotificationObject);
        }

        public void WillBeVisible()
        {
            NSWindowDidResizeNotificationObject = NSNotificationCenter.DefaultCenter.AddObserver((NSString)"NSWindowDidResizeNotification", ResizeObserver);
        }
        public void ResizeObserver(NSNotification notify)
        {
            Resize();
        }
        public override List<RibbonButtonEnum> EnableButtons
        {
            get
            {
                return new List<RibbonButtonEnum>()
				{
					RibbonButtonEnum.ImportResourcePool, RibbonButtonEnum.ExportResourcePool, RibbonButtonEnum.ResourceInfo,
					RibbonButtonEnum.ResourceNotes, RibbonButtonEnum.Sort, RibbonButtonEnum.Filter, RibbonButtonEnum.Zoom, RibbonButtonEnum.Agile,
          RibbonButtonEnum.GoTo,
					RibbonButtonEnum.ShareLink, RibbonButtonEnum.Timescale , RibbonButtonEnum.LevelAll , RibbonButtonEnum.LevelResources ,
          RibbonButtonEnum.ClearLevelling
				};
            }
        }
        
        public override List<RibbonButtonEnum> DisableButtons
        {
            get
            {
                return new List<RibbonButtonEnum>()
                {
					RibbonButtonEnum.ExportToExcel, RibbonButtonEnum.Subproject,RibbonButtonEnum.ExportToMyCalendar
				};
            }
        }
        #endregion

        #region INewScreen Functions
        public void DisableEvents()
        {
        }

        public void EnableEvents()
        {
        }
        
        /// <summary>
        /// Binds the active document into the global app state and the screen object, then
        /// initializes and sizes both controls against the same SResourceGraph before filling it.
        /// </summary>
        public void Fill()
        {
            Global.app.mFile = Document.mppFile;
            Global.app.activeView = SResourceGraph;
            Global.app.upperView = SResourceGraph;

            SResourceGraph.View = Document.mppFile.ActiveViewData;
            SResourceGraph.View.MinRowHeight = 22;
            leftControl.Initialize(SResourceGraph, Document, false);
            rightControl.Initialize(SResourceGraph, Document, false);
            Resize();
            SResourceGraph.Fill(Document.mppFile, viewName);
            SResourceGraph.ActionsAfterActivated();
            // Any invalidation of the graph redraws both panes, since both controls draw from the
            // same object.
            SResourceGraph.OnInvalidate = () =>
            {
                this.leftControl.Invalidate();
                this.rightControl.Invalidate();
            };

            leftControl.RefreshRealScroll(this, new EventArgs());
            rightControl.RefreshRealScroll(this, new EventArgs());
            // Frames are recorded again after the scroll refresh so that AfterPrint restores this
            // final layout.
            leftFrame = leftControl.Frame;
            rightFrame = rightControl.Frame;
        }
        
        public AlveTra.GridControl.GridControl GetGridControl()
        {
            return null;
        }

        public ScreenControl GetScreenControl()
        {
            return SResourceGraph;
        }

        public override void FillScreen()
        {
            Fill();
        }
        
        public override void Populate(bool newItems = true)
        {
            SResourceGraph.RefreshScreen(newItems, false);
        }
        public override void BeforePrint()
        {
        }
        /// <summary>
        /// Undoes the image-export layout of Print: restores the frames from the last Fill or
        /// Resize and returns each control to its split view pane, the left one to the first and
        /// the right one to the second.
        /// </summary>
        public override void AfterPrint()
        {
            leftControl.Frame = new CGRect(leftFrame.X, leftFrame.Y, leftFrame.Width, leftFrame.Height);
            rightControl.Frame = new CGRect(rightFrame.X, rightFrame.Y, rightFrame.Width, rightFrame.Height);
            splitView.Subviews[0].AddSubview(leftControl);
            splitView.Subviews[1].AddSubview(rightControl);
        }

        /// <summary>
        /// Page printing uses an NSPrintView over the screen object. Image export instead moves the
        /// live controls: the left one goes to the origin and the right one starts at the left
        /// one's width, so widths 200 and 600 give an 800-wide image as tall as the right control.
        /// AddSubview takes each control out of the split view until AfterPrint puts it back.
        /// </summary>
        public override NSView Print(NSPrintInfo printInfo, MyDocument myDocument = null, bool forExportToImage = false)
        {
            if (!forExportToImage) return new NSPrintView(SResourceGraph, SResourceGraph, printInfo, new CGRect(0, 0, printInfo.PaperSize.Width, printInfo.PaperSize.Height));
            var width = leftControl.Bounds.Width + rightControl.Bounds.Width;
            var height = rightControl.Bounds.Height;
            leftControl.Frame = new CGRect(0, 0, leftControl.Frame.Width, leftControl.Frame.Height);
            rightControl.Frame = new CGRect(leftControl.Frame.Width, 0, rightControl.Frame.Width, rightControl.Frame.Height);
            var customPrintView = new CustomPrintView(new CoreGraphics.CGRect(0, 0, width, height));
            customPrintView.AddSubview(leftControl);
            customPrintView.AddSubview(rightControl);
            return customPrintView;
        }

        /// <summary>
        /// Passes the layout on to both controls and records their resulting frames for AfterPrint.
        /// </summary>
        public void Resize()
        {
            leftControl.Resize();
            rightControl.Resize();
            leftFrame = leftControl.Frame;
            rightFrame = rightControl.Frame;
        }

        public override void GoToID(object mObject, int mID)
        {
            SResourceGraph.GoToID(mObject, mID);
        }

        public override void GoToDate(DateTime date)
        {
            SResourceGraph.GoToDate(date);
        }

        #endregion
        #region Events
        /// <summary>
        /// Connects the graph's requests for resource info, notes, zoom and timescale dialogs to
        /// the hosting document; the zoom callback hands the document's dialog result back to the
        /// graph.
        /// </summary>
        private void SetEvents()
        {
            SResourceGraph.ShowResourceInformation = (resource) =>
            {
                this.Document.ShowResourceInfoDialog(resource, true);
            };
            SResourceGraph.ShowResourceNotes = (resource) =>
            {
                this.Document.ShowResourceNotesDialog(resource, true);
            };
            SResourceGraph.ShowZoomDialog = (unit, viewSize, currentLevel) => 
            {
                return this.Document.ShowZoomResourceGraph(unit, viewSize, currentLevel);
            };
            SResourceGraph.ShowResourceGraphTimescale = () =>
            {
                Document.ShowResourceGraphTimescale(SResourceGraph.resGraph.mTimescale);
            };
        }
        #endregion

        #region Outlets
        [Outlet]
        NewResourceGraphLeftControl leftControl { get; set; }

        [Outlet]
        NewResourceGraphRightControl rightControl { get; set; }

        [Outlet]
        NSSplitView splitView { get; set; }

        /// <summary>
        /// Disposes each outlet's native view and clears its reference.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (rightControl != null)
            {
                rightControl.Dispose();
                rightControl = null;
            }
            if (leftControl != null)
            {
                leftControl.Dispose();
                leftControl = null;
            }
            if (splitView != null)
            {
                splitView.Dispose();
                splitView = null;
            }
        }
        #endregion
    }
}
