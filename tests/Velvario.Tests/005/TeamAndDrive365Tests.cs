using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using AppKit;
using Foundation;
using PrinoZa;
using SolroTro.Models;
using ValdeTra.Mpp;
using Velvario.ProjectMac;
using Velvario.TeamScheduling;
using Xunit;

namespace Velvario.Tests.App005
{
	/// <summary>
	/// The account service, Drive365 and the online templates search the application reads its addresses of once, at
	/// their first use: this process's are the replacement's (stubs/VelvarioServices) on a free port of this machine.
	/// </summary>
	static class Services
	{
		public static string Url;

		[ModuleInitializer]
		internal static void PointTheApplicationAtThem()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			Environment.SetEnvironmentVariable("VELVARIO_UPS_URL", Url + "/ups");
			Environment.SetEnvironmentVariable("VELVARIO_DRIVE365_URL", Url + "/drive365/");
			Environment.SetEnvironmentVariable("VELVARIO_ONLINE_TEMPLATES_URL", Url + "/onlinetemplates/api/");
		}
	}

	[Collection("Application")]
	public class TeamAndDrive365Tests
	{
		/// <summary>Runs the steps on the application's main loop as its first line of input; then quit.</summary>
		class Steps : StringReader
		{
			readonly Action steps;
			public ExceptionDispatchInfo Failure;
			bool ran;

			public Steps(Action steps) : base("quit\n") { this.steps = steps; }

			public override string ReadLine()
			{
				if (!ran)
				{
					ran = true;
					NSApplication.SharedApplication.InvokeOnMainThread(() =>
					{
						try { steps(); }
						catch (Exception e) { Failure = ExceptionDispatchInfo.Capture(e); }
						finally
						{
							// The sign-in ends with the steps, dropped as the sign-out drops it (which then asks to sign in again).
							NSUserDefaults.StandardUserDefaults.RemoveObject(UPSHelper.KEY_EMAIL_TOKEN);
							NSUserDefaults.StandardUserDefaults.RemoveObject(UPSHelper.KEY_SUBSCRIPTION_RESPONSE);
							UPSHelper.Instance.RefreshInformationFromStorage();
							TeamWorkSchedule.Active = false;
						}
					});
				}
				return base.ReadLine();
			}
		}

		/// <summary>The steps run on the main thread: what comes back to it runs while they wait.</summary>
		static bool RunLoopUntil(Func<bool> done)
		{
			for (var limit = DateTime.UtcNow.AddSeconds(30); !done() && DateTime.UtcNow < limit; )
				NSRunLoop.Current.RunUntil(NSDate.FromTimeIntervalSinceNow(0.1));
			return done();
		}

		/// <summary>
		/// The team's owner, whose team subscription the test wrote into the replacement's store, signs in with
		/// the email and token it set; adds Ann to the team; saves the open project, where Ann has a task, to the
		/// team's Drive365 folder; gets the team schedule's update for it; lists and reopens it, renames and
		/// deletes it; and sets the global template and reads it back.
		/// </summary>
		[Fact]
		public void TheTeamsOwnerWorksWithTheTeamDrive365AndTheGlobalTemplate()
		{
			var data = Directory.CreateTempSubdirectory("velvario-services").FullName;
			File.WriteAllText(Path.Combine(data, "store.json"), @"{ ""Accounts"": { ""owner@team.test"": { ""Token"": ""t0k3n"", ""Team"": ""owner@team.test"",
				""Subscription"": { ""SubscriptionType"": ""PMO"", ""SubscriptionStatus"": ""Active"", ""StartDate"": ""2026-01-01T00:00:00"", ""FinishDate"": ""2099-01-01T00:00:00"", ""TeamType"": ""Business"",
					""Role"": ""Editor"", ""IsAdmin"": true, ""IsTeamOwner"": true, ""QtyPmo"": 5 } } } }");
			var server = VelvarioServices.Program.Build(new[] { "--urls", Services.Url, "--data", data });
			server.StartAsync().Wait();

			var f = EngineProject.Create(new DateTime(2026, 12, 14));
			EngineProject.AddResource(f, "Ann").SetField(Column.RESOURCE_EMAIL_ADDRESS, "ann@team.test");
			EngineProject.Add(f, "Design", "3d").SetField(Column.TASK_RESOURCE_NAMES, "Ann");
			string path = Path.Combine(data, "Plan.mpp");
			using (var stream = File.Create(path))
				f.Save(stream, "MPP");

			var steps = new Steps(() =>
			{
				var ups = UPSHelper.Instance;
				ups.SignInAndRefreshSubscription("owner@team.test", "t0k3n");
				Assert.True(ups.IsTeamSubscriptionValid());

				Assert.NotNull(UPSHelper.AddNewTeamMember(new GetTeamMembersInfoResponse.TeamMemberInfo { Name = "Ann", Email = "ann@team.test", Role = GetTeamMembersInfoResponse.Roles.Editor }));
				Assert.Contains(ups.TeamMembers, m => m.Email == "ann@team.test" && m.Role == "Editor");

				var drive365 = (Drive365Consumer)AppDelegate.clouds["drive365"];
				Assert.True(drive365.TokenIsOk());
				var folder = ups.SubscriptionResponse.Drive365OrganizationFolderId;
				var content = new MemoryStream();
				MyDocument.CurrentDocument.mppFile.Save(content, "MPP");
				content.Position = 0;
				var saved = drive365.SaveCreateDocument(content, "Team plan.mpp", null, folder);

				var updated = new ManualResetEventSlim();
				TeamWorkSchedule.Instance.DataChanged += (s, e) => { if (TeamWorkSchedule.Instance.GetProjectByGuid(saved.Id) != null) updated.Set(); };
				ups.RefreshTeamMembers();
				Assert.True(RunLoopUntil(() => updated.IsSet));
				var assignment = TeamWorkSchedule.Instance.GetProjectByGuid(saved.Id).Assignments.Single();
				Assert.Equal(("ann@team.test", "Design"), (assignment.Email, TeamWorkSchedule.Instance.GetTaskById(assignment.TeamTaskId).Name));

				var listed = drive365.ListFilesInFolder(folder, new[] { ".mpp" }).Single();
				((AppDelegate)NSApplication.SharedApplication.Delegate).OpenFromCloud(listed);
				var reopened = NSDocumentController.SharedDocumentController.Documents.OfType<MyDocument>().Single(d => d.fileLocation?.Id == saved.Id);
				Assert.Contains(reopened.mppFile.AllTasks.Cast<Task>(), t => t.Name == "Design");
				Assert.True(drive365.RenameItem(listed, "Renamed plan.mpp"));
				Assert.Equal("Renamed plan.mpp", drive365.GetFileMetadata(saved.Id).Name);
				Assert.True(drive365.DeleteFile(listed));
				Assert.Empty(drive365.ListFilesInFolder(folder, new[] { ".mpp" }));

				ups.GlobalSettings.Currency = GlobalTemplate.Standard.Global.Currencies[1];
				var saving = ups.SaveGlobalSettingsAsync();
				Assert.True(RunLoopUntil(() => saving.IsCompleted));
				ups.GlobalSettings.Currency = GlobalTemplate.Standard.Global.Currencies[0];
				Assert.True(ups.RefreshGlobalSettings());
				Assert.Equal(GlobalTemplate.Standard.Global.Currencies[1], ups.GlobalSettings.Currency);
			});
			TheApplication.Main(steps, path);
			server.StopAsync().Wait();
			steps.Failure?.Throw();
		}

		/// <summary>A call Drive365 refuses (renaming a file that is gone) throws the service's fault to its caller, every time.</summary>
		[Fact]
		public void ACallDrive365RefusesThrowsItsFaultEveryTime()
		{
			var data = Directory.CreateTempSubdirectory("velvario-services").FullName;
			File.WriteAllText(Path.Combine(data, "store.json"), @"{ ""Accounts"": { ""owner@team.test"": { ""Token"": ""t0k3n"" } } }");
			var server = VelvarioServices.Program.Build(new[] { "--urls", Services.Url, "--data", data });
			server.StartAsync().Wait();
			var drive365 = new Drive365Consumer { Credentials = new Drive365Consumer.Drive365Credentials { Email = "owner@team.test", Token = "t0k3n" } };

			try
			{
				for (var i = 0; i < 300; i++)
					Assert.ThrowsAny<Exception>(() => drive365.RenameItem(new CloudItem { Id = "gone" }, "Plan.mpp"));
			}
			finally { server.StopAsync().Wait(); }
		}

		/// <summary>A file opened right after the exclusive-mode connections were dropped stays among those the client keeps connected.</summary>
		[Fact]
		public void AFileConnectedRightAfterTheDisconnectStaysConnected()
		{
			var client = new Drive365OnlineUsersClient(false) { Credentials = new Drive365Consumer.Drive365Credentials { Email = "owner@team.test", Token = "t0k3n" } };
			client.SendConnectingRequests("first");
			client.StopSendingRequestsAndDisconnect();
			client.SendConnectingRequests("second");
			Thread.Sleep(1000);

			Assert.True(client.HasMppIds());
		}

		/// <summary>A share the account service refuses (a token that is no longer signed in) is reported as failed.</summary>
		[Fact]
		public void AShareTheServiceRefusesIsReportedAsFailed()
		{
			var data = Directory.CreateTempSubdirectory("velvario-services").FullName;
			File.WriteAllText(Path.Combine(data, "store.json"), @"{ ""Accounts"": { ""owner@team.test"": { ""Token"": ""t0k3n"" } } }");
			var server = VelvarioServices.Program.Build(new[] { "--urls", Services.Url, "--data", data });
			server.StartAsync().Wait();
			var share = new SolroTro.src.ShareClient(Services.Url + "/ups/api/");
			SolroTro.Models.Share.ShareRequest Request(string token) => new SolroTro.Models.Share.ShareRequest
				{ Email = "owner@team.test", Token = token, ShareAs = "link", ToEmails = "ann@team.test", ProjectName = "Plan" };

			try
			{
				Assert.True(share.Share(Request("t0k3n")));
				Assert.False(share.Share(Request("expired")));
			}
			finally { server.StopAsync().Wait(); }
		}

		/// <summary>A Project Server that creates the project but refuses its check-out: saving to it fails, not reports the project saved.</summary>
		[Fact]
		public void ASaveTheProjectServerRefusesFails()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var site = "http://localhost:" + ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			var server = new HttpListener();
			server.Prefixes.Add(site + "/");
			server.Start();
			var serving = System.Threading.Tasks.Task.Run(() =>
			{
				while (server.IsListening)
				{
					var context = server.GetContext();
					var path = context.Request.Url.AbsolutePath;
					string reply = path.EndsWith("/contextinfo") ? @"{ ""d"": { ""GetContextWebInformation"": { ""FormDigestValue"": ""digest"" } } }"
						: path.EndsWith("/Projects/Add") ? @"{ ""d"": { ""__metadata"": { ""uri"": """ + site + @"/_api/ProjectServer/Projects('x')"" } } }"
						: context.Request.HttpMethod == "GET" && path.Contains("/Projects(") ? @"{ ""d"": { ""IsCheckedOut"": false } }" : null;
					context.Response.StatusCode = reply == null && context.Request.HttpMethod != "HEAD" ? 500 : 200;
					using (var writer = new StreamWriter(context.Response.OutputStream))
						writer.Write(reply ?? "");
				}
			});
			var online = new ProjectConsumer(EngineProject.Lang);
			online.SetAuthorizeUri(site);
			var content = new MemoryStream();
			EngineProject.Create(new DateTime(2026, 12, 14)).Save(content, "MPP");
			content.Position = 0;

			try { Assert.ThrowsAny<WebException>(() => online.SaveCreateDocument(content, "Plan")); }
			finally { server.Stop(); }
		}

		/// <summary>The steps, with this machine as the host whose reachability tells the application it is online.</summary>
		static void Online(Action steps)
		{
			var reachability = typeof(MacUtils).GetField("reachability", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
			var offline = reachability.GetValue(null);
			reachability.SetValue(null, new SystemConfiguration.NetworkReachability("127.0.0.1"));
			try { steps(); }
			finally
			{
				reachability.SetValue(null, offline);
				MacUtils.isInternetAvailable(true);
			}
		}

		static T Outlet<T>(object dialog, string name) =>
			(T)dialog.GetType().GetProperty(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(dialog);

		/// <summary>The divisions list, opened once the account service has stopped answering, says so and hides its loading overlay.</summary>
		[Fact]
		public void ADivisionsListTheServiceDoesNotAnswerIsReported()
		{
			var data = Directory.CreateTempSubdirectory("velvario-services").FullName;
			File.WriteAllText(Path.Combine(data, "store.json"), @"{ ""Accounts"": { ""owner@team.test"": { ""Token"": ""t0k3n"", ""Team"": ""owner@team.test"",
				""Subscription"": { ""SubscriptionType"": ""PMO"", ""SubscriptionStatus"": ""Active"", ""FinishDate"": ""2099-01-01T00:00:00"", ""TeamType"": ""Business"", ""IsAdmin"": true } } } }");
			var server = VelvarioServices.Program.Build(new[] { "--urls", Services.Url, "--data", data });
			server.StartAsync().Wait();
			var error = new StringWriter();
			bool reported = false;
			var steps = new Steps(() => Online(() =>
			{
				UPSHelper.Instance.SignInAndRefreshSubscription("owner@team.test", "t0k3n");
				var stopping = server.StopAsync();
				RunLoopUntil(() => stopping.IsCompleted);
				var dialog = new Velvario.ProjectMac.Unify.Divisions.DivisionsDialog();
				_ = dialog.Window;
				var overlay = Outlet<NSView>(dialog, "loadingOverlay");
				reported = RunLoopUntil(() => { lock (Console.Error) return error.ToString().Contains("Alert: Check your internet connection") && overlay.Hidden; });
				dialog.Close();
			}));
			var standardError = Console.Error;
			Console.SetError(error);
			try { TheApplication.Main(steps); }
			finally { Console.SetError(standardError); }
			server.StopAsync().Wait();
			steps.Failure?.Throw();
			Assert.True(reported);
		}

		/// <summary>
		/// Division members the account service refuses to save (the account is in no team: a refused status; the
		/// division is not the team's: a reply with errors) are reported, and the division's dialog does not report them edited.
		/// </summary>
		[Theory]
		[InlineData("")]
		[InlineData(@"""Team"": ""owner@team.test"",")]
		public void DivisionMembersTheServiceRefusesAreNotReportedAsSaved(string team)
		{
			var data = Directory.CreateTempSubdirectory("velvario-services").FullName;
			File.WriteAllText(Path.Combine(data, "store.json"), @"{ ""Accounts"": { ""owner@team.test"": { ""Token"": ""t0k3n"", " + team + @"
				""Subscription"": { ""SubscriptionType"": ""PMO"", ""SubscriptionStatus"": ""Active"", ""FinishDate"": ""2099-01-01T00:00:00"", ""TeamType"": ""Business"", ""IsAdmin"": true } } } }");
			var server = VelvarioServices.Program.Build(new[] { "--urls", Services.Url, "--data", data });
			server.StartAsync().Wait();
			bool edited = false;
			var steps = new Steps(() => Online(() =>
			{
				UPSHelper.Instance.SignInAndRefreshSubscription("owner@team.test", "t0k3n");
				var dialog = new Velvario.ProjectMac.Unify.Divisions.DivisionInformationDialog(new SolroTro.DivisionInformation { Id = 1, Name = "Sales" });
				_ = dialog.Window;
				dialog.OnDivisionEdited += () => edited = true;
				Outlet<NSButton>(dialog, "okButton").PerformClick(null);
				dialog.Close();
			}));
			string error = TheApplication.StandardError(() => TheApplication.Main(steps));
			server.StopAsync().Wait();
			steps.Failure?.Throw();
			Assert.False(edited);
			Assert.Contains("Alert: Check your internet connection", error);
		}

		/// <summary>A Project Online plan read into a project: its task's assignment at half capacity has 50% units and a peak of 0.5.</summary>
		[Fact]
		public void AProjectOnlineAssignmentTakesItsPeakFromItsUnits()
		{
			var online = new ProjectConsumer(EngineProject.Lang);
			var file = EngineProject.Create(new DateTime(2026, 12, 14));
			var project = new ProjectConsumer.PublishedProject(Guid.Empty) { ProjectSummaryTask = new ProjectConsumer.PublishedTask(), Tasks = new ProjectConsumer.ProjectTasks(),
				TaskLinks = new ProjectConsumer.ProjectLinks(), ProjectResources = new ProjectConsumer.ProjectResources(), Assignments = new ProjectConsumer.ProjectAssignments() };
			var fields = new ProjectConsumer.ProjectCustomFields();
			string none = @"{ ""d"": { ""results"": [] } }", id = Guid.NewGuid().ToString();
			fields.Update(none); project.TaskLinks.Update(none); project.ProjectResources.Update(none);
			project.Tasks.Update(@"{ ""d"": { ""results"": [ { ""Id"": """ + id + @""", ""Name"": ""Design"", ""Start"": ""2026-12-14T08:00:00"", ""Parent"": {} } ] } }");
			project.Assignments.Update(@"{ ""d"": { ""results"": [ { ""ResourceCapacity"": 0.5, ""Task"": { ""Id"": """ + id + @""" }, ""Resource"": {} } ] } }");
			var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
			typeof(ProjectConsumer).GetField("customFields", flags).SetValue(online, fields);
			typeof(ProjectConsumer).GetField("file", flags).SetValue(online, file);

			typeof(ProjectConsumer).GetMethod("ProjectGetData", flags).Invoke(online, new object[] { project, file });
			var assignment = (ResourceAssignment)file.AssignmentsByAssignID[1];
			Assert.Equal((50m, 0.5m), (assignment.Units.Percent, assignment.AssignmentPeakUnits));
		}
	}
}
