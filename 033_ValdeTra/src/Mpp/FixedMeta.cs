using System;
using System.IO;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// The FixedMeta stream beside a FixedData stream: a 16 byte header (magic number, unknown,
    /// unknown, item count) then one fixed size entry per item of the FixedData. The entry holds the
    /// offset of the item in FixedData at byte 4.
    /// </summary>
    public class FixedMeta : MPPComponent
    {
        private const int MAGIC = unchecked((int)0xFADFADBA);
        private const int HEADER_SIZE = 16;

        private object[] m_array;
        private int m_itemCount;
        private int m_itemSize;

        /// <summary>
        /// Item size taken from the stream: what follows the header shared by the header count.
        /// </summary>
        public FixedMeta(Stream mInputStream)
        {
            if (readInt(mInputStream) != MAGIC) throw new IOException("Bad magic number");
            readInt(mInputStream);
            readInt(mInputStream);
            int headerCount = readInt(mInputStream);
            long available = mInputStream.Length - mInputStream.Position;
            Init(mInputStream, headerCount > 0 ? (int)(available / headerCount) : 0, headerCount, false);
        }

        public FixedMeta(Stream mInputStream, int itemSize) : this(mInputStream, itemSize, false)
        {
        }

        /// <summary>
        /// With allItems the item count is the number of entries the stream holds rather than the
        /// count of the header.
        /// </summary>
        public FixedMeta(Stream mInputStream, int itemSize, bool allItems)
        {
            if (readInt(mInputStream) != MAGIC) throw new IOException("Bad magic number");
            readInt(mInputStream);
            readInt(mInputStream);
            int headerCount = readInt(mInputStream);
            Init(mInputStream, itemSize, headerCount, allItems);
        }

        /// <summary>
        /// The item size is the first of itemSizes that divides what follows the header into no fewer
        /// entries than otherItemCount, with the fewest entries to spare.
        /// </summary>
        public FixedMeta(Stream mInputStream, int[] itemSizes, int otherItemCount)
        {
            if (readInt(mInputStream) != MAGIC) throw new IOException("Bad magic number");
            readInt(mInputStream);
            readInt(mInputStream);
            int headerCount = readInt(mInputStream);
            long available = mInputStream.Length - mInputStream.Position;
            int itemSize = itemSizes[0];
            long spare = long.MaxValue;
            foreach (int size in itemSizes)
            {
                if (available % size != 0 || available / size < otherItemCount || available / size - otherItemCount >= spare)
                    continue;
                itemSize = size;
                spare = available / size - otherItemCount;
            }
            Init(mInputStream, itemSize, headerCount, false);
        }

        private void Init(Stream mInputStream, int itemSize, int headerCount, bool allItems)
        {
            m_itemSize = itemSize;
            long available = mInputStream.Length - mInputStream.Position;
            int adjustedCount = itemSize > 0 ? (int)(available / itemSize) : 0;
            m_itemCount = allItems ? adjustedCount : Math.Max(0, Math.Min(headerCount, adjustedCount));

            m_array = new object[adjustedCount];
            for (int i = 0; i < adjustedCount; i++)
                m_array[i] = readByteArray(mInputStream, itemSize);
        }

        public virtual int ItemCount
        {
            get { return m_itemCount; }
        }

        public virtual int AdjustedItemCount
        {
            get { return m_array.Length; }
        }

        public virtual int ItemSize
        {
            get { return m_itemSize; }
        }

        /// <summary>
        /// The entry of the item, or null past the entries the stream holds.
        /// </summary>
        public virtual byte[] getByteArrayValue(int index)
        {
            if (index < 0 || index >= m_array.Length)
                return null;
            return (byte[])m_array[index];
        }

        public override string ToString()
        {
            return "FixedMeta: items " + m_itemCount + " of " + m_array.Length + ", item size " + m_itemSize;
        }
    }
}
