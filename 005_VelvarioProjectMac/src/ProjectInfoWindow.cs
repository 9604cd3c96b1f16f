/*
 * Shows a project's header data (start, finish, current and status dates, calendar, priority,
 * deadline, max cost and status) in a modal window and writes the user's edits back to the MPP
 * file when OK is pressed. AwakeFromNib reads the file's task status method and currency settings
 * first, then fills every control, wires the buttons, applies localized text and finally sets
 * editability. Deadline and max cost come from the task with unique ID 0. They can only be changed
 * while the deadline and max cost method is on; otherwise an edit opens the dialog that switches
 * the method. showDialog runs the window modally, and windowWillClose ends that modal session.
 */
using System;

using Foundation;
using ObjCRuntime;
using AppKit;
using CoreGraphics;
using ObjCRuntime;

using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using ValdeTra.Support.Collections;
using Velvario.ProjectMac.Dialogs;
using Velvario.ProjectMac.Dialogs.AdvancedProperties;
using static MppPlusUtils;
using SolroTro.Funks;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Globalization;

namespace Velvario.ProjectMac
{
    /// <summary>
    /// Plain holder of three RTF strings, one for each horizontal position; it carries no logic.
    /// </summary>
    public class LeftCenterRightContainer{
        public string LeftRtf{ get; set; }
        public string CenterRtf{ get; set; }
        public string RightRtf{ get; set; }
    }

    /// <summary>
    /// Registers the class with the Objective-C runtime under this name so the nib can create it.
    /// </summary>
    [Register ("ProjectInfoWindow")]
    public class ProjectInfoWindow : NSWindowController
    {
        #region private variables
			
        /// <summary>
        /// Defaults to true; the file-taking constructor overrides it, and AwakeFromNib combines it
        /// with the file's restrictions.
        /// </summary>
        private bool _editable = true;
        private MPPFile _mppFile = null;
        /// <summary>
        /// Task with unique ID 0, whose Deadline, Status and max cost custom field the dialog shows
        /// as the project's own.
        /// </summary>
        private ValdeTra.Mpp.Task _mainTask = null;
        /// <summary>
        /// Set when the goals dialog's OK is pressed, so the OK handler fires OnOkButtonWasPressed
        /// even if nothing in this window changed.
        /// </summary>
        private bool projectGoalsDialogOkButtonActivated = false;
        private MyDocument document = null;
        #endregion
        #region public
        /// <summary>
        /// Clone of the file's currency format, filled in AwakeFromNib; every max cost value is
        /// formatted with "C" using it.
        /// </summary>
        public NumberFormatInfo fileCurrencyFormat;
        /// <summary>
        /// Currency is stripped from typed costs before parsing. naString is the localized
        /// not-available text compared with the deadline. currentMaxCostTxtFieldValue is the text
        /// captured when editing begins, restored when a new value is rejected.
        /// </summary>
        public string Currency, naString, currentMaxCostTxtFieldValue;
        /// <summary>
        /// Stays -1 unless the deadline and max cost method is on; ShowUpdateTaskStatusMethodDialog
        /// also sets it once the user switches.
        /// </summary>
        public int MaxCostCustomFieldId = -1;
        public bool DeadlineMaxCostTaskMethod = false;
        /// <summary>
        /// Invoked from the OK handler only when something was edited or the goals dialog was
        /// confirmed.
        /// </summary>
        public Action OnOkButtonWasPressed;

        /// <summary>
        /// The setter touches outlets, so it only has effect once the nib is loaded; AwakeFromNib
        /// assigns it as its last step.
        /// </summary>
        public bool Editable
        {
            get { 
                return _editable; 
            }
            set { 
                _editable = value;
                if (Editable)
                    this.EnableControls();
                else
                    this.DisableControls();
            }
        }

