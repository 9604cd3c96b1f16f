/*
 * Contract for page-by-page printing: a run is bracketed by PrintStart and PrintEnd, pages are
 * drawn by index, blank pages are tracked per index, and layout is exposed as counts.
 */
using AlveTra.PseudoDrawing;

namespace AlveTra
{
    public interface IPrintable
    {
        void PrintStart(RectangleF UsefullPageSize);
        void PrintEnd();
        void PrintPage(PrintPageEventArgs e, int index);

        bool IsPageBlank(int index);
        void SetPageIsBlank(int index);

        bool PrintBlankPages { get; }
        bool HasDataToPrint { get; }

        void ResetPagesCounters();

        int NumberOfPages { get; }
        int NumberOfRows { get; }
        int NumberOfColumns { get; }

        PageSettings PageSettings { get; }

        string Name { get; }
    }
}
