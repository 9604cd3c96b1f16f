/*
 * Builds the parent menu item for inserting into the timeline, and its sub-items. The
 * existing-task entry is always present. The callout, task and milestone entries, with a separator
 * before them, are added only when insertion is enabled. Each sub-item's click is handled here and
 * forwards to a TimelineViewController method that takes no arguments.
 */
using Velvario.UI.ContextMenu;
using ValdeTra.Mpp;

namespace Velvario.Views.Timeline.TimelineView.ContextMenus.TimelineContextMenu.Items.InsertTask
{
    public sealed class InsertTaskMenuItem : ContextMenuItem
    {
        #region Variables

        /// <summary>
        /// May be null at construction. Each handler checks it only when clicked.
        /// </summary>
        private readonly TimelineViewController _timelineViewController;
        /// <summary>
        /// Fixed at construction, so later changes elsewhere do not add or remove sub-items from an
        /// existing menu.
        /// </summary>
        private readonly bool _isInsertEnabled;
        private readonly Lang _lang;

        #endregion

        #region Public Methods

        /// <summary>
        /// isInsertEnabled defaults to true, which gives four sub-items plus a separator.
        /// </summary>
        public InsertTaskMenuItem(TimelineViewController timelineViewController, Lang lang, bool isInsertEnabled = true)
        {
            _timelineViewController = timelineViewController;
            _isInsertEnabled = isInsertEnabled;
            _lang = lang;

            Setup();
        }

        #endregion

        #region Private Methods

        private void Setup()
        {
            // The parent itself subscribes to no Clicked event. Only its sub-items act.
            Title = _lang.ValueForKey("kInsertTask");

            // Fully qualified here because this file declares no Resources alias.
            var imagePath = Velvario.Views.Timeline.TimelineView.ContextMenus.Resources.Helpers.GetEmbeddedResourceFullPath("timeline-insert-task.png");

            var image = Velvario.Views.Timeline.TimelineView.ContextMenus.Resources.Helpers.GetStreamImageFromEmbeddedResource(imagePath);

            Image = image;

            var existingTaskMenuItem = new ExistingTaskMenuItem(_lang.ValueForKey("kTimeline_Ribbon_Existing_Task"));
            existingTaskMenuItem.Clicked += InsertExistingTask_Clicked;

            // Added before the check below, so even with insertion disabled the sub-menu holds
            // this one entry and no separator.
            AddSubItem(existingTaskMenuItem);

            // When false, none of the new-item entries exist, so their handlers can never run.
            if (_isInsertEnabled)
            {
                // Sits between the existing-task entry and the three entries that create new
                // items.
                AddSubItem(ContextMenuItemSeparator.Instance);

                // Order of the new-item entries is callout, task, milestone.
                var calloutTaskMenuItem = new CalloutTaskMenuItem(_lang.ValueForKey("kTimeline_Callout"));
                calloutTaskMenuItem.Clicked += InsertCallout_Clicked;

                AddSubItem(calloutTaskMenuItem);

                var taskMenuItem = new TaskMenuItem(_lang.ValueForKey("kTask"));
                taskMenuItem.Clicked += InsertTask_Clicked;

                AddSubItem(taskMenuItem);

                var milestoneMenuItem = new MilestoneMenuItem(_lang.ValueForKey("kTimeline_Milestone"));
                milestoneMenuItem.Clicked += InsertMilestone_Clicked;

                AddSubItem(milestoneMenuItem);
            }
        }

        #endregion

        #region Action handlers

        private void InsertExistingTask_Clicked(object sender, System.EventArgs e)
        {
            if (_timelineViewController == null)
            {
                // Thrown with the field name as its message when the item was built without a
                // controller. The same guard repeats in each handler.
                throw new System.NullReferenceException("_timelineViewController");
            }

            _timelineViewController.ShowAddExistingTasksDialog();
        }

        private void InsertCallout_Clicked(object sender, System.EventArgs e)
        {
            if (_timelineViewController == null)
            {
                throw new System.NullReferenceException("_timelineViewController");
            }

            // Unlike the task context menus, these insert actions carry no task id.
            _timelineViewController.InsertNewTimelineCallout();
        }

        private void InsertTask_Clicked(object sender, System.EventArgs e)
        {
            if (_timelineViewController == null)
            {
                throw new System.NullReferenceException("_timelineViewController");
            }

            _timelineViewController.InsertNewTimelineTask();
        }

        private void InsertMilestone_Clicked(object sender, System.EventArgs e)
        {
            if (_timelineViewController == null)
            {
                throw new System.NullReferenceException("_timelineViewController");
            }

            _timelineViewController.InsertNewTimelineMilestone();
        }

        #endregion
    }
}