        /// <summary>
        /// Runs after SetDateFields has made every date field read-only, and turns start and status
        /// dates back to editable.
        /// </summary>
        void EnableControls(){
            
            this.startDate.Editable = true;
            this.statusDate.Editable = true;
            this.calendar.DrawsBackground = true;
            this.calendar.Enabled = true;

            this.deadlineDate.Enabled = true;
            this.maxCostFieldText.Enabled = true;
        }

        /// <summary>
        /// The warning label is updated only outside viewer mode and is shown only when the file
        /// has restrictions.
        /// </summary>
        void DisableControls(){
            this.startDate.Editable = false;
            this.calendar.DrawsBackground = true;
            this.calendar.Enabled = false;

            this.deadlineDate.Enabled = false;
            this.maxCostFieldText.Enabled = false;

            if (!AppDelegate.IsProjectViewer){
                protectWarningLabel.Hidden = !this._mppFile.RestrictionManager.AreAnyRestriction;
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Loads the nib by name without an MPP file.
        /// </summary>
        public ProjectInfoWindow() : base("ProjectInfoWindow")
        {
        }

        /// <summary>
        /// Used by the runtime when wrapping an existing native object; Initialize does nothing.
        /// </summary>
        public ProjectInfoWindow(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ProjectInfoWindow(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Main entry point: stores the file and document and fetches the task with unique ID 0
        /// now; controls are filled later in AwakeFromNib.
        /// </summary>
        public ProjectInfoWindow(MPPFile mppFile, MyDocument document, bool isEditable = true) : base("ProjectInfoWindow")
        {
            this._mppFile = mppFile;
            this._editable = isEditable;
            this._mainTask = this._mppFile.getTaskByUniqueID(0);
            this.document = document;
        }
        void Initialize()
        {
        }

        /// <summary>
        /// Text field created in code and laid over the designer's maxCostField by SetMaxCostField;
        /// it is the control the user actually types into.
        /// </summary>
        NSTextField maxCostFieldText = new NSTextField();

        /*
		 * The method formats project date to view in ProjectInformation dialog, based on the file date settings
		 */
        private void SetDateFields(MPPFieldEditor field, DateTime dateTime){
            // The field keeps the MPPDate in mppData and shows the text in the file's default date
            // format, so display and value agree.
            OptionsViewDate modDate = _mppFile.OptionsViewDate;
            field.parentFile = _mppFile;
			
            field.mppDataType = MPPFieldType.MPPDate;
            var startDate = new MPPDate (_mppFile, dateTime);
            field.SetText (modDate.GetDefaultDate(dateTime, _mppFile));
            field.mppData = startDate;
            field.allowKeyboardForLists = true;
            field.IsPlaceHolderShown = false;

            // Every date field starts read-only; the Editable setter at the end of AwakeFromNib
            // reopens start and status dates when allowed.
            field.Editable = false;
        }
        /*
		 * The method setups MaximumCostField to show max cost in project.
		 */
        private void SetMaxCostField()
        {
            // Copies the designer field's frame so the new text field sits in the same spot and
            // resizes with the window.
            maxCostFieldText.Frame = maxCostField.Frame;
            maxCostFieldText.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;

            maxCostFieldText.DrawsBackground = true;
            maxCostFieldText.Bordered = true;
            maxCostFieldText.Editable = true;

            // Only with the deadline and max cost method on is a value read from the custom field;
            // otherwise the field starts empty.
            if (DeadlineMaxCostTaskMethod)
                maxCostFieldText.StringValue = ((MPPCost)MPPFields.GetTaskPropertyValue(_mppFile.ProjectTaskStatusMethod.MaxCostCustomFieldId, _mainTask)).Cost.ToString("C", fileCurrencyFormat);
            // The designer field is hidden and its placeHolderLabel points to the new text field,
            // so the OK handler reads the typed text through maxCostField.placeHolderLabel.
            Window.ContentView.AddSubview(maxCostFieldText);
            maxCostField.Hidden = true;
            maxCostField.placeHolderLabel = maxCostFieldText;
            // Dashboard files show a greyed zero cost and return before any edit handlers are
            // attached, so the value cannot change.
            if (_mppFile.IsDashboardFile)
            {
                maxCostFieldText.StringValue = new MPPCost(_mppFile, 0L).Cost.ToString("C", fileCurrencyFormat);
                maxCostFieldText.Enabled = false;
                maxCostFieldText.Editable = false;
                maxCostFieldText.TextColor = NSColor.LightGray;
                return;
            }

            maxCostFieldText.EditingBegan += (s, e) => {
                currentMaxCostTxtFieldValue = maxCostFieldText.StringValue;
            };
            // Empty text is left as is. With the method on, valid text is reformatted and invalid
            // text restored; with it off, the switch dialog is offered first.
            maxCostFieldText.EditingEnded += (s, e) => {
                
                if (!string.IsNullOrEmpty(maxCostFieldText.StringValue))
                {
                    var maxCostNewValue = GetValidatedMaxCostValue(maxCostFieldText.StringValue);
                    if(DeadlineMaxCostTaskMethod)
                    {
                        maxCostFieldText.StringValue = !string.IsNullOrEmpty(maxCostNewValue) ? maxCostNewValue : currentMaxCostTxtFieldValue;
                    }
                    else
                    {
                        ShowUpdateTaskStatusMethodDialog();
                    }
                    // Re-evaluated after the dialog, whose Update button can turn the method on.
                    // Valid input is then kept in formatted form; otherwise the text captured at
                    // edit start is restored.
                    maxCostFieldText.StringValue = (DeadlineMaxCostTaskMethod && !string.IsNullOrEmpty(maxCostNewValue)) ? maxCostNewValue : currentMaxCostTxtFieldValue;
                }
            };
        }

        //we need to convert maxcost field value parameter to right format or return empty value
        public string GetValidatedMaxCostValue(string maxCostFieldTextStringValue)
        {
            // Strips the currency symbol and parses with decimal.TryParse in the current culture.
            // For example, "$75" with Currency "$" becomes "75", parses to 75 and is returned
            // formatted with fileCurrencyFormat as "C".
            decimal newMaxCostValue = 0;
            if (!decimal.TryParse(maxCostFieldTextStringValue.ToString().Replace(Currency, ""), out newMaxCostValue))
            {
                // The warning is shown only while the method is on; with it off, the empty result
                // is returned silently.
                if (DeadlineMaxCostTaskMethod)
                {
                    NSAlert alert = new NSAlert
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        MessageText = "Max Cost value must be a number"
                    };
                    alert.RunModal();
                }
                return "";
            }
            return new MPPCost(_mppFile, newMaxCostValue).Cost.ToString("C", fileCurrencyFormat);
        }

        /// <summary>
        /// The OK button reads "Close" unless in HPP mode. The window title is always rebuilt from
        /// the localized prefix and the project tab. Labels are only retranslated for languages
        /// other than English, which keeps the strings already set.
        /// </summary>
        public void SetLanguage(){
            if (!AppDelegate.HPPMode)
                okButton.Title = MyDocument.GetRibbonText("kFile_Close");
            else
                okButton.Title = MyDocument.GetRibbonText("kOK");
            this.Window.Title = MyDocument.ValueForKeyWithoutAmp("kFRMProperties_For") +
                               " '" + _mppFile.ProjectHeader.ProjectTab + "'";
            if (AppDelegate.lang.ShortLanguage != "En"){
                this.startDateLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMProperties_Startdate");
                this.finishDateLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMProperties_Finishdate");
                this.scheduleFromLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMProperties_Schedulefrom");

                helpBtn.Title = MyDocument.GetRibbonText("kHelp");
                if (_mppFile.ProjectHeader.StartSoon){
                    this.scheduleFrom.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMProperties_Schedulefrom_start");
                    this.labelTasks.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMProperties_Schedulefrom_soon");
                } else{
                    this.scheduleFrom.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMProperties_Schedulefrom_finish");
                    this.labelTasks.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMProperties_Schedulefrom_late");
                }
                this.currentDateLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMProperties_Currentdate");
                this.statusDateLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMProperties_Statusdate");
                this.calendarLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMProperties_Calendar");
                this.priorityLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kFRMProperties_Priority");

                statistics.Title = MyDocument.ValueForKeyWithoutAmp("kStatistics") + "...";
                // The goals button is resized first, and its growth is passed on so the file
                // properties button shifts left by that amount as well.
                var oldMove = ManageButtonPositionAndGetMoveValue(projectGoalsButton, MyDocument.GetRibbonText("kProject_Goals"));
				ManageButtonPositionAndGetMoveValue(filePropertiesButton, MyDocument.GetRibbonText("kProjectInfo_FileProperties"), oldMove);
                this.protectWarningLabel.StringValue = MyDocument.GetRibbonText("kProtectEditing_MakeChange");
                this.maxcostLabel.StringValue = MyDocument.GetRibbonText("kMax_Cost");
                this.deadlineLabel.StringValue = MyDocument.GetRibbonText("kTaskFieldColumn_Deadline");
                this.projectStatusLabel.StringValue = MyDocument.GetRibbonText("kProject_Status") + ":";
            }
        }

        //method return moving value width
        int ManageButtonPositionAndGetMoveValue(NSButton button, string title, int oldMove = 0)
        {
            // Keeps the right edge fixed when the title grows. For example, old width 100 and
            // fitting width 130 give moveX 30, so X moves left 30 and the width becomes 130. With
            // oldMove 30 and a fitting width of 90, moveX is 0, X still moves left 30 and the
            // width becomes 90.
            int moveX = 0;
            int oldSizeW = (int)button.Frame.Width;
            button.Title = title;
            int newSizeW = (int)button.FittingSize.Width;
            if (newSizeW > oldSizeW || oldMove != 0)
            {
                moveX = newSizeW - oldSizeW > 0 ? newSizeW - oldSizeW : 0;
                button.Frame = new CGRect(button.Frame.X - moveX - oldMove, button.Frame.Y, newSizeW, button.Frame.Height);
            }
            return moveX;
        }

        #endregion

        /// <summary>
        /// Records a dialog-opened tracking event under this class's name.
        /// </summary>
        public override void WindowDidLoad(){
            base.WindowDidLoad();
            Tracking.Track_DialogOpened(this.GetType().Name);
        }

        /// <summary>
        /// Order matters: handlers are wired, then the method flag and currency settings are read
        /// before SetMaxCostField uses them, date fields are filled, SetLanguage runs, and Editable
        /// is set last.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            calendar.SelectItem(0);


            // Opens the statistics window and closes this one once its showDialog returns.
            statistics.Activated += (object sender, EventArgs e) =>
            {
                var statisticsWindow = new StatisticsWindow(_mppFile);
                statisticsWindow.showDialog();
                this.Close();
            };

            // Errors from the goals dialog are shown and saved instead of escaping the button
            // handler.
            projectGoalsButton.Activated += delegate
            {
                Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.ClickTogglelProjectGoals);
                try
                {
                    var projectGoalsWindow = new ProjectGoalsDialog(document);
                    // Confirming goals marks the document changed, reloads deadline and max cost
                    // here, and raises the flag the OK handler checks.
                    projectGoalsWindow.OkButtonActivated += () =>
                    {
                        this.document.ChangesWereMade = true;
                        UpdateProjectDeadlineAndMaxCostIfNeed();
                        this.projectGoalsDialogOkButtonActivated = true;
                    };
                    projectGoalsWindow.ShowDialog();
                }
                catch (Exception ex)
                {
                    MainClass.ShowErrorDialogAndSave(ex);
                }
            };
            DeadlineMaxCostTaskMethod = _mppFile.ProjectTaskStatusMethod.IsDeadlineAndMaxCostAsTaskMethod;
            MaxCostCustomFieldId = DeadlineMaxCostTaskMethod ? _mppFile.ProjectTaskStatusMethod.MaxCostCustomFieldId : -1;
            // Cloned, so later use here never writes into the file's own format object.
            fileCurrencyFormat = (NumberFormatInfo)_mppFile.CurrencyFormat.Clone();
            Currency = _mppFile.CurrencySettings.CurrencySymbol.ToString();
            naString = _mppFile.Lang.HPVDictionary["kDate_NotAvailable"].ToString();
            // Ignored for dashboard files or when the method is on. Otherwise the switch dialog is
            // offered, and if the user does not switch, the text is reset to the main task's
            // stored deadline.
            deadlineDate.DatePickerValueChanged += () =>
            {
                // if dashboard file - we do nothing
                if (_mppFile.IsDashboardFile || DeadlineMaxCostTaskMethod)
                    return;
                ShowUpdateTaskStatusMethodDialog();
                if (!DeadlineMaxCostTaskMethod)
                {
                    DateTime oldDeadline = _mainTask.Deadline.Date;
                    deadlineDate.SetText(_mppFile.OptionsViewDate.GetDefaultDate(oldDeadline, _mppFile));
                }
            };

            filePropertiesButton.Activated += delegate
            {
                Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.CliskFileProps);

                // When the file has subprojects and a parent task, FileName is replaced by the
                // parent task's subproject file before the properties dialog opens.
                if (_mppFile.HasSubsprojects() && _mppFile.ParentTask != null)
                    _mppFile.FileName = _mppFile.ParentTask.SubprojectFile;
                AdvancedPropertiesDialog dialog = new AdvancedPropertiesDialog(this._mppFile);
                dialog.showDialog();
            };
            // Opens the help page link built by ExternalFunkLinkBuilder.
            helpBtn.Activated += (object sender, EventArgs e) =>
            {
                MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(136));
            };

