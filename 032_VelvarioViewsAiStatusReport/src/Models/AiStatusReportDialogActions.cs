/*
 * Lists the three answers of the unsaved-changes dialog.
 */
namespace Velvario.Views.AiStatusReport.Models
{
    public enum AiStatusReportDialogActions
    {
        Save,
        Discard,
        Cancel
    }
}
