/*
 * An overlay view, loaded from a nib, that offers to buy, sign in, enter a key, open About or quit
 * once a trial or subscription has ended. AwakeFromNib localizes every label and button first. It
 * then gives the first subview a translucent black layer and raises the buy button's containing
 * panel on a white layer above it. Finally, it wires each button to its action.
 * ViewDidMoveToSuperview picks the title text from whether a subscription response exists. The
 * empty mouse and scroll overrides do not call base, so those events are not passed on to the next
 * responder.
 */
using System;
using Foundation;
using AppKit;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
    [Register("TrialExpired")]
    public class TrialExpired : NSView
    {
        #region Constructors

        // Called when created from unmanaged code
        public TrialExpired (NativeHandle handle) : base (handle)
        {
            Initialize ();
        }
        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public TrialExpired (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        // Shared initialization code
        void Initialize ()
        {

        }

        #endregion

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            // Localized text is set before styling; the title set here is replaced again when the
            // view enters a superview.
            this.SetLanguage();
            WantsLayer = true;
            // The first subview gets black at 30% opacity with ZPosition 1000, which places it in
            // front of sibling layers that keep the default ZPosition.
            this.Subviews[0].WantsLayer = true;
            this.Subviews[0].Layer.BackgroundColor = NSColor.FromCalibratedWhite(0, .3f).CGColor;
            this.Subviews[0].Layer.ZPosition = 1000;
            // The buy button's grandparent view is raised to 1010, so it sits above that
            // translucent layer.
            this.buyButton.Superview.Superview.WantsLayer = true;
            this.buyButton.Superview.Superview.Layer.BackgroundColor = NSColor.White.CGColor;
            this.buyButton.Superview.Superview.Layer.ZPosition = 1010;

            // Each button maps directly to one action: purchase, sign-in, About dialog,
            // application quit or key registration dialog.
            buyButton.Activated += (sender, e) => MacUtils.OpenBuy();
            signInButton.Activated += (object sender, EventArgs e) => UPSHelper.Instance.SignIn();
            aboutButton.Activated += (object sender, EventArgs e) =>
            {
                AboutWindowVelvario aboutWindow = new AboutWindowVelvario(true);
                aboutWindow.showDialog();
            };
            exitButton.Activated += (object sender, EventArgs e) => (NSApplication.SharedApplication.Delegate as AppDelegate).Quit();
            enterKeyButton.Activated += (object sender, EventArgs e) =>
            {
                RegisterDialog registerDialog = new RegisterDialog();
                registerDialog.showDialog();
            };
        }

        private void SetLanguage ()
        {
            buyButton.Title = AppDelegate.lang.ValueForKey("kTrial_Buy");
            buyRightLabel.StringValue = AppDelegate.lang.ValueForKey("kTrial_BuyDescription");
            signInButton.Title = AppDelegate.lang.ValueForKey("kUPS_SignIn");
            signInRightLabel.StringValue = AppDelegate.lang.ValueForKey("kTrial_SignInDescription");
            enterKeyButton.Title = AppDelegate.lang.ValueForKey("kEnterKey");
            enterKeyRightLabel.StringValue = AppDelegate.lang.ValueForKey("kTrial_KeyDescription");
            aboutButton.Title = AppDelegate.lang.ValueForKey("kFRMAbout");
            exitButton.Title = AppDelegate.lang.ValueForKey("kCollaborate_Exit");
            titleLabel.StringValue = AppDelegate.lang.ValueForKey("kTrial_Expired");
            secondTitleLabel.StringValue = AppDelegate.lang.ValueForKey("kTrial_Choose");
        }

        public override void ViewDidMoveToSuperview()
        {
            base.ViewDidMoveToSuperview();
            // Without a subscription response, the trial message is shown; otherwise, the
            // subscription-expired message is shown.
            if (UPSHelper.Instance.SubscriptionResponse == null)
            {
                titleLabel.StringValue = AppDelegate.lang.ValueForKey("kTrial_Expired");
            }
            else
            {
                titleLabel.StringValue = AppDelegate.lang.ValueForKey("TgfDlg_SubscriptionExpired_Msg1");
            }
        }

        /// <summary>
        /// Left empty without calling base, so clicks are not forwarded to the next responder.
        /// </summary>
        public override void MouseDown(NSEvent theEvent)
        {

        }

        public override void MouseMoved(NSEvent theEvent)
        {

        }

        public override void MouseUp(NSEvent theEvent)
        {

        }

        public override void ScrollWheel(NSEvent theEvent)
        {

        }

        #region Outlets

        [Outlet]
        NSButton aboutButton { get; set; }

        [Outlet]
        NSButton buyButton { get; set; }

        [Outlet]
        NSTextField buyRightLabel { get; set; }

        [Outlet]
        NSButton enterKeyButton { get; set; }

        [Outlet]
        NSTextField enterKeyRightLabel { get; set; }

        [Outlet]
        NSButton exitButton { get; set; }

        [Outlet]
        NSTextField secondTitleLabel { get; set; }

        [Outlet]
        NSButton signInButton { get; set; }

        [Outlet]
        NSTextField signInRightLabel { get; set; }

        [Outlet]
        NSTextField titleLabel { get; set; }

        /// <summary>
        /// Disposes each outlet that is set and clears its reference, so a second call does
        /// nothing.
        /// </summary>
        void ReleaseDesignerOutlets ()
        {
            if (aboutButton != null) {
                aboutButton.Dispose ();
                aboutButton = null;
            }

            if (buyButton != null) {
                buyButton.Dispose ();
                buyButton = null;
            }

            if (enterKeyButton != null) {
                enterKeyButton.Dispose ();
                enterKeyButton = null;
            }

            if (enterKeyRightLabel != null) {
                enterKeyRightLabel.Dispose ();
                enterKeyRightLabel = null;
            }

            if (exitButton != null) {
                exitButton.Dispose ();
                exitButton = null;
            }

            if (signInButton != null) {
                signInButton.Dispose ();
                signInButton = null;
            }

            if (signInRightLabel != null) {
                signInRightLabel.Dispose ();
                signInRightLabel = null;
            }

            if (titleLabel != null) {
                titleLabel.Dispose ();
                titleLabel = null;
            }

            if (secondTitleLabel != null) {
                secondTitleLabel.Dispose ();
                secondTitleLabel = null;
            }

            if (buyRightLabel != null) {
                buyRightLabel.Dispose ();
                buyRightLabel = null;
            }
        }

        #endregion
    }
}
