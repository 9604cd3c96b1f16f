/*
 * Declares the dialogs the report view opens through its host. Each one returns the user's answer
 * as a flag, an action or a save-and-title pair, or returns nothing.
 */
using System;
using Velvario.Views.AiStatusReport.Models;

namespace Velvario.Views.AiStatusReport.Interfaces
{
    /// <summary>
    /// The native dialogs of the AI status report view; keys are translation keys.
    /// </summary>
    public interface IAiStatusReportDialogs
    {
        bool ShowKeepReportDialog();

        /// <summary>
        /// The callback parameter is optional and defaults to null.
        /// </summary>
        void ShowScheduleAfterSaveDialog(AiSavedReport savedReport, Action callbackIfDialogIsNotShow = null);

        bool ShowDeleteConfirmationDialog(string textKey, string titleKey, string reportName = "");

        /// <summary>
        /// Answers with one of Save, Discard or Cancel.
        /// </summary>
        AiStatusReportDialogActions ShowUnsavedChangesDialog(string reportId, string content);

        (bool save, string title) ShowSaveReportDialog(string content);

        (bool save, string title) ShowRenameReportDialog(string reportId, string currentName);

        bool ShowSaveFileDialog(byte[] pdfBytes, string title);

        void ShowErrorDialog(string messageKey, string titleKey);
    }
}
