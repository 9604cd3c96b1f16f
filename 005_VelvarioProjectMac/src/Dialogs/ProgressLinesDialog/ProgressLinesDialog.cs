/*
 * Edits the progress-line settings of a project file in a modal macOS window. AwakeFromNib copies
 * the incoming ProgressLines into a ProgressLinesModel, fills the controls from that model, and
 * keeps enabled, hidden and grayed states in step through the checkbox and radio handlers. On OK,
 * SaveChanges checks the weekly choice, writes every control back into the model, converts the
 * model into a new ProgressLines for the file, may ask the user to confirm a large date count,
 * then closes and passes the result to OkWasPressed. The dates grid and the font dialog change the
 * model directly. showDialog runs the window in a modal session, and windowWillClose ends that
 * session.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using static Velvario.CommonAppLogic.GridViewModelPackage;
using ValdeTra;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using ValdeTra.Support.Collections;
using SolroTro.Funks;
using static ValdeTra.Mpp.ProgressLinesLineStyle;
using Mpp = ValdeTra.Mpp;

namespace Velvario.ProjectMac.Dialogs.ProgressLinesDialog
{
    /// <summary>
    /// Registered under this name with the Objective-C runtime, so the nib's owner and the
    /// initWithCoder: path resolve to this managed class.
    /// </summary>
    [Register("ProgressLinesDialog")]
    public class ProgressLinesDialog : NSWindowController
    {
        /// <summary>
        /// Settings passed in by the caller. They seed the model, the line type and the date format
        /// selection, and they are replaced by the saved result only when OK succeeds.
        /// </summary>
        private Mpp.ProgressLines _progressLines;
        /// <summary>
        /// Result built from the model during SaveChanges. It is kept in a field so that
        /// ShowDateCountWarningMessage can read its date count.
        /// </summary>
        private Mpp.ProgressLines _newProgressLines;
        /// <summary>
        /// Working copy of all settings. Controls read from it when the dialog opens and write into
        /// it on OK, and the grid edit handler, the delete button and the font dialog change it in
        /// place.
        /// </summary>
        private ProgressLinesModel _model;
        /// <summary>
        /// Project file that supplies the date patterns, the timescale samples and the status date,
        /// and that the new ProgressLines is built for.
        /// </summary>
        private Mpp.MPPFile _file;
        /// <summary>
        /// Owning document, used for the rights check in showDialog and as the parent of the font
        /// dialog.
        /// </summary>
        private MyDocument _document;

        /// <summary>
        /// Localized texts for the interval combo boxes. Position i in the list stands for interval
        /// value i + 1.
        /// </summary>
        private List<string> _everyItems;
        /// <summary>
        /// Localized ordinal texts for the monthly "the" rule. Position i stands for WhenEnum value
        /// i + 1.
        /// </summary>
        private List<string> _whenItems;
        /// <summary>
        /// Localized weekday and day-kind texts. Position i is cast straight to TypeEnum value i,
        /// with no offset, unlike the other two lists.
        /// </summary>
        private List<string> _typeItems;
        /// <summary>
        /// Alert text shown when the weekly rule has no weekday checked. It is loaded in
        /// SetLanguage.
        /// </summary>
        private string _msgWeeklyError;
        /// <summary>
        /// Warning text for a large date count. Its $COUNT$ token is replaced with the number of
        /// dates when the alert is shown.
        /// </summary>
        private string _msgWarning;
        /// <summary>
        /// Static, so every instance of the dialog shares it. Once the user accepts the
        /// large-date-count warning, it is not shown again for the rest of the process.
        /// </summary>
        private static bool _showWarning = true;
        /// <summary>
        /// Set when validation fails or when the user declines the date-count warning, and checked
        /// by SaveChanges to stop before closing. The OK handler clears it first, so a refusal on
        /// an earlier attempt does not block a later one.
        /// </summary>
        private bool _cancelSaving = false;


        public NSColor DefaultColor { get; set;} = NSColor.Black;

        /// <summary>
        /// Invoked with the new ProgressLines after a successful save and Close. It is not called
        /// on Cancel or when saving is stopped.
        /// </summary>
        public Action<Mpp.ProgressLines> OkWasPressed;

        /// <summary>
        /// Used by the runtime to wrap an existing native object. The settings fields stay unset on
        /// this path.
        /// </summary>
        public ProgressLinesDialog(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        /// <summary>
        /// Main entry point: stores the settings, the file and the document, and names the nib for
        /// the window. NSWindowController loads the window lazily when Window is first used, so
        /// AwakeFromNib runs after these fields are assigned and can read them.
        /// </summary>
        public ProgressLinesDialog(Mpp.ProgressLines progressLines, Mpp.MPPFile file, MyDocument document) :
            base("ProgressLinesDialog")
        {
            _progressLines = progressLines;
            _file = file;
            _document = document;
        }

        // Called when created from unmanaged code
        [Export("initWithCoder:")]
        public ProgressLinesDialog(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        private void Initialize()
        {
            
        }

        /// <summary>
        /// Runs once the outlets are connected. The model must exist before any control is filled,
        /// and SetLanguage must run before SetUpControlValues because SetLanguage creates the item
        /// lists that the combo boxes are given.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            _model = ProgressLinesModel.GetModel(_progressLines);
            SetLanguage();
            SetUpControlValues();

            // Cancel closes without copying anything into _progressLines. EndEditing finishes any
            // open grid cell edit before the window goes away.
            cancelButton.Activated += (sender, e) =>
            {
                selectedDatesGrid.EndEditing();
                Close();
            };
            
            // Ends any open grid edit first, so that a pending cell change can reach DateList
            // before SaveChanges reads the model.
            okButton.Activated += (sender, e) =>
            {
                _cancelSaving = false;
                selectedDatesGrid.EndEditing();
                SaveChanges();
            };

            // Opens the link that ExternalFunkLinkBuilder returns for the numeric id passed here.
            helpBtn.Activated += delegate {
                MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(135));
            };
        }

        /// <summary>
        /// Returns false in only one case: recurring display is on, the weekly rule is chosen, and
        /// no weekday box is checked. Example: display on, weekly on and all seven boxes off gives
        /// false. With display off the result is true whatever the boxes show, and with the daily
        /// or monthly rule chosen the boxes are not checked at all.
        /// </summary>
        private bool Validate()
        {
            return (displayProgressLinesCheckBox.State != NSCellStateValue.On) ||
                   (weeklyRadioButton.State != NSCellStateValue.On) ||
                   ((weeklyRadioButton.State == NSCellStateValue.On) && 
                   (mondayCheckBox.State == NSCellStateValue.On ||
                   tuesdayCheckBox.State == NSCellStateValue.On ||
                   wednesdayCheckBox.State == NSCellStateValue.On ||
                   thursdayCheckBox.State == NSCellStateValue.On ||
                   fridayCheckBox.State == NSCellStateValue.On ||
                   saturdayCheckBox.State == NSCellStateValue.On ||
                   sundayCheckBox.State == NSCellStateValue.On));
        }
        
        /// <summary>
        /// Copies every control into _model, builds a new ProgressLines and closes. Each radio
        /// group is read with independent ifs, so when no button of a group is on, the model keeps
        /// its earlier value. A failed check stops before the model is touched. A declined warning
        /// stops after the model has already been updated, so the window stays open holding those
        /// values.
        /// </summary>
        private void SaveChanges()
        {
            // A failed weekly check shows a plain alert and sets _cancelSaving, so none of the
            // block below runs and the window stays open for correction.
            if (!Validate())
            {
                new NSAlert() {MessageText = _msgWeeklyError}.RunModal();
                _cancelSaving = true;
            }

            if (!_cancelSaving)
            {
                // The checkbox decides whether a current line is shown. The two radios below
                // choose which date it is drawn at.
                _model.AlwaysDisplayCurrentStatus = alwaysDisplayCheckBox.State == NSCellStateValue.On;
                if (atProjectStatusRadioButton.State == NSCellStateValue.On)
                {
                    _model.AlwaysDisplayCurrentValue = ProgressLinesAlwaysDisplayCurrent.ValueEnum.PROJECT_STATUS_DATE;
                }

                if (atCurrentDateRadioButton.State == NSCellStateValue.On)
                {
                    _model.AlwaysDisplayCurrentValue = ProgressLinesAlwaysDisplayCurrent.ValueEnum.COMPUTER_CURRENT_DATE;
                }

                // RecurringIntervalStatus mirrors the same checkbox that Validate tests.
                _model.RecurringIntervalStatus = displayProgressLinesCheckBox.State == NSCellStateValue.On;
                // Only the chosen rule is recorded here. The settings of all three rules are still
                // saved further down, so switching rules later brings them back.
                if (dailyRadioButton.State == NSCellStateValue.On)
                {
                    _model.RecurringIntervalValue = ProgressLinesRecurringIntervals.RecurringValueEnum.Daily;
                }

                if (weeklyRadioButton.State == NSCellStateValue.On)
                {
                    _model.RecurringIntervalValue = ProgressLinesRecurringIntervals.RecurringValueEnum.Weekly;
                }

                if (monthlyRadioButton.State == NSCellStateValue.On)
                {
                    _model.RecurringIntervalValue = ProgressLinesRecurringIntervals.RecurringValueEnum.Monthly;
                }

                // Combo positions start at zero while EveryEnum starts at one, so position 0
                // becomes value 1 and position 2 becomes value 3. SetUpDatesAndIntervalsControls
                // undoes this with - 1 when it selects the item.
                _model.RecurringIntervalDailyEvery =
                    (ProgressLinesRecurringIntervals.EveryEnum) everyComboBox.SelectedIndex + 1;
                // Daily rule: counts either every calendar day or only workdays, depending on
                // which radio is on.
                if (dayRadioButton.State == NSCellStateValue.On)
                {
                    _model.RecurringIntervalDailyDay =
                        ProgressLinesRecurringIntervals.RecurringDaily.RecurringDailyEnum.DAY;
                }

                if (workdayRadioButton.State == NSCellStateValue.On)
                {
                    _model.RecurringIntervalDailyDay = ProgressLinesRecurringIntervals.RecurringDaily.RecurringDailyEnum
                        .WORKDAY;
                }

                // The weekly interval and all seven weekday flags are saved even when another rule
                // is active.
                _model.RecurringIntervalWeeklyEvery =
                    (ProgressLinesRecurringIntervals.EveryEnum) everyWeeklyComboBox.SelectedIndex + 1;
                _model.RecurringIntervalWeeklySun = sundayCheckBox.State == NSCellStateValue.On;
                _model.RecurringIntervalWeeklyMon = mondayCheckBox.State == NSCellStateValue.On;
                _model.RecurringIntervalWeeklyTue = tuesdayCheckBox.State == NSCellStateValue.On;
                _model.RecurringIntervalWeeklyWed = wednesdayCheckBox.State == NSCellStateValue.On;
                _model.RecurringIntervalWeeklyThu = thursdayCheckBox.State == NSCellStateValue.On;
                _model.RecurringIntervalWeeklyFri = fridayCheckBox.State == NSCellStateValue.On;
                _model.RecurringIntervalWeeklySat = saturdayCheckBox.State == NSCellStateValue.On;

                // Monthly rule: either a numbered day of the month or an ordinal weekday ("the"
                // option).
                if (monthlyDayRadioButton.State == NSCellStateValue.On)
                {
                    _model.RecurringIntervalMonthlyValue =
                        ProgressLinesRecurringIntervals.RecurringMonthly.ValueEnum.DAY;
                }

                if (monthlyTheRadioButton.State == NSCellStateValue.On)
                {
                    _model.RecurringIntervalMonthlyValue =
                        ProgressLinesRecurringIntervals.RecurringMonthly.ValueEnum.THE;
                }
                // The stepper text is parsed as a float using the current culture, then cut toward
                // zero to an int, so a text of 12 gives 12. The stepper is configured with a range
                // of 1..31 in SetUpDatesAndIntervalsControls.
                _model.RecurringIntervalMonthlyDayValue = (int) Convert.ToSingle(dayStepper.StringValue);
                // The interval of the day rule, and the interval and ordinal of the "the" rule,
                // use the same zero-to-one offset as the daily interval.
                _model.RecurringIntervalMonthlyDayEvery = (ProgressLinesRecurringIntervals.EveryEnum) dayComboBox.SelectedIndex + 1;
                _model.RecurringIntervalMonthlyEvery = (ProgressLinesRecurringIntervals.EveryEnum) theThirdComboBox.SelectedIndex + 1;
                _model.RecurringIntervalMonthlyWhen = (ProgressLinesRecurringIntervals.RecurringMonthly.WhenEnum) theFirstComboBox.SelectedIndex + 1;
                // The type position maps directly to the enum: position 0 is TypeEnum 0 and
                // position 9 is TypeEnum 9, matching the ten texts in _typeItems.
                _model.RecurringIntervalMonthlyType =  (ProgressLinesRecurringIntervals.RecurringMonthly.TypeEnum) theSecondComboBox.SelectedIndex; 

                // Chooses whether recurring lines start at the project start or at the custom date
                // from datePicker.
                if (projectStartRadioButton.State == NSCellStateValue.On)
                {
                    _model.RecurringIntervalBeginAtBegin = ProgressLinesRecurringIntervals.RecurringBeginAt.ValueEnum.DATE_PROJECT_START;
                }
                if (dateRadioButton.State == NSCellStateValue.On)
                {
                    _model.RecurringIntervalBeginAtBegin = ProgressLinesRecurringIntervals.RecurringBeginAt.ValueEnum.DATE_CUSTOM;
                }
                
                // The custom start date is saved even when the project-start radio is the one
                // selected.
                _model.RecurringIntervalBeginAtDateCustom = datePicker.DateValue.Date;
                
                // Records whether the hand-picked dates from the grid are displayed. The list
                // itself was already changed in place by the grid handlers.
                _model.DateListStatus = displaySelectedCheckBox.State == NSCellStateValue.On;
                // Makes sure the list is not null before the conversion below, even when the grid
                // was never edited.
                if (_model.DateList == null)
                {
                    _model.DateList = new ArrayList();
                }
                
                // Chooses whether lines are drawn against the actual plan or the baseline.
                if (actualPlanRadioButton.State == NSCellStateValue.On)
                {
                    _model.RelationToValue = ProgressLinesRelationTo.ValueEnum.ACTUAL_PLAN;
                }

                if (baselinePlanRadioButton.State == NSCellStateValue.On)
                {
                    _model.RelationToValue = ProgressLinesRelationTo.ValueEnum.BASELINE_PLAN;
                }

                // Popup positions equal LineDashStyleEnum values, because SetUpLineTypeComboBox
                // builds item i with i as the style passed to GetPen.
                _model.LineStyleLineTypeCurrent = (LineDashStyleEnum) lineTypeCurrentProgressComboBox.IndexOfSelectedItem;
                // Colors are stored as integers produced by MacUtils.GetColorAsInt from the color
                // well colors.
                _model.LineStyleLineColorCurrent = MacUtils.GetColorAsInt(lineColorCurrentProgressColorPicker.Color);
                // Shape position 0 is the blank menu entry. Positions 1..20 carry bullet images
                // for shapes 1..20.
                _model.LineStyleLinePointShapeCurrent = (int) shapeCurrentProgressComboBox.IndexOfSelectedItem;
                _model.LineStyleLinePointColorCurrent = MacUtils.GetColorAsInt(pointColorCurrentProgressColorPicker.Color);
                // The "all other" lines repeat the same four settings for every line except the
                // current one.
                _model.LineStyleLineTypeAllOther = (LineDashStyleEnum) lineTypeAllOtherComboBox.IndexOfSelectedItem;
                _model.LineStyleLineColorAllOther = MacUtils.GetColorAsInt(lineColorAllOtherColorPicker.Color);
                _model.LineStyleLinePointShapeAllOther = (int) shapeAllOtherComboBox.IndexOfSelectedItem;
                _model.LineStyleLinePointColorAllOther = MacUtils.GetColorAsInt(pointColorAllOtherColorPicker.Color);
                // ColorRGB is set to true on every save, whatever the controls show.
                _model.ColorRGB = true;
                
                // The date label is shown only when this box is checked. Its format and font are
                // still saved when it is not.
                _model.DateDisplayShow = showDateCheckBox.State == NSCellStateValue.On;
                // The format combo holds TimescaleSample objects, so the saved value is the ID of
                // the selected sample and not the text shown for it.
                _model.DateDisplayValue = ((TimescaleSample) formatComboBox.ItemsObjects[(int) formatComboBox.SelectedIndex]).ID;
                
                // Builds the ProgressLines for the file from the model. _progressLines stays
                // unchanged until the checks below pass.
                _newProgressLines = ProgressLinesModel.SetValuesFromModelToProgressLines(_model, _file);
                _newProgressLines.ProgressLineDates = null;
                // A list of 100 or more dates asks the user to confirm, but only while the static
                // _showWarning is still true. The answer sets _cancelSaving.
                if ((_newProgressLines.ProgressLineDates.Count >= 100) && _showWarning)
                {
                    ShowDateCountWarningMessage();
                }

                // Tested again because the warning may have just set it.
                if (!_cancelSaving)
                {
                    // The result replaces _progressLines only here, after both checks have passed.
                    _progressLines = _newProgressLines;
                    Close();
                    // After closing, warns when the status-date option is enabled and selected
                    // while the file's status date is DateTime.MinValue, meaning it has not been
                    // set. The save still goes ahead and the callback below still runs.
                    if (atProjectStatusRadioButton.Enabled && atProjectStatusRadioButton.State == NSCellStateValue.On
                    && _file.ProjectHeader.StatusDate == DateTime.MinValue)
                    {
                        new NSAlert(){MessageText = ((MPPText)AppDelegate.lang.HPVDictionary["kFRMProgressLines_StatusDateNotSet"]).ToString()}.RunModal();
                    }
                    // Callers receive the result only on this path.
                    OkWasPressed?.Invoke(_progressLines);
                }
            }
        }

        /// <summary>
        /// Shows a sheet on the dialog window with Ok and Cancel. The first button added maps to
        /// NSAlertButtonReturn.First. Ok clears _cancelSaving and, through the static flag, turns
        /// the warning off for all later dialogs. Cancel sets _cancelSaving and the window stays
        /// open. Example: 150 dates turns $COUNT$ into 150.
        /// </summary>
        private void ShowDateCountWarningMessage()
        {
            var result = new NSAlert()
            {
                AlertStyle = NSAlertStyle.Informational,
                MessageText = _msgWarning.Replace("$COUNT$", _newProgressLines.ProgressLineDates.Count.ToString())
            };
            result.AddButton("Ok");
            result.AddButton("Cancel");
            // RunSheetModal blocks until the sheet is answered, so SaveChanges sees the updated
            // _cancelSaving as soon as this returns.
            if (result.RunSheetModal(Window) == (int)NSAlertButtonReturn.First)
            {
                _showWarning = false;
                _cancelSaving = false;
            }
            else
            {
                _cancelSaving = true;
            }

        }

        /// <summary>
        /// Fills both tabs, then runs each state handler once so that enabled, hidden and gray
        /// states match the loaded values before the user acts. The handlers read control states,
        /// so they must run after the values are set.
        /// </summary>
        private void SetUpControlValues()
        {
            SetUpDatesAndIntervalsControls();
            SetUpLineStylesControls();
            // These handlers ignore their sender argument and read the radio states themselves, so
            // the button passed here does not matter.
            recurrenceRadioButtonsStateChanged(dailyRadioButton);
            monthlyRadioButtonsStateChanged(monthlyDayRadioButton);
            beginAtRadioButtonsStateChanged(projectStartRadioButton);
            AlwaysDisplayCheckBoxStateChanged();
            DisplayProgressLinesCheckBoxStateChanged();
            ShowDateCheckBoxStateChanged();
            DisplaySelectedCheckBoxStateChanged();
        }

        /// <summary>
        /// Fills the Dates and Intervals tab from the model and subscribes its checkbox handlers.
        /// It is called once, from SetUpControlValues. A radio is switched on only when the model
        /// holds its value, so a model value that matches no radio leaves the whole group off.
        /// </summary>
        private void SetUpDatesAndIntervalsControls()
        {
            //Always Display
            alwaysDisplayCheckBox.State = _model.AlwaysDisplayCurrentStatus ? NSCellStateValue.On : NSCellStateValue.Off;
            // Toggling the checkbox enables or disables the two "at" radios.
            alwaysDisplayCheckBox.Activated += (sender, e) => AlwaysDisplayCheckBoxStateChanged();
            // Exactly one of these two radios is on when the model holds one of the two known
            // values.
            atProjectStatusRadioButton.State = _model.AlwaysDisplayCurrentValue ==
                                               ProgressLinesAlwaysDisplayCurrent.ValueEnum
                                                   .PROJECT_STATUS_DATE
                                                   ? NSCellStateValue.On
                                                   : NSCellStateValue.Off;
            atCurrentDateRadioButton.State = _model.AlwaysDisplayCurrentValue ==
                                               ProgressLinesAlwaysDisplayCurrent.ValueEnum
                                                   .COMPUTER_CURRENT_DATE
                                                   ? NSCellStateValue.On
                                                   : NSCellStateValue.Off;

            //Display progress lines based on the recurring interval
            displayProgressLinesCheckBox.State = _model.RecurringIntervalStatus ? NSCellStateValue.On : NSCellStateValue.Off;
            // Toggling the checkbox enables or disables the whole recurring-interval section.
            displayProgressLinesCheckBox.Activated += (sender, e) => DisplayProgressLinesCheckBoxStateChanged();
            // Which rule radio is on also decides which rule view
            // recurrenceRadioButtonsStateChanged shows later on.
            dailyRadioButton.State = _model.RecurringIntervalValue == ProgressLinesRecurringIntervals.RecurringValueEnum.Daily ? 
                                     NSCellStateValue.On : NSCellStateValue.Off;
            weeklyRadioButton.State = _model.RecurringIntervalValue == ProgressLinesRecurringIntervals.RecurringValueEnum.Weekly ? 
                                     NSCellStateValue.On : NSCellStateValue.Off;
            monthlyRadioButton.State = _model.RecurringIntervalValue == ProgressLinesRecurringIntervals.RecurringValueEnum.Monthly ? 
                                     NSCellStateValue.On : NSCellStateValue.Off;
            //Daily
            everyComboBox.items = _everyItems;
            // Model value 1 selects position 0. The combo needs its items assigned on the line
            // above first, so _everyItems from SetLanguage must already exist.
            everyComboBox.SelectItem((int)_model.RecurringIntervalDailyEvery - 1);
            // Day and workday are the two choices of the daily rule.
            dayRadioButton.State = _model.RecurringIntervalDailyDay == ProgressLinesRecurringIntervals.RecurringDaily.RecurringDailyEnum.DAY
                                   ? NSCellStateValue.On : NSCellStateValue.Off;
            workdayRadioButton.State = _model.RecurringIntervalDailyDay == ProgressLinesRecurringIntervals.RecurringDaily.RecurringDailyEnum.WORKDAY
                ? NSCellStateValue.On
                : NSCellStateValue.Off;
            
            //Weekly
            everyWeeklyComboBox.items = _everyItems;
            // Same minus-one mapping as the daily combo, applied to the weekly interval.
            everyWeeklyComboBox.SelectItem((int)_model.RecurringIntervalWeeklyEvery - 1);
            // One checkbox per weekday flag. These boxes are what Validate tests for the weekly
            // rule.
            sundayCheckBox.State = _model.RecurringIntervalWeeklySun ? NSCellStateValue.On : NSCellStateValue.Off;
            mondayCheckBox.State = _model.RecurringIntervalWeeklyMon ? NSCellStateValue.On : NSCellStateValue.Off;
            tuesdayCheckBox.State = _model.RecurringIntervalWeeklyTue ? NSCellStateValue.On : NSCellStateValue.Off;
            wednesdayCheckBox.State = _model.RecurringIntervalWeeklyWed ? NSCellStateValue.On : NSCellStateValue.Off;
            thursdayCheckBox.State = _model.RecurringIntervalWeeklyThu ? NSCellStateValue.On : NSCellStateValue.Off;
            fridayCheckBox.State = _model.RecurringIntervalWeeklyFri ? NSCellStateValue.On : NSCellStateValue.Off;
            saturdayCheckBox.State = _model.RecurringIntervalWeeklySat ? NSCellStateValue.On : NSCellStateValue.Off;
            
            //Monthly
            monthlyDayRadioButton.State = (_model.RecurringIntervalMonthlyValue ==
                                        ProgressLinesRecurringIntervals.RecurringMonthly.ValueEnum.DAY) ? 
                                        NSCellStateValue.On : NSCellStateValue.Off;
            monthlyTheRadioButton.State = (_model.RecurringIntervalMonthlyValue ==
                                          ProgressLinesRecurringIntervals.RecurringMonthly.ValueEnum.THE) ? 
                                          NSCellStateValue.On : NSCellStateValue.Off;
            // The stepper is bounded to 1..31 in steps of 1 and starts at the saved day. SetText
            // then shows the text form of that stepper model.
            var dayStepperStringValue = _model.RecurringIntervalMonthlyDayValue;
            dayStepper.mppData = new TextFieldWithStepper.StepperModel
            {
                Min = 1,
                Max = 31,
                Increment = 1,
                Value = dayStepperStringValue,
                SpaceBeforeSuffix = false
            };
            dayStepper.mppDataType = MPPFieldType.MPPNumber;
            dayStepper.parentFile = _file;
            dayStepper.SetText(dayStepper.mppData.ToString());
            dayStepper.IsPlaceHolderShown = false;
            dayComboBox.items = _everyItems;
            // The three interval combos of the monthly rule share the same twelve-entry list and
            // the same minus-one mapping.
            dayComboBox.SelectItem((int) _model.RecurringIntervalMonthlyDayEvery - 1);
            theThirdComboBox.items = _everyItems;
            theThirdComboBox.SelectItem((int) _model.RecurringIntervalMonthlyEvery - 1);
            theFirstComboBox.items = _whenItems;
            // Ordinal value 1 selects the first entry of _whenItems.
            theFirstComboBox.SelectItem((int) _model.RecurringIntervalMonthlyWhen - 1);
            theSecondComboBox.items = _typeItems;
            // No minus one here, matching the direct cast used in SaveChanges.
            theSecondComboBox.SelectItem((int) _model.RecurringIntervalMonthlyType);

            //Begin at
            projectStartRadioButton.State =
                (_model.RecurringIntervalBeginAtBegin ==
                 ProgressLinesRecurringIntervals.RecurringBeginAt.ValueEnum.DATE_PROJECT_START)
                    ? NSCellStateValue.On
                    : NSCellStateValue.Off;
            // Custom-date radio. The picker below is enabled only when this radio is on.
            dateRadioButton.State =
                (_model.RecurringIntervalBeginAtBegin ==
                 ProgressLinesRecurringIntervals.RecurringBeginAt.ValueEnum.DATE_CUSTOM)
                    ? NSCellStateValue.On
                    : NSCellStateValue.Off;
            var dateValue = _model.RecurringIntervalBeginAtDateCustom;
            // The picker edits an MPPDate bound to the file, starting from the saved custom date.
            datePicker.mppData = new MPPDate(_file, dateValue);
            datePicker.mppDataType = MPPFieldType.MPPDate;
            datePicker.parentFile = _file;
            // The text is shown and edited in the file's default view pattern, looked up by index
            // in OptionsViewDate.Patterns. The same pattern is handed to the picker on the next
            // line, so display and editing agree.
            datePicker.SetText(dateValue.ToString(((DateFormat)_file.OptionsViewDate.Patterns[_file.OptionsViewDate.Default]).Pattern));
            datePicker.DateFormat = ((DateFormat) _file.OptionsViewDate.Patterns[_file.OptionsViewDate.Default]).Pattern;
            datePicker.datePickerShowsClock = false;
            datePicker.IsPlaceHolderShown = false;

            //Calendar of Selected updates
            displaySelectedCheckBox.State = _model.DateListStatus ? NSCellStateValue.On : NSCellStateValue.Off;
            displaySelectedCheckBox.Activated += (sender, e) => DisplaySelectedCheckBoxStateChanged();
            SetUpDatesGrid();
            // Delete acts on the first selected grid cell.
            deleteButton.Activated += DeleteDateFrompParse;

            //Display Progress Lines Relation to
            actualPlanRadioButton.State =
                _model.RelationToValue == ProgressLinesRelationTo.ValueEnum.ACTUAL_PLAN
                    ? NSCellStateValue.On
                    : NSCellStateValue.Off;
            baselinePlanRadioButton.State =
                _model.RelationToValue == ProgressLinesRelationTo.ValueEnum.BASELINE_PLAN
                    ? NSCellStateValue.On
                    : NSCellStateValue.Off;

        }

        /// <summary>
        /// Fills the Line Styles tab. The popups are rebuilt before SelectItem so that the saved
        /// indexes point into the new menus.
        /// </summary>
        private void SetUpLineStylesControls()
        {
            SetUpProgressLineTypeImages();
            SetUpLineTypeComboBox(lineTypeCurrentProgressComboBox);
            SetUpLineTypeComboBox(lineTypeAllOtherComboBox);
            // The selected positions are the stored dash styles, which match the item order built
            // by SetUpLineTypeComboBox.
            lineTypeCurrentProgressComboBox.SelectItem((int)_model.LineStyleLineTypeCurrent);
            lineTypeAllOtherComboBox.SelectItem((int)_model.LineStyleLineTypeAllOther);
            // Integer colors from the model are turned back into color well colors, the reverse of
            // GetColorAsInt in SaveChanges.
            lineColorCurrentProgressColorPicker.Color = MacUtils.GetColorAsNSColor(_model.LineStyleLineColorCurrent);
            lineColorAllOtherColorPicker.Color = MacUtils.GetColorAsNSColor(_model.LineStyleLineColorAllOther);
            pointColorCurrentProgressColorPicker.Color = MacUtils.GetColorAsNSColor(_model.LineStyleLinePointColorCurrent);
            pointColorAllOtherColorPicker.Color = MacUtils.GetColorAsNSColor(_model.LineStyleLinePointColorAllOther);
            SetUpShapeComboBox(shapeCurrentProgressComboBox);
            SetUpShapeComboBox(shapeAllOtherComboBox);
            // The stored shape index selects the menu position directly, and 0 selects the blank
            // entry.
            shapeCurrentProgressComboBox.SelectItem(_model.LineStyleLinePointShapeCurrent);
            shapeAllOtherComboBox.SelectItem(_model.LineStyleLinePointShapeAllOther);
            
            //Show date
            showDateCheckBox.State = _model.DateDisplayShow ? NSCellStateValue.On : NSCellStateValue.Off;
            showDateCheckBox.Activated += (sender, e) => ShowDateCheckBoxStateChanged();
            SetUpFormatComboBox();
            // Opens a font dialog seeded from the current date label font, with color controls
            // turned off and a white background. The label font changes only when OK is pressed in
            // that dialog.
            changeFontButton.Activated += (sender, e) =>
            {
                FontDialog updatesFontDialog = new FontDialog(_document);
                updatesFontDialog.ShouldDisableColorControls = true;
                // Converts the stored MPPFont into an object that exposes name, size and bold and
                // italic flags for seeding the dialog.
                var font = AlveTra.Common.ConvertMPP.Font(_model.DateDisplayLabel);
                var encyclopedia = new TextStyleEx()
                {
                    FontName = font.Name,
                    FontSize = font.Size,
                    backColor = 0xffffff,
                    Bold =  font.Bold,
                    Italic = font.Italic
                };
                updatesFontDialog.TextStyle = encyclopedia;

                // Combines the style flags: a bold italic choice gives Bold | Italic, and a choice
                // with neither stays Regular.
                updatesFontDialog.OkButtonWasPressed = textStyle =>
                {
                    var fontSytle = Mpp.MPPFontStyle.Regular;
                    if (textStyle.Bold) fontSytle = Mpp.MPPFontStyle.Bold;
                    if (textStyle.Italic)
                        fontSytle |= Mpp.MPPFontStyle.Italic;

                    // Stores the new font in the model. It is written to the file only when
                    // SaveChanges runs.
                    _model.DateDisplayLabel = Mpp.MPPFont.Get(textStyle.FontName, textStyle.FontSize, fontSytle);
                    updatesFontDialog.Close();
                };

                updatesFontDialog.showDialog();
            };
        }

        /// <summary>
        /// Sets up a one-column date grid and fills it from DateList. It runs again every time
        /// displaySelectedCheckBox toggles, so it rebuilds the header and replaces editingEnded
        /// each time. CanEdit follows the checkbox.
        /// </summary>
        private void SetUpDatesGrid()
        {
            selectedDatesGrid.CanEdit = displaySelectedCheckBox.State == NSCellStateValue.On;
            selectedDatesGrid.canReorderRowsByDraggingColumn = -1;
            selectedDatesGrid.canResizeColumns = false;
            selectedDatesGrid.canReorderColumns = false;
            // Only single-cell selection is allowed, which matches DeleteDateFrompParse reading
            // only the first selected cell.
            selectedDatesGrid.canSelectCells = true;
            selectedDatesGrid.canSelectMultipleCells = false;
            selectedDatesGrid.canSelectColumns = false;
            selectedDatesGrid.canSelectMultipleCells = false;
            selectedDatesGrid.parentFile = _file;
            // The header list is recreated on every call, so repeated calls do not add extra
            // columns.
            selectedDatesGrid.headerContent = new List<GridCellViewModelPackage>();
            GridCellViewModelPackage firstColumn = new GridCellViewModelPackage();
            firstColumn.text = ((MPPText)AppDelegate.lang.HPVDictionary["kFRMProgressLines_CalendarHeader"]).ToString();
            
            // The header's editor data starts at today's date at midnight, using the current local
            // date.
            firstColumn.mppData = new MPPDate(_file, new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day));
            // Header and row cells both use the current culture's short date pattern, the same
            // pattern ParseEnteredDate expects.
            firstColumn.dateFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            firstColumn.datePickerShowsClock = false;
            firstColumn.dataType = MPPFieldType.MPPDate;

            // The column fills the scroll view minus 10 points. For example, a view 300 points
            // wide gives a column 290 points wide.
            firstColumn.width = (int)selectedDatesGrid.EnclosingScrollView.Frame.Width - 10;
            selectedDatesGrid.RowHeight = 24;
            selectedDatesGrid.headerContent.Add(firstColumn);
            selectedDatesGrid.headerHeight = 22;
            selectedDatesGrid.headerContent.ForEach(header =>
            {
                header.textAlignment = 2;
                header.isEditable = true;
            });

            // Rows can be removed only through deleteButton.
            selectedDatesGrid.CanDelete = false;
            
            // Each committed edit replaces the date of an existing row, or appends it for a new
            // row, and redraws the grid from the list.
            selectedDatesGrid.editingEnded = (row, column, newValue) =>
            {
                // Text that does not match the short date pattern comes back as DateTime.MinValue
                // and is stored as that value.
                var parsedDate = ParseEnteredDate(newValue);
                
                // The list may still be null when the model was built from settings that had no
                // dates.
                if (_model.DateList == null)
                {
                    _model.DateList = new ArrayList();
                }
                
                // Example: with three dates, row 1 overwrites the second entry, while row 3 or a
                // negative row appends a new date at the end.
                if ((int) row >= 0 && (int) row < _model.DateList.Count)
                {
                    _model.DateList[(int) row] = parsedDate;
                }
                else
                {
                    _model.DateList.Add(parsedDate);
                }
                // Redraws from the list so the grid shows the parsed value and not the raw text
                // that was typed.
                InitializeCellValuesForGrid();
            };

            // Also runs on each re-setup, so toggling the checkbox redraws the current list.
            InitializeCellValuesForGrid();
        }

        /// <summary>
        /// Rebuilds the whole grid from DateList: one row with one editable date cell for each
        /// entry, in list order, then Populate redraws it. A null list gives an empty grid. Each
        /// cell keeps its MPPDate in mppItem, which DeleteDateFrompParse reads back.
        /// </summary>
        private void InitializeCellValuesForGrid()
        {
            List<List<GridCellViewModelPackage>> contentOfGrid = new List<List<GridCellViewModelPackage>>();
            if (_model.DateList != null)
            {
                // Each entry is cast to DateTime. The grid handler fills the list only with
                // DateTime values.
                foreach (DateTime date in _model.DateList)
                {
                    var mppDate = new MPPDate(_file, date);
                    var row = new List<GridCellViewModelPackage>();
                    var firstCellOfRow = new GridCellViewModelPackage();
                    firstCellOfRow.mppItem = mppDate;
                    firstCellOfRow.isEditable = true;
                    row.Add(firstCellOfRow);
                    // The visible text is the short date form of the MPPDate, and mppData below
                    // gives the editor a separate MPPDate to work on.
                    firstCellOfRow.text = mppDate.ToShortDateString();
                    firstCellOfRow.dataType = MPPFieldType.MPPDate;
                    firstCellOfRow.dateFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
                    firstCellOfRow.mppData = new MPPDate(_file, (DateTime) mppDate);
                    firstCellOfRow.datePickerShowsClock = false;
                    contentOfGrid.Add(row);
                }
            }
            // The previous content is replaced whole, not merged.
            selectedDatesGrid.gridContent = contentOfGrid;
            selectedDatesGrid.Populate();
        }

        /// <summary>
        /// Takes the starting type from _progressLines rather than from the model, then makes the
        /// four image buttons act as one radio group: each click stores its corner type and redraws
        /// all four images.
        /// </summary>
        private void SetUpProgressLineTypeImages()
        {
            _model.Type = _progressLines.ProgressLinesType.Type;
            SelectRightImageType();
            
            leftTopImageButton.Activated += (sender, e) =>
            {
                _model.Type = ProgressLinesType.TypeEnum.LEFT_TOP;
                SelectRightImageType();
            };
            leftBottomImageButton.Activated += (sender, e) =>
            {
                _model.Type = ProgressLinesType.TypeEnum.LEFT_BOTTOM;
                SelectRightImageType();
            };
            rightTopImageButton.Activated += (sender, e) =>
            {
                _model.Type = ProgressLinesType.TypeEnum.RIGHT_TOP;
                SelectRightImageType();
            };
            rightBottomImageButton.Activated += (sender, e) =>
            {
                _model.Type = ProgressLinesType.TypeEnum.RIGHT_BOTTOM;
                SelectRightImageType();
            };
        }

        /// <summary>
        /// Shows the selected image on the button that matches _model.Type and the unselected image
        /// on the other three. A type that matches none of the four leaves all images as they were.
        /// </summary>
        private void SelectRightImageType()
        {
            if (_model.Type == ProgressLinesType.TypeEnum.LEFT_TOP)
            {
                SetCorrectImageForLeftTop(true);
                SetCorrectImageForLeftBottom(false);
                SetCorrectImageForRightTop(false);
                SetCorrectImageForRightBottom(false);
            }else if (_model.Type == ProgressLinesType.TypeEnum.LEFT_BOTTOM)
            {
                SetCorrectImageForLeftTop(false);
                SetCorrectImageForLeftBottom(true);
                SetCorrectImageForRightTop(false);
                SetCorrectImageForRightBottom(false);
            }else if (_model.Type == ProgressLinesType.TypeEnum.RIGHT_TOP)
            {
                SetCorrectImageForLeftTop(false);
                SetCorrectImageForLeftBottom(false);
                SetCorrectImageForRightTop(true);
                SetCorrectImageForRightBottom(false);
            }else if (_model.Type == ProgressLinesType.TypeEnum.RIGHT_BOTTOM)
            {
                SetCorrectImageForLeftTop(false);
                SetCorrectImageForLeftBottom(false);
                SetCorrectImageForRightTop(false);
                SetCorrectImageForRightBottom(true);
            }
        }

        /// <summary>
        /// Loads the selected or unselected bundle image for the top-left button. The other three
        /// setters follow the same pattern for their own corners.
        /// </summary>
        private void SetCorrectImageForLeftTop(bool isSelected)
        {
            if (isSelected)
            {
                leftTopImageButton.Image = MacUtils.loadImageFromBundle("Images/ProgressLines/ImageLeftTop_Selected.png");
            }
            else
            {
                leftTopImageButton.Image = MacUtils.loadImageFromBundle("Images/ProgressLines/ImageLeftTop_NotSelected.png");
            }
        }
        
        /// <summary>
        /// Same as the top-left setter, for the bottom-left button.
        /// </summary>
        private void SetCorrectImageForLeftBottom(bool isSelected)
        {
            if (isSelected)
            {
                leftBottomImageButton.Image = MacUtils.loadImageFromBundle("Images/ProgressLines/ImageLeftBottom_Selected.png");
            }
            else
            {
                leftBottomImageButton.Image = MacUtils.loadImageFromBundle("Images/ProgressLines/ImageLeftBottom_NotSelected.png");
            }
        }
        
        /// <summary>
        /// Same as the top-left setter, for the top-right button.
        /// </summary>
        private void SetCorrectImageForRightTop(bool isSelected)
        {
            if (isSelected)
            {
                rightTopImageButton.Image = MacUtils.loadImageFromBundle("Images/ProgressLines/ImageRightTop_Selected.png");
            }
            else
            {
                rightTopImageButton.Image = MacUtils.loadImageFromBundle("Images/ProgressLines/ImageRightTop_NotSelected.png");
            }
        }
        
        /// <summary>
        /// Same as the top-left setter, for the bottom-right button.
        /// </summary>
        private void SetCorrectImageForRightBottom(bool isSelected)
        {
            if (isSelected)
            {
                rightBottomImageButton.Image = MacUtils.loadImageFromBundle("Images/ProgressLines/ImageRightBottom_Selected.png");
            }
            else
            {
                rightBottomImageButton.Image = MacUtils.loadImageFromBundle("Images/ProgressLines/ImageRightBottom_NotSelected.png");
            }
        }
        
        /// <summary>
        /// Lists the file's day-unit timescale samples and preselects the one whose ID equals the
        /// saved display value. With no match position 0 is chosen, and with several matches the
        /// last one wins. The items are the sample objects themselves, which SaveChanges casts back
        /// to read the ID.
        /// </summary>
        private void SetUpFormatComboBox()
        {
            List<object> items = new List<object>();
            int indexOfSelected = 0;
            // Samples come from the file's date pattern for the DAYS unit, so the choices follow
            // that file's settings.
            var timescaleSamples = _file.DatePattern.GetTimescaleSamples(UnitsTypes.DAYS);
            
            if (timescaleSamples != null)
            {
                for (var i = 0; i < timescaleSamples.Count; i++)
                {
                    var sample = (TimescaleSample) timescaleSamples[i];
                    items.Add(sample);
                    if (sample.ID == _progressLines.ProgressLinesDateDisplay.Value)
                    {
                        indexOfSelected = i;
                    }
                }
            }

            formatComboBox.ItemsObjects = items;
            // The text is set as well as the selection, so the combo shows the chosen sample at
            // once.
            formatComboBox.StringValue = ((TimescaleSample) items[indexOfSelected]).ToString();
            formatComboBox.SelectItem(indexOfSelected);
        }

        /// <summary>
        /// Replaces the popup's menu with six image-only entries tagged 0..5, each drawn with its
        /// own index as the style, so menu position equals the style value. Each preview is a
        /// horizontal line across the middle of the control: a 100 by 20 control draws from (0, 10)
        /// to (100, 10).
        /// </summary>
        private void SetUpLineTypeComboBox(NSPopUpButton control)
        {
            control.Menu.RemoveAllItems();
            const int tempColorType = 0;
            for (var i = 0; i < 6; i++)
            {
                var item = new NSMenuItem("");
                item.Tag = i;
                // Every preview is drawn with color 0, so the entries differ only in dash style.
                item.Image = BuildProgressLineType(0, (int) (control.Frame.Height / 2), (int) control.Frame.Width, (int) control.Frame.Height, tempColorType, i);
                control.Menu.AddItem(item);
            }
        }

        /// <summary>
        /// Draws one line into a new image of the given size, using the pen from
        /// DrawProgressLines.GetPen. LockFocus makes the image the drawing target for OSXGraphics,
        /// and UnlockFocus must follow before the image is used. The end point is always (width,
        /// height / 2), so only the start point comes from x and y.
        /// </summary>
        public static NSImage BuildProgressLineType(int x, int y, int width, int height, int color, int shape)
        {
            var pen = AlveTra.Common.DrawProgressLines.GetPen(color, shape, false);
            NSImage image = new NSImage(new CGSize(width, height));
            image.LockFocus();
            var parent = new OSXGraphics(new CGRect(0, 0, width, height));
            parent.DrawLine(pen, x, y, width, height / 2);
            image.UnlockFocus();
            return image;
        }
        
        /// <summary>
        /// Builds 21 entries tagged 0..20. Entry 0 has no image, and the others load bullet images
        /// by shape index, created with black as the color and sized 11 by 11 points. The menu
        /// position is what SaveChanges stores as the point shape.
        /// </summary>
        private void SetUpShapeComboBox(NSPopUpButton control)
        {
            control.Menu.RemoveAllItems();
            const int tempColorType = 0;
            for (var i = 0; i < 21; i++)
            {
                var item = new NSMenuItem("");
                item.Tag = i;
                if (i != 0)
                {
                    // The image path combines the shape index with color type 0, so every entry
                    // uses the same color variant.
                    var image = MacUtils.createColoredImage(
                        "Images/BarBullets/Shape=" + i + "Type=" + tempColorType + ".png", NSColor.Black);
                    image.Size = new CGSize(11, 11);
                    image.ResizingMode = NSImageResizingMode.Tile;
                    item.Image = image;
                }
                control.Menu.AddItem(item);
            }
        }

        /// <summary>
        /// Deletes the date in the first selected cell. Nothing happens when nothing is selected,
        /// when the row lies past the grid content, or when the cell holds no MPPDate.
        /// ArrayList.Remove drops only the first equal entry, so of two identical dates one
        /// remains. The grid is then rebuilt from the list.
        /// </summary>
        private void DeleteDateFrompParse(object sender, EventArgs e)
        {
            // The null-conditional operators turn a missing selection matrix or an empty selection
            // into null instead of an exception.
            var coord = selectedDatesGrid.selectionMatrix?.GetSelectedCells()?.FirstOrDefault();
            if (coord != null && coord.row < selectedDatesGrid.gridContent.Count)
            {
                var date = selectedDatesGrid.gridContent[coord.row][coord.col].mppItem as MPPDate;
                if (date == null)
                {
                    return;
                }
                _model.DateList.Remove(date.Date);
                InitializeCellValuesForGrid();
            }
        }

        /// <summary>
        /// Enables the delete button and the grid together with the checkbox, then rebuilds the
        /// grid so that its CanEdit follows the checkbox too.
        /// </summary>
        private void DisplaySelectedCheckBoxStateChanged()
        {
            if (displaySelectedCheckBox.State == NSCellStateValue.On)
            {
                deleteButton.Enabled = true;
                selectedDatesGrid.Enabled = true;
            }
            else
            {
                deleteButton.Enabled = false;
                selectedDatesGrid.Enabled = false;
            }
            SetUpDatesGrid();
        }

        /// <summary>
        /// Enables the format combo and the font button only while the date label is shown, and
        /// grays the format label otherwise.
        /// </summary>
        private void ShowDateCheckBoxStateChanged()
        {
            if (showDateCheckBox.State == NSCellStateValue.On)
            {
                formatLabel.TextColor = NSColor.Black;
                formatComboBox.Enabled = true;
                changeFontButton.Enabled = true;
            }
            else
            {
                formatLabel.TextColor = NSColor.LightGray;
                formatComboBox.Enabled = false;
                changeFontButton.Enabled = false;
            }
        }

        /// <summary>
        /// The two "at" radios can be chosen only while the current line is displayed.
        /// </summary>
        private void AlwaysDisplayCheckBoxStateChanged()
        {
            if (alwaysDisplayCheckBox.State == NSCellStateValue.On)
            {
                atProjectStatusRadioButton.Enabled = true;
                atCurrentDateRadioButton.Enabled = true;
            }
            else
            {
                atProjectStatusRadioButton.Enabled = false;
                atCurrentDateRadioButton.Enabled = false;
            }
        }

        /// <summary>
        /// Turns the whole recurring-interval section on or off: the three rule radios, the
        /// controls of all three rule views, and the begin-at row. When enabling, it calls the
        /// begin-at handler so the date picker is enabled only when the custom-date radio is on.
        /// When disabling, it turns the picker off directly.
        /// </summary>
        private void DisplayProgressLinesCheckBoxStateChanged()
        {
            if (displayProgressLinesCheckBox.State == NSCellStateValue.On)
            {
                dailyRadioButton.Enabled = true;
                weeklyRadioButton.Enabled = true;
                monthlyRadioButton.Enabled = true;
                EnableControlsFromDailyView(true);
                EnableControlsFromWeeklyView(true);
                EnableControlsFromMonthlyView(true);
                beginAtLabel.TextColor = NSColor.Black;
                projectStartRadioButton.Enabled = true;
                dateRadioButton.Enabled = true;
                beginAtRadioButtonsStateChanged(dateRadioButton);
            }
            else
            {
                dailyRadioButton.Enabled = false;
                weeklyRadioButton.Enabled = false;
                monthlyRadioButton.Enabled = false;
                EnableControlsFromDailyView(false);
                EnableControlsFromWeeklyView(false);
                EnableControlsFromMonthlyView(false);
                beginAtLabel.TextColor = NSColor.LightGray;
                projectStartRadioButton.Enabled = false;
                dateRadioButton.Enabled = false;
                datePicker.Enabled = false;
            }

        }

        /// <summary>
        /// Enables or disables the daily interval combo and the two day-kind radios together.
        /// </summary>
        private void EnableControlsFromDailyView(bool shouldEnable)
        {
            everyComboBox.Enabled = shouldEnable;
            dayRadioButton.Enabled = shouldEnable;
            workdayRadioButton.Enabled = shouldEnable;
        }

        /// <summary>
        /// Labels have no Enabled state, so their text turns light gray instead to look disabled.
        /// </summary>
        private void EnableControlsFromWeeklyView(bool shouldEnable)
        {
            everyWeeklyComboBox.Enabled = shouldEnable;
            weekOnLabel.TextColor = shouldEnable ? NSColor.Black : NSColor.LightGray;
            mondayCheckBox.Enabled = shouldEnable;
            tuesdayCheckBox.Enabled = shouldEnable;
            wednesdayCheckBox.Enabled = shouldEnable;
            thursdayCheckBox.Enabled = shouldEnable;
            fridayCheckBox.Enabled = shouldEnable;
            saturdayCheckBox.Enabled = shouldEnable;
            sundayCheckBox.Enabled = shouldEnable;
        }
        
        /// <summary>
        /// Switches every control of both monthly options at once. monthlyRadioButtonsStateChanged
        /// then narrows this to the chosen option.
        /// </summary>
        private void EnableControlsFromMonthlyView(bool shouldEnable)
        {
            monthlyDayRadioButton.Enabled = shouldEnable;
            monthlyTheRadioButton.Enabled = shouldEnable;
            dayStepper.Enabled = shouldEnable;
            dayComboBox.Enabled = shouldEnable;
            ofDayLabel.TextColor = shouldEnable ? NSColor.Black : NSColor.LightGray;
            monthDayLabel.TextColor = shouldEnable ? NSColor.Black : NSColor.LightGray;
            theFirstComboBox.Enabled = shouldEnable;
            theSecondComboBox.Enabled = shouldEnable;
            ofTheLabel.TextColor = shouldEnable ? NSColor.Black : NSColor.LightGray;
            theThirdComboBox.Enabled = shouldEnable;
            monthTheLabel.TextColor = shouldEnable ? NSColor.Black : NSColor.LightGray;
        }

        /// <summary>
        /// Controls of the monthly day option: the day stepper, its interval combo and their
        /// labels.
        /// </summary>
        private void EnableMonthlyDayControls(bool shouldEnable)
        {
            dayStepper.Enabled = shouldEnable;
            ofDayLabel.TextColor = shouldEnable ? NSColor.Black : NSColor.LightGray;
            dayComboBox.Enabled = shouldEnable;
            monthDayLabel.TextColor = shouldEnable ? NSColor.Black : NSColor.LightGray;
        }

        /// <summary>
        /// Controls of the monthly "the" option: ordinal, day kind, interval and their labels.
        /// </summary>
        private void EnableMonthlyTheControls(bool shouldEnable)
        {
            theFirstComboBox.Enabled = shouldEnable;
            theSecondComboBox.Enabled = shouldEnable;
            theThirdComboBox.Enabled = shouldEnable;
            ofTheLabel.TextColor = shouldEnable ? NSColor.Black : NSColor.LightGray;
            monthTheLabel.TextColor = shouldEnable ? NSColor.Black : NSColor.LightGray;
        }

        /// <summary>
        /// Reads text in the exact short date pattern of the current culture, using invariant
        /// culture for the formatting details. Text that does not match, or null, makes ParseExact
        /// throw. The exception is swallowed and DateTime.MinValue is returned.
        /// </summary>
        private DateTime ParseEnteredDate(string value)
        {
            DateTime result = DateTime.MinValue;
            try
            {
                CultureInfo culture = CultureInfo.CurrentCulture;
                CultureInfo invariantCulture = CultureInfo.InvariantCulture;

                result = DateTime.ParseExact(value, culture.DateTimeFormat.ShortDatePattern, invariantCulture);
            }
            catch
            {
                // ignored
            }

            return result;
        }

        /// <summary>
        /// Sets every visible caption from the language table and builds the three combo lists and
        /// the two messages. It must run before SetUpControlValues, which assigns those lists. Keys
        /// used by two controls give both the same caption, for example the day and "of" texts.
        /// </summary>
        private void SetLanguage()
        {
            Window.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines"));
            dateAndIntervalsTabItem.Label = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_DateAndInterval"));
            lineStylesTabItem.Label = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_LineStyles"));
            alwaysDisplayCheckBox.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_AlwaysDisplay"));
            atProjectStatusRadioButton.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_AtProjectStatusDate"));
            atCurrentDateRadioButton.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_AtCurrentDate"));
            displayProgressLinesCheckBox.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_DisplayPLRecuringInterval"));
            dailyRadioButton.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_Daily"));
            weeklyRadioButton.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_Weekly"));
            monthlyRadioButton.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_Monthly"));
            dayRadioButton.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_Day"));
            workdayRadioButton.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_Workday"));
            weekOnLabel.StringValue = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_weekon"));
            mondayCheckBox.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_Mon"));
            tuesdayCheckBox.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_Tue"));
            wednesdayCheckBox.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_Wed"));
            thursdayCheckBox.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_Thu"));
            fridayCheckBox.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_Fri"));
            saturdayCheckBox.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_Sat"));
            sundayCheckBox.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_Sun"));
            monthlyDayRadioButton.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_Day"));
            monthlyTheRadioButton.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_The"));
            ofDayLabel.StringValue = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_of"));
            ofTheLabel.StringValue = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_of"));
            monthDayLabel.StringValue = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_month"));
            monthTheLabel.StringValue = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_month"));
            beginAtLabel.StringValue = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_BeginAt"));
            projectStartRadioButton.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_ProjectStart"));
            displaySelectedCheckBox.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_DisplaySelectedPL"));
            displayProgressLinesRelationBox.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_DisplayPLRelationTo"));
            actualPlanRadioButton.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_ActualPlan"));
            baselinePlanRadioButton.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_BaselinePlan"));
            progressLineTypeBox.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_LineType"));
            lineStyleBox.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_LineStyle"));
            currentProgressLabel.StringValue = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_CurrentPL"));
            allOtherProgressLabel.StringValue = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_AllOtherPL"));
            progressLineTypeLabel.StringValue = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_LineType"));
            lineColorLabel.StringValue = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_LineColor"));
            pointShapeLabel.StringValue = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_PointShape"));
            pointColorLabel.StringValue = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_PointColor"));
            dateDisplayBox.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_DateDisplay"));
            showDateCheckBox.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_ShowDate"));
            formatLabel.StringValue = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_Format"));
            changeFontButton.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_ChangeFont"));
            deleteButton.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kDelete"));
            okButton.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kOK"));
            cancelButton.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kCancel"));
            // The help title is taken from the ribbon texts and not from the language table used
            // above.
            helpBtn.Title = MyDocument.GetRibbonText("kHelp");

            // Twelve entries, for intervals 1 to 12.
            _everyItems = new List<string>
            {
                ((MPPText)AppDelegate.lang.HPVDictionary["kFRMProgressLines_every1"]).ToString(),
                ((MPPText)AppDelegate.lang.HPVDictionary["kFRMProgressLines_every2"]).ToString(),
                ((MPPText)AppDelegate.lang.HPVDictionary["kFRMProgressLines_every3"]).ToString(),
                ((MPPText)AppDelegate.lang.HPVDictionary["kFRMProgressLines_every4"]).ToString(),
                ((MPPText)AppDelegate.lang.HPVDictionary["kFRMProgressLines_every5"]).ToString(),
                ((MPPText)AppDelegate.lang.HPVDictionary["kFRMProgressLines_every6"]).ToString(),
                ((MPPText)AppDelegate.lang.HPVDictionary["kFRMProgressLines_every7"]).ToString(),
                ((MPPText)AppDelegate.lang.HPVDictionary["kFRMProgressLines_every8"]).ToString(),
                ((MPPText)AppDelegate.lang.HPVDictionary["kFRMProgressLines_every9"]).ToString(),
                ((MPPText)AppDelegate.lang.HPVDictionary["kFRMProgressLines_every10"]).ToString(),
                ((MPPText)AppDelegate.lang.HPVDictionary["kFRMProgressLines_every11"]).ToString(),
                ((MPPText)AppDelegate.lang.HPVDictionary["kFRMProgressLines_every12"]).ToString(),
            };

            // Five entries, for ordinal values 1 to 5.
            _whenItems = new List<string>
            {
                ((MPPText)AppDelegate.lang.HPVDictionary["kFRMProgressLines_First"]).ToString(),
                ((MPPText)AppDelegate.lang.HPVDictionary["kFRMProgressLines_Second"]).ToString(),
                ((MPPText)AppDelegate.lang.HPVDictionary["kFRMProgressLines_Third"]).ToString(),
                ((MPPText)AppDelegate.lang.HPVDictionary["kFRMProgressLines_Fourth"]).ToString(),
                ((MPPText)AppDelegate.lang.HPVDictionary["kFRMProgressLines_Last"]).ToString()
            };

            // Ten entries: seven weekdays followed by three day kinds, in TypeEnum order 0..9.
            _typeItems = new List<string>
            {
                ((MPPText)AppDelegate.lang.HPVDictionary["kFRMProgressLines_Sunday"]).ToString(),
                ((MPPText)AppDelegate.lang.HPVDictionary["kFRMProgressLines_Monday"]).ToString(),
                ((MPPText)AppDelegate.lang.HPVDictionary["kFRMProgressLines_Tuesday"]).ToString(),
                ((MPPText)AppDelegate.lang.HPVDictionary["kFRMProgressLines_Wednesday"]).ToString(),
                ((MPPText)AppDelegate.lang.HPVDictionary["kFRMProgressLines_Thursday"]).ToString(),
                ((MPPText)AppDelegate.lang.HPVDictionary["kFRMProgressLines_Friday"]).ToString(),
                ((MPPText)AppDelegate.lang.HPVDictionary["kFRMProgressLines_Saturday"]).ToString(),
                ((MPPText)AppDelegate.lang.HPVDictionary["kFRMProgressLines_Day"]).ToString(),
                ((MPPText)AppDelegate.lang.HPVDictionary["kFRMProgressLines_Workday"]).ToString(),
                ((MPPText)AppDelegate.lang.HPVDictionary["kFRMProgressLines_Nonworking_day"]).ToString()
            };

            // Both messages are read once here and reused for every save attempt.
            _msgWeeklyError = ((MPPText)AppDelegate.lang.HPVDictionary["kFRMProgressLines_WeeklyErrMsg"]).ToString();
            _msgWarning = ((MPPText)AppDelegate.lang.HPVDictionary["kFRMProgressLines_WarningMsg"]).ToString();
        }

        /// <summary>
        /// Returns at once when the document lacks the rights for progress lines. Otherwise it runs
        /// a modal session: the loop steps the session and the default run loop until
        /// RunModalSession reports something other than Continues, which happens after StopModal in
        /// WindowWillClose. Then it ends the session.
        /// </summary>
        public void showDialog()
        {
            if (!_document.CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.progressLines)) { return; }
            
            // Using Window here is what loads the nib on the three-argument path, so AwakeFromNib
            // has run before the loop starts.
            Window.Center();
            running = true;
            session = NSApplication.SharedApplication.BeginModalSession(Window);

            var returned = (int)NSRunResponse.Continues;
            while (running && returned == (int)NSRunResponse.Continues)
            {
                returned = (int)NSApplication.SharedApplication.RunModalSession(session);
                // Runs the default run loop between session steps so that its other sources are
                // served while the dialog is open.
                NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
            }

            // Always paired with BeginModalSession above. Control returns to the caller only after
            // this call.
            NSApplication.SharedApplication.EndModalSession(session);

        }

        /// <summary>
        /// Every close of the window, whether through OK, Cancel or the title bar, stops the modal
        /// session that showDialog runs.
        /// </summary>
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            // End the application's modal loop
            NSApplication.SharedApplication.StopModal();
        }

        /// <summary>
        /// Also closes the shared color panel, which the color wells may have opened, so that it
        /// does not stay on screen after the dialog is gone.
        /// </summary>
        public override void Close()
        {
            NSColorPanel.SharedColorPanel?.Close();
            base.Close();
        }

        /// <summary>
        /// Gives the content view focus first, then records the dialog opening under the class
        /// name.
        /// </summary>
        public override void WindowDidLoad()
        {
            base.WindowDidLoad();

            // set focus
            Window.MakeFirstResponder(Window.ContentView);

            Tracking.Track_DialogOpened(GetType().Name);
        }

        /// <summary>
        /// The grid gets each key first. Only keys the grid does not handle continue to the base
        /// class.
        /// </summary>
        public override void KeyDown(NSEvent theEvent)
        {
            if (selectedDatesGrid.PerformKeyDown(theEvent))
                return;
            base.KeyDown(theEvent);
        }

        /// <summary>
        /// Handle returned by BeginModalSession, needed to step the session and to end it.
        /// </summary>
        nint session;
        /// <summary>
        /// Loop flag that showDialog sets before stepping the session.
        /// </summary>
        bool running;

        [Action("alwaysDisplayRadioButtonsStateChanged:")]
        private void alwaysDisplayRadioButtonsStateChanged(NSObject sender)
        {
        }

        /// <summary>
        /// Enables the custom date picker only when the custom-date radio is on. With neither radio
        /// on, the picker keeps whatever state it had.
        /// </summary>
        [Action("beginAtRadioButtonsStateChanged:")]
        private void beginAtRadioButtonsStateChanged(NSObject sender)
        {
            if (projectStartRadioButton.State == NSCellStateValue.On)
            {
                datePicker.Enabled = false;
            }
            else if (dateRadioButton.State == NSCellStateValue.On)
            {
                datePicker.Enabled = true;
            }
        }

        [Action("dailyRadioButtonsStateChanged:")]
        private void dailyRadioButtonsStateChanged(NSObject sender)
        {
        }

        /// <summary>
        /// Keeps exactly one monthly option editable: the day stepper group or the ordinal group.
        /// With neither radio on, both groups keep their current states.
        /// </summary>
        [Action("monthlyRadioButtonsStateChanged:")]
        private void monthlyRadioButtonsStateChanged(NSObject sender)
        {
            if (monthlyDayRadioButton.State == NSCellStateValue.On)
            {
                EnableMonthlyDayControls(true);
                EnableMonthlyTheControls(false);
            }
            else if (monthlyTheRadioButton.State == NSCellStateValue.On)
            {
                EnableMonthlyDayControls(false);
                EnableMonthlyTheControls(true);
            }
        }

        [Action("progressLineRelationRadioButtonsStateChanged:")]
        private void progressLineRelationRadioButtonsStateChanged(NSObject sender)
        {
        }

        /// <summary>
        /// Shows only the view of the selected rule and retitles the shared box for it. For the
        /// monthly rule it also runs the monthly handler again, so only the controls of the chosen
        /// monthly option stay enabled.
        /// </summary>
        [Action("recurrenceRadioButtonsStateChanged:")]
        private void recurrenceRadioButtonsStateChanged(NSObject sender)
        {
            if (dailyRadioButton.State == NSCellStateValue.On)
            {
                dailyBox.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_GDaily"));
                dailyView.Hidden = false;
                weeklyView.Hidden = true;
                monthlyView.Hidden = true;
            }
            else if (weeklyRadioButton.State == NSCellStateValue.On)
            {
                dailyBox.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_GWeekly"));
                dailyView.Hidden = true;
                weeklyView.Hidden = false;
                monthlyView.Hidden = true;
            }
            else if (monthlyRadioButton.State == NSCellStateValue.On)
            {
                dailyBox.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMProgressLines_GMonthly"));
                dailyView.Hidden = true;
                weeklyView.Hidden = true;
                monthlyView.Hidden = false;
                monthlyRadioButtonsStateChanged(dayRadioButton);
            }
        }

        /// <summary>
        /// The outlets below are connected by the nib when the window loads, and they are null
        /// before that.
        /// </summary>
        [Outlet] NSButton actualPlanRadioButton { get; set; }

        [Outlet] NSTextField allOtherProgressLabel { get; set; }

        [Outlet] NSBox alwaysDisplayBox { get; set; }

        [Outlet] NSButton alwaysDisplayCheckBox { get; set; }

        [Outlet] NSButton atCurrentDateRadioButton { get; set; }

        [Outlet] NSButton atProjectStatusRadioButton { get; set; }

        [Outlet] NSButton baselinePlanRadioButton { get; set; }

        [Outlet] NSTextField beginAtLabel { get; set; }

        [Outlet] NSButton cancelButton { get; set; }

        [Outlet] NSButton changeFontButton { get; set; }

        [Outlet] NSTextField currentProgressLabel { get; set; }

        [Outlet] NSBox dailyBox { get; set; }

        [Outlet] NSButton dailyRadioButton { get; set; }

        [Outlet] NSView dailyView { get; set; }

        [Outlet] NSTabViewItem dateAndIntervalsTabItem { get; set; }

        [Outlet] NSBox dateDisplayBox { get; set; }

        [Outlet] MPPFieldEditor datePicker { get; set; }

        [Outlet] NSButton dateRadioButton { get; set; }

        [Outlet] StrictComboBox dayComboBox { get; set; }

        [Outlet] NSButton dayRadioButton { get; set; }

        [Outlet] MPPFieldEditor dayStepper { get; set; }

        [Outlet] NSButton deleteButton { get; set; }

        [Outlet] NSBox displayProgressLinesBox { get; set; }

        [Outlet] NSButton displayProgressLinesCheckBox { get; set; }

        [Outlet] NSBox displayProgressLinesRelationBox { get; set; }

        [Outlet] NSBox displaySelectedBox { get; set; }

        [Outlet] NSButton displaySelectedCheckBox { get; set; }

        [Outlet] StrictComboBox everyComboBox { get; set; }

        [Outlet] StrictComboBox everyWeeklyComboBox { get; set; }

        [Outlet] StrictComboBox formatComboBox { get; set; }

        [Outlet] NSTextField formatLabel { get; set; }

        [Outlet] NSButton fridayCheckBox { get; set; }

        [Outlet] NSButton helpBtn { get; set; }

        [Outlet] NSButton leftBottomImageButton { get; set; }

        [Outlet] NSButton leftTopImageButton { get; set; }

        [Outlet] NSColorWell lineColorAllOtherColorPicker { get; set; }

        [Outlet] NSColorWell lineColorCurrentProgressColorPicker { get; set; }

        [Outlet] NSTextField lineColorLabel { get; set; }

        [Outlet] NSBox lineStyleBox { get; set; }

        [Outlet] NSTabViewItem lineStylesTabItem { get; set; }

        [Outlet] NSPopUpButton lineTypeAllOtherComboBox { get; set; }

        [Outlet] NSPopUpButton lineTypeCurrentProgressComboBox { get; set; }

        [Outlet] NSButton mondayCheckBox { get; set; }

        [Outlet] NSTextField monthDayLabel { get; set; }

        [Outlet] NSButton monthlyDayRadioButton { get; set; }

        [Outlet] NSButton monthlyRadioButton { get; set; }

        [Outlet] NSButton monthlyTheRadioButton { get; set; }

        [Outlet] NSView monthlyView { get; set; }

        [Outlet] NSTextField monthTheLabel { get; set; }

        [Outlet] NSTextField ofDayLabel { get; set; }

        [Outlet] NSTextField ofTheLabel { get; set; }

        [Outlet] NSButton okButton { get; set; }

        [Outlet] NSColorWell pointColorAllOtherColorPicker { get; set; }

        [Outlet] NSColorWell pointColorCurrentProgressColorPicker { get; set; }

        [Outlet] NSTextField pointColorLabel { get; set; }

        [Outlet] NSTextField pointShapeLabel { get; set; }

        [Outlet] NSBox progressLineTypeBox { get; set; }

        [Outlet] NSTextField progressLineTypeLabel { get; set; }

        [Outlet] NSButton projectStartRadioButton { get; set; }

        [Outlet] NSButton rightBottomImageButton { get; set; }

        [Outlet] NSButton rightTopImageButton { get; set; }

        [Outlet] NSButton saturdayCheckBox { get; set; }

        [Outlet] EditableGrid selectedDatesGrid { get; set; }

        [Outlet] NSPopUpButton shapeAllOtherComboBox { get; set; }

        [Outlet] NSPopUpButton shapeCurrentProgressComboBox { get; set; }

        [Outlet] NSButton showDateCheckBox { get; set; }

        [Outlet] NSButton sundayCheckBox { get; set; }

        [Outlet] StrictComboBox theFirstComboBox { get; set; }

        [Outlet] StrictComboBox theSecondComboBox { get; set; }

        [Outlet] StrictComboBox theThirdComboBox { get; set; }

        [Outlet] NSButton thursdayCheckBox { get; set; }

        [Outlet] NSButton tuesdayCheckBox { get; set; }

        [Outlet] NSButton wednesdayCheckBox { get; set; }

        [Outlet] NSButton weeklyRadioButton { get; set; }

        [Outlet] NSView weeklyView { get; set; }

        [Outlet] NSTextField weekOnLabel { get; set; }

        [Outlet] NSButton workdayRadioButton { get; set; }

        /// <summary>
        /// Disposes each connected outlet and clears its property. The null checks make a second
        /// call do nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (actualPlanRadioButton != null) {
                actualPlanRadioButton.Dispose();
                actualPlanRadioButton = null;
            }

            if (allOtherProgressLabel != null) {
                allOtherProgressLabel.Dispose();
                allOtherProgressLabel = null;
            }

            if (alwaysDisplayBox != null) {
                alwaysDisplayBox.Dispose();
                alwaysDisplayBox = null;
            }

            if (alwaysDisplayCheckBox != null) {
                alwaysDisplayCheckBox.Dispose();
                alwaysDisplayCheckBox = null;
            }

            if (atCurrentDateRadioButton != null) {
                atCurrentDateRadioButton.Dispose();
                atCurrentDateRadioButton = null;
            }

            if (atProjectStatusRadioButton != null) {
                atProjectStatusRadioButton.Dispose();
                atProjectStatusRadioButton = null;
            }

            if (baselinePlanRadioButton != null) {
                baselinePlanRadioButton.Dispose();
                baselinePlanRadioButton = null;
            }

            if (beginAtLabel != null) {
                beginAtLabel.Dispose();
                beginAtLabel = null;
            }

            if (cancelButton != null) {
                cancelButton.Dispose();
                cancelButton = null;
            }

            if (changeFontButton != null) {
                changeFontButton.Dispose();
                changeFontButton = null;
            }

            if (currentProgressLabel != null) {
                currentProgressLabel.Dispose();
                currentProgressLabel = null;
            }

            if (dailyBox != null) {
                dailyBox.Dispose();
                dailyBox = null;
            }

            if (dailyRadioButton != null) {
                dailyRadioButton.Dispose();
                dailyRadioButton = null;
            }

            if (dailyView != null) {
                dailyView.Dispose();
                dailyView = null;
            }

            if (dateAndIntervalsTabItem != null) {
                dateAndIntervalsTabItem.Dispose();
                dateAndIntervalsTabItem = null;
            }

            if (dateDisplayBox != null) {
                dateDisplayBox.Dispose();
                dateDisplayBox = null;
            }

            if (datePicker != null) {
                datePicker.Dispose();
                datePicker = null;
            }

            if (dateRadioButton != null) {
                dateRadioButton.Dispose();
                dateRadioButton = null;
            }

            if (dayComboBox != null) {
                dayComboBox.Dispose();
                dayComboBox = null;
            }

            if (dayRadioButton != null) {
                dayRadioButton.Dispose();
                dayRadioButton = null;
            }

            if (dayStepper != null) {
                dayStepper.Dispose();
                dayStepper = null;
            }

            if (deleteButton != null) {
                deleteButton.Dispose();
                deleteButton = null;
            }

            if (displayProgressLinesBox != null) {
                displayProgressLinesBox.Dispose();
                displayProgressLinesBox = null;
            }

            if (displayProgressLinesCheckBox != null) {
                displayProgressLinesCheckBox.Dispose();
                displayProgressLinesCheckBox = null;
            }

            if (displayProgressLinesRelationBox != null) {
                displayProgressLinesRelationBox.Dispose();
                displayProgressLinesRelationBox = null;
            }

            if (displaySelectedBox != null) {
                displaySelectedBox.Dispose();
                displaySelectedBox = null;
            }

            if (displaySelectedCheckBox != null) {
                displaySelectedCheckBox.Dispose();
                displaySelectedCheckBox = null;
            }

            if (everyComboBox != null) {
                everyComboBox.Dispose();
                everyComboBox = null;
            }

            if (everyWeeklyComboBox != null) {
                everyWeeklyComboBox.Dispose();
                everyWeeklyComboBox = null;
            }

            if (formatComboBox != null) {
                formatComboBox.Dispose();
                formatComboBox = null;
            }

            if (formatLabel != null) {
                formatLabel.Dispose();
                formatLabel = null;
            }

            if (fridayCheckBox != null) {
                fridayCheckBox.Dispose();
                fridayCheckBox = null;
            }

            if (leftBottomImageButton != null) {
                leftBottomImageButton.Dispose();
                leftBottomImageButton = null;
            }

            if (leftTopImageButton != null) {
                leftTopImageButton.Dispose();
                leftTopImageButton = null;
            }

            if (lineColorAllOtherColorPicker != null) {
                lineColorAllOtherColorPicker.Dispose();
                lineColorAllOtherColorPicker = null;
            }

            if (lineColorCurrentProgressColorPicker != null) {
                lineColorCurrentProgressColorPicker.Dispose();
                lineColorCurrentProgressColorPicker = null;
            }

            if (lineColorLabel != null) {
                lineColorLabel.Dispose();
                lineColorLabel = null;
            }

            if (lineStyleBox != null) {
                lineStyleBox.Dispose();
                lineStyleBox = null;
            }

            if (lineStylesTabItem != null) {
                lineStylesTabItem.Dispose();
                lineStylesTabItem = null;
            }

            if (lineTypeAllOtherComboBox != null) {
                lineTypeAllOtherComboBox.Dispose();
                lineTypeAllOtherComboBox = null;
            }

            if (lineTypeCurrentProgressComboBox != null) {
                lineTypeCurrentProgressComboBox.Dispose();
                lineTypeCurrentProgressComboBox = null;
            }

            if (mondayCheckBox != null) {
                mondayCheckBox.Dispose();
                mondayCheckBox = null;
            }

            if (monthDayLabel != null) {
                monthDayLabel.Dispose();
                monthDayLabel = null;
            }

            if (monthlyDayRadioButton != null) {
                monthlyDayRadioButton.Dispose();
                monthlyDayRadioButton = null;
            }

            if (monthlyRadioButton != null) {
                monthlyRadioButton.Dispose();
                monthlyRadioButton = null;
            }

            if (monthlyTheRadioButton != null) {
                monthlyTheRadioButton.Dispose();
                monthlyTheRadioButton = null;
            }

            if (monthlyView != null) {
                monthlyView.Dispose();
                monthlyView = null;
            }

            if (monthTheLabel != null) {
                monthTheLabel.Dispose();
                monthTheLabel = null;
            }

            if (ofDayLabel != null) {
                ofDayLabel.Dispose();
                ofDayLabel = null;
            }

            if (ofTheLabel != null) {
                ofTheLabel.Dispose();
                ofTheLabel = null;
            }

            if (okButton != null) {
                okButton.Dispose();
                okButton = null;
            }

            if (pointColorAllOtherColorPicker != null) {
                pointColorAllOtherColorPicker.Dispose();
                pointColorAllOtherColorPicker = null;
            }

            if (pointColorCurrentProgressColorPicker != null) {
                pointColorCurrentProgressColorPicker.Dispose();
                pointColorCurrentProgressColorPicker = null;
            }

            if (pointColorLabel != null) {
                pointColorLabel.Dispose();
                pointColorLabel = null;
            }

            if (pointShapeLabel != null) {
                pointShapeLabel.Dispose();
                pointShapeLabel = null;
            }

            if (progressLineTypeBox != null) {
                progressLineTypeBox.Dispose();
                progressLineTypeBox = null;
            }

            if (progressLineTypeLabel != null) {
                progressLineTypeLabel.Dispose();
                progressLineTypeLabel = null;
            }

            if (projectStartRadioButton != null) {
                projectStartRadioButton.Dispose();
                projectStartRadioButton = null;
            }

            if (rightBottomImageButton != null) {
                rightBottomImageButton.Dispose();
                rightBottomImageButton = null;
            }

            if (rightTopImageButton != null) {
                rightTopImageButton.Dispose();
                rightTopImageButton = null;
            }

            if (saturdayCheckBox != null) {
                saturdayCheckBox.Dispose();
                saturdayCheckBox = null;
            }

            if (selectedDatesGrid != null) {
                selectedDatesGrid.Dispose();
                selectedDatesGrid = null;
            }

            if (shapeAllOtherComboBox != null) {
                shapeAllOtherComboBox.Dispose();
                shapeAllOtherComboBox = null;
            }

            if (shapeCurrentProgressComboBox != null) {
                shapeCurrentProgressComboBox.Dispose();
                shapeCurrentProgressComboBox = null;
            }

            if (showDateCheckBox != null) {
                showDateCheckBox.Dispose();
                showDateCheckBox = null;
            }

            if (sundayCheckBox != null) {
                sundayCheckBox.Dispose();
                sundayCheckBox = null;
            }

            if (theFirstComboBox != null) {
                theFirstComboBox.Dispose();
                theFirstComboBox = null;
            }

            if (theSecondComboBox != null) {
                theSecondComboBox.Dispose();
                theSecondComboBox = null;
            }

            if (theThirdComboBox != null) {
                theThirdComboBox.Dispose();
                theThirdComboBox = null;
            }

            if (thursdayCheckBox != null) {
                thursdayCheckBox.Dispose();
                thursdayCheckBox = null;
            }

            if (tuesdayCheckBox != null) {
                tuesdayCheckBox.Dispose();
                tuesdayCheckBox = null;
            }

            if (wednesdayCheckBox != null) {
                wednesdayCheckBox.Dispose();
                wednesdayCheckBox = null;
            }

            if (weeklyRadioButton != null) {
                weeklyRadioButton.Dispose();
                weeklyRadioButton = null;
            }

            if (weeklyView != null) {
                weeklyView.Dispose();
                weeklyView = null;
            }

            if (weekOnLabel != null) {
                weekOnLabel.Dispose();
                weekOnLabel = null;
            }

            if (workdayRadioButton != null) {
                workdayRadioButton.Dispose();
                workdayRadioButton = null;
            }

            if (helpBtn != null) {
                helpBtn.Dispose();
                helpBtn = null;
            }
        }
    }
}
