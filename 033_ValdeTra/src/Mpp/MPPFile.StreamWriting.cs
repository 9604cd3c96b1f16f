/*
 * Writes project settings, views, tables, calendars and agile data back into the compound-file
 * streams under the "   114" and "   214" directories. Each Props-style stream is a run of tagged
 * records: a 12-byte header (size, key, type) followed by the data. The writers read a stream with
 * GetDocumentEntry, patch records in memory through replaceData or by appending new records, and
 * add the total size growth to the two counters at offsets 0 and 4. They then store the bytes back
 * with SetDocumentEntry. The getData overloads turn typed values into the raw bytes placed in
 * those records, and the remaining methods trigger schedule calculation and percent-complete
 * updates.
 */
using ValdeTra.src.mpp;
using ValdeTra.src.mpp.Agile;
using ValdeTra.src.schedule.PDM;
using ValdeTra.Support.Collections;
using Newtonsoft.Json;
using ValdeTra.poifs.filesystem;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ValdeTra.Mpp
{
    public partial class MPPFile
    {
        /// <summary>
        /// Rebuilds the "   114" Props stream from the project header, default settings, currency
        /// settings and options. It then writes the task and resource custom-field props. Only the
        /// size differences returned for variable-length records (strings, mask, subprojects, agile
        /// keys) are summed into headerSize; the fixed-width replacements discard their result.
        /// </summary>
        internal void SetProps114()
        {
            // Block 1 maps to the "   114" directory, and an empty directory name reads Props
            // straight from it.
            byte[] data = GetDocumentEntry(1, "", "Props");
            int headerSize = 0;
            int sizeFieldSize = 16;
            Assembly thisAssembly = typeof(MPPFile).GetTypeInfo().Assembly;
            AssemblyName thisAssemblyName = new AssemblyName(thisAssembly.FullName.ToString());
            // The build number becomes a time of day on today's date: build 125 gives 125 / 60 = 2
            // hours and 125 % 60 = 5 minutes, so DateLastUpdated is today at 02:05.
            int build = thisAssemblyName.Version.Build;
            //Apply our custom build number to the DateLastUpdated Field
            ProjectHeader.DateLastUpdated = DateTime.Today.AddHours(build / 60).AddMinutes(build % 60);

            // Records start after a 16-byte stream header, so every lookup begins scanning at
            // offset 16.
            replaceData(ref data, Props.START, sizeFieldSize, ProjectHeader.StartDate);
            replaceData(ref data, Props.FINISH, sizeFieldSize, ProjectHeader.FinishDate);
            // A status date left at DateTime.MinValue is not written, so the template's existing
            // record stays as it is.
            if (ProjectHeader.StatusDate != DateTime.MinValue)
                replaceData(ref data, Props.DATE_STATUS, sizeFieldSize, ProjectHeader.StatusDate);
            replaceData(ref data, Props.DATE_LAST_UPDATED, sizeFieldSize, ProjectHeader.DateLastUpdated);
            // The enum is narrowed through int to a 2-byte short, so the record holds a 2-byte
            // value.
            replaceData(ref data, Props.WEEK_START_DAY, sizeFieldSize, (short)(int)ProjectHeader.WeekStartDay);
            // Name and calendar are strings whose length can change, so their size differences are
            // accumulated for the header counters.
            headerSize += replaceData(ref data, Props.NAME, sizeFieldSize, ProjectHeader.ProjectTab);
            headerSize += replaceData(ref data, Props.CALENDAR, sizeFieldSize, ProjectHeader.Calendar);
            // The flag is stored inverted: collapsed (true) writes 0 and expanded writes 1.
            replaceData(ref data, Props.UNASSIGNED_COLLAPSED, sizeFieldSize, (short)(UnassignedCollapsed ? 0 : 1));
            replaceData(ref data, Props.CRITICAL_SLACK_DAYS, sizeFieldSize, CriticalSlackDays);
            // Hours are stored as minutes: 8 hours per day becomes 480 and 40 hours per week
            // becomes 2400.
            replaceData(ref data, Props.HOURS_PER_DAY, sizeFieldSize, (int)(DefaultSettings.DefaultHoursInDay * 60));
            replaceData(ref data, Props.HOURS_PER_WEEK, sizeFieldSize, (int)(DefaultSettings.DefaultHoursInWeek * 60));
            replaceData(ref data, Props.DAYS_PER_MONTH, sizeFieldSize, (short)(int)DefaultSettings.DefaultDaysPerMonth);
            replaceData(ref data, Props.DURATION_UNITS, sizeFieldSize, (short)MPPUtility.getDurationUnits(Options.Schedule.DurationTypeUnits));
            replaceData(ref data, Props.WORK_UNITS, sizeFieldSize, (short)MPPUtility.getWorkUnits(Options.Schedule.WorkTypeUnits));
            replaceData(ref data, Props.TASK_TYPE, sizeFieldSize, (short)(int)DefaultSettings.DefaultTaskType);
            replaceData(ref data, Props.TASK_MODE, sizeFieldSize, (short)(int)DefaultSettings.DefaultTaskMode);
            headerSize += replaceData(ref data, Props.CURRENCY_SYMBOL, sizeFieldSize, CurrencySettings.CurrencySymbol);
            headerSize += replaceData(ref data, Props.CURRENCY_NAME, sizeFieldSize, CurrencySettings.getCurrencyName());
            replaceData(ref data, Props.CURRENCY_PLACEMENT, sizeFieldSize, (short)CurrencySettings.SymbolPosition);
            replaceData(ref data, Props.CURRENCY_DIGITS, sizeFieldSize, (short)CurrencySettings.CurrencyDigits);
            if (Outline_Code != null && Outline_Code.MaskData != null)
                headerSize += replaceData(ref data, Props.OUTLINE_MASK, sizeFieldSize, Outline_Code.MaskData);
            // Default start and end times are stored as tenths of a minute since midnight: 08:00
            // is 480 minutes, written as 4800.
            replaceData(ref data, Props.START_TIME, sizeFieldSize, (short)(DateTimeSettings.DefaultStartTimeAsDate.TimeOfDay.TotalMinutes * 10));
            replaceData(ref data, Props.END_TIME, sizeFieldSize, (short)(DateTimeSettings.DefaultEndTimeAsDate.TimeOfDay.TotalMinutes * 10));

            replaceDataBaselineLastSaveDate(ref data, sizeFieldSize);

            // This call receives the current array reference and cannot replace it, so it writes
            // into the buffer as resized by the replacements above.
            Options.Edit.SaveInProps114(data);
            // Subprojects and the two agile keys can grow the stream, and their byte counts join
            // the running total.
            headerSize += replaceDataSubprojects(ref data, sizeFieldSize);
            headerSize += AddOrReplacePropsAgileMethodologyKey(ref data, sizeFieldSize);
            headerSize += AddOrReplacePropsAgileCustomDateKey(ref data, sizeFieldSize);
            // Both counters grow by the same total: a name growing from 10 to 14 bytes plus a
            // newly appended 14-byte agile record adds 18 to each.
            MPPUtility.IntAdd(data, 0, headerSize);
            MPPUtility.IntAdd(data, 4, headerSize);
            // The patched buffer replaces the Props document before the task and resource
            // custom-field streams are written.
            SetDocumentEntry(1, "", "Props", data);
            SetTasksOrResourceProps114("TBkndTask", Task_Custom_Fields);
            SetTasksOrResourceProps114("TBkndRsc", Resource_Custom_Fields);
        }

        /// <summary>
        /// Writes each stored baseline save date into its own record, keyed by 37753749 plus the
        /// dictionary key. Key 3, for example, targets record 37753752. Entries equal to
        /// DateTime.MinValue are skipped, and the size difference is not reported because a date
        /// has a fixed width.
        /// </summary>
        internal void replaceDataBaselineLastSaveDate(ref byte[] props, int header)
        {
            foreach (var item in BaselineLastSaveDate)
            {
                if (item.Value != DateTime.MinValue)
                {
                    replaceData(ref props, 37753749 + item.Key, header, item.Value);
                }
            }
        }

        /// <summary>
        /// Collects the non-null SubPrjInfo of every task in AllTasks order and numbers them 1, 2,
        /// 3…, overwriting any earlier IDs. It then replaces the SUBPROJECTS record with the
        /// serialized key list and returns that record's size change.
        /// </summary>
        internal int replaceDataSubprojects(ref byte[] props, int header)
        {
            KeyList outsLinks = new KeyList(64);
            List<SubprojectInfo> subproj = AllTasks.Select(t => ((Task)t).SubPrjInfo).Where(s => s != null).ToList();
            int i = 1;
            foreach (var sub in subproj)
            {
                sub.ID = i++;
                outsLinks.AddItem(sub.GetKeys());
            }
            int headerSize = replaceData(ref props, Props.SUBPROJECTS, header, outsLinks.GetData());
            return headerSize;
        }

        /// <summary>
        /// Walks the records, using the short at offset 12 as the record count and starting at the
        /// given offset. If the agile-methodology key exists, its 2-byte value is overwritten in
        /// place and 0 is returned because the size is unchanged. Otherwise a 14-byte record
        /// (length 2, key, type 2, value) is appended to the end, the count is incremented, and 14
        /// is returned.
        /// </summary>
        internal int AddOrReplacePropsAgileMethodologyKey(ref byte[] data, int headerSize)
        {
            int cnt = MPPUtility.getShort(data, 12);
            int offset = headerSize;
            for (int i = 0; i < cnt; i++)
            {
                int len = MPPUtility.getInt(data, offset);
                int keyId = MPPUtility.getInt(data, offset + 4);
                if (keyId == 37753823)
                {
                    MPPUtility.setShort (data, offset + 12, (short)this.AgileMethodology);
                    return 0;
                }
                // Skips the 12-byte header plus len data bytes to reach the next record.
                offset += len + 12;
            }
            byte[] bytes =
                       new byte[14];
            MPPUtility.setInt(bytes, 0, 2);
            MPPUtility.setInt(bytes, 4, 37753823);
            MPPUtility.setInt(bytes, 8, 2);
            MPPUtility.setShort(bytes, 12, (short)this.AgileMethodology);

            int newSize = bytes.Length;
            // The new record goes after the last byte of the stream, so it must run after every
            // in-place replacement that moves record offsets.
            byte[] newData = new byte[data.Length + newSize];
            System.Buffer.BlockCopy(data, 0, newData, 0, data.Length);
            System.Buffer.BlockCopy(bytes, 0, newData, data.Length, bytes.Length);
            data = newData;
            MPPUtility.ShortAdd(newData, 12, 1);// increments the number of entries
            return newSize;
        }

        /// <summary>
        /// Same find-or-append scheme as the methodology key, but the payload is 4 bytes, so an
        /// appended record is 16 bytes. The value is four 0xFF bytes when the agile finish date is
        /// not custom, and the encoded AgileCustomDate otherwise.
        /// </summary>
        internal int AddOrReplacePropsAgileCustomDateKey(ref byte[] data, int headerSize)
        {
            int cnt = MPPUtility.getShort(data, 12);
            int offset = headerSize;
            for (int i = 0; i < cnt; i++)
            {
                int len = MPPUtility.getInt(data, offset);
                int keyId = MPPUtility.getInt(data, offset + 4);
                if (keyId == 37753824)
                {
                    // An existing record is patched in place with the same 4-byte width, so 0 is
                    // returned as the size change.
                    if (!this.ProjectHeader.IsAgileFinishDateCustom)
                    {
                        byte[] nullDate = { 0xFF, 0xFF, 0xFF, 0xFF };
                        MPPUtility.SetBytes(data, offset + 12, nullDate, 0, 4);
                    }
                    else
                    {
                        MPPUtility.setDate(data, offset + 12, this.ProjectHeader.AgileCustomDate);
                    }
                    return 0;
                }
                offset += len + 12;
            }
            byte[] bytes =
                       new byte[16];
            MPPUtility.setInt(bytes, 0, 4);
            MPPUtility.setInt(bytes, 4, 37753824);
            MPPUtility.setInt(bytes, 8, 4);
            if (!this.ProjectHeader.IsAgileFinishDateCustom)
            {
                byte[] nullDate = { 0xFF, 0xFF, 0xFF, 0xFF };
                MPPUtility.SetBytes(bytes, 12, nullDate, 0, 4);
            }
            else
            {
                MPPUtility.setDate(bytes, 12, this.ProjectHeader.AgileCustomDate);
            }

            int newSize = bytes.Length;
            byte[] newData = new byte[data.Length + newSize];
            System.Buffer.BlockCopy(data, 0, newData, 0, data.Length);
            System.Buffer.BlockCopy(bytes, 0, newData, data.Length, bytes.Length);
            data = newData;
            MPPUtility.ShortAdd(newData, 12, 1);// increments the number of entries
            return newSize;
        }

        /// <summary>
        /// Patches the "   214" Props stream: font entries, the summary-task flag, an appended
        /// AutoFilter record, the default view name and the page-setup timescale dates. It then
        /// adds the size growth to the counters at offsets 0 and 4.
        /// </summary>
        internal void SetProps214()
        {
            byte[] data = GetDocumentEntry(2, "", "Props");
            int headerSize = 0;
            int sizeFieldSize = 16;
            int type = 2;
            int fontOffset = 204;
            int fontSize = 68;
            // Font entries are fixed 68-byte slots starting at offset 204, written in
            // MPPFonts.Values order: a short 2, the size as a short, then the name in Unicode at
            // +4. SetViews214 fills MPPFonts from formatFile.
            foreach (MPPFont font in MPPFonts.Values)
            {
                MPPUtility.setShort(data, fontOffset, 2);
                MPPUtility.setShort(data, fontOffset + 2, (short)font.Size);
                MPPUtility.setUnicode(data, fontOffset + 4, font.Name);
                fontOffset += fontSize;
            }
            // This overload rounds each scanned record's size up to a multiple of 2 while stepping
            // through the stream.
            replaceData(ref data, 54525961, sizeFieldSize, type, (short)(this.ProjectHeader.ShowProjectSummaryTask ? 1 : 0));
            // The AutoFilter button's state (Filter Active), a record the template's Props lack,
            // goes at their end: a 12-byte header (length 2, key, type 2) and the flag.
            Array.Resize(ref data, data.Length + 14);
            MPPUtility.setInt(data, data.Length - 14, 2);
            MPPUtility.setInt(data, data.Length - 10, 54525962);
            MPPUtility.setInt(data, data.Length - 6, 2);
            MPPUtility.setShort(data, data.Length - 2, (short)(this.AutoFilterActive ? 1 : 0));
            // Counts the appended AutoFilter record in the record-count short at offset 12.
            MPPUtility.ShortAdd(data, 12, 1);
            headerSize += 14;
            headerSize += replaceData(ref data, 54525959, sizeFieldSize, type, DefaultViewName);
            // Page-setup dates equal to DateTime.MinValue leave the template records untouched.
            if (PageSetupTimescaleDateRangeStart != DateTime.MinValue)
                replaceData(ref data, 54525981, sizeFieldSize, type, PageSetupTimescaleDateRangeStart);
            if (PageSetupTimescaleDateRangeFinish != DateTime.MinValue)
                replaceData(ref data, 54525982, sizeFieldSize, type, PageSetupTimescaleDateRangeFinish);
            MPPUtility.IntAdd(data, 0, headerSize);
            MPPUtility.IntAdd(data, 4, headerSize);
            SetDocumentEntry(2, "", "Props", data);
        }

        /// <summary>
        /// Each custom report serializes its own data.
        /// </summary>
        internal void SetDrawing214()
        {
            foreach (src.mpp.Report report in CustomReports)
            {
                report.SetData();
            }
        }

        /// <summary>
        /// A fresh Edl built over this file writes its data.
        /// </summary>
        internal void SetEdl214()
        {
            Edl edl = new Edl(this);
            edl.SetData();
        }

        /// <summary>
        /// Loads fonts from formatFile and registers font 0 again under key 2. It writes every
        /// custom view and every used Gantt placeholder view, then marks the unused placeholders in
        /// the CV_iew FixedMeta stream, and finally stores the outline options.
        /// </summary>
        internal void SetViews214()
        {
            MPPFonts = formatFile.MPPFonts;
            MPPFonts.Add((Int32)2, MPPFonts[(Int32)0]);
            foreach (string viewEn in customViews)
            {
                // customViews holds English keys; the Lang lookup turns each into the localized
                // name that indexes Views.
                ViewData view = this.Views[this.Lang.ValueForKey(viewEn)];
                view.EnName = ValdeTra.Mpp.Lang.GetViewEnglishName(view.Name);
                view.SetData();
            }

            foreach (KeyValuePair<ViewData, CustomGanttPlaceholder> pair in UsedCustomGanttPlaceholders)
            {
                ViewData usedView = pair.Key;
                usedView.SetData();
            }

            byte[] viewMeta = this.GetDocumentEntry(2, "CV_iew", "FixedMeta");
            byte[] viewData = this.GetDocumentEntry(2, "CV_iew", "FixedData");

            bool iViewMetaDirty = false;
            // Only placeholders that are not values in UsedCustomGanttPlaceholders get their flag
            // bytes rewritten.
            foreach (CustomGanttPlaceholder usedView in customGanttPlaceholders)
            {
                if (UsedCustomGanttPlaceholders.ContainsValue(usedView)) continue;

                iViewMetaDirty = true;
                MPPUtility.setByte(viewMeta, usedView.DeletedFlagOffset, 2);//it was 0 but now we need appear that view type is Placeholder or MsProject do not know how to open such project (it try to open CustomGanttPlaceholder is a view)
                MPPUtility.setByte(viewMeta, usedView.DeletedFlagOffset + 2, 0);
            }
            if (iViewMetaDirty)
            {
                MPPUtility.setByte(viewMeta, 4, 6); //we need to change DirtyFlag othrewise some project will not open.
            }

            SetDocumentEntry(2, "CV_iew", "FixedMeta", viewMeta);
            // FixedData is read and stored back unchanged here.
            SetDocumentEntry(2, "CV_iew", "FixedData", viewData);

            SaveOutlineOptions();
        }

        /// <summary>
        /// Writes the outline-options byte at index 62 of CV_iew/Var2Data. This happens only when
        /// the stream is longer than 64 bytes; the stream is stored back in either case.
        /// </summary>
        private void SaveOutlineOptions()
        {
            string dir = "CV_iew";
            string entryVar2Data = "Var2Data";
            byte[] cv_ewVar2Data = this.GetDocumentEntry(2, dir, entryVar2Data);
            if (cv_ewVar2Data.Length > 64)
            {
                cv_ewVar2Data[62] = this.ProjectHeader.GetSaveDataForViewOutlineOptions();
            }
            this.SetDocumentEntry(2, dir, entryVar2Data, cv_ewVar2Data);
        }

        /// <summary>
        /// Walks root → "   214" → CV_iew → VarMeta and returns the document itself rather than a
        /// copy of its bytes.
        /// </summary>
        internal POIFSDocument GetCViewVarMeta()
        {
            string CONST_ = "   214";
            string directory = "CV_iew";
            string entry = "VarMeta";
            DirectoryEntry dr = (DirectoryEntry)fs.Root.getEntry(CONST_);
            dr = (DirectoryEntry)dr.getEntry(directory);
            DocumentNode nodeVarMeta = (DocumentNode)dr.getEntry(entry);
            return nodeVarMeta.Document;
        }

        /// <summary>
        /// Table.InitData runs first, then each table is bound to this file, numbered 1, 2, 3… in
        /// list order and serialized.
        /// </summary>
        internal void SetTable214()
        {
            Table.InitData(this);
            int tableId = 0;
            foreach (Table table in Tables)
            {
                table.mFile = this;
                table.ID = ++tableId;
                table.SetData();
            }
        }

        /// <summary>
        /// Returns the first table whose ResourceFlag matches and whose name equals the localized
        /// "kTable_Entry" text, or null if none matches.
        /// </summary>
        public Table GetEntryTable(bool isResource = false)
        {
            string entryTableName = this.Lang.ValueForKey("kTable_Entry");
            foreach (Table table in this.Tables)
            {
                if (table.ResourceFlag == isResource && table.Name == entryTableName)
                {
                    return table;
                }
            }
            return null;
        }

        /// <summary>
        /// Renumbers resources 1..n (UniqueID and ID) and links each non-base resource calendar to
        /// its resource. It then renumbers all calendars 1..n in UniqueID order, and only then
        /// updates base references and serializes each calendar.
        /// </summary>
        internal void SetCalendars114()
        {
            int index = 0;
            foreach (Resource resource in AllResources)
            {
                index++;
                resource.UniqueID = index;
                resource.ID = index;
                if (resource.ResourceCalendar != null && !resource.ResourceCalendar.IsBaseCalendar)
                {
                    resource.ResourceCalendar.m_ResourceID = resource.UniqueID;
                    MPXCalendar baseCalendar = resource.ResourceCalendar.BaseCalendar;
                    // A non-"Standard" base calendar with UniqueID 2–9999 is lifted by 10000, for
                    // example 5 becomes 10005, so the sort below places it after all calendars
                    // under 10000. A base calendar shared by several resources is lifted only
                    // once, because after the first lift its UniqueID is no longer below 10000.
                    if (baseCalendar.Name != "Standard" && baseCalendar.UniqueID > 1 && baseCalendar.UniqueID < 10000)
                        baseCalendar.UniqueID += 10000;
                }
            }
            int newUniqueID = 1;
            List<object> calendarsByUniqueID = (from x in this.Calendars
                                  orderby ((MPXCalendar)x).UniqueID
                                  select x).ToList<object>();
            foreach (MPXCalendar calendar in calendarsByUniqueID)
            {
                calendar.UniqueID = newUniqueID;
                newUniqueID++;
            }
            // Renumbering kept the sorted order, so this list has the same order. UpdateBaseUID
            // runs only after every calendar has its final UniqueID.
            List<object> renumberedCalendars = (from x in this.Calendars
                                  orderby ((MPXCalendar)x).UniqueID
                                  select x).ToList<object>();
            foreach (MPXCalendar calendar in renumberedCalendars)
            {
                calendar.UpdateBaseUID();
                calendar.SetData();
            }
        }

        internal void SetBoardColumn114()
        {
            if (BoardColumns != null)
            {
                BoardColumns.SetData();
            }
        }

        internal void SetSprint114()
        {
            Sprints.SetData();
        }

        /// <summary>
        /// Converts a value to record bytes. Null yields an empty array and byte arrays pass
        /// through unchanged. Wrapper types are unwrapped first: cost is scaled by 100 (12.34
        /// becomes 1234.0), and percent is rounded away from zero to a short (42.5 becomes 43).
        /// With allowEmpty false, MinValue dates, zero doubles, empty strings, empty notes and
        /// all-empty string arrays fall through to an empty array, as do unmatched types. Int16 and
        /// Int32 values are always encoded.
        /// </summary>
        internal byte[] getData(Object value, bool allowEmpty = true)
        {
            if (value == null) return new byte[0];

            if (value is byte[]) return (byte[])value;

            {
                if (value is MPPDate) value = ((MPPDate)value).Date;
                // A duration becomes an int here, so it is caught by the Int32 branch below.
                if (value is MPPDuration) value = (int)((MPPDuration)value).MppValue;
                if (value is MPPCost) value = (double)(((MPPCost)value).Cost) * 100.0;
                if (value is MPPNumber) value = (double)(((MPPNumber)value).Number);
                if (value is MPPWork) value = (double)(((MPPWork)value).MppValueRaw);
                if (value is MPPPercent) value = (short)Math.Round(((MPPPercent)value).Percent, 0, MidpointRounding.AwayFromZero);
                if (value is MPPEarnedValueMethod) value = (short)((MPPEarnedValueMethod)value).EarnedValueMethod;
            }
            if (value is DateTime) if (allowEmpty || (DateTime)value != DateTime.MinValue) return getData((DateTime)value);
            if (value is Int16) return getData((Int16)value);
            if (value is Int32) return getData((Int32)value);
            if (value is Double) if (allowEmpty || (Double)value != 0) return getData((Double)value);
            if (value is String) if (allowEmpty || (String)value != String.Empty) return getData((String)value, true);
            // Note RTF text is written one byte per character with a terminator, not as Unicode.
            if (value is MPPNote) if (allowEmpty || !((MPPNote)value).isEmpty) return getData(((MPPNote)value).RTFText, false);
            if (value is String[])
            {
                Boolean canSkip = true;
                foreach (String val in (String[])value) if (!String.IsNullOrEmpty(val)) canSkip = false;
                if (allowEmpty || !canSkip) return getData((String[])value);
            }
            if (value is RecurringTask) return getData((RecurringTask)value);

            return new byte[0];
        }

        /// <summary>
        /// Encodes a date as a 4-byte timestamp.
        /// </summary>
        internal byte[] getData(DateTime value)
        {
            byte[] data = new byte[4];
            MPPUtility.setTimestamp(data, 0, value);
            return data;
        }

        internal byte[] getData(Int16 value)
        {
            byte[] data = new byte[2];
            MPPUtility.setShort(data, 0, value);
            return data;
        }

        internal byte[] getData(Int32 value)
        {
            byte[] data = new byte[4];
            MPPUtility.setInt(data, 0, value);
            return data;
        }

        internal byte[] getData(Double value)
        {
            byte[] data = new byte[8];
            MPPUtility.setDouble(data, 0, value);
            return data;
        }

        internal byte[] getData(String value, bool unicode = true)
        {
            return getData(value, unicode, true);
        }

        /// <summary>
        /// Expects at least three non-null strings. The total is 12 header bytes plus three
        /// sub-records of 12 bytes each plus each string's UTF-16 text and terminator: "ab", "c",
        /// "" gives 12 + 36 + (2+1+0+3)*2 = 60 bytes. The total goes at offset 0, the shorts 1 and
        /// 4 at offsets 6 and 8, then sub-records with ids 0, 1, 2 and type 12.
        /// </summary>
        internal byte[] getData(String[] value)
        {
            int keyLen = 12;
            int lenOffset = 12;
            int dataLen = 12 + lenOffset * 3 + (value[0].Length + value[1].Length + value[2].Length + 3) * 2;
            byte[] data = new byte[dataLen];
            MPPUtility.setInt(data, 0, dataLen);
            MPPUtility.setShort(data, 6, 1);
            MPPUtility.setShort(data, 8, 4);
            int dataOffset = keyLen;
            dataOffset += setUnicodeKey(data, dataOffset, value[0], 0, 12);
            dataOffset += setUnicodeKey(data, dataOffset, value[1], 1, 12);
            dataOffset += setUnicodeKey(data, dataOffset, value[2], 2, 12);
            return data;
        }

        /// <summary>
        /// Packs the recurrence settings into a fixed 76-byte (0x4C) block whose first int is its
        /// own length. Offsets 22–23, 66–67 and 72–75 are never written and stay zero.
        /// </summary>
        internal byte[] getData(RecurringTask recurringInfo)
        {
            byte[] data = new byte[0x4C];
            MPPUtility.setInt(data, 0, data.Length);
            MPPUtility.setTimestamp(data, 4, recurringInfo.StartDate);
            MPPUtility.setTimestamp(data, 8, recurringInfo.FinishDate);
            MPPUtility.setInt(data, 12, recurringInfo.Duration);
            // DurationType is a numeric string; Int16.Parse throws on anything else.
            MPPUtility.setShort(data, 16, Int16.Parse(recurringInfo.DurationType));
            MPPUtility.setShort(data, 18, (Int16)recurringInfo.NumberOfOccurrences);
            MPPUtility.setShort(data, 20, (Int16)recurringInfo.RecurranceType);
            MPPUtility.setShort(data, 24, (Int16)recurringInfo.LengthRadioIndex);
            MPPUtility.setShort(data, 26, (Int16)recurringInfo.DailyBoxRadioIndex);
            // WeeklyBoxDayOfWeekIndex must hold at least seven digit characters, one per weekday,
            // each stored as its numeric value.
            char[] weekDays = recurringInfo.WeeklyBoxDayOfWeekIndex.ToCharArray();
            MPPUtility.setShort(data, 28, getShort(weekDays[0]));
            MPPUtility.setShort(data, 30, getShort(weekDays[1]));
            MPPUtility.setShort(data, 32, getShort(weekDays[2]));
            MPPUtility.setShort(data, 34, getShort(weekDays[3]));
            MPPUtility.setShort(data, 36, getShort(weekDays[4]));
            MPPUtility.setShort(data, 38, getShort(weekDays[5]));
            MPPUtility.setShort(data, 40, getShort(weekDays[6]));
            MPPUtility.setShort(data, 42, (Int16)recurringInfo.MonthlyBoxRadioIndex);
            MPPUtility.setShort(data, 44, (Int16)recurringInfo.YearlyBoxRadioIndex);
            MPPUtility.setShort(data, 46, (Int16)recurringInfo.DailyBoxComboIndex);
            MPPUtility.setShort(data, 48, (Int16)recurringInfo.WeeklyBoxComboIndex);
            MPPUtility.setShort(data, 50, (Int16)recurringInfo.MonthlyBoxFirstLastComboIndex);
            MPPUtility.setShort(data, 52, (Int16)recurringInfo.MonthlyBoxDayComboIndex);
            MPPUtility.setShort(data, 54, (Int16)recurringInfo.MonthlyBoxBottomRadioFrequencyComboIndex);
            MPPUtility.setShort(data, 56, (Int16)recurringInfo.MonthlyBoxDayIndex);
            MPPUtility.setShort(data, 58, (Int16)recurringInfo.MonthlyBoxTopRadioFrequencyComboIndex);
            MPPUtility.setShort(data, 60, (Int16)recurringInfo.YearlyBoxFirstLastComboIndex);
            MPPUtility.setShort(data, 62, (Int16)recurringInfo.YearlyBoxDayComboIndex);
            MPPUtility.setShort(data, 64, (Int16)recurringInfo.YearlyBoxMonthComboIndex);
            MPPUtility.setTimestamp(data, 68, recurringInfo.YearlyBoxDate);
            return data;
        }


        /// <summary>
        /// Converts a digit character to its value by subtracting '0': '7' becomes 7.
        /// </summary>
        internal Int16 getShort(Char x)
        {
            return (Int16)(x - '0');
        }

        /// <summary>
        /// Writes one sub-record: a 12-byte header (byte length including a 2-byte terminator, id,
        /// type), the UTF-16 units, then a zero terminator. It returns the bytes used: "ab" gives
        /// length 6 and returns 18.
        /// </summary>
        internal int setUnicodeKey(byte[] data, int offset, String value, int id, int type)
        {
            int lenth = value.Length * 2 + 2;
            MPPUtility.setInt(data, offset, lenth);
            MPPUtility.setInt(data, offset + 4, id);
            MPPUtility.setInt(data, offset + 8, type);
            for (int i = 0; i < value.Length; i++)
            {
                // Each UTF-16 code unit, surrogates included, is stored as 16 bits.
                int val = value[i];
                MPPUtility.setShort(data, offset + 12 + i * 2, (Int16)val);
            }
            MPPUtility.setShort(data, offset + 12 + lenth - 2, 0);
            return lenth + 12;
        }

        /// <summary>
        /// The length is the character count times 1 or 2 bytes, plus one terminator unit if
        /// requested. The terminator stays zero from array initialization. Single-byte mode keeps
        /// only the low 8 bits of each character. For example, "ab" as Unicode with a terminator
        /// gives 6 bytes.
        /// </summary>
        internal byte[] getData(String value, bool isUnicode, bool isNullTerminated)
        {
            int step = isUnicode ? 2 : 1;
            int len = value.Length * step + (isNullTerminated ? step : 0);
            byte[] data = new byte[len];
            for (int i = 0; i < value.Length; i++)
            {
                int x = value[i];
                if (isUnicode) MPPUtility.setShort(data, i * step, (Int16)x); else data[i] = (byte)x;
            }
            return data;
        }

        /// <summary>
        /// Finds the record with the given key and replaces its data with the encoded value. It
        /// builds a new array sized by the difference, copies the part before the data, shifts the
        /// tail, then inserts the value. It returns the size difference, which callers accumulate
        /// for the header counters, or 0 if the key is not found.
        /// </summary>
        internal int replaceData(ref byte[] data, int key, int header, Object value)
        {
            byte[] dataValue = getData(value);
            int offset = header;
            int keyValue = 0;
            int size = -12;
            while (keyValue != key)
            {
                // The key scan starts with size at -12 so the first pass lands on the header
                // offset itself. Each record is a 12-byte header (size, key, type) followed by
                // size bytes of data. A key the stream does not hold leaves it unchanged.
                offset += 12 + size;
                if (offset + 12 > data.Length)
                    return 0;
                size = MPPUtility.getInt(data, offset);
                keyValue = MPPUtility.getInt(data, offset + 4);
                int type = MPPUtility.getInt(data, offset + 8);
            }
            // The old data length is read as a short from the record's size field, while the new
            // size is written as a full int.
            int oldSize = MPPUtility.getShort(data, offset);
            int newSize = dataValue.Length;
            int dif = newSize - oldSize;
            MPPUtility.setInt(data, offset, newSize);
            byte[] t = new byte[data.Length + dif];
            Buffer.BlockCopy(data, 0, t, 0, offset + 12);
            // The tail is copied from just past the old data to just past the new data, so later
            // records move by dif bytes.
            Buffer.BlockCopy(data, offset + 12 + oldSize, t, offset + 12 + newSize, t.Length - offset - 12 - newSize);
            Buffer.BlockCopy(dataValue, 0, t, offset + 12, dataValue.Length);
            data = t;
            return dif;
        }

        /// <summary>
        /// Same replacement as the overload above, except that during the scan each record's size
        /// is rounded up to a multiple of align: size 5 with align 2 steps over 6 bytes.
        /// </summary>
        internal int replaceData(ref byte[] data, int key, int header, int align, Object value)
        {
            byte[] dataValue = getData(value);
            int offset = header;
            int keyValue = 0;
            int size = -12;
            while (keyValue != key)
            {
                offset += 12 + size;
                if (offset + 12 > data.Length)
                    return 0;
                size = MPPUtility.getInt(data, offset);
                keyValue = MPPUtility.getInt(data, offset + 4);
                int type = MPPUtility.getInt(data, offset + 8);
                if (size % align != 0) size = (size / align + 1) * align;
            }
            int oldSize = MPPUtility.getShort(data, offset);
            int newSize = dataValue.Length;
            int dif = newSize - oldSize;
            MPPUtility.setInt(data, offset, newSize);
            byte[] t = new byte[data.Length + dif];
            Buffer.BlockCopy(data, 0, t, 0, offset + 12);
            Buffer.BlockCopy(data, offset + 12 + oldSize, t, offset + 12 + newSize, t.Length - offset - 12 - newSize);
            Buffer.BlockCopy(dataValue, 0, t, offset + 12, dataValue.Length);
            data = t;
            return dif;
        }

        /// <summary>
        /// Block 0 reads from the root, block 1 from "   114", and any other block from "   214".
        /// An empty directory name skips the subfolder. The whole document is copied into a new
        /// array, and the read is skipped for zero-length documents.
        /// </summary>
        internal byte[] GetDocumentEntry(int _block, String _directory, String _entry)
        {
            String CONST_ = _block == 1 ? "   114" : "   214";
            String directory = _directory;
            String entry = _entry;
            DirectoryEntry dr = _block == 0 ? fs.Root : (DirectoryEntry)fs.Root.getEntry(CONST_);
            if (directory != String.Empty)
            {
                dr = (DirectoryEntry)dr.getEntry(directory);
            }
            DocumentNode node = (DocumentNode)dr.getEntry(entry);
            POIFSDocument document = node.Document;
            byte[] data = new byte[document.Size];
            if (data.Length != 0) document.read(data, 0);
            return data;
        }

        /// <summary>
        /// Uses the same path rules keyed by the strings "0" and "1", and returns the entry instead
        /// of its bytes.
        /// </summary>
        internal DocumentEntry GetDocumentEntry(String _block, String _directory, String _entry)
        {
            String CONST_ = _block == "1" ? "   114" : "   214";
            String directory = _directory;
            String entry = _entry;
            DirectoryEntry dr = _block == "0" ? fs.Root : (DirectoryEntry)fs.Root.getEntry(CONST_);
            if (directory != String.Empty)
            {
                dr = (DirectoryEntry)dr.getEntry(directory);
            }
            DocumentEntry node = (DocumentEntry)dr.getEntry(entry);
            return node;
        }

        /// <summary>
        /// Reads from the given file system rather than this file's own, using the same path rules.
        /// </summary>
        internal byte[] GetDocumentEntry(int _block, String _directory, String _entry, POIFSFileSystem fs)
        {
            String CONST_ = _block == 1 ? "   114" : "   214";
            String directory = _directory;
            String entry = _entry;
            DirectoryEntry dr = _block == 0 ? fs.Root : (DirectoryEntry)fs.Root.getEntry(CONST_);
            if (directory != String.Empty)
            {
                dr = (DirectoryEntry)dr.getEntry(directory);
            }
            DocumentNode node = (DocumentNode)dr.getEntry(entry);
            POIFSDocument document = node.Document;
            byte[] data = new byte[document.Size];
            if (data.Length != 0) document.read(data, 0);
            return data;
        }

        /// <summary>
        /// Fills the entry with resource data loaded under the entry's name.
        /// </summary>
        internal void SetDocumentEntry(int _block, String _directory, String _entry)
        {
            SetDocumentEntry(_block, _directory, _entry, LoadResourceData(_entry));
        }

        /// <summary>
        /// Wraps the bytes in a MemoryStream rewound to position 0 and replaces the document's
        /// content, keeping its name.
        /// </summary>
        internal void SetDocumentEntry(int _block, String _directory, String _entry, byte[] data)
        {
            String CONST_ = _block == 1 ? "   114" : "   214";
            String directory = _directory;
            String entry = _entry;
            DirectoryEntry dr = _block == 0 ? fs.Root : (DirectoryEntry)fs.Root.getEntry(CONST_);
            if (directory != String.Empty)
            {
                dr = (DirectoryEntry)dr.getEntry(directory);
            }
            DocumentNode node = (DocumentNode)dr.getEntry(entry);
            POIFSDocument document = node.Document;
            MemoryStream fis = new MemoryStream();
            fis.Write(data, 0, data.Length);
            fis.Seek(0, SeekOrigin.Begin);
            document.SetData(document.Name, fis);
        }

        /// <summary>
        /// Stores oldData followed directly by newData as the document's new content.
        /// </summary>
        internal void SetDocumentEntry(int _block, String _directory, String _entry, byte[] oldData, byte[] newData)
        {
            String CONST_ = _block == 1 ? "   114" : "   214";
            String directory = _directory;
            String entry = _entry;
            DirectoryEntry dr = _block == 0 ? fs.Root : (DirectoryEntry)fs.Root.getEntry(CONST_);
            if (directory != String.Empty)
            {
                dr = (DirectoryEntry)dr.getEntry(directory);
            }
            DocumentNode node = (DocumentNode)dr.getEntry(entry);
            POIFSDocument document = node.Document;
            MemoryStream fis = new MemoryStream();
            fis.Write(oldData, 0, oldData.Length);
            fis.Write(newData, 0, newData.Length);
            fis.Seek(0, SeekOrigin.Begin);
            document.SetData(document.Name, fis);
        }

        /// <summary>
        /// Copies one entry's bytes from the source file system into the same path in this file.
        /// </summary>
        internal void CopyDocumentEntry(int _block, string _directory, string _entry, POIFSFileSystem source)
        {
            SetDocumentEntry(_block, _directory, _entry, GetDocumentEntry(_block, _directory, _entry, source));
        }
        /// <summary>
        /// Resets task IDs, then WBS codes, then resource IDs, in that order.
        /// </summary>
        private void InitProject()
        {
            ResetIDs();
            ResetWBS();
            ResetResourceIDs();
        }
        /// <summary>
        /// Calculates and reprocesses resources for each subproject's file first; this file's own
        /// pass runs after all of them.
        /// </summary>
        public void CalculateAll()
        {
            var subProjects = this.GetAllSubprojects().Select(s => s.subFile);
            foreach (var subpr in subProjects)
            {
                subpr.CalculateProject();
                subpr.reprocessResourceData();
            }
            this.CalculateProject();
            this.reprocessResourceData();

        }

        /// <summary>
        /// Runs the PDM schedule calculation on this file, then clears UseAlertPreviousResult.
        /// </summary>
        public void CalculateProject()
        {
            PDM.CalculateProject(this, false);
            UseAlertPreviousResult = false;


        }

        /// <summary>
        /// For each non-null summary task with nonzero duration, 100% can be shown only when
        /// duration and work both match their actual values within 0.0001. A duration of 4800 with
        /// an actual of 4799.99995 qualifies.
        /// </summary>
        internal void UpdateCanShow100Percent()
        {
            foreach (Task task in AllTasks)
            {
                if (task.IsNull || !task.Summary.Bool || task.Duration.MppValue == 0) continue;
                task.PercentComplete.CanShow100Percent = (Math.Abs(task.Duration.MppValue - task.ActualDuration.MppValue) < 0.0001 &&
                                                          Math.Abs(task.Work.MppValue - task.ActualWork.MppValue) < 0.0001);
            }
        }

        /// <summary>
        /// For each non-null, active, non-summary task with nonzero duration, sets percent complete
        /// to actual duration over duration times 100: 2400 of 4800 gives 50. Any exception for a
        /// task is swallowed and the loop moves on.
        /// </summary>
        internal void SetPercentBasedOnDuration()
        {
            foreach (Task task in AllTasks)
            {
                try
                {
                    if (!task.IsNull && !(bool)task.Summary && task.IsActive)
                    {
                        if (task.Duration.MppValue != 0)
                        {
                            task.PercentComplete.Percent = (decimal)(task.ActualDuration.MppValue / task.Duration.MppValue * 100);
                        }
                    }
                }
                catch { }
            }
        }
    }
}
