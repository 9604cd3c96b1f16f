/*
 * Converts values between the ValdeTra.Mpp types and the PseudoDrawing types, in both directions.
 * It handles points, fonts, font styles and colors, and also builds a hatch brush from a
 * background. Every method is static and keeps no state. Font conversion calls the style
 * conversion, colors travel as one packed ARGB integer, and the brush is made by the Gantt screen
 * helper.
 */
namespace AlveTra.Common
{
    using AlveTra.PseudoDrawing;

    using ValdeTra.Mpp;

    public class ConvertMPP
    {
        public static Point Point(object mpppoint)
        {
            // The untyped value is cast to MPPPoint, so a value of any other type makes the cast
            // throw before the typed overload runs.
            return Point((MPPPoint)mpppoint);
        }

        public static Point Point(MPPPoint mpppoint)
        {
            return new Point(mpppoint.X, mpppoint.Y);
        }

        public static MPPPoint MPPPoint(Point point)
        {
            return new MPPPoint(point.X, point.Y);
        }

        public static MPPPointF MPPPointF(PointF point)
        {
            return new MPPPointF(point.X, point.Y);
        }

        public static Font Font(MPPFont mppfont)
        {
            FontStyle fs;

            fs = ConvertMPP.FontStyle(mppfont.Style);
            // The size is read as points, because GraphicsUnit.Point is passed.
            return new Font(mppfont.Name, mppfont.Size, fs, GraphicsUnit.Point);
        }

        public static MPPFont MPPFont(Font font)
        {
            MPPFontStyle fs;

            fs = ConvertMPP.MPPFontStyle(font.Style);
            // The font is obtained through MPPFont.Get rather than built with new.
            return ValdeTra.Mpp.MPPFont.Get(font.Name, font.Size, fs);
        }

        public static FontStyle FontStyle(MPPFontStyle mppfontstyle)
        {
            // The value is carried over by number with no mapping table, so a style keeps its
            // meaning only where both enums use the same numbers.
            return (FontStyle)mppfontstyle;
        }

        public static MPPFontStyle MPPFontStyle(FontStyle fontstyle)
        {
            return (MPPFontStyle)fontstyle;
        }

        public static Color Color(MPPColor mppcolor)
        {
            // The color goes through its packed ARGB integer, so alpha is carried along with red,
            // green and blue.
            return PseudoDrawing.Color.FromArgb(mppcolor.ToArgb());
        }

        public static MPPColor MPPColor(Color color)
        {
            return ValdeTra.Mpp.MPPColor.FromArgb(color.ToArgb());
        }

        public static HatchBrush HatchBrush(MPPBackground mppbackground)
        {

            Color forecolor, backcolor;
            forecolor = ConvertMPP.Color(mppbackground.ForeColor);
            backcolor = ConvertMPP.Color(mppbackground.BackColor);
            // Both colors are passed by ref, so GetHatchBrush may change them, and the locals are
            // not read afterwards.
            return DrawShape.ScreenGantt.GetHatchBrush(mppbackground.Pattern, ref forecolor, ref backcolor);
        }

        public static HorizontalAlignment IntToHA(int mAlign)
        {
            // The values 1, 2 and 3 map to Left, Center and Right, and any other value (0,
            // negative, 4…) keeps the Left default.
            HorizontalAlignment result = HorizontalAlignment.Left;
            switch (mAlign)
            {
                //Left
                case 1:
                    result = HorizontalAlignment.Left;
                    break;
                //Center
                case 2:
                    result = HorizontalAlignment.Center;
                    break;
                //Right
                case 3:
                    result = HorizontalAlignment.Right;
                    break;
            }
            return result;
        }
    }
}
