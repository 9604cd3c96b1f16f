using System.Collections.Generic;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Where a task's bar parts lie, in days from the project's first day, and the bar shapes
    /// drawn for it in each view (keyed by view name).
    /// </summary>
    public class TaskMetrics
    {
        public double Start;
        public double Finish;
        public double Deadline = double.NaN;
        public double BaselineStart = double.NaN;
        public double BaselineFinish = double.NaN;
        public double CompleteThrough = double.NaN;
        public double[] Splits = new double[0];
        public double[] BaselineSplits = new double[0];

        public Dictionary<string, int> ShapeStart = new Dictionary<string, int>();
        public Dictionary<string, int> ShapeMiddle = new Dictionary<string, int>();
        public Dictionary<string, int> ShapeFinish = new Dictionary<string, int>();
    }
}
