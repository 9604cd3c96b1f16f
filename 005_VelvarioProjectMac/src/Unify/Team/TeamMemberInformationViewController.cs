/*
 * Edits one team member's email, name, role, admin flag, divisions, work schedule and time-off
 * list, and turns the edited fields back into a TeamMemberInfo plus updated ResourceOptions. After
 * the view loads, the host calls SetUpView. That call localizes labels, sets up the combo boxes,
 * copies in the member's values and Options, builds the time-off grid, sizes the password section
 * and collapses the advanced panel. Time-off edits go into _timeOff, which is the same list object
 * as Options.TimeOff, and each change rebuilds the grid from it. Every height change goes through
 * ResizeView, which raises HeightWasChanged so the host can lay itself out again.
 */
namespace Velvario.ProjectMac.Unify.Team
{
	using Foundation;
	using AppKit;

	using Nevron.Nov.Graphics;
	using Nevron.Nov.Presentation;
	using Nevron.Nov.UI;

	using System;
	using System.Collections.Generic;
	using System.Diagnostics.Contracts;
	using System.Globalization;
	using System.Linq;

	using Velvario.GlobalTemplate.Standard;
	using Velvario.ProjectMac.Dialogs.TGF;
	using Velvario.ProjectMac.Unify.Divisions;
	using Velvario.ProjectMac.Unify.GlobalSettings;

	using SolroTro.Models;
	using static SolroTro.Models.TemplateOptions;

	public partial class TeamMemberInformationViewController : NSViewController
	{
		/// <summary>
		/// Localized yes/no entries: index 0 means admin and index 1 means not admin, which is how
		/// SetValues and GetModel read the selection.
		/// </summary>
		private List<string> _adminItems;
		private List<string> _scheduleItems;
		/// <summary>
		/// Set when SelectionChanged has already opened the custom schedule dialog, so WillDismiss
		/// does not open it a second time; WillDismiss clears it again.
		/// </summary>
		private bool _wasInSelectionChanged;
		/// <summary>
		/// Project file from the app global, needed to construct MPPDate and MPPBool values and to
		/// read its date display option.
		/// </summary>
		private ValdeTra.Mpp.MPPFile _file;
		private bool _isEditable;
		/// <summary>
		/// Cell under the first selected grid coordinate; its mppItem is the Holiday that the
		/// delete button removes, and null disables the button.
		/// </summary>
		private Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage _currentCellPackage;
		/// <summary>
		/// Starts true to match the panel as laid out, so the ToggleAdvancedView call at the end of
		/// SetUpView flips it to collapsed.
		/// </summary>
		private bool _isAdvancedShown = true;
		private List<Holiday> _timeOff;
		/// <summary>
		/// When true, the next SelectionChanged event is swallowed and the flag clears, so
		/// programmatic selections do not open the custom schedule dialog.
		/// </summary>
		private bool _ignoreIndexChange = true;
		public Action<string> SendTeamInvitation;
		public Action OnCancelSendTeamInvitation;
		/// <summary>
		/// Its view is embedded only for new members added by an admin or team owner; valid emails
		/// typed here are passed to it.
		/// </summary>
		public SetPasswordViewController setPasswordViewController = new SetPasswordViewController();

		/// <summary>
		/// Placeholder name for time-off entries whose name is left blank.
		/// </summary>
		private readonly string noName = "[Unnamed]";
		private GetTeamMembersInfoResponse.TeamMemberInfo _teamMemberInfo;
        public GetTeamMembersInfoResponse.TeamMemberInfo TeamMemberInfo
		{
			get
			{
				return _teamMemberInfo;
			}
			set
			{
				_teamMemberInfo = value;
			}
		}

        public ResourceOptions Options { get; set; }
		/// <summary>
		/// Reads the live text field, so it reflects unsaved edits rather than TeamMemberInfo.
		/// </summary>
		public string Email
		{
			get { return emailTextField.StringValue; }
		}

		/// <summary>
		/// Captured from the panel's layout size in SetUpView before the panel is collapsed, and
		/// used as the resize delta for every toggle.
		/// </summary>
		private nfloat advancedViewHeight;
		public Action HeightWasChanged;
		public Action EmailWasChanged;
		/// <summary>
		/// Set by any grid edit or deletion and never cleared in this class.
		/// </summary>
		public bool TimeOffWasChanged;

        #region Constructors

        // Called when created from unmanaged code
        public TeamMemberInformationViewController (ObjCRuntime.NativeHandle handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public TeamMemberInformationViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Call to load from the XIB/NIB file
		public TeamMemberInformationViewController () : base ("TeamMemberInformationView", NSBundle.MainBundle)
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}

