/*
 * Hosts an HTML form for adding one team member, optionally prefilled with a name and email. The
 * form is filled once the add page loads. When a navigation toward the portal loading URL starts,
 * the add is treated as successful: the entered email is read back into NewTeamMemberEmailAddress,
 * PeopleAdded is set and the dialog closes.
 */
using System;
using AppKit;
using CoreGraphics;
using ValdeTra.src.support.Tracking;
using System.Drawing;
using Foundation;

namespace Velvario.ProjectMac.Dialogs.TGF
{
	public class AddNewTeamMemberDialog : HtmlDialogHost
	{
		readonly string urlAddNewTeamMember = SolroTro.src.TgfUrls.Portal.AddNewTeamMember;
		readonly string ValidRequestUrl = SolroTro.src.TgfUrls.Portal.Loading;

		public string NewTeamMemberEmailAddress { get; private set; } = "";

		public bool PeopleAdded;

		readonly string _teamMemberPrefillName;
		readonly string _teamMemberPrefilEmail;

		public AddNewTeamMemberDialog (string teamMemberPrefillName = "", string teamMemberPrefilEmail = "")
		{
			Size = new CoreGraphics.CGSize(508,600);
			SetAuthCookies = true;
			_teamMemberPrefilEmail = teamMemberPrefilEmail;
			_teamMemberPrefillName = teamMemberPrefillName;
			Url = urlAddNewTeamMember;
		}

		public override void StartedProvisionalLoad (string url)
		{
			// This is a prefix match on a starting navigation, so the Email input is read while
			// the form page is still displayed.
			if (url.StartsWith (ValidRequestUrl)) 
			{
				ValdeTra.src.support.Tracking.Tracking.TrackEvent(ValdeTra.src.support.Tracking.Tracking.TrackedEvents.kTrackingAddNewTeamMemberSuccess);
				// Callers read this after the dialog closes. It stays "" when the dialog is closed
				// any other way.
				NewTeamMemberEmailAddress = this.GetValueFromInputById("Email");
				PeopleAdded = true;
				Close ();
			}
		}

		public override void OnFinishedLoad (string url)
		{
			if(url == urlAddNewTeamMember)
			{
				// Empty or null prefills leave the form field as the page supplies it.
				if (!string.IsNullOrEmpty(_teamMemberPrefillName))
				{
					SetInputValueById ("Name", _teamMemberPrefillName);
				}

				if (!string.IsNullOrEmpty(_teamMemberPrefilEmail))
				{
					SetInputValueById ("Email", _teamMemberPrefilEmail);
				}
			}
		}

		public override void OnClosePressed ()
		{
			base.OnClosePressed ();
			ValdeTra.src.support.Tracking.Tracking.TrackEvent(ValdeTra.src.support.Tracking.Tracking.TrackedEvents.kTrackingClosePeopleDialog);
		}
	}
}
