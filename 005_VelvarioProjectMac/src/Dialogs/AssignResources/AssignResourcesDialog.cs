/*
 * Runs a modal window that assigns the file's resources to one or more selected tasks at once.
 * SetItems builds one grid row per resource, merging the selected tasks' existing assignments.
 * Each row's first cell holds a state marker: a blank, a bare check for a resource only some tasks
 * hold, or a zero-width space plus check for one every task will get. Assign, Remove and cell
 * edits change these markers and the units and cost texts, and UpdateCost recomputes cost. OK
 * writes a resource-names string to each task, while Cancel discards all edits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Foundation;
using ObjCRuntime;
using Velvario.CommonAppLogic;
using static ValdeTra.BitMatrix;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using ValdeTra.support.Validators;
using static MppPlusUtils;

using AppKit;
using static Velvario.ProjectMac.TextFieldWithStepper;
using GridCellViewModelPackage = Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage;
#pragma warning disable CS0168

namespace Velvario.ProjectMac.Dialogs.AssignResources
{
    [Register("AssignResourcesDialog")]
    public class AssignResourcesDialog : NSWindowController
    {
        /// <summary>
        /// Column order of every grid row; CreateRow builds rows in this order, and the values
        /// index header and row cells.
        /// </summary>
        private enum GridColumns { AssignedMark, ResourceName, Units, Cost }

        /// <summary>
        /// Owning document, used for the rights check in ShowDialog and for marking changes and
        /// refreshing after OK.
        /// </summary>
        private MyDocument document;
        MPPFile mFile;
        /// <summary>
        /// First of the selected tasks; it supplies the name in the label and the ParentFile given
        /// to the grid.
        /// </summary>
        ValdeTra.Mpp.Task mTask;
        /// <summary>
        /// All selected tasks. Their assignments are merged into the rows, and each of them is
        /// rewritten on OK.
        /// </summary>
        ValdeTra.Support.Collections.ArrayList tasks;

        /// <summary>
        /// Handle of the modal session opened in ShowDialog and ended there once the loop exits.
        /// </summary>
        private nint _session;
        /// <summary>
        /// True only while ShowDialog's modal loop should keep running. AwakeFromNib does no setup
        /// while it is false, and WindowWillClose clears it.
        /// </summary>
        private bool _running;
        /// <summary>
        /// When false, OK closes the window without writing anything to the tasks.
        /// </summary>
        public bool IsEditable { get; private set; } = true;


        /// <summary>
        /// Used when the Objective-C runtime creates the controller from a native handle; no
        /// document, file or tasks are set.
        /// </summary>
        public AssignResourcesDialog(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        /// <summary>
        /// Used when the controller is restored from an archive or nib; like the handle
        /// constructor, it sets no document data.
        /// </summary>
        [Export("initWithCoder:")]
        public AssignResourcesDialog(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// tasksList must hold at least one task. The first one supplies the name label and the
        /// file; every task in it receives the saved assignments.
        /// </summary>
        public AssignResourcesDialog(MyDocument doc, MPPFile file, ValdeTra.Support.Collections.ArrayList tasksList, bool isEditable) : base("AssignResourcesDialog")
        {
            // The base constructor only names the nib, and nothing here touches Window, so the nib
            // and outlets are not loaded yet.
            document = doc;

            IsEditable = isEditable;

            mFile = file;

            mTask = tasksList[0] as ValdeTra.Mpp.Task;

            tasks = tasksList;

            Initialize();
        }

        void Initialize()
        { }

        /// <summary>
        /// Wires the outlets once the nib has loaded. Since ShowDialog sets _running before it
        /// first reads Window, a nib load that ShowDialog triggers passes the guard.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            if (!_running)
            {
                return;
            }

            SetLanguage();

            SetupGrid();

            SetButtons();

            // Assign, Remove and OK are named handlers below; Cancel and Help are inline lambdas.
            assignBtn.Activated += AssignBtn_Activated;

            removeBtn.Activated += RemoveBtn_Activated;

            okBtn.Activated += OkBtn_Activated;

            // Cancel ends any pending cell edit and closes without touching the tasks, so edits
            // made in the grid are dropped.
            cancelBtn.Activated += (sender, e) =>
            {
                grid.EndEditing();
                Close();
            };

            helpBtn.Activated += (sender, e) =>
            {
                MacUtils.OpenUrl(SolroTro.Funks.ExternalFunkLinkBuilder.GetLink(64));
            };
        }

        private void SetLanguage()
        {
            // Every visible caption comes from the localized ribbon text table through these keys.
            Window.Title = MyDocument.GetRibbonItemText("kAssignResources");

            taskNameLabel.StringValue = MyDocument.GetRibbonItemText("kFRMAssignmentInfo_TaskName") + " " + mTask.Name;

            assignBtn.Title = MyDocument.GetRibbonItemText("kAssign");

            removeBtn.Title = MyDocument.GetRibbonItemText("kRemove");

            okBtn.Title = MyDocument.GetRibbonItemText("kOK");

            cancelBtn.Title = MyDocument.GetRibbonItemText("kFile_Close");

            helpBtn.Title = MyDocument.GetRibbonItemText("kHelp");
        }

        private void SetupGrid()
        {
            // Single-cell selection with no column reorder or resize; SetButtons and the button
            // handlers read only the first selected cell.
            grid.CanEdit = true;
            grid.canReorderRowsByDraggingColumn = -1;
            grid.canResizeColumns = false;
            grid.canReorderColumns = false;
            grid.canSelectCells = true;
            grid.canSelectMultipleCells = false;
            grid.canSelectColumns = false;
            grid.canSelectMultipleCells = false;
            grid.parentFile = mTask.ParentFile;
            grid.gridContent = new List<List<GridCellViewModelPackage>>();
            grid.headerContent = new List<GridCellViewModelPackage>();

            // The check-mark column has no title and cannot be selected or edited; its text holds
            // the state marker.
            var assignedCell = new GridCellViewModelPackage()
            {
                text = "",
                width = 25,
                isEditable = false,
                Selectable = false,
            };

            var nameCell = new GridCellViewModelPackage()
            {
                text = AppDelegate.lang.ValueForKey("kResourceFieldColumn_ResourceName"),
                width = 191,
                dataType = MPPFieldType.STRING,
                isEditable = true
            };

            var unitsCell = new GridCellViewModelPackage()
            {
                text = AppDelegate.lang.ValueForKey("kReports_Simple_Units"),
                width = 70,
                dataType = MPPFieldType.MPPUnits,
                isEditable = false
            };

            var costCell = new GridCellViewModelPackage()
            {
                text = AppDelegate.lang.ValueForKey("TASK_COST"),
                width = 62,
                dataType = MPPFieldType.STRING,
                isEditable = true
            };

            grid.headerContent.ForEach(header => header.isEditable = header.isEditable && IsEditable);

            grid.RowHeight = 26;

            grid.headerContent.Add(assignedCell);
            grid.headerContent.Add(nameCell);
            grid.headerContent.Add(unitsCell);
            grid.headerContent.Add(costCell);
            grid.headerHeight = 22;
            // SetItems must fill gridContent before Populate builds the view from it.
            SetItems();
            grid.Populate();

            // Button states follow the selected row's marker, so they are re-evaluated on each
            // selection change.
            grid.selectionChanged = () =>
            {
                SetButtons();
            };

            // Validator built with the file's language; in the units branch it only serves to
            // throw on bad input, and its return value is not kept.
            var unitsValidator = new UnitsValidator(mFile.Lang);

            // Runs after each committed cell edit. The value may be rewritten below before it is
            // stored, and then, unless the name was edited, the row cost is recomputed.
            grid.editingEnded = (row, column, newValue) =>
            {
                if (column == (int)GridColumns.ResourceName)
                {
                    // An edit past the last row means the user typed into the blank entry row, so
                    // no resource is found there.
                    Resource assignResource = null;
                    if (row < grid.gridContent.Count)
                    {
                        assignResource = (Resource)grid.gridContent[row][(int)GridColumns.ResourceName].mppItem;
                    }

                    if (assignResource == null)
                    {
                        if (string.IsNullOrWhiteSpace(newValue))
                        {
                            return;
                        }
                        else
                        {
                            // A typed name with no resource behind it creates a new resource in
                            // the file and appends a row for it. The row index is moved to that
                            // new row, so the value is stored there.
                            assignResource = new Resource(mFile, true) { Name = newValue };

                            grid.gridContent.Add(CreateRow(null, 0, assignResource));

                            row = grid.gridContent.Count - 1;

                            grid.gridContent[row][(int)GridColumns.ResourceName].mppItem = assignResource;
                        }
                    }
                    else if (string.IsNullOrWhiteSpace(newValue))
                    {
                        // Clearing an existing name puts the old name back, so a resource can't be
                        // left nameless.
                        newValue = assignResource.Name;
                    }
                }
                else if (column == (int)GridColumns.Units)
                {
                    if (row >= grid.gridContent.Count)
                    {
                        return;
                    }
                    Resource res = (Resource)grid.gridContent[row][(int)GridColumns.ResourceName].mppItem;
                    GridCellViewModelPackage cell = grid.gridContent[row][(int)GridColumns.Units];
                    ResourceAssignment assign = (ResourceAssignment)cell.mppItem;
                    if (cell == null || res == null)
                    {
                        return;
                    }
                    try
                    {
                        // Work and material units are validated differently. Any other type skips
                        // validation, so nothing can throw for it.
                        if (res.Type.ResourceType == MPPResourceTypeEnum.WORK)
                        {
                            unitsValidator.GetValidatedUserInputForWork(newValue);
                        }
                        else if (res.Type.ResourceType == MPPResourceTypeEnum.MATERIAL)
                        {
                            unitsValidator.MaterialLabel = res.MaterialLabel;
                            unitsValidator.GetValidatedUserInputForMaterial(newValue);
                        }
                    }
                    catch
                    {
                        // On invalid input a warning is shown, unless the text was emptied, and
                        // the value is reset. An unassigned row gets the default of 1 plus the
                        // label, or 100%, and an assigned row gets its current units.
                        if (!string.IsNullOrEmpty(newValue))
                        {
                            var alert = new NSAlert()
                            {
                                AlertStyle = NSAlertStyle.Warning,
                                InformativeText = AppDelegate.lang.ValueForKey("kUnits_ErrorMessage"),
                                MessageText = AppDelegate.ApplicationName
                            };

                            var alertResult = alert.RunModal();
                        }

                        if (assign == null)
                        {
                            newValue = res.IsMaterial() ? "1 " + res.MaterialLabel : res.IsWork() ? "100%" : "";
                        }
                        else
                        {
                            newValue = res.IsMaterial() ? (assign.Units.Percent/100).ToString() + " " + assign.Resource.MaterialLabel : res.IsWork() ? assign.Units.ToString() : "";
                        }
                    }
                    // Editing units of a row with no check mark assigns it first. AssignResource
                    // writes default units, and SetValueForCell below then overwrites them with
                    // the edited value. A bare-check row counts as assigned here, so it keeps its
                    // partial marker.
                    if (!IsResourceAssigned(row))
                    {
                        AssignResource(row);
                    }
                }
                else if (column == (int)GridColumns.Cost)
                {
                    if (row >= grid.gridContent.Count)
                    {
                        return;
                    }
                }
                // Store the possibly rewritten value, then recompute cost from the new units. A
                // name edit leaves cost alone.
                grid.SetValueForCell(row, column, newValue);
                if (column != (int)GridColumns.ResourceName)
                {
                    UpdateCost(grid.gridContent[row]);
                }
                grid.ReloadData();
            };
        }

        /// <summary>
        /// True for both the partial and the full marker, since both contain the check sign.
        /// </summary>
        bool IsResourceAssigned(int rowNum)
        {
            return grid.gridContent[rowNum][(int)GridColumns.AssignedMark].text.Contains("√");
        }

        /// <summary>
        /// Sets stepper bounds for the units cell by resource type. Material steps by 0.5 from 0
        /// with its label as suffix, and work steps by 50 within 0 to 1000 with "%". Other types
        /// get a read-only cell.
        /// </summary>
        void SetupUnitsCell(Resource res, GridCellViewModelPackage unitsCell)
        {
            if (res.Type.ResourceType == MPPResourceTypeEnum.MATERIAL)
            {
                unitsCell.mppData = new StepperModel
                {
                    Min = 0,
                    Increment = .5,
                    Value =1,
                    Suffix = res.MaterialLabel,
                };
                unitsCell.dataType = MPPFieldType.MPPNumber;
                unitsCell.isEditable = true;
            }
            else if (res.Type.ResourceType == MPPResourceTypeEnum.WORK)
            {
                unitsCell.mppData = new StepperModel
                {
                    Min = 0,
                    Increment = 50,
                    Max = 1000,
                    Value = 100,
                    Suffix = "%",
                    SpaceBeforeSuffix = false
                };
                unitsCell.dataType = MPPFieldType.MPPNumber;
                unitsCell.isEditable = true;
            }
            else
            {
                unitsCell.isEditable = false;
            }
        }

        /// <summary>
        /// Builds one row for a resource. assignments lists that resource's assignments across the
        /// selected tasks, or is null when no task has it, and total is the number of selected
        /// tasks.
        /// </summary>
        List<GridCellViewModelPackage> CreateRow(List<ResourceAssignment> assignments, int total, Resource res)
        {
            var assignedCell = new GridCellViewModelPackage();
            var resNameCell = new GridCellViewModelPackage();
            var unitsCell = new GridCellViewModelPackage();
            var costCell = new GridCellViewModelPackage();

            resNameCell.isEditable = true;

            var nonEditableMarker = "- -";
			assignedCell.Selectable = false;

            if (assignments == null)
            {
                assignedCell.text = " ";

                resNameCell.text = res.Name;

                resNameCell.mppItem = res;

                SetupUnitsCell(res, unitsCell);
            }
            else
            {
                // The first assignment supplies the shown name, units and cost; the others are
                // only compared against it.
                var assign = assignments[0];

                resNameCell.text = assign.ResourceName;

                resNameCell.mppItem = assign.Resource;

                SetupUnitsCell(assign.Resource, unitsCell);

                unitsCell.text = assign.Resource.IsMaterial() ? (assign.Units.Percent / 100).ToString() + " " + assign.Resource.MaterialLabel : assign.Resource.IsWork() ? assign.Units.ToString() : "";

                unitsCell.mppItem = assign;

                costCell.text = assign.Cost.ToString();

                // Only a cost resource lets the user type a cost; other costs are computed by
                // UpdateCost.
                costCell.isEditable = assign.Resource.Type.ResourceType == MPPResourceTypeEnum.COST;

                // With fewer assignments than tasks, the resource is held by only some of them:
                // the bare check marks this, and units and cost show "- -". For example, 3
                // selected tasks with 2 assignments of the resource give a partial row.
                if (assignments.Count < total)
                {
                    assignedCell.text = " " + "√";
                    unitsCell.text = nonEditableMarker;
                    costCell.text = nonEditableMarker;
                }
                else
                {
                    // Held by every task: the zero-width space marks the row as fully assigned.
                    // Units or cost then show "- -" if any other assignment's text differs from
                    // the first one's.
                    assignedCell.text = " " + ZeroWidthSpace.ZERO_WIDTH_SPACE + "√";

                    foreach (var a in assignments)
                    {
                        if (a != assign)
                        {
                            if (unitsCell.text != (a.Resource.Type.ResourceType == MPPResourceTypeEnum.MATERIAL ? a.Units.Percent / 100 + " " + a.Resource.MaterialLabel : a.Units.ToString()))
                            {
                                unitsCell.text = nonEditableMarker;
                            }
                            if (costCell.text != (a.Cost.ToString()))
                            {
                                costCell.text = nonEditableMarker;
                            }
                        }
                    }
                }
            }

            return new List<GridCellViewModelPackage>() { assignedCell, resNameCell, unitsCell, costCell };
        }

        /// <summary>
        /// Groups every assignment of the selected tasks by resource UniqueID, ignoring assignments
        /// with no resource. Then it adds one row per resource in the file's AllResources order, so
        /// unassigned resources appear too.
        /// </summary>
        void SetItems()
        {
            grid.gridContent.Clear();

            var assignmentsDict = new SortedDictionary<int, List<ResourceAssignment>>();

            foreach (ValdeTra.Mpp.Task t in tasks)
            {
                foreach (ResourceAssignment assign in t.ResourceAssignments)
                {
                    var resource = assign.Resource;
                    if (resource != null)
                    {
                        if (!assignmentsDict.ContainsKey(resource.UniqueID))
                        {
                            assignmentsDict[resource.UniqueID] = new List<ResourceAssignment>();
                        }
                        assignmentsDict[resource.UniqueID].Add(assign);
                    }
                }
            }

            foreach (Resource res in mFile.AllResources)
            {
                List<ResourceAssignment> assignments = null;
                if (assignmentsDict.ContainsKey(res.UniqueID))
                {
                    assignments = assignmentsDict[res.UniqueID];
                }

                grid.gridContent.Add(CreateRow(assignments, tasks.Count, res));
            }   
        }

        /// <summary>
        /// Assign is enabled for a selected row without the zero-width space, which is either
        /// unassigned or partial. Remove is enabled for any row with a check. With no selection, or
        /// a selection past the last row, both are disabled.
        /// </summary>
        void SetButtons()
        {
            bool enableAssign = false;
            bool enableRemove = false;

            var selected = grid.selectionMatrix.GetSelectedCells()?.FirstOrDefault();
            if (selected != null)
            {
                if (grid.gridContent.Count > 0)
                {
                    var row = selected.row < grid.gridContent.Count ? grid.gridContent[selected.row] : null;
                    if (row != null)
                    {
                        var assignCell = row[(int)GridColumns.AssignedMark].text;

                        enableAssign = assignCell.Contains(ZeroWidthSpace.ZERO_WIDTH_SPACE) == false ? true : false;
                        enableRemove = assignCell.Contains("√");
                    }
                }
            }

            assignBtn.Enabled = enableAssign;
            removeBtn.Enabled = enableRemove;
        }

        /// <summary>
        /// Recomputes the row's cost text from its units and marks the row as fully assigned.
        /// Material cost is CostPerUse + StandardRate × quantity, so "2 t" with label "t", rate 5
        /// and per-use 10 gives 20. Work cost is CostPerUse × percent/100 + StandardRate × 8, so
        /// 200% with per-use 10 and rate 5 gives 60. A parse failure is swallowed and leaves cost
        /// and marker as they were.
        /// </summary>
        void UpdateCost(List<GridCellViewModelPackage> row)
        {
            var res = (Resource)row[(int)GridColumns.ResourceName].mppItem;
            if (res == null)
            {
                return;
            }
            try
            {

                if (res.Type.ResourceType == MPPResourceTypeEnum.MATERIAL)
                {
                    // Removing the label leaves the number and spaces; decimal.Parse accepts
                    // leading and trailing white space, so "2 " parses to 2.
                    decimal quantity = decimal.Parse(res.MaterialLabel != string.Empty ? row[(int)GridColumns.Units].text.Replace(res.MaterialLabel, "") : row[(int)GridColumns.Units].text);
                    row[(int)GridColumns.Cost].text = new MPPCost(mFile, res.CostPerUse.Cost + res.StandardRate.Cost * quantity).ToString();
                }
                else if (res.Type.ResourceType == MPPResourceTypeEnum.WORK)
                {
                    var percent = new MPPPercent(mFile, row[(int)GridColumns.Units].text).Percent;
                    // Zero or negative work units give a zero cost rather than the formula.
                    if (percent > 0)
                    {
                        row[(int)GridColumns.Cost].text = new MPPCost(mFile, res.CostPerUse.Cost * (percent / 100) + res.StandardRate.Cost * 8).ToString();
                    }
                    else
                    {
                        row[(int)GridColumns.Cost].text = new MPPCost(mFile, 0).ToString();
                    }
                }
                else if (res.Type.ResourceType == MPPResourceTypeEnum.COST)
                {
                    row[(int)GridColumns.Cost].text = new MPPCost(mFile, 0).ToString();
                }
                row[(int)GridColumns.AssignedMark].text = " " + ZeroWidthSpace.ZERO_WIDTH_SPACE + "√";
            }
            catch { }
        }

        /// <summary>
        /// Marks the row fully assigned before the resource check, so even a row with no resource
        /// gets the mark. Default units for work are the resource's MaxUnits capped at 100, for
        /// example 50 for MaxUnits of 50% and 100 for 300%. Material gets 1 plus its label, and
        /// cost gets empty units.
        /// </summary>
        void AssignResource(int rowNum)
        {   
            var row = grid.gridContent[rowNum];
            row[(int)GridColumns.AssignedMark].text = " " + ZeroWidthSpace.ZERO_WIDTH_SPACE + "√";

            Resource res = (Resource)row[(int)GridColumns.ResourceName].mppItem;
            if (res == null)
            {
                return;
            }

            GridCellViewModelPackage cell = row[(int)GridColumns.Units];
            if (res.Type.ResourceType == MPPResourceTypeEnum.WORK)
            {
                var maxUnits = (res.MaxUnits.Percent < 100) ? (int)res.MaxUnits.Percent : 100;
                cell.text = maxUnits.ToString() + "%";
                cell.mppData = new StepperModel
                {
                    Min = 0,
                    Increment = 50,
                    Max = 1000,
                    Value = maxUnits,
                    Suffix = "%",
                    SpaceBeforeSuffix = false
                };
                cell.dataType = MPPFieldType.MPPNumber;
                cell.isEditable = true;
            }
            else if (res.Type.ResourceType == MPPResourceTypeEnum.MATERIAL)
            {
                cell.text = "1" + (res.MaterialLabel != string.Empty ? " " + res.MaterialLabel : "");
                cell.mppData = new StepperModel
                {
                    Min = 0,
                    Increment = .5,
                    Value = 1,
                    Suffix = res.MaterialLabel,
                };
                cell.dataType = MPPFieldType.MPPNumber;
                cell.isEditable = true;
            }
            else if (res.Type.ResourceType == MPPResourceTypeEnum.COST)
            {
                cell.text = "";
            }
            UpdateCost(row);
            grid.ReloadData();
            SetButtons();
        }

        /// <summary>
        /// Assigns the first selected row; SetButtons only enables this button when a row is
        /// selected.
        /// </summary>
        private void AssignBtn_Activated(object sender, EventArgs e)
        {
            grid.EndEditing();
            var selected = grid.selectionMatrix.GetSelectedCells()?.FirstOrDefault();
            
            var rowNum = selected.row;
            AssignResource(rowNum);
        }

        /// <summary>
        /// Clears the marker, units and cost. OK then leaves this resource out of every selected
        /// task, including tasks that held it before, because neither marker remains.
        /// </summary>
        private void RemoveBtn_Activated(object sender, EventArgs e)
        {
            grid.EndEditing();
            var selected = grid.selectionMatrix.GetSelectedCells()?.FirstOrDefault();
            var rowNum = selected.row;
            var row = grid.gridContent[rowNum];
            row[(int)GridColumns.AssignedMark].text = " ";
            row[(int)GridColumns.Units].text = "";
            row[(int)GridColumns.Cost].text = "";
            grid.ReloadData();
            SetButtons();
        }

        /// <summary>
        /// Ends a pending edit first so the last typed value is in gridContent before the rows are
        /// read.
        /// </summary>
        private void OkBtn_Activated(object sender, EventArgs e)
        {
            grid.EndEditing();
            if (!IsEditable)
            {
                Close();
                return;
            }
            string resources = "";
            for (var rowNum = 0; rowNum < grid.gridContent.Count; rowNum++)
            {
                var row = grid.gridContent[rowNum];
                if (row != null)
                {
                    string newResourceName = row[(int)GridColumns.ResourceName].text;
                    var resUnits = row[(int)GridColumns.Units].text;
                    var resCost = row[(int)GridColumns.Cost].text;

                    var res = (Resource)row[(int)GridColumns.ResourceName].mppItem;
                    // A changed name is applied to the resource itself, whether or not the row is
                    // assigned.
                    if (res != null && res.Name != newResourceName)
                    {
                        res.SetField(ResourceField.Name, newResourceName);
                    }

                    // Only fully assigned rows with a name are written, as "Name[units]", or
                    // "Name[cost]" when units are empty, joined by commas. For example, two rows
                    // give "Ann[50%],Steel[2 t]".
                    if (row[(int)GridColumns.AssignedMark].text.Contains(ZeroWidthSpace.ZERO_WIDTH_SPACE) && !string.IsNullOrEmpty(newResourceName))
                    {
                        if (resources != string.Empty)
                        {
                            resources += ",";
                        }
                        resources += newResourceName;

                        if (!string.IsNullOrEmpty(resUnits))
                        {
                            resources += "[" + resUnits + "]";
                        }
                        else if (!string.IsNullOrEmpty(resCost))
                        {
                            resources += "[" + resCost + "]";
                        }
                    }
                }
            }
            // Every selected task gets the rows assigned to all of them and keeps its own
            // assignments of the rows assigned to only some of them.
            foreach (ValdeTra.Mpp.Task task in tasks)
            {
                string taskResources = resources;
                foreach (ResourceAssignment assign in task.ResourceAssignments)
                {
                    // Rows are matched to the task's assignments by resource reference. A
                    // partial-row resource is added back by name only, without units, and only to
                    // tasks that already held it.
                    var row = grid.gridContent.FirstOrDefault(r => r != null && assign.Resource != null && (Resource)r[(int)GridColumns.ResourceName].mppItem == assign.Resource);
                    if (row != null && row[(int)GridColumns.AssignedMark].text.Contains("√") && !row[(int)GridColumns.AssignedMark].text.Contains(ZeroWidthSpace.ZERO_WIDTH_SPACE))
                    {
                        taskResources += (taskResources != string.Empty ? "," : "") + assign.Resource.Name;
                    }
                }
                // Writing the resource-names field is what creates or removes the task's
                // assignments from the string.
                task.SetField(Column.TASK_RESOURCE_NAMES, taskResources);
            }
            document.ChangesWereMade = true;
            document.RefreshScreen(false);
            Close();
        }

        /// <summary>
        /// Opens the window as an application-modal session, unless the document's rights check for
        /// assigning resources fails. The call returns only after the window closes.
        /// </summary>
        public void ShowDialog()
        {
            if (!document.CheckRightsForFunc(ToggleableFunctionalities.assignResources))
            {
                return;
            }
            // Must be set before Window is read below, so AwakeFromNib wires the controls.
            _running = true;

            _session = NSApplication.SharedApplication.BeginModalSession(Window);

            var result = (int)NSModalResponse.Continue;

            // Each pass handles pending modal events, then blocks the run loop until an input
            // source fires. The loop stops when WindowWillClose clears _running or the session
            // returns a result other than Continue.
            while (_running && result == (int)NSModalResponse.Continue)
            {
                result = (int)NSApplication.SharedApplication.RunModalSession(_session);
                NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
            }

            NSApplication.SharedApplication.EndModalSession(_session);
        }

        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            // Ends the modal state and clears _running so the loop in ShowDialog exits and ends
            // its session.
            NSApplication.SharedApplication.StopModal();
            _running = false;
        }

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            // Making the content view first responder means no text field starts in edit mode when
            // the window opens.
            Window.MakeFirstResponder(Window.ContentView);

            Tracking.Track_DialogOpened(this.GetType().Name);
        }

        /// <summary>
        /// The grid gets the first chance at each key press; only keys it does not handle reach the
        /// base class.
        /// </summary>
        public override void KeyDown(NSEvent theEvent)
        {
            if (grid.PerformKeyDown(theEvent))
            { return; }

            base.KeyDown(theEvent);
        }

        [Outlet]
        private NSButton assignBtn { get; set; }

        [Outlet]
        private NSButton cancelBtn { get; set; }

        [Outlet]
        private EditableGrid grid { get; set; }

        [Outlet]
        private NSTableHeaderView gridHeader { get; set; }

        [Outlet]
        private NSButton helpBtn { get; set; }

        [Outlet]
        private NSButton okBtn { get; set; }

        [Outlet]
        private NSButton removeBtn { get; set; }

        [Outlet]
        private NSTextField taskNameLabel { get; set; }

        /// <summary>
        /// Disposes each outlet that is set and nulls its property, so every native view wrapper is
        /// released once.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (assignBtn != null)
            {
                assignBtn.Dispose();
                assignBtn = null;
            }

            if (cancelBtn != null)
            {
                cancelBtn.Dispose();
                cancelBtn = null;
            }

            if (grid != null)
            {
                grid.Dispose();
                grid = null;
            }

            if (gridHeader != null)
            {
                gridHeader.Dispose();
                gridHeader = null;
            }

            if (okBtn != null)
            {
                okBtn.Dispose();
                okBtn = null;
            }

            if (removeBtn != null)
            {
                removeBtn.Dispose();
                removeBtn = null;
            }

            if (taskNameLabel != null)
            {
                taskNameLabel.Dispose();
                taskNameLabel = null;
            }

            if (helpBtn != null)
            {
                helpBtn.Dispose();
                helpBtn = null;
            }
        }
    }
}
