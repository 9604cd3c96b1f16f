/*
 * Reads the filter, group, drawing and table definitions of an MPP file from their sub-directories
 * of the project directory, and registers the resulting Filter, Group, Report and Table objects on
 * the MPPFile. Each directory holds four streams: FixedMeta and FixedData give one fixed-size
 * record per item, and VarMeta with Var2Data give variable-length blocks. Filters and groups are
 * built in two passes: the fixed records create objects keyed by ID, then variable blocks are
 * joined to them by the ID in their first bytes, and only objects that find such a block reach the
 * file. Tables take their column layout from a variable block looked up by the table ID, and
 * drawings yield reports from a zip archive packed inside their variable data.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using ValdeTra.poifs.filesystem;
using ValdeTra.src.mpp;
using System.Data;
using System.IO;
using System.Xml.Linq;
using System.IO.Compression;
using System.Xml.Serialization;

namespace ValdeTra.Mpp
{
	/// <summary>
	/// This class implements the data extraction logic for Project 14
	/// MPP files.
	/// </summary>
	internal partial class MPP14File
    {
        #region Filters

        /// <summary>
        /// Builds filters from the CFilter directory. The first loop makes a Filter for each usable
        /// fixed record and keeps it in filterTable by ID. The second loop matches each Var2Data
        /// block to a filter by the short at offset 0 and sets the filter's class from the text
        /// found at the offset stored at 16. It then adds the filter to the file and decodes the
        /// filter's 36-byte condition rows. A last pass links the AND/OR rows to the test rows they
        /// govern.
        /// </summary>
        private void process_214_CFilter(ValdeTra.Mpp.MPPFile file, ValdeTra.poifs.filesystem.DirectoryEntry projectDir)
        {
            DirectoryEntry filterDir;
            byte[] data;
            byte[] metaData;

            int offset;
            int length;
            String name;
            Filter filter;
            int rows;
            ClassType type;
            // Keyed by filter ID; only the first record with a given ID is stored, so later
            // records that repeat it are dropped.
            ValdeTra.Support.Collections.Hashtable filterTable = new ValdeTra.Support.Collections.Hashtable();
            filterDir = (DirectoryEntry)projectDir.getEntry("CFilter");

            FixedMeta fm = new FixedMeta(new ValdeTra.poifs.filesystem.DocumentInputStream((DocumentEntry)filterDir.getEntry("FixedMeta")), 10);
            FixedData fd = new FixedData(230, new ValdeTra.poifs.filesystem.DocumentInputStream((DocumentEntry)filterDir.getEntry("FixedData")));
            VarMeta varMeta = new VarMeta(new ValdeTra.poifs.filesystem.DocumentInputStream((DocumentEntry)filterDir.getEntry("VarMeta")), 12);
            // Var2Data is built on varMeta, which locates its blocks, so VarMeta has to be read
            // first.
            Var2Data filterVarData = new Var2Data(varMeta, new ValdeTra.poifs.filesystem.DocumentInputStream((DocumentEntry)filterDir.getEntry("Var2Data")));

            // Fixed data records and FixedMeta records are paired by the same index.
            for (int filterloop = 0; filterloop < fd.ItemCount; filterloop++)
            {
                data = fd.getByteArrayValue(filterloop);

                metaData = fm.getByteArrayValue(filterloop);
                // A record with no metadata has no flag byte to test, so it is skipped.
                if (metaData == null)
                {
                    continue;
                }

                // Shorter records are skipped because the name scan reads from
                // offset 110 onward.
                if (data.Length < 110) continue;
                // Bits 0, 1, 2 and 4 of flag byte 8 (mask 23) must all be set for the record to be
                // used: a flag byte of 0x17 passes, 0x13 does not.
                if ((metaData[8] & 23) != 23) continue;

                filter = new Filter();

                filter.ID = MPPUtility.getShort(data, 0);
                // FullName keeps the name as stored at offset 4, while Name holds it after
                // RemoveAmp.
                string getFullNameSource = MPPUtility.getUnicodeString(data, 4);
				filter.FullName = getFullNameSource;
				getFullNameSource = MPPUtility.RemoveAmp(getFullNameSource);
                filter.Name = getFullNameSource;

                // Filters whose name comes out empty never enter filterTable, so their condition
                // blocks are ignored later.
                if (filter.Name == "") continue;
                // EnglishName starts empty and stays empty when no entry matches. If any read in
                // the scan throws, the catch falls back to the string at the fixed offset 0x88.
                try
                {
                    filter.EnglishName = "";
                    int offset1 = MPPUtility.getInt2(data, 110);
                    int count = MPPUtility.getInt2(data, 0x72);
                    for (int i = 0; i < count; i++)
                    {
                        // Entries of 8 bytes follow the count, and entry i sits at 0x76 + 8 * i,
                        // so entry 2 is at 0x86. Its value at +4 is relative to
                        // offset 110. When several entries match, the last one wins.
                        int target = 0x76 + i * 8;
                        int type_field = MPPUtility.getInt2(data, target);
                        // Only an entry whose type field equals this value supplies the English
                        // name.
                        if (type_field == 541065225)
                        {
                            int value = 110 + MPPUtility.getInt2(data, target + 4);
                            filter.EnglishName = MPPUtility.RemoveAmp(MPPUtility.getUnicodeString(data, value));
                        }

                    }
                }
                catch
                {
                    int offset2 = 0x88;
                    filter.EnglishName = MPPUtility.RemoveAmp(MPPUtility.getUnicodeString(data, offset2));
                }

                // Mask 31 adds bit 3 to the bits already required. A flag byte of 0x17 gives a
                // filter that is kept but not shown in menus, and 0x1F gives one that is shown.
                filter.ShowInMenu = (metaData[8] & 31) == 31;
                if (!filterTable.Contains(filter.ID))
                {
                    filterTable.Add(filter.ID, filter);
                }
            }
            // Condition rows are 0x24 (36) bytes each, starting at 20, so row
            // r starts at offset + 36 * r.
            offset = 20;
            length = 0x24;
            // Each Var2Data block describes one filter's conditions. Blocks whose ID has no entry
            // in filterTable are skipped: this covers records that were missing, flag-rejected or
            // empty-named.
            for (int filterloop = 0; filterloop < filterVarData.m_map.Count; filterloop++)
            {
                data = (byte[])filterVarData.m_map.GetByIndex(filterloop);
                int id_key = MPPUtility.getShort(data, 0);
                filter = (Filter)filterTable[id_key];
                if (filter == null) continue;

                // Number of 36-byte condition rows in this block.
                rows = MPPUtility.getShort(data, 14);

                // tindex is the offset of the class name ("tasks" or "resources"). The string
                // offsets stored in rows are added to it as well.
                int tindex = MPPUtility.getShort(data, 16);
                name = MPPUtility.getUnicodeString(data, tindex);
                type = name == "tasks" ? ClassType.TASK : name == "resources" ? ClassType.RESOURCE : ClassType.NONE;
                // Any other class name leaves the filter unregistered, so it never reaches the
                // file.
                if (type == ClassType.NONE) continue;

                filter.Type = type;
                // The filter is added to the file before its rows are decoded; the rows are then
                // filled in on the same object.
                file.addFilter(filter);
                // row carries over from one iteration to the next. FIELD_NAME and VALUES rows
                // create no row of their own; they write into the most recent TEST or AND_OR row.
                Filter.Row row = null;
                Filter.ColumnTypes look_for = Filter.ColumnTypes.NONE;
                byte[] data2 = new byte[length];
                // andor holds rows with codes 27 and 28, and orand holds codes 25 and 26. rowtable
                // holds codes 25 and 26 plus every TEST row. All three are keyed by row index, so
                // the sub and next links can be followed.
                Dictionary<int, Filter.Row> andor = new Dictionary<int, Filter.Row>();
                Dictionary<int, Filter.Row> orand = new Dictionary<int, Filter.Row>();
                Dictionary<int, Filter.Row> rowtable = new Dictionary<int, Filter.Row>();
                for (int rowloop = 0; rowloop < rows; rowloop++)
                {
                    // Copies row rowloop into data2, so the reads below use offsets within the
                    // row.
                    Buffer.BlockCopy(data, offset + rowloop * length, data2, 0, data2.Length);

                    id_key = MPPUtility.getShort(data2, 0);
                    int data1 = MPPUtility.getShort(data2, 4);
                    int data3 = MPPUtility.getShort(data2, 32);
                    int data4 = MPPUtility.getShort(data2, 34);
                    // The links at 32 (sub) and 34 (next) are byte offsets in the block and are
                    // turned into row indices, with 65535 meaning no link (-1). A stored 92 gives
                    // (92 - 20) / 36 = 2.
                    data3 = data3 == 65535 ? -1 : (data3 - offset) / length;
                    data4 = data4 == 65535 ? -1 : (data4 - offset) / length;
                    // Each code maps to at most one kind. Codes outside these sets, 39 included,
                    // leave look_for at NONE, so the row builds nothing.
                    look_for = Filter.ColumnTypes.NONE;
                    // Code 39 only switches on summary rows for the filter.
                    if (id_key == 39)
                    {
                        filter.ShowSummaryRows = true;
                    }

                    // Codes of 1000 and up are comparison tests and are cast directly to
                    // Filter.TestTypes.
                    if (id_key >= 1000)
                    {
                        look_for = Filter.ColumnTypes.TEST;
                    }

                    // For code 7 the short at offset 4 decides the meaning: 3 names the field
                    // being tested and 4 carries a value. Any other sub-code is ignored.
                    if (id_key == 7)
                    {
                        if (data1 == 3)
                        {
                            look_for = Filter.ColumnTypes.FIELD_NAME;
                        }

                        if (data1 == 4)
                        {
                            look_for = Filter.ColumnTypes.VALUES;
                        }
                    }

                    if (id_key >= 25 && id_key <= 28)
                    {
                        look_for = Filter.ColumnTypes.AND_OR;
                    }

                    if (id_key >= 0 && id_key <= 1)
                    {
                        look_for = Filter.ColumnTypes.VALUES;
                    }

                    switch (look_for)
                    {
                        // The code is cast to AndOrTypes. sub points at the first row of the group
                        // this row governs, and next points at the following sibling.
                        case Filter.ColumnTypes.AND_OR:
                            row = new Filter.Row();
                            row.AndOr = (Filter.AndOrTypes)id_key;
                            row.type = look_for;
                            row.sub = data3;
                            row.next = data4;
                            // Codes 27 and 28 are kept out of rowtable, so no chain walk ever
                            // passes through them; they only get inserted into filter.Rows during
                            // linking.
                            if (id_key == 27 || id_key == 28) andor.Add(rowloop, row);
                            else {
                                orand.Add(rowloop, row);
                                rowtable.Add(rowloop, row);
                            }
                            break;
                        // At this stage test rows are the only rows added to filter.Rows, and they
                        // keep only the next link.
                        case Filter.ColumnTypes.TEST:
                            row = new Filter.Row();
                            row.type = look_for;
                            row.next = data4;
                            filter.Rows.Add(row);
                            row.Test = (Filter.TestTypes)id_key;
                            rowtable.Add(rowloop, row);
                            break;
                        case Filter.ColumnTypes.FIELD_NAME:
                            // The field ID is the short at offset 8. For task filters it is passed
                            // through SwitchScheduled.
                            row.FieldID = MPPUtility.getShort(data2, 8);
                            if (filter.Type == ClassType.TASK) row.FieldID = SwitchScheduled(row.FieldID);
                            break;
                        case Filter.ColumnTypes.VALUES:
                            // Each value row appends a FilterValue to the current row, with the
                            // row code (0, 1 or 7) as its ValueType.
                            FilterValue filter_field = new FilterValue();
                            row.Values.Add(filter_field);
                            filter_field.ValueType = (FilterValue.ValueTypes)id_key;
                            switch (filter_field.ValueType)
                            {
                                case FilterValue.ValueTypes.READ:
                                    // The text offset at 30 is relative to tindex and is read from
                                    // the whole block rather than the 36-byte row copy. Such a
                                    // value also marks the filter as asking for input.
                                    int offset1 = MPPUtility.getShort(data2, 30);
                                    filter_field.Text = MPPUtility.getUnicodeString(data, tindex + offset1);
                                    filter_field.DataType = (FilterValue.DataTypes)MPPUtility.getShort(data2, 8);
                                    filter.RequestValues = true;
                                    break;
                                case FilterValue.ValueTypes.FIELD:
                                    filter_field.Value = MPPUtility.getShort(data2, 8);
                                    break;
                                case FilterValue.ValueTypes.VALUE:
                                    // The data type at offset 8 chooses how the payload starting
                                    // at offset 14 is decoded.
                                    filter_field.DataType = (FilterValue.DataTypes)MPPUtility.getShort(data2, 8);
                                    switch (filter_field.DataType)
                                    {
                                        case FilterValue.DataTypes.BOOL:
                                            filter_field.Value = MPPUtility.getByte(data2, 14);
                                            break;
                                        case FilterValue.DataTypes.COST:
                                            filter_field.Value = MPPUtility.getDouble(data2, 14);
                                            break;
                                        case FilterValue.DataTypes.DATE:
                                        case FilterValue.DataTypes.TIME:
                                            filter_field.Value = MPPUtility.getDate2(data2, 14);
                                            break;
                                        case FilterValue.DataTypes.DURATION:
                                            filter_field.Value = MPPUtility.getInt(data2, 14);
                                            break;
                                        case FilterValue.DataTypes.WORK:
                                            // Work is floored to a whole number after being read
                                            // as a double.
                                            filter_field.Value = Math.Floor(MPPUtility.getDouble(data2, 14));
                                            break;
                                        case FilterValue.DataTypes.ENUMERATION:
                                        case FilterValue.DataTypes.SHORT:
                                            filter_field.Value = MPPUtility.getShort(data2, 14);
                                            break;
                                        case FilterValue.DataTypes.PERCENT:
                                            filter_field.Value = MPPUtility.getShort(data2, 14);
                                            break;
                                        case FilterValue.DataTypes.TEXT:
                                        case FilterValue.DataTypes.STRING:
                                            // For TEXT and STRING, the short at 12 gives the
                                            // stored kind, which replaces DataType. Codes 4, 6, 7
                                            // and any unlisted code leave Value unset and DataType
                                            // as read.
                                            int value_type = MPPUtility.getShort(data2, 12);
                                            switch (value_type)
                                            {
                                                case 2:
                                                    filter_field.DataType = FilterValue.DataTypes.PERCENT;
                                                    filter_field.Value = MPPUtility.getShort(data2, 14);
                                                    break;
                                                case 3:
                                                    filter_field.DataType = FilterValue.DataTypes.INT;
                                                    filter_field.Value = MPPUtility.getShort(data2, 14);
                                                    break;
                                                case 5:
                                                    filter_field.DataType = FilterValue.DataTypes.INT;
                                                    filter_field.Value = MPPUtility.getDouble(data2, 14);
                                                    break;
                                                case 8:
                                                    filter_field.DataType = FilterValue.DataTypes.STRING;
                                                    // Text values sit in the block at tindex plus the
                                                    // offset stored at 26.
                                                    int offset_value = MPPUtility.getShort(data2, 26);
                                                    filter_field.Value = MPPUtility.getUnicodeString(data, tindex + offset_value);
                                                    break;
                                                case 11:
                                                    filter_field.DataType = FilterValue.DataTypes.BOOL;
                                                    filter_field.Value = MPPUtility.getByte(data2, 14);
                                                    break;
                                                case 19:
                                                    filter_field.DataType = FilterValue.DataTypes.DATE;
                                                    filter_field.Value = MPPUtility.getTimestamp(data2, 14);
                                                    break;
                                                case 4: break;
                                                case 6: break;
                                                case 7: break;
                                            }

                                            break;
                                        default:
                                            // Any other data type reads the short at offset 14.
                                            filter_field.Value = MPPUtility.getShort(data2, 14);
                                            break;
                                    }
                                    break;
                            }
                            break;
                    }
                }

                // Linking runs only after all rows exist, because links can point forward. Any
                // exception during it is swallowed, leaving filter.Rows as far as it had got.
                try
                {
                    // For each code 25 or 26 row, the walk starts at the row its sub link names
                    // and follows next links. Every TEST row reached after that starting row gets
                    // this row's AndOr.
                    foreach (Filter.Row orfilter in orand.Values)
                    {
                        if (rowtable.ContainsKey(orfilter.sub))
                        {
                            Filter.Row subrow = rowtable[orfilter.sub];
                            while (rowtable.ContainsKey(subrow.next))
                            {
                                subrow = rowtable[subrow.next];
                                if (subrow.type == Filter.ColumnTypes.TEST) subrow.AndOr = orfilter.AndOr;
                            }
                        }
                    }
                    // For each code 27 or 28 row, the same walk is made. For each row reached, the
                    // AND/OR row is inserted into filter.Rows just before the first test that row
                    // leads to, so one AND/OR row can be inserted several times.
                    foreach (Filter.Row orfilter in andor.Values)
                    {
                        if (rowtable.ContainsKey(orfilter.sub))
                        {
                            Filter.Row subrow = rowtable[orfilter.sub];
                            while (rowtable.ContainsKey(subrow.next))
                            {
                                subrow = rowtable[subrow.next];
                                int insert = -1;
                                if (subrow.type == Filter.ColumnTypes.TEST)
                                {
                                    insert = filter.Rows.IndexOf(subrow);
                                }
                                else
                                {
                                    // Follows sub links down through nested groups until it
                                    // reaches a TEST row or a row with no sub link. If the row it
                                    // ends on is not in filter.Rows, IndexOf gives -1 and nothing
                                    // is inserted.
                                    Filter.Row testrow = rowtable[subrow.sub];
                                    while (testrow.type != Filter.ColumnTypes.TEST && testrow.sub != -1) testrow = rowtable[testrow.sub];
                                    insert = filter.Rows.IndexOf(testrow);
                                }
                                if (insert != -1) filter.Rows.Insert(insert, orfilter);
                            }
                        }
                    }
                }
                catch
                {

                }
            }
        }
        #endregion

        #region Group

        /// <summary>
        /// Builds groups from the CGrouping directory in the same two passes as filters. Fixed
        /// records give the ID, names, class and menu flag, and are kept by ID. Each Var2Data
        /// block, matched by the short at 0, supplies the options and the group-by entries, and
        /// registers the group on the file.
        /// </summary>
        private void process_214_CGrouping(ValdeTra.Mpp.MPPFile file, ValdeTra.poifs.filesystem.DirectoryEntry projectDir)
        {
            DirectoryEntry filterDir;
            byte[] data;
            byte[] metaData;

            int offset, length;
            Group group;
            ValdeTra.Support.Collections.Hashtable groupTable = new ValdeTra.Support.Collections.Hashtable();
            filterDir = (DirectoryEntry)projectDir.getEntry("CGrouping");

            FixedMeta fm = new FixedMeta(new ValdeTra.poifs.filesystem.DocumentInputStream((DocumentEntry)filterDir.getEntry("FixedMeta")), 10);
            FixedData fd = new FixedData(230, new ValdeTra.poifs.filesystem.DocumentInputStream((DocumentEntry)filterDir.getEntry("FixedData")));
            VarMeta varMeta = new VarMeta(new ValdeTra.poifs.filesystem.DocumentInputStream((DocumentEntry)filterDir.getEntry("VarMeta")), 12);
            Var2Data groupVarData = new Var2Data(varMeta, new ValdeTra.poifs.filesystem.DocumentInputStream((DocumentEntry)filterDir.getEntry("Var2Data")));

            for (int groupNameLoop = 0; groupNameLoop < fd.ItemCount; groupNameLoop++)
            {

                data = fd.getByteArrayValue(groupNameLoop);

                metaData = fm.getByteArrayValue(groupNameLoop);
                if (metaData == null)
                {
                    continue;
                }

                if (data.Length < 110) continue;
                // Same flag test as for filters: bits 0, 1, 2 and 4 of byte 8 are required, and
                // bit 3 additionally makes the group show in menus.
                if ((metaData[8] & 23) != 23) continue;

                group = new Group();
                group.ID = MPPUtility.getShort(data, 0);
                group.FullName = MPPUtility.getUnicodeString(data, 4);
                group.Name = MPPUtility.RemoveAmp(MPPUtility.getUnicodeString(data, 4));
                if (group.Name == "") continue;
                // Bit 3 of byte 0x76 selects where the English name starts: 0x7E when set, 136
                // (0x88) otherwise.
                int nameOffset = (data[0x76] & 8) == 8 ? 0x7e : 136;
                group.EnglishName = MPPUtility.RemoveAmp(MPPUtility.getUnicodeString(data, nameOffset));
                group.ShowInMenu = (metaData[8] & 31) == 31;

                // Byte 0x6C is cast straight to ClassType.
                group.Type = (ClassType)data[0x6c];

                // The first record with a given ID wins; later duplicates are ignored.
                if (!groupTable.Contains(group.ID))
                {
                    groupTable.Add(group.ID, group);
                }
            }
            // Group-by entries start at 12, one every 71
            // bytes, so entry i begins at offset + i * length.
            offset = 12;
            length = 71;
            for (int groupNameLoop = 0; groupNameLoop < groupVarData.m_map.Count; groupNameLoop++)
            {
                data = (byte[])groupVarData.m_map.GetByIndex(groupNameLoop);
                Int32 id_key = MPPUtility.getShort(data, 0);
                group = (Group)groupTable[id_key];
                if (group == null) continue;
                // Option bytes 4, 5 and 11 count as set only when they equal exactly 1.
                group.ShowSummaryTasks = MPPUtility.getByte(data, 4) == 1;
                group.MaintainHierarchy = MPPUtility.getByte(data, 5) == 1;
                group.GroupAssignments = MPPUtility.getByte(data, 11) == 1;
                // Byte 10 holds the number of group-by entries; being a single byte, it allows at
                // most 255.
                int records = MPPUtility.getByte(data, 10);
                // The group is added to the file before its entries are read; the entries are then
                // appended to the same object.
                file.addGroup(group);
                for (int i = 0; i < records; i++)
                {
                    // Within an entry the field sits at +0, sort order at +4, field type at +5,
                    // font index at +6, style bits at +9, text colour at +10, cell background at
                    // +0x16 and pattern at +0x22. Entry 1 starts at 83, so its font index is at
                    // 89.
                    Group.GroupBy by = new Group.GroupBy();
                    by.FieldName = MPPUtility.getShort(data, offset + i * length);
                    by.FieldType = MPPUtility.getByte(data, offset + i * length + 5);
                    // A field type of 0 sends the field through SwitchScheduled, as task filter
                    // fields are.
                    if (by.FieldType == 0) by.FieldName = SwitchScheduled(by.FieldName);
                    by.Order = MPPUtility.getByte(data, offset + i * length + 4) == 1;
                    by.CellBackground = MPPUtility.getInt(data, offset + i * length + 0x16);
                    by.ColorRGB = true;
                    by.Pattern = MPPUtility.getShort(data, offset + i * length + 0x22) & 0xF;
                    by.Style = new TextStyle();
                    int fontindex = MPPUtility.getByte(data, offset + i * length + 6);
                    // Style bits: 1 is bold, 2 italic, 4 underline and 8 strikethrough, so 5 gives
                    // bold underlined text.
                    int fstyles = MPPUtility.getByte(data, offset + i * length + 9);
                    int color = MPPUtility.getInt(data, offset + i * length + 10);
                    by.Style.Bold = (fstyles & 1) != 0;
                    by.Style.Italic = (fstyles & 2) != 0;
                    by.Style.Underline = (fstyles & 4) != 0;
                    by.Style.Strike = (fstyles & 8) != 0;
                    by.Style.color = color;
                    by.Style.backColor = 0xFFFFFF;
                    by.Style.colorRGB = true;
                    // A font index missing from the file's font table leaves FontName and FontSize
                    // unset.
                    if (file.MPPFonts.ContainsKey(fontindex))
                    {
                        by.Style.FontName = ((MPPFont)file.MPPFonts[fontindex]).Name;
                        by.Style.FontSize = ((MPPFont)file.MPPFonts[fontindex]).Size;
                    }
                    by.Interval = new Group.GroupInterval();
                    by.Interval.GroupOn = (Group.GroupOn)(MPPUtility.getByte(data, offset + i * length + 38));
                    // The type values at +35 and +55 tell ReadType how to read the start and
                    // interval values at +0x2F and +0x3F.
                    int startAtType = MPPUtility.getInt(data, offset + i * length + 35);
                    int intervalType = MPPUtility.getInt(data, offset + i * length + 55);
                    by.Interval.StartAt = ReadType(data, startAtType, offset + i * length + 0x2F);
                    by.Interval.Interval = ReadType(data, intervalType, offset + i * length + 0x3F);
                    group.Rows.Add(by);
                }
            }
        }

        /// <summary>
        /// Reads a 32-bit value at offset when type is 3 or 5, both handled the same way. Any other
        /// type returns 0, so an unknown type yields a zero start or interval.
        /// </summary>
        private int ReadType(byte[] data, int type, int offset)
        {
            int output = 0;
            switch (type)
            {
                case 3:
                    output = MPPUtility.getInt(data, offset);
                    break;
                case 5:
                    output = MPPUtility.getInt(data, offset);
                    break;
            }
            return output;
        }

        #endregion

        private void process_214_CMap(ValdeTra.Mpp.MPPFile file, ValdeTra.poifs.filesystem.DirectoryEntry projectDir)
        {
        }

        /// <summary>
        /// Extracts custom reports from the CDrawing directory. Each fixed record leads, through
        /// its index and VarMeta, to a Var2Data block that packs several sub-files. The sub-file
        /// with one specific index is opened as a zip archive and its dr.xml is parsed. A Base64
        /// payload found there is deserialized into a Report added to file.CustomReports. Any
        /// exception other than a zip format error, including a missing directory or stream, ends
        /// the method and keeps the reports already added.
        /// </summary>
        private void process_214_CDrawing(ValdeTra.Mpp.MPPFile file, ValdeTra.poifs.filesystem.DirectoryEntry projectDir)
        {
            try
            {
                byte[] data = null;
                var drawingDir = (DirectoryEntry)projectDir.getEntry("CDrawing");
                VarMeta drawingVarMeta = new VarMeta(new DocumentInputStream((DocumentEntry)drawingDir.getEntry("VarMeta")), 0xC);
                Var2Data drawingVarData = new Var2Data(drawingVarMeta, new DocumentInputStream((DocumentEntry)drawingDir.getEntry("Var2Data")));

                FixedMeta drawingFixedMeta = new FixedMeta(new DocumentInputStream((DocumentEntry)drawingDir.getEntry("FixedMeta")), 10, true);
                FixedData drawingFixedData = new FixedData(drawingFixedMeta, new DocumentInputStream((DocumentEntry)drawingDir.getEntry("FixedData")));

                data = drawingVarData.getByteArray(0);
                for (int item = 0; item < drawingFixedMeta.ItemCount; item++)
                {

                    data = drawingFixedData.getByteArrayValue(item);

                    int index = MPPUtility.getInt(data, 0x00);
                    string name = MPPUtility.getUnicodeString(data, 0x04);
                    Guid guid = MPPUtility.GetGUID(data, 0x6E);
                    // The block of type 0x06 for this item's index holds the packed sub-files.
                    int item_offset = drawingVarMeta.getOffset(index, 0x06);
                    byte[] v2data = drawingVarData.getByteArray(item_offset);

                    Dictionary<int, byte[]> files = new Dictionary<int, byte[]>();
                    // Sub-file records start at 0x10. Each has a 12-byte header (length, index,
                    // item type) followed by that many bytes of payload. With a length of 100 at
                    // 0x10, the payload spans 0x1C to 0x7F and the next header is at 0x80.
                    int i = 0x10;
                    while (i < v2data.Length - 0xC)
                    {
                        int filelength = (MPPUtility.getInt(v2data, i));
                        int fileindex = (MPPUtility.getInt(v2data, i + 0x04));
                        int fileitemtype = (MPPUtility.getInt(v2data, i + 0x08));
                        i += 0xC;
                        // A negative length, or one that runs past the block, stops the scan and
                        // keeps the sub-files already read.
                        if (i + filelength > v2data.Length || filelength < 0)
                        {
                            break;
                        }
                        byte[] fileData = new byte[filelength];
                        Buffer.BlockCopy(v2data, i, fileData, 0, filelength);

                        i += filelength;
                        // Only the first payload for each index is kept.
                        if (!files.ContainsKey(fileindex))
                        {
                            files.Add(fileindex, fileData);
                        }
                    }
                    // An item without a sub-file at this index has no report and is skipped.
                    if (!files.ContainsKey(0x2F40000A))
                    {
                        continue;
                    }
                    try
                    {
                        // If the payload is not a valid zip archive, ZipArchive throws
                        // InvalidDataException. The inner catch turns that into a skip of this
                        // item only.
                        using (var stream = new MemoryStream(files[0x2F40000A]))
                        using (var zip = new ZipArchive(stream, ZipArchiveMode.Read, false))
                        {
                            // Matches an entry whose full name ends in dr.xml after a forward
                            // slash or, in files saved before, a backslash separator.
                            var reportCodeEntry = zip.Entries.FirstOrDefault(e => e.FullName.EndsWith("/dr.xml") || e.FullName.EndsWith("\\dr.xml"));
                            if (reportCodeEntry == null)
                            {
                                continue;
                            }

                            using (Stream reportfile = reportCodeEntry.Open())
                            {
                                XDocument xml = XDocument.Load(reportfile);
                                // Value is the concatenated text of an element and all its
                                // descendants. The first element in document order whose text
                                // starts with the marker is taken.
                                var xelement = xml.Descendants().
                                    FirstOrDefault(element => element.Value.StartsWith("XML_PLACEHOLDER"));

                                if (xelement != null)
                                {
                                    // Removes the 15-character marker, then decodes the rest as
                                    // Base64 holding UTF-8 XML. A payload that fails to decode or
                                    // deserialize throws to the outer catch, which ends the
                                    // method.
                                    byte[] editable_report = Convert.FromBase64String(xelement.Value.Remove(0, 15));
                                    string editable_report_text = Encoding.UTF8.GetString(editable_report, 0, editable_report.Length);

                                    var xmlner = new XmlSerializer(typeof(Report));
                                    Report report = null;
                                    using (TextReader reader = new StringReader(editable_report_text))
                                    {
                                        report = xmlner.Deserialize(reader) as Report;
                                    }

                                    // Only a non-null result is linked back to the file and added
                                    // to its reports.
                                    if (report != null)
                                    {
                                        report.ParentFile = file;
                                        file.CustomReports.Add(report);
                                    }
                                }
                                
                            }
                        }
                    }
                    catch (InvalidDataException)
                    {
                        continue;
                    }
                }
            }
            catch (System.Exception)
            {
                return;
            }
        }

        private void process_214_CReport(ValdeTra.Mpp.MPPFile file, ValdeTra.poifs.filesystem.DirectoryEntry projectDir)
        {
        }

        /// <summary>
        /// Builds tables from the CTable directory. The FixedMeta stream is read twice, once with
        /// the extra true argument and once without, and one reading is chosen. Each fixed record
        /// is paired with a metadata record and with a column block from Var2Data looked up by the
        /// table ID. A Table with its columns is added for each record that passes the checks.
        /// </summary>
        private void process_214_CTable(ValdeTra.Mpp.MPPFile file, ValdeTra.poifs.filesystem.DirectoryEntry projectDir)
        {
            DirectoryEntry tableDir = (DirectoryEntry)projectDir.getEntry("CTable");
            FixedMeta fm;
            FixedMeta fm_alt = new FixedMeta(new DocumentInputStream((DocumentEntry)tableDir.getEntry("FixedMeta")), 10, true);

            FixedMeta fm_real = new FixedMeta(new DocumentInputStream((DocumentEntry)tableDir.getEntry("FixedMeta")), 10);
            // fm_real is used only when getShort gives 0 for every one of its records, which
            // includes the case of no records at all. A single non-zero record switches to fm_alt.
            bool chosen_default = true;
            for (int x = 0; x < fm_real.ItemCount; x++)
            {
                if (MPPUtility.getShort(fm_real.getByteArrayValue(x)) != 0)
                {
                    chosen_default = false;
                    break;
                }
            }

            fm = chosen_default ? fm_real : fm_alt;

            // FixedData is built from the chosen metadata, so that choice must be made first.
            FixedData tableFixedData = new FixedData(fm, new DocumentInputStream((DocumentEntry)tableDir.getEntry("FixedData")));
            VarMeta tableVarMeta = new VarMeta(new DocumentInputStream((DocumentEntry)tableDir.getEntry("VarMeta")), 0xC);
            Var2Data tableVarData = new Var2Data(tableVarMeta, new DocumentInputStream((DocumentEntry)tableDir.getEntry("Var2Data")));

            int cnt = tableFixedData.ItemCount;
            // Counts tables dropped for an empty name; it offsets the metadata index from the data
            // index.
            int skipped_count = 0;

            byte[] data;
            byte[] metaData;
            byte[] columndatablock;
            byte[] columndatablockextended;
            for (int tableloop0 = 0; tableloop0 < cnt; tableloop0++)
            {

                data = tableFixedData.getByteArrayValue(tableloop0);
                if (data == null || data.Length <= 8) continue;
                // Metadata is taken at tableloop0 - skipped_count. If record 3 has an empty name,
                // record 4 pairs with metadata 3 as well. Records dropped for any other reason do
                // not shift the pairing.
                metaData = fm.getByteArrayValue(tableloop0 - skipped_count);
                columndatablock = tableVarData.getByteArray(tableVarMeta.getOffset(MPPUtility.getInt(data, 0x00), TABLE_COLUMN_DATA));
                columndatablockextended = tableVarData.getByteArray(tableVarMeta.getOffset(MPPUtility.getInt(data, 0x00), TABLE_COLUMN_DATA_EX));
                // The extended column block replaces the plain one whenever it is present.
                if (columndatablockextended != null) columndatablock = columndatablockextended;

                // Missing or deleted metadata, or a missing column block, skips the record without
                // changing skipped_count.
                if (metaData == null || metaData[0] == FLAGS.DELETED) continue;

                if (columndatablock == null)
                {
                    continue;
                }

                Table table = new Table();
                table.ID = MPPUtility.getInt(data, 0x00);
                string name = MPPUtility.getUnicodeString(data, 0x04);
                table.FullName = name;
                name = MPPUtility.RemoveAmp(name);
                table.Name = name;
                if (table.Name == String.Empty) { skipped_count++; continue; }

                // The English name is read at the fixed offset 0x88.
                table.EnglishName = MPPUtility.getUnicodeString(data, 0x88);

                // A short of exactly 1 at 0x6C marks a resource table. That flag later decides
                // whether column field types go through SwitchScheduledTable.
                table.ResourceFlag = MPPUtility.getShort(data, 0x6C) == 1;
                // Menu visibility is bit 3 of metadata byte 8 alone, unlike the multi-bit test
                // used for filters and groups.
                table.ShowInMenu = (MPPUtility.getByte(metaData, 0x08) & 8) != 0;

                // Date format comes from byte 7 of the column block, row height from byte 6, and
                // auto-adjust from bit 1 of byte 8.
                table.DateFormat = MPPUtility.getByte(columndatablock, 0x07);
                table.RowHeight = MPPUtility.getByte(columndatablock, 0x06);
                table.AutoAdjust = (MPPUtility.getByte(columndatablock, 0x08) & 0x2) != 0;
                // ResourceFlag must be set before processColumnData reads it. The table is added
                // to the file first and its columns are filled in afterwards.
                file.addTable(table);
                processColumnData(table, columndatablock);

                // Reads the first stored column after any SwitchScheduledTable mapping; a field
                // type of 65535 there leaves the first column unlocked.
                if (table.Columns.Count != 0) table.LockFirstColumn = ((Column)table.Columns[0]).FieldType != 65535;

            }
        }

        /// <summary>
        /// Decodes the column entries of a column block into Column objects on table, in stored
        /// order. A null block adds nothing.
        /// </summary>
        private void processColumnData(Table table, byte[] data)
        {
            if (data == null) return;

            // The stored count is one less than the number of columns, so a short of 3 at offset 4
            // means four columns.
            int columnCount = MPPUtility.getShort(data, 0x04) + 1;

            int itemOffset;
            int type_field;
            int settings;
            int columnsize = 115;
            int columnstart = 12;
            Column column;
            for (int loop = 0; loop < columnCount; loop++)
            {
                // Columns are 115 bytes each from 12, so column 2 starts at
                // 12 + 230.
                itemOffset = columnstart + columnsize * loop;
                type_field = MPPUtility.getShort(data, itemOffset);

                // Type fields with bit 0x1000 set and bit 0x8000 clear are skipped: 0x1005 is
                // skipped, while 0x9005 and 0x0005 are kept.
                if ((type_field & 0x1000) == 0x1000 && (type_field & 0x8000) == 0)
                {
                    continue;
                }

                column = new Column(table);
                column.FieldType = type_field;

                // Width is a single byte, so it ranges from 0 to 255.
                column.Width = (MPPUtility.getByte(data, itemOffset + 0x04));

                column.Title = MPPUtility.getUnicodeString(data, itemOffset + 0xD);

                // Task tables map the field type through SwitchScheduledTable, while resource
                // tables keep the stored value.
                if (!table.ResourceFlag)
                {
                    column.FieldType = SwitchScheduledTable(column.FieldType);
                }

                // The low two bits of byte +5 give the title alignment: 0 becomes 1, 1 becomes 2,
                // and 2 or 3 become 3.
                settings = MPPUtility.getByte(data, itemOffset + 0x05);
                settings &= 0x03;
                if (settings == 0)
                {
                    column.AlignTitle = 1;
                }
                else if (settings == 1)
                {
                    column.AlignTitle = 2;
                }
                else
                {
                    column.AlignTitle = 3;
                }
                // The data alignment uses the same mapping, taken from byte +7.
                settings = MPPUtility.getByte(data, itemOffset + 0x07);
                settings &= 0x03;
                if (settings == 0)
                {
                    column.AlignData = 1;
                }
                else if (settings == 1)
                {
                    column.AlignData = 2;
                }
                else
                {
                    column.AlignData = 3;
                }
                // Bit 0 of byte +9 turns on header wrapping, and bit 1 turns on wrapping of cell
                // contents.
                column.HeaderWrapping = (MPPUtility.getByte(data, itemOffset + 0x09) & 1) != 0;
                column.ContentWrapping = (MPPUtility.getByte(data, itemOffset + 0x09) & 2) != 0;

                table.addColumn(column);
            }
        }


        private void process_214_CUdm(ValdeTra.Mpp.MPPFile file, ValdeTra.poifs.filesystem.DirectoryEntry projectDir)
        {
        }
	}
}
