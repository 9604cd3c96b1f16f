/*
 * Runs a modal AppKit dialog that creates a recurring task, or edits an existing one, in an MPP
 * project file. showDialog checks the user's rights, sets running and starts a modal session.
 * AwakeFromNib then localises the labels, fills the controls from the task's RecurringTask or from
 * project defaults, wires the buttons and applies read-only locking. On OK, ValidateInsertedData
 * reads every control into a new RecurringTask and expands the chosen daily, weekly, monthly or
 * yearly pattern into occurrence dates in _tasksToInsert, asking about dates that fall on
 * non-working days. buttonOkClick then inserts a new summary task with one subtask per date, or
 * reconciles the existing task's children with the new pattern; closing the window ends the modal
 * loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;
using ObjCRuntime;
using CoreGraphics;
using CoreAnimation;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using ValdeTra.src.support.Tracking;
using ValdeTra.support.Validators;
using AlveTra.Screens;
using static MppPlusUtils;
using SolroTro.Funks;

using Velvario.ProjectMac;

namespace Velvario.ProjectMac
{
	/// <summary>
	/// Exposed to the Objective-C runtime as RecurringTaskInfo. The parameterless and data-carrying
	/// constructors load the nib of the same name, whose outlets and actions are bound to the
	/// members below.
	/// </summary>
	[Register("RecurringTaskInfo")]
	public class RecurringTaskInfo : NSWindowController
	{
		private MyDocument _document;
		/// <summary>
		/// The task being edited. It is null when the insert constructor is used, and
		/// buttonOkClick's edit branch reads its ChildTasks, so edit mode needs it set.
		/// </summary>
		private Task _task;
		private MPPFile _file;
		/// <summary>
		/// Fetched in SetDefaults. ValidateInsertedData falls back to it when the chosen calendar
		/// is None or carries the project calendar's name.
		/// </summary>
		private MPXCalendar _projectCalendar;
		private bool _readOnly;
		/// <summary>
		/// Stays false unless the insert constructor passes true; buttonOkClick treats false as
		/// editing _task.
		/// </summary>
		private bool _insertMode;
		/// <summary>
		/// Combo items in display order: "None" at index 0, then each base calendar's name. Combo
		/// index i &gt; 0 therefore maps to BaseCalendars[i - 1].
		/// </summary>
		private List<string> _calendarItems;
		/// <summary>
		/// Alert texts loaded by SetLanguage: an end date before the start, no weekday ticked, and
		/// an empty list of dates.
		/// </summary>
		private string _errorMessage;
		private string _errorMessage2;
		private string _errorMessage3;
		private string _errorMessage4;
		/// <summary>
		/// Boxed DateTime occurrence dates built by ValidateInsertedData, one per subtask to
		/// create.
		/// </summary>
		private ArrayList _tasksToInsert;
		/// <summary>
		/// Recurrence settings read from the controls by ValidateInsertedData; buttonOkClick and
		/// InsertRecurringSummaryTask write them into the project.
		/// </summary>
		private RecurringTask _recurringInfo;
		/// <summary>
		/// Optional callback, invoked after the grid view's task list has been changed.
		/// </summary>
		public Action TaskWasChanged;
		/// <summary>
		/// Modal session handle from BeginModalSession, held until showDialog ends the session.
		/// </summary>
		nint session;
		/// <summary>
		/// True while showDialog's modal loop should keep running. AwakeFromNib also reads it and
		/// skips all setup when it is false.
		/// </summary>
		bool running;

		#region Constructors

		// Called when created from unmanaged code
		public RecurringTaskInfo(NativeHandle handle) : base(handle)
		{
			Initialize();
		}
		
		[Export("initWithCoder:")]
		public RecurringTaskInfo(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		// Call to load from the XIB/NIB file
		public RecurringTaskInfo() : base("RecurringTaskInfo")
		{
		}

		void Initialize()
		{
		}
		
		/// <summary>
		/// Used for editing an existing recurring task. It keeps the task, so SetDefaults can load
		/// its RecurringTask and buttonOkClick can rework its child tasks; _insertMode stays false.
		/// </summary>
		public RecurringTaskInfo(MPPFile file, Task task, bool readOnly, MyDocument document) : base("RecurringTaskInfo")
		{
			_task = task;
			_file = file;
			_readOnly = true;
			_document = document;
			Initialize();
		}
		
		/// <summary>
		/// Used for creating a new recurring task; with insertMode true, OK builds a fresh summary
		/// task from the dialog's settings.
		/// </summary>
		public RecurringTaskInfo(MPPFile file, bool insertMode, MyDocument document) : base("RecurringTaskInfo")
		{
			_insertMode = insertMode;
			_document = document;
			_file = file;
			Initialize();
		}
		
		#endregion

		public override void WindowDidLoad()
		{
	        base.WindowDidLoad();
			// Records the dialog opening under the class name.
			Tracking.Track_DialogOpened(this.GetType().Name);
		}

		public override void AwakeFromNib()
		{
	        base.AwakeFromNib();
	        // Setup is done only when the nib is loaded after showDialog has set running.
	        if (!running)
	        {
		        return;
	        }
	        Window.Center();
	        
	        // SetLanguage must come before SetDefaults. It fills the combo boxes that SetDefaults
	        // selects items in, and it loads the alert texts that validation uses later.
	        SetLanguage();
	        
	        SetDefaults();

	        okButton.Activated += (sender, e) =>
	        {
		        buttonOkClick();
	        };
	        closeButton.Activated += (sender, e) =>
	        {
		        Close();
	        };
	        helpBtn.Activated += (sender, e) =>
	        {
		        MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(299));
	        };
			// Locking comes last, so it overrides the enabled states that SetDefaults' radio
			// actions have just applied.
			SetReadOnlyMode();
		}

		/// <summary>
		/// Only acts in read-only mode. It first freezes the start date of a task that has
		/// progress. Then it fully locks the dialog unless HPP mode is on, the document is not in
		/// task-update mode and the task is not a subproject task.
		/// </summary>
		private void SetReadOnlyMode()
		{
			if (_readOnly)
			{
				// A task with any progress keeps its start date fixed, even when the rest stays
				// editable.
				if (_task != null && _task.PercentComplete.Percent != 0)
				{
					startDateEditor.Enabled = false;
				}
				// In the full lock every input is disabled and only Close remains usable.
				if (!AppDelegate.HPPMode || _document.IsInTaskUpdateMode || _task.IsSubprojectTask)
				{
					taskNameField.Enabled = false;
					durationEditor.Editable = false;
					dailyRadio.Enabled = false;
					weeklyRadio.Enabled = false;
					monthlyRadio.Enabled = false;
					yearlyRadio.Enabled = false;
					startDateEditor.Editable = false;
					endAfterRadio.Enabled = false;
					endByRadio.Enabled = false;
					endAfterEditor.Editable = false;
					endByEditor.Editable = false;
					calendarComboBox.Enabled = false;
					okButton.Hidden = true;
					// Close takes the hidden OK button's place.
					closeButton.Frame = okButton.Frame;
					// Pattern panes are locked by control type. The daily and weekly panes have
					// their buttons and field editors locked; the monthly and yearly panes also
					// have their combo boxes locked.
					foreach (var c in dailyView.Subviews)
					{
						if (c is NSButton)
						{
							((NSButton) c).Enabled = false;
						}

						if (c is MPPFieldEditor)
						{
							((MPPFieldEditor) c).Editable = false;
						}
					}

					foreach (var c in weeklyView.Subviews)
					{
						if (c is NSButton)
						{
							((NSButton) c).Enabled = false;
						}

						if (c is MPPFieldEditor)
						{
							((MPPFieldEditor) c).Editable = false;
						}
					}
					foreach (var c in monthlyView.Subviews)
					{
						if (c is NSButton)
						{
							((NSButton) c).Enabled = false;
						}

						if (c is MPPFieldEditor)
						{
							((MPPFieldEditor) c).Editable = false;
						}

						if (c is StrictComboBox)
						{
							((StrictComboBox) c).Enabled = false;
						}
					}
					foreach (var c in yearlyView.Subviews)
					{
						if (c is NSButton)
						{
							((NSButton) c).Enabled = false;
						}

						if (c is MPPFieldEditor)
						{
							((MPPFieldEditor) c).Editable = false;
						}

						if (c is StrictComboBox)
						{
							((StrictComboBox) c).Enabled = false;
						}
					}
				}
			}
		}

		/// <summary>
		/// Fills every control, either from the task's stored RecurringTask or from project-wide
		/// defaults. It returns at once when there is no file.
		/// </summary>
		public void SetDefaults()
		{
			if (_file == null)
			{
				return;
			}
			// The scheduling option is disabled in both branches.
			schedulingCheckBox.Enabled = false;
			_projectCalendar = _file.GetProjectCalendar();
			if (_task != null && _task.RecurringTask != null)
			{
				RecurringTask recurringInfo = _task.RecurringTask;
				taskNameField.StringValue = _task.Name;
				// DurationType is stored as a string and parsed back into the integer type that
				// MPPDuration expects; a non-numeric value makes int.Parse throw.
				MPPDuration duration = new MPPDuration(_file, recurringInfo.Duration, int.Parse(recurringInfo.DurationType));
				InitMppFieldEditor(durationEditor, duration, MPPFieldType.MPPDuration);
				InitMppFieldEditor(startDateEditor, new MPPDate(_file, recurringInfo.StartDate), MPPFieldType.MPPDate);
				InitMppFieldEditor(endByEditor, new MPPDate(_file, recurringInfo.FinishDate), MPPFieldType.MPPDate);
				// LengthRadioIndex 1 means "end by a date" and 0 means "end after a count". Any
				// other value leaves the radios as the nib set them.
				if (recurringInfo.LengthRadioIndex == 1)
				{
					CheckSingleRadio(endByRadio);
				}

				if (recurringInfo.LengthRadioIndex == 0)
				{
					CheckSingleRadio(endAfterRadio);
				}

				// Counts from 0 through 200 are loaded into a stepper limited to 1..200. Values
				// outside that range leave the editor untouched.
				if (recurringInfo.NumberOfOccurrences >= 0 && recurringInfo.NumberOfOccurrences <= 200)
				{
					InitializeEditor(recurringInfo.NumberOfOccurrences, endAfterEditor, 1, 200);
				}

				// Calendars must be loaded before the stored name is looked up. A name that is no
				// longer in the project falls back to the None entry.
				AddCalendars();
				int index = calendarComboBox.items.IndexOf(recurringInfo.CalendarName);
				if (index != -1)
				{
					calendarComboBox.SelectItem(index);
				}
				else
				{
					calendarComboBox.SelectItem(calendarComboBox.items.IndexOf("None"));
				}
				
				// Stored codes are 1 daily, 8 monthly and 16 yearly. Code 4, and any unknown code,
				// shows the weekly pane, matching the codes ValidateInsertedData writes.
				switch (recurringInfo.RecurranceType)
				{
					case 1:
						CheckSingleRadio(dailyRadio);
						break;
					case 8:
						CheckSingleRadio(monthlyRadio);
						break;
					case 16:
						CheckSingleRadio(yearlyRadio);
						break;
					default:
						CheckSingleRadio(weeklyRadio);
						break;
				}
				
				// Every-N intervals outside 1..12 leave their editor as the nib loaded it; the
				// same holds for the month day outside 1..31.
				if (recurringInfo.DailyBoxComboIndex >= 1 && recurringInfo.DailyBoxComboIndex <= 12)
				{
					InitializeEditor(recurringInfo.DailyBoxComboIndex, everyEditor, 1, 12);
				}

				if (recurringInfo.DailyBoxRadioIndex == 1)
				{
					CheckSingleRadio(workdaysRadio);
				}

				if (recurringInfo.DailyBoxRadioIndex == 0)
				{
					CheckSingleRadio(daysRadio);
				}

				if (recurringInfo.WeeklyBoxComboIndex >= 1 && recurringInfo.WeeklyBoxComboIndex <= 12)
				{
					InitializeEditor(recurringInfo.WeeklyBoxComboIndex, recurEveryEditor, 1, 12);
				}

				//Defaults from file
				char[] weekdays = recurringInfo.WeeklyBoxDayOfWeekIndex.ToCharArray();
				// The weekday string holds one 0/1 character per day, with Sunday at index 0. It
				// must be at least seven characters long or indexing throws. For example,
				// "0111110" ticks Monday to Friday.
				sundayCheckBox.State = weekdays[0].ToString() == "1" ? NSCellStateValue.On : NSCellStateValue.Off;
				mondayCheckBox.State = weekdays[1].ToString() == "1" ? NSCellStateValue.On : NSCellStateValue.Off;
				tuesdayCheckBox.State = weekdays[2].ToString() == "1" ? NSCellStateValue.On : NSCellStateValue.Off;
				wednesadyCheckBox.State = weekdays[3].ToString() == "1" ? NSCellStateValue.On : NSCellStateValue.Off;
				thursdayCheckBox.State = weekdays[4].ToString() == "1" ? NSCellStateValue.On : NSCellStateValue.Off;
				fridayCheckBox.State = weekdays[5].ToString() == "1" ? NSCellStateValue.On : NSCellStateValue.Off;
				saturdayCheckBox.State = weekdays[6].ToString() == "1" ? NSCellStateValue.On : NSCellStateValue.Off;
				// MonthlyBoxRadioIndex 0 selects a fixed day of the month; 1 selects the
				// nth-weekday form.
				if (recurringInfo.MonthlyBoxRadioIndex == 0)
				{
					CheckSingleRadio(dayMonthlyRadio);
				}

				if (recurringInfo.MonthlyBoxRadioIndex == 1)
				{
					CheckSingleRadio(theMonthlyRadio);
				}

				if (recurringInfo.MonthlyBoxDayIndex >= 1 && recurringInfo.MonthlyBoxDayIndex <= 31)
				{
					InitializeEditor(recurringInfo.MonthlyBoxDayIndex, dayMonthlyEditor1, 1, 31);
				}

				if (recurringInfo.MonthlyBoxTopRadioFrequencyComboIndex >= 1 && recurringInfo.MonthlyBoxTopRadioFrequencyComboIndex <= 12)
				{
					InitializeEditor(recurringInfo.MonthlyBoxTopRadioFrequencyComboIndex, dayMonthlyEditor2, 1, 12);
				}

				if (recurringInfo.MonthlyBoxBottomRadioFrequencyComboIndex >= 1 && recurringInfo.MonthlyBoxBottomRadioFrequencyComboIndex <= 12)
				{
					InitializeEditor(recurringInfo.MonthlyBoxBottomRadioFrequencyComboIndex, theMonthlyEditor, 1, 12);
				}

				// YearlyBoxRadioIndex 1 selects a fixed date; 0 selects the nth weekday of a
				// month.
				if (recurringInfo.YearlyBoxRadioIndex == 1)
				{
					CheckSingleRadio(onRadio);
				}

				if (recurringInfo.YearlyBoxRadioIndex == 0)
				{
					CheckSingleRadio(theYearlyRadio);
				}

				InitMppFieldEditor(onEditor, new MPPDate(_file, recurringInfo.YearlyBoxDate), MPPFieldType.MPPDate);
			}
			else
			{
				// New tasks default to a duration of 1, the project's start and finish dates, one
				// occurrence, no special calendar, end-by mode and a weekly pattern repeating
				// every week.
				InitMppFieldEditor(durationEditor, new MPPDuration(_file, "1", false), MPPFieldType.MPPDuration);
				InitMppFieldEditor(startDateEditor, new MPPDate(_file, _file.ProjectHeader.StartDate), MPPFieldType.MPPDate);
				InitMppFieldEditor(endByEditor, new MPPDate(_file, _file.ProjectHeader.FinishDate), MPPFieldType.MPPDate);
				InitializeEditor(1, endAfterEditor, 1, 200);
				AddCalendars();
				calendarComboBox.SelectItem(calendarComboBox.items.IndexOf("None"));
				CheckSingleRadio(endByRadio);
				CheckSingleRadio(weeklyRadio);
				InitializeEditor(1, everyEditor, 1, 12);
				CheckSingleRadio(workdaysRadio);
				InitializeEditor(1, recurEveryEditor, 1, 12);
				InitializeEditor(1, dayMonthlyEditor1, 1, 31);
				InitializeEditor(1, dayMonthlyEditor2, 1, 12);
				InitializeEditor(1, theMonthlyEditor, 1, 12);
				CheckSingleRadio(dayMonthlyRadio);
				// Reads the start date that was just set on startDateEditor, so this line must
				// follow that initialisation.
				InitMppFieldEditor(onEditor, new MPPDate(_file, startDateEditor.DateValue), MPPFieldType.MPPDate);
				CheckSingleRadio(onRadio);
			}

			// The nth, weekday and month combo boxes are set to their first entries in both
			// branches (First, Monday, January), after SetLanguage has filled them.
			theMonthlyComboBox1.SelectItem(0);
			theMonthlyComboBox2.SelectItem(0);
			theYearlyCombobox1.SelectItem(0);
			theYearlyCombobox2.SelectItem(0);
			theYearlyCombobox3.SelectItem(0);
		}

		/// <summary>
		/// Reads every control into a fresh _recurringInfo and rebuilds _tasksToInsert with the
		/// occurrence dates of the selected pattern. It shows an alert and returns false on an
		/// invalid duration, a weekly pattern with no day ticked, an end date before the start or
		/// an empty result. It also returns false when the user cancels the non-working-day prompt.
		/// On true, both fields are ready for the insert or edit that follows.
		/// </summary>
		private bool ValidateInsertedData()
		{
			// The .Date calls drop the time of day, so the generated dates start at midnight.
			var byEndDate = endByRadio.State == NSCellStateValue.On;
			var startDate = startDateEditor.DateValue.Date;
			var endDate = endByEditor.DateValue.Date;
			// The occurrence count is parsed through MPPDuration, and its numeric Duration is used
			// as a plain number.
			var occurrences = new MPPDuration(_file, endAfterEditor.StringValue).Duration;
			
			_tasksToInsert = new ArrayList();
			int skippedDays = 0;
			// Recurrence codes written here are daily 1, weekly 4, monthly 8 and yearly 16. The
			// calendar name is read from _calendarItems at the combo's selected index.
			_recurringInfo = new RecurringTask(_file)
			{
				StartDate = startDate,
				FinishDate = endDate,
				LengthRadioIndex = byEndDate ? 1 : 0,
				NumberOfOccurrences = (int)occurrences,
				RecurranceType = dailyRadio.State == NSCellStateValue.On ? 1 : weeklyRadio.State == NSCellStateValue.On ? 4 : monthlyRadio.State == NSCellStateValue.On ? 8 : 16,
				CalendarName = _calendarItems[(int)calendarComboBox.SelectedIndex]
			};
			
			// Resolves the scheduling calendar. The project calendar is used when None or the
			// project calendar's own name is chosen; otherwise the base calendar at SelectedIndex
			// - 1 is used, skipping the None entry. For items ["None", "Standard", "Night"] with
			// index 2 selected, BaseCalendars[1], "Night", is used.
			var calendar = _recurringInfo.CalendarName != _projectCalendar.Name && _recurringInfo.CalendarName.ToLower() != "none" ? (MPXCalendar)_file.BaseCalendars.ElementAt((int)calendarComboBox.SelectedIndex - 1) : _projectCalendar;
			
			try
			{
				// The duration text is validated only when the file's default task mode is
				// auto-scheduled. An exception from the validator or from parsing the duration
				// shows its message and aborts.
				DurationValidator durationValidator = new DurationValidator(_file);
				MPPTaskModeEnum mode = _file.DefaultSettings.DefaultTaskMode;
				if (mode.Equals(MPPTaskModeEnum.AUTO_SCHEDULED))
				{
					durationValidator.GetValidatedUserInput(durationEditor.StringValue);
				}

				MPPDuration duration = new MPPDuration(_file, durationEditor.StringValue);
				// The duration is stored as its internal MppValue plus its numeric type as a
				// string, the form SetDefaults parses back.
				_recurringInfo.Duration = (int)duration.MppValue;
				_recurringInfo.DurationType = duration.TypeAsInt.ToString();
			}
			catch (Exception e)
			{
				ErrorHandler.ShowMessage(e.Message, NSAlertStyle.Informational);
				return false;
			}

			//Daily
			var dailyCombo = (int)new MPPDuration(_file, everyEditor.StringValue).Duration;
			// A parsed interval of 0 is saved as 1 in the recurrence record; the same holds for
			// the weekly and monthly intervals below.
			_recurringInfo.DailyBoxComboIndex = dailyCombo == 0 ? 1 : dailyCombo;
			_recurringInfo.DailyBoxRadioIndex = workdaysRadio.State == NSCellStateValue.On ? 1 : 0;
			//Weekly
			var weeklyCombo = (int)new MPPDuration(_file, recurEveryEditor.StringValue).Duration;
			_recurringInfo.WeeklyBoxComboIndex = weeklyCombo == 0 ? 1 : weeklyCombo;
			string weekdays = "";
			Dictionary<byte, bool> weekdaysDictionary = new Dictionary<byte, bool>();
			// Every NSButton in weeklyView adds a 0 or 1 to the weekday string, in subview order.
			// Each ticked button also adds its Tag as a key. The keys are compared with
			// (byte)date.DayOfWeek, where Sunday is 0, so the tags must follow that numbering. Two
			// ticked buttons with the same tag would make Add throw.
			foreach (var c in weeklyView.Subviews)
			{
				if (c is NSButton)
				{
					if (((NSButton)c).State == NSCellStateValue.On)
					{
						weekdaysDictionary.Add(byte.Parse(((NSButton)c).Tag.ToString()), true);
						weekdays += "1";
					}
					else
					{
						weekdays += "0";
					}
				}
			}
			// The no-day check applies only to the weekly pattern; the other patterns ignore the
			// weekday string.
			if (weeklyRadio.State == NSCellStateValue.On && weekdaysDictionary.Count== 0)
			{
				NSAlert alert = new NSAlert
				{
					AlertStyle = NSAlertStyle.Warning, MessageText = _errorMessage2
				};
				alert.AddButton("Ok");
				alert.RunSheetModal(Window);
				return false;
			}
			_recurringInfo.WeeklyBoxDayOfWeekIndex = weekdays;
			//Monthly
			_recurringInfo.MonthlyBoxRadioIndex = dayMonthlyRadio.State == NSCellStateValue.On ? 0 : 1;
			var dayMonthlyCombo = (int)new MPPDuration(_file, dayMonthlyEditor1.StringValue).Duration;
			_recurringInfo.MonthlyBoxDayIndex = dayMonthlyCombo == 0 ? 1 : dayMonthlyCombo;
			var dayMonthlyCombo2 = (int)new MPPDuration(_file, dayMonthlyEditor2.StringValue).Duration;
			_recurringInfo.MonthlyBoxTopRadioFrequencyComboIndex = dayMonthlyCombo2 == 0 ? 1 : dayMonthlyCombo2;
			// Combo positions become 1-based codes: First = 1 through Fourth = 4, and Last = 5.
			_recurringInfo.MonthlyBoxFirstLastComboIndex = (int)theMonthlyComboBox1.SelectedIndex + 1;
			var dayMonthlyCombo3 = (int)new MPPDuration(_file, theMonthlyEditor.StringValue).Duration;
			_recurringInfo.MonthlyBoxBottomRadioFrequencyComboIndex = dayMonthlyCombo3 == 0 ? 1 : dayMonthlyCombo3;
			// The weekday combo lists Monday first. Index + 1 gives Monday = 1 through Saturday =
			// 6, and Sunday's 7 becomes 0, matching DayOfWeek numbering where Sunday is 0.
			_recurringInfo.MonthlyBoxDayComboIndex = ((int)theMonthlyComboBox2.SelectedIndex + 1) == 7 ? 0 : (int)theMonthlyComboBox2.SelectedIndex + 1;
			//Yearly
			_recurringInfo.YearlyBoxRadioIndex = theYearlyRadio.State == NSCellStateValue.On ? 0 : 1;
			_recurringInfo.YearlyBoxDate = onEditor.DateValue.Date;
			_recurringInfo.YearlyBoxFirstLastComboIndex = (int)theYearlyCombobox1.SelectedIndex + 1;
			_recurringInfo.YearlyBoxDayComboIndex = ((int)theYearlyCombobox2.SelectedIndex + 1) == 7 ? 0 : (int)theYearlyCombobox2.SelectedIndex + 1;
			// Months are stored 1-based, with January = 1.
			_recurringInfo.YearlyBoxMonthComboIndex = (int)theYearlyCombobox3.SelectedIndex + 1;
			
			// date walks forward from the start; each pattern below advances it and appends the
			// dates it keeps to _tasksToInsert.
			var date = startDate;
			// End-by mode generates dates until date passes endDate, comparing calendar days.
			if (byEndDate)
			{
				if (DateTime.Compare(endDate, startDate) < 0)
				{
					NSAlert alert = new NSAlert
					{
						AlertStyle = NSAlertStyle.Warning, MessageText = _errorMessage
					};
					alert.AddButton("Ok");
					alert.RunSheetModal(Window);
					return false;
				}
				
				if (dailyRadio.State == NSCellStateValue.On)
				{
					int day = 0;
					
					// In workdays mode the walk first moves to the calendar's next working date,
					// and every later step does the same, so only working dates are visited.
					if (_recurringInfo.DailyBoxRadioIndex == 1)
					{
						date = calendar.getNextWorkingDate(date);
					}
					
					while (DateTime.Compare(date.Date, endDate.Date) <= 0)
					{
						// Every visited date is kept. If getNextWorkingDay returns a different
						// date, date is non-working and is counted in skippedDays for the prompt
						// below.
						if (dailyCombo == 1)
						{
							DateTime tmp = calendar.getNextWorkingDay(date);
							if (date != tmp)
							{
								skippedDays++;
							}
							_tasksToInsert.Add(date);
							// Advances one calendar day, keeping the time of day; in workdays mode
							// it then jumps on to the next working date.
							date = _recurringInfo.DailyBoxRadioIndex == 1 ? calendar.getNextWorkingDate(date.Date.AddDays(1).Add(date.TimeOfDay)) : date.Date.AddDays(1).Add(date.TimeOfDay);
						}
						else
						{
							// Keeps every N-th visited date. With N = 3 in days mode starting on a
							// Monday, day 0 (Monday), day 3 (Thursday) and day 6 (Sunday) are
							// kept. In workdays mode, day counts working dates instead.
							if (day % dailyCombo == 0)
							{
								DateTime tmp = calendar.getNextWorkingDay(date);
								if (date != tmp)
								{
									skippedDays++;
								}
								_tasksToInsert.Add(date);
							}
							date = _recurringInfo.DailyBoxRadioIndex == 1 ? calendar.getNextWorkingDate(date.Date.AddDays(1).Add(date.TimeOfDay)) : date.Date.AddDays(1).Add(date.TimeOfDay);
							day++;
						}
					}
				}

				if (weeklyRadio.State == NSCellStateValue.On)
				{
					int week = 0;
					var first = true;
					while (DateTime.Compare(date.Date, endDate.Date) <= 0)
					{
						// A day counts only if its week index is a multiple of the interval and
						// its weekday was ticked.
						if (weeklyCombo == 1 || week % weeklyCombo == 0)
						{
							if (weekdaysDictionary.ContainsKey((byte)date.DayOfWeek))
							{
								if (!calendar.isWorkingDate(date))
								{
									skippedDays++;
								}
								_tasksToInsert.Add(date);
								first = false;
							}
						}
						// week advances at each week boundary found by MPPUtility.InSameWeek, but
						// only after the first match. With interval 2, starting on a Wednesday
						// with Monday and Wednesday ticked: that Wednesday is in week 0, the next
						// week is week 1 and skipped, and the week after is week 2 and kept.
						DateTime nextDate = date.AddDays(1);
						if (weeklyCombo > 1 && !first && !MPPUtility.InSameWeek(date, nextDate))
						{
							week++;
						}
						date = nextDate;
					}  
				}
				
				if (monthlyRadio.State == NSCellStateValue.On)
				{
					int month = 0;
					// day is the weekday code (Sunday 0) and nth is the 1..5 position code set
					// above.
					int day = _recurringInfo.MonthlyBoxDayComboIndex;
					int nth = _recurringInfo.MonthlyBoxFirstLastComboIndex;
					while (DateTime.Compare(date, endDate) <= 0)
					{
						if (_recurringInfo.MonthlyBoxRadioIndex == 0)
						{
							try
							{
								// A day the month lacks, such as 31 in April, makes the
								// constructor throw, and the month's last day, 30, is used
								// instead.
								date = new DateTime(date.Year, date.Month, _recurringInfo.MonthlyBoxDayIndex);
							}
							catch
							{
								date = new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month));
							}
							
							if (DateTime.Compare(date.Date, endDate.Date) > 0)
							{
								break;
							}
							// With an interval of 1, each month's date is kept. Otherwise only
							// months whose counter is a multiple of the interval are kept;
							// interval 3 keeps months 0, 3, 6 and so on.
							if (dayMonthlyCombo2 == 1)
							{
								if (!calendar.isWorkingDate(date))
								{
									skippedDays++;
								}
								_tasksToInsert.Add(date);
							}
							else
							{
								if (month % dayMonthlyCombo2 == 0)
								{
									if (!calendar.isWorkingDate(date))
									{
										skippedDays++;
									}
									_tasksToInsert.Add(date);
								}
								month++;
							}
							// Moves to the first of the next month. The wanted day is set again at
							// the top of the loop, which also drops the time of day.
							date = new DateTime(date.Year, date.Month, 1).AddMonths(1);
						}
						else
						{
							// In nth-weekday mode, MPPUtility resolves the nth/day choice for
							// date's month. A result before the start date is replaced by the
							// matching date in the following month.
							date = MPPUtility.GetXthDayOfWeekInMonth(nth, day, date);
							if (DateTime.Compare(date.Date, startDate.Date) < 0)
							{
								DateTime nextMonth = new DateTime(date.Year, date.Month, 1).AddMonths(1);
								date = MPPUtility.GetXthDayOfWeekInMonth(nth, day, nextMonth);
							}
							if (DateTime.Compare(date.Date, endDate.Date) > 0)
							{
								break;
							}
							if (dayMonthlyCombo3 == 1)
							{
								if (!calendar.isWorkingDate(date))
								{
									skippedDays++;
								}
								_tasksToInsert.Add(date);
							}
							else
							{
								if (month % dayMonthlyCombo3 == 0)
								{
									if (!calendar.isWorkingDate(date))
									{
										skippedDays++;
									}
									_tasksToInsert.Add(date);
								}
								month++;
							}
							date =  new DateTime(date.Year, date.Month, 1).AddMonths(1);
						}
					}
				}
				
				if (yearlyRadio.State == NSCellStateValue.On)
				{
					int day = _recurringInfo.YearlyBoxDayComboIndex;
					int nth = _recurringInfo.YearlyBoxFirstLastComboIndex;
					int month = _recurringInfo.YearlyBoxMonthComboIndex;
					while (DateTime.Compare(date.Date, endDate.Date) <= 0)
					{
						if (_recurringInfo.YearlyBoxRadioIndex == 1)
						{
							// Fixed-date mode places the stored month and day in the current year
							// and steps one year at a time.
							date = new DateTime(date.Year, _recurringInfo.YearlyBoxDate.Month, _recurringInfo.YearlyBoxDate.Day);
							if (DateTime.Compare(date.Date, endDate.Date) > 0)
							{
								break;
							}
							if (!calendar.isWorkingDate(date))
							{
								skippedDays++;
							}
							_tasksToInsert.Add(date);
							date = new DateTime(date.Year + 1, _recurringInfo.YearlyBoxDate.Month, _recurringInfo.YearlyBoxDate.Day);
						}
						else
						{
							// nth-weekday mode resolves the chosen month of the current year and
							// moves to the next year if the result falls before the start date. It
							// then continues from the first of that month a year later.
							date = MPPUtility.GetXthDayOfWeekInMonth(nth, day, new DateTime(date.Year, month, 1));
							if (DateTime.Compare(date.Date, startDate.Date) < 0)
							{
								DateTime nextMonth = new DateTime(date.Year + 1, date.Month, 1);
								date = MPPUtility.GetXthDayOfWeekInMonth(nth, day, nextMonth);
							}
							if (DateTime.Compare(date.Date, endDate.Date) > 0)
							{
								break;
							}
							if (!calendar.isWorkingDate(date))
							{
								skippedDays++;
							}
							_tasksToInsert.Add(date);
							date = new DateTime(date.Year + 1, date.Month, 1);
						}
					}
				}
			}
			else
			{
				// End-after mode runs the same patterns until counter reaches the requested count,
				// with no end-date limit. A count of 0 produces no dates and triggers the
				// empty-list alert below.
				int counter = 0;
				if (dailyRadio.State == NSCellStateValue.On)
				{
					int day = 0;
					if (_recurringInfo.DailyBoxRadioIndex == 1)
					{
						date = calendar.getNextWorkingDate(date);
					}

					while (counter < occurrences)
					{
						if (dailyCombo == 1)
						{
							DateTime tmp = calendar.getNextWorkingDay(date);
							if (date != tmp)
							{
								skippedDays++;
							}
							_tasksToInsert.Add(date);
							// This branch steps with AddDays on the full date-time rather than
							// rebuilding it from Date and TimeOfDay.
							date = _recurringInfo.DailyBoxRadioIndex == 1 ? calendar.getNextWorkingDate(date.AddDays(1)) : date.AddDays(1);
							counter++;
						}
						else
						{
							if (day % dailyCombo == 0)
							{
								DateTime tmp = calendar.getNextWorkingDay(date);
								if (date != tmp)
								{
									skippedDays++;
								}
								_tasksToInsert.Add(date);
								counter++;
							}
							date = _recurringInfo.DailyBoxRadioIndex == 1 ? calendar.getNextWorkingDate(date.AddDays(1)) : date.AddDays(1);
							day++;
						}
					}
				}

				if (weeklyRadio.State == NSCellStateValue.On)
				{
					int week = 0;
					var first = true;
					while (counter < occurrences)
					{
						if (weeklyCombo == 1 || week % weeklyCombo == 0)
						{
							if (weekdaysDictionary.ContainsKey((byte)date.DayOfWeek))
							{
								if (!calendar.isWorkingDate(date))
								{
									skippedDays++;
								}
								_tasksToInsert.Add(date);
								counter++;
								first = false;
							}
						}
						DateTime nextDate = date.AddDays(1);
						if (weeklyCombo > 1 && !first && !MPPUtility.InSameWeek(date, nextDate))
						{
							week++;
						}
						date = nextDate;
					}  
				}
				
				if (monthlyRadio.State == NSCellStateValue.On)
				{
					int month = 0;
					int dayofweek = _recurringInfo.MonthlyBoxDayComboIndex;
					int nth = _recurringInfo.MonthlyBoxFirstLastComboIndex;
					while (counter < occurrences)
					{
						if (_recurringInfo.MonthlyBoxRadioIndex == 0)
						{
							try
							{
								// Same fallback as in end-by mode: a missing day uses the month's
								// last day.
								date = new DateTime(date.Year, date.Month, _recurringInfo.MonthlyBoxDayIndex);
							}
							catch
							{
								date = new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month));
							}
							if (dayMonthlyCombo2 == 1)
							{
								if (!calendar.isWorkingDate(date))
								{
									skippedDays++;
								}
								_tasksToInsert.Add(date);
								counter++;
							}
							else
							{
								if (month % dayMonthlyCombo2 == 0)
								{
									if (!calendar.isWorkingDate(date))
									{
										skippedDays++;
									}
									_tasksToInsert.Add(date);
									counter++;
								}
								month++;
							}
							date = new DateTime(date.Year, date.Month, 1).AddMonths(1);
						}
						else
						{
							date = MPPUtility.GetXthDayOfWeekInMonth(nth, dayofweek, date);
							if (DateTime.Compare(date.Date, startDate.Date) < 0)
							{
								var nextMonth = new DateTime(date.Year, date.Month, 1).AddMonths(1);
								date = MPPUtility.GetXthDayOfWeekInMonth(nth, dayofweek, nextMonth);
							}
							if (dayMonthlyCombo3 == 1)
							{
								if (!calendar.isWorkingDate(date))
								{
									skippedDays++;
								}
								_tasksToInsert.Add(date);
								counter++;
							}
							else
							{
								if (month % dayMonthlyCombo3 == 0)
								{
									if (!calendar.isWorkingDate(date))
									{
										skippedDays++;
									}
									_tasksToInsert.Add(date);
									counter++;
								}
								month++;
							}
							date =  new DateTime(date.Year, date.Month, 1).AddMonths(1);
						}
					}
				}
				
				if (yearlyRadio.State == NSCellStateValue.On)
				{
					int dayofweek = _recurringInfo.YearlyBoxDayComboIndex;
					int nth = _recurringInfo.YearlyBoxFirstLastComboIndex;
					int month = _recurringInfo.YearlyBoxMonthComboIndex;
					while (counter < occurrences)
					{
						if (_recurringInfo.YearlyBoxRadioIndex == 1)
						{
							// Each yearly iteration yields exactly one date, so this loop runs
							// once per requested occurrence.
							date = new DateTime(date.Year, _recurringInfo.YearlyBoxDate.Month, _recurringInfo.YearlyBoxDate.Day);
							if (!calendar.isWorkingDate(date))
							{
								skippedDays++;
							}
							_tasksToInsert.Add(date);
							counter++;
							date = new DateTime(date.Year + 1, _recurringInfo.YearlyBoxDate.Month, _recurringInfo.YearlyBoxDate.Day);
						}
						else
						{
							date = MPPUtility.GetXthDayOfWeekInMonth(nth, dayofweek, new DateTime(date.Year, month, 1));
							if (DateTime.Compare(date.Date, startDate.Date) < 0)
							{
								var nextMonth = new DateTime(date.Year + 1, date.Month, 1);
								date = MPPUtility.GetXthDayOfWeekInMonth(nth, dayofweek, nextMonth);
							}
							if (!calendar.isWorkingDate(date))
							{
								skippedDays++;
							}
							_tasksToInsert.Add(date);
							counter++;
							date = new DateTime(date.Year + 1, date.Month, 1);
						}
					}
				}
			}
			
			// An empty result keeps the dialog open with an alert.
			if (_tasksToInsert.Count == 0)
			{
				NSAlert alert = new NSAlert
				{
					AlertStyle = NSAlertStyle.Warning,  MessageText = _errorMessage3
				};
				alert.AddButton("Ok");
				alert.RunSheetModal(Window);
				return false;
			}
			// When any generated date is non-working, the user picks one of three buttons. The
			// first keeps all dates, the second keeps only dates that are already working days,
			// and the third cancels. With 10 dates of which 2 fall on a weekend, the first keeps
			// 10 and the second keeps 8.
			if (skippedDays != 0)
			{
				// Format arguments are the skipped count, the total number of dates, the task name
				// and the localised yes/no/cancel labels, the last with its ampersand removed.
				string skipDaysMessage = string.Format(AppDelegate.lang.ValueForKeyNewLine("kRecurring_Needs_Rescheduling"), skippedDays, _tasksToInsert.Count, taskNameField.StringValue,
					AppDelegate.lang.ValueForKey("kBool_yes"), AppDelegate.lang.ValueForKey("kBool_no"), MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kCancel")));
				NSAlert alert = new NSAlert
				{
					AlertStyle = NSAlertStyle.Warning,
					MessageText = skipDaysMessage
				};
				alert.AddButton("Yes");
				alert.AddButton("No");
				alert.AddButton("Cancel");
				var result = alert.RunSheetModal(Window);
				if (result == (int) NSAlertButtonReturn.Second)
				{
					//Reschedule
					ArrayList reschedule = new ArrayList();
					foreach (DateTime date2 in _tasksToInsert)
					{
						if (calendar.getNextWorkingDay(date2) == date2)
						{
							reschedule.Add(date2);
						}
					}
					// If no working dates remain, validation fails and the dialog stays open with
					// nothing changed.
					if (reschedule.Count == 0)
					{
						return false;
					}
					_tasksToInsert = reschedule;
				}
				if (result == (int) NSAlertButtonReturn.Third)
				{
					return false;
				}
			}
			// End-by mode records the actual number of dates. End-after mode records the last date
			// as the finish; for example, 5 weekly Mondays starting on a Monday finish on the
			// fifth Monday.
			if (byEndDate)
			{
				_recurringInfo.NumberOfOccurrences = _tasksToInsert.Count;
			}
			else
			{
				_recurringInfo.FinishDate = (DateTime)_tasksToInsert[_tasksToInsert.Count - 1];
			}
			// A blank name leaves Name at whatever the new RecurringTask holds.
			if (!string.IsNullOrWhiteSpace(taskNameField.StringValue))
			{
				_recurringInfo.Name = taskNameField.StringValue;
			}

			return true;
		}

		/// <summary>
		/// Writes the validated _recurringInfo and _tasksToInsert into the project through the
		/// current screen. A grid view inserts a summary row at the selected row, optionally
		/// replacing the task there, followed by one subtask row per date. The Gantt chart and task
		/// sheet screens receive the same data through their own InsertNewRecurringItem.
		/// </summary>
		private void InsertRecurringSummaryTask(bool shouldDeleteTask)
		{
			Task selectedRecurringTask = null;
			GridView gridView = _document.CurrentScreen.gridView;
			if (gridView != null)
			{
				// With no selected cell nothing is inserted, but the dialog still closes.
				if (gridView.selectionMatrix.GetSelectedCells().Count > 0)
				{
					var rowid = gridView.selectionMatrix.GetSelectedCells()[0].row;
					var colid = gridView.selectionMatrix.GetSelectedCells()[0].col;
					// Replacement happens only when requested and when the selected row exists.
					// The task under that cell is handed on as the one being replaced, and its row
					// is deleted first.
					if (gridView.gridContent.Count > 0 && shouldDeleteTask && rowid <= gridView.gridContent.Count - 1)
					{
						selectedRecurringTask = (Task)gridView.gridContent[rowid][colid].mppItem;
						_document.mppFile.ActiveViewData.DeleteTask(rowid);
					}
					// rowid++ passes the selected row for the summary task and then moves rowid to
					// the next row, where the subtasks go.
					Task task = _document.mppFile.ActiveViewData.InsertRecurringSummaryTask(rowid++, _recurringInfo, selectedRecurringTask);
					if (_tasksToInsert.Count > 0)
					{
						_document.mppFile.ActiveViewData.InsertRecurringSubTasks(task, rowid, _tasksToInsert, _recurringInfo, durationEditor.StringValue);
					}

					if (TaskWasChanged != null)
					{
						TaskWasChanged();
					}
				}
			}
			else if (_document.CurrentScreen is NewGanttChartScreen)
			{
				((NewGanttChartScreen)_document.CurrentScreen).SGanttChart.InsertNewRecurringItem(_tasksToInsert, _recurringInfo,
					durationEditor.StringValue, shouldDeleteTask);
			}
			else if (_document.CurrentScreen is NewTaskSheetScreen)
			{
				((NewTaskSheetScreen)_document.CurrentScreen).STaskSheet.InsertNewRecurringItem(_tasksToInsert, _recurringInfo,
					durationEditor.StringValue, shouldDeleteTask);
			}

			// Reached on every path. Closing triggers WindowWillClose, which ends the modal loop
			// in showDialog.
			Close();
		}

		/// <summary>
		/// Handles OK. After validation succeeds, insert mode goes straight to
		/// InsertRecurringSummaryTask. Edit mode asks for confirmation, sorts the existing children
		/// into ones to delete and ones to keep, then either replaces the whole task or updates it
		/// in place.
		/// </summary>
		private void buttonOkClick()
		{
			if (ValidateInsertedData())
			{
				bool shouldDeleteInserted = false;
				// Edit mode requires _task to be set.
				if (_insertMode == false)
				{
					string message = AppDelegate.lang.ValueForKeyNewLine("kRecurring_RescheduleMessage");
					NSAlert alert = new NSAlert
					{
						AlertStyle = NSAlertStyle.Warning,
						MessageText = message
					};
					alert.AddButton("Ok");
					alert.AddButton("Cancel");
					// The second button is Cancel. Nothing has been changed yet, so returning
					// leaves the task as it was.
					if (alert.RunSheetModal(Window) == (int) NSAlertButtonReturn.Second)
					{
						return;
					}
					ArrayList tasksToDelete = new ArrayList();
					List<Task> resetTasks = new List<Task>();
					var show = true;
					foreach (Task task in _task.ChildTasks)
					{
						// Children with no progress are always removed, together with their own
						// children when they are summaries.
						if (task.PercentComplete.Percent == 0)
						{
							if ((bool) task.Summary)
							{
								foreach (Task subtask in task.ChildTasks)
								{
									tasksToDelete.Add(subtask);
								}
							}
							tasksToDelete.Add(task);
						}
						else if (DateTime.Compare((DateTime)task.Start, _recurringInfo.FinishDate) > 0)
						{
							// For children with progress that start after the new finish date, the
							// user is asked once. OK deletes this child and every later such child
							// without asking again; Cancel aborts before anything is changed.
							if (show)
							{
								message = AppDelegate.lang.ValueForKeyNewLine("kRecurring_DeleteProgressMessage");
								NSAlert alert2 = new NSAlert
								{
									AlertStyle = NSAlertStyle.Informational,
									MessageText = message
								};
								alert2.AddButton("Ok");
								alert2.AddButton("Cancel");
								var result = alert2.RunSheetModal(Window);
								show = false;
								if (result != (int)NSAlertButtonReturn.Second)
								{
									tasksToDelete.Add(task);
								}
								else
								{
									return;
								}
							}
							else
							{
								tasksToDelete.Add(task);
							}
						}
						else
						{
							// Children with progress inside the new range are kept and updated.
							resetTasks.Add(task);
						}
					}

					// If nothing is kept, the whole recurring task is replaced:
					// InsertRecurringSummaryTask deletes the selected row and inserts a new
					// summary with fresh subtasks.
					if (resetTasks.Count == 0)
					{
						shouldDeleteInserted = true;
					}
					else
					{
						// Otherwise the existing summary is updated in place with the new name,
						// calendar and recurrence record.
						string oldTitle = _task.Name;
						if (oldTitle != _recurringInfo.Name)
						{
							_task.SetField(Column.TASK_NAME, _recurringInfo.Name);
						}
						_task.SetField(Column.TASK_TASK_CALENDAR, _recurringInfo.CalendarName);

						_task.RecurringTask = _recurringInfo;
						int count = 0;
						foreach (Task task in resetTasks)
						{
							// Kept children whose names begin with the old title are renumbered
							// from 1 under the new name, e.g. "Meeting 1", "Meeting 2". count then
							// tells InsertRecurringSubTasks where the numbering continues.
							if (task.Name.StartsWith(oldTitle))
							{
								task.SetField(Column.TASK_NAME, _recurringInfo.Name + " " + ++count);
							}
							if (task.TaskCalendar == null || task.TaskCalendar.Name != _recurringInfo.CalendarName)
							{
								task.SetField(Column.TASK_TASK_CALENDAR, _recurringInfo.CalendarName);
							}
						}
						if (tasksToDelete.Count > 0)
						{
							GridView gridView = _document.CurrentScreen.gridView;
							if (gridView != null)
							{
								// New subtasks go after the summary row and its kept children. A
								// selected row of 10 with 3 kept children gives position 14.
								var position = gridView.selectionMatrix.GetSelectedCells()[0].row + 1;
								_document.mppFile.ActiveViewData.DeleteTasks(tasksToDelete);
								position += resetTasks.Count;
								_document.mppFile.ActiveViewData.InsertRecurringSubTasks(_task, position, _tasksToInsert, _recurringInfo, durationEditor.StringValue, count);
								if (TaskWasChanged != null)
								{
									TaskWasChanged();
								}
							}
						}
						// The in-place edit path closes here and does not reach
						// InsertRecurringSummaryTask.
						Close();
						return;
					}
				}
				// Reached in insert mode, or in edit mode when no child was kept.
				InsertRecurringSummaryTask(shouldDeleteInserted);
			}
		}

		/// <summary>
		/// Rebuilds the calendar list on each call and assigns it to the combo.
		/// ValidateInsertedData indexes this same list by the combo's selection, so the two must
		/// stay in step.
		/// </summary>
		private void AddCalendars()
		{
			_calendarItems = new List<string>();
			foreach (MPXCalendar baseCalendar in _file.BaseCalendars)
			{
				_calendarItems.Add(baseCalendar.Name);
			}
			_calendarItems.Insert(0, "None");
			calendarComboBox.items = _calendarItems;
		}

		private void InitializeEditor(int value, MPPFieldEditor editor, int min, int max)
		{
			// Configures the editor as a whole-number stepper with the given min, max, step 1 and
			// starting value.
			editor.mppData = new TextFieldWithStepper.StepperModel()
			{
				Min = min, 
				Max = max,
				Increment = 1,
				Value = value,
				SpaceBeforeSuffix = false
			};
			// Tagged as a duration so its text is read back through MPPDuration, as
			// ValidateInsertedData does.
			editor.mppDataType = MPPFieldType.MPPDuration;
			editor.parentFile = _file;
			editor.SetText(editor.mppData.ToString());
			editor.IsPlaceHolderShown = false;
		}

		/// <summary>
		/// Binds a field editor to a date or duration value of _file and shows its text; a null
		/// value leaves the text unchanged.
		/// </summary>
		private void InitMppFieldEditor(MPPFieldEditor fieldEditor, object mppData, MPPFieldType type, bool displayNoneAsOption = false)
		{
			fieldEditor.mppData = mppData;
			fieldEditor.mppDataType = type;
			fieldEditor.parentFile = _file;
			fieldEditor.DisplayNoneAsOption = displayNoneAsOption;
			if (mppData != null) fieldEditor.SetText(mppData.ToString());
			fieldEditor.allowKeyboardForLists = true;
			fieldEditor.IsPlaceHolderShown = false;

		}

		// 	Set language
		public void SetLanguage()
		{
			
			// English texts come from the nib; only other languages are overwritten here.
			if (AppDelegate.lang.ShortLanguage != "En")
			{
				Window.Title = AppDelegate.lang.ValueForKey("kRecurring_Task_Information");
				taskNameLabel.StringValue = AppDelegate.lang.ValueForKey("kTaskFieldColumn_Name") + ":";
				durationLabel.StringValue = AppDelegate.lang.ValueForKey("kFRMTaskInfo_Duration");
				recurrencePatternLabel.StringValue = AppDelegate.lang.ValueForKey("kRecurring_RecurrencePattern");
				dailyRadio.Title = AppDelegate.lang.ValueForKey("kFRMProgressLines_GDaily");
				weeklyRadio.Title = AppDelegate.lang.ValueForKey("kFRMProgressLines_GWeekly");
				monthlyRadio.Title = AppDelegate.lang.ValueForKey("kFRMProgressLines_GMonthly");
				yearlyRadio.Title = AppDelegate.lang.ValueForKey("kRecurring_Yearly");
				rangeOfRecurrenceLabel.StringValue = AppDelegate.lang.ValueForKey("kRecurring_Range_of_recurrence");
				startLabel.StringValue = AppDelegate.lang.ValueForKey("kFRMTaskInfo_Gen_Start");
				endAfterRadio.Title = AppDelegate.lang.ValueForKey("kRecurring_End_after");
				endByRadio.Title = AppDelegate.lang.ValueForKey("kRecurring_End_by");
				occurencesLabel.StringValue = AppDelegate.lang.ValueForKey("kRecurring_Occurrences");
				calendarForSchedulingLabel.StringValue = AppDelegate.lang.ValueForKey("kRecurring_Calendar_For_Scheduling");
				calendarLabel.StringValue = AppDelegate.lang.ValueForKey("kFRMTaskInfo_Adv_Calendar");
				schedulingCheckBox.Title = AppDelegate.lang.ValueForKey("kRecurring_Ignore_Resource_Calendar");
				everyLabel.StringValue = AppDelegate.lang.ValueForKey("kFRMProgressLines_every1");
				daysRadio.Title = AppDelegate.lang.ValueForKey("kDate_2_Days");
				workdaysRadio.Title = AppDelegate.lang.ValueForKey("kRecurring_Workdays");
				recurEveryLabel.StringValue = AppDelegate.lang.ValueForKey("kRecurring_RecurEvery");
				weeksOnLabel.StringValue = AppDelegate.lang.ValueForKey("kRecurring_WeeksOn");
				sundayCheckBox.Title = AppDelegate.lang.ValueForKey("kDay_Sunday");
				mondayCheckBox.Title = AppDelegate.lang.ValueForKey("kDay_Monday");
				tuesdayCheckBox.Title = AppDelegate.lang.ValueForKey("kDay_Tuesday");
				wednesadyCheckBox.Title = AppDelegate.lang.ValueForKey("kDay_Wednesday");
				thursdayCheckBox.Title = AppDelegate.lang.ValueForKey("kDay_Thursday");
				fridayCheckBox.Title = AppDelegate.lang.ValueForKey("kDay_Friday");
				saturdayCheckBox.Title = AppDelegate.lang.ValueForKey("kDay_Saturday");
				dayMonthlyRadio.Title = AppDelegate.lang.ValueForKey("kFRMProgressLines_Day");
				theMonthlyRadio.Title = AppDelegate.lang.ValueForKey("kFRMProgressLines_The");
				ofEveryLabel.StringValue = AppDelegate.lang.ValueForKey("kRecurring_Of_Every");
				ofEveryLabel2.StringValue = AppDelegate.lang.ValueForKey("kRecurring_Of_Every");
				monthsLabel.StringValue = AppDelegate.lang.ValueForKey("kFRMZoom_Custom_Months");
				monthsLabel2.StringValue = AppDelegate.lang.ValueForKey("kFRMZoom_Custom_Months");
				onRadio.Title = AppDelegate.lang.ValueForKey("kRecurring_On");
				theYearlyRadio.Title = AppDelegate.lang.ValueForKey("kFRMProgressLines_The");
				ofLabel.StringValue = AppDelegate.lang.ValueForKey("kFRMProgressLines_of");
				closeButton.Title = MyDocument.GetRibbonText("kCancel");
				okButton.Title = MyDocument.GetRibbonText("kOK");
				helpBtn.Title = MyDocument.GetRibbonText("kHelp");
			}

			// Weekday names are listed Monday first; ValidateInsertedData relies on this order for
			// its Sunday-to-0 mapping.
			List<string> weekFromListItems = new List<string>
			{
				AppDelegate.lang.ValueForKey("kDay_Monday"),
				AppDelegate.lang.ValueForKey("kDay_Tuesday"),
				AppDelegate.lang.ValueForKey("kDay_Wednesday"),
				AppDelegate.lang.ValueForKey("kDay_Thursday"),
				AppDelegate.lang.ValueForKey("kDay_Friday"),
				AppDelegate.lang.ValueForKey("kDay_Saturday"),
				AppDelegate.lang.ValueForKey("kDay_Sunday")
			};
			theMonthlyComboBox2.items = weekFromListItems;
			theYearlyCombobox2.items = weekFromListItems;
			
			// Position names First through Fourth, then Last; stored as index + 1.
			List<string> monthFromListItems = new List<string>
			{
				AppDelegate.lang.ValueForKey("kFRMProgressLines_First"),
				AppDelegate.lang.ValueForKey("kFRMProgressLines_Second"),
				AppDelegate.lang.ValueForKey("kFRMProgressLines_Third"),
				AppDelegate.lang.ValueForKey("kFRMProgressLines_Fourth"),
				AppDelegate.lang.ValueForKey("kFRMProgressLines_Last")
			};
			theMonthlyComboBox1.items = monthFromListItems;
			theYearlyCombobox1.items = monthFromListItems;
			List<string> monthsListItems = new List<string>
			{
				AppDelegate.lang.ValueForKey("kMth_January"),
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
				AppDelegate.lang.ValueForKey("kMth_December")
			};
			theYearlyCombobox3.items = monthsListItems;
			// Alert texts are read on every call, so validation shows them in the current
			// language.
			_errorMessage = AppDelegate.lang.ValueForKey("kRecurring_End_Date_Error");
			_errorMessage2 = AppDelegate.lang.ValueForKey("kRecurring_No_Day_Selected");
			_errorMessage3 = AppDelegate.lang.ValueForKey("kRecurring_Zero_Occurrences");
			_errorMessage4 = AppDelegate.lang.ValueForKey("kRecurring_Invalid_Yearly_Day");
		}

		/// <summary>
		/// For each of the five radio groups (pattern, daily mode, monthly mode, yearly mode, end
		/// mode), turns the given button on and its partners off. It then reruns every action
		/// handler so pane visibility and enabled editors match. A button outside these groups
		/// changes no state but still triggers the refresh.
		/// </summary>
		private void CheckSingleRadio(NSButton button)
		{
			if (dailyRadio == button)
			{
				dailyRadio.State = NSCellStateValue.On;
				weeklyRadio.State = NSCellStateValue.Off;
				monthlyRadio.State = NSCellStateValue.Off;
				yearlyRadio.State = NSCellStateValue.Off;
			}
			else if (weeklyRadio == button)
			{
				dailyRadio.State = NSCellStateValue.Off;
				weeklyRadio.State = NSCellStateValue.On;
				monthlyRadio.State = NSCellStateValue.Off;
				yearlyRadio.State = NSCellStateValue.Off;
			}
			else if (monthlyRadio == button)
			{
				dailyRadio.State = NSCellStateValue.Off;
				weeklyRadio.State = NSCellStateValue.Off;
				monthlyRadio.State = NSCellStateValue.On;
				yearlyRadio.State = NSCellStateValue.Off;
			}
			else if (yearlyRadio == button)
			{
				dailyRadio.State = NSCellStateValue.Off;
				weeklyRadio.State = NSCellStateValue.Off;
				monthlyRadio.State = NSCellStateValue.Off;
				yearlyRadio.State = NSCellStateValue.On;
			}
			
			if (daysRadio == button)
			{
				daysRadio.State = NSCellStateValue.On;
				workdaysRadio.State = NSCellStateValue.Off;
			}
			else if (workdaysRadio == button)
			{
				daysRadio.State = NSCellStateValue.Off;
				workdaysRadio.State = NSCellStateValue.On;
			}
			
			if (dayMonthlyRadio == button)
			{
				dayMonthlyRadio.State = NSCellStateValue.On;
				theMonthlyRadio.State = NSCellStateValue.Off;
			}
			else if (theMonthlyRadio == button)
			{
				dayMonthlyRadio.State = NSCellStateValue.Off;
				theMonthlyRadio.State = NSCellStateValue.On;
			}
			
			if (onRadio == button)
			{
				onRadio.State = NSCellStateValue.On;
				theYearlyRadio.State = NSCellStateValue.Off;
			}
			else if (theYearlyRadio == button)
			{
				onRadio.State = NSCellStateValue.Off;
				theYearlyRadio.State = NSCellStateValue.On;
			}
			if (endAfterRadio == button)
			{
				endAfterRadio.State = NSCellStateValue.On;
				endByRadio.State = NSCellStateValue.Off;
			}
			else if (endByRadio == button)
			{
				endAfterRadio.State = NSCellStateValue.Off;
				endByRadio.State = NSCellStateValue.On;
			}
			// The handlers are called directly with this as sender; they read only radio states,
			// so the sender does not matter.
			radioButtonsAction(this);
			dailyRadioButtonsAction(this);
			monthlyRadioButtonsAction(this);
			yearlyRadioButtonsAction(this);
			endRadioButtonsAction(this);
		}

		public void showDialog()
		{
			// Returns at once, showing nothing, when the document lacks the recurring-task right.
			if (!_document.CheckRightsForFunc(ToggleableFunctionalities.recurringTask)) return;
			// running is set before Window is first used below, because AwakeFromNib does its
			// setup only when running is true.
			running = true;
            session = NSApplication.SharedApplication.BeginModalSession(Window);
            int result = (int) NSRunResponse.Continues;
            // Polls the modal session, letting the main run loop handle input between polls, until
            // the session stops or WindowWillClose clears running.
            while (running && result == (int) NSRunResponse.Continues)
            {
                // Run the window modally until there are no events to process
                result = (int) NSApplication.SharedApplication.RunModalSession(session);

                // Give the main loop some time
                NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
            }

            // Ends the session once the loop exits.
            NSApplication.SharedApplication.EndModalSession(session);
		}
		
		[Export("windowWillClose:")]
		public void WindowWillClose(NSNotification notification)
		{
			// Stops the modal state and clears running, so showDialog's loop exits and ends the
			// session.
			NSApplication.SharedApplication.StopModal();
            running = false;
		}

		#region Outlets

		[Outlet]
		StrictComboBox calendarComboBox { get; set; }

		[Outlet]
		NSTextField calendarForSchedulingLabel { get; set; }

		[Outlet]
		NSTextField calendarLabel { get; set; }

		[Outlet]
		NSButton closeButton { get; set; }

		[Outlet]
		NSButton dailyRadio { get; set; }

		[Outlet]
		NSView dailyView { get; set; }

		[Outlet]
		MPPFieldEditor dayMonthlyEditor1 { get; set; }

		[Outlet]
		MPPFieldEditor dayMonthlyEditor2 { get; set; }

		[Outlet]
		NSButton dayMonthlyRadio { get; set; }

		[Outlet]
		NSButton daysRadio { get; set; }

		[Outlet]
		MPPFieldEditor durationEditor { get; set; }

		[Outlet]
		NSTextField durationLabel { get; set; }

		[Outlet]
		MPPFieldEditor endAfterEditor { get; set; }

		[Outlet]
		NSButton endAfterRadio { get; set; }

		[Outlet]
		MPPFieldEditor endByEditor { get; set; }

		[Outlet]
		NSButton endByRadio { get; set; }

		[Outlet]
		MPPFieldEditor everyEditor { get; set; }

		[Outlet]
		NSTextField everyLabel { get; set; }

		[Outlet]
		NSButton fridayCheckBox { get; set; }

		[Outlet]
		NSButton helpBtn { get; set; }

		[Outlet]
		NSButton mondayCheckBox { get; set; }

		[Outlet]
		NSButton monthlyRadio { get; set; }

		[Outlet]
		NSView monthlyView { get; set; }

		[Outlet]
		NSTextField monthsLabel { get; set; }

		[Outlet]
		NSTextField monthsLabel2 { get; set; }

		[Outlet]
		NSTextField occurencesLabel { get; set; }

		[Outlet]
		NSTextField ofEveryLabel { get; set; }

		[Outlet]
		NSTextField ofEveryLabel2 { get; set; }

		[Outlet]
		NSTextField ofLabel { get; set; }

		[Outlet]
		NSButton okButton { get; set; }

		[Outlet]
		MPPFieldEditor onEditor { get; set; }

		[Outlet]
		NSButton onRadio { get; set; }

		[Outlet]
		NSTextField rangeOfRecurrenceLabel { get; set; }

		[Outlet]
		MPPFieldEditor recurEveryEditor { get; set; }

		[Outlet]
		NSTextField recurEveryLabel { get; set; }

		[Outlet]
		NSTextField recurrencePatternLabel { get; set; }

		[Outlet]
		NSButton saturdayCheckBox { get; set; }

		[Outlet]
		NSButton schedulingCheckBox { get; set; }

		[Outlet]
		MPPFieldEditor startDateEditor { get; set; }

		[Outlet]
		NSTextField startLabel { get; set; }

		[Outlet]
		NSButton sundayCheckBox { get; set; }

		[Outlet]
		NSTextField taskNameField { get; set; }

		[Outlet]
		NSTextField taskNameLabel { get; set; }

		[Outlet]
		StrictComboBox theMonthlyComboBox1 { get; set; }

		[Outlet]
		StrictComboBox theMonthlyComboBox2 { get; set; }

		[Outlet]
		MPPFieldEditor theMonthlyEditor { get; set; }

		[Outlet]
		NSButton theMonthlyRadio { get; set; }

		[Outlet]
		StrictComboBox theYearlyCombobox1 { get; set; }

		[Outlet]
		StrictComboBox theYearlyCombobox2 { get; set; }

		[Outlet]
		StrictComboBox theYearlyCombobox3 { get; set; }

		[Outlet]
		NSButton theYearlyRadio { get; set; }

		[Outlet]
		NSButton thursdayCheckBox { get; set; }

		[Outlet]
		NSButton tuesdayCheckBox { get; set; }

		[Outlet]
		NSButton wednesadyCheckBox { get; set; }

		[Outlet]
		NSButton weeklyRadio { get; set; }

		[Outlet]
		NSView weeklyView { get; set; }

		[Outlet]
		NSTextField weeksOnLabel { get; set; }

		[Outlet]
		NSButton workdaysRadio { get; set; }

		[Outlet]
		NSButton yearlyRadio { get; set; }

		[Outlet]
		NSView yearlyView { get; set; }

		#endregion

		#region Actions

		[Action("dailyRadioButtonsAction:")]
		void dailyRadioButtonsAction(NSObject sender)
		{
		}

		[Action("endRadioButtonsAction:")]
		void endRadioButtonsAction(NSObject sender)
		{
			// Only the editor for the selected end mode is enabled; the occurrences label is
			// greyed along with its editor.
			if (endAfterRadio.State == NSCellStateValue.On)
			{
				endAfterEditor.Enabled = true;
				occurencesLabel.TextColor = NSColor.Black;
				endByEditor.Enabled = false;
			}
			else
			{
				endAfterEditor.Enabled = false;
				occurencesLabel.TextColor = NSColor.DisabledControlText;
				endByEditor.Enabled = true;
			}
		}

		[Action("monthlyRadioButtonsAction:")]
		void monthlyRadioButtonsAction(NSObject sender)
		{
			// Enables either the fixed-day controls or the nth-weekday controls, never both, and
			// colours their labels to match.
			if (dayMonthlyRadio.State == NSCellStateValue.On)
			{
				dayMonthlyEditor1.Enabled = true;
				dayMonthlyEditor2.Enabled = true;
				ofEveryLabel.TextColor = NSColor.Black;
				monthsLabel.TextColor = NSColor.Black;
				theMonthlyComboBox1.Enabled = false;
				theMonthlyComboBox2.Enabled = false;
				theMonthlyEditor.Enabled = false;
				ofEveryLabel2.TextColor = NSColor.DisabledControlText;
				monthsLabel2.TextColor = NSColor.DisabledControlText;
			}
			else
			{
				dayMonthlyEditor1.Enabled = false;
				dayMonthlyEditor2.Enabled = false;
				ofEveryLabel.TextColor = NSColor.DisabledControlText;
				monthsLabel.TextColor = NSColor.DisabledControlText;
				theMonthlyComboBox1.Enabled = true;
				theMonthlyComboBox2.Enabled = true;
				theMonthlyEditor.Enabled = true;
				ofEveryLabel2.TextColor = NSColor.Black;
				monthsLabel2.TextColor = NSColor.Black;
			}
		}

		[Action("radioButtonsAction:")]
		void radioButtonsAction(NSObject sender)
		{
			// Shows only the pane of the selected pattern; when none of the first three radios is
			// on, the yearly pane is shown.
			if (dailyRadio.State == NSCellStateValue.On)
			{
				dailyView.Hidden = false;
				weeklyView.Hidden = true;
				monthlyView.Hidden = true;
				yearlyView.Hidden = true;
			}
			else if (weeklyRadio.State == NSCellStateValue.On)
			{
				dailyView.Hidden = true;
				weeklyView.Hidden = false;
				monthlyView.Hidden = true;
				yearlyView.Hidden = true;
			}
			else if (monthlyRadio.State == NSCellStateValue.On)
			{
				dailyView.Hidden = true;
				weeklyView.Hidden = true;
				monthlyView.Hidden = false;
				yearlyView.Hidden = true;
			}
			else
			{
				dailyView.Hidden = true;
				weeklyView.Hidden = true;
				monthlyView.Hidden = true;
				yearlyView.Hidden = false;
			}
		}

		[Action("yearlyRadioButtonsAction:")]
		void yearlyRadioButtonsAction(NSObject sender)
		{
			// Fixed-date mode enables the date editor; nth-weekday mode enables the three combo
			// boxes and the label between them.
			if (onRadio.State == NSCellStateValue.On)
			{
				onEditor.Enabled = true;
				theYearlyCombobox1.Enabled = false;
				theYearlyCombobox2.Enabled = false;
				theYearlyCombobox3.Enabled = false;
				ofLabel.TextColor = NSColor.DisabledControlText;
			}
			else
			{
				onEditor.Enabled = false;
				theYearlyCombobox1.Enabled = true;
				theYearlyCombobox2.Enabled = true;
				theYearlyCombobox3.Enabled = true;
				ofLabel.TextColor = NSColor.Black;
			}
		}

		#endregion

		/// <summary>
		/// Disposes each outlet's native wrapper that is still set and clears the property, so a
		/// second call finds nothing left to release.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (calendarComboBox != null)
			{
				calendarComboBox.Dispose();
				calendarComboBox = null;
			}
			if (calendarForSchedulingLabel != null)
			{
				calendarForSchedulingLabel.Dispose();
				calendarForSchedulingLabel = null;
			}
			if (calendarLabel != null)
			{
				calendarLabel.Dispose();
				calendarLabel = null;
			}
			if (closeButton != null)
			{
				closeButton.Dispose();
				closeButton = null;
			}
			if (dailyRadio != null)
			{
				dailyRadio.Dispose();
				dailyRadio = null;
			}
			if (dailyView != null)
			{
				dailyView.Dispose();
				dailyView = null;
			}
			if (dayMonthlyEditor1 != null)
			{
				dayMonthlyEditor1.Dispose();
				dayMonthlyEditor1 = null;
			}
			if (dayMonthlyEditor2 != null)
			{
				dayMonthlyEditor2.Dispose();
				dayMonthlyEditor2 = null;
			}
			if (dayMonthlyRadio != null)
			{
				dayMonthlyRadio.Dispose();
				dayMonthlyRadio = null;
			}
			if (daysRadio != null)
			{
				daysRadio.Dispose();
				daysRadio = null;
			}
			if (durationEditor != null)
			{
				durationEditor.Dispose();
				durationEditor = null;
			}
			if (durationLabel != null)
			{
				durationLabel.Dispose();
				durationLabel = null;
			}
			if (endAfterEditor != null)
			{
				endAfterEditor.Dispose();
				endAfterEditor = null;
			}
			if (endAfterRadio != null)
			{
				endAfterRadio.Dispose();
				endAfterRadio = null;
			}
			if (endByEditor != null)
			{
				endByEditor.Dispose();
				endByEditor = null;
			}
			if (endByRadio != null)
			{
				endByRadio.Dispose();
				endByRadio = null;
			}
			if (everyEditor != null)
			{
				everyEditor.Dispose();
				everyEditor = null;
			}
			if (everyLabel != null)
			{
				everyLabel.Dispose();
				everyLabel = null;
			}
			if (fridayCheckBox != null)
			{
				fridayCheckBox.Dispose();
				fridayCheckBox = null;
			}
			if (mondayCheckBox != null)
			{
				mondayCheckBox.Dispose();
				mondayCheckBox = null;
			}
			if (monthlyRadio != null)
			{
				monthlyRadio.Dispose();
				monthlyRadio = null;
			}
			if (monthlyView != null)
			{
				monthlyView.Dispose();
				monthlyView = null;
			}
			if (monthsLabel != null)
			{
				monthsLabel.Dispose();
				monthsLabel = null;
			}
			if (monthsLabel2 != null)
			{
				monthsLabel2.Dispose();
				monthsLabel2 = null;
			}
			if (occurencesLabel != null)
			{
				occurencesLabel.Dispose();
				occurencesLabel = null;
			}
			if (ofEveryLabel != null)
			{
				ofEveryLabel.Dispose();
				ofEveryLabel = null;
			}
			if (ofEveryLabel2 != null)
			{
				ofEveryLabel2.Dispose();
				ofEveryLabel2 = null;
			}
			if (ofLabel != null)
			{
				ofLabel.Dispose();
				ofLabel = null;
			}
			if (okButton != null)
			{
				okButton.Dispose();
				okButton = null;
			}
			if (onEditor != null)
			{
				onEditor.Dispose();
				onEditor = null;
			}
			if (onRadio != null)
			{
				onRadio.Dispose();
				onRadio = null;
			}
			if (rangeOfRecurrenceLabel != null)
			{
				rangeOfRecurrenceLabel.Dispose();
				rangeOfRecurrenceLabel = null;
			}
			if (recurEveryEditor != null)
			{
				recurEveryEditor.Dispose();
				recurEveryEditor = null;
			}
			if (recurEveryLabel != null)
			{
				recurEveryLabel.Dispose();
				recurEveryLabel = null;
			}
			if (recurrencePatternLabel != null)
			{
				recurrencePatternLabel.Dispose();
				recurrencePatternLabel = null;
			}
			if (saturdayCheckBox != null)
			{
				saturdayCheckBox.Dispose();
				saturdayCheckBox = null;
			}
			if (schedulingCheckBox != null)
			{
				schedulingCheckBox.Dispose();
				schedulingCheckBox = null;
			}
			if (startDateEditor != null)
			{
				startDateEditor.Dispose();
				startDateEditor = null;
			}
			if (startLabel != null)
			{
				startLabel.Dispose();
				startLabel = null;
			}
			if (sundayCheckBox != null)
			{
				sundayCheckBox.Dispose();
				sundayCheckBox = null;
			}
			if (taskNameField != null)
			{
				taskNameField.Dispose();
				taskNameField = null;
			}
			if (taskNameLabel != null)
			{
				taskNameLabel.Dispose();
				taskNameLabel = null;
			}
			if (theMonthlyComboBox1 != null)
			{
				theMonthlyComboBox1.Dispose();
				theMonthlyComboBox1 = null;
			}
			if (theMonthlyComboBox2 != null)
			{
				theMonthlyComboBox2.Dispose();
				theMonthlyComboBox2 = null;
			}
			if (theMonthlyEditor != null)
			{
				theMonthlyEditor.Dispose();
				theMonthlyEditor = null;
			}
			if (theMonthlyRadio != null)
			{
				theMonthlyRadio.Dispose();
				theMonthlyRadio = null;
			}
			if (theYearlyCombobox1 != null)
			{
				theYearlyCombobox1.Dispose();
				theYearlyCombobox1 = null;
			}
			if (theYearlyCombobox2 != null)
			{
				theYearlyCombobox2.Dispose();
				theYearlyCombobox2 = null;
			}
			if (theYearlyCombobox3 != null)
			{
				theYearlyCombobox3.Dispose();
				theYearlyCombobox3 = null;
			}
			if (theYearlyRadio != null)
			{
				theYearlyRadio.Dispose();
				theYearlyRadio = null;
			}
			if (thursdayCheckBox != null)
			{
				thursdayCheckBox.Dispose();
				thursdayCheckBox = null;
			}
			if (tuesdayCheckBox != null)
			{
				tuesdayCheckBox.Dispose();
				tuesdayCheckBox = null;
			}
			if (wednesadyCheckBox != null)
			{
				wednesadyCheckBox.Dispose();
				wednesadyCheckBox = null;
			}
			if (weeklyRadio != null)
			{
				weeklyRadio.Dispose();
				weeklyRadio = null;
			}
			if (weeklyView != null)
			{
				weeklyView.Dispose();
				weeklyView = null;
			}
			if (weeksOnLabel != null)
			{
				weeksOnLabel.Dispose();
				weeksOnLabel = null;
			}
			if (workdaysRadio != null)
			{
				workdaysRadio.Dispose();
				workdaysRadio = null;
			}
			if (yearlyRadio != null)
			{
				yearlyRadio.Dispose();
				yearlyRadio = null;
			}
			if (yearlyView != null)
			{
				yearlyView.Dispose();
				yearlyView = null;
			}
			if (helpBtn != null)
			{
				helpBtn.Dispose();
				helpBtn = null;
			}
		}
	}
}
