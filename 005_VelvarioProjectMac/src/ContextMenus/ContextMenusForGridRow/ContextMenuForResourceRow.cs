/*
 * Specializes the grid-row context menu for resource rows. The base class builds the items and
 * their handlers; this class retitles them with resource-specific localized strings and hides
 * Scroll To and Level Task. DisableMenuItems greys out the clipboard, delete and detail items.
 */
using AppKit;
using ValdeTra.Mpp;

namespace Velvario.ProjectMac.ContextMenus.ContextMenusForGridRow
{
    public class ContextMenuForResourceRow : ContextMenuForRow
    {
        public ContextMenuForResourceRow(MyDocument document) : base(document)
        {
            SetLanguage();
            SetCustomProperties();
        }

        /// <summary>
        /// Paste and New stay enabled, so a disabled resource row menu still offers those two
        /// commands.
        /// </summary>
        public override void DisableMenuItems()
        {
            CutMenuItem.Enabled = false;
            CopyMenuItem.Enabled = false;
            DeleteMenuItem.Enabled = false;
            InformationMenuItem.Enabled = false;
            NotesMenuItem.Enabled = false;
        }

        protected override void SetCustomProperties()
        {
            ScrollToMenuItem.Hidden = true;
            LevelTaskMenuItem.Hidden = true;
        }

        protected override void SetLanguage()
        {
            // Titles only change the label: Information and Notes still run the base handlers,
            // which call the active view's TaskInformation and TaskNotes.
            CutMenuItem.Title = AppDelegate.lang.HPVDictionary["kEdit_CutResource"].ToString().RemoveAmp();
            CopyMenuItem.Title = AppDelegate.lang.HPVDictionary["kEdit_CopyResource"].ToString().RemoveAmp();
            PasteMenuItem.Title = AppDelegate.lang.HPVDictionary["kEdit_Paste"].ToString().RemoveAmp();
            NewMenuItem.Title = AppDelegate.lang.HPVDictionary["kEdit_NewResource"].ToString().RemoveAmp();
            DeleteMenuItem.Title = AppDelegate.lang.HPVDictionary["kEdit_DeleteResource"].ToString().RemoveAmp();
            InformationMenuItem.Title = AppDelegate.lang.HPVDictionary["kHyperlink_ResourceInformation"].ToString().RemoveAmp();
            NotesMenuItem.Title = AppDelegate.lang.HPVDictionary["kHyperlink_ResourceNotes"].ToString().RemoveAmp();
        }
    }
}
