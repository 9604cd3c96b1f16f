// Stands in for Apple's AppKit framework (NSColor, NSImage, NSFont) on this host; nothing is drawn.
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
		public static NSColor ControlText => Black;
		public static NSColor ControlBackground => White;
		public static NSColor TextColor => Black;
		public static NSColor DisabledControlText => Gray;
		public static NSColor WindowBackground => new NSColor (0.93f, 0.93f, 0.93f, 1);
		public static NSColor SelectedControl => new NSColor (0.7f, 0.84f, 1, 1);
	}

	[Register ("NSImage", true)]
	public class NSImage : NSObject
	{
		public NSImage ()
		{
		}

		public NSImage (CGSize aSize)
		{
			Size = aSize;
		}

		public NSImage (string fileName)
		{
			Name = fileName;
		}

		public NSImage (CGImage cgImage, CGSize size)
		{
			CGImage = cgImage;
			Size = size;
		}

		public static NSImage ImageNamed (string name) => new NSImage { Name = name };

		public static NSImage FromStream (System.IO.Stream stream) => new NSImage ();

		public string Name { get; set; }
		public CGSize Size { get; set; }
		public bool Template { get; set; }
		public CGImage CGImage { get; }

		public void LockFocus ()
		{
		}

		public void UnlockFocus ()
		{
		}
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

		public static NSFont FromFontName (string fontName, nfloat fontSize) => new NSFont (fontName, fontSize);
		public static NSFont SystemFontOfSize (nfloat fontSize) => new NSFont (".AppleSystemUIFont", fontSize);
		public static NSFont BoldSystemFontOfSize (nfloat fontSize) => new NSFont (".AppleSystemUIFontBold", fontSize);
		public static nfloat SystemFontSize => 13;
	}
}

namespace CoreGraphics
{
	// Stands in for CGColor and CGImage of Apple's CoreGraphics framework: they carry their values.
	public class CGColor
	{
		public CGColor (nfloat red, nfloat green, nfloat blue, nfloat alpha)
		{
			Components = new [] { red, green, blue, alpha };
		}

		public nfloat [] Components { get; }
		public nfloat Alpha => Components [3];
	}

	public class CGImage
	{
		public CGImage (nint width, nint height)
		{
			Width = width;
			Height = height;
		}

		public nint Width { get; }
		public nint Height { get; }
	}
}

namespace CoreAnimation
{
	// Stands in for CALayer of Apple's CoreAnimation framework: it carries its values.
	public class CALayer : Foundation.NSObject
	{
		public CoreGraphics.CGColor BackgroundColor { get; set; }
		public CoreGraphics.CGColor BorderColor { get; set; }
		public nfloat BorderWidth { get; set; }
		public nfloat CornerRadius { get; set; }
		public bool MasksToBounds { get; set; }
		public CoreGraphics.CGRect Frame { get; set; }
	}
}
