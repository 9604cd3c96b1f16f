/*
 * Reads the filter, group and table definitions stored under the CFilter, CGrouping and CTable
 * directories of a project storage and registers them on the MPPFile. Each reader opens fixed-size
 * header records (FixedMeta and FixedData) and variable blocks (VarMeta and Var2Data), decrypts
 * each header, and skips records that are short, unflagged or unnamed. Filters and groups are
 * first collected in a hashtable keyed by ID, then matched to their variable block by the block's
 * leading ID, and only matched entries are added to the file. Tables are added as their headers
 * are read, and processColumnData fills in their columns. The group reader also sets the from12
 * field, which chooses the fixed record length.
 */
using System;
using System.Collections;
using ValdeTra.poifs.filesystem;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
    
    internal partial class MPP9File
    {
        /**
         * Read method for the filter block.
         */
        private void process_29_CFilter(MPPFile file, DirectoryEntry projectDir)
        {
            DirectoryEntry cfilterDir = (DirectoryEntry)projectDir.getEntry("CFilter");
            // Filters wait here, keyed by ID, until a Var2Data block supplies their type; filters
            // with no matching block, or with a type other than tasks or resources, never reach
            // the file.
            ValdeTra.Support.Collections.Hashtable filters = new ValdeTra.Support.Collections.Hashtable();
            byte[] data;
            byte[] metaData;

            FixedMeta fixedMeta = new FixedMeta(new ValdeTra.poifs.filesystem.DocumentInputStream((DocumentEntry)cfilterDir.getEntry("FixedMeta")), 9);
            // Fixed records are read as 110-byte items; the loop below skips any record shorter
            // than that.
            FixedData fixedData = new FixedData(110, new ValdeTra.poifs.filesystem.DocumentInputStream((DocumentEntry)cfilterDir.getEntry("FixedData")));

            VarMeta varMeta = new VarMeta(new ValdeTra.poifs.filesystem.DocumentInputStream((DocumentEntry)cfilterDir.getEntry("VarMeta")));
            Var2Data var2Data = new Var2Data(varMeta, new ValdeTra.poifs.filesystem.DocumentInputStream((DocumentEntry)cfilterDir.getEntry("Var2Data")));

            ////READ FILTER ITEMS
            for (int loop = 0; loop < fixedData.ItemCount; loop++)
            {
                // Header data and meta bytes are paired by the same index.
                data = fixedData.getByteArrayValue(loop);
                metaData = fixedMeta.getByteArrayValue(loop);

                if (metaData == null)
                {
                    continue;
                }

                // The call's result is not used, so the header is decoded in place before any
                // field is read from it.
                MPPUtility.Decrypt(data);

                if (data.Length < 110)
                {
                    continue;
                }

                // Every bit of the mask 23 must be set in meta byte 8; for example 31 passes (31 &
                // 23 = 23) but 7 is skipped (7 & 23 = 7).
                if ((metaData[8] & 23) != 23)
                {
                    continue;
                }

                Filter filter = new Filter();
                filter.ID = MPPUtility.getShort(data, 0);
                // The name is the Unicode string starting at byte 4, passed through RemoveAmp;
                // records whose name comes out empty are dropped.
                filter.Name = MPPUtility.RemoveAmp(MPPUtility.getUnicodeString(data, 4));
                if (filter.Name == "")
                {
                    continue;
                }

                // Only an exact 31 shows the filter in the menu, so a value of 23 passes the mask
                // above but gives false here.
                filter.ShowInMenu = (metaData[8] == 31);

                // The first record with a given ID wins; later duplicates are ignored.
                if (!filters.Contains(filter.ID))
                {
                    filters.Add(filter.ID, filter);
                }
            }

            // Each variable block holds 80-byte item headers from offset 20, followed directly by
            // a string area; with 3 items the string area starts at 20 + 3 * 80 = 260, and string
            // offsets below are relative to it.
            int itemHeaderOffset = 20;
            int itemHeaderSize = 80;

            int itemCount;
            string ft;

            for (int loop = 0; loop < var2Data.m_map.Count; loop++)
            {
                // The first short of each block is the filter ID; blocks whose ID had no usable
                // header record are skipped.
                data = (byte[])var2Data.m_map.GetByIndex(loop);
                int id = MPPUtility.getShort(data, 0);

                Filter filter = (Filter)filters[id];
                if (filter == null)
                {
                    continue;
                }

                itemCount = MPPUtility.getShort(data, 14);


                // The first string in the string area names the class; only "tasks" and
                // "resources" are kept, and anything else leaves the filter out of the file
                // entirely.
                ft = MPPUtility.getUnicodeString(data, itemHeaderOffset + (itemCount * itemHeaderSize));

                ClassType type = (ft == "tasks" ? ClassType.TASK : ft == "resources" ? ClassType.RESOURCE : ClassType.NONE);
                if(type == ClassType.NONE)
                {
                    continue;
                }

                filter.Type = type;

                // The filter is added before its rows are built; the rows below are filled on the
                // same object.
                file.addFilter(filter);

                // Row state carries across items: an AND/OR item opens a new row, a test item may
                // open one, and field-name and value items attach to whichever row is current.
                Filter.Row row = null;

                Filter.ColumnTypes ct = Filter.ColumnTypes.NONE;

                for (int loop2 = 0; loop2 < itemCount; loop2++)
                {
                    // The first short of each item header gives its kind; the checks below set ct
                    // by ranges that do not overlap, and kinds that match none leave ct NONE so
                    // the switch ignores the item.
                    id = MPPUtility.getShort(data, itemHeaderOffset + (loop2 * itemHeaderSize));

                    ct = Filter.ColumnTypes.NONE;

                    // Kind 39 only sets the summary flag; ct stays NONE, so no row is touched.
                    if (id == 39)
                    {
                        filter.ShowSummaryRows = true;
                    }

                    //a value for this 'column' type
                    if (id >= 1000)
                    {
                        // The kind itself, 1000 or above, becomes the TestTypes value in the
                        // switch below.
                        ct = Filter.ColumnTypes.TEST;
                    }

                    if (id == 7)
                    {
                        // For kind 7 the short at header offset 20 picks the role; values other
                        // than 3 and 4 leave the item ignored, and with 4 the kind 7 itself
                        // becomes the ValueTypes value.
                        int rt = MPPUtility.getShort(data, itemHeaderOffset + (loop2 * itemHeaderSize) + 20);
                        if (rt == 3) //id3 is the field name to test on
                        {
                            ct = Filter.ColumnTypes.FIELD_NAME;
                        }
                        if (rt == 4) //litteral values for the test
                        {
                            ct = Filter.ColumnTypes.VALUES;
                        }
                    }
                    
                    // Kinds 25 to 28 are cast straight to AndOrTypes.
                    if (id >= 25 && id <= 28)
                    {
                        ct = Filter.ColumnTypes.AND_OR;
                    }

                    if (id >= 0 && id <= 1)
                    {
                        // Kinds 0 and 1 are replaced by 1 minus the byte at header offset 64, so
                        // byte 0 gives ValueTypes 1 and byte 1 gives 0.
                        id = 1 - MPPUtility.getByte(data, itemHeaderOffset + (loop2 * itemHeaderSize) + 64);
                        ct = Filter.ColumnTypes.VALUES;
                    }

                    switch (ct)
                    {
                        case Filter.ColumnTypes.AND_OR:
                            {
                                // Every AND/OR item starts its own row.
                                row = new Filter.Row();
                                filter.Rows.Add(row);
                                row.AndOr = (Filter.AndOrTypes)id;
                                break;
                            }
                        case Filter.ColumnTypes.TEST:
                            {
                                // A test fills the current row only if that row has a plain AND/OR
                                // connector and no test yet; after a GROUP_AND or GROUP_OR row, a
                                // row with connector 0, or a row that already has a test, it gets
                                // a new row.
                                if (row == null || row.Test != 0 || row.AndOr == 0 || row.AndOr == Filter.AndOrTypes.GROUP_AND || row.AndOr == Filter.AndOrTypes.GROUP_OR)
                                {
                                    row = new Filter.Row();
                                    filter.Rows.Add(row);
                                }

                                row.Test = (Filter.TestTypes)id;
                                break;
                            }
                        case Filter.ColumnTypes.FIELD_NAME:
                            {
                                // The field to test is the short at header offset 40.
                                row.FieldID = MPPUtility.getShort(data, itemHeaderOffset + (loop2 * itemHeaderSize) + 40);
                                break;
                            }
                        case Filter.ColumnTypes.VALUES:
                            {
                                // Values are appended, so one row can hold several values.
                                FilterValue fv = new FilterValue();
                                row.Values.Add(fv);
                                fv.ValueType = (FilterValue.ValueTypes)id;
                            
                                switch (fv.ValueType)
                                {
                                    case FilterValue.ValueTypes.READ:
                                        {
                                            // A READ value takes its prompt text from the string
                                            // area at the offset stored at header offset 72, and
                                            // marks the whole filter as requesting values.
                                            int offset = MPPUtility.getShort(data, itemHeaderOffset + (loop2 * itemHeaderSize) + 72);
                                            fv.Text = MPPUtility.getUnicodeString(data, (itemHeaderOffset + (itemCount * itemHeaderSize) + offset));
                                            fv.DataType = (FilterValue.DataTypes)MPPUtility.getShort(data, itemHeaderOffset + (loop2 * itemHeaderSize) + 40);
                                            filter.RequestValues = true;
                                            break;
                                        }
                                    case FilterValue.ValueTypes.FIELD:
                                        {
                                            // A FIELD value stores the ID of the field to compare
                                            // against, read from header offset 40.
                                            fv.Value = MPPUtility.getShort(data, itemHeaderOffset + (loop2 * itemHeaderSize) + 40);
                                            break;
                                        }
                                    case FilterValue.ValueTypes.VALUE:
                                        {
                                            // The data type short at header offset 40 decides how
                                            // the value at offset 32 is read.
                                            fv.DataType = (FilterValue.DataTypes)MPPUtility.getShort(data, itemHeaderOffset + (loop2 * itemHeaderSize) + 40);
                                            
                                            switch (fv.DataType)
                                            {
                                                case FilterValue.DataTypes.BOOL:
                                                    {
                                                        fv.Value = MPPUtility.getByte(data, itemHeaderOffset + (loop2 * itemHeaderSize) + 32);
                                                        break;
                                                    }
                                                case FilterValue.DataTypes.COST:
                                                    {
                                                        fv.Value = MPPUtility.getDouble(data, itemHeaderOffset + (loop2 * itemHeaderSize) + 32);
                                                        break;
                                                    }
                                                case FilterValue.DataTypes.TIME:
                                                case FilterValue.DataTypes.DATE:
                                                    // Dates and times are read from offset 34, not 32.
                                                    fv.Value = MPPUtility.getDate(data, itemHeaderOffset + (loop2 * itemHeaderSize) + 34);
                                                    break;
                                                case FilterValue.DataTypes.WORK:
                                                    // Math.Floor rounds toward negative infinity, so 4.8
                                                    // becomes 4 and -1.5 becomes -2.
                                                    fv.Value = Math.Floor(MPPUtility.getDouble(data, itemHeaderOffset + (loop2 * itemHeaderSize) + 32));
                                                    break;
                                                case FilterValue.DataTypes.DURATION:
                                                    fv.Value = MPPUtility.getInt(data, itemHeaderOffset + (loop2 * itemHeaderSize) + 32);
                                                    break;
                                                case FilterValue.DataTypes.ENUMERATION:
                                                case FilterValue.DataTypes.SHORT:
                                                    fv.Value = MPPUtility.getShort(data, itemHeaderOffset + (loop2 * itemHeaderSize) + 32);
                                                    break;
                                                case FilterValue.DataTypes.PERCENT:
                                                    fv.Value = (MPPUtility.getShort(data, itemHeaderOffset + (loop2 * itemHeaderSize) + 32));
                                                    break;
                                                case FilterValue.DataTypes.STRING:
                                                    // The string offset at header offset 68 points into
                                                    // the string area; 65535 marks no value and is
                                                    // stored as an empty string.
                                                    int offset = (MPPUtility.getShort(data, itemHeaderOffset + (loop2 * itemHeaderSize) + 68));
                                                    if (offset != 65535) //no value
                                                        fv.Value = (MPPUtility.getUnicodeString(data, itemHeaderOffset + (itemCount * itemHeaderSize) + offset));
                                                    else
                                                        fv.Value = "";
                                                    break;
                                                default:
                                                    // Any other data type is read as a short from offset
                                                    // 32.
                                                    fv.Value = (MPPUtility.getShort(data, itemHeaderOffset + (loop2 * itemHeaderSize) + 32));
                                                    break;
                                            }
                                            break;
                                        }
                                }
                                break;
                            }
                    }
                }

                // A row with the DEFAULT connector inherits the previous row's AND or OR, so rows
                // [AND, DEFAULT, DEFAULT] become [AND, AND, AND], while a row after GROUP_OR keeps
                // DEFAULT.
                Filter.AndOrTypes prev = Filter.AndOrTypes.DEFAULT;

                for (int loop2 = 0; loop2 < filter.Rows.Count; loop2++)
                {
                    Filter.AndOrTypes andOr = ((Filter.Row)filter.Rows[loop2]).AndOr;

                    if (andOr == Filter.AndOrTypes.DEFAULT && (prev == Filter.AndOrTypes.AND || prev == Filter.AndOrTypes.OR))
                    {
                        ((Filter.Row)filter.Rows[loop2]).AndOr = prev;
                        // Updating andOr lets the inherited connector pass on to the following row
                        // as well.
                        andOr = prev;
                    }

                    prev = andOr;
                }

            }
        }
        /**
         * Read method for the group block.
         */
        private void process_29_CGrouping(MPPFile file, DirectoryEntry projectDir)
        {
            byte[] data;
            byte[] metaData;

            // Despite the variable name, this reads the CGrouping directory.
            DirectoryEntry cfilterDir = (DirectoryEntry)projectDir.getEntry("CGrouping");
            ValdeTra.Support.Collections.Hashtable groups = new ValdeTra.Support.Collections.Hashtable();

            FixedMeta fixedMeta = new FixedMeta(new ValdeTra.poifs.filesystem.DocumentInputStream((DocumentEntry)cfilterDir.getEntry("FixedMeta")), 9, true);
            // A 10-byte first meta record sets from12 and selects 230-byte fixed records,
            // otherwise 110; with no meta records it is false. The field stays set after this
            // method returns.
            from12 = (fixedMeta.ItemCount > 0 ? fixedMeta.getByteArrayValue(0).Length == 10 : false);
            int length = (from12 ? 230 : 110);
            FixedData fixedData = new FixedData(length, new ValdeTra.poifs.filesystem.DocumentInputStream((DocumentEntry)cfilterDir.getEntry("FixedData")));
            VarMeta varMeta = new VarMeta(new ValdeTra.poifs.filesystem.DocumentInputStream((DocumentEntry)cfilterDir.getEntry("VarMeta")));
            Var2Data var2Data = new Var2Data(varMeta, new ValdeTra.poifs.filesystem.DocumentInputStream((DocumentEntry)cfilterDir.getEntry("Var2Data")));

            ////READ GROUP ITEMS
            for (int loop = 0; loop < fixedData.ItemCount; loop++)
            {
                data = fixedData.getByteArrayValue(loop);
                metaData = fixedMeta.getByteArrayValue(loop);

                if (metaData == null)
                {
                    continue;
                }

                MPPUtility.Decrypt(data);

                // Records under 110 bytes are skipped even when 230-byte records were requested.
                if (data.Length < 110)
                {
                    continue;
                }

                Group group = new Group();
                group.ID = MPPUtility.getShort(data,0);
                group.Name = MPPUtility.RemoveAmp(MPPUtility.getUnicodeString(data, 4));
                if(group.Name == "")
                {
                    continue;
                }
                // Unlike filters, there is no mask test; only an exact 31 in meta byte 8 shows the
                // group in the menu.
                group.ShowInMenu = (metaData[8] == 31);
                // Byte 108 is cast directly to ClassType without checking its range.
                group.Type = (ClassType)data[108];


                // As with filters, the first record with a given ID wins.
                if (!groups.Contains(group.ID))
                {
                    groups.Add(group.ID, group);
                }
            }

            // Group blocks hold 48-byte GroupBy headers from offset 8; the block flags sit at
            // bytes 4 and 7 and the item count at byte 6.
            int itemHeaderOffset = 8;
            int itemHeaderSize = 48;

            int itemCount;

            for (int loop = 0; loop < var2Data.m_map.Count; loop++)
            {
                data = (byte[])var2Data.m_map.GetByIndex(loop);
                int id = MPPUtility.getShort(data, 0);

                Group group = (Group)groups[id];

                if (group == null)
                {
                    continue;
                }

                // Only a byte value of exactly 1 counts as true for either flag.
                group.ShowSummaryTasks = (MPPUtility.getByte(data, 4) == 1 ? true : false);
                group.GroupAssignments = (MPPUtility.getByte(data, 7) == 1 ? true : false);
                // The count is a single byte, so a group holds at most 255 GroupBy entries.
                itemCount = MPPUtility.getByte(data, 6);

                // The group is added before its GroupBy rows; they are filled in on the same
                // object.
                file.addGroup(group);

                for (int loop2 = 0; loop2 < itemCount; loop2++)
                {
                    Group.GroupBy gb = new Group.GroupBy();
                    // Within an entry, the field is the short at 0, the field type the short at 5,
                    // and the order flag is true only when the short at 4 equals 1.
                    gb.FieldName = MPPUtility.getShort(data, (itemHeaderOffset + (loop2 * itemHeaderSize)));
                    gb.FieldType = MPPUtility.getShort(data, (itemHeaderOffset + (loop2 * itemHeaderSize) + 5));

                    gb.Order = (MPPUtility.getShort(data, (itemHeaderOffset + (loop2 * itemHeaderSize) + 4)) == 1);
                    gb.CellBackground = (MPPUtility.getShort(data, (itemHeaderOffset + (loop2 * itemHeaderSize) + 12)));
                    // Pattern keeps the low four bits of the short at 13; for example 0x00A7 gives
                    // 7.
                    gb.Pattern = (MPPUtility.getShort(data, (itemHeaderOffset + (loop2 * itemHeaderSize) + 13))) & 15;

                    gb.Style = new TextStyle();
                    int font = MPPUtility.getByte(data, (itemHeaderOffset + (loop2 * itemHeaderSize) + 8));
                    // Style bits: 1 is bold, 2 italic, 4 underline, so a style byte of 5 gives
                    // bold and underline.
                    int style = MPPUtility.getByte(data, (itemHeaderOffset + (loop2 * itemHeaderSize) + 9));
                    int color = MPPUtility.getByte(data, (itemHeaderOffset + (loop2 * itemHeaderSize) + 10));
                    
                    gb.Style.Bold = ((style & 1) !=0 );
                    gb.Style.Italic = ((style & 2) != 0);
                    gb.Style.Underline = ((style & 4) != 0);
                    gb.Style.color = color;

                    // Font name and size are set only when the font index byte is already in
                    // file.MPPFonts, so fonts must be loaded before this runs; otherwise the
                    // TextStyle defaults stay.
                    if(file.MPPFonts.ContainsKey(font))
                    {
                        gb.Style.FontName = ((MPPFont)file.MPPFonts[font]).Name;
                        gb.Style.FontSize = ((MPPFont)file.MPPFonts[font]).Size;
                    }

                    gb.Interval = new Group.GroupInterval();
                    gb.Interval.GroupOn = (Group.GroupOn)MPPUtility.getByte(data, (itemHeaderOffset + (loop2 * itemHeaderSize) + 14));
                    // The type bytes at 16 and 32 tell ReadType how to read StartAt at offset 24
                    // and Interval at offset 40.
                    int startAtType = MPPUtility.getByte(data, (itemHeaderOffset + (loop2 * itemHeaderSize) + 16));
                    int intervalType = MPPUtility.getByte(data, (itemHeaderOffset + (loop2 * itemHeaderSize) + 32));

                    gb.Interval.StartAt = ReadType(data, startAtType, itemHeaderOffset + (loop2 * itemHeaderSize) + 24);
                    gb.Interval.Interval = ReadType(data, intervalType, itemHeaderOffset + (loop2 * itemHeaderSize) + 40);

                    group.Rows.Add(gb);
                }
            }
        }

        /// <summary>
        /// Returns the 32-bit int at offset when type is 3 or 5; any other type gives 0 and reads
        /// nothing.
        /// </summary>
        private int ReadType(byte[] data, int type, int offset)
        {
            int value = 0;
            switch (type)
            {
                case 3:
                    value = MPPUtility.getInt(data, offset);
                    break;
                case 5:
                    value = MPPUtility.getInt(data, offset);
                    break;
            }
            return value;
        }

        /**
         * Read method for the map block.
         */
        private void process_29_CMap(MPPFile file, DirectoryEntry projectDir)
        {
        }
        /**
         * Read method for the reports block.
         */
        private void process_29_CReport(MPPFile file, DirectoryEntry projectDir)
        {
        }

        /**
         * Read method for the table(grid) block.
         */
        private void process_29_CTable(MPPFile file, DirectoryEntry projectDir)
        {
            DirectoryEntry cTable = (DirectoryEntry)projectDir.getEntry("CTable");
            FixedMeta fixedMeta = null;
            FixedData fixedData = null;
            // The first attempt lets FixedMeta drive the fixed record sizes; any exception falls
            // back to 110-byte records and reopens both streams.
            try
            {
                fixedMeta = new FixedMeta(new ValdeTra.poifs.filesystem.DocumentInputStream((DocumentEntry)cTable.getEntry("FixedMeta")), 9, true);
                fixedData = new FixedData(fixedMeta, new ValdeTra.poifs.filesystem.DocumentInputStream((DocumentEntry)cTable.getEntry("FixedData")));
            }
            catch
            {
                fixedData = new FixedData(110, new ValdeTra.poifs.filesystem.DocumentInputStream((DocumentEntry)cTable.getEntry("FixedData")));
                fixedMeta = new FixedMeta(new ValdeTra.poifs.filesystem.DocumentInputStream((DocumentEntry)cTable.getEntry("FixedMeta")));
            }
            VarMeta varMeta = new VarMeta(new ValdeTra.poifs.filesystem.DocumentInputStream((DocumentEntry)cTable.getEntry("VarMeta")));
            Var2Data var2Data = new Var2Data(varMeta, new ValdeTra.poifs.filesystem.DocumentInputStream((DocumentEntry)cTable.getEntry("Var2Data")));

            int count = fixedData.ItemCount;
            byte[] data;
            byte[] metaData;
            byte[] columnData;
            byte[] columnExData;
            Table item;
            string name;
            int skip = 0;
            for (int loop = 0; loop < count; loop++)
            {
                data = fixedData.getByteArrayValue(loop);
                metaData = fixedMeta.getByteArrayValue(loop - skip);
                // Null or empty records are skipped before decryption.
                if (data == null || data.Length==0)
                {
                    continue;
                }

                MPPUtility.Decrypt(data);
                
                // The first int of the record is the table ID; it keys the lookups of the basic
                // and extended column data, and extended data replaces the basic data when
                // present.
                columnData = var2Data.getByteArray(varMeta.getOffset(MPPUtility.getInt(data, 0), TABLE_COLUMN_DATA));

                columnExData = var2Data.getByteArray(varMeta.getOffset(MPPUtility.getInt(data, 0), TABLE_COLUMN_DATA_EX));
                
                if (columnExData != null)
                    columnData = columnExData;
                
                if (metaData == null)
                {
                    continue;
                }
                // Meta byte 0 equal to the deleted flag drops the table.
                if (metaData[0] == FLAGS.DELETED)
                {
                    continue;
                }
                item = new Table();
                item.ID = MPPUtility.getInt(data, 0);

                ////GET AND SET THE TABLE NAME
                name = MPPUtility.getUnicodeString(data, 4);
                name = MPPUtility.RemoveAmp(name);
                item.Name = name;
                if(item.Name == string.Empty)
                {
                    continue;
                }

                // Only a short value of exactly 1 at byte 108 marks a resource table.
                item.ResourceFlag = MPPUtility.getShort(data, 108) == 1;
                // Tables use bit 8 of meta byte 8 rather than the exact 31 used by filters and
                // groups.
                item.ShowInMenu = ((MPPUtility.getByte(metaData, 8) & 8) != 0);
                // Without column data the date format defaults to 255 and the row height to 1.
                item.DateFormat = (columnData==null?255:MPPUtility.getByte(columnData, 7));
                item.RowHeight = (columnData==null?(byte)1:MPPUtility.getByte(columnData, 6));


                int autoItemLoc = -1;
                bool autoFit = true;
                if (columnData != null)
                {
                    // The inner i++ makes the scan read shorts at 8, 10, 12 and so on, stopping 4
                    // bytes before the end; a marker found at 20 leaves i at 21, so the auto-fit
                    // byte is read at 22.
                    for (int i = 8; i < columnData.Length - 4; i++)
                    {
                        int type = MPPUtility.getShort(columnData, i);
                        i++;
                        if(type == 0xFF00)
                        {
                            autoItemLoc = i+1;
                            break;
                        }
                    }
                }
                // Bit 2 of the byte after the marker decides auto-adjust; with no marker or no
                // column data, auto-adjust stays true.
                if (autoItemLoc > -1)
                    autoFit = ((MPPUtility.getByte(columnData, autoItemLoc) & 2) != 0);
                item.AutoAdjust = autoFit;
                file.addTable(item);
                // Columns are parsed after the table is added, filling the same object.
                processColumnData(item, columnData);
                // The first column locks when its field type is anything but 0xFFFF; with no
                // columns the default is left unchanged.
                if(item.Columns.Count > 0)
                    item.LockFirstColumn = ((Column)item.Columns[0]).FieldType != 0xFFFF;
            }
        }



        /// <summary>
        /// Appends one Column per 12-byte entry to the table; null data adds nothing.
        /// </summary>
        private void processColumnData(Table table, byte[] data)
        {
            if (data == null)
                return;
            //NOTE this is <no.+1 >because we need to deal with the terminating column
            int noColumns = (MPPUtility.getShort(data, 4) + 1);
            // Entries start at byte 8 and are 12 bytes long, so with a column count short of 3 the
            // loop reads 4 entries covering bytes 8 to 55, including the terminating one.
            int offset = 8;
            int titleOffset;
            Column item;
            int titleFlags;
            int align, align_data;

            for (int loop = 0; loop < noColumns; loop++)
            {
                item = new Column(table);

                item.FieldType = (MPPUtility.getShort(data, offset));

                item.Width = (MPPUtility.getByte(data, offset + 4));
                // The title offset is absolute within the data, and 0 means the column has no
                // title.
                titleOffset = MPPUtility.getShort(data, offset + 6);
                if (titleOffset != 0)
                {
                    item.Title = MPPUtility.getUnicodeString(data, titleOffset);
                }
                titleFlags = MPPUtility.getByte(data, offset + 8);
                // The low two bits map 0 to 1, 1 to 2, and both 2 and 3 to 3; the data alignment
                // below uses the same mapping on the byte at 10.
                align = titleFlags & 3;

                if (align == 0)
                    item.AlignTitle = 1; //Left
                else if (align == 1)
                    item.AlignTitle = 2; //Right
                else
                    item.AlignTitle = 3; //Centre

                align_data = MPPUtility.getByte(data,offset + 10);
                align_data = (align_data & 3);

                if (align_data == 0)
                    item.AlignData = 1; //Left
                else if (align_data == 1)
                    item.AlignData = 2; //Right
                else
                    item.AlignData = 3; //Centre

                // Bit 16 of the same title flags byte at offset 8 turns on header wrapping.
                item.HeaderWrapping = ((MPPUtility.getByte(data, offset + 8) & 16) != 0);
                table.addColumn(item);
                // Advances to the next 12-byte column entry.
                offset += 12;
            }
        }
        private void process_29_CUdm(MPPFile file, DirectoryEntry projectDir)
        {
        }
    }
}
