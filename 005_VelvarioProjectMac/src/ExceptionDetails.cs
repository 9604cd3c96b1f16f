/*
 * Drives a macOS dialog that edits one MPXCalendarException: whether it is working or nonworking,
 * up to three working-time intervals, a daily, weekly, monthly or yearly recurrence pattern, and a
 * start and end date. The constructor taking an exception stores it, and AwakeFromNib copies its
 * values into the nib outlets, fills the grid, combo boxes and steppers, and wires the event
 * handlers. Most handlers write the changed value straight into the shared _exception and call
 * UpdateOccurrencesNumber to recount occurrences. OK re-reads every control through
 * ValidateAndSetException, raises ExceptionWasModified and closes the window. showDialog runs the
 * window in a modal session that WindowWillClose ends.
 */
using Foundation;
using System; 
using AppKit;
using System.IO; 
using Velvario.CommonAppLogic;
using ObjCRuntime;
using Newtonsoft.Json;
using System.Collections.Generic;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using static Velvario.CommonAppLogic.GridViewModelPackage;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

namespace Velvario.ProjectMac
{
	public partial class ExceptionDetails : AppKit.NSWindowController
	{
		/// <summary>
		/// The exception being edited. Handlers change it in place while the dialog is open, and
		/// Cancel only closes the window without restoring earlier values.
		/// </summary>
		private MPXCalendarException _exception;
		/// <summary>
		/// Culture used to format and parse the yearly "d MMMM" date. It is taken from the app
		/// language when the exception constructor runs.
		/// </summary>
		private CultureInfo _cultureInfo;
		/// <summary>
		/// Invoked with the same _exception object after OK passes validation. When it is null the
		/// dialog simply closes.
		/// </summary>
		public Action<MPXCalendarException> ExceptionWasModified;

		/// <summary>
		/// Localized alert texts loaded by SetLanguage in every language. _warningStartEarlier,
		/// _warningStartIntervalLater and _warningInvalidValue are the ones the validation methods
		/// show.
		/// </summary>
		private string _warningStartEarlier;
		private string _warningStartTimeBefore;
		private string _warningStartIntervalLater;
		private string _warningInvalidValue;
		/// <summary>
		/// Modal session handle and loop flag, shared between showDialog, which sets running and
		/// loops, and WindowWillClose, which clears it.
		/// </summary>
		private nint session;
		private bool running=false;

		#region Constructors

			/// <summary>
			/// Loads the nib named ExceptionDetails but leaves _exception unset. AwakeFromNib reads
			/// _exception, so a caller that shows the dialog goes through the constructor taking an
			/// exception.
			/// </summary>
			public ExceptionDetails () : base ("ExceptionDetails")
			{
			}

			/// <summary>
			/// Used by the Objective-C runtime to wrap an existing native object. It sets no
			/// exception either.
			/// </summary>
			public ExceptionDetails (NativeHandle handle) : base (handle)
			{
				Initialize ();
			}

			[Export ("initWithCoder:")]
			public ExceptionDetails (NSCoder coder) : base (coder)
			{
				Initialize ();
			}

			/// <summary>
			/// The constructor that supplies the exception and the culture that AwakeFromNib and
			/// every handler rely on.
			/// </summary>
			public ExceptionDetails(MPXCalendarException exception) : base("ExceptionDetails")
			{
				_exception = exception;
				_cultureInfo = AppDelegate.lang.CurrentCulture;
			}
		#endregion

		#region Private Helpers

			void Initialize ()
			{
			}

			/// <summary>
			/// Binds startField to the exception's FromDate as an MPPDate and shows it in the
			/// file's default date pattern. Picker changes go to HandleDateChange.
			/// </summary>
			private void SetupStartDate(MPXCalendarException exception)
			{
				MPPDate fromDate = new MPPDate(exception.ParentFile, exception.FromDate);
				startField.mppData = fromDate;
				startField.mppDataType = MPPFieldType.MPPDate;
				startField.parentFile = exception.ParentFile;
				startField.SetText(fromDate.ToString(exception.ParentFile.OptionsViewDate.Default));
				// The picker's DateFormat comes from the same default entry of
				// OptionsViewDate.Patterns used for the text above, so typed and picked dates
				// share one pattern.
				startField.DateFormat = ((DateFormat)exception.ParentFile.OptionsViewDate.Patterns[exception.ParentFile.OptionsViewDate.Default]).Pattern;
				startField.datePickerShowsClock = false; //i.e. it WILL show the calendar
				startField.IsPlaceHolderShown = false;
				startField.DatePickerValueChanged += new Action (HandleDateChange);
			}

			/// <summary>
			/// Mirrors SetupStartDate for the end field and ToDate. Both fields share
			/// HandleDateChange, which reads both pickers whichever one changed.
			/// </summary>
			private void SetupEndByDate(MPXCalendarException exception)
			{
				MPPDate toDate = new MPPDate(exception.ParentFile, exception.ToDate);
				endField.mppData = toDate;
				endField.mppDataType = MPPFieldType.MPPDate;
				endField.parentFile = exception.ParentFile;
				endField.SetText(toDate.ToString(exception.ParentFile.OptionsViewDate.Default));
				endField.DateFormat = ((DateFormat)exception.ParentFile.OptionsViewDate.Patterns[exception.ParentFile.OptionsViewDate.Default]).Pattern;
				endField.datePickerShowsClock = false; //i.e. it WILL show the calendar
				endField.IsPlaceHolderShown = false;
				endField.DatePickerValueChanged += new Action(HandleDateChange);

			}

			private void SetupMppFields()
			{
				SetupStartDate(_exception);
				SetupEndByDate(_exception);
			}

			/// <summary>
			/// Configures the working-times grid as two columns, From and To, with single-cell
			/// selection and no trailing blank rows, then fills it. Filling reads
			/// workingTimesRadioButton, so AwakeFromNib sets that button before calling this.
			/// </summary>
			public void SetupWorkingTimesGrid()
			{
				workingTimesGrid.CanEdit = true;
				workingTimesGrid.canReorderRowsByDraggingColumn = -1;

				// now set the grid properties
				workingTimesGrid.canResizeColumns = false;
				workingTimesGrid.canReorderColumns = false;
				workingTimesGrid.canSelectCells = true;
				workingTimesGrid.canSelectMultipleCells = false;
				workingTimesGrid.canSelectColumns = false;
				workingTimesGrid.canSelectMultipleCells = false;
				workingTimesGrid.parentFile = _exception.ParentFile;
				workingTimesGrid.trailingEmptyRowsCount = 0;

				// setup the header panel
				workingTimesGrid.headerContent = new List<GridCellViewModelPackage>();
				GridCellViewModelPackage from = new GridCellViewModelPackage();
				// Header captions reuse the From and To strings with colons stripped.
				from.text = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMPrint_From").Replace(":", ""));
				GridCellViewModelPackage to = new GridCellViewModelPackage();
				to.text = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kFRMPrint_To").Replace(":", ""));
				// Width is split evenly after taking 3 points off the scroll view frame. For
				// example, a 403-point frame gives 400 and two columns of 200; the int cast drops
				// any half point.
				NFloat width = workingTimesGrid.EnclosingScrollView.Frame.Width - 3;
				from.width = (int)(width/2);
				to.width = (int)(width / 2);
				workingTimesGrid.RowHeight = 24;
				workingTimesGrid.headerContent.Add(from);
				workingTimesGrid.headerContent.Add(to);
				workingTimesGrid.headerHeight = 22;
				workingTimesGrid.headerContent.ForEach(header =>
				{
					header.textAlignment = 1;
					header.isEditable = true;
					header.dataType = MPPFieldType.MPPDuration;
				});
				// now populate the grid values
				InitializeCellValuesForWorkingTimesGrid();
			}

