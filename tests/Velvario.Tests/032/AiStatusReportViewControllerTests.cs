/*
 * Runs the AI status report controller against a fake page and a fake application. A
 * GENERATE_REPORT event raised by the page reaches the driver as a report request, and the text
 * the driver returns must come back to the page in a REPORT_READY message. Work items given to the
 * dispatcher run inline on the caller's thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Velvario.Views.AiStatusReport;
using Velvario.Views.AiStatusReport.Interfaces;
using Velvario.Views.AiStatusReport.Models;
using Velvario.WebViewCommunication.WebView;
using Xunit;

namespace Velvario.Tests.AiStatusReport032
{
    public class AiStatusReportViewControllerTests
    {
        /// <summary>
        /// Runs each work item at once on the calling thread and reports access as granted, so
        /// nothing is queued.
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
        /// ReceiveFromPage plays the page sending a message, and PostWindowMessage plays the page
        /// receiving one. The first REPORT_READY message completes ReportReady, and TrySetResult
        /// ignores any later ones.
        /// </summary>
        sealed class PageWebView : IWebView
        {
            public readonly TaskCompletionSource<JObject> ReportReady = new TaskCompletionSource<JObject>();
            public bool IsInitialized => true;
            public event EventHandler<WindowMessageReceivedEventArgs> WindowMessageReceived;
            /// <summary>
            /// These navigation events are never raised, so adding and removing handlers does
            /// nothing.
            /// </summary>
            public event EventHandler NavigationStarted { add { } remove { } }
            public event EventHandler NavigationFinished { add { } remove { } }
            public WebViewManager InitializeWebViewManager() => new Manager(this);
            public Dispatcher CreateWebViewDispatcher() => new InlineDispatcher();
            public Task Initialize() => Task.CompletedTask;
            public void Navigate(string url) { }
            public Task<Stream> PrintToPdfStream() => Task.FromResult<Stream>(null);
            public Task<Stream> ExportToPng(bool fullsize = true) => Task.FromResult<Stream>(null);

            public void ReceiveFromPage(string json) =>
                WindowMessageReceived?.Invoke(this, new WindowMessageReceivedEventArgs("https://pp365-ai-status-report", json));

            public void PostWindowMessage(string messageJson)
            {
                var message = JObject.Parse(messageJson);
                // Messages of any other type posted to the page are parsed and then dropped.
                if ((string)message["type"] == "REPORT_READY")
                    ReportReady.TrySetResult(message);
            }
        }

        /// <summary>
        /// A concrete WebViewManager with nothing added; InitializeWebViewManager returns it.
        /// </summary>
        sealed class Manager : WebViewManager
        {
            public Manager(IWebView webView) : base(webView) { }
        }

        /// <summary>
        /// Stands for the application: the generation answers from the request it is given.
        /// </summary>
        sealed class Driver : IAiStatusReportApplicationDriver
        {
            /// <summary>
            /// Echoes the request's period and sections, so the text "# LastWeek: Risks,
            /// Milestones" proves that both payload fields reached the request.
            /// </summary>
            public Task<string> GenerateReportAsync(AiReportRequest request) =>
                Task.FromResult($"# {request.Period}: {string.Join(", ", request.Sections)}");
            /// <summary>
            /// This member and those after it give fixed answers: confirmations return true, saving
            /// and renaming are declined, there are no saved reports, and translation keys come
            /// back unchanged.
            /// </summary>
            public Task<byte[]> PrintHtmlToPdfAsync(string htmlDocument) => Task.FromResult(new byte[0]);
            public void ShowWebViewIfScreenIsActive() { }
            public bool ShowKeepReportDialog() => true;
            public void ShowScheduleAfterSaveDialog(AiSavedReport savedReport, Action callbackIfDialogIsNotShow = null) { }
            public bool ShowDeleteConfirmationDialog(string textKey, string titleKey, string reportName = "") => true;
            public AiStatusReportDialogActions ShowUnsavedChangesDialog(string reportId, string content) => AiStatusReportDialogActions.Cancel;
            public (bool save, string title) ShowSaveReportDialog(string content) => (false, null);
            public (bool save, string title) ShowRenameReportDialog(string reportId, string currentName) => (false, null);
            public bool ShowSaveFileDialog(byte[] pdfBytes, string title) => false;
            public void ShowErrorDialog(string messageKey, string titleKey) { }
            public bool IsEditor() => true;
            public string GetCurrentUserEmail() => "pm@example.com";
            public IEnumerable<AiSavedReport> GetSavedReports() => new AiSavedReport[0];
            public AiSavedReport SaveReport(AiSavedReport report) => report;
            public void DeleteReport(string id) { }
            public void RenameReport(string id, string newName) { }
            public void UpdateReportContent(string id, string content) { }
            public string GetLanguage() => "en";
            public string GetTranslationByKey(string key) => key;
        }

        [Fact]
        public async Task GenerateRequestFromThePageComesBackAsTheReadyReport()
        {
            var webView = new PageWebView();
            // No reference to the controller is kept; the test reaches it only through the web
            // view's messages.
            new AiStatusReportViewController(new Driver(), webView);

            webView.ReceiveFromPage("{\"type\":\"Event\",\"id\":\"GENERATE_REPORT\",\"payload\":{\"period\":\"LastWeek\",\"sections\":[\"Risks\",\"Milestones\"]}}");

            // WaitAsync bounds the wait to 5 seconds, so a missing reply fails with a
            // TimeoutException instead of hanging the test.
            var ready = await webView.ReportReady.Task.WaitAsync(TimeSpan.FromSeconds(5));
            Assert.Equal("# LastWeek: Risks, Milestones", (string)ready["payload"]);
        }
    }
}
