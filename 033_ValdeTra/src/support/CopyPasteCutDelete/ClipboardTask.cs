/*
 * Snapshot of one task held as plain serializable fields. SetFieldFrom always records ID and
 * UniqueID. For a null task it sets only IsNull. Otherwise it copies scheduling, baseline, cost,
 * link and status values, wraps durations and work in new objects, takes the Gantt chart styles,
 * and appends extra fields that are not default. Equality and hashing use UniqueID alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using ValdeTra.support.SharedMPPFieldTypes;
using Newtonsoft.Json;
using Task = ValdeTra.Mpp.Task;

namespace ValdeTra.support.CopyPasteCutDelete
{
    public class ClipboardTask
    {
        public List<BarStyleGanttChartEx> BarStyleGanttChartExs;
        public decimal? BaselineCost;
        public SDuration BaselineDuration;
        public DateTime? BaselineFinish;
        public DateTime? BaselineStart;
        public SWork BaselineWork;
        public string Calendar;
        public DateTime? ConstraintDate;
        public ConstraintTypeEnum? ConstraintType;
        public SDuration Duration;
        public decimal? FixedCost;
        public bool HideBar;
        public string Hyperlink;
        public string HyperlinkAddress;
        public string HyperlinkSubAddress;
        public bool Milestone;
        public MPPTaskModeEnum? Mode;
        public string Name;
        public string Notes;
        public List<FieldTypeAndValue> OtherFields = new List<FieldTypeAndValue>();
        public int OutlineLevel;
        public string PercentComplete;
        public string Predecessors;
        public int Priority;
        public bool? Recurring;
        public RecurringTask RecurringTask;
        public string ResourceGroup;
        public string ResourceNames;
        public bool RollUp;
        public MPPStatusTypeEnum? StatusType;
        public Dictionary<int, TextStyleEx> TextStyleExs;
        public MPPTaskTypeEnum? Type;
        public int ID;
        public int UniqueID;
        public string WBS;
        public SWork Work;
        public string ManualStart;
        public string ManualFinish;
        public string ManualDuration;
        public DateTime? Start;
        public DateTime? Finish;
        public bool IsNull;
        public List<TimeSpan> Splits;
        public bool? Active;

        internal Task newTask;

        public ClipboardTask()
        {
        }

        public ClipboardTask(Task task)
        {
            SetFieldFrom(task);
        }

        public void SetFieldFrom(Task task)
        {
            ID = task.ID;
            UniqueID = task.UniqueID;
            // For a null task every other field stays at its default and OtherFields stays empty.
            if (task.IsNull)
            {
                IsNull = true;
            }
            else
            {
                // Optional task values become null through ?. or an explicit check. Predecessors,
                // ResourceNames, ResourceGroup, Rollup, HideBar, Milestone, Start and Finish are
                // dereferenced directly, so a non-null task must supply them.
                Name = task.Name;
                ConstraintType = task.ConstraintType?.Type;
                ConstraintDate = task.ConstraintDate?.Date;
                Notes = task.Notes;
                OutlineLevel = task.OutlineLevel;
                Priority = task.Priority;
                // Duration, BaselineDuration, BaselineWork and Work are wrapped in new SDuration
                // or SWork objects instead of keeping the task's own objects.
                Duration = task.Duration != null ? new SDuration(task.Duration) : null;
                Predecessors = task.Predecessors.ToString();
                ResourceNames = task.ResourceNames.ToString();
                PercentComplete = task.PercentComplete?.ToString();
                FixedCost = task.FixedCost?.Cost;
                RollUp = task.Rollup.Bool;
                HideBar = task.HideBar.Bool;
                ResourceGroup = task.ResourceGroup.ToString();
                Recurring = task.Recurring?.Bool;
                if (task.RecurringTask != null)
                    RecurringTask = task.RecurringTask;
                if (task.TaskCalendar != null)
                    Calendar = task.TaskCalendar.Name;
                StatusType = task.Status?.StatusType;
                Mode = task.TaskMode?.TaskMode;
                Hyperlink = task.Hyperlink;
                HyperlinkAddress = task.HyperlinkAddress;
                HyperlinkSubAddress = task.HyperlinkSubAddress;
                BaselineCost = task.BaselineCost?.Cost;
                BaselineDuration = task.BaselineDuration != null ? new SDuration(task.BaselineDuration) : null;
                BaselineWork = task.BaselineWork != null ? new SWork(task.BaselineWork) : null;
                BaselineStart = task.BaselineStart?.Date;
                BaselineFinish = task.BaselineFinish?.Date;
                Type = task.Type?.TaskType;
                Milestone = task.Milestone.Bool;
                WBS = task.CustomWBS;
                Splits = task.GetSplitsArray();
                Work = task.Work != null ? new SWork(task.Work) : null;
                // Styles are looked up by the Gantt chart view name from the file's language
                // dictionary. When that entry exists it is cast to Format, and its bar styles and
                // text styles are copied, with text style keys cast to int. Otherwise both style
                // fields stay null.
                if (task.Styles[task.ParentFile.Lang.HPVDictionary["kView_Gantt_Chart"]] != null)
                {
                    var format = (Format) task.Styles[task.ParentFile.Lang.HPVDictionary["kView_Gantt_Chart"]];
                    var barStyles = format.BarStyles;
                    var textStyles = format.TextStyles;
                    BarStyleGanttChartExs = barStyles.Cast<BarStyleGanttChartEx>().ToList();
                    TextStyleExs = new Dictionary<int, TextStyleEx>();
                    foreach (var keyValuePair in textStyles)
                    {
                        TextStyleExs.Add((int) keyValuePair.Key, (TextStyleEx) keyValuePair.Value);
                    }
                }

                // A missing Active value counts as active, so Active is never null for a non-null
                // task.
                if (task.Active != null)
                {
                    Active = task.Active == true;
                }
                else
                {
                    Active = true;
                }
                // Manual duration, start and finish are kept as text, alongside the Start and
                // Finish dates.
                ManualDuration = task.ManualDurationText;
                ManualStart = task.ManualStartText;
                ManualFinish = task.ManualFinishText;
                Start = task.Start.Date;
                Finish = task.Finish.Date;

                SetOtherFields(task);
            }
        }

        /// <summary>
        /// Uses the same filter as for resources: null or default values are skipped, and values
        /// with no shared form fall back to ToString text.
        /// </summary>
        private void SetOtherFields(Task task)
        {
            foreach (var taskOtherField in OthersFieldsHelper.OtherTaskFieldsList)
            {
                var taskPropertyValue = MPPFields.GetTaskPropertyValue(taskOtherField, task);
                if (taskPropertyValue == null)
                {
                    continue;
                }
                var sharedObject = SharedMPPFieldUtils.GetSharedObject(taskPropertyValue);
                if (sharedObject == null)
                {
                    sharedObject = taskPropertyValue.ToString();
                }
                if (OthersFieldsHelper.IsSharedObjectDefault(sharedObject))
                {
                    continue;
                }
                OtherFields.Add(new FieldTypeAndValue()
                {
                    FieldType = taskOtherField,
                    Value = sharedObject
                });
            }
        }

        /// <summary>
        /// Consistent with Equals because equal UniqueIDs give equal hashes. UniqueIDs 5 and 1005
        /// collide but compare unequal, and -7 hashes to -7.
        /// </summary>
        public override int GetHashCode()
        {
            return UniqueID % 1000;
        }

        /// <summary>
        /// Null and any non-ClipboardTask are unequal. Otherwise only UniqueID is compared, and ID
        /// and content are ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is ClipboardTask otherObj))
                return false;

            return otherObj.UniqueID == UniqueID;
        }
    }
}
