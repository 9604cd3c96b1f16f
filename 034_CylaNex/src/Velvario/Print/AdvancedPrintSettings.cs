/*
 * Holds the page-setup options for printing a view or a report: flags saying which setup controls
 * apply, plus scaling, legend, timescale, task range and header and footer text. The constructor
 * requires a view and its project file, runs ConstructReport or ConstructView according to the
 * setting type to set those flags, then copies the task field list and the legend color and width
 * from the view. Size properties return stored pixel values, scaled by AdjustTo when Scaling is
 * Adjust. UpdateFields expands &[...] placeholders in header and footer text from the project
 * header, these settings and the first task's fields.
 */
namespace Velvario.Print
{
    using ValdeTra.Mpp;
    using ValdeTra.Support.Collections;
    using System;

    public class AdvancedPrintSettings
    {
        /// <summary>
        /// Chooses which Construct method runs and how SetName names the settings.
        /// </summary>
        public SettingType Type;
        public BordersType Borders;
        public bool HasPrintButton;
        public bool HasPrintPreviewButton;
        public bool HasBorder;
        /// <summary>
        /// Replaced by the view's legend bar label color in the constructor.
        /// </summary>
        public MPPColor BarLabelsColor = MPPColor.Black;
        private int _PrintLegendTextHeight;
        public int RowsCount;
        public int CellWidth;
        public bool HasViewCalendar;
        public bool PrintNotes;
        public bool PrintColumns;
        public bool PrintAllColumns;
        public AdditionalType ShowAdditionalType;
        public TimescaleType Timescale;
        public DateTime TimescaleStart;
        public DateTime TimescaleFinish;
        public DateTime TimescaleAllStart;
        public DateTime TimescaleAllFinish;
        public bool PrintLeftColumnOfPagesOnly;
        /// <summary>
        /// Project file taken from the view; ConstructView, SetName and the field lookup in
        /// UpdateFields all read it.
        /// </summary>
        public MPPFile mFile;
        public ViewData ViewData;
        public TRType TR;
        /// <summary>
        /// First item of the printed task or resource range; together with TRFinish it gives
        /// TRCount.
        /// </summary>
        public int TRStart;
        public string Name;

        public int VSpacing
        {
            get
            {
                return this.Scale(this._VSpacing, false);
            }
        }

        public int HSpacing
        {
            get
            {
                return this.Scale(_HSpacing, true);
            }
        }

        public int BarWidth
        {
            get
            {
                return this.Scale(_BarWidth, true);
            }
        }

        public int BarHeight
        {
            get
            {
                return this.Scale(_BarHeight, false);
            }
        }

        public int InnerCellSpacing
        {
            get
            {
                return this.Scale(_InnerCellSpacing, true);
            }
        }

        /// <summary>
        /// The setter stores the unscaled value, so a value of 100 set under AdjustTo 50 reads back
        /// as 50.
        /// </summary>
        public int LabelMaxWidth
        {
            get
            {
                return this.Scale(this._LabelMaxWidth, true);
            }
            set
            {
                this._LabelMaxWidth = value;
            }
        }

        public int CellHeight
        {
            get
            {
                return this.Scale(this._CellHeight, false);
            }
            set
            {
                this._CellHeight = value;
            }
        }

        public int PrintLegendTextHeight
        {
            get
            {
                return this.Scale(this._PrintLegendTextHeight, false);
            }
            set
            {
                this._PrintLegendTextHeight = value;
            }
        }

        /// <summary>
        /// The single-argument form scales as horizontal.
        /// </summary>
        private int Scale(int value)
        {
            return this.Scale(value, true);
        }

        /// <summary>
        /// Percentage scaling with integer division when Scaling is Adjust: 95 at AdjustTo 80 gives
        /// 7600 / 100 = 76. Other scaling types return the value unchanged, and both axes scale
        /// alike.
        /// </summary>
        private int Scale(int value, bool isHorizontal)
        {
            if (this.Scaling == ScalingType.Adjust)
            {
                return ((value * this.AdjustTo) / 100);
            }
            return value;
        }

        /// <summary>
        /// The range is inclusive: TRStart 5 and TRFinish 9 give 5.
        /// </summary>
        public int TRCount
        {
            get
            {
                return ((this.TRFinish - this.TRStart) + 1);
            }
        }

