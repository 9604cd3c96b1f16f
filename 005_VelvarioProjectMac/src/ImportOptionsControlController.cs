/*
 * Runs the import options page of a wizard for an Excel or CSV import, binding its checkboxes and
 * radio buttons to the import helper's Model and showing a header-only preview of the file's
 * columns. The helper must be set through the two-argument constructor or the ImportHelper
 * property before AwakeFromNib runs, because AwakeFromNib reads the helper's CSV flag to decide
 * whether to build delimiter and encoding controls in code and shift the layout to fit them.
 * Checkbox and radio button changes write straight into the Model. Delimiter and encoding changes
 * reload the data, redraw the preview and raise callbacks, and data-type changes update Valid.
 */
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using AppKit;
using static Velvario.CommonAppLogic.GridViewModelPackage;
using ValdeTra.src.support.Tracking;
using VelvaRa;

namespace Velvario.ProjectMac
{
    [Register("ImportOptionsControlController")]
    public class ImportOptionsControlController : WizardController
    {
        /// <summary>
        /// Shared import state: its Model holds every option this page edits, and its CSV settings
        /// and data set are changed by the delimiter and encoding boxes.
        /// </summary>
        private VelvaRa.ImportFromExcelCsv _importHelper;
        /// <summary>
        /// Copied from the helper's IsCsvFile whenever the helper is assigned; AwakeFromNib,
        /// SetInitialControlsState and SetLanguage branch on it, so it must be correct before the
        /// nib loads.
        /// </summary>
        private bool _isForCSV;
        /// <summary>
        /// Only the two-argument constructor sets this; with the other constructors it stays false
        /// and both project radio buttons are disabled.
        /// </summary>
        private bool _canAppendToProject;

        /// <summary>
        /// Filled by InitTextDelimiterComboBox in the same order as the combo box items, so a
        /// selected index maps directly to an entry here.
        /// </summary>
        private List<CsvDelimiter> _csvDelimitersList;
        /// <summary>
        /// Filled by InitFileOriginComboBox in item order, so the origin box's selected index
        /// indexes this list directly.
        /// </summary>
        private List<CsvEncoding> _csvEncodingsList;

        /// <summary>
        /// These four controls are created in code only for CSV files, so for Excel imports they
        /// stay null and are used only under the CSV flag.
        /// </summary>
        private NSTextField textDelimiterLabel;
        private StrictComboBox textDelimiterComboBox;

        private NSTextField fileOriginLabel;
        private StrictComboBox fileOriginComboBox;

        /// <summary>
        /// Callbacks for the hosting wizard; those raised in this class are invoked with ?. so an
        /// unset callback is simply skipped.
        /// </summary>
        public Action ShouldRefreshNextButton;
        public Action HeaderFlagHasChanged;
        public Action TextDelimiterHasChanged;
        public Action FileEncodingHasChanged;

        public VelvaRa.ImportFromExcelCsv ImportHelper
        {
            get { return _importHelper; }
            // Assigning the helper also refreshes the CSV flag; IsCsvFile is read at once, so a
            // null value throws here.
            set
            {
                _importHelper = value;
                _isForCSV = _importHelper.IsCsvFile;
            }
        }


        public override string ControlTitle { get; set; } = "Import Options";

        public ImportOptionsControlController(ObjCRuntime.NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ImportOptionsControlController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Loads the ImportOptionsControl nib from the main bundle but leaves the helper unset, so
        /// ImportHelper must be assigned before the view loads or AwakeFromNib fails on the Model.
        /// </summary>
        public ImportOptionsControlController() : base("ImportOptionsControl", NSBundle.MainBundle)
        {
            Initialize();
        }

        void Initialize()
        {
        }

        /// <summary>
        /// The order matters. The CSV controls are created first because the combo initialisers and
        /// SetLanguage use them, and the preview grid is configured before SetInitialControlsState
        /// refreshes it.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            if (_isForCSV)
            {
                SetUiForCsvFile();
            }

            SetPreviewPanelProperties();
            SetInitialControlsState();

            if (_isForCSV)
            {
                InitTextDelimiterComboBox();
                InitFileOriginComboBox();
            }

            // Both options follow the same flag, so when appending is not allowed the user can
            // switch to neither the new nor the active project.
            activeProjectRadioButton.Enabled = _canAppendToProject;
            newProjectRadioButton.Enabled = _canAppendToProject;

            SetControlsActions();

            // Runs last so the localised texts replace the fixed English strings set while the CSV
            // controls were built.
            SetLanguage();
        }

