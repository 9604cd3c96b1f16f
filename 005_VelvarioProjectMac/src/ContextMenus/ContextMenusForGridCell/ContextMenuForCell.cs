/*
 * Provides the shared base for grid-cell right-click menus. It creates every possible item, gives
 * each an icon, adds most of them in a fixed order and attaches the click handlers. Subclasses set
 * titles, choose which items are hidden or disabled, and insert the items the base leaves out.
 * Handlers call into the stored document or into Global.app.activeView, and most report the click
 * to tracking first. Editing actions ask the document about subproject and protection restrictions
 * before changing anything, while subscription and sign-in checks gate the calendar, team and
 * levelling actions.
 */
using System;
using AppKit;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.VelvarioTracking;
using AlveTra;
using ValdeTra.Mpp;
using ValdeTra.support.Fill;
using static MppPlusUtils;

namespace Velvario.ProjectMac.ContextMenus.ContextMenusForGridCell
{
    public abstract class ContextMenuForCell : NSMenu
    {
        /// <summary>
        /// Document the handlers act on; it is protected so subclasses can read its state while
        /// configuring items.
        /// </summary>
        protected MyDocument _document;

        public NSMenuItem CutMenuItem { get; set; }
        public NSMenuItem CopyMenuItem { get; set; }
        public NSMenuItem PasteMenuItem { get; set; }
        public NSMenuItem ScrollToMenuItem { get; set; }
        public NSMenuItem NewMenuItem { get; set; }
        public NSMenuItem DeleteMenuItem { get; set; }
        public NSMenuItem FillDownMenuItem { get; set; }
        public NSMenuItem ClearContentMenuItem { get; set; }
        public NSMenuItem AssignResourcesMenuItem { get; set; }
        public NSMenuItem InformationMenuItem { get; set; }
        public NSMenuItem NotesMenuItem { get; set; }
        public NSMenuItem AddToMyCalendar { get; set; }
        public NSMenuItem FontItem { get; set; }
        public NSMenuItem BarItem { get; set; }
        public NSMenuItem AssignTeamMembersItem { get; set; }
		public NSMenuItem ManageTeamItem { get; set; }
		public NSMenuItem LevelTaskItem { get; set; }

		/// <summary>
		/// True when the clear-content item is hidden, and setting it shows or hides only that
		/// item, so a row menu is one without clear content. MakeEditingMenuItemsInvisible also
		/// hides that item, so this reads true afterwards.
		/// </summary>
		public bool IsForRow
        {
            get
            {
                return ClearContentMenuItem.Hidden;
            }
            set
            {
                ClearContentMenuItem.Hidden = value;
            }
        }



		protected ContextMenuForCell(MyDocument document)
		{
			this._document = document;
			// Turned off so AppKit does not re-validate items when the menu opens; without it, the
			// Enabled values set by DisableMenuItems would be overridden.
			this.AutoEnablesItems = false;
			// The order matters: items must exist before images, placement and handlers touch
			// them. Subclass titles and visibility are applied after this constructor returns, in
			// the subclass constructor.
			CreateMenuItems();
			SetImages();
			AddItemsToMenu();
			AddActionsToMenuItems();
		}

		/// <summary>
		/// Creates all seventeen items, including four (font, bar, team-member assignment and team
		/// management) that AddItemsToMenu does not add and that subclasses insert themselves.
		/// </summary>
		private void CreateMenuItems()
		{
			CutMenuItem = new NSMenuItem();
			CopyMenuItem = new NSMenuItem();
			PasteMenuItem = new NSMenuItem();
			ScrollToMenuItem = new NSMenuItem();
			NewMenuItem = new NSMenuItem();
			DeleteMenuItem = new NSMenuItem();
			FillDownMenuItem = new NSMenuItem();
			ClearContentMenuItem = new NSMenuItem();
			AssignResourcesMenuItem = new NSMenuItem();
			InformationMenuItem = new NSMenuItem();
			NotesMenuItem = new NSMenuItem();
			AddToMyCalendar = new NSMenuItem();
			BarItem = new NSMenuItem();
			FontItem = new NSMenuItem();
			AssignTeamMembersItem = new NSMenuItem();
			ManageTeamItem = new NSMenuItem();
			LevelTaskItem = new NSMenuItem();
		}

