/*
 * Checks that ContextMenu.Show hands the menu and its point to a ContextMenuManager subclass that
 * was only constructed, so constructing a manager must make it the one Show reaches. A recording
 * subclass keeps the call's arguments instead of drawing anything.
 */
using Velvario.UI.ContextMenu;
using Xunit;

namespace Velvario.Tests.ContextMenu001
{
    public class ContextMenuManagerTests
    {
        sealed class RecordingContextMenuManager : ContextMenuManager
        {
            public Velvario.UI.ContextMenu.ContextMenu Shown;
            public float X, Y;

            public override void ShowContextMenu(Velvario.UI.ContextMenu.ContextMenu contextMenu, float x, float y, object targetControl)
            {
                Shown = contextMenu;
                X = x;
                Y = y;
            }
        }

        sealed class Menu : Velvario.UI.ContextMenu.ContextMenu { }

        sealed class Item : ContextMenuItem
        {
            public Item(string title) { Title = title; }
        }

        [Fact]
        public void MenuIsShownThroughTheRegisteredManager()
        {
            var manager = new RecordingContextMenuManager();
            var menu = new Menu();
            // AddItem returns the menu, which lets the three adds chain. The separator is one
            // shared instance, and the test below checks it by reference.
            menu.AddItem(new Item("Cut")).AddItem(ContextMenuItemSeparator.Instance).AddItem(new Item("Paste"));

            menu.Show(12, 34);

            Assert.Same(menu, manager.Shown);
            var items = manager.Shown.Items;
            Assert.Equal(3, items.Count);
            Assert.Equal(("Cut", "Paste"), (items[0].Title, items[2].Title));
            Assert.Same(ContextMenuItemSeparator.Instance, items[1]);
            Assert.Equal((12f, 34f), (manager.X, manager.Y));
        }
    }
}
