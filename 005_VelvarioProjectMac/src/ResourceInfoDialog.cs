/*
 * Shows one resource from a project file in a tabbed window and writes edits back only when OK is
 * pressed. The tabs are general fields, a one-row cost grid, notes, custom fields, and two extra
 * tabs for team members. AwakeFromNib does all setup once the nib has loaded, and it skips setup
 * entirely unless a Resource-taking constructor supplied the resource. The four resource-name
 * fields share one value in _currentName. The cost grid's column layout depends on HPPMode, and
 * the same column indexes are read back in ValidateInsertedData and in the grid's editingEnded
 * handler. showDialog runs its own modal loop, which stops once WindowWillClose clears the running
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using ValdeTra.MPPPCL.Mpp;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.CustomViews.PMO.WorkSchedule;
using Velvario.ProjectMac.Unify.Team;
using ObjCRuntime;
using SolroTro;
using SolroTro.Funks;
using SolroTro.Models;

namespace Velvario.ProjectMac
{
    /// <summary>
    /// The registered name links this managed class to the Objective-C class that the nib refers
    /// to.
    /// </summary>
    [Register("ResourceInfoDialog")]
    public class ResourceInfoDialog : NSWindowController, IAttachedMpp
    {
        /// <summary>
        /// Set by ValidateInsertedData when the helper's check returns true; the OK handler reads
        /// it to decide whether to raise ResourceWasChanged.
        /// </summary>
        private bool refreshNeeded;
        /// <summary>
        /// Must be set before the nib loads; AwakeFromNib returns at once when it is null, as it is
        /// after the handle and coder constructors.
        /// </summary>
        public Resource resource;
        /// <summary>
        /// Invoked at most once per OK click, and only when refreshNeeded is true after validation.
        /// </summary>
        public Action ResourceWasChanged;
        TeamMemberInformationViewController teamMemberInformationViewController;
        /// <summary>
        /// Latest name typed into any of the four name fields; it is copied into all of them on
        /// every tab switch and becomes the Name passed to the helper.
        /// </summary>
        string _currentName;
        /// <summary>
        /// Index of the tab shown first, taken from the enum's numeric value; it counts the full
        /// tab list because it is applied before the team-member tabs may be removed.
        /// </summary>
        ResourceInfoEnum _selectedTab;
        /// <summary>
        /// Created at most once for team members; the null check in SetupWorkScheduleCalendarView
        /// keeps a second panel from being added.
        /// </summary>
        WorkSchedulePanel workSchedulePanel;

        public MPPFile MppFile
        {
            // Prefers the attached document's loaded file and falls back to the resource's parent
            // file when no document is attached.
            get { return this.MyDocument?.mppFile ?? resource.ParentFile; }
        }

        public MyDocument MyDocument { get; set; }

        /// <summary> Do user changes. And execute from outside</summary>
        public bool IsEditable
        {
            get { return _isEditable; }
            set
            {
                // Applies the flag to the notes view, the working-time button and the OK/Cancel
                // pair; the text fields are switched separately by SetMode, which reads the same
                // _isEditable.
                _isEditable = value;
                notesTextView.Editable = value;
                // Material resources never get an enabled working-time button, even in an editable
                // dialog.
                changeWTimeButton.Enabled = value && resource.Type.ResourceType != MPPResourceTypeEnum.MATERIAL;
                // With editing off only Cancel remains visible, standing where OK was.
                if (!value)
                {
                    cancelButton.Frame = okButton.Frame; //Move cancel button to position of OK
                    okButton.Hidden = true;
                }

                // In viewer mode the warning label keeps its nib state; otherwise it is visible
                // exactly when the document's file has any restriction.
                if (!AppDelegate.IsProjectViewer)
                    protectWarningLabel.Hidden = !this.MyDocument.mppFile.RestrictionManager.AreAnyRestriction;
            }
        }

        /// <summary>
        /// Starts true; the Resource constructors overwrite it, and AwakeFromNib clears it through
        /// IsEditable when the file has any restriction.
        /// </summary>
        private bool _isEditable = true;

        /// <summary>
        /// One style shared by every cost grid cell built in SetCostGrid and by values written back
        /// after a cell edit.
        /// </summary>
        TextStyle _textStyle = new TextStyle("Verdana", 8, 0, 16, 1, false, false, false);
        //Init
        #region ViewDidLoad and other shitty stuff
        #pragma warning disable 1591
        public ResourceInfoDialog(NativeHandle handle) : base(handle)
        {
            // Reached when the runtime wraps an existing native instance; resource stays null
            // here, so AwakeFromNib does no setup.
            Initialize();
        }

        [Export("initWithCoder:")]
        public ResourceInfoDialog(NSCoder coder) : base(coder)
        {
            // Reached when the controller is decoded from an archive; like the handle constructor
            // it leaves resource unset.
            Initialize();
        }

        /// <summary>
        /// Loads the nib named ResourceInfoDialog; _selectedTab keeps its default value 0, so the
        /// first tab opens.
        /// </summary>
        public ResourceInfoDialog(Resource r, bool isEditable = true) : base("ResourceInfoDialog")
        {
            resource = r;
            _isEditable = isEditable;
        }
        /// <summary>
        /// Same as the previous constructor, but the dialog opens on the given tab.
        /// </summary>
        public ResourceInfoDialog(Resource r, ResourceInfoEnum selectedTab, bool isEditable = true) : base("ResourceInfoDialog")
        {
            resource = r;
            _isEditable = isEditable;
            this._selectedTab = selectedTab;
        }

        void Initialize()
        {
        }
        #pragma warning restore 1591

        /// <summary>
        /// Only non-English interfaces are relabelled; in English the nib's own titles stay. Button
        /// titles and a few labels come from the document's ribbon strings, so MyDocument must be
        /// set before this runs.
        /// </summary>
        public void SetLanguage()
        {
            if (AppDelegate.lang.ShortLanguage != "En")
            {
                
                okButton.Title = MyDocument.GetRibbonText("kOK");
                cancelButton.Title = MyDocument.GetRibbonText("kCancel");
                helpBtn.Title = MyDocument.GetRibbonText("kHelp");
                Window.Title = AppDelegate.lang.ValueForKey("kFRMResourceInfo");
                generalTabView.Label = AppDelegate.lang.ValueForKey("kFRMProperties_General");
                costTabView.Label = AppDelegate.lang.ValueForKey("kTable_Cost");
                notesTabView.Label = AppDelegate.lang.ValueForKey("kFRMResourceInfo_Notes");
                customTabView.Label = AppDelegate.lang.ValueForKey("kFRMReports_Custom");
                teamMemberInfoTabView.Label = AppDelegate.lang.ValueForKey("kTeamMemberInfo_Title");
                

                //Texticals
                bookingTypeTextLabel.StringValue = $"{AppDelegate.lang.ValueForKey("TASK_BOOKING_TYPE")}:";
                codeTextLabel.StringValue = $"{AppDelegate.lang.ValueForKey("kResourceFieldColumn_Code")}:";
                // This label joins two looked-up strings with a space before the colon.
                defaultAssignmentOwnerLabel.StringValue = $"{AppDelegate.lang.ValueForKey("kTools_Options_View_DateDefault")} {AppDelegate.lang.ValueForKey("kTaskInfo_AssignmentOwner")}:";
                emailTextLabel.StringValue = $"{AppDelegate.lang.ValueForKey("kResourceInfo_Email")}";
                groupTextLabel.StringValue = $"{AppDelegate.lang.ValueForKey("kResourceFieldColumn_Group")}:";
                initialsTextLabel.StringValue = $"{AppDelegate.lang.ValueForKey("kResourceFieldColumn_Initials")}:";
                materialTextLabel.StringValue = $"{AppDelegate.lang.ValueForKey("kResourceFieldColumn_MaterialLabel")}:";
                resourceNameGeneralLabel.StringValue = AppDelegate.lang.ValueForKey("kResourceFieldColumn_ResourceName");
                resourceAvailabilityTextLabel.StringValue = AppDelegate.lang.ValueForKey("kResouceInfo_ResourceAvailability");
                windowsAccountTextLabel.StringValue = AppDelegate.lang.ValueForKey("kResourceInfo_WindowsAccount");
                budgetCheck.Title = AppDelegate.lang.ValueForKey("RESOURCE_BUDGET");
                genericCheck.Title = AppDelegate.lang.ValueForKey("RESOURCE_GENERIC");
                inactiveCheck.Title = AppDelegate.lang.ValueForKey("RESOURCE_INACTIVE");
                changeWTimeButton.Title = MyDocument.GetRibbonText("kProject_ChangeWorkingTime");
                resourceNameCostLabel.StringValue = AppDelegate.lang.ValueForKey("kFRMResourceInfo_Name");
                costAccrualLabel.StringValue = AppDelegate.lang.ValueForKey("kResouceInfo_CostAccrual");
                costRateTableLabel.StringValue = AppDelegate.lang.ValueForKey("kResouceInfo_CostRate");
                notesTextLabel.StringValue = AppDelegate.lang.ValueForKey("kFRMResourceInfo_Notes_Notes");
                resourceNameNotesLabel.StringValue = AppDelegate.lang.ValueForKey("kFRMResourceInfo_Name");
                resourceNameCustomLabel.StringValue = AppDelegate.lang.ValueForKey("kFRMResourceInfo_Name");
                customFieldsLabel.StringValue = AppDelegate.lang.ValueForKey("kInfo_CustomFields");
                protectWarningLabel.StringValue = MyDocument.GetRibbonText("kProtectEditing_MakeChange");
				workScheduleCalendarTab.Label  = AppDelegate.lang.ValueForKey("kTeamScheduling_WorkScheduleCalendar");
            }
        }

        /// <summary>
        /// Gathers every editable field and the cost grid's single row into a model, then lets
        /// ResourceInfoHelper check and apply it. A true result marks the dialog for refresh, and
        /// nothing is read at all when the dialog is read-only.
        /// </summary>
        public void ValidateInsertedData()
        {
            if (IsEditable)
            {
                //Cost
                var costRow = costGrid.gridContent != null && costGrid.gridContent.Count >= 1 ? costGrid.gridContent[0] : null;
                // Column indexes follow SetCostGrid: without HPPMode the row is date, standard
                // rate, overtime, per-use cost, so indexes 1 and 3; with HPPMode only standard
                // rate and per-use cost remain, at 0 and 1.
                var standardRateValue = costRow != null ? costRow[AppDelegate.HPPMode ? 0 : 1].text : string.Empty;
                var costPerUseValue = costRow != null ? costRow[AppDelegate.HPPMode ? 1 : 3].text : string.Empty;

                var checker = new ResourceInfoHelper(resource);

                // Name comes from _currentName rather than a single field, so an edit made on any
                // tab counts. Plain-text notes are converted to RTF by the file, and empty notes
                // are sent as an empty string.
                var model = new ResourceInfoHelper.Model
                {
                    Name = _currentName,
                    Initials = initialsTextField.StringValue,
                    Type = typeComboBox.StringValue,
                    Code = codeTextField.StringValue,
                    Email = emailTextField.StringValue,
                    Group = groupTextField.StringValue,
                    MaterialLabel = materialLabelTextField.StringValue,
                    Notes = string.IsNullOrEmpty(notesTextView.Value) ? string.Empty : resource.ParentFile.GetNotesRTF(notesTextView.Value),
                    StandardRate = standardRateValue,
                    CostPerUse = costPerUseValue
                };

                if (checker.PerformCheck(model))
                    refreshNeeded = true;
            }
        }

        /// <summary>
        /// Enables or disables the text inputs from _isEditable and, in HPPMode, hides the
        /// assignment owner, Windows account, booking type and accrual rows. It must run after
        /// IsEditable is assigned, so that restrictions are already folded into _isEditable.
        /// </summary>
        void SetMode()
        {
            codeTextField.Enabled = this._isEditable;
            groupTextField.Enabled = this._isEditable;
            initialsTextField.Enabled = this._isEditable;
            generalResourceNameTextField.Enabled = this._isEditable;
            emailTextField.Enabled = this._isEditable;
            typeComboBox.Enabled = this._isEditable;
            costResourceNameTextField.Enabled = this._isEditable;
            notesResourceNameTextField.Enabled = this._isEditable;
            notesTextView.Editable = this._isEditable;
            customResourceNameTextField.Enabled = this._isEditable;
            okButton.Hidden = !this._isEditable;
            if (AppDelegate.HPPMode)
            {
                defaultAssignmentTextLabel.Hidden = true;
                defaultAssignmentOwnerLabel.Hidden = true;
                windowsAccountTextLabel.Hidden = true;
                windowsAccountLabel.Hidden = true;
                bookingTypeTextLabel.Hidden = true;
                bookingTypeLabel.Hidden = true;
                costAccrualLabel.Hidden = true;
                accrualLabel.Hidden = true;
            }
        }

        /// <summary>
        /// Starts from the resource's own calendar and replaces it with any non-base document
        /// calendar whose ResourceID equals the resource's UniqueID. With several matches the last
        /// one in the list wins, and the result may be null.
        /// </summary>
        MPXCalendar GetResourceCalendar()
        {
            var calendar = resource.ResourceCalendar;
            foreach (MPXCalendar cal in this.MyDocument?.mppFile.Calendars)
                if (!cal.IsBaseCalendar && cal.ResourceID == resource.UniqueID)
                    calendar = cal;
            return calendar;
        }

        /// <summary>
        /// Runs after the nib's outlets are connected. It fills every tab, attaches all event
        /// handlers and applies the edit mode last; since handlers are added here, it is expected
        /// to run once per dialog.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            if (resource == null)
                return;
            Window.Center();
            this.SetLanguage();
            // Selected before the team-member tabs can be removed, so the index counts them.
            tabView.SelectAt((int)_selectedTab);

            if (AppDelegate.HPPMode)
            {
                inactiveCheck.Hidden = true;
                genericCheck.Hidden = true;
                budgetCheck.Hidden = true;

                //Hide Availability table
                resourceAvailabilityTextLabel.Hidden = true;
                // In HPPMode the availability table and its label are hidden, but the table still
                // gets its data source below.
                availabilityScollView.Hidden = true;
            }

            // Team members keep the two extra tabs and get their contents; other resources lose
            // both tabs.
            if (UPSHelper.Instance.IsTeamMember(resource))
            {
                teamMemberInformationViewController = new TeamMemberInformationViewController();
                SetUpTeamMemberInformationView();
                SetupWorkScheduleCalendarView();
            }
            else
            {
                // Keeps the window's origin and width and animates only the height to a fixed 470
                // points.
                Window.SetFrame(new CGRect(Window.Frame.X, Window.Frame.Y, Window.Frame.Width, 470), true, true);
                this.tabView.Remove(teamMemberInfoTabView);
                this.tabView.Remove(workScheduleCalendarTab);
            }

            var calendar = GetResourceCalendar();
            // The working-time button is shown only in HPPMode, for non-material resources that
            // have a calendar; the click handler looks the calendar up again.
            changeWTimeButton.Hidden = !AppDelegate.HPPMode || resource.Type.ResourceType == MPPResourceTypeEnum.MATERIAL || calendar == null;

            // Seeds the shared name with the stored value before any field can edit it.
            _currentName = resource.Name;
            //Tables cells title
            availabilityTable.TableColumns()[0].Title = AppDelegate.lang.ValueForKey("RESOURCE_AVAILABLE_FROM");
            availabilityTable.TableColumns()[1].Title = AppDelegate.lang.ValueForKey("RESOURCE_AVAILABLE_TO");
            availabilityTable.TableColumns()[2].Title = AppDelegate.lang.ValueForKey("kReports_Simple_Units");
            customFieldsTable.TableColumns()[0].Title = AppDelegate.lang.ValueForKey("kTaskInfo_CustomFieldName");
            customFieldsTable.TableColumns()[1].Title = AppDelegate.lang.ValueForKey("kTaskInfo_Value");

            //General
            generalResourceNameTextField.StringValue = new NSString(resource.Name ?? "");
            // Each field is filled with the resource's formatted field text, using the file's
            // default date format and the current language.
            emailTextField.StringValue = new NSString(resource.GetResourceFieldText((int)ResourceField.EmailAddress, resource.ParentFile.OptionsViewDate.Default, AppDelegate.lang));
            windowsAccountLabel.StringValue = new NSString(resource.GetResourceFieldText((int)ResourceField.WindowsAccount, resource.ParentFile.OptionsViewDate.Default, AppDelegate.lang));
            bookingTypeLabel.StringValue = new NSString(resource.GetResourceFieldText((int)ResourceField.BookingType, resource.ParentFile.OptionsViewDate.Default, AppDelegate.lang));
            defaultAssignmentOwnerLabel.StringValue = new NSString(resource.GetResourceFieldText((int)ResourceField.DefaultAssignmentOwner, resource.ParentFile.OptionsViewDate.Default, AppDelegate.lang));
            initialsTextField.StringValue = new NSString(resource.GetResourceFieldText((int)ResourceField.Initials, resource.ParentFile.OptionsViewDate.Default, AppDelegate.lang));
            groupTextField.StringValue = new NSString(resource.GetResourceFieldText((int)ResourceField.Group, resource.ParentFile.OptionsViewDate.Default, AppDelegate.lang));
            // The code field shows the resource's Text1 field.
            codeTextField.StringValue = new NSString(resource.GetResourceFieldText((int)ResourceField.Text1, resource.ParentFile.OptionsViewDate.Default, AppDelegate.lang));
            typeComboBox.StringValue = new NSString(resource.GetResourceFieldText((int)ResourceField.Type, resource.ParentFile.OptionsViewDate.Default, AppDelegate.lang));
            materialLabelTextField.StringValue = new NSString(resource.GetResourceFieldText((int)ResourceField.MaterialLabel, resource.ParentFile.OptionsViewDate.Default, AppDelegate.lang));
            availabilityTable.DataSource = new AvailabilityDataSource(resource);

            // Selecting the second type entry enables the material label and restores its stored
            // value. Selecting the first clears and disables it, and the third leaves the field
            // unchanged.
            typeComboBox.SelectionChanged += (sender, e) =>
            {
                if (typeComboBox.SelectedIndex == 1)
                {
                    materialLabelTextField.Enabled = true;
                    materialLabelTextField.StringValue = new NSString(resource.GetResourceFieldText((int)ResourceField.MaterialLabel, resource.ParentFile.OptionsViewDate.Default, AppDelegate.lang));
                }
                if (typeComboBox.SelectedIndex == 0)
                {
                    materialLabelTextField.StringValue = "";
                    materialLabelTextField.Enabled = false;
                }
            };

            // The list order fixes the indexes used below and in the selection handler: 0 work, 1
            // material, 2 cost.
            var types = new List<String>();
            types.Add(AppDelegate.lang.ValueForKey("RESOURCE_WORK"));
            types.Add(AppDelegate.lang.ValueForKey("kFRMResSheet_Material"));
            types.Add(AppDelegate.lang.ValueForKey("RESOURCE_COST"));
            typeComboBox.items = types;
            // Maps the enum's numeric value to a list position: 2 selects index 0, 1 selects index
            // 1 and -1 selects index 2; any other value makes no selection here.
            switch ((int)(resource.Type.ResourceType))
            {
                case 2: typeComboBox.SelectItem(0); break;
                case 1: typeComboBox.SelectItem(1); break;
                case -1: typeComboBox.SelectItem(2); break;
            }
            // Each checkbox is set only when its stored flag exists; otherwise it keeps the nib's
            // state.
            if (resource.Generic != null)
                genericCheck.State = resource.Generic.Bool ? NSCellStateValue.On : NSCellStateValue.Off;
            if (resource.Inactive != null)
                inactiveCheck.State = resource.Inactive.Bool ? NSCellStateValue.On : NSCellStateValue.Off;

            // Every name field writes to the same _currentName, so the field edited last
            // determines the name.
            generalResourceNameTextField.Changed += (sender, e) => _currentName = generalResourceNameTextField.StringValue;
            costResourceNameTextField.Changed += (sender, e) => _currentName = costResourceNameTextField.StringValue;
            notesResourceNameTextField.Changed += (sender, e) => _currentName = notesResourceNameTextField.StringValue;
            customResourceNameTextField.Changed += (sender, e) => _currentName = customResourceNameTextField.StringValue;

            // Switching tabs pushes the shared name into all four name fields, keeping the copies
            // in step.
            this.tabView.DidSelect += (sender, e) =>
            {
                generalResourceNameTextField.StringValue = _currentName;
                costResourceNameTextField.StringValue = _currentName;
                notesResourceNameTextField.StringValue = _currentName;
                customResourceNameTextField.StringValue = _currentName;
            };

            //Cost
            #region Cost
            SetCostGrid();
            costResourceNameTextField.StringValue = new NSString(resource.Name ?? "");
            accrualLabel.StringValue = new NSString(resource.GetResourceFieldText((int)ResourceField.Accrual, resource.ParentFile.OptionsViewDate.Default, AppDelegate.lang));
            #endregion

            //Notes
            #region Notes
            notesResourceNameTextField.StringValue = new NSString(resource.Name ?? "");
            if (resource.Notes != null)
            {
                // Stored notes are RTF; they are shown as plain text here and converted back to
                // RTF in ValidateInsertedData.
                notesTextView.InsertText((NSString)MPPFile.RtfToText(resource.Notes));
            }
            #endregion

            //Custom
            #region Custom
            customResourceNameTextField.StringValue = new NSString(resource.Name ?? "");
            customFieldsTable.DataSource = new CustomFieldsDataSource(resource);
            #endregion

            #region All
            // The calendar is looked up on each click, so one created after setup is still found.
            changeWTimeButton.Activated += (sender, e) =>
            {
                var resourceCalendar = GetResourceCalendar();
                this.MyDocument?.ShowChangeWorkingTimeForCalendar(resourceCalendar, true);
            };

            // Moving first responder to the content view ends any text edit in progress, so the
            // fields hold their final text before they are read. Close runs whether or not
            // anything changed.
            okButton.Activated += (sender, e) =>
            {
                if (IsEditable)
                {
                    Window.MakeFirstResponder(Window.ContentView);
                    ValidateInsertedData();
                    if (refreshNeeded)
                        ResourceWasChanged?.Invoke();
                }
                Close();
            };
            cancelButton.Activated += (sender, e) => Close();

            // The help link id depends on whether the selected tab is the notes tab, compared by
            // label.
            helpBtn.Activated += (sender, e) => MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(tabView.Selected?.Label == notesTabView.Label ? 329 : 137));


            // Any restriction on the document's file forces read-only even when editing was
            // requested. The setter updates buttons and the warning label, and SetMode then
            // applies the resulting _isEditable to the text fields.
            IsEditable = _isEditable && !this.MyDocument.mppFile.RestrictionManager.AreAnyRestriction;

            this.SetMode();
            // Fixed position for the warning label; its own size is kept.
            protectWarningLabel.Frame = new CGRect(new CGPoint(123, 22), protectWarningLabel.Frame.Size);
            #endregion
        }

        /// <summary>
        /// Finds the member's info by exact match of email against the resource's address;
        /// FirstOrDefault yields null when no member matches. The view is then built and set
        /// read-only.
        /// </summary>
        private void SetUpTeamMemberInformationView()
        {
            var teamMembers = UPSHelper.Instance.TeamMembersInfo;
            teamMemberInfoTabView.View.AddSubview(teamMemberInformationViewController.View);
            teamMemberInformationViewController.TeamMemberInfo = teamMembers.FirstOrDefault(m => m.Email == resource.EmailAddress);
            teamMemberInformationViewController.SetUpView(false);
            teamMemberInformationViewController.SetReadOnly();

            // AppKit measures y from the bottom, so this y aligns the view's top edge with the top
            // of the tab. The same frame is recomputed whenever the view reports a height change.
            teamMemberInformationViewController.View.Frame = new CGRect(0, teamMemberInfoTabView.View.Frame.Height - teamMemberInformationViewController.View.Frame.Height,
                                                                        teamMemberInformationViewController.View.Frame.Width, teamMemberInformationViewController.View.Frame.Height);
            teamMemberInformationViewController.HeightWasChanged += () =>
            {
                teamMemberInformationViewController.View.Frame = new CGRect(0, teamMemberInfoTabView.View.Frame.Height - teamMemberInformationViewController.View.Frame.Height,
                                                    teamMemberInformationViewController.View.Frame.Width, teamMemberInformationViewController.View.Frame.Height);
            };
        }

        /// <summary>
        /// Adds the work schedule panel once, dated today, for the resource's email address in
        /// lower case.
        /// </summary>
        private void SetupWorkScheduleCalendarView()
        {
            if (workSchedulePanel != null)
                return;

            workSchedulePanel = new WorkSchedulePanel();
            this.workScheduleCalendarTab.View.AddSubview(workSchedulePanel);
            // Shifted 20 points left and narrowed by 20, with its top aligned to the tab's top in
            // the same way as the team-member view.
            workSchedulePanel.Frame = new CGRect(-20, workScheduleCalendarTab.View.Frame.Height - this.workSchedulePanel.Frame.Height,
                                                 this.workSchedulePanel.Frame.Width - 20, this.workSchedulePanel.Frame.Height);
            this.workSchedulePanel.HideHelpButton();
            this.workSchedulePanel.SetDate(DateTime.Today);
            this.workSchedulePanel.SetTeamMember(resource.EmailAddress.ToLower());
        }

        /// <summary>
        /// Builds the one-row cost grid: header cells, one data row from the resource's rates, and
        /// an edit handler that checks rate cells before storing them. Columns are date, standard
        /// rate, overtime rate and per-use cost, or just standard rate and per-use cost in HPPMode.
        /// </summary>
        void SetCostGrid()
        {
            costGrid.CanEdit = true;
            costGrid.parentFile = resource.ParentFile;
            costGrid.canReorderRowsByDraggingColumn = -1;
            costGrid.canResizeColumns = false;
            costGrid.canReorderColumns = false;
            costGrid.canSelectCells = true;
            costGrid.canSelectMultipleCells = false;
            costGrid.canSelectColumns = false;
            costGrid.canSelectMultipleCells = false;

            // Any NSBannerView inside the cost tab is hidden before the grid is filled.
            HideBannerViews(costTabView.View);

            costGrid.gridContent = new List<List<Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage>>();
            costGrid.headerContent = new List<Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage>();

            var headerWithDate = new Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage();
            headerWithDate.text = AppDelegate.lang.ValueForKey("kResouceInfo_EfectiveDate");

            var headerWithStandardRate = new Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage();
            headerWithStandardRate.text = AppDelegate.lang.ValueForKey("RESOURCE_STANDARD_RATE");

            var headerWithOvertimeRate = new Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage();
            headerWithOvertimeRate.text = AppDelegate.lang.ValueForKey("RESOURCE_OVERTIME_RATE");

            var headerWithCost = new Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage();
            headerWithCost.text = AppDelegate.lang.ValueForKey("kResouceInfo_PerUseCost");

            // Width left for columns after reserving 20 points; a 420-point scroll view leaves
            // 400.
            var scrollViewWidth = costGrid.EnclosingScrollView.Frame.Width - 20;

            // Fixed row and header heights in points.
            costGrid.RowHeight = 26;
            costGrid.headerHeight = 22;

            //Fields size
            if (!AppDelegate.HPPMode)
            {
                // Four equal quarters: 400 points of width gives 100 per column.
                headerWithDate.width = (int)(scrollViewWidth * 25 / 100);
                headerWithStandardRate.width = (int)(scrollViewWidth * 25 / 100);
                headerWithOvertimeRate.width = (int)(scrollViewWidth * 25 / 100);
                headerWithCost.width = (int)(scrollViewWidth * 25 / 100);
            }
            else
            {
                // Two columns at half the width each: 400 points gives 200 per column.
                headerWithStandardRate.width = (int)(scrollViewWidth * 25 / 50);
                headerWithCost.width = (int)(scrollViewWidth * 25 / 50);
            }

            //Add headers
            if (!AppDelegate.HPPMode)
                costGrid.headerContent.Add(headerWithDate);
            // Header order must match the row cells built below and the column indexes used in
            // ValidateInsertedData and editingEnded.
            costGrid.headerContent.Add(headerWithStandardRate);
            if (!AppDelegate.HPPMode)
                costGrid.headerContent.Add(headerWithOvertimeRate);
            costGrid.headerContent.Add(headerWithCost);

            //Setup headers
            costGrid.headerContent.ForEach(header =>
            {
                // Every header shares the same alignment and data type and cannot be edited.
                header.textAlignment = 1;
                header.isEditable = false;
                header.dataType = MPPFieldType.MPPUnits;
            });

            // The single data row; each cell copies its width from the matching header.
            var row = new List<Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage>();
            if (!AppDelegate.HPPMode)
            {
                //Create row's columns
                for (int colInd = 0; colInd < 4; colInd++)
                {
                    var cell = new Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage
                    {
                        textStyle = this._textStyle,
                        dataType = MPPFieldType.STRING,
                        width = costGrid.headerContent[colInd].width
                    };

                    row.Add(cell);

                    cell.text = string.Empty;
                    // Cost resources get empty text in every column. For other resources, standard
                    // rate and per-use cost follow IsEditable, while overtime is read-only.
                    switch (colInd)
                    {
                        case 0:
                            // The effective date column is always blank and read-only.
                            cell.text = "";
                            cell.isEditable = false;
                            break;
                        case 1:
                            if (resource.IsCost())
                                break;
                            cell.text = resource.StandardRate.ToString(AppDelegate.lang);
                            // IsEditable still holds the constructor's value at this point,
                            // because the restriction check runs later in AwakeFromNib.
                            cell.isEditable = this.IsEditable;
                            break;
                        case 2:
                            if (resource.IsCost())
                                break;
                            cell.text = resource.OvertimeRate.ToString(AppDelegate.lang);
                            cell.isEditable = false;
                            break;
                        case 3:
                            if (!resource.IsCost())
                            {
                                // The per-use cost is formatted without the language argument used
                                // for the two rates.
                                cell.text = resource.CostPerUse.ToString();
                                cell.isEditable = this.IsEditable;
                            }
                            break;
                    }
                }
            }
            else //In HPP we dont have "Overtime rate" and "Effective date"
            {
                // Same rules with two columns; each cell doubles its header width, so a 200-point
                // header gives a 400-point cell.
                for (int colInd = 0; colInd < 2; colInd++)
                {
                    var cell = new Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage
                    {
                        textStyle = this._textStyle,
                        dataType = MPPFieldType.STRING,
                        width = costGrid.headerContent[colInd].width * 2
                    };

                    row.Add(cell);

                    cell.text = string.Empty;
                    switch (colInd)
                    {
                        case 0:
                            if (resource.IsCost())
                                break;
                            cell.text = resource.StandardRate.ToString(AppDelegate.lang);
                            cell.isEditable = this.IsEditable;
                            break;
                        case 1:
                            if (!resource.IsCost())
                            {
                                cell.text = resource.CostPerUse.ToString();
                                cell.isEditable = this.IsEditable;
                            }
                            break;
                    }
                }
            }
            // Receives row, column and new text after a cell edit. Standard rate and per-use cost
            // are checked against the file's field rules, and a rejected value shows a message and
            // is not stored; other columns are stored without a check.
            costGrid.editingEnded = (currentRow, column, newValue) =>
            {
                // The column indexes match the header order: 1 and 3 without HPPMode, 0 and 1 with
                // it.
                if (column == (AppDelegate.HPPMode ? 0 : 1)) //Editing standard rate
                {
                    //Check we dont clear value from cell but program throw exeption without this 
                    if (newValue == "")
                        return;
                    //Check value to valid
                    if (!this.IsStandardRateCellValueValid(newValue))
                    {
                        ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKeyNewLine("kWorkingTimes_InvalidValue"), NSAlertStyle.Informational);
                        return;
                    }
                }
                else if (column == (AppDelegate.HPPMode ? 1 : 3)) //Editing CostPerUse rate
                {
                    // As with the standard rate, an empty entry returns before storing, so the
                    // grid keeps its previous value.
                    if (newValue == "")
                        return;
                    if (!this.IsCostPerUseCellValueValid(newValue))
                    {
                        ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKeyNewLine("kWorkingTimes_InvalidValue"), NSAlertStyle.Informational);
                        return;
                    }
                }

                // Stores the accepted text with the shared style and redraws; the resource itself
                // changes only later, through ValidateInsertedData.
                costGrid.SetValueForCell(currentRow, column, newValue, _textStyle);
                costGrid.ReloadData();
            };

            //Add row
            costGrid.gridContent.Add(row);
            // Renders the headers and the single row added just before.
            costGrid.Populate();
        }

        /// <summary>
        /// Asks the file's field rules whether the text is a valid standard rate; any exception
        /// counts as invalid, so the edit handler shows its message instead of failing.
        /// </summary>
        bool IsStandardRateCellValueValid(string value)
        {
            try
            {
                return MPPField.CheckValue(resource.ParentFile, ClassType.Resource, (int)ResourceField.StandardRate, value);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same check as above, for the per-use cost field.
        /// </summary>
        bool IsCostPerUseCellValueValid(string value)
        {
            try
            {
                return MPPField.CheckValue(resource.ParentFile, ClassType.Resource, (int)ResourceField.CostPerUse, value);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Walks the whole view tree depth first and hides each view whose Objective-C class name
        /// is NSBannerView; hidden views are still searched.
        /// </summary>
        internal static void HideBannerViews(NSView view)
        {
            foreach (NSView subview in view.Subviews)
            {
                if (subview.Class.Name.Equals("NSBannerView"))
                    subview.Hidden = true;
                HideBannerViews(subview);
            }
        }
        #endregion ViewDidLoad and other shitty stuff
        #region DataSources
        /// <summary>
        /// Serves a single row with available-from, available-to and an empty units column,
        /// matching columns by their position in the table.
        /// </summary>
        public class AvailabilityDataSource : NSTableViewDataSource
        {

            Resource resource;
            public AvailabilityDataSource(Resource resource)
            {
                this.resource = resource;

            }
            public override nint GetRowCount(NSTableView tableView)
            {
                return 1;
            }
            public override NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row)
            {
                switch (Array.IndexOf(tableView.TableColumns(), tableColumn))
                {
                    case 0:
                        // A missing date is replaced on the resource itself by DateTime.MinValue,
                        // which is then displayed as NA.
                        if (resource.AvailableFrom == null)
                        {
                            resource.AvailableFrom = new MPPDate(resource.ParentFile, DateTime.MinValue);
                        }
                        if (resource.AvailableFrom.Date == DateTime.MinValue)
                            return new NSString("NA");
                        return new NSString(resource.GetResourceFieldText((int)ResourceField.AvailableFrom, resource.ParentFile.OptionsViewDate.Default, AppDelegate.lang));
                    case 1:
                        if (resource.AvailableTo == null)
                        {
                            resource.AvailableTo = new MPPDate(resource.ParentFile, DateTime.MinValue);
                        }
                        if (resource.AvailableTo.Date == DateTime.MinValue)
                            return new NSString("NA");
                        return new NSString(resource.GetResourceFieldText((int)ResourceField.AvailableTo, resource.ParentFile.OptionsViewDate.Default, AppDelegate.lang));
                    case 2:
                        // The units column is left blank.
                        return new NSString();
                    default:
                        return new NSString();
                }
            }
        }
        /// <summary>
        /// At construction, collects the file's resource columns that have a custom definition and
        /// whose ID differs from their UID. Rows index into that fixed list, so later changes to
        /// the file's columns do not show here.
        /// </summary>
        public class CustomFieldsDataSource : NSTableViewDataSource
        {

            Resource resource;

            List<ColumnTitle> customFields;
            public CustomFieldsDataSource(Resource resource)
            {
                this.resource = resource;
                customFields = new List<ColumnTitle>();
                foreach (var col in resource.ParentFile.ColumnsResourceTitle)
                {
                    if (col.HasCustom && col.ID != col.UID)
                    {
                        customFields.Add(col);
                    }
                }

            }
            public override nint GetRowCount(NSTableView tableView)
            {
                return customFields.Count;
            }
            public override NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row)
            {
                switch (Array.IndexOf(tableView.TableColumns(), tableColumn))
                {
                    case 0:
                        // Column 0 shows the field's display name, and column 1 shows the
                        // resource's formatted value for that field ID.
                        return new NSString(customFields[(int)row].DisplayName);
                    case 1:
                        return new NSString(resource.GetResourceFieldText(customFields[(int)row].ID, resource.ParentFile.OptionsViewDate.Default, AppDelegate.lang));
                    default:
                        return new NSString();
                }
            }
        }
        #endregion


        #region Show and other media things
        /// <summary>
        /// Gives focus to the content view so no field starts in edit mode, then records that the
        /// dialog opened, under its class name.
        /// </summary>
        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            Window.MakeFirstResponder(Window.ContentView);

            Tracking.Track_DialogOpened(this.GetType().Name);
        }
        /// <summary>
        /// Modal session handle shared between the begin and end calls in showDialog.
        /// </summary>
        nint session;
        /// <summary>
        /// Loop flag for showDialog; WindowWillClose clears it.
        /// </summary>
        bool running;

        /// <summary>
        /// Runs the window in a modal session and returns only after it closes. Each pass lets the
        /// session process events, then waits on the run loop for the next input. The loop stops
        /// when running is cleared or the session returns anything other than Continues, and the
        /// session is ended either way.
        /// </summary>
        public void showDialog()
        {
            running = true;
            session = NSApplication.SharedApplication.BeginModalSession(Window);
            nint result = (nint)(long)NSRunResponse.Continues;
            while (running && result == (nint)(long)NSRunResponse.Continues)
            {
                result = NSApplication.SharedApplication.RunModalSession(session);
                NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
            }
            NSApplication.SharedApplication.EndModalSession(session);
        }

        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            // Stops showDialog's loop at its next check, after which the modal session is ended.
            running = false;
        }
        #endregion

        #region Outlets
        /// <summary>
        /// Outlets are connected by name from the nib and are null until it loads, so only code run
        /// from AwakeFromNib onward may use them.
        /// </summary>
        [Outlet]
        NSTextField accrualLabel { get; set; }

        [Outlet]
        NSScrollView availabilityScollView { get; set; }

        [Outlet]
        NSTableView availabilityTable { get; set; }

        [Outlet]
        NSTextField bookingTypeLabel { get; set; }

        [Outlet]
        NSTextField bookingTypeTextLabel { get; set; }

        [Outlet]
        NSButton budgetCheck { get; set; }

        [Outlet]
        NSButton cancelButton { get; set; }

        [Outlet]
        NSButton changeWTimeButton { get; set; }

        [Outlet]
        NSTextField codeTextField { get; set; }

        [Outlet]
        NSTextField codeTextLabel { get; set; }

        [Outlet]
        NSTextField costAccrualLabel { get; set; }

        /// <summary>
        /// Custom grid holding the single cost-rate row; SetCostGrid configures it completely.
        /// </summary>
        [Outlet]
        EditableGrid costGrid { get; set; }

        [Outlet]
        NSTextField costRateTableLabel { get; set; }

        [Outlet]
        NSTextField costResourceNameTextField { get; set; }

        [Outlet]
        NSTabViewItem costTabView { get; set; }

        [Outlet]
        NSTextField customFieldsLabel { get; set; }

        [Outlet]
        NSTableView customFieldsTable { get; set; }

        [Outlet]
        NSTextField customResourceNameTextField { get; set; }

        [Outlet]
        NSTabViewItem customTabView { get; set; }

        [Outlet]
        NSTextField defaultAssignmentOwnerLabel { get; set; }

        [Outlet]
        NSTextField defaultAssignmentTextLabel { get; set; }

        [Outlet]
        NSTextField emailTextField { get; set; }

        [Outlet]
        NSTextField emailTextLabel { get; set; }

        [Outlet]
        NSTextField generalResourceNameTextField { get; set; }

        [Outlet]
        NSTabViewItem generalTabView { get; set; }

        [Outlet]
        NSButton genericCheck { get; set; }

        [Outlet]
        NSTextField groupTextField { get; set; }

        [Outlet]
        NSTextField groupTextLabel { get; set; }

        [Outlet]
        NSButton helpBtn { get; set; }

        [Outlet]
        NSButton inactiveCheck { get; set; }

        [Outlet]
        NSTextField initialsTextField { get; set; }

        [Outlet]
        NSTextField initialsTextLabel { get; set; }

        [Outlet]
        NSTextField materialLabelTextField { get; set; }

        [Outlet]
        NSTextField materialTextLabel { get; set; }

        [Outlet]
        NSTextField notesResourceNameTextField { get; set; }

        [Outlet]
        NSTabViewItem notesTabView { get; set; }

        [Outlet]
        NSTextField notesTextLabel { get; set; }

        /// <summary>
        /// Shows notes as plain text; its Editable flag is set both by IsEditable and by SetMode.
        /// </summary>
        [Outlet]
        NSTextView notesTextView { get; set; }

        [Outlet]
        NSButton okButton { get; set; }

        /// <summary>
        /// Visible only when the document's file has restrictions; AwakeFromNib repositions it at
        /// the end of setup.
        /// </summary>
        [Outlet]
        NSTextField protectWarningLabel { get; set; }

        [Outlet]
        NSTextField resourceAvailabilityTextLabel { get; set; }

        [Outlet]
        NSTextField resourceNameCostLabel { get; set; }

        [Outlet]
        NSTextField resourceNameCustomLabel { get; set; }

        [Outlet]
        NSTextField resourceNameGeneralLabel { get; set; }

        [Outlet]
        NSTextField resourceNameNotesLabel { get; set; }

        /// <summary>
        /// Its DidSelect event keeps the four name fields in step.
        /// </summary>
        [Outlet]
        NSTabView tabView { get; set; }

        [Outlet]
        NSTabViewItem teamMemberInfoTabView { get; set; }

        /// <summary>
        /// Holds the three type entries; its selection enables or clears the material label field.
        /// </summary>
        [Outlet]
        StrictComboBox typeComboBox { get; set; }

        [Outlet]
        NSTextField typeTextLabel { get; set; }

        [Outlet]
        NSTextField windowsAccountLabel { get; set; }

        [Outlet]
        NSTextField windowsAccountTextLabel { get; set; }

        /// <summary>
        /// Removed from the tab view for resources that are not team members.
        /// </summary>
        [Outlet]
        NSTabViewItem workScheduleCalendarTab { get; set; }

        /// <summary>
        /// Disposes every outlet and sets it to null; each null check makes a repeated call do
        /// nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (accrualLabel != null)
            {
                accrualLabel.Dispose();
                accrualLabel = null;
            }

            if (availabilityScollView != null)
            {
                availabilityScollView.Dispose();
                availabilityScollView = null;
            }

            if (availabilityTable != null)
            {
                availabilityTable.Dispose();
                availabilityTable = null;
            }

            if (bookingTypeLabel != null)
            {
                bookingTypeLabel.Dispose();
                bookingTypeLabel = null;
            }

            if (bookingTypeTextLabel != null)
            {
                bookingTypeTextLabel.Dispose();
                bookingTypeTextLabel = null;
            }

            if (budgetCheck != null)
            {
                budgetCheck.Dispose();
                budgetCheck = null;
            }

            if (cancelButton != null)
            {
                cancelButton.Dispose();
                cancelButton = null;
            }

            if (changeWTimeButton != null)
            {
                changeWTimeButton.Dispose();
                changeWTimeButton = null;
            }

            if (codeTextField != null)
            {
                codeTextField.Dispose();
                codeTextField = null;
            }

            if (codeTextLabel != null)
            {
                codeTextLabel.Dispose();
                codeTextLabel = null;
            }

            if (costAccrualLabel != null)
            {
                costAccrualLabel.Dispose();
                costAccrualLabel = null;
            }

            if (costGrid != null)
            {
                costGrid.Dispose();
                costGrid = null;
            }

            if (costRateTableLabel != null)
            {
                costRateTableLabel.Dispose();
                costRateTableLabel = null;
            }

            if (costResourceNameTextField != null)
            {
                costResourceNameTextField.Dispose();
                costResourceNameTextField = null;
            }

            if (costTabView != null)
            {
                costTabView.Dispose();
                costTabView = null;
            }

            if (customFieldsLabel != null)
            {
                customFieldsLabel.Dispose();
                customFieldsLabel = null;
            }

            if (customFieldsTable != null)
            {
                customFieldsTable.Dispose();
                customFieldsTable = null;
            }

            if (customResourceNameTextField != null)
            {
                customResourceNameTextField.Dispose();
                customResourceNameTextField = null;
            }

            if (customTabView != null)
            {
                customTabView.Dispose();
                customTabView = null;
            }

            if (protectWarningLabel != null)
            {
                protectWarningLabel.Dispose();
                protectWarningLabel = null;
            }

            if (defaultAssignmentOwnerLabel != null)
            {
                defaultAssignmentOwnerLabel.Dispose();
                defaultAssignmentOwnerLabel = null;
            }

            if (defaultAssignmentTextLabel != null)
            {
                defaultAssignmentTextLabel.Dispose();
                defaultAssignmentTextLabel = null;
            }

            if (emailTextField != null)
            {
                emailTextField.Dispose();
                emailTextField = null;
            }

            if (emailTextLabel != null)
            {
                emailTextLabel.Dispose();
                emailTextLabel = null;
            }

            if (generalResourceNameTextField != null)
            {
                generalResourceNameTextField.Dispose();
                generalResourceNameTextField = null;
            }

            if (generalTabView != null)
            {
                generalTabView.Dispose();
                generalTabView = null;
            }

            if (genericCheck != null)
            {
                genericCheck.Dispose();
                genericCheck = null;
            }

            if (groupTextField != null)
            {
                groupTextField.Dispose();
                groupTextField = null;
            }

            if (groupTextLabel != null)
            {
                groupTextLabel.Dispose();
                groupTextLabel = null;
            }

            if (helpBtn != null)
            {
                helpBtn.Dispose();
                helpBtn = null;
            }

            if (inactiveCheck != null)
            {
                inactiveCheck.Dispose();
                inactiveCheck = null;
            }

            if (initialsTextField != null)
            {
                initialsTextField.Dispose();
                initialsTextField = null;
            }

            if (initialsTextLabel != null)
            {
                initialsTextLabel.Dispose();
                initialsTextLabel = null;
            }

            if (materialLabelTextField != null)
            {
                materialLabelTextField.Dispose();
                materialLabelTextField = null;
            }

            if (materialTextLabel != null)
            {
                materialTextLabel.Dispose();
                materialTextLabel = null;
            }

            if (notesResourceNameTextField != null)
            {
                notesResourceNameTextField.Dispose();
                notesResourceNameTextField = null;
            }

            if (notesTabView != null)
            {
                notesTabView.Dispose();
                notesTabView = null;
            }

            if (notesTextLabel != null)
            {
                notesTextLabel.Dispose();
                notesTextLabel = null;
            }

            if (notesTextView != null)
            {
                notesTextView.Dispose();
                notesTextView = null;
            }

            if (okButton != null)
            {
                okButton.Dispose();
                okButton = null;
            }

            if (resourceAvailabilityTextLabel != null)
            {
                resourceAvailabilityTextLabel.Dispose();
                resourceAvailabilityTextLabel = null;
            }

            if (resourceNameCostLabel != null)
            {
                resourceNameCostLabel.Dispose();
                resourceNameCostLabel = null;
            }

            if (resourceNameCustomLabel != null)
            {
                resourceNameCustomLabel.Dispose();
                resourceNameCustomLabel = null;
            }

            if (resourceNameGeneralLabel != null)
            {
                resourceNameGeneralLabel.Dispose();
                resourceNameGeneralLabel = null;
            }

            if (resourceNameNotesLabel != null)
            {
                resourceNameNotesLabel.Dispose();
                resourceNameNotesLabel = null;
            }

            if (tabView != null)
            {
                tabView.Dispose();
                tabView = null;
            }

            if (teamMemberInfoTabView != null)
            {
                teamMemberInfoTabView.Dispose();
                teamMemberInfoTabView = null;
            }

            if (typeComboBox != null)
            {
                typeComboBox.Dispose();
                typeComboBox = null;
            }

            if (typeTextLabel != null)
            {
                typeTextLabel.Dispose();
                typeTextLabel = null;
            }

            if (windowsAccountLabel != null)
            {
                windowsAccountLabel.Dispose();
                windowsAccountLabel = null;
            }

            if (windowsAccountTextLabel != null)
            {
                windowsAccountTextLabel.Dispose();
                windowsAccountTextLabel = null;
            }

            if (workScheduleCalendarTab != null)
            {
                workScheduleCalendarTab.Dispose();
                workScheduleCalendarTab = null;
            }
        }
        #endregion

    }
}
