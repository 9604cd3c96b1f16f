/*
 * A modal window that edits a project file's password protection and has two modes. The normal
 * mode shows and edits the current password. The confirm mode is a second instance of the same
 * dialog that the first one opens to ask for the new password again. ShowDialog runs a modal loop
 * that ends when the window closes, because windowWillClose stops it, and then returns Result. In
 * normal mode, OK on an unedited field just closes, and OK on an emptied field asks whether to
 * remove the password. A new password closes the dialog only when the nested confirm dialog
 * returns the same text. Callers read Result and Password after ShowDialog returns.
 */
using System;
using AppKit;
using Foundation;
using ObjCRuntime;
using ValdeTra;
using ValdeTra.Mpp;
using Velvario.ProjectMac.Dialogs.MppPassword;
using Velvario.ProjectMac.Dialogs.MppPassword.RemovePassword;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.VelvarioTracking;
using static Velvario.ProjectMac.VelvarioTracking.HTrack;
using System.Runtime.Versioning;
using SolroTro.Funks;

namespace Velvario.ProjectMac.Dialogs.SaveMpp.SaveOptions
{
    [Register("SaveOptionsDialog")]
    public class SaveOptionsDialog : NSWindowController
	{
        /// <summary>
        /// NotSet is the starting value, and it is also set again when confirmation is cancelled or
        /// does not match, while the window stays open.
        /// </summary>
        public enum Results
        { 
            NotSet,
            Cancel,
            Ok
        }

        public Results Result { get; private set; }
        /// <summary>
        /// Set only by typing in normal mode. It lets OK skip the confirm step when the field was
        /// never edited.
        /// </summary>
        public bool PasswordChanged { get; private set; }
        /// <summary>
        /// Starts empty, so a caller that reads it before any input gets "" rather than null.
        /// </summary>
        public string Password { get; private set; } = string.Empty;

        /// <summary>
        /// True only for the nested instance that asks the user to enter the password again.
        /// </summary>
        private bool m_PasswordConfirmMode;

        private MPPFile m_MppFile;

        [Outlet]
        private NSButton cancelButton { get; set; }

        [Outlet]
        private NSTextField cautionLabel { get; set; }

        [Outlet]
        private NSBox encryptContentBox { get; set; }

        [Outlet]
        private NSButton helpButton { get; set; }

        [Outlet]
        private NSButton okButton { get; set; }

        [Outlet]
        private NSTextField passwordLabel { get; set; }

        [Outlet]
        private NSSecureTextField passwordTextField { get; set; }

		public SaveOptionsDialog (NativeHandle handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public SaveOptionsDialog (NSCoder coder) : base (coder)
		{
		}

        /// <summary>
        /// Loads the window from the nib named "SaveOptionsDialog"; the outlets are used only after
        /// AwakeFromNib.
        /// </summary>
        public SaveOptionsDialog(MPPFile mppFile, bool passwordConfirmMode = false) : base("SaveOptionsDialog")
        {
            m_PasswordConfirmMode = passwordConfirmMode;
            m_MppFile = mppFile;
        }

        public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

            passwordTextField.Formatter = new MppPasswordTextFormatter();

            // In confirm mode the field starts empty, so the user must type the password again
            // instead of seeing it filled in.
            if (!m_PasswordConfirmMode)
            {
                passwordTextField.StringValue = m_MppFile.PasswordProtection ?? string.Empty;
            }

            SetLanguage();
            SetupEvents();
        }

        private void SetLanguage()
        {
            if (m_PasswordConfirmMode)
            {
                Window.Title = MyDocument.GetRibbonText("kConfirmPassword_Title");
                passwordLabel.StringValue = MyDocument.GetRibbonText("kSaveOptions_ReenterPassword");
            }
            else
            {
                Window.Title = MyDocument.GetRibbonText("kSaveOptions_Title"); 
                passwordLabel.StringValue = MyDocument.GetRibbonText("kSaveOptions_Password");
            }

            this.encryptContentBox.Title = MyDocument.GetRibbonText("kSaveOptions_GroupTitle");
            // Removes the literal two-character sequence backslash-n from the resource text. It
            // does not remove real line breaks.
            cautionLabel.StringValue = MyDocument.GetRibbonText("kProtectEditing_CautionMessage").Replace("\\n","");

            okButton.Title = MyDocument.GetRibbonText("kOK");
            cancelButton.Title = MyDocument.GetRibbonText("kCancel");
            helpButton.Title = MyDocument.GetRibbonText("kHelp");
        }

