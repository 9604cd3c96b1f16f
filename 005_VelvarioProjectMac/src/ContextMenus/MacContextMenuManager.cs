/*
 * Renders platform-neutral ContextMenu models as native AppKit menus through a single shared
 * instance. ShowContextMenu picks a target view, builds a fresh NSMenu by converting each
 * ContextMenuItem recursively, and pops it up at the given point. Each native item forwards its
 * click to the model's OnClicked.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using Velvario.UI.ContextMenu;

namespace Velvario.ProjectMac.ContextMenus
{
    public class MacContextMenuManager : ContextMenuManager
    {
        /// <summary>
        /// The private constructor plus this static field make Instance the only
        /// MacContextMenuManager.
        /// </summary>
        public static readonly MacContextMenuManager Instance = new MacContextMenuManager();

        MacContextMenuManager()
        {

        }

        public void Setup()
        {

        }

        public override void ShowContextMenu(ContextMenu contextMenu, float x, float y, object targetControl = null)
        {
            NSView targetView = null;
            // A targetControl that is null or not an NSView falls back to the main window's
            // content view.
            if (targetControl is NSView)
            {
                targetView = targetControl as NSView;
            }

            if (targetView == null)
            {
                targetView = NSApplication.SharedApplication.MainWindow.ContentView;
            }

            using (var menu = new NSMenu())
            {
                foreach (var contextMenuItem in contextMenu.Items)
                {
                    var menuItem = CreateNativeMenuItem(contextMenuItem);
                    menu.AddItem(menuItem);
                }

                // x and y are passed through unchanged, so callers must give them in targetView's
                // own coordinates. With a null positioning item, the menu's top-left corner goes
                // at that point.
                CGPoint nsPoint = ConvertToMacCoordinates(x, y, targetView);
                menu.PopUpMenu(null, nsPoint, targetView);
            }
        }

        NSMenuItem CreateNativeMenuItem(ContextMenuItem contextMenuItem)
        {
            if (contextMenuItem is ContextMenuItemSeparator)
            {
                return NSMenuItem.SeparatorItem;
            }

            var menuItem = new NSMenuItem();
            menuItem.Title = contextMenuItem.Title;

            if (contextMenuItem.Image != null)
            {
                var image = NSImage.FromStream(contextMenuItem.Image.GetStream());
                image.Size = new CGSize(20, 20);
                menuItem.Image = image;
            }

            menuItem.Activated += (s, e) =>
            {
                contextMenuItem.OnClicked();
            };

            // Sub-items go through this same method, so nested separators, images and further
            // submenus are handled at any depth.
            if (contextMenuItem.HasSubItems())
            {
                var submenu = new NSMenu();
                menuItem.Submenu = submenu;

                foreach (var subItem in contextMenuItem.SubItems)
                {
                    var nativeMenuItem = CreateNativeMenuItem(subItem);
                    submenu.AddItem(nativeMenuItem);
                }
            }

            return menuItem;
        }

        CGPoint ConvertToMacCoordinates(float x, float y, NSView targetView)
        {
            return new CGPoint(x, y);
        }
    }
}