        public int ColumnsCount = 3;

        public ScalingType Scaling = ScalingType.Default;

        /// <summary>
        /// The percentage Scale applies when Scaling is Adjust; 100 leaves sizes unchanged.
        /// </summary>
        public int AdjustTo = 100;

        public int FirstPageNumber = 1;

        public bool HasView = true;

        public int PrintColumnsCount = 3;

        public bool PrintBlankPages = true;

        public bool HasScaling = true;

        public bool HasScalingFitInto = true;

        public bool HasPageNumber = true;

        public bool HasNotes = true;

        public bool HasColumns = true;

        public bool HasAllColumns = true;

        public bool PrintTitle = true;

        public bool HasLegend = true;

        private int _VSpacing = 6;

        public double PrintLegendWidth = 2.0;

        public LegendType PrintLegend = LegendType.Bar;

        public bool ShowAdditional = true;

        public int PrintMonthsPerPage = 1;

        public bool HasTimescale = true;

        public ArrayList CLFields = new ArrayList();

        /// <summary>
        /// These base sizes are static and so shared by every settings object, and they have no
        /// setters, unlike the instance values behind LabelMaxWidth, CellHeight and
        /// PrintLegendTextHeight.
        /// </summary>
        private static int _BarWidth = 95;

        private static int _BarHeight = 20;

        private static int _InnerCellSpacing = 5;

        private static int _HSpacing = 15;

        private int _LabelMaxWidth = 95;

        private int _CellHeight = 20;

        /// <summary>
        /// Substituted for &amp;[Page] and &amp;[Pages] when UpdateFields runs, so set them for the
        /// page being rendered before calling it.
        /// </summary>
        public int Current_Page = 1;

        public int Total_Pages = 1;

        public int HeaderHeight = 20;

        public int FooterHeight = 20;

        public string[] _GeneralValues = new string[] { 
            "Page Number", "Total Page Count", "Project Title", "Company Name", "Manager Name", "Project Start Date", "Project Finish Date", "Project Current Date", "Project Status Date", "View Name", 
            "Report Name", "Filter Name", "Group Name", "File Name", "File Name and Path", "Last Saved Date", "System Date", "System Time", "Subject", "Author", "Keyword"
         };

        /// <summary>
        /// Placeholder names recognized between &amp;[ and ]; UpdateFields replaces each one
        /// present, and any other name is then tried as a task field title.
        /// </summary>
        public string[] _GeneralKeys = new string[] { 
            "Page", "Pages", "Project Title", "Company", "Manager", "Start Date", "Finish Date", "Current Date", "Status Date", "View", 
            "Report", "Filter", "Group name", "File", "File Name and Path", "Saved Date", "Date", "Time", "Subject", "Author", 
            "Keyword", "AsOf"
         };

        public string TRName = "";

        public int TRFinish = 0x2710;

        public bool HasTR = true;

        public string ViewName = "";

        public string ReportName = "";

        /// <summary>
        /// A missing view or project file throws a plain Exception before anything is assigned.
        /// mFile and ViewData are stored before the Construct methods run because ConstructView
        /// reads both.
        /// </summary>
        public AdvancedPrintSettings(SettingType SType, ScreenTypes mSType, ViewData View)
        {
            if (View == null)
            {
                throw new Exception("AdvancedPrintSettings: View is null");
            }
            if (View.mFile == null)
            {
                throw new Exception("AdvancedPrintSettings: View.mFile is null");
            }
            this.mFile = View.mFile;
            this.ViewData = View;
            this.Type = SType;
            switch (this.Type)
            {
                case SettingType.Report:
                    this.ConstructReport();
                    break;

                case SettingType.View:
                    this.ConstructView(mSType);
                    break;
            }
            // ArrayList.Clone makes a shallow copy, so adding or removing entries here leaves the
            // file's own list unchanged.
            this.CLFields = (ArrayList)this.mFile.TaskFields.Clone();
            // The view's legend values override the field defaults for both setting types.
            this.BarLabelsColor = View.LegendBarLabelsColor;
            this.PrintLegendWidth = View.LegendWidth;
        }

