// Stands in for the painting of Nevron.Nov.Graphics (NGraphics2D, its brushes, pens, gradients and dash patterns, the recording graphics that replays its commands on another one): a platform graphics draws, a recorder keeps the commands it is given.
using System;
using Nevron.Nov.DataStructures;
using Nevron.Nov.Internal;

namespace Nevron.Nov.Graphics
{
    public class NSealableObject
    {
        public bool IsSealed { get; protected set; }

        public virtual object DeepClone()
        {
            NSealableObject clone = (NSealableObject)MemberwiseClone();
            clone.IsSealed = false;
            return clone;
        }
    }

    public enum ENBrushType
    {
        Solid,
        LinearGradient,
        RadialGradient,
        Texture,
    }

    public enum ENTileMode
    {
        Stretch,
        X,
        Y,
        XY,
        FlipX,
        FlipY,
        FlipXY,
    }

    public enum ENSmoothingMode
    {
        Default,
        AntiAlias,
    }

    public struct NGradientStop
    {
        public double Position;
        public NColor Color;
    }

    /// <summary>The stops of a gradient, in order of position.</summary>
    public class ENGradient
    {
        public int Count => m_Stops.Count;
        public NGradientStop this[int index] => m_Stops[index];

        readonly NList<NGradientStop> m_Stops = new NList<NGradientStop>();
    }

    public class NDashPattern
    {
        public NDashPattern(params float[] runs)
        {
            rKpb = runs;
        }

        /// <summary>The lengths of the dashes and gaps, in pen widths.</summary>
        internal float[] rKpb;

        public float PatternLength
        {
            get
            {
                float length = 0;
                foreach (float run in rKpb)
                    length += run;
                return length;
            }
        }
    }

    public class NGraphicsHint
    {
    }

    /// <summary>A run of glyphs of one font; the stand-in carries no glyph outlines.</summary>
    public class NGlyphRunRange
    {
        /// <summary>Adds the outlines of the glyphs, placed on baseline, to path.</summary>
        internal void nKOb(NPoint baseline, NGraphicsPath path)
        {
        }
    }

    /// <summary>The device independent graphics the toolkit paints on.</summary>
    public abstract class NGraphics2D
    {
        internal abstract void Ad();
        internal abstract void YC();
        internal abstract void Ud(xppb brush);
        internal abstract void td(vKpb pen);
        internal abstract void Sd(ref NMatrix brushTransform);
        internal abstract void rd(ref NMatrix penTransform);
        internal abstract void Qd(ref NRectangle rectangle);
        internal abstract void pd(ref NRectangle ellipseBounds);
        internal abstract void Od(NPolygon polygon, ENFillRule fillRule);
        internal abstract void nd(ref NTriangle triangle);
        internal abstract void Md(ref NQuadrangle quadrangle);
        internal abstract void ld(ref NCubicBezier bezier);
        internal abstract void Kd(ref NLineSegment lineSegment);
        internal abstract void jd(NGraphicsPath path, ENFillRule fillRule);
        internal abstract void Id(NPolyline polyline);
        internal abstract void hd(NGlyphRunRange glyphRun, NPoint baseline);
        internal abstract void Gd(ref NMatrix transform);
        internal abstract void fd(NRegion clipRegion);
        internal abstract void Ed(NImageSource image, NPoint location);
        internal abstract void dd(NImageSource image, NRectangle destination);
        internal abstract void Cd(tvpb map);
        internal abstract void bd(NGraphicsHint hint);
    }
}

namespace Nevron.Nov.Internal
{
    using Nevron.Nov.Graphics;

    /// <summary>A brush.</summary>
    internal abstract class xppb : NSealableObject
    {
        internal abstract ENBrushType Epl { get; }
    }

    /// <summary>A solid colour brush.</summary>
    internal class nppb : xppb
    {
        internal nppb(NColor color)
        {
            vppb = color;
        }

        internal NColor vppb;

        internal override ENBrushType Epl => ENBrushType.Solid;
    }

    /// <summary>A linear gradient brush from a start to an end point.</summary>
    internal class Irpb : xppb
    {
        internal ENGradient Appb = new ENGradient();
        internal NPoint Gtpb;
        internal NPoint htpb;

        internal override ENBrushType Epl => ENBrushType.LinearGradient;
    }

    /// <summary>A radial gradient brush: a centre, a point on the frontier and a radius.</summary>
    internal class pnpb : xppb
    {
        internal ENGradient Appb = new ENGradient();
        internal NPoint lOpb;
        internal NPoint KOpb;
        internal double IOpb;

        internal override ENBrushType Epl => ENBrushType.RadialGradient;
    }

    /// <summary>A texture brush: an image tiled in a mode.</summary>
    internal class ptpb : xppb
    {
        internal ENTileMode Onpb;
        internal NImageSource fUpb;

        internal override ENBrushType Epl => ENBrushType.Texture;
    }

    /// <summary>A pen: width, brush, joins, caps and dashes.</summary>
    internal class vKpb : NSealableObject
    {
        internal vKpb(vKpb pen)
        {
            WMpb = pen.WMpb;
            lMpb = pen.lMpb;
            Anpb = pen.Anpb;
            bnpb = pen.bnpb;
            fnpb = pen.fnpb;
            xMpb = pen.xMpb;
            YMpb = pen.YMpb;
            Enpb = pen.Enpb;
            m_DashPattern = pen.m_DashPattern;
        }