	//setup working times

		private void InitializeCellValuesForWorkingTimesGrid()
		{
			// Rebuilds the rows from _exception and always ends with at least three rows. With
			// Working times selected, interval 1 fills the first row, and intervals 2 and 3 add
			// rows only when Interval2 or Interval3 is positive. With Nonworking selected,
			// IsWorking is cleared and all three rows are blank.
			workingTimesGrid.gridContent = new List<List<GridCellViewModelPackage>>();

			if (workingTimesRadioButton.State == NSCellStateValue.On) //WorkingTimes
			{
				int day;
				if (!_exception.IsWorking)
				{
					// An exception that is not yet working first takes the parent calendar's hours
					// for FromDate's weekday. DayOfWeek counts from Sunday = 0 and
					// getCalendarHours receives it plus one, so a Wednesday (3) asks for day 4.
					day = (int)_exception.FromDate.DayOfWeek;
					_exception.SetIntervals(_exception.ParentCalendar.getCalendarHours(day + 1));
					_exception.IsWorking = true;
				}

                // Always true here once the branch above ran, since that block sets IsWorking.
                if (_exception.IsWorking)
				{
					List<GridCellViewModelPackage> content = new List<GridCellViewModelPackage>();
					// Times are shown in the current culture's short time pattern, and
					// ValidateAndSetWorkingTimes reads them back with DateTime.TryParse.
					content.Add(new GridCellViewModelPackage { isEditable = true, text = _exception.FromTime1.ToShortTimeString() });
					content.Add(new GridCellViewModelPackage { isEditable = true, text = _exception.ToTime1.ToShortTimeString() });

					workingTimesGrid.gridContent.Add(content);

					if (_exception.Interval2 > 0)
					{
						content = new List<GridCellViewModelPackage>();
						content.Add(new GridCellViewModelPackage { isEditable = true, text = _exception.FromTime2.ToShortTimeString() });
						content.Add(new GridCellViewModelPackage { isEditable = true, text = _exception.ToTime2.ToShortTimeString() });

						workingTimesGrid.gridContent.Add(content);
					}

					if (_exception.Interval3 > 0)
					{
						content = new List<GridCellViewModelPackage>();
						content.Add(new GridCellViewModelPackage { isEditable = true, text = _exception.FromTime3.ToShortTimeString() });
						content.Add(new GridCellViewModelPackage { isEditable = true, text = _exception.ToTime3.ToShortTimeString() });
						workingTimesGrid.gridContent.Add(content);
					}

				}
			}
			else
				_exception.IsWorking = false;

			// Pads with blank editable rows up to three. For example, an exception with one
			// interval gets two empty rows, and empty rows are skipped on save.
			for (int i = workingTimesGrid.gridContent.Count; i < 3; i++)
			{
				List<GridCellViewModelPackage> content = new List<GridCellViewModelPackage>();
				if (workingTimesRadioButton.State == NSCellStateValue.On) //WorkingTimes
				{
					content.Add(new GridCellViewModelPackage { isEditable = true, text = "" });
					content.Add(new GridCellViewModelPackage { isEditable = true, text = "" });
				}
				else
				{
					content.Add(new GridCellViewModelPackage { isEditable = true, text = "" });
					content.Add(new GridCellViewModelPackage { isEditable = true, text = "" });
				}
				workingTimesGrid.gridContent.Add(content);
			}

			// Called last, once gridContent holds every row.
			workingTimesGrid.Populate();
		}
		#endregion
		#region Radio button clicked event handlers

		/// <summary>
		/// Shows the controls for the selected recurrence button and hides the rest. Outside
		/// initialization it also sets Units to match, taking the plain or Adv form from the inner
		/// monthly or yearly option, and recounts occurrences. During initialization Units is left
		/// as loaded.
		/// </summary>
		private void RefreshRecurrencePattern(bool isInInitializationPhase)
		{
			if (yearlyRadioButton.State == NSCellStateValue.On)
			{
				// Hide calls run before the show call because daily and weekly share
				// recurEveryLabel, recurDays and the suffix label. Showing last leaves those
				// shared controls visible.
				HideDailyControls(true);
				HideWeeklyControls(true);
				HideMontlyControls(true);
				HideYearlyControls(false);
				if (!isInInitializationPhase)
				{
					_exception.Units = onYearlyRadioButton.State == NSCellStateValue.On ?
									   MPXCalendarException.RecurrenceType.Yearly :
									   MPXCalendarException.RecurrenceType.YearlyAdv;
				}
			}
			else if (monthlyRadioButton.State == NSCellStateValue.On)
			{
				HideDailyControls(true);
				HideWeeklyControls(true);
				HideYearlyControls(true);
				HideMontlyControls(false);
				if (!isInInitializationPhase)
				{
					_exception.Units = dayMonthlyRadioButton.State == NSCellStateValue.On ?
									   MPXCalendarException.RecurrenceType.Monthly :
									   MPXCalendarException.RecurrenceType.MonthlyAdv;
				}
			}
			else if (weeklyRadioButton.State == NSCellStateValue.On)
			{
				// Weekly and daily reuse one suffix label, so its text is switched on each
				// refresh.
				suffixOfRecurrencePatttern.StringValue = AppDelegate.lang.ValueForKey("kRecurring_WeeksOn");
				HideDailyControls(true);
				HideMontlyControls(true);
				HideYearlyControls(true);
				HideWeeklyControls(false);
				if (!isInInitializationPhase)
				{
					_exception.Units = MPXCalendarException.RecurrenceType.Weekly;
				}
			}
			else if (dailyRadioButton.State == NSCellStateValue.On)
			{
				suffixOfRecurrencePatttern.StringValue = AppDelegate.lang.ValueForKey("kDate_2_Days");
				HideWeeklyControls(true);
				HideMontlyControls(true);
				HideYearlyControls(true);
				HideDailyControls(false);
				if (!isInInitializationPhase)
				{
					_exception.Units = MPXCalendarException.RecurrenceType.Daily;
				}
			}

			if (!isInInitializationPhase)
			{
				UpdateOccurrencesNumber();
			}
		}

		/// <summary>
		/// Daily and weekly controls overlap; weekly adds only dayOfWeekBox. Switching from weekly
		/// to daily therefore hides that box while the shared ones stay visible.
		/// </summary>
		private void HideDailyControls(bool hide)
		{
			recurEveryLabel.Hidden = hide;
			recurDays.Hidden = hide;
			suffixOfRecurrencePatttern.Hidden = hide;
		}

		private void HideWeeklyControls(bool hide)
		{
			recurEveryLabel.Hidden = hide;
			recurDays.Hidden = hide;
			suffixOfRecurrencePatttern.Hidden = hide;
			dayOfWeekBox.Hidden = hide;
		}

		private void HideMontlyControls(bool hide)
		{
			monthlyView.Hidden = hide;
		}

		private void HideYearlyControls(bool hide)
		{
			yearlyView.Hidden = hide;
		}

		/// <summary>
		/// Enables editing only with Working times selected, then rebuilds the rows. Rebuilding may
		/// load calendar hours into _exception or clear IsWorking.
		/// </summary>
		private void RefreshWorkingTimes()
		{
			workingTimesGrid.Enabled = workingTimesRadioButton.State == NSCellStateValue.On;
			//updates MPP Grid
			workingTimesGrid.CanEdit = workingTimesRadioButton.State == NSCellStateValue.On;
			workingTimesGrid.headerContent.ForEach(header =>
			{
				header.isEditable = workingTimesRadioButton.State == NSCellStateValue.On;
			});
			InitializeCellValuesForWorkingTimesGrid();
		}

