/*
 * Offers to schedule the AI status report after it is saved. Show marks the Schedule hook Shown,
 * runs the dialog and reads DialogAction. On YesSchedule it marks the hook Accepted and, if the
 * current document is stored in drive365, opens the ScheduledReports dialog directly; otherwise it
 * hands the same request to ObSaveToDrive365AfterScheduleReportDialog, which saves first. On
 * NoThanks it marks the hook Dismissed.
 */
using System;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.Dialogs.TGF;
using SolroTro.src.Models;

namespace Velvario.ProjectMac.Dialogs.AIStatusReport
{
    public sealed class ObScheduleAfterAIReportSaveDialog : AiStatusReportDialogBase
    {
        /// <summary>
        /// Left NotSet if the dialog closes without a button click, in which case the hook stays at
        /// Shown.
        /// </summary>
        public ObScheduleAfterAIReportSaveDialogActions DialogAction { get; private set; }

        /// <summary>
        /// True hides the header.
        /// </summary>
        public ObScheduleAfterAIReportSaveDialog() : base(true)
        {
            Html = ReadHtmlFromVelvarioLocalDialogs("AIStatusReport.ScheduleAfterAIReportSave.html")
                .Replace("{{ScheduleImageSource}}", "data:image/png;base64," + ReadImageAsBase64FromVelvarioLocalDialogs("AIStatusReport.Images.calendar.png"))
                .Replace("{{Title}}", GetTranslation("kObScheduleAfterAIReportSaveDialogTitle", "Schedule this report?"))
                .Replace("{{Description}}", GetTranslation("kObScheduleAfterAIReportSaveDialogDescription", "Receive this AI Status Report on a regular schedule and keep track of progress, delays, and what needs attention next."))
                .Replace("{{DontScheduleButtonText}}", GetTranslation("kObScheduleAfterAIReportSaveDialogDontScheduleButtonText", "No, thanks"))
                .Replace("{{YesScheduleButtonText}}", GetTranslation("kObScheduleAfterAIReportSaveDialogYesScheduleButtonText", "Yes, schedule it"));

            InitDialogSize();

            // These ids must match the two buttons in the HTML template.
            ClickHandlersById.Add("btn-dont-schedule-ai-status-report", OnNoThanks);
            ClickHandlersById.Add("btn-yes-schedule-ai-status-report", OnYesSchedule);
        }

        private void OnNoThanks()
        {
            DialogAction = ObScheduleAfterAIReportSaveDialogActions.NoThanks;
            Close();
        }

        private void OnYesSchedule()
        {
            DialogAction = ObScheduleAfterAIReportSaveDialogActions.YesSchedule;
            Close();
        }

        public override void OnClosePressed()
        {
            base.OnClosePressed();
            // Only tracks the close; the hook status is set by Show, not here.
            ValdeTra.src.support.Tracking.Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.ClickCloseScheduleAfterAIReportSaveDialog);
        }

        public static void Show(CreateCopilotScheduleSettingsRequest request)
        {
            try
            {
                using (var dialog = new ObScheduleAfterAIReportSaveDialog())
                {
                    // Shown is recorded before the dialog opens, so it is stored even if the user
                    // closes the dialog without choosing.
                    MyDocument.CurrentDocument?.UpdateAIStatusReportHookAndReload(AIStatusReportHookType.Schedule, AIStatusReportHookStatus.Shown);
                    dialog.showDialog();
                    ValdeTra.src.support.Tracking.Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.ShowScheduleAfterAIReportSaveDialog);

                    if (dialog.DialogAction == ObScheduleAfterAIReportSaveDialogActions.YesSchedule)
                    {
                        ValdeTra.src.support.Tracking.Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.ClickYesScheduleAfterAIReportSaveDialog);

                        MyDocument.CurrentDocument?.UpdateAIStatusReportHookAndReload(AIStatusReportHookType.Schedule, AIStatusReportHookStatus.Accepted);

                        // Logs the current cloud consumer, which decides the branch below.
                        Console.WriteLine(MyDocument.CurrentDocument?.fileLocation?.cloudConsumer);

                        // A null document, location or consumer counts as not drive365 and routes
                        // to the save prompt, which checks again after saving before it opens
                        // ScheduledReports.
                        if (MyDocument.CurrentDocument?.fileLocation?.cloudConsumer?.ToLowerInvariant() != "drive365")
                        {
                            // Ask user to save in Drive 365
                            ObSaveToDrive365AfterScheduleReportDialog.Show(request);
                        }
                        else
                        {
                            // The project is already stored there, so scheduling opens directly
                            // with showImmediately set.
                            using (var scheduledReportsDialog = new ScheduledReports(request, showImmediately: true))
                            {
                                scheduledReportsDialog.showDialog();
                            }
                        }
                    }
                    else if (dialog.DialogAction == ObScheduleAfterAIReportSaveDialogActions.NoThanks)
                    {
                        MyDocument.CurrentDocument?.UpdateAIStatusReportHookAndReload(AIStatusReportHookType.Schedule, AIStatusReportHookStatus.Dismissed);
                        ValdeTra.src.support.Tracking.Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.ClickNoScheduleAfterAIReportSaveDialog);
                    }
                }
            }
            catch (Exception exc)
            {
                // Failures, including any from ScheduledReports in the direct branch, are sent to
                // tracking rather than thrown.
                Tracking.TrackError(exc);
            }
        }
    }
}
