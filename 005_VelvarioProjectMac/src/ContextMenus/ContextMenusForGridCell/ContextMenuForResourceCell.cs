/*
 * Configures the shared cell menu for resource grids. After the base builds and wires every item,
 * it hides task-oriented items, sets resource titles, and inserts the team management item along
 * with separators. DisableMenuItems turns off seven items, team management among them.
 */
using AppKit;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.VelvarioTracking;
using AlveTra;
using ValdeTra.Mpp;
using ValdeTra.support.Fill;

namespace Velvario.ProjectMac.ContextMenus.ContextMenusForGridCell
{
    public class ContextMenuForResourceCell : ContextMenuForCell
    {
        public ContextMenuForResourceCell(MyDocument document) : base(document)
        {
			// Runs after the base constructor, so all items already exist; visibility is set
			// before the extra item is placed.
			SetCustomProperties ();
			SetLanguage ();
			AddItems();
        }



		private void AddItems()
		{
			// Index 6 places team management between the insert and delete items of the base
			// order.
			InsertItem(ManageTeamItem, 6);

			// Items is re-read on every pass, so inserted separators extend the loop and are
			// skipped because they match neither item. Trace: paste at 2 gets a separator at 3,
			// which pushes team management from 6 to 7, so its separator lands at 8.
			for(int i = 0; i < this.Items.Length; i++)
			{
				if(this.Items[i] == this.PasteMenuItem || this.Items[i] == this.ManageTeamItem){
					InsertItem(NSMenuItem.SeparatorItem, i + 1);
				}
			}
		}

		public override void DisableMenuItems()
        {
            CutMenuItem.Enabled = false;
            CopyMenuItem.Enabled = false;
            DeleteMenuItem.Enabled = false;
            InformationMenuItem.Enabled = false;
            NotesMenuItem.Enabled = false;
            ClearContentMenuItem.Enabled = false;
            ManageTeamItem.Enabled = false;
        }

        protected override void SetCustomProperties()
        {
            ScrollToMenuItem.Hidden = true;
            AssignResourcesMenuItem.Hidden = true;
            AddToMyCalendar.Hidden = true;
            // Team management stays in the menu but hidden, along with the separator after it,
            // unless a caller unhides it through the public property.
            ManageTeamItem.Hidden = true;
            LevelTaskItem.Hidden = true;
        }

        protected override void SetLanguage()
        {
            CutMenuItem.Title = AppDelegate.lang.HPVDictionary["kEdit_Cut"].ToString().RemoveAmp();
            CopyMenuItem.Title = AppDelegate.lang.HPVDictionary["kEdit_Copy"].ToString().RemoveAmp();
            PasteMenuItem.Title = AppDelegate.lang.HPVDictionary["kEdit_Paste"].ToString().RemoveAmp();
            DeleteMenuItem.Title = AppDelegate.lang.HPVDictionary["kEdit_DeleteResource"].ToString().RemoveAmp();
            NewMenuItem.Title = AppDelegate.lang.HPVDictionary["kInsertResource"].ToString().RemoveAmp();
            InformationMenuItem.Title = AppDelegate.lang.HPVDictionary["kTimeline_Information"].ToString().RemoveAmp();
            NotesMenuItem.Title = AppDelegate.lang.HPVDictionary["kTimeline_Notes"].ToString().RemoveAmp();
            ScrollToMenuItem.Title = AppDelegate.lang.HPVDictionary["kEdit_ScrollTo"].ToString().RemoveAmp();
            FillDownMenuItem.Title = AppDelegate.lang.HPVDictionary["kFill_Down"].ToString().RemoveAmp();
			ClearContentMenuItem.Title = AppDelegate.lang.HPVDictionary["kEdit_ClearContent"].ToString().RemoveAmp();
			ManageTeamItem.Title = AppDelegate.lang.HPVDictionary["Tgf_ManageTeam"].ToString().RemoveAmp();
        }
    }
}
