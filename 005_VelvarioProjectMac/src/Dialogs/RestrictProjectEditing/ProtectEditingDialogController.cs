/*
 * Dialogs for protecting a project with a password and for unlocking a single locked field.
 * ProtectEditingDialogController reads a password and has ConfirmPasswordDialogController ask for
 * it again. It can also edit the allowed team member emails through PermissionsDialogController.
 * On a match it calls the restriction manager's ProtectProject with those emails and the password.
 * UnlockFieldDialogController hands a password to the manager's resource or task unlock call and
 * leaves the outcome in public flags for the caller to read after ShowDialog returns. Both block
 * in the same hand-run modal session loop, which ends when WindowWillClose clears the running
 * flag.
 */
using System;
using System.Collections.Generic;

using Foundation;
using AppKit;
using CoreGraphics;
using ObjCRuntime;
using Nevron.Nov.Text;
using SolroTro.Funks;
using ValdeTra.Mpp;
using VelvarioMac;
using ValdeTra.support.RestrictProjectEditing.Model;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.VelvarioTracking;
using Mpp = ValdeTra.Mpp;

namespace Velvario.ProjectMac.Dialogs.RestrictProjectEditing
{
    /// <summary>
    /// Dialog that sets the project's edit-protection password and the team members listed in the
    /// access data passed to ProtectProject.
    /// </summary>
    [Register("ProtectEditingDialogController")]
    public class ProtectEditingDialogController : NSWindowController
    {
        #region Private Variables
        /// <summary>
        /// Reference to the active MPP File
        /// </summary>
        private MPPFile _mppfile;

        /// <summary>
        /// Team member emails in use
        /// </summary>
        private List<string> _teamMemberEmails;

        /// <summary>
        /// Modal session
        /// </summary>
        nint session;
        /// <summary>
        /// Set by ShowDialog and cleared by WindowWillClose; ShowDialog's loop waits on it.
        /// </summary>
        bool running = false;
        #endregion