        /// <summary>
        /// Passes a null bundle to the base nib loader and sets the helper fields directly, which
        /// has the same effect on the CSV flag as the ImportHelper property.
        /// </summary>
        public ImportOptionsControlController(ImportFromExcelCsv importHelper, bool canAppendData = true) : base("ImportOptionsControl", null)
        {
            _importHelper = importHelper;
            _isForCSV = _importHelper.IsCsvFile;
            _canAppendToProject = canAppendData;
        }


        /// <summary>
        /// Reads every caption from the app's language dictionary. The CSV branch runs after the
        /// Excel captions, so it overwrites the options label and the header checkbox title with
        /// CSV wording and also labels the delimiter and origin fields built in code.
        /// </summary>
        private void SetLanguage() {
            importOptionsLabel.StringValue = AppDelegate.lang.HPVDictionary["kImportExcel_HowToImport"].ToString();
            newProjectRadioButton.Title = AppDelegate.lang.HPVDictionary["kImportExcel_NewProject"].ToString();
			activeProjectRadioButton.Title = AppDelegate.lang.HPVDictionary["kImportExcel_ActiveProject"].ToString();
			weekendIsWorkingCheckBox.Title = AppDelegate.lang.HPVDictionary["kImportExcel_WeekendDaysWorking"].ToString();
			typesOfDataLabel.StringValue = AppDelegate.lang.HPVDictionary["kImportExcel_DataTypeSection"].ToString();
			typesOfDataDescriptionLabel.StringValue = AppDelegate.lang.HPVDictionary["kImportExcel_DataTypeDescription"].ToString();
			tasksCheckBox.Title = AppDelegate.lang.HPVDictionary["kImportExcel_Tasks"].ToString();
			resourcesCheckBox.Title = AppDelegate.lang.HPVDictionary["kImportExcel_Resources"].ToString();
			microsoftExcelOptionsLabel.StringValue = AppDelegate.lang.HPVDictionary["kImportExcel_ExcelOptions"].ToString();
			fileContainsHeaderCheckBox.Title = AppDelegate.lang.HPVDictionary["kImportExcel_ExcelHasHeaderRow"].ToString();
			Title = AppDelegate.lang.HPVDictionary["kImportExcel_ImportSubTitleOptions"].ToString();

			if (_isForCSV)
			{
				tasksRadioButton.Title = AppDelegate.lang.HPVDictionary["kImportExcel_Tasks"].ToString();
				resourcesRadioButton.Title = AppDelegate.lang.HPVDictionary["kImportExcel_Resources"].ToString();
				textDelimiterLabel.StringValue = AppDelegate.lang.HPVDictionary["kImportExcel_CSVDelimiter"].ToString();
				fileOriginLabel.StringValue = AppDelegate.lang.HPVDictionary["kImportExcel_CSVEncoding"].ToString();
				microsoftExcelOptionsLabel.StringValue = AppDelegate.lang.HPVDictionary["kImportExcel_CSVOptions"].ToString();
				fileContainsHeaderCheckBox.Title = AppDelegate.lang.HPVDictionary["kImportExcel_CSVHasHeaderRow"].ToString();
			}
		}

		/// <summary>
		/// Pushes the Model's current values into the controls, mapping true to On and false to
		/// Off. For CSV the task and resource radio buttons mirror the same two Model flags as the
		/// hidden checkboxes.
		/// </summary>
		private void SetInitialControlsState()
        {
            fileContainsHeaderCheckBox.State = _importHelper.Model.HasHeaderRow ? NSCellStateValue.On : NSCellStateValue.Off;
            newProjectRadioButton.State = _importHelper.Model.AsNewProject ? NSCellStateValue.On : NSCellStateValue.Off;
            weekendIsWorkingCheckBox.State = _importHelper.Model.WeekendsAreWorking ? NSCellStateValue.On : NSCellStateValue.Off;
            tasksCheckBox.State = _importHelper.Model.ImportTasks ? NSCellStateValue.On : NSCellStateValue.Off;
            resourcesCheckBox.State = _importHelper.Model.ImportResources ? NSCellStateValue.On : NSCellStateValue.Off;

            if (_isForCSV)
            {
                tasksRadioButton.State = _importHelper.Model.ImportTasks ? NSCellStateValue.On : NSCellStateValue.Off;
                resourcesRadioButton.State = _importHelper.Model.ImportResources ? NSCellStateValue.On : NSCellStateValue.Off;
            }

            RefreshPreviewGrid();
        }

