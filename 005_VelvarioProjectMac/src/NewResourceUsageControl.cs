/*
 * Hosts the resource usage screen. It contains a horizontal scroller strip at the bottom, a
 * NewResourceUsageView body above it and a NewTimeScaleResourceUsage strip at the top, all tied to
 * the shared model's hScrollBar. Initialize builds the children once and wires the scroller, the
 * model's refresh and invalidate callbacks and the zoom delegate. Later mouse and wheel events are
 * forwarded to the children's logic methods unless DisableEvents is set. Vertical wheel movement
 * is passed out through OnDeltaYChanged. In print mode no scroller is created and sliderHeight
 * becomes 0, so the body starts at the bottom edge.
 */
using Foundation;
using System;
using AppKit;
using CoreGraphics;
using AlveTra.PseudoDrawing;
using AlveTra.PseudoInteractions;
using AlveTra.Screens;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;

namespace Velvario.ProjectMac
{
	[Register("NewResourceUsageControl")]
	public class NewResourceUsageControl : NSView
	{
		public Velvario.HPV_Solo.Screens.Resource_Usage.SResourceUsage SResourceUsage;
		NSScroller hScroller;
		/// <summary>
		/// Not constant, because print mode sets it to 0 to give the scroller strip's space to the
		/// body.
		/// </summary>
		int sliderHeight = 15;
		MyDocument document;
		NewResourceUsageView resourceUsageView;
		NewTimeScaleResourceUsage timeScaleView;

		/// <summary>
		/// Consulted on mouse-up so that timescale clicks are ignored while a grid cell is being
		/// edited.
		/// </summary>
		NewGridControl gridView;

		public NewResourceUsageControl()
		{
		}

		public NewResourceUsageControl(ObjCRuntime.NativeHandle handler) : base(handler)
		{
		}

		public NewResourceUsageControl(NSCoder coder) : base(coder)
		{
		}

		public NewResourceUsageControl(CGRect rect) : base(rect)
		{
		}

		/// <summary>
		/// Builds the children only on the first call with a null document field, but the knob
		/// refresh at the end runs on every non-print call.
		/// </summary>
		public void Initialize(Velvario.HPV_Solo.Screens.Resource_Usage.SResourceUsage sResourceUsage, MyDocument document, NewGridControl gridView, bool forPrint = false)
		{
			if (this.document == null)
			{
				this.document = document;
				SResourceUsage = sResourceUsage;
				this.gridView = gridView;

				AcceptsTouchEvents = true;
				WantsLayer = true;
				Layer.BorderWidth = 1;
				Layer.BorderColor = NSColor.Black.CGColor;

				var w = (int) Bounds.Width;
				
				if (forPrint)
					sliderHeight = 0;

				if (!forPrint)
				{
					hScroller = new NSScroller(new CGRect(0, 0 ,w, sliderHeight));
					hScroller.ScrollerStyle = NSScrollerStyle.Legacy;
					AddSubview(hScroller);
					
					hScroller.Enabled = true;
					hScroller.Target = this;
					hScroller.Activated += (sender, e) =>
					{
						// Maps the 0..1 fraction onto -5..Maximum. For example, with Maximum 95,
						// FloatValue 0 gives -5, 0.5 gives 45 and 1 gives 95.
						int val = (int) (hScroller.FloatValue * (SResourceUsage.hScrollBar.Maximum + 5)) - 5;

						SResourceUsage.hScrollBar.RaiseEvents = true;
						SResourceUsage.hScrollBar.Value = (val);
					};

					// Model to scroller: Value 30 with Maximum 120 gives FloatValue 0.25 and a
					// 1/120 knob.
					SResourceUsage.hScrollBar.RefreshRealScroll += (sender, e) =>
					{
						hScroller.KnobProportion = 1F/SResourceUsage.hScrollBar.Maximum;
						hScroller.FloatValue = (float)SResourceUsage.hScrollBar.Value / (float)SResourceUsage.hScrollBar.Maximum;
					};

					// Assigned with =, so this replaces any earlier invalidate handler on the
					// panel.
					SResourceUsage.panelResUsage.OnInvalidate = () =>
					{
						Invalidate();
					};
				}

				// Fills the height above the scroller strip, for example 385 points for a view 400
				// high.
				resourceUsageView = new NewResourceUsageView(new CGRect(0, sliderHeight, w, Bounds.Height - sliderHeight));
				resourceUsageView.Initialize(SResourceUsage, document, forPrint);
				AddSubview(resourceUsageView);

				// Pinned to the top edge: a 400-point view with a 40-point timescale places it at
				// y 360. Because it is added after the body, it lies over the body's top portion.
				timeScaleView = new NewTimeScaleResourceUsage(new CGRect(0, (Bounds.Height - SResourceUsage.resUsage.mTimescale.Height), w, SResourceUsage.resUsage.mTimescale.Height));
				timeScaleView.Initialize(SResourceUsage, document, forPrint);
				AddSubview(timeScaleView);

				if (!forPrint)
				{
					trackingArea = new NSTrackingArea(Bounds,
						NSTrackingAreaOptions.MouseMoved |
						NSTrackingAreaOptions.MouseEnteredAndExited |
						NSTrackingAreaOptions.ActiveAlways |
						NSTrackingAreaOptions.CursorUpdate |
						NSTrackingAreaOptions.InVisibleRect,
						this, null);
					AddTrackingArea(trackingArea);

					// Forwards zoom requests to the document, always passing false as the final
					// argument.
					SResourceUsage.ShowUsageZoom = (Timescale timescale, MPPDatePattern datePattern, ArrayList tasks, DateTime earliestStart, DateTime projectFinish, int widthZoom, bool usage) =>
					{
						return document.ShowZoom(timescale, datePattern, tasks, earliestStart, projectFinish, widthZoom, usage, false);
					};
				}
			}

			if (!forPrint)
			{
				hScroller.KnobProportion = 1F/SResourceUsage.hScrollBar.Maximum;
			}
		}

