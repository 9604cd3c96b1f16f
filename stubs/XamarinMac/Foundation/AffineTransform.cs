// Stands in for Apple's Foundation framework (NSAffineTransform) on this host: the matrix is kept and concatenated onto the current context.
using System;
using AppKit;
using CoreGraphics;
using ObjCRuntime;

namespace Foundation
{
	[Register ("NSAffineTransform", true)]
	public class NSAffineTransform : NSObject
	{
		public CGAffineTransform TransformStruct { get; set; } = new CGAffineTransform (1, 0, 0, 1, 0, 0);

		void Prepend (nfloat xx, nfloat yx, nfloat xy, nfloat yy, nfloat x0, nfloat y0)
		{
			var t = TransformStruct;
			TransformStruct = new CGAffineTransform (
				xx * t.xx + yx * t.xy, xx * t.yx + yx * t.yy,
				xy * t.xx + yy * t.xy, xy * t.yx + yy * t.yy,
				x0 * t.xx + y0 * t.xy + t.x0, x0 * t.yx + y0 * t.yy + t.y0);
		}

		public void Translate (nfloat deltaX, nfloat deltaY) => Prepend (1, 0, 0, 1, deltaX, deltaY);

		public void Scale (nfloat scaleX, nfloat scaleY) => Prepend (scaleX, 0, 0, scaleY, 0, 0);

		public void Invert ()
		{
			var t = TransformStruct;
			var det = t.xx * t.yy - t.yx * t.xy;
			TransformStruct = new CGAffineTransform (
				t.yy / det, -t.yx / det, -t.xy / det, t.xx / det,
				(t.xy * t.y0 - t.yy * t.x0) / det, (t.yx * t.x0 - t.xx * t.y0) / det);
		}

		public void Concat () => NSGraphicsContext.CurrentContext?.GraphicsPort.ConcatCTM (TransformStruct);
	}
}