            okButton.Activated += (object sender, EventArgs e) =>
            {
                // Moving first responder to the content view ends any edit in progress, so the max
                // cost EditingEnded handler has run and field values are current before they are
                // read.
                Window.MakeFirstResponder(Window.ContentView);
                bool isEdited = false;
                // The start date is taken from the picker value and raw text through MacUtils and
                // written only if it differs from the header.
                DateTime newStartDate = MacUtils.SetCorrectProjectStartDate((DateTime)this.startDate.DateValue, this._mppFile, this.startDate.StringValue);
                if (newStartDate != this._mppFile.ProjectHeader.StartDate)
                {
                    this._mppFile.SetStartDate(newStartDate);
                    isEdited = true;
                }


				// A changed status date is written, the timescale scrolls to it, and any stored
				// progress line dates are cleared.
				var statusDate = this.statusDate.GetRightDateValue();
                if (statusDate != this._mppFile.ProjectHeader.StatusDate)
                {
                    this._mppFile.SetStatusDate(statusDate);
                    this.document.SetTimescaleScroll(statusDate);

                    isEdited = true;

                    if (this._mppFile.ActiveViewData.ProgressLines != null)
                    {
                        this._mppFile.ActiveViewData.ProgressLines.ProgressLineDates = null;

                    }
                }

                // With the method on, the dialog always counts as edited. Empty text is refilled
                // from the custom field; other text is parsed and written back only when it
                // differs from the stored cost.
                if (DeadlineMaxCostTaskMethod)
                {
                    isEdited = true;
                    MPPCost myMaxCost = (MPPCost)MPPFields.GetTaskPropertyValue(this._mppFile.ProjectTaskStatusMethod.MaxCostCustomFieldId, this._mainTask);
                    var vl = maxCostField.placeHolderLabel.StringValue;
                    if (string.IsNullOrEmpty(vl)){
                        maxCostField.placeHolderLabel.StringValue = myMaxCost.Cost.ToString("C", fileCurrencyFormat);
                    }
                    else{
                        try{
                            // The currency symbol and surrounding spaces are stripped and the rest
                            // is parsed with the file's currency format. Only a currency symbol, a decimal point and
                            // thousands separators are allowed, so a leading minus sign or other stray text throws and
                            // lands in the alert below. For example, "$1,250.50" becomes 1250.50.
                            decimal newMaxCostValue = (decimal)double.Parse(vl.Replace(Currency, "").Trim(), NumberStyles.AllowCurrencySymbol | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands, fileCurrencyFormat);
                            if (newMaxCostValue != myMaxCost.Cost){
                                _mainTask.SetField(MaxCostCustomFieldId, (new MPPCost(_mppFile, newMaxCostValue)).Cost.ToString("C", fileCurrencyFormat));
                            }
							
                        }
                        catch (Exception){
                            NSAlert alert = new NSAlert {
                                AlertStyle = NSAlertStyle.Warning,
                                MessageText = MyDocument.GetRibbonText("kMaxcost_Parse_Alert_Mesage")
                            };
                            alert.RunModal();
                            isEdited = false;
                            return;
                        }
						
                    }
                }

                var oldDeadline = _mainTask.Deadline.Date;
                var oldDeadlineStr = _mainTask.Deadline.ToString();
                // Parsed as A or B or (C and D): the deadline is written when the picker date
                // differs, the text is empty, or the upper-cased text equals naString while the
                // stored deadline string does not.
                if (deadlineDate.DateValue.Date != oldDeadline || string.IsNullOrEmpty(deadlineDate.StringValue) || deadlineDate.StringValue.ToUpperInvariant() == naString && oldDeadlineStr != naString)
                {
                    _mainTask.SetField(Column.TASK_DEADLINE, deadlineDate.GetRightStringValue());
                    isEdited = true;
                }

                // A calendar change is logged in the user activity history with old and new names,
                // stored in the header, and followed by a full project recalculation.
                if (calendar.StringValue != this._mppFile.ProjectHeader.Calendar) {
                    this._mppFile.UserActivityHistory.AddChangeProjectCalendarActivity(this._mppFile.ProjectHeader.Calendar, calendar.StringValue);
                    this._mppFile.ProjectHeader.Calendar = calendar.StringValue;
                    this._mppFile.CalculateProject();
                    isEdited = true;
                }

                // The callback fires only when it is set and something changed here or in the
                // goals dialog; Close then triggers windowWillClose, which ends the modal session.
                if (OnOkButtonWasPressed != null)
                    if (isEdited || projectGoalsDialogOkButtonActivated)
                        OnOkButtonWasPressed();
                Close();
            };