		/// <summary>
		/// Outlets are connected by this point, so the button and field events are wired here
		/// exactly once per instance.
		/// </summary>
		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			SetButtonsActions ();
		}
		#endregion

		#region Button Actions
		void SetButtonsActions ()
		{
			advancedButton.Activated += (sender, e) => ToggleAdvancedView ();
			emailTextField.EditingEnded += EmailTextField_EditingEnded;
			resetButton.Activated += ResetButton_Activated;
		}

		/// <summary>
		/// Flips the panel and resizes the whole view by its height, e.g. with a 120-point panel,
		/// hiding shrinks the view by 120 and showing adds 120 back; HeightWasChanged fires either
		/// way.
		/// </summary>
		private void ToggleAdvancedView (bool triggerEvent = true)
		{
			_isAdvancedShown = !_isAdvancedShown;
			advancedView.Hidden = !_isAdvancedShown;
			if (_isAdvancedShown)
			{
				advancedButton.Title = MyDocument.GetRibbonText ("kAdvanced") + " ▲";
				ResizeView (advancedViewHeight);
			}
			else
			{
				advancedButton.Title = MyDocument.GetRibbonText ("kAdvanced") + " ▼";
				ResizeView (advancedViewHeight * (-1));
			}
		}

		/// <summary>
		/// The dialog gets the member and the signed-in user's email; only when it is confirmed is
		/// a request built from the current credentials plus the member info and recipients the
		/// dialog returns.
		/// </summary>
		void ResetButton_Activated (object sender, EventArgs e)
        {
            var resetMemberPasswordDialog = new ResetPasswordDialog (_teamMemberInfo, UPSHelper.Instance.Email);
			if (resetMemberPasswordDialog.ShowDialog ())
			{
				var request = new ResetMemberPasswordRequest
				{
					Email = UPSHelper.Instance.Email,
					Token = UPSHelper.Instance.Token,
					TeamMemberInfo = resetMemberPasswordDialog.GetMemberInfo (),
					EmailRecipients = resetMemberPasswordDialog.GetRecipients ()
				};
				// The returned task is started and not awaited, so this handler returns at once
				// and does not inspect the outcome.
				UPSHelper.Instance.TeamClient.ResetMemberPasswordAsync (request);
			}
		}
		#endregion

		/// <summary>
		/// Checks run in order; blank or invalid emails end the handler without any message.
		/// </summary>
		private void EmailTextField_EditingEnded (object sender, EventArgs e)
		{
			string email = emailTextField.StringValue;
			if (string.IsNullOrWhiteSpace (email))
			{
				return;
			}
			if (!UPSHelper.IsValidEmail (email))
			{
				return;
			}
			if (string.IsNullOrEmpty (nameTextField.StringValue))
			{
				// An empty name is filled with the text before the first '@' of the email.
				nameTextField.StringValue = email.Substring (0, email.IndexOf ("@"));
			}

			// Addresses already in another team get the invitation dialog instead and are not
			// handed to the password controller.
			if (UPSHelper.IsUserInAnotherTeam (email))
			{
				ShowUserAlreadyInTeamDialog (email);
				return;
			}

			setPasswordViewController.AddEmail (email);
		}

		/// <summary>
		/// Send forwards the email to the host; cancel clears both fields so the rejected address
		/// is not kept, then notifies the host.
		/// </summary>
		public void ShowUserAlreadyInTeamDialog (string email)
		{
			var dialog = new UserAlreadyInTeamDialog (email);
			dialog.SendInvitation += (userEmail) => SendTeamInvitation?.Invoke (userEmail);
			dialog.CancelInvitation += () =>
			{
				emailTextField.StringValue = string.Empty;
				nameTextField.StringValue = string.Empty;
				OnCancelSendTeamInvitation?.Invoke ();
			};
			dialog.ShowDialog ();
		}

		#region View Setup
		/// <summary>
		/// Order matters: advancedViewHeight is read before the panel collapses, and SetValues
		/// loads Options before SetUpTimeOffGrid reads Options.TimeOff. When no TeamMemberInfo is
		/// set, SetValues returns early, so Options must already hold a value or the grid setup
		/// fails.
		/// </summary>
		public void SetUpView(bool forNewMember = false)
		{
            _file = AlveTra.Global.app.mFile;
			advancedViewHeight = advancedView.Frame.Height;
			SetLanguage ();
			SetupComponents ();
			SetValues ();
			SetUpTimeOffGrid ();
			SetPasswordView (forNewMember);
			ToggleAdvancedView (false);
		}

