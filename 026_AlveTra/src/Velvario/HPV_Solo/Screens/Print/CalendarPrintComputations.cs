/*
 * Paginates a calendar for printing in two passes. Compute runs the calendar's own Print on a 1x1
 * measuring surface and, before each page, records the calendar's PrintDate and a copy of its
 * overflows list, both of which Print moves on as it fills a page. PrintPage later writes one
 * recorded state back onto the calendar and prints again onto the real page, so pages can be
 * rendered in any order and more than once. Compute has to run before PrintPage, and both work on
 * the same calendar instance.
 */
using System;
using System.Collections.Generic;
using AlveTra;
using AlveTra.PseudoDrawing;
using Velvario.HPV_Solo.Screens.Network_Diagram;
using ValdeTra.Support.Collections;
using ValdeTra.Support;
using ValdeTra.Mpp;
using ValdeTra;
using Velvario.HPV_Solo.Screens.Calendar;

namespace Velvario.HPV_Solo.Screens.Print
{
  public class CalendarPrintComputations : IDisposable
    {
        public SizeF PageSize = new SizeF();
        public SCalendar Calendar = null;
        public DateTime Start, Finish;

        public int NumberOfPages => PagesInfo.Count;

        /// <summary>
        /// Pages stack in a single column, so the row count equals the page count.
        /// </summary>
        public int NumberOfRows => PagesInfo.Count;
        public ArrayList PagesInfo = new ArrayList();

        public int NumberOfColumns = 1;

        public CalendarPrintComputations(SCalendar Calendar, SizeF PageSize, DateTime Start, DateTime Finish)
        {
            this.Calendar = Calendar;
            this.PageSize = PageSize;
            this.Start = Start;
            this.Finish = Finish;
        }

        public void Compute()
        {
            using (Bitmap b = new Bitmap(1, 1))
            {
                using (Graphics g = AlveTra.PseudoDrawing.Measurement.Graphics.FromImage(b))
                {
                    PointF locO = new PointF(0, 0);

                    PagesInfo.Clear();
                    // Called before the first snapshot, so page one records the state this call
                    // leaves.
                    Calendar.StartPrint();
                    Boolean keepGoing = false;
                    do
                    {
                        PageInfoCalendar pin = new PageInfoCalendar();
                        pin.PrintDate = Calendar.PrintDate;
                        // The snapshot is taken before Print, which moves the state on to the next
                        // page; the clone keeps later changes to the live list out of it.
                        pin.overflows = (SortedList)Calendar.overflows.Clone();
                        pin.PageIndex = PagesInfo.Count;

                        keepGoing = Calendar.Print(g, Start, Finish, locO, PageSize.Width, PageSize.Height, 100, Calendar.PageSettings.ShowAdditional, Calendar.PageSettings.ShowAdditionalType, Calendar.PageSettings.PrintTitle, Calendar.PageSettings.PrintMonthsPerPage);

                        // The page is kept even when Print reports no more pages, so Compute
                        // always yields at least one page.
                        PagesInfo.Add(pin);
                    }
                    while (keepGoing);
                }
            }
        }

        public void PrintPage(PrintPageEventArgs e, Int32 index)
        {
            PageInfoCalendar pin = (PageInfoCalendar)PagesInfo[index];

            Calendar.PrintDate = pin.PrintDate;
            // Cloned again so this print leaves the stored snapshot unchanged and the same page
            // can be printed a second time.
            Calendar.overflows = (SortedList)pin.overflows.Clone();
            Calendar.Print(e.Graphics, Start, Finish, e.MarginBounds.Location, e.MarginBounds.Width, e.MarginBounds.Height, 100, Calendar.PageSettings.ShowAdditional, Calendar.PageSettings.ShowAdditionalType, Calendar.PageSettings.PrintTitle, Calendar.PageSettings.PrintMonthsPerPage);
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
    public class PageInfoCalendar : PageInfoBase, IDisposable
    {
        public DateTime PrintDate;
        public SortedList overflows;

        public void Dispose()
        {
            overflows.Clear();
        }

    }

}
