/*
 * Edits one task in a modal window with a tab for each group of fields. showDialog opens a modal
 * session. Loading the window runs AwakeFromNib, which fills the field editors, checkboxes and
 * three grids from the task and records the starting predecessor and resource lists as text. Name
 * and duration have a separate editor pair on every tab; the tab delegate copies their text into
 * the pair of the tab being entered, and _currentName and _currentDuration point at that pair. On
 * OK, SetFieldsForTask reads the task's current values, and the Set* methods compare controls
 * against them, write differences through task.SetField and set refreshNeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using AlveTra;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using ValdeTra.support.Validators;
using Velvario.ProjectMac.VelvarioTracking;
using Velvario.Views.Timeline.src.Data;
using Velvario.Views.Timeline.TimelineView;
using SolroTro;
using SolroTro.Funks;
using AppKit;
using static Velvario.ProjectMac.TextFieldWithStepper;
using GridViewModelPackage = Velvario.CommonAppLogic.GridViewModelPackage;
using ConstraintTypeEnum = ValdeTra.Mpp.ConstraintTypeEnum;
using MPPFile = ValdeTra.Mpp.MPPFile;
using MPPTaskModeEnum = ValdeTra.Mpp.MPPTaskModeEnum;
using ScreenTypes = ValdeTra.Mpp.ScreenTypes;
using Task = ValdeTra.Mpp.Task;

namespace Velvario.ProjectMac
{
    /// <summary>
    /// Window controller bound to the nib registered under this name. Three constructors take a
    /// task and document and run Initialize; the NSCoder one serves nib decoding. A caller builds
    /// it, optionally subscribes TaskWasChanged or CancelButtonActivated, then calls showDialog,
    /// which loops in its own modal session until the window closes.
    /// </summary>
    [Register ("TaskInfoDialog")]
    public class TaskInfoDialog : NSWindowController
    {
        /// <summary>
        /// Shared by every instance: the tab last entered, so a dialog built without an explicit
        /// tab reopens where the previous one was left. The tab delegate rewrites it on each tab
        /// switch, and the constructor taking a TaskInfoEnum overwrites it with the requested tab.
        /// </summary>
        static TaskInfoEnum _lastTab;
        /// <summary>
        /// Colour given to every field editor by InitMppFieldEditor.
        /// </summary>
        readonly NSColor _textColor = NSColor.AlternateSelectedControl;
        /// <summary>
        /// One style object shared by every cell that the predecessor, resource and custom-field
        /// grids create or rewrite, so all grid text renders alike.
        /// </summary>
        readonly TextStyle _textStyle = new TextStyle("Verdana", 8, 0, 16, 1, false, false, false);

        /// <summary>
        /// Built in Initialize from the document's file and the task. DecidePredecessorsWarning
        /// asks it whether a chosen predecessor ID is allowed, and ValidatePredecessorValues asks
        /// it whether a type or lag cell is valid.
        /// </summary>
        PredecessorsValidator _predecessorsValidator;

        /// <summary>
        /// Tab to open on. AwakeFromNib casts it to int and passes it to SelectAt, so each
        /// TaskInfoEnum value must equal the index of its tab. SetCurrentNameAndDurationControls
        /// uses it to pick the starting name and duration editors.
        /// </summary>
        TaskInfoEnum _selectedTab;
        /// <summary>
        /// Set by showDialog from MyDocument.IsCurrentTimelineScreen before the window loads. When
        /// true, the display-on-timeline box is forced on and adding to the timeline is skipped on
        /// save. OK saves and raises TaskWasChanged even in read-only mode, and Cancel raises
        /// CancelButtonActivated.
        /// </summary>
        bool _enhancedTimelineScreen;


        #region Delegate Classes

        /// <summary>
        /// Tab view delegate that reports every attempted tab selection through TabChanged and can
        /// veto the notification tab.
        /// </summary>
        public class NsTabInfoDelegate : NSTabViewDelegate
        {
            /// <summary>
            /// Set by SetupTabInfoTabs. It receives the item being selected before the veto check,
            /// so it also runs for a notification-tab selection that is then refused.
            /// </summary>
            public Action<NSTabViewItem> TabChanged;

            public override bool ShouldSelectTabViewItem(NSTabView tabView, NSTabViewItem item)
            {
				TabChanged?.Invoke(item);
                
                // The label is compared with the localized notification caption. When
                // ShowBusinessPlanUpgrade returns true for that tab, the view is sent back to the
                // first tab and the requested selection is refused.
                if (item.Label == MyDocument.ValueForKeyWithoutAmp("kInfo_Notification") && AppDelegate.Instance.ShowBusinessPlanUpgrade(HTrack.Events.HPM_WhyUpgrade_Notifications_TaskInfo))
                {
                    tabView.SelectAt(0);
	                return false;
                }

                return true;
            }
        }

		#endregion

		#region Class Variables

		/// <summary>
		/// Raised from the Cancel button only when the dialog was opened on the enhanced timeline
		/// screen.
		/// </summary>
		public Action CancelButtonActivated;
        MyDocument _document;
        /// <summary>
        /// The task shown and edited. Setup and saving read it directly, so it must be set;
        /// AwakeFromNib returns before any setup when it is null.
        /// </summary>
        public Task task;
        /// <summary>
        /// Text the calendar editor shows when the task has no calendar of its own, set in
        /// AwakeFromNib. The same string is the old calendar value for such tasks in
        /// SetFieldsForTask, and the test for no calendar when enabling the
        /// ignore-resource-calendars box.
        /// </summary>
        string noneTaskCalendar;

        /// <summary>
        /// The name and duration editors of the tab currently shown. Each tab holds its own pair,
        /// and SetName and SetDuration read only these. KeyDown compares _currentName with each
        /// tab's name editor to learn which tab is visible.
        /// </summary>
        MPPFieldEditor _currentName;
        MPPFieldEditor _currentDuration;

        /// <summary>
        /// Every editor passed through InitMppFieldEditor, so the IsEditable setter can switch them
        /// all at once.
        /// </summary>
        List<MPPFieldEditor> mppFields = new List<MPPFieldEditor>();

        bool _isEditable;
        /// <summary>
        /// Set to true by each Set* method that writes to the task or the timeline. After
        /// SetFieldsForTask it decides whether the project is recalculated and whether
        /// TaskWasChanged is raised.
        /// </summary>
        bool refreshNeeded;
        /// <summary>
        /// Predecessor and resource lists as they stood when the grids were filled. They use the
        /// same comma-separated text that SetPredecessors and SetResources build from the edited
        /// grids, and equal strings mean no write.
        /// </summary>
        string oldPredecessors;
        string oldResources;
        /// <summary>
        /// Raised after OK when anything was written, and always on the enhanced timeline screen.
        /// </summary>
        public Action TaskWasChanged;

        /// <summary>
        /// Captions the tab delegate matches against NSTabViewItem.Label to tell which tab was
        /// entered. SetLanguage replaces these defaults with localized text from the same keys it
        /// uses for the tab labels, so matching holds in every language.
        /// </summary>
        string generalText = "General";
        string predecessorsText = "Predecessors";
        string resourcesText = "Resources";
        string advancedText = "Advanced";
        string notesText = "Notes";
        string customFieldsText = "Custom Fields";
        string notificationText = "Notification";

        /// <summary>
        /// Makes sure the spelling key handlers are attached only once, even if InitMppFields runs
        /// again.
        /// </summary>
        bool _spellingModeWasSet = false;
        /// <summary>
        /// Set by ChangeAdvancedForSubproject. OK then opens the subproject's project information
        /// instead of saving, and the IsEditable setter leaves the OK button visible.
        /// </summary>
        bool _isSubproject = false;

        /// <summary>
        /// Column indices of the predecessors grid, in the order SetupPredecessorsGrid adds headers
        /// and row cells. The validator counts columns from one, so ValidatePredecessorValues
        /// passes the index plus one.
        /// </summary>
        public enum ColumnPredecessors
        {
            Id,
            Name,
            Type,
            Lag
        }

		#endregion

		#region Constructors

		// Called when created from unmanaged code
		public TaskInfoDialog(NativeHandle handle)
            : base (handle)
        {
            // Nib-created instances start on the remembered tab.
            _selectedTab = _lastTab;
            Initialize();
        }
        
        /// <summary>
        /// Opens on the tab remembered from the last dialog.
        /// </summary>
        public TaskInfoDialog(Task task, MyDocument document, bool isEditable = true)
            : base("TaskInfoDialog")
        {
            _selectedTab = _lastTab;
            this.task = task;
            _isEditable = isEditable;
            _document = document;
            Initialize();
        }
        
        /// <summary>
        /// Opens on the requested tab and remembers it for later dialogs that do not name one.
        /// </summary>
        public TaskInfoDialog(Task task, TaskInfoEnum selectedTab, MyDocument document, bool isEditable = true)
            : base("TaskInfoDialog")
        {
            this.task = task;
            _isEditable = isEditable;
            _selectedTab = selectedTab;
            _lastTab = selectedTab;
            _document = document;
            Initialize();
        }

        /// <summary>
        /// Acts only on the enhanced timeline screen and only for the task whose UniqueID is 0,
        /// disabling its milestone box. AwakeFromNib calls it last, after the IsEditable setter has
        /// enabled the box, so this choice is the one that remains.
        /// </summary>
        public void DisableMilestoneCheckBoxForSumamryTask()
        {
            if (!_enhancedTimelineScreen || task == null)
            {
                return;
            }

            if (task.UniqueID == 0)
            {
                milestoneCheck.Enabled = false;
            }
        }

		#endregion

		// Used when loaded from nib
		[Export("initWithCoder:")]
        public TaskInfoDialog(NSCoder coder)
            : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Needs _document and task already assigned, as the task-taking constructors do before
        /// calling it.
        /// </summary>
        void Initialize()
        {
            _predecessorsValidator = new PredecessorsValidator(_document.mppFile, task);
        }

        /// <summary>
        /// Setting it sends editability to every field editor, the checkboxes, the notes view and
        /// priority. Summary tasks then lock the duration, date, constraint, task-type and
        /// custom-field controls whatever the value, and keep the predecessors grid editable only
        /// when UniqueID is positive. AwakeFromNib calls SetScheduleMode right after this setter,
        /// and that method reassigns the date, duration, constraint and task-type editors, so its
        /// result is what the user sees for those.
        /// </summary>
        public bool IsEditable
        {
            get => _isEditable;
            set
            {
                _isEditable = value;

                mppFields.ForEach(@field => @field.Editable = value);

                milestoneCheck.Enabled = value;
                displayOnTimelineCheck.Enabled = value;
                hiddenCheck.Enabled = value;
                rolledCheck.Enabled = value;
                notesTextView.Editable = value;
                checkBoxIgnoreResourceCalendars.Enabled = value;
                
                priority.Enabled = value;

                if (task.Summary.Bool)
                {
                    durationGeneral.Editable = false;
                    durationPredecessors.Editable = false;
                    durationResources.Editable = false;
                    durationAdvanced.Editable = false;
                    durationNotes.Editable = false;
                    durationCustomFields.Editable = false;
                    durationNotifications.Editable = false;
                    startDate.Editable = false;
                    finishDate.Editable = false;
                    predecessorsGrid.CanEdit = (task.UniqueID > 0);
                    customFieldsGrid.CanEdit = false;
                    constraintDate.Editable = false;
                    constraintType.Editable = false;
                    taskType.Editable = false;
                }

                // In read-only mode the Cancel button takes OK's place and OK is hidden, so one
                // button remains. Subprojects are excluded because their OK opens project
                // information.
                if (!value && !_isSubproject)
                {
                    cancelButton.Frame = okButton.Frame;
                    okButton.Hidden = true;
                }

                // The protection warning shows whenever the file's restriction manager reports any
                // restriction; in Project Viewer mode the label stays as loaded.
                if (!AppDelegate.IsProjectViewer)
                {
	                protectWarningLabel.Hidden = !_document.mppFile.RestrictionManager.AreAnyRestriction;
                }
            }
        }

        /// <summary>
        /// True when the document's active view is the Gantt screen.
        /// </summary>
        public bool IsGantt()
        {
            return _document.mppFile.ActiveViewData.ScreenType == ScreenTypes.Gantt;
        }

        #region MppFieldEditor

        /// <summary>
        /// Loads one editor and registers it in mppFields. With forDuration set, the passed value
        /// is ignored and the task supplies it. A manually scheduled task with a placeholder
        /// duration gets an eight-hour duration as the editor's underlying value, while its text
        /// shows ManualDurationText; any other task uses Duration for both. A null value leaves the
        /// text as it was, except in a calendar editor, which shows noneTaskCalendar. Calling this
        /// twice for one editor adds it to mppFields twice.
        /// </summary>
        void InitMppFieldEditor(MPPFieldEditor fieldEditor, object mppData, MPPFieldType type, bool forDuration = false, bool displayNoneAsOption = false)
        {
            if (forDuration)
            {
                if (task.IsManual && task.PlaceholderDuration)
                {
                    fieldEditor.mppData = new MPPDuration(task.ParentFile, new TimeSpan(8, 0, 0));
                    mppData = task.ManualDurationText;
                }
                else
                {
                    fieldEditor.mppData = task.Duration;
                    mppData = task.Duration;
                }
            }
            else
            {
                fieldEditor.mppData = mppData;
            }

            fieldEditor.mppDataType = type;
            fieldEditor.parentFile = task.ParentFile;
            fieldEditor.DisplayNoneAsOption = displayNoneAsOption;

            if (mppData != null)
            {
                fieldEditor.SetText(mppData.ToString());
            }
            else if (type == MPPFieldType.MPXCalendar)
            {
                fieldEditor.SetText(noneTaskCalendar);
            }

            // Every editor gets the same behaviour flags, colour and current editability, so
            // editors loaded later still follow IsEditable.
            fieldEditor.allowKeyboardForLists = true;
            fieldEditor.IsPlaceHolderShown = false;
            fieldEditor.TextColor = _textColor;
            fieldEditor.isEditable = _isEditable;

            mppFields.Add(fieldEditor);
        }

        /// <summary>
        /// Fills every tab's editors from the task. The name and the duration are each loaded into
        /// seven editors, one per tab, with identical values; the tab delegate later keeps them in
        /// step. For manual tasks with a placeholder start or finish, the task's manual text
        /// replaces the formatted date after loading.
        /// </summary>
        void InitMppFields()
        {
            if (!_spellingModeWasSet)
            {
                _spellingModeWasSet = true;
                // On every key release in a name editor, the spelling options of the focused text
                // view are refreshed from the user default.
                nameGeneral.OnKeyUp += key => SetSpellingMode();
                nameResources.OnKeyUp += key => SetSpellingMode();
                namePredecessors.OnKeyUp += key => SetSpellingMode();
                nameAdvanced.OnKeyUp += key => SetSpellingMode();
                nameNotes.OnKeyUp += key => SetSpellingMode();
                nameCustomFields.OnKeyUp += key => SetSpellingMode();
                nameNotifications.OnKeyUp += key => SetSpellingMode();
            }

            InitMppFieldEditor(nameGeneral, task.Name, MPPFieldType.STRING);
            InitMppFieldEditor(durationGeneral, task.Duration, MPPFieldType.MPPDuration, true);

            InitMppFieldEditor(namePredecessors, task.Name, MPPFieldType.STRING);
            InitMppFieldEditor(durationPredecessors, task.Duration, MPPFieldType.MPPDuration, true);

            InitMppFieldEditor(nameResources, task.Name, MPPFieldType.STRING);
            InitMppFieldEditor(durationResources, task.Duration, MPPFieldType.MPPDuration, true);

            InitMppFieldEditor(nameAdvanced, task.Name, MPPFieldType.STRING);
            InitMppFieldEditor(durationAdvanced, task.Duration, MPPFieldType.MPPDuration, true);

            InitMppFieldEditor(nameNotes, task.Name, MPPFieldType.STRING);
            InitMppFieldEditor(durationNotes, task.Duration, MPPFieldType.MPPDuration, true);

            InitMppFieldEditor(nameCustomFields, task.Name, MPPFieldType.STRING);
            InitMppFieldEditor(durationCustomFields, task.Duration, MPPFieldType.MPPDuration, true);
            
            InitMppFieldEditor(percentComplete, task.PercentComplete, MPPFieldType.MPPPercent);
            InitMppFieldEditor(priority, task.Priority, MPPFieldType.STRING);
            InitMppFieldEditor(durationNotifications, task.Duration, MPPFieldType.MPPDuration, true);
            InitMppFieldEditor(nameNotifications, task.Name, MPPFieldType.STRING);
            
            // Start and finish are loaded as date-only values with DisplayNoneAsOption set. A
            // placeholder start then overwrites the text with the task's manual start text.
            InitMppFieldEditor(startDate, new MPPDate(task.ParentFile, task.Start.Date), MPPFieldType.MPPDate, false, true);
            if (task.IsManual && task.PlaceholderStart)
            {
                startDate.SetText(task.ManualStartText);
            }

            InitMppFieldEditor(finishDate, new MPPDate(task.ParentFile, task.Finish.Date), MPPFieldType.MPPDate, false, true);
            // Marks the editor as holding a finish date; the deadline editor gets the same flag.
            finishDate.IsForFinishDate = true;
            if (task.IsManual && task.PlaceholderFinish)
            {
                finishDate.SetText(task.ManualFinishText);
            }


            // Constraint type and date, task type and calendar are loaded for the Advanced tab.
            // The calendar uses DisplayNoneAsOption and shows noneTaskCalendar when the task has
            // none.
            InitMppFieldEditor(constraintType, task.ConstraintType, MPPFieldType.MPPConstraintType);
            InitMppFieldEditor(constraintDate, new MPPDate(task.ParentFile, task.ConstraintDate.Date), MPPFieldType.MPPDate);

            InitMppFieldEditor(taskType, task.Type, MPPFieldType.MPPTaskType);
            InitMppFieldEditor(calendar, task.TaskCalendar, MPPFieldType.MPXCalendar, false, true);

            // When the calendar editor's first subview is a combo box, selecting any entry past
            // index 0 enables the ignore-resource-calendars box. Otherwise the box is enabled only
            // if the text differs from noneTaskCalendar. For example, picking index 2 enables it,
            // while index 0 with text equal to noneTaskCalendar disables and unchecks it.
            if (calendar.Subviews[0] as NSComboBox != null)
            {
                NSComboBox comboBox = (NSComboBox)calendar.Subviews[0];
                comboBox.SelectionChanged += (sender, e) => {

                    if (comboBox.SelectedIndex > 0)
                    {
                        RefreshIgnoreResourceCalendars(true);
                    }
                    else
                    {
                        RefreshIgnoreResourceCalendars(calendar.StringValue != noneTaskCalendar);
                    }
                };
            }

	        // The deadline is loaded as a date-only value and flagged like the finish date.
	        InitMppFieldEditor(deadline, new MPPDate(task.ParentFile, task.Deadline.Date), MPPFieldType.MPPDate);
	        deadline.IsForFinishDate = true;

            // The WBS editor holds plain text; for subprojects, ChangeAdvancedForSubproject later
            // replaces it with the subproject file.
            InitMppFieldEditor(wbsFieldEditor, task.WBS, MPPFieldType.STRING);
		}

        /// <summary>
        /// Reads the user default on each call, so a change made elsewhere applies at the next key
        /// release. The result is inverted because the key records that spell checking was turned
        /// off.
        /// </summary>
        void SetSpellingMode()
        {
            if (NSUserDefaults.StandardUserDefaults.BoolForKey("SpellCheckWasDisabledByUser"))
            {
                EnableSpellingMode(false);
            }
            else
            {
                EnableSpellingMode(true);
            }
        }

        /// <summary>
        /// While a text field is being edited, the window's first responder is its field editor, an
        /// NSTextView, which is why the cast works for the name editors. The three checking options
        /// are switched together.
        /// </summary>
        void EnableSpellingMode(bool enable)
        {
            NSTextView currentInputElement = (NSTextView)Window.FirstResponder;
            currentInputElement.ContinuousSpellCheckingEnabled = enable;
            currentInputElement.AutomaticSpellingCorrectionEnabled = enable;
            currentInputElement.GrammarCheckingEnabled = enable;
        }

        /// <summary>
        /// Enabling still respects IsEditable. Disabling also clears the check, so a task whose
        /// calendar goes back to none cannot keep the ignore flag.
        /// </summary>
        void RefreshIgnoreResourceCalendars(bool enable)
        {
            if (enable)
            {
                checkBoxIgnoreResourceCalendars.Enabled = IsEditable;
            }
            else
            {
                checkBoxIgnoreResourceCalendars.Enabled = false;
                checkBoxIgnoreResourceCalendars.State = NSCellStateValue.Off;
            }
        }

		#endregion

        /// <summary>
        /// Handles the Inactive box. If the stored progress is 0% but the percent editor now shows
        /// something else, the active state is left alone. Inactivating a task that already has
        /// progress closes the window and shows an error instead. Otherwise a changed state is
        /// written as the Active field, which is the inverse of the box.
        /// </summary>
        void SetInactive(bool oldInactive)
        {
            bool newInactive = checkBoxInactive.State == NSCellStateValue.On;

            // Example: stored progress is 0%, the editor shows 25% and the box is checked. Nothing
            // is written here, while SetPercent still stores 25%.
            if (newInactive && task.PercentComplete.ToString() == "0%" && percentComplete.StringValue != task.PercentComplete.ToString())
            {
                return;
            }

            if (newInactive && task.PercentComplete.Percent != 0)
            {
                // Close happens in the middle of SetFieldsForTask. Only this method returns, so
                // the setters after it still write their fields.
                Close();
                new NSAlert { MessageText = Global.lang.ValueForKey(@"kInactivate_ProgressError") }.RunModal();
                return;
            }

            if (oldInactive != newInactive)
            {
                task.SetField((int)ColumnID.Active, (!newInactive).ToString(), true, false, null);
                refreshNeeded = true;
            }
        }

        /// <summary>
        /// Reads the name from the editor of the tab that was showing, since each tab has its own
        /// copy.
        /// </summary>
        void SetName(string oldName)
        {
            if (_currentName.StringValue != oldName)
            {
                task.SetField((int)ColumnID.Name, _currentName.StringValue, true, false, null);
                refreshNeeded = true;
            }            
        }

        /// <summary>
        /// Rebuilds the predecessor text from the grid and writes it when it differs from
        /// oldPredecessors; only tasks with a positive UniqueID are handled. Each row with an ID
        /// contributes the ID, then its type code unless that is FS, then a lag unless the lag text
        /// is empty or starts with 0. Example: rows (3, FS, 0 days), (5, SS, 2 days) and (7, FS, -1
        /// days) give 3,5SS+2 days,7FS-1 days.
        /// </summary>
        void SetPredecessors()
        {
            bool displayAlert = false;
            if (task.UniqueID > 0)
            {
                string newPredecessors = "";
                for (int i = 0; i < predecessorsGrid.gridContent.Count; i++)
                {
                    try
                    {
                        string id = predecessorsGrid.gridContent[i][(int)ColumnPredecessors.Id].text;
                        string type = predecessorsGrid.gridContent[i][(int)ColumnPredecessors.Type].text;

                        // The long names offered by the type list are turned back into their
                        // two-letter codes; any other text passes through unchanged.
                        if (type == "Finish-to-Start (FS)")
                        {
                            type = "FS";
                        }

                        if (type == "Start-to-Start (SS)")
                        {
                            type = "SS";
                        }

                        if (type == "Finish-to-Finish (FF)")
                        {
                            type = "FF";
                        }

                        if (type == "Start-to-Finish (SF)")
                        {
                            type = "SF";
                        }

                        string lag = predecessorsGrid.gridContent[i][(int)ColumnPredecessors.Lag].text;

                        if (!string.IsNullOrEmpty(id))
                        {
                            if (newPredecessors != string.Empty)
                            {
                                newPredecessors += ",";
                            }
                            newPredecessors += id;
                            // A blank type counts as FS, and the code is upper-cased so that typed
                            // lower-case codes match.
                            if (string.IsNullOrEmpty(type))
                            {
                                type = "FS";
                            }
                            type = type.ToUpperInvariant();

                            if (type != "FS")
                            {
                                newPredecessors += type;
                            }
                            if (!string.IsNullOrEmpty(lag))
                            {
                                if (!lag.StartsWith("0"))
                                {
                                    // FS is normally left out, but it is written out when a
                                    // non-zero lag follows. So row 7 with lag -1 days reads 7FS-1
                                    // days, and without a lag it reads 7.
                                    if (type == "FS")
                                    {
                                        newPredecessors += type;
                                    }
                                    // Negative lags already carry their sign; positive ones get a
                                    // plus.
                                    if (lag.StartsWith("-"))
                                    {
                                        newPredecessors += lag;
                                    }
                                    else
                                    {
                                        newPredecessors += "+" + lag;
                                    }
                                }
                            }
                        }
                    }
                    catch (MPPPredecessorsException e)
                    {
						// A failing row is left out of the rebuilt text, and the alert is shown
						// once after the loop.
						displayAlert = true;
                    }
                }

                if (oldPredecessors != newPredecessors)
                {
                    task.SetField((int)ColumnID.Predecessors, newPredecessors, true, false, null);
                    refreshNeeded = true;
                }
            }
            if (displayAlert)
            {
	            // Only the text before the first period of the localized message is shown.
	            MyDocument.ShowAlert(MyDocument.GetRibbonText("kTask_Predecessor_Generic_Alert").Split('.')[0]);                
            }
        }

        /// <summary>
        /// Rebuilds the assignment text from the grid, joining rows with commas. Each row reads
        /// name[units], or name[value] from column 3 when the units cell is blank, for example
        /// Designer[50%],Budget[200]. When the text differs from oldResources it is written.
        /// HandleNewTeamMembers then handles the resources that exist only after the write, using
        /// the list captured here before it.
        /// </summary>
        void SetResources()
        {
			Resource[] oldFileResources = task.ParentFile.GetAllResources().Select(r => (Resource)r).ToArray();
			
            string newResources = "";
            for (int i = 0; i < resourcesGrid.gridContent.Count; i++)
            {
                string resource = resourcesGrid.gridContent[i][0].text;
                string units = resourcesGrid.gridContent[i][2].text;
                string material = resourcesGrid.gridContent[i][3].text;

                if (!string.IsNullOrEmpty(resource))
                {
                    if (newResources != string.Empty)
                    {
                        newResources += ",";
                    }
                    newResources += resource;

                    if (!string.IsNullOrEmpty(units))
                    {
                        newResources += $"[{units}]";
                    }
                    else if(!string.IsNullOrEmpty(material))
                    {
                        newResources += $"[{material}]";
                    }
                }
            }
            if (oldResources != newResources)
            {
                task.SetField((int)ColumnID.Resources, newResources, true, false, null);
                refreshNeeded = true;
                
                HandleNewTeamMembers(oldFileResources);
            }
        }

        /// <summary>
        /// Looks at each resource that appeared with the last write, is a work resource and has no
        /// e-mail. For each, it seeks a team member whose name matches ignoring case, or whose
        /// e-mail equals the resource name in lower case. On a match the resource takes the
        /// member's e-mail, and also the member's name when that name is non-empty and different.
        /// Example: a new resource typed as designer matches member Designer, is renamed Designer
        /// and receives that member's e-mail. Nothing happens when TeamMembers is null.
        /// </summary>
        void HandleNewTeamMembers(Resource[] oldFileResources)
        {
            // A resource counts as new when the pre-write array does not contain it.
            var newResources = task.ParentFile.GetAllResources().Select(r => (Resource)r).ToList().Where(r => !oldFileResources.Contains(r));
            var teamMembers = UPSHelper.Instance.TeamMembers;
            if (teamMembers!= null)
            {
                foreach (var newResource in newResources)
                {
                    if(newResource!= null 
                       && newResource.Type.ResourceType == MPPResourceTypeEnum.WORK
                       && string.IsNullOrEmpty(newResource.EmailAddress))
                    {
                        var teamMember = teamMembers.FirstOrDefault(tm =>
                            (!string.IsNullOrEmpty(tm.Name) && tm.Name.ToLower() == newResource.Name.ToLower())
                            || tm.Email == newResource.Name.ToLower());
                        if (teamMember != null)
                        {
                            if (newResource.Name != teamMember.Name
                                && !string.IsNullOrEmpty(teamMember.Name))
                            {
                                newResource.SetField(Column.RESOURCE_NAME, teamMember.Name);
                            }

                            newResource.SetField(Column.RESOURCE_EMAIL_ADDRESS, teamMember.Email);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Writes the start when the date changed, or when the text is not the date in the file's
        /// default format. The second test catches typed text, such as a manual placeholder, even
        /// when the parsed date is unchanged. The value written comes from GetRightStringValue.
        /// </summary>
        void SetStartDate(DateTime oldStartDate)
        {
            string datePattern = ((DateFormat)task.ParentFile.OptionsViewDate.Patterns[task.ParentFile.OptionsViewDate.Default]).ToString();
            if (startDate.DateValue.Date != oldStartDate || startDate.DateValue.Date.ToString(datePattern) != startDate.StringValue )
            {
                task.SetField((int)ColumnID.Start, startDate.GetRightStringValue(), true, false, null);
                refreshNeeded = true;
            }
        }

        /// <summary>
        /// Same rule as SetStartDate, applied to the finish editor.
        /// </summary>
        void SetFinishDate(DateTime oldFinishDate)
        {
            string datePattern = ((DateFormat)task.ParentFile.OptionsViewDate.Patterns[task.ParentFile.OptionsViewDate.Default]).ToString();
            if (finishDate.DateValue.Date != oldFinishDate || finishDate.DateValue.Date.ToString(datePattern) != finishDate.StringValue) 
            {
                task.SetField((int)ColumnID.Finish, finishDate.GetRightStringValue(), true, false, null);
                refreshNeeded = true;
            }
        }

        /// <summary>
        /// The mode comes from the radio buttons, not from the task. A non-summary task is written
        /// when the amount or unit changed, and always in manual mode so placeholder text is stored
        /// as typed; for example, 5 days changed to 1 week differs in both. A summary task is
        /// written only in manual mode and only when the amount changed.
        /// </summary>
        void SetDuration(MPPDuration oldDuration)
        {
            MPPTaskModeEnum mode = autoScheduledRadioButton.State == NSCellStateValue.On ? MPPTaskModeEnum.AUTO_SCHEDULED : MPPTaskModeEnum.MANUALLY_SCHEDULED;
            MPPDuration newDuration = new MPPDuration(task.ParentFile, _currentDuration.StringValue);

            if (!task.Summary)
            {
                if( newDuration.Duration != oldDuration.Duration || 
                    newDuration.TypeAsInt != oldDuration.TypeAsInt || 
                    mode == MPPTaskModeEnum.MANUALLY_SCHEDULED)
                {
                    task.SetField((int)ColumnID.Duration, _currentDuration.StringValue, true, false, null);
                    refreshNeeded = true;
                }
            }
            else if (mode == MPPTaskModeEnum.MANUALLY_SCHEDULED && newDuration.Duration != oldDuration.Duration)
            {
                task.SetField((int)ColumnID.Duration, _currentDuration.StringValue, true, false, null);
                refreshNeeded = true;
            }
        }

        /// <summary>
        /// Compares the box with the stored flag and writes the bool as text through SetField.
        /// </summary>
        void SetMilestone(bool oldMilestone)
        {
            bool newMilestone = milestoneCheck.State == NSCellStateValue.On;
            if (newMilestone != oldMilestone)
            {
                task.SetField((int)ColumnID.Milestone, newMilestone.ToString(), true, false, null);
                refreshNeeded = true;
            }
        }

        void SetHideBar(bool oldHide)
        {
            bool newHide = hiddenCheck.State == NSCellStateValue.On;
            if (newHide != oldHide)
            {
                task.SetField((int)ColumnID.HideBar, newHide.ToString(), true, false, null);
                refreshNeeded = true;
            }
        }


        /// <summary>
        /// On the enhanced timeline screen the box is always checked; otherwise it mirrors whether
        /// the timeline already shows the task.
        /// </summary>
        void SetDisplayOnTimelineControlState()
        {
            if (_enhancedTimelineScreen)
            {
                displayOnTimelineCheck.State = NSCellStateValue.On;
                return;
            }
            bool state = GetDisplayOnTimelineControlState();
            displayOnTimelineCheck.State = state ? NSCellStateValue.On : NSCellStateValue.Off;
        }

        /// <summary>
        /// Serves both the initial checkbox state and the old value captured by SetFieldsForTask,
        /// so the comparison on save uses the same source. Returns false when there is no task or
        /// no timeline controller.
        /// </summary>
        bool GetDisplayOnTimelineControlState()
        {
            if (_enhancedTimelineScreen)
            {
                return true;
            }

            if (task == null || _document.TimelineScreen.Controller == null)
            {
                return false;
            }

            return _document.TimelineScreen.Controller.CheckIfTaskAddedToTimeline(task.UniqueID);
        }

        /// <summary>
        /// Adds the task to or removes it from the timeline when the box changed, and does nothing
        /// without a controller or a task. Adding is skipped on the enhanced timeline screen. The
        /// milestone box as it is now, not the stored flag, chooses between a milestone entry and a
        /// bar or callout. A missing timeline definition is loaded and the controller refreshed
        /// before anything is added, and a task for which CalloutsListContainsTask is true is added
        /// as a callout.
        /// </summary>
        void SetDisplayOnTimeline(bool oldDisplayOnTimeline)
        {
            bool newDisplayOnTimeline = displayOnTimelineCheck.State == NSCellStateValue.On;
            if (newDisplayOnTimeline != oldDisplayOnTimeline)
            {
                var controller = _document.TimelineScreen.Controller;
                if(controller == null)
                    return;
                
                if (task == null)
                    return;

                if (newDisplayOnTimeline)
                {
	                if (_enhancedTimelineScreen)
	                {
		                return;
	                }
                    if (milestoneCheck.State == NSCellStateValue.On)
                    {
                        controller.AddNewMilestoneToDefinition(task);
                    }
                    else
                    {
                        if (controller.TimelineDefinition == null)
                        {
                            controller.TimelineDefinition = _document.TimelineScreen.GetTimelineDefinition();
                            controller.Refresh();
                        }

                        if (TimelineDataExtractor.CalloutsListContainsTask(controller, task.UniqueID))
                        {
                            controller.AddNewCalloutToDefinition(task);
                        }
                        else
                        {
                            controller.AddNewTaskBarToDefinition(task);
                        }
                    }
                    
                    refreshNeeded = true;
                }
                else
                {
	                controller.RemoveFromTimelineAction(task.UniqueID);
	                refreshNeeded = true;
                }
            }
        }

        /// <summary>
        /// Compares the editor text with the stored percent as text, not as numbers.
        /// </summary>
        void SetPercent(string oldPercent)
        {
            if (oldPercent != percentComplete.StringValue)
            {
                task.SetField((int)ColumnID.PercentComplete, percentComplete.StringValue, true, false, null);
                refreshNeeded = true;
            }
        }
                
        /// <summary>
        /// Maps the displayed text back to an enum value by formatting every MPPTaskTypeEnum value
        /// with MPPTaskType and comparing. The last match wins, and text matching none is saved as
        /// FIXED_UNITS.
        /// </summary>
        void SetTaskType(string oldType)
        {
            if (oldType != taskType.StringValue)
            {
                MPPTaskTypeEnum newType = MPPTaskTypeEnum.FIXED_UNITS;
                foreach (MPPTaskTypeEnum eType in (MPPTaskTypeEnum[])Enum.GetValues(typeof(MPPTaskTypeEnum)))
                {
                    if (new MPPTaskType(task.ParentFile, eType).ToString() == taskType.StringValue)
                    {
                        newType = eType;
                    }
                }
                task.SetField((int)ColumnID.Type, newType.ToString(), true, false, null);
                refreshNeeded = true;
            }
        }

        /// <summary>
        /// Writes the mode as its text in the current language.
        /// </summary>
        void SetMode(MPPTaskModeEnum oldMode)
        {
            MPPTaskModeEnum newMode = autoScheduledRadioButton.State == NSCellStateValue.On ? MPPTaskModeEnum.AUTO_SCHEDULED : MPPTaskModeEnum.MANUALLY_SCHEDULED;
            if (oldMode != newMode)
            {
                MPPTaskMode newTaskMode = new MPPTaskMode(task.ParentFile, newMode);
                task.SetField((int)ColumnID.TaskMode, newTaskMode.ToString(AppDelegate.lang), true, false, null);
                refreshNeeded = true;
            }
        }

        /// <summary>
        /// Resolves the constraint type from the displayed text as SetTaskType does, defaulting to
        /// ASAP. The as-soon and as-late types carry no date, so their date becomes
        /// DateTime.MinValue. Any other type with an empty date takes the task's start, or its
        /// finish for the three finish-based types; choosing Must Finish On with no date saves the
        /// current finish date. When either the type or the date changed, both are written, date
        /// first.
        /// </summary>
        void SetConstraints(ConstraintTypeEnum oldConstraint, DateTime oldConstraintDate)
        {
            DateTime newConstraintDate = constraintDate.DateValue.Date;
            ConstraintTypeEnum newConstraintType = ConstraintTypeEnum.AS_SOON_AS_POSSIBLE;
            foreach (ConstraintTypeEnum eType in (ConstraintTypeEnum[])Enum.GetValues(typeof(ConstraintTypeEnum)))
            {
                if (new MPPConstraintType(task.ParentFile, eType).ToString() == constraintType.StringValue)
                {
                    newConstraintType = eType;
                }
            }

            if (newConstraintType == ConstraintTypeEnum.AS_LATE_AS_POSSIBLE || newConstraintType == ConstraintTypeEnum.AS_SOON_AS_POSSIBLE)
            {
                newConstraintDate = DateTime.MinValue;
            }
            else if (newConstraintDate == DateTime.MinValue) // la date che ho e' quella di default e quindi la devo modificare. 
            {
                newConstraintDate = task.Start.Date;

                if (newConstraintType == ConstraintTypeEnum.FINISH_NO_EARLIER_THAN || newConstraintType == ConstraintTypeEnum.FINISH_NO_LATER_THAN || newConstraintType == ConstraintTypeEnum.MUST_FINISH_ON)
                {
                    newConstraintDate = task.Finish.Date;
                }
            }

            if (oldConstraint != newConstraintType || oldConstraintDate != newConstraintDate)
            {
                task.SetField((int)ColumnID.ConstraintDate, newConstraintDate.ToString(), true, false, null);
                task.SetField((int)ColumnID.ConstraintType, newConstraintType.ToString(), true, false, null);
                refreshNeeded = true;
            }
        }

        /// <summary>
        /// The editor text is written as the calendar name. With no calendar chosen that text is
        /// noneTaskCalendar, which also equals the old value for such tasks, so nothing is written.
        /// </summary>
        void SetTaskCalendar(string oldCalendar)
        {
            string newCalendar = calendar.StringValue;
            if (oldCalendar != newCalendar)
            {
                task.SetField((int)ColumnID.TaskCalendarName, newCalendar, true, false, null);
                refreshNeeded = true;
            }
        }

        /// <summary>
        /// Same compare-and-write rule as the hide-bar flag, applied to roll-up.
        /// </summary>
        void SetRollup(bool oldRollup)
        {
            bool newRollup = rolledCheck.State == NSCellStateValue.On;
            if (newRollup != oldRollup)
            {
                task.SetField((int)ColumnID.Rollup, newRollup.ToString(), true, false, null);
                refreshNeeded = true;
            }
        }

        /// <summary>
        /// Compares the box with the stored flag; RefreshIgnoreResourceCalendars may already have
        /// cleared the box when no calendar is chosen.
        /// </summary>
        void SetIgnoreResourceCalendars(bool oldIgnoreResourceCalendar)
        {
            bool newIgnoreResourceCalendar = checkBoxIgnoreResourceCalendars.State == NSCellStateValue.On;
            if (newIgnoreResourceCalendar != oldIgnoreResourceCalendar)
            {
                task.SetField((int)ColumnID.IgnoreResourceCalendar, newIgnoreResourceCalendar.ToString(), true, false, null);
                refreshNeeded = true;
            }
        }

        /// <summary>
        /// Notes made only of spaces and line breaks are saved as empty. Other text is converted to
        /// RTF by the file before it is compared with the stored notes text.
        /// </summary>
        void SetNotes(string oldNote)
        {
            string newNote = string.Empty;
            if (!IsStringOnlyNewLinesOrSpaces(notesTextView.Value))
            {
                newNote = string.IsNullOrEmpty(notesTextView.Value) ? string.Empty : task.ParentFile.GetNotesRTF(notesTextView.Value);
            }
            if (oldNote != newNote)
            {
				task.SetField((int)ColumnID.Notes, newNote, true, false, null);
                refreshNeeded = true;
            }
        }

        /// <summary>
        /// Removes line feeds and spaces and tests what is left. A value of two spaces, a line feed
        /// and a space gives true; one holding a tab or a carriage return gives false.
        /// </summary>
        bool IsStringOnlyNewLinesOrSpaces(string value)
        {
            while (value.Contains("\n"))
            {
                value = value.Replace("\n", string.Empty);
            }

            while (value.Contains(" "))
            {
                value = value.Replace(" ", string.Empty);
            }

            return value == string.Empty;
        }

        /// <summary>
        /// WBS is compared and written as plain text.
        /// </summary>
        void SetWBS(string oldWBS)
        {
            if (wbsFieldEditor.StringValue != oldWBS)
            {
                task.SetField((int)ColumnID.WBS, wbsFieldEditor.StringValue, true, false, null);
                refreshNeeded = true;
            }
        }

        /// <summary>
        /// Writes the deadline when the date changed, when the editor is empty, or when NA in any
        /// case replaces a deadline that was not NA. Two NA values with equal dates cause no write.
        /// </summary>
        void SetDeadline(DateTime oldDeadline, string oldDeadlineString)
        {
            if (deadline.DateValue.Date != oldDeadline || string.IsNullOrEmpty(deadline.StringValue) || (deadline.StringValue.ToUpperInvariant() == "NA" && oldDeadlineString != "NA"))
            {
                task.SetField((int)ColumnID.Deadline, deadline.GetRightStringValue(), true, false, null);
                refreshNeeded = true;
            }
        }

        /// <summary>
        /// Priority is compared and written as text.
        /// </summary>
        void SetPriority(string oldPriority)
        {
            if (priority.StringValue != oldPriority)
            {
                task.SetField((int)ColumnID.Priority, priority.StringValue, true, false, null);
                refreshNeeded = true;
            }
        }


        /// <summary>
        /// Appends grid row i to oldPredecessors with the same rules SetPredecessors uses, so an
        /// untouched grid rebuilds the same string and nothing is written. Any change to one set of
        /// rules must be made in both. The row must already be in gridContent.
        /// </summary>
        void AddPredecessorInOldPredecessors(int i)
        {
            string id = predecessorsGrid.gridContent[i][(int)ColumnPredecessors.Id].text;
            string type = predecessorsGrid.gridContent[i][(int)ColumnPredecessors.Type].text;

            if (type == "Finish-to-Start (FS)")
            {
                type = "FS";
            }

            if (type == "Start-to-Start (SS)")
            {
                type = "SS";
            }

            if (type == "Finish-to-Finish (FF)")
            {
                type = "FF";
            }

            if (type == "Start-to-Finish (SF)")
            {
                type = "SF";
            }

            string lag = predecessorsGrid.gridContent[i][(int)ColumnPredecessors.Lag].text;

            if (!string.IsNullOrEmpty(id))
            {
                if (oldPredecessors != string.Empty)
                {
                    oldPredecessors += ",";
                }
                oldPredecessors += id;
                if (string.IsNullOrEmpty(type))
                {
                    type = "FS";
                }
                type = type.ToUpperInvariant();

                if (type != "FS")
                {
                    oldPredecessors += type;
                }
                if (!string.IsNullOrEmpty(lag))
                {
                    if (!lag.StartsWith("0"))
                    {
                        if (type == "FS")
                        {
                            oldPredecessors += type;
                        }
                        if (lag.StartsWith("-"))
                        {
                            oldPredecessors += lag;
                        }
                        else
                        {
                            oldPredecessors = oldPredecessors + "+" + lag;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends row i to oldResources as name or name[units], using only the name and units
        /// columns.
        /// </summary>
        void AddResourceInOldResources(int i)
        {
            string name = resourcesGrid.gridContent[i][0].text;
            string units = resourcesGrid.gridContent[i][2].text;

            if (!string.IsNullOrEmpty(name))
            {
                if (oldResources != string.Empty)
                {
                    oldResources += ",";
                }
                oldResources += name;

                if (!string.IsNullOrEmpty(units))
                {
                    oldResources = oldResources + "[" + units + "]";
                }
            }
        }

        /// <summary>
        /// Rebuilds the predecessors grid from scratch: four headers, a type list, a name list, the
        /// edit handler, one row per existing predecessor and the matching oldPredecessors. Column
        /// widths are 10, 50, 28 and 12 percent of the scroll view width minus 20, so a 520-point
        /// view gives 50, 250, 140 and 60.
        /// </summary>
        void SetupPredecessorsGrid()
        {
            predecessorsGrid.CanEdit = IsEditable;
            predecessorsGrid.canReorderRowsByDraggingColumn = -1;
            predecessorsGrid.canResizeColumns = false;
            predecessorsGrid.canReorderColumns = false;
            predecessorsGrid.canSelectCells = true;
            predecessorsGrid.canSelectMultipleCells = false;
            predecessorsGrid.canSelectColumns = false;
            predecessorsGrid.canSelectMultipleCells = false;

            predecessorsGrid.parentFile = task.ParentFile;
            predecessorsGrid.IsPredecessorsGrid = true;
            
            predecessorsGrid.gridContent = new List<List<GridViewModelPackage.GridCellViewModelPackage>>();
            predecessorsGrid.headerContent = new List<GridViewModelPackage.GridCellViewModelPackage>();
            
            GridViewModelPackage.GridCellViewModelPackage cellIdHeader = new GridViewModelPackage.GridCellViewModelPackage { text = MyDocument.ValueForKeyWithoutAmp("TASK_ID")};
            GridViewModelPackage.GridCellViewModelPackage cellNameHeader = new GridViewModelPackage.GridCellViewModelPackage { text = MyDocument.ValueForKeyWithoutAmp("kTaskFieldColumn_Name") };
            GridViewModelPackage.GridCellViewModelPackage cellTypeHeader = new GridViewModelPackage.GridCellViewModelPackage { text = MyDocument.ValueForKeyWithoutAmp("kResourceFieldColumn_Type") };
            GridViewModelPackage.GridCellViewModelPackage cellLagDurationHeader = new GridViewModelPackage.GridCellViewModelPackage { text = MyDocument.ValueForKeyWithoutAmp("kReports_Simple_Lag") };
            
            nfloat gridWidth = predecessorsGrid.EnclosingScrollView.Frame.Width - 20;

            cellIdHeader.width = (int)((gridWidth * 10) / 100);
            cellNameHeader.width = (int)((gridWidth * 50) / 100);
            cellTypeHeader.width = (int)((gridWidth * 28) / 100);
            cellLagDurationHeader.width = (int)((gridWidth * 12) / 100);
            predecessorsGrid.RowHeight = 26;
            
            predecessorsGrid.headerContent.Add(cellIdHeader);
            predecessorsGrid.headerContent.Add(cellNameHeader);
            predecessorsGrid.headerContent.Add(cellTypeHeader);
            predecessorsGrid.headerContent.Add(cellLagDurationHeader);

            predecessorsGrid.headerHeight = 22;

            predecessorsGrid.headerContent.ForEach(header =>
            {
                header.textAlignment = 1;
                header.isEditable = IsEditable;
                header.dataType = MPPFieldType.STRING;
            });
            
            // Summary tasks are offered only FS and SS, in line with ValidatePredecessorValues,
            // which rejects SF and FF for them.
            List<string> typeList = new List<string>();
            if (task.Summary.Bool)
            {
                typeList.Add("Finish-to-Start (FS)");
                typeList.Add("Start-to-Start (SS)");
                typeList.Add("(None)");
            }
            else
            {
	            typeList.Add("Finish-to-Start (FS)");
                typeList.Add("Start-to-Start (SS)");
                typeList.Add("Finish-to-Finish (FF)");
                typeList.Add("Start-to-Finish (SF)");
                typeList.Add("(None)");
            }
            
            // The task and all its ancestors are left out of the name list, so neither the task
            // itself nor any parent is offered as a predecessor.
            List<int> parentTaskIds = new List<int> {task.ID};

            Task parent = task.ParentTask;
            while (parent != null)
            {
                parentTaskIds.Add(parent.ID);
                parent = parent.ParentTask;
            }
            
            // Null tasks are left out as well.
            List<Task> taskList = task.ParentFile.AllTasks.Cast<Task>()
                .Where(t => !t.IsNull && !parentTaskIds.Contains(t.ID)).ToList();

            // Header cells carry the type list, the name list and the lag data type that the row
            // cells below copy.
            cellTypeHeader.dataType = default(MPPFieldType);
            cellTypeHeader.ItemList = typeList;
            cellTypeHeader.isListStrict = false;

            cellNameHeader.dataType = default(MPPFieldType);
            cellNameHeader.ItemList = taskList.Select(t => t.Name).ToList();
            cellNameHeader.isListStrict = false;

            // The lag column accepts negative durations and starts from zero.
            cellLagDurationHeader.dataType = MPPFieldType.MPPDuration;
            cellLagDurationHeader.negativeDuration = true;
            cellLagDurationHeader.mppData = new MPPDuration(task.ParentFile, 0);

            // Called when a cell edit ends. ID and name edits go through
            // DecidePredecessorsWarning, which looks up the task and fills both cells; type and
            // lag edits are validated and then stored. A FormatException or
            // InvalidOperationException ends the handler before ReloadData.
            predecessorsGrid.editingEnded = (row, column, newValue) =>
            {
                try
                {
                    if (column == (int)ColumnPredecessors.Id || column == (int)ColumnPredecessors.Name)
                    {
                        DecidePredecessorsWarning(row, newValue, column == (int)ColumnPredecessors.Id);
                    }
                    else if (ValidatePredecessorValues(column, row, newValue))
                    {
                        // Type text is stored in its long form so SetPredecessors can map it back
                        // to a code; lag text is stored as typed.
                        predecessorsGrid.SetValueForCell(row, column, column == (int)ColumnPredecessors.Type ? GetPredecessorTypeValue(newValue) : newValue, _textStyle);
                    }

                    predecessorsGrid.ReloadData();
                }
                catch (FormatException ex)
                {
                }
                catch (InvalidOperationException e)
                {

                }
            };

            // Rows are created in predecessor order. Each is appended to oldPredecessors right
            // after it is added, since that method reads the grid.
            oldPredecessors = "";
            for (int i = 0; i < task.Predecessors.Count; i++)
            {
                List<GridViewModelPackage.GridCellViewModelPackage> newRow = new List<GridViewModelPackage.GridCellViewModelPackage>();
                for (int j = 0; j < 4; j++)
                {
                    GridViewModelPackage.GridCellViewModelPackage cell = new GridViewModelPackage.GridCellViewModelPackage();
                    cell.isEditable = IsEditable;
                    cell.textStyle = _textStyle;
                    newRow.Add(cell);

                    switch (j)
                    {
                        case (int)ColumnPredecessors.Id:
                            // The ID column holds the predecessor's ID, not its UniqueID.
                            cell.text = task.Predecessors[i].RelTask.ID + "";
                            break;
                        case (int)ColumnPredecessors.Name:
                            cell.text = task.Predecessors[i].RelTask.GetTaskFieldText((int)ColumnID.Name, task.ParentFile.OptionsViewDate.Default, AppDelegate.lang);

                            cell.ItemList = cellNameHeader.ItemList;
                            cell.dataType = cellNameHeader.dataType;
                            break;
                        case (int)ColumnPredecessors.Type:
                            // Type text is the long name followed by the code in parentheses, the
                            // same form as the type list entries and the names SetPredecessors
                            // maps back to codes.
                            cell.text = $"{task.Predecessors[i].LongTypeString} ({task.Predecessors[i].TypeString})";

                            cell.ItemList = cellTypeHeader.ItemList;
                            cell.dataType = cellTypeHeader.dataType;
                            break;
                        case (int)ColumnPredecessors.Lag:
                            // Lag text uses the app language, and the cell also keeps the duration
                            // as a value for its editor.
                            cell.text = task.Predecessors[i].Duration.ToString(AppDelegate.lang);
                            cell.negativeDuration = true;
                            cell.mppData = new MPPDuration(task.ParentFile, task.Predecessors[i].Duration);

                            cell.dataType = MPPFieldType.MPPDuration;
                            break;
                    }
                }

                predecessorsGrid.gridContent.Add(newRow);

                AddPredecessorInOldPredecessors(i);
            }

            predecessorsGrid.Populate();
        }


        /// <summary>
        /// Turns a two-letter code or a long name, in any case, into the long name used in the
        /// grid; any other text is returned unchanged. Example: ss and START-TO-START (SS) both
        /// give Start-to-Start (SS), while 2d is returned as is.
        /// </summary>
        static string GetPredecessorTypeValue(string inputValue)
        {
            if (new List<string> { "ff", "finish-to-finish (ff)" }.Contains(inputValue.ToLowerInvariant()))
            {
                return "Finish-to-Finish (FF)";
            }

            if (new List<string> { "fs", "finish-to-start (fs)" }.Contains(inputValue.ToLowerInvariant()))
            {
                return "Finish-to-Start (FS)";
            }

            if (new List<string> { "sf", "start-to-finish (sf)" }.Contains(inputValue.ToLowerInvariant()))
            {
                return "Start-to-Finish (SF)";
            }

            if (new List<string> { "ss", "start-to-start (ss)" }.Contains(inputValue.ToLowerInvariant()))
            {
                return "Start-to-Start (SS)";
            }

            return inputValue;
        }

        /// <summary>
        /// Handles an edited ID or name cell. An empty value deletes the row. Otherwise the
        /// predecessor is looked up by a positive numeric ID or by name, ignoring case, and a
        /// failed lookup shows the invalid-ID alert. A task already used in another row shows the
        /// duplicate alert. If the validator accepts the ID, the row gets the ID, the task's name,
        /// and a default type and lag where those are blank; otherwise an alert gives the
        /// validator's reason.
        /// </summary>
        void DecidePredecessorsWarning(int row, string newValue, bool idColumn)
        {
            if (string.IsNullOrEmpty(newValue))
            {
                DeleteTaskPredecessorIfDeleteIDOrNameValue(row);
                return;
            }

            bool exception = false;

            Task predecessorTask = null;
            try
            {
                if (idColumn)
                {
                    int newId;
                    // Text that is not a positive integer leaves predecessorTask null, so it
                    // reaches the invalid-ID alert.
                    if (int.TryParse(newValue, out newId) && newId > 0)
                    {
                        predecessorTask = (Task)_document?.mppFile?.AllTasks?.Find(task => ((Task)task).ID == newId);
                    }
                }
                else
                {
                    predecessorTask = (Task)_document?.mppFile?.AllTasks?.Find(task =>
                            !string.IsNullOrEmpty(((Task)task).Name) &&
                            ((Task) task).Name.ToLower() == newValue.ToLower());
                }
            }
            catch (Exception e)
            {
                exception = true;
            }
            
            // An exception during the lookup is treated like a task that was not found.
            if (predecessorTask == null || exception)
            {
                ShowAlert("kTask_Predecessor_IvanlidID_Alert");
                return;
            }

            int id = predecessorTask.ID;

            // The current row is excluded, so entering the row's own ID again is not a duplicate.
            if (TaskIdAlreadyInserted(id.ToString(), row))
            {
                ShowAlert("kTask_Predecessor_Duplicate_Linking_Alert");
                return;
            }

            // The validator receives the task and the ID text; kNone means the ID is accepted.
            MPPPredecessorExceptionType exc = _predecessorsValidator.GetPredecessorsExceptionsIfExists(task, id.ToString());
            if (exc == MPPPredecessorExceptionType.kNone)
            {
                // Both ID and name are rewritten, so a row entered by name also shows the ID that
                // SetPredecessors writes.
                predecessorsGrid.SetValueForCell(row, (int)ColumnPredecessors.Id, id.ToString(), _textStyle);
                predecessorsGrid.SetValueForCell(row, (int)ColumnPredecessors.Name, predecessorTask.Name, _textStyle);

                SetValuesForTypeAndLagIfNeeded(row);

                return;
            }

            if (exc == MPPPredecessorExceptionType.kInvalidId)
            {
                ShowAlert("kTask_Predecessor_IvanlidID_Alert");
                return;
            }

            // Any other validator result is turned into its exception only to get its message in
            // the active file's language.
            var x = new MPPPredecessorsException(exc);

            MyDocument.ShowAlert(x.GetPredecessorExceptionMessage(Global.app.mFile.Lang));
        }

        /// <summary>
        /// Compares the ID text of every other row. Example: with rows 3 and 5, entering 5 in row 0
        /// is a duplicate, while entering 3 in row 0 is not.
        /// </summary>
        bool TaskIdAlreadyInserted(string value, int row)
        {
            if (predecessorsGrid.gridContent.Count > 0)
            {
                for (int i1 = 0; i1 < predecessorsGrid.gridContent.Count; i1++)
                {
                    if (i1 != row && predecessorsGrid.gridContent[i1][(int)ColumnPredecessors.Id].text == value)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Checks a type or lag edit. Empty values and rows without an ID are rejected without an
        /// alert, and summary tasks reject any text containing sf or ff. Then the validator judges
        /// the cell, and a rejection shows the type or lag alert according to the column.
        /// </summary>
        bool ValidatePredecessorValues(int col, int row, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            if (predecessorsGrid.gridContent.Count <= row || predecessorsGrid.gridContent[row][(int)ColumnPredecessors.Id] == null || string.IsNullOrWhiteSpace(predecessorsGrid.gridContent[row][(int)ColumnPredecessors.Id].text))
            {
                return false;
            }

            if (col == (int)ColumnPredecessors.Type && task.Summary)
            {
	            // Matching is by substring in lower case, so both SF and Start-to-Finish (SF) are
	            // caught.
	            if (value.ToLowerInvariant().Contains("sf") || value.ToLowerInvariant().Contains("ff"))
	            {
					ShowAlert("kTask_Invalid_SummaryTask_SF_FF_Dependecy_Alert");
		            return false;
	            }
            }

            // The validator numbers columns from one, hence col + 1.
            if (!_predecessorsValidator.IsCellValid(col + 1, value))
            {
                string keyString = col == (int)ColumnPredecessors.Type ? "kTask_Invalid_PredecessorType_Alert" : "kTask_Invalid_Predecessor_LagTime_Alert";
                ShowAlert(keyString);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Warning alert with a single Ok button; the %1 marker in the localized text becomes a
        /// blank line.
        /// </summary>
        void ShowAlert(string keyString)
        {
	        var alert = new NSAlert
	        {
		        AlertStyle = NSAlertStyle.Warning,
		        InformativeText = MyDocument.GetRibbonText(keyString).Replace("%1", "\n\n")
	        };
	        alert.AddButton("Ok");
	        alert.RunModal();
        }

        /// <summary>
        /// Removes a row by shifting all four columns of each later row up one, then
        /// dropping the last row. The selection moves to column 0 of the same row.
        /// </summary>
        void DeleteTaskPredecessorIfDeleteIDOrNameValue(int row)
        {
            //deleting the relative row
            if (row < predecessorsGrid.gridContent.Count && predecessorsGrid.gridContent.Count > 0)
            {
                //shifting every other up 
                for (int j = row; j < predecessorsGrid.gridContent.Count - 1; j++)
                {
                    // Only cell text moves up; each row keeps its own cell objects, item lists and
                    // data types. Example: deleting row 0 from rows A, B and C first gives B, C
                    // and C, and removing the last row leaves B and C.
                    for (int k = 0; k < 4; k++)
                    {
                        predecessorsGrid.SetValueForCell(j, k, predecessorsGrid.gridContent[j + 1][k].text, _textStyle);
                    }
                }

                // The last row object is dropped, not the one at row.
                predecessorsGrid.gridContent.Remove(predecessorsGrid.gridContent[predecessorsGrid.gridContent.Count - 1]);
            }

            // Reload, deselection and the new selection run even when row was out of range and
            // nothing was removed.
            predecessorsGrid.ReloadData();
            predecessorsGrid.DeselectAll();
            predecessorsGrid.NewSelectedCell = new EditableGrid.GridPoint(row, 0);
        }

        /// <summary>
        /// Fills the blank type and lag cells of a row that just got a predecessor. The type
        /// becomes Finish-to-Start (FS), and the lag becomes 0 followed by the localized day label,
        /// chosen by a key built from the file's TimeUnits_Days option.
        /// </summary>
        void SetValuesForTypeAndLagIfNeeded(int row)
        {
            if (predecessorsGrid.gridContent.Count <= row || predecessorsGrid.gridContent[row][(int)ColumnPredecessors.Type] == null || predecessorsGrid.gridContent[row][(int)ColumnPredecessors.Type].text == "")
            {
                predecessorsGrid.SetValueForCell(row, (int)ColumnPredecessors.Type, "Finish-to-Start (FS)", _textStyle);
            }

            if (predecessorsGrid.gridContent.Count <= row || predecessorsGrid.gridContent[row][(int)ColumnPredecessors.Lag] == null || predecessorsGrid.gridContent[row][(int)ColumnPredecessors.Lag].text == "")
            {
                predecessorsGrid.SetValueForCell(row, (int)ColumnPredecessors.Lag, "0 " + MyDocument.GetRibbonText("kDate_" + _document.mppFile.Options.Edit.TimeUnits_Days.ToString() + "_Days"), _textStyle);
            }
        }

        /// <summary>
        /// Rebuilds the resources grid: four headers, the resource name list, one row per
        /// assignment that has a resource, oldResources, and then the edit handler. Widths are 40,
        /// 20, 20 and 20 percent of the scroll width minus 20, so a 520-point view gives 200, 100,
        /// 100 and 100.
        /// </summary>
        void SetupResourcesGrid()
        {
            resourcesGrid.CanEdit = IsEditable;
            resourcesGrid.canReorderRowsByDraggingColumn = -1;
            resourcesGrid.canResizeColumns = false;
            resourcesGrid.canReorderColumns = false;
            resourcesGrid.canSelectCells = true;
            resourcesGrid.canSelectMultipleCells = false;
            resourcesGrid.canSelectColumns = false;
            resourcesGrid.canSelectMultipleCells = false;

            resourcesGrid.parentFile = task.ParentFile;
            resourcesGrid.gridContent = new List<List<GridViewModelPackage.GridCellViewModelPackage>>();
            resourcesGrid.headerContent = new List<GridViewModelPackage.GridCellViewModelPackage>();

            GridViewModelPackage.GridCellViewModelPackage cellResourceNameHeader = new GridViewModelPackage.GridCellViewModelPackage { text = MyDocument.ValueForKeyWithoutAmp("kResourceFieldColumn_ResourceName") };
            GridViewModelPackage.GridCellViewModelPackage cellResourceTypeHeader = new GridViewModelPackage.GridCellViewModelPackage { text = MyDocument.ValueForKeyWithoutAmp("kTaskInfo_AssignmentOwner") };
            GridViewModelPackage.GridCellViewModelPackage cellUnitsHeader = new GridViewModelPackage.GridCellViewModelPackage { text = MyDocument.ValueForKeyWithoutAmp("kReports_Simple_Units") };
            GridViewModelPackage.GridCellViewModelPackage cellMaterialHeader = new GridViewModelPackage.GridCellViewModelPackage { text = MyDocument.ValueForKeyWithoutAmp("TASK_COST") };
            

            nfloat gridWidth = resourcesGrid.EnclosingScrollView.Frame.Width - 20;

            cellResourceNameHeader.width = (int)((gridWidth * 40) / 100);
            cellResourceTypeHeader.width = (int)((gridWidth * 20) / 100);
            cellUnitsHeader.width = (int)((gridWidth * 20) / 100);
            cellMaterialHeader.width = (int)((gridWidth * 20) / 100);
            resourcesGrid.RowHeight = 26;

            resourcesGrid.headerContent.Add(cellResourceNameHeader);
            resourcesGrid.headerContent.Add(cellResourceTypeHeader);
            resourcesGrid.headerContent.Add(cellUnitsHeader);
            resourcesGrid.headerContent.Add(cellMaterialHeader);

            resourcesGrid.headerHeight = 22;
            cellResourceNameHeader.fieldType = (int)ColumnID.Resources;
            cellResourceNameHeader.isEditable = true;
            cellResourceNameHeader.dataType = default(MPPFieldType);
            // Offered names are the file's non-empty resource names, sorted.
            cellResourceNameHeader.ItemList = _document.mppFile.AllResources.Cast<Resource>().Where(r => r.Name!=null&&r.Name!="").Select(r => r.Name).OrderBy(r=>r).ToList();
            cellResourceNameHeader.isListStrict = false;

            cellUnitsHeader.dataType = MPPFieldType.MPPPercent;
            cellUnitsHeader.isEditable = false;
            // Default units stepper: 0 to 1000 percent in steps of 50, starting at 100%.
            cellUnitsHeader.mppData = new StepperModel {Min = 0, Increment = 50, Max = 1000, Value = 100, Suffix = "%", SpaceBeforeSuffix=false};
            
            cellResourceTypeHeader.dataType = MPPFieldType.STRING;
            cellResourceTypeHeader.isEditable = false;

            cellMaterialHeader.dataType = MPPFieldType.STRING;
            cellMaterialHeader.isEditable = false;

            // A header keeps its own editable flag only when the dialog is editable.
            resourcesGrid.headerContent.ForEach(header =>
            {
                header.isEditable = header.isEditable && IsEditable;
            });

        
            for (int i = 0; i < task.ResourceAssignments.Count; i++)
            {
               
                ResourceAssignment res = task.ResourceAssignments[i] as ResourceAssignment;

                // Assignments without a resource get no row, so row indices can differ from
                // assignment indices.
                if (res.Resource != null)
                {
                    List<GridViewModelPackage.GridCellViewModelPackage> newRow = new List<GridViewModelPackage.GridCellViewModelPackage>();
                    for (int j = 0; j < 4; j++)
                    {
                        GridViewModelPackage.GridCellViewModelPackage tempCell = new GridViewModelPackage.GridCellViewModelPackage();
                        tempCell.textStyle = _textStyle;
                        newRow.Add(tempCell);
                        tempCell.textAlignment = 1;

                        switch (j)
                        {
                            case 0:
                                tempCell.fieldType = (int)ColumnID.Resources;
                                tempCell.dataType = default(MPPFieldType);
                                tempCell.ItemList = cellResourceNameHeader.ItemList;
                                tempCell.isListStrict = false;
                                tempCell.text = res.ResourceName;

                                tempCell.isEditable = true;
                                tempCell.width = cellResourceNameHeader.width;
                                break;
                            case 1:
                                tempCell.text = res.GetAssignmentFieldText((int)ColumnID.AssignmentOwner, res, ClassType.ResourceAssignment, task.ParentFile.OptionsViewDate.Default, AppDelegate.lang);
                                tempCell.isEditable = false;
                                break;
                            case 2:

                                // Material units show as a stepper in the resource's material
                                // label, scaled down from percent so that 200 percent gives 2, in
                                // steps of 0.5.
                                if (res.Resource.Type.ResourceType == MPPResourceTypeEnum.MATERIAL)
                                {
                                    tempCell.dataType = MPPFieldType.MPPUnits;
                                    tempCell.mppData = new StepperModel {Min = 0, Increment = 0.5, Value = (double)res.Units.Percent / 100, Suffix = res.Resource.MaterialLabel};
                                    tempCell.text = tempCell.mppData.ToString();
                                    tempCell.isEditable = true;
                                }
                                else if (res.Resource.Type.ResourceType == MPPResourceTypeEnum.WORK)
                                {
                                    // Work units stay in percent: 0 to 1000 in steps of 50.
                                    tempCell.text = res.Units.ToString();
                                    tempCell.dataType = MPPFieldType.MPPPercent;
                                    tempCell.mppData = new StepperModel
                                    {
                                        Min = 0, Increment = 50, Max = 1000, Value = (double)res.Units.Percent, Suffix = "%", SpaceBeforeSuffix= false
                                    };
                                    tempCell.isEditable = true;
                                }
                                else
                                {
                                    // Any other resource type leaves the units cell blank and
                                    // locked.
                                    tempCell.text = string.Empty;
                                    tempCell.isEditable = false;
                                }

                                break;
                            case 3:
                                // The cost column is editable only for cost resources.
                                tempCell.text = res.Cost.ToString();
                                tempCell.isEditable = res.Resource.Type.ResourceType == MPPResourceTypeEnum.COST;
                                break;
                        }

                        // Each cell's own rule is combined with the dialog's editability.
                        tempCell.isEditable = tempCell.isEditable && IsEditable;
                    }

                    resourcesGrid.gridContent.Add(newRow);
                }
            }

            // The baseline is taken from the rows as built, before the handler is attached and any
            // edit is possible.
            oldResources = "";
            for (int i = 0; i < resourcesGrid.gridContent.Count; i++)
            {
                AddResourceInOldResources(i);
            }

            resourcesGrid.Populate();

            // After an edit ends, blank values are ignored. A new name in column 0 looks up the
            // resource by exact name and resets its units cell. Material starts at 1 unit. Work
            // starts at the resource's max units when these are under 100% and at 100% otherwise,
            // so max 50% gives 50 and max 200% gives 100. Any other type clears units and unlocks
            // cost. A name not found in the file only unlocks the units cell.
            resourcesGrid.editingEnded = (row, column, newValue) =>
            {
                if (newValue != "")
                {
                    resourcesGrid.SetValueForCell(row, column, newValue, _textStyle);
                    if (column == 0)
                    {
                        Resource resource = task.ParentFile.AllResources.Cast<object>().FirstOrDefault(res => ((Resource)res).Name == newValue) as Resource;
                        // Units become editable for any name, including one not found among the
                        // file's resources.
                        resourcesGrid.gridContent[row][2].isEditable = true;

                        if (resource != null)
                        {
                            if (resource.Type.ResourceType == MPPResourceTypeEnum.MATERIAL)
                            {
                                resourcesGrid.gridContent[row][2].mppData = new StepperModel { Min = 0, Increment = 0.5, Value = 1, Suffix = resource.MaterialLabel };
                                resourcesGrid.gridContent[row][2].dataType = MPPFieldType.MPPUnits;
                                resourcesGrid.gridContent[row][2].text = resourcesGrid.gridContent[row][2].mppData.ToString();
                                resourcesGrid.gridContent[row][2].isEditable = true;
                                resourcesGrid.gridContent[row][3].isEditable = false;
                            }
                            else if (resource.Type.ResourceType == MPPResourceTypeEnum.WORK)
                            {
                                int maxUnits = resource.IsWork() && resource.MaxUnits.Percent < 100 ? (int)resource.MaxUnits.Percent : 100;
                                resourcesGrid.gridContent[row][2].mppData = new StepperModel { Min = 0, Increment = 50, Max = 1000, Value = maxUnits, Suffix = "%", SpaceBeforeSuffix = false };
                                resourcesGrid.gridContent[row][2].dataType = MPPFieldType.MPPUnits;
                                resourcesGrid.gridContent[row][2].text = resourcesGrid.gridContent[row][2].mppData.ToString();
                                resourcesGrid.gridContent[row][2].isEditable = true;
                                resourcesGrid.gridContent[row][3].isEditable = false;
                            }
                            else
                            {
                                resourcesGrid.gridContent[row][2].text = string.Empty;
                                resourcesGrid.gridContent[row][3].isEditable = true;
                                resourcesGrid.gridContent[row][2].isEditable = false;
                            }
                        }
                    }

                    resourcesGrid.ReloadData();
                }
            };
        }

        /// <summary>
        /// Fills the read-only custom fields grid with two columns: name at 48% and value at 52% of
        /// the width minus 20. A task column title becomes a row when HasCustom is true and its ID
        /// differs from its UID. The WBS column is added when the file has WBS code rows, and
        /// values come from the task's field text.
        /// </summary>
        void SetupCustomFieldsGrid()
        {
            customFieldsGrid.CanEdit = false;
            customFieldsGrid.canReorderRowsByDraggingColumn = -1;
            customFieldsGrid.canResizeColumns = false;
            customFieldsGrid.canReorderColumns = false;
            customFieldsGrid.canSelectCells = true;
            customFieldsGrid.canSelectMultipleCells = false;
            customFieldsGrid.canSelectColumns = false;
            customFieldsGrid.canSelectMultipleCells = false;

            customFieldsGrid.parentFile = task.ParentFile;
            customFieldsGrid.gridContent = new List<List<GridViewModelPackage.GridCellViewModelPackage>>();
            customFieldsGrid.headerContent = new List<GridViewModelPackage.GridCellViewModelPackage>();

            GridViewModelPackage.GridCellViewModelPackage cellNameCustomFieldHeader = new GridViewModelPackage.GridCellViewModelPackage { text = MyDocument.ValueForKeyWithoutAmp("kTaskInfo_CustomFieldName") };
            GridViewModelPackage.GridCellViewModelPackage cellValueCustomFieldHeader = new GridViewModelPackage.GridCellViewModelPackage { text = MyDocument.ValueForKeyWithoutAmp("kTaskInfo_Value") };

            nfloat gridWidth = customFieldsGrid.EnclosingScrollView.Frame.Width - 20;

            cellNameCustomFieldHeader.width = (int)((gridWidth * 48) / 100);
            cellValueCustomFieldHeader.width = (int)((gridWidth * 52) / 100);
            customFieldsGrid.RowHeight = 24;

            customFieldsGrid.headerContent.Add(cellNameCustomFieldHeader);
            customFieldsGrid.headerContent.Add(cellValueCustomFieldHeader);

            customFieldsGrid.headerHeight = 22;

            customFieldsGrid.headerContent.ForEach(header =>
            {
                header.isEditable = false;
            });

            foreach (ColumnTitle fieldId in task.ParentFile.ColumnsTaskTitle)
            {
                ColumnTitle current = null;

                if (fieldId.HasCustom && fieldId.ID != fieldId.UID)
                {
                    current = fieldId;
                }
                else if (fieldId.ID == (int) ColumnID.WBS && task.ParentFile.WBS_Code.Rows.Count > 0)
                {
                    current = fieldId;
                }

                if (current != null)
                {
                    List<GridViewModelPackage.GridCellViewModelPackage> newRow = new List<GridViewModelPackage.GridCellViewModelPackage>();
                    for (int j = 0; j < 2; j++)
                    {
                        GridViewModelPackage.GridCellViewModelPackage tempCell = new GridViewModelPackage.GridCellViewModelPackage();
                        tempCell.textStyle = _textStyle;
                        newRow.Add(tempCell);
                        tempCell.textAlignment = 1;

                        switch (j)
                        {
                            case 0:
                                tempCell.text = current.DisplayName;
                                break;
                            case 1:
                                // Values use the file's default date format and the app language.
                                tempCell.text = task.GetTaskFieldText(current.ID, task.ParentFile.OptionsViewDate.Default, AppDelegate.lang);
                                break;
                        }
                    }

                    customFieldsGrid.gridContent.Add(newRow);
                }
            }

            customFieldsGrid.Populate();
        }
        
        /// <summary>
        /// Saves the dialog. All old values are read from the task before any write, because the
        /// setters change the task as they go and each must compare against what was there when OK
        /// was pressed. SetInactive runs first and may close the window; the other setters still
        /// run after it.
        /// </summary>
        void SetFieldsForTask()
        {
            string oldName = task.Name;
            bool oldInactive = !task.IsActive;
            MPPDuration oldDuration = new MPPDuration(task.ParentFile, task.Duration);
            bool oldMilestone = task.Milestone.Bool;
            bool oldDisplayOnTimeline = GetDisplayOnTimelineControlState();
            bool oldHide = task.HideBar.Bool;
            bool oldRollup = task.Rollup.Bool;
            bool oldIgnoreResourceCalendar = task.IgnoreResourceCalendar.Bool;
            ConstraintTypeEnum oldConstraint = task.ConstraintType.Type;
            DateTime oldConstraintDate = task.ConstraintDate.Date;
            DateTime oldStartDate = task.Start.Date;
            DateTime oldFinishDate = task.Finish.Date;
            // A task without its own calendar compares against noneTaskCalendar, the text its
            // editor shows.
            string oldCalendar = task.TaskCalendar != null ? task.TaskCalendar.Name : noneTaskCalendar;
            string oldType = task.Type.ToString();
            MPPTaskModeEnum oldMode = task.TaskMode.TaskMode;
            string oldNote = string.IsNullOrEmpty(task.NotesText) ? string.Empty : task.NotesText;
            string oldPercent = task.PercentComplete.ToString();
            string oldWBS = task.WBS;
            string oldPriority = task.Priority.ToString();
            DateTime oldDeadline = task.Deadline.Date;
            // The deadline is kept as text too, so SetDeadline can tell an NA deadline from a
            // dated one.
            string oldDeadlineString = task.Deadline.ToString();

            SetInactive(oldInactive);
            SetName(oldName);
            SetMode(oldMode);
            SetResources();
            SetPredecessors();
            SetTaskType(oldType);
            SetTaskCalendar(oldCalendar);
            SetConstraints(oldConstraint, oldConstraintDate);
            SetStartDate(oldStartDate);
            SetFinishDate(oldFinishDate);
            SetDuration(oldDuration);
            SetMilestone(oldMilestone);
            SetDisplayOnTimeline(oldDisplayOnTimeline);
            SetHideBar(oldHide);
            SetRollup(oldRollup);
            SetIgnoreResourceCalendars(oldIgnoreResourceCalendar);
            SetPercent(oldPercent);
            SetNotes(oldNote);
            SetWBS(oldWBS);
            SetDeadline(oldDeadline, oldDeadlineString);
            SetPriority(oldPriority);
            // The writes above do not schedule; the project is scheduled once they are all made.
            if (refreshNeeded)
                task.ParentFile.CalculateProject();
        }
        /// <summary>
        /// Installs the tab delegate. On each tab switch it first makes the constraint-type,
        /// task-type and calendar editors start editing. It then finds the name and duration
        /// editors of the entered tab, copies the current text into them, makes them current and
        /// records the tab in _lastTab. Example: typing Design in the General name and switching to
        /// Notes puts Design into the Notes name editor, which SetName then reads. A label matching
        /// no caption changes nothing.
        /// </summary>
        void SetupTabInfoTabs()
        {
            NsTabInfoDelegate tabDelegate = new NsTabInfoDelegate();
            
            tabDelegate.TabChanged = (item) => {
                ForceMppFieldEditorStartEditing();

                MPPFieldEditor newField = null;
                MPPFieldEditor newFieldDuration = null;

                if (item.Label == generalText)
                {
                    newField = nameGeneral;
                    newFieldDuration = durationGeneral;

                    // The tab is remembered even if the dialog is later cancelled.
                    _lastTab = TaskInfoEnum.General;
                }
                else if (item.Label == predecessorsText)
                {
                    newField = namePredecessors;
                    newFieldDuration = durationPredecessors;

					_lastTab = TaskInfoEnum.Predecessors;
                }
                else if (item.Label == resourcesText)
                {
                    newField = nameResources;
                    newFieldDuration = durationResources;

					_lastTab = TaskInfoEnum.Resources;
                }
                else if (item.Label == advancedText)
                {
                    newField = nameAdvanced;
                    newFieldDuration = durationAdvanced;

					_lastTab = TaskInfoEnum.Advanced;
                }
                else if (item.Label == notesText)
                {
                    newField = nameNotes;
                    newFieldDuration = durationNotes;

					_lastTab = TaskInfoEnum.Notes;
                }
                else if (item.Label == customFieldsText)
                {
                    newField = nameCustomFields;
                    newFieldDuration = durationCustomFields;

					_lastTab = TaskInfoEnum.CustomFields;
                }
                else if (item.Label == notificationText)
                {
                    newField = nameNotifications;
                    newFieldDuration = durationNotifications;

					_lastTab = TaskInfoEnum.Notification;
				}

                // Copying runs before the swap, so edits made on the previous tab carry over.
                // _currentName must already be set here; AwakeFromNib selects the starting tab
                // before installing this delegate and sets _currentName before the user can
                // switch.
                if (newField != null && _currentName != newField)
                {
                    newField.SetText(_currentName.StringValue);
                }

                if (newFieldDuration != null && _currentDuration != newFieldDuration)
                {
                    newFieldDuration.SetText(_currentDuration.StringValue);
                }

                if (newField != null)
                {
                    _currentName = newField;
                }
                if (newFieldDuration != null)
                {
                    _currentDuration = newFieldDuration;
                }
            };

            tabView.Delegate = tabDelegate;
        }

        void ForceMppFieldEditorStartEditing()
        {
            //Do the hack to call the start editing
            constraintType.ForceStartEditing();
            taskType.ForceStartEditing();
            calendar.ForceStartEditing();
        }

        /// <summary>
        /// Spell checking in the notes view follows the same user default as the name editors.
        /// Stored RTF notes are converted to plain text and inserted into the rich-text view.
        /// </summary>
        void SetupNotes()
        {
            if (NSUserDefaults.StandardUserDefaults.BoolForKey("SpellCheckWasDisabledByUser"))
            {
				notesTextView.ContinuousSpellCheckingEnabled = false;
	            notesTextView.AutomaticSpellingCorrectionEnabled = false;
	            notesTextView.GrammarCheckingEnabled = false;
            }
            else
            {
	            notesTextView.ContinuousSpellCheckingEnabled = true;
	            notesTextView.AutomaticSpellingCorrectionEnabled = true;
	            notesTextView.GrammarCheckingEnabled = true;
            }

            notesTextView.RichText = true;
			if (task.Notes != null)
            {
                notesTextView.InsertText((NSString)MPPFile.RtfToText(task.Notes));
            }
        }

        /// <summary>
        /// Localizes every label, tab, button and the window title, and also the captions the tab
        /// delegate matches, so it must run before tabs can be switched.
        /// </summary>
        public void SetLanguage()
        {
            Window.Title = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo");
            nameGeneralLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Name");
            namePredecessorsLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Name");
            nameResoucesLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Name");
            nameAdvancedLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Name");
            nameNotesLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Name");
            nameCustomFieldsLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Name");
            nameNotificationsLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Name");

            durationGeneralLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Duration");
            durationPredecessorsLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Duration");
            durationResoucesLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Duration");
            durationAdvancedLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Duration");
            durationNotesLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Duration");
            durationCustomFieldsLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Duration");
            durationNotificationsLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Duration");

            startDateLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Gen_Start");
            finishDateLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Gen_Finish");
            datesLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Gen_Dates");
            percentCompleteLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Gen_PercCompl");
            priorityLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Gen_Priority");
            displayOnTimelineCheck.Title = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Gen_DisplayOnTimeline");
            hiddenCheck.Title = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Gen_HideBar");
            rolledCheck.Title = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Gen_RollUp");
            checkBoxIgnoreResourceCalendars.Title = MyDocument.ValueForKeyWithoutAmp("kRecurring_Ignore_Resource_Calendar");
            checkBoxInactive.Title = MyDocument.ValueForKeyWithoutAmp("RESOURCE_INACTIVE");

            scheduleModeLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Gen_Mode");
            autoScheduledRadioButton.Title = MyDocument.ValueForKeyWithoutAmp("kTaskMode_Auto");
            manuallyScheduledRadioButton.Title = MyDocument.ValueForKeyWithoutAmp("kTaskMode_Manually");

            predecessorsLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Predecessors");
            resourcesLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Resources");

            constrainTaskLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Adv_Constr");
            deadlineLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Adv_Deadline");
            constraintTypeLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Adv_ConstrType");
            constraintDateLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Adv_ConstrDate");
            taskTypeLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Adv_TaskType");
            wbsCodeLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Adv_WBS");
            milestoneCheck.Title = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Adv_Milestone");
            calendarLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Adv_Calendar");

            notesLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Notes_Notes");
            customFieldsLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kInfo_CustomFields");

            generalTabView.Label = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Gen");
            predecessorsTabView.Label = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Predecessors");
            resourcesTabView.Label = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Resources");
            advancedTabView.Label = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Adv");
            notesTabView.Label = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Notes");
            customFieldsTabView.Label = MyDocument.ValueForKeyWithoutAmp("kInfo_CustomFields");
            notificationsTabView.Label = MyDocument.ValueForKeyWithoutAmp("kInfo_Notification");

            cancelButton.Title = MyDocument.GetRibbonText("kCancel");
            okButton.Title = MyDocument.GetRibbonText("kOK");
            helpBtn.Title = MyDocument.GetRibbonText("kHelp");

            // Same keys as the tab labels above, which keeps the delegate's label matching in step
            // with the tabs.
            generalText = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Gen");
            predecessorsText = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Predecessors");
            resourcesText = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Resources");
            advancedText = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Adv");
            notesText = MyDocument.ValueForKeyWithoutAmp("kFRMTaskInfo_Notes");
            customFieldsText = MyDocument.ValueForKeyWithoutAmp("kInfo_CustomFields");
            notificationText = MyDocument.ValueForKeyWithoutAmp("kInfo_Notification");

            reminderNotificationsLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kInfo_Notification_Alert");
            detailsNotificationsLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kInfo_Notification_Details");
            infoNotificationsLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kInfo_Notification_Description");
            
            setNotificationsButton.Title = MyDocument.ValueForKeyWithoutAmp("kInfo_Notification_Set");
            beforeNotificationsRadio.Title = MyDocument.ValueForKeyWithoutAmp("kInfo_Notification_Before");
            onStartNotificationsRadio.Title = MyDocument.ValueForKeyWithoutAmp("kInfo_Notification_Start");
            noneNotificationsRadio.Title = MyDocument.ValueForKeyWithoutAmp("kTimescaleLabel_None");
            nameNotificationsCheck.Title = MyDocument.ValueForKeyWithoutAmp("kTaskFieldColumn_Name");
            notesNotificationsCheck.Title = MyDocument.ValueForKeyWithoutAmp("kTask_TaskNotes");
            resourcesNotificationsCheck.Title = MyDocument.ValueForKeyWithoutAmp("kInsertColumn_ResourceNames");
            protectWarningLabel.StringValue = MyDocument.GetRibbonText("kProtectEditing_MakeChange");
        }

        /// <summary>
        /// Runs when the nib loads. It does nothing unless a task is set and showDialog has already
        /// set running, so setup happens only for dialogs shown through showDialog. Several steps
        /// depend on their order. noneTaskCalendar is set before InitMppFields, which shows it for
        /// tasks without a calendar. The starting tab is selected before the delegate is installed,
        /// so that selection never reaches TabChanged while _currentName is unset. IsEditable,
        /// SetScheduleMode and the milestone check come last, because each overrides enable states
        /// set earlier.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            if (task == null)
            {
                return;
            }

            if(!running) return;

            if (!task.ParentFile.IsImported)
            {
                noneTaskCalendar = AppDelegate.lang.ValueForKey("kcalendar_none");
            }
            else
            {
                // For imported files the none entry shows the project calendar's name with a
                // localized suffix.
                noneTaskCalendar = task.ParentFile.GetProjectCalendar().Name + " (" + task.ParentFile.Lang.ValueForKey("kFRMCal_ProjCal") + ")";
            }
            
            Window.Center();
            
            // Outside HPP mode the notification tab is removed and its lock image hidden.
            if (!AppDelegate.HPPMode)
            {
	            tabView.Remove(notificationsTabView);
                notificationsLockImage.Hidden = true;
            }
            
            SetLanguage();

            tabView.SelectAt((int)_selectedTab);

            SetupTabInfoTabs();

            // The notes view takes its container's width minus 10 and a fixed, tall height.
            notesTextView.Frame = new CGRect(notesTextView.Frame.X, notesTextView.Frame.Y, notesTextView.Superview.Frame.Width - 10, 10000);

            InitMppFields();

            // Radio buttons and checkboxes mirror the task's stored flags; Inactive is the inverse
            // of IsActive.
            autoScheduledRadioButton.State = task.TaskMode.TaskMode == MPPTaskModeEnum.AUTO_SCHEDULED ? NSCellStateValue.On : NSCellStateValue.Off;
            manuallyScheduledRadioButton.State = task.TaskMode.TaskMode == MPPTaskModeEnum.MANUALLY_SCHEDULED ? NSCellStateValue.On : NSCellStateValue.Off;
            milestoneCheck.State = (bool)task.Milestone ? NSCellStateValue.On : NSCellStateValue.Off;
            hiddenCheck.State = (bool)task.HideBar ? NSCellStateValue.On : NSCellStateValue.Off;
            rolledCheck.State = (bool)task.Rollup ? NSCellStateValue.On : NSCellStateValue.Off;
            SetDisplayOnTimelineControlState();
            checkBoxIgnoreResourceCalendars.State = (bool)task.IgnoreResourceCalendar ? NSCellStateValue.On : NSCellStateValue.Off;

            // Inactive can be changed only when the dialog is editable and the task's UniqueID is
            // not 0.
            checkBoxInactive.Enabled = IsEditable && task.UniqueID != 0;
            checkBoxInactive.State = !task.IsActive ? NSCellStateValue.On : NSCellStateValue.Off;
            
            // The mode radios and the WBS editor also depend on MPPFile's per-field rule for the
            // active screen.
            autoScheduledRadioButton.Enabled = IsEditableField((int)ColumnID.TaskMode);
            manuallyScheduledRadioButton.Enabled = IsEditableField((int)ColumnID.TaskMode);
            wbsFieldEditor.Enabled = IsEditableField((int)ColumnID.WBS);

            SetupNotes();

            SetupPredecessorsGrid();
            SetupResourcesGrid();

            SetupCustomFieldsGrid();

            // Opens help for the visible tab: dependencies, resources, notes or task alerts, and
            // general task information for any other tab.
            helpBtn.Activated += (sender, e) => 
            {
                string externalLink = ExternalFunkLinkBuilder.GetLink(ExternalFunkLinkBuilder.eFunkCode.EdUg_Task_Information);
                string selectedTab = tabView.Selected?.Label;

                if (selectedTab == predecessorsTabView.Label)
                {
                    externalLink = ExternalFunkLinkBuilder.GetLink(ExternalFunkLinkBuilder.eFunkCode.EdUg_Dependencies);
                }
                else if (selectedTab == resourcesTabView.Label)
                {
                    externalLink = ExternalFunkLinkBuilder.GetLink(ExternalFunkLinkBuilder.eFunkCode.EdUg_Resources); 
                }
                else if (selectedTab == notesTabView.Label)
                {
                    externalLink = ExternalFunkLinkBuilder.GetLink(ExternalFunkLinkBuilder.eFunkCode.EdUg_Add_Task_Notes);
                } 
                else if (selectedTab == notificationsTabView.Label)
                {
                    externalLink = ExternalFunkLinkBuilder.GetLink(ExternalFunkLinkBuilder.eFunkCode.EdUg_Set_Task_Alert);
                }

                MacUtils.OpenUrl(externalLink);
                
            };

            // For a subproject, OK opens project information for its file, editable only when the
            // app allows editing and the document's file is that subfile. Otherwise OK saves when
            // the dialog is editable or on the enhanced timeline screen; a read-only dialog
            // elsewhere ignores the click.
            okButton.Activated += (sender, e) =>
            {
                if (_isSubproject)
                {
                    var subFile = task.SubPrjInfo.subFile;
                    new ProjectInfoWindow(subFile, _document, AppDelegate.ProjectIsEditable && _document.mppFile == subFile)
                    {
                        OnOkButtonWasPressed = () => { }
                    }.showDialog();
                    return;
                }

                if (IsEditable || _enhancedTimelineScreen)
                {
                    // Making the content view first responder ends any edit in progress, so the
                    // text being typed reaches its editor before the setters read it.
                    Window.MakeFirstResponder(Window.ContentView);
                    SetFieldsForTask();
                    if (refreshNeeded || _enhancedTimelineScreen)
                    {
                        TaskWasChanged?.Invoke();

                    }
                    // Closing the window runs WindowWillClose, which ends the modal loop in
                    // showDialog.
                    Close();
                }
            };

            // On the enhanced timeline screen the owner is told about the cancel before the window
            // closes; nothing is written.
            cancelButton.Activated += (sender, e) => 
            {
	            if (_enhancedTimelineScreen)
	            {
	                CancelButtonActivated?.Invoke();
	            }
                Close();
            };

            setNotificationsButton.Activated += (sender, e) => 
            {
                // Reminder offset: zero for the at-start option, fifteen minutes earlier for the
                // before option, and TimeSpan.MinValue when neither radio is on.
                TimeSpan selectedReminderOffset = onStartNotificationsRadio.State == NSCellStateValue.On ? TimeSpan.Zero : beforeNotificationsRadio.State == NSCellStateValue.On ? TimeSpan.FromMinutes(-15) : TimeSpan.MinValue;
                bool includeName = nameNotificationsCheck.State == NSCellStateValue.On;
                bool includeNotes = notesNotificationsCheck.State == NSCellStateValue.On;
                bool includeResources = resourcesNotificationsCheck.State == NSCellStateValue.On;

                List<Task> selectedTasks = new List<Task> { task };

                // A calendar stream for this task alone, with the chosen parts included, is handed
                // to AppDelegate.OpenCalendar.
                AppDelegate.OpenCalendar(_document.mppFile.GetCalendarStream(selectedTasks, selectedReminderOffset, false, includeName, includeNotes, includeResources));

            };

            // Picks the starting name and duration editors after they are loaded and before any
            // tab switch can read them.
            SetCurrentNameAndDurationControls();

            if (task.IsSubproject)
            {
                ChangeAdvancedForSubproject();
            }

            // Subprojects are always read-only, and any restriction in the file also turns editing
            // off.
            _isEditable &= task == null || !task.IsSubproject;

            IsEditable = _isEditable && !_document.mppFile.RestrictionManager.AreAnyRestriction;

            // Runs after IsEditable so the mode rules decide date, duration, constraint and
            // task-type editability; the ignore box is then set from the calendar.
            SetScheduleMode();
            RefreshIgnoreResourceCalendars(calendar.StringValue != noneTaskCalendar);
            SetTaskUpdateMode();
            DisableMilestoneCheckBoxForSumamryTask();
        }

        /// <summary>
        /// Maps _selectedTab to its tab's name and duration editors; a value matching no branch
        /// leaves both as they were.
        /// </summary>
        void SetCurrentNameAndDurationControls()
        {
            if (_selectedTab == TaskInfoEnum.General)
            {
                _currentName = nameGeneral;
                _currentDuration = durationGeneral;
            }
            else if (_selectedTab == TaskInfoEnum.Predecessors)
            {
                _currentName = namePredecessors;
                _currentDuration = durationPredecessors;
            }
            else if (_selectedTab == TaskInfoEnum.Resources)
            {
                _currentName = nameResources;
                _currentDuration = durationResources;
            }
            else if (_selectedTab == TaskInfoEnum.Advanced)
            {
                _currentName = nameAdvanced;
                _currentDuration = durationAdvanced;
            }
            else if (_selectedTab == TaskInfoEnum.Notes)
            {
                _currentName = nameNotes;
                _currentDuration = durationNotes;
            }
            else if (_selectedTab == TaskInfoEnum.CustomFields)
            {
                _currentName = nameCustomFields;
                _currentDuration = durationCustomFields;
            }
            else if (_selectedTab == TaskInfoEnum.Notification)
            {
                _currentName = nameNotifications;
                _currentDuration = durationNotifications;
            }
        }
        
        /// <summary>
        /// False when the dialog is read-only or there is no task; otherwise MPPFile decides for
        /// the field, using the screen type of the app's active file.
        /// </summary>
        bool IsEditableField(int field)
        {
            return IsEditable && task != null && MPPFile.IsFieldEditable(ClassType.Task, field, task, Global.app.mFile.ActiveViewData.ScreenType, Global.HPPMode);
        }

        /// <summary>
        /// Turns the Advanced tab into subproject details. The two top labels become source and
        /// link, and the WBS editor shows the subproject file and moves to the deadline's position
        /// at width 436. The constraint, task type, calendar, milestone, ignore and inactive
        /// controls are hidden. OK is retitled to open project information and shown only when the
        /// subproject file is loaded; then OK grows 40 points to the left and Cancel shifts 40
        /// left, otherwise Cancel takes OK's frame.
        /// </summary>
        void ChangeAdvancedForSubproject()
        {
            _isSubproject = true;

            constrainTaskLabel.StringValue = AppDelegate.lang.ValueForKey("kSubproject_Source");
            deadlineLabel.StringValue = AppDelegate.lang.ValueForKey("kSubproject_Link");
            
            if(task.SubprojectFile != null)
            {
                wbsFieldEditor.SetText(task.SubprojectFile);
            }
            wbsFieldEditor.Frame = new CGRect(deadline.Frame.X, deadline.Frame.Y, 436, wbsFieldEditor.Frame.Height);
            
            deadline.Hidden = true;
            constraintDate.Hidden = true;
            constraintType.Hidden = true;
            constraintDateLabel.Hidden = true;
            constraintTypeLabel.Hidden = true;
            taskTypeLabel.Hidden = true;
            taskType.Hidden = true;
            calendar.Hidden = true;
            calendarLabel.Hidden = true;
            wbsCodeLabel.Hidden = true;
            milestoneCheck.Hidden = true;
            checkBoxIgnoreResourceCalendars.Hidden = true;

            lineAfterDeadline.Hidden = true;
            lineAfterConstraintType.Hidden = true;
            checkBoxInactive.Hidden = true;

            okButton.Title = MyDocument.ValueForKeyWithoutAmp("kProject_Information");

            // Without a loaded subproject file, OK is disabled and hidden.
            okButton.Enabled = task.SubPrjInfo.subFile != null;
            okButton.Hidden = task.SubPrjInfo.subFile == null;

            if (okButton.Hidden)
            {
                cancelButton.Frame = okButton.Frame;
            }
            else
            {
                okButton.Frame = new CGRect(okButton.Frame.X - 40, okButton.Frame.Y, okButton.Frame.Width + 40, okButton.Frame.Height);
                cancelButton.Frame = new CGRect(cancelButton.Frame.X - 40, cancelButton.Frame.Y, cancelButton.Frame.Width, cancelButton.Frame.Height);
            }
        }


        void SetTaskUpdateMode()
        {
            if(task.ParentFile.ActiveViewData != null && task.ParentFile.ActiveViewData.InCollaboration)
            {
                Dictionary<int, List<NSView>> fieldsDictionary = new Dictionary<int, List<NSView>>();
                fieldsDictionary.Add((int)ColumnID.Start, new List<NSView>() { startDate});
                fieldsDictionary.Add((int)ColumnID.Finish, new List<NSView> { finishDate});
                fieldsDictionary.Add((int)ColumnID.Deadline, new List<NSView> { deadline });
                fieldsDictionary.Add((int)ColumnID.ConstraintDate, new List<NSView> { constraintDate });
                fieldsDictionary.Add((int)ColumnID.TaskMode, new List<NSView> { taskTypeLabel, autoScheduledRadioButton, manuallyScheduledRadioButton });
                fieldsDictionary.Add((int)ColumnID.Rollup, new List<NSView> { rolledCheck });
                fieldsDictionary.Add((int)ColumnID.HideBar, new List<NSView> { hiddenCheck });
                fieldsDictionary.Add((int)ColumnID.Active, new List<NSView> { checkBoxInactive });
                fieldsDictionary.Add((int)ColumnID.Name, new List<NSView> { nameGeneral, namePredecessors, nameResources, nameAdvanced, nameNotes, nameCustomFields, nameNotifications});
                fieldsDictionary.Add((int)ColumnID.Duration, new List<NSView> { durationGeneral, durationPredecessors, durationResources, durationAdvanced, durationNotes, durationCustomFields, durationNotifications});
                fieldsDictionary.Add((int)ColumnID.PercentComplete, new List<NSView> { percentComplete });
                fieldsDictionary.Add((int)ColumnID.Priority, new List<NSView> { priority });
                fieldsDictionary.Add((int)ColumnID.TaskCalendarName, new List<NSView> { calendar });
                fieldsDictionary.Add((int)ColumnID.Type, new List<NSView> { taskType });
                fieldsDictionary.Add((int)ColumnID.ConstraintType, new List<NSView> { constraintType });
                fieldsDictionary.Add((int)ColumnID.WBS, new List<NSView> { wbsFieldEditor });
                fieldsDictionary.Add((int)ColumnID.Milestone, new List<NSView> { milestoneCheck });
                fieldsDictionary.Add((int)ColumnID.Notes, new List<NSView> { notesTextView });
                fieldsDictionary.Add((int)ColumnID.IgnoreResourceCalendar, new List<NSView> { checkBoxIgnoreResourceCalendars });
            }
        }

        /// <summary>
        /// Sets editability from the mode radios. Constraint and task-type editors need an
        /// editable, non-summary task in auto mode. Dates and durations need an editable task that
        /// is either not a summary or is in manual mode. Example: a summary in manual mode gets
        /// editable dates and durations but locked constraints, and so does a normal task in manual
        /// mode.
        /// </summary>
        void SetScheduleMode()
        {
            bool manualEditable = IsEditable && !task.Summary.Bool && manuallyScheduledRadioButton.State == NSCellStateValue.Off;
            bool autoScheduleEditable = IsEditable && (!task.Summary.Bool || manuallyScheduledRadioButton.State == NSCellStateValue.On);

            constraintDate.Editable = manualEditable;
            constraintType.Editable = manualEditable;
            taskType.Editable = manualEditable;
            startDate.Editable = autoScheduleEditable;
            finishDate.Editable = autoScheduleEditable;

            durationGeneral.Editable = autoScheduleEditable;
            durationPredecessors.Editable = autoScheduleEditable;
            durationResources.Editable = autoScheduleEditable;
            durationAdvanced.Editable = autoScheduleEditable;
            durationNotes.Editable = autoScheduleEditable;
            durationCustomFields.Editable = autoScheduleEditable;
            durationNotifications.Editable = autoScheduleEditable;
        }

        #region AlertNotifications

        /// <summary>
        /// No field starts focused, and the opening is tracked under the class name.
        /// </summary>
        public override void WindowDidLoad()
        {
            base.WindowDidLoad();

            Window.MakeFirstResponder(Window.ContentView);

			Tracking.Track_DialogOpened(GetType().Name);
        }

		#endregion

		/// <summary>
		/// Key presses go to the grid of the visible tab, found through _currentName. They reach
		/// the base class only when that grid does not handle them.
		/// </summary>
		public override void KeyDown(NSEvent theEvent)
        {
            if (_currentName == namePredecessors && predecessorsGrid.PerformKeyDown(theEvent))
            {
                return;
            }

            if (_currentName == nameResources && resourcesGrid.PerformKeyDown(theEvent))
            {
                return;
            }


            if (_currentName == nameCustomFields && customFieldsGrid.PerformKeyDown(theEvent))
            {
                return;
            }
            
            base.KeyDown(theEvent);
        }

        #region ModalMandled

        /// <summary>
        /// Modal session handle and loop flag shared by showDialog and WindowWillClose; running
        /// also gates AwakeFromNib.
        /// </summary>
        nint session;
        bool running;

        /// <summary>
        /// Sets running and the timeline flag before Window is first read, since reading it loads
        /// the nib and runs AwakeFromNib, which needs both. The loop then runs the modal session
        /// and the run loop until WindowWillClose clears running or the session returns anything
        /// but Continue. Finally it ends the session.
        /// </summary>
        public void showDialog()
        {
            running = true;
            _enhancedTimelineScreen = _document.IsCurrentTimelineScreen();
            // setup the modal session
            session = NSApplication.SharedApplication.BeginModalSession(Window);

            var response = (int)NSModalResponse.Continue;

            while (running && response == (int)NSModalResponse.Continue)
            {
                // run the modal session without blocking the main runloop
                response = (int)NSApplication.SharedApplication.RunModalSession(session);
                // Processes run-loop input in the default mode before the session is polled again.
                NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
            }

            NSApplication.SharedApplication.EndModalSession(session);
        }

        /// <summary>
        /// Exported under the window-delegate selector, so it runs when the window closes while
        /// this controller is its delegate. Clearing running stops the loop in showDialog.
        /// </summary>
        [Export("windowWillClose:")]
        public void WindowWillClose(Foundation.NSNotification notification)
        {
            // we're done - close the modal session

            NSApplication.SharedApplication.StopModal();
            running = false;
        }

        #endregion

        #region Outlets

        /// <summary>
        /// Outlets are connected from the nib and stay null until the window has loaded.
        /// </summary>
        [Outlet]
        NSTabViewItem advancedTabView { get; set; }

        [Outlet]
        NSButton autoScheduledRadioButton { get; set; }

        [Outlet]
        NSButton beforeNotificationsRadio { get; set; }

        [Outlet]
        MPPFieldEditor calendar { get; set; }

        [Outlet]
        NSTextField calendarLabel { get; set; }

        [Outlet]
        NSButton cancelButton { get; set; }

        [Outlet]
        NSButton checkBoxIgnoreResourceCalendars { get; set; }

        [Outlet]
        NSButton checkBoxInactive { get; set; }

        [Outlet]
        NSTextField constrainTaskLabel { get; set; }

        [Outlet]
        MPPFieldEditor constraintDate { get; set; }

        [Outlet]
        NSTextField constraintDateLabel { get; set; }

        [Outlet]
        MPPFieldEditor constraintType { get; set; }

        [Outlet]
        NSTextField constraintTypeLabel { get; set; }

        [Outlet]
        EditableGrid customFieldsGrid { get; set; }

        [Outlet]
        NSTextField customFieldsLabel { get; set; }

        [Outlet]
        NSTabViewItem customFieldsTabView { get; set; }

        [Outlet]
        NSTextField datesLabel { get; set; }

        [Outlet]
        MPPFieldEditor deadline { get; set; }

        [Outlet]
        NSTextField deadlineLabel { get; set; }

        [Outlet]
        NSTextField detailsNotificationsLabel { get; set; }

        [Outlet]
        NSButton displayOnTimelineCheck { get; set; }

        [Outlet]
        MPPFieldEditor durationAdvanced { get; set; }

        [Outlet]
        NSTextField durationAdvancedLabel { get; set; }

        [Outlet]
        MPPFieldEditor durationCustomFields { get; set; }

        [Outlet]
        NSTextField durationCustomFieldsLabel { get; set; }

        [Outlet]
        MPPFieldEditor durationGeneral { get; set; }

        [Outlet]
        NSTextField durationGeneralLabel { get; set; }

        [Outlet]
        MPPFieldEditor durationNotes { get; set; }

        [Outlet]
        NSTextField durationNotesLabel { get; set; }

        [Outlet]
        MPPFieldEditor durationNotifications { get; set; }

        [Outlet]
        NSTextField durationNotificationsLabel { get; set; }

        [Outlet]
        MPPFieldEditor durationPredecessors { get; set; }

        [Outlet]
        NSTextField durationPredecessorsLabel { get; set; }

        [Outlet]
        NSTextField durationResoucesLabel { get; set; }

        [Outlet]
        MPPFieldEditor durationResources { get; set; }

        [Outlet]
        MPPFieldEditor finishDate { get; set; }

        [Outlet]
        NSTextField finishDateLabel { get; set; }

        [Outlet]
        NSTabViewItem generalTabView { get; set; }

        [Outlet]
        NSButton helpBtn { get; set; }

        [Outlet]
        NSButton hiddenCheck { get; set; }

        [Outlet]
        NSTextField infoNotificationsLabel { get; set; }

        [Outlet]
        NSBox lineAfterConstraintType { get; set; }

        [Outlet]
        NSBox lineAfterDeadline { get; set; }

        [Outlet]
        NSButton manuallyScheduledRadioButton { get; set; }

        [Outlet]
        NSButton milestoneCheck { get; set; }

        [Outlet]
        MPPFieldEditor nameAdvanced { get; set; }

        [Outlet]
        NSTextField nameAdvancedLabel { get; set; }

        [Outlet]
        MPPFieldEditor nameCustomFields { get; set; }

        [Outlet]
        NSTextField nameCustomFieldsLabel { get; set; }

        [Outlet]
        MPPFieldEditor nameGeneral { get; set; }

        [Outlet]
        NSTextField nameGeneralLabel { get; set; }

        [Outlet]
        MPPFieldEditor nameNotes { get; set; }

        [Outlet]
        NSTextField nameNotesLabel { get; set; }

        [Outlet]
        MPPFieldEditor nameNotifications { get; set; }

        [Outlet]
        NSButton nameNotificationsCheck { get; set; }

        [Outlet]
        NSTextField nameNotificationsLabel { get; set; }

        [Outlet]
        MPPFieldEditor namePredecessors { get; set; }

        [Outlet]
        NSTextField namePredecessorsLabel { get; set; }

        [Outlet]
        NSTextField nameResoucesLabel { get; set; }

        [Outlet]
        MPPFieldEditor nameResources { get; set; }

        [Outlet]
        NSButton noneNotificationsRadio { get; set; }

        [Outlet]
        NSTextField notesLabel { get; set; }

        [Outlet]
        NSButton notesNotificationsCheck { get; set; }

        [Outlet]
        NSTabViewItem notesTabView { get; set; }

        [Outlet]
        NSTextView notesTextView { get; set; }

        [Outlet]
        NSImageView notificationsLockImage { get; set; }

        [Outlet]
        NSTabViewItem notificationsTabView { get; set; }

        [Outlet]
        NSButton okButton { get; set; }

        [Outlet]
        NSButton onStartNotificationsRadio { get; set; }

        [Outlet]
        MPPFieldEditor percentComplete { get; set; }

        [Outlet]
        NSTextField percentCompleteLabel { get; set; }

        [Outlet]
        EditableGrid predecessorsGrid { get; set; }

        [Outlet]
        NSTextField predecessorsLabel { get; set; }

        [Outlet]
        NSTabViewItem predecessorsTabView { get; set; }

        [Outlet]
        MPPFieldEditor priority { get; set; }

        [Outlet]
        NSTextField priorityLabel { get; set; }

        [Outlet]
        NSTextField protectWarningLabel { get; set; }

        [Outlet]
        NSTextField reminderNotificationsLabel { get; set; }

        [Outlet]
        EditableGrid resourcesGrid { get; set; }

        [Outlet]
        NSTextField resourcesLabel { get; set; }

        [Outlet]
        NSButton resourcesNotificationsCheck { get; set; }

        [Outlet]
        NSTabViewItem resourcesTabView { get; set; }

        [Outlet]
        NSButton rolledCheck { get; set; }

        [Outlet]
        NSTextField scheduleModeLabel { get; set; }

        [Outlet]
        NSButton setNotificationsButton { get; set; }

        [Outlet]
        MPPFieldEditor startDate { get; set; }

        [Outlet]
        NSTextField startDateLabel { get; set; }

        [Outlet]
        NSTabView tabView { get; set; }

        [Outlet]
        MPPFieldEditor taskType { get; set; }

        [Outlet]
        NSTextField taskTypeLabel { get; set; }

        [Outlet]
        NSTextField wbsCodeLabel { get; set; }

        [Outlet]
        MPPFieldEditor wbsFieldEditor { get; set; }

        [Action("ReminderChanged:")]
        void ReminderChanged(NSObject sender)
        {
        }

        /// <summary>
        /// Re-evaluates editability through SetScheduleMode whenever this action fires.
        /// </summary>
        [Action("scheduleModeAction:")]
        void scheduleModeAction(NSObject sender)
        {
            SetScheduleMode();
        }

        /// <summary>
        /// Disposes each outlet still connected and clears its reference, so a second call skips
        /// outlets already released.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (advancedTabView != null)
            {
                advancedTabView.Dispose();
                advancedTabView = null;
            }

            if (autoScheduledRadioButton != null)
            {
                autoScheduledRadioButton.Dispose();
                autoScheduledRadioButton = null;
            }

            if (beforeNotificationsRadio != null)
            {
                beforeNotificationsRadio.Dispose();
                beforeNotificationsRadio = null;
            }

            if (calendar != null)
            {
                calendar.Dispose();
                calendar = null;
            }

            if (calendarLabel != null)
            {
                calendarLabel.Dispose();
                calendarLabel = null;
            }

            if (cancelButton != null)
            {
                cancelButton.Dispose();
                cancelButton = null;
            }

            if (checkBoxIgnoreResourceCalendars != null)
            {
                checkBoxIgnoreResourceCalendars.Dispose();
                checkBoxIgnoreResourceCalendars = null;
            }

            if (checkBoxInactive != null)
            {
                checkBoxInactive.Dispose();
                checkBoxInactive = null;
            }

            if (constrainTaskLabel != null)
            {
                constrainTaskLabel.Dispose();
                constrainTaskLabel = null;
            }

            if (constraintDate != null)
            {
                constraintDate.Dispose();
                constraintDate = null;
            }

            if (constraintDateLabel != null)
            {
                constraintDateLabel.Dispose();
                constraintDateLabel = null;
            }

            if (constraintType != null)
            {
                constraintType.Dispose();
                constraintType = null;
            }

            if (constraintTypeLabel != null)
            {
                constraintTypeLabel.Dispose();
                constraintTypeLabel = null;
            }

            if (customFieldsGrid != null)
            {
                customFieldsGrid.Dispose();
                customFieldsGrid = null;
            }

            if (customFieldsLabel != null)
            {
                customFieldsLabel.Dispose();
                customFieldsLabel = null;
            }

            if (customFieldsTabView != null)
            {
                customFieldsTabView.Dispose();
                customFieldsTabView = null;
            }

            if (datesLabel != null)
            {
                datesLabel.Dispose();
                datesLabel = null;
            }

            if (deadline != null)
            {
                deadline.Dispose();
                deadline = null;
            }

            if (deadlineLabel != null)
            {
                deadlineLabel.Dispose();
                deadlineLabel = null;
            }

            if (detailsNotificationsLabel != null)
            {
                detailsNotificationsLabel.Dispose();
                detailsNotificationsLabel = null;
            }

            if (displayOnTimelineCheck != null)
            {
                displayOnTimelineCheck.Dispose();
                displayOnTimelineCheck = null;
            }

            if (durationAdvanced != null)
            {
                durationAdvanced.Dispose();
                durationAdvanced = null;
            }

            if (durationAdvancedLabel != null)
            {
                durationAdvancedLabel.Dispose();
                durationAdvancedLabel = null;
            }

            if (durationCustomFields != null)
            {
                durationCustomFields.Dispose();
                durationCustomFields = null;
            }

            if (durationCustomFieldsLabel != null)
            {
                durationCustomFieldsLabel.Dispose();
                durationCustomFieldsLabel = null;
            }

            if (durationGeneral != null)
            {
                durationGeneral.Dispose();
                durationGeneral = null;
            }

            if (durationGeneralLabel != null)
            {
                durationGeneralLabel.Dispose();
                durationGeneralLabel = null;
            }

            if (durationNotes != null)
            {
                durationNotes.Dispose();
                durationNotes = null;
            }

            if (durationNotesLabel != null)
            {
                durationNotesLabel.Dispose();
                durationNotesLabel = null;
            }

            if (durationNotifications != null)
            {
                durationNotifications.Dispose();
                durationNotifications = null;
            }

            if (durationNotificationsLabel != null)
            {
                durationNotificationsLabel.Dispose();
                durationNotificationsLabel = null;
            }

            if (durationPredecessors != null)
            {
                durationPredecessors.Dispose();
                durationPredecessors = null;
            }

            if (durationPredecessorsLabel != null)
            {
                durationPredecessorsLabel.Dispose();
                durationPredecessorsLabel = null;
            }

            if (durationResoucesLabel != null)
            {
                durationResoucesLabel.Dispose();
                durationResoucesLabel = null;
            }

            if (durationResources != null)
            {
                durationResources.Dispose();
                durationResources = null;
            }

            if (finishDate != null)
            {
                finishDate.Dispose();
                finishDate = null;
            }

            if (finishDateLabel != null)
            {
                finishDateLabel.Dispose();
                finishDateLabel = null;
            }

            if (generalTabView != null)
            {
                generalTabView.Dispose();
                generalTabView = null;
            }

            if (helpBtn != null)
            {
                helpBtn.Dispose();
                helpBtn = null;
            }

            if (hiddenCheck != null)
            {
                hiddenCheck.Dispose();
                hiddenCheck = null;
            }

            if (infoNotificationsLabel != null)
            {
                infoNotificationsLabel.Dispose();
                infoNotificationsLabel = null;
            }

            if (lineAfterConstraintType != null)
            {
                lineAfterConstraintType.Dispose();
                lineAfterConstraintType = null;
            }

            if (lineAfterDeadline != null)
            {
                lineAfterDeadline.Dispose();
                lineAfterDeadline = null;
            }

            if (manuallyScheduledRadioButton != null)
            {
                manuallyScheduledRadioButton.Dispose();
                manuallyScheduledRadioButton = null;
            }

            if (milestoneCheck != null)
            {
                milestoneCheck.Dispose();
                milestoneCheck = null;
            }

            if (nameAdvanced != null)
            {
                nameAdvanced.Dispose();
                nameAdvanced = null;
            }

            if (nameAdvancedLabel != null)
            {
                nameAdvancedLabel.Dispose();
                nameAdvancedLabel = null;
            }

            if (nameCustomFields != null)
            {
                nameCustomFields.Dispose();
                nameCustomFields = null;
            }

            if (nameCustomFieldsLabel != null)
            {
                nameCustomFieldsLabel.Dispose();
                nameCustomFieldsLabel = null;
            }

            if (nameGeneral != null)
            {
                nameGeneral.Dispose();
                nameGeneral = null;
            }

            if (nameGeneralLabel != null)
            {
                nameGeneralLabel.Dispose();
                nameGeneralLabel = null;
            }

            if (nameNotes != null)
            {
                nameNotes.Dispose();
                nameNotes = null;
            }

            if (nameNotesLabel != null)
            {
                nameNotesLabel.Dispose();
                nameNotesLabel = null;
            }

            if (nameNotifications != null)
            {
                nameNotifications.Dispose();
                nameNotifications = null;
            }

            if (nameNotificationsCheck != null)
            {
                nameNotificationsCheck.Dispose();
                nameNotificationsCheck = null;
            }

            if (nameNotificationsLabel != null)
            {
                nameNotificationsLabel.Dispose();
                nameNotificationsLabel = null;
            }

            if (namePredecessors != null)
            {
                namePredecessors.Dispose();
                namePredecessors = null;
            }

            if (namePredecessorsLabel != null)
            {
                namePredecessorsLabel.Dispose();
                namePredecessorsLabel = null;
            }

            if (nameResoucesLabel != null)
            {
                nameResoucesLabel.Dispose();
                nameResoucesLabel = null;
            }

            if (nameResources != null)
            {
                nameResources.Dispose();
                nameResources = null;
            }

            if (noneNotificationsRadio != null)
            {
                noneNotificationsRadio.Dispose();
                noneNotificationsRadio = null;
            }

            if (notesLabel != null)
            {
                notesLabel.Dispose();
                notesLabel = null;
            }

            if (notesNotificationsCheck != null)
            {
                notesNotificationsCheck.Dispose();
                notesNotificationsCheck = null;
            }

            if (notesTabView != null)
            {
                notesTabView.Dispose();
                notesTabView = null;
            }

            if (notesTextView != null)
            {
                notesTextView.Dispose();
                notesTextView = null;
            }

            if (notificationsLockImage != null)
            {
                notificationsLockImage.Dispose();
                notificationsLockImage = null;
            }

            if (notificationsTabView != null)
            {
                notificationsTabView.Dispose();
                notificationsTabView = null;
            }

            if (okButton != null)
            {
                okButton.Dispose();
                okButton = null;
            }

            if (onStartNotificationsRadio != null)
            {
                onStartNotificationsRadio.Dispose();
                onStartNotificationsRadio = null;
            }

            if (percentComplete != null)
            {
                percentComplete.Dispose();
                percentComplete = null;
            }

            if (percentCompleteLabel != null)
            {
                percentCompleteLabel.Dispose();
                percentCompleteLabel = null;
            }

            if (predecessorsGrid != null)
            {
                predecessorsGrid.Dispose();
                predecessorsGrid = null;
            }

            if (predecessorsLabel != null)
            {
                predecessorsLabel.Dispose();
                predecessorsLabel = null;
            }

            if (predecessorsTabView != null)
            {
                predecessorsTabView.Dispose();
                predecessorsTabView = null;
            }

            if (priority != null)
            {
                priority.Dispose();
                priority = null;
            }

            if (priorityLabel != null)
            {
                priorityLabel.Dispose();
                priorityLabel = null;
            }

            if (reminderNotificationsLabel != null)
            {
                reminderNotificationsLabel.Dispose();
                reminderNotificationsLabel = null;
            }

            if (resourcesGrid != null)
            {
                resourcesGrid.Dispose();
                resourcesGrid = null;
            }

            if (resourcesLabel != null)
            {
                resourcesLabel.Dispose();
                resourcesLabel = null;
            }

            if (resourcesNotificationsCheck != null)
            {
                resourcesNotificationsCheck.Dispose();
                resourcesNotificationsCheck = null;
            }

            if (resourcesTabView != null)
            {
                resourcesTabView.Dispose();
                resourcesTabView = null;
            }

            if (rolledCheck != null)
            {
                rolledCheck.Dispose();
                rolledCheck = null;
            }

            if (scheduleModeLabel != null)
            {
                scheduleModeLabel.Dispose();
                scheduleModeLabel = null;
            }

            if (setNotificationsButton != null)
            {
                setNotificationsButton.Dispose();
                setNotificationsButton = null;
            }

            if (startDate != null)
            {
                startDate.Dispose();
                startDate = null;
            }

            if (protectWarningLabel != null)
            {
                protectWarningLabel.Dispose();
                protectWarningLabel = null;
            }

            if (startDateLabel != null)
            {
                startDateLabel.Dispose();
                startDateLabel = null;
            }

            if (tabView != null)
            {
                tabView.Dispose();
                tabView = null;
            }

            if (taskType != null)
            {
                taskType.Dispose();
                taskType = null;
            }

            if (taskTypeLabel != null)
            {
                taskTypeLabel.Dispose();
                taskTypeLabel = null;
            }

            if (wbsCodeLabel != null)
            {
                wbsCodeLabel.Dispose();
                wbsCodeLabel = null;
            }

            if (wbsFieldEditor != null)
            {
                wbsFieldEditor.Dispose();
                wbsFieldEditor = null;
            }
        }

        #endregion
    }
}
