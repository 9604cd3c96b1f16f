/*
 * Lets the user pick which subscription team members are assigned to one task. The constructor
 * records the task's current resources, maps the HTML buttons to handlers by element id, and loads
 * the bundled page. After the page loads, the team-member list is refreshed and pushed into it,
 * with members already assigned marked as checked. Assign reads the checked members back, checks
 * and merges them into the project's resource pool, and rewrites the task's resource-names field.
 * The public flags Exit, AddTeamMember and Assigned tell the caller how the dialog ended.
 */
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using ValdeTra.Mpp;
using Newtonsoft.Json;
using SolroTro;
using AppKit;
using System;

namespace Velvario.ProjectMac.Dialogs.TGF
{
	public class AssignTeamMembers :HtmlDialogHost
	{
		
		public Action AssignPressed;

		/// <summary>
		/// This snapshot is taken once in the constructor, so later changes to the task's
		/// assignments are not reflected in the checked marks.
		/// </summary>
		Task _selectedTask;
		List<Resource> _resourcesList;

		public bool Exit;

		public bool AddTeamMember;

		public bool Assigned;

		public AssignTeamMembers (Task task)
		{
			_selectedTask = task;
			GetResourcesFromAssignments ();

			Size = new CGSize (811, 641);

			ClickHandlersById.Add ("add-team-member", AddTeamMemberClick);
			ClickHandlersById.Add ("assign", AssignClick);
			ClickHandlersById.Add ("cancel", CancelClick);

			Html = ReadHtmlFromProject ("AssignTeamMembers.html");
		}

		void AddTeamMemberClick ()
		{
			AddTeamMember = true;
			Close ();
		}
			
		void CancelClick()
		{
			Exit = true;
			Close ();
		}

		public void AssignClick ()
		{
			var teamMembers = GetCheckedTeamMembers();

			// Nothing is merged or changed on the task unless the pool check returns OK. A non-OK
			// result shows the matching localized message and leaves the dialog open.
			var mergePoolCheckResult = AlveTra.Global.app.mFile.MergePoolCheck(teamMembers, false);
			if (mergePoolCheckResult != MPPFile.MergePoolCheckResult.OK)
			{
				ErrorHandler.ShowMessage (AppDelegate.lang.ValueForKey (m_MergePoolCheckErrorMessages [mergePoolCheckResult]),NSAlertStyle.Informational);
				return;
			}

			AlveTra.Global.app.mFile.MergePool(teamMembers, false);

			var aminMemberString = GetFinalResourcesList(teamMembers);
			_selectedTask.SetField((int)Column.TASK_RESOURCE_NAMES, aminMemberString, true, false, null, false, false);
			Assigned = true;
			Exit = true;

			Close ();
		}

		public override void OnClosePressed ()
		{
			Exit = true;
			base.OnClosePressed ();
		}
			
		/// <summary>
		/// Maps each non-OK merge-pool check result to the language key of the message shown for
		/// it.
		/// </summary>
		static readonly IReadOnlyDictionary <MPPFile.MergePoolCheckResult, string> m_MergePoolCheckErrorMessages = new Dictionary <MPPFile.MergePoolCheckResult, string>
		{
			{MPPFile.MergePoolCheckResult.Duplicate, "kResource_Import_CheckDuplicate"},
			{MPPFile.MergePoolCheckResult.Empty, "kResource_Import_CheckEmpty" },
			{MPPFile.MergePoolCheckResult.Format, "kResource_Export_CheckFormat" },
		};