		/// <summary>
		/// Does nothing until both children exist. The body gets one extra point of height, so a
		/// 400-point view with a 15-point strip gives 386.
		/// </summary>
		public void Resize()
		{
			if (resourceUsageView != null && timeScaleView != null)
			{
				var w = (int)Bounds.Width;
				hScroller.Frame = new CGRect(0, 0, w, sliderHeight);
				resourceUsageView.Frame = new CGRect(0, sliderHeight, w, Bounds.Height - sliderHeight + 1);
				resourceUsageView.Resize();
				timeScaleView.Frame = new CGRect(0, (Bounds.Height - SResourceUsage.resUsage.mTimescale.Height), w, SResourceUsage.resUsage.mTimescale.Height);
				timeScaleView.Resize();
			}
		}

		/// <summary>
		/// Forwards to both children, so it requires Initialize to have created them.
		/// </summary>
		public void Invalidate()
		{
			resourceUsageView.Invalidate();
			timeScaleView.Invalidate();
		}
		NSTrackingArea trackingArea;

		/// <summary>
		/// While true, mouse-up, mouse-move and wheel events stop after the base call.
		/// </summary>
		public bool DisableEvents { get; set; }

		/// <summary>
		/// Tooltips are cleared on every enabled release, but the timescale sees the click only
		/// when the grid has no active editor.
		/// </summary>
		public override void MouseUp(NSEvent theEvent)
		{
			base.MouseUp(theEvent);
			if (DisableEvents)
				return;

			RemoveAllToolTips();
			if (gridView.EditControl == null)
			{
				timeScaleView.MouseUpLogic(theEvent);
			}
		}

		/// <summary>
		/// The same event goes to the timescale first and then to the body.
		/// </summary>
		public override void MouseMoved(NSEvent theEvent)
		{
			base.MouseMoved(theEvent);
			if (DisableEvents)
				return;
			timeScaleView.MouseMoveLogic(theEvent);
			resourceUsageView.MouseMoveLogic(theEvent);
		}

		/// <summary>
		/// Each axis is handled separately, and a diagonal gesture above the threshold on both axes
		/// triggers both handlers.
		/// </summary>
		public override void ScrollWheel(NSEvent theEvent)
		{
			base.ScrollWheel(theEvent);
			if (DisableEvents)
				return;

			var deltaX = theEvent.DeltaX;
			if (Math.Abs(deltaX) > 0.1)
				DeltaXChanged(deltaX);

			var deltaY = theEvent.DeltaY;
			if (Math.Abs(deltaY) > 0.1)
				DeltaYChanged(deltaY);
		}

		/// <summary>
		/// Moves the fraction by deltaX / (2 × Maximum), then maps it back. For example, with
		/// Maximum 50, FloatValue 0.4 and deltaX 10, the fraction becomes 0.3 and the value 15. The
		/// model is written only when the integer value changes.
		/// </summary>
		void DeltaXChanged(nfloat deltaX)
		{
			var valueWas = SResourceUsage.hScrollBar.Value;

			// Inverse!!
			hScroller.FloatValue = (float)(hScroller.FloatValue - (deltaX / (SResourceUsage.hScrollBar.Maximum*2)));

			int val = (int) (hScroller.FloatValue * SResourceUsage.hScrollBar.Maximum);
			if (valueWas != val)
			{
				SResourceUsage.hScrollBar.RaiseEvents = true;
				SResourceUsage.hScrollBar.Value = (val);
			}
		}

		/// <summary>
		/// Receives the raw vertical delta. When no handler is set, the movement is dropped.
		/// </summary>
		public Action<nfloat> OnDeltaYChanged;
		void DeltaYChanged(nfloat deltaY)
		{
			if (OnDeltaYChanged != null)
				OnDeltaYChanged(deltaY);
		}
	}
}
