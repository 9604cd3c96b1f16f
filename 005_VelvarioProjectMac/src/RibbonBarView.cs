/*
 * Draws a horizontal row of ribbon tabs, fits them to the window, and collapses or expands the
 * ribbon area. Init turns a list of TitleAndTabType entries into RibbonTab objects with positions
 * and title cells. DrawRect paints a baseline and has each tab draw itself, while MouseUp
 * hit-tests the tabs and updates SelectedTab. On window resizes,
 * AdjustRibbonTabsSizeOnWindowResize sizes and places the sign-in control created in AwakeFromNib
 * and the document's tell-me control, then calls Init again with a new tab width while keeping the
 * selected title. MouseDown routes to OnRibbonDoubleClick, which grows or shrinks several document
 * views by one signed height.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Microsoft.AppCenter.Analytics;

namespace Velvario.ProjectMac
{
    /// <summary>
    /// Registered with the Objective-C runtime under this name so it can be created from a nib; the
    /// NativeHandle constructor serves that path, and AwakeFromNib finishes the setup.
    /// </summary>
    [Register ("RibbonBarView")]
    public class RibbonBarView : NSView
    {
        /// <summary>
        /// Gap in points left between the tell-me control and its anchor point; it is also
        /// subtracted when working out the width left for tabs.
        /// </summary>
        private readonly int _margin = 4;
        /// Invoked every time the user click on a ribbon's tab. Takes the TabType as input.
        public Action<RibbonTabType> OnTabClicked;
        public Action OnAccountSettingsActivated;
        public bool drawRect;
        /// <summary>
        /// Stroke color for the baseline and the tab borders; RibbonTab reads this same static, so
        /// changing it affects every tab.
        /// </summary>
        public static NSColor LineColor = NSColor.Gray;
        /// <summary>
        /// Title that Init selects when rebuilding; it starts as "Task" and is refreshed from
        /// SelectedTab before each resize rebuild, so the same tab stays selected.
        /// </summary>
        string _selectedTabString = "Task";

        private bool _isRibbonHidden;
        /// <summary>
        /// Read-only from outside; only OnRibbonDoubleClick flips the backing field.
        /// </summary>
        public bool IsRibbonHidden
        {
            get { return _isRibbonHidden; }
        }

        private MyDocument _document;
        public MyDocument MyDocument
        {
            get { return _document; }
            // The sign-in controller exists only when AwakeFromNib created it, so the document is
            // forwarded only in that case.
            set 
            {
                if (_signInControlController != null)
                    _signInControlController.Document = value;

                _document = value; 
            }
        }

        public int TabWidth { get; set; }
        public List<string> Titles { get; set; }
        public List<RibbonTab> Tabs { get; set; }
        int defaultWidth = 100;
        int defaultHeight = 30;
        /// <summary>
        /// Used as an upper cap on the computed tab width, not as a floor: with more space, tabs
        /// still come out 85 points wide.
        /// </summary>
        int minTabWidth = 85;
        public int TabHeight { get; set; }

        /// <summary>
        /// The titles and ribbon types
        /// </summary>
        List<TitleAndTabType> tTitles;
        NSColor backGroundColor = NSColor.White;
        /// <summary>
        /// Reads View from the controller, which AwakeFromNib creates only when the UPS conditions
        /// there hold.
        /// </summary>
        public SignInControl SignInControl { get { return _signInControlController.View; } }
        SignInControlController _signInControlController;

        /// <summary>
        /// Gets the sign in control controller.
        /// Use the SignInControlController.View property to get the control.
        /// View property refreshes the control before returning it.
        /// </summary>
        /// <value>The sign in control controller.</value>
        public SignInControlController SignInControlController { get { return _signInControlController; } }

        public RibbonBarView (NativeHandle handle) : base (handle)
        {
        }

        public RibbonBarView() {
            init ();
        }
        private void init() {

        }
        private RibbonTab _currentTab;

        /// <summary>
        /// Exactly one tab carries Selected = true: the setter clears the previous one before
        /// marking the new one.
        /// </summary>
        public RibbonTab SelectedTab
        {
            get
            {
                return _currentTab;
            }
            set
            {
                if (SelectedTab != null)
                {
                    _currentTab.Selected = false;
                }
                _currentTab = value;
                _currentTab.Selected = true;
                // The whole view is invalidated because both the old and the new tab change their
                // border and title color.
                SetNeedsDisplayInRect(new CGRect(0, 0, this.Frame.Width, Frame.Height));
            }
        }

        /// <summary>
        /// Subtracted from the click X in MouseUp before hit-testing the tabs.
        /// </summary>
        public int LeftMargin = 0;

        /// <summary>
        /// Rebuilds Tabs from scratch on every call; resize handling calls it again each time.
        /// Entry 0 becomes a RibbonTabFill at X=0, filled with the theme color. Each later entry i
        /// becomes a plain RibbonTab at X = 5 + i*tabWidth, so with tabWidth 85, tabs 1 and 2 start
        /// at 90 and 175. Every tab sits at Y=3, on the baseline DrawRect strokes.
        /// </summary>
        public void Init (List<TitleAndTabType> titles, int tabWidth, int tabHeight)
        {
            TabWidth = tabWidth;
            tTitles = titles;
            TabHeight = tabHeight;

            Tabs = new List<RibbonTab> ();

            var first = new RibbonTabFill { 
                Title = titles[0].Title, 
                TabType = titles[0].TabType, 
                X = 0, 
                Y = 3, 
                Height = TabHeight, 
                Width = TabWidth, 
                Selected = false, 
                Index = 0,
                BackGround = AppDelegate.themeColor
            };
            // Single-line, centered, non-editable cell that truncates with a trailing ellipsis
            // when the tab is narrower than its title; white text matches the filled background.
            NSTextFieldCell textFieldCell = new NSTextFieldCell(first.Title)
            {
                BackgroundStyle = NSBackgroundStyle.Normal,
                Bezeled = false,
                Bordered = false,
                CellType = NSCellType.Text,
                LineBreakMode = NSLineBreakMode.TruncatingTail,
                Alignment = NSTextAlignment.Center,
                UsesSingleLineMode = true,
                Editable = false,
                TextColor = NSColor.White
            };
            first.TextField = textFieldCell;

            Tabs.Add (first);
            // Falls back to the second tab when no title matches _selectedTabString, so at least
            // two titles are expected. Matching starts at i = 1, so the filled first tab is never
            // selected here.
            int selectedTabIndex = 1;
            for (int i = 1, tabCount=titles.Count; i < tabCount; i++)
            {
                var title = titles[i].Title;
                var rect = new RibbonTab {
                    Title = title, 
                    TabType = titles[i].TabType,
                    X = 5 + (i * TabWidth), 
                    Y = 3, 
                    Height = TabHeight, 
                    Width = tabWidth, 
                    Selected = false, 
                    Index = i,  

                };

                
                if (rect.Title.Equals(_selectedTabString)) {
                    selectedTabIndex = i;
                }

                // The initial color comes from TitleColor; RibbonTab.Draw resets it on every paint
                // from the Selected and Hovered flags.
                NSTextFieldCell textFieldCellRect = new NSTextFieldCell(rect.Title)
                {
                    BackgroundStyle = NSBackgroundStyle.Normal,
                    Bezeled = false,
                    Bordered = false,
                    CellType = NSCellType.Text,
                    LineBreakMode = NSLineBreakMode.TruncatingTail,
                    Alignment = NSTextAlignment.Center,
                    UsesSingleLineMode = true,
                    Editable = false,
                    TextColor = rect.TitleColor
                };
                rect.TextField = textFieldCellRect;
                Tabs.Add(rect);
            }
            // Going through the setter clears the old tab's flag and schedules a redraw.
            SelectedTab = Tabs [selectedTabIndex];
        }
        RibbonTab _hoveredTab;
        /// <summary>
        /// Works like SelectedTab but does not redraw; the hovered flag only changes TitleColor on
        /// the next paint.
        /// </summary>
        public RibbonTab HoveredTab
        {
            get
            {
                return _hoveredTab;
            }
            set
            {
                if (_hoveredTab != null)
                {
                    _hoveredTab.Hovered = false;
                }
                _hoveredTab = value;
                _hoveredTab.Hovered = true;
            }
        }
        /// <summary>
        /// The sign-in controller is built only when UPS is on and the build is either not
        /// Enterprise or is InStore; otherwise it stays null, and
        /// AdjustRibbonTabsSizeOnWindowResize returns early.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            if (AppDelegate.UPS)
            {
                if (!AppDelegate.Enterprise || AppDelegate.InStore)
                {
                    _signInControlController = new SignInControlController();
                    // The lambda reads this view's OnAccountSettingsActivated field at call time,
                    // so a handler assigned after AwakeFromNib is still reached.
                    _signInControlController.OnAccountSettingsActivated = () => OnAccountSettingsActivated?.Invoke();
                    var signInControl = _signInControlController.View;

                    // Pins the control flush with the view's right edge, 10 points down from the
                    // top, keeping its own size.
                    signInControl.Frame = new CGRect(this.Frame.Width - signInControl.Frame.Width,
                        this.Frame.Height - signInControl.Frame.Height - 10,
                        signInControl.Frame.Width, signInControl.Frame.Height);

                    this.AddSubview(signInControl);
                }
            }
            
            init ();
        }

        /// <summary>
        /// Decides the tell me more text field's and sign in control's width. Return (0,0) if the window width does not
        /// fit those stated percentages.
        /// </summary>
        /// <returns> The tell me more text field's and the sign in control's width respectively.</returns>
        /// <param name="windowWidth">Window width.</param>
        public Tuple<int,int> DecideElementsWidth (int windowWidth)
        {            
            // Bands are measured against the main screen width. Below 50% the result is (0,0);
            // below 65% it is (10%,10%); below 75% (10%,15%); below 85% (25%,20%), all of screen
            // width. For example, screen 1440 and window 1000: 1000 ≥ 720 and 1000 < 1080, giving
            // (144, 216). Callers use Item1 to show or hide the sign-in control and Item2 as the
            // tell-me width.
            var screenWidth = (int)NSScreen.MainScreen.Frame.Width;
            var wideScreen = screenWidth*0.50 <= windowWidth;

            if (!wideScreen)
            {
                return  new Tuple<int, int> (0, 0);
            }
            else if(screenWidth*0.65 > windowWidth)
            {
                int tellMeMoreWidth = (int)(screenWidth*0.1), signInWidth = (int)(screenWidth*((double) (10 / 100.0)));

                return  new Tuple<int, int> (tellMeMoreWidth, signInWidth);
            }
            else if(screenWidth*0.75 > windowWidth)
            {
                int tellMeMoreWidth = (int)(screenWidth*0.10), signInWidth = (int)(screenWidth*((double) (15 / 100.0)));

                return  new Tuple<int, int> (tellMeMoreWidth, signInWidth);
            }
            else if(screenWidth * 0.85 > windowWidth)
            {
                int tellMeMoreWidth = (int)(screenWidth*0.25), signInWidth = (int)(screenWidth*((double) (20 / 100.0)));

                return  new Tuple<int, int> (tellMeMoreWidth, signInWidth);
            }
            else {
                // In the widest band both values follow the window width instead of the screen
                // width.
                var tellMeMoreWidth = (int)(windowWidth*0.25);
                var signInWidth = (int)(windowWidth*((double) (20 / 100.0)));
                
                return  new Tuple<int, int> (tellMeMoreWidth, signInWidth);
            }
        }

        /// <summary>
        /// Sets the position of the TellMe control control.
        /// </summary>
        /// <param name="tellMeMoreControl">Tell me more control.</param>
        /// <param name="setPositionOnFullScreenMode">If set to <c>true</c> [set position on full screen mode].</param>
        private void SetTellMePosition (TellMeMoreControlController tellMeMoreControl, bool setPositionOnFullScreenMode = false)
        {
            // Coordinates come from ConvertPointToView with a null target, meaning window
            // coordinates; nothing moves until the view has a window and the tell-me view exists.
            if (Window == null || tellMeMoreControl.View == null)
            {
                return;
            }

            double marginX, marginY;
            // The control is 2 points shorter in full-screen mode.
            double controlHeight = setPositionOnFullScreenMode ? 23 : 25;

            if (setPositionOnFullScreenMode)
            {
                // In full screen the control is anchored to the document's exit-full-screen button
                // instead of the sign-in control.
                var exitButton = this.MyDocument.GetExitFullScreenButton();

                var currentPoint = exitButton.ConvertPointToView (exitButton.Frame.Location, null);
                marginX = Window.Frame.Width - tellMeMoreControl.View.Frame.Width + currentPoint.X + exitButton.Frame.Width;
                marginY = currentPoint.Y - tellMeMoreControl.View.Frame.Height + 6;

            } else if(AppDelegate.Enterprise)
            {
                // Enterprise anchors to the window width plus the window origin X, vertically 5
                // points below the sign-in control's origin.
                marginX = Window.Frame.Width + Window.Frame.X;
                marginY = _signInControlController.View.ConvertPointToView (_signInControlController.View.Frame.Location, null).Y - 5;
            }
            else if (!UPSHelper.Instance.IsLoggedIn())
            {
                // When signed out, this also leaves room for the sign-in button's width.
                marginX = Window.Frame.Width + Window.Frame.X - _signInControlController.GetSignInButtonWidth();
                marginY =  _signInControlController.View.ConvertPointToView (_signInControlController.View.Frame.Location, null).Y - 5;

            } else
            {
                // When signed in, the control is placed left of the X coordinate the sign-in
                // controller reports.
                marginX = _signInControlController.GetControlXCoord ();
                marginY = _signInControlController.View.ConvertPointToView (_signInControlController.View.Frame.Location, null).Y-3;
            }

            var controlFrame = tellMeMoreControl.View.Frame;

            // Only X, Y and height are set: the right edge ends _margin points left of marginX,
            // and the current width is kept.
            tellMeMoreControl.View.Frame = new CGRect (marginX - (double) controlFrame.Width - _margin, marginY,
                (double)controlFrame.Width, controlHeight);
        }
             
        /// <summary>
        /// Adjusts the ribbon tabs size on window resize events.
        /// </summary>
        public void AdjustRibbonTabsSizeOnWindowResize (MyDocument doc)
        {
            // Needs a document, a sign-in controller, a tell-me controller and a window; if any is
            // missing, nothing changes.
            if (doc == null || _signInControlController == null) {
                return;
            }

            if (doc.TellMeControlController == null || this.Window == null) {
                return;
            }

            // Init rebuilds every tab, so the current title is saved here for Init to reselect.
            _selectedTabString = SelectedTab.Title;


            // The full-screen and Enterprise paths return without the sign-in handling below; only
            // the Enterprise path also rebuilds the tabs.
            if (doc.IsInFullScreenMode ()) {
                AdjustLayoutWhenFullScreenModeOn (doc);
                return;
            }

            if(AppDelegate.Enterprise) {
                AdjustRibbonTabsForEnterpriseLayout (doc);
                return;
            }

            var availableWidth = GetAvailableWidth ();
            var uPSTellMeMoreAvailableWidth = this.DecideElementsWidth (availableWidth).Item1;

            var signInControllerFullWidth = _signInControlController.GetFullWidth ();
            // The sign-in control is hidden when Item1 is 0, meaning the window is under half the
            // screen width. It switches to the account icon when its full width does not fit in
            // Item1.
            _signInControlController.View.Hidden = uPSTellMeMoreAvailableWidth == 0;
            _signInControlController.ShowAccoutIconAndHideLabel (signInControllerFullWidth >= uPSTellMeMoreAvailableWidth); 

            // The tell-me control must be sized first, because the next step reads its frame
            // width.
            PositionTellMeControlInTheAvailableSpace (doc);

            var tellMeControl = doc.TellMeControlController;

            var availableWidthForUPST = availableWidth - (double)_signInControlController.GetWidth () - (double)tellMeControl.View.Frame.Width - (double)_margin - 5;
            // For example, a 1000-point window with a 200-point sign-in and a 150-point tell-me
            // leaves 641; with 6 tabs that is 106.8, capped to 85. With 400 left, it would be 66
            // (truncated).
            var availableTabWidth = availableWidthForUPST / Tabs.Count;

            int intTabWidth = availableTabWidth > minTabWidth ? minTabWidth : (int)availableTabWidth;

            Init (tTitles, intTabWidth, defaultHeight);

            // Refreshes the sign-in view after its icon or label mode changed.
            _signInControlController.RefreshView (true);
        }

        /// <summary>
        /// Gets the available width.
        /// </summary>
        /// <returns>The available width.</returns>
        private int GetAvailableWidth ()
        {
            // Without a window, the main screen width is used, or 0 when there is no main screen.
            if (this.Window == null) {
                if (NSScreen.MainScreen != null) {
                    return (int)NSScreen.MainScreen.Frame.Width;
                }
                return 0;
            }

            var intAvailableWidth = (int)this.Window.Frame.Width;
            return intAvailableWidth;
        }

        /// <summary>
        /// Computes UPST's available space considering the window width.
        /// </summary>
        public void PositionTellMeControlInTheAvailableSpace (MyDocument doc)
        {
            // Uses Item2 as the tell-me width; a null doc gives a null controller, which
            // SetTellMeControlFrameOnWindowResize ignores.
            var availableWidth = GetAvailableWidth();
            var upstFrameWidth = this.DecideElementsWidth (availableWidth).Item2;
            var tellMeControl = doc?.TellMeControlController;
            SetTellMeControlFrameOnWindowResize (upstFrameWidth, tellMeControl);
        }

        /// <summary>
        /// Adjusts the layout when full screen mode on.
        /// </summary>
        /// <param name="doc">Document.</param>
        private void AdjustLayoutWhenFullScreenModeOn (MyDocument doc)
        {
            
            var exitButton = doc.GetExitFullScreenButton ();
            var tellMeControl = doc.TellMeControlController;

            var localPointWindow = exitButton.ConvertPointToView (exitButton.Frame.Location, null);

            // The width available is the space between the exit button's right edge and the
            // window's right edge.
            var availableWidth = this.Window.Frame.Width - localPointWindow.X - exitButton.Frame.Width;

            SetTellMeControlFrameOnWindowResize ((double)availableWidth, tellMeControl, true);
        }

        /// <summary>
        /// Adjusts the ribbon tabs for enterprise layout.
        /// </summary>
        /// <param name="doc">Document.</param>
        private void AdjustRibbonTabsForEnterpriseLayout (MyDocument doc)
        {
            // Enterprise bands: under 65% of the screen, only ControlHeight is offered as width;
            // under 80%, SmallTitleWidth; otherwise LongTitleWidth. By the comparisons in
            // SetTellMeControlFrameOnWindowResize, the last two choose at least the small and the
            // large title respectively.
            var screenWidth =(int)NSScreen.MainScreen?.Frame.Width;
            var windowWidth = (int)this.Window.Frame.Width;
            var tellMeControl = doc.TellMeControlController;

            double controlAvailableWidth;

            if (screenWidth * 0.65 > windowWidth) {
                controlAvailableWidth = TellMeMoreControlController.ControlHeight;
            } else if(screenWidth * 0.80 > windowWidth)
            {
                controlAvailableWidth = tellMeControl.SmallTitleWidth;
            }
            else {
                controlAvailableWidth = tellMeControl.LongTitleWidth;
            }

            SetTellMeControlFrameOnWindowResize (controlAvailableWidth, tellMeControl);

            // Without a sign-in control, tab space is the window width minus the tell-me width and
            // _margin, split evenly and capped at minTabWidth.
            var newAvailableMaxTabWidth = (double)windowWidth - tellMeControl.View.Frame.Width - (double)_margin;
            var availableTabWidth = newAvailableMaxTabWidth / Tabs.Count;

            int intTabWidth = availableTabWidth > minTabWidth ? minTabWidth : (int)availableTabWidth;

            Init (tTitles, intTabWidth, defaultHeight);
        }

        /// <summary>
        /// Sets the tell me frame by evaluating how much space is available for the control. 
        /// If less that the control's default size, then small size title is set.
        /// On the contrary if less than small size title width, then only the control's image is set.
        /// </summary>
        /// <param name="tellMeMoreControllerAvailableWidth">Tell me more controller available width.</param>
        /// <param name="tellMeControl">Tell me control.</param>
        private void SetTellMeControlFrameOnWindowResize (double tellMeMoreControllerAvailableWidth, TellMeMoreControlController tellMeControl, bool setPositionOnFullScreenMode = false)
        {
            if (tellMeControl == null)
            {
                return;
            }

            if (tellMeControl.View != null)
            {
                // A width of 0 hides the control, but a layout and a position are still applied
                // below.
                tellMeControl.View.Hidden = tellMeMoreControllerAvailableWidth == 0;
            }

            // Picks the widest layout that fits, adding 10 points of padding to title layouts;
            // otherwise it falls back to an image-only layout ControlHeight wide.
            if (tellMeControl.LongTitleWidth <= tellMeMoreControllerAvailableWidth)
            {
                tellMeControl.UpdateTellMeButtonLayout (TellMeMoreControlController.TellMeButtonState.LargeTitle, tellMeControl.LongTitleWidth + 10);
            }
            else if (tellMeControl.SmallTitleWidth <= tellMeMoreControllerAvailableWidth)
            {
                tellMeControl.UpdateTellMeButtonLayout (TellMeMoreControlController.TellMeButtonState.SmallTitle, tellMeControl.SmallTitleWidth + 10);
            }
            else {
                tellMeControl.UpdateTellMeButtonLayout (TellMeMoreControlController.TellMeButtonState.ImageOnly, TellMeMoreControlController.ControlHeight);
            }

            SetTellMePosition (tellMeControl, setPositionOnFullScreenMode);
        }

        /// <summary>
        /// Strokes an open-bottomed outline in LineColor at 0.5 width: a top line at height and two
        /// sides running down to y=1.
        /// </summary>
        private void DrawLeftTopRightBorder(CGRect dirtyRect, float left, float height, float right)
        {
            LineColor.Set ();

            PointF start = new PointF (left, height);
            PointF end = new PointF (right, height);
            NSBezierPath.DefaultLineWidth = 0.5f;
            NSBezierPath.StrokeLine (start, end);

            PointF leftStart = new PointF (left, height);
            PointF leftEnd = new PointF (left, 1);
            NSBezierPath.StrokeLine (leftStart, leftEnd);

            PointF RightStart = new PointF (right, height);
            PointF RightEnd = new PointF (right, 1);
            NSBezierPath.StrokeLine (RightStart, RightEnd);
        }

        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);

          

            // The dirty rect is cleared to white, yet the baseline at y=3 is stroked across the
            // full width on every pass.
            backGroundColor.SetFill(); 
            NSGraphics.RectFill (dirtyRect);
            LineColor.Set ();

            PointF start = new PointF (0, 3);
            var end = new PointF ((float)this.Frame.Width, 3);
            NSBezierPath.DefaultLineWidth = 0.5f;
            NSBezierPath.StrokeLine (start, end);
           
            if (Tabs != null)
            {
                foreach (var rect in Tabs)
                {
                    rect.Draw();
                    // The title cell's frame starts 8 points below the tab's vertical middle: Y=3
                    // and Height=30 give a frame Y of 10.
                    rect.TextField.DrawWithFrame(new CGRect(rect.X, rect.Y + rect.Height / 2 - 8, rect.Width, rect.Height), this);
                }
            }
        }

        /// <summary>
        /// For example, a 120-point-high view gives 110, or 104 when the share/invite bars are
        /// visible.
        /// </summary>
        private int ComputeMarginBetweenScreenAndRibbon()
        {
            var margin = (int)(this.Frame.Height - 10);
            if (this.MyDocument.IsShareInviteBarViewsVisible())
            {
                margin -= 6;
            }

            return margin;
        }

        public override void MouseDown(NSEvent theEvent)
        {
            // A single click is forwarded to ViewNamesControlController and ends there while the
            // ribbon is shown. A single click while hidden, or any multi-click, hides popovers and
            // toggles the ribbon.
            if (theEvent.ClickCount == 1) {
                MyDocument?.ViewNamesControlController?.OnDocumentMouseDown (theEvent, new MyNSWindow ());
                if(!_isRibbonHidden) { //called when ribbon is shown to for the label view container. 

                    return;
                }

            }

            MyDocument?.HidePopovers();
            OnRibbonDoubleClick();
        }

        private void OnRibbonDoubleClick() {
            try
            {
                // The screen frame is captured before any resizing; the final size step below
                // builds on this captured value.
                var screenSize = this.MyDocument.CurrentScreen.Frame;

                var marginBetweenScreenAndRibbon = ComputeMarginBetweenScreenAndRibbon();

                if (_isRibbonHidden)
                {
                    _isRibbonHidden = false;
                    this.MyDocument.CurrentTab.Hidden = false;

                    // Showing uses margin minus tab height, and hiding uses tab height minus
                    // margin, so a hide followed by a show cancels out if the sizes are unchanged.
                    // For example, tab height 100 and margin 110 give -10 on hide and +10 on show.
                    var ribbonMargin = (int)(-this.MyDocument.CurrentTab.Frame.Height + marginBetweenScreenAndRibbon);

                    UpdateViewFrame(this.MyDocument.embeddedView, ribbonMargin);
                    UpdateViewFrame(this.MyDocument.CurrentScreen, ribbonMargin);

                    UpdateViewFrame(this.MyDocument.GetLeftScrollViewContainer(), ribbonMargin);
                    UpdateViewFrame(this.MyDocument.GetLeftLabelViewContainer(), ribbonMargin);

                    MyDocument.UpdateAppTopViewsPositionsOnShowHideRibbon(ribbonMargin);
                }
                else
                {
                    _isRibbonHidden = true;
                    this.MyDocument.CurrentTab.Hidden = true;

                    var ribbonMargin =
                        (int)(this.MyDocument.CurrentTab.Frame.Height - marginBetweenScreenAndRibbon);

                    UpdateViewFrame(this.MyDocument.embeddedView, ribbonMargin);
                    UpdateViewFrame(this.MyDocument.CurrentScreen, ribbonMargin);

                    UpdateViewFrame(this.MyDocument.GetLeftScrollViewContainer(), ribbonMargin);
                    UpdateViewFrame(this.MyDocument.GetLeftLabelViewContainer(), ribbonMargin);

                    MyDocument.UpdateAppTopViewsPositionsOnShowHideRibbon(ribbonMargin);
                }
                // Centers the first window controller's window and forces an immediate redraw of
                // its content.
                if (MyDocument.WindowControllers.Length > 0)
                {
                    var window = MyDocument.WindowControllers[0].Window;
                    window.Center();
                    window.ContentView.SetNeedsDisplayInRect(window.ContentView.Frame);
                    window.ContentView.Display();
                }

                // Sets CurrentScreen's size from the captured pre-toggle frame plus the same
                // signed delta, with its width equal to the captured width.
                if (_isRibbonHidden)
                {
                    var newFrameWidth = screenSize.Width;
                    var newFrameHeight = screenSize.Height + this.MyDocument.CurrentTab.Frame.Height - marginBetweenScreenAndRibbon;
                    this.MyDocument.CurrentScreen.SetFrameSize(new CGSize(newFrameWidth, newFrameHeight));
                }//the view size is set in project sheet app logic
                else
                {
                    var newFrameWidth = screenSize.Width;
                    var newFrameHeight = screenSize.Height - this.MyDocument.CurrentTab.Frame.Height + marginBetweenScreenAndRibbon;

                    this.MyDocument.CurrentScreen.SetFrameSize(new CGSize(newFrameWidth, newFrameHeight));
                }

                this.MyDocument.embeddedView.NeedsLayout = true;
                this.MyDocument.embeddedView.NeedsToDraw(MyDocument.embeddedView.Frame);
                this.MyDocument.RibbonScrollingManager.AdjustArrowButtonsVisibility(true);
            }catch(Exception e) {
                System.Console.WriteLine (e.Message);
            }

        }

        /// <summary>
        /// Changes only the height, by toAdd; a negative value shrinks the view and the origin
        /// stays put.
        /// </summary>
        public void UpdateViewFrame(NSView view, int toAdd)
        {
            view.Frame = new CGRect(view.Frame.X, view.Frame.Y, view.Frame.Width, view.Frame.Height + toAdd);
        }

        public override void MouseUp (NSEvent theEvent)
        {
            base.MouseUp (theEvent);
            // The click is turned into view-relative coordinates by subtracting this view's frame
            // origin, plus LeftMargin for X.
            var clickY = theEvent.LocationInWindow.Y - this.Frame.Y;
            var clickX = theEvent.LocationInWindow.X - this.Frame.X - LeftMargin;

            if (theEvent.ClickCount == 1) {
                if (Tabs != null) {
                    foreach (var rect in Tabs) {
                        // IsMouseIn uses strict bounds, so a click exactly on a tab edge misses
                        // it.
                        if (rect.IsMouseIn (clickX, clickY)) {
                            if (OnTabClicked != null) {
                                OnTabClicked (rect.TabType);
                            }
                            if (Tabs.Contains (rect)) {
                                // The first, filled tab raises OnTabClicked but never becomes
                                // SelectedTab.
                                if (!rect.Equals (Tabs [0])) {
                                    SelectedTab = rect;
                                }
                                SetNeedsDisplayInRect (new CGRect (0, 0, this.Frame.Width, Frame.Height));
                                return;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// A tab that always has a white title and paints its rect with BackGround; it never draws the
    /// selected border or erases the baseline.
    /// </summary>
    public class RibbonTabFill : RibbonTab {
        public override NSColor TitleColor {
            get 
            {
                return NSColor.White;
            }
        }
        public NSColor BackGround { get; set; }
        public override void Draw ()
        {
            BackGround.SetFill ();
            NSGraphics.RectFill (new CGRect (X, Y, Width, Height));
        }
    }
    /// <summary>
    /// Input pair for Init: the title shown on a tab and the tab type passed to OnTabClicked.
    /// </summary>
    public class TitleAndTabType
    {
        public string Title { get; set; }
        public RibbonTabType TabType { get; set; }

        public TitleAndTabType (string title, RibbonTabType tabType)
        {
            Title = title;
            TabType = tabType;
        }
    }
    /// <summary>
    /// Layout and state of one tab in the ribbon's unflipped view coordinates; drawing happens
    /// inside RibbonBarView.DrawRect.
    /// </summary>
    public class RibbonTab
    {
        public NSTextFieldCell TextField { get; set; }
        public string Title { get; set; }
        public int Index { get; set; }
        public RibbonTabType TabType { get; set; }
        public bool Hovered { get; set; }
        public nfloat X { get; set; }
        public nfloat Y { get; set; }
        public nfloat Height { get; set; }
        public nfloat Width { get; set; }
        public bool Selected { get; set; }

        public virtual NSColor TitleColor
        {
            get
            {
                // Selected or hovered tabs use the theme color; all others use dark gray.
                if (this.Selected || this.Hovered)
                {
                    return AppDelegate.themeColor;
                }
                return NSColor.DarkGray;
            }
        }

        /// <summary>
        /// The check is exclusive on all four edges.
        /// </summary>
        public bool IsMouseIn (nfloat x, nfloat y)
        {
            return x > X && x < X + Width && y < Y + Height && y > Y;
        }

        /// <summary>
        /// Paints white over the baseline beneath a selected tab, 1 point in from each side, from
        /// y=0 to Y+3. With Y=3 it covers up to y=6, hiding the line stroked at y=3.
        /// </summary>
        void RemoveLine ()
        {
            NSColor.White.Set ();
            NSColor.White.SetFill ();

            NSGraphics.RectFill (new CGRect (X + 1, 0, Width - 2, Y + 3));
        }

        public virtual void Draw ()
        {
            // The color is updated on every paint, so hover and selection changes show after the
            // next redraw.
            TextField.TextColor = TitleColor;

            if (Selected)
            {
                DrawLeftTopRightBorder ();
                RemoveLine();
            }
        }

        /// <summary>
        /// The same outline as RibbonBarView's helper, but the sides stop at Y+1 instead of y=1.
        /// </summary>
        public void DrawLeftTopRightBorder()
        {
            
            float left = (float)X;
            float right = (float)(X + Width);
            float height = (float)(Height + Y);

            RibbonBarView.LineColor.Set ();
             

            PointF start = new PointF (left, height);
            PointF end = new PointF (right, height);
            NSBezierPath.DefaultLineWidth = 0.5f;
            NSBezierPath.StrokeLine (start, end);

            PointF leftStart = new PointF (left, height);
            PointF leftEnd = new PointF (left, (float)Y + 1);
            NSBezierPath.StrokeLine (leftStart, leftEnd);

            PointF RightStart = new PointF (right, height);
            PointF RightEnd = new PointF (right, (float)Y + 1);
            NSBezierPath.StrokeLine (RightStart, RightEnd);
        }
    }
}
