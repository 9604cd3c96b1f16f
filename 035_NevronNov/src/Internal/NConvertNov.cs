/*
 * Converts the library's matrices, colors, gradients, pen styles, paths, shapes and rectangles
 * into CoreGraphics values, and maps AppKit key codes and drag operations to and from the
 * library's own enums. Every member is static and keeps no per-call state; the only shared state
 * is a device RGB color space used for gradients and two lookup maps built once when the type is
 * initialized. Path conversion walks the point array alongside a parallel array of type bytes. Key
 * conversion tries the typed character first and falls back to the raw key code.
 */
namespace Nevron.Nov.Internal;

using global::AppKit;
using global::CoreGraphics;
using global::Foundation;
using Nevron.Nov.DataStructures;
using Nevron.Nov.Graphics;
using Nevron.Nov.UI;
using System;
using System.Drawing;

internal class NConvertNov
{
	#region Methods

	/// <summary>
	/// Passes A, B, C, D, X, Y to the CoreGraphics constructor in its xx, yx, xy, yy, x0, y0 order;
	/// FromCG reads those fields back in the same order, so converting there and back keeps each
	/// field in place, apart from the narrowing to float.
	/// </summary>
	internal static CGAffineTransform ToCG(ref NMatrix matrix)
	{
		return new
		(
			  (float)matrix.A
			, (float)matrix.B
			, (float)matrix.C
			, (float)matrix.D
			, (float)matrix.X
			, (float)matrix.Y
		);
	}

	internal static NMatrix FromCG(ref CGAffineTransform matrix)
	{
		return new NMatrix
		(
			  matrix.xx
			, matrix.yx
			, matrix.xy
			, matrix.yy
			, matrix.x0
			, matrix.y0
		);
	}

	internal static CGColor ToCG(NColor color)
	{
		// Without a palette, the packed value is read as ARGB: alpha in bits 24–31, red 16–23,
		// green 8–15, blue 0–7. Each channel is scaled to 0–1, so 0x80FF0000 gives r=1, g=0, b=0,
		// a=128/255≈0.502.
		if (color.Palette == null)
		{
			const float t = 1f / 255f;

			uint colorInt = color.ColorInt;

			return new CGColor
			(
				(float)((colorInt >> 16) & 0xFF) * t
				, (float)((colorInt >> 8) & 0xFF) * t
				, (float)(colorInt & 0xFF) * t
				, (float)((colorInt >> 24) & 0xFF) * t
			);
		}

		// With a palette, the channel values come from GetRGB instead of the packed integer.
		NColorValue3F rgb = color.GetRGB();
		return new CGColor(rgb.C1, rgb.C2, rgb.C3, rgb.Alpha);
	}
	internal static AppKit.NSColor ToNS(NColor color)
	{
		// Unlike the CGColor overload, this one always takes its channels from GetRGB and ignores
		// the palette.
		NColorValue3F rgb = color.GetRGB();

		float a = rgb.Alpha;
		float r = rgb.C1;
		float g = rgb.C2;
		float b = rgb.C3;

		return AppKit.NSColor.FromCalibratedRgba(r, g, b, a);
	}
	internal static CGGradient ToCG(ENGradient stops)
	{
		int stopCount = stops.Count;
		CGColor[] colors = new CGColor[stopCount];
		nfloat[] locations = new nfloat[stopCount];

		// Index i in both arrays describes the same stop, so each color stays paired with its
		// position.
		for (int i = 0; i < stopCount; i++)
		{
			NGradientStop stop = stops[i];

			colors[i] = ToCG(stop.Color);
			locations[i] = (nfloat)stop.Position;
		}

		// Uses the shared device RGB color space rather than creating a new one for each gradient.
		return new CGGradient(s_Colorspace, colors, locations);
	}

