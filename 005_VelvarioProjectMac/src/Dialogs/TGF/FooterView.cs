/*
 * Draws a grey footer strip of borderless, link-style buttons, right-aligned and vertically
 * centred in the given frame. It shows two items (terms, privacy), or four when onlyTerms is false
 * (adding subscription terms and restore). Each click records a tracking event and then either
 * opens a web page or calls SubscriptionTerms or Restore. Those two methods first invoke
 * OnTermsRestoreClick and show their own dialog. Afterwards they reopen the store trial dialog
 * using the current IsBusinessSelected and IsUpgradeToBusiness values. The skipClosing and
 * fromOnboarding flags stored by the constructor are forwarded only by Restore.
 */
using AppKit;
using CoreGraphics;
using System;
using System.Collections.Generic;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac.Dialogs.TGF
{
    public class FooterView : NSView
    {
        /// <summary>
        /// Read when a button is clicked, not at construction, so the owner can change the plan
        /// choice after the footer is built.
        /// </summary>
        public bool IsBusinessSelected = true;
        public bool IsUpgradeToBusiness = false;
        /// <summary>
        /// Invoked before either the terms or the restore dialog opens, so the owner can react
        /// first.
        /// </summary>
        public Action OnTermsRestoreClick;

        bool _skipClosing = false;
        bool _fromOnboarding = false;

        public void SubscriptionTerms()
        {
            OnTermsRestoreClick?.Invoke();
            var terms = new SubscriptionTermsDialog();
            terms.showDialog();
            // Reopens the store trial dialog with the current plan choice; every other flag is
            // passed as false, including the skip-closing and onboarding positions.
            StartOrBuyToManageProject.ShowStoreStartTrialToManageProjectsDialog(IsBusinessSelected, false, IsUpgradeToBusiness, false, false, false, false);
        }

        public void Restore()
        {
            OnTermsRestoreClick?.Invoke();
            var dialog = SubscriptionWindow.ShowSubscriptionDialogAndRestore();

            // A true result from the restore dialog ends here, and the store trial dialog is not
            // reopened.
            if (dialog)
            {
                return;
            }

            StartOrBuyToManageProject.ShowStoreStartTrialToManageProjectsDialog(IsBusinessSelected, false, IsUpgradeToBusiness, false, false, _skipClosing, _fromOnboarding);
        }

        public FooterView(CGRect frame, bool onlyTerms = true, bool skipClosing = false, bool fromOnboarding = false) : base(frame)
        {
            _fromOnboarding = fromOnboarding;
            _skipClosing = skipClosing;
            WantsLayer = true;
            Layer.BackgroundColor = NSColor.FromRgb(0xD9, 0xD9, 0xD9).CGColor;
            List<string> items = new List<string>();
            items.Add("Terms of Use  |");
            items.Add("Privacy Policy");
            // The "  |" separator is added to Privacy Policy only when more items follow it, so
            // the last visible item never ends in a bar.
            if (!onlyTerms)
            {
                items[1] = items[1] + "  |";
                items.Add("Subscription Terms  |");
                items.Add("Restore Subscription");
            }

            // CreateButton

            var font = NSFont.SystemFontOfSize(10);

            NSButton[] tButtons = new NSButton[items.Count];
            nfloat textWidth = 0;
            // Each button is sized to its text and then forced to 20 points high, and the widths
            // are summed so the row can be right-aligned.
            for (int i = 0; i < items.Count; i++)
            {
                NSButton button = new NSButton()
                {
                    Title = items[i],
                    Bordered = false,
                    BezelStyle = NSBezelStyle.SmallSquare,
                    Font = font,
                    Alignment = NSTextAlignment.Left
                };
                button.SizeToFit();
                var buttonFrame = button.Frame;
                buttonFrame.Height = 20;
                button.Frame = buttonFrame;
                tButtons[i] = button;
                textWidth += buttonFrame.Width;
            }

            // Reserves 2 points per gap between items, for example 6 for four items, which moves
            // the starting x further left.
            textWidth += (items.Count - 1) * 2;
            // Right-aligns the row with a 10-point margin: a 600-wide frame with 300 of text gives
            // x = 290.
            nfloat x = frame.Width - textWidth - 10;
            // Centres the 20-point buttons vertically: a 40-high frame gives y = 10.
            nfloat y = (frame.Height - 20) / 2;

            var noHeaderParameter = "?noHeaderFooter=true";

            for (int i = 0; i < tButtons.Length; i++)
            {
                NSButton btn = tButtons[i];
                var fr = btn.Frame;
                fr.X = x;
                fr.Y = y;
                btn.Frame = fr;
                // A per-iteration copy; a lambda capturing i would see the loop's final value, and
                // every button would fall to the default case.
                int currentIndex = i;
                btn.Activated += (sender, e) =>
                {
                    // Indexes follow the order of items; cases 2 and 3 exist only when onlyTerms
                    // is false.
                    switch (currentIndex)
                    {
                        case 0:
                            Tracking.Track_StoreEnforcement(Tracking.TrackStoreEnforcementAction.StoreEnforcement_Footer_TermsOfUse_Clicked);
                            MacUtils.OpenUrl("https://www.vendor.example/terms/" + noHeaderParameter);
                            break;
                        case 1:
                            Tracking.Track_StoreEnforcement(Tracking.TrackStoreEnforcementAction.StoreEnforcement_Footer_PrivacyPolicy_Clicked);
                            MacUtils.OpenUrl("https://www.vendor.example/privacy/" + noHeaderParameter);
                            break;
                        case 2:
                            Tracking.Track_StoreEnforcement(Tracking.TrackStoreEnforcementAction.StoreEnforcement_Footer_SubscriptionTerms_Clicked);
                            SubscriptionTerms();
                            break;
                        case 3:
                            Tracking.Track_StoreEnforcement(Tracking.TrackStoreEnforcementAction.StoreEnforcement_Footer_Restore_Clicked);
                            Restore();
                            break;
                        default:
                            break;
                    }
                };

                AddSubview(btn);
                // The next button starts exactly where this one ends; no gap is added between
                // buttons during placement.
                x += fr.Width;
            }
        }
    }
}
