/*
 * Reads resource-pool assignments, default view and filter settings, filter definitions, groupings
 * and the report list from an MPP12 project directory into an MPPFile. Each reader opens one
 * directory's FixedMeta, FixedData, VarMeta and Var2Data streams. It walks the fixed records to
 * get IDs, flags and names, then fetches variable-length blocks by key for the details.
 * processAssignmentRPData builds placeholder tasks and their assignments, and
 * reprocessResourceRPWork then totals each resource's work from the assignments it holds.
 * process_212_CEdl matches its default filter ID against file.Filters, which process_212_CFilter
 * fills through addFilter.
 */
using System;
using System.Collections.Generic;
using ValdeTra.poifs.filesystem;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp;
/// <summary>
/// This class extracts the data from MPP12 MPP files
/// </summary>
internal partial class MPP12File
{
    /// <summary>
    /// Handles each resource pool in turn. Every fixed record in the pool's assignment directory
    /// gives three ints: the assignment key at byte 0, a base task UID at byte 4 and a resource
    /// unique ID at byte 8. For each record whose key is in VarMeta, it creates one placeholder
    /// task under a shared fake summary task, attaches one assignment to that task, and fills the
    /// assignment from the fixed record and the var blocks.
    /// </summary>
    private void processAssignmentRPData(MPPFile file,
                                             DirectoryEntry projectDir)
    {
        Task parentSummary;
        DirectoryEntry assnDir;
        DocumentEntry fixedMeta;
        DocumentEntry varMeta;
        DocumentEntry fixedData;
        DocumentEntry varData;
        FixedMeta fixedMetaData;
        VarMeta varMetaData;
        FixedData fixedDataData;
        Var2Data varData2;
        int index = 2;
        int tasksNotFound;
        byte[] data;
        byte[] nameData;

        Task task;
        Resource resource;
        ResourceAssignment assignment;

        MPXCalendar calendar = null;
        int taskID = 0;

        int metaOffset = 0;
        int dataOffset = 0;
        int iBaseUID = 0;
        int iStepUID = 0;
        int workUnits = (int)MPPUtility.getWorkUnits((int)file.Options.Schedule.WorkTypeUnits);
        int timeUnits = (int)file.Options.Schedule.DurationTypeUnits;
        int key = 0;

        // The first pool's placeholder tasks get UniqueID 10485760 plus their base UID. Each later
        // pool whose directory is found shifts this by 4194304. For example, base UID 5 in the
        // second pool found gives 14680069.
        int iBaseUIDNew = 10 * 1024 * 1024; //set to 10M (TASK UID Not Found)
        int iStepUIDNew = 4 * 1024 * 1024;  //set to 4 M

        // Every placeholder task created below points at this one as its ParentTask. It gets ID -1
        // and UniqueID 1, and its parent is the task with unique ID 0.
        task = new Task(); //fake summary task for rps not associated with task
        parentSummary = task;
        task.OutlineLevel = 1;
        task.Summary = new MPPBool(file, true);
        task.ID = -1;
        task.UniqueID = 1;
        task.ParentTask = file.getTaskByUniqueID(0);
        task.PercentComplete = new MPPPercent(file, 0);
        task.IsNull = false;
        task.Name = "0";


        // The directory name uses the pool ID plus one, so a pool with ID 0 is read from
        // TBkndAssn1.
        foreach (ResourcePoolInfo list in file.ResourcePoolColl.Values)
        {
            index = list.ID + 1;
            assnDir = (DirectoryEntry)projectDir.getEntry("TBkndAssn" + index);
            // When no directory is returned for a pool, that pool is skipped and the UID offset is
            // not advanced.
            if (assnDir != null)
            {
                fixedMeta = (DocumentEntry)assnDir.getEntry("FixedMeta");
                fixedMetaData = new FixedMeta(new DocumentInputStream(fixedMeta), 34);
                fixedData = (DocumentEntry)assnDir.getEntry("FixedData");
                fixedDataData = new FixedData(142, new DocumentInputStream(fixedData));
                varMeta = (DocumentEntry)assnDir.getEntry("VarMeta");
                varMetaData = new VarMeta(new DocumentInputStream(varMeta), 12);
                varData = (DocumentEntry)assnDir.getEntry("Var2Data");
                varData2 = new Var2Data(varMetaData, new DocumentInputStream(varData));
                // tasksNotFound holds the number of fixed records. metaOffset is the record index
                // into both FixedData and FixedMeta, so the two must stay aligned.
                tasksNotFound = fixedDataData.ItemCount;

                for (metaOffset = 0; metaOffset < tasksNotFound; metaOffset++)
                {
                    data = fixedDataData.getByteArrayValue(metaOffset);
                    key = MPPUtility.getInt(data, 0);

                    // A record whose key has no VarMeta entry gets neither a task nor an
                    // assignment. The check also ensures the m_table lookup below finds the key.
                    if (!varMetaData.m_table.ContainsKey(key))
                    {
                        continue;
                    }

                    iBaseUID = MPPUtility.getInt(data, 4);
                    iStepUID = MPPUtility.getInt(data, 8);

                    //CREATE a FAKE Task, based on the TaskUniqueID
                    {
                        task = new Task();
                        task.ID = -1;
                        // VisibleID keeps the raw base UID. UniqueID adds the per-pool offset, so
                        // equal base UIDs from different pools still give distinct unique IDs.
                        task.VisibleID = iBaseUID;
                        task.UniqueID = iBaseUIDNew + iBaseUID;
                        task.PercentComplete = new MPPPercent(file, 0);


                        task.Summary = new MPPBool(file, false);
                        task.ParentFile = file;
                        task.ParentTask = parentSummary;
                        task.IsNull = false;
                        task.Name = "";
                        task.OutlineLevel = 2;

                        // The name comes from the var block at offsetMap entry 148. If the offset
                        // map lacks entry 148 or 149, the dictionary indexer throws, the catch
                        // absorbs it, and the task keeps its empty name.
                        try
                        {
                            Dictionary<int, int> offsetMap = varMetaData.m_table[key];
                            dataOffset = offsetMap[148];
                            if (varData2.m_map.Contains(dataOffset))
                            {
                                nameData = (byte[])varData2.m_map[dataOffset];
                                task.Name = MPPUtility.getUnicodeString(nameData);
                            }

                            dataOffset = offsetMap[149];
                            if (varData2.m_map.Contains(dataOffset))
                            {
                                nameData = (byte[])varData2.m_map[dataOffset];
                                string extRefID = MPPUtility.getUnicodeString(nameData);
                            }
                        }
                        catch (Exception e)
                        {

                        }

                        // The step UID from byte 8 of the record is used as the resource's unique
                        // ID.
                        resource = file.getResourceByUniqueID(iStepUID);
                        if ((task != null) && (!task.IsNull))
                        {
                            // A found resource is linked both ways. Work resources use their own
                            // calendar and other resource types use the project calendar. With no
                            // resource, the assignment is created without one and uses the project
                            // calendar.
                            if (resource != null)
                            {
                                assignment = task.addResourceAssignment(resource);
                                resource.addResourceAssignment(assignment);
                                if (resource.Type.ResourceType == MPPResourceTypeEnum.WORK)
                                {
                                    calendar = resource.ResourceCalendar;
                                }
                                else
                                {
                                    calendar = file.GetProjectCalendar();
                                }
                            }
                            else
                            {
                                assignment = task.addResourceAssignment();
                                calendar = file.GetProjectCalendar();
                            }

                            // The same key is used below for every Var2Data lookup of this
                            // assignment.
                            assignment.AssignmentUniqueID = key;

                            // The cost, work and date fields are read from the fixed record at the
                            // byte positions held in the ASSIGNMENT_* constants.
                            assignment.Cost = new MPPCost(file,
                                        MPPUtility.getDouble(data,
                                                  ASSIGNMENT_COST));
                            assignment.ActualCost = new MPPCost(file,
                                        MPPUtility.getDouble(data,
                                                  ASSIGNMENT_ACTUAL_COST));
                            assignment.RemainingCost = new MPPCost(file,
                                        MPPUtility.getDouble(data,
                                                  ASSIGNMENT_REMAINING_COST));
                            assignment.BaselineCost = new MPPCost(file,
                                        MPPUtility.getDouble(data,
                                                  ASSIGNMENT_BASELINE_COST));

                            // The assignment's work values are built with its resource. The task's
                            // Work below is built without one.
                            assignment.Work = new MPPWork(file,
                               MPPUtility.getDouble(data,
               ASSIGNMENT_WORK), assignment.Resource);

                            assignment.ActualWork = new MPPWork(file,
               MPPUtility.getDouble(data,
               ASSIGNMENT_ACTUAL_WORK), assignment.Resource);

                            assignment.RemainingWork = new MPPWork(file,
               MPPUtility.getDouble(data,
               ASSIGNMENT_REMAINING_WORK), assignment.Resource);
                            assignment.BaselineWork = new MPPWork(file,
               MPPUtility.getDouble(data,
               ASSIGNMENT_BASELINE_WORK), assignment.Resource);


                            // Each placeholder task carries exactly one assignment, so its Work is
                            // set to that assignment's work.
                            assignment.Task.Work =
               new MPPWork(file, MPPUtility.getDouble(
                                data, ASSIGNMENT_WORK));

                            assignment.Start =
                              new MPPDate(file, MPPUtility.getTimestamp(
                                    data, ASSIGNMENT_START));
                            assignment.BaselineStart =
                            new MPPDate(file, MPPUtility.getTimestamp(
                                    data, ASSIGNMENT_BASELINE_START));
                            // ActualStart copies Start only when percent complete is above zero.
                            // ActualFinish below copies Finish only at exactly 100.
                            if (task.PercentComplete.Percent > 0)
                                assignment.ActualStart = new MPPDate(file, assignment.Start.Date);

                            assignment.Finish =
                             new MPPDate(file, MPPUtility.getTimestamp(
                                    data, ASSIGNMENT_FINISH));

                            assignment.BaselineFinish =
                             new MPPDate(file, MPPUtility.getTimestamp(
                                    data, ASSIGNMENT_BASELINE_FINISH));
                            if (task.PercentComplete.Percent == 100)
                                assignment.ActualFinish = new MPPDate(file, assignment.Finish.Date);

                            // The stored double is divided by 100, so a stored 10000 gives 100.
                            // AssignmentPeakUnits then divides the Percent value by 100 again.
                            assignment.Units =
                               new MPPPercent(file, MPPUtility.getDouble(
                                      data, ASSIGNMENT_UNITS) / 100.0);
                            assignment.AssignmentPeakUnits = assignment.Units.Percent / 100;
                            assignment.resumeDate =
          MPPUtility.getTimestamp(data, ASSIGNMENT_RESUME_DATE);

                            assignment.stopDate =
          MPPUtility.getTimestamp(data, ASSIGNMENT_STOP_DATE);

                            //sometimes stopdate wrote as NULL Value
                            //then set StopDate equals ResumeDate
                            if (assignment.stopDate == DateTime.MinValue)
                                assignment.stopDate = assignment.resumeDate;

                            assignment.Calendar = calendar;

                            // Both blocks are keyed by the assignment key. dataRemaining is also
                            // read below for the work contour.
                            assignment.dataPast =
                              varData2.getByteArray(key,
                                  ASSIGNMENT_DATA_PAST_KEY);
                            assignment.dataRemaining =
                                varData2.getByteArray(key,
                                    ASSIGNMENT_DATA_REMAINING_KEY);

                            // Created is read from byte 24 only when the block exists and has at
                            // least 30 bytes. Otherwise it stays unset.
                            byte[] createdData = varData2.getByteArray(key, ASSIGNMENT_DATA_CREATED_KEY);
                            if (createdData != null)
                                if (createdData.Length >= 30)
                                    assignment.Created = new MPPDate(file, MPPUtility.getTimestamp(createdData, 24));

                            // If byte 8 of the matching FixedMeta record is above 10, for example
                            // 12, the contour is CONTOURED regardless of the var data. Otherwise
                            // byte 28 of dataRemaining is cast to the enum when that block is
                            // longer than 28 bytes, and FLAT is kept when it is not.
                            bool isContour = false;
                            if (fixedMetaData.ItemCount > metaOffset)
                            {
                                byte[] b = fixedMetaData.getByteArrayValue(metaOffset);
                                if (b != null && b.Length > 8) isContour = b[8] > 10;
                            }
                            MPPWorkContourEnum wc = MPPWorkContourEnum.FLAT;
                            if (isContour == false)
                            {
                                if (assignment.dataRemaining != null && assignment.dataRemaining.Length > 28)
                                {
                                    wc = (MPPWorkContourEnum)MPPUtility.getByte(assignment.dataRemaining, 28);
                                }
                            }
                            else
                            {
                                wc = MPPWorkContourEnum.CONTOURED;
                            }

                            assignment.WorkContour = new MPPWorkContour(file, wc);

                            // Called once per assignment, after every field above, including the
                            // calendar and the past and remaining blocks, has been set.
                            processTimePhasedData(file, assignment);

                            // A header year before 1980 is treated as unset and replaced with this
                            // assignment's date. After that, the header range only widens: an
                            // earlier start or a later finish replaces it.
                            if (file.ProjectHeader.StartDate.Year < 1980) file.ProjectHeader.StartDate = assignment.Start.Date;
                            if (file.ProjectHeader.FinishDate.Year < 1980) file.ProjectHeader.FinishDate = assignment.Finish.Date;
                            if (assignment.Start.Date.Ticks < file.ProjectHeader.StartDate.Ticks) file.ProjectHeader.StartDate = assignment.Start.Date;
                            if (assignment.Finish.Date.Ticks > file.ProjectHeader.FinishDate.Ticks) file.ProjectHeader.FinishDate = assignment.Finish.Date;

                        }
                    }
                }

                // Advanced once for each pool whose directory was processed, whether or not any of
                // its records produced an assignment.
                iBaseUIDNew += iStepUIDNew;
            }

            index++;
        }
    }

