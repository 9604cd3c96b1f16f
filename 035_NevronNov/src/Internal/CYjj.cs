using System;
using System.IO;
using Nevron.Nov.Graphics;
using CoreGraphics;
using AppKit;

namespace Nevron.Nov.Internal
{
	internal class CYjj : NativeResource
	{
		internal const int tYjj = 4;
		internal const int UYjj = 8;
		internal const int vYjj = 32;
		internal const int WYjj = 4;
		/// <summary>
		/// 32-bit pixels, little-endian byte order with premultiplied alpha first; the stride is 4
		/// bytes per pixel, so width 100 gives 400 bytes per row.
		/// </summary>
		internal const CGBitmapFlags xYjj = CGBitmapFlags.ByteOrder32Little | CGBitmapFlags.PremultipliedFirst;
		internal CGImage YYjj;
		internal int AAKj;
		internal int bAKj;

		public CYjj(CGImage image)
		{
			if (image == null)
			{
				throw new ArgumentNullException("image");
			}
			YYjj = image;
			AAKj = (int)image.Width;
			bAKj = (int)image.Height;
		}

		public CYjj(MemoryStream stream)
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
			YYjj = nSImageRep.CGImage;
			nSImage.RemoveRepresentation(nSImageRep);
			nSImageRep.Dispose();
			AAKj = (int)YYjj.Width;
			bAKj = (int)YYjj.Height;
		}

		public CYjj(int width, int height)
		{
			YYjj = new CGImage(width, height, 8, 32, 4 * width, NativeConvert.ColorSpace, CGBitmapFlags.ByteOrder32Little | CGBitmapFlags.PremultipliedFirst, (CGDataProvider)null, null, false, CGColorRenderingIntent.Default);
			AAKj = width;
			bAKj = height;
		}

		public NRaster hYjj()
		{
			int aAKj = AAKj;
			int bAKj = this.bAKj;
			using CGBitmapContext cGBitmapContext = new CGBitmapContext(IntPtr.Zero, aAKj, bAKj, 8, 4 * aAKj, NativeConvert.ColorSpace, CGBitmapFlags.ByteOrder32Little | CGBitmapFlags.PremultipliedFirst);
			cGBitmapContext.DrawImage(new CoreGraphics.CGRect(0f, 0f, aAKj, bAKj), YYjj);

			// A 10×20 image yields 10*20*4 = 800 bytes.
			int num2 = aAKj * bAKj * 4;
			byte[] array2 = new byte[num2];
			System.Runtime.InteropServices.Marshal.Copy(cGBitmapContext.Data, array2, 0, num2);

			return new NRaster(aAKj, bAKj, NPixelFormat.PARGB32, array2);
		}

		protected override void Dispose(bool IYjj)
		{
			if (YYjj != null)
			{
				YYjj.Dispose();
				YYjj = null;
				AAKj = 0;
				bAKj = 0;
			}
		}

        internal static CYjj jYjj(byte[] data, int index, NImageFormat NImageFormat)
        {
            if (NImageFormat == null)
                return null;

            // Frames other than the first always go through the toolkit decoder.
            if (index != 0)
            {
                return pYjj(data, index, NImageFormat);
            }

            switch (NImageFormat.DecoderPreference)
            {
                case ENCodecPreference.NativeFirst:
                {
                    CYjj CYjj = null;
                    try
                    {
                        CYjj = pYjj(data, index, NImageFormat);
                    }
                    catch
                    {
                    }

                    return CYjj ?? new CYjj(new MemoryStream(data, false));
                }
                case ENCodecPreference.NETFirst:
                    try
                    {
                        return new CYjj(new MemoryStream(data, false));
                    }
                    catch
                    {
                        return pYjj(data, index, NImageFormat);
                    }
                default:
                    return pYjj(data, index, NImageFormat);
            }
        }

        internal static CYjj nYjj(NRaster OYjj)
		{
			// A raster with zero width or height gives null.
			if (OYjj.rUlb == 0 || OYjj.SUlb == 0)
			{
				return null;
			}

			int iUlb = OYjj.rUlb;
			int num = OYjj.SUlb;
			int num2 = 4 * iUlb;
			CGBitmapFlags info;
			switch (OYjj.pUlb.Format)
			{
				case ENPixelFormat.RGB24:
					info = CGBitmapFlags.ByteOrder32Little | CGBitmapFlags.First;
					break;
				case ENPixelFormat.ARGB32:
					info = CGBitmapFlags.ByteOrder32Little | CGBitmapFlags.PremultipliedFirst;
					break;
				case ENPixelFormat.RGBA64:
					info = CGBitmapFlags.ByteOrder32Big | CGBitmapFlags.Last;
					break;
				// Other formats are converted to premultiplied 32-bit before wrapping.
				default:
					info = CGBitmapFlags.ByteOrder32Little | CGBitmapFlags.PremultipliedFirst;
					OYjj = OYjj.Convert(NPixelFormat.PARGB32, false);
					break;
			}
			byte[] array = OYjj.QUlb;
			int num3 = array.Length;
			// The pixels are copied into unmanaged memory that is freed as soon as the image is
			// created.
			IntPtr intPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(num3);
			System.Runtime.InteropServices.Marshal.Copy(array, 0, intPtr, num3);
			try
			{
				using CGDataProvider pAe = new CGDataProvider(intPtr, num3, false);
				return new CYjj(new CGImage(iUlb, num, 8, 32, num2, NativeConvert.ColorSpace, info, pAe, null, false, CGColorRenderingIntent.Default));
			}
			finally
			{
				System.Runtime.InteropServices.Marshal.FreeHGlobal(intPtr);
			}
		}

		private static CYjj pYjj(byte[] QYjj, int rYjj, NImageFormat SYjj)
		{
			NRaster nRaster = SYjj.CreateDecoder(QYjj).CreateFrameRaster(rYjj);
			if (nRaster == null)
			{
				return null;
			}
			return nYjj(nRaster);
		}
	}
}
