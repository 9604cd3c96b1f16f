/*
 * Connects an AI status report web page to the host application through a driver interface. The
 * constructor registers a handler for each page message type. Each handler reads fields from the
 * message's "payload" object, calls the driver for dialogs, storage, report generation or PDF
 * printing, records tracking actions, and usually posts a typed JSON reply back through the web
 * view. Three private flags and the AfterSavingChanges callback carry state between handlers and
 * CheckAndHandleUnsavedChanges, which the host calls before leaving the screen. Generating a
 * report marks it pending until it is kept or discarded, and GET_REPORTS resets the unsaved flag
 * and the callback. Navigate loads the page after construction.
 */
using ValdeTra.src.support.Tracking;
using Velvario.Views.AiStatusReport.Interfaces;
using Velvario.Views.AiStatusReport.Models;
using Velvario.WebViewCommunication.WebView;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Velvario.Views.AiStatusReport;

public class AiStatusReportViewController
{
    /// <summary>
    /// Sent to the page only inside the SAVED_REPORTS message, so a value set through IsMinimalView
    /// reaches the page on the next GET_REPORTS.
    /// </summary>
    private bool _isMinimalView = false;
    /// <summary>
    /// Set from the page through NOTIFY_UNSAVED_CHANGES. Cleared by a successful SAVE_REPORT, by
    /// choosing Save in the unsaved-changes dialog, and by GET_REPORTS.
    /// </summary>
    private bool _hasUnsavedChanges = false;
    /// <summary>
    /// Becomes true once REPORT_READY has been posted. It is cleared when the user saves the report
    /// in the keep dialog, confirms a discard, or picks discard in ShowKeepReportDialog. While it
    /// is true, CheckAndHandleUnsavedChanges shows the keep-report dialog instead of checking for
    /// unsaved edits.
    /// </summary>
    private bool _pendingToSaveOrDiscardAGeneratedReport = false;

    /// <summary>
    /// True only while OnUnsavedChanges runs AfterSavingChanges; its finally block resets it. Any
    /// CheckAndHandleUnsavedChanges call made during that callback therefore returns true instead
    /// of prompting again.
    /// </summary>
    private bool _continueNavigation = false;

    /// <summary>
    /// This property can only be written. It updates the flag that HandleGetSavedReports sends to
    /// the page.
    /// </summary>
    public bool IsMinimalView {
        set {
            _isMinimalView = value;
        }
    }

    /// <summary>
    /// A one-shot continuation set by the host. OnUnsavedChanges invokes it after Save or Discard,
    /// and OnKeepReport hands it to ShowScheduleAfterSaveDialog. Both handlers null it in their
    /// finally blocks, and GET_REPORTS nulls it too, so it never outlives one flow.
    /// </summary>
    public Action? AfterSavingChanges = null;

    private readonly IAiStatusReportApplicationDriver _driver;
    private readonly WebViewManager _webViewManager;

    /// <summary>
    /// Creates the web view manager from the supplied view and wires each message type string to
    /// its handler. The strings must match what the page sends, or those messages reach no handler
    /// here.
    /// </summary>
    public AiStatusReportViewController(IAiStatusReportApplicationDriver driver, IWebView webView, bool isMinimalView = false)
    {
        _driver = driver;
        _isMinimalView = isMinimalView;
        _webViewManager = webView.InitializeWebViewManager();

        _webViewManager.CommunicationManager.RegisterInteropMessageHandler(
            "GET_REPORTS",
            OnGetReports);
        _webViewManager.CommunicationManager.RegisterInteropMessageHandler(
            "GENERATE_REPORT",
            OnGenerateReport);
        _webViewManager.CommunicationManager.RegisterInteropMessageHandler(
            "DELETE_REPORT",
            OnDeleteReport);
        _webViewManager.CommunicationManager.RegisterInteropMessageHandler(
            "UNSAVED_CHANGES",
            OnUnsavedChanges);
        _webViewManager.CommunicationManager.RegisterInteropMessageHandler(
            "KEEP_REPORT",
            OnKeepReport);
        _webViewManager.CommunicationManager.RegisterInteropMessageHandler(
            "DISCARD_REPORT",
            OnDiscardReport);
        _webViewManager.CommunicationManager.RegisterInteropMessageHandler(
            "RENAME_REPORT",
            OnRenameReport);
        _webViewManager.CommunicationManager.RegisterInteropMessageHandler(
            "EXPORT_PDF",
            OnExportPdf);
        _webViewManager.CommunicationManager.RegisterInteropMessageHandler(
            "TRACK_EVENT",
            OnTrackEvent);
        _webViewManager.CommunicationManager.RegisterInteropMessageHandler(
            "SAVE_REPORT",
            OnSaveReport);
            _webViewManager.CommunicationManager.RegisterInteropMessageHandler(
                "NOTIFY_UNSAVED_CHANGES",
                OnNotifyUnsavedChanges);
    }

