// Stands in for the data transfer of Nevron.Nov.UI (NDataFormat, NDataObject and the store behind it): formats are known by name and serialize their values to bytes.
using System.Collections.Generic;
using Nevron.Nov.DataStructures;
using Nevron.Nov.Graphics;
using Nevron.Nov.Internal;

namespace Nevron.Nov.UI
{
    /// <summary>The store behind an <see cref="NDataObject"/>.</summary>
    public interface KAO
    {
        bool IsReadOnly();
        void SetData(NDataFormat format, object obj);
        bool ContainsData(NDataFormat format);
        NDataFormat[] GetFormats();
        object GetData(NDataFormat format);
    }

    public class NDataObject
    {
        public NDataObject(KAO store)
        {
            m_Store = store;
        }

        public bool ContainsData(NDataFormat format) => m_Store.ContainsData(format);
        public NDataFormat[] GetFormats() => m_Store.GetFormats();
        public object GetData(NDataFormat format) => m_Store.GetData(format);

        readonly KAO m_Store;
    }

    /// <summary>
    /// A named data format. Text is held as UTF-16 bytes, rasters in the toolkit's raster encoding and
    /// RTF as its characters.
    /// </summary>
    public class NDataFormat
    {
        protected NDataFormat(string name)
        {
            Name = name;
            lock (s_Formats)
                s_Formats[name] = this;
        }

        public string Name { get; private set; }

        public const string NevronFormatPrefix = "Nevron.Nov.";

        public static readonly NDataFormat TextFormatString = new NDataFormat(NevronFormatPrefix + "Text");
        public static readonly NDataFormat RasterFormat = new NDataFormat(NevronFormatPrefix + "Raster");
        public static readonly NDataFormat RTFFormat = new NDataFormat(NevronFormatPrefix + "RTF");

        public static NDataFormat GetByName(string name)
        {
            lock (s_Formats)
                return s_Formats.TryGetValue(name, out NDataFormat format) ? format : null;
        }

        public virtual bool TrySerialize(object data, out byte[] bytes)
        {
            bytes = null;
            if (this == RasterFormat)
            {
                if (data is NRaster raster)
                    bytes = new rflb().Encode(raster);
            }
            else if (data is string text)
            {
                bytes = this == RTFFormat ? System.Text.Encoding.UTF8.GetBytes(text) : CvAC.dvAC.GetBytes(text);
            }

            return bytes != null;
        }

        public virtual bool TryDeserialize(byte[] bytes, out object data)
        {
            data = null;
            if (bytes == null)
                return false;

            if (this == RasterFormat)
                data = new CGlb(bytes).CreateFrameRaster(0);
            else if (this == RTFFormat)
                data = System.Text.Encoding.UTF8.GetString(bytes);
            else
                data = CvAC.dvAC.GetString(bytes);

            return data != null;
        }

        static readonly Dictionary<string, NDataFormat> s_Formats = new Dictionary<string, NDataFormat>();
    }
}
