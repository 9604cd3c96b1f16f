/*
 * Shows an HTML page for adding several team members at once, prefilled from the list passed to
 * the constructor, and reports success through PeopleAdded. The constructor sets the page URL,
 * size and auth cookies. When the add page finishes loading, the members are pushed into it
 * through JavaScript. When the browser later reaches the portal loading URL, the add counts as
 * done: it is tracked and the dialog closes. Close reads the page's "don't show again" box before
 * the base close runs.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using ValdeTra.src.support.Tracking;
using System.Drawing;
using System.Linq;
using Newtonsoft.Json;
using System;
using Velvario.Crypto;
using SolroTro.src;

namespace Velvario.ProjectMac.Dialogs.TGF
{
	public class AddNewPeopleDialog : HtmlDialogHost
	{
		readonly string urlAddNewPeople = SolroTro.src.TgfUrls.Portal.AddNewPeople;
		readonly string validRequestUrl = SolroTro.src.TgfUrls.Portal.Loading;
		readonly SolroTro.SubscriptionResponse.TeamMember[] _newTeamMembers;
		readonly bool _editableNames;
		readonly bool _dontShowAgainBox;
		public bool PeopleAdded;

		public AddNewPeopleDialog (SolroTro.SubscriptionResponse.TeamMember[] newTeamMembers, bool editableNames = false, bool dontShowAgainBox = false)
		{
			_dontShowAgainBox = dontShowAgainBox;
			SetAuthCookies = true;
			Size = new CGSize (940, 700);
			Url = this.urlAddNewPeople;
			_newTeamMembers = newTeamMembers;
			_editableNames = editableNames;
		}

		public override void OnFinishedLoad(string url)
		{
			// Reaching the loading URL is the only signal that the add succeeded, so PeopleAdded
			// is set only here.
			if (url == validRequestUrl) 
			{				
				ValdeTra.src.support.Tracking.Tracking.TrackEvent(ValdeTra.src.support.Tracking.Tracking.TrackedEvents.kTrackingAddPeopleToTeam);
				PeopleAdded = true;
				Close ();
			} 
			else if (url == urlAddNewPeople) 
			{
				SetLangStrings ();
				RegisterElementsToFitFontSize ();
				// Null names or emails become empty strings, so every entry has both keys, for
				// example {"Name":"","Email":"a@b"}.
				var newMembersDictionaryList = from teamMember in _newTeamMembers
					select  JsonConvert.SerializeObject(new { Name = teamMember.Name ?? string.Empty, Email = teamMember.Email ?? string.Empty });
				// The joined array is wrapped by JsonConvert.ToString as a single-quoted
				// JavaScript string literal with its quotes escaped. For example, one member gives
				// setMembers('[{"Name":"Ann","Email":"a@b"}]',false), where the flag is the
				// lower-cased editableNames.
				string callJs="setMembers(" + JsonConvert.ToString (string.Format ("[{0}]", string.Join(",", newMembersDictionaryList)), '\'') +  ","+_editableNames.ToString().ToLowerInvariant()+")";
				CallJavascript (callJs);
				if (_dontShowAgainBox)
				{
					CallJavascript ("ShowDontShowAgainBox()");
				}
			}
		}
		
		public override void Close ()
		{
			if (_dontShowAgainBox) {
				bool dontShowAgain = false;
				// Only a parsed true is written. A false value or an unparseable reply leaves any
				// earlier stored value unchanged.
				if (Boolean.TryParse (CallJavascript ("GetDontShowAgainValue()"), out dontShowAgain)) {
					//Save the info in the NSUserDefaults
					if (dontShowAgain) {
						NSUserDefaults.StandardUserDefaults.SetString("true", "AddNewPeopleDialog_DontShowAgain");
						NSUserDefaults.StandardUserDefaults.Synchronize ();
					}
				}
			}
			// The page is read before base.Close runs, because the checkbox value is taken from
			// the live page.
			base.Close ();
		}

		public override void OnClosePressed ()
		{
			base.OnClosePressed ();
			Tracking.TrackEvent(Tracking.TrackedEvents.kTrackingClosePeopleDialog);
		}
		
	}
}
