/*
 * A menu item for text styles, with the icon timeline-textstyles.png loaded during construction.
 */
using Velvario.UI.ContextMenu;
using Resources = Velvario.Views.Timeline.TimelineView.ContextMenus.Resources;

namespace Velvario.Views.Timeline.TimelineView.ContextMenus.TimelineContextMenu.Items
{
    public sealed class TextStylesMenuItem : ContextMenuItem
    {
        #region Public Methods

        public TextStylesMenuItem(string title)
        {
            Setup(title);
        }

        #endregion

        #region Private Methods

        private void Setup(string title)
        {
            // Appends a space and then the ellipsis, so a title of "Text Styles" becomes "Text
            // Styles ...". The insert sub-items add "..." with no space.
            Title = title + " ...";

            string imageResourcePath = Resources.Helpers.GetEmbeddedResourceFullPath("timeline-textstyles.png");

            var image = Resources.Helpers.GetStreamImageFromEmbeddedResource(imageResourcePath);

            Image = image;
        }

        #endregion
    }
}
