// Stands in for Apple's AppKit and Foundation text types (NSAttributedString, NSRange) on this host.
using System;
using Foundation;

namespace Foundation
{
	public struct NSRange
	{
		public nint Location;
		public nint Length;

		public NSRange (nint start, nint len)
		{
			Location = start;
			Length = len;
		}

		public static readonly NSRange NotFound = new NSRange (nint.MaxValue, 0);
	}

	[Register ("NSAttributedString", true)]
	public class NSAttributedString : NSObject
	{
		public NSAttributedString (string str)
		{
			Value = str ?? "";
		}

		public NSAttributedString (string str, NSDictionary attributes) : this (str)
		{
			Attributes = attributes;
		}

		public string Value { get; protected set; }
		public NSDictionary Attributes { get; }
		public nint Length => Value.Length;

		public override string Description => Value;
	}

	[Register ("NSMutableAttributedString", true)]
	public class NSMutableAttributedString : NSAttributedString
	{
		public NSMutableAttributedString (string str) : base (str)
		{
		}

		public void Append (NSAttributedString attrString) => Value += attrString?.Value;
	}
}

namespace AppKit
{
	[Register ("NSPrintInfo", true)]
	public class NSPrintInfo : NSObject
	{
		public static NSPrintInfo SharedPrintInfo { get; set; } = new NSPrintInfo ();
		public CoreGraphics.CGSize PaperSize { get; set; } = new CoreGraphics.CGSize (612, 792);
		public nfloat LeftMargin { get; set; } = 72;
		public nfloat RightMargin { get; set; } = 72;
		public nfloat TopMargin { get; set; } = 72;
		public nfloat BottomMargin { get; set; } = 72;
		public NSPrintingOrientation Orientation { get; set; }
		public NSPrinter Printer { get; set; }
		public NSMutableDictionary PrintSettings { get; } = new NSMutableDictionary ();
		public bool SelectionOnly { get; set; }
	}

	[Register ("NSSavePanel", true)]
	public class NSSavePanel : NSPanel
	{
		public static NSSavePanel SavePanel => new NSSavePanel ();
		public NSUrl Url { get; set; }
		public NSUrl DirectoryUrl { get; set; }
		public string NameFieldStringValue { get; set; }
		public string Prompt { get; set; }
		public string Message { get; set; }
		public string [] AllowedFileTypes { get; set; }
		public bool CanCreateDirectories { get; set; }
		public bool AllowsOtherFileTypes { get; set; }

		// No one answers a panel on this host: it is cancelled.
		public virtual nint RunModal () => 0;

		public void BeginSheet (NSWindow window, Action<nint> onComplete) => onComplete?.Invoke (RunModal ());
	}

	[Register ("NSOpenPanel", true)]
	public class NSOpenPanel : NSSavePanel
	{
		public static NSOpenPanel OpenPanel => new NSOpenPanel ();
		public bool CanChooseFiles { get; set; } = true;
		public bool CanChooseDirectories { get; set; }
		public bool AllowsMultipleSelection { get; set; }
		public NSUrl [] Urls => Url == null ? new NSUrl [0] : new [] { Url };
	}
}