        /// <summary>
        /// Turns on the print, preview and border controls, then adjusts availability flags and
        /// legend defaults per screen type; screen types without a case keep the field defaults.
        /// </summary>
        public void ConstructView(ScreenTypes mSType)
        {
            this.HasView = true;
            this.HasPrintButton = true;
            this.HasPrintPreviewButton = true;
            this.HasBorder = true;
            if (this.mFile == null)
            {
                throw new Exception("AdvancedPrintSettings.ConstructView: mFile is null");
            }
            switch (mSType)
            {
                case ScreenTypes.WhatIfBanner:
                    this.HasScaling = false;
                    this.HasScalingFitInto = false;
                    this.HasPageNumber = false;
                    this.HasTimescale = false;
                    this.HasTR = false;
                    this.HasNotes = true;
                    this.HasLegend = false;
                    this.HasView = false;
                    this.HasViewCalendar = true;
                    this.PrintLegend = LegendType.Remaining;
                    break;

                case ScreenTypes.GanttChart:
                    this.HasScaling = true;
                    this.HasPageNumber = true;
                    this.HasTimescale = true;
                    this.HasTR = true;
                    this.HasNotes = true;
                    this.HasLegend = true;
                    this.HasColumns = true;
                    this.HasAllColumns = true;
                    // Gantt and timeline views fall back to a bar or a line legend when the view
                    // has none.
                    this.PrintLegend = (this.ViewData.LegendType == LegendType.None) ? LegendType.Bar : this.ViewData.LegendType;
                    this.PrintColumnsCount = 3;
                    this.TRName = "Tasks";
                    break;

                case ScreenTypes.Timeline:
                    this.HasScaling = true;
                    this.HasPageNumber = true;
                    this.HasTimescale = false;
                    this.HasTR = false;
                    this.HasNotes = true;
                    this.HasLegend = true;
                    this.HasColumns = false;
                    this.HasAllColumns = false;
                    this.PrintLegend = (this.ViewData.LegendType == LegendType.None) ? LegendType.Line : this.ViewData.LegendType;
                    break;

                case ScreenTypes.NetworkDiagram:
                    this.HasScaling = true;
                    this.HasScalingFitInto = false;
                    this.HasPageNumber = true;
                    this.HasTimescale = true;
                    this.HasTR = false;
                    this.HasNotes = false;
                    this.HasLegend = false;
                    this.HasColumns = false;
                    this.HasAllColumns = false;
                    break;

                case ScreenTypes.Calendar:
                    this.HasScaling = true;
                    this.HasPageNumber = true;
                    this.HasTimescale = false;
                    this.HasTR = true;
                    this.HasNotes = true;
                    this.HasLegend = false;
                    this.HasColumns = true;
                    this.HasAllColumns = false;
                    this.PrintColumnsCount = 1;
                    this.PrintLegend = LegendType.Remaining;
                    this.TRName = "Resources";
                    break;

                case ScreenTypes.ResourceSheet:
                    this.HasScaling = true;
                    this.HasPageNumber = true;
                    this.HasTimescale = true;
                    this.HasTR = false;
                    this.HasNotes = true;
                    this.HasLegend = false;
                    this.HasColumns = true;
                    this.HasAllColumns = true;
                    this.PrintBlankPages = true;
                    this.PrintLegend = LegendType.Remaining;
                    this.PrintColumnsCount = 3;
                    break;

                case ScreenTypes.Sheet:
                    this.HasScaling = true;
                    this.HasPageNumber = true;
                    this.HasTimescale = false;
                    this.HasTR = true;
                    this.HasNotes = true;
                    this.HasLegend = false;
                    this.HasColumns = true;
                    this.HasAllColumns = false;
                    this.PrintColumnsCount = 1;
                    this.PrintLegend = LegendType.Remaining;
                    this.TRName = "Tasks";
                    break;

                case ScreenTypes.ResourceUsage:
                    this.HasScaling = true;
                    this.HasPageNumber = true;
                    this.HasTimescale = true;
                    this.HasTR = false;
                    this.HasNotes = true;
                    this.HasLegend = false;
                    this.HasColumns = true;
                    this.HasAllColumns = true;
                    this.PrintLegend = LegendType.Remaining;
                    this.PrintColumnsCount = 3;
                    break;
            }
            this.ViewName = this.ViewData.Name;
            // The current and full timescale ranges both come from the project header, with an
            // unset MinValue date replaced by today.
            this.TimescaleStart = (this.mFile.ProjectHeader.StartDate == DateTime.MinValue) ? DateTime.Today : this.mFile.ProjectHeader.StartDate;
            this.TimescaleFinish = (this.mFile.ProjectHeader.FinishDate == DateTime.MinValue) ? DateTime.Today : this.mFile.ProjectHeader.FinishDate;
            this.TimescaleAllStart = (this.mFile.ProjectHeader.StartDate == DateTime.MinValue) ? DateTime.Today : this.mFile.ProjectHeader.StartDate;
            this.TimescaleAllFinish = (this.mFile.ProjectHeader.FinishDate == DateTime.MinValue) ? DateTime.Today : this.mFile.ProjectHeader.FinishDate;
            // SetName runs last because it reads the ViewName set just above.
            this.SetName();
        }