		#endregion
		/// <summary>
		/// The recur-every field is fixed at 1 and disabled, and the dialog always saves Every = 1.
		/// </summary>
		private void SetupRecurDays()
		{
			recurDays.SetText("1");
			recurDays.mppDataType = MPPFieldType.MPPDuration;
			recurDays.IsPlaceHolderShown = false;
			recurDays.Enabled = false;
		}

		/// <summary>
		/// Occurrences is display only: disabled, starting at 1 and overwritten by
		/// UpdateOccurrencesNumber.
		/// </summary>
		private void SetupOccurrences()
		{
			occurrences.SetText("1");
			occurrences.mppDataType = MPPFieldType.MPPDuration;
			occurrences.IsPlaceHolderShown = false;
			occurrences.Enabled = false;
		}

		
		/// <summary>
		///  Monthly
		/// </summary>
		private void SetUpMonthlyControls()
		{
			// Preselects the day-of-month or The option from Units. For any other pattern the
			// day-of-month option is turned on, so one monthly option is chosen if the user later
			// picks Monthly.
			if ((_exception.Units == MPXCalendarException.RecurrenceType.Monthly) ||
					(_exception.Units == MPXCalendarException.RecurrenceType.MonthlyAdv))
			{
				dayMonthlyRadioButton.State = _exception.Units == MPXCalendarException.RecurrenceType.Monthly ?
															NSCellStateValue.On : NSCellStateValue.Off;
				theMonthlyRadioButton.State = _exception.Units == MPXCalendarException.RecurrenceType.MonthlyAdv ?
															NSCellStateValue.On : NSCellStateValue.Off;
			}
			else
			{
				dayMonthlyRadioButton.State = NSCellStateValue.On;
			}

            // English defaults. SetLanguage replaces them with localized strings for other
            // languages and keeps the selected index.
            List<string> monthWeekNo = new List<string> { "First", "Second", "Third", "Fourth", "Last" };
            theMonthlyFirstComboBox.items = monthWeekNo;
			theMonthlyFirstComboBox.SelectionChanged += (sender, e) => TheMonthlyFirstComboBoxSelectedIndexChanged();
								
			List<string> weekDays = new List<string> { "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday", "Sunday"};
			theMonthlySecondComboBox.items = weekDays;
			theMonthlySecondComboBox.SelectionChanged += (sender, e) => TheMonthlySecondComboBoxSelectedIndexChanged();

			// The stepper shows the stored MonthDay's day when the day option is on and MonthDay
			// was set, otherwise FromDate's day; a FromDate of 14 March gives 14.
			int dayOfMonth = dayMonthlyRadioButton.State == NSCellStateValue.On && _exception.MonthDay != DateTime.MinValue ?
												_exception.MonthDay.Day : _exception.FromDate.Day;

			// Range 1 to 31. The chosen day is stored as new DateTime(1, 1, day), and January of
			// year 1 has 31 days, so every stepper value makes a valid date.
			dayMonthlyStepper.mppData = new TextFieldWithStepper.StepperModel
			{
                Min = 1,
				Max = 31,
				Increment = 1,
				Value = dayOfMonth,
                SpaceBeforeSuffix = false
			};
			dayMonthlyStepper.mppDataType = MPPFieldType.MPPNumber;
			dayMonthlyStepper.parentFile = _exception.ParentFile;
			dayMonthlyStepper.SetText(dayMonthlyStepper.mppData.ToString());
			dayMonthlyStepper.IsPlaceHolderShown = false;
			dayMonthlyStepper.StepperValueChanged += () => DayMonthyStepperValueChanged();

			// The months-interval steppers are fixed at 1 and not editable, matching Every = 1.
			dayMontlyMonthsStepper.mppData = new TextFieldWithStepper.StepperModel
			{
				Min = 1,
				Max = 12,
				Increment = 1,
				Value = 1,
                SpaceBeforeSuffix = false
			};
			dayMontlyMonthsStepper.mppDataType = MPPFieldType.MPPNumber;
			dayMontlyMonthsStepper.parentFile = _exception.ParentFile;
			dayMontlyMonthsStepper.SetText(dayMontlyMonthsStepper.mppData.ToString());
			dayMontlyMonthsStepper.IsPlaceHolderShown = false;
			dayMontlyMonthsStepper.Editable = false;

			// Combo indexes come from the exception only when The is on, else index 0. WeekDay
			// (Sunday = 0) maps to this Monday-first list by (d + 6) % 7, so Sunday 0 becomes 6
			// and Monday 1 becomes 0.
			theMonthlyFirstComboBox.SelectItem(theMonthlyRadioButton.State == NSCellStateValue.On ?
								(int)_exception.MonthWeek : 0);
			theMonthlySecondComboBox.SelectItem(theMonthlyRadioButton.State == NSCellStateValue.On ?
								((int)_exception.WeekDay + 6) % 7 : 0);

			theMonthlyStepper.mppData = new TextFieldWithStepper.StepperModel
			{
				Min = 1,
				Max = 12,
				Increment = 1,
				Value = 1,
                SpaceBeforeSuffix = false
			};
			theMonthlyStepper.mppDataType = MPPFieldType.MPPNumber;
			theMonthlyStepper.parentFile = _exception.ParentFile;
			theMonthlyStepper.SetText(theMonthlyStepper.mppData.ToString());
			theMonthlyStepper.IsPlaceHolderShown = false;
			theMonthlyStepper.Editable = false;
		}

		/// <summary>
		/// Fills the yearly combo boxes in English and preselects On or The from Units, choosing On
		/// when the pattern is not yearly. It then shows the yearly date and selects the stored
		/// week, weekday and month.
		/// </summary>
		private void SetUpYearlyControls()
		{
            List<string> monthWeekNo = new List<string> { "First", "Second", "Third", "Fourth", "Last" };
            theYearlyFirstComboBox.items = monthWeekNo;
			theYearlyFirstComboBox.SelectionChanged += (sender, e) => TheYearlyFirstComboBoxSelectedIndexChanged();

			List<string> weekDays = new List<string> { "Monday", "Tuesday", "Wednesday", "Thursday",
															"Friday", "Saturday", "Sunday"};
			theYearlySecondComboBox.items = weekDays;
			theYearlySecondComboBox.SelectionChanged += (sender, e) => TheYearlySecondComboBoxSelectedIndexChanged();

			List<string> yearMonthNo = new List<string> { "January", "February", "March",
													"April", "May", "June", "July", "August",
													"September", "October", "November", "December"};
			theYearlyThirdComboBox.items = yearMonthNo;
			theYearlyThirdComboBox.SelectionChanged += (sender, e) => TheYearlyThirdComboBoxSelectedIndexChanged();	

			if ((_exception.Units == MPXCalendarException.RecurrenceType.Yearly) ||
						(_exception.Units == MPXCalendarException.RecurrenceType.YearlyAdv))
			{
				onYearlyRadioButton.State = _exception.Units == MPXCalendarException.RecurrenceType.Yearly ?
													NSCellStateValue.On : NSCellStateValue.Off;
				theYearlyRadioButton.State = _exception.Units == MPXCalendarException.RecurrenceType.YearlyAdv ?
													NSCellStateValue.On : NSCellStateValue.Off;
			}
			else
			{
				onYearlyRadioButton.State = NSCellStateValue.On;
			}

			// Uses YearDate when On is chosen and YearDate was set, else FromDate, formatted as "d
			// MMMM" in the dialog culture, e.g. "5 March". ValidateYearlyDate parses this text
			// back with the same format and culture.
			onYearlyTextField.StringValue = onYearlyRadioButton.State == NSCellStateValue.On &&
											_exception.YearDate != DateTime.MinValue ?
													_exception.YearDate.ToString("d MMMM", _cultureInfo) :
													_exception.FromDate.ToString("d MMMM", _cultureInfo);
			// The yearly date updates when editing ends, not on each keystroke.
			onYearlyTextField.EditingEnded += (sender, e) => TextBoxOnYearlyTextChanged();

			theYearlyFirstComboBox.SelectItem(theYearlyRadioButton.State == NSCellStateValue.On ?
								(int)_exception.MonthWeek : 0);
			theYearlySecondComboBox.SelectItem(theYearlyRadioButton.State == NSCellStateValue.On ?
								((int)_exception.WeekDay + 6) % 7 : 0);
			// YearMonth is one-based and the list is zero-based, so YearMonth 3 (March) selects
			// index 2.
			theYearlyThirdComboBox.SelectItem(theYearlyRadioButton.State == NSCellStateValue.On ?
								_exception.YearMonth - 1 : 0);
		}


