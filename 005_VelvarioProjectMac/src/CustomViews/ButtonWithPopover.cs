/*
 * Borderless ribbon-style button with a "more" icon above its label that opens a
 * MoreButtonsPopover anchored to itself when clicked. Every constructor runs Initialize, which
 * creates the popover, wires the click handler and sets the look.
 */
using System;
using Velvario.ProjectMac.PopoversRibbon;
using Foundation;
using AppKit;
using CoreGraphics;
using ObjCRuntime;

namespace Velvario.ProjectMac.CustomViews
{
    [Register("ButtonWithPopover")]
    public class ButtonWithPopover : LockableButton
    {
        public MoreButtonsPopover Popover { get; set; }

        public ButtonWithPopover(NativeHandle handle) : base(handle) 
        {
            Initialize(); 
        }
        
        [Export("initWithCoder:")]
        public ButtonWithPopover(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public ButtonWithPopover(CGRect frameRect) : base(frameRect)
        {
            Initialize(); 
        }

        public ButtonWithPopover()
        {
            Initialize();
        }

        private void Initialize()
        {
            // One popover is created per button and reused on every click.
            Popover = new MoreButtonsPopover(new CoreGraphics.CGSize(125, 555), new CoreGraphics.CGSize(115, 555));
            SetEvents();
            Image = MacUtils.loadImageFromBundle("Images/more.png");
            // Every "." in the localized label is removed, not only a trailing one.
            Title = AppDelegate.lang.ValueForKey("kTabCategory_More").Replace(".", "");
            Alignment = NSTextAlignment.Center;
            ImageScaling = NSImageScale.None;
            ImagePosition = NSCellImagePosition.ImageBelow;
            State = NSCellStateValue.On;
            LineBreakMode = NSLineBreakMode.TruncatingTail;
            // ContentTintColor exists only on Mojave and later, so older systems skip it.
            if (AppDelegate.IsMojaveOrHigher)
            {
                ContentTintColor = NSColor.ControlText;
            }
            Bordered = false;
        }

        private void SetEvents()
        {
            Activated += (object senderr, EventArgs ee) =>
            {
                // The popover is anchored to the button's own bounds and opens from its max-Y
                // edge.
                Popover.Show((senderr as NSButton).Bounds, senderr as NSView, NSRectEdge.MaxYEdge);
            };
        }
    }
}
