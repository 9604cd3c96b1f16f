/*
 * Builds the context menu for the timeline background. Its entries, in order, are copy as image, a
 * separator, text styles, insert task and zoom to screen. The copy and insert entries are
 * composite items that wire their own sub-item clicks. This menu only handles the text styles and
 * zoom clicks, forwarding both to the TimelineViewController.
 */
using Velvario.UI.ContextMenu;

namespace Velvario.Views.Timeline.TimelineView.ContextMenus.TimelineContextMenu
{
    public sealed class TimelineContextMenu : ContextMenu
    {
        #region Variables

        private readonly TimelineViewController _timelineViewController;
        /// <summary>
        /// Passed straight to InsertTaskMenuItem, where it decides whether the new-item entries
        /// appear.
        /// </summary>
        private readonly bool _isInsertEnabled;
        private readonly ValdeTra.Mpp.Lang _lang;

        #endregion

        #region Public Methods

        public TimelineContextMenu(TimelineViewController timelineViewController, ValdeTra.Mpp.Lang lang,  bool isInsertEnabled = true)
        {
            _timelineViewController = timelineViewController;
            _isInsertEnabled = isInsertEnabled;
            _lang = lang;

            // Setup reads all three fields, so it must run after they are assigned.
            Setup();
        }

        #endregion

        #region Private Methods

        private void Setup()
        {
            // Receives the controller and Lang rather than a title, because it builds its own
            // title and sub-items.
            var copyAsMenuItem = new Items.CopyAsImage.CopyAsImageMenuItem(_timelineViewController, _lang);
            AddItem(copyAsMenuItem);

            AddItem(ContextMenuItemSeparator.Instance);

            var textStylesMenuItem = new Items.TextStylesMenuItem(_lang.ValueForKey("kTextStyles"));
            textStylesMenuItem.Clicked += TextStylesMenuItem_Clicked;

            AddItem(textStylesMenuItem);

            // No Clicked handler is attached here, because the item handles its sub-items itself.
            var insertTaskMenuItem = new Items.InsertTask.InsertTaskMenuItem(_timelineViewController, _lang, _isInsertEnabled);
            AddItem(insertTaskMenuItem);
            var zoomToScreenMenuItem = new Items.ZoomToScreenMenuItem(_lang.ValueForKey("kTimeline_Ribbon_Zoom_To_Screen"));
            zoomToScreenMenuItem.Clicked += ZoomToScreenMenuItem_Clicked;
            AddItem(zoomToScreenMenuItem);
        }

        #endregion

        #region Action handlers

        private void TextStylesMenuItem_Clicked(object sender, System.EventArgs e)
        {
            if (_timelineViewController == null)
            {
                // Thrown with the field name as its message when the menu was built without a
                // controller. The constructor accepts null.
                throw new System.NullReferenceException("_timelineViewController");
            }

            _timelineViewController.ShowTextStylesDialog();
        }

        private void ZoomToScreenMenuItem_Clicked(object sender, System.EventArgs e)
        {
            if (_timelineViewController == null)
            {
                throw new System.NullReferenceException("_timelineViewController");
            }

            // ZoomType.ToScreen is the only zoom mode requested from this menu.
            _timelineViewController.Zoom(src.Data.TimelineDataExtractor.ZoomType.ToScreen);
        }

        #endregion
    }
}
