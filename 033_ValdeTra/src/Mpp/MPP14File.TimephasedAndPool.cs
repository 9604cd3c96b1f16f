/*
 * Reads assignment data from an MPP project into tasks, resource assignments and resource totals.
 * processAssignmentRPData goes through each "TBkndAssn" directory below the project directory and
 * builds one level-2 task per assignment record from its fixed and variable streams. It attaches
 * each task to the matching resource, or to none, and fills the assignment from that record. It
 * then calls processTimePhasedData14, which turns the assignment's past and remaining byte arrays
 * into TPD entries and split pairs, and it widens the project header's start and finish to cover
 * each assignment. reprocessResourceRPWork adds up the Work and ActualWork values stored on each
 * resource's assignments. process_214_CEdl reads the CEdl directory to set the file's default
 * filter name, default visible items and default view name.
 */
using ValdeTra;
using ValdeTra.poifs.filesystem;
using ValdeTra.Support.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValdeTra.Mpp
{
    internal partial class MPP14File
    {
        /// <summary>
        /// Works only on fields the caller has already set on the assignment: the data arrays,
        /// Start, resumeDate, Calendar, Work and Task. Its results are TPD entries in
        /// assign.TPDList, date pairs added both to assign.Task.Splits and through addSplit,
        /// positive peak units, and, in some cases, the project header's start and finish dates.
        /// </summary>
        static private void processTimePhasedData14(MPPFile file, ResourceAssignment assign)
        {
            byte[] dataPast = assign.dataPast;
            byte[] dataRemaining = assign.dataRemaining;
            int uniqueid = assign.TaskUniqueId;

            DateTime assignStart = assign.Start.Date;
            DateTime resumeDate = assign.resumeDate;
            MPXCalendar calendar = assign.Calendar;
            Resource res = assign.Resource;

            // The task's own calendar, when it has one, replaces the assignment calendar for every
            // date calculation below.
            if (assign.Task.TaskCalendar != null)
                calendar = assign.Task.TaskCalendar;

            int size;
            int blockstart;

            DateTime splitstart = assignStart;
            DateTime splitfinish = assignStart;

            // start and lastmin carry the previous block's end position and running minutes from
            // one pass to the next, so each block is handled as a difference from the block before
            // it.
            double dblVal = 0.0;
            int finish = 0;
            int start = 0;
            int minTmp = 0;
            int lastmin = 0;

            if (dataPast != null)
            {
                // The header needs 16 bytes: a short block count at offset 0 and a double at
                // offset 8. Only a positive value, scaled by 1/10000, replaces the peak units.
                if ((dataPast.Length >= 16) == true)
                {
                    dblVal = MPPUtility.getDouble(dataPast, 8) / 10000.0;
                    size = MPPUtility.getShort(dataPast, 0);

                    if (dblVal > 0)
                        assign.AssignmentPeakUnits = (decimal)dblVal;

                    // Past blocks are 20 bytes each and start at offset 36. The loop stops at the
                    // first block that would run past the end of the array, even if the header
                    // count is larger.
                    blockstart = 36;
                    for (int i = 0; i < size; ++i)
                    {
                        if (blockstart < 0 || (dataPast.Length >= (blockstart + 20)) != true)
                            break;

                        // The end position is stored scaled by 80 and is used below as minutes of
                        // working time. For example, a stored 4800 gives 60 minutes.
                        finish = MPPUtility.getInt(dataPast, blockstart + 16) / 80;

                        // A block that ends where the previous one ended has zero length. Skipping
                        // it also keeps the division by (finish - start) below from ever dividing
                        // by zero. The offset is advanced before skipping, so the next pass reads
                        // the next block.
                        if (finish == start)
                        {
                            blockstart += 20;
                            continue;
                        }

                        // Running total of minutes at this block, stored scaled by 1000 and
                        // truncated toward zero by the int cast.
                        minTmp = (int)(MPPUtility.getDouble(dataPast, blockstart) / 1000.0);

                        double workingTimePerDay = MPPUtility.getDouble(dataPast, blockstart + 8) / 10000.0;
                        if ((minTmp > lastmin) == true)
                        {
                            // Rate is the minutes added in this block divided by the block's
                            // length. For example, lastmin 0, minTmp 480, start 0 and finish 960
                            // give 0.5. A running total that does not grow gives a rate of 0.
                            dblVal = (double)(minTmp - lastmin) / (double)(finish - start);
                        }
                        else
                        {
                            dblVal = 0.0;
                        }

                        // A zero rate marks a span with no work, which becomes a split. It starts
                        // start working minutes after assignStart and runs for finish - start
                        // working minutes. Its end is then moved to the next working date.
                        if (dblVal == 0)
                        {
                            splitstart = calendar.getDate(assignStart, TimeSpan.FromMinutes(start));
                            splitfinish = calendar.getDate(splitstart, TimeSpan.FromMinutes(finish - start));
                            splitfinish = calendar.getNextWorkingDate(splitfinish);

                            assign.Task.Splits.Add(splitstart);
                            assign.Task.Splits.Add(splitfinish);

                            assign.addSplit(splitstart, splitfinish);
                        }
                        else
                        {
                            // A TPD is added only when both the assignment and its task have
                            // positive work. The true flag marks it as past data.
                            if (assign.Work.Work > 0 && assign.Task.Work.Work > 0)
                            {
                                assign.TPDList.Add(new TPD(finish, minTmp, start, lastmin, dblVal, true, calendar, assign, res));
                            }
                        }

                        lastmin = minTmp;
                        start = finish;
                        blockstart += 20;
                    }
                }
            }

            // For an in-progress assignment that can split, the gap from stopDate to resumeDate
            // becomes a split only if the calendar finds working time between the two dates.
            if (assign.canSplit && assign.inProgress)
            {
                var duration = calendar.getTimeSpan(assign.stopDate, assign.resumeDate,
                        false);

                if (duration != TimeSpan.Zero)
                {
                    assign.Task.Splits.Add(assign.stopDate);
                    assign.Task.Splits.Add(assign.resumeDate);

                    assign.addSplit(assign.stopDate, assign.resumeDate);
                }
            }

            // The remaining array needs at least 28 bytes. Its peak units are scaled by 1/160000
            // instead of the past array's 1/10000, and a positive value here overwrites the one
            // taken from the past array.
            if (dataRemaining != null && (dataRemaining.Length < 28) != true)
            {
                dblVal = MPPUtility.getDouble(dataRemaining, 8) / 160000.0;
                size = MPPUtility.getShort(dataRemaining, 0);

                if (dblVal > 0)
                    assign.AssignmentPeakUnits = (decimal)dblVal;

                // A block count of zero means one flat entry. Its length is the int at offset 24
                // divided by 80, and its minutes come from the double at offset 16. For example,
                // length 2400 with 1200 minutes gives a rate of 0.5. The check for zero length
                // keeps the division safe.
                if (size == 0)
                {
                    finish = MPPUtility.getInt(dataRemaining, 24) / 80;
                    if (finish != 0)
                    {
                        int minutes = (int)(MPPUtility.getDouble(dataRemaining, 16) / 1000.0);
                        dblVal = (double)minutes / finish;

                        if (dblVal != 0)
                        {
                            if (assign.Work.Work > 0 && assign.Task.Work.Work > 0)
                            {
                                assign.TPDList.Add(new TPD(finish, minutes, 0, 0, dblVal, false, calendar, assign, res));
                            }
                        }
                    }
                }
                else
                {
                    // Remaining positions are measured from resumeDate rather than from the
                    // assignment start, so splits found here are placed after the resume point.
                    splitstart = resumeDate;
                    splitfinish = resumeDate;

                    // Remaining blocks are 28 bytes from offset 44. start and lastmin are reset so
                    // these positions do not carry on from the past loop.
                    blockstart = 44;
                    start = 0;
                    lastmin = 0;

                    for (int i = 0; i < size; ++i)
                    {
                        if ((dataRemaining.Length >= (blockstart + 28)) != true)
                            break;

                        finish = MPPUtility.getInt(dataRemaining, blockstart + 24) / 80;
                        // As in the past loop, the offset is advanced before skipping a
                        // zero-length block here.
                        if (finish == start)
                        {
                            blockstart += 28;
                            continue;
                        }

                        minTmp = (int)(MPPUtility.getDouble(dataRemaining, blockstart) / 1000.0);
                        // Unlike the past loop, the rate is read straight from the block at offset
                        // 8 and is not derived from the change in minutes.
                        dblVal = MPPUtility.getDouble(dataRemaining, blockstart + 8) / 160000.0;

                        // Zero-rate spans become splits in the same way as in the past loop, but
                        // they are anchored at resumeDate.
                        if (dblVal == 0)
                        {
                            splitstart = calendar.getDate(resumeDate, TimeSpan.FromMinutes(start));
                            splitfinish = calendar.getDate(splitstart, TimeSpan.FromMinutes(finish - start));

                            splitfinish = calendar.getNextWorkingDate(splitfinish);

                            assign.Task.Splits.Add(splitstart);
                            assign.Task.Splits.Add(splitfinish);

                            assign.addSplit(splitstart, splitfinish);
                        }
                        else
                        {
                            if (assign.Work.Work > 0 && assign.Task.Work.Work > 0)
                            {
                                // Same work guard as for past blocks. The false flag marks the
                                // entry as remaining data.
                                assign.TPDList.Add(new TPD(finish, minTmp, start, lastmin, dblVal, false, calendar, assign, res));
                            }
                        }

                        lastmin = minTmp;
                        start = finish;
                        blockstart += 28;
                    }
                }
            }

            // This runs when the assignment has neither data array, or when its resource is not a
            // work resource. The header dates are reset to those of the task with unique id 0,
            // which the caller of this method saves and puts back.
            if (assign.Resource != null && ((dataPast is null && dataRemaining is null) || !assign.Resource.IsWork()))
            {
                file.ProjectHeader.StartDate = file.getTaskByUniqueID(0).Start.Date;
                file.ProjectHeader.FinishDate = file.getTaskByUniqueID(0).Finish.Date;

                if (!assign.Resource.IsWork())
                {
                    try
                    {
                        // A non-work resource gets one TPD spanning Duration*8*60 minutes with
                        // Work*60 minutes. Its rate is Units/100/8/Duration, so Units 100 and
                        // Duration 5 give 0.025. Any exception thrown while building it is
                        // swallowed and the entry is left out.
                        assign.TPDList.Add(new TPD((int)(assign.Task.Duration.Duration * 8 * 60), (int)(assign.Work.Work * 60), 0, 0, (double)assign.Units.Percent / 100.0 / 8.0 / (double)assign.Task.Duration.Duration, false, calendar, assign, res));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Builds one task and one assignment for each usable assignment record in each "TBkndAssn"
        /// subdirectory of projectDir. It then fills dates, cost, work, units and contour, runs
        /// time-phased processing and widens the project header range.
        /// </summary>
        private void processAssignmentRPData(MPPFile file, DirectoryEntry projectDir)
        {
            Task task;
            ResourceAssignment assign;

            FixedMeta fm2;
            FixedData fd2;
            VarMeta vm2;
            Var2Data v2d2;

            int offset = 2;

            int count;

            Resource fot_res;
            MPXCalendar cal = null;

            int subprojects = 0;

            int var_key;

            // Unique ids of the created tasks start from projectStart plus a counter. The first
            // task in the first directory gets 10485761, and the first in the second directory
            // gets 10485760 + 4194304 + 1 = 14680065.
            int projectStart = 10485760;
            int projectStep = 4194304;

            int workUnits = (int)MPPUtility.getWorkUnits((int)file.Options.Schedule.WorkTypeUnits);
            int durationUnits = (int)file.Options.Schedule.DurationTypeUnits;

            task = new Task();
            task.ParentFile = file;
            task.InitFields(true);
            task.OutlineLevel = 1;
            task.Summary = new MPPBool(file, true);
            task.ID = -1;
            task.UniqueID = 1;
            task.ParentTask = file.getTaskByUniqueID(0);
            task.PercentComplete = new MPPPercent(file, 0);
            task.IsNull = false;
            task.Name = "0";

            // Each resource's Work is set to zero before assignments are read.
            // reprocessResourceRPWork can set it again from the assignments.
            foreach (Resource r in file.AllResources)
            {
                r.Work = new MPPWork(file, 0);
            }

            var it = projectDir.Entries;

            byte[] varData;
            SortedSet<int> resourceIds;

            // The enumerator was taken from the original directory, so reassigning projectDir
            // further down does not change which entries are visited. Only directories named
            // "TBkndAssn" followed by a suffix are handled.
            while (it.MoveNext() == true)
            {
                Entry entry = it.Current as Entry;
                if (entry as DirectoryNode == null)
                    continue;

                if (!(entry as DirectoryNode).Name.StartsWith("TBkndAssn") || (entry as DirectoryNode).Name == "TBkndAssn")
                    continue;


                // From here on, getEntry reads the streams of this subdirectory.
                projectDir = (DirectoryEntry)entry;

                int uid = -1;
                // If the suffix does not parse, TryParse sets uid to 0. The pool whose ID plus 1
                // equals uid gives the project path; with no match, the path is empty.
                int.TryParse((entry as DirectoryNode).Name.Replace("TBkndAssn", ""), out uid);
                var pool = (from p in file.ResourcePoolColl.Values.Cast<ResourcePoolInfo>() where p.ID + 1 == uid select p).FirstOrDefault();

                string poolpath = pool?.ResourcePoolPath ?? string.Empty;
                // The counter and the set of handled ids start fresh for each directory, so
                // duplicates are detected only within one directory.
                int uniqueCounter = 1;

                resourceIds = new SortedSet<int>();

                fm2 = new FixedMeta(new DocumentInputStream((DocumentEntry)projectDir.getEntry("FixedMeta")), 34);
                fd2 = new FixedData(110, new DocumentInputStream((DocumentEntry)projectDir.getEntry("FixedData")));

                vm2 = new VarMeta(new DocumentInputStream((DocumentEntry)projectDir.getEntry("VarMeta")), 12);
                v2d2 = new Var2Data(vm2, new DocumentInputStream((DocumentEntry)projectDir.getEntry("Var2Data")));

                count = fd2.ItemCount;
                for (int loop = 0; loop < count; loop++)
                {
                    // Each fixed record holds the assignment unique id at offset 0, the visible id
                    // at offset 4 and the resource unique id at offset 8. Records with no
                    // variable-data entry are skipped.
                    byte[] baData = fd2.getByteArrayValue(loop);
                    int assignmentUniqueId = MPPUtility.getInt(baData, 0);

                    if (vm2.m_table.ContainsKey(assignmentUniqueId) == false)
                        continue;

                    // Only ids that were attached to a resource get added to resourceIds, so a
                    // record without a resource is never skipped as a duplicate.
                    if (resourceIds.Contains(assignmentUniqueId) == true)
                        continue;

                    int assOffset = MPPUtility.getInt(baData, 4);
                    int taskId = MPPUtility.getInt(baData, 8);

                    task = new Task();
                    task.ParentFile = file;
                    task.InitFields(true);
                    task.ID = -1;
                    task.VisibleID = assOffset;
                    task.UniqueID = projectStart + uniqueCounter++;
                    task.PercentComplete = new MPPPercent(file, 0);
                    task.Summary = new MPPBool(file, false);
                    task.Project = poolpath;
                    task.IsNull = false;
                    task.Name = "";
                    task.OutlineLevel = 2;

                    // Each variable field is read only if its key is present in both the meta
                    // table and the data map. Any exception inside this block is swallowed, and
                    // the task keeps the defaults set above.
                    try
                    {
                        if (vm2.m_table.ContainsKey(assignmentUniqueId) == true)
                        {
                            Dictionary<int, int> list = vm2.m_table[assignmentUniqueId];

                            if (list.ContainsKey(148))
                            {
                                var_key = (int)list[148];
                                if (v2d2.m_map.Contains(var_key))
                                {
                                    varData = (byte[])v2d2.m_map[var_key];
                                    task.Name = MPPUtility.getUnicodeString(varData);
                                }
                            }

                            if (list.ContainsKey(149))
                            {
                                var_key = (int)list[149];
                                if (v2d2.m_map.Contains(var_key))
                                {
                                    varData = (byte[])v2d2.m_map[var_key];
                                    string s = MPPUtility.getUnicodeString(varData);

                                    // The parent is a new detached Task that carries only the name
                                    // read here. It is not looked up among the file's existing
                                    // tasks.
                                    task.ParentTask = new Task() { Name = s, ParentFile = file };
                                    task.ParentTask.InitFields(true);
                                }
                            }

                            if (list.ContainsKey(287))
                            {
                                var_key = (int)list[287];
                                if (v2d2.m_map.Contains(var_key))
                                {
                                    varData = (byte[])v2d2.m_map[var_key];
                                    task.OutlineNumber = MPPUtility.getUnicodeString(varData);

                                }
                            }

                            if (list.ContainsKey(304))
                            {
                                var_key = (int)list[304];
                                if (v2d2.m_map.Contains(var_key))
                                {
                                    varData = (byte[])v2d2.m_map[var_key];
                                    task.Start = new MPPDate(file, MPPUtility.getTimestamp(varData));
                                }
                            }

                            if (list.ContainsKey(305))
                            {
                                var_key = (int)list[305];
                                if (v2d2.m_map.Contains(var_key))
                                {
                                    varData = (byte[])v2d2.m_map[var_key];
                                    task.Finish = new MPPDate(file, MPPUtility.getTimestamp(varData));
                                }
                            }

                            if (list.ContainsKey(ASSIGNMENT_DATA_CREATED_KEY))
                            {
                                var_key = (int)list[ASSIGNMENT_DATA_CREATED_KEY];
                                if (v2d2.m_map.Contains(var_key))
                                {
                                    varData = (byte[])v2d2.m_map[var_key];
                                    task.Created = new MPPDate(file, MPPUtility.getTimestamp(varData));
                                }
                            }

                            if (list.ContainsKey(298))
                            {
                                var_key = (int)list[298];
                                if (v2d2.m_map.Contains(var_key))
                                {
                                    varData = (byte[])v2d2.m_map[var_key];
                                    task.Work = new MPPWork(file, MPPUtility.getDouble(varData));
                                }
                            }

                            if (list.ContainsKey(299))
                            {
                                var_key = (int)list[299];
                                if (v2d2.m_map.Contains(var_key))
                                {
                                    varData = (byte[])v2d2.m_map[var_key];
                                    task.Cost = new MPPCost(file, MPPUtility.getDouble(varData));
                                }
                            }
                        }
                    }
                    catch { }
                    // The resource is looked up by the int stored at offset 8 of the record.
                    fot_res = file.getResourceByUniqueID(taskId);

                    if (task != null && task.IsNull != true)
                    {
                        {
                            if (fot_res != null)
                            {
                                resourceIds.Add(assignmentUniqueId);

                                assign = task.addResourceAssignment(fot_res);
                                fot_res.addResourceAssignment(assign);

                                // A work resource uses its own calendar. Any other resource type,
                                // or no resource at all, uses the project calendar.
                                if (fot_res.Type.ResourceType == MPPResourceTypeEnum.WORK)
                                {
                                    cal = fot_res.ResourceCalendar;
                                }
                                else
                                {
                                    cal = file.GetProjectCalendar();
                                }
                            }
                            else
                            {
                                assign = task.addResourceAssignment();
                                cal = file.GetProjectCalendar();
                            }

                            // Field offsets within the fixed record depend on whether the file is
                            // from 2013. Otherwise they come from the class constants.
                            int fd1Work = file.IsFrom2013 ? 28 : ASSIGNMENT_WORK;
                            int fd1ActualCost = file.IsFrom2013 ? 76 : 94;
                            int fd1ResumeData = file.IsFrom2013 ? 60 : ASSIGNMENT_RESUME_DATE;
                            int fd1Finish = file.IsFrom2013 ? 56 : 16;
                            int fd1Cost = file.IsFrom2013 ? 68 : 86;


                            int fd2Units = file.IsFrom2013 ? 12 : 46;
                            int fd2TaskWork = file.IsFrom2013 ? 20 : 54;
                            int fd2Start = file.IsFrom2013 ? 52 : ASSIGNMENT_START;


                            // Task Work
                            assign.Task.Work = new MPPWork(file, MPPUtility.getDouble(baData, fd2TaskWork));

                            // Task Start
                            assign.Task.Start = new MPPDate(file, MPPUtility.getTimestamp(baData, fd2Start));
                            // Task Finish
                            assign.Task.Finish = new MPPDate(file, MPPUtility.getTimestamp(baData, fd1Finish));
                            assign.AssignmentUniqueID = assignmentUniqueId;

                            assign.Cost = new MPPCost(file, MPPUtility.getDouble(baData, fd1Cost));
                            assign.ActualCost = new MPPCost(file, MPPUtility.getDouble(baData, fd1ActualCost));

                            assign.Work = new MPPWork(file, MPPUtility.getDouble(baData, fd2TaskWork), assign.Resource);
                            assign.ActualWork = new MPPWork(file, MPPUtility.getDouble(baData, fd1Work), assign.Resource);

                            assign.Start = new MPPDate(file, MPPUtility.getTimestamp(baData, fd2Start));

                            if (task.PercentComplete.Percent > 0)
                            {
                                assign.ActualStart = new MPPDate(file, assign.Start.Date);
                            }

                            assign.Finish = new MPPDate(file, MPPUtility.getTimestamp(baData, fd1Finish));
                            if (task.PercentComplete.Percent == Decimal.One * 100)
                            {
                                assign.ActualFinish = new MPPDate(file, assign.Finish.Date);
                            }

                            // The raw units value is divided by 100. Peak units start as the
                            // percent divided by 100, and processTimePhasedData14 can overwrite
                            // them with a positive value from the data arrays.
                            assign.Units = new MPPPercent(file, MPPUtility.getDouble(baData, fd2Units) / 100.0);
                            assign.AssignmentPeakUnits = (assign.Units.Percent / new Decimal(100));

                            assign.resumeDate = MPPUtility.getTimestamp(baData, fd1ResumeData);
                            assign.Calendar = cal;
                            // These arrays are read by processTimePhasedData14 and can be null
                            // when the variable data has no entry for them.
                            assign.dataPast = v2d2.getByteArray(assignmentUniqueId, ASSIGNMENT_DATA_PAST_KEY);
                            assign.dataRemaining = v2d2.getByteArray(assignmentUniqueId, ASSIGNMENT_DATA_REMAINING_KEY);

                            byte[] createdData = v2d2.getByteArray(assignmentUniqueId, ASSIGNMENT_DATA_CREATED_KEY);
                            // The created timestamp is taken from offset 24 of the created data,
                            // and only when that data is at least 30 bytes long.
                            if (createdData != null && (createdData.Length < 30) != true)
                            {
                                assign.Created = new MPPDate(file, MPPUtility.getTimestamp(createdData, 24));
                            }

                            bool workContourOverAllocation = false;
                            {
                                MPPWorkContourEnum wc = MPPWorkContourEnum.FLAT;
                                if (workContourOverAllocation == false)
                                {
                                    // The contour comes from the byte at offset 28 of the
                                    // remaining array when that array is longer than 28 bytes.
                                    // Otherwise it stays FLAT.
                                    if (assign.dataRemaining != null && assign.dataRemaining.Length > 28)
                                        wc = (MPPWorkContourEnum)MPPUtility.getByte(assign.dataRemaining, 28);
                                }
                                else
                                {
                                    wc = MPPWorkContourEnum.CONTOURED;
                                }

                                assign.WorkContour = new MPPWorkContour(file, wc);
                            }
                            // Time-phased processing needs the calendar, dates, units and data
                            // arrays to be set first. It may reset the header dates to task 0's, so
                            // the range widened over the earlier assignments is put back after it.
                            DateTime headerStart = file.ProjectHeader.StartDate, headerFinish = file.ProjectHeader.FinishDate;
                            processTimePhasedData14(file, assign);
                            file.ProjectHeader.StartDate = headerStart;
                            file.ProjectHeader.FinishDate = headerFinish;

                            // A year before 1980 counts as unset and is replaced by the
                            // assignment's date. After that, the range only grows to take in each
                            // assignment's start and finish.
                            if (file.ProjectHeader.StartDate.Year < 1980)
                                file.ProjectHeader.StartDate = assign.Start.Date;

                            if (file.ProjectHeader.FinishDate.Year < 1980)
                                file.ProjectHeader.FinishDate = assign.Finish.Date;

                            if (assign.Start.Date.Ticks < file.ProjectHeader.StartDate.Ticks)
                                file.ProjectHeader.StartDate = assign.Start.Date;

                            if (assign.Finish.Date.Ticks > file.ProjectHeader.FinishDate.Ticks)
                                file.ProjectHeader.FinishDate = assign.Finish.Date;
                        }
                    }
                } // end for count


                // Tasks from the next directory get unique ids starting 4194304 higher.
                projectStart += projectStep;
            }
        }

        /// <summary>
        /// For each resource that is not null, sums Work and ActualWork over its assignments. For
        /// example, Work 8 and 16 with ActualWork 4 and 0 give Work 24, RemainingWork 20 and
        /// RegularWork 24.
        /// </summary>
        void reprocessResourceRPWork(MPPFile file)
        {
            foreach (Resource res in file.AllResources)
            {
                if (res.IsNull == false)
                {
                    MPPWork totalRemainingWork = new MPPWork(file, 0);
                    MPPWork totalActualWork = new MPPWork(file, 0);

                    foreach (ResourceAssignment assign in res.ResourceAssignments)
                    {
                        totalActualWork += assign.ActualWork;
                        totalRemainingWork += assign.Work;
                    }

                    res.Work = new MPPWork(file, totalRemainingWork.Work);
                    res.RemainingWork = new MPPWork(file, totalRemainingWork.Work - totalActualWork.Work);
                    res.RegularWork = new MPPWork(file, totalRemainingWork.Work);
                }
            }
        }

        void process_214_CCommandBar(MPPFile file, DirectoryEntry projectDir)
        {
        }



        /// <summary>
        /// Reads the CEdl directory's streams. Any exception ends processing silently and keeps
        /// whatever the file already held at that point.
        /// </summary>
        void process_214_CEdl(MPPFile file, DirectoryEntry projectDir)
        {
            try
            {
                DirectoryEntry dir;
                byte[] data;
                byte[] newData;

                dir = (DirectoryEntry)projectDir.getEntry("CEdl");

                VarMeta varMeta = new VarMeta(new DocumentInputStream((DocumentEntry)dir.getEntry("VarMeta")), 12);
                Var2Data varData = new Var2Data(varMeta, new DocumentInputStream((DocumentEntry)dir.getEntry("Var2Data")));

                int viewID = 0;

                FixedMeta fixedMeta = new FixedMeta(new DocumentInputStream((DocumentEntry)dir.getEntry("FixedMeta")), 10, true);
                FixedData fixedData = new FixedData(fixedMeta, new DocumentInputStream((DocumentEntry)dir.getEntry("FixedData")));

                bool filterExists = false;
                bool defaultViewIsAll = false;

                // fxID starts at -2. It takes the byte at offset 128 from the first fixed record
                // longer than 129 bytes where that byte is positive.
                int fxID = -2;
                for (int loop = 0; loop < fixedData.ItemCount; loop++)
                {
                    data = fixedData.getByteArrayValue(loop);
                    if ((data.Length > 129) != true)
                        continue;

                    int id = MPPUtility.getByte(data, 128);
                    if (id > 0)
                    {
                        fxID = id;
                        filterExists = true;
                        break;
                    }
                }

                // The matching filter's name becomes the default filter name. defaultViewIsAll is
                // true only when the filter id came from the data and that filter has no rows.
                foreach (Filter f in file.Filters)
                {
                    if (fxID == f.ID)
                    {
                        file.DefaultFilterName = f.Name;
                        defaultViewIsAll = filterExists && f.Rows.Count == 0;
                        break;
                    }
                }

                string defaultViewName = "";

                // Each variable entry is split into items starting at offset 16, keyed by the int
                // that follows each length. Only the first item for each key is kept.
                for (int loop = 0; loop < varData.m_map.Count; loop++)
                {
                    data = (byte[])varData.m_map.GetByIndex(loop);

                    SortedList itemlist = new SortedList();

                    int pos = 16;
                    // Items are length-prefixed. An odd length is rounded up to even and the
                    // header size is added. For example, a length of 7 becomes 8 + 12. An item
                    // running past the buffer ends the scan.
                    while (pos < (data.Length - 12))
                    {
                        int itemLength = MPPUtility.getInt(data, pos);
                        int itemKey = MPPUtility.getInt(data, pos + 4);

                        if ((itemLength % 2) == 1)
                            itemLength++;

                        itemLength += 12;

                        if ((pos + itemLength) > data.Length)
                        {
                            break;
                        }

                        newData = new byte[itemLength];
                        System.Buffer.BlockCopy(data, pos, newData, 0, itemLength);
                        pos += itemLength;

                        // This gets around a nondistinct-key problem.
                        if (!itemlist.Contains(itemKey))
                            itemlist.Add(itemKey, newData);
                    }

                    // The int at offset 0 is the item's size. A new list replaces
                    // DefaultVisibleItems each time an entry holds this key. The size check
                    // compares against the whole entry's length.
                    if (itemlist.Contains(641728565))
                    {
                        file.DefaultVisibleItems = new ArrayList();
                        byte[] filter_data = (byte[])itemlist[641728565];
                        int data_size = MPPUtility.getInt(filter_data);
                        // The count of 4-byte entries comes after the header. For example,
                        // data_size 12 + 12 gives 3 entries.
                        int offset = (data_size - 12) / 4;
                        if ((data.Length < data_size) != true)
                        {
                            if (offset > 0)
                            {
                                for (int i = 0; i < offset; i++)
                                    file.DefaultVisibleItems.Add(MPPUtility.getInt(filter_data, 12 + i * 4));
                            }
                        }
                    }

                    // The view name is read as Unicode from offset 12 and passed through
                    // RemoveAmp. If the default filter shows everything and a view with that name
                    // exists, the visible items are cleared.
                    if (itemlist.Contains(641728536))
                    {
                        byte[] dv_data = (byte[])itemlist[641728536];
                        defaultViewName = MPPUtility.RemoveAmp((MPPUtility.getUnicodeString(dv_data, 12)));

                        if (defaultViewIsAll && file.Views.ContainsKey(defaultViewName))
                        {
                            file.DefaultVisibleItems = null;
                        }
                    }
                }

                // The file's default view name is set only if it is empty, and a later entry
                // overwrites defaultViewName. Visible items are cleared when the names differ and
                // mFile is not from 2013.
                if (file.DefaultViewName == string.Empty)
                    file.DefaultViewName = defaultViewName;

                if (file.DefaultViewName != defaultViewName && mFile.IsFrom2013 == false)
                    file.DefaultVisibleItems = null;
            }
            catch
            {
            }
        }
    }
}
