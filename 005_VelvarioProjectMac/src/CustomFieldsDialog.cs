/*
 * Lists the numbered custom fields of one type for tasks or resources, lets the user stage renames
 * and resets, and writes them into the open project only when OK is pressed. AwakeFromNib builds
 * the type map, picks a starting type and fills the list; after that, the type combo box and the
 * task/resource radio buttons rebuild it through PopulateList. Staged names are kept in
 * modifiedCustomFields as (field id, class type, name) entries. RenameFieldDialog edits that list
 * in place and ButtonDeleteClick blanks entries in it. Row i of the list stands for the field
 * titled prefix + type + (i + 1), so a selected row number is turned back into a field id by
 * rebuilding that title.
 */
using Foundation;
using AppKit;
using System;
using System.Collections.Generic;
using System.Linq;
using AlveTra;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using SolroTro.Funks;
using ValdeTra.Support.Collections;

namespace Velvario.ProjectMac
{
	[Register ("CustomFieldsDialog")]
	public class CustomFieldsDialog : NSWindowController
	{
		/// <summary>
		/// Display text for each row, where index i describes field number i + 1 of the selected
		/// type; Rename and Delete depend on that mapping.
		/// </summary>
		List<string> listViewFieldItems = new List<string>();
		/// <summary>
		/// Maps each type key to its localized label; the combo box index is mapped back to a key
		/// by position, so the items array in InitializeTypes must list the labels in the same
		/// order the keys are added here.
		/// </summary>
		Dictionary<string, string> fieldTypes;
		/// <summary>
		/// Staged edits as (field id, class type, new name); an empty name means the field goes
		/// back to its default title. Nothing reaches the project until ButtonOkClick, so Cancel
		/// simply drops them.
		/// </summary>
		List<Tuple<int, ClassType, string>> modifiedCustomFields;

        /// <summary>
        /// Stays false until the first list build, so the combo box and radio button handlers
        /// cannot call PopulateList before the type map and combo box items exist.
        /// </summary>
        bool listInitialized = false;

		public CustomFieldsDialog () : base ("CustomFieldsDialog")
		{
		}