		private void SetImages()
		{
			CutMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Cut.png").CGImage, new CoreGraphics.CGSize(20, 20));
			CopyMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Copy.png").CGImage, new CoreGraphics.CGSize(20, 20));
			PasteMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Paste.png").CGImage, new CoreGraphics.CGSize(20, 20));
			ScrollToMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/ScrollToTask.png").CGImage, new CoreGraphics.CGSize(20, 20));
			NewMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/InsertTask.png").CGImage, new CoreGraphics.CGSize(20, 20));
			DeleteMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Delete.png").CGImage, new CoreGraphics.CGSize(20, 20));
			FillDownMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/FillDown.png").CGImage, new CoreGraphics.CGSize(20, 20));
			ClearContentMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Erase.png").CGImage, new CoreGraphics.CGSize(20, 20));
			AssignResourcesMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Assign.png").CGImage, new CoreGraphics.CGSize(20, 20));
			InformationMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/TaskInformation.png").CGImage, new CoreGraphics.CGSize(20, 20));
			NotesMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/TaskNotes.png").CGImage, new CoreGraphics.CGSize(20, 20));
			AddToMyCalendar.Image = new NSImage(MacUtils.loadImageFromBundle("Images/AddToCalendar.png").CGImage, new CoreGraphics.CGSize(20, 20));
			FontItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Font.png").CGImage, new CoreGraphics.CGSize(20, 20));
			BarItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/BarStyle.png").CGImage, new CoreGraphics.CGSize(20, 20));
			AssignTeamMembersItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Assign.png").CGImage, new CoreGraphics.CGSize(20, 20));
			ManageTeamItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Resources/ResourcePoolExport.png").CGImage, new CoreGraphics.CGSize(20, 20));
			LevelTaskItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Team/LevelNow.png").CGImage, new CoreGraphics.CGSize(20, 20));
		}

		/// <summary>
		/// Adds thirteen items at indices 0 to 12 in this order; subclasses insert extra items and
		/// separators by index, so changing this order shifts where those land.
		/// </summary>
		private void AddItemsToMenu()
		{
			AddItem(CutMenuItem);
			AddItem(CopyMenuItem);
			AddItem(PasteMenuItem);
			AddItem(LevelTaskItem);
			AddItem(ScrollToMenuItem);
			AddItem(NewMenuItem);
			AddItem(DeleteMenuItem);
			AddItem(AssignResourcesMenuItem);
			AddItem(FillDownMenuItem);
			AddItem(ClearContentMenuItem);
			AddItem(InformationMenuItem);
			AddItem(NotesMenuItem);
			AddItem(AddToMyCalendar);
		}

