/*
 * Static helpers draw borders as plain rectangles on a Graphics surface, whatever border style is
 * passed, and hand reversible-line drawing to a settable static callback.
 */
using System;

namespace AlveTra.PseudoDrawing
{
    public class ControlPaint
    {
        /// <summary>
        /// Draws the outline in light gray.
        /// </summary>
        static public void DrawBorder(Graphics graphics, Rectangle rectangle, Color color, ButtonBorderStyle buttonBorderStyle)
        {
            // stubbed out for PCL port
            graphics.DrawRectangle(new Pen(Color.LightGray), rectangle);
        }

        static public void DrawBorder(Pen pen, Graphics graphics, RectangleF rectangle, Color color, ButtonBorderStyle buttonBorderStyle)
        {
            // stubbed out for PCL port
            graphics.DrawRectangle(pen, rectangle);
        }

        /// <summary>
        /// The rectangle is drawn shifted one pixel up and left, in mid gray.
        /// </summary>
        static public void DrawBorder3D(Graphics graphics, Rectangle rectangle, Border3DStyle border3DStyle)
        {
            // stubbed out for PCL port
            graphics.DrawRectangle(new Pen(Color.FromArgb(255, 150, 150, 150)), new Rectangle(rectangle.X - 1, rectangle.Y - 1, rectangle.Width, rectangle.Height));
        }



        /// <summary>
        /// When no handler is set, DrawReversibleLine draws nothing.
        /// </summary>
        static public System.Action<Point, Point, Color> OnDrawReversibleLine;
        static public void DrawReversibleLine(Point point1, Point point2, Color window)
        {
            OnDrawReversibleLine?.Invoke(point1, point2, window);
        }

    }
}
