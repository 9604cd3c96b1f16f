/*
 * Runs a modal dialog that edits one Table of the project file: its name, menu visibility,
 * first-column lock, row height, date format and column list. The constructor captures the table,
 * document and field titles. AwakeFromNib copies the table into the controls, localizes them,
 * builds a seven-cell-per-row grid from the table's columns and wires the button handlers.
 * Alignments are stored as codes 1/2/3 and wrapping flags as booleans, but the grid holds display
 * text, so every load, copy, paste and save converts between them using the shared
 * m_Left/m_Center/m_Right/m_Yes/m_No strings. OK rebuilds the table's columns from the grid,
 * checks the name, closes and reopens the table list. showDialog runs a modal session loop that
 * WindowWillClose ends.
 */
using System;

using System.Collections.Generic;
using System.Linq.Expressions;
using AppKit;
using Foundation;
using ObjCRuntime;
using static Velvario.CommonAppLogic.GridViewModelPackage;
using static ValdeTra.BitMatrix;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using ValdeTra.src.support.Tracking;
using CylaNex;


namespace Velvario.ProjectMac.Dialogs
{
    /// <summary>
    /// The registered name matches the nib name passed to the base constructor, which loads the
    /// window and connects the outlets declared at the end of the class.
    /// </summary>
    [Register("TableDefinition")]
    public class TableDefinition : NSWindowController
    {
        /// <summary>
        /// The OK handler sets OK only after the name and column checks pass. The cancel handler
        /// does not assign it, so a cancelled dialog leaves it at None.
        /// </summary>
        public enum DialogResults

        {
            None = 0,
            OK,
            Cancel
        }

        /// <summary>
        /// Cell positions within each grid row. The loops use TEXT_WRAPPING + 1 (7) as the cell
        /// count, and MsgFields is indexed by these values, so reordering or adding members shifts
        /// all of them.
        /// </summary>
        enum Columns
        {
            FIELD_NAME,
            ALIGN_DATA,
            SIZE,
            TITLE,
            ALIGN_TITLE,
            HEADER_WRAPPING,
            TEXT_WRAPPING
        }

        private readonly MyDocument document;
        /// <summary>
        /// The table being edited. The OK handler overwrites its properties and columns in place;
        /// for a new table the same object is then appended to mTables.
        /// </summary>
        private Table mTable;
        /// <summary>
        /// The project file's table list. It is used for the duplicate-name check and receives
        /// mTable when a new table is created.
        /// </summary>
        private ArrayList mTables;
        /// <summary>
        /// Display titles of task or resource fields. They are offered in the field-name cells and
        /// used to check typed field names exactly (case-sensitive).
        /// </summary>
        private List<String> fields;

        /// <summary>
        /// Holds the values of the last cut or copied row. It is created once per dialog with no
        /// owning table, so a paste before any copy uses whatever values it starts with.
        /// </summary>
        private Column Clipboard;
        private MPPFile mppFile;
        /// <summary>
        /// When true, the duplicate-name check is skipped and the table is not appended to mTables
        /// again.
        /// </summary>
        private bool editTable ;
        /// <summary>
        /// Converts field IDs to titles (TASK_COLUMNS/RESOURCE_COLUMNS indexed by FieldType) and
        /// titles back to IDs (GetFieldIDByTitle).
        /// </summary>
        private ColumnTitles columnTitles;

        /// <summary>
        /// These words serve both as displayed cell text and as the values parsed back into codes,
        /// so display and parsing must use the same strings. SetLanguage overwrites them for
        /// non-English languages, and because they are static the localized values stay in place
        /// for later dialogs.
        /// </summary>
        private static string m_Left = "Left";
        private static string m_Center = "Center";
        private static string m_Right = "Right";
        private static string m_Yes = "Yes";
        private static string m_No = "No";

        /// <summary>
        /// Read by callers after the modal loop in showDialog returns.
        /// </summary>
        public DialogResults DialogResult;

        /// <summary>
        /// Handle of the modal session begun in showDialog and ended there after the loop exits.
        /// </summary>
        private nint session;
        /// <summary>
        /// Keeps the showDialog loop running; WindowWillClose sets it to false.
        /// </summary>
        private bool running;
        private string defaultDateFormat = "";
        /// <summary>
        /// Overwritten by the constructor. Only ClassType.TASK selects task titles; every other
        /// value uses resource titles.
        /// </summary>
        public ClassType currentTaskType = (ClassType)(-1);
        /// <summary>
        /// Seven pipe-separated column titles split in SetupFieldsGrid. A localized replacement
        /// must also split into at least seven parts, or the header setup indexes past the array.
        /// </summary>
        private string headers = "Field Name|Align Data|Width|Title|Align Title|Header Wrapping|Text Wrapping";
        /// <summary>
        /// The quoted placeholder "name" is replaced with the rejected table name before display.
        /// </summary>
        private string Msg1 = "The name \"name\" is already being used. \n\nType a different name for the item.";
        private string Msg3 = "To create a new table, you must define at least one column. \n";

        /// <summary>
        /// Indexed by Columns values: 0 field name, 1 align data, 2 width, 4 align title, 5 header
        /// wrapping. Text-wrapping errors reuse index 5. Index 3 is empty because Title is never
        /// validated.
        /// </summary>
        private string[] MsgFields = new string[] {"The field \"name\" does not exist. \n\nClick a field name in the list, and then press Enter.",
            "\"name\" is not a valid Align Data value. \n\nType a new value, or use the arrows to select a new value.", "\"name\" is not a valid Width value. \n\nType a new value, or use the arrows to select a new value", "" ,
            "\"name\" is nota a valid Align Title value. \n\nType a new value, or use the arrows to select a new value.",
            "\"name\" is not a valid Header Wrapping value. \n\nType a new value, or use the arrows to select a new value."};

        /// <summary>
        /// The order Left, Center, Right matches codes 1, 2, 3. The list instance is shared as
        /// ItemList by grid cells and headers, and SetLanguage replaces its items in place so those
        /// references see the localized words.
        /// </summary>
        private List<string> alignModeList = new List<string>() {m_Left, m_Center, m_Right};

