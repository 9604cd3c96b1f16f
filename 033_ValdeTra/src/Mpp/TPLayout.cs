namespace ValdeTra.Mpp
{
	/// <summary>
	/// The layout options of a team planner view.
	/// </summary>
	public class TPLayout
	{
		public int Textlines = 2;
		public int BarHeightTeamPlanner = 1;
		public int Rollup = 0;
		public bool HideUnassigned = false;
		public bool HideUnscheduled = false;
	}
}