    /// <summary>
    /// Reads payload.hasUnsaved and compares it case-insensitively with "true". A JSON boolean true
    /// becomes "True" through JToken.ToString, which matches. A missing field or a bad message
    /// yields null and so sets false.
    /// </summary>
    private void OnNotifyUnsavedChanges(string messageJsonStr)
    {
        try
        {
            var hasUnsaved = ExtractFieldFromPayload(messageJsonStr, "hasUnsaved");
            _hasUnsavedChanges = string.Equals(hasUnsaved, "true", StringComparison.OrdinalIgnoreCase);
        }
        catch (Exception ex)
        {
            Debug.WriteLine($"[AiStatusReportViewController] OnNotifyUnsavedChanges error: {ex}");
        }
    }

    /// <summary>
    /// Returns true when the host may leave now and false when it must wait. When it returns false,
    /// the page is asked to start its own unsaved-changes flow; that flow reports back through
    /// UNSAVED_CHANGES, where AfterSavingChanges can resume the navigation.
    /// </summary>
    public bool CheckAndHandleUnsavedChanges()
    {
        if (_pendingToSaveOrDiscardAGeneratedReport)
        {
            Console.WriteLine("[AiStatusReportViewController] CheckAndHandleUnsavedChanges: Pending to save or discard a generated report, showing keep report dialog.");
            return ShowKeepReportDialog();
        }
        else
        {
            Console.WriteLine($"[AiStatusReportViewController] CheckAndHandleUnsavedChanges: No pending save or discard, has unsaved changes. : {_hasUnsavedChanges}, may continueNavigation: {_continueNavigation}");
            // No unsaved edits, or a check made from inside AfterSavingChanges, lets navigation
            // proceed without asking.
            if (!_hasUnsavedChanges || _continueNavigation) return true;

            _webViewManager.PostWindowMessage(JsonConvert.SerializeObject(new { type = "TRIGGER_HANDLE_UNSAVED_CHANGES_ON_LEAVE" }));
            Console.WriteLine($"[AiStatusReportViewController] CheckAndHandleUnsavedChanges: Unsaved changes detected, user will be prompted.");
            return false;
        }
    }

    /// <summary>
    /// Asks the driver whether to keep the generated report. Keep makes the page click its own keep
    /// button and returns false, because saving then finishes in OnKeepReport. Discard clears the
    /// pending flag, makes the page discard, and returns true so the host can leave immediately.
    /// </summary>
    private bool ShowKeepReportDialog()
    {
        var shouldKeep = _driver.ShowKeepReportDialog();
        if (shouldKeep)
        {
            _webViewManager.PostWindowMessage(JsonConvert.SerializeObject(new { type = "TRIGGER_KEEP_REPORT_CLICK" }));
            return false;
        }
        else
        {
            // The flag is cleared before the page responds, so a following check does not show the
            // keep dialog again.
            _pendingToSaveOrDiscardAGeneratedReport = false;
            _webViewManager.PostWindowMessage(JsonConvert.SerializeObject(new { type = "TRIGGER_DISCARD_REPORT_CLICK" }));
            return true;
        }
    }

    /// <summary>
    /// Parses the whole message again on every call and returns payload[fieldName] as text. Any
    /// non-string token is converted with ToString, so arrays come back as JSON text. For example,
    /// {"payload":{"reportId":"42"}} gives "42" for "reportId" and null for "title". Invalid JSON
    /// is tracked as an error and yields null rather than throwing.
    /// </summary>
    private string? ExtractFieldFromPayload(string messageJsonStr, string fieldName)
    {
        try
        {
            var message = JObject.Parse(messageJsonStr);
            var payload = message["payload"];
            return payload?[fieldName]?.ToString();
        }
        catch (Exception ex)
        {
            System.Diagnostics.Debug.WriteLine($"[AiStatusReportViewController] ExtractFieldFromPayload error: {ex}");
            Tracking.TrackError(ex, null);
            return null;
        }
    }

