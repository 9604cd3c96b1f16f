/*
 * Hosts the network diagram view on macOS. An SNetworkDiagram screen object holds the diagram
 * state and its integer vertical scroll bar, the NewNetworkDiagramControl outlet draws it, and a
 * native NSScroller on the right edge shows the vertical position as the scroll bar's Value
 * divided by its Maximum. AwakeFromNib creates the scroller, and Fill, which needs it, binds the
 * current document and wires the scroll and invalidate callbacks. Scroller drags and wheel deltas
 * write the integer Value and fire its change handler, while RefreshRealScroll pushes the
 * diagram's value back into the scroller.
 */
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using Velvario.HPV_Solo.Screens.Network_Diagram;
using AlveTra;
using System.Runtime.InteropServices;

namespace Velvario.ProjectMac
{
    [Register ("NewNetworkDiagramScreen")]
    public class NewNetworkDiagramScreen : AbstractPVScreen, INewScreen {

	    #region Members
	    public SNetworkDiagram SNetworkDiagram;
        /// <summary>
        /// Native vertical scroller created in AwakeFromNib; its FloatValue is the diagram's scroll
        /// Value divided by Maximum, so 0 is the top and 1 the bottom.
        /// </summary>
        NSScroller _vScroller;
        /// <summary>
        /// Scroller width in points, used both when creating the scroller and in Resize to pin it
        /// to the right edge.
        /// </summary>
        private int _sliderWidth = 15;
        /// <summary>
        /// Scroll position and zoom saved by BeforePrint and restored by AfterPrint; they only hold
        /// real values between those two calls.
        /// </summary>
        private int _lastVScrollBarValue, _lastHScrollBarValue, _lastZoom;
        /// <summary>
        /// Token returned by AddObserver in WillBeVisible, kept so WillBeHide can remove that same
        /// observer.
        /// </summary>
        private NSObject NSWindowDidResizeNotificationObject;
        #endregion

        #region  Constructors
        public NewNetworkDiagramScreen (NativeHandle handle) : base (handle)
        {
            Initialize(); 
        }

        [Export ("initWithCoder:")]
        public NewNetworkDiagramScreen (NSCoder coder) : base (coder)
        {
            Initialize();
        }
        
        /// <summary>
        /// Shared by both constructors so the localized view name, the functionality id and the
        /// screen object exist before AwakeFromNib and Fill use them.
        /// </summary>
        void Initialize()
        {
            viewName = AppDelegate.lang.HPVDictionary["kView_Network_Diagram"].ToString();
            screenFunc = MppPlusUtils.ToggleableFunctionalities.networkDiagramScreen;
            SNetworkDiagram = new SNetworkDiagram();
        }
        /// <summary>
        /// Turns a wheel delta from the drawing control into scroller movement. The delta is
        /// divided by a tenth of (Maximum + 1), so Maximum 99 gives a divisor of 10 and deltaY 5
        /// lowers FloatValue by 0.5. The fraction is then mapped back to an integer Value.
        /// </summary>
        private void DeltaYChange(NFloat deltaY)
        {
            var oldValue = SNetworkDiagram.vScrollBarNetwork.Value;
            _vScroller.FloatValue -= (float)(deltaY / ((SNetworkDiagram.vScrollBarNetwork.Maximum + 1) / 10));

            var newValue = (int)(_vScroller.FloatValue * SNetworkDiagram.vScrollBarNetwork.Maximum);
            // The change handler fires only when the integer position really changes, so small
            // deltas that round to the same Value cause no redraw.
            if (oldValue != newValue)
            {
                SNetworkDiagram.vScrollBarNetwork.Value = newValue;
                SNetworkDiagram.vScrollBarNetwork_ValueChanged(this, new EventArgs());
            }
        }

        #endregion
        #region AbstractPVScreen Functions
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            
            // Routes wheel scrolling from the drawing control through DeltaYChange, which moves
            // the native scroller and the diagram together.
            newNetworkDiagramControl.OnDeltaYChanged = DeltaYChange;
            // Placed at the right edge across the full height; Resize recomputes this frame
            // whenever the view size changes.
            _vScroller = new NSScroller(new CGRect(Bounds.Width - _sliderWidth, 0, _sliderWidth, Bounds.Height));
            _vScroller.ScrollerStyle = NSScrollerStyle.Legacy;
            this.AddSubview(_vScroller);
            _vScroller.Enabled = true;
            _vScroller.Target = this;
            _vScroller.FloatValue = 0;
        }
        public void WillBeHide()
        {
            if (NSWindowDidResizeNotificationObject != null) NSNotificationCenter.DefaultCenter.RemoveObserver(NSWindowDidResizeNotificationObject);
        }