		/// <summary>
		/// Uses the editable "2" label variants; SetReadOnly and SetNameReadOnly switch to the "1"
		/// variants.
		/// </summary>
		private void SetLanguage()
		{
			emailLabel.StringValue = MyDocument.GetRibbonText ("kTeamMemberInfo_Email2");
			nameLabel.StringValue = MyDocument.GetRibbonText ("kTeamMemberInfo_Name2");
			adminLabel.StringValue = MyDocument.GetRibbonText ("kTeamMemberInfo_Admin");
			roleLabel.StringValue = MyDocument.GetRibbonText ("kTeamMemberInfo_Role");
			scheduleLabel.StringValue = MyDocument.GetRibbonText ("kTeamMemberInfo_Schedule");
			divisionsLabel.StringValue = MyDocument.GetRibbonText ("kTeamMemberInfo_Divisions");
			deleteTimeOffButton.Title = MyDocument.GetRibbonText ("kDivision_DivisionDeleteAction_Delete");
			advancedButton.Title = MyDocument.GetRibbonText ("kAdvanced") + " ▲";
			resetButton.Title = MyDocument.GetRibbonText ("TgfDlg_AddNewMember_ResetPassword");
			// Widens the button to fit the localized title.
			resetButton.SizeToFit ();
		}

		/// <summary>
		/// Sets default selections and handlers; SetValues, which runs next, overrides the defaults
		/// for an existing member.
		/// </summary>
		private void SetupComponents()
		{
			var ups = UPSHelper.Instance;
			_adminItems = new List<string> { AppDelegate.lang.ValueForKey ("kBool_yes"), AppDelegate.lang.ValueForKey ("kBool_no") };
			adminComboBox.items = _adminItems;
			adminComboBox.SelectItem (1);
			bool isInBusinessPlan = UPSHelper.Instance.SubscriptionResponse.BussinesTrialWhilePurchased.HasValue && UPSHelper.Instance.SubscriptionResponse.BussinesTrialWhilePurchased.Value;
			// Buying more seats is offered only when no seats are free, and the user is out of
			// trial, in trial with auto-renew, or in the business plan; e.g. out of trial with 0
			// available enables it, while 2 available disables it.
			roleComboBox.BuyMoreEnabled = (!UPSHelper.Instance.IsInTrial () || (UPSHelper.Instance.IsInTrial () && UPSHelper.Instance.IsAutoRenewEnabled ()) || isInBusinessPlan) && UPSHelper.Instance.GetQtyAvailable () <= 0;
            // After the purchase dialog, the subscription is refreshed from the server; only if
            // the purchased quantity changed is the buy-more state recomputed and Editor (index 0)
            // selected for the new seat.
            roleComboBox.ShowBuyMoreSubscriptions += () =>
			{
				var isInBusinessTrial = false;
				if (UPSHelper.Instance.IsInTrial () && UPSHelper.Instance.IsAutoRenewEnabled ())
				{
					isInBusinessTrial = true;
				}
				var qtyPurchased = UPSHelper.Instance.GetQtyPurchased ();
                var buyMoreSubscriptionsDialog = new BuyMoreSubscriptionsDialog(isInBusinessTrial);
                buyMoreSubscriptionsDialog.showDialog();
                UPSHelper.Instance.RefreshSubscriptionFromServer(true, true, true, true);
				var updatedQtyPurchased = UPSHelper.Instance.GetQtyPurchased ();
				if (qtyPurchased != updatedQtyPurchased)
				{
					bool isUpdatedInBusinessPlan = UPSHelper.Instance.SubscriptionResponse.BussinesTrialWhilePurchased.HasValue && UPSHelper.Instance.SubscriptionResponse.BussinesTrialWhilePurchased.Value;
					roleComboBox.BuyMoreEnabled = (!UPSHelper.Instance.IsInTrial () || (UPSHelper.Instance.IsInTrial () && UPSHelper.Instance.IsAutoRenewEnabled ()) || isUpdatedInBusinessPlan) && UPSHelper.Instance.GetQtyAvailable () <= 0;
					roleComboBox.SelectItem (0);
				}
			};
			// Index 0 is Editor and index 1 is read-only, the same mapping SetValues and GetModel
			// use.
			roleComboBox.SelectItem (GetDefaultRole () == GetTeamMembersInfoResponse.Roles.ReadOnly ? 1 : 0);
			// Non-admins cannot grant rights: role and admin are forced to read-only/no and
			// locked.
			if (!ups.IsAdmin ())
			{
				roleComboBox.SelectItem (1);
				roleComboBox.Enabled = false;
				adminComboBox.SelectItem (1);
				adminComboBox.Enabled = false;
			}
			// Arms the one-shot skip of the next SelectionChanged event.
			_ignoreIndexChange = true;
			scheduleComboBox.ShouldCheckForBusinessSubscription = true;
			// Index order must match GetScheduleType and GetModel: 0 full time, 1 part time, 2
			// custom.
			_scheduleItems = new List<string> { "Full Time", "Part Time", "Custom" };
			scheduleComboBox.items = _scheduleItems;
			scheduleComboBox.SelectItem(0);
			scheduleComboBox.SelectionChanged += ScheduleComboBoxSelectionChanged;
			// Covers closing the list with Custom selected when SelectionChanged did not run for
			// that pick, so the custom dialog still opens.
			scheduleComboBox.WillDismiss += (sender, e) => 
			{
				if (scheduleComboBox.SelectedIndex  == 2 && !_wasInSelectionChanged)
				{
					var scheduleDialog = new SetCustomScheduleDialog (Options);
					scheduleDialog.ShowDialog ();
				}
				_wasInSelectionChanged = false;
			};
			// Schedule editing follows the same rule as the time-off grid: editor or admin on an
			// active business plan.
			scheduleComboBox.Enabled = (ups.IsEditor () || ups.IsAdmin ()) && ups.IsActiveBusinessPlan ();
		}

