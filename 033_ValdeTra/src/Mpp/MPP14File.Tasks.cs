/*
 * Builds the project's task list from MPP14 task blocks. For each task map entry it takes the
 * fixed record, the second fixed record and both meta records at that entry's offset, skips
 * entries whose records are missing or too short, and creates a task. Null tasks get fixed default
 * values; every other task is filled by processTask14 and then by a long run of custom and
 * enterprise field reads keyed by numeric IDs in the variable data. Parent unique IDs are
 * collected during the loop and resolved only after every task is registered, because a child may
 * come before its parent. The first qualifying task also widens the project header's date range,
 * and the list is then sorted and passed to SetNulls.
 */
using ValdeTra.Support.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValdeTra.Mpp
{
	/// <summary>
	/// This class allows you to read from an MPP14 file.
	/// </summary>
	internal partial class MPP14File
	{
		/// <summary>
		/// Reads every task listed in mTaskMap into mFile and replaces the two ID maps and
		/// allTasks. The four fixed and meta stores are all indexed by the same per-task offset,
		/// while mTaskVarData is indexed by the task's unique ID plus a field key. It must run
		/// after mFile's project header, subproject info and Outline_Code lookup values are in
		/// place, because the loop reads all of them.
		/// </summary>
		private void processTaskData(MPPFile mFile, Var2Data outlineCodeVarData, VarMeta mTaskVarMeta, Var2Data mTaskVarData, FixedMeta mTaskFixedMeta, FixedData mTaskFixedData, FixedMeta mTaskFixed2Meta, FixedData mTaskFixed2Data, List<MPP14File.TaskMap> mTaskMap)
		{
			// Short local aliases for the parameters. The loop reads the blocks only through these
			// names.
			Var2Data var2Data = mTaskVarData;
			FixedMeta fixedMeta = mTaskFixedMeta;
			FixedData fixedData = mTaskFixedData;
			FixedMeta fixedMeta2 = mTaskFixed2Meta;
			FixedData fixedData2 = mTaskFixed2Data;
			// Maps each non-null task's unique ID to its parent's unique ID. These pairs become
			// ParentTask links only after the loop, when every task is already registered.
			SortedList sortedList = new SortedList();
			byte[] metaBlock = null;
			byte[] fixedBlock = null;
			byte[] meta2Block = null;
			byte[] fixed2Block = null;
			MPXCalendar projectCalendar = mFile.GetProjectCalendar();
			Task task;
			bool flag = false;
			int[] tableData = new int[]
			{
				103,
				104,
				105,
				275,
				276,
				277,
				278,
				279,
				280,
				281,
				87,
				114,
				117,
				120,
				123,
				302,
				303,
				304,
				305,
				306,
				307,
				308,
				309,
				310,
				311,
				312,
				313,
				314,
				315,
				316,
				416,
				418,
				420,
				422,
				424,
				426,
				428,
				430,
				432,
				434
			};
			flag = !var2Data.m_metaContainsAnytype(tableData);
			DateTime dateStatus = mFile.ProjectHeader.DateStatus;
			if (dateStatus == DateTime.MinValue)
			{
				dateStatus = DateTime.Today;
			}
			DateTime t = dateStatus.AddDays(1.0);
			// Both ID maps and allTasks start out empty, so tasks from an earlier call on the same
			// MPPFile are not kept in them.
			mFile.TasksUniqueIDs = new SortedList();
			mFile.TasksIDs = new ValdeTra.Support.Collections.SortedList<int, Task>();
			mFile.allTasks.Clear();
			// Each map entry supplies three things: a task's unique ID, its visible ID and the
			// offset of its records in the four fixed and meta stores.
			foreach (MPP14File.TaskMap taskMap in mTaskMap)
			{
				int uuid = taskMap.uid;
				int mapOffset = taskMap.offset;
				// One offset addresses all four stores, so a task's fixed record, second fixed
				// record and two meta records sit at the same index in each. fixed2Block is
				// checked for null before its GUID is read.
				fixedBlock = fixedData.getByteArrayValue(mapOffset);
				fixed2Block = fixedData2.getByteArrayValue(mapOffset);
				metaBlock = fixedMeta.getByteArrayValue(mapOffset);
				meta2Block = fixedMeta2.getByteArrayValue(mapOffset);
				// A record shorter than MINIMUM_EXPECTED_TASK_SIZE is still accepted in two cases:
				// it is at least 8 bytes and its meta flag marks it as a null task, or it is at
				// least 174 bytes. Anything shorter than 8 bytes is always dropped.
				// A missing meta block means the null flag cannot be read, so the entry is
				// skipped here rather than failing when IsNull is set from metaBlock[0] below.
				if (metaBlock == null)
				{
					continue;
				}
				if (fixedBlock.Length < MINIMUM_EXPECTED_TASK_SIZE)
				{
					if (fixedBlock.Length < 8)
					{
						continue;
					}
					if (metaBlock[0] != FLAGS.NULL && fixedBlock.Length < 174)
					{
						continue;
					}
				}
				// The task is created only after the null and size checks, so a skipped entry
				// never calls addTask.
				task = mFile.addTask();
				// A GUID takes the first 16 bytes of the second fixed record. If that record is
				// missing or shorter, the GUID stays unset.
				if (fixed2Block != null && fixed2Block.Length >= 16)
				{
					task.GUID = MPPUtility.GetGUID(fixed2Block, 0);
				}
				// UniqueID and ID come from the map entry, not from the record bytes.
				task.UniqueID = uuid;
				task.ID = taskMap.id;
				// The first meta byte decides which of the two branches below fills the task.
				task.IsNull = (metaBlock[0] == FLAGS.NULL);
				// allTasks is keyed by unique ID, while TasksIDs below is keyed by the visible ID
				// from the map entry.
				mFile.allTasks.Add(task.UniqueID, task);
				if (task.IsNull)
				{
					// Null tasks carry no field data, so they get fixed placeholders. These are
					// outline level 1, every flag false, zero duration and cost, and all four
					// start and finish dates equal to the header's StartDate.
					task.VisibleID = task.ID;
					// OutlineLevelOriginal copies the level just set, so both read 1.
					task.OutlineLevel = 1;
					task.OutlineLevelOriginal = task.OutlineLevel;
					// The chained assignment passes the same MPPBool instance to all six setters.
					task.Marked = (task.Milestone = (task.Critical = (task.HideBar = (task.Rollup = (task.Summary = new MPPBool(mFile, false))))));
					task.BaselineDuration = (task.Duration = new MPPDuration(mFile, 0, 0));
					task.BaselineStart = (task.BaselineFinish = (task.Start = (task.Finish = new MPPDate(mFile, mFile.ProjectHeader.StartDate))));
					task.BaselineCost = (task.Cost = new MPPCost(mFile, 0L));
					// DateTime.MinValue stands for an empty deadline.
					task.Deadline = new MPPDate(mFile, DateTime.MinValue);
					task.Name = "";
					task.Priority = 0;
					task.Type = new MPPTaskType(mFile, 0);
					task.BaselineCost = (task.Cost = new MPPCost(mFile, 0L));
					task.ExternalTask = new MPPBool(mFile, false);
					// Null tasks are registered in both ID maps like any other task. They never
					// enter sortedList, though, so they never get a parent link.
					mFile.TasksUniqueIDs.Add(task.UniqueID, task);
					mFile.TasksIDs.Add(task.ID, task);
				}
				else
				{
					// OldUniqueID keeps the unique ID as read from the map entry.
					task.OldUniqueID = task.UniqueID;
					task.VisibleID = task.ID;
					// The task goes into both maps before any field is read. It is therefore
					// already registered when processHyperlinkData and processTask14 run.
					mFile.TasksUniqueIDs.Add(task.UniqueID, task);
					mFile.TasksIDs.Add(task.ID, task);
					// Hyperlink data comes from variable data key 215 under this task's unique ID.
					this.processHyperlinkData(task, var2Data.getByteArray(uuid, 215));
					// processTask14 fills the task from the fixed record, the second fixed record
					// and both meta records. SetStatus is called only after it returns.
					MPP14File.processTask14(mFile, task, fixedBlock, fixed2Block, metaBlock, meta2Block, var2Data, uuid);
					// SetStatus runs before any of the custom field reads below, so Cost1 and the
					// later fields are not yet set when it runs.
					task.SetStatus();
					// Cost1 to Cost10 come from keys 106, 107 and 108, then 258 to 264. Each raw
					// array is turned into a number by getDouble2 and then wrapped in MPPCost.
					// Every getArray call in this branch also passes the Outline_Code lookup
					// values.
					task.Cost1 = new MPPCost(mFile, MPPUtility.getDouble2(var2Data.getArray(uuid, 106, mFile.Outline_Code.LookupTableValues)));
					task.Cost2 = new MPPCost(mFile, MPPUtility.getDouble2(var2Data.getArray(uuid, 107, mFile.Outline_Code.LookupTableValues)));
					task.Cost3 = new MPPCost(mFile, MPPUtility.getDouble2(var2Data.getArray(uuid, 108, mFile.Outline_Code.LookupTableValues)));
					task.Cost4 = new MPPCost(mFile, MPPUtility.getDouble2(var2Data.getArray(uuid, 258, mFile.Outline_Code.LookupTableValues)));
					task.Cost5 = new MPPCost(mFile, MPPUtility.getDouble2(var2Data.getArray(uuid, 259, mFile.Outline_Code.LookupTableValues)));
					task.Cost6 = new MPPCost(mFile, MPPUtility.getDouble2(var2Data.getArray(uuid, 260, mFile.Outline_Code.LookupTableValues)));
					task.Cost7 = new MPPCost(mFile, MPPUtility.getDouble2(var2Data.getArray(uuid, 261, mFile.Outline_Code.LookupTableValues)));
					task.Cost8 = new MPPCost(mFile, MPPUtility.getDouble2(var2Data.getArray(uuid, 262, mFile.Outline_Code.LookupTableValues)));
					task.Cost9 = new MPPCost(mFile, MPPUtility.getDouble2(var2Data.getArray(uuid, 263, mFile.Outline_Code.LookupTableValues)));
					task.Cost10 = new MPPCost(mFile, MPPUtility.getDouble2(var2Data.getArray(uuid, 264, mFile.Outline_Code.LookupTableValues)));
					// Date1 to Date10 use the consecutive keys 265 to 274, so DateN reads key 264
					// + N; Date7, for example, reads 271. Each array is decoded by getTimestamp
					// and wrapped in MPPDate.
					task.Date1 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 265, mFile.Outline_Code.LookupTableValues)));
					task.Date2 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 266, mFile.Outline_Code.LookupTableValues)));
					task.Date3 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 267, mFile.Outline_Code.LookupTableValues)));
					task.Date4 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 268, mFile.Outline_Code.LookupTableValues)));
					task.Date5 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 269, mFile.Outline_Code.LookupTableValues)));
					task.Date6 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 270, mFile.Outline_Code.LookupTableValues)));
					task.Date7 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 271, mFile.Outline_Code.LookupTableValues)));
					task.Date8 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 272, mFile.Outline_Code.LookupTableValues)));
					task.Date9 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 273, mFile.Outline_Code.LookupTableValues)));
					task.Date10 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 274, mFile.Outline_Code.LookupTableValues)));
					// Each duration reads two keys. The pairs differ by 80 for Duration1 to
					// Duration3 (103 with 183) and by 62 for Duration4 to Duration10 (275 with
					// 337, up to 281 with 343). The first keys 103, 104, 105 and 275 to 281 are
					// exactly the first ten entries of tableData.
					task.Duration1 = new MPPDuration(mFile, var2Data.getArray(uuid, 103, 183, mFile.Outline_Code.LookupTableValues));
					task.Duration2 = new MPPDuration(mFile, var2Data.getArray(uuid, 104, 184, mFile.Outline_Code.LookupTableValues));
					task.Duration3 = new MPPDuration(mFile, var2Data.getArray(uuid, 105, 185, mFile.Outline_Code.LookupTableValues));
					task.Duration4 = new MPPDuration(mFile, var2Data.getArray(uuid, 275, 337, mFile.Outline_Code.LookupTableValues));
					task.Duration5 = new MPPDuration(mFile, var2Data.getArray(uuid, 276, 338, mFile.Outline_Code.LookupTableValues));
					task.Duration6 = new MPPDuration(mFile, var2Data.getArray(uuid, 277, 339, mFile.Outline_Code.LookupTableValues));
					task.Duration7 = new MPPDuration(mFile, var2Data.getArray(uuid, 278, 340, mFile.Outline_Code.LookupTableValues));
					task.Duration8 = new MPPDuration(mFile, var2Data.getArray(uuid, 279, 341, mFile.Outline_Code.LookupTableValues));
					task.Duration9 = new MPPDuration(mFile, var2Data.getArray(uuid, 280, 342, mFile.Outline_Code.LookupTableValues));
					task.Duration10 = new MPPDuration(mFile, var2Data.getArray(uuid, 281, 343, mFile.Outline_Code.LookupTableValues));
					// Finish1 to Finish5 use keys 53, 56, 59, 62 and 65, a step of three. Finish6
					// to Finish10 switch to the odd keys 283 to 291, a step of two. Each start
					// field below sits one key lower than its finish field, so Start3 reads 58 and
					// Finish3 reads 59.
					task.Finish1 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 53, mFile.Outline_Code.LookupTableValues)));
					task.Finish2 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 56, mFile.Outline_Code.LookupTableValues)));
					task.Finish3 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 59, mFile.Outline_Code.LookupTableValues)));
					task.Finish4 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 62, mFile.Outline_Code.LookupTableValues)));
					task.Finish5 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 65, mFile.Outline_Code.LookupTableValues)));
					task.Finish6 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 283, mFile.Outline_Code.LookupTableValues)));
					task.Finish7 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 285, mFile.Outline_Code.LookupTableValues)));
					task.Finish8 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 287, mFile.Outline_Code.LookupTableValues)));
					task.Finish9 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 289, mFile.Outline_Code.LookupTableValues)));
					task.Finish10 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 291, mFile.Outline_Code.LookupTableValues)));
					// Number fields call getDouble directly instead of getArray, so no lookup
					// values are passed. Their keys are 87, 114, 117, 120, 123 and 302 to 316,
					// which are the twenty tableData entries that follow the duration keys.
					task.Number1 = new MPPNumber(mFile, var2Data.getDouble(uuid, 87));
					task.Number2 = new MPPNumber(mFile, var2Data.getDouble(uuid, 114));
					task.Number3 = new MPPNumber(mFile, var2Data.getDouble(uuid, 117));
					task.Number4 = new MPPNumber(mFile, var2Data.getDouble(uuid, 120));
					task.Number5 = new MPPNumber(mFile, var2Data.getDouble(uuid, 123));
					task.Number6 = new MPPNumber(mFile, var2Data.getDouble(uuid, 302));
					task.Number7 = new MPPNumber(mFile, var2Data.getDouble(uuid, 303));
					task.Number8 = new MPPNumber(mFile, var2Data.getDouble(uuid, 304));
					task.Number9 = new MPPNumber(mFile, var2Data.getDouble(uuid, 305));
					task.Number10 = new MPPNumber(mFile, var2Data.getDouble(uuid, 306));
					task.Number11 = new MPPNumber(mFile, var2Data.getDouble(uuid, 307));
					task.Number12 = new MPPNumber(mFile, var2Data.getDouble(uuid, 308));
					task.Number13 = new MPPNumber(mFile, var2Data.getDouble(uuid, 309));
					task.Number14 = new MPPNumber(mFile, var2Data.getDouble(uuid, 310));
					task.Number15 = new MPPNumber(mFile, var2Data.getDouble(uuid, 311));
					task.Number16 = new MPPNumber(mFile, var2Data.getDouble(uuid, 312));
					task.Number17 = new MPPNumber(mFile, var2Data.getDouble(uuid, 313));
					task.Number18 = new MPPNumber(mFile, var2Data.getDouble(uuid, 314));
					task.Number19 = new MPPNumber(mFile, var2Data.getDouble(uuid, 315));
					task.Number20 = new MPPNumber(mFile, var2Data.getDouble(uuid, 316));
					// Start1 to Start5 read 52, 55, 58, 61 and 64, and Start6 to Start10 read the
					// even keys 282 to 290.
					task.Start1 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 52, mFile.Outline_Code.LookupTableValues)));
					task.Start2 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 55, mFile.Outline_Code.LookupTableValues)));
					task.Start3 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 58, mFile.Outline_Code.LookupTableValues)));
					task.Start4 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 61, mFile.Outline_Code.LookupTableValues)));
					task.Start5 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 64, mFile.Outline_Code.LookupTableValues)));
					task.Start6 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 282, mFile.Outline_Code.LookupTableValues)));
					task.Start7 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 284, mFile.Outline_Code.LookupTableValues)));
					task.Start8 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 286, mFile.Outline_Code.LookupTableValues)));
					task.Start9 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 288, mFile.Outline_Code.LookupTableValues)));
					task.Start10 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 290, mFile.Outline_Code.LookupTableValues)));
					// From here on, every enterprise group uses one consecutive key range: costs
					// 599 to 608, dates 609 to 638, numbers 699 to 738 and texts 799 to 838.
					// EnterpriseCostN reads 598 + N, so EnterpriseCost10 reads 608.
					task.EnterpriseCost1 = new MPPCost(mFile, MPPUtility.getDouble2(var2Data.getArray(uuid, 599, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseCost2 = new MPPCost(mFile, MPPUtility.getDouble2(var2Data.getArray(uuid, 600, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseCost3 = new MPPCost(mFile, MPPUtility.getDouble2(var2Data.getArray(uuid, 601, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseCost4 = new MPPCost(mFile, MPPUtility.getDouble2(var2Data.getArray(uuid, 602, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseCost5 = new MPPCost(mFile, MPPUtility.getDouble2(var2Data.getArray(uuid, 603, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseCost6 = new MPPCost(mFile, MPPUtility.getDouble2(var2Data.getArray(uuid, 604, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseCost7 = new MPPCost(mFile, MPPUtility.getDouble2(var2Data.getArray(uuid, 605, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseCost8 = new MPPCost(mFile, MPPUtility.getDouble2(var2Data.getArray(uuid, 606, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseCost9 = new MPPCost(mFile, MPPUtility.getDouble2(var2Data.getArray(uuid, 607, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseCost10 = new MPPCost(mFile, MPPUtility.getDouble2(var2Data.getArray(uuid, 608, mFile.Outline_Code.LookupTableValues)));
					// EnterpriseDateN reads key 608 + N, so EnterpriseDate12 reads 620. Decoding
					// matches Date1 to Date10: getTimestamp, then MPPDate.
					task.EnterpriseDate1 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 609, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseDate2 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 610, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseDate3 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 611, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseDate4 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 612, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseDate5 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 613, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseDate6 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 614, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseDate7 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 615, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseDate8 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 616, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseDate9 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 617, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseDate10 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 618, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseDate11 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 619, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseDate12 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 620, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseDate13 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 621, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseDate14 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 622, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseDate15 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 623, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseDate16 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 624, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseDate17 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 625, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseDate18 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 626, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseDate19 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 627, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseDate20 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 628, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseDate21 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 629, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseDate22 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 630, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseDate23 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 631, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseDate24 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 632, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseDate25 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 633, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseDate26 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 634, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseDate27 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 635, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseDate28 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 636, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseDate29 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 637, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseDate30 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 638, mFile.Outline_Code.LookupTableValues)));
					// Like the plain numbers, enterprise numbers use getDouble with no lookup
					// values. EnterpriseNumberN reads key 698 + N, so EnterpriseNumber40 reads
					// 738.
					task.EnterpriseNumber1 = new MPPNumber(mFile, var2Data.getDouble(uuid, 699));
					task.EnterpriseNumber2 = new MPPNumber(mFile, var2Data.getDouble(uuid, 700));
					task.EnterpriseNumber3 = new MPPNumber(mFile, var2Data.getDouble(uuid, 701));
					task.EnterpriseNumber4 = new MPPNumber(mFile, var2Data.getDouble(uuid, 702));
					task.EnterpriseNumber5 = new MPPNumber(mFile, var2Data.getDouble(uuid, 703));
					task.EnterpriseNumber6 = new MPPNumber(mFile, var2Data.getDouble(uuid, 704));
					task.EnterpriseNumber7 = new MPPNumber(mFile, var2Data.getDouble(uuid, 705));
					task.EnterpriseNumber8 = new MPPNumber(mFile, var2Data.getDouble(uuid, 706));
					task.EnterpriseNumber9 = new MPPNumber(mFile, var2Data.getDouble(uuid, 707));
					task.EnterpriseNumber10 = new MPPNumber(mFile, var2Data.getDouble(uuid, 708));
					task.EnterpriseNumber11 = new MPPNumber(mFile, var2Data.getDouble(uuid, 709));
					task.EnterpriseNumber12 = new MPPNumber(mFile, var2Data.getDouble(uuid, 710));
					task.EnterpriseNumber13 = new MPPNumber(mFile, var2Data.getDouble(uuid, 711));
					task.EnterpriseNumber14 = new MPPNumber(mFile, var2Data.getDouble(uuid, 712));
					task.EnterpriseNumber15 = new MPPNumber(mFile, var2Data.getDouble(uuid, 713));
					task.EnterpriseNumber16 = new MPPNumber(mFile, var2Data.getDouble(uuid, 714));
					task.EnterpriseNumber17 = new MPPNumber(mFile, var2Data.getDouble(uuid, 715));
					task.EnterpriseNumber18 = new MPPNumber(mFile, var2Data.getDouble(uuid, 716));
					task.EnterpriseNumber19 = new MPPNumber(mFile, var2Data.getDouble(uuid, 717));
					task.EnterpriseNumber20 = new MPPNumber(mFile, var2Data.getDouble(uuid, 718));
					task.EnterpriseNumber21 = new MPPNumber(mFile, var2Data.getDouble(uuid, 719));
					task.EnterpriseNumber22 = new MPPNumber(mFile, var2Data.getDouble(uuid, 720));
					task.EnterpriseNumber23 = new MPPNumber(mFile, var2Data.getDouble(uuid, 721));
					task.EnterpriseNumber24 = new MPPNumber(mFile, var2Data.getDouble(uuid, 722));
					task.EnterpriseNumber25 = new MPPNumber(mFile, var2Data.getDouble(uuid, 723));
					task.EnterpriseNumber26 = new MPPNumber(mFile, var2Data.getDouble(uuid, 724));
					task.EnterpriseNumber27 = new MPPNumber(mFile, var2Data.getDouble(uuid, 725));
					task.EnterpriseNumber28 = new MPPNumber(mFile, var2Data.getDouble(uuid, 726));
					task.EnterpriseNumber29 = new MPPNumber(mFile, var2Data.getDouble(uuid, 727));
					task.EnterpriseNumber30 = new MPPNumber(mFile, var2Data.getDouble(uuid, 728));
					task.EnterpriseNumber31 = new MPPNumber(mFile, var2Data.getDouble(uuid, 729));
					task.EnterpriseNumber32 = new MPPNumber(mFile, var2Data.getDouble(uuid, 730));
					task.EnterpriseNumber33 = new MPPNumber(mFile, var2Data.getDouble(uuid, 731));
					task.EnterpriseNumber34 = new MPPNumber(mFile, var2Data.getDouble(uuid, 732));
					task.EnterpriseNumber35 = new MPPNumber(mFile, var2Data.getDouble(uuid, 733));
					task.EnterpriseNumber36 = new MPPNumber(mFile, var2Data.getDouble(uuid, 734));
					task.EnterpriseNumber37 = new MPPNumber(mFile, var2Data.getDouble(uuid, 735));
					task.EnterpriseNumber38 = new MPPNumber(mFile, var2Data.getDouble(uuid, 736));
					task.EnterpriseNumber39 = new MPPNumber(mFile, var2Data.getDouble(uuid, 737));
					task.EnterpriseNumber40 = new MPPNumber(mFile, var2Data.getDouble(uuid, 738));
					// Text fields are decoded by getUnicodeString from the raw array.
					// EnterpriseTextN reads key 798 + N, so EnterpriseText40 reads 838.
					task.EnterpriseText1 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 799, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText2 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 800, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText3 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 801, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText4 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 802, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText5 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 803, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText6 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 804, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText7 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 805, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText8 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 806, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText9 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 807, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText10 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 808, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText11 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 809, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText12 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 810, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText13 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 811, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText14 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 812, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText15 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 813, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText16 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 814, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText17 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 815, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText18 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 816, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText19 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 817, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText20 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 818, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText21 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 819, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText22 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 820, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText23 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 821, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText24 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 822, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText25 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 823, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText26 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 824, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText27 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 825, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText28 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 826, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText29 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 827, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText30 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 828, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText31 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 829, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText32 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 830, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText33 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 831, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText34 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 832, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText35 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 833, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText36 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 834, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText37 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 835, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText38 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 836, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText39 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 837, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseText40 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 838, mFile.Outline_Code.LookupTableValues));
					// The enterprise project groups follow the same pattern with their own ranges:
					// costs 849 to 858, dates 859 to 888, numbers 1009 to 1048 and texts 1049 to
					// 1088. EnterpriseProjectCostN reads 848 + N.
					task.EnterpriseProjectCost1 = new MPPCost(mFile, MPPUtility.getDouble2(var2Data.getArray(uuid, 849, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectCost2 = new MPPCost(mFile, MPPUtility.getDouble2(var2Data.getArray(uuid, 850, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectCost3 = new MPPCost(mFile, MPPUtility.getDouble2(var2Data.getArray(uuid, 851, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectCost4 = new MPPCost(mFile, MPPUtility.getDouble2(var2Data.getArray(uuid, 852, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectCost5 = new MPPCost(mFile, MPPUtility.getDouble2(var2Data.getArray(uuid, 853, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectCost6 = new MPPCost(mFile, MPPUtility.getDouble2(var2Data.getArray(uuid, 854, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectCost7 = new MPPCost(mFile, MPPUtility.getDouble2(var2Data.getArray(uuid, 855, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectCost8 = new MPPCost(mFile, MPPUtility.getDouble2(var2Data.getArray(uuid, 856, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectCost9 = new MPPCost(mFile, MPPUtility.getDouble2(var2Data.getArray(uuid, 857, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectCost10 = new MPPCost(mFile, MPPUtility.getDouble2(var2Data.getArray(uuid, 858, mFile.Outline_Code.LookupTableValues)));
					// EnterpriseProjectDateN reads key 858 + N, so EnterpriseProjectDate30 reads
					// 888.
					task.EnterpriseProjectDate1 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 859, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectDate2 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 860, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectDate3 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 861, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectDate4 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 862, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectDate5 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 863, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectDate6 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 864, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectDate7 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 865, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectDate8 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 866, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectDate9 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 867, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectDate10 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 868, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectDate11 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 869, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectDate12 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 870, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectDate13 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 871, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectDate14 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 872, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectDate15 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 873, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectDate16 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 874, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectDate17 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 875, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectDate18 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 876, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectDate19 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 877, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectDate20 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 878, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectDate21 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 879, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectDate22 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 880, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectDate23 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 881, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectDate24 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 882, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectDate25 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 883, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectDate26 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 884, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectDate27 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 885, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectDate28 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 886, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectDate29 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 887, mFile.Outline_Code.LookupTableValues)));
					task.EnterpriseProjectDate30 = new MPPDate(mFile, MPPUtility.getTimestamp(var2Data.getArray(uuid, 888, mFile.Outline_Code.LookupTableValues)));
					// EnterpriseProjectNumberN reads key 1008 + N through getDouble, with no
					// lookup values.
					task.EnterpriseProjectNumber1 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1009));
					task.EnterpriseProjectNumber2 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1010));
					task.EnterpriseProjectNumber3 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1011));
					task.EnterpriseProjectNumber4 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1012));
					task.EnterpriseProjectNumber5 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1013));
					task.EnterpriseProjectNumber6 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1014));
					task.EnterpriseProjectNumber7 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1015));
					task.EnterpriseProjectNumber8 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1016));
					task.EnterpriseProjectNumber9 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1017));
					task.EnterpriseProjectNumber10 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1018));
					task.EnterpriseProjectNumber11 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1019));
					task.EnterpriseProjectNumber12 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1020));
					task.EnterpriseProjectNumber13 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1021));
					task.EnterpriseProjectNumber14 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1022));
					task.EnterpriseProjectNumber15 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1023));
					task.EnterpriseProjectNumber16 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1024));
					task.EnterpriseProjectNumber17 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1025));
					task.EnterpriseProjectNumber18 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1026));
					task.EnterpriseProjectNumber19 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1027));
					task.EnterpriseProjectNumber20 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1028));
					task.EnterpriseProjectNumber21 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1029));
					task.EnterpriseProjectNumber22 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1030));
					task.EnterpriseProjectNumber23 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1031));
					task.EnterpriseProjectNumber24 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1032));
					task.EnterpriseProjectNumber25 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1033));
					task.EnterpriseProjectNumber26 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1034));
					task.EnterpriseProjectNumber27 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1035));
					task.EnterpriseProjectNumber28 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1036));
					task.EnterpriseProjectNumber29 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1037));
					task.EnterpriseProjectNumber30 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1038));
					task.EnterpriseProjectNumber31 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1039));
					task.EnterpriseProjectNumber32 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1040));
					task.EnterpriseProjectNumber33 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1041));
					task.EnterpriseProjectNumber34 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1042));
					task.EnterpriseProjectNumber35 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1043));
					task.EnterpriseProjectNumber36 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1044));
					task.EnterpriseProjectNumber37 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1045));
					task.EnterpriseProjectNumber38 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1046));
					task.EnterpriseProjectNumber39 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1047));
					task.EnterpriseProjectNumber40 = new MPPNumber(mFile, var2Data.getDouble(uuid, 1048));
					// EnterpriseProjectTextN reads key 1048 + N, so EnterpriseProjectText1 reads
					// 1049 and EnterpriseProjectText40 reads 1088.
					task.EnterpriseProjectText1 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1049, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText2 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1050, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText3 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1051, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText4 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1052, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText5 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1053, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText6 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1054, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText7 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1055, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText8 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1056, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText9 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1057, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText10 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1058, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText11 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1059, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText12 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1060, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText13 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1061, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText14 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1062, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText15 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1063, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText16 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1064, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText17 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1065, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText18 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1066, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText19 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1067, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText20 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1068, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText21 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1069, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText22 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1070, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText23 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1071, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText24 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1072, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText25 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1073, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText26 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1074, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText27 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1075, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText28 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1076, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText29 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1077, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText30 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1078, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText31 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1079, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText32 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1080, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText33 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1081, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText34 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1082, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText35 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1083, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText36 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1084, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText37 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1085, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText38 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1086, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText39 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1087, mFile.Outline_Code.LookupTableValues));
					task.EnterpriseProjectText40 = MPPUtility.getUnicodeString(var2Data.getArray(uuid, 1088, mFile.Outline_Code.LookupTableValues));
					// Every subproject entry is compared against this task's unique ID. On a
					// match, the task is marked as a subproject that is not yet loaded and takes
					// that entry's local path and info. If several entries match, the last one in
					// iteration order wins.
					foreach (SubprojectInfo current in mFile.SubProjectsInfo.Values)
					{
						if (current.TaskUniqueId == task.UniqueID)
						{
							task.IsSubproject = true;
							task.IsSubprojectLoaded = false;
							task.SubprojectFile = current.SubProjectLocalPath;
							task.SubPrjInfo = current;
						}
					}
					// The parent's unique ID is a short read from the fixed record: at offset 142
					// for files flagged IsFrom2013, at offset 132 otherwise. It is stored under
					// this task's unique ID and resolved after the loop.
					int offset = mFile.IsFrom2013 ? 142 : 132;
					sortedList.Add(uuid, MPPUtility.getShort(fixedBlock, offset));
					// This block runs only while the header's IsFirst flag is set. The first task
					// that passes the inner unique ID check clears the flag, so only that task
					// adjusts the header dates, and every later task skips the whole block.
					if (mFile.ProjectHeader.IsFirst)
					{
						// Only unique ID 0 supplies the header's Priority and StartSoon. StartSoon
						// is true when that task's constraint is as soon as possible.
						if (task.UniqueID == 0 && mFile.ProjectHeader.IsFirst)
						{
							mFile.ProjectHeader.Priority = task.Priority;
							mFile.ProjectHeader.StartSoon = (task.ConstraintType.Type == ConstraintTypeEnum.AS_SOON_AS_POSSIBLE);
						}
						// Null tasks never reach this branch, so the test comes down to a
						// non-negative unique ID. A task with a negative ID leaves IsFirst set for
						// the next task.
						if (task.UniqueID >= 0 && !task.IsNull)
						{
							mFile.ProjectHeader.IsFirst = false;
							// A year before 1980 counts as an unset header date and is replaced by
							// the task's date. A set date then only moves earlier for a start or
							// later for a finish. For example, with an unset start and a task
							// starting on day 10, StartDate becomes day 10 and the next check
							// changes nothing.
							if (mFile.ProjectHeader.StartDate.Year < 1980)
							{
								mFile.ProjectHeader.StartDate = task.Start.Date;
							}
							if (mFile.ProjectHeader.FinishDate.Year < 1980)
							{
								mFile.ProjectHeader.FinishDate = task.Finish.Date;
							}
							// The comparison uses Ticks, so the time of day counts as well as the
							// date.
							if (task.Start.Date.Ticks < mFile.ProjectHeader.StartDate.Ticks)
							{
								mFile.ProjectHeader.StartDate = task.Start.Date;
							}
							if (task.Finish.Date.Ticks > mFile.ProjectHeader.FinishDate.Ticks)
							{
								mFile.ProjectHeader.FinishDate = task.Finish.Date;
							}
							// Actual start is used only when ValidateDate accepts the task's
							// value. An unset header actual start is filled from it; otherwise the
							// earlier of the two is kept.
							if (ValidateDate(task.ActualStart.Date))
							{
								if (mFile.ProjectHeader.ActualStart.Year < 1980)
								{
									mFile.ProjectHeader.ActualStart = task.ActualStart.Date;
								}
								if (task.ActualStart.Date.Ticks < mFile.ProjectHeader.ActualStart.Ticks)
								{
									mFile.ProjectHeader.ActualStart = task.ActualStart.Date;
								}
							}
							// BaselineStart is first set to StartDate when it is unset or later
							// than StartDate, then pulled earlier by a valid task baseline start.
							// With StartDate at day 10 and a task baseline start at day 3,
							// BaselineStart ends at day 3. With a baseline start at day 12 it
							// stays at day 10.
							if (mFile.ProjectHeader.BaselineStart.Year < 1980)
							{
								mFile.ProjectHeader.BaselineStart = mFile.ProjectHeader.StartDate;
							}
							if (mFile.ProjectHeader.StartDate.Ticks < mFile.ProjectHeader.BaselineStart.Ticks)
							{
								mFile.ProjectHeader.BaselineStart = mFile.ProjectHeader.StartDate;
							}
							if (ValidateDate(task.BaselineStart.Date))
							{
								if (task.BaselineStart.Date.Ticks < mFile.ProjectHeader.BaselineStart.Ticks)
								{
									mFile.ProjectHeader.BaselineStart = task.BaselineStart.Date;
								}
							}
							// Actual finish mirrors actual start but keeps the later of the two
							// dates.
							if (ValidateDate(task.ActualFinish.Date))
							{
								if (mFile.ProjectHeader.ActualFinish.Year < 1980)
								{
									mFile.ProjectHeader.ActualFinish = task.ActualFinish.Date;
								}
								if (task.ActualFinish.Date.Ticks > mFile.ProjectHeader.ActualFinish.Ticks)
								{
									mFile.ProjectHeader.ActualFinish = task.ActualFinish.Date;
								}
							}
							// BaselineFinish mirrors BaselineStart. It is set to FinishDate when
							// unset or earlier than FinishDate, then pushed later by a valid task
							// baseline finish.
							if (mFile.ProjectHeader.BaselineFinish.Year < 1980)
							{
								mFile.ProjectHeader.BaselineFinish = mFile.ProjectHeader.FinishDate;
							}
							if (mFile.ProjectHeader.FinishDate.Ticks > mFile.ProjectHeader.BaselineFinish.Ticks)
							{
								mFile.ProjectHeader.BaselineFinish = mFile.ProjectHeader.FinishDate;
							}
							// Only a baseline finish that ValidateDate accepts can move the
							// header's baseline finish later.
							if (ValidateDate(task.BaselineFinish.Date))
							{
								if (task.BaselineFinish.Date.Ticks > mFile.ProjectHeader.BaselineFinish.Ticks)
								{
									mFile.ProjectHeader.BaselineFinish = task.BaselineFinish.Date;
								}
							}
						}
					}
				}
			}
			// Parent links are set only now, when every task read above is in TasksUniqueIDs, so a
			// child listed before its parent still gets linked. A parent ID with no matching task
			// leaves ParentTask untouched.
			foreach (KeyValuePair<object, object> kv in sortedList)
			{
				if (mFile.TasksUniqueIDs.Contains(kv.Value))
				{
					((Task)mFile.TasksUniqueIDs[kv.Key]).ParentTask = (Task)mFile.TasksUniqueIDs[kv.Value];
				}
			}
			// AllTasks is sorted with TaskComparer after the parent links are set, and SetNulls
			// then runs on the sorted list.
			TaskComparer tc = new TaskComparer();
			mFile.AllTasks.Sort(tc);
			SetNulls(mFile);
			// The task with unique ID 0, when present, takes its name from the header's
			// ProjectTab, replacing whatever name it was given above.
			if (mFile.TasksUniqueIDs.Contains(0))
			{
				((Task)mFile.TasksUniqueIDs[0]).Name = mFile.ProjectHeader.ProjectTab;
			}
		}
	}
}
