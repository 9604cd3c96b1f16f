using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using AppKit;
using ValdeTra.Mpp;
using Velvario.ProjectMac;
using Velvario.ProjectMac.CustomViews.CustomControls;
using Xunit;

namespace Velvario.Tests.App005
{
	[Collection("Application")]
	public class OnlineTemplatesTests
	{
		/// <summary>
		/// The lines; "results" waits until the search's results are shown, "opened" waits for the document made
		/// from a template and records where it came from.
		/// </summary>
		class Input : StringReader
		{
			public string Opened;
			public bool NoResults;

			public Input(params string[] lines) : base(string.Join("\n", lines) + "\nquit\n") { }

			public override string ReadLine()
			{
				var line = base.ReadLine();
				if (line == "results")
					SpinWait.SpinUntil(() => OnMainThread(() => NSApplication.SharedApplication.Windows.SelectMany(w => Boxes(w.ContentView)).Any(b => b.MppUrl.StartsWith("http"))), TimeSpan.FromSeconds(30));
				if (line == "opened")
					SpinWait.SpinUntil(() => (Opened = OnMainThread(() => NSDocumentController.SharedDocumentController.Documents.OfType<MyDocument>()
						.Select(d => d.fileLocation).FirstOrDefault(l => l?.isTemplate == true)?.FullPath)) != null, TimeSpan.FromSeconds(30));
				if (line == "no results")
					NoResults = SpinWait.SpinUntil(() => OnMainThread(() => NSApplication.SharedApplication.Windows.SelectMany(w => NoResultsTexts(w.ContentView)).Any()), TimeSpan.FromSeconds(30));
				return line == "results" || line == "opened" || line == "no results" ? base.ReadLine() : line;
			}

			static T OnMainThread<T>(Func<T> value)
			{
				T result = default;
				NSApplication.SharedApplication.InvokeOnMainThread(() => result = value());
				return result;
			}

			static IEnumerable<NSTextField> NoResultsTexts(NSView view) =>
				view == null || view.Hidden ? Enumerable.Empty<NSTextField>()
				: view is NSTextField text && text.AttributedStringValue?.Value?.StartsWith("We couldn't find any templates") == true ? new[] { text }
				: view.Subviews.SelectMany(NoResultsTexts);

			static IEnumerable<TemplateBox> Boxes(NSView view) =>
				view is TemplateBox box ? new[] { box } : view?.Subviews.SelectMany(Boxes) ?? Enumerable.Empty<TemplateBox>();
		}

		/// <summary>
		/// File tab > New: a search for "construction" in the online templates, served by the replacement from the
		/// templates the application ships, shows their results; the first opens in its details dialog, Create makes
		/// a project of it, downloaded from its address, and Save As writes it.
		/// </summary>
		[Fact]
		public void SearchesTheOnlineTemplatesAndCreatesAProjectOfOne()
		{
			var data = Directory.CreateTempSubdirectory("velvario-services").FullName;
			var server = VelvarioServices.Program.Build(new[] { "--urls", Services.Url, "--data", data });
			server.StartAsync().Wait();
			var f = EngineProject.Create(new DateTime(2026, 12, 14));
			EngineProject.Add(f, "Design", "3d");
			string path = Path.Combine(data, "Plan.mpp"), saved = Path.Combine(data, "From template.mpp");
			using (var stream = File.Create(path))
				f.Save(stream, "MPP");

			var input = new Input("MyDocument.ribbonBar@20,-18", "BackStageView.menu[1]", "BackStageView.newSearchTextField=construction", "results",
				"SearchTemplatesPageController.collectionView@100,15", "TemplateDescriptionWindowController.createButton", "opened", "AppDelegate.saveAsMenuItem", saved);
			TheApplication.Main(input, path);
			server.StopAsync().Wait();

			Assert.Equal(Services.Url + "/onlinetemplates/templates/Commercial%20Construction.mpp", input.Opened);
			var tasks = EngineProject.Reopen(File.ReadAllBytes(saved), saved).AllTasks.Cast<Task>();
			Assert.DoesNotContain(tasks, t => t.Name == "Design");
		}

		/// <summary>
		/// File tab > New: a search while the online templates service cannot be reached ends in the
		/// "no templates found" page, not in a spinner that never stops.
		/// </summary>
		[Fact]
		public void ASearchWithTheTemplatesServiceUnreachableShowsNoResults()
		{
			var f = EngineProject.Create(new DateTime(2026, 12, 14));
			EngineProject.Add(f, "Design", "3d");
			var path = EngineProject.Save(f, "templates-offline");

			var input = new Input("MyDocument.ribbonBar@20,-18", "BackStageView.menu[1]", "BackStageView.newSearchTextField=construction", "no results");
			TheApplication.Main(input, path);

			Assert.True(input.NoResults);
		}
	}
}
