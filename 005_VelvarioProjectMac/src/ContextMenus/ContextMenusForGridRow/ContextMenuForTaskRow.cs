/*
 * Specializes the grid-row context menu for task rows. It gives all nine items task-specific
 * localized titles and decides the visibility of Scroll To and Level Task from the active view and
 * the document. Its DisableMenuItems greys out most items.
 */
using AppKit;
using ValdeTra.Mpp;
using AlveTra;

namespace Velvario.ProjectMac.ContextMenus.ContextMenusForGridRow
{
    public class ContextMenuForTaskRow : ContextMenuForRow
    {
        public ContextMenuForTaskRow(MyDocument document) : base(document)
        {
            SetLanguage();
            SetCustomProperties();
        }

        /// <summary>
        /// Paste, New and Level Task stay enabled when the rest are disabled.
        /// </summary>
        public override void DisableMenuItems()
        {
            CutMenuItem.Enabled = false;
            CopyMenuItem.Enabled = false;
            ScrollToMenuItem.Enabled = false;
            DeleteMenuItem.Enabled = false;
            InformationMenuItem.Enabled = false;
            NotesMenuItem.Enabled = false;
        }

        protected override void SetCustomProperties()
        {
            // Read once when the menu is built: Scroll To shows only when the active view's View
            // is a Gantt screen. activeView itself must be non-null here.
            ScrollToMenuItem.Hidden = Global.app.activeView.View == null || Global.app.activeView.View.ScreenType != ScreenTypes.SGantt;
            // Level Task is hidden while the document is in task update mode or when
            // AppDelegate.HPPMode is off.
            LevelTaskMenuItem.Hidden = _document.IsInTaskUpdateMode || !AppDelegate.HPPMode;
        }

        protected override void SetLanguage()
        {
            CutMenuItem.Title = AppDelegate.lang.HPVDictionary["kEdit_CutTask"].ToString().RemoveAmp();
            CopyMenuItem.Title = AppDelegate.lang.HPVDictionary["kEdit_CopyTask"].ToString().RemoveAmp();
            PasteMenuItem.Title = AppDelegate.lang.HPVDictionary["kEdit_Paste"].ToString().RemoveAmp();
            ScrollToMenuItem.Title = AppDelegate.lang.HPVDictionary["kEdit_ScrollTo"].ToString().RemoveAmp();
            DeleteMenuItem.Title = AppDelegate.lang.HPVDictionary["kEdit_DeleteTask"].ToString().RemoveAmp();
            NewMenuItem.Title = AppDelegate.lang.HPVDictionary["kEdit_NewTask"].ToString().RemoveAmp();
            InformationMenuItem.Title = AppDelegate.lang.HPVDictionary["kHyperlink_TaskInformation"].ToString().RemoveAmp();
            NotesMenuItem.Title = AppDelegate.lang.HPVDictionary["kHyperlink_TaskNotes"].ToString().RemoveAmp();
            LevelTaskMenuItem.Title = AppDelegate.lang.HPVDictionary["kResourceLveling_LevelTask"].ToString().RemoveAmp();
        }
    }
}
