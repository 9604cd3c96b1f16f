/*
 * A ribbon button that can draw a small lock over itself and can take its title from a language
 * key. Setting LangKeyTitle or ShowLock marks the button for redraw. DrawRect adds the lock after
 * the normal drawing when ShowLock is on.
 */
using System;
using CoreGraphics;
using AppKit;
using static MppPlusUtils;
using Foundation;
using ObjCRuntime;
namespace Velvario.ProjectMac
{
    [Register("LockableButton")]
    public class LockableButton : RibbonButton
    {
        /// <summary>
        /// Loaded once and shared by every instance; while it is null, no lock is drawn.
        /// </summary>
        public static NSImage img = MacUtils.loadImageFromBundle("Images/lock.png");
        string _langKeyTitle;
        bool _showLock;
        public ToggleableFunctionalities ToggleableFunc = ToggleableFunctionalities.free;
        public bool IsRibbonFunctionality = true;
        public bool Flag;
        public TextFieldWithEvents AssignedTriangleButton { get; set; }

        public LockableButton(NativeHandle handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public LockableButton(NSCoder coder) : base(coder)
        {
        }

        public LockableButton(CGRect frameRect) : base(frameRect)
        {
        }

        public LockableButton() : base()
        {
        }

        public string LangKeyTitle
        {
            get
            {
                return _langKeyTitle;
            }
            set
            {
                _langKeyTitle = value;
                // A null or empty key keeps the current title but still triggers a redraw.
                if (!string.IsNullOrEmpty(LangKeyTitle))
                {
                    Title = MyDocument.FormatStringForMultiLine(MyDocument.GetRibbonButtonTitle(LangKeyTitle), 13);
                }
                NeedsDisplay = true;
            }
        }

        public bool ShowLock
        {
            get
            {
                return _showLock;
            }
            set
            {
                _showLock = value;
                NeedsDisplay = true;
            }
        }

        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);
            if (ShowLock && img != null)
            {
                // The lock is drawn at a third of the image's size, centred on a point shifted
                // right of the button's centre by half the button image's width. For example,
                // bounds 60 wide, a button image 20 wide and a lock image 30 wide give a 10-point
                // lock at x = 40 - 5 = 35.
                var size = new CGSize(img.Size.Width / 3, img.Size.Height / 3);
                var imageWidth = Image != null ? Image.Size.Width : 0;
                var x = (Bounds.Width + imageWidth) / 2 - size.Width / 2;
                var rect = new CGRect(new CGPoint(x, Bounds.Top + 4), size);
                img.Draw(rect, CGRect.Empty, NSCompositingOperation.SourceOver, 1, true, null);
            }
        }
    }
}
