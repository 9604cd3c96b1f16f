/*
 * Two modal AppKit dialogs and the table classes behind one of them.
 * ConfirmPasswordDialogController asks for a password a second time and raises its callback when
 * the entry matches exactly. PermissionsDialogController edits a list of team member emails, shown
 * through EmailsTableDataSource and EmailsTableDelegate, and hands back that list plus the state
 * of an only-assigned checkbox. Each controller loads its nib by name and wires its text and
 * buttons in AwakeFromNib. ShowDialog blocks in a hand-run modal session until WindowWillClose
 * clears the running flag, and the OkButtonActivated callbacks are invoked right after Close.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Foundation;
using AppKit;
using CoreGraphics;
using ObjCRuntime;
using Nevron.Nov.Text;
using SolroTro.Funks;
using VelvarioMac;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.VelvarioTracking;
using Mpp = ValdeTra.Mpp;

namespace Velvario.ProjectMac.Dialogs.RestrictProjectEditing
{
    /// <summary>
    /// Modal dialog that asks for a password again; the first entry comes in through the
    /// constructor, and the caller learns of a match through OkButtonActivated.
    /// </summary>
    [Register("ConfirmPasswordDialogController")]
    public class ConfirmPasswordDialogController : NSWindowController
    {
        /// <summary>
        /// Ok button was activated
        /// </summary>
        public Action OkButtonActivated;

        #region Private Variables
        /// <summary>
        /// Password to confirm
        /// </summary>
        private string _password;

        /// <summary>
        /// Modal session
        /// </summary>
        nint session;
        /// <summary>
        /// Set to true by ShowDialog and cleared by WindowWillClose; ShowDialog's loop keeps
        /// running while it is true.
        /// </summary>
        bool running = false;
        #endregion

        #region Constructors
        /// <summary>
        /// Used when the runtime wraps an existing native instance; _password is left null here.
        /// </summary>
        public ConfirmPasswordDialogController(NativeHandle handle) : base(handle)
        {
        }

        /// <summary>
        /// Used when the controller is unarchived from a coder; like the handle constructor, it
        /// does not set _password.
        /// </summary>
        [Export("initWithCoder:")]
        public ConfirmPasswordDialogController(NSCoder coder) : base(coder)
        {   
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="password">Password to confirm</param>
        public ConfirmPasswordDialogController(string password) : base("ConfirmPasswordDialog")
        {
            // The base constructor loads the nib named ConfirmPasswordDialog; the password is kept
            // only for the comparison in OkButton_Activated.
            _password = password;
        }
        #endregion

        #region Events
        public override void WindowDidLoad()
        {
            base.WindowDidLoad();

            // Reports the runtime type name, so a subclass would be tracked under its own name.
            Tracking.Track_DialogOpened(GetType().Name);
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            // Runs after base.AwakeFromNib, when the outlets used by both calls are connected.
            SetLanguage();
            SetActions();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Set Dialog actions
        /// </summary>
        private void SetActions() 
        {
            // Cancel only closes the window, so OkButtonActivated is not raised and the caller
            // gets no result.
            cancelButton.Activated += (sender, e) => Close();
            okButton.Activated += OkButton_Activated;
            helpButton.Activated += HelpButton_Activated;
        }

        /// <summary>
        /// Set Dialog language
        /// </summary>
        private void SetLanguage()
        {
            Window.Title = MyDocument.GetRibbonText("kProtectEditing_ConfirmPassword");
            helpButton.Title = MyDocument.GetRibbonText("kHelp");
            cancelButton.Title = MyDocument.GetRibbonText("kCancel");
            okButton.Title = MyDocument.GetRibbonText("kOK");
            cautionLabel.StringValue = AppDelegate.lang.ValueForKeyNewLine("kProtectEditing_CautionMessage");
            passwordLabel.StringValue = MyDocument.GetRibbonText("kProtectEditing_ReenterPassword");
        }

        /// <summary>
        /// OK button was activated
        /// </summary>
        private void OkButton_Activated(object sender, EventArgs e)
        {
            // Check passwords match
            if (_password != passwordInput.StringValue)
            {
                // On a mismatch a blocking alert is shown and the dialog stays open for another
                // try. The != test is an ordinal string comparison, so case and trailing spaces
                // count.
                var alert = new NSAlert
                {
                    MessageText = MyDocument.GetRibbonText("kProtectEditing_ConfirmationPasswordIncorrect")
                };
                alert.RunModal();
            }
            else
            {
                // Close comes first so WindowWillClose clears running; the callback still runs
                // within the current pass of ShowDialog's loop, which ends after the callback
                // returns.
                Close();
                OkButtonActivated?.Invoke();
            }
        }

        /// <summary>
        /// Help button was pressed
        /// </summary>
        private void HelpButton_Activated(object sender, EventArgs e)
        {
            // Opens the same external help page used by the other dialogs in these files.
            MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(KnownPages.TeamsComing));
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Show the dialog as a modal one
        /// </summary>
        public void ShowDialog()
        {
            // Blocks the caller until the window has closed, so code after ShowDialog can read the
            // dialog's outcome.
            Window.Center();

            running = true;

            session = NSApplication.SharedApplication.BeginModalSession(Window);

            int result = (int)NSRunResponse.Continues;

            // The loop ends only after WindowWillClose has set running to false and
            // RunModalSession has returned something other than Continues; either condition alone
            // keeps it going.
            while (running || result == (int)NSRunResponse.Continues)
            {
                result = (int)NSApplication.SharedApplication.RunModalSession(session);

                // Between session steps, the current run loop waits for the next input source in
                // the default mode, so the loop sleeps instead of spinning.
                NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
            }

            // Ends the session opened by BeginModalSession above, which returns the application to
            // normal event handling.
            NSApplication.SharedApplication.EndModalSession(session);
        }
        #endregion Public Methods

        #region Custom Methods
        /// <summary>
        /// Exported under the windowWillClose: selector, so it runs when the window closes, whether
        /// from Cancel, OK or the title bar. It clears running for ShowDialog's loop and calls
        /// StopModal.
        /// </summary>
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification) 
        {
            running = false;

            NSApplication.SharedApplication.StopModal();
        }
        #endregion

        #region Outlets
        [Outlet]
        private NSButton cancelButton { get; set; }

        [Outlet]
        private NSTextField cautionLabel { get; set; }

        [Outlet]
        private NSButton helpButton { get; set; }

        [Outlet]
        private NSButton okButton { get; set; }

        [Outlet]
        private NSSecureTextField passwordInput { get; set; }

        [Outlet]
        private NSTextField passwordLabel { get; set; }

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

            if (cautionLabel != null)
            {
                cautionLabel.Dispose();
                cautionLabel = null;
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
    /// Modal editor for a list of team member emails, used for protect-editing permissions when
    /// isForRestrict is true and for a field group otherwise; OK returns the list and the
    /// only-assigned checkbox state.
    /// </summary>
    [Register("PermissionsDialogController")]
    public class PermissionsDialogController : NSWindowController
    {
        /// <summary>
        /// Action to run when Ok button is pressed
        /// </summary>
        public Action <List<string>, bool> OkButtonActivated;

        #region Private Fields
        /// <summary>
        /// Team member emails already in use
        /// </summary>
        private List<string> _teamMemberEmails;

        /// <summary>
        /// Is it for restrict or field group dialog
        /// </summary>
        private readonly bool _isForRestrict;

        /// <summary>
        /// Field group for locking
        /// </summary>
        private readonly string _fieldGroup;

        /// <summary>
        /// Should we use the users that are assigned
        /// </summary>
        private readonly bool _onlyAssigned;

        /// <summary>
        /// Holds the type of the field being locked
        /// </summary>
        private readonly Mpp.ClassType _fieldGroupType;

        /// <summary>
        /// Modal session
        /// </summary>
        nint session;
        /// <summary>
        /// Same role as in ConfirmPasswordDialogController: set by ShowDialog, cleared by
        /// WindowWillClose.
        /// </summary>
        bool running = false;
        #endregion Private Fields

        #region Constructors
        public PermissionsDialogController(NativeHandle handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public PermissionsDialogController(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="teamMembersEmails">Team member emails already in use</param>
        /// <param name="isForRestrict">Is it for restrict or field group dialog</param>
        public PermissionsDialogController(List<string> teamMembersEmails, bool isForRestrict,
            string fieldGroup = null, bool onlyAssigned = false, 
            Mpp.ClassType fieldGroupType = Mpp.ClassType.__Unknown) : base("PermissionsDialog")
        {
            // A non-null list is kept by reference, not copied, so the Remove button changes the
            // caller's list in place, even if the dialog is then cancelled; null becomes an empty
            // list.
            _teamMemberEmails = teamMembersEmails ?? new List<string>();
            _isForRestrict = isForRestrict;
            // Null becomes empty, so the window title in SetLanguage can append it directly.
            _fieldGroup = fieldGroup ?? string.Empty;
            _onlyAssigned = onlyAssigned;
            // Only compared against __Resource, to decide whether the only-assigned checkbox is
            // hidden.
            _fieldGroupType = fieldGroupType;
        }
        #endregion Constructors

        #region Events
        public override void WindowDidLoad()
        {
            base.WindowDidLoad();

            Tracking.Track_DialogOpened(GetType().Name);
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            SetActions();
            SetLanguage();
            SetupTableView();
            SetUIAccesibility();
            // The initial checkbox state comes from the constructor and is read back in
            // OkButton_Activated.
            assignedCheckBox.State = _onlyAssigned ? NSCellStateValue.On : NSCellStateValue.Off;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Sets the accesibility values of the View controls
        /// </summary>
        private void SetUIAccesibility()
        {
            // SelectedRow is -1 when nothing is selected, so Remove stays disabled until a row is
            // chosen. This method runs again on every selection change and after each removal.
            removeButton.Enabled = emailsTableView.SelectedRow >= 0;
            // Hidden for the protect-editing variant and for resource field groups; a hidden
            // checkbox keeps the state set in AwakeFromNib, which is still passed to
            // OkButtonActivated.
            assignedCheckBox.Hidden = _isForRestrict || _fieldGroupType == Mpp.ClassType.__Resource;
        }

        /// <summary>
        /// Setup table view emails
        /// </summary>
        private void SetupTableView()
        {
            // The data source shares the _teamMemberEmails list object, so edits through
            // dataSource.Emails are edits to the field's list until AddButton_Activated reassigns
            // the field.
            var dataSource = new EmailsTableDataSource { Emails = _teamMemberEmails };
            emailsTableView.DataSource = dataSource;
            // The delegate reads cell text from the same data source and calls SetUIAccesibility
            // on each selection change; calling this method again replaces both objects.
            emailsTableView.Delegate = new EmailsTableDelegate(dataSource) { SelectionChanged = SetUIAccesibility };

            SetUIAccesibility();
        }

        /// <summary>
        /// Set Dialog actions
        /// </summary>
        private void SetActions()
        {
            cancelButton.Activated += (sender, e) => Close();
            removeButton.Activated += RemoveButton_Activated;
            addButton.Activated += AddButton_Activated;
            okButton.Activated += OkButton_Activated;
            helpButton.Activated += HelpButton_Activated;
        }

        /// <summary>
        /// Set Dialog language
        /// </summary>
        private void SetLanguage()
        {
            // No separator is added: with isForRestrict false and a field group named Cost, the
            // title is the localized prefix followed directly by Cost.
            Window.Title = MyDocument.GetRibbonText("kProtectEditing_PermissionsFor") + 
                (_isForRestrict ? MyDocument.GetRibbonText("kProtectEditing_ProtectEditing") : _fieldGroup);
            helpButton.Title = MyDocument.GetRibbonText("kHelp");
            cancelButton.Title = MyDocument.GetRibbonText("kCancel");
            okButton.Title = MyDocument.GetRibbonText("kOK");
            addButton.Title = MyDocument.GetRibbonText("kAgileAdd");
            removeButton.Title = MyDocument.GetRibbonText("kRemove");
            descriptionLabel.StringValue = _isForRestrict ?
                AppDelegate.lang.ValueForKeyNewLine("kProtectEditing_TeamMembersCanUnprotect")
                : MyDocument.GetRibbonText("kProtectEditing_TeamMembersCanEdit");
            assignedCheckBox.Title = MyDocument.GetRibbonText("kProtectEditing_OnlyAssignedEdit");

        }

        /// <summary>
        /// Remove button was selected
        /// </summary>
        private void RemoveButton_Activated(object sender, EventArgs e)
        {
            var dataSource = emailsTableView.DataSource as EmailsTableDataSource;
            // The table's data source is assumed to be an EmailsTableDataSource; the SelectedRow
            // test rules out the -1 of an empty selection.
            if (emailsTableView.SelectedRow >= 0 && dataSource.Emails.Any())
            {
                // Removes from the shared list, then reloads so the row count follows it; for
                // example, removing row 1 of a, b, c leaves a, c and two rows.
                dataSource.Emails.RemoveAt((int)emailsTableView.SelectedRow);
                emailsTableView.ReloadData();

                SetUIAccesibility();
            }
        }

        /// <summary>
        /// Add button was selected
        /// </summary>
        private void AddButton_Activated(object sender, EventArgs e)
        {
            // ToHashSet collapses duplicate emails in the set handed to the team dialog.
            var teamDialog = new Unify.Team.TeamDialog(false, _teamMemberEmails.ToHashSet(), true);

            teamDialog.OKButtonWasPressed += () =>
            {
                // Replaces the field with a new list built from the checked members, so from here
                // on the dialog no longer shares the list given to its constructor.
                _teamMemberEmails = teamDialog.GetCheckedTeamMembers().Select(t => t.Email).ToList();
                // A new data source is needed because the old one still points at the previous
                // list.
                SetupTableView();
                emailsTableView.ReloadData();
            };

            teamDialog.ShowDialog();
        }

        /// <summary>
        /// OK button was activated
        /// </summary>
        private void OkButton_Activated(object sender, EventArgs e)
        {
            // The callback gets the current list object, which is either the constructor's list or
            // the one built from the team dialog, along with the checkbox state.
            Close();
            OkButtonActivated?.Invoke(_teamMemberEmails, assignedCheckBox.State == NSCellStateValue.On);
        }

        /// <summary>
        /// Help button was pressed
        /// </summary>
        private void HelpButton_Activated(object sender, EventArgs e)
        {
            MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(KnownPages.TeamsComing));
        }
        #endregion Private Methods

        #region Public Methods
        /// <summary>
        /// Show the dialog as a modal one
        /// </summary>
        public void ShowDialog()
        {
            // Same blocking modal loop as in ConfirmPasswordDialogController.ShowDialog.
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
        /// <summary>
        /// Clears running so ShowDialog's loop can finish once the window closes.
        /// </summary>
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            running = false;

            NSApplication.SharedApplication.StopModal();
        }
        #endregion

        #region Outlets
        [Outlet]
        private NSButton addButton { get; set; }

        [Outlet]
        private NSButton assignedCheckBox { get; set; }

        [Outlet]
        private NSButton cancelButton { get; set; }

        [Outlet]
        private NSTextField descriptionLabel { get; set; }

        [Outlet]
        private NSTableView emailsTableView { get; set; }

        [Outlet]
        private NSButton helpButton { get; set; }

        [Outlet]
        private NSButton okButton { get; set; }

        [Outlet]
        private NSButton removeButton { get; set; }

        private void ReleaseDesignerOutlets()
        {
            if (addButton != null)
            {
                addButton.Dispose();
                addButton = null;
            }

            if (assignedCheckBox != null)
            {
                assignedCheckBox.Dispose();
                assignedCheckBox = null;
            }

            if (cancelButton != null)
            {
                cancelButton.Dispose();
                cancelButton = null;
            }

            if (descriptionLabel != null)
            {
                descriptionLabel.Dispose();
                descriptionLabel = null;
            }

            if (helpButton != null)
            {
                helpButton.Dispose();
                helpButton = null;
            }

            if (okButton != null)
            {
                okButton.Dispose();
                okButton = null;
            }

            if (removeButton != null)
            {
                removeButton.Dispose();
                removeButton = null;
            }

            if (emailsTableView != null)
            {
                emailsTableView.Dispose();
                emailsTableView = null;
            }
        }
        #endregion
    }

    /// <summary>
    /// Data Source for the <see cref="NSTableViewDataSource"/>
    /// </summary>
    public class EmailsTableDataSource : NSTableViewDataSource
    {
        /// <summary>
        /// Emails in the table
        /// </summary>
        public List<string> Emails = new List<string>();

        #region Public Methods
        /// <summary>
        /// Returns the element count
        /// </summary>
        /// <param name="tableView">TableView in use</param>
        /// <returns>Number of elements in the table</returns>
        public override nint GetRowCount(NSTableView tableView)
        {
            // The row count is read straight from the list, so any change to Emails needs a
            // ReloadData before the table reflects it.
            return Emails.Count;
        }
        #endregion
    }

    /// <summary>
    /// Delegate for the <see cref="EmailsTableDataSource"/>
    /// </summary>
    public class EmailsTableDelegate : NSTableViewDelegate
    {
        #region Private Constants
        /// <summary>
        /// Identifier for the cell
        /// </summary>
        private const string CellIdentifier = "ProdCell";
        #endregion

        /// <summary>
        /// Data source in use
        /// </summary>
        private EmailsTableDataSource DataSource;

        /// <summary>
        /// Raised when the table selection changes
        /// </summary>
        public Action SelectionChanged;

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="datasource">Data source to use</param>
        public EmailsTableDelegate(EmailsTableDataSource datasource)
        {
            // Should be the same instance as the table's DataSource, since cells are read from it
            // by row index.
            DataSource = datasource;
        }
        #endregion Constructor

        #region Public Methods
        /// <summary>
        /// Get the View from the tableView
        /// </summary>
        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            // MakeView returns a reusable view with this identifier, or null when there is none;
            // the result is cast to NSTextField, and every column shows the same email text.
            var view = (NSTextField)tableView.MakeView(CellIdentifier, this);
            if (view == null)
            {
                // Built as a borderless, non-editable label with a clear background; it stays
                // selectable so its text can be selected.
                view = new NSTextField();
                view.Identifier = CellIdentifier;
                view.BackgroundColor = NSColor.Clear;
                view.Bordered = false;
                view.Selectable = true;
                view.Editable = false;
            }

            // Set the text to the row value
            view.StringValue = DataSource.Emails[(int)row];

            return view;
        }

        /// <summary>
        /// Selection of the table changed
        /// </summary>
        public override void SelectionDidChange(NSNotification notification)
        {
            // The controller points this at SetUIAccesibility, so the Remove button follows the
            // selection.
            SelectionChanged?.Invoke();
        }
        #endregion Public Methods
    }

}
