/*
 * Shows a small HTML card in the top-right corner of the host view that invites the user to open
 * an AI status report. ShowAfter hands a new instance to the in-app messages manager with a delay.
 * CanShowMessage refuses when a report already exists or when another prompt or ad is on screen.
 * GetHtmlString fills the HTML template with a base64 stars image and translated text, and it also
 * recomputes _messageHeight, which SetupLayout reads when it sizes the frame. Showing the card,
 * clicking its button and closing it each update the current document's Open hook status and send
 * a tracking event.
 */
using System;
using System.IO;
using System.Reflection;
using AppKit;
using CoreGraphics;
using Velvario.InAppMessages.Core;
using ValdeTra.src.support.Tracking;
using SolroTro;
using SolroTro.src.Models;

namespace Velvario.ProjectMac.CustomViews.InAppMessages
{
    public sealed class CreateAIStatusReportInAppMessage : HtmlInAppMessage
    {
        /// <summary>
        /// Set to true by the welcome dialog's open-existing-project branch, right after that
        /// branch schedules its other in-app messages.
        /// </summary>
        internal static bool ScheduledFromOpenExistingProject = false;
        /// <summary>
        /// One-minute default delay for callers of ShowAfter.
        /// </summary>
        public static readonly TimeSpan ShowDelay = TimeSpan.FromMinutes(1);

        private const int MessageWidth = 370;
        private const int MessageHeight = 155;

        /// <summary>
        /// Starts at the 155-point minimum and is replaced by GetHtmlString with the estimated card
        /// height, so SetupLayout uses 155 unless the HTML has already been built.
        /// </summary>
        private int _messageHeight = MessageHeight;

        /// <summary>
        /// Each text property falls back to its English string whenever GetTranslation returns
        /// null.
        /// </summary>
        private string Title => GetTranslation("kCreateAIStatusReportInAppMessageTitle") ?? "See your project at a glance";
        private string PopupDescription => GetTranslation("kCreateAIStatusReportInAppMessageDescription") ?? "Get an AI-powered status report to view your progress, delays, completed work, and what needs your attention next";
        private string ShowReportButtonText => GetTranslation("kCreateAIStatusReportInAppMessageShowReportButtonText") ?? "Show me the report";

        public CreateAIStatusReportInAppMessage()
        {
        }

        protected override void SetupLayout(NSView hostView)
        {
            // Places the card 40 points in from the right edge at y = 60; with a 1200-point-wide
            // host, x = 1200 - 370 - 40 = 790.
            nfloat messageWidth = MessageWidth;
            nfloat messageHeight = _messageHeight;
            nfloat topRightPadding = 40;
            nfloat topPadding = 60;

            Frame = new CGRect(
                hostView.Frame.Width - messageWidth - topRightPadding,
                topPadding,
                messageWidth,
                messageHeight);
            // Flexible left margin keeps the message in the top-right corner when host width changes.
            AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.MinYMargin;
        }

        protected override void SetupCallbacks()
        {
            // Maps the button id in the HTML template to OnShowReportClick.
            RegisterClickHandler("btn-show-report", OnShowReportClick);
        }

        protected override void OnMessageShown()
        {
            // Records that the Open hook was shown before logging and tracking; the
            // null-conditional skips the update when no document is current.
            MyDocument.CurrentDocument?.UpdateAIStatusReportHookAndReload(AIStatusReportHookType.Open, AIStatusReportHookStatus.Shown);
            Console.WriteLine("CreateAIStatusReportInAppMessage: Showing AI status report message popup.");
            ValdeTra.src.support.Tracking.Tracking.Track_AiStatusReportAction(ValdeTra.src.support.Tracking.Tracking.AiStatusReportActions.ShowTopRightMessage);
        }

        private void OnShowReportClick()
        {
            // Closes the card first, then opens the report screen for the Open hook, marks that
            // hook Accepted and tracks the click.
            Close();
            MyDocument.CurrentDocument?.ShowAiStatusReportScreen(true, AIStatusReportHookType.Open);
            MyDocument.CurrentDocument?.UpdateAIStatusReportHookAndReload(AIStatusReportHookType.Open, AIStatusReportHookStatus.Accepted);            
            ValdeTra.src.support.Tracking.Tracking.Track_AiStatusReportAction(ValdeTra.src.support.Tracking.Tracking.AiStatusReportActions.ClickShowReport);
        }

