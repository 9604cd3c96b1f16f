/*
 * Builds the task-sort popover. It has five buttons that sort the active view by ID, Start,
 * Finish, Cost or Priority, and a Sort By button that opens a full sort window. AwakeFromNib maps
 * every button to its toggleable functionality, sets titles, refreshes icons and lock badges, and
 * attaches handlers. That mapping must exist before RefreshButtonStates runs, because lookups into
 * it are unguarded. Each quick-sort click cycles the primary sort criterion of the active view
 * data, logs the change, re-sorts and redraws the embedded screen.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;
using CoreGraphics;
using ObjCRuntime;
using ValdeTra.src.objects.project.enums;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac
{
	[Register ("SortTasksPopover")]
	public class SortTasksPopover : NSView
	{
		Dictionary<NSButton, MppPlusUtils.ToggleableFunctionalities> buttonsToFuncs = new Dictionary<NSButton, MppPlusUtils.ToggleableFunctionalities>();

		[Outlet]
		private MyDocument document { get; set; }

		[Outlet]
		private NSButton sortByButton { get; set; }

		[Outlet]
		private NSButton sortCostButton { get; set; }

		[Outlet]
		private NSButton sortFinishButton { get; set; }

		[Outlet]
		private NSButton sortIdButton { get; set; }

		[Outlet]
		private NSButton sortPriorityButton { get; set; }

		[Outlet]
		private NSButton sortStartButton { get; set; }

		#region Init and Dispose

		public SortTasksPopover (NativeHandle handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public SortTasksPopover (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		public void Initialize ()
		{
		}

		public override void AwakeFromNib ()
		{
			// With no file or a corrupted one, nothing is mapped or wired, so the buttons keep
			// their nib titles and have no click handlers.
			if (document.mppFile == null || document.CorruptedMpp)
				return;

			buttonsToFuncs [sortIdButton] = MppPlusUtils.ToggleableFunctionalities.taskSort_idButton;
			buttonsToFuncs [sortStartButton] = MppPlusUtils.ToggleableFunctionalities.taskSort_startButton;
			buttonsToFuncs [sortFinishButton] = MppPlusUtils.ToggleableFunctionalities.taskSort_finishButton;
			buttonsToFuncs [sortCostButton] = MppPlusUtils.ToggleableFunctionalities.taskSort_costButton;
			buttonsToFuncs [sortPriorityButton] = MppPlusUtils.ToggleableFunctionalities.taskSort_priorityButton;
			buttonsToFuncs [sortByButton] = MppPlusUtils.ToggleableFunctionalities.sortByWindow;

			sortStartButton.Title = MyDocument.GetRibbonItemText ("kFRMSort_ByStart", 15);
			sortFinishButton.Title = MyDocument.GetRibbonItemText ("kFRMSort_ByFinish", 15);
			sortPriorityButton.Title = MyDocument.GetRibbonItemText ("kFRMSort_ByPriority", 15);
			sortCostButton.Title = MyDocument.GetRibbonItemText ("kFRMSort_ByCost", 15);
			sortIdButton.Title = MyDocument.GetRibbonItemText ("kFRMSort_ByID", 15);
			sortByButton.Title = MyDocument.GetRibbonItemText ("kFRMSort_SortBy", 15);

			// Runs after the mapping above because RefreshButtonState looks each button up in
			// buttonsToFuncs.
			RefreshButtonStates ();

			SetSortButtonAction (sortIdButton, (int)LiteTaskField.ID);
			SetSortButtonAction (sortStartButton, (int)LiteTaskField.START);
			SetSortButtonAction (sortFinishButton, (int)LiteTaskField.FINISH);
			SetSortButtonAction (sortCostButton, (int)LiteTaskField.COST);
			SetSortButtonAction (sortPriorityButton, (int)LiteTaskField.PRIORITY);

			sortByButton.Activated += (sender, e) => {
				Tracking.Track_ClickFromRibbon (Tracking.RibbonButtons.kRBTN_SortAndFilters_SortBy);

				// In the store build, the click stops here whenever the app delegate reports that
				// it showed its editor-required or get-started prompt.
				if (AppDelegate.InStore && (NSApplication.SharedApplication.Delegate as AppDelegate).ShowEditorRequiredOrGetStartedForStoreApp ()) {
					return;
				}

				document.sortTasksPopover.Close ();

				SortByWindow sortWindow;
				sortWindow = new SortByWindow (document);
				sortWindow.showDialog ();

			};

		}



		private void SetSortButtonAction (NSButton button, int sortField)
		{
			// Each handler captures its own button and field. The chain below only chooses which
			// ribbon click is tracked. The popover closes before the rights check, so it closes
			// even when the sort is refused.
			button.Activated += (sender, e) => {
				if (button == sortIdButton) {
					Tracking.Track_ClickFromRibbon (Tracking.RibbonButtons.kRBTN_SortAndFilters_ByID);
				} else if (button == sortStartButton) {
					Tracking.Track_ClickFromRibbon (Tracking.RibbonButtons.kRBTN_SortAndFilters_ByStart);
				} else if (button == sortFinishButton) {
					Tracking.Track_ClickFromRibbon (Tracking.RibbonButtons.kRBTN_SortAndFilters_ByFinish);
				} else if (button == sortCostButton) {
					Tracking.Track_ClickFromRibbon (Tracking.RibbonButtons.kRBTN_SortAndFilters_ByCost);
				} else if (button == sortPriorityButton) {
					Tracking.Track_ClickFromRibbon (Tracking.RibbonButtons.kRBTN_SortAndFilters_ByPriority);
				}

				document.sortTasksPopover.Close ();

				if (document.CheckRightsForFunc (buttonsToFuncs [button])) {
					// Clicks cycle the primary criterion through three states. Another field
					// becomes the new criterion, ascending. The current field, if ascending, flips
					// to descending. The current field, if descending, resets to ID ascending.
					// Example: sorted by Start ascending, clicking Start gives Start descending,
					// clicking it again gives ID ascending, and clicking Cost from there gives
					// Cost ascending.
					if (document.mppFile.ActiveViewData.Sort_Criteria_1 == sortField && !document.mppFile.ActiveViewData.Sort_Criteria_1_Ascending) {
						document.mppFile.ActiveViewData.Sort_Criteria_1 = (int)LiteTaskField.ID;
						document.mppFile.ActiveViewData.Sort_Criteria_1_Ascending = true;
					} else if (document.mppFile.ActiveViewData.Sort_Criteria_1 != sortField) {
						document.mppFile.ActiveViewData.Sort_Criteria_1 = sortField;
						document.mppFile.ActiveViewData.Sort_Criteria_1_Ascending = true;
					} else {
						document.mppFile.ActiveViewData.Sort_Criteria_1_Ascending = false;
					}

					// Whatever the second and third criteria were before, each click replaces both
					// with ViewData.DATA_DRAWING, ascending.
					document.mppFile.ActiveViewData.Sort_Criteria_2 = ValdeTra.Mpp.ViewData.DATA_DRAWING;
					document.mppFile.ActiveViewData.Sort_Criteria_3 = ValdeTra.Mpp.ViewData.DATA_DRAWING;
					document.mppFile.ActiveViewData.Sort_Criteria_2_Ascending = true;
					document.mppFile.ActiveViewData.Sort_Criteria_3_Ascending = true;

					// A descending sort is logged with all six criterion values. Otherwise only
					// the clicked field is passed.
					if (!document.mppFile.ActiveViewData.Sort_Criteria_1_Ascending) {
						document.mppFile.UserActivityHistory.AddSortByActivity (document.mppFile.ActiveViewData.Sort_Criteria_1, document.mppFile.ActiveViewData.Sort_Criteria_1_Ascending, document.mppFile.ActiveViewData.Sort_Criteria_2, document.mppFile.ActiveViewData.Sort_Criteria_2_Ascending, document.mppFile.ActiveViewData.Sort_Criteria_3, document.mppFile.ActiveViewData.Sort_Criteria_3_Ascending);
					} else {
						document.mppFile.UserActivityHistory.AddSortByActivity (sortField);
					}

					// Re-sorting comes before the redraw so that FillScreen draws the new order.
					// The first subview of embeddedView is expected to be an AbstractPVScreen.
					document.ResortRefilterAllItems (true);
					document.SetDirty ();
					(document.embeddedView.Subviews [0] as AbstractPVScreen).FillScreen ();
				}
			};
		}

		/// <summary>
		/// A sortField of -1 leaves the button's image alone. Otherwise the icon shows ascending or
		/// descending when the field is the primary criterion, and off when it is not. Any image
		/// present is then sized to 50 by 50.
		/// </summary>
		private void RefreshButtonState (NSButton button, int sortField, bool isMppPlus)
		{
			if (sortField != -1) {
				if (document.mppFile.ActiveViewData.Sort_Criteria_1 == sortField) {
					if (document.mppFile.ActiveViewData.Sort_Criteria_1_Ascending) {
						button.Image = MacUtils.loadImageFromBundle ("Images/SortFilterOutlineIcons/SortASC.png");
					} else {
						button.Image = MacUtils.loadImageFromBundle ("Images/SortFilterOutlineIcons/SortDES.png");
					}
				} else {
					button.Image = MacUtils.loadImageFromBundle ("Images/SortFilterOutlineIcons/SortOFF.png");
				}
			}
			if (button.Image != null) {
				button.Image.Size = new CGSize (50, 50);
			}

			// The outlets are typed NSButton, but this branch expects each one to be a
			// LockableButton. The lock shows only without a valid subscription, and only for
			// functionalities whose status is not OnStandardViewer.
			if (!isMppPlus && MppPlusUtils.mppPlusFunctionalities [buttonsToFuncs [button]] != MppPlusUtils.FunctionalityStatus.OnStandardViewer)
				(button as LockableButton).ShowLock = true;
			else
				(button as LockableButton).ShowLock = false;
		}

		public void RefreshButtonStates ()
		{
			// With no file or no active view data, icons and locks are left unchanged.
			if (document.mppFile == null || document.mppFile.ActiveViewData == null)
				return;

			bool isMppPlus = (NSApplication.SharedApplication.Delegate as AppDelegate).MppPlusSubscriptionValid (false);

			RefreshButtonState (sortIdButton, (int)LiteTaskField.ID, isMppPlus);
			RefreshButtonState (sortStartButton, (int)LiteTaskField.START, isMppPlus);
			RefreshButtonState (sortFinishButton, (int)LiteTaskField.FINISH, isMppPlus);
			RefreshButtonState (sortCostButton, (int)LiteTaskField.COST, isMppPlus);
			RefreshButtonState (sortPriorityButton, (int)LiteTaskField.PRIORITY, isMppPlus);
			RefreshButtonState (sortByButton, -1, isMppPlus);
			// Set after RefreshButtonState, which passes -1 for this button. Sort By therefore
			// always ends with the off icon, and this image is not put through the 50 by 50
			// sizing.
			sortByButton.Image = MacUtils.loadImageFromBundle ("Images/SortFilterOutlineIcons/SortOFF.png");
		}

		/// <summary>
		/// Disposes and clears each outlet that is set, including the document outlet.
		/// </summary>
		private void ReleaseDesignerOutlets ()
		{
			if (sortIdButton != null) {
				sortIdButton.Dispose ();
				sortIdButton = null;
			}

			if (document != null) {
				document.Dispose ();
				document = null;
			}

			if (sortByButton != null) {
				sortByButton.Dispose ();
				sortByButton = null;
			}

			if (sortCostButton != null) {
				sortCostButton.Dispose ();
				sortCostButton = null;
			}

			if (sortFinishButton != null) {
				sortFinishButton.Dispose ();
				sortFinishButton = null;
			}

			if (sortPriorityButton != null) {
				sortPriorityButton.Dispose ();
				sortPriorityButton = null;
			}

			if (sortStartButton != null) {
				sortStartButton.Dispose ();
				sortStartButton = null;
			}
		}

		#endregion
	}
}
