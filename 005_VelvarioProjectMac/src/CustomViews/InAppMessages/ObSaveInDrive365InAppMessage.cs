/*
 * Onboarding message in the lower right of the document view that offers to save the project with
 * SaveAsToCloud("drive365"). ShowAfter sets the static IsPendingOrVisible flag and schedules a new
 * instance through InAppMessagesManager. CanShowMessage blocks it when onboarding is off, the
 * bottom-right ad is showing, or the user has already saved in Drive365. Its two buttons and
 * dismissal each send an onboarding tracking event and clear the flag. Dismissal may also schedule
 * the AI status report message.
 */
using System;
using System.Runtime.InteropServices;
using AppKit;
using CoreGraphics;
using Foundation;
using Velvario.InAppMessages.Core;
using SolroTro.src.Models.Onboarding;
using Velvario.ProjectMac.VelvarioTracking;


namespace Velvario.ProjectMac.CustomViews.InAppMessages
{
    public sealed class ObSaveInDrive365InAppMessage : HtmlInAppMessage
    {
        public static readonly TimeSpan ShowDelay = TimeSpan.FromMinutes(1);
        
        // The flag serves to prevent queueing concurrent/repetitive
        // "Save In Drive" messages only
        internal static bool IsPendingOrVisible = false;
        
        public ObSaveInDrive365InAppMessage()
        {
        }

        protected override void SetupLayout(NSView hostView)
        {
            int width  = 400;
            int height = 196;

            int paddingRight  = 20;
            int paddingBottom = 30;

            // With a host 1200 wide, offsetX = 1200 − 400 − 20 = 780, giving the frame (780, 30,
            // 400, 196). The flexible min-X and max-Y margins keep the right and min-Y distances
            // fixed on resize.
            NFloat offsetX = hostView.Frame.Width - width - paddingRight;
            
            Frame = new CGRect(offsetX, paddingBottom, width, height);
            AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.MaxYMargin;
        }

        

        protected override void SetupCallbacks()
        {
            RegisterClickHandler("btn-save-now",    OnSaveNowClick);
            RegisterClickHandler("btn-learn-more",  OnLearnMoreClick);
        }
        
        void OnSaveNowClick()
        {
            // The message is closed before the save starts. After Close only static members are
            // used, because this view is disposed.
            IsPendingOrVisible = false;
            Close();

            var analytics = UPSHelper.Instance.TrackingClient;
            // The tracking call's return value is discarded and not waited on.
            _ = analytics.TrackOnboardingEvent(OnboardingSteps.IAMSaveYourProject, "ClickSaveNow", null);
            AppDelegate.Instance.SaveAsToCloud("drive365");
        }

        void OnLearnMoreClick()
        {
            // The message stays open here; only the flag is cleared and the help page opened.
            IsPendingOrVisible = false;

            var analytics = UPSHelper.Instance.TrackingClient;
            _ = analytics.TrackOnboardingEvent(OnboardingSteps.IAMSaveYourProject, "ClickLearnMore", null);
            MacUtils.OpenUrl("https://www.onboarding-help.example/save-your-first-project/");
        }
        
        protected override string GetHtmlString() => ReadHtmlFromProject("Onboarding.SaveYourProject.html");

        public override bool CanShowMessage()
        {
            if ( ! AppDelegate.IsOnboardingExperienceOn ) {
                return false;
            }

            if ( AppDelegate.IsBottomRightAdVisible ) {
                return false;
            }
            
            // Check if the user has not saved the document before
            if ( AppDelegate.UserSavedInDrive365 ) {
                return false;
            }

            return true;
        }
        
        protected override void OnCloseClicked()
        {
            IsPendingOrVisible = false;

            var analytics = UPSHelper.Instance.TrackingClient;
            _ = analytics.TrackOnboardingEvent(OnboardingSteps.IAMSaveYourProject, "DismissMessage", null);

            // Clearing ScheduledFromOpenExistingProject before scheduling means this dismissal
            // queues the AI status report message at most once.
            if ( AppDelegate.ShouldShowCopilotStatusReportHooks && CreateAIStatusReportInAppMessage.ScheduledFromOpenExistingProject ) {
                CreateAIStatusReportInAppMessage.ScheduledFromOpenExistingProject = false;
                CreateAIStatusReportInAppMessage.ShowAfter(CreateAIStatusReportInAppMessage.ShowDelay);
            }
        }

        
        public static ObSaveInDrive365InAppMessage ShowAfter(TimeSpan delay)
        {
            // The flag is set before scheduling, so it is already true while the message waits out
            // its delay.
            IsPendingOrVisible = true;
            
            var message = new ObSaveInDrive365InAppMessage();
            InAppMessagesManager.Instance.ScheduleMessage(message, delay);
            
            return message;
        }
    }
}
