/*
 * Builds a three-entry context menu for one task id: remove from timeline, a separator, then
 * information and notes. Unlike the task and callout menus, it has no display-as entry. Each title
 * is looked up in Lang by key. Every handler forwards the stored id to the TimelineViewController
 * given at construction.
 */
using Velvario.UI.ContextMenu;

namespace Velvario.Views.Timeline.TimelineView.ContextMenus.TaskContextMenu
{
    public sealed class MilestoneContextMenu : ContextMenu
    {
        #region Variables

        /// <summary>
        /// Unique id of the task this menu acts on. All three handlers pass it on.
        /// </summary>
        private readonly int _taskUniqueId;
        private readonly TimelineViewController _timelinewViewController;
        private readonly ValdeTra.Mpp.Lang _lang;

        #endregion

        #region Public Methods

        public MilestoneContextMenu(int taskUniqueId, TimelineViewController timelineViewController, ValdeTra.Mpp.Lang lang)
        {
            _taskUniqueId = taskUniqueId;
            _timelinewViewController = timelineViewController;
            _lang = lang;

            // Setup reads _lang and wires handlers that use _timelinewViewController, so it runs
            // last in the constructor.
            Setup();
        }

        #endregion

        #region Private Methods

        private void Setup()
        {
            var removeFromTimelineMenuItem = new Items.RemoveFromTimelineMenuItem(_lang.ValueForKey("kTimeline_Ribbon_RemoveFrom_Timeline"));
            removeFromTimelineMenuItem.Clicked += RemoveFromTimeline_Clicked;
            AddItem(removeFromTimelineMenuItem);

            // Here the separator follows the single remove entry and comes before the dialog
            // entries.
            AddItem(ContextMenuItemSeparator.Instance);

            var informationMenuItem = new Items.InformationMenuItem(_lang.ValueForKey("kTimeline_Information"));
            informationMenuItem.Clicked += Info_Clicked;
            AddItem(informationMenuItem);

            var notesMenuItem = new Items.NotesMenuItem(_lang.ValueForKey("kTimeline_Notes"));
            notesMenuItem.Clicked += Notes_Clicked;
            AddItem(notesMenuItem);
        }

        #endregion

        #region Action handlers

        private void RemoveFromTimeline_Clicked(object sender, System.EventArgs e)
        {
           // Uses the id captured at construction, so the menu always targets the task it was
           // built for.
           _timelinewViewController.RemoveFromTimelineAction(_taskUniqueId);
        }

        private void Info_Clicked(object sender, System.EventArgs e)
        {
           _timelinewViewController.ShowTaskInfoDialogForTask(_taskUniqueId);
        }

        private void Notes_Clicked(object sender, System.EventArgs e)
        {
           _timelinewViewController.ShowTaskNotesDialogForTask(_taskUniqueId);
        }

        #endregion
    }
}