		private void ScheduleComboBoxSelectionChanged (object sender, EventArgs e)
		{
			if (_ignoreIndexChange)
			{
				_ignoreIndexChange = false;
				return;
			}
			_wasInSelectionChanged = true;
			if (scheduleComboBox.SelectedIndex == 2)
			{
				var scheduleDialog = new SetCustomScheduleDialog (Options);
				scheduleDialog.ShowDialog ();
			}
		}

		/// <summary>
		/// A null member leaves the defaults from SetupComponents in place.
		/// </summary>
		private void SetValues()
		{
			if (_teamMemberInfo == null)
				return;

			emailTextField.StringValue = _teamMemberInfo.Email;
			nameTextField.StringValue = _teamMemberInfo.Name;
			// Any role other than Editor is shown as read-only.
			roleComboBox.SelectItem (_teamMemberInfo.Role != GetTeamMembersInfoResponse.Roles.Editor ? 1 : 0);
			adminComboBox.SelectItem (!_teamMemberInfo.IsAdmin ? 1 : 0);
			var divisions = UPSHelper.Instance.Divisions;
			// All divisions are offered; those whose id is in the member's list start checked.
			divisionsComboBox.SetDivisions (divisions, divisions.Where (d => _teamMemberInfo.Divisions.Contains (d.Id)).ToArray ());
			// Replaces Options with the stored options for this email.
			Options = Global.GetResourceOptions(_teamMemberInfo.Email);
			// Keeps the programmatic schedule selection below from opening the custom dialog
			// during load.
			_ignoreIndexChange = true;
			scheduleComboBox.SelectItem (Options.GetScheduleIndex ());
		}

