/*
 * Runs the macOS working-time dialog, which edits one calendar of an MPPFile at a time: its base
 * calendar, its exception date ranges and its work weeks, plus a month view that lists the hours
 * of a clicked day. AwakeFromNib fills the calendar combo box, chooses the project or resource
 * calendar and wires the buttons and both grids. Each grid edit changes the current calendar
 * object directly and then rebuilds the grid rows from it. The CurrentCalendar setter takes
 * snapshots of exceptions, work weeks and base calendar, so closing without OK, or choosing Don't
 * save, puts them back. Switching or creating a calendar first checks for overlaps and offers to
 * save; OK checks, copies the edits into the file, may change the project calendar and
 * recalculates, while showDialog keeps the window in a modal session until WindowWillClose ends
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Foundation;
using AppKit;
using CoreGraphics;
using ObjCRuntime;
using Newtonsoft.Json;
using Velvario.CommonAppLogic;
using static Velvario.CommonAppLogic.GridViewModelPackage;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using ValdeTra.util;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.NSUtils;
using SolroTro.Funks;
using AlveTra;
using Global = AlveTra.Global;
using static ValdeTra.Mpp.MPXCalendarException;

namespace Velvario.ProjectMac
{
    public partial class ChangeWorkingTime : NSWindowController
    {
        MPPFile _mppFile;
        /// <summary>
        /// Holds the combo text of the project calendar entry, the name plus the localized
        /// project-calendar suffix; the Set as project calendar button stays disabled while the
        /// selected entry equals it.
        /// </summary>
        string _selectedValue = "";
        private bool _isShownFromOptions;
        private bool _isForResource;
        /// <summary>
        /// Snapshots taken by the CurrentCalendar setter; RestoreExceptionsAndRecalculate writes
        /// them back when the window closes without OK or the user picks Don't save.
        /// </summary>
        SortedList _originalExceptions = new SortedList();
        SortedList _originalWorkWeeks = new SortedList();
        MyDocument document;
        /// <summary>
        /// _currentProjectCalendar is the calendar that OK will write into the project header, so
        /// it can differ from the file's project calendar until then; _currentCalendar is the
        /// calendar being edited.
        /// </summary>
        MPXCalendar _currentProjectCalendar, _currentCalendar;
        /// <summary>
        /// Base calendar at the time of selection, restored together with the snapshots;
        /// UpdateBaseCalendarInfo sets it to null while the current calendar is itself a base
        /// calendar.
        /// </summary>
        MPXCalendar _originalBaseCalendar;
        /// <summary>
        /// Combo index recorded when the current calendar is set; the selection handler jumps back
        /// to it when a switch is refused.
        /// </summary>
        int _selectedIndexInComboBox;
        /// <summary>
        /// _changesUnsaved gates the overlap checks and the save prompt before a switch and on OK;
        /// _shouldRecalculateProject marks that the file needs a recalculation, done on OK or
        /// during rollback on close.
        /// </summary>
        bool _changesUnsaved, _shouldRecalculateProject;
        /// <summary>
        /// Only the OK handler clears this, so WindowWillClose keeps the edits after OK and rolls
        /// them back on every other close.
        /// </summary>
        bool RestoreExceptions = true;
        /// <summary>
        /// Holds the English tab name, "Exceptions" or "Work Weeks", whatever the UI language; the
        /// buttons and the key handler branch on it.
        /// </summary>
        string currentTab;
        /// <summary>
        /// Cell package of the first selected cell on the current tab; its mppItem is an exception,
        /// a work week, or the calendar itself for the default work-week row.
        /// </summary>
        GridCellViewModelPackage _currentCellPackage;
        /// <summary>
        /// Raised after a recalculation or a project calendar change so the owner can redraw.
        /// </summary>
        public Action ToRefreshScreen;
        /// <summary>
        /// One-shot flag set just before a programmatic SelectItem, so the SelectionChanged handler
        /// swallows the event that this revert raises.
        /// </summary>
        private bool ToNotSelectionChanged = false;
        private string _isNonworking;
        private string _workingTimesFor;
        private string _to;
        private string _exceptionsConflictMessage;
        private string _workWeeksConflictMessage;
        private string _confirmSaveMessage;
        private string _projectCalendarLabel;

        public ChangeWorkingTime() : base("ChangeWorkingTime")
        {
        }

        public ChangeWorkingTime(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ChangeWorkingTime(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Without a calendar argument the project calendar is looked up later in AwakeFromNib.
        /// With isForResource the passed calendar becomes the edited one while the project calendar
        /// still comes from the file, and the combo then selects the resource calendar.
        /// </summary>
        public ChangeWorkingTime(MPPFile mppFile, MyDocument document, bool isShownFromOptions = false, MPXCalendar calendar = null, bool isForResource = false) : base("ChangeWorkingTime")
        {
            _mppFile = mppFile;
            _isShownFromOptions = isShownFromOptions;
            _isForResource = isForResource;
            this.document = document;
            if (calendar != null && !isForResource)
            {
                _currentProjectCalendar = calendar;
            }
            else if (isForResource)
            {
                _currentCalendar = calendar;
            }
        }

        void Initialize()
        {
        }

        #region Helper Methods

        /// <summary>
        /// Assigning through this setter, not the field, is what retakes the rollback snapshots and
        /// the revert index; code that writes _currentCalendar directly keeps the previous
        /// snapshots.
        /// </summary>
        public MPXCalendar CurrentCalendar
        {
            get { return _currentCalendar; }
            set
            {
                _currentCalendar = value;
                _originalBaseCalendar = CurrentCalendar.BaseCalendar;
                _originalExceptions = CurrentCalendar.CloneExceptions();
                _originalWorkWeeks = CurrentCalendar.CloneWorkWeeks();
                // The index is found from the combo's current text, so callers set that text or
                // selection before assigning the calendar.
                _selectedIndexInComboBox = calendarComboBox.items.IndexOf(calendarComboBox.StringValue);
                calendarView.CurrentCaledar = CurrentCalendar;
            }
        }

        /// <summary>
        /// Lists every base calendar and every non-base calendar not owned by a work resource. The
        /// selection handler in AwakeFromNib skips the same calendars to map a combo index back to
        /// _mppFile.Calendars, so both filters must stay identical. The project calendar entry gets
        /// the localized suffix, and the base-calendar combo lists only base calendars.
        /// </summary>
        private void RefreshCalendarList()
        {
            var calendarStrings = new List<string>();
            _mppFile.Calendars.ForEach(calendar =>
            {
                var _calendar = calendar as MPXCalendar;
                if (!_calendar.IsBaseCalendar)
                {
                    var resurce = _mppFile.getResourceByUniqueID(_calendar.ResourceID);
                    // Returning from the ForEach lambda skips only this calendar, not the rest of
                    // the loop.
                    if (resurce != null && resurce.Type.ResourceType == MPPResourceTypeEnum.WORK) return;
                }
                calendarStrings.Add(_calendar.Name);
            });
            calendarComboBox.items = calendarStrings;
            // The project entry is found by its plain name before the suffix is added, so it must
            // be among the listed names.
            var currentProjectCalendarIndex = calendarStrings.IndexOf(_currentProjectCalendar.ToString());
            calendarStrings[currentProjectCalendarIndex] = calendarStrings[currentProjectCalendarIndex] + " (" + _projectCalendarLabel + ")";
            calendarComboBox.items = calendarStrings;
            var baseCalendarStrings = new List<string>();
            foreach (MPXCalendar cal in _mppFile.BaseCalendars)
            {
                baseCalendarStrings.Add(cal.Name);
            }
            baseCalendarComboBox.items = baseCalendarStrings;
            UpdateBaseCalendarInfo();
        }

        /// <summary>
        /// Shows either the label saying the calendar is a base calendar or the base-calendar
        /// picker set to its current base, and resets _originalBaseCalendar to match.
        /// </summary>
        private void UpdateBaseCalendarInfo()
        {
            if (_currentCalendar.IsBaseCalendar)
            {
                isBaseCalendarLabel.StringValue = string.Format(Global.app.Lang.ValueForKey("kCalendarIsBase"), _currentCalendar.Name);
                isBaseCalendarLabel.Hidden = false;
                baseCalendarLabel.Hidden = baseCalendarComboBox.Hidden = true;
                _originalBaseCalendar = null;
            }
            else
            {
                // The handler is detached around the programmatic SelectItem so that showing the
                // current base does not count as a user change and mark the calendar unsaved.
                baseCalendarComboBox.SelectionChanged -= BaseCalendarComboBoxSelectedValueChanged;
                baseCalendarComboBox.SelectItem(baseCalendarComboBox.items.IndexOf(_currentCalendar.BaseCalendarName));
                baseCalendarComboBox.SelectionChanged += BaseCalendarComboBoxSelectedValueChanged;
                isBaseCalendarLabel.Hidden = true;
                baseCalendarLabel.Hidden = baseCalendarComboBox.Hidden = false;
                _originalBaseCalendar = _currentCalendar.BaseCalendar;
            }
        }

        /// <summary>
        /// Runs when the user picks a base calendar; choosing the one already set changes nothing,
        /// otherwise both grids and the hours text are rebuilt because the day status depends on
        /// the base.
        /// </summary>
        private void BaseCalendarComboBoxSelectedValueChanged(object sender, EventArgs e)
        {
            var newBaseCalendar = _mppFile.getBaseCalendar(baseCalendarComboBox.items[(int)baseCalendarComboBox.SelectedIndex]);
            if (newBaseCalendar != _currentCalendar.BaseCalendar)
            {
                _currentCalendar.BaseCalendar = newBaseCalendar;
                _changesUnsaved = true;
                InitializeCellValuesForExceptions();
                InitializeCellValuesForWorkWeeks();
                RefreshDetailsAndDeleteButtons();
            }
        }

        /// <summary>
        /// The dialog gets a clone of the calendar. For a null work week, as from the default row,
        /// the clone it returns replaces the current calendar; the field is written directly, so
        /// the rollback snapshots stay those of the original. For an existing work week only the
        /// flag and the grid are refreshed.
        /// </summary>
        private void ShowWorkWeekDetailsWindow(MPXCalendarWorkWeek workWeek)
        {
            var backUpWorkWeek = workWeek?.Clone();
            var workWeekDetailsCont = new WorkWeekDetails(CurrentCalendar.Clone() as MPXCalendar, workWeek)
            {
                CalendarWasModified = (newCalendar) =>
                {
                    if (backUpWorkWeek == null)
                    {
                        _currentCalendar = newCalendar;
                        calendarView.CurrentCaledar = newCalendar;
                    }
                    _changesUnsaved = true;
                    InitializeCellValuesForWorkWeeks();
                }
            };
            workWeekDetailsCont.showDialog();
        }

        /// <summary>
        /// The dialog edits a clone, so Cancel there leaves the original untouched; on confirm the
        /// original is removed and the edited copy is inserted at its old index, keeping the row
        /// order.
        /// </summary>
        private void ShowExceptionDetailsWindow(MPXCalendarException exception)
        {
            var exceptionDetailsCont = new ExceptionDetails(exception.Clone())
            {
                ExceptionWasModified = (newException) =>
                {
                    int index = DeleteException(exception);
                    _currentCalendar.InsertCalendarException(newException, index);
                    _changesUnsaved = true;
                    InitializeCellValuesForExceptions();
                }
            };
            exceptionDetailsCont.showDialog();
        }

        /// <summary>
        /// Recalculates the file, notifies the owner, optionally redraws the main window, then
        /// clears the pending flag so that a later close does not recalculate again.
        /// </summary>
        private void RecalculateProject(bool forceRefresh = false)
        {
            _mppFile.CalculateProject();
            ToRefreshScreen?.Invoke();
            if (forceRefresh)
            {
                ForceRefresh();
            }
            _shouldRecalculateProject = false;
        }

        /// <summary>
        /// Redraws the main window for the global open file and does nothing when none is open. In
        /// HPPMode that file is recalculated again and the view switched to itself; otherwise the
        /// upper view is refilled from the file.
        /// </summary>
        private void ForceRefresh()
        {
            if (Global.app.mFile != null)
            {
                if (Global.HPPMode)
                {
                    Global.app.mFile.CalculateProject();
                    Global.app.activeView.ApplyOptions();
                    Global.app.upperView.RefreshScreen(true, false);
                    Global.app.SwitchToView(Global.app.upperView.View.Name);
                }
                else
                {
                    Global.app.activeView.ApplyOptions();
                    Global.app.upperView.Fill(Global.app.mFile, Global.app.upperView.View.Name);
                    Global.app.upperView.ActionsAfterActivated();
                }
            }
        }

        /// <summary>
        /// Maps a localized tab label to the English key kept in currentTab; any label other than
        /// the localized Exceptions text becomes "Work Weeks".
        /// </summary>
        private string GetEnglishVersion(string exception)
        {
            if (exception == AppDelegate.lang.ValueForKey("kExceptions"))
                return "Exceptions";
            else return "Work Weeks";
        }

        #endregion

        #region TabView

        /// <summary>
        /// Tab view delegate that reports the tab about to be selected and never blocks the switch.
        /// </summary>
        public class NsTabInfoDelegate : NSTabViewDelegate
        {
            public Action<NSTabViewItem> TabChanged;

            public override bool ShouldSelectTabViewItem(NSTabView tabView, NSTabViewItem item)
            {
                // Called before the switch completes, so the handler must use the item argument
                // and not the tab view's current selection.
                if (TabChanged != null)
                    TabChanged(item);
                return true;
            }
        }

        /// <summary>
        /// currentTab starts as Exceptions; each switch updates it and re-evaluates the Details and
        /// Delete buttons against the new tab's grid.
        /// </summary>
        private void SetupTab()
        {
            NsTabInfoDelegate d = new NsTabInfoDelegate();
            currentTab = "Exceptions";
            d.TabChanged = (item) =>
            {
                currentTab = GetEnglishVersion(item.Label);
                RefreshDetailsAndDeleteButtons();
            };
            tabView.Delegate = d;
        }

        #endregion

        #region Windows
        /// <summary>
        /// Compares every ordered pair of exceptions, n squared checks, with inclusive bounds: two
        /// ranges overlap when each starts on or before the other ends. Ranges that share only a
        /// boundary, one ending on the 5th and the next starting on the 5th, count as overlapping.
        /// The first conflicting pair returns false; a passing check also sets _changesUnsaved.
        /// </summary>
        private bool ValidateExceptions()
        {
            var exceptions = CurrentCalendar.Exceptions;
            foreach (var exception in exceptions)
            {
                foreach (var exception2 in exceptions)
                {
                    // Reference comparison skips only an exception paired with itself; two
                    // distinct objects with equal dates are still compared.
                    if (exception == exception2) continue;
                    if (DateTime.Compare(exception.FromDate, exception2.ToDate) <= 0
                       && DateTime.Compare(exception2.FromDate, exception.ToDate) <= 0
                       && exception.Units == exception2.Units)
                    {
                        // An overlap is rejected only for exceptions of the same Units whose Units
                        // is Daily, the plain date range. Overlapping exceptions of other
                        // recurrence types pass.
                        if (exception.Units == RecurrenceType.Daily ||
                            exception.Units == RecurrenceType.Daily)
                            return false;
                    }
                }
            }
            _changesUnsaved = true;
            return true;
        }

        /// <summary>
        /// Same inclusive pairwise test for work weeks, with no condition on type, so any two work
        /// weeks sharing a day conflict. The grid's default row does not come from WorkWeeks and
        /// takes no part.
        /// </summary>
        private bool ValidateWorkWeeks()
        {
            var workWeeks = CurrentCalendar.WorkWeeks;
            foreach (var workWeek in workWeeks)
            {
                foreach (var workWeek2 in workWeeks)
                {
                    if (workWeek == workWeek2) continue;
                    if (DateTime.Compare(workWeek.FromDate, workWeek2.ToDate) <= 0
                       && DateTime.Compare(workWeek2.FromDate, workWeek.ToDate) <= 0) return false;
                }
            }
            _changesUnsaved = true;
            return true;
        }

        /// <summary>
        /// Sheet whose buttons map by position: Save is First, Cancel Second, Don't save Third.
        /// Returns true when nothing is left unsaved, so Save and Don't save let the caller go on
        /// while Cancel stops it.
        /// </summary>
        private bool ContinueAfterAlertForSaveChanges()
        {
            var alert = new NSAlert
            {
                AlertStyle = NSAlertStyle.Informational,
                MessageText = string.Format(_confirmSaveMessage, CurrentCalendar.Name),
                InformativeText = "Your changes will be lost if you don’t save them.",
            };
            alert.AddButton("Save");
            alert.AddButton("Cancel");
            alert.AddButton("Don't save");
            // RunSheetModal blocks until a button is pressed.
            var result = (int)alert.RunSheetModal(Window);
            if (result == (int)NSAlertButtonReturn.First)
            {
                // Save puts the edited calendar object itself into the file's list at the slot of
                // the entry with the same UniqueID, and for a base calendar also into
                // BaseCalendars, then marks a recalculation as due.
                var index = _mppFile.Calendars.IndexOf(_mppFile.getCalendarByUniqueID(CurrentCalendar.UniqueID));
                _mppFile.Calendars.RemoveAt(index);
                _mppFile.Calendars.Insert(index, CurrentCalendar);
                if (CurrentCalendar.IsBaseCalendar)
                {
                    index = _mppFile.BaseCalendars.IndexOf(_mppFile.getBaseCalendarByUniqueID(CurrentCalendar.UniqueID));
                    _mppFile.BaseCalendars.RemoveAt(index);
                    _mppFile.BaseCalendars.Insert(index, CurrentCalendar);
                }
                _changesUnsaved = false;
                _shouldRecalculateProject = true;
            }
            // Don't save discards the edits to exceptions, work weeks and the base calendar.
            // Cancel keeps the edits and leaves _changesUnsaved true.
            if (result == (int)NSAlertButtonReturn.Third)
            {
                // Rebuilding both grids after the restore shows the rolled-back values.
                RestoreExceptionsAndRecalculate();
                InitializeCellValuesForExceptions();
                InitializeCellValuesForWorkWeeks();
                _changesUnsaved = false;
            }
            return !_changesUnsaved;
        }

        /// <summary>
        /// Loads the legend swatch images from the bundle each time the window opens.
        /// </summary>
        private void SetupLegend()
        {
            workingImageView.Image = MacUtils.loadImageFromBundle("Images/ChangeWorkingTimeCalendar/whiteBox.png");
            nonworkingImageView.Image = MacUtils.loadImageFromBundle("Images/ChangeWorkingTimeCalendar/grayBox.png");
            editedWorkingHoursImageView.Image = MacUtils.loadImageFromBundle("Images/ChangeWorkingTimeCalendar/editedWorkingHours.png");
            exceptionDayImageView.Image = MacUtils.loadImageFromBundle("Images/ChangeWorkingTimeCalendar/exceptionDay.png");
            nonDefaultWorkWeekImage.Image = MacUtils.loadImageFromBundle("Images/ChangeWorkingTimeCalendar/newNonDefaultWorkWeek.png");
        }

        /// <summary>
        /// Window texts are replaced only when the language is not English, so the nib's English
        /// texts stay; the messages and labels stored in fields below are loaded for every
        /// language. _currentCalendar must be set first because its name is formatted here.
        /// </summary>
        private void SetLang()
        {
            if (AppDelegate.lang.ShortLanguage != "En")
            {
                forCalendarLabel.StringValue = AppDelegate.lang.ValueForKey("kChangeWorkingTime_ForCalendar");
                baseCalendarLabel.StringValue = AppDelegate.lang.ValueForKey("kBaseCalendar");
                setAsProjectCalendarButton.Title = AppDelegate.lang.ValueForKey("kChangeWorkingTime_SetAsProjectCalendar");
                newCalendarButton.Title = AppDelegate.lang.ValueForKey("kChangeWorkingTime_CreateNewCalendar");
                legendLabel.StringValue = AppDelegate.lang.ValueForKey("kFRMPageSetup_Legend") + ":";
                exceptionDayLabel.StringValue = AppDelegate.lang.ValueForKey("kChangeWorkingTime_ExceptionDay");
                nonDefaultWorkWeekLabel.StringValue = AppDelegate.lang.ValueForKey("kNonDefaultWorkWeek");
                onThisCalendarLabel.StringValue = AppDelegate.lang.ValueForKey("kChangeWorkingTime_OnThisCalendar");
                editedWorkingHoursLabel.StringValue = AppDelegate.lang.ValueForKey("kChangeWorkingTime_EditedWorkingHours");
                nonworkingLabel.StringValue = AppDelegate.lang.ValueForKey("kNonworking");
                workingLabel.StringValue = AppDelegate.lang.ValueForKey("kWorking");
                clickOnADateLabel.StringValue = AppDelegate.lang.ValueForKey("kChangeWorkingTime_Description");
                cancelButton.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kCancel"));
                okButton.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kOK"));
                exceptionsTabView.Label = AppDelegate.lang.ValueForKey("kExceptions");
                workWeeksTabView.Label = AppDelegate.lang.ValueForKey("kWorkWeeks");
                detailsButton.Title = AppDelegate.lang.ValueForKey("kFRMPageSetup_View_Details") + "...";
                deleteButton.Title = AppDelegate.lang.ValueForKey("kDelete");
                optionsButton.Title = AppDelegate.lang.ValueForKey("kFile_Options");
                Window.Title = AppDelegate.lang.ValueForKey("kProject_ChangeWorkingTime");
                helpBtn.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kHelp"));
            }
            isBaseCalendarLabel.StringValue = string.Format(AppDelegate.lang.ValueForKey("kCalendarIsBase"), _currentCalendar.Name);
            _projectCalendarLabel = AppDelegate.lang.ValueForKey("kFRMCal_ProjCal");
            _exceptionsConflictMessage = AppDelegate.lang.ValueForKeyNewLine("kChangeWorkingTime_Conflicts");
            _workWeeksConflictMessage = Global.app.Lang.ValueForKeyNewLine("kChangeWorkingTime_ConflictsWorkWeeks");
            _confirmSaveMessage = AppDelegate.lang.ValueForKeyNewLine("kChangeWorkingTime_SaveCheck");
            _isNonworking = AppDelegate.lang.ValueForKey("kChangeWorkingTime_IsNonworking");
            _workingTimesFor = AppDelegate.lang.ValueForKey("kChangeWorkingTime_TimesFor");
            _to = AppDelegate.lang.ValueForKey("kChangeWorkingTime_To");
        }
        #endregion

        /// <summary>
        /// Order matters: the project and current calendars are resolved first because SetLang
        /// formats the current name, and RefreshCalendarList needs the project calendar and the
        /// label that SetLang loads. The combo is pointed at the right entry before the
        /// CurrentCalendar setter runs, so its recorded revert index matches.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            // The month view opens on the current month.
            calendarView.CurrentMonthDateTime = DateTime.Now;
            if (_currentProjectCalendar == null)
            {
                _currentProjectCalendar = _mppFile.GetProjectCalendar();
            }
            if (!_isForResource)
            {
                _currentCalendar = _currentProjectCalendar;
            }
            SetLang();

            RefreshCalendarList();
            calendarComboBox.StringValue = _currentProjectCalendar.Name + " (" + _projectCalendarLabel + ")";
            _selectedValue = _currentProjectCalendar.Name + " (" + _projectCalendarLabel + ")";
            calendarComboBox.SelectItem(calendarComboBox.items.IndexOf(calendarComboBox.StringValue));
            // For a resource the resource calendar replaces the project entry as the selection,
            // and _selectedValue becomes the resource calendar's plain name.
            if (_isForResource)
            {
                CurrentCalendar = _currentCalendar;
                calendarComboBox.StringValue = CurrentCalendar.Name;
                _selectedValue = CurrentCalendar.Name;
                calendarComboBox.SelectItem(calendarComboBox.items.IndexOf(calendarComboBox.StringValue));
            }
            else
            {
                CurrentCalendar = _currentProjectCalendar;
            }
            // Header and month grid share the file's week start day, which GetDateOfSelectedCell
            // also uses to turn a cell into a date.
            calendarView.WeekStartDay = _mppFile.ProjectHeader.WeekStartDay;
            calendarHeader.WeekStartDay = calendarView.WeekStartDay;
            calendarComboBox.BackgroundColor = NSColor.White;
            baseCalendarComboBox.BackgroundColor = NSColor.White;
            // Starts disabled; later enabled by a new calendar, or by selecting a base calendar
            // whose entry differs from _selectedValue.
            setAsProjectCalendarButton.Enabled = false;
            // Only changes the pending project calendar and relabels the list; the file's project
            // header changes on OK.
            setAsProjectCalendarButton.Activated += (sender, e) =>
            {
                _currentProjectCalendar = CurrentCalendar;
                RefreshCalendarList();
                calendarComboBox.StringValue = _currentProjectCalendar.Name + " (" + _projectCalendarLabel + ")";
                _selectedValue = _currentProjectCalendar.Name + " (" + _projectCalendarLabel + ")";
                _shouldRecalculateProject = true;
                setAsProjectCalendarButton.Enabled = false;
                if (ToRefreshScreen != null)
                {
                    ToRefreshScreen();
                }
            };
            // Switching calendars: pending edits must pass both overlap checks, otherwise an alert
            // shows and the selection reverts; then the save prompt can still refuse the switch.
            calendarComboBox.SelectionChanged += (sender, e) =>
            {
                if (ToNotSelectionChanged)
                {
                    ToNotSelectionChanged = false;
                    return;
                }
                bool calendarChanged = true;
                if (_changesUnsaved)
                {
                    // Exceptions are checked before work weeks, so only the first kind of conflict
                    // is reported.
                    if (!ValidateExceptions())
                    {
                        var alert = new NSAlert() { MessageText = _exceptionsConflictMessage };
                        alert.RunSheetModal(Window);
                        ToNotSelectionChanged = true;
                        calendarComboBox.SelectItem(_selectedIndexInComboBox);
                        return;
                    }
                    else if (!ValidateWorkWeeks())
                    {
                        var alert = new NSAlert() { MessageText = _workWeeksConflictMessage };
                        alert.RunSheetModal(Window);
                        ToNotSelectionChanged = true;
                        calendarComboBox.SelectItem(_selectedIndexInComboBox);
                        return;
                    }
                    else
                    {
                        if (!ContinueAfterAlertForSaveChanges())
                        {
                            calendarChanged = false;
                        }
                    }
                }
                if (calendarChanged)
                {
                    // Maps the combo index back to _mppFile.Calendars by counting the
                    // work-resource calendars that RefreshCalendarList left out. Example:
                    // calendars A, R (work resource), B with B selected at index 1: A gives 0-0=0,
                    // R gives 1-1=0, B gives 2-1=1 and matches. A skipped calendar yields the same
                    // value as the shown calendar before it, which was tested first.
                    var count = 0;
                    var index = -1;
                    foreach (MPXCalendar calendar in _mppFile.Calendars)
                    {
                        if (!calendar.IsBaseCalendar)
                        {
                            var resource = _mppFile.getResourceByUniqueID(calendar.ResourceID);
                            if (resource != null && resource.Type.ResourceType == MPPResourceTypeEnum.WORK) count++;
                        }
                        if (calendarComboBox.SelectedIndex == ++index - count)
                        {
                            // Going through the setter retakes the snapshots for the newly
                            // selected calendar.
                            CurrentCalendar = _mppFile.Calendars[index] as MPXCalendar;
                            break;
                        }
                    }
                    UpdateBaseCalendarInfo();
                    InitializeCellValuesForExceptions();
                    InitializeCellValuesForWorkWeeks();
                    RefreshDetailsAndDeleteButtons();
                }
                else
                {
                    // Refused switch: the selection goes back with the event suppressed, and the
                    // base calendar choice is undone while other pending edits stay.
                    ToNotSelectionChanged = true;
                    calendarComboBox.SelectItem(_selectedIndexInComboBox);
                    _currentCalendar.BaseCalendar = _originalBaseCalendar;
                    UpdateBaseCalendarInfo();
                }
                UpdateBaseCalendarInfo();
                // Enabled only when the selected entry is not the project entry and the current
                // calendar is a base calendar.
                setAsProjectCalendarButton.Enabled = calendarComboBox.items[(int)calendarComboBox.SelectedIndex] != _selectedValue && _currentCalendar.IsBaseCalendar;
            };
            // Same guards as switching calendars, but there is no combo selection to revert when a
            // check fails.
            newCalendarButton.Activated += (sender, e) =>
            {
                bool calendarChanged = true;
                if (_changesUnsaved)
                {
                    if (!ValidateExceptions())
                    {
                        var alert = new NSAlert() { MessageText = _exceptionsConflictMessage };
                        alert.RunSheetModal(Window);
                        return;
                    }
                    else if (!ValidateWorkWeeks())
                    {
                        var alert = new NSAlert() { MessageText = _workWeeksConflictMessage };
                        alert.RunSheetModal(Window);
                        return;
                    }
                    else
                    {
                        if (!ContinueAfterAlertForSaveChanges())
                        {
                            calendarChanged = false;
                        }
                    }
                }
                if (calendarChanged)
                {
                    CreateNewCalendar c = new CreateNewCalendar(_mppFile);
                    // The new calendar becomes current through the setter so its snapshots are
                    // taken; the button is enabled because the new calendar is not the project
                    // calendar.
                    c.CalendarWasAdded += calendar =>
                    {
                        RefreshCalendarList();
                        setAsProjectCalendarButton.Enabled = true;
                        CurrentCalendar = calendar;
                        UpdateBaseCalendarInfo();
                        _selectedIndexInComboBox = calendarComboBox.items.IndexOf(CurrentCalendar.Name);
                        calendarComboBox.StringValue = CurrentCalendar.Name;
                        InitializeCellValuesForExceptions();
                        InitializeCellValuesForWorkWeeks();
                    };
                    c.showDialog();
                }
            };
            // Opens the detail dialog for the selected row's item. On the Work Weeks tab the
            // default row's item is the calendar, so the cast yields null and the dialog is opened
            // with null.
            detailsButton.Activated += (sender, e) =>
            {
                if (currentTab == "Exceptions")
                {
                    var exception = _currentCellPackage.mppItem as MPXCalendarException;
                    if (exception != null)
                        ShowExceptionDetailsWindow(exception);
                }
                else
                {
                    var workWeek = _currentCellPackage.mppItem as MPXCalendarWorkWeek;
                    ShowWorkWeekDetailsWindow(workWeek);
                }
            };
            // Removes the selected item from the current calendar and rebuilds that grid; a
            // selection whose item is not of the tab's type, such as the default work-week row, is
            // ignored.
            deleteButton.Activated += (sender, e) =>
            {
                if (currentTab == "Exceptions")
                {
                    var exception = _currentCellPackage.mppItem as MPXCalendarException;
                    if (exception == null) return;
                    DeleteException(exception);
                    InitializeCellValuesForExceptions();
                    _changesUnsaved = true;
                }
                else
                {
                    var workWeek = _currentCellPackage.mppItem as MPXCalendarWorkWeek;
                    if (workWeek == null) return;
                    DeleteWorkWeek(workWeek);
                    InitializeCellValuesForWorkWeeks();
                    _changesUnsaved = true;
                }
            };
            // Hidden when this window was itself opened from the options dialog.
            if (_isShownFromOptions)
            {
                optionsButton.Hidden = true;
            }
            optionsButton.Activated += (object sender, EventArgs e) =>
            {
                document.ShowOptionsDialog(true);
            };
            helpBtn.Activated += (object sender, EventArgs e) =>
            {
                MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(70));
            };
            SetupExceptionGrid();
            SetupWorkWeeksGrid();
            SetupTab();
            SetupLegend();
            // Cancel closes without clearing RestoreExceptions, so WindowWillClose rolls the edits
            // back.
            cancelButton.Activated += (sender, e) =>
            {
                Close();
            };
            okButton.Activated += (sender, e) =>
            {
                // Making the content view first responder ends any cell edit still in progress, so
                // its editingEnded runs before the checks below.
                Window.MakeFirstResponder(Window.ContentView);
                // Unsaved edits must pass both overlap checks before they are copied into the
                // file.
                if (_changesUnsaved && CurrentCalendar != null)
                {
                    if (!ValidateExceptions())
                    {
                        var alert = new NSAlert() { MessageText = _exceptionsConflictMessage };
                        alert.RunSheetModal(Window);
                        return;
                    }
                    else if (!ValidateWorkWeeks())
                    {
                        var alert = new NSAlert() { MessageText = _workWeeksConflictMessage };
                        alert.RunSheetModal(Window);
                        return;
                    }
                    SetCalendar();
                    _changesUnsaved = false;
                    _shouldRecalculateProject = true;
                }
                var recalculateAfterFieldsAreUpdated = false;
                // The project calendar is compared by name; a change is logged in the activity
                // history and written to the header, and the main window is fully refreshed after
                // the recalculation.
                if (_mppFile.GetProjectCalendar().Name != _currentProjectCalendar.Name)
                {
                    _mppFile.UserActivityHistory.AddChangeProjectCalendarActivity(_mppFile.GetProjectCalendar().Name, _currentProjectCalendar.Name);
                    _mppFile.ProjectHeader.Calendar = _currentProjectCalendar.Name;
                    _shouldRecalculateProject = true;
                    recalculateAfterFieldsAreUpdated = true;
                }
                // Must come before Close, because WindowWillClose runs during Close and would
                // otherwise roll the edits back.
                RestoreExceptions = false;
                Close();
                // The recalculation runs only after the window has closed.
                if (_shouldRecalculateProject)
                {
                    document.ChangesWereMade = true;
                    RecalculateProject(recalculateAfterFieldsAreUpdated);
                }
            };
            // Clicking a day refreshes the hours text and the month header.
            calendarView.SelectedCellChanged = (cell) =>
            {
                RefreshWorkingTimes();
                SetMonthHeader();
            };
            SetMonthHeader();
            // Month navigation redraws the whole view; the selected cell keeps its row and column,
            // so the hours text now refers to the day at that position in the new month.
            previousMonth.Activated += (sender, e) =>
            {
                calendarView.CurrentMonthDateTime = calendarView.CurrentMonthDateTime.AddMonths(-1);
                SetMonthHeader();
                calendarView.SetNeedsDisplayInRect(new CGRect(0, 0, calendarView.Frame.Width, calendarView.Frame.Height));
                RefreshWorkingTimes();
            };
            nextMonth.Activated += (sender, e) =>
            {
                calendarView.CurrentMonthDateTime = calendarView.CurrentMonthDateTime.AddMonths(1);
                SetMonthHeader();
                calendarView.SetNeedsDisplayInRect(new CGRect(0, 0, calendarView.Frame.Width, calendarView.Frame.Height));
                RefreshWorkingTimes();
            };
        }

        /// <summary>
        /// The year comes from the current culture's calendar, so a culture with a non-Gregorian
        /// calendar shows its own year number; if that fails, the Gregorian year stays. An empty
        /// month name falls back to the invariant culture's names, indexed by month minus one.
        /// </summary>
        private void SetMonthHeader()
        {
            var currentCulture = System.Globalization.CultureInfo.CurrentCulture;
            var calendar = currentCulture.Calendar;
            var year = calendarView.CurrentMonthDateTime.Year.ToString();
            try
            {
                year = calendar.GetYear(calendarView.CurrentMonthDateTime).ToString();
            }
            catch (Exception e)
            {

            }
            var monthName = calendarView.CurrentMonthDateTime.ToString("MMMM");
            if (string.IsNullOrEmpty(monthName))
            {
                try
                {
                    monthName = System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat.MonthNames[calendarView.CurrentMonthDateTime.Month - 1];
                }
                catch (Exception e)
                { }
            }
            monthHeader.StringValue = monthName + " " + year;
        }



        /// <summary>
        /// Copies the edited calendar into the file's calendar with the same UniqueID; for a
        /// resource calendar the resource's base-calendar field is updated when it differs.
        /// </summary>
        private void SetCalendar()
        {
            MPXCalendar calendar = _mppFile.getCalendarByUniqueID(CurrentCalendar.UniqueID);
            calendar.CloneFromCalendar(_currentCalendar);
            if (!calendar.IsBaseCalendar)
            {
                var resource = _mppFile.getResourceByUniqueID(calendar.ResourceID);
                if (resource != null && resource.BaseCalendar != calendar.BaseCalendarName)
                {
                    resource.SetField(Column.RESOURCE_BASE_CALENDAR, calendar.BaseCalendarName);
                }
            }

        }

        #region WorkWeek

        /// <summary>
        /// Builds three columns: name, start and finish. Widths come from the exceptions grid's
        /// scroll view minus 20, half for the name and a quarter for each date; a width of 420
        /// gives 400, so 200, 100 and 100. The header date values default to today at midnight and
        /// supply the date of a row added by typing a name with no day selected.
        /// </summary>
        private void SetupWorkWeeksGrid()
        {
            workWeeksGrid.CanEdit = true;
            workWeeksGrid.canReorderRowsByDraggingColumn = -1;
            workWeeksGrid.canResizeColumns = false;
            workWeeksGrid.canReorderColumns = false;
            workWeeksGrid.canSelectCells = true;
            workWeeksGrid.canSelectMultipleCells = false;
            workWeeksGrid.canSelectColumns = false;
            workWeeksGrid.canSelectMultipleCells = false;
            workWeeksGrid.parentFile = _mppFile;
            workWeeksGrid.headerContent = new List<GridCellViewModelPackage>();
            var headerNameCell = new GridCellViewModelPackage();
            headerNameCell.text = AppDelegate.lang.ValueForKey("kCalendar_Name");
            var StartColumn = new GridCellViewModelPackage();
            StartColumn.text = AppDelegate.lang.ValueForKey("kCalendar_Start");
            var FinishColumn = new GridCellViewModelPackage();
            FinishColumn.text = AppDelegate.lang.ValueForKey("kCalendar_Finish");

            StartColumn.mppData = new MPPDate(_mppFile, new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day));
            FinishColumn.mppData = new MPPDate(_mppFile, new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day));
            StartColumn.dateFormat = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            FinishColumn.dateFormat = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            StartColumn.datePickerShowsClock = false;
            FinishColumn.datePickerShowsClock = false;

            var columnWidth = (exceptionsGrid.EnclosingScrollView.Frame.Width - 20);
            headerNameCell.width = (int)(columnWidth / 2);
            StartColumn.width = (int)(columnWidth / 4);
            FinishColumn.width = (int)(columnWidth / 4);
            workWeeksGrid.RowHeight = 24;
            workWeeksGrid.headerContent.Add(headerNameCell);
            workWeeksGrid.headerContent.Add(StartColumn);
            workWeeksGrid.headerContent.Add(FinishColumn);
            workWeeksGrid.headerHeight = 22;
            workWeeksGrid.headerContent.ForEach((header) =>
            {
                header.textAlignment = 1;
                header.isEditable = true;
            });

            headerNameCell.dataType = MPPFieldType.STRING;
            headerNameCell.mppData = "[Unnamed]";
            StartColumn.dataType = MPPFieldType.MPPDate;
            FinishColumn.dataType = MPPFieldType.MPPDate;
            workWeeksGrid.CanDelete = false;
            // Selecting a work week moves the month view to its start date.
            workWeeksGrid.selectionChanged = () =>
            {
                RefreshDetailsAndDeleteButtons();
                if (_currentCellPackage != null)
                {
                    var workWeek = _currentCellPackage.mppItem as MPXCalendarWorkWeek;
                    if (workWeek != null)
                        MoveCalendarToDate(workWeek.FromDate);
                }
            };
            // A row past the content, or one without an item, is the blank entry row, so any edit
            // there creates a new work week through addCalendarWorkWeek(-1).
            workWeeksGrid.editingEnded = (row, column, newValue) =>
            {
                if (column == 0)
                {
                    if (row >= workWeeksGrid.gridContent.Count || workWeeksGrid.gridContent[row][0].mppItem == null)
                    {
                        var workWeek = CurrentCalendar.addCalendarWorkWeek(-1);
                        workWeek.Name = newValue;
                        // A work week created from its name covers one day: the day selected in
                        // the month view, or else today from the Start header.
                        var date = GetDateOfSelectedCell();
                        if (date != null)
                        {
                            workWeek.FromDate = workWeek.ToDate = (DateTime)new MPPDate(_mppFile, date.Value);
                        }
                        else
                        {
                            workWeek.FromDate = workWeek.ToDate = (StartColumn.mppData as MPPDate).Date;
                        }
                    }
                    else
                    {
                        (workWeeksGrid.gridContent[row][0].mppItem as MPXCalendarWorkWeek).Name = newValue;
                    }
                }
                else if (column == 1)
                {
                    // Text that does not parse becomes DateTime.MinValue and is stored as the
                    // date.
                    var newFromDate = ParseEnteredDate(newValue);
                    if (row >= workWeeksGrid.gridContent.Count || workWeeksGrid.gridContent[row][0].mppItem == null)
                    {
                        var workWeek = CurrentCalendar.addCalendarWorkWeek(-1);
                        workWeek.FromDate = workWeek.ToDate = newFromDate;
                    }
                    else
                    {
                        var workWeek = workWeeksGrid.gridContent[row][0].mppItem as MPXCalendarWorkWeek;
                        workWeek.FromDate = newFromDate;
                        // Keeps From no later than To by moving the other end: with To on the
                        // 10th, moving From to the 12th sets both to the 12th.
                        if (workWeek.FromDate > workWeek.ToDate)
                        {
                            workWeek.ToDate = workWeek.FromDate;
                        }
                    }
                }
                else
                {
                    var newToDate = ParseEnteredDate(newValue);
                    if (row >= workWeeksGrid.gridContent.Count || workWeeksGrid.gridContent[row][0].mppItem == null)
                    {
                        var workWeek = CurrentCalendar.addCalendarWorkWeek(-1);
                        workWeek.FromDate = workWeek.ToDate = newToDate;
                    }
                    else
                    {
                        var workWeek = workWeeksGrid.gridContent[row][0].mppItem as MPXCalendarWorkWeek;
                        workWeek.ToDate = newToDate;
                        if (workWeek.ToDate < workWeek.FromDate)
                        {
                            workWeek.FromDate = workWeek.ToDate;
                        }
                    }
                }
                // The grid is rebuilt from the calendar after every edit, so the rows show the
                // stored values.
                _changesUnsaved = true;
                InitializeCellValuesForWorkWeeks();
            };
            InitializeCellValuesForWorkWeeks();
        }

        /// <summary>
        /// Takes the first selected cell, ignoring a selection on the blank row past the content,
        /// and enables Details and Delete when it maps to a cell. On the Work Weeks tab Delete also
        /// needs a row above 0, since row 0 is the default week.
        /// </summary>
        private void RefreshDetailsAndDeleteButtons(EditableGrid grid)
        {
            var lastCellSelected = (grid.selectionMatrix?.GetSelectedCells())?.FirstOrDefault();
            if (lastCellSelected != null && lastCellSelected.row < grid.gridContent.Count)
            {
                _currentCellPackage = grid.gridContent[lastCellSelected.row][lastCellSelected.col];
            }
            else _currentCellPackage = null;
            detailsButton.Enabled = _currentCellPackage != null;
            deleteButton.Enabled = _currentCellPackage != null;
            if (lastCellSelected != null && currentTab != "Exceptions")
            {
                deleteButton.Enabled = lastCellSelected.row > 0 && _currentCellPackage != null;
            }
        }

        /// <summary>
        /// Dispatches to the grid of the current tab.
        /// </summary>
        private void RefreshDetailsAndDeleteButtons()
        {
            if (currentTab == "Exceptions")
            {
                RefreshDetailsAndDeleteButtons(exceptionsGrid);
            }
            else { RefreshDetailsAndDeleteButtons(workWeeksGrid); }
        }

        #endregion

        #region Exception
        /// <summary>
        /// Mirrors SetupWorkWeeksGrid column for column; here edits create or change exceptions
        /// instead of work weeks.
        /// </summary>
        private void SetupExceptionGrid()
        {
            exceptionsGrid.CanEdit = true;
            exceptionsGrid.canReorderRowsByDraggingColumn = -1;
            exceptionsGrid.canResizeColumns = false;
            exceptionsGrid.canReorderColumns = false;
            exceptionsGrid.canSelectCells = true;
            exceptionsGrid.canSelectMultipleCells = false;
            exceptionsGrid.canSelectColumns = false;
            exceptionsGrid.canSelectMultipleCells = false;
            exceptionsGrid.parentFile = _mppFile;
            exceptionsGrid.headerContent = new List<GridCellViewModelPackage>();
            var headerNameCell = new GridCellViewModelPackage();
            headerNameCell.text = AppDelegate.lang.ValueForKey("kCalendar_Name");
            var StartColumn = new GridCellViewModelPackage();
            StartColumn.text = AppDelegate.lang.ValueForKey("kCalendar_Start");
            var FinishColumn = new GridCellViewModelPackage();
            FinishColumn.text = AppDelegate.lang.ValueForKey("kCalendar_Finish");

            StartColumn.mppData = new MPPDate(_mppFile, new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day));
            FinishColumn.mppData = new MPPDate(_mppFile, new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day));
            StartColumn.dateFormat = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            FinishColumn.dateFormat = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            StartColumn.datePickerShowsClock = false;
            FinishColumn.datePickerShowsClock = false;

            var columnWidth = (exceptionsGrid.EnclosingScrollView.Frame.Width - 20);
            headerNameCell.width = (int)(columnWidth / 2);
            StartColumn.width = (int)(columnWidth / 4);
            FinishColumn.width = (int)(columnWidth / 4);
            exceptionsGrid.RowHeight = 24;
            exceptionsGrid.headerContent.Add(headerNameCell);
            exceptionsGrid.headerContent.Add(StartColumn);
            exceptionsGrid.headerContent.Add(FinishColumn);
            exceptionsGrid.headerHeight = 22;
            exceptionsGrid.headerContent.ForEach((header) =>
            {
                header.textAlignment = 1;
                header.isEditable = true;
            });
            headerNameCell.dataType = MPPFieldType.STRING;
            headerNameCell.mppData = "[Unnamed]";
            StartColumn.dataType = MPPFieldType.MPPDate;
            FinishColumn.dataType = MPPFieldType.MPPDate;
            exceptionsGrid.CanDelete = false;
            // Selecting an exception moves the month view to its start date.
            exceptionsGrid.selectionChanged = () =>
            {
                RefreshDetailsAndDeleteButtons();
                if (_currentCellPackage != null)
                {
                    var exception = _currentCellPackage.mppItem as MPXCalendarException;
                    if (exception != null)
                        MoveCalendarToDate(exception.FromDate);
                }
            };
            // The same blank-row rule applies: an edit on a row past the content, or one without
            // an item, adds an exception through addCalendarExceptionbefore setting its values.
            exceptionsGrid.editingEnded = (row, column, newValue) =>
            {
                if (column == 0)
                {
                    if (row >= exceptionsGrid.gridContent.Count || exceptionsGrid.gridContent[row][0].mppItem == null)
                    {
                        var exception = CurrentCalendar.addCalendarException(-1);
                        exception.Name = newValue;
                        var date = GetDateOfSelectedCell();
                        if (date != null)
                        {
                            exception.FromDate = exception.ToDate = (DateTime)new MPPDate(_mppFile, date.Value);
                        }
                        else
                        {
                            exception.FromDate = exception.ToDate = (StartColumn.mppData as MPPDate).Date;
                        }
                    }
                    else
                    {
                        (exceptionsGrid.gridContent[row][0].mppItem as MPXCalendarException).Name = newValue;
                    }
                }
                else if (column == 1)
                {
                    var newFromDate = ParseEnteredDate(newValue);
                    if (row >= exceptionsGrid.gridContent.Count || exceptionsGrid.gridContent[row][0].mppItem == null)
                    {
                        var exception = CurrentCalendar.addCalendarException(-1);
                        exception.FromDate = exception.ToDate = newFromDate;
                    }
                    else
                    {
                        var exception = exceptionsGrid.gridContent[row][0].mppItem as MPXCalendarException;
                        exception.FromDate = newFromDate;
                        // Moving the start past the finish drags the finish along, so a range
                        // never ends before it begins.
                        if (exception.FromDate > exception.ToDate)
                        {
                            exception.ToDate = exception.FromDate;
                        }
                    }
                }
                else
                {
                    var newToDate = ParseEnteredDate(newValue);
                    if (row >= exceptionsGrid.gridContent.Count || exceptionsGrid.gridContent[row][0].mppItem == null)
                    {
                        var exception = CurrentCalendar.addCalendarException(-1);
                        exception.FromDate = exception.ToDate = newToDate;
                    }
                    else
                    {
                        var exception = exceptionsGrid.gridContent[row][0].mppItem as MPXCalendarException;
                        exception.ToDate = newToDate;
                        if (exception.ToDate < exception.FromDate)
                        {
                            exception.FromDate = exception.ToDate;
                        }
                    }
                }
                _changesUnsaved = true;
                InitializeCellValuesForExceptions();
            };
            InitializeCellValuesForExceptions();
        }

        #endregion

        /// <summary>
        /// Shows the date's month and clears the day selection, so RefreshWorkingTimes finds no
        /// cell and leaves the hours text unchanged.
        /// </summary>
        private void MoveCalendarToDate(DateTime date)
        {
            calendarView.CurrentMonthDateTime = date;
            calendarView.SelectedCell = null;
            monthHeader.StringValue = calendarView.CurrentMonthDateTime.ToString("MMMM") + " " + calendarView.CurrentMonthDateTime.Year.ToString();
            calendarView.SetNeedsDisplayInRect(new CGRect(0, 0, calendarView.Frame.Width, calendarView.Frame.Height));
            RefreshWorkingTimes();
        }

        /// <summary>
        /// Returns the exception's former index so a replacement can be inserted there; returns -1
        /// and deletes nothing when it is not in the list.
        /// </summary>
        private int DeleteException(MPXCalendarException exception)
        {
            var index = CurrentCalendar.Exceptions.IndexOf(exception);
            if (index > -1)
            {
                _currentCalendar.DeleteCalendarException(exception);
            }
            return index;
        }

        /// <summary>
        /// Same contract as DeleteException, for work weeks.
        /// </summary>
        private int DeleteWorkWeek(MPXCalendarWorkWeek workWeek)
        {
            var index = CurrentCalendar.WorkWeeks.IndexOf(workWeek);
            if (index > -1)
            {
                _currentCalendar.DeleteCalendarWorkWeek(workWeek);
            }
            return index;
        }

        /// <summary>
        /// Parses with the current culture's short date pattern, the same pattern the grid's date
        /// cells use; invalid or empty text yields DateTime.MinValue instead of an exception.
        /// </summary>
        private DateTime ParseEnteredDate(string value)
        {
            var date = DateTime.MinValue;
            try
            {
                date = DateTime.ParseExact(value, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
            }
            return date;
        }

        /// <summary>
        /// Rebuilds the rows from scratch, one per exception, with three cells that all reference
        /// the exception, so a selection in any column finds the item. Then the month view is
        /// redrawn and the hours text refreshed.
        /// </summary>
        private void InitializeCellValuesForExceptions()
        {
            exceptionsGrid.gridContent = new List<List<GridCellViewModelPackage>>();
            foreach (var exception in CurrentCalendar.Exceptions)
            {
                var gridRows = new List<GridCellViewModelPackage>();
                for (int i = 0; i < 3; i++)
                {
                    var currentCell = new GridCellViewModelPackage();
                    currentCell.mppItem = exception;
                    currentCell.isEditable = true;
                    gridRows.Add(currentCell);
                    switch (i)
                    {
                        case 0:
                            currentCell.text = exception.Name;
                            currentCell.dataType = MPPFieldType.STRING;
                            break;
                        case 1:
                        case 2:
                            SetDateTimeCell(currentCell, i == 1 ? exception.FromDate : exception.ToDate);
                            break;
                    }
                }

                exceptionsGrid.gridContent.Add(gridRows);
            }
            exceptionsGrid.Populate();
            calendarView.SetNeedsDisplayInRect(new CGRect(0, 0, calendarView.Frame.Width, calendarView.Frame.Height));
            RefreshWorkingTimes();
        }

        /// <summary>
        /// The cell text uses the file's date display option, while the date picker and
        /// ParseEnteredDate use the culture's short date pattern.
        /// </summary>
        public void SetDateTimeCell(GridCellViewModelPackage currentCell, DateTime date)
        {
            currentCell.mppData = new MPPDate(_mppFile, date);
            currentCell.text = (currentCell.mppData as MPPDate).ToString(_mppFile.OptionsViewDate.Default);
            currentCell.dataType = MPPFieldType.MPPDate;
            currentCell.dateFormat = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            currentCell.datePickerShowsClock = false;
        }

        /// <summary>
        /// Row 0 is a read-only default-week row whose item is the calendar and whose date cells
        /// read not available; work weeks start at row 1, so each grid row index is one higher than
        /// its WorkWeeks index.
        /// </summary>
        private void InitializeCellValuesForWorkWeeks()
        {
            workWeeksGrid.gridContent = new List<List<GridCellViewModelPackage>>();

            var gridRows = new List<GridCellViewModelPackage>();
            gridRows.Add(new GridCellViewModelPackage { isEditable = false, text = "[" + AppDelegate.lang.ValueForKey("kDefault") + "]", mppItem = CurrentCalendar });
            gridRows.Add(new GridCellViewModelPackage { isEditable = false, dataType = MPPFieldType.MPPDate, text = AppDelegate.lang.ValueForKey("kDate_NotAvailable"), mppItem = CurrentCalendar });
            gridRows.Add(new GridCellViewModelPackage { isEditable = false, dataType = MPPFieldType.MPPDate, text = AppDelegate.lang.ValueForKey("kDate_NotAvailable"), mppItem = CurrentCalendar });
            workWeeksGrid.gridContent.Add(gridRows);

            foreach (var workWeek in CurrentCalendar.WorkWeeks)
            {
                var gridRows2 = new List<GridCellViewModelPackage>();
                for (int i = 0; i < 3; i++)
                {
                    var currentCell = new GridCellViewModelPackage();
                    currentCell.mppItem = workWeek;
                    currentCell.isEditable = true;
                    gridRows2.Add(currentCell);
                    switch (i)
                    {
                        case 0:
                            currentCell.text = workWeek.Name;
                            currentCell.dataType = MPPFieldType.STRING;
                            break;
                        case 1:
                        case 2:
                            SetDateTimeCell(currentCell, i == 1 ? workWeek.FromDate : workWeek.ToDate);
                            break;
                    }
                }

                workWeeksGrid.gridContent.Add(gridRows2);
            }
            workWeeksGrid.Populate();
            calendarView.SetNeedsDisplayInRect(new CGRect(0, 0, calendarView.Frame.Width, calendarView.Frame.Height));
            RefreshWorkingTimes();
        }

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            Window.MakeFirstResponder(Window.ContentView);
            NSWindowUtils.AdjustSizeIfNecessary(Window, contentScrollView);
            // Records the opening of the dialog under the class name.
            Tracking.Track_DialogOpened(GetType().Name);
        }

        /// <summary>
        /// The grid of the active tab sees the key first; only keys it does not handle reach the
        /// window.
        /// </summary>
        public override void KeyDown(NSEvent theEvent)
        {
            if (currentTab == "Exceptions")
            {
                if (exceptionsGrid.PerformKeyDown(theEvent))
                {
                    return;
                }
            }
            else if (currentTab == "Work Weeks")
            {
                if (workWeeksGrid.PerformKeyDown(theEvent))
                {
                    return;
                }
            }
            base.KeyDown(theEvent);
        }

        #region Dialog
        /// <summary>
        /// Modal session handle and loop flag; WindowWillClose clears the flag.
        /// </summary>
        nint session;
        bool running;
        
        /// <summary>
        /// Returns at once, showing nothing, when the document lacks the right for this function.
        /// Otherwise blocks in a modal session and pumps the run loop until WindowWillClose clears
        /// running and StopModal ends the session.
        /// </summary>
        public void showDialog()
        {
            if (!document.CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.changeWorkingTimeWindow)) return;

            running = true;
            session = NSApplication.SharedApplication.BeginModalSession(Window);
            // Starting at Continue makes the loop run at least once.
            int result = (int)NSModalResponse.Continue;
            while (running || result == (int)NSModalResponse.Continue)
            {
                result = (int)NSApplication.SharedApplication.RunModalSession(session);
                NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
            }
            NSApplication.SharedApplication.EndModalSession(session);
        }

        /// <summary>
        /// Runs on every close, OK included; rolls back unless OK cleared RestoreExceptions, then
        /// ends the modal loop.
        /// </summary>
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            if (RestoreExceptions)
            {
                RestoreExceptionsAndRecalculate();
            }
            running = false;
            NSApplication.SharedApplication.StopModal();
        }

        /// <summary>
        /// Acts only on the current calendar and clears the unsaved flag; it recalculates when a
        /// save or project calendar change is pending.
        /// </summary>
        private void RestoreExceptionsAndRecalculate()
        {
            CurrentCalendar.RestoreExceptions(_originalExceptions);
            CurrentCalendar.RestoreWorkWeeks(_originalWorkWeeks);
            CurrentCalendar.BaseCalendar = _originalBaseCalendar;
            _changesUnsaved = false;
            if (_shouldRecalculateProject)
            {
                RecalculateProject();
            }
        }
        #endregion

        #region Calendar View

        /// <summary>
        /// Turns the selected cell into a date: the 1st of the month is on row 0 at column
        /// ShiftedDayOfWeek, so day = 1 + row*7 + col - shift. With shift 2, row 1, col 4 gives the
        /// 10th; row 0, col 0 gives -1, which DateTime rejects with an ArgumentOutOfRangeException,
        /// caught as ArgumentException. Cells before the 1st or after the month's last day
        /// therefore return null.
        /// </summary>
        internal DateTime? GetDateOfSelectedCell()
        {
            if (calendarView.SelectedCell == null)
                return null;
            else
            {
                var newDate = new DateTime(calendarView.CurrentMonthDateTime.Year, calendarView.CurrentMonthDateTime.Month, 1);
                var shiftedDay = ShiftedDayOfWeek(newDate);
                try
                {
                    return new DateTime(calendarView.CurrentMonthDateTime.Year, calendarView.CurrentMonthDateTime.Month, 1 + calendarView.SelectedCell.row * 7 + calendarView.SelectedCell.col - shiftedDay);
                }
                catch (ArgumentException)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Column of a date in a week starting at WeekStartDay: a DayOfWeek of 3 with a
        /// WeekStartDay value of 1 gives (3 + 6) % 7 = 2.
        /// </summary>
        private int ShiftedDayOfWeek(DateTime date)
        {
            return ((int)date.DayOfWeek + (int)(7 - (int)calendarView.WeekStartDay)) % 7;
        }


        /// <summary>
        /// Fills the side text for the selected day; with no day selected it returns early and the
        /// previous text stays.
        /// </summary>
        private void RefreshWorkingTimes()
        {
            var WorkingTimes = new StringBuilder2();
            var date = GetDateOfSelectedCell();
            if (date == null)
            {
                return;
            }
            else
            {
                bool isNonworking = false;
                // The based-on line starts after two blank lines and is appended below the hours.
                var basedOnString = "\r\n\r\n" + Global.app.Lang.ValueForKey("kBasedOn") + "\r\n    \t";
                // BASECALENDAR, non-working exception and WORKWEEK statuses are shown as
                // non-working; bEXCEPTION, CALENDAR and any other status list the day's hours.
                // Each case names the source of the status in the based-on line.
                switch (_currentCalendar.GetWorkingStatus(date.Value))
                {
                    case MPXCalendar.WorkingStatus.BASECALENDAR:
                        basedOnString += String.Format(Global.app.Lang.ValueForKey("kDefaultWorkWeekOnCalendar"), _currentCalendar.Name);
                        isNonworking = true;
                        break;
                    case MPXCalendar.WorkingStatus.bEXCEPTION_NonWorking:
                        // When no exception is found the names come out null, and the calendar
                        // name falls back to the current calendar.
                        basedOnString += String.Format(Global.app.Lang.ValueForKey("kExceptionXOnCalendarY"), _currentCalendar.GetLastException(date.Value)?.Name, _currentCalendar.GetLastException(date.Value)?.ParentCalendar.Name ?? _currentCalendar.Name);
                        isNonworking = true;
                        break;
                    case MPXCalendar.WorkingStatus.WORKWEEK:
                        var workWeek = _currentCalendar.GetLastWorkWeekCalendar(date.Value);
                        basedOnString += String.Format(Global.app.Lang.ValueForKey("kNonDefaultWorkWeekOnCalendar"), workWeek.Name, workWeek.GetCalendarName());
                        isNonworking = true;
                        break;
                    case MPXCalendar.WorkingStatus.bEXCEPTION:
                        basedOnString += String.Format(Global.app.Lang.ValueForKey("kExceptionXOnCalendarY"), _currentCalendar.GetLastException(date.Value)?.Name, _currentCalendar.GetLastException(date.Value)?.ParentCalendar.Name ?? _currentCalendar.Name);
                        break;
                    case MPXCalendar.WorkingStatus.CALENDAR:
                        workWeek = _currentCalendar.GetLastWorkWeekCalendar(date.Value);
                        basedOnString += String.Format(Global.app.Lang.ValueForKey("kNonDefaultWorkWeekOnCalendar"), workWeek.Name, workWeek.GetCalendarName());
                        break;
                    default:
                        basedOnString += String.Format(Global.app.Lang.ValueForKey("kDefaultWorkWeekOnCalendar"), _currentCalendar.Name);
                        break;
                }
                workingTimes.StringValue = "";
                if (isNonworking)
                {
                    WorkingTimes += date.Value.ToLongDateString() + " " + _isNonworking + ".";
                }
                else
                {
                    // The first interval is always listed; the second and third only when their
                    // length is above zero.
                    var hours = _currentCalendar.getCalHours(date.Value);
                    WorkingTimes += _workingTimesFor + " " + date.Value.ToLongDateString() + ":";
                    WorkingTimes.AppendLine();
                    WorkingTimes.AppendLine();
                    WorkingTimes += "    \t• " + hours.FromTime1.ToShortTimeString() + " " + _to + " " + hours.ToTime1.ToShortTimeString();
                    if (hours.Interval2 > 0)
                    {
                        WorkingTimes.AppendLine();
                        WorkingTimes += "    \t• " + hours.FromTime2.ToShortTimeString() + " " + _to + " " + hours.ToTime2.ToShortTimeString();
                    }
                    if (hours.Interval3 > 0)
                    {
                        WorkingTimes.AppendLine();
                        WorkingTimes += "    \t• " + hours.FromTime3.ToShortTimeString() + " " + _to + " " + hours.ToTime3.ToShortTimeString();
                    }
                }
                WorkingTimes += basedOnString;
                // workingTimes is the text field outlet, while WorkingTimes is the local builder.
                workingTimes.StringValue = WorkingTimes.ToString();
                workingTimes.DisplayIfNeeded();
            }
        }
        #endregion
    }
}
