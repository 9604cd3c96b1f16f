/*
 * Loads the variable-length data blocks of an MPP stream and decodes single values from them. The
 * constructor walks the offsets listed in a VarMeta, reads at each one a four-byte length followed
 * by that many bytes, and stores the bytes in m_map keyed by offset. The getters take a unique ID
 * and a type, ask the VarMeta for the matching offset, fetch that block from m_map and decode it
 * through MPPUtility as a string, number, timestamp or raw array. The VarMeta must come from
 * metadata for this same stream, since its offsets are read as positions in it.
 */
using System.Text;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
    public class Var2Data : MPPComponent
    {
        private void InitBlock()
        {
            // Must run before the map is filled; the constructor calls it first.
            m_map = new SortedList();
        }


        private MPPFile mfile = null;

        internal byte[] data; //data

        /// <summary>
        /// Keyed by block offset; each offset is stored once, and a block that fails the size
        /// checks is stored as an empty array.
        /// </summary>
        internal SortedList m_map; //map of start -> byte[] containing var data

        /// <summary>
        /// Supplies both the offset list read by the constructor and the ID and type to offset
        /// lookups used by every getter.
        /// </summary>
        private VarMeta m_meta;

        public Var2Data(VarMeta meta, System.IO.Stream mInputStream)
        {
            InitBlock();
            m_meta = meta;
            byte[] d;

            var itemCount = m_meta.ItemCount;
            int offset;
            var size = 0;
            // One pass per metadata entry in entry order; entries that share an offset load it
            // only once.
            for (var i = 0; i < itemCount; i++)
            {
                offset = meta.getOffset(i);
                // Position is reset to 0 and then advanced by offset, which moves to that absolute
                // offset from the start of the stream.
                mInputStream.Position = 0;
                mInputStream.Seek(offset, System.IO.SeekOrigin.Current);
                // At least four bytes must remain after the offset for the length prefix;
                // otherwise the entry is skipped and gets no map key.
                if (mInputStream.Position < mInputStream.Length - 4)
                {
                    var length = readInt(mInputStream);
                    // A block whose stated length runs past the end of the stream is skipped
                    // entirely, leaving no key for that offset.
                    if (mInputStream.Position + length > mInputStream.Length) continue;
                    // size totals the bytes read so far; a block that would push it past the
                    // stream length is stored as an empty array, as is a zero or negative length.
                    // Example: stream length 100, offset 10, length 20: after the prefix the
                    // position is 14, 14 + 20 fits, size becomes 20, and 20 bytes are read.
                    if (length > 0 && size + length <= mInputStream.Length)
                    {
                        size += length;
                        d = readByteArray(mInputStream, length);
                    }
                    else
                        d = new byte[0];
                    if (!m_map.ContainsKey(offset)) m_map.Add(offset, d);
                }
            }
        }

        /// <summary>
        /// Returns whatever m_map holds for the offset; callers treat a null result as no block.
        /// </summary>
        private byte[] GetMapOffset(int offset)
        {
            var b = (byte[])m_map[offset];
            return b;
        }

        /// <summary>
        /// Checks the key first, so an offset with no block gives null.
        /// </summary>
        internal byte[] getByteArray(int offset)
        {
            byte[] result = null;
            if (offset != null)
                if (m_map.ContainsKey(offset))
                {
                    result = GetMapOffset(offset);
                }

            return result;
        }

        /// <summary>
        /// Resolves the offset through VarMeta.getOffset(id, type) and returns the stored block or
        /// null.
        /// </summary>
        internal byte[] getByteArray(int id, int type)
        {
            return getByteArray(m_meta.getOffset(id, type));
        }

        /// <summary>
        /// Returns string.Empty, not null, when no block is found.
        /// </summary>
        internal string getUnicodeString(int offset)
        {
            var result = string.Empty;
            if (offset != null)
            {
                var data = GetMapOffset(offset);
                if (data != null)
                {
                    result = MPPUtility.getUnicodeString(data);
                }
            }

            return result;
        }

        /// <summary>
        /// Get a string that requires decoding.
        /// </summary>
        /// <param name="offset">Offset of the string in the var data</param>
        /// <param name="file"></param>
        /// <returns>the decoded string</returns>
        internal string getUnicodeString(int offset, MPPFile file)
        {
            var result = string.Empty;
            if (offset != null)
            {
                var data = GetMapOffset(offset);
                if (data != null)
                {
                    MPPUtility.Decrypt(data);
                    result = MPPUtility.getUnicodeString(data);
                }
            }

            return result;
        }

        internal string getUnicodeString2(int id, int type)
        {
            // The first request for a type records an empty string under that type in
            // getUnicodeString_ when the ID is not in the metadata table or has no such type;
            // later requests for that type leave it alone.
            if (!getUnicodeString_.ContainsKey(type))
                if (!m_meta.m_table.ContainsKey(id))
                {
                    getUnicodeString_.Add(type, "");
                }
                else
                {
                    if (!m_meta.m_table[id].ContainsKey(type)) getUnicodeString_.Add(type, "");
                }

            var ret = getUnicodeString(m_meta.getOffset(id, type));
            // A null result becomes an empty string, so callers always get a string back.
            if (ret == null) ret = "";
            return ret;
        }

        internal string getUnicodeString(int id, int type)
        {
            return getUnicodeString(m_meta.getOffset(id, type));
        }

        /// <summary>
        /// MinValue stands for no timestamp when the ID and type have no block.
        /// </summary>
        internal System.DateTime getTimestamp(int id, int type)
        {
            var result = System.DateTime.MinValue;
            var offset = m_meta.getOffset(id, type);
            if (offset != null)
            {
                var data = GetMapOffset(offset);
                if (data != null)
                {
                    result = MPPUtility.getTimestamp(data);
                }
            }

            return result;
        }

        /// <summary>
        /// Unlike getUnicodeString, returns null when there is no block.
        /// </summary>
        internal string getString(int offset)
        {
            string result = null;
            if (offset != null)
            {
                var data = GetMapOffset(offset);
                if (data != null)
                {
                    result = MPPUtility.getString(data);
                }
            }

            return result;
        }

        internal string getString(int id, int type)
        {
            return getString(m_meta.getOffset(id, type));
        }

        /// <summary>
        /// int.MinValue is the VarMeta result for an ID and type with no entry; that case and a
        /// missing block both give 0.
        /// </summary>
        internal int getShort2(int id, int type)
        {
            var offset = m_meta.getOffset(id, type);
            if (offset != int.MinValue)
                if ((byte[])m_map[offset] != null)
                    return MPPUtility.getShort(GetMapOffset(offset));
            return 0;
        }

        /// <summary>
        /// Returns 0 when the map has no block for the resolved offset; otherwise decodes a short
        /// from the block.
        /// </summary>
        internal int getShort(int id, int type)
        {
            var offset = m_meta.getOffset(id, type);
            if (offset != null)
                if ((byte[])m_map[offset] != null)
                    return MPPUtility.getShort(GetMapOffset(offset));
            return 0;
        }

        /// <summary>
        /// True if any of the given types appears for any ID in the metadata; an empty array gives
        /// false.
        /// </summary>
        internal bool m_metaContainsAnytype(int[] types)
        {
            for (var i = 0; i < types.Length; i++)
                if (m_meta.m_allTypes.Contains(types[i]))
                    return true;
            return false;
        }

        /// <summary>
        /// Like getShort2 but decodes an int; a missing entry or block gives 0.
        /// </summary>
        internal int getInt2(int id, int type)
        {
            var offset = m_meta.getOffset(id, type);
            if (offset != int.MinValue)
                if ((byte[])m_map[offset] != null)
                    return MPPUtility.getInt(GetMapOffset(offset));
            return 0;
        }

        /// <summary>
        /// Returns 0 when there is no block; otherwise decodes an int with MPPUtility.getInt.
        /// </summary>
        internal int getInt(int id, int type)
        {
            var offset = m_meta.getOffset(id, type);
            if (offset != null)
                if ((byte[])m_map[offset] != null)
                    return MPPUtility.getInt(GetMapOffset(offset));
            return 0;
        }

        /// <summary>
        /// Only a block of exactly eight bytes is decoded; any other length, or no block, gives 0.
        /// </summary>
        internal long getLong(int id, int type)
        {
            long result = 0;
            var offset = m_meta.getOffset(id, type);
            if (offset != null)
            {
                var data = GetMapOffset(offset);
                if (data != null && data.Length == 8) result = MPPUtility.getLong(data);
            }

            return result;
        }

        /// <summary>
        /// Returns the stored block as is, or null when none is found.
        /// </summary>
        internal byte[] getArray(int id, int type)
        {
            byte[] result = null;
            var offset = m_meta.getOffset(id, type);
            if (offset != null) result = GetMapOffset(offset);
            return result;
        }

        /// <summary>
        /// A block of exactly 26 bytes whose first two bytes are 1 and 7 carries an int at byte 2,
        /// which is returned; any other block, or none, gives 0.
        /// </summary>
        internal int getArrayIndex(int id, int type)
        {
            byte[] data = null;
            var result = 0;
            var offset = m_meta.getOffset(id, type);
            if (offset != null)
            {
                data = GetMapOffset(offset);
                if (data != null)
                    if (data.Length == 26 && data[0] == 1 && data[1] == 7)
                        result = MPPUtility.getInt(data, 2);
            }

            return result;
        }

        /// <summary>
        /// Joins the blocks of two types for the same ID into one array; without a second block the
        /// first is returned alone, and it may be null.
        /// </summary>
        internal byte[] getArray(int id, int type, int type2)
        {
            byte[] data = null;
            byte[] data1 = null;
            var offset = m_meta.getOffset(id, type);
            var offset1 = m_meta.getOffset(id, type2);
            if (offset != null) data = GetMapOffset(offset);
            if (offset1 != null)
            {
                data1 = GetMapOffset(offset1);
                if (data1 != null)
                {
                    // The second block is appended after the first. For 10 and 6 bytes the result
                    // is 16 bytes, with the second starting at index 10. With no block for type, a
                    // zero four-byte value stands before it, so a duration keeps its units.
                    var temp2 = (byte[])data?.Clone() ?? new byte[4];
                    data = new byte[temp2.Length + data1.Length];
                    temp2.CopyTo(data, 0);
                    data1.CopyTo(data, temp2.Length);
                }
            }

            return data;
        }

        /// <summary>
        /// When the block has the same 26-byte form read by getArrayIndex, the int at byte 2 picks
        /// the block returned from LookupTable instead; other blocks are returned directly.
        /// </summary>
        internal byte[] getArray(int id, int type, SortedList LookupTable)
        {
            byte[] result = null;
            var offset = m_meta.getOffset(id, type);
            if (offset != null)
            {
                result = GetMapOffset(offset);
                if (result != null)
                    if (result.Length == 26 && result[0] == 1 && result[1] == 7)
                    {
                        var lookup = MPPUtility.getInt(result, 2);
                        result = (byte[])LookupTable[lookup];
                    }
            }

            return result;
        }

        /// <summary>
        /// Combines both steps: the first type's block is resolved through LookupTable as in the
        /// three-argument overload, then the second type's block is appended after it as in
        /// getArray(id, type, type2).
        /// </summary>
        internal byte[] getArray(int id, int type, int type2, SortedList LookupTable)
        {
            byte[] data = null;
            byte[] data1 = null;
            var offset = m_meta.getOffset(id, type);
            var offset1 = m_meta.getOffset(id, type2);
            if (offset != null)
            {
                data = GetMapOffset(offset);
                if (data != null)
                    if (data.Length == 26 && data[0] == 1 && data[1] == 7)
                    {
                        var lookup = MPPUtility.getInt(data, 2);
                        data = (byte[])LookupTable[lookup];
                    }
            }

            if (offset1 != null)
            {
                data1 = GetMapOffset(offset1);
                if (data1 != null)
                {
                    // Four zero bytes stand in front when the first block is missing or the lookup
                    // found nothing.
                    var temp2 = new byte[4];
                    if (data != null) temp2 = (byte[])data.Clone();
                    data = new byte[temp2.Length + data1.Length];
                    temp2.CopyTo(data, 0);
                    data1.CopyTo(data, temp2.Length);
                }
            }

            return data;
        }

        /// <summary>
        /// Passes the 64-bit value from getLong to DoubleClass.longBitsToDouble, so a missing or
        /// wrongly sized block sends 0.
        /// </summary>
        internal double getDouble(int id, int type)
        {
            var temp = getLong(id, type);

            return DoubleClass.longBitsToDouble(temp);
        }

        /// <summary>
        /// Lists every stored block in m_map key order with its offset, size and a hex dump.
        /// </summary>
        public override string ToString()
        {
            var buffer = new System.Text.StringBuilder();
            System.Collections.IEnumerator e = m_map.Keys.GetEnumerator();

            buffer.AppendLine("BEGIN Var2Data");

            while (e.MoveNext())
            {
                var offset = (int)e.Current;
                var b = GetMapOffset(offset);
                buffer.AppendLine("   Data at offset: " + offset.ToString() + " size: " + b.Length.ToString());
                buffer.AppendLine("  " + MPPUtility.hexdump(b, true));
            }

            buffer.AppendLine("END Var2Data");
            buffer.AppendLine();

            return buffer.ToString();
        }

        /// <summary>
        /// Written only by getUnicodeString2, keyed by type.
        /// </summary>
        private SortedList getUnicodeString_ = new SortedList();
    }
}
