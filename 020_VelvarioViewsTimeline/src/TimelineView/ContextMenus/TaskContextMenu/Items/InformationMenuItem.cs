/*
 * A menu item whose title comes from the caller and whose icon is the embedded image
 * task-information.png. The icon is loaded once, during construction.
 */
using Velvario.UI.ContextMenu;
using Resources = Velvario.Views.Timeline.TimelineView.ContextMenus.Resources;


namespace Velvario.Views.Timeline.TimelineView.ContextMenus.TaskContextMenu.Items
{
    public sealed class InformationMenuItem : ContextMenuItem
    {
        #region Public Methods

        public InformationMenuItem(string title)
        {
            Setup(title);
        }

        #endregion

        #region Private Methods

        private void Setup(string title)
        {
            Title = title;

            string imageResourcePath = Resources.Helpers.GetEmbeddedResourceFullPath("task-information.png");

            // Null when the resource is missing, in which case Image is set to null.
            var image = Resources.Helpers.GetStreamImageFromEmbeddedResource(imageResourcePath);

            Image = image;
        }

        #endregion
    }
}