            // The calendar list is filled from the file's calendars and then set to the header's
            // calendar, replacing the first-item selection made earlier.
            ProjectHeader projectHeader = this._mppFile.ProjectHeader;
            ((StrictComboBox)calendar).items = MPPFieldEditor.getStringValuesForEnumerableMPPType(_mppFile, MPPFieldType.MPXCalendar, 0);
			((StrictComboBox)calendar).StringValue = projectHeader.Calendar;
            calendar.BackgroundColor = NSColor.White;


            SetDateFields(startDate, projectHeader.StartDate);
            SetDateFields(finishDate, projectHeader.FinishDate);
            SetDateFields(currentDate, projectHeader.CurrentDate);
            SetDateFields(statusDate, projectHeader.StatusDate);
            SetDateFields(deadlineDate, _mainTask.Deadline.Date);
            // Must follow the reads of the method flag and currency format above, which it relies
            // on.
            SetMaxCostField();
            projectStatusField.Editable = false;
            projectStatusField.StringValue = _mainTask.Status.ToString();


            // English defaults; SetLanguage replaces them for other languages.
            this.priority.StringValue = projectHeader.Priority.ToString();
            if (projectHeader.StartSoon){
                this.scheduleFrom.StringValue = "Project Start Date";
                this.labelTasks.StringValue = "All tasks begin as soon as posibble.";
            } else{
                this.scheduleFrom.StringValue = "Project Finish Date";
                this.labelTasks.StringValue = "All tasks begin as late as posibble.";
            }
            // SetLanguage, called next, sets the title again from the localized prefix.
            this.Window.Title = "Project Information " + projectHeader.ProjectTab;
            SetLanguage();
            // Controls stay editable only if the constructor allowed it and the file has no
            // restrictions.
            this.Editable = _editable && !_mppFile.RestrictionManager.AreAnyRestriction;
        }

