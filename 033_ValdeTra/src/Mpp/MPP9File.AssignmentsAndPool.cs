/*
 * Reads assignment, constraint, hyperlink, baseline split, time-phased and view-filter data out of
 * the project's compound-document directories and attaches it to an MPPFile model. The assignment
 * readers walk fixed-size records, undo a per-record XOR when byte 3 of a record is nonzero, join
 * each record to a task and resource by unique ID, and pass every built assignment to
 * processTimePhasedData. That method turns cumulative past and remaining work blocks into TPD
 * entries and splits. processAssignmentRPData repeats this for each resource-pool directory using
 * synthetic tasks, and reprocessResourceRPWork totals each resource's work only from assignments
 * already attached to it. Tasks and resources must be loaded into the file before the constraint
 * and assignment readers run, because those readers look them up by unique ID.
 */
using ValdeTra.poifs.filesystem;
using ValdeTra.Support.Collections;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ValdeTra.Mpp;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// This class reads an MPP file produced by Microsoft Project.
    /// </summary>
    internal partial class MPP9File
    {
        /// <summary>
        /// Extract baseline split information from the MPP file, and
        /// add it to the MPPFile record.
        /// </summary>
        /// <param name="taskId">task ID</param>
        /// <param name="data">raw split data</param>
        private void processBaselineTaskSplits(MPPFile file, byte[] data, int taskId)
        {
            // A null block means the task has no baseline splits, so nothing is added;
            // BaselineTaskSplits is only appended to here, never cleared.
            if (data == null)
            {
                return;
            }

            // The short at byte 0 is the number of split records. Records start at byte 16 and
            // each is 12 bytes after the previous one, with the start read at the record offset
            // and the finish 8 bytes after it. Example: a count of 2 reads records at offsets 16
            // and 28.
            int splitCount = MPPUtility.getShort(data, 0);
            int offset = 16;

            for (int loop = 0; loop < splitCount; loop++)
            {
                DateTime start = MPPUtility.getTimestamp(data, offset);
                DateTime finish = MPPUtility.getTimestamp(data, offset + 8);

                // Pairs whose finish is not later than their start, including equal timestamps,
                // are dropped but still advance the offset, so later records stay aligned.
                if (finish > start)
                {
                    file.BaselineTaskSplits.Add(new MPXTaskSplit(taskId, start, finish));
                }

                offset += 12;
            }
        }

        /// <summary>
        /// This method extracts hyperlink attributes for a task.
        /// </summary>
        /// <param name="task">Task instance</param>
        /// <param name="data">Hyperlink data block</param>
        private void processHyperlinkData(Task task, byte[] data)
        {
            if (data != null)
            {
                // The pattern is anchored only at the start and its tail can match nothing, so any
                // href that begins with one of these schemes and a colon matches; anything else is
                // flagged below.
                Regex regex = new Regex("^((mailto|https?|ftp|gopher|telnet|file):((//)|(\\\\\\\\)|())+[\\w\\d:#@%/;$()~_?\\+-=\\\\\\.&]*)");

                // The three strings are read in order, with a 12-byte gap before each. Each
                // advance is (Length + 1) * 2, two bytes per character plus a two-byte terminator.
                // After the two skips the first string starts at byte 24.
                int offset = 12;

                // Next four bytes mirror the analogous MPX fields,
                // but are less useful since they are not contained in the
                // general data block
                offset += 12;

                String hyperlink = MPPUtility.getUnicodeString(data, offset);
                // Example: a hyperlink of "ab" moves the offset from 24 to 30, the 12-byte gap
                // makes it 42, and the address is read from there.
                offset += (hyperlink.Length + 1) * 2;

                offset += 12;

                String address = MPPUtility.getUnicodeString(data, offset);
                offset += (address.Length + 1) * 2;

                offset += 12;

                String subaddress = MPPUtility.getUnicodeString(data, offset);

                // Byte 16 selects the order. When it is 1, the first two strings are swapped, so
                // the display text comes from the second string and the address from the first.
                // Any other value keeps the stored order. The two tests are complementary, so
                // exactly one branch runs.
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

                // A null or empty display text falls back to the address, so Hyperlink ends up
                // empty only when the address is empty as well.
                if (task.Hyperlink == null || task.Hyperlink.Length == 0)
                    task.Hyperlink = task.HyperlinkAddress;

                // The sub-address is appended after a "#" only when it is non-empty. Example:
                // address "X" with sub-address "Y" gives "X#Y", and with an empty sub-address
                // gives "X".
                task.HyperlinkHref = !string.IsNullOrEmpty(task.HyperlinkSubAddress) ? task.HyperlinkAddress + "#" + task.HyperlinkSubAddress : task.HyperlinkAddress;


                // A null href skips the check and leaves isHyperlinkHrefDangerous as it was. The
                // flag is only ever set to true here, never reset to false.
                if (task.HyperlinkHref != null)
                    if (!regex.IsMatch(task.HyperlinkHref))
                        task.isHyperlinkHrefDangerous = true;

            }
        }

        /// <summary>
        /// This method extracts hyperlink attributes for a resource.
        /// </summary>
        /// <param name="resource">resource instance</param>
        /// <param name="data">hyperlink data block</param>
        private void processHyperlinkData(Resource resource, byte[] data)
        {
            if (data != null)
            {
                // Same layout and steps as the task overload, except that notes and ms-help are
                // also accepted as schemes.
                Regex regex = new Regex("^((mailto|https?|ftp|gopher|telnet|file|notes|ms-help):((//)|(\\\\\\\\)|())+[\\w\\d:#@%/;$()~_?\\+-=\\\\\\.&]*)");

                int offset = 12;

                // Next four bytes mirror the analogous MPX fields,
                // but are less useful since they are not contained in the
                // general data block
                offset += 12;

                // Offsets advance exactly as in the task overload: 24 for the first string, then
                // (Length + 1) * 2 plus a 12-byte gap before each of the next two.
                String hyperlink = MPPUtility.getUnicodeString(data, offset);
                offset += (hyperlink.Length + 1) * 2;

                offset += 12;

                String address = MPPUtility.getUnicodeString(data, offset);
                offset += (address.Length + 1) * 2;

                offset += 12;

                String subaddress = MPPUtility.getUnicodeString(data, offset);

                // Byte 16 equal to 1 swaps the first two strings, as in the task overload; exactly
                // one of the two branches runs.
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

                // An empty display text is replaced by the address.
                if (resource.Hyperlink.Length == 0)
                    resource.Hyperlink = resource.HyperlinkAddress;

                // A null or empty sub-address gives the bare address as the href; otherwise the
                // address, "#" and the sub-address are joined.
                resource.HyperlinkHref = resource.HyperlinkSubAddress == null || resource.HyperlinkSubAddress == "" ? resource.HyperlinkAddress : resource.HyperlinkAddress + "#" + resource.HyperlinkSubAddress;

                // Only a failed match sets the flag; a matching href leaves the resource's
                // existing value unchanged.
                if (!regex.IsMatch(resource.HyperlinkHref))
                    resource.isHyperlinkHrefDangerous = true;
            }
        }

        /// <summary>
        /// Tests whether the duration confirmed bit is set in the given flags.
        /// </summary>
        /// <param name="type">flag value</param>
        /// <returns>true if the bit is set</returns>
        private bool getDurationEstimated(int type)
        {
            // The result is true if any bit of DURATION_CONFIRMED_MASK is present in the flags; a
            // flags value of zero always gives false.
            return (type & DURATION_CONFIRMED_MASK) != 0;
        }

        /// <summary>
        /// This methods extracts constraint data for tasks.
        /// </summary>
        /// <param name="file">parent MPP file</param>
        /// <param name="projectDir">DirectoryEntry instance</param>
        private void processConstraintData(MPPFile file, DirectoryEntry projectDir)
        {
            // FixedMeta entries are parsed with a size of 10 and FixedData items with a size of
            // 20, as passed to the two readers.
            DirectoryEntry taskDir = (DirectoryEntry)projectDir.getEntry("TBkndCons");
            FixedMeta taskFixedMeta = new FixedMeta(new DocumentInputStream(((DocumentEntry)taskDir.getEntry("FixedMeta"))), 10);
            FixedData taskFixedData = new FixedData(20, new DocumentInputStream(((DocumentEntry)taskDir.getEntry("FixedData"))));

            // FixedMeta is opened a second time as a raw stream, so the item count can be read
            // from the int at byte 8 independently of the parsed taskFixedMeta.
            DocumentInputStream metaInput = new DocumentInputStream(((DocumentEntry)taskDir.getEntry("FixedMeta")));
            byte[] decrypt = new byte[metaInput.Length];
            metaInput.Read(decrypt, 0, decrypt.Length);
            int itemCount = MPPUtility.getInt(decrypt, 8);

            for (int loop = 0; loop < itemCount; loop++)
            {
                byte[] fixedMetaData = taskFixedMeta.getByteArrayValue(loop);
                // Only meta entries whose leading short is 0 are read. Their int at byte 4 is an
                // offset into FixedData, and an offset that maps to no item (-1) is skipped.
                if (MPPUtility.getShort(fixedMetaData, 0) == 0)
                {
                    int offset = MPPUtility.getInt(fixedMetaData, 4);
                    int fixedDataIndex = taskFixedData.getIndexFromOffset(offset);
                    if (fixedDataIndex != -1)
                    {
                        byte[] fixedData = taskFixedData.getByteArrayValue(fixedDataIndex);
                        // Handle MSP 98 Files
                        if (fixedData[3] != 0)
                        {
                            // The nonzero byte 3 is the XOR key for the whole record. XORing byte
                            // 3 with itself leaves it 0 after decoding.
                            int xor = fixedData[3];
                            for (int i = 0; i < fixedData.Length; i++)
                            {
                                fixedData[i] ^= (byte)xor;
                            }
                        }
                        // The int at byte 4 is the predecessor's unique ID and the int at byte 8
                        // is the successor's; the relation is then stored on both tasks.
                        int task1 = MPPUtility.getInt(fixedData, 4);
                        int task2 = MPPUtility.getInt(fixedData, 8);

                        if (task1 != task2) // Sometimes MS Project puts (0,0) pairs in the data.
                        {
                            Task link1 = file.getTaskByUniqueID(task1);
                            Task link2 = file.getTaskByUniqueID(task2);

                            // A link is dropped when either task is not in the file, so tasks must
                            // be loaded before this method runs.
                            if (link1 != null && link2 != null)
                            {
                                // The short at byte 12 is cast directly to RelationEnum. The lag
                                // is built from the int at byte 16, with the short at byte 14 as
                                // its second argument. Both relations get the same type and lag.
                                int type = MPPUtility.getShort(fixedData, 12);

                                MPPRelation rel = link2.addPredecessor(link1, file);
                                rel.Type = (RelationEnum)(type);
                                rel.Duration = new MPPDuration(file, MPPUtility.getInt(fixedData, 16), MPPUtility.getShort(fixedData, 14));

                                MPPRelation targetRelation = link1.addSuccessor(link2, file);
                                targetRelation.Type = (RelationEnum)(type);
                                targetRelation.Duration = new MPPDuration(file, MPPUtility.getInt(fixedData, 16), MPPUtility.getShort(fixedData, 14));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method extracts assignment data from the MPP file.
        /// </summary>
        /// <param name="file">parent file</param>
        /// <param name="projectDir">root directory</param>
        private void processAssignmentData(MPPFile file, DirectoryEntry projectDir)
        {

            // All four tables are opened before the version test, because the 2010 reader receives
            // the VarMeta and Var2Data built here.
            DirectoryEntry dir = (DirectoryEntry)projectDir.getEntry("TBkndAssn");
            FixedMeta assnFixedMeta = new FixedMeta(new DocumentInputStream(((DocumentEntry)dir.getEntry("FixedMeta"))), 34);
            FixedData assnFixedData = new FixedData(142, new DocumentInputStream(((DocumentEntry)dir.getEntry("FixedData"))));
            VarMeta assnVarMeta = new VarMeta(new DocumentInputStream(((DocumentEntry)dir.getEntry("VarMeta"))));
            Var2Data assnVarData = new Var2Data(assnVarMeta, new DocumentInputStream(((DocumentEntry)dir.getEntry("Var2Data"))));

            // 2010 files are handed to MPP14File in full, and none of the code below runs for
            // them.
            if (file.IsFrom2010)
            {
                MPP14File.processAssignmentData14(file, dir, assnVarMeta, assnVarData);
                return;
            }

            // Stays true only while no assignment has any past or remaining time-phased bytes; it
            // triggers the default TPD pass after the loop.
            bool allTPD = true;

            int fixedDataItemCount = assnFixedData.ItemCount;
            byte[] data;
            byte[] fixedMetaData;
            Task task;
            Resource resource;
            ResourceAssignment assignment;
            // Declared outside the loop, so once the loop ends cal holds the calendar chosen for
            // the last task-backed assignment, and the default TPD pass uses that value.
            MPXCalendar cal = null;
            // Declared outside the loop. Once a record with a nonzero byte 3 is seen, its key
            // keeps being applied to later records whose byte 3 is zero, until a later nonzero
            // byte 3 replaces it.
            int metaStatus = 0;
            int assignID, taskID, resourceID;

            for (int loop = 0; loop < fixedDataItemCount; loop++)
            {

                // Items are read by position. The fixed meta entry at the same position is used
                // later for the contour test.
                data = assnFixedData.getByteArrayValue(loop);

                // Handle MSP 98 Files
                if (data[3] != 0)
                {
                    metaStatus = data[3];
                }

                if (metaStatus != 0)
                {
                    for (int i = 0; i < data.Length; i++)
                    {
                        data[i] ^= (byte)metaStatus;
                    }
                }


                // The assignment unique ID is both the key into the variable-data tables and the
                // key for AssignmentsByAssignID.
                assignID = MPPUtility.getInt(data, ASSIGNMENT_UNIQUEID);

                if (!assnVarMeta.m_table.ContainsKey(assignID))
                {
                    // There is no entry for this assignment ID in the
                    // var2 data, so we don't know the task and resource
                    // unique ID values. Therefore, we can't connect this
                    // assignment to a task and resource so we'll drop it
                    // here.
                    continue;
                }

                taskID = MPPUtility.getInt(data, ASSIGNMENT_TASK_UNIQUEID);
                resourceID = MPPUtility.getInt(data, ASSIGNMENT_RESOURCE_UNIQUEID);

                task = file.getTaskByUniqueID(taskID);
                resource = file.getResourceByUniqueID(resourceID);

                // Records whose task is missing or flagged IsNull are skipped entirely and never
                // reach processTimePhasedData.
                if (task != null && !task.IsNull)
                {
                    // With a resource, the assignment is linked from both sides. Work resources
                    // use their own calendar; other resource types and assignments without a
                    // resource use the project calendar.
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

                    // When the task has zero work and the resource is absent or a work resource,
                    // the assignment work read above is replaced by the task's zero work.
                    if (task.Work.Work == 0 && (resource == null || resource.IsWork())) assignment.Work = new MPPWork(file, task.Work.Work);

                    assignment.Start = new MPPDate(file, MPPUtility.getTimestamp(data, ASSIGNMENT_START));
                    assignment.BaselineStart = new MPPDate(file, MPPUtility.getTimestamp(data, ASSIGNMENT_BASELINE_START));

                    // Actual start is copied from the planned start once the task shows any
                    // progress. Actual finish is copied from the planned finish only at 100
                    // percent. Both stay unset otherwise.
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

                    // The stored units value is divided by 100, and the peak units divide Percent
                    // by 100 again. Example: a raw 10000 gives units of 100 and, when Percent
                    // returns that value, a peak of 1.
                    assignment.Units = new MPPPercent(file, (double)MPPUtility.getDouble(data, ASSIGNMENT_UNITS) / 100.0);

                    assignment.AssignmentPeakUnits = Convert.ToDecimal(assignment.Units.Percent / 100);

                    assignment.resumeDate = MPPUtility.getTimestamp(data, ASSIGNMENT_RESUME_DATE);
                    assignment.stopDate = MPPUtility.getTimestamp(data, ASSIGNMENT_STOP_DATE);
                    // A missing stop date, read as DateTime.MinValue, falls back to the resume
                    // date, so the stop-to-resume span checked in processTimePhasedData is then
                    // empty.
                    if (assignment.stopDate == DateTime.MinValue) assignment.stopDate = assignment.resumeDate;

                    // The calendar must be in place before processTimePhasedData, which reads
                    // assign.Calendar. The pool reader assigns Calendar directly at the same point
                    // instead.
                    assignment.SetCalendar();

                    // Var2 key 9 holds the past work blocks and key 7 the remaining work blocks;
                    // either may be null.
                    assignment.dataPast = assnVarData.getByteArray(assignID, 9);
                    assignment.dataRemaining = assnVarData.getByteArray(assignID, 7);

                    // The created timestamp is taken from byte 24 of this block, and only when the
                    // block is at least 30 bytes long. Shorter or missing blocks leave Created
                    // unset.
                    byte[] projectedCreated = assnVarData.getByteArray(assignID, ASSIGNMENT_DATA_CREATED_KEY);

                    if (projectedCreated != null)
                    {
                        if (projectedCreated.Length >= 30) assignment.Created = new MPPDate(file, MPPUtility.getTimestamp(projectedCreated, 24));
                    }

                    assignment.Notes = assnVarData.getString(assignID, 6);

                    bool isContoured = false;

                    // A record counts as contoured when byte 10 of its fixed meta is a multiple of
                    // 13 and byte 8 exceeds 100. Example: bytes 26 and 120 mark it contoured,
                    // while 26 and 90 do not. Meta entries of 10 bytes or fewer count as not
                    // contoured.
                    if (assnFixedMeta.ItemCount > loop - 1)
                    {
                        fixedMetaData = assnFixedMeta.getByteArrayValue(loop);

                        if (fixedMetaData != null && fixedMetaData.Length > 10)
                            isContoured = ((fixedMetaData[10] % 13) == 0 && fixedMetaData[8] > 100);
                    }

                    MPPWorkContourEnum ctr = MPPWorkContourEnum.FLAT;

                    // Uncontoured records take their contour from byte 28 of the remaining-work
                    // block when that block is longer than 28 bytes; otherwise FLAT stays.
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

                    // A single non-empty past or remaining block anywhere in the file is enough to
                    // disable the default TPD pass for every assignment.
                    if ((assignment.dataPast != null && assignment.dataPast.Length != 0) || (assignment.dataRemaining != null && assignment.dataRemaining.Length != 0))
                    {

                        allTPD = false;

                    }

                    // Runs after the dates, units, calendar and data blocks are set, because the
                    // time-phased reader reads all of them from the assignment.
                    processTimePhasedData(file, assignment);

                    // If two records share an assignment ID, the first one processed stays in the
                    // lookup; both are still attached to their tasks.
                    if (!file.AssignmentsByAssignID.ContainsKey(assignID))
                    {
                        file.AssignmentsByAssignID.Add(assignID, assignment);
                    }

                }
            }

            //create default TPD if there are none - this is an indication
            //the data is missing, not that the duration and work is 0
            //it applies to the MPP9 file reader at least.
            if (allTPD)
            {
                // The filter admits assignments that have a task and a resource and whose data
                // blocks are both null, or whose resource is not a work resource. A TPD is added
                // only for work resources, so non-work ones only trigger the header update.
                foreach (ResourceAssignment item in file.AllResourceAssignments)
                {
                    if (item.Task != null && !item.Task.IsNull && item.Resource != null && (!(item.dataPast != null || item.dataRemaining != null) || !item.Resource.IsWork()))
                    {

                        // The project header start and finish are refreshed from task unique ID 0
                        // through the mFile field, not the file parameter, once for each matching
                        // assignment.
                        mFile.ProjectHeader.StartDate = mFile.getTaskByUniqueID(0).Start.Date;
                        mFile.ProjectHeader.FinishDate = mFile.getTaskByUniqueID(0).Finish.Date;

                        //this code resolves a lot of issues where some MPP files don't have
                        //timephased data for working resources, or tasks
                        if (item.Resource.IsWork())
                        {
                            // The default TPD uses the assignment work times 60 for both of its
                            // first two arguments, zero start values and a rate of 1.0. Example:
                            // work of 8 gives 480 and 480.
                            item.TPDList.Add(new TPD((int)(item.Work.Work * 60), (int)(item.Work.Work * 60), 0, 0, 1.0, false, cal, item, item.Resource));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Read timephased data for an assignment
        /// </summary>
        /// <param name="file"></param>
        private void processTimePhasedData(MPPFile file, ResourceAssignment assign)
        {
            // Past blocks are laid out from the assignment start and remaining blocks from the
            // resume date; the calendar offsets below are counted from these two dates.
            byte[] past = assign.dataPast;
            byte[] data = assign.dataRemaining;
            DateTime startDate = assign.Start.Date;
            DateTime resumeDate = assign.resumeDate;
            MPXCalendar cal = assign.Calendar;
            Resource res = assign.Resource;

            //if there's a task calendar, take it into account!
            if (assign.Task.TaskCalendar != null) cal = assign.Task.TaskCalendar;

            int itemCount;
            int itemOffset;
            // These running values carry from one record to the next. tpStartWorkNumeric and
            // tpPreviousTotalWork hold the previous record's end point and total, so each record
            // describes only the slice since the one before it.
            DateTime tpStartWork = startDate;
            DateTime tpFinishWork = startDate;
            double tpValueWork = 0.0;
            int tpFinishWorkNumeric = 0;
            int tpStartWorkNumeric = 0;
            int tpTotalWork;
            int tpPreviousTotalWork = 0;

            // A past block needs at least 2 bytes for its count short. Records are 20 bytes each,
            // starting at byte 36, with cumulative work as a double at +0 and the end point as an
            // int at +16, divided by 80 before use.
            if (past != null && past.Length >= 2)
            {
                itemCount = MPPUtility.getShort(past, 0);
                itemOffset = 36;

                for (int loop = 0; loop < itemCount; loop++)
                {
                    // Reading stops at the first record whose fields would run past the buffer, so
                    // a count larger than the data is cut short rather than failing.
                    if (itemOffset < 0 || itemOffset + 8 > past.Length || itemOffset + 16 + 4 > past.Length)
                    {
                        break;
                    }

                    tpFinishWorkNumeric = MPPUtility.getInt(past, itemOffset + 16) / 80;

                    if (tpFinishWorkNumeric == tpStartWorkNumeric)
                    {
                        //we can sometimes get repeated dates, probably due to time
                        //components or, as in the customer example this was first noted, due
                        //to extra items of nonwork in the past work
                        //in any event the timephasedcomparator chokes on repeated dates since
                        //it is a tree set, so we just skip them, since they come in in date order
                        itemOffset += 20;
                        continue;
                    }

                    // Cumulative work is divided by 1000 and truncated to int. The rate is the
                    // work added since the last record divided by the numeric span. Example:
                    // previous total 480 at point 0 and this total 960 at point 480 give (960 -
                    // 480) / 480 = 1.0.
                    tpTotalWork = (int)(MPPUtility.getDouble(past, itemOffset) / 1000.0);

                    // A total that does not grow gives a rate of 0, which marks the slice as a gap
                    // rather than work.
                    if (tpTotalWork > tpPreviousTotalWork)
                    {
                        tpValueWork = (double)(tpTotalWork - tpPreviousTotalWork) / (double)(tpFinishWorkNumeric - tpStartWorkNumeric);
                    }
                    else
                    {
                        tpValueWork = 0;
                    }

                    // A zero-rate slice becomes a split. Its start is found by stepping
                    // tpStartWorkNumeric through the calendar from the assignment start, and its
                    // end by stepping the slice length on from there and moving to the next
                    // working date. The pair is added to both the task's split list and the
                    // assignment.
                    if (tpValueWork == 0)
                    {
                        tpStartWork = cal.GetDate(startDate, tpStartWorkNumeric);
                        tpFinishWork = cal.GetDate(tpStartWork, tpFinishWorkNumeric - tpStartWorkNumeric); //add on the work from the start to the end
                        tpFinishWork = cal.getNextWorkingDate(tpFinishWork);

                        assign.Task.Splits.Add(tpStartWork);
                        assign.Task.Splits.Add(tpFinishWork);
                        assign.addSplit(tpStartWork, tpFinishWork);
                    }
                    else
                    {
                        // Work slices are kept only when both the assignment and the task have
                        // positive work. The true argument marks these as past entries, unlike the
                        // false used for remaining data.
                        if (assign.Work.Work > 0 && assign.Task.Work.Work > 0)
                        {
                            assign.TPDList.Add(new TPD(tpFinishWorkNumeric, tpTotalWork, tpStartWorkNumeric, tpPreviousTotalWork, tpValueWork, true, cal, assign, res));
                        }
                    }

                    // The end point and total advance even when a slice becomes a split or is
                    // dropped, so the next rate is measured from this record.
                    tpPreviousTotalWork = tpTotalWork;
                    tpStartWorkNumeric = tpFinishWorkNumeric;
                    itemOffset += 20;
                }
            }

            // An assignment that can split and is in progress gets an extra split from stopDate to
            // resumeDate, but only if the calendar finds working time between them. Equal dates,
            // as set when no stop date was stored, add nothing.
            if (assign.canSplit && assign.inProgress)
            {
                if (cal.getTimeSpan(assign.stopDate, assign.resumeDate, false) != TimeSpan.Zero)
                {
                    assign.Task.Splits.Add(assign.stopDate);
                    assign.Task.Splits.Add(assign.resumeDate);
                    assign.addSplit(assign.stopDate, assign.resumeDate);
                }
            }

            // Missing or 1-byte remaining data sets the count to -1, which skips the single-block
            // branch and makes the loop below run zero times.
            if (data == null || data.Length < 2)
                itemCount = -1;
            else
                itemCount = MPPUtility.getShort(data, 0);

            // A count of 0 means one summary block. The end point is the int at byte 24 divided by
            // 80 and the total is the double at byte 16 divided by 1000, giving one TPD from point
            // 0. Example: a total of 2400 over end point 480 gives a rate of 5.0.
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
                // Remaining records are 28 bytes each, starting at byte 44, with cumulative work
                // at +0 and the end point at +24. The running totals restart at 0, so they are
                // measured from the resume date, not from the start.
                tpStartWork = resumeDate;
                tpFinishWork = resumeDate;

                itemOffset = 44;
                tpPreviousTotalWork = 0;
                tpStartWorkNumeric = 0;
                for (int loop = 0; loop < itemCount; loop++)
                {
                    // As in the past loop, a record whose 28 bytes would pass the end of the
                    // buffer stops the reading.
                    if (itemOffset < 0 || itemOffset + 28 > data.Length)
                    {
                        break;
                    }

                    tpFinishWorkNumeric = MPPUtility.getInt(data, itemOffset + 24) / 80;

                    if (tpFinishWorkNumeric == tpStartWorkNumeric)
                    {
                        //we can sometimes get repeated dates, probably due to time
                        //components or, as in the customer example this was first noted, due
                        //to extra items of nonwork in the past work
                        //in any event the timephasedcomparator chokes on repeated dates since
                        //it is a tree set, so we just skip them, since they come in in date order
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

                    // Zero-rate remaining slices become splits counted from the resume date;
                    // positive ones become TPD entries marked false, under the same positive-work
                    // test.
                    if (tpValueWork == 0)
                    {
                        tpStartWork = cal.GetDate(resumeDate, tpStartWorkNumeric);
                        tpFinishWork = cal.GetDate(tpStartWork, tpFinishWorkNumeric - tpStartWorkNumeric); //add on the work from the start to the end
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

            //create default TPD if there are none - this is an indication
            //the data is missing, not that the duration and work is 0
            if (assign.Resource != null && (!(past != null || data != null) || !assign.Resource.IsWork()))
            {

                // This runs after both readers when both blocks are null or the resource is not a
                // work resource. It refreshes the project header from task unique ID 0 through
                // mFile, and only non-work resources get a TPD here.
                mFile.ProjectHeader.StartDate = mFile.getTaskByUniqueID(0).Start.Date;
                mFile.ProjectHeader.FinishDate = mFile.getTaskByUniqueID(0).Finish.Date;

                //this code resolves a lot of issues where some MPP files don't have
                //timephased data for working resources, or tasks
                if (!assign.Resource.IsWork())
                {
                    // The default TPD spans the task duration times 8 times 60, carries the
                    // assignment work times 60, and spreads the units over that span. Example:
                    // duration 5 with Percent 100 gives 2400 and a rate of 100 / 100 / 8 / 5 =
                    // 0.025. A null duration adds nothing.
                    if (assign.Task.Duration != null)
                        assign.TPDList.Add(new TPD((int)(assign.Task.Duration.Duration * (decimal)8 * 60), (int)(assign.Work.Work * 60), 0, 0, (double)assign.Units.Percent / 100.0 / 8.0 / (double)assign.Task.Duration.Duration, false, cal, assign, assign.Resource));
                }
            }

        }

        /// <summary>
        /// This method extracts assignment data from the MPP file.
        /// </summary>
        /// <param name="file">parent file</param>
        /// <param name="projectDir">root directory</param>
        private void processAssignmentRPData(MPPFile file, DirectoryEntry projectDir)
        {
            // i is set from each pool entry's ID before use. Example: a pool entry with ID 1 reads
            // directory TBkndAssn2.
            Int32 i = 2;
            Task ParentTask;

            // A summary task at outline level 1 with unique ID 1 under task 0 is set as the parent
            // of every synthetic task built below.
            ParentTask = new Task();

            ParentTask.OutlineLevel = 1;
            ParentTask.Summary = new MPPBool(file, true);
            ParentTask.ID = -1;
            ParentTask.UniqueID = 1;
            ParentTask.ParentTask = file.getTaskByUniqueID(0);
            ParentTask.PercentComplete = new MPPPercent(file, 0);
            ParentTask.IsNull = false;
            ParentTask.Name = "0";

            // Declared outside both loops, so an XOR key found in one record keeps applying to
            // later records and later pool directories until another nonzero byte 3 replaces it.
            int metaStatus = 0;

            // Synthetic task unique IDs are offset by unitIdx, which starts at 10485760 and grows
            // by 4194304 for each pool directory read. Example: task ID 7 becomes 10485767 in the
            // first directory and 14680071 in the second, so the IDs stay apart while task IDs are
            // below 4194304.
            int unitIdx = 1024 * 1024 * 10;
            int unitStep = 1024 * 1024 * 4;

            int constUniqueId;

            foreach (ResourcePoolInfo k in file.ResourcePoolColl.Values)
            {
                i = k.ID + 1;
                DirectoryEntry dir = (DirectoryEntry)projectDir.getEntry("TBkndAssn" + i.ToString());

                // Pool entries without a matching directory are skipped and do not advance
                // unitIdx.
                if (dir != null)
                {
                    FixedMeta assnFixedMeta = new FixedMeta(new DocumentInputStream(((DocumentEntry)dir.getEntry("FixedMeta"))), 34);
                    FixedData assnFixedData = new FixedData(142, new DocumentInputStream(((DocumentEntry)dir.getEntry("FixedData"))));
                    VarMeta assnVarMeta = new VarMeta(new DocumentInputStream(((DocumentEntry)dir.getEntry("VarMeta"))));
                    Var2Data assnVarData = new Var2Data(assnVarMeta, new DocumentInputStream(((DocumentEntry)dir.getEntry("Var2Data"))));

                    int fixedDataItemCount = assnFixedData.ItemCount;

                    byte[] data;

                    Task task;
                    Resource resource;
                    ResourceAssignment assignment;

                    MPXCalendar cal = null;

                    int assignID, taskID, resourceID;

                    for (int loop = 0; loop < fixedDataItemCount; loop++)
                    {
                        data = assnFixedData.getByteArrayValue(loop);

                        // Handle MSP 98 Files
                        if (data[3] != 0)
                        {
                            metaStatus = data[3];
                        }

                        if (metaStatus != 0)
                        {
                            for (int l = 0; l < data.Length; l++)
                            {
                                data[l] ^= (byte)metaStatus;
                            }
                        }


                        assignID = MPPUtility.getInt(data, ASSIGNMENT_UNIQUEID);

                        if (!assnVarMeta.m_table.ContainsKey(assignID))
                        {
                            // There is no entry for this assignment ID in the
                            // var2 data, so we don't know the task and resource
                            // unique ID values. Therefore, we can't connect this
                            // assignment to a task and resource so we'll drop it
                            // here.
                            continue;
                        }

                        taskID = MPPUtility.getInt(data, ASSIGNMENT_TASK_UNIQUEID);
                        resourceID = MPPUtility.getInt(data, ASSIGNMENT_RESOURCE_UNIQUEID);
                        // A new task is built for each record rather than looked up in the file.
                        // VisibleID keeps the raw task ID, while UniqueID carries the pool offset.
                        task = new Task();

                        task.ID = -1;
                        task.VisibleID = taskID;
                        task.UniqueID = unitIdx + taskID;
                        task.PercentComplete = new MPPPercent(file, 0);
                        task.Summary = new MPPBool(file, false);

                        task.ParentFile = file;
                        task.ParentTask = ParentTask;

                        task.IsNull = false;
                        task.Name = "";
                        task.OutlineLevel = 2;

                        // The task name comes from field 106 of this assignment's var meta entry:
                        // its ID is looked up in the var data map and read as a Unicode string.
                        // Any exception, such as a missing field 106, is swallowed and the name
                        // stays empty.
                        try
                        {
                            Dictionary<int, int> t = assnVarMeta.m_table[assignID];

                            constUniqueId = t[106];
                            if (assnVarData.m_map.Contains(constUniqueId))
                            {
                                byte[] constDesc = (byte[])assnVarData.m_map[constUniqueId];

                                task.Name = MPPUtility.getUnicodeString(constDesc);
                            }
                        }
                        catch
                        {
                        }

                        // The resource is still looked up in the file by unique ID, so resources
                        // must be loaded first. A missing resource gives an assignment without a
                        // resource, on the project calendar.
                        resource = file.getResourceByUniqueID(resourceID);

                        // The newly built task is never null and its IsNull was set to false
                        // above, so every record that passes the var meta check reaches this body.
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

                            assignment.Cost = new MPPCost(file, MPPUtility.getDouble(data, ASSIGNMENT_COST));
                            assignment.ActualCost = new MPPCost(file, MPPUtility.getDouble(data, ASSIGNMENT_ACTUAL_COST));
                            assignment.BaselineCost = new MPPCost(file, MPPUtility.getDouble(data, ASSIGNMENT_BASELINE_COST));

                            assignment.Work = new MPPWork(file, MPPUtility.getDouble(data, ASSIGNMENT_WORK), assignment.Resource);

                            assignment.ActualWork = new MPPWork(file, MPPUtility.getDouble(data, ASSIGNMENT_ACTUAL_WORK), assignment.Resource);
                            assignment.BaselineWork = new MPPWork(file, MPPUtility.getDouble(data, ASSIGNMENT_BASELINE_WORK), assignment.Resource);

                            // The synthetic task's work is taken from the assignment work, because
                            // the task has no record of its own.
                            assignment.Task.Work = new MPPWork(file, MPPUtility.getDouble(data, ASSIGNMENT_WORK));

                            assignment.Start = new MPPDate(file, MPPUtility.getTimestamp(data, ASSIGNMENT_START));
                            assignment.BaselineStart = new MPPDate(file, MPPUtility.getTimestamp(data, ASSIGNMENT_BASELINE_START));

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

                            assignment.Units = new MPPPercent(file, (double)MPPUtility.getDouble(data, ASSIGNMENT_UNITS) / 100.0);

                            assignment.AssignmentPeakUnits = Convert.ToDecimal(assignment.Units.Percent / 100);

                            assignment.resumeDate = MPPUtility.getTimestamp(data, ASSIGNMENT_RESUME_DATE);
                            assignment.stopDate = MPPUtility.getTimestamp(data, ASSIGNMENT_STOP_DATE);
                            if (assignment.stopDate == DateTime.MinValue) assignment.stopDate = assignment.resumeDate;

                            // Calendar is assigned directly here, before processTimePhasedData
                            // reads it.
                            assignment.Calendar = cal;

                            assignment.dataPast = assnVarData.getByteArray(assignID, 9);
                            assignment.dataRemaining = assnVarData.getByteArray(assignID, 7);

                            byte[] projectedCreated = assnVarData.getByteArray(assignID, ASSIGNMENT_DATA_CREATED_KEY);

                            if (projectedCreated != null)
                            {
                                if (projectedCreated.Length >= 30) assignment.Created = new MPPDate(file, MPPUtility.getTimestamp(projectedCreated, 24));
                            }

                            bool isContoured = false;

                            // This contour test is looser than the one in processAssignmentData:
                            // byte 8 of the fixed meta above 10 is enough.
                            if (assnFixedMeta.ItemCount > loop - 1)
                            {
                                byte[] fixedMetaData = assnFixedMeta.getByteArrayValue(loop);

                                if (fixedMetaData != null)
                                    isContoured = ((fixedMetaData[8]) > 10);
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

                            // Unlike processAssignmentData, this reader does not fill
                            // AssignmentsByAssignID or run a default TPD pass.
                            processTimePhasedData(file, assignment);



                            // Header dates before 1980 are treated as unset and replaced by this
                            // assignment's dates. After that the header only widens: an earlier
                            // assignment start moves the header start back, and an earlier
                            // assignment finish leaves the header finish unchanged.
                            if (file.ProjectHeader.StartDate.Year < 1980)
                                file.ProjectHeader.StartDate = assignment.Start.Date;

                            if (file.ProjectHeader.FinishDate.Year < 1980)
                                file.ProjectHeader.FinishDate = assignment.Finish.Date;

                            if (assignment.Start.Date.Ticks < file.ProjectHeader.StartDate.Ticks)
                                file.ProjectHeader.StartDate = assignment.Start.Date;

                            if (assignment.Finish.Date.Ticks > file.ProjectHeader.FinishDate.Ticks)
                                file.ProjectHeader.FinishDate = assignment.Finish.Date;
                        }
                    }

                    unitIdx += unitStep;
                }

                i++;
            }
        }


        /// <summary>
        /// Fixes the RP file resource work so it can be trended accurately
        /// fixes the baseline too
        /// </summary>
        /// <param name="file"></param>
        private void reprocessResourceRPWork(MPPFile file)
        {
            MPPWork r;
            MPPWork b;

            // Resources flagged IsNull are left alone. Every other resource has its totals rebuilt
            // from the assignments already attached to it, so this must run after the assignment
            // readers.
            foreach (Resource vv in file.AllResources)
            {
                if (!vv.IsNull)
                {
                    r = new MPPWork(file, 0);
                    b = new MPPWork(file, 0);

                    // Example: assignments with work 40 and 20 and actual work 10 and 0 give Work
                    // 60, RegularWork 60 and RemainingWork 50. A resource with no assignments ends
                    // with all three at 0.
                    foreach (ResourceAssignment aa in vv.ResourceAssignments)
                    {
                        b = b + aa.ActualWork;
                        r = r + aa.Work;
                    }

                    vv.Work = new MPPWork(file, r.Work);

                    vv.RemainingWork = new MPPWork(file, r.Work - b.Work);

                    vv.RegularWork = new MPPWork(file, r.Work);
                }
            }
        }

        /// <summary>
        /// The body is empty, so calls leave the file unchanged.
        /// </summary>
        private void process_29_CCommandBar(MPPFile file, DirectoryEntry projectDir)
        {
        }

        private void process_29_CEdl(MPPFile file, DirectoryEntry projectDir)
        {
            //MSPDI calls this the Filter Block

            byte[] fixedData;
            byte[] var2value;
            int itemLength;
            DirectoryEntry clineViewData;

            // The CEdl directory is read through its VarMeta/Var2Data pair for keyed items and
            // through its FixedMeta/FixedData pair for the default filter index.
            clineViewData = (DirectoryEntry)projectDir.getEntry("CEdl");
            VarMeta clineViewVarMeta = new VarMeta(new DocumentInputStream(((DocumentEntry)clineViewData.getEntry("VarMeta"))));
            Var2Data clineViewVarData = new Var2Data(clineViewVarMeta, new DocumentInputStream(((DocumentEntry)clineViewData.getEntry("Var2Data"))));

            //process fixed    10 byte Fixed Data
            FixedMeta clineViewFixMeta = new FixedMeta(new DocumentInputStream(((DocumentEntry)clineViewData.getEntry("FixedMeta"))), 10, true);
            FixedData clineViewFixData = new FixedData(clineViewFixMeta, new DocumentInputStream(((DocumentEntry)clineViewData.getEntry("FixedData"))));

            // foundIndex records whether a nonzero filter index was found. indexFix starts at -2,
            // so without such an index it matches only a filter whose ID is -2.
            bool foundIndex = false;
            bool foundAutofilterFlag = false;
            int indexFix = -2;

            // Records are scanned from last to first and decoded in place. The first one longer
            // than 129 bytes with a nonzero byte 128 supplies the filter index, so later records
            // take precedence over earlier ones.
            for (int i = clineViewFixData.ItemCount - 1; i >= 0; i--)
            {


                fixedData = clineViewFixData.getByteArrayValue(i);

                MPPUtility.Decrypt(fixedData);



                if (fixedData.Length > 129)
                {
                    int filterIndex = MPPUtility.getByte(fixedData, 128);

                    if (filterIndex > 0)
                    {
                        indexFix = filterIndex;
                        foundIndex = true;
                        break;
                    }
                }
            }

            // The first filter whose ID equals the index supplies the default filter name. The
            // autofilter flag is set only when an index was found and that filter has no rows.
            foreach (Filter cc in file.Filters)
            {
                if (indexFix == cc.ID)
                {
                    file.DefaultFilterName = cc.Name;
                    foundAutofilterFlag = foundIndex && (cc.Rows.Count == 0);
                    break;
                }
            }

            int cGetPos;
            int itemKey;

            SortedList itemList;

            // Each var data block is split into items. Each item has a 4-byte length at its
            // offset, a 4-byte key after it, and a 12-byte header counted into its size. Parsing
            // starts at byte 16 and stops once 12 or fewer bytes remain.
            for (int i = 0; i < clineViewVarData.m_map.Count; i++)
            {
                fixedData = (byte[])clineViewVarData.m_map.GetByIndex(i);


                itemList = new SortedList();


                cGetPos = 16; //index to vardata starts at 16

                while (cGetPos < (fixedData.Length - 12))
                {

                    itemLength = MPPUtility.getInt(fixedData, cGetPos);

                    itemKey = MPPUtility.getInt(fixedData, cGetPos + 4);


                    // Example: a stored length of 5 is rounded up to 6 and becomes an 18-byte
                    // item, moving cGetPos from 16 to 34.
                    if ((itemLength % 2) == 1) itemLength += 1;

                    itemLength += 12; //length + 4 bytes before

                    // This stops the copy when the block would run past the buffer, or when the
                    // length is negative enough to make itemLength smaller than the header.
                    if (itemLength < 12 || itemLength > (fixedData.Length - cGetPos))
                    {
                        // Bad Vardata block - so give up;
                        break;
                    }

                    var2value = new byte[itemLength];

                    System.Buffer.BlockCopy((Array)fixedData, (int)cGetPos, (Array)var2value, 0, (int)(itemLength));

                    cGetPos += itemLength;

                    // Within one block, the first item with a given key is kept and later
                    // duplicates are dropped; each block starts with a new list.
                    if (itemList.Contains(itemKey) == false) itemList.Add(itemKey, var2value);


                }

                //self describing array - first int is size of array (4 int 4 octets inc)... then an array of these items.

                if (itemList.Contains(0x26400035))
                {




                    // The list is replaced for every block that contains this key, before the
                    // length is checked. The last such block wins, and an invalid one leaves an
                    // empty list.
                    file.DefaultVisibleItems = new ArrayList();

                    byte[] visibleItemsData = (byte[])itemList[0x26400035];

                    int visibleItemsLength = MPPUtility.getInt(visibleItemsData);
                    // visibleItemsLength counts the header bytes too. The rest is read as 4-byte
                    // ints, so the record count is (visibleItemsLength minus header) / 4, and a
                    // value below the header gives a count of zero or less, which reads nothing.
                    int recordcount = (visibleItemsLength - 12) / 4;


                    // Items are read only when the declared length is non-negative and fits inside
                    // the copied item. Example: a length of 28 gives (28 - 12) / 4 = 4 ints, read
                    // at bytes 12, 16, 20 and 24.
                    if (visibleItemsLength >= 0 && visibleItemsData.Length >= visibleItemsLength)
                    {
                        if (recordcount > 0)
                        {
                            for (int j = 0; j < recordcount; j++)
                            {
                                file.DefaultVisibleItems.Add(MPPUtility.getInt(visibleItemsData, 12 + (j * 4)));
                            }
                        }
                    }

                }

            }
        }
    }
}
