// Stands in for Apple's AppKit framework (string attributes, paragraph styles, string drawing and measuring) on this host: nothing is drawn; text is measured with a fixed average glyph width.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSUnderlineStyle : long
	{
		None = 0,
		Single = 1,
		Thick = 2,
		Double = 9,
	}

	public enum NSUnderlinePattern : long
	{
		Solid = 0,
		Dot = 0x100,
		Dash = 0x200,
		DashDot = 0x300,
		DashDotDot = 0x400,
	}

	public enum NSLigatureType : long
	{
		None,
		Default,
		All,
	}

	public enum NSTextLayoutOrientation : long
	{
		Horizontal,
		Vertical,
	}

	public enum NSSpellingState : long
	{
		None = 0,
		Spelling = 1,
		Grammar = 2,
	}

	public enum NSWritingDirection : long
	{
		Natural = -1,
		LeftToRight = 0,
		RightToLeft = 1,
	}

	[Flags]
	public enum NSStringDrawingOptions : ulong
	{
		UsesLineFragmentOrigin = 1,
		UsesFontLeading = 2,
		DisableScreenFontSubstitution = 4,
		UsesDeviceMetrics = 8,
		OneShot = 16,
		TruncatesLastVisibleLine = 32,
	}

	public static class NSStringAttributeKey
	{
		public static NSString Font { get; } = new NSString ("NSFont");
		public static NSString ForegroundColor { get; } = new NSString ("NSColor");
		public static NSString BackgroundColor { get; } = new NSString ("NSBackgroundColor");
		public static NSString ParagraphStyle { get; } = new NSString ("NSParagraphStyle");
		public static NSString UnderlineStyle { get; } = new NSString ("NSUnderline");
		public static NSString StrikethroughStyle { get; } = new NSString ("NSStrikethrough");
		public static NSString Link { get; } = new NSString ("NSLink");
	}

	[Register ("NSShadow", true)]
	public class NSShadow : NSObject
	{
	}

	[Register ("NSTextAttachment", true)]
	public class NSTextAttachment : NSObject
	{
	}

	[Register ("NSGlyphInfo", true)]
	public class NSGlyphInfo : NSObject
	{
	}

	[Register ("NSTextAlternatives", true)]
	public class NSTextAlternatives : NSObject
	{
	}

	[Register ("NSParagraphStyle", true)]
	public class NSParagraphStyle : NSObject
	{
		/// <summary>
		/// Each read gives a new, settable style. AppKit returns one shared default, whose
		/// properties only NSMutableParagraphStyle can change.
		/// </summary>
		public static NSParagraphStyle Default => new NSParagraphStyle ();

		public virtual NSTextAlignment Alignment { get; set; } = NSTextAlignment.Natural;
		public virtual NSLineBreakMode LineBreakMode { get; set; }
		public virtual nfloat LineSpacing { get; set; }
		public virtual nfloat ParagraphSpacing { get; set; }
		public virtual nfloat HeadIndent { get; set; }
		public virtual nfloat TailIndent { get; set; }
		public virtual nfloat FirstLineHeadIndent { get; set; }
		public virtual nfloat MinimumLineHeight { get; set; }
		public virtual nfloat MaximumLineHeight { get; set; }
		public virtual nfloat LineHeightMultiple { get; set; }
		public virtual NSWritingDirection BaseWritingDirection { get; set; } = NSWritingDirection.Natural;
	}

	[Register ("NSMutableParagraphStyle", true)]
	public class NSMutableParagraphStyle : NSParagraphStyle
	{
	}

	// Typed string attributes over the dictionary an attributed string keeps.
	public class NSStringAttributes
	{
		public NSStringAttributes ()
		{
		}

		public NSStringAttributes (NSDictionary dictionary)
		{
			if (dictionary != null)
				foreach (var entry in dictionary)
					Dictionary.Add (entry.Key, entry.Value);
		}

		public NSMutableDictionary Dictionary { get; } = new NSMutableDictionary ();

		T Get<T> (NSString key) where T : NSObject => Dictionary.ContainsKey (key) ? Dictionary [key] as T : null;

		void Set (NSString key, NSObject value)
		{
			if (value == null)
				Dictionary.Remove (key);
			else
				Dictionary.Add (key, value);
		}

		public NSFont Font { get => Get<NSFont> (NSStringAttributeKey.Font); set => Set (NSStringAttributeKey.Font, value); }
		public NSColor ForegroundColor { get => Get<NSColor> (NSStringAttributeKey.ForegroundColor); set => Set (NSStringAttributeKey.ForegroundColor, value); }
		public NSColor BackgroundColor { get => Get<NSColor> (NSStringAttributeKey.BackgroundColor); set => Set (NSStringAttributeKey.BackgroundColor, value); }
		public NSParagraphStyle ParagraphStyle { get => Get<NSParagraphStyle> (NSStringAttributeKey.ParagraphStyle); set => Set (NSStringAttributeKey.ParagraphStyle, value); }
		public NSUrl Link { get => Get<NSUrl> (NSStringAttributeKey.Link); set => Set (NSStringAttributeKey.Link, value); }

		public int? UnderlineStyle {
			get => Get<NSNumber> (NSStringAttributeKey.UnderlineStyle)?.Int32Value;
			set => Set (NSStringAttributeKey.UnderlineStyle, value.HasValue ? new NSNumber (value.Value) : null);
		}

		public int? StrikethroughStyle {
			get => Get<NSNumber> (NSStringAttributeKey.StrikethroughStyle)?.Int32Value;
			set => Set (NSStringAttributeKey.StrikethroughStyle, value.HasValue ? new NSNumber (value.Value) : null);
		}

		/// <summary>
		/// byWord is ignored here and in the strikethrough setter below. In AppKit it adds the
		/// by-word mask, so only words are underlined or struck through, not the spaces between
		/// them.
		/// </summary>
		public void SetUnderlineStyle (NSUnderlineStyle style, NSUnderlinePattern pattern, bool byWord) => UnderlineStyle = (int) style | (int) pattern;

		public void SetStrikethroughStyle (NSUnderlineStyle style, NSUnderlinePattern pattern, bool byWord) => StrikethroughStyle = (int) style | (int) pattern;
	}

	// No glyphs are laid out here: a line is as high as 1.2 times the font size and a character
	// as wide as 0.55 times it; text wraps at the width given.
	internal static class TextMetrics
	{
		public static CGSize Measure (string text, NSFont font, nfloat maxWidth)
		{
			var size = (double) (font?.PointSize ?? NSFont.SystemFontSize);
			var charWidth = size * 0.55;
			var lineHeight = size * 1.2;
			double width = 0, height = 0;
			foreach (var line in (text ?? "").Split ('\n')) {
				var lineWidth = line.Length * charWidth;
				var lines = maxWidth > 0 && lineWidth > (double) maxWidth ? Math.Ceiling (lineWidth / (double) maxWidth) : 1;
				width = Math.Max (width, maxWidth > 0 ? Math.Min (lineWidth, (double) maxWidth) : lineWidth);
				height += lines * lineHeight;
			}
			return new CGSize (width, height);
		}

		public static NSFont FontOf (NSDictionary attributes) =>
			attributes != null && attributes.ContainsKey (NSStringAttributeKey.Font) ? attributes [NSStringAttributeKey.Font] as NSFont : null;
	}

	public static class NSStringDrawing
	{
		/// <summary>
		/// With no font in the attributes, the size comes from NSFont.SystemFontSize. AppKit
		/// measures such text in 12-point Helvetica.
		/// </summary>
		public static CGSize StringSize (this string str, NSDictionary attributes) => TextMetrics.Measure (str, TextMetrics.FontOf (attributes), 0);

		public static CGSize StringSize (this string str, NSStringAttributes attributes) => StringSize (str, attributes?.Dictionary);

		public static CGSize StringSize (this NSString str, NSDictionary attributes) => StringSize ((string) str, attributes);

		public static CGSize StringSize (this NSString str, NSStringAttributes attributes) => StringSize ((string) str, attributes?.Dictionary);

		public static void DrawAtPoint (this string str, CGPoint point, NSDictionary attributes)
		{
		}

		public static void DrawAtPoint (this string str, CGPoint point, NSStringAttributes attributes)
		{
		}

		public static void DrawInRect (this string str, CGRect rect, NSDictionary attributes)
		{
		}

		public static void DrawInRect (this string str, CGRect rect, NSStringAttributes attributes)
		{
		}
	}

	public static class NSStringDrawing_NSAttributedString
	{
		public static CGSize GetSize (this NSAttributedString This) => This.Size;

		public static void DrawAtPoint (this NSAttributedString This, CGPoint point)
		{
		}

		public static void DrawInRect (this NSAttributedString This, CGRect rect)
		{
		}
	}
}
