/*
 * Keeps a file's agile sprints in a dictionary sorted by Index, where index 0 holds the "no
 * sprint" entry with unique id 1. GetByUniqueId seeds that entry on first use, and ManageSprints
 * extends or trims a series of two-week sprints up to a target date. SetData serializes every
 * sprint into four byte blocks stored under TBkndSprint. The meta records have fixed sizes, while
 * each var2 record is a length prefix followed by the title, so SetData advances a running offset
 * to link each var meta record to its title.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ValdeTra.Mpp;

namespace ValdeTra.src.mpp.Agile
{
    public sealed class Sprints
    {
        public readonly MPPFile ParentFile;
        const int DefaultDuration = 201600;
        private const int FIXED_META_ITEM_SIZE = 10;
        /// <summary>
        /// Byte sizes of the headers and per-item records; the layout methods below write the same
        /// numbers as literals.
        /// </summary>
        private const int FIXED_META_HEADER_SIZE = 16;
        private const int FIXED_DATA_ITEM_SIZE = 38;
        private const int VAR_META_ITEM_SIZE = 12;
        private const int VAR_META_HEADER_SIZE = 24;

        public List<Sprint> GetList()
        {
            // Returns a new list in index order; the list can be changed freely, but it holds the
            // same Sprint objects.
            return sprints.Values.ToList();
        }

        public int Count { get { return sprints.Count; } }
      
        public Sprint this[int sprintIndex]
        {
            // Looks up by Index key; a missing key throws KeyNotFoundException.
            get { return sprints[sprintIndex]; }
        }

        SortedDictionary<int, Sprint> sprints = new SortedDictionary<int, Sprint>();
        
        internal Sprints(MPPFile parentFile)
        {
            ParentFile = parentFile;
            Clear();
        }
        public void Remove(int index)
        {
            // Removes by Index key without renumbering the sprints that follow.
            sprints.Remove(index);
        }

        public void Clear()
        {
            sprints.Clear();
        }

        private void AddDefaultSprints(SortedDictionary<int, Sprint> sprintsList)
        {
            var startTime = new TimeSpan(ParentFile.DateTimeSettings.DefaultStartTimeAsDate.Hour, ParentFile.DateTimeSettings.DefaultStartTimeAsDate.Minute, 0);
            var endTime = new TimeSpan(ParentFile.DateTimeSettings.DefaultEndTimeAsDate.Hour, ParentFile.DateTimeSettings.DefaultEndTimeAsDate.Minute, 0);
            // A sprint starting on day D at the default start time finishes on day D+13 at the
            // default end time, and the next one starts on day D+14.
            var workDuration = new TimeSpan(13, 0, 0, 0);
            var dayDuration = new TimeSpan(1, 0, 0, 0);

            // The first sprint starts on the project start date; keys 1 to 3 get unique ids 2 to 4
            // and titles formatted with their number.
            var start = ParentFile.ProjectHeader.StartDate.Date + startTime;
            var finish = start.Date + workDuration + endTime;


            //sprint 1
            sprintsList.Add(1, new Sprint(1, 2, string.Format(ParentFile.Lang.HPVDictionary["kAgileSprint"].ToString(), 1), new MPPDate(ParentFile, start), new MPPDate(ParentFile, finish), new MPPDuration(ParentFile, DefaultDuration, FIXED_META_ITEM_SIZE)));

            //sprint 2
            start = finish.Date + dayDuration + startTime;
            finish = start.Date + workDuration + endTime;
            sprintsList.Add(2, new Sprint(2, 3, string.Format(ParentFile.Lang.HPVDictionary["kAgileSprint"].ToString(), 2), new MPPDate(ParentFile, start), new MPPDate(ParentFile, finish), new MPPDuration(ParentFile, DefaultDuration, FIXED_META_ITEM_SIZE)));

            //sprint 3
            start = finish.Date + dayDuration + startTime;
            finish = start.Date + workDuration + endTime;
            sprintsList.Add(3, new Sprint(3, 4, string.Format(ParentFile.Lang.HPVDictionary["kAgileSprint"].ToString(), 3), new MPPDate(ParentFile, start), new MPPDate(ParentFile, finish), new MPPDuration(ParentFile, DefaultDuration, FIXED_META_ITEM_SIZE)));
        }

        private void AddNoSprint()
        {
            Clear();
            // The no-sprint entry has index 0, unique id 1, minimum dates and zero duration, so it
            // sorts first and never finishes after any target date.
            Add(new Sprint(0, 1, ParentFile.Lang.HPVDictionary["kAgileNoSprint"].ToString(), new MPPDate(ParentFile, DateTime.MinValue), new MPPDate(ParentFile, DateTime.MinValue), new MPPDuration(ParentFile, 0, 0)));
        }

        public void Add(Sprint sprint)
        {
            sprints.Add(sprint.Index, sprint);
        }

        public Sprint GetByUniqueId(int sprintUid)
        {
            // An empty collection is seeded once; IsNewFile is cleared so later calls keep the
            // sprints, while a dashboard file is reset to the single entry on every call.
            if (sprints.Count == 0 || ParentFile.IsNewFile || ParentFile.IsDashboardFile)
            {
                ParentFile.IsNewFile = false;
                AddNoSprint();
            }

            // Uid 0 means the entry with the lowest key, which is the no-sprint entry when it is
            // present.
            if (sprintUid == 0)
            {
                var result = sprints.FirstOrDefault();
                return result.Value;
            }

            // Unknown uids return null; if uids repeat, the sprint with the lowest index wins.
            foreach (var sprint in sprints.Values)
                if (sprint.UniqueId == sprintUid)
                    return sprint;

            return null;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();

            sb.AppendLine($"Sprints - {Count} sprint(s)");

            foreach (var sprint in sprints.Values)
            {
                sb.AppendLine($"    Index: {sprint.Index}, Id: {sprint.UniqueId}, Title: {sprint.Title}, Guid: {sprint.Guid.ToString()}, Start: {sprint.Start}, Finish: {sprint.Finish}, Duratin: {sprint.Duration}");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Keys each clone by the original Index, and each clone holds its own date and duration
        /// objects.
        /// </summary>
        public SortedDictionary<int, Sprint> CloneSprints()
        {
            var clonedSprints = new SortedDictionary<int, Sprint>();
            foreach (var sprint in sprints.Values)
            {
                var clonedSprint = sprint.Clone();
                clonedSprints.Add(sprint.Index, clonedSprint);
            }

            return clonedSprints;
        }

        /// <summary>
        /// Returns true only when sprints were appended. The target is the date argument when
        /// useParameters is set and the project's custom agile date otherwise; only its date part
        /// is compared.
        /// </summary>
        public bool ManageSprints(bool useParameters = false, DateTime date = new DateTime(), bool requestedByUser = false)
        { 
            var requestCreateNextSeries = false;

            DateTime finishDate;
            if (useParameters)
                finishDate = date;
            else
                finishDate = ParentFile.ProjectHeader.AgileCustomDate;


            // Both variables refer to this collection's own dictionary, so every addition and
            // removal below changes the live sprints.
            var sprintsTest = sprints;

            var clonedSprintsList = sprintsTest;

            // A lone entry, the no-sprint one, first gets the three default sprints.
            if (clonedSprintsList.Count == 1)
                AddDefaultSprints(clonedSprintsList);


            KeyValuePair<int, Sprint>[] sprintsToRemove;
            if (requestedByUser)
            {
                // Sprints that finish after the target date are dropped; the no-sprint entry, with
                // its minimum finish date, is never selected.
                sprintsToRemove = clonedSprintsList.Where(s => s.Value.Finish.Date.Date > finishDate.Date).ToArray();
                foreach (var sprintToRemove in sprintsToRemove)
                {
                    if (sprintToRemove.Value.UniqueId == 0)
                        continue;

                    clonedSprintsList.Remove(sprintToRemove.Key);

                    //update the tasks that contains removed sprints to 0:No Sprint
                    foreach (Task task in ParentFile.AllTasks)
                    {
                        // Tasks on a removed sprint are moved to the entry returned for uid 0.
                        if (task.Sprint == sprintToRemove.Value)
                            task.Sprint = ParentFile.Sprints.GetByUniqueId(0);
                    }
                }
            }

            // The sprint with the highest index is where the new series continues; at least one
            // sprint must remain here.
            var lastSprint = clonedSprintsList.ElementAt(clonedSprintsList.Count - 1).Value;
            var lastDate = lastSprint.Finish.Date.Date;

            if (lastDate < finishDate.Date)
            {
                requestCreateNextSeries = true;

                // Example: a target 20 days after the last finish gives ceil(20 / 7) = 3 weeks,
                // and ceil(3 / 2) = 2 new sprints.
                int totalWeeksForSprint = (int)Math.Ceiling((finishDate.Date - lastDate).TotalDays / 7d);

                // When only the no-sprint entry is left, the series starts on the project start
                // date and covers 6 weeks, which is 3 sprints.
                if (lastDate == DateTime.MinValue)
                {
                    lastDate = ParentFile.ProjectHeader.StartDate.AddDays(-1);
                    totalWeeksForSprint = 6;
                }

                int totaloSprints = (int)Math.Ceiling(((totalWeeksForSprint) / 2.0));

                var startTime = new TimeSpan(ParentFile.DateTimeSettings.DefaultStartTimeAsDate.Hour, ParentFile.DateTimeSettings.DefaultStartTimeAsDate.Minute, 0);
                var endTime = new TimeSpan(ParentFile.DateTimeSettings.DefaultEndTimeAsDate.Hour, ParentFile.DateTimeSettings.DefaultEndTimeAsDate.Minute, 0);
                var workDuration = new TimeSpan(13, 0, 0, 0);
                var dayDuration = new TimeSpan(1, 0, 0, 0);

                // The first new sprint starts the day after the last finish date, at the default
                // start time.
                var start = lastDate + dayDuration + startTime;
                var finish = start.Date + workDuration + endTime;


                // Index and unique id continue from the last sprint; for example, index 3 and uid
                // 4 give index 4 and uid 5 next.
                int index = lastSprint.Index + 1;
                int id = lastSprint.UniqueId + 1;
                for (int i = 0; i < totaloSprints; i++)
                {
                    clonedSprintsList.Add(index, new Sprint(index, id, string.Format(ParentFile.Lang.HPVDictionary["kAgileSprint"].ToString(), index), new MPPDate(ParentFile, start), new MPPDate(ParentFile, finish), new MPPDuration(ParentFile, DefaultDuration, FIXED_META_ITEM_SIZE)));
                    index++;
                    id++;
                    start = finish.Date + dayDuration + startTime;
                    finish = start.Date + workDuration + endTime;
                }
            }

            return requestCreateNextSeries;
        }

        /// <summary>
        /// The var2 block is sized first because its total length goes into the var meta header.
        /// The loop reads sprints[i] for i from 0 to Count-1, so the index keys must run from 0
        /// without gaps or the lookup throws.
        /// </summary>
        internal void SetData()
        {
            byte[] fixedMetaData = SprintFixedMetaSetup();
            byte[] fixedDatadata = SprintFixedDataSetup();
            byte[] var2Data = SprintVar2DataSetup();
            byte[] varMetadata = SprintVarMetaSetup(var2Data.Length);
            int var2DataOffset = 0;
            for (int i = 0; i < Count; ++i)
            {
                var sprint = sprints[i];
                AddSprintFixedMetaItem(sprint, fixedMetaData, i);
                AddSprintFixedDataItem(sprint, fixedDatadata, i);

                AddSprintrVarMetaItem(sprint, varMetadata, i, var2DataOffset);
                AddSprintVar2DataItem(sprint, var2Data, var2DataOffset);
                
                // Matches the var2 record size: for "Sprint 1" it is 4 + (8 + 1) * 2 = 22 bytes.
                var2DataOffset += 4 + ((sprint.Title.Length + 1) * 2);
            }

            const string folderPath = "TBkndSprint";
            ParentFile.SetDocumentEntry(1, folderPath, "FixedMeta", fixedMetaData);
            ParentFile.SetDocumentEntry(1, folderPath, "FixedData", fixedDatadata);
            ParentFile.SetDocumentEntry(1, folderPath, "VarMeta", varMetadata);
            ParentFile.SetDocumentEntry(1, folderPath, "Var2Data", var2Data);
        }

        internal  byte[] SprintFixedMetaSetup()
        {
            // A 16-byte header plus 10 bytes per sprint; with 4 sprints this is 56 bytes, and the
            // fixed data size field is 152.
            var fixedMetaData = new byte[16 + 10 * Count];

            byte[] prefix = { 0xBA, 0xAD, 0xDF, 0xFA };
            MPPUtility.SetBytes(fixedMetaData, 0, prefix, 0, 4);
            MPPUtility.setInt(fixedMetaData, 4, 4);
            MPPUtility.setInt(fixedMetaData, 8, Count);
            MPPUtility.setInt(fixedMetaData, 12, Count * 38);

            return fixedMetaData;
        }

        internal void AddSprintFixedMetaItem(Sprint sprint, byte[] data, int index)
        {
            // The record for this position starts at 16 + index * 10; its offset field points to
            // the sprint's 38-byte slot in the fixed data, and its last field differs for the
            // sprint with unique id 1.
            MPPUtility.setShort(data, 16 + index * 10 + 2, 1);
            MPPUtility.setInt(data, 16 + index * 10 + 4, index * 38);
            MPPUtility.setShort(data, 16 + index * 10 + 8, (short)(sprint.UniqueId == 1 ? 0x237 : 0x3B7));
        }

        internal byte[] SprintFixedDataSetup()
        {
            // One zeroed 38-byte slot per sprint, filled by AddSprintFixedDataItem.
            byte[] fixedDataData = new byte[38 * Count];

            return fixedDataData;
        }

        internal void AddSprintFixedDataItem(Sprint sprint, byte[] data, int index)
        {
            // Slot layout: Index at 0, UniqueId at 4, the 16-byte guid at 8, start and finish at
            // 24 and 28, a short at 32, and the duration from 34.
            MPPUtility.setInt(data, index * 38, sprint.Index);
            MPPUtility.setInt(data, index * 38 + 4, sprint.UniqueId);
            MPPUtility.SetBytes(data, index * 38 + 8, sprint.Guid.ToByteArray(), 0, 16);

            // The sprint with unique id 1 stores all-ones bytes instead of dates and a zero in the
            // short at 32.
            if (sprint.UniqueId == 1)
            {
                byte[] folderStart = { 0xff, 0xff, 0xff, 0xff };
                MPPUtility.SetBytes(data, index * 38 + 24, folderStart, 0, 4);
                MPPUtility.SetBytes(data, index * 38 + 28, folderStart, 0, 4);
            }
            else
            {
                MPPUtility.setDate(data, index * 38 + 24, sprint.Start.Date);
                MPPUtility.setDate(data, index * 38 + 28, sprint.Finish.Date);
            }

            MPPUtility.setShort(data, index * 38 + 32, sprint.UniqueId == 1 ? (short)0 : (short)sprint.Duration.TypeAsInt);
            MPPUtility.setDuration(data, index * 38 + 34, sprint.Duration);

        }


        internal byte[] SprintVarMetaSetup(int var2dataSize)
        {
            // A 24-byte header plus 12 bytes per sprint; offset 8 holds the sprint count and
            // offset 20 the var2 data size.
            byte[] varMetadata = new byte[24 + 12 * Count];

            byte[] prefix = { 0xBA, 0xAD, 0xDF, 0xFA };
            MPPUtility.SetBytes(varMetadata, 0, prefix, 0, 4);
            MPPUtility.setInt(varMetadata, 4, 0);
            MPPUtility.setInt(varMetadata, 8, Count);
            MPPUtility.setInt(varMetadata, 12, 0);
            MPPUtility.setInt(varMetadata, 16, 0);
            MPPUtility.setInt(varMetadata, 20, var2dataSize);

            return varMetadata;
        }

        internal void AddSprintrVarMetaItem(Sprint sprint, byte[] data, int index, int dataOffset)
        {
            // Each record links a unique id to the byte offset of its title in the var2 data, with
            // the same type value for every sprint.
            MPPUtility.setInt(data, 24 + index * 12, sprint.UniqueId);
            MPPUtility.setInt(data, 24 + index * 12 + 4, dataOffset);
            MPPUtility.setInt(data, 24 + index * 12 + 8, 0x3E400003);
        }

        internal byte[] SprintVar2DataSetup()
        {
            // Each title needs a 4-byte length prefix, two bytes per character and two more for
            // the terminator; a null title throws.
            int itemsSizeSum = 0;
            for (int i = 0; i < Count; i++)
                itemsSizeSum += (sprints[i].Title.Length +1) * 2;

            byte[] var2Data = new byte[4 * Count + itemsSizeSum];
            return var2Data;
        }

        internal void AddSprintVar2DataItem(Sprint sprint, byte[] data, int dataOffset)
        {
           // The prefix counts the title bytes including the terminator but not the prefix itself,
           // so "Sprint 1" stores 18.
           MPPUtility.setInt(data, dataOffset, (sprint.Title.Length +1) * 2);
           MPPUtility.setUnicode(data, dataOffset + 4, sprint.Title);
        }
    }
}
