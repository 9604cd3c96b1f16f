// Stands in for Apple's CoreAnimation framework (CALayer) on this host: a layer carries its values.
using System;

namespace CoreAnimation
{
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
