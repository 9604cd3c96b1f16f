/*
 * Rectangle of a drawn assignment bar in planner pixels; Clone copies all four floats so a drag
 * copy can move independently of the original.
 */
namespace AlveTra.PMO.TeamMembersPlanner.Models
{
    public class DrawingInfo
    {
        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }

        public DrawingInfo Clone()
        {
            return new DrawingInfo()
            {
                X = X,
                Y = Y,
                Width = Width,
                Height = Height,
            };
        }
    }
}
