/*
 * Two AppKit window controllers live here. WorkWeekDetails edits working times one weekday at a
 * time. It edits either the calendar's own default week, when no work week is passed, or a given
 * MPXCalendarWorkWeek. ChooseOneDriveAccountDialog records which of two cloud buttons the user
 * clicks. In WorkWeekDetails, selecting a day runs RefreshChecks to set the three check buttons,
 * then InitializeCellValuesForWorkingTimesGrid to reload that day's intervals. Grid edits only set
 * _validationsPending; ValidateAndSetWorkingTimes writes them into the selected day before the
 * selection moves or the dialog closes with OK. The check-button action writes default or
 * non-working settings straight into the calendar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using AppKit;
using ValdeTra;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using static Velvario.CommonAppLogic.GridViewModelPackage;
using ObjCRuntime;
using Velvario.CommonAppLogic;
using SolroTro.Funks;

namespace Velvario.ProjectMac
{
	[Register ("WorkWeekDetails")]
	public class WorkWeekDetails : NSWindowController
	{
		/// <summary>
		/// Calendar that owns the edited days; it is also the object handed to CalendarWasModified.
		/// Only the (calendar, work week) constructor sets it, and the grid setup reads its
		/// ParentFile.
		/// </summary>
		private MPXCalendar _currentCalendar;
		/// <summary>
		/// A fresh calendar on the same parent file, reset by SetStandard. It is the reference that
		/// SameDay compares against to decide whether a day still matches the defaults.
		/// </summary>
		private MPXCalendar _standardCalendar;
		private readonly MPXCalendarWorkWeek _workWeek;
		/// <summary>
		/// True when no work week was passed. Every read and write then goes to _currentCalendar
		/// instead of _workWeek.
		/// </summary>
		private readonly bool _defaultMode;

		/// <summary>
		/// Row of the day grid whose times are shown, 0 = Sunday through 6 = Saturday, following
		/// daysList. Calendar calls take this value + 1 as the day number, while Hours[] is indexed
		/// by the row itself.
		/// </summary>
		private int _selectedIndexOfDayOfWeekGrid;
		/// <summary>
		/// Set by any edit or deletion in the times grid and cleared once
		/// ValidateAndSetWorkingTimes has parsed every row. While set, changing day or pressing OK
		/// must validate first.
		/// </summary>
		private bool _validationsPending;
		public Action<MPXCalendar> CalendarWasModified;

		/// <summary>
		/// Localized name of the selected day, copied from the day grid cell.
		/// </summary>
		private string _currentDaysOfWeek;
		/// <summary>
		/// Localized day names in Sunday-first order, built by SetLanguage. It has to exist before
		/// SetDayOfWeekGrid fills rows from it.
		/// </summary>
		private List<string> daysList;
		/// <summary>
		/// When true, the times grid and its cells are made read-only. This happens for non-working
		/// days and for days that use the default times.
		/// </summary>
		private bool _disableWorkTimesGrid;

		/// <summary>
		/// Modal session handle and loop flag for showDialog; WindowWillClose clears running to let
		/// the loop end.
		/// </summary>
		nint session;
		bool running=false;

		#region Constructors

		// Call to load from the XIB/NIB file
		public WorkWeekDetails () : base ("WorkWeekDetails")
		{
		}
		// Called when created from unmanaged code
		public WorkWeekDetails (NativeHandle handle) : base (handle)
		{
			Initialize ();
		}
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public WorkWeekDetails (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		/// <summary>
		/// The constructor to use for a working dialog. Pass null as the work week to edit the
		/// calendar's default week.
		/// </summary>
		public WorkWeekDetails (MPXCalendar calendar, MPXCalendarWorkWeek cww) : base ("WorkWeekDetails")
		{
			_currentCalendar = calendar;
			_standardCalendar = new MPXCalendar (_currentCalendar.ParentFile);
			_standardCalendar.SetStandard ();
			_workWeek = cww;
			_defaultMode = (cww == null);
		}

		#endregion

		void Initialize ()
		{

		}

		/// <summary>
		/// Appends one read-only, single-cell row; the caller must call Populate afterwards for it
		/// to show.
		/// </summary>
		public void AddDayOfWeekInGrid(string name) 
		{
			List<GridCellViewModelPackage> content = new List<GridCellViewModelPackage>();
			content.Add(new GridCellViewModelPackage{isEditable = false, text = name});
			daysOfWeekGrid.gridContent.Add(content);
		}

		/// <summary>
		/// Builds the one-column day list, leaving a two-point margin inside the scroll view. It
		/// then attaches the selection handler that commits pending time edits before switching
		/// days. It relies on daysList from SetLanguage and on SetupWorkingTimesGrid having already
		/// run.
		/// </summary>
		void SetDayOfWeekGrid()
		{
			daysOfWeekGrid.CanEdit = false;
			daysOfWeekGrid.canReorderRowsByDraggingColumn = -1;
			daysOfWeekGrid.canResizeColumns = false;
			daysOfWeekGrid.canReorderColumns = false;
			daysOfWeekGrid.canSelectCells = true;
			daysOfWeekGrid.canSelectMultipleCells = false;
			daysOfWeekGrid.canSelectColumns = false;
			daysOfWeekGrid.canSelectMultipleCells = false;			
			daysOfWeekGrid.parentFile = _currentCalendar.ParentFile;			
			daysOfWeekGrid.trailingEmptyRowsCount = 0;
			daysOfWeekGrid.headerContent = new List<GridCellViewModelPackage>();		

			GridCellViewModelPackage column = new GridCellViewModelPackage();
			column.isEditable = false;
			column.text = "Day"; 
			column.width = (int)(daysOfWeekGrid.EnclosingScrollView.Frame.Width - 2);
			daysOfWeekGrid.headerContent.Add(column);

			daysOfWeekGrid.gridContent = new List<List<GridCellViewModelPackage>>();
			foreach(string day in daysList) 
			{
				AddDayOfWeekInGrid(day);
			}


			daysOfWeekGrid.Populate();
			// Fills the times grid for the initial selection, index 0 (Sunday). AwakeFromNib
			// refreshes it again once the check buttons are set.
			InitializeCellValuesForWorkingTimesGrid();
			daysOfWeekGrid.selectionChanged += () => {
                BitMatrix.Coord select = daysOfWeekGrid.selectionMatrix?.GetSelectedCells()?.FirstOrDefault();
                if (select != null && select.row<daysOfWeekGrid.gridContent.Count) 
				{
            		// Validation must run while _selectedIndexOfDayOfWeekGrid still points at the
            		// old day, since that index decides where the times are written. For example,
            		// Monday's edits go to Hours[1] before a click on Wednesday moves the index to
            		// 3.
            		if(_validationsPending ==true) 
					{
            			if (!ValidateAndSetWorkingTimes())
            			{
            				// Keep the previous day selected so its unsaved edits stay in the grid.
            				daysOfWeekGrid.selectionMatrix.Set(select.row, select.col, false);
            				// Restore the old row and return before the index changes, so the user
            				// can correct the rejected times.
            				daysOfWeekGrid.selectionMatrix.Set(_selectedIndexOfDayOfWeekGrid, 0, true);
            				daysOfWeekGrid.SelectionFocus = new BitMatrix.Coord (_selectedIndexOfDayOfWeekGrid, 0);
            				daysOfWeekGrid.ReloadData();
            				return;
            			}
            		}

					_selectedIndexOfDayOfWeekGrid = select.row;
					_currentDaysOfWeek = daysOfWeekGrid.gridContent[select.row][select.col].text;


					// Buttons are refreshed first because RefreshChecks sets
					// _disableWorkTimesGrid, which the grid reload then applies.
					RefreshChecks();
					InitializeCellValuesForWorkingTimesGrid();
				}
            };
		}
		/// <summary>
		/// Turns the given button on and the other two off. Any button other than the default or
		/// non-working one counts as the specific-times button.
		/// </summary>
		private void CheckOnly(NSButton button ) 
		{
			if(defaultCheck == button) 
			{
				defaultCheck.State = NSCellStateValue.On;
				nonWorkingCheck.State = NSCellStateValue.Off;
				specificCheck.State = NSCellStateValue.Off;													 
			} 
			else if(nonWorkingCheck == button) 
			{
				nonWorkingCheck.State = NSCellStateValue.On;
				defaultCheck.State = NSCellStateValue.Off;
				specificCheck.State = NSCellStateValue.Off;													 
			} 
			else 
			{			
				specificCheck.State = NSCellStateValue.On;
				defaultCheck.State = NSCellStateValue.Off;
				nonWorkingCheck.State = NSCellStateValue.Off;													  			
			}

		}

		/// <summary>
		/// Derives the check state from the stored day rather than from the buttons. A non-working
		/// day (0) shows "default" if it matches the standard calendar, otherwise "non-working". A
		/// working day (1) shows "default" if it matches, otherwise "specific". Any other value
		/// shows "default". Only the specific case leaves the times grid editable.
		/// </summary>
		private void RefreshChecks()
		{
			int selectedDayOfWeek = _selectedIndexOfDayOfWeekGrid;
			_disableWorkTimesGrid = false;
			switch (_defaultMode ? _currentCalendar.GetWorkingDay(selectedDayOfWeek + 1) : _workWeek.GetWorkingDay(selectedDayOfWeek + 1))
			{
				//Non Working Day
				case 0:
					//if same as std
					if (_defaultMode ? _currentCalendar.SameDay(_selectedIndexOfDayOfWeekGrid, _standardCalendar) : _workWeek.SameDay(_selectedIndexOfDayOfWeekGrid, _standardCalendar))
					{
						CheckOnly(defaultCheck);
					}
					else
					{
						CheckOnly(nonWorkingCheck);
					}
					_disableWorkTimesGrid = true;
					break;

				//specific times
				case 1:
					if (_defaultMode ? _currentCalendar.SameDay(_selectedIndexOfDayOfWeekGrid, _standardCalendar) : _workWeek.SameDay(_selectedIndexOfDayOfWeekGrid, _standardCalendar))
					{
						CheckOnly(defaultCheck);
						_disableWorkTimesGrid = true;
					}
					else
					{
						CheckOnly(specificCheck);
					}
					break;

				default:
					//use default
					CheckOnly(defaultCheck);
					_disableWorkTimesGrid = true;
					break;
			}

		}

		/// <summary>
		/// Sets every visible string from the language table. The window title gets the work week
		/// name, or the bracketed "default" text when editing the calendar's own week.
		/// </summary>
		private void SetLanguage()
		{
			setWorkingTimeLabel.StringValue = AppDelegate.lang.ValueForKey("kSetWorkingTimeWeek");
			selectADayLabel.StringValue = AppDelegate.lang.ValueForKey("kSelectDay");
			defaultCheck.Title = AppDelegate.lang.ValueForKey("kUseDefaultTimes");
			nonWorkingCheck.Title = AppDelegate.lang.ValueForKey("kSetDayToNonWorking");
			specificCheck.Title = AppDelegate.lang.ValueForKey("kSetDayToSpecificWorkingTimes");
			okButton.Title = AppDelegate.lang.ValueForKey("kOK").RemoveAmp();
			cancelButton.Title = AppDelegate.lang.ValueForKey("kCancel").RemoveAmp();
      helpBtn.Title = AppDelegate.lang.ValueForKey("kHelp").RemoveAmp();

			if (_workWeek != null)
			{
				Window.Title = string.Format(AppDelegate.lang.ValueForKey("kWorkWeekDetailsFor"), _workWeek.Name);
			}
			else
			{
				Window.Title = string.Format(AppDelegate.lang.ValueForKey("kWorkWeekDetailsFor"), "[" + AppDelegate.lang.ValueForKey("kDefault") + "]");
			}

			daysList = new List<string>()
				{
					AppDelegate.lang.ValueForKey("kDay_Sunday"),
					AppDelegate.lang.ValueForKey("kDay_Monday"),
					AppDelegate.lang.ValueForKey("kDay_Tuesday"),
					AppDelegate.lang.ValueForKey("kDay_Wednesday"),
					AppDelegate.lang.ValueForKey("kDay_Thursday"),
					AppDelegate.lang.ValueForKey("kDay_Friday"),
					AppDelegate.lang.ValueForKey("kDay_Saturday")
				};
		}
		 
		 
		 
		/// <summary>
		/// Reports the dialog opening, named by its runtime type.
		/// </summary>
		public override void WindowDidLoad ()
		{
			base.WindowDidLoad ();

			Tracking.Track_DialogOpened (this.GetType ().Name);
		}

		/// <summary>
		/// The order of these steps matters. SetLanguage builds daysList. The times grid is
		/// configured before SetDayOfWeekGrid fills it. Row 0 is selected before RefreshChecks
		/// reads the index.
		/// </summary>
		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			SetLanguage();

		    cancelButton.Activated += (sender, e) => Close();

			SetupWorkingTimesGrid ();
			//setup Day of Week List
			SetDayOfWeekGrid();
			//selection should be done before Refreshing Check
			daysOfWeekGrid.selectionMatrix.Set(0, 0, true);
			daysOfWeekGrid.SelectionFocus = new BitMatrix.Coord (0, 0);

			RefreshChecks();
			InitializeCellValuesForWorkingTimesGrid();

			// Pressing OK with invalid times shows an alert and leaves the dialog open. Without
			// pending edits it closes at once.
			okButton.Activated += (sender, e) =>
			{
				//Must force Grids to commit any changes!
				Window.MakeFirstResponder(Window.ContentView);
				daysOfWeekGrid.EndEditing();

				//only set working times if editmode is enabled
				if (_validationsPending == true)
				{
					bool validateAndSetTimes = ValidateAndSetWorkingTimes();
					if (validateAndSetTimes == true)
					{
						//Close this Dialog
						if (CalendarWasModified != null)
						{
							CalendarWasModified(_currentCalendar);
						}
						Close();
					}
				}
				else
				{
					//Close this Dialog
					if (CalendarWasModified != null)
					{
						CalendarWasModified(_currentCalendar);
					}
					Close();
				}

			};

			// Opens the URL that ExternalFunkLinkBuilder returns for this id.
			helpBtn.Activated += (sender, e) => { 
				MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(70));
			};

		}

		/// <summary>
		/// Parses each non-blank row of the times grid into begin/end times. It rejects a row whose
		/// begin is after its end, and any pair of rows whose ranges overlap. Otherwise it replaces
		/// the selected day's intervals. It returns false after showing an alert, leaving the
		/// calendar untouched. A row with either cell blank is skipped. Its array slots keep
		/// default(DateTime), which equals DateTime.MinValue and is treated as "no interval" when
		/// writing.
		/// </summary>
		private bool ValidateAndSetWorkingTimes()
		{			
			DateTime[] iBegins = new DateTime[3];
			DateTime[] iBeginsEnds = new DateTime[3];

			for (int row = 0; row < workingTimesGrid.gridContent.Count; ++row)
			{
				try
				{
					List<GridCellViewModelPackage> cellContent = workingTimesGrid.gridContent[row];
					if (string.IsNullOrEmpty(cellContent[0].text) || string.IsNullOrEmpty(cellContent[1].text))
					{
						continue;
					}
					DateTime iBegin, iEnd;

					if (!DateTime.TryParse(cellContent[0].text, out iBegin)
					    || !DateTime.TryParse(cellContent[1].text, out iEnd))
					{
						// An unparsable cell jumps to the catch below, which shows the
						// invalid-value alert instead of the ordering or overlap alert.
						throw new Exception();
					}
					// TryParse of a bare time gives today's date, so an end of exactly midnight is
					// moved to the next day. For example, 8:00 PM to 12:00 AM becomes today 20:00
					// to tomorrow 00:00 and passes the begin-before-end test.
					if (iEnd.Date == iEnd)
					{
						iEnd = iEnd.AddDays(1);
					}
					iBegins[row] = iBegin;
					iBeginsEnds[row] = iEnd;

					//Validate that Beginning is before End
					if (DateTime.Compare(iBegins[row], iBeginsEnds[row]) > 0)
					{
						string message = AppDelegate.lang.ValueForKey("kWorkWeek_ShiftStartDateMessage");
						new NSAlert { MessageText = message }.RunSheetModal(Window);
						return false;
					}

					for (int row2 = 0; row2 < workingTimesGrid.gridContent.Count; ++row2)
					{
						if (row == row2)
						{
							continue;
						}
						List<GridCellViewModelPackage> cellContent2 = workingTimesGrid.gridContent[row2];
						if (string.IsNullOrEmpty(cellContent2[0].text) || string.IsNullOrEmpty(cellContent2[1].text))
						{
							continue;
						}

						DateTime iBegin2, iEnd2;
						if (!DateTime.TryParse(cellContent2[0].text, out iBegin2) 
						    || !DateTime.TryParse(cellContent2[1].text, out iEnd2))
						{
							throw new Exception();
						}
						// Inclusive comparison, so shifts that only touch are rejected too. For
						// example, rows of 8:00–12:00 and 12:00–16:00 give 8:00 <= 16:00 and 12:00
						// <= 12:00. Each pair is checked from both rows.
						if (iBegin <= iEnd2 && iBegin2 <= iEnd)
						{
							string message = AppDelegate.lang.ValueForKey("kWorkWeek_ShiftStartDateMessage2");
							new NSAlert { MessageText = message }.RunSheetModal(Window);
							return false;
						}						
					}
				}
				catch (Exception)
				{
					string message = AppDelegate.lang.ValueForKeyNewLine("kWorkingTimes_InvalidValue");
					new NSAlert { MessageText = message }.RunSheetModal(Window);
					return false;
				}
			}

			// All rows parsed without error, so the edits count as committed even if the day ends
			// up with no intervals.
			_validationsPending = false;

			//checking if there is a valid working times
			bool isValid = false;

			if (_defaultMode) 
			{
				if (!_currentCalendar.IsBaseCalendar) 
				{
					// A calendar that is not a base calendar gets a new hours object for this day
					// before its intervals are cleared and rewritten.
					_currentCalendar.Hours[_selectedIndexOfDayOfWeekGrid] = new MPXCalendarHours(_currentCalendar.ParentFile, _currentCalendar);
				}
				_currentCalendar.Hours[_selectedIndexOfDayOfWeekGrid].ClearIntervals();
				for (int interval = 0; interval < 3; ++interval)
				{
					//Validation design has blank time as DateTime.MinValue
					if (iBegins[interval] != DateTime.MinValue && iBeginsEnds[interval] != DateTime.MinValue)
					{
						// Grid row 0, 1 and 2 become interval types 1, 2 and 3. A blank row leaves
						// a gap in the numbering.
						_currentCalendar.Hours[_selectedIndexOfDayOfWeekGrid].SetInterval(iBegins[interval], iBeginsEnds[interval], (IntervalType)(1+interval));
						isValid = true;
					}
				}
			} 
			else 
			{

				_workWeek.Hours[_selectedIndexOfDayOfWeekGrid].ClearIntervals();
				for (int interval = 0; interval < 3; ++interval) 
				{
					//Validation design has blank time as DateTime.MinValue
					if (iBegins [interval] != DateTime.MinValue && iBeginsEnds [interval] != DateTime.MinValue) 
					{
						_workWeek.Hours [_selectedIndexOfDayOfWeekGrid].SetInterval (iBegins [interval], iBeginsEnds [interval], (IntervalType)(1 + interval));
						isValid = true;
					}
				}

			}

			// The day is only marked as working when at least one interval was written. If all
			// rows were blank, the day's working flag stays as it was and only its intervals are
			// cleared.
			if (isValid == true)
			{
				if (_defaultMode) 
				{
					_currentCalendar.SetWorkingDay (_selectedIndexOfDayOfWeekGrid + 1, (short)MPXCalendarWorkDay.WorkingDay);
				} 
				else 
				{
					_workWeek.SetWorkingDay (_selectedIndexOfDayOfWeekGrid + 1, (short)MPXCalendarWorkDay.WorkingDay);
				}
			}

			return true;
		}

		/// <summary>
		/// Rebuilds the times grid for the selected day, discarding any unsaved cell text. Callers
		/// therefore validate first when edits are pending. A non-working day yields three blank
		/// rows. Otherwise the first interval always fills row 0, and intervals 2 and 3 are added
		/// only when their Interval value is above 0. Blank rows then pad the grid to exactly
		/// three, matching the three slots ValidateAndSetWorkingTimes uses.
		/// </summary>
		private void InitializeCellValuesForWorkingTimesGrid()
		{
			int idx = _selectedIndexOfDayOfWeekGrid;
			workingTimesGrid.gridContent = new List<List<GridCellViewModelPackage>>();
			MPXCalendarHours hours = null;

			if (_defaultMode) {
				if (_currentCalendar.GetWorkingDay(idx + 1) != MPXCalendarWorkDay.NonWorkingDay) {
					hours = _currentCalendar.getCalendarHours(idx + 1);
				}
			}
			else {
				if (_workWeek.GetWorkingDay(idx + 1) != MPXCalendarWorkDay.NonWorkingDay) {
					hours = _workWeek.getCalendarHours(idx + 1);
				}
			}
			if(hours != null) 
			{
				List<GridCellViewModelPackage> content = new List<GridCellViewModelPackage>();
				content.Add(new GridCellViewModelPackage{isEditable = true, text = hours.FromTime1.ToShortTimeString()});
				content.Add(new GridCellViewModelPackage{isEditable = true, text = hours.ToTime1.ToShortTimeString()});
				workingTimesGrid.gridContent.Add(content);

				if(hours.Interval2 > 0) 
				{
					content = new List<GridCellViewModelPackage>();
					content.Add(new GridCellViewModelPackage{isEditable = true, text = hours.FromTime2.ToShortTimeString()});
					content.Add(new GridCellViewModelPackage{isEditable = true, text = hours.ToTime2.ToShortTimeString()});
					workingTimesGrid.gridContent.Add(content);
				}

				if(hours.Interval3 > 0) 
				{
					content = new List<GridCellViewModelPackage>();
					content.Add (new GridCellViewModelPackage{ isEditable = true, text = hours.FromTime3.ToShortTimeString () });
					content.Add (new GridCellViewModelPackage{ isEditable = true, text = hours.ToTime3.ToShortTimeString () });
					workingTimesGrid.gridContent.Add(content);
				}
			}

			//make it always 3 rows
			for(int i = workingTimesGrid.gridContent.Count; i < 3;i++) 
			{
				List<GridCellViewModelPackage> content = new List<GridCellViewModelPackage>();
				content.Add(new GridCellViewModelPackage{isEditable = true, text = ""});
				content.Add(new GridCellViewModelPackage{isEditable = true, text = ""});
				workingTimesGrid.gridContent.Add(content);
			}
			workingTimesGrid.Populate();

			// The enabled state comes from _disableWorkTimesGrid as last set by RefreshChecks or
			// workingTimeAction. It is applied to the grid and to each cell.
			workingTimesGrid.Enabled = !_disableWorkTimesGrid;
			workingTimesGrid.CanEdit = !_disableWorkTimesGrid;
			workingTimesGrid.gridContent.ForEach((row)=>
			{
				row.ForEach((cell)=>
				{
					cell.isEditable = !_disableWorkTimesGrid;
				});
			});
		}

		/// <summary>
		/// Sets up the two From/To columns, splitting the scroll view width minus three points in
		/// half. A 203-point view gives two 100-point columns. The handlers here are the only
		/// places that set _validationsPending.
		/// </summary>
		public void SetupWorkingTimesGrid()
		{
			workingTimesGrid.CanEdit = true;
			workingTimesGrid.canReorderRowsByDraggingColumn = -1;
			workingTimesGrid.canResizeColumns = false;
			workingTimesGrid.canReorderColumns = false;
			workingTimesGrid.canSelectCells = true;
			workingTimesGrid.canSelectMultipleCells = false;
			workingTimesGrid.canSelectColumns = false;
			workingTimesGrid.canSelectMultipleCells = false;
			workingTimesGrid.parentFile = _currentCalendar.ParentFile;
			workingTimesGrid.trailingEmptyRowsCount = 0;
			workingTimesGrid.headerContent = new List<GridCellViewModelPackage>();

			GridCellViewModelPackage from = new GridCellViewModelPackage();
			// The label text loses its colons and is passed through RemoveAmp before use as a
			// header.
			from.text = AppDelegate.lang.ValueForKey("kFRMPrint_From").Replace(":", "").RemoveAmp();
			GridCellViewModelPackage to = new GridCellViewModelPackage();
			to.text = AppDelegate.lang.ValueForKey("kFRMPrint_To").Replace(":", "").RemoveAmp();
			nfloat width = workingTimesGrid.EnclosingScrollView.Frame.Width-3;
			from.width = (int)(width/2);
			to.width = (int)(width/2);
			workingTimesGrid.RowHeight = 24;
			workingTimesGrid.headerContent.Add(from);
			workingTimesGrid.headerContent.Add(to); 
			workingTimesGrid.headerHeight = 22;
			workingTimesGrid.headerContent.ForEach((header)=>
			{
				header.textAlignment = 1;
				header.isEditable = true;
				header.dataType = MPPFieldType.MPPDate;
			});

			// Stores the typed value, redraws, and flags the day for validation. The text is only
			// parsed later, in ValidateAndSetWorkingTimes.
			workingTimesGrid.editingEnded = (row, column, newValue) => {
				workingTimesGrid.SetValueForCell(row, column, newValue);
				workingTimesGrid.ReloadData();
				_validationsPending = (true);
			};

			workingTimesGrid.selectionDeleted = () => {
				_validationsPending = (true);
			};




		}
 		/// <summary>
 		/// Key presses go to the times grid first. They reach the window controller only if the
 		/// grid does not handle them.
 		/// </summary>
 		public override void KeyDown(NSEvent theEvent)
        {
            if (workingTimesGrid.PerformKeyDown(theEvent))
                return;
            base.KeyDown(theEvent);
        }
        /// <summary>
        /// Runs the window in a modal session and blocks the caller. The loop polls the session and
        /// processes default-mode run-loop input in between. It ends only after WindowWillClose
        /// clears running and the session stops answering Continue.
        /// </summary>
        public void showDialog()
        {
            running = true;
            session = NSApplication.SharedApplication.BeginModalSession(Window);
            int result = (int)NSModalResponse.Continue;
            while ((running) || (result == (int)NSModalResponse.Continue))
            {
                result = (int)NSApplication.SharedApplication.RunModalSession(session);
                NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
            }
            NSApplication.SharedApplication.EndModalSession(session);
        }
        /// <summary>
        /// Clears the loop flag and stops the modal run, which lets showDialog leave its loop and
        /// end the session.
        /// </summary>
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            running = false;
            NSApplication.SharedApplication.StopModal();
        }

		[Outlet]
		private NSButton cancelButton { get; set; }

		[Outlet]
		private EditableGrid daysOfWeekGrid { get; set; }

		[Outlet]
		private NSButton defaultCheck { get; set; }

		[Outlet]
		private NSButton helpBtn { get; set; }

		[Outlet]
		private NSButton nonWorkingCheck { get; set; }

		[Outlet]
		private NSButton okButton { get; set; }

		[Outlet]
		private NSTextField selectADayLabel { get; set; }

		[Outlet]
		private NSTextField setWorkingTimeLabel { get; set; }

		[Outlet]
		private NSButton specificCheck { get; set; }

		[Outlet]
		private EditableGrid workingTimesGrid { get; set; }

		/// <summary>
		/// Handles a click on any of the three check buttons. "Default" on Sunday (0) or Saturday
		/// (6) makes the day non-working; on other days it makes the day working with the default
		/// intervals from the application's file. "Non-working" writes that state at once.
		/// "Specific" only unlocks the grid, and the day's hours change later when validated edits
		/// are written.
		/// </summary>
		[Action ("workingTimeAction:")]
		private void workingTimeAction (NSObject sender)
		{
			int selectedDayOfWeek = _selectedIndexOfDayOfWeekGrid;

			if (defaultCheck.State == NSCellStateValue.On)
			{
				//weekend days default to non working
				if (selectedDayOfWeek == 6 || selectedDayOfWeek == 0)
				{
					if (_defaultMode)
					{
						_currentCalendar.SetNonWorkingDay(selectedDayOfWeek + 1);
					}
					else
					{
						_workWeek.SetNonWorkingDay(selectedDayOfWeek + 1);
					}
				}
				else if (_defaultMode)
				{
					_currentCalendar.SetWorkingDay(selectedDayOfWeek + 1, (short)MPXCalendarWorkDay.WorkingDay);
					_currentCalendar.Hours[selectedDayOfWeek].SetDefaultIntervals(AlveTra.Global.app.mFile);
				}
				else
				{
					_workWeek.SetWorkingDay(selectedDayOfWeek + 1, (short)MPXCalendarWorkDay.WorkingDay);
					_workWeek.Hours[selectedDayOfWeek].SetDefaultIntervals(AlveTra.Global.app.mFile);
				}
				_disableWorkTimesGrid = true;
				InitializeCellValuesForWorkingTimesGrid();
			}

			if (nonWorkingCheck.State == NSCellStateValue.On)
			{
				if (_defaultMode)
				{
					_currentCalendar.SetNonWorkingDay(selectedDayOfWeek + 1);
				}
				else
				{
					_workWeek.SetNonWorkingDay(selectedDayOfWeek + 1);
				}
				_disableWorkTimesGrid = true;
				InitializeCellValuesForWorkingTimesGrid();
			}

			if (specificCheck.State == NSCellStateValue.On)
			{
				_disableWorkTimesGrid = false;
				InitializeCellValuesForWorkingTimesGrid();
			}
		}

		/// <summary>
		/// Disposes each outlet that is still set and clears its reference, so a second call does
		/// nothing more.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (cancelButton != null) {
				cancelButton.Dispose ();
				cancelButton = null;
			}

			if (daysOfWeekGrid != null) {
				daysOfWeekGrid.Dispose ();
				daysOfWeekGrid = null;
			}

			if (defaultCheck != null) {
				defaultCheck.Dispose ();
				defaultCheck = null;
			}

			if (nonWorkingCheck != null) {
				nonWorkingCheck.Dispose ();
				nonWorkingCheck = null;
			}

			if (okButton != null) {
				okButton.Dispose ();
				okButton = null;
			}

			if (selectADayLabel != null) {
				selectADayLabel.Dispose ();
				selectADayLabel = null;
			}

			if (setWorkingTimeLabel != null) {
				setWorkingTimeLabel.Dispose ();
				setWorkingTimeLabel = null;
			}

			if (specificCheck != null) {
				specificCheck.Dispose ();
				specificCheck = null;
			}

			if (workingTimesGrid != null) {
				workingTimesGrid.Dispose ();
				workingTimesGrid = null;
			}

			if (helpBtn != null) {
				helpBtn.Dispose ();
				helpBtn = null;
			}
		}
	}

	/// <summary>
	/// A small modal chooser. chosenCloud stays null if the window is closed without clicking
	/// either account button.
	/// </summary>
	[Register ("ChooseOneDriveAccountDialog")]
	public class ChooseOneDriveAccountDialog : NSWindowController
	{
		public string chosenCloud = null;

		#region Constructors

		// Call to load from the XIB/NIB file
		public ChooseOneDriveAccountDialog () : base ("ChooseOneDriveAccountDialog")
		{
		}
		// Called when created from unmanaged code
		public ChooseOneDriveAccountDialog (NativeHandle handle) : base (handle)
		{
			Initialize ();
		}
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public ChooseOneDriveAccountDialog (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		#endregion

		void Initialize ()
		{

		}

		/// <summary>
		/// Centers the window and blocks in RunModalForWindow until WindowWillClose calls
		/// StopModal, then ends any sheet and hides the window.
		/// </summary>
		public void showDialog() {
			this.Window.Center ();
			NSApplication.SharedApplication.RunModalForWindow (this.Window);

		    NSApplication.SharedApplication.EndSheet(this.Window);
            this.Window.OrderOut(this);

		}


		[Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification) {
			NSApplication.SharedApplication.StopModal();
        }

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();

            Tracking.Track_DialogOpened(this.GetType().Name);
        }

        /// <summary>
        /// Gives the content view a white layer with transparent buttons and boxes, loads the two
        /// button images, and localizes the labels. Each button records its choice before closing,
        /// so the value is set before showDialog returns.
        /// </summary>
        public override void AwakeFromNib() {
            base.AwakeFromNib();

			this.Window.ContentView.WantsLayer = true;
			this.Window.ContentView.Layer.BackgroundColor = NSColor.White.CGColor;


			standardBtn.WantsLayer = true;
			standardBtn.Layer.BackgroundColor = NSColor.Clear.CGColor;
			businessBtn.WantsLayer = true;
			businessBtn.Layer.BackgroundColor = NSColor.Clear.CGColor;

			standardBtn.Image = MacUtils.loadImageFromBundle ("Images/Ribbon/onedriveStandard.png");
			businessBtn.Image = MacUtils.loadImageFromBundle ("Images/Ribbon/onedriveBusiness.jpg");

			standardBox.WantsLayer = true;
			standardBox.Layer.BackgroundColor = NSColor.Clear.CGColor;
			businessBox.WantsLayer = true;
			businessBox.Layer.BackgroundColor = NSColor.Clear.CGColor;

			signInToLabel.StringValue = MyDocument.GetRibbonText ("kOneDrive_WhatSignIn");
			signInMicrosoft.StringValue = MyDocument.GetRibbonText ("kOneDrive_MicrosoftAccount");
			signInWork.StringValue = MyDocument.GetRibbonText ("kOneDrive_WorkSchoolAccount");

			standardBtn.Activated += (sender, e) => { 
												chosenCloud = "onedrive"; 
												this.Close(); 	
							  					};

			businessBtn.Activated += (sender, e) => { 
												chosenCloud = "onedrive(business)";
							  					this.Close();
							  					};

        }

		[Outlet]
		private NSBox businessBox { get; set; }

		[Outlet]
		private NSButton businessBtn { get; set; }

		[Outlet]
		private NSTextField signInMicrosoft { get; set; }

		[Outlet]
		private NSTextField signInToLabel { get; set; }

		[Outlet]
		private NSTextField signInWork { get; set; }

		[Outlet]
		private NSBox standardBox { get; set; }

		[Outlet]
		private NSButton standardBtn { get; set; }

		/// <summary>
		/// Disposes each outlet that is still set and clears its reference.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (businessBtn != null) {
				businessBtn.Dispose ();
				businessBtn = null;
			}

			if (signInMicrosoft != null) {
				signInMicrosoft.Dispose ();
				signInMicrosoft = null;
			}

			if (signInToLabel != null) {
				signInToLabel.Dispose ();
				signInToLabel = null;
			}

			if (signInWork != null) {
				signInWork.Dispose ();
				signInWork = null;
			}

			if (standardBtn != null) {
				standardBtn.Dispose ();
				standardBtn = null;
			}

			if (businessBox != null) {
				businessBox.Dispose ();
				businessBox = null;
			}

			if (standardBox != null) {
				standardBox.Dispose ();
				standardBox = null;
			}
		}
	}
}