        #region Constructors
        public ProtectEditingDialogController(NativeHandle handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public ProtectEditingDialogController(NSCoder coder) : base(coder)
        {   
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mppfile">Reference to the active MPP File</param>
        public ProtectEditingDialogController(MPPFile mppfile) : base("ProtectEditingDialog")
        {
            _mppfile = mppfile;
            // Holds the manager's own list object, not a copy, so removals made in the Permissions
            // dialog change the project's access data directly. After the Add path there, the
            // returned list is a new object.
            _teamMemberEmails = mppfile.RestrictionManager.ProjectAccessData.TeamMemberEmails;
        }
        #endregion

        #region Events
        public override void WindowDidLoad()
        {
            base.WindowDidLoad();

            Tracking.Track_DialogOpened(GetType().Name);
            // A second analytics event, sent in addition to the generic dialog-opened tracking.
            HTrack.TrackEvent(HTrack.Events.HPM_ProtectEditing_ProtectDialog);
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            SetLanguage();
            SetActions();
            SetUISpecifics();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Removes permissions for enterprise
        /// </summary>
        public void SetUISpecifics()
        {
            // In enterprise mode the permissions controls are hidden and the window shrinks by the
            // vertical gap between the password field and the permissions button. Example: Bottom
            // values of 140 and 60 on a 220-high window give 220 - (140 - 60) = 140. Only the size
            // changes; AppKit anchors the frame at its bottom-left origin, so the top edge moves
            // down.
            if (AppDelegate.Enterprise)
            {
                permissionsButton.Hidden = true;
                permissionsLabel.Hidden = true;

                var windowFrame = Window.Frame;
                windowFrame.Size = new CGSize(Window.Frame.Width, Window.Frame.Height - 
                    (passwordInput.Frame.Bottom - permissionsButton.Frame.Bottom));
                
                Window.SetFrame(windowFrame, true);
            }
        }

        /// <summary>
        /// Set Dialog actions
        /// </summary>
        private void SetActions() 
        {
            // Cancel closes without calling the restriction manager.
            cancelButton.Activated += (sender, e) => Close();
            okButton.Activated += OkButton_Activated;
            permissionsButton.Activated += PermissionsButton_Activated;
            helpButton.Activated += HelpButton_Activated;
        }

        /// <summary>
        /// Set Dialog language
        /// </summary>
        private void SetLanguage()
        {
            Window.Title = MyDocument.GetRibbonText("kProtectEditing_ProtectEditing");
            helpButton.Title = MyDocument.GetRibbonText("kHelp");
            cancelButton.Title = MyDocument.GetRibbonText("kCancel");
            okButton.Title = MyDocument.GetRibbonText("kOK");
            permissionsButton.Title = MyDocument.GetRibbonText("kProtectEditing_Permissions");
            permissionsLabel.StringValue = MyDocument.GetRibbonText("kProtectEditing_WhoMayUnprotect");
            passwordLabel.StringValue = MyDocument.GetRibbonText("kProtectEditing_PasswordToUnprotect");
        }

        /// <summary>
        /// OK button was activated
        /// </summary>
        private void OkButton_Activated(object sender, EventArgs e)
        {
            // An empty password is refused before confirmation, so the confirmation dialog opened
            // from here never compares against an empty string.
            if(passwordInput.StringValue == string.Empty)
            {
                var alert = new NSAlert
                {
                    MessageText = MyDocument.GetRibbonText("kProtectEditing_RequiredPassword")
                };
                alert.RunModal();
                return;
            }

            // ShowDialog blocks until the confirmation window closes, whether by a match, Cancel
            // or the title bar.
            new ConfirmPasswordDialogController(passwordInput.StringValue)
            {
                OkButtonActivated = () =>
                {
                    // Runs only when the two passwords match; this dialog is then closed too,
                    // once the confirmation's modal session has ended, while a mismatch or
                    // Cancel leaves it open.
                    _mppfile.RestrictionManager.ProtectProject(new AccessDataModel
                    {
                        TeamMemberEmails = _teamMemberEmails,
                        Password = passwordInput.StringValue
                    });

                    // These events are sent only after ProtectProject returns, inside the match
                    // callback.
                    Tracking.Track_ProjectRestrictions(Tracking.TrackedEvents.ProtectedProject);
                    HTrack.TrackEvent(HTrack.Events.HPM_ProtectEditing_ProtectEditing);
                }
            }.ShowDialog();
            // The outcome is read from the manager's state, not from the button that closed the
            // confirmation: if any restriction exists now, this dialog closes; otherwise it stays
            // open for another try.
            if (_mppfile.RestrictionManager.AreAnyRestriction)
                Close();
        }

        /// <summary>
        /// Permissions button was pressed
        /// </summary>
        private void PermissionsButton_Activated(object sender, EventArgs e)
        {
            // isForRestrict true gives the protect-editing title and hides the only-assigned
            // checkbox; the checkbox value is discarded in the callback below.
            new PermissionsDialogController(_teamMemberEmails, true)
            {
                // Keeps whatever list comes back, which may be a new one from the team dialog.
                // Cancel leaves the field unchanged, but removals already made on the shared list
                // remain.
                OkButtonActivated = (teamMemberEmails, onlyAssignedCheck) => _teamMemberEmails = teamMemberEmails
            }.ShowDialog();
        }

        /// <summary>
        /// Help button was pressed
        /// </summary>
        private void HelpButton_Activated(object sender, EventArgs e)
        {
            MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(KnownPages.TeamsComing));
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Show the dialog as a modal one
        /// </summary>
        public void ShowDialog()
        {
            // Blocks the caller in a manual modal session until WindowWillClose clears running and
            // the session stops reporting Continues.
            Window.Center();

            running = true;

            session = NSApplication.SharedApplication.BeginModalSession(Window);

            int result = (int)NSRunResponse.Continues;

            while (running || result == (int)NSRunResponse.Continues)
            {
                result = (int)NSApplication.SharedApplication.RunModalSession(session);

                NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
            }

            NSApplication.SharedApplication.EndModalSession(session);
        }
        #endregion Public Methods

        #region Custom Methods
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification) 
        {
            // Lets ShowDialog's loop finish once the window closes, however it was closed.
            running = false;

            NSApplication.SharedApplication.StopModal();
        }
        #endregion

        #region Outlets
        [Outlet]
        private NSButton cancelButton { get; set; }

        [Outlet]
        private NSButton helpButton { get; set; }

        [Outlet]
        private NSButton okButton { get; set; }

        [Outlet]
        private NSSecureTextField passwordInput { get; set; }

        [Outlet]
        private NSTextField passwordLabel { get; set; }

        [Outlet]
        private NSButton permissionsButton { get; set; }

        [Outlet]
        private NSTextField permissionsLabel { get; set; }

        private void ReleaseDesignerOutlets()
        {
            if (helpButton != null)
            {
                helpButton.Dispose();
                helpButton = null;
            }

            if (cancelButton != null)
            {
                cancelButton.Dispose();
                cancelButton = null;
            }

            if (okButton != null)
            {
                okButton.Dispose();
                okButton = null;
            }

            if (permissionsLabel != null)
            {
                permissionsLabel.Dispose();
                permissionsLabel = null;
            }

            if (permissionsButton != null)
            {
                permissionsButton.Dispose();
                permissionsButton = null;
            }

            if (passwordInput != null)
            {
                passwordInput.Dispose();
                passwordInput = null;
            }

            if (passwordLabel != null)
            {
                passwordLabel.Dispose();
                passwordLabel = null;
            }
        }
        #endregion
    }

    /// <summary>
    /// Dialog that tries to unlock one task or resource field with a password and reports the
    /// result through FieldUnlocked and OkPressed.
    /// </summary>
    [Register("UnlockFieldDialogController")]
    public class UnlockFieldDialogController : NSWindowController
    {
        #region Private Variables
        /// <summary>
        /// Reference to the active MPP File
        /// </summary>
        private MPPFile _mppFile;

        /// <summary>
        /// Type of the field that's being unlocked
        /// </summary>
        private Mpp.ClassType _fieldType;

        /// <summary>
        /// Id of the field to unlock
        /// </summary>
        private int _fieldId;

        /// <summary>
        /// Modal session
        /// </summary>
        nint session;
        /// <summary>
        /// Set by ShowDialog and cleared by WindowWillClose.
        /// </summary>
        bool running = false;
        #endregion

        #region Public Fields
        /// <summary>
        /// The field was unlocked with the used password
        /// </summary>
        public bool FieldUnlocked = false;

        /// <summary>
        /// The OK button was pressed
        /// </summary>
        public bool OkPressed = false;
        #endregion

        #region Constructors
        public UnlockFieldDialogController(NativeHandle handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public UnlockFieldDialogController(NSCoder coder) : base(coder)
        {   
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mppFile">Reference to the active MPP File</param>
        /// <param name="fieldType">Type of the field that's being unlocked</param>
        /// <param name="fieldId">Id of the field to unlock</param>
        public UnlockFieldDialogController(MPPFile mppFile, Mpp.ClassType fieldType, int fieldId) : base("UnlockFieldDialog")
        {
            _mppFile = mppFile;
            _fieldId = fieldId;
            // _fieldType only chooses between the resource and task unlock calls; any value other
            // than __Resource goes to the task call.
            _fieldType = fieldType;
        }
        #endregion

        #region Events
        public override void WindowDidLoad()
        {
            base.WindowDidLoad();

            Tracking.Track_DialogOpened(GetType().Name);
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            SetLanguage();
            // Draws the bundled image at 80 by 80 points by building a new NSImage from the loaded
            // image's CGImage; the loaded object is expected to be an NSImage.
            unlockImageView.Image = new NSImage((MacUtils.loadImageFromBundle("Images/unlockField.png") as NSImage).CGImage, new CGSize(80, 80));
            SetActions();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Set Dialog actions
        /// </summary>
        private void SetActions() 
        {
            cancelButton.Activated += (sender, e) => Close();
            okButton.Activated += OkButton_Activated;
            helpButton.Activated += HelpButton_Activated;
        }

        /// <summary>
        /// Set Dialog language
        /// </summary>
        private void SetLanguage()
        {
            Window.Title = MyDocument.GetRibbonText("kProtectEditing_UnlockField");
            helpButton.Title = MyDocument.GetRibbonText("kHelp");
            cancelButton.Title = MyDocument.GetRibbonText("kCancel");
            okButton.Title = MyDocument.GetRibbonText("kOK");
            descriptionLabel.StringValue = AppDelegate.lang.ValueForKeyNewLine("kProtectEditing_UnlockFieldMessage1");
            passwordLabel.StringValue = MyDocument.GetRibbonText("kProtectEditing_UnlockFieldMessage2");
        }

        /// <summary>
        /// OK button was activated
        /// </summary>
        private void OkButton_Activated(object sender, EventArgs e)
        {
            // The manager's return value becomes FieldUnlocked directly; for example, a wrong
            // password gives false.
            FieldUnlocked = _fieldType == Mpp.ClassType.__Resource ? _mppFile.RestrictionManager.UnlockResourceField(_fieldId, passwordInput.StringValue) : _mppFile.RestrictionManager.UnlockTaskField(_fieldId, passwordInput.StringValue);

            // Analytics are sent only for a successful unlock.
            if (FieldUnlocked)
            {
                HTrack.TrackEvent(HTrack.Events.HPM_ProtectEditing_UnlockField);
                Tracking.Track_ProjectRestrictions(Tracking.TrackedEvents.UnlockedField);
            }

            // OK always closes, even after a failed unlock. A caller can therefore tell a wrong
            // password (OkPressed true, FieldUnlocked false) from Cancel (both false).
            OkPressed = true;
            Close();
        }

        /// <summary>
        /// Help button was pressed
        /// </summary>
        private void HelpButton_Activated(object sender, EventArgs e)
        {
            MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(KnownPages.TeamsComing));
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Show the dialog as a modal one
        /// </summary>
        public void ShowDialog()
        {
            // Blocks until the window closes, so the caller reads FieldUnlocked and OkPressed
            // right after this returns.
            Window.Center();

            running = true;

            session = NSApplication.SharedApplication.BeginModalSession(Window);

            int result = (int)NSRunResponse.Continues;

            while (running || result == (int)NSRunResponse.Continues)
            {
                result = (int)NSApplication.SharedApplication.RunModalSession(session);

                NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
            }

            NSApplication.SharedApplication.EndModalSession(session);
        }
        #endregion Public Methods

        #region Custom Methods
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification) 
        {
            // Clears running so ShowDialog's loop can end, then calls StopModal.
            running = false;

            NSApplication.SharedApplication.StopModal();
        }
        #endregion

        #region Outlets
        [Outlet]
        private NSButton cancelButton { get; set; }

        [Outlet]
        private NSTextField descriptionLabel { get; set; }

        [Outlet]
        private NSButton helpButton { get; set; }

        [Outlet]
        private NSButton okButton { get; set; }

        [Outlet]
        private NSSecureTextField passwordInput { get; set; }

        [Outlet]
        private NSTextField passwordLabel { get; set; }

        [Outlet]
        private NSImageView unlockImageView { get; set; }

        private void ReleaseDesignerOutlets()
        {
            if (helpButton != null)
            {
                helpButton.Dispose();
                helpButton = null;
            }

            if (cancelButton != null)
            {
                cancelButton.Dispose();
                cancelButton = null;
            }

            if (okButton != null)
            {
                okButton.Dispose();
                okButton = null;
            }

            if (unlockImageView != null)
            {
                unlockImageView.Dispose();
                unlockImageView = null;
            }

            if (descriptionLabel != null)
            {
                descriptionLabel.Dispose();
                descriptionLabel = null;
            }

            if (passwordLabel != null)
            {
                passwordLabel.Dispose();
                passwordLabel = null;
            }

            if (passwordInput != null)
            {
                passwordInput.Dispose();
                passwordInput = null;
            }
        }
        #endregion
    }
}
