using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using ValdeTra.Mpp;
using Velvario.Views.Timeline;
using Velvario.Views.Timeline.SharedModels.Models;
using Velvario.Views.Timeline.src.Data;
using Velvario.Views.Timeline.TimelineView;
using Velvario.WebViewCommunication.WebView;
using Xunit;
using Task = ValdeTra.Mpp.Task;

namespace Velvario.Tests.Timeline020
{
    public class TimelineViewControllerTests
    {
        /// <summary>
        /// CheckAccess returns true for any thread, and each InvokeAsync runs its delegate at once,
        /// so dispatched work finishes before the call returns.
        /// </summary>
        sealed class InlineDispatcher : Dispatcher
        {
            public override bool CheckAccess() => true;
            public override System.Threading.Tasks.Task InvokeAsync(Action workItem) { workItem(); return System.Threading.Tasks.Task.CompletedTask; }
            public override System.Threading.Tasks.Task InvokeAsync(Func<System.Threading.Tasks.Task> workItem) => workItem();
            public override Task<TResult> InvokeAsync<TResult>(Func<TResult> workItem) => System.Threading.Tasks.Task.FromResult(workItem());
            public override Task<TResult> InvokeAsync<TResult>(Func<Task<TResult>> workItem) => workItem();
        }

        /// <summary>
        /// Stands for the page: keeps each command it is sent by name.
        /// </summary>
        sealed class PageWebView : IWebView
        {
            /// <summary>
            /// One completion source per command name, created by whichever side comes first, the
            /// waiting test or the posting controller. The lock guards the dictionary from both
            /// threads.
            /// </summary>
            readonly Dictionary<string, TaskCompletionSource<JObject>> _commands = new Dictionary<string, TaskCompletionSource<JObject>>();
            public bool IsInitialized => true;
            public event EventHandler<WindowMessageReceivedEventArgs> WindowMessageReceived;
            public event EventHandler NavigationStarted { add { } remove { } }
            public event EventHandler NavigationFinished { add { } remove { } }
            public WebViewManager InitializeWebViewManager() => new Manager(this);
            public Dispatcher CreateWebViewDispatcher() => new InlineDispatcher();
            public System.Threading.Tasks.Task Initialize() => System.Threading.Tasks.Task.CompletedTask;
            public void Navigate(string url) { }
            public Task<Stream> PrintToPdfStream() => System.Threading.Tasks.Task.FromResult<Stream>(null);
            public Task<Stream> ExportToPng(bool fullsize = true) => System.Threading.Tasks.Task.FromResult<Stream>(null);

            /// <summary>
            /// Returns the first message posted under this name, or waits up to five seconds for it
            /// and then throws TimeoutException.
            /// </summary>
            public Task<JObject> Command(string name)
            {
                lock (_commands)
                {
                    if (!_commands.TryGetValue(name, out var command))
                        _commands[name] = command = new TaskCompletionSource<JObject>();
                    return command.Task.WaitAsync(TimeSpan.FromSeconds(5));
                }
            }

            /// <summary>
            /// Raises the message event with a fixed origin and the raw JSON, as the page would
            /// send it.
            /// </summary>
            public void ReceiveFromPage(string json) =>
                WindowMessageReceived?.Invoke(this, new WindowMessageReceivedEventArgs("https://pp365-timeline-view", json));

            public void PostWindowMessage(string messageJson)
            {
                var call = JObject.Parse(messageJson);
                lock (_commands)
                {
                    if (!_commands.TryGetValue((string)call["name"], out var command))
                        _commands[(string)call["name"]] = command = new TaskCompletionSource<JObject>();
                    // TrySetResult keeps the first message of each name and drops any repeat
                    // without throwing.
                    command.TrySetResult(call);
                }
            }
        }

        sealed class Manager : WebViewManager
        {
            public Manager(IWebView webView) : base(webView) { }
        }

