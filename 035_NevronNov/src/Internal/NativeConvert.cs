/*
 * Maps toolkit geometry, colors, gradients, line joins and caps, drag-and-drop effects and keys to
 * their Quartz or AppKit counterparts, through thin static forwards. Callers in this namespace use
 * one name per conversion whatever the source type.
 */
using AppKit;
using CoreGraphics;
using Nevron.Nov.Graphics;
using Nevron.Nov.UI;

namespace Nevron.Nov.Internal
{
	/// <summary>
	/// The converter between toolkit and Quartz values; each member hands on to
	/// <see cref="NConvertNov"/>.
	/// </summary>
	internal static class NativeConvert
	{
		internal static CGColorSpace ColorSpace
		{
			get
			{
				return NConvertNov.s_Colorspace;
			}
		}

		/// <summary>
		/// The matrix is passed by reference, so the struct is not copied for the call. Any change
		/// NConvertNov made to it would be seen by the caller.
		/// </summary>
		internal static CGAffineTransform ToCGAffineTransform(ref NMatrix matrix)
		{
			return NConvertNov.ToCG(ref matrix);
		}

		internal static CGColor ToCGColor(NColor color)
		{
			return NConvertNov.ToCG(color);
		}

		internal static CGGradient ToCGGradient(ENGradient stops)
		{
			return NConvertNov.ToCG(stops);
		}

		internal static CGLineJoin ToCGLineJoin(ENLineJoin join)
		{
			return NConvertNov.ToCG(join);
		}

		internal static CGLineCap ToCGLineCap(ENLineCap cap)
		{
			return NConvertNov.ToCG(cap);
		}

		internal static CGPath ToCGPath(NGraphicsPath path)
		{
			return NConvertNov.ToCG(path);
		}

		internal static CGPath ToCGPath(NPolyline polyline)
		{
			return NConvertNov.ToCG(polyline);
		}

		internal static CGPath ToCGPath(NPolygon polygon)
		{
			return NConvertNov.ToCG(polygon);
		}

		/// <summary>
		/// Like the other ref overloads, this passes the shape struct by reference instead of
		/// copying it.
		/// </summary>
		internal static CGPath ToCGPath(ref NTriangle triangle)
		{
			return NConvertNov.ToCG(ref triangle);
		}

		internal static CGPath ToCGPath(ref NQuadrangle quadrangle)
		{
			return NConvertNov.ToCG(ref quadrangle);
		}

		internal static CGPath ToCGPath(ref NRectangle rectangle)
		{
			return NConvertNov.ToCG(ref rectangle);
		}

		internal static CGPath ToCGPath(ref NCubicBezier bezier)
		{
			return NConvertNov.ToCG(ref bezier);
		}

		/// <summary>
		/// The two drag-and-drop members convert in opposite directions, toolkit effects to an
		/// AppKit drag operation and back.
		/// </summary>
		internal static NSDragOperation ToNSDragOperation(ENDragDropEffects effects)
		{
			return NConvertNov.ToNS(effects);
		}

		internal static ENDragDropEffects ToDragDropEffects(NSDragOperation operation)
		{
			return NConvertNov.FromNS(operation);
		}

		internal static NKey ToNKey(ushort keyCode, string characters)
		{
			return NConvertNov.ConvertKeyFromNative(keyCode, characters);
		}
	}
}
