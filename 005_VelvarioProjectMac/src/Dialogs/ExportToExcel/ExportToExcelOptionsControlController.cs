/*
 * Drives the "Map Options" step of the Excel export wizard. After the nib loads, it sets localized
 * titles, starts the tasks, resources, assignments and assignment-rows boxes unchecked, and copies
 * each user click straight into the shared ExportToExcelModel. The wizard can ask
 * CanContinueExport whether at least one data type is selected, and call
 * UncheckIncludeAssignmentRows to clear that option.
 */
using Foundation;
using AppKit;
using ObjCRuntime;
using JalveZo;

using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac.Dialogs.ExportToExcel
{
	[Register ("ExportToExcelOptionsControlController")]
	public partial class ExportToExcelOptionsControlController : WizardController
	{
		/// <summary>
		/// Shared with the rest of the wizard. It is set only by the constructor that loads the
		/// nib, and the check-box handlers write into it.
		/// </summary>
		ExportToExcelModel _exportModel;

		public override string ControlTitle { get; set; } = "Map Options";

        #region Constructors

        // Called when created from unmanaged code
        public ExportToExcelOptionsControlController (NativeHandle handle) : base (handle)
		{
            Initialize();
        }
		
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public ExportToExcelOptionsControlController (NSCoder coder) : base (coder)
		{
            Initialize();
        }

		// Call to load from the XIB/NIB file
		public ExportToExcelOptionsControlController (ExportToExcelModel exportModel) : base ("ExportToExcelOptionsControl", NSBundle.MainBundle)
		{
			_exportModel = exportModel;
			Initialize();
		}

		private void Initialize()
		{

		}

		#endregion

		#region Loading methods

		/// <summary>
		/// Titles are set before the controls are initialized. Both steps need the nib outlets,
		/// which are connected only from this point.
		/// </summary>
		public override void AwakeFromNib ()
		{
            base.AwakeFromNib();

            SetLanguage();
			InitializeUIControls();
		}

		/// <summary>
		/// States set from code do not raise Activated, so these resets are not copied into the
		/// model. includeHeadersCheckBox keeps whatever state the nib gave it.
		/// </summary>
		void InitializeUIControls()
		{
			this.tasksCheckBox.State = NSCellStateValue.Off;
			this.resourcesCheckBox.State = NSCellStateValue.Off;
			this.assignmentsCheckBox.State = NSCellStateValue.Off;
			this.includeAssignmentRowsCheckBox.State = NSCellStateValue.Off;

			this.tasksCheckBox.Activated += (s, e) =>
			{
				// Each handler writes exactly one model flag from the box's state after the click.
				_exportModel.ShouldExportTasks =  this.tasksCheckBox.State == NSCellStateValue.On;
			};

			this.assignmentsCheckBox.Activated += (s, e) =>
			{
				_exportModel.ShouldExportAssignments =  this.assignmentsCheckBox.State == NSCellStateValue.On;
			};

			this.resourcesCheckBox.Activated += (s, e) =>
			{
				_exportModel.ShouldExportResources =  this.resourcesCheckBox.State == NSCellStateValue.On;
			};

			this.includeHeadersCheckBox.Activated += (s, e) =>
			{
				_exportModel.ShouldExportIncludeHeaders =  this.includeHeadersCheckBox.State == NSCellStateValue.On;
			};

			this.includeAssignmentRowsCheckBox.Activated += (s, e) =>
			{
				_exportModel.ShouldExportIncludeAssignmentRows =  this.includeAssignmentRowsCheckBox.State == NSCellStateValue.On;
			};
		}
		
		void SetLanguage()
		{
			this.tasksCheckBox.Title = AppDelegate.lang.ValueForKey("kFRMPageSetup_Tasks");
			this.resourcesCheckBox.Title = AppDelegate.lang.ValueForKey("kFRMPageSetup_Resources");
			this.assignmentsCheckBox.Title = AppDelegate.lang.ValueForKey("kExportExcel_Assignments");
			this.includeHeadersCheckBox.Title = AppDelegate.lang.ValueForKey("kExportExcel_IncludeHeaders");
			this.includeAssignmentRowsCheckBox.Title = AppDelegate.lang.ValueForKey("kExportExcel_IncludeAssignmentRows");
			this.selectTypesLabel.StringValue = AppDelegate.lang.ValueForKey("kExportExcel_TypesOfData");
			this.selectTypesDescriptionLabel.StringValue = AppDelegate.lang.ValueForKey("kExportExcel_TypesOfDataDetails");
			this.microsoftExcelOptionsLabel.StringValue = AppDelegate.lang.ValueForKey("kExportExcel_MicrosoftExcelOptions");

        }
		#endregion

		#region Public methods

		/// <summary>
		/// True when at least one of tasks, resources or assignments is checked. For example, when
		/// only the headers box is on it returns false, because the two formatting options do not
		/// count.
		/// </summary>
		public bool CanContinueExport()
		{
			return (this.tasksCheckBox.State == NSCellStateValue.On || 
					this.resourcesCheckBox.State == NSCellStateValue.On ||
					this.assignmentsCheckBox.State == NSCellStateValue.On);
		}

		/// <summary>
		/// Clears only the box. The model's ShouldExportIncludeAssignmentRows flag is not changed
		/// here.
		/// </summary>
		public void UncheckIncludeAssignmentRows()
		{
			this.includeAssignmentRowsCheckBox.State = NSCellStateValue.Off;
		}
        #endregion

        /// <summary>
        /// Hides the base View with a typed version that casts the loaded view to
        /// ExportToExcelOptionsControl.
        /// </summary>
        public new ExportToExcelOptionsControl View
        {
            get { return (ExportToExcelOptionsControl)base.View; }
        }
    }
}
