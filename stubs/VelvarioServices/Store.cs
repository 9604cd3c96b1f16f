// Stands in for the data behind the vendor's account service and Drive365: one JSON file, store.json, in the
// data folder (accounts with their token and the subscription a test wrote there, teams with their members,
// divisions and global template, Drive365's files with their names and folders, shares, the mails the service
// would send, master subprojects), and the files' contents under drive365/ beside it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SolroTro;
using SolroTro.Models;

namespace VelvarioServices
{
	public class Store
	{
		public class Account
		{
			public string Token;
			/// <summary>The email of the team's owner, for a member of a team.</summary>
			public string Team;
			/// <summary>Written only by a test into store.json; no call of the service sets it.</summary>
			public JObject Subscription;
		}

		public class Team
		{
			public int Id;
			public List<GetTeamMembersInfoResponse.TeamMemberInfo> Members = new List<GetTeamMembersInfoResponse.TeamMemberInfo>();
			public List<DivisionInformation> Divisions = new List<DivisionInformation>();
			public TemplateOptions Global;
		}

		public class File
		{
			public int Number;
			public string Name, Folder;
			public int Version;
			public DateTime LastEdited;
		}

		public class Share
		{
			public string ExternalId, FromEmail, ToEmail, Drive365FileId, ProjectName, ShareAs, ViewName;
		}

		public class Mail
		{
			public string From, To, Subject, Text;
			public DateTime Time;
		}

		public Dictionary<string, Account> Accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
		/// <summary>By the owner's email.</summary>
		public Dictionary<string, Team> Teams = new Dictionary<string, Team>(StringComparer.OrdinalIgnoreCase);
		/// <summary>By file id.</summary>
		public Dictionary<string, File> Files = new Dictionary<string, File>();
		public List<Share> Shares = new List<Share>();
		public List<Mail> Mails = new List<Mail>();
		/// <summary>A subproject's file id to its master's.</summary>
		public Dictionary<string, string> Masters = new Dictionary<string, string>();
		public int LastNumber;

		[JsonIgnore] string folder;

		/// <summary>Reads store.json from the folder, or starts empty.</summary>
		public static Store Open(string folder)
		{
			var path = Path.Combine(folder, "store.json");
			var store = System.IO.File.Exists(path) ? JsonConvert.DeserializeObject<Store>(System.IO.File.ReadAllText(path)) : new Store();
			store.folder = folder;
			Directory.CreateDirectory(Path.Combine(folder, "drive365"));
			return store;
		}

		public void Save() => System.IO.File.WriteAllText(Path.Combine(folder, "store.json"), JsonConvert.SerializeObject(this, Formatting.Indented));

		public string ContentPath(string fileId) => Path.Combine(folder, "drive365", fileId);

		/// <summary>The account the email and token sign in, or null.</summary>
		public Account SignedIn(string email, string token) =>
			email != null && Accounts.TryGetValue(email, out var account) && token != null && account.Token == token ? account : null;

		/// <summary>The account's team, made on its owner's first call with the owner as its first member; null out of a team.</summary>
		public Team TeamOf(string email)
		{
			if (email == null || !Accounts.TryGetValue(email, out var account) || account.Team == null)
				return null;
			if (!Teams.TryGetValue(account.Team, out var team))
				Teams[account.Team] = team = new Team
				{
					Id = ++LastNumber,
					Members = { new GetTeamMembersInfoResponse.TeamMemberInfo { Name = account.Team, Email = account.Team, Role = GetTeamMembersInfoResponse.Roles.Editor, IsTeamOwner = true, IsAdmin = true } }
				};
			return team;
		}

		public static string PersonalFolder(string email) => "personal-" + email.ToLowerInvariant();

		public static string TeamFolder(Team team) => "team-" + team.Id;

		/// <summary>The folders the account may read and write: its own and its team's, with the team's divisions' folders.</summary>
		public IEnumerable<string> FoldersOf(string email)
		{
			yield return PersonalFolder(email);
			var team = TeamOf(email);
			if (team == null)
				yield break;
			yield return TeamFolder(team);
			foreach (var division in team.Divisions.Where(d => d.FolderId != null))
				yield return division.FolderId;
		}

		public void Record(string from, string to, string subject, string text) =>
			Mails.Add(new Mail { From = from, To = to, Subject = subject, Text = text, Time = DateTime.UtcNow });
	}
}
