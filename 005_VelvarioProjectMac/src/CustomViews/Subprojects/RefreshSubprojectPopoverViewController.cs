/*
 * Builds a small white confirmation popover with a wrapped prompt above a No and a Yes button. An
 * owner may set Size, then wires ClosePopover and OnYesButtonClicked. No only calls ClosePopover,
 * while Yes calls OnYesButtonClicked and then records a tracking event, so closing after Yes is
 * left to the owner.
 */
using System;
using AppKit;
using CoreGraphics;
using AlveTra.GridControl;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac.CustomViews.Subprojects {
    public class RefreshSubprojectPopoverViewController : NSViewController
    {
        private const int ButtonHeight = 30;
        private const int ButtonWidth = 80;
        private const int ButtonMargin = 15;
        private NSButton yesButton;
        private NSButton noButton;

        public System.Action ClosePopover;
        public System.Action OnYesButtonClicked;

        private int _popoverHeight = 90;
        private int _popoverWidth = 250;

        public CGSize Size
        {
            get => View.Frame.Size;
            // The fields are stored before View is touched because the first read of View loads
            // it, so LoadView and AddUiElements then build with the new width and height. Once the
            // view is loaded, only the root frame changes, and the buttons and prompt keep the
            // layout made from the old size.
            set
            {
                _popoverWidth = (int)value.Width;
                _popoverHeight = (int)value.Height;
                View.Frame = new CGRect(View.Frame.X, View.Frame.Y, value.Width, value.Height);
            }
        }

        public TCell CurrentCell { get; set; }

		public RefreshSubprojectPopoverViewController() { }

		public override void LoadView()
		{
			View = new NSView(new CGRect(0, 0, _popoverWidth, _popoverHeight));
			View.WantsLayer = true;
			View.Layer.BackgroundColor = NSColor.White.CGColor;
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			AddUiElements();
		}

		private void AddUiElements()
		{
			var bottomView = new CustomBackgroundNSView(new CGRect(0, 0, _popoverWidth, 45))
			{ backgroundColor = NSColor.White };
			View.AddSubview(bottomView);

			yesButton = new NSButton();
			yesButton.Title = AppDelegate.lang.ValueForKey("kBool_yes");
			yesButton.BezelStyle = NSBezelStyle.Rounded;
			yesButton.Activated += YesButton_Activated;
			// Yes is right-aligned with a 10-point gap. At the default width of 250 it starts at x
			// 160, and No, one button and one gap further left, starts at x 70.
			yesButton.Frame = new CGRect(_popoverWidth - ButtonWidth - 10, 5, ButtonWidth, ButtonHeight);
			bottomView.AddSubview(yesButton);

			noButton = new NSButton();
			noButton.Title = AppDelegate.lang.ValueForKey("kBool_no");
			noButton.BezelStyle = NSBezelStyle.Rounded;
			noButton.Activated += (sender, e) => { ClosePopover?.Invoke(); };
			noButton.Frame = new CGRect(_popoverWidth - ButtonWidth * 2 - 20, 5, ButtonWidth, ButtonHeight);
			bottomView.AddSubview(noButton);

			var topViewY = 45;
			// The prompt area takes the height left above the button row: with the default 90 that
			// is 90 - 30 - 15 = 45. It starts at y 35, so it overlaps the 45-point bottom strip by
			// 10 points.
			var topViewHeight = _popoverHeight - ButtonHeight - ButtonMargin;
			var topView = new CustomBackgroundNSView(new CGRect(0, topViewY - 10, _popoverWidth, topViewHeight))
			{ backgroundColor = NSColor.White };
			View.AddSubview(topView);

			var promptTextField = new NSTextField(new CGRect(10, 0, _popoverWidth - 20, topViewHeight));
			promptTextField.Editable = false;
			promptTextField.Selectable = false;
			promptTextField.Bezeled = false;
			promptTextField.StringValue = AppDelegate.lang.ValueForKey("kSubprojects_RefreshSubproject");
			promptTextField.MaximumNumberOfLines = 2;
			promptTextField.LineBreakMode = NSLineBreakMode.ByWordWrapping;
			promptTextField.DrawsBackground = true;
			promptTextField.BackgroundColor = NSColor.White;
			topView.AddSubview(promptTextField);
		}

		private void YesButton_Activated(object sender, EventArgs e)
		{
			OnYesButtonClicked?.Invoke();
			Tracking.TrackEvent(Tracking.TrackedEvents.SubprojectRefresh, false, null);
		}
    }
}
