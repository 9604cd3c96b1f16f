/*
 * Runs one page of an export-to-Excel wizard where the user maps project fields of tasks,
 * resources or assignments to Excel column names. AwakeFromNib reads the field names for the
 * chosen mapping type from the MPP file, sets the control labels, configures both grids and fills
 * the filter list. Edits and button actions rewrite mappingGrid.gridContent, a list of two-cell
 * rows (project field, Excel column), and then rebuild previewGrid from it. The preview shows the
 * Excel names and sample values from the first task, resource or assignment.
 * GetColumnNamesFromGrid and the filter combo box write their results into the shared
 * ExportToExcelModel, and the ShouldDisplay methods let the wizard check the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;
using static Velvario.CommonAppLogic.GridViewModelPackage;
using ValdeTra;
using ValdeTra.Mpp;
using JalveZo;
using ObjCRuntime;

namespace Velvario.ProjectMac.Dialogs.ExportToExcel
{
	[Register ("ExportToExcelMappingControlController")]
	public class ExportToExcelMappingControlController : WizardController
	{

		#region Fields

		/// <summary>
		/// Chooses the Tasks, Resources or Assignments behaviour in nearly every method below.
		/// </summary>
		private ExportToExcelMappingType _mappingType;

		private MPPFile _file;

		/// <summary>
		/// Sorted field names offered in the first grid column; GetRow and the first header hold
		/// this same list object, not copies.
		/// </summary>
		private List<string> _columnNames;

		/// <summary>
		/// Filled only in Assignments mode; pairs each assignment field name with its id and type
		/// entry so that lookups by name still work after _columnNames is sorted.
		/// </summary>
		private List<ColumnNameIdAndType> _idAndColumnNameAssignments;

		/// <summary>
		/// Receives the chosen filter and the final column mapping.
		/// </summary>
		private ExportToExcelModel _exportModel;

		/// <summary>
		/// Style for the read-only preview cells; _textStyle below is used for mapping rows and
		/// edited values.
		/// </summary>
		private TextStyle _textStylePreview = new TextStyle ("Arial", 7.9f, 0, 16, 1, false, false, false);

		private TextStyle _textStyle = new TextStyle ("Verdana", 8, 0, 16, 1, false, false, false);
		/// <summary>
		/// Header texts loaded by SetLanguage; they must be set before SetMappingPanelProperties
		/// builds the headers.
		/// </summary>
		private string _gridFirstColumnName;
		private string _gridSecondColumnName;

		#endregion

		#region Properties

		/// <summary>
		/// Read from the text field at call time, so it reflects the user's latest edit.
		/// </summary>
		public string DestinationSheetName => destinationWorkSheetTextField.StringValue;

		/// <summary>
		/// Counts every row, including rows with an empty field cell, so it can exceed the number
		/// of entries GetColumnNamesFromGrid keeps.
		/// </summary>
		public int FieldsCount => mappingGrid.gridContent.Count;

		#endregion

		#region Methods

		// Called when created from unmanaged code
		public ExportToExcelMappingControlController (NativeHandle handle) : base (handle)
		{
			Initialize ();
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public ExportToExcelMappingControlController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		// Call to load from the XIB/NIB file
		public ExportToExcelMappingControlController (MPPFile file, ExportToExcelMappingType mappingType, ExportToExcelModel exportModel) : base ("ExportToExcelMappingControl", NSBundle.MainBundle)
		{
			// Only this constructor sets _file, _mappingType and _exportModel, which AwakeFromNib
			// and the handlers read.
			_file = file;
			_mappingType = mappingType;
			_exportModel = exportModel;
			Initialize ();
		}

		// Shared initialization code
		void Initialize ()
		{
		}

		/// <summary>
		/// The order matters: SetLanguage stores the header names and InitColumnNames builds
		/// _columnNames, and SetMappingPanelProperties needs both. InitializeUIFields disables the
		/// combo box for assignments before PopulateFilterComboBox checks whether it is enabled.
		/// </summary>
		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			SetLanguage ();
			InitColumnNames ();
			InitializeUIFields ();
			SetPreviewGridProperties ();
			SetMappingPanelProperties ();
			PopulateFilterComboBox ();
		}

		/// <summary>
		/// Any type other than Tasks or Resources gets the assignment names.
		/// </summary>
		private void InitColumnNames ()
		{
			if (_mappingType == ExportToExcelMappingType.Tasks) {
				GetTaskColumnNames ();
			} else if (_mappingType == ExportToExcelMappingType.Resources) {
				GetResourceColumnNames ();
			} else {
				GetAssignmentColumnNames ();
			}
		}

		private void GetTaskColumnNames ()
		{
			// Names are sorted alphabetically for the drop-down list.
			_columnNames = _file.ColumnsTask.Values.Select (column => column.Name).ToList ();
			_columnNames.Sort ();
		}

		private void GetResourceColumnNames ()
		{
			_columnNames = _file.ColumnsResource.Values.Select (column => column.Name).ToList ();
			_columnNames.Sort ();
		}

		private void GetAssignmentColumnNames ()
		{
			// Each name is paired with the entry at the same index in Utils.AssignmentColumns
			// before sorting, because sorting would break that index match.
			// Utils.AssignmentColumns must therefore have at least as many entries as there are
			// names.
			_idAndColumnNameAssignments = new List<ColumnNameIdAndType> ();
			_columnNames = Utils.GetAssignmentsColumnNames (_file, Utils.AssignmentColumns);
			int count = 0;
			foreach (var columnName in _columnNames) {
				_idAndColumnNameAssignments.Add (new ColumnNameIdAndType { ColumnName = _columnNames [count], ColumnIdAndType = Utils.AssignmentColumns [count] });
				count++;
			}
			// Sorting happens after pairing, so the pairs keep the unsorted order.
			_columnNames.Sort ();
		}

		private void PopulateFilterComboBox ()
		{
			List<string> filters = new List<string> ();
			// For assignments the box is already disabled, so no filters are loaded. Otherwise
			// only filters of the matching class are listed; for example, resource filters are
			// hidden in Tasks mode.
			if (filterComboBox.Enabled) {
				foreach (Filter projectFilter in _file.Filters) {
					if ((projectFilter.Type == ClassType.Task && _mappingType == ExportToExcelMappingType.Tasks) || (projectFilter.Type == ClassType.Resource && _mappingType == ExportToExcelMappingType.Resources)) {
						filters.Add (projectFilter.Name);
					}
				}
				filterComboBox.items = filters;
				// Preselects the first matching filter in the control.
				filterComboBox.SelectItem (0);
			}
		}

		private void InitializeUIFields ()
		{
			basedOnTableButton.Activated += BasedOnTableButtonActivated;
			clearAllButton.Activated += ClearAllButtonActivated;
			insertRowButton.Activated += InsertRowButtonActivated;
			deleteRowButton.Activated += DeleteRowButtonActivated;
			addAllButton.Activated += AddAllButtonActivated;
			upButton.Activated += MoveUpButtonActivated;
			upButton.Title = "▲";
			downButton.Activated += MoveDownButtonActivated;
			downButton.Title = "▼";
			filterComboBox.SelectionChanged += FilterComboBoxSelectionChanged;

			// Default worksheet name per mapping type. The default case leaves the field empty,
			// which ShouldDisplayEmptyDestinationSheetMessage then reports.
			switch (_mappingType) {
			case ExportToExcelMappingType.Tasks:
				destinationWorkSheetTextField.StringValue = "Task_Table1";
				break;
			case ExportToExcelMappingType.Resources:
				destinationWorkSheetTextField.StringValue = "Resource_Table1";
				break;
			case ExportToExcelMappingType.Assignments:
				destinationWorkSheetTextField.StringValue = "Assignment_Table1";
				break;
			default:
				destinationWorkSheetTextField.StringValue = string.Empty;
				break;
			}

			// Assignments have no table-based mapping and no filters, so those controls are
			// switched off.
			if (_mappingType == ExportToExcelMappingType.Assignments) {
				basedOnTableButton.Enabled = false;
				filterComboBox.Enabled = false;
				exportFilterLabel.Enabled = false;
			}
		}

		private void FilterComboBoxSelectionChanged (object sender, EventArgs e)
		{
			// SelectedIndex indexes the same items list that PopulateFilterComboBox built.
			string filterName = filterComboBox.items [(int)filterComboBox.SelectedIndex];
			// In Assignments mode the model is left unchanged.
			if (_mappingType == ExportToExcelMappingType.Tasks) {
				_exportModel.TaskFilter = GetFilterByName (filterName);
			} else if (_mappingType == ExportToExcelMappingType.Resources) {
				_exportModel.ResourceFilter = GetFilterByName (filterName);
			}
		}

		/// <summary>
		/// The first filter whose name and class both match wins; the result is null when none
		/// matches.
		/// </summary>
		private Filter GetFilterByName (string filterName)
		{
			foreach (Filter projectFilter in _file.Filters) {
				if (projectFilter.Name.Equals (filterName) && ((projectFilter.Type == ClassType.Task && _mappingType == ExportToExcelMappingType.Tasks) || (projectFilter.Type == ClassType.Resource && _mappingType == ExportToExcelMappingType.Resources))) {
					return projectFilter;
				}
			}
			return null;
		}

		private void MoveDownButtonActivated (object sender, EventArgs e)
		{
			// Ends any edit in progress before the rows are swapped.
			mappingGrid.EndEditing ();
			// Uses the first selected cell; with no selection the method does nothing.
			BitMatrix.Coord cell = mappingGrid.selectionMatrix?.GetSelectedCells ()?.FirstOrDefault ();
			if (cell != null) {
				int rowCount = mappingGrid.gridContent.Count;
				int row = cell.row;
				// Example with 3 rows: selecting row 1 swaps rows 1 and 2. Selecting row 2, the
				// last one, first appends an empty row, so the selected row moves to index 3 and
				// the empty row takes index 2. A row at or past the count swaps nothing, but the
				// grid is still refreshed.
				if (row < rowCount) {
					var currentRow = mappingGrid.gridContent [row];
					if (row + 1 < rowCount) {
						mappingGrid.gridContent [row] = mappingGrid.gridContent [row + 1];
						mappingGrid.gridContent [row + 1] = currentRow;
					} else {
						mappingGrid.gridContent.Add (GetRow (string.Empty));
						mappingGrid.gridContent [row] = mappingGrid.gridContent [row + 1];
						mappingGrid.gridContent [row + 1] = currentRow;
					}
				}
				mappingGrid.Populate ();
				RefreshPreviewGrid ();
				// The selection follows the moved row to its new index.
				mappingGrid.SelectCell (row + 1, cell.col);
			}
		}

		private void MoveUpButtonActivated (object sender, EventArgs e)
		{
			mappingGrid.EndEditing ();
			BitMatrix.Coord cell = mappingGrid.selectionMatrix?.GetSelectedCells ()?.FirstOrDefault ();
			if (cell != null) {
				int rowCount = mappingGrid.gridContent.Count;
				int row = cell.row;
				// Here the selection sits on the row just past the content. An empty row is
				// appended and swapped with row - 1. With 3 rows and row 3 selected, row 2 moves
				// to index 3 and the empty row takes index 2.
				if (row == rowCount && row - 1 < rowCount && (row - 1) >= 0) {
					var newRow = GetRow (string.Empty);
					mappingGrid.gridContent.Add (newRow);
					var currentRow = mappingGrid.gridContent [row - 1];
					mappingGrid.gridContent [row - 1] = mappingGrid.gridContent [row];
					mappingGrid.gridContent [row] = currentRow;
				} else if (row < rowCount && row - 1 < rowCount && (row - 1) >= 0) {
					var currentRow = mappingGrid.gridContent [row];
					mappingGrid.gridContent [row] = mappingGrid.gridContent [row - 1];
					mappingGrid.gridContent [row - 1] = currentRow;
				}
				mappingGrid.Populate ();
				RefreshPreviewGrid ();
				mappingGrid.SelectCell (row - 1, cell.col);
			}
		}

		private void AddAllButtonActivated (object sender, EventArgs e)
		{
			// Replaces every current row with one row per known field name, in sorted order.
			RefreshMappingGrid (_columnNames);
		}

		private void DeleteRowButtonActivated (object sender, EventArgs e)
		{
			// Acts only when the selected cell lies inside the content rows.
			BitMatrix.Coord cell = mappingGrid.selectionMatrix?.GetSelectedCells ()?.FirstOrDefault ();
			if (cell != null && cell.row < mappingGrid.gridContent.Count) {
				mappingGrid.gridContent.RemoveAt (cell.row);
				mappingGrid.Populate ();
				RefreshPreviewGrid ();
			}
		}

		private void InsertRowButtonActivated (object sender, EventArgs e)
		{
			BitMatrix.Coord cell = mappingGrid.selectionMatrix?.GetSelectedCells ()?.FirstOrDefault ();
			if (cell != null && cell.row < mappingGrid.gridContent.Count) {
				var newRow = GetRow (string.Empty);
				// The empty row is inserted above the selected row, which moves down by one.
				mappingGrid.gridContent.Insert (cell.row, newRow);
				mappingGrid.Populate ();
				RefreshPreviewGrid ();
			}
		}

		/// <summary>
		/// Builds one two-cell mapping row: a strict drop-down for the project field and an
		/// editable Excel column name derived from it.
		/// </summary>
		private List<GridCellViewModelPackage> GetRow (string columnName)
		{
			List<GridCellViewModelPackage> gridRow = new List<GridCellViewModelPackage> ();
			for (int i = 0; i < 2; i++) {
				GridCellViewModelPackage gridCell = new GridCellViewModelPackage ();
				gridCell.textStyle = _textStyle;
				gridRow.Add (gridCell);
				gridCell.textAlignment = 1;
				switch (i) {
				case 0:
					gridCell.dataType = MPPFieldType.STRING;
					// isListStrict limits the cell to entries of _columnNames.
					gridCell.ItemList = _columnNames;
					gridCell.isListStrict = true;
					gridCell.text = columnName;
					gridCell.isEditable = true;
					gridCell.width = 260;
					break;
				case 1:
					// The Excel name is derived from the field name, so Add All and Based On Table
					// fill both columns at once.
					gridCell.text = Utils.GetColumnNameForExcel (columnName);
					gridCell.isEditable = true;
					break;
				}
			}
			return gridRow;
		}

		private void ClearAllButtonActivated (object sender, EventArgs eventArgs)
		{
			// An empty list leaves the grid with no rows and the preview with no columns.
			RefreshMappingGrid (new List<string> ());
		}

		private void BasedOnTableButtonActivated (object sender, EventArgs e)
		{
			// The second argument is true only in Tasks mode; the button is disabled in
			// Assignments mode.
			ExportBasedOnTableDialog dialog = new ExportBasedOnTableDialog (_file, _mappingType == ExportToExcelMappingType.Tasks);
			dialog.OkWasPressed += selectedTable => {
				if (selectedTable != null) {
					// Every column of the chosen table is cast to Column, and its field type is
					// later mapped back to display names.
					var fieldsTypes = selectedTable.Columns.Select (column => ((Column)column).FieldType).ToList ();
					if (_mappingType == ExportToExcelMappingType.Tasks) {
						RefreshMappingGrid (Utils.GetTasksColumnNames (_file, fieldsTypes));
					} else if (_mappingType == ExportToExcelMappingType.Resources) {
						RefreshMappingGrid (Utils.GetResourcesColumnNames (_file, fieldsTypes));
					}
				}
			};
			dialog.ShowDialog ();
		}

		/// <summary>
		/// Loads localized texts for the labels and buttons, and stores the two mapping-grid header
		/// names for SetMappingPanelProperties.
		/// </summary>
		private void SetLanguage ()
		{
			if (_mappingType == ExportToExcelMappingType.Tasks) {
				mapDataLabel.StringValue = AppDelegate.lang.ValueForKey ("kExportExcel_MapTasksData");
			} else if (_mappingType == ExportToExcelMappingType.Resources) {
				mapDataLabel.StringValue = AppDelegate.lang.ValueForKey ("kExportExcel_MapResourcesData");
			} else {
				mapDataLabel.StringValue = AppDelegate.lang.ValueForKey ("kExportExcel_MapAssignmentsData");
			}
			destinationWorkSheetLabel.StringValue = AppDelegate.lang.ValueForKey ("kExportExcel_DestinationWorksheet");
			exportFilterLabel.StringValue = AppDelegate.lang.ValueForKey ("kExportExcel_ExportFilter");
			verifyLabel.StringValue = AppDelegate.lang.ValueForKey ("kExportExcel_VerifyData");
			deleteRowButton.Title = AppDelegate.lang.ValueForKey ("kImportExcel_DeleteRow");
			addAllButton.Title = AppDelegate.lang.ValueForKey ("kImportExcel_AddAll");
			clearAllButton.Title = AppDelegate.lang.ValueForKey ("kExportExcel_ClearAll");
			insertRowButton.Title = AppDelegate.lang.ValueForKey ("kFRMTable_InsertRow");
			basedOnTableButton.Title = AppDelegate.lang.ValueForKey ("kExportExcel_BasedOnTable");
			previewLabel.StringValue = AppDelegate.lang.ValueForKey ("kImportExcel_PreviewThirdRowName");
			previewFirstRowLabel.StringValue = "From: Project Field";
			previewSecondRowLabel.StringValue = AppDelegate.lang.ValueForKey ("kExportExcel_To");
			previewThridRowLabel.StringValue = AppDelegate.lang.ValueForKey ("kImportExcel_PreviewThirdRowName");
			moveLabel.StringValue = AppDelegate.lang.ValueForKey ("kExportExcel_Move");
			_gridFirstColumnName = AppDelegate.lang.ValueForKey ("kExportExcel_From");
			_gridSecondColumnName = AppDelegate.lang.ValueForKey ("kExportExcel_To");
		}

		public bool ShouldDisplayTooManyFieldsMessage ()
		{
			// True from 256 rows upward; empty rows count as well.
			return mappingGrid.gridContent.Count > 255;
		}

		public bool ShouldDisplayEmptyDestinationSheetMessage ()
		{
			// True for null, "" and whitespace-only names such as "   ".
			return string.IsNullOrEmpty (destinationWorkSheetTextField.StringValue) || string.IsNullOrWhiteSpace (destinationWorkSheetTextField.StringValue);
		}

		public bool ShouldDisplayEmptyGridMessage ()
		{
			return mappingGrid.gridContent.Count == 0;
		}

		private void SetPreviewGridProperties ()
		{
			// The preview is read-only and cannot be selected. With no trailing empty rows, only
			// the two rows built by RefreshPreviewGrid appear.
			previewGrid.CanEdit = false;
			previewGrid.canReorderRowsByDraggingColumn = -1;
			previewGrid.canResizeColumns = false;
			previewGrid.canReorderColumns = false;
			previewGrid.canSelectCells = false;
			previewGrid.canSelectMultipleCells = false;
			previewGrid.canSelectColumns = false;
			previewGrid.canSelectMultipleCells = false;
			previewGrid.trailingEmptyRowsCount = 0;
			previewGrid.RowHeight = 30;
			previewGrid.headerHeight = 30;
		}

		/// <summary>
		/// Adds one read-only, wrapping cell per string, in the list's order.
		/// </summary>
		private void AddRowToPreviewGrid (List<string> rowContent)
		{
			List<GridCellViewModelPackage> gridRow = new List<GridCellViewModelPackage> ();
			for (int i = 0; i < rowContent.Count; i++) {
				GridCellViewModelPackage gridCell = new GridCellViewModelPackage ();
				gridRow.Add (gridCell);
				gridCell.textStyle = _textStylePreview;
				gridCell.textAlignment = 2;
				gridCell.wraps = true;
				gridCell.text = rowContent [i];
				gridCell.isEditable = false;
			}
			previewGrid.gridContent.Add (gridRow);
		}

		/// <summary>
		/// Starts the mapping grid empty with two fixed 265-wide headers. canAppend and canInsert
		/// let the user add rows in the grid itself.
		/// </summary>
		public void SetMappingPanelProperties ()
		{
			mappingGrid.CanEdit = true;
			mappingGrid.canReorderRowsByDraggingColumn = -1;
			mappingGrid.canResizeColumns = false;
			mappingGrid.canReorderColumns = false;
			mappingGrid.canSelectCells = true;
			mappingGrid.canSelectMultipleCells = false;
			mappingGrid.canSelectColumns = false;
			mappingGrid.parentFile = _file;
			mappingGrid.canAppend = true;
			mappingGrid.canInsert = true;
			mappingGrid.RowHeight = 26;
			mappingGrid.headerHeight = 22;

			mappingGrid.gridContent = new List<List<GridCellViewModelPackage>> ();
			mappingGrid.headerContent = new List<GridCellViewModelPackage> ();
			GridCellViewModelPackage firstColumnHeader = new GridCellViewModelPackage {
				text = _gridFirstColumnName,
				width = 265
			};
			GridCellViewModelPackage secondColumnHeader = new GridCellViewModelPackage {
				text = _gridSecondColumnName,
				width = 265
			};
			mappingGrid.headerContent.Add (firstColumnHeader);
			mappingGrid.headerContent.Add (secondColumnHeader);

			// The first header uses the same strict list as the row cells.
			firstColumnHeader.isEditable = true;
			firstColumnHeader.dataType = MPPFieldType.STRING;
			firstColumnHeader.ItemList = _columnNames;
			firstColumnHeader.isListStrict = true;

			secondColumnHeader.isEditable = false;
			secondColumnHeader.dataType = MPPFieldType.STRING;

			mappingGrid.Populate ();

			// An empty value is ignored. When a field in column 0 changes, column 1 is overwritten
			// with the derived Excel name, replacing any custom text; an edit in column 1 keeps
			// the typed text. The preview is then rebuilt.
			mappingGrid.editingEnded = (row, column, newValue) => {
				if (newValue != "") {
					mappingGrid.SetValueForCell (row, column, newValue, _textStyle);
					if (column == 0) {
						mappingGrid.gridContent [row] [1].isEditable = true;
						mappingGrid.gridContent [row] [1].dataType = MPPFieldType.STRING;
						mappingGrid.gridContent [row] [1].text = Utils.GetColumnNameForExcel (newValue);
					}
					mappingGrid.ReloadData ();
					mappingGrid.Populate ();
					RefreshPreviewGrid ();
				}
			};
		}

		/// <summary>
		/// Replaces the content with one row per name, in the given order; for example, ["Cost",
		/// "Name"] gives two rows.
		/// </summary>
		private void RefreshMappingGrid (List<string> columnNames)
		{
			mappingGrid.gridContent = new List<List<GridCellViewModelPackage>> ();
			for (int i = 0; i < columnNames.Count; i++) {
				List<GridCellViewModelPackage> gridRow = GetRow (columnNames [i]);
				mappingGrid.gridContent.Add (gridRow);
			}
			mappingGrid.Populate ();
			RefreshPreviewGrid ();
		}

		/// <summary>
		/// Rebuilds the preview from scratch: one header per named field, then a row of Excel names
		/// and a row of sample values.
		/// </summary>
		private void RefreshPreviewGrid ()
		{
			previewGrid.gridContent = new List<List<GridCellViewModelPackage>> ();
			previewGrid.headerContent = new List<GridCellViewModelPackage> ();
			var projectColumnNames = GetProjectColumnNamesFromGrid ();
			foreach (string projecName in projectColumnNames) {
				GridCellViewModelPackage gridHeaderCell = new GridCellViewModelPackage {
					text = projecName,
					textAlignment = 2,
					wraps = true,
					width = 100
				};
				previewGrid.headerContent.Add (gridHeaderCell);
			}
			var excelColumnNames = GetExcelColumnNamesFromGrid ();
			AddRowToPreviewGrid (excelColumnNames);
			AddRowToPreviewGrid (GetProjectColumnValuesFromGrid ());
			previewGrid.Populate ();
		}

		/// <summary>
		/// Skips rows whose Excel name cell is empty.
		/// </summary>
		private List<string> GetExcelColumnNamesFromGrid ()
		{
			List<string> excelColumnNames = new List<string> ();
			for (int i = 0; i < mappingGrid.gridContent.Count; i++) {
				var projectRow = mappingGrid.gridContent [i];
				if (!string.IsNullOrEmpty (projectRow [1].text)) {
					excelColumnNames.Add (projectRow [1].text);
				}
			}
			return excelColumnNames;
		}

		/// <summary>
		/// Skips rows whose field cell is empty; the result supplies the preview headers.
		/// </summary>
		private List<string> GetProjectColumnNamesFromGrid ()
		{
			List<string> projectColumnNames = new List<string> ();
			for (int i = 0; i < mappingGrid.gridContent.Count; i++) {
				var projectRow = mappingGrid.gridContent [i];
				if (!string.IsNullOrEmpty (projectRow [0].text)) {
					projectColumnNames.Add (projectRow [0].text);
				}
			}
			return projectColumnNames;
		}

		/// <summary>
		/// Each row with a non-empty field name adds exactly one value, so the values line up with
		/// the headers from GetProjectColumnNamesFromGrid.
		/// </summary>
		private List<string> GetProjectColumnValuesFromGrid ()
		{
			List<string> firstProjecRow = new List<string> ();
			// The samples are the first task in AllTasks and the first resource, if any resources
			// exist.
			ValdeTra.Mpp.Task task = (ValdeTra.Mpp.Task)_file.AllTasks [0];
			Resource resource = null;
			if (_file.AllResources.Count > 0) {
				resource = (Resource)_file.AllResources [0];
			}
			ResourceAssignment assignment = null;
			if (_mappingType == ExportToExcelMappingType.Assignments) {
				// For assignments, the sample is the first assignment of the first task that has
				// one.
				ValdeTra.Mpp.Task assignmentTask = (ValdeTra.Mpp.Task)_file.AllTasks.Find (candidateTask => ((ValdeTra.Mpp.Task)candidateTask).ResourceAssignments.Count != 0);
				if (assignmentTask != null) {
					assignment = (ResourceAssignment)assignmentTask.ResourceAssignments [0];
				}
			}

			for (int i = 0; i < mappingGrid.gridContent.Count; i++) {
				var projectRow = mappingGrid.gridContent [i];
				if (!string.IsNullOrEmpty (projectRow [0].text)) {
					string columnName = projectRow [0].text;
					// Resolves the display name to a column id for the current mapping type.
					int? columnId = GetColumnId (columnName);
					if (columnId != null) {
						if (_mappingType == ExportToExcelMappingType.Tasks) {
							firstProjecRow.Add (task.GetTaskFieldText (columnId.Value, 0, _file.Lang));
						} else if (_mappingType == ExportToExcelMappingType.Resources) {
							if (resource != null) {
								firstProjecRow.Add (resource.GetResourceFieldText (columnId.Value, 0, _file.Lang));
							} else {
								firstProjecRow.Add (string.Empty);
							}
						} else {
							if (assignment != null) {
								// Looks up the id and type stored by GetAssignmentColumnNames
								// under this display name.
								var columnData = _idAndColumnNameAssignments.First (column => column.ColumnName.Equals (columnName))?.ColumnIdAndType;
								firstProjecRow.Add (assignment.GetAssignmentFieldText (columnData.ColumnId, assignment, columnData.Type, 0, _file.Lang));
							} else {
								firstProjecRow.Add (string.Empty);
							}
						}
					} else {
						// A name with no id still adds an empty cell, which keeps the columns
						// aligned.
						firstProjecRow.Add (string.Empty);
					}
				}
			}
			return firstProjecRow;
		}

		/// <summary>
		/// Copies the current grid into the export model. It reads the state at call time, so later
		/// edits need another call.
		/// </summary>
		public void GetColumnNamesFromGrid ()
		{
			if (_mappingType == ExportToExcelMappingType.Tasks || _mappingType == ExportToExcelMappingType.Resources) {
				List<ColumnIdAndExcelName> taskColumns = new List<ColumnIdAndExcelName> ();
				for (int i = 0; i < mappingGrid.gridContent.Count; i++) {
					var projectRow = mappingGrid.gridContent [i];
					if (projectRow != null) {
						string projectColumnName = projectRow [0].text;
						string excelColumnName = projectRow [1].text;
						int? columnId = GetColumnId (projectColumnName);
						// Rows with an unknown field or a null Excel name are dropped; an empty
						// Excel name string is kept.
						if (columnId != null && excelColumnName != null) {
							taskColumns.Add (new ColumnIdAndExcelName { ColumnId = columnId.Value, ExcelColumnName = excelColumnName });
						}
					}
				}
				// Tasks and resources share the same entry type, so one list serves both
				// properties.
				if (_mappingType == ExportToExcelMappingType.Tasks) {
					_exportModel.TaskColumns = taskColumns;
				} else if (_mappingType == ExportToExcelMappingType.Resources) {
					_exportModel.ResourceColumns = taskColumns;
				}
			} else {
				// In this list ColumnName holds the Excel name, whereas in
				// _idAndColumnNameAssignments it holds the project field name.
				List<ColumnNameIdAndType> assignmentColumns = new List<ColumnNameIdAndType> ();
				for (int i = 0; i < mappingGrid.gridContent.Count; i++) {
					var projectRow = mappingGrid.gridContent [i];
					if (projectRow != null) {
						string projectColumnName = projectRow [0].text;
						string excelColumnName = projectRow [1].text;
						if (!string.IsNullOrEmpty (projectColumnName) && excelColumnName != null) {
							assignmentColumns.Add (new ColumnNameIdAndType {
								ColumnName = excelColumnName,
								ColumnIdAndType = _idAndColumnNameAssignments.FirstOrDefault (column => column.ColumnName.Equals (projectColumnName))?.ColumnIdAndType
							});
						}
					}
				}
				_exportModel.AssignmentColumns = assignmentColumns;
			}
		}

		/// <summary>
		/// Matches the display name exactly (case-sensitive Equals) against the title column
		/// collections. Returns null for assignments or when no name matches.
		/// </summary>
		private int? GetColumnId (string columnName)
		{
			if (_mappingType == ExportToExcelMappingType.Tasks) {
				return _file.ColumnsTaskTitle.FirstOrDefault (column => column.Name.Equals (columnName))?.ID;
			} else if (_mappingType == ExportToExcelMappingType.Resources) {
				return _file.ColumnsResourceTitle.FirstOrDefault (column => column.Name.Equals (columnName))?.ID;
			} else {
				return null;
			}
		}

		#endregion

		//strongly typed view accessor
		public new ExportToExcelMappingControl View {
			// The cast throws InvalidCastException if the loaded view is of another type.
			get {
				return (ExportToExcelMappingControl)base.View;
			}
		}

		/// <summary>
		/// Key events go to the mapping grid first; whatever it handles is reported as handled, and
		/// everything else returns false.
		/// </summary>
		public override bool PerformKeyDown (NSEvent theEvent)
		{
			if (mappingGrid.PerformKeyDown (theEvent)) {
				return true;
			}
			return false;
		}

		#region Outlets

		/// <summary>
		/// Outlets are connected from the XIB when the view loads.
		/// </summary>
		[Outlet]
		NSButton addAllButton { get; set; }

		[Outlet]
		NSButton basedOnTableButton { get; set; }

		[Outlet]
		NSButton clearAllButton { get; set; }

		[Outlet]
		NSButton deleteRowButton { get; set; }

		[Outlet]
		NSTextField destinationWorkSheetLabel { get; set; }

		[Outlet]
		NSTextField destinationWorkSheetTextField { get; set; }

		[Outlet]
		NSButton downButton { get; set; }

		[Outlet]
		NSTextField exportFilterLabel { get; set; }

		/// <summary>
		/// Its items list is read by index in FilterComboBoxSelectionChanged.
		/// </summary>
		[Outlet]
		StrictComboBox filterComboBox { get; set; }

		[Outlet]
		NSButton insertRowButton { get; set; }

		[Outlet]
		NSTextField mapDataLabel { get; set; }

		/// <summary>
		/// The grid whose rows hold the mapping; previewGrid is always rebuilt from it.
		/// </summary>
		[Outlet]
		EditableGrid mappingGrid { get; set; }

		[Outlet]
		NSTextField moveLabel { get; set; }

		[Outlet]
		NSTextField previewFirstRowLabel { get; set; }

		[Outlet]
		EditableGrid previewGrid { get; set; }

		[Outlet]
		NSTextField previewLabel { get; set; }

		[Outlet]
		NSTextField previewSecondRowLabel { get; set; }

		[Outlet]
		NSTextField previewThridRowLabel { get; set; }

		[Outlet]
		NSButton upButton { get; set; }

		[Outlet]
		NSTextField verifyLabel { get; set; }

		/// <summary>
		/// Disposes each outlet and clears its reference; the null checks make a second call do
		/// nothing.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (mapDataLabel != null) {
				mapDataLabel.Dispose ();
				mapDataLabel = null;
			}

			if (destinationWorkSheetLabel != null) {
				destinationWorkSheetLabel.Dispose ();
				destinationWorkSheetLabel = null;
			}

			if (filterComboBox != null) {
				filterComboBox.Dispose ();
				filterComboBox = null;
			}

			if (verifyLabel != null) {
				verifyLabel.Dispose ();
				verifyLabel = null;
			}

			if (exportFilterLabel != null) {
				exportFilterLabel.Dispose ();
				exportFilterLabel = null;
			}

			if (previewLabel != null) {
				previewLabel.Dispose ();
				previewLabel = null;
			}

			if (destinationWorkSheetTextField != null) {
				destinationWorkSheetTextField.Dispose ();
				destinationWorkSheetTextField = null;
			}

			if (deleteRowButton != null) {
				deleteRowButton.Dispose ();
				deleteRowButton = null;
			}

			if (addAllButton != null) {
				addAllButton.Dispose ();
				addAllButton = null;
			}

			if (clearAllButton != null) {
				clearAllButton.Dispose ();
				clearAllButton = null;
			}

			if (insertRowButton != null) {
				insertRowButton.Dispose ();
				insertRowButton = null;
			}

			if (basedOnTableButton != null) {
				basedOnTableButton.Dispose ();
				basedOnTableButton = null;
			}

			if (moveLabel != null) {
				moveLabel.Dispose ();
				moveLabel = null;
			}

			if (upButton != null) {
				upButton.Dispose ();
				upButton = null;
			}

			if (downButton != null) {
				downButton.Dispose ();
				downButton = null;
			}

			if (previewFirstRowLabel != null) {
				previewFirstRowLabel.Dispose ();
				previewFirstRowLabel = null;
			}

			if (previewSecondRowLabel != null) {
				previewSecondRowLabel.Dispose ();
				previewSecondRowLabel = null;
			}

			if (previewThridRowLabel != null) {
				previewThridRowLabel.Dispose ();
				previewThridRowLabel = null;
			}

			if (previewGrid != null) {
				previewGrid.Dispose ();
				previewGrid = null;
			}

			if (mappingGrid != null) {
				mappingGrid.Dispose ();
				mappingGrid = null;
			}
		}

		#endregion
	}
}
