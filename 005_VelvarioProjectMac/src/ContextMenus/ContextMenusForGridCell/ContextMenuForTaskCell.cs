/*
 * Configures the shared cell menu for task grids. It sets item visibility from the active view and
 * app mode, applies task titles, and inserts font, bar format and team-member assignment items
 * along with separators. The constructor reads Global.app.activeView.View directly, so an active
 * view must exist when the menu is built.
 */
using System;
using AppKit;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.VelvarioTracking;
using AlveTra;
using ValdeTra.Mpp;
using ValdeTra.support.Fill;

namespace Velvario.ProjectMac.ContextMenus.ContextMenusForGridCell
{
    public class ContextMenuForTaskCell : ContextMenuForCell
    {
        public ContextMenuForTaskCell(MyDocument document) : base(document)
        {
			SetCustomProperties();
			SetLanguage ();
			AddItems();
        }

      
		private void AddItems()
		{
			// Each insert index counts the items already present, so every insert shifts the later
			// ones. The base order Cut, Copy, Paste, LevelTask, ScrollTo, New, Delete… becomes
			// Cut, Copy, Paste, LevelTask, Font, Bar, ScrollTo, New, AssignTeamMembers, Delete,
			// AssignResources, FillDown, ClearContent, Information, Notes, AddToMyCalendar.
			InsertItem(FontItem, 4);
			InsertItem(BarItem, 5);
			InsertItem(AssignTeamMembersItem, 8);

			// Adds a separator after paste, level task, bar, delete, assign resources and notes.
			// Each new separator is skipped on the next pass because it matches none of them.
			for(int i = 0; i < this.Items.Length; i++)
			{
				if(this.Items[i] == this.PasteMenuItem || this.Items[i] == this.BarItem || this.Items[i] == this.DeleteMenuItem || this.Items[i] == this.AssignResourcesMenuItem || this.Items[i] == this.NotesMenuItem || this.Items[i] == this.LevelTaskItem){
					InsertItem(NSMenuItem.SeparatorItem, i + 1);
				}
			}
		}

		/// <summary>
		/// Disables twelve items; paste, insert, fill down and level task stay enabled.
		/// </summary>
		public override void DisableMenuItems()
        {
            CutMenuItem.Enabled = false;
            CopyMenuItem.Enabled = false;
            DeleteMenuItem.Enabled = false;
            InformationMenuItem.Enabled = false;
            NotesMenuItem.Enabled = false;
            ScrollToMenuItem.Enabled = false;
            ClearContentMenuItem.Enabled = false;
            AssignResourcesMenuItem.Enabled = false;
            AddToMyCalendar.Enabled = false;
            FontItem.Enabled = false;
            BarItem.Enabled = false;
            AssignTeamMembersItem.Enabled = false;
        }


        protected override void SetLanguage()
        {
            CutMenuItem.Title = AppDelegate.lang.HPVDictionary["kEdit_Cut"].ToString().RemoveAmp();
            CopyMenuItem.Title = AppDelegate.lang.HPVDictionary["kEdit_Copy"].ToString().RemoveAmp();
            PasteMenuItem.Title = AppDelegate.lang.HPVDictionary["kEdit_Paste"].ToString().RemoveAmp();
            ScrollToMenuItem.Title = AppDelegate.lang.HPVDictionary["kEdit_ScrollTo"].ToString().RemoveAmp();
            NewMenuItem.Title = AppDelegate.lang.HPVDictionary["kInsertTask"].ToString().RemoveAmp();
            DeleteMenuItem.Title = AppDelegate.lang.HPVDictionary["kEdit_DeleteTask"].ToString().RemoveAmp();
            FillDownMenuItem.Title = AppDelegate.lang.HPVDictionary["kFill_Down"].ToString().RemoveAmp();
			ClearContentMenuItem.Title = AppDelegate.lang.HPVDictionary["kEdit_ClearContent"].ToString().RemoveAmp();
            AssignResourcesMenuItem.Title = AppDelegate.lang.HPVDictionary["kAssignResources"].ToString().RemoveAmp();
            InformationMenuItem.Title = AppDelegate.lang.HPVDictionary["kTimeline_Information"].ToString().RemoveAmp();
            NotesMenuItem.Title = AppDelegate.lang.HPVDictionary["kTimeline_Notes"].ToString().RemoveAmp();
            AddToMyCalendar.Title = Global.lang.HPVDictionary["kAddToMyCalendar"] + "...";
            BarItem.Title = AppDelegate.lang.HPVDictionary["kBars_Format"].ToString().RemoveAmp();
            FontItem.Title = AppDelegate.lang.HPVDictionary["kFont"].ToString().RemoveAmp();
            AssignTeamMembersItem.Title = AppDelegate.lang.HPVDictionary["kAssignTeamMembers"].ToString().RemoveAmp();
			LevelTaskItem.Title = AppDelegate.lang.HPVDictionary["kResourceLveling_LevelTask"].ToString().RemoveAmp();
        }

        protected override void SetCustomProperties()
        {
			// Scroll-to is shown only on a Timeline screen. Even there it is hidden when InStore
			// and IsProjectViewer are both set and the subscription is free.
			ScrollToMenuItem.Hidden = !(Global.app.activeView.View != null && Global.app.activeView.View.ScreenType == ScreenTypes.Timeline) || (AppDelegate.InStore && AppDelegate.IsProjectViewer && ((NSApplication.SharedApplication.Delegate as AppDelegate).SubscriptionMode == SubscriptionMode.Free));
			// Level task is hidden in task update mode and whenever HPPMode is off.
			LevelTaskItem.Hidden = _document.IsInTaskUpdateMode || !AppDelegate.HPPMode;
			// Bar formatting is offered only on a Timeline screen, the same rule as scroll-to but
			// without the subscription clause.
			BarItem.Hidden = Global.app.activeView.View == null || !(Global.app.activeView.View.ScreenType == ScreenTypes.Timeline);

			// When Enterprise is set, team-member assignment is hidden; otherwise it keeps the
			// visibility it was created with.
			if (AppDelegate.Enterprise)
            {
                AssignTeamMembersItem.Hidden = true;
            }
        }

    }
}
