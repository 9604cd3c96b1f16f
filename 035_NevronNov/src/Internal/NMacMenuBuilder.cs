/*
 * Translates a Nevron menu tree into native AppKit menus and installs the result as the
 * application's main menu. A stack of NSMenu objects decides where each new native item goes:
 * builders add to the menu on top, submenu builders push their new NSMenu, and the caller pops it
 * once the children are built. BuildMenuBar starts from an empty stack and puts the items of
 * GetOrCreateMenu under the first main-menu entry. It then adds the menu bar's own items after
 * that entry. Leaf items with a command source get a key equivalent and are registered with the
 * host.
 */
using AppKit;
using Nevron.Nov.Dom;
using Nevron.Nov.Graphics;
using Nevron.Nov.UI;
using Nevron.Nov.Mac;
using System;
using System.IO;
using Nevron.Nov.DataStructures;

namespace Nevron.Nov.Internal;

abstract class NMacMenuBuilder : NCommandBuilder
{
    protected NMacHost m_Host;
    /// <summary>
    /// Menus currently receiving items; the top is the target of every AddItem call, so pushes and
    /// pops must stay balanced.
    /// </summary>
    protected NStack<NSMenu> m_NSMenuStack;

    /// <summary>
    /// Supplies the items placed in the first submenu of the main menu, ahead of the menu bar's
    /// items.
    /// </summary>
    internal abstract NMenu GetOrCreateMenu();


    /// <summary>
    /// Constructor.
    /// </summary>
    public NMacMenuBuilder(NMacHost macHost) : base("MacMenuBuilder")
    {
        m_Host = macHost;
        m_NSMenuStack = new NStack<NSMenu>();
    }


    /// <summary>
    /// Builds the menu bar.
    /// </summary>
    internal void BuildMenuBar(NMenuBar menuBar)
    {
        // Clearing first drops anything left from an earlier build, so mainMenu ends up as the
        // bottom entry.
        m_NSMenuStack.Clear();

        NSMenu mainMenu = new NSMenu();
        NMenu navOrCreateMenu = GetOrCreateMenu();

        m_NSMenuStack.Push(mainMenu);

        var item = new NSMenuItem();
        mainMenu.AddItem(item);

        var customMenu = new NSMenu();
        item.Submenu = customMenu;

        m_NSMenuStack.Push(customMenu);
        BuildMenu(navOrCreateMenu.Items);
        // Popping returns mainMenu to the top, so the menu bar's items become further top-level
        // entries beside the first one.
        m_NSMenuStack.Pop();

        BuildMenu(menuBar.Items);

        NSApplication.SharedApplication.MainMenu = mainMenu;
    }


