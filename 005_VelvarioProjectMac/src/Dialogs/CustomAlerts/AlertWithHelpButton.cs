/*
 * Shows a non-modal alert with a caller-supplied title and message and with OK and Help buttons,
 * each of which calls an optional callback. The constructor's title and message are applied when
 * the nib loads, and ShowDialog centers the window and shows it without waiting for it to close.
 */
using Foundation;
using AppKit;
using ObjCRuntime;
using System;
using ValdeTra.src.support.Tracking;
using AlveTra;

namespace Velvario.ProjectMac.Dialogs.CustomAlerts

{
    [Register("AlertWithHelpButton")]
    public class AlertWithHelpButton : NSWindowController
    {
        /// <summary>
        /// Invoked on Help; the window stays open, so Help can be clicked more than once.
        /// </summary>
        public System.Action OnHelpClickAction;
        /// <summary>
        /// Invoked on OK just before the window closes.
        /// </summary>
        public System.Action OnOkClickAction;

        string errorMessage;
        string errorTitle;
        public AlertWithHelpButton(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public AlertWithHelpButton(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
        }

        /// <summary>
        /// Only this constructor sets the title and message that SetLanguage copies into the
        /// window.
        /// </summary>
        public AlertWithHelpButton(string title, string message) : base("AlertWithHelpButton")
        {
            errorMessage = message;
            errorTitle = title;
        }

        public void ShowDialog()
        {
            Window.Center();
            // ShowWindow returns at once, so the caller carries on while the alert is visible; the
            // callbacks are the only way to react to the user.
            this.ShowWindow(new NSObject());
        }

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            //Tracking dialog opening.
            Tracking.Track_DialogOpened(this.GetType().Name);
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            SetLanguage();

            SetActions();
        }

        private void SetLanguage()
        {
            this.Window.Title = errorTitle;
            okButton.Title = MyDocument.GetRibbonText("kOK");
            helpButton.Title = MyDocument.GetRibbonText("kHelp");
            messageLabel.StringValue = errorMessage;
        }

        private void SetActions()
        {
            okButton.Activated += OkButton_Activated;
            helpButton.Activated += HelpButton_Activated;
        }

        private void HelpButton_Activated(object sender, EventArgs e)
        {
            OnHelpClickAction?.Invoke();
        }

        private void OkButton_Activated(object sender, EventArgs e)
        {
            OnOkClickAction?.Invoke();
            // Close runs after the callback, so the callback still sees the window open.
            Close();
        }

        [Outlet]
        NSButton helpButton { get; set; }

        [Outlet]
        NSTextField messageLabel { get; set; }

        [Outlet]
        NSButton okButton { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (helpButton != null)
            {
                helpButton.Dispose();
                helpButton = null;
            }

            if (messageLabel != null)
            {
                messageLabel.Dispose();
                messageLabel = null;
            }

            if (okButton != null)
            {
                okButton.Dispose();
                okButton = null;
            }
        }
    }
}
