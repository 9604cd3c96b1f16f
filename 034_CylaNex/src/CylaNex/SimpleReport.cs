/*
 * Builds a one-level report of tasks or resources on top of an RGridControl, lays it out into
 * printed pages, and exports it. The constructor sets up landscape page settings and the RTF
 * header and footer, looks up the table named in the definition, and binds a grid to the file.
 * Every print query goes through the lazy Computations property, which refreshes the grid and
 * computes page layout once. ResetPagesCounters discards that layout so the next query recomputes
 * it. Export first copies relations, assignment schedules and notes into each grid row according
 * to Details, and ExportCSV writes title, header, row and detail lines to a stream.
 */
using System.Collections.Generic;
using System.Text;
using ValdeTra.Mpp;
using AlveTra;
using System.IO;
using AlveTra.PseudoDrawing;
using PseudoDrawing = AlveTra.PseudoDrawing;

namespace CylaNex
{
	/// <summary>
	/// Simple report listing tasks or resources
	/// </summary>
	public class SimpleReport : ReportBase , IPrintable
    {
        /// <summary>
        /// Report-level choices passed to the constructor. Definition is a public field, not a
        /// property, so callers can change its members in place. Name and Table are read only by
        /// the constructor, so later changes to them do not rename the report or switch its table.
        /// </summary>
        public struct rpDefinition
        {
            private string mReportName;
            private rpDurationEnum mReportDuration;
            private int mCount;
            private string mReportTable;
            private string mReportFilter;
            private bool mHilight;
            private bool mShowSummary;
            private bool mFilterSummary;
            private bool mShowProjectSummary;
            private bool mShowReportSummary;
            private bool mShowGrayBands;

            public string Name { get { return mReportName; } set { mReportName = value; } }
            public rpDurationEnum Period { get { return mReportDuration; } set { mReportDuration = value; } }
            public int Count { get { return mCount; } set { mCount = value; } }
            public string Table { get { return mReportTable; } set { mReportTable = value; } }
            public string Filter { get { return mReportFilter; } set { mReportFilter = value; } }
            public bool Highlight { get { return mHilight; } set { mHilight = value; } }
            public bool ShowSummaryTasks { get { return mShowSummary; } set { mShowSummary = value; } }
            public bool FilterSummaryTasks { get { return mFilterSummary; } set { mFilterSummary = value; } }
            public bool ShowProjectSummaryTask { get { return mShowProjectSummary; } set { mShowProjectSummary = value; } }
            public bool ShowReportSummary { get { return mShowReportSummary; } set { mShowReportSummary = value; } }
            public bool GrayBands { get { return mShowGrayBands; } set { mShowGrayBands = value; } }
        }

        /// <summary>
        /// Flags choosing which detail blocks CreateExportData copies into each grid row. TaskNotes
        /// decides notes for resource rows as well as task rows.
        /// </summary>
        public struct rpDetails
        {
            private bool mTaskNotes;
            private bool mTaskObjects;
            private bool mTaskPredecessors;
            private bool mTaskSuccesors;
            private bool mAssignmentsNotes;
            private bool mAssignmentsSchedule;
            private bool mAssignmentCost;
            private bool mAssignmentsWork;
            private bool mBorderAroundDetails;
            private bool mGridlinesBetwDetails;
            private bool mShowTotals ;

            public bool TaskNotes { get { return mTaskNotes; } set { mTaskNotes = value; } }
            public bool TaskObjects { get { return mTaskObjects; } set { mTaskObjects = value; } }
            public bool TaskPredecessors { get { return mTaskPredecessors; } set { mTaskPredecessors = value; } }
            public bool TaskSuccessors { get { return mTaskSuccesors; } set { mTaskSuccesors = value; } }
            public bool AssignmentNotes { get { return mAssignmentsNotes; } set { mAssignmentsNotes = value; } }
            public bool AssignmentsSchedule { get { return mAssignmentsSchedule; } set { mAssignmentsSchedule = value; } }
            public bool AssignmentCost { get { return mAssignmentCost; } set { mAssignmentCost = value; } }
            public bool AssignmentsWork { get { return mAssignmentsWork; } set { mAssignmentsWork = value; } }
            public bool BorderAroundDetails { get { return mBorderAroundDetails; } set { mBorderAroundDetails = value; } }
            public bool GridlinesBetweenDetails { get { return mGridlinesBetwDetails; } set { mGridlinesBetwDetails = value; } }
            public bool ShowTotals { get { return mShowTotals; } set { mShowTotals = value; } }
        }

