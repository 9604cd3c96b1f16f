/*
 * Mirrors a NOV menu tree into AppKit menus. Each NSystemMenu wraps one NMenuItem with an
 * NMacMenuItem, or with the AppKit separator, and for an NMenu it builds an NSMenu submenu,
 * recursing through GetOrCreateSystemMenu for the children. NMacMenuItem carries the NOV item in
 * m_MenuItem and routes AppKit activation back through its NSystemMenu, which fires the item's
 * Executed event. In the other direction, the NOV item's Changed event refreshes the native title
 * and enabled state, and the native MenuChanged event removes items whose NOV parent is no longer
 * this menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AppKit;
using CoreGraphics;
using Foundation;
using Nevron.Nov.Internal;
using Nevron.Nov.UI;

namespace Nevron.Nov.Mac
{
	/// <summary>
	/// AppKit menu item linked to a NOV menu item through m_MenuItem. Activation is forwarded only
	/// after SetMenu has attached an NSystemMenu.
	/// </summary>
	public class NMacMenuItem : NSMenuItem
    {
        #region Constructors
		public NMacMenuItem()
		{
		}

		public NMacMenuItem(IntPtr handle)
			: base (handle)
		{
		}
		#endregion

        #region Private Methods
		/// <summary>
		/// Reads the NOV item from the sender but dispatches through this instance's m_SystemMenu.
		/// Nothing happens if either one is missing.
		/// </summary>
		private void OnActivated(object sender, EventArgs e)
        {
			var menuItem = sender as NMacMenuItem;
			if (menuItem != null && menuItem.m_MenuItem != null && m_SystemMenu != null)
            {
				m_SystemMenu.HandleMenuItemActivated(menuItem.m_MenuItem);
            }
		}
		#endregion

		#region Internals
		/// <summary>
		/// Each call adds another Activated subscription. NSystemMenu calls it once, right after it
		/// creates the item.
		/// </summary>
		internal void SetMenu(NSystemMenu menu)
		{
			m_SystemMenu = menu;
			Activated += OnActivated;
		}

		/// <summary>
		/// Copies the enabled state and text from the NOV item, and a null or empty text gives an
		/// empty title. Does nothing when no NOV item is attached.
		/// </summary>
		internal void UpdateFromMenuItem()
		{
			if (m_MenuItem == null)
				return;

			Enabled = m_MenuItem.Enabled;

            if (string.IsNullOrEmpty(m_MenuItem.Text))
                Title = "";
            else
			    Title = m_MenuItem.Text;
		}
		#endregion

		#region Overrides
        /// <summary>
        /// Returns the plain title for unlinked items, items without an NMenu parent, title menus
        /// and menus directly under an NMenuBar. Deeper items return their path with every '&amp;'
        /// removed, so "&amp;Edit &amp;Copy" becomes "Edit Copy". A result of exactly "File" comes
        /// back as "&amp;File".
        /// </summary>
        public override string ToString()
        {
            if (m_MenuItem == null)
                return Title;

            NMenu parent = m_MenuItem.Parent as NMenu;
            if (parent == null || parent.IsTitle)
                return Title;
            
            if (parent.Parent is NMenuBar)
                return Title;

            string currentMenuTitle = m_MenuItem.GetPath(" ");
            StringBuilder builder = new StringBuilder();
            foreach (char currentChar in currentMenuTitle)
            {
                if (currentChar == '&')
                    continue;
                builder.Append(currentChar);
            }

            if (builder.ToString() == "File")
            {
                builder.Length = 0;
                builder.Append("&File");
            }

            return builder.ToString();
        }
		#endregion

		#region Fields
		internal NMenuItem m_MenuItem;
		private NSystemMenu m_SystemMenu;
		#endregion
	}

	internal class NSystemMenu
    {
        #region Constructors
        /// <summary>
        /// For an NMenu, builds the native submenu from its children before it refreshes the
        /// titles. A separator swaps in AppKit's separator item, so that item has no activation
        /// routing.
        /// </summary>
        public NSystemMenu(NMenuItem item)
        {
			NMacMenuItem macMenuItem = new NMacMenuItem();
			macMenuItem.SetMenu(this);
			m_AppKitMenuItem = macMenuItem;
			m_AppKitMenuItem.Enabled = true;

			if (item is NMenu)
			{
				m_AppKitMenu = new NSMenu();
                m_AppKitMenuItem.Submenu = m_AppKitMenu;

				BuildMenu(m_AppKitMenu, (NMenu)item);
				m_AppKitMenuItem.Submenu = m_AppKitMenu;
				UpdateMenu((NMenu)item);
			}
			else if (item is NSeparatorMenuItem)
			{
				m_AppKitMenuItem = NSMenuItem.SeparatorItem;
			}

			m_Item = item;
            Item.Changed += OnMenuItemChanged;
        }
		#endregion

		#region Protected Methods
		protected virtual void OnMenuItemChanged(object sender, CycleDependentEventArgs e)
        {
            if (sender is NMenuItem item)
            {
				UpdateMenuItem(item);
			}
        }
		#endregion

		#region Internal Methods
		internal void HandleMenuItemActivated(NMenuItem item)
        {
            item.FireExecuted();
        }
		#endregion

		#region Internals
		internal NSMenuItem AppKitMenuItem
        {
			get
			{
				return m_AppKitMenuItem;
			}
        }

		internal NMenuItem Item
		{
			get
			{
				return m_Item;
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Sets the native title and registers the Window menu as the application's windows menu.
		/// It then refreshes each child that already has a matching native item.
		/// </summary>
		private void UpdateMenu(NMenu menu)
		{
			if(m_AppKitMenu == null)
				return;

            m_AppKitMenu.Title = menu.Text;
            if (menu.SystemMenuID == NMoreThanSixteenMenuBarIDs.Window)
                NSApplication.SharedApplication.WindowsMenu = m_AppKitMenu;
            foreach (NMenuItem childItem in menu.Items)
            {
                foreach (NSMenuItem nsChildItem in m_AppKitMenu.Items)
                {
                    if (nsChildItem is NMacMenuItem macMenuItem && macMenuItem.m_MenuItem == childItem)
                    {
                        UpdateMenuItem(childItem);
                    }
                }
			}
		}
        /// <summary>
        /// Goes through the item's own NSystemMenu. The null-conditional skips native items that
        /// are not NMacMenuItem, such as separators.
        /// </summary>
        private void UpdateMenuItem(NMenuItem item)
		{
			(item.SystemMenu.AppKitMenuItem as NMacMenuItem)?.UpdateFromMenuItem();
		}

		/// <summary>
		/// Adds a native item only for children that are not already present, so repeated builds
		/// create no duplicates. Children that already own an NSystemMenu reuse it.
		/// </summary>
		private void BuildMenu(NSMenu submenu, NMenu menu)
        {
            submenu.MenuChanged += OnMenuChanged;
            submenu.AutoEnablesItems = true;

            foreach (NMenuItem childItem in menu.Items)
            {
                bool itemExists = false;
                foreach (NSMenuItem item in submenu.Items)
                {
                    if (item is NMacMenuItem macMenuItem && macMenuItem.m_MenuItem == childItem)
                    {
                        itemExists = true;
                        break;
                    }
                }

                if (!itemExists)
                    submenu.AddItem(GetOrCreateSystemMenu(childItem).AppKitMenuItem);
            }
        }

        /// <summary>
        /// Collects stale items first and removes them after the scan, so the menu does not change
        /// while its items are being enumerated.
        /// </summary>
        private void OnMenuChanged(object sender, EventArgs e)
        {
            NSMenu nsMenu = sender as NSMenu;
            if (nsMenu == null)
                return;

            NMenu currentMenu = Item as NMenu;
            if (currentMenu == null)
                return;

            List<NSMenuItem> removedItems = new List<NSMenuItem>();
            foreach (NSMenuItem childNativeItem in nsMenu.Items)
            {
                NMenuItem parentItem = null;

                if (childNativeItem is NMacMenuItem macMenuItem)
                    parentItem = macMenuItem.m_MenuItem;

                if (parentItem != null)
                {
                    if (parentItem.Parent != currentMenu)
                    {
                        removedItems.Add(childNativeItem);
                    }
                }
            }

            foreach (NSMenuItem item in removedItems)
            {
                nsMenu.Remove(item);
            }
        }
        #endregion

        #region Private Methods
        private NSystemMenu GetOrCreateSystemMenu(NMenuItem item)
        {
            if (item.SystemMenu != null)
                return item.SystemMenu;

            return new NSystemMenu(item);
        }
        #endregion

        #region Fields
        private NMenuItem m_Item;

		private NSMenuItem m_AppKitMenuItem;
		private NSMenu m_AppKitMenu;
        #endregion
    }
}
