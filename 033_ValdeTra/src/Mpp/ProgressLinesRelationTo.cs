/*
 * Holds a single choice between ACTUAL_PLAN and BASELINE_PLAN for one MPPFile, starting at
 * ACTUAL_PLAN; a zeroed value means BASELINE_PLAN.
 */
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
	public class ProgressLinesRelationTo
	{
		public enum ValueEnum { ACTUAL_PLAN = 1, BASELINE_PLAN = 0 };

		private ValueEnum mValue;
		private MPPFile mFile;

		public ValueEnum Value
		{
			get { return mValue; }
			set { mValue = value; }
		}

		public MPPFile File
		{
			get { return mFile; }
			set { mFile = value; }
		}

		public ProgressLinesRelationTo(MPPFile mFile)
		{
			this.mFile = mFile;
			mValue = ValueEnum.ACTUAL_PLAN;
		}
	}
}
