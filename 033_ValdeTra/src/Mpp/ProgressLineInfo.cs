/*
 * Wraps one Task with the vertical coordinates of its progress-line point, and answers the task's
 * start, finish, metric positions and duration under either reference plan. Each accessor switches
 * on ProgressLinesRelationTo.ValueEnum. ACTUAL_PLAN reads the task's current values. BASELINE_PLAN
 * reads the baseline values when Task.HasBaseline is true, and otherwise falls back to the current
 * ones. Callers fill Top, Middle, Bottom and TaskVisible themselves; the constructor sets only
 * Task.
 */
namespace ValdeTra.Mpp
{
    public class ProgressLineInfo
    {
        /// <summary>
        /// Top and Bottom start at 0 and Middle at its type's default until a caller assigns them;
        /// TaskVisible starts false.
        /// </summary>
        public float Top;
        public MPPPointF Middle;
        public float Bottom;

        public Task Task;

        public bool TaskVisible = false;

        public ProgressLineInfo(Task mTask)
	    {
            this.Task = mTask;
	    }

        /// <summary>
        /// The switch has no default, so any enum value other than the two handled ones returns
        /// null.
        /// </summary>
        public MPPDate Start(ProgressLinesRelationTo.ValueEnum mRelationTo)
        {
            MPPDate Start_Returned = null;
            switch (mRelationTo)
            {
                case ProgressLinesRelationTo.ValueEnum.ACTUAL_PLAN:
                    Start_Returned = this.Task.Start;
                    break;
                case ProgressLinesRelationTo.ValueEnum.BASELINE_PLAN:
                    // A task without a baseline uses its current start, so a baseline-relative
                    // line still gets a date for it.
                    if (this.Task.HasBaseline)
                        Start_Returned = this.Task.BaselineStart;
                    else
                        Start_Returned = this.Task.Start;
                    break;
            }
            return Start_Returned;
        }

        /// <summary>
        /// Same selection rule as Start, applied to the finish date; an unhandled plan value
        /// returns null.
        /// </summary>
        public MPPDate Finish(ProgressLinesRelationTo.ValueEnum mRelationTo)
        {
            MPPDate Finish_Returned = null;
            switch (mRelationTo)
            {
                case ProgressLinesRelationTo.ValueEnum.ACTUAL_PLAN:
                    Finish_Returned = this.Task.Finish;
                    break;
                case ProgressLinesRelationTo.ValueEnum.BASELINE_PLAN:
                    if (this.Task.HasBaseline)
                        Finish_Returned = this.Task.BaselineFinish;
                    else
                        Finish_Returned = this.Task.Finish;
                    break;
            }
            return Finish_Returned;
        }

        /// <summary>
        /// Same plan selection as Start, but read from Task.Metrics; an unhandled plan value yields
        /// 0 rather than null.
        /// </summary>
        public double MetricStart(ProgressLinesRelationTo.ValueEnum mRelationTo)
        {
            double MetricStart_Returned = 0;
            switch (mRelationTo)
            {
                case ProgressLinesRelationTo.ValueEnum.ACTUAL_PLAN:
                    MetricStart_Returned = this.Task.Metrics.Start;
                    break;
                case ProgressLinesRelationTo.ValueEnum.BASELINE_PLAN:
                    if (this.Task.HasBaseline)
                        MetricStart_Returned = this.Task.Metrics.BaselineStart;
                    else
                        MetricStart_Returned = this.Task.Metrics.Start;
                    break;
            }
            return MetricStart_Returned;
        }

        /// <summary>
        /// Mirrors MetricStart for the finish metric, including the fallback to Metrics.Finish when
        /// there is no baseline.
        /// </summary>
        public double MetricFinish(ProgressLinesRelationTo.ValueEnum mRelationTo)
        {
            double MetricFinish_Returned = 0;
            switch (mRelationTo)
            {
                case ProgressLinesRelationTo.ValueEnum.ACTUAL_PLAN:
                    MetricFinish_Returned = this.Task.Metrics.Finish;
                    break;
                case ProgressLinesRelationTo.ValueEnum.BASELINE_PLAN:
                    if (this.Task.HasBaseline)
                        MetricFinish_Returned = this.Task.Metrics.BaselineFinish;
                    else
                        MetricFinish_Returned = this.Task.Metrics.Finish;
                    break;
            }
            return MetricFinish_Returned;
        }

        /// <summary>
        /// With BASELINE_PLAN and no baseline, the current duration is returned; an unhandled plan
        /// value yields null.
        /// </summary>
        public MPPDuration Duration(ProgressLinesRelationTo.ValueEnum mRelationTo)
        {
            MPPDuration Duration_Returned = null;
            switch (mRelationTo)
            {
                case ProgressLinesRelationTo.ValueEnum.ACTUAL_PLAN:
                    Duration_Returned = this.Task.Duration;
                    break;
                case ProgressLinesRelationTo.ValueEnum.BASELINE_PLAN:
                    if (this.Task.HasBaseline)
                        Duration_Returned = this.Task.BaselineDuration;
                    else
                        Duration_Returned = this.Task.Duration;
                    break;
            }
            return Duration_Returned;
        }
    }
}
