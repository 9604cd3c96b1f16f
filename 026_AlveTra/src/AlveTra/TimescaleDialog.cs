/*
 * Turns a numeric colour code into a drawing Color. GetColor either reads the code as an RGB
 * value, passing it through MPPColors and ConvertMPP, or uses it as an index into the static
 * ColorItems table. That table pairs each localized name from Global.lang with a fixed colour.
 */
using ValdeTra.Mpp;
using AlveTra.PseudoDrawing;

namespace AlveTra
{
    public class TimescaleDialog
    {
        #region ColorItem

        /// <summary>
        /// Pairs a display name with its colour; the name is looked up once, when the table is
        /// built.
        /// </summary>
        public struct ColorItem
        {
            public string ColorName;
            public Color Color;

            public ColorItem(string mColorName, Color mColor)
            {
                ColorName = mColorName;
                Color = mColor;
            }
        }

        /// <summary>
        /// With colorrgb true, the automatic sentinel becomes mid grey (127,127,127) and any other
        /// value goes through MPPColors. With colorrgb false, color must be 0 to 16, or the array
        /// access throws IndexOutOfRangeException.
        /// </summary>
        public static Color GetColor(int color, bool colorrgb)
        {
            if (colorrgb)
            {
                if (color == TextStyle.AUTOMATIC_COLOR_RGB)
                    return Color.FromArgb(127, 127, 127);
                return AlveTra.Common.ConvertMPP.Color(MPPColors.GetColor(color, colorrgb));
            }
            return ColorItems[color].Color;
        }
        #endregion

        #region Public Fields

        /// <summary>
        /// The array index is the colour code, so order matters: 0 is Automatic (drawn Silver), 1
        /// is Black and 2 is Red.
        /// </summary>
        public static ColorItem[] ColorItems =
        {
            new ColorItem(Global.lang.HPVDictionary["kColor_Automatic"].ToString(), Color.Silver),
            new ColorItem(Global.lang.HPVDictionary["kColor_Black"].ToString(),     Color.Black),
            new ColorItem(Global.lang.HPVDictionary["kColor_Red"].ToString(),       Color.Red),
            new ColorItem(Global.lang.HPVDictionary["kColor_Yellow"].ToString(),    Color.Yellow),
            new ColorItem(Global.lang.HPVDictionary["kColor_Lime"].ToString(),      Color.Lime),
            new ColorItem(Global.lang.HPVDictionary["kColor_Aqua"].ToString(),      Color.Aqua),
            new ColorItem(Global.lang.HPVDictionary["kColor_Blue"].ToString(),      Color.Blue),
            new ColorItem(Global.lang.HPVDictionary["kColor_Fuchsia"].ToString(),   Color.Fuchsia),
            new ColorItem(Global.lang.HPVDictionary["kColor_White"].ToString(),     Color.White),
            new ColorItem(Global.lang.HPVDictionary["kColor_Maroon"].ToString(),    Color.Maroon),
            new ColorItem(Global.lang.HPVDictionary["kColor_Green"].ToString(),     Color.Green),
            new ColorItem(Global.lang.HPVDictionary["kColor_Olive"].ToString(),     Color.Olive),
            new ColorItem(Global.lang.HPVDictionary["kColor_Navy"].ToString(),      Color.Navy),
            new ColorItem(Global.lang.HPVDictionary["kColor_Purple"].ToString(),    Color.Purple),
            new ColorItem(Global.lang.HPVDictionary["kColor_Teal"].ToString(),      Color.Teal),
            new ColorItem(Global.lang.HPVDictionary["kColor_Gray"].ToString(),      Color.Gray),
            new ColorItem(Global.lang.HPVDictionary["kColor_Silver"].ToString(),    Color.Silver)
        };
        #endregion
    }
}