        /// <summary>
        /// Makes the preview display-only: no editing, column resizing or reordering, and no
        /// selection, with a header height of 50.
        /// </summary>
        private void SetPreviewPanelProperties()
        {
            previewGrid.CanEdit = false;
            previewGrid.canReorderRowsByDraggingColumn = -1;

            previewGrid.canResizeColumns = false;
            previewGrid.canReorderColumns = false;

            previewGrid.canSelectCells = false;
            previewGrid.canSelectMultipleCells = false;
            previewGrid.canSelectColumns = false;
            previewGrid.canSelectMultipleCells = false;

            previewGrid.RowHeight = 0;
            previewGrid.headerHeight = 50;

            RefreshPreviewGrid();
        }

        /// <summary>
        /// Rebuilds the preview from scratch. The rows are emptied and one wrapping header cell,
        /// 100 wide, is made for each name that GetHeaderColumnNames(0) returns, so the preview
        /// shows column titles only; for example, three names give three header cells and no data
        /// rows.
        /// </summary>
        private void RefreshPreviewGrid()
        {
            List<string> columnList = _importHelper.GetHeaderColumnNames(0);

            previewGrid.gridContent = new List<List<GridCellViewModelPackage>>();
            previewGrid.headerContent = new List<GridCellViewModelPackage>();
            foreach (var columnName in columnList)
            {
                GridCellViewModelPackage package = new GridCellViewModelPackage
                {
                    text = columnName,
                    wraps = true,
                    textAlignment = 2,
                    width = 100
                };

                previewGrid.headerContent.Add(package);
            }

            previewGrid.Populate();
        }

        #region CSV Only Controls

        /// <summary>
        /// Builds the delimiter controls before the origin controls because the origin row is
        /// placed relative to the delimiter label, which takes the header checkbox's original
        /// position. The checkbox and the preview are then both moved by 60 in Y to make room.
        /// </summary>
        private void SetUiForCsvFile()
        {
            InitTextDelimiterControls();
            InitFileOriginControls();
            InitTaskAndResourceRadioButtons();

            fileContainsHeaderCheckBox.Frame = new CGRect(fileContainsHeaderCheckBox.Frame.X, fileContainsHeaderCheckBox.Frame.Y - 60, fileContainsHeaderCheckBox.Frame.Width, fileContainsHeaderCheckBox.Frame.Height);
            previewScrollView.Frame = new CGRect(previewScrollView.Frame.X, previewScrollView.Frame.Y - 60, previewScrollView.Frame.Width, previewScrollView.Frame.Height);

            // Placeholder text; SetLanguage later replaces it with the localised CSV options
            // caption.
            microsoftExcelOptionsLabel.StringValue = "Text file options";

        }

        private void InitFileOriginControls()
        {
            fileOriginLabel = new NSTextField
            {
                Font = NSFont.SystemFontOfSize(13),
                Editable = false,
                Bordered = false,
                DrawsBackground = false,
                StringValue = "File origin:",
                Alignment = NSTextAlignment.Left
            };

            // Placed 30 lower in Y than the delimiter label. The combo box sits 120 to the right
            // of the label's X, which is the 110 label width plus a 10 gap.
            fileOriginLabel.Frame = new CGRect(textDelimiterLabel.Frame.X, textDelimiterLabel.Frame.Y - 30, 110, 20);
            View.AddSubview(fileOriginLabel);

            fileOriginComboBox = new StrictComboBox { Editable = false };
            fileOriginComboBox.Frame = new CGRect(fileOriginLabel.Frame.X + 110 + 10, fileOriginLabel.Frame.Y, 150, 25);

            // Uses the selected index to pick the encoding, reloads the CSV data with it, rebuilds
            // the preview header and then notifies the host. The reload runs before the refresh,
            // which reads the header names from the helper.
            fileOriginComboBox.SelectionChanged += (sender, e) =>
            {
                _importHelper.CsvCurrentEncoding = _csvEncodingsList[(int)fileOriginComboBox.SelectedIndex].Encoding;
                GetFileStreamData();
                RefreshPreviewGrid();
                FileEncodingHasChanged?.Invoke();
            };

            View.AddSubview(fileOriginComboBox);
        }

        /// <summary>
        /// Must run after InitFileOriginControls has created the combo box. Its items are the
        /// display strings of all encodings in list order, and the first one is selected.
        /// </summary>
        private void InitFileOriginComboBox()
        {
            _csvEncodingsList = CsvEncoding.GetAllEncodingValues();

            List<string> encodingValueList = new List<string>();
            foreach (var encodingValue in _csvEncodingsList)
            {
                encodingValueList.Add(encodingValue.StringValue);
            }

            fileOriginComboBox.items = encodingValueList;
            fileOriginComboBox.SelectItem(0);
        }

