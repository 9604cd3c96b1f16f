/*
 * Shows a modal window where the user edits a project's sprints in a grid and picks the date
 * sprints are generated through: the project finish date or a custom date. The constructor
 * snapshots the sprint collection before anything changes. AwakeFromNib builds the grid columns,
 * wires the buttons, fills the rows and sets up the combo box and date picker. Grid edits write
 * straight into mFile.Sprints, shift the sprints that follow through RecalculateSprints, and then
 * call FillGrid, which asks ManageSprints to regenerate and rebuilds every row. OK stores the
 * custom date on the project header and marks the document changed; Cancel copies the snapshot
 * back through UndoSprints.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using ValdeTra.src.mpp.Agile;
using ValdeTra.support.Validators;
using static Velvario.ProjectMac.TextFieldWithStepper;
using static Velvario.CommonAppLogic.GridViewModelPackage;
using System.Linq;
using ValdeTra.src.support.Tracking;
using Velvario.CommonAppLogic;

namespace Velvario.ProjectMac.Dialogs
{
	[Register("ManageSprintsDialog")]
	public class ManageSprintsDialog : NSWindowController
	{
		[Outlet]
		private NSButton cancelBtn { get; set; }

		[Outlet]
		private NSTextField customDateLabel { get; set; }

		[Outlet]
		private DatePickerDropDown customDatePicker { get; set; }

		[Outlet]
		private EditableGrid dataGrid { get; set; }

		[Outlet]
		private NSButton helpBtn { get; set; }

		[Outlet]
		private NSButton okBtn { get; set; }

		[Outlet]
		private StrictComboBox sprintThroughCombo { get; set; }

		[Outlet]
		private NSTextField sprintThroughLabel { get; set; }

		#region Constructors
		/// <summary>
		/// The project being edited; every grid edit changes its Sprints collection in place, so
		/// nothing needs copying back on OK.
		/// </summary>
		MPPFile mFile;
		/// <summary>
		/// The date sprints are currently generated through. Picker input is compared with it to
		/// decide whether sprints must be regenerated.
		/// </summary>
		DateTime currentDate;
		/// <summary>
		/// Today at the file's default end time, used as the placeholder picker date when no custom
		/// date is set; OK treats a picker date on this day as no custom date.
		/// </summary>
		DateTime NADate;
		/// <summary>
		/// Snapshot taken in the constructor, before any edit, and read only by UndoSprints.
		/// </summary>
		SortedDictionary<int, Sprint> originalSprints;
		/// <summary>
		/// Starts from the header flag, becomes true when a valid picker date regenerates sprints
		/// or index 1 is chosen, and becomes false when index 0 is chosen.
		/// </summary>
		bool isCustomDate;
		/// <summary>
		/// Order matters: the combo handlers treat index 0 as the project finish date and index 1
		/// as a custom date.
		/// </summary>
		List<string> options = new List<string>()
		{
			AppDelegate.lang.HPVDictionary["kAgileFinishDate"].ToString(),
			AppDelegate.lang.HPVDictionary["kAgileCustomDate"].ToString()
		};

		MyDocument _document;
		String _dateFormat;
        /// <summary>
        /// Modal session handle created and ended in showDialog.
        /// </summary>
        nint session;
        bool running;

		public ManageSprintsDialog(MyDocument document) : base("ManageSprintsDialog")
		{
			_document = document;
			mFile = _document.mppFile;
			Initialize();
			isCustomDate = mFile.ProjectHeader.IsAgileFinishDateCustom;
			NADate = DateTime.Today;
			NADate += mFile.DateTimeSettings.DefaultEndTimeAsDate.TimeOfDay;
			// Cloned here, before the dialog can change anything, so Cancel can restore the state
			// the dialog opened with.
			originalSprints = mFile.Sprints.CloneSprints();
		}

		// Called when created from unmanaged code
		public ManageSprintsDialog(ObjCRuntime.NativeHandle handle) : base(handle)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public ManageSprintsDialog(NSCoder coder) : base(coder)
		{
			Initialize();
		}
		// Shared initialization code
		void Initialize()
		{
		}

        public override void WindowDidLoad()
        {
			base.WindowDidLoad();

			Tracking.Track_DialogOpened(GetType().Name);
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			// Uses the file's default date pattern when a file is present, and the culture's
			// format object's text otherwise.
			_dateFormat = mFile != null ? ((ValdeTra.Mpp.DateFormat)mFile.OptionsViewDate.Patterns[mFile.OptionsViewDate.Default]).ToString() :
												System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ToString();
			SetLanguage();
			// SetupFieldsGrid must run before FillData, because it builds the header columns and
			// installs the editingEnded handler that later rows rely on.
			SetupFieldsGrid();

			okBtn.Activated += (sender, e) =>
			{
				// The custom date is stored only in custom mode and only when its day differs from
				// NADate's day; for example, picking today in custom mode stores MinValue, the
				// same as having no custom date.
				if (isCustomDate && customDatePicker.DateTime.Date != NADate.Date)
				{
					mFile.ProjectHeader.AgileCustomDate = customDatePicker.DateTime;
				}
				else
				{
					mFile.ProjectHeader.AgileCustomDate = DateTime.MinValue;
				}
				_document.ChangesWereMade = true;
				// The visible screen is redrawn only when it implements INewScreen.
				if (_document.CurrentScreen is INewScreen)
					_document.FillScreen();
				Close();
			};
			cancelBtn.Activated += (sender, e) =>
			{
				// Cancel restores the snapshot before closing; OK keeps the edits already written
				// into mFile.Sprints.
				UndoSprints();
				Close();
			};

			helpBtn.Activated += (sender, e) => 
			{
				MacUtils.OpenUrl(SolroTro.Funks.ExternalFunkLinkBuilder.GetLink(228));
			};

			FillData();
			SetComboBox();
			SetCustomDatePicker();
		}

		void SetCustomDatePicker()
		{
			// In custom mode the picker shows the header's stored date and currentDate follows it;
			// otherwise the picker shows NADate while currentDate takes the standard finish date.
			customDatePicker.DateTime = isCustomDate ? mFile.ProjectHeader.AgileCustomDate : NADate;
			customDatePicker.StringValue = customDatePicker.DateTime.ToString(_dateFormat);
			currentDate = isCustomDate ? customDatePicker.DateTime : GetStandardFinishDate();
			customDatePicker.showsClock = false;
			// Handles typed text. A date is accepted only if its day is strictly after the start
			// day of mFile.Sprints[1]: if that sprint starts on day 10, typing day 10 is rejected
			// and day 11 accepted. A rejected date resets the picker to currentDate and shows a
			// message. An accepted date regenerates sprints when its day differs, or when the
			// dialog was not yet in custom mode. Text that does not parse changes nothing except
			// the displayed text.
			customDatePicker.EditingEnded += (sender, e) =>
			{
				DateTime firstSprintStart = (DateTime)mFile.Sprints[1].Start;
				if (DateTime.TryParse(customDatePicker.StringValue, out var selectedDate))
				{
					if (firstSprintStart.Date >= selectedDate.Date)
					{
						customDatePicker.DateTime = currentDate;
						if (!isCustomDate)
							customDatePicker.StringValue = AppDelegate.lang.HPVDictionary["kDate_NotAvailable"].ToString();
						ErrorHandler.ShowMessage(string.Format(AppDelegate.lang.HPVDictionary["kAgileInvalidDate"].ToString(), firstSprintStart.ToShortDateString()));
					}
					else if (selectedDate.Date != currentDate.Date || (selectedDate.Date == currentDate.Date && !isCustomDate))
					{
						FillGrid(selectedDate.Date);
						isCustomDate = true;
						currentDate = selectedDate;
						customDatePicker.DateTime = selectedDate;
					}
				}
				customDatePicker.StringValue = customDatePicker.DateTime.ToString(_dateFormat);
				customDatePicker.ClosePopover();
			};
			// Same rule for dates chosen in the picker itself. Here newDate is compared whole
			// against currentDate.Date, so a newDate carrying a time of day counts as different
			// and regenerates.
			customDatePicker.changedValueInPicker += (DateTime newDate, bool shouldClosePicker) =>
			{
				DateTime firstSprintStart = (DateTime)mFile.Sprints[1].Start;
				if (firstSprintStart.Date >= newDate.Date)
				{
					customDatePicker.DateTime = currentDate;
					if (!isCustomDate)
						customDatePicker.StringValue = AppDelegate.lang.HPVDictionary["kDate_NotAvailable"].ToString();
					ErrorHandler.ShowMessage(string.Format(AppDelegate.lang.HPVDictionary["kAgileInvalidDate"].ToString(), firstSprintStart.ToShortDateString()));
				}
				else if (newDate != currentDate.Date || (newDate == currentDate.Date && !isCustomDate))
				{
					FillGrid(newDate);
					isCustomDate = true;
					currentDate = newDate;
				}
				customDatePicker.StringValue = customDatePicker.DateTime.ToString(_dateFormat);
				customDatePicker.ClosePopover();
			};
		}

		DateTime GetStandardFinishDate()
		{
			// Takes the later of the day after the project finish and the last sprint's finish
			// day. If the project finishes on day 10 and the last sprint ends on day 14, the
			// result is day 14; if the last sprint ends on day 8, it is day 11. With no sprints,
			// the result is day 11.
			DateTime finishDate = mFile.ProjectHeader.FinishDate.Date.AddDays(1.0);
			DateTime lastSprintFinishDate = mFile.Sprints.GetList().LastOrDefault()?.Finish.Date ?? finishDate;
			return finishDate > lastSprintFinishDate ? finishDate : lastSprintFinishDate;
		}

		DateTime GetCurrentDate()
		{
			// Falls back to the standard finish date when the combo is at index 0 or the picker
			// shows the not-available text; otherwise it uses the picker's date.
			return sprintThroughCombo.SelectedIndex == 0 || customDatePicker.StringValue == AppDelegate.lang.HPVDictionary["kDate_NotAvailable"].ToString() 
										? GetStandardFinishDate() : customDatePicker.DateTime;
		}

		public void FillGrid(DateTime date, bool useCurrentDate = false, bool changesMade = false)
		{
			// Rows are rebuilt when ManageSprints reports a change or when changesMade forces a
			// rebuild. The edit handlers pass useCurrentDate and changesMade as true, so their
			// dummy date is ignored and the grid is always refreshed.
			if (mFile.Sprints.ManageSprints(true, useCurrentDate ? GetCurrentDate() : date) || changesMade)
				FillData();
		}

		void FillData()
		{
			// Rebuilds every row from scratch, so row i always matches mFile.Sprints[i]; the
			// editingEnded handler depends on this mapping.
			dataGrid.gridContent = new List<List<GridCellViewModelPackage>>();
			for (int i = 0; i < mFile.Sprints.Count; i++)
			{
				Sprint sprint = mFile.Sprints[i];
				// The stepper value comes from int.Parse of the duration text, so that text must
				// be a whole number here or a FormatException is thrown.
				List<GridCellViewModelPackage> gridRow = CreateRow((DateTime)sprint.Start, (DateTime)sprint.Finish, sprint.Duration.GetTypeAsString(), int.Parse(sprint.Duration.GetDurationAsString()));
				// Every cell of the first row is locked, so the first sprint cannot be edited from
				// the grid.
				if (i == 0)
				{
					gridRow[0].isEditable = false;
					gridRow[1].isEditable = false;
					gridRow[2].isEditable = false;
					gridRow[3].isEditable = false;
					gridRow[4].isEditable = false;
				}
				dataGrid.gridContent.Add(gridRow);
				// Only columns 1 to 4 get text; column 0 keeps no value.
				dataGrid.SetValueForCell(i, 1, sprint.Title);
				dataGrid.SetValueForCell(i, 2, sprint.Duration.GetDurationAsString() + " " + sprint.Duration.GetTypeAsString());
				dataGrid.SetValueForCell(i, 3, sprint.Start.ToString());
				dataGrid.SetValueForCell(i, 4, sprint.Finish.ToString());
			}

			dataGrid.ReloadData();
		}

		void SetComboBox()
		{
			sprintThroughCombo.items = options;
			sprintThroughCombo.SelectionChanged += (sender, e) =>
			{
				// Index 0 switches back to finish-date mode without regenerating sprints. Index 1,
				// when coming from finish-date mode, only shows the not-available placeholder
				// until a date is picked.
				if (sprintThroughCombo.SelectedIndex == 0)
				{
					isCustomDate = false;
					currentDate = mFile.ProjectHeader.FinishDate;
				}
				else
				{
					if (!isCustomDate)
					{
						customDatePicker.StringValue = MyDocument.GetRibbonItemText("kDate_NotAvailable", 15);
						customDatePicker.DateTime = NADate;
						currentDate = mFile.ProjectHeader.FinishDate;
						isCustomDate = true;
					}
				}
				// The custom-date label and picker are shown only for the custom option.
				customDateLabel.Hidden = sprintThroughCombo.SelectedIndex == 0;
				customDatePicker.Hidden = sprintThroughCombo.SelectedIndex == 0;
				dataGrid.ReloadData();
			};
			// The initial selection follows the header flag read in the constructor.
			sprintThroughCombo.SelectItem(isCustomDate ? 1 : 0);
		}

		void SetupFieldsGrid()
		{
			dataGrid.CanEdit = true;
			// A sprint is added through "sprint through", never typed into a row after the last.
			dataGrid.trailingEmptyRowsCount = 0;
			dataGrid.canReorderRowsByDraggingColumn = -1;
			dataGrid.canResizeColumns = false;
			dataGrid.canReorderColumns = false;
			dataGrid.canSelectCells = true;
			dataGrid.canSelectMultipleCells = false;
			dataGrid.canSelectColumns = false;
			dataGrid.canSelectMultipleCells = false;
			dataGrid.parentFile = mFile;
			dataGrid.gridContent = new List<List<GridCellViewModelPackage>>();
			dataGrid.headerContent = new List<GridCellViewModelPackage>();
			GridCellViewModelPackage idHeader = new GridCellViewModelPackage()
			{
				text = string.Empty
			};
			GridCellViewModelPackage nameHeader = new GridCellViewModelPackage()
			{
				text = MyDocument.GetRibbonItemText("kFRMTable_Name", 15)
			};
			GridCellViewModelPackage lengthHeader = new GridCellViewModelPackage()
			{
				text = MyDocument.GetRibbonItemText("kAgileLength", 15)
			};
			GridCellViewModelPackage startDateHeader = new GridCellViewModelPackage()
			{
				text = MyDocument.GetRibbonItemText("kAccrue_Start", 15)
			};
			GridCellViewModelPackage finishDateHeader = new GridCellViewModelPackage()
			{
				text = MyDocument.GetRibbonItemText("kAccrue_Finish", 15)
			};


			// The id column gets 12 points and each of the other four gets 24% of the rest. For
			// example, a 512-point viewport gives (512-12)*24/100 = 120 per column.
			var viewportWidth = dataGrid.EnclosingScrollView.Frame.Width;
			idHeader.width = 12;
			nameHeader.width = (int)((viewportWidth - 12) * 24 / 100);
			lengthHeader.width = (int)((viewportWidth - 12) * 24 / 100);
			startDateHeader.width = (int)((viewportWidth - 12) * 24 / 100);
			finishDateHeader.width = (int)((viewportWidth - 12) * 24 / 100);

			dataGrid.RowHeight = 26;
			dataGrid.headerContent.Add(idHeader);
			dataGrid.headerContent.Add(nameHeader);
			dataGrid.headerContent.Add(lengthHeader);
			dataGrid.headerContent.Add(startDateHeader);
			dataGrid.headerContent.Add(finishDateHeader);
			dataGrid.headerHeight = 22;

			// Every header is first set centred and editable; the per-column settings below then
			// leave only the id column read-only.
			dataGrid.headerContent.ForEach(header =>
			{
				header.textAlignment = 1;
				header.isEditable = true;
			});

			idHeader.dataType = MPPFieldType.NONE;
			idHeader.isListStrict = true;
			idHeader.isEditable = false;

			nameHeader.dataType = MPPFieldType.NONE;
			nameHeader.isListStrict = true;
			nameHeader.isEditable = true;

			lengthHeader.dataType = MPPFieldType.NONE;
			lengthHeader.isListStrict = true;
			lengthHeader.isEditable = true;

			startDateHeader.dataType = MPPFieldType.NONE;
			startDateHeader.isListStrict = true;
			startDateHeader.isEditable = true;

			finishDateHeader.dataType = MPPFieldType.NONE;
			finishDateHeader.isListStrict = true;
			finishDateHeader.isEditable = true;

			dataGrid.Populate();

			// Dispatches on the edited column: 1 is the title, 2 the duration, 3 the start and 4
			// the finish. The row number indexes mFile.Sprints directly, relying on the row
			// mapping that FillData builds.
			dataGrid.editingEnded = (row, column, newValue) =>
			{
				bool valueChanged = false;
				Sprint sprint = mFile.Sprints[row];
				const double tenMinInDay = 14400.0;
				try
				{
					if (column == 1)
					{
						if (newValue != sprint.Title)
						{
							sprint.Title = newValue;
							valueChanged = true;
						}

						if (valueChanged)
						{
							dataGrid.SetValueForCell(row, column, sprint.Title);
							dataGrid.ReloadData();
						}
					}
					else if (column == 2) // Duration changed
					{
						// Input is pre-validated only when the default task mode is manually
						// scheduled; otherwise checkValue stays 1. ParseDuration returns 1 for a
						// valid non-zero value, so a zero value (0) or unparsable text (-1) is
						// rejected.
						int checkValue = 1;
						if (mFile.DefaultSettings.DefaultTaskMode.Equals(MPPTaskModeEnum.MANUALLY_SCHEDULED))
						{
							checkValue = ParseDuration(newValue);
						}
						if (checkValue != 1)
						{
							ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kDuration_ErrorMessage"));
							return;
						}
						else
						{
							MPPDuration duration = new MPPDuration(mFile, newValue);
							// A zero duration shows an error but still sets valueChanged, so the
							// grid is refreshed back to the stored values.
							if (duration.Duration == 0)
							{
								ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kDuration_ErrorMessage"));
								valueChanged = true;
							}
							else
							{
								decimal d = duration.Duration;
								decimal tenMins = 10.0M;
								decimal hour = 600.0M;
								decimal day = 24 * hour;
								decimal week = 7 * day;
								decimal month = 30 * day;
								// For an odd TypeAsInt, the five listed units switch to their Es
								// counterparts, and MppValue becomes Duration times the unit size
								// in the 600-per-hour scale. For example, 2 days gives 2*14400 =
								// 28800.
								if (duration.TypeAsInt % 2 != 0)
								{
									switch (duration.Type)
									{
										case TimeUnitsEnum.Minutes:
											duration.ChangeUnits(TimeUnitsEnum.EsMinutes);
											duration.SetMPPValue((double)(d * tenMins));
											break;
										case TimeUnitsEnum.Hours:
											duration.ChangeUnits(TimeUnitsEnum.EsHours);
											duration.SetMPPValue((double)(d * hour));
											break;
										case TimeUnitsEnum.Days:
											duration.ChangeUnits(TimeUnitsEnum.EsDays);
											duration.SetMPPValue((double)(d * day));
											break;
										case TimeUnitsEnum.Weeks:
											duration.ChangeUnits(TimeUnitsEnum.EsWeeks);
											duration.SetMPPValue((double)(d * week));
											break;
										case TimeUnitsEnum.Months:
											duration.ChangeUnits(TimeUnitsEnum.EsMonths);
											duration.SetMPPValue((double)(d * month));
											break;
									}
								}

								// Counts whole days between the new and old values, truncated
								// toward zero. For example, 14 days (201600) down to 10 days
								// (144000) gives -57600/14400 = -4. The branches below then take
								// one more day off when a day-based sprint becomes shorter than a
								// day in minutes or hours, and add one day when a minute or hour
								// sprint becomes day-based.
								int daysDifference = (int)(((decimal)(duration.MppValue - sprint.Duration.MppValue)) / day);
								if (sprint.Duration.Type != TimeUnitsEnum.EsMinutes && sprint.Duration.Type != TimeUnitsEnum.EsHours)
								{
									if (duration.Type == TimeUnitsEnum.EsMinutes)
									{
										daysDifference -= (duration.Duration < 1440) ? 1 : 0;
									}
									else if (duration.Type == TimeUnitsEnum.EsHours)
									{
										daysDifference -= (duration.Duration < 24) ? 1 : 0;
									}
								}
								else if (sprint.Duration.Type == TimeUnitsEnum.EsMinutes || sprint.Duration.Type == TimeUnitsEnum.EsHours)
								{
									if (duration.Type != TimeUnitsEnum.EsMinutes && duration.Type != TimeUnitsEnum.EsHours)
									{
										daysDifference += 1;
									}
								}
								// Only whole-day changes are applied. The finish date moves by
								// that many days, and the following sprints are chained after it.
								if (daysDifference != 0)
								{
									TimeSpan durationInDays = new TimeSpan(daysDifference, 0, 0, 0);

									sprint.Duration = duration;
									sprint.Finish.Date = sprint.Finish.Date + durationInDays;
									RecalculateSprints(sprint, row);
									valueChanged = true;
								}

							}
							if (valueChanged)
							{
								DateTime dummy = default(DateTime);
								FillGrid(dummy, true, true);
							}

						}
					}
					else if (column == 3)
					{
						if (row < dataGrid.gridContent.Count)
						{
							string start = dataGrid.gridContent[row][column].text;
						}

						// ParseDate returns -1 for text that does not parse, 0 for a start that
						// overlaps the previous sprint, and 1 otherwise.
						int result = ParseDate(newValue, row, true);

						if (result == -1)
						{
							ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kRecurring_Invalid_Yearly_Day"));
							DateTime dummy = default(DateTime);
							FillGrid(dummy, true, true);
							return;
						}
						if (result == 0)
						{
							ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kAgileOverlappedDate"));
							DateTime dummy = default(DateTime);
							FillGrid(dummy, true, true);
							return;
						}
						DateTime resNewValue;
						if (DateTime.TryParse(newValue, out resNewValue))
						{
							// Moving the start shifts the finish by the same span, so the sprint
							// keeps its length; the later sprints are then re-chained.
							if (resNewValue.Date != sprint.Start.Date.Date)
							{
								TimeSpan result2 =  resNewValue.Date - sprint.Start.Date.Date;
								sprint.Start.Date = resNewValue;
								sprint.Finish.Date = sprint.Finish.Date + result2;
								RecalculateSprints(sprint, row);
							}
						}
						DateTime dummy2 = default(DateTime);
						FillGrid(dummy2, true, true);
					}
					else if (column == 4) // End Date
					{
						// Here a result of 0 means the new finish falls before the sprint's own
						// start.
						int result = ParseDate(newValue, row, false);

						if (result == -1)
						{
							ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kRecurring_Invalid_Yearly_Day"));
							DateTime dummy = default(DateTime);
							FillGrid(dummy, true, true);
							return;
						}
						if (result == 0)
						{
							ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kAgileIllegalDate"));
							DateTime dummy = default(DateTime);
							FillGrid(dummy, true, true);
							return;
						}
						DateTime resNewValue;
						if (DateTime.TryParse(newValue, out resNewValue))
						{
							// The edit is applied only when the new day differs from this sprint's
							// start day.
							if (resNewValue.Date != sprint.Start.Date.Date)
							{
								TimeSpan result2 = resNewValue.Date - sprint.Finish.Date.Date;
								sprint.Finish.Date = resNewValue;
								// Units are switched to EsDays before MppValue is read, so the day
								// change adds in day units. For example, moving the finish 3 days
								// later adds 3*14400 = 43200.
								sprint.Duration.ChangeUnits(TimeUnitsEnum.EsDays);
								sprint.Duration.SetMPPValue(result2.Days * tenMinInDay + sprint.Duration.MppValue);
								RecalculateSprints(sprint, row);
							}
						}
						DateTime dummy2 = default(DateTime);
						FillGrid(dummy2, true, true);
					}
				}
				catch (FormatException ex)
				{
				}
				catch (InvalidOperationException ex)
				{
				}
				// Runs on every path that reaches the end, including after a caught format or
				// operation error, so the grid always redraws.
				dataGrid.ReloadData();
			};
		}

		/// <summary>
		/// For a start date, a sprint whose Index is 1 always passes. Any other start must fall
		/// after the previous sprint's finish day: if the previous sprint ends on day 10, day 10
		/// returns 0 and day 11 returns 1. A finish date returns 0 only when it falls before its
		/// own start day, so the same day is allowed.
		/// </summary>
		int ParseDate(string dateValue, int row, bool isStartDate)
		{
			if (DateTime.TryParse(dateValue, out var selectedDate))
			{
				Sprint receivedSprint = mFile.Sprints[row];
				if (isStartDate)
				{
					int index = mFile.Sprints[row].Index;
					if (index == 1)
					{
						return 1;
					}
					if (mFile.Sprints[index - 1].Finish.Date.Date >= selectedDate.Date)
					{
						return 0;
					}
					return 1;
				}
				if (receivedSprint.Start.Date.Date > selectedDate.Date)
				{
					return 0;
				}
				return 1;
			}
			return -1;
		}

		/// <summary>
		/// Any exception raised by the validator is reported as -1 rather than passed to the
		/// caller.
		/// </summary>
		int ParseDuration(string dateValue)
		{
			try
			{
				var mppDuration = new DurationValidator(mFile).GetValidatedUserInput(dateValue);
				return (mppDuration.Time == 0.0) ? 0 : 1;
			}
			catch
			{
				return -1;
			}
		}

		/// <summary>
		/// Builds the five cells of a row: a read-only text id, an editable title, a duration
		/// stepper from 0 to 1000 in steps of 1 with the unit as suffix, and two date cells.
		/// </summary>
		List<GridCellViewModelPackage> CreateRow(DateTime startDate, DateTime finishDate, string stepperSuffix, int stepperValue)
		{
			List<GridCellViewModelPackage> gridRow = new List<GridCellViewModelPackage>();
			for (int i = 0; i < 5; i++)
			{
				GridCellViewModelPackage currentCell = new GridCellViewModelPackage()
				{
					isEditable = true,
					Selectable = true,
					dataType = MPPFieldType.NONE
				};
				switch (i)
				{
					case 0:
						currentCell.dataType = MPPFieldType.STRING;
						currentCell.isEditable = false;
						break;
					case 1:
						currentCell.dataType = MPPFieldType.STRING;
						break;
					case 2:
						currentCell.mppData = new StepperModel()
						{
							Min = 0,
							Max = 1000,
							Increment = 1,
							Value = stepperValue,
							Suffix = stepperSuffix,
							SpaceBeforeSuffix = true
						};
						currentCell.dataType = MPPFieldType.MPPDuration;
						break;
					case 3:
						SetDateTimeCell(currentCell, startDate);
						break;
					case 4:
						SetDateTimeCell(currentCell, finishDate);
						break;
				}
				gridRow.Add(currentCell);
			}
			return gridRow;
		}

		/// <summary>
		/// The cell text uses the file's default date format, while its picker uses the culture's
		/// short date pattern.
		/// </summary>
		public void SetDateTimeCell(GridCellViewModelPackage currentCell, DateTime date)
		{
			currentCell.mppData = new MPPDate(mFile, date);
			currentCell.text = (currentCell.mppData as MPPDate).ToString(mFile.OptionsViewDate.Default);
			currentCell.dataType = MPPFieldType.MPPDate;
			currentCell.dateFormat = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
			currentCell.datePickerShowsClock = false;
		}

		/// <summary>
		/// Copies the duration, start, finish and title of each snapshot sprint back onto the live
		/// sprint with the same UniqueId, skipping UniqueId 1. It then removes sprints added since
		/// opening, from the highest index down: if the snapshot ended at index 5 and the list now
		/// ends at 8, indexes 8, 7 and 6 are removed.
		/// </summary>
		public void UndoSprints()
		{
			int originalLastIndex = originalSprints.ElementAt(originalSprints.Count - 1).Value.Index;
			int lastSprintIndex = mFile.Sprints[mFile.Sprints.Count - 1].Index;
			foreach (Sprint item in originalSprints.Values)
			{
				if (item.UniqueId != 1)
				{
					Sprint sprint = mFile.Sprints.GetByUniqueId(item.UniqueId);
					sprint.Duration = item.Duration;
					sprint.Start = item.Start;
					sprint.Finish = item.Finish;
					sprint.Title = item.Title;
				}
			}
			for (int i = lastSprintIndex; i > originalLastIndex; i--)
				mFile.Sprints.Remove(i);
		}

		/// <summary>
		/// Starting with the row after the edited one, each sprint begins the day after the
		/// previous sprint's finish, at the default start time. It keeps its whole-day span and
		/// finishes at the default end time. For example, if the previous sprint ends on day 10 and
		/// this one spanned 6 days, it now runs from day 11 to day 17. The loop is bounded by the
		/// grid's row count from the last FillData.
		/// </summary>
		void RecalculateSprints(Sprint sprint, int row)
		{
			TimeSpan offsetOfOneDay = new TimeSpan(1, 0, 0, 0);
			TimeSpan startTimeOfDay = new TimeSpan(mFile.DateTimeSettings.DefaultStartTimeAsDate.Hour, mFile.DateTimeSettings.DefaultStartTimeAsDate.Minute, 0);
			TimeSpan endTimeOfDay = new TimeSpan(mFile.DateTimeSettings.DefaultEndTimeAsDate.Hour, mFile.DateTimeSettings.DefaultEndTimeAsDate.Minute, 0);
			DateTime prevSprintFinish = sprint.Finish.Date;
			for (int i = row + 1; i < dataGrid.gridContent.Count; i++)
			{
				Sprint modifiedSprint = mFile.Sprints[i];
				TimeSpan duration = modifiedSprint.Finish.Date.Date - modifiedSprint.Start.Date.Date;
				modifiedSprint.Start.Date = prevSprintFinish.Date + offsetOfOneDay + startTimeOfDay;
				modifiedSprint.Finish.Date = modifiedSprint.Start.Date.Date + duration + endTimeOfDay;
				prevSprintFinish = modifiedSprint.Finish.Date;
			}
		}
		#endregion


		void SetLanguage()
		{
			// Fills the window title, labels and buttons with text from the language dictionaries.
			Window.Title = AppDelegate.lang.HPVDictionary["kAgileManageSprints"].ToString();
			customDateLabel.StringValue = AppDelegate.lang.HPVDictionary["kAgileCustomDate"].ToString();
			sprintThroughLabel.StringValue = AppDelegate.lang.HPVDictionary["kAgileGenerateSprintsThrough"].ToString();
			okBtn.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kOK"));
			cancelBtn.Title = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kCancel"));
			helpBtn.Title = MyDocument.GetRibbonText("kHelp");
		}

		/// <summary>
		/// Centres the window and begins a modal session, then keeps running it and the current run
		/// loop until RunModalSession returns something other than Continue; the session is ended
		/// afterwards.
		/// </summary>
		public void showDialog()
		{
			Window.Center();
			running = true;
			session = NSApplication.SharedApplication.BeginModalSession(Window);
			int lastReturn = (int)NSModalResponse.Continue;

			while (running && lastReturn == (int)NSModalResponse.Continue)
			{
				lastReturn = (int)NSApplication.SharedApplication.RunModalSession(session);
				NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
			}

			NSApplication.SharedApplication.EndModalSession(session);
		}

        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            // Closing the window, whether through OK, Cancel or otherwise, calls StopModal.
            NSApplication.SharedApplication.StopModal();
        }

		/// <summary>
		/// Disposes each outlet that is still set and clears the reference.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (cancelBtn != null)
			{
				cancelBtn.Dispose();
				cancelBtn = null;
			}

			if (customDateLabel != null)
			{
				customDateLabel.Dispose();
				customDateLabel = null;
			}

			if (customDatePicker != null)
			{
				customDatePicker.Dispose();
				customDatePicker = null;
			}

			if (dataGrid != null)
			{
				dataGrid.Dispose();
				dataGrid = null;
			}

			if (okBtn != null)
			{
				okBtn.Dispose();
				okBtn = null;
			}

			if (sprintThroughCombo != null)
			{
				sprintThroughCombo.Dispose();
				sprintThroughCombo = null;
			}

			if (sprintThroughLabel != null)
			{
				sprintThroughLabel.Dispose();
				sprintThroughLabel = null;
			}

			if (helpBtn != null)
			{
				helpBtn.Dispose();
				helpBtn = null;
			}
		}
	}
}
