/*
 * Splits a grid-plus-timescale view into a two-dimensional layout of printed pages. For each page
 * it records which grid rows and columns the page shows, where its slice of the timescale starts
 * and how many units it spans. The constructor fixes the date range and the zoom. Compute then
 * walks the visible rows in page-height bands, and for each band walks across the page columns:
 * first through the grid columns, then through the timescale until the finish date is passed. It
 * appends legend and notes pages at the end. The static factory picks the zoom from the scaling
 * setting and runs a measuring pass, or for fit-to-pages a search over zooms, before the final
 * Compute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Support;
using ValdeTra.Support.Collections;

using ValdeTra.Mpp;

using AlveTra.Screens;
using AlveTra.Gantt_Chart;
using AlveTra.GridControl;
using AlveTra.PseudoDrawing;

namespace AlveTra
{
    /// <summary>
    /// Owns the page descriptors it builds in PagesInfo, and Dispose empties the disposable ones.
    /// The factory disposes an instance before building the next one for its final pass.
    /// </summary>
    public class GridTimescaleViewsPrintComputations : IDisposable
    {
        //the bottleneck of the multiple pages print is in the timescale computations
        //the row heights and column widths could be computed on the fly -printing an 
        //extra page when needed-

        public readonly GridControl.GridControl GridControl;
        /// <summary>
        /// Null means a grid-only print: the constructor then collapses Finish to Start, and
        /// Compute leaves every page with zero timescale columns.
        /// </summary>
        public readonly Timescale Timescale;
        /// <summary>
        /// Read, and also written, by Compute, which sets FitToZoom when PrintLegend is
        /// BothGridAndTimescale.
        /// </summary>
        public AdvancedPrintSettings AdvancedPrintSettings;
        /// <summary>
        /// Usable page area. Compute shrinks its height by the legend height while laying out rows
        /// and adds the legend height back afterwards, so the value differs during the pass.
        /// </summary>
        public SizeF PageSize;
        public DateTime Start;
        public DateTime Finish;
        /// <summary>
        /// X scales the timescale unit width and Y scales row and header heights; the grid column
        /// zoom is derived from these in Compute.
        /// </summary>
        public PseudoDrawing.Point Zoom;
        /// <summary>
        /// When true, every grid column is laid out; otherwise only the columns after the
        /// horizontal scroll position are laid out, up to SplitPosition.
        /// </summary>
        public bool AllColumnsInGrid;
        /// <summary>
        /// Width budget for the grid columns; zero or less is replaced by the page width in
        /// Compute.
        /// </summary>
        public float SplitPosition;
        /// <summary>
        /// -1 lets the unit width come from the zoom; any other value is passed to
        /// GanttUnit.GetUnitSize as a fixed unit width.
        /// </summary>
        public int SpecifiedUnitWidth = -1;


        /// <summary>
        /// Row-major list of page descriptors. Each band of rows adds at most NumberOfColumns grid
        /// or timescale pages, and a legend page and any notes pages follow at the end.
        /// </summary>
        public ArrayList PagesInfo = new ArrayList();

        /// <summary>
        /// Number of page columns across, fixed by the first band of rows. It stays zero until that
        /// band is done, which Compute uses to tell the first band from later ones.
        /// </summary>
        private int _NumberOfColumns = 0;
        /// <summary>
        /// Count of row bands, without the trailing legend and notes pages that NumberOfRows
        /// includes.
        /// </summary>
        private int _NumberOfRowsWithGrid = 0;

        /// <summary>
        /// UsefulPageSize is the printable area. AllColumnsInGrid is forced true when the print
        /// settings ask for all columns.
        /// </summary>
        public GridTimescaleViewsPrintComputations(
            GridControl.GridControl GridControl,
            bool AllColumnsInGrid,
            Timescale Timescale, 
            DateTime Start,
            DateTime Finish, 
            PseudoDrawing.Point Zoom,
            float SplitPosition,
            int SpecifiedUnitWidth,
            AdvancedPrintSettings AdvancedPrintSettings,
            SizeF UsefulPageSize)
        {
            this.PageSize = UsefulPageSize;

            this.GridControl = GridControl;
            this.AllColumnsInGrid = AllColumnsInGrid || AdvancedPrintSettings.PrintAllColumns;
            this.Timescale = Timescale;
            this.Start = Start;

            // Row heights are enlarged on the grid itself before any measuring, so later height
            // sums in Compute and GetNumberOfYPages see the enlarged rows.
            GridControl.EnlargeTheRowsToFitLargeFonts();

            // Without a timescale the date range is a single instant, so the column loop in
            // Compute stops once the grid columns are used up.
            if (Timescale==null)
                this.Finish = Start;
            else
            {
                //if the timescale exists then we need to compute
                // the start and the finish dates 
                this.Finish = Finish;


                //this is only necessary if we need to print from the timescale page setup
                // (only necessary when current screen is the GanttChart)
                if (GridControl.mFile.PageSetupTimescaleType == PageSetupTimescaleType.ForceViewTimescale)
                {
                    // Overwrites the supplied Start and Finish with the range of the visible items
                    // at this zoom.
                    GridControl.GetStartAndFinishDatesForVisibleItems(
                     out this.Start, out this.Finish, 
                     (GridControl.ScreenControlParent is SGanttChart), Timescale, 
                     Zoom, true);
                }

            }

            this.Zoom = Zoom;

            this.AdvancedPrintSettings = AdvancedPrintSettings;

            this.SplitPosition = SplitPosition;
            this.SpecifiedUnitWidth = SpecifiedUnitWidth;
        }

        /// <summary>
        /// Compute returns zero if the computation is ok
        /// -1 if a page legend reduction is needed
        /// </summary>
     
        public int Compute()
        {
            return Compute(false);
        }
        /// <summary>
        /// Fills PagesInfo and returns 0. It returns -1 only when a measuring pass with PrintLegend
        /// set to BothGridAndTimescale exceeds 10000 pages; otherwise that overflow throws
        /// PrintJobTooComplex, and a column wider than the page throws ColumnTooWideException.
        /// JustForMeasuring also skips building the notes pages.
        /// </summary>
        public int Compute(bool JustForMeasuring)
        {
            // The 1x1 bitmap only supplies a graphics context for NotesPrintComputations.
            PseudoDrawing.Bitmap bitmap = new PseudoDrawing.Bitmap(1, 1);
            PseudoDrawing.Graphics graphics = PseudoDrawing.Measurement.Graphics.FromImage(bitmap);
            // Clearing the list and resetting the column count restart the layout from empty on
            // each call.
            PagesInfo.Clear();
        

            _NumberOfColumns = 0;
            int FirstColumnWithTimescale = -1;

            //SplitPosition is the position of the GridTimescaleSplitter
            //it must be less than the final computed value
            //note that if the zoom.x is increased then also the SplitPosition must be
            //increased or the gridscreen will split before its natural position
            //

            float rowY = GridControl.TColumns.Height * Zoom.Y /100f;
            // Every band starts at rowY, the scaled header height. ZoomY is the zoom applied to
            // grid column widths: it equals Zoom.Y, except when Y is 100, X differs and
            // FitTo.Height is 1. For example, Zoom (70,100) with FitTo.Height 1 gives grid columns
            // at 70%.
            int ZoomY = Zoom.Y;
            if (Zoom.Y == 100 && Zoom.X != 100 && AdvancedPrintSettings.FitTo.Height ==1)
                ZoomY = Zoom.X;

            if (SplitPosition <= 0)
                SplitPosition = PageSize.Width;

            // With this legend type the row area loses the legend height. If the legend is taller
            // than the page, the full height is kept. The switch after the loop adds the height
            // back.
            if (AdvancedPrintSettings.PrintLegend == LegendType.BothGridAndTimescale)
            {
                AdvancedPrintSettings.FitToZoom = new PseudoDrawing.Point(ZoomY, Zoom.Y);
                float fullPageHeight = PageSize.Height;
                PageSize.Height -= AdvancedPrintSettings.GetLegendHeight(PageSize.Width, PageSize.Height, GridControl.ScreenControlParent is SGanttChart ? ScreenTypes.GanttChart : ScreenTypes.Unknown);
                if (PageSize.Height < 0)
                    PageSize.Height = fullPageHeight;
            }

            // Width of one bottom-tier timescale unit at Zoom.X; a page's TimescaleColumns is its
            // free width divided by this.
            float UnitSize = Timescale == null
                                            ? 0
                                            : GanttUnit.GetUnitSize(Timescale, GridControl.mFile.DatePattern,
                                                Zoom.X, !(SpecifiedUnitWidth == -1), SpecifiedUnitWidth);

            // Tasks and resources with notes, each kept once in the order its rows are laid out,
            // for the notes pages appended after the grid.
            ArrayList NotesTasks = new ArrayList(); //to be printed in different pages

            // Grid column indexes still to be placed: column 0, then the eligible columns in
            // order. Pages of the first band remove them as they are placed.
            ArrayList remainingColumnsIndexes = new ArrayList();
            remainingColumnsIndexes.Add(0);

            float gridWidth = GridControl.TColumns[0].Width;
            // Candidates are all columns, or the columns after the scroll position whose running
            // unscaled width stays within SplitPosition. For example, with widths 40, 100 and 120
            // and SplitPosition 200, columns 0 and 1 are taken (140), and column 2 stops the loop
            // at 260.
            for (int j = AllColumnsInGrid? 1 : GridControl.hScrollBar.Value + 1;
                AllColumnsInGrid
                    ? j < GridControl.TColumns.Count
                    : j < GridControl.TColumns.Count && gridWidth + GridControl.TColumns[j].Width <= SplitPosition;
                j++)
            {
                remainingColumnsIndexes.Add(j);

                int colWidth = GridControl.TColumns[j].Width;
                // The check uses the unscaled width, so it fires even when the zoom would have
                // shrunk the column enough to fit.
                if (colWidth > PageSize.Width)
                    throw new ColumnTooWideException();

                gridWidth += colWidth;
            }

            int I = 0, i = 0;
            int pageRow = 0;
            // Each pass of this loop builds one band of rows, that is, one row of pages.
            while (i < GridControl.TRows.Count)
            {
                I = i;

                int di = I;
                float dy = rowY;

                ArrayList indexes = new ArrayList();
                // Packs visible rows below the header until the next one would overflow; hidden
                // rows are skipped but still advance i. For example, with a header of 20, rows of
                // 30 and a page height of 100, two rows bring dy to 50 and 80, and the third (110)
                // starts the next band.
                while (dy < PageSize.Height && i < GridControl.TRows.Count)
                {
                    TRow g = GridControl.TRows[i];
                    if (g.Visible)
                    {
                        float rowHeight = g.Height * Zoom.Y / 100f; //single row height

                        // A single visible row taller than the page is placed alone in its band,
                        // so i still advances and the outer while loop progresses.
                        if (dy + rowHeight <= PageSize.Height || indexes.Count == 0)
                        {
                            dy += rowHeight;
                            di = i;
                            indexes.Add(i);

                            // Only rows placed on a page contribute notes; the Contains checks
                            // keep a task or resource seen in several rows to a single entry.
                            if (g.Tag != null)
                            {
                                if (g.Tag is Task)
                                {
                                    Task tarea = (Task) g.Tag;
                                    if (tarea.Notes != null && tarea.Notes != "" && !NotesTasks.Contains(tarea))
                                        NotesTasks.Add(tarea);
                                }
                                if (g.Tag is Resource)
                                {
                                    Resource rec = (Resource) g.Tag;
                                    if (rec.Notes != null && rec.Notes != "" && !NotesTasks.Contains(rec))
                                        NotesTasks.Add(rec);
                                }
                            }
                        }
                        else
                            break;
                    }

                    i++;
                }

                //-------------------------
                int j = 0; 

                // Each band restarts the timescale at Start, so every band's page columns cover
                // the same dates.
                DateTime StartSecondHalf = Start;

                // Each pass builds one page of the band. The first band runs until both the grid
                // columns and the date range are used up, which sets the column count; later bands
                // stop at that count.
                while (StartSecondHalf <= Finish && (_NumberOfColumns == 0 || j < _NumberOfColumns))
                {
                    PageInfoGridTimescale PrintPageInfo = new PageInfoGridTimescale();
                    // Each page gets its own copy of the band's row indexes, since disposing a
                    // page clears its lists.
                    PrintPageInfo.GridRowsIndexes = (ArrayList) indexes.Clone();

                    //this one can be a problem if it's not the fist time we are in here
                    //in the other pages that have been printed.
                    PrintPageInfo.PageIndex = PagesInfo.Count;
                    PrintPageInfo.ColumnIndex = j;
                    PrintPageInfo.LegendType = AdvancedPrintSettings.PrintLegend;


                    // The count of repeated left-hand columns is stored so that IsBlank can tell
                    // whether a page shows more than those columns.
                    if (AdvancedPrintSettings.PrintColumns)
                        PrintPageInfo.GridPrintColumnsCount =
                            AdvancedPrintSettings.PrintColumnsCount;
                    PrintPageInfo.Zoom = Zoom;

                    PrintPageInfo.TimescaleZoomX = Zoom.X;
                    // GridZoomX takes ZoomY, the grid column zoom, not Zoom.X.
                    PrintPageInfo.GridZoomX = ZoomY;
                    PrintPageInfo.UsedHeigth = dy;



                    // Only the first band decides which grid columns go on which page. Later bands
                    // copy the list from the page in the same column of the previous band, found
                    // by stepping back NumberOfColumns entries.
                    if (_NumberOfColumns == 0) //this only happens at the first row
                    {
                        gridWidth = 0;

                        if (AdvancedPrintSettings.PrintColumns)
                        {
                            PrintPageInfo.GridColumnsIndexes.Add(0);
                            // With repeated columns, each first-band page opens with column 0 and
                            // then the following candidates below the index bound x, while they
                            // fit.
                            gridWidth += GridControl.TColumns[0].Width * ZoomY / 100f;

                            remainingColumnsIndexes.Remove(0);

                            // x is an index limit, and each zero-width column met raises it by
                            // one. For example, PrintColumnsCount 3 with column 1 of width 0 lets
                            // the loop reach column 3.
                            int x = AdvancedPrintSettings.PrintColumnsCount;
                            // Sacamos el grid a las páginas y actualizamos el indice siguiente
                            for (int k = AllColumnsInGrid? 1 : GridControl.hScrollBar.Value + 1;
                                k < GridControl.TColumns.Count && k < x && 
                                gridWidth + GridControl.TColumns[k].Width * ZoomY / 100f <= PageSize.Width;
                                k++) //FIRST print and zoom parameter
                            {
                                if (GridControl.TColumns[k].Width == 0)
                                    x++;

                                gridWidth += GridControl.TColumns[k].Width * ZoomY / 100f;
                                PrintPageInfo.GridColumnsIndexes.Add(k);

                                remainingColumnsIndexes.Remove(k);
                            }
                        }

                        // Fills the rest of the page width with the next remaining columns in
                        // order, stopping at the first one that does not fit.
                        if (remainingColumnsIndexes.Count > 0)
                        {
                            int columnsNeeded = remainingColumnsIndexes.Count;

                            while (gridWidth < PageSize.Width && remainingColumnsIndexes.Count > 0)
                            {
                                float colWidth = GridControl.TColumns[(int) remainingColumnsIndexes[0]].Width *
                                                ZoomY / 100f;
                                if (gridWidth + colWidth <= PageSize.Width)
                                {
                                    PrintPageInfo.GridColumnsIndexes.Add(remainingColumnsIndexes[0]);

                                    gridWidth += colWidth;
                                    remainingColumnsIndexes.RemoveAt(0);
                                }
                                else
                                    break;
                            }

                            // Throws when this page could place none of the remaining columns.
                            if (remainingColumnsIndexes.Count == columnsNeeded)
                                throw new ColumnTooWideException();
                        }

                        // The page on which the grid columns run out is recorded as the first page
                        // column that also carries timescale.
                        if (remainingColumnsIndexes.Count == 0 && FirstColumnWithTimescale == -1)
                        {
                            FirstColumnWithTimescale = j;
                        }
                    }
                    else
                        PrintPageInfo.GridColumnsIndexes =
                            (ArrayList)((PageInfoGridTimescale)PagesInfo[PagesInfo.Count - _NumberOfColumns])
                                .GridColumnsIndexes.Clone();//just copy them from the first row
                                

                    // Width is recomputed from the page's own column list at GridZoomX, so copied
                    // pages in later bands get the same width as their first-band counterparts.
                    gridWidth = PrintPageInfo.GridColumnsWidth(GridControl.TColumns);

                    // Timescale goes on the page where the grid ends and on every page to its
                    // right; on the page where j equals FirstColumnWithTimescale, grid and
                    // timescale share the width.
                    if (Timescale != null && ( (FirstColumnWithTimescale == -1 &&
                            remainingColumnsIndexes.Count == 0) ||
                        (FirstColumnWithTimescale != -1 && j >= FirstColumnWithTimescale)))
                    //second condition => j=0 is the grid column
                    {
                        // The timescale takes whatever width the grid left, which is the whole
                        // page on pages without grid columns.
                        float timescaleWidth = PageSize.Width - gridWidth;

                        // The first timescale page of each band snaps the start to the beginning
                        // of its bottom-tier unit; later pages continue from where the previous
                        // page ended.
                        if (StartSecondHalf == Start)
                            StartSecondHalf = GanttUnit.SetStartCount(StartSecondHalf,
                                Timescale.BottomTier.Units, 0,
                                GridControl.mFile.ProjectHeader.WeekStartDay,
                                Timescale.BottomTier.Count);

                        PrintPageInfo.Start = StartSecondHalf;

                        // Whole units only. For example, 500 of free width at a unit size of 30
                        // gives 16 columns, and the next page starts 16 times the tier count of
                        // units later.
                        PrintPageInfo.TimescaleColumns = (int) (timescaleWidth / UnitSize);

                        DateTime ini = StartSecondHalf;
                        StartSecondHalf = GanttUnit.AddUnit(StartSecondHalf,
                            Timescale.BottomTier.Units,
                            Timescale.BottomTier.Count * PrintPageInfo.TimescaleColumns);

                        // On the last page of an explicit date range, the timescale zoom is
                        // stretched so that the remaining units fill the page's columns. For
                        // example, Zoom.X 100 with 20 columns and 5 remaining units gives
                        // TimescaleZoomX 400.
                        if (StartSecondHalf >= Finish && GridControl.mFile.PageSetupTimescaleType == PageSetupTimescaleType.PrintThisDateRange)
                        {
                            float totalUnits = 1 + GanttUnit.UnitsDifCount(ini, Finish,
                                                   Timescale.BottomTier.Units,
                                                   Timescale.BottomTier.Count);
                            totalUnits = Math.Max(1, totalUnits);

                            PrintPageInfo.TimescaleZoomX =
                                (int) (PrintPageInfo.Zoom.X * PrintPageInfo.TimescaleColumns / totalUnits);
                        }

                        // Moving the cursor past Finish ends the band after its first timescale
                        // page.
                        if (AdvancedPrintSettings.PrintLeftColumnOfPagesOnly)
                            StartSecondHalf = Finish.AddDays(1); // to exit the loop
                    }
                    // Grid no cabe en una pagina, Se mandan a imprimir todas las columnas
                    else
                    {
                        // Without timescale on this page, the band ends once all grid columns are
                        // placed in the first band, or in later bands at the column where the
                        // first band placed its last grid columns.
                        if ((_NumberOfColumns == 0 && remainingColumnsIndexes.Count == 0) ||
                            (_NumberOfColumns != 0 && j == FirstColumnWithTimescale))
                            StartSecondHalf = Finish.AddDays(1); // to exit the loop
                    }


                    if (AdvancedPrintSettings.PrintLegend == LegendType.BothGridAndTimescale)
                        PrintPageInfo.IncludesLegend = true;


                    if (!PagesInfo.Contains(PrintPageInfo))
                        PagesInfo.Add(PrintPageInfo);

                    // Caps the layout at 10000 pages. Only a measuring pass with the
                    // BothGridAndTimescale legend returns -1, which lets the caller retry with a
                    // different legend type; all other cases throw.
                    if (PagesInfo.Count > 10000)
                    {
                        if (PrintPageInfo.LegendType == LegendType.BothGridAndTimescale & JustForMeasuring)
                        {
                            return -1;
                        }
                        else
                            throw new PrintJobTooComplex();
                    }

                    j++;
                }

                // The first band's page count becomes the column count for all later bands and for
                // the legend and notes page positions.
                if (_NumberOfColumns == 0)
                    _NumberOfColumns = j;

                pageRow++;
                _NumberOfRowsWithGrid = pageRow;
            }


            // BothGridAndTimescale and LegendOnNewPage_Timescale_Only_Or_GridTimescaleGap each
            // append one legend page with no rows, columns or timescale.
            // LegendAlwaysInDefaultPosition appends none.
            switch (AdvancedPrintSettings.PrintLegend)
            {
                case LegendType.BothGridAndTimescale:
                    AdvancedPrintSettings.FitToZoom = new PseudoDrawing.Point(ZoomY, Zoom.Y);
                    // Adds back the legend height removed before the row loop.
                    PageSize.Height += AdvancedPrintSettings.GetLegendHeight(PageSize.Width, PageSize.Height, GridControl.ScreenControlParent is SGanttChart ? ScreenTypes.GanttChart : ScreenTypes.Unknown);

                    PageInfoGridTimescale LastPrintPageInfo = new PageInfoGridTimescale();
                    LastPrintPageInfo.PageIndex = PagesInfo.Count;
                    // ColumnIndex comes from the page's position in the row-major list. For
                    // example, with 4 columns and 13 pages already listed, the legend page gets
                    // index 13 and column 1.
                    LastPrintPageInfo.ColumnIndex = NumberOfColumns == 0 ? 0 : LastPrintPageInfo.PageIndex%NumberOfColumns;
                    LastPrintPageInfo.Zoom = Zoom;
                    LastPrintPageInfo.IncludesLegend = true;

                    PagesInfo.Add(LastPrintPageInfo);
                    break;

                case LegendType.LegendOnNewPage_Timescale_Only_Or_GridTimescaleGap:
                    LastPrintPageInfo = new PageInfoGridTimescale();
                    LastPrintPageInfo.PageIndex = PagesInfo.Count;
                    LastPrintPageInfo.ColumnIndex = NumberOfColumns == 0 ? 0 : LastPrintPageInfo.PageIndex%NumberOfColumns;
                    LastPrintPageInfo.Zoom = Zoom;
                    LastPrintPageInfo.IncludesLegend = true;

                    PagesInfo.Add(LastPrintPageInfo);
                    break;

                case LegendType.LegendAlwaysInDefaultPosition:
                    //the right value was already computed in AdvancedPrintSettings.GetUsefulAreaOfThePage()
                    break;
            }



            // Measuring passes build no notes pages, so the fit search counts only grid, timescale
            // and legend pages.
            if (AdvancedPrintSettings.PrintNotes && NotesTasks.Count > 0 && !JustForMeasuring)
            {
                NotesPrintComputations npc = 
                    new NotesPrintComputations(NotesTasks, PageSize, Zoom, graphics);

                foreach (PageInfoNotes pi in npc.PagesInfo)
                {
                    pi.PageIndex = PagesInfo.Count;
                    // Notes pages continue the row-major numbering after the legend page.
                    pi.ColumnIndex = PagesInfo.Count % _NumberOfColumns;
                    PagesInfo.Add(pi);
                }
                // Clearing the notes computation's list leaves these page objects held by
                // PagesInfo alone.
                npc.PagesInfo.Clear();
            }

            graphics.Dispose();
            bitmap.Dispose();
            return 0;
        }


        /// <summary>
        /// Total pages, legend and notes pages included.
        /// </summary>
        public int NumberOfPages
        {
            get { return PagesInfo.Count; }
        }

        public int NumberOfRows
        {
            get
            {
                // Rows of pages, rounded up: 13 pages in 4 columns give 4 rows. Zero before
                // Compute has run.
                if (_NumberOfColumns == 0)
                    return 0;
                else
                    return (PagesInfo.Count%_NumberOfColumns == 0 ? 0 : 1) + PagesInfo.Count/_NumberOfColumns;
            }
        }

        public int NumberOfRowsWithGrid
        {
            get { return _NumberOfRowsWithGrid; }
        }


        public int NumberOfColumns
        {
            get { return _NumberOfColumns; }
        }

        /// <summary>
        /// Builds and computes the layout for the current print settings. Dates come from the
        /// project's earliest start and finish date when the view's timescale is forced, and
        /// otherwise from the page setup range; the constructor may narrow them further. The
        /// scaling type picks the zoom, and the returned instance has run a full Compute.
        /// APS.PrintLegend may be changed as a side effect.
        /// </summary>
        public static GridTimescaleViewsPrintComputations GetGridTimescaleViewsPrintComputationsFor(
            AdvancedPrintSettings APS, GridControl.GridControl gridControl,
            Timescale timescale, int splitterSplitPosition, int SpecifiedUnitWidth)
        {
            PseudoDrawing.Point zoom = new PseudoDrawing.Point();
            GridTimescaleViewsPrintComputations gridTimescalePrint = null;

            MPPFile mpp = gridControl.mFile;

            //start and finish dates
            DateTime start = mpp.PageSetupTimescaleType == PageSetupTimescaleType.ForceViewTimescale
                                                                 ? mpp.EarliestStart
                                                                 : mpp.PageSetupTimescaleDateRangeStart;
            DateTime finish = mpp.PageSetupTimescaleType == PageSetupTimescaleType.ForceViewTimescale
                                                                  ? mpp.ProjectHeader.FinishDate
                                                                  : mpp.PageSetupTimescaleDateRangeFinish;


            //actual size of the page
            SizeF pageSize = PrintEngine.GetUsefulAreaOfThePage(APS.PrinterSettings.DefaultPageSettings).Size;
            
            // The page size handed on is the one after APS.PrintStart, which takes it by
            // reference.
            APS.PrintStart(ref pageSize);
            

            switch (APS.Scaling)
            {
                    #region === Default ===

                case ScalingType.Default:
                    zoom = new PseudoDrawing.Point(100, 100);

                    gridTimescalePrint = new GridTimescaleViewsPrintComputations(gridControl, false, timescale, start, finish,
                                                                   zoom, splitterSplitPosition, SpecifiedUnitWidth, APS, pageSize);
                    // A measuring pass runs first. If it returns -1 with the BothGridAndTimescale
                    // legend, the legend type is switched and a fresh instance is computed with
                    // the new setting.
                    if ( -1 == gridTimescalePrint.Compute(true) 
                        && APS.PrintLegend == LegendType.BothGridAndTimescale)
                    {
                        APS.PrintLegend = LegendType.LegendOnNewPage_Timescale_Only_Or_GridTimescaleGap;
                    }
                    gridTimescalePrint.Dispose();

                    gridTimescalePrint = new GridTimescaleViewsPrintComputations(gridControl, false, timescale, start, finish,
                                                                   zoom, splitterSplitPosition, SpecifiedUnitWidth, APS, pageSize);
                    gridTimescalePrint.Compute();
                    break;

                    #endregion

                    #region === Adjust ===

                case ScalingType.Adjust:
                    // Same two passes as Default, at the fixed percentage AdjustTo on both axes.
                    zoom = new PseudoDrawing.Point(APS.AdjustTo, APS.AdjustTo);

                    

                    gridTimescalePrint = new GridTimescaleViewsPrintComputations(gridControl, false, timescale, start, finish,
                                                                   zoom, splitterSplitPosition, SpecifiedUnitWidth, APS, pageSize);
                    if (-1 == gridTimescalePrint.Compute(true)
                        && APS.PrintLegend == LegendType.BothGridAndTimescale)
                    {
                        APS.PrintLegend = LegendType.LegendOnNewPage_Timescale_Only_Or_GridTimescaleGap;
                    }
                    gridTimescalePrint.Dispose();

                    gridTimescalePrint = new GridTimescaleViewsPrintComputations(gridControl, false, timescale, start, finish,
                                                                   zoom, splitterSplitPosition, SpecifiedUnitWidth, APS, pageSize);
                    gridTimescalePrint.Compute();
                    break;

                    #endregion

                    #region === Fit ===

                case ScalingType.Fit:

                    //actual fit problem is always about height -workdays view and vertical dragging-
                    PseudoDrawing.Point p = new PseudoDrawing.Point(-1, -1);

                    int foundZoom = 100;
                    p = new PseudoDrawing.Point(100, 100);
                    bool zoomY = true;

                    // The fit runs in two phases. First it finds the largest Y zoom from 10 to 100
                    // whose row bands fit FitTo.Height pages. Then, keeping that Y, it lowers X in
                    // steps of 2, starting two below it, until both page rows and page columns
                    // fit.
                    int searchedZoom = SearchBestY(10, 100, APS.FitTo.Height, gridControl, pageSize);
                    foundZoom = searchedZoom;

                    // In the Y phase, foundZoom is tried as Y, and the loop switches to the X
                    // phase once the rows fit or Y reaches 10. The loop also ends when foundZoom
                    // drops below 10, keeping the last tried zoom pair.
                    while (foundZoom >= 10)
                    {
                        if (zoomY)
                            p.Y = foundZoom;
                        else
                            p.X = foundZoom;

                        gridTimescalePrint = new GridTimescaleViewsPrintComputations(gridControl, false, timescale, start, finish,


                                       p, splitterSplitPosition, SpecifiedUnitWidth, APS, pageSize);
                        gridTimescalePrint.Compute(true);

                       if (!zoomY && gridTimescalePrint.NumberOfColumns <= APS.FitTo.Width
                            && gridTimescalePrint.NumberOfRows <= APS.FitTo.Height)
                                break;

                        // A separate legend page adds an extra row of pages, so it is not counted
                        // against the height limit.
                        int numRows = APS.PrintLegend != LegendType.LegendOnNewPage_Timescale_Only_Or_GridTimescaleGap
                                          ? gridTimescalePrint.NumberOfRows
                                          : gridTimescalePrint.NumberOfRows - 1;
                        if (zoomY && (numRows <= APS.FitTo.Height || foundZoom == 10))
                        {
                            zoomY = false;
                            foundZoom = searchedZoom;
                        }

                        gridTimescalePrint.Dispose();

                        // Example: if searchedZoom is 60 and it fits, the first pass switches
                        // phase, and the X phase then tries 58, 56 and so on.
                        foundZoom -= zoomY ? 1 : 2;
                    }

                    // The final layout uses the chosen zoom pair, and this time includes the notes
                    // pages.
                    gridTimescalePrint = new GridTimescaleViewsPrintComputations(gridControl, false, timescale, start, finish,
                                           p, splitterSplitPosition, SpecifiedUnitWidth, APS, pageSize);
                    gridTimescalePrint.Compute();
                    break;

                    #endregion
            }

            return gridTimescalePrint;
        }
        #region ====== Search Best Zoom ======


        /// <summary>
        /// Search the number of pages with given fit until page height/width is overpassed
        /// </summary>       
        private static int GetNumberOfYPages(int yZoom, GridControl.GridControl gridControl, SizeF pageSize)
        {
            // Estimates the number of row bands at a zoom without building pages. It starts at 1
            // and adds a page each time a visible row does not fit under the running total,
            // resetting that total to the header height.
            float rowY = gridControl.TColumns.Height * yZoom / 100f;
            float rowHeight;
            int pages = 1;
            
            foreach (TRow g in gridControl.TRows)
            {
                if (g.Visible)
                {
                    rowHeight = g.Height * yZoom / 100f;
                    if (rowY + rowHeight <= pageSize.Height)
                    {
                        rowY += rowHeight;
                    }
                    else
                    {
                        pages++;
                        rowY = gridControl.TColumns.Height * yZoom / 100f;
                    }
                }
            }
            return pages;
        }

        /// <summary>
        /// Search best Zoom when FitTo page is Selected
        /// </summary>           
        private static int SearchBestY(int lowestZoom, int biggestZoom, int fitToHeigt,
                                      GridControl.GridControl gridControl, SizeF pageSize)
        {
            int pages = 0;

            // If the largest zoom already fits, it is the answer.
            if (GetNumberOfYPages(biggestZoom, gridControl, pageSize) <= fitToHeigt)
                return biggestZoom;


            if (biggestZoom > lowestZoom)
            {
                // Bisects the zoom range. For example, 10 to 100 tries 55 first, then continues in
                // 10 to 55 or in 55 to 100, depending on the page count.
                int middleZomm = lowestZoom + (biggestZoom - lowestZoom) / 2;
                pages = GetNumberOfYPages(middleZomm, gridControl, pageSize);

                // An exact page count hands off to a linear scan upward from the midpoint.
                if (pages == fitToHeigt)
                {
                    //try to get closer to the actual zoom
                    return GetFineTunnedYZoom(middleZomm, biggestZoom, fitToHeigt,
                                             gridControl, pageSize);
                }
                if (pages > fitToHeigt)
                {
                    return SearchBestY(lowestZoom, middleZomm, fitToHeigt,
                                              gridControl, pageSize);
                }
                else
                {
                    // When the range has narrowed to adjacent values, the lower one is returned.
                    if (middleZomm == lowestZoom)
                        return lowestZoom;
                    return SearchBestY(middleZomm, biggestZoom, fitToHeigt,
                                              gridControl, pageSize);
                }
            }
            else
                return 10;
        }

        /// <summary>
        /// Find the best value for a given heigt rule
        /// </summary>            
        private static int GetFineTunnedYZoom(int lowestZoom, int biggestZoom, int fitToHeigt,
                                      GridControl.GridControl gridControl, SizeF pageSize)
        {
            // Returns the zoom just below the first one above lowestZoom that needs more than
            // fitToHeigt pages. For example, if 58 is the first to overflow after 55, it returns
            // 57; if 56 already overflows, it returns 55.
            int closerZoom = lowestZoom + 1;

            for (int i = lowestZoom + 1; i <= biggestZoom; i++)
            {
                if (GetNumberOfYPages(i, gridControl, pageSize) > fitToHeigt)
                {
                    closerZoom = i;
                    break;
                }
            }

            return closerZoom - 1;
        }



        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes each page descriptor, which empties their index lists; PagesInfo keeps the
        /// emptied entries.
        /// </summary>
        public void Dispose()
        {
            foreach (object o in PagesInfo)
                if (o is IDisposable)
                    ((IDisposable) o).Dispose();
        }

        #endregion
    }

    // each row occupies one row no matter the Rows width 
    // each column only occupies the timescale width not the grid columns width
    // the grid and the timescale can share the same page at the same time


    #region === PageInfo ===

    public abstract class PageInfoBase
    {
        /// <summary>
        /// Position in the owner's row-major page list.
        /// </summary>
        public int PageIndex;
        /// <summary>
        /// Column of the page in the page grid; column 0 pages start with the leftmost grid
        /// columns.
        /// </summary>
        public int ColumnIndex;

        /// <summary>
        /// Pages of this base class are never blank, and the setter discards its value.
        /// </summary>
        public virtual bool IsBlank
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// Debug text: the page index and the zoom on separate lines.
        /// </summary>
        public override string ToString()
        {
            return
                PageIndex + "\n" +
                 Zoom + "\n";
        }

        public PseudoDrawing.Point Zoom = new PseudoDrawing.Point(100, 100);
    }


    /// <summary>
    /// What a page shows is derived from its lists: it includes grid when it has column indexes and
    /// timescale when TimescaleColumns is positive.
    /// </summary>
    public class PageInfoGridTimescale : PageInfoBase, IDisposable
    {
        //it's not a good idea to store the screen bitmap in here because it takes a lot of space
        //and serialize won't be able to serialize it
        //storing only the indexes increases the time spent on printing

        public bool IsTimescaleBlank = false;
        /// <summary>
        /// Indexes into GridControl.TRows for this page's band, in order.
        /// </summary>
        public ArrayList GridRowsIndexes = new ArrayList();
        /// <summary>
        /// Number of columns repeated at the left of every page; IsBlank treats a page with no more
        /// columns than this as having no grid of its own.
        /// </summary>
        public int GridPrintColumnsCount = 0;
        /// <summary>
        /// Indexes into GridControl.TColumns, with column 0 first on pages that begin the grid.
        /// </summary>
        public ArrayList GridColumnsIndexes = new ArrayList();
        /// <summary>
        /// Header plus row height used by this page's band.
        /// </summary>
        public float UsedHeigth = 0;
        public DateTime Start;
        public int TimescaleColumns = 0;
        /// <summary>
        /// Zoom for the timescale units. It equals Zoom.X, except on the last page of an explicit
        /// date range, where it is stretched.
        /// </summary>
        public int TimescaleZoomX = 100;
        /// <summary>
        /// Zoom for grid column widths, used by GridColumnsWidth and GridZoom.
        /// </summary>
        public int GridZoomX = 100;
        public bool IncludesLegend = false;
        public LegendType LegendType;

        public bool IncludesGrid
        {
            get
            {
                return GridColumnsIndexes.Count > 0;
            }
        }

        public bool IncludesTimescale
        {
            get
            {
                return TimescaleColumns > 0;
            }
        }

        /// <summary>
        /// This property and LastColumnIndex throw if their list is empty, as on the legend page.
        /// </summary>
        public int LastRowIndex
        {
            get
            {
                return (int)GridRowsIndexes[GridRowsIndexes.Count - 1];
            }
        }

        public int LastColumnIndex
        {
            get
            {
                return (int)GridColumnsIndexes[GridColumnsIndexes.Count - 1];
            }
        }

        /// <summary>
        /// Sum of the listed columns' widths, scaled by GridZoomX; for example, widths 40 and 100
        /// at 50 give 70.
        /// </summary>
        public float GridColumnsWidth(GridControl.TColumnsCollection tcol)
        {
            float width = 0;
            foreach (int i in GridColumnsIndexes)
                width += tcol[i].Width * GridZoomX / 100f;
            return width;
        }
        /// <summary>
        /// Grid columns scale by GridZoomX, while rows keep the page's Y zoom.
        /// </summary>
        public PseudoDrawing.Point GridZoom
        {
           get { return new PseudoDrawing.Point(GridZoomX, Zoom.Y); }
        } 
        /// <summary>
        /// Only empties the index lists; nothing else is released.
        /// </summary>
        public void Dispose()
        {
            GridRowsIndexes.Clear();
            GridColumnsIndexes.Clear();
        }

        /// <summary>
        /// Column 0 is never blank. Other pages are blank unless they show grid columns beyond the
        /// repeated ones or a timescale, and in the timescale case IsTimescaleBlank decides. A
        /// legend page outside column 0 counts as blank. The setter ignores its value.
        /// </summary>
        public override bool IsBlank
        {
            get
            {
                if (ColumnIndex == 0)
                    return false;
                
                if (IncludesGrid && GridColumnsIndexes.Count > GridPrintColumnsCount)
                {
                    return false;
                }
                
                if (IncludesTimescale)
                {
                    return IsTimescaleBlank;
                }
                return true;
            }
            set
            {
            }
        }

        /// <summary>
        /// Debug text listing the rows, the columns, and the timescale start and width.
        /// </summary>
        public override string ToString()
        {
            string res = base.ToString() + IncludesGrid + "\n";

            res += "\nrow indexes: ";
            foreach(int index in GridRowsIndexes)
                res += index + " ";

            if (IncludesGrid)
            {
                res += "\ncolumn indexes: ";
                foreach (int index in GridColumnsIndexes)
                    res += index + " ";
                res += "\n";
            }

            res += "\n" + IncludesTimescale + "\n";
            
            if (IncludesTimescale)
                res += Start + "\n" + TimescaleColumns + "\n";

            return res;
        }
    }


    #endregion
}
