// Stands in for the vendor's account service API under /ups/api/: the calls 022's clients (teams, divisions,
// organisation members, the global template, master subprojects, sharing), 028's Drive365 consumer (the
// subscription) and 008's team scheduling make, JSON POSTs of {Email, Token, ...}, over the store. Mail is
// recorded in the store, not sent. The subscription is the one a test wrote into store.json: no call sets
// one, and the other subscription, trial and account calls are not served.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SolroTro;
using SolroTro.Models;
using SolroTro.Models.Share;
using SolroTro.src.Errors;
using SolroTro.src.Models.Subprojects;
using ValdeTra.Mpp;
using Velvario.TeamScheduling.API.Models;
using Velvario.TeamScheduling.Metadata;
using Member = SolroTro.Models.GetTeamMembersInfoResponse.TeamMemberInfo;

namespace VelvarioServices
{
	static class AccountApi
	{
		/// <summary>A refused call: its status and the error body the clients read.</summary>
		class Refused : Exception
		{
			public readonly int Status;
			public Refused(int status, string message) : base(message) { Status = status; }
		}

		static Lang lang;

		public static void Map(WebApplication app, Store store)
		{
			void Post(string path, Func<JObject, string, object> answer, string emailField = "Email", bool signedIn = true) =>
				app.MapPost("/ups/api/" + path, async (HttpContext context) =>
				{
					var request = JObject.Parse(await new StreamReader(context.Request.Body).ReadToEndAsync());
					var email = (string)request[emailField];
					lock (store)
					{
						try
						{
							if (signedIn && store.SignedIn(email, (string)request["Token"]) == null)
								throw new Refused(401, "Not signed in");
							var result = answer(request, email);
							store.Save();
							return result as IResult ?? Results.Text(JsonConvert.SerializeObject(result), "application/json");
						}
						catch (Refused refused)
						{
							return Results.Text(JsonConvert.SerializeObject(new UpsApiErrorResponse { Message = refused.Message }), "application/json", null, refused.Status);
						}
					}
				});

			Store.Team Team(string email) => store.TeamOf(email) ?? throw new Refused(403, "Not a member of a team");
			Member MemberOf(Store.Team team, string email) =>
				team.Members.FirstOrDefault(m => string.Equals(m.Email, email, StringComparison.OrdinalIgnoreCase)) ?? throw new Refused(400, "Not a member of the team");
			DivisionInformation[] Divisions(Store.Team team) => team.Divisions.Select(d => new DivisionInformation
			{
				Id = d.Id, Name = d.Name, FolderId = d.FolderId,
				Members = team.Members.Where(m => m.Divisions.Contains(d.Id)).Select(m => new DivisionInformation.DivisionMemberInfo { Name = m.Name, Email = m.Email }).ToArray()
			}).ToArray();
			void Join(string email, string owner)
			{
				if (!store.Accounts.TryGetValue(email, out var account))
					store.Accounts[email] = account = new Store.Account();
				account.Team = owner;
			}

			// The subscription a test stored for the account, with its team's members, divisions and folder.
			Post("Subscription/GetSubscriptionDetailsV2", (r, email) =>
			{
				var subscription = (JObject)store.Accounts[email].Subscription?.DeepClone() ?? throw new Refused(404, "No subscription");
				var team = store.TeamOf(email);
				if (team != null)
				{
					subscription["OrganizationId"] = team.Id;
					subscription["IsInAnOrganization"] = true;
					subscription["Drive365OrganizationFolderId"] = Store.TeamFolder(team);
					subscription["TeamMembers"] = JArray.FromObject(team.Members.Select(m => new SubscriptionResponse.TeamMember(m.Name, m.Email, m.GetRole())));
					subscription["Divisions"] = JArray.FromObject(Divisions(team));
				}
				return subscription;
			});

			Post("Team/GetTeamMembersInfo", (r, email) =>
			{
				var team = Team(email);
				return new GetTeamMembersInfoResponse { Divisions = team.Divisions.Select(d => new GetTeamMembersInfoResponse.DivisionInfoShort(d)).ToArray(), Members = team.Members.ToArray() };
			});
			Post("Team/AddMember", (r, email) =>
			{
				var team = Team(email);
				var info = r["MemberInfo"].ToObject<Member>();
				var owner = store.Accounts[email].Team;
				if (team.Members.Any(m => string.Equals(m.Email, info.Email, StringComparison.OrdinalIgnoreCase)))
					throw new Refused(400, info.Email + " is already a member of the team");
				if (store.Accounts.TryGetValue(info.Email, out var other) && other.Team != null)
					throw new Refused(400, info.Email + " is a member of another team");
				info.Password = null;
				info.IsTeamOwner = false;
				team.Members.Add(info);
				Join(info.Email, owner);
				store.Record(email, string.IsNullOrEmpty((string)r["EmailRecipients"]) ? info.Email : (string)r["EmailRecipients"], "You were added to the team", info.Name);
				return new AddMemberResponse { MemberInfo = info };
			});
			Post("Team/UpdateMember", (r, email) =>
			{
				var team = Team(email);
				var info = r["TeamMemberInfo"].ToObject<Member>();
				var stored = MemberOf(team, info.Email);
				info.Password = null;
				info.IsTeamOwner = stored.IsTeamOwner;
				team.Members[team.Members.IndexOf(stored)] = info;
				return new UpdateTeamMemberResponse { TeamMemberInfo = info };
			});
			Post("Team/RemoveTeamMember", (r, email) =>
			{
				var team = Team(email);
				var member = MemberOf(team, (string)r["MemberEmail"]);
				if (member.IsTeamOwner)
					throw new Refused(400, "The team's owner cannot be removed");
				team.Members.Remove(member);
				store.Accounts[member.Email].Team = null;
				return Results.Ok();
			});
			Post("Team/ResetTeamMemberPassword", (r, email) =>
			{
				var member = MemberOf(Team(email), (string)r["TeamMemberInfo"]?["Email"]);
				store.Record(email, string.IsNullOrEmpty((string)r["EmailRecipients"]) ? member.Email : (string)r["EmailRecipients"], "Your password was reset", member.Name);
				return new ResetMemberPasswordResponse { TeamMemberInfo = member };
			});
			Post("Team/IsUserInAnotherTeam", (r, email) =>
				store.Accounts.TryGetValue((string)r["InvitedUserEmail"], out var invited) && invited.Team != null
				&& !string.Equals(invited.Team, store.Accounts.GetValueOrDefault(email ?? "")?.Team, StringComparison.OrdinalIgnoreCase),
				"InvitingUserEmail", false);
			Post("Team/SendTeamInvitation", (r, email) =>
			{
				Team(email);
				store.Record(email, (string)r["InvitedUserEmail"], "You are invited to join the team", null);
				return true;
			}, "InvitingUserEmail");

			Post("Divisions/Create", (r, email) =>
			{
				var team = Team(email);
				var name = ((string)r["Name"])?.Trim();
				var response = new CreateDivisionResponse { Name = name };
				if (string.IsNullOrEmpty(name))
					response.Errors.Add(BaseDivisionResponse.ErrorTypes.DivisionNameFormat);
				else if (team.Divisions.Any(d => string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase)))
					response.Errors.Add(BaseDivisionResponse.ErrorTypes.DivisionNameAlreadyUsed);
				else
					team.Divisions.Add(new DivisionInformation { Id = response.Id = ++store.LastNumber, Name = name });
				return response;
			});
			Post("Divisions/Remove", (r, email) =>
			{
				var team = Team(email);
				var division = team.Divisions.FirstOrDefault(d => d.Id == (int)r["DivisionId"]);
				var response = new RemoveDivisionResponse();
				if (division == null)
				{
					response.Errors.Add(BaseDivisionResponse.ErrorTypes.OtherErrors);
					return response;
				}
				foreach (var file in store.Files.Where(f => division.FolderId != null && f.Value.Folder == division.FolderId).ToList())
					if ((RemoveDivisionRequest.FilesActions)(int)r["FilesAction"] == RemoveDivisionRequest.FilesActions.DeleteAll)
						Drive365.Delete(store, file.Key);
					else
						file.Value.Folder = Store.TeamFolder(team);
				foreach (var member in team.Members)
					member.Divisions = member.Divisions.Where(id => id != division.Id).ToArray();
				team.Divisions.Remove(division);
				return response;
			});
			Post("Divisions/GetDivisionsForTeam", (r, email) => new GetDivisionsForTeamResponse { Divisions = Divisions(Team(email)) });
			Post("Divisions/SetMembers", (r, email) =>
			{
				var team = Team(email);
				var id = (int)r["DivisionId"];
				var response = new BaseDivisionResponse();
				if (!team.Divisions.Any(d => d.Id == id))
				{
					response.Errors.Add(BaseDivisionResponse.ErrorTypes.OtherErrors);
					return response;
				}
				var emails = r["MemberEmails"]?.ToObject<string[]>() ?? new string[0];
				foreach (var member in team.Members)
					member.Divisions = member.Divisions.Where(d => d != id).Concat(emails.Contains(member.Email, StringComparer.OrdinalIgnoreCase) ? new[] { id } : new int[0]).ToArray();
				return response;
			});
			Post("Divisions/CreateDivisionFolder", (r, email) =>
			{
				var division = Team(email).Divisions.FirstOrDefault(d => d.Id == (int)r["DivisionId"]) ?? throw new Refused(404, "No such division");
				division.FolderId ??= "division-" + division.Id;
				return new CreateDivisionFolderResponse { DivisionId = division.Id, FolderId = division.FolderId };
			});

