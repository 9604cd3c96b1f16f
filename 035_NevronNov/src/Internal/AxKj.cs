using Nevron.Nov.UI;
using Nevron.Nov.Presentation;
using Nevron.Nov.Dom;
using CoreGraphics;
using Nevron.Nov.Graphics;

namespace Nevron.Nov.Internal
{
	internal class AxKj : lvxb<MacPaintCacheItemFactory, vYKj, MacPaintCacheItem>
	{
		public AxKj(NWindow bxKj, MacPaintCacheSettings CxKj)
			: base(bxKj, CxKj, NApplication.xnhb)
		{
		}

		internal override MacPaintCacheItemFactory UA()
		{
			return new MacPaintCacheItemFactory();
		}

		internal override vYKj tA()
		{
			return new vYKj();
		}
	}
	internal class vYKj : WbYb<MacPaintCacheItemFactory, MacPaintCacheItem>
	{
        public vYKj()
        {
        }

		internal override bool nA(Ynxb WYKj, NPoint xYKj)
		{
			// Passes the scene clip and position so the visual is painted clipped to what is
			// shown.
			NRegion regionToClip = WYKj.GetDisplaySceneClip();
			return ((ICacheItemPainter)WYKj.Graphics).PaintCacheItem(hCYb, new lxxb(xYKj, new CtMb(regionToClip)));
		}

		internal override void MA()
		{
			base.MA();
			// Runs an extra step on this member only when it is set, after the base step.
			if (OCYb != null)
			{
				OCYb.EnqueueRasterization();
			}
		}
	}
}