        /// <summary>
        /// Yes first, No second. The field-name edit handler uses item 0 (Yes) as the default for
        /// empty wrapping cells.
        /// </summary>
        private List<string> boolList = new List<string>() {m_Yes, m_No};

        /// <summary>
        /// The base constructor loads the TableDefinition nib. Outlets are not touched here because
        /// they are used only from AwakeFromNib onward. The field list is chosen from the type
        /// argument: TASK gets task fields and any other type gets resource fields.
        /// </summary>
        public TableDefinition(Table mTable, MyDocument document, ClassType currentTaskType = ClassType.TASK, bool editTable = false) : base("TableDefinition")
        {
            fields = currentTaskType == ClassType.TASK ? GlobalMac.TaskFields : GlobalMac.ResourceFields;
            this.mTable = mTable;
            this.currentTaskType = currentTaskType;
            mppFile = document.mppFile;
            this.editTable = editTable;
            mTables = mppFile.Tables;
            Clipboard = new Column(null);
            columnTitles = new ColumnTitles(AppDelegate.lang);
            this.document = document;
        }

        #region Constructors

        // Called when created from unmanaged code
        public TableDefinition(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public TableDefinition(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Shared initialization code
        void Initialize()
        {
        }

        #endregion

        /// <summary>
        /// Reports the dialog as opened to tracking under the class name.
        /// </summary>
        public override void WindowDidLoad()
        {
            base.WindowDidLoad();

            Tracking.Track_DialogOpened(GetType().Name);
        }

        /// <summary>
        /// The order matters. SetLanguage must run before SetupFieldsGrid and FillData because it
        /// rewrites the header string and the alignment and yes/no words those methods put into
        /// cells. FillData must follow SetupFieldsGrid, which creates the gridContent list it
        /// appends to.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Basic table properties are shown directly. The date format and the stepper range for
            // row height are set later in FillData.
            tableName.StringValue = mTable.Name;
            checkBoxShowInMenu.State = mTable.ShowInMenu ? NSCellStateValue.On : NSCellStateValue.Off;
            checkBoxLockFirstColumn.State = mTable.LockFirstColumn ? NSCellStateValue.On : NSCellStateValue.Off;
            heightField.IntValue = mTable.RowHeight;

            SetLanguage();

            SetupFieldsGrid();
            FillData();

            helpBtn.Activated += delegate
            {
                // The help address comes from an external link table and is opened in the default
                // handler.
                string HelpURL = SolroTro.Funks.ExternalFunkLinkBuilder.GetLink(141); // TableDefinition help link


                MacUtils.OpenUrl(HelpURL);
            };

            // Cut copies the focused row into Clipboard, then moves every later row's text up by
            // one and drops the last row object. Example: with 4 rows and focus on row 1, row 1
            // takes row 2's text, row 2 takes row 3's text, and row 3 is removed.
            cutRowButton.Activated += delegate
            {
                if (dataGrid.SelectionFocus != null)
                {
                    int row = (int) dataGrid.SelectionFocus.row;

                    // Focus on a row index at or past the number of data rows leaves the grid
                    // unchanged apart from the reload.
                    if (row < dataGrid.gridContent.Count)
                    {
                        CopyToClipboard(row);
                        pasteRowButton.Enabled = true;
                        
                            //remove row
                            for (int i = row; i < dataGrid.gridContent.Count - 1; i++)
                            {
                                for (int j = 0; j < dataGrid.gridContent[i].Count; j++)
                                {
                                    // Only cell text is moved, not cell objects, so each row keeps
                                    // its own list and stepper settings.
                                    dataGrid.SetValueForCell(i, j, dataGrid.gridContent[i + 1][j].text);
                                }
                            }

                            dataGrid.gridContent.Remove(dataGrid.gridContent[dataGrid.gridContent.Count - 1]);
                    }

                    dataGrid.ReloadData();
                }
            };

            // Copy only fills Clipboard and enables Paste; the grid is not changed.
            copyRowButton.Activated += delegate
            {
                if (dataGrid.SelectionFocus != null)
                {
                    int row = (int) dataGrid.SelectionFocus.row;

                    if (row < dataGrid.gridContent.Count)
                    {
                        CopyToClipboard(row);
                        pasteRowButton.Enabled = true;
                    }
                }
            };

            // Paste overwrites all seven cells of the focused row with Clipboard's values, turning
            // codes back into display text.
            pasteRowButton.Activated += delegate
            {
                if (dataGrid.SelectionFocus != null)
                {
                    int row = (int) dataGrid.SelectionFocus.row;

                    // An alignment code outside 1..3 is reset to 1 so the mapping below always
                    // yields a listed word. For example, a code of 0 pastes as Left.
                    if (Clipboard.AlignData < 1 || Clipboard.AlignData > 3)
                    {
                        Clipboard.AlignData = 1;
                    }

                    if (Clipboard.AlignTitle < 1 || Clipboard.AlignTitle > 3)
                    {
                        Clipboard.AlignTitle = 1;
                    }


                    // FieldType is used directly as an index into the title array for the current
                    // type.
                    dataGrid.SetValueForCell(row, (int) Columns.FIELD_NAME,
                        currentTaskType.Equals(ClassType.TASK)
                            ? columnTitles.TASK_COLUMNS[Clipboard.FieldType]
                            : columnTitles.RESOURCE_COLUMNS[Clipboard.FieldType]);

                    // 1 maps to Left, 2 to Center, and any other value to Right.
                    dataGrid.SetValueForCell(row, (int) Columns.ALIGN_DATA,
                        (Clipboard.AlignData == 1
                            ? m_Left
                            : (Clipboard.AlignData == 2
                                ? m_Center
                                : m_Right)));

                    dataGrid.SetValueForCell(row, (int) Columns.SIZE, Clipboard.Width.ToString());

                    dataGrid.SetValueForCell(row, (int) Columns.TITLE, Clipboard.Title);

                    dataGrid.SetValueForCell(row, (int) Columns.ALIGN_TITLE,
                        (Clipboard.AlignTitle == 1
                            ? m_Left
                            : (Clipboard.AlignTitle == 2
                                ? m_Center
                                : m_Right)));

                    dataGrid.SetValueForCell(row, (int) Columns.HEADER_WRAPPING, Clipboard.HeaderWrapping ? m_Yes : m_No);

                    dataGrid.SetValueForCell(row, (int) Columns.TEXT_WRAPPING, Clipboard.TextWrapping ? m_Yes : m_No);

                    dataGrid.ReloadData();
                }
            };

            // Delete shifts later rows up exactly like Cut but leaves Clipboard and the Paste
            // button unchanged.
            deleteRowButton.Activated += delegate
            {
                if (dataGrid.SelectionFocus != null)
                {
                    int row = (int) dataGrid.SelectionFocus.row;

                    if (row < dataGrid.gridContent.Count)
                    {
                        

                        {
                            //remove row
                            for (int i = row; i < dataGrid.gridContent.Count - 1; i++)
                            {

                                for (int j = 0; j < dataGrid.gridContent[i].Count; j++)
                                {
                                    dataGrid.SetValueForCell(i, j, dataGrid.gridContent[i + 1][j].text);
                                }
                            }

                            dataGrid.gridContent.Remove(dataGrid.gridContent[dataGrid.gridContent.Count - 1]);
                        }
                    }

                    dataGrid.ReloadData();
                }
            };

            // Insert appends a fresh row at the end, then walks from the last row down to row + 1,
            // copying text from the row above. While filling row + 1 it also blanks the focused
            // row. Example: with 3 rows and focus on row 1, row 3 is added, row 3 takes row 2's
            // text, row 2 takes row 1's text, and row 1 becomes empty.
            insertRowButton.Activated += delegate
            {
                if (dataGrid.SelectionFocus != null)
                {
                    int row = (int) dataGrid.SelectionFocus.row;

                    if (row < dataGrid.gridContent.Count)
                    {
                        // add a row
                        dataGrid.gridContent.Add(CreateRow());

                        // move all rows down 1 row after focused row
                        for (int i = dataGrid.gridContent.Count - 1; i > row; i--)
                        {
                            for (int j = 0; j < dataGrid.gridContent[i].Count; j++)
                            {
                                dataGrid.SetValueForCell(i, j, dataGrid.gridContent[i - 1][j].text);

                                // and clear the focused row
                                if (i == row + 1)
                                {
                                    dataGrid.SetValueForCell(i - 1, j, "");
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int i = row; i < dataGrid.gridContent.Count; i++)
                        {
                            dataGrid.gridContent.Add(CreateRow());
                        }
                    }

                    dataGrid.ReloadData();
                }
            };

            // OK rebuilds the table from the dialog, then validates. If validation fails the
            // dialog stays open, but mTable's columns, flags, height and date format have already
            // been overwritten at that point.
            okButton.Activated += delegate
            {
                // A fresh list is created, so the order of grid rows becomes the new column order.
                mTable.Columns = new ValdeTra.Support.Collections.ArrayList();

                mTable.ShowInMenu = checkBoxShowInMenu.State == (NSCellStateValue)1;

                mTable.LockFirstColumn = checkBoxLockFirstColumn.State == (NSCellStateValue)1;

                mTable.RowHeight = int.Parse(heightField.Data.ToString());

                for (int j = 0; j < dataGrid.gridContent.Count; j++)
                {
                    bool isEmptyRow = true;

                    {
                        // Each row starts from defaults: align 1, width 10, title align 1 and both
                        // wrappings on. A cell overrides a default only when it holds text.
                        Column col = new Column(mTable)
                        {
                            AlignData = 1, Width = 10, AlignTitle = 1, HeaderWrapping = true,
                            ContentWrapping = true
                        };

                        // After the first cell, the loop stops if the field name was empty. A row
                        // without a field therefore adds no column, even if its other cells hold
                        // text.
                        for (int i = 0; i < (int) Columns.TEXT_WRAPPING + 1; i++)
                        {
                            GridCellViewModelPackage dataViewModelItem = dataGrid.gridContent[j][i];

                            switch (i)
                            {
                                case (int) Columns.FIELD_NAME:
                                {
                                    if (dataViewModelItem.text != String.Empty &&
                                        dataViewModelItem.text != null)
                                    {
                                        // Converts the displayed title back to a field ID for the
                                        // current task or resource type.
                                        col.FieldType = columnTitles.GetFieldIDByTitle(currentTaskType,
                                            dataViewModelItem.text);
                                        isEmptyRow = false;
                                        break;
                                    }

                                    break;
                                }
                                case (int) Columns.ALIGN_DATA:
                                {
                                    if (dataViewModelItem.text != String.Empty &&
                                        dataViewModelItem.text != null)
                                    {
                                        // Any non-empty text other than the Left or Center word is
                                        // stored as 3.
                                        col.AlignData = dataViewModelItem.text == m_Left
                                            ? 1
                                            : (dataViewModelItem.text == m_Center ? 2 : 3);
                                    }

                                    break;
                                }
                                case (int) Columns.SIZE:
                                {
                                    if (dataViewModelItem.text != String.Empty &&
                                        dataViewModelItem.text != null)
                                    {
                                        try
                                        {
                                            // Non-numeric width text falls back to the default of
                                            // 10.
                                            col.Width = int.Parse(dataViewModelItem.text);
                                        }
                                        catch (FormatException ex)
                                        {
                                            col.Width = 10;
                                        }
                                    }

                                    break;
                                }
                                case (int) Columns.TITLE:
                                {
                                    // The title is copied as-is, including empty text.
                                    col.Title = dataViewModelItem.text;
                                    break;
                                }
                                case (int) Columns.ALIGN_TITLE:
                                {
                                    if (dataViewModelItem.text != String.Empty &&
                                        dataViewModelItem.text != null)
                                    {
                                        col.AlignTitle = dataViewModelItem.text == m_Left
                                            ? 1
                                            : (dataViewModelItem.text == m_Center ? 2 : 3);
                                    }

                                    break;
                                }
                                case (int) Columns.HEADER_WRAPPING:
                                {
                                    if (dataViewModelItem.text != String.Empty &&
                                        dataViewModelItem.text != null)
                                    {
                                        // Any text other than the current Yes word gives false.
                                        col.HeaderWrapping = dataViewModelItem.text == m_Yes;
                                    }

                                    break;
                                }
                                case (int) Columns.TEXT_WRAPPING:
                                {
                                    if (dataViewModelItem.text != String.Empty &&
                                        dataViewModelItem.text != null)
                                    {
                                        col.ContentWrapping = dataViewModelItem.text == m_Yes;
                                    }

                                    break;
                                }
                            }

                            if (isEmptyRow)
                            {
                                break;
                            }
                        }

                        if (!isEmptyRow)
                        {
                            mTable.addColumn(col);
                        }
                    }
                }

                // A table with a single column cannot keep its first column locked. The next block
                // then inserts the 0xFFFF column in front of it, leaving two columns.
                if (mTable.Columns.Count == 1)
                {
                    mTable.LockFirstColumn = false;
                }

                // Unlocked tables must start with a column whose FieldType is 0xFFFF; it is
                // inserted unless already present. For locked tables, such a leading column is
                // removed when other columns follow it. FillData depends on this by skipping index
                // 0 when the table is unlocked.
                if (!mTable.LockFirstColumn)
                {
                    if (mTable.Columns.Count > 0 && ((Column) mTable.Columns[0]).FieldType != 65535)
                    {
                        Column col = new Column(mTable, 0xFFFF, 0, 1, 1, "", false, false);
                        mTable.Columns.Insert(0, col);
                    }
                }
                else if (mTable.Columns.Count > 1 && ((Column) mTable.Columns[0]).FieldType == 65535)
                {
                    mTable.Columns.RemoveAt(0);
                }


                // Combo index 0 is the "default" entry, stored as 0xFF. Later entries are shifted
                // by one, so index 3 is looked up as OptionsViewDate.GetID(2).
                if (dateFormat.SelectedIndex == 0)
                {
                    mTable.DateFormat = 0xFF;
                }

                else
                {
                    mTable.DateFormat = mppFile.OptionsViewDate.GetID((int) dateFormat.SelectedIndex - 1);
                }


                // A new table may not reuse the exact (case-sensitive) name of any table in the
                // list; edits skip this check. An empty name is always rejected.
                bool isNameValid = true;

                foreach (Table t in mTables)
                {
                    if (!editTable && t.Name.Equals(tableName.StringValue))
                    {
                        isNameValid = false;
                        break;
                    }
                }

                if (tableName.StringValue.Equals(String.Empty))
                {
                    isNameValid = false;
                }


                // The name error takes precedence. The missing-column message appears only when
                // the name passed but no row named a field, since a column list that is still
                // empty gets no 0xFFFF column added.
                if (!isNameValid)
                {
                    new NSAlert
                    {
                        AlertStyle = NSAlertStyle.Critical,
                        InformativeText = Msg1.Replace("\"name\"", tableName.StringValue)
                    }.RunModal();
                }

                else if (mTable.Columns.Count == 0)
                {
                    isNameValid = false;

                    new NSAlert {AlertStyle = NSAlertStyle.Critical, InformativeText = Msg3}.RunModal();
                }

                // A new table is recorded in the user activity history and appended to the project
                // file's table list.
                if (isNameValid && !editTable)
                {
                    mppFile.UserActivityHistory.AddNewTableActivity(mTable.Name);
                    mTables.Add(mTable);
                }

                // Name and FullName both take the typed name. Close triggers WindowWillClose,
                // which ends the modal loop. The document is then marked changed and the table
                // list reopens with this table's name.
                if (isNameValid)
                {
                    mTable.Name = tableName.StringValue;
                    mTable.FullName = tableName.StringValue;

                    DialogResult = DialogResults.OK;
                    Close();

                    document.ChangesWereMade = true;

                    var tableList = new MoreTablesWindow(document, mTable.Name);
                    tableList.showDialog();
                }
            };

            // Cancel writes nothing to mTable, because only the OK handler changes it. It closes
            // and reopens the table list without a name.
            cancelButton.Activated += delegate
            {
                Close();
                new MoreTablesWindow(document).showDialog();
            };
        }

        /// <summary>
        /// Converts one grid row into Clipboard values. Field, alignments and width are overwritten
        /// only when their cells hold recognised text, so empty or unparseable cells keep the
        /// previous copy's values. Title and both wrapping flags are always overwritten. Example:
        /// copying a row whose width cell reads "abc" keeps the last copied width.
        /// </summary>
        private void CopyToClipboard(int row)
        {
            if (dataGrid.gridContent[row][(int) Columns.FIELD_NAME].text != String.Empty)
            {
                Clipboard.FieldType = columnTitles.GetFieldIDByTitle(currentTaskType,
                    dataGrid.gridContent[row][(int) Columns.FIELD_NAME].text);
            }

            if (dataGrid.gridContent[row][(int) Columns.ALIGN_DATA].text != String.Empty)
            {
                if (dataGrid.gridContent[row][(int) Columns.ALIGN_DATA].text == m_Left)
                {
                    Clipboard.AlignData = 1;
                }

                if (dataGrid.gridContent[row][(int) Columns.ALIGN_DATA].text == m_Center)
                {
                    Clipboard.AlignData = 2;
                }

                if (dataGrid.gridContent[row][(int) Columns.ALIGN_DATA].text == m_Right)
                {
                    Clipboard.AlignData = 3;
                }
            }

            if (dataGrid.gridContent[row][(int) Columns.SIZE].text != String.Empty)
            {
                try
                {
                    Clipboard.Width = int.Parse(dataGrid.gridContent[row][(int) Columns.SIZE].text);
                }
                catch (FormatException ex)
                {
                }
            }

            Clipboard.Title = dataGrid.gridContent[row][(int) Columns.TITLE].text;

            if (dataGrid.gridContent[row][(int) Columns.ALIGN_TITLE].text != String.Empty)
            {
                if (dataGrid.gridContent[row][(int) Columns.ALIGN_TITLE].text == m_Left)
                {
                    Clipboard.AlignTitle = 1;
                }

                if (dataGrid.gridContent[row][(int) Columns.ALIGN_TITLE].text == m_Center)
                {
                    Clipboard.AlignTitle = 2;
                }

                if (dataGrid.gridContent[row][(int) Columns.ALIGN_TITLE].text == m_Right)
                {
                    Clipboard.AlignTitle = 3;
                }
            }

            Clipboard.HeaderWrapping = dataGrid.gridContent[row][(int) Columns.HEADER_WRAPPING].text == m_Yes;

            Clipboard.ContentWrapping = dataGrid.gridContent[row][(int) Columns.TEXT_WRAPPING].text == m_Yes;
        }

        /// <summary>
        /// Builds one row of seven editable cells: field list, alignment list, a number stepper (1
        /// to 100, starting at 10), free text, alignment list, and two yes/no lists. The list cells
        /// share the dialog's list instances instead of copies.
        /// </summary>
        private List<GridCellViewModelPackage> CreateRow()
        {
            List<GridCellViewModelPackage> retVal = new List<GridCellViewModelPackage>();

            for (var i = 0; i < (int) Columns.TEXT_WRAPPING + 1; i++)
            {
                GridCellViewModelPackage cell = new GridCellViewModelPackage()
                    {isEditable = true, Selectable = true, dataType = MPPFieldType.MPPTextList};

                switch (i)
                {
                    case 0:
                    {
                        cell.ItemList = fields;
                        break;
                    }

                    case 1:
                    {
                        cell.ItemList = alignModeList;
                        break;
                    }

                    case 2:
                    {
                        cell.mppData = new TextFieldWithStepper.StepperModel()
                        {
                            Min = 1,
                            Max = 100,
                            Increment = 1,
                            Value = 10
                        };
                        cell.dataType = MPPFieldType.MPPNumber;
                        break;
                    }

                    case 3:
                    {
                        cell.dataType = MPPFieldType.STRING;
                        break;
                    }

                    case 4:
                    {
                        cell.ItemList = alignModeList;
                        break;
                    }

                    case 5:
                    {
                        cell.ItemList = boolList;
                        break;
                    }

                    case 6:
                    {
                        cell.ItemList = boolList;
                        break;
                    }
                }

                retVal.Add(cell);
            }

            return retVal;
        }

        /// <summary>
        /// Loads the table's columns into grid rows. For unlocked tables the loop starts at 1 to
        /// skip the leading 0xFFFF column that OK maintains, so indexList counts grid rows
        /// separately. Example: an unlocked table with 3 columns produces grid rows 0 and 1 from
        /// columns 1 and 2.
        /// </summary>
        private void FillData()
        {
            int indexList = 0;

            int i = !mTable.LockFirstColumn ? 1 : 0;

            while (i < mTable.Columns.Count)
            {
                dataGrid.gridContent.Add(CreateRow());


                Column col = (Column) mTable.Columns[i];

                if (currentTaskType.Equals(ClassType.TASK))
                {
                    // FieldType indexes the title array for the current type; the same lookup is
                    // used when pasting.
                    dataGrid.SetValueForCell(indexList, (int) Columns.FIELD_NAME,
                        columnTitles.TASK_COLUMNS[col.FieldType]);
                }

                else
                {
                    dataGrid.SetValueForCell(indexList, (int) Columns.FIELD_NAME,
                        columnTitles.RESOURCE_COLUMNS[col.FieldType]);
                }

                dataGrid.SetValueForCell(indexList, (int) Columns.ALIGN_DATA,
                    (col.AlignData == 1 ? m_Left : (col.AlignData == 2 ? m_Center : m_Right)));

                dataGrid.SetValueForCell(indexList, (int) Columns.SIZE,
                    col.Width.ToString());

                dataGrid.SetValueForCell(indexList, (int) Columns.TITLE,
                    col.Title);

                dataGrid.SetValueForCell(indexList, (int) Columns.ALIGN_TITLE,
                    (col.AlignTitle == 1 ? m_Left : (col.AlignTitle == 2 ? m_Center : m_Right)));

                dataGrid.SetValueForCell(indexList, (int) Columns.HEADER_WRAPPING,
                    col.HeaderWrapping ? m_Yes : m_No);

                dataGrid.SetValueForCell(indexList, (int) Columns.TEXT_WRAPPING,
                    col.ContentWrapping ? m_Yes : m_No);

                i++;
                indexList++;
            }

            // The row-height stepper allows 1 to 20 and starts at the table's current height.
            heightField.Data = new TextFieldWithStepper.StepperModel()
                {Min = 1, Max = 20, Increment = 1, Value = mTable.RowHeight};


            SetUpDateFormatControl();
        }

        /// <summary>
        /// Fills the date combo. Entry 0 is the localized default; the other entries follow
        /// OrderList.Values, each shown as a sample date formatted with that value. The entry whose
        /// value equals the table's DateFormat is selected. The OK handler maps the selection back
        /// through GetID(index - 1), so both rely on this entry order.
        /// </summary>
        private void SetUpDateFormatControl()
        {
            var lstItems = new List<string>();
            var selectedIndex = 0;
            var counter = 0;
            var DateTemplates = mppFile.OptionsViewDate;

            lstItems.Add(mppFile.Lang.HPVDictionary["kTools_Options_View_DateDefault"].ToString());

            // 0xFF or a format missing from Patterns selects the default entry. A matching value
            // found in the loop below still overrides this.
            if (mTable.DateFormat == 0xFF || !DateTemplates.Patterns.Contains(mTable.DateFormat))
            {
                selectedIndex = counter;
            }

            counter++;


            foreach (int currValue in DateTemplates.OrderList.Values)
            {
                lstItems.Add(DateTemplates.GetDate(DateTemplates.DateTemplate, currValue, mppFile));

                if (currValue == mTable.DateFormat)
                {
                    selectedIndex = counter;
                }

                counter++;
            }

            dateFormat.items = lstItems;
            dateFormat.SelectItem(selectedIndex);
        }

        /// <summary>
        /// Configures the editable grid, its seven headers and the cell-edit callback. Column
        /// widths are fixed percentages of the scroll view width (18+13+11+13+13+15+15 = 98%).
        /// Example: at 500 points they are 90, 65, 55, 65, 65, 75 and 75 after truncation.
        /// </summary>
        private void SetupFieldsGrid()
        {
            dataGrid.CanEdit = true;
            dataGrid.canReorderRowsByDraggingColumn = -1;
            dataGrid.canResizeColumns = false;
            dataGrid.canReorderColumns = false;
            dataGrid.canSelectCells = true;
            dataGrid.canSelectMultipleCells = false;
            dataGrid.canSelectColumns = false;
            dataGrid.canSelectMultipleCells = false;


            // New row and header lists are created here; FillData and the row buttons add to this
            // gridContent.
            dataGrid.gridContent = new List<List<GridCellViewModelPackage>>();
            dataGrid.headerContent = new List<GridCellViewModelPackage>();

            String[] ary = headers.Split('|');

            GridCellViewModelPackage col1 = new GridCellViewModelPackage() {text = ary[0]};
            GridCellViewModelPackage col2 = new GridCellViewModelPackage() {text = ary[1]};
            GridCellViewModelPackage col3 = new GridCellViewModelPackage() {text = ary[2]};
            GridCellViewModelPackage col4 = new GridCellViewModelPackage() {text = ary[3]};
            GridCellViewModelPackage col5 = new GridCellViewModelPackage() {text = ary[4]};
            GridCellViewModelPackage col6 = new GridCellViewModelPackage() {text = ary[5]};
            GridCellViewModelPackage col7 = new GridCellViewModelPackage() {text = ary[6]};

            var columnWidth = dataGrid.EnclosingScrollView.Frame.Width;

            col1.width = (int) (columnWidth * 18 / 100);
            col2.width = (int) (columnWidth * 13 / 100);
            col3.width = (int) (columnWidth * 11 / 100);
            col4.width = (int) (columnWidth * 13 / 100);
            col5.width = (int) (columnWidth * 13 / 100);
            col6.width = (int) (columnWidth * 15 / 100);
            col7.width = (int) (columnWidth * 15 / 100);

            dataGrid.RowHeight = 26;

            dataGrid.headerContent.Add(col1);
            dataGrid.headerContent.Add(col2);
            dataGrid.headerContent.Add(col3);
            dataGrid.headerContent.Add(col4);
            dataGrid.headerContent.Add(col5);
            dataGrid.headerContent.Add(col6);
            dataGrid.headerContent.Add(col7);


            dataGrid.headerHeight = 22;

            // Every header is marked editable and given alignment code 1 before the list settings
            // are applied per column.
            dataGrid.headerContent.ForEach( header => {header.textAlignment = 1; header.isEditable = true;});
            
                col1.dataType = MPPFieldType.MPPTextList;
                col1.ItemList = fields;
                col1.isListStrict = true;

                col2.dataType = MPPFieldType.MPPTextList;
                col2.ItemList = alignModeList;
                col2.isListStrict = true;

               

                col5.dataType = MPPFieldType.MPPTextList;
                col5.ItemList = alignModeList;
                col2.isListStrict = true;

               

                col6.dataType = MPPFieldType.MPPTextList;
                col6.ItemList = boolList;
                col2.isListStrict = true;

                col3.isEditable = false;
               

                col7.dataType = MPPFieldType.MPPTextList;
                col7.ItemList = boolList;
           

            dataGrid.Populate();

            // Runs after a cell edit. It checks the new text for its column, then writes it or
            // restores the previous text after an alert.
            dataGrid.editingEnded = (row, column, newValue) =>
            {
                try
                {
                    if (column == 0) //field name
                    {
                        String oldvalue = "";

                        if (row < dataGrid.gridContent.Count)
                        {
                            oldvalue = dataGrid.gridContent[row][column].text;
                        }

                        // A field name must match an entry of the field list exactly. If it is
                        // rejected and the cell was empty, the handler returns without filling
                        // defaults or reloading.
                        if (fields.Contains(newValue)) // if field name exists
                        {
                            dataGrid.SetValueForCell(row, column, newValue);
                        }
                        else
                        {
                            new NSAlert()
                            {
                                AlertStyle = NSAlertStyle.Critical,
                                InformativeText = MsgFields[(int) Columns.FIELD_NAME].Replace("\"name\"", newValue)
                            }.RunModal();

                            if (oldvalue == "")
                            {
                                return;
                            }

                            dataGrid.SetValueForCell(row, column, oldvalue);
                        }


                        // Empty cells 1 to 6 of the row get defaults. Both alignments take the
                        // first alignment word (Left), width becomes 10 with a stepper that allows
                        // up to 200, and both wrappings take the first yes/no word (Yes). Title
                        // has no branch and stays empty. Example: choosing a field on a blank row
                        // gives Left, 10, empty, Left, Yes, Yes.
                        for (int i = 1; i <= 6; i++)
                        {
                            GridCellViewModelPackage dvmitem = dataGrid.gridContent[row][i];

                            if (dvmitem.text == "")
                            {
                                if (i == (int) Columns.ALIGN_DATA || i == (int) Columns.ALIGN_TITLE)
                                {
                                    dvmitem.text = col2.ItemList[0];
                                }


                                if (i == (int) Columns.SIZE)
                                {
                                    dvmitem.mppData = new TextFieldWithStepper.StepperModel()
                                    {
                                        Min = 1,
                                        Increment = 1,
                                        Max = 200,
                                        Value = 10,
                                    };
                                    dvmitem.text = "10";
                                    dvmitem.dataType = MPPFieldType.MPPNumber;
                                    dvmitem.isEditable = true;
                                    dvmitem.Selectable = true;
                                }

                                if (i == (int) Columns.HEADER_WRAPPING)
                                {
                                    dvmitem.text = col6.ItemList[0];
                                }

                                if (i == (int) Columns.TEXT_WRAPPING)
                                {
                                    dvmitem.text = col7.ItemList[0];
                                }
                            }
                        }
                    }

                    else if (column == (int) Columns.ALIGN_DATA ||
                             column == (int) Columns.ALIGN_TITLE) // align data or align title
                    {
                        String oldvalue = "";

                        if (row < dataGrid.gridContent.Count)
                        {
                            oldvalue = dataGrid.gridContent[row][column].text;
                        }

                        // A previously empty alignment cell is restored as Left when the new text
                        // is rejected.
                        if (String.Equals(oldvalue, String.Empty))
                        {
                            oldvalue = m_Left;
                        }


                        // The text is checked against the current (possibly localized) words, so
                        // it must match exactly.
                        if (!newValue.Equals(m_Left) && !newValue.Equals(m_Right) && !newValue.Equals(m_Center))
                        {
                            NSAlert msgBox = new NSAlert();

                            if (column == (int) Columns.ALIGN_DATA)
                            {
                                msgBox.AlertStyle = NSAlertStyle.Critical;
                                msgBox.InformativeText =
                                    MsgFields[(int) Columns.ALIGN_DATA].Replace("\"name\"", newValue);
                            }
                            else
                            {
                                msgBox.AlertStyle = NSAlertStyle.Critical;
                                msgBox.InformativeText =
                                    MsgFields[(int) Columns.ALIGN_TITLE].Replace("\"name\"", newValue);
                            }

                            msgBox.RunModal();

                            dataGrid.SetValueForCell(row, column, oldvalue);
                            return;
                        }
                        else
                        {
                            dataGrid.SetValueForCell(row, column, newValue);
                        }
                    }

                    else if (column == (int) Columns.HEADER_WRAPPING ||
                             column == (int) Columns.TEXT_WRAPPING) // wrapping options
                    {
                        String oldvalue = "";

                        if (row < dataGrid.gridContent.Count)
                        {
                            oldvalue = dataGrid.gridContent[row][column].text;
                        }

                        // A previously empty wrapping cell is restored as No when the new text is
                        // rejected. Both wrapping columns show the header-wrapping message.
                        if (oldvalue == String.Empty)
                        {
                            oldvalue = m_No;
                        }


                        if (newValue != m_Yes && newValue != m_No)
                        {
                            new NSAlert()
                            {
                                AlertStyle = NSAlertStyle.Critical,
                                InformativeText =
                                    MsgFields[(int) Columns.HEADER_WRAPPING].Replace("\"name\"", newValue)
                            }.RunModal();

                            dataGrid.SetValueForCell(row, column, oldvalue);
                            return;
                        }
                        else
                        {
                            dataGrid.SetValueForCell(row, column, newValue);
                        }
                    }

                    else
                    {
                        // Width and title text are accepted as typed; width is parsed later by the
                        // OK handler.
                        dataGrid.SetValueForCell(row, column, newValue);
                        dataGrid.gridContent[row][column].isEditable = true;
                    }
                }
                catch (FormatException)
                {
                }
                catch (InvalidOperationException)
                {
                }

                // Runs after accepted edits and after a swallowed FormatException or
                // InvalidOperationException. The early returns above skip this reload.
                dataGrid.ReloadData();
            };
        }

        /// <summary>
        /// For any language other than "En", replaces button, label and header texts, messages, and
        /// the static alignment and yes/no words with dictionary entries, and resizes the affected
        /// controls. It must run before any cell text is created, because cell text is parsed by
        /// comparison with these words.
        /// </summary>
        private void SetLanguage()
        {
            if (Global.Language != "En")
            {
                okButton.Title = Global.lang.HPVDictionary["kOK"].ToString();
                cancelButton.Title = Global.lang.HPVDictionary["kCancel"].ToString();
                helpBtn.Title = MyDocument.GetRibbonText("kHelp");
                cutRowButton.Title = Global.lang.HPVDictionary["kFRMTable_CutRow"].ToString();
                cutRowButton.SizeToFit();
                copyRowButton.Title = Global.lang.HPVDictionary["kFRMTable_CopyRow"].ToString();
                copyRowButton.SizeToFit();
                pasteRowButton.Title = Global.lang.HPVDictionary["kFRMTable_PasteRow"].ToString();
                pasteRowButton.SizeToFit();
                insertRowButton.Title = Global.lang.HPVDictionary["kFRMTable_InsertRow"].ToString();
                insertRowButton.SizeToFit();
                deleteRowButton.Title = Global.lang.HPVDictionary["kFRMTable_DeleteRow"].ToString();
                deleteRowButton.SizeToFit();
                checkBoxShowInMenu.Title = Global.lang.HPVDictionary["kFRMTable_ShowInMenu"].ToString();
                labelDateFormat.StringValue = Global.lang.HPVDictionary["kFRMTable_DateFormat"].ToString();
                labelDateFormat.SizeToFit();
                tableNameLabel.StringValue = Global.lang.HPVDictionary["kFRMTable_Name"].ToString();
                tableNameLabel.SizeToFit();
                rowHeightLabel.StringValue = Global.lang.HPVDictionary["kFRMTable_RowHeight"].ToString();
                rowHeightLabel.SizeToFit();
                labelTable.StringValue = Global.lang.HPVDictionary["kTable"].ToString();
                labelTable.SizeToFit();

                checkBoxLockFirstColumn.Title = Global.lang.HPVDictionary["kFRMTable_LockFirstColumn"].ToString();

                headers = Global.lang.HPVDictionary["kFRMTable_Header"].ToString();
                Msg1 = Global.lang.HPVDictionary["kFRMTable_Msg1"].ToString();
                Msg3 = Global.lang.HPVDictionary["kFRMTable_Msg3"].ToString();

                MsgFields[0] = Global.lang.HPVDictionary["kFRMTable_MsgFields0"].ToString();
                MsgFields[1] = Global.lang.HPVDictionary["kFRMTable_MsgFields1"].ToString();
                MsgFields[2] = Global.lang.HPVDictionary["kFRMTable_MsgFields2"].ToString();
                MsgFields[3] = Global.lang.HPVDictionary["kFRMTable_MsgFields3"].ToString();
                MsgFields[4] = Global.lang.HPVDictionary["kFRMTable_MsgFields4"].ToString();
                MsgFields[5] = Global.lang.HPVDictionary["kFRMTable_MsgFields5"].ToString();

                m_Left = Global.lang.HPVDictionary["kFRMPageSetup_Header_Left"].ToString();
                m_Center = Global.lang.HPVDictionary["kFRMPageSetup_Header_Center"].ToString();
                m_Right = Global.lang.HPVDictionary["kFRMPageSetup_Header_Right"].ToString();

                // Items are replaced in place so every holder of alignModeList sees the localized
                // words.
                alignModeList[0] = m_Left;
                alignModeList[1] = m_Center;
                alignModeList[2] = m_Right;

                m_Yes = Global.lang.HPVDictionary["kBool_yes"].ToString();
                m_No = Global.lang.HPVDictionary["kBool_no"].ToString();

                boolList[0] = Global.lang.HPVDictionary["kBool_yes"].ToString();
                boolList[1] = Global.lang.HPVDictionary["kBool_no"].ToString();
            }
        }

        /// <summary>
        /// Ends the modal state, clears running so the showDialog loop exits, and clears the
        /// application flag that showDialog set.
        /// </summary>
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            NSApplication.SharedApplication.StopModal();
            running = false;
            AppDelegate.IsTableDefinitionGrid = false;
        }

        /// <summary>
        /// Blocks the caller until the window closes. Each pass lets the modal session handle its
        /// events, then waits in the current run loop for the next input. The loop stops when
        /// running turns false or the session returns anything other than Continue.
        /// </summary>
        public void showDialog()
        {
            AppDelegate.IsTableDefinitionGrid = true;
            Window.Center();
            running = true;
            session = NSApplication.SharedApplication.BeginModalSession(Window);
            long result = (long) NSModalResponse.Continue;

            // Loop, running the modal session.
            while (running && result == (long) NSModalResponse.Continue)
            {
                result = NSApplication.SharedApplication.RunModalSession(session);
                NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
            }

            NSApplication.SharedApplication.EndModalSession(session);
        }

        /// <summary>
        /// Outlets are connected from the nib before AwakeFromNib runs.
        /// </summary>
        [Outlet]
        NSButton cancelButton { get; set; }

        [Outlet]
        NSButton checkBoxLockFirstColumn { get; set; }

        [Outlet]
        NSButton checkBoxShowInMenu { get; set; }

        [Outlet]
        NSButton copyRowButton { get; set; }

        [Outlet]
        NSButton cutRowButton { get; set; }

        [Outlet]
        EditableGrid dataGrid { get; set; }

        [Outlet]
        StrictComboBox dateFormat { get; set; }

        [Outlet]
        NSButton deleteRowButton { get; set; }

        [Outlet]
        TextFieldWithStepper heightField { get; set; }

        [Outlet]
        NSButton helpBtn { get; set; }

        [Outlet]
        NSButton insertRowButton { get; set; }

        [Outlet]
        NSTextField labelDateFormat { get; set; }

        [Outlet]
        NSTextField labelTable { get; set; }

        [Outlet]
        NSButton okButton { get; set; }

        [Outlet]
        NSButton pasteRowButton { get; set; }

        [Outlet]
        NSTextField rowHeightLabel { get; set; }

        [Outlet]
        NSTextField tableName { get; set; }

        [Outlet]
        NSTextField tableNameLabel { get; set; }

        /// <summary>
        /// Disposes each connected outlet and clears its reference; outlets that are already null
        /// are skipped.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (cancelButton != null)
            {
                cancelButton.Dispose();
                cancelButton = null;
            }

            if (checkBoxLockFirstColumn != null)
            {
                checkBoxLockFirstColumn.Dispose();
                checkBoxLockFirstColumn = null;
            }

            if (checkBoxShowInMenu != null)
            {
                checkBoxShowInMenu.Dispose();
                checkBoxShowInMenu = null;
            }

            if (copyRowButton != null)
            {
                copyRowButton.Dispose();
                copyRowButton = null;
            }

            if (cutRowButton != null)
            {
                cutRowButton.Dispose();
                cutRowButton = null;
            }

            if (dataGrid != null)
            {
                dataGrid.Dispose();
                dataGrid = null;
            }

            if (dateFormat != null)
            {
                dateFormat.Dispose();
                dateFormat = null;
            }

            if (deleteRowButton != null)
            {
                deleteRowButton.Dispose();
                deleteRowButton = null;
            }

            if (heightField != null)
            {
                heightField.Dispose();
                heightField = null;
            }

            if (insertRowButton != null)
            {
                insertRowButton.Dispose();
                insertRowButton = null;
            }

            if (labelDateFormat != null)
            {
                labelDateFormat.Dispose();
                labelDateFormat = null;
            }

            if (labelTable != null)
            {
                labelTable.Dispose();
                labelTable = null;
            }

            if (okButton != null)
            {
                okButton.Dispose();
                okButton = null;
            }

            if (pasteRowButton != null)
            {
                pasteRowButton.Dispose();
                pasteRowButton = null;
            }

            if (rowHeightLabel != null)
            {
                rowHeightLabel.Dispose();
                rowHeightLabel = null;
            }

            if (tableName != null)
            {
                tableName.Dispose();
                tableName = null;
            }

            if (tableNameLabel != null)
            {
                tableNameLabel.Dispose();
                tableNameLabel = null;
            }

            if (helpBtn != null)
            {
                helpBtn.Dispose();
                helpBtn = null;
            }
        }
    }
}
