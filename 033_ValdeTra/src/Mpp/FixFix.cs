using System.IO;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// A block of fixed-size items, such as the FixFix streams of Project 98 files.
    /// </summary>
    internal sealed class FixFix : MPPComponent
    {
        private readonly byte[][] m_array;

        internal FixFix(int itemSize, Stream mInputStream)
        {
            int count = (int) (mInputStream.Length / itemSize);
            this.m_array = new byte[count][];
            for (int i = 0; i < count; i++)
            {
                this.m_array[i] = readByteArray(mInputStream, itemSize);
            }
        }

        internal int ItemCount => this.m_array.Length;

        internal byte[] getByteArrayValue(int index)
        {
            return this.m_array[index];
        }
    }
}
