// Stands in for Apple's CoreGraphics framework (colours, colour spaces, gradients, paths, transforms, contexts, bitmaps, images) on this host: values are kept, nothing is drawn.
using System;
using System.Runtime.InteropServices;

namespace CoreGraphics
{
	public struct CGAffineTransform
	{
		public nfloat xx;
		public nfloat yx;
		public nfloat xy;
		public nfloat yy;
		public nfloat x0;
		public nfloat y0;

		public CGAffineTransform (nfloat xx, nfloat yx, nfloat xy, nfloat yy, nfloat x0, nfloat y0)
		{
			this.xx = xx;
			this.yx = yx;
			this.xy = xy;
			this.yy = yy;
			this.x0 = x0;
			this.y0 = y0;
		}
	}

	public class CGColor
	{
		public CGColor (nfloat red, nfloat green, nfloat blue, nfloat alpha)
		{
			Components = new [] { red, green, blue, alpha };
		}

		public nfloat [] Components { get; }
		public nfloat Alpha => Components [3];
	}

	public class CGColorSpace : IDisposable
	{
		CGColorSpace (string name)
		{
			Name = name;
		}

		public string Name { get; }

		public static CGColorSpace CreateDeviceRGB () => new CGColorSpace ("kCGColorSpaceDeviceRGB");

		public void Dispose ()
		{
		}
	}

	[Flags]
	public enum CGGradientDrawingOptions : uint
	{
		None = 0,
		DrawsBeforeStartLocation = 1,
		DrawsAfterEndLocation = 2,
	}

	public class CGGradient : IDisposable
	{
		public CGGradient (CGColorSpace colorspace, CGColor [] colors, nfloat [] locations)
		{
			ColorSpace = colorspace;
			Colors = colors;
			Locations = locations;
		}

		public CGColorSpace ColorSpace { get; }
		public CGColor [] Colors { get; }
		public nfloat [] Locations { get; }

		public void Dispose ()
		{
		}
	}

	public enum CGLineJoin
	{
		Miter,
		Round,
		Bevel,
	}

	public enum CGLineCap
	{
		Butt,
		Round,
		Square,
	}

	[Flags]
	public enum CGBitmapFlags : uint
	{
		None = 0,
		PremultipliedLast = 1,
		PremultipliedFirst = 2,
		Last = 3,
		First = 4,
		ByteOrder32Big = 4 << 12,
		ByteOrder32Little = 2 << 12,
	}

	public enum CGImageAlphaInfo : uint
	{
		None = 0,
		PremultipliedLast = 1,
		PremultipliedFirst = 2,
	}

	public enum CGColorRenderingIntent
	{
		Default,
	}

	// A path keeps the count of the elements added to it.
	public class CGPath : IDisposable
	{
		int elements;

		public bool IsEmpty => elements == 0;

		public void MoveToPoint (nfloat x, nfloat y) => elements++;

		public void MoveToPoint (CGPoint point) => elements++;

		public void AddLineToPoint (nfloat x, nfloat y) => elements++;

		public void AddLineToPoint (CGPoint point) => elements++;

		public void AddCurveToPoint (nfloat cp1x, nfloat cp1y, nfloat cp2x, nfloat cp2y, nfloat x, nfloat y) => elements++;

		public void AddRect (CGRect rect) => elements++;

		public void AddEllipseInRect (CGRect rect) => elements++;

		public void CloseSubpath ()
		{
			if (elements > 0)
				elements++;
		}

		public void Dispose ()
		{
		}
	}

	// A context draws nothing on this host.
	public enum CGPathDrawingMode
	{
		Fill,
		EOFill,
		Stroke,
		FillStroke,
		EOFillStroke,
	}

	public enum CGBlendMode
	{
		Normal,
		Multiply,
		Screen,
		Overlay,
		Darken,
		Lighten,
		ColorDodge,
		ColorBurn,
		SoftLight,
		HardLight,
		Difference,
		Exclusion,
		Hue,
		Saturation,
		Color,
		Luminosity,
		Clear,
		Copy,
		SourceIn,
		SourceOut,
		SourceAtop,
		DestinationOver,
		DestinationIn,
		DestinationOut,
		DestinationAtop,
		XOR,
		PlusDarker,
		PlusLighter,
	}

	public class CGContext : IDisposable
	{
		internal CGContext ()
		{
		}

		public CGBlendMode BlendMode { get; private set; }

		public void SetBlendMode (CGBlendMode mode) => BlendMode = mode;

		public void TranslateCTM (nfloat tx, nfloat ty)
		{
		}

		public void RotateCTM (nfloat angle)
		{
		}

		public void DrawPath (CGPathDrawingMode mode)
		{
		}

		public void SaveState ()
		{
		}

		public void RestoreState ()
		{
		}

		public void ConcatCTM (CGAffineTransform transform)
		{
		}

		public void SetFillColor (CGColor color)
		{
		}

		public void SetStrokeColor (CGColor color)
		{
		}

		public void SetLineWidth (nfloat w)
		{
		}

		public void SetLineCap (CGLineCap cap)
		{
		}

		public void SetLineJoin (CGLineJoin join)
		{
		}

		public void SetMiterLimit (nfloat limit)
		{
		}

		public void SetLineDash (nfloat phase, nfloat [] lengths)
		{
		}

		public void BeginPath ()
		{
		}

		public void AddPath (CGPath path)
		{
		}

		public void AddRect (CGRect rect)
		{
		}

		public void MoveTo (nfloat x, nfloat y)
		{
		}

		public void AddLineToPoint (nfloat x, nfloat y)
		{
		}

		public void AddCurveToPoint (nfloat cp1x, nfloat cp1y, nfloat cp2x, nfloat cp2y, nfloat x, nfloat y)
		{
		}

