/*
 * Builds a parent menu item for copying the timeline as an image, with two sub-items: visible area
 * and full size. The parent only carries a title and icon and subscribes to no Clicked event of
 * its own. Each sub-item's click awaits the matching asynchronous copy method on the
 * TimelineViewController passed in.
 */
using Velvario.UI.ContextMenu;
using ValdeTra.Mpp;

namespace Velvario.Views.Timeline.TimelineView.ContextMenus.TimelineContextMenu.Items.CopyAsImage
{
    public sealed class CopyAsImageMenuItem : ContextMenuItem
    {
        #region Variables

        /// <summary>
        /// May be null at construction. It is only checked when a sub-item is clicked.
        /// </summary>
        private readonly TimelineViewController _timelineViewController;
        private readonly Lang _lang;

        #endregion

        #region Public Methods

        public CopyAsImageMenuItem(TimelineViewController timelineViewController, Lang lang)
        {
            _timelineViewController = timelineViewController;
            _lang = lang;

            // Setup reads _lang, so it runs after the fields are assigned.
            Setup();
        }

        #endregion

        #region Private Methods

        private void Setup()
        {
            Title = _lang.ValueForKey("kTimeline_Copy_Timeline");

            // Fully qualified through TimelineView because this file declares no Resources alias.
            var imagePath = TimelineView.ContextMenus.Resources.Helpers.GetEmbeddedResourceFullPath("timeline-copy-as.png");

            var image = TimelineView.ContextMenus.Resources.Helpers.GetStreamImageFromEmbeddedResource(imagePath);

            Image = image;

            var menuItem = new CopyVisibleMenuItem(_lang.ValueForKey("kTimeline_Copy_Visible"));
            menuItem.Clicked += CopyVisibleMenuItem_Clicked;
            // Sub-items are added in display order: visible first, then full size.
            AddSubItem(menuItem);

            var subMenuItem = new CopyFullSizeMenuItem(_lang.ValueForKey("kTimeline_FullSize"));
            subMenuItem.Clicked += CopyFullSizeMenuItem_Clicked;
            AddSubItem(subMenuItem);
        }

        #endregion

        #region Action handlers

        /// <summary>
        /// An async void handler, because event handlers must return void. The click returns to the
        /// menu at the first await while the copy finishes.
        /// </summary>
        private async void CopyVisibleMenuItem_Clicked(object sender, System.EventArgs e)
        {
            if (_timelineViewController == null)
            {
                // Thrown with the field name as its message when the item was built without a
                // controller.
                throw new System.NullReferenceException("_timelineViewController");
            }

            await _timelineViewController.CopyAsImageVisibleToClipboard();
        }

        private async void CopyFullSizeMenuItem_Clicked(object sender, System.EventArgs e)
        {
            if (_timelineViewController == null)
            {
                throw new System.NullReferenceException("_timelineViewController");
            }

            await _timelineViewController.CopyAsImageFullSizeToClipboard();
        }

        #endregion
    }
}
