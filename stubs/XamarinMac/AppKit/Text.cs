// Stands in for Apple's AppKit and Foundation text types (NSAttributedString, NSRange) on this host.
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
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

		public NSAttributedString (string str, NSStringAttributes attributes) : this (str, attributes?.Dictionary)
		{
		}

		public NSAttributedString (string str, CoreText.CTStringAttributes attributes) : this (str, attributes?.Dictionary)
		{
		}

		/// <summary>
		/// Only the font, foreground and background colours, paragraph style, link and the
		/// underline and strikethrough styles are kept in this stub; the other arguments are
		/// dropped, unlike the Xamarin.Mac constructor, which sets each given attribute.
		/// </summary>
		public NSAttributedString (string str, NSFont font = null, NSColor foregroundColor = null, NSColor backgroundColor = null, NSColor strokeColor = null, NSColor underlineColor = null, NSColor strikethroughColor = null, NSUnderlineStyle underlineStyle = NSUnderlineStyle.None, NSUnderlineStyle strikethroughStyle = NSUnderlineStyle.None, NSParagraphStyle paragraphStyle = null, float strokeWidth = 0, NSShadow shadow = null, NSUrl link = null, bool superscript = false, NSTextAttachment attachment = null, NSLigatureType ligature = NSLigatureType.Default, float baselineOffset = 0, float kerningAdjustment = 0, float obliqueness = 0, float expansion = 0, NSCursor cursor = null, string toolTip = null, int characterShape = 0, NSGlyphInfo glyphInfo = null, NSArray writingDirection = null, bool markedClauseSegment = false, NSTextLayoutOrientation verticalGlyphForm = NSTextLayoutOrientation.Horizontal, NSTextAlternatives textAlternatives = null, NSSpellingState spellingState = NSSpellingState.None)
			: this (str, new NSStringAttributes {
				Font = font,
				ForegroundColor = foregroundColor,
				BackgroundColor = backgroundColor,
				ParagraphStyle = paragraphStyle,
				Link = link,
				UnderlineStyle = underlineStyle == NSUnderlineStyle.None ? null : (int) underlineStyle,
				StrikethroughStyle = strikethroughStyle == NSUnderlineStyle.None ? null : (int) strikethroughStyle,
			})
		{
		}

		public string Value { get; protected set; }
		public NSDictionary Attributes { get; }
		public nint Length => Value.Length;

		public CGSize Size => TextMetrics.Measure (Value, TextMetrics.FontOf (Attributes), 0);

		public CGRect BoundingRectWithSize (CGSize size, NSStringDrawingOptions options) => new CGRect (CGPoint.Empty, TextMetrics.Measure (Value, TextMetrics.FontOf (Attributes), size.Width));

		public void DrawInRect (CGRect rect)
		{
		}

		public override string Description => Value;
	}

	[Register ("NSMutableAttributedString", true)]
	public class NSMutableAttributedString : NSAttributedString
	{
		readonly List<(NSString Key, NSObject Value, NSRange Range)> ranges = new List<(NSString, NSObject, NSRange)> ();

		public NSMutableAttributedString () : base ("")
		{
		}

		public NSMutableAttributedString (string str) : base (str)
		{
		}

		public NSMutableAttributedString (string str, NSDictionary attributes) : base (str, attributes)
		{
		}

		public NSMutableAttributedString (string str, NSStringAttributes attributes) : base (str, attributes)
		{
		}

		public NSMutableAttributedString (string str, CoreText.CTStringAttributes attributes) : base (str, attributes)
		{
		}

		/// <summary>
		/// A new copy is returned on each read in this stub, so edits to it leave this string
		/// unchanged, unlike AppKit, where the mutable string is live.
		/// </summary>
		public NSMutableString MutableString => new NSMutableString (Value);

		/// <summary>
		/// Only the text is appended here; the appended string's attributes are lost, unlike
		/// AppKit.
		/// </summary>
		public void Append (NSAttributedString attrString) => Value += attrString?.Value;

		public void AddAttribute (NSString attributeName, NSObject value, NSRange range) => ranges.Add ((attributeName, value, range));

		public void BeginEditing ()
		{
		}

		public void EndEditing ()
		{
		}
	}
}

namespace AppKit
{
	public enum NSPrintingPaginationMode : ulong
	{
		Auto,
		Fit,
		Clip,
	}

	[Register ("NSPrintInfo", true)]
	public class NSPrintInfo : NSObject
	{
		// The attribute dictionary of a print info: a print info made from it copies its owner's settings.
		sealed class AttributeDictionary : NSMutableDictionary
		{
			internal NSPrintInfo Owner;
		}

