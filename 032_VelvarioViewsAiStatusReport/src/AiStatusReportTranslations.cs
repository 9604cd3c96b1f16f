/*
 * Resolves the display strings for the AI status report view from a string key. A lookup function
 * supplied by the caller is tried first. Any result that is null, empty or contains "no such key"
 * counts as missing, and the key is then looked up in a built-in English table. If the key is not
 * there either, the result is an empty string. UiFormTranslations maps English button and
 * validation labels to resolved strings. It is built on first access and then cached for the life
 * of the instance.
 */
using System;
using System.Collections.Generic;

namespace Velvario.Views.AiStatusReport
{
    /// <summary>
    /// Each instance holds one lookup function and its own cached form-label dictionary, while the
    /// English fallback table is static and shared by every instance.
    /// </summary>
    public sealed class AiStatusReportTranslations
    {
        /// <summary>
        /// May be null, since the constructor accepts anything; with a null function every key is
        /// resolved from the fallback table or becomes an empty string.
        /// </summary>
        private readonly Func<string, string> _getTranslation;
        /// <summary>
        /// Stays null until UiFormTranslations is first read, and from then on holds the same
        /// dictionary, so later changes in what the lookup function returns are not picked up by
        /// that property.
        /// </summary>
        private Dictionary<string, string> _uiFormTranslations;

        // Simple fallback dictionary — used when the app's resource dictionary isn't loaded
        // (e.g. in tests, or if a new kAI_Status_Report_* key is missing from the app resources file
        // yet).
        private static readonly IReadOnlyDictionary<string, string> _translationFallbacks = new Dictionary<string, string>
        {
            // Unsaved changes dialog
            { "kAI_Status_Report_UnsavedChangesTitle", "Unsaved Changes" },
            { "kAI_Status_Report_UnsavedChangesMessage", "\nYou have unsaved changes. \n\nWould you like to save them? Or return to editing?" },
            { "kAI_Status_Report_UnsavedChangesErrorMessage", "\nAn error occurred while saving the changes. Try again, or contact the support team." },

            // Save report dialog
            { "kAI_Status_Report_SaveReportTitle", "Save Report" },
            { "kAI_Status_Report_SaveReportPrompt", "Enter a name for the report:" },
            { "kAI_Status_Report_SaveReportDefaultName", "New Report" },
            { "kAI_Status_Report_SaveReportInvalidNameTitle", "Invalid Name" },
            { "kAI_Status_Report_SaveReportInvalidName", "Report name cannot be empty." },
            { "kAI_Status_Report_SaveReportDuplicateNameTitle", "Duplicate Name" },
            { "kAI_Status_Report_SaveReportDuplicateName", "A report with this name already exists. Please choose a different name." },
            { "kAI_Status_Report_SaveReportErrorMessage", "\nAn error occurred while saving the report. Try again, or contact the support team." },

            // Rename report dialog
            { "kAI_Status_Report_RenameReportTitle", "Rename Report" },
            { "kAI_Status_Report_RenameReportPrompt", "Enter a new name for the report:" },
            { "kAI_Status_Report_RenameReportErrorMessage", "\nAn error occurred while renaming the report. Try again, or contact the support team." },

            // Delete saved report dialog
            { "kAI_Status_Report_DeleteReportTitle", "Delete Report" },
            { "kAI_Status_Report_DeleteReportMessage", "\nAre you sure you want to delete the report \"{{title}}\"?\n\nThis action cannot be undone." },
            { "kAI_Status_Report_DeleteReportErrorMessage", "\nAn error occurred while deleting the report. Try again, or contact the support team." },

            // Discard unsaved report dialog
            { "kAI_Status_Report_DiscardReportTitle", "Discard Report" },
            { "kAI_Status_Report_DiscardReportMessage", "\nAre you sure you want to discard this report?\n\nThis action cannot be undone." },

            // Export PDF
            { "kAI_Status_Report_ExportToPdfTitle", "Export PDF" },
            { "kAI_Status_Report_ExportToPdfErrorMessage", "\nAn error occurred while exporting the report to PDF. Try again, or contact the support team." },
            { "kAI_Status_Report_ExportToPdfFileNotFoundErrorMessage", "\nAn error occurred while exporting the report to PDF. Try again, reopen the app or contact the support team." },

            // Generate report errors — common cases
            { "kAI_Status_Report_GenerateReportNetworkErrorTitle", "No internet connection" },
            { "kAI_Status_Report_GenerateReportNetworkErrorMessage", "Check your network connection and try again." },
            { "kAI_Status_Report_GenerateReport401ErrorTitle", "Sign in required" },
            { "kAI_Status_Report_GenerateReport401ErrorMessage", "Your session has expired. Please sign in and try again." },
            { "kAI_Status_Report_GenerateReport403ErrorTitle", "Access denied" },
            { "kAI_Status_Report_GenerateReport403ErrorMessage", "You do not have permission to generate status reports." },
            { "kAI_Status_Report_GenerateReport429ErrorTitle", "Limit reached" },
            { "kAI_Status_Report_GenerateReport429ErrorMessage", "You have reached the report-generation limit. Please try again later." },
            { "kAI_Status_Report_GenerateReport500ErrorTitle", "Service unavailable" },
            { "kAI_Status_Report_GenerateReport500ErrorMessage", "An error occurred while generating the report. Please try again later." },
            { "kAI_Status_Report_GenerateReportDefaultErrorTitle", "Report generation failed" },
            { "kAI_Status_Report_GenerateReportDefaultErrorMessage", "An unexpected error occurred. Try again, or contact the support team." },

            // Unsaved report prompt (navigating away)
            { "kAI_Status_Report_UnsavedReportTitle", "Unsaved Report" },
            { "kAI_Status_Report_UnsavedReportMessage", "Would you like to keep this report?" },

            // Common UI
            { "kFormOKBtn", "OK" },
            { "kFormSaveBtn", "Save" },
            { "kFormCancelBtn", "Cancel" },
            { "kFormYesBtn", "Yes" },
            { "kFormNoBtn", "No" },
        };

