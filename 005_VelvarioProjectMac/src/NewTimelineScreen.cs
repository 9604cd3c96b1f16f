/*
 * Screen that shows the project timeline. An STimeline object holds the timeline data and scroll
 * bars, newTimelineControl draws it, and a vertical NSScroller added in code at the right edge
 * mirrors the timeline's vertical ScrollBar. The scroller and the ScrollBar are kept in step as
 * the fraction Value / Maximum in both directions: scroller drags and wheel deltas from the
 * control set the ScrollBar value, and the ScrollBar's RefreshRealScroll event moves the scroller.
 * AwakeFromNib creates the scroller before Fill, which creates STimeline once, registers it in
 * Global.app and wires the events. Window resizes reach Resize through an observer that
 * WillBeVisible adds and WillBeHide removes.
 */
using System;
using System.Runtime.InteropServices;
using AppKit;
using CoreGraphics;
using Foundation;
using Velvario.HPV_Solo.Sources.Screens.Timeline;
using ValdeTra.Mpp;
using AlveTra;
using AlveTra.GridControl;
using AlveTra.PseudoInteractions;
using AlveTra.Screens;
using ObjCRuntime;
using static MppPlusUtils;
using VelvarioControl = AlveTra.PseudoInteractions.Control;

namespace Velvario.ProjectMac
{
    [Register("NewTimelineScreen")]
    public class NewTimelineScreen : AbstractPVScreen, INewScreen
    {
        // Instance variable;
        public STimeline STimeline;

        // Views
        NSScroller _vScroller;

        // Variables
        private int _sliderWidth = 15;

        // Sliders
        private int _lastVScrollBarValue;
        /// <summary>
        /// Scroll positions saved by BeforePrint and put back by AfterPrint.
        /// </summary>
        private int _lastHScrollBarValue;

        /// <summary>
        /// Shared by Fill and GetScreenControl, so STimeline is created only by whichever of them
        /// runs first.
        /// </summary>
        private bool _shouldInitTimeline = true;

        /// <summary>
        /// Token returned by AddObserver; WillBeHide needs it to remove the resize observer.
        /// </summary>
        private NSObject NSWindowDidResizeNotificationObject;