        public rpDefinition Definition;
        public rpDetails Details;
        /// <summary>
        /// Cached page layout; null means it must be rebuilt. The Computations getter sets it, and
        /// ResetPagesCounters disposes and clears it.
        /// </summary>
        private SimpleReportPrintComputations _computations;

        /// <summary>
        /// When _ClassType is RClassResource, the table is looked up among resource tables; the
        /// default is Task. A new AdvancedPrintSettings is built here rather than reusing _APS,
        /// which only supplies the file for the view data.
        /// </summary>
        public SimpleReport(MPPFile _file, AdvancedPrintSettings _APS, rpDefinition _Definition, rpDetails _Details, Sort _Sort, ClassType _ClassType = ClassType.Task) : base(_file)
        {
	        ReportType = ReportTypesEnum.rtSimple;
	        ReportDest = ReportDestinationEnum.rdWeb;
	        ReportImg = ReportImageEnum.riSimpleOneLev;
		
	
	        Name = _Definition.Name;
	        ParentFile = _file;

	        // Only the center header and footer get RTF content, with &[...] placeholders for the
	        // print engine to fill; the side slots are left empty.
	        ViewData viewData = new ViewData();
	        viewData.mFile = _APS.mFile;
	        viewData.Header_RTF_Left = "";
	        viewData.Header_RTF_Center = "{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang1033{\\fonttbl{\\f0\\fswiss\\fprq2\\fcharset0 Arial;}}{\\*\\generator Riched20 5.50.30.2002;}\\viewkind4\\uc1\\pard\\qc\\f0\\fs16&[Report] &[AsOf] &[Date] \\par &[Project Title] \\par &[Manager] \\par\\par}";
	        viewData.Header_RTF_Right = "";
	        viewData.Footer_RTF_Left = "";
	        viewData.Footer_RTF_Center = "{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang1033{\\fonttbl{\\f0\\fswiss\\fprq2\\fcharset0 Arial;}}{\\*\\generator Riched20 5.50.30.2002;}\\viewkind4\\uc1\\pard\\qc\\f0\\fs16 Page &[Page] \\par}";
	        viewData.Footer_RTF_Right = "";
	
	        PageSettings = new AdvancedPrintSettings(SettingType.Report, ScreenTypes.Calendar, viewData);
	        PageSettings.ReportName = Name;
	        PageSettings.ViewName = Name;

	        PageSettings.HasBorder = true;
	        PageSettings.HasTimescale =  false;
	        PageSettings.HasPrintButton = true;
	        PageSettings.HasPrintPreviewButton = true;
	        PageSettings.HasScaling = true;
	        PageSettings.HasScalingFitInto = false;
	        PageSettings.Borders = BordersType.EveryPage;
	
	
	        // Landscape is set only when printer settings exist; without a printer the page keeps
	        // its default orientation.
	        if (PageSettings.GetPrinterSettings() != null)
	            PageSettings.GetPrinterSettings().DefaultPageSettings.Landscape = true;

	        // The view data is linked back to PageSettings only after the settings have been fully
	        // configured.
	        viewData.AdvancedPrintSettings = PageSettings;

	        Definition = _Definition;
	        Details = _Details;
	        Sort = _Sort;
	        ReportClassType = _ClassType;

	        // With no printer settings, AvailablePageSize keeps whatever value it already had
	        // until PrintStart supplies a size.
	        if (PageSettings.GetPrinterSettings() != null)
	            AvailablePageSize = PrintEngine.GetUsefulAreaOfThePage(PageSettings.GetPrinterSettings().DefaultPageSettings).Size;

	        mGrid = new RGridControl();
	
	
	        mTable = GetTableByName(Definition.Table, _ClassType == ClassType.RClassResource);

	        mGrid.Init(ParentFile, this);

            // The comparison is exact and case-sensitive, so only a table named exactly "Risk
            // Report Table" turns customization off.
            CanBeCustomized = !(mTable.Name == "Risk Report Table");
        }

        /// <summary>
        /// Replaces the grid with a fresh one bound to ParentFile. It does not clear _computations,
        /// so any cached layout stays until ResetPagesCounters runs.
        /// </summary>
        public void Init()
        {
            mGrid = new RGridControl();
            mGrid.Init(ParentFile, this);
        }