		#region "Weekly" checkBoxes are checked as per MS Project Behavior and WeekDays values stored in the exception
		/// <summary>
		/// Ticks each day whose flag is set in WeekDays. AwakeFromNib calls this only for weekly
		/// exceptions; for other patterns the boxes keep their nib state.
		/// </summary>
		private void RefreshWeeklyChecks()
		{
			sundayCheck.State = _exception.WeekDays.HasFlag(MPXCalendarException.RecurrenceDays.Sunday) ?
														NSCellStateValue.On : NSCellStateValue.Off;
			mondayCheck.State = _exception.WeekDays.HasFlag(MPXCalendarException.RecurrenceDays.Monday) ?
														NSCellStateValue.On : NSCellStateValue.Off;
			tuesdayCheck.State = _exception.WeekDays.HasFlag(MPXCalendarException.RecurrenceDays.Tuesday) ?
														NSCellStateValue.On : NSCellStateValue.Off;
			wednesdayCheck.State = _exception.WeekDays.HasFlag(MPXCalendarException.RecurrenceDays.Wednesday) ?
														NSCellStateValue.On : NSCellStateValue.Off;
			thursdayCheck.State = _exception.WeekDays.HasFlag(MPXCalendarException.RecurrenceDays.Thursday) ?
														NSCellStateValue.On : NSCellStateValue.Off;
			fridayCheck.State = _exception.WeekDays.HasFlag(MPXCalendarException.RecurrenceDays.Friday) ?
													NSCellStateValue.On : NSCellStateValue.Off;
			saturdayCheck.State = _exception.WeekDays.HasFlag(MPXCalendarException.RecurrenceDays.Saturday) ?
														NSCellStateValue.On : NSCellStateValue.Off;
		}

		/// <summary>
		/// All seven checkboxes share one handler, which rebuilds WeekDays from every box rather
		/// than only the one clicked.
		/// </summary>
		private void SetCheckBoxesActions()
		{
			sundayCheck.Activated += (sender, e) => CheckBoxDayOfTheWeekChanged();
			mondayCheck.Activated += (sender, e) => CheckBoxDayOfTheWeekChanged();
			tuesdayCheck.Activated += (sender, e) => CheckBoxDayOfTheWeekChanged();
			wednesdayCheck.Activated += (sender, e) => CheckBoxDayOfTheWeekChanged();
			thursdayCheck.Activated += (sender, e) => CheckBoxDayOfTheWeekChanged();
			fridayCheck.Activated += (sender, e) => CheckBoxDayOfTheWeekChanged();
			saturdayCheck.Activated += (sender, e) => CheckBoxDayOfTheWeekChanged();
		}
		#endregion

		#region Exception Validation and saving

			//validate and save time
			private bool ValidateAndSetWorkingTimes()
			{
				// Reads the grid rows, validates them and, if all pass, replaces the exception's
				// intervals. It shows a sheet alert and returns false on the first bad row. With
				// Nonworking selected it changes nothing and returns true.
				if (workingTimesRadioButton.State == NSCellStateValue.On) //WorkingTimes:
				{
					// Indexed by grid row. A row left empty keeps DateTime.MinValue, which the
					// save loop treats as no interval.
					DateTime[] starts = new DateTime[3];
					DateTime[] finishes = new DateTime[3];

					// collect all values, and check whether the intervals are valid
					for (int i = 0; i < workingTimesGrid.gridContent.Count; i++)
					{
						// Any parse failure throws into the catch below, which shows the
						// invalid-value alert.
						try
						{
							List<GridCellViewModelPackage> s = workingTimesGrid.gridContent[i];

							// skip rows whose start or end time is empty
							if (String.IsNullOrEmpty(s[0].text) || String.IsNullOrEmpty(s[1].text))
							{
								continue;
							}

							DateTime from, to;
							// The text holds only a time, so TryParse puts both values on the
							// current date.
							if (!DateTime.TryParse(s[0].text, out from) || !DateTime.TryParse(s[1].text, out to))
								throw new Exception();

							// handle 24:00 (as end time of given day)
							if (to.Date == to)
								to = to.AddDays(1);

							// An end time of midnight has just been moved to the next day. That
							// turns 17:00 to 0:00 into an interval ending at the end of the day
							// instead of failing the start-before-end test.
							starts[i] = from;
							finishes[i] = to;

							// Start must be strictly before finish, so equal times such as 9:00 to
							// 9:00 are rejected.
							if (DateTime.Compare(starts[i], finishes[i]) >= 0)
							{
								new NSAlert { MessageText = _warningStartEarlier }.RunSheetModal(Window);
								return false;
							}

							// Compares this row with every other filled row, treating both ranges
							// as closed, so touching ranges count as overlapping. For 8:00-12:00
							// and 12:00-13:00, 8:00 <= 13:00 and 12:00 <= 12:00 both hold and the
							// alert is shown.
							for (int j = 0; j < workingTimesGrid.gridContent.Count; j++)
							{
								if (i != j)
								{
									List<GridCellViewModelPackage> o = workingTimesGrid.gridContent[j];

									// skip rows whose start or end time is empty
									if (String.IsNullOrEmpty(o[0].text) || String.IsNullOrEmpty(o[1].text))
									{
										continue;
									}
									DateTime otherFrom, otherTo;
									if (!DateTime.TryParse(o[0].text, out otherFrom) || !DateTime.TryParse(o[1].text, out otherTo))
										throw new Exception();

									if (starts[i] <= otherTo && otherFrom <= finishes[i])
									{
										new NSAlert { MessageText = _warningStartIntervalLater }.RunSheetModal(Window);
										return false;
									}
								}
							}
						}
						catch (Exception)
						{
							new NSAlert { MessageText = _warningInvalidValue }.RunSheetModal(Window);
							return false;
						}
					}

					// Old intervals are cleared before the rows are written, so a row the user
					// emptied disappears from the exception.
					bool isWorking = false;
					_exception.ClearIntervals();

					// save and store intervals
					for (int i = 0; i < 3; i++)
					{
						if (starts[i] == DateTime.MinValue || finishes[i] == DateTime.MinValue)
							continue;

						// The interval type follows the row position, not a count of filled rows.
						// A value in row 3 is stored as IntervalType 3 even when row 2 is empty.
						_exception.SetInterval(starts[i], finishes[i], (IntervalType)(i + 1));
						isWorking = true;
					}

					// True when at least one row was saved. ValidateAndSetException overwrites
					// this from the radio button afterwards.
					_exception.IsWorking = isWorking;
					return true;
				}
				return true;
			}

