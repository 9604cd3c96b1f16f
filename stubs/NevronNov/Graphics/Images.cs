// Stands in for the images of Nevron.Nov.Graphics (NImage, NImageSource, NRaster, NPixelFormat, NImageFormat, NImageService): pixels are kept, PNG is the one codec.
using System;
using System.IO;
using System.IO.Compression;

namespace Nevron.Nov.Graphics
{
    public enum ENPixelFormat
    {
        RGB24,
        ARGB32,
        PARGB32,
        PABGR32,
        RGBA64,
    }

    public enum ENCodecPreference
    {
        Nov,
        Native,
        NativeFirst,
        NETFirst,
        BestQuality,
    }

    public sealed class NPixelFormat
    {
        NPixelFormat(ENPixelFormat format, int bytesPerPixel)
        {
            Format = format;
            BytesPerPixel = bytesPerPixel;
        }

        public static readonly NPixelFormat RGB24 = new NPixelFormat(ENPixelFormat.RGB24, 3);
        public static readonly NPixelFormat ARGB32 = new NPixelFormat(ENPixelFormat.ARGB32, 4);
        public static readonly NPixelFormat PARGB32 = new NPixelFormat(ENPixelFormat.PARGB32, 4);
        public static readonly NPixelFormat PABGR32 = new NPixelFormat(ENPixelFormat.PABGR32, 4);
        public static readonly NPixelFormat RGBA64 = new NPixelFormat(ENPixelFormat.RGBA64, 8);

        public static NPixelFormat FromFormat(ENPixelFormat format)
        {
            foreach (NPixelFormat pixelFormat in new[] { RGB24, ARGB32, PARGB32, PABGR32, RGBA64 })
            {
                if (pixelFormat.Format == format)
                    return pixelFormat;
            }
            return null;
        }

        public ENPixelFormat Format { get; private set; }
        public int BytesPerPixel { get; private set; }
    }

    public class NRaster
    {
        public NRaster(int width, int height, NPixelFormat pixelFormat, byte[] data)
        {
            rUlb = width;
            SUlb = height;
            pUlb = pixelFormat;
            QUlb = data;
        }

        public NRaster(int width, int height, NPixelFormat pixelFormat)
            : this(width, height, pixelFormat, new byte[width * height * pixelFormat.BytesPerPixel])
        {
        }

        internal int rUlb;
        internal int SUlb;
        internal NPixelFormat pUlb;
        internal byte[] QUlb;

        public int Width
        {
            get { return rUlb; }
        }

        public int Height
        {
            get { return SUlb; }
        }

        public NPixelFormat PixelFormat
        {
            get { return pUlb; }
        }

        public byte[] Data
        {
            get { return QUlb; }
        }

        /// <summary>
        /// 32-bit pixels are stored B, G, R, A in memory (little-endian ARGB).
        /// </summary>
        public NRaster Convert(NPixelFormat pixelFormat, bool copyIfSame)
        {
            // This stub converts only to PARGB32, and only from RGB24 or ARGB32. Any other pair
            // throws NotSupportedException, unlike Nevron's raster, which converts between its
            // pixel formats.
            if (pixelFormat == pUlb)
                return copyIfSame ? new NRaster(rUlb, SUlb, pUlb, (byte[])QUlb.Clone()) : this;
            if (pixelFormat != NPixelFormat.PARGB32)
                throw new NotSupportedException("Conversion to " + pixelFormat.Format + " is not supported.");

            int count = rUlb * SUlb;
            byte[] result = new byte[count * 4];
            for (int i = 0; i < count; i++)
            {
                byte b, g, r, a;
                if (pUlb == NPixelFormat.RGB24)
                {
                    b = QUlb[i * 3]; g = QUlb[i * 3 + 1]; r = QUlb[i * 3 + 2]; a = 255;
                }
                else if (pUlb == NPixelFormat.ARGB32)
                {
                    b = QUlb[i * 4]; g = QUlb[i * 4 + 1]; r = QUlb[i * 4 + 2]; a = QUlb[i * 4 + 3];
                }
                else
                {
                    throw new NotSupportedException("Conversion from " + pUlb.Format + " is not supported.");
                }
                result[i * 4] = (byte)(b * a / 255);
                result[i * 4 + 1] = (byte)(g * a / 255);
                result[i * 4 + 2] = (byte)(r * a / 255);
                result[i * 4 + 3] = a;
            }
            return new NRaster(rUlb, SUlb, pixelFormat, result);
        }
    }

    public abstract class NImageSource : NSealableObject
    {
        public abstract NRaster GetRaster(bool copy);

        public virtual double Width => GetRaster(false)?.Width ?? 0;

        public virtual double Height => GetRaster(false)?.Height ?? 0;

        /// <summary>A key equal for sources showing the same image; an immutable source is its own key.</summary>
        protected internal virtual NImageSource GetImmutableKey(bool deep)
        {
            return this;
        }

        public virtual NImageSourceData GetFrameData()
        {
            return new NImageSourceData(null, 0, GetRaster(false));
        }
    }

