/*
 * Lets the user match each column of a chosen Excel sheet or CSV file to a task or resource field
 * in the project file. It shows a mapping grid and a read-only preview grid. Initialize picks the
 * allowed target fields and the target table. AwakeFromNib then sets captions, the sheet combo
 * box, both grids and the button handlers. RefreshMappingGrid(true) reloads header names and
 * proposed field ids for the selected sheet and copies the ids into the table's Header.FieldTypes.
 * Edits and deletions then change three parallel lists: _headerColumnNames, _mappedColumnIdsList
 * and _corectIndexesForFieldTypes. Each change rebuilds both grids and recomputes Valid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;
using ObjCRuntime;
using VelvaRa;

namespace Velvario.ProjectMac
{
    /// <summary>
    /// Registered under this Objective-C name so the nib can create the controller; it plays one
    /// step of the import wizard through WizardController.
    /// </summary>
    [Register("ImportMappingControlController")]
    public class ImportMappingControlController : WizardController
    {
        private ImportFromExcelCsv _importHelper;
        private ValdeTra.Mpp.MPPFile _mppFile;
        /// <summary>
        /// Keyed by field id; the first name in each list is the one displayed, while
        /// UpdateMappingList accepts any name in the list as a match.
        /// </summary>
        private Dictionary<int, List<string>> _allowedColumnsIdAndNames;
        /// <summary>
        /// One entry per mapping-grid row, in sheet order; rows are removed from here on delete, so
        /// indexes stop matching positions in Header.FieldTypes.
        /// </summary>
        private List<string> _headerColumnNames;
        /// <summary>
        /// Parallel to _headerColumnNames: a field id, -1 for not mapped, or -2, which
        /// GetMappedColumnNames skips.
        /// </summary>
        private List<int> _mappedColumnIdsList;
        private List<string> _sheetNames;
        private bool _isForResources;
        /// <summary>
        /// Task or resource table of the import model whose Header.FieldTypes receives the chosen
        /// field ids.
        /// </summary>
        private Table _currentImportTable;

        private string _mappingGridFirstColumnName;
        private string _mappingGridSecondColumnName;

        public ImportFromExcelCsv ImportHelper { get => _importHelper; set => _importHelper = value; }
        public bool IsForResources { get => _isForResources; set => _isForResources = value; }
        public ValdeTra.Mpp.MPPFile File { get => _mppFile; set => _mppFile = value; }

        private ValdeTra.Mpp.TextStyle _textStyle = new ValdeTra.Mpp.TextStyle("Verdana", 8f, 0, 16, 1, false, false, false);

        /// <summary>
        /// Differs from _textStyle only in its third argument; it is applied to mapping cells still
        /// showing the not-mapped text.
        /// </summary>
        private ValdeTra.Mpp.TextStyle _textStyleRed = new ValdeTra.Mpp.TextStyle("Verdana", 8f, 1, 16, 1, false, false, false);

        private ValdeTra.Mpp.TextStyle _textStylePreview = new ValdeTra.Mpp.TextStyle("Arial", 7.9f, 0, 16, 1, false, false, false);

        /// <summary>
        /// Replaced by localized text in SetLanguage before any grid is built; cell text is
        /// compared with this value, so it must stay equal to the first entry of
        /// GetListOfAllowedColumnNames.
        /// </summary>
        private string _notMappedText = "(not mapped)";

        /// <summary>
        /// Maps each current mapping row to its original slot in Header.FieldTypes, which keeps its
        /// length when rows are deleted. Example: rows 0..3, delete row 1, map becomes [0,2,3,-1],
        /// so the new row 1 writes to FieldTypes[2].
        /// </summary>
        private List<int> _corectIndexesForFieldTypes = new List<int>();

        public override string ControlTitle { get; set; } = "Map Tasks";

        #region Initialization
        public ImportMappingControlController(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ImportMappingControlController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Loads the ImportMappingControl nib from the main bundle; the fields are assigned before
        /// Initialize because it reads all three.
        /// </summary>
        public ImportMappingControlController(ImportFromExcelCsv importHelper, ValdeTra.Mpp.MPPFile file, bool isForResources) : base("ImportMappingControl", Foundation.NSBundle.MainBundle)
        {
            _importHelper = importHelper;
            _mppFile = file;
            _isForResources = isForResources;

            Initialize();
		}

        /// <summary>
        /// Forces the first sheet row to be treated as the header, then chooses allowed fields and
        /// target table from _isForResources; both must be set before any refresh, since
        /// RefreshMappingGrid and UpdateMappingList read them.
        /// </summary>
        private void Initialize()
        {
            _importHelper.Model.HasHeaderRow = true;
            if (_isForResources)
            {
                _allowedColumnsIdAndNames = ImportFromExcelCsvProcess.GetAllowedResourceColumnsIdAndNames(_mppFile);
                _currentImportTable = _importHelper.Model.ResourceTable;
			}
			else
			{
				_allowedColumnsIdAndNames = ImportFromExcelCsvProcess.GetAllowedTaskColumnsIdAndNames(_mppFile);
                _currentImportTable = _importHelper.Model.TaskTable;
			}
        }


        /// <summary>
        /// Order matters: SetLanguage sets _notMappedText and the mapping column captions, and the
        /// combo box gets its sheets and selection, before SetMappingPanelProperties builds the
        /// grid from SelectedIndex and _sheetNames.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            SetLanguage();

            InitSourceWorksheetComboBox();
            SetPreviewGridProperties();
            SetMappingPanelProperties();
            SetButtonsActions();
        }

        private void SetButtonsActions()
        {
            // Stays disabled until the mapping grid reports a selection.
            deleteRowButton.Enabled = false;
            deleteRowButton.Activated += new EventHandler(DeleteRowButtonActivated);
            deleteAllButton.Activated += new EventHandler(DeleteAllButtonActivated);
            addAllButton.Activated += new EventHandler(AddAllButtonActivated);
        }

        #endregion


        #region Preview panel

        /// <summary>
        /// The preview is display only: no editing, selecting, resizing or reordering.
        /// </summary>
        private void SetPreviewGridProperties()
        {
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
        /// Rebuilds the preview with a header of source column names, a row of mapped field names
        /// and the first data row of the selected sheet. Valid becomes false when any row is still
        /// not mapped.
        /// </summary>
        private void RefreshPreviewGrid()
        {
            previewGrid.gridContent = new List<List<Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage>>();

            previewGrid.headerContent = new List<Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage>();
            foreach (var columnName in _headerColumnNames)
            {
                Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage cell = new Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage
                {
                    text = columnName,
                    textAlignment = 2,
                    wraps = true,
                    width = 100,
                };
                previewGrid.headerContent.Add(cell);
            }

            List<string> mappedColumnNames = GetMappedColumnNames();
            // RefreshMappingGrid calls this last, so this assignment is the value of Valid that
            // stands after each refresh.
            Valid = !mappedColumnNames.Contains(_notMappedText);

            AddRowToPreviewGrid(mappedColumnNames);

            // The sheet is looked up by name via the combo box index, read from the current import
            // table's sheet.
            List<string> firstRowFromExcelSheet = _importHelper.GetFirstRowFromSheet(_sheetNames[(int)sourceWorksheetComboBox.SelectedIndex], _currentImportTable);
            
            if (_headerColumnNames.Count == 0)
            {
                // After every row is deleted, the data row is emptied too, so the preview shows no
                // stale values.
                firstRowFromExcelSheet.Clear();
            }
            AddRowToPreviewGrid(firstRowFromExcelSheet);
            
            previewGrid.Populate();
        }

        /// <summary>
        /// Appends one non-editable, wrapped row, one cell per string; an empty list still adds an
        /// empty row.
        /// </summary>
        private void AddRowToPreviewGrid(List<string> rowContent)
        {
            List<Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage> gridRow = new List<Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage>();
            for (int j = 0; j < rowContent.Count; j++)
            {
                Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage cellNextRow = new Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage();
                gridRow.Add(cellNextRow);
                cellNextRow.textStyle = _textStylePreview;
                cellNextRow.textAlignment = 2;
                cellNextRow.wraps = true;
                cellNextRow.text = rowContent[j];
                cellNextRow.isEditable = false;
            }
            previewGrid.gridContent.Add(gridRow);
        }
        #endregion

        /// <summary>
        /// Looks up every caption in the localized dictionary; the CSV case then overrides the
        /// first mapping caption and preview label, and the title depends on tasks versus
        /// resources.
        /// </summary>
        private void SetLanguage()
        {
            _notMappedText = AppDelegate.lang.HPVDictionary["kImportExcel_NotMapped"].ToString();
            sourceWorksheetLabel.StringValue = AppDelegate.lang.HPVDictionary["kImportExcel_SheetName"].ToString();
            verifyLabel.StringValue = AppDelegate.lang.HPVDictionary["kImportExcel_MappingSectionTitle"].ToString();
            _mappingGridFirstColumnName = AppDelegate.lang.HPVDictionary["kImportExcel_MappingFirstColumnNameExcel"].ToString();
            _mappingGridSecondColumnName = AppDelegate.lang.HPVDictionary["kImportExcel_MappingSecondColumnName"].ToString();
            deleteRowButton.Title = AppDelegate.lang.HPVDictionary["kImportExcel_DeleteRow"].ToString();
            addAllButton.Title = AppDelegate.lang.HPVDictionary["kImportExcel_AddAll"].ToString();
            deleteAllButton.Title = AppDelegate.lang.HPVDictionary["kImportExcel_DeleteAll"].ToString();
            previewLabel.StringValue = AppDelegate.lang.HPVDictionary["kImportExcel_Preview"].ToString();
            previewFirstRowLabel.StringValue = "Excel:";
            previewSecondRowLabel.StringValue = "Project Plan:";
            previewThirdRowLabel.StringValue = AppDelegate.lang.HPVDictionary["kImportExcel_PreviewThirdRowName"].ToString();

            if (_importHelper.IsCsvFile)
            {
                _mappingGridFirstColumnName = AppDelegate.lang.HPVDictionary["kImportExcel_MappingFirstColumnNameCSV"].ToString();
                previewFirstRowLabel.StringValue = "CSV:";
            }

            if (_isForResources)
            {
                ControlTitle = AppDelegate.lang.HPVDictionary["kImportExcel_MapResourcesData"].ToString();
                mapDataLabel.StringValue = AppDelegate.lang.HPVDictionary["kImportExcel_MapResourcesData"].ToString();
            }
            else
            {
                ControlTitle = AppDelegate.lang.HPVDictionary["kImportExcel_MapTasksData"].ToString();
                mapDataLabel.StringValue = AppDelegate.lang.HPVDictionary["kImportExcel_MapTasksData"].ToString();
            }
        }

        #region Mapping sections

        /// <summary>
        /// Builds the two-column mapping header, with source names read-only and target names
        /// picked from a non-strict list headed by the not-mapped entry. It loads the sheet data
        /// and wires the grid events that keep the lists and FieldTypes in step.
        /// </summary>
        public void SetMappingPanelProperties()
        {
            mappingGrid.CanEdit = true;
            mappingGrid.canReorderRowsByDraggingColumn = -1;
            mappingGrid.canResizeColumns = false;
            mappingGrid.canReorderColumns = false;
            mappingGrid.canSelectCells = true;
            mappingGrid.canSelectMultipleCells = false;
            mappingGrid.canSelectColumns = false;
            mappingGrid.canSelectMultipleCells = false;
            mappingGrid.trailingEmptyRowsCount = 0;
            mappingGrid.parentFile = _mppFile;
            mappingGrid.RowHeight = 26;
            mappingGrid.headerHeight = 22;

            mappingGrid.gridContent = new List<List<Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage>>();
            mappingGrid.headerContent = new List<Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage>();

            Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage cell1 = new Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage()
            {
                text = _mappingGridFirstColumnName,
                wraps = true,
                textAlignment = 2,
                width = 265
            };

            Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage cell2 = new Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage()
            {
                text = _mappingGridSecondColumnName,
                wraps = true,
                textAlignment = 2,
                width = 265
            };

            mappingGrid.headerContent.Add(cell1);
            mappingGrid.headerContent.Add(cell2);

            cell1.isEditable = false;
            cell1.dataType = ValdeTra.Mpp.MPPFieldType.STRING;

            cell2.isEditable = true;
            cell2.dataType = ValdeTra.Mpp.MPPFieldType.MPPTextList;
            cell2.ItemList = GetListOfAllowedColumnNames();
            cell2.isListStrict = false;

            // true makes the first load read header names and proposed ids from the import helper.
            RefreshMappingGrid(true);

            mappingGrid.selectionChanged += new System.Action(() =>
            {
                // Any selection enables Delete row; nothing here disables it again.
                deleteRowButton.Enabled = true;
            });

            // Rebuilds the grid, then removes the selected row along the same path as the Delete
            // row button, and finally clears the selection.
            mappingGrid.selectionDeleted = new System.Action(() =>
            {
                RefreshMappingGrid(false);
                DeleteRowButtonActivated(null, null);
                mappingGrid.DeselectAll();
            });

            mappingGrid.editingEnded = new System.Action<int, int, string>((row, column, newValue) =>
            {
                // An empty result is ignored, so the row keeps its previous mapping; otherwise the
                // grid is rebuilt without reloading, keeping earlier deletions.
                if (newValue != "")
                {
                    UpdateMappingList(newValue, row);
                    RefreshMappingGrid(false);
                }
            });
        }

        /// <summary>
        /// With true, header names and proposed ids are read again for the selected sheet, and the
        /// index map is reset to identity. FieldTypes is then overwritten, which discards earlier
        /// edits and deletions. With false, the grid is rebuilt from the current lists only. Each
        /// row shows the source name and the mapped field name, or the not-mapped text in red.
        /// </summary>
        private void RefreshMappingGrid(bool shouldRefreshHeaderList)
        {
            Valid = true;
            if (shouldRefreshHeaderList)
            {
                _headerColumnNames = _importHelper.GetHeaderColumnNames((int)sourceWorksheetComboBox.SelectedIndex);
                _mappedColumnIdsList = _importHelper.GetMappedColumnIds(_headerColumnNames, _allowedColumnsIdAndNames);
                InitializeCorectIndexes();
                RefreshModelFieldTypes(_currentImportTable.Header.FieldTypes);
            }

            mappingGrid.gridContent = new List<List<Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage>>();

            for (int i = 0; i < _headerColumnNames.Count; i++)
            {
                List<Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage> gridRow = new List<Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage>();
                for (int j = 0; j < 2; j++)
                {
                    string columnName = _notMappedText;
                    if (_mappedColumnIdsList[i] != -1)
                    {
                        // The first name in the allowed list is the display name for that field
                        // id.
                        columnName = _allowedColumnsIdAndNames[_mappedColumnIdsList[i]].ElementAt(0);
                    }
                    else
                    {
                        Valid = false;
                    }
                    Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage cell = new Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage();
                    cell.textStyle = _textStyle;
                    gridRow.Add(cell);
                    cell.textAlignment = 2;
                    switch (j)
                    {
                        case 0:
                            cell.text = _headerColumnNames[i];
                            cell.isEditable = false;
                            break;
                        case 1:
                            cell.dataType = ValdeTra.Mpp.MPPFieldType.MPPTextList;
                            cell.ItemList = GetListOfAllowedColumnNames();
                            cell.isListStrict = false;
                            cell.text = columnName;
                            if (columnName.Equals(_notMappedText))
                            {
                                // The red style flags rows that still need a mapping.
                                cell.textStyle = _textStyleRed;
                            }
                            cell.isEditable = true;
                            cell.width = 260;
                            break;
                    }
                }
                mappingGrid.gridContent.Add(gridRow);
            }

            mappingGrid.Populate();
            RefreshPreviewGrid();
        }

        /// <summary>
        /// Resets the map to identity, e.g. 4 rows give [0,1,2,3]; it must follow every reload of
        /// _mappedColumnIdsList.
        /// </summary>
        private void InitializeCorectIndexes()
        {
            _corectIndexesForFieldTypes.Clear();
            for (int i = 0; i < _mappedColumnIdsList.Count; i++)
            {
                _corectIndexesForFieldTypes.Add(i);
            }
        }

        /// <summary>
        /// Clears and refills the table's own list in place, so the model keeps the same list
        /// object, holding one id per sheet column.
        /// </summary>
        private void RefreshModelFieldTypes(List<int> fieldTypes)
        {
            fieldTypes.Clear();
            foreach (var columnId in _mappedColumnIdsList)
            {
                fieldTypes.Add(columnId);
            }
        }

        /// <summary>
        /// Turns ids into display names: -2 is skipped, -1 becomes the not-mapped text, and
        /// anything else becomes its first allowed name. Example: [3,-1,-2] gives [name of 3,
        /// not-mapped text].
        /// </summary>
        private List<string> GetMappedColumnNames()
        {
            List<string> mappedColumnNames = new List<string>();
            foreach (Int32 columnId in _mappedColumnIdsList)
            {
                if (columnId != -2)
                {
                    if (columnId == -1)
                    {
                        mappedColumnNames.Add(_notMappedText);
                    }
                    else
                    {
                        mappedColumnNames.Add(_allowedColumnsIdAndNames[columnId].ElementAt(0));
                    }
                }
            }
            return mappedColumnNames;
        }

        #endregion

        #region Components - Worksheet combo box
        /// <summary>
        /// For resources with other than exactly one sheet, the second sheet is preselected;
        /// otherwise the first. CSV input disables the box. The handler is attached after the
        /// initial selection, so that selection cannot trigger a reload.
        /// </summary>
        private void InitSourceWorksheetComboBox()
        {
            _sheetNames = _importHelper.GetSheetNames();
            sourceWorksheetComboBox.items = _sheetNames;

            if (_isForResources && _sheetNames.Count != 1)
            {
                sourceWorksheetComboBox.SelectItem(1);
            }
            else
            {
                sourceWorksheetComboBox.SelectItem(0);
            }

            sourceWorksheetComboBox.Enabled = !_importHelper.IsCsvFile;
            sourceWorksheetComboBox.SelectionChanged += SourceWorksheetComboBoxSelectedIndexChanged;
        }

        /// <summary>
        /// Starts from -1 and the red style. Any text other than the not-mapped text is looked up
        /// in every allowed entry's names, and the first entry containing it wins. The normal style
        /// is set even when nothing matched; the rebuild that follows restyles from the ids anyway.
        /// </summary>
        private void UpdateMappingList(string cellValue, int cellRow)
        {
            int mappedColumnIndex = -1;
            mappingGrid.gridContent[cellRow][1].textStyle = _textStyleRed;

            if (!cellValue.Equals(_notMappedText))
            {
                foreach (var element in _allowedColumnsIdAndNames)
                {
                    if (element.Value.Contains(cellValue))
                    {
                        mappedColumnIndex = element.Key;
                        break;
                    }
                }
                mappingGrid.gridContent[cellRow][1].textStyle = _textStyle;
            }
            // Writes through the index map so the edit lands in the row's original FieldTypes
            // slot, while the row-aligned list uses the row directly.
            _currentImportTable.Header.FieldTypes[_corectIndexesForFieldTypes[cellRow]] = mappedColumnIndex;
            _mappedColumnIdsList[cellRow] = mappedColumnIndex;
        }

        /// <summary>
        /// Commits a pending cell edit so editingEnded updates the mapping before the caller reads
        /// it.
        /// </summary>
        public void UpdateSelectedCellValueIfNeeded()
        {
            mappingGrid.EndEditing();
        }

        private void SourceWorksheetComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            // Ends editing first, so a pending edit applies to the old sheet's rows before they
            // are replaced.
            mappingGrid.EndEditing();

            if (_isForResources)
            {
                // The chosen sheet index is stored separately for resources and tasks in the
                // import model.
                _importHelper.Model.IndexOfSheetForResources = (int)sourceWorksheetComboBox.SelectedIndex;
            }
            else
            {
                _importHelper.Model.IndexOfSheetForTasks = (int)sourceWorksheetComboBox.SelectedIndex;
            }
            RefreshMappingGrid(true);
        }

        #endregion

        #region Components - Mapping Sections - delete reset buttons
        /// <summary>
        /// Deletes the first selected row, or row 0 when nothing is selected or the selection lies
        /// past the grid. Its FieldTypes slot is marked -2, and the row leaves both lists and the
        /// index map. Example: 3 rows, selection on row 2: slot map[2] set to -2, and two rows
        /// remain.
        /// </summary>
        private void DeleteRowButtonActivated(object sender, EventArgs e)
        {
            int selectedIndex = 0;
            if (mappingGrid.selectionMatrix?.GetSelectedCells()?.FirstOrDefault() is ValdeTra.BitMatrix.Coord selectedCell)
            {
                if (selectedCell.row < mappingGrid.gridContent.Count)
                {
                    selectedIndex = selectedCell.row;
                }
            }

            if (_headerColumnNames.Count != 0)
            {
                // Set to [no corresponding entity]
                if (selectedIndex < _headerColumnNames.Count)
                {
                    _currentImportTable.Header.FieldTypes[_corectIndexesForFieldTypes[selectedIndex]] = -2;

                    // Must run before the RemoveAt calls so the index map shifts together with the
                    // lists.
                    RefreshCorectIndexesForFieldTypes(selectedIndex);

                    _headerColumnNames.RemoveAt(selectedIndex);
                    _mappedColumnIdsList.RemoveAt(selectedIndex);

                    RefreshMappingGrid(false);

                    if (_headerColumnNames.Count == 0)
                    {
                        // Reached only when the last row was deleted; it keeps the step invalid
                        // with nothing mapped.
                        Valid = false;
                    }
                }
            }
        }

        /// <summary>
        /// Shifts entries after the deleted row one place left and puts -1 at the end, keeping the
        /// list length. Example: [0,1,2,3] with index 1 becomes [0,2,3,-1].
        /// </summary>
        private void RefreshCorectIndexesForFieldTypes(int selectedIndex)
        {
            for (int i = selectedIndex; i < _corectIndexesForFieldTypes.Count - 1; i++)
            {
                _corectIndexesForFieldTypes[i] = _corectIndexesForFieldTypes[i + 1];
            }
            _corectIndexesForFieldTypes[_corectIndexesForFieldTypes.Count - 1] = -1;
        }

        /// <summary>
        /// Collects the display name of every allowed field, sorts them and puts the not-mapped
        /// text first, so "no mapping" is always the top choice.
        /// </summary>
        private List<string> GetListOfAllowedColumnNames()
        {
            List<string> listOfAllowedColumnNames = _allowedColumnsIdAndNames.Select(allowedColumnsIdAndName => allowedColumnsIdAndName.Value.ElementAt(0)).ToList();
            listOfAllowedColumnNames.Sort();
            listOfAllowedColumnNames.Insert(0, _notMappedText);
            return listOfAllowedColumnNames;
        }

        private void AddAllButtonActivated(object sender, EventArgs e)
        {
            // Reloads the full sheet, bringing back deleted rows and resetting FieldTypes and the
            // index map.
            RefreshMappingGrid(true);
        }

        /// <summary>
        /// Empties the row lists but leaves FieldTypes and the index map as they are.
        /// </summary>
        private void DeleteAllButtonActivated(object sender, EventArgs e)
        {
            _headerColumnNames.Clear();
            _mappedColumnIdsList.Clear();

            RefreshMappingGrid(false);

            // Needed after the rebuild because RefreshPreviewGrid sets Valid to true when no
            // not-mapped name is left, which an empty list satisfies.
            Valid = false;
        }

        #endregion

        public override void RefreshControl()
        {
            RefreshMappingGrid(true);
        }

        /// <summary>
        /// Ignores -1 and -2 in Header.FieldTypes and returns true only when no field id is used
        /// twice. Example: [4,-1,4,-2] leaves [4,4], one distinct value against two, so false.
        /// </summary>
        public bool AreMappedColumnsValid()
        {
            List<int> fieldTypesWithoutNegative = new List<int>();
            foreach (int fieldType in _currentImportTable.Header.FieldTypes)
            {
                if (fieldType != -2 && fieldType != -1)
                {
                    fieldTypesWithoutNegative.Add(fieldType);
                }
            }

            return fieldTypesWithoutNegative.Distinct().ToList().Count == fieldTypesWithoutNegative.Count;
        }

        #region Outlets

        /// <summary>
        /// Gives the controller's view as its ImportMappingControl type.
        /// </summary>
        public new ImportMappingControl View
        {
            get { return (ImportMappingControl)base.View; }
        }

        [Outlet]
        private NSButton addAllButton { get; set; }

        [Outlet]
        private NSButton deleteAllButton { get; set; }

        [Outlet]
        private NSButton deleteRowButton { get; set; }

        [Outlet]
        private NSTextField mapDataLabel { get; set; }

        [Outlet]
        private EditableGrid mappingGrid { get; set; }

        [Outlet]
        private NSTextField previewFirstRowLabel { get; set; }

        [Outlet]
        private EditableGrid previewGrid { get; set; }

        [Outlet]
        private NSTextField previewLabel { get; set; }

        [Outlet]
        private NSTextField previewSecondRowLabel { get; set; }

        [Outlet]
        private NSTextField previewThirdRowLabel { get; set; }

        [Outlet]
        private StrictComboBox sourceWorksheetComboBox { get; set; }

        [Outlet]
        private NSTextField sourceWorksheetLabel { get; set; }

        [Outlet]
        private NSTextField verifyLabel { get; set; }

        /// <summary>
        /// Disposes each outlet that is set and clears the property, so a second call finds nothing
        /// to release.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (mapDataLabel != null)
            {
                mapDataLabel.Dispose();
                mapDataLabel = null;
            }

            if (sourceWorksheetLabel != null)
            {
                sourceWorksheetLabel.Dispose();
                sourceWorksheetLabel = null;
            }

            if (sourceWorksheetComboBox != null)
            {
                sourceWorksheetComboBox.Dispose();
                sourceWorksheetComboBox = null;
            }

            if (verifyLabel != null)
            {
                verifyLabel.Dispose();
                verifyLabel = null;
            }

            if (deleteRowButton != null)
            {
                deleteRowButton.Dispose();
                deleteRowButton = null;
            }

            if (previewLabel != null)
            {
                previewLabel.Dispose();
                previewLabel = null;
            }

            if (addAllButton != null)
            {
                addAllButton.Dispose();
                addAllButton = null;
            }

            if (deleteAllButton != null)
            {
                deleteAllButton.Dispose();
                deleteAllButton = null;
            }

            if (previewFirstRowLabel != null)
            {
                previewFirstRowLabel.Dispose();
                previewFirstRowLabel = null;
            }

            if (previewSecondRowLabel != null)
            {
                previewSecondRowLabel.Dispose();
                previewSecondRowLabel = null;
            }

            if (previewThirdRowLabel != null)
            {
                previewThirdRowLabel.Dispose();
                previewThirdRowLabel = null;
            }

            if (mappingGrid != null)
            {
                mappingGrid.Dispose();
                mappingGrid = null;
            }

            if (previewGrid != null)
            {
                previewGrid.Dispose();
                previewGrid = null;
            }
        }

        #endregion
    }
}
