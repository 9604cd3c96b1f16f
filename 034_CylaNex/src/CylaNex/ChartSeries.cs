/*
 * One chart line: its legend name, colour, dash style and data points. Each point pairs an axis
 * label with a Y value, and Chart places it by how many axis labels have a lower OrderId.
 */
using AlveTra.PseudoDrawing;

namespace CylaNex
{
    public class ChartSeries
    {
        public class DataPoint
        {
            public readonly ChartLabel Label;
            public readonly float Y;

            public DataPoint(ChartLabel label, float y)
            {
                Label = label;
                Y = y;
            }
        }
        public string Name;
        public Color Color;
        public DataPoint[] Data;
        public DashStyle Style;
    }
}
