/*
 * Hosts a platform-neutral task board (STaskBoard) inside a macOS view. AppKit mouse, scroll-wheel
 * and key input is converted into board mouse events that use a top-left origin. DrawRect paints
 * the board through an OSXGraphics wrapper sized to the view. A native horizontal NSScroller is
 * kept in step with the board's own hScrollBar in both directions. Initialize sets STaskBoard and
 * the document, which every event handler dereferences, and wires board callbacks to document
 * dialogs, context menus and inline text fields that are added on demand. Repaint requests are
 * coalesced through MultipleInvalidate, which DrawRect clears.
 */
using System;
using CoreGraphics;
using AppKit;
using Velvario.HPV_Solo.src.Screens.Task_Board;
using Foundation;
using AlveTra;
using AlveTra.PseudoDrawing;
using AlveTra.PseudoInteractions;
using Velvario.ProjectMac.ContextMenus.ContextMenusForTaskBoard;
using ValdeTra.Mpp;

namespace Velvario.ProjectMac
{
     // This class is the User Control for the Task Board

    [Register("NewTaskBoardControl")]
    public class NewTaskBoardControl : ClipToBoundsNSView
    {
        /// <summary>
        /// Invoked after every paint so the owner can update its own scroll state.
        /// </summary>
        public Action OnRefreshScroll;
        /// <summary>
        /// Board model assigned once by Initialize; all painting and input handling is delegated to
        /// it.
        /// </summary>
        public STaskBoard STaskBoard;

        /// <summary>
        /// Also acts as the one-time setup guard: Initialize does its wiring only while this is
        /// still null.
        /// </summary>
        private MyDocument document;
        /// <summary>
        /// Rebuilt on every Resize to match the current bounds; DrawRect creates it only if Resize
        /// has not run yet.
        /// </summary>
        private OSXGraphics graph;
        /// <summary>
        /// The three inline editors are reused: each is added as a subview when the board asks for
        /// it and removed again when that edit is hidden.
        /// </summary>
        private TextFieldWithEvents _addTaskTextField = new TextFieldWithEvents();
        private TextFieldWithEvents _newColumnTextField = new TextFieldWithEvents();
        private TextFieldWithEvents _boardColumnTextField = new TextFieldWithEvents();
        /// <summary>
        /// When true, Initialize skips the scroller, tracking area and callback wiring, and
        /// DrawRect brackets painting with BeforePrint and AfterPrint.
        /// </summary>
        private bool forPrint;
        /// <summary>
        /// Height of the horizontal scroller, which sits at y 0, the bottom of this unflipped view;
        /// also used as extra height for the column text fields.
        /// </summary>
        private const int sliderHeight = 15;

        /// <summary>
        /// FloatValue runs over a 0 to 1 range and maps to hScrollBar.Value divided by
        /// hScrollBar.Maximum.
        /// </summary>
        private NSScroller _hScroller;

        /// <summary>
        /// Kept 10 points from the right edge and 5 from the top; Resize repositions it.
        /// </summary>
        private NSSearchField _searchField   = new NSSearchField();

        /// <summary>
        /// Set by RightMouseDown before the board is notified, so the context-menu callbacks can
        /// anchor their popup to that click.
        /// </summary>
        public NSEvent lastEvent;

        /// <summary>
        /// Supplies mouse-moved, enter/exit and cursor-update events even when the mouse button is
        /// up.
        /// </summary>
        private NSTrackingArea trackingArea;

        // Constructors
        public NewTaskBoardControl()
        {
            SetClipsToBounds();
        }

        public NewTaskBoardControl(ObjCRuntime.NativeHandle handler) : base(handler)
        {
            SetClipsToBounds();
        }

        public NewTaskBoardControl(NSCoder coder) : base(coder)
        {
            SetClipsToBounds();
        }

        public NewTaskBoardControl(CGRect rect) : base(rect)
        {
            SetClipsToBounds();
        }

        private void SetClipsToBounds()
        {
            // on newer macOS versions the view can draw outside its bounds, which makes drag and drop draw in the wrong place.
            // setting ClipsToBounds to true avoids that.
            if (AppDelegate.IsSonomaOrHigher)
            {
                this.ClipsToBounds = true;
            }
        }