		public void ClosePath ()
		{
		}

		public void FillPath ()
		{
		}

		public void EOFillPath ()
		{
		}

		public void StrokePath ()
		{
		}

		public void Clip ()
		{
		}

		public void EOClip ()
		{
		}

		public void ClipToRect (CGRect rect)
		{
		}

		public void FillRect (CGRect rect)
		{
		}

		public void StrokeRect (CGRect rect)
		{
		}

		public void FillEllipseInRect (CGRect rect)
		{
		}

		public void StrokeEllipseInRect (CGRect rect)
		{
		}

		public void StrokeLineSegments (CGPoint [] points)
		{
		}

		public void DrawImage (CGRect rect, CGImage image)
		{
		}

		public void DrawTiledImage (CGRect rect, CGImage image)
		{
		}

		public void DrawLinearGradient (CGGradient gradient, CGPoint startPoint, CGPoint endPoint, CGGradientDrawingOptions options)
		{
		}

		public void DrawRadialGradient (CGGradient gradient, CGPoint startCenter, nfloat startRadius, CGPoint endCenter, nfloat endRadius, CGGradientDrawingOptions options)
		{
		}

		public void Dispose ()
		{
			Dispose (true);
			GC.SuppressFinalize (this);
		}

		protected virtual void Dispose (bool disposing)
		{
		}
	}

	// A bitmap context owns its pixel memory when it is given none; the pixels stay as they are set.
	public class CGBitmapContext : CGContext
	{
		IntPtr owned;

		public CGBitmapContext (IntPtr data, nint width, nint height, nint bitsPerComponent, nint bytesPerRow, CGColorSpace colorSpace, CGBitmapFlags bitmapInfo)
		{
			Width = width;
			Height = height;
			BytesPerRow = bytesPerRow;
			BitmapInfo = bitmapInfo;
			if (data == IntPtr.Zero) {
				// With no data and a bytesPerRow of 0, this allocates a zero-byte buffer and
				// BytesPerRow stays 0, unlike CoreGraphics, which works out the row size itself in
				// that case.
				int size = (int) (bytesPerRow * height);
				owned = Marshal.AllocHGlobal (Math.Max (size, 1));
				unsafe {
					new Span<byte> ((void*) owned, size).Clear ();
				}
				data = owned;
			}
			Data = data;
		}

		public CGBitmapContext (IntPtr data, nint width, nint height, nint bitsPerComponent, nint bytesPerRow, CGColorSpace colorSpace, CGImageAlphaInfo bitmapInfo)
			: this (data, width, height, bitsPerComponent, bytesPerRow, colorSpace, (CGBitmapFlags) bitmapInfo)
		{
		}

		public CGBitmapContext (byte [] data, nint width, nint height, nint bitsPerComponent, nint bytesPerRow, CGColorSpace colorSpace, CGImageAlphaInfo bitmapInfo)
			: this (data is null ? default : GCHandle.Alloc (data, GCHandleType.Pinned), width, height, bitsPerComponent, bytesPerRow, colorSpace, (CGBitmapFlags) bitmapInfo)
		{
		}

		CGBitmapContext (GCHandle pin, nint width, nint height, nint bitsPerComponent, nint bytesPerRow, CGColorSpace colorSpace, CGBitmapFlags bitmapInfo)
			: this (pin.IsAllocated ? pin.AddrOfPinnedObject () : IntPtr.Zero, width, height, bitsPerComponent, bytesPerRow, colorSpace, bitmapInfo)
		{
			this.pin = pin;
		}

		GCHandle pin;

		public nint Width { get; }
		public nint Height { get; }
		public nint BytesPerRow { get; }
		public CGBitmapFlags BitmapInfo { get; }
		public IntPtr Data { get; }

		/// <summary>
		/// The image carries only the width and height, not the pixels, BytesPerRow or BitmapInfo,
		/// unlike CoreGraphics, which copies the context's bitmap into the image.
		/// </summary>
		public CGImage ToImage () => new CGImage (Width, Height);

		protected override void Dispose (bool disposing)
		{
			if (owned != IntPtr.Zero) {
				Marshal.FreeHGlobal (owned);
				owned = IntPtr.Zero;
			}
			if (pin.IsAllocated)
				pin.Free ();
			base.Dispose (disposing);
		}
	}

	public class CGDataProvider : IDisposable
	{
		/// <summary>
		/// The bytes and the release flag are ignored and only the size is kept, unlike
		/// CoreGraphics, where the provider hands those bytes to an image built from it.
		/// </summary>
		public CGDataProvider (IntPtr data, int size, bool releaseDataWhenDone)
		{
			Size = size;
		}

		public CGDataProvider (byte [] buffer)
		{
			Size = buffer.Length;
		}

		public int Size { get; }

		public void Dispose ()
		{
		}
	}

	public class CGImage : IDisposable
	{
		public CGImage (nint width, nint height)
		{
			Width = width;
			Height = height;
		}

		/// <summary>
		/// The bits per component and per pixel, colour space, provider, decode array,
		/// interpolation flag and intent are dropped, so the image holds no pixels, unlike
		/// CoreGraphics, which builds the image from the provider's data.
		/// </summary>
		public CGImage (int width, int height, int bitsPerComponent, int bitsPerPixel, int bytesPerRow, CGColorSpace colorSpace, CGBitmapFlags bitmapFlags, CGDataProvider provider, nfloat [] decode, bool shouldInterpolate, CGColorRenderingIntent intent)
			: this (width, height)
		{
			BytesPerRow = bytesPerRow;
			BitmapInfo = bitmapFlags;
		}

		public nint Width { get; }
		public nint Height { get; }
		public nint BytesPerRow { get; }
		public CGBitmapFlags BitmapInfo { get; }

		public void Dispose ()
		{
		}
	}
}
