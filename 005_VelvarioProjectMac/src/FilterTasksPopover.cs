/*
 * Builds a grid of buttons, one for each task filter of the open project that is marked to show in
 * the menu, plus a trailing button that opens the full filter list. AwakeFromNib clears the view,
 * collects up to 20 filters ordered by name, sizes the frame to fit them, lays out the buttons and
 * wires their click handlers. RefreshButtonStates then sets each button's on/off icon and lock
 * badge. buttonsToFuncs links every button to the functionality whose rights and subscription
 * checks govern it, so it must be filled before RefreshButtonStates reads it.
 */
using System;
using System.Collections.Generic;
using Foundation;
using AppKit;
using CoreGraphics;
using ObjCRuntime;
using Velvario.ProjectMac;
using ValdeTra.Mpp;

namespace Velvario.ProjectMac
{
	[Register ("FilterTasksPopover")]
	public class FilterTasksPopover : NSView
	{
		/// <summary>
		/// Filled in AwakeFromNib and SetMoreFiltersButton. RefreshButtonState and the click
		/// handlers index it directly, so a button missing from it makes those lookups throw
		/// KeyNotFoundException.
		/// </summary>
		Dictionary<NSButton,MppPlusUtils.ToggleableFunctionalities> buttonsToFuncs = new Dictionary<NSButton,MppPlusUtils.ToggleableFunctionalities>();

		/// <summary>
		/// Grid metrics in points: five columns, each cell 160 by 96 with a 10-point gap, which
		/// makes the view 5 * 170 + 10 = 860 wide.
		/// </summary>
		int buttonsOnARow = 5;
		int buttonWidth = 160;
		int buttonHeight = 96;
		int padding = 10;

		public FilterTasksPopover (NativeHandle handle) : base (handle)
		{
			Initialize();
		}

		[Export ("initWithCoder:")]
		public FilterTasksPopover (NSCoder coder) : base (coder)
		{
			Initialize();
		}

		private void Initialize(){
		}

		/// <summary>
		/// FilterButtons created by AddButton, in the order their filters were laid out.
		/// </summary>
		List<FilterButton> Buttons = new List<FilterButton>();

		private void AddButton(int row, int column, Filter filter){
			// The first argument sets the x offset and the second sets y, so AwakeFromNib passes
			// the column first. For column 2, row 1 in a 222-high view, x = 2 * 170 + 10 = 350 and
			// y = 222 - 2 * 106 = 10.
			FilterButton filterButton = new FilterButton(new CGRect(row * (buttonWidth + padding) + padding, Frame.Height - (column + 1) * (buttonHeight + padding), buttonWidth, buttonHeight));
			filterButton.Title = MyDocument.FormatStringForMultiLine(filter.Name, 15);
			// ContentTintColor exists only on macOS 10.14 and later, so it is set only behind this
			// check.
			if (AppDelegate.IsMojaveOrHigher) {
				filterButton.ContentTintColor = NSColor.ControlText;
			}
			filterButton.BezelStyle = NSBezelStyle.RegularSquare;
			filterButton.Bordered = false;
			filterButton.State = NSCellStateValue.Off;
			filterButton.ImagePosition = NSCellImagePosition.ImageAbove;
			filterButton.LineBreakMode = NSLineBreakMode.ByWordWrapping;
			AddSubview(filterButton);
			filterButton.Filter = filter;
			Buttons.Add(filterButton);
		}

