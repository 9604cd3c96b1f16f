// Stands in for Apple's AppKit framework (NSPrintOperation, NSPrintPanel, NSPrinter) on this host: no printer is attached, so a print panel is cancelled and an operation prints nothing.
using System;
using Foundation;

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

	[Register ("NSPrintPanel", true)]
	public class NSPrintPanel : NSObject
	{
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
		public bool ShowsPrintPanel { get; set; } = true;
		public nint CurrentPage { get; private set; }

		public static NSPrintOperation CurrentOperation { get; private set; }

		public static NSPrintOperation FromView (NSView view) => new NSPrintOperation (view);

		public bool RunOperation () => false;
	}
}