        /// <summary>
        /// Reports hide the scaling, page number, print buttons, border, legend, view and range
        /// options; all other flags keep their defaults.
        /// </summary>
        public void ConstructReport()
        {
            this.HasScaling = false;
            this.HasPageNumber = false;
            this.HasPrintButton = false;
            this.HasPrintPreviewButton = false;
            this.HasBorder = false;
            this.HasLegend = false;
            this.HasView = false;
            this.HasViewCalendar = false;
            this.HasTR = false;
            this.SetName();
        }

        /// <summary>
        /// View settings take the view name; report settings take the localized reports caption
        /// from the file's language dictionary.
        /// </summary>
        public void SetName()
        {
            if (this.Type == SettingType.View)
            {
                this.Name = this.ViewName;
            }
            else
            {
                this.Name = this.mFile.Lang.HPVDictionary["kFRMReports"].ToString();
            }
        }

        /// <summary>
        /// Expands header and footer text in two passes. First, each fixed key found as &amp;[key]
        /// is replaced everywhere with its value. Then each remaining &amp;[name] whose name
        /// matches a task field title is replaced with that field's text from the file's first
        /// task, or with an empty string when the file has no tasks.
        /// </summary>
        public string UpdateFields(string _txt, MPPFile file)
        {
            // Adjacent placeholders are split onto separate lines, and the ends are trimmed of
            // whitespace and newlines: "&[Page]&[Pages]" on page 2 of 5 ends as 2, a line break,
            // then 5.
            _txt = _txt.Replace("]&[", "]\n&[").Trim().Trim(new char[] { '\n' });
            string item = "";
            MPPFile sourceFile = file;
            for (int i = 0; i < this._GeneralKeys.Length; i++)
            {
                item = "&[" + this._GeneralKeys[i] + "]";
                // Keys not present are skipped. Replace swaps every occurrence of a present key,
                // so "&[Page] of &[Pages]" becomes "2 of 5"; the closing bracket keeps &[Page]
                // from matching inside &[Pages].
                if (_txt.IndexOf(item) < 0)
                {
                    continue;
                }
                string key = this._GeneralKeys[i];
                switch (key)
                {
                    case "Company":
                        _txt = _txt.Replace(item, sourceFile.ProjectHeader.Company);
                        continue;

                    case "Manager":
                        _txt = _txt.Replace(item, sourceFile.ProjectHeader.Manager);
                        continue;

                    case "Start Date":
                        _txt = _txt.Replace(item, sourceFile.ProjectHeader.StartDate.ToString("d"));
                        continue;

                    case "Finish Date":
                        _txt = _txt.Replace(item, sourceFile.ProjectHeader.FinishDate.ToString("d"));
                        continue;

                    case "Current Date":
                        _txt = _txt.Replace(item, DateTime.Now.ToString("d"));
                        continue;

                    case "Status Date":
                        _txt = _txt.Replace(item, sourceFile.ProjectHeader.DateStatus.ToString("d"));
                        continue;

                    case "View":
                        _txt = _txt.Replace(item, this.ViewName);
                        continue;

                    case "Report":
                        _txt = _txt.Replace(item, this.ReportName);
                        continue;

                    case "Filter":
                        // Filter and group names come from the file's active view, with a fixed
                        // message when there is none.
                        _txt = _txt.Replace(item, (sourceFile.ActiveViewData == null) ? "ActiveViewData is null" : sourceFile.ActiveViewData.Filter.Name);
                        continue;

                    case "Group name":
                        _txt = _txt.Replace(item, (sourceFile.ActiveViewData == null) ? "ActiveViewData is null" : sourceFile.ActiveViewData.Group.Name);
                        continue;

                    case "File":
                        try
                        {
                            // If reading the file name throws, a fixed message is substituted
                            // instead.
                            _txt = _txt.Replace(item, sourceFile.mFileName);
                        }
                        catch
                        {
                            _txt = _txt.Replace(item, "File name not available");
                        }
                        continue;

                    case "File Name and Path":
                        try
                        {
                            _txt = _txt.Replace(item, sourceFile.mFileName);
                        }
                        catch
                        {
                            _txt = _txt.Replace(item, "File path not available");
                        }
                        continue;

                    case "Saved Date":
                        _txt = _txt.Replace(item, "File save date not available");
                        continue;

                    case "Date":
                        {
                            // The system date is formatted through MPPDate for the source file,
                            // whereas the other dates use the short date pattern "d".
                            MPPDate replacement = new MPPDate(sourceFile, DateTime.Now);
                            _txt = _txt.Replace(item, replacement.ToString());
                            continue;
                        }
                    case "Time":
                        // "hh" is the 12-hour clock, with no AM or PM marker.
                        _txt = _txt.Replace(item, DateTime.Now.ToString("hh:mm:ss"));
                        continue;

                    case "Subject":
                        _txt = _txt.Replace(item, sourceFile.ProjectHeader.Subject);
                        continue;

                    case "Author":
                        _txt = _txt.Replace(item, sourceFile.ProjectHeader.Author);
                        continue;

                    case "Keyword":
                        _txt = _txt.Replace(item, sourceFile.ProjectHeader.Keywords);
                        continue;

                    case "Page":
                        _txt = _txt.Replace(item, this.Current_Page.ToString());
                        continue;

                    case "Pages":
                        _txt = _txt.Replace(item, this.Total_Pages.ToString());
                        continue;

                    case "Project Title":
                        _txt = _txt.Replace(item, sourceFile.ProjectHeader.ProjectTab);
                        continue;

                    case "AsOf":
                        // A localized phrase from the file's language dictionary.
                        _txt = _txt.Replace(item, sourceFile.Lang.HPVDictionary["kReports_AsOf"].ToString());
                        continue;
                }
            }
            // The second pass walks the remaining &[ markers from left to right.
            int startIndex = _txt.IndexOf("&[");
            int index = 0;
            int id = -1;
            string fieldText = "";
            // Task field placeholders read the file's first task, if it has one.
            Task task = (sourceFile.AllTasks.Count > 0) ? ((Task)sourceFile.AllTasks[0]) : null;
            while (startIndex >= 0)
            {
                int nextIndex = startIndex + 2;
                index = _txt.IndexOf("]", startIndex);
                if (index >= 0)
                {
                    item = _txt.Substring(startIndex + 2, (index - startIndex) - 2);
                    id = (this.mFile == null) ? 0 : this.mFile.Column_Titles.GetFieldIDByTitle(ClassType.Task, item);
                    // Only names that resolve to a non-negative field id are replaced; others stay
                    // in the text as written.
                    if (id >= 0)
                    {
                        fieldText = (task == null) ? "" : task.GetTaskFieldText(id, this.mFile.OptionsViewDate.Default, this.mFile.Lang);
                        _txt = _txt.Replace("&[" + item + "]", fieldText);
                        // Scanning resumes right after the inserted text, so a value that itself
                        // contains &[ is not expanded again; when nothing was replaced, scanning
                        // resumes just past the &[.
                        nextIndex = startIndex + fieldText.Length;
                    }
                }
                // The walk stops once the resume point reaches the end of the text.
                index = (nextIndex < _txt.Length) ? _txt.IndexOf("&[", nextIndex) : -1;
                startIndex = index;
            }
            return _txt;
        }
    }
}