        /// <summary>
        /// NumberOfColumns, NumberOfRows, HasDataToPrint, NumberOfPages, PrintPage and the
        /// blank-page methods all read this property, so the first of them to run triggers the grid
        /// refresh and layout computation. Later calls reuse the cached result.
        /// </summary>
        public SimpleReportPrintComputations Computations
        {
	        get
		        {
			
			

			        if (mGrid == null) 
			        {
				        mGrid = new RGridControl();
				        mGrid.Init(ParentFile, this);
			        }
			
			        if (_computations == null)
				        {
				

					        // The grid is refreshed before measuring so the layout reflects its
					        // current rows and columns.
					        mGrid.RefreshGrid();
				

					        // Zoom is 100% on both axes unless scaling is Adjust, in which case
					        // AdjustTo is used for both; for example, AdjustTo 80 gives (80, 80).
					        Point Zoom = new Point(100, 100);
					        if (PageSettings.Scaling == ScalingType.Adjust)
						        Zoom = new Point(PageSettings.AdjustTo, PageSettings.AdjustTo);

					        // PrintStart takes the size by ref and may change it, so the
					        // computations receive the adjusted size.
					        PageSettings.PrintStart(ref AvailablePageSize);
					        _computations = new SimpleReportPrintComputations( this, Zoom , PageSettings, AvailablePageSize);

					        // Compute(false) is the print path; ExportCSV calls Compute(true) on
					        // the same object.
					        _computations.Compute(false);
				        }

			        return _computations;
		        }
        }

        // implements IPrintable's functions
        public void PrintStart(AlveTra.RectangleF UsefullPageSize)
        {
	        // Drops any earlier layout so the new page size is used when the layout is rebuilt.
	        ResetPagesCounters();
	        AvailablePageSize = UsefullPageSize.Size;
	        PageSettings.ReportName = Name;
	        // Reading the property forces the layout to be computed now; the local is not read
	        // again.
	        SimpleReportPrintComputations T_Comp = Computations;	// Computations required here
        }

        public void PrintEnd()
        {
	        // Discards the layout after printing, so the next query builds it again.
	        ResetPagesCounters();
        }

        public int NumberOfColumns
        {
	        get
		        {
		        return Computations.NumberOfColumns;
		        }
        }

        public bool HasDataToPrint 
        {
	        get
		        {
		        // True only when the computed layout has at least one row.
		        return Computations.NumberOfRows > 0;
		        }
        }

        public int NumberOfRows
        {
	        get
		        {
		        return Computations.NumberOfRows;
		        }
        }

        /// <summary>
        /// Does nothing when no layout is cached. Otherwise it disposes the layout and marks the
        /// grid NeedsRefresh so the next RefreshGrid in Computations redoes its work.
        /// </summary>
        public void ResetPagesCounters()
        {
	        if (_computations != null)
		        {

		        _computations.Dispose();
		        _computations = null;
		        mGrid.NeedsRefresh = true;		// forces refreshing again. (in order to perform some internal computations again)
		        }
        }

        public  bool PrintBlankPages 
        { 
	        get
		        {
		        // Pages flagged blank are never printed, whatever their index.
		        return false;
		        }
        }

        /// <summary>
        /// Prints the page and draws it on a previously given Graphics object
        /// </summary>
        public void PrintPage(PrintPageEventArgs e, int index)
        {
	        // The page settings draw their part first, using the same page index, before the grid
	        // draws at the margin origin.
	        PageSettings.PrintPage(ref e, this, index);
	        PageInfoSimpleReport Info = (PageInfoSimpleReport) Computations.PagesInfo[index];

	        // Pages are numbered row-major across page columns. With 3 page columns, index 7
	        // prints row band 7/3 = 2 and column band 7%3 = 1.
	        mGrid.Print(e.Graphics, e.MarginBounds.Location, Info.Zoom, Info.GridRowsIndexes, Info.GridColumnsIndexes, index / NumberOfColumns, index % NumberOfColumns); 
        }

        /// <summary>
        /// The blank flag lives in the cached page info, so flags set by SetPageIsBlank are lost
        /// when ResetPagesCounters discards the layout.
        /// </summary>
        public bool IsPageBlank(int index)
        {
	        return ((PageInfoBase)Computations.PagesInfo[index]).IsBlank;
        }

        public void SetPageIsBlank(int index)
        {
	        ((PageInfoBase)Computations.PagesInfo[index]).IsBlank = true;
        }

