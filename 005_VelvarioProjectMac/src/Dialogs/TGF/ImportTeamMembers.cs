/*
 * Shows a bundled HTML list of portal team members who are not yet resources in the open project.
 * On import, it merges the members the page returns into the project's resource pool. On load it
 * refreshes team member data and pushes the filtered list into the page through setMembers. On
 * import it reads the selection back through getMembers and validates it with MergePoolCheck. It
 * then either shows a localized error, or merges and closes. The public flags tell the caller how
 * the dialog ended.
 */
namespace Velvario.ProjectMac.Dialogs.TGF
{
  using AppKit;
  using ValdeTra.Mpp;
  using ValdeTra.src.support.Tracking;
  using Newtonsoft.Json;
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Linq;

  public class ImportTeamMembers : HtmlDialogHost
  {
    /// <summary>
    /// Only the add-team-member click sets AddTeamMember. A successful import sets both Imported
    /// and Exit; cancel or the close button sets Exit alone.
    /// </summary>
    public bool AddTeamMember = false;
    public bool Imported = false;
    public bool Exit = false;

    public ImportTeamMembers()
    {
      Size = new CoreGraphics.CGSize(811, 641);
      ClickHandlersById.Add("add-team-member", AddTeamMemberClick);
      ClickHandlersById.Add("import", ImportClick);
      ClickHandlersById.Add("cancel", CancelClick);
      Html = ReadHtmlFromProject("ImportTeamMembers.html");
    }

    private void AddTeamMemberClick()
    {
      Tracking.Track_Click_AddTeamMember(Tracking.AddTeamMemberSources.FromImportTeamMembersDialog);
      AddTeamMember = true;
      Close();
    }

    public override void OnClosePressed()
    {
      Tracking.TrackEvent(Tracking.TrackedEvents.Tracking_TGF_ImportTeamMembers_Cancel);
      Exit = true;
      base.OnClosePressed();
    }

    private List<PoolResource> GetCheckedTeamMembers()
    {
      // Expects the page to return a JSON array of objects with Name and Email properties.
      var members = JsonConvert.DeserializeObject<List<Member>>(CallJavascript("getMembers()"));
      var res = new List<PoolResource>();
      foreach (var member in members)
      {
        // When Name is null or empty, the member's Email is used as the resource name too.
        res.Add(new PoolResource(!string.IsNullOrEmpty(member.Name) ? member.Name : member.Email, member.Email, true));
      }
      return res;
    }

    public class Member
    {
      public string Name { get; set; }
      public string Email { get; set; }
    }

    /// <summary>
    /// Maps each non-OK check result to the localization key of its error message. A result missing
    /// from this map would throw KeyNotFoundException at the lookup in ImportClick.
    /// </summary>
    private static readonly IReadOnlyDictionary<MPPFile.MergePoolCheckResult, string> _mergePoolCheckErrorMessages = new Dictionary<MPPFile.MergePoolCheckResult, string>
    {
        { MPPFile.MergePoolCheckResult.Duplicate, "kResource_Import_CheckDuplicate" },
        { MPPFile.MergePoolCheckResult.Empty, "kResource_Import_CheckEmpty" },
        { MPPFile.MergePoolCheckResult.Format, "kResource_Export_CheckFormat" }
    };

    private void ImportClick()
    {
      var teamMembers = GetCheckedTeamMembers();
      // The check uses the same list and flag as the merge below, so it validates exactly what
      // will be merged.
      var isMerge = AlveTra.Global.app.mFile.MergePoolCheck(teamMembers, false);

      if (isMerge != MPPFile.MergePoolCheckResult.OK)
      {
        ErrorHandler.ShowMessage(AlveTra.Global.app.Lang.ValueForKey(_mergePoolCheckErrorMessages[isMerge]),
                                 NSAlertStyle.Informational);
        return;
      }
      // The merge runs only after the check returned OK; on any other result the dialog stays
      // open.
      AlveTra.Global.app.mFile.MergePool(teamMembers, false);
      Imported = true;
      Exit = true;
      Close();
      Tracking.TrackEvent(Tracking.TrackedEvents.Tracking_TGF_ImportTeamMembers_Import);
    }

    private void CancelClick()
    {
      Tracking.TrackEvent(Tracking.TrackedEvents.Tracking_TGF_ImportTeamMembers_Cancel);
      Exit = true;
      Close();
    }

    public override void OnFinishedLoad(string url)
    {
      try
      {
        // A failure to set the localized button label is ignored, so loading still continues.
        SetInputValueById("import", AlveTra.Global.app.Lang.ValueForKey("TgfDlg_ImportTeamMembers_Import"));
      }
      catch (Exception)
      {
      }
      // The shared team member data is refreshed first, then RefreshTeamMembers renders it into
      // the page.
      UPSHelper.Instance.RefreshTeamMembers();
      RefreshTeamMembers();
    }

    public void RefreshTeamMembers()
    {
      try
      {
        var members = UPSHelper.Instance.TeamMembers;
        if (members == null || members.Length == 0)
          CallJavascript("setMembers([])");
        else
        {
          // Drops team members whose Email equals an existing resource's EmailAddress, using an
          // exact, case-sensitive comparison. GetAllResources is called once per member. Null
          // names and emails become empty strings.
          var membersJsonArray = members
                .Where(tm => !AlveTra.Global.app.mFile.GetAllResources().Any(r => ((Resource)r).EmailAddress == tm.Email))
                .Select(teamMember => new Member { Name = teamMember.Name ?? string.Empty, Email = teamMember.Email ?? string.Empty });
          // Serialized twice: the inner call makes the JSON array text and the outer call turns it
          // into a JavaScript string literal. So setMembers gets a JSON string here, but an array
          // literal in the empty case. For example, one member gives
          // setMembers("[{\"Name\":\"A\",\"Email\":\"B\"}]").
          CallJavascript("setMembers(" + JsonConvert.SerializeObject(JsonConvert.SerializeObject(membersJsonArray)) + ")");
        }
      }
      catch (Exception)
      {
      }
    }
  }
}