		private void SetUpTimeOffGrid()
		{
			// Shares the list with Options, so edits here change Options.TimeOff directly.
			_timeOff = Options.TimeOff;
			_isEditable = (UPSHelper.Instance.IsEditor () || UPSHelper.Instance.IsAdmin ()) && UPSHelper.Instance.IsActiveBusinessPlan ();
			deleteTimeOffButton.Enabled = _isEditable;
			timeOffgrid.CanEdit = _isEditable;
			timeOffgrid.canReorderRowsByDraggingColumn = -1;
			timeOffgrid.canResizeColumns = false;
			timeOffgrid.canReorderColumns = false;
			timeOffgrid.canSelectCells = true;
			timeOffgrid.canSelectMultipleCells = false;
			timeOffgrid.canSelectColumns = false;
			timeOffgrid.canSelectMultipleCells = false;
			timeOffgrid.parentFile = _file;

			// Header cells also carry each column's data type and an initial value: a placeholder
			// name, today's date for both dates, and false for yearly.
			timeOffgrid.headerContent = new List<Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage> ();

			Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage nameHeader = new Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage
			{
				text = AppDelegate.lang.ValueForKey ("kCalendar_Name"),
			};
			Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage startHeader = new Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage
			{
				text = AppDelegate.lang.ValueForKey ("kCalendar_Start"),
			};
			Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage finishHeader = new Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage
			{
				text = AppDelegate.lang.ValueForKey ("kCalendar_Finish"),
			};
			startHeader.mppData = new ValdeTra.Mpp.MPPDate (_file, new DateTime (DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day));
			finishHeader.mppData = new ValdeTra.Mpp.MPPDate (_file, new DateTime (DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day));
            startHeader.dateFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
			finishHeader.dateFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
			startHeader.datePickerShowsClock = false;
			finishHeader.datePickerShowsClock = false;

			Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage yearlyHeader = new Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage
			{
				text = AppDelegate.lang.ValueForKey ("kRecurring_Yearly"),
			};

			// The remainder from integer division goes to the yearly column, e.g. a 325-point
			// scroll view gives table 305, column unit 38, name 114, start and finish 76 each,
			// yearly 305 − 266 = 39.
			int tableWidth = (int)timeOffgrid.EnclosingScrollView.Frame.Width - 20;
			int colWidth = tableWidth / 8;

			nameHeader.width = colWidth*3;
			startHeader.width = colWidth * 2;
			finishHeader.width = colWidth * 2;
			yearlyHeader.width = tableWidth - colWidth * 7;

			timeOffgrid.RowHeight = 24;
			timeOffgrid.headerContent.Add (nameHeader);
			timeOffgrid.headerContent.Add (startHeader);
			timeOffgrid.headerContent.Add (finishHeader);
			timeOffgrid.headerContent.Add (yearlyHeader);

			timeOffgrid.headerHeight = 22;
			timeOffgrid.headerContent.ForEach (header =>
			{
				header.textAlignment = 1;
				header.isEditable = _isEditable;
			});
			nameHeader.dataType = ValdeTra.Mpp.MPPFieldType.STRING;
			nameHeader.mppData = "[Unnamed]";
			startHeader.dataType = ValdeTra.Mpp.MPPFieldType.MPPDate;
			finishHeader.dataType = ValdeTra.Mpp.MPPFieldType.MPPDate;
			yearlyHeader.dataType = ValdeTra.Mpp.MPPFieldType.MPPBool;
			yearlyHeader.mppData = new ValdeTra.Mpp.MPPBool (_file, false);
			// Rows cannot be deleted in the grid itself, only through the button, which also
			// removes the entry from _timeOff.
			timeOffgrid.CanDelete = false;
			timeOffgrid.selectionChanged = TimeOffGridSelectionChanged;
			timeOffgrid.editingEnded = TimeOffGridEditingEnded;
			InitializeCellValuesForTimeOff ();
			deleteTimeOffButton.Activated += DeleteHolidayButton_Activated;
		}

		/// <summary>
		/// Every cell in a row shares the same Holiday, so any selected column identifies the
		/// entry; the entry is removed from the list and the grid is rebuilt.
		/// </summary>
		private void DeleteHolidayButton_Activated (object sender, EventArgs e)
		{
			var holiday = _currentCellPackage?.mppItem as Holiday;
			if (holiday == null)
			{
				return;
			}
			_timeOff.Remove (holiday);
			InitializeCellValuesForTimeOff ();
			TimeOffWasChanged = true;
		}

		private void TimeOffGridSelectionChanged ()
		{
			RefreshDeleteButton(timeOffgrid);
		}

		/// <summary>
		/// Only the first selected coordinate counts; a row index at or past gridContent's count,
		/// such as an empty line for a new entry, gives null.
		/// </summary>
		private void RefreshDeleteButton(EditableGrid grid)
		{
			var selectedCoord = grid.selectionMatrix?.GetSelectedCells ()?.FirstOrDefault ();
			if (selectedCoord != null && selectedCoord.row < grid.gridContent.Count)
			{
				_currentCellPackage = grid.gridContent[selectedCoord.row][selectedCoord.col];
			}
			else
			{
				_currentCellPackage = null;
			}
			deleteTimeOffButton.Enabled = _currentCellPackage != null;
		}

		/// <summary>
		/// New entries start as an unnamed single day today, not yearly, with Id −1.
		/// </summary>
		private Holiday CreateTimeOff()
		{
			var newHoliday = new Holiday { Id = -1 };
			newHoliday.SetStartDate (DateTime.Today);
			newHoliday.SetFinishDate (DateTime.Today);
			newHoliday.Name = noName;
			newHoliday.SetYearly (false);
			return newHoliday;
		}

