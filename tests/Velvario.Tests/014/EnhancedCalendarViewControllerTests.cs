using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using ValdeTra.Mpp;
using Velvario.EnhancedCalendar.SharedModels.Enums;
using Velvario.EnhancedCalendarView.Web;
using Velvario.WebViewCommunication.WebView;
using Xunit;
using Task = ValdeTra.Mpp.Task;

namespace Velvario.Tests.EnhancedCalendar014
{
    public class EnhancedCalendarViewControllerTests
    {
        /// <summary>
        /// CheckAccess returns true for any thread, and each InvokeAsync runs its delegate at once
        /// and returns the delegate's own task, with no queue.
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
            /// One completion source per command name, created by whichever side comes first:
            /// Command when the test waits, PostWindowMessage when the controller sends. The lock
            /// guards the dictionary because the two can run on different threads.
            /// </summary>
            readonly Dictionary<string, TaskCompletionSource<JObject>> _commands = new Dictionary<string, TaskCompletionSource<JObject>>();
            public bool IsInitialized => true;
            public event EventHandler<WindowMessageReceivedEventArgs> WindowMessageReceived;
            /// <summary>
            /// Empty accessors, so handlers attached to the navigation events are never stored or
            /// raised.
            /// </summary>
            public event EventHandler NavigationStarted { add { } remove { } }
            public event EventHandler NavigationFinished { add { } remove { } }
            public WebViewManager InitializeWebViewManager() => new Manager(this);
            public Dispatcher CreateWebViewDispatcher() => new InlineDispatcher();
            public System.Threading.Tasks.Task Initialize() => System.Threading.Tasks.Task.CompletedTask;
            public void Navigate(string url) { }
            public Task<Stream> PrintToPdfStream() => System.Threading.Tasks.Task.FromResult<Stream>(null);
            public Task<Stream> ExportToPng(bool fullsize = true) => System.Threading.Tasks.Task.FromResult<Stream>(null);

            /// <summary>
            /// Returns a task for the first message of this name, already complete if that message
            /// was posted earlier. After five seconds WaitAsync throws TimeoutException, so a
            /// command that is never sent fails the test instead of hanging it.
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
            /// Raises the message event with a fixed origin and the raw JSON, as a message from the
            /// page would arrive.
            /// </summary>
            public void ReceiveFromPage(string json) =>
                WindowMessageReceived?.Invoke(this, new WindowMessageReceivedEventArgs("https://pp365-enhanced-calendar", json));

            public void PostWindowMessage(string messageJson)
            {
                var call = JObject.Parse(messageJson);
                lock (_commands)
                {
                    if (!_commands.TryGetValue((string)call["name"], out var command))
                        _commands[(string)call["name"]] = command = new TaskCompletionSource<JObject>();
                    // TrySetResult keeps only the first message of each name, and later ones with
                    // the same name are dropped without throwing.
                    command.TrySetResult(call);
                }
            }
        }

        sealed class Manager : WebViewManager
        {
            public Manager(IWebView webView) : base(webView) { }
        }

        /// <summary>
        /// Supplies the given project, language "en" and an editable view. ShowTaskInfoDialog hands
        /// back the task it is given, and the remaining actions do nothing.
        /// </summary>
        sealed class Driver : IApplicationEnhancedCalendarDriver
        {
            readonly MPPFile _file;
            public Driver(MPPFile file) { _file = file; }
            public MPPFile GetProjectFile() => _file;
            public string GetGlobalLanguage() => "en";
            public void InsertNewTask(DateTime start) { }
            public Task ShowTaskInfoDialog(Task task) => task;
            public void Undo() { }
            public void Redo() { }
            public bool IsViewEditable() => true;
            public void Save() { }
            public void Open() { }
            public void Print() { }
        }

        [Fact]
        public async System.Threading.Tasks.Task LoadedPageGetsTheProjectAndAResourceClickFiltersItsTasks()
        {
            var file = EngineProject.Create();
            var design = EngineProject.Add(file, "Design", "1d");
            var launch = EngineProject.Add(file, "Launch", "0d");
            var ann = EngineProject.AddResource(file, "Ann");
            design.SetField(Column.TASK_RESOURCE_NAMES, "Ann");

            var webView = new PageWebView();
            // The controller is not stored, so the test reaches it only through messages on
            // webView.
            new EnhancedCalendarViewController(new Driver(file), webView);

            webView.ReceiveFromPage("{\"type\":\"CommandCall\",\"id\":\"EnhancedCalendarHtmlLoaded\"}");
            // The second argument of the initialize command carries the project data checked
            // below.
            var data = (await webView.Command("InitializeEnhancedCalendarCommand"))["args"][1];
            // Events are keyed by UniqueId but looked up with ID, so the test relies on the two
            // being equal in this new project.
            var events = data["Tasks"].ToDictionary(t => (int)t["UniqueId"]);
            // The expected title joins the task name and its resource names with ", ".
            Assert.Equal("Design, Ann", (string)events[design.ID]["Title"]);
            // Launch has a zero duration, so its event is expected to have the milestone style
            // type.
            Assert.Equal((int)EnhancedCalendarTextStyleTypeEnum.MilestoneTasks, (int)events[launch.ID]["Type"]);
            Assert.Equal("Ann", (string)data["Resources"].Single()["Resource"]["ResourceName"]);

            // The resource's ID is sent to the page as a string argument.
            webView.ReceiveFromPage("{\"type\":\"CommandCall\",\"id\":\"FilterByResource\",\"args\":[\"" + ann.ID + "\"]}");
            var filtered = (await webView.Command("FilterByResourceCommand"))["args"][0];
            // Only Design is assigned to Ann, so the filter is expected to return its ID alone and
            // to leave out Launch.
            Assert.Equal(new[] { design.ID }, filtered.Select(id => (int)id));
        }

        [Fact]
        public async System.Threading.Tasks.Task CalendarOpensAgainAfterTheFilteredResourceIsUnassigned()
        {
            // Applies a resource filter, then clears the assignment and opens a new controller on
            // the same project, which must still initialize.
            var file = EngineProject.Create();
            var design = EngineProject.Add(file, "Design", "1d");
            var ann = EngineProject.AddResource(file, "Ann");
            design.SetField(Column.TASK_RESOURCE_NAMES, "Ann");

            var webView = new PageWebView();
            new EnhancedCalendarViewController(new Driver(file), webView);
            webView.ReceiveFromPage("{\"type\":\"CommandCall\",\"id\":\"EnhancedCalendarHtmlLoaded\"}");
            await webView.Command("InitializeEnhancedCalendarCommand");
            webView.ReceiveFromPage("{\"type\":\"CommandCall\",\"id\":\"FilterByResource\",\"args\":[\"" + ann.ID + "\"]}");
            await webView.Command("FilterByResourceCommand");

            // Ann stays in the project with no assignment, and the new calendar below is expected
            // to list no resources.
            design.SetField(Column.TASK_RESOURCE_NAMES, "");

            // A new view and a new controller, as when the calendar is opened again.
            var reopened = new PageWebView();
            new EnhancedCalendarViewController(new Driver(file), reopened);
            reopened.ReceiveFromPage("{\"type\":\"CommandCall\",\"id\":\"EnhancedCalendarHtmlLoaded\"}");
            var data = (await reopened.Command("InitializeEnhancedCalendarCommand"))["args"][1];
            Assert.Equal(design.ID, (int)data["Tasks"].Single()["UniqueId"]);
            Assert.Empty(data["Resources"]);
        }
    }
}
