/*
 * Hosts a TeamMembersPlannerControl inside an AppKit view and connects Cocoa to the planner, which
 * draws and hit-tests through its own types. Mouse events are converted to top-left-origin
 * MouseEventArgs and forwarded to the planner. The planner in turn drives redraws, the cursor,
 * tooltips, the context menu and screen refreshes through delegates assigned in Initialize.
 * DrawRect hands the current View data to the planner just before drawing, and frame changes keep
 * the planner's Size equal to the view's bounds. Scroll wheel events are not handled here but
 * passed on through Scrolled to whoever owns the view.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using ValdeTra.Mpp;
using AlveTra.PMO.TeamMembersPlanner;
using AlveTra.PseudoDrawing;
using AlveTra.PseudoInteractions;
using AlveTra.Screens;
using System;
using Velvario.ProjectMac.ContextMenus.ContextMenusForTeamMemberPlanner;
using static AlveTra.PMO.TeamMembersPlanner.TeamMembersPlannerControl;

namespace Velvario.ProjectMac.CustomViews.PMO.TeamMembersPlanner
{
	[Register("TeamMemberPlannerControlView")]
	public class TeamMemberPlannerControlView : NSView
	{
		/// <summary>
		/// Raised after AppKit's own handling of each scroll wheel event and carries the raw
		/// NSEvent; nothing is raised when there are no subscribers.
		/// </summary>
		public EventHandler<ScrollWheelEventArgs> Scrolled;
		/// <summary>
		/// Copied into PlannerControl.View at the start of each DrawRect, so a change here takes
		/// effect on the next redraw.
		/// </summary>
		public ViewData View;
		public TeamMembersPlannerControl PlannerControl { get; private set; }
		/// <summary>
		/// Called from PlannerControl_RefreshScreenController; the empty default lets that path run
		/// before an owner assigns its own handler.
		/// </summary>
		public RefreshScreenControllerDelegate RefreshScreenController = (bool newItems, bool preserveScroll) => { };

		private NSTrackingArea m_TrackingArea;
		/// <summary>
		/// Kept by RightMouseUp so the context menu can be popped up against the last right click.
		/// </summary>
		private NSEvent m_LastRightMouseUpEvent;
		private ContextMenuForTeamMemberPlanner m_ContextMenu;
		/// <summary>
		/// Allows one refresh-and-redraw attempt after a failed draw; it is cleared while that
		/// attempt is pending and set again by any successful draw.
		/// </summary>
		private bool m_ShouldRetryInDrawFailed = true;

		public class ScrollWheelEventArgs : EventArgs
		{
			public NSEvent Event { get; private set; }
			public ScrollWheelEventArgs(NSEvent theEvent)
			{
				Event = theEvent;
			}
		}


		public TeamMemberPlannerControlView()
		{
			Initialize();
		}

		public TeamMemberPlannerControlView(NativeHandle handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public TeamMemberPlannerControlView(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		private void Initialize()
		{
			AcceptsTouchEvents = true;
			// Tracking the visible rect with MouseMoved and MouseEnteredAndExited is what delivers
			// MouseMoved and MouseExited to this view without a button pressed.
			m_TrackingArea = new NSTrackingArea(Bounds, NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.InVisibleRect | NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.CursorUpdate | NSTrackingAreaOptions.MouseEnteredAndExited, this, null);
			AddTrackingArea(m_TrackingArea);

			PlannerControl = new TeamMembersPlannerControl();
			// Both invalidation callbacks mark the whole bounds dirty; the rectangle passed to
			// OnInvalidateRect is not used.
			PlannerControl.OnInvalidate = () =>
			{
				SetNeedsDisplayInRect(Bounds);
			};

			PlannerControl.OnInvalidateRect = (AlveTra.Rectangle rect) =>
			{
				SetNeedsDisplayInRect(Bounds);
			};

			PlannerControl.OnCursorChanged += PlannerControl_OnCursorChanged;
			PlannerControl.ShowToolTip = ShowToolTip;
			PlannerControl.HideToolTip = HideToolTip;
			PlannerControl.RefreshScreenController = PlannerControl_RefreshScreenController;
			PlannerControl.ShowContextMenu = PlannerControl_ShowContextMenu;

			SetupPlannerControlContextMenu();
		}

		[Export("awakeFromNib")]
		public void AwakeFromNib()
		{
			// Bounds are truncated to whole units, so 640.7 × 480.2 becomes 640 × 480.
			PlannerControl.Size = new Size((int)Bounds.Width, (int)Bounds.Height);
			PlannerControl.Invalidate(true);
		}

		void PlannerControl_OnCursorChanged(object sender, EventArgs e)
		{
			NSCustomCursors.RefreshCursor(PlannerControl.Cursor);
		}

		public override void DrawRect(CGRect dirtyRect)
		{
			try
			{
				OSXGraphics graphics = OSXGraphics.FromView(this);
				PlannerControl.View = View;
				PlannerControl.Draw(graphics);
				m_ShouldRetryInDrawFailed = true;
			}
			catch (Exception)
			{
				// try to refresh and display again...
				if (m_ShouldRetryInDrawFailed)
				{
					m_ShouldRetryInDrawFailed = false;
					// Both flags are true, so the owner reloads items and the planner scrolls back
					// to its current date before the next draw; a second failure in a row is
					// swallowed without another retry.
					PlannerControl_RefreshScreenController(true, true);
					SetNeedsDisplayInRect(Bounds);
				}
			}
		}

		/// <summary>
		/// Converts AppKit's bottom-left-origin point to the planner's top-left origin: with a
		/// bounds height of 400, a cursor at Y 100 becomes Y 300, while X is only truncated.
		/// </summary>
		public System.Drawing.Point LocationForPCL(CGPoint cursorLocation)
		{
			return new System.Drawing.Point((int)cursorLocation.X, (int)(Bounds.Height - (int)cursorLocation.Y));
		}

		public override void MouseMoved(NSEvent theEvent)
		{
			base.MouseMoved(theEvent);

			CGPoint cursor = ConvertPointFromView(theEvent.LocationInWindow, null);
			var point = LocationForPCL(cursor);
			// The left-button handlers send MouseButtons.Left with zero clicks and zero delta,
			// even for moves with no button down.
			MouseEventArgs ev = new MouseEventArgs(MouseButtons.Left, 0, point.X, point.Y, 0);

			PlannerControl.OnMouseMove(ev);
			// The cursor is refreshed after every move so a cursor chosen by the planner's hover
			// handling shows at once.
			PlannerControl_OnCursorChanged(this, EventArgs.Empty);
		}

		public override void MouseDragged(NSEvent theEvent)
		{
			base.MouseDragged(theEvent);

			CGPoint cursor = ConvertPointFromView(theEvent.LocationInWindow, null);
			var point = LocationForPCL(cursor);
			MouseEventArgs ev = new MouseEventArgs(MouseButtons.Left, 0, point.X, point.Y, 0);
			PlannerControl.OnMouseMove(ev);
		}

		public override void MouseDown(NSEvent theEvent)
		{
			base.MouseDown(theEvent);

			CGPoint cursor = ConvertPointFromView(theEvent.LocationInWindow, null);
			var point = LocationForPCL(cursor);
			MouseEventArgs ev = new MouseEventArgs(MouseButtons.Left, 0, point.X, point.Y, 0);
			PlannerControl.OnMouseDown(ev);
		}

		public override void MouseUp(NSEvent theEvent)
		{
			base.MouseUp(theEvent);

			CGPoint cursor = ConvertPointFromView(theEvent.LocationInWindow, null);
			var point = LocationForPCL(cursor);

			// On the second click of a double click only OnMouseDoubleClick is sent; the planner
			// gets no OnMouseUp for that release.
			if (theEvent.ClickCount == 2)
			{
				MouseEventArgs dblEv = new MouseEventArgs(MouseButtons.Left, 2, point.X, point.Y, 0);
				PlannerControl.OnMouseDoubleClick(dblEv);
				return;
			}

			MouseEventArgs ev = new MouseEventArgs(MouseButtons.Left, 0, point.X, point.Y, 0);
			PlannerControl.OnMouseUp(ev);
		}

		public override void RightMouseUp(NSEvent theEvent)
		{
			base.RightMouseUp(theEvent);

			// Stored before forwarding, so PlannerControl_ShowContextMenu has an event to anchor
			// the menu on if the planner asks for it.
			m_LastRightMouseUpEvent = theEvent;

			CGPoint cursor = ConvertPointFromView(theEvent.LocationInWindow, null);
			var point = LocationForPCL(cursor);
			MouseEventArgs ev = new MouseEventArgs(MouseButtons.Right, 0, point.X, point.Y, 0);
			PlannerControl.OnMouseUp(ev);
		}

		public override void MouseExited(NSEvent theEvent)
		{
			base.MouseExited(theEvent);
			// Sends (-1, -1) with no button, which is a position outside the view, so the planner
			// sees the pointer leave.
			PlannerControl.OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, -1, -1, 0));
		}

		public override void ScrollWheel(NSEvent theEvent)
		{
			base.ScrollWheel(theEvent);
			Scrolled?.Invoke(this, new ScrollWheelEventArgs(theEvent));
		}

		public override void SetFrameSize(CGSize newSize)
		{
			base.SetFrameSize(newSize);

			// SetFrameSize can run from the base constructor, before Initialize has created the
			// planner.
			if (PlannerControl == null)
			{
				return;
			}

			PlannerControl.Size = new Size((int)Bounds.Width, (int)Bounds.Height);
			PlannerControl.Invalidate(true);
		}

		public override void ViewDidEndLiveResize()
		{
			base.ViewDidEndLiveResize();

			// The tracking area is rebuilt with the new bounds after a live resize; SetFrameSize
			// has already resized the planner.
			if (m_TrackingArea != null)
			{
				RemoveTrackingArea(m_TrackingArea);
			}

			m_TrackingArea = new NSTrackingArea(Bounds, NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.InVisibleRect | NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.CursorUpdate | NSTrackingAreaOptions.MouseEnteredAndExited, this, null);
			AddTrackingArea(m_TrackingArea);
		}

		void ShowToolTip(string text, int x, int y)
		{
			// x and y are not used, because AppKit places the tooltip itself.
			ToolTip = text;
		}

		void HideToolTip()
		{
			RemoveAllToolTips();
		}

		void PlannerControl_RefreshScreenController(bool newItems, bool preserveScroll)
		{
			// The date is captured before the owner refreshes, so ScrollToDate can bring the
			// planner back to it afterwards.
			var currentDate = PlannerControl.CurrentDate;
			this.RefreshScreenController(newItems, preserveScroll);
			if (preserveScroll)
			{
				PlannerControl.ScrollToDate(currentDate);
			}
			PlannerControl.Invalidate(true);
		}

		void PlannerControl_ShowContextMenu()
		{
			// Without a recorded right click there is no event to position the menu, so the
			// request is ignored.
			if(m_LastRightMouseUpEvent == null)
			{
				return;
			}

			if(m_ContextMenu == null)
			{
				return;
			}

			NSMenu.PopUpContextMenu(m_ContextMenu, m_LastRightMouseUpEvent, this);
		}

		void SetupPlannerControlContextMenu()
		{
			m_ContextMenu = new ContextMenuForTeamMemberPlanner();
			// InsertTask is the only menu item wired here, and it adds a task through the planner.
			m_ContextMenu.InsertTask.Activated += InsertTask_Activated;
		}

		void InsertTask_Activated(object sender, EventArgs e)
		{
			PlannerControl.AddTask();
		}
	}
}
