/*
 * Reads a whole stream into a byte buffer that is laid out as a chain of segments. Each segment
 * starts with a 4-byte int giving the next segment's position, and -1 means the next segment
 * starts 36 bytes further on. The meta-driven constructor runs FixData to overwrite those link
 * words with 0xFF, then cuts the buffer at item start offsets taken from the meta and passes each
 * piece through FixArray. getByteArray follows link chains in m_data to rebuild one value, and
 * getString and getUnicodeString decode that value. ParseData instead flattens the chain into one
 * contiguous buffer, and ToString walks the chains to hex-dump every value.
 */
namespace ValdeTra.Mpp
{
    using System;
    using System.IO;

    using ValdeTra.Support;
    using ValdeTra.Support.Collections;

    internal sealed class FixDeferFix : MPPComponent
    {
        /// <summary>
        /// One entry per meta item, filled only by the meta-driven constructor; items whose start
        /// offset repeats an earlier item's stay null.
        /// </summary>
        internal object[] m_array;

        /// <summary>
        /// Raw stream bytes; FixData overwrites link words in place and ParseData replaces the
        /// array entirely.
        /// </summary>
        internal byte[] m_data;

        internal FixDeferFix(Stream mInputStream)
        {
            this.m_data = new byte[mInputStream.Length];
            MPPSupportClass.ReadInput(mInputStream, ref this.m_data, 0, this.m_data.Length);
        }

        internal FixDeferFix(FixFix meta, Stream mInputStream)
        {
            byte[] data = new byte[mInputStream.Length];
            this.m_data = data;
            mInputStream.Read(data, 0, data.Length);
            this.FixData();
            // Re-reads the field so the item slicing below works on the buffer FixData has just
            // marked.
            data = this.m_data;

            int itemCount = meta.ItemCount;
            this.m_array = new object[itemCount];
            SortedList offsets = new SortedList();
            // End sentinel, so the last real item's size is data.Length minus its start; its value
            // is never used as an item index, because the slicing loop stops one key short.
            offsets.Add(data.Length, 0);

            byte[] buffer;

            int index;

            int offset;

            int size;
            int i;
            for (i = 0; i < itemCount; i++)
            {
                buffer = meta.getByteArrayValue(i);
                // The item's last 4 bytes hold a negated, off-by-one position: a stored -53 gives
                // offset 52, which is then keyed at 52 - 12 = 40; a stored 0 gives -1 and the item
                // is skipped.
                offset = -1 - MPPUtility.getInt(buffer, buffer.Length - 4);
                if (offset != -1)
                {
                    // When two items share a start offset, only the first keeps it, so later
                    // duplicates get no slice.
                    if (!offsets.Contains(offset - 12))
                        offsets.Add(offset - 12, i);
                }
            }

            int j;
            for (j = 0; j < offsets.Count - 1; j++)
            {
                index = (int) offsets.GetKey(j);
                // Each slice runs up to the next larger key, which is either another item's start
                // or the data.Length sentinel.
                size = (int) offsets.GetKey(j + 1) - (int) offsets.GetKey(j);
                this.m_array[(int) offsets.GetByIndex(j)] = this.FixArray(MPPUtility.cloneSubArray(data, index, size));
            }
        }

        /// <summary>
        /// Copies 4-byte words, dropping each word for which getInt2 returns -1, and packs the kept
        /// words at the front of an equally long array, leaving the tail zero. Scanning stops once
        /// fewer than five bytes remain: for 12 input bytes whose second word is dropped, only the
        /// first word is copied and bytes 4 to 11 of the result stay zero.
        /// </summary>
        private byte[] FixArray(byte[] data)
        {
            byte[] destinationArray = new byte[data.Length];
            int i = 0;
            int j = 0;
            while (i < data.Length - 4)
            {
                if (MPPUtility.getInt2(data, i) == -1)
                {
                    i += 4;
                }
                else
                {
                    Buffer.BlockCopy(data, i, destinationArray, j, 4);
                    i += 4;
                    j += 4;
                }
            }
            return destinationArray;
        }

