/*
 * Paginates a resource graph by dry-running its Print on a measurement surface and keeping, for
 * each page, the drawing state Print uses up: the previous line and the unit's three dates.
 * PrintPage writes one saved state back into the graph, clips to the margins and prints again, so
 * any page can be reproduced on its own. Pages run side by side in a single row, so the column
 * count is the page count.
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
using Velvario.HPV_Solo.Screens.Resource_Graph;

namespace Velvario.HPV_Solo.Screens.Print
{
    public class ResourceGraphPrintComputations : IDisposable
    {
        public SResourceGraph RGraph = null;
        public SizeF PageSize;
        public DateTime Start, Finish;

        public Int32 NumberOfPages => PagesInfo.Count;
        public ArrayList PagesInfo = new ArrayList();

        public Int32 NumberOfColumns => PagesInfo.Count;

        public Int32 NumberOfRows => 1;

        public ResourceGraphPrintComputations(SResourceGraph RGraph, SizeF PageSize, DateTime Start, DateTime Finish)
        {
            this.RGraph = RGraph;
            this.PageSize = PageSize;
            this.Start = Start;
            this.Finish = Finish;
        }

        public void Compute()
        {
            // Drops pages from an earlier run so indexes start again at zero.
            Dispose();

            using (Graphics g = AlveTra.PseudoDrawing.Measurement.Graphics)
            {
                RGraph.PrintStart(null, new AlveTra.PrintEventArgs());
                // Header and footer heights are zeroed so the measured pages use the full page
                // size.
                RGraph.PrintData.HeaderHeight = RGraph.PrintData.FooterHeight = 0;
                Rectangle MarginBounds = new Rectangle(0, 0, PageSize.Width, PageSize.Height);
                PageSettings PS = RGraph.PageSettings.GetPrinterSettings().DefaultPageSettings;


                PrintPageEventArgs PPEA = null;
                // Loops until Print reports no further pages; the null check forces the first
                // pass, so there is always at least one page.
                while (PPEA == null || PPEA.HasMorePages)
                {
                    PageInfoResourceGraph pin = new PageInfoResourceGraph();
                    pin.ColumnIndex = pin.PageIndex = PagesInfo.Count;
                    pin.Zoom = new Point(RGraph.PageSettings.AdjustTo, RGraph.PageSettings.AdjustTo);

                    // Saved before Print runs, since Print moves these values on for the next
                    // page.
                    pin.prevLine = RGraph.resGraph.prevLine;
                    pin.unit_pDate = RGraph.resGraph.unit.pDate;
                    pin.unit_pDateBottom = RGraph.resGraph.unit.pDateBottom;
                    pin.unit_pDateTop = RGraph.resGraph.unit.pDateTop;

                    PagesInfo.Add(pin);

                    PPEA = new PrintPageEventArgs(g, MarginBounds, MarginBounds, PS, LegendType.Nothing);
                    // Print also reports through _IsBlank whether the page it just laid out is
                    // empty.
                    PPEA.HasMorePages = RGraph.resGraph.Print(PPEA.Graphics, Start, Finish, PPEA.MarginBounds.Location, PPEA.MarginBounds.Width, PPEA.MarginBounds.Height, RGraph.PageSettings.AdjustTo, out pin._IsBlank);
                }
                RGraph.PrintEnd(null, new AlveTra.PrintEventArgs());
            }
        }

        public void PrintPage(PrintPageEventArgs e, Int32 index)
        {
            // Out-of-range indexes print nothing instead of throwing.
            if (index < 0 || index >= PagesInfo.Count)
                return;

            PageInfoResourceGraph pin = (PageInfoResourceGraph)PagesInfo[index];

            RGraph.resGraph.prevLine = pin.prevLine;
            RGraph.resGraph.unit.pDate = pin.unit_pDate;
            RGraph.resGraph.unit.pDateBottom = pin.unit_pDateBottom;
            RGraph.resGraph.unit.pDateTop = pin.unit_pDateTop;

             e.Graphics.SetClip(e.MarginBounds);

            // Reprinting refreshes the page's blank flag from the real output.
            RGraph.resGraph.Print(e.Graphics, Start, Finish, e.MarginBounds.Location, e.MarginBounds.Width, e.MarginBounds.Height, RGraph.PageSettings.AdjustTo, out pin._IsBlank);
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
    public class PageInfoResourceGraph : PageInfoBase, IDisposable
    {
        public int prevLine;
        public DateTime unit_pDate;
        public DateTime unit_pDateBottom;
        public DateTime unit_pDateTop;

        public override bool IsBlank { get => _IsBlank; set => _IsBlank = value; }

        public void Dispose()
        {
        }

        public Boolean _IsBlank = false;
    }
}
