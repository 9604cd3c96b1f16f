using Nevron.Nov.Graphics;
using System;
using System.Linq;
using AppKit;
using Nevron.Nov.DataStructures;
using Nevron.Nov.Presentation;
using Nevron.Nov.UI;
using System.Threading;

namespace Nevron.Nov.Internal
{
	/// <summary>
	/// Native image cache for the Mac implementation.
	/// 
	/// Image sources are represented by <see cref="NativeImage"/> objects, which hold the image in a CoreGraphics native 
	/// frame buffer.
	/// </summary>
	internal class NativeImageCache : NativeResource
	{
		internal ftx<object, NativeImageCacheItem> Cache;
		internal NativeImageCacheItem ErrorImage;
		internal object SyncRoot = new object();

		public NativeImageCache()
		{
			var settings = NApplication.Ynhb;
			Cache = settings.hlhb<object, NativeImageCacheItem>();
			// Lets the application settings reapply limits to the cache whenever they change.
			settings.Changed += args =>
			{
				settings.Klhb(Cache);
			};
		}

		/// <summary>
		/// The caller receives one reference and must release it with Eb. A newly inserted item
		/// also gets one extra reference held by the cache, so it survives the caller's release. If
		/// another thread inserted first, the cached value returned by the lookup is not used; the
		/// fresh item carries only the caller's reference.
		/// </summary>
		internal NativeImageCacheItem Acquire(NImageSource imageSource)
		{
			NativeImageCacheItem result = null;
			var key = imageSource.GetImmutableKey(true);

			if (!Cache.ntx(key, out result))
			{
				result = CreateItem(imageSource);
				if (Cache.ptx(key, result))
				{ // if the insert succeeds we have added a new reference to the value

					// the value has refcount +1 from insert
					result.fb();
				}

			}
			result.fb();
			return result;
		}

		/// <summary>
		/// Dispose all native items in our cache.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if (Cache != null)
			{
				var it = Cache.GetIterator();
				while (it.MoveNext())
				{
					it.Current.Value.Dispose();
				}
				Cache = null;
			}

			if (ErrorImage != null)
			{
				ErrorImage.Dispose();
				ErrorImage = null;
			}
		}


		/// <summary>
		/// Never returns a failed image to the caller. On any failure it returns the shared error
		/// placeholder, created on first need.
		/// </summary>
		private NativeImageCacheItem CreateItem(NImageSource imageSource)
		{
			try
			{
				var result = TryCreateItem(imageSource);
				if (result != null)
					return result;
			}
			catch (Exception exc)
			{
				NTrace.WriteException("Create Native Image failed", exc);
			}

			// Lazy initialize this placeholder value
			if (ErrorImage == null)
			{
				ErrorImage = TryCreateItem(NResources.Image_ImageService_Error_png.ImageSource);
				if (ErrorImage != null)
					ErrorImage.IsPermanent = true;
			}

			// Log the error and return the placeholder value.
			TryCreateItem(imageSource);
			return ErrorImage;
		}


		/// <summary>
		/// Encoded data takes precedence over a raster. The cast assumes that a source with encoded
		/// data is an NEncodedImageSource. Returns null when neither is present or creation fails.
		/// </summary>
		private NativeImageCacheItem TryCreateItem(NImageSource imageSource)
		{
			NativeImage result = null;
			NImageSourceData data = imageSource.GetFrameData();
			try
			{
				if (data.EncodedData != null)
				{
					result = NativeImage.Decode(data.EncodedData, data.FrameIndex, ((NEncodedImageSource)imageSource).ImageFormat);
					if (result != null)
						return new NativeImageCacheItem(result);
				}
				else if (data.Raster != null)
				{
					result = NativeImage.FromRaster(data.Raster);
					if (result != null)
						return new NativeImageCacheItem(result);
				}
			}
			catch (Exception exc)
			{
				NTrace.WriteException("Create Native Image failed", exc);
			}

			return null;
		}

