/*
 * Drives an outline popover with nine show-level buttons, show and hide outline-symbol buttons,
 * and hide subtasks, show subtasks and show all buttons. AwakeFromNib sets up each group inside
 * its own try/catch, so a failure shows an alert and the later groups are still wired. Every
 * handler logs the click, closes the popover and applies the change through one of three paths. It
 * uses the grid view of the AbstractPVScreen in the embedded view's first subview if there is one,
 * otherwise the INewScreen's screen control, otherwise the task or file itself. It then marks the
 * document dirty and usually repopulates that screen. RefreshButtonStates sets images, sizes and
 * the enabled state of the level buttons.
 */
using System;
using Foundation;
using AppKit;
using ObjCRuntime;
using CoreGraphics;
using static Velvario.CommonAppLogic.GridViewModelPackage;
using Velvario.CommonAppLogic.Useful;
using static ValdeTra.BitMatrix;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using System.Collections.Generic;

namespace Velvario.ProjectMac
{
	[Register ("OutlinePopoverVelvario")]
	public partial class OutlinePopoverVelvario : NSView
	{
		/// <summary>
		/// Built in AwakeFromNib in order from level 1 to 9. It stays null if AwakeFromNib returns
		/// before that point.
		/// </summary>
		List<NSButton> outlineLevelButtons;
		public OutlinePopoverVelvario (NativeHandle handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public OutlinePopoverVelvario (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize()
		{

		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib ();

			// With no file, or a corrupted one, no button receives an action, a title or an image.
			if (document.mppFile == null || document.CorruptedMpp)
				return;

			outlineLevelButtons = new List<NSButton> { outline1Button, outline2Button, outline3Button, outline4Button, outline5Button, outline6Button, outline7Button, outline8Button, outline9Button };

			try
			{
				// Runs before any handler is attached. It sets the images and decides which level
				// buttons are enabled.
				RefreshButtonStates();
			}
			catch (Exception ex)
			{
				ShowError(ex.Message, "Refresh button states");
			}

			// Starts empty, so if the lookup below fails, Replace still works and every level
			// button gets an empty title.
			var titleTemplate = string.Empty;
			try
			{
				titleTemplate = MyDocument.GetRibbonText("kProject_ShowOutlineLevel");
			}
			catch (Exception ex)
			{
				ShowError(ex.Message, "Getting 'kProject_ShowOutlineLevel' from MyDocument.GetRibbonText().");
			}

			try
			{
				int level = 0;
				foreach (var outlineLevelButton in outlineLevelButtons)
				{
					if (outlineLevelButton != null)
						AddActionToOutlineButton(outlineLevelButton, ++level);
					try
					{ 
						// "%1" is replaced by the level, so a template "Level %1" on the third
						// button gives "Level 3". A null button throws here, and that throw is
						// caught and reported by the inner catch.
						outlineLevelButton.Title = titleTemplate.Replace("%1", level.ToString());
					}
					catch (Exception ex)
					{
						ShowError(ex.Message, "Adding Title to outlineLevelButton.");
					}
				}
			}
			catch (Exception ex)
			{
				ShowError(ex.Message, "Adding actions to outline level buttons");
			}

			try
			{
                // Show and Hide start in opposite enabled states from ShowOutlineSymbol. Each
                // handler flips both, so only one of them is ever enabled after a click.
                outlineSymbolShow.Enabled = !document.mppFile.ProjectHeader.ShowOutlineSymbol;

				outlineSymbolShow.Activated += delegate
				{
					Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.OutlineSymbol_Show);
					outlineSymbolHide.Enabled = true;
					outlineSymbolShow.Enabled = false;
					document.mppFile.ProjectHeader.ShowOutlineSymbol = true;
					document.outlinePopover.Close();
					// The flag is written before the screen is repopulated, so Populate draws with
					// the new symbol setting.
					document.SetDirty();
					((document.embeddedView.Subviews[0] as AbstractPVScreen)).Populate(true);
				};
			}
			catch (Exception ex)
			{
				ShowError(ex.Message, "Adding action to Outline Symbol Show button");
			}
			try
			{
                outlineSymbolHide.Enabled = document.mppFile.ProjectHeader.ShowOutlineSymbol;
				outlineSymbolHide.Activated += delegate
				{
					Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.OutlineSymbol_Hide);
					outlineSymbolHide.Enabled = false;

					outlineSymbolShow.Enabled = true;
					document.mppFile.ProjectHeader.ShowOutlineSymbol = false;
					document.outlinePopover.Close();
					document.SetDirty();
					((document.embeddedView.Subviews[0] as AbstractPVScreen)).Populate(true);
				};
			}
			catch (Exception ex)
			{
				ShowError(ex.Message, "Adding action to Outline Symbol Hide button");
			}
			try
			{
				outlineSymbolShow.Title = MyDocument.GetRibbonItemText("kProject_Outline_ShowOutline", 15);
				outlineSymbolHide.Title = MyDocument.GetRibbonItemText("kProject_Outline_HideOutline", 15);
				allSubTasksBUtton.Title = MyDocument.GetRibbonItemText("kProject_ShowAll", 15);
				hideSubtasksButton.Title = MyDocument.GetRibbonItemText("kProject_Outline_HideSubtasks", 15);
				showSubTasksButton.Title = MyDocument.GetRibbonItemText("kProject_Outline_ShowSubtasks", 15);
			}
			catch (Exception ex)
			{
				ShowError(ex.Message, "Setting titles to buttons");
			}
			try
			{				
				hideSubtasksButton.Activated += delegate
				{
					Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.OutlineSubtasks_Hide);
					document.outlinePopover.Close();

					// Prefers the grid view, then the INewScreen control, and otherwise collapses
					// only the selected item when it is a Task.
					if ((document.embeddedView.Subviews[0] as AbstractPVScreen).gridView != null)
					{
						var gridView = (document.embeddedView.Subviews[0] as AbstractPVScreen).gridView;

                        List<Coord> selectedCells = gridView.selectionMatrix.GetSelectedCells();

                        var selectedActiveCells = new List<Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage>();

                        // Returning here skips SetDirty and Populate, although the popover has
                        // already been closed.
                        if (selectedCells == null)
                            return;

                        foreach(var coord in selectedCells) {
                            // Keeps only coordinates inside the grid content. The row is checked
                            // against the row count and the column against that row's own length,
                            // so a coordinate whose row equals gridContent.Count is dropped.
                            if (coord.row < gridView.gridContent.Count && coord.col < gridView.gridContent[coord.row].Count) {

                                selectedActiveCells.Add(gridView.gridContent[coord.row][coord.col]);
                            }
                        }

                        (document.embeddedView.Subviews[0] as AbstractPVScreen).gridView.gridViewModel.ColapseSelected(selectedActiveCells);
					}
					else if (document.CurrentScreen is INewScreen)
					{
						((INewScreen)document.CurrentScreen).GetScreenControl().CollapseSelected();
					}
					else
					{
						var selectedItem = document.CurrentScreen.SelectedItem as Task;
						if (selectedItem != null)
						
							selectedItem.Collapsed = true;
						
					}

					// Unlike the level buttons, this handler always repopulates, even when the
					// screen is an INewScreen.
					document.SetDirty();
					(document.embeddedView.Subviews[0] as AbstractPVScreen).Populate(true);
				};
			}
			catch (Exception ex)
			{
				ShowError(ex.Message, "Adding action to Hide Subtask button");
			}
			try
			{
				showSubTasksButton.Activated += delegate
				{
					Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.OutlineSubtasks_Show);
					document.outlinePopover.Close();

					if ((document.embeddedView.Subviews[0] as AbstractPVScreen).gridView != null)
					{
						var gridView = (document.embeddedView.Subviews[0] as AbstractPVScreen).gridView;

						List<Coord> selectedCells = gridView.selectionMatrix.GetSelectedCells();

						var selectedActiveCells = new List<Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage>();

						// Same early exit as hide: with no selection result, nothing is marked
						// dirty or repopulated.
						if (selectedCells == null)
							return;

						foreach (var coord in selectedCells)
						{
							if (coord.row < gridView.gridContent.Count && 
                                coord.col < gridView.gridContent[coord.row].Count) {
								selectedActiveCells.Add(gridView.gridContent[coord.row][coord.col]);
							}
						}

                        (document.embeddedView.Subviews[0] as AbstractPVScreen).gridView.gridViewModel.ExpandSelected(selectedActiveCells);
					}
					else if (document.CurrentScreen is INewScreen)
					{
						((INewScreen)document.CurrentScreen).GetScreenControl().ExpandSelected();
					}
					else
					{
						var selectedItem = document.CurrentScreen.SelectedItem as Task;
						if (selectedItem != null)

							selectedItem.Collapsed = false;

					}

					document.SetDirty();
					(document.embeddedView.Subviews[0] as AbstractPVScreen).Populate(true);
				};
			}
			catch (Exception ex)
			{
				ShowError(ex.Message, "Adding action to Show SubTasks button");
			}
			try
			{
				allSubTasksBUtton.Activated += delegate
				{
					Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.OutlineSubtasks_ShowAll);
					document.outlinePopover.Close();
					// Show-all follows the same three-way choice as the other handlers. The last
					// fallback expands every level directly on the file.
					if ((document.embeddedView.Subviews[0] as AbstractPVScreen).gridView != null)
						(document.embeddedView.Subviews[0] as AbstractPVScreen).gridView.gridViewModel.ShowAllLevels();
					else if (document.CurrentScreen is INewScreen)
						((INewScreen)document.CurrentScreen).GetScreenControl().ExpandAll();
					else
						Velvario.CommonAppLogic.Useful.Utils.ShowAllLevels(document.mppFile);
					document.SetDirty();
					(document.embeddedView.Subviews[0] as AbstractPVScreen).Populate(true);
				};
			}
			catch (Exception ex)
			{
				ShowError(ex.Message, "Adding action to All Subtasks button");
			}
		}
		
		/// <summary>
		/// Each handler captures its own level, so one method can wire all nine buttons.
		/// </summary>
		void AddActionToOutlineButton(NSButton outlineLevelButton, int level)
		{
			outlineLevelButton.Activated += delegate
			{
				// This switch only chooses which click gets logged. A level outside 1 to 9 logs
				// nothing but still changes the outline below.
				switch (level)
				{
				case 1:
					Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.OutlineShowTasks_1);
					break;
				case 2:
					Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.OutlineShowTasks_2);
					break;
				case 3:
					Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.OutlineShowTasks_3);
					break;
				case 4:
					Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.OutlineShowTasks_4);
					break;
				case 5:
					Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.OutlineShowTasks_5);
					break;
				case 6:
					Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.OutlineShowTasks_6);
					break;
				case 7:
					Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.OutlineShowTasks_7);
					break;
				case 8:
					Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.OutlineShowTasks_8);
					break;
				case 9:
					Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.OutlineShowTasks_9);
					break;
				}
                if(document != null && document.mppFile != null && document.mppFile.ActiveViewData != null) {
                    // In the resource usage view the click is logged, but the popover stays open
                    // and nothing changes.
                    if(document.mppFile.ActiveViewData.ScreenType == ScreenTypes.screenTypeResourceUsage) {
                        return;
                    }

                    document.outlinePopover.Close();

                    if((document.embeddedView.Subviews[0] as AbstractPVScreen).gridView != null) {
                        (document.embeddedView.Subviews[0] as AbstractPVScreen).gridView.gridViewModel.showOutlineLevel(level);
                    }
                    else if(document.CurrentScreen is INewScreen)
                        ((INewScreen)document.CurrentScreen).GetScreenControl().ShowLevel(level);
                    else
                        Velvario.CommonAppLogic.Useful.Utils.ShowOutlineLevel(document.mppFile, level);
                    document.SetDirty();
                    // Populate is skipped for INewScreen, whose control has already applied the
                    // level.
                    if(!(document.CurrentScreen is INewScreen))
                        (document.embeddedView.Subviews[0] as AbstractPVScreen).Populate(true);
                }
			};
		}

		public void RefreshButtonStates()
		{
			// An early return leaves every image unset and every enabled state unchanged.
			if (document.mppFile == null || document.mppFile.ActiveViewData == null)
				return;

			foreach (var outlineLevelButton in outlineLevelButtons)
			{
				// Level buttons are disabled by comparing the view's English name with "Resource
				// Usage", while the click handler checks ScreenType instead.
				outlineLevelButton.Enabled = !document.mppFile.ActiveViewData.EnglishName.Equals("Resource Usage");
				outlineLevelButton.Image = MacUtils.loadImageFromBundle("Images/SortFilterOutlineIcons/OutlineShowLevel.png");
			}

			outlineSymbolShow.Image = MacUtils.loadImageFromBundle("Images/SortFilterOutlineIcons/OutlineSymbolsShowHide.png");
			outlineSymbolHide.Image = MacUtils.loadImageFromBundle("Images/SortFilterOutlineIcons/OutlineSymbolsShowHide.png");
			
			hideSubtasksButton.Image = MacUtils.loadImageFromBundle("Images/SortFilterOutlineIcons/OutlineSubtasksHide.png");
			showSubTasksButton.Image = MacUtils.loadImageFromBundle("Images/SortFilterOutlineIcons/OutlineSubtasksShow.png");
			allSubTasksBUtton.Image = MacUtils.loadImageFromBundle("Images/SortFilterOutlineIcons/OutlineTasksShowAll.png");

			// Only levels 1 to 3 are resized to 50 by 50, and levels 4 to 9 keep the size the
			// image loaded with.
			if (outline1Button.Image != null)
				outline1Button.Image.Size = new CGSize (50, 50);
			if (outline2Button.Image != null)
				outline2Button.Image.Size = new CGSize (50, 50);
			if (outline3Button.Image != null)
				outline3Button.Image.Size = new CGSize (50, 50);

			// The three subtask buttons get smaller 30 by 30 images.
			if (hideSubtasksButton.Image != null)
				hideSubtasksButton.Image.Size = new CGSize (30, 30);
			if (showSubTasksButton.Image != null)
				showSubTasksButton.Image.Size = new CGSize (30, 30);
			if (allSubTasksBUtton.Image != null)
				allSubTasksBUtton.Image.Size = new CGSize (30, 30);
		}

		void ShowError(string message, string codeBlock)
		{
			// Builds the text "Exception was thrown in <block>" with the exception message on the
			// next line.
			string errorMessage = "Exception was thrown in " + codeBlock + "\n" + message;
			var alert = new NSAlert ();
			alert.MessageText = errorMessage;
			// RunModal blocks until the alert is dismissed, so setup pauses at each failed step.
			alert.RunModal();
		}
	}
}