        /// <summary>
        /// Hands the controller a fixed project, the given definition and default regional
        /// settings. Every other action does nothing.
        /// </summary>
        sealed class Driver : IApplicationDriver
        {
            readonly MPPFile _file;
            readonly TimelineDefinition _definition;
            public Driver(MPPFile file, TimelineDefinition definition) { _file = file; _definition = definition; }
            public MPPFile GetProjectFile() => _file;
            public TimelineDefinition GetTimelineDefinition() => _definition;
            public TimelineRegionalSettings GetRegionalSettings() => new TimelineRegionalSettings();
            /// <summary>
            /// The new definition is discarded, so GetTimelineDefinition keeps returning the one
            /// from the constructor.
            /// </summary>
            public void SetTimelineDefinition(TimelineDefinition timelineDefinition) { }
            public void ShowTaskInfoDialogForTask(int taskUniqueId) { }
            public void ShowTaskNotesDialogForTask(int taskUniqueId) { }
            public void ShowTextStylesDialog() { }
            public void ShowAddExistingTasksDialog() { }
            public void InsertNewTimelineTask() { }
            public void InsertNewTimelineCallout() { }
            public void InsertNewTimelineMilestone() { }
            public void CopyImageToClipboard(byte[] base64ImageData) { }
            public void SetFontControllerState(bool disable = false) { }
            public void RegisterTimelineEditingAction(TimelineDataExtractor.TimelineTrackingActions timelineEditingAction) { }
            public void ShowDateRangeDialog() { }
            public void Undo() { }
            public void Redo() { }
        }

        [Fact]
        public async System.Threading.Tasks.Task LoadedPageGetsTheTimelineTasksAndACalloutCommandReachesIt()
        {
            var file = EngineProject.Create();
            var design = EngineProject.Add(file, "Design", "1d");
            var launch = EngineProject.Add(file, "Launch", "0d");
            // Formats, text styles, bars and callouts are empty lists, with one task bar for
            // Design and one milestone for Launch, each made from its task by
            // TimelineDataExtractor.
            var definition = new TimelineDefinition
            {
                Options = new Velvario.Views.Timeline.SharedModels.Models.Options { Formats = new List<FormatDefinition>(), TextStyles = new List<TextStyleDefinition>() },
                TimelineBars = new List<TimelineBarDefinition>(),
                Tasks = new List<TaskBarDefinition> { TimelineDataExtractor.CreateTaskBarDefinition(design) },
                Milestones = new List<MilestoneDefinition> { TimelineDataExtractor.CreateMilestoneDefinition(launch) },
                Callouts = new List<CalloutDefinition>()
            };

            var webView = new PageWebView();
            // The controller is kept so that the test can call DisplayAsCallout on it directly.
            var controller = new TimelineViewController(new Driver(file, definition), webView);

            webView.ReceiveFromPage("{\"type\":\"CommandCall\",\"id\":\"TimelineViewHtmlLoaded\"}");
            // The second argument of the initialize command holds the bar and milestone data.
            var data = (await webView.Command("InitializeTimelineViewCommand"))["args"][1];
            Assert.Equal("Design", (string)data["TaskBarsData"].Single()["Name"]);
            Assert.Equal("Launch", (string)data["MilestonesData"].Single()["Name"]);

            // A direct call is expected to post DisplayAsCalloutCommand with an empty argument
            // list.
            controller.DisplayAsCallout();
            Assert.Empty((await webView.Command("DisplayAsCalloutCommand"))["args"]);
        }

        /// <summary>A project whose timeline view holds no definition yet opens on an empty timeline.</summary>
        [Fact]
        public void NewDefinitionIsPrunedToAnEmptyTimeline()
        {
            // Assert.Empty fails on null, so the test also checks that pruning gives lists where
            // the new definition may have none.
            var definition = TimelineDataExtractor.RemoveUnexistingTasksFromDefinition(new TimelineDefinition(), EngineProject.Create());
            Assert.Empty(definition.Tasks);
            Assert.Empty(definition.Milestones);
            Assert.Empty(definition.Callouts);
        }
    }
}
