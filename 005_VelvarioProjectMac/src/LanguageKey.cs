namespace Velvario.ProjectMac
{
	/// <summary>
	/// Keys of the language dictionary the screens read their captions by.
	/// </summary>
	public static class LanguageKey
	{
		public const string kView_Team_Planner = nameof(kView_Team_Planner);
		public const string kTeamPlanner_UnassignedTasks = nameof(kTeamPlanner_UnassignedTasks);
	}
}
