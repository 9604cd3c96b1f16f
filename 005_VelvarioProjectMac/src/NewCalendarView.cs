/*
 * Draws the month navigation bar: a read-only label on the left and previous and next buttons on
 * the right, which call SCalendar's left and right click handlers. AwakeFromNib creates the
 * subviews when the view is loaded from a nib. Initialize binds the calendar and sets
 * ChangeMonthText as the calendar's month-label callback, so it must come before any button click.
 * Resize repositions the three subviews for the current width.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using AlveTra.PseudoDrawing;
using Velvario.HPV_Solo.Screens.Calendar;
using System;

namespace Velvario.ProjectMac
{
	[Register (nameof (NewCalendarView))]
	public class NewCalendarView : NSView
	{
		public SCalendar SCalendar;
		MyDocument document;
		NSTextField monthLabel;
		NSButton rightButton;
		NSButton leftButton;
		/// <summary>
		/// Buttons are 40 points wide with a 10-point gap between them; the label takes the rest of
		/// the width.
		/// </summary>
		int buttonWidth = 40;
		int spaceBetweenButtons = 10;
	
		public NewCalendarView ()
		{

		}

		public NewCalendarView (ObjCRuntime.NativeHandle handler) : base (handler)
		{
			
		}

		
		public NewCalendarView (NSCoder coder) : base (coder)
		{

		}

		public NewCalendarView (CGRect rect) : base (rect)
		{	
		}
					
		public override bool AcceptsFirstResponder ()
		{
			return true;
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			// For a 300-point-wide view, the label spans 0 to 210, the left button 210 to 250, and
			// the right button 260 to 300.
			this.monthLabel = new NSTextField (new CGRect (0, 0, Bounds.Width - (2 * this.buttonWidth) - this.spaceBetweenButtons, Bounds.Height));
			this.monthLabel.Editable = false;
			this.monthLabel.BackgroundColor = NSColor.FromRgb (Color.WhiteSmoke.R, Color.WhiteSmoke.G, Color.WhiteSmoke.B);
			this.monthLabel.StringValue = "Date";
			AddSubview (this.monthLabel);

			this.rightButton = new NSButton (new CGRect (Bounds.Width - this.buttonWidth, 0, this.buttonWidth, Bounds.Height));
			this.rightButton.Title = "▶";
			this.rightButton.Activated += (object sender, EventArgs e) => {
				SCalendar.ButtonRightClick ();
			};
			AddSubview (this.rightButton);

			this.leftButton = new NSButton (new CGRect (Bounds.Width - (2 * this.buttonWidth) - this.spaceBetweenButtons, 0, this.buttonWidth, Bounds.Height));
			this.leftButton.Title = "◀";
			this.leftButton.Activated += (object sender, EventArgs e) => {
				SCalendar.ButtonLeftClick ();
			};
			AddSubview (this.leftButton);
		}

		public void Initialize (SCalendar sCalendar, MyDocument document, bool forPrint = false)
		{
			if (this.document == null) {
				this.document = document;
				this.SCalendar = sCalendar;
				// From here on, each month-label change the calendar reports is written into
				// monthLabel.
				this.SCalendar.OnMonthLabelChanged = ChangeMonthText;
				this.SCalendar.calendarTable.SetLabel ();

				AcceptsTouchEvents = true;
				WantsLayer = true;
				Layer.BorderWidth = 1;
				Layer.BorderColor = NSColor.Black.CGColor;
				// The layer background matches the label's WhiteSmoke color, so the bar looks
				// uniform behind the buttons.
				Layer.BackgroundColor = NSColor.FromRgb (Color.WhiteSmoke.R, Color.WhiteSmoke.G, Color.WhiteSmoke.B).CGColor;
			}
		}

		public void ChangeMonthText (string newValue)
		{
			// The label exists only once AwakeFromNib has run, and updates that arrive earlier are
			// dropped.
			if (this.monthLabel != null) {
				this.monthLabel.StringValue = newValue;
			}
		}

		public void Resize ()
		{
			// Does nothing until AwakeFromNib has created the subviews.
			if (this.monthLabel != null && this.rightButton != null && this.leftButton != null) {
				// Uses the same layout as AwakeFromNib, so the buttons stay pinned to the right
				// edge as the width changes.
				this.monthLabel.Frame = new CGRect (0, 0, Bounds.Width - (2 * this.buttonWidth) - this.spaceBetweenButtons, Bounds.Height);
				this.rightButton.Frame = new CGRect (Bounds.Width - this.buttonWidth, 0, this.buttonWidth, Bounds.Height);
				this.leftButton.Frame = new CGRect (Bounds.Width - (2 * this.buttonWidth) - this.spaceBetweenButtons, 0, this.buttonWidth, Bounds.Height);
			}
		}
	}
}