        private void InitTextDelimiterControls()
        {
            textDelimiterLabel = new NSTextField
            {
                Font = NSFont.SystemFontOfSize(13),
                Editable = false,
                Bordered = false,
                DrawsBackground = false,
                StringValue = "Text delimiter:",
                Alignment = NSTextAlignment.Left
            };

            // Takes the header checkbox's position as it was before SetUiForCsvFile moves the
            // checkbox by 60.
            textDelimiterLabel.Frame = new CGRect(fileContainsHeaderCheckBox.Frame.X, fileContainsHeaderCheckBox.Frame.Y, 110, 20);
            View.AddSubview(textDelimiterLabel);

            textDelimiterComboBox = new StrictComboBox { Editable = false };
            textDelimiterComboBox.Frame = new CGRect(textDelimiterLabel.Frame.X + 110 + 10, textDelimiterLabel.Frame.Y, 150, 25);

            // Same sequence as the encoding box: set the helper's delimiter from the list entry at
            // the selected index, reload the data, redraw the header, then notify the host.
            textDelimiterComboBox.SelectionChanged += (sender, e) =>
            {
                _importHelper.CsvDelimiterRepresentation = _csvDelimitersList[(int)textDelimiterComboBox.SelectedIndex]
                    .InternalRepresentation;
                GetFileStreamData();
                RefreshPreviewGrid();
                TextDelimiterHasChanged?.Invoke();
            };

            View.AddSubview(textDelimiterComboBox);
        }

        /// <summary>
        /// Reloads the CSV data set from the stream when the helper reports a cloud file, and from
        /// the file otherwise.
        /// </summary>
        private void GetFileStreamData()
        {
            if (_importHelper.OpenFromCloud)
            {
                _importHelper.GetDataSetFromCsvStream();
            }
            else
            {
                _importHelper.GetDataSetFromCsvFile();
            }
        }

        /// <summary>
        /// Items are the display strings of every delimiter in list order, and the first is
        /// selected; this must run after InitTextDelimiterControls has created the box.
        /// </summary>
        private void InitTextDelimiterComboBox()
        {
            _csvDelimitersList = CsvDelimiter.GetAllDelimiterValues();

            List<string> delimitersValueList = new List<string>();
            foreach (var delimiterValue in _csvDelimitersList)
            {
                delimitersValueList.Add(delimiterValue.StringValue);
            }

            textDelimiterComboBox.items = delimitersValueList;
            textDelimiterComboBox.SelectItem(0);
        }

        /// <summary>
        /// For CSV the two data types are offered as radio buttons placed in the hidden checkboxes'
        /// frames, so the layout keeps its shape.
        /// </summary>
        private void InitTaskAndResourceRadioButtons()
        {
            tasksCheckBox.Hidden = true;
            resourcesCheckBox.Hidden = true;
            tasksRadioButton.Hidden = false;
            resourcesRadioButton.Hidden =  false;

            tasksRadioButton.Frame = tasksCheckBox.Frame;
            resourcesRadioButton.Frame = resourcesCheckBox.Frame;
        }

        #endregion

        #region Controls Events

        /// <summary>
        /// Action for the CSV radio buttons. Both Model flags are read back from the buttons, and
        /// Valid becomes true when at least one of them is on.
        /// </summary>
        [Action("dataTypeRadioButtonChanged:")]
        private void dataTypeRadioButtonChanged(NSButton sender)
        {
            _importHelper.Model.ImportTasks = tasksRadioButton.State == NSCellStateValue.On;
            _importHelper.Model.ImportResources = resourcesRadioButton.State == NSCellStateValue.On;

            Valid = IsValidAccordingToDataType();
        }

        /// <summary>
        /// AsNewProject is true only while the new-project button is on; any other state sets it to
        /// false.
        /// </summary>
        [Action("importOptionRadioButtonChanged:")]
        private void importOptionRadioButtonChanged(NSObject sender)
        {
            _importHelper.Model.AsNewProject = newProjectRadioButton.State == NSCellStateValue.On;
        }

