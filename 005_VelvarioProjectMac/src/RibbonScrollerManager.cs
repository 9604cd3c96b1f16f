/*
 * Puts a left and a right arrow button over the ribbon and shows or hides them from the current
 * tab's horizontal scroll offset. Clicks scroll by 100 points, and window resizes move the arrows.
 * Other methods lay out a tab's root-level subviews in a row, closing gaps left by hidden items.
 * Every layout pass ends by setting the scroll view's width to the right edge of the last visible
 * subview plus 7 and then rechecking the arrows. The constructor must run first, because _left and
 * _right are only assigned there and the instance methods use them without null checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Velvario.ProjectMac
{
    public class RibbonScrollerManager
    {
        private MyDocument                  _document;
        private RibbonScrollerButton        _left;
        private RibbonScrollerButton        _right;
        public  RibbonScrollerButton        LeftButton => _left;
        public  RibbonScrollerButton        RightButton => _right;
        /// <summary>
        /// rightMargin is the right arrow's inset from the right edge when
        /// AppDelegate.IsSonomaOrHigher is false; otherwise buttonWidth is used. bottomMargin is
        /// added to the tab's window Y when the arrows are moved on resize.
        /// </summary>
        private readonly int                rightMargin = 11;
        private readonly int                bottomMargin = 2;
        private readonly int                buttonWidth = 18;


        /// <summary>
        /// Both arrows are added to the content view of the window of the document's first window
        /// controller. The click handlers are attached only after both buttons exist.
        /// </summary>
        public RibbonScrollerManager (MyDocument document, CoreGraphics.CGPoint point, int width, int height)
        {
            _document = document;
            var hostView = document.WindowControllers[0].Window?.ContentView;

            InitLeftArrowButton   (hostView, point, height);
            InitRightArrowButton  (hostView, point, width, height);

            _left.Activated  += LeftButtonClicked;
            _right.Activated += RightButtonClicked;
        }


        private void InitLeftArrowButton (AppKit.NSView hostView, CoreGraphics.CGPoint point, int height)
        {
            _left = new RibbonScrollerButton();
            hostView.AddSubview(_left);
            // The left arrow sits at X 0.3, one point below the given point, 18 wide and as tall
            // as the height argument.
            _left.Frame = new CoreGraphics.CGRect (0.3, point.Y + 1, buttonWidth, height);
            // The title gets a leading space when AppDelegate.IsSonomaOrHigher is false.
            _left.Title = AppDelegate.IsSonomaOrHigher ? "◀" : " ◀";
            _left.Alignment = AppKit.NSTextAlignment.Left;
            _left.ImagePosition = AppKit.NSCellImagePosition.NoImage;
        }


        private void InitRightArrowButton (AppKit.NSView hostView, CoreGraphics.CGPoint point, int width, int height)
        {
            _right = new RibbonScrollerButton();
            hostView.AddSubview(_right);
            // Example with width 800: X is 800 − 18 = 782 when IsSonomaOrHigher is true, else 800
            // − 11 = 789, so the 18-wide button then reaches 7 points past the width.
            _right.Frame = new CoreGraphics.CGRect(width - (AppDelegate.IsSonomaOrHigher ? buttonWidth : rightMargin), point.Y + 1, buttonWidth, height);
            _right.Title = AppDelegate.IsSonomaOrHigher ? "▶" : " ▶";
            _right.Alignment = AppKit.NSTextAlignment.Left;
        }


        /// <summary>
        /// If the ribbon is hidden, both arrows are hidden. If there is no current tab or scroll
        /// view, nothing changes. Otherwise both are unhidden and each gets its own hide flag
        /// through UpdateVisibility. Example: frame width 1200, visible width 800 and offset 400
        /// give maxRight 400, so the right arrow is flagged hidden and the left one is not. When
        /// needsDisplay is true, the scroll view's frame rect is redrawn.
        /// </summary>
        public void AdjustArrowButtonsVisibility (bool needsDisplay = false)
        {
            if (_document == null)
                return;

            if (_document.IsRibbonHidden())
            {
                _left.Hidden = _right.Hidden = true;
                return;
            }

            var currentTab = _document.GetCurrentCustomRibbonTab();
            if (currentTab == null)
                return;

            var scrollView = currentTab.ScrollView;
            if (scrollView  == null)
                return;

            _left.Hidden = _right.Hidden = false;
            var currentX = scrollView.ContentView.Bounds.Location.X;
            // The left arrow is flagged at offset 0 or less, meaning the content is scrolled fully
            // left.
            var hideLeftArrow = currentX <= 0;

            _left.UpdateVisibility(hideLeftArrow);

            var visibleFrame = scrollView.VisibleRect();
            var maxRight = scrollView.Frame.Width - visibleFrame.Width;
            var hideRightArrow = currentX >= maxRight;

            _right.UpdateVisibility(hideRightArrow);

            if (needsDisplay)
                scrollView.SetNeedsDisplayInRect(scrollView.Frame);
        }


        /// <summary>
        /// Adds 5 points of arrow height when AppDelegate.IsSonomaOrHigher is false, and none
        /// otherwise.
        /// </summary>
        private int GetExtraHeightBasedOnMacOSVersion ()
        {
            return AppDelegate.IsSonomaOrHigher ? 0 : 5;
        }


        /// <summary>
        /// Returns the horizontal distance from the current tab to the view returned by
        /// GetChatWithErixView. Both frame origins are converted with a null target view, which
        /// means window coordinates, and the X difference is truncated to int. Example: tab at
        /// window X 20 and that view at 900 give 880. With no current tab the result is 350.
        /// </summary>
        public static int GetErixViewWidth (MyDocument document)
        {
            var currentTab = document.GetCurrentCustomRibbonTab();
            if (currentTab == null)
                return 350;

            var erixView          = document.GetChatWithErixView();

            var currentTabAbsPos  = currentTab.ConvertPointToView (currentTab.Frame.Location, null);
            var erixViewAbsPos    = erixView.ConvertPointToView (erixView.Frame.Location, null);

            return (int  ) (erixViewAbsPos.X - currentTabAbsPos.X);
        }


        /// <summary>
        /// With no current tab this does nothing. In full screen both arrows are hidden and the
        /// method returns before the visibility check. Otherwise both arrows move to the tab's
        /// window Y plus bottomMargin, with the height of the visible scroll area plus
        /// GetExtraHeightBasedOnMacOSVersion. Only the right arrow's X depends on which branch is
        /// taken, and AdjustArrowButtonsVisibility runs last so visibility matches the new
        /// geometry.
        /// </summary>
        public void UpdateArrowPositionsOnWindowResize (MyDocument document, bool useParameterShowErixFlag = false, bool showErixFlag = true)
        {
            var currentTab = document.GetCurrentCustomRibbonTab();
            if (currentTab == null)
                return;

            if (document.IsInFullScreenMode())
            {
                _left.Hidden  = _right.Hidden = true;
                return;
            }


           var extraHeight = GetExtraHeightBasedOnMacOSVersion(); 

            // showErixFlag is only consulted when useParameterShowErixFlag is true. Hiding through
            // that parameter is treated the same as IsErixViewHidden.
            if ((document.IsErixViewHidden() || (useParameterShowErixFlag && !showErixFlag)))
            {
                var currentTabAbsPos = currentTab.ConvertPointToView (currentTab.Frame.Location, null);
                var width  = (int ) currentTab.ScrollView.VisibleRect().Width;
                var height = (int ) currentTab.ScrollView.VisibleRect().Height + extraHeight;

                // Here the right edge is the visible width of the scroll view, inset the same way
                // as in InitRightArrowButton.
                _right.Frame = new CoreGraphics.CGRect(width - (AppDelegate.IsSonomaOrHigher ? buttonWidth : rightMargin), currentTabAbsPos.Y + bottomMargin, buttonWidth, height);
                _left.Frame  = new CoreGraphics.CGRect(0.3 , currentTabAbsPos.Y + bottomMargin, buttonWidth, height);
            }
            else
            {
                var currentTabAbsPos = currentTab.ConvertPointToView (currentTab.Frame.Location, null);
                var width  = GetErixViewWidth (document);
                var height = (int ) currentTab.ScrollView.VisibleRect().Height + extraHeight;
                // The right arrow ends where GetErixViewWidth ends. Example: 880 wide with an
                // 18-wide arrow gives X 862. The arrow's current frame width is used, not
                // buttonWidth.
                var x = (nfloat) width - _right.Frame.Width;
                _right.Frame = new CoreGraphics.CGRect(x, currentTabAbsPos.Y + bottomMargin, buttonWidth, height);
                _left.Frame  = new CoreGraphics.CGRect(0.3, currentTabAbsPos.Y + bottomMargin, buttonWidth, height);
            }
            AdjustArrowButtonsVisibility();
        }


        /// <summary>
        /// Scrolls the current tab 100 points left, clamped at 0, with Y always reset to 0.
        /// Example: offset 60 becomes 0, and offset 250 becomes 150.
        /// </summary>
        private void LeftButtonClicked (object sender, EventArgs e)
        {
            var currentTab = _document.GetCurrentCustomRibbonTab();
            if (currentTab == null)
                return;

            var scrollView = currentTab.ScrollView;
            if (scrollView  == null)
                return;

            var point = scrollView.ContentView.Bounds.Location;
            var newX  = (nfloat) Math.Max (0, point.X - 100);
            scrollView.ContentView.ScrollToPoint (new CoreGraphics.CGPoint (newX, 0));

          AdjustArrowButtonsVisibility();
        }


        /// <summary>
        /// Scrolls 100 points right but stops at the same end that AdjustArrowButtonsVisibility
        /// uses. Example: offset 350 with a limit of 400 becomes 400.
        /// </summary>
        private void RightButtonClicked (object sender, EventArgs e)
        {
            var currentTab = _document.GetCurrentCustomRibbonTab();
            if (currentTab == null)
                return;

            var scrollView = currentTab.ScrollView;
            if (scrollView  == null)
                return;

            var point = scrollView.ContentView.Bounds.Location;
            // Scroll limit here comes from the scroll view's frame, as in
            // AdjustArrowButtonsVisibility, so the two cover the same width for the right
            // arrow to hide at the end.
            var maxRightScroll = scrollView.Frame.Width - scrollView.VisibleRect().Width;
            var newX = (nfloat) Math.Min (maxRightScroll, point.X + 100);
            scrollView.ContentView.ScrollToPoint (new CoreGraphics.CGPoint (newX, 0));

            AdjustArrowButtonsVisibility();
        }

        /// <summary>
        /// When currentTab is not passed, it is taken from the document, and when one is passed,
        /// document is not read. If updateScrollViewPoition is true and the scroll view sits more
        /// than 15 points from its parent's left, it is moved to X 3. The loop then compacts the
        /// row in one left-to-right pass. Each handler shifts every later subview, so later
        /// iterations see frames that earlier ones already moved.
        /// </summary>
        public void RearrangeButtonsIfNeed(MyDocument document, 
                                           CustomRibbonTab currentTab = null, 
                                           bool updateScrollViewPoition = false)
        {
            if (currentTab == null)
            {
                currentTab = document.GetCurrentCustomRibbonTab();
                if (currentTab == null || currentTab.ScrollView == null)
                {
                    return;
                }
            }
            
            var scrollView = currentTab.ScrollView;
            if (scrollView == null)
            {
                return;
            }
            if (scrollView.ContentView.Subviews.Length < 0)
            {
                return;
            }
            if (updateScrollViewPoition)
            {
                if (scrollView.Frame.X > 15)
                {
                    scrollView.Frame = new CoreGraphics.CGRect(new CoreGraphics.CGPoint(3, scrollView.Frame.Y), scrollView.Frame.Size);
                }
            }
            
            // lastVisibleNSView ends as the last unhidden subview reached before the loop stops,
            // and it sizes the scroll view.
            AppKit.NSView lastVisibleNSView = null;
            
            // We handle in this method only the subviews on root level
            var subViews = scrollView.ContentView.Subviews[0].Subviews;
            // Every subview is visited, the last one included, so it can be counted as last
            // visible.
            for (int i = 0; i < subViews.Length; i++)
            {
                var currentSubview = subViews[i];
                if (currentSubview.Hidden == false)
                {
                    lastVisibleNSView = currentSubview;
                }
                
                // The loop stops at a separator when every subview after it is hidden. That
                // separator has already been recorded as last visible if it is shown itself.
                if (IsLastVisibleElementLineView(subViews, currentSubview, i))
                {
                    break;
                }
                
                // nextSubview skips hidden views and TextFieldWithEvents. When it is null, or the
                // current view is a text field, nothing is rearranged for this position.
                var nextSubview = FindNextVisibleSubview(subViews, i);
                if (nextSubview != null && !(currentSubview is TextFieldWithEvents))
                {
                    // The checks run in this order and only the first match acts. FontController
                    // and GanttStyles are matched by Identifier, the others by type.
                    if (currentSubview is LockableButton lockableButton)
                    {
                        RearrangeButtonsAfterLockableButton(lockableButton, subViews, nextSubview, i);
                    }
                    else if (currentSubview is LeftImageLockableButton leftImageButton)
                    {
                        RearrangeButtonsAfterLeftImageLockableButton(leftImageButton, subViews, nextSubview, i);
                    }
                    else if (currentSubview.Identifier != null && currentSubview.Identifier == "FontController")
                    {
                        RearrangeButtonsAfterFontController(currentSubview, subViews, i);
                    }
                    else if (currentSubview.Identifier != null && currentSubview.Identifier == "GanttStyles")
                    {
                        RearrangeButtonsAfterGanttStyles(currentSubview, subViews, i);
                    }
                    else if (currentSubview is LineSeparatorView && nextSubview is LineSeparatorView)
                    {
                        nextSubview.Hidden = true;
                    }
                }
            }

            if (lastVisibleNSView != null)
            {
                // Example: last visible view at X 600 and 85 wide gives 685, so the scroll view
                // becomes 692 wide. The visibility check goes through MyDocument.CurrentDocument's
                // manager, which need not be this instance.
                var nChange = lastVisibleNSView.Frame.X + lastVisibleNSView.Frame.Width;
                scrollView.Frame = new CoreGraphics.CGRect(scrollView.Frame.X, scrollView.Frame.Y, nChange + 7, scrollView.Frame.Height);
                MyDocument.CurrentDocument?.RibbonScrollingManager?.AdjustArrowButtonsVisibility(false);
            }
        }
        
        /// <summary>
        /// Only a hidden font controller changes anything. Example: width 120 shifts every later
        /// subview by −130.
        /// </summary>
        private void RearrangeButtonsAfterFontController(AppKit.NSView currentSubview, 
                                                         AppKit.NSView[] subViews, 
                                                         int index)
        {
            if (!currentSubview.Hidden)
            {
                return;
            }
            
            // 10 is the value that move back all elements
            var xAdjust = -currentSubview.Frame.Width - (nfloat) 10;
            
            for (int i = index + 1; i < subViews.Length; i++)
            {
                var item = subViews[i];
                item.Frame = new CoreGraphics.CGRect(item.Frame.X + xAdjust, item.Frame.Y, item.Frame.Width, item.Frame.Height);
            }
        }
        
        /// <summary>
        /// Shifts every later subview whether the view is hidden or not. Example: width 200 gives
        /// −210 when it is hidden and +190 when it is shown.
        /// </summary>
        private void RearrangeButtonsAfterGanttStyles(AppKit.NSView currentSubview, 
                                                      AppKit.NSView[] subViews, 
                                                      int index)
        {

            var xAdjust = ((nfloat)(currentSubview.Hidden ? -1 : 1) * currentSubview.Frame.Width) - 10;
            
            for (int i = index + 1; i < subViews.Length; i++)
            {
                var item = subViews[i];
                item.Frame = new CoreGraphics.CGRect(item.Frame.X + xAdjust, item.Frame.Y, item.Frame.Width, item.Frame.Height);
            }
        }
        
        /// <summary>
        /// The text field directly after the button and a separator two places after it take the
        /// button's hidden state. If the button is hidden and the next visible view lies more than
        /// 20 points right, that view and all after it move left so it lands at X 10. Example: X 95
        /// gives an adjustment of −85. Text fields marked IsHalfButtonArrow are not moved. Any
        /// LeftImageLockableButton that is moved gets Y 39 when top-anchored, else 7, and height
        /// 33, and its arrow is repositioned.
        /// </summary>
        private void RearrangeButtonsAfterLockableButton(LockableButton lockableButton,
                                                         AppKit.NSView[] subViews, 
                                                         AppKit.NSView nextSubview, 
                                                         int index)
        {
            // FindNextVisibleSubviewIndex starts one past its argument, so this search begins at
            // index + 2. The later one begins at index + 3, past the separator just hidden.
            var nextVisibleSubviewIndex = FindNextVisibleSubviewIndex(subViews, index + 1);
            if (subViews.Length > index + 1)
            {
                if (subViews[index + 1] is TextFieldWithEvents textField)
                {
                    textField.Hidden = lockableButton.Hidden;
                }
            }
            if (subViews.Length > index + 2)
            {
                if (subViews[index + 2] is LineSeparatorView lineSeparator)
                {
                    lineSeparator.Hidden = lockableButton.Hidden;
                    if (lockableButton.Hidden)
                    {
                        nextVisibleSubviewIndex = FindNextVisibleSubviewIndex(subViews, index + 2);
                        nextSubview = nextVisibleSubviewIndex >= 0 ? subViews[nextVisibleSubviewIndex] : null;
                    }
                }
            }
            
            if (nextSubview == null || nextVisibleSubviewIndex == -1)
            {
                return;
            }
            
            if (lockableButton.Hidden)
            {
                // hiddenWidthOftButton holds the next visible view's X, not a width.
                int hiddenWidthOftButton = (int)nextSubview.Frame.X;
                
                if (hiddenWidthOftButton > 20)
                {
                    nfloat widthAdjustForFollowingElements = -hiddenWidthOftButton + 10; // We reserve 10 point to the right margin
                    for (int i = nextVisibleSubviewIndex; i < subViews.Length; i++)
                    {
                        var item = subViews[i];

                        if (!(item is TextFieldWithEvents tBefore) || !tBefore.IsHalfButtonArrow)
                        {
                            item.Frame = new CoreGraphics.CGRect(item.Frame.X + widthAdjustForFollowingElements, item.Frame.Y, item.Frame.Width, item.Frame.Height);
                            if (item is LeftImageLockableButton next)
                            {
                                next.Frame = new CoreGraphics.CGRect(next.Frame.X, next.IsTopAnchor ? 39 : 7, next.Frame.Width, 33);
                                next.UpdateArrowButtonPosition();
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// A hidden top-anchored button whose pair is also hidden shifts all later views by −width
        /// + 15. Example: width 60 gives −45. Half-size buttons stop there. Otherwise, a gap over
        /// 20 to the next visible view is cut down to 17, unless the button sits left of X −10.
        /// Example: button X 100, width 60 and next X 200 give a gap of 40, a shift of −23 and a
        /// next X of 177. The two early returns skip UpdateArrowButtonPosition.
        /// </summary>
        private void RearrangeButtonsAfterLeftImageLockableButton(LeftImageLockableButton leftImageButton, AppKit.NSView[] subViews, AppKit.NSView nextSubview, int index)
        {
            if (leftImageButton.IsTopAnchor && leftImageButton.Hidden && leftImageButton.PairButton != null && leftImageButton.PairButton.Hidden)
            {
                nfloat widthAdjustForFollowingElements = -leftImageButton.Frame.Width + 15;
                for (int i = index + 1; i < subViews.Length; i++)
                {
                    var item = subViews[i];
                    item.Frame = new CoreGraphics.CGRect(item.Frame.X + widthAdjustForFollowingElements, item.Frame.Y, item.Frame.Width, item.Frame.Height);
                }
            }
            
            if (leftImageButton.IsHalfSize)
            {
                return;
            }
            
            var currentVisibleSpan = nextSubview.Frame.X - (leftImageButton.Frame.X + leftImageButton.Frame.Width);
            if (currentVisibleSpan > 20) //There should be a gap between elements. In practice it is 7 points, fo the safety we  set up 20
            {
                if (leftImageButton.Frame.X < -10) //currently hidden elements
                {
                    return;
                }
                nfloat widthAdjustForFollowingElements = -currentVisibleSpan + 17; //17 wich is the width of another button
                for (int i = index + 1; i < subViews.Length; i++)
                {
                    var item = subViews[i];
                    item.Frame = new CoreGraphics.CGRect(item.Frame.X + widthAdjustForFollowingElements, item.Frame.Y, item.Frame.Width, item.Frame.Height);
                }
            }
            leftImageButton.UpdateArrowButtonPosition();
        }
        
        /// <summary>
        /// Searches from startIndex + 1 for the first view that is neither hidden nor a
        /// TextFieldWithEvents. Array.IndexOf returns that view's first position in the array. The
        /// result is −1 when no view is found or an exception is tracked.
        /// </summary>
        private int FindNextVisibleSubviewIndex(AppKit.NSView[] subViews, int startIndex)
        {
            try
            {
                for (int i = startIndex + 1; i < subViews.Length; i++)
                {
                    var item = subViews[i];
                    if (!(item is TextFieldWithEvents) && !item.Hidden)
                    {
                        return Array.IndexOf(subViews, item);
                    }
                }
            }
            catch (Exception e)
            {
                ValdeTra.src.support.Tracking.Tracking.TrackError(e);
            }
            return -1;
        }
        
        /// <summary>
        /// Uses the same search and skip rules as FindNextVisibleSubviewIndex but returns the view,
        /// or null when there is none.
        /// </summary>
        private AppKit.NSView FindNextVisibleSubview(AppKit.NSView[] subViews, int startIndex)
        {
            for (int i = startIndex + 1; i < subViews.Length; i++)
            {
                var item = subViews[i];
                if (!(item is TextFieldWithEvents) && !item.Hidden)
                {
                    return item;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Unlike the search helpers, this counts text fields, so any shown later view of any type
        /// makes the result false.
        /// </summary>
        private bool IsLastVisibleElementLineView(AppKit.NSView[] subViews, AppKit.NSView currentView, int startIndex)
        {
            if (!(currentView is LineSeparatorView))
            {
                return false;
            }
            
            for (int i = startIndex + 1; i < subViews.Length; i++)
            {
                if (!subViews[i].Hidden)
                {
                    return false;
                }
            }
            
            return true;
        }
        
        /// <summary>
        /// Pairs consecutive buttons: even positions become top anchors, odd positions bottom
        /// anchors, and each points to the other. Example: with 5 buttons the pairs are (0,1) and
        /// (2,3), and button 4 keeps its anchor and pair. Every button gets ParentDocument.
        /// </summary>
        public void SetAnchorAndPairForButton(List<LeftImageLockableButton> buttons,
                                              MyDocument doc)
        {
            for (int i = 0; i < buttons.Count - 1; i += 2)
            {
                buttons[i].IsTopAnchor = true;
                buttons[i + 1].IsTopAnchor = false;
                buttons[i].PairButton = buttons[i + 1];
                buttons[i + 1].PairButton = buttons[i];
            }

            for (int j = 0; j <= buttons.Count - 1; j++)
            {
                buttons[j].ParentDocument = doc;
            }
        }

        /// <summary>
        /// Lays visible subviews out from X 0 in 85-point slots, ignoring their old X. GanttStyles
        /// advances by its own width. A checkbox goes at startX + 20 and grows 10 points wider, and
        /// a separator right before it is shown at startX + 10. Neither advances startX. A text
        /// field with identifier "textLineLabel" takes a slot at startX + 10; other text fields are
        /// left as they are. Separators not before a checkbox are hidden. Example: two buttons end
        /// at 170, so the scroll view becomes 177 wide.
        /// </summary>
        public void RearrangeTabButtonsFreeMode(CustomRibbonTab tab)
        {
            if (tab == null)
            {
                return;
            }

            var scrollView = tab.ScrollView;
            if (scrollView == null)
            {
                return;
            }

            if (scrollView.ContentView.Subviews.Length < 0)
            {
                return;
            }

            var subViews = scrollView.ContentView.Subviews[0].Subviews;

            var startX = 0; 
            var width  = 85;
            
            AppKit.NSView lastVisibleSubview = null; 
            TextFieldWithEvents currentLabel = null; 
            
            for (int i = 0; i < subViews.Length; i++)
            {
                var curSubview = subViews[i];
                if (curSubview.Hidden)
                {
                    continue;
                }

                if (curSubview.Identifier == "GanttStyles")
                {
                    curSubview.Frame = new CoreGraphics.CGRect((nfloat)startX, curSubview.Frame.Y, curSubview.Frame.Width, curSubview.Frame.Height);
                    lastVisibleSubview = curSubview;
                    startX += (int)curSubview.Frame.Width;
                    continue;
                }

                if (curSubview is CustomRibbonCheckBox checkBox)
                {
                    if (i > 0)
                    {
                        if (subViews[i - 1] is LineSeparatorView lineView)
                        {
                            lineView.Hidden = false;
                            lineView.Frame = new CoreGraphics.CGRect((nfloat)(startX + 10), lineView.Frame.Y, lineView.Frame.Width + 10, lineView.Frame.Height);
                        }
                    }

                    checkBox.Frame = new CoreGraphics.CGRect((nfloat)(startX + 20), checkBox.Frame.Y, checkBox.Frame.Width + 10, checkBox.Frame.Height);
                    lastVisibleSubview = checkBox;

                    continue;
                }
                    
                if (curSubview is TextFieldWithEvents textField)
                {
                    if (curSubview.Identifier == "textLineLabel")
                    {
                        if (curSubview is TextFieldWithEvents currentTextField)
                        {
                            currentLabel = currentTextField;
                            currentLabel.Frame = new CoreGraphics.CGRect((nfloat)(startX + 10), currentLabel.Frame.Y, (nfloat)width, currentLabel.Frame.Height);
                            startX += width;
                        }
                    }
                    continue;
                }
                
                // A dropdown with identifier "textLineDropdown" takes the X of the most recent
                // label and does not advance startX. Labels and dropdowns are never recorded as
                // last visible.
                if (curSubview.Identifier == "textLineDropdown" && curSubview is ComboBoxWithAutoComplete)
                {
                    if (currentLabel != null)
                    {
                        curSubview.Frame = new CoreGraphics.CGRect(currentLabel.Frame.X, curSubview.Frame.Y, curSubview.Frame.Width, curSubview.Frame.Height);
                    }
                    continue;
                }

                if (curSubview is LockableButton lockableButton)
                {
                    lockableButton.Frame = new CoreGraphics.CGRect((nfloat)startX, lockableButton.Frame.Y, (nfloat)width, lockableButton.Frame.Height);

                    // A text field directly after a button is placed at Y 0 over the same slot,
                    // even when it is hidden.
                    if (subViews.Length > i + 1)
                    {
                        if (subViews[i + 1] is TextFieldWithEvents text)
                        {
                            text.Frame = new CoreGraphics.CGRect((nfloat)startX, 0, (nfloat)width, text.Frame.Height);
                        }
                    }
                    lastVisibleSubview = lockableButton;
                    startX += width;

                    continue;
                }

                if (curSubview is LeftImageLockableButton lockableButtonImage)
                {
                    // The button is set to full size, and its triangle button, if any, is shown
                    // across the same slot at Y −2 and 15 high.
                    lockableButtonImage.SetButtonInFullSize(true);
                    lockableButtonImage.Frame = new CoreGraphics.CGRect((nfloat)startX, lockableButtonImage.Frame.Y, (nfloat)width, lockableButtonImage.Frame.Height);
                    lastVisibleSubview = lockableButtonImage;
                    if (lockableButtonImage.AssignedTriangleButton != null)
                    {
                        var buttonView = lockableButtonImage.AssignedTriangleButton;
                        buttonView.Frame = new CoreGraphics.CGRect(startX, -2, width, 15);
                        buttonView.Hidden = false;
                    }
                    startX += width;
                    continue;
                }

                if (curSubview is LineSeparatorView)
                {
                    curSubview.Hidden = true;
                }
            }
            
            if (lastVisibleSubview != null)
            {
                var nChange = lastVisibleSubview.Frame.X + lastVisibleSubview.Frame.Width;
                scrollView.Frame = new CoreGraphics.CGRect(scrollView.Frame.X, scrollView.Frame.Y, nChange + 7, scrollView.Frame.Height);
                MyDocument.CurrentDocument?.RibbonScrollingManager?.AdjustArrowButtonsVisibility(false);
            }
        }

        /// <summary>
        /// Works like RearrangeTabButtonsFreeMode, but with 83-point slots, and all text fields are
        /// skipped in the loop. GanttStyles and checkboxes are offset by 15, and a separator before
        /// a checkbox is shown at startX + 5. The final resize only ever shrinks the scroll view:
        /// it applies only when the new width is below the current one. Example: three buttons end
        /// at 249, giving 256.
        /// </summary>
        public void RearrangeTabButtonsForRTCMode(CustomRibbonTab tab)
        {
            if (tab == null)
            {
                return;
            }
            
            var scrollView = tab.ScrollView;
            if (scrollView == null)
            {
                return;
            }
            if (scrollView.ContentView.Subviews.Length < 0)
            {
                return;
            }
            
            var subViews = scrollView.ContentView.Subviews[0].Subviews;

            var      startX         = 0; 
            // This local buttonWidth hides the 18-point field inside this method.
            var      buttonWidth    = 83;
            int      buttonHeight   = 15;
            AppKit.NSView lastVisibleSubview = null;                                                           //We trace the last visible item to recalculate the hole scrollview frame       

            //We really can not use  a foreach iterator as we cannot modify the content of the items
            for (int i = 0; i < subViews.Length; i++)
            {
                var curSubview = subViews[i];
                if (curSubview.Hidden || curSubview is TextFieldWithEvents)
                {
                    continue;
                }

                if (curSubview.Identifier == "GanttStyles")
                {
                    curSubview.Frame = new CoreGraphics.CGRect((nfloat)startX + 15, curSubview.Frame.Y, curSubview.Frame.Width, curSubview.Frame.Height);
                    lastVisibleSubview = curSubview;
                    startX += (int)curSubview.Frame.Width;
                    continue;
                }
                    
                if (curSubview is CustomRibbonCheckBox checkBox)
                {
                    if (i > 0)
                    {
                        if (subViews[i - 1] is LineSeparatorView lineView)
                        {
                            lineView.Hidden = false;
                            lineView.Frame = new CoreGraphics.CGRect((nfloat)startX + 5, lineView.Frame.Y, lineView.Frame.Width + 10, lineView.Frame.Height);
                        }
                    }
                    checkBox.Frame = new CoreGraphics.CGRect((nfloat)startX + 15, checkBox.Frame.Y, checkBox.Frame.Width + 10, checkBox.Frame.Height);
                    lastVisibleSubview = checkBox;
                }
                else if (curSubview is LockableButton lockableButton)
                {
                    lockableButton.Frame = new CoreGraphics.CGRect((nfloat)startX, lockableButton.Frame.Y, (nfloat)buttonWidth, lockableButton.Frame.Height);
                    if (subViews.Length > i + 1)
                    {
                        if (subViews[i + 1] is TextFieldWithEvents text)
                        {
                            text.Frame = new CoreGraphics.CGRect((nfloat)startX, 0, (nfloat)buttonWidth, text.Frame.Height);
                        }
                    }
                    lastVisibleSubview = lockableButton;
                    startX += buttonWidth;
                }
                else if (curSubview is LeftImageLockableButton lockableButtonImage)
                {
                    lockableButtonImage.SetButtonInFullSize (true);
                    lockableButtonImage.Frame = new CoreGraphics.CGRect((nfloat)startX, lockableButtonImage.Frame.Y, (nfloat)buttonWidth, lockableButtonImage.Frame.Height);
                    lastVisibleSubview = lockableButtonImage;
                    if (lockableButtonImage.AssignedTriangleButton != null)
                    {
                        var buttonView = lockableButtonImage.AssignedTriangleButton;
                        buttonView.Frame = new CoreGraphics.CGRect(startX, -2, buttonWidth, buttonHeight);
                        buttonView.Hidden = false;
                    }
                    startX += buttonWidth;
                }
                else if (curSubview is LineSeparatorView)
                {
                    curSubview.Hidden = true;
                }
            }
            if (lastVisibleSubview != null)
            {
                var nChange = lastVisibleSubview.Frame.X + lastVisibleSubview.Frame.Width;
                if (nChange < scrollView.Frame.Width)
                {
                    scrollView.Frame = new CoreGraphics.CGRect(scrollView.Frame.X, scrollView.Frame.Y, nChange + 7, scrollView.Frame.Height);
                    MyDocument.CurrentDocument?.RibbonScrollingManager?.AdjustArrowButtonsVisibility(false);
                }
            }
        }
    }
}
