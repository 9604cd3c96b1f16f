/*
 * Drives the "Data" page of the Excel-export wizard, where the user picks between a project Excel
 * template and the selected data. The nib-loading constructor binds the page to the
 * ExportToExcelDataControl nib and stores the shared ExportToExcelModel. AwakeFromNib then sets
 * localized texts and the default radio selection. Each radio click writes the choice into the
 * model and calls one of two wizard callbacks, so the host can enable Finish or Next.
 */
using System;

using Foundation;
using AppKit;
using ObjCRuntime;
using JalveZo;

namespace Velvario.ProjectMac.Dialogs.ExportToExcel
{
    [Register("ExportToExcelDataControlController")]
    public class ExportToExcelDataControlController : WizardController
    {
        /// <summary>
        /// Title this page reports to the wizard host; it is not localized here, unlike the outlet
        /// texts.
        /// </summary>
        public override string ControlTitle { get; set; } = "Data";
        /// <summary>
        /// Raised when the template option is chosen, since that choice has no further pages.
        /// </summary>
        public Action EnableFinishButton;
        /// <summary>
        /// Raised when the selected-data option is chosen, since that choice continues to a later
        /// page.
        /// </summary>
        public Action EnableNextButton;
        /// <summary>
        /// Only the model constructor sets this, so only that path links clicks to the model.
        /// </summary>
        ExportToExcelModel _exportToExcelModel;

        public ExportToExcelDataControlController(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ExportToExcelDataControlController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public ExportToExcelDataControlController(ExportToExcelModel exportToExcelModel) : base("ExportToExcelDataControl", NSBundle.MainBundle)
        {
            _exportToExcelModel = exportToExcelModel;
            Initialize ();
        }

        void Initialize()
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            // Runs after base.AwakeFromNib, because the outlets it uses are connected only once
            // the nib has loaded.
            SetLanguage();
            InitializeRadioControls();
        }

        void SetLanguage()
        {
            detailsLabel.StringValue = AppDelegate.lang.ValueForKey("kExportExcel_DataFormat");
            projectTemplateRadioButton.Title = AppDelegate.lang.ValueForKey("kExportExcel_ProjectExcelTemplate");
            selectedDataRadioButton.Title = AppDelegate.lang.ValueForKey("kExportExcel_SelectedData");
        }

        void InitializeRadioControls()
        {
            // Selected data is the default; the model flag changes only when the user clicks a
            // radio button.
            projectTemplateRadioButton.State = NSCellStateValue.Off;
            selectedDataRadioButton.State = NSCellStateValue.On;
        }

        public new ExportToExcelDataControl View
        {
            get { return (ExportToExcelDataControl)base.View; }
        }

        [Outlet]
        NSTextField detailsLabel { get; set; }

        [Outlet]
        NSButton projectTemplateRadioButton { get; set; }

        [Outlet]
        NSButton selectedDataRadioButton { get; set; }

        [Action("radioButtonSelectionChanged:")]
        void radioButtonSelectionChanged(NSButton sender)
        {
			// The two buttons are treated as a pair, so only the template button's state is
			// checked; any other state means selected data.
			if (projectTemplateRadioButton.State == NSCellStateValue.On)
			{
	            _exportToExcelModel.ShouldExportBasedOnTemplate = true;
			    EnableFinishButton?.Invoke();
			    return;
			}

            _exportToExcelModel.ShouldExportBasedOnTemplate = false;
            EnableNextButton?.Invoke();
        }

        /// <summary>
        /// Disposes each connected outlet and nulls it, so a second call skips outlets already
        /// released.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (detailsLabel != null)
            {
                detailsLabel.Dispose();
                detailsLabel = null;
            }

            if (projectTemplateRadioButton != null)
            {
                projectTemplateRadioButton.Dispose();
                projectTemplateRadioButton = null;
            }

            if (selectedDataRadioButton != null)
            {
                selectedDataRadioButton.Dispose();
                selectedDataRadioButton = null;
            }
        }
    }
}
