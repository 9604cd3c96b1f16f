using System;

using System.Linq;

using ValdeTra.src.mpp.Agile;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
	/// <summary>
	/// One value in a filter row. READ values are asked from the user unless their Text names a
	/// dynamic date.
	/// </summary>
	public class FilterValue
	{
		/// <summary>
		/// These numbers are fixed codes. Do not renumber them.
		/// </summary>
		public enum DataTypes { TEXT = 0, STRING = 21, ENUMERATION = 3, BOOL = 17, INT = 37, SHORT = 20, PERCENT = 5, TIME = 4, DURATION = 6, COST = 9, WORK = 8, DATE = 27, ENUM_TYPE = 29 };
		public enum ValueTypes { READ=0, VALUE = 1, FIELD =7}; //Have to Create a constant for the datatype, because For some stupid reason the Xceed Storage manageer was returnign an integer for this value.

		public string Text;
		public object Value;
		public ValueTypes ValueType;
		public DataTypes DataType;
		public bool IsDynamic => dynamicType != Lang.FilterValueType.Default;
		public bool IsInteractive => ValueType == ValueTypes.READ && dynamicType == Lang.FilterValueType.Default;
		private Lang.FilterValueType dynamicType;

		internal void SetDynamicType()
		{
			// Only READ values can be dynamic. Other types keep the Default type.
			if (this.ValueType == ValueTypes.READ)
				dynamicType = Lang.GetFilterValue(Text);
		}

		internal void SetDynamicTypeValue()
		{
			switch (dynamicType)
			{
				case Lang.FilterValueType.StartOfWeek:
					// DayOfWeek counts Sunday as 0, so weeks start on Sunday. On a Wednesday, day
					// 10, 3 is subtracted to give day 7 at midnight.
					Value = DateTime.Today.AddDays(-(int)DateTime.Today.DayOfWeek);
					break;
				case Lang.FilterValueType.EndOfWeek:
					// For the same Wednesday, 7 - 3 = 4 gives day 14 at midnight. Subtracting one
					// tick gives the last instant of Saturday, day 13, so "<=" includes all of
					// Saturday.
					Value = DateTime.Today.AddDays(7 - (int)DateTime.Today.DayOfWeek).AddTicks(-1); // Not sure why but there is another day added to the time, this makes sure it comes back to the the immediately prior date.
					break;
				case Lang.FilterValueType.StartOfMonth:
					Value = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
					break;
				case Lang.FilterValueType.EndOfMonth:
					// The first of next month minus one tick is the last instant of this month,
					// whatever its length (28 to 31 days).
					Value = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(1).AddTicks(-1);
					break;
			}
		}
	}

	/// <summary>
	/// Builds the list of choices a user can pick from for a field in this file.
	/// </summary>
	public class FilterValues
	{
		Filter mFilter;
		MPPFile mFile;
		public MPPFile file
		{
			get
			{
				return mFile;
			}
		}
		public Filter filter
		{
			get
			{
				return mFilter;
			}
		}

		public FilterValues(Filter Filter, MPPFile mppFile)
		{
			mFile = mppFile;
			mFilter = Filter;
		}


		/// <summary>
		/// Returns an empty list for data types without a fixed set of choices. Sprints are listed
		/// by title.
		/// </summary>
		public ArrayList GetList(Type mDataType, int mFieldID, ClassType mType)
		{
			ArrayList tmplist = new ArrayList();

			if (mDataType == typeof(MPPTextList))
			{
				tmplist = MPPTextList.GetList(mFieldID, mType, file);
			}
			else if (mDataType == typeof(MPPTaskType))
			{
				tmplist = MPPTaskType.GetList(file);
			}
			else if (mDataType == typeof(MPPBool))
			{
				tmplist = MPPBool.GetList(file);
			}
			else if (mDataType == typeof(Sprint)) 
			{
				tmplist = new ArrayList(file.Sprints.GetList().Select(s => s.Title).ToList());
			}
			return tmplist;
		}



	}
}
