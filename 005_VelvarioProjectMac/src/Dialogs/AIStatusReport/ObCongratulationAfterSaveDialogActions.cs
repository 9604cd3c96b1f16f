/*
 * Choices the congratulation-after-save dialog can report; NotSet is zero, so it is the default.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using Velvario.ProjectMac.CustomViews;


namespace Velvario.ProjectMac.Dialogs.AIStatusReport
{
    public enum ObCongratulationAfterSaveDialogActions
    {
        NotSet = 0,
        
        GenerateAIStatusReport,
        Dismiss
    }
}
