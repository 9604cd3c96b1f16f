using System.IO;

namespace ValdeTra.util
{
    /// <summary>
    /// A field at a fixed offset of a byte block: read from the block or a stream, written back to
    /// the block.
    /// </summary>
    internal interface FixedField
    {
        void readFromBytes(byte[] data);

        void readFromStream(Stream stream);

        void writeToBytes(byte[] data);

        string toString();
    }
}