		public CustomFieldsDialog (ObjCRuntime.NativeHandle handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public CustomFieldsDialog (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
			
		}

		/// <summary>
		/// Reports the opening to Tracking under the class name.
		/// </summary>
		public override void WindowDidLoad ()
		{
			base.WindowDidLoad ();

			Tracking.Track_DialogOpened (GetType ().Name);
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			// Order matters: fieldTypes must exist before InitializeTypes reads labels from it,
			// and a type must be selected before InitializeFieldList uses SelectedIndex.
			SetLanguage ();

			InitializeFieldTypes ();
			InitializeTypes ();
			InitializeFieldList ();

			okButton.Activated += ButtonOkClick;
			cancelButton.Activated += (sender, e) => this.Close ();
			renameButton.Activated += ButtonRenameFieldClick;
			deleteButton.Activated += ButtonDeleteClick;
			helpBtn.Activated += ButtonHelpClick;

			// Both selection changes and the end of editing rebuild the list, so the rows always
			// match the type that is currently chosen.
			typeComboBox.SelectionChanged += (sender, e) => {
                if (listInitialized)
                {
                    PopulateList();
                }
			};
	

			typeComboBox.EditingEnded += (sender, e) => {
				if (listInitialized)
                {
					PopulateList();
                }
			};
		}

		void InitializeFieldTypes()
		{
			// Created here rather than in the field initializers, so each load starts with no
			// staged edits.
			modifiedCustomFields = new List<Tuple<int, ClassType, string>>();

			fieldTypes = new Dictionary<string, string>();
			fieldTypes.Add("COST", AppDelegate.lang.HPVDictionary["kCustomFieldCost"].ToString());
			fieldTypes.Add("DATE",  AppDelegate.lang.HPVDictionary["kCustomFieldDate"].ToString());
			fieldTypes.Add("DURATION",  AppDelegate.lang.HPVDictionary["kCustomFieldDuration"].ToString());
			fieldTypes.Add("FINISH",  AppDelegate.lang.HPVDictionary["kCustomFieldFinish"].ToString());
			fieldTypes.Add("FLAG",  AppDelegate.lang.HPVDictionary["kCustomFieldFlag"].ToString());
			fieldTypes.Add("NUMBER",  AppDelegate.lang.HPVDictionary["kCustomFieldNumber"].ToString());
			fieldTypes.Add("START",  AppDelegate.lang.HPVDictionary["kCustomFieldStart"].ToString());
			fieldTypes.Add("TEXT",  AppDelegate.lang.HPVDictionary["kCustomFieldText"].ToString());
			fieldTypes.Add("OUTLINE_CODE",  AppDelegate.lang.HPVDictionary["kCustomFieldOutlineCode"].ToString());
		}

		void InitializeTypes()
		{
			// Opens on the side (task or resource) shown in the active view.
			if (Global.app.mFile.ActiveViewData.ItemsType == ClassType.Task)
			{
				taskRadioButton.State = NSCellStateValue.On;
			}
			else
			{
				resourceRadioButton.State = NSCellStateValue.On;
			}
			typeComboBox.items = new string[] { fieldTypes["COST"], fieldTypes["DATE"], fieldTypes["DURATION"], fieldTypes["FINISH"], fieldTypes["FLAG"], fieldTypes["NUMBER"], fieldTypes["START"], fieldTypes["TEXT"], fieldTypes["OUTLINE_CODE"] };
			// With the nine labels, Count - 2 = 7 selects the TEXT entry as the starting type.
			if(typeComboBox.items.Count >= 2)
			{
                typeComboBox.SelectItem(typeComboBox.items.Count-2);
			}
		}

		void InitializeFieldList()
		{
            listInitialized = true;
			PopulateList();


		}

		/// <summary>
		/// Rebuilds every row for the selected type and side. A staged name for the same field id
		/// and class type takes priority over the project's stored name, even when the staged name
		/// is empty.
		/// </summary>
		void PopulateList()
		{
			listViewFieldItems.Clear();

            // The loop bound is the number of fields of that type; for example, TEXT gives 30
            // rows, titled TASK_TEXT1 to TASK_TEXT30 on the task side.
            for (int i = 0; i < GetTypeCount(fieldTypes.Keys.ToList()[(int)typeComboBox.SelectedIndex]); i++)
			{
				// Looks up the field id from the generated title, which is the same lookup Rename
				// and Delete repeat for the selected row.
				int field = Global.app.mFile.Column_Titles.GetFieldIDByTitle(taskRadioButton.State == NSCellStateValue.On ? ClassType.Task : ClassType.Resource, GetNameCustomField() + (i + 1));
				string name = "";
				bool find = true;
				foreach (Tuple<int, ClassType, string> customField in modifiedCustomFields)
				{
					if (customField.Item1 == field)
					{
						if (customField.Item2 == (taskRadioButton.State == NSCellStateValue.On ? ClassType.Task : ClassType.Resource))
						{
							name = customField.Item3;
							find = false;
							break;
						}
					}
				}
				// No staged entry exists, so the name comes from the project's custom field
				// collection for the current side.
				if (find)
				{
					if (taskRadioButton.State == NSCellStateValue.On)
						name = ((CustomField)Global.app.mFile.Task_Custom_Fields[field]).Name;
					else
						name = ((CustomField)Global.app.mFile.Resource_Custom_Fields[field]).Name;
					
				}
				// An unnamed field shows only its localized default title; a named one shows "name
				// (default title)", and RenameFieldDialog strips that last parenthesis back off.
				if (string.IsNullOrEmpty(name))
				{
					name = Global.lang.HPVDictionary[GetNameCustomField() + (i + 1)].ToString();
				}
				else
				{
					name = name + " (" + Global.lang.HPVDictionary[GetNameCustomField() + (i + 1)].ToString() + ")";
				}
				listViewFieldItems.Add(name);
			}

            // A new data source wraps the same list instance, and row 0 is selected so Rename and
            // Delete have a target right away.
            fieldsListView.DataSource = new CustomFieldsDataSource(listViewFieldItems);
			fieldsListView.SelectRow (0, false);
		}

		/// <summary>
		/// Builds the title prefix, for example RESOURCE_ + COST gives "RESOURCE_COST"; it returns
		/// an empty string when the combo box has no items.
		/// </summary>
		string GetNameCustomField()
		{
			string nameCustomField = "";
			if (typeComboBox.items.Count > 0)
			{
				if (taskRadioButton.State == NSCellStateValue.On)
					nameCustomField = "TASK_";
				else
					nameCustomField = "RESOURCE_";
				nameCustomField += fieldTypes.Keys.ToList()[(int)typeComboBox.SelectedIndex];
			}
			return nameCustomField;
		}

		/// <summary>
		/// Gives how many numbered fields exist for a type key. An unknown key returns 0, which
		/// leaves the list empty.
		/// </summary>
		int GetTypeCount(string type)
		{
			switch (type)
			{
					case "COST" : return 10;
					case "DATE" : return 10;
					case "DURATION" : return 10;
					case "FINISH" : return 10;
					case "FLAG" : return 20;
					case "NUMBER" : return 20;
					case "START" : return 10;
					case "TEXT" : return 30;
					case "OUTLINE_CODE" : return 10;
				}
			return 0;
		}

		/// <summary>
		/// Does nothing when no row is selected.
		/// </summary>
		void ButtonRenameFieldClick (object sender, EventArgs e)
		{
			if (fieldsListView.SelectedRow < 0)
				return;
			// SelectedRow + 1 rebuilds the field number that PopulateList used for this row.
			int field = Global.app.mFile.Column_Titles.GetFieldIDByTitle(taskRadioButton.State == NSCellStateValue.On ? ClassType.Task : ClassType.Resource, GetNameCustomField() + (fieldsListView.SelectedRow + 1));
            // The dialog receives the same modifiedCustomFields instance and changes it directly,
            // together with the row's display text and the field's default title.
            RenameFieldDialog renameField = new RenameFieldDialog(modifiedCustomFields,
				                                          listViewFieldItems [(int)fieldsListView.SelectedRow],
				                                          field, 
				                                          taskRadioButton.State == NSCellStateValue.On ? ClassType.Task : ClassType.Resource,
				                                          Global.lang.HPVDictionary[GetNameCustomField() + (fieldsListView.SelectedRow + 1)].ToString());
			// showDialog blocks until the rename window closes, so the rebuild below already sees
			// any staged change.
			renameField.showDialog ();
			PopulateList();
		}

		void ButtonHelpClick (object sender, EventArgs e)
		{
			MacUtils.OpenUrl (ExternalFunkLinkBuilder.GetLink (181));
		}

		void ButtonOkClick (object sender, EventArgs e)
		{
			// Writes each staged name in list order into the matching task or resource custom
			// field; an empty name clears the stored name.
			foreach (Tuple<int, ClassType, string> customField in modifiedCustomFields)
			{
				if (customField.Item2 == ClassType.Task)
				{
					((CustomField)Global.app.mFile.Task_Custom_Fields [customField.Item1]).Name = customField.Item3;
				}
				else
				{
					((CustomField)Global.app.mFile.Resource_Custom_Fields [customField.Item1]).Name = customField.Item3;
				}
			}

			// Runs only after every staged name has been written.
			Global.app.mFile.SetColumnsTitle ();
			// A staged name is an edit of the project, so the document is marked changed.
			if (modifiedCustomFields.Count > 0)
				Global.app.changesWereMade = true;

			Close ();
		}

		/// <summary>
		/// Stages an empty name for the selected field, which resets it to its default title on OK.
		/// </summary>
		void ButtonDeleteClick (object sender, EventArgs e)
		{
			if (fieldsListView.SelectedRow < 0)
				return;
			int field = Global.app.mFile.Column_Titles.GetFieldIDByTitle(taskRadioButton.State == NSCellStateValue.On ? ClassType.Task : ClassType.Resource, GetNameCustomField() + (fieldsListView.SelectedRow + 1));
			bool find = false;

			bool hasModified = false;
			// Tuples cannot be changed, so a matching entry is replaced at the same index with a
			// blanked copy. An entry that is already blank stops the search without any change.
			for (int i = 0; i < modifiedCustomFields.Count; i++)
			{
				var customField = modifiedCustomFields[i];
				if (customField.Item1 == field)
				{
					if (customField.Item2 == (taskRadioButton.State == NSCellStateValue.On ? ClassType.Task : ClassType.Resource))
					{
						find = true;
						if (string.IsNullOrEmpty(customField.Item3))
							break;
						customField = new Tuple<int, ClassType, string>(field, taskRadioButton.State == NSCellStateValue.On ? ClassType.Task : ClassType.Resource, "");
						modifiedCustomFields.RemoveAt(i);
						modifiedCustomFields.Insert(i, customField);
						hasModified = true;
						break;
					}
				}
			}

			// Without a staged entry, an empty name is staged only when the row text differs from
			// the default title. A row showing "Cost (default)" gets a reset; a row showing just
			// the default has nothing to clear.
			if (!find)
			{
				if (!listViewFieldItems[(int)fieldsListView.SelectedRow].Equals(Global.lang.HPVDictionary[GetNameCustomField() + (fieldsListView.SelectedRow + 1)].ToString()))
				{
					modifiedCustomFields.Add(new Tuple<int, ClassType, string>(field, taskRadioButton.State == NSCellStateValue.On ? ClassType.Task : ClassType.Resource, ""));
					hasModified = true;
				}
			}
			// The list is rebuilt only when an entry was added or changed.
			if (hasModified)
				PopulateList();
		}

		/// <summary>
		/// Fills every caption from the localized dictionary.
		/// </summary>
		void SetLanguage ()
		{
			helpBtn.Title = MPPUtility.RemoveAmp(AppDelegate.lang.HPVDictionary ["kHelp"].ToString ());
			cancelButton.Title = MPPUtility.RemoveAmp(AppDelegate.lang.HPVDictionary ["kCancel"].ToString ());
			okButton.Title = MPPUtility.RemoveAmp (AppDelegate.lang.HPVDictionary ["kOK"].ToString ());
			fieldLabel.StringValue = AppDelegate.lang.HPVDictionary["kField"].ToString ();
			taskRadioButton.Title = AppDelegate.lang.HPVDictionary["kTask"].ToString ();
			resourceRadioButton.Title = AppDelegate.lang.HPVDictionary["kFRMRep_Resource"].ToString ();
			typeLabel.StringValue = AppDelegate.lang.HPVDictionary["TASK_TYPE"].ToString ();
			renameButton.Title = AppDelegate.lang.HPVDictionary["kFRMOrganizer_Rename"].ToString ();
			deleteButton.Title = MPPUtility.RemoveAmp(AppDelegate.lang.HPVDictionary["kDelete"].ToString());
			Window.Title = AppDelegate.lang.HPVDictionary ["kInfo_CustomFields"].ToString ();
		}

		/// <summary>
		/// RunModalForWindow blocks until StopModal is called. WindowWillClose does that on every
		/// Close, so each exit path must close the window to end the modal loop.
		/// </summary>
		public void showDialog ()
		{
			NSApplication.SharedApplication.RunModalForWindow (Window);
			Window.OrderOut (this);
		}

		// notification that dialog closed
		[Export ("windowWillClose:")]
		public void WindowWillClose (NSNotification notification)
		{
			NSApplication.SharedApplication.StopModal ();
		}

		[Outlet]
		NSButton cancelButton { get; set; }

		[Outlet]
		NSButton deleteButton { get; set; }

		[Outlet]
		NSTextField fieldLabel { get; set; }

		[Outlet]
		NSTableView fieldsListView { get; set; }

		[Outlet]
		NSButton helpBtn { get; set; }

		[Outlet]
		NSButton okButton { get; set; }

		[Outlet]
		NSButton renameButton { get; set; }

		[Outlet]
		NSButton resourceRadioButton { get; set; }

		[Outlet]
		NSButton taskRadioButton { get; set; }

		[Outlet]
		StrictComboBox typeComboBox { get; set; }

		[Outlet]
		NSTextField typeLabel { get; set; }

		#region -=[ Designer Actions ]=-
		[Action ("radioButtonStateChanged:")]
		void radioButtonStateChanged (NSObject sender)
		{
            if (listInitialized)
            {
                PopulateList();
            }
		}
		#endregion

		/// <summary>
		/// Disposes each outlet that is still set and nulls it, so calling it twice does no harm.
		/// </summary>
		private void ReleaseDesignerOutlets ()
		{
			if (cancelButton != null) {
				cancelButton.Dispose ();
				cancelButton = null;
			}
			if (deleteButton != null) {
				deleteButton.Dispose ();
				deleteButton = null;
			}
			if (fieldLabel != null) {
				fieldLabel.Dispose ();
				fieldLabel = null;
			}
			if (fieldsListView != null) {
				fieldsListView.Dispose ();
				fieldsListView = null;
			}
			if (okButton != null) {
				okButton.Dispose ();
				okButton = null;
			}
			if (renameButton != null) {
				renameButton.Dispose ();
				renameButton = null;
			}
			if (resourceRadioButton != null) {
				resourceRadioButton.Dispose ();
				resourceRadioButton = null;
			}
			if (taskRadioButton != null) {
				taskRadioButton.Dispose ();
				taskRadioButton = null;
			}
			if (typeComboBox != null) {
				typeComboBox.Dispose ();
				typeComboBox = null;
			}
			if (typeLabel != null) {
				typeLabel.Dispose ();
				typeLabel = null;
			}
			if (helpBtn != null) {
				helpBtn.Dispose ();
				helpBtn = null;
			}
		}
	}

	/// <summary>
	/// Serves the row strings to the field table.
	/// </summary>
	public class CustomFieldsDataSource : NSTableViewDataSource
	{
		private List<string> _itemsList;

		// constructors
		public CustomFieldsDataSource (List<string> itemsList)
		{
			// Keeps a reference to the list rather than a copy, so the dialog's later Clear and
			// refill show through this source as well.
			_itemsList = itemsList;
		}

		#region Override NSTableViewDataSource
		/// <summary>
		/// Returns the number of items to display
		/// </summary>
		/// <param name="tableView">Table view.</param>
		public override nint GetRowCount (NSTableView tableView)
		{
			// One row per string; an empty list gives an empty table.
			return _itemsList.Count;
		}

		/// <summary>
		/// Returns the NSObject to display in the cell specified
		/// </summary>
		/// <param name="tableView">Table view.</param>
		/// <param name="tableColumn">Table column.</param>
		/// <param name="row">Row.</param>
		public override NSObject GetObjectValue (NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
						// Return the string for the cell at the specified row.
						return new NSString (_itemsList [(int)row]);
		}
		#endregion
	}
}
