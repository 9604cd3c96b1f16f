/*
 * Reads the view definitions stored in the project file's CV_iew directory and attaches them to
 * the model. A first pass over the FixedData records builds one ViewData per usable record and
 * hands it to file.addView. A second pass goes over the views in mFile.Views. For each one it
 * fetches a variable block of type 0x06 and splits it into tagged sub-blocks. The settings in
 * those sub-blocks (sort, table, filter, autofilter, progress lines, text and bar styles, per-item
 * formats, timescale, layout, gridlines and timeline XML) are applied to the view named inside the
 * block. The same pass then reads the header, footer and legend texts. A last pass matches drawing
 * lists in Var2Data to the Gantt views queued during the second pass, in queue order.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.poifs.filesystem;
using ValdeTra.Support;
using ValdeTra.Support.Collections;
using System.Diagnostics;
using ValdeTra.Enums;
using ValdeTra.src.schedule;
using ValdeTra.src.schedule.TimelineXmlStructure;
using System.Xml.Serialization;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// This class is used to represent a Microsoft Project MPP14 file.  This
    /// is the native file format for Microsoft Project 2010 and 2013 files. 
    /// Reading different versions of msp will result in different assignmentDataList for new objects and/or existing
    /// properties on existing objects.  So required information may not be found.
    /// The difference between D150 - 2010 or 2013 is not yet clear.
    /// </summary>
    internal partial class MPP14File
    {
        ////**** Views and Tables ****////

        ////CV_Iew Section
        /// <summary>
        /// Reads View Names etc
        /// </summary>
        /// <param name="file"></param>
        /// <param name="projectDir"></param>
        private void process_214_CView(MPPFile file, DirectoryEntry projectDir)
        {
            DocumentInputStream inputStream;
            byte[] data;
            byte[] metaData;
            bool add;
            ViewData viewData;
            bool add2;
            // The locals below are reused as scratch values in every section. offset,
            // explodedIdCount, fimptMax, ocsMax and barRowIndex mean record offset, record size,
            // record count or tag depending on the block being parsed. Always re-read how a
            // section sets them before relying on a value.
            int offset;
            int barRowIndex;
            int barStyleCount;
            int explodedIdCount;
            int fimptMax;
            int ocsMax;

            // task, assignment and resource are shared across sections. They are reset where each
            // owner lookup starts, so a lookup that finds nothing leaves them null rather than
            // holding an earlier row's object.
            Task task = null;
            ResourceAssignment assignment = null;
            Resource resource = null;

            int column;
            int value;
            int field;

            // Every stream used below comes from this one directory. FixedMeta and FixedData give
            // one fixed record per view. VarMeta and Var2Data give variable blocks looked up by
            // view ID and block type.
            DirectoryEntry viewDir = (DirectoryEntry)projectDir.getEntry("CV_iew");
            // The meta stream must be built first because FixedData is constructed from it. The
            // same fixedMeta instance is passed again when the view FixedData is opened a second
            // time.
            FixedMeta fixedMeta = new FixedMeta(new DocumentInputStream((DocumentEntry)viewDir.getEntry("FixedMeta")), 10);
            FixedData fixedData = new FixedData(fixedMeta, new DocumentInputStream((DocumentEntry)viewDir.getEntry("FixedData")));
            // One fixed record is visited per item. Records that fail any of the checks below
            // simply produce no view; nothing is removed later.
            int itemCt = fixedData.ItemCount;
            for (int loop = 0; loop < itemCt; loop++)
            {
                // add2 is reset to true for every record, so a rejection from an unknown screen
                // type does not carry over to the next record.
                add2 = true;
                // The data record and its meta entry are taken at the same index. The two streams
                // must stay aligned for ShowInMenu to belong to the right view.
                data = fixedData.getByteArrayValue(loop);
                metaData = fixedMeta.getByteArrayValue(loop);
                // Records shorter than 112 bytes fall into the empty branch and produce no view.
                // The layout byte at 110 lies inside this minimum.
                if (data.Length < 112)
                {
                }
                else
                {

                    // A record whose first meta byte equals 2 is passed over before any field is
                    // read, so it never becomes a view.
                    if (metaData[0] == 2)
                    {
                        continue;
                    }
                    viewData = new ViewData();
                    // Layout is decided first because it selects between the single-view screen
                    // type mapping and the combination-view path further down.
                    viewData.Layout = (ViewData.LayoutType)MPPUtility.getByte(data, 110);
                    // The int at offset 0 becomes the view ID. The later per-view Var2Data lookups
                    // use this ID as the key.
                    viewData.ID = MPPUtility.getInt(data, 0);
                    // The name is a Unicode string starting at byte 4, passed through RemoveAmp
                    // before being stored and compared.
                    viewData.Name = MPPUtility.RemoveAmp(MPPUtility.getUnicodeString(data, 4));
                    // Records with an empty name are dropped here, so no nameless view ever
                    // reaches file.addView.
                    if (viewData.Name == string.Empty) continue;
                    // ShowInMenu is bit 3 of meta byte 8. For example, a byte of 0x0C gives true
                    // and 0x04 gives false.
                    viewData.ShowInMenu = (MPPUtility.getByte(metaData, 8) & 8) != 0;
                    viewData.Guid = MPPUtility.GetGUID(data, 122);
                    // Views whose name starts with this prefix are not registered. Instead, views
                    // whose English name later reads "hcv" are paired with entries from
                    // file.customGanttPlaceholders.
                    if (viewData.Name.StartsWith("Custom Gantt Placeholder"))
                    {
                        continue;
                    }

                    // Only single views get a screen type from byte 112. That type also decides
                    // whether the view lists tasks or resources.
                    if (viewData.Layout == ViewData.LayoutType.SingleView)
                    {
                        viewData.ScreenType = (ScreenTypes)MPPUtility.getByte(data, 112);
                        // Task-oriented screens set ItemsType to TASK and resource screens set it
                        // to RESOURCE. Any other screen type clears add2, so the record is not
                        // registered.
                        switch (viewData.ScreenType)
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
                            case ScreenTypes.TASK_BOARD:
                                viewData.ItemsType = ClassType.TASK;
                                break;
                            case ScreenTypes.RESOURCE_FORM:
                            case ScreenTypes.RESOURCE_SHEET:
                            case ScreenTypes.RESOURCE_GRAPH:
                            case ScreenTypes.TEAM_PLANNER:
                            case ScreenTypes.RESOURCE_NAME_FORM:
                            case ScreenTypes.RESOURCE_USAGE:
                                viewData.ItemsType = ClassType.RESOURCE;
                                break;
                            default:
                                // Rejecting here keeps unsupported single-view screens out of the
                                // views collection. Later passes therefore never meet a view with
                                // no ItemsType decided.
                                add2 = false;
                                break;

                        }
                    }
                    else
                    {
                        // The combination view with this exact name is skipped. Every other
                        // combination view is stored with screen type COMBINATION_VIEW and no
                        // ItemsType set here.
                        if (viewData.Name == "Gantt with Timeline") continue;
                        viewData.ScreenType = ScreenTypes.COMBINATION_VIEW;
                    }

                    if (add2)
                    {
                        // Only records that passed the name, placeholder and screen type checks
                        // are registered.
                        file.addView(viewData);
                    }
                }
            }

            //View Filed
            viewDir = (DirectoryEntry)projectDir.getEntry("CV_iew");
            FixedData viewFixedData = new FixedData(fixedMeta, new DocumentInputStream((DocumentEntry)viewDir.getEntry("FixedData")));
            // VarMeta (read with the fixed argument 12) indexes Var2Data. Together they serve the
            // getArray(viewID, blockType) lookups in the second pass and the m_map walk in the
            // drawing pass.
            VarMeta viewVarMeta = new VarMeta(new DocumentInputStream((DocumentEntry)viewDir.getEntry("VarMeta")), 12);
            Var2Data viewVarData = new Var2Data(viewVarMeta, new DocumentInputStream((DocumentEntry)viewDir.getEntry("Var2Data")));
            // The whole Var2Data stream is also read as one raw array. It is used only for the
            // project-level display flags just below.
            inputStream = new DocumentInputStream((DocumentEntry)viewDir.getEntry("Var2Data"));
            data = new byte[inputStream.Length];
            inputStream.Read(data, 0, data.Length);
            // The flags are read only when the raw stream is longer than 64 bytes. Byte 62 carries
            // them: bit 0 ShowSummaryTasks, bit 1 IndentName, bit 2 ShowOutlineNumber, bit 3
            // ShowOutlineSymbol. For example, 0x05 turns summary tasks and outline numbers on and
            // the other two off.
            if (data.Length > 64)
            {
                file.ProjectHeader.IndentName = ((data[62] & 2) == 2);
                // ShowOutlineNumber can be overwritten later by the sort sub-block of the view
                // named "Gantt Chart" when the file is from 2013.
                file.ProjectHeader.ShowOutlineNumber = ((data[62] & 4) == 4);
                file.ProjectHeader.ShowOutlineSymbol = ((data[62] & 8) == 8);
                file.ProjectHeader.ShowSummaryTasks = ((data[62] & 1) == 1);
            }

            // These two lists grow in step: a Gantt view that has drawings, and the drawing count
            // it declared. The final pass consumes them by a shared index, so entries must only
            // ever be added in pairs.
            ArrayList exploded_List = new ArrayList();
            ArrayList exploded_count_List = new ArrayList();
            int blockLength;
            int exploded_count_List_Index;
            blockLength = 0;
            // zoominfo carries the timeline zoom level from the timescale section to the timeline
            // XML section of the same view. It is reset to null at the start of every view.
            Velvario.Views.Timeline.SharedModels.Models.ZoomlLevel zoominfo;
            // Each registered view is visited once. Settings found in its type 0x06 block may be
            // written to another view, showView, and not to viewData1 itself.
            foreach (ViewData viewData1 in mFile.Views.Values)
            {
                zoominfo = null;
                // Block type 0x06 holds the tagged settings. When a view has none, parsing moves
                // straight on to the header and footer block.
                data = viewVarData.getArray(viewData1.ID, 0x06);
                if (data != null)
                {

                    //GetViewID from ID
                    value = MPPUtility.getShort(data, 29);
                    // The short at byte 29 is a view ID. The view it resolves to, showView,
                    // receives most of the settings. The English name, the placeholder pairing and
                    // the header and footer texts stay on viewData1.
                    ViewData showView = file.GetViewByID(value);
                    // Blocks under 100 bytes or pointing at an unknown view end this iteration
                    // with continue. That also skips the header and footer read for this view.
                    if (data.Length < 100)
                    {
                        continue;
                    }
                    if (showView == null)
                    {
                        continue;
                    }
                    // value now holds the target view's screen type as an int. Later switches cast
                    // it back, so they follow showView's type and not viewData1's.
                    value = (int)showView.ScreenType;


                    // The SortedList maps a tag to its payload bytes. Each section below checks
                    // for its own tag and ignores any tag it does not know.
                    SortedList items = new SortedList();
                    offset = 0x10;
                    // Sub-blocks start at byte 16. Each has a 12-byte header (payload length, tag,
                    // block type) followed by the payload. The loop stops once 12 or fewer bytes
                    // remain after the current offset.
                    while (offset < data.Length - 12)
                    {
                        fimptMax = MPPUtility.getInt(data, offset);
                        ocsMax = MPPUtility.getInt(data, offset + 4);
                        int blockType = MPPUtility.getInt(data, offset + 8);
                        // Odd lengths are rounded up to the next even number, so the next header
                        // starts on a 2-byte boundary. For example, a 7-byte payload at offset 28
                        // moves the next header to offset 36. A negative odd length keeps its sign
                        // under C# remainder and is caught by the check below.
                        if ((fimptMax % 2) == 1)
                        {
                            ++fimptMax;
                        }
                        offset += 12;
                        //Check Count

                        if (offset + fimptMax > data.Length || fimptMax < 0)
                        {
                            break;
                        }

                        metaData = new byte[fimptMax];
                        Buffer.BlockCopy(data, offset, metaData, 0, fimptMax);
                        offset += fimptMax;
                        // When a tag repeats, only its first payload is stored.
                        if (!items.Contains(ocsMax)) items.Add(ocsMax, metaData);
                    }
                    // This tag supplies the English name. A view whose English name is "hcv" is
                    // paired with the first placeholder not yet used, so each placeholder is
                    // handed out at most once. When all are used, no pairing is recorded.
                    if (items.Contains(574619690))
                    {
                        byte[] tmpData = (byte[])items[574619690];
                        viewData1.EnglishName = MPPUtility.RemoveAmp(MPPUtility.getUnicodeString(tmpData));
                        if (viewData1.EnglishName == "hcv")
                        {
                            MPPFile.CustomGanttPlaceholder customGanttPlaceHolder = file.customGanttPlaceholders
                            .Where(p => !file.UsedCustomGanttPlaceholders.ContainsValue(p))
                            .FirstOrDefault();
                            if (customGanttPlaceHolder != null)
                            {
                                file.UsedCustomGanttPlaceholders.Add(viewData1, customGanttPlaceHolder);
                            }
                        }
                    }

                    // This sub-block holds sort and display settings for showView. Byte 26 equal
                    // to 1 keeps the outline structure, and any nonzero byte 7 enables
                    // HighlightFilter.
                    if (items.Contains(574619655))
                    {
                        byte[] tmpData = (byte[])items[574619655];
                        showView.Sort.KeepOutlineStructure = (MPPUtility.getByte(tmpData, 26) == 1);
                        showView.HighlightFilter = Convert.ToBoolean(tmpData[7]);

                        if (tmpData.Length > 34)
                        {
                            /*
                             * 25?: Left/Center Table Title Alignment  
                             * 27?: Bottom Table Title Alignment  
                             * 33?: Left/Center Table LineWrap    
                             * 34?: Bottom Table LineWrap  
                             */
                            int[] unknown = new int[] {
                            MPPUtility.getByte(tmpData, 25),
                            MPPUtility.getByte(tmpData, 32),
                            MPPUtility.getByte(tmpData, 33),		//33
                            MPPUtility.getByte(tmpData, 34)		//34
                        };

                        }

                        // Three sort keys are stored 6 bytes apart. Each has a field short at 8,
                        // 14 or 20 and an ascending byte 4 bytes after it. Field values pass
                        // through SwitchScheduled. The length guard makes sure byte 24, the last
                        // flag read, exists.
                        if (tmpData.Length > 24)
                        {
                            showView.Sort_Criteria_1 = SwitchScheduled(MPPUtility.getShort(tmpData, 8));
                            showView.Sort_Criteria_1_Ascending = MPPUtility.getByte(tmpData, 12) == 1;
                            showView.Sort_Criteria_2 = SwitchScheduled(MPPUtility.getShort(tmpData, 14));
                            showView.Sort_Criteria_2_Ascending = MPPUtility.getByte(tmpData, 18) == 1;
                            showView.Sort_Criteria_3 = SwitchScheduled(MPPUtility.getShort(tmpData, 20));
                            showView.Sort_Criteria_3_Ascending = MPPUtility.getByte(tmpData, 24) == 1;
                        }

                        if (tmpData.Length > 35)
                        {

                            showView.Split = MPPUtility.getShort(tmpData, 35);
                        }

                        /*
                         * 30: Show Summary Tasks = Bit0
                         */
                        if (tmpData.Length > 30 && mFile.IsFrom2013)
                        {
                            if (showView.ScreenType == ScreenTypes.GANTT_CHART ||
                                showView.ScreenType == ScreenTypes.TASK_SHEET)
                                showView.ShowSummaryTasks = (tmpData[30] & 0x01) == 0x01;
                            if (showView.Name == "Gantt Chart")
                                file.ProjectHeader.ShowOutlineNumber = (tmpData[30] & 0x04) == 0x04; //Bit 2
                        }
                    }

                    // Task form views never take page setup from this tag. All other screen types
                    // do when the tag is present.
                    bool showView_isNotTaskForm = !(showView.ScreenType == ScreenTypes.TASK_FORM);
                    if (items.Contains(574619657) & showView_isNotTaskForm)
                    {                        //1000 twips are 1 millimeter
                        data = (byte[])items[574619657];

                        /*
                         * 16:LegendWidthInFile  
                         * 24:FixedUnits Byte(Bit0: 0: millimeter 1: twip)
                         */
                        double factor = ((MPPUtility.getByte(data, 23) & 1) == 0) ? 1000.0 : 2540.0;
                        // The width is the int at byte 16 divided by a factor chosen by bit 0 of
                        // byte 23: 1000 when the bit is clear, 2540 when it is set. For example, a
                        // raw value of 50800 gives 50.8 or 20.0.
                        showView.LegendWidth = MPPUtility.getInt(data, 16) / factor;
                        // LegendType keeps only the low two bits of byte 24, so it is always in
                        // the range 0 to 3.
                        showView.LegendType = (LegendType)(MPPUtility.getByte(data, 24) & 3);
                        showView.LegendBarLabelsColor = MPPColors.GetColor(MPPUtility.getByte(data, 718));
                        // The legend label font uses the font ID at byte 716 and style bits at
                        // byte 719: bit 0 bold, bit 1 italic, bit 2 underline. For example, 0x05
                        // gives Bold and Underline.
                        var fontId = MPPUtility.getByte(data, 716);
                        var style = MPPUtility.getByte(data, 719);
                        MPPFontStyle mppFontStyle = MPPFontStyle.Regular;
                        if ((style & 0x01) != 0)
                            mppFontStyle |= MPPFontStyle.Bold;

                        if ((style & 0x02) != 0)
                            mppFontStyle |= MPPFontStyle.Italic;

                        if ((style & 0x04) != 0)
                            mppFontStyle |= MPPFontStyle.Underline;

                        // When the font table yields null for the ID, the font falls back to Arial
                        // at 8 points. The style bits are still applied.
                        string fontName = file.MPPFonts[fontId] != null ? ((MPPFont)file.MPPFonts[fontId]).Name : "Arial";
                        float fontSize = file.MPPFonts[fontId] != null ? ((MPPFont)file.MPPFonts[fontId]).Size : 8.0f;
                        showView.LegendBarLabelsFont = MPPFont.Get(fontName, fontSize, mppFontStyle);

                        /*
                         *   26: Fit to page: 
                         *       Bit0: Landscape: 0 
                         *             Portrait:  1 
                         */
                        showView.IsLandscape = (MPPUtility.getByte(data, 26) & 0x01) == 0;
                        // The paper size is kept as the raw short at byte 964. No mapping is
                        // applied here.
                        showView.PaperSizeRawKind = MPPUtility.getShort(data, 964);
                        showView.BordersAroundEveryPage = (MPPUtility.getByte(data, 25) > 0);
                        showView.PrintFirstXColumns = MPPUtility.getByte(data, 32);
                        showView.PrintAllSheetColumns = MPPUtility.getByte(data, 28) != 0;
                        showView.PrintFirstColumns = MPPUtility.getByte(data, 29) != 0;
                        showView.PrintBlankPages = MPPUtility.getByte(data, 30) != 0;
                        showView.PrintNotes = MPPUtility.getByte(data, 31) != 0;

                        // Calendar views read months per page and additional-task options from
                        // bytes 40 to 42. Every other screen type reads adjust and fit-to-pages
                        // values instead.
                        switch (showView.ScreenType)
                        {
                            case ScreenTypes.CALENDAR:
                                showView.PrintMonthsPerPage = MPPUtility.getByte(data, 42);
                                // Bit 6 (value 64) of byte 40 prints the calendar title and bit 7
                                // (value 128) prints additional tasks. The bit list below
                                // describes the rest of that byte.
                                showView.PrintCalendarTitle = (MPPUtility.getByte(data, 40) & 64) == 64;
                                showView.PrintAdditionalTasks = (MPPUtility.getByte(data, 40) & 128) == 128;
                                showView.PrintAdditionalType = (Enums.PrintEnums.AdditionalType)MPPUtility.getByte(data, 41);

                                /// 	(1 Byte(s), Bit0      ): Bordered/Every Page
                                /// 	(1 Byte(s), Bit1      ): Bordered/FirstLast
                                /// 	(1 Byte(s), Bit2      ): Bordered/Outside
                                /// 	(1 Byte(s), Bit3      ): PrintBlankPages
                                /// 	(1 Byte(s), Bit4      ): Fit To X By Y
                                /// 	(1 Byte(s), Bit5      ): Adjust
                                /// 	(1 Byte(s), Bit6      ): Monthly Calendar
                                /// 	(1 Byte(s), Bit7      ): Additional Days
                                break;
                            default:
                                // AdjustTo is the percentage-style int at byte 38.
                                // IsScaledToAdjust is true when bit 0 of byte 27 is clear.
                                // Otherwise the fit values at bytes 34 and 36 give the page
                                // counts.
                                showView.AdjustTo = MPPUtility.getInt(data, 38);
                                showView.IsScaledToAdjust = (MPPUtility.getByte(data, 27) & 0x01) == 0;
                                showView.FitToXPagesWide = MPPUtility.getShort(data, 34);
                                showView.FitByYTall = MPPUtility.getShort(data, 36);
                                break;
                        }

                    }

                    // The same string means the table name for a single view and the top pane view
                    // name for a combination view.
                    if (items.Contains(574619658))
                    {
                        data = (byte[])items[574619658];
                        string result = MPPUtility.RemoveAmp(MPPUtility.getUnicodeString(data));
                        if (showView.Layout == ViewData.LayoutType.SingleView)
                        {
                            showView.TableName = result;
                        }
                        else
                        { 
                            showView.ViewTop = result;
                        }
                    }
                    // This tag holds the column autofilters. The short at byte 8 gives the number
                    // of column entries, and entries start at byte 16. A fresh AutoFilter replaces
                    // any earlier one on showView.
                    if (items.Contains(574619669))
                    {
                        ColumnAutoFilter filter = null;
                        AutoFilterValue test = null;
                        AutoFilterListItem andOr = null;
                        AutoFilter.ColumnTypes columnType = AutoFilter.ColumnTypes.NONE;

                        data = (byte[])items[574619669];
                        showView.AutoFilter = new AutoFilter(mFile);

                        offset = 8;
                        explodedIdCount = MPPUtility.getShort(data, offset);
                        offset = 16;
                        // Each entry starts with a field short, and 4 bytes later a length short.
                        // Parsing stops at the first entry that would run past the block or whose
                        // length is under 16.
                        for (int cp = 0; cp < explodedIdCount; ++cp)
                        {
                            if (offset < 0 || offset + 8 > data.Length)
                            {
                                break;
                            }
                            field = MPPUtility.getShort(data, offset);
                            // In task views the field number passes through SwitchScheduled before
                            // it is used to build values and filters.
                            if (showView.ItemsType == ClassType.TASK) field = SwitchScheduled(field);
                            offset += 4;
                            fimptMax = MPPUtility.getShort(data, offset);
                            if (fimptMax < 16 || offset + fimptMax > data.Length)
                            {
                                break;
                            }
                            byte[] filterByteArray = new byte[fimptMax];

                            ocsMax = MPPUtility.getByte(data, offset + 4);
                            // ocsMax is fixed at 2 after the read. The generic-tag list items and
                            // the case 2 branch after the token loop are therefore the paths
                            // taken.
                            ocsMax = 2;

                            // The payload copied to filterByteArray starts 8 bytes after the
                            // length short, and its last 8 bytes stay zero. The entry offset moves
                            // by the length minus 4. For example, an entry at 16 with length 96
                            // leaves offset at 112, where the next field short is.
                            Buffer.BlockCopy(data, offset + 8, filterByteArray, 0, fimptMax - 8);
                            offset += fimptMax - 4;

                            // The payload holds valueCount tokens of 36 bytes starting at byte 20,
                            // followed by a string area. The token loop also stops when the next
                            // token would overrun. For example, a 100-byte payload allows at most
                            // 2 tokens, since a third would need 128 bytes.
                            int valueCount = MPPUtility.getShort(filterByteArray, 14);
                            barRowIndex = 20;
                            fimptMax = 36;

                            for (barStyleCount = 0; barStyleCount < valueCount && barRowIndex + (barStyleCount + 1) * fimptMax <= filterByteArray.Length; ++barStyleCount)
                            {
                                // The token's first short classifies it: 1000 and up is a test, 25
                                // to 28 is an and/or link, 0 and 1 are values. A 7 is a field name
                                // or values depending on the short 4 bytes later. Anything else is
                                // NONE and is ignored.
                                column = MPPUtility.getShort(filterByteArray, barRowIndex + barStyleCount * fimptMax);
                                columnType = AutoFilter.ColumnTypes.NONE;
                                if (column >= 1000) columnType = AutoFilter.ColumnTypes.TEST;
                                if (column == 7)
                                {
                                    int value2 = MPPUtility.getShort(filterByteArray, barRowIndex + barStyleCount * fimptMax + 4);
                                    if (value2 == 3) columnType = AutoFilter.ColumnTypes.FIELD_NAME;
                                    if (value2 == 4) columnType = AutoFilter.ColumnTypes.VALUES;
                                }
                                if (column >= 25 && column <= 28) columnType = AutoFilter.ColumnTypes.AND_OR;
                                if (column >= 0 && column <= 1) columnType = AutoFilter.ColumnTypes.VALUES;

                                switch (columnType)
                                {
                                    // An and/or token starts a new list item whose AndOr takes the
                                    // raw column value, 25 to 28.
                                    case AutoFilter.ColumnTypes.AND_OR:
                                        if (ocsMax == 2)
                                            andOr = new AutoFilterListItemGenericTag(mFile, AutoFilterListItemGenericTag.GenericInformationTypes.Custom);
                                        else
                                            andOr = new AutoFilterListItemValueTag();
                                        andOr.AndOr = (AutoFilter.AndOrEnum)column;
                                        break;
                                    case AutoFilter.ColumnTypes.TEST:
                                        // A test token starts a new test and list item, unless the
                                        // current test still has FilterType NONE under a
                                        // non-default AndOr. The new test is added to its new list
                                        // item. The token's column value then becomes the filter
                                        // type.
                                        if (!(test != null && test.FilterType == AutoFilter.FilterType.FilterTypesEnum.NONE) || andOr.AndOr == AutoFilter.AndOrEnum.DEFAULT)
                                        {
                                            test = new AutoFilterValue();
                                            if (ocsMax == 2)
                                                andOr = new AutoFilterListItemGenericTag(mFile, AutoFilterListItemGenericTag.GenericInformationTypes.Custom);
                                            else
                                                andOr = new AutoFilterListItemValueTag();
                                            andOr.Add(test);
                                        }
                                        test.FilterType = (AutoFilter.FilterType.FilterTypesEnum)column;
                                        break;
                                    case AutoFilter.ColumnTypes.FIELD_NAME:
                                        break;
                                    case AutoFilter.ColumnTypes.VALUES:
                                        // A value token records its ValueType, then decodes the
                                        // value according to that type. Every value found is
                                        // attached to the current test.
                                        test.ValueType = (AutoFilterValue.ValueEnum)column;

                                        object autoFilterValue = null;
                                        switch (test.ValueType)
                                        {
                                            case AutoFilterValue.ValueEnum.READ:
                                                // Read-type strings are located in the string area
                                                // after all tokens. Their start is 20 + valueCount ×
                                                // 36 plus the short at token byte 30. For example, 3
                                                // tokens and an offset of 10 give byte 138.
                                                int uniqueIdOffset = MPPUtility.getShort(filterByteArray, barRowIndex + barStyleCount * fimptMax + 30);

                                                autoFilterValue = MPPUtility.getUnicodeString(filterByteArray, barRowIndex + valueCount * fimptMax + uniqueIdOffset);
                                                test.DataType = (AutoFilterValue.DataTypes)MPPUtility.getShort(filterByteArray, barRowIndex + barStyleCount * fimptMax + 8);
                                                break;
                                            case AutoFilterValue.ValueEnum.FIELD:
                                                // A field reference stores the referenced field
                                                // number (token byte 8) as the item's value, without
                                                // conversion through MPPField.
                                                test.Add(new AutoFilterItemValue(null, MPPUtility.getShort(filterByteArray, barRowIndex + barStyleCount * fimptMax + 8), field, showView.ItemsType));
                                                break;
                                            case AutoFilterValue.ValueEnum.VALUE:
                                                // Equals-array values are not in the token. They
                                                // follow the entry and are read after the token
                                                // loop.
                                                if (test.FilterType == AutoFilter.FilterType.FilterTypesEnum.EQUALS_ARRAY)
                                                {
                                                    break;
                                                }

                                                // The data type at token byte 8 picks the decoder
                                                // for the value at token byte 14. Work values are
                                                // floored and percents become their decimal text.
                                                // Strings come from the string area.
                                                test.DataType = (AutoFilterValue.DataTypes)MPPUtility.getShort(filterByteArray, barRowIndex + barStyleCount * fimptMax + 8);
                                                switch (test.DataType)
                                                {
                                                    case AutoFilterValue.DataTypes.BOOL:
                                                        autoFilterValue = MPPUtility.getByte(filterByteArray, barRowIndex + barStyleCount * fimptMax + 14);
                                                        break;
                                                    case AutoFilterValue.DataTypes.COST:
                                                        autoFilterValue = MPPUtility.getDouble(filterByteArray, barRowIndex + barStyleCount * fimptMax + 14);
                                                        break;
                                                    case AutoFilterValue.DataTypes.TIME:
                                                    case AutoFilterValue.DataTypes.DATE:
                                                        autoFilterValue = MPPUtility.getDate2(filterByteArray, barRowIndex + barStyleCount * fimptMax + 14);
                                                        break;
                                                    case AutoFilterValue.DataTypes.WORK:
                                                        autoFilterValue = Math.Floor(MPPUtility.getDouble(filterByteArray, barRowIndex + barStyleCount * fimptMax + 14));
                                                        break;
                                                    case AutoFilterValue.DataTypes.DURATION:
                                                        autoFilterValue = MPPUtility.getInt(filterByteArray, barRowIndex + barStyleCount * fimptMax + 14);
                                                        break;
                                                    case AutoFilterValue.DataTypes.ENUMERATION:
                                                    case AutoFilterValue.DataTypes.SHORT:
                                                        autoFilterValue = MPPUtility.getShort(filterByteArray, barRowIndex + barStyleCount * fimptMax + 14);
                                                        break;
                                                    case AutoFilterValue.DataTypes.PERCENT:
                                                        int value2 = MPPUtility.getShort(filterByteArray, barRowIndex + barStyleCount * fimptMax + 14);
                                                        autoFilterValue = value2.ToString();
                                                        break;
                                                    case AutoFilterValue.DataTypes.STRING:
                                                        int uniqueIdOffset2 = MPPUtility.getShort(filterByteArray, barRowIndex + barStyleCount * fimptMax + 26);
                                                        // A string offset equal to 0xFFFF marks an empty
                                                        // value. Any other offset is added to the start of
                                                        // the string area, as for read-type strings.
                                                        if (uniqueIdOffset2 != 0xFFFF /* -1 */)
                                                            autoFilterValue = MPPUtility.getUnicodeString(filterByteArray, barRowIndex + valueCount * fimptMax + uniqueIdOffset2);
                                                        else
                                                            autoFilterValue = "";
                                                        break;
                                                    default:
                                                        autoFilterValue = MPPUtility.getShort(filterByteArray, barRowIndex + barStyleCount * fimptMax + 14);
                                                        break;
                                                }

                                                break;
                                        }
                                        // Decoded values are converted by MPPField.CreateField for
                                        // the item type and field before being attached. A value
                                        // left null, such as an unknown value type, adds nothing.
                                        if (autoFilterValue != null)
                                        {
                                            autoFilterValue = MPPField.CreateField(mFile, showView.ItemsType, field, autoFilterValue);
                                            test.Add(new AutoFilterItemValue(null, autoFilterValue, field, showView.ItemsType));
                                        }

                                        break;
                                }
                            }
                            switch (ocsMax)
                            {
                                case 2:
                                    // For an equals-array test, a count short at the current
                                    // offset is followed by typed elements. Types 2, 5, 19 and
                                    // unknown types take 10 bytes each. Type 8 is a string after a
                                    // 10-byte header and advances by (length + 1) × 2. The loop
                                    // ends early once fewer than 10 bytes remain.
                                    if (test.FilterType == AutoFilter.FilterType.FilterTypesEnum.EQUALS_ARRAY)
                                    {
                                        int multiCt = MPPUtility.getShort(data, offset);
                                        offset += 2;
                                        ArrayList values2 = new ArrayList();
                                        for (int cs = 0; cs < multiCt && offset + 10 <= data.Length; ++cs)
                                        {
                                            int elemMax = MPPUtility.getShort(data, offset);
                                            object value3 = null;
                                            switch (elemMax)
                                            {
                                                case 2:
                                                    value3 = MPPUtility.getShort(data, offset + 2);
                                                    offset += 10;
                                                    break;
                                                case 5:
                                                    value3 = MPPUtility.getDouble(data, offset + 2);
                                                    offset += 10;
                                                    break;
                                                case 19:
                                                    // A type 19 element is read as a long and cast to a
                                                    // 32-bit int before conversion.
                                                    int vInt = (Int32)MPPUtility.getLong(data, offset + 2);

                                                    value3 = vInt;
                                                    offset += 10;
                                                    break;
                                                case 8:
                                                    offset += 10;
                                                    value3 = MPPUtility.getUnicodeString(data, offset);
                                                    // Addition binds tighter than the shift, so this
                                                    // adds (length + 1) × 2. For example, "Yes" advances
                                                    // the offset by 8 bytes, the string plus its
                                                    // terminator.
                                                    offset += ((String)value3).Length + 1 << 1;
                                                    break;
                                                default:
                                                    value3 = MPPUtility.getShort(data, offset + 2);
                                                    offset += 10;
                                                    break;
                                            }
                                            if (value3 != null)
                                            {
                                                value3 = MPPField.CreateField14(mFile, showView.ItemsType, field, value3);
                                                values2.Add(value3);
                                            }
                                        }
                                        // All array elements go into a single value item holding
                                        // the whole ArrayList, so the filter sees them as one set.
                                        test.Add(new AutoFilterItemValue(null, values2, field, showView.ItemsType));

                                        filter = new ColumnAutoFilter(mFile, andOr, field, showView.ItemsType, showView.ScreenType);

                                        // Filters are stored under the FieldType computed by
                                        // ColumnAutoFilter. This may differ from the raw field
                                        // number read from the entry.
                                        showView.AutoFilter.AddColumn(filter.FieldType, filter);

                                    }
                                    else
                                    {
                                        filter = new ColumnAutoFilter(mFile, andOr, field, showView.ItemsType, showView.ScreenType);

                                        showView.AutoFilter.AddColumn(filter.FieldType, filter);
                                    }

                                    break;
                                // For 255, a filter object is built but not added to the
                                // AutoFilter. The default case builds one with a specific list
                                // item from AutoFilterListSpecific and does not add it either.
                                case 255:
                                    filter = new ColumnAutoFilter(mFile, andOr, field, showView.ItemsType, showView.ScreenType);
                                    break;
                                default:
                                    filter = new ColumnAutoFilter(mFile, null, field, showView.ItemsType, showView.ScreenType);

                                    ((ColumnAutoFilter)filter).SelectedItem = AutoFilterListItemValueTag.AutoFilterListSpecific(mFile, ocsMax, field, showView.ItemsType);
                                    break;
                            }
                        }

                    }
                    // The progress line settings are spread over fixed byte positions, mostly 2
                    // bytes apart. A fresh ProgressLines object replaces any earlier one on
                    // showView.
                    if (items.Contains(574619671))
                    { //ProgressTemplate
                        data = (byte[])items[574619671];
                        showView.ProgressLines = new ProgressLines(mFile);

                        showView.ProgressLines.ProgressLinesAlwaysDisplayCurrent.Status = (MPPUtility.getByte(data, 0) == 1);
                        showView.ProgressLines.ProgressLinesAlwaysDisplayCurrent.Value = (ProgressLinesAlwaysDisplayCurrent.ValueEnum)MPPUtility.getByte(data, 2);
                        showView.ProgressLines.ProgressLinesRecurringInterval.Status = (MPPUtility.getByte(data, 4) == 1);
                        showView.ProgressLines.ProgressLinesRecurringInterval.Value = (ProgressLinesRecurringIntervals.RecurringValueEnum)MPPUtility.getByte(data, 6);
                        showView.ProgressLines.ProgressLinesRecurringInterval.IntervalDaily.Every = (ProgressLinesRecurringIntervals.EveryEnum)MPPUtility.getByte(data, 8);
                        showView.ProgressLines.ProgressLinesRecurringInterval.IntervalDaily.Day = (ProgressLinesRecurringIntervals.RecurringDaily.RecurringDailyEnum)MPPUtility.getByte(data, 10);
                        showView.ProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Every = (ProgressLinesRecurringIntervals.EveryEnum)MPPUtility.getByte(data, 12);
                        showView.ProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Sun = (MPPUtility.getByte(data, 14) == 1);
                        showView.ProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Mon = (MPPUtility.getByte(data, 16) == 1);
                        showView.ProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Tue = (MPPUtility.getByte(data, 18) == 1);
                        showView.ProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Wed = (MPPUtility.getByte(data, 20) == 1);
                        showView.ProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Thu = (MPPUtility.getByte(data, 22) == 1);
                        showView.ProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Fri = (MPPUtility.getByte(data, 24) == 1);
                        showView.ProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Sat = (MPPUtility.getByte(data, 26) == 1);
                        showView.ProgressLines.ProgressLinesRecurringInterval.IntervalMonthly.Value = (ProgressLinesRecurringIntervals.RecurringMonthly.ValueEnum)MPPUtility.getByte(data, 32);
                        showView.ProgressLines.ProgressLinesRecurringInterval.IntervalMonthly.DayEvery = (ProgressLinesRecurringIntervals.EveryEnum)MPPUtility.getByte(data, 28);
                        showView.ProgressLines.ProgressLinesRecurringInterval.IntervalMonthly.Every = (ProgressLinesRecurringIntervals.EveryEnum)MPPUtility.getByte(data, 30);
                        showView.ProgressLines.ProgressLinesRecurringInterval.IntervalMonthly.DayValue = MPPUtility.getByte(data, 34);
                        showView.ProgressLines.ProgressLinesRecurringInterval.IntervalMonthly.Type = (ProgressLinesRecurringIntervals.RecurringMonthly.TypeEnum)MPPUtility.getByte(data, 36);
                        // A byte 40 equal to 1 selects FIRST. Any other value, including 0,
                        // selects LAST.
                        if (MPPUtility.getByte(data, 40) == 1)
                            showView.ProgressLines.ProgressLinesRecurringInterval.IntervalMonthly.When = ProgressLinesRecurringIntervals.RecurringMonthly.WhenEnum.FIRST;
                        else
                            showView.ProgressLines.ProgressLinesRecurringInterval.IntervalMonthly.When = ProgressLinesRecurringIntervals.RecurringMonthly.WhenEnum.LAST;
                        showView.ProgressLines.ProgressLinesRecurringInterval.BeginAt.Begin = (ProgressLinesRecurringIntervals.RecurringBeginAt.ValueEnum)MPPUtility.getByte(data, 44);
                        // The project start date comes from the project header and not from this
                        // block. Only the custom begin date is read from byte 46.
                        showView.ProgressLines.ProgressLinesRecurringInterval.BeginAt.DateProjectStart = mFile.ProjectHeader.StartDate;
                        showView.ProgressLines.ProgressLinesRecurringInterval.BeginAt.DateCustom = MPPUtility.getDate(data, 46);
                        showView.ProgressLines.ProgressLinesDateList.Status = (MPPUtility.getByte(data, 48) == 1);
                        showView.ProgressLines.ProgressLinesRelationTo.Value = (ProgressLinesRelationTo.ValueEnum)MPPUtility.getByte(data, 52);
                        // The date count is the byte at 50, and dates sit 2 bytes apart from byte
                        // 144. The list is created only when at least one date exists, so a count
                        // of 0 leaves List null.
                        for (int cs = 0; cs < MPPUtility.getByte(data, 50); ++cs)
                        {
                            if (showView.ProgressLines.ProgressLinesDateList.List == null) showView.ProgressLines.ProgressLinesDateList.List = new ArrayList();
                            showView.ProgressLines.ProgressLinesDateList.List.Add(MPPUtility.getDate(data, 144 + cs * 2));
                        }
                        showView.ProgressLines.ProgressLinesType.Type = (ProgressLinesType.TypeEnum)MPPUtility.getByte(data, 54);
                        int currentLineColor = MPPUtility.getInt(data, 92);
                        showView.ProgressLines.ProgressLinesLineStyle.LineColorCurrent = currentLineColor;
                        showView.ProgressLines.ProgressLinesLineStyle.LineTypeCurrent = (ProgressLinesLineStyle.LineDashStyleEnum)MPPUtility.getByte(data, 104);
                        int currentLinePoint = MPPUtility.getInt(data, 105);
                        showView.ProgressLines.ProgressLinesLineStyle.LinePointColorCurrent = currentLinePoint;
                        /*
                         * Yes it is true the 84-107 section can get overwritten by other data.  
                         * You need to check the point types as well.  
                         */
                        showView.ProgressLines.ProgressLinesLineStyle.LinePointShapeCurrent = MPPUtility.getByte(data, 117);
                        // Point shapes are clamped in two steps, and the order matters. Values
                        // above 22 become 0, then 21 and 22 become 11. For example, 25 becomes 0,
                        // 21 becomes 11 and 20 stays.
                        if (showView.ProgressLines.ProgressLinesLineStyle.LinePointShapeCurrent > 22) showView.ProgressLines.ProgressLinesLineStyle.LinePointShapeCurrent = 0;
                        if (showView.ProgressLines.ProgressLinesLineStyle.LinePointShapeCurrent > 20) showView.ProgressLines.ProgressLinesLineStyle.LinePointShapeCurrent = 11;

                        int allLineColor = MPPUtility.getInt(data, 118);
                        showView.ProgressLines.ProgressLinesLineStyle.LineColorAllOther = allLineColor;
                        showView.ProgressLines.ProgressLinesLineStyle.LineTypeAllOther = (ProgressLinesLineStyle.LineDashStyleEnum)MPPUtility.getByte(data, 130);
                        // The point colour for all other lines comes from byte 99. That range
                        // overlaps the current-line bytes, as the note above says.
                        int allLinePoint = MPPUtility.getInt(data, 99);
                        showView.ProgressLines.ProgressLinesLineStyle.LinePointColorAllOther = allLinePoint;
                        showView.ProgressLines.ProgressLinesLineStyle.LinePointShapeAllOther = MPPUtility.getByte(data, 143);
                        if (showView.ProgressLines.ProgressLinesLineStyle.LinePointShapeAllOther > 22) showView.ProgressLines.ProgressLinesLineStyle.LinePointShapeAllOther = 0;
                        if (showView.ProgressLines.ProgressLinesLineStyle.LinePointShapeAllOther > 20) showView.ProgressLines.ProgressLinesLineStyle.LinePointShapeAllOther = 11;

                        showView.ProgressLines.ProgressLinesDateDisplay.Show = MPPUtility.getByte(data, 56) == 1;
                        showView.ProgressLines.ProgressLinesDateDisplay.Value = MPPUtility.getByte(data, 58);

                        // The date label font starts as Arial, 8 points, Regular. The try block
                        // overrides these from the font ID at byte 60 and the style bits at byte
                        // 63.
                        string fontName = "Arial";
                        float fontSize = 8.0f;
                        MPPFontStyle mppFontStyle = MPPFontStyle.Regular;
                        try
                        {
                            int fontID = MPPUtility.getByte(data, 60);
                            fontName = ((MPPFont)file.MPPFonts[fontID]).Name;
                            fontSize = ((MPPFont)file.MPPFonts[fontID]).Size;
                            int fontTYP = MPPUtility.getByte(data, 63);
                            if ((fontTYP & 0x01) != 0)
                                mppFontStyle |= MPPFontStyle.Bold;

                            if ((fontTYP & 0x02) != 0)
                                mppFontStyle |= MPPFontStyle.Italic;

                            if ((fontTYP & 0x04) != 0)
                                mppFontStyle |= MPPFontStyle.Underline;

                            if ((fontTYP & 0x08) != 0)
                                mppFontStyle |= MPPFontStyle.Strikeout;
                        }
                        catch { }
                        showView.ProgressLines.ProgressLinesDateDisplay.Label = MPPFont.Get(fontName, fontSize, mppFontStyle);

                        showView.ProgressLines.ProgressLinesLineStyle.ColorRGB = true;
                    }
                    if (items.Contains(574619672))
                    {
                        // The group name is stored as the full Unicode payload of the tag, after
                        // RemoveAmp.
                        showView.GroupName = MPPUtility.RemoveAmp(MPPUtility.getUnicodeString((byte[])items[574619672]));
                    }
                    // As with the table tag, the same string is the filter name for a single view
                    // and the bottom pane view name for a combination view.
                    if (items.Contains(574619659))
                    {
                        data = (byte[])items[574619659];
                        string result = MPPUtility.RemoveAmp(MPPUtility.getUnicodeString(data));
                        if (showView.Layout == ViewData.LayoutType.SingleView)
                        {
                            showView.FilterName = result;
                        }
                        else
                        {
                            showView.ViewBottom = result;
                        }
                    }
                    // Text styles are 32-byte records starting at byte 26. Their number depends on
                    // the screen type: for example 19 for Gantt charts, so the last record starts
                    // at 26 + 18 × 32 = 602. Other screen types get an empty array.
                    if (items.Contains(574619656))
                    {
                        ////Format Infos
                        data = (byte[])items[574619656];
                        switch ((ScreenTypes)value)
                        {
                            case ScreenTypes.CALENDAR:
                                explodedIdCount = 32;
                                fimptMax = 18;
                                offset = 26;
                                break;
                            case ScreenTypes.GANTT_CHART:
                                explodedIdCount = 32;
                                fimptMax = 19;
                                offset = 26;
                                break;

                            case ScreenTypes.RESOURCE_SHEET:
                                explodedIdCount = 32;
                                fimptMax = 5;
                                offset = 26;
                                break;
                            case ScreenTypes.RESOURCE_USAGE:
                                explodedIdCount = 32;
                                fimptMax = 10;
                                offset = 26;
                                break;

                            case ScreenTypes.TASK_SHEET:
                                explodedIdCount = 32;
                                fimptMax = 11;
                                offset = 26;
                                break;
                            case ScreenTypes.TASK_USAGE:
                                explodedIdCount = 32;
                                fimptMax = 15;
                                offset = 26;
                                break;
                            case ScreenTypes.TEAM_PLANNER:
                                explodedIdCount = 32;
                                fimptMax = 10;
                                offset = 26;
                                break;
                            default:
                                explodedIdCount = 0;
                                fimptMax = 0;
                                offset = 0;
                                break;
                        }

                        showView.TextStyles = new TextStyle[fimptMax];

                        for (int loop2 = 0; loop2 < fimptMax; loop2++)
                        {
                            TextStyle key = new TextStyle();
                            // Each record gives a font ID at +0, style bits at +3, text colour at
                            // +4, back colour at +16 and a pattern at +28.
                            column = MPPUtility.getByte(data, explodedIdCount * loop2 + offset);
                            int styleFlags = MPPUtility.getByte(data, explodedIdCount * loop2 + offset + 3);
                            int colorId = MPPUtility.getInt(data, explodedIdCount * loop2 + offset + 4);
                            int backColorId = MPPUtility.getInt(data, explodedIdCount * loop2 + offset + 16);

                            int backPattern = MPPUtility.getByte(data, explodedIdCount * loop2 + offset + 28);
                            // Pattern bytes above 13 fall back to 1.
                            if (backPattern < 0 || backPattern > 13)
                            {
                                backPattern = 1; //Patterns
                            }

                            bool bold = (styleFlags & 0x01) != 0;
                            bool italic = (styleFlags & 0x02) != 0;
                            bool underline = (styleFlags & 0x04) != 0;
                            bool strike = (styleFlags & 0x08) != 0;
                            key.Bold = bold;
                            key.Italic = italic;
                            key.Underline = underline;
                            key.Strike = strike;
                            key.color = colorId;
                            key.backColor = backColorId;
                            key.backPattern = backPattern;
                            key.colorRGB = true;

                            // The font name and size are set only when the ID exists in the font
                            // table. Otherwise the TextStyle keeps its own defaults.
                            if (file.MPPFonts.ContainsKey(column))
                            {
                                key.FontName = ((MPPFont)file.MPPFonts[column]).Name;
                                key.FontSize = ((MPPFont)file.MPPFonts[column]).Size;
                            }

                            showView.TextStyles[loop2] = key;
                        }
                    }
                    // Bar styles come from the same tag as the text styles, at larger offsets that
                    // depend on the screen type.
                    if (items.Contains(574619656))
                    {
                        //Bars-Infos
                        data = (byte[])items[574619656];
                        switch ((ScreenTypes)value)
                        {
                            case ScreenTypes.CALENDAR:
                                if (showView.BarStyles == null)
                                {
                                    showView.BarStyles = new ArrayList();
                                }
                                // Calendar bar styles are 9 records of 39 bytes from byte 1672, so
                                // at least 2023 bytes are needed. The rounding flag at byte 462
                                // applies to all of them. Existing styles are appended to and not
                                // replaced.
                                bool round = MPPUtility.getByte(data, 462) == 1;
                                explodedIdCount = 39;
                                offset = 1672;
                                fimptMax = 9;
                                if (data.Length < offset + (explodedIdCount * fimptMax))
                                {
                                    break;
                                }

                                for (int cu = 0; cu < fimptMax; ++cu)
                                {
                                    BarStyleCalendar bs = new BarStyleCalendar();
                                    bs.BarType = MPPUtility.getByte(data, explodedIdCount * cu + offset);
                                    bs.Pattern = MPPUtility.getByte(data, explodedIdCount * cu + offset + 1);
                                    // The colour index is shifted by one and wrapped at 17. For
                                    // example, a raw 3 gives 4 and a raw 16 gives 0.
                                    bs.Color = (MPPUtility.getByte(data, explodedIdCount * cu + offset + 2) + 1) % 17;
                                    bs.SplitPattern = MPPUtility.getByte(data, explodedIdCount * cu + offset + 3);
                                    bs.Align = MPPUtility.getByte(data, explodedIdCount * cu + offset + 24);
                                    bs.WrapTextInBars = (MPPUtility.getByte(data, explodedIdCount * cu + offset + 25) == 1);
                                    bs.Shadow = (MPPUtility.getByte(data, explodedIdCount * cu + offset + 26) == 1);
                                    bs.BarRounding = round;

                                    // Each record has five field slots, 4 bytes apart, starting at
                                    // +4. A value of 65535 marks an empty slot, which is left out.
                                    for (int cs = 0; cs < 5; ++cs)
                                    {
                                        field = MPPUtility.getShort(data, explodedIdCount * cu + cs * 4 + offset + 4);
                                        if (field != 65535)
                                        {
                                            bs.Fields.Add(field);
                                        }
                                    }

                                    showView.BarStyles.Add(bs);
                                }
                                break;
                            case ScreenTypes.GANTT_CHART:
                                // The Gantt style count is the byte at 2243, and the 195-byte
                                // records start 12 bytes later, at 2255. For example, 3 styles
                                // need at least 2840 bytes. A block declaring no styles keeps any
                                // styles the view already has.
                                explodedIdCount = 195;
                                offset = 2243;
                                if (!(data.Length > offset))
                                {
                                    break;
                                }
                                fimptMax = MPPUtility.getByte(data, offset);
                                offset += 12;
                                // A view that holds no styles (the blank project an XML is read into) keeps the global's.
                                if ((fimptMax > 0 || showView.BarStyles == null) && !(data.Length < offset + fimptMax * explodedIdCount))
                                {
                                    showView.BarStyles = new ArrayList();
                                    for (int cu = 0; cu < fimptMax; ++cu)
                                    {
                                        int barType = MPPUtility.getByte(data, explodedIdCount * cu + offset);
                                        int flags = MPPUtility.getByte(data, explodedIdCount * cu + offset + 1);
                                        int color = MPPUtility.getInt(data, explodedIdCount * cu + offset + 2);
                                        // The byte at +15 packs two values: the style is the
                                        // remainder by 25 and the date is the quotient. For
                                        // example, 53 gives style 3 and date 2. The right-hand
                                        // byte at +28 is split the same way.
                                        int leftFromStyle = MPPUtility.getByte(data, explodedIdCount * cu + offset + 15) % 25;
                                        int leftFromDate = MPPUtility.getByte(data, explodedIdCount * cu + offset + 15) / 25;
                                        int leftFromStyleColour = MPPUtility.getInt(data, explodedIdCount * cu + offset + 16);
                                        if (leftFromStyle > 24) leftFromStyle = (Int32)0;
                                        int rightFromStyle = MPPUtility.getByte(data, explodedIdCount * cu + offset + 28) % 25;
                                        int rightFromDate = MPPUtility.getByte(data, explodedIdCount * cu + offset + 28) / 25;
                                        int rightFromStyleColour = MPPUtility.getInt(data, explodedIdCount * cu + offset + 29);
                                        if (rightFromStyle > 24) rightFromStyle = (Int32)0;
                                        // A right colour of -1 is stored as 0.
                                        if (rightFromStyleColour < 0) rightFromStyleColour = (Int32)0;/* may be -1 */
                                        int timeScalePosition1 = MPPUtility.getShort(data, explodedIdCount * cu + offset + 41);
                                        int timeScalePosition2 = MPPUtility.getShort(data, explodedIdCount * cu + offset + 45);
                                        long scheduleBarDate1 = MPPUtility.getLong(data, explodedIdCount * cu + offset + 49);
                                        long scheduleBarDate2 = MPPUtility.getLong(data, explodedIdCount * cu + offset + 57);
                                        int sizeType = MPPUtility.getByte(data, explodedIdCount * cu + offset + 65);
                                        int topTextPosition = MPPUtility.getShort(data, explodedIdCount * cu + offset + 67);
                                        int bottomTextPosition = MPPUtility.getShort(data, explodedIdCount * cu + offset + 71);
                                        int topTextAlignment = MPPUtility.getShort(data, explodedIdCount * cu + offset + 75);
                                        int bottomTextAlignment = MPPUtility.getShort(data, explodedIdCount * cu + offset + 79);
                                        int textPosition2 = MPPUtility.getShort(data, explodedIdCount * cu + offset + 83);
                                        // sizeType is the bar row. A row gets a top or bottom text
                                        // flag when the matching alignment short is not 65535.
                                        // This check uses the raw values, so it must run before
                                        // SwitchScheduled remaps them.
                                        if (bottomTextAlignment != 65535 && sizeType < showView.TextBottom.Length)
                                            showView.TextBottom[sizeType] = 1;
                                        if (topTextAlignment != 65535 && sizeType < showView.TextTop.Length)
                                            showView.TextTop[sizeType] = 1;

                                        int rightFromStyleColour2 = MPPUtility.getShort(data, explodedIdCount * cu + offset + 89);
                                        string text = MPPUtility.getUnicodeString(data, explodedIdCount * cu + offset + 91);
                                        // BarRows grows to one more than the highest row seen. For
                                        // example, styles on rows 0 and 2 give 3.
                                        if (sizeType >= showView.BarRows)
                                            showView.BarRows = sizeType + 1;
                                        timeScalePosition1 = SwitchScheduled(timeScalePosition1);
                                        timeScalePosition2 = SwitchScheduled(timeScalePosition2);

                                        topTextPosition = SwitchScheduled(topTextPosition);
                                        bottomTextPosition = SwitchScheduled(bottomTextPosition);
                                        topTextAlignment = SwitchScheduled(topTextAlignment);
                                        bottomTextAlignment = SwitchScheduled(bottomTextAlignment);
                                        textPosition2 = SwitchScheduled(textPosition2);
                                        showView.BarStyles.Add(new BarStyleGanttChart(leftFromStyle, leftFromDate, leftFromStyleColour, barType, flags, color, rightFromStyle, rightFromDate, rightFromStyleColour, topTextPosition, bottomTextPosition, topTextAlignment, bottomTextAlignment, textPosition2, text, scheduleBarDate1, scheduleBarDate2, sizeType, timeScalePosition1, timeScalePosition2, rightFromStyleColour2, true));
                                    }
                                }
                                break;
                            case ScreenTypes.TEAM_PLANNER:
                                // Team planner styles are 9 records of 124 bytes from byte 2511,
                                // so 3627 bytes are needed. Each record contributes a cell colour
                                // at +108 and a text colour at +120.
                                explodedIdCount = 124;
                                offset = 2511;
                                fimptMax = 9;
                                if (!(data.Length < offset + (fimptMax * explodedIdCount)))
                                {
                                    showView.BarStyles = new ArrayList();
                                    BarStyleTeamPlanner[] barStyleTeamPlanners = new BarStyleTeamPlanner[fimptMax];

                                    for (int cu = 0; cu < fimptMax; ++cu)
                                    {
                                        int cellColor = MPPUtility.getInt(data, (explodedIdCount * cu) + offset + 108);
                                        int textColor = MPPUtility.getInt(data, (explodedIdCount * cu) + offset + 120);
                                        barStyleTeamPlanners[cu] = new BarStyleTeamPlanner(cu, cellColor, textColor);
                                    }
                                    // Only six of the nine records are kept, in the order 3, 7, 6,
                                    // 4, 5, 2. Records 0, 1 and 8 are read but not added.
                                    showView.BarStyles.Add(barStyleTeamPlanners[3]);
                                    showView.BarStyles.Add(barStyleTeamPlanners[7]);
                                    showView.BarStyles.Add(barStyleTeamPlanners[6]);
                                    showView.BarStyles.Add(barStyleTeamPlanners[4]);
                                    showView.BarStyles.Add(barStyleTeamPlanners[5]);
                                    showView.BarStyles.Add(barStyleTeamPlanners[2]);

                                }
                                //Read Additional Settings
                                offset = 3513;
                                // Bit 0 of byte 3513 sets Collapsed on every resource: collapsed
                                // when the bit is clear. The per-resource tag handled further down
                                // runs later and can override this value for listed resources.
                                if (data.Length > offset)
                                {
                                    bool resourcesAreCollapsed = !((MPPUtility.getByte(data, offset) & 1) == 1);
                                    foreach (Resource resource1 in file.AllResources)
                                        resource1.Collapsed = resourcesAreCollapsed;
                                }
                                break;
                        }

                    }
                    // Per-task Gantt bar formats are 71-byte records. The count is the length
                    // divided by 71, so a 150-byte payload yields 2 records and the extra 8 bytes
                    // are ignored.
                    if (items.Contains(574619661))
                    {
                        data = (byte[])items[574619661];
                        ScreenTypes screenType = (ScreenTypes)value;
                        switch (screenType)
                        {
                            case ScreenTypes.GANTT_CHART:
                                explodedIdCount = 71;
                                fimptMax = data.Length / explodedIdCount;
                                for (int j = 0; j < fimptMax; j++)
                                {
                                    // The first short of each record is the task unique ID. It is
                                    // kept in offset and used for the task lookup after the text
                                    // flags.
                                    offset = MPPUtility.getShort(data, explodedIdCount * j);
                                    int barType = MPPUtility.getShort(data, explodedIdCount * j + 4);
                                    int data1 = MPPUtility.getByte(data, explodedIdCount * j + 6);
                                    int data2 = MPPUtility.getByte(data, explodedIdCount * j + 7);
                                    int formatColor = MPPUtility.getInt(data, explodedIdCount * j + 8);
                                    int leftFromStyle = MPPUtility.getByte(data, explodedIdCount * j + 20);
                                    // Style bytes above 74 become 0 before being split into
                                    // remainder and quotient by 25. For example, 60 gives 10 and
                                    // 2.
                                    if (leftFromStyle > 74) leftFromStyle = (Int32)0;
                                    int leftFromStyle1 = leftFromStyle % 25;
                                    int leftFromStyle2 = leftFromStyle / 25;
                                    int leftFormatColor = MPPUtility.getInt(data, explodedIdCount * j + 21);
                                    if (leftFromStyle1 > 24) leftFromStyle1 = (Int32)0;
                                    int rightFromStyle = MPPUtility.getByte(data, explodedIdCount * j + 33);
                                    if (rightFromStyle > 74) rightFromStyle = (Int32)0;
                                    int rightFromStyle1 = rightFromStyle % 25;
                                    int rightFromStyle2 = rightFromStyle / 25;
                                    int rightFormatColor = MPPUtility.getInt(data, explodedIdCount * j + 34);
                                    if (rightFromStyle1 > 24) rightFromStyle1 = (Int32)0;
                                    int topTextPosition = MPPUtility.getShort(data, explodedIdCount * j + 49);
                                    int bottomTextPosition = MPPUtility.getShort(data, explodedIdCount * j + 53);
                                    int topTextAlignment = MPPUtility.getShort(data, explodedIdCount * j + 57);
                                    int bottomTextAlignment = MPPUtility.getShort(data, explodedIdCount * j + 61);
                                    int textPosition2 = MPPUtility.getShort(data, explodedIdCount * j + 65);

                                    topTextPosition = SwitchScheduled(topTextPosition);
                                    bottomTextPosition = SwitchScheduled(bottomTextPosition);
                                    topTextAlignment = SwitchScheduled(topTextAlignment);
                                    bottomTextAlignment = SwitchScheduled(bottomTextAlignment);
                                    textPosition2 = SwitchScheduled(textPosition2);

                                    // A record marks top or bottom text on the row of every global
                                    // bar style with the same bar type. The check compares
                                    // alignments remapped by SwitchScheduled against 65535.
                                    if (showView.BarStyles != null)
                                    foreach (BarStyleGanttChart barStyle in showView.BarStyles)
                                    {
                                        if (barStyle.Bar_Type == barType)
                                        {
                                            if (bottomTextAlignment != 65535 && barStyle.Style_Row >= 0 && barStyle.Style_Row < showView.TextBottom.Length)
                                                showView.TextBottom[barStyle.Style_Row] = 1;
                                            if (topTextAlignment != 65535 && barStyle.Style_Row >= 0 && barStyle.Style_Row < showView.TextTop.Length)
                                                showView.TextTop[barStyle.Style_Row] = 1;
                                        }
                                    }
                                    task = file.getTaskByUniqueID(offset);
                                    if (task != null)
                                    {
                                        // Each task keeps one Format per view name. It is created
                                        // on first use and shared by every later record for the
                                        // same view.
                                        if (!task.Styles.Contains(showView.Name))
                                        {
                                            task.Styles.Add(showView.Name, new Format());
                                        }
                                        Format newformat = (Format)task.Styles[showView.Name];
                                        newformat.HasBarStyles = true;

                                        newformat.BarStyles.Add(new BarStyleGanttChartEx(leftFromStyle1, leftFromStyle2, leftFormatColor, data1, data2, formatColor, rightFromStyle1, rightFromStyle2, rightFormatColor, topTextPosition, bottomTextPosition, topTextAlignment, bottomTextAlignment, textPosition2, barType, true));
                                    }
                                }
                                break;
                        }

                    }
                    // Team planner task entries are 12 bytes: two ints followed by a task unique
                    // ID short. Each found task gets a BarStyleTeamPlannerEx in its Format for
                    // this view.
                    if (items.Contains(574619705))
                    {
                        data = (byte[])items[574619705];
                        ScreenTypes screenType = (ScreenTypes)value;
                        switch (screenType)
                        {
                            case ScreenTypes.TEAM_PLANNER:
                                explodedIdCount = 12;
                                fimptMax = data.Length / explodedIdCount;
                                for (int j = 0; j < fimptMax; j++)
                                {
                                    int timescaleUnown1 = MPPUtility.getInt(data, explodedIdCount * j);
                                    int timescaleUnown2 = MPPUtility.getInt(data, explodedIdCount * j + 4);
                                    int taskUniqueID = MPPUtility.getShort(data, explodedIdCount * j + 8);
                                    task = file.getTaskByUniqueID(taskUniqueID);
                                    if (task != null)
                                    {
                                        if (!task.Styles.Contains(showView.Name))
                                        {
                                            task.Styles.Add(showView.Name, new Format());
                                        }
                                        Format newformat = (Format)task.Styles[showView.Name];
                                        newformat.HasBarStyles = true;
                                        newformat.BarStyles.Add(new BarStyleTeamPlannerEx(timescaleUnown1, timescaleUnown2));
                                    }
                                }
                                break;
                        }

                    }
                    if (items.Contains(574619674))
                    {

                    }
                    // Cell formats are 44-byte records: row ID at +0, first column at +2, column
                    // at +4, font ID at +8, style flags at +11, text colour at +12, back colour at
                    // +24 and pattern at +36.
                    if (items.Contains(574619660))
                    {
                        //Read Cells coloring infos
                        data = (byte[])items[574619660];
                        explodedIdCount = 44;
                        fimptMax = data.Length / explodedIdCount;

                        for (int j = 0; j < fimptMax; j++)
                        {
                            barRowIndex = MPPUtility.getShort(data, explodedIdCount * j);
                            int firstColumn = MPPUtility.getShort(data, explodedIdCount * j + 2);
                            column = MPPUtility.getShort(data, explodedIdCount * j + 4);
                            int info1 = MPPUtility.getByte(data, explodedIdCount * j + 8);
                            int info2 = MPPUtility.getByte(data, explodedIdCount * j + 11);
                            int colorId = MPPUtility.getInt(data, explodedIdCount * j + 12);
                            int backColorId = MPPUtility.getInt(data, explodedIdCount * j + 24);
                            int backPattern = MPPUtility.getByte(data, explodedIdCount * j + 36);

                            int rows = 0;

                            // A flag byte of exactly 31 marks the cell as cleared. Its low four
                            // bits still set bold, italic, underline and strike.
                            bool isMasterItem = (info2 == 31);

                            //Bit0=Bold, Bit1=Italic, Bit2=Underline, Bit3=Strike
                            bool bold = (info2 & 0x01) != 0;
                            bool italic = (info2 & 0x02) != 0;
                            bool underline = (info2 & 0x04) != 0;
                            bool strike = (info2 & 0x08) != 0;

                            object owner = null;
                            task = null;
                            resource = null;

                            // The row ID is resolved to an owner based on the screen type. In
                            // usage views a positive first column means an assignment row. In
                            // resource usage views the style then goes to the assignment's task,
                            // and in task usage views to its resource. Resource sheets use
                            // resources, and every other screen type uses tasks.
                            switch ((ScreenTypes)value)
                            {
                                case ScreenTypes.RESOURCE_USAGE:
                                    if (firstColumn > 0)
                                    {
                                        assignment = (ResourceAssignment)file.AssignmentsByAssignID[barRowIndex];
                                        if (assignment != null)
                                        {
                                            task = file.getTaskByUniqueID(assignment.TaskUniqueId);
                                        }
                                    }
                                    else
                                    {
                                        resource = file.getResourceByUniqueID(barRowIndex);
                                    }
                                    break;
                                case ScreenTypes.TASK_USAGE:
                                    if (firstColumn > 0)
                                    {
                                        assignment = (ResourceAssignment)file.AssignmentsByAssignID[barRowIndex];
                                        if (assignment != null)
                                        {
                                            resource = file.getResourceByUniqueID(assignment.ResourceUniqueID);
                                        }
                                    }
                                    else
                                    {
                                        task = file.getTaskByUniqueID(barRowIndex);
                                    }
                                    break;
                                case ScreenTypes.RESOURCE_SHEET:
                                    resource = file.getResourceByUniqueID(barRowIndex);
                                    break;
                                default:
                                    task = file.getTaskByUniqueID(barRowIndex);
                                    break;
                            }

                            // When both a task and a resource are found, the task wins. Only in
                            // task views is the column remapped by SwitchScheduledTable before it
                            // is used as the key.
                            if (task != null)
                            {
                                if (!task.Styles.Contains(showView.Name))
                                {
                                    task.Styles.Add(showView.Name, new Format());
                                }
                                owner = task.Styles[showView.Name];
                                if (showView.ItemsType == ClassType.TASK)
                                {
                                    column = SwitchScheduledTable(column);
                                }
                            }
                            else
                            {
                                if (resource != null)
                                {
                                    if (!resource.Styles.Contains(showView.Name))
                                    {
                                        resource.Styles.Add(showView.Name, new Format());
                                    }
                                    owner = resource.Styles[showView.Name];
                                }
                            }
                            if (owner != null)
                            {

                                ((Format)owner).Rows = rows;

                                ((Format)owner).HasTextStyles = true;

                                TextStyleEx key;
                                // Styles are keyed by column within the owner's Format. A later
                                // record for the same column overwrites the earlier one's values.
                                if (((Format)owner).TextStyles.ContainsKey(column))
                                {
                                    key = (TextStyleEx)((Format)owner).TextStyles[column];
                                }
                                else
                                {
                                    key = new TextStyleEx();
                                    ((Format)owner).TextStyles.Add(column, key);
                                }
                                key.Bold = bold;
                                key.Italic = italic;
                                key.Underline = underline;
                                key.Strike = strike;
                                key.Cleared = isMasterItem;
                                key.color = colorId;
                                key.backColor = backColorId;
                                key.backPattern = backPattern;
                                key.colorRGB = true;
                                // The text colour counts as unset when IsAutoColor accepts it and
                                // bit 3 of the block's byte 40 is clear.
                                key.isTextColorUnset = key.IsAutoColor(colorId, true) && (data[40] & 0x08) == 0;

                                if (file.MPPFonts.ContainsKey(info1))
                                {
                                    key.FontName = ((MPPFont)file.MPPFonts[info1]).Name;
                                    key.FontSize = ((MPPFont)file.MPPFonts[info1]).Size;
                                }

                            }

                        }
                    }
                    // Team planner expansion entries are 5 bytes: a resource unique ID and a flag
                    // byte. Each listed resource gets its own Collapsed value, which overrides the
                    // value set for all resources earlier.
                    if (items.Contains(574619706))
                    {
                        ScreenTypes screenType = (ScreenTypes)value;
                        data = (byte[])items[574619706];

                        switch (screenType)
                        {
                            case ScreenTypes.TEAM_PLANNER:
                                explodedIdCount = 5;
                                fimptMax = data.Length / explodedIdCount;
                                for (int j = 0; j < fimptMax; j++)
                                {
                                    int resourceUniqueID = MPPUtility.getInt(data, explodedIdCount * j);
                                    bool isExpanded = !((MPPUtility.getByte(data, explodedIdCount * j + 4) & 1) == 1);

                                    resource = file.getResourceByUniqueID(resourceUniqueID);
                                    if (resource != null)
                                    {
                                        resource.Collapsed = isExpanded; //set Individual

                                    }
                                }
                                break;
                        }

                    }
                    //Timescale
                    if (items.Contains(574619656))
                    {
                        ////Format Infos
                        data = (byte[])items[574619656];
                        // The timescale basics use different byte positions per screen type. Each
                        // case creates the Timescale when absent, so the tier section below always
                        // finds one. Every case ends by calling Repair.
                        switch ((ScreenTypes)value)
                        {
                            case ScreenTypes.GANTT_CHART:
                                if (showView.Timescale == null)
                                {
                                    showView.Timescale = new Timescale();
                                }
                                Timescale timescale = showView.Timescale;

                                // Gantt views need more than 2235 bytes for the draw byte, the
                                // colour and the pattern.
                                if (!(data.Length > 2235))
                                {
                                    break;
                                }
                                timescale.Draw = MPPUtility.getByte(data, 2222);
                                timescale.Color = MPPUtility.getInt(data, 2223);
                                timescale.Pattern = MPPUtility.getByte(data, 2235);

                                timescale.CalendarName = MPPUtility.getUnicodeString(data, 1422);
                                timescale.Size = MPPUtility.getShort(data, 1180);
                                timescale.ScaleSeparator = (MPPUtility.getByte(data, 1086) & 4) == 4;
                                timescale.ColorRGB = true;

                                timescale.Repair();

                                break;
                            case ScreenTypes.TASK_USAGE:
                            case ScreenTypes.RESOURCE_USAGE:
                                if (showView.Timescale == null)
                                {
                                    showView.Timescale = new Timescale();
                                }
                                Timescale resTimescale = showView.Timescale;
                                resTimescale.Draw = MPPUtility.getByte(data, 2225);
                                // In usage views a draw value of 0 is replaced by 2.
                                if (resTimescale.Draw == 0) resTimescale.Draw = 2;
                                resTimescale.Color = MPPUtility.getInt(data, 2222);
                                resTimescale.Pattern = MPPUtility.getByte(data, 2234);
                                resTimescale.CalendarName = MPPUtility.getUnicodeString(data, 1422);
                                resTimescale.Size = MPPUtility.getShort(data, 1180);
                                resTimescale.ScaleSeparator = ((MPPUtility.getByte(data, 1086) & 4) == 4);
                                resTimescale.ColorRGB = true;

                                resTimescale.Repair();
                                break;
                            case ScreenTypes.TEAM_PLANNER:
                                if (showView.Timescale == null)
                                {
                                    showView.Timescale = new Timescale();
                                }
                                Timescale resTimescale2 = showView.Timescale;
                                resTimescale2.Draw = MPPUtility.getByte(data, 2225);
                                resTimescale2.Color = MPPUtility.getInt(data, 2487);
                                resTimescale2.Pattern = MPPUtility.getByte(data, 2499);
                                resTimescale2.CalendarName = MPPUtility.getUnicodeString(data, 1422);
                                resTimescale2.Size = MPPUtility.getShort(data, 1180);
                                resTimescale2.ScaleSeparator = ((MPPUtility.getByte(data, 1086) & 4) == 4);
                                resTimescale2.ColorRGB = true;

                                resTimescale2.Repair();

                                break;

                            case ScreenTypes.TIMELINE:
                                if (showView.Timescale == null)
                                {
                                    showView.Timescale = new Timescale();
                                }
                                Timescale resTimescale3 = showView.Timescale;

                                // Timeline views get a fixed colour and pattern and read only the
                                // calendar, size and separator from the block.
                                resTimescale3.Color = 16249583;
                                resTimescale3.Pattern = 1;
                                resTimescale3.CalendarName = MPPUtility.getUnicodeString(data, 1422);
                                resTimescale3.Size = MPPUtility.getShort(data, 1180);
                                resTimescale3.ScaleSeparator = ((MPPUtility.getByte(data, 1086) & 4) == 4);
                                resTimescale3.ColorRGB = true;

                                resTimescale3.Repair();

                                break;
                        }

                    }
                    // The tier details read the middle and bottom tiers from bytes 1152 to 1168.
                    // The top tier is read from the 41255 to 41361 range in Gantt views, and from
                    // that range shifted down in the other views.
                    if (items.Contains(574619656))
                    {
                        Timescale timescale;
                        switch ((ScreenTypes)value)
                        {
                            case ScreenTypes.GANTT_CHART:
                                if (showView.Timescale == null)
                                {
                                    showView.Timescale = new Timescale();
                                }
                                timescale = showView.Timescale;
                                data = (byte[])items[574619656];
                                //0: LineToLeft
                                //2: LineToRight
                                //1178: LineToMonday
                                //1180: nummeric TextSize
                                /*
                                 * 1056:  JourTime Byte(Bit0: start Monday)
                                 *          Bit1: start Sunday
                                 *          Bit2: start first FullWeek
                                 *          Bit3: start first 4 days
                                 *          Bit4: start first Half Month
                                 *          
                                 * 1086:  Draw Flags
                                 *           Part 1028-1087 Statusbar Settings
                                 *          Bit0: bottom row 1/0 vertical lines
                                 *          Bit1: bottom row 1/0 vertical lines
                                 *          Bit2: 1=Between tier lines
                                 *          Bit3: 1=fiscal Months
                                 *          Bit4: 1=fiscal .. bottom tier
                                 * 
                                 *-----Bottom-----
                                 *        <1152>: Bottom Units:     	
                                 *        	(1 Byte(s), enum)
                                 *             0 = 15 Minutes
                                 *             1 = 30 Minutes
                                 *             2 = 60 Minutes
                                 *             3 = 180 Minutes (3h)
                                 *             4 = 360 Minutes (6h)
                                 *             5 = Hours
                                 *             6 = 12 Hours
                                 *             7 = Days
                                 *             8 = Weeks
                                 *             9 = Half Months
                                 *            10 = Months
                                 *            11 = Quarters
                                 *            12 = Half Years
                                 *            13 = Years
                                 *        <1154>: Bottom Unit Amount:  	
                                 *        		(1 Byte(s), byte)
                                 *        			Allowable Values: 1 to 255 (1 - 1575)
                                 *        			
                                 *        <1161>: Center Units     (FrameColor?)	
                                 *                <1156: nummeric Unit Amount   	
                                 *                (1 Byte(s), byte)
                                 *                	Allowable Values: 1 to 255 (1 - 4xx)
                                 *                	
                                 *                <1160: Center Unit Amount (text Format)
                                 *                <1161: Center Tick    Bit6 (8>)  Statusbar  
                                 *                <1062: Center Align   Bit4-5 Statusbar
                                 * 
                                 *        <1158>: Bottom Unit Amount:  	
                                 *        		(1 Byte(s), byte)
                                 *                	Allowable Values: 1 to 255 (1 - 4xx)
                                 *                	
                                 *        <1162>: Bottom Unit Amount (text Format)
                                 *                <1162: Bottom Tick    Bit7 (9>) Statusbar
                                 *                <1086: Center Align   Bit4-5 Statusbar
                                 *                
                                 **/

                                if (!(data.Length > 41361))
                                {
                                    break;
                                }
                                ////Statusbar detailed settings
                                timescale.MiddleTier.Units = (UnitsTypes)MPPUtility.getByte(data, 1152);
                                timescale.BottomTier.Units = (UnitsTypes)MPPUtility.getByte(data, 1154);
                                timescale.MiddleTier.Count = MPPUtility.getByte(data, 1156);
                                timescale.BottomTier.Count = MPPUtility.getByte(data, 1158);
                                timescale.MiddleTier.Align = MPPUtility.getByte(data, 1166) & 3;
                                timescale.BottomTier.Align = MPPUtility.getByte(data, 1164) & 3;
                                timescale.MiddleTier.TickLines = ((MPPUtility.getByte(data, 1086) & 1) != 0);
                                timescale.BottomTier.TickLines = ((MPPUtility.getByte(data, 1086) & 2) != 0);
                                timescale.MiddleTier.UseFiscalYear = ((MPPUtility.getByte(data, 1086) & 8) != 0);
                                timescale.BottomTier.UseFiscalYear = ((MPPUtility.getByte(data, 1086) & 16) != 0);
                                timescale.MiddleTier.Label = MPPUtility.getByte(data, 1160);
                                timescale.BottomTier.Label = MPPUtility.getByte(data, 1162);
                                // Show counts the visible tiers. It starts at 2 minus bit 0 of
                                // byte 1168, and the top tier adds 1 minus bit 0 of its own flag.
                                // For example, both bits clear give 3 tiers.
                                timescale.Show = 2 - (MPPUtility.getByte(data, 1168) & 0x01);
                                timescale.HeightRows = timescale.Show;
                                ////! 40869: timescale TopLine
                                timescale.TopTier.Units = (UnitsTypes)MPPUtility.getByte(data, 41311);
                                timescale.TopTier.Count = MPPUtility.getByte(data, 41313);
                                timescale.TopTier.Align = MPPUtility.getByte(data, 41317) & 0x03;
                                timescale.TopTier.TickLines = ((MPPUtility.getByte(data, 41349) & 0x01) != 0);
                                timescale.TopTier.UseFiscalYear = ((MPPUtility.getByte(data, 41361) & 0x01) != 0);
                                timescale.TopTier.Label = MPPUtility.getByte(data, 41315);
                                timescale.Show += 1 - (MPPUtility.getByte(data, 41351) & 0x01);
                                // HeightRows is raised to at least Show. HeightFixed is set only
                                // when the stored height is larger. For example, a height of 4
                                // with 3 tiers is fixed, and a height of 2 becomes 3 and is not
                                // fixed.
                                timescale.HeightRows = MPPUtility.getByte(data, 41255);
                                if (timescale.HeightRows < timescale.Show) timescale.HeightRows = timescale.Show;
                                timescale.HeightFixed = timescale.HeightRows > timescale.Show;
                                timescale.Repair();
                                break;
                            case ScreenTypes.TASK_USAGE:
                            case ScreenTypes.RESOURCE_USAGE:
                                // Usage views store the top tier 36164 bytes earlier than Gantt
                                // views. For example, the top tier units are read from 41311 −
                                // 36164 = 5147.
                                explodedIdCount = 36164;
                                if (showView.Timescale == null)
                                {
                                    showView.Timescale = new Timescale();
                                }
                                timescale = showView.Timescale;
                                data = (byte[])items[574619656];
                                timescale.MiddleTier.Units = (UnitsTypes)MPPUtility.getByte(data, 1152);
                                timescale.BottomTier.Units = (UnitsTypes)MPPUtility.getByte(data, 1154);
                                timescale.MiddleTier.Count = MPPUtility.getByte(data, 1156);
                                timescale.BottomTier.Count = MPPUtility.getByte(data, 1158);
                                timescale.MiddleTier.Align = MPPUtility.getByte(data, 1166) & 3;
                                timescale.BottomTier.Align = MPPUtility.getByte(data, 1164) & 3;
                                timescale.MiddleTier.TickLines = ((MPPUtility.getByte(data, 1086) & 1) != 0);
                                timescale.BottomTier.TickLines = ((MPPUtility.getByte(data, 1086) & 2) != 0);
                                timescale.MiddleTier.UseFiscalYear = ((MPPUtility.getByte(data, 1086) & 8) != 0);
                                timescale.BottomTier.UseFiscalYear = ((MPPUtility.getByte(data, 1086) & 16) != 0);
                                timescale.MiddleTier.Label = MPPUtility.getByte(data, 1160);
                                timescale.BottomTier.Label = MPPUtility.getByte(data, 1162);
                                timescale.Show = 2 - (MPPUtility.getByte(data, 1168) & 0x01);
                                timescale.HeightRows = timescale.Show;

                                timescale.TopTier.Units = (UnitsTypes)MPPUtility.getByte(data, 41311 - explodedIdCount);
                                timescale.TopTier.Count = MPPUtility.getByte(data, 41313 - explodedIdCount);
                                timescale.TopTier.Align = MPPUtility.getByte(data, 41317 - explodedIdCount) & 0x03;
                                timescale.TopTier.TickLines = ((MPPUtility.getByte(data, 41349 - explodedIdCount) & 0x01) != 0);
                                timescale.TopTier.UseFiscalYear = ((MPPUtility.getByte(data, 41361 - explodedIdCount) & 0x01) != 0);
                                timescale.TopTier.Label = MPPUtility.getByte(data, 41315 - explodedIdCount);
                                timescale.Show += 1 - (MPPUtility.getByte(data, 41351 - explodedIdCount) & 0x01);
                                timescale.HeightRows = MPPUtility.getByte(data, 41255 - explodedIdCount);
                                if (timescale.HeightRows < timescale.Show) timescale.HeightRows = timescale.Show;
                                timescale.HeightFixed = timescale.HeightRows > timescale.Show;
                                timescale.Repair();
                                break;
                            case ScreenTypes.TEAM_PLANNER:
                                // Team planner and timeline views shift the top tier by 37736
                                // bytes instead.
                                explodedIdCount = 37736;
                                if (showView.Timescale == null)
                                {
                                    showView.Timescale = new Timescale();
                                }
                                Timescale resTimescale = showView.Timescale;
                                data = (byte[])items[574619656];
                                resTimescale.MiddleTier.Units = (UnitsTypes)MPPUtility.getByte(data, 1152);
                                resTimescale.BottomTier.Units = (UnitsTypes)MPPUtility.getByte(data, 1154);
                                resTimescale.MiddleTier.Count = MPPUtility.getByte(data, 1156);
                                resTimescale.BottomTier.Count = MPPUtility.getByte(data, 1158);
                                resTimescale.MiddleTier.Align = MPPUtility.getByte(data, 1166) & 3;
                                resTimescale.BottomTier.Align = MPPUtility.getByte(data, 1164) & 3;
                                resTimescale.MiddleTier.TickLines = ((MPPUtility.getByte(data, 1086) & 1) != 0);
                                resTimescale.BottomTier.TickLines = ((MPPUtility.getByte(data, 1086) & 2) != 0);
                                resTimescale.MiddleTier.UseFiscalYear = ((MPPUtility.getByte(data, 1086) & 8) != 0);
                                resTimescale.BottomTier.UseFiscalYear = ((MPPUtility.getByte(data, 1086) & 16) != 0);
                                resTimescale.MiddleTier.Label = MPPUtility.getByte(data, 1160);
                                resTimescale.BottomTier.Label = MPPUtility.getByte(data, 1162);
                                resTimescale.Show = 2 - (MPPUtility.getByte(data, 1168) & 0x01);
                                resTimescale.HeightRows = resTimescale.Show;

                                resTimescale.TopTier.Units = (UnitsTypes)MPPUtility.getByte(data, 41311 - explodedIdCount);
                                resTimescale.TopTier.Count = MPPUtility.getByte(data, 41313 - explodedIdCount);
                                resTimescale.TopTier.Align = MPPUtility.getByte(data, 41317 - explodedIdCount) & 0x03;
                                resTimescale.TopTier.TickLines = ((MPPUtility.getByte(data, 41349 - explodedIdCount) & 0x01) != 0);
                                resTimescale.TopTier.UseFiscalYear = ((MPPUtility.getByte(data, 41361 - explodedIdCount) & 0x01) != 0);
                                resTimescale.TopTier.Label = MPPUtility.getByte(data, 41315 - explodedIdCount);
                                resTimescale.Show += 1 - (MPPUtility.getByte(data, 41351 - explodedIdCount) & 0x01);
                                resTimescale.HeightRows = MPPUtility.getByte(data, 41255 - explodedIdCount);
                                if (resTimescale.HeightRows < resTimescale.Show) resTimescale.HeightRows = resTimescale.Show;
                                resTimescale.HeightFixed = resTimescale.HeightRows > resTimescale.Show;
                                resTimescale.Repair();
                                break;
                            case ScreenTypes.TIMELINE:
                                explodedIdCount = 37736;
                                if (showView.Timescale == null)
                                {
                                    showView.Timescale = new Timescale();
                                }
                                Timescale resTimescale2 = showView.Timescale;
                                data = (byte[])items[574619656];
                                resTimescale2.MiddleTier.Units = (UnitsTypes)MPPUtility.getByte(data, 1152);
                                resTimescale2.BottomTier.Units = (UnitsTypes)MPPUtility.getByte(data, 1154);
                                resTimescale2.MiddleTier.Count = MPPUtility.getByte(data, 1156);
                                resTimescale2.BottomTier.Count = MPPUtility.getByte(data, 1158);
                                resTimescale2.MiddleTier.Align = MPPUtility.getByte(data, 1166) & 3;
                                resTimescale2.BottomTier.Align = MPPUtility.getByte(data, 1164) & 3;
                                resTimescale2.MiddleTier.TickLines = ((MPPUtility.getByte(data, 1086) & 1) != 0);
                                resTimescale2.BottomTier.TickLines = ((MPPUtility.getByte(data, 1086) & 2) != 0);
                                resTimescale2.MiddleTier.UseFiscalYear = ((MPPUtility.getByte(data, 1086) & 8) != 0);
                                resTimescale2.BottomTier.UseFiscalYear = ((MPPUtility.getByte(data, 1086) & 16) != 0);
                                resTimescale2.MiddleTier.Label = MPPUtility.getByte(data, 1160);
                                resTimescale2.BottomTier.Label = MPPUtility.getByte(data, 1162);
                                // Timelines always show one tier, and no top tier is read.
                                resTimescale2.Show = 1;
                                resTimescale2.HeightRows = resTimescale2.Show;

                                // The timeline zoom level copies the bottom tier's units, count
                                // and label. It is kept in zoominfo for the timeline XML step of
                                // this same view.
                                Velvario.Views.Timeline.SharedModels.Models.ZoomlLevel zoomlLevel = new Velvario.Views.Timeline.SharedModels.Models.ZoomlLevel();
                                zoomlLevel.Unit = (Velvario.Views.Timeline.SharedModels.Models.UnitsTypes)(MPPUtility.getByte(data, 1154));
                                zoomlLevel.Count = MPPUtility.getByte(data, 1158);
                                zoomlLevel.Label = (Velvario.Views.Timeline.SharedModels.Models.TimescaleTierLabelFormats)(MPPUtility.getByte(data, 1162));
                                zoominfo = zoomlLevel;


                                resTimescale2.Repair();
                                break;

                        }


                    }
                    // The Gantt drawing count is the length of this payload divided by 4. For
                    // example, 12 bytes give 3. A nonzero count queues the view together with its
                    // count for the drawing pass.
                    if (items.Contains(574619662))
                    {
                        data = (byte[])items[574619662];
                        ScreenTypes screenType = (ScreenTypes)value;
                        switch (screenType)
                        {
                            case ScreenTypes.GANTT_CHART:
                                explodedIdCount = data.Length / 4;
                                if (explodedIdCount > 0)
                                {
                                    exploded_List.Add(showView);
                                    exploded_count_List.Add(explodedIdCount);
                                }
                                break;
                        }


                    }

                    //View InformationText
                    if (items.Contains(574619656))
                    {
                        ScreenTypes screenType = (ScreenTypes)value;
                        switch (screenType)
                        {
                            case ScreenTypes.TEAM_PLANNER:
                                data = (byte[])items[574619656];
                                try
                                {
                                    int textLinesValue = MPPUtility.getByte(data, 2501);
                                    if (textLinesValue < 1 || textLinesValue > 10) textLinesValue = 2;
                                    int rollUpValue = MPPUtility.getByte(data, 2503);
                                    if (rollUpValue < 0 || rollUpValue > 9) rollUpValue = 0;
                                    int hideunBlockedValue = MPPUtility.getByte(data, 3517);
                                    if (hideunBlockedValue < 0 || hideunBlockedValue > 1) hideunBlockedValue = 1;
                                    int hideunScheduledValue = MPPUtility.getByte(data, 3518);
                                    if (hideunScheduledValue < 0 || hideunScheduledValue > 1) hideunScheduledValue = 1;
                                    showView.TPLayout.Textlines = textLinesValue;
                                    showView.TPLayout.BarHeightTeamPlanner = textLinesValue - 1;
                                    showView.MinRowHeight = showView.TPLayout.BarHeightTeamPlanner;
                                    showView.TPLayout.Rollup = rollUpValue;
                                    showView.TPLayout.HideUnassigned = (hideunBlockedValue == 0);
                                    showView.TPLayout.HideUnscheduled = (hideunScheduledValue == 0);

                                }
                                catch { }
                                break;
                            default:
                                data = (byte[])items[574619656];
                                // The local defaults are only used when the block is long enough.
                                // When it is not, GLayout is not touched at all.
                                int linkTypeValue = 1;
                                int dateFormatValue = 255;
                                int barHeightValue = 3;
                                int alwaysRollUpValue = 0;
                                int hideRollUpValue = 0;
                                int roundBarsValue = 1;
                                int showSplitValue = 1;
                                int showDrawingsValue = 1;
                                //2236: LinkType
                                //0x4E-0x4F [2239]: Show Rounded Bars  
                                //0x50-0x51 [2241]: Show Split Lines
                                //0x52-0x53 [2244]: Height of a Bar Row
                                if (data.Length > 2253)
                                {
                                    int startindex = 2236;
                                    //00 linking tasks with straight lines
                                    //01 linking tasks with angled lines
                                    //02 do not draw links between tasks
                                    linkTypeValue = MPPUtility.getByte(data, startindex);
                                    if (linkTypeValue < 0 || linkTypeValue > 2) linkTypeValue = 1;
                                    dateFormatValue = MPPUtility.getByte(data, startindex + 0x0B);//2247

                                    if (dateFormatValue < 0 || dateFormatValue > 255) dateFormatValue = (Int32)255;
                                    alwaysRollUpValue = MPPUtility.getByte(data, startindex + 0x0F);//2251
                                    if (alwaysRollUpValue < 0 || alwaysRollUpValue > 1) alwaysRollUpValue = 0;
                                    hideRollUpValue = MPPUtility.getByte(data, startindex + 0x11);//2253
                                    if (hideRollUpValue < 0 || hideRollUpValue > 1) hideRollUpValue = 0;
                                    barHeightValue = MPPUtility.getByte(data, startindex + 0x08);//2244
                                    // The bar height byte indexes BarHeightList. Values above 6
                                    // fall back to index 3.
                                    if (barHeightValue < 0 || barHeightValue > 6) barHeightValue = 3;

                                    roundBarsValue = MPPUtility.getByte(data, startindex + 0x03);//2239
                                    if (roundBarsValue < 0 || roundBarsValue > 1) roundBarsValue = 1;
                                    showSplitValue = MPPUtility.getByte(data, startindex + 0x05);//2241
                                    if (showSplitValue < 0 || showSplitValue > 1) showSplitValue = 1;
                                    showDrawingsValue = MPPUtility.getByte(data, startindex + 0x01);//2237
                                    if (showDrawingsValue < 0 || showDrawingsValue > 1) showDrawingsValue = 1;

                                    showView.GLayout.LinkType = (LinkTypeEnum)(byte)linkTypeValue;
                                    showView.GLayout.DateFormatType = (Int32)dateFormatValue;
                                    showView.GLayout.BarHeight = ViewData.BarHeightList[barHeightValue];
                                    showView.GLayout.AlwaysRollup = alwaysRollUpValue == 1;
                                    showView.GLayout.HideRollup = hideRollUpValue == 1;
                                    showView.GLayout.RoundBars = roundBarsValue == 1;
                                    showView.GLayout.ShowSplit = showSplitValue == 1;
                                    showView.GLayout.ShowDrawings = showDrawingsValue == 1;
                                }
                                break;
                        }


                    }
                    // Gridline settings pair a type byte with an int colour. In most pairs the
                    // colour sits 13 bytes before the type byte, such as type 860 with colour 847.
                    // The positions differ between team planner views and other views.
                    if (items.Contains(574619656))
                    {
                        data = (byte[])items[574619656];
                        switch ((ScreenTypes)value)
                        {
                            case ScreenTypes.TEAM_PLANNER:
                                ////Gridlines TeamPlanner 
                                /*
                                 * 710   = MiddleTierColumn Line Type
                                 * Byte<0>
                                 * 
                                 * Datatype: Byte
                                 *    Allowable Values: 0: None    
                                 *                      1: Thin    
                                 *                      2: Medium  
                                 *                      3: Bold   
                                 * 720: MiddleTierColumn Line Color
                                 * Datatype: Int
                                 * 
                                 * --
                                 * 740   = BottomTierColumn Line Type         
                                 * Adress X: 0
                                 * Size: 1
                                 * Datatype: Byte
                                 * 
                                 *    Allowable Values: 0: None    
                                 *                      1: Thin    
                                 *                      2: Medium  
                                 *                      3: Bold   
                                 * 
                                 * 
                                 * 750: BottomTierColumn Color
                                 * 
                                 * Datatype: Int
                                 * 
                                 *    Allowable Values: -16777216 to 16777215
                                 */
                                showView.GGridlines.GanttRows.Type = MPPUtility.getByte(data, 770);
                                showView.GGridlines.GanttRows.Color = MPPUtility.getInt(data, 757);
                                showView.GGridlines.MiddleTierColumn.Type = MPPUtility.getByte(data, 710);
                                showView.GGridlines.MiddleTierColumn.Color = MPPUtility.getInt(data, 697);
                                showView.GGridlines.BottomTierColumn.Type = MPPUtility.getByte(data, 740);
                                showView.GGridlines.BottomTierColumn.Color = MPPUtility.getInt(data, 727);
                                showView.GGridlines.CurrentDate.Type = MPPUtility.getByte(data, 1319);
                                showView.GGridlines.CurrentDate.Color = MPPUtility.getInt(data, 1306);

                                showView.GGridlines.SheetRows.Type = MPPUtility.getByte(data, 770);
                                showView.GGridlines.SheetRows.Color = MPPUtility.getInt(data, 757);

                                showView.GGridlines.SheetColumns.Type = MPPUtility.getByte(data, 800);
                                showView.GGridlines.SheetColumns.Color = MPPUtility.getInt(data, 787);

                                showView.GGridlines.TitleVertical.Type = MPPUtility.getByte(data, 830);
                                showView.GGridlines.TitleVertical.Color = MPPUtility.getInt(data, 817);
                                showView.GGridlines.TitleHorizontal.Type = MPPUtility.getByte(data, 860);
                                showView.GGridlines.TitleHorizontal.Color = MPPUtility.getInt(data, 847);

                                showView.GGridlines.ProjectStart.Type = MPPUtility.getByte(data, 920);
                                showView.GGridlines.ProjectStart.Color = MPPUtility.getInt(data, 907);
                                showView.GGridlines.ProjectFinish.Type = MPPUtility.getByte(data, 950);
                                showView.GGridlines.ProjectFinish.Color = MPPUtility.getInt(data, 937);
                                showView.GGridlines.StatusDate.Type = MPPUtility.getByte(data, 967);
                                showView.GGridlines.StatusDate.Color = MPPUtility.getInt(data, 980);

                                showView.GGridlines.TopTierColumn.Type = MPPUtility.getByte(data, 3597);
                                showView.GGridlines.TopTierColumn.Color = MPPUtility.getInt(data, 3584);

                                showView.GGridlines.ColorRGB = true;
                                break;
                            case ScreenTypes.TIMELINE:
                                // Timeline views get fixed grey title lines of type 1 and read
                                // nothing from the block.
                                showView.GGridlines.TitleVertical.Color = 8421504;
                                showView.GGridlines.TitleVertical.Type = 1;
                                showView.GGridlines.TitleHorizontal.Color = 8421504;
                                showView.GGridlines.TitleHorizontal.Type = 1;

                                showView.GGridlines.ColorRGB = true;
                                break;

                            default:

                                /*
                                 * 
                                 * 850: Gantt Rows Gridlines Line Type  
                                 * Datatype: Byte
                                 * 
                                 *    Allowable Values: 0: None    
                                 *                      1: Thin    
                                 *                      2: Medium  
                                 *                      3: Bold    
                                 *                      4: Dashes             *  
                                 * 851: Gantt Rows Gridlines Interval Type
                                 * Datatype: Byte
                                 * 
                                 *    Allowable Values: 0: Every Row
                                 *                      1: 2º Row
                                 *                      2: 3º Row
                                 *                      3: 4º Row
                                 *                      4: 5º Row
                                 * 852: Gantt Rows Gridlines Interval Line Type 
                                 * Datatype: Byte
                                 * 
                                 *    Allowable Values: 0: None    
                                 *                      1: Thin    
                                 *                      2: Medium  
                                 *                      3: Bold    
                                 *                      4: Dashes  
                                 *                      
                                 * 853: Gantt Rows Gridlines Interval Color
                                 * Datatype: Int
                                 * 
                                 * 
                                 * 854: Gantt Rows Gridlines Color
                                 * Datatype: Int
                                 * 
                                 */
                                showView.GGridlines.GanttRows.Type = MPPUtility.getByte(data, 860);
                                showView.GGridlines.GanttRows.Color = MPPUtility.getInt(data, 847);
                                // In the default case, the row and sheet gridlines also carry an
                                // interval at type + 1, an interval line type at + 2 and an
                                // interval colour at + 3.
                                showView.GGridlines.GanttRows.SInterval = MPPUtility.getByte(data, 861);
                                showView.GGridlines.GanttRows.SType = MPPUtility.getByte(data, 862);
                                showView.GGridlines.GanttRows.SColor = MPPUtility.getInt(data, 863);

                                showView.GGridlines.BarRows.Type = MPPUtility.getByte(data, 890);
                                showView.GGridlines.BarRows.Color = MPPUtility.getInt(data, 877);

                                showView.GGridlines.MiddleTierColumn.Type = MPPUtility.getByte(data, 800);
                                showView.GGridlines.MiddleTierColumn.Color = MPPUtility.getInt(data, 787);
                                showView.GGridlines.BottomTierColumn.Type = MPPUtility.getByte(data, 830);
                                showView.GGridlines.BottomTierColumn.Color = MPPUtility.getInt(data, 817);
                                showView.GGridlines.CurrentDate.Type = MPPUtility.getByte(data, 920);
                                showView.GGridlines.CurrentDate.Color = MPPUtility.getInt(data, 907);


                                showView.GGridlines.SheetRows.Type = MPPUtility.getByte(data, 680);
                                showView.GGridlines.SheetRows.Color = MPPUtility.getInt(data, 667);
                                showView.GGridlines.SheetRows.SInterval = MPPUtility.getByte(data, 681);
                                showView.GGridlines.SheetRows.SType = MPPUtility.getByte(data, 682);
                                showView.GGridlines.SheetRows.SColor = MPPUtility.getInt(data, 683);

                                showView.GGridlines.SheetColumns.Type = MPPUtility.getByte(data, 710);
                                showView.GGridlines.SheetColumns.Color = MPPUtility.getInt(data, 697);
                                showView.GGridlines.SheetColumns.SInterval = MPPUtility.getByte(data, 711);
                                showView.GGridlines.SheetColumns.SType = MPPUtility.getByte(data, 712);
                                showView.GGridlines.SheetColumns.SColor = MPPUtility.getInt(data, 713);

                                showView.GGridlines.TitleVertical.Type = MPPUtility.getByte(data, 740);
                                showView.GGridlines.TitleVertical.Color = MPPUtility.getInt(data, 727);
                                showView.GGridlines.TitleHorizontal.Type = MPPUtility.getByte(data, 770);
                                showView.GGridlines.TitleHorizontal.Color = MPPUtility.getInt(data, 757);

                                showView.GGridlines.PageBreaks.Type = MPPUtility.getByte(data, 950);
                                showView.GGridlines.PageBreaks.Color = MPPUtility.getInt(data, 937);
                                showView.GGridlines.ProjectStart.Type = MPPUtility.getByte(data, 980);
                                showView.GGridlines.ProjectStart.Color = MPPUtility.getInt(data, 967);
                                showView.GGridlines.ProjectFinish.Type = MPPUtility.getByte(data, 1010);
                                showView.GGridlines.ProjectFinish.Color = MPPUtility.getInt(data, 997);
                                showView.GGridlines.StatusDate.Type = MPPUtility.getByte(data, 1040);
                                showView.GGridlines.StatusDate.Color = MPPUtility.getInt(data, 1027);

                                showView.GGridlines.TopTierColumn.Type = MPPUtility.getByte(data, 1070);
                                showView.GGridlines.TopTierColumn.Color = MPPUtility.getInt(data, 1057);

                                showView.GGridlines.ColorRGB = true;
                                break;
                        }

                    }
                    // This tag holds timeline XML as a Unicode string. An empty string is only
                    // logged. Otherwise the text is deserialized into TimelineViewData and handed
                    // to the view together with zoominfo, which may be null.
                    if (items.Contains(574619695))
                    {
                        data = (byte[])items[574619695];
                        string tlViewDataXml = MPPUtility.getUnicodeString(data);
                        if(string.IsNullOrEmpty(tlViewDataXml))
                        {
                            Debug.WriteLine("*** tlViewDataXml is empty.");
                        }
                        else
                        {
                        XmlSerializer xmlSerializer = new XmlSerializer(typeof(TimelineViewData));
                        using (StringReader sr = new StringReader(tlViewDataXml))
                        {
                            try
                            {
                                TimelineViewData tlViewData = xmlSerializer.Deserialize(sr) as TimelineViewData;
                                if (tlViewData != null)
                                {
                                    Debug.WriteLine("***tlViewData is deserialized OK.");
                                    Debug.WriteLine(tlViewData.ToString());
                                }
                                else
                                {
                                    Debug.WriteLine("***FAIL: tlViewData is deserialized with a null value.");
                                }

                                // The zoom level is set before the timeline data, and both calls
                                // run even when deserialization yields null.
                                showView.SetTimelineTimescale(zoominfo);
                                showView.SetMppTimelineViewData(tlViewData);        // invoke UI model methods to set the timeline view data to our view model
                            }
                            catch (Exception ex)
                            {
                                // On any failure the XML text is attached to the tracked error.
                                // The exception is then rethrown, which ends the whole view read.
                                Dictionary<string, string> data2 = new Dictionary<string, string>()
                                {
                                    { "TLViewDataXml", !string.IsNullOrEmpty(tlViewDataXml) ? tlViewDataXml : string.Empty }
                                };
                                src.support.Tracking.Tracking.TrackError(ex, data2);
                                throw;                              
                            }
                        }
                        }
                    }
                }
                //S_0300000B - HeaderFooterRTFCenter - Memory ArrayByte
                data = viewVarData.getArray(viewData1.ID, 20);
                // Block type 20 is read for viewData1 whenever it exists. Nine int lengths at
                // bytes 0 to 32 are followed, from byte 36, by the header, footer and legend texts
                // packed back to back in left, center, right order.
                if (data != null)
                {
                    try
                    {
                        int lengthString = 0;
                        lengthString = MPPUtility.getInt(data, 0);
                        int lengthString1 = MPPUtility.getInt(data, 4);
                        int lengthString2 = MPPUtility.getInt(data, 8);
                        int lengthString3 = MPPUtility.getInt(data, 12);
                        int lengthString4 = MPPUtility.getInt(data, 16);
                        int lengthString5 = MPPUtility.getInt(data, 20);
                        int lengthString6 = MPPUtility.getInt(data, 24);
                        int lengthString7 = MPPUtility.getInt(data, 28);
                        int lengthString8 = MPPUtility.getInt(data, 32);

                        int offsetToString = 36;
                        byte[] stringByte;
                        // A part whose length is zero or would overrun is skipped without
                        // advancing the position. For example, lengths 10, 0 and 20 put the left
                        // text at 36–45, skip the center and take the right text from 46–65.
                        if (lengthString > 0 && offsetToString + lengthString <= data.Length)
                        {
                            stringByte = new byte[lengthString];
                            Buffer.BlockCopy(data, offsetToString, stringByte, 0, lengthString);
                            // Each text is decoded by MPPUtility.getString and passed through
                            // ReplaceKeys before being stored.
                            viewData1.Header_RTF_Left = ReplaceKeys(MPPUtility.getString(stringByte));
                            offsetToString += lengthString;
                        }
                        if (lengthString1 > 0 && offsetToString + lengthString1 <= data.Length)
                        {
                            stringByte = new byte[lengthString1];
                            Buffer.BlockCopy(data, offsetToString, stringByte, 0, lengthString1);
                            viewData1.Header_RTF_Center = ReplaceKeys(MPPUtility.getString(stringByte));
                            offsetToString += lengthString1;
                        }
                        if (lengthString2 > 0 && offsetToString + lengthString2 <= data.Length)
                        {
                            stringByte = new byte[lengthString2];
                            Buffer.BlockCopy(data, offsetToString, stringByte, 0, lengthString2);
                            viewData1.Header_RTF_Right = ReplaceKeys(MPPUtility.getString(stringByte));
                            offsetToString += lengthString2;
                        }

                        if (lengthString3 > 0 && offsetToString + lengthString3 <= data.Length)
                        {
                            stringByte = new byte[lengthString3];
                            Buffer.BlockCopy(data, offsetToString, stringByte, 0, lengthString3);
                            viewData1.Footer_RTF_Left = ReplaceKeys(MPPUtility.getString(stringByte));
                            offsetToString += lengthString3;
                        }
                        if (lengthString4 > 0 && offsetToString + lengthString4 <= data.Length)
                        {
                            stringByte = new byte[lengthString4];
                            Buffer.BlockCopy(data, offsetToString, stringByte, 0, lengthString4);
                            viewData1.Footer_RTF_Center = ReplaceKeys(MPPUtility.getString(stringByte));
                            offsetToString += lengthString4;
                        }
                        if (lengthString5 > 0 && offsetToString + lengthString5 <= data.Length)
                        {
                            stringByte = new byte[lengthString5];
                            Buffer.BlockCopy(data, offsetToString, stringByte, 0, lengthString5);
                            viewData1.Footer_RTF_Right = ReplaceKeys(MPPUtility.getString(stringByte));
                            offsetToString += lengthString5;
                        }
                        //Legend
                        if (lengthString6 > 0 && offsetToString + lengthString6 <= data.Length)
                        {
                            stringByte = new byte[lengthString6];
                            Buffer.BlockCopy(data, offsetToString, stringByte, 0, lengthString6);
                            viewData1.Legend_RTF_Left = ReplaceKeys(MPPUtility.getString(stringByte));
                            offsetToString += lengthString6;
                        }
                        if (lengthString7 > 0 && offsetToString + lengthString7 <= data.Length)
                        {
                            stringByte = new byte[lengthString7];
                            Buffer.BlockCopy(data, offsetToString, stringByte, 0, lengthString7);
                            viewData1.Legend_RTF_Center = ReplaceKeys(MPPUtility.getString(stringByte));
                            offsetToString += lengthString7;
                        }
                        if (lengthString8 > 0 && offsetToString + lengthString8 <= data.Length)
                        {
                            stringByte = new byte[lengthString8];
                            Buffer.BlockCopy(data, offsetToString, stringByte, 0, lengthString8);
                            viewData1.Legend_RTF_Right = ReplaceKeys(MPPUtility.getString(stringByte));
                            offsetToString += lengthString8;
                        }
                    }
                    catch { };
                }
            }


            ////Timescale Linebreaks
            exploded_count_List_Index = 0;
            // The drawing pass walks every Var2Data entry in map order, and only when some Gantt
            // view was queued.
            if (exploded_List.Count > 0)
            {
                int j = 0;
                while (j < viewVarData.m_map.Count)
                {
                    data = (byte[])viewVarData.m_map.GetByIndex(j);
                    // Entries of 28 bytes or fewer are skipped. Only entries whose byte 28 is 0
                    // and whose first short is a positive count are considered.
                    if (data.Length > 28)
                    {
                        blockLength = MPPUtility.getByte(data, 28);
                    }
                    else
                    {
                        j++;
                        continue;
                    }
                    if (blockLength == 0)
                    {
                        explodedIdCount = MPPUtility.getShort(data, 0);
                        if (explodedIdCount > 0)
                        {
                            // Entries are matched to queued views one at a time. The next queued
                            // view claims the first later entry whose count equals the count it
                            // declared. A mismatch skips the entry and keeps waiting for the same
                            // view.
                            if (exploded_List.Count <= exploded_count_List_Index)
                            {
                                j++;
                                continue;
                            }
                            ViewData exploded_ViewData = (ViewData)exploded_List[exploded_count_List_Index];
                            if (explodedIdCount != (Int32)exploded_count_List[exploded_count_List_Index])
                            {
                                j++;
                                continue;
                            }
                            exploded_count_List_Index++;
                            if (exploded_ViewData.Drawings == null)
                            {
                                exploded_ViewData.Drawings = new ArrayList();
                            }
                            // Drawing records are 87 bytes each, starting with offset at 6. The
                            // type byte sits 4 bytes before the offset. Shape-specific data can
                            // add to the step before the 87 is added.
                            fimptMax = 87;
                            offset = 6;
                            for (int k = 0; k < explodedIdCount; k++)
                            {
                                Drawing drawingView = new Drawing();
                                drawingView.Type = (Int32)MPPUtility.getByte(data, offset - 4);
                                int unknown1 = MPPUtility.getInt(data, offset - 2);

                                drawingView.Pos_H_Task = (short)MPPUtility.getShort(data, offset + 7);
                                drawingView.Pos_V_Task = (short)MPPUtility.getShort(data, offset + 9);
                                drawingView.AttachmentPoint = (Int32)MPPUtility.getByte(data, offset + 11);
                                drawingView.SizeWidth = (short)MPPUtility.getShort(data, offset + 13);
                                drawingView.SizeHeight = (short)MPPUtility.getShort(data, offset + 15);
                                drawingView.Pos_ID_Task = (short)MPPUtility.getShort(data, offset + 17);


                                drawingView.ZOrder = (Int32)MPPUtility.getByte(data, offset + 21);
                                drawingView.Fill_Color = (Int32)MPPUtility.getByte(data, offset + 25);
                                drawingView.Fill_Pattern = (Int32)MPPUtility.getByte(data, offset + 26);
                                drawingView.Line_Color = (Int32)MPPUtility.getByte(data, offset + 27);
                                drawingView.Line_Line = (Int32)MPPUtility.getByte(data, offset + 28);

                                drawingView.Pos_Date_Tml = MPPUtility.getAvailDate(data, offset + 29);
                                drawingView.Pos_V_Tml = (short)MPPUtility.getShort(data, offset + 33);
                                // AttachedToTimescale is decided from the raw ID, where -1 means
                                // no task. This must happen before the ID is replaced by the
                                // task's display ID below.
                                drawingView.AttachedToTimescale = (drawingView.Pos_ID_Task == -1);
                                // Negative vertical timescale positions are clamped to 0.
                                if (drawingView.Pos_V_Tml < 0) drawingView.Pos_V_Tml = 0;

                                // When a task with the stored unique ID exists, Pos_ID_Task is
                                // replaced by that task's ID. Otherwise the raw value stays.
                                Task task1 = mFile.getTaskByUniqueID(drawingView.Pos_ID_Task);
                                if (task1 != null) drawingView.Pos_ID_Task = (int)task1.ID;

                                MPPPoint point;
                                switch ((Drawing.ShapeTypes)drawingView.Type)
                                {
                                    // A polygon's point count is the byte at +83, and its points
                                    // are X/Y short pairs from +101. The record then grows by 4
                                    // bytes per point plus 18. For example, 3 points starting at
                                    // offset 6 put the next record at 6 + 30 + 87 = 123.
                                    case Drawing.ShapeTypes.POLYGON:
                                        int polygonSize = MPPUtility.getByte(data, offset + 83);
                                        for (int l = 0; l < polygonSize; l++)
                                        {
                                            point = new MPPPoint(0);
                                            point.X = (short)MPPUtility.getShort(data, offset + 101 + l * 4);
                                            point.Y = (short)MPPUtility.getShort(data, offset + 101 + l * 4 + 2);
                                            drawingView.Coordinates.Add(point);

                                        }
                                        offset += polygonSize * 4 + 18;
                                        break;
                                    // A text box's string starts at +112. The record grows by
                                    // (length + 1) × 2 + 29. For example, "Hi" adds 35, so the
                                    // next record starts at 6 + 35 + 87 = 128.
                                    case Drawing.ShapeTypes.TEXT_BOX:
                                        drawingView.Text = MPPUtility.getUnicodeString(data, offset + 112);
                                        offset += (drawingView.Text.Length + 1) * 2 + 29;
                                        break;

                                    // An arc stores one point at +77 and an orientation byte at
                                    // +83, and its record is one byte longer than the base 87.
                                    case Drawing.ShapeTypes.ARC:
                                        point = new MPPPoint(0);
                                        point.X = (short)MPPUtility.getShort(data, offset + 77);
                                        point.Y = (short)MPPUtility.getShort(data, offset + 79);
                                        drawingView.Coordinates.Add(point);
                                        drawingView.Orientation = MPPUtility.getByte(data, offset + 83);
                                        offset += 1;
                                        break;

                                    // Lines and arrows store two points, at +73 and +77.
                                    // Rectangles use the same positions, while ovals keep only the
                                    // second point. None of these change the record length.
                                    case Drawing.ShapeTypes.LINE:
                                    case Drawing.ShapeTypes.ARROW:
                                        point = new MPPPoint(0);
                                        point.X = (short)MPPUtility.getShort(data, offset + 73);
                                        point.Y = (short)MPPUtility.getShort(data, offset + 75);
                                        drawingView.Coordinates.Add(point);
                                        point = new MPPPoint(0);
                                        point.X = (short)MPPUtility.getShort(data, offset + 77);
                                        point.Y = (short)MPPUtility.getShort(data, offset + 79);
                                        drawingView.Coordinates.Add(point);
                                        break;

                                    case Drawing.ShapeTypes.OVAL:
                                        point = new MPPPoint(0);
                                        point.X = (short)MPPUtility.getShort(data, offset + 77);
                                        point.Y = (short)MPPUtility.getShort(data, offset + 79);
                                        drawingView.Coordinates.Add(point);
                                        break;

                                    case Drawing.ShapeTypes.RECTANGLE:
                                        point = new MPPPoint(0);
                                        point.X = (short)MPPUtility.getShort(data, offset + 73);
                                        point.Y = (short)MPPUtility.getShort(data, offset + 75);
                                        drawingView.Coordinates.Add(point);
                                        point = new MPPPoint(0);
                                        point.X = (short)MPPUtility.getShort(data, offset + 77);
                                        point.Y = (short)MPPUtility.getShort(data, offset + 79);
                                        drawingView.Coordinates.Add(point);
                                        break;
                                }

                                exploded_ViewData.Drawings.Add(drawingView);
                                offset += fimptMax;
                            }
                        }
                    }
                    j++;
                }
            }

        }
    }
}
