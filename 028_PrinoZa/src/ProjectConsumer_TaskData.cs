/*
 * Fills an MPP task from a task read from a published project, and looks up a parent task by id.
 * TaskGetData copies each field straight across. Dates, durations, work, costs, percentages and
 * flags are each wrapped in the matching MPP value type, built on the class's file field.
 * TaskGetParent only reads from a lookup that its caller fills.
 */
using System;
using System.Collections.Generic;
using ValdeTra.Mpp;

namespace PrinoZa
{
    public partial class ProjectConsumer : SharepointConsumer
    {
        /// <summary>
        /// Throws KeyNotFoundException when parentId was never added to taskLookup, so a parent
        /// must be recorded before any child asks for it.
        /// </summary>
        private ValdeTra.Mpp.Task TaskGetParent(Guid parentId, Dictionary<Guid, ValdeTra.Mpp.Task> taskLookup)
        {
            return taskLookup[parentId];
        }

        /// <summary>
        /// Copies the published task's fields onto curTask. The constraint type is the draft's one
        /// less one (see SetTaskData).
        /// </summary>
        private void TaskGetData(ValdeTra.Mpp.Task curTask, PublishedTask projectTask)
        {
            curTask.Name = projectTask.Name;
            curTask.OutlineLevel = projectTask.OutlineLevel;
            curTask.Priority = projectTask.Priority;
            // IsManual true gives MANUALLY_SCHEDULED, and false gives AUTO_SCHEDULED.
            curTask.TaskMode = new MPPTaskMode(file, projectTask.IsManual ? MPPTaskModeEnum.MANUALLY_SCHEDULED : MPPTaskModeEnum.AUTO_SCHEDULED);
            curTask.Contact = projectTask.Contact;
            curTask.NotesText = projectTask.Notes;
            // NotesText must be set first, because the RTF form stored in Notes is built from it;
            // swapping these two lines would build Notes from the old text.
            curTask.Notes = file.GetNotesRTF(curTask.NotesText);

            // Each date is wrapped in an MPPDate tied to the file field, as are all the MPP values
            // below. ConstraintDate comes from ConstraintStartEnd.
            curTask.Start = new MPPDate(file, projectTask.Start);
            curTask.Finish = new MPPDate(file, projectTask.Finish);
            curTask.Deadline = new MPPDate(file, projectTask.Deadline);
            curTask.ConstraintDate = new MPPDate(file, projectTask.ConstraintStartEnd);
            // The shift has a floor: a published constraint type of 3 becomes 2, and 0 would
            // become -1, which Math.Max raises back to 0.
            curTask.ConstraintType = new MPPConstraintType(file, Math.Max(0, (int)projectTask.ConstraintType - 1));
            // The task type goes across as its plain integer value, with no shift.
            curTask.Type = new MPPTaskType(file, (int)projectTask.TaskType);
            curTask.ActualStart = new MPPDate(file, projectTask.ActualStart);
            curTask.ActualFinish = new MPPDate(file, projectTask.ActualFinish);
            curTask.BaselineStart = new MPPDate(file, projectTask.BaselineStart);
            curTask.BaselineFinish = new MPPDate(file, projectTask.BaselineFinish);
            curTask.EarlyStart = new MPPDate(file, projectTask.EarliestStart);
            curTask.EarlyFinish = new MPPDate(file, projectTask.EarliestFinish);
            curTask.LateStart = new MPPDate(file, projectTask.LatestStart);
            curTask.LateFinish = new MPPDate(file, projectTask.LatestFinish);
            curTask.Resume = new MPPDate(file, projectTask.Resume);
            curTask.Stop = new MPPDate(file, projectTask.Stop);

            // Durations and slack come from the TimeSpan forms of the published values, and so
            // does work below.
            curTask.Duration = new MPPDuration(file, projectTask.DurationTimeSpan);
            curTask.ActualDuration = new MPPDuration(file, projectTask.ActualDurationTimeSpan);
            curTask.RemainingDuration = new MPPDuration(file, projectTask.RemainingDurationTimeSpan);
            curTask.BaselineDuration = new MPPDuration(file, projectTask.BaselineDurationTimeSpan);
            curTask.LevelingDelay = new MPPDuration(file, projectTask.LevelingDelayTimeSpan);
            curTask.TotalSlack = new MPPDuration(file, projectTask.TotalSlackTimeSpan);
            curTask.FreeSlack = new MPPDuration(file, projectTask.FreeSlackTimeSpan);

            curTask.Work = new MPPWork(file, projectTask.WorkTimeSpan);
            curTask.ActualWork = new MPPWork(file, projectTask.ActualWorkTimeSpan);
            curTask.RemainingWork = new MPPWork(file, projectTask.RemainingWorkTimeSpan);
            curTask.BaselineWork = new MPPWork(file, projectTask.BaselineWorkTimeSpan);

            // Costs, and the percentages below, are cast to decimal for the MPP wrappers.
            curTask.Cost = new MPPCost(file, (decimal)projectTask.Cost);
            curTask.FixedCost = new MPPCost(file, (decimal)projectTask.FixedCost);
            curTask.ActualCost = new MPPCost(file, (decimal)projectTask.ActualCost);
            curTask.RemainingCost = new MPPCost(file, (decimal)projectTask.RemainingCost);
            curTask.BaselineCost = new MPPCost(file, (decimal)projectTask.BaselineCost);

            curTask.PercentComplete = new MPPPercent(file, (decimal)projectTask.PercentComplete);
            curTask.PercentWorkComplete = new MPPPercent(file, (decimal)projectTask.PercentWorkComplete);
            curTask.PhysicalPercentComplete = new MPPPercent(file, (decimal)projectTask.PercentPhysicalWorkComplete);

            // Flags are copied one to one; LevelingAdjustsAssignments lands in LevelAssignments.
            curTask.Summary = new MPPBool(file, projectTask.IsSummary);
            curTask.Milestone = new MPPBool(file, projectTask.IsMilestone);
            curTask.Marked = new MPPBool(file, projectTask.IsMarked);
            curTask.Active = new MPPBool(file, projectTask.IsActive);
            curTask.Critical = new MPPBool(file, projectTask.IsCritical);
            curTask.EffortDriven = new MPPBool(file, projectTask.IsEffortDriven);
            curTask.Recurring = new MPPBool(file, projectTask.IsRecurring);
            curTask.Overallocated = new MPPBool(file, projectTask.IsOverAllocated);
            curTask.LevelAssignments = new MPPBool(file, projectTask.LevelingAdjustsAssignments);
            curTask.LevelingCanSplit = new MPPBool(file, projectTask.LevelingCanSplit);
        }
    }
}