		/// <summary>
		/// A row past the content, or one whose first cell has no item, is a new entry; that entry
		/// is created here but appended to _timeOff only if the edit actually set a value. Columns
		/// are fixed: 0 name, 1 start, 2 finish, 3 yearly.
		/// </summary>
		void TimeOffGridEditingEnded (int row, int column, string value)
		{
			TimeOffWasChanged = true;
			var newHoliday = row >= timeOffgrid.gridContent.Count || timeOffgrid.gridContent[row][0].mppItem == null;

			var valueChanged = false;
			var holiday = newHoliday ? CreateTimeOff () : timeOffgrid.gridContent[row][0].mppItem as Holiday;
			switch (column)
			{
				case 0:
					// A blank name becomes the placeholder instead of an empty string.
					if (string.IsNullOrWhiteSpace (value))
					{
						value = noName;
					}
					if (newHoliday || value != holiday.Name)
					{
						holiday.Name = value;
						valueChanged = true;
					}
					break;
				case 1:
					var newStart = ParseEnteredDate (value).Date;
					// Unparseable text comes back as MinValue and the edit is ignored.
					if (newStart != DateTime.MinValue)
					{
						// A new entry gets a one-day range on the entered date.
						if (newHoliday)
						{
							holiday.SetStartDate (newStart);
							holiday.SetFinishDate (newStart);
							valueChanged = true;
						}
						else if (newStart != holiday.GetStartDate())
						{
							holiday.SetStartDate (newStart);
							// Moving the start past the finish pulls the finish along, e.g. moving
							// the start two days past the finish gives a one-day range on the new
							// start.
							if (DateTime.Compare (holiday.GetStartDate(), holiday.GetFinishDate()) > 0) // start date after finish date
							{
								holiday.SetFinishDate (holiday.GetStartDate());
							}
							valueChanged = true;
						}
					}
					break;
				case 2:
					var newFinish = ParseEnteredDate (value).Date;
					if (newFinish != DateTime.MinValue)
					{
						if (newHoliday)
						{
							holiday.SetStartDate (newFinish);
							holiday.SetFinishDate (newFinish);
							valueChanged = true;
						}
						else if (newFinish != holiday.GetFinishDate ())
						{
							holiday.SetFinishDate (newFinish);
							// The mirror case: pulling the finish before the start moves the start
							// back to the finish, keeping start ≤ finish.
							if (DateTime.Compare (holiday.GetStartDate (), holiday.GetFinishDate ()) > 0) // start date after finish date
							{
								holiday.SetStartDate (holiday.GetFinishDate ());
							}
							valueChanged = true;
						}
					}
					break;
				case 3:
					// The cell text is converted through MPPBool, the same type that produces the
					// yearly cell text.
					var isYearly = new ValdeTra.Mpp.MPPBool (_file, value).Bool;
					if (newHoliday || isYearly != holiday.GetYearly())
					{
						holiday.SetYearly (isYearly);
						valueChanged = true;
					}
					break;
			}
			if (valueChanged)
			{
				// Every changed entry gets the same Id of −1 that CreateTimeOff gives new ones.
				holiday.Id = -1;
				if (newHoliday)
				{
					_timeOff.Add (holiday);
				}
				
				InitializeCellValuesForTimeOff ();
			}    
		}

		/// <summary>
		/// The pattern comes from the current culture's short date format and the parsing rules
		/// from the invariant culture; any parse failure yields MinValue, which callers treat as no
		/// date.
		/// </summary>
		private DateTime ParseEnteredDate (string value)
		{
			DateTime dateTime = DateTime.MinValue;
			try
			{
				dateTime = DateTime.ParseExact (value, CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, CultureInfo.InvariantCulture);
			}
			catch { }
			return dateTime;
		}

		/// <summary>
		/// Discards and rebuilds every row from _timeOff, four cells per entry, each cell pointing
		/// at the same Holiday and editable only when _isEditable is set.
		/// </summary>
		private void InitializeCellValuesForTimeOff ()
		{
			timeOffgrid.gridContent = new List<List<Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage>> ();
			foreach (var holiday in _timeOff)
			{
				var values = new List<Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage> ();
				for (var i = 0; i < 4; i++)
				{
					var cell = new Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage
					{
						mppItem = holiday,
						isEditable = _isEditable
					};
					values.Add (cell);
					// The cell position is cast to ColumnHoliday, so the enum's values decide
					// which field each column shows.
					GlobalSettingsDialog.ColumnHoliday column = (GlobalSettingsDialog.ColumnHoliday)i;
					switch (column)
					{
						case GlobalSettingsDialog.ColumnHoliday.Name:
							cell.text = holiday.Name;
							break;
						case GlobalSettingsDialog.ColumnHoliday.StartDate:
						case GlobalSettingsDialog.ColumnHoliday.FinishDate:
							SetDateTimeCell (cell, column == GlobalSettingsDialog.ColumnHoliday.StartDate ? holiday.GetStartDate() : holiday.GetFinishDate());
							break;
						case GlobalSettingsDialog.ColumnHoliday.Yearly:
							var yearly = new ValdeTra.Mpp.MPPBool (_file, holiday.GetYearly());
							cell.text = yearly.ToString ();
							cell.dataType = ValdeTra.Mpp.MPPFieldType.MPPBool;
							cell.mppData = yearly;
							break;
					}
				}
				timeOffgrid.gridContent.Add (values);
			}
			timeOffgrid.Populate ();
		}