        public AiStatusReportTranslations(Func<string, string> getTranslation)
        {
            // No null check here; a null function is tolerated later by the null-conditional
            // invoke in GetTranslation.
            _getTranslation = getTranslation;
        }

        /// <summary>
        /// Returns either a usable translation from the supplied function or null, never an empty
        /// string or the platform's missing-key text, so callers can test for null alone.
        /// </summary>
        public string GetTranslation(string key)
        {
            // The null-conditional call yields null when no function was supplied, which the check
            // below turns into a null result.
            string translation = _getTranslation?.Invoke(key);

            // Some platforms will return a "no such key" message if the key doesn't exist,
            // so we need to check for that and return null instead
            return (!string.IsNullOrEmpty(translation) && !translation.Contains("no such key")) ? translation : null;
        }

        /// <summary>
        /// Returns the translation for the key, or an empty string if it cannot be resolved from any source.
        /// </summary>
        public string GetTranslationWithFallback(string key)
        {
            // Null here means the supplied function had nothing usable, so control moves to the
            // static table.
            string translation = GetTranslation(key);

            // For example, if the lookup returns "no such key: kFormSaveBtn", GetTranslation gives
            // null and this returns the fallback "Save"; for a key in neither source, such as
            // "kUnknown", it returns string.Empty rather than null. The "no such key" test is a
            // case-sensitive substring match, so any real translation containing that exact phrase
            // is also treated as missing.
            return (!string.IsNullOrEmpty(translation) && !translation.Contains("no such key"))
                ? translation
                : _translationFallbacks.TryGetValue(key, out string fallback) ? fallback : string.Empty;
        }

        /// <summary>
        /// Same contract as GetTranslationWithFallback: the result is never null, only a
        /// translation, a fallback value or an empty string.
        /// </summary>
        public string GetTranslationByKey(string key)
        {
            // Delegates entirely, so changing how fallbacks work in GetTranslationWithFallback
            // changes this method as well.
            return GetTranslationWithFallback(key);
        }

        /// <summary>
        /// Translations for the shared dialog/form UI (buttons and name validation messages).
        /// </summary>
        public Dictionary<string, string> UiFormTranslations => _uiFormTranslations ?? (_uiFormTranslations = new Dictionary<string, string>
        {
            { "OK", GetTranslationWithFallback("kFormOKBtn") },
            { "Save", GetTranslationWithFallback("kFormSaveBtn") },
            { "Cancel", GetTranslationWithFallback("kFormCancelBtn") },
            { "Yes", GetTranslationWithFallback("kFormYesBtn") },
            { "No", GetTranslationWithFallback("kFormNoBtn") },

            { "Invalid Name", GetTranslationWithFallback("kAI_Status_Report_SaveReportInvalidNameTitle") },
            { "Report name cannot be empty", GetTranslationWithFallback("kAI_Status_Report_SaveReportInvalidName") },
        });
    }
}
