/*
 * Splits a network diagram into a grid of page tiles and draws each tile later. Compute measures
 * the diagram at the print zoom and walks it row by row in steps of the usable page size. For each
 * tile it records the offset that moves the tile to the page origin and the tasks whose boxes
 * cross it, then appends legend and note pages to the same list. PrintPage takes one recorded
 * page, draws the lines and that page's tasks shifted by the offset, and adds the legend strip
 * when asked. NumberOfColumns is filled by Compute and drives NumberOfRows.
 */
using System;
using System.Linq;
using AlveTra;
using AlveTra.PseudoDrawing;
using Velvario.HPV_Solo.Screens.Network_Diagram;
using ValdeTra.Support.Collections;
using ValdeTra.Support;
using ValdeTra.Mpp;
using ValdeTra;

namespace Velvario.HPV_Solo.Screens.Print
{
    public class NetworkPrintComputations : IDisposable
    {
        public AdvancedPrintSettings AdvancedPrintSettings;
        public NetworkDiagram NetworkDiagram;
        public SizeF UsefulPageSize;
        public int NumberOfRows
        {
            get
            {
                // Ceiling of page count over columns: 7 pages in 3 columns gives 2 full rows plus
                // 1 partial row, so 3. With no columns counted yet it reports one row.
                return NumberOfColumns == 0 ? 1 : ((PagesInfo.Count % NumberOfColumns == 0 ? 0 : 1) + PagesInfo.Count / NumberOfColumns);
            }
        }

        public ArrayList PagesInfo = new ArrayList();

        public Int32 Zoom = 100;

        public Int32 NumberOfColumns = 0;

        public Int32 NumberOfRowsWithTasks = 0;

        public NetworkPrintComputations(NetworkDiagram NetworkDiagram, AdvancedPrintSettings AdvancedPrintSettings, Int32 Zoom, SizeF UsefulPageSize)
        {
            this.AdvancedPrintSettings = AdvancedPrintSettings;
            this.NetworkDiagram = NetworkDiagram;
            this.Zoom = Zoom;
            this.UsefulPageSize = UsefulPageSize;
        }

        public void Compute()
        {
            Compute(false);
        }

        public void Compute(Boolean JustForMeasuring)
        {
            using (Bitmap b = new Bitmap(1, 1))
            {
                using (Graphics g = AlveTra.PseudoDrawing.Measurement.Graphics.FromImage(b))
                {
                    PagesInfo.Clear();

                    SizeF UPS = UsefulPageSize;

                    // The zoom is changed only long enough to read the diagram's pixel size at
                    // print zoom, then the earlier settings are put back.
                    NetworkDiagram.SaveSettings();
                    NetworkDiagram.Zoom = Zoom;
                    NetworkDiagram.SizePixelsReset();
                    SizeF SizePixels = NetworkDiagram.SizePixels;
                    NetworkDiagram.RestoreSettings();
                    PointF OriginPoint = new PointF(0, 0);
                    ArrayList TasksWithNotes = new ArrayList();
                    Point UsefulZoom = new Point(Zoom, Zoom);

                    NumberOfColumns = 0;

                    switch (AdvancedPrintSettings.PrintLegend)
                    {
                        case LegendType.InAllPages:
                            // Reserves a 130-unit strip at the bottom of every page for the
                            // legend; it is given back after the loop. Example: a 2500x1000
                            // diagram on 1000x800 pages steps Y by 670, giving rows at 0 and 670
                            // and columns at 0, 1000 and 2000, so 6 pages.
                            UPS.Height -= 130;
                            break;
                    }

                    //We iterate through vertical and horizontal space.
                    for (Single Y = 0; Y < SizePixels.Height; Y += UPS.Height)
                    {
                        for (Single X = 0; X < SizePixels.Width; X += UPS.Width)
                        {
                            // Columns are counted on the first row only; later rows reuse that
                            // count.
                            if (Y == 0)
                                NumberOfColumns++;
                            RectangleF PageRectangle = new RectangleF(X, Y, UPS.Width, UPS.Height);

                            PageInfoNetwork pin = new PageInfoNetwork();
                            pin.Zoom = UsefulZoom;
                            pin.PageIndex = PagesInfo.Count;
                            pin.ColumnIndex = NumberOfColumns - 1;
                            // Negative offsets bring the tile's top-left corner to the page origin
                            // when PrintPage adds them to the margin location.
                            pin.Offset.X = -X;
                            pin.Offset.Y = -Y;

                            foreach (NetworkDiagram.NetworkTask NT in NetworkDiagram.Tasks)
                            {
                                // A task is added to every tile its box overlaps, so one task can
                                // appear on several pages; its notes are still collected once.
                                if (PageRectangle.IntersectsWith(new RectangleF(NT.PositionPixels(OriginPoint, Zoom), NT.SizePixels(Zoom))))
                                {
                                    pin.Tasks.Add(NT);
                                    if (AdvancedPrintSettings.PrintNotes)
                                        if (NT.MppTask.Notes != null && NT.MppTask.Notes != String.Empty && !TasksWithNotes.Contains(NT.MppTask))
                                            TasksWithNotes.Add(NT.MppTask);
                                }
                            }

                            pin.LegendType = AdvancedPrintSettings.PrintLegend;
                            if (AdvancedPrintSettings.PrintLegend == LegendType.InAllPages)
                            {
                                pin.IncludesLegend = true;
                            }

                            PagesInfo.Add(pin);
                            // Stops runaway paging once more than 10000 pages have been produced.
                            if (PagesInfo.Count > 10000)
                                throw new PrintJobTooComplex();
                        }
                        NumberOfRowsWithTasks++;
                    }

                    switch (AdvancedPrintSettings.PrintLegend)
                    {
                        case LegendType.InAllPages:
                            // Gives back the full page height so note pages can use it.
                            UPS.Height += 130;
                            break;
                        case LegendType.OnePageAtTheEnd:
                            {
                                PageInfoNetwork pin = new PageInfoNetwork();
                                pin.PageIndex = PagesInfo.Count;
                                // Grid position of the extra page continues from the page count,
                                // wrapping by the column count.
                                pin.ColumnIndex = (Int32)(pin.PageIndex % NumberOfColumns);
                                pin.Zoom = UsefulZoom;
                                pin.IncludesLegend = true;
                                pin.LegendType = AdvancedPrintSettings.PrintLegend;
                                PagesInfo.Add(pin);
                            }
                            break;
                        case LegendType.Nothing:
                            break;
                    }

                    // Note pages are left out when the caller only wants the page grid measured.
                    if (AdvancedPrintSettings.PrintNotes && TasksWithNotes.Count > 0 && !JustForMeasuring)
                    {
                        NotesPrintComputations NPC = new NotesPrintComputations(TasksWithNotes, UPS, UsefulZoom, g);
                        foreach (PageInfoNotes pin in NPC.PagesInfo)
                        {
                            pin.PageIndex = PagesInfo.Count;
                            pin.ColumnIndex = (Int32)(PagesInfo.Count % NumberOfColumns);
                            PagesInfo.Add(pin);
                        }
                        // Empties the notes computation's list, so the moved pages are held only
                        // here.
                        NPC.PagesInfo.Clear();
                    }
                }
            }
        }

