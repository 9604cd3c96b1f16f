namespace ValdeTra.Mpp
{
    /// <summary>
    /// One bar style of a team planner view; colours are ARGB values.
    /// </summary>
    public class BarStyleTeamPlanner
    {
        public int Bar_Type;
        public int Fill_Color;
        public int Border_Color;

        public BarStyleTeamPlanner()
        {
        }

        public BarStyleTeamPlanner(int barType, int fillColor, int borderColor)
        {
            Bar_Type = barType;
            Fill_Color = fillColor;
            Border_Color = borderColor;
        }
    }
}
