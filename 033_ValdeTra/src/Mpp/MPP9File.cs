/*
 * Reads an MPP9 project out of a compound-document directory tree into the parent MPPFile model.
 * process drives the whole load: it opens the project directory beneath root and loads the
 * outline-code and task tables as paired meta/data streams. It indexes the task blocks with
 * createTaskMap and copies the resulting keys through processGetTaskUniqueList. It then calls the
 * property, calendar, resource, task, constraint, assignment and follow-up steps in a fixed order,
 * raising load progress between them. createTaskMap skips flagged and duplicate blocks and unmasks
 * XOR-masked records in place, recording the last mask in Mask, while the constant and readonly
 * fields supply the byte offsets and keys the processing methods read by.
 */
using ValdeTra.poifs.filesystem;
using ValdeTra.Support.Collections;

using ValdeTra.Mpp;
using System;

using System.Linq;

using ValdeTra.Support;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// This class encapsulates all of the logic required to extract data from a
    /// Microsoft Project MPP9 file.
    /// </summary>
    internal partial class MPP9File
    {

        /// <summary>
        ///  Constructor.
        /// </summary>
        /// <param name="mFile">parent file</param>
        internal MPP9File(MPPFile mFile)
        {
            // Built with the CultureInfo constructor rather than taken as a cached read-only
            // instance, so its DateTimeFormat can be changed; the next line sets a month/day/year
            // short date pattern on this instance whatever the machine's own settings are.
            en = new System.Globalization.CultureInfo("en-us");
            en.DateTimeFormat.ShortDatePattern = "MM/dd/yyyy";
            // process reads IsGlobal and IsDashboardProject from this stored parent, while
            // everything it fills goes into its own file argument.
            this.mFile = mFile;
        }


        /// <summary>
        ///  Entry point used to trigger the process of extracting data from the
        ///  file into the MPX data structures.
        /// </summary>
        /// <param name="file">MPX file data structure to be populated</param>
        /// <param name="root">POI file system directory containing the Microsoft
        /// Project data</param>
        internal void process(MPPFile file, DirectoryEntry root)
        {
            // Receives every task key that passes the size test in processGetTaskUniqueList, with
            // null values, and is handed filled to processPropertyData; timephasedResourceMap
            // stays empty here until reprocessTaskData receives it at the end.
            SortedList timephasedCommitMap = new SortedList();
            SortedList timephasedResourceMap = new SortedList();

            // Progress rises through 2, 4, 5, 7, 10, 20, 35, 40, 55 and 75; the 40 step is only
            // raised when constraints are processed.
            file.RaiseLoadProgressChanged(2);
            // The entry name, leading spaces included, must match exactly; if the entry found is
            // not a directory the cast throws InvalidCastException.
            DirectoryEntry projectDir = (DirectoryEntry)root.getEntry("   19");

            file.RaiseLoadProgressChanged(4);
            // Each table is read as four streams in a set order: VarMeta before the Var2Data built
            // from it, and FixedMeta before the FixedData built from it. The outline-code table
            // comes first because its Var2Data is passed later to both resource and task
            // processing. The second FixedMeta argument differs per table, 10 here and 47 for
            // tasks.
            DirectoryEntry outlineCodeDir = (DirectoryEntry)projectDir.getEntry("TBkndOutlCode");
            VarMeta outlineCodeVarMeta = new VarMeta(new DocumentInputStream((DocumentEntry)outlineCodeDir.getEntry("VarMeta")));
            Var2Data outlineCodeVarData = new Var2Data(outlineCodeVarMeta, new DocumentInputStream((DocumentEntry)outlineCodeDir.getEntry("Var2Data")));
            FixedMeta outlineCodeFixedMeta = new FixedMeta(new DocumentInputStream((DocumentEntry)outlineCodeDir.getEntry("FixedMeta")), 10);
            FixedData outlineCodeFixedData = new FixedData(outlineCodeFixedMeta, new DocumentInputStream((DocumentEntry)outlineCodeDir.getEntry("FixedData")));
            // Fills mFile.Outline_Code before any resource or task is read.
            processOutlineCode(outlineCodeFixedMeta, outlineCodeFixedData, outlineCodeVarMeta, outlineCodeVarData);
            // Shared by calendar and resource processing, in that order.
            SortedList timephasedFinishMap = new SortedList();

            DirectoryEntry tableDir = (DirectoryEntry)projectDir.getEntry("TBkndTask");
            VarMeta taskVarMeta = new VarMeta(new DocumentInputStream((DocumentEntry)tableDir.getEntry("VarMeta")));
            Var2Data taskVarData = new Var2Data(taskVarMeta, new DocumentInputStream((DocumentEntry)tableDir.getEntry("Var2Data")));
            FixedMeta taskFixedMeta = new FixedMeta(new DocumentInputStream((DocumentEntry)tableDir.getEntry("FixedMeta")), 47);
            FixedData taskFixedData = new FixedData(taskFixedMeta, new DocumentInputStream((DocumentEntry)tableDir.getEntry("FixedData")));
            // Sort the fixed data by ID, and note where each ID is. By having this
            //  mapping, we can ignore all the junk IDs at the end of the fixed data
            SortedList taskMap = createTaskMap(taskFixedMeta, taskFixedData);

            file.RaiseLoadProgressChanged(5);
            // Build up the list of unique ids
            //  (This is what tasks have assignments and the like)
            processGetTaskUniqueList(file, timephasedCommitMap, taskFixedMeta, taskFixedData, taskMap);

            // Runs only after the unique task keys are in timephasedCommitMap.
            processPropertyData(file, projectDir, timephasedCommitMap);

            file.RaiseLoadProgressChanged(7);
            // Calendars load before resources, which receive the same timephasedFinishMap.
            processCalendarData(file, projectDir, timephasedFinishMap);

            file.RaiseLoadProgressChanged(10);
            processResourceData(file, projectDir, outlineCodeVarData, timephasedFinishMap);
            // Resources are sorted with ResourceComparer once all are loaded, so the list is
            // already in that order when processTaskData runs.
            file.AllResources.Sort(new ResourceComparer());

            file.RaiseLoadProgressChanged(20);
            // Takes the task streams and the taskMap built above, plus the outline-code var data.
            processTaskData(file, outlineCodeVarData, taskVarData, taskFixedMeta, taskFixedData, taskMap);

            file.RaiseLoadProgressChanged(35);
            // Global parent files skip constraint processing and the 40 percent report.
            if (!mFile.IsGlobal)
            {
                processConstraintData(file, projectDir);
                file.RaiseLoadProgressChanged(40);
            }

            processAssignmentData(file, projectDir);

            file.RaiseLoadProgressChanged(55);
            // Resource-pool files get a second assignment pass and a resource work recalculation,
            // after the ordinary assignment data.
            if (file.IsResourcePool)
            {
                processAssignmentRPData(file, projectDir);
                reprocessResourceRPWork(file);
            }

            // IsStandard is read from the MPPFile type, not from file; process_29 receives root
            // rather than the project directory.
            if (!MPPFile.IsStandard && !mFile.IsDashboardProject)
            {
                process_29(file, root);
            }

            // Runs last, after assignments and any resource-pool steps.
            reprocessTaskData(file, timephasedResourceMap);

            file.RaiseLoadProgressChanged(75);
        }


        /// <summary>
        /// Fills the parent's outline-code tables in two passes. The first maps each unique id
        /// listed in the VarMeta to its var-data bytes stored under key OUTLINECODE_DATA. The
        /// second decodes each fixed record into a definition: Row from bytes 0-3, Item from 4-7,
        /// Parent from 8-11 and Level from a 16-bit value at bytes 16-17, leaving 12-15 unread.
        /// </summary>
        private void processOutlineCode(FixedMeta mOutlineCodeFixedMeta, FixedData mOutlineCodeFixedData, VarMeta mOutlineCodeVarMeta, Var2Data mOutlineCodeVarData)
        {
            int[] idList = mOutlineCodeVarMeta.UniqueIdentifiers;
            int i;
            byte[] headerData;
            OutlineCode.OutlineDefinition item;

            for (i = 0; i < idList.Length; i++)
            {
                int id = idList[i];
                headerData = mOutlineCodeVarData.getByteArray(id, OUTLINECODE_DATA);
                mFile.Outline_Code.LookupTableValues.Add(id, headerData);

            }

            for (i = 0; i < mOutlineCodeFixedData.ItemCount; i++)
            {
                headerData = mOutlineCodeFixedData.getByteArrayValue(i);
                // Records exactly 8 bytes long are skipped; a record of any other length is
                // decoded as a definition.
                if (headerData.Length == 8) continue;
                item = new OutlineCode.OutlineDefinition
                {
                    Row = MPPUtility.getInt(headerData, 0),
                    Item = MPPUtility.getInt(headerData, 4),
                    Parent = MPPUtility.getInt(headerData, 8),
                    Level = MPPUtility.getShort(headerData, 16)
                };
                // Indexed by Item, not Row, so lookups go by item number.
                mFile.Outline_Code.LookupTable.Add(item.Item, item);
            }
        }

        /// <summary>
        ///  This method trawls through all of the given input blocks and collects
        ///  the set of unique IDs that exist.
        /// </summary>
        /// <param name="mFile">parent file</param>
        /// <param name="mTUID">receives the unique ids</param>
        /// <param name="mTaskFixedMeta">FixedMeta block</param>
        /// <param name="mTaskFixedData">FixedData block</param>
        /// <param name="mTaskMap">task map</param>
        private void processGetTaskUniqueList(MPPFile mFile, SortedList mTUID, FixedMeta mTaskFixedMeta, FixedData mTaskFixedData, ValdeTra.Support.Collections.SortedList mTaskMap)
        {
            // Local aliases only; the loop below reads through them.
            FixedMeta taskFixedMeta = mTaskFixedMeta;
            FixedData taskFixedData = mTaskFixedData;
            ValdeTra.Support.Collections.SortedList taskMap = mTaskMap;
            int uniqueID, offset;
            byte[] data, metaData;

            // Walks taskMap by position: GetKey gives the task key at that position, and the
            // indexer returns the fixed-data block index that createTaskMap stored for that key.
            for (int loop = 0; loop < taskMap.Count; loop++)
            {
                uniqueID = (int)taskMap.GetKey(loop);
                offset = (int)taskMap[uniqueID];
                data = taskFixedData.getByteArrayValue(offset);
                metaData = taskFixedMeta.getByteArrayValue(offset);

                // Check size
                if (data.Length < MINIMUM_EXPECTED_TASK_SIZE && data.Length < 8)
                {
                    // Invalid record
                    continue;
                }

                // Records reaching here are at least 8 bytes long, since the earlier test needs
                // both limits to hold before it skips; a 100-byte record is therefore kept. The
                // ContainsKey guard keeps Add from running twice for one key, and the values stay
                // null, so only the keys carry information.
                if (!mTUID.ContainsKey(uniqueID))
                    mTUID.Add(uniqueID, null);
            }
        }

        /// <summary>
        /// Builds a map from each task key, the int at byte 0 of a fixed record, to the index of
        /// the first block holding it. Blocks with metadata that is missing or shorter than 4
        /// bytes, or with header bit 0x02 set, are skipped. The first data record that is null or
        /// shorter than 8 bytes ends the scan. Negative keys are dropped too.
        /// </summary>
        private SortedList createTaskMap(FixedMeta taskFixedMeta, FixedData taskFixedData)
        {
            SortedList taskMap = new SortedList();
            SortedList emptyTasks = new SortedList();

            // The loop bound comes from the meta item count, and data items are fetched by the
            // same index.
            int items = taskFixedMeta.ItemCount;
            byte[] data;
            byte[] metaData;
            int key, offset, metaHeader;

            // List of blocks that relate to empty or deleted tasks
            // We use this to ignore the duplicate UID 0 and ID 0
            // records near the end of the file.

            // Add all the real tasks
            for (int loop = 0; loop < items; loop++)
            {
                data = taskFixedData.getByteArrayValue(loop);
                metaData = taskFixedMeta.getByteArrayValue(loop);
                if (metaData == null || metaData.Length < 4) continue;

                // check for the deleted task flag
                metaHeader = MPPUtility.getInt(metaData, 0);

                // And move on if this is an empty task
                if ((metaHeader & 0x02) != 0) continue;

                // break, not continue: this block and every block after it are left out of the
                // map.
                if (data == null || data.Length < 8) break;

                // Fix the data
                if (data[0x07] != 0x00)
                {
                    // A nonzero byte 7 marks a masked record. Example: if byte 7 is 0x5A, every
                    // byte is XORed with 0x5A, which turns byte 7 itself into 0x00 before the two
                    // ints below are read.
                    byte mask = (byte) (0xFF & data[0x07]);
                    // Mask keeps the last mask applied across the whole table.
                    Mask = mask;
                    // The array returned for this block is rewritten in place.
                    for (int i = 0; i < data.Length; i++)
                        data[i] ^= mask;
                }

                // Grab the ID and unique ID of the task
                key = MPPUtility.getInt(data, 0x00);
                // The second int, at byte 4, is the value the emptyTasks check below deduplicates.
                offset = MPPUtility.getInt(data, 0x04);

                // Only blocks with header bit 0x04 clear take part: the first such block for a
                // given byte-4 value is noted with its index, and any later one with the same
                // value is skipped before its key is looked at. Blocks with the bit set bypass
                // this check.
                if ((metaHeader & 0x04) == 0)
                {
                    if (!emptyTasks.ContainsKey(offset))
                        emptyTasks.Add(offset, loop);
                    else continue;
                }

                // Negative keys are never mapped.
                if (key < 0) continue;
                // When two kept blocks share a key, the earlier block index wins.
                if (!taskMap.ContainsKey(key))
                    taskMap.Add(key, loop);

            }

            // Keys with no surviving block are absent; a table with no items yields an empty map.
            return taskMap;
        }

        /// <summary>
        /// The parent passed to the constructor; process consults its IsGlobal and
        /// IsDashboardProject, and processOutlineCode writes into its Outline_Code.
        /// </summary>
        internal MPPFile mFile;
        /// <summary>
        /// Culture with the month/day/year short date pattern set in the constructor.
        /// </summary>
        private System.Globalization.CultureInfo en;

        // Assignment field data block block offsets
        private const int ASSIGNMENT_UNIQUEID = 0x00;
        /// <summary>
        /// Byte offsets within an assignment fixed record, in mixed hex and decimal. START 12
        /// (0x0C), FINISH 16 (0x10) and RESUME_DATE 0x14 (20) are consecutive 4-byte slots, as are
        /// BASELINE_START 36 (0x24), BASELINE_FINISH 40 (0x28) and STOP_DATE 0x2c (44). UNITS, WORK
        /// and ACTUAL_WORK sit 8 bytes apart at 0x36, 0x3e and 0x46.
        /// </summary>
        private const int ASSIGNMENT_TASK_UNIQUEID = 0x04;
        private const int ASSIGNMENT_RESOURCE_UNIQUEID = 0x08;
        private const int ASSIGNMENT_START = 12;
        private const int ASSIGNMENT_FINISH = 16;
        private const int ASSIGNMENT_RESUME_DATE = 0x14;
        private const int ASSIGNMENT_STOP_DATE = 0x2c;
        private const int ASSIGNMENT_UNITS = 0x36;
        private const int ASSIGNMENT_WORK = 0x3e;
        private const int ASSIGNMENT_ACTUAL_WORK = 0x46;
        private const int ASSIGNMENT_COST = 0x66;
        private const int ASSIGNMENT_ACTUAL_COST = 0x6e;
        private const int ASSIGNMENT_BASELINE_COST = 0x7e;
        private const int ASSIGNMENT_BASELINE_WORK = 0x5e;
        private const int ASSIGNMENT_BASELINE_START = 36;
        private const int ASSIGNMENT_BASELINE_FINISH = 40;
        // Assignment var data

        private const int ASSIGNMENT_DATA_PAST_KEY = 0x09;
        private const int ASSIGNMENT_DATA_REMAINING_KEY = 0x07;
        private const int ASSIGNMENT_DATA_CREATED_KEY = 0x8a;

        private const int ASSIGNMENT_RTF_NOTES_KEY = 0x06;

        // Constants
        private const int DURATION_CONFIRMED_MASK = 0x20;
        /// <summary>
        /// The record size used in the size check in processGetTaskUniqueList.
        /// </summary>
        private const int MINIMUM_EXPECTED_TASK_SIZE = 264;
        /// <summary>
        /// These keys are readonly instance fields rather than const, and their numbering restarts
        /// per table: CALENDAR_NAME and RESOURCE_NAME are both 1, and CALENDAR_DATA and
        /// TASK_ACTUAL_OVERTIME_WORK are both 3.
        /// </summary>
        private readonly int CALENDAR_NAME = 1;
        private readonly int CALENDAR_DATA = 3;
        private readonly int TASK_ACTUAL_OVERTIME_WORK = 3;
        private readonly int TASK_REMAINING_OVERTIME_WORK = 4;
        private readonly int TASK_OVERTIME_COST = 5;
        private readonly int TASK_ACTUAL_OVERTIME_COST = 6;
        private readonly int TASK_REMAINING_OVERTIME_COST = 7;

        private readonly int TASK_EXTERNAL_UID = 9;
        private readonly int TASK_WBS = 10;
        private readonly int TASK_NAME = 11;
        private readonly int TASK_CONTACT = 12;
        /// <summary>
        /// TEXT1 to TEXT10 run from 14 to 23, so TEXTn is 13 + n.
        /// </summary>
        private readonly int TASK_TEXT1 = 14;
        private readonly int TASK_TEXT2 = 15;
        private readonly int TASK_TEXT3 = 16;
        private readonly int TASK_TEXT4 = 17;
        private readonly int TASK_TEXT5 = 18;
        private readonly int TASK_TEXT6 = 19;
        private readonly int TASK_TEXT7 = 20;
        private readonly int TASK_TEXT8 = 21;
        private readonly int TASK_TEXT9 = 22;
        private readonly int TASK_TEXT10 = 23;
        /// <summary>
        /// Task start and finish keys alternate from 24 to 43, so STARTn is 22 + 2n and FINISHn is
        /// one more; START3 is 28 and FINISH3 is 29.
        /// </summary>
        private readonly int TASK_START1 = 24;
        private readonly int TASK_FINISH1 = 25;
        private readonly int TASK_START2 = 26;
        private readonly int TASK_FINISH2 = 27;
        private readonly int TASK_START3 = 28;
        private readonly int TASK_FINISH3 = 29;
        private readonly int TASK_START4 = 30;
        private readonly int TASK_FINISH4 = 31;
        private readonly int TASK_START5 = 32;
        private readonly int TASK_FINISH5 = 33;
        private readonly int TASK_START6 = 34;
        private readonly int TASK_FINISH6 = 35;
        private readonly int TASK_START7 = 36;
        private readonly int TASK_FINISH7 = 37;
        private readonly int TASK_START8 = 38;
        private readonly int TASK_FINISH8 = 39;
        private readonly int TASK_START9 = 40;
        private readonly int TASK_FINISH9 = 41;
        private readonly int TASK_START10 = 42;
        private readonly int TASK_FINISH10 = 43;
        /// <summary>
        /// NUMBER1 to NUMBER10 run from 45 to 54, and 44 has no name here.
        /// </summary>
        private readonly int TASK_NUMBER1 = 45;
        private readonly int TASK_NUMBER2 = 46;
        private readonly int TASK_NUMBER3 = 47;
        private readonly int TASK_NUMBER4 = 48;
        private readonly int TASK_NUMBER5 = 49;
        private readonly int TASK_NUMBER6 = 50;
        private readonly int TASK_NUMBER7 = 51;
        private readonly int TASK_NUMBER8 = 52;
        private readonly int TASK_NUMBER9 = 53;
        private readonly int TASK_NUMBER10 = 54;
        /// <summary>
        /// Each duration key is followed by its units key: DURATIONn is 53 + 2n and its units key
        /// 54 + 2n, so DURATION4 is 61 with units 62.
        /// </summary>
        private readonly int TASK_DURATION1 = 55;
        private readonly int TASK_DURATION1_UNITS = 56;
        private readonly int TASK_DURATION2 = 57;
        private readonly int TASK_DURATION2_UNITS = 58;
        private readonly int TASK_DURATION3 = 59;
        private readonly int TASK_DURATION3_UNITS = 60;
        private readonly int TASK_DURATION4 = 61;
        private readonly int TASK_DURATION4_UNITS = 62;
        private readonly int TASK_DURATION5 = 63;
        private readonly int TASK_DURATION5_UNITS = 64;
        private readonly int TASK_DURATION6 = 65;
        private readonly int TASK_DURATION6_UNITS = 66;
        private readonly int TASK_DURATION7 = 67;
        private readonly int TASK_DURATION7_UNITS = 68;
        private readonly int TASK_DURATION8 = 69;
        private readonly int TASK_DURATION8_UNITS = 70;
        private readonly int TASK_DURATION9 = 71;
        private readonly int TASK_DURATION9_UNITS = 72;
        private readonly int TASK_DURATION10 = 73;
        private readonly int TASK_DURATION10_UNITS = 74;
        /// <summary>
        /// 75 to 78 have no names; EXTERNAL_ID sits at 79, just before DATE1 to DATE10 at 80 to 89.
        /// </summary>
        private readonly int TASK_EXTERNAL_ID = 79;
        private readonly int TASK_DATE1 = 80;
        private readonly int TASK_DATE2 = 81;
        private readonly int TASK_DATE3 = 82;
        private readonly int TASK_DATE4 = 83;
        private readonly int TASK_DATE5 = 84;
        private readonly int TASK_DATE6 = 85;
        private readonly int TASK_DATE7 = 86;
        private readonly int TASK_DATE8 = 87;
        private readonly int TASK_DATE9 = 88;
        private readonly int TASK_DATE10 = 89;
        /// <summary>
        /// TEXT11 to TEXT30 continue at 90 to 109, so for n of 11 or more TEXTn is 79 + n; TEXT20
        /// is 99.
        /// </summary>
        private readonly int TASK_TEXT11 = 90;
        private readonly int TASK_TEXT12 = 91;
        private readonly int TASK_TEXT13 = 92;
        private readonly int TASK_TEXT14 = 93;
        private readonly int TASK_TEXT15 = 94;
        private readonly int TASK_TEXT16 = 95;
        private readonly int TASK_TEXT17 = 96;
        private readonly int TASK_TEXT18 = 97;
        private readonly int TASK_TEXT19 = 98;
        private readonly int TASK_TEXT20 = 99;
        private readonly int TASK_TEXT21 = 100;
        private readonly int TASK_TEXT22 = 101;
        private readonly int TASK_TEXT23 = 102;
        private readonly int TASK_TEXT24 = 103;
        private readonly int TASK_TEXT25 = 104;
        private readonly int TASK_TEXT26 = 105;
        private readonly int TASK_TEXT27 = 106;
        private readonly int TASK_TEXT28 = 107;
        private readonly int TASK_TEXT29 = 108;
        private readonly int TASK_TEXT30 = 109;
        /// <summary>
        /// NUMBER11 to NUMBER20 are 110 to 119, that is 99 + n, and 120 to 122 are unnamed.
        /// </summary>
        private readonly int TASK_NUMBER11 = 110;
        private readonly int TASK_NUMBER12 = 111;
        private readonly int TASK_NUMBER13 = 112;
        private readonly int TASK_NUMBER14 = 113;
        private readonly int TASK_NUMBER15 = 114;
        private readonly int TASK_NUMBER16 = 115;
        private readonly int TASK_NUMBER17 = 116;
        private readonly int TASK_NUMBER18 = 117;
        private readonly int TASK_NUMBER19 = 118;
        private readonly int TASK_NUMBER20 = 119;
        /// <summary>
        /// OUTLINECODE1 to OUTLINECODE10 sit at 123 to 132, followed by HYPERLINK 133, COST1 to
        /// COST10 at 134 to 143 and NOTES 144.
        /// </summary>
        private readonly int TASK_OUTLINECODE1 = 123;
        private readonly int TASK_OUTLINECODE2 = 124;
        private readonly int TASK_OUTLINECODE3 = 125;
        private readonly int TASK_OUTLINECODE4 = 126;
        private readonly int TASK_OUTLINECODE5 = 127;
        private readonly int TASK_OUTLINECODE6 = 128;
        private readonly int TASK_OUTLINECODE7 = 129;
        private readonly int TASK_OUTLINECODE8 = 130;
        private readonly int TASK_OUTLINECODE9 = 131;
        private readonly int TASK_OUTLINECODE10 = 132;
        private readonly int TASK_HYPERLINK = 133;
        private readonly int TASK_COST1 = 134;
        private readonly int TASK_COST2 = 135;
        private readonly int TASK_COST3 = 136;
        private readonly int TASK_COST4 = 137;
        private readonly int TASK_COST5 = 138;
        private readonly int TASK_COST6 = 139;
        private readonly int TASK_COST7 = 140;
        private readonly int TASK_COST8 = 141;
        private readonly int TASK_COST9 = 142;
        private readonly int TASK_COST10 = 143;
        private readonly int TASK_NOTES = 144;
        /// <summary>
        /// EXTENDED_DATA jumps to 163 after NOTES at 144.
        /// </summary>
        private readonly int TASK_EXTENDED_DATA = 163;
        /// <summary>
        /// Resource keys have their own numbering: NAME is 1 and 2 is unnamed, while TEXT1 to
        /// TEXT30 run from 10 to 39, so TEXTn is 9 + n.
        /// </summary>
        private readonly int RESOURCE_NAME = 1;
        private readonly int RESOURCE_INITIALS = 3;
        private readonly int RESOURCE_GROUP = 4;
        private readonly int RESOURCE_CODE = 5;
        private readonly int RESOURCE_EMAIL = 6;
        private readonly int RESOURCE_PHONETICS = 7;
        private readonly int RESOURCE_MATERIAL_LABEL = 8;
        private readonly int RESOURCE_WINDOWS_USER_ACCOUNT = 9;
        private readonly int RESOURCE_TEXT1 = 10;
        private readonly int RESOURCE_TEXT2 = 11;
        private readonly int RESOURCE_TEXT3 = 12;
        private readonly int RESOURCE_TEXT4 = 13;
        private readonly int RESOURCE_TEXT5 = 14;
        private readonly int RESOURCE_TEXT6 = 15;
        private readonly int RESOURCE_TEXT7 = 16;
        private readonly int RESOURCE_TEXT8 = 17;
        private readonly int RESOURCE_TEXT9 = 18;
        private readonly int RESOURCE_TEXT10 = 19;
        private readonly int RESOURCE_TEXT11 = 20;
        private readonly int RESOURCE_TEXT12 = 21;
        private readonly int RESOURCE_TEXT13 = 22;
        private readonly int RESOURCE_TEXT14 = 23;
        private readonly int RESOURCE_TEXT15 = 24;
        private readonly int RESOURCE_TEXT16 = 25;
        private readonly int RESOURCE_TEXT17 = 26;
        private readonly int RESOURCE_TEXT18 = 27;
        private readonly int RESOURCE_TEXT19 = 28;
        private readonly int RESOURCE_TEXT20 = 29;
        private readonly int RESOURCE_TEXT21 = 30;
        private readonly int RESOURCE_TEXT22 = 31;
        private readonly int RESOURCE_TEXT23 = 32;
        private readonly int RESOURCE_TEXT24 = 33;
        private readonly int RESOURCE_TEXT25 = 34;
        private readonly int RESOURCE_TEXT26 = 35;
        private readonly int RESOURCE_TEXT27 = 36;
        private readonly int RESOURCE_TEXT28 = 37;
        private readonly int RESOURCE_TEXT29 = 38;
        private readonly int RESOURCE_TEXT30 = 39;
        /// <summary>
        /// Unlike the task keys, resource starts and finishes are grouped rather than alternating:
        /// STARTn is 39 + n and FINISHn is 49 + n, so FINISH3 is 52.
        /// </summary>
        private readonly int RESOURCE_START1 = 40;
        private readonly int RESOURCE_START2 = 41;
        private readonly int RESOURCE_START3 = 42;
        private readonly int RESOURCE_START4 = 43;
        private readonly int RESOURCE_START5 = 44;
        private readonly int RESOURCE_START6 = 45;
        private readonly int RESOURCE_START7 = 46;
        private readonly int RESOURCE_START8 = 47;
        private readonly int RESOURCE_START9 = 48;
        private readonly int RESOURCE_START10 = 49;
        private readonly int RESOURCE_FINISH1 = 50;
        private readonly int RESOURCE_FINISH2 = 51;
        private readonly int RESOURCE_FINISH3 = 52;
        private readonly int RESOURCE_FINISH4 = 53;
        private readonly int RESOURCE_FINISH5 = 54;
        private readonly int RESOURCE_FINISH6 = 55;
        private readonly int RESOURCE_FINISH7 = 56;
        private readonly int RESOURCE_FINISH8 = 57;
        private readonly int RESOURCE_FINISH9 = 58;
        private readonly int RESOURCE_FINISH10 = 59;
        /// <summary>
        /// NUMBER1 to NUMBER20 sit at 60 to 79, NUMBERn being 59 + n.
        /// </summary>
        private readonly int RESOURCE_NUMBER1 = 60;
        private readonly int RESOURCE_NUMBER2 = 61;
        private readonly int RESOURCE_NUMBER3 = 62;
        private readonly int RESOURCE_NUMBER4 = 63;
        private readonly int RESOURCE_NUMBER5 = 64;
        private readonly int RESOURCE_NUMBER6 = 65;
        private readonly int RESOURCE_NUMBER7 = 66;
        private readonly int RESOURCE_NUMBER8 = 67;
        private readonly int RESOURCE_NUMBER9 = 68;
        private readonly int RESOURCE_NUMBER10 = 69;
        private readonly int RESOURCE_NUMBER11 = 70;
        private readonly int RESOURCE_NUMBER12 = 71;
        private readonly int RESOURCE_NUMBER13 = 72;
        private readonly int RESOURCE_NUMBER14 = 73;
        private readonly int RESOURCE_NUMBER15 = 74;
        private readonly int RESOURCE_NUMBER16 = 75;
        private readonly int RESOURCE_NUMBER17 = 76;
        private readonly int RESOURCE_NUMBER18 = 77;
        private readonly int RESOURCE_NUMBER19 = 78;
        private readonly int RESOURCE_NUMBER20 = 79;
        /// <summary>
        /// 0x8e is 142, which places this key between COST10 at 134 and EXTENDED_DATA at 143.
        /// </summary>
        private readonly int RESOURCE_AVAILABLE_ARRAY = 0x8e;
        /// <summary>
        /// Durations and their units are grouped too: DURATIONn is 79 + n and its units key 89 + n,
        /// so DURATION3 is 82 with units 92.
        /// </summary>
        private readonly int RESOURCE_DURATION1 = 80;
        private readonly int RESOURCE_DURATION2 = 81;
        private readonly int RESOURCE_DURATION3 = 82;
        private readonly int RESOURCE_DURATION4 = 83;
        private readonly int RESOURCE_DURATION5 = 84;
        private readonly int RESOURCE_DURATION6 = 85;
        private readonly int RESOURCE_DURATION7 = 86;
        private readonly int RESOURCE_DURATION8 = 87;
        private readonly int RESOURCE_DURATION9 = 88;
        private readonly int RESOURCE_DURATION10 = 89;
        private readonly int RESOURCE_DURATION1_UNITS = 90;
        private readonly int RESOURCE_DURATION2_UNITS = 91;
        private readonly int RESOURCE_DURATION3_UNITS = 92;
        private readonly int RESOURCE_DURATION4_UNITS = 93;
        private readonly int RESOURCE_DURATION5_UNITS = 94;
        private readonly int RESOURCE_DURATION6_UNITS = 95;
        private readonly int RESOURCE_DURATION7_UNITS = 96;
        private readonly int RESOURCE_DURATION8_UNITS = 97;
        private readonly int RESOURCE_DURATION9_UNITS = 98;
        private readonly int RESOURCE_DURATION10_UNITS = 99;
        /// <summary>
        /// 100 to 102 are unnamed; DATE1 to DATE10 run from 103 to 112, and OUTLINECODE1 to
        /// OUTLINECODE10 run from 113 to 122.
        /// </summary>
        private readonly int RESOURCE_DATE1 = 103;
        private readonly int RESOURCE_DATE2 = 104;
        private readonly int RESOURCE_DATE3 = 105;
        private readonly int RESOURCE_DATE4 = 106;
        private readonly int RESOURCE_DATE5 = 107;
        private readonly int RESOURCE_DATE6 = 108;
        private readonly int RESOURCE_DATE7 = 109;
        private readonly int RESOURCE_DATE8 = 110;
        private readonly int RESOURCE_DATE9 = 111;
        private readonly int RESOURCE_DATE10 = 112;
        private readonly int RESOURCE_OUTLINECODE1 = 113;
        private readonly int RESOURCE_OUTLINECODE2 = 114;
        private readonly int RESOURCE_OUTLINECODE3 = 115;
        private readonly int RESOURCE_OUTLINECODE4 = 116;
        private readonly int RESOURCE_OUTLINECODE5 = 117;
        private readonly int RESOURCE_OUTLINECODE6 = 118;
        private readonly int RESOURCE_OUTLINECODE7 = 119;
        private readonly int RESOURCE_OUTLINECODE8 = 120;
        private readonly int RESOURCE_OUTLINECODE9 = 121;
        private readonly int RESOURCE_OUTLINECODE10 = 122;
        /// <summary>
        /// HYPERLINK 123 and NOTES 124 come before COST1 to COST10 at 125 to 134.
        /// </summary>
        private readonly int RESOURCE_HYPERLINK = 123;
        private readonly int RESOURCE_NOTES = 124;
        private readonly int RESOURCE_COST1 = 125;
        private readonly int RESOURCE_COST2 = 126;
        private readonly int RESOURCE_COST3 = 127;
        private readonly int RESOURCE_COST4 = 128;
        private readonly int RESOURCE_COST5 = 129;
        private readonly int RESOURCE_COST6 = 130;
        private readonly int RESOURCE_COST7 = 131;
        private readonly int RESOURCE_COST8 = 132;
        private readonly int RESOURCE_COST9 = 133;
        private readonly int RESOURCE_COST10 = 134;

        private readonly int RESOURCE_EXTENDED_DATA = 143;
        private readonly int TABLE_COLUMN_DATA = 1;
        private readonly int TABLE_COLUMN_DATA_EX = 2;
        /// <summary>
        /// The key processOutlineCode passes to getByteArray for each outline-code unique id.
        /// </summary>
        private readonly int OUTLINECODE_DATA = 1;
        /// <summary>
        /// Starts at -1 until a view id is assigned.
        /// </summary>
        private int defaultViewID = -1;
        /// <summary>
        /// Seven flags: the first and last are false and the five between them true.
        /// </summary>
        private readonly bool[] DEFAULT_WORKING_WEEK = new[] {false, true, true, true, true, true, false};
        /// <summary>
        /// _GeneralKeys and _SavedKeys each hold 21 strings in matching order, for example Company
        /// at index 3 beside &amp;c at index 3; any code that pairs them by index depends on both
        /// keeping this length and order.
        /// </summary>
        private readonly string[] _GeneralKeys = new[] {"Page", "Pages", "Project Title", "Company", "Manager", "Start Date", "Finish Date", "Current Date", "Status Date", "View", "Report", "Filter", "Group name", "File", "File Name and Path", "Saved Date", "Date", "Time", "Subject", "Author", "Keyword"};
        private readonly string[] _SavedKeys = new[] {"&P", "&2", "&p", "&c", "&m", "&s", "&f", "&d", "&t", "&v", "&r", "&1", "&N181&", "&F", "&N23&", "&3", "&D", "&T", "&S", "&A", "&K"};
        /// <summary>
        /// Holds its int default of 0 until createTaskMap meets a masked task record.
        /// </summary>
        private int Mask;
        private bool from12;
    }
}
