using System;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// A shape drawn over the Gantt chart of a view, attached to a task bar or to a date of the
    /// timescale. Coordinates holds MPPPoint values.
    /// </summary>
    public class Drawing
    {
        /// <summary>
        /// Shape codes as the file stores them; the Pascal-case names are the ones the drawing code
        /// switches on.
        /// </summary>
        public enum ShapeTypes
        {
            LINE = 1,
            ARROW = 2,
            RECTANGLE = 3,
            OVAL = 4,
            ARC = 5,
            POLYGON = 6,
            TEXT_BOX = 7,

            Line = LINE,
            Arrow = ARROW,
            Rectangle = RECTANGLE,
            Oval = OVAL,
            Pie = ARC,
            Polygon = POLYGON,
            TextBox = TEXT_BOX
        }

        public int Type;
        public int Pos_H_Task;
        public int Pos_V_Task;
        public int Pos_ID_Task;
        public int AttachmentPoint;
        public int SizeWidth;
        public int SizeHeight;
        public int ZOrder;
        public int Fill_Color;
        public int Fill_Pattern;
        public int Line_Color;
        public int Line_Line;
        public DateTime Pos_Date_Tml;
        public int Pos_V_Tml;
        public bool AttachedToTimescale;
        public int Orientation;
        public string Text = string.Empty;
        public ArrayList Coordinates = new ArrayList();
    }
}
