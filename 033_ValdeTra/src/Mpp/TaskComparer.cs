/*
 * Two comparers that cast each argument and order Task and Resource objects by ascending ID,
 * returning 0 for equal IDs.
 */
using System;
using System.Collections.Generic;

namespace ValdeTra.Mpp
{
	/// <summary>
	/// Summary description for TaskComparer.
	/// </summary>
	public class TaskComparer:IComparer<object>
	{
		#region IComparable Members

		public int Compare(object x,object y)
		{
			Task t1=(Task)x;
			Task t2=(Task)y;
			if(t1.ID > t2.ID)
				return  1;
            else if (t1.ID < t2.ID) return -1;
            return 0;
        }

        #endregion IComparable Members
    }
    /// <summary>
    /// Orders resources the same way as IdComparer, but the class is internal and Compare is
    /// public.
    /// </summary>
    class ResourceComparer : IComparer<object>
    {
        #region IComparable Members

        public int Compare(object x, object y)
        {
            Resource t1 = (Resource)x;
            Resource t2 = (Resource)y;
            if (t1.ID > t2.ID)
                return 1;
            if (t1.ID < t2.ID) return -1;
            return 0;
        }

        #endregion IComparable Members
    }
}
