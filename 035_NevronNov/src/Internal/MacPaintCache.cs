/*
 * Builds the Mac form of the paint cache, where MacPaintCache supplies its item factory and
 * painter through two overrides. The painter draws a cached item through the visual's graphics,
 * clipped to the visual's display scene clip.
 */
using Nevron.Nov.UI;
using Nevron.Nov.Presentation;
using Nevron.Nov.Dom;
using CoreGraphics;
using Nevron.Nov.Graphics;

namespace Nevron.Nov.Internal
{
	internal class MacPaintCache : lvxb<MacPaintCacheItemFactory, MacPaintCachePainter, MacPaintCacheItem>
	{
		public MacPaintCache(NWindow window, MacPaintCacheSettings settings)
			: base(window, settings, NApplication.xnhb)
		{
		}

		internal override MacPaintCacheItemFactory UA()
		{
			return new MacPaintCacheItemFactory();
		}

		internal override MacPaintCachePainter tA()
		{
			return new MacPaintCachePainter();
		}
	}
	internal class MacPaintCachePainter : WbYb<MacPaintCacheItemFactory, MacPaintCacheItem>
	{
        public MacPaintCachePainter()
        {
        }

		internal override bool nA(Ynxb visual, NPoint location)
		{
			NRegion regionToClip = visual.GetDisplaySceneClip();
			// The cast throws if the visual's graphics does not implement ICacheItemPainter.
			return ((ICacheItemPainter)visual.Graphics).PaintCacheItem(hCYb, new lxxb(location, new CtMb(regionToClip)));
		}

		internal override void MA()
		{
			base.MA();
			if (OCYb != null)
			{
				OCYb.EnqueueRasterization();
			}
		}
	}
}
