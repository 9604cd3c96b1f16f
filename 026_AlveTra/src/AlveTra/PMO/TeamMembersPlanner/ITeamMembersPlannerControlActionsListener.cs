using ValdeTra.Mpp;

namespace AlveTra.PMO.TeamMembersPlanner
{
	/// <summary>
	/// The host of the team members planner screen: opens the dialogs the planner asks for and
	/// follows its vertical scroll.
	/// </summary>
	public interface ITeamMembersPlannerControlActionsListener
	{
		void SetVerticalScrollValue(int value);
		void ShowResourceInformationDialog(Resource resource);
		void ShowTaskInformationDialog(Task task);
		void ShowTimescaleDialog();
		void ShowZoomDialog();
	}
}
