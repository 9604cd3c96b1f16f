/*
 * Reads two binary sections of an MPP file into the MPPFile model: the subprojects block from the
 * props map and the calendar tables from the TBkndCal directory. processSubProjectsData walks
 * packed entries and sorts each into task subprojects, resource pool links, external tasks or pool
 * membership. processCalendarData reads every calendar in two passes, base calendars first and
 * then resource calendars, keyed by unique ID. For each calendar's variable data blob it calls
 * processCalendarHours, processCalendarExceptions and processCalendarWeeks in that order, each
 * taking the offset the previous one returned, so the three must run in sequence over the same
 * array.
 */
using System;
using System.Collections.Generic;
using ValdeTra.Support;
using ValdeTra.Support.Collections;
using ValdeTra.poifs.filesystem;
using System.IO;


namespace ValdeTra.Mpp
{
    /// <summary>
    /// This class represents the contents of a Microsoft Project MPP file.
    /// </summary>
    partial class MPP12File
    {
        /// <summary>
        /// This method is used to process the data held in the props section.
        /// </summary>
        /// <param name="file">ProjectFile instance</param>
        /// <param name="props">Props instance</param>
        /// <param name="TUID">set of task unique ids</param>
        private void processSubProjectsData(MPPFile file, Props12 props, SortedSet<int> TUID)
        {
            // The block needs more than 16 bytes to hold its header. The int at byte 8 is the
            // offset of the entry count, and that offset also marks where entry data stops
            // (blockEnd); entries are read from byte 12 up to it.
            byte[] data = (byte[])props.m_map[Props.SUBPROJECTS];
            if (data.Length <= 16)
                return;
            SubprojectsInfo missing = new SubprojectsInfo();
            int offset;
            int flags = 0;
            int rollovers = 0;
            offset = MPPUtility.getInt(data, 8);
            // The count is a 4-byte int read at offset, so offset may be at most Length - 4.
            if (offset < 0 || offset > data.Length - 4)
                return;
            int blockEnd = offset;
            int count = MPPUtility.getInt(data, offset);
            int pos = 12;

            int shortValuesCount;

            int id = -1;
            int tempoId;

            int SubprojectType;
            // Both limits apply: parsing stops after count entries or when pos reaches blockEnd,
            // whichever comes first.
            for (int i = 0; i < count && pos < blockEnd; i++)
            {
                SubprojectInfo info = new SubprojectInfo();
                info.ID = i + 1;
                // An entry is a run of 4-byte pairs: a 16-bit value, then a short whose bits 3 to
                // 5, taken by (x >> 3) & 7, give the value's type. The run ends after a pair of
                // type 7, for example 0x38 >> 3 & 7 = 7, or when the data runs out.
                shortValuesCount = -1;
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
                    // The 16-bit values only ever increase, so a drop means they wrapped past
                    // 65535. flags keeps the last raw value and rollovers the number of wraps
                    // times 65536, and neither is reset between entries. Example: 65000 followed
                    // by 200 gives 200 + 65536 = 65736.
                    if (flags > offset)
                    {
                        rollovers += 65536;
                    }
                    flags = offset;
                    offset += rollovers;
                    pos += 2;
                    if (pos < blockEnd)
                        shortValuesCount = (MPPUtility.getShort(data, pos) >> 3) & 7;
                    else
                        break;
                    pos += 2;
                    info.SetValue(shortValuesCount, offset, data, file.Path, file.ProjectPath);
                }

                // An entry whose SetValue calls left SubProjectPath empty is ignored. The type
                // bits below are not exclusive, so one entry can be filed in several collections.
                if (info.SubProjectPath != "" )
                {
                    tempoId = info.TaskUniqueId;
                    SubprojectType = info.Type;
                    // Bit 1 marks a task subproject. It is kept only if its task unique ID is in
                    // TUID and is not already a key in SubProjectsInfo, so the first entry for a
                    // task wins.
                    if ((SubprojectType & 1) != 0)
                    {
                        if (tempoId >= 0)
                        {
                            if (TUID.Contains(tempoId) && !file.SubProjectsInfo.Contains(tempoId))
                            {
                                file.SubProjectsInfo.Add(tempoId, info);
                                if (!info.Exists)
                                    missing.Add(info.TaskUniqueId, info);
                            }
                        }
                    }
                    // Bits 4 and 64 link to an external resource pool. Only the first such entry
                    // is recorded, and none if the file itself is a pool. Bit 2 is tested after
                    // this check, so a pool flag set by a later entry does not undo a link
                    // recorded earlier.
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
                        if(info.TaskUniqueId > 0)
                        {
                            file.ExternalTasks.Add(info);
                        }
                    }
                    // Bit 2 marks this file as a pool and adds a sharer. Because id rises once
                    // before use and once after, keys run 0, 2, 4: -1 becomes 0 and is used, id is
                    // then 1; next 2 is used, id is then 3.
                    if ((SubprojectType & 2) != 0)
                    {
                        file.IsResourcePool = true;
                        id = id + 1;
                        file.ResourcePoolColl.Add(id++, new ResourcePoolInfo(info.SubProjectPath, info.SubProjectRelativePath, info.SubProjectLocalPath, info.BrowsePath, info.Exists, info.ID));
                    }

                }
            }
        }

        /// <summary>
        /// This method extracts and collates calendar data from an MPP file.
        /// </summary>
        /// <param name="projectDir">MPP file from which to read calendar data</param>
        /// <param name="resourceMap">Resource ID to Calendar map</param>
        private void processCalendarData(MPPFile file, DirectoryEntry projectDir, SortedList resourceMap)
        {
            // TBkndCal holds four streams: fixed-size records (FixedData with their FixedMeta
            // flags) and variable data looked up by unique ID (Var2Data with VarMeta).
            DirectoryEntry calDir = (DirectoryEntry)projectDir.getEntry("TBkndCal");

            VarMeta calVarMeta12 = new VarMeta(new DocumentInputStream((DocumentEntry)calDir.getEntry("VarMeta")), 12);
            Var2Data calVar2Data12 = new Var2Data(calVarMeta12, new DocumentInputStream((DocumentEntry)calDir.getEntry("Var2Data")));
            FixedMeta calFixedMeta = new FixedMeta(new DocumentInputStream((DocumentEntry)calDir.getEntry("FixedMeta")), 10);
            FixedData calFixedData = new FixedData(calFixedMeta, new DocumentInputStream((DocumentEntry)calDir.getEntry("FixedData")));

            // map collects the unique IDs already turned into calendars, base or resource. The
            // second pass uses it to skip IDs the first pass took, and both passes use it to skip
            // duplicates.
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

            //base calendars first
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

                // index stays 0, so only the first 12 bytes of each record are read: unique ID at
                // 0, base calendar ID at 4, resource ID at 8.
                calUniqueIdOffset = (index * 12) + 0;
                calBaseCalendarDataOffset = (index * 12) + 4;
                calID = (index * 12) + 8;
                baseCalendarID = MPPUtility.getInt(fixedData, calBaseCalendarDataOffset);
                // A base calendar has no positive base ID and no positive ID at byte 8. Records
                // with either one are left for the second pass.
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

                if ((MPPUtility.getInt(fixedData, calID) > 0))
                {
                    continue;
                }

                // A calendar with no CALENDAR_DATA blob still gets a calendar, the default one, so
                // that its unique ID and name are kept.
                varData = calVar2Data12.getByteArray(result, CALENDAR_DATA);
                if (varData != null)
                {
                    cal = file.addBaseCalendar();
                    offset = processCalendarHours(varData, cal);
                    offset = processCalendarExceptions(varData, cal, offset);
                    offset = processCalendarWeeks(varData, cal, offset);

                }
                else
                {
                    cal = file.addDefaultBaseCalendar();
                }

                cal.UniqueID = result;
                cal.Name = calVar2Data12.getUnicodeString(result, CALENDAR_NAME);

                map.Add(result, baseCalendarID);
                file.Calendars.Add(cal);
            }

            //resource calendars - these should reference base calendars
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

                // Records with base ID 0 pass this test, but a record already turned into a base
                // calendar in the first pass is then dropped by the map check below.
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
                if (resourceId <= 0)
                {
                    continue;
                }

                // Only the first calendar found for a resource ID is added. Entries already in
                // resourceMap when this method is called also block new ones.
                if (resourceMap.Contains(resourceId))
                {
                    continue;
                }

                varData = calVar2Data12.getByteArray(result, CALENDAR_DATA);
                if (varData != null)
                {
                    cal = file.addResourceCalendar(baseCalendarID);
                    offset = processCalendarHours(varData, cal);
                    offset = processCalendarExceptions(varData, cal, offset);
                    offset = processCalendarWeeks(varData, cal, offset);
                }

                else
                {
                    cal = file.addDefaultResourceCalendar(baseCalendarID);
                }



                cal.UniqueID = result;
                cal.ResourceID = resourceId;
                // Resource calendars take the resource ID as their name, for example 17 becomes
                // "17", rather than reading CALENDAR_NAME.
                cal.Name = resourceId.ToString();

                map.Add(result, baseCalendarID);
                resourceMap.Add(resourceId, cal);

                file.Calendars.Add(cal);
            }
        }

        /// <summary>
        /// Extract hours from a working week converting into the format
        /// used to store them in a ProjectCalendarWeek instance.
        /// </summary>
        /// <param name="data">byte array of data</param>
        /// <param name="cal">ProjectCalendarWeek instance</param>
        /// <param name="offset">location of data block</param>
        /// <returns>block end offset</returns>
        private int processCalendarHours(byte[] data, MPXCalendar cal, int offset = 0)
        {
            int mask;
            // Reads seven 60-byte day records, where record i is day number i + 1, and returns
            // offset + 420. With the default start of 0 it returns 420, which is where the
            // exception list begins.
            for (int i = 0; i < 7; i++)
            {
                int val = MPPUtility.getShort(data, offset);
                MPXCalendarHours hours;
                // A day value of 1 means the day uses default hours. A base calendar takes the day
                // from DEFAULT_WORKING_WEEK and, if that is a working day, the default intervals.
                // A derived calendar gets no setting and no hours entry for that day.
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
                    // mask gives the number of working intervals, 0 to 3. Interval start times are
                    // 2-byte values at +8, +10 and +12, and durations are 4-byte values at +20,
                    // +24 and +28. Intervals are read in order, so a mask of 2 reads the first
                    // two.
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
                offset += 60;
            }
            return offset;
        }

        /// <summary>
        /// This method extracts calendar exception data from a block of data.
        /// </summary>
        /// <param name="data">byte array of data</param>
        /// <param name="cal">ProjectCalendarWeek instance</param>
        /// <param name="offset">location of data block</param>
        /// <returns>block end offset</returns>
        private int processCalendarExceptions(byte[] data, MPXCalendar cal, int offset)
        {
            int exceptions;
            // The exception count is a short in a 4-byte header. Each record then has a fixed part
            // of 92 bytes, followed by an optional name.
            exceptions = MPPUtility.getShort(data, offset);
            int startOffset = 0;
            offset += 4;

            int result;
            int loopCount;
            for (loopCount = 0; loopCount < exceptions; loopCount++)
            {
                // The loop stops, keeping the exceptions read so far, when the fixed part of the
                // next record would not fit in data.
                if (offset < 0 || (long)offset + 92 > data.Length)
                {
                    break;
                }

                MPXCalendarException m_exception = cal.addCalendarException(-1);

                // The int at +88 is the name's byte length, and the name starts at +92. A length
                // that is not a multiple of 4 is raised by 2, so 10 becomes 12. This padded length
                // is added to the step to the next record.
                result = MPPUtility.getInt(data, offset + 88);
                if (result > 0)
                {
                    if (result % 4 != 0)
                        result = result + 2;

                    m_exception.Name = MPPUtility.getUnicodeString(data, offset + 92);
                }
                startOffset = result;

                long duration;
                int masks;
                DateTime startTime;
                int mask = MPPUtility.getShort(data, offset + 8);
                m_exception.FromDate = MPPUtility.getDate(data, offset + 0);
                m_exception.ToDate = MPPUtility.getDate(data, offset + 2);
                // A single-day exception, where the From and To dates are equal, is stretched to
                // end one millisecond before the next midnight so that it covers the whole day.
                if (m_exception.FromDate.Ticks == m_exception.ToDate.Ticks)
                {
                    m_exception.ToDate = m_exception.ToDate.AddDays(1);
                    m_exception.ToDate = m_exception.ToDate.AddMilliseconds(-1);
                }

                // The byte at +72 selects the recurrence kind. Its parameters start at +76, and
                // their layout depends on that kind.
                m_exception.Units = (MPXCalendarException.RecurrenceType)(MPPUtility.getByte(data, offset + 72));
                switch (m_exception.Units)
                {
                    case MPXCalendarException.RecurrenceType.Daily:
                        {
                            break;
                        }

                    case MPXCalendarException.RecurrenceType.Weekly:
                        {
                            m_exception.WeekDays = (MPXCalendarException.RecurrenceDays)(MPPUtility.getByte(data, offset + 76));
                            break;
                        }

                    case MPXCalendarException.RecurrenceType.Monthly:
                        {
                            // Only the day of month matters here, so year and month are fixed at
                            // 1. A day byte of 0 or above 31 makes the DateTime constructor throw.
                            m_exception.MonthDay = new DateTime(1, 1, MPPUtility.getByte(data, offset + 76));
                            break;
                        }

                    case MPXCalendarException.RecurrenceType.MonthlyAdv:
                        {
                            m_exception.MonthWeek = (MPXCalendarException.MonthWeekType)(MPPUtility.getByte(data, offset + 76));
                            m_exception.WeekDay = (DayOfWeek)(MPPUtility.getByte(data, offset + 77) - 3);
                            break;
                        }

                    case MPXCalendarException.RecurrenceType.Yearly:
                        {
                            // The month byte counts from 0, so 1 is added: a stored 0 means
                            // January.
                            m_exception.YearDate = new DateTime(1, MPPUtility.getByte(data, offset + 76) + 1, MPPUtility.getByte(data, offset + 77));
                            break;
                        }

                    case MPXCalendarException.RecurrenceType.YearlyAdv:
                        {
                            m_exception.YearMonth = MPPUtility.getByte(data, offset + 76) + 1;
                            m_exception.MonthWeek = (MPXCalendarException.MonthWeekType)(MPPUtility.getByte(data, offset + 77));
                            m_exception.WeekDay = (DayOfWeek)(MPPUtility.getByte(data, offset + 78) - 3);
                            break;
                        }
                }
                // In files where IsFrom2008 is set, the interval count and interval fields sit 8
                // bytes further on. The dates and recurrence fields do not move.
                int skip = mFile.IsFrom2008 ? 8 : 0;
                masks = MPPUtility.getShort(data, offset + 6 + skip);
                // A count of 0 makes this a non-working exception. Counts of 1 to 3 read that many
                // intervals: start times at +12, +14 and +16, durations at +24, +28 and +32, each
                // shifted by skip.
                if (masks == 0)
                {
                    /* default */
                    m_exception.IsWorking = false;
                }
                else
                {
                    m_exception.IsWorking = true;
                    startTime = MPPUtility.getTime(data, offset + 12 + skip);
                    duration = MPPUtility.getDuration(data, offset + 24 + skip);
                    m_exception.SetInterval(startTime, duration, IntervalType.Interval_1);

                    if (masks > 1)
                    {
                        startTime = MPPUtility.getTime(data, offset + 14 + skip);
                        duration = MPPUtility.getDuration(data, offset + 28 + skip);
                        m_exception.SetInterval(startTime, duration, IntervalType.Interval_2);

                        if (masks > 2)
                        {
                            startTime = MPPUtility.getTime(data, offset + 16 + skip);
                            duration = MPPUtility.getDuration(data, offset + 32 + skip);
                            m_exception.SetInterval(startTime, duration, IntervalType.Interval_3);
                        }
                    }
                }
                offset += 92 + startOffset; //92
            }
            return offset;
        }

        /// <summary>
        /// This method extracts alternate calendar working hours information from
        /// the MPP file.
        /// </summary>
        /// <param name="data">byte array of data</param>
        /// <param name="cal">ProjectCalendarWeek instance</param>
        /// <param name="offset">location of data block</param>
        /// <returns>block end offset</returns>
        private int processCalendarWeeks(byte[] data, MPXCalendar cal, int offset)
        {
            int workingWeeks;
            int mask;
            int val;
            int result;
            // Work weeks follow the exceptions: a 4-byte header holding the count, then for each
            // week seven 60-byte day records and a 16-byte trailer, plus an optional padded name.
            workingWeeks = MPPUtility.getShort(data, offset);
            offset += 4;

            for (int loopWeek = 0; loopWeek < workingWeeks; loopWeek++)
            {
                // A week needs 7 * 60 + 16 = 436 bytes for its fixed part. If they do not fit,
                // parsing stops and the weeks already read are kept.
                if (offset < 0 || (long)offset + (7 * 60) + 16 > data.Length)
                {
                    break;
                }

                MPXCalendarWorkWeek week = cal.addCalendarWorkWeek(-1);

                for (int loop = 0; loop < 7; loop++)
                {
                    val = MPPUtility.getShort(data, offset);

                    // Days marked 1 use the parent calendar's hours, so they are skipped with no
                    // working flag and no hours entry.
                    if (val == 1)
                    {
                        offset += 60;
                        continue;
                    }
                    mask = MPPUtility.getShort(data, offset + 2);

                    if (mask == 0)
                    {
                        week.SetWorkingDay(loop + 1, false);
                        MPXCalendarHours hours = week.addCalendarHours(loop + 1);
                    }
                    else
                    {
                        week.SetWorkingDay(loop + 1, true);
                        MPXCalendarHours hours = week.addCalendarHours(loop + 1);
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
                    offset += 60;
                }

                // After the seven days, offset points at the trailer. From and To dates are at +0
                // and +2, and the name length is at +12.
                week.FromDate = MPPUtility.getDate(data, offset);
                week.ToDate = MPPUtility.getDate(data, offset + 2);

                result = MPPUtility.getInt(data, offset + 12);
                offset += 16;

                if (result > 0)
                {
                    // The name is read at the start of the data after the trailer, using the
                    // unpadded offset. Then offset moves past the name by its length rounded up: 6
                    // becomes 8, 8 stays 8.
                    week.Name = MPPUtility.getUnicodeString(data, offset);
                    if (result % 4 != 0)
                        result = result + 2;
                    offset += result;
                }

            }

            return offset;
        }
    }
}
