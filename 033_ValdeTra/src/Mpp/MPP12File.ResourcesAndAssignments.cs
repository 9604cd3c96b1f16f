/*
 * Loads resources, task links and resource assignments of a project file into an MPPFile, with
 * hyperlink, recurring-task, baseline-split and null-task helpers for the rest of the partial
 * class. Each backend directory pairs FixedMeta and FixedData streams, whose entries share an
 * index, with VarMeta and Var2Data streams keyed by unique ID and a type key. Links and
 * assignments find tasks and resources through getTaskByUniqueID and getResourceByUniqueID and
 * skip any that are absent, so tasks and resources must be loaded before processConstraintData and
 * processAssignmentData run. Assignments then pass through processTimePhasedData, which turns
 * their past and remaining work blocks into TPD entries and splits.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using ValdeTra.poifs.filesystem;
using ValdeTra.Support.Collections;
using StringBuilder = ValdeTra.util.StringBuilder2;

namespace ValdeTra.Mpp
{
    internal partial class MPP12File
    {
        private readonly int TASK_BASELINE_SPLITS = 175;
        /// <summary>
        /// Var2Data type key under which a resource's hyperlink block is read.
        /// </summary>
        private readonly int RESOURCE_HYPERLINK = 136;

        private void processResourceData(MPPFile file, DirectoryEntry projectDir, Var2Data outlineCodeVarData, SortedList resourceCalendarMap)
        {
            DirectoryEntry resDir = (DirectoryEntry)projectDir.getEntry("TBkndRsc");
            VarMeta varMeta = new VarMeta(new DocumentInputStream((DocumentEntry)resDir.getEntry("VarMeta")), 12);
            Var2Data varData = new Var2Data(varMeta, new DocumentInputStream((DocumentEntry)resDir.getEntry("Var2Data")));
            FixedMeta fixedMeta = new FixedMeta(new DocumentInputStream((DocumentEntry)resDir.getEntry("FixedMeta")), 37);
            FixedData fixedData = new FixedData(fixedMeta, new DocumentInputStream((DocumentEntry)resDir.getEntry("FixedData")));
            FixedMeta fixed2Meta = new FixedMeta(new DocumentInputStream((DocumentEntry)resDir.getEntry("Fixed2Meta")), 50);
            // The map's key is the first int of each fixed block and its value the block index;
            // the loop below uses the key as the unique ID for Var2Data lookups and placeholder
            // resources.
            SortedList resourceMap = createResourceMap(fixedMeta, fixedData);

            int resourceID;
            int offset;
            byte[] data;
            Resource resource;

            for (int loop = 0; loop < resourceMap.Count; loop++)
            {
                resourceID = (int)resourceMap.GetKey(loop);
                offset = (int)resourceMap[resourceID];

                // Key 0 never becomes a resource.
                if (resourceID == 0)
                {
                    continue;
                }

                data = fixedData.getByteArrayValue(offset);

                // Blocks under 172 bytes are not full records: a 16 byte block yields a
                // placeholder resource marked IsNull, with the int at byte 4 as its ID, no
                // overallocation and zero max units, and any other short block is dropped.
                if (data.Length < 172)
                {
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

                resource = file.addResource();
                // A missing hyperlink block leaves the resource's hyperlink fields as they are.
                processHyperlinkData(resource, varData.getByteArray(resourceID, RESOURCE_HYPERLINK));
                // Field decoding is shared with MPP14File; the FixedMeta and Fixed2Meta entries
                // are taken at the same index as the data block and come back null past the
                // entries their streams hold.
                MPP14File.processResource14(file, resource, data, fixedMeta.getByteArrayValue(offset), fixed2Meta.getByteArrayValue(offset), varData, resourceCalendarMap, resourceID, false);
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

                // Entries missing from either stream, or too short to hold the ints read below,
                // are skipped instead of failing.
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

                // Only non-null entries take part in the duplicate check on the int at byte 4; the
                // first block with a given value wins and later ones are dropped entirely, while
                // null placeholders may repeat it.
                if (!MPPUtility.hasFlag(metaData, 0, FLAGS.NULL))
                {
                    if (uniqueIDs.ContainsKey(uniqueID))
                    {
                        continue;
                    }
                    uniqueIDs.Add(uniqueID, loop);
                }

                // Negative keys are ignored, and when the first int repeats the earliest index is
                // kept, e.g. blocks 0 and 3 both starting with 7 map 7 to 0.
                if (id >= 0 && !map.ContainsKey(id))
                {
                    map.Add(id, loop);
                }
            }
            return map;
        }

        /// <summary>
        /// Attaches each null task to the nearest non-null task after it in TaskComparer order and
        /// gives it that task's outline level. The sorted copy is walked backwards, so nulls are
        /// appended to prev.Nulls in reverse and the list is reversed when the next non-null task
        /// is reached, or after the loop when the walk ends on a null task. Example: order A, n1,
        /// n2, B gives B.Nulls n1, n2. Null tasks after the last non-null task get outline level 0
        /// and join no list.
        /// </summary>
        private void SetNulls(MPPFile file)
        {
            TaskComparer tasksc = new TaskComparer();
            ArrayList tasks = (ArrayList)mFile.AllTasks.Clone();
            tasks.Sort(tasksc);
            Task[] alltasks = (Task[])tasks.ToArray(typeof(Task));
            Task t = null;
            Task prev = null;
            int ol = 0;
            for (int i = alltasks.Length - 1; i >= 0; i--)
            {
                t = alltasks[i];
                if (!t.IsNull)
                {
                    if (prev != null)
                        prev.Nulls.Reverse();
                    prev = t;
                    ol = t.OutlineLevel;
                }
                else
                {
                    t.OutlineLevel = ol;
                    if (prev != null)
                        prev.Nulls.Add(t);
                }
            }

            if ((t != null) && (prev != null) && t.IsNull)
                prev.Nulls.Reverse();
        }

        private void processBaselineTaskSplits(MPPFile file, byte[] data, int taskId)
        {
            if (data == null)
            {
                return;
            }

            // The split count is the short at byte 0 and records start at byte 16, 12 bytes apart,
            // each with a start timestamp and a finish timestamp 8 bytes later; a count of 2 reads
            // records at 16 and 28.
            int splitCount = MPPUtility.getShort(data, 0);
            int offset = 16;

            for (int loop = 0; loop < splitCount; loop++)
            {
                DateTime start = MPPUtility.getTimestamp(data, offset);
                DateTime finish = MPPUtility.getTimestamp(data, offset + 8);

                // Records whose finish is not after their start add no split.
                if (finish > start)
                {
                    file.BaselineTaskSplits.Add(new MPXTaskSplit(taskId, start, finish));
                }

                offset += 12;
            }
        }

        private void processHyperlinkData(Task task, byte[] data)
        {
            if (data != null)
            {
                Regex regex = new Regex("^((mailto|https?|ftp|gopher|telnet|file):((//)|(\\\\\\\\)|())+[\\w\\d:#@%/;$()~_?\\+-=\\\\\\.&]*)");

                // Three UTF-16 strings are read in turn, display text from byte 24, then address
                // and subaddress, each after 12 skipped bytes; a string advances the offset by two
                // bytes per character plus its terminator. Example: display text of 3 characters
                // spans 8 bytes, so the address starts at 24 + 8 + 12 = 44.
                int offset = 12;

                offset += 12;

                String hyperlink = MPPUtility.getUnicodeString(data, offset);
                offset += (hyperlink.Length + 1) * 2;

                offset += 12;

                String address = MPPUtility.getUnicodeString(data, offset);
                offset += (address.Length + 1) * 2;

                offset += 12;

                String subaddress = MPPUtility.getUnicodeString(data, offset);

                // When the byte at 16 is 1 the first two strings swap roles: the second becomes
                // the display text and the first the address.
                if (MPPUtility.getByte(data, 16) != 1)
                {
                    task.Hyperlink = hyperlink;
                    task.HyperlinkAddress = address;
                    task.HyperlinkSubAddress = subaddress;
                }

                if (MPPUtility.getByte(data, 16) == 1)
                {
                    task.Hyperlink = address;
                    task.HyperlinkAddress = hyperlink;
                    task.HyperlinkSubAddress = subaddress;
                }

                // Empty display text falls back to the address.
                if (task.Hyperlink == null || task.Hyperlink.Length == 0)
                    task.Hyperlink = task.HyperlinkAddress;

                // Address A and subaddress S give "A#S"; without a subaddress the href is the
                // address alone.
                task.HyperlinkHref = !string.IsNullOrEmpty(task.HyperlinkSubAddress) ? task.HyperlinkAddress + "#" + task.HyperlinkSubAddress : task.HyperlinkAddress;

                // An href that does not begin with one of the listed schemes followed by a colon
                // sets isHyperlinkHrefDangerous; a matching href leaves the flag as it was.
                if (task.HyperlinkHref != null)
                    if (!regex.IsMatch(task.HyperlinkHref))
                        task.isHyperlinkHrefDangerous = true;

            }
        }

        /// <summary>
        /// Same layout and swap rule as the task overload; its scheme list also accepts notes and
        /// ms-help.
        /// </summary>
        private void processHyperlinkData(Resource resource, byte[] data)
        {
            if (data != null)
            {
                Regex regex = new Regex("^((mailto|https?|ftp|gopher|telnet|file|notes|ms-help):((//)|(\\\\\\\\)|())+[\\w\\d:#@%/;$()~_?\\+-=\\\\\\.&]*)");

                int offset = 12;

                offset += 12;

                String hyperlink = MPPUtility.getUnicodeString(data, offset);
                offset += (hyperlink.Length + 1) * 2;

                offset += 12;

                String address = MPPUtility.getUnicodeString(data, offset);
                offset += (address.Length + 1) * 2;

                offset += 12;

                String subaddress = MPPUtility.getUnicodeString(data, offset);

                if (MPPUtility.getByte(data, 16) != 1)
                {
                    resource.Hyperlink = hyperlink;
                    resource.HyperlinkAddress = address;
                    resource.HyperlinkSubAddress = subaddress;
                }

                if (MPPUtility.getByte(data, 16) == 1)
                {
                    resource.Hyperlink = address;
                    resource.HyperlinkAddress = hyperlink;
                    resource.HyperlinkSubAddress = subaddress;
                }

                if (resource.Hyperlink.Length == 0)
                    resource.Hyperlink = resource.HyperlinkAddress;

                resource.HyperlinkHref = resource.HyperlinkSubAddress == null || resource.HyperlinkSubAddress == "" ? resource.HyperlinkAddress : resource.HyperlinkAddress + "#" + resource.HyperlinkSubAddress;

                if (!regex.IsMatch(resource.HyperlinkHref))
                    resource.isHyperlinkHrefDangerous = true;
            }
        }

        /// <summary>
        /// Builds a RecurringTask from fixed offsets: start and finish timestamps at 4 and 8,
        /// duration from the int at 12 with its unit short at 16, occurrence count at 18,
        /// recurrence type at 20, then radio and combo indexes as shorts from 24 to 64 and the
        /// yearly date at 68. An exception from any read is swallowed before task.RecurringTask is
        /// assigned, so the task keeps its earlier value.
        /// </summary>
        private static void processRecurringData(Task task, byte[] data)
        {
            try
            {

                MPPFile file = task.ParentFile;
                RecurringTask rt = new RecurringTask(file);

                rt.ID = task.UniqueID.ToString();
                rt.StartDate = (DateTime)new MPPDate(file, MPPUtility.getTimestamp(data, 4));
                rt.FinishDate = (DateTime)new MPPDate(file, MPPUtility.getTimestamp(data, 8));
                MPPDuration val = new MPPDuration(file, MPPUtility.getInt(data, 12), MPPUtility.getShort(data, 16), false);
                rt.Duration = (int)val.MppValue;
                rt.DurationType = MPPUtility.getShort(data, 16).ToString();

                rt.NumberOfOccurrences = MPPUtility.getShort(data, 18);
                rt.RecurranceType = MPPUtility.getShort(data, 20);

                rt.LengthRadioIndex = MPPUtility.getShort(data, 24);
                rt.DailyBoxRadioIndex = MPPUtility.getShort(data, 26);
                StringBuilder sb = new StringBuilder();
                // The seven shorts at bytes 28 to 40 are appended in order to form
                // WeeklyBoxDayOfWeekIndex.
                sb += (long)MPPUtility.getShort(data, 28);

                sb += (long)MPPUtility.getShort(data, 30);
                sb += (long)MPPUtility.getShort(data, 32);
                sb += (long)MPPUtility.getShort(data, 34);
                sb += (long)MPPUtility.getShort(data, 36);
                sb += (long)MPPUtility.getShort(data, 38);
                sb += (long)MPPUtility.getShort(data, 40);
                rt.WeeklyBoxDayOfWeekIndex = sb.ToString();

                rt.MonthlyBoxRadioIndex = MPPUtility.getShort(data, 42);
                rt.YearlyBoxRadioIndex = MPPUtility.getShort(data, 44);

                rt.DailyBoxComboIndex = MPPUtility.getShort(data, 46);
                rt.WeeklyBoxComboIndex = MPPUtility.getShort(data, 48);
                rt.MonthlyBoxFirstLastComboIndex = MPPUtility.getShort(data, 50);
                rt.MonthlyBoxDayComboIndex = MPPUtility.getShort(data, 52);
                rt.MonthlyBoxBottomRadioFrequencyComboIndex = MPPUtility.getShort(data, 54);
                rt.MonthlyBoxDayIndex = MPPUtility.getShort(data, 56);
                rt.MonthlyBoxTopRadioFrequencyComboIndex = MPPUtility.getShort(data, 58);
                rt.YearlyBoxFirstLastComboIndex = MPPUtility.getShort(data, 60);
                rt.YearlyBoxDayComboIndex = MPPUtility.getShort(data, 62);
                rt.YearlyBoxMonthComboIndex = MPPUtility.getShort(data, 64);

                rt.YearlyBoxDate = (DateTime)new MPPDate(file, MPPUtility.getTimestamp(data, 68));

                task.RecurringTask = rt;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// True when any bit of DURATION_CONFIRMED_MASK is set in type.
        /// </summary>
        private bool getDurationEstimated(int type)
        {
            return (type & DURATION_CONFIRMED_MASK) != 0;
        }

        /// <summary>
        /// Each link record adds a predecessor relation on the successor task and a successor
        /// relation on the predecessor task, with the same type and lag.
        /// </summary>
        private void processConstraintData(MPPFile file, DirectoryEntry projectDir)
        {
            DirectoryEntry consDir = (DirectoryEntry)projectDir.getEntry("TBkndCons");
            FixedMeta consMeta = new FixedMeta(new DocumentInputStream(((DocumentEntry)consDir.getEntry("FixedMeta"))), 10);

            FixedData consData = new FixedData(20, new DocumentInputStream(((DocumentEntry)consDir.getEntry("FixedData"))));

            DocumentInputStream consMetaInput = new DocumentInputStream(((DocumentEntry)consDir.getEntry("FixedMeta")));
            byte[] consMetaData = new byte[consMetaInput.Length];
            consMetaInput.Read(consMetaData, 0, consMetaData.Length);
            // The loop count is the int at byte 8 of the raw FixedMeta stream, read through a
            // second stream, not consMeta.ItemCount; indexes past the entries consMeta holds
            // return null and are skipped.
            int numItems = MPPUtility.getInt(consMetaData, 8);
            int index;
            byte[] data;
            byte[] metaData;

            int relationType;
            int predecessorUniqueID, successorUniqueID;
            Task predecessorTask;
            Task successorTask;
            MPPRelation pr;
            MPPRelation sr;

            int startOffset = 16;
            int lagOffset = 14;

            for (int loop = 0; loop < numItems; loop++)
            {
                metaData = consMeta.getByteArrayValue(loop);
                if (metaData == null)
                {
                    continue;
                }

                // Only entries whose first int is 0 are read; the int at byte 4 is the offset of
                // the record in FixedData, which getIndexFromOffset maps to an item index, and -1
                // skips the entry.
                if (MPPUtility.getInt(metaData, 0) != 0)
                {
                    continue;
                }

                index = consData.getIndexFromOffset(MPPUtility.getInt(metaData, 4));
                if (index == -1)
                {
                    continue;
                }

                data = consData.getByteArrayValue(index);
                predecessorUniqueID = MPPUtility.getInt(data, 4);
                successorUniqueID = MPPUtility.getInt(data, 8);

                // Self-links and links to tasks that are not loaded are skipped.
                if (predecessorUniqueID == successorUniqueID)
                {
                    continue;
                }

                predecessorTask = file.getTaskByUniqueID(predecessorUniqueID);
                successorTask = file.getTaskByUniqueID(successorUniqueID);

                if (predecessorTask == null || successorTask == null)
                {
                    continue;
                }

                // The short at 12 is cast to RelationEnum and the lag is the int at 16 with its
                // unit short at 14; each relation gets its own MPPDuration built from the same
                // values.
                relationType = MPPUtility.getShort(data, 12);

                pr = successorTask.addPredecessor(predecessorTask, file);
                pr.Type = (RelationEnum)relationType;
                pr.Duration = new MPPDuration(file, MPPUtility.getInt(data, startOffset), MPPUtility.getShort(data, lagOffset));

                sr = predecessorTask.addSuccessor(successorTask, file);
                sr.Type = (RelationEnum)relationType;
                sr.Duration = new MPPDuration(file, MPPUtility.getInt(data, startOffset), MPPUtility.getShort(data, lagOffset));
            }
        }

        private void processAssignmentData(MPPFile file, DirectoryEntry projectDir)
        {

            DirectoryEntry dir = (DirectoryEntry)projectDir.getEntry("TBkndAssn");
            FixedMeta assnFixedMeta = new FixedMeta(new DocumentInputStream(((DocumentEntry)dir.getEntry("FixedMeta"))), 34);
            FixedData assnFixedData = new FixedData(142, new DocumentInputStream(((DocumentEntry)dir.getEntry("FixedData"))));
            VarMeta assnVarMeta = new VarMeta(new DocumentInputStream(((DocumentEntry)dir.getEntry("VarMeta"))), 12);
            Var2Data assnVarData = new Var2Data(assnVarMeta, new DocumentInputStream(((DocumentEntry)dir.getEntry("Var2Data"))));

            // When file.IsFrom2010 is set, MPP14File.processAssignmentData14 handles the directory
            // with the var streams already opened, and none of the decoding below runs.
            if (file.IsFrom2010)
            {
                MPP14File.processAssignmentData14(file, dir, assnVarMeta, assnVarData);
                return;
            }

            // allTPD stays true only while no assignment has non-empty past or remaining data, and
            // then enables the fallback pass after the loop.
            bool allTPD = true;

            int fixedDataItemCount = assnFixedData.ItemCount;
            byte[] data;
            byte[] fixedMetaData;
            Task task;
            Resource resource;
            ResourceAssignment assignment;
            MPXCalendar cal = null;
            // cal is declared outside the loop, so after it ends it holds the calendar chosen for
            // the last assignment created, which the fallback pass uses for each TPD it adds.
            int assignID, taskID, resourceID;

            for (int loop = 0; loop < fixedDataItemCount; loop++)
            {

                data = assnFixedData.getByteArrayValue(loop);
                assignID = MPPUtility.getInt(data, ASSIGNMENT_UNIQUEID);

                // Records without a VarMeta entry for their unique ID are skipped.
                if (!assnVarMeta.m_table.ContainsKey(assignID))
                {
                    continue;
                }

                taskID = MPPUtility.getInt(data, ASSIGNMENT_TASK_UNIQUEID);
                resourceID = MPPUtility.getInt(data, ASSIGNMENT_RESOURCE_UNIQUEID);

                task = file.getTaskByUniqueID(taskID);
                resource = file.getResourceByUniqueID(resourceID);

                // An assignment is built only for a loaded, non-null task; a missing resource
                // gives an unassigned assignment on the project calendar, a work resource uses its
                // own calendar and other resource types the project calendar.
                if (task != null && !task.IsNull)
                {
                    if (resource != null)
                    {
                        assignment = task.addResourceAssignment(resource);
                        resource.addResourceAssignment(assignment);

                        if (resource.Type.ResourceType == MPPResourceTypeEnum.WORK)
                        {
                            cal = resource.ResourceCalendar;
                        }
                        else
                        {
                            cal = file.GetProjectCalendar();
                        }
                    }
                    else
                    {
                        assignment = task.addResourceAssignment();
                        cal = file.GetProjectCalendar();
                    }

                    assignment.AssignmentUniqueID = assignID;

                    assignment.LinkedFields = new MPPBool(file, false);

                    assignment.Cost = new MPPCost(file, MPPUtility.getDouble(data, ASSIGNMENT_COST));
                    assignment.ActualCost = new MPPCost(file, MPPUtility.getDouble(data, ASSIGNMENT_ACTUAL_COST));
                    assignment.BaselineCost = new MPPCost(file, MPPUtility.getDouble(data, ASSIGNMENT_BASELINE_COST));

                    assignment.Work = new MPPWork(file, MPPUtility.getDouble(data, ASSIGNMENT_WORK), assignment.Resource);

                    assignment.ActualWork = new MPPWork(file, MPPUtility.getDouble(data, ASSIGNMENT_ACTUAL_WORK), assignment.Resource);
                    assignment.BaselineWork = new MPPWork(file, MPPUtility.getDouble(data, ASSIGNMENT_BASELINE_WORK), assignment.Resource);

                    // When the task carries no work and the resource is absent or a work resource,
                    // the work read from the file is replaced by the task's work, which is zero.
                    if (task.Work.Work == 0 && (resource == null || resource.IsWork())) assignment.Work = new MPPWork(file, task.Work.Work);

                    assignment.Start = new MPPDate(file, MPPUtility.getTimestamp(data, ASSIGNMENT_START));
                    assignment.BaselineStart = new MPPDate(file, MPPUtility.getTimestamp(data, ASSIGNMENT_BASELINE_START));

                    // Actual start copies the start once the task has any progress; actual finish
                    // copies the finish only at 100 percent.
                    if (task.PercentComplete.Percent > 0)
                    {
                        assignment.ActualStart = new MPPDate(file, assignment.Start.Date);
                    }

                    assignment.Finish = new MPPDate(file, MPPUtility.getTimestamp(data, ASSIGNMENT_FINISH));
                    assignment.BaselineFinish = new MPPDate(file, MPPUtility.getTimestamp(data, ASSIGNMENT_BASELINE_FINISH));

                    if (task.PercentComplete.Percent == 100)
                    {
                        assignment.ActualFinish = new MPPDate(file, assignment.Finish.Date);
                    }

                    // Units from the file are divided by 100 before wrapping in MPPPercent, and
                    // peak units divide Percent by 100 again.
                    assignment.Units = new MPPPercent(file, (double)MPPUtility.getDouble(data, ASSIGNMENT_UNITS) / 100.0);

                    assignment.AssignmentPeakUnits = Convert.ToDecimal(assignment.Units.Percent / 100);

                    assignment.resumeDate = MPPUtility.getTimestamp(data, ASSIGNMENT_RESUME_DATE);
                    assignment.stopDate = MPPUtility.getTimestamp(data, ASSIGNMENT_STOP_DATE);
                    // A missing stop date takes the resume date, so the two enclose no time.
                    if (assignment.stopDate == DateTime.MinValue) assignment.stopDate = assignment.resumeDate;

                    // SetCalendar runs before processTimePhasedData, which reads assign.Calendar.
                    assignment.SetCalendar();

                    assignment.dataPast = assnVarData.getByteArray(assignID, ASSIGNMENT_DATA_PAST_KEY);
                    assignment.dataRemaining = assnVarData.getByteArray(assignID, ASSIGNMENT_DATA_REMAINING_KEY);

                    byte[] projectedCreated = assnVarData.getByteArray(assignID, ASSIGNMENT_DATA_CREATED_KEY);

                    if (projectedCreated != null)
                    {
                        // The created date is the timestamp at byte 24 of the created block, read
                        // only when the block holds at least 30 bytes.
                        if (projectedCreated.Length >= 30) assignment.Created = new MPPDate(file, MPPUtility.getTimestamp(projectedCreated, 24));
                    }

                    assignment.Notes = assnVarData.getString(assignID, ASSIGNMENT_RTF_NOTES_KEY);

                    bool isContoured = false;

                    // A meta entry whose byte 10 is a multiple of 13 and byte 8 is above 100 marks
                    // the assignment contoured; otherwise the contour is the byte at 28 of the
                    // remaining-work block when that block is longer than 28 bytes, and FLAT
                    // without it.
                    if (assnFixedMeta.ItemCount > loop - 1)
                    {
                        fixedMetaData = assnFixedMeta.getByteArrayValue(loop);

                        if (fixedMetaData != null && fixedMetaData.Length > 10)
                            isContoured = ((fixedMetaData[10] % 13) == 0 && fixedMetaData[8] > 100);
                    }

                    MPPWorkContourEnum ctr = MPPWorkContourEnum.FLAT;

                    if (!isContoured)
                    {
                        if (assignment.dataRemaining != null)
                        {
                            if (assignment.dataRemaining.Length > 28)
                            {
                                ctr = (MPPWorkContourEnum)(MPPUtility.getByte(assignment.dataRemaining, 28));
                            }
                        }
                    }
                    else
                    {
                        ctr = MPPWorkContourEnum.CONTOURED;
                    }

                    assignment.WorkContour = new MPPWorkContour(file, ctr);

                    if ((assignment.dataPast != null && assignment.dataPast.Length != 0) || (assignment.dataRemaining != null && assignment.dataRemaining.Length != 0))
                    {

                        allTPD = false;

                    }

                    processTimePhasedData(file, assignment);

                    // The first assignment with a given unique ID stays in AssignmentsByAssignID;
                    // later ones are still attached to their task and resource.
                    if (!file.AssignmentsByAssignID.ContainsKey(assignID))
                    {
                        file.AssignmentsByAssignID.Add(assignID, assignment);
                    }

                }
            }

            // For each assignment on a non-null task with a resource, where both blocks are null
            // or the resource is not a work resource, the project header dates are reset from the
            // task with unique ID 0; a work resource with both blocks null gets one TPD of work
            // times 60, so 8 gives finish and total 480.
            if (allTPD)
            {
                foreach (ResourceAssignment item in file.AllResourceAssignments)
                {
                    if (item.Task != null && !item.Task.IsNull && item.Resource != null && (!(item.dataPast != null || item.dataRemaining != null) || !item.Resource.IsWork()))
                    {

                        mFile.ProjectHeader.StartDate = mFile.getTaskByUniqueID(0).Start.Date;
                        mFile.ProjectHeader.FinishDate = mFile.getTaskByUniqueID(0).Finish.Date;

                        if (item.Resource.IsWork())
                        {
                            item.TPDList.Add(new TPD((int)(item.Work.Work * 60), (int)(item.Work.Work * 60), 0, 0, 1.0, false, cal, item, item.Resource));
                        }
                    }
                }
            }
        }

        private void processTimePhasedData(MPPFile file, ResourceAssignment assign)
        {
            byte[] past = assign.dataPast;
            byte[] data = assign.dataRemaining;
            DateTime startDate = assign.Start.Date;
            DateTime resumeDate = assign.resumeDate;
            MPXCalendar cal = assign.Calendar;
            Resource res = assign.Resource;

            // A task calendar overrides the assignment calendar for every date computed here.
            if (assign.Task.TaskCalendar != null) cal = assign.Task.TaskCalendar;

            int itemCount;
            int itemOffset;
            DateTime tpStartWork = startDate;
            DateTime tpFinishWork = startDate;
            double tpValueWork = 0.0;
            int tpFinishWorkNumeric = 0;
            int tpStartWorkNumeric = 0;
            int tpTotalWork;
            int tpPreviousTotalWork = 0;

            // Past-work items start at byte 36 and are 20 bytes each; each holds cumulative work,
            // a double divided by 1000 and truncated, and an end position, the int at item byte 16
            // divided by 80. An item ending where the previous one ended adds nothing.
            if (past != null && past.Length >= 2)
            {
                itemCount = MPPUtility.getShort(past, 0);
                itemOffset = 36;

                for (int loop = 0; loop < itemCount; loop++)
                {
                    // Reading stops at the first item that would run past the block.
                    if (itemOffset < 0 || itemOffset + 8 > past.Length || itemOffset + 16 + 4 > past.Length)
                    {
                        break;
                    }

                    tpFinishWorkNumeric = MPPUtility.getInt(past, itemOffset + 16) / 80;

                    if (tpFinishWorkNumeric == tpStartWorkNumeric)
                    {
                        itemOffset += 20;
                        continue;
                    }

                    // The rate is the work gained divided by the positions spanned: from total 0
                    // at position 0, an item with 480000 and 19200 gives total 480 at position
                    // 240, so 480 / 240 = 2.
                    tpTotalWork = (int)(MPPUtility.getDouble(past, itemOffset) / 1000.0);

                    if (tpTotalWork > tpPreviousTotalWork)
                    {
                        tpValueWork = (double)(tpTotalWork - tpPreviousTotalWork) / (double)(tpFinishWorkNumeric - tpStartWorkNumeric);
                    }
                    else
                    {
                        tpValueWork = 0;
                    }

                    // A span with no work gained becomes a split, from the calendar date
                    // tpStartWorkNumeric past the assignment start to the date the position
                    // difference further on, moved to the next working date, added to both the
                    // task's split list and the assignment. Continuing the example, a next item of
                    // total 480 at position 300 splits positions 240 to 300.
                    if (tpValueWork == 0)
                    {
                        tpStartWork = cal.GetDate(startDate, tpStartWorkNumeric);
                        tpFinishWork = cal.GetDate(tpStartWork, tpFinishWorkNumeric - tpStartWorkNumeric);
                        tpFinishWork = cal.getNextWorkingDate(tpFinishWork);

                        assign.Task.Splits.Add(tpStartWork);
                        assign.Task.Splits.Add(tpFinishWork);
                        assign.addSplit(tpStartWork, tpFinishWork);
                    }
                    else
                    {
                        // Spans with work become TPD entries flagged true, only when both the
                        // assignment and its task carry work.
                        if (assign.Work.Work > 0 && assign.Task.Work.Work > 0)
                        {
                            assign.TPDList.Add(new TPD(tpFinishWorkNumeric, tpTotalWork, tpStartWorkNumeric, tpPreviousTotalWork, tpValueWork, true, cal, assign, res));
                        }
                    }

                    tpPreviousTotalWork = tpTotalWork;
                    tpStartWorkNumeric = tpFinishWorkNumeric;
                    itemOffset += 20;
                }
            }

            // An in-progress assignment that can split gets a split from stop date to resume date
            // when the calendar finds working time between them.
            if (assign.canSplit && assign.inProgress)
            {
                if (cal.getTimeSpan(assign.stopDate, assign.resumeDate, false) != TimeSpan.Zero)
                {
                    assign.Task.Splits.Add(assign.stopDate);
                    assign.Task.Splits.Add(assign.resumeDate);
                    assign.addSplit(assign.stopDate, assign.resumeDate);
                }
            }

            // A missing remaining block, or one under 2 bytes, gives itemCount -1, which reaches
            // the item loop below and reads nothing.
            if (data == null || data.Length < 2)
                itemCount = -1;
            else
                itemCount = MPPUtility.getShort(data, 0);

            // A count of 0 means one span from position 0: total work from the double at byte 16
            // and end position from the int at byte 24, scaled as above, added as a TPD flagged
            // false when it has work and both assignment and task carry work.
            if (itemCount == 0)
            {
                tpFinishWorkNumeric = MPPUtility.getInt(data, 24) / 80;

                if (tpFinishWorkNumeric != 0)
                {
                    tpTotalWork = (int)(MPPUtility.getDouble(data, 16) / 1000.0);
                    tpValueWork = (double)(tpTotalWork) / (double)(tpFinishWorkNumeric);

                    if (tpValueWork != 0.0)
                    {
                        if (assign.Work.Work > 0 && assign.Task.Work.Work > 0)
                        {
                            assign.TPDList.Add(new TPD(tpFinishWorkNumeric, tpTotalWork, 0, 0, tpValueWork, false, cal, assign, res));
                        }
                    }
                }
            }
            else
            {
                // Items here are 28 bytes from byte 44 with the end position at item byte 24, and
                // positions count from the resume date rather than the start date; otherwise the
                // past-work rules apply, with TPD entries flagged false.
                tpStartWork = resumeDate;
                tpFinishWork = resumeDate;

                itemOffset = 44;
                tpPreviousTotalWork = 0;
                tpStartWorkNumeric = 0;
                for (int loop = 0; loop < itemCount; loop++)
                {
                    if (itemOffset < 0 || itemOffset + 28 > data.Length)
                    {
                        break;
                    }

                    tpFinishWorkNumeric = MPPUtility.getInt(data, itemOffset + 24) / 80;

                    if (tpFinishWorkNumeric == tpStartWorkNumeric)
                    {
                        itemOffset += 28;
                        continue;
                    }

                    tpTotalWork = (int)(MPPUtility.getDouble(data, itemOffset) / 1000.0);

                    if (tpTotalWork > tpPreviousTotalWork)
                    {
                        tpValueWork = (double)(tpTotalWork - tpPreviousTotalWork) / (double)(tpFinishWorkNumeric - tpStartWorkNumeric);
                    }
                    else
                    {
                        tpValueWork = 0;
                    }

                    if (tpValueWork == 0)
                    {
                        tpStartWork = cal.GetDate(resumeDate, tpStartWorkNumeric);
                        tpFinishWork = cal.GetDate(tpStartWork, tpFinishWorkNumeric - tpStartWorkNumeric);
                        tpFinishWork = cal.getNextWorkingDate(tpFinishWork);

                        assign.Task.Splits.Add(tpStartWork);
                        assign.Task.Splits.Add(tpFinishWork);
                        assign.addSplit(tpStartWork, tpFinishWork);
                    }
                    else
                    {
                        if (assign.Work.Work > 0 && assign.Task.Work.Work > 0)
                        {
                            assign.TPDList.Add(new TPD(tpFinishWorkNumeric, tpTotalWork, tpStartWorkNumeric, tpPreviousTotalWork, tpValueWork, false, cal, assign, res));
                        }

                    }

                    tpPreviousTotalWork = tpTotalWork;
                    tpStartWorkNumeric = tpFinishWorkNumeric;
                    itemOffset += 28;
                }
            }

            // With a resource and either both blocks null or a non-work resource, the project
            // header dates are reset from the task with unique ID 0. A non-work resource on a task
            // with a duration also gets one TPD: end position duration × 8 × 60, total work × 60
            // and rate units percent / 100 / 8 / duration; duration 5, work 10 and units percent
            // 100 give 2400, 600 and 0.025.
            if (assign.Resource != null && (!(past != null || data != null) || !assign.Resource.IsWork()))
            {

                mFile.ProjectHeader.StartDate = mFile.getTaskByUniqueID(0).Start.Date;
                mFile.ProjectHeader.FinishDate = mFile.getTaskByUniqueID(0).Finish.Date;

                if (!assign.Resource.IsWork())
                {
                    if (assign.Task.Duration != null)
                        assign.TPDList.Add(new TPD((int)(assign.Task.Duration.Duration * (decimal)8 * 60), (int)(assign.Work.Work * 60), 0, 0, (double)assign.Units.Percent / 100.0 / 8.0 / (double)assign.Task.Duration.Duration, false, cal, assign, assign.Resource));
                }
            }

        }
    }
}