    /// <summary>The data of one frame of an image: its encoded bytes or its pixels.</summary>
    public struct NImageSourceData
    {
        public NImageSourceData(byte[] encodedData, int frameIndex, NRaster raster)
        {
            EncodedData = encodedData;
            FrameIndex = frameIndex;
            Raster = raster;
        }

        public byte[] EncodedData;
        public int FrameIndex;
        public NRaster Raster;
    }

    public struct NRasterImageInfo
    {
        public NRasterImageInfo(int width, int height, double resolution, NPixelFormat pixelFormat)
        {
            Width = width;
            Height = height;
            Resolution = resolution;
            PixelFormat = pixelFormat;
        }

        public int Width;
        public int Height;
        public double Resolution;
        public NPixelFormat PixelFormat;
    }

    public class NEncodedImageSource : NImageSource
    {
        public NEncodedImageSource(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; private set; }

        public NImageFormat ImageFormat => NImageFormat.FromData(Data);

        public override NImageSourceData GetFrameData()
        {
            return new NImageSourceData(Data, 0, null);
        }

        public override NRaster GetRaster(bool copy)
        {
            NImageFormat format = NImageFormat.FromData(Data);
            return format == null ? null : format.CreateDecoder(Data).CreateFrameRaster(0);
        }
    }

    public class NRasterImageSource : NImageSource
    {
        public NRasterImageSource(NRaster raster)
        {
            Raster = raster;
        }

        public NRaster Raster { get; private set; }

        public override NRaster GetRaster(bool copy)
        {
            return copy ? Raster.Convert(Raster.PixelFormat, true) : Raster;
        }
    }

    public class NImage
    {
        public NImage(NImageSource imageSource)
        {
            ImageSource = imageSource;
        }

        public NImageSource ImageSource { get; private set; }

        public static NImage FromBytes(byte[] data)
        {
            return new NImage(new NEncodedImageSource(data));
        }
    }

    public class NImageData
    {
        public NImageData(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; private set; }
    }

    public class NImageEncoderSettings
    {
    }

    public class NPngEncoderSettings : NImageEncoderSettings
    {
    }

    public class NJpegEncoderSettings : NImageEncoderSettings
    {
    }

    public class NImageDecoder
    {
        /// <summary>
        /// The stand-in carries no pixel codecs, so no frame is decoded.
        /// </summary>
        public virtual NRaster CreateFrameRaster(int index)
        {
            return null;
        }
    }

    public sealed class NImageFormat
    {
        NImageFormat(string name, params byte[] signature)
        {
            Name = name;
            m_Signature = signature;
        }

        public static readonly NImageFormat Png = new NImageFormat("Png", 0x89, 0x50, 0x4E, 0x47);
        public static readonly NImageFormat Jpeg = new NImageFormat("Jpeg", 0xFF, 0xD8);
        public static readonly NImageFormat Bmp = new NImageFormat("Bmp", 0x42, 0x4D);
        public static readonly NImageFormat Gif = new NImageFormat("Gif", 0x47, 0x49, 0x46);
        public static readonly NImageFormat Tiff = new NImageFormat("Tiff", 0x49, 0x49, 0x2A);

        public string Name { get; private set; }

        public ENCodecPreference DecoderPreference { get; set; } = ENCodecPreference.NativeFirst;

        /// <summary>
        /// This stub ignores the data and returns the base decoder whatever the format. Its frames
        /// are therefore always null, so NEncodedImageSource.GetRaster gives null for any bytes,
        /// unlike Nevron, which decodes the image.
        /// </summary>
        public NImageDecoder CreateDecoder(byte[] data)
        {
            return new NImageDecoder();
        }

        public static NImageFormat FromData(byte[] data)
        {
            foreach (NImageFormat format in new[] { Png, Jpeg, Bmp, Gif, Tiff })
            {
                if (data != null && data.Length >= format.m_Signature.Length && data.AsSpan(0, format.m_Signature.Length).SequenceEqual(format.m_Signature))
                    return format;
            }
            return null;
        }

        readonly byte[] m_Signature;
    }

    public class NImageService
    {
        /// <summary>
        /// Decodes a TIFF image with the platform codec; the stand-in carries none, so nothing is
        /// decoded.
        /// </summary>
        internal virtual NRaster SKKj(byte[] data)
        {
            return null;
        }

        /// <summary>
        /// This stub encodes only PNG and ignores settings and preference. Every other format
        /// throws NotSupportedException, unlike Nevron's image service, which also encodes formats
        /// such as JPEG.
        /// </summary>
        public virtual NImageData EncodeRaster(NRaster raster, NImageFormat format, NImageEncoderSettings settings, ENCodecPreference preference)
        {
            if (format != NImageFormat.Png)
                throw new NotSupportedException(format.Name + " encoding is not supported.");
            return new NImageData(EncodePng(raster));
        }