		/// <summary>
		/// The cell text uses the project's default date view, while the picker uses the culture's
		/// short pattern without a clock.
		/// </summary>
		public void SetDateTimeCell(Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage currentCell, DateTime date)
		{
			currentCell.mppData = new ValdeTra.Mpp.MPPDate (_file, date);
			currentCell.text = (currentCell.mppData as ValdeTra.Mpp.MPPDate).ToString (_file.OptionsViewDate.Default);
			currentCell.dataType = ValdeTra.Mpp.MPPFieldType.MPPDate;
			currentCell.dateFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
			currentCell.datePickerShowsClock = false;
		}

		/// <summary>
		/// Locks every input and switches the email and name labels to their read-only variants.
		/// </summary>
		public void SetReadOnly()
		{
			emailTextField.Enabled = false;
			nameTextField.Enabled = false;
			roleComboBox.Enabled = false;
			adminComboBox.Enabled = false;
			divisionsComboBox.Enabled = false;
			scheduleComboBox.Enabled = false;
			emailLabel.StringValue = MyDocument.GetRibbonText ("kTeamMemberInfo_Email1");
			nameLabel.StringValue = MyDocument.GetRibbonText ("kTeamMemberInfo_Name1");
			timeOffgrid.CanEdit = false;
			deleteTimeOffButton.Enabled = false;
		}

		public void SetEmailReadOnly()
		{
			emailTextField.Enabled = false;
		}

		/// <summary>
		/// Writes the time-off list, the email and the schedule back into Options first; for Custom
		/// (index 2), the schedule already in Options is left as is. Role index 0 maps to Editor
		/// and anything else to ReadOnly.
		/// </summary>
		public GetTeamMembersInfoResponse.TeamMemberInfo GetModel()
		{
            Options.TimeOff = _timeOff;
			Options.Email = emailTextField.StringValue;
			if (scheduleComboBox.SelectedIndex != 2)
			{
				Options.SetSchedule((int)scheduleComboBox.SelectedIndex);
			}
			var newMember = new GetTeamMembersInfoResponse.TeamMemberInfo
			{
				Email = emailTextField.StringValue,
				Name = nameTextField.StringValue,
				Role = roleComboBox.IndexOfSelectedItem == 0 ? GetTeamMembersInfoResponse.Roles.Editor : GetTeamMembersInfoResponse.Roles.ReadOnly,
				IsAdmin = adminComboBox.SelectedIndex == 0,
				Divisions = divisionsComboBox.GetCheckedDivisions().Select(d => d.Id).ToArray(),
				ScheduleType = GetScheduleType()
			};

			return newMember;
		}

		public bool ValidateTimeOff()
		{
			// True when Global.IsOverlapping finds no overlap among the entries.
			return !Global.IsOverlapping(_timeOff);
		}

		/// <summary>
		/// Index 1 is part time, index 2 is custom, and anything else, including no selection, is
		/// full time.
		/// </summary>
		private GetTeamMembersInfoResponse.ScheduleTypes GetScheduleType ()
		{
			if (scheduleComboBox.SelectedIndex == 1)
			{
				return GetTeamMembersInfoResponse.ScheduleTypes.PartTime;
			}

			if (scheduleComboBox.SelectedIndex == 2)
			{
				return GetTeamMembersInfoResponse.ScheduleTypes.Custom;
			}

			return GetTeamMembersInfoResponse.ScheduleTypes.FullTime;
		}

		/// <summary>
		/// Also switches the name label between its read-only and editable variants.
		/// </summary>
		public void SetNameReadOnly (bool readOnly)
		{
			nameTextField.Enabled = !readOnly;
			if (readOnly)
			{
				nameLabel.StringValue = AppDelegate.lang.ValueForKey ("kTeamMemberInfo_Name1");
			}
			else
			{
				nameLabel.StringValue = AppDelegate.lang.ValueForKey ("kTeamMemberInfo_Name2");
			}
		}

		public void SetRoleReadOnly(bool readOnly)
		{
			roleComboBox.Enabled = !readOnly;
		}

		public void SetAdminReadOnly(bool readOnly)
		{
			adminComboBox.Enabled = !readOnly;
		}

		public void SetScheduleReadOnly (bool readOnly)
		{
			scheduleComboBox.Enabled = !readOnly;
		}

