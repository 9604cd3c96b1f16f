/*
 * Resets, fills and clears a task's values and keeps its baseline, assignment and relation data in
 * step with the owning file. InitFields puts the field objects back to neutral values bound to the
 * task's file. Schedule then gives a real task a start on the next working day, a one-day duration
 * and matching early, late and scheduled dates. SetNull switches a row between empty and real:
 * going empty detaches the task and clears its fields, while going real runs InitFields, then
 * Schedule, then places the task in the outline from its neighbours in the active view.
 * BaselineSet and BaselineClear write only the plain baseline fields, then rebuild the BaselineTPD
 * objects and metrics, so SetBaselineTPD has to run after those fields are written.
 */
using System;
using System.Collections.Generic;

using ValdeTra.Support.Collections;

using ValdeTra.src.schedule.MultipleBaselines;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// This class represents a task record in the file 
    /// </summary>
    public partial class Task : ValdeTra.Support.Collections.ICloneable, IDisposable
    {
        /// <summary>
        /// Maps a numeric field ID to a BaselineFieldPair by running two independent switches over
        /// the same value: the first picks the field name (Start, Finish, Work, Cost or Duration)
        /// and the second picks the category (Baseline, or Baseline1 to Baseline10). Each category
        /// group lists exactly one ID for each of the five names, so every listed ID yields one
        /// consistent pair. For example, 1305 falls under Start in the first switch and Baseline2
        /// in the second, giving (Baseline2, Start); 496 gives (Baseline2, Work). An ID found in
        /// neither switch keeps both defaults and comes back as (Baseline, Start), the same pair as
        /// 43, so unknown IDs are never rejected.
        /// </summary>
        private BaselineFieldPair ComputeBaselineFieldPair(int field)
        {
            // Default name, kept when the ID matches none of the name cases below.
            BaselineFieldsNames name = BaselineFieldsNames.Start;
            switch (field)
            {
                case 43:
                case 1302:
                case 1305:
                case 1308:
                case 1311:
                case 1314:
                case 1317:
                case 1320:
                case 1323:
                case 1326:
                case 1329:
                    name = BaselineFieldsNames.Start;
                    break;
                case 44:
                case 1303:
                case 1306:
                case 1309:
                case 1312:
                case 1315:
                case 1318:
                case 1321:
                case 1324:
                case 1327:
                case 1330:
                    name = BaselineFieldsNames.Finish;
                    break;
                case 1:
                case 485:
                case 496:
                case 507:
                case 518:
                case 529:
                case 547:
                case 558:
                case 569:
                case 580:
                case 591:
                    name = BaselineFieldsNames.Work;
                    break;
                case 6:
                case 484:
                case 495:
                case 506:
                case 517:
                case 528:
                case 546:
                case 557:
                case 568:
                case 579:
                case 590:
                    name = BaselineFieldsNames.Cost;
                    break;
                case 27:
                case 1304:
                case 1307:
                case 1310:
                case 1313:
                case 1316:
                case 1319:
                case 1322:
                case 1325:
                case 1328:
                case 1331:
                    name = BaselineFieldsNames.Duration;
                    break;
            }

            // Default category, kept when the ID matches none of the category cases below.
            BaselineFieldsCategory category = BaselineFieldsCategory.Baseline;
            switch (field)
            {
                case 1:
                case 6:
                case 27:
                case 43:
                case 44:
                    category = BaselineFieldsCategory.Baseline;
                    break;
                case 484:
                case 485:
                case 1302:
                case 1303:
                case 1304:
                    category = BaselineFieldsCategory.Baseline1;
                    break;
                case 495:
                case 496:
                case 1305:
                case 1306:
                case 1307:
                    category = BaselineFieldsCategory.Baseline2;
                    break;
                case 506:
                case 507:
                case 1308:
                case 1309:
                case 1310:
                    category = BaselineFieldsCategory.Baseline3;
                    break;
                case 517:
                case 518:
                case 1311:
                case 1312:
                case 1313:
                    category = BaselineFieldsCategory.Baseline4;
                    break;
                case 528:
                case 529:
                case 1314:
                case 1315:
                case 1316:
                    category = BaselineFieldsCategory.Baseline5;
                    break;
                case 546:
                case 547:
                case 1317:
                case 1318:
                case 1319:
                    category = BaselineFieldsCategory.Baseline6;
                    break;
                case 557:
                case 558:
                case 1320:
                case 1321:
                case 1322:
                    category = BaselineFieldsCategory.Baseline7;
                    break;
                case 568:
                case 569:
                case 1323:
                case 1324:
                case 1325:
                    category = BaselineFieldsCategory.Baseline8;
                    break;
                case 579:
                case 580:
                case 1326:
                case 1327:
                case 1328:
                    category = BaselineFieldsCategory.Baseline9;
                    break;
                case 590:
                case 591:
                case 1329:
                case 1330:
                case 1331:
                    category = BaselineFieldsCategory.Baseline10;
                    break;
            }

            return new BaselineFieldPair(category, name);
        }

        /// <summary>
        /// Copies the summary values of a subproject's project task onto this task, which stands in
        /// the outline for that subproject. SubPrjInfo and its subFile must be set before the call.
        /// Dates, costs and percentages are written through the existing field objects, while
        /// durations and work are rebuilt as new objects bound to this task's file rather than the
        /// subproject's. Once the copy is done, SetMetrics and a full CalculateProject bring the
        /// rest of the file in line with the new values.
        /// </summary>
        public void SetFromSubproject()
        {
            Task childtask = SubPrjInfo.subFile.ProjectTask;


            // Assignments are dropped first, so the copied work and cost are not mixed with
            // assignments that belonged to this row before.
            ClearAssignments();

            Name = childtask.Name;
            Start.Date = childtask.Start.Date;
            EarlyStart.Date = childtask.EarlyStart.Date;
            LateStart.Date = childtask.LateStart.Date;
            ActualStart.Date = childtask.ActualStart.Date;
            ScheduledStart.Date = childtask.ScheduledStart.Date;
            Finish.Date = childtask.Finish.Date;
            EarlyFinish.Date = childtask.EarlyFinish.Date;
            LateFinish.Date = childtask.LateFinish.Date;
            ActualFinish.Date = childtask.ActualFinish.Date;
            ScheduledFinish.Date = childtask.ScheduledFinish.Date;
            // The MPPDuration and MPPWork constructors are given m_parentfile, so each new value
            // belongs to this file even though its source lives in the subproject.
            Duration = new MPPDuration(m_parentfile, childtask.Duration);
            ScheduledDuration = new MPPDuration(m_parentfile, childtask.ScheduledDuration);
            ActualDuration = new MPPDuration(m_parentfile, childtask.ActualDuration);
            RemainingDuration = new MPPDuration(m_parentfile, childtask.RemainingDuration);
            Work = new MPPWork(m_parentfile, childtask.Work);
            ActualWork = new MPPWork(m_parentfile, childtask.ActualWork);
            RemainingWork = new MPPWork(m_parentfile, childtask.RemainingWork);
            Cost.Cost = childtask.Cost.Cost;
            FixedCost.Cost = childtask.FixedCost.Cost;
            ActualCost.Cost = childtask.ActualCost.Cost;
            RemainingCost.Cost = childtask.RemainingCost.Cost;
            PercentComplete.Percent = childtask.PercentComplete.Percent;
            PercentWorkComplete.Percent = childtask.PercentWorkComplete.Percent;

            // Metrics are refreshed before the whole project is recalculated, so the recalculation
            // sees this task's new totals.
            SetMetrics(false, true);
            m_parentfile.CalculateProject();
        }

        /// <summary>
        /// Clear all fields of the task
        /// </summary>
        /// <param name="extendedFields"></param>
        public void InitFields(bool extendedFields = false)
        {
            m_Rollup = new MPPBool(m_parentfile, false);
            m_HideBar = new MPPBool(m_parentfile, false);
            m_Marked = new MPPBool(m_parentfile, false);
            m_Summary = new MPPBool(m_parentfile, false);
            m_Critical = new MPPBool(m_parentfile, false);
            m_Milestone = new MPPBool(m_parentfile, false);
            m_ExternalTask = new MPPBool(m_parentfile, false);
            IgnoreResourceCalendar = new MPPBool(ParentFile, false); // default value is False , even for milestones; is per task setting

            m_PercentComplete = new MPPPercent(m_parentfile, 0);
            m_PercentWorkComplete = new MPPPercent(m_parentfile, 0);

            m_ActualStart = new MPPDate(m_parentfile, DateTime.MinValue);
            m_ActualFinish = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Recurring = new MPPBool(m_parentfile, false);
            m_Deadline = new MPPDate(m_parentfile, DateTime.MinValue);
            m_EarlyStart = new MPPDate(m_parentfile, DateTime.MinValue);
            m_LateStart = new MPPDate(m_parentfile, DateTime.MinValue);
            m_EarlyFinish = new MPPDate(m_parentfile, DateTime.MinValue);
            m_LateFinish = new MPPDate(m_parentfile, DateTime.MinValue);
            m_ScheduledStart = new MPPDate(m_parentfile, DateTime.MinValue);
            m_ScheduledFinish = new MPPDate(m_parentfile, DateTime.MinValue);
            // The unique-ID relation fields are taken from the current successor and predecessor
            // lists; no new lists are built here.
            m_UniqueIDSuccessors = m_Successors;
            m_UniqueIDPredecessors = m_Predecessors;
            m_Work = new MPPWork(m_parentfile, 0);
            m_Overallocated = new MPPBool(m_parentfile, false);

            m_Text1 = string.Empty;
            m_Text2 = string.Empty;
            m_Text3 = string.Empty;
            m_Text4 = string.Empty;
            m_Text5 = string.Empty;
            m_Text6 = string.Empty;
            m_Text7 = string.Empty;
            m_Text8 = string.Empty;
            m_Text9 = string.Empty;
            m_Text10 = string.Empty;
            m_Text11 = string.Empty;
            m_Text12 = string.Empty;
            m_Text13 = string.Empty;
            m_Text14 = string.Empty;
            m_Text15 = string.Empty;
            m_Text16 = string.Empty;
            m_Text17 = string.Empty;
            m_Text18 = string.Empty;
            m_Text19 = string.Empty;
            m_Text20 = string.Empty;
            m_Text21 = string.Empty;
            m_Text22 = string.Empty;
            m_Text23 = string.Empty;
            m_Text24 = string.Empty;
            m_Text25 = string.Empty;
            m_Text26 = string.Empty;
            m_Text27 = string.Empty;
            m_Text28 = string.Empty;
            m_Text29 = string.Empty;
            m_Text30 = string.Empty;

            m_Flag1 = new MPPBool(m_parentfile, false);
            m_Flag2 = new MPPBool(m_parentfile, false);
            m_Flag3 = new MPPBool(m_parentfile, false);
            m_Flag4 = new MPPBool(m_parentfile, false);
            m_Flag5 = new MPPBool(m_parentfile, false);
            m_Flag6 = new MPPBool(m_parentfile, false);
            m_Flag7 = new MPPBool(m_parentfile, false);
            m_Flag8 = new MPPBool(m_parentfile, false);
            m_Flag9 = new MPPBool(m_parentfile, false);
            m_Flag10 = new MPPBool(m_parentfile, false);
            m_Flag11 = new MPPBool(m_parentfile, false);
            m_Flag12 = new MPPBool(m_parentfile, false);
            m_Flag13 = new MPPBool(m_parentfile, false);
            m_Flag14 = new MPPBool(m_parentfile, false);
            m_Flag15 = new MPPBool(m_parentfile, false);
            m_Flag16 = new MPPBool(m_parentfile, false);
            m_Flag17 = new MPPBool(m_parentfile, false);
            m_Flag18 = new MPPBool(m_parentfile, false);
            m_Flag19 = new MPPBool(m_parentfile, false);
            m_Flag20 = new MPPBool(m_parentfile, false);

            m_Number1 = new MPPNumber(m_parentfile, 0);
            m_Number2 = new MPPNumber(m_parentfile, 0);
            m_Number3 = new MPPNumber(m_parentfile, 0);
            m_Number4 = new MPPNumber(m_parentfile, 0);
            m_Number5 = new MPPNumber(m_parentfile, 0);
            m_Number6 = new MPPNumber(m_parentfile, 0);
            m_Number7 = new MPPNumber(m_parentfile, 0);
            m_Number8 = new MPPNumber(m_parentfile, 0);
            m_Number9 = new MPPNumber(m_parentfile, 0);
            m_Number10 = new MPPNumber(m_parentfile, 0);
            m_Number11 = new MPPNumber(m_parentfile, 0);
            m_Number12 = new MPPNumber(m_parentfile, 0);
            m_Number13 = new MPPNumber(m_parentfile, 0);
            m_Number14 = new MPPNumber(m_parentfile, 0);
            m_Number15 = new MPPNumber(m_parentfile, 0);
            m_Number16 = new MPPNumber(m_parentfile, 0);
            m_Number17 = new MPPNumber(m_parentfile, 0);
            m_Number18 = new MPPNumber(m_parentfile, 0);
            m_Number19 = new MPPNumber(m_parentfile, 0);
            m_Number20 = new MPPNumber(m_parentfile, 0);

            m_Date1 = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Date2 = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Date3 = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Date4 = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Date5 = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Date6 = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Date7 = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Date8 = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Date9 = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Date10 = new MPPDate(m_parentfile, DateTime.MinValue);

            m_Start1 = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Start2 = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Start3 = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Start4 = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Start5 = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Start6 = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Start7 = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Start8 = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Start9 = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Start10 = new MPPDate(m_parentfile, DateTime.MinValue);

            m_Finish1 = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Finish2 = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Finish3 = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Finish4 = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Finish5 = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Finish6 = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Finish7 = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Finish8 = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Finish9 = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Finish10 = new MPPDate(m_parentfile, DateTime.MinValue);

            // Each custom duration is created in the file's current DurationTypeUnits, so a later
            // change to that option does not alter durations that already exist.
            m_Duration1 = new MPPDuration(m_parentfile, 0m, m_parentfile.Options.Schedule.DurationTypeUnits);
            m_Duration2 = new MPPDuration(m_parentfile, 0m, m_parentfile.Options.Schedule.DurationTypeUnits);
            m_Duration3 = new MPPDuration(m_parentfile, 0m, m_parentfile.Options.Schedule.DurationTypeUnits);
            m_Duration4 = new MPPDuration(m_parentfile, 0m, m_parentfile.Options.Schedule.DurationTypeUnits);
            m_Duration5 = new MPPDuration(m_parentfile, 0m, m_parentfile.Options.Schedule.DurationTypeUnits);
            m_Duration6 = new MPPDuration(m_parentfile, 0m, m_parentfile.Options.Schedule.DurationTypeUnits);
            m_Duration7 = new MPPDuration(m_parentfile, 0m, m_parentfile.Options.Schedule.DurationTypeUnits);
            m_Duration8 = new MPPDuration(m_parentfile, 0m, m_parentfile.Options.Schedule.DurationTypeUnits);
            m_Duration9 = new MPPDuration(m_parentfile, 0m, m_parentfile.Options.Schedule.DurationTypeUnits);
            m_Duration10 = new MPPDuration(m_parentfile, 0m, m_parentfile.Options.Schedule.DurationTypeUnits);

            m_Cost1 = new MPPCost(m_parentfile, 0);
            m_Cost2 = new MPPCost(m_parentfile, 0);
            m_Cost3 = new MPPCost(m_parentfile, 0);
            m_Cost4 = new MPPCost(m_parentfile, 0);
            m_Cost5 = new MPPCost(m_parentfile, 0);
            m_Cost6 = new MPPCost(m_parentfile, 0);
            m_Cost7 = new MPPCost(m_parentfile, 0);
            m_Cost8 = new MPPCost(m_parentfile, 0);
            m_Cost9 = new MPPCost(m_parentfile, 0);
            m_Cost10 = new MPPCost(m_parentfile, 0);

            m_Hyperlink = string.Empty;
            m_HyperlinkAddress = string.Empty;
            m_HyperlinkHref = string.Empty;
            m_HyperlinkSubAddress = string.Empty;

            m_FixedCost = new MPPCost(m_parentfile, 0);
            m_Cost = new MPPCost(m_parentfile, 0);
            m_ActualCost = new MPPCost(m_parentfile, 0);
            m_RemainingCost = new MPPCost(m_parentfile, 0);
            m_OvertimeCost = new MPPCost(m_parentfile, 0);

            // Actual duration starts at zero, while remaining duration is built from m_Duration as
            // it stands at this point. When extendedFields is true, m_Duration is reset only in
            // the block further down, after this line.
            m_ActualDuration = new MPPDuration(m_parentfile, 0m, m_parentfile.Options.Schedule.DurationTypeUnits);
            m_RemainingDuration = new MPPDuration(m_parentfile, m_Duration);
            m_ActualWork = new MPPWork(m_parentfile, 0);
            m_RemainingWork = new MPPWork(m_parentfile, 0);

            // The plain baseline and the ten numbered baselines all start with MinValue dates and
            // zero cost, duration and work, so a cleared task has no baseline data in any slot.
            m_BaselineCost = new MPPCost(m_parentfile, 0);
            m_BaselineDuration = new MPPDuration(m_parentfile, TimeSpan.Zero);
            m_BaselineFinish = new MPPDate(m_parentfile, DateTime.MinValue);
            m_BaselineStart = new MPPDate(m_parentfile, DateTime.MinValue);
            m_BaselineWork = new MPPWork(m_parentfile, 0);

            m_Stop = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Resume = new MPPDate(m_parentfile, DateTime.MinValue);

            m_Status = new MPPStatus(m_parentfile);

            m_Priority = 500;

            m_Baseline1Finish = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Baseline1Start = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Baseline1Duration = new MPPDuration(m_parentfile, TimeSpan.Zero);
            m_Baseline1Cost = new MPPCost(m_parentfile, 0);
            m_Baseline1Work = new MPPWork(m_parentfile, 0);

            m_Baseline2Finish = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Baseline2Start = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Baseline2Duration = new MPPDuration(m_parentfile, TimeSpan.Zero);
            m_Baseline2Cost = new MPPCost(m_parentfile, 0);
            m_Baseline2Work = new MPPWork(m_parentfile, 0);

            m_Baseline3Finish = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Baseline3Start = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Baseline3Duration = new MPPDuration(m_parentfile, TimeSpan.Zero);
            m_Baseline3Cost = new MPPCost(m_parentfile, 0);
            m_Baseline3Work = new MPPWork(m_parentfile, 0);

            m_Baseline4Finish = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Baseline4Start = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Baseline4Duration = new MPPDuration(m_parentfile, TimeSpan.Zero);
            m_Baseline4Cost = new MPPCost(m_parentfile, 0);
            m_Baseline4Work = new MPPWork(m_parentfile, 0);

            m_Baseline5Finish = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Baseline5Start = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Baseline5Duration = new MPPDuration(m_parentfile, TimeSpan.Zero);
            m_Baseline5Cost = new MPPCost(m_parentfile, 0);
            m_Baseline5Work = new MPPWork(m_parentfile, 0);

            m_Baseline6Finish = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Baseline6Start = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Baseline6Duration = new MPPDuration(m_parentfile, TimeSpan.Zero);
            m_Baseline6Cost = new MPPCost(m_parentfile, 0);
            m_Baseline6Work = new MPPWork(m_parentfile, 0);

            m_Baseline7Finish = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Baseline7Start = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Baseline7Duration = new MPPDuration(m_parentfile, TimeSpan.Zero);
            m_Baseline7Cost = new MPPCost(m_parentfile, 0);
            m_Baseline7Work = new MPPWork(m_parentfile, 0);

            m_Baseline8Finish = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Baseline8Start = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Baseline8Duration = new MPPDuration(m_parentfile, TimeSpan.Zero);
            m_Baseline8Cost = new MPPCost(m_parentfile, 0);
            m_Baseline8Work = new MPPWork(m_parentfile, 0);

            m_Baseline9Finish = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Baseline9Start = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Baseline9Duration = new MPPDuration(m_parentfile, TimeSpan.Zero);
            m_Baseline9Cost = new MPPCost(m_parentfile, 0);
            m_Baseline9Work = new MPPWork(m_parentfile, 0);

            m_Baseline10Finish = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Baseline10Start = new MPPDate(m_parentfile, DateTime.MinValue);
            m_Baseline10Duration = new MPPDuration(m_parentfile, TimeSpan.Zero);
            m_Baseline10Cost = new MPPCost(m_parentfile, 0);
            m_Baseline10Work = new MPPWork(m_parentfile, 0);

            m_Status = new MPPStatus(m_parentfile);

            m_EarnedValueMethod = new MPPEarnedValueMethod(m_parentfile, 0);

            // Active is set through its property and starts true; SetNull(false) later overrides
            // it with the parent task's active state.
            Active = new MPPBool(m_parentfile, true);

            PhysicalPercentComplete = new MPPPercent(m_parentfile, 0);

            // Agile fields are reset on every InitFields call, so a task cleared by SetNull loses
            // its sprint and board placement.
            InitAgileFields();

            // Only when asked are the core schedule fields reset: start and finish to MinValue,
            // duration to zero, constraint to as soon as possible, and leveling delay to zero.
            if (extendedFields)
            {
                m_Start = new MPPDate(m_parentfile, DateTime.MinValue);
                m_Finish = new MPPDate(m_parentfile, DateTime.MinValue);
                m_Duration = new MPPDuration(m_parentfile, 0m, m_parentfile.Options.Schedule.DurationTypeUnits);

                m_ConstraintType = new MPPConstraintType(m_parentfile, ConstraintTypeEnum.AS_SOON_AS_POSSIBLE);

                // The leveling delay is built with the same arguments used in ClearLevelingDelay
                // and Schedule, so the three paths create matching zero delays.
                m_LevelingDelay = new MPPDuration(m_parentfile, 0m, m_parentfile.Options.Schedule.DurationTypeUnits, false, true);
            }
        }

        /// <summary>
        /// Resets the agile data: the task is marked agile, sprint and board status are looked up
        /// in the file's collections by unique ID 0, and both pairs of ordering counters go back to
        /// zero. ParentFile, along with its Sprints and BoardColumns, must already exist when this
        /// runs.
        /// </summary>
        public void InitAgileFields()
        {
            // Agile fields
            Agile = new MPPBool(m_parentfile, true);
            Sprint = ParentFile.Sprints.GetByUniqueId(0);
            SprintColumnOrderingId = 0;
            NextAvailableSprintColumnOrderingId = 0;

            BoardStatus = ParentFile.BoardColumns.GetByUniqueId(0);
            BoardStatusColumnOrderingId = 0;
            NextAvailableBoardStatusColumnOrderingId = 0;

        }


        /// <summary>
        /// Clears only the plain baseline fields, not Baseline1 to Baseline10, then rebuilds the
        /// BaselineTPD objects and the metrics that depend on them.
        /// </summary>
        internal void BaselineClear()
        {
            m_BaselineCost = new MPPCost(m_parentfile, 0);
            m_BaselineDuration = new MPPDuration(m_parentfile, TimeSpan.Zero);
            m_BaselineFinish = new MPPDate(m_parentfile, DateTime.MinValue);
            m_BaselineStart = new MPPDate(m_parentfile, DateTime.MinValue);
            m_BaselineWork = new MPPWork(m_parentfile, 0);

            // This has to come after the fields above are reset, because SetBaselineTPD reads the
            // baseline values through their properties.
            SetBaselineTPD();
            SetMetrics(false, true);
        }

        /// <summary>
        /// Saves the current cost, duration, finish, start and work as the plain baseline, then
        /// rebuilds the BaselineTPD objects and metrics in the same order as BaselineClear.
        /// </summary>
        internal void BaselineSet()
        {
            // An empty row keeps whatever baseline it already has; nothing is copied from its
            // cleared fields.
            if (m_isnull)
                return;

            // New objects are created from the current values, so later schedule changes do not
            // move the baseline.
            m_BaselineCost = new MPPCost(m_parentfile, m_Cost.Cost);
            m_BaselineDuration = new MPPDuration(m_parentfile, m_Duration);
            m_BaselineFinish = new MPPDate(m_parentfile, m_Finish.Date);
            m_BaselineStart = new MPPDate(m_parentfile, m_Start.Date);
            m_BaselineWork = new MPPWork(m_parentfile, m_Work.Work);

            SetBaselineTPD();
            SetMetrics(false, true);
        }

        /// <summary>
        /// Rebuilds three BaselineTPD objects. The work one takes the baseline dates, duration and
        /// work; the cost one takes the baseline dates and cost; the progress one is built from the
        /// current Start, Finish and PercentComplete rather than from baseline values. Both
        /// baseline objects also receive hasBaseline.
        /// </summary>
        internal void SetBaselineTPD()
        {
            BaselineTPDWork = new BaselineTPD(hasBaseline, BaselineStart, BaselineFinish, BaselineDuration, BaselineWork);
            BaselineTPDCost = new BaselineTPD(hasBaseline, BaselineStart, BaselineFinish, BaselineCost);
            BaselineTPDProgress = new BaselineTPD(Start, Finish, PercentComplete);
        }

        /// <summary>
        /// Clear Predecessors and Successors fields of the task
        /// </summary>
        /// <param name="refreshDates"></param>
        internal void ClearFields(bool refreshDates = false)
        {
            List<Task> changedTasks = new List<Task>();

            ClearAssignments();


            // The loops change only the other tasks' lists; this task's own lists are swapped for
            // empty ones only after both loops finish, so the collections being enumerated are
            // never modified.
            foreach (MPPRelation taskpred in Predecessors)
            {
                MPPRelation temp = taskpred.RelTask.Successors.RelationForTask(this);
                taskpred.RelTask.Successors.remove(temp);
            }//for loop

            foreach (MPPRelation tasksucc in Successors)
            {
                MPPRelation temp = tasksucc.RelTask.Predecessors.RelationForTask(this);
                tasksucc.RelTask.Predecessors.remove(temp);
                // Only former successors are collected, since removing this task can change their
                // dates; former predecessors are not added to the list.
                changedTasks.Add(tasksucc.RelTask);
            }//for loop

            Predecessors = new MPPRelationList();
            Successors = new MPPRelationList();

            // Dates are recalculated for the collected successors only when the caller asks;
            // otherwise they keep their current dates until a later recalculation.
            if (refreshDates)
            {
                ParentFile.SetDates(changedTasks);
            }
        }

        /// <summary>
        /// Clear all assignments
        /// </summary>
        internal void ClearAssignments()
        {
            foreach (ResourceAssignment assn in ResourceAssignments)
            {
                ParentFile.AllResourceAssignments.Remove(assn);
                if (assn.Resource != null)
                {
                    assn.Resource.ResourceAssignments.Remove(assn);
                    assn.Resource.SetWorkCost();
                    assn.Resource.SetStartFinish();
                }
            }
            ResourceAssignments.Clear();

           

        }

        /// <summary>
        /// Clear LevelingDelay to 0
        /// </summary>
        internal void ClearLevelingDelay()
        {
            if (m_LevelingDelay != null)
            {
                m_LevelingDelay.Clear();
                return;
            }
            m_LevelingDelay = new MPPDuration(m_parentfile, 0m, m_parentfile.Options.Schedule.DurationTypeUnits, false, true);
        }

        /// <summary>
        /// Schedule a new task based on default information found in the ZTASKS file that was read
        /// </summary>
        public void Schedule()
        {
            // The task's calendar drives both the start day and the finish computation, so both
            // dates follow its working days.
            MPXCalendar cal = this.GetCalendar(false, false);

            // Only the date part of the project start is used, so the start begins from the day
            // rather than from the project's start time.
            DateTime dt = ParentFile.ProjectHeader.StartDate.Date;
            dt = cal.getNextWorkingDay(dt);

            m_Start = new MPPDate(m_parentfile, dt);
            m_Estimated = new MPPBool(m_parentfile, true);

            // The duration is built from DefaultHoursInDay multiplied by 600 and truncated to an
            // int; for instance, a DefaultHoursInDay of 8 gives 4800. It is marked estimated
            // through m_Estimated.
            TimeSpan ts = TimeSpan.FromHours((double)m_parentfile.DefaultSettings.DefaultHoursInDay);
            m_Duration = new MPPDuration(m_parentfile, (int)(ts.TotalHours * 600d), MPPUtility.getDurationUnits(m_parentfile.Options.Schedule.DurationTypeUnits), m_Estimated.Bool);

            m_ScheduledDuration = new MPPDuration(m_parentfile, m_Duration);

            // The finish is computed by walking the same TimeSpan forward from the start on the
            // task's calendar, so the finish is consistent with the one-day duration.
            m_Finish = new MPPDate(m_parentfile, getDate(cal, m_Start.Date, ts, false, true));

            m_ConstraintType = new MPPConstraintType(m_parentfile, ConstraintTypeEnum.AS_SOON_AS_POSSIBLE);
            m_ConstraintDate = new MPPDate(m_parentfile, DateTime.MinValue);

            m_EarlyStart = new MPPDate(m_parentfile, m_Start.Date);
            m_LateStart = new MPPDate(m_parentfile, m_Start.Date);
            m_ScheduledStart = new MPPDate(m_parentfile, m_Start.Date);

            m_EarlyFinish = new MPPDate(m_parentfile, m_Finish.Date);
            m_LateFinish = new MPPDate(m_parentfile, m_Finish.Date);
            m_ScheduledFinish = new MPPDate(m_parentfile, m_Finish.Date);

            m_Critical = new MPPBool(m_parentfile, false);
            m_TotalSlack = new MPPDuration(m_parentfile, 0m, TimeUnitsEnum.DAYS);

            m_Type = new MPPTaskType(m_parentfile, m_parentfile.DefaultSettings.DefaultTaskType);
            m_TaskMode = new MPPTaskMode(m_parentfile, m_parentfile.DefaultSettings.DefaultTaskMode);

            m_OutlineNumber = string.Empty;
            m_ComputedWBS = " ";

            // In manually scheduled mode, the three manual text fields start as empty strings; in
            // any other mode they stay null.
            m_ManualDurationText = (m_parentfile.DefaultSettings.DefaultTaskMode == MPPTaskModeEnum.MANUALLY_SCHEDULED) ? string.Empty : null;
            m_ManualStartText = (m_parentfile.DefaultSettings.DefaultTaskMode == MPPTaskModeEnum.MANUALLY_SCHEDULED) ? string.Empty : null;
            m_ManualFinishText = (m_parentfile.DefaultSettings.DefaultTaskMode == MPPTaskModeEnum.MANUALLY_SCHEDULED) ? string.Empty : null;

            m_Notes = string.Empty;
            m_notestext = string.Empty;

            // The task is marked as not empty before the calls below, which may depend on that
            // state.
            m_isnull = false;

            // add LevelingDelay
            m_LevelingDelay = new MPPDuration(m_parentfile, 0m, m_parentfile.Options.Schedule.DurationTypeUnits, false, true);


            SetStatus();
            SetWBSCode("", false);
            // An assignment is created with a null resource and -1, so the new task gets a default
            // assignment of its own.
            CreateAssignment(null, -1);

            SetMetrics(false, true);
        }

        /// <summary>
        /// Will toggle the null field
        /// </summary>
        /// <param name="isNull"></param>
        public void SetNull(bool isNull)
        {
            if (m_isnull == isNull)
                return;
            m_isnull = isNull;
            // Going empty: the task leaves its parent's children, loses its assignments and name,
            // and has its fields reset without the extended schedule fields.
            if (isNull == true)
            {
                if ((ParentTask != null) && (ParentTask.ChildTasks != null))
                {
                    ParentTask.ChildTasks.Remove(this);
                    ParentTask = null;
                }
                // Assignments are dropped from the file and their resources, whose totals are
                // recomputed, and the task's own list is cleared after the loop.
                foreach (ResourceAssignment assn in ResourceAssignments)
                {
                    m_parentfile.AllResourceAssignments.Remove(assn);
                    if (assn.Resource != null)
                    {
                        assn.Resource.ResourceAssignments.Remove(assn);
                        assn.Resource.SetWorkCost();
                        assn.Resource.SetStartFinish();
                    }
                }
                ResourceAssignments.Clear();

                // InitFields is called with its default, so start, finish, duration, constraint
                // type and leveling delay keep their current objects.
                m_Name = null;
                InitFields();
            }
            else
            {
                // Going real: fields are reset and a default schedule is built before the task is
                // placed in the outline.
                InitFields();
                Schedule();

                // Climbs from a file whose ParentTask is set to the file that holds that task,
                // until it reaches the outermost file; that file's active view decides where the
                // task goes.
                MPPFile prntfile = this.ParentFile;
                while (prntfile.ParentTask != null)
                    prntfile = prntfile.ParentTask.ParentFile;

                ViewData vd = prntfile.ActiveViewData;

                // With summary tasks shown, placement follows the row above. An expanded summary
                // that is not a subproject, or the project task with UniqueID 0, becomes the
                // parent, one level deeper. For instance, below such a summary at level 2, the new
                // task goes to level 3.
                if (prntfile.ProjectHeader.ShowSummaryTasks)
                {
                    Task above_task = vd.AboveTask(this, true);

                    if ((above_task.Summary.Bool == true && above_task.Collapsed == false && above_task.IsSubproject == false) || above_task.UniqueID == 0)
                    {
                        ParentTask = above_task;
                        OutlineLevel = above_task.OutlineLevel + 1;
                    }
                    else
                    {
                        // Otherwise the task becomes a sibling of the row above: it takes that
                        // row's parent, or the row itself if it has none, and its outline level,
                        // or 1 when that level is 0. Under a collapsed summary at level 2 whose
                        // parent is P, the new task gets parent P and level 2.
                        ParentTask = above_task.ParentTask != null ? above_task.ParentTask : above_task;
                        OutlineLevel = above_task.OutlineLevel > 0 ? above_task.OutlineLevel : 1;
                    }
                }
                else
                {
                    // With summary tasks hidden, placement follows the first non-empty row below,
                    // skipping empty rows one at a time.
                    Task below_task = vd.BelowTask(this);
                    while (below_task != null && below_task.IsNull)
                        below_task = vd.BelowTask(below_task);
                    if (below_task != null)
                    {
                        // If that row is the project task with UniqueID 0, the new task becomes
                        // its child one level deeper; otherwise it takes that row's parent and
                        // level.
                        if (below_task.UniqueID == 0)
                        {
                            ParentTask = below_task;
                            OutlineLevel = below_task.OutlineLevel + 1;
                        }
                        else
                        {
                            ParentTask = below_task.ParentTask;
                            OutlineLevel = below_task.OutlineLevel;
                        }
                    }
                    else
                    {
                        // When no non-empty row follows, the last task decides: its parent, or the
                        // task itself if it has no parent, becomes the parent, and the new level
                        // is one below the parent's.
                        Task last_task = vd.LastTask(this);
                        ParentTask = (last_task.ParentTask != null) ? last_task.ParentTask : last_task;
                        OutlineLevel = ParentTask.OutlineLevel + 1;
                    }
                }
                // The computed level is saved as the original level as well, so both start equal.
                OutlineLevelOriginal = OutlineLevel;

                ParentTask.ChildTasks.Add(this);//add this child to parent
                // The parent becomes a summary because it now has at least this child.
                ParentTask.Summary.Bool = true;

                // The new task takes on the parent's active state, overriding the true value set
                // by InitFields.
                m_Active.Bool = ParentTask.IsActive;

                // WBS codes for the whole file are recomputed, since inserting a task can shift
                // the codes of the rows around it.
                m_parentfile.UpdateWBSCode();
            }
        }
    }
}
