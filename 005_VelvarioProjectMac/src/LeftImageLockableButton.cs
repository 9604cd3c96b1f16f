/*
 * A ribbon button that switches between a half-height layout (image left, one-line truncated
 * title) and a full-size layout (image above, multi-line title), depending on whether its pair
 * button is visible. It can also draw a small lock image, and it keeps an assigned arrow text
 * field beside its title, aligned with the pair's arrow. AwakeFromNib records the nib width,
 * starts observing this button's own "hidden" key and runs the first layout. A visibility change
 * hands layout work to the pair button. Every DrawRect re-runs arrow placement, the pair-based
 * layout and arrow alignment.
 */
using System;
using CoreGraphics;
using AppKit;
using static MppPlusUtils;
using Foundation;
using ObjCRuntime;
namespace Velvario.ProjectMac
{
    [Register("LeftImageLockableButton")]
    public class LeftImageLockableButton : RibbonButton
    {
/// <summary>
/// Static, so every instance shares one lock image, loaded once when the type is first used.
/// </summary>
public static NSImage img = MacUtils.loadImageFromBundle("Images/lock.png");
        string _langKeyTitle;
        public bool UpdatingDisabled;
        TextFieldWithEvents _assignedTriangleButton;
        bool _showLock;
        bool _topAnchor;
        LeftImageLockableButton _pairButton;
        
        /// <summary>
        /// Prefixed to titles only in the half-size layout; the full-size layout sets the title
        /// without it.
        /// </summary>
        public static string ExtraSpace = "    ";
        public ToggleableFunctionalities ToggleableFunc = ToggleableFunctionalities.free;
        public bool IsHalfSize = true;
        public bool IsRibbonFunctionality = true;

        /// <summary>
        /// Holds 100 until AwakeFromNib replaces it with the nib frame width; the half-size layout
        /// restores this width after the full-size layout has forced 90.
        /// </summary>
        float _initialWidth = 100;
        /// <summary>
        /// -1 until an arrow is assigned; it then holds the arrow's X, and later layout moves it
        /// toward the title's end.
        /// </summary>
        float _initialXTriangleButton = -1;

        public LeftImageLockableButton(NativeHandle handle) : base(handle)
        {

        }

        [Export("initWithCoder:")]
        public LeftImageLockableButton(NSCoder coder) : base(coder)
        {
            
        }

        public LeftImageLockableButton(CGRect frameRect) : base(frameRect)
        {
            
        }