        protected override string GetHtmlString()
        {
            var html = ReadHtmlFromProject("AIStatusReport.CreateAIStatusReportMessagePopup.html");
            var imageBase64 = ReadImageAsBase64FromProject("AIStatusReport.Images.stars.png");
            // Recomputed on every build so the stored height follows the current translations.
            _messageHeight = CalculateMessageHeight();

            return html
                .Replace("{{AIImageSource}}", "data:image/png;base64," + imageBase64)
                .Replace("{{ScaledStyles}}", string.Empty)
                .Replace("{{Title}}", Title)
                .Replace("{{Description}}", PopupDescription)
                .Replace("{{ShowReportButtonText}}", ShowReportButtonText);
        }

        private int CalculateMessageHeight()
        {
            // Estimates height from character counts at 40 characters per line: 21 points per
            // title line, 20 per description line, plus 24 and 10 points of spacing and a 36-point
            // button. With the English fallbacks, the 28-character title gives 1 line (21) and the
            // 113-character description gives 3 lines (60), so 24+21+60+10+36 = 151, and the 155
            // minimum wins.
            var visibleTitleHeight = EstimateLineCount(Title.Length, charactersPerLine: 40) * 21;
            var visibleDescriptionHeight = EstimateLineCount(PopupDescription.Length, charactersPerLine: 40) * 20;
            var visibleButtonHeight = 36;
            var totalVisibleCardHeight = 24 + visibleTitleHeight + visibleDescriptionHeight + 10 + visibleButtonHeight;

            return Math.Max(MessageHeight, totalVisibleCardHeight);
        }

        private static int EstimateLineCount(int characterCount, int charactersPerLine)
        {
            // Rounds up and never returns less than one line: 0 characters gives 1, 40 gives 1 and
            // 41 gives 2.
            return Math.Max(1, (int)Math.Ceiling(characterCount / (double)charactersPerLine));
        }

        public override bool CanShowMessage()
        {
            var doc = MyDocument.CurrentDocument;

            // If the document, its file or its history is null, the lifted comparison null > 0 is
            // false, so this check passes and the message may still show.
            if (doc?.mppFile?.AiStatusReportHistory?.GetReports().Count > 0)
            {
                Console.WriteLine("CreateAIStatusReportInAppMessage: Not showing because the user has already generated an AI status report.");
                return false;
            }

            // The three checks are independent; any one of them blocks the message and logs its
            // own reason.
            if (InAppMessages.ObSaveInDrive365InAppMessage.IsPendingOrVisible)
            {
                Console.WriteLine("CreateAIStatusReportInAppMessage: Not showing because the ''Save in Drive 365'' message is pending or visible.");
                return false;
            }

            if (AppDelegate.IsBottomRightAdVisible)
            {
                Console.WriteLine("CreateAIStatusReportInAppMessage: Not showing because the bottom right ad is visible.");
                return false;
            }
            return true;
        }

        protected override void OnCloseClicked()
        {
            // Closing the card marks the Open hook Dismissed, whereas the button path marks it
            // Accepted.
            MyDocument.CurrentDocument?.UpdateAIStatusReportHookAndReload(AIStatusReportHookType.Open, AIStatusReportHookStatus.Dismissed);
            ValdeTra.src.support.Tracking.Tracking.Track_AiStatusReportAction(ValdeTra.src.support.Tracking.Tracking.AiStatusReportActions.ClickCloseTopRightMessage);
        }

        public static CreateAIStatusReportInAppMessage ShowAfter(TimeSpan delay)
        {
            Console.WriteLine($"Scheduling CreateAIStatusReportInAppMessage to show after {delay.TotalSeconds} seconds.");
            // Returns the scheduled instance so the caller can keep a reference to it.
            var message = new CreateAIStatusReportInAppMessage();
            InAppMessagesManager.Instance.ScheduleMessage(message, delay);

            return message;
        }

        private static string GetTranslation(string key)
        {
            // A null language table, an empty value or a value containing the "no such key" marker
            // all count as missing and return null, so the callers' fallbacks apply.
            var translation = AppDelegate.lang?.ValueForKey(key);
            return string.IsNullOrEmpty(translation) || translation.Contains("no such key")
                ? null
                : translation;
        }

        private static string ReadImageAsBase64FromProject(string resourceName)
        {
            // Reads from the SolroTro assembly, not this project, so the resource names are
            // under SolroTro.src.InAppMessages.
            using (Stream s = typeof(AccountClient).GetTypeInfo().Assembly.GetManifestResourceStream($"SolroTro.src.InAppMessages.{resourceName}"))
            {
                // A missing resource throws rather than yielding an empty image.
                if (s == null)
                    throw new InvalidOperationException($"Unable to load embedded image resource: {resourceName}");

                using (MemoryStream memory = new MemoryStream())
                {
                    // Copying into a MemoryStream gives the whole byte array that
                    // Convert.ToBase64String needs.
                    s.CopyTo(memory);
                    return Convert.ToBase64String(memory.ToArray());
                }
            }
        }

    }
}
