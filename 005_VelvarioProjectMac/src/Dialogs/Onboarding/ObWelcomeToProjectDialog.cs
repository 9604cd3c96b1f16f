/*
 * Runs the first onboarding step: an HTML dialog with open-existing, create-new and skip buttons.
 * Each button handler sends an onboarding tracking event, passes a first-action string to
 * SaveFirstActionNoWait, stores DialogAction and closes; the close button sends its own event. The
 * static launcher shows the dialog, copies DialogAction out before disposing it, and then either
 * opens the create-project dialog or starts the open-existing survey and schedules the follow-up
 * in-app messages.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using ValdeTra.src.support.Tracking;
using SolroTro.src.Models.Onboarding;

namespace Velvario.ProjectMac.Dialogs.Onboarding
{
    // Onboarding "Get started with Project Plan 365" dialog for Mac Project.
    // The dialog is an HTML-based dialog displayed in a WKWebView and includes three buttons:
    // "Open existing project", "Create a new project", and "Skip".
    // The dialog handles button click events to close the dialog and perform the corresponding actions for each button.
    public sealed class ObWelcomeToProjectDialog : HtmlDialogHostWK
    {
        // ----------------------------------------------------
        // Public / Private properties
        // ----------------------------------------------------
        public ObWelcomeToProjectDialogActions DialogAction { get; private set; }

        // ----------------------------------------------------
        // Constructor
        // ----------------------------------------------------
        public ObWelcomeToProjectDialog() : base()
        {
            // Marks this as a UPS dialog, as the AI status report base class also does.
            IsUPSDialog = true;
            Html = ReadHtmlFromVelvarioLocalDialogs("Onboarding.WelcomeToProjectPlan365.html");
            InitDialogSize();
            // Handlers are registered in the constructor, so they are in place before showDialog
            // runs.
            SetupHtmlClickEventHandlers();
        }

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();

            // The web view is initialized with a height of 0. Update it now that the dialog has a real height.
            UpdateWebViewFrame();
        }

        /// <summary>
        /// Relies on BackgroundView already having the dialog's final size, which is why it runs
        /// from WindowDidLoad.
        /// </summary>
        void UpdateWebViewFrame()
        {
            var webView = GetWebView();
            if (webView != null)
            {
                // Force the webview to the dialog size (minus some space for the close button)
                webView.Frame = new CGRect(
                    webView.Frame.X,
                    webView.Frame.Y,
                    BackgroundView.Frame.Width,
                    BackgroundView.Frame.Height - 44);
            }

            // Lets the user drag the dialog by clicking anywhere on its background.
            Window.MovableByWindowBackground = true;
        }

        void InitDialogSize()
        {
            // Starts at 580 by 370 and clamps to the screen's visible frame: width to the visible
            // width, height to the visible height minus 30. On a 1440 by 800 visible frame nothing
            // changes; with a visible height of 340 the size becomes 580 by 320.
            Size = new CGSize(580, 370);

            //
            // ---- Calculate max size based on screen size (not to exceed) ----
            //
            nfloat newWidth = Size.Width > Window.Screen.VisibleFrame.Size.Width
                ? Window.Screen.VisibleFrame.Size.Width
                : Size.Width;
            nfloat newHeight = Size.Height > Window.Screen.VisibleFrame.Size.Height
                ? Window.Screen.VisibleFrame.Size.Height - 30
                : Size.Height;

            // The extra 10 points go onto whichever height was chosen, so a width-only clamp on a
            // 500-point-wide screen gives 500 by 380.
            if (Size.Width != newWidth || Size.Height != newHeight)
            {
                Size = new CGSize(newWidth, newHeight + 10);
            }
        }

        void SetupHtmlClickEventHandlers()
        {
            // These ids must match the buttons in WelcomeToProjectPlan365.html.
            ClickHandlersById.Add("btn-open-existing-project", OnClickOpenExistingProject);
            ClickHandlersById.Add("btn-create-new-project", OnClickCreateNewProject);
            ClickHandlersById.Add("btn-skip", OnClickSkip);
        }

        void OnClickOpenExistingProject()
        {
            UPSHelper.Instance.TrackingClient.TrackOnboardingEvent(
                OnboardingSteps.WelcomeToProjectPlan365,
                onboardingSubSteps: "ClickOpenExistingProject");
            // Open, New and Close are the values sent for the three choices; Skip and dismissing
            // both send Close.
            UPSHelper.Instance.SaveFirstActionNoWait("Open");

            DialogAction = ObWelcomeToProjectDialogActions.OpenExistingProject;
            Close();
        }

        void OnClickCreateNewProject()
        {
            UPSHelper.Instance.TrackingClient.TrackOnboardingEvent(
                OnboardingSteps.WelcomeToProjectPlan365,
                onboardingSubSteps: "ClickCreateNewProject");
            UPSHelper.Instance.SaveFirstActionNoWait("New");

            DialogAction = ObWelcomeToProjectDialogActions.CreateNewProject;
            Close();
        }

        void OnClickSkip()
        {
            UPSHelper.Instance.TrackingClient.TrackOnboardingEvent(
                OnboardingSteps.WelcomeToProjectPlan365,
                onboardingSubSteps: "ClickSkip");
            UPSHelper.Instance.SaveFirstActionNoWait("Close");

            DialogAction = ObWelcomeToProjectDialogActions.Skip;
            Close();
        }

        public override void OnClosePressed()
        {
            base.OnClosePressed();

            UPSHelper.Instance.TrackingClient.TrackOnboardingEvent(
                OnboardingSteps.WelcomeToProjectPlan365,
                onboardingSubSteps: "DismissDialog");
            // Dismissing sends the same Close value as Skip but does not set DialogAction, so the
            // launcher takes no follow-up action.
            UPSHelper.Instance.SaveFirstActionNoWait("Close");
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Tracks the dialog opening once its interface has loaded.
            UPSHelper.Instance.TrackingClient.TrackOnboardingEvent(OnboardingSteps.WelcomeToProjectPlan365, onboardingSubSteps: "OpenDialog");
        }

        // -----------------------------------
        // Static dialog launcher
        // -----------------------------------
        public static void ShowObWelcomeToProjectDialog()
        {
            try
            {
                // Copied out inside the using block so the switch runs after the dialog is
                // disposed, before any follow-up dialog opens.
                ObWelcomeToProjectDialogActions action = ObWelcomeToProjectDialogActions.NotSet;

                using (var dialog = new ObWelcomeToProjectDialog())
                {
                    dialog.showDialog();
                    action = dialog.DialogAction;
                }

                // Skip and NotSet match no case, so onboarding ends here for them.
                switch (action)
                {
                    case ObWelcomeToProjectDialogActions.CreateNewProject:
                        ObCreateNewProjectDialog.ShowObCreateNewProjectDialog();
                        break;
                    case ObWelcomeToProjectDialogActions.OpenExistingProject:
                        // Starts the survey first, then schedules the two in-app messages with
                        // their own delays.
                        AppDelegate.Instance.OpenExistingProjectSurvey();
                        CustomViews.InAppMessages.ObSaveInDrive365InAppMessage.ShowAfter(CustomViews.InAppMessages.ObSaveInDrive365InAppMessage.ShowDelay);
                        CustomViews.InAppMessages.ObShareYourProjectInAppMessage.ShowAfter(CustomViews.InAppMessages.ObShareYourProjectInAppMessage.ShowDelay);
                        // Only sets the AI status report message's flag; unlike the other two
                        // messages, it is not scheduled here.
                        CustomViews.InAppMessages.CreateAIStatusReportInAppMessage.ScheduledFromOpenExistingProject = true;
                        break;
                }
            }
            catch (Exception exc)
            {
                // Any exception from the dialog or the follow-up actions is reported to tracking
                // instead of propagating.
                Tracking.TrackError(exc);
            }
        }
    }
}
