/*
 * Backs the team members table with an array of view models: it answers the row count, reorders
 * the array when the table's sort descriptors change, and turns row indexes into members for the
 * edit, delete and check actions. The owning dialog replaces the array after each load and sets
 * the three callbacks. It learns of sort changes through OnSortDescriptorChanged.
 */
using System;
using System.Linq;
using AppKit;
using Foundation;
using SolroTro.Models;
using static SolroTro.Models.GetTeamMembersInfoResponse;

namespace Velvario.ProjectMac.Unify.Team
{
	public class TeamDataSource : NSTableViewDataSource
	{

		public Action<TeamMemberInfo> OnDeleteTeamMember;
		public Action<TeamMemberInfo> OnEditTeamMember;
		public Action OnSortDescriptorChanged;

		private TeamMemberInfoViewModel[] _teamMembersList;

		public TeamDataSource(TeamMemberInfoViewModel[] teamMembersList)
		{
			_teamMembersList = teamMembersList;

		}

		/// <summary>
		/// Only the first descriptor's Ascending flag is read, and the ordering key is always the
		/// member's email. The sorted copy replaces the array, so row indexes shift afterwards.
		/// </summary>
		public void Sort(NSSortDescriptor[] sortDescriptors)
		{

			string key = sortDescriptors[0].Key;
			bool isAscending = sortDescriptors[0].Ascending;

			TeamMemberInfoViewModel[] sortedArray = null;

			if (isAscending)
				sortedArray = _teamMembersList.OrderBy(teamMember => teamMember.TeamMemberInfo.Email).ToArray();
			else
				sortedArray = _teamMembersList.OrderByDescending(teamMember => teamMember.TeamMemberInfo.Email).ToArray();

			if (sortedArray != null)
				_teamMembersList = sortedArray;

		}

		/// <summary>
		/// The selected item is captured before sorting and found again by reference afterwards, so
		/// the same member stays selected at its new row. The callback runs after the reload so the
		/// owner can store the new descriptor.
		/// </summary>
		public override void SortDescriptorsChanged(NSTableView tableView, NSSortDescriptor[] oldDescriptors)
		{
			var row = tableView.SelectedRow >= 0 ? _teamMembersList[(int)tableView.SelectedRow] : null;

			var sortDescriptions = tableView.SortDescriptors;

			Sort(sortDescriptions);
			tableView.ReloadData();

			OnSortDescriptorChanged?.Invoke();
			if (row != null)
			{
				int index = 0;
				bool found = false;
				foreach (var item in _teamMembersList)
				{

					if (item == row)
					{
						found = true;
						break;
					}
					
					index++;
				}

				if (found)
					tableView.SelectRow(index, false);

			}
		}

		public override nint GetRowCount(NSTableView tableView)
		{
			return _teamMembersList.Length;
		}

		public void UpdateTeamMembersList(TeamMemberInfoViewModel[] teamMembersList)
		{
			_teamMembersList = teamMembersList;
		}

		public TeamMemberInfoViewModel[] GetTeamMembers()
		{
			return _teamMembersList;
		}

		public void DeleteTeamMember(int index)
		{

			var teamMember = _teamMembersList[index];

			OnDeleteTeamMember?.Invoke(teamMember.TeamMemberInfo);

		}

		public void EditTeamMember(int index)
		{

			var teamMember = _teamMembersList[index];

			OnEditTeamMember?.Invoke(teamMember.TeamMemberInfo);

		}

		public System.Collections.Generic.List<TeamMemberInfo> GetCheckedMembers()
		{
			return _teamMembersList.Where(item => item.IsChecked.Value).Select(item => item.TeamMemberInfo).ToList();
		}

		public TeamMemberInfoViewModel GetTableItem(int index)
		{
			return _teamMembersList[index];
		}

		public void SetItemChecked(int index)
		{
			// Flips the check state. A null value stays null under lifted negation.
			_teamMembersList[index].IsChecked = !_teamMembersList[index].IsChecked;
		}

	}
}
