using System.IO;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Base of the blocks read from the streams of an MPP file (FixedMeta, FixedData, VarMeta,
    /// Var2Data, Props ...): little-endian reads from the stream.
    /// </summary>
    public abstract class MPPComponent
    {
        protected MPPComponent()
        {
        }

        protected internal int readInt(Stream mInputStream)
        {
            byte[] data = readByteArray(mInputStream, 4);
            return (data[0] & 0xFF) | ((data[1] & 0xFF) << 8) | ((data[2] & 0xFF) << 16) | ((data[3] & 0xFF) << 24);
        }

        protected internal int readShort(Stream mInputStream)
        {
            byte[] data = readByteArray(mInputStream, 2);
            return (data[0] & 0xFF) | ((data[1] & 0xFF) << 8);
        }

        protected internal int readByte(Stream mInputStream)
        {
            int b = mInputStream.ReadByte();
            if (b < 0)
                throw new EndOfStreamException();
            return b;
        }

        /// <summary>
        /// Reads exactly size bytes; a stream that ends first throws.
        /// </summary>
        protected internal byte[] readByteArray(Stream mInputStream, int size)
        {
            byte[] data = new byte[size];
            int read = 0;
            while (read < size)
            {
                int n = mInputStream.Read(data, read, size - read);
                if (n <= 0)
                    throw new EndOfStreamException();
                read += n;
            }
            return data;
        }
    }
}
