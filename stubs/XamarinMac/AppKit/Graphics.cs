// Stands in for Apple's AppKit framework (NSColor, NSColorSpace, NSImage and its representations, NSCursor, NSFont) on this host; nothing is drawn.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	[Register ("NSColor", true)]
	public class NSColor : NSObject
	{
		NSColor (nfloat r, nfloat g, nfloat b, nfloat a)
		{
			RedComponent = r;
			GreenComponent = g;
			BlueComponent = b;
			AlphaComponent = a;
		}

		public nfloat RedComponent { get; }
		public nfloat GreenComponent { get; }
		public nfloat BlueComponent { get; }
		public nfloat AlphaComponent { get; }

		public static NSColor FromRgba (nfloat red, nfloat green, nfloat blue, nfloat alpha) => new NSColor (red, green, blue, alpha);
		public static NSColor FromRgb (nfloat red, nfloat green, nfloat blue) => new NSColor (red, green, blue, 1);
		public static NSColor FromRgba (int red, int green, int blue, int alpha) => new NSColor (red / 255f, green / 255f, blue / 255f, alpha / 255f);
		public static NSColor FromRgb (int red, int green, int blue) => FromRgba (red, green, blue, 255);
		public static NSColor FromCalibratedRgba (nfloat red, nfloat green, nfloat blue, nfloat alpha) => new NSColor (red, green, blue, alpha);
		public static NSColor FromDeviceRgba (nfloat red, nfloat green, nfloat blue, nfloat alpha) => new NSColor (red, green, blue, alpha);

		public NSColor ColorWithAlphaComponent (nfloat alpha) => new NSColor (RedComponent, GreenComponent, BlueComponent, alpha);

		public CGColor CGColor => new CGColor (RedComponent, GreenComponent, BlueComponent, AlphaComponent);

		public void Set ()
		{
		}

		public void SetFill ()
		{
		}

		public void SetStroke ()
		{
		}

		public static NSColor Clear => new NSColor (0, 0, 0, 0);
		public static NSColor Black => new NSColor (0, 0, 0, 1);
		public static NSColor White => new NSColor (1, 1, 1, 1);
		public static NSColor Gray => new NSColor (0.5f, 0.5f, 0.5f, 1);
		public static NSColor LightGray => new NSColor (2 / 3f, 2 / 3f, 2 / 3f, 1);
		public static NSColor DarkGray => new NSColor (1 / 3f, 1 / 3f, 1 / 3f, 1);
		public static NSColor Red => new NSColor (1, 0, 0, 1);
		public static NSColor Green => new NSColor (0, 1, 0, 1);
		public static NSColor Blue => new NSColor (0, 0, 1, 1);
		public static NSColor Orange => new NSColor (1, 0.5f, 0, 1);
		/// <summary>
		/// These system colours are fixed values here, while AppKit's follow the current
		/// appearance, such as light or dark mode.
		/// </summary>
		public static NSColor ControlText => Black;
		public static NSColor ControlBackground => White;
		public static NSColor TextColor => Black;
		public static NSColor DisabledControlText => Gray;
		public static NSColor WindowBackground => new NSColor (0.93f, 0.93f, 0.93f, 1);
		public static NSColor SelectedControl => new NSColor (0.7f, 0.84f, 1, 1);
		public static NSColor AlternateSelectedControl => new NSColor (0.02f, 0.39f, 0.86f, 1);
		public static NSColor Yellow => new NSColor (1, 1, 0, 1);
		public static NSColor Brown => new NSColor (0.6f, 0.4f, 0.2f, 1);
		public static NSColor Grid => new NSColor (0.8f, 0.8f, 0.8f, 1);
		public static NSColor Link => new NSColor (0, 0.41f, 0.85f, 1);
		public static NSColor SystemBlue => new NSColor (0, 0.48f, 1, 1);
		public static NSColor SystemGray => new NSColor (0.56f, 0.56f, 0.58f, 1);
		public static NSColor SystemGreen => new NSColor (0.2f, 0.78f, 0.35f, 1);
		public static NSColor TextBackground => White;

		public static NSColor FromCalibratedWhite (nfloat white, nfloat alpha) => new NSColor (white, white, white, alpha);

		// A pattern colour fills with the image; here it carries the image and paints nothing.
		public static NSColor FromPatternImage (NSImage image) => new NSColor (0, 0, 0, 0) { PatternImage = image };

		public NSImage PatternImage { get; private set; }

		/// <summary>
		/// The colour comes back as it is, where AppKit converts it into the named space and gives
		/// null when it cannot.
		/// </summary>
		public NSColor UsingColorSpace (string colorSpaceName) => this;

		public void GetRgba (out nfloat red, out nfloat green, out nfloat blue, out nfloat alpha)
		{
			red = RedComponent;
			green = GreenComponent;
			blue = BlueComponent;
			alpha = AlphaComponent;
		}

		public void DrawSwatchInRect (CGRect rect)
		{
		}
	}

	[Register ("NSImage", true)]
	public class NSImage : NSObject, INSPasteboardWriting
	{
		public NSImage ()
		{
		}

		public NSImage (CGSize aSize)
		{
			Size = aSize;
		}

		/// <summary>
		/// The file is never read, so Size stays empty; AppKit loads the image from the file and
		/// leaves Name unset.
		/// </summary>
		public NSImage (string fileName)
		{
			Name = fileName;
		}

		// No decoder runs here: an image made from data has no size until one is set.
		public NSImage (NSData data)
		{
		}

		public NSImage (CGImage cgImage, CGSize size)
		{
			CGImage = cgImage;
			Size = size;
		}

		/// <summary>
		/// This always gives an image, even for a name with no image behind it, where AppKit gives
		/// null.
		/// </summary>
		public static NSImage ImageNamed (string name) => new NSImage { Name = name };

		/// <summary>
		/// The stream is not read and the image stays empty.
		/// </summary>
		public static NSImage FromStream (System.IO.Stream stream) => new NSImage ();

		readonly System.Collections.Generic.List<NSImageRep> representations = new System.Collections.Generic.List<NSImageRep> ();

		public NSImageRep [] Representations () => representations.ToArray ();

		public void AddRepresentation (NSImageRep imageRep) => representations.Add (imageRep);

		public void RemoveRepresentation (NSImageRep imageRep) => representations.Remove (imageRep);

		public string Name { get; set; }
		public CGSize Size { get; set; }
		public bool Template { get; set; }
		public CGImage CGImage { get; private set; }
		public NSImageResizingMode ResizingMode { get; set; }

		public CGImage AsCGImage (ref CGRect proposedDestRect, NSGraphicsContext referenceContext, NSDictionary hints) =>
			CGImage ?? new CGImage ((nint) (double) Size.Width, (nint) (double) Size.Height);

		public void Draw (CGRect rect)
		{
		}

		public void Draw (CGPoint point, CGRect fromRect, NSCompositingOperation op, nfloat delta)
		{
		}

		public void Draw (CGRect dstRect, CGRect srcRect, NSCompositingOperation operation, nfloat delta)
		{
		}

		public void Draw (CGRect dstSpacePortionRect, CGRect srcSpacePortionRect, NSCompositingOperation op, nfloat requestedAlpha, bool respectContextIsFlipped, NSDictionary hints)
		{
		}

		public NSObject Copy ()
		{
			var copy = new NSImage (Size) { Name = Name, Template = Template, ResizingMode = ResizingMode, CGImage = CGImage };
			copy.representations.AddRange (representations);
			return copy;
		}

		// Drawing between LockFocus and UnlockFocus goes to the image's context, which draws nothing.
		NSGraphicsContext previousContext;

		public void LockFocus ()
		{
			previousContext = NSGraphicsContext.CurrentContext;
			NSGraphicsContext.CurrentContext = new NSGraphicsContext ();
		}

		public void UnlockFocus ()
		{
			NSGraphicsContext.CurrentContext = previousContext;
		}
	}

	public enum NSImageResizingMode : long
	{
		Tile,
		Stretch,
	}

	public enum NSFontWeight
	{
	}

	[Register ("NSFont", true)]
	public class NSFont : NSObject
	{
		NSFont (string name, nfloat size)
		{
			FontName = name;
			PointSize = size;
		}

		public string FontName { get; }
		public string FamilyName => FontName;
		public nfloat PointSize { get; }
		/// <summary>
		/// The box is a fixed share of the point size for every font, where AppKit takes it from
		/// the font's own metrics.
		/// </summary>
		public CGRect BoundingRectForFont => new CGRect (0, -PointSize * 0.2, PointSize, PointSize * 1.2);

		public static NSFont FromFontName (string fontName, nfloat fontSize) => new NSFont (fontName, fontSize);
		public static NSFont SystemFontOfSize (nfloat fontSize) => new NSFont (".AppleSystemUIFont", fontSize);
		public static NSFont BoldSystemFontOfSize (nfloat fontSize) => new NSFont (".AppleSystemUIFontBold", fontSize);
		public static nfloat SystemFontSize => 13;
		public static nfloat SmallSystemFontSize => 11;
		public static NSFont LabelFontOfSize (nfloat fontSize) => new NSFont (".AppleSystemUIFont", fontSize);
	}

	public static class NSColorSpace
	{
		public static string DeviceRGB => "NSDeviceRGBColorSpace";
		public static string CalibratedRGB => "NSCalibratedRGBColorSpace";
	}

	[Register ("NSImageRep", true)]
	public class NSImageRep : NSObject
	{
		public virtual CGImage CGImage => null;
		public CGSize Size { get; set; }
	}

	// A bitmap keeps the colours set into it; drawing it draws nothing.
	[Register ("NSBitmapImageRep", true)]
	public class NSBitmapImageRep : NSImageRep
	{
		NSColor [] colors;

		public NSBitmapImageRep (IntPtr planes, nint width, nint height, nint bps, nint spp, bool alpha, bool isPlanar, string colorSpaceName, nint rBytes, nint pBits)
		{
			PixelsWide = width;
			PixelsHigh = height;
			ColorSpaceName = colorSpaceName;
			BytesPerRow = rBytes;
			Size = new CGSize (width, height);
		}

		public nint PixelsWide { get; }
		public nint PixelsHigh { get; }
		public string ColorSpaceName { get; }
		public nint BytesPerRow { get; }

		/// <summary>
		/// Only the image's width and height are taken and none of its pixels, so the bitmap holds
		/// no colours until SetColorAt fills them.
		/// </summary>
		public NSBitmapImageRep (CGImage cgImage) : this (IntPtr.Zero, cgImage?.Width ?? 0, cgImage?.Height ?? 0, 8, 4, true, false, NSColorSpace.DeviceRGB, (cgImage?.Width ?? 0) * 4, 32)
		{
		}

		// No encoder runs here: the representation is an empty file of the type asked for.
		public NSData RepresentationUsingTypeProperties (NSBitmapImageFileType storageType, NSDictionary properties = null) => NSData.FromArray (new byte [0]);

		/// <summary>
		/// This gives a blank image of the pixel size on each read, with none of the colours set
		/// through SetColorAt, unlike AppKit's, which holds the bitmap's pixels.
		/// </summary>
		public override CGImage CGImage => new CGImage (PixelsWide, PixelsHigh);

		public void SetColorAt (NSColor color, nint x, nint y)
		{
			colors ??= new NSColor [PixelsWide * PixelsHigh];
			colors [y * PixelsWide + x] = color;
		}

		public bool DrawInRect (CGRect rect) => true;
	}

	public enum NSBitmapImageFileType : ulong
	{
		Tiff,
		Bmp,
		Gif,
		Jpeg,
		Png,
		Jpeg2000,
	}

	[Register ("NSCursor", true)]
	public class NSCursor : NSObject
	{
		public NSCursor (NSImage newImage, CGPoint aPoint)
		{
			Image = newImage;
			HotSpot = aPoint;
		}

		NSCursor (string name)
		{
			Name = name;
		}

		public NSImage Image { get; }
		public CGPoint HotSpot { get; }
		public string Name { get; }

		public static NSCursor CurrentCursor { get; private set; }

		public void Set () => CurrentCursor = this;

		public static readonly NSCursor ArrowCursor = new NSCursor ("arrow");
		public static readonly NSCursor CrosshairCursor = new NSCursor ("crosshair");
		public static readonly NSCursor PointingHandCursor = new NSCursor ("pointingHand");
		public static readonly NSCursor OperationNotAllowedCursor = new NSCursor ("operationNotAllowed");
		public static readonly NSCursor IBeamCursor = new NSCursor ("IBeam");
		public static readonly NSCursor ResizeUpDownCursor = new NSCursor ("resizeUpDown");
		public static readonly NSCursor ResizeLeftRightCursor = new NSCursor ("resizeLeftRight");
	}
}
