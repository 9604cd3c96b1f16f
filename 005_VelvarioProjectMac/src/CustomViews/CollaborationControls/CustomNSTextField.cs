/*
 * A text field that keeps its own attributed-text buffer for building a label from coloured pieces
 * and that reports mouse hovering over a chosen region. Each Append call adds a run in the
 * 17-point label font to the buffer and reassigns AttributedStringValue, so the display follows
 * every append. SetTrackingArea adds a tracking area owned by this field, so MouseEntered and
 * MouseExited fire and call the owner's popover actions.
 */
using System;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using AlveTra.PseudoDrawing;
using SolroTro;

namespace Velvario.ProjectMac.CustomViews.CollaborationControls
{
	public class CustomNSTextField : NSTextField
	{
		private NSTrackingArea _trackingArea;
		/// <summary>
		/// The buffer is the source of the displayed text; ResetText swaps it for an empty one, but
		/// the display changes only at the next append.
		/// </summary>
		private NSMutableAttributedString _mutableAttributedString = new NSMutableAttributedString ();
		private NSFont _fontForAppendedText = NSFont.LabelFontOfSize (17);

		//This action notifies the parent CollaborationInfoControl to show the popover
		public Action ShouldDisplayPopover;
		public Action ShouldClosePopover;

		public bool DotsAreVisible { get; set; }

		/// <summary>
		/// Gives measuring code a font at the same name and size as the appended text, so width
		/// checks match what is drawn.
		/// </summary>
		public Font CustomFont
		{
			get
			{
				return new Font (_fontForAppendedText.FontName, (float)_fontForAppendedText.PointSize);
			}
		}

		public CustomNSTextField (CGRect rect) : base (rect)
		{
		}

		public void ResetTrackingArea()
		{
			// Only replaces the stored reference with an empty tracking area; it does not change
			// which areas are registered on the view.
			_trackingArea = new NSTrackingArea ();
		}

		public void SetTrackingArea (CGRect rect)
		{
			// ActiveAlways lets the hover work even when the window is not key.
			_trackingArea = new NSTrackingArea (rect, (NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.ActiveAlways), this, null);

			AddTrackingArea (_trackingArea);
		}

		public override void MouseEntered(NSEvent theEvent)
		{
			ShouldDisplayPopover?.Invoke ();
		}

		public override void MouseMoved(NSEvent theEvent)
		{

		}

		public override void MouseExited(NSEvent theEvent)
		{
			ShouldClosePopover?.Invoke ();
		}

		public void ResetText()
		{
			_mutableAttributedString = new NSMutableAttributedString ();
		}

		public void AppendText (string text)
		{
			// Plain text is black on white; the two variants below colour either the background or
			// the text.
			var attributedText = new NSAttributedString (text, _fontForAppendedText, NSColor.Black, NSColor.White);

			_mutableAttributedString.Append (attributedText);

			this.AttributedStringValue = _mutableAttributedString;
		}

		public void AppendTextWithBackgroundColor (string text, Color color)
		{
			var attributedText = new NSAttributedString (text, _fontForAppendedText, NSColor.Black, GetNSColor (color));

			_mutableAttributedString.Append (attributedText);

			this.AttributedStringValue = _mutableAttributedString;
		}

		public void AppendTextWithForeColor (string text, Color color)
		{
			var attributedText = new NSAttributedString (text, _fontForAppendedText, GetNSColor (color), NSColor.White);

			_mutableAttributedString.Append (attributedText);

			this.AttributedStringValue = _mutableAttributedString;
		}

		public static NSColor GetNSColor (Color color)
		{
			// The Color components are passed to FromRgba unchanged.
			return NSColor.FromRgba (color.R, color.G, color.B, color.A);
		}
	}
}