    /// <summary>
    /// For each non-null resource, sums Work and ActualWork over its assignments. Work and
    /// RegularWork are set to the total, and RemainingWork to the total minus actual. For example,
    /// assignments of 8 and 16 with 4 actual give Work 24 and RemainingWork 20. A resource with no
    /// assignments gets zeros.
    /// </summary>
    private void reprocessResourceRPWork(MPPFile file)
    {
        MPPWork wk;
        MPPWork aWk;

        foreach (Resource r in file.AllResources)
        {
            if (!r.IsNull)
            {
                wk = new MPPWork(file, 0);
                aWk = new MPPWork(file, 0);
                foreach (ResourceAssignment ra in r.ResourceAssignments)
                {
                    aWk = aWk + ra.ActualWork;
                    wk = wk + ra.Work;
                }

                r.Work = new MPPWork(file, wk.Work);
                r.RemainingWork = new MPPWork(file, wk.Work - aWk.Work);
                r.RegularWork = new MPPWork(file, wk.Work);
            }
        }



    }


    private void process_212_CCommandBar(MPPFile file, DirectoryEntry projectDir)
    {
    }

    /// <summary>
    /// Finds the default filter from the first fixed record that has a positive byte 128. It then
    /// splits each var block into sub-blocks, each with a 12-byte header of size, id and loop,
    /// starting at byte 16. From those it takes the visible item list and the view name. Any
    /// exception ends the method, leaving whatever was set up to that point.
    /// </summary>
    private void process_212_CEdl(MPPFile file, DirectoryEntry projectDir)
    {
        //Extract the default filter and view settings
        try
        {
            DirectoryEntry dir;
            byte[] data;
            byte[] array;
            int j;
            int matches = 0;
            Var2Data var;
            VarMeta meta;
            int offset;
            int size;
            int id;
            int loop;
            SortedList aList;
            // Stays -2 when no record supplies a positive default filter byte.
            int filterid = -2;

            dir = (DirectoryEntry)projectDir.getEntry("CEdl");
            meta = new VarMeta(new DocumentInputStream((DocumentEntry)dir.getEntry("VarMeta")), 12);
            var = new Var2Data(meta, new DocumentInputStream((DocumentEntry)dir.getEntry("Var2Data")));

            FixedMeta fm = new FixedMeta(new DocumentInputStream((DocumentEntry)dir.getEntry("FixedMeta")), 10, true);
            FixedData d = new FixedData(fm, new DocumentInputStream((DocumentEntry)dir.getEntry("FixedData")));

            bool fixFilterString = false;
            bool found = false;
            for (matches = 0; matches < d.ItemCount; matches++)
            {
                data = d.getByteArrayValue(matches);
                // A length above 129 ensures byte 128 exists. The first positive value wins.
                if (data.Length > 129)
                {
                    int defaultFilterId = MPPUtility.getByte(data, 128);
                    if (defaultFilterId > 0)
                    {
                        filterid = defaultFilterId;
                        fixFilterString = true;
                        break;
                    }
                }
            }

            foreach (Filter filter in file.Filters)
            {
                if (filterid == filter.ID)
                {
                    file.DefaultFilterName = filter.Name;
                    // found is true only when a default filter came from the records and that
                    // filter has no rows. It later allows the visible item list to be cleared for
                    // a known view.
                    found = fixFilterString && filter.Rows.Count == 0;
                    break;
                }
            }

            // After the loop, NAME holds the name from the last var block that carried sub-block
            // 641728536.
            string NAME = "";
            for (j = 0; j < var.m_map.Count; j++)
            {

                data = (byte[])var.m_map.GetByIndex(j);
                aList = new SortedList();
                offset = 16;
                // The loop runs while more than 12 bytes remain after offset, enough for one
                // header.
                while (offset < data.Length - 12)
                {
                    size = MPPUtility.getInt(data, offset);
                    id = MPPUtility.getInt(data, offset + 4);
                    loop = MPPUtility.getInt(data, offset + 8);

                    // The size is rounded up to even, and the 12 header bytes are then added. For
                    // example, size 7 becomes 8 and then 20, so the next sub-block starts 20 bytes
                    // later. A sub-block that would run past the end stops the scan.
                    if ((size % 2) == 1)
                    {
                        size++;
                    }

                    size += 12;
                    if ((offset + size) > data.Length)
                    {
                        break;
                    }
                    array = new byte[size];
                    Array.Copy(data, offset, array, 0, size);
                    offset = offset + size;
                    // When an id repeats within a block, the first copy is kept.
                    if (!aList.Contains(id))
                        aList.Add(id, array);
                }

                // The sub-block's first int is a total size. After a 12-byte header come 4-byte
                // ints, (size - 12) / 4 of them. For example, size 28 gives 4 items at bytes 12,
                // 16, 20 and 24. Each matching block replaces the list, so the last one wins.
                if (aList.Contains(641728565))
                {
                    file.DefaultVisibleItems = new ArrayList();
                    array = (byte[])aList[641728565];
                    int offsetSize = MPPUtility.getInt(array);
                    int count = (offsetSize - 12) / 4;

                    if (array.Length >= offsetSize)
                    {
                        if (count > 0)
                        {
                            for (matches = 0; matches < count; matches++)
                                file.DefaultVisibleItems.Add(MPPUtility.getInt(array, 12 + (matches * 4)));
                        }
                    }
                }

                if (aList.Contains(641728536))
                {
                    array = (byte[])aList[641728536];

                    // The name starts at byte 12, and ampersands are stripped by RemoveAmp.
                    NAME = MPPUtility.RemoveAmp(MPPUtility.getUnicodeString(array, 12));
                    if (found)
                    {
                        if (file.Views.ContainsKey(NAME))
                        {
                            file.DefaultVisibleItems = null;
                        }
                    }
                }
            }

            // An empty default view name takes the last name read. The visible item list is
            // dropped whenever the default view name differs from that name.
            if (file.DefaultViewName == string.Empty) file.DefaultViewName = NAME;
            if (file.DefaultViewName != NAME) file.DefaultVisibleItems = null;
        }
        catch (Exception e)
        {
            //  ignore
        }
    }

