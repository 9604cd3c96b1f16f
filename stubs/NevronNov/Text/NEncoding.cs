// Stands in for the text encodings of Nevron Open Vision (Nevron.Nov.Text.NEncoding and the encodings the toolkit ships under short names), over System.Text.
using System.Text;
using Nevron.Nov.Text;

namespace Nevron.Nov.Text
{
    public abstract class NEncoding
    {
        protected NEncoding(Encoding encoding)
        {
            m_Encoding = encoding;
        }

        public string GetString(byte[] bytes) => m_Encoding.GetString(bytes);
        public string GetString(byte[] bytes, int index, int count) => m_Encoding.GetString(bytes, index, count);
        public byte[] GetBytes(string text) => m_Encoding.GetBytes(text);
        public int GetByteCount(string text) => m_Encoding.GetByteCount(text);

        /// <summary>Encodes count characters from charIndex, which moves past them; returns the bytes written.</summary>
        public int GetBytes(char[] chars, ref int charIndex, int count, byte[] bytes, int byteIndex)
        {
            int written = m_Encoding.GetBytes(chars, charIndex, count, bytes, byteIndex);
            charIndex += count;
            return written;
        }

        /// <summary>The byte order mark.</summary>
        internal byte[] bjl => m_Encoding.GetPreamble();

        readonly Encoding m_Encoding;
    }
}

namespace Nevron.Nov.Internal
{
    /// <summary>UTF-16, little endian.</summary>
    internal sealed class CvAC : NEncoding
    {
        CvAC() : base(new UnicodeEncoding(false, true))
        {
        }

        internal static readonly CvAC dvAC = new CvAC();
    }

    /// <summary>UTF-8.</summary>
    internal sealed class hvAC : NEncoding
    {
        hvAC() : base(new UTF8Encoding(false))
        {
        }

        internal static readonly hvAC YvAC = new hvAC();
    }

    /// <summary>UTF-16, big endian: the byte order of text that has no byte order mark.</summary>
    internal sealed class AUAC : NEncoding
    {
        AUAC() : base(new UnicodeEncoding(true, true))
        {
        }

        internal static readonly AUAC bUAC = new AUAC();
    }

    /// <summary>The encodings a byte order mark names.</summary>
    internal enum GMAC
    {
        None,
        Utf8,
        Utf16LittleEndian,
        Utf16BigEndian,
    }

    /// <summary>Byte order marks.</summary>
    internal static class SMAC
    {
        internal static GMAC tMAC(byte[] data, out int preambleLength)
        {
            if (data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF)
            {
                preambleLength = 3;
                return GMAC.Utf8;
            }
            if (data.Length >= 2 && data[0] == 0xFF && data[1] == 0xFE)
            {
                preambleLength = 2;
                return GMAC.Utf16LittleEndian;
            }
            if (data.Length >= 2 && data[0] == 0xFE && data[1] == 0xFF)
            {
                preambleLength = 2;
                return GMAC.Utf16BigEndian;
            }

            preambleLength = 0;
            return GMAC.None;
        }

        internal static NEncoding WMAC(GMAC encoding)
        {
            switch (encoding)
            {
                case GMAC.Utf8:
                    return hvAC.YvAC;
                case GMAC.Utf16LittleEndian:
                    return CvAC.dvAC;
                default:
                    return AUAC.bUAC;
            }
        }
    }
}