        /// <summary>
        /// Walks the link chain from position 4 and stamps each link word with 0xFF. For example, a
        /// -1 link at 4 marks bytes 4 to 7 and moves to 40. The walk stops when a link does not
        /// point forward, so a backward or self link cannot loop forever.
        /// </summary>
        private void FixData()
        {
            int index = 4;
            int i;

            int blockSize = 36;
            while (index < this.m_data.Length)
            {
                i = MPPUtility.getInt(this.m_data, index);
                if (i == -1)
                    i = index + blockSize;
                this.m_data[index] = unchecked((byte) 0xff);
                this.m_data[index + 1] = unchecked((byte) 0xff);
                this.m_data[index + 2] = unchecked((byte) 0xff);
                this.m_data[index + 3] = unchecked((byte) 0xff);
                if (i <= index)
                    break;
                index = i;
            }
        }

        internal void ArrayCopy(byte[] sourceArray, long sourceIndex, byte[] destinationArray, long length)
        {
            long offset = sourceIndex;
            long copied = 0;
            while (copied < length && offset < sourceArray.Length - 5)
            {
                if (MPPUtility.getInt2(sourceArray, (int) offset) != -1)
                {
                    int size = Math.Min((int) (length - copied), 4);
                    Buffer.BlockCopy(sourceArray, (int) offset, destinationArray, (int) copied, size);
                    copied += 4;
                }

                offset += 4;
                if (copied < length)
                {
                    int size = Math.Min(sourceArray.Length - (int) offset, (int) (length - copied));
                    Buffer.BlockCopy(sourceArray, (int) offset, destinationArray, (int) copied, size);
                }
            }
        }

        /// <summary>
        /// Returns null unless offset lies strictly inside m_data and the 8-byte header holds a
        /// size between 1 and m_data.Length.
        /// </summary>
        internal byte[] getByteArray(int offset)
        {
            byte[] result = null;
            try
            {
                if (offset > 0 && offset < this.m_data.Length)
                {
                    int blockIndex = MPPUtility.getInt(this.m_data, offset);
                    offset += 4;
                    int blockSize = MPPUtility.getInt(this.m_data, offset);
                    offset += 4;
                    if (blockSize > 0 && blockSize <= this.m_data.Length)
                    {
                        // The first segment carries 28 data bytes after its 8-byte header, and
                        // each later segment carries 32 bytes after its 4-byte link. For a size of
                        // 60 with a link to L, the method copies 28 bytes, reads a -1 link at L,
                        // then copies the remaining 32 bytes from L+4.
                        int currentCopySize = 28;
                        // A single unlinked segment can hold at most 28 bytes, so an unlinked
                        // header claiming more yields null.
                        if (blockIndex != -1 || blockSize <= currentCopySize)
                        {
                            int remainingSize = blockSize;
                            result = new byte [blockSize];
                            int j = 0;
                            while (blockIndex != -1)
                            {
                                MPPUtility.getByteArray(this.m_data, offset, currentCopySize, result, j);
                                j += currentCopySize;
                                offset += currentCopySize;
                                remainingSize -= currentCopySize;
                                if (offset != blockIndex)
                                {
                                    offset = blockIndex;
                                }

                                blockIndex = MPPUtility.getInt(this.m_data, offset);
                                offset += 4;
                                currentCopySize = 32;
                            }
                            MPPUtility.getByteArray(this.m_data, offset, remainingSize, result, j);
                        }
                    }
                }
            }
            catch
            {
            }

            return result;
        }

        internal string getString(int offset)
        {
            string result = null;
            byte[] buffer = this.getByteArray(offset);
            if (buffer != null)
            {
                result = new string(MPPSupportClass.ToCharArray(MPPSupportClass.ToByteArray(buffer)));
            }

            return result;
        }

        internal string getUnicodeString(int offset)
        {
            // Unlike getString, this method returns an empty string rather than null when no bytes
            // are found.
            string result = string.Empty;
            byte[] buffer = this.getByteArray(offset);
            if (buffer != null)
            {
                result = MPPUtility.getUnicodeString(buffer);
            }

            return result;
        }

