/*
 * Joins a grid of team members and a planner control into one screen. The constructor points the
 * planner's task, timescale and refresh callbacks at the listener and at this screen's
 * RefreshScreen, and sets the commands the screen offers. Fill initialises the grid with the file
 * and view, then gives the planner one item for each Resource of the view; RefreshScreen repeats
 * that rebuild and can keep the planner's date position. Dialog requests are passed to the
 * listener, and vertical scrolling moves the grid and reports the index to the listener.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using AlveTra.PMO.TeamMembersPlanner.Models;
using AlveTra.Screens;

using ValdeTra.Mpp;
using ValdeTra.Support.Collections;

namespace AlveTra.PMO.TeamMembersPlanner
{
	/// <summary>
	/// Screen of the team members planner view: the team members grid on the left and their
	/// assignments across all team projects on the right, both scrolled together.
	/// </summary>
	public class STeamMembersPlanner : ScreenControl
	{
		private readonly ITeamMembersPlannerControlActionsListener m_Listener;

		public GridControl.GridControl GridControl { get; private set; }

		public TeamMembersPlannerControl TeamMembersPlannerControl { get; private set; }

		public IReadOnlyList<TeamMemberItem> Items
		{
			get { return TeamMembersPlannerControl.Items; }
		}

		public STeamMembersPlanner(GridControl.GridControl gridControl, TeamMembersPlannerControl plannerControl, ITeamMembersPlannerControlActionsListener listener)
		{
			GridControl = gridControl;
			TeamMembersPlannerControl = plannerControl;
			m_Listener = listener;

			GridControl.ScreenControlParent = this;
			TeamMembersPlannerControl.ShowTaskInformationDialog = task => m_Listener.ShowTaskInformationDialog(task);
			TeamMembersPlannerControl.ShowTimescaleDialog = () => m_Listener.ShowTimescaleDialog();
			// A refresh the planner asks for goes through this screen, so the grid is rebuilt
			// along with the planner.
			TeamMembersPlannerControl.RefreshScreenController = (newItems, preserveScroll) => RefreshScreen(newItems, preserveScroll);

			CanChangeTable = false;
			CanFind = true;
			CanSelectAll = true;
			HasTimescale = true;
			HasZoom = true;
			CanViewTaskInformation = true;
		}

		public override void Fill(MPPFile mFile, string ViewName)
		{
			// A null file returns before base.Fill and leaves Filled unchanged.
			if (mFile == null) return;
			base.Fill(mFile, ViewName);
			Filled = true;
			GridControl.Init(mFile, View);
			FillPlanner();
		}

		private void FillPlanner()
		{
			// OfType keeps only the Resource entries of the view's list, skipping nulls and
			// entries of any other type.
			TeamMemberItem[] items = View.AllResources.OfType<Resource>().Select(r => new TeamMemberItem(r)).ToArray();
			TeamMembersPlannerControl.Init(View, items);
		}

		public override void RefreshScreen(bool newItems, bool preserveFocus = false)
		{
			if (View == null) return;
			// Read before the rebuild so the shown date can be scrolled back to afterwards.
			DateTime currentDate = TeamMembersPlannerControl.CurrentDate;
			GridControl.SetAllItems();
			GridControl.RefreshItems(newItems, preserveFocus);
			FillPlanner();
			// The date is scrolled back to only when focus is kept and the old date lies inside
			// the rebuilt range, both ends included; otherwise no scroll is made here.
			if (preserveFocus && TeamMembersPlannerControl.StartDate <= currentDate && currentDate <= TeamMembersPlannerControl.FinishDate)
			{
				TeamMembersPlannerControl.ScrollToDate(currentDate);
			}
			Invalidate(true);
		}

		public override void RefreshTable()
		{
			GridControl.RefreshColumns();
		}

		public override void RefreshScreenControl()
		{
			RefreshTable();
		}

		public override ArrayList GetSelectedItems()
		{
			return GridControl.SelectedItems.ToArrayList();
		}

		public override void ScrollVTo(int index)
		{
			if (!Filled) return;
			// A negative index scrolls the grid to row 0, but the listener gets the index as
			// passed: -3 gives row 0 and -3.
			GridControl.ScrollVTo(Math.Max(0, index));
			m_Listener.SetVerticalScrollValue(index);
		}

		public override void SelectAll()
		{
			GridControl.SelectAll(true);
		}

		public override void TaskInformation()
		{
			// No focused cell, a row whose Tag is not a Resource, or a null or group resource
			// shows no dialog.
			Resource resource = GridControl.FocusedCell?.PRow.Tag as Resource;
			if (resource != null && !resource.IsNull && !resource.IsGroup)
			{
				m_Listener.ShowResourceInformationDialog(resource);
			}
		}

		public override void ShowTimescale()
		{
			m_Listener.ShowTimescaleDialog();
		}

		public override void ShowZoom()
		{
			m_Listener.ShowZoomDialog();
		}

		public override void CloseEditControl()
		{
			if (GridControl.EditControl != null)
			{
				GridControl.HideEditControl();
			}
		}

		public override bool IsInEdit()
		{
			return GridControl.IsInEdit();
		}
	}
}
