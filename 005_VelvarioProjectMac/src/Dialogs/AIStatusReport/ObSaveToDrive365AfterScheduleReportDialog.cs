/*
 * Asks the user to save the project to the drive365 cloud location before a scheduled AI status
 * report can be set up. Show runs the dialog and branches on DialogAction. SaveAndContinue
 * triggers a save to that location, confirms that the document now reports drive365 as its cloud
 * consumer, and only then opens the ScheduledReports dialog with the given request. NotNow is only
 * tracked. ObScheduleAfterAIReportSaveDialog calls Show when the project is not already stored
 * there.
 */
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.Dialogs.TGF;
using System;
using SolroTro.src.Models;

namespace Velvario.ProjectMac.Dialogs.AIStatusReport
{
    public sealed class ObSaveToDrive365AfterScheduleReportDialog : AiStatusReportDialogBase
    {
        /// <summary>
        /// NotSet until one of the two buttons sets it; a plain close leaves it NotSet, so Show
        /// does nothing further.
        /// </summary>
        public ObSaveToDrive365AfterScheduleReportDialogActions DialogAction { get; private set; }


        /// <summary>
        /// True hides the header.
        /// </summary>
        public ObSaveToDrive365AfterScheduleReportDialog() : base(true)
        {
            Html = ReadHtmlFromVelvarioLocalDialogs("AIStatusReport.SaveToDrive365AfterScheduleReport.html")
                .Replace("{{SaveImageSource}}", "data:image/png;base64," + ReadImageAsBase64FromVelvarioLocalDialogs("AIStatusReport.Images.diskette.png"))
                .Replace("{{Title}}", GetTranslation("kObSaveToDrive365AfterScheduleReportDialogTitle", "Almost ready to schedule"))
                .Replace("{{Description1}}", GetTranslation("kObSaveToDrive365AfterScheduleReportDialogDescription1", "First, save your project to Drive 365 so your scheduled AI Status Report can use the latest saved project information."))
                .Replace("{{Description2}}", GetTranslation("kObSaveToDrive365AfterScheduleReportDialogDescription2", "Once it's saved, you can finish setting up the schedule."))
                .Replace("{{DontSaveButtonText}}", GetTranslation("kObSaveToDrive365AfterScheduleReportDialogDontSaveButtonText", "Not now"))
                .Replace("{{YesSaveButtonText}}", GetTranslation("kObSaveToDrive365AfterScheduleReportDialogYesSaveButtonText", "Save and continue"));

            InitDialogSize();
            // Both ids must match buttons in the HTML template; each handler stores its action and
            // closes.
            ClickHandlersById.Add("btn-dont-save-ai-status-report", OnNotNow);
            ClickHandlersById.Add("btn-yes-save-ai-status-report", OnSaveAndContinue);
        }

        private void OnNotNow()
        {
            DialogAction = ObSaveToDrive365AfterScheduleReportDialogActions.NotNow;
            Close();
        }

        private void OnSaveAndContinue()
        {
            DialogAction = ObSaveToDrive365AfterScheduleReportDialogActions.SaveAndContinue;
            Close();
        }

        public override void OnClosePressed()
        {
            base.OnClosePressed();
            // Only tracks the close; unlike the other two dialogs, this one changes no hook
            // status.
            ValdeTra.src.support.Tracking.Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.ClickCloseSaveToDrive365AfterScheduleReportDialog);
        }

        public static void Show(CreateCopilotScheduleSettingsRequest request)
        {
            try
            {
                using (var dialog = new ObSaveToDrive365AfterScheduleReportDialog())
                {
                    dialog.showDialog();
                    ValdeTra.src.support.Tracking.Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.ShowSaveToDrive365AfterScheduleReportDialog);

                    if (dialog.DialogAction == ObSaveToDrive365AfterScheduleReportDialogActions.SaveAndContinue)
                    {
                        Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.ClickSaveFromSaveToDrive365AfterScheduleReportDialog);
                        // The save returns nothing here, so the check below reads the document's
                        // cloud consumer afterwards to see whether the project actually ended up
                        // there.
                        AppDelegate.Instance.SaveAsToCloud("drive365");

                        // Compared case-insensitively; a null document, location or consumer also
                        // counts as not saved, which ends the flow without opening the schedule
                        // dialog.
                        if (MyDocument.CurrentDocument?.fileLocation?.cloudConsumer?.ToLowerInvariant() != "drive365")
                        {
                            Console.WriteLine("[ObSaveToDrive365AfterScheduleReportDialog] Project was not saved in Drive 365. Cannot continue to schedule.");
                            return;
                        }

                        // The caller's request is passed through unchanged, with showImmediately
                        // set to true.
                        using (var scheduledReportsDialog = new ScheduledReports(request, showImmediately: true))
                        {
                            scheduledReportsDialog.showDialog();
                        }
                    }
                    else if (dialog.DialogAction == ObSaveToDrive365AfterScheduleReportDialogActions.NotNow)
                    {
                        ValdeTra.src.support.Tracking.Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.ClickNotNowFromSaveToDrive365AfterScheduleReportDialog);
                    }
                }
            }
            catch (Exception exc)
            {
                // Errors go to tracking, and the dialog is still disposed by its using block.
                Tracking.TrackError(exc);
            }
        }
    }
}
