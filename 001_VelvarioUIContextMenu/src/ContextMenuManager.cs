/*
 * The constructor records the most recently created manager as the global Instance, and
 * ShowContextMenu does nothing unless a subclass overrides it.
 */
namespace Velvario.UI.ContextMenu
{
    public class ContextMenuManager : IContextMenuManager
    {
        public static ContextMenuManager Instance { get; private set; }

        protected ContextMenuManager()
        {
            Instance = this;
        }

        public virtual void ShowContextMenu(ContextMenu contextMenu, float x, float y, object targetControl)
        {
        }
    }
}