			/// <summary>
			/// Commits every control into _exception for OK. It validates working times, sets Units
			/// and the fields of the chosen pattern, forces Every to 1, then checks both dates. On
			/// any failure it shows an alert and returns false, leaving the dialog open; fields
			/// already written stay changed.
			/// </summary>
			private bool ValidateAndSetException()
			{
				// Ends grid editing first so a cell still being typed is part of gridContent when
				// validated.
				workingTimesGrid.EndEditing ();
				if (ValidateAndSetWorkingTimes() == false)
				{
					return false;
				}
				// The radio state decides IsWorking and overrides what ValidateAndSetWorkingTimes
				// set. Working times with an all-empty grid therefore saves a working exception
				// with no intervals.
				_exception.IsWorking = workingTimesRadioButton.State == NSCellStateValue.On;
			
				if (dailyRadioButton.State == NSCellStateValue.On)
				{
					_exception.Units = MPXCalendarException.RecurrenceType.Daily;
				}
				else if (weeklyRadioButton.State == NSCellStateValue.On)
				{
					_exception.Units = MPXCalendarException.RecurrenceType.Weekly;
					SetExceptionWeekDaysFlags();
				}
				else if (monthlyRadioButton.State == NSCellStateValue.On)
				{
					if (dayMonthlyRadioButton.State == NSCellStateValue.On)
					{
						_exception.Units = MPXCalendarException.RecurrenceType.Monthly;
						// The stepper text goes through Convert.ToSingle and then an int cast.
						// "15" becomes 1 January of year 1 with Day 15, and only the day is
						// meaningful.
						_exception.MonthDay = new DateTime(1, 1, (int)(Convert.ToSingle(dayMonthlyStepper.StringValue)));
					}
					else
					{
						_exception.Units = MPXCalendarException.RecurrenceType.MonthlyAdv;
						_exception.MonthWeek = (MPXCalendarException.MonthWeekType)theMonthlyFirstComboBox.SelectedIndex;
						// Inverse of the (d + 6) % 7 mapping used to fill the list. Index 6
						// (Sunday) gives (6 + 1) % 7 = 0, DayOfWeek.Sunday, and index 0 gives
						// Monday.
						_exception.WeekDay = (DayOfWeek)(((int)theMonthlySecondComboBox.SelectedIndex + 1) % 7);
					}
				}
				else if (yearlyRadioButton.State == NSCellStateValue.On)
				{
					if (onYearlyRadioButton.State == NSCellStateValue.On)
					{
						_exception.Units = MPXCalendarException.RecurrenceType.Yearly;
						// ValidateYearlyDate returns DateTime.MinValue when the text does not
						// parse.
						DateTime yearDate = ValidateYearlyDate();
						if (yearDate != DateTime.MinValue)
						{
							_exception.YearDate = yearDate;
						}
						else
						{
							// This alert runs application-modal; the other validation alerts
							// attach to the window as sheets.
							new NSAlert
							{
								MessageText = AppDelegate.lang.ValueForKey("kRecurring_Invalid_Yearly_Day"),
							}.RunModal();
							return false;
						}
					}
					else
					{
						_exception.Units = MPXCalendarException.RecurrenceType.YearlyAdv;
						_exception.MonthWeek = (MPXCalendarException.MonthWeekType)(int)theYearlyFirstComboBox.SelectedIndex;
						_exception.WeekDay = (DayOfWeek)(((int)theYearlySecondComboBox.SelectedIndex + 1) % 7);
						// Index 0 (January) becomes YearMonth 1.
						_exception.YearMonth = (int)theYearlyThirdComboBox.SelectedIndex + 1;
					}
				}

				_exception.Every = 1;

				DateTime dateFrom = DateTime.MinValue;
				DateTime dateTo = DateTime.MaxValue;

				// A picker date that MPPDate marks incorrect or invalid throws into the catch,
				// which shows an alert and keeps the dialog open.
				try
				{
					MPPDate fromDate = new MPPDate(_exception.ParentFile, (DateTime)startField.DateValue);
					if (!fromDate.correct || !fromDate.IsValid())
						throw new Exception();

					MPPDate toDate = new MPPDate(_exception.ParentFile, (DateTime)endField.DateValue);
					if (!toDate.correct || !toDate.IsValid())
						throw new Exception();

					dateFrom = fromDate.Date;
					dateTo = toDate.Date;

				}
				catch
				{
					new NSAlert
					{
						MessageText = AppDelegate.lang.ValueForKey("kRecurring_Invalid_Yearly_Day"),
					}.RunSheetModal (Window);
					return false;
				}

				// verify the interval end is after the start 
				if (DateTime.Compare(dateFrom, dateTo) > 0)
				{
					// Only a start after the end fails. Equal dates pass, e.g. a one-day exception
					// from 4 May to 4 May.
					new NSAlert { MessageText = _warningStartEarlier }.RunSheetModal(Window);
					return false;
				}

				// The dates are written only after every check has passed.
				_exception.FromDate = dateFrom;
				_exception.ToDate = dateTo;

				return true;
			}

			/// <summary>
			/// Builds the WeekDays mask from the seven checkboxes, but only while Units is Weekly;
			/// in other patterns the boxes do not change the exception. Each ticked day adds the
			/// value fromDayOfWeek returns for it into one byte, which is then cast to
			/// RecurrenceDays.
			/// </summary>
			private void SetExceptionWeekDaysFlags()
			{
				if (_exception.Units == MPXCalendarException.RecurrenceType.Weekly)
				{
					List<Tuple<NSButton,int>> recurDays = new List<Tuple<NSButton, int>>();
					// The number paired with each box is its DayOfWeek value, from Sunday = 0 to
					// Saturday = 6.
					recurDays.Add(Tuple.Create(sundayCheck, 0));
					recurDays.Add(Tuple.Create(mondayCheck, 1));
					recurDays.Add(Tuple.Create(tuesdayCheck, 2));
					recurDays.Add(Tuple.Create(wednesdayCheck, 3));
					recurDays.Add(Tuple.Create(thursdayCheck, 4));
					recurDays.Add(Tuple.Create(fridayCheck, 5));
					recurDays.Add(Tuple.Create(saturdayCheck, 6));
					byte daysValue = 0;
					foreach(var tuple in recurDays)
					{
						if(tuple.Item1.State == NSCellStateValue.On)
						{
							daysValue += (byte)_exception.fromDayOfWeek((DayOfWeek)tuple.Item2);
						}
					}
					_exception.WeekDays = (MPXCalendarException.RecurrenceDays)daysValue;
				}
			}

		#endregion

		#region Localizations

