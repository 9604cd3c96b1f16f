using System.Collections.Generic;

namespace ValdeTra.Mpp
{
	/// <summary>
	/// The columns related to an auto-filtered column, offered as extra filter values.
	/// </summary>
	public class ColumnRelationList
	{
		private readonly List<ColumnRelationListValue> mValues = new List<ColumnRelationListValue>();

		public void Add(ColumnRelationListValue value)
		{
			mValues.Add(value);
		}

		public int Count
		{
			get { return mValues.Count; }
		}

		public List<ColumnRelationListValue> Values
		{
			get { return mValues; }
		}
	}
}
