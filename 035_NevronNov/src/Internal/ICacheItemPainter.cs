namespace Nevron.Nov.Internal
{
	/// <summary>
	/// A graphics that can paint a cached item where the paint cache places it.
	/// </summary>
	internal interface ICacheItemPainter
	{
		bool PaintCacheItem(MacPaintCacheItem cacheItem, lxxb drawInfo);
	}
}