			/// <summary>
			/// Localizes titles, labels and combo lists when the app language is not English;
			/// otherwise the nib text and English combo items stay. The warning strings are loaded
			/// in every language.
			/// </summary>
			private void SetLanguage()
			{
                if (AppDelegate.lang.ShortLanguage != "En")
                {
					// The title is the localized format string with the exception name filled in.
					Window.Title = string.Format(AppDelegate.lang.ValueForKey("kExceptionDetailsFor"),
													_exception.Name);

					descriptionLabel.StringValue = AppDelegate.lang.ValueForKey("kSetWorkingTimes");
					nonWorkingRadioButton.Title = AppDelegate.lang.ValueForKey("kNonworking");
					workingTimesRadioButton.Title = AppDelegate.lang.ValueForKey("kWorkingTimes");

					recurrenceLabel.StringValue = AppDelegate.lang.ValueForKey("kRecurring_RecurrencePattern");
					dailyRadioButton.Title = AppDelegate.lang.ValueForKey("kFRMProgressLines_GDaily");
					weeklyRadioButton.Title = AppDelegate.lang.ValueForKey("kFRMProgressLines_GWeekly");
					yearlyRadioButton.Title = AppDelegate.lang.ValueForKey("kRecurring_Yearly");
					suffixOfRecurrencePatttern.StringValue = AppDelegate.lang.ValueForKey("kRecurring_WeeksOn");

					rangeOfRecurrenceLabel.StringValue = AppDelegate.lang.ValueForKey("kRecurring_Range_of_recurrence");
					recurEveryLabel.StringValue = AppDelegate.lang.ValueForKey("kRecurring_RecurEvery");
					occurrencesLabel.StringValue = AppDelegate.lang.ValueForKey("kRecurring_Occurrences");

					sundayCheck.Title = AppDelegate.lang.ValueForKey("kDay_Sunday");
					mondayCheck.Title = AppDelegate.lang.ValueForKey("kDay_Monday");
					tuesdayCheck.Title = AppDelegate.lang.ValueForKey("kDay_Tuesday");
					wednesdayCheck.Title = AppDelegate.lang.ValueForKey("kDay_Wednesday");
					thursdayCheck.Title = AppDelegate.lang.ValueForKey("kDay_Thursday");
					fridayCheck.Title = AppDelegate.lang.ValueForKey("kDay_Friday");
					saturdayCheck.Title = AppDelegate.lang.ValueForKey("kDay_Saturday");

					endByRadioButton.Title = AppDelegate.lang.ValueForKey("kRecurring_End_by");
					endAfterRadioButton.Title = AppDelegate.lang.ValueForKey("kRecurring_End_after");

					startLabel.StringValue = AppDelegate.lang.ValueForKey("kFRMTaskInfo_Gen_Start");

					cancelButton.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kCancel"));
					okButton.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kOK"));
                    helpBtn.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kHelp"));

					monthlyRadioButton.Title = AppDelegate.lang.ValueForKey("kFRMProgressLines_GMonthly");

					// Each combo keeps its selected index across the item swap: the index is
					// saved, the items are replaced and the same index is selected again.
					// AwakeFromNib calls this after the monthly and yearly setup, so selections
					// made from the exception survive.
					int selTheYearlyThirdComboBox = (int)theYearlyThirdComboBox.SelectedIndex;
					theYearlyThirdComboBox.items.Clear();
					List<string> yearMonthNo = new List<string>{ AppDelegate.lang.ValueForKey("kMth_January"),
													AppDelegate.lang.ValueForKey("kMth_February"),
													AppDelegate.lang.ValueForKey("kMth_March"),
													AppDelegate.lang.ValueForKey("kMth_April"),
													AppDelegate.lang.ValueForKey("kMth_May"),
													AppDelegate.lang.ValueForKey("kMth_June"),
													AppDelegate.lang.ValueForKey("kMth_July"),
													AppDelegate.lang.ValueForKey("kMth_August"),
													AppDelegate.lang.ValueForKey("kMth_September"),
													AppDelegate.lang.ValueForKey("kMth_October"),
													AppDelegate.lang.ValueForKey("kMth_November"),
													AppDelegate.lang.ValueForKey("kMth_December")};
					theYearlyThirdComboBox.items = yearMonthNo;
					theYearlyThirdComboBox.SelectItem(selTheYearlyThirdComboBox);
					theYearlyOfLabel.StringValue = AppDelegate.lang.ValueForKey("kFRMProgressLines_of");

					// The localized weekdays keep the Monday-first order, so the (d + 6) % 7 and
					// (index + 1) % 7 mappings still hold.
					List<string> weekDays = new List<string>{ AppDelegate.lang.ValueForKey("kDay_Monday"),
														AppDelegate.lang.ValueForKey("kDay_Tuesday"),
														AppDelegate.lang.ValueForKey("kDay_Wednesday"),
														AppDelegate.lang.ValueForKey("kDay_Thursday"),
														AppDelegate.lang.ValueForKey("kDay_Friday"),
														AppDelegate.lang.ValueForKey("kDay_Saturday"),
														AppDelegate.lang.ValueForKey("kDay_Sunday")};

					int selTheYearlySecondComboBox = (int)theYearlySecondComboBox.SelectedIndex;
					theYearlySecondComboBox.items.Clear();
					theYearlySecondComboBox.items = weekDays;
					theYearlySecondComboBox.SelectItem(selTheYearlySecondComboBox);

					int selTheMonthlySecondComboBox = (int)theMonthlySecondComboBox.SelectedIndex;
					theMonthlySecondComboBox.items.Clear();
					theMonthlySecondComboBox.items = weekDays;
					theMonthlySecondComboBox.SelectItem(selTheMonthlySecondComboBox);

					theYearlyRadioButton.Title = AppDelegate.lang.ValueForKey("kFRMProgressLines_The");
					onYearlyRadioButton.Title = AppDelegate.lang.ValueForKey("kRecurring_On");

					// One localized ordinal list serves both the yearly and monthly first combo
					// boxes.
					List<string> valuesTheYearlyFirst = new List<string>{ AppDelegate.lang.ValueForKey("kFRMProgressLines_First"),
															AppDelegate.lang.ValueForKey("kFRMProgressLines_Second"),
															AppDelegate.lang.ValueForKey("kFRMProgressLines_Third"),
															AppDelegate.lang.ValueForKey("kFRMProgressLines_Fourth"),
															AppDelegate.lang.ValueForKey("kFRMProgressLines_Last")};

					int selTheYearlyFirstComboBox = (int)theYearlyFirstComboBox.SelectedIndex;
					theYearlyFirstComboBox.items.Clear();
					theYearlyFirstComboBox.items = valuesTheYearlyFirst;
					theYearlyFirstComboBox.SelectItem(selTheYearlyFirstComboBox);

					int selTheMonthlyFirstComboBox = (int)theMonthlyFirstComboBox.SelectedIndex;
					theMonthlyFirstComboBox.items.Clear();
					theMonthlyFirstComboBox.items = valuesTheYearlyFirst;
					theMonthlyFirstComboBox.SelectItem(selTheMonthlyFirstComboBox);

					dayMonthlyMonthsLabel.StringValue = theMonthlyMonthsLabel.StringValue = AppDelegate.lang.ValueForKey("kFRMZoom_Custom_Months");
					dayMonthlyOfEveyLabel.StringValue = theMonthlyOfEveryLabel.StringValue = AppDelegate.lang.ValueForKey("kRecurring_Of_Every");
					theMonthlyRadioButton.Title = AppDelegate.lang.ValueForKey("kFRMProgressLines_The");
					dayMonthlyRadioButton.Title = AppDelegate.lang.ValueForKey("kFRMProgressLines_Day");
				}

				// Loaded outside the language check, so alerts have text in English too.
				_warningStartEarlier = AppDelegate.lang.ValueForKey("kWorkingTimes_StartEarlier");
				_warningStartTimeBefore = AppDelegate.lang.ValueForKey("kWorkingTimes_StartTimeBefore");
				_warningStartIntervalLater = AppDelegate.lang.ValueForKey("kWorkingTimes_StartIntervalLater");
				_warningInvalidValue = AppDelegate.lang.ValueForKeyNewLine("kWorkingTimes_InvalidValue");
			}
		#endregion