    /// <summary>
    /// Builds the menu form the specified menu items collection.
    /// </summary>
    internal void BuildMenu(NNode items)
    {
        // Each child is dispatched by type. Items without children become leaf items, while items
        // with children and drop-downs become submenus filled recursively. Separators become
        // native separators, and any other node is skipped.
        int itemCount = items.GetChildrenCount();
        for (int i = 0; i < itemCount; i++)
        {
            var node = items.GetChildAt(i);
            var menuItem = node as NMenuItem;
            if (menuItem != null)
            {
                if (menuItem.Items == null || menuItem.Items.Count == 0)
                {
                    BuildMenuItem(menuItem);
                }
                else
                {
                    // BuildMenu(NMenuPopupHost) pushes the new submenu and the matching Pop below
                    // closes it. If the text is empty nothing is pushed, so the children and the
                    // Pop are skipped.
                    if (BuildMenu(menuItem) != null)
                    {
                        BuildMenu(menuItem.Items);
                        m_NSMenuStack.Pop();
                    }
                }
            }
            else if (node is NMenuSeparator)
            {
                BuildSeparator();
            }
            else
            {
                var dropDown = node as NMenuDropDown;
                if (dropDown != null)
                {
                    if (BuildMenu(dropDown) != null)
                    {
                        BuildMenu(dropDown.Items);
                        m_NSMenuStack.Pop();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds the specified menu. It pushes it on the stack since all following
    /// menu items will be added to it as items.
    /// </summary>
    internal virtual NSMenuItem BuildMenu(NMenuPopupHost menu)
    {
        // A menu whose content is not a label, or whose text is empty, produces no native item and
        // leaves the stack unchanged; callers detect this through the null result.
        string text = GetMenuText(menu);
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }

        var nsMenuItem = new NSMenuItem(text);
        m_NSMenuStack.Peek().AddItem(nsMenuItem);

        if (menu is NMenuItem)
        {
            ApplyImage(nsMenuItem, (NMenuItem)menu);
        }

        nsMenuItem.Submenu = new NSMenu();
        nsMenuItem.Submenu.Title = text;
        // With automatic enabling off, AppKit keeps each item's enabled state as set on it instead
        // of deriving it from responders.
        nsMenuItem.Submenu.AutoEnablesItems = false;

        m_NSMenuStack.Push(nsMenuItem.Submenu);

        return nsMenuItem;
    }

    /// <summary>
    /// Builds the specified menu separator.
    /// </summary>
    internal void BuildSeparator()
    {
        m_NSMenuStack.Peek().AddItem(NSMenuItem.SeparatorItem);
    }

    /// <summary>
    /// Builds the specified menu item.
    /// </summary>
    internal virtual NSMenuItem BuildMenuItem(NMenuItem item)
    {
        string text = GetMenuText(item);
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }

        var nsMenuItem = new NSMenuItem(text);

        // attach the command
        var commandSource = (NMenuItemCommandSource)item.GetValue(NCommandSource.CommandSourcePropertyEx);
        if (commandSource != null)
        {
            var shortcut = commandSource.GetCommand().Shortcut;
            if (shortcut.Key.Code != ENKeyCode.Undefined)
            {
                nsMenuItem.KeyEquivalent = shortcut.Key.ToString().ToLower();
                var modifiers = shortcut.Modifiers;
                // Each Nevron modifier sets one AppKit mask bit, with Win mapped to Command; for
                // example Shift plus Win gives ShiftKeyMask | CommandKeyMask, and no modifiers
                // leaves the mask 0.
                NSEventModifierMask modMask = 0;
                if ((modifiers & ENModifierKeys.Shift) != 0)
                    modMask |= NSEventModifierMask.ShiftKeyMask;
                if ((modifiers & ENModifierKeys.Alt) != 0)
                    modMask |= NSEventModifierMask.AlternateKeyMask;
                if ((modifiers & ENModifierKeys.Control) != 0)
                    modMask |= NSEventModifierMask.ControlKeyMask;
                if ((modifiers & ENModifierKeys.Win) != 0)
                    modMask |= NSEventModifierMask.CommandKeyMask;
                nsMenuItem.KeyEquivalentModifierMask = modMask;
            }
        }

        m_NSMenuStack.Peek().AddItem(nsMenuItem);
        ApplyImage(nsMenuItem, item);

        // The native item is wrapped and given a Mac command source for the same command before
        // the host registers it; items without a command source are added but not registered.
        if (commandSource != null)
        {
            var macItem = new NMacMenuItem(nsMenuItem);
            NCommandSource.SetCommandSource(macItem, new NMacMenuItemCommandSource(commandSource.GetCommand()));
            m_Host.RegisterMenuItem(macItem);
        }

        return nsMenuItem;
    }

    /// <summary>
    /// Pops the current menu from the stack.
    /// </summary>
    internal void BuildMenuPopItem()
    {
        // Must be paired with a non-null result of BuildMenu(NMenuPopupHost) to keep the stack
        // balanced.
        m_NSMenuStack.Pop();
    }

    /// <summary>
    /// Text comes only from a label set as the menu's content; any other content yields an empty
    /// string, which makes both builders skip the menu.
    /// </summary>
    internal string GetMenuText(NMenuPopupHost menu)
    {
        var label = menu.Content as NLabel;
        if (label == null)
            return string.Empty;
        return label.Text;
    }

    /// <summary>
    /// Only an image box header is converted: its raster is encoded as PNG and the bytes are loaded
    /// into an NSImage; other headers leave the native item without an image.
    /// </summary>
    private void ApplyImage(NSMenuItem nativeMenuItem, NMenuItem item)
    {
        var img = item.Header as NImageBox;
        if (img == null)
            return;

        var raster = img.Image.ImageSource.GetRaster(true);

        using MemoryStream ms = new MemoryStream(NApplication.Instance.EncodeRaster(
            raster,
            NImageFormat.Png,
            null,
            ENCodecPreference.BestQuality).Data);

        nativeMenuItem.Image = NSImage.FromStream(ms);
    }
}
