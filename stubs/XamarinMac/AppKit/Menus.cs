// Stands in for Apple's AppKit framework (NSMenu, NSMenuItem, NSMenuDelegate) on this host.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	[Register ("NSMenu", true)]
	public class NSMenu : NSObject
	{
		readonly List<NSMenuItem> items = new List<NSMenuItem> ();

		public NSMenu ()
		{
		}

		public NSMenu (string title)
		{
			Title = title;
		}

		protected internal NSMenu (NativeHandle handle) : base (handle)
		{
		}

		public NSMenu (NSCoder coder)
		{
		}

		public string Title { get; set; } = "";
		public bool AutoEnablesItems { get; set; } = true;
		public NSMenuItem [] Items => items.ToArray ();
		public nint Count => items.Count;

		public void AddItem (NSMenuItem newItem) => InsertItem (newItem, items.Count);

		public NSMenuItem AddItem (string title, Selector action, string charCode)
		{
			var item = new NSMenuItem (title, action, charCode);
			AddItem (item);
			return item;
		}

		/// <summary>
		/// An item already in another menu is inserted again and moved to this one, where AppKit
		/// raises an exception.
		/// </summary>
		public void InsertItem (NSMenuItem newItem, nint index)
		{
			items.Insert ((int) index, newItem);
			newItem.Menu = this;
		}

		public NSMenuItem ItemAt (nint index) => index >= 0 && index < items.Count ? items [(int) index] : null;

		public NSMenuItem ItemWithTitle (string title) => items.FirstOrDefault (i => i.Title == title);

		public NSMenuItem ItemWithTag (nint tag) => items.FirstOrDefault (i => i.Tag == tag);

		public nint IndexOf (NSMenuItem item) => items.IndexOf (item);

		public void RemoveItem (NSMenuItem item)
		{
			if (items.Remove (item))
				item.Menu = null;
		}

		public void RemoveItemAt (nint index) => RemoveItem (ItemAt (index));

		public void RemoveAllItems ()
		{
			foreach (var item in items)
				item.Menu = null;
			items.Clear ();
		}

		// Nothing is shown; the menu simply stays open until an item is performed.
		public NSMenuDelegate Delegate { get; set; }

		// Nothing is shown here: the menu is told it opens and closes, so its delegate can fill it.
		public static void PopUpContextMenu (NSMenu menu, NSEvent theEvent, NSView view)
		{
			menu?.Delegate?.MenuWillOpen (menu);
			menu?.Delegate?.MenuDidClose (menu);
		}

		/// <summary>
		/// Nothing is shown and no item is performed, yet this reports true, which AppKit gives
		/// only when the user chooses an item.
		/// </summary>
		public bool PopUpMenu (NSMenuItem item, CGPoint location, NSView view) => true;

		public void PerformActionForItem (nint index) => ItemAt (index)?.PerformClick ();

		public void CancelTracking ()
		{
		}
	}

	[Register ("NSMenuDelegate", false)]
	[Model]
	public class NSMenuDelegate : NSObject
	{
		public virtual void MenuWillOpen (NSMenu menu)
		{
		}

		public virtual void MenuDidClose (NSMenu menu)
		{
		}

		public virtual void MenuWillHighlightItem (NSMenu menu, NSMenuItem item)
		{
		}
	}

	[Register ("NSMenuItem", true)]
	public class NSMenuItem : NSObject
	{
		public NSMenuItem ()
		{
		}

		public NSMenuItem (string title)
		{
			Title = title;
		}

		public NSMenuItem (string title, EventHandler handler)
		{
			Title = title;
			Activated += handler;
		}

		public NSMenuItem (string title, Selector selectorAction, string charCode)
		{
			Title = title;
			Action = selectorAction;
			KeyEquivalent = charCode;
		}

		protected internal NSMenuItem (NativeHandle handle) : base (handle)
		{
		}

		public static NSMenuItem SeparatorItem => new NSMenuItem { IsSeparatorItem = true };

		public event EventHandler Activated;

		public string Title { get; set; } = "";
		public NSAttributedString AttributedTitle { get; set; }
		public NSCellStateValue State { get; set; }
		public bool Enabled { get; set; } = true;
		public bool Hidden { get; set; }
		public nint Tag { get; set; }
		public NSImage Image { get; set; }
		public NSMenu Submenu { get; set; }
		public NSMenu Menu { get; internal set; }
		public string KeyEquivalent { get; set; }
		public NSEventModifierMask KeyEquivalentModifierMask { get; set; }
		public NSObject Target { get; set; }
		public Selector Action { get; set; }
		public NSObject RepresentedObject { get; set; }
		public NSView View { get; set; }
		public string ToolTip { get; set; }
		public bool IsSeparatorItem { get; private set; }
		public bool HasSubmenu => Submenu != null;

		// Fires the item's Activated handler, as choosing it in the menu does. A menu that enables its
		// items itself (AppKit's default) ignores Enabled: its item acts when a handler or responder takes it.
		public void PerformClick ()
		{
			if (!Enabled && Menu?.AutoEnablesItems != true)
				return;
			Activated?.Invoke (this, EventArgs.Empty);
			Nib.SendAction (Action, Target, this);
		}
	}
}
