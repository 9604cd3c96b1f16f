/*
 * Runs a modal dialog that creates or edits a group of protected fields. A group has a title, a
 * task or resource type, the IDs of its fields, a password, and the team members allowed to edit
 * it. The constructor takes the project file and an optional existing group, and AwakeFromNib
 * fills the controls from that group. The add, remove and type handlers move column names between
 * two table views and keep the list of field IDs in step. OK checks the input and asks for the
 * password again unless an edited group keeps its old one; only then does it build a fresh model
 * and pass it to OkButtonActivated, while NewFieldsTableViewDataSource serves each table view a
 * plain list of names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using AppKit;
using ObjCRuntime;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using SolroTro.Funks;

namespace Velvario.ProjectMac.Dialogs.RestrictProjectEditing.AllowEditFields
{
    [Register("NewFieldDialogController")]
    public class NewFieldDialogController : NSWindowController
    {
        #region Private Variables
        /// <summary>
        /// Task or resource; decides which of the project file's column sets the lists are built
        /// from.
        /// </summary>
        private ClassType _classType;
        /// <summary>
        /// IDs of the fields in the group: first in the model's order, then in the order they were
        /// added; the table view shows names instead.
        /// </summary>
        private List<int> _selectedFields = new List<int>();
        private readonly MPPFile _mppFile;
        private List<String> _selectedTeamMembers = new List<string>();
        private bool _editOnlyAssignedTask = false;
        private bool _isForModify;
        /// <summary>
        /// Starts as the group passed in (or an empty one) and is replaced by a freshly built model
        /// on OK.
        /// </summary>
        private ValdeTra.support.RestrictProjectEditing.Model.FieldGroupModel _newModel;
        #endregion

        #region Public Variables
        /// <summary>
        /// Receives the built model on OK, after any password confirmation; it is not called on
        /// Cancel or when validation fails.
        /// </summary>
        public System.Action<ValdeTra.support.RestrictProjectEditing.Model.FieldGroupModel> OkButtonActivated;
        #endregion

        #region Constructors
        public NewFieldDialogController(NativeHandle handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public NewFieldDialogController(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// A null model means a new group: an empty model is used and the window title says new
        /// rather than modify.
        /// </summary>
        public NewFieldDialogController(MPPFile mppFile, ValdeTra.support.RestrictProjectEditing.Model.FieldGroupModel model = null) : base("NewFieldDialog")
        {
            _mppFile = mppFile;
            // InitFields takes copies of the model's lists, so adding or removing fields or team
            // members changes the model only on OK.
            _newModel = model ?? new ValdeTra.support.RestrictProjectEditing.Model.FieldGroupModel();
            _selectedTeamMembers = _newModel.AccessDataModel.TeamMemberEmails;
            _editOnlyAssignedTask = _newModel.EditOnlyAssignedTask;
            _isForModify = model != null;
        }
        #endregion

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            Tracking.Track_DialogOpened(GetType().Name);
        }

        #region AwakeFromNib
        /// <summary>
        /// Order matters. The type is set before SetLanguage, which picks the all-fields label from
        /// it. InitFields fills the field IDs before InitListBoxes reads them. Handlers are
        /// attached only after the combo box selection is made.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            InitClassTypes(_newModel.Type);
            SetLanguage();
            InitFields();
            InitListBoxes();
            SetActions();
            SetUISpecifics();
        }
        #endregion
        #region SetUISpecifics
        /// <summary>
        /// In the enterprise build the permissions controls are hidden. The window keeps its width
        /// and origin but loses height equal to the difference between the Bottom values of the
        /// password field's and the permissions button's frames: for example, values of 120 and 80
        /// on a 300-point window leave it 260 high.
        /// </summary>
        public void SetUISpecifics()
        {
            if (AppDelegate.Enterprise)
            {
                this.permissionsButton.Hidden = true;
                this.permissionsLabel.Hidden = true;
                CoreGraphics.CGRect newFrame = this.Window.Frame;
                newFrame.Size = new CoreGraphics.CGSize(this.Window.Frame.Width, this.Window.Frame.Height - (this.passwordInput.Frame.Bottom - this.permissionsButton.Frame.Bottom));
                this.Window.SetFrame(newFrame, true);
            }

        }

        #endregion

        #region Private Methods
        void InitFields()
        {
            // Repeats the constructor's assignments so that the values the controls show come from
            // the model as it is when the nib wakes; the lists are copies, edited until OK.
            _selectedTeamMembers = _newModel.AccessDataModel.TeamMemberEmails.ToList();
            _editOnlyAssignedTask = _newModel.EditOnlyAssignedTask;
            _selectedFields = _newModel.FieldList.ToList();

            titleInput.StringValue = _newModel.GroupName ?? "";
            passwordInput.StringValue = _newModel.AccessDataModel.Password ?? "";
        }
        /// <summary>
        /// Item 0 is tasks and item 1 is resources; only the resource type selects index 1, and any
        /// other type shows the tasks item.
        /// </summary>
        void InitClassTypes(ClassType classType)
        {
            _classType = classType;

            var comobBoxItems = new List<string>();
            comobBoxItems.Add(MyDocument.GetRibbonText("kFRM_ReportDefinition_ClassTypeTasks"));
            comobBoxItems.Add(MyDocument.GetRibbonText("kFRM_ReportDefinition_ClassTypeResources"));
            typeComboBox.items = comobBoxItems;
            typeComboBox.SelectItem(_classType == ClassType.Resource ? 1 : 0);
        }

        /// <summary>
        /// Lists the columns of the current type whose IDs are not selected as available, in the
        /// project file's column order, and lists the selected ones in the order of the stored IDs.
        /// First throws if a stored ID has no column of the current type, which is why a type
        /// change clears the IDs first. Both table views then get new data sources over the fresh
        /// lists.
        /// </summary>
        void InitListBoxes()
        {
            var allFields = new List<string>();
            var selectedFields = new List<string>();
            ColumnTitle[] listedColumns = _classType == ClassType.Resource ? _mppFile.ColumnsResourceTitle : _mppFile.ColumnsTaskTitle;

            foreach (var value in listedColumns)
            {
                if (!_selectedFields.Contains(value.ID))
                {
                    allFields.Add(value.Name);
                }
            }

            foreach (var fieldId in _selectedFields)
            {
                selectedFields.Add(listedColumns.First(col => col.ID == fieldId).Name);
            }

            allFieldsTableView.DataSource = new NewFieldsTableViewDataSource(allFields);
            selectedFieldsTableView.DataSource = new NewFieldsTableViewDataSource(selectedFields);
        }

        #region Event handler

        /// <summary>
        /// Cancel closes without building a model or calling OkButtonActivated.
        /// </summary>
        void SetActions()
        {
            cancelButton.Activated += delegate { Close(); };
            typeComboBox.SelectionChanged += TypeComboBox_SelectionChanged;
            permissionsButton.Activated += PermissionsButton_Activated;
            helpButton.Activated += HelpButton_Activated;
            okButton.Activated += OkButton_Activated;
            addFieldButton.Activated += AddFieldButton_Activated;
            removeFieldButton.Activated += RemoveFieldButton_Activated;
        }

        /// <summary>
        /// The window title depends on whether an existing group is being modified; the all-fields
        /// label follows the current type and is set again whenever the type changes.
        /// </summary>
        void SetLanguage()
        {
            Window.Title = _isForModify ? MyDocument.GetRibbonText("kProtectEditing_ModifyFields") : MyDocument.GetRibbonText("kProtectEditing_NewFields");
            helpButton.Title = MyDocument.GetRibbonText("kHelp");
            cancelButton.Title = MyDocument.GetRibbonText("kCancel");
            okButton.Title = MyDocument.GetRibbonText("kOK");
            titleLabel.StringValue = MyDocument.GetRibbonText("kFRMProperties_Title");
            typeLabel.StringValue = MyDocument.GetRibbonText("kBars_Type");
            listOfFieldsLabel.StringValue = MyDocument.GetRibbonText("kProtectEditing_ListOfFields");
            allFieldsLabel.StringValue = _classType == ClassType.Resource ? MyDocument.GetRibbonText("kProtectEditing_AllResource") : MyDocument.GetRibbonText("kProtectEditing_AllTask");
            permissionsButton.Title = MyDocument.GetRibbonText("kProtectEditing_Permissions");
            permissionsLabel.StringValue = MyDocument.GetRibbonText("kProtectEditing_WhoMayEdit");
            passwordLabel.StringValue = AppDelegate.lang.ValueForKeyNewLine("kProtectEditing_FieldsPassword");
        }

        /// <summary>
        /// Copies the dialog state into a new model only once OK has been accepted, so the group
        /// given to the dialog is left alone until the caller puts the new one in its place.
        /// </summary>
        void UpdateNewModel()
        {
            _newModel = new ValdeTra.support.RestrictProjectEditing.Model.FieldGroupModel();
            _newModel.GroupName = titleInput.StringValue;
            _newModel.Type = _classType;
            _newModel.FieldList = _selectedFields;
            _newModel.AccessDataModel = new ValdeTra.support.RestrictProjectEditing.Model.AccessDataModel()
            {
                Password = passwordInput.StringValue,
                TeamMemberEmails = _selectedTeamMembers
            };
            _newModel.EditOnlyAssignedTask = _editOnlyAssignedTask;
        }

        /// <summary>
        /// Does nothing when no row is selected. The selected name is matched back to its column by
        /// name among the columns of the current type, so the first column with that name wins. The
        /// name returns to the available list, which is then sorted, so after a removal that list
        /// is alphabetical rather than in column order; the name and its ID leave the selected
        /// side.
        /// </summary>
        void RemoveFieldButton_Activated(object sender, EventArgs e)
        {
            if (selectedFieldsTableView.SelectedRow < 0) { return; }

            var all = ((NewFieldsTableViewDataSource)allFieldsTableView.DataSource).Fields;
            var selectedFieldsList = ((NewFieldsTableViewDataSource)selectedFieldsTableView.DataSource).Fields;
            var selectedCols = _classType == ClassType.Resource ? _mppFile.ColumnsResourceTitle.ToList() : _mppFile.ColumnsTaskTitle.ToList();
            var col = selectedCols.First(c => c.Name == selectedFieldsList[(int)selectedFieldsTableView.SelectedRow]);
            var colIndex = selectedCols.IndexOf(col);

            all.Add(col.Name);
            all = all.OrderBy(colName => colName).ToList();

            selectedFieldsList.Remove(col.Name);
            _selectedFields.Remove(col.ID);

            allFieldsTableView.DataSource = new NewFieldsTableViewDataSource(all);
            selectedFieldsTableView.DataSource = new NewFieldsTableViewDataSource(selectedFieldsList);
        }

        /// <summary>
        /// Mirror of removal: the name and ID join the selected side and the name leaves the
        /// available list. Only the shown names are sorted, while the ID list keeps adding order.
        /// For example, with Start selected, adding Duration shows Duration, Start while the IDs
        /// stay Start's then Duration's; removal matches by name, so the two orders need not agree.
        /// </summary>
        void AddFieldButton_Activated(object sender, EventArgs e)
        {
            if (allFieldsTableView.SelectedRow < 0) { return; }

            var allFieldsList = ((NewFieldsTableViewDataSource)allFieldsTableView.DataSource).Fields;
            var selectedFieldsList = ((NewFieldsTableViewDataSource)selectedFieldsTableView.DataSource).Fields;
            var allCols = _classType == ClassType.Resource ? _mppFile.ColumnsResourceTitle.ToList() : _mppFile.ColumnsTaskTitle.ToList();
            var col = allCols.First(c => c.Name == allFieldsList[(int)allFieldsTableView.SelectedRow]);
            var colIndex = allCols.IndexOf(col);

            selectedFieldsList.Add(col.Name);
            _selectedFields.Add(col.ID);
            selectedFieldsList = selectedFieldsList.OrderBy(colName => colName).ToList();

            allFieldsList.Remove(col.Name);

            allFieldsTableView.DataSource = new NewFieldsTableViewDataSource(allFieldsList);
            selectedFieldsTableView.DataSource = new NewFieldsTableViewDataSource(selectedFieldsList);
        }

        /// <summary>
        /// Checks in turn for a title, at least one shown field and a password; each failure shows
        /// an alert and leaves the dialog open.
        /// </summary>
        void OkButton_Activated(object sender, EventArgs e)
        {
            if (titleInput.StringValue.Length < 1)
            {
                new NSAlert { MessageText = MyDocument.GetRibbonText("kProtectEditing_RequiredGroupTitle") }.RunModal();
                return;
            }

            if (((NewFieldsTableViewDataSource)selectedFieldsTableView.DataSource).Fields.Count <= 0)
            {
                new NSAlert { MessageText = MyDocument.GetRibbonText("kProtectEditing_RequiredField") }.RunModal();
                return;
            }

            if (passwordInput.StringValue.Length < 1)
            {
                new NSAlert { MessageText = MyDocument.GetRibbonText("kProtectEditing_RequiredPassword") }.RunModal();
                return;
            }

            // An edited group whose password is unchanged skips confirmation. The comparison must
            // run before UpdateNewModel, which replaces _newModel and its password.
            if (_isForModify && passwordInput.StringValue == _newModel.AccessDataModel.Password)
            {
                this.UpdateNewModel();
                this.OkButtonActivated?.Invoke(_newModel);
                this.Close();
                return;
            }
            // Otherwise the password is confirmed in a second dialog. Only its OK builds and hands
            // over the model and closes this one, so cancelling it leaves this dialog open with
            // its input.
            var confirmDialog = new ConfirmPasswordDialogController(this.passwordInput.StringValue);
            confirmDialog.OkButtonActivated = () =>
            {
                this.UpdateNewModel();
                this.OkButtonActivated?.Invoke(_newModel);
                this.Close();
            };
            confirmDialog.ShowDialog();
        }

        void HelpButton_Activated(object sender, EventArgs e)
        {
            MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(ExternalFunkLinkBuilder.ExternalFunkLinkPath.RPE_new_document));
        }

        /// <summary>
        /// The chosen members and the edit-only-assigned flag are kept in fields here and reach a
        /// model only when OK builds one.
        /// </summary>
        void PermissionsButton_Activated(object sender, EventArgs e)
        {
            var permissionsDialog = new PermissionsDialogController(_selectedTeamMembers, false, titleInput.StringValue, _editOnlyAssignedTask, _classType);
            permissionsDialog.OkButtonActivated = (teamMemberEmails, onlyAssignedCheck) =>
            {
                _selectedTeamMembers = teamMemberEmails;
                _editOnlyAssignedTask = onlyAssignedCheck;
            };
            permissionsDialog.ShowDialog();
        }

        /// <summary>
        /// Index 0 means tasks and 1 means resources. The selected IDs are cleared only when the
        /// type really changes, since they belong to the other type's columns; choosing the same
        /// type keeps them. Any other index leaves the type as it was but still refreshes the label
        /// and both lists.
        /// </summary>
        void TypeComboBox_SelectionChanged(object sender, EventArgs e)
        {
            if (typeComboBox.SelectedIndex == 0)
            {
                if (_classType == ClassType.Resource)
                {
                    _selectedFields.Clear();
                }
                _classType = ClassType.Task;
            }
            else if (typeComboBox.SelectedIndex == 1)
            {
                if (_classType == ClassType.Task)
                {
                    _selectedFields.Clear();
                }
                _classType = ClassType.Resource;
            }
            allFieldsLabel.StringValue = _classType == ClassType.Resource ? MyDocument.GetRibbonText("kProtectEditing_AllResource") : MyDocument.GetRibbonText("kProtectEditing_AllTask");
            InitListBoxes();
        }
        #endregion
        #endregion

        #region Modal Dialog Code 
        private nint session;
        private bool running;

        /// <summary>
        /// Centers the window and runs a modal session until windowWillClose clears running and the
        /// session stops answering Continues; returns only after the session is ended.
        /// </summary>
        public void ShowDialog()
        {
            Window.Center();
            running = true;
            session = NSApplication.SharedApplication.BeginModalSession(Window);

            var result = NSRunResponse.Continues;

            while (running || result == NSRunResponse.Continues)
            {
                // idle processing
                result = (NSRunResponse)(long)NSApplication.SharedApplication.RunModalSession(session);
                NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
            }

            NSApplication.SharedApplication.EndModalSession(session);
        }

        /// <summary>
        /// Runs however the window is closed, ending the loop in ShowDialog and stopping the modal
        /// run.
        /// </summary>
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            running = false;
            NSApplication.SharedApplication.StopModal();
        }

        #endregion
        #region Designer generated code ////////////////////////////////////////////////////////////////////////////////// 
#pragma warning disable 0169
#pragma warning disable 0649

        [Outlet]
        AppKit.NSButton addFieldButton { get; set; }

        [Outlet]
        AppKit.NSTextField allFieldsLabel { get; set; }

        [Outlet]
        AppKit.NSTableView allFieldsTableView { get; set; }

        [Outlet]
        AppKit.NSButton cancelButton { get; set; }

        [Outlet]
        AppKit.NSButton helpButton { get; set; }

        [Outlet]
        AppKit.NSTextField listOfFieldsLabel { get; set; }

        [Outlet]
        AppKit.NSButton okButton { get; set; }

        [Outlet]
        AppKit.NSSecureTextField passwordInput { get; set; }

        [Outlet]
        AppKit.NSTextField passwordLabel { get; set; }

        [Outlet]
        AppKit.NSButton permissionsButton { get; set; }

        [Outlet]
        AppKit.NSTextField permissionsLabel { get; set; }

        [Outlet]
        AppKit.NSButton removeFieldButton { get; set; }

        [Outlet]
        AppKit.NSTableView selectedFieldsTableView { get; set; }

        [Outlet]
        AppKit.NSTextField titleInput { get; set; }

        [Outlet]
        AppKit.NSTextField titleLabel { get; set; }

        [Outlet]
        Velvario.ProjectMac.StrictComboBox typeComboBox { get; set; }

        [Outlet]
        AppKit.NSTextField typeLabel { get; set; }

        /// <summary>
        /// Disposes each outlet and sets it to null, skipping any that are already null.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (addFieldButton != null)
            {
                addFieldButton.Dispose();
                addFieldButton = null;
            }

            if (allFieldsLabel != null)
            {
                allFieldsLabel.Dispose();
                allFieldsLabel = null;
            }

            if (allFieldsTableView != null)
            {
                allFieldsTableView.Dispose();
                allFieldsTableView = null;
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

            if (listOfFieldsLabel != null)
            {
                listOfFieldsLabel.Dispose();
                listOfFieldsLabel = null;
            }

            if (okButton != null)
            {
                okButton.Dispose();
                okButton = null;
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

            if (permissionsButton != null)
            {
                permissionsButton.Dispose();
                permissionsButton = null;
            }

            if (permissionsLabel != null)
            {
                permissionsLabel.Dispose();
                permissionsLabel = null;
            }

            if (removeFieldButton != null)
            {
                removeFieldButton.Dispose();
                removeFieldButton = null;
            }

            if (titleInput != null)
            {
                titleInput.Dispose();
                titleInput = null;
            }

            if (titleLabel != null)
            {
                titleLabel.Dispose();
                titleLabel = null;
            }

            if (typeComboBox != null)
            {
                typeComboBox.Dispose();
                typeComboBox = null;
            }

            if (typeLabel != null)
            {
                typeLabel.Dispose();
                typeLabel = null;
            }

            if (selectedFieldsTableView != null)
            {
                selectedFieldsTableView.Dispose();
                selectedFieldsTableView = null;
            }
        }

#pragma warning restore 0169
#pragma warning restore 0649
        #endregion 
    }

    /// <summary>
    /// Serves a table view a list of names: one row per entry, and each row's value is the name
    /// whatever the column. The controller reads Fields back and edits it in place before building
    /// new data sources.
    /// </summary>
    public class NewFieldsTableViewDataSource : NSTableViewDataSource
    {
        public List<string> Fields = new List<string>();

        public NewFieldsTableViewDataSource(List<string> fields)
        {
            Fields = fields;
        }

        public override nint GetRowCount(NSTableView tableView)
        {
            return Fields.Count;
        }

        public override NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            return new NSString(Fields[(int)row]);
        }
    }
}
