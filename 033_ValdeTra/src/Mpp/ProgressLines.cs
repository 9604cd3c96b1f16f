using System;
using System.Collections.Generic;

namespace ValdeTra.Mpp
{
	/// <summary>
	/// The progress lines of a Gantt chart view: the current line, the recurring lines and the
	/// chosen dates, with their display settings. ProgressLineDates is built from those settings
	/// on first read; set it to null to have it built again.
	/// </summary>
	public class ProgressLines
	{
		private MPPFile mFile;
		private SortedList<object, ProgressLineDataItem> mProgressLineDates = null;

		public ProgressLinesAlwaysDisplayCurrent ProgressLinesAlwaysDisplayCurrent = new ProgressLinesAlwaysDisplayCurrent();
		public ProgressLinesRecurringIntervals ProgressLinesRecurringInterval;
		public ProgressLinesDateList ProgressLinesDateList;
		public ProgressLinesRelationTo ProgressLinesRelationTo;
		public ProgressLinesType ProgressLinesType;
		public ProgressLinesLineStyle ProgressLinesLineStyle;
		public ProgressLinesDateDisplay ProgressLinesDateDisplay;

		public ProgressLines(MPPFile file)
		{
			mFile = file;
			ProgressLinesRecurringInterval = new ProgressLinesRecurringIntervals(file);
			ProgressLinesDateList = new ProgressLinesDateList(file);
			ProgressLinesRelationTo = new ProgressLinesRelationTo(file);
			ProgressLinesType = new ProgressLinesType(file);
			ProgressLinesLineStyle = new ProgressLinesLineStyle(file);
			ProgressLinesDateDisplay = new ProgressLinesDateDisplay(file);
		}

		/// <summary>
		/// The lines to draw, latest date first: the current line, then the recurring dates and
		/// the chosen dates. A date given twice is drawn once.
		/// </summary>
		public SortedList<object, ProgressLineDataItem> ProgressLineDates
		{
			get
			{
				if (mProgressLineDates == null)
					mProgressLineDates = BuildProgressLineDates();
				return mProgressLineDates;
			}
			set { mProgressLineDates = value; }
		}

		private SortedList<object, ProgressLineDataItem> BuildProgressLineDates()
		{
			var dates = new SortedList<object, ProgressLineDataItem>(new ProgressLineComparer());
			if (ProgressLinesAlwaysDisplayCurrent.Status)
			{
				DateTime current = ProgressLinesAlwaysDisplayCurrent.Value == ProgressLinesAlwaysDisplayCurrent.ValueEnum.COMPUTER_CURRENT_DATE
					? DateTime.Today
					: mFile.ProjectHeader.StatusDate;
				if (current == DateTime.MinValue)
					current = mFile.ProjectHeader.CurrentDate;
				dates[current.Date] = new ProgressLineDataItem(current.Date, ProgressLineDataItem.ProgressLineType.CURRENT);
			}
			if (ProgressLinesRecurringInterval != null && ProgressLinesRecurringInterval.Status)
				AddDates(dates, ProgressLinesRecurringInterval.Date);
			if (ProgressLinesDateList != null && ProgressLinesDateList.Status)
				AddDates(dates, ProgressLinesDateList.List);
			return dates;
		}

		private static void AddDates(SortedList<object, ProgressLineDataItem> dates, System.Collections.IEnumerable list)
		{
			if (list == null)
				return;
			foreach (object o in list)
			{
				DateTime date = ((DateTime)o).Date;
				if (!dates.ContainsKey(date))
					dates.Add(date, new ProgressLineDataItem(date, ProgressLineDataItem.ProgressLineType.OTHER));
			}
		}
	}
}
