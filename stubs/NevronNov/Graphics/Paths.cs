// Stands in for the vector geometry of Nevron.Nov.Graphics (NGraphicsPath, the geometry objects that add themselves to a path, NRegion, units, lengths, fill rules and line styles): a path keeps its points and point types.
using System;
using System.Collections.Generic;
using Nevron.Nov.DataStructures;
using Nevron.Nov.Internal;

namespace Nevron.Nov.Graphics
{
    public enum ENFillRule
    {
        Default,
        Winding,
        Conjugate,
    }

    public enum ENLineCap
    {
        Flat,
        Round,
        Square,
        Triangle,
    }

    public enum ENLineJoin
    {
        MiterJoin,
        RoundJoin,
        BevelJoin,
    }

    public interface INGeometryObject
    {
        void AddToPath(NGraphicsPath path);
    }

    /// <summary>
    /// A path of figures. Each point has a type: 1 starts a figure, 2 ends a line, 3 is one of the
    /// three points of a cubic Bezier; 0x8 closes the figure after the point.
    /// </summary>
    public class NGraphicsPath
    {
        public int PointCount => m_Points.Count;
        public NPoint[] Points => m_Points.ToArray();
        public byte[] PointTypes => m_Types.ToArray();

        public bool HasOpenFigures
        {
            get
            {
                for (int i = 0; i < m_Types.Count; i++)
                {
                    bool last = i + 1 == m_Types.Count || (m_Types[i + 1] & 0x7) == StartType;
                    if (last && (m_Types[i] & CloseFlag) == 0)
                        return true;
                }
                return false;
            }
        }

        public void StartFigure(double x, double y) => Add(x, y, StartType);

        public void LineTo(double x, double y) => Add(x, y, LineType);

        public void CubicBezierTo(double x1, double y1, double x2, double y2, double x, double y)
        {
            Add(x1, y1, BezierType);
            Add(x2, y2, BezierType);
            Add(x, y, BezierType);
        }

        public void CloseFigure()
        {
            if (m_Types.Count > 0)
                m_Types[m_Types.Count - 1] |= CloseFlag;
        }

        public void AddLineSegment(NPoint start, NPoint end)
        {
            StartFigure(start.X, start.Y);
            LineTo(end.X, end.Y);
        }

        public void AddRectangle(NRectangle rect)
        {
            StartFigure(rect.X, rect.Y);
            LineTo(rect.X + rect.Width, rect.Y);
            LineTo(rect.X + rect.Width, rect.Y + rect.Height);
            LineTo(rect.X, rect.Y + rect.Height);
            CloseFigure();
        }

        public void AddEllipse(NEllipse ellipse)
        {
            NRectangle r = ellipse.Bounds;
            double rx = r.Width / 2, ry = r.Height / 2, cx = r.X + rx, cy = r.Y + ry;
            const double k = 0.5522847498;
            StartFigure(cx + rx, cy);
            CubicBezierTo(cx + rx, cy + ry * k, cx + rx * k, cy + ry, cx, cy + ry);
            CubicBezierTo(cx - rx * k, cy + ry, cx - rx, cy + ry * k, cx - rx, cy);
            CubicBezierTo(cx - rx, cy - ry * k, cx - rx * k, cy - ry, cx, cy - ry);
            CubicBezierTo(cx + rx * k, cy - ry, cx + rx, cy - ry * k, cx + rx, cy);
            CloseFigure();
        }

        public void Recycle()
        {
            m_Points.Clear();
            m_Types.Clear();
        }

        /// <summary>
        /// Adds to outline the outline of this path stroked with pen, flattened within tolerance. The
        /// stand-in carries no stroker, so no outline is added.
        /// </summary>
        internal void dInb(hAxb visitor, vKpb pen, double tolerance, NGraphicsPath outline)
        {
        }

        void Add(double x, double y, byte type)
        {
            m_Points.Add(new NPoint(x, y));
            m_Types.Add(type);
        }

        const byte StartType = 1;
        const byte LineType = 2;
        const byte BezierType = 3;
        const byte CloseFlag = 0x8;

        readonly List<NPoint> m_Points = new List<NPoint>();
        readonly List<byte> m_Types = new List<byte>();
    }

    public struct NEllipse
    {
        public NEllipse(NRectangle bounds)
        {
            Bounds = bounds;
        }

        public NRectangle Bounds;
    }

    public struct NLineSegment : INGeometryObject
    {
        public double StartX;
        public double StartY;
        public double EndX;
        public double EndY;

        public void AddToPath(NGraphicsPath path) => path.AddLineSegment(new NPoint(StartX, StartY), new NPoint(EndX, EndY));
    }

    public struct NTriangle : INGeometryObject
    {
        public NPoint A;
        public NPoint B;
        public NPoint C;

        public void AddToPath(NGraphicsPath path)
        {
            path.StartFigure(A.X, A.Y);
            path.LineTo(B.X, B.Y);
            path.LineTo(C.X, C.Y);
            path.CloseFigure();
        }
    }

