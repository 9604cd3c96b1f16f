/*
 * Checks the integer and float rectangle, point and size types against worked numbers:
 * intersection, union, containment, inflating, offsetting, and conversions with their rounding.
 * Each fact builds values, changes copies of them and compares the results, so the two tests share
 * no state.
 */
using AlveTra;
using AlveTra.PseudoDrawing;
using Xunit;
using Rectangle = AlveTra.Rectangle;
using RectangleF = AlveTra.RectangleF;

namespace Velvario.Tests.AlveTra026
{
    public class RulesGeometryTests
    {
        [Fact]
        public void RectangleArithmetic()
        {
            // a spans x 10..40, y 20..60; b spans x 25..55, y 50..70.
            var a = new Rectangle(10, 20, 30, 40);
            var b = new Rectangle(25, 50, 30, 20);

            // Intersecting x 10..40 with 25..55 leaves 25..40 (width 15), and y 20..60 with 50..70
            // leaves 50..60 (height 10).
            Assert.Equal(new Rectangle(25, 50, 15, 10), Rectangle.Intersect(a, b));
            // Union takes the smallest left and top (10, 20) and the largest right and bottom (55,
            // 70), so width 45 and height 50.
            Assert.Equal(new Rectangle(10, 20, 45, 50), Rectangle.Union(a, b));
            Assert.True(a.IntersectsWith(b));
            var c = a;
            // The instance Intersect changes c in place, while a keeps its value, as the later
            // checks on a show.
            c.Intersect(b);
            Assert.Equal(new Rectangle(25, 50, 15, 10), c);

            // Edges touching: no overlap, a zero-width intersection; apart: empty.
            var touching = new Rectangle(40, 20, 5, 5);
            Assert.False(a.IntersectsWith(touching));
            // The x range runs from max(10, 40) to min(40, 45), both 40, so width 0, while y keeps
            // 20..25.
            Assert.Equal(new Rectangle(40, 20, 0, 5), Rectangle.Intersect(a, touching));
            Assert.Equal(Rectangle.Empty, Rectangle.Intersect(a, new Rectangle(100, 100, 5, 5)));

            // Left and top edges inside, right and bottom outside.
            Assert.True(a.Contains(10, 20));
            Assert.True(a.Contains(new Point(39, 59)));
            Assert.False(a.Contains(40, 30));
            Assert.False(a.Contains(20, 60));
            Assert.True(a.Contains(new Rectangle(25, 50, 15, 10)));
            Assert.False(a.Contains(b));

            c = a;
            // Inflate moves each side outward, so x becomes 10 - 5 = 5 and width 30 + 2 * 5 = 40,
            // while y becomes 20 + 3 = 23 and height 40 - 2 * 3 = 34.
            c.Inflate(5, -3);
            Assert.Equal(new Rectangle(5, 23, 40, 34), c);
            c.Offset(-5, 7);
            Assert.Equal(new Rectangle(0, 30, 40, 34), c);
            // Right is X + Width, 0 + 40, and Bottom is Y + Height, 30 + 34.
            Assert.Equal((0, 30, 40, 64), (c.Left, c.Top, c.Right, c.Bottom));
            Assert.Equal(a, Rectangle.FromLTRB(10, 20, 40, 60));
            // The float constructor truncates, as the usage screens' clip test builds it.
            Assert.Equal(new Rectangle(1, 2, 3, 4), new Rectangle(1.9f, 2.5f, 3.99f, 4.1f));

            // RectangleF: same rules on fractions.
            var f = RectangleF.FromLTRB(1.5f, 2.5f, 4f, 6f);
            Assert.Equal(new RectangleF(1.5f, 2.5f, 2.5f, 3.5f), f);
            Assert.Equal(new RectangleF(2f, 3f, 2f, 3f), RectangleF.Intersect(f, new RectangleF(2f, 3f, 10f, 10f)));
            Assert.True(f.IntersectsWith(new RectangleF(3.9f, 5.9f, 1f, 1f)));
            Assert.False(f.IntersectsWith(new RectangleF(4f, 2.5f, 1f, 1f)));
            Assert.True(f.Contains(new PointF(1.5f, 5.9f)));
            Assert.False(f.Contains(4f, 3f));
            f.Inflate(0.5f, 1f);
            f.Offset(1f, -1f);
            // Inflate and Offset give x 1.5 - 0.5 + 1 = 2 and width 2.5 + 1 = 3.5, then y 2.5 - 1
            // - 1 = 0.5 and height 3.5 + 2 = 5.5.
            Assert.Equal(new RectangleF(2f, 0.5f, 3.5f, 5.5f), f);
            // A zero width alone makes the rectangle empty, though its height is 5.
            Assert.True(new RectangleF(1f, 1f, 0f, 5f).IsEmpty);
            RectangleF widened = new Rectangle(1, 2, 3, 4);
            Assert.Equal(new RectangleF(1f, 2f, 3f, 4f), widened);
        }

        [Fact]
        public void PointAndSizeConversions()
        {
            // Round goes to the even neighbour at .5, Truncate toward zero, Ceiling up.
            Assert.Equal(new Point(2, -2), Point.Round(new PointF(2.5f, -1.5f)));
            // 3.5 goes up to the even 4, and -2.6 goes to its nearest, -3.
            Assert.Equal(new Point(4, -3), Point.Round(new PointF(3.5f, -2.6f)));
            Assert.Equal(new Point(2, -2), Point.Truncate(new PointF(2.7f, -2.7f)));
            Assert.Equal(new Point(3, -2), Point.Ceiling(new PointF(2.1f, -2.7f)));
            // 1.2 rises to 2, while the whole 3 stays 3.
            Assert.Equal(new Size(2, 3), Size.Ceiling(new SizeF(1.2f, 3f)));

            PointF pf = new Point(7, -8);
            Assert.Equal(new PointF(7f, -8f), pf);
            // Adding a Size moves the point by its width and height (7 + 3, -8 + 4), and
            // subtracting moves it back the other way.
            Assert.Equal(new Point(10, -4), new Point(7, -8) + new Size(3, 4));
            Assert.Equal(new Point(4, -12), new Point(7, -8) - new Size(3, 4));
            Assert.Equal(new PointF(8.5f, -7.5f), new PointF(7f, -8f) + new SizeF(1.5f, 0.5f));
            var p = new Point(1, 1);
            // Offset moves the point in place, to 1 - 3 and 1 + 2.
            p.Offset(-3, 2);
            Assert.Equal(new Point(-2, 3), p);
            Assert.Equal(new SizeF(3f, 4f), (SizeF)new Size(3, 4));
        }
    }
}
