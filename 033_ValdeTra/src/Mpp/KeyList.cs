/*
 * Reads and writes a keyed binary block. The block has a header holding the total length, the key
 * count and one 4-byte entry per key (an offset plus an id), followed by each key's bytes. SetData
 * parses a block into Keys and then groups the keys into Items. AddItem followed by GetData builds
 * a block from items. A uid packs an item number and a per-item id as item × KeyStep + id, and the
 * key with uid 0 holds the item count.
 */
using System.Collections.Generic;
using System.Linq;

namespace ValdeTra.Mpp
{
    public class KeyList
    {
        public int Length;
        public int Count;
        public SortedDictionary<int, Key> Keys;
        public int ItemsCount;
        public int KeyStep;
        /// <summary>
        /// The whole block, as last parsed by SetData or built by GetData; TestGetData compares
        /// against it.
        /// </summary>
        public byte[] data;
        /// <summary>
        /// One list of keys per item, indexed by item number; filled by SetItems.
        /// </summary>
        public List<Key>[] Items;

        public class Key
        {
            public int offset;
            public int uid;
            public int id;
            public byte[] data;
            public int size;


            public Key(int Id, int Offset)
            {
                this.uid = Id;
                this.offset = Offset;
            }
            public Key() {}
            /// <summary>
            /// Copies this key's bytes from its own offset up to endOffset, which is the next key's
            /// offset or the block length. Stored offsets keep only 17 bits, so an end below the
            /// start is raised by 65536 until it passes the start: offset 70000 with a next offset
            /// of 4700 gives an end of 70236 and a size of 236.
            /// </summary>
            public void SetData(byte[] source, int endOffset)
            {
                while (endOffset < this.offset) endOffset += 65536;

                if (this.offset < 0 || endOffset > source.Length)
                    throw new System.IO.InvalidDataException("Key data lies outside the block.");

                this.size = endOffset - this.offset;

                this.data = new byte[size];

                System.Buffer.BlockCopy(source, this.offset, this.data, 0, this.size);

            }

        }
        public KeyList(int keyStep)
        {
            this.KeyStep = keyStep;
            this.Keys = new SortedDictionary<int, Key>();
        }

        /// <summary>
        /// Each call adds one item and gives each of its keys uid = id + KeyStep × the current item
        /// number. For example, KeyStep 100, ItemsCount 2 and id 7 give uid 207. A repeated uid
        /// makes Keys.Add throw.
        /// </summary>
        public void AddItem(List<Key> item)
        {
            int offset = this.KeyStep * this.ItemsCount;

            foreach (Key key in item)
            {
                key.uid = key.id + offset;

                this.Keys.Add(key.uid, key);
            }

            this.ItemsCount++;
        }

        public byte[] GetData()
        {
            var chunks = new List<byte[]>();

            int keySize = 4;
            int keyCount = this.Keys.Count + 1;// Add first empty key for store item counts

            // Layout: 4 bytes of total length, 4 bytes of key count, then 4 bytes per key. With
            // two real keys, keyCount is 3 and the header is 8 + 12 = 20 bytes.
            byte[] headerBuffer = new byte[8 + keyCount * keySize];

            int current = headerBuffer.Length;
            int h = 4;

            MPPUtility.setInt(headerBuffer, h, keyCount);
            h += 4;

            chunks.Add(headerBuffer);


            // The count key has uid 0, so it sorts first in Keys and its 4 bytes sit right after
            // the header.
            Key key = new Key(0, current);

            this.Keys.Add(key.uid, key);

            key.data = new byte[4];

            MPPUtility.setInt(key.data, 0, this.ItemsCount);


            // Keys are laid out in uid order, and each offset is the running total of header and
            // earlier data sizes.
            foreach (Key item in this.Keys.Values)
            {
                item.offset = current;

                MPPUtility.setInt(headerBuffer, h, (short)item.offset);
                h += 2;
                // The read side masks the offset to 17 bits and clears the id's lowest bit, so
                // adding 1 to the id here carries the offset bit above 65535.
                MPPUtility.setShort(headerBuffer, h, (short)(item.uid + (item.offset > 65535 ? 1 : 0)));
                h += 2;

                chunks.Add(item.data);
                current += item.data.Length;

            }

            data = chunks.SelectMany( a => a).ToArray();

            // The total length can only be written once all chunks have been joined and the size
            // is known.
            MPPUtility.setInt(data, 0, data.Length);

            var data1 = data;

            return data1;
        }


        /// <summary>
        /// Round-trip check: rebuilds a block from Items with the same KeyStep and compares it byte
        /// for byte with the parsed data, so SetData must have run first.
        /// </summary>
        internal bool TestGetData()
        {
            KeyList r1 = new KeyList(this.KeyStep);

            for (int i = 0; i < this.Items.Length; i++)
                r1.AddItem(this.Items[i]);

            return this.data.SequenceEqual(r1.GetData());
        }

        internal void SetData(byte[] source)
        {
            data = source;
            SetKeys();
            SetItems();
        }

        internal void SetItems()
        {
            // Key 0 holds the item count written by GetData. The SortedDictionary indexer throws
            // if that key is absent.
            ItemsCount = MPPUtility.getInt(Keys[0].data);

            if (ItemsCount < 0 || ItemsCount > ushort.MaxValue + 1)
                throw new System.IO.InvalidDataException("Invalid item count.");

            Items = new List<Key>[ItemsCount];
            int i;

            for (i = 0; i < ItemsCount; i++)
                Items[i] = new List<Key>();

            int itemId;

            foreach (Key key in Keys.Values)
            {
                if (key.uid == 0)
                    continue;

                // The uid splits back into item number and per-item id: with KeyStep 100, uid 207
                // becomes item 2, id 7.
                itemId = key.uid / KeyStep;
                key.id = key.uid % KeyStep;

                // Item slots are chosen by the item number in the uid, so an item with no keys keeps
                // its own empty slot.
                Items[itemId].Add(key);
            }
        }

        internal void SetKeys()
        {
            int offset;
            int id;

            Key lastKey = null;

            Length  = MPPUtility.getInt(data, 0);
            Count = MPPUtility.getInt(data, 4);

            // Each key needs a 4-byte header entry after the 8-byte prefix, so a 40-byte block
            // allows at most 8 keys.
            if (Count < 1 || Count > (data.Length - 8) / 4)
                throw new System.IO.InvalidDataException("Invalid key count.");

            int endOffset = this.Length;

            // A key's extent is only known once the next entry's offset is read, so each pass
            // closes the previous key, and the last key runs to Length.
            for (int i=0; i<this.Count; i++)
            {
                offset = MPPUtility.getInt(data, 8 + i * 4);
                offset &= 131071;

                if (lastKey != null)
                    lastKey.SetData(data, offset);

                id = MPPUtility.getShort(data, 10 + i * 4);
                id &= 65534;
                lastKey = new Key(id, offset);

                 Keys.Add(id, lastKey);
            }

            lastKey.SetData(data, endOffset);

        }
    }
}