        /// <summary>
        /// Re-reads max cost and deadline from the main task after the goals dialog; nothing
        /// changes while the method is off.
        /// </summary>
        private void UpdateProjectDeadlineAndMaxCostIfNeed()
        {
            if (DeadlineMaxCostTaskMethod)
            {
                maxCostFieldText.StringValue = ((MPPCost)MPPFields.GetTaskPropertyValue(MaxCostCustomFieldId, _mainTask)).Cost.ToString("C", fileCurrencyFormat);
                deadlineDate.SetText(_mainTask.Deadline.ToString(_mppFile.OptionsViewDate.Default));
            }
        }

        /// <summary>
        /// On Update, turns the method on, takes the file's max cost field ID, marks the document
        /// changed and refreshes the screen; callers check DeadlineMaxCostTaskMethod afterwards to
        /// see if it happened.
        /// </summary>
        public void ShowUpdateTaskStatusMethodDialog()
        {
           new UpdateTaskMethodDialog(_mppFile, document)
            {
                UpdateButtonWasPressed = () =>
                {
                    DeadlineMaxCostTaskMethod = true;
                    this.MaxCostCustomFieldId = _mppFile.ProjectTaskStatusMethod.MaxCostCustomFieldId;
                    this.document.ChangesWereMade = true;
                    this.document.RefreshScreen(false);
                }
            }.ShowDialog();
        }

