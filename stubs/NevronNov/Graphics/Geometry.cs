// Stands in for the geometry values of Nevron.Nov.Graphics (NPoint, NSize, NRectangle, NMatrix, NMargins).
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

        public override string ToString()
        {
            return X + ", " + Y;
        }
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

        public double Right
        {
            get { return X + Width; }
        }

        public double Bottom
        {
            get { return Y + Height; }
        }

        public NPoint Location
        {
            get { return new NPoint(X, Y); }
        }

        public NSize Size
        {
            get { return new NSize(Width, Height); }
        }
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

        public static readonly NMatrix Identity = new NMatrix(1, 0, 0, 1, 0, 0);

        public double A;
        public double B;
        public double C;
        public double D;
        public double X;
        public double Y;

        public NPoint TransformPoint(NPoint point)
        {
            return new NPoint(A * point.X + C * point.Y + X, B * point.X + D * point.Y + Y);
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
}