	internal static CGLineJoin ToCG(ENLineJoin join)
	{
		switch (join)
		{
			case ENLineJoin.BevelJoin:
				return CGLineJoin.Bevel;
			case ENLineJoin.MiterJoin:
				return CGLineJoin.Miter;
			case ENLineJoin.RoundJoin:
				return CGLineJoin.Round;
			default:
				// Any value outside the three handled joins throws here instead of falling back to
				// a default.
				throw new Exception("New ENLineJoin?");
		}
	}
	internal static CGLineCap ToCG(ENLineCap cap)
	{
		switch (cap)
		{
			case ENLineCap.Flat:
				return CGLineCap.Butt;
			case ENLineCap.Round:
				return CGLineCap.Round;
			case ENLineCap.Square:
				return CGLineCap.Square;
			// Triangle has no CoreGraphics counterpart, so it is drawn with butt caps, the same as
			// Flat.
			case ENLineCap.Triangle:
				return CGLineCap.Butt;
			default:
				throw new Exception("New ENLineCap");
		}
	}

	internal static CGPath ToCG(NGraphicsPath path)
	{
		CGPath nativePath = new CGPath();
		int num = path.PointCount;
		// An empty path returns a fresh, empty CGPath instead of an error.
		if (num == 0)
			return nativePath;


		byte[] types = path.PointTypes;
		NPoint[] points = path.Points;
		for (int i = 0; i < num; i++)
		{
			byte type = types[i];
			// The low three bits choose the segment kind: 1 starts a subpath and 2 adds a line.
			// Any other value starts a cubic curve that uses three consecutive points.
			switch (type & 0x7)
			{
				case 0x1:
					nativePath.MoveToPoint((nfloat)points[i].X, (nfloat)points[i].Y);
					break;
				case 0x2:
					nativePath.AddLineToPoint((nfloat)points[i].X, (nfloat)points[i].Y);
					break;
				default:
					// C# evaluates arguments left to right, so the two post-increments take the
					// points at i, i+1 and i+2 and leave i on the curve's end point. The loop's
					// own i++ then moves past it.
					nativePath.AddCurveToPoint((nfloat)points[i].X, (nfloat)points[i++].Y, (nfloat)points[i].X, (nfloat)points[i++].Y, (nfloat)points[i].X, (nfloat)points[i].Y);
					// The close flag is re-read from the curve's last point. For example, types
					// {0x1, 0x3, 0x3, 0xB} move to point 0, curve through points 1–3, and then
					// close, because 0xB has bit 0x8 set.
					type = types[i];
					break;
			}
			// Bit 0x8 closes the current subpath after the segment ending at this point.
			if ((type & 0x8) != 0)
			{
				nativePath.CloseSubpath();
			}
		}
		return nativePath;
	}
	internal static void ToCG(CGContext context, NGraphicsPath path)
	{
		// Clears any path already in the context first, so even an empty input leaves the context
		// with no current path.
		context.BeginPath();

		int num = path.PointCount;
		if (num == 0)
			return;

		byte[] types = path.PointTypes;
		NPoint[] points = path.Points;
		for (int i = 0; i < num; i++)
		{
			byte type = types[i];
			// Uses the same type-byte rules as the CGPath overload but adds the segments straight
			// into the context's current path.
			switch (type & 0x7)
			{
				case 0x1:
					var v = new System.Drawing.PointF((float)points[i].X, (float)points[i].Y);
					context.MoveTo(v.X, v.Y);
					break;
				case 0x2:
					v = new System.Drawing.PointF((float)points[i].X, (float)points[i].Y);
					context.AddLineToPoint(v.X, v.Y);
					break;
				default:
					// The two post-increments leave i on the curve's end point, exactly as in the
					// CGPath overload.
					var v1 = new System.Drawing.PointF((float)points[i].X, (float)points[i++].Y);
					var v2 = new System.Drawing.PointF((float)points[i].X, (float)points[i++].Y);
					v = new System.Drawing.PointF((float)points[i].X, (float)points[i].Y);

					context.AddCurveToPoint(v1.X, v1.Y, v2.X, v2.Y, v.X, v.Y);
					type = types[i];
					break;
			}
			if ((type & 0x8) != 0)
			{
				context.ClosePath();
			}
		}
	}