        /// <summary>Width.</summary>
        internal float WMpb = 1;
        /// <summary>Brush.</summary>
        internal xppb lMpb;
        internal xppb vMpb => lMpb;
        /// <summary>Line join.</summary>
        internal ENLineJoin Anpb = ENLineJoin.MiterJoin;
        /// <summary>Miter limit.</summary>
        internal float bnpb = 10;
        /// <summary>Dash offset, in pen widths.</summary>
        internal float fnpb;
        /// <summary>Start cap.</summary>
        internal ENLineCap xMpb;
        /// <summary>End cap.</summary>
        internal ENLineCap YMpb;
        /// <summary>Dash cap.</summary>
        internal ENLineCap Enpb;

        /// <summary>The dash pattern; null for a solid line.</summary>
        internal NDashPattern bMpb() => m_DashPattern;

        internal NDashPattern m_DashPattern;
    }

    internal class tvpb
    {
    }

    /// <summary>A command a recording graphics keeps.</summary>
    internal abstract class SAQb
    {
        public abstract void pA(Cfjb context);
    }

    internal static class vxpb
    {
        /// <summary>The command that ends a recording.</summary>
        internal static readonly SAQb xxpb = new EndCommand();

        sealed class EndCommand : SAQb
        {
            public override void pA(Cfjb context)
            {
            }
        }
    }

    /// <summary>The context recorded commands run in: the graphics they paint on.</summary>
    internal class Cfjb
    {
        internal Cfjb(NGraphics2D target, NMatrix transform, NRegion clip)
        {
            YGjb = target;
            Transform = transform;
            Clip = clip;
        }

        internal NGraphics2D YGjb;
        internal NMatrix Transform;
        internal NRegion Clip;
        /// <summary>Set while the commands are only measured, so cached items are not painted.</summary>
        internal bool phjb;

        internal virtual void WC()
        {
            YGjb.Ad();
        }

        internal virtual void vC()
        {
            YGjb.YC();
        }
    }

    /// <summary>A graphics that records what it is given, to replay it on another graphics.</summary>
    internal abstract class xMjb : NGraphics2D
    {
        /// <summary>The recorded commands.</summary>
        internal NList<SAQb> fnjb = new NList<SAQb>();

        internal virtual void xC(SAQb command)
        {
            fnjb.Add(command);
        }

        /// <summary>Replays the recorded commands on target.</summary>
        internal void YMjb(NGraphics2D target, NMatrix transform, NRegion clip)
        {
            Cfjb context = new Cfjb(target, transform, clip);
            for (int i = 0; i < fnjb.Count; i++)
                fnjb[i].pA(context);
        }

        internal override void Ad() => xC(new Command(c => c.WC()));
        internal override void YC() => xC(new Command(c => c.vC()));
        internal override void Ud(xppb brush) => Record(g => g.Ud(brush));
        internal override void td(vKpb pen) => Record(g => g.td(pen));
        internal override void Sd(ref NMatrix brushTransform) { NMatrix m = brushTransform; Record(g => g.Sd(ref m)); }
        internal override void rd(ref NMatrix penTransform) { NMatrix m = penTransform; Record(g => g.rd(ref m)); }
        internal override void Qd(ref NRectangle rectangle) { NRectangle r = rectangle; Record(g => g.Qd(ref r)); }
        internal override void pd(ref NRectangle ellipseBounds) { NRectangle r = ellipseBounds; Record(g => g.pd(ref r)); }
        internal override void Od(NPolygon polygon, ENFillRule fillRule) => Record(g => g.Od(polygon, fillRule));
        internal override void nd(ref NTriangle triangle) { NTriangle t = triangle; Record(g => g.nd(ref t)); }
        internal override void Md(ref NQuadrangle quadrangle) { NQuadrangle q = quadrangle; Record(g => g.Md(ref q)); }
        internal override void ld(ref NCubicBezier bezier) { NCubicBezier b = bezier; Record(g => g.ld(ref b)); }
        internal override void Kd(ref NLineSegment lineSegment) { NLineSegment l = lineSegment; Record(g => g.Kd(ref l)); }
        internal override void jd(NGraphicsPath path, ENFillRule fillRule) => Record(g => g.jd(path, fillRule));
        internal override void Id(NPolyline polyline) => Record(g => g.Id(polyline));
        internal override void hd(NGlyphRunRange glyphRun, NPoint baseline) => Record(g => g.hd(glyphRun, baseline));
        internal override void Gd(ref NMatrix transform) { NMatrix m = transform; Record(g => g.Gd(ref m)); }
        internal override void fd(NRegion clipRegion) => Record(g => g.fd(clipRegion));
        internal override void Ed(NImageSource image, NPoint location) => Record(g => g.Ed(image, location));
        internal override void dd(NImageSource image, NRectangle destination) => Record(g => g.dd(image, destination));
        internal override void Cd(tvpb map) => Record(g => g.Cd(map));
        internal override void bd(NGraphicsHint hint) => Record(g => g.bd(hint));

        void Record(Action<NGraphics2D> paint) => xC(new Command(c => paint(c.YGjb)));

        sealed class Command : SAQb
        {
            internal Command(Action<Cfjb> run)
            {
                m_Run = run;
            }

            public override void pA(Cfjb context) => m_Run(context);

            readonly Action<Cfjb> m_Run;
        }
    }

    /// <summary>
    /// A graphics whose commands are painted by another thread: a recording ends with
    /// <see cref="vxpb.xxpb"/>.
    /// </summary>
    internal abstract class Erjb : xMjb
    {
        internal override void YC()
        {
            base.YC();
            xC(vxpb.xxpb);
        }
    }
}
