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

		// A new run starts with the nibs it loads, as a new process: those of an earlier run are let go but the one kept.
		internal static void NewRun (NSObject kept)
		{
			lock (owners)
				owners.RemoveAll (reference => !reference.TryGetTarget (out var owner) || owner != kept);
		}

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
			// The views a nib lays out inside its views (not its controls, which it sizes to their content), and the
			// scroll views it puts into its top view, fill the view they are in and follow its size.
			foreach (var (parent, view) in made.OfType<NSView> ().Select (v => v.EnclosingScrollView ?? v)
					.Select (v => (v.Superview ?? (v is NSScrollView ? placed.FirstOrDefault (p => p.Item2 == v).Item1 : null), v))
					.Where (p => p.Item1 != null && !(p.v is NSControl) && p.v.Frame.Size.IsEmpty)) {
				view.Frame = parent.Bounds;
				view.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
			}
			foreach (var obj in made)
				Wake (obj);
			foreach (var (parent, view) in placed)
				if (view.Superview == null)
					parent.AddSubview (view);
			Wake (owner);
		}

		// awakeFromNib reaches the method a class exports under that selector, else the virtual AwakeFromNib.
		static void Wake (NSObject obj)
		{
			if (!Send (obj, "awakeFromNib"))
				obj.AwakeFromNib ();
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
				var obj = Make (Custom (owner, outlet));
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
			// Tables, outlines, text and collection views sit in a scroll view in a nib, and a scroll view holds a document view.
			if (made is NSTableView || made is NSTextView || made is NSCollectionView)
				new NSScrollView ().DocumentView = (NSView) made;
			else if (made is NSScrollView scrollView)
				scrollView.DocumentView = new NSView { AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable };
			return made;
		}

		// A nib's .xib in the bundle's resources, where one ships, describes objects of the nib. Called
		// before the owner's outlets are filled, it gives each empty outlet it names the object it
		// describes, made as a nib makes it and put into the top view: a menu with its items (the main
		// menu whole), a button of its type and state (radio buttons that send one action are a group:
		// choosing one turns the others off), a table with its columns, a view with its subviews in
		// their order and its tag, each with the action it sends up the responder chain (target -1), to
		// the owner (-2) or to another object of the nib. Called again once they are filled, it gives a
		// popover outlet its content. The main nib's objects are its owner and the shared document controller.
		internal static void Connect (NSObject owner, string nibName, NSView topView = null)
		{
			var xib = Xib (nibName);
			if (xib == null)
				return;
			var made = new Dictionary<XElement, NSObject> ();
			var main = xib.Descendants ("menu").FirstOrDefault (e => (string) e.Attribute ("systemMenu") == "main");
			if (main != null)
				NSApplication.SharedApplication.MainMenu = (NSMenu) Made (xib, main, typeof (NSMenu), made, owner);
			foreach (var element in xib.Descendants ("customObject")) {
				var instance = Instance (element, owner);
				foreach (var outlet in (instance == null ? null : element.Element ("connections")?.Elements ("outlet")) ?? Enumerable.Empty<XElement> ()) {
					var destination = Find (xib, (string) outlet.Attribute ("destination"));
					var property = instance.GetType ().GetProperty ((string) outlet.Attribute ("property"), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					if (destination == null || property == null)
						continue;
					var value = property.GetValue (instance);
					if (value == null && destination.Name != "popover" && property.GetSetMethod (true) != null) {
						property.SetValue (instance, value = Made (xib, destination, property.PropertyType, made, owner));
						if (value is NSView view && (view.EnclosingScrollView ?? view).Superview == null)
							topView?.AddSubview (view.EnclosingScrollView ?? view);
					}
					if (value is NSPopover popover && popover.ContentViewController == null && destination.Name == "popover") {
						// A popover shows its content view controller's view, of the class the xib names.
						var controller = Find (xib, Outlet (destination, "contentViewController"));
						var content = Make (Registered ((string) Find (xib, Outlet (controller, "view"))?.Attribute ("customClass"))) as NSView;
						if (content != null) {
							Load (content, content, owner);
							popover.ContentViewController = new NSViewController { View = content };
						}
					}
				}
			}
			foreach (var group in made.Where (m => m.Value is NSButton && (string) m.Key.Element ("buttonCell")?.Attribute ("type") == "radio")
					.GroupBy (m => (string) m.Key.Element ("connections")?.Element ("action")?.Attribute ("selector")).Where (g => g.Key != null)) {
				var radios = group.Select (m => (NSButton) m.Value).ToArray ();
				foreach (var radio in radios)
					radio.Activated += (sender, e) => {
						foreach (var other in radios)
							other.State = other == sender ? NSCellStateValue.On : NSCellStateValue.Off;
					};
			}
		}

		// The object a xib element describes, made once for each element of the nib.
		static NSObject Made (XDocument xib, XElement element, Type type, Dictionary<XElement, NSObject> made, NSObject owner)
		{
			if (made.TryGetValue (element, out var obj))
				return obj;
			// A view among another's subviews is made with that view, its subviews in their order.
			if (element.Parent?.Name == "subviews") {
				Made (xib, element.Parent.Parent, typeof (NSView), made, owner);
				if (made.TryGetValue (element, out obj))
					return obj;
			}
			made [element] = obj = (string) element.Attribute ("isSeparatorItem") == "YES" ? NSMenuItem.SeparatorItem
				: Make (Registered ((string) element.Attribute ("customClass")) ?? type);
			var cell = element.Element ("buttonCell");
			switch (obj) {
			case NSMenu menu:
				menu.Title = (string) element.Attribute ("title") ?? "";
				foreach (var item in element.Element ("items")?.Elements ("menuItem") ?? Enumerable.Empty<XElement> ())
					menu.AddItem ((NSMenuItem) Made (xib, item, typeof (NSMenuItem), made, owner));
				break;
			case NSMenuItem item:
				item.Title = (string) element.Attribute ("title") ?? "";
				if (element.Element ("menu") != null)
					item.Submenu = (NSMenu) Made (xib, element.Element ("menu"), typeof (NSMenu), made, owner);
				break;
			case NSButton button when cell != null:
				if ((string) cell.Attribute ("type") == "radio" || (string) cell.Attribute ("type") == "check")
					button.SetButtonType ((string) cell.Attribute ("type") == "radio" ? NSButtonType.Radio : NSButtonType.Switch);
				if ((string) cell.Attribute ("state") == "on")
					button.State = NSCellStateValue.On;
				break;
			case NSTableView table:
				foreach (var column in element.Element ("tableColumns")?.Elements ("tableColumn") ?? Enumerable.Empty<XElement> ())
					table.AddColumn (new NSTableColumn ((string) column.Attribute ("identifier")));
				break;
			}
			if (obj is NSView parent) {
				foreach (var subview in element.Element ("subviews")?.Elements () ?? Enumerable.Empty<XElement> ())
					parent.AddSubview ((NSView) Made (xib, subview, subview.Name == "button" ? typeof (NSButton) : typeof (NSView), made, owner));
				if (element.Attribute ("tag") != null)
					parent.Tag = (int) element.Attribute ("tag");
			}
			var action = element.Element ("connections")?.Element ("action");
			if (action != null) {
				var selector = new Selector ((string) action.Attribute ("selector"));
				var id = (string) action.Attribute ("target");
				var target = id == "-1" ? null : id == "-2" ? owner : Instance (Find (xib, id), owner);
				if (obj is NSMenuItem item) {
					item.Action = selector;
					item.Target = target;
				} else if (obj is NSControl control) {
					control.Action = selector;
					control.Target = target;
				}
			}
			return obj;
		}

		// The object a nib's custom object stands for: its owner, or the shared document controller
		// (the main nib makes it).
		static NSObject Instance (XElement element, NSObject owner)
		{
			var type = Registered ((string) element?.Attribute ("customClass"));
			if (type == null)
				return null;
			if (type.IsInstanceOfType (owner))
				return owner;
			return typeof (NSDocumentController).IsAssignableFrom (type) && type.IsInstanceOfType (NSDocumentController.SharedDocumentController) ? NSDocumentController.SharedDocumentController : null;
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

		// Sends a message to the method the receiver's class exports under the selector; false when it has none.
		internal static bool Send (NSObject receiver, string selector, params object [] arguments)
		{
			var method = receiver?.GetType ().GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault (m => m.GetParameters ().Length == arguments.Length && m.GetCustomAttributes<ExportAttribute> (true).Any (a => a.Selector == selector));
			if (method == null)
				return false;
			Call (method, receiver, arguments);
			return true;
		}

		static XElement Find (XDocument xib, string id) => id == null ? null : xib.Descendants ().FirstOrDefault (e => (string) e.Attribute ("id") == id);

		static string Outlet (XElement element, string property) =>
			(string) element?.Element ("connections")?.Elements ("outlet").FirstOrDefault (o => (string) o.Attribute ("property") == property)?.Attribute ("destination");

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

		// The class a .xib in the bundle's resources gives the object an outlet of its owner's class connects to,
		// where it names one of the outlet's type; else the outlet's declared type.
		static Dictionary<(string, string), string> customClasses;

		static Type Custom (NSObject owner, PropertyInfo outlet)
		{
			if (customClasses == null) {
				customClasses = new Dictionary<(string, string), string> ();
				var resources = Path.Combine (NSBundle.MainBundle.BundlePath, "Contents", "Resources");
				foreach (var path in Directory.Exists (resources) ? Directory.GetFiles (resources, "*.xib") : new string [0]) {
					var xib = Xib (Path.GetFileNameWithoutExtension (path));
					foreach (var connection in xib.Descendants ("outlet")) {
						var from = (string) connection.Parent?.Parent?.Attribute ("customClass");
						var to = (string) Find (xib, (string) connection.Attribute ("destination"))?.Attribute ("customClass");
						if (from != null && to != null)
							customClasses [(from, (string) connection.Attribute ("property"))] = to;
					}
				}
			}
			var type = customClasses.TryGetValue ((RegisteredName (owner), outlet.Name), out var custom) ? Registered (custom) : null;
			return type != null && outlet.PropertyType.IsAssignableFrom (type) ? type : outlet.PropertyType;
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

		// The class a window nib's .xib names for the window its owner's window outlet connects to; null where it names none.
		internal static Type WindowClass (string nibName)
		{
			var xib = nibName == null ? null : Xib (nibName);
			if (xib == null)
				return null;
			var type = Registered ((string) Find (xib, Outlet (Find (xib, "-2"), "window"))?.Attribute ("customClass"));
			return typeof (NSWindow).IsAssignableFrom (type) ? type : null;
		}

		// A nib's .xib in the bundle's resources, read once; null where none ships.
		static readonly Dictionary<string, XDocument> xibs = new Dictionary<string, XDocument> ();

		static XDocument Xib (string nibName)
		{
			if (!xibs.TryGetValue (nibName, out var xib)) {
				var path = Path.Combine (NSBundle.MainBundle.BundlePath, "Contents", "Resources", nibName + ".xib");
				xibs [nibName] = xib = File.Exists (path) ? XDocument.Load (path) : null;
			}
			return xib;
		}

		// The name an object's class is registered under, as a nib names it.
		static string RegisteredName (NSObject obj) => obj.GetType ().GetCustomAttribute<RegisterAttribute> (false)?.Name ?? obj.GetType ().Name;

		// The frame and the autoresizing a nib's .xib gives each view its owner's outlets connect to.
		internal static void Frames (NSObject owner, string nibName)
		{
			var xib = Xib (nibName);
			if (xib == null)
				return;
			var name = RegisteredName (owner);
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
		// the owner's action method of that name; the application delegate's actions are reached only
		// through the main menu's items that MainMenu.xib connects.
		internal static bool Fire (string name)
		{
			// After the outlet, "/Title" names the button of that title among the views in the view it
			// holds, "[row]", "[row,column]" or "@x,y" says where to click and "=value" what to type or
			// choose (UserInput); an object of that very class comes before one of a subclass.
			var equals = name.IndexOf ('=');
			var value = equals > 0 ? name.Substring (equals + 1) : null;
			name = equals > 0 ? name.Substring (0, equals) : name;
			var slash = name.IndexOf ('/');
			var title = slash > 0 ? name.Substring (slash + 1) : null;
			name = slash > 0 ? name.Substring (0, slash) : name;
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
						return UserInput.Act (title == null ? property.GetValue (owner) : Titled (property.GetValue (owner), title), place, value);
					var action = t.GetMethods (Members).FirstOrDefault (m => m.Name == member && m.GetParameters ().Length == 1 && m.GetCustomAttribute<ActionAttribute> () != null);
					if (action != null && owner != NSApplication.SharedApplication.Delegate) {
						Call (action, owner, new object [] { null });
						return true;
					}
				}
			}
			return false;
		}

		// The button of that title (its line breaks read as spaces) among the views in a view, or in the
		// view a popover or window shows, as a user finds it by what it says.
		static NSButton Titled (object obj, string title)
		{
			var next = new Queue<NSView> ();
			next.Enqueue ((obj as NSPopover)?.ContentViewController?.View ?? (obj as NSWindow)?.ContentView ?? obj as NSView);
			while (next.Count > 0) {
				var view = next.Dequeue ();
				if (view is NSButton button && string.Join (" ", (button.Title ?? "").Split ((char []) null, StringSplitOptions.RemoveEmptyEntries)) == title)
					return button;
				foreach (var subview in view?.Subviews ?? new NSView [0])
					next.Enqueue (subview);
			}
			return null;
		}

		// A control clicks itself; a view that is not one, or whose class handles the mouse itself,
		// gets the mouse going down and up in its middle. A menu item is clicked only in the menu that
		// holds it: one a nib leaves out of its menus (a debug outlet) is reached by no click.
		internal static bool Click (object control)
		{
			switch (control) {
			case NSMenuItem item when item.Menu != null:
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

		// Sends an action as AppKit does: to its target, or else up the chain of the key window's first
		// responder and the views it sits in, the window, its delegate, its controller, its document, the
		// application and its delegate, to the first that has the method.
		internal static void SendAction (Selector action, NSObject target, NSObject sender)
		{
			if (action == null)
				return;
			var app = NSApplication.SharedApplication;
			var window = app?.KeyWindow;
			var controller = window?.WindowController;
			var responders = new List<NSObject> ();
			for (var responder = window?.FirstResponder; responder != null && responder != window; responder = (responder as NSView)?.Superview ?? responder.NextResponder)
				responders.Add (responder);
			var chain = target != null ? new [] { target } : responders.Concat (new NSObject [] { window, window?.Delegate, controller, controller?.Document, app, app?.Delegate, NSDocumentController.SharedDocumentController });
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
