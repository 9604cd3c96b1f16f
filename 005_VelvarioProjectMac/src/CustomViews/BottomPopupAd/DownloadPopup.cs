/*
 * Popup that offers a download. It colors the 16 characters that follow "Download " in its
 * centered label. A click on the action opens the download page through MacUtils.OpenUrl, adding a
 * source parameter when running as the viewer app, and then tracks the click. Dismissal is tracked
 * separately.
 */
using Foundation;
using AppKit;
using CoreGraphics;
using Velvario.ProjectMac.CustomViews.BottomPopupAd.Layouts;
using Velvario.ProjectMac.VelvarioTracking;

namespace Velvario.ProjectMac.CustomViews.BottomPopupAd
{
    public class DownloadPopup : BottomPopupAdViewController
    {
        public DownloadPopup() : base()
        {
        }

        protected override void InitializeAd()
        {
            NSMutableAttributedString str = new NSMutableAttributedString("Download Project Plan 365 for free!");
            // Index 9 skips "Download " (9 characters) and the length 16 covers the product name.
            // Both numbers must change if the text does.
            str.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.FromRgb(17, 9, 121), new NSRange(9, 16));

            str.AddAttribute(NSStringAttributeKey.ParagraphStyle, new NSMutableParagraphStyle { Alignment = NSTextAlignment.Center }, new NSRange(0, str.MutableString.Length));
            View.SetActionButtonText(str);
        }

        protected override void OnActionClicked(object sender)
        {
            string fileUrl = "https://www.app-download.example/download/?p=MacOS";

            if (AppDelegate.IsProjectViewer)
            {
                // The extra parameter marks requests that come from the viewer app. The base
                // address ends in a query, so "&" is the right separator.
                fileUrl += $"&from=PVM";
            }

            MacUtils.OpenUrl(fileUrl);

            HTrack.TrackEvent(HTrack.Events.HPM_Ads_DownloadPopup_ClickDownload);
        }

        protected override void OnDismissClicked(object sender)
        {
            HTrack.TrackEvent(HTrack.Events.HPM_Ads_DownloadPopup_Dismiss);

        }
    }
}
