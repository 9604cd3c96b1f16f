using System;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Project-level properties: the summary information of the file (title, author, company ...)
    /// and the project dates and options kept in the project properties stream.
    /// </summary>
    public class ProjectHeader
    {
        public string ProjectTab = "";
        public string Subject = "";
        public string Author = "";
        public string Manager = "";
        public string Company = "";
        public string Category = "";
        public string Keywords = "";
        public string Comments = "";
        public string HyperlinkBase = "";
        public string DocumentContents = "";

        /// <summary>
        /// Name of the project calendar.
        /// </summary>
        public string Calendar = MPXCalendar.DEFAULT_BASE_CALENDAR_NAME;

        public DateTime StartDate = DateTime.Today;
        public DateTime FinishDate = DateTime.Today;
        public DateTime SavedStartDate = DateTime.MinValue;
        public DateTime SavedFinishDate = DateTime.MinValue;
        public DateTime BaselineStart = DateTime.MinValue;
        public DateTime BaselineFinish = DateTime.MinValue;
        public DateTime ActualStart = DateTime.MinValue;
        public DateTime ActualFinish = DateTime.MinValue;
        public DateTime StatusDate = DateTime.MinValue;
        public DateTime DateStatus = DateTime.MinValue;
        public DateTime CurrentDate = DateTime.Today;
        public DateTime DateCreated = DateTime.Now;
        public DateTime DateLastUpdated = DateTime.Now;
        public DateTime AgileCustomDate = DateTime.MinValue;

        /// <summary>
        /// The agile finish date is the custom date only when one was set.
        /// </summary>
        public bool IsAgileFinishDateCustom
        {
            get { return AgileCustomDate != DateTime.MinValue; }
        }

        /// <summary>
        /// First day of the week, 0 = Sunday.
        /// </summary>
        public int WeekStartDay = 0;

        /// <summary>
        /// Month the fiscal year starts in, 1 = January.
        /// </summary>
        public int FiscalYear = 1;

        public int Priority = 500;

        /// <summary>
        /// True when the project is scheduled from its start date.
        /// </summary>
        public bool StartSoon = true;

        /// <summary>
        /// True until the project summary task has been read once.
        /// </summary>
        public bool IsFirst = true;

        public bool ShowProjectSummaryTask = false;
        public bool ShowSummaryTasks = true;
        public bool IndentName = true;
        public bool ShowOutlineNumber = false;
        public bool ShowOutlineSymbol = true;

        public bool ShowExternalSuccessors = true;
        public bool ShowExternalPredecessors = true;
        public bool ShowExternaLinkForm = true;
        public bool AutoAcceptExternalChanges = false;

        /// <summary>
        /// The outline options of a task view as stored in one byte: bit 0 show summary tasks,
        /// bit 1 indent name, bit 2 show outline number, bit 3 show outline symbol.
        /// </summary>
        public byte GetSaveDataForViewOutlineOptions()
        {
            int value = 0;
            if (ShowSummaryTasks) value |= 1;
            if (IndentName) value |= 2;
            if (ShowOutlineNumber) value |= 4;
            if (ShowOutlineSymbol) value |= 8;
            return (byte)value;
        }
    }
}
