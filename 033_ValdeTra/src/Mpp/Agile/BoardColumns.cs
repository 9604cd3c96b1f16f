/*
 * Keeps the agile board's columns for one file in a dictionary sorted by zero-based Index, where
 * each column's Index equals its key and the column at index 0 is the fixed first column. Reset
 * seeds four localized default columns, and Add(string) appends one at the next free index and
 * unique id. MoveLeft, MoveRight and Delete reorder or remove columns while keeping the indexes
 * contiguous. SetData serializes every column, in unique id order, into four byte blocks (fixed
 * meta, fixed data, var meta, var2 data) stored under the TBkndBoardColumn entry of the parent
 * file; SaveColumn builds one column's pieces and Combine concatenates them.
 */
using ValdeTra.Mpp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ValdeTra.src.mpp.Agile
{
    public sealed class BoardColumns
    {
        /// <summary>
        /// Result of Add(string); the length check runs before the duplicate check, so a title that
        /// is too long reports TitleTooLong even if it also exists.
        /// </summary>
        public enum AddBoardColumnResult { Added, AlreadyExists, TitleTooLong}

        /// <summary>
        /// Upper bound on title length in UTF-16 characters, checked by Add(string); a title of
        /// exactly 255 characters is still accepted.
        /// </summary>
        public const int ColumnTitleMaximumLength = 255;

        /// <summary>
        /// Keyed by each column's Index; every method that changes an Index also moves the column
        /// to the matching key, so iterating the values gives board order.
        /// </summary>
        SortedDictionary<int, BoardColumn> boardColumns = new SortedDictionary<int, BoardColumn>();
        public readonly MPPFile ParentFile;

        public int Count { get { return boardColumns.Count; } }

        public BoardColumn this[int columnIndex]
        {
            // Looks up by Index key, not by unique id; a missing index throws
            // KeyNotFoundException.
            get { return boardColumns[columnIndex]; }
        }

        internal BoardColumns(MPPFile parentFile)
        {
            ParentFile = parentFile;
        }

        public void Clear()
        {
            boardColumns.Clear();
        }

        public void Reset(Lang lang)
        {
            Clear();

            // The four defaults take indexes 0 to 3 and unique ids 1 to 4, so GetNextIndex and
            // GetNextUniqueId then yield 4 and 5.
            Add(new BoardColumn(0, 1, lang.ValueForKey("kAgileBacklog")));
            Add(new BoardColumn(1, 2, lang.ValueForKey("kAgileNextUp")));
            Add(new BoardColumn(2, 3, lang.ValueForKey("kAgileInProgress")));
            Add(new BoardColumn(3, 4, lang.ValueForKey("kAgileDone")));
        }

        internal void Add(BoardColumn boardColumn)
        {
            // A column whose Index is already a key makes the dictionary throw ArgumentException.
            boardColumns.Add(boardColumn.Index, boardColumn);
        }

        public AddBoardColumnResult Add(string title)
        {
            // A null title throws NullReferenceException here, before any check runs.
            if (title.Length > ColumnTitleMaximumLength)
            {
                return AddBoardColumnResult.TitleTooLong;
            }

            // The comparison is exact and case-sensitive, so "Done" and "done" count as different
            // titles.
            foreach (var column in boardColumns.Values)
                if (column.Title == title)
                    return AddBoardColumnResult.AlreadyExists;

            // The new column always goes to the right end of the board.
            Add(new BoardColumn(GetNextIndex(), GetNextUniqueId(), title));
            return AddBoardColumnResult.Added;
        }

        /// <summary>
        /// Returns one more than the largest unique id in use, so a deleted column's id comes back
        /// only if it was the largest; with ids 1, 2 and 4 the result is 5, and with no columns it
        /// is 1.
        /// </summary>
        int GetNextUniqueId()
        {
            int result = 0;

            foreach (var column in boardColumns.Values)
                result = Math.Max(result, column.UniqueId);

            return result + 1;
        }

        int GetNextIndex()
        {
            // Starting from -1 makes an empty collection yield index 0; with indexes 0 to 3 the
            // result is 4.
            int result = -1;

            foreach (var column in boardColumns.Values)
                result = Math.Max(result, column.Index);

            return result + 1;
        }

        /// <summary>
        /// Uid 0 means the column at index 0; a file without columns (older formats) gets the
        /// default ones first. An unknown uid returns null.
        /// </summary>
        public BoardColumn GetByUniqueId(int columnUid)
        {
            // Reads key 0 directly, so it relies on a column at index 0 once any columns exist.
            if (columnUid == 0)
            {
                if (boardColumns.Count == 0)
                    Reset(ParentFile.Lang);
                return boardColumns[0];
            }

            // Linear scan in index order; if two columns share an id, the one with the lower index
            // is returned.
            foreach (var column in boardColumns.Values)
                if (column.UniqueId == columnUid)
                    return column;

            return null;
        }

        public void MoveLeft(BoardColumn boardColumn)
        {
            if (boardColumn.Index <= 1) // can't move "Backlog" column or first column to left
                return;

            // For a column at index 2 this swaps it with the column at index 1.
            SwapBoardColumns(this[boardColumn.Index - 1], boardColumn);
        }

        public void MoveRight(BoardColumn boardColumn)
        {
            if (boardColumn.Index == 0 || boardColumn.Index == Count - 1) // can't move "Backlog" column or last column to right
                return;

            // For a column at index 1 of four, this swaps it with the column at index 2.
            SwapBoardColumns(this[boardColumn.Index + 1], boardColumn);
        }

        /// <summary>
        /// Swaps both the Index properties and the dictionary slots so each key keeps matching its
        /// column's Index; for example, a at 1 and b at 2 end with b stored under key 1 with Index
        /// 1 and a under key 2 with Index 2.
        /// </summary>
        void SwapBoardColumns(BoardColumn a, BoardColumn b)
        {
            var aIndexOriginal = a.Index;
            var bIndexOriginal = b.Index;

            a.Index = bIndexOriginal;
            b.Index = aIndexOriginal;

            boardColumns[aIndexOriginal] = b;
            boardColumns[bIndexOriginal] = a;
        }

        public enum DeleteResult { Deleted, CannotDeleteFirst, StillHasTasks}

        /// <summary>
        /// Refuses index 0 and any column still used as a task's board status; otherwise it removes
        /// the column and renumbers the rest from 0 without gaps.
        /// </summary>
        public DeleteResult Delete(BoardColumn boardColumn)
        {
            if (boardColumn.Index == 0)
            {
                return DeleteResult.CannotDeleteFirst;
            }

            foreach (Task task in ParentFile.AllTasks)
            {
                if (task.BoardStatus == null)
                    continue;

                if (task.BoardStatus == boardColumn)
                    return DeleteResult.StillHasTasks;
            }

            boardColumns.Remove(boardColumn.Index);

            // The values are copied into a List before the deferred OrderBy because the dictionary
            // is cleared before the query is enumerated; without the copy the loop below would see
            // no columns.
            var revisedOrderedList = new List<BoardColumn>(boardColumns.Values).OrderBy(col => col.Index);
            boardColumns.Clear();

            // Renumbering closes the gap: after deleting index 2, indexes 0, 1 and 3 become 0, 1
            // and 2, while unique ids stay unchanged.
            for (int i=0; i<revisedOrderedList.Count();i++)
            {
                var col = revisedOrderedList.ElementAt(i);
                col.Index = i;
                boardColumns.Add(i, col);
            }

            return DeleteResult.Deleted;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();

            sb.AppendLine($"BoardColumns - {Count} column(s)");

            foreach (var boardColumn in boardColumns.Values)
            {
                sb.AppendLine($"    Index: {boardColumn.Index}, Id: {boardColumn.UniqueId}, Title: {boardColumn.Title}, Guid: {boardColumn.Guid.ToString()}");
            }

            return sb.ToString();
        }

        /// <summary>
        /// The item count and fixed data size start at zero; SetData raises them as each column is
        /// serialized.
        /// </summary>
        byte[] CreateMetaHeader()
        {
            // 16 byte header
            byte[] result = new byte[16];
            byte[] prefix = { 0xBA, 0xAD, 0xDF, 0xFA };

            // 4 bytes
            MPPUtility.SetBytes(result, 0, prefix, 0, 4);

            // 4 bytes
            MPPUtility.setInt(result, 4, 4);

            // 4 bytes - item count
            MPPUtility.setInt(result, 8, 0);

            // 4 bytes - fixed data size
            MPPUtility.setInt(result, 12, 0);

            return result;
        }

        /// <summary>
        /// Builds the 24-byte var meta header with every field after the prefix at zero; SetData
        /// later raises the entry count at offset 8 and sets the var2 data size at offset 20.
        /// </summary>
        byte[] CreateVarMetaHeader()
        {
            byte[] result = new byte[24];
            byte[] prefix = { 0xBA, 0xAD, 0xDF, 0xFA };

            MPPUtility.SetBytes(result, 0, prefix, 0, 4);
            MPPUtility.setInt(result, 4, 0);
            MPPUtility.setInt(result, 8, 0);
            MPPUtility.setInt(result, 12, 0);
            MPPUtility.setInt(result, 16, 0);
            MPPUtility.setInt(result, 20, 0);

            return result;
        }

        /// <summary>
        /// Walks the columns in ascending unique id order and passes running offsets to SaveColumn,
        /// so each meta entry points to where its data will sit after concatenation. Each header is
        /// added to its list first, so its bytes lead the combined block.
        /// </summary>
        internal void SetData()
        {
            // construct all the parts
            List<byte[]> metaEntries = new List<byte[]>();
            List<byte[]> dataEntries = new List<byte[]>();
            List<byte[]> varMetaEntries = new List<byte[]>();
            List<byte[]> var2DataEntries = new List<byte[]>();

            byte[] metaHeader = CreateMetaHeader();
            byte[] varMetaHeader = CreateVarMetaHeader();

            metaEntries.Add(metaHeader);
            varMetaEntries.Add(varMetaHeader);

            // Running byte offsets into the combined fixed data and var2 data blocks; the first
            // column gets 0 for both.
            int fixedDataOffset = 0;
            int varDataOffset = 0;

            foreach (var boardColumn in boardColumns.Values.OrderBy(col => col.UniqueId))
            {
                int varMetaEntriesCount = 1;
                byte[] metaEntry;
                byte[] dataEntry;
                byte[] varMetaEntry;
                byte[] varDataEntry;

                SaveColumn(boardColumn, fixedDataOffset, varDataOffset, out metaEntry, out dataEntry, out varMetaEntry, out varDataEntry, out varMetaEntriesCount);

                // total count of fixed items
                MPPUtility.IntAdd(metaHeader, 8, 1);

                // total count of var meta entries
                MPPUtility.IntAdd(varMetaHeader, 8, varMetaEntriesCount);

                // total size of fixed data
                MPPUtility.IntAdd(metaHeader, 12, dataEntry.Length);

                // add size of data for offset of next
                fixedDataOffset += dataEntry.Length;
                // Example: a column titled "Done" without percent complete adds 24 fixed bytes and
                // 14 var2 bytes, so the next column's entries point to offsets 24 and 14.
                varDataOffset += varDataEntry.Length;

                // add to the whole
                metaEntries.Add(metaEntry);
                dataEntries.Add(dataEntry);
                varMetaEntries.Add(varMetaEntry);
                var2DataEntries.Add(varDataEntry);
            }

            // merge all the queues
            byte[] metaEntryBlock = Combine(metaEntries.ToArray());
            byte[] dataEntryBlock = Combine(dataEntries.ToArray());
            byte[] varMetaEntryBlock = Combine(varMetaEntries.ToArray());
            byte[] var2DataEntryBlock = Combine(var2DataEntries.ToArray());

            // size of var2 data
            MPPUtility.setInt(varMetaEntryBlock, 20, var2DataEntryBlock.Length);

            // save the data to the MPP file
            ParentFile.SetDocumentEntry(1, "TBkndBoardColumn", "FixedMeta", metaEntryBlock);
            ParentFile.SetDocumentEntry(1, "TBkndBoardColumn", "FixedData", dataEntryBlock);
            ParentFile.SetDocumentEntry(1, "TBkndBoardColumn", "VarMeta", varMetaEntryBlock);
            ParentFile.SetDocumentEntry(1, "TBkndBoardColumn", "Var2Data", var2DataEntryBlock);
        }

        /// <summary>
        /// Produces one column's pieces: a 10-byte fixed meta entry, a 24-byte fixed data entry,
        /// var2 data holding the title plus a percentage when percent complete is set, and one or
        /// two 12-byte var meta entries pointing into that var2 data, with varMetaEntries reporting
        /// how many.
        /// </summary>
        internal void SaveColumn(
            BoardColumn column,
            int fixedDataOffset,
            int varDataOffset, 
            out byte[] fixedMetaEntry,
            out byte[] fixedDataEntry,
            out byte[] varMetaEntry,
            out byte[] varDataEntry,
            out int varMetaEntries)
        {
            // start fixed meta
            fixedMetaEntry = new byte[10];

            // 0x10000 by default, or 0x20000 if % complete enabled
            MPPUtility.setInt(fixedMetaEntry, 0, column.HasPercentComplete ? 0x20000 : 0x10000);
            // 4 bytes offset to the fixed data entry (previous fixed data entries, cannot rely on UID)
            MPPUtility.setInt(fixedMetaEntry, 4, fixedDataOffset);
            // 1 byte flags, high bit set if % complete enabled
            MPPUtility.setByte(fixedMetaEntry, 8, (byte)(0x17 | (column.HasPercentComplete ? 0x80 : 0)));
            // 1 byte
            MPPUtility.setByte(fixedMetaEntry, 9, 0);

            // start fixed data
            fixedDataEntry = new byte[24];

            // 4 bytes - index
            MPPUtility.setInt(fixedDataEntry, 0, column.Index);
            // 4 bytes - unique id
            MPPUtility.setInt(fixedDataEntry, 4, column.UniqueId);

            // 16 bytes - guid
            MPPUtility.SetBytes(fixedDataEntry, 8, column.Guid.ToByteArray(), 0, 16);

            // start variable data
            // title data - length prefix + title + endpoint
            var titleMetaSize = 4 + (column.Title.Length * 2) + 2;
            // For the title "Done" this is 4 + 8 + 2 = 14 bytes, of which the size field records
            // 10; the last two bytes hold the terminator.
            var titleMetaEntry = new byte[titleMetaSize];

            // size of section as int - meta size minus prefix in this case
            MPPUtility.setInt(titleMetaEntry, 0, titleMetaSize - 4);

            // set unicode title and endpoint
            MPPUtility.setUnicode(titleMetaEntry, 4, column.Title);

            // Empty by default so Combine adds nothing for a column without percent complete.
            byte[] percentMetaEntry = new byte[0];

            // percentage meta
            if (column.HasPercentComplete)
            {
                percentMetaEntry = new byte[6];

                // 00 00 00 02
                MPPUtility.setInt(percentMetaEntry, 0, 2);

                // percentage value as short
                MPPUtility.setShort(percentMetaEntry, 4, column.PercentComplete.Value);
            }

            varDataEntry = Combine(
                titleMetaEntry,
                percentMetaEntry);

            // Counted here rather than derived from array lengths so SetData can add 1 or 2 to the
            // header's entry total.
            varMetaEntries = 0;

            byte[] titleVarMetaEntry = new byte[12];
            
            // var meta 1 - title
            // 4 bytes - title uid (same as column uid)
            MPPUtility.setInt(titleVarMetaEntry, 0, column.UniqueId);
            // 4 bytes - offset position of title var data
            MPPUtility.setInt(titleVarMetaEntry, 4, varDataOffset);
            // 4 bytes - type
            MPPUtility.setInt(titleVarMetaEntry, 8, 0x3C400003);

            varMetaEntries++;

            // percent var meta
            byte[] percentVarMetaEntry = new byte[0];

            if (column.HasPercentComplete)
            {
                percentVarMetaEntry = new byte[12];

                // 4 bytes - uid (same as column uid)
                MPPUtility.setInt(percentVarMetaEntry, 0, column.UniqueId);
                // 4 bytes - offset position of percent var data = previous offset + title var data size
                MPPUtility.setInt(percentVarMetaEntry, 4, varDataOffset + titleMetaEntry.Length);
                // 4 bytes - type
                MPPUtility.setInt(percentVarMetaEntry, 8, 0x3C40000B);

                varMetaEntries++;
            }

            // The title entry comes first and the percent entry, if any, second, matching the
            // order of the var2 pieces they point to.
            varMetaEntry = Combine(titleVarMetaEntry, percentVarMetaEntry);
        }

        /// <summary>
        /// Concatenates the buffers in argument order into one new array sized to their total;
        /// empty buffers add nothing, and a null buffer throws.
        /// </summary>
        private static byte[] Combine(params byte[][] buffers)
        {
            byte[] result = new byte[buffers.Sum(buffer => buffer.Length)];
            int offset = 0;
            foreach (byte[] buffer in buffers)
            {
                Buffer.BlockCopy(buffer, 0, result, offset, buffer.Length);
                offset += buffer.Length;
            }
            return result;
        }
    }
}
