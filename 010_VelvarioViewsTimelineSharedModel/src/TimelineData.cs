/*
 * Carries the project start and finish plus three TaskData arrays, one each for task bars,
 * milestones and callouts. Each TaskData has a required Start and a nullable Finish.
 */
using System;

namespace Velvario.Views.Timeline.SharedModels.Models
{
    public class TimelineData
    {
        public DateTime ProjectStart;
        public DateTime ProjectFinish;
        public TaskData[] TaskBarsData;
        public TaskData[] MilestonesData;
        public TaskData[] CalloutsData;
    }

    public class TaskData
    {
        public long TaskUniqueID;
        public string Name;
        public DateTime Start;
        public DateTime? Finish;
        public int Progress;
        public string Duration;
    }
}
