/*
 * Builds a four-entry context menu for one task id: display as callout, remove from timeline, a
 * separator, then information and notes. Each title is looked up in Lang by key, and each item's
 * Clicked event is wired to a handler. Every handler forwards to the TimelineViewController given
 * at construction. Three of the handlers pass the stored task id.
 */
using Velvario.UI.ContextMenu;

namespace Velvario.Views.Timeline.TimelineView.ContextMenus.TaskContextMenu
{
    public sealed class TaskContextMenu : ContextMenu
    {
        #region Variables

        /// <summary>
        /// Unique id of the task this menu acts on. It is fixed for the menu's lifetime and passed
        /// to the remove, information and notes handlers.
        /// </summary>
        private readonly int _taskUniqueId;
        private readonly TimelineViewController _timelineViewController;
        private readonly ValdeTra.Mpp.Lang _lang;

        #endregion

        #region Public Methods

        public TaskContextMenu(int taskUniqueId, TimelineViewController timelineViewController, ValdeTra.Mpp.Lang lang)
        {
            _taskUniqueId = taskUniqueId;
            _timelineViewController = timelineViewController;
            _lang = lang;

            // Setup reads _lang and subscribes handlers that use the controller, so it must run
            // after the three fields are assigned.
            Setup();
        }

        #endregion

        #region Private Methods

        private void Setup()
        {
            var displayAsCalloutMenuItem = new Items.DisplayAsCalloutMenuItem(_lang.ValueForKey("kTimeline_Ribbon_Display_as_Callout"));
            displayAsCalloutMenuItem.Clicked += DisplayAsCallout_Clicked;
            AddItem(displayAsCalloutMenuItem);

            var removeFromTimelineMenuItem = new Items.RemoveFromTimelineMenuItem(_lang.ValueForKey("kTimeline_Ribbon_RemoveFrom_Timeline"));
            removeFromTimelineMenuItem.Clicked += RemoveFromTimeline_Clicked;
            AddItem(removeFromTimelineMenuItem);

            // The shared separator instance splits the two timeline actions from the two dialog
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

        private void DisplayAsCallout_Clicked(object sender, System.EventArgs e)
        {
          // Passes no task id, so _taskUniqueId is not used for this action.
          _timelineViewController.DisplayAsCallout();
        }

        private void RemoveFromTimeline_Clicked(object sender, System.EventArgs e)
        {
          // Sends the stored id rather than reading it from sender or e.
          _timelineViewController.RemoveFromTimelineAction(_taskUniqueId);
        }

        private void Info_Clicked(object sender, System.EventArgs e)
        {
          _timelineViewController.ShowTaskInfoDialogForTask(_taskUniqueId);
        }

        private void Notes_Clicked(object sender, System.EventArgs e)
        {
          _timelineViewController.ShowTaskNotesDialogForTask(_taskUniqueId);
        }

        #endregion
    }
}