		#region Lifecycle
		//initial setup of interface outlets programatically inside the Awake
        public override void AwakeFromNib()
		{
			// Runs once the outlets exist, and its order matters. The radio buttons are set from
			// _exception before the grid and pattern controls read them, and handlers are attached
			// after the controls are filled. SetLanguage runs before RefreshRecurrencePattern, so
			// the suffix label ends with the chosen pattern's text rather than the weekly text
			// SetLanguage writes.
			base.AwakeFromNib();
			
			// configure "state" and action for the "cancel" and "ok" buttons
			cancelButton.Activated += (sender, e) => Close();

			// Exactly one of the two working-state buttons is turned on, from IsWorking.
			if(_exception.IsWorking)
			{
				workingTimesRadioButton.State = NSCellStateValue.On;
			}
			else
			{
				nonWorkingRadioButton.State = NSCellStateValue.On;
			}
				
			// Each pattern button is set from Units; monthly and yearly each cover both their
			// plain and Adv forms.
			dailyRadioButton.State = _exception.Units == MPXCalendarException.RecurrenceType.Daily ?
																NSCellStateValue.On : NSCellStateValue.Off;
			weeklyRadioButton.State = _exception.Units == MPXCalendarException.RecurrenceType.Weekly ?
																NSCellStateValue.On : NSCellStateValue.Off;
			monthlyRadioButton.State = (_exception.Units == MPXCalendarException.RecurrenceType.Monthly) ||
									  (_exception.Units == MPXCalendarException.RecurrenceType.MonthlyAdv) ?
																	NSCellStateValue.On : NSCellStateValue.Off;
			yearlyRadioButton.State = (_exception.Units == MPXCalendarException.RecurrenceType.Yearly) ||
										    (_exception.Units == MPXCalendarException.RecurrenceType.YearlyAdv) ?
																	NSCellStateValue.On : NSCellStateValue.Off;

			SetupMppFields();
			SetupWorkingTimesGrid();
			SetupRecurDays();
			SetupOccurrences();
			SetUpMonthlyControls();
			SetUpYearlyControls();
			if (_exception.Units == MPXCalendarException.RecurrenceType.Weekly)
			{
				RefreshWeeklyChecks();
			}
			SetCheckBoxesActions();

			//default actions
			okButton.Activated += (sender, e) =>
			{
                // commit the text the user may still be editing before validating
				Window.MakeFirstResponder(Window.ContentView);
				if(ValidateAndSetException())
				{
					if(ExceptionWasModified != null)
					{
						ExceptionWasModified(_exception);
					}
					Close();
				}
			};

			helpBtn.Activated += (sender, e) => MacUtils.OpenUrl(SolroTro.Funks.ExternalFunkLinkBuilder.GetLink(70));

			// Counts occurrences for the loaded exception so the field shows a value at once.
			UpdateOccurrencesNumber();
			SetLanguage();
			RefreshRecurrencePattern(true);
			// Sets grid enablement from the working button and rebuilds the rows a second time.
			RefreshWorkingTimes();
			// The true argument only enables and disables the monthly and yearly sub-controls;
			// Units and the pattern fields are left as loaded.
			SetMonthlyControlsState(true);
			SetYearlyControlsState(true);
		}
		#endregion

		#region Events
		/// <summary>
		/// Runs when either date picker changes. It copies both picker dates into the exception
		/// without the checks OK applies, recounts occurrences and rewrites both fields.
		/// </summary>
		private void HandleDateChange()
		{
			
			DateTime dateFrom = DateTime.MinValue;
			DateTime dateTo = DateTime.MaxValue;

			dateFrom = (DateTime)startField.DateValue;
			dateTo = (DateTime)endField.DateValue;				

			_exception.FromDate = dateFrom;
			_exception.ToDate = dateTo;

			UpdateOccurrencesNumber();

			// Both fields are rewritten, not only the one that changed, so each shows the file's
			// default date format.
			startField.SetText(GetCorrectDateValue(_exception.FromDate));
			endField.SetText(GetCorrectDateValue(_exception.ToDate));
		}

		/// <summary>
		/// Formats a date through MPPDate with the file's default pattern, as the setup methods do.
		/// </summary>
		private string GetCorrectDateValue(DateTime d)
		{
			MPPDate mPPDate = new MPPDate(_exception.ParentFile, d);
			return mPPDate.ToString(_exception.ParentFile.OptionsViewDate.Default);
		}

		partial void monthlyRadioButtonActivated(NSObject sender)
		{
			// False means the choice is written to the exception and occurrences are recounted.
			SetMonthlyControlsState(false);
		}

		/// <summary>
		/// Enables the controls of the selected monthly option and disables the other's. Outside
		/// initialization it also stores that option's Units and fields and recounts. With neither
		/// option on it does nothing.
		/// </summary>
		private void SetMonthlyControlsState(bool isInInitializationPhase)
		{
			if (dayMonthlyRadioButton.State == NSCellStateValue.On)
			{
				EnableTheMonthlyControls(false);
				EnableDayMonthlyControls(true);
				if(!isInInitializationPhase)
				{
					_exception.Units = MPXCalendarException.RecurrenceType.Monthly;
					// Same text-to-day conversion as in ValidateAndSetException.
					_exception.MonthDay = new DateTime(1, 1, (int)(Convert.ToSingle(dayMonthlyStepper.StringValue)));
					UpdateOccurrencesNumber();
					return;
				}
			}
			else if (theMonthlyRadioButton.State == NSCellStateValue.On)
			{
				EnableTheMonthlyControls(true);
				EnableDayMonthlyControls(false);
				if(!isInInitializationPhase)
				{
					_exception.Units = MPXCalendarException.RecurrenceType.MonthlyAdv;
					_exception.MonthWeek = (MPXCalendarException.MonthWeekType)(int)theMonthlyFirstComboBox.SelectedIndex;
					_exception.WeekDay = (DayOfWeek)(((int)theMonthlySecondComboBox.SelectedIndex + 1) % 7);
					UpdateOccurrencesNumber();
				}
			}
		}

		private void EnableDayMonthlyControls(bool enable)
		{
			dayMonthlyStepper.Enabled = enable;
			dayMonthlyOfEveyLabel.Enabled = enable;
			dayMonthlyMonthsLabel.Enabled = enable;
		}

		private void EnableTheMonthlyControls(bool enable)
		{
			theMonthlyFirstComboBox.Enabled = enable;
			theMonthlySecondComboBox.Enabled = enable;
			theMonthlyOfEveryLabel.Enabled = enable;
			theMonthlyMonthsLabel.Enabled = enable;
		}

		/// <summary>
		/// Stepper changes reach the exception only while the day option is on.
		/// </summary>
		private void DayMonthyStepperValueChanged()
		{
			if (dayMonthlyRadioButton.State == NSCellStateValue.On)
			{
				_exception.MonthDay = new DateTime(1, 1, (int)(Convert.ToSingle(dayMonthlyStepper.StringValue)));
				UpdateOccurrencesNumber();
			}
		}

		private void TheMonthlyFirstComboBoxSelectedIndexChanged()
		{
			// Combo changes reach the exception only while The is on, so picks made under the
			// other option wait until The is chosen.
			if (theMonthlyRadioButton.State == NSCellStateValue.On)
			{
				_exception.MonthWeek = (MPXCalendarException.MonthWeekType)(int)theMonthlyFirstComboBox.SelectedIndex;
				UpdateOccurrencesNumber();
			}
		}

		private void TheMonthlySecondComboBoxSelectedIndexChanged()
		{
			if (theMonthlyRadioButton.State == NSCellStateValue.On)
			{
				_exception.WeekDay = (DayOfWeek)(((int)theMonthlySecondComboBox.SelectedIndex + 1) % 7);
				UpdateOccurrencesNumber();
			}
		}

