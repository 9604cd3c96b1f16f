/*
 * Reads the "CTable" storage of a project directory and turns each live record into a Table with
 * its columns, which is added to the MPPFile. The "FixedMeta" stream is parsed in two layouts, and
 * one is picked before the fixed, variable-meta and variable-data streams are read. Each fixed
 * record's leading int is the table ID; it keys the variable data, which holds the row settings
 * and the column records. processColumnData parses that buffer into Column objects in stream
 * order.
 */
using System.Text;
using ValdeTra.poifs.filesystem;

namespace ValdeTra.Mpp
{
    internal partial class MPP12File
    {

        #region Process Methods

        private void process_212_CTable(MPPFile file, DirectoryEntry projectDir)
        {
            DirectoryEntry table_dir = (DirectoryEntry)projectDir.getEntry("CTable");
            FixedMeta fmetaLegacy = null, fmeta2010 = null;
            // Both layouts read the same "FixedMeta" entry and differ only by the extra
            // constructor flag, so the choice can be made after inspecting the parsed items.
            fmeta2010 = new FixedMeta(new DocumentInputStream((DocumentEntry)table_dir.getEntry("FixedMeta")), 10, true);
            fmetaLegacy = new FixedMeta(new DocumentInputStream((DocumentEntry)table_dir.getEntry("FixedMeta")), 10);
            bool legacyTableMeta = true;

            // The legacy layout is kept only if the first short of every item is zero; one nonzero
            // item selects the 2010 layout, and zero items keep the legacy one.
            for (int i = 0; i < fmetaLegacy.ItemCount; i++)
            {
                if (MPPUtility.getShort(fmetaLegacy.getByteArrayValue(i)) != 0)
                {
                    legacyTableMeta = false;
                    break;
                }
            }
            FixedMeta fmeta = legacyTableMeta ? fmetaLegacy : fmeta2010;
            FixedData fdata = new FixedData(fmeta, new DocumentInputStream((DocumentEntry)table_dir.getEntry("FixedData")));
            VarMeta vmeta = new VarMeta(new DocumentInputStream((DocumentEntry)table_dir.getEntry("VarMeta")), 12);
            Var2Data vdata = new Var2Data(vmeta, new DocumentInputStream((DocumentEntry)table_dir.getEntry("Var2Data")));
            byte[] fixedData;
            byte[] data;
            byte[] data2;
            int id;
            string name;
            Table table;
            int items = fdata.ItemCount;
            int deletedViews = 0;
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < items; i++)
            {
                fixedData = fdata.getByteArrayValue(i);
                // Metadata is indexed behind the fixed data by the number of nameless tables seen
                // so far; for example, if record 3 has an empty name, record 4 reads metadata
                // entry 3.
                byte[] metaData = fmeta.getByteArrayValue(i - deletedViews);
                if (fixedData == null || fixedData.Length == 0)
                {
                    // Skip this item
                }
                else
                {
                    // Both variable entries are looked up by the table ID at offset 0 of the fixed
                    // record, and the extended entry replaces the plain one whenever it exists.
                    data = vdata.getByteArray(vmeta.getOffset(MPPUtility.getInt(fixedData, 0), TABLE_COLUMN_DATA));
                    data2 = vdata.getByteArray(vmeta.getOffset(MPPUtility.getInt(fixedData, 0), TABLE_COLUMN_DATA_EX));
                    if (data2 != null) data = data2;
                    if (data == null || metaData == null || metaData[0] == FLAGS.DELETED)
                    {
                        // Skip this item
                    }
                    else
                    {
                        table = new Table();
                        id = MPPUtility.getInt(fixedData, 0);
                        table.ID = id;
                        name = MPPUtility.getUnicodeString(fixedData, 4);
                        name = MPPUtility.RemoveAmp(name);
                        table.Name = name;
                        // A table with an empty name after ampersand removal is not added, but it
                        // still shifts the metadata index for later records.
                        if (table.Name == string.Empty)
                        {
                            deletedViews++;
                        }
                        else
                        {
                            // A short value of exactly 1 at offset 108 marks a resource table; any
                            // other value means a task table.
                            table.ResourceFlag = (MPPUtility.getShort(fixedData, 108) == 1);
                            table.ShowInMenu = ((MPPUtility.getByte(metaData, 8) & 0x08) != 0);
                            table.DateFormat = ((data == null) ? 255 : MPPUtility.getByte(data, 7));
                            table.RowHeight = ((data == null) ? 1 : MPPUtility.getByte(data, 6));
                            int firstColumn = -1;
                            bool autoAdjust = true; // default row autoAdjust is on
                            if (data != null)
                            {
                                // Scans from offset 8 in two-byte steps, because the loop and the
                                // inner increment each add one, for the 0xFF00 marker, stopping
                                // before the last four bytes. If the marker is at 20, i2 becomes
                                // 21 and firstColumn is 22.
                                for (int i2 = 8; i2 < data.Length - 4; i2++)
                                {
                                    int firstColumn2 = MPPUtility.getShort(data, i2);
                                    i2++;
                                    if (firstColumn2 == 0xFF00)
                                    {
                                        firstColumn = i2 + 1;
                                        break;
                                    }
                                }
                            }
                            // Bit 0x02 of the byte after the marker sets autoAdjust; without a
                            // marker it stays on.
                            if (firstColumn > -1) autoAdjust = ((MPPUtility.getByte(data, firstColumn) & 0x02) != 0);
                            table.AutoAdjust = autoAdjust;

                            file.addTable(table);
                            processColumnData(table, data);

                            // The first column is locked unless its field type is 0xFFFF, and this
                            // is checked only when at least one column was parsed.
                            if (table.Columns.Count != 0)
                                table.LockFirstColumn = !(((Column)table.Columns[0]).FieldType == 0xFFFF);
                        }
                    }
                }
            }
        }

        
        private void processColumnData(Table table, byte[] data)
        {
            // A buffer shorter than 8 bytes yields no columns, so the table keeps an empty column
            // list.
            if (data == null || data.Length < 8) return;
            // The stored count is one less than the number of columns; the loop also stops early
            // once a 12-byte record at pos would run past the buffer.
            int columnCount = MPPUtility.getShort(data, 4) + 1;
            int pos = 8;
            Column column;
            int titleOffset;
            int align;

            for (int i = 0; i < columnCount && pos + 10 < data.Length; i++)
            {
                column = new Column(table);
                column.FieldType = MPPUtility.getShort(data, pos);
                column.Width = MPPUtility.getByte(data, pos + 4);
                titleOffset = MPPUtility.getShort(data, pos + 6);
                // The title offset points back into this same buffer; zero or an offset beyond its
                // end leaves the title unset.
                if (titleOffset != 0 && titleOffset < data.Length)
                {
                    column.Title = MPPUtility.getUnicodeString(data, titleOffset);
                }
                align = MPPUtility.getByte(data, pos + 8);
                // The low two bits map 0 to 1, 1 to 2, and 2 or 3 to 3; the data alignment below
                // uses the same mapping on byte pos + 10.
                align &= 0x03;
                if (align == 0)
                {
                    column.AlignTitle = 1;
                }
                else
                {
                    if (align == 1)
                    {
                        column.AlignTitle = 2;
                    }
                    else
                    {
                        column.AlignTitle = 3;
                    }
                }
                align = MPPUtility.getByte(data, pos + 10);
                align &= 0x03;
                if (align == 0)
                {
                    column.AlignData = 1;
                }
                else
                {
                    if (align == 1)
                    {
                        column.AlignData = 2;
                    }
                    else
                    {
                        column.AlignData = 3;
                    }
                }
                // Header wrapping uses bit 0x10 of byte pos + 8, the byte that also holds the
                // title alignment bits.
                column.HeaderWrapping = ((MPPUtility.getByte(data, pos + 8) & 0x10) != 0);
                table.addColumn(column);
                pos += 12;
            }
        }

        private void process_212_CUdm(MPPFile file, DirectoryEntry projectDir)
        {
        }

        #endregion
    }
}
