// Stands in for Apple's CoreAnimation framework (CALayer) on this host: a layer carries its values and sublayers; nothing is drawn.
using System;
using System.Collections.Generic;

namespace CoreAnimation
{
	[Flags]
	public enum CAAutoresizingMask : uint
	{
		NotSizable = 0,
		MinXMargin = 1 << 0,
		WidthSizable = 1 << 1,
		MaxXMargin = 1 << 2,
		MinYMargin = 1 << 3,
		HeightSizable = 1 << 4,
		MaxYMargin = 1 << 5,
	}

	public class CALayer : Foundation.NSObject
	{
		readonly List<CALayer> sublayers = new List<CALayer> ();

		public CoreGraphics.CGColor BackgroundColor { get; set; }
		public CoreGraphics.CGColor BorderColor { get; set; }
		public nfloat BorderWidth { get; set; }
		public nfloat CornerRadius { get; set; }
		public bool MasksToBounds { get; set; }
		public CoreGraphics.CGRect Frame { get; set; }
		public float Opacity { get; set; } = 1;
		public nfloat ZPosition { get; set; }
		public CAAutoresizingMask AutoresizingMask { get; set; }
		public CALayer SuperLayer { get; private set; }
		public CALayer [] Sublayers => sublayers.Count == 0 ? null : sublayers.ToArray ();

		public void AddSublayer (CALayer layer)
		{
			layer.SuperLayer?.sublayers.Remove (layer);
			sublayers.Add (layer);
			layer.SuperLayer = this;
		}

		public void SetNeedsDisplayInRect (CoreGraphics.CGRect r)
		{
		}

		/// <summary>
		/// Renders nothing in this stub, unlike CoreAnimation, which draws the layer and its
		/// sublayers into the context.
		/// </summary>
		public void RenderInContext (CoreGraphics.CGContext ctx)
		{
		}
	}
}