		private void AddActionsToMenuItems()
		{
			CutMenuItem.Activated += (object sender, EventArgs e) => {
				Tracking.Track_ClickFromContextMenu(Tracking.ContextMenuActions.Cut);
				// Because of the null-conditional call, the item does nothing beyond tracking when
				// the document has no cut action set; copy and paste below work the same way.
				_document.CutAction?.Invoke();
			};

			CopyMenuItem.Activated += (object sender, EventArgs e) => {
				Tracking.Track_ClickFromContextMenu(Tracking.ContextMenuActions.Cut);
				_document.CopyAction?.Invoke();
			};

			PasteMenuItem.Activated += (object sender, EventArgs e) => {
				Tracking.Track_ClickFromContextMenu(Tracking.ContextMenuActions.Paste);
				_document.PasteAction?.Invoke();
			};

			ScrollToMenuItem.Activated += (object sender, EventArgs e) => {
				Tracking.Track_ClickFromContextMenu(Tracking.ContextMenuActions.ScrollTo);
				Global.app.activeView.ScrollToTask();
			};

			NewMenuItem.Activated += (object sender, EventArgs e) => {
				Tracking.Track_ClickFromContextMenu(Tracking.ContextMenuActions.Insert);
				if (Global.app.activeView != null)
				{
					// A true result from either check stops the insert; the subproject check runs
					// before the protection check.
					if (_document.ShowCannotEditSubprojectTask())
						return;

					if (_document.ShowProjectIsProtectedWarning())
						return;

					Global.app.activeView.InsertNewItem();
				}
			};
		
			FillDownMenuItem.Activated += (object sender, EventArgs e) => {
				Tracking.Track_ClickFromContextMenu(Tracking.ContextMenuActions.FillDown);
				if (Global.app.activeView != null)
				{
					if (_document.ShowCannotEditSubprojectTask())
						return;

					if (_document.ShowProjectIsProtectedWarning())
						return;

					Global.app.activeView.FillInGrid(FillType.FillDown);
				}
			};

			ClearContentMenuItem.Activated += (object sender, EventArgs e) => {
				Tracking.Track_ClickFromContextMenu(Tracking.ContextMenuActions.ClearContent);
				if (Global.app.activeView != null)
				{
					if (_document.ShowCannotEditSubprojectTask())
						return;

					if (_document.ShowProjectIsProtectedWarning())
						return;

					// Clearing content is done by the active view's DeleteItem, after the same two
					// checks used for insert and fill down.
					Global.app.activeView.DeleteItem();
				}
			};

			AssignResourcesMenuItem.Activated += (object sender, EventArgs e) => {
				Tracking.Track_ClickFromContextMenu(Tracking.ContextMenuActions.Assign);
				// Assignments are set only when the current screen implements INewScreen and the
				// document finds a selected task on it; otherwise the click does nothing after
				// tracking.
				if (_document.CurrentScreen is INewScreen)
				{
					INewScreen screen = (INewScreen)_document.CurrentScreen;

					if (_document.GetSelectedTask(screen) != null)
					{
						screen.GetScreenControl().SetAssignments();
					}
				}
			};

			AssignTeamMembersItem.Activated += (object sender, EventArgs e) => {
				if (Global.app.activeView != null)
				{
					_document.ShowAssignMembersDialog();
				}
			};

            BarItem.Activated += (object sender, EventArgs e) => {
				// On an INewScreen the grid's active task is used, and a task with IsNull set gets
				// an informational message instead of the format dialog. Other screens use the
				// selected item, and a selected item that is not a Task reaches ShowFormatBar as
				// null through the as cast.
				if (_document.CurrentScreen is INewScreen)
				{
					Task task = (_document.CurrentScreen as INewScreen).GetGridControl().GetActiveTask();
					if (task != null)
					{
						if (task.IsNull)
						{
							ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kFormatBar_CannotOpen"), NSAlertStyle.Informational);
							return;
						}

						_document.ShowFormatBar(_document.mppFile.ActiveViewData, task);
					}
				}
				else
				{
					if (_document.CurrentScreen.SelectedItem == null)
						return;

					_document.ShowFormatBar(_document.mppFile.ActiveViewData, _document.CurrentScreen.SelectedItem as Task);
				}
            };

            FontItem.Activated += (object sender, EventArgs e) => {
                if (Global.app.activeView != null)
                {
                    _document.Font_Activated();
                }
            };

            InformationMenuItem.Activated += (object sender, EventArgs e) => {
					Tracking.Track_ClickFromContextMenu(Tracking.ContextMenuActions.TaskInformation);
					Global.app.activeView.TaskInformation();
            };

            NotesMenuItem.Activated += (object sender, EventArgs e) => {
					Tracking.Track_ClickFromContextMenu(Tracking.ContextMenuActions.TaskNotes);
					Global.app.activeView.TaskNotes();
            };

            AddToMyCalendar.Activated += (object sender, EventArgs e) => {
					Tracking.Track_ClickFromContextMenu(Tracking.ContextMenuActions.AddToCalendar);
					// Three gates run in order: the trial or expired-subscription prompt, then the
					// business plan upgrade prompt, then the active-view check. A true result from
					// either prompt ends the click.
					if (AppDelegate.Instance.ShowTrialAlmostOverOrSubscriptionExpiredIfNeeded())
						return;

					// The upgrade event depends on the screen: the task sheet reports the add-task
					// event, and any other screen reports the add-project event.
					HTrack.Events evt = MyDocument.CurrentDocument.CurrentScreen is TaskSheetScreen
						? HTrack.Events.HPM_WhyUpgrade_From_ContextMenu_AddTaskToCalendar
						: HTrack.Events.HPM_WhyUpgrade_From_ContextMenu_AddProjectToCalendar;
					
					if(AppDelegate.Instance.ShowBusinessPlanUpgrade(evt)){
						return;
					}

					if (Global.app.activeView != null)
					{
						Global.app.activeView.AddToMyCalendar();
					}
			};

			ManageTeamItem.Activated += (object sender, EventArgs e) => {
				// Nothing happens unless the document grants the assign-resources right. After
				// that, a missing internet connection shows an alert, and an invalid subscription
				// shows the trial-over dialog for trials or the expired dialog otherwise. A
				// signed-out user is sent to sign in. Each of these cases returns, so the team
				// dialog opens only on a later click once all checks pass.
				if (_document.CheckRightsForFunc(ToggleableFunctionalities.assignResources))
				{
					if (!MacUtils.isInternetAvailable(true)){
						new NSAlert {MessageText = "You need internet connection for this option" }.RunModal();
						return;
					}
					if (!UPSHelper.Instance.IsSubscriptionValid()){
						if (UPSHelper.Instance.SubscriptionResponse.IsTrial)
						{
							AppDelegate.Instance.ShowTrialOverDialog();
						}
						else
						{
							AppDelegate.Instance.ShowSubscriptionExpiredDialog();
						}
						return;
					}
					if (!UPSHelper.Instance.IsLoggedIn()){
						UPSHelper.Instance.SignIn();
						return;
					}
					(NSApplication.SharedApplication.Delegate as AppDelegate).ShowTeamMembersDialog(false, false);
				}
            };

			LevelTaskItem.Activated += (object sender, EventArgs e) => {
				// Levelling runs only when the business plan upgrade prompt returns false.
				if((NSApplication.SharedApplication.Delegate as AppDelegate).ShowBusinessPlanUpgrade(HTrack.Events.HPM_WhyUpgrade_NonEvent))
					return;
				
				_document.LevelTask();
			};
		}

