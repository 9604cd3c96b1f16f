/*
 * Prompts for the password of a protected file and hands back the entry and the button pressed.
 * The password field gets an MppPasswordTextFormatter, which caps input at its maximum length.
 * ShowDialog runs the window in a modal session loop that ends when the windowWillClose handler
 * clears m_Running and stops the modal run. OK and Cancel store Result, and OK also copies the
 * field into Password, before calling Close. ShowDialog returns nothing, so callers read Result
 * and Password once it returns.
 */
using System;

using Foundation;
using AppKit;
using ObjCRuntime;

using ValdeTra.src.support.Tracking;


namespace Velvario.ProjectMac.Dialogs.MppPassword.RequestPassword
{
    [Register("RequestPasswordDialog")]
    public class RequestPasswordDialog : NSWindowController
    {
        /// <summary>
        /// Token from BeginModalSession, used by each RunModalSession call and by EndModalSession.
        /// </summary>
        nint m_Session;
        /// <summary>
        /// Loop flag for ShowDialog; WindowWillClose clears it.
        /// </summary>
        bool m_Running;

        #region Results
        /// <summary>
        /// NotSet remains if the window closes without OK or Cancel.
        /// </summary>
        public enum Results
        {
            NotSet = 0,
            Cancel = 1,
            Ok = 2
        }
        #endregion

        #region ConstructorsAndDestructor
        public RequestPasswordDialog(NativeHandle handle) : base(handle)
        {

        }

        [Export("initWithCoder:")]
        public RequestPasswordDialog(NSCoder coder) : base(coder)
        {

        }

        public RequestPasswordDialog() : base("RequestPasswordDialog")
        {

        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            SetLanguage();
            SetupEvents();
            // Installed when the nib wakes, before the user can type, so the length cap applies to
            // all input.
            passwordTextField.Formatter = new MppPasswordTextFormatter();
        }

        private void SetLanguage()
        {
            Window.Title = MyDocument.GetRibbonText("kFRMPassword");

            okButton.Title = MyDocument.GetRibbonText("kOK");
            cancelButton.Title = MyDocument.GetRibbonText("kCancel");
            helpButton.Title = MyDocument.GetRibbonText("kHelp");

            fileIsProtectedLabel.StringValue = MyDocument.GetRibbonText("kProtectEditing_RequiredPassword");
            passwordLabel.StringValue = MyDocument.GetRibbonText("kFRMPassword_pass");
        }

        private void SetupEvents()
        {
            okButton.Activated += OkButton_Activated;
            cancelButton.Activated += CancelButton_Activated;
            helpButton.Activated += HelpButton_Activated;
        }

        private void HelpButton_Activated(object sender, EventArgs e)
        {
            MacUtils.OpenUrl(SolroTro.Funks.ExternalFunkLinkBuilder.GetLink(334));
        }

        /// <summary>
        /// Cancel leaves Password untouched, which on a fresh instance is the empty string.
        /// </summary>
        private void CancelButton_Activated(object sender, EventArgs e)
        {
            Result = Results.Cancel;
            Close();
        }

        /// <summary>
        /// Password is copied before Close, because Close triggers WindowWillClose and ends
        /// ShowDialog's loop.
        /// </summary>
        private void OkButton_Activated(object sender, EventArgs e)
        {
            Password = passwordTextField.StringValue;
            Result = Results.Ok;
            Close();
        }

        /// <summary>
        /// Clearing m_Running ends ShowDialog's loop, and StopModal ends the modal run.
        /// </summary>
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            m_Running = false;
            NSApplication.SharedApplication.StopModal();
        }

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();

            // Gives keyboard focus to the content view, so no button or field holds it when the
            // window opens.
            Window.MakeFirstResponder(Window.ContentView);

            Tracking.Track_DialogOpened(GetType().Name);
        }

        #endregion

        public Results Result { get; private set; }

        /// <summary>
        /// Starts empty and changes only when OK is pressed.
        /// </summary>
        public string Password { get; private set; } = string.Empty;

        /// <summary>
        /// Uses the same session loop as the remove-password dialog. RunModalSession processes
        /// pending events, and RunUntil blocks until the next input. The loop repeats until the
        /// window closes or the session stops, then the session is ended.
        /// </summary>
        public void ShowDialog()
        {
            m_Running = true;
            m_Session = AppKit.NSApplication.SharedApplication.BeginModalSession(Window);

            int runResult = (int)NSRunResponse.Continues;

            Window.Center();

            while (m_Running && runResult == (int)NSRunResponse.Continues)
            {
                runResult = (int)AppKit.NSApplication.SharedApplication.RunModalSession(m_Session);
                if (m_Running && runResult == (int)NSRunResponse.Continues)
                    NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
            }

            NSApplication.SharedApplication.EndModalSession(m_Session);
        }

        [Outlet]
        private NSButton cancelButton { get; set; }

        [Outlet]
        private NSTextField fileIsProtectedLabel { get; set; }

        [Outlet]
        private NSButton helpButton { get; set; }

        [Outlet]
        private NSButton okButton { get; set; }

        [Outlet]
        private NSTextField passwordLabel { get; set; }

        /// <summary>
        /// Secure field whose input the formatter limits to MaximumPasswordLength characters.
        /// </summary>
        [Outlet]
        private NSSecureTextField passwordTextField { get; set; }

        /// <summary>
        /// Disposes each connected outlet and clears its reference; the null checks skip outlets
        /// that are not set.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (fileIsProtectedLabel != null)
            {
                fileIsProtectedLabel.Dispose();
                fileIsProtectedLabel = null;
            }

            if (passwordLabel != null)
            {
                passwordLabel.Dispose();
                passwordLabel = null;
            }

            if (passwordTextField != null)
            {
                passwordTextField.Dispose();
                passwordTextField = null;
            }

            if (okButton != null)
            {
                okButton.Dispose();
                okButton = null;
            }

            if (cancelButton != null)
            {
                cancelButton.Dispose();
                cancelButton = null;
            }

            if (helpButton != null)
            {
                helpButton.Dispose();
                helpButton = null;
            }
        }
    }
}
