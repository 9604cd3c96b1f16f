/*
 * A sub-menu item whose title comes from the caller and whose icon is the embedded image
 * timeline-copy-full.png, loaded during construction.
 */
using Velvario.UI.ContextMenu;

namespace Velvario.Views.Timeline.TimelineView.ContextMenus.TimelineContextMenu.Items.CopyAsImage
{
    public sealed class CopyFullSizeMenuItem : ContextMenuItem
    {
        #region Public Methods

        public CopyFullSizeMenuItem(string title)
        {
            Setup(title);
        }

        #endregion

        #region Private Methods

        private void Setup(string title)
        {
            Title = title;

            // With no alias in this file, Resources resolves through the enclosing namespaces to
            // ContextMenus.Resources.
            string imageResourcePath = Resources.Helpers.GetEmbeddedResourceFullPath("timeline-copy-full.png");

            var image = Resources.Helpers.GetStreamImageFromEmbeddedResource(imageResourcePath);

            Image = image;
        }

        #endregion
    }
}
