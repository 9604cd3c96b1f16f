/*
 * A menu item for zooming to screen, whose title comes from the caller unchanged and whose icon is
 * the embedded image timeline-zoom-to-screen.png.
 */
using Velvario.UI.ContextMenu;
using Resources = Velvario.Views.Timeline.TimelineView.ContextMenus.Resources;

namespace Velvario.Views.Timeline.TimelineView.ContextMenus.TimelineContextMenu.Items
{
    public sealed class ZoomToScreenMenuItem : ContextMenuItem
    {
        #region Public Methods

        public ZoomToScreenMenuItem(string title)
        {
            Setup(title);
        }

        #endregion

        #region Private Methods

        private void Setup(string title)
        {
            Title = title;

            string imageResourcePath = Resources.Helpers.GetEmbeddedResourceFullPath("timeline-zoom-to-screen.png");

            // Null when the resource is missing, in which case Image is set to null.
            var image = Resources.Helpers.GetStreamImageFromEmbeddedResource(imageResourcePath);

            Image = image;
        }

        #endregion
    }
}
