/*
 * Fills one Task object from a task's raw records: a fixed-layout data block, a metaData flag
 * block, an optional meta2Data block, and a variable-data store read by the task's unique ID and a
 * field number. The file's IsFrom2013 setting picks one of two byte layouts up front, and the
 * reads that follow use the offsets and masks chosen there. Fields the layout does not hold get
 * zero, false, DateTime.MinValue or empty defaults. Some values are built from others, so
 * Estimated must come before RemainingDuration, and the early, late and scheduled values must be
 * read before Start, Finish and Duration are settled. The method reads file-wide collections on
 * mFile (board columns, sprints, outline codes, subprojects, base calendars), so those must be in
 * place before it runs.
 */
using System;

namespace ValdeTra.Mpp
{
	internal partial class MPP14File
	{
		//
		// Extract a task from the data
		//
		internal static void processTask14(MPPFile mFile, Task task, byte[] data, byte[] data2,
			byte[] metaData, byte[] meta2Data, Var2Data TaskVarData, Int32 uniqueID)
		{
			// Picks between the two record layouts. The offsets and masks below, the Flag block
			// branch, the LevelingDelay read, the HasPageBreak read and the HPP recurring fallback
			// all depend on this one value. metaData is indexed on every path, so it must be
			// non-null and long enough for the highest index used. That is byte 38 in the older
			// flag block and byte 34 in the 2013 one. Otherwise the language raises an exception
			// partway through, and the fields assigned before that point stay set on the task.
			bool isFrom2013 = mFile.IsFrom2013;

			// Each pair gives a value for the 2013 layout first and for the older layout second.
			// Names are kept as they stand and are not a guide to either value. OFFSET_166, for
			// example, makes ActualCost come from byte 40 of data for 2013 files and from byte 166
			// otherwise. Several fields can read through one offset, so check every use before
			// editing a value.
			int OFFSET_166 = isFrom2013 ? 40 : 166;
			// ActualDuration's int is read at byte 80 for 2013 and at 48 otherwise. Its units come
			// from the separate short at OFFSET_46.
			int OFFSET_48 = isFrom2013 ? 80 : 48;
			// ActualFinish timestamp position: 124 for 2013, 76 otherwise. ActualStart on the next
			// line sits four bytes earlier in each layout.
			int OFFSET_76 = isFrom2013 ? 124 : 76;
			int OFFSET_72 = isFrom2013 ? 120 : 72;
			// ActualWork is read as a double at byte 16 for 2013 and at 134 otherwise.
			int OFFSET_134 = isFrom2013 ? 16 : 134;
			// The task calendar ID is read here, at 178 for 2013 or 118 otherwise. The length
			// guard near the end of the method decides whether that read happens.
			int OFFSET_118 = isFrom2013 ? 178 : 118;
			// ConstraintDate timestamp position: 66 for 2013, 80 otherwise.
			int OFFSET_80 = isFrom2013 ? 66 : 80;
			// ConstraintType short position: 64 for 2013, 56 otherwise. The type read from it
			// later decides whether Start and Finish come from the late or the early date pair.
			int OFFSET_56 = isFrom2013 ? 64 : 56;
			// This value does not depend on the layout and is not a position. It is used only as
			// the bit mask 0x20 (32): for Flag5 and Flag15 in the 2013 flag block, and for Flag8
			// and Flag16 in the older one.
			int OFFSET_24 = 32;
			// Created timestamp position: 128 for 2013, 98 otherwise.
			int OFFSET_98 = isFrom2013 ? 128 : 98;
			// Deadline timestamp position: 182 for 2013, 122 otherwise.
			int OFFSET_122 = isFrom2013 ? 182 : 122;
			// Position of the duration-units short. ActualDuration, RemainingDuration, FreeSlack
			// and ScheduledDuration all read their units from it, and getDurationEstimated takes
			// it as input. Those four durations therefore always carry the same units, and moving
			// this offset changes all of them and Estimated together.
			int OFFSET_46 = isFrom2013 ? 164 : 46;
			// EarlyFinish position: 108 for 2013, 8 otherwise. EarlyStart on the next line is at
			// 104 or 106. The early pair supplies Start and Finish unless the constraint is as
			// late as possible, and the IsFromXMain step later copies it over the late pair.
			int OFFSET_8 = isFrom2013 ? 108 : 8;
			int OFFSET_106 = isFrom2013 ? 104 : 106;
			// FixedCost double position: 48 for 2013, 158 otherwise.
			int OFFSET_158 = isFrom2013 ? 48 : 158;
			// FixedCostAccrual is read as a short at 166 for 2013 or 96 otherwise. It is passed to
			// MPPAccrueType without mFile, unlike the other wrappers.
			int OFFSET_96 = isFrom2013 ? 166 : 96;
			// FreeSlack's int is read at byte 74 for 2013 or 24 otherwise. It shares the OFFSET_46
			// units.
			int OFFSET_24b = isFrom2013 ? 74 : 24;
			// Cost double position: 32 for 2013, 150 otherwise.
			int OFFSET_162 = isFrom2013 ? 32 : 150;
			// LateFinish position: 116 for 2013, 110 otherwise. LateStart on the next line uses
			// 112 or 12. The late pair becomes Start and Finish only for as-late-as-possible
			// constraints.
			int OFFSET_112 = isFrom2013 ? 116 : 110;
			int OFFSET_108 = isFrom2013 ? 112 : 12;
			// OutlineLevel is read as a short at 172 for 2013 or 40 otherwise. The same value is
			// copied into OutlineLevelOriginal, so both start out equal.
			int OFFSET_168 = isFrom2013 ? 172 : 40;
			// PercentComplete and PercentWorkComplete, on the next line, are shorts two bytes
			// apart in both layouts: 92 and 94 for 2013, 90 and 92 otherwise.
			int OFFSET_88 = isFrom2013 ? 92 : 90;
			int OFFSET_90 = isFrom2013 ? 94 : 92;
			// Priority short position: 78 for 2013, 88 otherwise.
			int OFFSET_74 = isFrom2013 ? 78 : 88;
			// RemainingCost double position: 56 for 2013, 174 otherwise.
			int OFFSET_170 = isFrom2013 ? 56 : 174;
			// RemainingDuration's int position: 88 for 2013, 52 otherwise.
			int OFFSET_52 = isFrom2013 ? 88 : 52;
			// RemainingWork double position: 24 for 2013, 142 otherwise.
			int OFFSET_138 = isFrom2013 ? 24 : 142;
			// Resume timestamp position: 132 for 2013, 20 otherwise.
			int OFFSET_128 = isFrom2013 ? 132 : 20;
			// ScheduledDuration's int is read at 84 for 2013 or 42 otherwise. For auto-scheduled
			// tasks it later replaces the Actual plus Remaining sum as task.Duration.
			int OFFSET_82 = isFrom2013 ? 84 : 42;
			// ScheduledFinish is read at 100 for 2013 or 68 otherwise. ScheduledStart on the next
			// line uses 96 or 64. These dates become Start and Finish for auto-scheduled tasks.
			int OFFSET_68 = isFrom2013 ? 100 : 68;
			int OFFSET_64 = isFrom2013 ? 96 : 64;
			// Stop timestamp position: 136 for 2013, 16 otherwise.
			int OFFSET_16 = isFrom2013 ? 136 : 16;
			// Type short position: 140 for 2013, 94 otherwise.
			int OFFSET_134b = isFrom2013 ? 140 : 94;
			// Work is read as a double at byte 8 for 2013 or 126 otherwise.
			int OFFSET_162b = isFrom2013 ? 8 : 126;
			// From here on, most values are no longer positions in data. Some are small indexes
			// into metaData or meta2Data: OFFSET_12, OFFSET_28, OFFSET_14, OFFSET_30, OFFSET_99,
			// OFFSET_60b, OFFSET_140, OFFSET_30b and OFFSET_10. Others are single-bit masks tested
			// against those bytes: OFFSET_66, OFFSET_34, OFFSET_56b, OFFSET_128b, OFFSET_2,
			// OFFSET_34b, OFFSET_48b, OFFSET_2b and OFFSET_128c. This one indexes meta2Data and is
			// byte 8 in both layouts.
			int OFFSET_12 = isFrom2013 ? 8 : 8;
			// Bit tested in meta2Data[8] for Active: 64 in the 2013 layout and 4 otherwise. A byte
			// of 0x44 has both bits set and reads as active in either layout. A byte of 0x40 is
			// active only for 2013 files.
			int OFFSET_66 = isFrom2013 ? 64 : 4;
			// metaData byte for Collapsed: 15 for 2013, 12 otherwise. It is tested against the
			// mask of 2 on the next line in both layouts. A 2013 record with metaData[15] = 0x03
			// is therefore collapsed, and one with 0x01 is not.
			int OFFSET_28 = isFrom2013 ? 15 : 12;
			int OFFSET_34 = isFrom2013 ? 2 : 2;
			// metaData byte for Critical: 9 for 2013, 8 otherwise. The mask on the next line is 64
			// in both layouts.
			int OFFSET_14 = isFrom2013 ? 9 : 8;
			int OFFSET_56b = isFrom2013 ? 64 : 64;
			// metaData byte for HideBar: 12 for 2013, 10 otherwise. The mask is 128 in both
			// layouts.
			int OFFSET_30 = isFrom2013 ? 12 : 10;
			int OFFSET_128b = isFrom2013 ? 128 : 128;
			// metaData byte for Marked: 12 for 2013, 9 otherwise. Unlike most pairs, the mask on
			// the next line also changes, from 2 for 2013 to 64 for the older layout.
			int OFFSET_99 = isFrom2013 ? 12 : 9;
			int OFFSET_2 = isFrom2013 ? 2 : 64;
			// metaData byte for Milestone: 10 for 2013, 8 otherwise. The mask on the next line is
			// 2 or 32. For example, metaData[8] = 0x20 marks a milestone only in the older layout.
			int OFFSET_60b = isFrom2013 ? 10 : 8;
			int OFFSET_34b = isFrom2013 ? 2 : 32;
			// meta2Data index for the task-mode bit. It is byte 8 in both layouts, the same byte
			// that Active reads. The bits do not collide in the older layout (mask 4 versus mask
			// 8), and in the 2013 layout Active uses 64 while TaskMode uses 128.
			int OFFSET_140 = isFrom2013 ? 8 : 8;
			// This is the single-bit mask for the task-mode test and also its divisor, so it must
			// never be zero. Because it is one bit, (b & m) / m is always 0 or 1: 1 (manually
			// scheduled) when the bit is set and 0 (auto scheduled) when it is clear.
			int OFFSET_128c = isFrom2013 ? 128 : 8;
			// Rollup uses the same byte index as HideBar (12 or 10) but a different bit: 4 for
			// 2013, 8 otherwise. In the older layout, byte 10 also carries IgnoreResourceCalendar
			// at bit 2, so three flags share that byte.
			int OFFSET_30b = isFrom2013 ? 12 : 10;
			int OFFSET_48b = isFrom2013 ? 4 : 8;
			// IgnoreResourceCalendar is read from metaData[17] with mask 32 for 2013, or from
			// metaData[10] with mask 2 otherwise.
			int OFFSET_10 = isFrom2013 ? 17 : 10;
			int OFFSET_2b = isFrom2013 ? 32 : 2;
			// OFFSET_158b and OFFSET_164b are used only in the 2013 branch of LevelingDelay. The
			// older layout reads that duration from the literal positions 58 and 62 instead.
			int OFFSET_158b = 70;
			int OFFSET_164b = isFrom2013 ? 162 : 162;

			//-------------------------------------------------------------
			// Active - Meta2[(OFFSET_12 + 0)] & OFFSET_66
			//--- OK
			if (meta2Data != null)
			{
				// Only meta2Data reads sit inside this block. When meta2Data is null, Active is
				// not assigned by this method at all, while Agile and TaskMode fall back to the
				// defaults in the else branch. Active is true when bit OFFSET_66 of meta2Data[8]
				// is set.
				task.Active = new MPPBool(mFile, (meta2Data[(OFFSET_12 + 0)] & OFFSET_66) != 0);
				//------------------------------------------------------------
				// Agile - Meta2[9] & 64
				if (mFile.HadAgile)
				{
					// Agile is read from bit 0x40 of meta2Data[9] only when the file reports
					// HadAgile. For example, 0x41 gives true and 0x01 gives false.
					task.Agile = new MPPBool(mFile, (meta2Data[9] & 0x40) != 0);
				}
				else
				{
					// Files without HadAgile mark every task as Agile. This matches the default
					// used when meta2Data is null.
					task.Agile = new MPPBool(mFile, true);
				}
				//-------------------------------------------------------------
				// TaskMode - Meta2[OFFSET_140] & OFFSET_128c
				//--- OK
				task.TaskMode = new MPPTaskMode(mFile, (meta2Data[OFFSET_140] & OFFSET_128c) / OFFSET_128c);
			}
			else
			{
				// With no meta2Data, Agile defaults to true and TaskMode to auto scheduled. The
				// auto-scheduled mode later makes Start, Finish and Duration take the scheduled
				// values read from data.
				task.Agile = new MPPBool(mFile, true);
				task.TaskMode = new MPPTaskMode(mFile, MPPTaskModeEnum.AUTO_SCHEDULED);
			}

			//-------------------------------------------------------------
			// ActualCost - Data[33]
			//--- OK
			//
			task.ActualCost = new MPPCost(mFile, MPPUtility.getDouble(data, OFFSET_166));

			//-------------------------------------------------------------
			// ActualDuration - Data[17]
			//--- OK
			//
			task.ActualDuration = new MPPDuration(mFile, MPPUtility.getInt(data, OFFSET_48), MPPUtility.getShort(data, OFFSET_46));

			//-------------------------------------------------------------
			// ActualFinish - Data[29]
			//--- OK
			//
			task.ActualFinish = new MPPDate(mFile, MPPUtility.getTimestamp(data, OFFSET_76));

			//-------------------------------------------------------------
			// ACtualOvertimeCost - Data[49]
			//
			task.ActualOvertimeCost = new MPPCost(mFile, 0);

			//-------------------------------------------------------------
			// ActualOvertimeWork - Data[21]
			//
			task.ActualOvertimeWork = new MPPWork(mFile, 0);

			//-------------------------------------------------------------
			// ActualOvertimeWorkProtected - Data[21]
			//
			task.ActualOvertimeWorkProtected = new MPPWork(mFile, 0);

			//-------------------------------------------------------------
			// ActualStart - Data[28]
			//--- OK
			//
			task.ActualStart = new MPPDate(mFile, MPPUtility.getTimestamp(data, OFFSET_72));

			//-------------------------------------------------------------
			// ActualWork - Data[4]
			//--- OK
			//
			task.ActualWork = new MPPWork(mFile, MPPUtility.getDouble(data, OFFSET_134));

			//-------------------------------------------------------------
			// ActualWorkProtected - Data[21]
			//
			task.ActualWorkProtected = new MPPWork(mFile, 0);

			//-------------------------------------------------------------
			// ACWP - Data[21] + AVAL[374]
			//
			task.ACWP = new MPPCost(mFile, 0);

			//-------------------------------------------------------------
			// Assignment - Not Available
			//
			task.Assignment = new MPPBool(mFile, false);

			//-------------------------------------------------------------
			// AssignmentDelay - Not Available
			//
			task.AssignmentDelay = new MPPDuration(mFile, 0, -1);

			//-------------------------------------------------------------
			// AssignmentUnits - Not Available
			//
			task.AssignmentUnits = new MPPPercent(mFile, 0);

			// Board Columns
			var boardStatusColumnId = TaskVarData.getInt(uniqueID, 1412);
			// The column ID from variable field 1412 is resolved against the file-wide
			// BoardColumns collection, so that collection must be filled before tasks are
			// processed. What is stored for an ID with no match depends on GetByUniqueId.
			task.BoardStatus = mFile.BoardColumns.GetByUniqueId(boardStatusColumnId);
			// Both ordering values are copied as raw doubles from fields 1414 and 1416, with no
			// lookup or conversion.
			task.BoardStatusColumnOrderingId = TaskVarData.getDouble(uniqueID, 1414);
			task.NextAvailableBoardStatusColumnOrderingId = TaskVarData.getDouble(uniqueID, 1416);

			// Sprints
			var sprintId = TaskVarData.getInt(uniqueID, 1413);
			// The sprint ID from field 1413 is resolved the same way against mFile.Sprints, which
			// must be loaded before this point.
			task.Sprint = mFile.Sprints.GetByUniqueId(sprintId);
			// Fields 1415 and 1417 supply the sprint ordering values, again copied without
			// conversion.
			task.SprintColumnOrderingId = TaskVarData.getDouble(uniqueID, 1415);
			task.NextAvailableSprintColumnOrderingId = TaskVarData.getDouble(uniqueID, 1417);

			//-------------------------------------------------------------
			// BaselineCost - VarMeta[TaskOffset]
			//
			task.BaselineCost = new MPPCost(mFile, TaskVarData.getDouble(uniqueID, 6));

			//-------------------------------------------------------------
			// Baseline1Cost - VarMeta[TaskOffset]
			//
			task.Baseline1Cost = new MPPCost(mFile, TaskVarData.getDouble(uniqueID, 484));

			//-------------------------------------------------------------
			// Baseline2Cost - VarMeta[TaskOffset]
			//
			task.Baseline2Cost = new MPPCost(mFile, TaskVarData.getDouble(uniqueID, 495));

			//-------------------------------------------------------------
			// Baseline3Cost - VarMeta[TaskOffset]
			//
			task.Baseline3Cost = new MPPCost(mFile, TaskVarData.getDouble(uniqueID, 506));

			//-------------------------------------------------------------
			// Baseline4Cost - VarMeta[TaskOffset]
			//
			task.Baseline4Cost = new MPPCost(mFile, TaskVarData.getDouble(uniqueID, 517));

			//-------------------------------------------------------------
			// Baseline5Cost - VarMeta[TaskOffset]
			//
			task.Baseline5Cost = new MPPCost(mFile, TaskVarData.getDouble(uniqueID, 528));

			//-------------------------------------------------------------
			// Baseline6Cost - VarMeta[TaskOffset]
			//
			task.Baseline6Cost = new MPPCost(mFile, TaskVarData.getDouble(uniqueID, 546));

			//-------------------------------------------------------------
			// Baseline7Cost - VarMeta[TaskOffset]
			//
			task.Baseline7Cost = new MPPCost(mFile, TaskVarData.getDouble(uniqueID, 557));

			//-------------------------------------------------------------
			// Baseline8Cost - VarMeta[TaskOffset]
			//
			task.Baseline8Cost = new MPPCost(mFile, TaskVarData.getDouble(uniqueID, 568));

			//-------------------------------------------------------------
			// Baseline9Cost - VarMeta[TaskOffset]
			//
			task.Baseline9Cost = new MPPCost(mFile, TaskVarData.getDouble(uniqueID, 579));

			//-------------------------------------------------------------
			// Baseline10Cost - VarMeta[TaskOffset]
			//
			task.Baseline10Cost = new MPPCost(mFile, TaskVarData.getDouble(uniqueID, 590));

			//-------------------------------------------------------------
			// BaselineDuration - VarMeta[TaskOffset]
			//
			task.BaselineDuration = new MPPDuration(mFile, TaskVarData.getInt(uniqueID, 27),
				TaskVarData.getShort(uniqueID, 179));

			//-------------------------------------------------------------
			// Baseline1Duration - VarMeta[TaskOffset]
			//
			task.Baseline1Duration = new MPPDuration(mFile, TaskVarData.getInt(uniqueID, 487),
				TaskVarData.getShort(uniqueID, 488));

			//-------------------------------------------------------------
			// Baseline2Duration - VarMeta[TaskOffset]
			//
			task.Baseline2Duration = new MPPDuration(mFile, TaskVarData.getInt(uniqueID, 498),
				TaskVarData.getShort(uniqueID, 499));

			//-------------------------------------------------------------
			// Baseline3Duration - VarMeta[TaskOffset]
			//
			task.Baseline3Duration = new MPPDuration(mFile, TaskVarData.getInt(uniqueID, 509),
				TaskVarData.getShort(uniqueID, 510));

			//-------------------------------------------------------------
			// Baseline4Duration - VarMeta[TaskOffset]
			//
			task.Baseline4Duration = new MPPDuration(mFile, TaskVarData.getInt(uniqueID, 520),
				TaskVarData.getShort(uniqueID, 521));

			//-------------------------------------------------------------
			// Baseline5Duration - VarMeta[TaskOffset]
			//
			task.Baseline5Duration = new MPPDuration(mFile, TaskVarData.getInt(uniqueID, 531),
				TaskVarData.getShort(uniqueID, 532));

			//-------------------------------------------------------------
			// Baseline6Duration - VarMeta[TaskOffset]
			//
			task.Baseline6Duration = new MPPDuration(mFile, TaskVarData.getInt(uniqueID, 549),
				TaskVarData.getShort(uniqueID, 550));

			//-------------------------------------------------------------
			// Baseline7Duration - VarMeta[TaskOffset]
			//
			task.Baseline7Duration = new MPPDuration(mFile, TaskVarData.getInt(uniqueID, 560),
				TaskVarData.getShort(uniqueID, 561));

			//-------------------------------------------------------------
			// Baseline8Duration - VarMeta[TaskOffset]
			//
			task.Baseline8Duration = new MPPDuration(mFile, TaskVarData.getInt(uniqueID, 571),
				TaskVarData.getShort(uniqueID, 572));

			//-------------------------------------------------------------
			// Baseline9Duration - VarMeta[TaskOffset]
			//
			task.Baseline9Duration = new MPPDuration(mFile, TaskVarData.getInt(uniqueID, 582),
				TaskVarData.getShort(uniqueID, 583));

			//-------------------------------------------------------------
			// Baseline10Duration - VarMeta[TaskOffset]
			//
			task.Baseline10Duration = new MPPDuration(mFile, TaskVarData.getInt(uniqueID, 593),
				TaskVarData.getShort(uniqueID, 594));

			//-------------------------------------------------------------
			// BaselineFinish - VarMeta[TaskOffset]
			//
			task.BaselineFinish = new MPPDate(mFile, TaskVarData.getTimestamp(uniqueID, 44));

			//-------------------------------------------------------------
			// Baseline1Finish - VarMeta[TaskOffset]
			//
			task.Baseline1Finish = new MPPDate(mFile, TaskVarData.getTimestamp(uniqueID, 483));

			//-------------------------------------------------------------
			// Baseline2Finish - VarMeta[TaskOffset]
			//
			task.Baseline2Finish = new MPPDate(mFile, TaskVarData.getTimestamp(uniqueID, 494));

			//-------------------------------------------------------------
			// Baseline3Finish - VarMeta[TaskOffset]
			//
			task.Baseline3Finish = new MPPDate(mFile, TaskVarData.getTimestamp(uniqueID, 505));

			//-------------------------------------------------------------
			// Baseline4Finish - VarMeta[TaskOffset]
			//
			task.Baseline4Finish = new MPPDate(mFile, TaskVarData.getTimestamp(uniqueID, 516));

			//-------------------------------------------------------------
			// Baseline5Finish - VarMeta[TaskOffset]
			//
			task.Baseline5Finish = new MPPDate(mFile, TaskVarData.getTimestamp(uniqueID, 527));

			//-------------------------------------------------------------
			// Baseline6Finish - VarMeta[TaskOffset]
			//
			task.Baseline6Finish = new MPPDate(mFile, TaskVarData.getTimestamp(uniqueID, 545));

			//-------------------------------------------------------------
			// Baseline7Finish - VarMeta[TaskOffset]
			//
			task.Baseline7Finish = new MPPDate(mFile, TaskVarData.getTimestamp(uniqueID, 556));

			//-------------------------------------------------------------
			// Baseline8Finish - VarMeta[TaskOffset]
			//
			task.Baseline8Finish = new MPPDate(mFile, TaskVarData.getTimestamp(uniqueID, 567));

			//-------------------------------------------------------------
			// Baseline9Finish - VarMeta[TaskOffset]
			//
			task.Baseline9Finish = new MPPDate(mFile, TaskVarData.getTimestamp(uniqueID, 578));

			//-------------------------------------------------------------
			// Baseline10Finish - VarMeta[TaskOffset]
			//
			task.Baseline10Finish = new MPPDate(mFile, TaskVarData.getTimestamp(uniqueID, 589));

			//-------------------------------------------------------------
			// BaselineStart - VarMeta[TaskOffset]
			//
			task.BaselineStart = new MPPDate(mFile, TaskVarData.getTimestamp(uniqueID, 43));

			//-------------------------------------------------------------
			// Baseline1Start - VarMeta[TaskOffset]
			//
			task.Baseline1Start = new MPPDate(mFile, TaskVarData.getTimestamp(uniqueID, 482));

			//-------------------------------------------------------------
			// Baseline2Start - VarMeta[TaskOffset]
			//
			task.Baseline2Start = new MPPDate(mFile, TaskVarData.getTimestamp(uniqueID, 493));

			//-------------------------------------------------------------
			// Baseline3Start - VarMeta[TaskOffset]
			//
			task.Baseline3Start = new MPPDate(mFile, TaskVarData.getTimestamp(uniqueID, 504));

			//-------------------------------------------------------------
			// Baseline4Start - VarMeta[TaskOffset]
			//
			task.Baseline4Start = new MPPDate(mFile, TaskVarData.getTimestamp(uniqueID, 515));

			//-------------------------------------------------------------
			// Baseline5Start - VarMeta[TaskOffset]
			//
			task.Baseline5Start = new MPPDate(mFile, TaskVarData.getTimestamp(uniqueID, 526));

			//-------------------------------------------------------------
			// Baseline6Start - VarMeta[TaskOffset]
			//
			task.Baseline6Start = new MPPDate(mFile, TaskVarData.getTimestamp(uniqueID, 544));

			//-------------------------------------------------------------
			// Baseline7Start - VarMeta[TaskOffset]
			//
			task.Baseline7Start = new MPPDate(mFile, TaskVarData.getTimestamp(uniqueID, 555));

			//-------------------------------------------------------------
			// Baseline8Start - VarMeta[TaskOffset]
			//
			task.Baseline8Start = new MPPDate(mFile, TaskVarData.getTimestamp(uniqueID, 566));

			//-------------------------------------------------------------
			// Baseline9Start - VarMeta[TaskOffset]
			//
			task.Baseline9Start = new MPPDate(mFile, TaskVarData.getTimestamp(uniqueID, 577));

			//-------------------------------------------------------------
			// Baseline10Start - VarMeta[TaskOffset]
			//
			task.Baseline10Start = new MPPDate(mFile, TaskVarData.getTimestamp(uniqueID, 588));

			//-------------------------------------------------------------
			// BaselineWork - VarMeta[TaskOffset]
			//
			task.BaselineWork = new MPPWork(mFile, TaskVarData.getDouble(uniqueID, 1));

			//-------------------------------------------------------------
			// Baseline1Work - VarMeta[TaskOffset]
			//
			task.Baseline1Work = new MPPWork(mFile, TaskVarData.getDouble(uniqueID, 485));

			//-------------------------------------------------------------
			// Baseline2Work - VarMeta[TaskOffset]
			//
			task.Baseline2Work = new MPPWork(mFile, TaskVarData.getDouble(uniqueID, 496));

			//-------------------------------------------------------------
			// Baseline3Work - VarMeta[TaskOffset]
			//
			task.Baseline3Work = new MPPWork(mFile, TaskVarData.getDouble(uniqueID, 507));

			//-------------------------------------------------------------
			// Baseline4Work - VarMeta[TaskOffset]
			//
			task.Baseline4Work = new MPPWork(mFile, TaskVarData.getDouble(uniqueID, 518));

			//-------------------------------------------------------------
			// Baseline5Work - VarMeta[TaskOffset]
			//
			task.Baseline5Work = new MPPWork(mFile, TaskVarData.getDouble(uniqueID, 529));

			//-------------------------------------------------------------
			// Baseline6Work - VarMeta[TaskOffset]
			//
			task.Baseline6Work = new MPPWork(mFile, TaskVarData.getDouble(uniqueID, 547));

			//-------------------------------------------------------------
			// Baseline7Work - VarMeta[TaskOffset]
			//
			task.Baseline7Work = new MPPWork(mFile, TaskVarData.getDouble(uniqueID, 558));

			//-------------------------------------------------------------
			// Baseline8Work - VarMeta[TaskOffset]
			//
			task.Baseline8Work = new MPPWork(mFile, TaskVarData.getDouble(uniqueID, 569));

			//-------------------------------------------------------------
			// Baseline9Work - VarMeta[TaskOffset]
			//
			task.Baseline9Work = new MPPWork(mFile, TaskVarData.getDouble(uniqueID, 580));

			//-------------------------------------------------------------
			// Baseline10Work - VarMeta[TaskOffset]
			//
			task.Baseline10Work = new MPPWork(mFile, TaskVarData.getDouble(uniqueID, 591));

			//-------------------------------------------------------------
			// BaselineTPDProgress = VarMeta
			//
			task.BaselineTPDProgress = new BaselineTPD(TaskVarData.getArray(uniqueID, 350), false);

			//-------------------------------------------------------------
			// BaselineTPDCost = VarMeta
			//
			task.BaselineTPDCost = new BaselineTPD(TaskVarData.getArray(uniqueID, 174), false);

			//-------------------------------------------------------------
			// BaselineTPDWork = VarMeta
			//
			task.BaselineTPDWork = new BaselineTPD(TaskVarData.getArray(uniqueID, 173), false);

			//-------------------------------------------------------------
			// BCWP - Data[46] * Data[21] + AVAL[373]
			//
			task.BCWP = new MPPCost(mFile, 0);

			//-------------------------------------------------------------
			// BCWS - Data[21] + AVAL[372]
			//
			task.BCWS = new MPPCost(mFile, 0);

			//-------------------------------------------------------------
			// BookingType - Not Available
			//
			task.BookingType = new MPPBookingType(mFile, MPPBookingTypeEnum.PROPOSED);

			//-------------------------------------------------------------
			// Collapsed - MetaData[24] >> FFHF
			//--- OK
			//
			task.Collapsed = (metaData[OFFSET_28] & OFFSET_34) != 0;

			//-------------------------------------------------------------
			// Confirmed - Not Available
			//
			task.Confirmed = new MPPBool(mFile, false);

			//-------------------------------------------------------------
			// ConstraintDate - Data[7]
			//--- OK
			//
			task.ConstraintDate = new MPPDate(mFile, MPPUtility.getTimestamp(data, OFFSET_80));

			//-------------------------------------------------------------
			// ConstraintType - Data[29]
			//--- OK
			//
			task.ConstraintType = new MPPConstraintType(mFile, MPPUtility.getShort(data, OFFSET_56));

			//-------------------------------------------------------------
			// Cost - Data[24]
			//--- OK
			//
			task.Cost = new MPPCost(mFile, MPPUtility.getDouble(data, OFFSET_162));

			//-------------------------------------------------------------
			// Cost1 - Data[21] + AVAL[103]
			//
			task.Cost1 = new MPPCost(mFile, 0);

			//-------------------------------------------------------------
			// Cost2 - Data[21] + AVAL[141]
			//
			task.Cost2 = new MPPCost(mFile, 0);

			//-------------------------------------------------------------
			// Cost3 - Data[21] + AVAL[179]
			//
			task.Cost3 = new MPPCost(mFile, 0);

			//-------------------------------------------------------------
			// Cost4 - Data[21] + AVAL[217]
			//
			task.Cost4 = new MPPCost(mFile, 0);

			//-------------------------------------------------------------
			// Cost5 - Data[21] + AVAL[255]
			//
			task.Cost5 = new MPPCost(mFile, 0);

			//-------------------------------------------------------------
			// Cost6 - Data[21] + AVAL[255]
			//
			task.Cost6 = new MPPCost(mFile, 0);

			//-------------------------------------------------------------
			// Cost7 - Data[21] + AVAL[255]
			//
			task.Cost7 = new MPPCost(mFile, 0);

			//-------------------------------------------------------------
			// Cost8 - Data[21] + AVAL[255]
			//
			task.Cost8 = new MPPCost(mFile, 0);

			//-------------------------------------------------------------
			// Cost9 - Data[21] + AVAL[255]
			//
			task.Cost9 = new MPPCost(mFile, 0);

			//-------------------------------------------------------------
			// Cost10 - Data[21] + AVAL[255]
			//
			task.Cost10 = new MPPCost(mFile, 0);
			//-------------------------------------------------------------
			// Contact - VarMeta[TaskOffset]
			//--- OK
			//
			task.Contact = TaskVarData.getUnicodeString(uniqueID, 112);

			//-------------------------------------------------------------
			// CPI - Data[1]/(Data[9]) + AVAL[384]
			//
			task.CPI = new MPPNumber(mFile, 0d);

			//-------------------------------------------------------------
			// Created - Data[22]
			//--- OK
			//
			task.Created = new MPPDate(mFile, MPPUtility.getTimestamp(data, OFFSET_98));

			//-------------------------------------------------------------
			// Critical - MetaData[12]
			//--- OK
			//
			task.Critical = new MPPBool(mFile, (metaData[OFFSET_14] & OFFSET_56b) != 0);

			//-------------------------------------------------------------
			// CV - Data[1]/(Data[9]) + AVAL[447]
			//
			task.CV = new MPPCost(mFile, 0);

			//-------------------------------------------------------------
			// CVPercent - Data[1]/(Data[9]) + AVAL[457]
			//
			task.CVPercent = new MPPPercent(mFile, 0);

			//-------------------------------------------------------------
			// Date1 - Data[40]
			//--- OK
			//
			task.Date1 = new MPPDate(mFile, DateTime.MinValue);

			//-------------------------------------------------------------
			// Date2 - Data[41]
			//--- OK
			//
			task.Date2 = new MPPDate(mFile, DateTime.MinValue);

			//-------------------------------------------------------------
			// Date3 - Data[42]
			//--- OK
			//
			task.Date3 = new MPPDate(mFile, DateTime.MinValue);

			//-------------------------------------------------------------
			// Date4 - Data[43]
			//--- OK
			//
			task.Date4 = new MPPDate(mFile, DateTime.MinValue);

			//-------------------------------------------------------------
			// Date5 - Data[44]
			//--- OK
			//
			task.Date5 = new MPPDate(mFile, DateTime.MinValue);

			//-------------------------------------------------------------
			// Date6 - Data[45]
			//--- OK
			//
			task.Date6 = new MPPDate(mFile, DateTime.MinValue);

			//-------------------------------------------------------------
			// Date7 - Data[46]
			//--- OK
			//
			task.Date7 = new MPPDate(mFile, DateTime.MinValue);

			//-------------------------------------------------------------
			// Date8 - Data[47]
			//--- OK
			//
			task.Date8 = new MPPDate(mFile, DateTime.MinValue);

			//-------------------------------------------------------------
			// Date9 - Data[48]
			//--- OK
			//
			task.Date9 = new MPPDate(mFile, DateTime.MinValue);

			//-------------------------------------------------------------
			// Date10 - Data[49]
			//--- OK
			//
			task.Date10 = new MPPDate(mFile, DateTime.MinValue);

			//-------------------------------------------------------------
			// Deadline - Data[26]
			//--- OK
			//
			task.Deadline = new MPPDate(mFile, MPPUtility.getTimestamp(data, OFFSET_122));

			//-------------------------------------------------------------
			// Estimated - Data[3] >> F7F8
			//
			task.Estimated = new MPPBool(mFile, getDurationEstimated(
				MPPUtility.getShort(data, OFFSET_46)));

			//-------------------------------------------------------------
			// RemainingDuration - Data[35]
			//--- OK
			//
			task.RemainingDuration = new MPPDuration(mFile, MPPUtility.getInt(data, OFFSET_52),
				MPPUtility.getShort(data, OFFSET_46), task.Estimated.Bool);

			//-------------------------------------------------------------
			// Duration - Data[17] + Data[35]
			//
			task.Duration = task.ActualDuration + task.RemainingDuration;

			//-------------------------------------------------------------
			// Duration1 - Not Available
			//
			task.Duration1 = new MPPDuration(mFile, 0, -1, false);

			//-------------------------------------------------------------
			// Duration2 - Not Available
			//
			task.Duration2 = new MPPDuration(mFile, 0, -1, false);

			//-------------------------------------------------------------
			// Duration3 - Not Available
			//
			task.Duration3 = new MPPDuration(mFile, 0, -1, false);

			//-------------------------------------------------------------
			// Duration4 - Not Available
			//
			task.Duration4 = new MPPDuration(mFile, 0, -1, false);

			//-------------------------------------------------------------
			// Duration5 - Not Available
			//
			task.Duration5 = new MPPDuration(mFile, 0, -1, false);

			//-------------------------------------------------------------
			// Duration6 - Not Available
			//
			task.Duration6 = new MPPDuration(mFile, 0, -1, false);

			//-------------------------------------------------------------
			// Duration7 - Not Available
			//
			task.Duration7 = new MPPDuration(mFile, 0, -1, false);

			//-------------------------------------------------------------
			// Duration8 - Not Available
			//
			task.Duration8 = new MPPDuration(mFile, 0, -1, false);

			//-------------------------------------------------------------
			// Duration9 - Not Available
			//
			task.Duration9 = new MPPDuration(mFile, 0, -1, false);

			//-------------------------------------------------------------
			// Duration10 - Not Available
			//
			task.Duration10 = new MPPDuration(mFile, 0, -1, false);

			//-------------------------------------------------------------
			// EAC - Data[21] + AVAL[420]
			//
			task.EAC = new MPPCost(mFile, 0);

			//-------------------------------------------------------------
			// EarlyFinish - Data[10]
			//
			task.EarlyFinish = new MPPDate(mFile, MPPUtility.getTimestamp(data, OFFSET_8));

			//-------------------------------------------------------------
			// EarlyStart - Data[11]
			//
			task.EarlyStart = new MPPDate(mFile, MPPUtility.getTimestamp(data, OFFSET_106));

			//-------------------------------------------------------------
			// EarnedValueMethod - VarMeta[TaskOffset]
			//--- OK
			//
			task.EarnedValueMethod = new MPPEarnedValueMethod(mFile, TaskVarData.getShort(uniqueID, 1122));

			//-------------------------------------------------------------
			// EffortDriven - MetaData[11] & 16
			//--- OK
			//
			task.EffortDriven = new MPPBool(mFile, (metaData[11] & 0x10) != 0);

			//-------------------------------------------------------------
			// ExternalTask_ID - Var[233]
			//
			task.ExternalTask_ID = TaskVarData.getInt(uniqueID, TASK_EXTERNAL_ID);

			//-------------------------------------------------------------
			// ExternalTask_UID - Var[229]
			// Only the low 22 bits, below the project number. This is the UID of the task within its own file.
			//
			task.ExternalTask_UID = TaskVarData.getInt(uniqueID, TASK_EXTERNAL_UID) & 0x3FFFFF;

			//-------------------------------------------------------------
			// ExternalProject_ID - Var[229] >> 22
			// Shift the value over 22 bits.  When combined with ExternalTask_UID
			//
			task.ExternalProject_ID = (TaskVarData.getInt(uniqueID, TASK_EXTERNAL_UID) >> 22) - 1; // This is a 1-based index so we need to subtract 1.

			// A task counts as external only when ExternalProject_ID is above zero after the
			// subtraction. With a raw field value of 0x00C00005, shifting by 22 gives 3, so
			// ExternalProject_ID is 2 and ExternalTask_UID is 5. A raw value of 0 gives an ID of
			// -1 and a non-external task. Because >> on an Int32 is arithmetic, a negative raw
			// value yields a negative ID.
			bool isExternal = task.ExternalProject_ID > 0;
			// A linear search of the file's subproject list. The first entry whose ID equals
			// ExternalProject_ID supplies the path and ends the loop. The search runs whatever
			// isExternal says, and when no entry matches, ExternalProjectPath is not assigned
			// here.
			foreach (SubprojectInfo subProject in mFile.ExternalTasks)
			{
				if (task.ExternalProject_ID == subProject.ID)
				{
					task.ExternalProjectPath = subProject.BrowsePath;
					break;
				}
			}
			//-----------------------------------------------------
			task.ExternalTask = new MPPBool(mFile, isExternal);
			//
			//-------------------------------------------------------------
			// ExternalPredecessor - Not Available, DEFAULT FALSE
			//
			task.ExternalPredecessor = new MPPBool(mFile, false);

			//-------------------------------------------------------------
			// ExternalSuccessor - Not Available, DEFAULT FALSE
			//
			task.ExternalSuccessor = new MPPBool(mFile, false);

			//-------------------------------------------------------------
			// HasPageBreak - MetaData[14] & 8 != 0
			//
			if (isFrom2013) task.HasPageBreak = MPPUtility.hasFlag(metaData, 14, 8);

			//-------------------------------------------------------------
			// LateFinish - Data[9]
			//
			task.LateFinish = new MPPDate(mFile, MPPUtility.getTimestamp(data, OFFSET_112));

			//-------------------------------------------------------------
			// LateStart Data[8]
			//
			task.LateStart = new MPPDate(mFile, MPPUtility.getTimestamp(data, OFFSET_108));

			//-------------------------------------------------------------
			// Start - Data[11]/(Data[8])
			//
			if (task.ConstraintType.Type == ConstraintTypeEnum.AS_LATE_AS_POSSIBLE)
			{
				// As-late-as-possible tasks take their dates from the late pair. A new MPPDate is
				// built from each Date value instead of reusing the LateStart and LateFinish
				// objects. So when the IsFromXMain step later overwrites LateStart.Date, Start
				// does not move. Auto-scheduled tasks still have both values replaced by the
				// scheduled dates further down.
				task.Start = new MPPDate(mFile, task.LateStart.Date);
				task.Finish = new MPPDate(mFile, task.LateFinish.Date);
			}
			else
			{
				// All other constraint types use the early pair, copied into new MPPDate instances
				// in the same way.
				task.Start = new MPPDate(mFile, task.EarlyStart.Date);
				task.Finish = new MPPDate(mFile, task.EarlyFinish.Date);
			}
			//-------------------------------------------------------------
			// FinishSlack - Data[6]
			//
			task.FinishSlack = new MPPDuration(mFile, 0, 0);

			//-------------------------------------------------------------
			// Finish1 - VarData[mID]
			//--- OK
			//
			task.Finish1 = new MPPDate(mFile, DateTime.MinValue);

			//-------------------------------------------------------------
			// Finish2 - VarData[mID]
			//--- OK
			//
			task.Finish2 = new MPPDate(mFile, DateTime.MinValue);

			//-------------------------------------------------------------
			// Finish3 - VarData[mID]
			//--- OK
			//
			task.Finish3 = new MPPDate(mFile, DateTime.MinValue);

			//-------------------------------------------------------------
			// Finish4 - VarData[mID]
			//--- OK
			//
			task.Finish4 = new MPPDate(mFile, DateTime.MinValue);

			//-------------------------------------------------------------
			// Finish5 - VarData[mID]
			//--- OK
			//
			task.Finish5 = new MPPDate(mFile, DateTime.MinValue);

			//-------------------------------------------------------------
			// Finish6 - VarData[mID]
			//--- OK
			//
			task.Finish6 = new MPPDate(mFile, DateTime.MinValue);

			//-------------------------------------------------------------
			// Finish7 - VarData[mID]
			//--- OK
			//
			task.Finish7 = new MPPDate(mFile, DateTime.MinValue);

			//-------------------------------------------------------------
			// Finish8 - VarData[mID]
			//--- OK
			//
			task.Finish8 = new MPPDate(mFile, DateTime.MinValue);

			//-------------------------------------------------------------
			// Finish9 - VarData[mID]
			//--- OK
			//
			task.Finish9 = new MPPDate(mFile, DateTime.MinValue);

			//-------------------------------------------------------------
			// Finish10 - VarData[mID]
			//--- OK
			//
			task.Finish10 = new MPPDate(mFile, DateTime.MinValue);

			//-------------------------------------------------------------
			// FixedCost - Data[14]
			//--- OK
			//
			task.FixedCost = new MPPCost(mFile, MPPUtility.getDouble(data, OFFSET_158));

			//-------------------------------------------------------------
			// FixedCostAccrual - Data 2[108] & 0xFFHF
			//
			task.FixedCostAccrual = new MPPAccrueType(MPPUtility.getShort(data, OFFSET_96));

			// The 20 custom flags sit in different metaData bytes in each layout and are read in
			// running bit order. In the 2013 layout they start at bit 0x02 of byte 24 and run to
			// bit 0x04 of byte 25 (Flag10). They then continue from bit 0x02 of byte 33 to bit
			// 0x04 of byte 34. In the older layout they start at bit 0x40 of byte 35 and end at
			// bit 0x02 of byte 38. For example, metaData[36] = 0x03 sets Flag3 and Flag4 in the
			// older layout.
			if (isFrom2013)
			{
				//-------------------------------------------------------------
				// Flag1 - MetaData[24] & 2
				//--- OK - WAS errant
				task.Flag1 = new MPPBool(mFile, (metaData[24] & 0x02) != 0);

				//-------------------------------------------------------------
				// Flag2 - MetaData[24] & 4
				//--- OK
				//
				task.Flag2 = new MPPBool(mFile, (metaData[24] & (byte)0x4) != 0);

				//-------------------------------------------------------------
				// Flag3 - MetaData[24] & 8
				//--- OK
				//
				task.Flag3 = new MPPBool(mFile, (metaData[24] & (byte)0x8) != 0);

				//-------------------------------------------------------------
				// Flag4 - MetaData[24] & 16
				//--- OK
				//
				task.Flag4 = new MPPBool(mFile, (metaData[24] & (byte)0x10) != 0);

				//-------------------------------------------------------------
				// Flag5 - MetaData[24] & 32
				//
				task.Flag5 = new MPPBool(mFile, (metaData[24] & OFFSET_24) != 0);

				//-------------------------------------------------------------
				// Flag6 - MetaData[24] & 64
				//--- OK - WAS errant
				task.Flag6 = new MPPBool(mFile, (metaData[24] & 0x40) != 0);

				//-------------------------------------------------------------
				// Flag7 - MetaData[24] & 128
				//--- OK - WAS errant
				task.Flag7 = new MPPBool(mFile, (metaData[24] & 0x80) != 0);

				//-------------------------------------------------------------
				// Flag8 - MetaData[25] & 1
				//
				task.Flag8 = new MPPBool(mFile, (metaData[25] & 0x1) != 0);

				//-------------------------------------------------------------
				// Flag9 - MetaData[25] & 2
				//
				task.Flag9 = new MPPBool(mFile, (metaData[25] & 0x2) != 0);

				//-------------------------------------------------------------
				// Flag10 - MetaData[25] & 4
				//
				task.Flag10 = new MPPBool(mFile, (metaData[25] & 0x4) != 0);

				//-------------------------------------------------------------
				// Flag11 - MetaData[33] & 2
				//
				task.Flag11 = new MPPBool(mFile, (metaData[33] & 0x2) != 0);

				//-------------------------------------------------------------
				// Flag12 - MetaData[33] & 4
				//
				task.Flag12 = new MPPBool(mFile, (metaData[33] & 0x4) != 0);

				//-------------------------------------------------------------
				// Flag13 - MetaData[33] & 8
				//
				task.Flag13 = new MPPBool(mFile, (metaData[33] & 0x8) != 0);

				//-------------------------------------------------------------
				// Flag14 - MetaData[33] & 16
				//
				task.Flag14 = new MPPBool(mFile, (metaData[33] & 0x10) != 0);

				//-------------------------------------------------------------
				// Flag15 - MetaData[33] & 32
				//
				task.Flag15 = new MPPBool(mFile, (metaData[33] & OFFSET_24) != 0);

				//-------------------------------------------------------------
				// Flag16 - MetaData[33] & 64
				//
				task.Flag16 = new MPPBool(mFile, (metaData[33] & 0x40) != 0);

				//-------------------------------------------------------------
				// Flag17 - MetaData[33] & 128
				//
				task.Flag17 = new MPPBool(mFile, (metaData[33] & 0x80) != 0);

				//-------------------------------------------------------------
				// Flag18 - MetaData[34] & 1
				//
				task.Flag18 = new MPPBool(mFile, (metaData[34] & 0x1) != 0);

				//-------------------------------------------------------------
				// Flag19 - MetaData[34] & 2
				//
				task.Flag19 = new MPPBool(mFile, (metaData[34] & 0x2) != 0);

				//-------------------------------------------------------------
				// Flag20 - MetaData[34] & 4
				//
				task.Flag20 = new MPPBool(mFile, (metaData[34] & 0x4) != 0);
			}
			else
			{
				//-------------------------------------------------------------
				// Flag1 - MetaData[35] & 64
				//--- OK - WAS errant
				task.Flag1 = new MPPBool(mFile, (metaData[35] & 0x40) != 0);

				//-------------------------------------------------------------
				// Flag2 - MetaData[35] & 128
				//--- OK
				task.Flag2 = new MPPBool(mFile, (metaData[35] & 0x80) != 0);

				//-------------------------------------------------------------
				// Flag3 - MetaData[36] & 1
				//--- OK
				//
				task.Flag3 = new MPPBool(mFile, (metaData[36] & 0x1) != 0);

				//-------------------------------------------------------------
				// Flag4 - MetaData[36] & 2
				//--- OK
				//
				task.Flag4 = new MPPBool(mFile, (metaData[36] & (byte)0x2) != 0);

				//-------------------------------------------------------------
				// Flag5 - MetaData[36] & 4
				//
				task.Flag5 = new MPPBool(mFile, (metaData[36] & (byte)0x4) != 0);

				//-------------------------------------------------------------
				// Flag6 - MetaData[36] & 8
				//--- OK - WAS errant
				task.Flag6 = new MPPBool(mFile, (metaData[36] & 0x08) != 0);

				//-------------------------------------------------------------
				// Flag7 - MetaData[36] & 16
				//--- OK - WAS errant
				task.Flag7 = new MPPBool(mFile, (metaData[36] & 0x10) != 0);

				//-------------------------------------------------------------
				// Flag8 - MetaData[36] & 32
				//
				task.Flag8 = new MPPBool(mFile, (metaData[36] & OFFSET_24) != 0);

				//-------------------------------------------------------------
				// Flag9 - MetaData[36] & 64
				//
				task.Flag9 = new MPPBool(mFile, (metaData[36] & (byte)0x40) != 0);

				//-------------------------------------------------------------
				// Flag10 - MetaData[36] & 128
				//
				task.Flag10 = new MPPBool(mFile, (metaData[36] & (byte)0x80) != 0);

				//-------------------------------------------------------------
				// Flag11 - MetaData[37] & 1
				//
				task.Flag11 = new MPPBool(mFile, (metaData[37] & 0x1) != 0);

				//-------------------------------------------------------------
				// Flag12 - MetaData[37] & 2
				//
				task.Flag12 = new MPPBool(mFile, (metaData[37] & 0x2) != 0);

				//-------------------------------------------------------------
				// Flag13 - MetaData[37] & 4
				//
				task.Flag13 = new MPPBool(mFile, (metaData[37] & 0x4) != 0);

				//-------------------------------------------------------------
				// Flag14 - MetaData[37] & 8
				//
				task.Flag14 = new MPPBool(mFile, (metaData[37] & 0x8) != 0);

				//-------------------------------------------------------------
				// Flag15 - MetaData[37] & 16
				//
				task.Flag15 = new MPPBool(mFile, (metaData[37] & 0x10) != 0);

				//-------------------------------------------------------------
				// Flag16 - MetaData[37] & 32
				//
				task.Flag16 = new MPPBool(mFile, (metaData[37] & OFFSET_24) != 0);

				//-------------------------------------------------------------
				// Flag17 - MetaData[37] & 64
				//
				task.Flag17 = new MPPBool(mFile, (metaData[37] & (byte)0x40) != 0);

				//-------------------------------------------------------------
				// Flag18 - MetaData[37] & 128
				//
				task.Flag18 = new MPPBool(mFile, (metaData[37] & (byte)0x80) != 0);

				//-------------------------------------------------------------
				// Flag19 - MetaData[38] & 1
				//
				task.Flag19 = new MPPBool(mFile, (metaData[38] & 0x1) != 0);

				//-------------------------------------------------------------
				// Flag20 - MetaData[38] & 2
				//
				task.Flag20 = new MPPBool(mFile, (metaData[38] & 0x2) != 0);
			}

			//-------------------------------------------------------------
			// FreeSlack - Data[5]
			//--- OK
			//
			task.FreeSlack = new MPPDuration(mFile, MPPUtility.getInt(data, OFFSET_24b),
				MPPUtility.getShort(data, OFFSET_46));

			//-------------------------------------------------------------
			// GroupBySummary - Not Available, DEFAULT FALSE
			//
			task.GroupBySummary = new MPPBool(mFile, false);

			//-------------------------------------------------------------
			// HideBar - MetaData[12]
			//--- OK
			//
			task.HideBar = new MPPBool(mFile, (metaData[OFFSET_30] & OFFSET_128b) != 0);

			//-------------------------------------------------------------
			// IgnoreResourceCalendar - Data[26]
			//--- OK
			//
			task.IgnoreResourceCalendar = new MPPBool(mFile, (metaData[OFFSET_10] & OFFSET_2b) != 0);

			//-------------------------------------------------------------
			// LevelAssignments - MetaData[13] & 4
			//--- OK
			//
			task.LevelAssignments = new MPPBool(mFile, (metaData[13] & 0x04) != 0);

			//-------------------------------------------------------------
			// LevelingCanSplit - MetaData[13] & 2
			//--- OK
			//
			task.LevelingCanSplit = new MPPBool(mFile, (metaData[13] & 0x02) != 0);

			//-------------------------------------------------------------
			// LevelingDelay - Data[8]
			//--- OK
			//
			if (isFrom2013) task.LevelingDelay = new MPPDuration(mFile, MPPUtility.getInt(data, OFFSET_158b),
				MPPUtility.getShort(data, OFFSET_164b));
			else task.LevelingDelay = new MPPDuration(mFile, MPPUtility.getInt(data, 58), MPPUtility.getShort(data, 62));

			//-------------------------------------------------------------
			// LinkedFields - Not Present, DEFAULT FALSE
			//
			task.LinkedFields = new MPPBool(mFile, false);

			//-------------------------------------------------------------
			// Marked - Meta[0]
			//
			task.Marked = new MPPBool(mFile, (metaData[OFFSET_99] & OFFSET_2) != 0);

			//-------------------------------------------------------------
			// Milestone - Data[3] >> 8
			//--- OK
			//
			task.Milestone = new MPPBool(mFile, (metaData[OFFSET_60b] & OFFSET_34b) != 0);

			//-------------------------------------------------------------
			// Name - Var[mid]
			//--- OK
			string test = TaskVarData.getUnicodeString(uniqueID, 14);
			// A missing name stays null because of the null-conditional call. Otherwise only
			// trailing carriage returns and line feeds are removed: "Design\r\n" becomes "Design",
			// while leading or inner line breaks are kept.
			task.Name = test?.TrimEnd(new char[] { '\r', '\n' });

			//-------------------------------------------------------------
			// Notes
			// We use Rtf to generate the notes
			task.Notes = TaskVarData.getString(uniqueID, TASK_RTF_NOTES);

			//-------------------------------------------------------------
			// Number1 - VarMeta[TaskOffset]
			// 
			task.Number1 = new MPPNumber(mFile, Decimal.Zero);

			//-------------------------------------------------------------
			// Number2 - VarMeta[TaskOffset]
			//
			task.Number2 = new MPPNumber(mFile, Decimal.Zero);
			//-------------------------------------------------------------
			// Number3 - VarMeta[TaskOffset]
			//
			task.Number3 = new MPPNumber(mFile, Decimal.Zero);
			//-------------------------------------------------------------
			// Number4 - VarMeta[TaskOffset]
			//
			task.Number4 = new MPPNumber(mFile, Decimal.Zero);

			//-------------------------------------------------------------
			// Number5 - VarMeta[TaskOffset]
			//
			task.Number5 = new MPPNumber(mFile, Decimal.Zero);

			//-------------------------------------------------------------
			// Number6 - VarMeta[TaskOffset]
			//
			task.Number6 = new MPPNumber(mFile, Decimal.Zero);

			//-------------------------------------------------------------
			// Number7 - VarMeta[TaskOffset]
			//
			task.Number7 = new MPPNumber(mFile, Decimal.Zero);

			//-------------------------------------------------------------
			// Number8 - VarMeta[TaskOffset]
			//
			task.Number8 = new MPPNumber(mFile, Decimal.Zero);

			//-------------------------------------------------------------
			// Number9 - VarMeta[TaskOffset]
			//
			task.Number9 = new MPPNumber(mFile, Decimal.Zero);

			//-------------------------------------------------------------
			// Number10 - VarMeta[TaskOffset]
			//
			task.Number10 = new MPPNumber(mFile, Decimal.Zero);

			//-------------------------------------------------------------
			// Number11 - VarMeta[TaskOffset]
			//
			task.Number11 = new MPPNumber(mFile, Decimal.Zero);

			//-------------------------------------------------------------
			// Number12 - VarMeta[TaskOffset]
			//
			task.Number12 = new MPPNumber(mFile, Decimal.Zero);

			//-------------------------------------------------------------
			// Number13 - VarMeta[TaskOffset]
			//
			task.Number13 = new MPPNumber(mFile, Decimal.Zero);

			//-------------------------------------------------------------
			// Number14 - VarMeta[TaskOffset]
			//
			task.Number14 = new MPPNumber(mFile, Decimal.Zero);

			//-------------------------------------------------------------
			// Number15 - VarMeta[TaskOffset]
			//
			task.Number15 = new MPPNumber(mFile, Decimal.Zero);

			//-------------------------------------------------------------
			// Number16 - VarMeta[TaskOffset]
			//
			task.Number16 = new MPPNumber(mFile, Decimal.Zero);

			//-------------------------------------------------------------
			// Number17 - VarMeta[TaskOffset]
			//
			task.Number17 = new MPPNumber(mFile, Decimal.Zero);

			//-------------------------------------------------------------
			// Number18 - VarMeta[TaskOffset]
			//
			task.Number18 = new MPPNumber(mFile, Decimal.Zero);

			//-------------------------------------------------------------
			// Number19 - VarMeta[TaskOffset]
			//
			task.Number19 = new MPPNumber(mFile, Decimal.Zero);

			//-------------------------------------------------------------
			// Number20 - VarMeta[TaskOffset]
			//
			task.Number20 = new MPPNumber(mFile, Decimal.Zero);

			//-------------------------------------------------------------
			// Outline codes

			task.OutlineCode1Value = TaskVarData.getArray(uniqueID, 417);
			// Each outline code keeps two things: the raw value array from the variable data, and
			// the code found by passing the index that getArrayIndex extracts from that array to
			// the file's Outline_Code table. That table must therefore be loaded before tasks.
			// Code 1 uses field 417, each following code adds 2, and code 10 ends at field 435.
			task.OutlineCode1 = mFile.Outline_Code.GetCode(MPPUtility.getArrayIndex(task.OutlineCode1Value));

			task.OutlineCode2Value = TaskVarData.getArray(uniqueID, 419);
			task.OutlineCode2 = mFile.Outline_Code.GetCode(MPPUtility.getArrayIndex(task.OutlineCode2Value));

			task.OutlineCode3Value = TaskVarData.getArray(uniqueID, 421);
			task.OutlineCode3 = mFile.Outline_Code.GetCode(MPPUtility.getArrayIndex(task.OutlineCode3Value));

			task.OutlineCode4Value = TaskVarData.getArray(uniqueID, 423);
			task.OutlineCode4 = mFile.Outline_Code.GetCode(MPPUtility.getArrayIndex(task.OutlineCode4Value));

			task.OutlineCode5Value = TaskVarData.getArray(uniqueID, 425);
			task.OutlineCode5 = mFile.Outline_Code.GetCode(MPPUtility.getArrayIndex(task.OutlineCode5Value));

			task.OutlineCode6Value = TaskVarData.getArray(uniqueID, 427);
			task.OutlineCode6 = mFile.Outline_Code.GetCode(MPPUtility.getArrayIndex(task.OutlineCode6Value));

			task.OutlineCode7Value = TaskVarData.getArray(uniqueID, 429);
			task.OutlineCode7 = mFile.Outline_Code.GetCode(MPPUtility.getArrayIndex(task.OutlineCode7Value));

			task.OutlineCode8Value = TaskVarData.getArray(uniqueID, 431);
			task.OutlineCode8 = mFile.Outline_Code.GetCode(MPPUtility.getArrayIndex(task.OutlineCode8Value));

			task.OutlineCode9Value = TaskVarData.getArray(uniqueID, 433);
			task.OutlineCode9 = mFile.Outline_Code.GetCode(MPPUtility.getArrayIndex(task.OutlineCode9Value));

			task.OutlineCode10Value = TaskVarData.getArray(uniqueID, 435);
			task.OutlineCode10 = mFile.Outline_Code.GetCode(MPPUtility.getArrayIndex(task.OutlineCode10Value));

			//-------------------------------------------------------------
			// Objects - Not Available
			//
			task.Objects = 0;

			//-------------------------------------------------------------
			// OutlineLevel - Data[6]
			//--- OK
			//
			task.OutlineLevel = MPPUtility.getShort(data, OFFSET_168);

			//-------------------------------------------------------------
			// OutlineLevelOriginal - Data[6]
			//--- OK
			//
			task.OutlineLevelOriginal = task.OutlineLevel;

			//-------------------------------------------------------------
			// Overallocated - Not Available, DEFAULT FALSE
			//
			task.Overallocated = new MPPBool(mFile, false);

			//-------------------------------------------------------------
			// OvertimeCost - Data[27]
			//
			task.OvertimeCost = new MPPCost(mFile, 0);

			//-------------------------------------------------------------
			// OvertimeWork - Data[18]
			//
			task.OvertimeWork = new MPPWork(mFile, 0);

			//-------------------------------------------------------------
			// PercentComplete - VarMeta = Missing
			//--- OK
			//
			task.PercentComplete = new MPPPercent(mFile, MPPUtility.getShort(data, OFFSET_88));

			//-------------------------------------------------------------
			// PercentWorkComplete - Data[27] = MISSING
			//--- OK
			//
			task.PercentWorkComplete = new MPPPercent(mFile, MPPUtility.getShort(data, OFFSET_90));

			//-------------------------------------------------------------
			// PhysicalPercentComplete - VarMeta[TaskOffset]
			//--- OK
			task.PhysicalPercentComplete = new MPPPercent(mFile, TaskVarData.getShort(uniqueID, 1119));

			//-------------------------------------------------------------
			// ManualDurationText - VarMeta[TaskOffset]
			if (task.IsManual)
			{
				// The three manual text fields are read only when IsManual holds: duration from
				// field 1287, start from 1285 and finish from 1286. For other tasks they are not
				// assigned here, though the IsFromXMain step further down may still set the start
				// and finish texts to "NA".
				task.ManualDurationText = MPPUtility.getUnicodeStringNull(
					TaskVarData.getByteArray(uniqueID, 1287));
				//-------------------------------------------------------------
				// ManualStartText - VarMeta[TaskOffset]
				task.ManualStartText = MPPUtility.getUnicodeStringNull(
					TaskVarData.getByteArray(uniqueID, 1285));
				//-------------------------------------------------------------
				// ManualFinishText - VarMeta[TaskOffset]
				task.ManualFinishText = MPPUtility.getUnicodeStringNull(
					TaskVarData.getByteArray(uniqueID, 1286));
			}

			//
			// Create the predecessors collection
			//
			task.Predecessors = new MPPRelationList();

			//-------------------------------------------------------------
			// PretleveledFinish - Variable
			//
			task.PreleveledFinish = new MPPDate(mFile, DateTime.MinValue);

			//-------------------------------------------------------------
			// PretleveledStart - Variable
			//
			task.PreleveledStart = new MPPDate(mFile, DateTime.MinValue);

			//-------------------------------------------------------------
			// Priority - Data[13]
			//--- OK
			//
			task.Priority = MPPUtility.getShort(data, OFFSET_74);

			//-------------------------------------------------------------
			// Project - Not Available
			if (String.IsNullOrEmpty(mFile.Project))
				task.Project = mFile.ProjectHeader.ProjectTab;
			else
				task.Project = mFile.Project;

			//-------------------------------------------------------------
			// Recurring - Presence of Var[203]
			//
			byte[] recurDataR = TaskVarData.getByteArray(uniqueID, 203);
			// A task is marked recurring whenever variable field 203 is present. Its contents are
			// not examined for this flag.
			task.Recurring = new MPPBool(mFile, (recurDataR != null));
			// For 2013-layout files from HPP that lack field 203, a second test applies. Recurring
			// becomes true only if bit 0x04 of metaData[17] and bit 0x08 of metaData[28] are both
			// set. For example, 0x04 and 0x08 give true, but 0x04 and 0x00 give false. Tasks
			// flagged this way skip processRecurringData, since that call needs the field 203
			// bytes.
			if (isFrom2013 && mFile.IsFromHPP && !task.Recurring.Bool)
				task.Recurring.Bool = ((metaData[17] & 0x4) != 0) && ((metaData[28] & 0x8) != 0);
			//------------------------------------------------------------
			// fill values if it is a recurring task
			if (recurDataR != null)
				processRecurringData(task, recurDataR);

			//-------------------------------------------------------------
			// RegularWork - NOT AVAILABLE
			//
			task.RegularWork = new MPPWork(mFile, 0);

			//-------------------------------------------------------------
			// RemainingCost - Data[29]
			//--- OK
			//
			task.RemainingCost = new MPPCost(mFile, MPPUtility.getDouble(data, OFFSET_170));

			//-------------------------------------------------------------
			// RemainingOvertimeCost - NOT AVAILABLE
			//
			task.RemainingOvertimeCost = new MPPCost(mFile, 0);

			//-------------------------------------------------------------
			// RemainingOvertimeWork - NOT AVAILABLE
			//
			task.RemainingOvertimeWork = new MPPWork(mFile, 0);

			//-------------------------------------------------------------
			// RemainingWork - Data[11]
			//--- OK
			//
			task.RemainingWork = new MPPWork(mFile, MPPUtility.getDouble(data, OFFSET_138));

			//-------------------------------------------------------------
			// ResponsePending - Not Available, DEFAULT FALSE
			task.ResponsePending = new MPPBool(mFile, false);

			//-------------------------------------------------------------
			// Resume - Data[
			//--- OK
			task.Resume = new MPPDate(mFile, MPPUtility.getTimestamp(data, OFFSET_128));

			//-------------------------------------------------------------
			// Rollup MetaData[23] & 32
			task.Rollup = new MPPBool(mFile, (metaData[OFFSET_30b] & OFFSET_48b) != 0);

			//-------------------------------------------------------------
			// ScheduledDuration - Var[82] & Var[74]
			//--- OK
			//
			task.ScheduledDuration = new MPPDuration(mFile, MPPUtility.getInt(data, OFFSET_82),
				MPPUtility.getShort(data, OFFSET_46), task.Estimated.Bool);

			//-------------------------------------------------------------
			// ScheduledFinish - Var[9]
			//--- OK
			//
			task.ScheduledFinish = new MPPDate(mFile, MPPUtility.getTimestamp(data, OFFSET_68));

			//-------------------------------------------------------------
			// ScheduledStart - Var[8]
			//--- OK
			//
			task.ScheduledStart = new MPPDate(mFile, MPPUtility.getTimestamp(data, OFFSET_64));
			// Auto-scheduled tasks drop the early or late dates chosen above and the Actual plus
			// Remaining duration, and take the scheduled start, finish and duration instead.
			// Manually scheduled tasks keep the earlier values. This step must come after the
			// scheduled reads just above. Here Start and Finish are assigned ScheduledStart and
			// ScheduledFinish directly, not copied into new MPPDate instances as in the constraint
			// branch.
			if (task.TaskMode.TaskMode == MPPTaskModeEnum.AUTO_SCHEDULED)
			{
				task.Start = task.ScheduledStart;
				task.Finish = task.ScheduledFinish;
				// This replaces the task.ActualDuration + task.RemainingDuration sum computed
				// earlier. ActualDuration and RemainingDuration themselves keep the values read
				// from data.
				task.Duration = task.ScheduledDuration;
			}

			// For IsFromXMain files, three things happen in order. The late dates are overwritten
			// with the early ones. Dates empty at both ends produce "NA" manual texts. Empty
			// scheduled dates are then back-filled from the early dates. The "NA" test must run
			// before the back-fill, because afterwards the scheduled dates would no longer be
			// DateTime.MinValue.
			if (mFile.IsFromXMain)
			{
				// Only the Date inside the existing LateStart and LateFinish objects changes; the
				// objects are not replaced. Start and Finish were built as separate MPPDate
				// instances in the constraint branch.
				task.LateStart.Date = task.EarlyStart.Date;
				task.LateFinish.Date = task.EarlyFinish.Date;
				// The texts become "NA" when both scheduled dates are DateTime.MinValue, or when
				// both Start and Finish are. One empty end alone is not enough. This applies to
				// auto and manual tasks alike, and it replaces any text read from fields 1285 and
				// 1286.
				if (((task.ScheduledStart.Date == DateTime.MinValue) && (task.ScheduledFinish.Date == DateTime.MinValue)) ||
					 (task.Start.Date == DateTime.MinValue && task.Finish.Date == DateTime.MinValue))
				{
					task.ManualStartText = task.ManualFinishText = "NA";
				}
				// Each scheduled date is back-filled on its own. A task with only ScheduledFinish
				// empty keeps its own ScheduledStart and takes EarlyFinish as its finish.
				if (task.ScheduledStart.Date == DateTime.MinValue)
				{
					task.ScheduledStart.Date = task.EarlyStart.Date;
				}
				if (task.ScheduledFinish.Date == DateTime.MinValue)
				{
					task.ScheduledFinish.Date = task.EarlyFinish.Date;
				}
			}

			//-------------------------------------------------------------
			// SPI - Var[] / Var[] + AVAL[466]
			//
			task.SPI = new MPPNumber(mFile, 0d);

			//-------------------------------------------------------------
			// StartSlack - Var[7]
			//--- OK
			//
			task.StartSlack = new MPPDuration(mFile, 0, 0);

			//-------------------------------------------------------------
			// Start1 - VarData[mID]
			//--- OK
			//
			task.Start1 = new MPPDate(mFile, DateTime.MinValue);

			//-------------------------------------------------------------
			// Start2 - VarData[mID]
			//--- OK
			//
			task.Start2 = new MPPDate(mFile, DateTime.MinValue);

			//-------------------------------------------------------------
			// Start3 - VarData[mID]
			//--- OK
			//
			task.Start3 = new MPPDate(mFile, DateTime.MinValue);

			//-------------------------------------------------------------
			// -Start4 - VarData[mID]
			//--- OK
			//
			task.Start4 = new MPPDate(mFile, DateTime.MinValue);

			//-------------------------------------------------------------
			// Start5 - VarData[mID]
			//--- OK
			//
			task.Start5 = new MPPDate(mFile, DateTime.MinValue);

			//-------------------------------------------------------------
			// Start6 - Not Available
			//
			task.Start6 = new MPPDate(mFile, DateTime.MinValue);

			//-------------------------------------------------------------
			// Start7 - VarData[mID]
			//--- OK
			//
			task.Start7 = new MPPDate(mFile, DateTime.MinValue);

			//-------------------------------------------------------------
			// Start8 - VarData[mID]
			//--- OK
			//
			task.Start8 = new MPPDate(mFile, DateTime.MinValue);

			//-------------------------------------------------------------
			// Start9 - VarData[mID]
			//--- OK
			//
			task.Start9 = new MPPDate(mFile, DateTime.MinValue);

			//-------------------------------------------------------------
			// Start10 - VarData[mID]
			//--- OK
			//
			task.Start10 = new MPPDate(mFile, DateTime.MinValue);

			//-------------------------------------------------------------
			// Stop - Data[25]
			//--- OK
			//
			task.Stop = new MPPDate(mFile, MPPUtility.getTimestamp(data, OFFSET_16));

			//-------------------------------------------------------------
			// SubprojectFile - Not Available
			//
			task.SubprojectFile = mFile.ProjectPath;

			//-------------------------------------------------------------
			// SubprojectReadonly - Not Available, DEFAULT FALSE
			//
			task.SubprojectReadonly = new MPPBool(mFile, false);

			//
			// Create the successor collection
			//
			task.Successors = new MPPRelationList();

			//-------------------------------------------------------------
			// Summary - Not Available, DEFAULT FALSE
			task.Summary = new MPPBool(mFile, false);

			//-------------------------------------------------------------
			// SV - Data[1]-Data[21] * Data[46] + AVAL[456]
			//
			task.SV = task.BCWP - task.BCWS;

			//-------------------------------------------------------------
			// SVPercent - Data[1]-Data[21] * Data[46] + AVAL[467]
			//
			task.SVPercent = new MPPPercent(mFile, 0);

			//-------------------------------------------------------------
			// TeamStatusPending - Not Available, DEFAULT FALSE
			//
			task.TeamStatusPending = new MPPBool(mFile, false);

			//-------------------------------------------------------------
			// TotalSlack - Not Available
			//
			task.TotalSlack = new MPPDuration(mFile, 0, -1);

			//-------------------------------------------------------------
			// Type - VarMeta[TaskOffset]
			task.Type = new MPPTaskType(mFile, MPPUtility.getShort(data, OFFSET_134b));

			//-------------------------------------------------------------
			// UniqueIDPredecessors - VarMeta[TaskOffset]
			//
			task.UniqueIDPredecessors = task.Predecessors;

			//-------------------------------------------------------------
			// UniqueIDSuccessors - VarMeta[TaskOffset]
			//
			task.UniqueIDSuccessors = task.Successors;

			//-------------------------------------------------------------
			// UpdateNeeded - Data[29] & 256
			//
			task.UpdateNeeded = new MPPBool(mFile, false);

			//-------------------------------------------------------------
			// VAC - Data[24] - AVAL[420]
			//
			task.VAC = task.BaselineCost - task.EAC;

			//-------------------------------------------------------------
			// WBS - VarMeta[TaskOffset] (16)
			//
			task.CustomWBS = TaskVarData.getUnicodeString(uniqueID, 16);

			//-------------------------------------------------------------
			// WBSPredecessors - Not Available
			//
			task.WBSPredecessors = task.Predecessors;

			//-------------------------------------------------------------
			// WBSSuccessors - Not Available
			//
			task.WBSSuccessors = task.Successors;

			//-------------------------------------------------------------
			// Work - Data[5]
			//
			task.Work = new MPPWork(mFile, MPPUtility.getDouble(data, OFFSET_162b));

			//
			// Old code to find base calendar
			//
			if (!(data.Length < 122))
			{
				// The calendar ID is read only when data holds at least 122 bytes. Shorter records
				// leave TaskCalendar unassigned by this method.
				int calID = MPPUtility.getInt(data, OFFSET_118);
				// A value of -1 means no task calendar. Any other ID is passed unchanged to
				// getBaseCalendarByUniqueID.
				if (calID != -1)
				{
					// The lookup result is stored as returned. Whether it finds a calendar depends
					// on mFile's base calendars being in place when tasks are processed.
					task.TaskCalendar = mFile.getBaseCalendarByUniqueID(calID);
				}
			}

			//-------------------------------------------------------------
			// Text1
			task.Text1 = MPPUtility.getUnicodeString(TaskVarData.getArray(uniqueID, 51, mFile.Outline_Code.LookupTableValues));

			//-------------------------------------------------------------
			// Text2
			task.Text2 = MPPUtility.getUnicodeString(TaskVarData.getArray(uniqueID, 54, mFile.Outline_Code.LookupTableValues));

			//-------------------------------------------------------------
			// Text3
			task.Text3 = MPPUtility.getUnicodeString(TaskVarData.getArray(uniqueID, 57, mFile.Outline_Code.LookupTableValues));

			//-------------------------------------------------------------
			// Text4
			task.Text4 = MPPUtility.getUnicodeString(TaskVarData.getArray(uniqueID, 60, mFile.Outline_Code.LookupTableValues));

			//-------------------------------------------------------------
			// Text5
			task.Text5 = MPPUtility.getUnicodeString(TaskVarData.getArray(uniqueID, 63, mFile.Outline_Code.LookupTableValues));

			//-------------------------------------------------------------
			// Text6
			task.Text6 = MPPUtility.getUnicodeString(TaskVarData.getArray(uniqueID, 66, mFile.Outline_Code.LookupTableValues));

			//-------------------------------------------------------------
			// Text7
			task.Text7 = MPPUtility.getUnicodeString(TaskVarData.getArray(uniqueID, 67, mFile.Outline_Code.LookupTableValues));

			//-------------------------------------------------------------
			// Text8
			task.Text8 = MPPUtility.getUnicodeString(TaskVarData.getArray(uniqueID, 68, mFile.Outline_Code.LookupTableValues));

			//-------------------------------------------------------------
			// Text9
			task.Text9 = MPPUtility.getUnicodeString(TaskVarData.getArray(uniqueID, 69, mFile.Outline_Code.LookupTableValues));

			//-------------------------------------------------------------
			// Text10
			task.Text10 = MPPUtility.getUnicodeString(TaskVarData.getArray(uniqueID, 70, mFile.Outline_Code.LookupTableValues));

			//-------------------------------------------------------------
			// Text11
			task.Text11 = MPPUtility.getUnicodeString(TaskVarData.getArray(uniqueID, 317, mFile.Outline_Code.LookupTableValues));

			//-------------------------------------------------------------
			// Text12
			task.Text12 = MPPUtility.getUnicodeString(TaskVarData.getArray(uniqueID, 318, mFile.Outline_Code.LookupTableValues));

			//-------------------------------------------------------------
			// Text13
			task.Text13 = MPPUtility.getUnicodeString(TaskVarData.getArray(uniqueID, 319, mFile.Outline_Code.LookupTableValues));

			//-------------------------------------------------------------
			// Text14
			task.Text14 = MPPUtility.getUnicodeString(TaskVarData.getArray(uniqueID, 320, mFile.Outline_Code.LookupTableValues));

			//-------------------------------------------------------------
			// Text15
			task.Text15 = MPPUtility.getUnicodeString(TaskVarData.getArray(uniqueID, 321, mFile.Outline_Code.LookupTableValues));

			//-------------------------------------------------------------
			// Text16
			task.Text16 = MPPUtility.getUnicodeString(TaskVarData.getArray(uniqueID, 322, mFile.Outline_Code.LookupTableValues));

			//-------------------------------------------------------------
			// Text17
			task.Text17 = MPPUtility.getUnicodeString(TaskVarData.getArray(uniqueID, 323, mFile.Outline_Code.LookupTableValues));

			//-------------------------------------------------------------
			// Text18
			task.Text18 = MPPUtility.getUnicodeString(TaskVarData.getArray(uniqueID, 324, mFile.Outline_Code.LookupTableValues));

			//-------------------------------------------------------------
			// Text19
			task.Text19 = MPPUtility.getUnicodeString(TaskVarData.getArray(uniqueID, 325, mFile.Outline_Code.LookupTableValues));

			//-------------------------------------------------------------
			// Text20
			task.Text20 = MPPUtility.getUnicodeString(TaskVarData.getArray(uniqueID, 326, mFile.Outline_Code.LookupTableValues));

			//-------------------------------------------------------------
			// Text21
			task.Text21 = MPPUtility.getUnicodeString(TaskVarData.getArray(uniqueID, 327, mFile.Outline_Code.LookupTableValues));

			//-------------------------------------------------------------
			// Text22
			task.Text22 = MPPUtility.getUnicodeString(TaskVarData.getArray(uniqueID, 328, mFile.Outline_Code.LookupTableValues));

			//-------------------------------------------------------------
			// Text23
			task.Text23 = MPPUtility.getUnicodeString(TaskVarData.getArray(uniqueID, 329, mFile.Outline_Code.LookupTableValues));

			//-------------------------------------------------------------
			// Text24
			task.Text24 = MPPUtility.getUnicodeString(TaskVarData.getArray(uniqueID, 330, mFile.Outline_Code.LookupTableValues));

			//-------------------------------------------------------------
			// Text25
			task.Text25 = MPPUtility.getUnicodeString(TaskVarData.getArray(uniqueID, 331, mFile.Outline_Code.LookupTableValues));

			//-------------------------------------------------------------
			// Text26
			task.Text26 = MPPUtility.getUnicodeString(TaskVarData.getArray(uniqueID, 332, mFile.Outline_Code.LookupTableValues));

			//-------------------------------------------------------------
			// Text27
			task.Text27 = MPPUtility.getUnicodeString(TaskVarData.getArray(uniqueID, 333, mFile.Outline_Code.LookupTableValues));

			//-------------------------------------------------------------
			// Text28
			task.Text28 = MPPUtility.getUnicodeString(TaskVarData.getArray(uniqueID, 334, mFile.Outline_Code.LookupTableValues));

			//-------------------------------------------------------------
			// Text29
			task.Text29 = MPPUtility.getUnicodeString(TaskVarData.getArray(uniqueID, 335, mFile.Outline_Code.LookupTableValues));

			//-------------------------------------------------------------
			// Text30
			task.Text30 = MPPUtility.getUnicodeString(TaskVarData.getArray(uniqueID, 336, mFile.Outline_Code.LookupTableValues));
		}
	}
}
