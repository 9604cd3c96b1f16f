/*
 * Adapts the cell context menu inherited from ContextMenuForCell for assignment cells. The
 * constructor hides the clipboard, editing, fill, resource-assignment, calendar, scroll and level
 * items, then gives the Information and Notes items localized titles with ampersands stripped.
 * DisableMenuItems greys out just those two titled items.
 */
using AppKit;
using ValdeTra.Mpp;

namespace Velvario.ProjectMac.ContextMenus.ContextMenusForGridCell
{
    public class ContextMenuForAssignmentCell : ContextMenuForCell
    {
        public ContextMenuForAssignmentCell(MyDocument document) : base(document)
        {
            // The two calls set different properties (Hidden versus Title), so swapping their
            // order would change nothing.
            SetCustomProperties();
            SetLanguage();
        }

        public override void DisableMenuItems()
        {
            InformationMenuItem.Enabled = false;
            NotesMenuItem.Enabled = false;
        }

        protected override void SetCustomProperties()
        {
            ScrollToMenuItem.Hidden = true;
            NewMenuItem.Hidden = true;
            DeleteMenuItem.Hidden = true;
            CutMenuItem.Hidden = true;
            CopyMenuItem.Hidden = true;
            PasteMenuItem.Hidden = true;
            FillDownMenuItem.Hidden = true;
            ClearContentMenuItem.Hidden = true;
            AssignResourcesMenuItem.Hidden = true;
            AddToMyCalendar.Hidden = true;
            LevelTaskItem.Hidden = true;
        }

        protected override void SetLanguage()
        {
            InformationMenuItem.Title = AppDelegate.lang.HPVDictionary["kTimeline_Information"].ToString().RemoveAmp();
            NotesMenuItem.Title = AppDelegate.lang.HPVDictionary["kTimeline_Notes"].ToString().RemoveAmp();
        }
    }
}
