/*
 * Parses the metadata table that maps a unique ID and a type to an offset within a variable-data
 * block. Init checks a magic number, reads a six-int header, then reads entries in one of two
 * layouts chosen by item size, storing each offset both in read order in m_offsets and in the
 * nested dictionary m_table. Var2Data reads m_offsets by index to load its blocks and m_table
 * through getOffset(id, type) to find them again. The stream must be positioned at the start of
 * the metadata when a constructor runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValdeTra.Mpp
{
    public class VarMeta : MPPComponent
    {
        internal virtual int DataSize => m_dataSize;

        /// <summary>
        /// The header count after clamping in Init, so it can be smaller than the count stored in
        /// the stream.
        /// </summary>
        public virtual int ItemCount => m_itemCount;

        /// <summary>
        /// Copies the IDs into a new array on each read, in m_table's enumeration order.
        /// </summary>
        internal virtual int[] UniqueIdentifiers
        {
            get
            {
                var uniqueIdentifiers = new int[m_table.Count];
                var emu = m_table.Keys.GetEnumerator();

                var i = 0;
                while (emu.MoveNext())
                {
                    uniqueIdentifiers[i] = emu.Current;
                    i++;
                }

                return uniqueIdentifiers;
            }
        }

        private void InitBlock()
        {
            m_table = new Dictionary<int, Dictionary<int, int>>();
        }


        internal VarMeta(System.IO.Stream mInputStream)
        {
            // Uses the eight-byte entry layout.
            Init(mInputStream, 8);
        }

        public VarMeta(System.IO.Stream mInputStream, int m_itemSize)
        {
            Init(mInputStream, m_itemSize);
        }

        internal VarMeta(System.IO.Stream mInputStream, int m_itemSize, MPPFile file)
        {
            Init(mInputStream, m_itemSize);
        }


        internal void Init(System.IO.Stream mInputStream, int m_itemSize)
        {
            InitBlock();
            // A first int that does not match MAGIC ends parsing with an IOException.
            if (readInt(mInputStream) != MAGIC) throw new System.IO.IOException("Bad magic number");

            m_unknown1 = readInt(mInputStream);
            m_itemCount = readInt(mInputStream);
            m_unknown2 = readInt(mInputStream);
            m_unknown3 = readInt(mInputStream);
            m_dataSize = readInt(mInputStream);

            // Any item size other than 12 is read in the eight-byte layout.
            var entrySize = m_itemSize == 12 ? 12 : 8;
            // Clamps the header count to the entries that fit in the rest of the stream, and to no
            // less than 0. Example: a count of 1000 with 80 bytes left and 8-byte entries gives
            // 10.
            m_itemCount = Math.Max(0, (int)Math.Min((long)m_itemCount, (mInputStream.Length - mInputStream.Position) / entrySize));

            var unique = 0;
            var offset = 0;
            var type = 0;

            m_offsets = new int[m_itemCount];

            for (var i = 0; i < m_itemCount; i++)
            {
                // Twelve-byte layout: int ID, int offset, short type, then a short that is read
                // and discarded.
                if (m_itemSize == 12)
                {
                    unique = readInt(mInputStream);
                    offset = readInt(mInputStream);
                    type = readShort(mInputStream);
                    readShort(mInputStream);
                }
                else
                {
                    // Eight-byte layout: a three-byte ID built from a short plus a byte shifted 16
                    // bits, a one-byte type, then an int offset. Example: short 5 and byte 1 give
                    // 65536 + 5 = 65541.
                    unique = readShort(mInputStream);
                    unique += readByte(mInputStream) << 16;
                    type = readByte(mInputStream);
                    offset = readInt(mInputStream);
                }

                if (!m_table.TryGetValue(unique, out var m))
                {
                    m = new Dictionary<int, int>();
                    m_table[unique] = m;
                }

                // The first offset seen for an ID and type wins; later duplicates are kept only in
                // m_offsets.
                if (!m.ContainsKey(type))
                {
                    m.Add(type, offset);
                    m_allTypes.Add(type);
                }

                m_offsets[i] = offset;

                // Reaching the end of the stream stops early, and the remaining m_offsets slots
                // keep 0.
                if (mInputStream.Position == mInputStream.Length)
                    return;
            }
        }

        /// <summary>
        /// int.MinValue marks a missing ID or type; getShort2 and getInt2 in Var2Data test for it.
        /// </summary>
        internal int getOffset(int id, int type)
        {
            Dictionary<int, int> m = null;
            if (m_table.TryGetValue(id, out m))
            {
                int offset;
                if (m.TryGetValue(type, out offset)) return offset;
            }

            return int.MinValue;
        }

        /// <summary>
        /// -1 marks an index outside the entry array.
        /// </summary>
        public int getOffset(int index)
        {
            if (index < m_offsets.Length && index >= 0) return m_offsets[index];
            return -1;
        }

        public override string ToString()
        {
            var buffer = new System.IO.StringWriter();

            buffer.WriteLine("BEGIN: VarMeta");
            buffer.WriteLine("   Item count: " + m_itemCount);
            buffer.WriteLine("   Data size: " + m_dataSize);
            var emu = m_table.Keys.GetEnumerator();
            while (emu.MoveNext())
            {
                var unique = emu.Current;
                buffer.WriteLine("   Entries for Unique ID: " + unique);
                var types = m_table[unique];
                var emu2 = types.Keys.GetEnumerator();
                while (emu2.MoveNext())
                {
                    var type = emu2.Current;
                    var offset = types[type];
                    buffer.WriteLine("      Type=" + type + " Offset=" + offset);
                }
            }

            buffer.WriteLine("END: VarMeta");
            buffer.WriteLine();

            return buffer.ToString();
        }

        private static int MAGIC = unchecked((int)4208963002L);
        internal Dictionary<int, Dictionary<int, int>> m_table;
        private int m_unknown1; /* unknown */
        private int m_itemCount;
        private int m_unknown2; /* unknown */
        private int m_unknown3; /* unknown */
        private int m_dataSize; /* size of data section */
        private int[] m_offsets; /* array of offsets */
        /// <summary>
        /// Every type seen for any ID, read by Var2Data.m_metaContainsAnytype.
        /// </summary>
        internal HashSet<int> m_allTypes = new HashSet<int>();
    }
}