		internal static readonly NativeImageCache Instance = new NativeImageCache();
	}

	/// <summary>
	/// Native Cocoa image cache item.
	/// 
	/// Items created by <see cref="NativeImageCache"/> are reference counted. Only if the reference count reaches 0 we
	/// dispose the object <see cref="Image"/> in order to free up the native frame buffer under that <see cref="NativeImage"/>.
	/// </summary>
	internal class NativeImageCacheItem :
		NativeResource,
		hKAb,
		rQjd
	{
		/// <summary>
		/// <see cref="NativeImage"/> holds our converted image raster in a CoreGraphics native frame buffer
		/// which we will use for rendering.
		/// </summary>
		internal NativeImage Image;
		/// <summary>
		/// The size of this cache item, computed from the dimensions of <see cref="Image"/>.
		/// </summary>
		internal int MemorySize;

		/// <summary>
		/// Permanent items ignore fb and Eb, so their image is freed only by Dispose.
		/// </summary>
		internal bool IsPermanent; // when set, references are not counted
		/// <summary>
		/// Reference counter. When it drops to 0 the native image is released.
		/// </summary>
		internal int ReferenceCount;

		public NativeImageCacheItem(NativeImage image)
		{
			Image = image;
			// The product of the image's two dimensions. For example, 100 and 50 give 5000.
			MemorySize = Image.Width * Image.Height;
			ReferenceCount = 0;
		}

		/// <summary>
		/// <see cref="hKAb.hb"/> interface method.
		/// Releases a reference, see <see cref="Eb"/>.
		/// </summary>
		public void hb()
		{
			Eb();
		}

		/// <summary>
		/// <see cref="hKAb.Cb"/> interface method.
		/// </summary>
		public int Cb
		{
			get
			{
				return MemorySize;
			}
		}

		/// <summary>
		/// <see cref="rQjd.fb"/> interface method.
		/// Increments the reference counter <see cref="ReferenceCount"/>.
		/// </summary>
		public void fb()
		{
			if (IsPermanent)
				return;

			Interlocked.Increment(ref ReferenceCount);
		}

		/// <summary>
		/// <see cref="rQjd.Eb"/> interface method.
		/// Decrements the reference counter and releases the native image when no references remain.
		/// </summary>
		public void Eb()
		{
			if (IsPermanent)
				return;

			// The native image is released at zero or below. After that Image is null, so later
			// users must not draw it.
			if (Interlocked.Decrement(ref ReferenceCount) <= 0)
			{
				var image = Interlocked.Exchange(ref Image, null);
				if (image != null)
					image.Dispose();
			}
		}

		/// <summary>
		/// Dispose: Take care to release its native resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (Image != null)
			{
				Image.Dispose();
				Image = null;
			}
		}
	}

	/// <summary>
	/// Cocoa tiled image source.
	/// Draws the native image of the inner source mirrored according to the tile mode.
	/// </summary>
	internal class TiledImageSource : Sxrb
	{
		private NImageSource m_ImageSource;
		private ENTileMode m_TileMode;

		internal TiledImageSource(ENTileMode tileMode, NImageSource imageSource)
		{
			m_TileMode = tileMode;
			m_ImageSource = imageSource;
		}

		public override bool Equals(object obj)
		{
			var other = obj as TiledImageSource;
			if (other == null)
				return false;

			return m_TileMode == other.m_TileMode && m_ImageSource.Equals(other.m_ImageSource);
		}

		public override int GetHashCode()
		{
			return m_ImageSource.GetHashCode() ^ m_TileMode.GetHashCode();
		}

		public override object DeepClone()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Returns this when the inner key is already the source itself, which avoids an
		/// allocation. Otherwise it wraps the immutable inner key, so the cache key stays stable
		/// when the source is mutated.
		/// </summary>
		protected internal override NImageSource GetImmutableKey(bool deep)
		{
			NImageSource innerKey = m_ImageSource.GetImmutableKey(deep);

			if (innerKey == m_ImageSource)
				return this;

			return new TiledImageSource(m_TileMode, innerKey);
		}


		protected override void UpdateImageInfo()
		{
			int width = (int)m_ImageSource.Width;
			int height = (int)m_ImageSource.Height;
			// The same size as the raster Ib makes.
			int TWidth = width + (m_TileMode == ENTileMode.FlipX || m_TileMode == ENTileMode.FlipXY ? width : 0);
			int THeight = height + (m_TileMode == ENTileMode.FlipY || m_TileMode == ENTileMode.FlipXY ? height : 0);

			rGQb = new NRasterImageInfo(TWidth, THeight, 96, NPixelFormat.PARGB32);
		}

		/// <summary>
		/// Draws the image once, then adds mirrored copies to the right and/or below according to
		/// the tile mode. Example: a 100x50 image with FlipXY gives a 200x100 raster. The acquired
		/// cache reference is released in finally.
		/// </summary>
		unsafe internal override NRaster Ib()
		{
			NativeImageCacheItem source = NativeImageCache.Instance.Acquire(m_ImageSource);
			if (source == null)
				return null;

			try
			{
				bool tileX = m_TileMode == ENTileMode.FlipX || m_TileMode == ENTileMode.FlipXY;
				bool tileY = m_TileMode == ENTileMode.FlipY || m_TileMode == ENTileMode.FlipXY;
				int width = (int)m_ImageSource.Width;
				int height = (int)m_ImageSource.Height;

				// Create a tiled rectangle between [1..2] the width/height of the image
				int TWidth = width + (tileX ? width : 0);
				int THeight = height + (tileY ? height : 0);

				// Create a native bitmap context
				using (var cg = new CoreGraphics.CGBitmapContext(IntPtr.Zero, TWidth, THeight, 8, 4 * TWidth, NativeConvert.ColorSpace, CoreGraphics.CGImageAlphaInfo.PremultipliedLast))
				{
					CoreGraphics.CGRect src = new CoreGraphics.CGRect(0, 0, width, height);

					NMatrix matrix = NMatrix.CreateScalingMatrix(1, -1, new NPoint(TWidth * 0.5, THeight * 0.5));

					for (int i = 0; i < 4; i++)
					{
						matrix = NMatrix.Identity;

						switch (i)
						{
							case 0:
								matrix.Translate(0, THeight - height);
								break;
							case 1:
								if (!tileX)
								{
									continue;
								}
								matrix.Scale(-1, 1);
								matrix.Translate(2 * width, THeight - height);
								break;
							case 2:
								if (!tileY)
								{
									continue;
								}
								matrix.Scale(1, -1);
								matrix.Translate(0, height);
								break;
							case 3:
								if (!tileX || !tileY)
								{
									continue;
								}
								matrix.Scale(-1, -1);
								matrix.Translate(2 * width, height);
								break;
							default:
								throw new Exception("We do not need more tiles");
						}

						cg.SaveState();

						cg.ConcatCTM(NativeConvert.ToCGAffineTransform(ref matrix));
						cg.DrawImage(src, source.Image.Image);

						cg.RestoreState();
					}

					var raster = new NRaster(TWidth, THeight, NPixelFormat.PABGR32);

					// Equals the whole context buffer because the row stride is exactly 4 * TWidth
					// with no padding.
					int TSize = TWidth * THeight * 4;
					var data = raster.QUlb;
					byte* bmpData = (byte*)cg.Data;

					for (int i = 0; i < TSize; ++i)
						data[i] = bmpData[i];

					return raster;
				}
			}
			finally
			{
				source.Eb();
			}
		}
	}
}
