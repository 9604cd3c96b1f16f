using CoreGraphics;
using Foundation;
using AppKit;
using SolroTro.src.Models;
using System.Drawing;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac.Dialogs.TGF
{
	/// <summary>
	/// Shows the portal team-members page in a 940x700 dialog. It can optionally open the
	/// add-member modal on first load and show a don't-show-again checkbox. When the dialog closes,
	/// a ticked checkbox is saved to user defaults and the team-member list is refreshed.
	/// </summary>
	public class TeamMembersDialog : HtmlDialogHost
	{
		/// <summary>
		/// Cleared after the first load, so later reloads do not reopen the add-member modal.
		/// </summary>
		bool _openAddTeamMember;
		bool _dontShowAgainBox;

		public TeamMembersDialog(bool openAddTeamMember = false, bool dontShowAgainBox = false)
		{
			_dontShowAgainBox = dontShowAgainBox;
			SetAuthCookies = true;
			AddUIRunJavaScriptConfirmationPanelEvent = true;
			Size = new Size(940, 700);
			Url = SolroTro.src.TgfUrls.Portal.TeamMembers;
			_openAddTeamMember = openAddTeamMember;
		}

		public override bool ReloadFrameIfNotAllowed()
		{
			return true;
		}

		public override bool IsAllowedUrl(string url)
		{
			// Only the exact team-members URL is allowed; different query strings or fragments
			// fail the comparison.
			return url == SolroTro.src.TgfUrls.Portal.TeamMembers;
		}

		public override void OnFinishedLoad(string url)
		{
			if (_dontShowAgainBox)
			{
				CallJavascript("ShowDontShowAgainBox()");
			}

			if (_openAddTeamMember)
			{
				_openAddTeamMember = false;
				// Opens the add-member modal via jQuery on the loaded page.
				CallJavascript("$('#addUserModal').modal('show');");
			}
		}

		public override void Close()
		{
			if (_dontShowAgainBox)
			{
				var dontShowAgain = false;
				// TryParse leaves dontShowAgain false when it fails, so the preference is saved
				// only for a parsed "true".
				var isSet = bool.TryParse(CallJavascript("GetDontShowAgainValue()"), out dontShowAgain);

				if (dontShowAgain && isSet)
				{
					// The string "true" is stored under this key and Synchronize flushes it
					// immediately.
					NSUserDefaults.StandardUserDefaults.SetString("true", "TeamMembersDialog_DontShowAgain");
					NSUserDefaults.StandardUserDefaults.Synchronize();
				}
			}

			base.Close();
			// Runs after the dialog has closed so the team list reflects changes made in the page.
			UPSHelper.Instance.RefreshTeamMembers();

		}

		public override void OnClosePressed()
		{
			base.OnClosePressed();
			Tracking.TrackEvent(Tracking.TrackedEvents.TeamMembersDialogCancel);
		}
	}
}
