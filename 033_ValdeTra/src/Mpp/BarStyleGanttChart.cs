namespace ValdeTra.Mpp
{
    /// <summary>
    /// One bar style of a Gantt chart view: the start, middle and end shapes with their colours,
    /// the fields shown around the bar, the tasks it applies to and the dates it runs between.
    /// Colours are palette indexes unless Color_RGB is set.
    /// </summary>
    public class BarStyleGanttChart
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
        /// Field ids of the texts left, right, above, below and inside the bar; 65535 for none.
        /// </summary>
        public int Bar_Left = ViewData.DATA_DRAWING;
        public int Bar_Right = ViewData.DATA_DRAWING;
        public int Bar_Top = ViewData.DATA_DRAWING;
        public int Bar_Bottom = ViewData.DATA_DRAWING;
        public int Bar_Inside = ViewData.DATA_DRAWING;

        public string Style_Name = "";

        /// <summary>
        /// Flags of the task kinds the style shows for and hides for.
        /// </summary>
        public long Style_ShowForTasks;
        public long Style_HideForTasks;

        public int Style_Row;

        /// <summary>
        /// Field ids of the dates the bar runs from and to.
        /// </summary>
        public int Style_From = ViewData.DATA_DRAWING;
        public int Style_To = ViewData.DATA_DRAWING;

        public int Bar_Type;
        public bool Color_RGB;

        /// <summary>
        /// Marks one of the standard styles (1 task, 2 summary, 3 milestone); 0 for others.
        /// </summary>
        public int Standard = 0;

        public BarStyleGanttChart()
        {
        }

        public BarStyleGanttChart(int startShape, int startType, int startColor, int middleShape, int middlePattern, int middleColor,
            int endShape, int endType, int endColor, int barLeft, int barRight, int barTop, int barBottom, int barInside,
            string styleName, long showForTasks, long hideForTasks, int styleRow, int styleFrom, int styleTo, int barType, bool colorRGB)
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
            Style_Name = styleName;
            Style_ShowForTasks = showForTasks;
            Style_HideForTasks = hideForTasks;
            Style_Row = styleRow;
            Style_From = styleFrom;
            Style_To = styleTo;
            Bar_Type = barType;
            Color_RGB = colorRGB;
        }

        public BarStyleGanttChart(int startShape, int startType, int startColor, int middleShape, int middlePattern, int middleColor,
            int endShape, int endType, int endColor, int barLeft, int barRight, int barTop, int barBottom, int barInside,
            string styleName, long showForTasks, int styleRow, int styleFrom, int styleTo, int barType, bool colorRGB = false)
            : this(startShape, startType, startColor, middleShape, middlePattern, middleColor, endShape, endType, endColor,
                  barLeft, barRight, barTop, barBottom, barInside, styleName, showForTasks, 0, styleRow, styleFrom, styleTo, barType, colorRGB)
        {
        }

        /// <summary>
        /// Whether every value of the style, shapes, colours, texts, tasks and dates, equals the other's.
        /// </summary>
        public bool IsSameAs(BarStyleGanttChart other)
        {
            return other != null && Start_Shape == other.Start_Shape && Start_Type == other.Start_Type && Start_Color == other.Start_Color
                && Middle_Shape == other.Middle_Shape && Middle_Pattern == other.Middle_Pattern && Middle_Color == other.Middle_Color
                && End_Shape == other.End_Shape && End_Type == other.End_Type && End_Color == other.End_Color
                && Bar_Left == other.Bar_Left && Bar_Right == other.Bar_Right && Bar_Top == other.Bar_Top && Bar_Bottom == other.Bar_Bottom
                && Bar_Inside == other.Bar_Inside && Style_Name == other.Style_Name && Style_ShowForTasks == other.Style_ShowForTasks
                && Style_HideForTasks == other.Style_HideForTasks && Style_Row == other.Style_Row && Style_From == other.Style_From
                && Style_To == other.Style_To && Bar_Type == other.Bar_Type && Color_RGB == other.Color_RGB && Standard == other.Standard;
        }

        /// <summary>
        /// Turns palette colours into stored RGB values (red in the low byte), so the style reads the same in any file.
        /// </summary>
        public void UpdateColors()
        {
            if (Color_RGB)
                return;
            Start_Color = MPPColors.GetColor(Start_Color, false).MPPRGB();
            Middle_Color = MPPColors.GetColor(Middle_Color, false).MPPRGB();
            End_Color = MPPColors.GetColor(End_Color, false).MPPRGB();
            Color_RGB = true;
        }
    }
}
