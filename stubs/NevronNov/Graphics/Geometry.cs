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

        public double A;
        public double B;
        public double C;
        public double D;
        public double X;
        public double Y;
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
