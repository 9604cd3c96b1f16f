/*
 * Builds the project's task list from fixed-size task records, their meta flags and keyed variable
 * data, one TaskMap entry at a time. Records under 8 bytes are skipped; each other entry becomes a
 * Task registered under both its unique ID and its ID. Null records get fixed defaults, records of
 * 206 bytes (or longer once IsFrom2010 is set) go to MPP14File.processTask14, and the rest are
 * decoded field by field here. While reading, each task's parent ID is queued, the project
 * header's dates may be widened, and task status is judged against the project status date. Parent
 * links are resolved only after every record is loaded, then SetNulls runs and task 0 takes the
 * project name.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ValdeTra.Mpp
{
	internal partial class MPP12File
	{
		private void processTaskData(MPPFile mFile, Var2Data outlineCodeVarData, Var2Data mTaskVarData, FixedMeta mTaskFixedMeta, FixedData mTaskFixedData, List<TaskMap> mTaskMap)
		{
			// Short local aliases for the three task data sources; every read below goes through
			// these rather than the parameters.
			Var2Data varData = mTaskVarData;
			FixedMeta fixedMeta = mTaskFixedMeta;
			FixedData fixedData = mTaskFixedData;
			// Maps each non-null task's unique ID to the parent ID read from its record; links are
			// made only after the loop, because a parent can appear later in the map than its
			// child.
			Support.Collections.SortedList outlineHash = new Support.Collections.SortedList();
			List<Task> parents = new List<Task>();
			int uniqueID, offset;
			int id = 0;
			byte[] metaData, data;
			MPXCalendar taskCalendar = null;
			MPXCalendar projectCalendar = mFile.GetProjectCalendar();
			Task mpxjTask;
			Support.Collections.SortedList sl = new Support.Collections.SortedList();
			bool skipLtv = false;
			// Variable-data keys of the custom Duration1-10 and Number1-20 fields read below, plus
			// the even keys 416 to 434. If the meta holds none of them, skipLtv is set and those
			// duration and number fields get defaults without any per-task lookup.
			int[] searchForAnytypes = new int[] {103,104,105,
							275,276,277,
							278,279,280,
							281,87,88,
							89,90,91,
							302,303,304,
							305,306,307,
							308,309,310,
							311,312,313,
							314,315,316,
							416,418,420,
							422,424,426,
							428,430,432,
							434};

			//Check if Project contains LTEA values

			if (!varData.m_metaContainsAnytype(searchForAnytypes))
			{
				skipLtv = true;
			}
			else
			{
				skipLtv = false;
			}

			// An unset status date (MinValue) falls back to today, so the status checks always
			// have a reference date; tmpProjectPlusOne is one day past it and marks where future
			// tasks begin.
			DateTime tmpProjectStatusDate = mFile.ProjectHeader.DateStatus;
			if (tmpProjectStatusDate == DateTime.MinValue) tmpProjectStatusDate = DateTime.Today;
			DateTime tmpProjectPlusOne = tmpProjectStatusDate.AddDays(1);
			// Both lookups are rebuilt on each call; TasksUniqueIDs is also what the parent
			// linking and the final project-name step search, so each task must be added to it
			// inside the loop.
			mFile.TasksUniqueIDs = new Support.Collections.SortedList();
			mFile.TasksIDs = new Support.Collections.SortedList<int, Task>();
			Task preMpxjTask = null;

			// allTasks is emptied here and then takes every task that passes the size check, null
			// ones included.
			mFile.allTasks.Clear();
			foreach (TaskMap taskMap in mTaskMap)
			{

				uniqueID = taskMap.uid;
				offset = taskMap.offset;
				id = taskMap.id;
				// A task's fixed data and its fixed meta are both found at the map entry's offset.
				data = fixedData.getByteArrayValue(offset);
				metaData = fixedMeta.getByteArrayValue(offset);
				// Records shorter than the minimum are still kept unless they are under 8 bytes;
				// only those are skipped, and no Task is created for them. Example: a 6-byte
				// record is dropped, while one of 8 bytes or more goes on and, in the MPP12 path,
				// is padded.
				if (data.Length < MINIMUM_EXPECTED_TASK_SIZE)
				{
					if (data.Length < 8)
					{
						continue;
					}
				}

				// The Task is created and registered before its null flag is known, so null
				// records also take an ID slot.
				mpxjTask = mFile.addTask();
				mpxjTask.UniqueID = uniqueID;
				mpxjTask.ID = id;

				// A record counts as null when its first meta byte equals the NULL flag; its fixed
				// data is then not decoded at all.
				mpxjTask.IsNull = (metaData[0] == (int)FLAGS.NULL);

				mFile.allTasks.Add(mpxjTask.UniqueID, mpxjTask);

				if (mpxjTask.IsNull)
				{
					// Null tasks get a fixed set of neutral values: outline level 1, zero duration
					// and cost, an empty name, and every date at the project header's start date.
					mpxjTask.VisibleID = mpxjTask.ID;
					mpxjTask.OutlineLevel = 1;
					mpxjTask.OutlineLevelOriginal = mpxjTask.OutlineLevel;
					// One false MPPBool value is created and assigned to Rollup, Summary, Marked,
					// Milestone, Critical and HideBar.
					mpxjTask.Rollup = mpxjTask.Summary = new MPPBool(mFile, false);
					mpxjTask.Marked = mpxjTask.Milestone = mpxjTask.Critical = mpxjTask.HideBar = mpxjTask.Rollup;
					mpxjTask.BaselineDuration = mpxjTask.Duration = new MPPDuration(mFile, 0, 0); //In MPP Minutes = 0;           
					mpxjTask.BaselineStart = mpxjTask.Start = mpxjTask.BaselineFinish = mpxjTask.Finish = new MPPDate(mFile, mFile.ProjectHeader.StartDate);

					mpxjTask.BaselineCost = mpxjTask.Cost = new MPPCost(mFile, 0);
					mpxjTask.Deadline = new MPPDate(mFile, DateTime.MinValue);
					mpxjTask.Name = "";
					mpxjTask.Priority = 0;
					mpxjTask.Type = new MPPTaskType(mFile, 0);
					mpxjTask.BaselineCost = mpxjTask.Cost = new MPPCost(mFile, 0);
					mpxjTask.ExternalTask = new MPPBool(mFile, false); //By default 0 for SubProject because they are no Real MSP Tasks; 
					// Null tasks go into both lookups too, so they can still be found by unique ID
					// or ID; they never enter outlineHash and so never get a parent.
					mFile.TasksUniqueIDs.Add(mpxjTask.UniqueID, mpxjTask);
					mFile.TasksIDs.Add(mpxjTask.ID, mpxjTask);
				}
				else
				{
					// OldUniqueID keeps the unique ID as read from the map.
					mpxjTask.OldUniqueID = mpxjTask.UniqueID;
					mpxjTask.VisibleID = mpxjTask.ID;
					mFile.TasksUniqueIDs.Add(mpxjTask.UniqueID, mpxjTask);
					mFile.TasksIDs.Add(mpxjTask.ID, mpxjTask);

					// first retrieve the baseline splits data
					processBaselineTaskSplits(mFile, varData.getByteArray(uniqueID, (int)TASK_BASELINE_SPLITS), uniqueID);
					// The record length picks the decoder: exactly 206 bytes, or more than 206
					// once IsFrom2010 is set, goes to processTask14; every other length is read
					// with the MPP12 offsets below. Example: a 206-byte record sets IsFrom2010,
					// after which a later 240-byte record also takes the MPP14 path.
					if ((data.Length == 206) || (mFile.IsFrom2010 && (data.Length > 206)))
					{
						// MPP14 File
						MPP14File.processTask14(mFile, mpxjTask, data, null, metaData, null, varData, uniqueID);
						// The parent is read from offset 36 in both branches and queued in
						// outlineHash for linking after the loop.
						int parentTaskID = MPPUtility.getShort(data, 36); // Parent
						outlineHash.Add(uniqueID, parentTaskID);
						// IsFrom2010 stays set for the rest of the loop, which widens the MPP14
						// test for later records.
						mFile.IsFrom2010 = true;
					}
					else
					{
						// MPP12 File
						if (data.Length < MINIMUM_EXPECTED_TASK_SIZE) Array.Resize(ref data, MINIMUM_EXPECTED_TASK_SIZE);
						// A short record has been zero-padded by Array.Resize just above, so
						// fixed-offset reads inside the minimum size return zeros where the file
						// had no bytes.
						mpxjTask.ActualCost = new MPPCost(mFile, MPPUtility.getDouble(data, 216));
						// The duration value at 66 takes its units from the short at 64, the same
						// unit field used for the scheduled duration, the slacks and the remaining
						// duration below.
						mpxjTask.ActualDuration = new MPPDuration(mFile, MPPUtility.getInt(data, 66), MPPUtility.getShort(data, 64));
						mpxjTask.ActualFinish = new MPPDate(mFile, MPPUtility.getTimestamp(data, 100));
						// Overtime cost and work are not in the fixed record; they come from the
						// variable data under keys between 164 and 170.
						mpxjTask.ActualOvertimeCost = new MPPCost(mFile, varData.getDouble(uniqueID, 169));
						mpxjTask.ActualOvertimeWork = new MPPWork(mFile, varData.getDouble(uniqueID, 164));
						mpxjTask.ActualOvertimeWorkProtected = new MPPWork(mFile, 0);
						mpxjTask.ActualStart = new MPPDate(mFile, MPPUtility.getTimestamp(data, 96));
						mpxjTask.ActualWork = new MPPWork(mFile, MPPUtility.getDouble(data, 184));
						mpxjTask.ActualWorkProtected = new MPPWork(mFile, 0);
						// ACWP is read from offset 216, the same bytes as ActualCost, so the two
						// start out equal.
						mpxjTask.ACWP = new MPPCost(mFile, MPPUtility.getDouble(data, 216));
						mpxjTask.Assignment = new MPPBool(mFile, false);
						// Fields the record does not hold get neutral values; durations of this
						// kind use the value 0 with unit -1, as do TotalSlack and the custom
						// durations when skipped.
						mpxjTask.AssignmentDelay = new MPPDuration(mFile, 0, -1);
						mpxjTask.AssignmentUnits = new MPPPercent(mFile, 0);
						mpxjTask.InitAgileFields();
						mpxjTask.BaselineCost = new MPPCost(mFile, MPPUtility.getDouble(data, 232));
						// Baseline1-5 cost and work come from keys 484/485 stepping by 11,
						// Baseline6-10 from 546/547 stepping by 11; each work key is one above the
						// cost key of the same baseline.
						mpxjTask.Baseline1Cost = new MPPCost(mFile, varData.getDouble(uniqueID, 484));
						mpxjTask.Baseline2Cost = new MPPCost(mFile, varData.getDouble(uniqueID, 495));
						mpxjTask.Baseline3Cost = new MPPCost(mFile, varData.getDouble(uniqueID, 506));
						mpxjTask.Baseline4Cost = new MPPCost(mFile, varData.getDouble(uniqueID, 517));
						mpxjTask.Baseline5Cost = new MPPCost(mFile, varData.getDouble(uniqueID, 528));
						mpxjTask.Baseline6Cost = new MPPCost(mFile, varData.getDouble(uniqueID, 546));
						mpxjTask.Baseline7Cost = new MPPCost(mFile, varData.getDouble(uniqueID, 557));
						mpxjTask.Baseline8Cost = new MPPCost(mFile, varData.getDouble(uniqueID, 568));
						mpxjTask.Baseline9Cost = new MPPCost(mFile, varData.getDouble(uniqueID, 579));
						mpxjTask.Baseline10Cost = new MPPCost(mFile, varData.getDouble(uniqueID, 590));

						mpxjTask.BaselineDuration = new MPPDuration(mFile, MPPUtility.getInt(data, 74), MPPUtility.getShort(data, 78));
						// Baseline N start, finish and duration use keys 1299+3N, 1300+3N and
						// 1301+3N, and the duration's unit is read from the next key, which is
						// also the start key of baseline N+1. Example: Baseline2 reads start 1305,
						// finish 1306 and duration 1307, with units from 1308.
						mpxjTask.Baseline1Duration = new MPPDuration(mFile, varData.getInt(uniqueID, 1304), varData.getShort(uniqueID, 1305));
						mpxjTask.Baseline2Duration = new MPPDuration(mFile, varData.getInt(uniqueID, 1307), varData.getShort(uniqueID, 1308));
						mpxjTask.Baseline3Duration = new MPPDuration(mFile, varData.getInt(uniqueID, 1310), varData.getShort(uniqueID, 1311));
						mpxjTask.Baseline4Duration = new MPPDuration(mFile, varData.getInt(uniqueID, 1313), varData.getShort(uniqueID, 1314));
						mpxjTask.Baseline5Duration = new MPPDuration(mFile, varData.getInt(uniqueID, 1316), varData.getShort(uniqueID, 1317));
						mpxjTask.Baseline6Duration = new MPPDuration(mFile, varData.getInt(uniqueID, 1319), varData.getShort(uniqueID, 1320));
						mpxjTask.Baseline7Duration = new MPPDuration(mFile, varData.getInt(uniqueID, 1322), varData.getShort(uniqueID, 1323));
						mpxjTask.Baseline8Duration = new MPPDuration(mFile, varData.getInt(uniqueID, 1325), varData.getShort(uniqueID, 1326));
						mpxjTask.Baseline9Duration = new MPPDuration(mFile, varData.getInt(uniqueID, 1328), varData.getShort(uniqueID, 1329));
						mpxjTask.Baseline10Duration = new MPPDuration(mFile, varData.getInt(uniqueID, 1331), varData.getShort(uniqueID, 1332));

						mpxjTask.BaselineFinish = new MPPDate(mFile, MPPUtility.getTimestamp(data, 108));
						mpxjTask.Baseline1Finish = new MPPDate(mFile, varData.getTimestamp(uniqueID, 1303));
						mpxjTask.Baseline2Finish = new MPPDate(mFile, varData.getTimestamp(uniqueID, 1306));
						mpxjTask.Baseline3Finish = new MPPDate(mFile, varData.getTimestamp(uniqueID, 1309));
						mpxjTask.Baseline4Finish = new MPPDate(mFile, varData.getTimestamp(uniqueID, 1312));
						mpxjTask.Baseline5Finish = new MPPDate(mFile, varData.getTimestamp(uniqueID, 1315));
						mpxjTask.Baseline6Finish = new MPPDate(mFile, varData.getTimestamp(uniqueID, 1318));
						mpxjTask.Baseline7Finish = new MPPDate(mFile, varData.getTimestamp(uniqueID, 1321));
						mpxjTask.Baseline8Finish = new MPPDate(mFile, varData.getTimestamp(uniqueID, 1324));
						mpxjTask.Baseline9Finish = new MPPDate(mFile, varData.getTimestamp(uniqueID, 1327));
						mpxjTask.Baseline10Finish = new MPPDate(mFile, varData.getTimestamp(uniqueID, 1330));

						mpxjTask.BaselineStart = new MPPDate(mFile, MPPUtility.getTimestamp(data, 104));
						mpxjTask.Baseline1Start = new MPPDate(mFile, varData.getTimestamp(uniqueID, 1302));
						mpxjTask.Baseline2Start = new MPPDate(mFile, varData.getTimestamp(uniqueID, 1305));
						mpxjTask.Baseline3Start = new MPPDate(mFile, varData.getTimestamp(uniqueID, 1308));
						mpxjTask.Baseline4Start = new MPPDate(mFile, varData.getTimestamp(uniqueID, 1311));
						mpxjTask.Baseline5Start = new MPPDate(mFile, varData.getTimestamp(uniqueID, 1314));
						mpxjTask.Baseline6Start = new MPPDate(mFile, varData.getTimestamp(uniqueID, 1317));
						mpxjTask.Baseline7Start = new MPPDate(mFile, varData.getTimestamp(uniqueID, 1320));
						mpxjTask.Baseline8Start = new MPPDate(mFile, varData.getTimestamp(uniqueID, 1323));
						mpxjTask.Baseline9Start = new MPPDate(mFile, varData.getTimestamp(uniqueID, 1326));
						mpxjTask.Baseline10Start = new MPPDate(mFile, varData.getTimestamp(uniqueID, 1329));

						mpxjTask.BaselineWork = new MPPWork(mFile, MPPUtility.getDouble(data, 176));
						mpxjTask.Baseline1Work = new MPPWork(mFile, varData.getDouble(uniqueID, 485));
						mpxjTask.Baseline2Work = new MPPWork(mFile, varData.getDouble(uniqueID, 496));
						mpxjTask.Baseline3Work = new MPPWork(mFile, varData.getDouble(uniqueID, 507));
						mpxjTask.Baseline4Work = new MPPWork(mFile, varData.getDouble(uniqueID, 518));
						mpxjTask.Baseline5Work = new MPPWork(mFile, varData.getDouble(uniqueID, 529));
						mpxjTask.Baseline6Work = new MPPWork(mFile, varData.getDouble(uniqueID, 547));
						mpxjTask.Baseline7Work = new MPPWork(mFile, varData.getDouble(uniqueID, 558));
						mpxjTask.Baseline8Work = new MPPWork(mFile, varData.getDouble(uniqueID, 569));
						mpxjTask.Baseline9Work = new MPPWork(mFile, varData.getDouble(uniqueID, 580));
						mpxjTask.Baseline10Work = new MPPWork(mFile, varData.getDouble(uniqueID, 591));

						// BCWP and BCWS are both set to ACWP rather than read, so every
						// earned-value figure derived from them below follows from ACWP and
						// BaselineCost alone.
						mpxjTask.BCWP = mpxjTask.ACWP; //Earned
						mpxjTask.BCWS = mpxjTask.ACWP; //Budgeted
						mpxjTask.BookingType = new MPPBookingType(mFile, MPPBookingTypeEnum.PROPOSED);
						// Collapsed is bit 2 of meta byte 12; the other booleans below are
						// likewise single bits of the meta record.
						mpxjTask.Collapsed = ((metaData[12] & 2) != 0);
						mpxjTask.Confirmed = new MPPBool(mFile, false);
						mpxjTask.ConstraintDate = new MPPDate(mFile, MPPUtility.getTimestamp(data, 112));
						mpxjTask.ConstraintType = new MPPConstraintType(mFile, MPPUtility.getShort(data, 80));
						mpxjTask.Contact = varData.getUnicodeString(uniqueID, 112);
						mpxjTask.Cost = new MPPCost(mFile, MPPUtility.getDouble(data, 200));

						// Custom costs are fetched by key through getArray with the outline-code
						// lookup table values, then parsed by getDouble2; Cost1-3 use keys 106-108
						// and Cost4-10 use 258-264.
						mpxjTask.Cost1 = new MPPCost(mFile, MPPUtility.getDouble2(varData.getArray(uniqueID, 106, mFile.Outline_Code.LookupTableValues)));
						mpxjTask.Cost2 = new MPPCost(mFile, MPPUtility.getDouble2(varData.getArray(uniqueID, 107, mFile.Outline_Code.LookupTableValues)));
						mpxjTask.Cost3 = new MPPCost(mFile, MPPUtility.getDouble2(varData.getArray(uniqueID, 108, mFile.Outline_Code.LookupTableValues)));
						mpxjTask.Cost4 = new MPPCost(mFile, MPPUtility.getDouble2(varData.getArray(uniqueID, 258, mFile.Outline_Code.LookupTableValues)));
						mpxjTask.Cost5 = new MPPCost(mFile, MPPUtility.getDouble2(varData.getArray(uniqueID, 259, mFile.Outline_Code.LookupTableValues)));
						mpxjTask.Cost6 = new MPPCost(mFile, MPPUtility.getDouble2(varData.getArray(uniqueID, 260, mFile.Outline_Code.LookupTableValues)));
						mpxjTask.Cost7 = new MPPCost(mFile, MPPUtility.getDouble2(varData.getArray(uniqueID, 261, mFile.Outline_Code.LookupTableValues)));
						mpxjTask.Cost8 = new MPPCost(mFile, MPPUtility.getDouble2(varData.getArray(uniqueID, 262, mFile.Outline_Code.LookupTableValues)));
						mpxjTask.Cost9 = new MPPCost(mFile, MPPUtility.getDouble2(varData.getArray(uniqueID, 263, mFile.Outline_Code.LookupTableValues)));
						mpxjTask.Cost10 = new MPPCost(mFile, MPPUtility.getDouble2(varData.getArray(uniqueID, 264, mFile.Outline_Code.LookupTableValues)));

						// The int at offset 160 is looked up as a base calendar unique ID unless
						// it is -1.
						int ttt = MPPUtility.getInt(data, 160);

						if (!((ttt == -1))) mpxjTask.TaskCalendar = mFile.getBaseCalendarByUniqueID(ttt);

						// taskCalendar, used later for the status check, falls back to the project
						// calendar when the task has none; it is reassigned for every MPP12
						// record, so no calendar carries over between tasks.
						if (mpxjTask.TaskCalendar != null) //if Task has calendar assigned
						{
							taskCalendar = mpxjTask.TaskCalendar;
						}
						else
						{
							taskCalendar = projectCalendar;
						}

						//Earned Value Cost Performance Index (CPI)
						mpxjTask.CPI = new MPPNumber(mFile, mpxjTask.ACWP.Cost != 0 ? mpxjTask.BCWP.Cost / mpxjTask.ACWP.Cost : 0);
						mpxjTask.Created = new MPPDate(mFile, MPPUtility.getTimestamp(data, 130));
						mpxjTask.Critical = new MPPBool(mFile, (metaData[8] & 0x40) != 0);
						// Because BCWP equals ACWP, CPI is 1 whenever ACWP is nonzero and 0
						// otherwise, and CV and CV% come out as zero; both divisions are guarded
						// against a zero denominator.
						mpxjTask.CV = mpxjTask.BCWP - mpxjTask.ACWP; //Cost variance (CV)
						mpxjTask.CVPercent = new MPPPercent(mFile, mpxjTask.BCWP.Cost != 0 ? mpxjTask.CV.Cost / mpxjTask.BCWP.Cost * 100 : 0); // Cost variance percentage (CV%) 

						// Date1-10 use the consecutive keys 265-274 and are converted with
						// getTimestamp from the looked-up bytes.
						mpxjTask.Date1 = new MPPDate(mFile, MPPUtility.getTimestamp(varData.getArray(uniqueID, 265, mFile.Outline_Code.LookupTableValues)));
						mpxjTask.Date2 = new MPPDate(mFile, MPPUtility.getTimestamp(varData.getArray(uniqueID, 266, mFile.Outline_Code.LookupTableValues)));
						mpxjTask.Date3 = new MPPDate(mFile, MPPUtility.getTimestamp(varData.getArray(uniqueID, 267, mFile.Outline_Code.LookupTableValues)));
						mpxjTask.Date4 = new MPPDate(mFile, MPPUtility.getTimestamp(varData.getArray(uniqueID, 268, mFile.Outline_Code.LookupTableValues)));
						mpxjTask.Date5 = new MPPDate(mFile, MPPUtility.getTimestamp(varData.getArray(uniqueID, 269, mFile.Outline_Code.LookupTableValues)));
						mpxjTask.Date6 = new MPPDate(mFile, MPPUtility.getTimestamp(varData.getArray(uniqueID, 270, mFile.Outline_Code.LookupTableValues)));
						mpxjTask.Date7 = new MPPDate(mFile, MPPUtility.getTimestamp(varData.getArray(uniqueID, 271, mFile.Outline_Code.LookupTableValues)));
						mpxjTask.Date8 = new MPPDate(mFile, MPPUtility.getTimestamp(varData.getArray(uniqueID, 272, mFile.Outline_Code.LookupTableValues)));
						mpxjTask.Date9 = new MPPDate(mFile, MPPUtility.getTimestamp(varData.getArray(uniqueID, 273, mFile.Outline_Code.LookupTableValues)));
						mpxjTask.Date10 = new MPPDate(mFile, MPPUtility.getTimestamp(varData.getArray(uniqueID, 274, mFile.Outline_Code.LookupTableValues)));
						// The deadline is read unless bit 4 of metaData[147] (a meta record that long) is clear; otherwise
						// it is MinValue, meaning none.
						if (metaData.Length <= 147 || (metaData[147] & 4) != 0) mpxjTask.Deadline = new MPPDate(mFile, MPPUtility.getTimestamp(data, 164));
						else mpxjTask.Deadline = new MPPDate(mFile, DateTime.MinValue);
						// Estimated is taken from the same unit short at offset 64 and passed into
						// the duration, so the estimate mark travels with it.
						mpxjTask.Estimated = new MPPBool(mFile, getDurationEstimated(MPPUtility.getShort(data, 64)));
						mpxjTask.Duration = new MPPDuration(mFile, MPPUtility.getInt(data, 60), MPPUtility.getShort(data, 64), mpxjTask.Estimated.Bool);
						// With skipLtv set, all ten custom durations become 0 with unit -1 and not
						// estimated; otherwise each is read through a pair of keys, 103-105 with
						// 183-185 and 275-281 with 337-343.
						if (skipLtv)
						{
							mpxjTask.Duration1 = new MPPDuration(mFile, 0, -1, false);
							mpxjTask.Duration2 = new MPPDuration(mFile, 0, -1, false);
							mpxjTask.Duration3 = new MPPDuration(mFile, 0, -1, false);
							mpxjTask.Duration4 = new MPPDuration(mFile, 0, -1, false);
							mpxjTask.Duration5 = new MPPDuration(mFile, 0, -1, false);
							mpxjTask.Duration6 = new MPPDuration(mFile, 0, -1, false);
							mpxjTask.Duration7 = new MPPDuration(mFile, 0, -1, false);
							mpxjTask.Duration8 = new MPPDuration(mFile, 0, -1, false);
							mpxjTask.Duration9 = new MPPDuration(mFile, 0, -1, false);
							mpxjTask.Duration10 = new MPPDuration(mFile, 0, -1, false);

						}
						else
						{
							mpxjTask.Duration1 = new MPPDuration(mFile, varData.getArray(uniqueID, 103, 183, mFile.Outline_Code.LookupTableValues));
							mpxjTask.Duration2 = new MPPDuration(mFile, varData.getArray(uniqueID, 104, 184, mFile.Outline_Code.LookupTableValues));
							mpxjTask.Duration3 = new MPPDuration(mFile, varData.getArray(uniqueID, 105, 185, mFile.Outline_Code.LookupTableValues));
							mpxjTask.Duration4 = new MPPDuration(mFile, varData.getArray(uniqueID, 275, 337, mFile.Outline_Code.LookupTableValues));
							mpxjTask.Duration5 = new MPPDuration(mFile, varData.getArray(uniqueID, 276, 338, mFile.Outline_Code.LookupTableValues));
							mpxjTask.Duration6 = new MPPDuration(mFile, varData.getArray(uniqueID, 277, 339, mFile.Outline_Code.LookupTableValues));
							mpxjTask.Duration7 = new MPPDuration(mFile, varData.getArray(uniqueID, 278, 340, mFile.Outline_Code.LookupTableValues));
							mpxjTask.Duration8 = new MPPDuration(mFile, varData.getArray(uniqueID, 279, 341, mFile.Outline_Code.LookupTableValues));
							mpxjTask.Duration9 = new MPPDuration(mFile, varData.getArray(uniqueID, 280, 342, mFile.Outline_Code.LookupTableValues));
							mpxjTask.Duration10 = new MPPDuration(mFile, varData.getArray(uniqueID, 281, 343, mFile.Outline_Code.LookupTableValues));

						}

						// Estimate at Completion (EAC)
						decimal etc_CostPerfomanceIndex = mpxjTask.CPI.Number > 0 ? mpxjTask.CPI.Number : 1;
						// EAC = ACWP + (BaselineCost - BCWP) / CPI, with the index replaced by 1
						// when it is not positive. Example: ACWP 400 and BaselineCost 1000 give
						// CPI 1 and EAC 400 + 600 = 1000; with ACWP 0 the index 0 becomes 1 and
						// EAC is again 1000, so EAC ends up equal to BaselineCost.
						mpxjTask.EAC = new MPPCost(mFile, mpxjTask.ACWP.Cost + (mpxjTask.BaselineCost.Cost - mpxjTask.BCWP.Cost) / etc_CostPerfomanceIndex);
						mpxjTask.EarlyFinish = new MPPDate(mFile, MPPUtility.getTimestamp(data, 8));
						mpxjTask.EarlyStart = new MPPDate(mFile, MPPUtility.getTimestamp(data, 148));
						mpxjTask.EarnedValueMethod = new MPPEarnedValueMethod(mFile, MPPEarnedValueMethodEnum.PERCENT_COMPLETE);
						mpxjTask.EffortDriven = new MPPBool(mFile, (metaData[11] & 0x10) != 0);
						mpxjTask.ExternalTask_ID = varData.getInt(uniqueID, TASK_EXTERNAL_ID);
						// The external UID is taken from the low 22 bits, and the external project
						// number from bits 22 and up, minus 1. A stored 0x00C00005 gives UID 5 and
						// project 3 - 1 = 2.
						mpxjTask.ExternalTask_UID = varData.getInt(uniqueID, TASK_EXTERNAL_UID) & 0x3FFFFF;
						mpxjTask.ExternalProject_ID = (varData.getInt(uniqueID, TASK_EXTERNAL_UID) >> 22) - 1;
						// A task counts as external only when the decoded project number is above
						// 0, so stored high bits of 0 or 1 (project -1 or 0) mark a local task.
						bool se = mpxjTask.ExternalProject_ID > 0;
						// The external project path is taken from the first ExternalTasks entry
						// whose ID matches; with no match it is not assigned.
						foreach (SubprojectInfo spInfo in mFile.ExternalTasks)
						{
							if (mpxjTask.ExternalProject_ID == spInfo.ID)
							{
								mpxjTask.ExternalProjectPath = spInfo.BrowsePath;
								break;
							}
						}
						mpxjTask.ExternalTask = new MPPBool(mFile, se);
						mpxjTask.ExternalPredecessor = new MPPBool(mFile, false);
						mpxjTask.ExternalSuccessor = new MPPBool(mFile, false);
						mpxjTask.Finish = new MPPDate(mFile, MPPUtility.getTimestamp(data, 92));
						// Free, finish and start slack are ints at offsets 24, 32 and 28, all with
						// units from the short at 64.
						mpxjTask.FinishSlack = new MPPDuration(mFile, MPPUtility.getInt(data, 32), MPPUtility.getShort(data, 64));
						// Custom text, start and finish keys interleave: Text1-5, Start1-5 and
						// Finish1-5 use 51/52/53, 54/55/56 and so on in steps of 3, while
						// Start6-10 and Finish6-10 use the even and odd keys from 282 to 291.
						mpxjTask.Finish1 = new MPPDate(mFile, MPPUtility.getTimestamp(varData.getArray(uniqueID, 53, mFile.Outline_Code.LookupTableValues)));
						mpxjTask.Finish2 = new MPPDate(mFile, MPPUtility.getTimestamp(varData.getArray(uniqueID, 56, mFile.Outline_Code.LookupTableValues)));
						mpxjTask.Finish3 = new MPPDate(mFile, MPPUtility.getTimestamp(varData.getArray(uniqueID, 59, mFile.Outline_Code.LookupTableValues)));
						mpxjTask.Finish4 = new MPPDate(mFile, MPPUtility.getTimestamp(varData.getArray(uniqueID, 62, mFile.Outline_Code.LookupTableValues)));
						mpxjTask.Finish5 = new MPPDate(mFile, MPPUtility.getTimestamp(varData.getArray(uniqueID, 65, mFile.Outline_Code.LookupTableValues)));
						mpxjTask.Finish6 = new MPPDate(mFile, MPPUtility.getTimestamp(varData.getArray(uniqueID, 283, mFile.Outline_Code.LookupTableValues)));
						mpxjTask.Finish7 = new MPPDate(mFile, MPPUtility.getTimestamp(varData.getArray(uniqueID, 285, mFile.Outline_Code.LookupTableValues)));
						mpxjTask.Finish8 = new MPPDate(mFile, MPPUtility.getTimestamp(varData.getArray(uniqueID, 287, mFile.Outline_Code.LookupTableValues)));
						mpxjTask.Finish9 = new MPPDate(mFile, MPPUtility.getTimestamp(varData.getArray(uniqueID, 289, mFile.Outline_Code.LookupTableValues)));
						mpxjTask.Finish10 = new MPPDate(mFile, MPPUtility.getTimestamp(varData.getArray(uniqueID, 291, mFile.Outline_Code.LookupTableValues)));

						mpxjTask.FixedCost = new MPPCost(mFile, MPPUtility.getDouble(data, 208));
						mpxjTask.FixedCostAccrual = new MPPAccrueType(MPPUtility.getShort(data, 128));
						// Flag1-20 are twenty consecutive meta bits, starting at bit 0x20 of byte
						// 37 and running through bit 0x01 of byte 40. Example: Flag4 is bit 0x01
						// of byte 38 and Flag12 is bit 0x01 of byte 39.
						mpxjTask.Flag1 = new MPPBool(mFile, (metaData[37] & 0x20) != 0);
						mpxjTask.Flag2 = new MPPBool(mFile, (metaData[37] & 0x40 /*64*/) != 0);
						mpxjTask.Flag3 = new MPPBool(mFile, (metaData[37] & 0x80 /*128*/) != 0);
						mpxjTask.Flag4 = new MPPBool(mFile, (metaData[38] & 0x01 /*1*/) != 0);
						mpxjTask.Flag5 = new MPPBool(mFile, (metaData[38] & 0x02 /*2*/) != 0);
						mpxjTask.Flag6 = new MPPBool(mFile, (metaData[38] & 0x04 /*4*/) != 0);
						mpxjTask.Flag7 = new MPPBool(mFile, (metaData[38] & 0x08 /*8*/) != 0);
						mpxjTask.Flag8 = new MPPBool(mFile, (metaData[38] & 0x10 /*16*/) != 0);
						mpxjTask.Flag9 = new MPPBool(mFile, (metaData[38] & 0x20 /*32*/) != 0);
						mpxjTask.Flag10 = new MPPBool(mFile, (metaData[38] & 0x40 /*64*/) != 0);
						mpxjTask.Flag11 = new MPPBool(mFile, (metaData[38] & 0x80 /*128*/) != 0);
						mpxjTask.Flag12 = new MPPBool(mFile, (metaData[39] & 0x01 /*1*/) != 0);
						mpxjTask.Flag13 = new MPPBool(mFile, (metaData[39] & 0x02 /*2*/) != 0);
						mpxjTask.Flag14 = new MPPBool(mFile, (metaData[39] & 0x04 /*4*/) != 0);
						mpxjTask.Flag15 = new MPPBool(mFile, (metaData[39] & 0x08 /*8*/) != 0);
						mpxjTask.Flag16 = new MPPBool(mFile, (metaData[39] & 0x10/*16*/) != 0);
						mpxjTask.Flag17 = new MPPBool(mFile, (metaData[39] & 0x20/*32*/) != 0);
						mpxjTask.Flag18 = new MPPBool(mFile, (metaData[39] & 0x40/*64*/) != 0);
						mpxjTask.Flag19 = new MPPBool(mFile, (metaData[39] & 0x80/*128*/) != 0);
						mpxjTask.Flag20 = new MPPBool(mFile, (metaData[40] & 0x01 /*1*/) != 0);
						mpxjTask.FreeSlack = new MPPDuration(mFile, MPPUtility.getInt(data, 24), MPPUtility.getShort(data, 64));
						mpxjTask.GroupBySummary = new MPPBool(mFile, false);
						mpxjTask.HideBar = new MPPBool(mFile, (metaData[10] & 0x80) != 0);
						// Hyperlink fields are filled by processHyperlinkData from the key 215
						// block of the task's variable data.
						processHyperlinkData(mpxjTask, varData.getByteArray(uniqueID, 215));
						mpxjTask.IgnoreResourceCalendar = new MPPBool(mFile, false);
						mpxjTask.LateFinish = new MPPDate(mFile, MPPUtility.getTimestamp(data, 152));
						mpxjTask.LateStart = new MPPDate(mFile, MPPUtility.getTimestamp(data, 12));
						// Both leveling bits are in meta byte 13: 4 for LevelAssignments and 2 for
						// LevelingCanSplit.
						mpxjTask.LevelAssignments = new MPPBool(mFile, (metaData[13] & 4) != 0);
						mpxjTask.LevelingCanSplit = new MPPBool(mFile, (metaData[13] & 2) != 0);
						// The stored leveling delay is divided by 3 as a decimal and paired with
						// its own unit short at 86, not the one at 64. Example: a stored 4800
						// becomes 1600.
						mpxjTask.LevelingDelay = new MPPDuration(mFile, ((decimal)(MPPUtility.getInt(data, 82)) / 3), MPPUtility.getShort(data, 86));
						mpxjTask.LinkedFields = new MPPBool(mFile, false);
						// Marked is bit 0x40 of meta byte 9 and Milestone bit 0x20 of byte 8;
						// Critical above uses bit 0x40 of that same byte 8.
						mpxjTask.Marked = new MPPBool(mFile, (metaData[9] & 0x40) != 0);
						mpxjTask.Milestone = new MPPBool(mFile, (metaData[8] & 0x20) != 0);
						// Name and Contact come from keys 14 and 112 as Unicode strings, while
						// Notes is read with getString under TASK_RTF_NOTES.
						mpxjTask.Name = varData.getUnicodeString(uniqueID, 14);
						mpxjTask.Notes = varData.getString(uniqueID, TASK_RTF_NOTES);
						// As with the durations, skipLtv sets all twenty custom numbers to 0;
						// otherwise Number1-5 use keys 87-91 and Number6-20 use 302-316.
						if (skipLtv)
						{
							mpxjTask.Number1 = new MPPNumber(mFile, 0);
							mpxjTask.Number2 = new MPPNumber(mFile, 0);
							mpxjTask.Number3 = new MPPNumber(mFile, 0);
							mpxjTask.Number4 = new MPPNumber(mFile, 0);
							mpxjTask.Number5 = new MPPNumber(mFile, 0);
							mpxjTask.Number6 = new MPPNumber(mFile, 0);
							mpxjTask.Number7 = new MPPNumber(mFile, 0);
							mpxjTask.Number8 = new MPPNumber(mFile, 0);
							mpxjTask.Number9 = new MPPNumber(mFile, 0);
							mpxjTask.Number10 = new MPPNumber(mFile, 0);
							mpxjTask.Number11 = new MPPNumber(mFile, 0);
							mpxjTask.Number12 = new MPPNumber(mFile, 0);
							mpxjTask.Number13 = new MPPNumber(mFile, 0);
							mpxjTask.Number14 = new MPPNumber(mFile, 0);
							mpxjTask.Number15 = new MPPNumber(mFile, 0);
							mpxjTask.Number16 = new MPPNumber(mFile, 0);
							mpxjTask.Number17 = new MPPNumber(mFile, 0);
							mpxjTask.Number18 = new MPPNumber(mFile, 0);
							mpxjTask.Number19 = new MPPNumber(mFile, 0);
							mpxjTask.Number20 = new MPPNumber(mFile, 0);
						}
						else
						{
							mpxjTask.Number1 = new MPPNumber(mFile, MPPUtility.getDouble2(varData.getArray(uniqueID, 87, mFile.Outline_Code.LookupTableValues)));
							mpxjTask.Number2 = new MPPNumber(mFile, MPPUtility.getDouble2(varData.getArray(uniqueID, 88, mFile.Outline_Code.LookupTableValues)));
							mpxjTask.Number3 = new MPPNumber(mFile, MPPUtility.getDouble2(varData.getArray(uniqueID, 89, mFile.Outline_Code.LookupTableValues)));
							mpxjTask.Number4 = new MPPNumber(mFile, MPPUtility.getDouble2(varData.getArray(uniqueID, 90, mFile.Outline_Code.LookupTableValues)));
							mpxjTask.Number5 = new MPPNumber(mFile, MPPUtility.getDouble2(varData.getArray(uniqueID, 91, mFile.Outline_Code.LookupTableValues)));
							mpxjTask.Number6 = new MPPNumber(mFile, MPPUtility.getDouble2(varData.getArray(uniqueID, 302, mFile.Outline_Code.LookupTableValues)));
							mpxjTask.Number7 = new MPPNumber(mFile, MPPUtility.getDouble2(varData.getArray(uniqueID, 303, mFile.Outline_Code.LookupTableValues)));
							mpxjTask.Number8 = new MPPNumber(mFile, MPPUtility.getDouble2(varData.getArray(uniqueID, 304, mFile.Outline_Code.LookupTableValues)));
							mpxjTask.Number9 = new MPPNumber(mFile, MPPUtility.getDouble2(varData.getArray(uniqueID, 305, mFile.Outline_Code.LookupTableValues)));
							mpxjTask.Number10 = new MPPNumber(mFile, MPPUtility.getDouble2(varData.getArray(uniqueID, 306, mFile.Outline_Code.LookupTableValues)));
							mpxjTask.Number11 = new MPPNumber(mFile, MPPUtility.getDouble2(varData.getArray(uniqueID, 307, mFile.Outline_Code.LookupTableValues)));
							mpxjTask.Number12 = new MPPNumber(mFile, MPPUtility.getDouble2(varData.getArray(uniqueID, 308, mFile.Outline_Code.LookupTableValues)));
							mpxjTask.Number13 = new MPPNumber(mFile, MPPUtility.getDouble2(varData.getArray(uniqueID, 309, mFile.Outline_Code.LookupTableValues)));
							mpxjTask.Number14 = new MPPNumber(mFile, MPPUtility.getDouble2(varData.getArray(uniqueID, 310, mFile.Outline_Code.LookupTableValues)));
							mpxjTask.Number15 = new MPPNumber(mFile, MPPUtility.getDouble2(varData.getArray(uniqueID, 311, mFile.Outline_Code.LookupTableValues)));
							mpxjTask.Number16 = new MPPNumber(mFile, MPPUtility.getDouble2(varData.getArray(uniqueID, 312, mFile.Outline_Code.LookupTableValues)));
							mpxjTask.Number17 = new MPPNumber(mFile, MPPUtility.getDouble2(varData.getArray(uniqueID, 313, mFile.Outline_Code.LookupTableValues)));
							mpxjTask.Number18 = new MPPNumber(mFile, MPPUtility.getDouble2(varData.getArray(uniqueID, 314, mFile.Outline_Code.LookupTableValues)));
							mpxjTask.Number19 = new MPPNumber(mFile, MPPUtility.getDouble2(varData.getArray(uniqueID, 315, mFile.Outline_Code.LookupTableValues)));
							mpxjTask.Number20 = new MPPNumber(mFile, MPPUtility.getDouble2(varData.getArray(uniqueID, 316, mFile.Outline_Code.LookupTableValues)));
						}
						// Each outline code first gets an index from the variable data under the
						// odd keys 417 to 435, which Outline_Code.GetCode then maps; these reads
						// do not depend on skipLtv.
						mpxjTask.OutlineCode1 = mFile.Outline_Code.GetCode(varData.getArrayIndex(uniqueID, 417));
						mpxjTask.OutlineCode2 = mFile.Outline_Code.GetCode(varData.getArrayIndex(uniqueID, 419));
						mpxjTask.OutlineCode3 = mFile.Outline_Code.GetCode(varData.getArrayIndex(uniqueID, 421));
						mpxjTask.OutlineCode4 = mFile.Outline_Code.GetCode(varData.getArrayIndex(uniqueID, 423));
						mpxjTask.OutlineCode5 = mFile.Outline_Code.GetCode(varData.getArrayIndex(uniqueID, 425));
						mpxjTask.OutlineCode6 = mFile.Outline_Code.GetCode(varData.getArrayIndex(uniqueID, 427));
						mpxjTask.OutlineCode7 = mFile.Outline_Code.GetCode(varData.getArrayIndex(uniqueID, 429));
						mpxjTask.OutlineCode8 = mFile.Outline_Code.GetCode(varData.getArrayIndex(uniqueID, 431));
						mpxjTask.OutlineCode9 = mFile.Outline_Code.GetCode(varData.getArrayIndex(uniqueID, 433));
						mpxjTask.OutlineCode10 = mFile.Outline_Code.GetCode(varData.getArrayIndex(uniqueID, 435));
						mpxjTask.Objects = 0;
						// OutlineLevel is the short at offset 40, and OutlineLevelOriginal keeps a
						// copy of it.
						mpxjTask.OutlineLevel = MPPUtility.getShort(data, 40);
						mpxjTask.OutlineLevelOriginal = mpxjTask.OutlineLevel;
						mpxjTask.Overallocated = new MPPBool(mFile, false);
						mpxjTask.OvertimeCost = new MPPCost(mFile, varData.getDouble(uniqueID, 168));
						mpxjTask.OvertimeWork = new MPPWork(mFile, 0);
						// Parent from offset 36, as in the MPP14 branch; it is matched against
						// unique IDs after the loop.
						int parentTaskID = MPPUtility.getShort(data, 36); // Parent
						outlineHash.Add(uniqueID, parentTaskID);
						mpxjTask.PercentComplete = new MPPPercent(mFile, MPPUtility.getShort(data, 122));
						mpxjTask.PercentWorkComplete = new MPPPercent(mFile, MPPUtility.getShort(data, 124));
						// Physical percent complete comes from key 1119 rather than from the fixed
						// record.
						mpxjTask.PhysicalPercentComplete = new MPPPercent(mFile, varData.getShort(uniqueID, 1119));
						mpxjTask.Predecessors = new MPPRelationList();
						mpxjTask.PreleveledFinish = new MPPDate(mFile, MPPUtility.getTimestamp(data, 140));
						mpxjTask.PreleveledStart = new MPPDate(mFile, MPPUtility.getTimestamp(data, 136));
						mpxjTask.Priority = MPPUtility.getShort(data, 120);
						// Project falls back to the header's ProjectTab when the file's Project is
						// null or empty.
						mpxjTask.Project = (string.IsNullOrEmpty(mFile.Project)) ? mFile.ProjectHeader.ProjectTab : mFile.Project;
						// A task whose percent complete and percent work complete are both 0 has
						// its ActualStart set to MinValue, whatever offset 96 held.
						if ((mpxjTask.PercentComplete.Percent == 0) && (mpxjTask.PercentWorkComplete.Percent == 0)) mpxjTask.ActualStart.Date = DateTime.MinValue;
						// Recurrence is detected by the presence of a key 203 block, and only then
						// is that block parsed.
						byte[] recurringData = varData.getByteArray(uniqueID, 203);
						mpxjTask.Recurring = new MPPBool(mFile, recurringData != null);
						if (mpxjTask.Recurring) processRecurringData(mpxjTask, recurringData);
						mpxjTask.RegularWork = new MPPWork(mFile, 0);
						mpxjTask.RemainingCost = new MPPCost(mFile, MPPUtility.getDouble(data, 224));
						mpxjTask.RemainingDuration = new MPPDuration(mFile, MPPUtility.getInt(data, 70), MPPUtility.getShort(data, 64));
						mpxjTask.RemainingOvertimeCost = new MPPCost(mFile, varData.getDouble(uniqueID, 170));
						mpxjTask.RemainingOvertimeWork = new MPPWork(mFile, varData.getDouble(uniqueID, 165));
						mpxjTask.RemainingWork = new MPPWork(mFile, MPPUtility.getDouble(data, 192));
						mpxjTask.ResponsePending = new MPPBool(mFile, false);
						mpxjTask.Resume = new MPPDate(mFile, MPPUtility.getTimestamp(data, 20));
						mpxjTask.Rollup = new MPPBool(mFile, (metaData[10] & 0x08) != 0);
						// SPI divides BCWP by BCWS, which are both ACWP, so it is 1 when ACWP is
						// nonzero and 0 when it is zero.
						mpxjTask.SPI = new MPPNumber(mFile, mpxjTask.BCWS.Cost != 0 ? mpxjTask.BCWP.Cost / mpxjTask.BCWS.Cost : 0);  //Schedule performance index (SPI)         
						mpxjTask.Start = new MPPDate(mFile, MPPUtility.getTimestamp(data, 88));
						// The file holds no scheduled dates of their own: they are the task's start, finish and duration.
						mpxjTask.ScheduledStart = new MPPDate(mFile, mpxjTask.Start.Date);
						mpxjTask.ScheduledFinish = new MPPDate(mFile, mpxjTask.Finish.Date);
						mpxjTask.ScheduledDuration = new MPPDuration(mFile, mpxjTask.Duration);
						mpxjTask.StartSlack = new MPPDuration(mFile, MPPUtility.getInt(data, 28), MPPUtility.getShort(data, 64));
						mpxjTask.Start1 = new MPPDate(mFile, MPPUtility.getTimestamp(varData.getArray(uniqueID, 52, mFile.Outline_Code.LookupTableValues)));
						mpxjTask.Start2 = new MPPDate(mFile, MPPUtility.getTimestamp(varData.getArray(uniqueID, 55, mFile.Outline_Code.LookupTableValues)));
						mpxjTask.Start3 = new MPPDate(mFile, MPPUtility.getTimestamp(varData.getArray(uniqueID, 58, mFile.Outline_Code.LookupTableValues)));
						mpxjTask.Start4 = new MPPDate(mFile, MPPUtility.getTimestamp(varData.getArray(uniqueID, 61, mFile.Outline_Code.LookupTableValues)));
						mpxjTask.Start5 = new MPPDate(mFile, MPPUtility.getTimestamp(varData.getArray(uniqueID, 64, mFile.Outline_Code.LookupTableValues)));
						mpxjTask.Start6 = new MPPDate(mFile, MPPUtility.getTimestamp(varData.getArray(uniqueID, 282, mFile.Outline_Code.LookupTableValues)));
						mpxjTask.Start7 = new MPPDate(mFile, MPPUtility.getTimestamp(varData.getArray(uniqueID, 284, mFile.Outline_Code.LookupTableValues)));
						mpxjTask.Start8 = new MPPDate(mFile, MPPUtility.getTimestamp(varData.getArray(uniqueID, 286, mFile.Outline_Code.LookupTableValues)));
						mpxjTask.Start9 = new MPPDate(mFile, MPPUtility.getTimestamp(varData.getArray(uniqueID, 288, mFile.Outline_Code.LookupTableValues)));
						mpxjTask.Start10 = new MPPDate(mFile, MPPUtility.getTimestamp(varData.getArray(uniqueID, 290, mFile.Outline_Code.LookupTableValues)));
						// Status is chosen in order: 100% complete wins; otherwise a start later
						// than the status date plus one day makes a future task; otherwise
						// taskCalendar.AddDays is given the start, status date, duration and
						// percent complete, and a returned date on or after the status date means
						// on schedule, an earlier one late. Example: with no status date set and a
						// start two days from today, the task is FUTURE_TASK.
						if (mpxjTask.PercentComplete.Percent == 100) mpxjTask.Status.StatusType = MPPStatusTypeEnum.COMPLETE;
						else if (mpxjTask.Start.Date > tmpProjectPlusOne) { mpxjTask.Status.StatusType = MPPStatusTypeEnum.FUTURE_TASK; }
						else
						{
							DateTime tmpDate = taskCalendar.AddDays(mpxjTask.Start.Date, tmpProjectStatusDate, mpxjTask.Duration, mpxjTask.PercentComplete);
							if (tmpDate >= tmpProjectStatusDate) mpxjTask.Status.StatusType = MPPStatusTypeEnum.ON_SCHEDULE;
							else mpxjTask.Status.StatusType = MPPStatusTypeEnum.LATE;
						}
						mpxjTask.Stop = new MPPDate(mFile, MPPUtility.getTimestamp(data, 16));
						// SubprojectFile starts as the project's own path; the subproject scan
						// after this branch replaces it for tasks that match a SubprojectInfo.
						mpxjTask.SubprojectFile = mFile.ProjectPath;
						mpxjTask.SubprojectReadonly = new MPPBool(mFile, false);
						mpxjTask.Successors = new MPPRelationList();
						mpxjTask.Summary = new MPPBool(mFile, false);
						// SV is BCWP - BCWS, which is zero here, and SV% is guarded against a zero
						// BCWS like CV%.
						mpxjTask.SV = mpxjTask.BCWP - mpxjTask.BCWS;    //Schedule variance (SV)
						mpxjTask.SVPercent = new MPPPercent(mFile, mpxjTask.BCWS.Cost != 0 ? mpxjTask.SV.Cost / mpxjTask.BCWS.Cost * 100 : 0);  //Schedule variance in percent (SV%)
						mpxjTask.TeamStatusPending = new MPPBool(mFile, false);
						// Text6-10 continue at the consecutive keys 66-70, and Text11-30 use
						// 317-336.
						mpxjTask.Text1 = MPPUtility.getUnicodeString(varData.getArray(uniqueID, 51, mFile.Outline_Code.LookupTableValues));
						mpxjTask.Text2 = MPPUtility.getUnicodeString(varData.getArray(uniqueID, 54, mFile.Outline_Code.LookupTableValues));
						mpxjTask.Text3 = MPPUtility.getUnicodeString(varData.getArray(uniqueID, 57, mFile.Outline_Code.LookupTableValues));
						mpxjTask.Text4 = MPPUtility.getUnicodeString(varData.getArray(uniqueID, 60, mFile.Outline_Code.LookupTableValues));
						mpxjTask.Text5 = MPPUtility.getUnicodeString(varData.getArray(uniqueID, 63, mFile.Outline_Code.LookupTableValues));
						mpxjTask.Text6 = MPPUtility.getUnicodeString(varData.getArray(uniqueID, 66, mFile.Outline_Code.LookupTableValues));
						mpxjTask.Text7 = MPPUtility.getUnicodeString(varData.getArray(uniqueID, 67, mFile.Outline_Code.LookupTableValues));
						mpxjTask.Text8 = MPPUtility.getUnicodeString(varData.getArray(uniqueID, 68, mFile.Outline_Code.LookupTableValues));
						mpxjTask.Text9 = MPPUtility.getUnicodeString(varData.getArray(uniqueID, 69, mFile.Outline_Code.LookupTableValues));
						mpxjTask.Text10 = MPPUtility.getUnicodeString(varData.getArray(uniqueID, 70, mFile.Outline_Code.LookupTableValues));
						mpxjTask.Text11 = MPPUtility.getUnicodeString(varData.getArray(uniqueID, 317, mFile.Outline_Code.LookupTableValues));
						mpxjTask.Text12 = MPPUtility.getUnicodeString(varData.getArray(uniqueID, 318, mFile.Outline_Code.LookupTableValues));
						mpxjTask.Text13 = MPPUtility.getUnicodeString(varData.getArray(uniqueID, 319, mFile.Outline_Code.LookupTableValues));
						mpxjTask.Text14 = MPPUtility.getUnicodeString(varData.getArray(uniqueID, 320, mFile.Outline_Code.LookupTableValues));
						mpxjTask.Text15 = MPPUtility.getUnicodeString(varData.getArray(uniqueID, 321, mFile.Outline_Code.LookupTableValues));
						mpxjTask.Text16 = MPPUtility.getUnicodeString(varData.getArray(uniqueID, 322, mFile.Outline_Code.LookupTableValues));
						mpxjTask.Text17 = MPPUtility.getUnicodeString(varData.getArray(uniqueID, 323, mFile.Outline_Code.LookupTableValues));
						mpxjTask.Text18 = MPPUtility.getUnicodeString(varData.getArray(uniqueID, 324, mFile.Outline_Code.LookupTableValues));
						mpxjTask.Text19 = MPPUtility.getUnicodeString(varData.getArray(uniqueID, 325, mFile.Outline_Code.LookupTableValues));
						mpxjTask.Text20 = MPPUtility.getUnicodeString(varData.getArray(uniqueID, 326, mFile.Outline_Code.LookupTableValues));
						mpxjTask.Text21 = MPPUtility.getUnicodeString(varData.getArray(uniqueID, 327, mFile.Outline_Code.LookupTableValues));
						mpxjTask.Text22 = MPPUtility.getUnicodeString(varData.getArray(uniqueID, 328, mFile.Outline_Code.LookupTableValues));
						mpxjTask.Text23 = MPPUtility.getUnicodeString(varData.getArray(uniqueID, 329, mFile.Outline_Code.LookupTableValues));
						mpxjTask.Text24 = MPPUtility.getUnicodeString(varData.getArray(uniqueID, 330, mFile.Outline_Code.LookupTableValues));
						mpxjTask.Text25 = MPPUtility.getUnicodeString(varData.getArray(uniqueID, 331, mFile.Outline_Code.LookupTableValues));
						mpxjTask.Text26 = MPPUtility.getUnicodeString(varData.getArray(uniqueID, 332, mFile.Outline_Code.LookupTableValues));
						mpxjTask.Text27 = MPPUtility.getUnicodeString(varData.getArray(uniqueID, 333, mFile.Outline_Code.LookupTableValues));
						mpxjTask.Text28 = MPPUtility.getUnicodeString(varData.getArray(uniqueID, 334, mFile.Outline_Code.LookupTableValues));
						mpxjTask.Text29 = MPPUtility.getUnicodeString(varData.getArray(uniqueID, 335, mFile.Outline_Code.LookupTableValues));
						mpxjTask.Text30 = MPPUtility.getUnicodeString(varData.getArray(uniqueID, 336, mFile.Outline_Code.LookupTableValues));
						mpxjTask.TotalSlack = new MPPDuration(mFile, 0, -1);
						mpxjTask.Type = new MPPTaskType(mFile, MPPUtility.getShort(data, 126));
						// The unique-ID and WBS relation properties are given the same
						// Predecessors and Successors values created above rather than values of
						// their own.
						mpxjTask.UniqueIDPredecessors = mpxjTask.Predecessors;
						mpxjTask.UniqueIDSuccessors = mpxjTask.Successors;
						mpxjTask.UpdateNeeded = new MPPBool(mFile, false);
						// VAC = BaselineCost - EAC; with EAC equal to BaselineCost as traced
						// above, it is zero.
						mpxjTask.VAC = mpxjTask.BaselineCost - mpxjTask.EAC; //Variance at Completion
						mpxjTask.CustomWBS = varData.getUnicodeString(uniqueID, 16);
						mpxjTask.WBSPredecessors = mpxjTask.Predecessors; //Not valid for Task objects WBSpred relation is for Resource Assignments
						mpxjTask.WBSSuccessors = mpxjTask.Successors; //Not valid for Task objects WBSsucc relation is for Resource Assignments      
						// Work is the sum of the actual work at offset 184 and the remaining work
						// at offset 192. Example: 120 actual plus 360 remaining gives 480.
						mpxjTask.Work = mpxjTask.ActualWork + mpxjTask.RemainingWork;
					}
					// Each SubprojectInfo whose TaskUniqueId matches marks the task as an unloaded
					// subproject, for both MPP12 and MPP14 records; the scan does not stop, so
					// with several matches the last one's path and info are kept.
					foreach (SubprojectInfo info in mFile.SubProjectsInfo.Values)
					{
						if (info.TaskUniqueId == mpxjTask.UniqueID)
						{
							mpxjTask.IsSubproject = true;
							mpxjTask.IsSubprojectLoaded = false;
							mpxjTask.SubprojectFile = info.SubProjectLocalPath;
							mpxjTask.SubPrjInfo = info;
						}
					}
					// Header updates run only while IsFirst is true; the first non-null task with
					// a unique ID of 0 or more clears it, so every later task skips this block
					// entirely.
					if (mFile.ProjectHeader.IsFirst)
					{
						// Task 0 passes its priority, and whether its constraint is as soon as
						// possible, to the header.
						if (mpxjTask.UniqueID == 0 && mFile.ProjectHeader.IsFirst)
						{
							mFile.ProjectHeader.Priority = mpxjTask.Priority;
							mFile.ProjectHeader.StartSoon = (mpxjTask.ConstraintType.Type == ConstraintTypeEnum.AS_SOON_AS_POSSIBLE);
						}
						if ((mpxjTask.UniqueID >= 0) && (!mpxjTask.IsNull))
						{
							mFile.ProjectHeader.IsFirst = false;
							// A header date with a year before 1980 counts as unset and is
							// replaced by the task's date; the next two lines then widen the range
							// to the task's start and finish.
							if (mFile.ProjectHeader.StartDate.Year < 1980) mFile.ProjectHeader.StartDate = mpxjTask.Start.Date;
							if (mFile.ProjectHeader.FinishDate.Year < 1980) mFile.ProjectHeader.FinishDate = mpxjTask.Finish.Date;
							if (mpxjTask.Start.Date.Ticks < mFile.ProjectHeader.StartDate.Ticks) mFile.ProjectHeader.StartDate = mpxjTask.Start.Date;
							if (mpxjTask.Finish.Date.Ticks > mFile.ProjectHeader.FinishDate.Ticks) mFile.ProjectHeader.FinishDate = mpxjTask.Finish.Date;
							// Calculate the Actual Start & Finish dates
							if (ValidateDate(mpxjTask.ActualStart.Date))
							{
								// The header's actual start is set or moved earlier only when
								// ValidateDate accepts the task's actual start; the actual finish
								// below is handled the same way, moving later.
								if (mFile.ProjectHeader.ActualStart.Year < 1980) mFile.ProjectHeader.ActualStart = mpxjTask.ActualStart.Date;
								if (mpxjTask.ActualStart.Date.Ticks < mFile.ProjectHeader.ActualStart.Ticks) mFile.ProjectHeader.ActualStart = mpxjTask.ActualStart.Date;
							}
							// Calculate the BaselineStart & BaselineFinish dates
							if (mFile.ProjectHeader.BaselineStart.Year < 1980) mFile.ProjectHeader.BaselineStart = mFile.ProjectHeader.StartDate;
							// Baseline start is seeded from the header start date when unset,
							// pulled back to the start date if later, then to the task's baseline
							// start if that is valid and earlier; baseline finish below mirrors
							// this, moving later.
							if (mFile.ProjectHeader.StartDate.Ticks < mFile.ProjectHeader.BaselineStart.Ticks) mFile.ProjectHeader.BaselineStart = mFile.ProjectHeader.StartDate;
							if (ValidateDate(mpxjTask.BaselineStart.Date))
							{
								if (mpxjTask.BaselineStart.Date.Ticks < mFile.ProjectHeader.BaselineStart.Ticks) mFile.ProjectHeader.BaselineStart = mpxjTask.BaselineStart.Date;
							}
							if (ValidateDate(mpxjTask.ActualFinish.Date))
							{
								if (mFile.ProjectHeader.ActualFinish.Year < 1980) mFile.ProjectHeader.ActualFinish = mpxjTask.ActualFinish.Date;
								if (mpxjTask.ActualFinish.Date.Ticks > mFile.ProjectHeader.ActualFinish.Ticks) mFile.ProjectHeader.ActualFinish = mpxjTask.ActualFinish.Date;
							}
							if (mFile.ProjectHeader.BaselineFinish.Year < 1980) mFile.ProjectHeader.BaselineFinish = mFile.ProjectHeader.FinishDate;
							if (mFile.ProjectHeader.FinishDate.Ticks > mFile.ProjectHeader.BaselineFinish.Ticks) mFile.ProjectHeader.BaselineFinish = mFile.ProjectHeader.FinishDate;
							if (ValidateDate(mpxjTask.BaselineFinish.Date))
							{
								if (mpxjTask.BaselineFinish.Date.Ticks > mFile.ProjectHeader.BaselineFinish.Ticks) mFile.ProjectHeader.BaselineFinish = mpxjTask.BaselineFinish.Date;
							}
						}
					}
				}

			}

			// Links each queued child to its parent by unique ID; a parent ID with no matching
			// task leaves the child without a ParentTask. Example: entry (12, 3) sets task 12's
			// parent to task 3 if task 3 was loaded.
			foreach (KeyValuePair<object, object> entry in outlineHash)
			{
				if (mFile.TasksUniqueIDs.Contains(entry.Value))
				{
					((Task)mFile.TasksUniqueIDs[entry.Key]).ParentTask = (Task)mFile.TasksUniqueIDs[entry.Value];
				}
			}
			// SetNulls runs only after parents are linked and before the project name is written
			// into task 0.
			SetNulls(mFile);
			// fix up project name
			if (mFile.TasksUniqueIDs.Contains(0))
			{
				((Task)mFile.TasksUniqueIDs[0]).Name = mFile.ProjectHeader.ProjectTab;
			}
		}
	}
}
