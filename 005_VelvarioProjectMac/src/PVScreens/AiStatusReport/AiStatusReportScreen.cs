/*
 * Hosts the AI status report screen: a WebKit view driven by a controller, a centred spinner, and
 * the dialogs, report history, translations and report generation that the page calls back into
 * through the implemented interfaces. InitializeWebView or RefreshWebView shows the spinner,
 * creates the web view and controller once, hides the web view and navigates.
 * ShowWebViewIfScreenIsActive later swaps the spinner for the web view, and only while the screen
 * is visible. Report history is bound to the current document's project file, and each history
 * change marks that document as changed. Dialogs run modally; the schedule check runs on the
 * thread pool and returns to the main thread for any UI.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using AppKit;
using CoreGraphics;
using Foundation;
using Velvario.ProjectMac.Dialogs.AIStatusReport;
using Velvario.Views.AiStatusReport;
using Velvario.Views.AiStatusReport.Models;
using Velvario.Views.AiStatusReport.Common;
using Velvario.Views.AiStatusReport.Interfaces;
using WebKit;
using Velvario.Views.AiStatusReport.Mac;
using Velvario.WebViewCommunication.WebView;
using SolroTro.src.Models;
using System.Collections.Generic;
using System.Linq;

namespace Velvario.ProjectMac.PVScreens.AiStatusReport
{
    [Register("AiStatusReportScreen")]
    public sealed class AiStatusReportScreen
        : AbstractPVScreen,
            IAiStatusReportApplicationDriver,
            IAiStatusReportDialogs,
            IAiStatusReportUtils,
            IAiStatusReportHistory,
            IAiStatusReportTranslations
    {
        /// <summary>
        /// Copied onto the controller before each navigation. Only InitializeWebView changes it, so
        /// RefreshWebView reuses the last value.
        /// </summary>
        bool _isMinimalView = false;

        readonly AiStatusReportTranslations _translations;
        readonly AiStatusReportHistory _reportHistory;
        readonly AiStatusReportGenerator _generator;
        /// <summary>
        /// The hook type that opened the screen, sent with every generation request. It starts as
        /// Manual and is replaced on each InitializeWebView call.
        /// </summary>
        private string _source = nameof(AIStatusReportHookType.Manual);

        /// <summary>
        /// Created lazily on first initialization and reused for the life of the screen.
        /// </summary>
        AiStatusReportWebView _webView;
        AiStatusReportViewController _controller;
        NSProgressIndicator _loadingIndicator;

        /// <summary>
        /// Invoked at the end of RestoreRibbonButtonsState, even when no states were recorded.
        /// </summary>
        public Action OnResetButtons;
        /// <summary>
        /// Base address of the report service; the last path segment switches between "beta" and
        /// "live" on AppDelegate.UseBetaServices, read on each access. The VELVARIO_AI_STATUS_REPORT_URL
        /// environment variable, where it is set, takes the place of the host part.
        /// </summary>
        private string _serviceUrl => $"{Environment.GetEnvironmentVariable("VELVARIO_AI_STATUS_REPORT_URL") ?? "https://reports.copilot.example"}/{(AppDelegate.UseBetaServices ? "beta" : "live")}";

        /// <summary>
        /// Null until InitializeWebView or RefreshWebView first runs. The script message handler
        /// reaches the web view through this property.
        /// </summary>
        public AiStatusReportWebView WebView => _webView;

        /// <summary>
        /// Maps each ribbon button to the Enabled value it should get back when the screen restores
        /// the ribbon.
        /// </summary>
        public Dictionary<RibbonButton, bool> RibbonButtonsState { get; set; } =
            new Dictionary<RibbonButton, bool>();

        /// <summary>
        /// Writes each recorded Enabled value back onto its button. A null dictionary skips the
        /// loop, but the callback still runs.
        /// </summary>
        public void RestoreRibbonButtonsState()
        {
            if (RibbonButtonsState != null)
            {
                Console.WriteLine("[AiStatusReport Screen] Restoring ribbon buttons state...");
                foreach (var kvp in RibbonButtonsState)
                {
                    kvp.Key.Enabled = kvp.Value;
                }
            }
            
            OnResetButtons?.Invoke();
        }

        /// <summary>
        /// Returns true when no controller exists yet (the null result falls back to true) or when
        /// the controller allows leaving. On false, the callback is stored on the controller so it
        /// can run once the changes are saved.
        /// </summary>
        public bool CheckAndHandleUnsavedChangesBeforeLeave(Action afterSavingChangesCallback = null)
        {
            var isValid = _controller?.CheckAndHandleUnsavedChanges();
            if (isValid != null && !isValid.Value)
            {
                Console.WriteLine("[AiStatusReport Screen] Navigation canceled due to unsaved changes. User has to save or discard changes before leaving.");
                if (_controller != null)
                {
                    _controller.AfterSavingChanges = afterSavingChangesCallback;
                }
            }

            return isValid ?? true;
        }

        /// <summary>
        /// The generator receives the service URL once, here. A later change to
        /// AppDelegate.UseBetaServices therefore does not reach this generator, although the
        /// property itself is reread on each access. History starts bound to the document's file,
        /// which may be null.
        /// </summary>
        public AiStatusReportScreen(CGRect frame)
            : base(frame)
        {
            viewName = "AI Status Report";
            _translations = new AiStatusReportTranslations(key => AppDelegate.lang.ValueForKey(key));
            _reportHistory = new AiStatusReportHistory(Document?.mppFile);
            _generator = new AiStatusReportGenerator(_serviceUrl);
        }

        /// <summary>
        /// No ribbon buttons are enabled or disabled by this screen; each get returns a new empty
        /// list.
        /// </summary>
        public override List<RibbonButtonEnum> EnableButtons
        {
            get => new List<RibbonButtonEnum>()
            {
            };
        }

        public override List<RibbonButtonEnum> DisableButtons
        {
            get => new List<RibbonButtonEnum>()
            {
            };
        }

        public override void FillScreen() { }

        /// <summary>
        /// Rebinds history to the current document's file, which may have changed since
        /// construction.
        /// </summary>
        public override void Populate(bool newItems = true)
        {
            _reportHistory.SetMppFile(Document?.mppFile);
        }

        /// <summary>
        /// The web view itself is the printable view; this is null if the web view was never
        /// initialized.
        /// </summary>
        public override NSView Print(NSPrintInfo printInfo, MyDocument myDocument = null, bool forExportToImage = false)
        {
            return _webView;
        }

        /// <summary>
        /// The spinner is added before the web view, so the web view sits above it. While the web
        /// view is hidden, the spinner shows through.
        /// </summary>
        public void InitializeWebView(bool isMinimalView = false, AIStatusReportHookType source = AIStatusReportHookType.Manual)
        {
            _reportHistory.SetMppFile(Document?.mppFile);
            _source = source.ToString();
            _isMinimalView = isMinimalView;
            InitializeLoadingIndicatorIfNeeded();
            ShowLoadingIndicator();

            InitializeWebViewIfNeeded();
            InitializeControllerIfNeededAndNavigate();
        }

        /// <summary>
        /// Reloads without changing the source, the minimal flag or the history binding.
        /// </summary>
        public void RefreshWebView()
        {
            InitializeLoadingIndicatorIfNeeded();
            ShowLoadingIndicator();

            InitializeWebViewIfNeeded();
            InitializeControllerIfNeededAndNavigate();
        }

        private void InitializeWebViewIfNeeded()
        {
            // Hide web view until it's ready to render content
            // and to avoid blank screen flicker
            if (_webView == null)
            {
                Console.WriteLine("[AiStatusReportScreen] Creating new AiStatusReportWebView instance...");
                // The web view fills the screen's bounds at creation, and the sizable mask keeps
                // it filling them as the screen resizes.
                _webView = new AiStatusReportWebView(
                    new CGRect(0, 0, Bounds.Width, Bounds.Height),
                    AiStatusReportWebViewManager.CreateConfiguration(this)
                );
                _webView.AutoresizingMask = NSViewResizingMask.WidthSizable
                    | NSViewResizingMask.HeightSizable;
                AddSubview(_webView);
            }
            // Runs on reuse as well, so a refresh shows the spinner instead of stale content.
            _webView.Hidden = true;
        }

        /// <summary>
        /// The controller is bound to the first web view and kept; only the minimal flag is
        /// refreshed before each Navigate.
        /// </summary>
        private void InitializeControllerIfNeededAndNavigate()
        {
            if (_controller == null)
            {
                _controller = new AiStatusReportViewController(this, _webView);
            }

            _controller.IsMinimalView = _isMinimalView;
            _controller.Navigate();
        }

        private void InitializeLoadingIndicatorIfNeeded()
        {
            if (_loadingIndicator == null)
            {
                // A 32-point spinner centred in the bounds: at 800×600 its origin is (384, 284).
                // The flexible margins keep it centred on resize.
                var size = 32;
                _loadingIndicator = new NSProgressIndicator(
                    new CGRect((Bounds.Width - size) / 2, (Bounds.Height - size) / 2, size, size))
                {
                    Style = NSProgressIndicatorStyle.Spinning,
                    Indeterminate = true,
                    UsesThreadedAnimation = true,
                    Hidden = true,
                    AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.MaxXMargin
                        | NSViewResizingMask.MinYMargin | NSViewResizingMask.MaxYMargin
                };
                AddSubview(_loadingIndicator);
            }
        }

        /// <summary>
        /// InitializeLoadingIndicatorIfNeeded must run first, or the indicator is null here.
        /// </summary>
        void ShowLoadingIndicator()
        {
            _loadingIndicator.Hidden = false;
            _loadingIndicator.StartAnimation(this);
        }

        void HideLoadingIndicator()
        {
            _loadingIndicator.StopAnimation(this);
            _loadingIndicator.Hidden = true;
        }

        void HideWebView()
        {
            _webView.Hidden = true;
        }

        void ShowWebView()
        {
            _webView.Hidden = false;
        }

        /// <summary>
        /// When the screen is hidden, nothing changes: the spinner keeps showing and the web view
        /// stays hidden until this is called again while visible. The web view must already exist,
        /// because the log line dereferences it.
        /// </summary>
        public void ShowWebViewIfScreenIsActive()
        {
            Console.WriteLine($"[AiStatusReportScreen] ShowWebViewIfScreenIsActive called. Hidden: {Hidden}");
            Console.WriteLine($"[AiStatusReportScreen] WebView Hidden: {_webView.Hidden}");

            if (Hidden == false)
            {
                Console.WriteLine("[AiStatusReportScreen] AiStatusReportScreen is active. Showing web view and hiding loading indicator.");
                HideLoadingIndicator();
                ShowWebView();
            }
        }

        #region IAiStatusReportApplicationDriver

        /// <summary>
        /// Wraps the page's request with the signed-in user's email and token, project data built
        /// from the document's file, the current hook source and a fixed app reference, then awaits
        /// the generator's result.
        /// </summary>
        public async Task<string> GenerateReportAsync(AiReportRequest request)
        {
             Console.WriteLine("[AiStatusReport Screen] Generating AI Status Report... from " + _source);
            var request2 = new AiStatusReportGenerationRequest
            {
                Request = request,
                Email = UPSHelper.Instance.Email,
                Token = UPSHelper.Instance.Token,
                MppData = Velvario.AIStatusReport.SharedModels.DataBuilder.AIStatusReportDataBuilder.Build(Document?.mppFile),
                Source = _source,
                AppRef = "HPM_Site"
            };

            return await _generator.GenerateAsync(request2);
        }

        /// <summary>
        /// Rendering happens on the main thread, where WebKit work belongs.
        /// RunContinuationsAsynchronously keeps the caller's continuation from running inline
        /// inside that main-thread callback. Failures reach the caller through the returned task.
        /// </summary>
        public Task<byte[]> PrintHtmlToPdfAsync(string htmlDocument)
        {
            var completion = new TaskCompletionSource<byte[]>(TaskCreationOptions.RunContinuationsAsynchronously);

            BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    var pdfBytes = await _webView.PrintHtmlToPdfAsync(htmlDocument);
                    completion.TrySetResult(pdfBytes);
                }
                catch (Exception ex)
                {
                    completion.TrySetException(ex);
                }
            });

            return completion.Task;
        }

        #endregion

        #region IAiStatusReportDialogs
        /// <summary>
        /// True only when the user presses Yes, the first button.
        /// </summary>
        public bool ShowKeepReportDialog()
        {
            return ShowAlert(
                GetTranslationByKey("kAI_Status_Report_UnsavedReportTitle"),
                GetTranslationByKey("kAI_Status_Report_UnsavedReportMessage"),
                NSAlertStyle.Informational
            );
        }

        /// <summary>
        /// If hooks are disabled or no report is given, the callback runs at once on the caller's
        /// thread. Otherwise, the pending-hook check runs on the thread pool, and the method
        /// returns before either outcome. A pending hook opens the schedule dialog and skips the
        /// callback; otherwise the callback runs on the main thread.
        /// </summary>
        public void ShowScheduleAfterSaveDialog(AiSavedReport savedReport, Action callbackIfDialogIsNotShow = null)
        {
            if (!AppDelegate.ShouldShowCopilotStatusReportHooks || savedReport == null)
            {
                if (callbackIfDialogIsNotShow != null)
                {
                    Console.WriteLine($"[AiStatusReport Screen] ShowScheduleAfterSaveDialog: Copilot hooks are disabled or savedReport is null. Invoking callbackIfDialogIsNotShow - {callbackIfDialogIsNotShow.Method.Name}");
                }
                callbackIfDialogIsNotShow?.Invoke();
                return;
            }

            var request = new CreateCopilotScheduleSettingsRequest {
                ReportName = savedReport.Title,
                SelectedSections = savedReport.Sections?.ToArray() ?? new string[] {},
                ReportingPeriod = savedReport.Period,
                CustomFinishDate = AiStatusReportHelpers.ParseNullableDate(savedReport.CustomTo),
                CustomStartDate = AiStatusReportHelpers.ParseNullableDate(savedReport.CustomFrom),
                ReportLength = savedReport.Length,
                AdditionalInstructions = savedReport.AdditionalInstructions
            };

            Task.Run(async () =>
            {
                // With no current document, the check counts as not pending.
                var scheduleHookPending = await (MyDocument.CurrentDocument?.IsHookPendingAsync(AIStatusReportHookType.Schedule) ?? Task.FromResult(false));
                if (scheduleHookPending == true)
                {
                    BeginInvokeOnMainThread(() =>
                    {
                        ObScheduleAfterAIReportSaveDialog.Show(request);
                    });
                }
                else
                {
                    BeginInvokeOnMainThread(() =>
                    {
                        if (callbackIfDialogIsNotShow != null)
                        {
                            Console.WriteLine($"[AiStatusReport Screen] ShowScheduleAfterSaveDialog already was shown. Invoking callbackIfDialogIsNotShow - {callbackIfDialogIsNotShow.Method.Name}");
                        }
                        callbackIfDialogIsNotShow?.Invoke();
                    });
                }
            });
        }

        /// <summary>
        /// Translations store line breaks as the two characters backslash and n, which become real
        /// newlines. For keys containing "Delete" (a case-sensitive match), escaped quotes become
        /// single quotes and the title placeholder is filled in: `Delete \"{{title}}\"?` with "Q1"
        /// becomes "Delete 'Q1'?".
        /// </summary>
        public bool ShowDeleteConfirmationDialog(string textKey, string titleKey, string reportName = "")
        {
            var title = GetTranslationByKey(titleKey);
            var message = GetTranslationByKey(textKey).Replace("\\n", Environment.NewLine);

            if (textKey.Contains("Delete"))
            {
                message = message.Replace("\\\"", "'");
                message = message.Replace("{{title}}", reportName);
            }

            return ShowAlert(
                title,
                message,
                NSAlertStyle.Warning);
        }

        /// <summary>
        /// The buttons appear in Save, No, Cancel order. The first maps to Save and the second to
        /// Discard; any other response keeps Cancel. The finally block logs the outcome even if
        /// showing the alert throws.
        /// </summary>
        public AiStatusReportDialogActions ShowUnsavedChangesDialog(string reportId, string content)
        {
            var action = AiStatusReportDialogActions.Cancel;
            try
            {
                var alert = new NSAlert
                {
                    MessageText = GetTranslationByKey("kAI_Status_Report_UnsavedChangesTitle"),
                    InformativeText = GetTranslationByKey("kAI_Status_Report_UnsavedChangesMessage")
                        .Replace("\\n", Environment.NewLine)
                };
                alert.AddButton(GetTranslationByKey("kFormSaveBtn"));
                alert.AddButton(GetTranslationByKey("kFormNoBtn"));
                alert.AddButton(GetTranslationByKey("kFormCancelBtn"));

                var response = alert.RunModal();
                switch (response)
                {
                    case (int)NSAlertButtonReturn.First:
                        action = AiStatusReportDialogActions.Save;
                        break;
                    case (int)NSAlertButtonReturn.Second:
                        action = AiStatusReportDialogActions.Discard;
                        break;
                }

                return action;
            }
            finally
            {
                Console.WriteLine($"[AiStatusReport Screen] Unsaved changes dialog closed by {action} action.");
            }
        }

        /// <summary>
        /// The prompt opens with a translated default name. A blank name, or one matching a saved
        /// title while ignoring case, shows an error and returns (false, null): an existing
        /// "Weekly" rejects "weekly". The tuple converts by position into (save, title).
        /// </summary>
        public (bool save, string title) ShowSaveReportDialog(string content)
        {
            (bool Confirmed, string Name) nameData = (false, null);
            try
            {
                nameData = PromptForName(
                    "kAI_Status_Report_SaveReportTitle",
                    "kAI_Status_Report_SaveReportPrompt",
                    GetTranslationByKey("kAI_Status_Report_SaveReportDefaultName")
                );
                if (!nameData.Confirmed)
                {
                    // Returned as the dialog gave it: Confirmed is false and Name is whatever the
                    // dialog returned.
                    return nameData;
                }

                if (string.IsNullOrWhiteSpace(nameData.Name))
                {
                    ShowErrorDialog("kAI_Status_Report_SaveReportInvalidName", "kAI_Status_Report_SaveReportInvalidNameTitle");
                    return (false, null);
                }

                if (GetSavedReports().Select(report => report.Title).ToHashSet(StringComparer.OrdinalIgnoreCase)
                        .Contains(nameData.Name))
                {
                    ShowErrorDialog("kAI_Status_Report_SaveReportDuplicateName", "kAI_Status_Report_SaveReportDuplicateNameTitle");
                    return (false, null);
                }

                return nameData;
            }
            finally
            {
                Console.WriteLine(
                    $"[AiStatusReport Screen] ShowSaveReportDialog closed with confirmed = {nameData.Confirmed}.");
            }
        }

        public (bool save, string title) ShowRenameReportDialog(string reportId, string currentName)
        {
            var nameData = PromptForName(
                "kAI_Status_Report_RenameReportTitle",
                "kAI_Status_Report_RenameReportPrompt",
                currentName
            );

            if (!nameData.Confirmed)
            {
                return nameData;
            }

            if (string.IsNullOrWhiteSpace(nameData.Name))
            {
                ShowErrorDialog("kAI_Status_Report_SaveReportInvalidName", "kAI_Status_Report_SaveReportInvalidNameTitle");
                return (false, null);
            }

            // An unchanged name counts as no rename and shows no error. This comparison is
            // case-sensitive.
            if (nameData.Name == currentName)
            {
                return (false, null);
            }

            // The report being renamed is left out of the duplicate set. Renaming "Weekly" to
            // "weekly" therefore passes both this check and the unchanged-name check.
            var duplicate = GetSavedReports().Where(report => report.Id != reportId)
                .Select(report => report.Title).ToHashSet(StringComparer.OrdinalIgnoreCase);
            if (duplicate.Contains(nameData.Name))
            {
                ShowErrorDialog("kAI_Status_Report_SaveReportDuplicateName", "kAI_Status_Report_SaveReportDuplicateNameTitle");
                return (false, null);
            }

            return nameData;
        }

        (bool Confirmed, string Name) PromptForName(string titleKey, string promptKey, string value)
        {
            // Title and prompt are translation keys, but value is the initial text of the name
            // field and is used as given.
            var titleText = GetTranslationByKey(titleKey);
            var messageText = GetTranslationByKey(promptKey);
            var saveText = GetTranslationByKey("kFormSaveBtn");
            var cancelText = GetTranslationByKey("kFormCancelBtn");

            return AiStatusReportNameDialog.Show(titleText, messageText, value, saveText, cancelText);
        }

        /// <summary>
        /// Null bytes return false without showing a panel. The panel is limited to pdf and starts
        /// in the helper's directory when one is given. Confirming writes the bytes to the chosen
        /// path, replacing any existing file, and returns true. Cancelling returns false.
        /// </summary>
        public bool ShowSaveFileDialog(byte[] pdfBytes, string title)
        {
            if (pdfBytes == null)
            {
                return false;
            }

            var (fileName, directoryPath) = AiStatusReportHelpers.PrepareNameForFile(title);

            using (var panel = new NSSavePanel())
            {
                panel.NameFieldStringValue = fileName;
                panel.AllowedFileTypes = new[] { "pdf" };
                panel.CanCreateDirectories = true;
                if (!string.IsNullOrEmpty(directoryPath))
                {
                    panel.DirectoryUrl = NSUrl.FromFilename(directoryPath);
                }

                if (panel.RunModal() == (int)NSModalResponse.OK && panel.Url != null)
                {
                    File.WriteAllBytes(panel.Url.Path, pdfBytes);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Note the argument order: message key first, title key second. The alert has a single OK
        /// button.
        /// </summary>
        public void ShowErrorDialog(string messageKey, string titleKey)
        {
            var alert = new NSAlert
            {
                MessageText = GetTranslationByKey(titleKey),
                InformativeText = GetTranslationByKey(messageKey),
                AlertStyle = NSAlertStyle.Critical
            };
            alert.AddButton(GetTranslationByKey("kFormOKBtn"));
            alert.RunModal();
        }

        /// <summary>
        /// Yes/No alert; true only for Yes, the first button.
        /// </summary>
        bool ShowAlert(string title, string message, NSAlertStyle style)
        {
            var alert = new NSAlert
            {
                MessageText = title,
                InformativeText = message,
                AlertStyle = style
            };
            alert.AddButton(GetTranslationByKey("kFormYesBtn"));
            alert.AddButton(GetTranslationByKey("kFormNoBtn"));
            return alert.RunModal() == (int)NSAlertButtonReturn.First;
        }

        #endregion

        #region IAiStatusReportHistory
        /// <summary>
        /// Reads from the history bound to the current document's file.
        /// </summary>
        public IEnumerable<AiSavedReport> GetSavedReports() => _reportHistory.GetSavedReports();

        /// <seealso cref="AbstractPVScreen.Document"/>
        public AiSavedReport SaveReport(AiSavedReport report)
        {
            // Each history change marks the document as changed. Document must be non-null for the
            // history methods here, unlike the null-tolerant Document? uses elsewhere.
            var saved = _reportHistory.SaveReport(report);
            Document.ChangesWereMade = true;

            return saved;
        }

        /// <seealso cref="AbstractPVScreen.Document"/>
        public void DeleteReport(string id)
        {
            _reportHistory.DeleteReport(id);
            Document.ChangesWereMade = true;
        }

        public void RenameReport(string id, string newName)
        {
            // Same rule as saving: the document is marked as changed after the rename.
            _reportHistory.RenameReport(id, newName);
            Document.ChangesWereMade = true;
        }

        public void UpdateReportContent(string id, string content)
        {
            // Same rule: content edits mark the document as changed.
            _reportHistory.UpdateReportContent(id, content);
            Document.ChangesWereMade = true;
        }
        #endregion

        #region IAiStatusReportTranslations
        public string GetLanguage()
        {
            // Lowercased short language code from the app's language settings.
            return AppDelegate.lang.ShortLanguage.ToLowerInvariant();
        }

        public string GetTranslationByKey(string key)
        {
            // Resolved through the lookup built in the constructor over AppDelegate.lang.
            return _translations.GetTranslationByKey(key);
        }
        #endregion

        #region IAiStatusReportUtils
        public bool IsEditor()
        {
            // Editor rights and email both come from the UPSHelper singleton's current user.
            return UPSHelper.Instance.IsEditor();
        }

        public string GetCurrentUserEmail()
        {
            return UPSHelper.Instance.Email;
        }
        #endregion
    }
}
