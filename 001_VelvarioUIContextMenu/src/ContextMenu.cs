/*
 * Keeps an ordered list of menu entries and passes itself to the shared manager instance, which
 * displays it at a given position.
 */
using System.Collections.Generic;

namespace Velvario.UI.ContextMenu
{
    public abstract class ContextMenu
    {
        private readonly List<ContextMenuItem> _items = new List<ContextMenuItem>();

        public IReadOnlyList<ContextMenuItem> Items => _items.AsReadOnly();

        public ContextMenu()
        {
        }

        /// <summary>
        /// Returns the menu itself so that calls can be chained.
        /// </summary>
        public ContextMenu AddItem(ContextMenuItem item)
        {
            _items.Add(item);

            return this;
        }

        /// <summary>
        /// A ContextMenuManager subclass must already exist, because Instance is set only in its
        /// constructor.
        /// </summary>
        public void Show(float x, float y, object targetControl = null)
        {
            ContextMenuManager.Instance.ShowContextMenu(this, x, y, targetControl);
        }
    }
}
