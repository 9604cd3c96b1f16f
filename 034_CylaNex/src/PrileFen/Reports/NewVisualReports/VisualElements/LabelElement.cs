/*
 * Draws a report section heading: a 32-pixel dim gray band across the clip width, with the text in
 * bold white Arial 13, inset 13 pixels and vertically centered.
 */
namespace PrileFen.Reports.NewVisualReports.VisualElements
{
    using AlveTra;
    using AlveTra.PseudoDrawing;

    public class LabelElement : VisualElement
    {
        public string Text = "";

        public LabelElement(string text)
        {
            this.Text = text;
            // The layout height matches the 32-pixel band that Draw paints.
            base.Rectangle.Height = 32f;
        }

        public override void Draw(Graphics graphics, PageInfoVisualTableReport pageInfo, PointF point)
        {
            graphics.FillRectangle(Brushes.DimGray, 0, 0, graphics.ClipBounds.Width, 0x20);
            graphics.DrawString(this.Text, new Font("Arial", 13f, FontStyle.Bold), Brushes.White, new RectangleF(13f, 0f, graphics.ClipBounds.Width, 32f), new StringFormat { LineAlignment = StringAlignment.Center }, 0, false);
        }
    }
}