    /// <summary>
    /// Deletes a saved report after the driver's confirmation dialog, which shows the report title.
    /// The reply echoes reportId and requestId so the page can match it to its request, and success
    /// equals the user's choice. If an exception occurs, an error dialog is shown instead and no
    /// reply is posted.
    /// </summary>
    private void OnDeleteReport(string messageJsonStr)
    {
        try
        {
            var requestId = ExtractFieldFromPayload(messageJsonStr, "requestId");
            var reportId = ExtractFieldFromPayload(messageJsonStr, "reportId");
            var title = ExtractFieldFromPayload(messageJsonStr, "title");

            Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.SAVED_REPORT_MENU_DELETE_BUTTON);

            var confirmed = _driver.ShowDeleteConfirmationDialog(
                "kAI_Status_Report_DeleteReportMessage",
                "kAI_Status_Report_DeleteReportTitle",
                title);

            if (confirmed)
            {
                Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.SAVED_REPORT_MENU_DELETE_BUTTON_DELETE);
                _driver.DeleteReport(reportId);
            }
            else
            {
                Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.SAVED_REPORT_MENU_DELETE_BUTTON_CANCEL);
            }

            // Posted for both outcomes, so the page is told about a cancel as well as a delete.
            var response = JsonConvert.SerializeObject(new
            {
                type = "DELETE_REPORT_RESPONSE",
                success = confirmed,
                reportId = reportId,
                requestId = requestId
            });
            _webViewManager.PostWindowMessage(response);
        }
        catch (Exception ex)
        {
            Debug.WriteLine($"[AiStatusReportViewController] OnDeleteReport error: {ex}");
            Tracking.TrackError(ex, null);
            _driver.ShowErrorDialog(
                "kAI_Status_Report_DeleteReportErrorMessage",
                "kAI_Status_Report_DeleteReportTitle");
        }
    }

    /// <summary>
    /// Handles the page's answer to an unsaved-changes prompt on leave. The driver dialog returns
    /// Save, Discard or any other value, which is treated like Cancel. Save writes the new content
    /// through the driver before the reply is sent.
    /// </summary>
    private void OnUnsavedChanges(string messageJsonStr)
    {
        Console.WriteLine($"[AiStatusReportViewController] OnUnsavedChanges called with message: {messageJsonStr}");
        // The finally block resets _continueNavigation and AfterSavingChanges on every outcome,
        // including Cancel and exceptions, so both last for this one message only.
        try
        {
            var requestId = ExtractFieldFromPayload(messageJsonStr, "requestId");
            var reportId = ExtractFieldFromPayload(messageJsonStr, "reportId");
            var newContent = ExtractFieldFromPayload(messageJsonStr, "content");

            var result = _driver.ShowUnsavedChangesDialog(reportId, newContent);

            if (result == AiStatusReportDialogActions.Save)
            {
                Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.SAVE_REPORT_DIALOG_SAVE);
                _driver.UpdateReportContent(reportId, newContent);
            }
            else if (result == AiStatusReportDialogActions.Discard)
            {
                Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.SAVE_REPORT_DIALOG_YES);
            }
            else
            {
                Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.SAVE_REPORT_DIALOG_CANCEL);
            }

            // The result is sent as the lowercased enum name, for example Save becomes "save".
            var response = JsonConvert.SerializeObject(new
            {
                type = "UNSAVED_CHANGES_RESPONSE",
                result = result.ToString().ToLower(),
                requestId = requestId
            });
            _webViewManager.PostWindowMessage(response);

            // Only Save clears the unsaved flag; Discard leaves it set even though navigation
            // continues.
            if(result == AiStatusReportDialogActions.Save)
            {
                _hasUnsavedChanges = false;
            }

            // Save and Discard both resume the pending navigation. The flag is raised first so
            // that a CheckAndHandleUnsavedChanges call inside the callback passes.
            if (result != AiStatusReportDialogActions.Cancel)
            {
                _continueNavigation = true;
                if (AfterSavingChanges != null) Console.WriteLine($"[AiStatusReportViewController] OnUnsavedChanges: Invoking AfterSavingChanges = {AfterSavingChanges.Method.Name} callback.");
                AfterSavingChanges?.Invoke();
            }
        }
        catch (Exception ex)
        {
            Debug.WriteLine($"[AiStatusReportViewController] OnUnsavedChanges error: {ex}");
            Tracking.TrackError(ex, null);
            _driver.ShowErrorDialog(
                "kAI_Status_Report_UnsavedChangesErrorMessage",
                "kAI_Status_Report_UnsavedChangesTitle");
        } finally{ _continueNavigation = false; AfterSavingChanges = null; }
    }

    /// <summary>
    /// Saves edited content from the page's menu. The menu action is tracked before the try, so it
    /// is recorded even when parsing or saving fails. On failure no reply is posted, the unsaved
    /// flag stays set, and an error dialog is shown.
    /// </summary>
    private void OnSaveReport(string messageJsonStr)
    {
        Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.SAVE_REPORT_MENU_ITEM);
        try
        {
            var requestId = ExtractFieldFromPayload(messageJsonStr, "requestId");
            var reportId = ExtractFieldFromPayload(messageJsonStr, "reportId");
            var content = ExtractFieldFromPayload(messageJsonStr, "content");

            _driver.UpdateReportContent(reportId, content);

            var response = JsonConvert.SerializeObject(new
            {
                type = "SAVE_REPORT_RESPONSE",
                success = true,
                requestId = requestId
            });
            _webViewManager.PostWindowMessage(response);

            Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.SAVE_REPORT_MENU_ITEM_YES);

            // Cleared only after the driver update and the reply have both succeeded.
            _hasUnsavedChanges = false;
        }
        catch (Exception ex)
        {
            Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.SAVE_REPORT_MENU_ITEM_ERROR);
            Debug.WriteLine($"[AiStatusReportViewController] OnSaveReport error: {ex}");
            Tracking.TrackError(ex, null);
            _driver.ShowErrorDialog(
                "kAI_Status_Report_SaveReportErrorMessage",
                "kAI_Status_Report_SaveReportTitle");
        }
    }

    /// <summary>
    /// Turns a generated report into a saved one. The driver's save dialog returns whether to save
    /// and the chosen title, and the remaining report settings come from the payload.
    /// </summary>
    private void OnKeepReport(string messageJsonStr)
    {
        AiSavedReport? savedReport = null;
        try
        {
            var requestId = ExtractFieldFromPayload(messageJsonStr, "requestId");
            var id = ExtractFieldFromPayload(messageJsonStr, "id");
            var createdAt = ExtractFieldFromPayload(messageJsonStr, "createdAt");
            var content = ExtractFieldFromPayload(messageJsonStr, "content");
            var period = ExtractFieldFromPayload(messageJsonStr, "period");
            var customFrom = ExtractFieldFromPayload(messageJsonStr, "customFrom");
            var customTo = ExtractFieldFromPayload(messageJsonStr, "customTo");
            var sections = ExtractFieldFromPayload(messageJsonStr, "sections");
            var length = ExtractFieldFromPayload(messageJsonStr, "length");
            var additionalInstructions = ExtractFieldFromPayload(messageJsonStr, "additionalInstructions");
            // The owner comes from the driver's current user, not from anything the page sent.
            var ownerEmail = _driver.GetCurrentUserEmail();

            Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.KEEP_REPORT_BUTTON);

            var saveResult = _driver.ShowSaveReportDialog(content);

            if (saveResult.save)
            {
                Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.KEEP_REPORT_BUTTON_YES);
                _pendingToSaveOrDiscardAGeneratedReport = false;

                // Local time formatted as "yyyy-MM-dd HH:mm", so it has minute precision and no
                // time zone.
                var now = DateTime.Now;
                var lastModified = now.ToString("yyyy-MM-dd HH:mm");
                // Sections arrive as JSON array text, because ExtractFieldFromPayload converts
                // tokens to strings, and are parsed back into a list here. A missing or empty
                // field becomes an empty list.
                var deserializedSections = string.IsNullOrEmpty(sections)
                    ? new List<string>()
                    : JsonConvert.DeserializeObject<List<string>>(sections);

                // The page's id is kept unless it is null or empty, in which case a new GUID
                // string is used. The report returned by the driver, not the one built here, is
                // what the schedule dialog later receives.
                savedReport = _driver.SaveReport(new AiSavedReport
                {
                    Id = string.IsNullOrEmpty(id) ? Guid.NewGuid().ToString() : id,
                    Title = saveResult.title,
                    Content = content,
                    CreatedAt = createdAt,
                    LastModifiedAt = lastModified,
                    Period = period,
                    CustomFrom = customFrom,
                    CustomTo = customTo,
                    Sections = deserializedSections,
                    Length = length,
                    AdditionalInstructions = additionalInstructions,
                    Owner = ownerEmail
                });
            }
            else
            {
                Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.KEEP_REPORT_BUTTON_CANCEL);
            }

            // Posted whether or not the user saved. The title is whatever the dialog returned.
            var response = JsonConvert.SerializeObject(new
            {
                type = "KEEP_REPORT_RESPONSE",
                success = saveResult.save,
                title = saveResult.title,
                requestId = requestId
            });
            _webViewManager.PostWindowMessage(response);

            // The schedule dialog appears only after a save that returned a report. It receives
            // AfterSavingChanges, and the driver decides when that callback runs; the field itself
            // is cleared in the finally block as soon as this returns.
            if (saveResult.save && savedReport != null)
            {
                _driver.ShowScheduleAfterSaveDialog(savedReport, AfterSavingChanges);
            }
        }
        catch (Exception ex)
        {
            Debug.WriteLine($"[AiStatusReportViewController] OnKeepReport error: {ex}");
            Tracking.TrackError(ex, null);
            _driver.ShowErrorDialog(
                "kAI_Status_Report_SaveReportErrorMessage",
                "kAI_Status_Report_SaveReportTitle");
        }finally{
            AfterSavingChanges = null;
        }
    }

    /// <summary>
    /// Confirms a discard by reusing the driver's delete dialog with an empty title. Only a
    /// confirmed discard clears the pending flag. Exceptions here are only logged and tracked, with
    /// no dialog shown and no reply sent.
    /// </summary>
    private void OnDiscardReport(string messageJsonStr)
    {
        try
        {
            var requestId = ExtractFieldFromPayload(messageJsonStr, "requestId");

            Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.KEEP_REPORT_BUTTON_NO);

            var confirmed = _driver.ShowDeleteConfirmationDialog(
                "kAI_Status_Report_DiscardReportMessage",
                "kAI_Status_Report_DiscardReportTitle",
                string.Empty);

            if (confirmed)
            {
                Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.DISCARD_REPORT_DIALOG_YES);
                _pendingToSaveOrDiscardAGeneratedReport = false;
            }
            else
            {
                Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.DISCARD_REPORT_DIALOG_NO);
            }

            var response = JsonConvert.SerializeObject(new
            {
                type = "DISCARD_REPORT_RESPONSE",
                success = confirmed,
                requestId = requestId
            });
            _webViewManager.PostWindowMessage(response);
        }
        catch (Exception ex)
        {
            Debug.WriteLine($"[AiStatusReportViewController] OnDiscardReport error: {ex}");
            Tracking.TrackError(ex, null);
        }
    }

    /// <summary>
    /// Renames a saved report through the driver's rename dialog. newTitle is echoed in the reply
    /// even when the user cancels, alongside success set to false.
    /// </summary>
    private void OnRenameReport(string messageJsonStr)
    {
        try
        {
            var requestId = ExtractFieldFromPayload(messageJsonStr, "requestId");
            var reportId = ExtractFieldFromPayload(messageJsonStr, "reportId");
            var currentName = ExtractFieldFromPayload(messageJsonStr, "currentName");

            Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.SAVED_REPORT_MENU_RENAME_BUTTON);

            var (save, newTitle) = _driver.ShowRenameReportDialog(reportId, currentName);

            if (save)
            {
                Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.SAVED_REPORT_MENU_RENAME_BUTTON_SAVE);
                _driver.RenameReport(reportId, newTitle);
            }
            else
            {
                Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.SAVED_REPORT_MENU_RENAME_BUTTON_CANCEL);
            }

            var response = JsonConvert.SerializeObject(new
            {
                type = "RENAME_REPORT_RESPONSE",
                success = save,
                title = newTitle,
                requestId = requestId
            });
            _webViewManager.PostWindowMessage(response);
        }
        catch (Exception ex)
        {
            Debug.WriteLine($"[AiStatusReportViewController] OnRenameReport error: {ex}");
            Tracking.TrackError(ex, null);
            _driver.ShowErrorDialog(
                "kAI_Status_Report_RenameReportErrorMessage",
                "kAI_Status_Report_RenameReportTitle");
        }
    }

    /// <summary>
    /// Shows the page's loading indicator around the driver's HTML-to-PDF print. The finally block
    /// hides the indicator even if printing throws, and the exception still propagates to
    /// OnExportPdf.
    /// </summary>
    private async Task<byte[]> ConvertHTMLToPdfAsync(string htmlDocument)
    {
        Debug.WriteLine("[AiStatusReportViewController] ConvertHTMLToPdfAsync called.");

        // Show loading indicator while generating PDF
        _webViewManager.PostWindowMessage(JsonConvert.SerializeObject(new { type = "SHOW_LOADING_INDICATOR" }));

        try
        {
            var pdfBytes = await _driver.PrintHtmlToPdfAsync(htmlDocument);
            return pdfBytes;
        }
        finally
        {
            // Always hide loading indicator
            _webViewManager.PostWindowMessage(JsonConvert.SerializeObject(new { type = "HIDE_LOADING_INDICATOR" }));
        }
    }

    /// <summary>
    /// An async void method, because message handlers return void; every exception must be caught
    /// inside it. The save-file dialog runs only after the PDF bytes are ready, and no reply
    /// message is posted to the page in any case.
    /// </summary>
    private async void OnExportPdf(string messageJsonStr)
    {
        try
        {
            var content = ExtractFieldFromPayload(messageJsonStr, "content");
            var title = ExtractFieldFromPayload(messageJsonStr, "title");

            Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.EXPORT_PDF_BUTTON);

            var pdfBytes = await ConvertHTMLToPdfAsync(content);

            var exported = _driver.ShowSaveFileDialog(pdfBytes, title);

            if (exported)
            {
                Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.EXPORT_PDF_BUTTON_YES);
            }
            else
            {
                Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.EXPORT_PDF_BUTTON_NO);
                return;
            }
        }
        catch (Exception ex)
        {
            Debug.WriteLine($"[AiStatusReportViewController] OnExportPdf error: {ex}");
            Tracking.TrackError(ex, null);
            _driver.ShowErrorDialog(
                "kAI_Status_Report_ExportToPdfErrorMessage",
                "kAI_Status_Report_ExportToPdfTitle");
        }
    }

    /// <summary>
    /// Maps page event names to tracking actions without replying. A null, empty or unrecognized
    /// name is written to the debug log and ignored.
    /// </summary>
    private void OnTrackEvent(string messageJsonStr)
    {
        try
        {
            var eventType = ExtractFieldFromPayload(messageJsonStr, "event");

            if (string.IsNullOrEmpty(eventType))
            {
                Debug.WriteLine("[AiStatusReportViewController] OnTrackEvent: event type is null or empty");
                return;
            }

            // Copy report tracking
            if (eventType == "REPORT_COPY")
            {
                Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.COPY_RESULT_TO_CLIPBOARD_MENU_ITEM);
            }
            else if (eventType == "REPORT_COPY_SUCCESS")
            {
                Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.COPY_RESULT_TO_CLIPBOARD_MENU_ITEM_YES);
            }
            else if (eventType == "REPORT_COPY_FAIL")
            {
                Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.COPY_RESULT_TO_CLIPBOARD_MENU_ITEM_FAILED);
            }
            else if (eventType == "REPORT_CLOSE_WITHOUT_CHANGES")
            {
                Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.SAVE_NOT_NEEDED_CLOSE);
            }
            else if (eventType == "REPORT_OPEN")
            {
                Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.NEW_REPORT_CREATE);
            }
            else
            {
                Debug.WriteLine($"[AiStatusReportViewController] OnTrackEvent: Unknown event type '{eventType}'");
                return;
            }
        }
        catch (Exception ex)
        {
            Debug.WriteLine($"[AiStatusReportViewController] OnTrackEvent error: {ex}");
            Tracking.TrackError(ex, null);
        }
    }

    /// <summary>
    /// Static, so one setting applies to every controller; it must be set before Navigate is
    /// called.
    /// </summary>
    public static AiStatusReportDebugMode DebugMode;
    private const string LocalDevServerUrl = "http://localhost:5173";

    /// <summary>
    /// Navigate appends "/index.html" to this base.
    /// </summary>
    public static string WebAppUrl => "https://pp365-ai-status-report";

    /// <summary>
    /// Loads the local dev server only when DebugMode is LocalDevServer; any other value loads the
    /// embedded web app. The handlers registered in the constructor are already in place by the
    /// time the page loads.
    /// </summary>
    public void Navigate()
    {
        if (DebugMode == AiStatusReportDebugMode.LocalDevServer)
        {
            Debug.WriteLine($"[AiStatusReportViewController] Navigating to Vite dev server: {LocalDevServerUrl}");
            _webViewManager.Navigate($"{LocalDevServerUrl}/index.html");
        }
        else
        {
            Console.WriteLine($"[AiStatusReportViewController] Navigating to embedded web app: {WebAppUrl}");
            _webViewManager.Navigate($"{WebAppUrl}/index.html");
        }
    }

    /// <summary>
    /// Treats GET_REPORTS as a fresh start: it drops any leftover callback and unsaved flag, then
    /// sends the report list. The pending-report flag is not touched. The finally block asks the
    /// driver to show the web view even when loading the reports failed.
    /// </summary>
    private void OnGetReports(string messageJsonStr)
    {
        try{
            Console.WriteLine($"[AiStatusReportViewController] OnGetReports called with message: {messageJsonStr}");
            AfterSavingChanges = null;
            _hasUnsavedChanges = false;
            HandleGetSavedReports();
        }
        catch (Exception ex)
        {
            Debug.WriteLine($"[AiStatusReportViewController] OnGetReports error: {ex}");
            Tracking.TrackError(ex, null);
        }
        finally
        {
            _driver.ShowWebViewIfScreenIsActive();
        }
    }

    /// <summary>
    /// An async void method for the same reason as OnExportPdf. A parse failure, or any exception
    /// thrown before the inner try in HandleGenerateReportAsync, ends here and is only logged and
    /// tracked.
    /// </summary>
    private async void OnGenerateReport(string messageJsonStr)
    {
        try
        {
            var message = JObject.Parse(messageJsonStr);
            await HandleGenerateReportAsync(message);
        }
        catch (Exception ex)
        {
            Debug.WriteLine($"[AiStatusReportViewController] OnGenerateReport error: {ex}");
            Tracking.TrackError(ex, null);
        }
    }

    /// <summary>
    /// Sends everything the page needs at start-up in one message: the reports, the editor flag,
    /// the minimal-view flag and the language. A failure is tracked but posts nothing to the page.
    /// </summary>
    private void HandleGetSavedReports()
    {
        try
        {
            var reports = _driver.GetSavedReports();
            var isEditor = _driver.IsEditor();

            var savedReportsMsg = JsonConvert.SerializeObject(new
            {
                type = "SAVED_REPORTS",
                payload = reports,
                isEditor = isEditor,
                isMinimalView = _isMinimalView,
                language = _driver.GetLanguage()
            });
            _webViewManager.PostWindowMessage(savedReportsMsg);

            Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.SAVED_REPORT_LIST_GET);
        }
        catch (Exception ex)
        {
            Debug.WriteLine($"[AiStatusReportViewController] HandleGetSavedReports error: {ex}");
            Tracking.TrackError(ex, null);
            Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.SAVED_REPORT_LIST_GET_ERROR);
        }
    }

    /// <summary>
    /// Builds the request from the payload, with missing fields left null and missing sections
    /// turned into an empty list. This part runs outside the try, so a sections value that cannot
    /// be converted to a list produces no REPORT_ERROR for the page.
    /// </summary>
    private async Task HandleGenerateReportAsync(JObject message)
    {
        Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.NEW_REPORT_GENERATE);

        var payload = message["payload"];
        var request = new AiReportRequest
        {
            Period = payload?["period"]?.ToString(),
            AdditionalInstructions = payload?["additionalInstructions"]?.ToString(),
            Length = payload?["length"]?.ToString(),
            CustomFrom = payload?["customFrom"]?.ToString(),
            CustomTo = payload?["customTo"]?.ToString(),
            Sections = payload?["sections"]?.ToObject<List<string>>() ?? new List<string>()
        };

        try
        {
            var markdownResult = await _driver.GenerateReportAsync(request);

            var readyMsg = JsonConvert.SerializeObject(new
            {
                type = "REPORT_READY",
                payload = markdownResult
            });
            _webViewManager.PostWindowMessage(readyMsg);
            // Set only after REPORT_READY has been posted. A failed generation leaves the flag as
            // it was.
            _pendingToSaveOrDiscardAGeneratedReport = true;
            
            Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.NEW_REPORT_GENERATE_SUCCESS);
        }
        // If the exception is a network unavailable exception, we handle it here.
        catch (HttpRequestException httpEx)
            when (IsNetworkUnavailableException(httpEx))
        {
            // The when filter runs before this catch is chosen, so an HttpRequestException without
            // a network cause falls through to the general catch and gets the default or
            // code-specific message.
            Debug.WriteLine("[AiStatusReportViewController] GenerateReport no internet error: "
                + httpEx);

            Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.NEW_REPORT_GENERATE_FAILURE);
            Tracking.TrackError(httpEx, null);

            // Keys are translated by the driver here, so the page receives text ready to display.
            var networkErrorTitle = _driver.GetTranslationByKey("kAI_Status_Report_GenerateReportNetworkErrorTitle");
            var networkErrorSubtitle = _driver.GetTranslationByKey("kAI_Status_Report_GenerateReportNetworkErrorMessage");
            var errorJson = JsonConvert.SerializeObject(new
            {
                type = "REPORT_ERROR",
                payload = new
                {
                    title = networkErrorTitle,
                    subtitle = networkErrorSubtitle
                }
            });
            _webViewManager.PostWindowMessage(errorJson);
        }
        catch (Exception ex)
        {
            Debug.WriteLine($"[AiStatusReportViewController] GenerateReport error: {ex}");
            Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.NEW_REPORT_GENERATE_FAILURE);
            Tracking.TrackError(ex, null);
            // Error keys are chosen from the exception and then replaced in place with their
            // translations before the error is posted.
            var error = CreateReportError(ex);

            error.Title = _driver.GetTranslationByKey(error.Title);
            error.Message = _driver.GetTranslationByKey(error.Message);

            var errorJson = JsonConvert.SerializeObject(new
            {
                type = "REPORT_ERROR",
                payload = error
            });
            _webViewManager.PostWindowMessage(errorJson);
        }
    }

    /// <summary>
    /// Only a ReportGenerationException with ErrorCode 401, 403, 429 or 500 gets its own title and
    /// message keys. For example, 429 maps to the 429 keys, while 404 or any other exception type
    /// falls through to the default keys.
    /// </summary>
    private static ReportGenerationError CreateReportError(Exception exception)
    {
        if (exception is ReportGenerationException reportException)
        {
            switch (reportException.ErrorCode)
            {
                case 401:
                    return new ReportGenerationError
                    {
                        Title = "kAI_Status_Report_GenerateReport401ErrorTitle",
                        Message = "kAI_Status_Report_GenerateReport401ErrorMessage"
                    };
                case 403:
                    return new ReportGenerationError
                    {
                        Title = "kAI_Status_Report_GenerateReport403ErrorTitle",
                        Message = "kAI_Status_Report_GenerateReport403ErrorMessage"
                    };
                case 429:
                    return new ReportGenerationError
                    {
                        Title = "kAI_Status_Report_GenerateReport429ErrorTitle",
                        Message = "kAI_Status_Report_GenerateReport429ErrorMessage"
                    };
                case 500:
                    return new ReportGenerationError
                    {
                        Title = "kAI_Status_Report_GenerateReport500ErrorTitle",
                        Message = "kAI_Status_Report_GenerateReport500ErrorMessage"
                    };
            }
        }

        return new ReportGenerationError
        {
            Title = "kAI_Status_Report_GenerateReportDefaultErrorTitle",
            Message = "kAI_Status_Report_GenerateReportDefaultErrorMessage"
        };
    }

    /// <summary>
    /// Walks the inner-exception chain starting below the HttpRequestException itself. It returns
    /// true for a SocketException at any depth, or for a WebException whose status is connect
    /// failure, name resolution failure, timeout or send failure. For example, an IOException
    /// wrapping a SocketException gives true, and an exception with no inner exception gives false.
    /// </summary>
    private static bool IsNetworkUnavailableException(HttpRequestException ex)
    {
        for (Exception? cur = ex.InnerException; cur != null; cur = cur.InnerException)
        {
            if (cur is SocketException) return true;
            if (cur is WebException we && (
                    we.Status == WebExceptionStatus.ConnectFailure ||
                    we.Status == WebExceptionStatus.NameResolutionFailure ||
                    we.Status == WebExceptionStatus.Timeout ||
                    we.Status == WebExceptionStatus.SendFailure))
                return true;
        }
        return false;
    }
}
