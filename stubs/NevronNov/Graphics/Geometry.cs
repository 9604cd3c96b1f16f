// Stands in for the geometry values of Nevron.Nov.Graphics (NPoint, NSize, NRectangle, NMatrix, NMargins, the integer sizes and rectangles, NGeometry2D).
namespace Nevron.Nov.Graphics
{
    public struct NPoint
    {
        public NPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X;
        public double Y;
    }

    public struct NSize
    {
        public NSize(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width;
        public double Height;
    }

    public struct NRectangle
    {
        public NRectangle(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public double X;
        public double Y;
        public double Width;
        public double Height;

        public static readonly NRectangle Zero = new NRectangle(0, 0, 0, 0);

        /// <summary>The infinite rectangle: it bounds every point.</summary>
        public static readonly NRectangle IIOb = new NRectangle(double.MinValue / 2, double.MinValue / 2, double.MaxValue, double.MaxValue);
    }

    public struct NMatrix
    {
        public NMatrix(double a, double b, double c, double d, double x, double y)
        {
            A = a;
            B = b;
            C = c;
            D = d;
            X = x;
            Y = y;
        }

        /// <summary>A translation by x and y.</summary>
        public NMatrix(double x, double y) : this(1, 0, 0, 1, x, y)
        {
        }

        public double A;
        public double B;
        public double C;
        public double D;
        public double X;
        public double Y;

        public static readonly NMatrix Identity = new NMatrix(1, 0, 0, 1, 0, 0);

        public static NMatrix CreateScalingMatrix(double scaleX, double scaleY)
        {
            return new NMatrix(scaleX, 0, 0, scaleY, 0, 0);
        }

        public static NMatrix CreateScalingMatrix(double scaleX, double scaleY, NPoint center)
        {
            NMatrix matrix = new NMatrix(-center.X, -center.Y);
            matrix.Scale(scaleX, scaleY);
            matrix.Translate(center.X, center.Y);
            return matrix;
        }

        /// <summary>Scales after this transform.</summary>
        public void Scale(double scaleX, double scaleY)
        {
            A *= scaleX;
            C *= scaleX;
            X *= scaleX;
            B *= scaleY;
            D *= scaleY;
            Y *= scaleY;
        }

        /// <summary>Translates after this transform.</summary>
        public void Translate(double x, double y)
        {
            X += x;
            Y += y;
        }

        /// <summary>Applies matrix after this transform.</summary>
        public void Multiply(NMatrix matrix)
        {
            this = new NMatrix(
                matrix.A * A + matrix.C * B,
                matrix.B * A + matrix.D * B,
                matrix.A * C + matrix.C * D,
                matrix.B * C + matrix.D * D,
                matrix.A * X + matrix.C * Y + matrix.X,
                matrix.B * X + matrix.D * Y + matrix.Y);
        }

        public void Invert()
        {
            double determinant = A * D - B * C;
            if (determinant == 0)
                return;
            this = new NMatrix(
                D / determinant,
                -B / determinant,
                -C / determinant,
                A / determinant,
                (C * Y - D * X) / determinant,
                (B * X - A * Y) / determinant);
        }

        /// <summary>Makes first the transform that applies first and then second.</summary>
        internal static void QSnb(ref NMatrix first, ref NMatrix second)
        {
            first.Multiply(second);
        }
    }

    public struct NMargins
    {
        public NMargins(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left;
        public double Top;
        public double Right;
        public double Bottom;
    }

    public struct NSizeI
    {
        public NSizeI(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width;
        public int Height;

        public static readonly NSizeI Zero = new NSizeI(0, 0);

        public static bool operator ==(NSizeI a, NSizeI b) => a.Width == b.Width && a.Height == b.Height;
        public static bool operator !=(NSizeI a, NSizeI b) => !(a == b);
        public override bool Equals(object obj) => obj is NSizeI other && this == other;
        public override int GetHashCode() => Width ^ (Height << 16);
    }

    public struct NRectangleI
    {
        public NRectangleI(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public int X;
        public int Y;
        public int Width;
        public int Height;

        public NSizeI Size => new NSizeI(Width, Height);
    }

    /// <summary>The range a set of points spans along both axes.</summary>
    public struct NRange2DD
    {
        public NRange2DD(double minX, double minY, double maxX, double maxY)
        {
            MinX = minX;
            MinY = minY;
            MaxX = maxX;
            MaxY = maxY;
        }

        public double MinX;
        public double MinY;
        public double MaxX;
        public double MaxY;

        public NRectangle ToNRectangle() => new NRectangle(MinX, MinY, MaxX - MinX, MaxY - MinY);
    }

    public static class NGeometry2D
    {
        public static NRange2DD GetBoundsRange(NPoint[] points)
        {
            if (points == null || points.Length == 0)
                return new NRange2DD();

            NRange2DD range = new NRange2DD(points[0].X, points[0].Y, points[0].X, points[0].Y);
            for (int i = 1; i < points.Length; i++)
            {
                range.MinX = System.Math.Min(range.MinX, points[i].X);
                range.MinY = System.Math.Min(range.MinY, points[i].Y);
                range.MaxX = System.Math.Max(range.MaxX, points[i].X);
                range.MaxY = System.Math.Max(range.MaxY, points[i].Y);
            }
            return range;
        }
    }
}