        public override bool AcceptsFirstResponder()
        {
            // need this to get key events
            return true;
        }

        /// <summary>
        /// Turns a trackpad horizontal delta into a scroller position. For example, with Maximum 50
        /// the divisor is 5, so deltaX -0.5 raises FloatValue by 0.1; going from 0.4 to 0.5 moves
        /// the board value from 20 to 25. The board is updated only when the integer value actually
        /// changes.
        /// </summary>
        private void DeltaXChanged(nfloat deltaX)
        {
            var oldValue = STaskBoard.hScrollBar.Value;
            // A Maximum of 0 or less is treated as 1 to avoid dividing by zero.
            _hScroller.FloatValue -= (float)(deltaX / ((STaskBoard.hScrollBar.Maximum > 0 ? STaskBoard.hScrollBar.Maximum : 1) / 10f));
            var hScrollerValueAfterDeltaX = (int)(_hScroller.FloatValue * STaskBoard.hScrollBar.Maximum);
            if (oldValue != hScrollerValueAfterDeltaX)
            {
                // RaiseEvents is switched on before Value is assigned, and the scroll handler is
                // then called directly, so the board redraws at the new offset.
                STaskBoard.hScrollBar.RaiseEvents = true;
                STaskBoard.hScrollBar.Value = hScrollerValueAfterDeltaX;
                STaskBoard.HScrollBar_Scroll(this, new ScrollEventArgs(hScrollerValueAfterDeltaX));
                // Resize refreshes the board size, the scrollbar and the graphics after the offset
                // change.
                Resize();
            }
        }


        /// <summary>
        /// Safe to call more than once: only the first call, while document is still null, stores
        /// the board and document and wires events. Every call resets the fonts and the
        /// search-field frame.
        /// </summary>
        public void Initialize(STaskBoard sTaskBoard, MyDocument document, bool forPrint = false)
        {
            _addTaskTextField.Font = NSFont.SystemFontOfSize(17);
            _boardColumnTextField.Font = NSFont.SystemFontOfSize(17);
            _newColumnTextField.Font = NSFont.SystemFontOfSize(17);

            // Uses the view's frame at the time of the call; Resize moves the field again later.
            _searchField.Frame = new CGRect(Frame.Width -210, Frame.Height - 35, 200, 30);
            this.AddSubview(_searchField);

            if (this.document == null)
            {
                this.document = document;

                STaskBoard = sTaskBoard;

                AcceptsTouchEvents = true;

                // The layer must exist before its border can be set, hence WantsLayer first.
                WantsLayer = true;
                Layer.BorderWidth = 1;
                Layer.BorderColor = NSColor.Black.CGColor;

                this.forPrint = forPrint;
                
                // Must be created before Resize below, because Resize sets this scroller's frame.
                _hScroller = new NSScroller(new CGRect(0, 0, Bounds.Width, sliderHeight));

                // COMMON
                STaskBoard.OnInvalidate += () =>
                {
                    Invalidate();
                };

                // Gives the board its size and scrollbar width before the scroller's knob is
                // computed from hScrollBar.Maximum.
                this.Resize();
                
                if (!forPrint)
                {
                    this._hScroller.ScrollerStyle = NSScrollerStyle.Legacy;
                    this.AddSubview(_hScroller);
                    _hScroller.Enabled = true;
                    _hScroller.Target = this;
                    _hScroller.FloatValue = 0;
                    // The knob shows the visible share of the range; for example, Maximum 4 gives
                    // a knob a quarter of the track.
                    _hScroller.KnobProportion = (float) 1/STaskBoard.hScrollBar.Maximum;
                    // Removing the handler before adding it keeps one subscription even if this
                    // block were reached again.
                    _hScroller.Activated -= HScrollerActivated;
                    _hScroller.Activated += HScrollerActivated;

                    // Lets the board push its scrollbar changes to the native scroller.
                    this.STaskBoard.hScrollBar.RefreshRealScroll -= RefreshRealScroll;
                    this.STaskBoard.hScrollBar.RefreshRealScroll += RefreshRealScroll;
                    
                    // MACOS
                                                        
                    trackingArea = new NSTrackingArea(this.Bounds, NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.InVisibleRect | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.CursorUpdate | NSTrackingAreaOptions.MouseEnteredAndExited, this, null);
                    this.AddTrackingArea(trackingArea);

                    // Only interactive (non-print) boards get dialog, menu and text-field
                    // callbacks.
                    this.SetEvents();
                }
            }
        }
        