		private void SetMoreFiltersButton(SortedList<string, Filter> taskFilters)
		{
			// Takes the cell right after the last filter. With 7 filters it lands at index 7
			// (column 2, row 1), and AwakeFromNib has already sized the frame to hold that row.
			int column = taskFilters.Values.Count % buttonsOnARow;
			int row = taskFilters.Values.Count / buttonsOnARow;
			moreFiltersButton.Frame = new CGRect(column * (buttonWidth + padding) + padding, Frame.Height - (row + 1) * (buttonHeight + padding), buttonWidth, buttonHeight);
			// The handler logs the click and stops when the store build shows its editor-required
			// or get-started prompt. Otherwise it closes the popover before opening the
			// more-filters window.
			moreFiltersButton.Activated += (sender, e) => {
				ValdeTra.src.support.Tracking.Tracking.Track_ClickFromRibbon(ValdeTra.src.support.Tracking.Tracking.RibbonButtons.morefiltersbutton_Click);
				if (AppDelegate.InStore && (NSApplication.SharedApplication.Delegate as AppDelegate).ShowEditorRequiredOrGetStartedForStoreApp())
				{
					return;
				}
				document.filterTasksPopover.Close();
				new MoreFiltersWindow(document).showDialog();
			};
			AddSubview(moreFiltersButton);
			moreFiltersButton.Title = MyDocument.GetRibbonItemText("kFRMMoreFilters", 15);
			if (AppDelegate.IsMojaveOrHigher) {
				moreFiltersButton.ContentTintColor = NSColor.ControlText;
			}
			// Registered so RefreshButtonStates can decide this button's lock badge.
			buttonsToFuncs[moreFiltersButton] = MppPlusUtils.ToggleableFunctionalities.moreFiltersWindow;
		}

		public override void AwakeFromNib(){
			// Without a loaded, uncorrupted project nothing is built, and the view keeps what the
			// nib loaded.
			if (document.mppFile == null || document.CorruptedMpp) return;
			// Clears whatever the nib or an earlier pass put in the view, so only the generated
			// grid remains.
			foreach (var view in Subviews) {
				view.RemoveFromSuperview();
			}
			SortedList<string, Filter> taskFilters = new SortedList<string, Filter>();
			foreach (Filter filter in document.mppFile.Filters) {
				// Keyed by name, so the buttons come out ordered by name. SortedList.Add throws on
				// a duplicate key, and the count check stops collecting at 20 filters.
				if (filter.ShowInMenu && filter.Type == ClassType.Task && taskFilters.Count < 20) taskFilters.Add(filter.Name, filter);
			}
			// The extra row leaves room for the more-filters button. 20 filters give rows = 4 and
			// a height of 5 * 106 + 10 = 540, with that button at row 4, column 0. No filters give
			// a single 116-point row that holds only that button.
			int rows = taskFilters.Count / buttonsOnARow;
			int height = (rows + 1) * (buttonHeight + padding) + padding;
			int width = buttonsOnARow * (buttonWidth + padding) + padding;
			Frame = new CGRect(0.0f, 0.0f, width, height);
			for(int i = 0; i < taskFilters.Values.Count; i ++)
			{
				int column = i % buttonsOnARow;
				int row = i / buttonsOnARow;
				AddButton(column, row, taskFilters.Values[i]);
			}
			SetMoreFiltersButton(taskFilters);
			// Handlers and mappings are attached after layout, so every FilterButton is in
			// buttonsToFuncs before RefreshButtonStates runs.
			foreach (FilterButton button in Buttons)
			{
				SetFilterButtonAction(button, button.Filter.Name);
				buttonsToFuncs[button] = MppPlusUtils.ToggleableFunctionalities.taskFilters;
			}
			RefreshButtonStates();
		}

		void SetFilterButtonAction(NSButton button, string filterName)
		{
			// Each handler captures its own filterName. The popover closes before the rights
			// check, so it closes even when the check fails and no filter is applied.
			button.Activated += (sender, e) => {
				document.filterTasksPopover.Close();
				if(document.CheckRightsForFunc(buttonsToFuncs[button])){
					document.ChangesWereMade=true;
                    document.SwitchToFilter(filterName, false, true);
				}
			};
		}

