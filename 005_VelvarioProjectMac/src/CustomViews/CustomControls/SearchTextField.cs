/*
 * Composite search box that places a borderless text field and an image button inside a fixed 537
 * by 32 frame and draws a light gray outline around them. Pressing Enter in the field or clicking
 * the button calls EnterAction. StringValue reads and writes the field's text.
 */
using System;
using System.Runtime.InteropServices;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace Velvario.ProjectMac.CustomViews.CustomControls
{
	[Register("SearchTextField")]
	public class SearchTextField : NSView
	{
		#region Constructors

		// Called when created from unmanaged code
		public SearchTextField() : base()
		{
			Init();
		}
		public SearchTextField(NativeHandle handle) : base(handle)
		{
			Init();
		}

		// Shared initialization code
		void Init()
		{
			// Fixed geometry: the field is 505 wide starting at x=2, and the 25 by 25 button sits
			// at x=508, so its right edge is at 533, inside the 537-wide frame.
			SetFrameSize(new CGSize(537, 32));
			this._textField.FocusRingType = NSFocusRingType.None;
			this._textField.SetFrameSize(new CGSize(505, 23));
			this._textField.SetFrameOrigin(new CGPoint(2, 2));
			this._textField.Bordered = false;
 			this._textField.PlaceholderString = "Search for online templates";
			this._textField.Cell.BaseWritingDirection = NSWritingDirection.Natural;
			this._textField.Cell.UserInterfaceLayoutDirection = NSUserInterfaceLayoutDirection.LeftToRight;

			this._image.SetFrameSize(new CGSize(25, 25));
			this._image.SetFrameOrigin(new CGPoint(508, 4));
			// Loads the bundled image and scales it to the button's 25 by 25 size.
			this._image.Image = new NSImage(MacUtils.loadImageFromBundle("Images/search32.png").CGImage, new CGSize(25, 25));
			this._image.ImagePosition = NSCellImagePosition.ImageOnly;
			this._image.Bordered = false;

			this.AddSubview(this._textField);
			this.AddSubview(this._image);

			// Both handlers read EnterAction only when they fire, so it can be assigned after
			// construction.
			_image.Activated += (s, e) =>
			{
				EnterAction?.Invoke();
			};

			_textField.Activated += (s, e) =>
			{
				EnterAction?.Invoke();
			};
		}

		#endregion

		public Action EnterAction;

		public override void DrawRect(CGRect dirtyRect)
		{
			base.DrawRect(dirtyRect);
			NFloat borderWidth = 0.5f;
			var pattern = 10;
			var color = NSColor.LightGray;

			var ctx = NSGraphicsContext.CurrentContext.CGContext;
			ctx.SetLineWidth(borderWidth);
            ctx.SetLineDash(0, new NFloat[pattern]);
			ctx.SetStrokeColor(color.CGColor);
			// Insetting by the border width keeps the 0.5 stroke, which is centred on the path,
			// inside the bounds.
			ctx.AddRect(Bounds.Inset(borderWidth, borderWidth));
			ctx.StrokePath();
		}

		public string StringValue
		{
			get { return _textField.StringValue; }
			set { _textField.StringValue = value; }
		}

		/// <summary>
		/// Field initializers run before the constructor bodies, so Init can use these controls.
		/// </summary>
		private NSTextField _textField = new NSTextField();
		private NSButton _image = new NSButton();
	}
}