	/// <summary>
	/// Produces an open path, one line per point after the first; a single point yields only a
	/// move.
	/// </summary>
	internal static CGPath ToCG(NPolyline polyline)
	{
		CGPath nativePath = new CGPath();
		int num = polyline.PointCount;
		if (num == 0)
			return nativePath;

		NPoint[] points = polyline.Points;
		nativePath.MoveToPoint((nfloat)points[0].X, (nfloat)points[0].Y);
		for (int n = 1; n < num; n++)
		{
			nativePath.AddLineToPoint((nfloat)points[n].X, (nfloat)points[n].Y);
		}

		return nativePath;
	}
	internal static CGPath ToCG(NPolygon polygon)
	{
		CGPath nativePath = new CGPath();
		int num = polygon.PointCount;
		if (num == 0)
			return nativePath;

		NPoint[] points = polygon.Points;
		nativePath.MoveToPoint((nfloat)points[0].X, (nfloat)points[0].Y);
		for (int n = 1; n < num; n++)
		{
			nativePath.AddLineToPoint((nfloat)points[n].X, (nfloat)points[n].Y);
		}
		// A polygon differs from a polyline only in this closing segment back to the first point.
		nativePath.CloseSubpath();

		return nativePath;
	}

	/// <summary>
	/// Triangles and quadrangles are always emitted as closed subpaths in A, B, C(, D) order.
	/// </summary>
	internal static CGPath ToCG(ref NTriangle triangle)
	{
		CGPath nativePath = new CGPath();
		nativePath.MoveToPoint((nfloat)triangle.A.X, (nfloat)triangle.A.Y);
		nativePath.AddLineToPoint((nfloat)triangle.B.X, (nfloat)triangle.B.Y);
		nativePath.AddLineToPoint((nfloat)triangle.C.X, (nfloat)triangle.C.Y);
		nativePath.CloseSubpath();
		return nativePath;
	}
	internal static CGPath ToCG(ref NQuadrangle quadrangle)
	{
		CGPath nativePath = new CGPath();
		nativePath.MoveToPoint((nfloat)quadrangle.A.X, (nfloat)quadrangle.A.Y);
		nativePath.AddLineToPoint((nfloat)quadrangle.B.X, (nfloat)quadrangle.B.Y);
		nativePath.AddLineToPoint((nfloat)quadrangle.C.X, (nfloat)quadrangle.C.Y);
		nativePath.AddLineToPoint((nfloat)quadrangle.D.X, (nfloat)quadrangle.D.Y);
		nativePath.CloseSubpath();
		return nativePath;
	}

	internal static CGPath ToCG(ref NRectangle rectangle)
	{
		CGPath nativePath = new CGPath();
		var nativeRect = new CGRect((float)rectangle.X, (float)rectangle.Y, (float)rectangle.Width, (float)rectangle.Height);
		nativePath.AddRect(nativeRect);
		return nativePath;
	}

	/// <summary>
	/// Produces a single open cubic segment; nothing closes it.
	/// </summary>
	internal static CGPath ToCG(ref NCubicBezier bezier)
	{
		CGPath nativePath = new CGPath();
		nativePath.MoveToPoint((nfloat)bezier.StartX, (nfloat)bezier.StartY);
		nativePath.AddCurveToPoint((nfloat)bezier.FirstControlX, (nfloat)bezier.FirstControlY,
			 (nfloat)bezier.SecondControlX, (nfloat)bezier.SecondControlY, (nfloat)bezier.EndX, (nfloat)bezier.EndY);

		return nativePath;
	}

	internal static System.Drawing.RectangleF ToRectangleF(ref NRectangle rectangle)
	{
		return new System.Drawing.RectangleF((float)rectangle.X, (float)rectangle.Y, (float)rectangle.Width, (float)rectangle.Height);
	}
	internal static NRectangle FromCG(CGRect cgRect)
	{
		return new NRectangle(cgRect.X, cgRect.Y, cgRect.Width, cgRect.Height);
	}

	#endregion

	#region Keyboard

	public static NKey ConvertKeyFromNative(ushort keyCode, string characters)
	{
		ENKeyCode nk;
		// While on the mac normally the layout of the keyboard doesn't affect the key codes,
		// virtual machines run on a mac convert the key codes into their PC compatible codes
		// that apply for the windows layout. This causes some problems with some keyboards
		// e.g. QWERTZ keyboard gives the char Y for the key code of the letter Z.
		// To work around this we use the key character which is always the correct character
		// associated with the key.
		if (string.IsNullOrEmpty(characters) || !s_CharToKeyCode.TryGet(characters.ToUpperInvariant(), out nk))
		{
			if (!s_NativeKeyCodeToUIKeyCode.TryGet(keyCode, out nk))
			{
				// A key found in neither map becomes None instead of failing.
				nk = ENKeyCode.None;
			}
		}

		// Location is always Standard; nothing here tells left and right modifier keys or keypad
		// keys apart.
		var nl = ENKeyLocation.Standard;

		var key = new NKey(nk, nl);

		return key;
	}

