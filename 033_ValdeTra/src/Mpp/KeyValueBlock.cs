/*
 * Reads a block made of a 20-byte header and a run of size/id/type/value records into a map keyed
 * by record id, lets callers read or replace record values, and writes the block back out.
 * GetOldData must run first, since it builds the map and header that GetKey, SetKey and SetNewData
 * use. SetKey keeps the header's data size in step with each change, and SetNewData sizes its
 * buffer from that value.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace ValdeTra.Mpp
{
    public class KeyValueBlock
    {
        internal class Key
        {
            internal Int32 size = 0;
            internal Int32 id = 0;
            internal Int32 type = 0;
            internal byte[] value = null;
        }

        internal class Header
        {
            internal Int32 id = 0;
            internal Int32 data_size = 0;
            internal Int32 length = 0;
            internal Int32 keys_count = 0;
        }

        internal byte[] old_data;
        internal byte[] new_data;
        private Dictionary<Int32, Key> map;
        internal Header header = null;

        protected void GetOldData(byte[] data)
        {
            map = new Dictionary<Int32, Key>();

            this.old_data = data;

            // Offsets 0, 12 and 16 hold the data size, block id and key count; the bytes from 4 to
            // 12 are not kept, as SetNewData rebuilds them from the data size.
            header = new Header()
            {
                data_size = MPPUtility.getInt(data, 0),
                id = MPPUtility.getInt(data, 12),
                keys_count = MPPUtility.getInt(data, 16),
                length = 20
            };

            int key_index = header.length;

            // -12 - length of trailing zeros after all data
            while (key_index < (data.Length - 12))
            {
                Key k = new Key()
                {
                    size = MPPUtility.getInt(data, key_index),
                    id = MPPUtility.getInt(data, key_index + 4),
                    type = MPPUtility.getInt(data, key_index + 8)
                };

                // A size of 5 is padded to 6, and adding the 12-byte record header moves the index
                // on by 18.
                int size = k.size;
                // Cater for padding
                if ((size % 2) == 1) size++;

                // add 12 to size to include the space taken up by the size, id and type
                size += 12;

                // A record that would run past the end of the array stops parsing, leaving the
                // records read so far in the map.
                if ((key_index + size) > data.Length) return;

                k.value = new byte[size - 12];

                Buffer.BlockCopy(data, key_index + 12, k.value, 0, k.value.Length);

                key_index += size;

                // Only the first record with a given id is kept; later ones are skipped and are
                // absent from SetNewData output.
                if (!map.ContainsKey(k.id)) map.Add(k.id, k);
            }
        }

        protected void SetNewData()
        {
            int index = 0;

            // Holds data_size bytes plus 4; new arrays are zero-filled, so any bytes past the last
            // record stay zero.
            new_data = new byte[header.data_size + 4];

            MPPUtility.setInt(new_data, index, header.data_size);
            index += 4;

            MPPUtility.setInt(new_data, index, header.data_size - 4);
            index += 4;

            MPPUtility.setInt(new_data, index, header.data_size - 4);
            index += 4;

            MPPUtility.setInt(new_data, index, header.id);
            index += 4;

            MPPUtility.setInt(new_data, index, header.keys_count);
            index += 4;

            foreach (Key k in map.Values)
            {
                MPPUtility.setInt(new_data, index, k.size);
                index += 4;

                MPPUtility.setInt(new_data, index, k.id);
                index += 4;

                MPPUtility.setInt(new_data, index, k.type);
                index += 4;

                Buffer.BlockCopy(k.value, 0, new_data, index, k.value.Length);
                index += k.value.Length;
            }
        }

        protected void SetKey(int id, byte[] new_value)
        {
            // An id not read by GetOldData throws KeyNotFoundException.
            Key k = map[id];

            // Values are stored padded to even length; the size field keeps the unpadded length.
            byte[] padded = new_value;
            if ((new_value.Length % 2) == 1)
            {
                padded = new byte[new_value.Length + 1];
                Buffer.BlockCopy(new_value, 0, padded, 0, new_value.Length);
            }

            // Replacing a 6-byte stored value with 7 new bytes pads them to 8, so delta is 2 and
            // data_size grows by 2.
            int delta = padded.Length - k.value.Length;

            k.size = new_value.Length;
            k.value = padded;

            header.data_size = header.data_size + delta;
        }

        protected byte[] GetKey(int id)
        {
            return map[id].value;
        }

        internal bool Test()
        {
            // True only when SetNewData reproduced the input byte for byte; both arrays must
            // already be set.
            return ((old_data.Length == new_data.Length) && (new_data.SequenceEqual(old_data)));
        }
    }
}
