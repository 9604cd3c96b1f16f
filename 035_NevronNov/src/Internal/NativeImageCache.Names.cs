using Nevron.Nov.Graphics;

namespace Nevron.Nov.Internal
{
	/// <summary>
	/// The native image cache; it hands on to <see cref="NativeImageCache"/>.
	/// </summary>
	internal sealed class ImageCache
	{
		internal static readonly ImageCache Instance = new ImageCache();

		internal CachedImage Acquire(NImageSource imageSource)
		{
			NativeImageCacheItem item = NativeImageCache.Instance.Acquire(imageSource);
			if (item == null || item.Image == null)
				return null;

			return new CachedImage(item);
		}
	}

	/// <summary>
	/// An acquired <see cref="NativeImageCacheItem"/>; <see cref="Eb"/> releases it.
	/// </summary>
	internal sealed class CachedImage
	{
		internal CachedImage(NativeImageCacheItem item)
		{
			m_Item = item;
		}

		internal NativeImage Image
		{
			get
			{
				return m_Item.Image;
			}
		}

		internal void Eb()
		{
			m_Item.Eb();
		}

		private readonly NativeImageCacheItem m_Item;
	}
}
