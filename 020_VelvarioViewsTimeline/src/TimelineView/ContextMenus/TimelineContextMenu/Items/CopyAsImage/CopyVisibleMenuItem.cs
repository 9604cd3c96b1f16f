/*
 * A sub-menu item whose title comes from the caller and whose icon is the embedded image
 * timeline-copy-visible.png, loaded during construction.
 */
using Velvario.UI.ContextMenu;
using Resources = Velvario.Views.Timeline.TimelineView.ContextMenus.Resources;

namespace Velvario.Views.Timeline.TimelineView.ContextMenus.TimelineContextMenu.Items.CopyAsImage
{
    public sealed class CopyVisibleMenuItem : ContextMenuItem
    {
        #region Public Methods

        public CopyVisibleMenuItem(string title)
        {
            Setup(title);
        }

        #endregion

        #region Private Methods

        private void Setup(string title)
        {
            Title = title;

            var imagePath = Resources.Helpers.GetEmbeddedResourceFullPath("timeline-copy-visible.png");

            // Null when the resource is missing, in which case Image is set to null.
            var image = Resources.Helpers.GetStreamImageFromEmbeddedResource(imagePath);

            Image = image;
        }

        #endregion
    }
}
