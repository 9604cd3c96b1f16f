using System.Buffers.Binary;
using System.IO;

namespace ValdeTra.util
{
    /// <summary>
    /// Reads and writes little-endian integers in byte arrays and streams.
    /// </summary>
    public static class LittleEndian
    {
        public static int getInt(byte[] data, int offset)
        {
            return BinaryPrimitives.ReadInt32LittleEndian(new System.ReadOnlySpan<byte>(data, offset, 4));
        }

        public static void putInt(byte[] data, int offset, int value)
        {
            BinaryPrimitives.WriteInt32LittleEndian(new System.Span<byte>(data, offset, 4), value);
        }

        /// <summary>
        /// Reads the next four bytes of the stream; a stream that ends first throws EndOfStreamException.
        /// </summary>
        public static int readInt(Stream stream)
        {
            byte[] data = new byte[4];
            int read = 0;
            while (read < 4)
            {
                int count = stream.Read(data, read, 4 - read);
                if (count <= 0)
                {
                    throw new EndOfStreamException();
                }
                read += count;
            }
            return getInt(data, 0);
        }
    }
}
