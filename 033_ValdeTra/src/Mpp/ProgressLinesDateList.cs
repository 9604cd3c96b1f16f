/*
 * Holds, for one MPPFile, an on/off Status flag and an ArrayList of dates; the list starts null
 * and stays null until a caller assigns one.
 */
using System;

using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
	public class ProgressLinesDateList
	{
		private ArrayList mList;
		private Boolean mStatus;
		private MPPFile mFile;

		public ArrayList List
		{
			get { return mList; }
			set { mList = value; }
		}

		public Boolean Status
		{
			get { return mStatus; }
			set { mStatus = value; }
		}

		public MPPFile File
		{
			get { return mFile; }
			set { mFile = value; }
		}

		public ProgressLinesDateList(MPPFile mFile)
		{
			this.mFile = mFile;
			mStatus = false;
			mList = null;
		}
	}
}
