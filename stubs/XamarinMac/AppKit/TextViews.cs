// Stands in for Apple's AppKit framework (NSTextView and its text system, NSTextFieldDelegate, NSFontManager, NSColorPanel) on this host: text is kept, layout is measured with a fixed average glyph width, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	[Register ("NSTextView", true)]
	public class NSTextView : NSText
	{
		public NSTextView ()
		{
		}

		public NSTextView (CGRect frameRect) : base (frameRect)
		{
		}

		public NSTextView (CGRect frameRect, NSTextContainer container) : base (frameRect)
		{
			TextContainer = container;
		}

		protected NSTextView (NSObjectFlag t) : base (t)
		{
		}

		protected internal NSTextView (NativeHandle handle) : base (handle)
		{
		}

		public NSTextView (NSCoder coder) : base (coder)
		{
		}

		public virtual NSTextContainer TextContainer { get; set; } = new NSTextContainer ();
		/// <summary>
		/// A new storage is built from Value, with no attributes, each time this is read, so
		/// changes made to it never reach the view. AppKit's text view keeps one storage that holds
		/// its text.
		/// </summary>
		public virtual NSTextStorage TextStorage => new NSTextStorage (Value, (NSDictionary) null);
		public virtual bool AutomaticSpellingCorrectionEnabled { get; set; }
		public virtual bool ContinuousSpellCheckingEnabled { get; set; }
		public virtual bool GrammarCheckingEnabled { get; set; }
		public virtual bool AutomaticQuoteSubstitutionEnabled { get; set; }
		public virtual bool AutomaticDashSubstitutionEnabled { get; set; }
		public virtual bool AutomaticLinkDetectionEnabled { get; set; }
		public virtual bool AllowsUndo { get; set; }
		public virtual NSDictionary TypingAttributes { get; set; }

		public event EventHandler TextDidChange;

		/// <summary>
		/// Only X counts here, as if all text sat on one line of glyphs as wide as x. AppKit takes
		/// a point in screen coordinates.
		/// </summary>
		public virtual nuint CharacterIndex (CGPoint point)
		{
			var width = (double) TextMetrics.Measure ("x", Font, 0).Width;
			var index = (long) Math.Max (0, Math.Floor ((double) point.X / width));
			return (nuint) Math.Min (index, (Value ?? "").Length);
		}

		public virtual void InsertText (NSObject insertString)
		{
			var range = SelectedRange;
			var text = Value ?? "";
			var start = (int) Math.Min (Math.Max (0, (long) range.Location), text.Length);
			var length = (int) Math.Min (Math.Max (0, (long) range.Length), text.Length - start);
			var inserted = insertString?.ToString () ?? "";
			Value = text.Substring (0, start) + inserted + text.Substring (start + length);
			SelectedRange = new NSRange (start + inserted.Length, 0);
			TextDidChange?.Invoke (this, EventArgs.Empty);
		}
	}

	[Register ("NSTextStorage", true)]
	public class NSTextStorage : NSMutableAttributedString
	{
		readonly List<NSLayoutManager> layoutManagers = new List<NSLayoutManager> ();

		public NSTextStorage () : base ("")
		{
		}

		public NSTextStorage (string str) : base (str)
		{
		}

		public NSTextStorage (string str, NSDictionary attributes) : base (str, attributes)
		{
		}

		public NSLayoutManager [] LayoutManagers => layoutManagers.ToArray ();

		public void AddLayoutManager (NSLayoutManager aLayoutManager)
		{
			layoutManagers.Add (aLayoutManager);
			aLayoutManager.TextStorage = this;
		}

		public void RemoveLayoutManager (NSLayoutManager aLayoutManager) => layoutManagers.Remove (aLayoutManager);
	}

	[Register ("NSTextContainer", true)]
	public class NSTextContainer : NSObject
	{
		public NSTextContainer ()
		{
		}

		public NSTextContainer (CGSize size)
		{
			Size = size;
		}

		public static NSTextContainer FromContainerSize (CGSize containerSize) => new NSTextContainer (containerSize);

		public CGSize Size { get; set; } = new CGSize (10000000, 10000000);
		public nfloat LineFragmentPadding { get; set; } = 5;
		public bool WidthTracksTextView { get; set; } = true;
		public bool HeightTracksTextView { get; set; }
	}

	// Lays the storage's text out in its container: all of it fits, wrapped at the container's width.
	[Register ("NSLayoutManager", true)]
	public class NSLayoutManager : NSObject
	{
		readonly List<NSTextContainer> containers = new List<NSTextContainer> ();

		public NSTextStorage TextStorage { get; internal set; }

		public NSTextContainer [] TextContainers => containers.ToArray ();

		public void AddTextContainer (NSTextContainer container) => containers.Add (container);

		public NSRange GetGlyphRange (NSTextContainer container) => new NSRange (0, TextStorage?.Length ?? 0);

		public CGRect GetUsedRect (NSTextContainer container) =>
			new CGRect (CGPoint.Empty, TextMetrics.Measure (TextStorage?.Value, TextMetrics.FontOf (TextStorage?.Attributes), container.Size.Width));
	}

	[Register ("NSTextFieldDelegate", false)]
	[Model]
	[Protocol]
	public class NSTextFieldDelegate : NSObject
	{
		public NSTextFieldDelegate ()
		{
		}

		protected NSTextFieldDelegate (NSObjectFlag t) : base (t)
		{
		}

		protected internal NSTextFieldDelegate (NativeHandle handle) : base (handle)
		{
		}

		public virtual bool DoCommandBySelector (NSControl control, NSTextView textView, Selector commandSelector) => false;

		public virtual void Changed (NSNotification notification)
		{
		}

		public virtual void EditingBegan (NSNotification notification)
		{
		}

		public virtual void EditingEnded (NSNotification notification)
		{
		}
	}

	public enum NSTextFieldBezelStyle : ulong
	{
		Square,
		Rounded,
	}

	[Flags]
	public enum NSFontTraitMask : ulong
	{
		Italic = 1,
		Bold = 2,
		Unbold = 4,
		NonStandardCharacterSet = 8,
		Narrow = 0x10,
		Expanded = 0x20,
		Condensed = 0x40,
		SmallCaps = 0x80,
		Poster = 0x100,
		Compressed = 0x200,
		FixedPitch = 0x400,
		Unitalic = 0x1000000,
	}

	[Register ("NSFontManager", true)]
	public class NSFontManager : NSObject
	{
		public static NSFontManager SharedFontManager { get; } = new NSFontManager ();

		// The families this host offers are the ones the code asks for by name.
		public string [] AvailableFontFamilies => new [] { "Arial", "Calibri", "Courier New", "Georgia", "Helvetica", "Helvetica Neue", "Tahoma", "Times New Roman", "Verdana" };

		/// <summary>
		/// The weight is ignored here, and the font is looked up by the family name with -Bold and
		/// -Italic appended. AppKit picks a member of the family by its traits and weight.
		/// </summary>
		public NSFont FontWithFamily (string family, NSFontTraitMask traits, nint weight, nfloat size) =>
			family == null ? null : NSFont.FromFontName (family + ((traits & NSFontTraitMask.Bold) != 0 ? "-Bold" : "") + ((traits & NSFontTraitMask.Italic) != 0 ? "-Italic" : ""), size);

		public NSFontTraitMask TraitsOfFont (NSFont font)
		{
			NSFontTraitMask traits = 0;
			if (font?.FontName?.Contains ("Bold") == true)
				traits |= NSFontTraitMask.Bold;
			if (font?.FontName?.Contains ("Italic") == true)
				traits |= NSFontTraitMask.Italic;
			return traits;
		}
	}

	[Register ("NSColorPanel", true)]
	public class NSColorPanel : NSPanel
	{
		static NSColorPanel shared;

		public static NSColorPanel SharedColorPanel => shared ??= new NSColorPanel ();

		public static bool SharedColorPanelExists => shared != null;

		public virtual NSColor Color { get; set; } = NSColor.White;
		public virtual bool ShowsAlpha { get; set; }
		public virtual bool Continuous { get; set; } = true;

		/// <summary>
		/// The target and the action are dropped, so a change of color sends nothing. AppKit's
		/// panel sends the action to the target.
		/// </summary>
		public virtual void SetTarget (NSObject target)
		{
		}

		public virtual void SetAction (Selector action)
		{
		}
	}
}