        PageSettings IPrintable.PageSettings
        {
	        get 
		        {
		        // IPrintable callers see the printer's default page settings, not the
		        // AdvancedPrintSettings object held in PageSettings.
		        return PageSettings.GetPrinterSettings().DefaultPageSettings;
		        }
        }
        // end Print

        public int NumberOfPages
        {
	        get 
		        {
		        return Computations.NumberOfPages;
		        }
        }

        /// <summary>
        /// Fills the export details of the grid rows
        /// </summary>
        private void CreateExportData()
        {
            // Rows with a null Tag are skipped. Task rows get predecessors, successors, assignment
            // schedules and notes, while Resource rows get only schedules and notes. Each enabled
            // block replaces the row's previous list with a new one.
            foreach (RRow R in mGrid.TRows)
	        {
		        if (R.Tag != null)
		        {

			        if (R.Tag is Task) 
			        {
				        Task T = (Task)R.Tag;

				        // The count plus one is stored, or 0 when the flag is off or the list is
				        // empty or null; for example, 2 predecessors give 3. Only the comparison
				        // with 0 below uses it.
				        int T_P = (Details.TaskPredecessors && T.Predecessors != null && T.Predecessors.Count > 0) ? (T.Predecessors.Count + 1) : 0;
				        int T_S = (Details.TaskSuccessors && T.Successors != null && T.Successors.Count > 0) ? (T.Successors.Count + 1) : 0;

				        if (T_P > 0)
				        {
					        R._RepSuccessors.Clear();
					        // The second constructor argument is true for the predecessor list and
					        // false for the successor list.
					        R._RepPredecessors = new RepRelationsList(R, true);

					        for (int i = 0; i < T.Predecessors.Count; i++)
						        R._RepPredecessors.Add(new RepRelation(R, T.Predecessors[i]));
				        }

				        if (T_S > 0)
				        {
					        R._RepSuccessors.Clear();
					        R._RepSuccessors = new RepRelationsList(R, false);

					        for (int i = 0; i < T.Successors.Count; i++)
						        R._RepSuccessors.Add(new RepRelation(R, T.Successors[i]));
				        }

				        // Assignment Schedules
				        if (Details.AssignmentsSchedule && T.ResourceAssignments != null && T.ResourceAssignments.Count > 0)
				        {
					        R._RepSchedules.Clear();
					        R._RepSchedules = new RepSchedulesList(R, true);

					        // Fields in order: ID, name, units, work, delay, start and finish.
					        // Work and delay use Global.lang, dates use the grid's DatePattern,
					        // and a null delay becomes an empty string.
					        string[] info = new string[7];
					        for (int i = 0; i < T.ResourceAssignments.Count; i++)
						        {
						        ResourceAssignment A = (ResourceAssignment)T.ResourceAssignments[i];

                                // Task assignments with no resource add no schedule line.
                                if (A.Resource != null)
						        {				
							        info[0] = A.Resource.ID.ToString();
							        info[1] = A.ResourceName;
							        info[2] = A.Units.ToString();
							        info[3] = A.Work.ToString(Global.lang );
							        info[4] = A.Delay != null ? A.Delay.ToString(Global.lang ) : "";
							        info[5] = A.Start.ToString(R.ParentGrid.DatePattern);
							        info[6] = A.Finish.ToString(R.ParentGrid.DatePattern);

							        R._RepSchedules.Add(new RepSchedule(R, info));
						        }
                                    }
				        }

				        // Task Notes
				        if (Details.TaskNotes && T.Notes != null && T.NotesText != "")
					        R._Notes = T.NotesText;
			        }

			        // Unlike the task branch, every assignment is included here, identified by its
			        // task's VisibleID and name.
			        if (R.Tag is Resource) 
			        {
				        Resource T = (Resource)R.Tag;

				        if (Details.AssignmentsSchedule && T.ResourceAssignments != null && T.ResourceAssignments.Count > 0)
				        {
					        R._RepSchedules.Clear();
					        R._RepSchedules = new RepSchedulesList(R, false);

					        string[] info = new string[7];
					        for (int i = 0; i < T.ResourceAssignments.Count; i++)
						        {
						        ResourceAssignment A = (ResourceAssignment)T.ResourceAssignments[i];
						        info[0] = A.Task.VisibleID.ToString();
						        info[1] = A.TaskName; 
						        info[2] = A.Units.ToString();
						        info[3] = A.Work.ToString(Global.lang);
						        info[4] = A.Delay != null ? A.Delay.ToString(Global.lang) : "";
						        info[5] = A.Start.ToString(R.ParentGrid.DatePattern);
						        info[6] = A.Finish.ToString(R.ParentGrid.DatePattern);

						        R._RepSchedules.Add(new RepSchedule(R, info));
					        }
				        }

				        // Resource Notes
				        if (Details.TaskNotes && T.Notes != null && T.NotesText != "")
					        R._Notes = T.NotesText;
			        }
		        }
	        }
        }

