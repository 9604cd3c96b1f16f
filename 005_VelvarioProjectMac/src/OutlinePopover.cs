/*
 * Wires a popover of outline controls to the document's project file and its current screen.
 * AwakeFromNib gathers the nine level buttons, titles every control from ribbon text and attaches
 * the handlers. RefreshButtonStates sets enabled states and images and can be called again later.
 * Each handler, unless it returns early, closes the popover and then acts on one of three targets:
 * the grid view of the first subview of the document's embedded view if there is one, otherwise an
 * INewScreen's screen control, otherwise the project file or the selected task. It then marks the
 * document dirty and repopulates that subview.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;
using Velvario.CommonAppLogic;
using Velvario.CommonAppLogic.Useful;
using CoreGraphics;
using ValdeTra.Mpp;
using static ValdeTra.BitMatrix;

namespace Velvario.ProjectMac
{
	[Register("OutlinePopover")]
	public partial class OutlinePopover : NSView
	{
		/// <summary>
		/// The nine level buttons in order, so index 0 is level 1. AwakeFromNib fills this list and
		/// RefreshButtonStates reads it.
		/// </summary>
		List<NSButton> outlineLevelButtons;

		#region Constructors

		// Called when created from unmanaged code
		public OutlinePopover (IntPtr handle) : base (handle)
		{
			this.Initialize();
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public OutlinePopover (NSCoder coder) : base (coder)
		{
			this.Initialize();
		}

		// Shared initialization code
		void Initialize ()
		{
			
		}

		#endregion
		public override void AwakeFromNib ()
		{
			// The list must be built before RefreshButtonStates runs, since that method loops over
			// it.
			outlineLevelButtons = new List<NSButton> { outline1Button, outline2Button, outline3Button, outline4Button, outline5Button, outline6Button, outline7Button, outline8Button, outline9Button};
			RefreshButtonStates();

			string levelTemplate = MyDocument.GetRibbonText ("kProject_ShowOutlineLevel");
			int buttonNumber = 0;
			foreach (NSButton b in outlineLevelButtons) {
				// The pre-increment makes the levels run from 1 to 9. For example, the third
				// button gets level 3, and its title has "%1" replaced with "3".
				AddActionToOutlineButton (b, ++buttonNumber);
				b.Title = levelTemplate.Replace ("%1", buttonNumber.ToString ());
			}
		
			// Only the symbol button that would change the current ShowOutlineSymbol setting is
			// enabled. Each symbol handler swaps the two buttons after toggling the setting.
			outlineSymbolShow.Enabled = ! document.mppFile.ProjectHeader.ShowOutlineSymbol;
			outlineSymbolShow.Activated += (sender, e) => {
				outlineSymbolHide.Enabled = true;
				outlineSymbolShow.Enabled = false;
				document.mppFile.ProjectHeader.ShowOutlineSymbol = true;
				document.outlinePopover.Close();
				document.SetDirty();
				(document.embeddedView.Subviews[0] as AbstractPVScreen).Populate();
			};
			outlineSymbolHide.Enabled = document.mppFile.ProjectHeader.ShowOutlineSymbol;
			outlineSymbolHide.Activated += (sender, e) => {
				outlineSymbolHide.Enabled = false;
				outlineSymbolShow.Enabled = true;
				document.mppFile.ProjectHeader.ShowOutlineSymbol = false;
				document.outlinePopover.Close();
				document.SetDirty();
				(document.embeddedView.Subviews[0] as AbstractPVScreen).Populate();
			};

			outlineSymbolShow.Title = MyDocument.GetRibbonText ("kProject_Outline_ShowOutline");
			outlineSymbolHide.Title = MyDocument.GetRibbonText ("kProject_Outline_HideOutline");
			allSubTasksBUtton.Title = MyDocument.GetRibbonText ("kProject_ShowAll");

			hideSubtasksButton.Title = MyDocument.GetRibbonText ("kProject_Outline_HideSubtasks");
			showSubTasksButton.Title = MyDocument.GetRibbonText ("kProject_Outline_ShowSubtasks");


			hideSubtasksButton.Activated += (sender, e) => {
				document.outlinePopover.Close();
				if((document.embeddedView.Subviews[0] as AbstractPVScreen).gridView != null) {
					GridView grid = (document.embeddedView.Subviews[0] as AbstractPVScreen).gridView;
					List<Coord> coords = grid.selectionMatrix.GetSelectedCells();
					List<GridViewModelPackage.GridCellViewModelPackage> cells = new List<GridViewModelPackage.GridCellViewModelPackage>();
					// If no selection is returned, the handler stops after closing the popover,
					// without marking the document dirty or repopulating the screen.
					if (coords == null) return;
					foreach (Coord c in coords) {
						// Selected coordinates that fall outside the current grid content are
						// skipped, so only existing cells reach the view model.
						if (c.row < grid.gridContent.Count && c.col < grid.gridContent[c.row].Count) {
							cells.Add (grid.gridContent[c.row][c.col]);
						}
					}
					(document.embeddedView.Subviews [0] as AbstractPVScreen).gridView.gridViewModel.ColapseSelected (cells);
				} else {
					// Without a grid view, screens that implement INewScreen collapse through
					// their own control. Other screens collapse only the single selected item, and
					// only if it is a Task.
					if (document.CurrentScreen is INewScreen) {
						(document.CurrentScreen as INewScreen).GetScreenControl().CollapseSelected();
					} else {
						Object o = document.CurrentScreen.SelectedItem;
						if (o is Task) {
							(o as Task).Collapsed = true;
						}
					}
				}

				document.SetDirty();
				(document.embeddedView.Subviews[0] as AbstractPVScreen).Populate();
			};
			showSubTasksButton.Activated += (sender, e) => {
				document.outlinePopover.Close();
				if((document.embeddedView.Subviews[0] as AbstractPVScreen).gridView != null) {
					GridView grid = (document.embeddedView.Subviews[0] as AbstractPVScreen).gridView;
					List<Coord> coords = grid.selectionMatrix.GetSelectedCells();
					List<GridViewModelPackage.GridCellViewModelPackage> cells = new List<GridViewModelPackage.GridCellViewModelPackage>();
					// This gathers the selection the same way as the hide handler, but ends in
					// ExpandSelected instead.
					if (coords == null) return;
					foreach (Coord c in coords) {
						if (c.row < grid.gridContent.Count && c.col < grid.gridContent[c.row].Count) {
							cells.Add (grid.gridContent[c.row][c.col]);
						}
					}
					(document.embeddedView.Subviews[0] as AbstractPVScreen).gridView.gridViewModel.ExpandSelected (cells);
				} else {
					if (document.CurrentScreen is INewScreen) {
						(document.CurrentScreen as INewScreen).GetScreenControl().ExpandSelected();
					} else {
						Object o = document.CurrentScreen.SelectedItem;
						if (o is Task) {
							(o as Task).Collapsed = false;
						}
					}
				}
				document.SetDirty();
				(document.embeddedView.Subviews[0] as AbstractPVScreen).Populate();
			};
			allSubTasksBUtton.Activated += (sender, e) => {
				document.outlinePopover.Close();
				if((document.embeddedView.Subviews[0] as AbstractPVScreen).gridView != null) {
					(document.embeddedView.Subviews[0] as AbstractPVScreen).gridView.gridViewModel.ShowAllLevels();
				} else {
					if (document.CurrentScreen is INewScreen) {
						(document.CurrentScreen as INewScreen).GetScreenControl().ExpandAll();
					} else {
						// Screens with neither a grid view nor INewScreen expand every level
						// directly in the project file.
						Utils.ShowAllLevels (document.mppFile);
					}
				}

				document.SetDirty();
				(document.embeddedView.Subviews[0] as AbstractPVScreen).Populate();
			};
		}
			
		private void AddActionToOutlineButton (NSButton outlineLevelButton, int level) {
			outlineLevelButton.Activated += (sender, e) => {
				// On the Resource Usage screen a level button does nothing, not even closing the
				// popover.
				if (document.mppFile.ActiveViewData.ScreenType == ScreenTypes.ResourceUsage) return;
				document.outlinePopover.Close();
				if((document.embeddedView.Subviews[0] as AbstractPVScreen).gridView != null) {
					(document.embeddedView.Subviews[0] as AbstractPVScreen).gridView.gridViewModel.showOutlineLevel(level);
				} else {
					if (document.CurrentScreen is INewScreen) {
						(document.CurrentScreen as INewScreen).GetScreenControl().ShowLevel(level);
					} else {
						// On older screens the outline level is applied directly to the project
						// file.
						Utils.ShowOutlineLevel (document.mppFile, level);
					}
				}

				document.SetDirty();
				(document.embeddedView.Subviews[0] as AbstractPVScreen).Populate();
			};
		}

		public void RefreshButtonStates ()
		{
			// With no file or active view loaded, no button is touched, so earlier enabled states
			// and images stay as they were.
			if (document.mppFile == null || document.mppFile.ActiveViewData == null) return;
			foreach(NSButton b in outlineLevelButtons){
				// Level buttons are disabled when the active view's English name is "Resource
				// Usage", in line with the early return in their handler.
				b.Enabled = ! document.mppFile.ActiveViewData.EnglishName.Equals("Resource Usage"); 
				b.Image = MacUtils.loadImageFromBundle ("Images/SortFilterOutlineIcons/OutlineShowLevel.png");
			}

			outlineSymbolShow.Image = MacUtils.loadImageFromBundle ("Images/SortFilterOutlineIcons/OutlineSymbolsShowHide.png");
			outlineSymbolHide.Image = MacUtils.loadImageFromBundle ("Images/SortFilterOutlineIcons/OutlineSymbolsShowHide.png");

			hideSubtasksButton.Image = MacUtils.loadImageFromBundle ("Images/SortFilterOutlineIcons/OutlineSubtasksHide.png");
			showSubTasksButton.Image = MacUtils.loadImageFromBundle ("Images/SortFilterOutlineIcons/OutlineSubtasksShow.png");
			allSubTasksBUtton.Image = MacUtils.loadImageFromBundle ("Images/SortFilterOutlineIcons/OutlineTasksShowAll.png");
			// Only the first three level buttons and the three subtask buttons have their images
			// sized to 50 by 50.
			if (outline1Button.Image != null) outline1Button.Image.Size = new CGSize (50, 50);
			if (outline2Button.Image != null) outline2Button.Image.Size = new CGSize (50, 50);
			if (outline3Button.Image != null) outline3Button.Image.Size = new CGSize (50, 50);
			if (hideSubtasksButton.Image != null) hideSubtasksButton.Image.Size = new CGSize (50, 50);
			if (showSubTasksButton.Image != null) showSubTasksButton.Image.Size = new CGSize (50, 50);
			if (allSubTasksBUtton.Image != null) allSubTasksBUtton.Image.Size = new CGSize (50, 50);
		}
	}
}
