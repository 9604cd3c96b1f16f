/*
 * Shows an HTML onboarding dialog with four choices: create with Erix, create a blank project,
 * create from a template, or skip. It records which button was clicked, then acts on that choice
 * after the dialog closes. Each registered element id maps to a handler that sends a tracking
 * event, sets DialogAction and closes. ShowObCreateNewProjectDialog creates and disposes the
 * dialog, reads DialogAction, and starts the matching flow on the current document. Opening and
 * dismissing are tracked through the AwakeFromNib and OnClosePressed overrides.
 */
using System;

using AppKit;
using CoreGraphics;
using Foundation;

using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.CustomViews.CustomControls;
using Velvario.ProjectMac.CustomViews.InAppMessages;
using SolroTro.src.Models.Onboarding;

namespace Velvario.ProjectMac.Dialogs.Onboarding
{
  /// <summary>
  /// Dialog to start onboarding and see different options how to create/open projects
  /// </summary>
  public sealed class ObCreateNewProjectDialog : HtmlDialogHostWK
  {
    /// <summary>
    /// Only the four click handlers assign this, so closing through the window's close button
    /// leaves it at its initial value.
    /// </summary>
    public ObCreateNewProjectDialogActions DialogAction { get; private set; }

    public ObCreateNewProjectDialog() : base()
    {
      IsUPSDialog = true;

      Html = ReadHtmlFromVelvarioLocalDialogs("Onboarding.CreateNewProject.html");
      InitDialogSize();
      SetupHtmlClickEventHandlers();
    }

    private void InitDialogSize()
    {
      Size = new CGSize(580, 390);

      // Clamps the fixed 580×390 size to the screen's visible frame. Width is cut to the full
      // visible width, but height is cut to the visible height minus 30, so a visible height of
      // 350 gives 320.
      var width = Size.Width > Window.Screen.VisibleFrame.Size.Width ? Window.Screen.VisibleFrame.Size.Width : Size.Width;
      var height = Size.Height > Window.Screen.VisibleFrame.Size.Height ? Window.Screen.VisibleFrame.Size.Height - 30 : Size.Height;

      if (Size.Width != width || Size.Height != height)
        Size = new CGSize(width, height);
    }

    private void SetupHtmlClickEventHandlers()
    {
      // Keys are element ids in the loaded HTML page.
      ClickHandlersById.Add("btn-create-with-erix", new Action(OnClickCreateWithErixAi));
      ClickHandlersById.Add("btn-create-blank-project", new Action(OnClickCreateBlankProject));
      ClickHandlersById.Add("btn-create-from-template", new Action(OnClickCreateFromTemplate));
      ClickHandlersById.Add("btn-skip", new Action(OnClickSkip));
    }

    private void OnClickCreateWithErixAi()
    {
      UPSHelper.Instance.TrackingClient.TrackOnboardingEvent(action: "ClickCreateWithErixAi");
      DialogAction = ObCreateNewProjectDialogActions.CreateWithErixAi;
      Close();
    }

    private void OnClickCreateBlankProject()
    {
      UPSHelper.Instance.TrackingClient.TrackOnboardingEvent(action: "ClickCreateBlankProject");
      DialogAction = ObCreateNewProjectDialogActions.CreateBlankProject;
      Close();
    }

    private void OnClickCreateFromTemplate()
    {
      UPSHelper.Instance.TrackingClient.TrackOnboardingEvent(action: "ClickCreateFromTemplate");
      DialogAction = ObCreateNewProjectDialogActions.CreateFromTemplate;
      Close();
    }

    private void OnClickSkip()
    {
      UPSHelper.Instance.TrackingClient.TrackOnboardingEvent(action: "ClickSkip");
      DialogAction = ObCreateNewProjectDialogActions.Skip;
      Close();
    }

    public override void OnClosePressed()
    {
      base.OnClosePressed();
      UPSHelper.Instance.TrackingClient.TrackOnboardingEvent(action: "DismissDialog");
    }

    public override void AwakeFromNib()
    {
      base.AwakeFromNib();
      UPSHelper.Instance.TrackingClient.TrackOnboardingEvent(action: "OpenDialog");
    }

    /// <summary>
    /// Shows the dialog to start onboarding
    /// </summary>
    public static void ShowObCreateNewProjectDialog()
    {
      try
      {
        var dialogAction = ObCreateNewProjectDialogActions.NotSet;

        // The choice is copied out before the using block disposes the dialog, so the follow-up
        // flows run only after the dialog is gone.
        using (var llDialog = new ObCreateNewProjectDialog())
        {
          llDialog.showDialog();
          dialogAction = llDialog.DialogAction;
        } //using

        // Skip has no case here, so skipping ends onboarding with no further action.
        switch (dialogAction)
        {
          case ObCreateNewProjectDialogActions.CreateWithErixAi:
            MyDocument myDoc1 = MyDocument.CurrentDocument;
            myDoc1?.StartCreateWithErixFlow(ObCreateWithErixWebDialog.ObCreateWithErixFlowInitiator.Onboarding);
            break;

          case ObCreateNewProjectDialogActions.CreateBlankProject:
            MyDocument myDoc2 = MyDocument.CurrentDocument;
            // A new document opens only when the current one already holds more than one task.
            // With no current document, the lifted comparison on null is false, so nothing opens.
            if (myDoc2?.mppFile.AllTasks.Count > 1)
              AppDelegate.Instance.OpenNewMpp();

            // Both in-app messages are scheduled whether or not a new document was opened.
            ObSaveInDrive365InAppMessage.ShowAfter(ObSaveInDrive365InAppMessage.ShowDelay);
            ObShareYourProjectInAppMessage.ShowAfter(ObShareYourProjectInAppMessage.ShowDelay);
            break;

          case ObCreateNewProjectDialogActions.CreateFromTemplate:
            MyDocument myDoc = MyDocument.CurrentDocument;
            myDoc?.ShowBackstageNewTab();

            ObSaveInDrive365InAppMessage.ShowAfter(ObSaveInDrive365InAppMessage.ShowDelay);
            ObShareYourProjectInAppMessage.ShowAfter(ObShareYourProjectInAppMessage.ShowDelay);
            break;
        }
      } //try
      catch (Exception ex)
      {
        // Any failure in the dialog or in the follow-up flows is tracked and swallowed, so the
        // caller never sees an exception.
        Tracking.TrackError(ex);
      } //catch
    }
  }
}