        /// <summary>
        /// Called after every mouse action and scroll step, as well as on setup. It resyncs the
        /// scroller frame, the board scrollbar width, a fresh graphics context, the board size and
        /// the search-field position with the current bounds.
        /// </summary>
        public void Resize()
        {        
            this._hScroller.Frame = new CGRect(0, 0, Bounds.Width, sliderHeight);
            this.STaskBoard.hScrollBar.Width = (int)this.Bounds.Width;

            // Runs after the new width is assigned, so the scrollbar works from the current width.
            this.STaskBoard.hScrollBar.Refresh();
            
            this.graph = new OSXGraphics(new CGRect(0, 0, Bounds.Width, Bounds.Height));
            graph.Clip = new Rectangle(0, 0, (int)this.Bounds.Width, (int)this.Bounds.Height);
            graph.VisibleClipBounds = new Rectangle(0, 0, (int)Bounds.Width, (int)Bounds.Height);
            graph.ClipBounds = new Rectangle(0, 0, (int)Bounds.Width, (int)Bounds.Height);
            
            this.STaskBoard.Size = new Size((int)Bounds.Width, (int)Bounds.Height);
            
            _searchField.Frame = new CGRect(Frame.Width - 210, Frame.Height - 35, 200, 30);
        }

        /// <summary>
        /// Paints the whole bounds rather than just dirtyRect, always through the shared graph.
        /// </summary>
        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);

            if (forPrint)
            {
                // Print mode wraps the paint in the current screen's BeforePrint and AfterPrint
                // calls.
                document.CurrentScreen.BeforePrint();
            }

            var width = (int)this.Bounds.Width;
            var height = (int)this.Bounds.Height;

            if (this.graph == null)
            {
                this.graph = new OSXGraphics(new CGRect(0, 0, width, height));
            }
            graph.Clip = new Rectangle(0, 0, width, height);
            graph.VisibleClipBounds = new Rectangle(0, 0, width, height);
            graph.ClipBounds = new Rectangle(0, 0, width, height);

            // The clip passed as the paint area covers the full view.
            STaskBoard.OnPaint(new PaintEventArgs(graph, graph.Clip));

            this.OnRefreshScroll?.Invoke(); // this calls the OnRefreshScroll on the controller

            // Clearing the flag lets the next Invalidate schedule another redraw.
            MultipleInvalidate = false;

