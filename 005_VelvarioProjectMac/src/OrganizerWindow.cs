/*
 * Runs a modal two-pane organizer for a project document. Each tab lists one kind of item (views,
 * tables, filters, calendars, reports, and a groups tab that is removed at start) for a left file
 * and a right file. The user can copy the selected item to the other file, rename it or delete it.
 * The constructor builds the file list, fills every pair of comboboxes with the files' display
 * strings, and wires combobox, table, button and radio events. The handlers share FileLeft,
 * FileRight and ActiveLeft: a click in a table makes its side the source, and copy, rename and
 * delete read the selected item from that side, run guard checks that may show a warning, change
 * the OFile and reload the affected lists through the matching Set…Items method. showDialog runs
 * the window modally until it closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.CodeDom.Compiler;

using AppKit;
using Foundation;
using Mpp = ValdeTra.Mpp;

namespace Velvario.ProjectMac
{
	/// <summary>
	/// Registered with the Objective-C runtime as OrganizerWindow, the same name passed to the base
	/// constructor as the window nib, so the nib's outlets below bind to this controller.
	/// </summary>
	[Register("OrganizerWindow")]
	public class OrganizerWindow : AppKit.NSWindowController
	{
		#region	Data
		/// <summary>
		/// The file listed in the left tables of every tab. Copy handlers take it as the source
		/// while ActiveLeft is true and as the destination otherwise. The left combobox handlers
		/// replace it, and SetReportsItems also replaces it whenever it fills the left side.
		/// </summary>
		private OFile FileLeft = null;
        /// <summary>
        /// Counterpart of FileLeft for the right tables. SetFiles points it at the second file when
        /// one exists, so the two sides start on different files when possible.
        /// </summary>
        private OFile FileRight = null;
        /// <summary>
        /// Copy button labels filled by SetLanguage: sCopyL ends in " &gt;&gt;" for copying left to
        /// right, sCopyR starts with "&lt;&lt; " for right to left, and sCopyU is the upgrade-mode
        /// label. The click handlers switch between the first two as the active side changes.
        /// </summary>
        private string sCopyL;
        private string sCopyR;
        private string sCopyU;
        /// <summary>
        /// sCancel is the normal cancel text. sCancelU, taken from the close text, replaces it in
        /// upgrade mode and, through the bClose checks in the Set…Items methods, after the first
        /// change in any tab.
        /// </summary>
        private string sCancel;
        private string sCancelU;
        /// <summary>
        /// Template holding the placeholder $ITEMS$, which SetLanguage replaces with a plural tab
        /// label to build each "available" label.
        /// </summary>
        private string sAvailable;
        /// <summary>
        /// Warning texts for the guard checks. sCopyMsg is shown by CheckFiles when source and
        /// destination are the same OFile. sDeleteMsg and sRenameMsg carry a $NAME$ placeholder.
        /// sInUseViewMsg uses $VIEW$, sGroupMsg uses $GROUP$ and sInUseTableMsg uses $TABLE$.
        /// </summary>
        private string sCopyMsg;
        private string sDeleteMsg;
        private string sRenameMsg;
        private string sInUseViewMsg;
        private string sDefaultViewMsg;
        private string sFilterMsg;
        private string sGroupMsg;
        private string sInUseTableMsg;
        private string sCalendarMsg;
        /// <summary>
        /// Plural item names. The calendars, filters, tables, views and reports values are read
        /// back from the localized tab labels in SetLanguage and fed into the "available" labels.
        /// </summary>
        private string sCalendars;
        private string sFilters;
        private string sGroups;
        private string sTables;
        private string sViews;
        private string sReports;
        /// <summary>
        /// Singular item names passed to the copy and rename dialogs as the kind of item. Tables,
        /// filters and groups prefix them with sTask or sResource.
        /// </summary>
        private string sCalendar; 
        private string sFilter;
        private string sGroup;
        private string sTable;
        private string sView;
        private string sReport;
        /// <summary>
        /// Lower-case task and resource words, each with a trailing space, so that sTask + sTable
        /// reads as two words in the dialogs.
        /// </summary>
        private string sTask;
        private string sResource;
        /// <summary>
        /// Becomes true after the first successful copy, rename or delete in any tab. From then on
        /// every Set…Items call switches its tab's cancel button to sCancelU.
        /// </summary>
        private bool bClose = false;

        /// <summary>
        /// Maps a combobox entry back to its OFile. It is keyed by OFile.ToString(), so the entries
        /// shown in the comboboxes are exactly these keys.
        /// </summary>
        private Dictionary<string, OFile> stringToFileDictionary;

        /// <summary>
        /// Reverse of stringToFileDictionary. getComboBoxIndexForFile uses it to find which
        /// combobox entry shows a given file.
        /// </summary>
        private Dictionary<OFile, string> fileToStringDictionary;

        /// <summary>
        /// Positions of the tab items in tabView. SetLanguage and tabControl_SelectedIndexChanged
        /// use them to pick a tab. There is no constant for the groups tab.
        /// </summary>
        private const int tabViewsIndex = 0;
        private const int tabTablesIndex = 1;
        private const int tabFiltersIntex = 2;
        private const int tabCalendarsIndex = 3;
        private const int tabReportsIndex = 4;
        
        /// <summary>
        /// The document whose file is the first entry in Files. It also provides the rights check,
        /// ribbon texts and view rebuilding.
        /// </summary>
        private MyDocument _document;

        /// <summary>
        /// True while the left table is the source side. Table clicks set it, and every tab change
        /// resets it to true. The Set…Items methods select row 0 only in the table of the active
        /// side.
        /// </summary>
        private bool ActiveLeft = true;
        /// <summary>
        /// When true, SetFiles disables the left comboboxes and hides the delete buttons. Copy
        /// buttons then show sCopyU and are enabled only while the left side is active.
        /// </summary>
        private bool UpgradeMode;
        /// <summary>
        /// One OFile per available file, sorted by the OFile comparison. SetFiles builds both
        /// dictionaries and the shared combobox entry list from it.
        /// </summary>
        private ArrayList Files;
        #endregion
        
        /// <summary>
        /// Main entry point. It stores the mode and document before calling Set, because Set reads
        /// both while it fills the controls.
        /// </summary>
        public OrganizerWindow(MyDocument document, bool Upgrade = false)
            : base("OrganizerWindow")
        {
            UpgradeMode = Upgrade;
            _document = document;
            // SetLanguage inside Set touches Window first. Reading the window makes the controller
            // load its nib, so the outlets used afterwards are connected.
            Set();
        }
        
        // Called when created from unmanaged code
        public OrganizerWindow (ObjCRuntime.NativeHandle handle) : base (handle)
        {
            // Initialize does no setup. A controller built through this constructor or the coder
            // one does not run Set, so its lists, strings and events stay unset.
            Initialize ();
        }
        // Called when created directly from a XIB file
		[Export ("initWithCoder:")]
        public OrganizerWindow (NSCoder coder) : base (coder)
        {
            Initialize ();
        }
        // Shared initialization code
        void Initialize ()
        {
        }

        /// <summary>
        /// Implements Window DidLoad Function 
        /// </summary>
        public override void WindowDidLoad()
        {
            // Records the dialog's type name in the tracking log once the window is loaded.
            base.WindowDidLoad();
            // Add support to store the Form name in Log
            ValdeTra.src.support.Tracking.Tracking.Track_DialogOpened(GetType().Name);
        }

        #region Window Lifecycle

        /// <summary>
        /// Implements AwakeFromNib Function to Initialize the Controls
        /// </summary>
        public override void AwakeFromNib()
        {
            // Centers the window when the nib objects are awakened, before the modal session in
            // showDialog shows it.
            base.AwakeFromNib();
            Window.Center();
            Initialize();
        }

        #endregion


        /// <summary>
        /// Shows the organizer modally. It does nothing when the document denies the organizer
        /// function, and otherwise returns only after the window closes.
        /// </summary>
        public void showDialog()
        {
            // CheckRightsForFunc decides whether the organizer may open. On false the window is
            // never run or shown.
            if (!_document.CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.organizer))
            {
                return;
            }
            // Blocks here in a modal session until StopModal is called in WindowWillClose.
            NSApplication.SharedApplication.RunModalForWindow(this.Window);
            // Once the modal session has ended, the window is removed from the screen.
            this.Window.OrderOut(this);
        }

        /// <summary>
        /// Exported under the windowWillClose: selector. Stopping the modal session here is what
        /// lets RunModalForWindow in showDialog return when the window closes, including through
        /// buttonCancel_Click.
        /// </summary>
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            NSApplication.SharedApplication.StopModal();
        }

        #region Functions

        /// <summary>
        /// Order matters here. SetLanguage must run first because SetFiles uses sCancel, sCancelU,
        /// sCopyL and sCopyU for button titles.
        /// </summary>
        private void Set()
        {
            this.SetLanguage();
            this.SetFiles();
            // Removes the groups tab from the tab view. SetFiles still fills and wires the groups
            // controls, but their tab is no longer shown.
            tabView.Remove(groupTabViewItem);
        }

        /// <summary>
        /// Turns a combobox selection into its OFile: the selected index picks the display string
        /// from the combobox entries, and stringToFileDictionary maps that string back to the file.
        /// </summary>
        private OFile getFileFromCombobox(StrictComboBox comboBox)
        {
            return stringToFileDictionary[comboBox.items[(int) comboBox.SelectedIndex]];
        } 

        /// <summary>
        /// Linear search for the entry whose text equals the file's display string. String ==
        /// compares contents, so any entry with the same text counts as a match.
        /// </summary>
        private int getComboBoxIndexForFile(StrictComboBox comboBox, OFile file)
        {
            for (var i = 0; i < comboBox.items.Count; i++)
            {
                if (comboBox.items[i] == fileToStringDictionary[file])
                {
                    return i;
                }
            }

            // Reached only when the file's string is not among the entries. The file is a key of
            // fileToStringDictionary, since the lookup above would already have thrown otherwise.
            throw new Exception("Searched file not found in combobox. This should never happen." +
                comboBox.ToString() + "\t" + file.ToString());
        }

        /// <summary>
        /// Brings both calendar panes in line with FileLeft and FileRight when the calendars tab is
        /// selected. A pane is reloaded directly only when its combobox already shows the right
        /// file. Otherwise only the combobox selection is moved, and its SelectionChanged handler
        /// from SetComboBoxes is the path that calls SetCItems.
        /// </summary>
        private void SetCalendars()
        {
            if (getFileFromCombobox(this.calendarsAvailableInLeftComboBox) != FileLeft)
            {
                this.calendarsAvailableInLeftComboBox.SelectItem(
                    this.getComboBoxIndexForFile(calendarsAvailableInLeftComboBox, FileLeft));
            }
            else
            {
                this.SetCItems(FileLeft, true);
            }
            if (getFileFromCombobox(this.calendarsAvailableInRightComboBox) != FileRight)
            {
                this.calendarsAvailableInRightComboBox.SelectItem(
                    this.getComboBoxIndexForFile(calendarsAvailableInRightComboBox, FileRight));
            }
            else
            {
                this.SetCItems(FileRight, false);
            }
            // Resets the copy label to its left-to-right form, matching
            // tabControl_SelectedIndexChanged resetting ActiveLeft to true before calling this.
            this.calendarsCopyButton.Title = (UpgradeMode) ? sCopyU : sCopyL;
        }

        /// <summary>
        /// Builds the list of files and the lookups between files and their display strings. It
        /// fills all twelve comboboxes with the same entries and applies the upgrade-mode settings
        /// per tab. It then loads the views tab and wires combobox, table, tab, button and radio
        /// events.
        /// </summary>
        private void SetFiles()
        {
            //Schedule
            this.Files = new ArrayList();
            //currentFile
            OFile ofile = new OFile(null);
            // The first OFile gets the document's file. Both sides start on it, so with no second
            // file every copy attempt meets CheckFiles with source equal to destination.
            ofile.MPPFile = this._document.mppFile;
            this.Files.Add(ofile);
            this.FileLeft = ofile;
            this.FileRight = ofile;
            //schdeule2
            if (AlveTra.Global.app.mFile != null)
            {
                // A second OFile is built from AlveTra.Global.app.mFile, its MPPFile is set to the
                // document's file like the first, and it becomes the right side.
                ofile = new OFile(AlveTra.Global.app.mFile);
                ofile.MPPFile = this._document.mppFile;
                this.Files.Add(ofile);
                this.FileRight = ofile;
            }
            // Sorts by OFile's own comparison, so index 0 need not be the document's file. That is
            // why SetViews(true) later looks up the combobox index of each file instead of
            // assuming 0 and 1.
            this.Files.Sort();

            stringToFileDictionary = new Dictionary<string, OFile>();

            fileToStringDictionary = new Dictionary<OFile, string>();

            // One list of display strings, in sorted order, shared by every combobox. Combobox
            // index i therefore means the same file in all of them.
            var strList = new List<string>();
            foreach (var item in this.Files)
            {
                // The display string is the key of both dictionaries. Dictionary.Add throws
                // ArgumentException if two files give the same text.
                var str = item.ToString();
                strList.Add(str);
                stringToFileDictionary.Add(str, (OFile) item);
                fileToStringDictionary.Add((OFile) item, str);
            }

            this.reportsAvailableInLeftComboBox.items = strList;
            this.reportsAvailableInLeftComboBox.Enabled = !this.UpgradeMode;
            // The left combobox starts on the first sorted entry and the right one on the second.
            // This is repeated below for calendars, filters, groups, tables and views.
            this.reportsAvailableInLeftComboBox.SelectItem(0);

            this.reportsAvailableInRightComboBox.items = strList;
            this.reportsAvailableInRightComboBox.SelectItem(1);

            // In upgrade mode the cancel button carries the close text from the start, instead of
            // only after bClose becomes true.
            this.reportsCancelButton.Title = (this.UpgradeMode) ? this.sCancelU : this.sCancel;

            // Deleting is not offered in upgrade mode. The same line follows for every other tab.
            this.reportsDeleteButton.Hidden = this.UpgradeMode;

            this.calendarsAvailableInLeftComboBox.items = strList;
            this.calendarsAvailableInLeftComboBox.Enabled = !this.UpgradeMode;
            this.calendarsAvailableInLeftComboBox.SelectItem(0);
            
            this.calendarsAvailableInRightComboBox.items = strList;
            this.calendarsAvailableInRightComboBox.SelectItem(1);
            
            this.calendarsCancelButton.Title = (this.UpgradeMode) ? this.sCancelU : this.sCancel;
            
            this.calendarsDeleteButton.Hidden = this.UpgradeMode;
            
            this.filtersAvailableInLeftComboBox.items = strList;
            this.filtersAvailableInLeftComboBox.Enabled = !this.UpgradeMode;
            this.filtersAvailableInLeftComboBox.SelectItem(0);
            
            this.filtersAvailableInRIghtComboBox.items = strList;
            this.filtersAvailableInRIghtComboBox.SelectItem(1);
            
            this.filtersCancelButton.Title = (this.UpgradeMode) ? this.sCancelU : this.sCancel;
            
            this.filtersDeleteButton.Hidden = this.UpgradeMode;

            
            this.groupsAvailableInLeftComboBox.items = strList;
            this.groupsAvailableInLeftComboBox.Enabled = !UpgradeMode;
            this.groupsAvailableInLeftComboBox.SelectItem(0);
            
            this.groupsAvailableInRightComboBox.items = strList;
            this.groupsAvailableInRightComboBox.SelectItem(1);
            
            this.groupsCancelButton.Title = (this.UpgradeMode) ? this.sCancelU : this.sCancel;
            
            this.groupsDeleteButton.Hidden = this.UpgradeMode;
            
            this.tablesAvailableInLeftComboBox.items = strList;
            this.tablesAvailableInLeftComboBox.Enabled = !UpgradeMode;
            this.tablesAvailableInLeftComboBox.SelectItem(0);
            
            this.tablesAvailableInRightCombobox.items = strList;
            this.tablesAvailableInRightCombobox.SelectItem(1);
            
            this.tablesCancelButton.Title = (UpgradeMode) ? this.sCancelU : this.sCancel;
            
            this.tablesDeleteButton.Hidden = this.UpgradeMode;
            
            this.viewsAvailableInLeftComboBox.items = strList;
            this.viewsAvailableInLeftComboBox.Enabled = !UpgradeMode;
            this.viewsAvailableInLeftComboBox.SelectItem(0);
            
            this.viewsAvailableInRIghtComboBox.items = strList;
            this.viewsAvailableInRIghtComboBox.SelectItem(1);
            
            this.viewsCancelButton.Title = (UpgradeMode) ? this.sCancelU : this.sCancel;
            
            this.viewsDeleteButton.Hidden = this.UpgradeMode;
            
            // Fills the views tab immediately, since it is the tab shown at index 0. The other
            // tabs are filled when tabControl_SelectedIndexChanged selects them.
            this.SetViews(true);
            
            // Selection handlers are attached only after all the SelectItem calls above.
            this.SetComboBoxes();
            
            this.SetTableViews();
            
            // From here on, each tab switch resets ActiveLeft and refreshes the newly selected
            // tab.
            this.tabView.DidSelect += tabControl_SelectedIndexChanged;
			
            this.SetButtons();
            
            this.SetRadioButtons();
        }
        

        /// <summary>
        /// Same scheme as SetCalendars for filters. SetFItems also reads the filters radio pair, so
        /// the radio state must be set before this runs.
        /// </summary>
        private void SetFilters()
        {
            if (getFileFromCombobox(this.filtersAvailableInLeftComboBox) != FileLeft)
            {
                this.filtersAvailableInLeftComboBox.SelectItem(
                    this.getComboBoxIndexForFile(filtersAvailableInLeftComboBox, FileLeft));
            }
            else
            {
                this.SetFItems(FileLeft, true);
            }
            if (getFileFromCombobox(this.filtersAvailableInRIghtComboBox) != FileRight)
            {
                this.filtersAvailableInRIghtComboBox.SelectItem(
                    this.getComboBoxIndexForFile(filtersAvailableInRIghtComboBox, FileRight));
            }
            else
            {
                this.SetFItems(FileRight, false);
            }
            this.filtersCopyButton.Title = (UpgradeMode) ? sCopyU : sCopyL;
        }

        /// <summary>
        /// Same scheme for groups, with the groups radio pair deciding task or resource groups.
        /// </summary>
        private void SetGroups()
        {
            if (getFileFromCombobox(this.groupsAvailableInLeftComboBox) != FileLeft)
            {
                this.groupsAvailableInLeftComboBox.SelectItem(
                    this.getComboBoxIndexForFile(groupsAvailableInLeftComboBox, FileLeft));
            }
            else
            {
                this.SetGItems(FileLeft, true);
            }
            if (getFileFromCombobox(this.groupsAvailableInRightComboBox) != FileRight)
            {
                this.groupsAvailableInRightComboBox.SelectItem(
                    this.getComboBoxIndexForFile(groupsAvailableInRightComboBox, FileRight));
            }
            else
            {
                this.SetGItems(FileRight, false);
            }
            this.groupsCopyButton.Title = (this.UpgradeMode) ? this.sCopyU : this.sCopyL;
        }

        /// <summary>
        /// Same scheme for tables. The tables radio pair decides which tables SetTItems keeps.
        /// </summary>
        private void SetTables()
        {
            if (getFileFromCombobox(this.tablesAvailableInLeftComboBox) != FileLeft)
            {
                this.tablesAvailableInLeftComboBox.SelectItem(
                    this.getComboBoxIndexForFile(tablesAvailableInLeftComboBox, FileLeft));
            }
            else
            {
                this.SetTItems(FileLeft, true);
            }
            if (getFileFromCombobox(this.tablesAvailableInRightCombobox) != FileRight)
            {
                this.tablesAvailableInRightCombobox.SelectItem(
                    this.getComboBoxIndexForFile(tablesAvailableInRightCombobox, FileRight));
            }
            else
            {
                this.SetTItems(FileRight, false);
            }
            this.tablesCopyButton.Title = (this.UpgradeMode) ? this.sCopyU : this.sCopyL;
        }

        /// <summary>
        /// With all set, as SetFiles does, both comboboxes are moved to FileLeft and FileRight and
        /// both panes are reloaded directly, whatever the current selection. Otherwise it follows
        /// the same scheme as SetCalendars.
        /// </summary>
        private void SetViews(bool all = false)
        {
            if (all)
            {
                this.viewsAvailableInLeftComboBox.SelectItem(
                    getComboBoxIndexForFile(viewsAvailableInLeftComboBox, FileLeft));
                this.SetVItems(FileLeft, true);
                this.viewsAvailableInRIghtComboBox.SelectItem(
                    getComboBoxIndexForFile(viewsAvailableInRIghtComboBox, FileRight));
                this.SetVItems(FileRight, false);
            }
            else
            {
                if (getFileFromCombobox(this.viewsAvailableInLeftComboBox) != FileLeft)
                {
                    this.viewsAvailableInLeftComboBox.SelectItem(
                        this.getComboBoxIndexForFile(viewsAvailableInLeftComboBox, FileLeft));
                }
                else
                {
                    this.SetVItems(FileLeft, true);
                }
                if (getFileFromCombobox(this.viewsAvailableInRIghtComboBox) != FileRight)
                {
                    this.viewsAvailableInRIghtComboBox.SelectItem(
                        this.getComboBoxIndexForFile(viewsAvailableInRIghtComboBox, FileRight));
                }
                else
                {
                    this.SetVItems(FileRight, false);
                }
            }
            this.viewsCopyButton.Title = (this.UpgradeMode) ? this.sCopyU : this.sCopyL;
        }

        /// <summary>
        /// Same scheme as SetCalendars, but SetReportsItems also writes the file back into FileLeft
        /// or FileRight.
        /// </summary>
        private void SetReports()
        {
            if (getFileFromCombobox(this.reportsAvailableInLeftComboBox) != FileLeft)
            {
                this.reportsAvailableInLeftComboBox.SelectItem(
                    this.getComboBoxIndexForFile(reportsAvailableInLeftComboBox, FileLeft));
            }
            else
            {
                this.SetReportsItems(FileLeft, true);
            }

            if (getFileFromCombobox(this.reportsAvailableInRightComboBox) != FileRight)
            {
                this.reportsAvailableInRightComboBox.SelectItem(
                    this.getComboBoxIndexForFile(reportsAvailableInRightComboBox, FileRight));
            }
            else
            {
                this.SetReportsItems(FileRight, false);
            }
            this.reportsCopyButton.Title = (this.UpgradeMode) ? this.sCopyU : this.sCopyL;
        }

        /// <summary>
        /// Shows the calendars of oFile in the left pane when bLeft is true, otherwise in the right
        /// pane. It selects row 0 only in the active side's pane, and only when the list is not
        /// empty.
        /// </summary>
        private void SetCItems(OFile oFile, bool bLeft)
        {
            // Once any change has been made, the cancel button switches to the close text. This
            // runs on every reload, not only the one after the change.
            if (this.bClose)
            {
                this.calendarsCancelButton.Title = this.sCancelU;
            }
            // Copies the file's calendars into a new typed list, so the data source holds its own
            // list rather than the file's collection.
            List<Mpp.MPXCalendar> list = new List<Mpp.MPXCalendar>();
            foreach (Mpp.MPXCalendar item in oFile.Calendars)
            {
                list.Add(item);
            }
            if (bLeft)
            {
                // The pane label shows the file's display string in quotes followed by a colon.
                // For a file whose ToString gives Plan it reads 'Plan':.
                this.calendarsSelectedFileLeftLabel.StringValue = "'" + oFile + "':";
                {
                    this.calendarsLeftTableView.DataSource = new TableViewDataSource<Mpp.MPXCalendar>(list);

                    this.calendarsLeftTableView.ReloadData();
                    // Only the pane that is the source gets a first-row selection. The other pane
                    // keeps none, so copy and rename always read from the pane that is active.
                    if ((this.ActiveLeft && list.Count > 0))
                    {
                        this.calendarsLeftTableView.SelectRow(0, false);
                        return;
                    }
                }
            }
            else
            {
                this.calendarsSelectedFileRightLabel.StringValue = "'" + oFile + "':";
                {
                    this.calendarsRightTableView.DataSource = new TableViewDataSource<Mpp.MPXCalendar>(list);
                    this.calendarsRightTableView.ReloadData();
                    if ((!this.ActiveLeft && list.Count > 0))
                    {
                        this.calendarsRightTableView.SelectRow(0, false);
                    }
                }
            }
        }

        /// <summary>
        /// Exchange sort that leaves the input list unchanged and returns a new sorted list. For
        /// example, 3,1,2 becomes 1,3,2 after comparing 3 with 1, then 1,2,3 after comparing 3 with
        /// 2. It takes n(n-1)/2 comparisons and does not keep the order of equal items.
        /// </summary>
        private List<T> sort<T>(List<T> list, IComparer<T> comparer)
        {
            T[] ts = list.ToArray();
            for (int i = 0; i < ts.Length - 1; i++)
            {
                for (int j = i + 1; j < ts.Length; j++)
                {
                    if (comparer.Compare(ts[i], ts[j]) > 0)
                    {
                        T t = ts[i];
                        ts[i] = ts[j];
                        ts[j] = t;
                    }
                }
            }
            return new List<T>(ts);
        }

        /// <summary>
        /// Shows in one pane the filters of oFile whose kind matches the radio pair, sorted by
        /// FiltersComparer. Row 0 is selected on the active side.
        /// </summary>
        private void SetFItems(OFile oFile, bool bLeft)
        {
            if (this.bClose)
            {
                this.filtersCancelButton.Title = this.sCancelU;
            }
            List<Mpp.Filter> list = new List<Mpp.Filter>();
            foreach (Mpp.Filter item in oFile.Filters)
            {
                // Keeps resource filters when the Resource radio is on and task filters otherwise.
                // Comparing the two booleans with == selects the items whose type matches the
                // radio.
                if ((item.Type == Mpp.ClassType.Resource) == (this.filtersResourceRadioButton.State == NSCellStateValue.On))
                {
                    list.Add(item);
                }
            }
            // FiltersComparer implements IComparer<object>. Because IComparer is contravariant,
            // List<Filter>.Sort accepts it. The no-filter entry sorts first and the rest follow by
            // name.
            list.Sort(new FiltersComparer());

            if (bLeft)
            {
                this.filtersSelectedFileLeftLabel.StringValue = "'" + oFile + "':";
                {
                    this.filtersLeftTableView.DataSource = new TableViewDataSource<Mpp.Filter>(list);
                    this.filtersLeftTableView.ReloadData();
                    if ((this.ActiveLeft && list.Count > 0))
                    {
                        this.filtersLeftTableView.SelectRow(0, false);
                        return;
                    }
                }
            }
            else
            {
                this.filtersSelectedFileRightLabel.StringValue = "'" + oFile + "':";
                {
                    this.filtersRightTableView.DataSource = new TableViewDataSource<Mpp.Filter>(list);
                    this.filtersRightTableView.ReloadData();
                    if ((!this.ActiveLeft && list.Count > 0))
                    {
                        this.filtersRightTableView.SelectRow(0, false);
                    }
                }
            }
        }

        /// <summary>
        /// Groups counterpart of SetFItems: groups whose kind matches the radio pair, sorted by
        /// GroupsComparer with the no-group entry first.
        /// </summary>
        private void SetGItems(OFile oFile, bool bLeft)
        {
            if (this.bClose)
            {
                this.groupsCancelButton.Title = this.sCancelU;
            }
            List<Mpp.Group> list = new List<Mpp.Group>();
            foreach (Mpp.Group item in oFile.Groups)
            {
                // Keeps resource groups when the Resource radio is on and task groups otherwise,
                // using the same boolean equality as SetFItems.
                if ((item.Type == Mpp.ClassType.Resource) == (this.groupsResourceRadioButton.State == NSCellStateValue.On))
                {
                    list.Add(item);
                }
            }
            // Sorts through the contravariant IComparer<object>, as in SetFItems.
            list.Sort(new GroupsComparer());

            if (bLeft)
            {
                this.groupsSelectedFileLeftLabel.StringValue = "'" + oFile + "':";
                {
                    this.groupsLeftTableView.DataSource = new TableViewDataSource<Mpp.Group>(list);
                    this.groupsLeftTableView.ReloadData();
                    if ((this.ActiveLeft && list.Count > 0))
                    {
                        this.groupsLeftTableView.SelectRow(0, false);
                        return;
                    }
                }
            }
            else
            {
                this.groupsSelectedFileRightLabel.StringValue = "'" + oFile + "':";
                {
                    this.groupsRightTableView.DataSource = new TableViewDataSource<Mpp.Group>(list);
                    this.groupsRightTableView.ReloadData();
                    if ((!this.ActiveLeft && list.Count > 0))
                    {
                        this.groupsRightTableView.SelectRow(0, false);
                    }
                }
            }
        }

        /// <summary>
        /// Shows in one pane the tables of oFile, or those of the document's file as described
        /// below, whose ResourceFlag matches the Resource radio. They are listed unsorted.
        /// </summary>
        private void SetTItems(OFile oFile, bool bLeft)
        {
            if (this.bClose)
            {
                this.tablesCancelButton.Title = this.sCancelU;
            }
            List<Mpp.Table> list = new List<Mpp.Table>();
            ValdeTra.Support.Collections.ArrayList tables = oFile.Tables;
            // When the document's file and oFile hold different numbers of tables, the document's
            // tables are listed instead. In that case both panes can show the same table list.
            if (_document.mppFile.Tables.Count != tables.Count)
                tables = _document.mppFile.Tables;
            foreach (Mpp.Table item in tables)
            {
                // A table is kept when its ResourceFlag equals whether the Resource radio is on.
                // For example, a flag of false with the radio on Task gives false == false, so the
                // table is kept.
                if (item.ResourceFlag == (this.tablesResourceRadioButton.State == NSCellStateValue.On))
                {
                    list.Add(item);
                }
            }
            if (bLeft)
            {
                this.tablesSelectedFileLeftLabel.StringValue = "'" + oFile + "':";
                {
                    this.tablesLeftTableView.DataSource = new TableViewDataSource<Mpp.Table>(list);
                    this.tablesLeftTableView.ReloadData();
                    if ((this.ActiveLeft && list.Count > 0))
                    {
                        this.tablesLeftTableView.SelectRow(0, false);
                        return;
                    }
                }
            }
            else
            {
                this.tablesSelectedFileRightLabel.StringValue = "'" + oFile + "':";
                {
                    this.tablesRightTableView.DataSource = new TableViewDataSource<Mpp.Table>(list);
                    this.tablesRightTableView.ReloadData();
                    if ((!this.ActiveLeft && list.Count > 0))
                    {
                        this.tablesRightTableView.SelectRow(0, false);
                    }
                }
            }
        }
        
        /// <summary>
        /// Shows in one pane the views of oFile that MacUtils.IsViewSupported accepts, in the order
        /// of the Views dictionary's values. No radio applies here.
        /// </summary>
        private void SetVItems(OFile oFile, bool bLeft)
        {
            if (this.bClose)
            {
                this.viewsCancelButton.Title = this.sCancelU;
            }
            List<Mpp.ViewData> list = new List<Mpp.ViewData>();
            foreach (Mpp.ViewData item in oFile.Views.Values)
            {
                if (MacUtils.IsViewSupported(item))
                {
                    list.Add(item);
                }
            }
            if (bLeft)
            {
                this.viewsSelectedFileLeftLabel.StringValue = "'" + oFile + "':";
                {
                    this.viewsLeftTableView.DataSource = new TableViewDataSource<Mpp.ViewData>(list);
                    this.viewsLeftTableView.ReloadData();
                    if ((this.ActiveLeft && list.Count > 0))
                    {
                        this.viewsLeftTableView.SelectRow(0, false);
                        return;
                    }
                }
            }
            else
            {
                this.viewsSelectedFIleRightLabel.StringValue = "'" + oFile + "':";
                {
                    this.viewsRightTableView.DataSource = new TableViewDataSource<Mpp.ViewData>(list);
                    this.viewsRightTableView.ReloadData();
                    if ((!this.ActiveLeft && list.Count > 0))
                    {
                        this.viewsRightTableView.SelectRow(0, false);
                    }
                }
            }

        }

        /// <summary>
        /// Shows in one pane the custom reports of oFile. Unlike the other Set…Items methods, it
        /// also stores oFile as FileLeft or FileRight, so the report combobox handlers need not set
        /// them.
        /// </summary>
        private void SetReportsItems(OFile oFile, bool bLeft)
        {
            if (this.bClose)
            {
                this.reportsCancelButton.Title = this.sCancelU;
            }
            var list = new List<ValdeTra.src.mpp.Report>();
            
            foreach (var item in oFile.CustomReports)
	        {
                list.Add(item);
	        }
            if (bLeft)
            {
                // Setting FileLeft here is what keeps the report copy, rename and delete handlers
                // on the file the left pane now shows.
                this.FileLeft = oFile;
                this.reportsSelectedFileLeftLabel.StringValue = "'" + oFile + "':";
                {
                    this.reportsLeftTableView.DataSource = new TableViewDataSource<ValdeTra.src.mpp.Report>(list);
                    this.reportsLeftTableView.ReloadData();
                    if ((this.ActiveLeft && list.Count > 0))
                    {
                        this.reportsLeftTableView.SelectRow(0, false);
                        return;
                    }
                }
            }
            else
            {
                this.FileRight = oFile;
                this.reportsSelectedFileRightLabel.StringValue = "'" + oFile + "':";
                {
                    this.reportsRightTableView.DataSource = new TableViewDataSource<ValdeTra.src.mpp.Report>(list);
                    this.reportsRightTableView.ReloadData();
                    if ((!this.ActiveLeft && list.Count > 0))
                    {
                        this.reportsRightTableView.SelectRow(0, false);
                    }
                }
            }
        }

        /// <summary>
        /// Makes the document rebuild its views after a view was copied, renamed or deleted. The
        /// left-side views are initialized before the views are constructed.
        /// </summary>
        private void SetAppViews()
        {
            _document.InitLeftSideViews(true);
            _document.ConstructViews();
        }

        private void SetAppFilters()
        {
            if (AlveTra.Global.app != null)
            {
                var file = AlveTra.Global.app.mFile;
            }
        }

        private void SetAppGroups()
        {
            if (AlveTra.Global.app != null)
            {
                var file = AlveTra.Global.app.mFile;
            }
        }

        private void SetAppTables()
        {
            if (AlveTra.Global.app != null)
            {
                var file = AlveTra.Global.app.mFile;
            }
        }

        private void SetAppCalendars()
        {
            if (AlveTra.Global.app != null)
            {
                var file = AlveTra.Global.app.mFile;
            }
        }

        private void SetAppReports()
        {
            if (AlveTra.Global.app != null)
            {
                var file = AlveTra.Global.app.mFile;
            }
        }

        /// <summary>
        /// Loads every user-visible text from the language dictionary. It sets the window title and
        /// tab labels, keeps the message and label strings in fields, and sets the radio, delete
        /// and rename button titles. A missing dictionary key makes the lookup fail before any
        /// control is filled.
        /// </summary>
        private void SetLanguage()
        {
            Window.Title = AppDelegate.lang.HPVDictionary["kFRMOrganizer"].ToString();
            // Labels are assigned by the tab index constants, so the constants must match the tab
            // order in the nib.
            tabView.Item(tabCalendarsIndex).Label = AppDelegate.lang.HPVDictionary["kFRMOrganizer_Calendars"].ToString();
            tabView.Item(tabFiltersIntex).Label = AppDelegate.lang.HPVDictionary["kFRMOrganizer_Filters"].ToString();
            tabView.Item(tabTablesIndex).Label = AppDelegate.lang.HPVDictionary["kFRMOrganizer_Tables"].ToString();
            tabView.Item(tabViewsIndex).Label = AppDelegate.lang.HPVDictionary["kFRMOrganizer_Views"].ToString();
            tabView.Item(tabReportsIndex).Label = AppDelegate.lang.HPVDictionary["kFRMReports"].ToString();

            // The plural names are taken back from the tab labels that were just set, so they
            // equal the localized tab texts.
            this.sCalendars = this.tabView.Item(tabCalendarsIndex).Label;
            this.sFilters = this.tabView.Item(tabFiltersIntex).Label;
            this.sTables = this.tabView.Item(tabTablesIndex).Label;
            this.sViews = this.tabView.Item(tabViewsIndex).Label;
            this.sReports = tabView.Item(tabReportsIndex).Label;

            // The help button text comes from the ribbon texts, not from the organizer keys.
            this.helpBtn.Title = MyDocument.GetRibbonText("kHelp");
            this.sCalendar = AppDelegate.lang.HPVDictionary["kFRMOrganizer_Calendar"].ToString();
            this.sFilter = AppDelegate.lang.HPVDictionary["kFRMOrganizer_Filter"].ToString();
            this.sGroup = AppDelegate.lang.HPVDictionary["kFRMOrganizer_Group"].ToString();
            this.sTable = AppDelegate.lang.HPVDictionary["kFRMOrganizer_Table"].ToString();
            this.sView = AppDelegate.lang.HPVDictionary["kFRMOrganizer_View"].ToString();

            // The report name comes from AlveTra.Global.lang rather than AppDelegate.lang and is
            // passed through RemoveAmp before use.
            this.sReport = Mpp.MPPUtility.RemoveAmp(AlveTra.Global.lang.HPVDictionary["kView_Reports"].ToString());

            // The arrow shows the copy direction. If the copy text were Copy, the labels would
            // read Copy >>, << Copy and, for upgrade, the upgrade text followed by >>.
            this.sCopyL = AppDelegate.lang.HPVDictionary["kFRMOrganizer_Copy"].ToString() + " >>";
            this.sCopyR = "<< " + AppDelegate.lang.HPVDictionary["kFRMOrganizer_Copy"].ToString();
            this.sCopyU = AppDelegate.lang.HPVDictionary["kFRMOrganizer_Upgrade"].ToString() + " >>";
            this.sCancel = AppDelegate.lang.HPVDictionary["kFRMCustomAutoFilter_Cancel"].ToString();
            // Taken from the close text. It replaces the cancel label in upgrade mode and after
            // changes.
            this.sCancelU = AppDelegate.lang.HPVDictionary["kPrintPreview_Close"].ToString();
            this.sAvailable = AppDelegate.lang.HPVDictionary["kFRMOrganizer_Available"].ToString();
            this.sCopyMsg = AppDelegate.lang.HPVDictionary["kFRMOrganizer_Copy_Msg"].ToString();
            this.sDeleteMsg = AppDelegate.lang.HPVDictionary["kFRMOrganizer_Delete_Msg"].ToString();
            this.sRenameMsg = AppDelegate.lang.HPVDictionary["kFRMOrganizer_Rename_Msg"].ToString();
            
            this.sInUseViewMsg = AppDelegate.lang.HPVDictionary["kFRMOrganizer_View_MsgInUse"].ToString();
            
            this.sDefaultViewMsg = AppDelegate.lang.HPVDictionary["kFRMOrganizer_View_MsgDefault"].ToString();
            
            this.sFilterMsg = AppDelegate.lang.HPVDictionary["kFRMOrganizer_Filter_Msg"].ToString();
            
            this.sGroupMsg = AppDelegate.lang.HPVDictionary["kFRMOrganizer_Group_Msg"].ToString();
            
            this.sInUseTableMsg = AppDelegate.lang.HPVDictionary["kFRMOrganizer_Table_MsgInUse"].ToString();
            
            this.sCalendarMsg = AppDelegate.lang.HPVDictionary["kFRMOrganizer_Calendar_Msg"].ToString();

            // Fills the placeholder with the plural name. For an example template Available
            // $ITEMS$ and a tab label Calendars, the label reads Available Calendars.
            this.calendarsAvailableInLeftLabel.StringValue = this.sAvailable.Replace("$ITEMS$", this.sCalendars);

            this.calendarsAvailableInRightLabel.StringValue = this.sAvailable.Replace("$ITEMS$", this.sCalendars);

            this.filtersAvailableInLeftLabel.StringValue = this.sAvailable.Replace("$ITEMS$", this.sFilters);
            
            this.filtersAvailableInRightLabel.StringValue = this.sAvailable.Replace("$ITEMS$", this.sFilters);

            // The groups labels use sGroups, which SetLanguage does not assign.
            this.groupsAvailableInLeftLabel.StringValue = this.sAvailable.Replace("$ITEMS$", this.sGroups);

            this.groupsAvailableInRightLabel.StringValue = this.sAvailable.Replace("$ITEMS$", this.sGroups);

            this.tablesAvailableInLeftLabel.StringValue = this.sAvailable.Replace("$ITEMS$", this.sTables);

            this.tablesAvailableInRightLabel.StringValue = this.sAvailable.Replace("$ITEMS$", this.sTables);

            this.viewsAvailableInLeftLabel.StringValue = this.sAvailable.Replace("$ITEMS$", this.sViews);

            this.viewsAvailableInRightLabel.StringValue = this.sAvailable.Replace("$ITEMS$", this.sViews);

            this.reportsAvailableInLeftLabel.StringValue = this.sAvailable.Replace("$ITEMS$", this.sReports);

            this.reportsAvailableInRightLabel.StringValue = this.sAvailable.Replace("$ITEMS$", this.sReports);

            
            // The same Resource and Task words title the radio pairs of filters, groups and
            // tables, the three lists filtered by kind.
            this.filtersResourceRadioButton.Title = AppDelegate.lang.HPVDictionary["kFRMTableMore_Resource"].ToString();

            this.filtersTaskRadioButton.Title = AppDelegate.lang.HPVDictionary["kFRMTableMore_Task"].ToString();

            this.groupsResourceRadioButton.Title = AppDelegate.lang.HPVDictionary["kFRMTableMore_Resource"].ToString();

            this.groupsTaskRadioButton.Title = AppDelegate.lang.HPVDictionary["kFRMTableMore_Task"].ToString();

            this.tablesResourceRadioButton.Title = AppDelegate.lang.HPVDictionary["kFRMTableMore_Resource"].ToString();

            this.tablesTaskRadioButton.Title = AppDelegate.lang.HPVDictionary["kFRMTableMore_Task"].ToString();

            // Views and calendars are not split by task or resource in SetVItems and SetCItems, so
            // their radio buttons are hidden.
            this.viewsResourceRadioButton.Hidden = true;
            
            this.viewsTaskRadioButton.Hidden = true;
            
            this.calendarsResourceRadioButton.Hidden = true;
            
            this.calendarsTaskRadioButton.Hidden = true;
            
            // Lower-cased with a trailing space for use as a prefix. For example, Task becomes
            // "task ", and with a table name Table the dialog kind reads "task Table".
            this.sResource = AppDelegate.lang.HPVDictionary["kFRMTableMore_Resource"].ToString().ToLower() + " ";
            
            this.sTask = AppDelegate.lang.HPVDictionary["kFRMTableMore_Task"].ToString().ToLower() + " ";

            this.calendarsDeleteButton.Title = AppDelegate.lang.HPVDictionary["kFRMOrganizer_Delete"].ToString();

            this.calendarsRenameButton.Title = AppDelegate.lang.HPVDictionary["kFRMOrganizer_Rename"].ToString();

            this.filtersDeleteButton.Title = AppDelegate.lang.HPVDictionary["kFRMOrganizer_Delete"].ToString();

            this.filtersRenameButton.Title = AppDelegate.lang.HPVDictionary["kFRMOrganizer_Rename"].ToString();

            this.groupsDeleteButton.Title = AppDelegate.lang.HPVDictionary["kFRMOrganizer_Delete"].ToString();

            this.groupsRenameButton.Title = AppDelegate.lang.HPVDictionary["kFRMOrganizer_Rename"].ToString();

            this.tablesDeleteButton.Title = AppDelegate.lang.HPVDictionary["kFRMOrganizer_Delete"].ToString();

            this.tablesRenameButton.Title = AppDelegate.lang.HPVDictionary["kFRMOrganizer_Rename"].ToString();

            this.viewsDeleteButton.Title = AppDelegate.lang.HPVDictionary["kFRMOrganizer_Delete"].ToString();

            this.viewsRenameButton.Title = AppDelegate.lang.HPVDictionary["kFRMOrganizer_Rename"].ToString();

            this.reportsDeleteButton.Title = AppDelegate.lang.HPVDictionary["kFRMOrganizer_Delete"].ToString();

            this.reportsRenameButton.Title = AppDelegate.lang.HPVDictionary["kFRMOrganizer_Rename"].ToString();
        }
        /// <summary>
        /// Keeps the two comboboxes of a tab on different entries. When other shows the same index
        /// as current, other is moved to 1 if current is 0 and to 0 otherwise. For example, both on
        /// 2 moves other to 0, and both on 0 moves other to 1.
        /// </summary>
        private void ComboBoxChangeIfSame(NSComboBox current, NSComboBox other)
        {
            
            if (other.SelectedIndex == current.SelectedIndex)
            {
                if (current.SelectedIndex == 0)
                {
                    other.SelectItem(1);
                }
                else
                {
                    other.SelectItem(0);
                }
                other.SendActionOn(NSEventType.LeftMouseDown);
            }
        }
        /// <summary>
        /// Wires the selection handler of all twelve comboboxes. Each first moves the opposite
        /// combobox away from the same file, then reloads its own pane from the newly selected
        /// file.
        /// </summary>
        private void SetComboBoxes()
        {
            this.tablesAvailableInLeftComboBox.SelectionChanged += (sender, e) =>
            {
                ComboBoxChangeIfSame(tablesAvailableInLeftComboBox, tablesAvailableInRightCombobox);
                tablesAvailableInLeftComboBox_SelectedIndexChanged(
                    tablesAvailableInLeftComboBox, e);
            };
            
            this.tablesAvailableInRightCombobox.SelectionChanged += (sender, e) =>
            {
                ComboBoxChangeIfSame(tablesAvailableInRightCombobox, tablesAvailableInLeftComboBox);
                tablesAvailableInRightCombobox_SelectedIndexChanged(tablesAvailableInRightCombobox, e);
            };
            
            this.filtersAvailableInLeftComboBox.SelectionChanged += (sender, e) =>
            {
                ComboBoxChangeIfSame(filtersAvailableInLeftComboBox, filtersAvailableInRIghtComboBox);
                filtersAvailableInLeftComboBox_SelectedIndexChanged(filtersAvailableInLeftComboBox, e);
            };
            
            this.filtersAvailableInRIghtComboBox.SelectionChanged += (sender, e) =>
            {
                ComboBoxChangeIfSame(filtersAvailableInRIghtComboBox, filtersAvailableInLeftComboBox);
                filtersAvailableInRIghtComboBox_SelectedIndexChanged(filtersAvailableInRIghtComboBox, e);
            };
            
            this.groupsAvailableInLeftComboBox.SelectionChanged += (sender, e) =>
            {
                ComboBoxChangeIfSame(groupsAvailableInLeftComboBox, groupsAvailableInRightComboBox);
                groupsAvailableInLeftComboBox_SelectedIndexChanged(groupsAvailableInLeftComboBox, e);
            };
            
            this.groupsAvailableInRightComboBox.SelectionChanged += (sender, e) =>
            {
                ComboBoxChangeIfSame(groupsAvailableInRightComboBox, groupsAvailableInLeftComboBox);
                groupsAvailableInRightComboBox_SelectedIndexChanged(groupsAvailableInRightComboBox, e);
            };
            
            this.calendarsAvailableInLeftComboBox.SelectionChanged += (sender, e) =>
            {
                ComboBoxChangeIfSame(calendarsAvailableInLeftComboBox, calendarsAvailableInRightComboBox);
                calendarsAvailableInLeftComboBox_SelectedIndexChanged(calendarsAvailableInLeftComboBox, e);
            };
            
            this.calendarsAvailableInRightComboBox.SelectionChanged += (sender, e) =>
            {
                ComboBoxChangeIfSame(calendarsAvailableInRightComboBox, calendarsAvailableInLeftComboBox);
                calendarsAvailableInRightComboBox_SelectedIndexChanged(calendarsAvailableInRightComboBox, e);
            };
            
            this.viewsAvailableInLeftComboBox.SelectionChanged += (sender, e) =>
            {
                ComboBoxChangeIfSame(viewsAvailableInLeftComboBox, viewsAvailableInRIghtComboBox);
                viewsAvailableInLeftComboBox_SelectedIndexChanged(viewsAvailableInLeftComboBox, e);
            };
            
            this.viewsAvailableInRIghtComboBox.SelectionChanged += (sender, e) =>
            {
                ComboBoxChangeIfSame(viewsAvailableInRIghtComboBox, viewsAvailableInLeftComboBox);
                viewsAvailableInRIghtComboBox_SelectedIndexChanged(viewsAvailableInRIghtComboBox, e);
            };
            
            this.reportsAvailableInLeftComboBox.SelectionChanged += (sender, e) =>
            {
                ComboBoxChangeIfSame(reportsAvailableInLeftComboBox, reportsAvailableInRightComboBox);
                reportsAvailableInLeftComboBox_SelectedIndexChanged(reportsAvailableInLeftComboBox, e);
            };

            this.reportsAvailableInRightComboBox.SelectionChanged += (sender, e) =>
            {
                ComboBoxChangeIfSame(reportsAvailableInRightComboBox, reportsAvailableInLeftComboBox);
                reportsAvailableInRightComboBox_SelectedIndexChanged(reportsAvailableInRightComboBox, e);
            };

        }

        /// <summary>
        /// Reloads the left reports pane. SetReportsItems itself stores the file as FileLeft.
        /// </summary>
        private void reportsAvailableInLeftComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetReportsItems(getFileFromCombobox((StrictComboBox)sender), true);
        }

        private void reportsAvailableInRightComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.SetReportsItems((OFile) this.getFileFromCombobox((StrictComboBox) sender), false);
        }

        /// <summary>
        /// Stores the chosen file as the new left side before reloading, so the copy, rename and
        /// delete handlers work on the file now shown. The views, tables, filters, groups and
        /// calendars handlers below all follow this pattern.
        /// </summary>
        private void viewsAvailableInLeftComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.FileLeft = (OFile) this.getFileFromCombobox((StrictComboBox) sender);
            this.SetVItems(this.FileLeft, true);
        }

        private void viewsAvailableInRIghtComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.FileRight = (OFile) this.getFileFromCombobox((StrictComboBox) sender);
            this.SetVItems(this.FileRight, false);
        }

        private void tablesAvailableInLeftComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.FileLeft = (OFile) this.getFileFromCombobox((StrictComboBox) sender);
            this.SetTItems(this.FileLeft, true);
        }

        private void tablesAvailableInRightCombobox_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.FileRight = (OFile) this.getFileFromCombobox((StrictComboBox) sender);
            this.SetTItems(this.FileRight, false);
        }

        private void filtersAvailableInLeftComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.FileLeft = (OFile) this.getFileFromCombobox((StrictComboBox) sender);
            this.SetFItems(this.FileLeft, true);
        }
        
        private void filtersAvailableInRIghtComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.FileRight = (OFile) this.getFileFromCombobox((StrictComboBox) sender);
            this.SetFItems(this.FileRight, false);
        }
        
        private void groupsAvailableInLeftComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.FileLeft = (OFile) this.getFileFromCombobox((StrictComboBox) sender);
            this.SetGItems(this.FileLeft, true);
        }
        
        private void groupsAvailableInRightComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.FileRight = (OFile) this.getFileFromCombobox((StrictComboBox) sender);
            this.SetGItems(this.FileRight, false);
        }
        
        private void calendarsAvailableInLeftComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.FileLeft = (OFile) this.getFileFromCombobox((StrictComboBox) sender);
            this.SetCItems(this.FileLeft, true);
        }
        
        private void calendarsAvailableInRightComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.FileRight = (OFile) this.getFileFromCombobox((StrictComboBox) sender);
            this.SetCItems(this.FileRight, false);
        }
        
        /// <summary>
        /// Attaches a handler to the action of each of the twelve tables. Each handler records
        /// which side the user worked in last.
        /// </summary>
        private void SetTableViews()
        {
            this.reportsLeftTableView.Activated += ((sender, e) =>
            {
                ReportsLeftTableView_Click(sender, e);
            });
            
            this.reportsRightTableView.Activated += ((sender, e) =>
            {
                ReportsRightTableView_Click(sender, e);
            });
            
            this.viewsLeftTableView.Activated += ((sender, e) =>
            {
                viewsLeftTableView_Click(sender, e);
            });
            
            this.viewsRightTableView.Activated += ((sender, e) =>
            {
                viewsRightTableView_Click(sender, e);
            });
            
            this.tablesLeftTableView.Activated += ((sender, e) =>
            {
                tablesLeftTableView_Click(sender, e);
            });
            
            this.tablesRightTableView.Activated += ((sender, e) =>
            {
                tablesRightTableView_Click(sender, e);
            });
            
            this.filtersLeftTableView.Activated += ((sender, e) =>
            {
                filtersLeftTableView_Click(sender, e);
            });
            
            this.filtersRightTableView.Activated += ((sender, e) =>
            {
                filtersRightTableView_Click(sender, e);
            });
            
            this.groupsLeftTableView.Activated += ((sender, e) =>
            {
                groupsLeftTableView_Click(sender, e);
            });
            
            this.groupsRightTableView.Activated += ((sender, e) =>
            {
                groupsRightTableView_Click(sender, e);
            });
            
            this.calendarsLeftTableView.Activated += ((sender, e) =>
            {
                calendarsLeftTableView_Click(sender, e);
            });
            
            this.calendarsRightTableView.Activated += ((sender, e) =>
            {
                calendarsRightTableView_Click(sender, e);
            });
        }
        
        /// <summary>
        /// Makes the left side the source, clears the right selection so only one item is selected
        /// across both panes, and points the copy label right. In upgrade mode the label stays
        /// sCopyU and the button is enabled instead.
        /// </summary>
        private void ReportsLeftTableView_Click(object sender, EventArgs e)
        {
            this.ActiveLeft = true;
            this.reportsRightTableView.DeselectAll(this);
            if (!this.UpgradeMode)
            {
                this.reportsCopyButton.Title = this.sCopyL;
            }
            else
            {
                // In upgrade mode, copying is allowed only while the left side is active. Here
                // this enables the button.
                this.reportsCopyButton.Enabled = this.ActiveLeft;
            }
        }

        /// <summary>
        /// Makes the right side the source. Outside upgrade mode the copy label now points left. In
        /// upgrade mode the button is disabled, because ActiveLeft is now false.
        /// </summary>
        private void ReportsRightTableView_Click(object sender, EventArgs e)
        {
            this.ActiveLeft = false;
            this.reportsLeftTableView.DeselectAll(this);
            if (!this.UpgradeMode)
            {
                this.reportsCopyButton.Title = this.sCopyR;
            }
            else
            {
                this.reportsCopyButton.Enabled = this.ActiveLeft;
            }

        }

        private void viewsLeftTableView_Click(object sender, EventArgs e)
        {
            this.ActiveLeft = true;
            this.viewsRightTableView.DeselectAll(this);
            if (!this.UpgradeMode)
            {
                this.viewsCopyButton.Title = this.sCopyL;
            }
            else
            {
                this.viewsCopyButton.Enabled = this.ActiveLeft;
            }
        }
        
        private void viewsRightTableView_Click(object sender, EventArgs e)
        {
            this.ActiveLeft = false;
            this.viewsLeftTableView.DeselectAll(this);
            if (!this.UpgradeMode)
            {
                this.viewsCopyButton.Title = this.sCopyR;
            }
            else
            {
                this.viewsCopyButton.Enabled = this.ActiveLeft;
            }
        }
        
        private void tablesLeftTableView_Click(object sender, EventArgs e)
        {
            this.ActiveLeft = true;
            this.tablesRightTableView.DeselectAll(this);
            if (!this.UpgradeMode)
            {
                this.tablesCopyButton.Title = this.sCopyL;
            }
            else
            {
                this.tablesCopyButton.Enabled = this.ActiveLeft;
            }
        }
        
        private void tablesRightTableView_Click(object sender, EventArgs e)
        {
            this.ActiveLeft = false;
            this.tablesLeftTableView.DeselectAll(this);
            if (!this.UpgradeMode)
            {
                this.tablesCopyButton.Title = this.sCopyR;
            }
            else
            {
                this.tablesCopyButton.Enabled = this.ActiveLeft;
            }
        }
        
        private void filtersLeftTableView_Click(object sender, EventArgs e)
        {
            this.ActiveLeft = true;
            this.filtersRightTableView.DeselectAll(this);
            if (!this.UpgradeMode)
            {
                this.filtersCopyButton.Title = this.sCopyL;
            }
            else
            {
                this.filtersCopyButton.Enabled = this.ActiveLeft;
            }
        }
        
        private void filtersRightTableView_Click(object sender, EventArgs e)
        {
            this.ActiveLeft = false;
            this.filtersLeftTableView.DeselectAll(this);
            if (!this.UpgradeMode)
            {
                this.filtersCopyButton.Title = this.sCopyR;
            }
            else
            {
                this.filtersCopyButton.Enabled = this.ActiveLeft;
            }
        }
        
        private void groupsLeftTableView_Click(object sender, EventArgs e)
        {
            this.ActiveLeft = true;
            this.groupsRightTableView.DeselectAll(this);
            if (!this.UpgradeMode)
            {
                this.groupsCopyButton.Title = this.sCopyL;
            }
            else
            {
                this.groupsCopyButton.Enabled = this.ActiveLeft;
            }
        }
        
        private void groupsRightTableView_Click(object sender, EventArgs e)
        {
            this.ActiveLeft = false;
            this.groupsLeftTableView.DeselectAll(this);
            if (!this.UpgradeMode)
            {
                this.groupsCopyButton.Title = this.sCopyR;
            }
            else
            {
                this.groupsCopyButton.Enabled = this.ActiveLeft;
            }
        }
        
        private void calendarsLeftTableView_Click(object sender, EventArgs e)
        {
            this.ActiveLeft = true;
            this.calendarsRightTableView.DeselectAll(this);
            if (!this.UpgradeMode)
            {
                this.calendarsCopyButton.Title = this.sCopyL;
            }
            else
            {
                this.calendarsCopyButton.Enabled = this.ActiveLeft;
            }
        }
        
        private void calendarsRightTableView_Click(object sender, EventArgs e)
        {
            this.ActiveLeft = false;
            this.calendarsLeftTableView.DeselectAll(this);
            if (!this.UpgradeMode)
            {
                this.calendarsCopyButton.Title = this.sCopyR;
            }
            else
            {
                this.calendarsCopyButton.Enabled = this.ActiveLeft;
            }
        }

        /// <summary>
        /// Refreshes the tab the user switched to and makes the left side active again. The groups
        /// tab is not handled, because its item was removed in Set.
        /// </summary>
        private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            NSTabViewItem tabPage = ((NSTabView)sender).Selected;
            // Reset before the refresh, so the Set…Items calls select row 0 in the left pane and
            // the copy labels match.
            this.ActiveLeft = true;
            if (tabPage == tabView.Item(tabViewsIndex))
            {
                this.SetViews();
            }
            // Tables and filters reopen on task items. If the Resource radio was on, the pair is
            // switched back to Task before the lists are reloaded.
            if (tabPage == tabView.Item(tabTablesIndex))
            {
                // When the Resource radio was on, the radio is switched back to Task. The lists
                // are then reloaded with SetTables.
                if (this.tablesResourceRadioButton.State == NSCellStateValue.On)
                {
                    this.tablesTaskRadioButton.State = NSCellStateValue.On;
                    this.tablesResourceRadioButton.State = NSCellStateValue.Off;
                }
                this.SetTables();
            }
            if (tabPage == tabView.Item(tabFiltersIntex))
            {
                if (this.filtersResourceRadioButton.State == NSCellStateValue.On)
                {
                    this.filtersTaskRadioButton.State = NSCellStateValue.On;
                    this.filtersResourceRadioButton.State = NSCellStateValue.Off;
                }
                this.SetFilters();
            }
            if (tabPage == tabView.Item(tabCalendarsIndex))
            {
                this.SetCalendars();
            }
            if (tabPage == tabView.Item(tabReportsIndex))
            {
                this.SetReports();
            }
        }

        /// <summary>
        /// Closing the window leads to WindowWillClose, which ends the modal session started in
        /// showDialog.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Returns the item on the selected row, or default(T) (null for these item types) when no
        /// row is selected, where SelectedRow is -1. T must match the type the pane's data source
        /// was built with, or the cast throws.
        /// </summary>
        private T getSelectedItemFromTableView<T>(NSTableView tableView)
        {
            if(tableView.SelectedRow < 0)
                return default(T);
            var dataSource = (TableViewDataSource<T>) tableView.DataSource;
            var selItem = dataSource.items[(int) tableView.SelectedRow];
            return selItem;
        }

        /// <summary>
        /// Selects the row of t in the pane's current list. IndexOf uses Equals, so t must still be
        /// in the rebuilt list for its row to be found.
        /// </summary>
        private void tableViewSelectRow<T>(NSTableView tableView, T t)
        {
            var source = (TableViewDataSource<T>) tableView.DataSource;
            tableView.SelectRow(source.items.IndexOf(t), false);
        }
        
        /// <summary>
        /// Wires copy, rename, delete and cancel for each tab and the help button. All the cancel
        /// buttons end in buttonCancel_Click, the reports one through ReportsCancelButton_Click.
        /// </summary>
        private void SetButtons()
        {
            //Views
            
            this.viewsCopyButton.Activated += viewsCopyButton_Click;
            
            this.viewsRenameButton.Activated += viewsRenameButton_Click;
            
            this.viewsDeleteButton.Activated += viewsDeleteButton_Click;
            
            this.viewsCancelButton.Activated += buttonCancel_Click;
            
            //Tables
            
            this.tablesCopyButton.Activated += tablesCopyButton_Click;
            
            this.tablesRenameButton.Activated += tablesRenameButton_Click;
            
            this.tablesDeleteButton.Activated += tablesDeleteButton_Click;
            
            this.tablesCancelButton.Activated += buttonCancel_Click;

            //Filters
            
            this.filtersCopyButton.Activated += filtersCopyButton_Click;
            
            this.filtersRenameButton.Activated += filtersRenameButton_Click;
            
            this.filtersDeleteButton.Activated += filtersDeleteButton_Click;
            
            this.filtersCancelButton.Activated += buttonCancel_Click;

            //Groups
            
            this.groupsCopyButton.Activated += groupsCopyButton_Click;
            
            this.groupsRenameButton.Activated += groupsRenameButton_Click;
            
            this.groupsDeleteButton.Activated += groupsDeleteButton_Click;
            
            this.groupsCancelButton.Activated += buttonCancel_Click;

            //Calendars
            
            this.calendarsCopyButton.Activated += calendarsCopyButton_Click;
            
            this.calendarsRenameButton.Activated += calendarsRenameButton_Click;
            
            this.calendarsDeleteButton.Activated += calendarsDeleteButton_Click;
            
            this.calendarsCancelButton.Activated += buttonCancel_Click;

            //Reports

            this.reportsCopyButton.Activated += ReportsCopyButton_Click;

            this.reportsRenameButton.Activated += ReportsRenameButton_Click;

            this.reportsDeleteButton.Activated += ReportsDeleteButton_Click;

            this.reportsCancelButton.Activated += ReportsCancelButton_Click;

            // help
            helpBtn.Activated += (object sender, EventArgs e) => {
                // Opens the help link that ExternalFunkLinkBuilder builds for this dialog.
                MacUtils.OpenUrl(SolroTro.Funks.ExternalFunkLinkBuilder.GetLink(58));
            };

        }

        /// <summary>
        /// Copies the selected view from the active side's file to the other side's file. It stops
        /// with a warning when both sides are the same file, and asks first when the destination
        /// already has a view with that name. The destination pane is then reloaded and the
        /// document's views are rebuilt.
        /// </summary>
        private void viewsCopyButton_Click(object sender, EventArgs e)
        {
            // Source and destination follow ActiveLeft. With the right pane active, FileRight is
            // copied into FileLeft.
            OFile selFile = this.ActiveLeft ? this.FileLeft : this.FileRight;
            OFile selFileOther = this.ActiveLeft ? this.FileRight : this.FileLeft;
            var selItem = this.ActiveLeft
                ? this.getSelectedItemFromTableView<Mpp.ViewData>(viewsLeftTableView)
                : this.getSelectedItemFromTableView<Mpp.ViewData>(viewsRightTableView);
            if (selItem == null)
            {
                return;
            }
            if (this.CheckFiles(selFile, selFileOther))
            {
                // With no name clash the result stays yes and the copy runs without a dialog.
                OrganizerCopyDialog.Result r = OrganizerCopyDialog.Result.yes;
                if (selFileOther.ExistsView(selItem.Name))
                {
                    var dialog = new OrganizerCopyDialog(this.sView, selItem.Name, selFile.Name, selFileOther.Name);
                    dialog.showDialog();
                    r = dialog.result;
                    dialog.Dispose();
                }
                switch (r)
                {
                    case OrganizerCopyDialog.Result.yes:
                        // Only the in-use check runs, against the destination. A view shown in the
                        // upper or lower view of the open file is not overwritten.
                        if (this.CheckView(selFileOther, selItem, false, true))
                        {
                            selFileOther.AddView(selItem);
                            this.bClose = true;
                            // Reloads the destination pane, which is the right one (false) when
                            // the left side is active and the left one otherwise.
                            this.SetVItems(selFileOther, (this.ActiveLeft ? false : true));
                            this.SetAppViews();
                        }
                        break;
                    case OrganizerCopyDialog.Result.rename:
                        // Renames the selected item in the source file. The copy itself is not
                        // repeated here.
                        viewsRenameButton_Click(null, null);
                        break;
                }
            }
        }

        /// <summary>
        /// Renames the selected view in the active file. The dialog is shown again until the user
        /// cancels or enters a name that is unused in that file or equal to the current name. Then
        /// both panes are reloaded and the renamed view is reselected.
        /// </summary>
        private void viewsRenameButton_Click(object sender, EventArgs e)
        {
            OFile selFile = this.ActiveLeft ? this.FileLeft : this.FileRight;
            var selItem = this.ActiveLeft
                ? this.getSelectedItemFromTableView<Mpp.ViewData>(viewsLeftTableView)
                : this.getSelectedItemFromTableView<Mpp.ViewData>(viewsRightTableView);
            if (selItem == null)
            {
                return;
            }
            var rename = new OrganizerRenameDialog(selFile.Name, this.sView, selItem.Name);
            // Only the default-view check applies to renaming. If it fails, the dialog is disposed
            // without being shown.
            if (this.CheckView(selFile, selItem, true, false))
            {
                do
                {
                    rename.showDialog();
                    if (!rename.isOk)
                        break;
                    // Accepts the new name when the file has no view by that name, or when it is
                    // the item's own name. Any other clash shows sRenameMsg and loops back to the
                    // dialog.
                    if (!selFile.ExistsView(rename.NewName) || (selItem.Name == rename.NewName))
                        break;
                    new NSAlert
                        {
                            AlertStyle = NSAlertStyle.Warning,
                            InformativeText = this.sRenameMsg.Replace("$NAME$", rename.NewName),
                            MessageText = AppDelegate.ApplicationName
                        }
                        .RunModal();
                } while (true);
                // isOk is still true here only when the loop ended on an accepted name, not on
                // cancel.
                if (rename.isOk)
                {
                    selFile.RenameView(selItem, rename.NewName);
                    this.bClose = true;
                    // Both panes are reloaded because FileLeft and FileRight can be the same file.
                    // The row is selected afterwards because the reload replaced the data sources.
                    this.SetVItems(this.FileLeft, true);
                    this.SetVItems(this.FileRight, false);
                    if (this.ActiveLeft)
                    {
                        this.tableViewSelectRow(viewsLeftTableView, selItem);
                    }
                    else
                    {
                        this.tableViewSelectRow(viewsRightTableView, selItem);
                    }
                    this.SetAppViews();
                }
            }
            rename.Dispose();
        }

        /// <summary>
        /// Deletes the selected view from the active file after an OK/Cancel confirmation. Both the
        /// default and in-use checks must pass.
        /// </summary>
        private void viewsDeleteButton_Click(object sender, EventArgs e)
        {
            OFile selFile = this.ActiveLeft ? FileLeft : FileRight;
            var selItem = this.ActiveLeft
                ? getSelectedItemFromTableView<Mpp.ViewData>(viewsLeftTableView)
                : getSelectedItemFromTableView<Mpp.ViewData>(viewsRightTableView);
            if (selItem == null)
            {
                return;
            }
            string txtmsg = this.sDeleteMsg.Replace("$NAME$", selItem.Name);
            var alert = new NSAlert { InformativeText = txtmsg, MessageText = AppDelegate.ApplicationName };
            alert.AddButton(MyDocument.GetRibbonText("kOK"));
            alert.AddButton(MyDocument.GetRibbonText("kCancel"));
            var res = alert.RunModal();
            // The OK button was added first, so it answers NSAlertButtonReturn.First. Any other
            // button leaves the file unchanged.
            if (res == (int)NSAlertButtonReturn.First)
            {
                if (this.CheckView(selFile, selItem, true, true))
                {
                    selFile.DeleteView(selItem);
                    this.bClose = true;
                    // Reloads the pane of the active side, since ActiveLeft doubles as the bLeft
                    // argument.
                    this.SetVItems(selFile, this.ActiveLeft);
                    this.SetAppViews();
                }
            }
        }

        /// <summary>
        /// Returns false after a warning when a guarded view is hit. With checkDefault, the view
        /// named like the localized Gantt chart in an XML file is guarded. With checkInUse, a view
        /// of the open file whose name matches the upper or lower view is guarded. Both warnings
        /// can appear in one call.
        /// </summary>
        private bool CheckView(OFile selFile, Mpp.ViewData selItem, bool checkDefault, bool checkInUse)
        {
            bool check = true;
            if (checkDefault && (selFile.IsXml &&
                (selItem.Name == AppDelegate.lang.HPVDictionary["kView_Gantt_Chart"].ToString())))
            {
                new NSAlert
                    {
                        InformativeText = this.sDefaultViewMsg,
                        MessageText = AppDelegate.ApplicationName,
                        AlertStyle = NSAlertStyle.Warning
                    }
                    .RunModal();
                check = false;
            }
            // The in-use test applies only when the OFile's MppFile is the same file as
            // AlveTra.Global.app.mFile.
            if (checkInUse && ((selFile.MppFile == AlveTra.Global.app.mFile)))
            {
                // Missing upper or lower views leave these as empty strings, which only an empty
                // view name would match.
                var upper = "";
                var lower = "";
                if ((AlveTra.Global.app.lowerView != null) && (AlveTra.Global.app.lowerView.View != null))
                {
                    lower = AlveTra.Global.app.lowerView.View.Name;
                }
                if ((AlveTra.Global.app.upperView != null) && (AlveTra.Global.app.upperView.View != null))
                {
                    upper = AlveTra.Global.app.upperView.View.Name;
                }

                if ((selItem.Name == lower) || (selItem.Name == upper))
                {
                    new NSAlert
                        {
                            InformativeText = this.sInUseViewMsg.Replace("$VIEW$", selItem.Name),
                            MessageText = AppDelegate.ApplicationName,
                            AlertStyle = NSAlertStyle.Warning,
                        }.RunModal();
                    check = false;
                }
            }
            return check;
        }

        /// <summary>
        /// Copies the selected task or resource table, following the view copy flow. The kind shown
        /// in the dialog is the lower-cased radio word plus the table name, and CheckTable on the
        /// destination replaces CheckView.
        /// </summary>
        private void tablesCopyButton_Click(object sender, EventArgs e)
        {
            OFile selFile = this.ActiveLeft ? FileLeft : FileRight;
            OFile selFileOther = this.ActiveLeft ? FileRight : FileLeft;
            Mpp.Table selItem = this.ActiveLeft
                ? getSelectedItemFromTableView<Mpp.Table>(tablesLeftTableView)
                : getSelectedItemFromTableView<Mpp.Table>(tablesRightTableView);
            if (selItem == null)
            {
                return;
            }
            var type = (tablesTaskRadioButton.State == NSCellStateValue.On) ? this.sTask : this.sResource;
            if (this.CheckFiles(selFile, selFileOther))
            {
                var r = OrganizerCopyDialog.Result.yes;
                // Looks up the name among the destination's tables of the same kind as the radio
                // pair, so a task table and a resource table may share a name.
                if (
                    selFileOther.ExistsTable(selItem.Name,
                                             (tablesResourceRadioButton.State == NSCellStateValue.On)))
                {
                    var dialog = new OrganizerCopyDialog(type + this.sTable, selItem.Name, selFile.Name,
                                                         selFileOther.Name);
                    dialog.showDialog();
                    r = dialog.result;
                    dialog.Dispose();
                }
                switch (r)
                {
                    case OrganizerCopyDialog.Result.yes:
                        // CheckTable compares the item from the source pane with the tables of the
                        // upper and lower views when the destination is the open file.
                        if (this.CheckTable(selFileOther, selItem))
                        {
                            selFileOther.AddTable(selItem);
                            this.bClose = true;
                            this.SetTItems(selFileOther, (this.ActiveLeft ? false : true));
                            this.SetAppTables();
                        }
                        break;
                    case OrganizerCopyDialog.Result.rename:
                        tablesRenameButton_Click(null, null);
                        break;
                }
            }
        }

        /// <summary>
        /// Renames the selected table with the same dialog loop as views. No guard check runs. The
        /// clash test looks only at tables of the kind selected by the radio pair.
        /// </summary>
        private void tablesRenameButton_Click(object sender, EventArgs e)
        {
            OFile selFile = this.ActiveLeft ? FileLeft : FileRight;
            Mpp.Table selItem = this.ActiveLeft
                ? getSelectedItemFromTableView<Mpp.Table>(tablesLeftTableView)
                : getSelectedItemFromTableView<Mpp.Table>(tablesRightTableView);
            if (selItem == null)
            {
                return;
            }
            var type = (tablesTaskRadioButton.State == NSCellStateValue.On) ? this.sTask : this.sResource;
            var rename = new OrganizerRenameDialog(selFile.Name, type + this.sTable, selItem.Name);
            do
            {
                rename.showDialog();
                if (!rename.isOk)
                    break;
                if (
                    !selFile.ExistsTable(rename.NewName,
                                         (tablesResourceRadioButton.State == NSCellStateValue.On)) ||
                    (selItem.Name == rename.NewName))
                    break;
                new NSAlert
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        InformativeText = this.sRenameMsg.Replace("$NAME$", rename.NewName),
                        MessageText = AppDelegate.ApplicationName
                    }
                    .RunModal();
            } while (true);
            if (rename.isOk)
            {
                selFile.RenameTable(selItem, rename.NewName);
                this.bClose = true;
                this.SetTItems(this.FileLeft, true);
                this.SetTItems(this.FileRight, false);
                if (this.ActiveLeft)
                {
                    this.tableViewSelectRow(tablesLeftTableView, selItem);
                }
                else
                {
                    this.tableViewSelectRow(tablesRightTableView, selItem);
                }
                this.SetAppTables();
            }
            rename.Dispose();
        }

        /// <summary>
        /// Deletes the selected table after confirmation. It is refused when the file is the open
        /// one and its upper or lower view shows this very table.
        /// </summary>
        private void tablesDeleteButton_Click(object sender, EventArgs e)
        {
            OFile selFile = this.ActiveLeft ? this.FileLeft : this.FileRight;
            Mpp.Table selItem = this.ActiveLeft
                ? getSelectedItemFromTableView<Mpp.Table>(tablesLeftTableView) as Mpp.Table
                : getSelectedItemFromTableView<Mpp.Table>(tablesRightTableView);
            if (selItem == null)
            {
                return;
            }
            string txtmsg = this.sDeleteMsg.Replace("$NAME$", selItem.Name);
            var alert = new NSAlert { InformativeText = txtmsg, MessageText = AppDelegate.ApplicationName };
            alert.AddButton(MyDocument.GetRibbonText("kOK"));
            alert.AddButton(MyDocument.GetRibbonText("kCancel"));
            var res = alert.RunModal();
            if (res == (int)NSAlertButtonReturn.First)
            {
                if (this.CheckTable(selFile, selItem))
                {
                    selFile.DeleteTable(selItem);
                    this.bClose = true;
                    this.SetTItems(selFile, this.ActiveLeft);
                    this.SetAppTables();
                }
            }
        }

        /// <summary>
        /// Returns false after a warning when selFile is the open file and the table object is the
        /// one used by its upper or lower view. The comparison is by reference, not by name.
        /// </summary>
        private bool CheckTable(OFile selFile, Mpp.Table selItem)
        {
            bool check = true;
            if (selFile.MppFile == AlveTra.Global.app.mFile)
            {
                bool found = false;
                if (AlveTra.Global.app.lowerView != null && AlveTra.Global.app.lowerView.View != null && AlveTra.Global.app.lowerView.View.Table == selItem)
                    found = true;
                if (AlveTra.Global.app.upperView != null && AlveTra.Global.app.upperView.View != null && AlveTra.Global.app.upperView.View.Table == selItem)
                    found = true;

                if (found)
                {
                    new NSAlert()
                    {
                        InformativeText = this.sInUseTableMsg.Replace("$TABLE$", selItem.Name),
                        MessageText = AppDelegate.ApplicationName,
                        AlertStyle = NSAlertStyle.Warning
                    }.RunModal();
                    check = false;
                }
            }
            return check;
        }
        
        /// <summary>
        /// Copies the selected filter. The no-filter entry is refused by CheckFilter before any
        /// dialog. On success the destination pane is reloaded; no view rebuild follows.
        /// </summary>
        private void filtersCopyButton_Click(object sender, EventArgs e)
        {
            var selFile = this.ActiveLeft ? FileLeft : FileRight;
            var selFileOther = this.ActiveLeft ? FileRight : FileLeft;
            var selItem = this.ActiveLeft
                ? this.getSelectedItemFromTableView<Mpp.Filter>(filtersLeftTableView)
                : this.getSelectedItemFromTableView<Mpp.Filter>(filtersRightTableView);
            if (selItem == null)
            {
                return;
            }
            var type = (this.filtersTaskRadioButton.State == NSCellStateValue.On) ? this.sTask : this.sResource;
            // CheckFiles runs first. The && skips CheckFilter and its warning when the two sides
            // are the same file.
            if (this.CheckFiles(selFile, selFileOther) && this.CheckFilter(selItem))
            {
                var r = OrganizerCopyDialog.Result.yes;
                // Name clashes are looked up among filters of the same kind, as decided by the
                // Resource radio.
                if (selFileOther.ExistsFilter(selItem.Name,
                                              (this.filtersResourceRadioButton.State == NSCellStateValue.On)))
                {
                    var dialog = new OrganizerCopyDialog(type + this.sFilter, selItem.Name, selFile.Name,
                                                         selFileOther.Name);
                    dialog.showDialog();
                    r = dialog.result;
                    dialog.Dispose();
                }
                switch (r)
                {
                    case OrganizerCopyDialog.Result.yes:
                        selFileOther.AddFilter(selItem);
                        this.bClose = true;
                        this.SetFItems(selFileOther, (this.ActiveLeft ? false : true));
                        this.SetAppFilters();
                        break;
                    case OrganizerCopyDialog.Result.rename:
                        filtersRenameButton_Click(null, null);
                        break;
                }
            }
        }
        
        /// <summary>
        /// Renames the selected filter with the dialog loop. The no-filter entry is refused before
        /// the dialog is shown.
        /// </summary>
        private void filtersRenameButton_Click(object sender, EventArgs e)
        {
            var selFile = this.ActiveLeft ? this.FileLeft : this.FileRight;
            var selItem = this.ActiveLeft
                ? this.getSelectedItemFromTableView<Mpp.Filter>(filtersLeftTableView)
                : this.getSelectedItemFromTableView<Mpp.Filter>(filtersRightTableView);
            if (selItem == null)
            {
                return;
            }
            var type = (this.filtersTaskRadioButton.State == NSCellStateValue.On) ? this.sTask : this.sResource;
            var rename = new OrganizerRenameDialog(selFile.Name, type + this.sFilter, selItem.Name);
            if (this.CheckFilter(selItem))
            {
                do
                {
                    rename.showDialog();
                    if (!rename.isOk)
                        break;
                    if (!selFile.ExistsFilter(rename.NewName,
                                              (this.filtersResourceRadioButton.State == NSCellStateValue.On)) ||
                        (selItem.Name == rename.NewName))
                        break;
                    new NSAlert
                        {
                            AlertStyle = NSAlertStyle.Warning,
                            InformativeText = this.sRenameMsg.Replace("$NAME$", rename.NewName),
                            MessageText = AppDelegate.ApplicationName
                        }
                        .RunModal();
                } while (true);
                if (rename.isOk)
                {
                    selFile.RenameFilter(selItem, rename.NewName);
                    this.bClose = true;
                    this.SetFItems(this.FileLeft, true);
                    this.SetFItems(this.FileRight, false);
                    if (this.ActiveLeft)
                    {
                        this.tableViewSelectRow(filtersLeftTableView, selItem);
                    }
                    else
                    {
                        this.tableViewSelectRow(filtersRightTableView, selItem);
                    }
                    this.SetAppFilters();
                }
            }
            rename.Dispose();
        }

        /// <summary>
        /// Deletes the selected filter after confirmation, except the no-filter entry.
        /// </summary>
        private void filtersDeleteButton_Click(object sender, EventArgs e)
        {
            var selFile = this.ActiveLeft ? this.FileLeft : this.FileRight;
            var selItem = this.ActiveLeft
                ? this.getSelectedItemFromTableView<Mpp.Filter>(filtersLeftTableView)
                : this.getSelectedItemFromTableView<Mpp.Filter>(filtersRightTableView);
            if (selItem == null)
            {
                return;
            }
            string txtmsg = this.sDeleteMsg.Replace("$NAME$", selItem.Name);
            var alert = new NSAlert { InformativeText = txtmsg, MessageText = AppDelegate.ApplicationName };
            alert.AddButton(MyDocument.GetRibbonText("kOK"));
            alert.AddButton(MyDocument.GetRibbonText("kCancel"));
            var res = alert.RunModal();
            if (res == (int)NSAlertButtonReturn.First)
            {
                if (this.CheckFilter(selItem))
                {
                    selFile.DeleteFilter(selItem);
                    this.bClose = true;
                    this.SetFItems(selFile, this.ActiveLeft);
                    this.SetAppFilters();
                }
            }
        }

        /// <summary>
        /// Guards the special no-filter entry, which cannot be copied, renamed or deleted. It shows
        /// sFilterMsg and returns false.
        /// </summary>
        private bool CheckFilter(Mpp.Filter selItem)
        {
            bool check = true;
            if (selItem.IsNoFilter)
            {
                new NSAlert
                    {
                        InformativeText = this.sFilterMsg,
                        MessageText = AppDelegate.ApplicationName,
                        AlertStyle = NSAlertStyle.Warning
                    }
                    .RunModal();
                check = false;
            }
            return check;
        }
        
        /// <summary>
        /// Groups counterpart of filtersCopyButton_Click, with CheckGroup guarding the no-group
        /// entry.
        /// </summary>
        private void groupsCopyButton_Click(object sender, EventArgs e)
        {
            OFile selFile = this.ActiveLeft ? this.FileLeft : this.FileRight;
            OFile selFileOther = this.ActiveLeft ? this.FileRight : this.FileLeft;
            var selItem = this.ActiveLeft
                ? this.getSelectedItemFromTableView<Mpp.Group>(groupsLeftTableView)
                : this.getSelectedItemFromTableView<Mpp.Group>(groupsRightTableView);
            if (selItem == null)
            {
                return;
            }

            var type = (this.groupsTaskRadioButton.State == NSCellStateValue.On) ? this.sTask : this.sResource;
            if (this.CheckFiles(selFile, selFileOther) && this.CheckGroup(selItem))
            {
                var r = OrganizerCopyDialog.Result.yes;
                if (selFileOther.ExistsGroup(selItem.Name,
                                             (this.groupsResourceRadioButton.State == NSCellStateValue.On)))
                {
                    var dialog = new OrganizerCopyDialog(type + this.sGroup, selItem.Name, selFile.Name,
                                                         selFileOther.Name);
                    dialog.showDialog();
                    r = dialog.result;
                    dialog.Dispose();
                }
                switch (r)
                {
                    case OrganizerCopyDialog.Result.yes:
                        selFileOther.AddGroup(selItem);
                        this.bClose = true;
                        this.SetGItems(selFileOther, (this.ActiveLeft ? false : true));
                        this.SetAppGroups();
                        break;
                    case OrganizerCopyDialog.Result.rename:
                        this.groupsRenameButton_Click(null, null);
                        break;
                }
            }
        }
        
        /// <summary>
        /// Renames the selected group with the dialog loop. The no-group entry is refused before
        /// the dialog is shown.
        /// </summary>
        private void groupsRenameButton_Click(object sender, EventArgs e)
        {
            OFile selFile = this.ActiveLeft ? this.FileLeft : this.FileRight;
            var selItem = this.ActiveLeft
                ? this.getSelectedItemFromTableView<Mpp.Group>(groupsLeftTableView)
                : this.getSelectedItemFromTableView<Mpp.Group>(groupsRightTableView);
            if (selItem == null)
            {
                return;
            }
            var type = (this.groupsTaskRadioButton.State == NSCellStateValue.On) ? this.sTask : this.sResource;
            var rename = new OrganizerRenameDialog(selFile.Name, type + this.sGroup, selItem.Name);
            if (this.CheckGroup(selItem))
            {
                do
                {
                    rename.showDialog();
                    if (!rename.isOk)
                        break;
                    if (
                        !selFile.ExistsGroup(rename.NewName,
                                             (this.groupsResourceRadioButton.State == NSCellStateValue.On)) ||
                        (selItem.Name == rename.NewName))
                        break;
                    new NSAlert
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        InformativeText = this.sRenameMsg.Replace("$NAME$", rename.NewName),
                        MessageText = AppDelegate.ApplicationName
                    }
                    .RunModal();
                } while (true);
                if (rename.isOk)
                {
                    selFile.RenameGroup(selItem, rename.NewName);
                    this.bClose = true;
                    this.SetGItems(this.FileLeft, true);
                    this.SetGItems(this.FileRight, false);
                    if (this.ActiveLeft)
                    {
                        this.tableViewSelectRow(groupsLeftTableView, selItem);
                    }
                    else
                    {
                        this.tableViewSelectRow(groupsRightTableView, selItem);
                    }
                    this.SetAppGroups();
                }
            }
            rename.Dispose();
        }

        /// <summary>
        /// Deletes the selected group after confirmation, except the no-group entry.
        /// </summary>
        private void groupsDeleteButton_Click(object sender, EventArgs e)
        {
            var selFile = this.ActiveLeft ? this.FileLeft : this.FileRight;
            var selItem = this.ActiveLeft
                ? this.getSelectedItemFromTableView<Mpp.Group>(groupsLeftTableView)
                : this.getSelectedItemFromTableView<Mpp.Group>(groupsRightTableView);
            if (selItem == null)
            {
                return;
            }
            string txtmsg = this.sDeleteMsg.Replace("$NAME$", selItem.Name);
            var alert = new NSAlert { InformativeText = txtmsg, MessageText = AppDelegate.ApplicationName };
            alert.AddButton(MyDocument.GetRibbonText("kOK"));
            alert.AddButton(MyDocument.GetRibbonText("kCancel"));
            var res = alert.RunModal();
            if (res == (int)NSAlertButtonReturn.First)
            {
                if (this.CheckGroup(selItem))
                {
                    selFile.DeleteGroup(selItem);
                    this.bClose = true;
                    this.SetGItems(selFile, this.ActiveLeft);
                    this.SetAppGroups();
                }
            }
        }

        /// <summary>
        /// Guards the no-group entry with a warning that names the group through $GROUP$, and
        /// returns false.
        /// </summary>
        private bool CheckGroup(Mpp.Group selItem)
        {
            bool check = true;
            if (selItem.IsNoGroup)
            {
                new NSAlert
                    {
                        InformativeText = this.sGroupMsg.Replace("$GROUP$", selItem.Name),
                        MessageText = AppDelegate.ApplicationName,
                        AlertStyle = NSAlertStyle.Warning
                    }
                    .RunModal();
                check = false;
            }
            return check;
        }
        
        /// <summary>
        /// Copies the selected calendar. Apart from the same-file check, no guard runs, so the
        /// calendar with UniqueID 1 can be copied.
        /// </summary>
        private void calendarsCopyButton_Click(object sender, EventArgs e)
        {
            var selFile = this.ActiveLeft ? this.FileLeft : this.FileRight;
            var selFileOther = this.ActiveLeft ? this.FileRight : this.FileLeft;
            var selItem = this.ActiveLeft
                ? this.getSelectedItemFromTableView<Mpp.MPXCalendar>(calendarsLeftTableView)
                : this.getSelectedItemFromTableView<Mpp.MPXCalendar>(calendarsRightTableView);
            if (selItem == null)
            {
                return;
            }

            if (this.CheckFiles(selFile, selFileOther))
            {
                var r = OrganizerCopyDialog.Result.yes;
                if (selFileOther.ExistsCalendar(selItem.Name))
                {
                    var dialog = new OrganizerCopyDialog(this.sCalendar, selItem.Name, selFile.Name, selFileOther.Name);
                    dialog.showDialog();
                    r = dialog.result;
                    dialog.Dispose();
                }
                switch (r)
                {
                    case OrganizerCopyDialog.Result.yes:
                        selFileOther.AddCalendar(selItem);
                        this.bClose = true;
                        this.SetCItems(selFileOther, (this.ActiveLeft ? false : true));
                        this.SetAppCalendars();
                        break;
                    case OrganizerCopyDialog.Result.rename:
                        calendarsRenameButton_Click(null, null);
                        break;
                }
            }
        }
        
        /// <summary>
        /// Renames the selected calendar. Unlike the view and filter handlers, the guard runs after
        /// the dialog, so the calendar with UniqueID 1 is refused only after a name has been
        /// entered.
        /// </summary>
        private void calendarsRenameButton_Click(object sender, EventArgs e)
        {
            OFile selFile = this.ActiveLeft ? this.FileLeft : this.FileRight;
            var selItem = this.ActiveLeft
                ? this.getSelectedItemFromTableView<Mpp.MPXCalendar>(calendarsLeftTableView)
                : this.getSelectedItemFromTableView<Mpp.MPXCalendar>(calendarsRightTableView);
            if (selItem == null)
            {
                return;
            }
            var rename = new OrganizerRenameDialog(selFile.Name, this.sCalendar, selItem.Name);
            do
            {
                rename.showDialog();
                if (!rename.isOk)
                    break;
                if (!selFile.ExistsCalendar(rename.NewName) || (selItem.Name == rename.NewName))
                    break;
                new NSAlert
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        InformativeText = this.sRenameMsg.Replace("$NAME$", rename.NewName),
                        MessageText = AppDelegate.ApplicationName
                    }
                    .RunModal();
            } while (true);
            if (rename.isOk && this.CheckCalendar(selItem))
            {
                selFile.RenameCalendar(selItem, rename.NewName);
                this.bClose = true;
                this.SetCItems(this.FileLeft, true);
                this.SetCItems(this.FileRight, false);
                if (this.ActiveLeft)
                {
                    this.tableViewSelectRow(calendarsLeftTableView, selItem);
                }
                else
                {
                    this.tableViewSelectRow(calendarsRightTableView, selItem);
                }
                this.SetAppCalendars();
            }
            rename.Dispose();
        }
        
        /// <summary>
        /// Deletes the selected calendar after confirmation, except the one with UniqueID 1.
        /// </summary>
        private void calendarsDeleteButton_Click(object sender, EventArgs e)
        {
            var selFile = this.ActiveLeft ? this.FileLeft : this.FileRight;
            var selItem = this.ActiveLeft
                ? this.getSelectedItemFromTableView<Mpp.MPXCalendar>(calendarsLeftTableView)
                : this.getSelectedItemFromTableView<Mpp.MPXCalendar>(calendarsRightTableView);
            if (selItem == null)
            {
                return;
            }
            string txtmsg = this.sDeleteMsg.Replace("$NAME$", selItem.Name);
            var alert = new NSAlert { InformativeText = txtmsg, MessageText = AppDelegate.ApplicationName };
            alert.AddButton(MyDocument.GetRibbonText("kOK"));
            alert.AddButton(MyDocument.GetRibbonText("kCancel"));
            var res = alert.RunModal();
            if (res == (int)NSAlertButtonReturn.First)
            {
                if (this.CheckCalendar(selItem))
                {
                    selFile.DeleteCalendar(selItem);
                    this.bClose = true;
                    this.SetCItems(selFile, this.ActiveLeft);
                    this.SetAppCalendars();
                }
                // The active view is redrawn whenever OK was pressed, even when CheckCalendar
                // refused the delete.
                AlveTra.Global.app.activeView.RefreshScreen(false, false);
            }
        }

        /// <summary>
        /// Refuses the calendar whose UniqueID is 1, showing sCalendarMsg. Other calendars pass.
        /// </summary>
        private bool CheckCalendar(Mpp.MPXCalendar selItem)
        {
            bool check = true;
            if (selItem.UniqueID == 1)
            {
                new NSAlert
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        InformativeText = this.sCalendarMsg,
                        MessageText = AppDelegate.ApplicationName,
                    }
                    .RunModal();
                check = false;
            }
            return check;
        }
        
        /// <summary>
        /// Copies the selected report. Besides reloading the destination pane, it marks the open
        /// file as changed when that file received the report.
        /// </summary>
        private void ReportsCopyButton_Click(object sender, EventArgs e)
        {
            var selFile = this.ActiveLeft ? this.FileLeft : this.FileRight;
            var selFileOther = this.ActiveLeft ? this.FileRight : this.FileLeft;
            var selItem = this.ActiveLeft
                ? this.getSelectedItemFromTableView<ValdeTra.src.mpp.Report>(reportsLeftTableView)
                : this.getSelectedItemFromTableView<ValdeTra.src.mpp.Report>(reportsRightTableView);
            if (selItem == null)
            {
                return;
            }

            if (this.CheckFiles(selFile, selFileOther))
            {
                var r = OrganizerCopyDialog.Result.yes;
                // CheckReport returns true for every report, so only CheckFiles can stop a report
                // copy.
                if (this.CheckReport(selItem))
                {
                    if (selFileOther.ExistsReport(selItem.Name))
                    {
                        var dialog = new OrganizerCopyDialog(this.sReport, selItem.Name, selFile.Name, selFileOther.Name);
                        dialog.showDialog();
                        r = dialog.result;
                        dialog.Dispose();
                    }
                    switch (r)
                    {
                        case OrganizerCopyDialog.Result.yes:
                            selFileOther.AddReport(selItem);
                            this.bClose = true;
                            this.SetReportsItems(selFileOther, (this.ActiveLeft ? false : true));
                            this.SetAppReports();
                            // The flag becomes true when the open file received the report and
                            // keeps its value when the copy went to the other file.
                            AlveTra.Global.app.changesWereMade |= (selFileOther.MppFile == AlveTra.Global.app.mFile);
                            break;
                        case OrganizerCopyDialog.Result.rename:
                            ReportsRenameButton_Click(null, null);
                            break;
                    }
                }

            }
        }

        /// <summary>
        /// Forwards to the shared cancel handler, which closes the window.
        /// </summary>
        private void ReportsCancelButton_Click(object sender, EventArgs e)
        {
            buttonCancel_Click(sender, e);
        }



        /// <summary>
        /// Renames the selected report with the dialog loop. It then marks the open file as
        /// changed, whichever file held the report.
        /// </summary>
        private void ReportsRenameButton_Click(object sender, EventArgs e)
        {
            var selFile = this.ActiveLeft ? this.FileLeft : this.FileRight;
            var selItem = this.ActiveLeft
                ? this.getSelectedItemFromTableView<ValdeTra.src.mpp.Report>(reportsLeftTableView)
                : this.getSelectedItemFromTableView<ValdeTra.src.mpp.Report>(reportsRightTableView);
            if (selItem == null)
            {
                return;
            }
            var rename = new OrganizerRenameDialog(selFile.Name, this.sReport, selItem.Name);
            do
            {
                rename.showDialog();
                if (!rename.isOk)
                    break;
                if (!selFile.ExistsReport(rename.NewName) || (selItem.Name == rename.NewName))
                    break;
                new NSAlert
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        InformativeText = this.sRenameMsg.Replace("$NAME$", rename.NewName),
                        MessageText = AppDelegate.ApplicationName
                    }
                    .RunModal();
            } while (true);
            // CheckReport runs after the dialog, and because it returns true, the rename follows
            // whenever the user accepted a name.
            if (rename.isOk && this.CheckReport(selItem))
            {
                selFile.RenameReport(selItem, rename.NewName);

                this.bClose = true;
                this.SetReportsItems(this.FileLeft, true);
                this.SetReportsItems(this.FileRight, false);
                if (this.ActiveLeft)
                {
                    this.tableViewSelectRow(reportsLeftTableView, selItem);
                }
                else
                {
                    this.tableViewSelectRow(reportsRightTableView, selItem);
                }
                this.SetAppReports();
                AlveTra.Global.app.changesWereMade = true;
            }
            rename.Dispose();
        }

        /// <summary>
        /// Deletes the selected report after confirmation, sets changesWereMade and redraws the
        /// active view.
        /// </summary>
        private void ReportsDeleteButton_Click(object sender, EventArgs e)
        {
            var selFile = this.ActiveLeft ? this.FileLeft : this.FileRight;
            var selItem = this.ActiveLeft
                ? this.getSelectedItemFromTableView<ValdeTra.src.mpp.Report>(reportsLeftTableView)
                : this.getSelectedItemFromTableView<ValdeTra.src.mpp.Report>(reportsRightTableView);
            if (selItem == null)
            {
                return;
            }
            string txtmsg = this.sDeleteMsg.Replace("$NAME$", selItem.Name);
            var alert = new NSAlert { InformativeText = txtmsg, MessageText = AppDelegate.ApplicationName };
            alert.AddButton(MyDocument.GetRibbonText("kOK"));
            alert.AddButton(MyDocument.GetRibbonText("kCancel"));
            var res = alert.RunModal();
            if (res == (int)NSAlertButtonReturn.First)
            {
                if (this.CheckReport(selItem))
                {
                    selFile.DeleteReport(selItem);
                    this.bClose = true;
                    this.SetReportsItems(selFile, this.ActiveLeft);
                    this.SetAppReports();
                    AlveTra.Global.app.changesWereMade = true;
                }
                // The redraw runs whenever OK was pressed.
                AlveTra.Global.app.activeView.RefreshScreen(false, false);
            }
        }

        /// <summary>
        /// Returns true for every report. The report handlers still call it at the point where the
        /// other kinds run their guards.
        /// </summary>
        private bool CheckReport(ValdeTra.src.mpp.Report selItem)
        {
            bool check = true;
            return check;
        }

        /// <summary>
        /// Refuses a copy when source and destination are the same OFile, which happens when both
        /// sides show one file. The test compares references, not contents.
        /// </summary>
        private bool CheckFiles(OFile sourceFile, OFile destFile)
        {
            var check = true;
            if (sourceFile == destFile)
            {
                new NSAlert
                    {
                        InformativeText = this.sCopyMsg,
                        MessageText = AppDelegate.ApplicationName,
                        AlertStyle = NSAlertStyle.Warning
                    }
                    .RunModal();
                check = false;
            }
            return check;
        }
        
        /// <summary>
        /// Starts tables, filters and groups on Task, then wires each radio of the pairs. Setting
        /// the state before wiring keeps this first change from triggering a reload.
        /// </summary>
        private void SetRadioButtons()
        {
            tablesTaskRadioButton.State = NSCellStateValue.On;
            
            this.tablesTaskRadioButton.Activated += tablesTaskRadioButton_CheckedChanged;

            this.tablesResourceRadioButton.Activated += tablesResourceRadioButton_CheckedChanged;
            
            filtersTaskRadioButton.State = NSCellStateValue.On;
            
            this.filtersTaskRadioButton.Activated += filtersTaskRadioButton_CheckedChanged;

            this.filtersResourceRadioButton.Activated += filtersResourceRadioButton_CheckedChanged;
            
            this.groupsTaskRadioButton.State = NSCellStateValue.On;
            
            this.groupsTaskRadioButton.Activated += groupsTaskRadioButton_CheckedChanged;

            this.groupsResourceRadioButton.Activated += groupsResourceRadioButton_CheckedChanged;
        }

        /// <summary>
        /// Keeps the pair exclusive by setting Resource to the opposite of Task, then reloads the
        /// tables tab. For example, with Task turned on, Resource is set Off and SetTItems keeps
        /// tables whose ResourceFlag is false.
        /// </summary>
        private void tablesTaskRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            this.tablesResourceRadioButton.State = (this.tablesTaskRadioButton.State == NSCellStateValue.On) ? NSCellStateValue.Off : NSCellStateValue.On;
            this.SetTables();
        }
        
        /// <summary>
        /// Mirror of the Task handler: Task becomes the opposite of Resource before the tables are
        /// reloaded.
        /// </summary>
        private void tablesResourceRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            this.tablesTaskRadioButton.State = (this.tablesResourceRadioButton.State == NSCellStateValue.On) ? NSCellStateValue.Off : NSCellStateValue.On;
            this.SetTables();
        }
        
        /// <summary>
        /// Same exclusivity rule for the filter radios, followed by SetFilters.
        /// </summary>
        private void filtersTaskRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            this.filtersResourceRadioButton.State =
                (this.filtersTaskRadioButton.State == NSCellStateValue.On) ? NSCellStateValue.Off : NSCellStateValue.On;
            this.SetFilters();
        }
        
        /// <summary>
        /// Mirror for the filter Resource radio.
        /// </summary>
        private void filtersResourceRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            this.filtersTaskRadioButton.State =
                (this.filtersResourceRadioButton.State == NSCellStateValue.On) ? NSCellStateValue.Off : NSCellStateValue.On;
            this.SetFilters();
        }
        
        /// <summary>
        /// Same exclusivity rule for the group radios, followed by SetGroups.
        /// </summary>
        private void groupsTaskRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            this.groupsResourceRadioButton.State =
                (this.groupsTaskRadioButton.State == NSCellStateValue.On) ? NSCellStateValue.Off : NSCellStateValue.On;
            this.SetGroups();
        }
        
        /// <summary>
        /// Mirror for the group Resource radio.
        /// </summary>
        private void groupsResourceRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            this.groupsTaskRadioButton.State =
                (this.groupsResourceRadioButton.State == NSCellStateValue.On) ? NSCellStateValue.Off : NSCellStateValue.On;
            this.SetGroups();
        }
        #endregion
        #region Types


        #region UI Controls
        /// <summary>
        /// Outlets are connected when the nib loads. Set dereferences most of them right away, so a
        /// nib missing one of them makes the constructor throw a NullReferenceException.
        /// </summary>
        [Outlet]
        StrictComboBox calendarsAvailableInLeftComboBox { get; set; }

        [Outlet]
        AppKit.NSTextField calendarsAvailableInLeftLabel { get; set; }

        [Outlet]
        StrictComboBox calendarsAvailableInRightComboBox { get; set; }

        [Outlet]
        AppKit.NSTextField calendarsAvailableInRightLabel { get; set; }

        [Outlet]
        AppKit.NSButton calendarsCancelButton { get; set; }

        [Outlet]
        AppKit.NSButton calendarsCopyButton { get; set; }

        [Outlet]
        AppKit.NSButton calendarsDeleteButton { get; set; }

        [Outlet]
        AppKit.NSTableView calendarsLeftTableView { get; set; }

        [Outlet]
        AppKit.NSButton calendarsRenameButton { get; set; }

        /// <summary>
        /// Hidden by SetLanguage, because calendars are not split by kind.
        /// </summary>
        [Outlet]
        AppKit.NSButton calendarsResourceRadioButton { get; set; }

        [Outlet]
        AppKit.NSTableView calendarsRightTableView { get; set; }

        [Outlet]
        AppKit.NSTextField calendarsSelectedFileLeftLabel { get; set; }


        [Outlet]
        AppKit.NSTextField calendarsSelectedFileRightLabel { get; set; }

        [Outlet]
        AppKit.NSButton calendarsTaskRadioButton { get; set; }

        [Outlet]
        StrictComboBox filtersAvailableInLeftComboBox { get; set; }

        [Outlet]
        AppKit.NSTextField filtersAvailableInLeftLabel { get; set; }

        [Outlet]
        StrictComboBox filtersAvailableInRIghtComboBox { get; set; }

        [Outlet]
        AppKit.NSTextField filtersAvailableInRightLabel { get; set; }

        [Outlet]
        AppKit.NSButton filtersCancelButton { get; set; }

        [Outlet]
        AppKit.NSButton filtersCopyButton { get; set; }

        [Outlet]
        AppKit.NSButton filtersDeleteButton { get; set; }

        [Outlet]
        AppKit.NSTableView filtersLeftTableView { get; set; }

        [Outlet]
        AppKit.NSButton filtersRenameButton { get; set; }

        [Outlet]
        AppKit.NSButton filtersResourceRadioButton { get; set; }

        [Outlet]
        AppKit.NSTableView filtersRightTableView { get; set; }

        [Outlet]
        AppKit.NSTextField filtersSelectedFileLeftLabel { get; set; }


        [Outlet]
        AppKit.NSTextField filtersSelectedFileRightLabel { get; set; }

        [Outlet]
        AppKit.NSButton filtersTaskRadioButton { get; set; }

        [Outlet]
        StrictComboBox groupsAvailableInLeftComboBox { get; set; }

        [Outlet]
        AppKit.NSTextField groupsAvailableInLeftLabel { get; set; }

        [Outlet]
        StrictComboBox groupsAvailableInRightComboBox { get; set; }

        [Outlet]
        AppKit.NSTextField groupsAvailableInRightLabel { get; set; }

        [Outlet]
        AppKit.NSButton groupsCancelButton { get; set; }

        [Outlet]
        AppKit.NSButton groupsCopyButton { get; set; }

        [Outlet]
        AppKit.NSButton groupsDeleteButton { get; set; }

        [Outlet]
        AppKit.NSTableView groupsLeftTableView { get; set; }

        [Outlet]
        AppKit.NSButton groupsRenameButton { get; set; }

        [Outlet]
        AppKit.NSButton groupsResourceRadioButton { get; set; }

        [Outlet]
        AppKit.NSTableView groupsRightTableView { get; set; }

        [Outlet]
        AppKit.NSTextField groupsSelectedFileLeftLabel { get; set; }

        [Outlet]
        AppKit.NSTextField groupsSelectedFileRightLabel { get; set; }

        [Outlet]
        AppKit.NSButton groupsTaskRadioButton { get; set; }

        /// <summary>
        /// The groups tab item. Set removes it from tabView, so the groups controls are never
        /// shown.
        /// </summary>
        [Outlet]
        AppKit.NSTabViewItem groupTabViewItem { get; set; }


        [Outlet]
        AppKit.NSButton helpBtn { get; set; }

        [Outlet]
        StrictComboBox reportsAvailableInLeftComboBox { get; set; }

        [Outlet]
        AppKit.NSTextField reportsAvailableInLeftLabel { get; set; }

        [Outlet]
        StrictComboBox reportsAvailableInRightComboBox { get; set; }

        [Outlet]
        AppKit.NSTextField reportsAvailableInRightLabel { get; set; }

        [Outlet]
        AppKit.NSButton reportsCancelButton { get; set; }

        [Outlet]
        AppKit.NSButton reportsCopyButton { get; set; }

        [Outlet]
        AppKit.NSButton reportsDeleteButton { get; set; }

        [Outlet]
        AppKit.NSTableView reportsLeftTableView { get; set; }

        [Outlet]
        AppKit.NSButton reportsRenameButton { get; set; }


        [Outlet]
        AppKit.NSTableView reportsRightTableView { get; set; }

        [Outlet]
        AppKit.NSTextField reportsSelectedFileLeftLabel { get; set; }

        [Outlet]
        AppKit.NSTextField reportsSelectedFileRightLabel { get; set; }

        [Outlet]
        StrictComboBox tablesAvailableInLeftComboBox { get; set; }

        [Outlet]
        AppKit.NSTextField tablesAvailableInLeftLabel { get; set; }

        [Outlet]
        StrictComboBox tablesAvailableInRightCombobox { get; set; }

        [Outlet]
        AppKit.NSTextField tablesAvailableInRightLabel { get; set; }

        [Outlet]
        AppKit.NSButton tablesCancelButton { get; set; }

        [Outlet]
        AppKit.NSButton tablesCopyButton { get; set; }

        [Outlet]
        AppKit.NSButton tablesDeleteButton { get; set; }

        [Outlet]
        AppKit.NSTableView tablesLeftTableView { get; set; }

        [Outlet]
        AppKit.NSButton tablesRenameButton { get; set; }

        [Outlet]
        AppKit.NSButton tablesResourceRadioButton { get; set; }

        [Outlet]
        AppKit.NSTableView tablesRightTableView { get; set; }

        [Outlet]
        AppKit.NSTextField tablesSelectedFileLeftLabel { get; set; }


        [Outlet]
        AppKit.NSTextField tablesSelectedFileRightLabel { get; set; }

        [Outlet]
        AppKit.NSButton tablesTaskRadioButton { get; set; }

        /// <summary>
        /// Holds the five tabs addressed by the tab index constants. Its DidSelect event drives
        /// tabControl_SelectedIndexChanged.
        /// </summary>
        [Outlet]
        AppKit.NSTabView tabView { get; set; }

        [Outlet]
        StrictComboBox viewsAvailableInLeftComboBox { get; set; }

        [Outlet]
        AppKit.NSTextField viewsAvailableInLeftLabel { get; set; }

        [Outlet]
        StrictComboBox viewsAvailableInRIghtComboBox { get; set; }

        [Outlet]
        AppKit.NSTextField viewsAvailableInRightLabel { get; set; }


        [Outlet]
        AppKit.NSButton viewsCancelButton { get; set; }

        [Outlet]
        AppKit.NSButton viewsCopyButton { get; set; }

        [Outlet]
        AppKit.NSButton viewsDeleteButton { get; set; }

        [Outlet]
        AppKit.NSTableView viewsLeftTableView { get; set; }

        [Outlet]
        AppKit.NSButton viewsRenameButton { get; set; }

        /// <summary>
        /// Hidden by SetLanguage along with viewsTaskRadioButton, because views are not split by
        /// kind.
        /// </summary>
        [Outlet]
        AppKit.NSButton viewsResourceRadioButton { get; set; }

        [Outlet]
        AppKit.NSTableView viewsRightTableView { get; set; }

        [Outlet]
        AppKit.NSTextField viewsSelectedFileLeftLabel { get; set; }


        [Outlet]
        AppKit.NSTextField viewsSelectedFIleRightLabel { get; set; }

        [Outlet]
        AppKit.NSButton viewsTaskRadioButton { get; set; }
        #endregion
        
		#region UI Controls Helper
        /// <summary>
        /// Clean up UI Controls
        /// </summary>
        void ReleaseDesignerOutlets ()
		{
			
			// Disposes each outlet that is set and clears the reference. A second call finds only
			// nulls and does nothing.
			if (calendarsAvailableInLeftComboBox != null) {
				calendarsAvailableInLeftComboBox.Dispose ();
				calendarsAvailableInLeftComboBox = null;
			}
			if (calendarsAvailableInLeftLabel != null) {
				calendarsAvailableInLeftLabel.Dispose ();
				calendarsAvailableInLeftLabel = null;
			}
			if (calendarsAvailableInRightComboBox != null) {
				calendarsAvailableInRightComboBox.Dispose ();
				calendarsAvailableInRightComboBox = null;
			}
			if (calendarsAvailableInRightLabel != null) {
				calendarsAvailableInRightLabel.Dispose ();
				calendarsAvailableInRightLabel = null;
			}
			if (calendarsCancelButton != null) {
				calendarsCancelButton.Dispose ();
				calendarsCancelButton = null;
			}
			if (calendarsCopyButton != null) {
				calendarsCopyButton.Dispose ();
				calendarsCopyButton = null;
			}
			if (calendarsDeleteButton != null) {
				calendarsDeleteButton.Dispose ();
				calendarsDeleteButton = null;
			}
			if (calendarsLeftTableView != null) {
				calendarsLeftTableView.Dispose ();
				calendarsLeftTableView = null;
			}
			if (calendarsRenameButton != null) {
				calendarsRenameButton.Dispose ();
				calendarsRenameButton = null;
			}
			if (calendarsResourceRadioButton != null) {
				calendarsResourceRadioButton.Dispose ();
				calendarsResourceRadioButton = null;
			}
			if (calendarsRightTableView != null) {
				calendarsRightTableView.Dispose ();
				calendarsRightTableView = null;
			}
			if (calendarsSelectedFileLeftLabel != null) {
				calendarsSelectedFileLeftLabel.Dispose ();
				calendarsSelectedFileLeftLabel = null;
			}
			if (calendarsSelectedFileRightLabel != null) {
				calendarsSelectedFileRightLabel.Dispose ();
				calendarsSelectedFileRightLabel = null;
			}
			if (calendarsTaskRadioButton != null) {
				calendarsTaskRadioButton.Dispose ();
				calendarsTaskRadioButton = null;
			}
			if (filtersAvailableInLeftComboBox != null) {
				filtersAvailableInLeftComboBox.Dispose ();
				filtersAvailableInLeftComboBox = null;
			}
			if (filtersAvailableInLeftLabel != null) {
				filtersAvailableInLeftLabel.Dispose ();
				filtersAvailableInLeftLabel = null;
			}
			if (filtersAvailableInRIghtComboBox != null) {
				filtersAvailableInRIghtComboBox.Dispose ();
				filtersAvailableInRIghtComboBox = null;
			}
			if (filtersAvailableInRightLabel != null) {
				filtersAvailableInRightLabel.Dispose ();
				filtersAvailableInRightLabel = null;
			}
			if (filtersCancelButton != null) {
				filtersCancelButton.Dispose ();
				filtersCancelButton = null;
			}
			if (filtersCopyButton != null) {
				filtersCopyButton.Dispose ();
				filtersCopyButton = null;
			}
			if (filtersDeleteButton != null) {
				filtersDeleteButton.Dispose ();
				filtersDeleteButton = null;
			}
			if (filtersLeftTableView != null) {
				filtersLeftTableView.Dispose ();
				filtersLeftTableView = null;
			}
			if (filtersRenameButton != null) {
				filtersRenameButton.Dispose ();
				filtersRenameButton = null;
			}
			if (filtersResourceRadioButton != null) {
				filtersResourceRadioButton.Dispose ();
				filtersResourceRadioButton = null;
			}
			if (filtersRightTableView != null) {
				filtersRightTableView.Dispose ();
				filtersRightTableView = null;
			}
			if (filtersSelectedFileLeftLabel != null) {
				filtersSelectedFileLeftLabel.Dispose ();
				filtersSelectedFileLeftLabel = null;
			}
			if (filtersSelectedFileRightLabel != null) {
				filtersSelectedFileRightLabel.Dispose ();
				filtersSelectedFileRightLabel = null;
			}
			if (filtersTaskRadioButton != null) {
				filtersTaskRadioButton.Dispose ();
				filtersTaskRadioButton = null;
			}
			if (groupsAvailableInLeftComboBox != null) {
				groupsAvailableInLeftComboBox.Dispose ();
				groupsAvailableInLeftComboBox = null;
			}
			if (groupsAvailableInLeftLabel != null) {
				groupsAvailableInLeftLabel.Dispose ();
				groupsAvailableInLeftLabel = null;
			}
			if (groupsAvailableInRightComboBox != null) {
				groupsAvailableInRightComboBox.Dispose ();
				groupsAvailableInRightComboBox = null;
			}
			if (groupsAvailableInRightLabel != null) {
				groupsAvailableInRightLabel.Dispose ();
				groupsAvailableInRightLabel = null;
			}
			if (groupsCancelButton != null) {
				groupsCancelButton.Dispose ();
				groupsCancelButton = null;
			}
			if (groupsCopyButton != null) {
				groupsCopyButton.Dispose ();
				groupsCopyButton = null;
			}
			if (groupsDeleteButton != null) {
				groupsDeleteButton.Dispose ();
				groupsDeleteButton = null;
			}
			if (groupsLeftTableView != null) {
				groupsLeftTableView.Dispose ();
				groupsLeftTableView = null;
			}
			if (groupsRenameButton != null) {
				groupsRenameButton.Dispose ();
				groupsRenameButton = null;
			}
			if (groupsResourceRadioButton != null) {
				groupsResourceRadioButton.Dispose ();
				groupsResourceRadioButton = null;
			}
			if (groupsRightTableView != null) {
				groupsRightTableView.Dispose ();
				groupsRightTableView = null;
			}
			if (groupsSelectedFileLeftLabel != null) {
				groupsSelectedFileLeftLabel.Dispose ();
				groupsSelectedFileLeftLabel = null;
			}
			if (groupsSelectedFileRightLabel != null) {
				groupsSelectedFileRightLabel.Dispose ();
				groupsSelectedFileRightLabel = null;
			}
			if (groupsTaskRadioButton != null) {
				groupsTaskRadioButton.Dispose ();
				groupsTaskRadioButton = null;
			}
			if (groupTabViewItem != null) {
				groupTabViewItem.Dispose ();
				groupTabViewItem = null;
			}
			if (reportsAvailableInLeftComboBox != null) {
				reportsAvailableInLeftComboBox.Dispose ();
				reportsAvailableInLeftComboBox = null;
			}
			if (reportsAvailableInLeftLabel != null) {
				reportsAvailableInLeftLabel.Dispose ();
				reportsAvailableInLeftLabel = null;
			}
			if (reportsAvailableInRightComboBox != null) {
				reportsAvailableInRightComboBox.Dispose ();
				reportsAvailableInRightComboBox = null;
			}
			if (reportsAvailableInRightLabel != null) {
				reportsAvailableInRightLabel.Dispose ();
				reportsAvailableInRightLabel = null;
			}
			if (reportsCancelButton != null) {
				reportsCancelButton.Dispose ();
				reportsCancelButton = null;
			}
			if (reportsCopyButton != null) {
				reportsCopyButton.Dispose ();
				reportsCopyButton = null;
			}
			if (reportsDeleteButton != null) {
				reportsDeleteButton.Dispose ();
				reportsDeleteButton = null;
			}
			if (reportsLeftTableView != null) {
				reportsLeftTableView.Dispose ();
				reportsLeftTableView = null;
			}
			if (reportsRenameButton != null) {
				reportsRenameButton.Dispose ();
				reportsRenameButton = null;
			}
			if (reportsRightTableView != null) {
				reportsRightTableView.Dispose ();
				reportsRightTableView = null;
			}
			if (reportsSelectedFileLeftLabel != null) {
				reportsSelectedFileLeftLabel.Dispose ();
				reportsSelectedFileLeftLabel = null;
			}
			if (reportsSelectedFileRightLabel != null) {
				reportsSelectedFileRightLabel.Dispose ();
				reportsSelectedFileRightLabel = null;
			}
			if (tablesAvailableInLeftComboBox != null) {
				tablesAvailableInLeftComboBox.Dispose ();
				tablesAvailableInLeftComboBox = null;
			}
			if (tablesAvailableInLeftLabel != null) {
				tablesAvailableInLeftLabel.Dispose ();
				tablesAvailableInLeftLabel = null;
			}
			if (tablesAvailableInRightCombobox != null) {
				tablesAvailableInRightCombobox.Dispose ();
				tablesAvailableInRightCombobox = null;
			}
			if (tablesAvailableInRightLabel != null) {
				tablesAvailableInRightLabel.Dispose ();
				tablesAvailableInRightLabel = null;
			}
			if (tablesCancelButton != null) {
				tablesCancelButton.Dispose ();
				tablesCancelButton = null;
			}
			if (tablesCopyButton != null) {
				tablesCopyButton.Dispose ();
				tablesCopyButton = null;
			}
			if (tablesDeleteButton != null) {
				tablesDeleteButton.Dispose ();
				tablesDeleteButton = null;
			}
			if (tablesLeftTableView != null) {
				tablesLeftTableView.Dispose ();
				tablesLeftTableView = null;
			}
			if (tablesRenameButton != null) {
				tablesRenameButton.Dispose ();
				tablesRenameButton = null;
			}
			if (tablesResourceRadioButton != null) {
				tablesResourceRadioButton.Dispose ();
				tablesResourceRadioButton = null;
			}
			if (tablesRightTableView != null) {
				tablesRightTableView.Dispose ();
				tablesRightTableView = null;
			}
			if (tablesSelectedFileLeftLabel != null) {
				tablesSelectedFileLeftLabel.Dispose ();
				tablesSelectedFileLeftLabel = null;
			}
			if (tablesSelectedFileRightLabel != null) {
				tablesSelectedFileRightLabel.Dispose ();
				tablesSelectedFileRightLabel = null;
			}
			if (tablesTaskRadioButton != null) {
				tablesTaskRadioButton.Dispose ();
				tablesTaskRadioButton = null;
			}
			if (tabView != null) {
				tabView.Dispose ();
				tabView = null;
			}
			if (viewsAvailableInLeftComboBox != null) {
				viewsAvailableInLeftComboBox.Dispose ();
				viewsAvailableInLeftComboBox = null;
			}
			if (viewsAvailableInLeftLabel != null) {
				viewsAvailableInLeftLabel.Dispose ();
				viewsAvailableInLeftLabel = null;
			}
			if (viewsAvailableInRIghtComboBox != null) {
				viewsAvailableInRIghtComboBox.Dispose ();
				viewsAvailableInRIghtComboBox = null;
			}
			if (viewsAvailableInRightLabel != null) {
				viewsAvailableInRightLabel.Dispose ();
				viewsAvailableInRightLabel = null;
			}
			if (viewsCancelButton != null) {
				viewsCancelButton.Dispose ();
				viewsCancelButton = null;
			}
			if (viewsCopyButton != null) {
				viewsCopyButton.Dispose ();
				viewsCopyButton = null;
			}
			if (viewsDeleteButton != null) {
				viewsDeleteButton.Dispose ();
				viewsDeleteButton = null;
			}
			if (viewsLeftTableView != null) {
				viewsLeftTableView.Dispose ();
				viewsLeftTableView = null;
			}
			if (viewsRenameButton != null) {
				viewsRenameButton.Dispose ();
				viewsRenameButton = null;
			}
			if (viewsResourceRadioButton != null) {
				viewsResourceRadioButton.Dispose ();
				viewsResourceRadioButton = null;
			}
			if (viewsRightTableView != null) {
				viewsRightTableView.Dispose ();
				viewsRightTableView = null;
			}
			if (viewsSelectedFileLeftLabel != null) {
				viewsSelectedFileLeftLabel.Dispose ();
				viewsSelectedFileLeftLabel = null;
			}
			if (viewsSelectedFIleRightLabel != null) {
				viewsSelectedFIleRightLabel.Dispose ();
				viewsSelectedFIleRightLabel = null;
			}
			if (viewsTaskRadioButton != null) {
				viewsTaskRadioButton.Dispose ();
				viewsTaskRadioButton = null;
			}

			if (helpBtn != null)
			{
				helpBtn.Dispose ();
				helpBtn = null;
			}
		}
		#endregion

        #region Filter / Groups Comparer
        /// <summary>
        /// Orders filters with the no-filter entry first and then by name. Because its parameters
        /// are object, it works with List&lt;Filter&gt;.Sort through contravariance.
        /// </summary>
        protected class FiltersComparer : IComparer<object>
	    {
		    public int Compare(object x, object y)
		    {
			    int order = 0;
			    Mpp.Filter first = (Mpp.Filter)x;
                Mpp.Filter second = (Mpp.Filter)y;
			    // The arguments are reversed on purpose. If first is the no-filter entry and
			    // second is not, false.CompareTo(true) gives -1, so first sorts before second.
			    order = second.IsNoFilter.CompareTo(first.IsNoFilter);
				if (order == 0)
				{
					// Name order uses string.CompareTo, which compares by the current culture
					// rather than ordinally.
					order = first.Name.CompareTo(second.Name);
				}
				return order;
		    }
	    }
		
        /// <summary>
        /// Same ordering as FiltersComparer, applied to groups, with the no-group entry first.
        /// </summary>
        protected class GroupsComparer : IComparer<object>
        {
            public int Compare(object x, object y)
            {
                int order = 0;
                Mpp.Group first = (Mpp.Group) x;
                Mpp.Group second = (Mpp.Group) y;
                // Reversed like FiltersComparer: the no-group entry compares below any other
                // group.
                order = second.IsNoGroup.CompareTo(first.IsNoGroup);
                if (order == 0)
                {
                    order = first.Name.CompareTo(second.Name);
                }
                return order;
            }
        }

        #endregion

        /// <summary>
        /// Read-only table data source over a list. Every column of a row shows the same text, the
        /// item's ToString.
        /// </summary>
        public class TableViewDataSource<T> : NSTableViewDataSource
		{
            /// <summary>
            /// The list stored by the constructor. getSelectedItemFromTableView and
            /// tableViewSelectRow index into it, so its order is the row order.
            /// </summary>
            public List<T> items;

            public TableViewDataSource(List<T> items)
			{
				this.items = items;
			}
			public override nint GetRowCount(NSTableView tableView)
			{
				// The row count equals the number of items. An empty list gives an empty table,
				// and the Set…Items methods then select no row.
				return this.items.Count;
			}
			public override NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				// Wraps the item's ToString in an NSString. The column argument is not used.
				return new NSString(this.items[(int)row].ToString());
			}
		}
        #region Helper Class


        /// <summary>
        /// An NSObject subclass that carries a managed value in its enclosed property, so the value
        /// can travel where AppKit expects an NSObject.
        /// </summary>
        class EnclosingNSObject<G> : NSObject
        {
            public G enclosed
            { get; set; }

            public EnclosingNSObject(G g)
            {
                this.enclosed = g;
            }
        }
		#endregion
		#endregion

	}
}
