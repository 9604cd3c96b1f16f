/*
 * Ribbon popover offering two backlog views, a board and a sheet, each button switching the
 * document to its view. AwakeFromNib sets up both buttons and records in _buttonsToFuncs which
 * plus functionality each one stands for. RefreshButtonStates later reads that map to decide each
 * lock, so it must not run before AwakeFromNib has filled it. SetHighlightedButton marks the
 * button whose view is currently shown, comparing view names against the same localized strings
 * the click handlers pass to SwitchToView.
 */
using System;
using Velvario.ProjectMac.ContextMenus.ContextMenuForTimeline;
using ValdeTra.src.support.Tracking;
using System.Collections.Generic;
using ValdeTra.src.util;

using Foundation;
using AppKit;
using ObjCRuntime;

namespace Velvario.ProjectMac.PopoversRibbon
{
	[Register("BacklogPopover")]
	public class BacklogPopover : NSView
	{
		#region Properties

		[Outlet]
		private MyDocument document { get; set; }

		[Outlet]
		private LockableButton backlogBoard { get; set; }

		[Outlet]
		private LockableButton backlogSheet { get; set; }

		/// <summary>
		/// Filled only in AwakeFromNib, with one entry per button; a lookup for a button without an
		/// entry throws KeyNotFoundException.
		/// </summary>
		private Dictionary<LockableButton, MppPlusUtils.ToggleableFunctionalities> _buttonsToFuncs = new Dictionary<LockableButton, MppPlusUtils.ToggleableFunctionalities>();

		#endregion

		public BacklogPopover(NativeHandle handle) : base(handle) { Initialize(); }

		[Export("initWithCoder:")]
		public BacklogPopover(NSCoder coder) : base(coder) { Initialize(); }

		private void Initialize()
		{
		}

		#region Overrides

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			backlogBoard.Image = MacUtils.loadImageFromBundle("Images/Agile/planning.png");
			backlogBoard.Title = MyDocument.GetRibbonItemText("kView_Backlog_Board", 15);
			backlogBoard.Activated += delegate
			{
				// The popover is closed through the document's own reference to it, before the
				// view switch starts.
				document.BacklogPopover.Close();
				// The view is named by its localized string from the language dictionary, not by
				// the resource key itself.
				string s = AppDelegate.lang.HPVDictionary["kView_Backlog_Board"].ToString();
				document.SwitchToView(s, true, Tracking.SwitchViewTrigger.RibbonButton);
			};
			_buttonsToFuncs[backlogBoard] = MppPlusUtils.ToggleableFunctionalities.backlogBoardScreen;

			backlogSheet.Image = MacUtils.loadImageFromBundle("Images/ViewIcons/ViewsMore.png");
			backlogSheet.Title = MyDocument.GetRibbonItemText("kView_Backlog_Sheet", 15);
			backlogSheet.Activated += delegate
			{
				document.BacklogPopover.Close();
				string s = AppDelegate.lang.HPVDictionary["kView_Backlog_Sheet"].ToString();
				document.SwitchToView(s, true, Tracking.SwitchViewTrigger.RibbonButton);
			};
			_buttonsToFuncs[backlogSheet] = MppPlusUtils.ToggleableFunctionalities.backlogSheetScreen;

			backlogBoard.ParentDocument = document;
			backlogSheet.ParentDocument = document;
			backlogBoard.IsRibbonFunctionality = true;
			backlogSheet.IsRibbonFunctionality = true;
			backlogBoard.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.Backlog_Panning;
			backlogSheet.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.Backlog_Sheet;
		}

		#endregion

		#region Custom Actions

		public void RefreshButtonStates()
		{
			// Without a loaded project file or active view, the method returns and the locks keep
			// whatever they showed before.
			if (document.mppFile == null || document.mppFile.ActiveViewData == null)
				return;

			// Plus features count as available with a valid plus subscription, or for the project
			// plan build when it also runs from the store.
			bool isMppPlus = ((AppDelegate)NSApplication.SharedApplication.Delegate).MppPlusSubscriptionValid(false) || (AppDelegate.IsProjectPlan && AppDelegate.InStore);

			RefreshButtonState(backlogBoard, isMppPlus);
			RefreshButtonState(backlogSheet, isMppPlus);
		}

		private void RefreshButtonState(LockableButton button, bool isMppPlus)
		{
			// A lock is shown only without the plus features and only for functionalities not
			// marked OnStandardViewer.
			if (!isMppPlus && MppPlusUtils.mppPlusFunctionalities[_buttonsToFuncs[button]] != MppPlusUtils.FunctionalityStatus.OnStandardViewer)
				button.ShowLock = true;
			else
				button.ShowLock = false;
		}

		public void SetHighlightedButton()
		{
			// Both highlights are recomputed on each call, so when another view is shown neither
			// button stays highlighted.
			backlogBoard.Highlighted = document.CurrentScreen.viewName.Equals(AppDelegate.lang.HPVDictionary["kView_Backlog_Board"].ToString());
			backlogSheet.Highlighted = document.CurrentScreen.viewName.Equals(AppDelegate.lang.HPVDictionary["kView_Backlog_Sheet"].ToString());
		}
		#endregion

		/// <summary>
		/// Disposes each outlet that is still set, the document included, and clears it, so a
		/// second call does nothing.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (document != null)
			{
				document.Dispose();
				document = null;
			}

			if (backlogSheet != null)
			{
				backlogSheet.Dispose();
				backlogSheet = null;
			}

			if (backlogBoard != null)
			{
				backlogBoard.Dispose();
				backlogBoard = null;
			}
		}
	}
}
