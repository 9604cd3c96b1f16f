/*
 * Builds a filter popover from the open file's filters. On nib load it clears its subviews and
 * collects, sorted by name, each task filter flagged to show in menus. It sizes itself to a grid
 * five cells wide, places one FilterButton per filter, and puts the more-filters button in the
 * next free cell. A filter button's click closes the popover and, if the rights check passes,
 * switches the document to that filter. RefreshButtonStates picks each button's on/off icon by
 * comparing it with the active view's filter, and sets its lock from the subscription status
 * through the buttonsToFuncs map filled during setup.
 */
using System;
using System.Collections.Generic;
using AppKit;
using CoreFoundation;
using CoreGraphics;
using Foundation;
using ValdeTra;
using ValdeTra.Mpp;
using ObjCRuntime;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac
{
	/// <summary>
	/// Carries the filter a popover button applies. RefreshButtonState compares it with the active
	/// view's filter to choose the icon.
	/// </summary>
	public class FilterButton : LockableButton
	{
		public ValdeTra.Mpp.Filter Filter { get; set; }

		public FilterButton() { }

		public FilterButton(CGRect rect) : base(rect) { }
	}

	[Register("FilterResourcesPopover")]
	public class FilterResourcesPopover : NSView
	{
		/*Popover for Filter Resources.*/
		#region Outlets
		[Outlet]
		AppKit.NSButton allResourcesButton { get; set; }
		[Outlet]
		AppKit.NSButton budgetResourcesButton { get; set; }
		[Outlet]
		AppKit.NSButton costOverbudgetButton { get; set; }
		[Outlet]
		MyDocument document { get; set; }
		[Outlet]
		AppKit.NSButton groupButton { get; set; }
		[Outlet]
		AppKit.NSButton moreFiltersButton { get; set; }
		[Outlet]
		AppKit.NSButton nonBudgetResourcesButton { get; set; }
		[Outlet]
		AppKit.NSButton overallocatedResourcesButton { get; set; }
		[Outlet]
		AppKit.NSButton resourceRangeButton { get; set; }
		[Outlet]
		AppKit.NSButton resourcesCostButton { get; set; }
		[Outlet]
		AppKit.NSButton resourcesMaterialButton { get; set; }
		[Outlet]
		AppKit.NSButton resourcesWorkButton { get; set; }
		[Outlet]
		AppKit.NSButton workOverbudgetButton { get; set; }
		#endregion

		/// <summary>
		/// Maps each button to the functionality used both for the rights check on click and for
		/// the lock decision. Every button passed to RefreshButtonState needs an entry, or the
		/// indexer throws KeyNotFoundException.
		/// </summary>
		Dictionary<NSButton, MppPlusUtils.ToggleableFunctionalities> buttonsToFuncs = new Dictionary<NSButton, MppPlusUtils.ToggleableFunctionalities>();

		/// <summary>
		/// Grid layout in points: five cells per line, each cell 160 by 96, with 10 of padding.
		/// </summary>
		int buttonsOnARow = 5;
		int buttonWidth = 160;
		int buttonHeight = 96;
		int padding = 10;

		/// <summary>
		/// Holds only the filter buttons, in sorted-name order; the more-filters button is not in
		/// this list.
		/// </summary>
		List<FilterButton> Buttons = new List<FilterButton>();

		public FilterResourcesPopover(ObjCRuntime.NativeHandle handle) : base(handle) {
			Initialize();
		}

		[Export("initWithCoder:")]
		public FilterResourcesPopover(NSCoder coder) : base(coder) {
			Initialize();
		}

		void Initialize() {
		}

		/// <summary>
		/// row sets the horizontal offset and column the vertical one, counted down from the top of
		/// the frame. For example, row 2 and column 1 give x = 2*170+10 = 350 and y = Height -
		/// 2*106 = Height - 212.
		/// </summary>
		void AddButton(int row, int column, ValdeTra.Mpp.Filter filter) {
			FilterButton button = new FilterButton(new CGRect(row
				* (buttonWidth + padding) + padding,
				this.Frame.Height - (column + 1) * (buttonHeight + padding),
				buttonWidth, buttonHeight));
			
			button.Title = MyDocument.FormatStringForMultiLine(filter.Name, 15);
			// ContentTintColor is assigned only on Mojave or later, the first macOS release that
			// has the property.
			if(AppDelegate.IsMojaveOrHigher) {
				button.ContentTintColor = NSColor.ControlText;
			}
			button.BezelStyle = NSBezelStyle.RegularSquare;
			button.Bordered = false;
			button.State = NSCellStateValue.Off;
			button.ImagePosition = NSCellImagePosition.ImageAbove;
			button.LineBreakMode = NSLineBreakMode.ByWordWrapping;

            AddSubview(button);
			button.Filter = filter;
			Buttons.Add(button);
		}

		void SetMoreFiltersButton(SortedList<string, ValdeTra.Mpp.Filter> taskFilters) {
			// The more-filters button takes the cell right after the last filter. With 7 filters,
			// 7 % 5 = 2 and 7 / 5 = 1, which is the third cell of the second line.
			int newRow = taskFilters.Values.Count % buttonsOnARow;
			int newCol = taskFilters.Values.Count / buttonsOnARow;
			moreFiltersButton.Frame = new CGRect(newRow *
				(buttonWidth + padding) + padding,
				this.Frame.Height - (newCol + 1) * (buttonHeight + padding),
				buttonWidth, buttonHeight);
			// In the store build, the click stops when ShowEditorRequiredOrGetStartedForStoreApp
			// returns true. Otherwise it closes the popover and opens the more-filters window.
			moreFiltersButton.Activated += (sender, e) =>
			{
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.MORE_FILTERS);
				if(AppDelegate.InStore && ((AppDelegate)NSApplication.SharedApplication.Delegate)
					.ShowEditorRequiredOrGetStartedForStoreApp())
					return;
				document.filterResourcesPopover.Close();
				MoreFiltersWindow w = new MoreFiltersWindow(document);
				w.showDialog();
			};
			buttonsToFuncs[moreFiltersButton] = MppPlusUtils.ToggleableFunctionalities.moreFiltersWindow;
			AddSubview(moreFiltersButton);
			moreFiltersButton.Title = MyDocument.GetRibbonItemText("kFRMMoreFilters");
			if(AppDelegate.IsMojaveOrHigher) {
				moreFiltersButton.ContentTintColor = NSColor.ControlText;
			}
		}

		public override void AwakeFromNib() {
			// Without an open, uncorrupted file nothing is built, and the popover keeps whatever
			// the nib gave it.
			if(document.mppFile == null || document.CorruptedMpp) return;
			// Clearing all subviews lets the grid be rebuilt from the current filters. The
			// more-filters outlet is added back later by SetMoreFiltersButton.
			foreach(var subview in Subviews) {
				subview.RemoveFromSuperview();
			}

			var taskFilters = new SortedList<string, ValdeTra.Mpp.Filter>();
			foreach(ValdeTra.Mpp.Filter f in document.mppFile.Filters) {
				if(f.ShowInMenu && f.Type == ClassType.Task) {
					// SortedList keeps the filters ordered by name and throws ArgumentException if
					// two shown task filters share a name.
					taskFilters.Add(f.Name, f);
				}
			}

			// There is one line per full group of five plus one more, and that extra line always
			// has room for the more-filters cell. For 7 filters: height = 2*106+10 = 222 and width
			// = 5*170+10 = 860.
			int newRow = (taskFilters.Count / buttonsOnARow);
			int newHeight = (newRow + 1) * (buttonHeight + padding) + padding;
			int newWidth = buttonsOnARow * (buttonWidth + padding) + padding;
			this.Frame = new CGRect(0, 0, newWidth, newHeight);

			for(int i = 0; i < taskFilters.Values.Count; ++i) {
				int row = i % buttonsOnARow;
				int col = i / buttonsOnARow;
				AddButton(row, col, taskFilters.Values[i]);
			}

			SetMoreFiltersButton(taskFilters);

			// Each filter button maps to resourceFilters, the value its click handler passes to
			// CheckRightsForFunc.
			foreach(FilterButton button in Buttons) {
				SetFilterButtonAction(button, button.Filter.Name);
				buttonsToFuncs[button] = MppPlusUtils.ToggleableFunctionalities.resourceFilters;
			}
			// RefreshButtonStates needs buttonsToFuncs for the filter buttons, which is filled
			// in the loop before this call.
			RefreshButtonStates();
		}

		/// <summary>
		/// The filter is switched to by name when the button is clicked. ChangesWereMade is set
		/// only when the rights check passes.
		/// </summary>
		void SetFilterButtonAction(NSButton button, string filterName) {
			button.Activated += (object sender, EventArgs e) =>
			{
				document.filterResourcesPopover.Close();
				if(document.CheckRightsForFunc(buttonsToFuncs[button])) {
				    document.ChangesWereMade = true;
				    document.SwitchToFilter(filterName, false, true);
				}
			};
		}

		void RefreshButtonState(NSButton button, string filterName, bool isMppPlus) {
			// Only a FilterButton with a non-null name gets an icon here: FilterON when its filter
			// is the active view's filter, otherwise FilterOFF.
			if(filterName != null && button is FilterButton) {
				if(document.mppFile.ActiveViewData.Filter == ((FilterButton)button).Filter)
					button.Image = MacUtils.loadImageFromBundle("Images/SortFilterOutlineIcons/FilterON.png");
				else
					button.Image = MacUtils.loadImageFromBundle("Images/SortFilterOutlineIcons/FilterOFF.png");
			}
			if(button.Image != null)
				button.Image.Size = new CGSize(50, 50);
			// A lock shows only without a valid subscription and when the mapped functionality's
			// status is anything other than OnStandardViewer.
			if(!isMppPlus && MppPlusUtils.mppPlusFunctionalities[buttonsToFuncs[button]] != MppPlusUtils.FunctionalityStatus.OnStandardViewer) {
				(button as LockableButton).ShowLock = true;
			}
			else {
				(button as LockableButton).ShowLock = false;
			}
		}

		public void RefreshButtonStates() {
			if(document.mppFile == null || document.mppFile.ActiveViewData == null)
				return;
			// The subscription check runs once per refresh, and every button uses its result.
			bool isMppPlus = ((AppDelegate)NSApplication.SharedApplication.Delegate).MppPlusSubscriptionValid(false);
			foreach(FilterButton button in Buttons) {
				RefreshButtonState(button, button.Filter.Name, isMppPlus);
			}

			// The more-filters icon is assigned after RefreshButtonState, so it is resized to
			// 50x50 separately here.
			RefreshButtonState(moreFiltersButton, "", isMppPlus);
			moreFiltersButton.Image = MacUtils.loadImageFromBundle("Images/SortFilterOutlineIcons/FilterOFF.png");
			if(moreFiltersButton.Image != null)
				moreFiltersButton.Image.Size = new CGSize(50, 50);
		}

		/// <summary>
		/// Disposes each non-null outlet, the document included, and clears its reference.
		/// </summary>
		void ReleaseDesignerOutlets() {
			if(costOverbudgetButton != null) {
				costOverbudgetButton.Dispose();
				costOverbudgetButton = null;
			}

			if(groupButton != null) {
				groupButton.Dispose();
				groupButton = null;
			}

			if(nonBudgetResourcesButton != null) {
				nonBudgetResourcesButton.Dispose();
				nonBudgetResourcesButton = null;
			}

			if(budgetResourcesButton != null) {
				budgetResourcesButton.Dispose();
				budgetResourcesButton = null;
			}

			if(allResourcesButton != null) {
				allResourcesButton.Dispose();
				allResourcesButton = null;
			}

			if(resourceRangeButton != null) {
				resourceRangeButton.Dispose();
				resourceRangeButton = null;
			}

			if(resourcesCostButton != null) {
				resourcesCostButton.Dispose();
				resourcesCostButton = null;
			}

			if(resourcesMaterialButton != null) {
				resourcesMaterialButton.Dispose();
				resourcesMaterialButton = null;
			}

			if(resourcesWorkButton != null) {
				resourcesWorkButton.Dispose();
				resourcesWorkButton = null;
			}

			if(workOverbudgetButton != null) {
				workOverbudgetButton.Dispose();
				workOverbudgetButton = null;
			}

			if(moreFiltersButton != null) {
				moreFiltersButton.Dispose();
				moreFiltersButton = null;
			}

			if(document != null) {
				document.Dispose();
				document = null;
			}

			if(overallocatedResourcesButton != null) {
				overallocatedResourcesButton.Dispose();
				overallocatedResourcesButton = null;
			}
		}
	}
}
