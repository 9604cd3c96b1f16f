/*
 * Shows a modal list of the table definitions for the active view's item type. The user can apply
 * one, or open a table definition dialog to create, edit or copy one. AwakeFromNib translates the
 * captions, fills a TablesDataSource from the project file, preselects either a requested table or
 * the active view's table, and wires the buttons. Apply, New, Edit and Copy close this window
 * before they act, so the modal loop in showDialog ends through WindowWillClose before any
 * follow-up dialog runs. New and Copy pass a fresh or cloned table with the last argument false,
 * while Edit passes the existing table with true.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Foundation;
using AppKit;
using ObjCRuntime;


namespace Velvario.ProjectMac
{	
	[Register ("MoreTablesWindow")]
	public partial class MoreTablesWindow : NSWindowController
	{
        /// <summary>
        /// Only the two MyDocument constructors set this. AwakeFromNib and showDialog both depend
        /// on it.
        /// </summary>
        MyDocument document;

        public MoreTablesWindow (MyDocument document) : base ("MoreTablesWindow")
        {
            Initialize ();

            this.document = document;
		}

		/// <summary>
		/// Optional table name to preselect. When it is null, AwakeFromNib selects the active
		/// view's table instead.
		/// </summary>
		string initialSelectedTable;
		public MoreTablesWindow (MyDocument document, string initialSelectedTable) : base ("MoreTablesWindow")
		{
			Initialize ();

			this.document = document;
			this.initialSelectedTable = initialSelectedTable;
		}
		
		// Called when created from unmanaged code
		public MoreTablesWindow (NativeHandle handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public MoreTablesWindow (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}

        public void SetLanguage()
        {
            // For English the nib's texts stay. Other languages get their title, label and button
            // captions from the dictionaries.
            if (AppDelegate.lang.ShortLanguage != "En")
            {
                this.Window.Title = AppDelegate.lang.HPVDictionary["kTableMore"].ToString();
                tablesTextLabel.StringValue = AppDelegate.lang.HPVDictionary["kFRMTableMore_Tables"].ToString();

                newTableButton.Title = AppDelegate.lang.HPVDictionary["kFRMTableMore_New"].ToString();
                editTableButton.Title = AppDelegate.lang.HPVDictionary["kFRMTableMore_Edit"].ToString();
                copyTableButton.Title = AppDelegate.lang.HPVDictionary["kFRMTableMore_Copy"].ToString();

                applyButton.Title = MyDocument.GetRibbonText("kApply");
                cancelButton.Title = MyDocument.GetRibbonText("kCancel");
                helpBtn.Title = MyDocument.GetRibbonText("kHelp");
            }
        }
        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            ValdeTra.src.support.Tracking.Tracking.Track_DialogOpened(this.GetType().Name);
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            SetLanguage();

            // The list holds only tables whose resource flag fits the active view's item type. A
            // tasks view shows non-resource tables.
            tablesList.DataSource = new TablesDataSource(document.mppFile,document.mppFile.ActiveViewData.ItemsType == ValdeTra.Mpp.ClassType.TASKS);
            // A name passed to the constructor takes precedence over the active view's table.
            if (initialSelectedTable == null) selectInitRow(document.mppFile.ActiveViewData.TableName); else selectInitRow(initialSelectedTable);
            cancelButton.Activated += (sender, e)=> 
            {
                Close();
            };

            helpBtn.Activated+= (sender, e) =>
            {
                MacUtils.OpenUrl(SolroTro.Funks.ExternalFunkLinkBuilder.GetLink(141));
            };

            applyButton.Activated+= (sender, e) =>
            {
                // SelectedRow is -1 when no row is selected, and the handler then does nothing.
                if (tablesList.SelectedRow < 0)
                    return;
                Close();
                document.ChangesWereMade = true;
                // The row index maps straight into tables because the data source draws its rows
                // from that list.
                document.SwitchToTable((tablesList.DataSource as TablesDataSource).tables[(int)tablesList.SelectedRow],true);
            };

            newTableButton.Activated+= (sender, e) =>
            {
            	// Finds the lowest free default name. With "Table 1" and "Table 3" listed, i stops
            	// at 2 and the new table is named "Table 2". Only names of the current item type
            	// are checked, since the list holds only those.
            	string tableName = "";
            	int i=1;

            	List<string> tables = (tablesList.DataSource as TablesDataSource).tables;
            	while(tables.Contains("Table " + i))
            		i++;

            	tableName = "Table " + i;
            	ValdeTra.Mpp.Table table = new ValdeTra.Mpp.Table();
            	table.Name = tableName;
            	// The new table's resource flag follows the active view, so the table belongs to
            	// the list shown here.
            	table.ResourceFlag = document.mppFile.ActiveViewData.ItemsType == ValdeTra.Mpp.ClassType.RESOURCES;
            	ValdeTra.Mpp.ClassType itemstype = document.mppFile.ActiveViewData.ItemsType;
                var tableDefinition = new Velvario.ProjectMac.Dialogs.TableDefinition(table, document,itemstype, false);
                // Closing first ends this window's modal loop before the definition dialog starts
                // its own.
                Close();
                tableDefinition.showDialog();
            };

            editTableButton.Activated += (sender, e) =>
            {
                if (tablesList.SelectedRow < 0)
                    return;
            	ValdeTra.Mpp.Table selectedTable = null;
                string selectedItem = (tablesList.DataSource as TablesDataSource).tables[(int)tablesList.SelectedRow];
                // Both the name and the resource flag must match. A task table and a resource
                // table may share a name, and the flag picks the one shown in this list.
                foreach(ValdeTra.Mpp.Table cTable in document.mppFile.Tables)
                {
                    if(cTable.Name.Equals(selectedItem) && cTable.ResourceFlag == (document.mppFile.ActiveViewData.ItemsType == ValdeTra.Mpp.ClassType.RESOURCES))
                    {
                        selectedTable = cTable;
                        break;
                    }
                }

                ValdeTra.Mpp.ClassType itemstype = document.mppFile.ActiveViewData.ItemsType;
                var tableDefinition = new Velvario.ProjectMac.Dialogs.TableDefinition(selectedTable, document,itemstype, true);
                Close();
                tableDefinition.showDialog();
            };

            copyTableButton.Activated += (sender, e) =>
            {
                if (tablesList.SelectedRow < 0)
                    return;
            	ValdeTra.Mpp.Table copiedTable = null;
            	List<string> tables = (tablesList.DataSource as TablesDataSource).tables;
            	string selectedTable = tables[(int)tablesList.SelectedRow];
            	foreach(ValdeTra.Mpp.Table cTable in document.mppFile.Tables)
            	{
            		if(cTable.Name.Equals(selectedTable) && cTable.ResourceFlag == (document.mppFile.ActiveViewData.ItemsType == ValdeTra.Mpp.ClassType.RESOURCES))
            		{
            			// The clone is renamed and passed on, so the listed table's own name stays
            			// as it is.
            			copiedTable = cTable.Clone() as ValdeTra.Mpp.Table;
            			break;
            		}
            	}
            	// Copying "Entry" gives "Copy of Entry" the first time. If that name is already
            	// listed, the copy falls back to the lowest free "Table n" name.
            	if(tables.Contains("Copy of " + selectedTable))
            	{
            		int i = 1;
            		while(tables.Contains("Table " + i))
            			i++;
            		
            		copiedTable.Name = "Table " + i;
            	}
            	else 
            		copiedTable.Name = "Copy of " + selectedTable;
            	
            	ValdeTra.Mpp.ClassType itemstype = document.mppFile.ActiveViewData.ItemsType;
            	var tableDefinition = new Velvario.ProjectMac.Dialogs.TableDefinition(copiedTable, document,itemstype, false);
            	Close();
            	tableDefinition.showDialog();
            };
        }

		/// <summary>
		/// Looks up the row by name in the sorted list, then selects it and scrolls it into view.
		/// </summary>
		public void selectInitRow(string tableName)
		{
        	int index = (tablesList.DataSource as TablesDataSource).tables.IndexOf(tableName);
			tablesList.SelectRow(index, false);
			tablesList.ScrollRowToVisible(index);
		}

        public void showDialog()
        {
            // Without the right for this window, the dialog is never shown.
            if(!document.CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.moreTablesWindow))
                return;

            Window.Center();
            // Blocks until StopModal runs in WindowWillClose. After that the window is ended as a
            // sheet and hidden.
            NSApplication.SharedApplication.RunModalForWindow(this.Window);
            NSApplication.SharedApplication.EndSheet(this.Window);
            this.Window.OrderOut (this);
        }

        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            NSApplication.SharedApplication.StopModal();
        }

        /// <summary>
        /// Keeps the sorted names of the tables for one item type, read straight from the project
        /// file. The handlers index the same tables list by row.
        /// </summary>
        public class TablesDataSource : NSTableViewDataSource
        {
            ValdeTra.Mpp.MPPFile _file;

            bool isTasksView;

            public void SetIsTableTypeTasks(bool isTasksView)
            {
                this.isTasksView = isTasksView;
                refreshTables();
            }

            public List<string> tables = new List<string>();

            public TablesDataSource(ValdeTra.Mpp.MPPFile file, bool isTasksView)
            {
                _file = file;

                SetIsTableTypeTasks(isTasksView);
            }

            /// <summary>
            /// Clears the list and refills it. In a tasks view, isTasksView is true, so tables with
            /// ResourceFlag true are skipped and only task tables remain. The list is then sorted
            /// by name.
            /// </summary>
            public void refreshTables()
            {
                tables.Clear();

                foreach (ValdeTra.Mpp.Table table in _file.Tables)
                {
                    if (table.ResourceFlag == isTasksView)
                        continue;

                    tables.Add(table.Name);
                }

                tables.Sort();
            }

            public override nint GetRowCount(NSTableView tableView)
            {
                return tables.Count;
            }

            public override NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row)
            {
                // Every column gets the row's table name.
                return new NSString(tables[(int)row]);
            }
        }
    }
}
