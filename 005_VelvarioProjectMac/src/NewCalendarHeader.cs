/*
 * Draws the calendar's header band by handing an OSXGraphics surface, sized to this view, to the
 * shared SCalendar's header painter. Initialize stores the calendar and document once and then
 * calls Resize. Resize rebuilds the surface and tells the header model its size, so it must run
 * before the first DrawRect, which uses that surface. Invalidate queues a full-view redraw on the
 * main thread and uses MultipleInvalidate to merge repeated requests until the next draw clears
 * it.
 */
using System;

using Foundation;
using AppKit;
using CoreGraphics;
using Velvario.HPV_Solo.Screens.Calendar;
using AlveTra;
using AlveTra.PseudoDrawing;

namespace Velvario.ProjectMac
{
	[Register (nameof (NewCalendarHeader))]
	public class NewCalendarHeader : NSView
	{
		public SCalendar SCalendar;
		public bool forPrint;
		OSXGraphics graph;
		MyDocument document;
		/// <summary>
		/// True while a redraw is queued but not yet drawn; Invalidate sets it and the end of
		/// DrawRect clears it.
		/// </summary>
		public bool MultipleInvalidate;

		public NewCalendarHeader ()
		{
		}

		public NewCalendarHeader (ObjCRuntime.NativeHandle handler) : base (handler)
		{

		}

		
		public NewCalendarHeader (NSCoder coder) : base (coder)
		{

		}

		public NewCalendarHeader (CGRect rect) : base (rect)
		{	
		}
					
		public override bool AcceptsFirstResponder ()
		{
			return true;
		}				

		public void Initialize (SCalendar sCalendar, MyDocument document, bool forPrint = false)
		{
			if (this.document == null) {
				this.document = document;
				this.SCalendar = sCalendar;

				AcceptsTouchEvents = true;

				Resize ();
			}
		}

		public void Resize ()
		{			
			// A new surface is created on every resize so that its size follows the current
			// bounds.
			this.graph = new OSXGraphics (new CGRect(0, 0, Bounds.Width, Bounds.Height));
			this.graph.Clip = new Rectangle (0, 0, (int)Bounds.Width, (int)Bounds.Height);
			this.graph.VisibleClipBounds = new Rectangle (0, 0, (int)Bounds.Width, (int)Bounds.Height);
			this.graph.ClipBounds = new Rectangle (0, 0, (int)Bounds.Width, (int)Bounds.Height);

			// The header model keeps its own size in whole points, truncated from the view's
			// bounds.
			SCalendar.calendarHeader.Size = new Size ((int)Bounds.Width, (int)Bounds.Height);
		}

		public override void DrawRect (CGRect dirtyRect)
		{
			base.DrawRect (dirtyRect);

			// When printing, the paint is bracketed by the current screen's BeforePrint and
			// AfterPrint.
			if (forPrint) {
				this.document.CurrentScreen.BeforePrint ();
			}
			try {
				var width = (int)Bounds.Width;
				var height = (int)Bounds.Height;
			
				this.graph.Clip = new Rectangle (0, 0, width, height);
				this.graph.VisibleClipBounds = new Rectangle (0, 0, width, height);
				this.graph.ClipBounds = new Rectangle (0, 0, width, height);
			
				SCalendar.calendarHeader.DrawHeader (new PaintEventArgs (this.graph, this.graph.Clip));
			} catch (Exception ex) {
				MainClass.ShowErrorAtDrawing (ex);
			}

			this.MultipleInvalidate = false;

			if (forPrint) {
				this.document.CurrentScreen.AfterPrint ();
			}
		}

		public void Invalidate ()
		{
			base.BeginInvokeOnMainThread (() => {
				// Both the flag test and the flag set run on the main thread, the same thread as
				// DrawRect, so a burst of calls marks the view dirty only once.
				if (!this.MultipleInvalidate) {
					this.MultipleInvalidate = true;
					this.SetNeedsDisplayInRect (new CGRect (0, 0, Bounds.Width, Bounds.Height));
				}
			});
		}

	}
}