			MembersResponse Organization(Store.Team team) =>
				new MembersResponse { MembersList = team.Members.Select(m => new MembersResponse.MemberModel { Name = m.Name, Email = m.Email }).ToList() };
			Post("Members/GetOrganizationMembers", (r, email) => Organization(Team(email)));
			Post("Members/AddOrganizationMembers", (r, email) =>
			{
				var team = Team(email);
				foreach (var added in r["InsertList"]?.ToObject<List<MembersResponse.MemberModel>>() ?? new List<MembersResponse.MemberModel>())
					if (!team.Members.Any(m => string.Equals(m.Email, added.Email, StringComparison.OrdinalIgnoreCase))
						&& !(store.Accounts.TryGetValue(added.Email, out var other) && other.Team != null))
					{
						team.Members.Add(new Member { Name = added.Name, Email = added.Email, Role = GetTeamMembersInfoResponse.Roles.ReadOnly });
						Join(added.Email, store.Accounts[email].Team);
					}
				return Organization(team);
			});
			Post("Members/SetDivisions", (r, email) =>
			{
				var team = Team(email);
				MemberOf(team, (string)r["UserEmail"]).Divisions = (r["Divisions"]?.ToObject<int[]>() ?? new int[0]).Where(id => team.Divisions.Any(d => d.Id == id)).ToArray();
				return new SetDivisionsResponse();
			});

