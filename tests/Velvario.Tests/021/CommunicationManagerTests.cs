/*
 * Tests the message plumbing of WebViewManager's CommunicationManager in both directions. An event
 * from the page is routed by its id to the handler registered for that id. A command goes out
 * through PostWindowMessage, and the callback receives the CommandCallResult that comes back with
 * the same id. PageWebView answers every posted call at once, sending back double its first
 * argument through WindowMessageReceived.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using Xunit;

namespace Velvario.Tests.WebViewCommunication021
{
    public class CommunicationManagerTests
    {
        /// <summary>
        /// Runs every work item at once on the calling thread, so messages are handled before
        /// ReceiveFromPage returns.
        /// </summary>
        sealed class InlineDispatcher : Dispatcher
        {
            public override bool CheckAccess() => true;
            public override Task InvokeAsync(Action workItem) { workItem(); return Task.CompletedTask; }
            public override Task InvokeAsync(Func<Task> workItem) => workItem();
            public override Task<TResult> InvokeAsync<TResult>(Func<TResult> workItem) => Task.FromResult(workItem());
            public override Task<TResult> InvokeAsync<TResult>(Func<Task<TResult>> workItem) => workItem();
        }

        /// <summary>
        /// Stands for the page: it answers every command call with its result.
        /// </summary>
        sealed class PageWebView : IWebView
        {
            public bool IsInitialized => true;
            public event EventHandler<WindowMessageReceivedEventArgs> WindowMessageReceived;
            public event EventHandler NavigationStarted { add { } remove { } }
            public event EventHandler NavigationFinished { add { } remove { } }

            public WebViewManager InitializeWebViewManager() => new Manager(this);
            public Dispatcher CreateWebViewDispatcher() => new InlineDispatcher();
            public Task Initialize() => Task.CompletedTask;
            public void Navigate(string url) { }
            public Task<Stream> PrintToPdfStream() => Task.FromResult<Stream>(null);
            public Task<Stream> ExportToPng(bool fullsize = true) => Task.FromResult<Stream>(null);

            public void ReceiveFromPage(string json) =>
                WindowMessageReceived?.Invoke(this, new WindowMessageReceivedEventArgs("app://page", json));

            public void PostWindowMessage(string messageJson)
            {
                var call = JObject.Parse(messageJson);
                // The id is echoed so the manager can match the result to its pending call, and
                // the result is twice the first argument, so 21 gives 42. A posted message without
                // a numeric first argument would throw here.
                var answer = new JObject { ["type"] = "CommandCallResult", ["id"] = call["id"], ["result"] = call["args"][0].Value<long>() * 2 };
                // Formatting.None sends the answer as single-line JSON, as the page would post it.
                ReceiveFromPage(answer.ToString(Formatting.None));
            }
        }

        sealed class Manager : WebViewManager
        {
            public Manager(IWebView webView) : base(webView) { }
        }

        sealed class DoubleCommand : AbstractCommand
        {
            /// <summary>
            /// Id and Name are both "double", and the value travels as the call's only argument.
            /// </summary>
            public DoubleCommand(long value) : base(new CommandCall { Id = "double", Name = "double", Args = new object[] { value } }) { }
        }

        [Fact]
        public async Task IncomingMessageReachesItsHandler()
        {
            var webView = new PageWebView();
            var manager = webView.InitializeWebViewManager();
            var received = new TaskCompletionSource<string>();
            // The "other" handler would complete the source with "wrong handler", and TrySetResult
            // keeps whichever result comes first, so a misrouted event fails the assertion below.
            manager.CommunicationManager.RegisterInteropMessageHandler("taskSelected", json => received.TrySetResult(json));
            manager.CommunicationManager.RegisterInteropMessageHandler("other", json => received.TrySetResult("wrong handler"));

            // The handler receives the whole message JSON, which is why the test parses uid out of
            // it.
            webView.ReceiveFromPage("{\"type\":\"Event\",\"id\":\"taskSelected\",\"uid\":7}");

            var message = await received.Task.WaitAsync(TimeSpan.FromSeconds(5));
            Assert.Equal(7, JObject.Parse(message)["uid"].Value<int>());
        }

        [Fact]
        public async Task CommandGetsItsResultBack()
        {
            var manager = new PageWebView().InitializeWebViewManager();
            var result = new TaskCompletionSource<CommandCallResult>();

            new DoubleCommand(21).SendCommandCall(manager, r => result.TrySetResult(r));

            // The five-second wait only bounds a hang, and the result is read as long because the
            // page returned a long.
            Assert.Equal(42L, (await result.Task.WaitAsync(TimeSpan.FromSeconds(5))).GetResultAs<long>());
        }
    }
}