		/// <summary>
		/// Hides twelve editing and assignment items; scroll-to, information, notes, team
		/// management and level task keep their current visibility.
		/// </summary>
		public void MakeEditingMenuItemsInvisible()
		{
			CutMenuItem.Hidden = true;
			CopyMenuItem.Hidden = true;
			PasteMenuItem.Hidden = true;
			NewMenuItem.Hidden = true;
			DeleteMenuItem.Hidden = true;
			FillDownMenuItem.Hidden = true;
			ClearContentMenuItem.Hidden = true;
			AssignResourcesMenuItem.Hidden = true;
			AddToMyCalendar.Hidden = true;
			AssignTeamMembersItem.Hidden = true;
			FontItem.Hidden = true;
			BarItem.Hidden = true;
		}

		/// <summary>
		/// Called by subclass constructors to set item titles from the language dictionary.
		/// </summary>
		protected abstract void SetLanguage();

        /// <summary>
        /// Called by subclass constructors, before SetLanguage, to hide items that do not apply to
        /// that kind of cell.
        /// </summary>
        protected abstract void SetCustomProperties();

		/// <summary>
		/// Disables a set of items chosen by the subclass; the state holds because AutoEnablesItems
		/// is off.
		/// </summary>
		public abstract void DisableMenuItems();
    }
}
