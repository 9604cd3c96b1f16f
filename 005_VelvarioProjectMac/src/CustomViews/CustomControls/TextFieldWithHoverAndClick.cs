/*
 * Non-editable label that acts as a link when in button mode. In that mode it uses the theme
 * color, underlines its text on hover, and raises MouseClick with its text when pressed. Otherwise
 * the text is black and hover and clicks are ignored. The tracking area is rebuilt on every
 * update.
 */
using System;
using CoreGraphics;
using AppKit;
using Foundation;
using ObjCRuntime;

namespace Velvario.ProjectMac.CustomViews.CustomControls
{
	[Register("TextFieldWithHoverAndClick")]
	public class TextFieldWithHoverAndClick : NSTextField
	{
		#region Constructors

		public TextFieldWithHoverAndClick(string text, bool isButton = true) : base()
		{
			this._text = text;
			this._isButton = isButton;
			Init();
		}
		/// <summary>
		/// This constructor does not call Init, so the text stays empty and no styling is applied.
		/// </summary>
		public TextFieldWithHoverAndClick(NativeHandle handle) : base(handle)
		{
		}
		public void Init()
		{
			this.Editable = false;
			this.Bordered = false;
			this._textColor = _isButton ? AppDelegate.themeColor : NSColor.Black;
			this.AttributedStringValue = new NSAttributedString(_text, new NSStringAttributes()
			{
				ForegroundColor = _textColor,
				ParagraphStyle = new NSMutableParagraphStyle()
				{
					Alignment = NSTextAlignment.Left
				},
				Font = MacUtils.getFont("Segoe UI", 11, false, false, false)
			});
			// Width is 1.25 times the measured text width, so 80-point-wide text gives a 100-wide
			// frame; the height is always 35.
			this.SetFrameSize(new CGSize((this.AttributedStringValue).Size.Width * 1.25, 35));
		}

		#endregion

		private NSColor _textColor;
		private bool _isButton;

		private string _text = "";
		/// <summary>
		/// Receives the text the label was constructed with.
		/// </summary>
		public Action<string> MouseClick;

		public override void MouseDown(NSEvent theEvent)
		{
			base.MouseDown(theEvent);
			if (!_isButton)
				return;

			// Clears the underline before raising the click; passing null skips the base exit
			// handling.
			MouseExited(null);
			MouseClick?.Invoke(_text);
		}

		public override void MouseEntered(NSEvent theEvent)
		{
			if (theEvent != null)
				base.MouseEntered(theEvent);
			if (!_isButton)
				return;

			// The whole attribute set is rebuilt with the same color, font and alignment as Init,
			// adding only the underline.
			this.AttributedStringValue = new NSAttributedString(_text, new NSStringAttributes()
			{
				UnderlineStyle = 1,
				ForegroundColor = _textColor,
				ParagraphStyle = new NSMutableParagraphStyle()
				{
					Alignment = NSTextAlignment.Left
				},
				Font = MacUtils.getFont("Segoe UI", 11, false, false, false)
			});
		}

		public override void MouseExited(NSEvent theEvent)
		{
			if (theEvent != null)
				base.MouseExited(theEvent);

			if (!_isButton)
				return;

			// Same attributes as Init, with an explicit UnderlineStyle of 0 to remove the hover
			// underline.
			this.AttributedStringValue = new NSAttributedString(_text, new NSStringAttributes()
			{
				UnderlineStyle = 0,
				ForegroundColor = _textColor,
				ParagraphStyle = new NSMutableParagraphStyle()
				{
					Alignment = NSTextAlignment.Left
				},
				Font = MacUtils.getFont("Segoe UI", 11, false, false, false)
			});
		}
		public override void UpdateTrackingAreas()
		{
			foreach (var trackingArea in TrackingAreas())
				RemoveTrackingArea(trackingArea);

			CreateTrackingArea();

			base.UpdateTrackingAreas();
		}

		// Creates a new area to track the mouse
		void CreateTrackingArea()
		{
			var options =
				NSTrackingAreaOptions.ActiveAlways |
				NSTrackingAreaOptions.MouseEnteredAndExited;

			//https://devforums.apple.com/message/920230#920230
			NSTrackingArea ntTall = new NSTrackingArea(Bounds, options, this, null);

			AddTrackingArea(ntTall);
		}
	}
}