		public void SetDivisionsReadOnly(bool readOnly)
		{
			divisionsComboBox.Enabled = !readOnly;
		}

		/// <summary>
		/// Non-admins always get ReadOnly. Admins get Editor when a seat is free, or when in a
		/// plain trial that is not business, not expired and not auto-renewing; e.g. an admin on a
		/// paid plan with 0 seats available gets ReadOnly.
		/// </summary>
		public static GetTeamMembersInfoResponse.Roles GetDefaultRole()
		{
			var ups = UPSHelper.Instance;
			if (!ups.IsAdmin ())
			{
				return GetTeamMembersInfoResponse.Roles.ReadOnly;
			}

			var isInBusinessPlan = ups.SubscriptionResponse.BussinesTrialWhilePurchased.HasValue && ups.SubscriptionResponse.BussinesTrialWhilePurchased.Value;
            if ((ups.IsInTrial () && !isInBusinessPlan && !ups.IsExpired () && !UPSHelper.Instance.IsAutoRenewEnabled()) || ups.GetQtyAvailable() > 0)
			{
				return GetTeamMembersInfoResponse.Roles.Editor;
			}
			return GetTeamMembersInfoResponse.Roles.ReadOnly;
		}

		public new TeamMemberInformationView View
		{
			get { return (TeamMemberInformationView)base.View; }
		}

		/// <summary>
		/// For a new member, the reset button is hidden; admins and owners get the embedded
		/// password view, which resizes through its HeightWasChanged, and everyone else gets a
		/// collapsed section. For an existing member, the section is collapsed and reset is shown
		/// only to admins or owners.
		/// </summary>
		private void SetPasswordView(bool forNewMember)
		{
			var isAdminOrTeamOwner = (UPSHelper.Instance.IsTeamOwner () || UPSHelper.Instance.IsAdmin ());
			if (forNewMember)
			{
                HideResetSection();
				if (isAdminOrTeamOwner)
				{
					passwordSectionView.AddSubview (setPasswordViewController.View);
					setPasswordViewController.HeightWasChanged += () => ResizePasswordSection (setPasswordViewController.View.Frame.Height);
					setPasswordViewController.TogglePasswordView ();
				}
				else
				{
                    HidePasswordSection();
				}
			}
			else
			{
				resetButton.Hidden = !isAdminOrTeamOwner;
                HidePasswordSection();
			}
		}

        /// <summary>
        /// The delta is the current height minus the target, e.g. a 150-point section set to 0
        /// gives 150: the advanced view and button are offset by 150, the section loses 150 in
        /// height and is offset by 150, and the whole view shrinks by 150.
        /// </summary>
        private void ResizePasswordSection(nfloat height)
        {
            var heightDelta = passwordSectionView.Frame.Height - height;
            advancedView.Frame = MoveFrame(advancedView.Frame, heightDelta);
            advancedButton.Frame = MoveFrame(advancedButton.Frame, heightDelta);
            passwordSectionView.Frame = ResizeFrame(passwordSectionView.Frame, heightDelta * -1); // only resize (shrink) the box, don't move it; actual moving is done by following 'Move' operation
            passwordSectionView.Frame = MoveFrame(passwordSectionView.Frame, heightDelta);
            // Keeps the embedded view at the section's origin after the section's frame changes.
            setPasswordViewController.View.Frame = ResetFrame(setPasswordViewController.View.Frame);
            ResizeView(heightDelta * -1);
        }

        private void HidePasswordSection()
        {
            ResizePasswordSection(0);
        }

        private void HideResetSection()
        {
            resetButton.Hidden = true;
            // Removes a fixed 32 points for the hidden reset button.
            ResizeView(-32);
        }

		/// <summary>
		/// CGRect is a struct, so the copy is changed and returned; callers must assign the result
		/// back.
		/// </summary>
		private CoreGraphics.CGRect MoveFrame(CoreGraphics.CGRect frame, nfloat y)
		{
			frame.Offset (0, y);
			return frame;
		}

		private CoreGraphics.CGRect ResizeFrame(CoreGraphics.CGRect frame, nfloat y)
		{
			frame.Height += y;
			return frame;
		}

        private CoreGraphics.CGRect ResetFrame(CoreGraphics.CGRect frame)
        {
            // Only the origin is zeroed; the size is kept.
            frame.X = frame.Y = 0;
            return frame;
        }

		/// <summary>
		/// Changes only the height, keeping the origin, then lets the host react.
		/// </summary>
		private void ResizeView (nfloat heightDelta)
		{
			View.Frame = ResizeFrame (View.Frame, heightDelta);
			HeightWasChanged?.Invoke ();
		}
		#endregion
	}
}
