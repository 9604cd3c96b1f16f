// Stands in for Apple's AppKit framework (NSAlert) on this host: the alert's text goes to standard error, no one answers,
// so an alert returns its first button (one with a text field takes the next line typed into it first).
using System;
using System.Collections.Generic;
using Foundation;

namespace AppKit
{
	public enum NSAlertStyle : ulong
	{
		Warning,
		Informational,
		Critical,
	}

	[Register ("NSAlert", true)]
	public class NSAlert : NSObject
	{
		readonly List<NSButton> buttons = new List<NSButton> ();

		public string MessageText { get; set; } = "";
		public string InformativeText { get; set; } = "";
		public NSAlertStyle AlertStyle { get; set; }
		public NSView AccessoryView { get; set; }
		public NSImage Icon { get; set; }
		public bool ShowsSuppressionButton { get; set; }
		public NSButton SuppressionButton { get; } = new NSButton ();
		public NSWindow Window { get; } = new NSPanel ();
		public NSButton [] Buttons => buttons.ToArray ();

		public static NSAlert WithMessage (string message, string defaultButton, string alternateButton, string otherButton, string full)
		{
			var alert = new NSAlert { MessageText = message, InformativeText = full };
			foreach (var title in new [] { defaultButton, alternateButton, otherButton })
				if (title != null)
					alert.AddButton (title);
			return alert;
		}

		public NSButton AddButton (string title)
		{
			var button = new NSButton { Title = title, Tag = 1000 + buttons.Count };
			buttons.Add (button);
			return button;
		}

		// An alert with a text field takes the next line typed into the field, as a file panel takes its path,
		// and its first button answers; with no line left it is cancelled, by its last button.
		public nint RunModal ()
		{
			Console.Error.WriteLine ("Alert: " + MessageText + (string.IsNullOrEmpty (InformativeText) ? "" : " " + InformativeText));
			if (AccessoryView is NSTextField field) {
				var line = NSApplication.NextLine ();
				if (line == null)
					return 999 + Math.Max (buttons.Count, 1);
				field.StringValue = line;
			}
			return 1000;
		}

		public nint RunSheetModal (NSWindow window) => RunModal ();

		public void BeginSheet (NSWindow window, Action<nint> onEnded) => onEnded?.Invoke (RunModal ());
	}
}
