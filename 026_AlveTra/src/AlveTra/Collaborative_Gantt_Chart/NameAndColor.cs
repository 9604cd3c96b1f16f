/*
 * Holds a display name paired with a drawing colour.
 */
using AlveTra.PseudoDrawing;

namespace AlveTra.Collaborative_Gantt_Chart
{
    public class NameAndColor
    {
        public string Name { get; set; }

        public Color Color { get; set; }
    }
}
