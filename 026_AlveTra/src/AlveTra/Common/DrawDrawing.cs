/*
 * Draws one drawing object onto a Graphics: a line, arrow, oval, rectangle, polygon, quarter pie
 * or text box. The pen comes from the drawing's line color and width. The brush is a hatch of its
 * fill color over a transparent background. Each shape is placed at TopLeftOffset, and its size is
 * scaled by Zoom, read as percentages for X and Y. Filled shapes draw their outline only when the
 * line width is above zero, while lines and arrows always use the pen.
 */
namespace AlveTra.Common
{
    using System;

    using AlveTra.PseudoDrawing;
    using ValdeTra.Mpp;
    using static AlveTra.Common.DrawShape;

    using Drawing = ValdeTra.Mpp.Drawing;

    public class DrawDrawing
    {

        public static Pen GetPen(Drawing drawing)
        {
            // The pen width is Line_Line, which the filled shapes below also test to decide
            // whether to draw an outline.
            Color PenColor = ScreenGantt.GetColor(drawing.Line_Color);
            return new Pen(PenColor, (float)drawing.Line_Line);
        }

        public static HatchBrush GetBrush(Drawing drawing)
        {
            Color ForeColor = ScreenGantt.GetColor(drawing.Fill_Color);
            // A transparent background lets only the pattern's foreground show. It is passed by
            // ref, so GetHatchBrush may replace it.
            Color BackColor = Color.Transparent;
            HatchBrush BrushStyle = ScreenGantt.GetHatchBrush(drawing.Fill_Pattern, ref ForeColor, ref BackColor);
            return BrushStyle;
        }