		private void SetupEvents ()
		{            
			okButton.Activated += OkButton_Activated;
			cancelButton.Activated += CancelButton_Activated;
			helpButton.Activated += HelpButton_Activated;

			// Confirm mode does not track edits, so PasswordChanged stays false there. Its OK
			// returns before that flag is checked anyway.
			if (!m_PasswordConfirmMode)
			{
				passwordTextField.Changed += PasswordTextField_Changed;
			}
        }

        private void PasswordTextField_Changed (object sender, EventArgs e)
        {
            // Every edit marks the password as changed, even if the text ends up the same as the
            // stored one.
            Password = passwordTextField.StringValue;
            PasswordChanged = true;
        }

		private void HelpButton_Activated (object sender, EventArgs e)
		{
			string url = ExternalFunkLinkBuilder.GetLink(374);
			MacUtils.OpenUrl(url);
		}

		private void CancelButton_Activated (object sender, EventArgs e)
		{
            Result = Results.Cancel; 
            Close();
        }

		private void OkButton_Activated (object sender, EventArgs e)
		{
            // The field is read again at OK, so Password matches what is on screen in both modes.
            Password = passwordTextField.StringValue;
            Result = Results.Ok;

			if (m_PasswordConfirmMode)
			{
                Close();
				return;
			}

            // Field not edited: the dialog closes with Ok and the preloaded password. The
            // accessory view then stores that password back, and an empty one becomes null.
            if (!PasswordChanged)
			{
				Close();
				return;
			}

            // Field emptied: removing protection needs an explicit Yes. On Yes, the protection is
            // cleared here directly. On No, the stored password is put back and PasswordChanged is
            // reset, so the next OK closes without asking again.
            if (string.IsNullOrEmpty(Password))
			{
                var result = new RemovePasswordDialog().ShowDialog();
				if (result == RemovePasswordDialog.Results.Yes)
				{
                    m_MppFile.PasswordProtection = null;
					Close();
					return;
				}

				passwordTextField.StringValue = m_MppFile.PasswordProtection ?? string.Empty;
				Password = passwordTextField.StringValue;
				PasswordChanged = false;
				return;
            }

            // This window is hidden while the nested confirm dialog runs its own modal loop, and
            // is shown again after it returns.
            Window.IsVisible = false;

			SaveOptionsDialog confirmPasswordDialog = new SaveOptionsDialog(m_MppFile, true);
			confirmPasswordDialog.ShowDialog();

			Window.IsVisible = true;

            // A cancelled confirmation leaves this dialog open with no result, so the user can
            // edit the password or cancel.
            if (confirmPasswordDialog.Result != Results.Ok)
			{
				Result = Results.NotSet;
				return;
			}

            // On a mismatch, the alert is shown and the dialog stays open with no result, so
            // the user can retry or cancel.
            if (confirmPasswordDialog.Password != Password)
			{
				Result = Results.NotSet;
				new NSAlert()
				{
					MessageText = MyDocument.GetRibbonText("kProtectEditing_ConfirmationPasswordIncorrect"),
					AlertStyle = NSAlertStyle.Critical
				}.RunModal ();
				return;
			}

			Close();
		}

		/// <summary>
		/// Any way of closing, by a button or the title bar, ends the modal loop that ShowDialog
		/// started.
		/// </summary>
		[Export ("windowWillClose:")]
		public void WindowWillClose (NSNotification notification)
		{
			NSApplication.SharedApplication.StopModal();
		}

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            // Puts the keyboard focus on the password field as soon as the window loads.
            Window.MakeFirstResponder(passwordTextField);
            Tracking.Track_DialogOpened(this.GetType().Name);
        }
		public Results ShowDialog ()
		{
			// Blocks until StopModal is called from windowWillClose. OrderOut then makes sure the
			// window is hidden before Result is returned.
			NSApplication.SharedApplication.RunModalForWindow(Window);
			Window.OrderOut(this);

            return Result;
		}

        private void ReleaseDesignerOutlets()
        {
            if (encryptContentBox != null)
            {
                encryptContentBox.Dispose();
                encryptContentBox = null;
            }

            if (passwordLabel != null)
            {
                passwordLabel.Dispose();
                passwordLabel = null;
            }

            if (cautionLabel != null)
            {
                cautionLabel.Dispose();
                cautionLabel = null;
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