    /// <summary>
    /// Works in two passes. First, fixed records create Filter objects keyed by ID. Second, var
    /// blocks keyed by the same ID supply the type string and criteria rows. Only filters whose var
    /// block names "tasks" or "resources" are added to the file, so a filter with no such block is
    /// dropped.
    /// </summary>
    private void process_212_CFilter(MPPFile file, DirectoryEntry projectDir)
    {
        DirectoryEntry dir;
        byte[] data;
        byte[] array;
        int j;
        int matches = 0;
        int offset;
        int size;
        int name;
        Filter filter;
        var filterList = new Hashtable();

        dir = (DirectoryEntry)projectDir.getEntry("CFilter");
        var fm = new FixedMeta(new DocumentInputStream((DocumentEntry)dir.getEntry("FixedMeta")), 10);
        var d = new FixedData(230, new DocumentInputStream((DocumentEntry)dir.getEntry("FixedData")));
        var meta = new VarMeta(new DocumentInputStream((DocumentEntry)dir.getEntry("VarMeta")), 12);
        var var = new Var2Data(meta, new DocumentInputStream((DocumentEntry)dir.getEntry("Var2Data")));

        for (matches = 0; matches < d.ItemCount; matches++)
        {
            data = d.getByteArrayValue(matches);
            array = fm.getByteArrayValue(matches);

            if (array == null)
            {
                continue;
            }

            // A record needs at least 110 bytes. Its FixedMeta byte 8 must have all bits of 23
            // set, and its name must be non-empty. All bits of 31 also mark it ShowInMenu: 0x1F
            // gives both, while 0x17 gives a filter that is not shown in the menu.
            if (data.Length >= 110)
            {
                if ((array[8] & 23) == 23)
                {
                    filter = new Filter();
                    filter.ID = MPPUtility.getShort(data, 0);
                    filter.Name = MPPUtility.RemoveAmp(MPPUtility.getUnicodeString(data, 4));
                    if (filter.Name == "")
                        continue;

                    filter.ShowInMenu = ((array[8] & 31) == 31);

                    // When a filter ID repeats, the first record is kept.
                    if (!filterList.Contains(filter.ID))
                    {
                        filterList.Add(filter.ID, filter);
                    }

                }
            }
        }
        // The block layout is a 20-byte header with the row count at byte 14, then count rows of
        // 80 bytes, then a string area. The type name is the first string in that area. For
        // example, count 3 puts rows at 20, 100 and 180 and the string area at 260.
        offset = 20;
        size = 80;
        for (j = 0; j < var.m_map.Count; j++)
        {
            data = (byte[])var.m_map.GetByIndex(j);

            int key = MPPUtility.getShort(data, 0);
            filter = (Filter)filterList[key];
            if (filter == null)
            {
                continue;
            }

            int count = MPPUtility.getShort(data, 14);
            // The long arithmetic keeps count * size from overflowing int. A negative count, or
            // rows that run past the block, skips it.
            if (count < 0 || offset + (long)count * size > data.Length)
            {
                continue;
            }

            string NAME = MPPUtility.getUnicodeString(data, offset + count * size);

            ClassType ct = NAME == "tasks" ? ClassType.TASK :
                NAME == "resources" ? ClassType.RESOURCE :
                ClassType.NONE;

            if (ct == ClassType.NONE) continue;

            filter.Type = ct;
            // The filter is added before its rows are parsed, and the rows below are filled into
            // this same object.
            file.addFilter(filter);

            Filter.Row row = null;
            Filter.ColumnTypes cType = Filter.ColumnTypes.NONE;
            // Each row's first short classifies it, and later checks override earlier ones. Key 39
            // sets ShowSummaryRows but leaves the type NONE. Keys of 1000 and above are tests. Key
            // 7 uses a sub-key at byte 20, where 3 means a field name and 4 means values. Keys 25
            // to 28 are AND/OR rows.
            for (int loop = 0; loop < count; loop++)
            {
                key = MPPUtility.getShort(data, offset + loop * size);
                cType = Filter.ColumnTypes.NONE;

                if (key == 39)
                {
                    filter.ShowSummaryRows = true;
                }

                if (key >= 1000)
                {
                    cType = Filter.ColumnTypes.TEST;
                }

                if (key == 7)
                {
                    int subKey = MPPUtility.getShort(data, offset + (loop * size) + 20);
                    if (subKey == 3)
                    {
                        cType = Filter.ColumnTypes.FIELD_NAME;
                    }
                    if (subKey == 4)
                    {
                        cType = Filter.ColumnTypes.VALUES;
                    }
                }

                if ((key >= 25) && (key <= 28))
                {
                    cType = Filter.ColumnTypes.AND_OR;
                }

                if ((key >= 0) && (key <= 1))
                {
                    // Keys 0 and 1 become value rows. The value type is 1 minus the byte at +64,
                    // so byte 0 gives 1 and byte 1 gives 0.
                    key = 1 - MPPUtility.getByte(data, offset + (loop * size) + 64);
                    cType = Filter.ColumnTypes.VALUES;
                }

                switch (cType)
                {
                    // Each AND/OR key opens a new row and stores the key itself, 25 to 28, as its
                    // AndOr value.
                    case Filter.ColumnTypes.AND_OR:
                        {
                            row = new Filter.Row();
                            filter.Rows.Add(row);
                            row.AndOr = (Filter.AndOrTypes)key;
                            break;
                        }

                    case Filter.ColumnTypes.TEST:
                        {
                            // A new row is started when there is no current row, when the row
                            // already has a test, when its AndOr is zero or GROUP_AND, or when it
                            // is GROUP_OR. Otherwise the test joins the row that an AND/OR key
                            // just opened.
                            if (!(row != null && row.Test == 0 && row.AndOr != 0
                                 && (row.AndOr != Filter.AndOrTypes.GROUP_AND))
                                 ||
                                 (row.AndOr == Filter.AndOrTypes.GROUP_OR))
                            {
                                row = new Filter.Row();
                                filter.Rows.Add(row);
                            }

                            row.Test = (Filter.TestTypes)key;
                            break;
                        }

                    // FIELD_NAME and VALUES rows attach to the current row, reading the field ID
                    // as a short at +40.
                    case Filter.ColumnTypes.FIELD_NAME:
                        {
                            row.FieldID = MPPUtility.getShort(data, offset + loop * size + 40);
                            break;
                        }

                    case Filter.ColumnTypes.VALUES:
                        {
                            var val = new FilterValue();
                            row.Values.Add(val);
                            val.ValueType = (FilterValue.ValueTypes)key;
                            switch (val.ValueType)
                            {
                                case FilterValue.ValueTypes.READ:
                                    {
                                        // A READ value keeps prompt text from the string area at
                                        // the offset stored at +72, takes its data type from +40,
                                        // and marks the filter as requesting values.
                                        int dataOffset = MPPUtility.getShort(data, offset + loop * size + 72);
                                        val.Text = MPPUtility.getUnicodeString(data, offset + count * size + dataOffset);
                                        val.DataType = (FilterValue.DataTypes)MPPUtility.getShort(data, offset + loop * size + 40);
                                        filter.RequestValues = true;
                                        break;
                                    }

                                case FilterValue.ValueTypes.FIELD:
                                    {
                                        val.Value = MPPUtility.getShort(data, offset + loop * size + 40);
                                        break;
                                    }

                                case FilterValue.ValueTypes.VALUE:
                                    {
                                        // Each value reads its data type at +40 and its value at
                                        // +32 in a width set by that type. Dates and times are
                                        // read at +34 instead.
                                        val.DataType = (FilterValue.DataTypes)MPPUtility.getShort(data, offset + loop * size + 40);
                                        switch (val.DataType)
                                        {
                                            case FilterValue.DataTypes.BOOL:
                                                {
                                                    val.Value = MPPUtility.getByte(data, offset + loop * size + 32);
                                                    break;
                                                }

                                            case FilterValue.DataTypes.COST:
                                                {
                                                    val.Value = MPPUtility.getDouble(data, offset + loop * size + 32);
                                                    break;
                                                }

                                            case FilterValue.DataTypes.DATE:
                                            case FilterValue.DataTypes.TIME:
                                                {
                                                    val.Value = MPPUtility.getDate(data, offset + loop * size + 34);
                                                    break;
                                                }

                                            case FilterValue.DataTypes.WORK:
                                                {
                                                    // Work values are floored, so 480.75 becomes 480.
                                                    val.Value = Math.Floor(MPPUtility.getDouble(data, offset + loop * size + 32));
                                                    break;
                                                }

                                            case FilterValue.DataTypes.DURATION:
                                                {
                                                    val.Value = MPPUtility.getInt(data, offset + loop * size + 32);
                                                    break;
                                                }

                                            case FilterValue.DataTypes.ENUMERATION:
                                            case FilterValue.DataTypes.SHORT:
                                            case FilterValue.DataTypes.PERCENT:
                                                {
                                                    val.Value = MPPUtility.getShort(data, offset + loop * size + 32);
                                                    break;
                                                }

                                            case FilterValue.DataTypes.STRING:
                                                {
                                                    int dataOffset = MPPUtility.getShort(data, offset + loop * size + 68);
                                                    // A string offset of 65535 means no text, and the
                                                    // value becomes an empty string.
                                                    if (dataOffset != 65535)
                                                    {
                                                        val.Value = MPPUtility.getUnicodeString(data, offset + count * size + dataOffset);
                                                    }
                                                    else
                                                    {
                                                        val.Value = "";
                                                    }
                                                    break;
                                                }

                                            default:
                                                {
                                                    val.Value = MPPUtility.getShort(data, offset + loop * size + 32);
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                            }
                            break;
                        }
                }
            }

            // Each DEFAULT row inherits the AND or OR of the row before it. Because current takes
            // the inherited value, the chain carries on: OR, DEFAULT, DEFAULT becomes OR, OR, OR.
            // Any other type stops the chain.
            Filter.AndOrTypes previous = Filter.AndOrTypes.DEFAULT;
            Filter.AndOrTypes current = Filter.AndOrTypes.DEFAULT;
            for (int loop = 0; loop < filter.Rows.Count; loop++)
            {
                current = ((Filter.Row)filter.Rows[loop]).AndOr;
                if (current == Filter.AndOrTypes.DEFAULT
                    && (previous == Filter.AndOrTypes.AND
                    || previous == Filter.AndOrTypes.OR))
                {
                    ((Filter.Row)filter.Rows[loop]).AndOr = previous;
                    current = previous;
                }
                previous = current;
            }
        }
    }

    /// <summary>
    /// Uses the same first pass as filters, and additionally reads the group's ClassType from byte
    /// 108. Each var block holds an 8-byte header and then 48-byte entries. The count is the
    /// smaller of byte 6 and the number of entries that fit. For example, a 104-byte block has room
    /// for two entries, so byte 6 = 5 still yields 2.
    /// </summary>
    private void process_212_CGrouping(MPPFile file, DirectoryEntry projectDir)
    {
        DirectoryEntry dir;
        byte[] data;
        byte[] array;
        int j;
        int matches = 0;
        int offset,
            size,
            name,
            font,
            style,
            color;
        Group group;
        var groupList = new Hashtable();

        dir = (DirectoryEntry)projectDir.getEntry("CGrouping");
        var fm = new FixedMeta(new DocumentInputStream((DocumentEntry)dir.getEntry("FixedMeta")), 10);
        var d = new FixedData(230, new DocumentInputStream((DocumentEntry)dir.getEntry("FixedData")));
        var meta = new VarMeta(new DocumentInputStream((DocumentEntry)dir.getEntry("VarMeta")), 12);
        var var = new Var2Data(meta, new DocumentInputStream((DocumentEntry)dir.getEntry("Var2Data")));

        for (matches = 0; matches < d.ItemCount; matches++)
        {
            data = d.getByteArrayValue(matches);
            array = fm.getByteArrayValue(matches);

            if (array == null)
            {
                continue;
            }

            if (data.Length >= 110)
            {
                if ((array[8] & 23) == 23)
                {
                    group = new Group();
                    group.ID = MPPUtility.getShort(data, 0);
                    group.Name = MPPUtility.RemoveAmp(MPPUtility.getUnicodeString(data, 4));
                    if (group.Name == "")
                        continue;

                    group.ShowInMenu = ((array[8] & 31) == 31);
                    group.Type = (ClassType)data[108];


                    if (!groupList.Contains(group.ID))
                    {
                        groupList.Add(group.ID, group);
                    }
                }
            }
        }
        offset = 8;
        size = 48;
        for (j = 0; j < var.m_map.Count; j++)
        {
            data = (byte[])var.m_map.GetByIndex(j);
            // A block whose length after the header is not a whole number of 48-byte entries is
            // skipped entirely.
            if (((data.Length - offset) % size) != 0)
            {
                continue;
            }

            int key = MPPUtility.getShort(data, 0);
            group = (Group)groupList[key];
            if (group == null)
            {
                continue;
            }

            // In the header, byte 4 set to 1 means show summary tasks, and byte 7 set to 1 means
            // group assignments.
            group.ShowSummaryTasks = (MPPUtility.getByte(data, 4) == 1);
            group.GroupAssignments = (MPPUtility.getByte(data, 7) == 1);
            int count = Math.Min(MPPUtility.getByte(data, 6), (data.Length - offset) / size);
            file.addGroup(group);

            for (int loop = 0; loop < count; loop++)
            {
                Group.GroupBy cb = new Group.GroupBy();
                // The field is read at +0, the order flag is read as a short at +4 where 1 sets
                // true, and the field type is read as a short at +5.
                cb.FieldName = MPPUtility.getShort(data, offset + loop * size);
                cb.FieldType = MPPUtility.getShort(data, offset + loop * size + 5);
                cb.Order = (MPPUtility.getShort(data, offset + loop * size + 4) == 1);
                cb.CellBackground = MPPUtility.getShort(data, offset + loop * size + 12);
                // The pattern keeps only the low four bits of the short at +13.
                cb.Pattern = MPPUtility.getShort(data, offset + loop * size + 13) & 0x0f;

                cb.Style = new TextStyle();
                font = MPPUtility.getByte(data, offset + loop * size + 8);
                style = MPPUtility.getByte(data, offset + loop * size + 9);
                color = (int)MPPUtility.getByte(data, offset + loop * size + 10);

                // The style byte's bits are 0x01 bold, 0x02 italic and 0x04 underline, so style 5
                // gives bold and underline.
                cb.Style.Bold = ((style & 0x01) != 0);
                cb.Style.Italic = ((style & 0x02) != 0);
                cb.Style.Underline = ((style & 0x04) != 0);
                cb.Style.color = color;

                // The font byte indexes file.MPPFonts. An unknown index leaves the font name and
                // size unset.
                if (file.MPPFonts.ContainsKey(font))
                {
                    cb.Style.FontName = ((MPPFont)file.MPPFonts[font]).Name;
                    cb.Style.FontSize = ((MPPFont)file.MPPFonts[font]).Size;
                }

                cb.Interval = new Group.GroupInterval();
                // Each entry's interval takes GroupOn from byte 14, StartAt from an int at +24 and
                // Interval from an int at +40.
                cb.Interval.GroupOn = (Group.GroupOn)MPPUtility.getByte(data, offset + loop * size + 14);
                int opt1 = MPPUtility.getByte(data, offset + loop * size + 16);
                int opt2 = MPPUtility.getByte(data, offset + loop * size + 32);
                cb.Interval.StartAt = MPPUtility.getInt(data, offset + loop * size + 24);
                cb.Interval.Interval = MPPUtility.getInt(data, offset + loop * size + 40);
                group.Rows.Add(cb);
            }
        }
    }

    private void process_212_CMap(MPPFile file, DirectoryEntry projectDir)
    {
    }

    /// <summary>
    /// Each fixed record that has at least 134 bytes and a FixedMeta entry gives a key at byte 0
    /// and a report name at byte 4. The key's var block of type 6 holds the query name at byte 140.
    /// The list is keyed by report name, and SortedList.Add throws on a repeated name. Any
    /// exception ends the read before Reports is assigned.
    /// </summary>
    private void process_212_CReport(MPPFile file, DirectoryEntry projectDir)
    {
        //Read Reports list
        try
        {
            DirectoryEntry dir;
            byte[] data;
            byte[] array;
            int j;
            int matches = 0;
            Var2Data var;
            VarMeta meta;
            SortedList aList = new SortedList();

            dir = (DirectoryEntry)projectDir.getEntry("CReport");
            meta = new VarMeta(new DocumentInputStream((DocumentEntry)dir.getEntry("VarMeta")), 12);
            var = new Var2Data(meta, new DocumentInputStream((DocumentEntry)dir.getEntry("Var2Data")));

            FixedMeta fm = new FixedMeta(new DocumentInputStream((DocumentEntry)dir.getEntry("FixedMeta")), 10, true);
            FixedData d = new FixedData(fm, new DocumentInputStream((DocumentEntry)dir.getEntry("FixedData")));

            for (matches = 0; matches < d.ItemCount; matches++)
            {
                data = d.getByteArrayValue(matches);
                array = fm.getByteArrayValue(matches);
                if (array == null)
                {
                    continue;
                }

                if (data.Length >= 134)
                {
                    int key = MPPUtility.getShort(data, 0);
                    var reportName = MPPUtility.RemoveAmp(MPPUtility.getUnicodeString(data, 4));

                    array = var.getArray(key, 6);
                    string queryName = MPPUtility.getUnicodeString(array, 140);

                    aList.Add(reportName, queryName);
                }
            }

            // The sorted list is stored on mFile, not on the file argument.
            mFile.Reports = aList;
        }
        catch (Exception e)
        {
        }
    }

}