		public NSPrintInfo ()
		{
			Dictionary = new AttributeDictionary { Owner = this };
		}

		public NSPrintInfo (NSDictionary attributes) : this ()
		{
			if (attributes is AttributeDictionary { Owner: var from }) {
				PaperName = from.PaperName;
				PaperSize = from.PaperSize;
				LeftMargin = from.LeftMargin;
				RightMargin = from.RightMargin;
				TopMargin = from.TopMargin;
				BottomMargin = from.BottomMargin;
				Orientation = from.Orientation;
				ScalingFactor = from.ScalingFactor;
				HorizontallyCentered = from.HorizontallyCentered;
				VerticallyCentered = from.VerticallyCentered;
				HorizontalPagination = from.HorizontalPagination;
				VerticalPagination = from.VerticalPagination;
				JobDisposition = from.JobDisposition;
				Printer = from.Printer;
			}
			if (attributes != null)
				foreach (var entry in attributes)
					Dictionary.Add (entry.Key, entry.Value);
		}

		public static NSPrintInfo SharedPrintInfo { get; set; } = new NSPrintInfo ();
		public NSMutableDictionary Dictionary { get; }
		public string PaperName { get; set; } = "na-letter";
		public CoreGraphics.CGSize PaperSize { get; set; } = new CoreGraphics.CGSize (612, 792);
		public nfloat LeftMargin { get; set; } = 72;
		public nfloat RightMargin { get; set; } = 72;
		public nfloat TopMargin { get; set; } = 72;
		public nfloat BottomMargin { get; set; } = 72;
		public nfloat ScalingFactor { get; set; } = 1;
		public bool HorizontallyCentered { get; set; } = true;
		public bool VerticallyCentered { get; set; } = true;
		public NSPrintingPaginationMode HorizontalPagination { get; set; } = NSPrintingPaginationMode.Clip;
		public NSPrintingPaginationMode VerticalPagination { get; set; }
		public string JobDisposition { get; set; } = "NSPrintSpoolJob";
		public NSPrintingOrientation Orientation { get; set; }
		public NSPrinter Printer { get; set; }
		public NSMutableDictionary PrintSettings { get; } = new NSMutableDictionary ();
		public bool SelectionOnly { get; set; }

		// No printer driver reports its margins here: the paper is printable but for a quarter inch a side.
		public CoreGraphics.CGRect ImageablePageBounds => new CoreGraphics.CGRect (18, 18, PaperSize.Width - 36, PaperSize.Height - 36);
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
		public UniformTypeIdentifiers.UTType [] AllowedContentTypes { get; set; }
		public bool CanCreateDirectories { get; set; }
		public bool AllowsOtherFileTypes { get; set; }
		public NSView AccessoryView { get; set; }

		// No one answers a panel on this host: it is cancelled.
		// The user types the file's path on standard input; an empty line cancels.
		public virtual nint RunModal ()
		{
			var path = NSApplication.NextLine ();
			if (string.IsNullOrEmpty (path))
				return 0;
			// A save panel gives a name without one of its file types the first of them, as the host's panel does.
			if (!(this is NSOpenPanel) && !AllowsOtherFileTypes && AllowedFileTypes?.Length > 0
				&& !AllowedFileTypes.Any (type => path.EndsWith ("." + type, StringComparison.OrdinalIgnoreCase)))
				path += "." + AllowedFileTypes [0];
			Url = NSUrl.FromFilename (Path.GetFullPath (path));
			return 1;
		}

		/// <summary>
		/// The handler runs before this returns in this stub, unlike AppKit, where the sheet is
		/// shown and the handler is called later.
		/// </summary>
		public void BeginSheet (NSWindow window, Action<nint> onComplete) => onComplete?.Invoke (RunModal ());
	}

	[Register ("NSOpenPanel", true)]
	public class NSOpenPanel : NSSavePanel
	{
		public static NSOpenPanel OpenPanel => new NSOpenPanel ();
		public bool CanChooseFiles { get; set; } = true;
		public bool CanChooseDirectories { get; set; }
		public bool AllowsMultipleSelection { get; set; }
		/// <summary>
		/// At most one URL is given here, even with AllowsMultipleSelection, unlike AppKit, where
		/// several chosen files give several URLs.
		/// </summary>
		public NSUrl [] Urls => Url == null ? new NSUrl [0] : new [] { Url };
	}
}