            if (forPrint)
            {
                document.CurrentScreen.AfterPrint();
            }
        }

        /// <summary>
        /// True while a redraw is already queued; Invalidate ignores further requests until
        /// DrawRect resets it.
        /// </summary>
        public bool MultipleInvalidate = false;

        /// <summary>
        /// May be called from any thread: the work is posted to the main thread, and only the first
        /// call before the next DrawRect marks the view dirty.
        /// </summary>
        public void Invalidate()
        {
            BeginInvokeOnMainThread(() =>
            {
                if (MultipleInvalidate)
                {
                    return;
                }

                MultipleInvalidate = true;

                this.SetNeedsDisplayInRect(new CGRect(0, 0, Bounds.Width, Bounds.Height)); // this eventually sends the calls to DrawRect
            });
        }


        /// <summary>
        /// Vertical wheel movement is not handled here; it is forwarded to whoever sets this
        /// action.
        /// </summary>
        public Action<nfloat> OnDeltaYChanged;
        
        public override void ScrollWheel(NSEvent theEvent)
        {
            base.ScrollWheel(theEvent);
            var deltaY = theEvent.DeltaY;
            var deltaX = theEvent.DeltaX;
            // Deltas of 0.1 or less on either axis are ignored; one event can trigger both the
            // vertical and the horizontal path.
            if (Math.Abs(deltaY) > 0.1)
            {
                this.OnDeltaYChanged?.Invoke(deltaY);
            }
            if (Math.Abs(deltaX) > 0.1)
            {
                DeltaXChanged(deltaX);
            }
        }

        // receives event from task board - event raised when the bars need to be changed
        public void RefreshRealScroll(object sender, EventArgs e)
        {
            _hScroller.Hidden = !STaskBoard.hScrollBar.Visible;

            this._hScroller.KnobProportion = 1f / (STaskBoard.hScrollBar.Maximum > 0 ? STaskBoard.hScrollBar.Maximum : 1);

            this._hScroller.FloatValue = (float)STaskBoard.hScrollBar.Value / (STaskBoard.hScrollBar.Maximum > 0 ? STaskBoard.hScrollBar.Maximum : 1);
        }

        /// <summary>
        /// Native-to-board sync, the inverse of RefreshRealScroll: FloatValue 0.25 with Maximum 60
        /// becomes value 15. The product is truncated toward zero.
        /// </summary>
        public void HScrollerActivated(object sender, EventArgs e)
        {
            var hScrollerValueAfterDeltaX = (int)(_hScroller.FloatValue * STaskBoard.hScrollBar.Maximum);
            STaskBoard.hScrollBar.RaiseEvents = true;
            STaskBoard.hScrollBar.Value = hScrollerValueAfterDeltaX;
            STaskBoard.HScrollBar_Scroll(this, new ScrollEventArgs(hScrollerValueAfterDeltaX));
            Resize();
        }

        public override void MouseUp(NSEvent theEvent)
        {
            base.MouseUp(theEvent);
            // Tooltips are cleared on press, release and drag, but not on plain mouse moves.
            RemoveAllToolTips();
            MouseUpLogic(theEvent);
        }

        public override void MouseDown(NSEvent theEvent)
        {
            base.MouseDown(theEvent);
            RemoveAllToolTips();
            MouseDownLogic(theEvent);
        }

        public override void MouseDragged(NSEvent theEvent)
        {
            base.MouseDragged(theEvent);
            RemoveAllToolTips();
            MouseDraggedLogic(theEvent);
        }

        public override void MouseMoved(NSEvent theEvent)
        {
            base.MouseMoved(theEvent);
            MouseMoveLogic(theEvent);
        }

        /// <summary>
        /// A right click is sent to the board as an immediate down and up pair with the right
        /// button. Context menus the board opens during these calls use lastEvent, which is stored
        /// first.
        /// </summary>
        public override void RightMouseDown(NSEvent theEvent)
        {
            base.MouseDown(theEvent);
            CGPoint controlLocation = ConvertPointFromView(theEvent.LocationInWindow, null);

            var location = LocationForPCL(controlLocation);
            // Clicks outside the bounds only reset the cursor; the board is not told.
            if (!ValidateLocation(location))
            {
                NSCursor.ArrowCursor.Set();
                return;
            }

            STaskBoard.MousePosition = location;
            STaskBoard.MouseButtons = MouseButtons.Right;
            lastEvent = theEvent;

            STaskBoard.OnMouseDown(new MouseEventArgs(STaskBoard.MouseButtons,
                                                     (int)theEvent.ClickCount, (int)controlLocation.X, (int)(Bounds.Height - (int)controlLocation.Y), (int)theEvent.DeltaX),
                                               new Point((int)controlLocation.X, (int)(Bounds.Height - (int)controlLocation.Y)));

            STaskBoard.OnMouseUp(new MouseEventArgs(STaskBoard.MouseButtons,
                                                     (int)theEvent.ClickCount, (int)controlLocation.X, (int)(Bounds.Height - (int)controlLocation.Y), (int)theEvent.DeltaX),
                                               new Point((int)controlLocation.X, (int)(Bounds.Height - (int)controlLocation.Y)));

            // The board may have changed its cursor while handling the click, so the native cursor
            // is updated from it.
            NSCustomCursors.RefreshCursor(STaskBoard.Cursor);
        }

        #region common logic

        /// <summary>
        /// AppKit's origin is bottom-left while the board expects top-left, so Y is flipped. For
        /// example, with height 400, y 100 becomes 300.
        /// </summary>
        public Point LocationForPCL(CGPoint cursorLocation)
        {
            return new Point((int)cursorLocation.X, (int)(Bounds.Height - (int)cursorLocation.Y));
        }

        /// <summary>
        /// Both edges are inclusive: a point exactly at Width or Height is still accepted; negative
        /// coordinates are rejected.
        /// </summary>
        public bool ValidateLocation(Point location)
        {
            if ((location.X < 0 || location.Y < 0) || ((nfloat)location.X > Bounds.Width || (nfloat)location.Y > Bounds.Height))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shared by MouseUp. A release with ClickCount 2 is sent as a double click instead of a
        /// mouse up. Counts of 1, or 3 and more, are sent as an ordinary mouse up.
        /// </summary>
        public void MouseUpLogic(NSEvent theEvent)
        {
            CGPoint controlLocation = ConvertPointFromView(theEvent.LocationInWindow, null);

            var location = LocationForPCL(controlLocation);
            if (!ValidateLocation(location))
            {
                NSCursor.ArrowCursor.Set();
                return;
            }
            STaskBoard.MousePosition = location;
            STaskBoard.MouseButtons = MouseButtons.Left;
            // its a double click
            if (theEvent.ClickCount == 2)
            {
                STaskBoard.OnMouseDoubleClick(new MouseEventArgs(STaskBoard.MouseButtons, (int)theEvent.ClickCount, (int)controlLocation.X, (int)(Bounds.Height - (int)controlLocation.Y), (int)theEvent.DeltaX), new Point((int)controlLocation.X, (int)(Bounds.Height - (int)controlLocation.Y)));
            }
            else
            {
                STaskBoard.OnMouseUp(new MouseEventArgs(STaskBoard.MouseButtons, (int)theEvent.ClickCount, (int)controlLocation.X, (int)(Bounds.Height - (int)controlLocation.Y), (int)theEvent.DeltaX), new Point((int)controlLocation.X, (int)(Bounds.Height - (int)controlLocation.Y)));
            }

            NSCustomCursors.RefreshCursor(STaskBoard.Cursor);
            // Each left-button handler ends with Resize so the scrollbar and sizes follow any
            // change the board made.
            Resize();
        }

        /// <summary>
        /// Shared by MouseDown; reports a left-button press at the flipped location.
        /// </summary>
        public void MouseDownLogic(NSEvent theEvent)
        {
            var controlLocation = ConvertPointFromView(theEvent.LocationInWindow, null);

            var location = LocationForPCL(controlLocation);
            if (!ValidateLocation(location))
            {
                NSCursor.ArrowCursor.Set();
                return;
            }

            STaskBoard.MousePosition = location;
            STaskBoard.MouseButtons = MouseButtons.Left;

            STaskBoard.OnMouseDown(new MouseEventArgs(STaskBoard.MouseButtons,
                                                     (int)theEvent.ClickCount, (int)controlLocation.X, (int)(Bounds.Height - (int)controlLocation.Y), (int)theEvent.DeltaX),
                                               new Point((int)controlLocation.X, (int)(Bounds.Height - (int)controlLocation.Y)));
            NSCustomCursors.RefreshCursor(STaskBoard.Cursor);
            Resize();
        }

        /// <summary>
        /// While dragging, leaving the bounds, or either document check returning true, ends the
        /// interaction by sending OnMouseUp. The document checks run only for in-bounds points
        /// because of short-circuit evaluation, and they are repeated on every drag event.
        /// </summary>
        public void MouseDraggedLogic(NSEvent theEvent)
        {
            var controlLocation = ConvertPointFromView(theEvent.LocationInWindow, null);

            var location = LocationForPCL(controlLocation);
            if (!ValidateLocation(location) || document.ShowProjectIsProtectedWarning() || document.ShowCannotEditSubprojectTask())
            {
                // The position is stored even when it is out of bounds, so the board's mouse up
                // sees where the drag actually left.
                STaskBoard.MousePosition = location;
                STaskBoard.MouseButtons = MouseButtons.Left;
                STaskBoard.OnMouseUp(new MouseEventArgs(STaskBoard.MouseButtons,
                                                     (int)theEvent.ClickCount, (int)controlLocation.X, (int)(Bounds.Height - (int)controlLocation.Y), (int)theEvent.DeltaX),
                                               new Point((int)controlLocation.X, (int)(Bounds.Height - (int)controlLocation.Y)));
                NSCursor.ArrowCursor.Set();
                return;
            }
            STaskBoard.MousePosition = location;
            STaskBoard.MouseButtons = MouseButtons.Left;

            STaskBoard.OnMouseMove(new MouseEventArgs(STaskBoard.MouseButtons,
                                                     (int)theEvent.ClickCount, (int)controlLocation.X, (int)(Bounds.Height - (int)controlLocation.Y), (int)theEvent.DeltaX),
                                               new Point((int)controlLocation.X, (int)(Bounds.Height - (int)controlLocation.Y)));
            NSCustomCursors.RefreshCursor(STaskBoard.Cursor);

            Resize();
        }

        /// <summary>
        /// Hover handling: the board gets moves with MouseButtons.None, so it can tell them apart
        /// from drags.
        /// </summary>
        public void MouseMoveLogic(NSEvent theEvent)
        {
            var controlLocation = ConvertPointFromView(theEvent.LocationInWindow, null);

            var location = LocationForPCL(controlLocation);
            if (!ValidateLocation(location))
            {
                NSCursor.ArrowCursor.Set();
                return;
            }

            STaskBoard.MousePosition = location;
            STaskBoard.MouseButtons = MouseButtons.None;

            STaskBoard.OnMouseMove(new MouseEventArgs(STaskBoard.MouseButtons,
                                                     (int)theEvent.ClickCount, (int)controlLocation.X, (int)(Bounds.Height - (int)controlLocation.Y), (int)theEvent.DeltaX),
                                               new Point((int)controlLocation.X, (int)(Bounds.Height - (int)controlLocation.Y)));
            NSCustomCursors.RefreshCursor(STaskBoard.Cursor);
            Resize();
        }

        #endregion common logic

        /// <summary>
        /// Called once from Initialize. Board actions are assigned with '=', so they replace any
        /// earlier handler, while the text-field events use '+=' and would accumulate if this ran
        /// again.
        /// </summary>
        private void SetEvents()
        {
            //COMMON
            this.STaskBoard.ShowTaskInfo = (ValdeTra.Mpp.Task task) =>
            {
                document.ShowTaskInfoDialog(task, true);
            };

            this.STaskBoard.ShowTaskNotes = (ValdeTra.Mpp.Task task) =>
            {
                document.ShowTaskNotesDialog(task, true);
            };

            // OS_SPECIFIC
            this.STaskBoard.ShowRecurringTaskInfo = (task, readOnly) =>
            {
                this.document.ShowExistingRecurringTaskInfo(task, readOnly);
            };

            this.STaskBoard.ShowAssignResources = (mppFile, tasksList) =>
            {
                this.document.ShowAssignResources(mppFile, tasksList, true);
            };

            // OS_SPECIFIC
            this.STaskBoard.ShowTaskContextMenu = delegate
            {
                // Anchored to the last right-click event stored by RightMouseDown.
                NSMenu.PopUpContextMenu(new ContextMenuForTask(document), lastEvent, this);
            };

            // OS_SPECIFIC
            this.STaskBoard.ShowSprintTitleContextMenu = delegate
            {
                NSMenu.PopUpContextMenu(new ContextMenuForSprintColumn(document), lastEvent, this);
            };

            // OS_SPECIFIC
            this.STaskBoard.ShowBoardColumnContextMenu = delegate
            {
                NSMenu.PopUpContextMenu(new ContextMenuForBoardColumn(), lastEvent, this);
            };

            // OS_SPECIFIC
            this.STaskBoard.ShowAddTaskTextBox = (controlLocation, size) =>
            {
                // Board coordinates have a top-left origin, so Y is converted back with
                // Frame.Height - Y, raised 22 points. The field is also widened by 20 and shifted
                // 10 left. For example, a board point (100, 50) with size 200x22 in a 400-high
                // view gives frame (90, 328, 220, 22).
                _addTaskTextField.Frame = new CGRect(controlLocation.X - 10, Frame.Height - controlLocation.Y - 22, size.Width + 20, size.Height);

                this.AddSubview(_addTaskTextField);

                this._addTaskTextField.BecomeFirstResponder();
            };

            // COMMON 
            this.STaskBoard.HideAddTaskTextBox = (shouldAddTask) =>
            {
                // A task is added only when asked and when neither document check returns true.
                // The field is cleared and removed in every case.
                if (shouldAddTask && !document.ShowProjectIsProtectedWarning() && !document.ShowCannotEditSubprojectTask())
                    this.STaskBoard.AddNewTask(_addTaskTextField.StringValue);

                this._addTaskTextField.StringValue = String.Empty;
                this._addTaskTextField.RemoveFromSuperview();
            };

            this._addTaskTextField.OnKeyUp += (c) =>
            {
                var keyEvent = c;
                // Only these two key codes trigger the add; other key releases just edit the text.
                if (keyEvent.KeyCode == 76 || keyEvent.KeyCode == 36)
                {
                    this.STaskBoard.OnAddNewTaskAddClicked();
                }
            };

            // COMMON
            this.STaskBoard.ShowNewColumnTextBox = (controlLocation, size) =>
            {
                // Same coordinate conversion as the add-task field, but keeps the board's width
                // and adds sliderHeight to the height.
                _newColumnTextField.Frame = new CGRect(controlLocation.X - 10, Frame.Height - controlLocation.Y - 22, size.Width, size.Height + sliderHeight);

                this.AddSubview(_newColumnTextField);

                this._newColumnTextField.BecomeFirstResponder();
            };

            // COMMON
            this.STaskBoard.HideNewColumnTextBox = () =>
            {
                // Always passes the current text to the board, even if empty, and unlike the
                // add-task path it runs no document checks.
                this.STaskBoard.AddNewColumn(_newColumnTextField.StringValue);
                this._newColumnTextField.StringValue = String.Empty;
                this._newColumnTextField.RemoveFromSuperview();
            };

            // OS_SPECIFIC
            this._newColumnTextField.EditingEnded += (sender, e) =>
            {
                STaskBoard.HideNewColumnTextBox?.Invoke();
            };

            // COMMON
            this.STaskBoard.ShowBoardColumnTextBox = (controlLocation, size, text) =>
            {
                _boardColumnTextField.Frame = new CGRect(controlLocation.X - 10, Frame.Height - controlLocation.Y - 22, size.Width, size.Height + sliderHeight);
                // Prefilled with the column's current name so it can be edited in place.
                _boardColumnTextField.StringValue = text;

                this.AddSubview(_boardColumnTextField);

                this._boardColumnTextField.BecomeFirstResponder();
            };

            // COMMON
            this.STaskBoard.HideBoardColumnTextBox = () =>
            {
                // The rename is committed with whatever text the field holds when editing ends.
                this.STaskBoard.SetNewBoardColumnName(_boardColumnTextField.StringValue);
                this._boardColumnTextField.StringValue = String.Empty;
                this._boardColumnTextField.RemoveFromSuperview();
            };

            this._boardColumnTextField.EditingEnded += (sender, e) =>
            {
                this.STaskBoard.HideBoardColumnTextBox?.Invoke();
            };

            // Both end-of-editing and activation run the search, so one edit can search twice.
            this._searchField.EditingEnded += (sender, e) =>
            {
                STaskBoard.PerformSearch(_searchField.StringValue);
            };
            this._searchField.Activated += (sender, e) =>
            {
                STaskBoard.PerformSearch(_searchField.StringValue);
            };

            // Only details reaches the user, wrapped as the exception message; title is not used.
            this.STaskBoard.ShowMessageBox = (string details, string title) =>
            {
                // need to show these messages on the main window (instead of a sheet)
                MainClass.ShowErrorAtDrawing(new Exception(details));
            };

            // Lets the board request the board-to-native scroller sync directly, not only through
            // the RefreshRealScroll event.
            this.STaskBoard.RefreshHorizontalScroll = () =>
            {
                this.RefreshRealScroll(this, new EventArgs());
            };
        }
    }
}
