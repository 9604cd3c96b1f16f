/*
 * Orders two auto-filter item values by their wrapped Value, using the ID-based relation
 * comparison when either side is an MPPRelation and the general type comparison otherwise.
 */
using System;

namespace ValdeTra.Mpp
{
	using IComparer = System.Collections.Generic.IComparer<object>;

	public class AFComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			try
			{
				object _x = (x as AutoFilterItemValue).Value;
				object _y = (y as AutoFilterItemValue).Value;
				if((_x is MPPRelation) || (_y is MPPRelation))
				{
					return MPPRelation.Compare(RelationTypeEnum.ID,_x,_y);
				}
				else
				{
					return MPPTypes.Compare(_x,_y);
				}
			}
			catch(Exception e)
			{
				// Any failure is rethrown as a plain Exception whose message carries this prefix.
				throw new Exception("AFComparer.Compare: " + e.Message);
			}
		}
	}
}
