/*
 * Builds the project's task list from MPP9 task blocks: each record named in the task map is read
 * and a populated Task is added to the project file, and null placeholders are set aside and later
 * replaced. The fixed record chooses the path. Records of length 206 or 214 are handed to
 * MPP14File.processTask14, and all others are decoded field by field from fixed offsets, the
 * var-data store and an extended-data block. The loop also fills the file's UniqueID and ID
 * indexes. It widens the project header's dates from the first eligible task, and at the end sorts
 * AllTasks and renames a UniqueID 0 task.
 */
namespace ValdeTra.Mpp
{
	using System;

	using ValdeTra.Support.Collections;

	/// <summary>
	/// Reads MPP9 file format for MS Project.
	/// </summary>
	internal partial class MPP9File
	{
		/// <summary>
		/// Walks taskMap in key order, which sets the order tasks are created and IDs are assigned,
		/// and fills mFile's task collections. Each collection is cleared or replaced first, so the
		/// method rebuilds the task list for the file rather than appending to it. Of the
		/// parameters, the var data, fixed meta, fixed data and task map are read. The fixed
		/// buffers are looked up by the offset that the task map stores for each UniqueID.
		/// </summary>
		private void  processTaskData(MPPFile mFile, Var2Data outlineCodeVarData, Var2Data mTaskVarData, FixedMeta mTaskFixedMeta, FixedData mTaskFixedData, SortedList mTaskMap)
		{
			// Local aliases for the parameters; the body reads only these aliases.
			Var2Data varMeta = mTaskVarData;
			FixedMeta fixedMeta = mTaskFixedMeta;
			FixedData fixedData = mTaskFixedData;
			SortedList taskMap = mTaskMap;
			int offset;
			int id, uniqueID;
			Task parentTask;
			// Running ID. A null record without its own positive ID takes the previous record's ID
			// plus one, so this must carry over between iterations.
			int lastID = 0;
			byte[] data, metaData;
			// Null placeholder tasks keyed by their assigned ID, so that a later null record with
			// the same positive ID can take the earlier one's place.
			SortedList nullTasks = new SortedList();
			// When true, the Duration1-10, Number1-20 and OutlineCode1-10 fields are filled with
			// defaults instead of being read from var data.
			bool trustMSP = true;
			MPXCalendar cal = null, projCal = mFile.GetProjectCalendar();
			
			// trustMSP is false only when the var meta reports any of these custom Duration,
			// Number or OutlineCode field types, and only then are those fields read per task.
			int[] fieldsToCheck = new int[]{TASK_DURATION1, TASK_DURATION2, TASK_DURATION3, TASK_DURATION4, TASK_DURATION5, TASK_DURATION6, TASK_DURATION7, TASK_DURATION8, TASK_DURATION9, TASK_DURATION10, TASK_NUMBER1, TASK_NUMBER2, TASK_NUMBER3, TASK_NUMBER4, TASK_NUMBER5, TASK_NUMBER6, TASK_NUMBER7, TASK_NUMBER8, TASK_NUMBER9, TASK_NUMBER10, TASK_NUMBER11, TASK_NUMBER12, TASK_NUMBER13, TASK_NUMBER14, TASK_NUMBER15, TASK_NUMBER16, TASK_NUMBER17, TASK_NUMBER18, TASK_NUMBER19, TASK_NUMBER20, TASK_OUTLINECODE1, TASK_OUTLINECODE2, TASK_OUTLINECODE3, TASK_OUTLINECODE4, TASK_OUTLINECODE5, TASK_OUTLINECODE6, TASK_OUTLINECODE7, TASK_OUTLINECODE8, TASK_OUTLINECODE9, TASK_OUTLINECODE10};
			if (!varMeta.m_metaContainsAnytype(fieldsToCheck))
			{
				trustMSP = true;
			}
			else
			{
				trustMSP = false;
			}
			
			// The status date is the reference for the schedule status computed later. An unset
			// status date (DateTime.MinValue) falls back to the machine's current date.
			DateTime today = mFile.ProjectHeader.DateStatus;
			if (today == DateTime.MinValue)
				today = DateTime.Today;
			// A task whose Start lies after this day is classed as a future task without any
			// calendar arithmetic.
			DateTime tomorrow = today.AddDays(1.0);
			
			// Fresh lookup tables replace any earlier ones. UniqueID and ID each map to the first
			// task that claims them, because later duplicates are not added.
			mFile.TasksUniqueIDs = new SortedList();
			mFile.TasksIDs = new ValdeTra.Support.Collections.SortedList<int, Task>();
			bool is14Format = false;

			// allTasks is keyed by UniqueID and is filled as records are read. The sort at the end
			// works on AllTasks.
			mFile.allTasks.Clear();
			for (int i = 0; i < taskMap.Count; i++)
			{
				// SortedList.GetKey(i) returns keys in ascending order, so tasks are processed by
				// increasing UniqueID.
				uniqueID = (int)taskMap.GetKey(i);
				offset = (int)taskMap[(int)uniqueID];
				
				// The buffer called metaData comes from fixedData and the one called data from
				// fixedMeta. The offsets below index them under these names: metaData for dates,
				// costs and durations, data for flag bits.
				metaData = fixedData.getByteArrayValue(offset);
				data = fixedMeta.getByteArrayValue(offset);

				// Sticky flag. Once any record of length 206 or 214 has been seen, every later
				// record longer than 214 is skipped by the check below.
				is14Format = is14Format || (metaData.Length == 206 || metaData.Length == 214);

				// A record is skipped only when it is shorter than both MINIMUM_EXPECTED_TASK_SIZE
				// and 8 bytes, which is the smaller of the two. Skipped records create no Task and
				// leave lastID unchanged.
				if (((metaData.Length < MINIMUM_EXPECTED_TASK_SIZE) && (metaData.Length < 8))
						|| (is14Format && (214 < metaData.Length)))
				{
					continue;
				}
				
				// construct the task item
				// remember, tasks are collected by ID since they are used later by other methods
				Task task = mFile.addTask();
				// UniqueID comes from the task map key, not from the record bytes.
				task.UniqueID = uniqueID;
				// The first byte of the fixed-meta record is compared with FLAGS.NULL. This
				// decides between the placeholder path and the full decode.
				task.IsNull = (data[0] == FLAGS.NULL);
				// Added before the null or non-null paths run, so even a null task that is
				// replaced later stays in allTasks under its UniqueID.
				mFile.allTasks.Add(task.UniqueID, task);
				// Null tasks become blank placeholders that keep their place in the ID sequence.
				if (task.IsNull)
				{
					parentTask = null;
					
					// The stored ID is at byte 4. A positive value is used as given, and zero or a
					// negative value means "next after the previous task".
					id = MPPUtility.getInt(metaData, 4);
					if (id > 0)
					{
						
						// A placeholder already holding this ID is dropped from AllTasks,
						// nullTasks and both lookup tables, so the new null record takes its ID.
						// allTasks, keyed by UniqueID, still keeps the older entry.
						if (nullTasks.Contains(id))
						{
							parentTask = (Task) nullTasks[id];
							mFile.AllTasks.Remove(parentTask);

							nullTasks.RemoveAt(nullTasks.IndexOfKey(id));
							mFile.TasksUniqueIDs.Remove(parentTask.UniqueID);
							mFile.TasksIDs.Remove(parentTask.ID);
						}
						
						// lastID follows positive IDs, so a later record with no ID continues from
						// here.
						lastID = id;
					}
					else
					{
						// Example: the previous record had ID 7 and this null record stores 0, so
						// the placeholder gets ID 8.
						lastID = lastID + 1;
					}
					int uid = lastID;
					
					// ID and VisibleID are both the computed lastID for placeholders.
					task.ID = lastID;
					task.VisibleID = uid;
					
					// Placeholders sit at outline level 1, and the original level is copied so
					// later outline changes can be compared against it.
					task.OutlineLevel = 1;
					task.OutlineLevelOriginal = task.OutlineLevel;
					MPPBool marked, milestone, critical, hideBar, summary, rollup;
					// All the placeholder's flags start false from a single value.
					task.Rollup = rollup = task.Summary = new MPPBool(mFile, false);
					task.HideBar = hideBar = rollup;
					task.Critical = critical = hideBar;
					task.Milestone = milestone = critical;
					task.Marked = marked = milestone;
					// Zero duration for both the current and baseline duration.
					task.BaselineDuration = task.Duration = new MPPDuration(mFile, 0, 0);
					MPPDate baselineFinish, baselineStart;
					// Start, Finish, BaselineStart and BaselineFinish all take the project
					// header's start date, so a placeholder occupies no time span.
					task.Start = baselineFinish = task.Finish = new MPPDate(mFile, mFile.ProjectHeader.StartDate);
					task.BaselineFinish = baselineStart = baselineFinish;
					task.BaselineStart = baselineStart;
					MPPCost baselineCost;
					task.Cost = baselineCost = new MPPCost(mFile, 0.0);
					task.BaselineCost = baselineCost;
					// DateTime.MinValue stands for "no deadline" throughout this method.
					task.Deadline = new MPPDate(mFile, DateTime.MinValue);
					task.Name = "";
					task.Priority = 0;
					task.Type = new MPPTaskType(mFile, 0);
					task.Cost = baselineCost = new MPPCost(mFile, 0.0);
					task.BaselineCost = baselineCost;
					task.ExternalTask = new MPPBool(mFile, false);
					
					// Registers the placeholder under its ID so that a later null record with the
					// same positive ID can replace it.
					nullTasks.Add(lastID, task);
					// The lookups keep the first task for a key. The check avoids adding a second
					// task under a key that is already present.
					if (!(mFile.TasksUniqueIDs.ContainsKey(task.UniqueID)))
						mFile.TasksUniqueIDs.Add(task.UniqueID, task);
					if (!(mFile.TasksIDs.ContainsKey(task.ID)))
						mFile.TasksIDs.Add(task.ID, task);
				}
				else
				{
					// For real tasks the UniqueID read from the map is also kept as OldUniqueID.
					task.OldUniqueID = uniqueID;

					// The stored ID at byte 4 is used as given, even when zero, and lastID follows
					// it so that null records after this one number on from here.
					int tempValue_0 = MPPUtility.getInt(metaData, 4);
					lastID = tempValue_0;
					int uid = tempValue_0;
					task.ID = tempValue_0;
					task.VisibleID = uid;

					// The first task with a given UniqueID or ID wins these lookups, and later
					// duplicates stay only in the task collections.
					if (!(mFile.TasksUniqueIDs.ContainsKey(task.UniqueID)))
						mFile.TasksUniqueIDs.Add(task.UniqueID, task);
					if (!(mFile.TasksIDs.ContainsKey(task.ID)))
						mFile.TasksIDs.Add(task.ID, task);

					// Baseline splits are read for every non-null task, before the format branch,
					// from the var-data entry with type 145 for this UniqueID.
					processBaselineTaskSplits(mFile, varMeta.getByteArray(uniqueID, 145), uniqueID);


					// Records of these two lengths are decoded by the MPP14 reader, which is given
					// the same buffers. Only the name is read here, from var type 26, and the file
					// is flagged IsFrom2010.
					if (metaData.Length == 206 || metaData.Length == 214)
					{
						MPP14File.processTask14(mFile, task, metaData, null, data, null, varMeta, uniqueID);
						task.Name = varMeta.getUnicodeString(uniqueID, 26);
						mFile.IsFrom2010 = true;
					}
					else
					{
						// MPP9 layout: each value below comes from a fixed byte offset in
						// metaData, a flag bit in data, or a typed entry in var data looked up by
						// UniqueID.
						task.ActualCost = new MPPCost(mFile, MPPUtility.getDouble(metaData, 216));
						task.ActualDuration = new MPPDuration(mFile, MPPUtility.getInt(metaData, 66), MPPUtility.getShort(metaData, 64));
						task.ActualFinish = new MPPDate(mFile, MPPUtility.getTimestamp(metaData, 100));
						task.ActualOvertimeCost = new MPPCost(mFile, varMeta.getDouble(uniqueID, TASK_ACTUAL_OVERTIME_COST));
						task.ActualOvertimeWork = new MPPWork(mFile, varMeta.getDouble(uniqueID, TASK_ACTUAL_OVERTIME_WORK));
						task.ActualOvertimeWorkProtected = new MPPWork(mFile, 0.0);
						task.ActualStart = new MPPDate(mFile, MPPUtility.getTimestamp(metaData, 96));
						task.ActualWork = new MPPWork(mFile, MPPUtility.getDouble(metaData, 184));
						task.ActualWorkProtected = new MPPWork(mFile, 0.0);
						task.ACWP = new MPPCost(mFile, 0.0);
						task.Assignment = new MPPBool(mFile, false);
						// Durations with units -1 are used here and elsewhere in this method as
						// "no value" defaults.
						task.AssignmentDelay = new MPPDuration(mFile, 0, -1);
						task.AssignmentUnits = new MPPPercent(mFile, 0);
						// Agile fields are initialised by Task itself, and nothing here reads them
						// from the record.
						task.InitAgileFields();
						// Only the primary baseline's cost, duration, start, finish and work are
						// read from the record, and Baseline1-10 get zero or MinValue defaults.
						task.BaselineCost = new MPPCost(mFile, MPPUtility.getDouble(metaData, 232));
						task.Baseline1Cost = new MPPCost(mFile, 0.0);
						task.Baseline2Cost = new MPPCost(mFile, 0.0);
						task.Baseline3Cost = new MPPCost(mFile, 0.0);
						task.Baseline4Cost = new MPPCost(mFile, 0.0);
						task.Baseline5Cost = new MPPCost(mFile, 0.0);
						task.Baseline6Cost = new MPPCost(mFile, 0.0);
						task.Baseline7Cost = new MPPCost(mFile, 0.0);
						task.Baseline8Cost = new MPPCost(mFile, 0.0);
						task.Baseline9Cost = new MPPCost(mFile, 0.0);
						task.Baseline10Cost = new MPPCost(mFile, 0.0);
						task.BaselineDuration = new MPPDuration(mFile, MPPUtility.getInt(metaData, 74), MPPUtility.getShort(metaData, 78));
						// Each default numbered-baseline duration is zero with units value 2.
						task.Baseline1Duration = new MPPDuration(mFile, 0, 2);
						task.Baseline2Duration = new MPPDuration(mFile, 0, 2);
						task.Baseline3Duration = new MPPDuration(mFile, 0, 2);
						task.Baseline4Duration = new MPPDuration(mFile, 0, 2);
						task.Baseline5Duration = new MPPDuration(mFile, 0, 2);
						task.Baseline6Duration = new MPPDuration(mFile, 0, 2);
						task.Baseline7Duration = new MPPDuration(mFile, 0, 2);
						task.Baseline8Duration = new MPPDuration(mFile, 0, 2);
						task.Baseline9Duration = new MPPDuration(mFile, 0, 2);
						task.Baseline10Duration = new MPPDuration(mFile, 0, 2);
						task.BaselineFinish = new MPPDate(mFile, MPPUtility.getTimestamp(metaData, 108));
						task.Baseline1Finish = new MPPDate(mFile, DateTime.MinValue);
						task.Baseline2Finish = new MPPDate(mFile, DateTime.MinValue);
						task.Baseline3Finish = new MPPDate(mFile, DateTime.MinValue);
						task.Baseline4Finish = new MPPDate(mFile, DateTime.MinValue);
						task.Baseline5Finish = new MPPDate(mFile, DateTime.MinValue);
						task.Baseline6Finish = new MPPDate(mFile, DateTime.MinValue);
						task.Baseline7Finish = new MPPDate(mFile, DateTime.MinValue);
						task.Baseline8Finish = new MPPDate(mFile, DateTime.MinValue);
						task.Baseline9Finish = new MPPDate(mFile, DateTime.MinValue);
						task.Baseline10Finish = new MPPDate(mFile, DateTime.MinValue);
						task.BaselineStart = new MPPDate(mFile, MPPUtility.getTimestamp(metaData, 104));
						task.Baseline1Start = new MPPDate(mFile, DateTime.MinValue);
						task.Baseline2Start = new MPPDate(mFile, DateTime.MinValue);
						task.Baseline3Start = new MPPDate(mFile, DateTime.MinValue);
						task.Baseline4Start = new MPPDate(mFile, DateTime.MinValue);
						task.Baseline5Start = new MPPDate(mFile, DateTime.MinValue);
						task.Baseline6Start = new MPPDate(mFile, DateTime.MinValue);
						task.Baseline7Start = new MPPDate(mFile, DateTime.MinValue);
						task.Baseline8Start = new MPPDate(mFile, DateTime.MinValue);
						task.Baseline9Start = new MPPDate(mFile, DateTime.MinValue);
						task.Baseline10Start = new MPPDate(mFile, DateTime.MinValue);
						task.BaselineWork = new MPPWork(mFile, MPPUtility.getDouble(metaData, 176));
						task.Baseline1Work = new MPPWork(mFile, 0.0);
						task.Baseline2Work = new MPPWork(mFile, 0.0);
						task.Baseline3Work = new MPPWork(mFile, 0.0);
						task.Baseline4Work = new MPPWork(mFile, 0.0);
						task.Baseline5Work = new MPPWork(mFile, 0.0);
						task.Baseline6Work = new MPPWork(mFile, 0.0);
						task.Baseline7Work = new MPPWork(mFile, 0.0);
						task.Baseline8Work = new MPPWork(mFile, 0.0);
						task.Baseline9Work = new MPPWork(mFile, 0.0);
						task.Baseline10Work = new MPPWork(mFile, 0.0);
						task.BCWP = new MPPCost(mFile, 0.0);
						task.BCWS = new MPPCost(mFile, 0.0);
						task.BookingType = new MPPBookingType(mFile, MPPBookingTypeEnum.PROPOSED);
						// Collapsed is a plain bool from bit 0x02 of data byte 12, unlike most
						// flags, which are wrapped in MPPBool.
						task.Collapsed = ((data[12] & 2) != 0);
						task.Confirmed = new MPPBool(mFile, false);
						task.ConstraintDate = new MPPDate(mFile, MPPUtility.getTimestamp(metaData, 112));
						task.ConstraintType = new MPPConstraintType(mFile, MPPUtility.getShort(metaData, 80));
						task.Contact = varMeta.getUnicodeString(uniqueID, TASK_CONTACT);

						// Cost comes from offset 200, and Cost1-10 are read from var data by field
						// type and UniqueID.
						task.Cost = new MPPCost(mFile, MPPUtility.getDouble(metaData, 200));
						task.Cost1 = new MPPCost(mFile, varMeta.getDouble(uniqueID, TASK_COST1));
						task.Cost2 = new MPPCost(mFile, varMeta.getDouble(uniqueID, TASK_COST2));
						task.Cost3 = new MPPCost(mFile, varMeta.getDouble(uniqueID, TASK_COST3));
						task.Cost4 = new MPPCost(mFile, varMeta.getDouble(uniqueID, TASK_COST4));
						task.Cost5 = new MPPCost(mFile, varMeta.getDouble(uniqueID, TASK_COST5));
						task.Cost6 = new MPPCost(mFile, varMeta.getDouble(uniqueID, TASK_COST6));
						task.Cost7 = new MPPCost(mFile, varMeta.getDouble(uniqueID, TASK_COST7));
						task.Cost8 = new MPPCost(mFile, varMeta.getDouble(uniqueID, TASK_COST8));
						task.Cost9 = new MPPCost(mFile, varMeta.getDouble(uniqueID, TASK_COST9));
						task.Cost10 = new MPPCost(mFile, varMeta.getDouble(uniqueID, TASK_COST10));
						
						// A task calendar ID of -1 means the task uses the project calendar. cal
						// keeps the choice for the status calculation further down.
						int calendarID = MPPUtility.getInt(metaData, 160);
						
						if (calendarID != - 1)
						{
							// The lookup result is used as is. If it is null, the status step
							// falls back to the project calendar.
							task.TaskCalendar = mFile.getBaseCalendarByUniqueID(calendarID);
							cal = task.TaskCalendar;
						}
						else
						{
							cal = projCal;
						}
						
						// CPI = BCWP / ACWP, and it is zero when ACWP is zero. With ACWP set to 0
						// above, the guard makes CPI zero here.
						task.CPI = new MPPNumber(mFile, (task.ACWP.Cost != decimal.Zero) ? task.BCWP.Cost / task.ACWP.Cost : decimal.Zero);
						task.Created = new MPPDate(mFile, MPPUtility.getTimestamp(metaData, 130));
						task.Critical = new MPPBool(mFile, ((data[8] & 0x40) != 0));
						// Cost variance is BCWP minus ACWP, using the MPPCost subtraction
						// operator.
						task.CV = task.BCWP - task.ACWP;
						// CV% = CV / BCWP × 100, and it is zero when BCWP is zero, to avoid
						// dividing by zero.
						task.CVPercent = new MPPPercent(mFile, (task.BCWP.Cost != decimal.Zero) ? task.CV.Cost / task.BCWP.Cost * new decimal(100) : decimal.Zero);
						task.Date1 = new MPPDate(mFile, varMeta.getTimestamp(uniqueID, TASK_DATE1));
						task.Date2 = new MPPDate(mFile, varMeta.getTimestamp(uniqueID, TASK_DATE2));
						task.Date3 = new MPPDate(mFile, varMeta.getTimestamp(uniqueID, TASK_DATE3));
						task.Date4 = new MPPDate(mFile, varMeta.getTimestamp(uniqueID, TASK_DATE4));
						task.Date5 = new MPPDate(mFile, varMeta.getTimestamp(uniqueID, TASK_DATE5));
						task.Date6 = new MPPDate(mFile, varMeta.getTimestamp(uniqueID, TASK_DATE6));
						task.Date7 = new MPPDate(mFile, varMeta.getTimestamp(uniqueID, TASK_DATE7));
						task.Date8 = new MPPDate(mFile, varMeta.getTimestamp(uniqueID, TASK_DATE8));
						task.Date9 = new MPPDate(mFile, varMeta.getTimestamp(uniqueID, TASK_DATE9));
						task.Date10 = new MPPDate(mFile, varMeta.getTimestamp(uniqueID, TASK_DATE10));

						// Bit 0x04 of metaData byte 147 marks a deadline as present. Without it
						// the offset-164 timestamp is ignored and Deadline is MinValue.
						if ((metaData[147] & 4) != 0)
						{
							task.Deadline = new MPPDate(mFile, MPPUtility.getTimestamp(metaData, 164));
						}
						else
						{
							task.Deadline = new MPPDate(mFile, DateTime.MinValue);
						}
						
						// The Estimated flag is derived from the units short at offset 64, the
						// same short that gives Duration its units.
						task.Estimated = new MPPBool(mFile, getDurationEstimated(MPPUtility.getShort(metaData, 64)));
						// Duration is the count at offset 60 with units from offset 64. The slack,
						// remaining and actual durations reuse those units.
						task.Duration = new MPPDuration(mFile, MPPUtility.getInt(metaData, 60), MPPUtility.getShort(metaData, 64), task.Estimated.Bool);
						
						// Custom durations default to zero with units -1 unless the var meta
						// reports any of the listed custom field types.
						if (trustMSP)
						{
							task.Duration1 = new MPPDuration(mFile, 0, -1, false);
							task.Duration2 = new MPPDuration(mFile, 0, -1, false);
							task.Duration3 = new MPPDuration(mFile, 0, -1, false);
							task.Duration4 = new MPPDuration(mFile, 0, -1, false);
							task.Duration5 = new MPPDuration(mFile, 0, -1, false);
							task.Duration6 = new MPPDuration(mFile, 0, -1, false);
							task.Duration7 = new MPPDuration(mFile, 0, -1, false);
							task.Duration8 = new MPPDuration(mFile, 0, -1, false);
							task.Duration9 = new MPPDuration(mFile, 0, -1, false);
							task.Duration10 = new MPPDuration(mFile, 0, -1, false);
						}
						else
						{
							// Each custom duration pairs a var-data count with its own units
							// field, both looked up by UniqueID.
							task.Duration1 = new MPPDuration(mFile, varMeta.getInt2(uniqueID, TASK_DURATION1), varMeta.getShort2(uniqueID, TASK_DURATION1_UNITS));
							task.Duration2 = new MPPDuration(mFile, varMeta.getInt2(uniqueID, TASK_DURATION2), varMeta.getShort2(uniqueID, TASK_DURATION2_UNITS));
							task.Duration3 = new MPPDuration(mFile, varMeta.getInt2(uniqueID, TASK_DURATION3), varMeta.getShort2(uniqueID, TASK_DURATION3_UNITS));
							task.Duration4 = new MPPDuration(mFile, varMeta.getInt2(uniqueID, TASK_DURATION4), varMeta.getShort2(uniqueID, TASK_DURATION4_UNITS));
							task.Duration5 = new MPPDuration(mFile, varMeta.getInt2(uniqueID, TASK_DURATION5), varMeta.getShort2(uniqueID, TASK_DURATION5_UNITS));
							task.Duration6 = new MPPDuration(mFile, varMeta.getInt2(uniqueID, TASK_DURATION6), varMeta.getShort2(uniqueID, TASK_DURATION6_UNITS));
							task.Duration7 = new MPPDuration(mFile, varMeta.getInt2(uniqueID, TASK_DURATION7), varMeta.getShort2(uniqueID, TASK_DURATION7_UNITS));
							task.Duration8 = new MPPDuration(mFile, varMeta.getInt2(uniqueID, TASK_DURATION8), varMeta.getShort2(uniqueID, TASK_DURATION8_UNITS));
							task.Duration9 = new MPPDuration(mFile, varMeta.getInt2(uniqueID, TASK_DURATION9), varMeta.getShort2(uniqueID, TASK_DURATION9_UNITS));
							task.Duration10 = new MPPDuration(mFile, varMeta.getInt2(uniqueID, TASK_DURATION10), varMeta.getShort2(uniqueID, TASK_DURATION10_UNITS));
						}

						// A CPI of zero or less is replaced by 1 so the EAC division cannot divide
						// by zero.
						decimal cpi = ((task.CPI.Number > decimal.Zero)) ? task.CPI.Number : decimal.One;
						// EAC = ACWP + (BaselineCost − BCWP) / cpi. Example: ACWP 0, BCWP 0,
						// BaselineCost 500 and cpi 1 give EAC 500.
						task.EAC = new MPPCost(mFile, task.ACWP.Cost + (task.BaselineCost.Cost - task.BCWP.Cost) / cpi);
						task.EarlyFinish = new MPPDate(mFile, MPPUtility.getTimestamp(metaData, 8));
						task.EarlyStart = new MPPDate(mFile, MPPUtility.getTimestamp(metaData, 148));
						task.EarnedValueMethod = new MPPEarnedValueMethod(mFile, MPPEarnedValueMethodEnum.PERCENT_COMPLETE);
						// Effort driven is bit 0x10 of data byte 11.
						task.EffortDriven = new MPPBool(mFile, ((data[11] & 0x10) != 0));
						
						// The default stays unless the extended data carries field type 1119.
						task.PhysicalPercentComplete = new MPPPercent(mFile, 0);
						// Extended data: the int at byte 4 counts the entries, and entry z (from
						// 1) fills bytes z*8 to z*8+7, a short field type followed by an int
						// offset to its value.
						byte[] extData = varMeta.getByteArray(uniqueID, TASK_EXTENDED_DATA);
						if (extData != null)
						{
							// Under 8 bytes there is no count to read, so the whole block is
							// ignored.
							if (extData.Length >= 8)
							{
								// The count is taken from the block. The loop below stops early if
								// an entry would run past the buffer.
								int validEDValues = MPPUtility.getInt(extData, 4);
								
								for (int z = 1; z <= validEDValues; z++)
								{
									// Entry z needs bytes up to z*8+8. Example: a 16-byte block
									// holds only entry 1, so with a count of 3 the loop stops at z
									// = 2.
									if (z * 8 + 8 > extData.Length)
									{
										break;
									}
									// The field type picks both the decoder and the Task property,
									// which MPPFields.SetTaskPropertyValue chooses by field type.
									int fieldType = MPPUtility.getShort(extData, z * 8);
									int dataOffset = MPPUtility.getInt(extData, z * 8 + 4);
									// An offset outside the buffer skips only this entry. The
									// value readers below also check with HasBytes that enough
									// bytes follow.
									if (dataOffset < 0 || dataOffset > extData.Length)
									{
										continue;
									}

									// Field types 1302-1316 come in groups of three: (fieldType −
									// 1302) % 3 gives 0 or 1 for a date and 2 for a duration.
									// Example: 1304 gives 2, a duration.
									if (fieldType >= 1302 && fieldType <= 1316)
									{
										// Sizes checked: 4 bytes for a timestamp, and 6 bytes for
										// a duration (an int count plus a short of units).
										int index = (fieldType - 1302) % 3;
										switch (index)
										{
											case 0:
											case 1: if (HasBytes(extData, dataOffset, 4)) MPPFields.SetTaskPropertyValue(fieldType, task, new MPPDate(mFile, MPPUtility.getTimestamp(extData, dataOffset))); break;
											case 5: if (HasBytes(extData, dataOffset, 8)) MPPFields.SetTaskPropertyValue(fieldType, task, new MPPCost(mFile, MPPUtility.getDouble(extData, dataOffset))); break;
											case 3: if (HasBytes(extData, dataOffset, 8)) MPPFields.SetTaskPropertyValue(fieldType, task, new MPPWork(mFile, MPPUtility.getDouble(extData, dataOffset))); break;
											case 2: if (HasBytes(extData, dataOffset, 6)) MPPFields.SetTaskPropertyValue(fieldType, task, new MPPDuration(mFile, MPPUtility.getInt(extData, dataOffset), MPPUtility.getShort(extData, dataOffset + 4), getDurationEstimated(MPPUtility.getShort(extData, dataOffset + 4)))); break;
										}
									}
									else if (fieldType >= 1317 && fieldType <= 1331)
									{
										// Same grouping for 1317-1331: 1317 and 1318 are dates and
										// 1319 is a duration, repeating every three types.
										int index = (fieldType - 1317) % 3;
										switch (index)
										{
											case 0:
											case 1: if (HasBytes(extData, dataOffset, 4)) MPPFields.SetTaskPropertyValue(fieldType, task, new MPPDate(mFile, MPPUtility.getTimestamp(extData, dataOffset))); break;
											case 5: if (HasBytes(extData, dataOffset, 8)) MPPFields.SetTaskPropertyValue(fieldType, task, new MPPCost(mFile, MPPUtility.getDouble(extData, dataOffset))); break;
											case 3: if (HasBytes(extData, dataOffset, 8)) MPPFields.SetTaskPropertyValue(fieldType, task, new MPPWork(mFile, MPPUtility.getDouble(extData, dataOffset))); break;
											case 2: if (HasBytes(extData, dataOffset, 6)) MPPFields.SetTaskPropertyValue(fieldType, task, new MPPDuration(mFile, MPPUtility.getInt(extData, dataOffset), MPPUtility.getShort(extData, dataOffset + 4), getDurationEstimated(MPPUtility.getShort(extData, dataOffset + 4)))); break;
										}
									}
									else if (fieldType >= 599 && fieldType <= 608 && HasBytes(extData, dataOffset, 8))
									{
										// Types 599-608 hold 8-byte doubles stored as costs.
										MPPFields.SetTaskPropertyValue(fieldType, task, new MPPCost(mFile, MPPUtility.getDouble(extData, dataOffset)));
									}
									else if (fieldType >= 609 && fieldType <= 638 && HasBytes(extData, dataOffset, 4))
									{
										// Types 609-638 hold 4-byte timestamps stored as dates.
										MPPFields.SetTaskPropertyValue(fieldType, task, new MPPDate(mFile, MPPUtility.getTimestamp(extData, dataOffset)));
									}
									else if (fieldType >= 639 && fieldType <= 648 && HasBytes(extData, dataOffset, 6))
									{
										// Types 639-648 hold durations, and unlike the 1302-1331
										// ranges they carry no estimated flag.
										MPPFields.SetTaskPropertyValue(fieldType, task, new MPPDuration(mFile, MPPUtility.getInt(extData, dataOffset), MPPUtility.getShort(extData, dataOffset + 4)));
									}
									else if (fieldType >= 699 && fieldType <= 738 && HasBytes(extData, dataOffset, 8))
									{
										// Types 699-738 hold doubles stored as plain numbers.
										MPPFields.SetTaskPropertyValue(fieldType, task, new MPPNumber(mFile, MPPUtility.getDouble(extData, dataOffset)));
									}
									else if (fieldType == 72 && HasBytes(extData, dataOffset, 2))
									{
										
										// Type 72 packs enterprise flags into two bytes: Flag1-7
										// use bits 0x02-0x80 of the first byte and Flag8 onward
										// use bits of the second byte.
										task.EnterpriseFlag1 = new MPPBool(mFile, (extData[dataOffset] & 2) != 0);
										task.EnterpriseFlag2 = new MPPBool(mFile, (extData[dataOffset] & 4) != 0);
										task.EnterpriseFlag3 = new MPPBool(mFile, (extData[dataOffset] & 8) != 0);
										task.EnterpriseFlag4 = new MPPBool(mFile, (extData[dataOffset] & 0x10) != 0);
										task.EnterpriseFlag5 = new MPPBool(mFile, (extData[dataOffset] & 0x20) != 0);
										task.EnterpriseFlag6 = new MPPBool(mFile, (extData[dataOffset] & 0x40) != 0);
										task.EnterpriseFlag7 = new MPPBool(mFile, (extData[dataOffset] & 0x80) != 0);
										task.EnterpriseFlag8 = new MPPBool(mFile, (extData[dataOffset + 1] & 1) != 0);
										task.EnterpriseFlag9 = new MPPBool(mFile, (extData[dataOffset + 1] & 2) != 0);
										task.EnterpriseFlag10 = new MPPBool(mFile, (extData[dataOffset + 1] & 4) != 0);
										task.EnterpriseFlag11 = new MPPBool(mFile, (extData[dataOffset + 1] & 8) != 0);
										task.EnterpriseFlag12 = new MPPBool(mFile, (extData[dataOffset + 1] & 0x10) != 0);
										task.EnterpriseFlag13 = new MPPBool(mFile, (extData[dataOffset + 1] & 0x20) != 0);
										task.EnterpriseFlag14 = new MPPBool(mFile, (extData[dataOffset + 1] & 0x40) != 0);
										task.EnterpriseFlag15 = new MPPBool(mFile, (extData[dataOffset + 1] & 0x80) != 0);
										task.EnterpriseFlag16 = new MPPBool(mFile, (extData[dataOffset + 1] & 1) != 0);
										task.EnterpriseFlag17 = new MPPBool(mFile, (extData[dataOffset + 1] & 2) != 0);
										task.EnterpriseFlag18 = new MPPBool(mFile, (extData[dataOffset + 1] & 4) != 0);
										task.EnterpriseFlag19 = new MPPBool(mFile, (extData[dataOffset + 1] & 8) != 0);
										task.EnterpriseFlag20 = new MPPBool(mFile, (extData[dataOffset + 1] & 0x10) != 0);
									}
									else if (fieldType >= 799 && fieldType <= 838)
									{
										// Types 799-838 and 1049-1088 are strings read from the
										// offset. No HasBytes check comes before these reads.
										MPPFields.SetTaskPropertyValue(fieldType, task, MPPUtility.getUnicodeString(extData, dataOffset));
									}
									else if (fieldType >= 859 && fieldType <= 888 && HasBytes(extData, dataOffset, 4))
									{
										MPPFields.SetTaskPropertyValue(fieldType, task, new MPPDate(mFile, MPPUtility.getTimestamp(extData, dataOffset)));
									}
									else if (fieldType >= 889 && fieldType <= 898 && HasBytes(extData, dataOffset, 6))
									{
										MPPFields.SetTaskPropertyValue(fieldType, task, new MPPDuration(mFile, MPPUtility.getInt(extData, dataOffset), MPPUtility.getShort(extData, dataOffset + 4)));
									}
									else if (fieldType >= 1009 && fieldType <= 1048 && HasBytes(extData, dataOffset, 8))
									{
										MPPFields.SetTaskPropertyValue(fieldType, task, new MPPNumber(mFile, MPPUtility.getDouble(extData, dataOffset)));
									}
									else if (fieldType >= 1049 && fieldType <= 1088)
									{
										MPPFields.SetTaskPropertyValue(fieldType, task, MPPUtility.getUnicodeString(extData, dataOffset));
									}

									// Checked separately from the range chain above, since 1119
									// falls in none of those ranges.
									if (fieldType == 1119 && HasBytes(extData, dataOffset, 2))
									{
										task.PhysicalPercentComplete = new MPPPercent(mFile, MPPUtility.getShort(extData, dataOffset));
									}
								}
							}
						}
						// External-task IDs come from var data. The UID field holds two values
						// packed together.
						task.ExternalTask_ID = varMeta.getInt(uniqueID, TASK_EXTERNAL_ID);
						// The low 22 bits hold the external task UID. Example: 0x00C00005 gives 5.
						task.ExternalTask_UID = varMeta.getInt(uniqueID, TASK_EXTERNAL_UID) & 0x3FFFFF;
						// The bits above bit 22, minus one, give the external project ID. Example:
						// 0x00C00005 >> 22 = 3, so the ID is 2.
						task.ExternalProject_ID = ((varMeta.getInt(uniqueID, TASK_EXTERNAL_UID) >> 22) - 1);
						
						// The task counts as external only when the decoded project ID is above
						// zero.
						bool isExternal = task.ExternalProject_ID > 0;
						
						// The first ExternalTasks entry whose ID matches supplies the path, and
						// the loop stops there.
						foreach (SubprojectInfo sp in mFile.ExternalTasks)
						{
							if (task.ExternalProject_ID == sp.ID)
							{
								task.ExternalProjectPath = sp.BrowsePath;
								break;
							}
						}
						task.ExternalTask = new MPPBool(mFile, isExternal);
						task.ExternalPredecessor = new MPPBool(mFile, false);
						task.ExternalSuccessor = new MPPBool(mFile, false);
						task.Finish = new MPPDate(mFile, MPPUtility.getTimestamp(metaData, 92));
						// Finish slack is the int at 32 with the shared duration units from offset
						// 64.
						task.FinishSlack = new MPPDuration(mFile, MPPUtility.getInt(metaData, 32), MPPUtility.getShort(metaData, 64));
						task.Finish1 = new MPPDate(mFile, varMeta.getTimestamp(uniqueID, TASK_FINISH1));
						task.Finish2 = new MPPDate(mFile, varMeta.getTimestamp(uniqueID, TASK_FINISH2));
						task.Finish3 = new MPPDate(mFile, varMeta.getTimestamp(uniqueID, TASK_FINISH3));
						task.Finish4 = new MPPDate(mFile, varMeta.getTimestamp(uniqueID, TASK_FINISH4));
						task.Finish5 = new MPPDate(mFile, varMeta.getTimestamp(uniqueID, TASK_FINISH5));
						task.Finish6 = new MPPDate(mFile, varMeta.getTimestamp(uniqueID, TASK_FINISH6));
						task.Finish7 = new MPPDate(mFile, varMeta.getTimestamp(uniqueID, TASK_FINISH7));
						task.Finish8 = new MPPDate(mFile, varMeta.getTimestamp(uniqueID, TASK_FINISH8));
						task.Finish9 = new MPPDate(mFile, varMeta.getTimestamp(uniqueID, TASK_FINISH9));
						task.Finish10 = new MPPDate(mFile, varMeta.getTimestamp(uniqueID, TASK_FINISH10));
						task.FixedCost = new MPPCost(mFile, MPPUtility.getDouble(metaData, 208));
						// FixedCostAccrual is built without mFile, unlike the other wrapped
						// values.
						task.FixedCostAccrual = new MPPAccrueType(MPPUtility.getShort(metaData, 128));
						// Flag1-20 are consecutive bits starting at bit 0x20 of data byte 37 and
						// ending at bit 0x01 of byte 40.
						task.Flag1 = new MPPBool(mFile, ((data[37] & 0x20) != 0));
						task.Flag2 = new MPPBool(mFile, ((data[37] & 0x40) != 0));
						task.Flag3 = new MPPBool(mFile, ((data[37] & 0x80) != 0));
						task.Flag4 = new MPPBool(mFile, ((data[38] & 1) != 0));
						task.Flag5 = new MPPBool(mFile, ((data[38] & 2) != 0));
						task.Flag6 = new MPPBool(mFile, ((data[38] & 4) != 0));
						task.Flag7 = new MPPBool(mFile, ((data[38] & 8) != 0));
						task.Flag8 = new MPPBool(mFile, ((data[38] & 0x10) != 0));
						task.Flag9 = new MPPBool(mFile, ((data[38] & 0x20) != 0));
						task.Flag10 = new MPPBool(mFile, ((data[38] & 0x40) != 0));
						task.Flag11 = new MPPBool(mFile, ((data[38] & 0x80) != 0));
						task.Flag12 = new MPPBool(mFile, ((data[39] & 1) != 0));
						task.Flag13 = new MPPBool(mFile, ((data[39] & 2) != 0));
						task.Flag14 = new MPPBool(mFile, ((data[39] & 4) != 0));
						task.Flag15 = new MPPBool(mFile, ((data[39] & 8) != 0));
						task.Flag16 = new MPPBool(mFile, ((data[39] & 0x10) != 0));
						task.Flag17 = new MPPBool(mFile, ((data[39] & 0x20) != 0));
						task.Flag18 = new MPPBool(mFile, ((data[39] & 0x40) != 0));
						task.Flag19 = new MPPBool(mFile, ((data[39] & 0x80) != 0));
						task.Flag20 = new MPPBool(mFile, ((data[40] & 1) != 0));
						// Free slack is the int at 24 with the shared units from 64.
						task.FreeSlack = new MPPDuration(mFile, MPPUtility.getInt(metaData, 24), MPPUtility.getShort(metaData, 64));
						task.GroupBySummary = new MPPBool(mFile, false);
						task.HideBar = new MPPBool(mFile, ((data[10] & 0x80) != 0));
						
						// Hyperlink data is handed as raw var-data bytes to processHyperlinkData.
						processHyperlinkData(task, varMeta.getByteArray(uniqueID, TASK_HYPERLINK));
						
						task.IgnoreResourceCalendar = new MPPBool(mFile, false);
						task.LateFinish = new MPPDate(mFile, MPPUtility.getTimestamp(metaData, 152));
						task.LateStart = new MPPDate(mFile, MPPUtility.getTimestamp(metaData, 12));
						task.LevelAssignments = new MPPBool(mFile, ((data[13] & 4) != 0));
						task.LevelingCanSplit = new MPPBool(mFile, ((data[13] & 2) != 0));
						// The stored leveling delay is divided by 3 as a decimal before being
						// wrapped. Example: 30 becomes 10, with units from offset 86.
						task.LevelingDelay = new MPPDuration(mFile, (decimal) MPPUtility.getInt(metaData, 82) / 3, MPPUtility.getShort(metaData, 86));
						task.LinkedFields = new MPPBool(mFile, false);
						task.Marked = new MPPBool(mFile, ((data[9] & 0x40) != 0));
						task.Milestone = new MPPBool(mFile, ((data[8] & 0x20) != 0));
						// The name comes from var data, and on this path the task name is read
						// before Notes and the other text fields.
						task.Name = varMeta.getUnicodeString(uniqueID, TASK_NAME);

						task.Notes = varMeta.getString(uniqueID, TASK_NOTES);
						
						// As with durations, custom numbers and outline codes are read only when
						// the var meta reports any of those field types.
						if (trustMSP)
						{
							task.Number1 = new MPPNumber(mFile, decimal.Zero);
							task.Number2 = new MPPNumber(mFile, decimal.Zero);
							task.Number3 = new MPPNumber(mFile, decimal.Zero);
							task.Number4 = new MPPNumber(mFile, decimal.Zero);
							task.Number5 = new MPPNumber(mFile, decimal.Zero);
							task.Number6 = new MPPNumber(mFile, decimal.Zero);
							task.Number7 = new MPPNumber(mFile, decimal.Zero);
							task.Number8 = new MPPNumber(mFile, decimal.Zero);
							task.Number9 = new MPPNumber(mFile, decimal.Zero);
							task.Number10 = new MPPNumber(mFile, decimal.Zero);
							task.Number11 = new MPPNumber(mFile, decimal.Zero);
							task.Number12 = new MPPNumber(mFile, decimal.Zero);
							task.Number13 = new MPPNumber(mFile, decimal.Zero);
							task.Number14 = new MPPNumber(mFile, decimal.Zero);
							task.Number15 = new MPPNumber(mFile, decimal.Zero);
							task.Number16 = new MPPNumber(mFile, decimal.Zero);
							task.Number17 = new MPPNumber(mFile, decimal.Zero);
							task.Number18 = new MPPNumber(mFile, decimal.Zero);
							task.Number19 = new MPPNumber(mFile, decimal.Zero);
							task.Number20 = new MPPNumber(mFile, decimal.Zero);
							task.OutlineCode1 = null;
							task.OutlineCode2 = null;
							task.OutlineCode3 = null;
							task.OutlineCode4 = null;
							task.OutlineCode5 = null;
							task.OutlineCode6 = null;
							task.OutlineCode7 = null;
							task.OutlineCode8 = null;
							task.OutlineCode9 = null;
							task.OutlineCode10 = null;
						}
						else
						{
							// Each number is a var-data double converted through the MPPNumber
							// constructor.
							task.Number1 = new MPPNumber(mFile, varMeta.getDouble(uniqueID, TASK_NUMBER1));
							task.Number2 = new MPPNumber(mFile, varMeta.getDouble(uniqueID, TASK_NUMBER2));
							task.Number3 = new MPPNumber(mFile, varMeta.getDouble(uniqueID, TASK_NUMBER3));
							task.Number4 = new MPPNumber(mFile, varMeta.getDouble(uniqueID, TASK_NUMBER4));
							task.Number5 = new MPPNumber(mFile, varMeta.getDouble(uniqueID, TASK_NUMBER5));
							task.Number6 = new MPPNumber(mFile, varMeta.getDouble(uniqueID, TASK_NUMBER6));
							task.Number7 = new MPPNumber(mFile, varMeta.getDouble(uniqueID, TASK_NUMBER7));
							task.Number8 = new MPPNumber(mFile, varMeta.getDouble(uniqueID, TASK_NUMBER8));
							task.Number9 = new MPPNumber(mFile, varMeta.getDouble(uniqueID, TASK_NUMBER9));
							task.Number10 = new MPPNumber(mFile, varMeta.getDouble(uniqueID, TASK_NUMBER10));
							task.Number11 = new MPPNumber(mFile, varMeta.getDouble(uniqueID, TASK_NUMBER11));
							task.Number12 = new MPPNumber(mFile, varMeta.getDouble(uniqueID, TASK_NUMBER12));
							task.Number13 = new MPPNumber(mFile, varMeta.getDouble(uniqueID, TASK_NUMBER13));
							task.Number14 = new MPPNumber(mFile, varMeta.getDouble(uniqueID, TASK_NUMBER14));
							task.Number15 = new MPPNumber(mFile, varMeta.getDouble(uniqueID, TASK_NUMBER15));
							task.Number16 = new MPPNumber(mFile, varMeta.getDouble(uniqueID, TASK_NUMBER16));
							task.Number17 = new MPPNumber(mFile, varMeta.getDouble(uniqueID, TASK_NUMBER17));
							task.Number18 = new MPPNumber(mFile, varMeta.getDouble(uniqueID, TASK_NUMBER18));
							task.Number19 = new MPPNumber(mFile, varMeta.getDouble(uniqueID, TASK_NUMBER19));
							task.Number20 = new MPPNumber(mFile, varMeta.getDouble(uniqueID, TASK_NUMBER20));

							// Var data stores an int key for each outline code, and
							// mFile.Outline_Code.GetCode turns it into the code object.
							task.OutlineCode1 = mFile.Outline_Code.GetCode(varMeta.getInt(uniqueID, TASK_OUTLINECODE1));
							task.OutlineCode2 = mFile.Outline_Code.GetCode(varMeta.getInt(uniqueID, TASK_OUTLINECODE2));
							task.OutlineCode3 = mFile.Outline_Code.GetCode(varMeta.getInt(uniqueID, TASK_OUTLINECODE3));
							task.OutlineCode4 = mFile.Outline_Code.GetCode(varMeta.getInt(uniqueID, TASK_OUTLINECODE4));
							task.OutlineCode5 = mFile.Outline_Code.GetCode(varMeta.getInt(uniqueID, TASK_OUTLINECODE5));
							task.OutlineCode6 = mFile.Outline_Code.GetCode(varMeta.getInt(uniqueID, TASK_OUTLINECODE6));
							task.OutlineCode7 = mFile.Outline_Code.GetCode(varMeta.getInt(uniqueID, TASK_OUTLINECODE7));
							task.OutlineCode8 = mFile.Outline_Code.GetCode(varMeta.getInt(uniqueID, TASK_OUTLINECODE8));
							task.OutlineCode9 = mFile.Outline_Code.GetCode(varMeta.getInt(uniqueID, TASK_OUTLINECODE9));
							task.OutlineCode10 = mFile.Outline_Code.GetCode(varMeta.getInt(uniqueID, TASK_OUTLINECODE10));
						}
						task.Objects = 0;
						// Outline level is the short at offset 40. Its copy in
						// OutlineLevelOriginal keeps the level read from the file.
						task.OutlineLevel = MPPUtility.getShort(metaData, 40);
						task.OutlineLevelOriginal = task.OutlineLevel;
						task.Overallocated = new MPPBool(mFile, false);
						task.OvertimeCost = new MPPCost(mFile, varMeta.getDouble(uniqueID, TASK_OVERTIME_COST));
						task.OvertimeWork = new MPPWork(mFile, 0);
						
						// Percent complete (offset 122) is also the test for the COMPLETE status
						// below.
						task.PercentComplete = new MPPPercent(mFile, MPPUtility.getShort(metaData, 122));
						task.PercentWorkComplete = new MPPPercent(mFile, MPPUtility.getShort(metaData, 124));
						task.Predecessors = new MPPRelationList();
						task.PreleveledFinish = new MPPDate(mFile, MPPUtility.getTimestamp(metaData, 140));
						task.PreleveledStart = new MPPDate(mFile, MPPUtility.getTimestamp(metaData, 136));
						task.Priority = MPPUtility.getShort(metaData, 120);
						// Uses mFile.Project and falls back to the header's ProjectTab when that
						// is null or empty.
						task.Project = (String.IsNullOrEmpty(mFile.Project)) ? mFile.ProjectHeader.ProjectTab : mFile.Project;
						task.Recurring = new MPPBool(mFile, false);
						task.RegularWork = new MPPWork(mFile, 0);
						task.RemainingCost = new MPPCost(mFile, MPPUtility.getDouble(metaData, 224));
						// Remaining duration also borrows the units short at offset 64.
						task.RemainingDuration = new MPPDuration(mFile, MPPUtility.getInt(metaData, 70), MPPUtility.getShort(metaData, 64));						
						task.RemainingOvertimeCost = new MPPCost(mFile, varMeta.getDouble(uniqueID, TASK_REMAINING_OVERTIME_COST));
						task.RemainingOvertimeWork = new MPPWork(mFile, varMeta.getDouble(uniqueID, TASK_REMAINING_OVERTIME_WORK));						
						task.RemainingWork = new MPPWork(mFile, MPPUtility.getDouble(metaData, 192));
						task.ResponsePending = new MPPBool(mFile, false);
						task.Resume = new MPPDate(mFile, MPPUtility.getTimestamp(metaData, 20));
						task.Rollup = new MPPBool(mFile, ((data[10] & 8) != 0));
						
						// SPI = BCWP / BCWS, and it is zero when BCWS is zero.
						task.SPI = new MPPNumber(mFile, (task.BCWS.Cost != decimal.Zero) ? task.BCWP.Cost / task.BCWS.Cost : decimal.Zero);
						// Start must be set before the scheduled copies and the status test below,
						// both of which read it.
						task.Start = new MPPDate(mFile, MPPUtility.getTimestamp(metaData, 88));
						// The file holds no scheduled dates of their own: they are the task's start, finish and duration.
						task.ScheduledStart = new MPPDate(mFile, task.Start.Date);
						task.ScheduledFinish = new MPPDate(mFile, task.Finish.Date);
						task.ScheduledDuration = new MPPDuration(mFile, task.Duration);
						// Start slack is the int at 28 with the shared units from 64.
						task.StartSlack = new MPPDuration(mFile, MPPUtility.getInt(metaData, 28), MPPUtility.getShort(metaData, 64));
						task.Start1 = new MPPDate(mFile, varMeta.getTimestamp(uniqueID, TASK_START1));
						task.Start2 = new MPPDate(mFile, varMeta.getTimestamp(uniqueID, TASK_START2));
						task.Start3 = new MPPDate(mFile, varMeta.getTimestamp(uniqueID, TASK_START3));
						task.Start4 = new MPPDate(mFile, varMeta.getTimestamp(uniqueID, TASK_START4));
						task.Start5 = new MPPDate(mFile, varMeta.getTimestamp(uniqueID, TASK_START5));
						task.Start6 = new MPPDate(mFile, varMeta.getTimestamp(uniqueID, TASK_START6));
						task.Start7 = new MPPDate(mFile, varMeta.getTimestamp(uniqueID, TASK_START7));
						task.Start8 = new MPPDate(mFile, varMeta.getTimestamp(uniqueID, TASK_START8));
						task.Start9 = new MPPDate(mFile, varMeta.getTimestamp(uniqueID, TASK_START9));
						task.Start10 = new MPPDate(mFile, varMeta.getTimestamp(uniqueID, TASK_START10));
						
						// Status is decided in order: 100% complete, then a start after tomorrow,
						// then a calendar check against the status date.
						if (task.PercentComplete.Percent == new decimal(100))
							task.Status.StatusType = MPPStatusTypeEnum.COMPLETE;
						else if (task.Start.Date > tomorrow)
							task.Status.StatusType = MPPStatusTypeEnum.FUTURE_TASK;
						else
						{
							// cal can still be null if the task calendar lookup returned null, so
							// the project calendar is fetched again.
							if (cal == null)
								cal = mFile.GetProjectCalendar();
							
							// The calendar's AddDays uses the task's start, the status date, its
							// duration and its percent complete, and its result is compared with
							// the status date.
							DateTime progressLineDate = cal.AddDays((DateTime) task.Start, today, task.Duration, task.PercentComplete);

							// A progress date on or after the status date counts as on schedule,
							// and anything earlier counts as late.
							if (progressLineDate >= today)
								task.Status.StatusType = MPPStatusTypeEnum.ON_SCHEDULE; 
							else
								task.Status.StatusType = MPPStatusTypeEnum.LATE;
						}
						
						// Stop is the timestamp at offset 16, paired with Resume from offset 20.
						task.Stop = new MPPDate(mFile, MPPUtility.getTimestamp(metaData, 16));
						// The default subproject file is the project's own path. The subproject
						// loop below may replace it.
						task.SubprojectFile = mFile.ProjectPath;
						task.SubprojectReadonly = new MPPBool(mFile, false);
						task.Successors = new MPPRelationList();
						task.Summary = new MPPBool(mFile, false);
						// Schedule variance is BCWP minus BCWS, and SV% = SV / BCWS × 100, zero
						// when BCWS is zero.
						task.SV = task.BCWP - task.BCWS;
						task.SVPercent = new MPPPercent(mFile, (task.BCWS.Cost != decimal.Zero) ? task.SV.Cost / task.BCWS.Cost * new decimal(100) : decimal.Zero);
						task.TeamStatusPending = new MPPBool(mFile, false);
						task.Text1 = varMeta.getUnicodeString2(uniqueID, TASK_TEXT1);
						task.Text2 = varMeta.getUnicodeString2(uniqueID, TASK_TEXT2);
						task.Text3 = varMeta.getUnicodeString2(uniqueID, TASK_TEXT3);
						task.Text4 = varMeta.getUnicodeString2(uniqueID, TASK_TEXT4);
						task.Text5 = varMeta.getUnicodeString2(uniqueID, TASK_TEXT5);
						task.Text6 = varMeta.getUnicodeString2(uniqueID, TASK_TEXT6);
						task.Text7 = varMeta.getUnicodeString2(uniqueID, TASK_TEXT7);
						task.Text8 = varMeta.getUnicodeString2(uniqueID, TASK_TEXT8);
						task.Text9 = varMeta.getUnicodeString2(uniqueID, TASK_TEXT9);
						task.Text10 = varMeta.getUnicodeString2(uniqueID, TASK_TEXT10);
						task.Text11 = varMeta.getUnicodeString2(uniqueID, TASK_TEXT11);
						task.Text12 = varMeta.getUnicodeString2(uniqueID, TASK_TEXT12);
						task.Text13 = varMeta.getUnicodeString2(uniqueID, TASK_TEXT13);
						task.Text14 = varMeta.getUnicodeString2(uniqueID, TASK_TEXT14);
						task.Text15 = varMeta.getUnicodeString2(uniqueID, TASK_TEXT15);
						task.Text16 = varMeta.getUnicodeString2(uniqueID, TASK_TEXT16);
						task.Text17 = varMeta.getUnicodeString2(uniqueID, TASK_TEXT17);
						task.Text18 = varMeta.getUnicodeString2(uniqueID, TASK_TEXT18);
						task.Text19 = varMeta.getUnicodeString2(uniqueID, TASK_TEXT19);
						task.Text20 = varMeta.getUnicodeString2(uniqueID, TASK_TEXT20);
						task.Text21 = varMeta.getUnicodeString2(uniqueID, TASK_TEXT21);
						task.Text22 = varMeta.getUnicodeString2(uniqueID, TASK_TEXT22);
						task.Text23 = varMeta.getUnicodeString2(uniqueID, TASK_TEXT23);
						task.Text24 = varMeta.getUnicodeString2(uniqueID, TASK_TEXT24);
						task.Text25 = varMeta.getUnicodeString2(uniqueID, TASK_TEXT25);
						task.Text26 = varMeta.getUnicodeString2(uniqueID, TASK_TEXT26);
						task.Text27 = varMeta.getUnicodeString2(uniqueID, TASK_TEXT27);
						task.Text28 = varMeta.getUnicodeString2(uniqueID, TASK_TEXT28);
						task.Text29 = varMeta.getUnicodeString2(uniqueID, TASK_TEXT29);
						task.Text30 = varMeta.getUnicodeString2(uniqueID, TASK_TEXT30);
						// Total slack is not read from the record and gets the zero/-1 "no value"
						// duration.
						task.TotalSlack = new MPPDuration(mFile, 0, - 1);
						task.Type = new MPPTaskType(mFile, MPPUtility.getShort(metaData, 126));
						// The UniqueID and WBS relation lists point to the same lists as
						// Predecessors and Successors.
						task.UniqueIDPredecessors = task.Predecessors;
						task.UniqueIDSuccessors = task.Successors;
						task.UpdateNeeded = new MPPBool(mFile, false);
						// VAC = BaselineCost − EAC. With EAC 500 and BaselineCost 500 from the
						// example above, VAC is 0.
						task.VAC = task.BaselineCost - task.EAC;
						task.CustomWBS = varMeta.getUnicodeString(uniqueID, TASK_WBS);
						task.WBSPredecessors = task.Predecessors;
						task.WBSSuccessors = task.Successors;
						// Work = ActualWork + RemainingWork. Example: 16 actual plus 24 remaining
						// gives 40.
						task.Work = task.ActualWork + task.RemainingWork;
					}
										
					// Runs for both decode paths. Every matching entry is applied in turn, so the
					// last match sets SubprojectFile and SubPrjInfo.
					foreach (SubprojectInfo sp in mFile.SubProjectsInfo.Values)
					{	
						if (sp.TaskUniqueId == task.UniqueID)
						{
							task.IsSubproject = true;
							task.IsSubprojectLoaded = false;
							task.SubprojectFile = sp.SubProjectLocalPath;
							task.SubPrjInfo = sp;
						}
					}
					
					// Header aggregation runs only while IsFirst is set. The first task with a
					// nonnegative UniqueID clears it, so that task alone widens the header dates.
					if (mFile.ProjectHeader.IsFirst)
					{
						// A UniqueID 0 task met while IsFirst is still set passes its priority,
						// and whether its constraint is As Soon As Possible, to the header.
						if (task.UniqueID == 0 && mFile.ProjectHeader.IsFirst)
						{
							mFile.ProjectHeader.Priority = task.Priority;
							mFile.ProjectHeader.StartSoon = task.ConstraintType.Type == ConstraintTypeEnum.AS_SOON_AS_POSSIBLE;
						}

						// Null tasks never reach this point, so in practice this checks only for a
						// nonnegative UniqueID.
						if (task.UniqueID >= 0 && ! task.IsNull)
						{
							mFile.ProjectHeader.IsFirst = false;
							
							// A header year before 1980 is treated as unset and is seeded from the
							// task. The comparisons that follow only widen the range.
							if (mFile.ProjectHeader.StartDate.Year < 1980)
								mFile.ProjectHeader.StartDate = task.Start.Date;
							if (mFile.ProjectHeader.FinishDate.Year < 1980)
								mFile.ProjectHeader.FinishDate = task.Finish.Date;
							// Compared by Ticks: the header start moves earlier and the header
							// finish moves later to cover the task.
							if (task.Start.Date.Ticks < mFile.ProjectHeader.StartDate.Ticks)
								mFile.ProjectHeader.StartDate = task.Start.Date;
							if (task.Finish.Date.Ticks > mFile.ProjectHeader.FinishDate.Ticks)
								mFile.ProjectHeader.FinishDate = task.Finish.Date;
							
							// Actual dates are used only when ValidateDate accepts them, and then
							// seed or widen the header's actual start.
							if (ValidateDate(task.ActualStart.Date))
							{
								if (mFile.ProjectHeader.ActualStart.Year < 1980)
									mFile.ProjectHeader.ActualStart = task.ActualStart.Date;
								
								if (task.ActualStart.Date.Ticks < mFile.ProjectHeader.ActualStart.Ticks)
									mFile.ProjectHeader.ActualStart = task.ActualStart.Date;
							}
							
							// An unset baseline start takes the header start, and the baseline
							// start is kept no later than the header start.
							if (mFile.ProjectHeader.BaselineStart.Year < 1980)
								mFile.ProjectHeader.BaselineStart = mFile.ProjectHeader.StartDate;
							// This must follow the start-date update above so that it compares
							// against the widened start.
							if (mFile.ProjectHeader.StartDate.Ticks < mFile.ProjectHeader.BaselineStart.Ticks)
								mFile.ProjectHeader.BaselineStart = mFile.ProjectHeader.StartDate;
							
							// A valid task baseline start earlier than the header's moves the
							// header baseline start back.
							if (ValidateDate(task.BaselineStart.Date))
							{
								if (task.BaselineStart.Date.Ticks < mFile.ProjectHeader.BaselineStart.Ticks)
									mFile.ProjectHeader.BaselineStart = task.BaselineStart.Date;
							}
							
							// Mirrors the actual-start logic: the header's actual finish is
							// seeded, then only moved later.
							if (ValidateDate(task.ActualFinish.Date))
							{
								if (mFile.ProjectHeader.ActualFinish.Year < 1980)
									mFile.ProjectHeader.ActualFinish = task.ActualFinish.Date;
								
								if (task.ActualFinish.Date.Ticks > mFile.ProjectHeader.ActualFinish.Ticks)
									mFile.ProjectHeader.ActualFinish = task.ActualFinish.Date;
							}
							
							// An unset baseline finish takes the header finish, and the baseline
							// finish is kept no earlier than the header finish.
							if (mFile.ProjectHeader.BaselineFinish.Year < 1980)
								mFile.ProjectHeader.BaselineFinish = mFile.ProjectHeader.FinishDate;
							if (mFile.ProjectHeader.FinishDate.Ticks > mFile.ProjectHeader.BaselineFinish.Ticks)
								mFile.ProjectHeader.BaselineFinish = mFile.ProjectHeader.FinishDate;
							
							if (ValidateDate(task.BaselineFinish.Date))
							{
								if (task.BaselineFinish.Date.Ticks > mFile.ProjectHeader.BaselineFinish.Ticks)
									mFile.ProjectHeader.BaselineFinish = task.BaselineFinish.Date;
							}
						}
					}
				}
			}
			// AllTasks is cast to List<object> and sorted in place by TaskComparer, after every
			// record has been read.
			TaskComparer compareTasks = new TaskComparer();
			((System.Collections.Generic.List<object>) mFile.AllTasks).Sort(compareTasks);
			
			// After the sort, a task with UniqueID 0 in first place takes the project header's
			// ProjectTab as its name.
			if ((mFile.AllTasks.Count > 0) && ((Task)mFile.AllTasks[0]).UniqueID == 0)
			{
				((Task)mFile.AllTasks[0]).Name = mFile.ProjectHeader.ProjectTab;
			}
		}

		/// <summary>
		/// Bounds test used before each fixed-size read from extended data. It checks for count
		/// bytes available from offset within buffer.
		/// </summary>
		private static bool HasBytes(byte[] buffer, int offset, int count)
		{
			// Comparing with Length − count avoids overflow in offset + count. Example: with
			// Length 16, offset 10 passes for count 6 (10 ≤ 10) and fails for count 8.
			return offset >= 0 && count >= 0 && offset <= buffer.Length - count;
		}
	}
}