        static byte[] EncodePng(NRaster raster)
        {
            int width = raster.Width, height = raster.Height;
            MemoryStream pixels = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[width * 4 + 1];
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        int i = (y * width + x) * raster.PixelFormat.BytesPerPixel;
                        byte a = raster.PixelFormat == NPixelFormat.RGB24 ? (byte)255 : raster.Data[i + 3];
                        for (int c = 0; c < 3; c++)
                        {
                            int value = raster.Data[i + 2 - c];
                            if (raster.PixelFormat == NPixelFormat.PARGB32 && a != 0)
                                value = Math.Min(255, value * 255 / a);
                            row[1 + x * 4 + c] = (byte)value;
                        }
                        row[4 + x * 4] = a;
                    }
                    zlib.Write(row, 0, row.Length);
                }
            }

            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            byte[] header = new byte[13];
            WriteInt(header, 0, width);
            WriteInt(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", pixels.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteChunk(Stream stream, string type, byte[] data)
        {
            byte[] buffer = new byte[data.Length + 12];
            WriteInt(buffer, 0, data.Length);
            for (int i = 0; i < 4; i++)
                buffer[4 + i] = (byte)type[i];
            Array.Copy(data, 0, buffer, 8, data.Length);
            WriteInt(buffer, 8 + data.Length, (int)Crc32(buffer, 4, data.Length + 4));
            stream.Write(buffer, 0, buffer.Length);
        }

        static uint Crc32(byte[] buffer, int offset, int count)
        {
            uint crc = 0xFFFFFFFF;
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= buffer[i];
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
        }

        static void WriteInt(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }
    }

    /// <summary>The paint settings; caches created through them follow their changes.</summary>
    public class NPaintSettings
    {
        public int ImageCacheCapacity
        {
            get { return m_ImageCacheCapacity; }
            set
            {
                m_ImageCacheCapacity = value;
                if (Changed != null)
                    Changed(this);
            }
        }

        int m_ImageCacheCapacity = 64 * 1024 * 1024;

        public event Function<NPaintSettings> Changed;

        /// <summary>Creates a cache that follows these settings.</summary>
        internal Nevron.Nov.Internal.ftx<TKey, TValue> hlhb<TKey, TValue>()
        {
            Nevron.Nov.Internal.ftx<TKey, TValue> cache = new Nevron.Nov.Internal.ftx<TKey, TValue>();
            Klhb(cache);
            return cache;
        }

        /// <summary>Applies these settings to cache.</summary>
        internal void Klhb<TKey, TValue>(Nevron.Nov.Internal.ftx<TKey, TValue> cache)
        {
            cache.Capacity = ImageCacheCapacity;
        }
    }
}

namespace Nevron.Nov.Internal
{
    using Nevron.Nov.Graphics;

    /// <summary>
    /// Writes a raster in the toolkit's own raster encoding: width, height and pixel format, then the
    /// pixel bytes.
    /// </summary>
    internal sealed class rflb
    {
        internal byte[] Encode(NRaster raster)
        {
            MemoryStream stream = new MemoryStream();
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(raster.Width);
                writer.Write(raster.Height);
                writer.Write((int)raster.PixelFormat.Format);
                writer.Write(raster.Data);
            }
            return stream.ToArray();
        }
    }

    /// <summary>Reads a raster written by <see cref="rflb"/>.</summary>
    internal sealed class CGlb : NImageDecoder
    {
        internal CGlb(byte[] data)
        {
            m_Data = data;
        }

        public override NRaster CreateFrameRaster(int index)
        {
            using (BinaryReader reader = new BinaryReader(new MemoryStream(m_Data)))
            {
                int width = reader.ReadInt32();
                int height = reader.ReadInt32();
                NPixelFormat format = NPixelFormat.FromFormat((ENPixelFormat)reader.ReadInt32());
                return new NRaster(width, height, format, reader.ReadBytes(width * height * format.BytesPerPixel));
            }
        }

        readonly byte[] m_Data;
    }

    /// <summary>The PNG decoder; the stand-in carries no pixel codecs.</summary>
    internal sealed class MClb : NImageDecoder
    {
        internal MClb(byte[] data)
        {
        }
    }

    /// <summary>The JPEG decoder; the stand-in carries no pixel codecs.</summary>
    internal sealed class pllb : NImageDecoder
    {
        internal pllb(byte[] data)
        {
        }
    }
}

namespace Nevron.Nov.Internal
{
    using Nevron.Nov.Graphics;

    /// <summary>An image source that makes its pixels itself.</summary>
    internal abstract class Sxrb : NImageSource
    {
        /// <summary>The size, resolution and pixel format, set by <see cref="UpdateImageInfo"/>.</summary>
        internal NRasterImageInfo rGQb;

        protected abstract void UpdateImageInfo();

        /// <summary>Makes the pixels.</summary>
        internal abstract NRaster Ib();

        public override double Width
        {
            get
            {
                UpdateImageInfo();
                return rGQb.Width;
            }
        }

        public override double Height
        {
            get
            {
                UpdateImageInfo();
                return rGQb.Height;
            }
        }

        public override NRaster GetRaster(bool copy) => Ib();
    }
}
