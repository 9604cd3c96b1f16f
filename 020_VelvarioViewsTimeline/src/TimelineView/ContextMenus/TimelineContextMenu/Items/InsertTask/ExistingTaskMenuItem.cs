/*
 * A sub-menu item for inserting existing tasks, with the icon timeline-insert-existing-tasks.png
 * loaded during construction.
 */
using Velvario.UI.ContextMenu;
using Resources = Velvario.Views.Timeline.TimelineView.ContextMenus.Resources;

namespace Velvario.Views.Timeline.TimelineView.ContextMenus.TimelineContextMenu.Items.InsertTask
{
    public sealed class ExistingTaskMenuItem : ContextMenuItem
    {
        #region Public Methods

        public ExistingTaskMenuItem(string title)
        {
            Setup(title);
        }

        #endregion

        #region Private Methods

        private void Setup(string title)
        {
            // An ellipsis is appended with no space, so a title of "Existing Task" becomes
            // "Existing Task...".
            Title = title + "...";

            string imageResourcePath = Resources.Helpers.GetEmbeddedResourceFullPath("timeline-insert-existing-tasks.png");

            var image = Resources.Helpers.GetStreamImageFromEmbeddedResource(imageResourcePath);

            Image = image;
        }

        #endregion
    }
}