        /// <summary>
        /// Wires the checkboxes to the Model. The task and resource boxes also re-evaluate Valid,
        /// and the header checkbox notifies the host before redrawing the preview.
        /// </summary>
        private void SetControlsActions()
        {
            weekendIsWorkingCheckBox.Activated += (sender, e) =>
            {
                _importHelper.Model.WeekendsAreWorking = weekendIsWorkingCheckBox.State == NSCellStateValue.On;
            };

            tasksCheckBox.Activated += (sender, e) =>
            {
                _importHelper.Model.ImportTasks = tasksCheckBox.State == NSCellStateValue.On;
                Valid = IsValidAccordingToDataType();
            };

            resourcesCheckBox.Activated += (sender, e) =>
            {
                _importHelper.Model.ImportResources = resourcesCheckBox.State == NSCellStateValue.On;
                Valid = IsValidAccordingToDataType();
            };

            fileContainsHeaderCheckBox.Activated += (sender, e) =>
            {
                _importHelper.Model.HasHeaderRow = fileContainsHeaderCheckBox.State == NSCellStateValue.On;
                HeaderFlagHasChanged?.Invoke();
                RefreshPreviewGrid();
            };
        }

        /// <summary>
        /// True when tasks, resources or both are chosen. With tasks off and resources on it gives
        /// true; with both off it gives false, and assigning that to Valid raises ValidityChanged
        /// only if the value actually changed.
        /// </summary>
        private bool IsValidAccordingToDataType()
        {
            return _importHelper.Model.ImportTasks || _importHelper.Model.ImportResources;
        }

        #endregion

        /// <summary>
        /// Casts the base view, so it throws InvalidCastException if the loaded view is not an
        /// ImportOptionsControl.
        /// </summary>
        public new ImportOptionsControl View => (ImportOptionsControl)base.View;

        #region Outlets

        [Outlet]
        private NSButton activeProjectRadioButton { get; set; }

        [Outlet]
        private NSButton fileContainsHeaderCheckBox { get; set; }

        [Outlet]
        private NSTextField importOptionsLabel { get; set; }

        [Outlet]
        private NSTextField microsoftExcelOptionsLabel { get; set; }

        [Outlet]
        private NSButton newProjectRadioButton { get; set; }

        [Outlet]
        private EditableGrid previewGrid { get; set; }

        [Outlet]
        private NSScrollView previewScrollView { get; set; }

        [Outlet]
        private NSButton resourcesCheckBox { get; set; }

        [Outlet]
        private NSButton resourcesRadioButton { get; set; }

        [Outlet]
        private NSButton tasksCheckBox { get; set; }

        [Outlet]
        private NSButton tasksRadioButton { get; set; }

        [Outlet]
        private NSTextField typesOfDataDescriptionLabel { get; set; }

        [Outlet]
        private NSTextField typesOfDataLabel { get; set; }

        [Outlet]
        private NSButton weekendIsWorkingCheckBox { get; set; }

        /// <summary>
        /// Disposes each nib outlet that is set and then clears it, so a second call skips outlets
        /// already released.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (previewGrid != null)
            {
                previewGrid.Dispose();
                previewGrid = null;
            }

            if (previewScrollView != null)
            {
                previewScrollView.Dispose();
                previewScrollView = null;
            }

            if (tasksRadioButton != null)
            {
                tasksRadioButton.Dispose();
                tasksRadioButton = null;
            }

            if (resourcesRadioButton != null)
            {
                resourcesRadioButton.Dispose();
                resourcesRadioButton = null;
            }

            if (activeProjectRadioButton != null)
            {
                activeProjectRadioButton.Dispose();
                activeProjectRadioButton = null;
            }

            if (fileContainsHeaderCheckBox != null)
            {
                fileContainsHeaderCheckBox.Dispose();
                fileContainsHeaderCheckBox = null;
            }

            if (importOptionsLabel != null)
            {
                importOptionsLabel.Dispose();
                importOptionsLabel = null;
            }

            if (microsoftExcelOptionsLabel != null)
            {
                microsoftExcelOptionsLabel.Dispose();
                microsoftExcelOptionsLabel = null;
            }

            if (newProjectRadioButton != null)
            {
                newProjectRadioButton.Dispose();
                newProjectRadioButton = null;
            }

            if (resourcesCheckBox != null)
            {
                resourcesCheckBox.Dispose();
                resourcesCheckBox = null;
            }

            if (tasksCheckBox != null)
            {
                tasksCheckBox.Dispose();
                tasksCheckBox = null;
            }

            if (typesOfDataDescriptionLabel != null)
            {
                typesOfDataDescriptionLabel.Dispose();
                typesOfDataDescriptionLabel = null;
            }

            if (typesOfDataLabel != null)
            {
                typesOfDataLabel.Dispose();
                typesOfDataLabel = null;
            }

            if (weekendIsWorkingCheckBox != null)
            {
                weekendIsWorkingCheckBox.Dispose();
                weekendIsWorkingCheckBox = null;
            }
        }

        #endregion
    }
}
