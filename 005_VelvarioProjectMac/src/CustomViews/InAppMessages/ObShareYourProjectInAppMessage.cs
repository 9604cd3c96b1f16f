/*
 * Onboarding message in the lower right of the document view that offers to share the current
 * project. It is scheduled through InAppMessagesManager by ShowAfter. CanShowMessage requires
 * onboarding to be on and the bottom-right ad hidden. It also requires that the project is not yet
 * shared, that the user has saved in Drive365, and that a Drive365 file is open. Share-now closes
 * the message and shares a link for the current document. Learn-more and dismissal only send
 * tracking events and open help. Unlike the save message, it keeps no static pending flag.
 */
using System;
using System.Runtime.InteropServices;
using AppKit;
using CoreGraphics;
using Foundation;
using Velvario.InAppMessages.Core;
using Velvario.ProjectMac.VelvarioTracking;
using SolroTro.src.Models.Onboarding;


namespace Velvario.ProjectMac.CustomViews.InAppMessages
{
    public sealed class ObShareYourProjectInAppMessage : HtmlInAppMessage
    {
        public static readonly TimeSpan ShowDelay = TimeSpan.FromMinutes(2);
        
        public ObShareYourProjectInAppMessage()
        {
        }

        protected override void SetupLayout(NSView hostView)
        {
            int width  = 400;
            int height = 181;

            int paddingRight  = 20;
            int paddingBottom = 30;

            // With a host 1000 wide, offsetX = 1000 − 400 − 20 = 580, giving the frame (580, 30,
            // 400, 181). The flexible margins keep the right and min-Y distances fixed on resize.
            NFloat offsetX = hostView.Frame.Width - width - paddingRight;
            
            Frame = new CGRect(offsetX, paddingBottom, width, height);
            AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.MaxYMargin;
        }

        

        protected override void SetupCallbacks()
        {
            RegisterClickHandler("btn-share-now",   OnShareNowClick);
            RegisterClickHandler("btn-learn-more",  OnLearnMoreClick);
        }

        void OnShareNowClick()
        {
            // Closes first, then shares; if no document is current, the share call is skipped by
            // the null-conditional.
            Close();
            
            var analytics = UPSHelper.Instance.TrackingClient;
            _ = analytics.TrackOnboardingEvent(OnboardingSteps.IAMShareYourProject, "ClickShareNow", null);

            MyDocument.CurrentDocument?.ShareLink(
                HTrack.Events.HPP_IAM_ShareYourProject,
                null,
                null
            );
        }

        void OnLearnMoreClick()
        {
            // The message stays open while the help page is opened.
            var analytics = UPSHelper.Instance.TrackingClient;
            _ = analytics.TrackOnboardingEvent(OnboardingSteps.IAMShareYourProject, "ClickLearnMore", null);

            MacUtils.OpenUrl("https://www.onboarding-help.example/share-your-first-project/");
        }

        protected override string GetHtmlString() => ReadHtmlFromProject("Onboarding.ShareYourProject.html");

        public override bool CanShowMessage()
        {
            if ( ! AppDelegate.IsOnboardingExperienceOn ) {
                return false;
            }
            
            if ( AppDelegate.IsBottomRightAdVisible ) {
                return false;
            }

            if ( AppDelegate.UserSharedProject) {
                return false;
            }
            
            if ( ! AppDelegate.UserSavedInDrive365) {
                return false;
            }
            
            if (! AppDelegate.Instance.IsDrive365FileIsOpened()) {
                return false;
            }

            return true;
        }

        protected override void OnCloseClicked()
        {
            var analytics = UPSHelper.Instance.TrackingClient;
            _ = analytics.TrackOnboardingEvent(OnboardingSteps.IAMShareYourProject, "DismissMessage", null);
        }

        public static ObShareYourProjectInAppMessage ShowAfter(TimeSpan delay)
        {
            // Builds a new instance on each call, with no guard against scheduling twice.
            var message = new ObShareYourProjectInAppMessage();
            InAppMessagesManager.Instance.ScheduleMessage(message, delay);
            return message;
        }
    }
}
