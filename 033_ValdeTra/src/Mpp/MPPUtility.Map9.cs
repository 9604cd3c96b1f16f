using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
    public static partial class MPPUtility
    {
        /// <summary>
        /// Reads a property block held in memory into a map from property id to its data. The
        /// block has a 16-byte header with the record count at 12 and, when byte 3 is non-zero,
        /// every byte XORed with it. Each record is a 12-byte header (size, id, options), the
        /// data, and a pad byte after an odd size. The first record of an id wins; a record
        /// running past the end stops the reading.
        /// </summary>
        public static SortedList getMap9(byte[] data)
        {
            SortedList map = new SortedList();
            if (data == null || data.Length < 16)
                return map;

            byte[] block = (byte[])data.Clone();
            int xor = block[3];
            if (xor != 0)
            {
                for (int i = 0; i < block.Length; i++)
                    block[i] ^= (byte)xor;
            }

            int count = getShort(block, 12);
            int offset = 16;
            for (int loop = 0; loop < count && offset + 12 <= block.Length; loop++)
            {
                int size = getInt(block, offset);
                int id = getInt(block, offset + 4);
                offset += 12;
                if (size < 0 || offset + size > block.Length)
                    break;
                if (size > 0 && !map.Contains(id))
                    map.Add(id, cloneSubArray(block, offset, size));
                offset += size;
                if (size % 2 != 0)
                    offset++;
            }
            return map;
        }
    }
}
