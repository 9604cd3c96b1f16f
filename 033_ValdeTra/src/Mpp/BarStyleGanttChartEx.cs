/*
 * Holds one task's own Gantt bar format over the bar style whose type is Bar_Type. Fields are
 * public and set one by one or all at once through the full constructor. UpdateColors rewrites the
 * three colours in place, and Color_RGB records whether they already hold RGB values.
 */
namespace ValdeTra.Mpp
{
    /// <summary>
    /// The bar format a single task sets for itself over the bar style of type Bar_Type.
    /// </summary>
    public class BarStyleGanttChartEx
    {
        public int Start_Shape;
        public int Start_Type;
        public int Start_Color;
        public int Middle_Shape;
        public int Middle_Pattern;
        public int Middle_Color;
        public int End_Shape;
        public int End_Type;
        public int End_Color;
        /// <summary>
        /// The five bar fields start at ViewData.DATA_DRAWING only with the empty constructor; the
        /// full constructor overwrites them.
        /// </summary>
        public int Bar_Left = ViewData.DATA_DRAWING;
        public int Bar_Right = ViewData.DATA_DRAWING;
        public int Bar_Top = ViewData.DATA_DRAWING;
        public int Bar_Bottom = ViewData.DATA_DRAWING;
        public int Bar_Inside = ViewData.DATA_DRAWING;
        public int Bar_Type;
        public bool Color_RGB;

        public BarStyleGanttChartEx()
        {
        }

        /// <summary>
        /// colorRGB defaults to false, so the colours passed count as palette indexes until
        /// UpdateColors runs.
        /// </summary>
        public BarStyleGanttChartEx(int startShape, int startType, int startColor, int middleShape, int middlePattern, int middleColor,
            int endShape, int endType, int endColor, int barLeft, int barRight, int barTop, int barBottom, int barInside, int barType, bool colorRGB = false)
        {
            Start_Shape = startShape;
            Start_Type = startType;
            Start_Color = startColor;
            Middle_Shape = middleShape;
            Middle_Pattern = middlePattern;
            Middle_Color = middleColor;
            End_Shape = endShape;
            End_Type = endType;
            End_Color = endColor;
            Bar_Left = barLeft;
            Bar_Right = barRight;
            Bar_Top = barTop;
            Bar_Bottom = barBottom;
            Bar_Inside = barInside;
            Bar_Type = barType;
            Color_RGB = colorRGB;
        }

        /// <summary>
        /// Turns palette colours into stored RGB values (red in the low byte), so the format reads the same in any file.
        /// </summary>
        public void UpdateColors()
        {
            if (Color_RGB)
                return;
            Start_Color = MPPColors.GetColor(Start_Color, false).MPPRGB();
            Middle_Color = MPPColors.GetColor(Middle_Color, false).MPPRGB();
            End_Color = MPPColors.GetColor(End_Color, false).MPPRGB();
            // Set only after all three conversions, so a second call returns early instead of
            // reading RGB values as palette indexes.
            Color_RGB = true;
        }
    }
}