        /// <summary>
        /// Clicking the window background moves focus to the content view, which ends editing in
        /// any field.
        /// </summary>
        public override void MouseDown(NSEvent theEvent){
            base.MouseDown(theEvent);
            Window.MakeFirstResponder(Window.ContentView);
        }

        /// <summary>
        /// Returns without showing anything if the document denies this function. RunModalForWindow
        /// blocks until StopModal, after which the window is hidden.
        /// </summary>
        public void showDialog(){
            if (!document.CheckRightsForFunc((ToggleableFunctionalities.projectInfoWindow)))
                return;
			
            Window.Center();
            NSApplication.SharedApplication.RunModalForWindow(Window);
            Window.OrderOut(this);
        }

        /// <summary>
        /// Ends the modal session started in showDialog when the window closes.
        /// </summary>
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification){
            NSApplication.SharedApplication.StopModal();
        }

        /// <summary>
        /// Outlets below are connected from the nib and are null until it loads.
        /// </summary>
        [Outlet]
        StrictComboBox calendar { get; set; }

        [Outlet]
        AppKit.NSTextField calendarLabel { get; set; }

        [Outlet]
        Velvario.ProjectMac.MPPFieldEditor currentDate { get; set; }

        [Outlet]
        AppKit.NSTextField currentDateLabel { get; set; }

        [Outlet]
        Velvario.ProjectMac.MPPFieldEditor deadlineDate { get; set; }

        [Outlet]
        AppKit.NSTextField deadlineLabel { get; set; }

        [Outlet]
        AppKit.NSButton filePropertiesButton { get; set; }

        [Outlet]
        Velvario.ProjectMac.MPPFieldEditor finishDate { get; set; }

        [Outlet]
        AppKit.NSTextField finishDateLabel { get; set; }

        [Outlet]
        AppKit.NSButton helpBtn { get; set; }

        [Outlet]
        AppKit.NSTextField labelTasks { get; set; }

        /// <summary>
        /// Designer field hidden by SetMaxCostField; only its placeHolderLabel, the code-made text
        /// field, is read afterwards.
        /// </summary>
        [Outlet]
        Velvario.ProjectMac.MPPFieldEditor maxCostField { get; set; }

        [Outlet]
        AppKit.NSTextField maxcostLabel { get; set; }

        [Outlet]
        AppKit.NSButton okButton { get; set; }

        [Outlet]
        AppKit.NSTextField priority { get; set; }

        [Outlet]
        AppKit.NSTextField priorityLabel { get; set; }

        [Outlet]
        AppKit.NSButton projectGoalsButton { get; set; }

        [Outlet]
        AppKit.NSTextField projectStatusField { get; set; }

        [Outlet]
        AppKit.NSTextField projectStatusLabel { get; set; }

        [Outlet]
        AppKit.NSTextField protectWarningLabel { get; set; }

        [Outlet]
        AppKit.NSTextField scheduleFrom { get; set; }

        [Outlet]
        AppKit.NSTextField scheduleFromLabel { get; set; }

        [Outlet]
        Velvario.ProjectMac.MPPFieldEditor startDate { get; set; }

        [Outlet]
        AppKit.NSTextField startDateLabel { get; set; }

        [Outlet]
        AppKit.NSButton statistics { get; set; }

        [Outlet]
        Velvario.ProjectMac.MPPFieldEditor statusDate { get; set; }

        [Outlet]
        AppKit.NSTextField statusDateLabel { get; set; }

        /// <summary>
        /// Disposes each outlet and sets it to null, skipping any that are already null.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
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
            if (currentDate != null)
            {
                currentDate.Dispose();
                currentDate = null;
            }
            if (currentDateLabel != null)
            {
                currentDateLabel.Dispose();
                currentDateLabel = null;
            }
            if (deadlineDate != null)
            {
                deadlineDate.Dispose();
                deadlineDate = null;
            }
            if (deadlineLabel != null)
            {
                deadlineLabel.Dispose();
                deadlineLabel = null;
            }
            if (filePropertiesButton != null)
            {
                filePropertiesButton.Dispose();
                filePropertiesButton = null;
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
            if (helpBtn != null)
            {
                helpBtn.Dispose();
                helpBtn = null;
            }
            if (labelTasks != null)
            {
                labelTasks.Dispose();
                labelTasks = null;
            }
            if (maxCostField != null)
            {
                maxCostField.Dispose();
                maxCostField = null;
            }
            if (maxcostLabel != null)
            {
                maxcostLabel.Dispose();
                maxcostLabel = null;
            }
            if (okButton != null)
            {
                okButton.Dispose();
                okButton = null;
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
            if (projectGoalsButton != null)
            {
                projectGoalsButton.Dispose();
                projectGoalsButton = null;
            }
            if (projectStatusField != null)
            {
                projectStatusField.Dispose();
                projectStatusField = null;
            }
            if (projectStatusLabel != null)
            {
                projectStatusLabel.Dispose();
                projectStatusLabel = null;
            }
            if (protectWarningLabel != null)
            {
                protectWarningLabel.Dispose();
                protectWarningLabel = null;
            }
            if (scheduleFrom != null)
            {
                scheduleFrom.Dispose();
                scheduleFrom = null;
            }
            if (scheduleFromLabel != null)
            {
                scheduleFromLabel.Dispose();
                scheduleFromLabel = null;
            }
            if (startDate != null)
            {
                startDate.Dispose();
                startDate = null;
            }
            if (startDateLabel != null)
            {
                startDateLabel.Dispose();
                startDateLabel = null;
            }
            if (statistics != null)
            {
                statistics.Dispose();
                statistics = null;
            }
            if (statusDate != null)
            {
                statusDate.Dispose();
                statusDate = null;
            }
            if (statusDateLabel != null)
            {
                statusDateLabel.Dispose();
                statusDateLabel = null;
            }
        }
    }
}
