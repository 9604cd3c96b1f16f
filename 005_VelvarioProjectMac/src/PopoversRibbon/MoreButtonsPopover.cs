/*
 * Shows ribbon controls that no longer fit as a vertical, scrollable stack inside a transient
 * popover, and can hand them back to the ribbon. AddButton records each view's original origin,
 * adds the view to clipView, the scroll view's document view, and restacks the list. A view larger
 * than the popover is instead wrapped in a ButtonWithPopover whose nested popover holds it.
 * RestoreButtons moves every view, or the wrapped inner view, back to the ribbon at its recorded
 * origin and empties the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Foundation;
using AppKit;
using CoreGraphics;
using Velvario.ProjectMac.CustomViews;

namespace Velvario.ProjectMac.PopoversRibbon
{
    [Register("MoreButtonsPopover")]
	public class MoreButtonsPopover : NSPopover
	{
		NSScrollView scrollView;
		NSView clipView;

        int buttonHeight = 80, buttonWidth = 90;

		Dictionary<NSView, CGPoint> buttonsLocations;
		List<NSView> buttonList;

		public MoreButtonsPopover(ObjCRuntime.NativeHandle handle) : base(handle) => Initialize();

		public MoreButtonsPopover(CGSize _popoverSize, CGSize _contentSize)
		{
			buttonList = new List<NSView>();
			buttonsLocations = new Dictionary<NSView, CoreGraphics.CGPoint>();
			ContentSize = _popoverSize;
			scrollView = new NSScrollView()
			{
				Frame = new CGRect(new CGPoint(0, 0), ContentSize),
				HasVerticalScroller = true,
				HasHorizontalScroller = false,
				AutohidesScrollers = false,
				HorizontalScrollElasticity = NSScrollElasticity.None,
				VerticalScrollElasticity = NSScrollElasticity.None
			};
            clipView = new NSView(new CGRect(new CGPoint(0, 0), _contentSize));
            scrollView.DocumentView = clipView;

			ContentViewController = new NSViewController()
			{
                View = scrollView
			};
			Behavior = NSPopoverBehavior.Transient;
		}

		[Export("initWithCoder:")]
		public MoreButtonsPopover(NSCoder coder) : base(coder) => Initialize();

		void Initialize()
		{
		}

		public void AddButton(NSView _view, int padding = 10)
		{
			// A view too tall or too wide for this popover is not added directly. Its nested
			// popover is the view's size plus 10 points of height, so the nested AddButton takes
			// the direct path instead of wrapping the view again.
			if (_view.Frame.Height > ContentSize.Height || _view.Frame.Width > ContentSize.Width)
			{
				// make the view a popover button
				var popoverButton = new ButtonWithPopover()
				{
					Frame = new CGRect(new CGPoint(0, 0), new CGSize(buttonWidth, buttonHeight)),
					Popover = new MoreButtonsPopover(new CGSize(_view.Frame.Width, _view.Frame.Height + 10), new CGSize(_view.Frame.Width, _view.Frame.Height))
				};

				if (_view.Identifier != null && _view.Identifier.Equals("GanttStyles"))
				{
					popoverButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/GanttStyle.png");
					popoverButton.Title = AppDelegate.lang.ValueForKey("kTabCategory_GanttChartStyle");
				}
                else if (_view.Identifier != null && _view.Identifier.Equals("FontController"))
				{
					popoverButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/Font.png");
					popoverButton.Title = AppDelegate.lang.ValueForKey("kFont");
				}

				// The wrapper is stored with the inner view's original origin, which
				// RestoreButtons uses to put the inner view back in the ribbon.
				buttonsLocations.Add(popoverButton, _view.Frame.Location);
				// The wrapped control sits at the top of the nested popover, and this list is
				// rearranged as for controls added directly.
				popoverButton.Popover.AddButton(_view, 0);
				_view.Frame = new CGRect(new CGPoint(0, popoverButton.Popover.clipView.Frame.Height - _view.Frame.Height), _view.Frame.Size);

				buttonList.Add(popoverButton);
				clipView.AddSubview(popoverButton);

				ArrangeButtons(padding);
				return;
			}

			buttonList.Add(_view);
			buttonsLocations.Add(_view, _view.Frame.Location);
			clipView.AddSubview(_view);

			ArrangeButtons(padding);
		}

        public void RestoreButtons(NSView ribbon)
        {
			// Iterating over a copy lets the loop remove entries from buttonList while walking it.
			foreach (var view in buttonList.ToList())
			{
				CGPoint origOrigin = buttonsLocations.GetValueOrDefault(view);
				buttonList.Remove(view);
				buttonsLocations.Remove(view);
				view.RemoveFromSuperview();

				if (view is ButtonWithPopover)
				{
                    var sub = (view as ButtonWithPopover).Popover.clipView.Subviews;
					if (sub.Length > 0)
					{
						var subView = sub[0];
						ribbon.AddSubview(subView);
                        subView.Frame = new CGRect(origOrigin,
						                   subView.Frame.Size);
					}
				}
				else
				{
					ribbon.AddSubview(view);
					view.Frame = new CGRect(origOrigin,
									   view.Frame.Size);
				}
			}
			// With the list now empty, this shrinks clipView back to the popover's height.
			ArrangeButtons();
		}

        void ArrangeButtons(int padding = 10)
		{
            
			// clipView grows only when the stack is taller than the popover. For example, 4
			// buttons in a 200-point popover need 4*80 = 320, so with padding 10 the height
			// becomes 330; 2 buttons keep 200.
			if (buttonList.Count * buttonHeight > ContentSize.Height)
			{
				clipView.SetFrameSize(new CGSize(clipView.Frame.Width, buttonList.Count * buttonHeight + padding));
            }
            else
            {
                clipView.SetFrameSize(new CGSize(clipView.Frame.Width, ContentSize.Height));
            }

			nfloat currY = clipView.Frame.Height - buttonHeight - padding;
			// set button origins
			foreach (NSView view in Enumerable.Reverse(buttonList))
			{
				view.Frame = new CGRect(new CGPoint(15, currY),
									   view.Frame.Size);
				currY -= buttonHeight;
			}

			ScrollToTop();
		}

		public bool HasButtons() => buttonList.Any();

		/// <summary>
		/// Scrolling to a y equal to the document height shows the top end, where the last-added
		/// view sits.
		/// </summary>
		void ScrollToTop() => scrollView.DocumentView.ScrollPoint(new CGPoint(0, clipView.Frame.Height));
	}
}
