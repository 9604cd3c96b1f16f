namespace Velvario.ProjectMac
{
	using System;

	using AppKit;

	using Foundation;

    using CoreGraphics;

	using ObjCRuntime;

	/// <summary>
	/// Ribbon right and left scroller button.
	/// </summary>
	[Register("RibbonScrollerButton")]
	public class RibbonScrollerButton : NSButton
	{
		/// <summary>
		/// Nothing in this class invokes this callback; whoever owns the button decides when to
		/// raise it.
		/// </summary>
		public Action OnLongPressEvent;

		public RibbonScrollerButton(NativeHandle handle)
			: base(handle)
		{
			this.Initialize();
		}

		[Export("initWithCoder:")]
		public RibbonScrollerButton(NSCoder coder)
			: base(coder)
		{
			this.Initialize();
		}

		public RibbonScrollerButton(CGRect frameRect)
			: base(frameRect)
		{
			this.Initialize();
		}

		public RibbonScrollerButton()
		{
			this.Initialize();
		}

		private void Initialize()
		{
		}

        public override void AwakeFromNib()
        {
			base.AwakeFromNib();

			// The layer must exist so DrawRect can give it its border, background and rounded
			// corners.
			this.WantsLayer = true;
			this.Font = NSFont.SystemFontOfSize(9);
			// This is built from the title loaded from the nib, so it has to run after
			// base.AwakeFromNib.
			NSAttributedString a = new NSAttributedString(this.Title, new NSDictionary(NSStringAttributeKey.ForegroundColor, NSColor.Black));
			this.AttributedTitle = a;
			this.Alignment = NSTextAlignment.Left;
			this.SetButtonType(NSButtonType.MomentaryPushIn);
		}

		public override void DrawRect(CGRect dirtyRect)
		{
			base.DrawRect(dirtyRect);
			// The layer styling is reapplied on every draw, and the null check covers the case
			// where no layer exists yet.
			this.WantsLayer = true;
			if (this.Layer != null)
			{
				this.Layer.BorderWidth = 0.7f;
				this.Layer.BorderColor = NSColor.LightGray.CGColor;
				this.Layer.BackgroundColor = NSColor.White.CGColor;
				this.Layer.CornerRadius = 4;
			}
		}

		//Purpose of method is to update visibility of the 2 ribbon buttons
		//Hide is true if we want to hide
		//Hide is false if we want to show
        public void UpdateVisibility(bool hide)
        {
            this.Hidden = hide;
        }
	}
}