        public void PrintPage(PrintPageEventArgs e, PageInfoNetwork pin)
        {
            PointF TopLeftCorner = e.MarginBounds.Location;
            PointF Translation = pin.Offset;
            PointF Origin = new PointF(TopLeftCorner.X + Translation.X, TopLeftCorner.Y + Translation.Y);

            // A legend-only end page skips the diagram; every other page draws all visible lines
            // and then the tasks recorded for it.
            if (pin.LegendType != LegendType.OnePageAtTheEnd || !pin.IncludesLegend)
            {
                foreach (NetworkDiagram.Line L in NetworkDiagram.Lines)
                    if (L.Visible)
                        L.Draw(e.Graphics, Origin, pin.Zoom.X, L.first.Position.X < L.last.Position.X);

                foreach (NetworkDiagram.NetworkTask T in pin.Tasks)
                    if (T.Visible)
                        T.Draw(e.Graphics, Origin, pin.Zoom.X, true);
            }

            if (pin.IncludesLegend)
            {
                Rectangle LegendRectangle = new Rectangle(e.MarginBounds.Left, e.MarginBounds.Bottom - 130, e.MarginBounds.Width, 130);
                // Filled white first so diagram content under the strip does not show through the
                // legend.
                e.Graphics.FillRectangle(Brushes.White, LegendRectangle);
                PrintUtility.DrawNetworkLegend(e.Graphics, LegendRectangle, AdvancedPrintSettings.ViewData, Global.HPPMode);
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            foreach (Object o in PagesInfo)
                if (o is IDisposable)
                    ((IDisposable)o).Dispose();
            PagesInfo.Clear();
        }

        #endregion
    }
    public class PageInfoNetwork : PageInfoBase, IDisposable
    {
        public PointF Offset;

        public override Boolean IsBlank
        {
            get
            {
                // The getter derives blankness from content and ignores what the setter stores:
                // the end legend page always counts as content, otherwise a page is blank only
                // when no task touches it.
                if (LegendType == LegendType.OnePageAtTheEnd && IncludesLegend)
                    // The page is not blank if we have a legend
                    return false;
                // In all cases, Pages are not blank if we have task in them.
                return (Tasks.Count == 0);
            }
            set
            {
                base.IsBlank = value;
            }
        }

        public void Dispose()
        {
            Tasks.Clear();
        }

        public ArrayList Tasks = new ArrayList();
        public Boolean IncludesLegend = false;
        public LegendType LegendType = LegendType.OnePageAtTheEnd;
    }
}