	static NMap<ushort, ENKeyCode> CreateNativeKeyCodeToUIKeyCodeMap()
	{
		// Keys are AppKit virtual key codes. Return (0x24) and Enter (0x4C) are separate entries,
		// so they stay distinct.
		NMap<ushort, ENKeyCode> table = new();
		table.Add(0x00, ENKeyCode.A);
		table.Add(0x0B, ENKeyCode.B);
		table.Add(0x08, ENKeyCode.C);
		table.Add(0x02, ENKeyCode.D);
		table.Add(0x0E, ENKeyCode.E);
		table.Add(0x03, ENKeyCode.F);
		table.Add(0x05, ENKeyCode.G);
		table.Add(0x04, ENKeyCode.H);
		table.Add(0x22, ENKeyCode.I);
		table.Add(0x26, ENKeyCode.J);
		table.Add(0x28, ENKeyCode.K);
		table.Add(0x25, ENKeyCode.L);
		table.Add(0x2E, ENKeyCode.M);
		table.Add(0x2D, ENKeyCode.N);
		table.Add(0x1F, ENKeyCode.O);			
		table.Add(0x23, ENKeyCode.P);
		table.Add(0x0C, ENKeyCode.Q);
		table.Add(0x0F, ENKeyCode.R);
		table.Add(0x01, ENKeyCode.S);
		table.Add(0x11, ENKeyCode.T);
		table.Add(0x20, ENKeyCode.U);
		table.Add(0x09, ENKeyCode.V);
		table.Add(0x0D, ENKeyCode.W);
		table.Add(0x07, ENKeyCode.X);
		table.Add(0x10, ENKeyCode.Y);
		table.Add(0x06, ENKeyCode.Z);			
		table.Add(0x12, ENKeyCode.D1);
		table.Add(0x13, ENKeyCode.D2);
		table.Add(0x14, ENKeyCode.D3);
		table.Add(0x15, ENKeyCode.D4);
		table.Add(0x17, ENKeyCode.D5);
		table.Add(0x16, ENKeyCode.D6);
		table.Add(0x1A, ENKeyCode.D7);
		table.Add(0x1C, ENKeyCode.D8);
		table.Add(0x19, ENKeyCode.D9);
		table.Add(0x1D, ENKeyCode.D0);			
		table.Add(0x7A, ENKeyCode.F1);
		table.Add(0x78, ENKeyCode.F2);
		table.Add(0x63, ENKeyCode.F3);
		table.Add(0x76, ENKeyCode.F4);
		table.Add(0x60, ENKeyCode.F5);
		table.Add(0x61, ENKeyCode.F6);

		table.Add(0x62, ENKeyCode.F7);
		table.Add(0x64, ENKeyCode.F8);
		table.Add(0x65, ENKeyCode.F9);
		table.Add(0x6D, ENKeyCode.F10);
		table.Add(0x67, ENKeyCode.F11);
		table.Add(0x6F, ENKeyCode.F12);			
		table.Add(0x32, ENKeyCode.Oem3);
		table.Add(0x1B, ENKeyCode.OemMinus);
		table.Add(0x18, ENKeyCode.OemPlus);
		table.Add(0x2A, ENKeyCode.Oem5);
		table.Add(0x31, ENKeyCode.Space);
		table.Add(0x27, ENKeyCode.Oem7);
		table.Add(0x29, ENKeyCode.Oem1);
		table.Add(0x2C, ENKeyCode.Oem2);			
		table.Add(0x2F, ENKeyCode.OemPeriod);
		table.Add(0x2B, ENKeyCode.OemComma);
		table.Add(0x24, ENKeyCode.Return);
		table.Add(0x35, ENKeyCode.Escape);
		table.Add(0x33, ENKeyCode.Back);
		table.Add(0x30, ENKeyCode.Tab);
		table.Add(0x4C, ENKeyCode.Enter);			
		table.Add(0x75, ENKeyCode.Delete);			
		table.Add(0x7d, ENKeyCode.Down);
		table.Add(0x7b, ENKeyCode.Left);
		table.Add(0x7c, ENKeyCode.Right);
		table.Add(0x7e, ENKeyCode.Up);			
		table.Add(0x73, ENKeyCode.Home);			
		table.Add(0x77, ENKeyCode.End);
		table.Add(0x79, ENKeyCode.PageDown);
		table.Add(0x74, ENKeyCode.PageUp);
		table.Add(0x6E, ENKeyCode.Apps);

		return table;
	}
	static NMap<string, ENKeyCode> CreateStringToUIKeyCodeMap()
	{
		// Only upper-case keys are stored; callers must upper-case before lookup, as
		// ConvertKeyFromNative does.
		NMap<string, ENKeyCode> table = new();

		table.Add("A", ENKeyCode.A);
		table.Add("B", ENKeyCode.B);
		table.Add("C", ENKeyCode.C);
		table.Add("D", ENKeyCode.D);
		table.Add("E", ENKeyCode.E);
		table.Add("F", ENKeyCode.F);
		table.Add("G", ENKeyCode.G);
		table.Add("H", ENKeyCode.H);
		table.Add("I", ENKeyCode.I);
		table.Add("J", ENKeyCode.J);
		table.Add("K", ENKeyCode.K);
		table.Add("L", ENKeyCode.L);
		table.Add("M", ENKeyCode.M);
		table.Add("N", ENKeyCode.N);
		table.Add("O", ENKeyCode.O);
		table.Add("P", ENKeyCode.P);
		table.Add("Q", ENKeyCode.Q);
		table.Add("R", ENKeyCode.R);
		table.Add("S", ENKeyCode.S);
		table.Add("T", ENKeyCode.T);
		table.Add("U", ENKeyCode.U);
		table.Add("V", ENKeyCode.V);
		table.Add("W", ENKeyCode.W);
		table.Add("X", ENKeyCode.X);
		table.Add("Y", ENKeyCode.Y);
		table.Add("Z", ENKeyCode.Z);

		return table;
	}

