/*
 * Controls the ribbon's Tell Me button and the floating search panel it opens in the document
 * window. AwakeFromNib styles the button and records its widths once, and UpdateTellMeButtonLayout
 * switches it between long title, short title and icon only. A click builds or reuses a
 * TellMePopoverView taken from the document's popover and adds it to the window content view. It
 * then clears and focuses the search field and positions the panel beside the button. Search text
 * filters the table source; ending the edit hides the panel and can run the best match. A mouse
 * down outside the panel hides it.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using ValdeTra.src.support.Tracking;
using static ValdeTra.src.util.RibbonButtonItemsManager;

namespace Velvario.ProjectMac
{
    [Register("TellMeMoreControlController")]
    public class TellMeMoreControlController : NSViewController
    {
        /// <summary>
        /// Title and width modes of the Tell Me button, applied by UpdateTellMeButtonLayout and
        /// reported by CurrentState.
        /// </summary>
        public enum TellMeButtonState
        {
            LargeTitle,
            SmallTitle,
            ImageOnly
        }

        /// <summary>
        /// Spacing in points used when placing the panel relative to the button.
        /// </summary>
        public static readonly int YMargin = 5;
        public static readonly int Margin = 5;
        /// <summary>
        /// Height of the button in all states, and also its width in ImageOnly state.
        /// </summary>
        public static readonly int ControlHeight = 24;

        /// <summary>
        /// Stays -1 until AdjustTellMeSearchBarTextViewFrame records the panel's first width;
        /// SetTellPopoverViewFrame restores that width later.
        /// </summary>
        int _initialTellMeViewWidth = -1;

        /// <summary>
        /// Set once a panel has been built and wired; the panel is rebuilt only when this is false,
        /// the view is missing or detached, or the trial bar is visible.
        /// </summary>
        bool _initialisedTellMeView = false;

        TellMeSearchField _searchTextField;

        TellMePopoverView _tellMeCustomView;

        NSTableView _tablewView;
        NSView _tablewHostView;

        MyDocument _parentDocument;

        /// <summary>
        /// -1 means not yet recorded; the matching properties below accept only the first
        /// non-negative value.
        /// </summary>
        public int _longTitleWidth = -1;
        public int _smallTitleWidth = -1;
        public int _iconWidthTitle = -1;

        public TellMeButtonState _currentState;

        public TellMeMoreControlController(ObjCRuntime.NativeHandle handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public TellMeMoreControlController(NSCoder coder) : base(coder)
        {
        }

        public TellMeMoreControlController() : base("TellMeMoreControl", NSBundle.MainBundle)
        {
        }

        public TellMeSearchField SearchTextField
        {
            get
            {
                return _searchTextField;
            }
        }

        /// <summary>
        /// Setting the document also sets the button's ParentDocument, so the tellmeButton outlet
        /// must already be connected.
        /// </summary>
        public MyDocument Document
        {
            get
            {
                return _parentDocument;
            }
            set
            {
                _parentDocument = value;
                tellmeButton.ParentDocument = _parentDocument;
            }
        }

        public int LongTitleWidth
        {
            get
            {
                return _longTitleWidth;
            }
            set
            {
                // Write-once: for example, after 180 is stored, a later assignment of 150 is
                // ignored. A stored -1 still accepts the next value.
                if (_longTitleWidth > -1) return;
                _longTitleWidth = value;
            }
        }
        public int SmallTitleWidth
        {
            get
            {
                return _smallTitleWidth;
            }
            set
            {
                if (_smallTitleWidth > -1) return;
                _smallTitleWidth = value;
            }
        }
        public int IconWidthTitle
        {
            get
            {
                return _iconWidthTitle;
            }
            set
            {
                if (_iconWidthTitle > -1) return;
                _iconWidthTitle = value;
            }
        }

        /// <summary>
        /// Casts the base view to TellMeMoreControl, so the nib's root view must be of that type.
        /// </summary>
        public new TellMeMoreControl View
        {
            get
            {
                return (TellMeMoreControl)base.View;
            }
        }

        public override void AwakeFromNib()
        {
            
            base.AwakeFromNib();
            // Click handling is hooked here, so clicks and ShowControl both reach
            // TellmeButtonClick.
            tellmeButton.Activated += TellmeButtonClick;
            tellmeButton.WantsLayer = true;
            tellmeButton.Layer.BorderWidth = 0;
            tellmeButton.Layer.BackgroundColor = NSColor.FromRgb(250, 250, 250).CGColor;
            tellmeButton.Layer.CornerRadius = 5;
            tellmeButton.Font = NSFont.SystemFontOfSize(13f);
            
            tellmeButton.Bordered = false;
            tellmeButton.ImagePosition = NSCellImagePosition.ImageLeft;
            tellmeButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/tellme.png").CGImage, new CGSize(16, 14));
            tellmeButton.ButtonTypeProperty = RibbonButtonItemType.Custom_TellMe;

            // The widths are recorded after the image and font are set; LongTitleWidth comes from
            // the button's current frame width.
            SetControllerWidths();

            // Recolors the title set by SetControllerWidths to light gray while keeping its text.
            var differentColor = new NSAttributedString(tellmeButton.Title, foregroundColor: NSColor.LightGray);

            tellmeButton.AttributedTitle = differentColor;

            // Both the controller and the button are bound to the current document; the Document
            // setter assigns the button again.
            tellmeButton.ParentDocument = Document = MyDocument.CurrentDocument;
        }

        void SetControllerWidths()
        {
            // The two leading spaces keep the title text apart from the left image.
            this.tellmeButton.Title = "  " + AppDelegate.lang.ValueForKey("TellMe_Control_Long");
            // With ControlHeight 24, the recorded widths are small title 120, long title the frame
            // width, and icon only 24.
            SmallTitleWidth = 120;
            LongTitleWidth = (int)tellmeButton.Frame.Size.Width;
            IconWidthTitle = ControlHeight;
        }

        public NSButton GetTellMeButton()
        {
            return tellmeButton;
        }

        public TellMeButtonState CurrentState
        {
            get
            {
                return _currentState;
            }
        }

        /// <summary>
        /// Returns 0 while the button outlet is not connected.
        /// </summary>
        public int GetWidth()
        {
            if (tellmeButton == null)
            {
                return 0;
            }

            return (int)tellmeButton.Frame.Size.Width;
        }

        public int GetFullWidth()
        {
            if (tellmeButton == null)
            {
                return 0;
            }

            return (int)tellmeButton.Frame.Size.Width;
        }

        /// <summary>
        /// Both title states resize the view to tellMeWidth by 24; for example, SmallTitle with 120
        /// gives a 120 by 24 frame. ImageOnly uses 24 by 24 with a 0.8-point border and an empty
        /// title. If the button or view is missing, the method returns before _currentState
        /// changes.
        /// </summary>
        public void UpdateTellMeButtonLayout(TellMeButtonState buttonState, int tellMeWidth = 100)
        {
            if (this.tellmeButton == null || View == null)
            {
                return;
            }

            switch (buttonState)
            {
                case TellMeButtonState.LargeTitle:
                case TellMeButtonState.SmallTitle:
                    {
                        this.tellmeButton.ImagePosition = NSCellImagePosition.ImageLeft;
                        this.tellmeButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/tellme.png").CGImage, new CGSize(16, 14));
                        this.tellmeButton.Title = "  " + AppDelegate.lang.ValueForKey(buttonState == TellMeButtonState.LargeTitle ? "TellMe_Control_Long" : "TellMe_Control_Short");
                        View.Frame = new CGRect(View.Frame.Location, new CGSize(tellMeWidth, ControlHeight));
                        break;
                    }
                case TellMeButtonState.ImageOnly:
                    {
                        this.tellmeButton.ImagePosition = NSCellImagePosition.ImageLeft;
                        this.tellmeButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/tellme.png").CGImage, new CGSize(16, 14));
                        this.tellmeButton.Title = "";
                        View.Frame = new CGRect(View.Frame.Location, new CGSize(ControlHeight, ControlHeight));
                        View.Layer.BorderWidth = 0.8f;
                        tellmeButton.Alignment = NSTextAlignment.Center;
                        break;
                    }
            }

            _currentState = buttonState;
        }

        void TellmeButtonClick(object sender, EventArgs e)
        {
            // Any open view-names popover is closed first so only one panel is shown.
            Document?.ViewNamesControlController?.HidePopover();

            // A visible trial-expired bar forces the panel to be rebuilt on every click.
            bool _trialBarVisible = Document is not null && Document.IsTrialExpiredBarVisible();

            Tracking.TrackEvent(Tracking.TrackedEvents.TellMeTap);

            if (!_initialisedTellMeView || _tellMeCustomView == null || _tellMeCustomView.Superview == null || _trialBarVisible)
            {
                // Without a document there is no popover to build, so the view stays null.
                var tellMeView = Document?.GetTellmeMorePopover()?.ContentViewController?.View as TellMePopoverView;

                if (tellMeView != null)
                {
                    // Initialize builds a new data source and delegate, so the list reflects the
                    // document's buttons at click time.
                    tellMeView.Initialize(Document);

                    _initialisedTellMeView = true;
                    _searchTextField = tellMeView.GetSearchField();
                    _tablewView = tellMeView.GetTableView();
                    _tablewHostView = tellMeView.GetHostView();

                    _searchTextField.TablewView = _tablewView;

                    // Removing before adding keeps a single subscription when a rebuild returns
                    // the same search field.
                    _searchTextField.SearchFieldChanged -= SearchBarTextChanged;
                    _searchTextField.SearchFieldChanged += SearchBarTextChanged;

                    _searchTextField.SearchFieldEditingEnded -= SearchBarEditingEnded;
                    _searchTextField.SearchFieldEditingEnded += SearchBarEditingEnded;

                    // On the first build the new view is adopted. A stored view without a
                    // superview is added back as it is, while one still attached is removed and
                    // replaced by the new view.
                    if (_tellMeCustomView == null)
                    {
                        _tellMeCustomView = tellMeView;
                    }

                    if (_tellMeCustomView.Superview == null)
                    {
                        InitTellMeCustomView();
                    }
                    else
                    {
                        _tellMeCustomView.RemoveFromSuperview();
                        _tellMeCustomView = tellMeView;
                        InitTellMeCustomView();
                    }
                }
            }

            // This call runs first because it records _initialTellMeViewWidth, which
            // SetTellPopoverViewFrame then uses as the panel width.
            AdjustTellMeSearchBarTextViewFrame();
            SetTellPopoverViewFrame();

            CustomTooltipHelper.HideTooltip(_parentDocument);
        }

        /// <summary>
        /// Places the panel from the button's position in window coordinates. The top edge sits 9
        /// points above the button origin. For example, button at (600, 700), image width 16, frame
        /// X 4 and panel height 300 give xPos 600-16-4-5 = 575 and yPos 700-300+9 = 409.
        /// </summary>
        public void SetTellPopoverViewFrame()
        {
            if (_tellMeCustomView == null)
            {
                return;
            }

            var contentView = GetContentView();
            if (contentView == null)
            {
                return;
            }

            var positionInOriginalView = tellmeButton.ConvertPointToView(tellmeButton.Frame.Location, null);
            var xPos = positionInOriginalView.X - tellmeButton.Image.Size.Width - tellmeButton.Frame.X - Margin;
            var yPos = positionInOriginalView.Y - _tellMeCustomView.Frame.Height + YMargin + 4;

            // In ImageOnly state the origin set earlier is kept and only the width is reset. The
            // check reads the state through the parent document's controller.
            if (_parentDocument.TellMeControlController.CurrentState == TellMeButtonState.ImageOnly)
            {
                _tellMeCustomView.Frame = new CGRect(_tellMeCustomView.Frame.X, _tellMeCustomView.Frame.Y, _initialTellMeViewWidth, _tellMeCustomView.Frame.Size.Height);
            }
            else if (xPos + _tellMeCustomView.Frame.Width > contentView.Frame.Width)
            {
                // When the panel would pass the right edge it shrinks to fit, with table views
                // inset further. For example, content width 1000 and xPos 700 give a panel width
                // of 290, a host width of 270 and a table width of 265.
                _tellMeCustomView.Frame = new CGRect(new CGPoint(xPos, yPos), new CGSize(contentView.Frame.Width - xPos - 10, _tellMeCustomView.Frame.Size.Height));
                _tablewHostView.Frame = new CGRect(_tablewHostView.Frame.Location, new CGSize(contentView.Frame.Width - xPos - 30, _tablewHostView.Frame.Height));
                _tablewView.Frame = new CGRect(_tablewView.Frame.Location, new CGSize(contentView.Frame.Width - xPos - 35, _tablewView.Frame.Height));
            }
            else
            {
                // Otherwise the panel returns to its first recorded width at the computed origin.
                _tellMeCustomView.Frame = new CGRect(xPos, yPos, _initialTellMeViewWidth, _tellMeCustomView.Frame.Size.Height);
            }

            _tellMeCustomView.Hidden = false;
        }

        public NSView GetContentView()
        {
            // Null when the current document, its embedded view or that view's window is missing,
            // and both callers then skip their work.
            var contentView = MyDocument.CurrentDocument?.embeddedView?.Window?.ContentView;
            return contentView;
        }

        public void InitTellMeCustomView()
        {
            var contentView = this.GetContentView();
            contentView?.AddSubview(_tellMeCustomView);
        }

        /// <summary>
        /// The filter gets lowercase text, and the table is reloaded so the filtered rows appear.
        /// </summary>
        private void SearchBarTextChanged(string value)
        {
            var query = value.ToLower();
            (_tablewView.DataSource as TableViewSourceCustom).Filter(query);
            _tablewView.ReloadData();
        }

        /// <summary>
        /// Hides the panel and shows the button. When executeAction is true, the table delegate is
        /// asked to click the best option for the search text.
        /// </summary>
        private void SearchBarEditingEnded(bool executeAction)
        {
            _tellMeCustomView.Hidden = true;
            tellmeButton.Hidden = false;
            if (executeAction)
            {
                var customDelegate = _tablewView.Delegate as TableViewCustomDelegate;
                if (customDelegate != null)
                {
                    customDelegate.PerformClickOnBestOptionIfSearchBarReturn();
                }
            }
        }

        public void AdjustTellMeSearchBarTextViewFrame()
        {
            if (_searchTextField == null)
            {
                return;
            }

            // Clearing the text goes with the empty filter below, so each opening starts with the
            // full list.
            _searchTextField.StringValue = "";
            _searchTextField.BecomeFirstResponder();
            _searchTextField.PerformClick(this);

            var positionInOriginalView = tellmeButton.ConvertPointToView(tellmeButton.Frame.Location, null);
            int xPos;
            int yPos = (int)(positionInOriginalView.Y - _tellMeCustomView.Frame.Height + YMargin + 4);

            if (_currentState == TellMeButtonState.ImageOnly)
            {
                // Aligns the panel's right edge 2 points past the control's right edge, and the
                // search field is hidden in this state. For example, button X 800, view width 24
                // and panel width 300 give xPos 526.
                xPos = (int)(positionInOriginalView.X + View.Frame.Width - _tellMeCustomView.Frame.Width + 2);
                _searchTextField.Hidden = true;
            }
            else
            {
                xPos = (int)(positionInOriginalView.X - tellmeButton.Image.Size.Width - tellmeButton.Frame.X - Margin);
                _searchTextField.Hidden = false;
                // The search field matches the button height and is 4 points wider than the
                // button.
                _searchTextField.Frame = new CGRect(_searchTextField.Frame.Location, new CGSize(tellmeButton.Frame.Size.Width + Margin - 1, tellmeButton.Frame.Size.Height));
            }

            {
                // Keeps Tell Me More from popping above the screen when the ribbon is minimized
                _tellMeCustomView.Frame = new CGRect(new CGPoint(xPos, yPos), _tellMeCustomView.Frame.Size);
            }

            if (_tablewView != null)
            {
                (_tablewView.DataSource as TableViewSourceCustom).Filter("");
                _tablewView.ReloadData();
            }

            // Only the first recorded width is kept, so later resizes of the panel do not replace
            // it.
            if (_initialTellMeViewWidth == -1)
            {
                _initialTellMeViewWidth = (int)_tellMeCustomView.Frame.Size.Width;
            }
        }

        public void OnDocumentMouseDown(NSEvent theEvent, MyNSWindow window)
        {
            var location = theEvent.LocationInWindow;
            // The panel is a subview of the content view, so the click is converted into that
            // view's coordinates before comparing it with the panel frame.
            var locationOnContentView = window.ContentView.ConvertPointFromView(location, null);

            if (_tellMeCustomView != null)
            {
                if (!_tellMeCustomView.Frame.Contains(locationOnContentView))
                {
                    _tellMeCustomView.Hidden = true;
                }
            }
        }

        public void HideTellMePopover()
        {
            if (_tellMeCustomView != null)
            {
                _tellMeCustomView.Hidden = true;
            }
        }

        public bool IsTellMeViewVisible()
        {
            return _tellMeCustomView != null && !_tellMeCustomView.Hidden;
        }

        public void ShowControl()
        {
            // Simulates a click, so the panel opens through the same path as a user click.
            tellmeButton.PerformClick(this);
        }

        [Outlet]
        private TellMeSearchField searcher { get; set; }

        [Outlet]
        private NSTableView tableViewItems { get; set; }

        [Outlet]
        private TellMeControlButton tellmeButton { get; set; }

        /// <summary>
        /// Disposes each connected outlet and nulls it, so a second call does nothing.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (tellmeButton != null)
            {
                tellmeButton.Dispose();
                tellmeButton = null;
            }

            if (tableViewItems != null)
            {
                tableViewItems.Dispose();
                tableViewItems = null;
            }

            if (searcher != null)
            {
                searcher.Dispose();
                searcher = null;
            }
        }
    }
}
