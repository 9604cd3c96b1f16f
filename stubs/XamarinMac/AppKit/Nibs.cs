// Stands in for Apple's AppKit framework (NSNib and what loading a nib does for its owner) on this host, and for the user at the controls: no nib file exists here, so each outlet of an object the application loads gets an object of its declared type, and a line on standard input naming "<OwnerClass>.<outlet>" clicks that control.
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	[Register ("NSNib", true)]
	public class NSNib : NSObject
	{
		public NSNib (string nibName, NSBundle bundle)
		{
			NibName = nibName;
		}

		public string NibName { get; }

		public bool InstantiateNibWithOwner (NSObject owner, out NSArray topLevelObjects)
		{
			topLevelObjects = new NSArray ();
			return false;
		}
	}

	internal static class Nib
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static readonly List<WeakReference<NSObject>> owners = new List<WeakReference<NSObject>> ();

		// Loading a nib for its owner: each [Outlet] still empty gets an object of its declared type,
		// made as a nib makes it (from a coder when the type takes one), the views made for a view go
		// into it; every object made is woken, the owner's views go into the nib's top view, then
		// the owner is woken.
		internal static void Load (NSObject owner, NSView topView, NSObject nibOwner = null)
		{
			lock (owners)
				owners.Add (new WeakReference<NSObject> (owner));
			var made = new List<NSObject> ();
			var placed = new List<(NSView, NSView)> ();
			Fill (owner, topView, made, placed, 0, nibOwner ?? owner);
			foreach (var obj in made)
				obj.AwakeFromNib ();
			foreach (var (parent, view) in placed)
				if (view.Superview == null)
					parent.AddSubview (view);
			owner.AwakeFromNib ();
		}

		static void Fill (NSObject owner, NSView topView, List<NSObject> made, List<(NSView, NSView)> placed, int depth, NSObject nibOwner)
		{
			foreach (var outlet in Outlets (owner.GetType ())) {
				if (outlet.GetValue (owner) != null || outlet.GetSetMethod (true) == null)
					continue;
				// An outlet of the nib owner's own class is the nib's owner.
				if (outlet.PropertyType.Assembly != typeof (Nib).Assembly && outlet.PropertyType.IsInstanceOfType (nibOwner)) {
					outlet.SetValue (owner, nibOwner);
					continue;
				}
				var obj = Make (outlet.PropertyType);
				if (obj == null)
					continue;
				outlet.SetValue (owner, obj);
				made.Add (obj);
				if (obj is NSView view && topView != null) {
					if (depth == 0)
						placed.Add ((topView, view.EnclosingScrollView ?? view));
					else if ((view.EnclosingScrollView ?? view).Superview == null)
						topView.AddSubview (view.EnclosingScrollView ?? view);
				}
				if (depth < 5)
					Fill (obj, obj as NSView, made, placed, depth + 1, nibOwner);
			}
		}

		internal static IEnumerable<PropertyInfo> Outlets (Type type)
		{
			for (var t = type; t != null && t.Assembly != typeof (Nib).Assembly; t = t.BaseType)
				foreach (var property in t.GetProperties (Members))
					if (property.GetCustomAttribute<OutletAttribute> () != null && property.GetIndexParameters ().Length == 0)
						yield return property;
		}

		internal static NSObject Make (Type type)
		{
			if (type == null || type.IsAbstract || !typeof (NSObject).IsAssignableFrom (type))
				return null;
			var fromCoder = type.GetConstructor (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new [] { typeof (NSCoder) }, null);
			var plain = type.GetConstructor (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			// A class with neither is made natively and wrapped through its handle constructor.
			var wrapped = type.GetConstructor (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new [] { typeof (NativeHandle) }, null);
			var made = fromCoder != null ? (NSObject) fromCoder.Invoke (new object [] { new NSCoder () })
				: plain != null ? (NSObject) plain.Invoke (null)
				: (NSObject) wrapped?.Invoke (new object [] { NativeHandle.Zero });
			// Tables, outlines, text and collection views sit in a scroll view in a nib.
			if (made is NSTableView || made is NSTextView || made is NSCollectionView)
				new NSScrollView ().DocumentView = (NSView) made;
			return made;
		}

		// The actions a nib connects its owner's outlets to, from the nib's .xib in the bundle's
		// resources, where one ships: each outlet's object sends its action up the responder chain
		// (target -1, the first responder) or to the owner (target -2), and a menu item is in its menu;
		// a popover outlet gets its content.
		internal static void Connect (NSObject owner, string nibName)
		{
			var path = Path.Combine (NSBundle.MainBundle.BundlePath, "Contents", "Resources", nibName + ".xib");
			if (!File.Exists (path))
				return;
			var xib = XDocument.Load (path);
			// The application's main menu: each top-level item with its submenu.
			var main = xib.Descendants ("menu").FirstOrDefault (e => (string) e.Attribute ("systemMenu") == "main");
			if (main != null && NSApplication.SharedApplication.MainMenu == null) {
				NSApplication.SharedApplication.MainMenu = Menu (main);
				foreach (var top in main.Element ("items")?.Elements ("menuItem") ?? Enumerable.Empty<XElement> ())
					Menu (main).AddItem (new NSMenuItem ((string) top.Attribute ("title") ?? "") { Submenu = Menu (top.Element ("menu")) });
			}
			var name = owner.GetType ().GetCustomAttribute<RegisterAttribute> (false)?.Name ?? owner.GetType ().Name;
			var ownerElement = xib.Descendants ().FirstOrDefault (e => (string) e.Attribute ("customClass") == name);
			foreach (var outlet in ownerElement?.Element ("connections")?.Elements ("outlet") ?? Enumerable.Empty<XElement> ()) {
				var destination = Find (xib, (string) outlet.Attribute ("destination"));
				var action = destination?.Element ("connections")?.Element ("action");
				var property = owner.GetType ().GetProperty ((string) outlet.Attribute ("property"), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (property?.GetValue (owner) is NSPopover popover && destination.Name == "popover") {
					// A popover shows its content view controller's view, of the class the xib names.
					var controller = Find (xib, Outlet (destination, "contentViewController"));
					var view = Make (Registered ((string) Find (xib, Outlet (controller, "view"))?.Attribute ("customClass"))) as NSView;
					if (view != null) {
						Load (view, view, owner);
						popover.ContentViewController = new NSViewController { View = view };
					}
					continue;
				}
				if (action == null || property == null)
					continue;
				var selector = new Selector ((string) action.Attribute ("selector"));
				var to = (string) action.Attribute ("target") == "-2" ? owner : null;
				switch (property.GetValue (owner)) {
				case NSMenuItem item:
					item.Action = selector;
					item.Target = to;
					Menu (destination.Parent?.Parent)?.AddItem (item);
					break;
				case NSControl control:
					control.Action = selector;
					control.Target = to;
					break;
				}
			}
		}

		// An action's own exception reaches the caller, as a message sent in Objective-C raises it.
		static void Call (MethodInfo method, object receiver, object [] arguments)
		{
			try {
				method.Invoke (receiver, arguments);
			} catch (TargetInvocationException e) when (e.InnerException != null) {
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture (e.InnerException).Throw ();
			}
		}

		static XElement Find (XDocument xib, string id) => id == null ? null : xib.Descendants ().FirstOrDefault (e => (string) e.Attribute ("id") == id);

		static string Outlet (XElement element, string property) =>
			(string) element?.Element ("connections")?.Elements ("outlet").FirstOrDefault (o => (string) o.Attribute ("property") == property)?.Attribute ("destination");

		// The menu a xib's <menu> element stands for, one per element.
		static readonly Dictionary<XElement, NSMenu> menus = new Dictionary<XElement, NSMenu> ();

		static NSMenu Menu (XElement element)
		{
			if (element?.Name != "menu")
				return null;
			if (!menus.TryGetValue (element, out var menu))
				menus [element] = menu = new NSMenu ((string) element.Attribute ("title") ?? "");
			return menu;
		}

		// The classes registered under each name, found once in the loaded assemblies and again when
		// a name is not among them yet.
		static Dictionary<string, Type> registered;

		internal static Type Registered (string name)
		{
			if (name == null)
				return null;
			if (registered == null || !registered.ContainsKey (name))
				registered = AppDomain.CurrentDomain.GetAssemblies ()
					.SelectMany (a => { try { return a.GetTypes (); } catch (ReflectionTypeLoadException e) { return e.Types.Where (t => t != null); } })
					.Select (t => (Type: t, Name: t.GetCustomAttribute<RegisterAttribute> (false)?.Name))
					.Where (r => r.Name != null)
					.GroupBy (r => r.Name)
					.ToDictionary (g => g.Key, g => g.First ().Type);
			return registered.TryGetValue (name, out var type) ? type : null;
		}

		// The type a controller's nib gives its window or view: the one its own Window or View property declares.
		internal static Type Declared (object controller, string name, Type baseType)
		{
			for (var t = controller.GetType (); t != null && t.Assembly != typeof (Nib).Assembly; t = t.BaseType) {
				var property = t.GetProperty (name, Members);
				if (property != null && baseType.IsAssignableFrom (property.PropertyType))
					return property.PropertyType;
			}
			return baseType;
		}

		// The frame and the autoresizing a nib's .xib gives each view its owner's outlets connect to.
		internal static void Frames (NSObject owner, string nibName)
		{
			var path = Path.Combine (NSBundle.MainBundle.BundlePath, "Contents", "Resources", nibName + ".xib");
			if (!File.Exists (path))
				return;
			var xib = XDocument.Load (path);
			var name = owner.GetType ().GetCustomAttribute<RegisterAttribute> (false)?.Name ?? owner.GetType ().Name;
			foreach (var outlet in xib.Descendants ().Where (e => (string) e.Attribute ("customClass") == name).Elements ("connections").Elements ("outlet")) {
				var destination = Find (xib, (string) outlet.Attribute ("destination"));
				var frame = destination?.Elements ("rect").FirstOrDefault (r => (string) r.Attribute ("key") == "frame");
				if (frame == null || !(owner.GetType ().GetProperty ((string) outlet.Attribute ("property"), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue (owner) is NSView view))
					continue;
				view.Frame = new CoreGraphics.CGRect ((double) frame.Attribute ("x"), (double) frame.Attribute ("y"), (double) frame.Attribute ("width"), (double) frame.Attribute ("height"));
				view.AutoresizingMask = (NSViewResizingMask) new [] { "flexibleMinX", "widthSizable", "flexibleMaxX", "flexibleMinY", "heightSizable", "flexibleMaxY" }
					.Select ((flag, bit) => (string) destination.Element ("autoresizingMask")?.Attribute (flag) == "YES" ? 1UL << bit : 0).Aggregate (0UL, (a, b) => a | b);
			}
		}

		static IEnumerable<NSObject> Live ()
		{
			var app = NSApplication.SharedApplication;
			var found = new List<NSObject> ();
			lock (owners)
				foreach (var reference in owners)
					if (reference.TryGetTarget (out var obj))
						found.Add (obj);
			found.Reverse ();
			found.Add (app?.Delegate);
			foreach (var window in NSWindow.AllWindows.AsEnumerable ().Reverse ()) {
				found.Add (window);
				found.Add (window.WindowController);
				found.Add (window.WindowController?.Document);
			}
			return found.Where (o => o != null);
		}

		static bool IsA (object obj, string className)
		{
			for (var t = obj.GetType (); t != null; t = t.BaseType)
				if (t.Name == className)
					return true;
			return false;
		}

		// What a click can reach: the live objects, then what their outlets hold, the views in their
		// views and a popover's content, as far as they go.
		static IEnumerable<NSObject> Reachable ()
		{
			var seen = new HashSet<NSObject> (ReferenceEqualityComparer.Instance);
			var next = new Queue<NSObject> (Live ());
			while (next.Count > 0) {
				var obj = next.Dequeue ();
				if (obj == null || !seen.Add (obj))
					continue;
				yield return obj;
				foreach (var outlet in Outlets (obj.GetType ()))
					next.Enqueue (outlet.GetValue (obj) as NSObject);
				foreach (var view in (obj as NSView)?.Subviews ?? new NSView [0])
					next.Enqueue (view);
				next.Enqueue ((obj as NSWindow)?.ContentView);
				next.Enqueue ((obj as NSPopover)?.ContentViewController?.View);
			}
		}

		// Clicks the control named "<OwnerClass>.<outlet>" on the live object of that class, or calls
		// the owner's action method of that name.
		internal static bool Fire (string name)
		{
			// After the outlet, "[row]", "[row,column]" or "@x,y" says where to click and "=value" what to
			// type or choose (UserInput); an object of that very class comes before one of a subclass.
			var equals = name.IndexOf ('=');
			var value = equals > 0 ? name.Substring (equals + 1) : null;
			name = equals > 0 ? name.Substring (0, equals) : name;
			var at = name.IndexOfAny (new [] { '[', '@' });
			var place = at > 0 ? name.Substring (at) : null;
			name = at > 0 ? name.Substring (0, at) : name;
			var dot = name.LastIndexOf ('.');
			if (dot <= 0)
				return false;
			var member = name.Substring (dot + 1);
			foreach (var owner in Reachable ().Where (o => IsA (o, name.Substring (0, dot))).OrderBy (o => o.GetType ().Name != name.Substring (0, dot))) {
				for (var t = owner.GetType (); t != null; t = t.BaseType) {
					var property = t.GetProperty (member, Members);
					if (property != null && property.GetIndexParameters ().Length == 0)
						return UserInput.Act (property.GetValue (owner), place, value);
					var action = t.GetMethods (Members).FirstOrDefault (m => m.Name == member && m.GetParameters ().Length == 1 && m.GetCustomAttribute<ActionAttribute> () != null);
					if (action != null) {
						Call (action, owner, new object [] { null });
						return true;
					}
				}
			}
			return false;
		}

		// A control clicks itself; a view that is not one, or whose class handles the mouse itself,
		// gets the mouse going down and up in its middle.
		internal static bool Click (object control)
		{
			switch (control) {
			case NSMenuItem item:
				item.PerformClick ();
				return true;
			case NSControl button when !UserInput.HandlesMouse (button):
				return button.PerformClick (null);
			case NSActionCell cell:
				cell.PerformClick (null);
				return true;
			case NSView view when view.GestureRecognizers.Length > 0:
				foreach (var recognizer in view.GestureRecognizers)
					recognizer.Recognize ();
				return true;
			case NSView view:
				UserInput.Press (view, view.Bounds.Width / 2, view.Bounds.Height / 2);
				return true;
			}
			return false;
		}

		// Sends an action as AppKit does: to its target, or else up the chain of the key window's
		// controller, its document and the application's delegate, to the first that has the method.
		internal static void SendAction (Selector action, NSObject target, NSObject sender)
		{
			if (action == null)
				return;
			var app = NSApplication.SharedApplication;
			var controller = app?.KeyWindow?.WindowController;
			var chain = target != null ? new [] { target } : new NSObject [] { controller, controller?.Document, app?.Delegate, NSDocumentController.SharedDocumentController };
			foreach (var receiver in chain.Where (r => r != null)) {
				var method = receiver.GetType ().GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault (m => m.GetCustomAttributes<ExportAttribute> (true).Any (a => a.Selector == action.Name));
				if (method != null) {
					Call (method, receiver, method.GetParameters ().Length == 1 ? new object [] { sender } : null);
					return;
				}
			}
		}
	}
}