	#endregion

	#region DragDrop

	internal static NSDragOperation ToNS(ENDragDropEffects merge)
	{
		// Starts from zero, and each nested call receives one target flag and whether the matching
		// source flag is set. Only Copy, Move and Link are examined.
		return (NSDragOperation) NSystem.ChangeMask(NSystem.ChangeMask(NSystem.ChangeMask(0, 
			(int)NSDragOperation.Copy, ((int)merge & (int)ENDragDropEffects.Copy) != 0), 
			(int)NSDragOperation.Move, ((int)merge & (int)ENDragDropEffects.Move) != 0), 
			(int)NSDragOperation.Link, ((int)merge & (int)ENDragDropEffects.Link) != 0);
	}

	internal static ENDragDropEffects FromNS(NSDragOperation ns)
	{
		// The AppKit operation is tested through long casts, and the same three flags are mapped
		// in the other direction.
		return (ENDragDropEffects) NSystem.ChangeMask(NSystem.ChangeMask(NSystem.ChangeMask(0,
			(int)ENDragDropEffects.Copy, ((long)ns & (long)NSDragOperation.Copy) != 0), 
			(int)ENDragDropEffects.Move, ((long)ns & (long)NSDragOperation.Move) != 0),
			(int)ENDragDropEffects.Link, ((long)ns & (long)NSDragOperation.Link) != 0);
	}

	#endregion

	#region Fields

	/// <summary>
	/// Created once and shared by every gradient conversion.
	/// </summary>
	internal static CGColorSpace s_Colorspace = CGColorSpace.CreateDeviceRGB();

	/// <summary>
	/// Scale from a 0–255 channel byte to 0–1; for example, 255 * ByteToFloat = 1.
	/// </summary>
	internal const float ByteToFloat = 1f / 255f;

	/// <summary>
	/// Built once during type initialization and only read afterwards, by ConvertKeyFromNative.
	/// </summary>
	static readonly NMap<ushort, ENKeyCode> s_NativeKeyCodeToUIKeyCode = CreateNativeKeyCodeToUIKeyCodeMap();
	static readonly NMap<string, ENKeyCode> s_CharToKeyCode = CreateStringToUIKeyCodeMap();

	#endregion
}
