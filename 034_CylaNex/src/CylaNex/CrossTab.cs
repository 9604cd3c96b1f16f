/*
 * Holds the settings of a cross-tab report over a project file, on top of whatever ReportBase does
 * with that file. The settings sit in two mutable structs exposed as public fields: one for what
 * the table lists and counts, one for display switches and a date format. The constructor only
 * passes the file to the base class, so each setting keeps its type's default (null strings, false
 * flags, a zero count, enum value zero) until a caller assigns it.
 */
using ValdeTra.Mpp;

namespace CylaNex
{
    public class CrossTab : ReportBase
    {
        public rpDefinition rpbDefinition = new rpDefinition();  //  Cross Tab Definitions 
        public rpDetails rpbDetails = new rpDetails();  //  Other Definitions 

        /// <summary>
        /// The file goes straight to ReportBase; nothing here checks it for null.
        /// </summary>
        public CrossTab(MPPFile _file):base(_file)
        {
        }

        /// <summary>
        /// Because this is a struct held in a public field, its members can be set in place through
        /// rpbDefinition, but copying it to a local and editing the copy leaves the report
        /// unchanged.
        /// </summary>
        public struct rpDefinition
        {
            private string mReportName;
            private rpDurationEnum mReportDuration;
            private int mCount;
            private string mRowTable;
            private string mReportFilter;
            private string mCell;
            private bool mHilight;
            private bool mAndResourceAssignment;
            private bool mAndTaskAssignment;

            public string sReportName { get { return this.mReportName; } set { this.mReportName = value; } }
            public rpDurationEnum eReportDuration { get { return this.mReportDuration; } set { this.mReportDuration = value; } }
            /// <summary>
            /// The public name and the backing field differ: this reads and writes mCount.
            /// </summary>
            public int iReportCount { get { return this.mCount; } set { this.mCount = value; } }
            public string sRowTable { get { return this.mRowTable; } set { this.mRowTable = value; } }
            public string sReportFilter { get { return this.mReportFilter; } set { this.mReportFilter = value; } }
            public string sCell { get { return this.mCell; } set { this.mCell = value; } }
            public bool bHilight { get { return this.mHilight; } set { this.mHilight = value; } }
            public bool bAndTaskAssignment { get { return this.mAndTaskAssignment; } set { this.mAndTaskAssignment = value; } }
            public bool bAndResourceAssignment { get { return this.mAndResourceAssignment; } set { this.mAndResourceAssignment = value; } }

        }

        /// <summary>
        /// The same value-copy rule as rpDefinition applies to rpbDetails.
        /// </summary>
        public struct rpDetails
        {
            //  Detail Definitions 
            private sBoolEnum mShowSummaryTasks;
            /// <summary>
            /// Switches use sBoolEnum rather than bool, so each one defaults to that enum's zero
            /// value.
            /// </summary>
            private sBoolEnum mShowRowTotals;
            private sBoolEnum mShowColumnTotals;
            private sBoolEnum mGridLinesBetwTasks;
            private sBoolEnum mGridLinesBetwResources;
            private sBoolEnum mShowZeroValues;
            private sBoolEnum mRepeatColumns;
            private string mDateFormat;

            public sBoolEnum bShowSummaryTasks { get { return this.mShowSummaryTasks; } set { this.mShowSummaryTasks = value; } }
            public sBoolEnum bShowRowTotals { get { return this.mShowRowTotals; } set { this.mShowRowTotals = value; } }
            public sBoolEnum bShowColumnTotals { get { return this.mShowColumnTotals; } set { this.mShowColumnTotals = value; } }
            public sBoolEnum bGridLinesBetwTasks { get { return this.mGridLinesBetwTasks; } set { this.mGridLinesBetwTasks = value; } }
            public sBoolEnum bGridLinesBetwResources { get { return this.mGridLinesBetwResources; } set { this.mGridLinesBetwResources = value; } }
            public sBoolEnum bShowZeroValues { get { return this.mShowZeroValues; } set { this.mShowZeroValues = value; } }
            public sBoolEnum bRepeatColumns { get { return this.mRepeatColumns; } set { this.mRepeatColumns = value; } }
            /// <summary>
            /// Stored as given, with no format check here; null until set.
            /// </summary>
            public string sDateFormat { get { return this.mDateFormat; } set { this.mDateFormat = value; } }

        }


    }
}
