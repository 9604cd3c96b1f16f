/*
 * Splits a timeline into a grid of pages sized from the screen's measured width and height. The
 * constructor works out the grid, and Compute walks it row by row, recording for each page its
 * grid position and the container width and height left after padding and the start and finish
 * date labels. The page count comes from the grid, not from the screen's drawing, and no drawing
 * happens during Compute. PrintPage clips to the page margins and hands the page index to the
 * timeline screen's own Print.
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
using Velvario.HPV_Solo.Sources.Screens.Timeline;

namespace Velvario.HPV_Solo.Screens.Print
{
    public class TimelinePrintComputations : IDisposable
    {
        public STimeline TimelineScreen = null;
        public SizeF PageSize;
        public DateTime Start, Finish;
        public int PrintableTimelineWidth;
        public int PrintableTimelineHeight;

        public Int32 NumberOfPages { get; private set; }

        public Int32 NumberOfColumns { get; private set; }

        public Int32 NumberOfRows { get; private set; }

        public ArrayList PagesInfo = new ArrayList();

        public TimelinePrintComputations(STimeline sTimeline, SizeF pageSize, DateTime start, DateTime finish)
        {
            TimelineScreen = sTimeline;
            PageSize = pageSize;
            Start = start;
            Finish = finish;

            //variables for storing the total width and height needed for printing the whole timeline
            PrintableTimelineWidth = TimelineScreen.projectWidth + TimelineScreen.extraLeftPadding + TimelineScreen.extraRightPadding + TimelineScreen.StartDateStringWidth + TimelineScreen.FinishDateStringWidth + 10;
            PrintableTimelineHeight = TimelineScreen.projectHeight + 1;

            if (PageSize.Width != 0 && PageSize.Height != 0)
            {
                // Ceiling keeps partial pages: a 2510-wide timeline on 1000-wide pages needs 3
                // columns, and an 801-high one on 800-high pages needs 2 rows, so 6 pages. A zero
                // page dimension leaves all three counts at zero.
                NumberOfColumns = (int)Math.Ceiling(PrintableTimelineWidth / PageSize.Width);
                NumberOfRows = (int)Math.Ceiling(PrintableTimelineHeight / PageSize.Height);
                NumberOfPages = NumberOfRows * NumberOfColumns;
            }
        }

        public void Compute()
        {
            // Clears the pages of any earlier run before rebuilding the list.
            Dispose();

            using (Bitmap b = new Bitmap(1, 1))
            {
                using (Graphics g = AlveTra.PseudoDrawing.Measurement.Graphics.FromImage(b))
                {
                    TimelineScreen.PrintStart(null, new AlveTra.PrintEventArgs());
                    Rectangle MarginBounds = new Rectangle(0, 0, PageSize.Width, PageSize.Height);
                    PageSettings PS = TimelineScreen.PageSettings.GetPrinterSettings().DefaultPageSettings;

                    PrintPageEventArgs PPEA = null;
                    
                    int RowIndex = 0;
                    int ColumnIndex = 0;
                    int PageIndex = 0;
                    while (PPEA == null || PPEA.HasMorePages)
                    {
                        PageInfoTimeline pin = new PageInfoTimeline();
                        pin.PageIndex = PageIndex;
                        pin.RowIndex = RowIndex;
                        pin.ColumnIndex = ColumnIndex;
                        pin.Zoom = new Point(TimelineScreen.PageSettings.AdjustTo, TimelineScreen.PageSettings.AdjustTo);

                        //when the page is on left side.
                        if (ColumnIndex == 0)
                            pin.ContainerWidth = PageSize.Width - TimelineScreen.extraLeftPadding -
                                TimelineScreen.StartDateStringWidth - 5;
                        //page is on right side.
                        else if (ColumnIndex == (NumberOfColumns - 1))
                        {
                            //actual width - last page width
                            float remainingWidth = PrintableTimelineWidth - ((NumberOfColumns - 1) * PageSize.Width);
                            // Continuing the example, the last column keeps 2510 - 2 x 1000 = 510
                            // units, from which the right padding, the finish date label and a
                            // 5-unit gap are taken. With a single column the first-column branch
                            // wins, so only the left side is trimmed.
                            pin.ContainerWidth = remainingWidth - TimelineScreen.extraRightPadding
                                - TimelineScreen.FinishDateStringWidth - 5;
                        }
                        else
                            pin.ContainerWidth = PageSize.Width;

                        //when the page is on bottom row.
                        if (RowIndex == (NumberOfRows - 1))
                        {
                            //actual height - last page height
                            float remainingHeight = PrintableTimelineHeight - ((NumberOfRows - 1) * PageSize.Height);
                            // The bottom row gets only the leftover height, 801 - 800 = 1 in the
                            // example.
                            pin.ContainerHeight = remainingHeight;
                        }
                        else
                        {
                            pin.ContainerHeight = PageSize.Height;
                        }

                        PagesInfo.Add(pin);

                        // The event arguments only carry the continuation flag for the loop.
                        PPEA = new PrintPageEventArgs(g, MarginBounds, MarginBounds, PS, LegendType.Nothing);

                        // Stops after NumberOfPages pages. With zero pages it stops after the
                        // first page.
                        PPEA.HasMorePages = (PageIndex >= NumberOfPages - 1) ? false : true;
                        // Advances in row-major order: after the last column the next page starts
                        // at column 0 of the next row.
                        PageIndex++;
                        if (ColumnIndex == NumberOfColumns - 1)
                        {
                            ColumnIndex = 0;
                            RowIndex++;
                        }
                        else
                            ColumnIndex++;
                    }
                    // Closes the PrintStart call made before the loop.
                    TimelineScreen.PrintEnd(null, new AlveTra.PrintEventArgs());
                }
            }
        }

        public void PrintPage(PrintPageEventArgs e, Int32 index)
        {
            // Clipping is set before the index check, so even an out-of-range request leaves the
            // graphics clipped to the margins.
            e.Graphics.SetClip(e.MarginBounds);

            if (index < 0 || index >= PagesInfo.Count)
                return;

            PageInfoTimeline pin = (PageInfoTimeline)PagesInfo[index];

            // The page index goes to the screen's Print together with the margin box and the
            // AdjustTo zoom.
            TimelineScreen.Print(e.Graphics, Start, Finish, new PointF(e.MarginBounds.Location.X, e.MarginBounds.Location.Y), e.MarginBounds.Width, e.MarginBounds.Height, TimelineScreen.PageSettings.AdjustTo, index);
        }

        #region IDisposable Members

        public void Dispose()
        {
            foreach (object o in PagesInfo)
                if (o is IDisposable)
                    ((IDisposable)o).Dispose();
            PagesInfo.Clear();
        }

        #endregion
    }

    public class PageInfoTimeline : PageInfoBase, IDisposable
    {
        public float ContainerWidth;
        public float ContainerHeight;
        public int RowIndex;
        public void Dispose()
        {
        }
    }

}