        /// <summary>
        /// The detail lists must be filled before the base export runs.
        /// </summary>
        public override void Export(string FileName, System.IO.Stream stream)
        {
	        CreateExportData ();
	        base.Export  ( FileName, stream);
        }

        public override bool CanExportCSV 
        { 
	        get 
		        {
		        return true;
		        }
        }

        /// <summary>
        /// The refresh and a Compute(true) run first so the grid rows are current. NeedsRefresh is
        /// set again afterwards so the next print refreshes. If no layout is cached, the
        /// Computations getter first builds one with Compute(false).
        /// </summary>
        public override void ExportCSV(System.IO.Stream stream)
        {
            mGrid.NeedsRefresh = true;	// forces refreshing again. (in order to perform some internal computations again)
            mGrid.RefreshGrid();
            Computations.Compute(true);
            mGrid.NeedsRefresh = true;	// forces refreshing again. (in order to perform some internal computations again)

            // The final true leaves the caller's stream open when this writer is disposed; text is
            // written as UTF-8.
            StreamWriter fStream = new StreamWriter(stream, Encoding.UTF8, 1024, true);
	        string Rga;
            string sep = CommaInternational;
	        string two = "";
            // Repeats the separator half the column count, rounded down, on each side of the
            // title; for example, 7 columns give 3 separators before and 3 after.
            for (int i = 0; i < mGrid.TColumns.Count / 2; i++) // pads the title lines to half the column count
		        two += sep; 

	        Rga = two + CEscape(Definition.Name + " " + KeyAsOf + " " + GetMPPCurrentDate()) + two;
	        fStream.WriteLine(Rga);

	        Rga = two + CEscape(mGrid.mFile.ProjectHeader.ProjectTab) + two;
	        fStream.WriteLine(Rga);
	        fStream.WriteLine("");	// Empty Line

	        // The first column starts the line and the rest are appended with separators. An empty
	        // column title is written as "(Indicators)".
	        for (int i = 0; i<mGrid.TColumns.Count; i++ )
		        {
		        if (i == 0)
		        {
			        Rga = "";
			        Rga = mGrid.TColumns[i].ToString() == "" ? "(Indicators)" : mGrid.TColumns[i].ToString();
		        }
		        else
			        Rga = Rga + sep + (mGrid.TColumns[i].ToString() == "" ? "(Indicators)" : mGrid.TColumns[i].ToString());
	        }

	        fStream.WriteLine(Rga);

	        // Each escaped cell starts with a quote, so Rga is never empty after the first cell.
	        // Every later cell, even an empty one, is therefore preceded by a separator.
	        foreach (RRow R in mGrid.TRows)
		        {
		        Rga = "";
		        foreach (RCell Cell in (List<object>) R.Cells)
			        {
			        if (Rga != "")
				        Rga = Rga + sep;

			        Rga = Rga + CEscape(Cell.Text); // usato per permettere la scrittura dei caratteri separatori all' interno del valore del campo
			        }
		        fStream.WriteLine(Rga);

		        // Detail lines follow their row and start with a separator, which shifts them one
		        // column right. For each block, the list's own sID, sName and other values are
		        // written first, then one line per entry.
		        if ((R.Tag != null))
		        {
			        if (R.Tag is Task)
			        {
				        // Predecessors
				        if (R._RepPredecessors != null && R._RepPredecessors.Count > 0)
					        {
					        // The ID is written unquoted, while the text fields go through
					        // CEscape.
					        Rga = sep +  R._RepPredecessors.sID + sep + CEscape(R._RepPredecessors.sName) + sep + CEscape(R._RepPredecessors.sType) + sep + CEscape(R._RepPredecessors.sLag);
					        fStream.WriteLine(Rga);

					        foreach (RepRelation A in R._RepPredecessors)
						        {
						        Rga = sep + A.sID + sep + CEscape(A.sName) + sep + CEscape(A.sType) + sep + CEscape(A.sLag);
						        fStream.WriteLine(Rga);
						        }
					        }

				        // Succcessors
				        if (R._RepSuccessors != null && R._RepSuccessors.Count > 0)
					        {
                            Rga = sep + R._RepSuccessors.sID + sep + CEscape(R._RepSuccessors.sName) + sep + CEscape(R._RepSuccessors.sType) + sep + CEscape(R._RepSuccessors.sLag);
					        fStream.WriteLine(Rga);

					        foreach (RepRelation A in R._RepSuccessors)
						        {
                                Rga = sep + A.sID + sep + CEscape(A.sName) + sep + CEscape(A.sType) + sep + CEscape(A.sLag);
						        fStream.WriteLine(Rga);
						        }
					        }

				        // Assignment Schedules
				        if ((R._RepSchedules != null) && R._RepSchedules.Count > 0)
					        {
					        Rga = sep + R._RepSchedules.sID + sep + CEscape(R._RepSchedules.sName) + sep + CEscape(R._RepSchedules.sUnits) + sep + CEscape(R._RepSchedules.sWork) + sep + CEscape(R._RepSchedules.sStart) + sep + CEscape(R._RepSchedules.sFinish);
					        fStream.WriteLine(Rga);

					        foreach (RepSchedule A in R._RepSchedules)
						        {
						        Rga = sep + A.sID + sep + CEscape(A.sName) + sep + CEscape(A.sUnits) + sep + CEscape(A.sWork) + sep + CEscape(A.sStart) + sep + CEscape(A.sFinish);
						        fStream.WriteLine(Rga);
						        }
					        }


				        //Notes
				        if (R._Notes != null && R._Notes.Length > 0)
					        {
					        // The "Notes" label line carries three trailing separators, and the
					        // note text follows on its own line in the second column.
					        Rga = sep + "Notes" + sep + sep + sep;
					        fStream.WriteLine(Rga);

					        Rga = sep + CEscape(R._Notes);
					        fStream.WriteLine(Rga);
					        }
			        }

			        // Resource rows carry only schedules and notes, matching what CreateExportData
			        // fills for them.
			        if (R.Tag is Resource)
			        {

				        // Assignment Schedules
				        if ((R._RepSchedules != null) && R._RepSchedules.Count > 0)
					        {
					        Rga = sep + R._RepSchedules.sID + sep + CEscape(R._RepSchedules.sName) + sep + CEscape(R._RepSchedules.sUnits) + sep + CEscape(R._RepSchedules.sWork) + sep + CEscape(R._RepSchedules.sStart) + sep + CEscape(R._RepSchedules.sFinish);
					        fStream.WriteLine(Rga);

					        foreach (RepSchedule A in R._RepSchedules)
						        {
						        Rga = sep + A.sID + sep + CEscape(A.sName) + sep + CEscape(A.sUnits) + sep + CEscape(A.sWork) + sep + CEscape(A.sStart) + sep + CEscape(A.sFinish);
						        fStream.WriteLine(Rga);
						        }
					        }


				        //Notes
				        if (R._Notes != null && R._Notes.Length > 0)
					        {
					        Rga = sep + "Notes" + sep + sep + sep;
					        fStream.WriteLine(Rga);

					        Rga = sep + CEscape(R._Notes);
					        fStream.WriteLine(Rga);
					        }
			        }
		        }

		        }

	        // Disposing flushes the buffered text; the underlying stream stays open because of the
	        // leaveOpen argument.
	        fStream.Dispose();
        }

        /// <summary>
        /// Wraps the value in double quotes so separators inside it stay in one field; quotes
        /// already in the value are doubled.
        /// </summary>
        public string CEscape(string _input)
        {
	        // Null is treated as empty, giving a pair of quotes. For example, a"b becomes "a""b"
	        // with the surrounding quotes.
	        return "\"" + (_input ?? "").Replace("\"", "\"\"") + "\"";
        }

        public override bool CanExportXML 
        { 
	        get
		        {
		        return true;
		        }
        }
        /// <summary>
        /// Appends the text followed by a newline to the box.
        /// </summary>
        private void WriteRTF(RichTextBox rtfBox, string Text, PseudoDrawing.Font fTextFont)
        {
            int I_Len = rtfBox.Rtf.Length;
            rtfBox.AppendText(Text + "\n");
            int I_Len2 = rtfBox.Rtf.Length;
        }

	        public override bool CanExportRTF 
	        { 
		        get
			        {
			        return true;
			        }
		        }

	        }
	        }
