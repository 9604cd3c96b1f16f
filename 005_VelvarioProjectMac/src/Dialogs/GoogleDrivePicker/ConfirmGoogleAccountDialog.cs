using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace Velvario.ProjectMac.Dialogs.GoogleDrivePicker
{
    /// <summary>
    /// Mac (Project Mac) version of the ConfirmGoogleAccountDialog. 
    /// This dialog is shown after successful login in Google Drive. Aborting 
    /// login from Google means that the user will likely be asked to sign in again. 
    /// The dialog shows the signed in account and provides a choice to continue 
    /// with “Continue with Google Drive” or “Sign out”. Users can only confirm 
    /// the account that was just authorized. If the user started the sign-in from 
    /// a different account, they must choose “Sign out” and sign back in with the correct account.
    /// </summary>
    [Register("ConfirmGoogleAccountDialog")]
    public class ConfirmGoogleAccountDialog : NSWindowController
    {
        /// <summary>
        /// This is the account that was just authorized. It is shown as the only option, so the
        /// user can confirm nothing else.
        /// </summary>
        private readonly string _email;
        
        public bool DialogResultOk { get; private set; }
        /// <summary>
        /// This has a public setter, unlike the other two results, so callers can also set it.
        /// </summary>
        public bool SignedOut { get; set; }
        public bool Aborted { get; private set; }

        #region Constructors

        // Called when created from unmanaged code
        public ConfirmGoogleAccountDialog(NativeHandle handle) : base(handle) { }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public ConfirmGoogleAccountDialog(NSCoder coder) : base(coder) { }

        // Constructor to create the dialog with the email
        public ConfirmGoogleAccountDialog(string email) : base("ConfirmGoogleAccountDialog")
        {
            _email = email;
        }

        #endregion

        #region NSWindowController overrides

        /// <summary>
        /// The outlets are wired up here, not in the constructor, because they are only connected
        /// once the XIB has loaded.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Set white background for the window
            Window.BackgroundColor = NSColor.White;

            // Center the dialog on screen
            Window.Center();

            // Update the email to display
            if (rbAccount != null)
            {
                rbAccount.Title = _email;
            }

            // Wire up button events
            if (closeButton != null)
            {
                // Each button sets exactly one flag. A caller that sees none of the three set
                // knows the window was closed some other way.
                closeButton.Activated += (sender, e) =>
                {
                    Aborted = true;
                    CloseDialog();
                };
            }

            if (btnSignOut != null)
            {
                btnSignOut.Activated += (sender, e) =>
                {
                    SignedOut = true;
                    CloseDialog();
                };
            }

            if (btnContinue != null)
            {
                btnContinue.Activated += (sender, e) =>
                {
                    DialogResultOk = true;
                    CloseDialog();
                };
            }
        }

        public void ShowDialog()
        {
            // Blocks until StopModal is called by CloseDialog or WindowWillClose. The result flags
            // are only meaningful after this returns.
            NSApplication.SharedApplication.RunModalForWindow(Window);
        }

        private void CloseDialog()
        {
            // Deferred to the main loop so the modal session is stopped outside the button's
            // action callback. Ordering the window out and closing it then fires WindowWillClose,
            // whose second StopModal finds no session left.
            BeginInvokeOnMainThread(() =>
            {
                NSApplication.SharedApplication.StopModal();
                if (Window != null)
                {
                    Window.OrderOut(this);
                    Close();
                }
            });
        }

        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            // Covers windows closed without going through CloseDialog, so RunModalForWindow never
            // stays blocked on a window that is gone.
            NSApplication.SharedApplication.StopModal();
        }

        #endregion

        #region UI Outlets and Actions (to be connected in Interface Builder)

        /// <summary>
        /// Close button (X button in the header)
        /// </summary>
        [Outlet]
        NSButton closeButton { get; set; }

        /// <summary>
        /// Sign out button
        /// </summary>
        [Outlet]
        NSButton btnSignOut { get; set; }

        /// <summary>
        /// Continue with Google Drive button
        /// </summary>
        [Outlet]
        NSButton btnContinue { get; set; }

        /// <summary>
        /// Radio button showing the account email
        /// </summary>
        [Outlet]
        NSButton rbAccount { get; set; }

        #endregion

        void ReleaseDesignerOutlets()
        {
            if (closeButton != null)
            {
                closeButton.Dispose();
                closeButton = null;
            }

            if (btnSignOut != null)
            {
                btnSignOut.Dispose();
                btnSignOut = null;
            }

            if (btnContinue != null)
            {
                btnContinue.Dispose();
                btnContinue = null;
            }

            if (rbAccount != null)
            {
                rbAccount.Dispose();
                rbAccount = null;
            }
        }
    }
}
