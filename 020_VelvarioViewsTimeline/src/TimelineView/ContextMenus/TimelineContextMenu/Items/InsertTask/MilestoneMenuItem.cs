/*
 * A sub-menu item for inserting a milestone, with the icon timeline-insert-milestone.png loaded
 * during construction.
 */
using Velvario.UI.ContextMenu;
using Resources = Velvario.Views.Timeline.TimelineView.ContextMenus.Resources;

namespace Velvario.Views.Timeline.TimelineView.ContextMenus.TimelineContextMenu.Items.InsertTask
{
    public sealed class MilestoneMenuItem : ContextMenuItem
    {
        #region Public Methods

        public MilestoneMenuItem(string title)
        {
            Setup(title);
        }

        #endregion

        #region Private Methods

        private void Setup(string title)
        {
            // An ellipsis is appended with no space, so a title of "Milestone" becomes
            // "Milestone...".
            Title = title + "...";

            string imageResourcePath = Resources.Helpers.GetEmbeddedResourceFullPath("timeline-insert-milestone.png");

            var image = Resources.Helpers.GetStreamImageFromEmbeddedResource(imageResourcePath);

            Image = image;
        }

        #endregion
    }
}