		partial void yearlyRadioButtonActivated(NSObject sender)
		{
			SetYearlyControlsState(false);
		}

		/// <summary>
		/// Yearly counterpart of SetMonthlyControlsState; its On branch reparses the date text
		/// through ValidateAndSetYearlyDate.
		/// </summary>
		private void SetYearlyControlsState(bool isInInitializationPhase)
		{
			if (onYearlyRadioButton.State == NSCellStateValue.On)
			{
				EnableOnYearlyControls(true);
				EnableTheYearlyControls(false);
				if(!isInInitializationPhase)
				{
					_exception.Units = MPXCalendarException.RecurrenceType.Yearly;
					ValidateAndSetYearlyDate();
				}
			}
			else if (theYearlyRadioButton.State == NSCellStateValue.On)
			{
				EnableOnYearlyControls(false);
				EnableTheYearlyControls(true);
				if(!isInInitializationPhase)
				{
					_exception.Units = MPXCalendarException.RecurrenceType.YearlyAdv;
					_exception.MonthWeek = (MPXCalendarException.MonthWeekType)(int)theYearlyFirstComboBox.SelectedIndex;
					_exception.WeekDay = (DayOfWeek)(((int)theYearlySecondComboBox.SelectedIndex + 1) % 7);
					_exception.YearMonth = (int)theYearlyThirdComboBox.SelectedIndex + 1;
					UpdateOccurrencesNumber();
				}
			}
		}

		private void EnableOnYearlyControls(bool enable)
		{
			onYearlyTextField.Enabled = enable;
		}

		private void EnableTheYearlyControls(bool enable)
		{
			theYearlyFirstComboBox.Enabled = enable;
			theYearlySecondComboBox.Enabled = enable;
			theYearlyThirdComboBox.Enabled = enable;
			theYearlyOfLabel.Enabled = enable;
		}

		private void TextBoxOnYearlyTextChanged()
		{
			// Only the On option uses the typed date, so edits made while The is chosen are
			// ignored until On is selected.
			if(onYearlyRadioButton.State == NSCellStateValue.On)
			{
				ValidateAndSetYearlyDate();
			}
		}

		private void CheckBoxDayOfTheWeekChanged()
		{
			// Rebuilds WeekDays from all boxes, then recounts.
			SetExceptionWeekDaysFlags();
			UpdateOccurrencesNumber();
		}

		private void ValidateAndSetYearlyDate()
		{
			// A parsed date is stored and occurrences are recounted. Unparsable text leaves
			// YearDate unchanged and shows 1 occurrence.
			DateTime yearDate = ValidateYearlyDate();
			if (yearDate != DateTime.MinValue)
			{
				_exception.YearDate = yearDate;
				UpdateOccurrencesNumber();
			}
			else
			{
				occurrences.mppData = 1;
				occurrences.SetText(occurrences.mppData.ToString());
			}
		}

		private void TheYearlyFirstComboBoxSelectedIndexChanged()
		{
			if (theYearlyRadioButton.State == NSCellStateValue.On)
			{
				int index = (int)theYearlyFirstComboBox.SelectedIndex;
				_exception.MonthWeek = (MPXCalendarException.MonthWeekType) index;
				UpdateOccurrencesNumber();
			}
		}

		private void TheYearlySecondComboBoxSelectedIndexChanged()
		{
			if (theYearlyRadioButton.State == NSCellStateValue.On)
			{
				int index = (int)theYearlySecondComboBox.SelectedIndex;
				// Same (index + 1) % 7 mapping; Saturday at index 5 gives 6, DayOfWeek.Saturday.
				_exception.WeekDay = (DayOfWeek)((index+1) % 7);
				UpdateOccurrencesNumber();
			}
		}

		private void TheYearlyThirdComboBoxSelectedIndexChanged()
		{
			if (theYearlyRadioButton.State == NSCellStateValue.On)
			{
				int index = (int)theYearlyThirdComboBox.SelectedIndex;
				_exception.YearMonth = index + 1;
				UpdateOccurrencesNumber();
			}
		}

		partial void recurrencePatternAction(NSObject sender)
		{
			// Nib action that reapplies the pattern choice and writes it into Units.
			RefreshRecurrencePattern(false);
		}

		private void UpdateOccurrencesNumber()
		{
			// The exception recomputes Occurrences from its current fields, and the result is
			// shown. Counts above 999 display as 1, so 1200 shows 1.
			_exception.setOccurrences();
			occurrences.mppData = _exception.Occurrences <= 999 ? _exception.Occurrences : 1;
			occurrences.SetText(occurrences.mppData.ToString());
		}

		private DateTime ValidateYearlyDate()
		{
			// Parses the yearly text as a day and month name in the dialog culture. With no year
			// in the format the current year is used, so "29 February" fails outside leap years.
			// Returns DateTime.MinValue on failure, which callers treat as invalid.
			DateTime d = DateTime.MinValue;

			try
			{
				d = DateTime.ParseExact(onYearlyTextField.StringValue, "d MMMM", _cultureInfo);
				return d;
			}
			catch
			{
			}

			return d;
		}

		partial void workingTimesAction(NSObject sender)
		{
			// Nib action that rebuilds the grid for the working or nonworking choice.
			RefreshWorkingTimes();
		}

		#endregion


		// make the content view the first responder once the window has loaded
		public override  void  WindowDidLoad ()
		{
			base.WindowDidLoad ();
			this.Window.MakeFirstResponder(this.Window.ContentView);
			// The opening is reported to Tracking under the class name, ExceptionDetails.
			Tracking.Track_DialogOpened(GetType().Name);
		}

		// let the working times grid handle key presses first
		public override void KeyDown (NSEvent theEvent)
		{
			// A true result means the grid consumed the key, so the base handler never sees it.
			if (workingTimesGrid.PerformKeyDown(theEvent))
				return;
			base.KeyDown (theEvent);
		}


		public void showDialog()
		{
			// Runs the window in a modal session and returns once it closes. Each pass gives the
			// session a turn, then runs the run loop once, waiting for the next input. The loop
			// goes on while running is true or the session reports Continues. WindowWillClose
			// clears running and calls StopModal so a later RunModalSession returns another
			// result, and EndModalSession then ends the session.
			running = true;
			session = NSApplication.SharedApplication.BeginModalSession(Window);
			int result = (int)NSRunResponse.Continues;
			while (running || result == (int)NSRunResponse.Continues)
			{
				result = (int)NSApplication.SharedApplication.RunModalSession(session);
				NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
			}
			NSApplication.SharedApplication.EndModalSession(session);
		}

		/// <summary>
		/// Exported as windowWillClose: so the Objective-C runtime can deliver the window-closing
		/// message here; it ends the loop in showDialog.
		/// </summary>
		[Export("windowWillClose:")]
		public void WindowWillClose(NSNotification notification)
		{
			running = false;
			NSApplication.SharedApplication.StopModal();
		}

		#region Tab view delegate that reports tab changes
		/// <summary>
		/// Tab view delegate that reports each tab about to be selected through TabChanged.
		/// </summary>
		public class NsTabInfoDelegate : NSTabViewDelegate
		{
			public Action<NSTabViewItem> TabChanged;

			public override bool ShouldSelectTabViewItem(NSTabView tabView, NSTabViewItem item)
			{
				// TabChanged may be null, and the selection is always allowed by returning true.
				if (TabChanged != null)
				{
					TabChanged(item);
				}
				return true;
			}
		}
		#endregion
	}
}
