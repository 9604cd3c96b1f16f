/*
 * Hosts the task usage screen: a horizontal scroller along the bottom edge, a drawing view above
 * it and a time scale view across the top, all driven by one shared STaskUsage model. The native
 * scroller and the model's ScrollBar are kept in step in both directions. The model's invalidate
 * callback repaints both child views. Mouse input is passed to the child views, and wheel input
 * becomes scroll changes. Initialize must run after the frame is set, because child frames are
 * derived from Bounds, and before Invalidate or any input handling.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using Velvario.HPV_Solo.Screens.Task_Usage;
using AlveTra;
using AlveTra.PseudoInteractions;
using System.Runtime.InteropServices;
using Velvario.ProjectMac;

namespace Velvario.ProjectMac
{
    [Register("NewTaskUsageControl")]
    public class NewTaskUsageControl : NSView
    {

        #region Variables & Properties

        public STaskUsage STaskUsage;
        /// <summary>
        /// Height of the scroller strip in points; it is set to 0 in print mode so the usage view
        /// starts at the bottom edge.
        /// </summary>
        int sliderHeight = 15;

        NSScroller hScroller;
        MyDocument document;
        NewTaskUsageView taskUsageView;
        NewTimeScaleTaskUsage timeScaleView;
        NewGridControl gridView;

        NSTrackingArea trackingArea;
        public Action<NFloat> OnDeltaYChanged;

        #endregion

        #region Initializers

        public NewTaskUsageControl() { }
        public NewTaskUsageControl(NativeHandle handler) : base(handler) { }
        public NewTaskUsageControl(NSCoder coder) : base(coder) { }

        public NewTaskUsageControl(CGRect rect) : base(rect) { }

        /// <summary>
        /// Setup runs once, guarded by document still being null; later calls only refresh the knob
        /// size from the model's current Maximum. In print mode no scroller, tracking area,
        /// invalidate hook or zoom callback is created.
        /// </summary>
        public void Initialize(STaskUsage sTaskUsage, MyDocument document, NewGridControl gridView, bool forPrint = false)
        {
            if (this.document == null)
            // eseguo la prima volta sola
            {

                this.document = document;
                STaskUsage = sTaskUsage;
                this.gridView = gridView;

                AcceptsTouchEvents = true;

                WantsLayer = true;
                Layer.BorderWidth = 1;
                Layer.BorderColor = NSColor.Black.CGColor;

                int width = (int)Bounds.Width;

                if (forPrint) { sliderHeight = 0; }

                //CREO LA SLIDE BAR
                if (!forPrint)
                {
                    // AppKit's origin is bottom-left, so y 0 places the scroller along the bottom
                    // edge.
                    hScroller = new NSScroller(new CGRect(0, 0, width, sliderHeight));
                    hScroller.ScrollerStyle = NSScrollerStyle.Legacy;

                    AddSubview(hScroller);
                    hScroller.Enabled = true;

                    hScroller.Target = this;
                    // The knob size is the reciprocal of the model maximum, so Maximum 20 gives a
                    // knob 0.05 of the track.
                    hScroller.KnobProportion = (1f / (STaskUsage.hScrollBarTaskUsage as ScrollBar).Maximum);

                    hScroller.Activated += (object sender, EventArgs e) =>
                    {
                        // Maps the knob position, 0 to 1, onto the range -5 to Maximum. With
                        // Maximum 100 and the knob at 0.5, 0.5 * 105 = 52.5 truncates to 52, minus
                        // 5 gives 47.
                        var value = (int)(hScroller.FloatValue * ((STaskUsage.hScrollBarTaskUsage as ScrollBar).Maximum + 5)) - 5;

                        (STaskUsage.hScrollBarTaskUsage as ScrollBar).RaiseEvents = true;
                        (STaskUsage.hScrollBarTaskUsage as ScrollBar).Value = value;
                    };

                    (STaskUsage.hScrollBarTaskUsage as ScrollBar).RefreshRealScroll += (object sender, EventArgs e) =>
                    {
                        // This is the reverse direction: when the model scroll bar reports a
                        // change, the knob moves to Value / Maximum, so Value 25 of 100 places it
                        // at 0.25.
                        hScroller.KnobProportion = 1f / (STaskUsage.hScrollBarTaskUsage as ScrollBar).Maximum;
                        hScroller.FloatValue = (float)(STaskUsage.hScrollBarTaskUsage as ScrollBar).Value / (float)(STaskUsage.hScrollBarTaskUsage as ScrollBar).Maximum;
                    };
                    // Lets the model request a repaint of both child views through Invalidate.
                    sTaskUsage.panelTaskUsage.OnInvalidate = () =>
                    {
                        Invalidate();
                    };
                }

                // The usage view spans from the top of the scroller to the top edge. The time
                // scale view, added after it, overlaps its top strip of mTimescale.Height points.
                taskUsageView = new NewTaskUsageView(new CGRect(0, sliderHeight, width, Bounds.Height - sliderHeight));
                taskUsageView.Initialize(sTaskUsage, document, forPrint);
                AddSubview(taskUsageView);

                timeScaleView = new NewTimeScaleTaskUsage(new CGRect(0, Bounds.Height - STaskUsage.taskUsage.mTimescale.Height, width, STaskUsage.taskUsage.mTimescale.Height));
                timeScaleView.Initialize(STaskUsage, document, forPrint);
                AddSubview(timeScaleView);


                if (!forPrint)
                {
                    // Tracks the visible rect, so MouseMoved receives moves without a button
                    // pressed.
                    trackingArea = new NSTrackingArea(Bounds, NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.CursorUpdate | NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.InVisibleRect, this, null);
                    AddTrackingArea(trackingArea);

                    // Zoom requests from the model are passed to the document with a false final
                    // flag.
                    STaskUsage.ShowUsageZoom = (timescale, datePattern, tasks, earliestStart, projectFinish, widthZoom, usage) =>
                    {
                        return document.ShowZoom(timescale, datePattern, tasks, earliestStart, projectFinish, widthZoom, usage, false);
                    };
                }
            }

            if (!forPrint)
            {
                // Runs on every call, including repeats after the first setup, so a changed
                // Maximum resizes the knob.
                hScroller.KnobProportion = (1f / (STaskUsage.hScrollBarTaskUsage as ScrollBar).Maximum);
            }

        }

        #endregion
        #region Resize

        /// <summary>
        /// Skipped until Initialize has created the child views. It repeats the layout from
        /// Initialize, except that the usage view is one point taller here.
        /// </summary>
        public void Resize()
        {
            if (taskUsageView != null && timeScaleView != null)
            {
                int width = (int)Bounds.Width;
                hScroller.Frame = new CGRect(0, 0, width, sliderHeight);

                taskUsageView.Frame = new CGRect(0, sliderHeight, width, Bounds.Height - sliderHeight + 1);
                taskUsageView.Resize();

                timeScaleView.Frame = new CGRect(0, Bounds.Height - STaskUsage.taskUsage.mTimescale.Height, width, STaskUsage.taskUsage.mTimescale.Height);
                timeScaleView.Resize();
            }
        }

        #endregion
        #region Invalidate

        /// <summary>
        /// Precondition: Initialize has created both child views.
        /// </summary>
        public void Invalidate()
        {
            taskUsageView.Invalidate();
            timeScaleView.Invalidate();
        }

        #endregion

        #region Mouse and KeyBoard Events

        /// <summary>
        /// When true, mouse up, mouse move and wheel handling stop right after the base call.
        /// </summary>
        public bool DisableEvents { get; set; } = false;

        public override void MouseUp(NSEvent theEvent)
        {
            base.MouseUp(theEvent);
            if (DisableEvents) return;

            RemoveAllToolTips();
            // Time scale clicks are handled only while the grid has no EditControl.
            if (gridView.EditControl == null)
            {
                timeScaleView.MouseUpLogic(theEvent);
            }
        }

        public override void MouseMoved(NSEvent theEvent)
        {
            base.MouseMoved(theEvent);
            if (DisableEvents) return;

            timeScaleView.MouseMoveLogic(theEvent);
            taskUsageView.MouseMoveLogic(theEvent);
        }

        public override void ScrollWheel(NSEvent theEvent)
        {
            base.ScrollWheel(theEvent);
            if (DisableEvents) return;

            nfloat deltaX = theEvent.DeltaX;
            // Deltas of 0.1 or less on an axis are ignored. Each axis is checked separately, so a
            // diagonal gesture can drive both in one event.
            if (Math.Abs(deltaX) > 0.1)
            {
                DeltaXChanged(deltaX);
            }

            nfloat deltaY = theEvent.DeltaY;
            if (Math.Abs(deltaY) > 0.1)
            {
                DeltaYChanged(deltaY);
            }
        }

        /// <summary>
        /// Moves the knob against the gesture by deltaX / (2 * Maximum) and writes the model only
        /// when the whole-number position changes. With Maximum 50 and deltaX 4, the knob drops by
        /// 0.04 and Value becomes knob * 50, truncated. Unlike the scroller drag, no -5 offset is
        /// applied.
        /// </summary>
        void DeltaXChanged(nfloat deltaX)
        {
            int value = (STaskUsage.hScrollBarTaskUsage as ScrollBar).Value;
            hScroller.FloatValue -= (float)(deltaX / ((STaskUsage.hScrollBarTaskUsage as ScrollBar).Maximum * 2));
            int newValue = (int)(hScroller.FloatValue * (STaskUsage.hScrollBarTaskUsage as ScrollBar).Maximum);
            if (value != newValue)
            {
                (STaskUsage.hScrollBarTaskUsage as ScrollBar).RaiseEvents = true;
                (STaskUsage.hScrollBarTaskUsage as ScrollBar).Value = newValue;
            }
        }

        /// <summary>
        /// Vertical scrolling is left to whoever sets OnDeltaYChanged; nothing happens when it is
        /// unset.
        /// </summary>
        void DeltaYChanged(nfloat deltaY)
        {
            OnDeltaYChanged?.Invoke(deltaY);
        }
        #endregion

    }
}
