/*
 * Orders boxed DateTime values newest first by swapping the CompareTo arguments; a non-DateTime
 * argument fails the cast.
 */
using System.Collections.Generic;

namespace ValdeTra.Mpp
{
	public class ProgressLineComparer : IComparer<object>
	{
		public int Compare(object x, object y)
        {
			System.DateTime xDate = (System.DateTime)x;
			System.DateTime yDate = (System.DateTime)y;
			return yDate.CompareTo(xDate);
		}
	}
}
