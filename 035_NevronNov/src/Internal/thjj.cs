using AppKit;
using CoreGraphics;
using Nevron.Nov.Graphics;
using Nevron.Nov.UI;

namespace Nevron.Nov.Internal
{
	/// <summary>
	/// The converter between toolkit and Quartz values under its short names; each member hands on to
	/// <see cref="NConvertNov"/>.
	/// </summary>
	internal static class thjj
	{
		internal static CGColorSpace Ojjj
		{
			get
			{
				return NConvertNov.s_Colorspace;
			}
		}

		internal static CGAffineTransform Uhjj(ref NMatrix matrix)
		{
			return NConvertNov.ToCG(ref matrix);
		}

		internal static CGColor Yhjj(NColor color)
		{
			return NConvertNov.ToCG(color);
		}

		internal static CGGradient dIjj(ENGradient stops)
		{
			return NConvertNov.ToCG(stops);
		}

		internal static CGLineJoin fIjj(ENLineJoin join)
		{
			return NConvertNov.ToCG(join);
		}

		internal static CGLineCap hIjj(ENLineCap cap)
		{
			return NConvertNov.ToCG(cap);
		}

		internal static CGPath YIjj(NGraphicsPath path)
		{
			return NConvertNov.ToCG(path);
		}

		internal static CGPath YIjj(NPolyline polyline)
		{
			return NConvertNov.ToCG(polyline);
		}

		internal static CGPath YIjj(NPolygon polygon)
		{
			return NConvertNov.ToCG(polygon);
		}

		internal static CGPath YIjj(ref NTriangle triangle)
		{
			return NConvertNov.ToCG(ref triangle);
		}

		internal static CGPath YIjj(ref NQuadrangle quadrangle)
		{
			return NConvertNov.ToCG(ref quadrangle);
		}

		internal static CGPath YIjj(ref NRectangle rectangle)
		{
			return NConvertNov.ToCG(ref rectangle);
		}

		internal static CGPath YIjj(ref NCubicBezier bezier)
		{
			return NConvertNov.ToCG(ref bezier);
		}

		internal static NSDragOperation Kjjj(ENDragDropEffects effects)
		{
			return NConvertNov.ToNS(effects);
		}

		internal static ENDragDropEffects Mjjj(NSDragOperation operation)
		{
			return NConvertNov.FromNS(operation);
		}

		internal static NKey fjjj(ushort keyCode, string characters)
		{
			return NConvertNov.ConvertKeyFromNative(keyCode, characters);
		}
	}
}