		/// <summary>
		/// Keeps an existing assignment, written as "Name[units]", when its resource is among the
		/// checked members (same name and email) or is not a team member at all. Team-member
		/// assignments that were unchecked are therefore dropped. Checked members not yet assigned
		/// are then appended by name, without units. Example: assigned are Ann (checked) and Bob
		/// (unchecked team member), plus Room (not a team member), and Cid is newly checked; the
		/// result is "Ann[units],Room[units],Cid".
		/// </summary>
		string GetFinalResourcesList(List<PoolResource> teamMembers)
		{
			var finalList = new List<string> ();

			foreach (ResourceAssignment assignment in _selectedTask.ResourceAssignments) 
			{
				if (assignment.Resource != null) 
				{					
					if (teamMembers.Any (teamMember => teamMember.Name == assignment.Resource.Name && teamMember.Email == assignment.Resource.EmailAddress) 
						|| !UPSHelper.Instance.IsTeamMember(assignment.Resource))
					{
                        finalList.Add (assignment.Resource.Name + "["+ assignment.Units+ "]");
					}
				}
			}

			foreach (var teamMember in teamMembers) 
			{
				if (!_resourcesList.Any (resource => (resource != null && resource.Name == teamMember.Name && resource.EmailAddress == teamMember.Email))) 
				{					
					finalList.Add (teamMember.Name);
				}
			}
			return string.Join (",", finalList);
		}

		List<PoolResource> GetCheckedTeamMembers()
		{			
			var result = Newtonsoft.Json.JsonConvert.DeserializeObject <List<ImportTeamMembers.Member>> (CallJavascript ("getMembers()"));
			var people = new List<PoolResource>();
			foreach (ImportTeamMembers.Member m in result)
			{
                // A member with no name is stored under its email, so the pool entry always has a
                // display name.
                people.Add (new PoolResource(!string.IsNullOrEmpty(m.Name)? m.Name : m.Email, m.Email, true));
			}
			return people;
		}

		public void RefreshTeamMembers()
		{
			try
			{
				var tms = UPSHelper.Instance.TeamMembers;
				// An empty list is passed as a bare array literal, while the non-empty case below
				// passes a quoted JSON string.
				if (tms == null || tms.Length == 0)
				{
					CallJavascript ("setMembers([])");
					return;
				}

				// Members are sorted by name before being sent, so the page lists them
				// alphabetically.
				var testString = GetTeamMembersString (tms.OrderBy (tm => tm.Name).ToArray ());

               CallJavascript("setMembers(" + JsonConvert.ToString (string.Format ("[{0}]", testString), '\'') + ")");
            }
			catch (Exception)
			{
			}
		}

		void GetResourcesFromAssignments()
		{
			_resourcesList = new List<Resource> ();
			foreach (ResourceAssignment resourceAssignment in _selectedTask.ResourceAssignments) 
			{
				// Null resources are added as well. Every later lookup on this list checks for
				// null.
				_resourcesList.Add (resourceAssignment.Resource);
			}
		}

		string GetTeamMembersString(SubscriptionResponse.TeamMember[] teamMembers)
		{
			var resultList = new List<string> ();

			foreach (var teamMember in teamMembers) 
			{
				var name = teamMember.Name ?? string.Empty;
				var email = teamMember.Email ?? string.Empty;
				// The checked mark matches on email only, whereas GetFinalResourcesList matches on
				// both name and email.
				if (_resourcesList.Any (r => r != null && r.EmailAddress == teamMember.Email))
				{
					// Checked is sent as the string "true" or "false", not as a JSON boolean.
					resultList.Add (JsonConvert.SerializeObject (new { Name = name, Email = email, Checked = "true" }));
				} 
				else 
				{
					resultList.Add (JsonConvert.SerializeObject (new { Name = name, Email = email, Checked = "false" }));
				}
			}
			return string.Join (",", resultList);
		}

		public override void OnFinishedLoad (string url)
		{
            try
            {
                SetInputValueById("assign", AlveTra.Global.app.Lang.ValueForKey("kAssign"));
            }
            catch (Exception)
            {

            }

			// The shared team-member cache is refreshed before the list is rebuilt from it.
			UPSHelper.Instance.RefreshTeamMembers ();
			RefreshTeamMembers ();
		}
	}
}
