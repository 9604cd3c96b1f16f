/*
 * Places a page's slice of a grid into a report by passing the page's row and column indexes, zoom
 * and position to the grid control's Print.
 */
namespace PrileFen.Reports.NewVisualReports.VisualElements
{
    using AlveTra.PseudoDrawing;
    using CylaNex;

    public class TableElement : VisualElement
    {
        private readonly VisualTableReport m_Report;
        private readonly RGridControl m_GridControl;

        public TableElement(RGridControl gridControl, VisualTableReport report)
        {
            this.m_GridControl = gridControl;
            this.m_Report = report;
        }

        public override void Draw(Graphics graphics, PageInfoVisualTableReport pageInfo, PointF point)
        {
            // Pages run across NumberOfColumns before moving down: with 3 columns, PageIndex 7 is
            // page row 2, column 1.
            int pageRow = pageInfo.PageIndex / this.m_Report.NumberOfColumns;
            this.m_GridControl.Print(graphics, point, pageInfo.Zoom, pageInfo.GridRowsIndexes, pageInfo.GridColumnsIndexes, pageRow, pageInfo.PageIndex % this.m_Report.NumberOfColumns);
        }
    }
}
