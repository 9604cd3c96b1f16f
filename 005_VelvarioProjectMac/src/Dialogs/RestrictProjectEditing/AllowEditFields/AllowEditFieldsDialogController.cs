/*
 * Lets the user edit the list of field groups that stay editable while the project is protected,
 * working on a copy of the file's group list until OK writes it back. The constructor copies the
 * groups into _allowModel, and SetupTableView hands that same list to FieldsTableDataSource, so
 * New, Modify, Delete and Permissions all change the working list through the data source.
 * FieldsTableDelegate fills each row, choosing the cell text by matching the column title against
 * the localized header strings. ShowDialog runs a modal session that lasts until the window
 * closes, and WindowWillClose ends it. OK assigns the working list back to the restriction
 * manager, while Cancel and Protect close without doing so.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;
using ValdeTra.Mpp;
using ValdeTra.support.RestrictProjectEditing.Model;
using SolroTro;
using ValdeTra.src.support;
using Velvario.ProjectMac.VelvarioTracking;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac.Dialogs.RestrictProjectEditing.AllowEditFields
{
    [Register("AllowEditFieldsDialogController")]
    public partial class AllowEditFieldsDialogController : NSWindowController
    {
        /// <summary>
        /// The project whose restriction manager supplies the field groups and receives them back
        /// on OK; child dialogs and the data source also use it for column lookups.
        /// </summary>
        private MPPFile _mppfile;
        /// <summary>
        /// Working copy of the allowed field groups, shared by reference with the table's data
        /// source, so edits made through the data source land here.
        /// </summary>
        private List<FieldGroupModel> _allowModel;
        /// <summary>
        /// Token from BeginModalSession, needed to run and end that same session in ShowDialog.
        /// </summary>
        private nint session;
        /// <summary>
        /// True while the modal loop should keep running; WindowWillClose clears it.
        /// </summary>
        private bool running;

        #region Constructors

        // Called when created from unmanaged code
        public AllowEditFieldsDialogController(ObjCRuntime.NativeHandle handle) : base (handle)
		{
		}
		
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public AllowEditFieldsDialogController(NSCoder coder) : base (coder)
		{
		}
		
		// Call to load from the XIB/NIB file
        public AllowEditFieldsDialogController(MPPFile mppfile) : base("AllowEditFieldsDialog")
		{
            _mppfile = mppfile;
            // ToList makes a new list, so adding, removing or replacing groups leaves the file's
            // list untouched until OK; the group objects themselves are the same instances.
            _allowModel = mppfile.RestrictionManager.AllowEditFieldGroups.ToList();
        }

        #endregion

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            Tracking.Track_DialogOpened(this.GetType().Name);

            HTrack.TrackEvent(HTrack.Events.HPM_ProtectEditing_AllowEditingDialog );
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            // Localized titles come first: the table headers set next must match the strings
            // FieldsTableDelegate compares column titles against, and SetTooltips at the end
            // measures the localized text.
            SetLanguage();
            SetupTableView();
            SetUIAccesibility();
            SetActions();
            SetUISpecifics();
            SetTooltips();
        }

        private void SetTooltips()
        {
            // When a control's preferred width differs from its laid-out width the text may not
            // fit, so its full text is also offered as a tooltip.
            if (protectButton.FittingSize.Width != protectButton.Frame.Width)
                protectButton.ToolTip = protectButton.Title;

            if (descriptionLabel.FittingSize.Width != descriptionLabel.Frame.Width)
                descriptionLabel.ToolTip = descriptionLabel.StringValue;
        }

        private void SetUISpecifics()
        {
            // When AppDelegate.Enterprise is set, the permissions controls are hidden and the
            // window is shortened by the gap between the bottom edges of the table and the
            // permissions button; e.g. a 400-point window with bottoms at 300 and 260 becomes 360
            // points high.
            if (AppDelegate.Enterprise)
            {
                permissionsButton.Hidden = true;
                permissionsLabel.Hidden = true;

				var frame = Window.Frame;
                frame.Size = new CoreGraphics.CGSize(Window.Frame.Width, Window.Frame.Height - (fieldsTableView.Frame.Bottom - permissionsButton.Frame.Bottom));
				Window.SetFrame(frame, true);
			}
        }

        private void SetUIAccesibility()
        {
            // Modify, Permissions and Delete act on the selected group, so they are enabled only
            // while SelectedRow is not -1; this runs again after every list change.
            modifyButton.Enabled = fieldsTableView.SelectedRow >=0;
            permissionsButton.Enabled = fieldsTableView.SelectedRow >= 0;
            deleteButton.Enabled = fieldsTableView.SelectedRow >= 0;
        }

        private void SetupTableView()
        {
            // The data source receives the controller's working list itself, not a copy.
            FieldsTableDataSource dataSource = new FieldsTableDataSource(_mppfile) { FieldGroups = _allowModel};
            fieldsTableView.TableColumns()[0].HeaderCell.Title = MyDocument.GetRibbonText("kFRMInsertColumn_Title");
            fieldsTableView.TableColumns()[1].HeaderCell.Title = MyDocument.GetRibbonText("kFRM_ChartDefinition_Fields");

            fieldsTableView.DataSource = dataSource;
            fieldsTableView.Delegate = new FieldsTableDelegate(dataSource);
            // Preselects the first group so the row buttons can start enabled when there is at
            // least one group.
            fieldsTableView.SelectRow(0, false);
            SetUIAccesibility();
        }

        private void SetActions()
        {
            // Cancel only closes; because nothing is written back to the file, the working list's
            // changes are dropped.
            cancelButton.Activated += (sender, e) => { Close(); };
            permissionsButton.Activated += PermissionsButton_Activated;
            deleteButton.Activated += DeleteButton_Activated;
            newButton.Activated += NewButton_Activated;
            modifyButton.Activated += ModifyButton_Activated;
            protectButton.Activated += ProtectButton_Activated;
            okButton.Activated += OkButton_Activated;
            helpButton.Activated += HelpButton_Activated;
        }
	
        private void SetLanguage()
        {
            Window.Title = MyDocument.GetRibbonText("kProtectEditing_AllowUsers");
            helpButton.Title = MyDocument.GetRibbonText("kHelp");
            cancelButton.Title = MyDocument.GetRibbonText("kCancel");
            okButton.Title = MyDocument.GetRibbonText("kOK");
            protectButton.Title = MyDocument.GetRibbonText("kProtectEditing_ProtectProject");
            newButton.Title = MyDocument.GetRibbonText("kFRMTableMore_New");
            modifyButton.Title = MyDocument.GetRibbonText("kProtectEditing_Modify");
            deleteButton.Title = MyDocument.GetRibbonText("kGlobalSettings_Delete");
            permissionsButton.Title = MyDocument.GetRibbonText("kProtectEditing_Permissions");
            permissionsLabel.StringValue = MyDocument.GetRibbonText("kProtectEditing_WhoMayEdit");
            descriptionLabel.StringValue = AppDelegate.lang.ValueForKeyNewLine("kProtectEditing_FieldsUnlocked");
        }

        private void PermissionsButton_Activated(object sender, EventArgs e)
        {
            var dataSource = fieldsTableView.DataSource as FieldsTableDataSource;
            // Checks for a selection and a non-empty list before indexing FieldGroups.
            if (fieldsTableView.SelectedRow >= 0 && dataSource.FieldGroups.Any())
            {
                var fieldGroup = dataSource.FieldGroups[(int)fieldsTableView.SelectedRow];

                // The child dialog gets a copy of the member email list, plus the group's name,
                // assigned-task flag and type.
                var dialog = new PermissionsDialogController(fieldGroup.AccessDataModel.TeamMemberEmails.ToList(), false, fieldGroup.GroupName, fieldGroup.EditOnlyAssignedTask, fieldGroup.Type);
                // The callback puts an edited copy of the group in the working list, so the file's
                // group object is left alone until OK.
                int row = (int)fieldsTableView.SelectedRow;
                dialog.OkButtonActivated = (List<string> teamMemberEmails, bool onlyAssignedCheck) =>
                    {
                        // The password and field list carry over from the original group; only the
                        // emails and the assigned-task flag come from the child dialog.
                        dataSource.FieldGroups[row] = new FieldGroupModel
                        {
                            GroupName = fieldGroup.GroupName,
                            Type = fieldGroup.Type,
                            FieldList = fieldGroup.FieldList,
                            AccessDataModel = new AccessDataModel { Password = fieldGroup.AccessDataModel.Password, TeamMemberEmails = teamMemberEmails },
                            EditOnlyAssignedTask = onlyAssignedCheck
                        };
                    };
                dialog.ShowDialog();
            }
        }

        private void NewButton_Activated(object sender, EventArgs e)
        {
            var dataSource = fieldsTableView.DataSource as FieldsTableDataSource;

            // A null model opens the field dialog for creating a new group.
            var newFieldDialog = new NewFieldDialogController(_mppfile, null);
            newFieldDialog.OkButtonActivated = (FieldGroupModel newFieldModel) =>
                {
                    // The new group is appended to the end of the working list, then the table is
                    // reloaded and the button states refreshed.
                    dataSource.FieldGroups.Add(newFieldModel);
                    fieldsTableView.ReloadData();
                    SetUIAccesibility();
                };
            newFieldDialog.ShowDialog();
        }

        private void ModifyButton_Activated(object sender, EventArgs e)
        {
            var dataSource = fieldsTableView.DataSource as FieldsTableDataSource;

            // Passes the selected group so the dialog starts from its current settings; the
            // callback replaces whichever entry is selected when it runs.
            var newFieldDialog = new NewFieldDialogController(_mppfile, dataSource.FieldGroups[(int)fieldsTableView.SelectedRow]);
            newFieldDialog.OkButtonActivated = (FieldGroupModel modifiedFieldModel) =>
                {
                    dataSource.FieldGroups[(int)fieldsTableView.SelectedRow] = modifiedFieldModel;
                    fieldsTableView.ReloadData();
                    SetUIAccesibility();
                };
            newFieldDialog.ShowDialog();
        }

        private void DeleteButton_Activated(object sender, EventArgs e)
        {
            var dataSource = fieldsTableView.DataSource as FieldsTableDataSource;

            // Checks for a selection and a non-empty list before indexing FieldGroups.
            if (fieldsTableView.SelectedRow >= 0 && dataSource.FieldGroups.Any())
            {
                // The alert text puts the selected group's name in place of the $NAME$
                // placeholder.
                var alert = new AppKit.NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    InformativeText = MyDocument.GetRibbonText("kFRMOrganizer_Delete_Msg").Replace("$NAME$", dataSource.FieldGroups[(int)fieldsTableView.SelectedRow].GroupName),
                    MessageText = AppDelegate.ApplicationName,
                };

                // No is added first and Yes second, so a Yes click returns
                // NSAlertButtonReturn.Second.
                alert.AddButton(MyDocument.GetRibbonText("kBool_no"));
                alert.AddButton(MyDocument.GetRibbonText("kBool_yes"));

                var response = alert.RunModal();
                if (response == (int)NSAlertButtonReturn.Second)
                {
                    // Removes the row that is still selected after the alert closes, then reloads
                    // the table and the button states.
                    dataSource.FieldGroups.RemoveAt((int)fieldsTableView.SelectedRow);
                    fieldsTableView.ReloadData();
                    SetUIAccesibility();
                }
            }
        }

        private void HelpButton_Activated(object sender, EventArgs e)
        {
            MacUtils.OpenUrl(SolroTro.Funks.ExternalFunkLinkBuilder.GetLink(ValdeTra.src.support.ExternalFunkLinks.ProjectOnlineDocs));
        }

        private void OkButton_Activated(object sender, EventArgs e)
        {
            // Writes the working list, with every addition, removal and replacement, to the
            // restriction manager before closing.
            _mppfile.RestrictionManager.AllowEditFieldGroups = _allowModel;
            Close();
        }

        private void ProtectButton_Activated(object sender, EventArgs e)
        {
            // Closes without writing the working list, so pending edits are dropped, then opens
            // the protect dialog for the same file.
            Close();
            var dialog = new ProtectEditingDialogController(_mppfile);
            dialog.ShowDialog();
        }

        public void ShowDialog()
        {
            Window.Center();

            running = true;
            // Runs a modal session by hand: each pass lets the session handle its events, then
            // waits on the current run loop until an input source fires.
            session = NSApplication.SharedApplication.BeginModalSession(Window);
            int response = (int)NSRunResponse.Continues;
            // The loop ends only after WindowWillClose clears running and the session no longer
            // reports Continues; OK, Cancel and Protect all reach that through Close.
            while (running || response == (int)NSRunResponse.Continues) 
            {
                response = (int)NSApplication.SharedApplication.RunModalSession(session);
                NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
            }

            // Ending the session returns control to the caller of ShowDialog, which stays blocked
            // until then.
            NSApplication.SharedApplication.EndModalSession(session);
        }

        [Export("windowWillClose:")]
        public void WindowWillClose(Foundation.NSNotification notification)
        {
            // Runs however the window closes: it clears the loop flag and calls StopModal so
            // RunModalSession stops returning Continues.
            running = false;
            NSApplication.SharedApplication.StopModal();
        }
    }

    /// <summary>
    /// Table data source over the working field group list; it also builds the comma-joined field
    /// names shown in the second column.
    /// </summary>
    public class FieldsTableDataSource : NSTableViewDataSource
    {
        private MPPFile _mppFile;
        /// <summary>
        /// Public so the controller can set it to its working list; every row index the dialog uses
        /// indexes this list.
        /// </summary>
        public List<FieldGroupModel> FieldGroups = new List<FieldGroupModel>();

        public FieldsTableDataSource(MPPFile mppFile) : base()
        {
            _mppFile = mppFile;
        }

        public override nint GetRowCount(NSTableView tableView)
        {
            // One row per field group.
            return FieldGroups.Count;
        }

        public string GetFieldsText(FieldGroupModel model)
        {
            var names = new System.Collections.ArrayList();
            foreach (var field in model.FieldList)
            {
                // Field IDs are resolved against the resource columns for resource groups and the
                // task columns otherwise; First throws if an ID has no matching column.
                if (model.Type == ClassType.RESOURCE)
                    names.Add(_mppFile.ColumnsResourceTitle.First(col => col.ID == field).Name);
                else
                    names.Add(_mppFile.ColumnsTaskTitle.First(col => col.ID == field).Name);
            }
            // Names are joined with a bare comma, e.g. IDs resolving to A and B give "A,B"; an
            // empty field list gives an empty string.
            return string.Join(",", names.ToArray());
        }
    }

    /// <summary>
    /// Supplies a read-only text cell for each row and column of the field group table.
    /// </summary>
    public class FieldsTableDelegate : NSTableViewDelegate
    {
        /// <summary>
        /// Reuse identifier that MakeView uses to find recycled cells.
        /// </summary>
        private const string CellIdentifier = "ProdCell";
        private FieldsTableDataSource DataSource;

        public FieldsTableDelegate(FieldsTableDataSource datasource) : base()
        {
            DataSource = datasource;
        }

        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            // This pattern allows you reuse existing views when they are no-longer in use.
            // If the returned view is null, you instance up a new view
            // If a non-null view is returned, you modify it enough to reflect the new data
            NSTextField view = (NSTextField)tableView.MakeView(CellIdentifier, this);
            if (view == null)
            {
                // New cells are borderless and transparent, selectable but not editable, and
                // tagged with the reuse identifier so MakeView can recycle them.
                view = new NSTextField();
                view.Identifier = CellIdentifier;
                view.BackgroundColor = NSColor.Clear;
                view.Bordered = false;
                view.Selectable = true;
                view.Editable = false;
            }

            // Setup view based on the column selected
            var  header1 = MyDocument.GetRibbonText("kFRMInsertColumn_Title");
            var  header2 = MyDocument.GetRibbonText("kFRM_ChartDefinition_Fields");
			// Columns are told apart by their localized header titles, which SetupTableView set
			// from the same keys; a column matching neither leaves the cell text as it was.
			if (tableColumn.Title == header1)
            {
                view.StringValue = DataSource.FieldGroups[(int)row].GroupName;
            }
            else if (tableColumn.Title == header2)
            {
                view.StringValue = DataSource.GetFieldsText(DataSource.FieldGroups[(int)row]);
            }

            return view;
        }
    }
}
