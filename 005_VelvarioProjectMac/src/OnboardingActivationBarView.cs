/*
 * Builds a gold bar with an icon, a message label and a start-trial button. The button logs a
 * trial enforcement event, opens the start-trial dialog and closes the subscription window if it
 * is open. SetMessage fills the label from OnboardingHelper and makes it visible.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using Velvario.ProjectMac;
using Velvario.ProjectMac.Dialogs.TGF;

namespace Velvario.ProjectMac
{
    internal sealed class OnboardingActivationBarView : CustomBackgroundNSView
    {
        private readonly NSImageView iconView;

        public NSTextField MessageLabel { get; }
        public NSButton StartTrialButton { get; }

        public OnboardingActivationBarView(CGRect frame)
            : base(frame)
        {
            // The bar stretches with its parent's width. Only the max-Y margin is flexible, so the
            // bar keeps its height as the parent resizes.
            AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxYMargin;
            // WantsLayer is set before Layer is read so that a backing layer exists to color. The
            // null check skips the styling if no layer is there.
            WantsLayer = true;

            // Gold background/border colors
            var buttonBg = NSColor.FromRgb(255, 230, 159);
            var buttonBorder = NSColor.FromRgb(238, 147, 17);

            if (Layer != null)
            {
                Layer.BackgroundColor = buttonBg.CGColor;
                Layer.BorderColor = buttonBorder.CGColor;
                Layer.BorderWidth = 1f;
            }

            // The bundle image is redrawn at 24×24 to match the icon's size constraints.
            iconView = new NSImageView
            {
                TranslatesAutoresizingMaskIntoConstraints = false,
                Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/About.png").CGImage, new CGSize(24, 24))
            };

            MessageLabel = new NSTextField
            {
                TranslatesAutoresizingMaskIntoConstraints = false,
                Bordered = false,
                Bezeled = false,
                DrawsBackground = false,
                Editable = false,
                Selectable = false,
                Font = NSFont.SystemFontOfSize(NSFont.SystemFontSize),
                TextColor = NSColor.Black,
                Alignment = NSTextAlignment.Left,
                LineBreakMode = NSLineBreakMode.TruncatingTail
            };

            // The button gets the same fill and border as the bar, with square corners.
            StartTrialButton = new NSButton
            {
                TranslatesAutoresizingMaskIntoConstraints = false,
                Title = "Start Free Trial",
                Bordered = false,
                WantsLayer = true
            };

            if (StartTrialButton.Layer != null)
            {
                StartTrialButton.Layer.BackgroundColor = buttonBg.CGColor;
                StartTrialButton.Layer.BorderColor = buttonBorder.CGColor;
                StartTrialButton.Layer.BorderWidth = 1f;
                StartTrialButton.Layer.CornerRadius = 0;
            }

            AddSubview(iconView);
            AddSubview(MessageLabel);
            AddSubview(StartTrialButton);

            // The icon sits 10 pt from the leading edge and the button 10 pt from the trailing
            // edge, both centered vertically. The label starts 12 pt after the icon and must end
            // at least 20 pt before the button, so long text is cut off at the tail.
            NSLayoutConstraint.ActivateConstraints(new[]
            {
                iconView.LeadingAnchor.ConstraintEqualTo(LeadingAnchor, 10),
                iconView.CenterYAnchor.ConstraintEqualTo(CenterYAnchor),
                iconView.WidthAnchor.ConstraintEqualTo(24),
                iconView.HeightAnchor.ConstraintEqualTo(24),

                StartTrialButton.WidthAnchor.ConstraintEqualTo(130),
                StartTrialButton.HeightAnchor.ConstraintEqualTo(26),
                StartTrialButton.TrailingAnchor.ConstraintEqualTo(TrailingAnchor, -10),
                StartTrialButton.CenterYAnchor.ConstraintEqualTo(CenterYAnchor),

                MessageLabel.LeadingAnchor.ConstraintEqualTo(iconView.TrailingAnchor, 12),
                MessageLabel.CenterYAnchor.ConstraintEqualTo(CenterYAnchor),
                MessageLabel.TrailingAnchor.ConstraintLessThanOrEqualTo(StartTrialButton.LeadingAnchor, -20)
            });

            // The attributed title replaces the plain Title when the button is drawn, giving black
            // system-font text on the gold button.
            StartTrialButton.AttributedTitle = new NSAttributedString(
                "Start Free Trial",
                new NSStringAttributes
                {
                    ForegroundColor = NSColor.Black,
                    Font = NSFont.SystemFontOfSize(NSFont.SystemFontSize)
                });

            // The event is tracked before the dialog opens, and the subscription window is closed
            // last.
            StartTrialButton.Activated += (sender, e) =>
            {
                OnboardingHelper.TrackTrialEnforcementEvent(TrialEnforcementTrigger.OnboardingActivationBar);
                StartOrBuyToManageProject.ShowStoreStartTrialToManageProjectsDialog();
                SubscriptionWindow.CloseDialogIfIsShown();
            };
        }

        /// <summary>
        /// Also clears Hidden so the label shows.
        /// </summary>
        public void SetMessage()
        {
            MessageLabel.StringValue = OnboardingHelper.GetActivationBarText();
            MessageLabel.Hidden = false;
        }

    }
}
