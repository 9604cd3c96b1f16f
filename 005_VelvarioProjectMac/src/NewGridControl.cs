/*
 * Hosts a platform-independent grid inside an AppKit view. It picks the grid object that belongs
 * to the active screen and gives the grid callbacks for drawing, editing, dialogs, menus, tooltips
 * and popovers. It also passes keyboard, mouse, scroll and edit-menu events back to the grid.
 * Coordinates are flipped throughout between the grid's top-down y axis and AppKit's bottom-up
 * one, and painting allows for a scroller strip sliderHeight tall at the bottom. Cell editing runs
 * through one MPPFieldEditor held in EditControl; while it exists, the scroller is disabled and
 * mouse moves and horizontal scrolling are ignored.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using AlveTra;
using AlveTra.PseudoDrawing;
using PseudoInteractions = AlveTra.PseudoInteractions;
using AlveTra.Screens;
using ValdeTra.Mpp;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using Velvario.ProjectMac.CustomViews.PMO.WorkSchedule;
using Velvario.ProjectMac.ContextMenus.ContextMenusForGridCell;
using Velvario.ProjectMac.ContextMenus.ContextMenusForGridRow;
using GridControl = AlveTra.GridControl;
using PseudoDrawing = AlveTra.PseudoDrawing;
using Task = ValdeTra.Mpp.Task;
using ValdeTra.support.CopyPasteCutDelete;
using Velvario.ProjectMac.CustomViews.ColumnTooltips;
using Velvario.ProjectMac.CustomViews.Subprojects;
using Velvario.HPV_Solo.Screens.Task_Sheet;

namespace Velvario.ProjectMac
{
	/// <summary>
	/// Custom NSView.
	/// </summary>
	[Register("NewGridControl")]
	public class NewGridControl : ClipToBoundsNSView
	{
		/// <summary>
		/// Popover that offers to refresh a subproject; InitPopover builds it once, and ShowPopover
		/// re-anchors it to whichever cell the grid reports.
		/// </summary>
		NSPopover _popover;

		/// <summary>
		/// Screen that owns the grid; Initialize picks gridControl from its concrete type, and
		/// several handlers clear its HightlightRow when editing starts or the mouse leaves.
		/// </summary>
		public ScreenControl screenControl;
		/// <summary>
		/// Grid this view draws and feeds with input; it stays null until Initialize finds one for
		/// the screen or receives one as an argument.
		/// </summary>
		public GridControl.GridControl gridControl = null;
		/// <summary>
		/// Drawing surface handed to the grid in DrawRect; its clip rectangles are rewritten on
		/// every paint, and Resize rebuilds it when the view changes size.
		/// </summary>
		OSXGraphics graph;
		/// <summary>
		/// Horizontal scroller at the bottom of the view; its 0 to 1 position maps onto
		/// gridControl.hScrollBar up to Maximum. It is null in print mode or when Initialize runs
		/// without a scroller.
		/// </summary>
		NSScroller hScroller;
		/// <summary>
		/// Current Shift and Control state as grid key flags; SetShiftControl rebuilds it, and
		/// KeyDown merges it into the key it sends.
		/// </summary>
		private PseudoInteractions.Keys k;
		private bool shift;
		private bool control;
		/// <summary>
		/// Thin view that draws the reversible line requested through ControlPaint;
		/// SetupReversibleLine creates it on first use.
		/// </summary>
		protected CustomBackgroundNSView draggingLineIndicator;
		/// <summary>
		/// Only the constructor that takes this value sets it. When true, DrawRect wraps painting
		/// in the current screen's BeforePrint and AfterPrint.
		/// </summary>
		private bool forPrint;
		/// <summary>
		/// Mouse tracking area over the bounds; it is replaced after each live resize so moves and
		/// exits are reported for the new size.
		/// </summary>
		private NSTrackingArea trackingArea;
		/// <summary>
		/// Document the grid belongs to; while it is still null, Initialize knows its one-time
		/// setup has not run yet.
		/// </summary>
		private MyDocument document;

		/// <summary>
		/// Runs when only modifier keys change, so the grid's Shift and Control state stays current
		/// between key and mouse events.
		/// </summary>
		public override void FlagsChanged (NSEvent theEvent)
		{
			base.FlagsChanged (theEvent);

			var flags = theEvent.ModifierFlags;
			if (theEvent.Type == NSEventType.FlagsChanged) {
				SetShiftControl (flags);
			}
		}

		/// <summary>
		/// Rebuilds k from scratch from the event flags, so a released modifier is dropped, then
		/// copies both booleans and the combined flags into the grid. Example: Shift held alone
		/// gives k equal to Keys.Shift, KeyShift true and KeyControl false.
		/// </summary>
		private void SetShiftControl (NSEventModifierMask flags)
		{
			k = 0;
			if ((flags & NSEventModifierMask.ShiftKeyMask) > 0) {
				k |= PseudoInteractions.Keys.Shift;
				shift = true;
			}
			else {
				shift = false;
			}

			if ((flags & NSEventModifierMask.ControlKeyMask) > 0) {
				k |= PseudoInteractions.Keys.Control;
				control = true;
			}
			else {
				control = false;
			}
			gridControl.KeyControl = control;
			gridControl.KeyShift = shift;
			gridControl.ModifierKeys = k;
		}

		/// <summary>
		/// Returns true for a fixed set of key codes. KeyDown uses this so these keys attach a
		/// detached editor without typing their characters into it.
		/// </summary>
		private bool IsFunctionKey (NSEvent theEvent)
		{
			switch (theEvent.KeyCode) {
			case 96:
			case 97:
			case 98:
			case 99:
			case 100:
			case 101:
			case 103:
			case 109:
			case 111:
			case 118:
			case 120:
			case 122:
				return true;
			}
			return false;
		}

		/// <summary>
		/// Turns a key press into grid key flags and lets the grid handle it; if the grid does not,
		/// the press is treated as typing that may open the cell editor.
		/// </summary>
		public override void KeyDown (NSEvent theEvent)
		{
			SetShiftControl (theEvent.ModifierFlags);

			if (theEvent.Type == NSEventType.KeyDown) {
				PseudoInteractions.Keys _k = 0;
				if (theEvent.KeyCode == 48) { // TAB
					_k = PseudoInteractions.Keys.Tab;
				}
				if (theEvent.KeyCode == 53) { // Escape
					_k = PseudoInteractions.Keys.Escape;
				}
				// Tab and Escape are tested separately, and at most one key of this chain can
				// match. If none matches, _k keeps the Tab or Escape value or stays zero.
				if (theEvent.KeyCode == 123) { // Left
					_k = PseudoInteractions.Keys.Left;
				} else if (theEvent.KeyCode == 124) { // Right
					_k = PseudoInteractions.Keys.Right;
				} else if (theEvent.KeyCode == 126) { // Up
					_k = PseudoInteractions.Keys.Up;
				} else if (theEvent.KeyCode == 125) { // Down
					_k = PseudoInteractions.Keys.Down;
				} else if (theEvent.KeyCode == 49) { // Space
					_k = PseudoInteractions.Keys.Space;
				} else if (theEvent.KeyCode == 51 || (theEvent.ModifierFlags & NSEventModifierMask.FunctionKeyMask) > 0 && theEvent.KeyCode == 117) { // Delete
					_k = PseudoInteractions.Keys.Delete;
				} else if ((theEvent.ModifierFlags & NSEventModifierMask.FunctionKeyMask) > 0 && theEvent.KeyCode == 76) { // Insert
					_k = PseudoInteractions.Keys.Insert;
				}

				// Adds the modifiers captured by SetShiftControl; for example, Shift plus Up
				// reaches the grid as Keys.Up combined with Keys.Shift.
				_k |= k;
				// logic for ctrl+shift+plus for in/de-dent task
				if (theEvent.KeyCode == 30 && (int)theEvent.ModifierFlags == 1179914) { // Control+Shift
					_k = PseudoInteractions.Keys.Control | PseudoInteractions.Keys.Shift | PseudoInteractions.Keys.Add;
				}
				if (theEvent.KeyCode == 44 && (int)theEvent.ModifierFlags == 1179914) { // Control+Shift
					_k = PseudoInteractions.Keys.Control | PseudoInteractions.Keys.Shift | PseudoInteractions.Keys.Divide;
				}
				if (theEvent.KeyCode == 49 && (int)theEvent.ModifierFlags == 1179914) { 
					_k |= PseudoInteractions.Keys.Select;
				}

    			// Only a plain Delete with no modifier equals Keys.Delete here. When the document
    			// shows its warning that a subproject task cannot be edited, the key is dropped
    			// before the grid sees it.
    			if (_k == PseudoInteractions.Keys.Delete && document.ShowCannotEditSubprojectTask()) {
                    return;
                }

				// A false result means the grid did not use the key, so the press is handled as
				// text input below.
				if (!gridControl.ProcessKey (_k)) {
					if (gridControl.FocusedCell != null) {
						gridControl.EnsureVisible (gridControl.FocusedCell);
					}
					// Only the first character of the event is passed on, and nothing is sent when
					// the event carries no characters.
					if (theEvent.Characters.Length > 0) {
						gridControl.OnKeyPress (new PseudoInteractions.KeyPressEventArgs () {
							KeyChar = theEvent.Characters[0]
							// other properties are set in OnKeyPress method and no need to setup it here
						});
					}
					// OnShowEditControl leaves the editor without a superview when called with a
					// nonzero key. Such a detached editor is attached here and started. It is
					// filled with the typed characters, or with the focused cell's text for key
					// code 120. Other keys listed in IsFunctionKey attach it without changing its
					// text.
					if (EditControl != null && EditControl.Superview == null) {
						if (!IsFunctionKey (theEvent)) {
							EditControl.SetText (theEvent.Characters);
						} else if (theEvent.KeyCode == 120 && gridControl.FocusedCell != null) { // F2
							EditControl.SetText (gridControl.FocusedCell.Text);
							gridControl.WasEnteredByMouse = true;
						}
						AddSubview (EditControl);
						EditControl.IsInViewGridCell = true;
						EditControl.StartEditing ();
                        screenControl.HightlightRow = -1;
					}
				}
			}
		}

		/// <summary>
		/// The constructors only set clipping; apart from the one that takes a rectangle, they
		/// leave gridControl unset until Initialize is called.
		/// </summary>
		public NewGridControl ()
		{
			SetClipsToBounds();
		}

		public NewGridControl (ObjCRuntime.NativeHandle handler) : base (handler)
		{
			SetClipsToBounds();
		}

		/// <summary>
		/// Register exposes the class to the Objective-C runtime as NewGridControl, which lets a
		/// nib create it through this constructor.
		/// </summary>
		public NewGridControl (NSCoder coder) : base (coder)
		{
			SetClipsToBounds();
		}

		/// <summary>
		/// Stores forPrint in the field before calling Initialize, which only receives it as a
		/// parameter and never writes the field.
		/// </summary>
		public NewGridControl (CGRect rect, ScreenControl screenControl, MyDocument document, bool forPrint = false, GridControl.GridControl pGridControl = null) : base (rect)
		{
			this.forPrint = forPrint;
			SetClipsToBounds();
			Initialize (screenControl, document, forPrint, pGridControl);
		}
		
		/// <summary>
		/// Turns on ClipsToBounds only when AppDelegate reports Sonoma or later; on earlier systems
		/// the property keeps its default.
		/// </summary>
		void SetClipsToBounds()
		{
			if (AppDelegate.IsSonomaOrHigher)
            {
				ClipsToBounds = true;
			}
		}

		/// <summary>
		/// Lets the view become first responder, so KeyDown, FlagsChanged and the edit-menu actions
		/// reach it.
		/// </summary>
		public override bool AcceptsFirstResponder ()
		{
			return true;
		}

		/// <summary>
		/// Height of the scroller strip at the bottom. It is subtracted from the bounds height when
		/// painting and when placing invalidated rectangles and the reversible line. Initialize
		/// sets it to 0 when no scroller is created.
		/// </summary>
		int sliderHeight = 15;

		/// <summary>
		/// One-time setup runs only while document is still null: choose the grid, register
		/// callbacks, build the drawing surface and, outside print mode, the scroller, grid events,
		/// tracking area and popover. Later calls skip that block and ignore their screen and
		/// document arguments. They only refresh the scroller knob and the full-screen handler.
		/// When no grid is found, the method returns before doing either.
		/// </summary>
		public void Initialize (ScreenControl screenControl, MyDocument document, bool forPrint = false, GridControl.GridControl pGridControl = null, bool withHScroller = true, bool drawBorder = true)
		{
			if (this.document == null) {
				this.document = document;
				this.screenControl = screenControl;
				
				AcceptsTouchEvents = true;
				if (drawBorder) {
					WantsLayer = true;
					Layer.BorderWidth = 1f;
					Layer.BorderColor = NSColor.Black.CGColor;
				}
				// Each listed screen type exposes its grid under its own member; any other screen
				// leaves gridControl unset unless pGridControl is supplied.
				switch (screenControl) {
				case SGanttChart screenGanttChart:
					gridControl = screenGanttChart.gridControl;
					break;
				case STaskSheet screenTaskSheet:
					gridControl = screenTaskSheet.gridControl;
					break;
				case HPV_Solo.Screens.Resource_Sheet.SResourceSheet screenResourceSheet:
					gridControl = screenResourceSheet.gridControl;
					break;
				case HPV_Solo.Screens.Task_Usage.STaskUsage screenTaskSheet:
					gridControl = screenTaskSheet.mppTree;
					break;
				case HPV_Solo.Screens.Resource_Usage.SResourceUsage screenResourceSheet:
					gridControl = screenResourceSheet.mppTree;
					break;
				case AlveTra.PMO.TeamMembersPlanner.STeamMembersPlanner screenTeamScheduling:
					gridControl = screenTeamScheduling.GridControl;
					break;
				}

				if (pGridControl != null) {
					gridControl = pGridControl;
				}

				if (gridControl == null)
					return;
				
				// Gives the grid a back reference to this view and the four callbacks it uses for
				// the floating work-schedule panel and column tooltips.
				gridControl.NativeGrid = this;
				gridControl.ShowWorkScheduleFloatingPanelForResource = GridControl_ShowWorkScheduleFloatingPanelForResource;
				gridControl.ShowColumnTooltipForColumn = GridControl_ShowColumnTooltipForColumn;
                gridControl.HideColumnTooltipForColumnIfNeeded = GridControl_HideColumnTooltipForColumnIfNeeded;
                gridControl.HideColumnTooltipForColumnNow = GridControl_HideColumnTooltipForColumnNow;

				int _width = (int)Bounds.Width;
				// The surface and its three clip rectangles cover the whole bounds, scroller strip
				// included; DrawRect narrows them on each paint.
				graph = new OSXGraphics (new CGRect (0, 0, Bounds.Width, Bounds.Height));
				graph.Clip = new Rectangle (0, 0, (int)Bounds.Width, (int)Bounds.Height);
				graph.VisibleClipBounds = new Rectangle (0, 0, (int)Bounds.Width, (int)Bounds.Height);
				graph.ClipBounds = new Rectangle (0, 0, (int)Bounds.Width, (int)Bounds.Height);
				gridControl.ClientRectangle = graph.Clip;

				if (!forPrint) {
					if (withHScroller) {
						// The scroller sits at y 0, which is the bottom of this bottom-up view; it
						// spans the full width and is sliderHeight tall.
						hScroller = new NSScroller (new CGRect (0, 0, _width, sliderHeight));
						hScroller.ScrollerStyle = NSScrollerStyle.Legacy;
						AddSubview (hScroller);
						hScroller.Enabled = true;
						hScroller.Target = this;
						// Maps the scroller position onto the grid's scroll range; for example,
						// 0.5 with a Maximum of 200 sets hScrollBar.Value to 100. RaiseEvents is
						// switched on before the value is assigned.
						hScroller.Activated += delegate {
							var sliderValue = (int)(hScroller.FloatValue * gridControl.hScrollBar.Maximum);
							gridControl.hScrollBar.RaiseEvents = true;
							gridControl.hScrollBar.Value = sliderValue;
						};
					} else {
						sliderHeight = 0;
					}
					SetupGridEvents ();
					
					// The area is always active and follows the visible rectangle, so mouse-moved
					// and exit events arrive even when the window is not key.
					trackingArea = new NSTrackingArea (this.Bounds, NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.CursorUpdate | NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.InVisibleRect, this, null);
					AddTrackingArea (trackingArea);
					InitPopover();
				}
			}
			// Runs on every call. The knob takes one over Maximum of the track, for example 0.25
			// for a Maximum of 4.
			if (!forPrint && withHScroller) {
				hScroller.KnobProportion = 1f / gridControl.hScrollBar.Maximum;
			}
			// Subscribes only when the document has no full-screen handler yet, so repeated calls
			// do not stack handlers. On entering full screen, an open editor is moved back over
			// the focused cell using the same frame formula as OnShowEditControl.
			if (document.OnEnterInFullScreen == null) {
				document.OnEnterInFullScreen += () => {
					if (EditControl != null && gridControl.FocusedCell != null) {
						var cell = gridControl.FocusedCell;
						var pt = gridControl.GetCellLocation (cell);
						var h = cell.Height - 3;
						var posY = Bounds.Height - (nfloat)pt.Y - (nfloat)h;
						EditControl.Frame = new CGRect (pt.X, posY, (nfloat)cell.Width, (nfloat)h);
					}
				};
			}
		}

        /// <summary>
        /// Flips the grid's top-down y into this view's bottom-up space, converts the point to
        /// window coordinates and shows the shared column tooltip there. Example: with a bounds
        /// height of 400, y 30 becomes 370 before conversion.
        /// </summary>
        private void GridControl_ShowColumnTooltipForColumn(float x, float y, int field, bool areElementsOfTypeTask)
        {
            var yy = (int)(Bounds.Height - (int)y);
            var pointInGrid = new CGPoint(x, yy);
            var pointInWindow = ConvertPointToView(pointInGrid, null);

            x = (float)pointInWindow.X;
            y = (float)pointInWindow.Y;

            ColumnTooltipManager.Instance.ShowAt(x, y, field, areElementsOfTypeTask, document);
        }

        private void GridControl_HideColumnTooltipForColumnIfNeeded()
        {
			ColumnTooltipManager.Instance.HideTooltipIfNeeded();
        }

        private void GridControl_HideColumnTooltipForColumnNow()
        {
            ColumnTooltipManager.Instance.HideNow();
        }

        /// <summary>
        /// Places the work-schedule panel for a team-member cell in window coordinates. It tries
        /// just below the cell first, then above it, and otherwise does not show the panel.
        /// </summary>
        private void GridControl_ShowWorkScheduleFloatingPanelForResource(float x, float topCellY, float bottomCellY, DateTime date, string teamMemberEmail)
		{
			var panelWidth = WorkScheduleFloatingPanelManager.Instance.Width;
			var panelHeight = WorkScheduleFloatingPanelManager.Instance.Height;

			// Flips both cell edges into bottom-up space using the grid height and subtracts the
			// panel height, so each value is the panel origin that puts the panel's top at that
			// edge. Example: grid height 500, panel height 80 and a cell from 200 to 220 give
			// bottomCellY 200. The panel then spans 200 to 280, and its top meets the cell's lower
			// edge at 280.
			topCellY = gridControl.Height - topCellY - panelHeight;
			bottomCellY = gridControl.Height - bottomCellY - panelHeight;

			var y = bottomCellY;

			var pointInGrid = new CGPoint(x, y);
			var pointInWindow = ConvertPointToView(pointInGrid, null);

			x = (float)pointInWindow.X;
			y = (float)pointInWindow.Y;

			// Shifts the panel left by the overflow when it would pass the window's right edge.
			if (x + panelWidth > Window.Frame.Width)
			{
				var difference = x + panelWidth - Window.Frame.Width;
				x -= (float)difference;
            }

            // When the panel would fall below the window, it moves above the cell. topCellY plus
            // panelHeight is the cell's upper edge in bottom-up space, 300 in the example above.
            if (y < 0)
            {
                y = (float)ConvertPointToView(new CGPoint(pointInGrid.X, topCellY + panelHeight), null).Y;
            }
            // If the panel still overflows the top, or any coordinate is negative after these
            // adjustments, the panel is not shown.
            if (y + panelHeight > Window.Frame.Height)
            {
                return;
            }

			if (x < 0 || y < 0)
			{
				return;
			}

			WorkScheduleFloatingPanelManager.Instance.ShowAt(x, y, date, teamMemberEmail);
		}

		/// <summary>
		/// Replaces the tracking area with one that matches the new bounds, then resizes the
		/// drawing surface, scroller and grid.
		/// </summary>
		public override void ViewDidEndLiveResize ()
		{
			base.ViewDidEndLiveResize ();
			if (trackingArea != null) {
				RemoveTrackingArea (trackingArea);
			}
			trackingArea = new NSTrackingArea (this.Bounds, NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.InVisibleRect, this, null);
			AddTrackingArea (trackingArea);
			Resize ();
		}

		/// <summary>
		/// Installs the drawing hook on the ControlPaint type, so the grid view that painted last
		/// draws every reversible line. Drawing the same rectangle twice shrinks the indicator to
		/// zero size, which gives the draw-again-to-erase behaviour of a reversible line.
		/// </summary>
		public void SetupReversibleLine ()
		{
			PseudoDrawing.ControlPaint.OnDrawReversibleLine = (PseudoDrawing.Point p1, PseudoDrawing.Point p2, PseudoDrawing.Color c) => {
				int _height = (int)Bounds.Height - sliderHeight;
				if (draggingLineIndicator == null) {
					draggingLineIndicator = new CustomBackgroundNSView () { backgroundColor = NSColor.Black };
					AddSubview (draggingLineIndicator);
				}
				draggingLineIndicator.backgroundColor = NSColor.FromRgba (c.R, c.G, c.B, c.A);

				// Turns the two grid points into a bottom-up rectangle at least one point wide and
				// tall; _height plus sliderHeight equals the bounds height. Example: bounds height
				// 415 and points (50,10) and (50,300) give a frame at (50,115) sized 1 by 291.
				var rect = new CGRect (Math.Min (p1.X, p2.X), Math.Min (_height - p1.Y + sliderHeight, _height - p2.Y + sliderHeight), Math.Abs (p1.X - p2.X) + 1, Math.Abs (p1.Y - p2.Y) + 1);
                if (rect == draggingLineIndicator.Frame) {
					draggingLineIndicator.Frame = new CGRect (0, 0, 0, 0);
				} else {
					draggingLineIndicator.Frame = rect;
				}
			};
		}

		/// <summary>
		/// True only in HPPMode with an active view of one of six screen types; a null document
		/// gives false. Dialogs opened from the grid use this to choose between editable and
		/// read-only mode.
		/// </summary>
		bool IsEditable ()
		{
			return AppDelegate.HPPMode && 
			       document?.mppFile.ActiveViewData != null && (document.mppFile.ActiveViewData.ScreenType == ScreenTypes.SGanttChartView || document.mppFile.ActiveViewData.ScreenType == ScreenTypes.STaskSheet || document.mppFile.ActiveViewData.ScreenType == ScreenTypes.SResourceSheet || document.mppFile.ActiveViewData.ScreenType == ScreenTypes.STeamMembersPlanner || document.mppFile.ActiveViewData.ScreenType == ScreenTypes.SMyTeamMembersPlanner || document.mppFile.ActiveViewData.ScreenType == ScreenTypes.SRecurringTasksList);
		}

		/// <summary>
		/// Connects the grid's callbacks to this view and the document: repainting, dialogs, the
		/// cell editor, tooltips, popovers, context menus, alerts and validation. Each assignment
		/// replaces any earlier handler, except AfterSelectColumn, which is added to.
		/// </summary>
		void SetupGridEvents ()
		{
			gridControl.OnInvalidate = () => {
				Invalidate ();
			};
			// Flips the grid rectangle into bottom-up space and extends it 5 points below and by
			// its own height plus 5 above. It is then merged into lastRect, so every request until
			// the next DrawRect is painted together. Example: _height 400 and a rectangle at y 100
			// with height 20 give a view rect at y 275 with height 50.
			gridControl.OnInvalidateRect = (rectangle) => {
				var _height = (int)Bounds.Height - sliderHeight;
				var _rect = new CGRect(rectangle.X, _height - rectangle.Y - rectangle.Height - 5, rectangle.Width, rectangle.Height * 2 + 10);
				if (lastRect == null) {
					lastRect = new CGRectClass();
					lastRect.rect = _rect;
				}
				else {
					lastRect.rect = lastRect.rect.UnionWith(_rect);
				}
                SetNeedsDisplayInRect(lastRect.rect);
			};
			// Two integer codes in obj open the notes or predecessors dialog instead of the
			// general task information; any other value, or none, falls through to the general
			// dialog. Subproject tasks always open read-only.
			gridControl.ShowTaskInfo = (task, obj) => {
				if (obj != null && obj is int) {
					if ((int)obj == 94) {
						document.ShowTaskNotesDialog (task, IsEditable() && !task.IsSubprojectTask);
						return;
					}
					if ((int)obj == 47) {
						document.ShowTaskPredecessorsDialog (task, IsEditable() && !task.IsSubprojectTask);
						return;
					}
				}
				document.ShowTaskInfoDialog (task, IsEditable () && !task.IsSubprojectTask);
			};
			gridControl.ShowReccuringTaskInfo = (task) => {
				document.ShowExistingRecurringTaskInfo (task, IsEditable () && !task.IsSubprojectTask);
			};
			// Resource and assignment dialogs depend only on IsEditable, with no subproject check.
			gridControl.ShowResourceInfo = (resource) => {
				document.ShowResourceInfoDialog (resource, IsEditable ());
			};
            gridControl.ShowAssignmentInfo = assignment => document.ShowInfoDialogForItem(assignment, IsEditable());
			// Builds a new MPPFieldEditor over the cell. First it checks that the cell has an
			// input type, that no subproject warning is shown, and that the document allows
			// editing this field for the item.
			gridControl.OnShowEditControl = (cell, key) => {
				if (cell.EditControlType == GridControl.TCell.InputType.None)
					return;

				int? uniqueID = null;
				// Tags that are neither tasks nor resources keep -1, cast to ClassType, as the
				// item type, and only tasks pass a unique ID.
				ClassType itype = (ClassType)(-1);
				if (cell.Tag is Task) {
					itype = ClassType.Task;
					uniqueID = (cell.Tag as Task).UniqueID;
				}
				else if (cell.Tag is Resource) {
					itype = ClassType.Resource;
				}

				if (document.ShowCannotEditSubprojectTask()) {
					return;
				}
				
				if (!document.CanEditField (cell.PColumn.FieldType, itype, uniqueID))
					return;

				// Clears the grid's modifier flags, so modifiers held when editing began are not
				// left set in the grid.
				gridControl.KeyControl = false;
				gridControl.KeyShift = false;

				var pt = gridControl.GetCellLocation (cell);
				string text = cell.GetText ();
				var width = cell.Width;
				// The editor is 3 points shorter than the cell and placed with a flipped y.
				// Example: bounds height 400, a cell top at 60 and a height of 20 give h 17 and
				// posY 323.
				var h = cell.Height - 3;
				var posY = Bounds.Height - (nfloat)pt.Y - (nfloat)h;

				EditControl = new MPPFieldEditor (new CGRect ((nfloat)pt.X, posY, (nfloat)width, (nfloat)h));
				
				// mppData starts as the raw cell text; SetupInputType then replaces it with a
				// typed value for most input types.
				EditControl.mppData = text;
				EditControl.IsNibEditControl = false;
				EditControl.parentFile = Global.app.mFile;

				if (text != null) 
					EditControl.SetText (text);

				EditControl.allowKeyboardForLists = true;
				EditControl.fieldType = cell.PColumn.FieldType;
				EditControl.IsBlueRectangleShown = false;

				SetupInputType (cell);
				
				SetupEditControlEvents ();
				EditControl.FirstResponder = true;
				EditControl.NeverCloseEditor = true;
				EditControl.Cell = cell;
				// Key 0 attaches and starts the editor at once. Any other key leaves it detached
				// with an empty placeholder, for KeyDown to attach with the typed characters.
				if (key == 0) {
					EditControl.IsInViewGridCell = true;
					AddSubview (EditControl);
					EditControl.StartEditing ();
					screenControl.HightlightRow = -1;
				} else {
					EditControl.placeHolderLabel.StringValue = ""; 
				}
			};
			gridControl.OnEditForbidden = () => {
			};
			gridControl.OnHideEditControl = () => {
				RemoveEditControl ();
			};
			gridControl.RemoveToolTip = () => {
				RemoveAllToolTips ();
			};
			// Blank text leaves the current tooltip untouched; otherwise all tooltips are replaced
			// by one for the whole view.
			gridControl.AddToolTip = (cell, text) => {
				if (string.IsNullOrWhiteSpace (text))
					return;

				RemoveAllToolTips ();
				ToolTip = text;
			};
			gridControl.ShowSubprojectRefreshPopover = (cell, x, y, columnIndex, rowIndex) => {
				// The popover reopens only when the column or the row differs from the last
				// shown cell, so it does not flicker while hovering one cell.
				// DoNotShowSubprojectRefreshPopover resets this to (-1,-1).
				if(_oldPopoverCoordinates.X != columnIndex || _oldPopoverCoordinates.Y != rowIndex)
				{
					// Flips y into bottom-up space before anchoring the popover.
					y = (int)Bounds.Height - y;
					ShowPopover(cell, x, y);
					_oldPopoverCoordinates.X = columnIndex;
					_oldPopoverCoordinates.Y = rowIndex;
				}
			};
            gridControl.DoNotShowSubprojectRefreshPopover = () => {
				_oldPopoverCoordinates = new Point(-1, -1);
			};

			// Lets the grid ask whether an editor exists and read its text; the text is null when
			// there is no editor.
			gridControl.ExistEditControl = () => EditControl != null;
			gridControl.GetTextEditControl = () => {
				if (EditControl==null) {
					return null;
				}
                
				return EditControl.GetRightStringValue();					
			};
			// Makes this view first responder, so following keys arrive in KeyDown.
			gridControl.OnFocus = () => {
                Window?.MakeFirstResponder(this);
                BecomeFirstResponder();
			};

			// Context menus pop up at lastEvent, which only RightMouseUp records, so they open
			// where the last right-button release happened.
			gridControl.ShowContextMenuColumns = () => {
				NSMenu.PopUpContextMenu (document.gridHeaderMenu, lastEvent, this);
			};
			
			// Task and resource row menus reuse the cell menu classes with IsForRow set, and all
			// go through ShowContextMenuForCell.
			gridControl.ShowContextMenuTaskCell = (row) => {
				ContextMenuForTaskCell menu = new ContextMenuForTaskCell (document);

				ShowContextMenuForCell (menu, row);
			};
			gridControl.ShowContextMenuResourceCell = (row) => {
				ContextMenuForResourceCell menu = new ContextMenuForResourceCell (document);

				ShowContextMenuForCell (menu, row);
			};
			gridControl.ShowContextMenuAssignmentCell = (row) => {
				ContextMenuForAssignmentCell menu = new ContextMenuForAssignmentCell (document);

				ShowContextMenuForCell (menu, row);
			};
			gridControl.ShowContextMenuTaskRow = (row) => {
				ContextMenuForTaskCell menu = new ContextMenuForTaskCell (document);

				menu.IsForRow = true;
				ShowContextMenuForCell (menu, row);
			};
			gridControl.ShowContextMenuResourceRow = (row) => {
				ContextMenuForResourceCell menu = new ContextMenuForResourceCell (document);

				menu.IsForRow = true;
				ShowContextMenuForCell (menu, row);
			};
			gridControl.ShowContextMenuTables = () => {
				document.RefreshTablesContextMenu();
				NSMenu.PopUpContextMenu(document.TablesContextMenu, lastEvent, this);
            };

			gridControl.ShowColumnDefinition = (column, insertMode) => {
				return document.ShowColumnDefinition (column, insertMode);
			};

			gridControl.OnFollowLink = link => MacUtils.OpenUrl (link);
				
			// Only details is used, as the message. The alert is scheduled on the main thread and
			// runs as a sheet on this window.
			gridControl.ShowMessageBox = (string details, string title) => {
				InvokeOnMainThread (() => {
					var alert = new NSAlert () {
						MessageText = details,
						AlertStyle = NSAlertStyle.Warning
					};
					alert.RunSheetModal (this.Window);
				});
			};

			// Runs app-modal and returns true only for the first button, the one labelled with the
			// kOK text.
			gridControl.ShowYesNoMessageBox = (string details, string title) =>
			{
				var alert = new NSAlert ();
				alert.Window.Title = title;
				alert.MessageText = details;
				alert.AddButton(MyDocument.GetRibbonText("kOK"));
				alert.AddButton(MyDocument.GetRibbonText("kCancel"));
				var result = alert.RunModal ();
				if (result == (long)global::AppKit.NSAlertButtonReturn.First)
				{
					return true;
				}
				return false;
			};

			gridControl.SwitchToGroupAction = (groupName) => document.SwitchToGroup (groupName, false);

			gridControl.EnableControls = () => document.EnableControls ();
			gridControl.DisableControls = () => document.DisableControls ();

			// Returns true when no editor is open or its value is valid. Otherwise the editor is
			// disabled and the validation message, if any, is shown as a sheet. After 100 ms on a
			// worker thread, the editor is re-enabled and focused on the main thread. The method
			// itself returns false at once.
			gridControl.CheckEditControlValue = () =>  {
				if (EditControl == null)
					return true;

				string oldValue;
				if (!EditControl.IsValueValid (out oldValue)) {
					EditControl.Enabled = false;
					if (oldValue != null) {
                        new NSAlert () {
							AlertStyle = NSAlertStyle.Critical,
							MessageText = oldValue
						}.RunSheetModal (this.Window); // if I use RunModal then + doesn't work for Date field
					}

					
					System.Threading.Tasks.Task.Run(() =>
					{
						// Sleep for some time ( At least 10ms ) else the code will break
						Thread.Sleep(100);
						InvokeOnMainThread (() => {
							EditControl.Enabled = true;
							EditControl.Focus ();
						});
					});
                    
					return false;
				}
				return true;
			};

			gridControl.TreatSelectionException = TreatSelectionException;
            gridControl.AfterSelectColumn += (column) =>
            {
                document.SetWrapConextMenuImage();
            };
		}

		/// <summary>
		/// Shows an alert for a selection error. Messages containing Invalid selection are replaced
		/// by localized text; others are shown as they are. With refreshScreen, the selection is
		/// saved first and restored after the parent screen is refreshed.
		/// </summary>
		private void TreatSelectionException(SelectionException selectionException, bool refreshScreen = false)
        {
            if (refreshScreen)
            {
                gridControl.SaveSelection(true);
            }

            if (selectionException.Message.Contains("Invalid selection"))
            {
                new NSAlert() {
                    MessageText = Global.lang.ValueForKeyNewLine ("kInvalid_Selection_MessageLine")
                }.RunModal ();
            }
            else
            {
                new NSAlert () {
                    MessageText = selectionException.Message
                }.RunModal ();
            }

            if(refreshScreen)
            {
                gridControl.ScreenControlParent.RefreshScreen(true, false);
                gridControl.RestoreSelection(true);
            }
        }

		/// <summary>
		/// Builds the popover once; it closes on its own as a transient popover or through the
		/// controller. Its yes action clears the task's ShouldRefreshSubproject flag before opening
		/// the subproject, and only tasks are handled.
		/// </summary>
		private void InitPopover(){
                _popover = new NSPopover();
                _popover.Behavior = NSPopoverBehavior.Transient;

                var controller = new RefreshSubprojectPopoverViewController();
                controller.ClosePopover += () => {
                    _popover.Close();
                };
                controller.OnYesButtonClicked += () => {
                    _popover.Close();
                    var task = controller.CurrentCell?.Tag;

                    if (task is Task t)
                    {
                        t.ShouldRefreshSubproject = false;
                        document.OpenSubproject(t);
                    }    
                };
                _popover.ContentViewController = controller;
                _popover.ContentSize = controller.Size;
        }

        /// <summary>
        /// Gives the cell to the controller, then shows the popover on the lower edge of a
        /// cell-sized rectangle at x, y.
        /// </summary>
        private void ShowPopover(GridControl.TCell cell, int x, int y){
            ((RefreshSubprojectPopoverViewController)_popover.ContentViewController).CurrentCell = cell;
            _popover.Show(new CGRect(x, y, cell.Width, cell.Height), this, NSRectEdge.MinYEdge);
        }

		/// <summary>
		/// Going through the EditControl setter re-enables the scroller and raises
		/// OnEditControlChanged.
		/// </summary>
		public void RemoveEditControl()
		{
			if (EditControl != null) {
				EditControl.RemoveFromSuperview ();
				EditControl = null;
			}
		}

		/// <summary>
		/// Last right-button release event, used to position context menus; null until the first
		/// accepted right click.
		/// </summary>
		public NSEvent lastEvent = null;

		/// <summary>
		/// Each call gets a new menu object, so the delete handler is added once per menu. Delete
		/// stops when the document shows its subproject or protected-project warning, and dashboard
		/// files are re-sorted and re-filtered afterwards. Rows below 0 disable the items, and
		/// read-only grids or rows hide the editing items.
		/// </summary>
		void ShowContextMenuForCell(ContextMenuForCell menu, int row)
		{
			menu.DeleteMenuItem.Activated += (sender, e) => {
				if (document.ShowCannotEditSubprojectTask()) {
					return;
				}

				if (document.ShowProjectIsProtectedWarning()) {
					return;
				}
				gridControl.DeleteUsingDeleteManager();
				if (document.mppFile.IsDashboardFile) {
					document.ResortRefilterAllItems(true);
				}
			};
			if (row < 0) {
				menu.DisableMenuItems ();
			}
			if (!gridControl.IsEditable () || !gridControl.IsItemEditable (row)) {
				menu.MakeEditingMenuItemsInvisible ();
			}
			
			NSMenu.PopUpContextMenu (menu, lastEvent, this);
		}

		/// <summary>
		/// Same disabling as for cells, but only the grid-wide editable check hides editing items.
		/// </summary>
		void ShowContextMenuForRow(ContextMenuForRow menu, int row)
		{
			if (row < 0) {
				menu.DisableMenuItems ();
			}
			if (!gridControl.IsEditable ()) {
				menu.MakeEditingMenuItemsInvisible ();
			}
			NSMenu.PopUpContextMenu (menu, lastEvent, this);
		}

		/// <summary>
		/// Passes navigation keys released in the editor, the end of editing, and abort on to the
		/// grid as its own key events.
		/// </summary>
		void SetupEditControlEvents ()
		{
			EditControl.OnKeyUp = (keyCode) => {
				// Down arrow and return
				if (keyCode == 125 || keyCode == 36) {
					gridControl.EditControl_KeyDown (this, new PseudoInteractions.KeyEventArgs () { KeyData = PseudoInteractions.Keys.Down });//DidEndEditing
				}
				// Up
				if (keyCode == 126) {
					gridControl.EditControl_KeyDown (this, new PseudoInteractions.KeyEventArgs () { KeyData = PseudoInteractions.Keys.Up });//DidEndEditing
				}
				// Right
				if (keyCode == 124) {
					gridControl.EditControl_KeyDown (this, new PseudoInteractions.KeyEventArgs () { KeyData = PseudoInteractions.Keys.Right });//DidEndEditing
				}
				// Left
				if (keyCode == 123) {
					gridControl.EditControl_KeyDown (this, new PseudoInteractions.KeyEventArgs () { KeyData = PseudoInteractions.Keys.Left });//DidEndEditing
				}
			};
			// A text movement value of 16 in the notification is passed on as Return; any other
			// movement sends nothing.
			EditControl.OnDidEditing = (notification) => {
				var value = (NSObject)notification.UserInfo["NSTextMovement"];
				if (value is NSNumber && ((NSNumber)value).Int32Value == 16) {
					gridControl.EditControl_KeyDown (this, new PseudoInteractions.KeyEventArgs () { KeyData = PseudoInteractions.Keys.Return });//DidEndEditing
				}
			};
			EditControl.OnAbort = () => {
				gridControl.EditControl_KeyDown (this, new PseudoInteractions.KeyEventArgs () { KeyData = PseudoInteractions.Keys.Escape });
				RemoveEditControl ();
				// keeps keyboard shortcuts working after the editor sends abort
				gridControl.Focus ();
			};
		}

		/// <summary>
		/// Sets the editor's data type and starting typed value from the cell's input type.
		/// </summary>
		void SetupInputType (GridControl.TCell cell)
		{
			switch (cell.EditControlType) {
			case GridControl.TCell.InputType.DurationUpAndDown:
				EditControl.mppDataType = MPPFieldType.MPPDuration;
				// Field type 20 builds the duration with the extra true argument; all other fields
				// use the two-argument form.
				if (cell.PColumn.FieldType == 20) {
					EditControl.mppData = new MPPDuration (Global.app.mFile, cell.Text, true);
				} else {
					EditControl.mppData = new MPPDuration (Global.app.mFile, cell.Text);
				}
				break;
			case GridControl.TCell.InputType.WorkUpAndDown:
				EditControl.mppDataType = MPPFieldType.MPPWork;
				EditControl.mppData = new MPPWork (Global.app.mFile, cell.Text);
				break;
			case GridControl.TCell.InputType.CompleteUpAndDown:
				EditControl.mppDataType = MPPFieldType.MPPPercent;
				// Blank percent and units cells start at 0%.
				if (string.IsNullOrWhiteSpace (cell.Text)) {
					EditControl.mppData = new MPPPercent (Global.app.mFile, "0%");
				} else {
					EditControl.mppData = new MPPPercent (Global.app.mFile, cell.Text);
				}
				break;
			case GridControl.TCell.InputType.MaxUnitsUpAndDown:
				EditControl.mppDataType = MPPFieldType.MPPUnits;
				if (string.IsNullOrWhiteSpace (cell.Text)) {
					EditControl.mppData = new MPPUnits (Global.app.mFile, "0%");
				} else {
					EditControl.mppData = new MPPUnits (Global.app.mFile, cell.Text);
				}
				break;
			case GridControl.TCell.InputType.DateTimePicker:
				EditControl.mppDataType = MPPFieldType.MPPDate;
				// Date cells read their starting value from parametersForEditor, which must hold a
				// DateTime for this cast to work.
				EditControl.mppData = new MPPDate (Global.app.mFile, (DateTime)cell.parametersForEditor);
				EditControl.IsForFinishDate = Column.IsTaskFinishDate (cell.PColumn.FieldType);
				break;
			case GridControl.TCell.InputType.ComboBoxWithCheckBoxes:
				EditControl.mppDataType = MPPFieldType.MPPTextList;
				// The resource names column of a task takes the task's list, and a cell without a
				// tag gets an empty list. Other tags keep the raw text set earlier.
				if (cell.Tag is Task && cell.PColumn.FieldType == Column.TASK_RESOURCE_NAMES) {
					EditControl.mppData = (cell.Tag as Task).ResourceNames;
				} else {
					if(cell.Tag == null){
						EditControl.mppData = new MPPTextList();
					}
				}
				break;
			case GridControl.TCell.InputType.Text: case GridControl.TCell.InputType.ComboBoxWithText:
				EditControl.mppDataType = GetFieldType.GetType (cell.PColumn.FieldType, document.mppFile.ActiveViewData.ItemsType);
				// IsECF fields and the risk field switch to the outline code list type and keep
				// the raw text as data.
				if (MPPFields.IsECF (cell.PColumn.FieldType) || cell.PColumn.FieldType == Global.app.mFile.RiskManagement.RiskFieldId) {
					EditControl.mppDataType = MPPFieldType.MPPOutlineCodeListType;
					break;
				}
				if (cell.Tag is Task) {
					EditControl.mppData = MPPFields.GetTaskPropertyValue (cell.PColumn.FieldType, cell.Tag as Task);
				} else if (cell.Tag is Resource) {
					EditControl.mppData = MPPFields.GetResourcePropertyValue (cell.PColumn.FieldType, cell.Tag as Resource);
				} else if (cell.Tag is ResourceAssignment) {
					EditControl.mppData = MPPFields.GetAssignmentPropertyValue (cell.PColumn.FieldType, cell.Tag as ResourceAssignment, document.mppFile.ActiveViewData.ItemsType);
				}
				break;
			default:
				EditControl.mppDataType = MPPFieldType.STRING;
				break;
			}
		}

		/// <summary>
		/// Backing field. The property setter keeps the scroller enabled only while no editor
		/// exists and raises OnEditControlChanged on every assignment, null included.
		/// </summary>
		private MPPFieldEditor _editControl;
		public MPPFieldEditor EditControl {
			get => _editControl;
			set {
				_editControl = value;
				if (hScroller != null) {
					hScroller.Enabled = _editControl == null;
				}

				OnEditControlChanged?.Invoke ();
			}
		}

		/// <summary>
		/// Grid column and row of the last popover shown, or (-1,-1) when none;
		/// ShowSubprojectRefreshPopover compares against it.
		/// </summary>
		private Point _oldPopoverCoordinates = new Point(-1, -1);
		public System.Action OnEditControlChanged;

		/// <summary>
		/// When true, the mouse and scroll handlers return right after calling the base method.
		/// </summary>
		public bool DisableEvents { get; internal set; }

		/// <summary>
		/// Converts a view point to the grid's top-down coordinates using the full bounds height.
		/// Example: bounds height 400 and y 370 give y 30.
		/// </summary>
		public Point LocationForPCL (CGPoint cursorLocation)
		{
			return new Point ((int)cursorLocation.X, (int)(Bounds.Height - (int)cursorLocation.Y));
		}

		/// <summary>
		/// Accepts points inside the bounds, edges included. A point right of the grid but within
		/// its height, with no editor open, moves focus to the Gantt chart control when the screen
		/// is a Gantt chart. That point is still rejected, for example (320, 50) with a width of
		/// 300.
		/// </summary>
		public bool ValidateLocation (Point location)
		{
			if (location.X < 0 || location.Y < 0 || location.X > Bounds.Width || location.Y > Bounds.Height) {
				if (location.X > Bounds.Width && location.Y >= 0) {
					if (location.Y < Bounds.Height && EditControl == null && screenControl is SGanttChart) {
						(((SGanttChart)screenControl).ganttControl).Focus();
					}
				}
				return false;
			}
			return true;
		}

        private CGRectClass lastRect;

        /// <summary>
        /// Resets the cursor and row highlight, sends the grid a left mouse-up at 0,0, and lets the
        /// tooltip manager hide the column tooltip if needed.
        /// </summary>
        public override void MouseExited (NSEvent theEvent)
		{
			base.MouseExited (theEvent);
			NSCursor.ArrowCursor.Set ();
			screenControl.HightlightRow = -1;
			gridControl.OnMouseUp (new PseudoInteractions.MouseEventArgs (PseudoInteractions.MouseButtons.Left, 1, 0, 0, 0));
			GridControl_HideColumnTooltipForColumnIfNeeded();
		}

		/// <summary>
		/// Records the event for context menus after the location check and before the grid's
		/// mouse-up, so a menu opened from that mouse-up pops at this event.
		/// </summary>
		public override void RightMouseUp (NSEvent theEvent)
		{
			base.RightMouseUp (theEvent);
			if ( DisableEvents ) {
				return;
			}

			var location = ConvertPointFromView (theEvent.LocationInWindow, null);
			var tmp = LocationForPCL(location);
			if (!ValidateLocation(tmp))
            {
				NSCursor.ArrowCursor.Set();
				return;
			}
			gridControl.MousePosition = tmp;
            gridControl.MouseButtons = PseudoInteractions.MouseButtons.Right;

            lastEvent = theEvent;

            gridControl.OnMouseUp (new PseudoInteractions.MouseEventArgs (gridControl.MouseButtons, (int)theEvent.ClickCount, (int)location.X, (int)(Bounds.Height - (int)location.Y), (int)theEvent.DeltaX));
            RefreshCursor();
        }

		/// <summary>
		/// A click count of exactly 2 goes to OnDoubleClick instead of OnMouseUp; any other count
		/// sends a normal mouse-up.
		/// </summary>
		public override void MouseUp (NSEvent theEvent)
		{
			base.MouseUp (theEvent);
			if ( DisableEvents ) {
				return;
			}
			SetShiftControl (theEvent.ModifierFlags);

			var location = ConvertPointFromView (theEvent.LocationInWindow, null);
			var tmp = LocationForPCL(location);
			if (!ValidateLocation(tmp))
            {
				NSCursor.ArrowCursor.Set();
				return;
			}
			gridControl.MousePosition = tmp;
			gridControl.MouseButtons = PseudoInteractions.MouseButtons.Left;
			if ( theEvent.ClickCount == 2 ) {
				gridControl.OnDoubleClick (new EventArgs ());
			} else {
				gridControl.OnMouseUp (new PseudoInteractions.MouseEventArgs (gridControl.MouseButtons, (int)theEvent.ClickCount, (int)location.X, (int)(Bounds.Height - (int)location.Y), (int)theEvent.DeltaX));
			}
            RefreshCursor();
        }

		/// <summary>
		/// Same pattern as the other mouse handlers: convert to grid coordinates, reject points
		/// outside the view with an arrow cursor, set the grid's position and button, pass the
		/// event on, then apply the grid's cursor.
		/// </summary>
		public override void RightMouseDown (NSEvent theEvent)
		{
			base.MouseDown (theEvent);
			if ( DisableEvents ) {
				return;
			}
			var location = ConvertPointFromView (theEvent.LocationInWindow, null);
			var tmp = LocationForPCL(location);
			if (!ValidateLocation(tmp))
            {
				NSCursor.ArrowCursor.Set();
				return;
			}
			gridControl.MousePosition = tmp;
			gridControl.MouseButtons = PseudoInteractions.MouseButtons.Right;

			gridControl.OnMouseDown (new PseudoInteractions.MouseEventArgs (gridControl.MouseButtons, (int)theEvent.ClickCount, (int)location.X, (int)(Bounds.Height - (int)location.Y), (int)theEvent.DeltaX));
			RefreshCursor();
		}
		
		/// <summary>
		/// Left presses also refresh the modifier state, so shift-clicks and control-clicks reach
		/// the grid.
		/// </summary>
		public override void MouseDown (NSEvent theEvent)
		{
			base.MouseDown (theEvent);
			if ( DisableEvents ) {
				return;
			}
			SetShiftControl (theEvent.ModifierFlags);

			var location = ConvertPointFromView (theEvent.LocationInWindow, null);
			var tmp = LocationForPCL(location);
			if (!ValidateLocation(tmp))
            {
				NSCursor.ArrowCursor.Set();
				return;
			}
			gridControl.MousePosition = tmp;
			gridControl.MouseButtons = PseudoInteractions.MouseButtons.Left;

			gridControl.OnMouseDown (new PseudoInteractions.MouseEventArgs (gridControl.MouseButtons, (int)theEvent.ClickCount, (int)location.X, (int)(Bounds.Height - (int)location.Y), (int)theEvent.DeltaX));
			RefreshCursor();
		}

		/// <summary>
		/// Updates only the grid's KeyShift and KeyControl, not ModifierKeys, and ignores drags
		/// while an editor is open.
		/// </summary>
		public override void MouseDragged (NSEvent theEvent)
		{
			base.MouseMoved (theEvent);

			if ( DisableEvents ) {
				return;
			}
			var flags = theEvent.ModifierFlags;
			gridControl.KeyShift = (flags & NSEventModifierMask.ShiftKeyMask) > 0;
			gridControl.KeyControl = (flags & NSEventModifierMask.ControlKeyMask) > 0;

			if (EditControl != null)
				return;

			var location = ConvertPointFromView (theEvent.LocationInWindow, null);
			var tmp = LocationForPCL(location);
			if (!ValidateLocation(tmp))
            {
				NSCursor.ArrowCursor.Set();
				return;
			}
			gridControl.MousePosition = tmp;
			gridControl.MouseButtons = PseudoInteractions.MouseButtons.Left;
			gridControl.OnMouseMove (new PseudoInteractions.MouseEventArgs (gridControl.MouseButtons, (int)theEvent.ClickCount, (int)location.X, (int)(Bounds.Height - (int)location.Y), (int)theEvent.DeltaX));
			RefreshCursor();
		}
		
		/// <summary>
		/// Moves without a button are passed on with MouseButtons.None and ignored while an editor
		/// is open.
		/// </summary>
		public override void MouseMoved (NSEvent theEvent)
		{
			base.MouseMoved (theEvent);
			
			if ( DisableEvents ) {
				return;
			}
			if (EditControl != null)
				return;

			var location = ConvertPointFromView (theEvent.LocationInWindow, null);
			var tmp = LocationForPCL(location);
			if (!ValidateLocation(tmp))
            {
				NSCursor.ArrowCursor.Set();
				return;
			}
			gridControl.MousePosition = tmp;
			gridControl.MouseButtons = PseudoInteractions.MouseButtons.None;
			gridControl.OnMouseMove (new PseudoInteractions.MouseEventArgs (gridControl.MouseButtons, (int)theEvent.ClickCount, (int)location.X, (int)(Bounds.Height - (int)location.Y), (int)theEvent.DeltaX));
			RefreshCursor();
		}
		
		private void RefreshCursor ()
		{
			NSCustomCursors.RefreshCursor (gridControl.Cursor);
		}

		/// <summary>
		/// Drawing rectangle.
		/// </summary>
		/// <param name="dirtyRect">Dirty rect.</param>
		public override void DrawRect (CGRect dirtyRect)
		{
			base.DrawRect (dirtyRect);
			if (forPrint) {
				document.CurrentScreen.BeforePrint ();
			}
			try {
				int _width = (int)Bounds.Width;
				int _height = (int)Bounds.Height - sliderHeight;
				int add = 0;
				// A dirty rectangle shorter than the scroller strip is grown by sliderHeight on
				// each side.
				if (dirtyRect.Height < sliderHeight) {
					add = sliderHeight;
				}
				// Small dirty areas away from the origin paint only a clip: the dirty rect is
				// flipped into grid coordinates and doubled in height. Example: _height 400 and a
				// dirty rect (10, 275, 100, 50) give a clip at y 75 with height 100. Anything else
				// repaints the whole grid area above the scroller.
				if ((dirtyRect.Y > 0 || dirtyRect.X > 0) && dirtyRect.Height < _height / 2) {
					Rectangle rect = (new Rectangle ((int)dirtyRect.X, _height - (int)dirtyRect.Y - (int)dirtyRect.Height - add, (int)dirtyRect.Width, (int)dirtyRect.Height * 2 + add * 2));
					graph.Clip = rect;
					graph.VisibleClipBounds = rect;
					graph.ClipBounds = rect;
					gridControl.OnPaint (new PaintEventArgs (graph, rect));
				} else {
					graph.Clip = new Rectangle (0, 0, _width, _height);
					graph.VisibleClipBounds = new Rectangle (0, 0, _width, _height);
					graph.ClipBounds = new Rectangle (0, 0, _width, _height);
					gridControl.OnPaint (new PaintEventArgs (graph, new Rectangle (0, 0, (int)Frame.Width, (int)Frame.Height)));
				}
				// Resets the invalidate flags so the next Invalidate call schedules a new repaint,
				// and reinstalls the reversible-line hook for this view.
				gridControl.ClientRectangle = graph.Clip;
				InvalidateFromRect = false;
				MultipleInvalidate = false;
				SetupReversibleLine ();
			} catch (Exception ex) {
				MainClass.ShowErrorAtDrawing (ex);
			}
            lastRect = null;
            if (forPrint) {
				document.CurrentScreen.AfterPrint ();
			}
		}

		public bool InvalidateFromRect = false;

		/// <summary>
		/// Merges repaint requests. The first call since the last paint marks the whole view dirty
		/// on the main thread, and later calls do nothing until DrawRect clears MultipleInvalidate.
		/// </summary>
		public void Invalidate ()
		{
			BeginInvokeOnMainThread (() => {
				if (!MultipleInvalidate) {
					MultipleInvalidate = true;
					this.SetNeedsDisplayInRect (new CGRect (0, 0, Bounds.Width, Bounds.Height));
				}
			});
		}

		public bool MultipleInvalidate = false;

		/// <summary>
		/// Rebuilds the drawing surface for the new bounds, stretches the scroller and gives the
		/// grid the full view size.
		/// </summary>
		public void Resize ()
		{
            if (gridControl != null)
			{
				var width = (int)Bounds.Width;
				graph = new OSXGraphics(new CGRect (0, 0, Bounds.Width, Bounds.Height));
				if (hScroller != null) {
					hScroller.Frame = new CGRect (0, 0, width, sliderHeight); // 15 is a legacy width(height) for horizontal scroller
				}
				gridControl.Size = new Size ((int)Bounds.Width, (int)Bounds.Height);
			}
		}

		/// <summary>
		/// Ignores movement of 0.1 or less on each axis. Horizontal movement scrolls here, and
		/// vertical movement goes to OnDeltaYChanged.
		/// </summary>
		public override void ScrollWheel(NSEvent theEvent)
		{
			base.ScrollWheel (theEvent);
			if (DisableEvents) {
				return;
			}
			var x = theEvent.DeltaX;
			if (Math.Abs(x) > 0.1) {
				DeltaXChanged(x);
			}
			var y = theEvent.DeltaY;
			if (Math.Abs(y) > 0.1) {
				DeltaYChanged(y);
			}
		}

		/// <summary>
		/// Moves the scroller by deltaX divided by three times Maximum and applies the new position
		/// only if the integer value changes. Example: Maximum 100, a delta of 6 and position 0.5
		/// give 0.48 and value 48. Nothing happens while an editor is open or without a scroller.
		/// </summary>
		void DeltaXChanged(nfloat deltaX)
		{
			if (_editControl != null)
				return;

			if (hScroller == null)
				return;

			var oldSliderValue = gridControl.hScrollBar.Value;
			hScroller.FloatValue = (float)(hScroller.FloatValue - deltaX / (gridControl.hScrollBar.Maximum * 3));
			var sliderValue = (int)(hScroller.FloatValue * gridControl.hScrollBar.Maximum);
			if (oldSliderValue != sliderValue) {
				gridControl.hScrollBar.RaiseEvents = true;
				gridControl.hScrollBar.Value = sliderValue;
			}
		}

		void DeltaYChanged(nfloat deltaY)
        {
	        OnDeltaYChanged?.Invoke (deltaY);
		}

        /// <summary>
        /// Vertical scrolling is left to whoever subscribes here; with no subscriber it is dropped.
        /// </summary>
        public System.Action<nfloat> OnDeltaYChanged;

        /// <summary>
        /// Each edit-menu action looks up the document for this window and invokes its matching
        /// action, doing nothing if either is missing.
        /// </summary>
        [Export ("undo:")]
        public void undo (NSObject sender)
		{
			((AppKit.NSDocumentController.SharedDocumentController.DocumentForWindow (this.Window)) as MyDocument)?.UndoAction?.Invoke ();
		}
		
		[Export ("redo:")]
		public void redo(NSObject sender) {
			((AppKit.NSDocumentController.SharedDocumentController.DocumentForWindow(this.Window)) as MyDocument)?.RedoAction?.Invoke();
		}

		[Export ("copy:")]
		public void copy(NSObject sender)
		{
			((AppKit.NSDocumentController.SharedDocumentController.DocumentForWindow(this.Window)) as MyDocument)?.CopyAction?.Invoke();
		}

		[Export ("cut:")]
		public void cut(NSObject sender)
		{
			((AppKit.NSDocumentController.SharedDocumentController.DocumentForWindow(this.Window)) as MyDocument)?.CutAction?.Invoke();
		}

		[Export ("paste:")]
		public void paste(NSObject sender)
		{
			((AppKit.NSDocumentController.SharedDocumentController.DocumentForWindow(this.Window)) as MyDocument)?.PasteAction?.Invoke();
		}

		[Export ("delete:")]
		public void delete(NSObject sender)
		{
			((AppKit.NSDocumentController.SharedDocumentController.DocumentForWindow(this.Window)) as MyDocument)?.DeleteAction?.Invoke();
		}

		/// <summary>
		/// Both the selectall: and selectAll: selectors lead to the same action.
		/// </summary>
		[Export ("selectall:")]
		public void selectall(NSObject sender)
		{
			((AppKit.NSDocumentController.SharedDocumentController.DocumentForWindow(this.Window)) as MyDocument)?.SelectAllAction?.Invoke();
		}

		[Export ("selectAll:")]
		public void selectAll(NSObject sender)
		{
			((AppKit.NSDocumentController.SharedDocumentController.DocumentForWindow(this.Window)) as MyDocument)?.SelectAllAction?.Invoke();
		}
	}
}
