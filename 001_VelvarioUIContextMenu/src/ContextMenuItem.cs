/*
 * Describes one menu entry with a title, an optional image and nested sub-items, and raises
 * Clicked when OnClicked is called.
 */
using System;
using System.Collections.Generic;

namespace Velvario.UI.ContextMenu
{
    public abstract class ContextMenuItem
    {
        private readonly List<ContextMenuItem> _subItems = new List<ContextMenuItem>();

        public string Title { get; protected set; }

        public IImage Image { get; protected set; }

        /// <summary>
        /// The read-only view wraps the live list, so later AddSubItem calls appear through it.
        /// </summary>
        public IReadOnlyList<ContextMenuItem> SubItems => _subItems.AsReadOnly();

        public event EventHandler Clicked;

        public void AddSubItem(ContextMenuItem subItem)
        {
            _subItems.Add(subItem);
        }

        public bool HasSubItems()
        {
            return _subItems.Count > 0;
        }

        /// <summary>
        /// Nothing happens if no handler is subscribed, and the sender passed is this item.
        /// </summary>
        public void OnClicked()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
