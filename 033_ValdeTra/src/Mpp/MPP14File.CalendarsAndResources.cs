/*
 * Turns a project file's stored records into in-memory project objects. It sorts subproject
 * entries into subprojects, a resource pool, external tasks and pool-member entries. It builds
 * base calendars and then resource calendars from the TBkndCal streams, and it creates resources
 * from the TBkndRsc streams. Each calendar's binary blob is decoded in a fixed order: seven day
 * blocks, then exceptions, then custom work weeks. Each step starts at the offset the step before
 * it returned. processCalendarData adds a resource-id-to-calendar entry to the resourceMap it is
 * given. processResourceData passes its resourceCalendarMap on to processResource14.
 */
using System;
using System.Collections.Generic;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
    internal partial class MPP14File
    {
        /// <summary>
        /// Read the subproject, resource pool and external task entries.
        /// </summary>
        private void processSubProjectsData(MPPFile file, Props12 props, SortedSet<int> TUID)
        {
            // The raw subproject block comes from the property map and is split into keyed item
            // lists by KeyList.
            byte[] subProjData = (byte[])props.m_map[Props.SUBPROJECTS];
            KeyList kl = new KeyList(64);
            kl.SetData(subProjData);

            // This counter runs only for RESPOOLSPRJ entries, so the keys in ResourcePoolColl are
            // 0, 1, 2… in the order those entries appear, even when other entries sit between
            // them.
            int calIndex = 0;
            for (int i = 0; i < kl.ItemsCount; i++)
            {
                List<KeyList.Key> l = kl.Items[i];
                // An empty item is skipped, but the loop index still advances, so later IDs keep
                // their position. For example, if item 3 is empty, item 4 still gets ID 5.
                if (l.Count == 0)
                {
                    continue;
                }

                SubprojectInfo sp = new SubprojectInfo { ID = i + 1 };
                foreach (var value in l)
                    sp.SetValue(value.id, value.data);

                // convert runs only after every key/value pair has been applied, so it sees the
                // complete entry.
                sp.convert(file);

                // Deleted entries and entries with no absolute long path are dropped before any
                // type test, so they never reach any of the file's collections.
                if (sp.IsDeleted() || String.IsNullOrEmpty(sp.LongPathAbs))
                    continue;

                // A subproject is kept only when its positive TaskUID is one of the known task
                // UIDs in TUID. If two entries share a TaskUID, the first one wins.
                if (sp.IsType(SubprojectsTypes.SUBPROJECT))
                    if (sp.TaskUID > 0)
                        if (TUID.Contains(sp.TaskUID))
                            if (!file.SubProjectsInfo.Contains(sp.TaskUID))
                                file.SubProjectsInfo.Add(sp.TaskUID, sp);

                // Only the first pool entry is recorded. It is also refused once IsResourcePool is
                // set, and an earlier RESPOOLSPRJ entry in this same loop sets that flag, so the
                // entry order matters.
                if ((sp.IsType(SubprojectsTypes.RESPOOL) || sp.IsType(SubprojectsTypes.RESPOOL1)))
                    if (!file.HasResourcePool && !file.IsResourcePool)
                    {
                        file.HasResourcePool = true;
                        file.ResourcePool = new ResourcePoolInfo(sp.SubProjectPath, sp.SubProjectRelativePath, sp.SubProjectLocalPath,
                                                                           sp.BrowsePath, sp.Exists, sp.ID);
                    }

                // External tasks need a positive TaskUID, and there is no duplicate check, so
                // repeated entries are all added.
                if (sp.IsType(SubprojectsTypes.EXTERNALTASK))
                    if (sp.TaskUID > 0)
                        file.ExternalTasks.Add(sp);

                // Each pool-member entry marks this file as a resource pool and is stored under
                // the next calIndex key.
                if (sp.IsType(SubprojectsTypes.RESPOOLSPRJ))
                {
                    file.IsResourcePool = true;
                    file.ResourcePoolColl.Add(calIndex++, new ResourcePoolInfo(sp.SubProjectPath, sp.SubProjectRelativePath, sp.SubProjectLocalPath,
                                                                               sp.BrowsePath, sp.Exists, sp.ID));
                }
            }
        }

        /// <summary>
        /// Extract calendar data.
        /// </summary>
        /// <param name="file">parent file</param>
        /// <param name="projectDir">project data directory</param>
        private void processCalendarData(MPPFile file, ValdeTra.poifs.filesystem.DirectoryEntry projectDir, SortedList resourceMap)
        {
            ValdeTra.poifs.filesystem.DirectoryEntry calDir = (ValdeTra.poifs.filesystem.DirectoryEntry)projectDir.getEntry("TBkndCal");
            // The variable-length streams hold each calendar's name and data blob, keyed by the
            // calendar's unique id. The fixed streams hold one small record per calendar.
            VarMeta outlineCodeVarMeta = new VarMeta(new ValdeTra.poifs.filesystem.DocumentInputStream(((ValdeTra.poifs.filesystem.DocumentEntry)calDir.getEntry("VarMeta"))), 12);
            Var2Data outlineCodeVarData = new Var2Data(outlineCodeVarMeta, new ValdeTra.poifs.filesystem.DocumentInputStream(((ValdeTra.poifs.filesystem.DocumentEntry)calDir.getEntry("Var2Data"))));
            FixedMeta fixedMeta = new FixedMeta(new ValdeTra.poifs.filesystem.DocumentInputStream(((ValdeTra.poifs.filesystem.DocumentEntry)calDir.getEntry("FixedMeta"))), 10);
            FixedData fixedData = new FixedData(fixedMeta, new ValdeTra.poifs.filesystem.DocumentInputStream(((ValdeTra.poifs.filesystem.DocumentEntry)calDir.getEntry("FixedData"))));
            // Maps each calendar unique id already created to its base calendar id. Both passes
            // check it, so a unique id produces at most one calendar.
            SortedList calendarMap = new SortedList();

            int items = fixedData.ItemCount;
            byte[] data;
            byte[] metaData;
            int id;
            int offset;
            int baseCalendarID;
            int resourceID;
            byte[] calendarName;
            int startExceptions = 0;
            MPXCalendar mpxCalendar;

            // The fixed record is three 4-byte ints whose order depends on the format. In 2013
            // files the base id is at 0, the resource id at 4 and the unique id at 8. In other
            // files the unique id is at 0, the base id at 4 and the resource id at 8.
            bool is2013 = file.IsFrom2013;
            int calendar1 = is2013 ? 0 : 4;
            int calendar2 = is2013 ? 8 : 0;
            int calendar3 = is2013 ? 4 : 8;


            //
            // First pass - create the base calendars.
            //

            for (int loop = 0; loop < items; loop++)
            {
                data = fixedData.getByteArrayValue(loop);
                metaData = fixedMeta.getByteArrayValue(loop);
                if (MPPUtility.hasFlag(metaData, 0, FLAGS.DELETED))
                {
                    continue;
                }
                if (MPPUtility.hasFlag(metaData, 0, FLAGS.NULL))
                {
                    continue;
                }

                // At least 12 bytes are needed to read the three ints at offsets 0, 4 and 8.
                if (data.Length < 12)
                {
                    continue;
                }

                // offset is always 0 here, so only the first 12-byte group of the record is read.
                offset = 0;

                baseCalendarID = MPPUtility.getInt(data, offset * 12 + calendar1);
                // A base id of zero or less marks a base calendar. Records that point to a base
                // are left for the second pass.
                if (baseCalendarID <= 0)
                {
                    resourceID = MPPUtility.getInt(data, offset * 12 + calendar2);
                    id = MPPUtility.getInt(data, offset * 12 + calendar3);
                    // A record that names a resource (id > 0) is not a base calendar. A negative
                    // or already seen unique id is skipped too.
                    if (resourceID < 0 || id > 0 || calendarMap.ContainsKey(resourceID))
                    {
                        continue;
                    }

                    // Despite its name, this holds the calendar's binary data blob, not its name.
                    calendarName = outlineCodeVarData.getByteArray(resourceID, CALENDAR_DATA);

                    if (calendarName != null)
                    {
                        //
                        // Retrieve the calendar data
                        //
                        mpxCalendar = file.addBaseCalendar();
                        // The three decoders must run in this order. Hours always use 420 bytes (7
                        // × 60), exceptions start there, and weeks start where the exceptions end.
                        startExceptions = processCalendarHours(calendarName, mpxCalendar);
                        startExceptions = processCalendarExceptions(calendarName, mpxCalendar, startExceptions);
                        startExceptions = processCalendarWeeks(calendarName, mpxCalendar, startExceptions);
                    }
                    else
                    {
                        // With no data blob, the file supplies a default base calendar instead.
                        mpxCalendar = file.addDefaultBaseCalendar();
                    }

                    mpxCalendar.UniqueID = resourceID;
                    mpxCalendar.Name = outlineCodeVarData.getUnicodeString(resourceID, CALENDAR_NAME);
                    calendarMap.Add(resourceID, baseCalendarID);
                    file.Calendars.Add(mpxCalendar);
                }
            }


            //
            // Second pass - handle resource calendars.
            //

            for (int loop = 0; loop < items; loop++)
            {
                data = fixedData.getByteArrayValue(loop);
                metaData = fixedMeta.getByteArrayValue(loop);
                if (MPPUtility.hasFlag(metaData, 0, FLAGS.DELETED))
                {
                    continue;
                }
                if (MPPUtility.hasFlag(metaData, 0, FLAGS.NULL))
                {
                    continue;
                }

                if (data.Length < 12)
                {
                    continue;
                }

                offset = 0;

                baseCalendarID = MPPUtility.getInt(data, offset * 12 + calendar1);

                if (baseCalendarID > 0)
                {
                    resourceID = MPPUtility.getInt(data, offset * 12 + calendar2);
                    id = MPPUtility.getInt(data, offset * 12 + calendar3);
                    // A resource calendar needs a positive resource id. Only the first calendar
                    // found for a given resource id is used, because resourceMap already holds any
                    // id handled earlier.
                    if (resourceID < 0 || calendarMap.ContainsKey(resourceID) || id <= 0 || resourceMap.Contains(id))
                    {
                        continue;
                    }

                    calendarName = outlineCodeVarData.getByteArray(resourceID, CALENDAR_DATA);

                    if (calendarName != null)
                    {
                        //
                        // Retrieve the calendar data
                        //
                        mpxCalendar = file.addResourceCalendar(baseCalendarID);
                        startExceptions = processCalendarHours(calendarName, mpxCalendar);
                        startExceptions = processCalendarExceptions(calendarName, mpxCalendar, startExceptions);
                        startExceptions = processCalendarWeeks(calendarName, mpxCalendar, startExceptions);
                    }
                    else
                    {
                        mpxCalendar = file.addDefaultResourceCalendar(baseCalendarID);
                    }

                    mpxCalendar.UniqueID = resourceID;
                    mpxCalendar.ResourceID = id;
                    // Resource calendars are named after their resource id, so resource 7 gives
                    // the name "7".
                    mpxCalendar.Name = id.ToString();
                    calendarMap.Add(resourceID, baseCalendarID);
                    // This records the resource-to-calendar link in the caller's map, so it is
                    // visible to code that runs after this method.
                    resourceMap.Add(id, mpxCalendar);
                    file.Calendars.Add(mpxCalendar);
                }
            }
        }

        /// <summary>
        /// Process the working hours for a single calendar.
        /// 
        /// Each day block is of length 60.
        /// Empty days blocks have a length of 60 and no working hours.
        /// 
        /// Days are always positioned consecutively.
        /// </summary>
        /// <param name="data">calendar hours data</param>
        /// <param name="cal">calendar instance</param>
        /// <returns>offset to working day data</returns>
        private int processCalendarHours(byte[] data, MPXCalendar cal, int offset = 0)
        {
            int length;
            // Each of the seven days takes a 60-byte block. Loop index n maps to day n + 1.
            for (int n = 0; n < 7; n++)
            {
                int type = MPPUtility.getShort(data, offset);
                // For type 1, a base calendar gets the default working flag for that day and
                // default intervals if the day is working. A resource calendar gets no day
                // settings.
                if (type == 1)
                {   // Shown as undefined in MSProject, with all the times set to 12am/12am
                    if (cal.IsBaseCalendar)
                    {
                        cal.SetWorkingDay(n + 1, DEFAULT_WORKING_WEEK[n], false);
                        MPXCalendarHours cpxHours = cal.addCalendarHours(n + 1);
                        if (cal.isWorkingDay(n + 1))
                        {
                            cpxHours.SetDefaultIntervals(this.mFile);
                        }
                    }
                }
                else
                {
                    // This short is the number of working intervals. Zero means a non-working day
                    // that still gets an empty hours entry.
                    length = MPPUtility.getShort(data, offset + 2);
                    if (length == 0)
                    {
                        cal.SetWorkingDay(n + 1, false, false);
                        MPXCalendarHours hours = cal.addCalendarHours(n + 1);
                    }
                    else
                    {
                        cal.SetWorkingDay(n + 1, true, false);
                        MPXCalendarHours hours = cal.addCalendarHours(n + 1);
                        // Start times are 2-byte values at +8, +10 and +12. Durations are 4-byte
                        // values at +20, +24 and +28. A count above 3 still yields only three
                        // intervals.
                        DateTime start = MPPUtility.getTime(data, offset + 8);
                        long duration = MPPUtility.getDuration(data, offset + 20);
                        hours.SetInterval(start, duration, IntervalType.Interval_1);
                        if (length > 1)
                        {
                            start = MPPUtility.getTime(data, offset + 10);
                            duration = MPPUtility.getDuration(data, offset + 24);
                            hours.SetInterval(start, duration, IntervalType.Interval_2);
                            if (length > 2)
                            {
                                start = MPPUtility.getTime(data, offset + 12);
                                duration = MPPUtility.getDuration(data, offset + 28);
                                hours.SetInterval(start, duration, IntervalType.Interval_3);
                            }
                        }
                    }
                }
                // The offset moves a full 60 bytes whatever the day's type, so with a start of 0
                // the method returns 420.
                offset += 60;
            }

            return (offset);
        }


        /// <summary>
        /// Calendar exception entries have 92 bytes, followed by the exception name when present.
        /// 
        /// The name length is rounded up to a multiple of 4 before moving to the next entry.
        /// </summary>
        /// <param name="data">calendar data block</param>
        /// <param name="cal">calendar instance</param>
        /// <returns>new start point for the working day data</returns>
        private int processCalendarExceptions(byte[] data, MPXCalendar cal, int offset)
        {
            // The exception count is a short. The list itself starts after a 4-byte header.
            int exceptions = MPPUtility.getShort(data, offset);
            int startOfText = 0;
            int id;
            offset += 4;

            for (int x = 0; x < exceptions; x++)
            {
                // A truncated final entry stops the loop, and the returned offset points at that
                // partial entry.
                if (data.Length < offset + 92)
                {
                    break;
                }

                MPXCalendarException exception = cal.addCalendarException(-1);
                // The name length is stored at +88, and the name text starts right after the
                // 92-byte fixed part.
                id = MPPUtility.getInt(data, offset + 88);
                if (id > 0)
                {
                    if (id % 4 != 0)
                    {
                        // An odd multiple of 2 is padded by 2, so a name length of 10 becomes 12
                        // and the next entry starts 104 bytes later.
                        id = id + 2;
                    }
                    exception.Name = MPPUtility.getUnicodeString(data, offset + 92);
                }
                // This padded length is the extra stride. With no name (0), entries are exactly 92
                // bytes apart.
                startOfText = id;
                int rangeType = MPPUtility.getShort(data, offset + 8);
                // The start date is at +0 and the end date at +2.
                exception.FromDate = MPPUtility.getDate(data, offset);
                exception.ToDate = MPPUtility.getDate(data, offset + 2);
                // A single-day exception gets the last millisecond of that day as its end. For
                // example, a from and to of the same midnight becomes 00:00 to 23:59:59.999.
                if (exception.FromDate.Ticks == exception.ToDate.Ticks)
                {
                    exception.ToDate = exception.ToDate.AddDays(1);
                    exception.ToDate = exception.ToDate.AddMilliseconds(-1);
                }
                // The recurrence kind is the byte at +72. The pattern details follow at +76 to
                // +78, laid out differently for each kind.
                exception.Units = (MPXCalendarException.RecurrenceType)MPPUtility.getByte(data, offset + 72);
                switch (exception.Units)
                {
                    case MPXCalendarException.RecurrenceType.Daily:
                        break;
                    case MPXCalendarException.RecurrenceType.Weekly:
                        exception.WeekDays = (MPXCalendarException.RecurrenceDays)MPPUtility.getByte(data, offset + 76);
                        break;
                    case MPXCalendarException.RecurrenceType.Monthly:
                        // Only the day part is meaningful here. Year 1, January is used just to
                        // hold the day of month.
                        exception.MonthDay = new DateTime(1, 1, MPPUtility.getByte(data, offset + 76));
                        break;
                    case MPXCalendarException.RecurrenceType.MonthlyAdv:
                        exception.MonthWeek = (MPXCalendarException.MonthWeekType)MPPUtility.getByte(data, offset + 76);
                        // Weekday bytes are shifted by 3, so 3 maps to Sunday and 4 maps to
                        // Monday.
                        exception.WeekDay = (DayOfWeek)(MPPUtility.getByte(data, offset + 77) - 3);
                        break;
                    case MPXCalendarException.RecurrenceType.Yearly:
                        // The month byte is zero-based, so bytes 11 and 25 give 25 December, held
                        // in year 1.
                        exception.YearDate = new DateTime(1, MPPUtility.getByte(data, offset + 76) + 1, MPPUtility.getByte(data, offset + 77));
                        break;
                    case MPXCalendarException.RecurrenceType.YearlyAdv:
                        exception.YearMonth = MPPUtility.getByte(data, offset + 76) + 1;
                        exception.MonthWeek = (MPXCalendarException.MonthWeekType)MPPUtility.getByte(data, offset + 77);
                        exception.WeekDay = (DayOfWeek)(MPPUtility.getByte(data, offset + 78) - 3);
                        break;
                }
                // This is the interval count at +14. The timing fields repeat the day-block layout
                // shifted 12 bytes on: times at +20/+22/+24 and durations at +32/+36/+40.
                int rangeData = MPPUtility.getShort(data, offset + 6 + 8);
                if (rangeData == 0)
                {  //No timing data, must be dates, not normal timed work
                    exception.IsWorking = false;
                }
                else
                {
                    exception.IsWorking = true;
                    DateTime startTime = MPPUtility.getTime(data, offset + 12 + 8);
                    long duration = MPPUtility.getDuration(data, offset + 24 + 8);
                    exception.SetInterval(startTime, duration, IntervalType.Interval_1);
                    if (rangeData > 1)
                    {
                        startTime = MPPUtility.getTime(data, offset + 14 + 8);
                        duration = MPPUtility.getDuration(data, offset + 28 + 8);
                        exception.SetInterval(startTime, duration, IntervalType.Interval_2);
                        if (rangeData > 2)
                        {
                            startTime = MPPUtility.getTime(data, offset + 16 + 8);
                            duration = MPPUtility.getDuration(data, offset + 32 + 8);
                            exception.SetInterval(startTime, duration, IntervalType.Interval_3);
                        }
                    }
                }
                // The step is the fixed part plus the padded name length.
                offset += (92 + startOfText);
            }
            return (offset);
        }

        /// <summary>
        /// Read the custom working weeks.
        /// </summary>
        /// <param name="data">working week data</param>
        /// <param name="cal">calendar instance</param>
        /// <returns>new offset to start of working week data</returns>
        private int processCalendarWeeks(byte[] data, MPXCalendar cal, int offset)
        {
            // The week count is a short, and the week records start after a 4-byte header.
            int weeks = MPPUtility.getShort(data, offset);
            int type;
            offset += 4;
            for (int x = 0; x < weeks; x++)
            {
                MPXCalendarWorkWeek week = cal.addCalendarWorkWeek(-1);
                int length;
                MPXCalendarHours hours = null;
                DateTime start;
                long duration;
                // Each custom week has seven 60-byte day blocks with the same layout that
                // processCalendarHours reads.
                for (int n = 0; n < 7; n++)
                {
                    type = MPPUtility.getShort(data, offset);
                    // Type 1 is shown as undefined in MSProject, with all the times set to 12am/12am - do nothing as default
                    if (type != 1)
                    {
                        length = MPPUtility.getShort(data, offset + 2);
                        if (length == 0)
                        {
                            week.SetWorkingDay(n + 1, false);
                            hours = week.addCalendarHours(n + 1);
                        }
                        else
                        {
                            week.SetWorkingDay(n + 1, true);
                            hours = week.addCalendarHours(n + 1);
                            start = MPPUtility.getTime(data, offset + 8);
                            duration = MPPUtility.getDuration(data, offset + 20);
                            hours.SetInterval(start, duration, IntervalType.Interval_1);
                            if (length > 1)
                            {
                                start = MPPUtility.getTime(data, offset + 10);
                                duration = MPPUtility.getDuration(data, offset + 24);
                                hours.SetInterval(start, duration, IntervalType.Interval_2);
                                if (length > 2)
                                {
                                    start = MPPUtility.getTime(data, offset + 12);
                                    duration = MPPUtility.getDuration(data, offset + 28);
                                    hours.SetInterval(start, duration, IntervalType.Interval_3);
                                }
                            }
                        }
                    }
                    offset += 60;
                }

                // A 16-byte trailer follows the seven day blocks. It holds the from date at +0,
                // the to date at +2 and the name length at +12.
                week.FromDate = MPPUtility.getDate(data, offset);
                week.ToDate = MPPUtility.getDate(data, offset + 2);
                int id = MPPUtility.getInt(data, offset + 12);
                offset += 16;

                //
                // Now process weekname data.
                //
                if (id > 0)
                {
                    // The name starts right after the trailer. Its padded length moves the offset,
                    // so a week with a 14-byte name uses 420 + 16 + 16 = 452 bytes, and a week
                    // with no name uses 436.
                    week.Name = MPPUtility.getUnicodeString(data, offset);
                    if (id % 4 != 0)
                    {
                        id = id + 2;
                    }
                    offset += id;
                }
            }

            return (offset);
        }

        /// <summary>
        /// Builds one Resource for each entry in the resource index map, reading fixed and variable
        /// data from the TBkndRsc streams. Detailed decoding is left to processResource14, which
        /// also receives the resource calendar map.
        /// </summary>
        private void processResourceData(MPPFile file, ValdeTra.poifs.filesystem.DirectoryEntry projectDir, Var2Data outlineCodeVarData, SortedList resourceCalendarMap)
        {
            ValdeTra.poifs.filesystem.DirectoryEntry resDir = (ValdeTra.poifs.filesystem.DirectoryEntry)projectDir.getEntry("TBkndRsc");
            VarMeta outlineCodeVarMeta = new VarMeta(new ValdeTra.poifs.filesystem.DocumentInputStream(((ValdeTra.poifs.filesystem.DocumentEntry)resDir.getEntry("VarMeta"))), 12);
            Var2Data varData = new Var2Data(outlineCodeVarMeta, new ValdeTra.poifs.filesystem.DocumentInputStream(((ValdeTra.poifs.filesystem.DocumentEntry)resDir.getEntry("Var2Data"))));
            FixedMeta fixedMeta = new FixedMeta(new ValdeTra.poifs.filesystem.DocumentInputStream(((ValdeTra.poifs.filesystem.DocumentEntry)resDir.getEntry("FixedMeta"))), 37);
            FixedData fixedData = new FixedData(fixedMeta, new ValdeTra.poifs.filesystem.DocumentInputStream(((ValdeTra.poifs.filesystem.DocumentEntry)resDir.getEntry("FixedData"))));
            FixedMeta fixed2Meta = new FixedMeta(new ValdeTra.poifs.filesystem.DocumentInputStream(((ValdeTra.poifs.filesystem.DocumentEntry)resDir.getEntry("Fixed2Meta"))), 50);
            // Maps each resource unique id to the index of its record in the fixed data. Both the
            // fixed meta and Fixed2 streams are read at that same index.
            SortedList resourceMap = createResourceMap(fixedMeta, fixedData, file);

            int[] blockID = outlineCodeVarMeta.UniqueIdentifiers;
            double workUnitsPerMinute = (int)MPPUtility.getWorkUnits((int)file.Options.Schedule.WorkTypeUnits);
            int durationTimeUnits = (int)file.Options.Schedule.DurationTypeUnits;
            int resourceID;
            int offset;
            byte[] data;
            byte[] metaData;
            byte[] fixed2Data;
            Resource resource;

            for (int loop = 0; loop < resourceMap.Count; loop++)
            {
                // The map is walked by position, so resources are added in ascending unique-id
                // order.
                resourceID = (int)resourceMap.GetKey(loop);
                offset = (int)resourceMap[resourceID];

                // Unique id 0 is skipped and produces no resource.
                if (resourceID == 0)
                {
                    continue;
                }

                data = fixedData.getByteArrayValue(offset);

                //
                // For some reason, some files contain deleted tasks with no data
                //
                if (data.Length < 172)
                {
                    // A 16-byte record becomes a placeholder resource that is flagged null, with
                    // its ID taken from bytes 4 to 7 and zero max units. Any other short record
                    // produces no resource at all.
                    if (data.Length == 16)
                    {
                        resource = file.addResource();
                        resource.IsNull = true;
                        resource.UniqueID = resourceID;
                        resource.ID = MPPUtility.getInt(data, 4);
                        resource.Overallocated = new MPPBool(file, false);
                        resource.MaxUnits = new MPPPercent(file, 0);
                    }
                    continue;
                }

                metaData = fixedMeta.getByteArrayValue(offset);
                fixed2Data = fixed2Meta.getByteArrayValue(offset);

                resource = file.addResource();
                // Hyperlink fields are read from variable data item 136 of this resource before
                // the main decoding runs.
                this.processHyperlinkData(resource, varData.getByteArray(resourceID, 136));
                processResource14(file, resource, data, metaData, fixed2Data, varData, resourceCalendarMap, resourceID, true);
            }
        }

    }
}