        public LeftImageLockableButton() : base()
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
                // The check runs on the stored value, so a null or empty key leaves the current
                // title in place but still requests a redraw.
                if (!string.IsNullOrEmpty(LangKeyTitle))
                {
                    Title = ExtraSpace + MyDocument.GetRibbonButtonTitle(LangKeyTitle);
                }
                NeedsDisplay = true;
            }
        }

        public TextFieldWithEvents AssignedTriangleButton
        {
            get
            {
                return _assignedTriangleButton;
            }
            set
            {
                // Only the first assignment takes effect, so the newline prefix is added once and
                // later sets are ignored; the first value must be non-null because it is
                // dereferenced at once.
                if (_assignedTriangleButton == null)
                {
                    _assignedTriangleButton = value;
                    _assignedTriangleButton.IsHalfButtonArrow = true;
                    _assignedTriangleButton.StringValue = "\n\n" + _assignedTriangleButton.StringValue;
                    _initialXTriangleButton = (float)_assignedTriangleButton.Frame.X;             
                }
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

        public bool IsTopAnchor
        {
            get
            {
                return _topAnchor;
            }
            set
            {
                _topAnchor = value;
            }
        }

        public LeftImageLockableButton PairButton
        {
            get
            {
                return _pairButton;
            }
            set
            {
                _pairButton = value;
            }
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            WantsLayer = true;
            ImagePosition = NSCellImagePosition.ImageLeft;
            ImageHugsTitle = false;
            Font = NSFont.SystemFontOfSize(11);
            // Captured before InitObservers and the first layout, because
            // DecidePositionBasedOnPairButton restores this width.
            _initialWidth = (float)Frame.Width;
            InitObservers();
            DecidePositionBasedOnPairButton();
        }
   





        #region Observer Methods

        void InitObservers()
        {
            // The button observes its own "hidden" key with a zero context, and ObserveValue
            // filters on the key path alone.
            AddObserver(this, new NSString("hidden"), NSKeyValueObservingOptions.New, IntPtr.Zero);
        }

        public override void ObserveValue(NSString keyPath, NSObject ofObject, NSDictionary change, nint context)
        {
            if ((string)keyPath == "hidden")
            {
                VisibilityDidChange();
            }
        }

        /// <summary>
        /// The arrow follows this button's visibility. When this button hides, a visible pair is
        /// laid out full size (its own check finds this button hidden); when it shows, the pair
        /// returns to half size. A hidden or absent pair is left untouched.
        /// </summary>
        void VisibilityDidChange()
        {
            if (_assignedTriangleButton != null)
            {
                _assignedTriangleButton.Hidden = Hidden;
            }
            if (_pairButton == null || _pairButton.Hidden)
            {
                return;
            }
            _pairButton.IsHalfSize = !Hidden;
            _pairButton.DecidePositionBasedOnPairButton();
        }

        #endregion


        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);
            if (ShowLock)
            {
                var imgRef = img;
                // The lock is drawn at a third of the image size, a fixed offset left of the image
                // width and 4 points below the top of the bounds: a 42x42 image gives a 14x14 lock
                // at x 28.
                var x = (img.Size.Width-14);
                var rect = new CGRect(new CGPoint(x,this.Bounds.Top+4),new CGSize(img.Size.Width / 3, img.Size.Height / 3));
                imgRef.Draw(rect, CGRect.Empty, NSCompositingOperation.SourceOver, 1, true, null);
            }
            UpdateArrowButtonPosition();
            DecidePositionBasedOnPairButton();
            CheckArrowButtonsAlignment();
        }

        /// <summary>
        /// Acts only on a visible half-size button that has an arrow. The arrow's Y is 51 or 16
        /// depending on the anchor, and its X is _initialXTriangleButton, pushed right when it
        /// overlaps the title.
        /// </summary>
        public void UpdateArrowButtonPosition()
        {
            if (Hidden || !IsHalfSize)
            {
                return;
            }
            if (_assignedTriangleButton == null)
            {
                return;
            }
            int yOffset = IsTopAnchor ? 51 : 16;
            if (CheckOverlap(this, _assignedTriangleButton))
            {
                // The arrow sits after the shorter of the title's natural width and the frame
                // width: with Frame.X 10, width 100 and cell width 80, the arrow moves to x 90.
                var textWidth = Cell.CellSize.Width;
                var buttonWidth = Frame.Width;
                var newX = buttonWidth > textWidth ? textWidth : buttonWidth;
                _initialXTriangleButton = (float)(Frame.X + newX);
                UpdatePairButtonTriangleButtonPositionIfNeeds(_initialXTriangleButton);
            }

            _assignedTriangleButton.Frame = new CGRect(_initialXTriangleButton, yOffset, _assignedTriangleButton.Frame.Width, _assignedTriangleButton.Frame.Height);
        }

        /// <summary>
        /// Keeps the two arrows at the larger X. If the pair's arrow lies further left, it is moved
        /// to newX; otherwise this button adopts the pair's X, which UpdateArrowButtonPosition then
        /// applies.
        /// </summary>
        void UpdatePairButtonTriangleButtonPositionIfNeeds(float newX)
        {
            if (_pairButton == null || _pairButton.AssignedTriangleButton == null)
            {
                return;
            }

            if (newX > (float)_pairButton.AssignedTriangleButton.Frame.X)
            {
                _pairButton.AssignedTriangleButton.Frame = new CGRect(newX, _pairButton.AssignedTriangleButton.Frame.Y,
                                                            _pairButton.AssignedTriangleButton.Frame.Width, _pairButton.AssignedTriangleButton.Frame.Height);
            }
            else
            {
                _initialXTriangleButton = (float)_pairButton.AssignedTriangleButton.Frame.X;
            }
        }
        /// <summary>
        /// Runs after every draw as a final pass: when the two arrows' X values differ, both move
        /// to the larger one, so neither arrow is pulled back over its title.
        /// </summary>
        void CheckArrowButtonsAlignment()
        {
            if (_assignedTriangleButton == null || _pairButton == null || _pairButton.AssignedTriangleButton == null)
            {
                return;
            }
            if (_assignedTriangleButton.Frame.X != _pairButton.AssignedTriangleButton.Frame.X)
            {
                var maxX = _assignedTriangleButton.Frame.X > _pairButton.AssignedTriangleButton.Frame.X ?
                                    _assignedTriangleButton.Frame.X : _pairButton.AssignedTriangleButton.Frame.X;
                var newX = (float)maxX;
                SetXForItem(_assignedTriangleButton, newX);
                SetXForItem(_pairButton.AssignedTriangleButton, newX);
            }
        }

        void SetXForItem(NSView item, float x)
        {
            item.Frame = new CGRect(x, item.Frame.Y, item.Frame.Width, item.Frame.Height);
        }

        /// <summary>
        /// Picks the layout. An absent or visible pair means half size: height 33, Y 44 or 10, and
        /// the width restored. A hidden pair means full size. While hidden, or with updating
        /// disabled, only the arrow's visibility is synced.
        /// </summary>
        void DecidePositionBasedOnPairButton()
        {
            if (Hidden || UpdatingDisabled)
            {
                if (_assignedTriangleButton != null)
                {
                    _assignedTriangleButton.Hidden = Hidden;
                }
                return;
            }

            int yOffset = IsTopAnchor ? 44 : 10;
            Frame = new CGRect(Frame.X, yOffset, Frame.Width, 33);
            if (_pairButton == null || !_pairButton.Hidden)
            {
                Frame = new CGRect(Frame.X, yOffset,_initialWidth, 33);
                ImagePosition = NSCellImagePosition.ImageLeft;
                LineBreakMode = NSLineBreakMode.TruncatingTail;
                Alignment = Cell.Alignment = NSTextAlignment.Left;
                IsHalfSize = true;
                if(Image != null){
                    Image.Size = new CoreGraphics.CGSize(20,20);
                }
                if (!string.IsNullOrEmpty(LangKeyTitle))
                {
                    Title = ExtraSpace + MyDocument.GetRibbonButtonTitle(LangKeyTitle);
                }
                // The pair's arrow follows the pair's own visibility in both branches, because the
                // pair skips its layout while hidden.
                if (_pairButton != null && _pairButton.AssignedTriangleButton != null)
                {
                    _pairButton.AssignedTriangleButton.Hidden = _pairButton.Hidden;
                }
                UpdateArrowButtonPosition();
            }
            else
            {
                SetButtonInFullSize();
                if (_pairButton != null && _pairButton.AssignedTriangleButton != null)
                {
                    _pairButton.AssignedTriangleButton.Hidden = _pairButton.Hidden;
                }
            }
        }

        /// <summary>
        /// Passing true sets UpdatingDisabled, so later DecidePositionBasedOnPairButton calls,
        /// including those from every DrawRect, stop switching this button back to half size.
        /// </summary>
        public void SetButtonInFullSize(bool setFlag = false)
        {
            if (setFlag)
            {
                UpdatingDisabled = true;
            }
            Frame = new CGRect(Frame.X, 8, 90, 65);
            ImagePosition = NSCellImagePosition.ImageAbove;
            Alignment = Cell.Alignment = NSTextAlignment.Center;
            LineBreakMode = Cell.LineBreakMode = NSLineBreakMode.Clipping;
            Cell.TruncatesLastVisibleLine = false;
            IsHalfSize = false;
            if (Image != null)
            {
                Image.Size = new CoreGraphics.CGSize(32, 32);
            }
            if (!string.IsNullOrEmpty(LangKeyTitle))
            {
                // The full-size title is passed through MyDocument.FormatStringForMultiLine with
                // 13, without the ExtraSpace prefix.
                var title = MyDocument.GetRibbonButtonTitle(LangKeyTitle);
                Title = MyDocument.FormatStringForMultiLine(title, 13);
            }
            if(_assignedTriangleButton != null)
            {
                _assignedTriangleButton.Hidden = Hidden;
                // In full size the arrow spans the button's width in a 15-point strip at Y -2.
                _assignedTriangleButton.Frame = new CGRect(Frame.X, -2, Frame.Width, 15);
            }
        }

        /// <summary>
        /// Compares X only: it returns true when the arrow's left edge starts before the button's X
        /// plus the cell's natural content width. A button without a cell counts as no overlap.
        /// </summary>
        public bool CheckOverlap(NSButton mainButton,TextFieldWithEvents triangleButton)
        {
            if(mainButton.Cell == null){
                return false;
            }

            var rect1 = mainButton.Frame;
            var cellWidth = mainButton.Cell.CellSize.Width;
            var rect1X2 = rect1.X + cellWidth;

            var rect2 = triangleButton.Frame;

            return rect2.X < (rect1X2);
        }
    }
}
