/*
 * Hosts a fixed-height header strip above a table strip and sizes both to fill its own bounds;
 * both strips draw from the same SCalendar and document. Initialize builds the two children once
 * and wires them up. Resize recomputes their frames after the host's bounds change, and Invalidate
 * forwards redraw requests to both. Scroll deltas raised by the table are relayed to whoever
 * subscribes to this control's OnDeltaYChanged.
 */
using System;

using Foundation;
using AppKit;
using CoreGraphics;
using Velvario.HPV_Solo.Screens.Calendar;

namespace Velvario.ProjectMac
{
	[Register (nameof (NewCalendarControl))]
	public class NewCalendarControl : NSView
	{
		public Action<System.Runtime.InteropServices.NFloat> OnDeltaYChanged;
		public SCalendar SCalendar;
		NewCalendarHeader calendarHeader;
		NewCalendarTable calendarTable;
		MyDocument document;
		/// <summary>
		/// Height in points of the header strip; the table gets whatever height remains.
		/// </summary>
		int _calendarHeaderHeight = 20;

		public NewCalendarControl ()
		{
		}

		public NewCalendarControl (ObjCRuntime.NativeHandle handler) : base (handler)
		{
		}

		
		public NewCalendarControl (NSCoder coder) : base (coder)
		{
		}

		public NewCalendarControl (CGRect rect) : base (rect)
		{	
		}
					
		public override bool AcceptsFirstResponder ()
		{
			return true;
		}				

		public void Initialize (SCalendar sCalendar, MyDocument document, bool forPrint = false)
		{
			// Guard so repeated calls don't add a second header and table; only the first document
			// passed in is kept.
			if (this.document == null) {
				this.document = document;
				this.SCalendar = sCalendar;

				AcceptsTouchEvents = true;
				WantsLayer = true;
				Layer.BorderWidth = 1;
				Layer.BorderColor = NSColor.Black.CGColor;

				var width = (int)Bounds.Width;

				// AppKit views have their origin at the bottom-left by default, so the header is
				// placed at y = Height - 20 to appear on top. For example, in a 300-point-high
				// view the header spans y 280 to 300 and the table spans y 0 to 280.
				this.calendarHeader = new NewCalendarHeader (new CGRect (0, Bounds.Height - this._calendarHeaderHeight, width, this._calendarHeaderHeight));
				this.calendarHeader.Initialize (SCalendar, document, forPrint);
				AddSubview (this.calendarHeader);

				this.calendarTable = new NewCalendarTable (new CGRect (0, 0, width, Bounds.Height - this._calendarHeaderHeight));
				this.calendarTable.Initialize (SCalendar, document, forPrint);				
				AddSubview (this.calendarTable);

				// Forwards the table's scroll delta unchanged; nothing is sent if no one has
				// subscribed to this control's OnDeltaYChanged.
				calendarTable.OnDeltaYChanged += (obj) => {
					OnDeltaYChanged?.Invoke (obj);
				};
			}
		}

		public void Resize ()
		{
			// Before Initialize the children are null, so Resize does nothing then.
			if (this.calendarHeader != null && this.calendarTable != null) {

				var width = (int)Bounds.Width;

				this.calendarHeader.Frame = new CGRect (0, Bounds.Height - this._calendarHeaderHeight, width, this._calendarHeaderHeight);
				this.calendarHeader.Resize ();
				this.calendarTable.Frame = new CGRect (0, 0, width, Bounds.Height - this._calendarHeaderHeight);
				this.calendarTable.Resize ();
			}
		}

		public void Invalidate ()
		{
			this.calendarHeader.Invalidate ();
			this.calendarTable.Invalidate ();
		}
	}
}
