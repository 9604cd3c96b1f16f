using System;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Contains information about a task split.
    /// </summary>
    public struct MPXTaskSplit
    {
        /// <summary>
        /// Unique ID of the task to which this
        /// split applies.
        /// </summary>
        public int TaskId;

        /// <summary>
        /// Split start date.
        /// </summary>
        public readonly DateTime Start;

        /// <summary>
        /// Split finish date.
        /// </summary>
        public readonly DateTime Finish;

        /// <summary>
        /// Construct a new task split instance.
        /// </summary>
        /// <param name="taskId">The unique ID of the task.</param>
        /// <param name="StartDate">The start date of the task split.</param>
        /// <param name="FinishDate">The finish date of the task split.</param>
        internal MPXTaskSplit(int taskId, DateTime StartDate, DateTime FinishDate)
        {
            // Default struct equality compares TaskId, Start and Finish together, so two splits
            // are equal only when all three match.
            TaskId = taskId;
            Start = StartDate;
            Finish = FinishDate;
        }
    } // End MPXTaskSplit struct
} // End Namespace