    public struct NQuadrangle : INGeometryObject
    {
        public NPoint A;
        public NPoint B;
        public NPoint C;
        public NPoint D;

        public void AddToPath(NGraphicsPath path)
        {
            path.StartFigure(A.X, A.Y);
            path.LineTo(B.X, B.Y);
            path.LineTo(C.X, C.Y);
            path.LineTo(D.X, D.Y);
            path.CloseFigure();
        }
    }

    public struct NCubicBezier : INGeometryObject
    {
        public double StartX;
        public double StartY;
        public double FirstControlX;
        public double FirstControlY;
        public double SecondControlX;
        public double SecondControlY;
        public double EndX;
        public double EndY;

        public void AddToPath(NGraphicsPath path)
        {
            path.StartFigure(StartX, StartY);
            path.CubicBezierTo(FirstControlX, FirstControlY, SecondControlX, SecondControlY, EndX, EndY);
        }
    }

    public class NPolyline : INGeometryObject
    {
        public NPolyline(params NPoint[] points)
        {
            Points = points ?? new NPoint[0];
        }

        public NPoint[] Points { get; private set; }
        public int PointCount => Points.Length;

        public virtual void AddToPath(NGraphicsPath path)
        {
            for (int i = 0; i < Points.Length; i++)
            {
                if (i == 0)
                    path.StartFigure(Points[i].X, Points[i].Y);
                else
                    path.LineTo(Points[i].X, Points[i].Y);
            }
        }
    }

    public class NPolygon : NPolyline
    {
        public NPolygon(params NPoint[] points) : base(points)
        {
        }

        public override void AddToPath(NGraphicsPath path)
        {
            base.AddToPath(path);
            path.CloseFigure();
        }
    }

    /// <summary>An area made of rectangles.</summary>
    public class NRegion
    {
        NRegion(NList<NRectangle> rectangles)
        {
            m_Rectangles = rectangles;
        }

        public static NRegion FromRectangle(NRectangle rectangle)
        {
            NList<NRectangle> rectangles = new NList<NRectangle>();
            rectangles.Add(rectangle);
            return new NRegion(rectangles);
        }

        public NRectangle Bounds
        {
            get
            {
                if (m_Rectangles.Count == 0)
                    return NRectangle.Zero;
                double left = double.MaxValue, top = double.MaxValue, right = double.MinValue, bottom = double.MinValue;
                foreach (NRectangle r in m_Rectangles)
                {
                    left = Math.Min(left, r.X);
                    top = Math.Min(top, r.Y);
                    right = Math.Max(right, r.X + r.Width);
                    bottom = Math.Max(bottom, r.Y + r.Height);
                }
                return new NRectangle(left, top, right - left, bottom - top);
            }
        }

        public NGraphicsPath GetPath()
        {
            NGraphicsPath path = new NGraphicsPath();
            foreach (NRectangle r in m_Rectangles)
                path.AddRectangle(r);
            return path;
        }

        /// <summary>A copy of the region.</summary>
        internal NRegion npMb()
        {
            return new NRegion(new NList<NRectangle>(m_Rectangles));
        }

        /// <summary>The kind of shape the region has.</summary>
        internal lbIb lpMb()
        {
            return m_Rectangles.Count == 1 ? lbIb.BbIb : lbIb.Complex;
        }

        /// <summary>Adds the rectangles of the region to rectangles.</summary>
        internal void WlIb(NList<NRectangle> rectangles)
        {
            rectangles.AddRange(m_Rectangles);
        }

        readonly NList<NRectangle> m_Rectangles;
    }

    public sealed class NUnit
    {
        NUnit(string name, double unitsPerInch)
        {
            Name = name;
            m_UnitsPerInch = unitsPerInch;
        }

        public string Name { get; private set; }

        public static readonly NUnit Point = new NUnit("pt", 72);
        public static readonly NUnit DIP = new NUnit("dip", 96);
        /// <summary>A device pixel: as many a inch as the resolution says.</summary>
        public static readonly NUnit Pixel = new NUnit("px", 0);

        /// <summary>The factor that turns a value in this unit into one in target at the given resolution (dots per inch).</summary>
        public double ConvertTo(NUnit target, double resolution)
        {
            return target.UnitsPerInch(resolution) / UnitsPerInch(resolution);
        }

        double UnitsPerInch(double resolution) => m_UnitsPerInch == 0 ? resolution : m_UnitsPerInch;

        readonly double m_UnitsPerInch;
    }

    public struct NLength
    {
        public NLength(double value, NUnit unit)
        {
            Value = value;
            Unit = unit;
        }

        public double Value;
        public NUnit Unit;

        public double ConvertToDIPs() => Value * Unit.ConvertTo(NUnit.DIP, 96);
    }
}

namespace Nevron.Nov.Internal
{
    /// <summary>The kinds of shape of an <see cref="Nevron.Nov.Graphics.NRegion"/>.</summary>
    internal enum lbIb
    {
        /// <summary>One rectangle.</summary>
        BbIb,
        Complex,
    }
}
