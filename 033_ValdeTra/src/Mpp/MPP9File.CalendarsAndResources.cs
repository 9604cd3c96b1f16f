/*
 * Reads subproject links, calendars and resources from a project's compound-document storage into
 * an MPPFile, and holds helpers for later passes. processCalendarData builds base calendars in one
 * pass over the calendar rows and resource calendars in a second pass. Each calendar is filled by
 * processCalendarHours and then processCalendarExceptions, which resumes at the offset the hours
 * step returns. Resource calendars are also recorded by resource ID in the map the caller
 * supplies. processResourceData maps resource IDs to rows through createResourceMap, then fills
 * each Resource from fixed and variable data. reprocessTaskData, ReplaceKeys and ValidateDate work
 * on tasks, key text and dates that are already loaded.
 */
using System;
using ValdeTra.poifs.filesystem;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
    internal partial class MPP9File
    {
        /// <summary>
        /// Decodes the SUBPROJECTS blob into SubprojectInfo records. Each record is a run of short
        /// pairs: a 16-bit value offset, then a short whose bits 3 to 5 give a field code from 0 to
        /// 7. A record ends once code 7 has been stored. Each record is then routed by the bits of
        /// its Type into SubProjectsInfo, the resource pool, ExternalTasks or ResourcePoolColl.
        /// </summary>
        private void processSubProjectsData(MPPFile file, Props9 props, SortedList TUID)
        {
            byte[] data = (byte[])props.m_map[Props.SUBPROJECTS];
            // A blob of 16 bytes or fewer holds no records, so nothing is read.
            if (data.Length <= 16)
                return;
            SubprojectsInfo missing = new SubprojectsInfo();
            int offset;
            int flags = 0;
            int rollovers = 0;
            // The int at byte 8 points at the record count, and that count also marks the end of
            // the record area.
            offset = MPPUtility.getInt(data, 8);
            // The count is a 4-byte int, so the pointer must leave at least 4 bytes before the end
            // of the blob.
            if (offset < 0 || offset > data.Length - 4)
                return;
            // Records are read from byte 12 up to blockEnd, so the record area lies between the
            // header and the count.
            int blockEnd = offset;
            int count = MPPUtility.getInt(data, offset);
            int pos = 12;

            int shortValuesCount;

            int id = -1;
            int taskUniqueId;

            int SubprojectType;
            // Reading stops at whichever comes first: the declared count or the end of the record
            // area. A short area therefore yields fewer records than the count.
            for (int i = 0; i < count && pos < blockEnd; i++)
            {
                SubprojectInfo info = new SubprojectInfo();
                // IDs are the 1-based position of the record in the blob.
                info.ID = i + 1;
                // Starts at -1 so the inner loop runs at least once, whatever code the last record
                // ended on.
                shortValuesCount = -1;
                // Each pass reads one offset and one code, and stores them. Once code 7 has been
                // stored the loop exits. Running out of block also exits, and that can happen
                // between the offset and its code.
                while (shortValuesCount < 7)
                {
                    if (pos < blockEnd)
                    {
                        offset = MPPUtility.getShort(data, pos);
                    }
                    else
                    {
                        break;
                    }
                    // Offsets are only 16 bits wide but keep growing through the blob. A drop
                    // means the value wrapped, so 65536 is added for each wrap. For example, a
                    // previous raw value of 65000 followed by 200 gives rollovers 65536 and an
                    // absolute offset of 65736. flags and rollovers are not reset between records,
                    // so a wrap carries into every later record.
                    if (flags > offset)
                    {
                        rollovers += 65536;
                    }
                    // Keeps the raw, unwrapped value so the next comparison is between 16-bit
                    // values.
                    flags = offset;
                    offset += rollovers;
                    pos += 2;
                    if (pos < blockEnd)
                        shortValuesCount = (MPPUtility.getShort(data, pos) >> 3) & 7;
                    else
                        break;
                    pos += 2;
                    // The absolute offset, the code and both project paths go to SetValue, which
                    // fills the matching field of the record.
                    info.SetValue(shortValuesCount, offset, data, file.Path, file.ProjectPath);
                }

                // Records with an empty SubProjectPath are dropped without being routed.
                if (info.SubProjectPath != "" )
                {
                    taskUniqueId = info.TaskUniqueId;
                    SubprojectType = info.Type;
                    // Type bit 1 is kept only when the task unique ID is non-negative, is a key in
                    // TUID and is not yet in SubProjectsInfo. The first record for a task wins.
                    if ((SubprojectType & 1) != 0)
                    {
                        if (taskUniqueId >= 0)
                        {
                            if (TUID.ContainsKey(taskUniqueId) && !file.SubProjectsInfo.Contains(taskUniqueId))
                            {
                                file.SubProjectsInfo.Add(taskUniqueId, info);
                                // Records whose target does not exist are also collected in the
                                // local missing list.
                                if (!info.Exists)
                                    missing.Add(info.TaskUniqueId, info);
                            }
                        }
                    }
                    // Type bits 4 or 64 set the pool reference only once. It is not set when this
                    // file was already marked as a pool by a bit-2 record earlier in the blob.
                    // Within one record this check runs before the bit-2 block, so the order of
                    // these blocks matters.
                    if ((SubprojectType & 4) != 0 || (SubprojectType & 64) != 0)
                    {
                        if(!file.HasResourcePool && !file.IsResourcePool)
                        {
                            file.HasResourcePool = true;
                            file.ResourcePool = new ResourcePoolInfo(info.SubProjectPath, info.SubProjectRelativePath, info.SubProjectLocalPath, info.BrowsePath, info.Exists, info.ID);
                        }
                    }

                    if ((SubprojectType & 8) != 0)
                    {
                        // Unlike the bit-1 case, this requires a strictly positive task unique ID,
                        // so ID 0 is not added.
                        if(info.TaskUniqueId > 0)
                        {
                            file.ExternalTasks.Add(info);
                        }
                    }
                    // Every bit-2 record marks this file as a pool and is added to
                    // ResourcePoolColl.
                    if ((SubprojectType & 2) != 0)
                    {
                        file.IsResourcePool = true;
                        // id is raised once here and once more by the post-increment below.
                        // Starting from -1, the keys come out as 0, 2, 4 and so on.
                        id = id + 1;
                        file.ResourcePoolColl.Add(id++, new ResourcePoolInfo(info.SubProjectPath, info.SubProjectRelativePath, info.SubProjectLocalPath, info.BrowsePath, info.Exists, info.ID));
                    }

                }
            }
        }

        /// <summary>
        /// Loads the TBkndCal tables and makes two passes over the same rows. The first pass adds
        /// base calendars. The second adds resource calendars and records each one in resourceMap
        /// by resource ID. Sharing one unique-ID map keeps any row from producing two calendars
        /// across the passes.
        /// </summary>
        private void processCalendarData(MPPFile file, DirectoryEntry projectDir, SortedList resourceMap)
        {
            DirectoryEntry calDir = (DirectoryEntry)projectDir.getEntry("TBkndCal");

            VarMeta calVarMeta = new VarMeta(new DocumentInputStream((DocumentEntry)calDir.getEntry("VarMeta")));
            Var2Data calVarData = new Var2Data(calVarMeta, new DocumentInputStream((DocumentEntry)calDir.getEntry("Var2Data")));
            FixedMeta calFixedMeta = new FixedMeta(new DocumentInputStream((DocumentEntry)calDir.getEntry("FixedMeta")), 10);
            FixedData calFixedData = new FixedData(calFixedMeta, new DocumentInputStream((DocumentEntry)calDir.getEntry("FixedData")));

            // Keys are calendar unique IDs and values are base calendar IDs. Here the map is only
            // consulted by key, to reject unique IDs already used.
            SortedList map = new SortedList();
            int count = calFixedData.ItemCount;

            byte[] fixedData;
            byte[] varData;
            byte[] metaData;
            int calUniqueIdOffset;
            int calBaseCalendarDataOffset;
            int offset;
            int result;
            int resourceId;
            int baseCalendarID;
            MPXCalendar cal;
            int calID;

            for (int loop = 0; loop < count; loop++)
            {
                fixedData = calFixedData.getByteArrayValue(loop);
                metaData = calFixedMeta.getByteArrayValue(loop);

                // Deleted rows, null rows and rows too short for the three 4-byte ints at offsets
                // 0, 4 and 8 are skipped in both passes.
                if (MPPUtility.hasFlag(metaData, 0, FLAGS.DELETED))
                {
                    continue;
                }

                if (MPPUtility.hasFlag(metaData, 0, FLAGS.NULL))
                {
                    continue;
                }

                if (fixedData.Length < 12)
                {
                    continue;
                }

                int index = 0;

                // With index 0 these fields sit at offsets 0, 4 and 8: unique ID, base calendar ID
                // and the ID that links the calendar to a resource.
                calUniqueIdOffset = (index * 12) + 0;
                calBaseCalendarDataOffset = (index * 12) + 4;
                calID = (index * 12) + 8;
                baseCalendarID = MPPUtility.getInt(fixedData, calBaseCalendarDataOffset);
                // A row that names a positive base calendar is a resource calendar and is left for
                // the second pass.
                if (baseCalendarID > 0)
                {
                    continue;
                }

                result = MPPUtility.getInt(fixedData, calUniqueIdOffset);

                if (result < 0)
                {
                    continue;
                }

                if (map.ContainsKey(result))
                {
                    continue;
                }

                // A positive third int ties the row to a resource, so even a row with no base
                // calendar waits for the second pass. For example, a row with base 0 and resource
                // 12 is skipped here and added there.
                if ((MPPUtility.getInt(fixedData, calID) > 0))
                {
                    continue;
                }

                // When the row has a calendar blob, the hours are read first and the exceptions
                // start where the hours ended. Without a blob, a default base calendar is created
                // instead.
                varData = calVarData.getByteArray(result, CALENDAR_DATA);
                if (varData != null)
                {
                    cal = file.addBaseCalendar();
                    offset = processCalendarHours(varData, cal);
                    offset = processCalendarExceptions(varData, cal, offset);

                }
                else
                {
                    cal = file.addDefaultBaseCalendar();
                }

                // The unique ID is set whichever branch created the calendar, and the name comes
                // from the variable data for that ID.
                cal.UniqueID = result;
                cal.Name = calVarData.getUnicodeString(result, CALENDAR_NAME);

                // Recording the ID here is what keeps the second pass from reusing this row.
                map.Add(result, baseCalendarID);
                file.Calendars.Add(cal);
            }

            for (int loop = 0; loop < count; loop++)
            {
                fixedData = calFixedData.getByteArrayValue(loop);
                metaData = calFixedMeta.getByteArrayValue(loop);

                if (MPPUtility.hasFlag(metaData, 0, FLAGS.DELETED))
                {
                    continue;
                }

                if (MPPUtility.hasFlag(metaData, 0, FLAGS.NULL))
                {
                    continue;
                }

                if (fixedData.Length < 12)
                {
                    continue;
                }

                int index = 0;

                calUniqueIdOffset = (index * 12) + 0;
                calBaseCalendarDataOffset = (index * 12) + 4;
                calID = (index * 12) + 8;
                baseCalendarID = MPPUtility.getInt(fixedData, calBaseCalendarDataOffset);

                // Only a negative base ID is rejected here. Base 0 passes, which lets rows skipped
                // in the first pass for having a resource land here.
                if (baseCalendarID < 0)
                {
                    continue;
                }

                result = MPPUtility.getInt(fixedData, calUniqueIdOffset);

                if (result < 0)
                {
                    continue;
                }

                if (map.ContainsKey(result))
                {
                    continue;
                }

                resourceId = MPPUtility.getInt(fixedData, calID);
                // Rows with no positive resource ID have no owner and are not added as resource
                // calendars.
                if (resourceId <= 0)
                {
                    continue;
                }

                // A resource gets one calendar: the first row for a resource ID wins, including
                // any entry the caller placed in resourceMap beforehand.
                if (resourceMap.Contains(resourceId))
                {
                    continue;
                }

                varData = calVarData.getByteArray(result, CALENDAR_DATA);
                if (varData != null)
                {
                    // The resource calendar is created against its base calendar ID, and its blob
                    // is read the same way as in the first pass.
                    cal = file.addResourceCalendar(baseCalendarID);
                    offset = processCalendarHours(varData, cal);
                    offset = processCalendarExceptions(varData, cal, offset);
                }

                else
                {
                    cal = file.addDefaultResourceCalendar(baseCalendarID);
                }

                cal.UniqueID = result;
                cal.ResourceID = resourceId;
                // Resource calendars are named by their resource ID as text; resource 12, for
                // example, gives the name "12".
                cal.Name = resourceId.ToString();

                map.Add(result, baseCalendarID);
                // resourceMap is the caller's map, so this entry is visible after the call, keyed
                // by resource ID and holding the calendar.
                resourceMap.Add(resourceId, cal);

                file.Calendars.Add(cal);
            }
        }

        /// <summary>
        /// Reads seven 60-byte day records starting at offset, where day i becomes day number i +
        /// 1. It returns the offset just past them, which is 4 + 7 × 60 = 424 with the default
        /// start. processCalendarExceptions continues from that value.
        /// </summary>
        private int processCalendarHours(byte[] data, MPXCalendar cal, int offset = 4)
        {
            int mask;
            for (int i = 0; i < 7; i++)
            {
                int val = MPPUtility.getShort(data, offset);
                MPXCalendarHours hours;
                // A value of 1 means the day uses the defaults. Base calendars take the working
                // flag from DEFAULT_WORKING_WEEK, plus default intervals if the day is working.
                // Resource calendars get no hours entry for that day.
                if (val == 1)
                {
                    if (cal.IsBaseCalendar)
                    {
                        cal.SetWorkingDay(i + 1, DEFAULT_WORKING_WEEK[i], false);
                        hours = cal.addCalendarHours(i + 1);
                        if (cal.isWorkingDay(i + 1))
                        {
                            hours.SetDefaultIntervals(mFile);
                        }
                    }
                    else
                    {
                        /* default */
                    }
                }
                else
                {
                    // The short after the flag gives the number of working intervals: 0 marks a
                    // non-working day that still gets an empty hours entry.
                    mask = MPPUtility.getShort(data, offset + 2);

                    if (mask == 0)
                    {
                        cal.SetWorkingDay(i + 1, false, false);
                        hours = cal.addCalendarHours(i + 1);
                    }
                    else
                    {
                        cal.SetWorkingDay(i + 1, true, false);
                        hours = cal.addCalendarHours(i + 1);
                        // Interval start times are 2 bytes apart at +8, +10 and +12, and durations
                        // are 4 bytes apart at +20, +24 and +28. A count above 3 still reads only
                        // three intervals.
                        DateTime startTime = MPPUtility.getTime(data, offset + 8);
                        long duration = MPPUtility.getDuration(data, offset + 20);
                        hours.SetInterval(startTime, duration, IntervalType.Interval_1);
                        if (mask > 1)
                        {
                            startTime = MPPUtility.getTime(data, offset + 10);
                            duration = MPPUtility.getDuration(data, offset + 24);
                            hours.SetInterval(startTime, duration, IntervalType.Interval_2);
                            if (mask > 2)
                            {
                                startTime = MPPUtility.getTime(data, offset + 12);
                                duration = MPPUtility.getDuration(data, offset + 28);
                                hours.SetInterval(startTime, duration, IntervalType.Interval_3);
                            }
                        }
                    }
                }
                // Every day record is 60 bytes, whichever branch ran, so the next day starts at a
                // fixed stride.
                offset += 60;
            }
            return offset;
        }

        /// <summary>
        /// Reads the calendar exceptions that follow the working hours: a count, two further bytes,
        /// then one 64-byte record per exception (from and to dates, interval count, start times
        /// and durations), without the recurrence and name that later versions append.
        /// </summary>
        private int processCalendarExceptions(byte[] data, MPXCalendar cal, int offset)
        {
            // At least 4 bytes are needed for the count and the two bytes after it. Otherwise the
            // offset comes back unchanged and no exceptions are added.
            if (data.Length < offset + 4)
            {
                return offset;
            }

            int exceptions = MPPUtility.getShort(data, offset);
            // Skips the 2-byte count and the 2 bytes that follow it.
            offset += 4;

            for (int loop = 0; loop < exceptions; loop++)
            {
                // The long cast keeps the sum from overflowing int near the top of the range. A
                // record that does not fully fit ends reading, and exceptions already added stay
                // on the calendar.
                if ((long)offset + 64 > data.Length)
                {
                    break;
                }

                MPXCalendarException exception = cal.addCalendarException(-1);
                exception.FromDate = MPPUtility.getDate(data, offset);
                // The dates are 2 bytes apart, so the from date uses bytes 0 and 1 and the to date
                // starts at byte 2.
                exception.ToDate = MPPUtility.getDate(data, offset + 2);
                // A one-day exception would otherwise end at the moment it starts, so its end is
                // moved to one millisecond before the next midnight.
                if (exception.FromDate.Ticks == exception.ToDate.Ticks)
                {
                    exception.ToDate = exception.ToDate.AddDays(1).AddMilliseconds(-1);
                }

                int masks = MPPUtility.getShort(data, offset + 6);
                // Any nonzero interval count makes the exception a working one. The intervals are
                // read like day hours, with start times at +12, +14 and +16 and durations at +24,
                // +28 and +32.
                exception.IsWorking = masks != 0;
                if (masks > 0)
                {
                    exception.SetInterval(MPPUtility.getTime(data, offset + 12), MPPUtility.getDuration(data, offset + 24), IntervalType.Interval_1);
                }
                if (masks > 1)
                {
                    exception.SetInterval(MPPUtility.getTime(data, offset + 14), MPPUtility.getDuration(data, offset + 28), IntervalType.Interval_2);
                }
                if (masks > 2)
                {
                    exception.SetInterval(MPPUtility.getTime(data, offset + 16), MPPUtility.getDuration(data, offset + 32), IntervalType.Interval_3);
                }
                // Exception records are a fixed 64 bytes each, whatever their interval count.
                offset += 64;
            }
            return offset;
        }

        /// <summary>
        /// Loads the TBkndRsc tables and walks the resource map in ascending ID order, so resources
        /// are added sorted by ID. Each row is either a null placeholder or a full resource, whose
        /// fixed fields come from MPP14File.processResource14 and whose custom fields come from the
        /// variable data.
        /// </summary>
        private void processResourceData(MPPFile file, DirectoryEntry projectDir, Var2Data outlineCodeVarData, SortedList resourceCalendarMap)
        {
            DirectoryEntry resDir = (DirectoryEntry)projectDir.getEntry("TBkndRsc");
            VarMeta varMeta = new VarMeta(new DocumentInputStream((DocumentEntry)resDir.getEntry("VarMeta")));
            Var2Data varData = new Var2Data(varMeta, new DocumentInputStream((DocumentEntry)resDir.getEntry("Var2Data")));
            FixedMeta fixedMeta = new FixedMeta(new DocumentInputStream((DocumentEntry)resDir.getEntry("FixedMeta")), 37);
            FixedData fixedData = new FixedData(fixedMeta, new DocumentInputStream((DocumentEntry)resDir.getEntry("FixedData")));
            SortedList resourceMap = createResourceMap(fixedMeta, fixedData);

            int resourceID;
            int offset;
            byte[] data;
            Resource resource;

            for (int loop = 0; loop < resourceMap.Count; loop++)
            {
                resourceID = (int)resourceMap.GetKey(loop);
                // The map value is the row index into the fixed tables for this ID.
                offset = (int)resourceMap[resourceID];

                // ID 0 is never added as a resource.
                if (resourceID == 0)
                {
                    continue;
                }

                data = fixedData.getByteArrayValue(offset);

                // Rows shorter than 172 bytes are not decoded as full resources. Rows of exactly
                // 16 bytes become null placeholders, with the map key as unique ID and the int at
                // offset 4 as ID. Other short rows are dropped.
                if (data.Length < 172)
                {
                    if (data.Length == 16)
                    {
                        resource = file.addResource();
                        resource.IsNull = true;
                        resource.UniqueID = resourceID;
                        resource.ID = MPPUtility.getInt(data, 4);
                        // Placeholders get explicit not-overallocated and zero max-units values
                        // instead of being left unset.
                        resource.Overallocated = new MPPBool(file, false);
                        resource.MaxUnits = new MPPPercent(file, 0);
                    }
                    continue;
                }

                resource = file.addResource();
                // Fixed fields and the calendar link are handled by the shared decoder, which is
                // given the fixed row, its meta row, the variable data and the calendar map passed
                // in by the caller.
                MPP14File.processResource14(file, resource, data, fixedMeta.getByteArrayValue(offset), null, varData, resourceCalendarMap, resourceID, false);

                // All fields below are looked up in the variable data by resource ID. Notes use
                // getString, while the text fields use getUnicodeString.
                resource.Name = varData.getUnicodeString(resourceID, RESOURCE_NAME);
                resource.Initials = varData.getUnicodeString(resourceID, RESOURCE_INITIALS);
                resource.Group = varData.getUnicodeString(resourceID, RESOURCE_GROUP);
                resource.Code = varData.getUnicodeString(resourceID, RESOURCE_CODE);
                resource.EmailAddress = varData.getUnicodeString(resourceID, RESOURCE_EMAIL);
                resource.MaterialLabel = varData.getUnicodeString(resourceID, RESOURCE_MATERIAL_LABEL);
                resource.WindowsUserAccount = varData.getUnicodeString(resourceID, RESOURCE_WINDOWS_USER_ACCOUNT);
                resource.Notes = varData.getString(resourceID, RESOURCE_NOTES);
                // The raw hyperlink blob is passed on whole, and processHyperlinkData splits it
                // into the resource's hyperlink fields.
                processHyperlinkData(resource, varData.getByteArray(resourceID, RESOURCE_HYPERLINK));
                resource.Text1 = varData.getUnicodeString(resourceID, RESOURCE_TEXT1);
                resource.Text2 = varData.getUnicodeString(resourceID, RESOURCE_TEXT2);
                resource.Text3 = varData.getUnicodeString(resourceID, RESOURCE_TEXT3);
                resource.Text4 = varData.getUnicodeString(resourceID, RESOURCE_TEXT4);
                resource.Text5 = varData.getUnicodeString(resourceID, RESOURCE_TEXT5);
                resource.Text6 = varData.getUnicodeString(resourceID, RESOURCE_TEXT6);
                resource.Text7 = varData.getUnicodeString(resourceID, RESOURCE_TEXT7);
                resource.Text8 = varData.getUnicodeString(resourceID, RESOURCE_TEXT8);
                resource.Text9 = varData.getUnicodeString(resourceID, RESOURCE_TEXT9);
                resource.Text10 = varData.getUnicodeString(resourceID, RESOURCE_TEXT10);
                resource.Text11 = varData.getUnicodeString(resourceID, RESOURCE_TEXT11);
                resource.Text12 = varData.getUnicodeString(resourceID, RESOURCE_TEXT12);
                resource.Text13 = varData.getUnicodeString(resourceID, RESOURCE_TEXT13);
                resource.Text14 = varData.getUnicodeString(resourceID, RESOURCE_TEXT14);
                resource.Text15 = varData.getUnicodeString(resourceID, RESOURCE_TEXT15);
                resource.Text16 = varData.getUnicodeString(resourceID, RESOURCE_TEXT16);
                resource.Text17 = varData.getUnicodeString(resourceID, RESOURCE_TEXT17);
                resource.Text18 = varData.getUnicodeString(resourceID, RESOURCE_TEXT18);
                resource.Text19 = varData.getUnicodeString(resourceID, RESOURCE_TEXT19);
                resource.Text20 = varData.getUnicodeString(resourceID, RESOURCE_TEXT20);
                resource.Text21 = varData.getUnicodeString(resourceID, RESOURCE_TEXT21);
                resource.Text22 = varData.getUnicodeString(resourceID, RESOURCE_TEXT22);
                resource.Text23 = varData.getUnicodeString(resourceID, RESOURCE_TEXT23);
                resource.Text24 = varData.getUnicodeString(resourceID, RESOURCE_TEXT24);
                resource.Text25 = varData.getUnicodeString(resourceID, RESOURCE_TEXT25);
                resource.Text26 = varData.getUnicodeString(resourceID, RESOURCE_TEXT26);
                resource.Text27 = varData.getUnicodeString(resourceID, RESOURCE_TEXT27);
                resource.Text28 = varData.getUnicodeString(resourceID, RESOURCE_TEXT28);
                resource.Text29 = varData.getUnicodeString(resourceID, RESOURCE_TEXT29);
                resource.Text30 = varData.getUnicodeString(resourceID, RESOURCE_TEXT30);
                // Each timestamp is wrapped in an MPPDate tied to the file.
                resource.Start1 = new MPPDate(file, varData.getTimestamp(resourceID, RESOURCE_START1));
                resource.Start2 = new MPPDate(file, varData.getTimestamp(resourceID, RESOURCE_START2));
                resource.Start3 = new MPPDate(file, varData.getTimestamp(resourceID, RESOURCE_START3));
                resource.Start4 = new MPPDate(file, varData.getTimestamp(resourceID, RESOURCE_START4));
                resource.Start5 = new MPPDate(file, varData.getTimestamp(resourceID, RESOURCE_START5));
                resource.Start6 = new MPPDate(file, varData.getTimestamp(resourceID, RESOURCE_START6));
                resource.Start7 = new MPPDate(file, varData.getTimestamp(resourceID, RESOURCE_START7));
                resource.Start8 = new MPPDate(file, varData.getTimestamp(resourceID, RESOURCE_START8));
                resource.Start9 = new MPPDate(file, varData.getTimestamp(resourceID, RESOURCE_START9));
                resource.Start10 = new MPPDate(file, varData.getTimestamp(resourceID, RESOURCE_START10));
                resource.Finish1 = new MPPDate(file, varData.getTimestamp(resourceID, RESOURCE_FINISH1));
                resource.Finish2 = new MPPDate(file, varData.getTimestamp(resourceID, RESOURCE_FINISH2));
                resource.Finish3 = new MPPDate(file, varData.getTimestamp(resourceID, RESOURCE_FINISH3));
                resource.Finish4 = new MPPDate(file, varData.getTimestamp(resourceID, RESOURCE_FINISH4));
                resource.Finish5 = new MPPDate(file, varData.getTimestamp(resourceID, RESOURCE_FINISH5));
                resource.Finish6 = new MPPDate(file, varData.getTimestamp(resourceID, RESOURCE_FINISH6));
                resource.Finish7 = new MPPDate(file, varData.getTimestamp(resourceID, RESOURCE_FINISH7));
                resource.Finish8 = new MPPDate(file, varData.getTimestamp(resourceID, RESOURCE_FINISH8));
                resource.Finish9 = new MPPDate(file, varData.getTimestamp(resourceID, RESOURCE_FINISH9));
                resource.Finish10 = new MPPDate(file, varData.getTimestamp(resourceID, RESOURCE_FINISH10));
                resource.Date1 = new MPPDate(file, varData.getTimestamp(resourceID, RESOURCE_DATE1));
                resource.Date2 = new MPPDate(file, varData.getTimestamp(resourceID, RESOURCE_DATE2));
                resource.Date3 = new MPPDate(file, varData.getTimestamp(resourceID, RESOURCE_DATE3));
                resource.Date4 = new MPPDate(file, varData.getTimestamp(resourceID, RESOURCE_DATE4));
                resource.Date5 = new MPPDate(file, varData.getTimestamp(resourceID, RESOURCE_DATE5));
                resource.Date6 = new MPPDate(file, varData.getTimestamp(resourceID, RESOURCE_DATE6));
                resource.Date7 = new MPPDate(file, varData.getTimestamp(resourceID, RESOURCE_DATE7));
                resource.Date8 = new MPPDate(file, varData.getTimestamp(resourceID, RESOURCE_DATE8));
                resource.Date9 = new MPPDate(file, varData.getTimestamp(resourceID, RESOURCE_DATE9));
                resource.Date10 = new MPPDate(file, varData.getTimestamp(resourceID, RESOURCE_DATE10));
                // Numbers and costs are stored as doubles and wrapped in MPPNumber or MPPCost tied
                // to the file.
                resource.Number1 = new MPPNumber(file, varData.getDouble(resourceID, RESOURCE_NUMBER1));
                resource.Number2 = new MPPNumber(file, varData.getDouble(resourceID, RESOURCE_NUMBER2));
                resource.Number3 = new MPPNumber(file, varData.getDouble(resourceID, RESOURCE_NUMBER3));
                resource.Number4 = new MPPNumber(file, varData.getDouble(resourceID, RESOURCE_NUMBER4));
                resource.Number5 = new MPPNumber(file, varData.getDouble(resourceID, RESOURCE_NUMBER5));
                resource.Number6 = new MPPNumber(file, varData.getDouble(resourceID, RESOURCE_NUMBER6));
                resource.Number7 = new MPPNumber(file, varData.getDouble(resourceID, RESOURCE_NUMBER7));
                resource.Number8 = new MPPNumber(file, varData.getDouble(resourceID, RESOURCE_NUMBER8));
                resource.Number9 = new MPPNumber(file, varData.getDouble(resourceID, RESOURCE_NUMBER9));
                resource.Number10 = new MPPNumber(file, varData.getDouble(resourceID, RESOURCE_NUMBER10));
                resource.Number11 = new MPPNumber(file, varData.getDouble(resourceID, RESOURCE_NUMBER11));
                resource.Number12 = new MPPNumber(file, varData.getDouble(resourceID, RESOURCE_NUMBER12));
                resource.Number13 = new MPPNumber(file, varData.getDouble(resourceID, RESOURCE_NUMBER13));
                resource.Number14 = new MPPNumber(file, varData.getDouble(resourceID, RESOURCE_NUMBER14));
                resource.Number15 = new MPPNumber(file, varData.getDouble(resourceID, RESOURCE_NUMBER15));
                resource.Number16 = new MPPNumber(file, varData.getDouble(resourceID, RESOURCE_NUMBER16));
                resource.Number17 = new MPPNumber(file, varData.getDouble(resourceID, RESOURCE_NUMBER17));
                resource.Number18 = new MPPNumber(file, varData.getDouble(resourceID, RESOURCE_NUMBER18));
                resource.Number19 = new MPPNumber(file, varData.getDouble(resourceID, RESOURCE_NUMBER19));
                resource.Number20 = new MPPNumber(file, varData.getDouble(resourceID, RESOURCE_NUMBER20));
                resource.Cost1 = new MPPCost(file, varData.getDouble(resourceID, RESOURCE_COST1));
                resource.Cost2 = new MPPCost(file, varData.getDouble(resourceID, RESOURCE_COST2));
                resource.Cost3 = new MPPCost(file, varData.getDouble(resourceID, RESOURCE_COST3));
                resource.Cost4 = new MPPCost(file, varData.getDouble(resourceID, RESOURCE_COST4));
                resource.Cost5 = new MPPCost(file, varData.getDouble(resourceID, RESOURCE_COST5));
                resource.Cost6 = new MPPCost(file, varData.getDouble(resourceID, RESOURCE_COST6));
                resource.Cost7 = new MPPCost(file, varData.getDouble(resourceID, RESOURCE_COST7));
                resource.Cost8 = new MPPCost(file, varData.getDouble(resourceID, RESOURCE_COST8));
                resource.Cost9 = new MPPCost(file, varData.getDouble(resourceID, RESOURCE_COST9));
                resource.Cost10 = new MPPCost(file, varData.getDouble(resourceID, RESOURCE_COST10));
                // A duration's value and its units are two separate variable-data entries, read
                // with getInt2 and getShort2.
                resource.Duration1 = new MPPDuration(file, varData.getInt2(resourceID, RESOURCE_DURATION1), varData.getShort2(resourceID, RESOURCE_DURATION1_UNITS));
                resource.Duration2 = new MPPDuration(file, varData.getInt2(resourceID, RESOURCE_DURATION2), varData.getShort2(resourceID, RESOURCE_DURATION2_UNITS));
                resource.Duration3 = new MPPDuration(file, varData.getInt2(resourceID, RESOURCE_DURATION3), varData.getShort2(resourceID, RESOURCE_DURATION3_UNITS));
                resource.Duration4 = new MPPDuration(file, varData.getInt2(resourceID, RESOURCE_DURATION4), varData.getShort2(resourceID, RESOURCE_DURATION4_UNITS));
                resource.Duration5 = new MPPDuration(file, varData.getInt2(resourceID, RESOURCE_DURATION5), varData.getShort2(resourceID, RESOURCE_DURATION5_UNITS));
                resource.Duration6 = new MPPDuration(file, varData.getInt2(resourceID, RESOURCE_DURATION6), varData.getShort2(resourceID, RESOURCE_DURATION6_UNITS));
                resource.Duration7 = new MPPDuration(file, varData.getInt2(resourceID, RESOURCE_DURATION7), varData.getShort2(resourceID, RESOURCE_DURATION7_UNITS));
                resource.Duration8 = new MPPDuration(file, varData.getInt2(resourceID, RESOURCE_DURATION8), varData.getShort2(resourceID, RESOURCE_DURATION8_UNITS));
                resource.Duration9 = new MPPDuration(file, varData.getInt2(resourceID, RESOURCE_DURATION9), varData.getShort2(resourceID, RESOURCE_DURATION9_UNITS));
                resource.Duration10 = new MPPDuration(file, varData.getInt2(resourceID, RESOURCE_DURATION10), varData.getShort2(resourceID, RESOURCE_DURATION10_UNITS));
                // Outline codes are stored as ints and turned into code values through the file's
                // Outline_Code table.
                resource.OutlineCode1 = file.Outline_Code.GetCode(varData.getInt(resourceID, RESOURCE_OUTLINECODE1));
                resource.OutlineCode2 = file.Outline_Code.GetCode(varData.getInt(resourceID, RESOURCE_OUTLINECODE2));
                resource.OutlineCode3 = file.Outline_Code.GetCode(varData.getInt(resourceID, RESOURCE_OUTLINECODE3));
                resource.OutlineCode4 = file.Outline_Code.GetCode(varData.getInt(resourceID, RESOURCE_OUTLINECODE4));
                resource.OutlineCode5 = file.Outline_Code.GetCode(varData.getInt(resourceID, RESOURCE_OUTLINECODE5));
                resource.OutlineCode6 = file.Outline_Code.GetCode(varData.getInt(resourceID, RESOURCE_OUTLINECODE6));
                resource.OutlineCode7 = file.Outline_Code.GetCode(varData.getInt(resourceID, RESOURCE_OUTLINECODE7));
                resource.OutlineCode8 = file.Outline_Code.GetCode(varData.getInt(resourceID, RESOURCE_OUTLINECODE8));
                resource.OutlineCode9 = file.Outline_Code.GetCode(varData.getInt(resourceID, RESOURCE_OUTLINECODE9));
                resource.OutlineCode10 = file.Outline_Code.GetCode(varData.getInt(resourceID, RESOURCE_OUTLINECODE10));
            }
        }

        /// <summary>
        /// Maps each resource ID to the index of its fixed data block, skipping deleted entries and
        /// repeated unique IDs.
        /// </summary>
        private SortedList createResourceMap(FixedMeta resFixedMeta, FixedData resFixedData)
        {
            SortedList map = new SortedList();
            SortedList uniqueIDs = new SortedList();
            byte[] data;
            byte[] metaData;

            for (int loop = 0; loop < resFixedMeta.ItemCount; loop++)
            {
                data = resFixedData.getByteArrayValue(loop);
                metaData = resFixedMeta.getByteArrayValue(loop);

                // A row needs at least 8 data bytes for the ID and unique ID, and 4 meta bytes for
                // the flags; shorter or missing rows are skipped.
                if (data == null || metaData == null || data.Length < 8 || metaData.Length < 4)
                {
                    continue;
                }

                if (MPPUtility.hasFlag(metaData, 0, FLAGS.DELETED))
                {
                    continue;
                }

                int id = MPPUtility.getInt(data, 0);
                int uniqueID = MPPUtility.getInt(data, 4);

                // Only non-null rows are checked for repeated unique IDs. Null rows skip that
                // check and go straight to the ID map.
                if (!MPPUtility.hasFlag(metaData, 0, FLAGS.NULL))
                {
                    // The first row with a given unique ID wins. For example, rows (ID 3, unique
                    // 10) and (ID 4, unique 10) give only ID 3.
                    if (uniqueIDs.ContainsKey(uniqueID))
                    {
                        continue;
                    }
                    uniqueIDs.Add(uniqueID, loop);
                }

                // Negative IDs are dropped, and a repeated ID keeps the row index from its first
                // occurrence.
                if (id >= 0 && !map.ContainsKey(id))
                {
                    map.Add(id, loop);
                }
            }
            return map;
        }

        /// <summary>
        /// Reads six groups of settings from the "   29" directory in a fixed order: tables, views,
        /// groupings, filters, the CEdl data and reports. Load progress is raised from 60 to 70 in
        /// steps of 2 before each step.
        /// </summary>
        private void process_29(MPPFile file, DirectoryEntry root)
        {
            DirectoryEntry projectDir = (DirectoryEntry)root.getEntry("   29");

            file.RaiseLoadProgressChanged(60);
            process_29_CTable(file, projectDir);
            file.RaiseLoadProgressChanged(62);
            process_29_CView(file, projectDir);
            file.RaiseLoadProgressChanged(64);
            process_29_CGrouping(file, projectDir);
            file.RaiseLoadProgressChanged(66);
            process_29_CFilter(file, projectDir);
            file.RaiseLoadProgressChanged(68);
            process_29_CEdl(file, projectDir);
            file.RaiseLoadProgressChanged(70);
            process_29_CReport(file, projectDir);
        }

        /// <summary>
        /// Walks all tasks from last to first. For each non-null task it sets total slack and
        /// collects the names, initials and groups of its assigned resources. Finally, the Nulls
        /// list of the first non-null task is reversed when the very first task is null.
        /// </summary>
        public void reprocessTaskData(MPPFile file, SortedList SPs)
        {
            Task[] tasks = MPPFile.ToArrayOfTasks(file.AllTasks);
            Task lastTaskWasNoNull = null;
            Task newCurrentWBS = null;
            int lastOutlineLevel = 0;
            for (int i = tasks.Length - 1; i >= 0; i--)
            {
                Task currentTask = tasks[i];
                // Set on every step, so after the loop this holds the first task in list order,
                // whether null or not.
                lastTaskWasNoNull = currentTask;
                if (!currentTask.IsNull)
                {
                    // After the loop this holds the first non-null task in list order, because the
                    // walk goes backwards.
                    newCurrentWBS = currentTask;
                    lastOutlineLevel = currentTask.OutlineLevel;
                    bool testForNoSuccessors = currentTask.Successors == null || currentTask.Successors.Count == 0;
                    // A task with no successors and positive free slack takes the free slack.
                    // Otherwise it takes the smaller of start and finish slack, with finish slack
                    // winning a tie.
                    currentTask.TotalSlack = (testForNoSuccessors && (currentTask.FreeSlack.Duration > new decimal(0))) ?
                       currentTask.FreeSlack : (currentTask.StartSlack.Duration < currentTask.FinishSlack.Duration ?
                       currentTask.StartSlack : currentTask.FinishSlack);

                    String resName = "";
                    foreach (ResourceAssignment assignment in currentTask.ResourceAssignments)
                    {
                        // Assignments with no resource add no names.
                        if (assignment.Resource == null)
                            continue;

                        if (assignment.Resource.IsWork())
                        {
                            // Work resources show no units text at exactly 100%; any other value
                            // shows its units text.
                            resName = assignment.Units.Percent == new decimal(100) ?
                                    "" : assignment.Units.ToString();
                        }
                        else if (assignment.Resource.IsMaterial())
                        {
                            // Material units are divided by 100, so a Percent of 250 becomes 2.5,
                            // followed by the material label when one is set.
                            resName = (assignment.Units.Percent / new Decimal(100)).ToString()
                                    + (assignment.Resource.MaterialLabel != String.Empty ? " " + assignment.Resource.MaterialLabel : "");
                        }
                        else if (assignment.Resource.IsCost() && assignment.Cost.Cost != new decimal(0))
                        {
                            // Cost resources show their assignment cost only when it is nonzero.
                            resName = assignment.Cost.ToString();
                        }

                        // Name, initials and group are added per assignment, with only the name
                        // carrying the units or cost text.
                        currentTask.ResourceNames.Add(assignment.Resource.Name, resName);
                        currentTask.ResourceInitials.Add(assignment.Resource.Initials, "");
                        currentTask.ResourceGroup.Add(assignment.Resource.Group, "");
                    }
                }
            }

            // Needs at least one task and at least one non-null task; an empty or all-null list is
            // left unchanged.
            if (lastTaskWasNoNull != null && newCurrentWBS != null && lastTaskWasNoNull.IsNull)
                newCurrentWBS.Nulls.Reverse();
        }

        /// <summary>
        /// Rewrites key tokens in the source into the "&amp;[...]" form in two passes. Each
        /// _SavedKeys[i] becomes "&amp;[" + _GeneralKeys[i] + "]", and then each HF_KEYS[i] becomes
        /// "&amp;[" + HF_TASKS[i] + "]". Both array pairs are matched by index. Keys are replaced
        /// in array order, and the second pass sees the first pass's output.
        /// </summary>
        private string ReplaceKeys(string sSource)
        {
            string newString = sSource;
            for (int i = 0; i < _SavedKeys.Length; i++)
            {
                // The search only skips keys that are absent; Replace then changes every
                // occurrence of the key at once.
                if (!(newString.IndexOf(_SavedKeys[i]) < 0))
                {
                    newString = newString.Replace(_SavedKeys[i], "&[" + _GeneralKeys[i] + "]");
                }
            }

            for (int i = 0; i < MPPFields.HF_KEYS.Length; i++)
            {
                if (!(newString.IndexOf(MPPFields.HF_KEYS[i]) < 0))
                {
                    newString = newString.Replace(MPPFields.HF_KEYS[i], "&[" + MPPFields.HF_TASKS[i] + "]");
                }
            }
            return newString;
        }

        /// <summary>
        /// Accepts years 1984 through 2050 inclusive, ignoring month and time. A date in 1983 or
        /// 2051 is rejected, while one in 2050 passes.
        /// </summary>
        private bool ValidateDate(DateTime mDate)
        {
            if (mDate.Year < 1984 || mDate.Year > 2050)
                return false;
            else
                return true;
        }
    }
}