        /// <summary>
        /// Follows the same chain as FixData, but appends each segment's bytes after its link word
        /// to one contiguous buffer. A -1 link at 4 copies bytes 8 to 39 (32 bytes) and continues
        /// at 40. The result is then placed after a 20-byte zero prefix.
        /// </summary>
        internal void ParseData()
        {
            int index = 4;
            int i;

            int length;

            int currentCopySize = 0;

            int offset = 0;

            int blockSize = 36;
            int headerOffset = 20;
            byte[] newData = new byte[this.m_data.Length];

            while (index < this.m_data.Length)
            {
                i = MPPUtility.getInt(this.m_data, index);
                if (i == -1)
                    i = index + blockSize;
                length = i - index - 4;

                Buffer.BlockCopy(this.m_data, index + 4, newData, offset, length);

                offset += length;
                index = i;
            }

            this.m_data = new byte[offset + headerOffset];
            Buffer.BlockCopy(newData, 0, this.m_data, headerOffset, offset);
        }

        public override string ToString()
        {
            StringWriter sw = new StringWriter();
            sw.WriteLine("BEGIN FixDeferFix");
            int size = this.m_data.Length;
            int index = 0;
            MPPUtility.getInt(this.m_data, index);
            index += 4;
            int offset;

            int blockSize;
            byte[] buffer;
            int nextIndex;
            int bufferSize;
            int headerSize;
            int fillSize;
            ArrayList toDoList = new ArrayList();
            System.Collections.Generic.HashSet<int> doneList = new System.Collections.Generic.HashSet<int>();
            while (index < size || toDoList.Count != 0)
            {
                int nextIndex1, bufferIndex;
                if (index >= size)
                {
                    nextIndex1 = (int) toDoList[0];
                    toDoList.Remove(nextIndex1);
                    index = nextIndex1;
                }

                nextIndex1 = index;
                if (!Convert.ToBoolean(doneList.Add(nextIndex1)))
                {
                    // Reached the End.
                    index = size;
                    continue;
                }

                bufferIndex = index;

                nextIndex = MPPUtility.getInt(this.m_data, index);
                index += 4;
                blockSize = MPPUtility.getInt(this.m_data, index);
                index += 4;

                headerSize = 28;
                // An unlinked header that claims more than 28 bytes is not dumped; the walk just
                // steps over its 28-byte body.
                if (nextIndex == -1 && blockSize > headerSize)
                {
                    index += headerSize;
                    continue;
                }

                bufferSize = blockSize;
                buffer = new byte [blockSize];
                int i = 0;

                while (nextIndex != -1)
                {
                    MPPUtility.getByteArray(this.m_data, index, headerSize, buffer, i);
                    i += headerSize;
                    index += headerSize;
                    bufferSize -= headerSize;

                    if (index != nextIndex)
                    {
                        toDoList.Add(index);
                        index = nextIndex;
                    }

                    nextIndex1 = index;
                    if (!Convert.ToBoolean(doneList.Add(nextIndex1)))
                    {
                        // Reached the End.
                        index = size;
                        continue;
                    }

                    nextIndex = MPPUtility.getInt(this.m_data, index);
                    index += 4;

                    headerSize = 32;
                }

                MPPUtility.getByteArray(this.m_data, index, bufferSize, buffer, i);
                index += bufferSize;

                // Pads the position up to the end of the last segment's slot, so the next header
                // is read where the following segment begins.
                if (bufferSize < headerSize)
                {
                    fillSize = headerSize - bufferSize;
                    index += fillSize;
                }

                sw.WriteLine("   Data: offset: " + bufferIndex + " size: " + buffer.Length);

                sw.WriteLine("  " + MPPUtility.hexdump(buffer, true));
            }

            sw.WriteLine("END FixDeferFix");
            sw.WriteLine();
            return sw.ToString();
        }
    }
}