        public void WillBeVisible()
        {
            // Subscribes to window resizes by notification name while the screen is shown, keeping
            // the token for removal in WillBeHide.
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
					RibbonButtonEnum.Outline, RibbonButtonEnum.Filter, RibbonButtonEnum.Zoom,
					RibbonButtonEnum.TaskInfo, RibbonButtonEnum.TaskNotes,
					RibbonButtonEnum.SendAsAttachment, RibbonButtonEnum.EmailLink, RibbonButtonEnum.ShareLink, RibbonButtonEnum.ImportResourcePool,
					RibbonButtonEnum.Agile, RibbonButtonEnum.LevelAll , RibbonButtonEnum.LevelResources , RibbonButtonEnum.ClearLevelling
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
        /// Binds the active document and this screen object into the global app state, loads the
        /// active view data into SNetworkDiagram, and then wires the drawing control and the
        /// scroller to it. It relies on AwakeFromNib having created _vScroller.
        /// </summary>
        public void Fill()
        {
            Global.app.mFile = Document.mppFile;
            Global.app.activeView = SNetworkDiagram;
            Global.app.upperView = SNetworkDiagram;

            SNetworkDiagram.View = Document.mppFile.ActiveViewData;
            SNetworkDiagram.View.MinRowHeight = 22;
            SNetworkDiagram.Fill(Document.mppFile, viewName);
            newNetworkDiagramControl.Initialize(SNetworkDiagram, Document, false);
            // The knob covers one step of the range, e.g. Maximum 20 gives a knob 5% of the track.
            _vScroller.KnobProportion = 1 / (float)SNetworkDiagram.vScrollBarNetwork.Maximum;
            // Removing before adding keeps a single handler when Fill runs again, instead of
            // stacking duplicates.
            _vScroller.Activated -= VScrollerActivated;
            _vScroller.Activated += VScrollerActivated;
            SNetworkDiagram.ActionsAfterActivated();

            
            SNetworkDiagram.OnInvalidate = () =>
            {
                this.newNetworkDiagramControl.Invalidate();
            };
            // Same remove-then-add pattern, so repeated Fill calls do not register
            // RefreshRealScroll twice.
            SNetworkDiagram.vScrollBarNetwork.RefreshRealScroll -= RefreshRealScroll;
            SNetworkDiagram.vScrollBarNetwork.RefreshRealScroll += RefreshRealScroll;
            SNetworkDiagram.panelNetwork.Focus();
            // Starts the scroller at the diagram's current position rather than the top, e.g.
            // Value 5 of Maximum 20 gives 0.25.
            _vScroller.FloatValue = (float)SNetworkDiagram.vScrollBarNetwork.Value / (float)SNetworkDiagram.vScrollBarNetwork.Maximum;
            newNetworkDiagramControl.RefreshRealScroll(this, new EventArgs());
            Resize();
        }

        public AlveTra.GridControl.GridControl GetGridControl()
        {
            return null;
        }

        public AlveTra.Screens.ScreenControl GetScreenControl()
        {
            return SNetworkDiagram;
        }

        public override void FillScreen()
        {
            Fill();
        }
        
        public override void Populate(bool newItems = true)
        {
            SNetworkDiagram.RefreshScreen(newItems, false);
        }
        /// <summary>
        /// Moves the diagram to its origin at 100% zoom for printing and remembers the previous
        /// position and zoom. The explicit ValueChanged calls apply the reset scroll values to the
        /// diagram.
        /// </summary>
        public override void BeforePrint()
        {
            _lastVScrollBarValue = SNetworkDiagram.vScrollBarNetwork.Value;
            _lastHScrollBarValue = SNetworkDiagram.hScrollBarNetwork.Value;
            _lastZoom = SNetworkDiagram.panelNetwork.Zoom;
            SNetworkDiagram.vScrollBarNetwork.Value = 0;
            SNetworkDiagram.hScrollBarNetwork.Value = 0;
            SNetworkDiagram.vScrollBarNetwork_ValueChanged(this, new EventArgs());
            SNetworkDiagram.hScrollBarNetwork_ValueChanged(this, new EventArgs());
            SNetworkDiagram.panelNetwork.Zoom = 100;
        }
        /// <summary>
        /// Must follow BeforePrint, which fills the saved fields; it reapplies the scroll values
        /// through their change handlers and then the zoom.
        /// </summary>
        public override void AfterPrint()
        {
            SNetworkDiagram.vScrollBarNetwork.Value = _lastVScrollBarValue;
            SNetworkDiagram.hScrollBarNetwork.Value = _lastHScrollBarValue;
            SNetworkDiagram.vScrollBarNetwork_ValueChanged(this, new EventArgs());
            SNetworkDiagram.hScrollBarNetwork_ValueChanged(this, new EventArgs());
            SNetworkDiagram.panelNetwork.Zoom = _lastZoom;
        }
        /// <summary>
        /// For image export, builds a separate control sized to the whole diagram plus 100 points
        /// in each dimension, so the on-screen control keeps its frame; the local variable shadows
        /// the outlet of the same name. Otherwise the screen object is printed into a page-sized
        /// NSPrintView.
        /// </summary>
        public override NSView Print(NSPrintInfo printInfo, MyDocument myDocument = null, bool forExportToImage = false)
        {
            if (forExportToImage)
            {
                var width = SNetworkDiagram.panelNetwork.networkDiagram.SizePixels.Width + 100;
                var height = SNetworkDiagram.panelNetwork.networkDiagram.SizePixels.Height + 100;
                var newNetworkDiagramControl = new NewNetworkDiagramControl(new CGRect(0,0, width, height));
                newNetworkDiagramControl.Initialize(SNetworkDiagram, myDocument, true);
                var customPrintView = new CustomPrintView(new CoreGraphics.CGRect(0, 0, width, height));
                customPrintView.AddSubview(newNetworkDiagramControl);
                return customPrintView;
            }
            return new NSPrintView(SNetworkDiagram, SNetworkDiagram, printInfo, new CGRect(0, 0, printInfo.PaperSize.Width, printInfo.PaperSize.Height));
        }

        #endregion

        /// <summary>
        /// Handler for the diagram scroll bar's RefreshRealScroll event; recomputes knob size and
        /// position so the native scroller matches the diagram.
        /// </summary>
        void RefreshRealScroll(object sender, EventArgs e)
        {
            _vScroller.KnobProportion = 1 / (float)SNetworkDiagram.vScrollBarNetwork.Maximum;
            _vScroller.FloatValue = (float)SNetworkDiagram.vScrollBarNetwork.Value / (float)SNetworkDiagram.vScrollBarNetwork.Maximum;            
        }
        
        /// <summary>
        /// Reverse of RefreshRealScroll: maps the dragged fraction to an integer Value by
        /// truncation, e.g. 0.49 with Maximum 20 gives 9, then fires the change handler.
        /// </summary>
        public void VScrollerActivated(object sender, EventArgs e)
        {
            int newValue = (int)(_vScroller.FloatValue * SNetworkDiagram.vScrollBarNetwork.Maximum);
            SNetworkDiagram.vScrollBarNetwork.Value = newValue;
            SNetworkDiagram.vScrollBarNetwork_ValueChanged(this, new EventArgs());
        }
        /// <summary>
        /// Sets the scroller frame first, then runs the diagram scroll bar's resize handler, then
        /// lets the drawing control resize.
        /// </summary>
        public void Resize() 
        {
            _vScroller.Frame = new CGRect(Bounds.Width - _sliderWidth, 0, _sliderWidth, Bounds.Height);
            SNetworkDiagram.vScrollBarNetwork_Resize(this, new EventArgs());
            newNetworkDiagramControl.Resize();
        }

        public override void GoToID(object mObject, int mID)
        {
            SNetworkDiagram.GoToID(mObject, mID);
        }

        public override void GoToDate(DateTime date)
        {
            SNetworkDiagram.GoToDate(date);
        }

        #region Outlets
        [Outlet]
        NewNetworkDiagramControl newNetworkDiagramControl { get; set; }

        /// <summary>
        /// Disposes the outlet's native view and clears the reference.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (newNetworkDiagramControl != null)
            {
                newNetworkDiagramControl.Dispose();
                newNetworkDiagramControl = null;
            }
        }
        #endregion
    }
}
