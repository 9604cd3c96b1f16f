namespace ValdeTra.Mpp
{
    /// <summary>
    /// The bar colours a single task sets for itself in a team planner view.
    /// </summary>
    public class BarStyleTeamPlannerEx : BarStyleTeamPlanner
    {
        public BarStyleTeamPlannerEx(int fillColor, int borderColor)
        {
            Fill_Color = fillColor;
            Border_Color = borderColor;
        }
    }
}
