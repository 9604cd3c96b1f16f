/*
 * Base for report page elements: each keeps a layout rectangle and draws itself at a point for a
 * page.
 */
namespace PrileFen.Reports.NewVisualReports.VisualElements
{
    using AlveTra;
    using AlveTra.PseudoDrawing;

    public abstract class VisualElement
    {
        public RectangleF Rectangle;

        protected VisualElement()
        {
        }

        public abstract void Draw(Graphics graphics, PageInfoVisualTableReport pageInfo, PointF point);
    }
}
