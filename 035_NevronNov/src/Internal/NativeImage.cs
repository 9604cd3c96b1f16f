/*
 * Wraps a CoreGraphics image together with its pixel width and height, so the rest of the Mac code
 * can draw it and convert it to and from toolkit rasters. An instance can be built four ways: from
 * an existing CGImage, from encoded bytes read through NSImage, as a blank image of a given size,
 * or from an NRaster whose pixels are copied into a new CGImage. Decode picks between the toolkit
 * decoder and native decoding according to the format's decoder preference. Dispose releases the
 * CGImage and resets both sizes to zero.
 */
using System;
using System.IO;
using Nevron.Nov.Graphics;
using CoreGraphics;
using AppKit;

namespace Nevron.Nov.Internal
{
	internal class NativeImage : NativeResource
	{
		internal const int tYjj = 4;
		internal const int BitsPerComponent = 8;
		internal const int BitsPerPixel = 32;
		internal const int WYjj = 4;
		/// <summary>
		/// 32-bit pixels, little-endian byte order with premultiplied alpha first; the stride is 4
		/// bytes per pixel, so width 100 gives 400 bytes per row.
		/// </summary>
		internal const CGBitmapFlags BitmapFlags = CGBitmapFlags.ByteOrder32Little | CGBitmapFlags.PremultipliedFirst;
		/// <summary>
		/// Null after Dispose; code that reads it afterwards must check for null.
		/// </summary>
		internal CGImage Image;
		internal int Width;
		internal int Height;

		public NativeImage(CGImage image)
		{
			if (image == null)
			{
				throw new ArgumentNullException("image");
			}
			Image = image;
			Width = (int)image.Width;
			Height = (int)image.Height;
		}

		/// <summary>
		/// Throws when the stream is null or when NSImage cannot read an image from it.
		/// </summary>
		public NativeImage(MemoryStream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
			using NSImage nSImage = NSImage.FromStream(stream);
			if (nSImage == null)
			{
				throw new Exception("Failed to read image from stream");
			}
			// Only the first representation is used; it is taken out of the image before that
			// image is disposed.
			NSImageRep nSImageRep = nSImage.Representations()[0];
			Image = nSImageRep.CGImage;
			nSImage.RemoveRepresentation(nSImageRep);
			nSImageRep.Dispose();
			Width = (int)Image.Width;
			Height = (int)Image.Height;
		}

		public NativeImage(int width, int height)
		{
			Image = new CGImage(width, height, BitsPerComponent, BitsPerPixel, 4 * width, NativeConvert.ColorSpace, BitmapFlags, (CGDataProvider)null, null, false, CGColorRenderingIntent.Default);
			Width = width;
			Height = height;
		}

		public NRaster ToRaster()
		{
			int width = Width;
			int height = Height;
			using CGBitmapContext cGBitmapContext = new CGBitmapContext(IntPtr.Zero, width, height, BitsPerComponent, 4 * width, NativeConvert.ColorSpace, BitmapFlags);
			cGBitmapContext.DrawImage(new CoreGraphics.CGRect(0f, 0f, width, height), Image);

			// A 10×20 image yields 10*20*4 = 800 bytes.
			int byteCount = width * height * 4;
			byte[] pixels = new byte[byteCount];
			System.Runtime.InteropServices.Marshal.Copy(cGBitmapContext.Data, pixels, 0, byteCount);

			return new NRaster(width, height, NPixelFormat.PARGB32, pixels);
		}

		protected override void Dispose(bool disposing)
		{
			if (Image != null)
			{
				Image.Dispose();
				Image = null;
				Width = 0;
				Height = 0;
			}
		}

        /// <summary>
        /// Returns null for a null format. With NETFirst, toolkit errors are swallowed and native
        /// decoding is the fallback, whose errors propagate. With NativeFirst, any native exception
        /// falls back to the toolkit decoder, whose errors propagate. Any other preference uses
        /// only the toolkit.
        /// </summary>
        internal static NativeImage Decode(byte[] data, int index, NImageFormat NImageFormat)
        {
            if (NImageFormat == null)
                return null;

            // Frames other than the first always go through the toolkit decoder.
            if (index != 0)
            {
                return DecodeWithToolkit(data, index, NImageFormat);
            }

            switch (NImageFormat.DecoderPreference)
            {
                case ENCodecPreference.NETFirst:
                {
                    NativeImage image = null;
                    try
                    {
                        image = DecodeWithToolkit(data, index, NImageFormat);
                    }
                    catch
                    {
                    }

                    // Also covers a toolkit decoder that returns null without throwing, for
                    // example when it makes no raster for the frame.
                    return image ?? new NativeImage(new MemoryStream(data, false));
                }
                case ENCodecPreference.NativeFirst:
                    try
                    {
                        return new NativeImage(new MemoryStream(data, false));
                    }
                    catch
                    {
                        return DecodeWithToolkit(data, index, NImageFormat);
                    }
                default:
                    return DecodeWithToolkit(data, index, NImageFormat);
            }
        }

        internal static NativeImage FromRaster(NRaster raster)
		{
			// A raster with zero width or height gives null.
			if (raster.rUlb == 0 || raster.SUlb == 0)
			{
				return null;
			}

			int width = raster.rUlb;
			int height = raster.SUlb;
			int stride = 4 * width;
			CGBitmapFlags info;
			// Only RGB24 and ARGB32 are wrapped without conversion.
			switch (raster.pUlb.Format)
			{
				case ENPixelFormat.RGB24:
					info = CGBitmapFlags.ByteOrder32Little | CGBitmapFlags.First;
					break;
				case ENPixelFormat.ARGB32:
					info = BitmapFlags;
					break;
				// 64-bit pixels have no 32-bit layout to wrap; they and other formats are converted to
				// premultiplied 32-bit before wrapping.
				case ENPixelFormat.RGBA64:
				default:
					info = BitmapFlags;
					raster = raster.Convert(NPixelFormat.PARGB32, false);
					break;
			}
			byte[] pixels = raster.QUlb;
			int length = pixels.Length;
			// The pixels are copied into unmanaged memory that is freed as soon as the image is
			// created.
			IntPtr intPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(length);
			System.Runtime.InteropServices.Marshal.Copy(pixels, 0, intPtr, length);
			try
			{
				using CGDataProvider provider = new CGDataProvider(intPtr, length, false);
				return new NativeImage(new CGImage(width, height, BitsPerComponent, BitsPerPixel, stride, NativeConvert.ColorSpace, info, provider, null, false, CGColorRenderingIntent.Default));
			}
			finally
			{
				System.Runtime.InteropServices.Marshal.FreeHGlobal(intPtr);
			}
		}

		/// <summary>
		/// Returns null when the decoder gives no raster for the index. Otherwise FromRaster runs,
		/// which also returns null for a zero-sized raster.
		/// </summary>
		private static NativeImage DecodeWithToolkit(byte[] data, int index, NImageFormat format)
		{
			NRaster nRaster = format.CreateDecoder(data).CreateFrameRaster(index);
			if (nRaster == null)
			{
				return null;
			}
			return FromRaster(nRaster);
		}
	}
}
