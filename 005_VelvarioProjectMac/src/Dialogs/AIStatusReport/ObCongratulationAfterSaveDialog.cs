/*
 * Shows a post-save congratulation dialog, built from an HTML template with embedded images and
 * translated text, that offers to generate an AI status report. Show marks the Save hook Shown,
 * runs the dialog and then reads DialogAction. The generate button sets GenerateAIStatusReport and
 * closes, which leads Show to mark the hook Accepted and open the report screen. Pressing close
 * marks the hook Dismissed and, when no action was chosen, records Dismiss.
 */
using System;
using ValdeTra.src.support.Tracking;
using SolroTro.src.Models;

namespace Velvario.ProjectMac.Dialogs.AIStatusReport
{
    // This dialog is displayed after the project is saved.
    // It allows the user to generate an AI Status Report or dismiss the dialog.
    // When the user clicks the "Generate AI Status Report" button, the ShowAiStatusReportScreen method is called to show the report screen.
    public sealed class ObCongratulationAfterSaveDialog : AiStatusReportDialogBase
    {
        /// <summary>
        /// Stays NotSet until a button or the close handler sets it; Show reads it after showDialog
        /// returns.
        /// </summary>
        public ObCongratulationAfterSaveDialogActions DialogAction { get; private set; }

        /// <summary>
        /// Passing false leaves HideHeader off, so this dialog keeps its header, unlike the two
        /// schedule dialogs, which pass true.
        /// </summary>
        public ObCongratulationAfterSaveDialog() : base(false)
        {
            Html = ReadHtmlFromVelvarioLocalDialogs("AIStatusReport.CongratulationAfterSave.html")
                .Replace("{{CongratsImageSource}}", "data:image/png;base64," + ReadImageAsBase64FromVelvarioLocalDialogs("AIStatusReport.Images.congrats.png"))
                .Replace("{{StarsImageSource}}", "data:image/png;base64," + ReadImageAsBase64FromVelvarioLocalDialogs("AIStatusReport.Images.stars-white.png"))
                .Replace("{{Title}}", GetTranslation("kObCongratulationAfterSaveDialogTitle", "Project saved successfully"))
                .Replace("{{Description}}", GetTranslation("kObCongratulationAfterSaveDialogDescription", "Congratulations on saving your project! Want to see how everything is coming along? Get an AI-powered status report to view progress, delays, completed work, and what needs your attention next."))
                .Replace("{{GenerateBtnText}}", GetTranslation("kObCongratulationAfterSaveDialogGenerateButtonText", "Generate AI Status Report"));
            // Called after Html is assigned; sizes the dialog to 500 by 400, clamped to the
            // screen's visible frame.
            InitDialogSize();

            ClickHandlersById.Add("btn-generate-ai-status-report", OnGenerateReport);
        }

        void OnGenerateReport()
        {
            DialogAction = ObCongratulationAfterSaveDialogActions.GenerateAIStatusReport;
            Close();
        }

        public override void OnClosePressed()
        {
            base.OnClosePressed();

            // An action that was already chosen is kept; only an unset action turns into Dismiss.
            DialogAction = DialogAction == ObCongratulationAfterSaveDialogActions.NotSet
                ? ObCongratulationAfterSaveDialogActions.Dismiss
                : DialogAction;

            // The hook update and tracking here run on every close press, whatever DialogAction
            // holds.
            MyDocument.CurrentDocument?.UpdateAIStatusReportHookAndReload(AIStatusReportHookType.Save, AIStatusReportHookStatus.Dismissed);
            ValdeTra.src.support.Tracking.Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.ClickCloseSavePromptDialog);
        }


        public static void Show()
        {
            try
            {
                using (var dialog = new ObCongratulationAfterSaveDialog())
                {
                    // Shown is recorded before the dialog opens, while the show tracking event is
                    // sent only after it returns.
                    MyDocument.CurrentDocument?.UpdateAIStatusReportHookAndReload(AIStatusReportHookType.Save, AIStatusReportHookStatus.Shown);
                    dialog.showDialog();
                    ValdeTra.src.support.Tracking.Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.ShowSavePromptDialog);

                    Console.WriteLine("DialogAction = " + dialog.DialogAction);

                    if (dialog.DialogAction == ObCongratulationAfterSaveDialogActions.GenerateAIStatusReport)
                    {
                        MyDocument.CurrentDocument?.UpdateAIStatusReportHookAndReload(AIStatusReportHookType.Save, AIStatusReportHookStatus.Accepted);

                        ValdeTra.src.support.Tracking.Tracking.Track_AiStatusReportAction(Tracking.AiStatusReportActions.ClickGenerateFromSavePromptDialog);

                        Console.WriteLine("ObCongratulationAfterSaveDialog: User clicked 'Generate AI Status Report' button.");
                        // Opens the report screen with the Save hook after the Accepted status has
                        // been stored.
                        MyDocument.CurrentDocument?.ShowAiStatusReportScreen(true, AIStatusReportHookType.Save);
                    }
                }
            }
            catch (Exception exc)
            {
                // Any failure while building or showing the dialog is reported to tracking instead
                // of propagating, and the using block still disposes the dialog.
                Tracking.TrackError(exc);
            }
        }
    }
}