        // Initializers
        public NewTimelineScreen(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public NewTimelineScreen(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
            // Screen name looked up in the language dictionary; Fill passes it to STimeline.Fill.
            viewName = AppDelegate.lang.HPVDictionary["kView_Timeline"].ToString();
            screenFunc = ToggleableFunctionalities.timelineScreen;
        }

        /// <summary>
        /// Handles a vertical wheel delta from the timeline control. The delta is divided by a
        /// tenth of Maximum + 1 before it is subtracted from the scroller fraction. With Maximum 99
        /// the divisor is 10, so deltaY 1 lowers the fraction by 0.1, about 10 steps toward the
        /// top.
        /// </summary>
        void DeltaYChange(NFloat deltaY)
        {
            var valBeforeChange = (STimeline.vScrollBar as ScrollBar).Value;

            _vScroller.FloatValue =
                    (float)((NFloat)_vScroller.FloatValue - deltaY /
                                ((NFloat)((STimeline.vScrollBar as ScrollBar).Maximum + 1) / 10));

            // The fraction is mapped back to an integer value by truncation, so 0.5 with Maximum
            // 99 gives 49.
            var newVal = (int)((STimeline.vScrollBar as ScrollBar).Maximum * _vScroller.FloatValue);

            // Only a changed value is applied and reported through Vertical_Scroll, so a small
            // delta that truncates to the same value does nothing.
            if (valBeforeChange != newVal)
            {
                (STimeline.vScrollBar as ScrollBar).Value = newVal;
                STimeline.Vertical_Scroll(this, new ScrollEventArgs(newVal));
            }
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Wheel input from the control is routed to DeltaYChange.
            newTimelineControl.OnDeltaYChanged = DeltaYChange;

            // The scroller fills a 15-point strip on the right edge at full height; Resize
            // recomputes this frame later.
            _vScroller = new NSScroller(new CGRect(Bounds.Width - _sliderWidth, 0, _sliderWidth, Bounds.Height));
            // The legacy style keeps the scroller drawn at all times rather than as a fading
            // overlay.
            _vScroller.ScrollerStyle = NSScrollerStyle.Legacy;
            AddSubview(_vScroller);
            _vScroller.Enabled = true;
            _vScroller.Target = this;
            _vScroller.FloatValue = 0;
        }

        /// <summary>
        /// Removes the resize observer if one was added. The token itself is kept, and a later
        /// WillBeVisible overwrites it.
        /// </summary>
        public void WillBeHide()
        {
            if (NSWindowDidResizeNotificationObject != null)
            {
                NSNotificationCenter.DefaultCenter.RemoveObserver(NSWindowDidResizeNotificationObject);
            }
        }

        /// <summary>
        /// Observes NSWindowDidResizeNotification with no sender filter, so resizing any window
        /// calls Resize. Each call adds another observer and overwrites the stored token, so
        /// WillBeHide removes only the most recent one.
        /// </summary>
        public void WillBeVisible()
        {
            NSWindowDidResizeNotificationObject = NSNotificationCenter
                .DefaultCenter
                .AddObserver(
                new NSString("NSWindowDidResizeNotification"),
                ResizeObserver);
        }

        public void ResizeObserver(NSNotification notify)
        {
            Resize();
        }

        /// <summary>
        /// Ribbon buttons this screen turns on; a new list is built on every read.
        /// </summary>
        public override System.Collections.Generic.List<RibbonButtonEnum> EnableButtons
        {
            get
            {
                return new System.Collections.Generic.List<RibbonButtonEnum> {
                    // General
                    RibbonButtonEnum.Zoom,
                    // Dialog boxes
                    RibbonButtonEnum.TaskInfo,
                    RibbonButtonEnum.TaskNotes,
                    RibbonButtonEnum.ProjectInfo,
                    RibbonButtonEnum.ProjectGoals,
                    RibbonButtonEnum.ChangeWorkingTime,
                    RibbonButtonEnum.Baseline,
                    RibbonButtonEnum.MoveProject,
                    // File & Share
                    RibbonButtonEnum.SendAsAttachment,
                    RibbonButtonEnum.EmailLink,
                    // Import & Export
                    RibbonButtonEnum.ImportResourcePool,
                    // Format
                    RibbonButtonEnum.TextStyles,
                    RibbonButtonEnum.Font,
                    RibbonButtonEnum.DateRange,
                    // Edit
                    RibbonButtonEnum.CopyTimeline,
                    // Agile
                    RibbonButtonEnum.Agile,
                    // Leveling
                    RibbonButtonEnum.LevelAll,
                    RibbonButtonEnum.LevelResources,
                    RibbonButtonEnum.ClearLevelling
                };
            }
        }

        /// <summary>
        /// Ribbon buttons this screen turns off, also built fresh on every read.
        /// </summary>
        public override System.Collections.Generic.List<RibbonButtonEnum> DisableButtons
        {
            get
            {
                return new System.Collections.Generic.List<RibbonButtonEnum> {
                    // File & Share
                    RibbonButtonEnum.ExportToExcel,
                    RibbonButtonEnum.Subproject,
                    RibbonButtonEnum.ExportToMyCalendar,
                    RibbonButtonEnum.ShareLink
                };
            }
        }

        public void DisableEvents()
        {
        }

        public void EnableEvents()
        {
        }

        public void Fill()
        {
            // The first call creates STimeline from the active view data. Later calls reuse it and
            // only point it at the current active view data.
            if (_shouldInitTimeline)
            {
                _shouldInitTimeline = false;
                STimeline = new STimeline(Document.mppFile.ActiveViewData);
            }

            // Makes this document and this timeline the app-wide file, active view and upper view.
            Global.app.mFile = Document.mppFile;
            Global.app.activeView = STimeline;
            Global.app.upperView = STimeline;

            STimeline.View = Document.mppFile.ActiveViewData;
            // Rows get a minimum height of 22 before STimeline.Fill runs.
            STimeline.View.MinRowHeight = 22;

            STimeline.Fill(Document.mppFile, viewName);

            // Using callback to draw stuff in control
            newTimelineControl.Initialize(STimeline, Document, false);

            // Initialize vertical scroller
            _vScroller.KnobProportion = (NFloat)
                (1f/(STimeline.vScrollBar as ScrollBar).Maximum);
            // The knob size is the reciprocal of Maximum, for example 0.25 for Maximum 4. Removing
            // the handler before adding it keeps repeated Fill calls from attaching
            // VScrollerActivated twice.
            _vScroller.Activated -= VScrollerActivated; // Just in case
            _vScroller.Activated += VScrollerActivated;

            STimeline.ActionsAfterActivated();

            // Set onInvalidate action for zoom and other stuff
            STimeline.OnInvalidate = delegate
            {
                newTimelineControl.Invalidate();
            };

            // Set onRealScroll event
            (STimeline.vScrollBar as ScrollBar).RefreshRealScroll -= RefreshRealScroll;
            (STimeline.vScrollBar as ScrollBar).RefreshRealScroll += RefreshRealScroll;

            // Refresh real scroll
            _vScroller.FloatValue = (        (float)(STimeline.vScrollBar as ScrollBar).Value /
                (float)(STimeline.vScrollBar as ScrollBar).Maximum);

            // The control syncs its own scroll position after the scroller has been placed at
            // Value / Maximum, for example 30 / 120 = 0.25.
            newTimelineControl.RefreshRealScroll(this, new EventArgs());

            // End
            Resize();
        }

        /// <summary>
        /// The timeline has no grid control, so null is returned.
        /// </summary>
        public GridControl GetGridControl()
        {
            return null;
        }

        /// <summary>
        /// Returns the timeline. On first use it is created from the view in Global.app.mFile.Views
        /// keyed by the Lang entry for kView_Timeline, not from the active view data.
        /// </summary>
        public ScreenControl GetScreenControl()
        {
            if (_shouldInitTimeline)
            {
                _shouldInitTimeline = false;
                STimeline = new STimeline(Global.app.mFile.Views[
                                          Global.app.mFile.Lang
                                            .ValueForKey(
                                            "kView_Timeline"
                                          )]
                );
            }
            return STimeline;
        }

        public override void FillScreen()
        {
            Fill();
        }

        public override void Populate(bool newItems = true)
        {
            STimeline.RefreshScreen(newItems, false);
        }

        /// <summary>
        /// Saves both scroll positions and moves both scroll bars to zero so output starts from the
        /// beginning; AfterPrint puts the saved values back.
        /// </summary>
        public override void BeforePrint()
        {
            _lastVScrollBarValue = (STimeline.vScrollBar as ScrollBar).Value;
            _lastHScrollBarValue = (STimeline.hScrollBar as ScrollBar).Value;

            (STimeline.vScrollBar as ScrollBar).Value = 0;
            (STimeline.hScrollBar as ScrollBar).Value = 0;
        }

        public override void AfterPrint()
        {
            (STimeline.vScrollBar as ScrollBar).Value = _lastVScrollBarValue;
            (STimeline.hScrollBar as ScrollBar).Value = _lastHScrollBarValue;
        }

        public override NSView Print(
            NSPrintInfo printInfo,
            MyDocument myDocument = null,
            bool forExportToImage = false)
        {
            if (forExportToImage)
            {
                // Image export sizes a fresh control to the whole project, 300 points wider than
                // projectWidth, and wraps it in a CustomPrintView, so the on-screen control and
                // its scroll state are not involved.
                var w = STimeline.projectWidth + 300;
                var h = STimeline.projectHeight;

                var gridAndTimelineControl =
                    new NewTimelineControl(
                        new CGRect(0, 0, w, h));

                gridAndTimelineControl.Initialize(STimeline, myDocument, true);

                var imageview =
                    new CustomPrintView(new CGRect(0, 0, w, h));
                imageview.AddSubview(gridAndTimelineControl);

                return imageview;
            }
            else
            {
                // Paper printing hands STimeline to NSPrintView at the paper size; the cast throws
                // if STimeline does not implement IPrintable.
                return new NSPrintView(STimeline, (IPrintable)STimeline, printInfo,
                    new CGRect(0, 0, printInfo.PaperSize.Width, printInfo.PaperSize.Height));
            }
        }

        // This function is called when the ScrollBar has been updated
        // so it refresh the position of the scroller.
        void RefreshRealScroll(object sender, EventArgs e)
        {
            // Same mapping as in Fill: the knob is 1 / Maximum and the position is Value /
            // Maximum. Value 50 of 200 gives 0.25, and because Value is divided by a float the
            // result is not truncated.
            _vScroller.KnobProportion = (NFloat)
                (1f / (STimeline.vScrollBar as ScrollBar).Maximum);
            _vScroller.FloatValue = (float)(
                (STimeline.vScrollBar as ScrollBar).Value /
                (float)(STimeline.vScrollBar as ScrollBar).Maximum);
        }
        /// <summary>
        /// When users drag and move the vertical scroller.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        public void VScrollerActivated(object sender, EventArgs e)
        {
            // Inverse of RefreshRealScroll: the fraction times Maximum, truncated, so 0.333 with
            // Maximum 200 becomes 66. Unlike DeltaYChange, it sets Value only and does not call
            // Vertical_Scroll.
            var newValue = (int)(_vScroller.FloatValue *
                    (STimeline.vScrollBar as ScrollBar).Maximum);
            (STimeline.vScrollBar as ScrollBar).Value = newValue;
        }

        /// <summary>
        /// Keeps the scroller on the right edge. Once STimeline exists, it also refreshes the
        /// scroll bar, resizes the control and re-syncs both scroll positions.
        /// </summary>
        public void Resize()
        {
            _vScroller.Frame = new CGRect(Bounds.Width - _sliderWidth, 0,
                                _sliderWidth, Bounds.Height);


            if (STimeline != null)
            {
                STimeline.isResizing = true;
                STimeline.vScrollBar.Refresh();

                // I have to resize the grid control in corresponding to Bounds.
                newTimelineControl.Resize();

                // Runs after the scroll bar refresh and the control resize, so both syncs read the
                // updated Maximum and Value.
                RefreshRealScroll(this, new EventArgs());
                newTimelineControl.RefreshRealScroll(this, new EventArgs());
            }
        }

        /// <summary>
        /// Navigation requests are passed straight to STimeline.
        /// </summary>
        public override void GoToID(object mObject, int mID)
        {
            STimeline.GoToID(mObject, mID);
        }

        public override void GoToDate(DateTime date)
        {
            STimeline.GoToDate(date);
        }

        [Outlet]
        NewTimelineControl newTimelineControl { get; set; }

        /// <summary>
        /// Disposes the control outlet and sets it to null; a second call does nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (newTimelineControl != null)
            {
                newTimelineControl.Dispose();
                newTimelineControl = null;
            }
        }
    }
}
