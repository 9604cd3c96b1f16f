/*
 * Hosts the team planner screen: a vertical scroller on the right edge, a planner drawing view
 * below the time scale, and a time scale view across the top, all driven by one STeamPlanner and
 * its TeamPlannerControl. Initialize connects the control's callbacks for tooltips, focus, task
 * info, zoom and context menus to AppKit and the document. It also relays the planner view's
 * scroll deltas through this control's own OnDeltaXChanged and OnDeltaYChanged. Mouse up and move
 * go to the time scale and right clicks go to the control. When live resizing ends, the view gets
 * a new tracking area and a relayout.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using Velvario.HPV_Solo.Screens.Team_Planner;
using ValdeTra.Mpp;
using Velvario.ProjectMac.ContextMenus.ContextMenusForGantt;

namespace Velvario.ProjectMac
{
    [Register("NewTeamPlannerControl")]
    public class NewTeamPlannerControl : NSView
    {
        #region Variables & Properties

        public STeamPlanner sTeamPlanner;
        public TeamPlannerControl teamPlannerControl;
        public bool DisableEvents { get; set; } = false;
        /// <summary>
        /// Width of the right-edge scroller; it is set to 0 in print mode, so the child views take
        /// the full width.
        /// </summary>
        int sliderWidth = 15;

        public NSScroller vScroller;

        MyDocument document;
        NewTeamPlannerView teamPlannerView;
        NewTimeScaleTeamPlanner timeScaleView;

        /// <summary>
        /// The last right mouse down event, kept because ShowContextMenu needs an event to pop the
        /// menu against.
        /// </summary>
        NSEvent lastEvent;
        NSTrackingArea trackingArea;

        public Action<nfloat> OnDeltaYChanged;
        public Action<nfloat> OnDeltaXChanged;

        #endregion

        #region Initializers

        public NewTeamPlannerControl() { }
        public NewTeamPlannerControl(NativeHandle handler) : base(handler) { }
        public NewTeamPlannerControl(NSCoder coder) : base(coder) { }

        public NewTeamPlannerControl(CGRect rect) : base(rect) { }

        /// <summary>
        /// Returning true lets OnFocus make this view first responder.
        /// </summary>
        public override bool AcceptsFirstResponder()
        {
            return true;
        }

        /// <summary>
        /// Setup is guarded by document being null, so it happens once; later calls only refresh
        /// the knob size. Print mode skips the scroller, the callbacks and the tracking area.
        /// </summary>
        public void Initialize(STeamPlanner sTeamPlanner, MyDocument document, bool forPrint = false)
        {
            if (this.document == null)
            // eseguo la prima volta sola
            {
                this.document = document;
                this.sTeamPlanner = sTeamPlanner;
                teamPlannerControl = sTeamPlanner.teamPlannerControl;

                AcceptsTouchEvents = true;

                WantsLayer = true;

                int width = (int)Bounds.Width;
                int height = (int)Bounds.Height;

                if (forPrint) { sliderWidth = 0; }

                if(!forPrint)
                {
                    // Placed at x = width - 15 and spans the full height; Resize repositions it
                    // after size changes.
                    vScroller = new NSScroller(new CGRect(width - (sliderWidth), 0, (sliderWidth), height));
                    vScroller.ScrollerStyle = NSScrollerStyle.Legacy;

                    AddSubview(vScroller);
                    vScroller.Enabled = true;

                    vScroller.Target = this;

                    vScroller.Activated += (object sender, EventArgs e) =>
                    {
                        // Uses the same mapping as the task usage scroller: the knob's 0 to 1
                        // spreads over -5 to Maximum. With Maximum 40, a knob at 0.25 gives 0.25 *
                        // 45 = 11.25, truncated to 11, minus 5 = 6.
                        int value = (int)(vScroller.FloatValue * (sTeamPlanner.vScrollBar.Maximum + 5)) -5;

                        sTeamPlanner.vScrollBar.RaiseEvents = true;
                        sTeamPlanner.vScrollBar.Value = value;
                    };
                }

                // The planner view stops below the time scale, so the two do not overlap; both
                // leave out the scroller width.
                teamPlannerView = new NewTeamPlannerView(new CGRect(0, 0, width - sliderWidth, Bounds.Height - teamPlannerControl.gantt.mTimescale.Height));
                teamPlannerView.Initialize(sTeamPlanner, document, teamPlannerControl, forPrint, false);
                AddSubview(teamPlannerView);

                timeScaleView = new NewTimeScaleTeamPlanner(new CGRect(0, Bounds.Height - teamPlannerControl.gantt.mTimescale.Height, width - sliderWidth, teamPlannerControl.gantt.mTimescale.Height));
                timeScaleView.Initialize(sTeamPlanner, document, forPrint);
                AddSubview(timeScaleView);

                if (!forPrint)
                {
                    // Blank text keeps any current tooltip; other text replaces all existing
                    // tooltips with one view-wide tooltip.
                    teamPlannerControl.AddToolTip = (panel, text) =>
                    {
                        if (string.IsNullOrWhiteSpace(text))
                            return;
                        RemoveAllToolTips();
                        ToolTip = text;
                    };

                    teamPlannerControl.RemoveToolTip = () =>
                    {
                        RemoveAllToolTips();
                    };

                    // Makes this view take keyboard input in its window; the null check covers a
                    // view not yet in a window.
                    teamPlannerControl.OnFocus = () =>
                    {
						Window?.MakeFirstResponder(this);
						this.BecomeFirstResponder();
                    };

                    teamPlannerControl.OnShowTaskInfoDialog = (task) =>
                    {
                        // SwitchFill is raised only around the dialog call.
                        AlveTra.Global.app.SwitchFill = true;
                        document.ShowTaskInfoDialog(task, true);
                        AlveTra.Global.app.SwitchFill = false;
                    };

                    teamPlannerControl.ShowZoomGantt = (timescale, datePattern, tasks, earliestStart, projectFinish, widthZoom, usage) =>
                    {
                        return document.ShowZoom(timescale, datePattern, tasks, earliestStart, projectFinish, widthZoom, usage, false);
                    };

                    teamPlannerControl.ShowContextMenu = () =>
                    {
                        // A new menu is built for each request and shown against lastEvent, so it
                        // depends on RightMouseDown having stored an event first.
                        var menu = new ContextMenuForTeamPlannerGantt(document);
                        NSMenu.PopUpContextMenu(menu, lastEvent, this);
                    };

                    // The lambdas read this control's delegates at call time, so handlers assigned
                    // after Initialize still receive the deltas.
                    teamPlannerView.OnDeltaXChanged = delta => OnDeltaXChanged?.Invoke(delta);
                    teamPlannerView.OnDeltaYChanged = delta => OnDeltaYChanged?.Invoke(delta);
                    var options = NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.CursorUpdate | NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.InVisibleRect;
                    trackingArea = new NSTrackingArea(Bounds, options, this, null);
                    AddTrackingArea(trackingArea);
                }
            }

            if(!forPrint)
            {
                // The knob is the reciprocal of the model maximum, refreshed on every Initialize
                // call, so Maximum 40 gives a knob 0.025 of the track.
                vScroller.KnobProportion = (1f / (sTeamPlanner.vScrollBar).Maximum);
            }

        }

        /// <summary>
        /// Replaces the tracking area at the new bounds once live resizing finishes, then lays out
        /// the children again. The new area omits CursorUpdate, unlike the one made in Initialize.
        /// </summary>
        public override void ViewDidEndLiveResize()
        {
            base.ViewDidEndLiveResize();

            if(trackingArea != null)
                RemoveTrackingArea(trackingArea);
            
            trackingArea = new NSTrackingArea(Bounds, NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.InVisibleRect
                                              , this, null);
            AddTrackingArea(trackingArea);

            Resize();
        }

        #endregion

        #region Mouse and Key Events

        public AlveTra.PseudoDrawing.Point LocationForPCL(CGPoint cursorLocation)
        {
            // Flips Y to the model's top-left origin: with height 200, y 150 becomes 50.
            return new AlveTra.PseudoDrawing.Point((int)cursorLocation.X, (int)(Bounds.Height - (int)cursorLocation.Y));
        }

        /// <summary>
        /// Points on the right or bottom edge still count as inside. Leaving to the left within the
        /// view's height focuses the team planner control; other exits are only rejected.
        /// </summary>
        public bool ValidateLocation(AlveTra.PseudoDrawing.Point location)
        {
            if (location.X < 0 || location.Y < 0 || location.X > Bounds.Width || location.Y > Bounds.Height)
            {
                if (location.X < 0 && location.Y >= 0 && location.Y < Bounds.Height)
                    teamPlannerControl.Focus();
                return false;
            }
            return true;
        }

        public override void MouseUp(NSEvent theEvent)
        {
            base.MouseUp(theEvent);
            if (DisableEvents) return;
            RemoveAllToolTips();

            // Mouse up is passed only to the time scale; the planner view gets none from here.
            timeScaleView.MouseUpLogic(theEvent);
        }

        public override void MouseMoved(NSEvent theEvent)
        {
            base.MouseMoved(theEvent);
            if (DisableEvents) return;

            timeScaleView.MouseMoveLogic(theEvent);
        }

        /// <summary>
        /// Unlike MouseUp and MouseMoved, this handler does not check DisableEvents. Clicks outside
        /// the bounds reset the cursor and are dropped.
        /// </summary>
        public override void RightMouseDown(NSEvent theEvent)
        {
            base.RightMouseDown(theEvent);
            var convertedCursor = ConvertPointFromView(theEvent.LocationInWindow, null);
            var location = LocationForPCL(convertedCursor);

            if (!ValidateLocation(location))
            {
                NSCursor.ArrowCursor.Set();
                return;
            }

            teamPlannerControl.MousePosition = location;
            teamPlannerControl.MouseButtons = AlveTra.PseudoInteractions.MouseButtons.Right;
            // Stored before the control handles the press, so a context menu it requests during
            // that call uses this event.
            lastEvent = theEvent;

            teamPlannerControl.panelTasks_MouseDown(this, new AlveTra.PseudoInteractions.MouseEventArgs(teamPlannerControl.MouseButtons, (int)theEvent.ClickCount,
                                               (int)convertedCursor.X, (int)(Bounds.Height - (int)convertedCursor.Y), (int)theEvent.DeltaX));

            NSCustomCursors.RefreshCursor(teamPlannerControl.Cursor);
        }
        #endregion
        #region Resize

        public void Resize()
        {
            // Repeats the layout from Initialize at the current Bounds; it runs only once
            // Initialize has made both child views.
            if (teamPlannerView != null && timeScaleView != null)
            {
                int width = (int)Bounds.Width;
                int height = (int)Bounds.Height;
                vScroller.Frame = new CGRect(width - (sliderWidth), 0, (sliderWidth), height);

                teamPlannerView.Frame = new CGRect(0, 0, width - sliderWidth, Bounds.Height - teamPlannerControl.gantt.mTimescale.Height);
                teamPlannerView.Resize();

                timeScaleView.Frame = new CGRect(0, Bounds.Height - teamPlannerControl.gantt.mTimescale.Height, width - sliderWidth, teamPlannerControl.gantt.mTimescale.Height);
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
            teamPlannerView.Invalidate();
            timeScaleView.Invalidate();
        }

        #endregion

        #region DeltaEvents

        void DeltaYChanged(nfloat deltaY)
        {
            OnDeltaYChanged?.Invoke(deltaY);
        }

        void DeltaXChanged(nfloat deltaX)
        {
            OnDeltaXChanged?.Invoke(deltaX);
        }
        #endregion
    }
}
