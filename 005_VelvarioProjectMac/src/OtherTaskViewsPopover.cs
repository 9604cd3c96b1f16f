/*
 * Shows a popover with two lockable ribbon buttons that switch the document to the task sheet or
 * the task board view. AwakeFromNib gives each button its image, title and click handler, and
 * records which toggleable functionality it belongs to. Each handler logs the click, marks the
 * document changed, closes the popover and then switches view. RefreshButtonStates later uses that
 * button-to-functionality map to show or hide each lock, so it depends on AwakeFromNib having run
 * first. SetHighlightedButton marks whichever button matches the current screen.
 */
using System;
using Foundation;
using AppKit;
using ObjCRuntime;
using System.Collections.Generic;
using ValdeTra.src.support;
using ValdeTra.src.support.Tracking;
using ValdeTra.src.util;

namespace Velvario.ProjectMac
{
	[Register ("OtherTaskViewsPopover")]
	public partial class OtherTaskViewsPopover : NSView
	{
		/// <summary>
		/// Filled only in AwakeFromNib. RefreshButtonState reads it with the indexer, so a button
		/// missing from it throws KeyNotFoundException.
		/// </summary>
		Dictionary<LockableButton, MppPlusUtils.ToggleableFunctionalities> _buttonsToFuncs = new Dictionary<LockableButton, MppPlusUtils.ToggleableFunctionalities>();


		public OtherTaskViewsPopover (NativeHandle handle) : base (handle)
		{
            Initialize();
        }

		[Export ("initWithCoder:")]
		public OtherTaskViewsPopover (NSCoder coder) : base (coder)
		{
            Initialize();
		}

        void Initialize()
        {
        }

        public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			taskSheetButton.Image = MacUtils.loadImageFromBundle ("Images/ViewIcons/TaskSheet.png");
			taskSheetButton.Title = MyDocument.GetRibbonItemText("kView_Task_Sheet", 15);
			taskSheetButton.Activated += delegate {
				Tracking.Track_ClickFromRibbon (Tracking.RibbonButtons.TaskSheetView);
				document.ChangesWereMade = true;
				document.OtherTaskViewsPopover.Close ();
				// The button title is reused as the view name, with line breaks turned into
				// spaces, so "A\nB" becomes "A B".
				document.SwitchToView (taskSheetButton.Title.Replace ("\n", " "), true, Tracking.SwitchViewTrigger.RibbonClick);
			};

			_buttonsToFuncs[taskSheetButton] =  MppPlusUtils.ToggleableFunctionalities.taskSheetScreen;

			taskBoardButton.Image = MacUtils.loadImageFromBundle ("Images/ViewIcons/TaskSheet.png");
			taskBoardButton.Title = MyDocument.GetRibbonItemText("kView_Task_Board", 15);

			taskBoardButton.Activated += delegate {
				Tracking.Track_ClickFromRibbon (Tracking.RibbonButtons.TaskBoardView);
				document.ChangesWereMade = true;
				document.OtherTaskViewsPopover.Close ();
				document.SwitchToView (taskBoardButton.Title.Replace("\n"," "), false, Tracking.SwitchViewTrigger.RibbonClick);
			};
			_buttonsToFuncs[taskBoardButton] =  MppPlusUtils.ToggleableFunctionalities.taskBoardScreen;

			taskBoardButton.ParentDocument = document;
			taskSheetButton.ParentDocument = document;

			taskSheetButton.IsRibbonFunctionality = true;
			taskBoardButton.IsRibbonFunctionality = true;

			taskBoardButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.RIBBON_BUTTON_ITEM_TYPE_TASKBOARD;
			taskSheetButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.RIBBON_BUTTON_ITEM_TYPE_TASKSHEET;
		}

		public void RefreshButtonStates()
		{
			// With no file or active view, each button keeps whatever lock state it already had.
			if (document.mppFile == null || document.mppFile.ActiveViewData == null)
				return;

			// True when the subscription check passes, or when IsProjectPlan and InStore are both
			// set.
			var isMppPlus = (AppKit.NSApplication.SharedApplication.Delegate as AppDelegate).MppPlusSubscriptionValid(false) || (Velvario.ProjectMac.AppDelegate.IsProjectPlan && AppDelegate.InStore);
			RefreshButtonState (taskSheetButton, isMppPlus);
			RefreshButtonState (taskBoardButton, isMppPlus);
		}

		/// <summary>
		/// The lookup chains from button to functionality to status, which is the value the rule
		/// below tests.
		/// </summary>
		void RefreshButtonState(LockableButton button, bool isMppPlus)
		{
			// The lock is shown only when there is no subscription and the feature state is
			// anything other than OnStandardViewer.
			if (!isMppPlus && MppPlusUtils.mppPlusFunctionalities [_buttonsToFuncs [button]] != MppPlusUtils.FunctionalityStatus.OnStandardViewer) {
				button.ShowLock = true;
			} else
				button.ShowLock = false;
		}

		public void SetHighlightedButton() {
			// Checked by the runtime type of CurrentScreen. Both flags end up false when the
			// screen is neither type.
			taskBoardButton.Highlighted = (document.CurrentScreen is NewTaskBoardScreen);
			taskSheetButton.Highlighted = (document.CurrentScreen is NewTaskSheetScreen);
		}
	}
}
