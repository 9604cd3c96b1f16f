/*
 * Asks for confirmation or a password, then removes edit protection from the project. On load it
 * asks the restriction manager whether the signed-in user's email may unprotect the project; if
 * so, only a yes/no confirmation is shown, otherwise a password field. OK unprotects by email or
 * by password, reports a rejected password in an alert, and closes either way. ShowDialog keeps a
 * modal session running until WindowWillClose ends it.
 */
using System;
using AppKit;
using Foundation;
using ValdeTra.Mpp;
using ValdeTra.support.RestrictProjectEditing;
using SolroTro;
using ValdeTra.src.support;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.VelvarioTracking;
using ValdeTra;

namespace Velvario.ProjectMac.Dialogs.RestrictProjectEditing
{
	[Register ("UnprotectEditingDialogController")]
	public partial class UnprotectEditingDialogController : NSWindowController
	{
        /// <summary>
        /// The project whose restriction manager is queried and then unprotected.
        /// </summary>
        private MPPFile _mppfile;
        private nint session;
        private bool running;

        #region Constructors

        // Called when created from unmanaged code
        public UnprotectEditingDialogController (ObjCRuntime.NativeHandle handle) : base (handle)
		{
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public UnprotectEditingDialogController (NSCoder coder) : base (coder)
		{
		}
		
		// Call to load from the XIB/NIB file
		public UnprotectEditingDialogController (MPPFile mppfile) : base ("UnprotectEditingDialog")
		{
            _mppfile = mppfile;
		}

        #endregion

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            ValdeTra.src.support.Tracking.Tracking.Track_DialogOpened(this.GetType().Name);

            HTrack.TrackEvent(HTrack.Events.HPM_ProtectEditing_UnprotectDialog);
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            // True when the current user's email alone is enough to unprotect, making the password
            // unnecessary.
            var hidePasswordInput = _mppfile.RestrictionManager.CanUnprotectProject(UPSHelper.Instance.Email);

            SetUIElements(hidePasswordInput);
            SetLanguage(hidePasswordInput);
            SetActions();
        }

        private void SetActions()
        {
            cancelButton.Activated += (sender, e) => { Close(); };
            okButton.Activated += OkButton_Activated;
            helpButton.Activated += HelpButton_Activated;
        }

        private void SetUIElements(bool hidePasswordInput)
        {
            // Only one mode is visible: either the confirmation text without the password
            // controls, or the password controls without the confirmation.
            confirmationLabel.Hidden = !hidePasswordInput;

            passwordInput.Hidden = hidePasswordInput;
            passwordLabel.Hidden = hidePasswordInput;
        }

        private void SetLanguage(bool hidePasswordInput)
        {
            Window.Title = MyDocument.GetRibbonText("kProtectEditing_UnprotectProject");

            helpButton.Title = MyDocument.GetRibbonText("kHelp");
            // In confirmation mode the buttons read No and Yes to answer the question; otherwise
            // they read Cancel and OK.
            cancelButton.Title = hidePasswordInput ? MyDocument.GetRibbonText("kBool_no") : MyDocument.GetRibbonText("kCancel");
            okButton.Title = hidePasswordInput ? MyDocument.GetRibbonText("kBool_yes") : MyDocument.GetRibbonText("kOK");

            confirmationLabel.StringValue = MyDocument.GetRibbonText("kProtectEditing_UnprotectProjectConfirmation");
            passwordLabel.StringValue = MyDocument.GetRibbonText("kProtectEditing_PasswordToUnprotect");
        }
		
        private void OkButton_Activated(object sender, EventArgs e)
        {
            // The field's hidden state records the mode chosen in AwakeFromNib.
            if (passwordInput.Hidden)
            {
                // The email path ignores the result and records no tracking events.
                _mppfile.RestrictionManager.UnprotectProject(null, UPSHelper.Instance.Email);
            }
            else
            {
                // The password path passes no email, so only the entered password decides;
                // tracking fires only on success.
                if (_mppfile.RestrictionManager.UnprotectProject(passwordInput.StringValue, null))
                {
                    HTrack.TrackEvent(HTrack.Events.HPM_ProtectEditing_UnprotectEditing);
                    ValdeTra.src.support.Tracking.Tracking.Track_ProjectRestrictions(ValdeTra.src.support.Tracking.Tracking.TrackedEvents.UnprotectProject);
                }
                else
                {
                    var alert = new AppKit.NSAlert() { MessageText = MyDocument.GetRibbonText("kProtectEditing_PasswordIncorrect"), };
                    alert.RunModal();
                }
            }

            // The dialog closes after either outcome, including a rejected password, so another
            // attempt means reopening it.
            Close();
        }

        private void HelpButton_Activated(object sender, EventArgs e)
        {
            MacUtils.OpenUrl(SolroTro.Funks.ExternalFunkLinkBuilder.GetLink(ValdeTra.src.support.ExternalFunkLinks.ProjectOnlineDocs));
        }

        public void ShowDialog()
        {
            Window.Center();

            running = true;
            session = NSApplication.SharedApplication.BeginModalSession(Window);
            int response = (int)NSRunResponse.Continues;
            // Loops until WindowWillClose clears running and the session stops reporting
            // Continues.
            while (running || response == (int)NSRunResponse.Continues)
            {
                response = (int)NSApplication.SharedApplication.RunModalSession(session);
                NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
            }

            NSApplication.SharedApplication.EndModalSession(session);
        }

        [Export("windowWillClose:")]
        public void WindowWillClose(Foundation.NSNotification notification)
        {
            // Runs however the window closes, ending the modal loop in ShowDialog.
            running = false;
            NSApplication.SharedApplication.StopModal();
        }
    }
}
