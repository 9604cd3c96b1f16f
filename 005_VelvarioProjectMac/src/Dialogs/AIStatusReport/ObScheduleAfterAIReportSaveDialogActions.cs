/*
 * Results of the schedule-after-report-save dialog; NotSet is zero and the default.
 */
using AppKit;
using CoreGraphics;
using Foundation;


namespace Velvario.ProjectMac.Dialogs.AIStatusReport
{
    public enum ObScheduleAfterAIReportSaveDialogActions
    {
        NotSet = 0,
        
        NoThanks,
        YesSchedule
    }
}
