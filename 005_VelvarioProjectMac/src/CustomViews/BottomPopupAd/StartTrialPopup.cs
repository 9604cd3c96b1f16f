/*
 * Popup that offers a free trial. Its label is built from AppDelegate.TrialDaysValue, and a click
 * on the action opens the get-started dialog with the bottom-ad tracking event. There is no
 * OnDismissClicked override, so closing runs only the base controller's removal and OnDismissed.
 */
using Foundation;
using AppKit;
using CoreGraphics;
using Velvario.ProjectMac.CustomViews.BottomPopupAd.Layouts;
using Velvario.ProjectMac.VelvarioTracking;

namespace Velvario.ProjectMac.CustomViews.BottomPopupAd
{
    public class StartTrialPopup : BottomPopupAdViewController
    {
        public StartTrialPopup() : base()
        {
        }
        protected override void InitializeAd()
        {
            // With a value of 14 the text reads "Start 14 Days trial for Free!". Because the
            // length varies, only centering is applied and no colored range.
            var startTrial = "Start " + AppDelegate.TrialDaysValue.ToString() + " Days trial for Free!";

            NSMutableAttributedString str = new NSMutableAttributedString(startTrial);

            str.AddAttribute(NSStringAttributeKey.ParagraphStyle, new NSMutableParagraphStyle { Alignment = NSTextAlignment.Center }, new NSRange(0, str.MutableString.Length));
            View.SetActionButtonText(str);
        }

        protected override void OnActionClicked(object sender)
        {
            (NSApplication.SharedApplication.Delegate as AppDelegate).ShowGetStartedDialog(HTrack.Events.HPM_WhyUpgrade_BottomAdRight, false);
        }
    }
}
