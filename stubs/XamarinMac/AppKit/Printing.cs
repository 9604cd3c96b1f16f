// Stands in for Apple's AppKit framework (NSPrintOperation, NSPrintPanel, NSPrinter) on this host: no printer is attached, so a print panel run on its own is cancelled, and an operation paginates and draws its view's pages while no paper or PDF comes out.
using System;
using System.Linq;
using System.Reflection;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSPrintingOrientation : ulong
	{
		Portrait = 0,
		Landscape = 1,
	}

	[Register ("NSPrinter", true)]
	public class NSPrinter : NSObject
	{
		NSPrinter (string name)
		{
			Name = name;
		}

		public string Name { get; }

		public static NSPrinter PrinterWithName (string name) => new NSPrinter (name);
	}

	public interface INSPrintPanelAccessorizing : ObjCRuntime.INativeObject, IDisposable
	{
	}

	[Register ("NSPrintPanel", true)]
	public class NSPrintPanel : NSObject
	{
		readonly System.Collections.Generic.List<NSViewController> accessoryControllers = new System.Collections.Generic.List<NSViewController> ();

		public NSViewController [] AccessoryControllers () => accessoryControllers.ToArray ();

		public void AddAccessoryController (NSViewController accessoryController) => accessoryControllers.Add (accessoryController);

		public nint RunModalWithPrintInfo (NSPrintInfo printInfo) => 0;
	}

	[Register ("NSPageLayout", true)]
	public class NSPageLayout : NSObject
	{
		// No one answers the page setup sheet here: it is cancelled and the print info stays as it was.
		public nint RunModalWithPrintInfo (NSPrintInfo printInfo) => 0;
	}

	[Register ("NSPrintOperation", true)]
	public class NSPrintOperation : NSObject
	{
		NSPrintOperation (NSView view)
		{
			View = view;
		}

		public NSView View { get; }
		public NSPrintInfo PrintInfo { get; set; } = new NSPrintInfo ();
		public NSPrintPanel PrintPanel { get; set; } = new NSPrintPanel ();
		public bool ShowsPrintPanel { get; set; } = true;
		public nint CurrentPage { get; private set; }

		public static NSPrintOperation CurrentOperation { get; private set; }

		// The operation made last is the current one: views made for it read its print info while they lay out.
		public static NSPrintOperation FromView (NSView view) => CurrentOperation = new NSPrintOperation (view);

		public static NSPrintOperation FromView (NSView view, NSPrintInfo printInfo) => CurrentOperation = new NSPrintOperation (view) { PrintInfo = printInfo };

		// As the print system runs it (its print panel, where shown, answered with Print): the view gives its page
		// range and each page's rect, and each page is drawn with this operation current and a page context; a view
		// that does not know its pages is drawn whole on one page. Nothing is rendered to paper or a file here.
		public bool RunOperation ()
		{
			var context = NSGraphicsContext.CurrentContext;
			CurrentOperation = this;
			NSGraphicsContext.CurrentContext = new NSGraphicsContext ();
			try {
				var range = new NSRange (1, 1);
				var known = View.KnowsPageRange (ref range);
				if (!known)
					range = new NSRange (1, 1);
				for (CurrentPage = range.Location; CurrentPage < range.Location + range.Length; CurrentPage++) {
					View.DrawRect (known ? View.RectForPage (CurrentPage) : View.Bounds);
					View.DrawPageBorder (PrintInfo.PaperSize);
				}
				return true;
			} finally {
				NSGraphicsContext.CurrentContext = context;
			}
		}

		// The sheet runs the operation, and the delegate's method exported under the selector hears how it ran.
		public void RunOperationModal (NSWindow docWindow, NSObject del, Selector didRunSelector, IntPtr contextInfo)
		{
			var success = RunOperation ();
			var method = del?.GetType ().GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault (m => m.GetCustomAttribute<ExportAttribute> ()?.Selector == didRunSelector?.Name);
			method?.Invoke (del, new object [] { (nint) Handle, success, (nint) contextInfo });
		}
	}
}
