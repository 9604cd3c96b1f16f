/*
 * One shared entry with no title or image marks a divider, and the private constructor permits
 * only Instance.
 */
namespace Velvario.UI.ContextMenu
{
    public sealed class ContextMenuItemSeparator : ContextMenuItem
    {
        public static readonly ContextMenuItemSeparator Instance =
            new ContextMenuItemSeparator();

        private ContextMenuItemSeparator()
        {
        }
    }
}