			// The organisation's global template: none until an admin sets one.
			Post("Global/GetSettings", (r, email) =>
				new SettingsResponse { Success = true, Options = Team(email).Global ?? throw new Refused(404, "No global template") });
			Post("Global/SetSettings", (r, email) =>
			{
				var team = Team(email);
				var options = r["Options"].ToObject<TemplateOptions>();
				if (options.TeamOptionsOnly && team.Global != null)
				{
					team.Global.TeamOptions.RemoveAll(o => options.TeamOptions.Any(n => string.Equals(n.Email, o.Email, StringComparison.OrdinalIgnoreCase)));
					team.Global.TeamOptions.AddRange(options.TeamOptions);
				}
				else
				{
					options.TeamOptionsOnly = false;
					options.TeamId = team.Id;
					team.Global = options;
				}
				return new SettingsSetResponse { Success = true };
			});

			Post("MasterSubprojects/SaveSubprojectsInfo", (r, email) =>
			{
				foreach (var id in r["SubprojectGuids"].ToObject<string[]>())
					store.Masters[id] = (string)r["MasterProjectGuid"];
				return true;
			});
			Post("MasterSubprojects/GetSubprojectsInfo", (r, email) =>
				r["SubprojectGuids"].ToObject<string[]>().Where(store.Masters.ContainsKey)
					.Select(id => new SubprojectInfoResponse { SubprojectGuid = id, MasterProjectGuid = store.Masters[id] }).ToList());
			Post("MasterSubprojects/ShouldRefreshSubprojects", (r, email) =>
				r["SubprojectGuids"].ToObject<string[]>().Select(id => new SubprojectsRefresh
				{
					SubprojectGuid = id,
					ShouldBeRefreshed = store.Files.TryGetValue(id, out var file) && file.LastEdited > ((DateTime)r["LastUpdateRequestTime"]).ToUniversalTime()
				}).ToList());

