/*
 * Reads the view definitions of a project file from the "CV_iew" storage and attaches display
 * settings to the file's views, tasks and resources. A first pass builds one view record per
 * fixed-data item and registers it with the file. A second pass walks the variable-data entries:
 * view entries are split into tagged sub-blocks (sort, page setup, filters, bar and text styles,
 * timescale, gridlines), and header/footer entries are paired first-in-first-out with the views
 * seen before them. A last pass assigns drawing entries, in order, to the Gantt views that were
 * flagged as having drawings. Later passes find views only through IDs registered in the first
 * pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ValdeTra.Support.Collections;

using ValdeTra.poifs.filesystem;
using ValdeTra;

namespace ValdeTra.Mpp
{
    internal partial class MPP12File
    {

        /// <summary>
        /// Runs three passes over the same storage, and their order matters. Pass 2 looks views up
        /// by ID, so it needs the views added in pass 1. Pass 4 only uses the list of Gantt views
        /// that pass 2 collected. Results are stored on the MPPFile argument, on its project header
        /// and on individual tasks and resources. Nothing is returned.
        /// </summary>
        private void process_212_CView(MPPFile file, DirectoryEntry projectDir)
        {

            //# pass 1 : basic formatting informations

            DirectoryEntry dir_entry = (DirectoryEntry)projectDir.getEntry("CV_iew");

            // The meta and data streams are indexed in parallel, so item i of one describes item i
            // of the other. The data item count drives the loop below.
            FixedMeta fixedMeta = new FixedMeta(new DocumentInputStream((DocumentEntry)dir_entry.getEntry("FixedMeta")), 10);
            FixedData fixedData = new FixedData(fixedMeta, new DocumentInputStream((DocumentEntry)dir_entry.getEntry("FixedData")));

            int itemCount = fixedData.ItemCount;

            bool show;
            byte[] memData;
            byte[] memMeta;
            ViewData data;

            int i;
            int len;
            bool b1_bold;
            bool b2_italic;
            bool b3_underline;
            int i1_ref;
            int i6_color;
            int i4_pattern;

            int fStart, fEnd, fRise;
            int lColor, lShape, lPattern;
            int rColor, rShape, rPattern;
            int c, c1, c3, c4, p;
            int t, fTop, row, LS;
            long start, finish;
            string memEntry;
            int offGraphStyle, lenGraphStyle, cDecalaze;

            Task memoryTask = null;
            ResourceAssignment memoryAssignment = null;
            Resource memoryResource = null;
            Format thisStyle;

            // Each fixed-data item is a candidate view. Items that are too short, have no name, or
            // use an unrecognised single-view screen type are dropped before addView.
            for (i = 0; i < itemCount; i++)
            {

                //# read the graphic parameters data

                show = true;
                memData = fixedData.getByteArrayValue(i);
                memMeta = fixedMeta.getByteArrayValue(i);

                // The layout byte at 110 and the screen-type byte at 112 lie near the end of the
                // record, so shorter records are skipped without building a view.
                if (memData.Length < 112)
                {
                    continue;
                }

                data = new ViewData();

                // The ID read here is the key that pass 2 uses in GetViewByID to match view
                // entries back to this record.
                data.Layout = (ViewData.LayoutType)MPPUtility.getByte(memData, 110);
                data.ID = MPPUtility.getInt(memData, 0);
                data.Name = MPPUtility.RemoveAmp(MPPUtility.getUnicodeString(memData, 4));
                // A view whose name is empty after RemoveAmp is never added, so any later view
                // entry that refers to its ID gets no match and is ignored.
                if (data.Name == string.Empty)
                {
                    continue;
                }
                // The menu flag is bit 0x08 of byte 8 of the matching meta record, not of the data
                // record.
                data.ShowInMenu = ((MPPUtility.getByte(memMeta, 8) & 8) != 0);
                // Only single views carry a screen type of their own. That screen type decides
                // ItemsType, and later blocks use ItemsType to build filter fields for tasks or
                // for resources.
                if (data.Layout == ViewData.LayoutType.SingleView)
                {
                    data.ScreenType = (ScreenTypes)MPPUtility.getByte(memData, 112);
                    switch (data.ScreenType)
                    {
                        case ScreenTypes.GANTT_CHART:
                        case ScreenTypes.NETWORK_DIAGRAM:
                        case ScreenTypes.TASK_FORM:
                        case ScreenTypes.TASK_SHEET:
                        case ScreenTypes.TASK_DETAILS_FORM:
                        case ScreenTypes.TASK_NAME_FORM:
                        case ScreenTypes.CALENDAR:
                        case ScreenTypes.TASK_USAGE:
                        case ScreenTypes.TIMELINE:
                            data.ItemsType = ClassType.TASK;
                            break;
                        case ScreenTypes.RESOURCE_FORM:
                        case ScreenTypes.RESOURCE_SHEET:
                        case ScreenTypes.RESOURCE_GRAPH:
                        case ScreenTypes.RESOURCE_NAME_FORM:
                        case ScreenTypes.RESOURCE_USAGE:
                            data.ItemsType = ClassType.RESOURCE;
                            break;
                        // An unlisted screen type clears show, so the view is neither added nor
                        // found by pass 2.
                        default:
                            show = false;
                            break;
                    }
                }
                else
                {
                    // Combination views are always added because show stays true. Their ItemsType
                    // is left unset, and their table-name and filter strings later go to ViewTop
                    // and ViewBottom instead.
                    data.ScreenType = ScreenTypes.COMBINATION_VIEW;
                }

                if (show)
                {
                    file.addView(data);
                }
            }



            //# pass 2 : additional graphical informations

            int entryType = 0;
            // iter classifies the current variable entry. 0 means not yet classified, 1 means a
            // view entry, and 2 means a header/footer/legend entry. Only iter 0 entries are
            // searched for the marker further down.
            int iter = 0;

            //# read the parameters

            dir_entry = (DirectoryEntry)projectDir.getEntry("CV_iew");
            FixedData fixedData2 = new FixedData(122, new DocumentInputStream((DocumentEntry)dir_entry.getEntry("FixedData")));
            VarMeta varMeta2 = new VarMeta(new DocumentInputStream((DocumentEntry)dir_entry.getEntry("VarMeta")), 12);
            Var2Data varData2 = new Var2Data(varMeta2, new DocumentInputStream((DocumentEntry)dir_entry.getEntry("Var2Data")));


            //# read block ALL
            DocumentInputStream entryS = new DocumentInputStream((DocumentEntry)dir_entry.getEntry("Var2Data"));
            // The whole Var2Data stream is read again as one raw buffer, only to pull the
            // project-wide outline flags out of byte 62.
            memData = new byte[(int)entryS.Length];
            entryS.Read(memData, 0, memData.Length);
            if (memData.Length > 64)
            {
                // Four bits of byte 62 map to project settings: 1 is summary tasks, 2 is indent
                // names, 4 is outline number and 8 is outline symbol. For example 0x0B turns on
                // summary tasks, indenting and the outline symbol, and leaves the outline number
                // off.
                file.ProjectHeader.IndentName = ((memData[62] & 2) == 2);
                file.ProjectHeader.ShowOutlineNumber = ((memData[62] & 4) == 4);
                file.ProjectHeader.ShowOutlineSymbol = ((memData[62] & 8) == 8);
                file.ProjectHeader.ShowSummaryTasks = ((memData[62] & 1) == 1);
            }


            // lastVD is overwritten with the dequeued view before header texts are stored, so the
            // assignment in the view branch does not decide which view receives them.
            ViewData lastVD = null;
            // bigBarTables lists, in discovery order, the Gantt views whose drawings block was
            // non-empty. Pass 4 hands drawing entries to these views in that same order.
            ArrayList bigBarTables = new ArrayList();
            // viewDataSList works as a first-in-first-out queue. Each view entry is enqueued, and
            // each later header/footer entry takes the oldest queued view.
            ArrayList viewDataSList = new ArrayList();

            // Entries are visited by index position. The first-in-first-out pairing of views with
            // header entries, and of Gantt views with drawing entries, both depend on this order.
            for (int mapIndex = 0; mapIndex < varData2.m_map.Count; mapIndex++)
            {
                byte[] memArray = (byte[])varData2.m_map.GetByIndex(mapIndex);
                iter = 0;

                // Byte 24 is the entry type tag. Entries of 24 bytes or fewer cannot hold it and
                // are skipped entirely.
                if (memArray.Length > 24)
                {
                    entryType = MPPUtility.getByte(memArray, 24);
                }
                else
                {
                    continue;
                }

                //----- TView

                //# nur View-Eintraege

                if (entryType == 0x17)
                {
                    // The short at 29 is a view ID registered in pass 1. Once the view is found,
                    // type is reused to hold its screen type, which every switch below branches
                    // on.
                    int type = MPPUtility.getShort(memArray, 29);
                    ViewData viewTableData = file.GetViewByID(type);
                    if (memArray.Length < 100)
                    {
                        continue;
                    }

                    if (viewTableData == null)
                    {
                        continue;
                    }
                    type = (int)viewTableData.ScreenType;

                    lastVD = viewTableData;

                    // The view is queued even if none of its blocks are present, so a following
                    // header/footer entry will still pair with it.
                    viewDataSList.Add(viewTableData);

                    iter = 1;
                    SortedList sortedmap = new SortedList();

                    // Splits the view entry into sub-blocks starting at offset 16. Each sub-block
                    // has a 12-byte header (size at +0, tag id at +4) followed by its payload,
                    // padded to an even length. For example, at i=16 a size of 5 becomes 6, the
                    // payload occupies 28..33, and the next header starts at 34. The loop runs
                    // only while a full header still fits.
                    for (i = 16; i < memArray.Length - 12; )
                    {
                        var size = MPPUtility.getInt(memArray, i);
                        var id = MPPUtility.getInt(memArray, i + 4);
                        if (size % 2 == 1) size++; // make even
                        i += 12;

                        // A negative size, or one running past the entry, ends the split, and the
                        // blocks already collected are still processed.
                        if (size < 0 || size > memArray.Length - i)
                        {
                            break;
                        }

                        memData = new byte[size];
                        System.Buffer.BlockCopy(memArray, i, memData, 0, size);

                        i += size;
                        // When a tag id repeats, the first payload is kept and later ones are
                        // dropped.
                        if (!sortedmap.Contains(id))
                        {

                            sortedmap.Add(id, memData);
                        }
                    }


                    //# Block Sort

                    if (sortedmap.Contains(0x22400007))
                    {

                        // Sort block. Three sort keys are stored as a field short plus an
                        // ascending flag byte, at offsets 8/12, 14/18 and 20/24. Each optional
                        // field is read only when the block is long enough to hold it.
                        memData = (byte[])sortedmap[0x22400007];

                        if (memData.Length > 26)
                            viewTableData.Sort.KeepOutlineStructure = (MPPUtility.getByte(memData, 26) == 1);
                        // Convert.ToBoolean on a byte yields true for any non-zero value.
                        viewTableData.HighlightFilter = Convert.ToBoolean(memData[7]);
                        if (memData.Length > 24)
                        {
                            viewTableData.Sort_Criteria_1 = MPPUtility.getShort(memData, 8);
                            viewTableData.Sort_Criteria_1_Ascending = (MPPUtility.getByte(memData, 12) == 1);
                            viewTableData.Sort_Criteria_2 = MPPUtility.getShort(memData, 14);
                            viewTableData.Sort_Criteria_2_Ascending = (MPPUtility.getByte(memData, 18) == 1);
                            viewTableData.Sort_Criteria_3 = MPPUtility.getShort(memData, 20);
                            viewTableData.Sort_Criteria_3_Ascending = (MPPUtility.getByte(memData, 24) == 1);
                        }
                        if (memData.Length > 35)
                        {
                            viewTableData.Split = MPPUtility.getShort(memData, 35);
                        }
                    }


                    //# Block View Setup

                    if (sortedmap.Contains(0x22400009))
                    {

                        memData = (byte[])sortedmap[0x22400009];


                        // Bit 0 of byte 23 selects the unit divisor for the legend width. When it
                        // is clear the raw value is divided by 1000, and when it is set by 2540.
                        // For example, a raw 25400 gives 25.4 with the bit clear and 10.0 with it
                        // set.
                        var coef = ((MPPUtility.getByte(memData, 23) & 1) == 0 ? 1000.0 : 2540.0);

                        viewTableData.LegendWidth = (double)MPPUtility.getInt(memData, 16) / coef;
                        // Only the low two bits of byte 24 give the legend type.
                        viewTableData.LegendType = (LegendType)(MPPUtility.getByte(memData, 24) & 3);


                        viewTableData.LegendBarLabelsColor = MPPColors.GetColor(MPPUtility.getByte(memData, 130));
                        // Byte 128 is an index into the file's font table and byte 129 holds style
                        // bits (0x01 bold, 0x02 italic, 0x04 underline), which are combined. For
                        // example, 0x05 gives Bold|Underline.
                        var fontType = MPPUtility.getByte(memData, 128);

                        var fontStyleByte = MPPUtility.getByte(memData, 129);
                        var f10_font_style = MPPFontStyle.Regular;
                        if ((fontStyleByte & 0x01) != 0) f10_font_style |= MPPFontStyle.Bold;
                        if ((fontStyleByte & 0x02) != 0) f10_font_style |= MPPFontStyle.Italic;
                        if ((fontStyleByte & 0x04) != 0) f10_font_style |= MPPFontStyle.Underline;

                        // An index at or beyond the font count falls back to entry 0, so the
                        // lookups below expect at least one font in the table.
                        if (!(fontType < file.MPPFonts.Count)) fontType = 0;
                        var fontName = ((MPPFont)file.MPPFonts[fontType]).Name;
                        float fontSize = ((MPPFont)file.MPPFonts[fontType]).Size;


                        viewTableData.LegendBarLabelsFont = MPPFont.Get(fontName, fontSize, f10_font_style);


                        // Landscape and scale-to-adjust are both stored inverted: a clear bit 0
                        // means true.
                        viewTableData.IsLandscape = ((MPPUtility.getByte(memData, 26) & 1) == 0);

                        // The paper size short sits at 964..965, so it is read only from blocks of
                        // at least 966 bytes. Otherwise the view keeps its existing value.
                        if (memData.Length >= 966) viewTableData.PaperSizeRawKind = MPPUtility.getShort(memData, 964);

                        viewTableData.AdjustTo = MPPUtility.getInt(memData, 38);
                        viewTableData.IsScaledToAdjust = ((MPPUtility.getByte(memData, 27) & 1) == 0);

                        viewTableData.FitToXPagesWide = MPPUtility.getShort(memData, 34);
                        viewTableData.FitByYTall = MPPUtility.getShort(memData, 36);


                        viewTableData.BordersAroundEveryPage = (MPPUtility.getByte(memData, 25) > 0);
                        viewTableData.PrintFirstXColumns = MPPUtility.getByte(memData, 32);
                        viewTableData.PrintAllSheetColumns = (MPPUtility.getByte(memData, 28) != 0);
                        viewTableData.PrintFirstColumns = (MPPUtility.getByte(memData, 29) != 0);
                        viewTableData.PrintBlankPages = (MPPUtility.getByte(memData, 30) != 0);
                        viewTableData.PrintNotes = (MPPUtility.getByte(memData, 31) != 0);
                    }


                    //# Block Table - Name

                    if (sortedmap.Contains(0x2240000A))
                    {

                        // Table-name block. The same string is the table name for a single view
                        // and the top pane name for a combination view.
                        memData = (byte[])sortedmap[0x2240000A];

                        var s_sheet_name = MPPUtility.RemoveAmp(MPPUtility.getUnicodeString(memData));

                        if (viewTableData.Layout == ViewData.LayoutType.SingleView)
                        {
                            viewTableData.TableName = s_sheet_name;
                        }
                        else
                        {
                            viewTableData.ViewTop = s_sheet_name;
                        }
                    }


                    //# Block Table - AutoFilter

                    if (sortedmap.Contains(0x22400015))
                    {

                        // filterValue and filterItem are declared outside the column loop. A
                        // condition row in one column can therefore keep building on the value or
                        // item left by the previous column.
                        ColumnAutoFilter filterTable = null;
                        AutoFilterValue filterValue = null;
                        AutoFilterListItem filterItem = null;
                        var ConditionType = AutoFilter.ColumnTypes.NONE;

                        memData = (byte[])sortedmap[0x22400015];

                        // Every view with this block gets a new AutoFilter, which replaces any
                        // earlier one.
                        viewTableData.AutoFilter = new AutoFilter(mFile);

                        var filterPos = 8;

                        // The column count is a short at 8, and column records start at 12.
                        var count = MPPUtility.getShort(memData, filterPos);
                        filterPos = 12;

                        for (var k = 0; k < count; k++)
                        {
                            if (filterPos + 8 > memData.Length)
                            {
                                break;
                            }

                            // Column layout: field type short, then at +4 a size short and the
                            // filter mode byte at +6, then the payload from +8. size counts the
                            // whole record from the field type onward. For example, a column at 12
                            // with size 200 has its payload at 20..211, and the next column starts
                            // at 212.
                            var fieldType = MPPUtility.getShort(memData, filterPos);
                            filterPos += 4;

                            var size = MPPUtility.getShort(memData, filterPos);

                            // A size below 8 cannot even cover the column header, and an oversized
                            // one would run past the block. Either case stops the column loop, and
                            // columns already added are kept.
                            if (size < 8 || size - 8 > memData.Length - filterPos - 4)
                            {
                                break;
                            }

                            // The buffer is size bytes long but only receives size-8 payload
                            // bytes, so its last 8 bytes stay zero.
                            var memFilterTest = new byte[size];

                            var ModeFilter = MPPUtility.getByte(memData, filterPos + 2);
                            System.Buffer.BlockCopy(memData, filterPos + 4, memFilterTest, 0, size - 8);


                            // filterPos already moved 4 past the field type, so adding size-4 puts
                            // it exactly size bytes after the column's start.
                            filterPos += size - 4;


                            // The payload holds a row count at 14, then 80-byte condition rows
                            // from 20. Strings referenced by the rows follow the row table, at
                            // firstRow + nbRows*80 plus an offset. The count is cut down to the
                            // rows that fit. For example, a 500-byte payload with a claimed 10
                            // rows becomes (500-20)/80 = 6.
                            var nbRows = MPPUtility.getShort(memFilterTest, 14);
                            var firstRow = 20;
                            size = 80;
                            if (firstRow + nbRows * size > memFilterTest.Length) nbRows = Math.Max(0, (memFilterTest.Length - firstRow) / size);

                            for (var l = 0; l < nbRows; l++)
                            {
                                // The first short of a row selects its kind. Values of 1000 or
                                // more are test codes, 25–28 are and/or joiners, and 7 is a
                                // field-name or values row depending on the short at +20. Values
                                // of 0 or 1 are values rows whose value kind is 1 minus the byte
                                // at +64.
                                var val = MPPUtility.getShort(memFilterTest, firstRow + l * size);

                                ConditionType = AutoFilter.ColumnTypes.NONE;
                                if (val >= 1000) ConditionType = AutoFilter.ColumnTypes.TEST;

                                if (val == 7)
                                {
                                    var v = MPPUtility.getShort(memFilterTest, (firstRow + l * size + 20));
                                    if (v == 3) ConditionType = AutoFilter.ColumnTypes.FIELD_NAME;
                                    if (v == 4) ConditionType = AutoFilter.ColumnTypes.VALUES;
                                }

                                if (val >= 25 && val <= 28) ConditionType = AutoFilter.ColumnTypes.AND_OR;


                                if ((val >= 0 && val <= 1))
                                {
                                    val = 1 - MPPUtility.getByte(memFilterTest, firstRow + l * size + 64);
                                    ConditionType = AutoFilter.ColumnTypes.VALUES;
                                }


                                // Rows build a nested filter in order. An and/or row starts a list
                                // item, a test row sets the comparison, and a values row appends
                                // operands to the current value. A values row therefore relies on
                                // a preceding test row having created filterValue.
                                switch (ConditionType)
                                {
                                    case AutoFilter.ColumnTypes.AND_OR:
                                        // Mode 2 builds a custom generic-tag item, and any other
                                        // mode builds a plain value-tag item.
                                        if (ModeFilter == 2) filterItem = new AutoFilterListItemGenericTag(mFile, AutoFilterListItemGenericTag.GenericInformationTypes.Custom);
                                        else filterItem = new AutoFilterListItemValueTag();
                                        filterItem.AndOr = (AutoFilter.AndOrEnum)val;
                                        break;
                                    case AutoFilter.ColumnTypes.TEST:
                                        // A new value and list item are started unless the current
                                        // value still has FilterType 0 and the current item
                                        // carries a non-default AndOr. In that case the test code
                                        // goes into the existing value.
                                        if (!(filterValue != null && (int)filterValue.FilterType == 0) || filterItem.AndOr == AutoFilter.AndOrEnum.DEFAULT)
                                        {
                                            filterValue = new AutoFilterValue();
                                            if (ModeFilter == 2) filterItem = new AutoFilterListItemGenericTag(mFile, AutoFilterListItemGenericTag.GenericInformationTypes.Custom);
                                            else filterItem = new AutoFilterListItemValueTag();
                                            filterItem.Add(filterValue);
                                        }
                                        filterValue.FilterType = (AutoFilter.FilterType.FilterTypesEnum)val;
                                        break;
                                    case AutoFilter.ColumnTypes.FIELD_NAME:
                                        break;
                                    case AutoFilter.ColumnTypes.VALUES:
                                        filterValue.ValueType = (AutoFilterValue.ValueEnum)val;
                                        object value = null;

                                        switch (filterValue.ValueType)
                                        {
                                            // A READ operand is a string from the area after the
                                            // row table, located by the offset short at +72, and
                                            // its data type is the short at +40.
                                            case AutoFilterValue.ValueEnum.READ:
                                                var offSp = MPPUtility.getShort(memFilterTest, (firstRow + l * size + 72));
                                                value = MPPUtility.getUnicodeString(memFilterTest, firstRow + nbRows * size + offSp);

                                                filterValue.DataType = (AutoFilterValue.DataTypes)MPPUtility.getShort(memFilterTest, (firstRow + l * size + 40));
                                                break;
                                            case AutoFilterValue.ValueEnum.FIELD:
                                                // A FIELD operand stores the referenced field id
                                                // from +40 directly. value stays null, so the
                                                // generic add after the switch is skipped.
                                                filterValue.Add(new AutoFilterItemValue(null, MPPUtility.getShort(memFilterTest, firstRow + l * size + 40), fieldType, viewTableData.ItemsType));
                                                break;
                                            case AutoFilterValue.ValueEnum.VALUE:
                                                // For a literal VALUE the data type at +40 selects
                                                // how the operand at +32 is decoded. Dates and times
                                                // start 2 bytes later, at +34, and WORK is rounded
                                                // down to a whole number.
                                                filterValue.DataType = (AutoFilterValue.DataTypes)MPPUtility.getShort(memFilterTest, (firstRow + l * size + 40));
                                                switch (filterValue.DataType)
                                                {
                                                    case AutoFilterValue.DataTypes.BOOL:
                                                        value = MPPUtility.getByte(memFilterTest, firstRow + l * size + 32);
                                                        break;
                                                    case AutoFilterValue.DataTypes.COST:
                                                        value = MPPUtility.getDouble(memFilterTest, firstRow + l * size + 32);
                                                        break;
                                                    case AutoFilterValue.DataTypes.TIME:
                                                    case AutoFilterValue.DataTypes.DATE:
                                                        value = MPPUtility.getDate(memFilterTest, firstRow + l * size + 34);
                                                        break;
                                                    case AutoFilterValue.DataTypes.WORK:
                                                        value = Math.Floor(MPPUtility.getDouble(memFilterTest, firstRow + l * size + 32));
                                                        break;
                                                    case AutoFilterValue.DataTypes.DURATION:
                                                        value = MPPUtility.getInt(memFilterTest, firstRow + l * size + 32);
                                                        break;
                                                    case AutoFilterValue.DataTypes.ENUMERATION:
                                                    case AutoFilterValue.DataTypes.SHORT:
                                                        value = MPPUtility.getShort(memFilterTest, firstRow + l * size + 32);
                                                        break;
                                                    case AutoFilterValue.DataTypes.PERCENT:
                                                        value = (MPPUtility.getShort(memFilterTest, firstRow + l * size + 32)).ToString();
                                                        break;
                                                    case AutoFilterValue.DataTypes.STRING:
                                                        var offDe = MPPUtility.getShort(memFilterTest, (firstRow + l * size + 68));
                                                        // A STRING operand's offset of 65535 means no
                                                        // string, and it is stored as an empty string.
                                                        if (offDe != 65535) value = MPPUtility.getUnicodeString(memFilterTest, firstRow + nbRows * size + offDe);
                                                        else value = "";
                                                        break;
                                                    default:
                                                        value = MPPUtility.getShort(memFilterTest, firstRow + l * size + 32);
                                                        break;
                                                }
                                                break;
                                        }

                                        if (value != null)
                                        {
                                            // Decoded literals are wrapped as a typed field for
                                            // the column's field type and item type before being
                                            // appended to the current value.
                                            value = MPPField.CreateField(mFile, viewTableData.ItemsType, fieldType, value);
                                            filterValue.Add(new AutoFilterItemValue(null, value, fieldType, viewTableData.ItemsType));
                                        }
                                        break;
                                }
                            }
                            // Modes 2 and 255 attach the list item built from the condition rows.
                            // Any other mode attaches no item and selects the predefined list
                            // entry that AutoFilterListSpecific returns for that mode.
                            switch (ModeFilter)
                            {
                                case 2:
                                    filterTable = new ColumnAutoFilter(mFile, filterItem, fieldType, viewTableData.ItemsType, viewTableData.ScreenType);
                                    break;
                                case 255:
                                    filterTable = new ColumnAutoFilter(mFile, filterItem, fieldType, viewTableData.ItemsType, viewTableData.ScreenType);
                                    break;
                                default:
                                    filterTable = new ColumnAutoFilter(mFile, null, fieldType, viewTableData.ItemsType, viewTableData.ScreenType);
                                    filterTable.SelectedItem = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, ModeFilter, fieldType, viewTableData.ItemsType);
                                    break;
                            }

                            // Columns are keyed by field type, so each column is registered under
                            // the field it filters.
                            viewTableData.AutoFilter.AddColumn(filterTable.FieldType, filterTable);
                        }
                    }


                    //# Block Progress Lines

                    if (sortedmap.Contains(0x22400017))
                    {

                        memData = (byte[])sortedmap[0x22400017];

                        // Progress-lines block. A new ProgressLines object replaces any earlier
                        // one, and its settings are single bytes, mostly at even offsets from 0 to
                        // 58.
                        viewTableData.ProgressLines = new ProgressLines(mFile);

                        viewTableData.ProgressLines.ProgressLinesAlwaysDisplayCurrent.Status = (MPPUtility.getByte(memData, 0) == 1);
                        viewTableData.ProgressLines.ProgressLinesAlwaysDisplayCurrent.Value = (ProgressLinesAlwaysDisplayCurrent.ValueEnum)MPPUtility.getByte(memData, 2);

                        viewTableData.ProgressLines.ProgressLinesRecurringInterval.Status = (MPPUtility.getByte(memData, 4) == 1);
                        viewTableData.ProgressLines.ProgressLinesRecurringInterval.Value = (ProgressLinesRecurringIntervals.RecurringValueEnum)MPPUtility.getByte(memData, 6);

                        viewTableData.ProgressLines.ProgressLinesRecurringInterval.IntervalDaily.Every = (ProgressLinesRecurringIntervals.EveryEnum)MPPUtility.getByte(memData, 8);
                        viewTableData.ProgressLines.ProgressLinesRecurringInterval.IntervalDaily.Day = (ProgressLinesRecurringIntervals.RecurringDaily.RecurringDailyEnum)MPPUtility.getByte(memData, 10);

                        viewTableData.ProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Every = (ProgressLinesRecurringIntervals.EveryEnum)MPPUtility.getByte(memData, 12);
                        viewTableData.ProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Sun = (MPPUtility.getByte(memData, 14) == 1);
                        viewTableData.ProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Mon = (MPPUtility.getByte(memData, 16) == 1);
                        viewTableData.ProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Tue = (MPPUtility.getByte(memData, 18) == 1);
                        viewTableData.ProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Wed = (MPPUtility.getByte(memData, 20) == 1);
                        viewTableData.ProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Thu = (MPPUtility.getByte(memData, 22) == 1);
                        viewTableData.ProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Fri = (MPPUtility.getByte(memData, 24) == 1);
                        viewTableData.ProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Sat = (MPPUtility.getByte(memData, 26) == 1);

                        viewTableData.ProgressLines.ProgressLinesRecurringInterval.IntervalMonthly.Value = (ProgressLinesRecurringIntervals.RecurringMonthly.ValueEnum)MPPUtility.getByte(memData, 32);
                        viewTableData.ProgressLines.ProgressLinesRecurringInterval.IntervalMonthly.DayEvery = (ProgressLinesRecurringIntervals.EveryEnum)MPPUtility.getByte(memData, 28);
                        viewTableData.ProgressLines.ProgressLinesRecurringInterval.IntervalMonthly.Every = (ProgressLinesRecurringIntervals.EveryEnum)MPPUtility.getByte(memData, 30);
                        viewTableData.ProgressLines.ProgressLinesRecurringInterval.IntervalMonthly.DayValue = MPPUtility.getByte(memData, 34);
                        viewTableData.ProgressLines.ProgressLinesRecurringInterval.IntervalMonthly.Type = (ProgressLinesRecurringIntervals.RecurringMonthly.TypeEnum)MPPUtility.getByte(memData, 36);
                        // Only byte 40 equal to 1 means FIRST. Every other value gives LAST.
                        if (MPPUtility.getByte(memData, 40) == 1)
                            viewTableData.ProgressLines.ProgressLinesRecurringInterval.IntervalMonthly.When = ProgressLinesRecurringIntervals.RecurringMonthly.WhenEnum.FIRST;
                        else
                            viewTableData.ProgressLines.ProgressLinesRecurringInterval.IntervalMonthly.When = ProgressLinesRecurringIntervals.RecurringMonthly.WhenEnum.LAST;

                        viewTableData.ProgressLines.ProgressLinesRecurringInterval.BeginAt.Begin = (ProgressLinesRecurringIntervals.RecurringBeginAt.ValueEnum)MPPUtility.getByte(memData, 44);
                        viewTableData.ProgressLines.ProgressLinesRecurringInterval.BeginAt.DateProjectStart = mFile.ProjectHeader.StartDate;
                        viewTableData.ProgressLines.ProgressLinesRecurringInterval.BeginAt.DateCustom = MPPUtility.getDate(memData, 46);


                        viewTableData.ProgressLines.ProgressLinesDateList.Status = (MPPUtility.getByte(memData, 48) == 1);

                        viewTableData.ProgressLines.ProgressLinesRelationTo.Value = (ProgressLinesRelationTo.ValueEnum)MPPUtility.getByte(memData, 52);

                        // The date count is the byte at 50, and dates are read 2 bytes apart from
                        // offset 72. The list is created only when at least one date exists, so it
                        // stays null otherwise.
                        for (var k = 0; k < MPPUtility.getByte(memData, 50); k++)
                        {
                            if (viewTableData.ProgressLines.ProgressLinesDateList.List == null)
                                viewTableData.ProgressLines.ProgressLinesDateList.List = new ArrayList();
                            viewTableData.ProgressLines.ProgressLinesDateList.List.Add(MPPUtility.getDate(memData, 72 + k * 2));
                        }
                        viewTableData.ProgressLines.ProgressLinesType.Type = (ProgressLinesType.TypeEnum)MPPUtility.getByte(memData, 54);

                        // Colours are reduced modulo 16 to stay within 0–15. For example, 18
                        // becomes 2.
                        viewTableData.ProgressLines.ProgressLinesLineStyle.LineColorCurrent = (MPPUtility.getByte(memData, 64) % 16);
                        viewTableData.ProgressLines.ProgressLinesLineStyle.LineTypeCurrent = (ProgressLinesLineStyle.LineDashStyleEnum)MPPUtility.getByte(memData, 65);
                        viewTableData.ProgressLines.ProgressLinesLineStyle.LinePointColorCurrent = (MPPUtility.getByte(memData, 66) % 16);
                        viewTableData.ProgressLines.ProgressLinesLineStyle.LinePointShapeCurrent = MPPUtility.getByte(memData, 67);

                        viewTableData.ProgressLines.ProgressLinesLineStyle.LineColorAllOther = (MPPUtility.getByte(memData, 68) % 16);
                        viewTableData.ProgressLines.ProgressLinesLineStyle.LineTypeAllOther = (ProgressLinesLineStyle.LineDashStyleEnum)MPPUtility.getByte(memData, 69);
                        viewTableData.ProgressLines.ProgressLinesLineStyle.LinePointColorAllOther = (MPPUtility.getByte(memData, 70) % 16);
                        viewTableData.ProgressLines.ProgressLinesLineStyle.LinePointShapeAllOther = MPPUtility.getByte(memData, 71);

                        viewTableData.ProgressLines.ProgressLinesDateDisplay.Show = (MPPUtility.getByte(memData, 56) == 1);
                        viewTableData.ProgressLines.ProgressLinesDateDisplay.Value = MPPUtility.getByte(memData, 58);


                        // Defaults used when the date-label font cannot be read. If anything
                        // inside the try fails, the values assigned before the failure are kept
                        // and the rest stay at these defaults.
                        var fontNameDate = "Arial";
                        float fontSizeDate = 8;
                        MPPFontStyle f10_font_style_date = MPPFontStyle.Regular;

                        try
                        {
                            var fontTypeDate = MPPUtility.getByte(memData, 60);
                            fontNameDate = ((MPPFont)file.MPPFonts[fontTypeDate]).Name;
                            fontSizeDate = ((MPPFont)file.MPPFonts[fontTypeDate]).Size;

                            var dateStyleByte = MPPUtility.getByte(memData, 61);
                            if ((dateStyleByte & 0x01) != 0) f10_font_style_date |= MPPFontStyle.Bold;
                            if ((dateStyleByte & 0x02) != 0) f10_font_style_date |= MPPFontStyle.Italic;
                            if ((dateStyleByte & 0x04) != 0) f10_font_style_date |= MPPFontStyle.Underline;
                        }
                        catch
                        {
                        }

                        viewTableData.ProgressLines.ProgressLinesDateDisplay.Label = MPPFont.Get(fontNameDate, fontSizeDate, f10_font_style_date);
                    }


                    //# Block Table - GroupBy

                    if (sortedmap.Contains(0x22400018))
                    {

                        memData = (byte[])sortedmap[0x22400018];

                        // The group-by block holds only the group name.
                        viewTableData.GroupName = MPPUtility.RemoveAmp(MPPUtility.getUnicodeString(memData));
                    }


                    //# Block Table - Filter

                    if (sortedmap.Contains(0x2240000B))
                    {

                        // Filter block. Same split as the table name: a single view gets a filter
                        // name and a combination view gets its bottom pane name.
                        memData = (byte[])sortedmap[0x2240000B];
                        string s_filter = MPPUtility.RemoveAmp(MPPUtility.getUnicodeString(memData));

                        if (viewTableData.Layout == ViewData.LayoutType.SingleView)
                        {
                            viewTableData.FilterName = s_filter;
                        }
                        else
                        {
                            viewTableData.ViewBottom = s_filter;
                        }
                    }


                    //# Block Text Properties

                    if (sortedmap.Contains(0x22400008))
                    {

                        memData = (byte[])sortedmap[0x22400008];

                        TextStyle style;
                        int typeTxtStyle;
                        int offTxtStyle;

                        // Block 0x22400008 starts with a table of 4-byte text-style records at
                        // offset 26. Their number depends on the screen type, for example 17 for
                        // Gantt charts and 4 for resource sheets. Other screen types get an empty
                        // array.
                        switch ((ScreenTypes)type)
                        {
                            case ScreenTypes.CALENDAR:
                                typeTxtStyle = 4;
                                len = 16;
                                offTxtStyle = 26;
                                break;
                            case ScreenTypes.GANTT_CHART:
                                typeTxtStyle = 4;
                                len = 17;
                                offTxtStyle = 26;
                                break;
                            case ScreenTypes.RESOURCE_SHEET:
                                typeTxtStyle = 4;
                                len = 4;
                                offTxtStyle = 26;
                                break;
                            case ScreenTypes.RESOURCE_USAGE:
                                typeTxtStyle = 4;
                                len = 8;
                                offTxtStyle = 26;
                                break;
                            case ScreenTypes.TASK_SHEET:
                                typeTxtStyle = 4;
                                len = 9;
                                offTxtStyle = 26;
                                break;
                            case ScreenTypes.TASK_USAGE:
                                typeTxtStyle = 4;
                                len = 13;
                                offTxtStyle = 26;
                                break;
                            default:
                                typeTxtStyle = 0;
                                len = 0;
                                offTxtStyle = 0;
                                break;
                        }

                        viewTableData.TextStyles = new TextStyle[len];

                        for (var k = 0; k < len; ++k)
                        {
                            style = new TextStyle();

                            // Record k sits at 26 + 4k, and holds a font index, style bits, a
                            // colour byte and a pattern byte.
                            i1_ref = MPPUtility.getByte(memData, (typeTxtStyle * k + offTxtStyle));
                            var styleFlags = MPPUtility.getByte(memData, (typeTxtStyle * k + offTxtStyle + 1));
                            i6_color = MPPUtility.getByte(memData, (typeTxtStyle * k + offTxtStyle + 2));
                            i4_pattern = MPPUtility.getByte(memData, (typeTxtStyle * k + offTxtStyle + 3));

                            b1_bold = (styleFlags & 0x01) != 0;
                            b2_italic = (styleFlags & 0x02) != 0;
                            b3_underline = (styleFlags & 0x04) != 0;

                            style.Bold = b1_bold;
                            style.Italic = b2_italic;
                            style.Underline = b3_underline;
                            // Foreground is the low 5 bits of the colour byte. Background adds the
                            // colour byte's top 3 bits to bits of the pattern byte shifted left by
                            // 3 and masked with 0x19, and the pattern is the pattern byte shifted
                            // right by 2. For example, colour 0xA3 and pattern 0x0D give color 3,
                            // backColor 5+8=13 and backPattern 3.
                            style.color = (i6_color & 0x1f);
                            style.backColor = ((i6_color >> 5) & 0x0f) + ((i4_pattern << 3) & 0x19);
                            style.backPattern = i4_pattern >> 2;


                            // Font name and size are copied only when the index exists in the font
                            // table. Otherwise the style keeps the TextStyle defaults.
                            if (file.MPPFonts.ContainsKey(i1_ref))
                            {
                                style.FontName = ((MPPFont)file.MPPFonts[i1_ref]).Name;
                                style.FontSize = ((MPPFont)file.MPPFonts[i1_ref]).Size;
                            }

                            viewTableData.TextStyles[k] = style;
                        }
                    }


                    //# - GraphStyles

                    if (sortedmap.Contains(0x22400008))
                    {

                        memData = (byte[])sortedmap[0x22400008];


                        // The same 0x22400008 block also holds bar styles. Calendar views have a
                        // fixed 8 records and Gantt charts a counted list, and other screen types
                        // are ignored here.
                        BarStyleCalendar stylec;

                        switch ((ScreenTypes)type)
                        {
                            case ScreenTypes.CALENDAR:
                                if (viewTableData.BarStyles == null)
                                {
                                    viewTableData.BarStyles = new ArrayList();
                                }

                                // A single rounding flag at byte 462 applies to all eight calendar
                                // bar styles.
                                var barRounding = (MPPUtility.getByte(memData, 462) == 1);

                                // Calendar style k occupies 28 bytes from 512 + 28k. The styles
                                // are appended, so an existing list keeps its earlier entries.
                                lenGraphStyle = 28;
                                offGraphStyle = 512;
                                len = 8;

                                for (var k = 0; k < len; ++k)
                                {
                                    stylec = new BarStyleCalendar();

                                    stylec.BarType = MPPUtility.getByte(memData, (lenGraphStyle * k + offGraphStyle));

                                    stylec.Pattern = MPPUtility.getByte(memData, (lenGraphStyle * k + offGraphStyle) + 1);
                                    // The stored colour is shifted by one and wrapped modulo 17.
                                    // For example, 16 becomes 0 and 0 becomes 1.
                                    stylec.Color = (MPPUtility.getByte(memData, (lenGraphStyle * k + offGraphStyle) + 2) + 1) % 17;

                                    stylec.SplitPattern = MPPUtility.getByte(memData, (lenGraphStyle * k + offGraphStyle) + 3);

                                    stylec.Align = MPPUtility.getByte(memData, (lenGraphStyle * k + offGraphStyle) + 24);

                                    stylec.WrapTextInBars = (MPPUtility.getByte(memData, (lenGraphStyle * k + offGraphStyle) + 25) == 1);

                                    stylec.Shadow = (MPPUtility.getByte(memData, (lenGraphStyle * k + offGraphStyle) + 26) == 1);

                                    stylec.BarRounding = barRounding;

                                    // Up to five field shorts at +4, +8 … +20 are displayed in the
                                    // bar. 65535 marks an unused slot and is skipped.
                                    for (var l = 0; l < 5; ++l)
                                    {
                                        var fieldId = MPPUtility.getShort(memData, (lenGraphStyle * k + offGraphStyle) + (l * 4) + 4);
                                        if (fieldId != 65535)
                                        {
                                            stylec.Fields.Add(fieldId);
                                        }
                                    }

                                    viewTableData.BarStyles.Add(stylec);
                                }
                                break;
                            case ScreenTypes.GANTT_CHART:
                                // The Gantt style count is the byte at 1162. The 58-byte records
                                // start 24 bytes after 1166, at 1190, and the style names follow
                                // the records as consecutive null-terminated UTF-16 strings.
                                lenGraphStyle = 58;
                                offGraphStyle = 1166;
                                len = MPPUtility.getByte(memData, (offGraphStyle - 4));

                                offGraphStyle += 24;

                                // The styles are parsed only when the block holds every fixed
                                // record. For example, 3 styles need at least 1190 + 174 = 1364
                                // bytes, and the names start at 1364.
                                if (memData.Length >= (offGraphStyle + (len * lenGraphStyle)))
                                {
                                    viewTableData.BarStyles = new ArrayList();

                                    cDecalaze = offGraphStyle + (len * lenGraphStyle);

                                    for (var k = 0; k < len; k++)
                                    {

                                        fStart = MPPUtility.getByte(memData, (lenGraphStyle * k + offGraphStyle));
                                        fEnd = MPPUtility.getByte(memData, (lenGraphStyle * k + offGraphStyle + 1));
                                        fRise = MPPUtility.getByte(memData, (lenGraphStyle * k + offGraphStyle + 2));

                                        // Colour and pattern share one byte, with colour as the
                                        // remainder and pattern as the quotient by 21. For
                                        // example, 44 gives colour 2 and pattern 2.
                                        lColor = MPPUtility.getByte(memData, (lenGraphStyle * k + offGraphStyle + 4)) % 21;
                                        lShape = MPPUtility.getByte(memData, (lenGraphStyle * k + offGraphStyle + 5));
                                        lPattern = MPPUtility.getByte(memData, (lenGraphStyle * k + offGraphStyle + 4)) / 21;

                                        rColor = MPPUtility.getByte(memData, (lenGraphStyle * k + offGraphStyle + 6)) % 21;
                                        rShape = MPPUtility.getByte(memData, (lenGraphStyle * k + offGraphStyle + 7));
                                        rPattern = MPPUtility.getByte(memData, (lenGraphStyle * k + offGraphStyle + 6)) / 21;

                                        t = MPPUtility.getShort(memData, (lenGraphStyle * k + offGraphStyle + 8));
                                        fTop = MPPUtility.getShort(memData, (lenGraphStyle * k + offGraphStyle + 12));
                                        start = MPPUtility.getLong(memData, (lenGraphStyle * k + offGraphStyle + 16));
                                        finish = MPPUtility.getLong(memData, (lenGraphStyle * k + offGraphStyle + 24));
                                        row = MPPUtility.getByte(memData, (lenGraphStyle * k + offGraphStyle + 32));

                                        c = MPPUtility.getShort(memData, (lenGraphStyle * k + offGraphStyle + 34));
                                        c1 = MPPUtility.getShort(memData, (lenGraphStyle * k + offGraphStyle + 38));
                                        c3 = MPPUtility.getShort(memData, (lenGraphStyle * k + offGraphStyle + 42));
                                        c4 = MPPUtility.getShort(memData, (lenGraphStyle * k + offGraphStyle + 46));

                                        p = MPPUtility.getShort(memData, (lenGraphStyle * k + offGraphStyle + 50));

                                        // A bar with bottom or top text (c4 or c3 not 65535) marks
                                        // its row, so the row can reserve space for that text.
                                        if (c4 != 65535) viewTableData.TextBottom[row] = 1;
                                        if (c3 != 65535) viewTableData.TextTop[row] = 1;

                                        LS = MPPUtility.getShort(memData, (lenGraphStyle * k + offGraphStyle + 56));

                                        memEntry = MPPUtility.getUnicodeString(memData, cDecalaze);

                                        // Each name takes its characters plus a terminator at 2
                                        // bytes each, so "Task" moves the string cursor on by 10
                                        // bytes.
                                        cDecalaze += (memEntry.Length + 1) * 2;

                                        // BarRows ends up as the highest row index seen plus one.
                                        if (row >= viewTableData.BarRows) viewTableData.BarRows = row + 1;

                                        BarStyleGanttChart barStyle = new BarStyleGanttChart(lColor, lPattern, lShape, fStart, fEnd, fRise, rColor, rPattern, rShape, c, c1, c3, c4, p, memEntry, start, finish, row, t, fTop, LS, false);
                                        viewTableData.BarStyles.Add(barStyle);
                                    }
                                }
                                break;
                        }
                    }


                    //# Block Bar Styles

                    if (sortedmap.Contains(0x22400026))
                    {

                        // Bar-styles block with the same 58-byte layout, counted at 812 with
                        // records from 840. Finish is not read here. Because it runs after the
                        // 0x22400008 styles, a large enough block replaces them.
                        memData = (byte[])sortedmap[0x22400026];

                        switch ((ScreenTypes)type)
                        {
                            case ScreenTypes.GANTT_CHART:

                                lenGraphStyle = 58;
                                offGraphStyle = 816;
                                len = MPPUtility.getByte(memData, (offGraphStyle - 4));

                                offGraphStyle += 24;

                                if (memData.Length >= (offGraphStyle + (len * lenGraphStyle)))
                                {
                                    viewTableData.BarStyles = new ArrayList();

                                    cDecalaze = offGraphStyle + (len * lenGraphStyle);

                                    viewTableData.BarStyles.Clear();


                                    for (var k = 0; k < len; k++)
                                    {

                                        fStart = MPPUtility.getByte(memData, (lenGraphStyle * k + offGraphStyle));
                                        fEnd = MPPUtility.getByte(memData, (lenGraphStyle * k + offGraphStyle + 1));
                                        fRise = MPPUtility.getByte(memData, (lenGraphStyle * k + offGraphStyle + 2));

                                        lColor = MPPUtility.getByte(memData, (lenGraphStyle * k + offGraphStyle + 4)) % 21;
                                        lShape = MPPUtility.getByte(memData, (lenGraphStyle * k + offGraphStyle + 5));
                                        lPattern = MPPUtility.getByte(memData, (lenGraphStyle * k + offGraphStyle + 4)) / 21;

                                        rColor = MPPUtility.getByte(memData, (lenGraphStyle * k + offGraphStyle + 6)) % 21;
                                        rShape = MPPUtility.getByte(memData, (lenGraphStyle * k + offGraphStyle + 7));
                                        rPattern = MPPUtility.getByte(memData, (lenGraphStyle * k + offGraphStyle + 6)) / 21;

                                        t = MPPUtility.getShort(memData, (lenGraphStyle * k + offGraphStyle + 8));
                                        fTop = MPPUtility.getShort(memData, (lenGraphStyle * k + offGraphStyle + 12));
                                        start = MPPUtility.getLong(memData, (lenGraphStyle * k + offGraphStyle + 16));
                                        row = MPPUtility.getByte(memData, (lenGraphStyle * k + offGraphStyle + 32));

                                        c = MPPUtility.getShort(memData, (lenGraphStyle * k + offGraphStyle + 34));
                                        c1 = MPPUtility.getShort(memData, (lenGraphStyle * k + offGraphStyle + 38));
                                        c3 = MPPUtility.getShort(memData, (lenGraphStyle * k + offGraphStyle + 42));
                                        c4 = MPPUtility.getShort(memData, (lenGraphStyle * k + offGraphStyle + 46));

                                        p = MPPUtility.getShort(memData, (lenGraphStyle * k + offGraphStyle + 50));

                                        if (c4 != 65535) viewTableData.TextBottom[row] = 1;
                                        if (c3 != 65535) viewTableData.TextTop[row] = 1;

                                        LS = MPPUtility.getShort(memData, (lenGraphStyle * k + offGraphStyle + 56));

                                        memEntry = MPPUtility.getUnicodeString(memData, cDecalaze);

                                        cDecalaze += (memEntry.Length + 1) * 2;

                                        if (row >= viewTableData.BarRows) viewTableData.BarRows = row + 1;

                                        viewTableData.BarStyles.Add(new BarStyleGanttChart(lColor, lPattern, lShape, fStart, fEnd, fRise, rColor, rPattern, rShape, c, c1, c3, c4, p, memEntry, start, row, t, fTop, LS));
                                    }
                                }
                                break;
                        }
                    }


                    //# Block Bar Assignments

                    if (sortedmap.Contains(0x2240000D))
                    {

                        memData = (byte[])sortedmap[0x2240000D];

                        // Bar-assignment block: 38-byte records, counted by whole division so a
                        // trailing partial record is ignored. Only Gantt charts use it.
                        int lenTextAssign = 38;
                        len = memData.Length / lenTextAssign;

                        switch ((ScreenTypes)type)
                        {
                            case ScreenTypes.GANTT_CHART:
                                for (var k = 0; k < len; k++)
                                {

                                    // Each record gives a task unique ID at 0 and a bar type at 4,
                                    // followed by a per-task override of the bar's ends, colours,
                                    // patterns, texts and pattern.
                                    var u_id = MPPUtility.getShort(memData, lenTextAssign * k);
                                    var barType = MPPUtility.getShort(memData, lenTextAssign * k + 4);

                                    fStart = MPPUtility.getByte(memData, (lenTextAssign * k + 6));
                                    fEnd = MPPUtility.getByte(memData, (lenTextAssign * k + 7));
                                    fRise = MPPUtility.getByte(memData, (lenTextAssign * k + 8));

                                    lColor = MPPUtility.getByte(memData, (lenTextAssign * k + 9)) % 21;
                                    lShape = MPPUtility.getByte(memData, (lenTextAssign * k + 10));

                                    rColor = MPPUtility.getByte(memData, (lenTextAssign * k + 11)) % 21;
                                    rShape = MPPUtility.getByte(memData, (lenTextAssign * k + 12));

                                    lPattern = MPPUtility.getByte(memData, (lenTextAssign * k + 13));
                                    rPattern = MPPUtility.getByte(memData, (lenTextAssign * k + 14));

                                    c = MPPUtility.getShort(memData, (lenTextAssign * k + 16));
                                    c1 = MPPUtility.getShort(memData, (lenTextAssign * k + 20));
                                    c3 = MPPUtility.getShort(memData, (lenTextAssign * k + 24));
                                    c4 = MPPUtility.getShort(memData, (lenTextAssign * k + 28));
                                    p = MPPUtility.getShort(memData, (lenTextAssign * k + 32));

                                    // Any style of the matching bar type has its row marked for
                                    // top or bottom text when the override carries one.
                                    if (viewTableData.BarStyles != null)
                                    foreach (BarStyleGanttChart barStyle in viewTableData.BarStyles)
                                    {
                                        if (barStyle.Bar_Type == barType)
                                        {
                                            if (c4 != 65535) viewTableData.TextBottom[barStyle.Style_Row] = 1;
                                            if (c3 != 65535) viewTableData.TextTop[barStyle.Style_Row] = 1;
                                        }
                                    }


                                    memoryTask = file.getTaskByUniqueID(u_id);
                                    if (memoryTask != null)
                                    {
                                        // Task formats are keyed by view name, so every view with
                                        // the same name shares one Format on a task. The override
                                        // is appended to that Format.
                                        if (!memoryTask.Styles.Contains(viewTableData.Name))
                                        {
                                            memoryTask.Styles.Add(viewTableData.Name, new Format());
                                        }

                                        thisStyle = (Format)memoryTask.Styles[viewTableData.Name];
                                        thisStyle.HasBarStyles = true;
                                        thisStyle.BarStyles.Add(new BarStyleGanttChartEx(lColor, lPattern, lShape, fStart, fEnd, fRise, rColor, rPattern, rShape, c, c1, c3, c4, p, barType));
                                    }
                                }
                                break;
                        }
                    }


                    //# Block - Network Diagram

                    if (sortedmap.Contains(0x2240001A))
                    {

                        // Network diagrams use 14 fixed box styles of 16 bytes each, appended to
                        // any existing list.
                        memData = (byte[])sortedmap[0x2240001A];

                        switch ((ScreenTypes)type)
                        {
                            case ScreenTypes.NETWORK_DIAGRAM:
                                if (viewTableData.BoxStyles == null)
                                {
                                    viewTableData.BoxStyles = new ArrayList();
                                }

                                int lenBoxStyle = 16;
                                len = 14;

                                for (var k = 0; k < len; k++)
                                {

                                    BoxStyleNetworkDiagram boxStyle = new BoxStyleNetworkDiagram();

                                    boxStyle.DataTemplate = MPPUtility.getByte(memData, (lenBoxStyle * k));
                                    boxStyle.Shape = MPPUtility.getByte(memData, (lenBoxStyle * k) + 4);
                                    boxStyle.Color = MPPUtility.getByte(memData, (lenBoxStyle * k) + 8);
                                    boxStyle.Width = MPPUtility.getByte(memData, (lenBoxStyle * k) + 9);
                                    boxStyle.BackgroundColor = MPPUtility.getByte(memData, (lenBoxStyle * k) + 10);
                                    boxStyle.BackgroundPattern = MPPUtility.getByte(memData, (lenBoxStyle * k) + 11);
                                    boxStyle.ShowHorizontalGridlines = (MPPUtility.getByte(memData, (lenBoxStyle * k) + 12) == 1);
                                    boxStyle.ShowVerticalGridlines = (MPPUtility.getByte(memData, (lenBoxStyle * k) + 13) == 1);


                                    viewTableData.BoxStyles.Add(boxStyle);
                                }
                                break;
                        }
                    }


                    //# Block Row Text Styles

                    if (sortedmap.Contains(0x2240000C))
                    {

                        // Row-text-style block: 16-byte records, each styling one row. The record
                        // holds a unique ID, an assignment flag, a style key, font index, style
                        // bits, colour and pattern bytes, a background-flag byte and a row count.
                        memData = (byte[])sortedmap[0x2240000C];

                        int lenRow = 16;

                        len = memData.Length / lenRow;

                        for (var k = 0; k < len; k++)
                        {

                            var u_id = MPPUtility.getShort(memData, lenRow * k);
                            var assignFlag = MPPUtility.getShort(memData, lenRow * k + 2);
                            var styleKey = MPPUtility.getShort(memData, lenRow * k + 4);
                            i1_ref = MPPUtility.getByte(memData, lenRow * k + 8);
                            var styleFlags = MPPUtility.getByte(memData, lenRow * k + 9);
                            i6_color = MPPUtility.getByte(memData, lenRow * k + 10);
                            i4_pattern = MPPUtility.getByte(memData, lenRow * k + 11);
                            var backFlags = MPPUtility.getByte(memData, lenRow * k + 12);
                            var rows = MPPUtility.getByte(memData, lenRow * k + 13);

                            // A record whose style byte is 0x0F is skipped entirely, with no Rows
                            // update and no text style.
                            if (styleFlags == 0xf) continue;

                            b1_bold = (styleFlags & 0x01) != 0;
                            b2_italic = (styleFlags & 0x02) != 0;
                            b3_underline = (styleFlags & 0x04) != 0;

                            var f5_back_transparent = (backFlags & 100) != 0;

                            // A text style is recorded when the row count differs from 1 or byte
                            // 14 is non-zero. Otherwise only the row count is stored.
                            bool hasTextStyle = rows != 1 || MPPUtility.getByte(memData, lenRow * k + 14) != 0;

                            thisStyle = null;
                            memoryTask = null;
                            memoryResource = null;

                            // The record's ID is resolved by screen type. In resource usage,
                            // assignment rows style the assignment's task and other rows a
                            // resource. In task usage, assignment rows style the assignment's
                            // resource and other rows a task. Resource sheets use resources, and
                            // all other views use tasks. Unresolved IDs are skipped.
                            switch ((ScreenTypes)type)
                            {
                                case ScreenTypes.RESOURCE_USAGE:
                                    if (assignFlag > 0)
                                    {
                                        memoryAssignment = (ResourceAssignment)file.AssignmentsByAssignID[u_id];
                                        if (memoryAssignment != null)
                                        {
                                            memoryTask = file.getTaskByUniqueID(memoryAssignment.TaskUniqueId);
                                        }
                                    }
                                    else
                                    {
                                        memoryResource = file.getResourceByUniqueID(u_id);
                                    }
                                    break;
                                case ScreenTypes.TASK_USAGE:
                                    if (assignFlag > 0)
                                    {
                                        memoryAssignment = (ResourceAssignment)file.AssignmentsByAssignID[u_id];
                                        if (memoryAssignment != null)
                                        {
                                            memoryResource = file.getResourceByUniqueID(memoryAssignment.ResourceUniqueID);
                                        }
                                    }
                                    else
                                    {
                                        memoryTask = file.getTaskByUniqueID(u_id);
                                    }
                                    break;
                                case ScreenTypes.RESOURCE_SHEET:
                                    memoryResource = file.getResourceByUniqueID(u_id);
                                    break;
                                default:
                                    memoryTask = file.getTaskByUniqueID(u_id);
                                    break;
                            }

                            // A task target takes priority over a resource target. Either way the
                            // Format is created on first use under the view's name.
                            if (memoryTask != null)
                            {
                                if (!memoryTask.Styles.Contains(viewTableData.Name))
                                {
                                    memoryTask.Styles.Add(viewTableData.Name, new Format());
                                }

                                thisStyle = (Format)memoryTask.Styles[viewTableData.Name];
                            }
                            else
                            if (memoryResource != null)
                            {
                                if (!memoryResource.Styles.Contains(viewTableData.Name))
                                {
                                    memoryResource.Styles.Add(viewTableData.Name, new Format());
                                }

                                thisStyle = (Format)memoryResource.Styles[viewTableData.Name];
                            }

                            if (thisStyle != null)
                            {

                                thisStyle.Rows = rows;

                                if (hasTextStyle)
                                {
                                    thisStyle.HasTextStyles = true;

                                    TextStyleEx tsxx;
                                    // Styles are keyed by the style key, so a later record with
                                    // the same key overwrites the fields of the earlier
                                    // TextStyleEx.
                                    if (thisStyle.TextStyles.ContainsKey(styleKey))
                                    {
                                        tsxx = (TextStyleEx)thisStyle.TextStyles[styleKey];
                                    }
                                    else
                                    {
                                        tsxx = new TextStyleEx();
                                        tsxx.colorRGB = false;
                                        thisStyle.TextStyles.Add(styleKey, tsxx);
                                    }

                                    tsxx.Bold = b1_bold;
                                    tsxx.Italic = b2_italic;
                                    tsxx.Underline = b3_underline;
                                    tsxx.color = (i6_color & 0x1f);
                                    // Same colour split as the view text styles above. When the
                                    // background flag test fails, the background is then forced to
                                    // 22.
                                    tsxx.backColor = ((i6_color >> 5) & 0x0f) + ((i4_pattern << 3) & 0x19);
                                    tsxx.backPattern = i4_pattern >> 2;

                                    if (!f5_back_transparent) tsxx.backColor = 22;

                                    if (file.MPPFonts.ContainsKey(i1_ref))
                                    {
                                        tsxx.FontName = ((MPPFont)file.MPPFonts[i1_ref]).Name;
                                        tsxx.FontSize = ((MPPFont)file.MPPFonts[i1_ref]).Size;
                                    }
                                }
                            }
                        }
                    }


                    //# Block : Timescale

                    if (sortedmap.Contains(0x22400008))
                    {
                        memData = (byte[])sortedmap[0x22400008];

                        switch ((ScreenTypes)type)
                        {
                            case ScreenTypes.GANTT_CHART:
                                if (viewTableData.Timescale == null)
                                {
                                    viewTableData.Timescale = new Timescale();
                                }

                                Timescale l_timescale = viewTableData.Timescale;

                                // Gantt timescale settings come from block 0x22400008: draw,
                                // colour and pattern at 1152–1154, the calendar name at 352, the
                                // size short at 268 and the separator bit 0x04 of byte 228. Usage
                                // views take only the size.
                                l_timescale.Draw = MPPUtility.getByte(memData, 1152);
                                l_timescale.Color = (MPPUtility.getByte(memData, 1153) + 1) % 17;
                                l_timescale.Pattern = MPPUtility.getByte(memData, 1154);

                                l_timescale.CalendarName = MPPUtility.getUnicodeString(memData, 352);
                                l_timescale.Size = MPPUtility.getShort(memData, 268);

                                l_timescale.ScaleSeparator = ((MPPUtility.getByte(memData, 228) & 0x04) == 0x04);

                                l_timescale.Repair();
                                break;
                            case ScreenTypes.TASK_USAGE:
                            case ScreenTypes.RESOURCE_USAGE:
                                if (viewTableData.Timescale == null)
                                {
                                    viewTableData.Timescale = new Timescale();
                                }
                                Timescale l_timescale1 = viewTableData.Timescale;
                                l_timescale1.Size = MPPUtility.getShort(memData, 268);
                                l_timescale1.Repair();
                                break;
                        }
                    }

                    if (sortedmap.Contains(0x22400008))
                    {

                        // Middle and bottom tiers come from the same block. This step must run
                        // before the 0x2240001E block, which adds to the tier count set here.
                        switch ((ScreenTypes)type)
                        {
                            case ScreenTypes.GANTT_CHART:
                            case ScreenTypes.TASK_USAGE:
                            case ScreenTypes.RESOURCE_USAGE:
                                if (viewTableData.Timescale == null)
                                {
                                    viewTableData.Timescale = new Timescale();
                                }
                                var dif = viewTableData.Timescale;

                                memData = (byte[])sortedmap[0x22400008];


                                dif.MiddleTier.Units = (UnitsTypes)MPPUtility.getByte(memData, 242);
                                dif.BottomTier.Units = (UnitsTypes)MPPUtility.getByte(memData, 244);
                                dif.MiddleTier.Count = MPPUtility.getByte(memData, 246);
                                dif.BottomTier.Count = MPPUtility.getByte(memData, 248);
                                dif.MiddleTier.Align = MPPUtility.getByte(memData, 256) & 0x03;
                                dif.BottomTier.Align = MPPUtility.getByte(memData, 254) & 0x03;

                                // Byte 228 packs per-tier bits: 0x01 and 0x02 are middle and
                                // bottom tick lines, and 0x08 and 0x10 are middle and bottom
                                // fiscal year.
                                dif.MiddleTier.TickLines = (MPPUtility.getByte(memData, 228) & 0x01) != 0;
                                dif.BottomTier.TickLines = (MPPUtility.getByte(memData, 228) & 0x02) != 0;

                                dif.MiddleTier.UseFiscalYear = (MPPUtility.getByte(memData, 228) & 0x08) != 0;
                                dif.BottomTier.UseFiscalYear = (MPPUtility.getByte(memData, 228) & 0x10) != 0;

                                dif.MiddleTier.Label = MPPUtility.getByte(memData, 250);
                                dif.BottomTier.Label = MPPUtility.getByte(memData, 252);

                                // Bit 0 of byte 258 set means one visible tier, and clear means
                                // two. The height in rows starts equal to that count.
                                dif.Show = 2 - (MPPUtility.getByte(memData, 258) & 0x01);
                                dif.HeightRows = dif.Show;

                                dif.Repair();
                                break;
                        }
                    }


                    //# Block Timescale/Gridline

                    if (sortedmap.Contains(0x2240001E))
                    {

                        memData = (byte[])sortedmap[0x2240001E];

                        switch ((ScreenTypes)type)
                        {
                            case ScreenTypes.GANTT_CHART:
                            case ScreenTypes.TASK_USAGE:
                            case ScreenTypes.RESOURCE_USAGE:

                                if (viewTableData.Timescale == null)
                                {
                                    viewTableData.Timescale = new Timescale();
                                }

                                var dif = viewTableData.Timescale;

                                dif.TopTier.Units = (UnitsTypes)MPPUtility.getByte(memData, 30);
                                dif.TopTier.Count = MPPUtility.getByte(memData, 32);
                                dif.TopTier.Align = MPPUtility.getByte(memData, 36) & 0x03;

                                dif.TopTier.TickLines = ((MPPUtility.getByte(memData, 48) & 0x01) != 0);
                                dif.TopTier.UseFiscalYear = ((MPPUtility.getByte(memData, 60) & 0x01) != 0);

                                dif.TopTier.Label = MPPUtility.getByte(memData, 34);

                                // Bit 0 of byte 50 clear adds the top tier. The stored height is
                                // then raised to at least the tier count and counts as fixed only
                                // when it is larger. For example, two tiers plus the top one gives
                                // 3, so a stored 2 becomes 3 (not fixed) and a stored 4 stays 4
                                // (fixed).
                                dif.Show += 1 - (MPPUtility.getByte(memData, 50) & 0x01);
                                dif.HeightRows = MPPUtility.getByte(memData);
                                if (dif.HeightRows < dif.Show) dif.HeightRows = dif.Show;
                                dif.HeightFixed = (dif.HeightRows > dif.Show);
                                dif.Repair();

                                viewTableData.GGridlines.TopTierColumn.Type = MPPUtility.getByte(memData, 42);
                                viewTableData.GGridlines.TopTierColumn.Color = MPPUtility.getByte(memData, 39);
                                break;
                        }
                    }


                    //# Block Drawings

                    if (sortedmap.Contains(0x2240000E))
                    {

                        memData = (byte[])sortedmap[0x2240000E];

                        switch ((ScreenTypes)type)
                        {
                            case ScreenTypes.GANTT_CHART:
                                // A Gantt view whose drawings block holds at least 4 bytes is
                                // queued, and pass 4 gives it the next drawing entry.
                                len = memData.Length / 4;
                                if (len > 0) bigBarTables.Add(viewTableData);
                                break;
                        }
                    }


                    //# Block Layout

                    if (sortedmap.Contains(0x22400008))
                    {

                        memData = (byte[])sortedmap[0x22400008];

                        // Defaults used when the block is too short. Each value read is reset to
                        // its default when out of range, so barHeight stays 0–6 to index
                        // BarHeightList.
                        int linkType = 1;
                        int dateFormat = 255;
                        int barHeight = 3;
                        int alwaysRollup = 0;
                        int hideRollup = 0;
                        int roundBars = 1;
                        int showSplit = 1;
                        int showDrawings = 1;

                        if (memData.Length > 1182)
                        {
                            linkType = MPPUtility.getByte(memData, 1155);
                            if (linkType < 0 || linkType > 2) linkType = 1;
                            dateFormat = MPPUtility.getByte(memData, 1182);
                            if (dateFormat < 0 || dateFormat > 255) dateFormat = 255;
                            alwaysRollup = MPPUtility.getByte(memData, 1186);
                            if (alwaysRollup < 0 || alwaysRollup > 1) alwaysRollup = 0;
                            hideRollup = MPPUtility.getByte(memData, 1188);
                            if (hideRollup < 0 || hideRollup > 1) hideRollup = 0;
                            barHeight = MPPUtility.getByte(memData, 1163);
                            if (barHeight < 0 || barHeight > 6) barHeight = 3;
                            roundBars = MPPUtility.getByte(memData, 1158);
                            if (roundBars < 0 || roundBars > 1) roundBars = 1;
                            showSplit = MPPUtility.getByte(memData, 1160);
                            if (showSplit < 0 || showSplit > 1) showSplit = 1;
                            showDrawings = MPPUtility.getByte(memData, 1156);
                            if (showDrawings < 0 || showDrawings > 1) showDrawings = 1;
                        }

                        viewTableData.GLayout.LinkType = (LinkTypeEnum)linkType;
                        viewTableData.GLayout.DateFormatType = dateFormat;
                        viewTableData.GLayout.BarHeight = ViewData.BarHeightList[barHeight];
                        viewTableData.GLayout.AlwaysRollup = alwaysRollup == 1;
                        viewTableData.GLayout.HideRollup = hideRollup == 1;
                        viewTableData.GLayout.RoundBars = roundBars == 1;
                        viewTableData.GLayout.ShowSplit = showSplit == 1;
                        viewTableData.GLayout.ShowDrawings = showDrawings == 1;
                    }


                    //# Block Table Gridline

                    if (sortedmap.Contains(0x22400008))
                    {

                        // Gridline settings are byte pairs, with the colour byte three bytes
                        // before its type byte. For example, the Gantt rows colour is at 159 and
                        // type at 162. Gantt and sheet rows and sheet columns also carry an
                        // interval, a secondary type and a secondary colour just after the type.
                        memData = (byte[])sortedmap[0x22400008];

                        viewTableData.GGridlines.GanttRows.Type = MPPUtility.getByte(memData, 162);
                        viewTableData.GGridlines.GanttRows.Color = MPPUtility.getByte(memData, 159);
                        viewTableData.GGridlines.GanttRows.SInterval = MPPUtility.getByte(memData, 163);
                        viewTableData.GGridlines.GanttRows.SType = MPPUtility.getByte(memData, 164);
                        viewTableData.GGridlines.GanttRows.SColor = MPPUtility.getByte(memData, 165);

                        viewTableData.GGridlines.BarRows.Type = MPPUtility.getByte(memData, 172);
                        viewTableData.GGridlines.BarRows.Color = MPPUtility.getByte(memData, 169);

                        viewTableData.GGridlines.MiddleTierColumn.Type = MPPUtility.getByte(memData, 142);
                        viewTableData.GGridlines.MiddleTierColumn.Color = MPPUtility.getByte(memData, 139);

                        viewTableData.GGridlines.BottomTierColumn.Type = MPPUtility.getByte(memData, 152);
                        viewTableData.GGridlines.BottomTierColumn.Color = MPPUtility.getByte(memData, 149);

                        viewTableData.GGridlines.CurrentDate.Type = MPPUtility.getByte(memData, 182);
                        viewTableData.GGridlines.CurrentDate.Color = MPPUtility.getByte(memData, 179);

                        viewTableData.GGridlines.SheetRows.Type = MPPUtility.getByte(memData, 102);
                        viewTableData.GGridlines.SheetRows.Color = MPPUtility.getByte(memData, 99);
                        viewTableData.GGridlines.SheetRows.SInterval = MPPUtility.getByte(memData, 103);
                        viewTableData.GGridlines.SheetRows.SType = MPPUtility.getByte(memData, 104);
                        viewTableData.GGridlines.SheetRows.SColor = MPPUtility.getByte(memData, 105);

                        viewTableData.GGridlines.SheetColumns.Type = MPPUtility.getByte(memData, 112);
                        viewTableData.GGridlines.SheetColumns.Color = MPPUtility.getByte(memData, 109);
                        viewTableData.GGridlines.SheetColumns.SInterval = MPPUtility.getByte(memData, 113);
                        viewTableData.GGridlines.SheetColumns.SType = MPPUtility.getByte(memData, 114);
                        viewTableData.GGridlines.SheetColumns.SColor = MPPUtility.getByte(memData, 115);

                        viewTableData.GGridlines.TitleVertical.Type = MPPUtility.getByte(memData, 122);
                        viewTableData.GGridlines.TitleVertical.Color = MPPUtility.getByte(memData, 119);

                        viewTableData.GGridlines.TitleHorizontal.Type = MPPUtility.getByte(memData, 132);
                        viewTableData.GGridlines.TitleHorizontal.Color = MPPUtility.getByte(memData, 129);

                        viewTableData.GGridlines.PageBreaks.Type = MPPUtility.getByte(memData, 192);
                        viewTableData.GGridlines.PageBreaks.Color = MPPUtility.getByte(memData, 189);

                        viewTableData.GGridlines.ProjectStart.Type = MPPUtility.getByte(memData, 202);
                        viewTableData.GGridlines.ProjectStart.Color = MPPUtility.getByte(memData, 199);

                        viewTableData.GGridlines.ProjectFinish.Type = MPPUtility.getByte(memData, 212);
                        viewTableData.GGridlines.ProjectFinish.Color = MPPUtility.getByte(memData, 209);

                        viewTableData.GGridlines.StatusDate.Type = MPPUtility.getByte(memData, 222);
                        viewTableData.GGridlines.StatusDate.Color = MPPUtility.getByte(memData, 219);

                        viewTableData.GGridlines.ColorRGB = false; // Default RGB
                    }


                    //# Block Extra Sort Order 8 Key

                    if (sortedmap.Contains(0x2240002F))
                    {

                        // The text is parsed as XML, and a malformed string makes XDocument.Parse
                        // throw out of this method. The view's task list is emptied.
                        memData = (byte[])sortedmap[0x2240002F];
                        var xmlString = MPPUtility.getUnicodeString(memData);

                        XDocument doc = XDocument.Parse(xmlString);
                        viewTableData.AllTasks.Clear();
                    }
                }

                // Entry type 0xBC is a header/footer entry. Entries not yet classified are also
                // treated as one if the 8-byte marker value appears at any byte offset.
                if (entryType == 0xbc)
                {
                    iter = 2;
                }
                else if (iter == 0)
                {
                    for (var k = 0; k < memArray.Length - 8; k++)
                    {
                        if (MPPUtility.getLong(memArray, k) == 3559660590009614336L)
                        {
                            iter = 2;
                            break;
                        }
                    }
                }


                //# Header, footer and legend texts

                if (iter == 2)
                {

                    // The oldest queued view receives these texts. A header/footer entry arriving
                    // with no queued view is ignored.
                    if (viewDataSList.Count > 0)
                    {
                        lastVD = (ViewData)viewDataSList[0];
                        viewDataSList.RemoveAt(0);

                        // Nine length ints at 0–32 give the header, footer and legend texts (left,
                        // centre, right each). The texts are packed from offset 36 in that order.
                        // For example, lengths 10, 0 and 5 place header left at 36..45, skip the
                        // centre, and read header right at 46..50.
                        var headerLeftLength = MPPUtility.getInt(memArray, 0);
                        var headerCenterLength = MPPUtility.getInt(memArray, 4);
                        var headerRightLength = MPPUtility.getInt(memArray, 8);
                        var footerLeftLength = MPPUtility.getInt(memArray, 12);
                        var footerCenterLength = MPPUtility.getInt(memArray, 16);
                        var footerRightLength = MPPUtility.getInt(memArray, 20);
                        var legendLeftLength = MPPUtility.getInt(memArray, 24);
                        var legendCenterLength = MPPUtility.getInt(memArray, 28);
                        var legendRightLength = MPPUtility.getInt(memArray, 32);

                        int offSetHeaderFooter = 36;

                        if (headerLeftLength > 0)
                        {
                            // A text is read and the cursor advanced only when the length fits in
                            // the remaining bytes. Every text is passed through ReplaceKeys before
                            // it is stored.
                            if (headerLeftLength <= memArray.Length - offSetHeaderFooter)
                            {
                                memData = new byte[headerLeftLength];
                                System.Buffer.BlockCopy(memArray, offSetHeaderFooter, memData, 0, headerLeftLength);
                                lastVD.Header_RTF_Left = ReplaceKeys(MPPUtility.getString(memData));

                                offSetHeaderFooter += headerLeftLength;
                            }
                        }

                        if (headerCenterLength > 0)
                        {
                            if (headerCenterLength <= memArray.Length - offSetHeaderFooter)
                            {
                                memData = new byte[headerCenterLength];
                                System.Buffer.BlockCopy(memArray, offSetHeaderFooter, memData, 0, headerCenterLength);
                                lastVD.Header_RTF_Center = ReplaceKeys(MPPUtility.getString(memData));

                                offSetHeaderFooter += headerCenterLength;
                            }
                        }

                        if (headerRightLength > 0)
                        {
                            if (headerRightLength <= memArray.Length - offSetHeaderFooter)
                            {
                                memData = new byte[headerRightLength];
                                System.Buffer.BlockCopy(memArray, offSetHeaderFooter, memData, 0, headerRightLength);
                                lastVD.Header_RTF_Right = ReplaceKeys(MPPUtility.getString(memData));

                                offSetHeaderFooter += headerRightLength;
                            }
                        }

                        if (footerLeftLength > 0)
                        {
                            if (footerLeftLength <= memArray.Length - offSetHeaderFooter)
                            {
                                memData = new byte[footerLeftLength];
                                System.Buffer.BlockCopy(memArray, offSetHeaderFooter, memData, 0, footerLeftLength);
                                lastVD.Footer_RTF_Left = ReplaceKeys(MPPUtility.getString(memData));

                                offSetHeaderFooter += footerLeftLength;
                            }
                        }

                        if (footerCenterLength > 0)
                        {
                            if (footerCenterLength <= memArray.Length - offSetHeaderFooter)
                            {
                                memData = new byte[footerCenterLength];
                                System.Buffer.BlockCopy(memArray, offSetHeaderFooter, memData, 0, footerCenterLength);
                                lastVD.Footer_RTF_Center = ReplaceKeys(MPPUtility.getString(memData));

                                offSetHeaderFooter += footerCenterLength;
                            }
                        }

                        if (footerRightLength > 0)
                        {
                            if (footerRightLength <= memArray.Length - offSetHeaderFooter)
                            {
                                memData = new byte[footerRightLength];
                                System.Buffer.BlockCopy(memArray, offSetHeaderFooter, memData, 0, footerRightLength);
                                lastVD.Footer_RTF_Right = ReplaceKeys(MPPUtility.getString(memData));

                                offSetHeaderFooter += footerRightLength;
                            }
                        }

                        if (legendLeftLength > 0)
                        {
                            if (legendLeftLength <= memArray.Length - offSetHeaderFooter)
                            {
                                memData = new byte[legendLeftLength];
                                System.Buffer.BlockCopy(memArray, offSetHeaderFooter, memData, 0, legendLeftLength);
                                lastVD.Legend_RTF_Left = ReplaceKeys(MPPUtility.getString(memData));

                                offSetHeaderFooter += legendLeftLength;
                            }
                        }

                        if (legendCenterLength > 0)
                        {
                            if (legendCenterLength <= memArray.Length - offSetHeaderFooter)
                            {
                                memData = new byte[legendCenterLength];
                                System.Buffer.BlockCopy(memArray, offSetHeaderFooter, memData, 0, legendCenterLength);
                                lastVD.Legend_RTF_Center = ReplaceKeys(MPPUtility.getString(memData));

                                offSetHeaderFooter += legendCenterLength;
                            }
                        }

                        if (legendRightLength > 0)
                        {
                            if (legendRightLength <= memArray.Length - offSetHeaderFooter)
                            {
                                memData = new byte[legendRightLength];
                                System.Buffer.BlockCopy(memArray, offSetHeaderFooter, memData, 0, legendRightLength);
                                lastVD.Legend_RTF_Right = ReplaceKeys(MPPUtility.getString(memData));

                                offSetHeaderFooter += legendRightLength;
                            }
                        }
                    }
                }
            }



            //# pass 4 : drawings

            int drawingIndex = 0;

            // Pass 4 runs only when some Gantt view was queued for drawings. It walks the same
            // entries again in index order.
            if (bigBarTables.Count > 0)
            {

                for (int mapIndex = 0; mapIndex < varData2.m_map.Count; mapIndex++)
                {
                    byte[] memArray = (byte[])varData2.m_map.GetByIndex(mapIndex);

                    if (memArray.Length > 24)
                    {
                        entryType = MPPUtility.getByte(memArray, 24);
                    }
                    else
                    {
                        continue;
                    }

                    // Entry type 0 holds drawings, with their count as the short at 0. Each such
                    // entry with a positive count goes to the next queued view, and extra entries
                    // beyond the queue are ignored.
                    if (entryType == 0)
                    {

                        int drawingCount = MPPUtility.getShort(memArray, 0);

                        if (drawingCount > 0 && drawingIndex < bigBarTables.Count)
                        {

                            ViewData lv_ViewData = (ViewData)bigBarTables[drawingIndex];
                            drawingIndex++;


                            if (lv_ViewData.Drawings == null)
                            {
                                lv_ViewData.Drawings = new ArrayList();
                            }

                            // Drawings are 83-byte fixed records from offset 2, and some shapes
                            // have a tail after them. The count is cut to what fits at the fixed
                            // size. For example, a 200-byte entry claiming 5 drawings reads at
                            // most (200-2)/83 = 2.
                            int lenDrawing = 83;

                            int pos = 2;

                            if (pos + lenDrawing * drawingCount > memArray.Length) drawingCount = (memArray.Length - pos) / lenDrawing;

                            for (int j_drawing = 0; j_drawing < drawingCount; j_drawing++)
                            {
                                // Shape tails can push records past what the cut-down count
                                // allowed for, so each record is bounds-checked before reading.
                                if (pos + lenDrawing > memArray.Length)
                                {
                                    break;
                                }

                                Drawing drawing = new Drawing();

                                drawing.Type = MPPUtility.getByte(memArray, pos);

                                drawing.Pos_H_Task = (short)MPPUtility.getShort(memArray, pos + 7);

                                drawing.Pos_V_Task = (short)MPPUtility.getShort(memArray, pos + 9);

                                drawing.AttachmentPoint = MPPUtility.getByte(memArray, pos + 11);
                                drawing.SizeWidth = (short)MPPUtility.getShort(memArray, pos + 13);
                                drawing.SizeHeight = (short)MPPUtility.getShort(memArray, pos + 15);
                                drawing.Pos_ID_Task = (short)MPPUtility.getShort(memArray, pos + 17);

                                drawing.ZOrder = MPPUtility.getByte(memArray, pos + 21);

                                drawing.Fill_Color = MPPUtility.getByte(memArray, pos + 25);
                                drawing.Fill_Pattern = MPPUtility.getByte(memArray, pos + 26);
                                drawing.Line_Color = MPPUtility.getByte(memArray, pos + 27);
                                drawing.Line_Line = MPPUtility.getByte(memArray, pos + 28);

                                drawing.Pos_Date_Tml = MPPUtility.getAvailDate(memArray, pos + 29);
                                drawing.Pos_V_Tml = MPPUtility.getByte(memArray, pos + 33);

                                // A task ID of -1, which a stored 65535 becomes after the short
                                // cast, marks a drawing attached to the timescale instead of a
                                // task.
                                drawing.AttachedToTimescale = drawing.Pos_ID_Task == -1;

                                MPPPoint point;

                                switch ((Drawing.ShapeTypes)drawing.Type)
                                {
                                    case Drawing.ShapeTypes.POLYGON:
                                        // A polygon's point count is the byte at +83, and its
                                        // 4-byte points start at +101. Together with the fixed
                                        // size, the cursor advances by points*4 + 18 + 83. For
                                        // example, 3 points move it by 113.
                                        int polyCount = MPPUtility.getByte(memArray, pos + 83);
                                        for (int polyLines = 0; polyLines < polyCount; polyLines++)
                                        {
                                            if (pos + 101 + polyLines * 4 + 4 > memArray.Length)
                                            {
                                                break;
                                            }
                                            point = new MPPPoint(0);
                                            point.X = (short)MPPUtility.getShort(memArray, pos + 101 + polyLines * 4);
                                            point.Y = (short)MPPUtility.getShort(memArray, pos + 101 + polyLines * 4 + 2);
                                            drawing.Coordinates.Add(point);
                                        }
                                        pos = pos + polyCount * 4 + 18;
                                        break;
                                    case Drawing.ShapeTypes.TEXT_BOX:
                                        // A text box's string starts at +112, and its UTF-16
                                        // length plus terminator and 29 bytes are added to the
                                        // fixed record size. For example, "Hi" moves the cursor by
                                        // 35 + 83.
                                        drawing.Text = MPPUtility.getUnicodeString(memArray, pos + 112);
                                        pos = pos + (drawing.Text.Length + 1) * 2 + 29;
                                        break;
                                    case Drawing.ShapeTypes.ARC:
                                        point = new MPPPoint(0);
                                        point.X = (short)MPPUtility.getShort(memArray, pos + 77);
                                        point.Y = (short)MPPUtility.getShort(memArray, pos + 79);
                                        drawing.Coordinates.Add(point);
                                        drawing.Orientation = MPPUtility.getByte(memArray, pos + 83);
                                        // An arc has a single extra orientation byte, so its
                                        // record is 84 bytes in all.
                                        pos = pos + 1;
                                        break;
                                    case Drawing.ShapeTypes.LINE:
                                    case Drawing.ShapeTypes.ARROW:
                                        point = new MPPPoint(0);
                                        point.X = (short)MPPUtility.getShort(memArray, pos + 73);
                                        point.Y = (short)MPPUtility.getShort(memArray, pos + 75);
                                        drawing.Coordinates.Add(point);
                                        point = new MPPPoint(0);
                                        point.X = (short)MPPUtility.getShort(memArray, pos + 77);
                                        point.Y = (short)MPPUtility.getShort(memArray, pos + 79);
                                        drawing.Coordinates.Add(point);
                                        break;
                                    case Drawing.ShapeTypes.OVAL:
                                        point = new MPPPoint(0);
                                        point.X = (short)MPPUtility.getShort(memArray, pos + 77);
                                        point.Y = (short)MPPUtility.getShort(memArray, pos + 79);
                                        drawing.Coordinates.Add(point);
                                        break;
                                    case Drawing.ShapeTypes.RECTANGLE:
                                        point = new MPPPoint(0);
                                        point.X = (short)MPPUtility.getShort(memArray, pos + 73);
                                        point.Y = (short)MPPUtility.getShort(memArray, pos + 75);
                                        drawing.Coordinates.Add(point);
                                        point = new MPPPoint(0);
                                        point.X = (short)MPPUtility.getShort(memArray, pos + 77);
                                        point.Y = (short)MPPUtility.getShort(memArray, pos + 79);
                                        drawing.Coordinates.Add(point);
                                        break;
                                }
                                lv_ViewData.Drawings.Add(drawing);
                                // Every shape advances by the fixed record size. Line, arrow, oval
                                // and rectangle have no tail.
                                pos = pos + lenDrawing;
                            }
                        }
                    }
                }
            }
        }
    }
}