        public static void Draw(Drawing drawing, Graphics g, PointF TopLeftOffset, Point Zoom)
        {
            Pen UsePen = GetPen(drawing);
            HatchBrush UseBrush = GetBrush(drawing);
            PointF[] PointArray;

            // The array is sized by the coordinate count. Line, arrow and rectangle write two
            // entries, so they need at least two coordinates.
            PointArray = new PointF[drawing.Coordinates.Count];
            switch ((Drawing.ShapeTypes)drawing.Type)
            {
                case Drawing.ShapeTypes.Line:
                    PointArray[0].X = TopLeftOffset.X;
                    PointArray[0].Y = TopLeftOffset.Y;
                    // The size is scaled by zoom percent and truncated, so width 201 at zoom 150
                    // gives 301.
                    PointArray[1].X = TopLeftOffset.X + (int)(drawing.SizeWidth * Zoom.X / 100);
                    PointArray[1].Y = TopLeftOffset.Y + (int)(drawing.SizeHeight * Zoom.Y / 100);
                    g.DrawLine(UsePen, PointArray[0], PointArray[1]);
                    break;

                case Drawing.ShapeTypes.Arrow:
                    PointArray[0].X = TopLeftOffset.X;
                    PointArray[0].Y = TopLeftOffset.Y;
                    PointArray[1].X = TopLeftOffset.X + (int)(drawing.SizeWidth * Zoom.X / 100);
                    PointArray[1].Y = TopLeftOffset.Y + (int)(drawing.SizeHeight * Zoom.Y / 100);
                    g.DrawLine(UsePen, PointArray[0], PointArray[1]);

                    //Slope of the line
                    float lineSlope;
                    // The slope of a vertical line is set to 0 only as a placeholder, and the
                    // direction is fixed at the vertical branch below.
                    if (PointArray[0].X == PointArray[1].X)
                    { lineSlope = 0; }
                    else
                    { lineSlope = (PointArray[1].Y - PointArray[0].Y) / (float)(PointArray[1].X - PointArray[0].X); }

                    //Point perpendicular to the line at 90 degrees
                    float newSlopedX = (float)(1 / Math.Sqrt(1 + lineSlope * lineSlope));
                    // Together with the line above, this makes a unit vector along the line, (1,
                    // m)/√(1+m²). A slope of 1 gives about (0.707, 0.707).
                    float newSlopedY = (float)(lineSlope / Math.Sqrt(1 + lineSlope * lineSlope));
                    if (PointArray[1].X == PointArray[0].X)
                    {
                        newSlopedX = 0;
                        // For a vertical line, the direction's sign comes from the Y order of the
                        // drawing's first two coordinates.
                        if (((Point)drawing.Coordinates[0]).Y < ((Point)drawing.Coordinates[1]).Y)
                            newSlopedY = 1;
                        else
                            newSlopedY = -1;
                    }
                    else if (PointArray[1].X < PointArray[0].X)
                    {
                        //This is opposite points - slopes change
                        newSlopedY *= -1;
                        // A line drawn leftwards gets its vector flipped, so it points from the
                        // start toward the end.
                        newSlopedX *= -1;
                    }

                    //Make Triangle that +/-30 degrees from the new points on the arrow head
                    PointF[] ArrowHead = new PointF[3];
                    // The first corner of the head sits 5 px beyond the line end, along the
                    // direction.
                    ArrowHead[0].X = (int)(5 * newSlopedX) + PointArray[1].X;
                    ArrowHead[0].Y = (int)(5 * newSlopedY) + PointArray[1].Y;

                    // The other two corners are the direction rotated by +120° and −120° (cos
                    // −0.5, sin ±0.866) and scaled by 5. All three corners lie 5 px from the end,
                    // which makes a triangle centered on the line's end.
                    ArrowHead[1].X = (int)(newSlopedX * -0.5 * 5 - newSlopedY * 0.866025 * 5) + PointArray[1].X;
                    ArrowHead[1].Y = (int)(newSlopedX * 0.866025 * 5 + newSlopedY * -0.5 * 5) + PointArray[1].Y;

                    ArrowHead[2].X = (int)(newSlopedX * -0.5 * 5 - newSlopedY * -0.866025 * 5) + PointArray[1].X;
                    ArrowHead[2].Y = (int)(newSlopedX * -0.866025 * 5 + newSlopedY * -0.5 * 5) + PointArray[1].Y;

                    //Make fill as solid arrow
                    HatchBrush solidBrushPen = new HatchBrush(HatchStyle.Cross, ScreenGantt.GetColor(drawing.Line_Color), ScreenGantt.GetColor(drawing.Line_Color));
                    // A cross hatch with the same fore and back color fills the head solidly.
                    g.FillPolygon(solidBrushPen, ArrowHead);
                    break;

                case Drawing.ShapeTypes.Oval:
                    PointArray[0].X = TopLeftOffset.X;
                    PointArray[0].Y = TopLeftOffset.Y;
                    // The ellipse's bounding box starts at the offset and takes the zoomed size.
                    g.FillEllipse(UseBrush, PointArray[0].X, PointArray[0].Y, (int)(drawing.SizeWidth * Zoom.X / 100), (int)(drawing.SizeHeight * Zoom.Y / 100));
                    if (drawing.Line_Line > 0)
                        g.DrawEllipse(UsePen, PointArray[0].X, PointArray[0].Y, (int)(drawing.SizeWidth * Zoom.X / 100), (int)(drawing.SizeHeight * Zoom.Y / 100));
                    break;
                case Drawing.ShapeTypes.Rectangle:
                    PointArray[0].X = TopLeftOffset.X;
                    PointArray[0].Y = TopLeftOffset.Y;
                    PointArray[1].X = TopLeftOffset.X + (int)(drawing.SizeWidth * Zoom.X / 100);
                    PointArray[1].Y = TopLeftOffset.Y + (int)(drawing.SizeHeight * Zoom.Y / 100);
                    // The width and height are the difference between the two corner points.
                    g.FillRectangle(UseBrush, PointArray[0].X, PointArray[0].Y, PointArray[1].X - PointArray[0].X, PointArray[1].Y - PointArray[0].Y);
                    if (drawing.Line_Line > 0)
                        g.DrawRectangle(UsePen, PointArray[0].X, PointArray[0].Y, PointArray[1].X - PointArray[0].X, PointArray[1].Y - PointArray[0].Y);
                    break;

                case Drawing.ShapeTypes.Polygon:
                    for (int i = 0; i < drawing.Coordinates.Count; i++)
                    {
                        // Polygon points are relative to the offset and scaled in float, so unlike
                        // the other shapes they are not truncated.
                        PointArray[i].X = TopLeftOffset.X + ConvertMPP.Point(drawing.Coordinates[i]).X*Zoom.X/100f;
                        PointArray[i].Y = TopLeftOffset.Y + ConvertMPP.Point(drawing.Coordinates[i]).Y*Zoom.Y/100f;
                    }
                    g.FillPolygon(UseBrush, PointArray);
                    if (drawing.Line_Line > 0)
                    {
                        // The outline is drawn only for more than two points.
                        if (PointArray.Length > 2)
                            g.DrawPolygon(UsePen, PointArray);
                    }
                    break;
                case Drawing.ShapeTypes.Pie:
                    // The array is replaced. Entry 1 holds a box twice the drawing's size, so the
                    // drawing's own box is one quarter of a full ellipse.
                    PointArray = new PointF[2];
                    PointArray[1].X = (int)(2 * drawing.SizeWidth * Zoom.X / 100);
                    PointArray[1].Y = (int)(2 * drawing.SizeHeight * Zoom.Y / 100);
                    // Orientation picks the quadrant. The box is shifted left and/or up by one
                    // size so that the chosen quarter lands in the drawing's box. Angles are
                    // measured clockwise from the x-axis, with 90 pointing down.
                    switch (drawing.Orientation)
                    {
                        case 0: //NorthWest
                            PointArray[0].X = TopLeftOffset.X;
                            // This shift applies zoom, as the box size does.
                            PointArray[0].Y = TopLeftOffset.Y - (int)(drawing.SizeHeight * Zoom.Y / 100);
                            // With the box moved up by h, the ellipse's center is (X+w, Y).
                            // Sweeping 90° to 180° covers x from X to X+w and y from Y to Y+h.
                            g.FillPie(UseBrush, new RectangleF(PointArray[0].X, PointArray[0].Y, PointArray[1].X, PointArray[1].Y), 90, 90);
                            if (drawing.Line_Line > 0)
                                g.DrawArc(UsePen, new RectangleF(PointArray[0].X, PointArray[0].Y, PointArray[1].X, PointArray[1].Y), 90, 90);
                            break;

                        case 1: //SouthWest
                            PointArray[0].X = TopLeftOffset.X;
                            PointArray[0].Y = TopLeftOffset.Y;
                            g.FillPie(UseBrush, new RectangleF(PointArray[0].X, PointArray[0].Y, PointArray[1].X, PointArray[1].Y), 180, 90);
                            if (drawing.Line_Line > 0)
                                g.DrawArc(UsePen, new RectangleF(PointArray[0].X, PointArray[0].Y, PointArray[1].X, PointArray[1].Y), 180, 90);
                            break;

                        case 2: //SouthEast
                            PointArray[0].X = TopLeftOffset.X - (int)(drawing.SizeWidth * Zoom.X / 100);
                            PointArray[0].Y = TopLeftOffset.Y;
                            g.FillPie(UseBrush, new RectangleF(PointArray[0].X, PointArray[0].Y, PointArray[1].X, PointArray[1].Y), 270, 90);
                            if (drawing.Line_Line > 0)
                                g.DrawArc(UsePen, new RectangleF(PointArray[0].X, PointArray[0].Y, PointArray[1].X, PointArray[1].Y), 270, 90);
                            break;

                        case 3: //NorthEast
                            PointArray[0].X = TopLeftOffset.X - (int)(drawing.SizeWidth * Zoom.X / 100);
                            PointArray[0].Y = TopLeftOffset.Y - (int)(drawing.SizeHeight * Zoom.Y / 100);
                            g.FillPie(UseBrush, new RectangleF(PointArray[0].X, PointArray[0].Y, PointArray[1].X, PointArray[1].Y), 0, 90);
                            if (drawing.Line_Line > 0)
                                g.DrawArc(UsePen, new RectangleF(PointArray[0].X, PointArray[0].Y, PointArray[1].X, PointArray[1].Y), 0, 90);
                            break;
                    }
                    break;

                case Drawing.ShapeTypes.TextBox:
                    // The text box is its zoomed rectangle, filled, and outlined when the width is
                    // above zero.
                    RectangleF rect = new RectangleF(TopLeftOffset.X, TopLeftOffset.Y, (int)(drawing.SizeWidth * Zoom.X / 100), (int)(drawing.SizeHeight * Zoom.Y / 100));
                    g.FillRectangle(UseBrush, rect);
                    if (drawing.Line_Line > 0)
                        g.DrawRectangle(UsePen, rect);
                    TextFormatFlags tff = 0;
                    tff |= TextFormatFlags.Left;
                    tff |= TextFormatFlags.WordBreak;
                    tff |= TextFormatFlags.NoPadding;
                    // The text uses a fixed 8-point Arial in black, whatever the zoom,
                    // left-aligned and wrapped inside the rectangle.
                    TextRenderer.DrawText(g, drawing.Text, new Font("Arial", 8), rect, Color.Black, tff);
                    break;
            }
        }
    }
}