			// A share: one per recipient, found again by its external id, which the mail carries.
			bool Share(string email, string toEmails, string fileId, string projectName, string shareAs, string viewName, string message)
			{
				foreach (var to in (toEmails ?? "").Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries))
				{
					var share = new Store.Share { ExternalId = Guid.NewGuid().ToString("N"), FromEmail = email, ToEmail = to, Drive365FileId = fileId, ProjectName = projectName, ShareAs = shareAs, ViewName = viewName };
					store.Shares.Add(share);
					store.Record(email, to, email + " shared " + projectName + " with you", message + "\nShare: " + JsonConvert.SerializeObject(new { FileId = fileId, share.ExternalId }));
				}
				return true;
			}
			Post("Share/SendEmail", (r, email) =>
			{
				var link = (string)r["ProjectLink"] ?? "";
				var param = link.Contains("mppFile=") ? Uri.UnescapeDataString(link.Substring(link.IndexOf("mppFile=") + 8).Split('&')[0]) : null;
				return Share(email, (string)r["ToEmails"], param?.Substring(param.IndexOf("://") + 3), (string)r["ProjectName"], (string)r["ShareAs"], null, (string)r["Message"]);
			});
			Post("Share/ShareView", (r, email) => Share(email, (string)r["ToEmails"], (string)r["FileId"], (string)r["ProjectName"], (string)r["ViewType"], (string)r["ViewName"], (string)r["Message"]));
			Post("Share/IsFileSharedWith", (r, email) => store.Shares.Any(s => s.Drive365FileId == (string)r["FileId"] && string.Equals(s.ToEmail, (string)r["ToEmail"], StringComparison.OrdinalIgnoreCase)));
			Post("Share/GetSharedFileInfo", (r, email) =>
			{
				var share = store.Shares.FirstOrDefault(s => s.ExternalId == (string)r["ExternalId"]) ?? throw new Refused(404, "No such share");
				return new GetSharedFileInfoResponse { ToEmail = share.ToEmail, FromEmail = share.FromEmail, Drive365FileId = share.Drive365FileId };
			});

			// Team scheduling: the team's projects on Drive365 with assignments of its members, read as the
			// application reads its open project, new or changed since the last update, and those gone.
			Post("TeamScheduling/GetUpdates", (r, email) =>
			{
				var team = Team(email);
				var emails = team.Members.Select(m => m.Email.ToLowerInvariant()).ToArray();
				var known = r["CurrentFileIds"]?.ToObject<string[]>() ?? new string[0];
				var since = ((DateTime)r["LastUpdate"]).ToUniversalTime();
				var folders = store.FoldersOf(email).Where(f => f != Store.PersonalFolder(email)).ToList();
				var updates = new List<UpdateResponse>();
				var current = new HashSet<string>();
				foreach (var (id, file) in store.Files.Where(f => folders.Contains(f.Value.Folder) && f.Value.Name.EndsWith(".mpp", StringComparison.OrdinalIgnoreCase)))
				{
					var project = Project(store, id, file, emails);
					if (project == null || project.Assignments.Length == 0)
						continue;
					current.Add(id);
					if (!known.Contains(id))
						updates.Add(new UpdateResponse { Type = UpdateTypes.New, Project = project });
					else if (file.LastEdited > since)
						updates.Add(new UpdateResponse { Type = UpdateTypes.Modify, Project = project });
				}
				updates.AddRange(known.Where(id => !current.Contains(id)).Select(id => new UpdateResponse { Type = UpdateTypes.Delete, Project = new ProjectInfo { GUID = id } }));
				return updates;
			});
		}

		/// <summary>The application's English language file, which the engine reads a project with.</summary>
		internal static Lang English()
		{
			if (lang == null)
			{
				var l = new Lang();
				using (var stream = File.OpenRead(Path.Combine(AppContext.BaseDirectory, "English.xml")))
					l.LoadLangFile(stream);
				lang = l;
			}
			return lang;
		}

		/// <summary>The project's tasks and its team members' assignments; null for a file the engine cannot read.</summary>
		static ProjectInfo Project(Store store, string id, Store.File file, string[] emails)
		{
			try
			{
				using (var stream = File.OpenRead(store.ContentPath(id)))
				{
					var project = ProjectFileProcessor.ExtractProjectMetadata(new MPPFile(stream, file.Name, English(), false, null), emails, id);
					project.UpdatedAt = file.LastEdited;
					ProjectInfo.SetProjectId(project, file.Number);
					return project;
				}
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}