		private void RefreshButtonState(NSButton button, string filterName, bool isMppPlus)
		{
			// Only FilterButtons get the on/off icon, chosen by comparing the view's active filter
			// with the button's own Filter using ==.
			if(filterName != null && button is FilterButton){
				if(document.mppFile.ActiveViewData.Filter == ((FilterButton)button).Filter) {
					button.Image = MacUtils.loadImageFromBundle("Images/SortFilterOutlineIcons/FilterON.png");
				}else{
					button.Image = MacUtils.loadImageFromBundle("Images/SortFilterOutlineIcons/FilterOFF.png");
				}
			}
			// Either icon is drawn at 50 by 50 points.
			if (button.Image != null)
				button.Image.Size = new CGSize(50,50);

			// The lock shows when there is no valid subscription and the button's functionality
			// has a nonzero entry in mppPlusFunctionalities. The cast relies on the button being a
			// LockableButton.
			if(!isMppPlus && MppPlusUtils.mppPlusFunctionalities[buttonsToFuncs[button]] != 0)
				((button as LockableButton).ShowLock) = true;
			else
				((button as LockableButton).ShowLock) = false;
		}

		public void RefreshButtonStates()
		{
			// Returns early until a project with an active view is loaded, because the icon choice
			// reads the active filter.
			if (document.mppFile == null || document.mppFile.ActiveViewData == null) return;
			//for task views
			bool isMppPlus = (NSApplication.SharedApplication.Delegate as AppDelegate).MppPlusSubscriptionValid(false);
			foreach (FilterButton button in Buttons)
			{
				RefreshButtonState(button, button.Filter.Name, isMppPlus);
			}
			// The more-filters button goes through the same lock logic, and its image is then set
			// to the off icon unconditionally.
			RefreshButtonState(moreFiltersButton, "", isMppPlus);
			moreFiltersButton.Image = MacUtils.loadImageFromBundle("Images/SortFilterOutlineIcons/FilterOFF.png");
			if (moreFiltersButton.Image != null)
				moreFiltersButton.Image.Size = new CGSize(50, 50);
		}

		[Outlet]
		NSButton allTasksButton { get; set; }

		[Outlet]
		NSButton completedTasksButton { get; set; }

		[Outlet]
		NSButton criticalButton { get; set; }

		[Outlet]
		NSButton dateRangeButton { get; set; }

		[Outlet]
		MyDocument document { get; set; }

		[Outlet]
		NSButton incompleteTasksButton { get; set; }

		[Outlet]
		NSButton milestonesButton { get; set; }

		[Outlet]
		NSButton moreFiltersButton { get; set; }

		[Outlet]
		NSButton summaryButton { get; set; }

		[Outlet]
		NSButton taskRangeButton { get; set; }

		[Outlet]
		NSButton tasksWithEstimatedButton { get; set; }

		[Outlet]
		NSButton usingResourceButton { get; set; }

		/// <summary>
		/// Disposes each outlet that is set, the document included, and nulls the field so a
		/// repeated call skips it.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (usingResourceButton != null) {
				usingResourceButton.Dispose ();
				usingResourceButton = null;
			}

			if (completedTasksButton != null) {
				completedTasksButton.Dispose ();
				completedTasksButton = null;
			}

			if (incompleteTasksButton != null) {
				incompleteTasksButton.Dispose ();
				incompleteTasksButton = null;
			}

			if (moreFiltersButton != null) {
				moreFiltersButton.Dispose ();
				moreFiltersButton = null;
			}

			if (taskRangeButton != null) {
				taskRangeButton.Dispose ();
				taskRangeButton = null;
			}

			if (dateRangeButton != null) {
				dateRangeButton.Dispose ();
				dateRangeButton = null;
			}

			if (allTasksButton != null) {
				allTasksButton.Dispose ();
				allTasksButton = null;
			}

			if (document != null) {
				document.Dispose ();
				document = null;
			}

			if (criticalButton != null) {
				criticalButton.Dispose ();
				criticalButton = null;
			}

			if (milestonesButton != null) {
				milestonesButton.Dispose ();
				milestonesButton = null;
			}

			if (summaryButton != null) {
				summaryButton.Dispose ();
				summaryButton = null;
			}

			if (tasksWithEstimatedButton != null) {
				tasksWithEstimatedButton.Dispose ();
				tasksWithEstimatedButton = null;
			}
		}
	}
}
