/*
 * Holds one of four corner positions, LEFT_TOP to RIGHT_BOTTOM numbered 0 to 3, for one MPPFile,
 * starting at LEFT_TOP.
 */
using System;

using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
	public class ProgressLinesType
	{
		public enum TypeEnum { LEFT_TOP = 0, RIGHT_TOP = 1, LEFT_BOTTOM = 2, RIGHT_BOTTOM = 3 };

		private TypeEnum mType;
		private MPPFile mFile;

		public TypeEnum Type
		{
			get { return mType; }
			set { mType = value; }
		}

		public MPPFile File
		{
			get { return mFile; }
			set { mFile = value; }
		}

		public ProgressLinesType(MPPFile mFile)
		{
			this.mFile = mFile;
			mType = TypeEnum.LEFT_TOP;
		}
	}
}
