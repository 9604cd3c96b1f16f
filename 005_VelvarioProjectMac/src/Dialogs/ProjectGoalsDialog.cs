/*
 * Shows and edits a project file's goals in a five-column grid (goal name, task, criterion,
 * criterion value, status icon) inside a modal window. The constructor reads file settings.
 * AwakeFromNib then localizes the labels, fills the grid from the stored goals and wires the
 * buttons; when the file has no restrictions it also hooks the grid events so each finished edit
 * goes through EndEditingGoalsGrid, which normalizes the cell text and recomputes that row's
 * status. Click and key handlers share the grid's NewSelectedCell and update flags with the edit
 * handler. OK converts every non-empty row into a goal, drops duplicates per task and criterion,
 * and writes the list back to the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Foundation;
using AppKit;
using CoreGraphics;
using static Velvario.CommonAppLogic.GridViewModelPackage;
using static ValdeTra.BitMatrix;
using ValdeTra.Mpp;
using ValdeTra.src.support.ProjectGoals;
using ValdeTra.src.support.Tracking;
using static MppPlusUtils;
using SolroTro.Funks;

namespace Velvario.ProjectMac.Dialogs
{
	/// <summary>
	/// Exposes the class to the Objective-C runtime under this name so the nib can create and
	/// connect it.
	/// </summary>
	[Register ("ProjectGoalsDialog")]
	public class ProjectGoalsDialog : NSWindowController
	{
		// Parent document
		MyDocument _document;

		// Access to the project file
		MPPFile _mFile;

		// List of the goals from all tasks:
		List<ProjectGoalModel> _goalsListAfterUpdateAssignedTask;

		/// <summary>
		/// Date display format used whenever an MPPDate is turned into cell or tooltip text.
		/// </summary>
		private int _format;
		private Lang _lang;

		/// <summary>
		/// One shared style object applied to every cell this dialog writes.
		/// </summary>
		private TextStyle _textStyle;

		/// <summary>
		/// Invoked only after OK has saved the goals, just before the window closes; Close and
		/// failed validation never raise it.
		/// </summary>
		public Action OkButtonActivated;

		/// <summary>
		/// Currency symbol stripped from cost text before parsing in GetRightMaxCostValue.
		/// </summary>
		public string Currency;
		/// <summary>
		/// Localized criterion labels set in InitializeLanguage; criterion cells are matched
		/// against these strings, so the criterion column is compared by display text.
		/// </summary>
		public string NaString, EndsBeforeString, CostsLessThanString;
		/// <summary>
		/// Drop-down items for the criterion column; a chosen item is accepted only if its text
		/// equals EndsBeforeString or CostsLessThanString.
		/// </summary>
		public List<string> CriteriaList;
		/// <summary>
		/// Fallback editor value for deadline cells that have no parsable date.
		/// </summary>
		public MPPDate DefaultMppDate;
		public DateTime DefaultEndTime;
		/// <summary>
		/// Used both to format costs for display and to parse typed costs, so both directions
		/// follow the file's currency rules.
		/// </summary>
		public System.Globalization.NumberFormatInfo FileCurrencyFormat;
		/// <summary>
		/// True when the file has no restrictions; it decides whether cells are editable, whether
		/// grid events are hooked and whether OK saves anything.
		/// </summary>
		public bool NoRestriction;

		/// <summary>
		/// Only this constructor sets _document, _mFile and the file-derived fields; the handle and
		/// coder constructors leave them unset.
		/// </summary>
		public ProjectGoalsDialog (MyDocument document) : base ("ProjectGoalsDialog")
		{
			_document = document;
			_mFile = _document.mppFile;
			_lang = _mFile.Lang;
			_format = _mFile.OptionsViewDate.Default;

			_goalsListAfterUpdateAssignedTask = new List<ProjectGoalModel>();
			_textStyle = new TextStyle("Verdana", 8, 0, 16, 1, false, false, false);

			CriteriaList = new List<string>();
			// Concatenating with an empty string guarantees Currency is a string even when the
			// symbol is null.
			Currency = _mFile.CurrencySettings.CurrencySymbol + "";
			// The clone gives the dialog its own format instance for all cost parsing and
			// formatting.
			FileCurrencyFormat = (System.Globalization.NumberFormatInfo)_mFile.CurrencyFormat.Clone();

			NoRestriction = !_mFile.RestrictionManager.AreAnyRestriction;
			DefaultEndTime = _mFile.DateTimeSettings.DefaultEndTimeAsDate;

			// Keeps today's date and takes the time of day from the default end time; a default
			// end of 17:00 gives today at 17:00:00.
			DefaultMppDate = new MPPDate(_mFile, new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, DefaultEndTime.Hour, DefaultEndTime.Minute, DefaultEndTime.Second, DefaultEndTime.Millisecond));

			Initialize ();
		}

		public ProjectGoalsDialog(ObjCRuntime.NativeHandle handle) : base(handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public ProjectGoalsDialog(NSCoder coder) : base(coder)
		{
			Initialize ();
		}

		void Initialize () {
		}


		public override void WindowDidLoad ()
		{
			// Moves focus to the content view, logs the opening and centers the window.
			base.WindowDidLoad ();
			Window.MakeFirstResponder (Window.ContentView);

			Tracking.Track_DialogOpened(GetType().Name);
			Window.Center ();
		}

		public override void AwakeFromNib ()
		{
			// InitializeLanguage must run before InitializeGrid because filling the criterion
			// cells compares against EndsBeforeString and CostsLessThanString and uses
			// CriteriaList.
			base.AwakeFromNib ();

			InitializeLanguage ();
			InitializeGrid ();
			InitializeDialogButtonsActions ();

			// With restrictions, the close button moves into OK's place and OK is hidden, so the
			// dialog can only be left without saving.
			if (_mFile.RestrictionManager.AreAnyRestriction)
			{
				closeButton.Frame = okButton.Frame;
				okButton.Hidden = true;

				// NoRestriction is false inside this branch, so outside viewer mode the protection
				// warning is shown.
				if (!AppDelegate.IsProjectViewer)
				protectWarningLabel.Hidden = NoRestriction;
			}
		}

		// Initialize grid and grid properties to draw grid
		private void InitializeGrid () {
			grid.CanEdit = NoRestriction;
			grid.canReorderRowsByDraggingColumn = -1;
			grid.canResizeColumns = false;
			grid.canReorderColumns = false;
			grid.canSelectCells = true;
			grid.canSelectMultipleCells = false;
			grid.canSelectColumns = false;
			grid.canSelectMultipleCells = false;
			grid.parentFile = _mFile;
			grid.IsProjectGoalsDialog = true;
			grid.canAppend = true;

			grid.headerContent = new List<GridCellViewModelPackage> ();
			var goalName = new GridCellViewModelPackage();
			var nameColumn = new GridCellViewModelPackage();
			var criteria = new GridCellViewModelPackage();
			var criteriaValue = new GridCellViewModelPackage ();
			var status = new GridCellViewModelPackage();

			goalName.text = _lang.ValueForKey("KGoal_Name");
			nameColumn.text = _lang.ValueForKey("kTaskFieldColumn_Name");
			criteria.text = _lang.ValueForKey ("kCriteria");
			criteriaValue.text = _lang.ValueForKey("kValue_Goal");
			status.text = _lang.ValueForKey("kStatus_Goal");

			// The five widths are 20, 35, 18, 20 and 7 percent of the view width minus 20; a
			// 520-point scroll view gives 100, 175, 90, 100 and 35.
			NFloat gridWidth = grid.EnclosingScrollView.Frame.Width - 20;
			goalName.width = (int)(gridWidth * 20 / 100);
			nameColumn.width = (int)(gridWidth * 35 / 100);
			criteria.width = (int)(gridWidth * 18 / 100);
			criteriaValue.width = (int)(gridWidth * 20 / 100);
			status.width = (int)(gridWidth * 7 / 100);

			grid.RowHeight = 24;
			grid.headerHeight = 22;
			grid.headerContent.Add (goalName);
			grid.headerContent.Add (nameColumn);
			grid.headerContent.Add (criteria);
			grid.headerContent.Add (criteriaValue);
			grid.headerContent.Add (status);
			grid.headerContent.ForEach(header => header.isEditable = NoRestriction);

			goalName.dataType = MPPFieldType.STRING;
			criteriaValue.dataType = MPPFieldType.STRING;
			status.dataType = default(MPPFieldType);
			nameColumn.fieldType = 47; //(int)CustomFields.Hyperlink
			nameColumn.dataType = MPPFieldType.STRING;
			// Drop-down items are bare task names, ordered by ID, excluding unnamed tasks; cells
			// show "ID. Name", and GetTaskByTaskNameColumnValue accepts both forms.
			nameColumn.ItemList = _mFile.AllTasks.Cast<Task>().Where(t => t.Name != null && t.Name != "").OrderBy(t => t.ID).Select(t => t.Name).ToList();
			criteria.dataType = default(MPPFieldType);
			criteria.ItemList = CriteriaList;

			// Must come after the headers are built, because each new cell copies its header's
			// width and the task column copies headerContent[1].ItemList.
			InitializeCellValues();

			// Grid's events subscribing
			if (NoRestriction)
			{
				grid.ClickOnGrid += ClickOnGrid;
				grid.editingEnded += EndEditingGoalsGrid;
				grid.MovingWithKeys += MovingWithKeys;
				grid.MouseMovingInGrid += MouseMovingInGrid;
			}
		}

		// Grid events
		// Action for clickOnGrid event
		protected void ClickOnGrid(int row, int col, EditableGrid.EditableGridCell cellParameter)
		{
			// Arms EndEditingGoalsGrid, which ignores edits unless this flag or WasKeyPressed is
			// set.
			grid.NeedToUpdateGridCellValue = true;
			var point = new EditableGrid.GridPoint(row, col);

			grid.PreviousSelectedCell = grid.NewSelectedCell;
			// A row above -1 means a different cell was already selected; its pending edit is
			// committed before the selection moves.
			if (grid.NewSelectedCell.Row > -1 && !grid.NewSelectedCell.Equals(point))
			{
				var previousEditedCol = grid.NewSelectedCell.Col;
				var cell = grid.GetView(previousEditedCol, grid.NewSelectedCell.Row, false) as EditableGrid.EditableGridCell;

				var updateValueInCell = true;

				if (cell != null)
				{
					cell.fieldEditor.IsForProjectGoals = true;
					// The task column is committed only when its drop-down exists, and the
					// criterion column only when its combo box exists and has completed, so
					// half-typed criterion text is not pushed.
					if (previousEditedCol == 1)
						updateValueInCell = cell.fieldEditor.MPPFiledDropDown != null;
					else if (previousEditedCol == 2)
					{
                        updateValueInCell = cell.fieldEditor.MPPFieldMyNSComboBox != null && cell.fieldEditor.MPPFieldMyNSComboBox.Completes;
                        cell.fieldEditor.IsForProjectGoals = true; // During the initialize value is set to false
                        if (updateValueInCell)
                            cell.fieldEditor.CloseEditor(); // In case press enter before editing was ended
					}

					if (updateValueInCell)
						cell.fieldEditor.OnDidEditing(null);
				}
			}

			// NewSelectedCell changes only after the commit, so an edit that reaches
			// EndEditingGoalsGrid still matches the previously selected cell and is accepted.
			grid.NewSelectedCell = point;
			SetUpEditorForColumnBeforeStartEditing(row, col, cellParameter);
		}

		// Action for grid event MovingWithKeys
		protected void MovingWithKeys(NSEvent theEvent)
		{
			// The selection focus wins over the mouse position; e.g. a mouse column equal to the
			// header count (5) fails the check and editing is not set up.
			int row, col;
			var isValidCellForEditing = true;

			grid.WasKeyPressed = grid.NeedToUpdateGridCellValue = true;
			if (grid.SelectionFocus != null)
			{
				row = grid.SelectionFocus.row;
				col = grid.SelectionFocus.col;
			}
			else
			{
				var point = grid.ConvertPointFromView(theEvent.LocationInWindow, null);
				row = (int)grid.GetRow(point);
				col = (int)grid.GetColumn(point);
				isValidCellForEditing = row >= 0 && col >= 0 && col < grid.headerContent.Count;
			}

			if (isValidCellForEditing)
			{
				grid.PreviousSelectedCell = grid.NewSelectedCell;
				grid.NewSelectedCell = new EditableGrid.GridPoint(row, col);
				SetUpEditorForColumnBeforeStartEditing(row, col, null);
			}
		}

		// Set up editor parameters before editing start
		private void SetUpEditorForColumnBeforeStartEditing(int row, int col, EditableGrid.EditableGridCell cellParameter)
		{
			// Prefers the live cell view and falls back to the clicked cell only when it is at the
			// requested coordinates, so a stale cell is never configured.
			var cell = grid.GetView(col, row, false) as EditableGrid.EditableGridCell;
			if (cell == null && cellParameter != null)
			{
				cell = cellParameter;
				if (cell.col != col || cell.row != row)
				  return;
			}

			if (cell != null)
			{
				cell.fieldEditor.isEditable = true;
				cell.fieldEditor.IsForProjectGoals = true;
				cell.fieldEditor.ParentGrid = grid;

				// The task column editor stays open and edits as a string.
				if (col == 1)
				{
					cell.fieldEditor.NeverCloseEditor = true;
					cell.fieldEditor.fieldType = 47;
					cell.fieldEditor.mppDataType = MPPFieldType.STRING;
				}
				else if (col == 2)
				{
					cell.fieldEditor.ItemList = CriteriaList;
					cell.fieldEditor.mppDataType = default(MPPFieldType);
					cell.fieldEditor.isEditable = true;
				}
				else if (col == 3)
				{
					// The value column is locked by default and unlocked only when the row exists
					// and already has a criterion, so a value cannot be typed before choosing a
					// criterion.
					grid.headerContent[col].isEditable = false;
					cell.fieldEditor.mppDataType = default(MPPFieldType);
					if (IsValidRow(row) && ValidCriteriaCell(row))
					{
						grid.headerContent[col].isEditable = true;

						// The editor type follows the criterion in column 2: "ends before" edits a
						// date, and any other non-empty criterion edits a cost.
						if (grid.gridContent[row][col - 1].text.Equals(EndsBeforeString))
						{
							cell.fieldEditor.mppDataType = MPPFieldType.MPPDate;
							cell.fieldEditor.fieldType = (int)MPPFieldType.MPPDate;
							cell.fieldEditor.mppData = DefaultMppDate;
							// Existing text is parsed into the editor's date; when parsing returns
							// DateTime.MinValue the editor keeps DefaultMppDate.
							if (!string.IsNullOrEmpty(cell.fieldEditor.StringValue))
							{
								var deadlineDate = GetRightDeadlineDate(cell.fieldEditor.StringValue);
								if (deadlineDate != DateTime.MinValue)
								{
									cell.fieldEditor.mppData = new MPPDate(_mFile, deadlineDate.ToString(), false);
								}
							}
						}
						else
						{
							cell.fieldEditor.mppDataType = MPPFieldType.MPPCost;
							cell.fieldEditor.fieldType = (int)MPPFieldType.MPPCost;
						}
					}
				}
			}
		}

		// Action for event editingEnded
		protected void EndEditingGoalsGrid(int row, int column, string newValue)
		{
			// An edit is taken only if a click or key press armed a flag and the edit belongs to
			// NewSelectedCell; anything else just reloads the grid, which redraws the cells from
			// gridContent.
			if (!(grid.NeedToUpdateGridCellValue || grid.WasKeyPressed) || (row != grid.NewSelectedCell.Row || column != grid.NewSelectedCell.Col))
			{
				grid.ReloadData();
				return;
			}
			// Clearing both flags means a repeated editingEnded for the same interaction falls
			// into the reload branch above.
			grid.NeedToUpdateGridCellValue = grid.WasKeyPressed = false;

			// The stored text is read before any change so it can be compared with the new value
			// and used to find a reassigned task.
			var goalPreviousValue = "";
			if (grid.gridContent.Count > row && grid.gridContent[row] != null && grid.gridContent[row][column] != null && !string.IsNullOrEmpty(grid.gridContent[row][column].text))
				goalPreviousValue = grid.gridContent[row][column].text;

			// A value unchanged after trimming returns without touching status; "Goal A " against
			// "Goal A" returns here.
			if (!string.IsNullOrEmpty(goalPreviousValue) && !string.IsNullOrEmpty(newValue) && (string.IsNullOrEmpty(goalPreviousValue.Trim()) && string.IsNullOrEmpty(newValue.Trim()) || goalPreviousValue.Trim().Equals(newValue.Trim())))
				return;

			// A blank new value clears the cell; clearing the criterion also clears the value,
			// because that value's meaning depends on the criterion.
			if (!string.IsNullOrEmpty(goalPreviousValue) && (string.IsNullOrEmpty(newValue) || string.IsNullOrEmpty(newValue.Trim())))
			{
				grid.SetValueForCell(row, column, "" + "", _textStyle);
				if (column == 2)
					grid.gridContent[row][3].text = "";

			}
			else if (!string.IsNullOrEmpty(newValue) && !string.IsNullOrEmpty(newValue.Trim()))
			{
				switch (column)
				{
					case 1:
						// Unknown task text leaves the cell as it was; a match is shown as "ID.
						// Name", e.g. task ID 7 named Design becomes "7. Design".
						var task = GetTaskByTaskNameColumnValue(_mFile, newValue);
						if (task == null)
							break;	// If task for goal wasn't found => don't change a cell value

						grid.SetValueForCell(row, column, "" + task.ID + ". " + (!string.IsNullOrEmpty(task.Name) ? task.Name : ""), _textStyle);

						// Edit assigned task name dependent goal if it needs
						if (!string.IsNullOrEmpty(goalPreviousValue) && ValidCriteriaCell(row))
						{
							// Get previous goal criteria 
							var prevCriteria = grid.gridContent[row][2].text;
							var previousTask = GetTaskByTaskNameColumnValue(_mFile, goalPreviousValue);
							// When a row with a valid criterion moves to another task, the old
							// task's unique ID and criterion are recorded; OK passes this list to
							// DeleteTaskFieldValueAfterDeleteItsGoal.
							if (previousTask != null && task.UniqueID != previousTask.UniqueID && ValidCriteriaCellStringValue(prevCriteria))
							{
								_goalsListAfterUpdateAssignedTask.Add(new ProjectGoalModel
								{
									TaskUniqueId = previousTask.UniqueID,
									Criteria = prevCriteria.Equals(EndsBeforeString) ? ProjectGoalCriteriaType.EndsBefore : ProjectGoalCriteriaType.CostsLessThan
								});
							}
						}

						break;
					case 2:
						if (!ValidCriteriaCellStringValue(newValue))
							break;	// Ignore not valid criteria

						// Choosing a criterion empties the value cell, since a date cannot stand
						// as a cost or the reverse.
						grid.SetValueForCell(row, column, newValue, _textStyle);
						grid.gridContent[row][3].text = "";
						grid.gridContent[row][3].isEditable = true;
						break;
					case 3:
						var goalCriteriaCell = grid.gridContent[row][2];
						if (goalCriteriaCell != null)
						{
							var goalCriteria = goalCriteriaCell.text;
							if (!string.IsNullOrEmpty(goalCriteria))
							{
								if (goalCriteria.Equals(EndsBeforeString))
								{
									// An unparsable date leaves the cell unchanged; a parsed date
									// is stored both as text and as mppData, which
									// ConvertRowToGoal falls back on.
									var deadline = GetRightDeadlineDate(newValue);
									if (deadline != DateTime.MinValue)
									{
										var mppDate = new MPPDate(_mFile, deadline);
										grid.SetValueForCell(row, column, mppDate.ToString(_format), _textStyle);
										grid.gridContent[row][3].mppData = mppDate;

									}

								}
								else if (grid.gridContent[row][2].text.Equals(CostsLessThanString))
								{
									// A failed or negative parse leaves the cell unchanged; zero
									// writes an empty cell, which then counts as incomplete. With
									// a "$" symbol and dot decimals, "$1,250" becomes 1250 and is
									// shown in the file's currency format.
									var maxCost = GetRightMaxCostValue(newValue);
									if (maxCost >= 0)
									{
										var costString = maxCost == 0 ? "" : new MPPCost(_mFile, maxCost).Cost.ToString("C", FileCurrencyFormat);
										grid.SetValueForCell(row, column, costString, _textStyle);
									}

								}
							}
						}
						break;
				}
			}

			// Column 0 has no case above; its trimmed text is stored here. Other editable columns
			// rebuild the goal without requiring a name and refresh the status icon.
			if (column == 0)
			{
				grid.SetValueForCell(row, column, (!string.IsNullOrEmpty(newValue) ? newValue.Trim() : "") + "", _textStyle);
			}
			else if(column != 4)
			{
				var goal = ConvertRowToGoal(row, true);
				SetStatusIfNeed(goal, row);
			}
			grid.Populate();
			grid.ReloadData();
		}

		// Set grid values at first time
		private void InitializeCellValues()
		{
			// Builds one five-cell row per stored goal, in stored order.
			grid.gridContent = new List<List<GridCellViewModelPackage>>();

			foreach (var goal in _mFile.ProjectGoalsList.GetViewModel().ProjectGoalsList)
			{
				var criteria = goal.Criteria;
				var row = new List<GridCellViewModelPackage> ();

				for (var i = 0; i < 5; i++)
				{
					var cell = new GridCellViewModelPackage();
					cell.width = grid.headerContent[i].width;
					cell.textStyle = _textStyle;
					cell.textAlignment = 1;
					cell.isEditable = true;
					cell.text = "";

					switch (i)
					{
						case 0:
							cell.text = goal.GoalName;
							cell.dataType = MPPFieldType.STRING;
							break;
						case 1:
							// The stored goal refers to a task by UniqueID but the cell shows the
							// display ID; a missing task leaves an empty cell.
							var task = (Task)((List<object>)_mFile.AllTasks).Find(t => ((Task)t).UniqueID == goal.TaskUniqueId);
							cell.text = task != null ? 
								task.ID + ". " + (!string.IsNullOrEmpty(task.Name) ? task.Name : "")  
								: "";
							cell.dataType = default(MPPFieldType);
							cell.ItemList = grid.headerContent[1].ItemList;
							cell.isListStrict = true;
							break;
						case 2:
							// A criterion other than the two known types shows as empty.
							cell.text = criteria.Equals(ProjectGoalCriteriaType.EndsBefore) ? EndsBeforeString :
								criteria.Equals(ProjectGoalCriteriaType.CostsLessThan) ? CostsLessThanString :
								"";
							cell.dataType = default(MPPFieldType);
							cell.ItemList = CriteriaList;
							break;
						case 3:
							cell.isEditable = true;
							if (criteria.Equals(ProjectGoalCriteriaType.EndsBefore))
							{
								cell.dataType = MPPFieldType.MPPDate;
								// DateTime.MinValue marks a missing deadline: the text stays empty
								// and the editor starts at DefaultMppDate.
								cell.text = goal.DeadlineCriteriaValue != DateTime.MinValue ?
									new MPPDate(_mFile, goal.DeadlineCriteriaValue.ToString(), false).ToString(_format)
									: "";
								cell.mppData = goal.DeadlineCriteriaValue != DateTime.MinValue ? 
									new MPPDate(_mFile, goal.DeadlineCriteriaValue.ToString(), false) 
									: DefaultMppDate;
							}
							else if (criteria.Equals(ProjectGoalCriteriaType.CostsLessThan))
							{
								cell.dataType = MPPFieldType.MPPCost;
								cell.fieldType = (int)MPPFieldType.MPPCost;
								// A cost of -1 marks a missing limit; any larger value is shown
								// formatted.
								cell.text = goal.CostCriteriaValue > -1 ? 
									new MPPCost(_mFile, goal.CostCriteriaValue).Cost.ToString("C", FileCurrencyFormat)
									: "";
							}
							else
							{
								// With no criterion the value cell is locked.
								cell.dataType = default(MPPFieldType);
								cell.isEditable = false;
							}
							break;
						case 4:
							cell.dataType = default(MPPFieldType);
							// The icon comes from the stored Status flag; it is recomputed only
							// after a later edit.
							cell.barImage = goal.Status ? "goalsSucces.png" : "deadline.gif";
							cell.isEditable = false;
							break;
					}
					row.Add(cell);
				}
				grid.gridContent.Add(row);
			}
			grid.Populate();
		}

		// Set status if need
		private StatusType SetStatusIfNeed(ProjectGoalModel goal, int row)
		{
			// Clears the status icon first and sets it again only when the goal resolves to a task
			// and has a usable value; otherwise the cell stays blank and Default is returned.
			var isGoalAchieved = false;
			var canSetStatus = false;
			var status = StatusType.Default;

			if (IsValidRow(row))
				grid.gridContent[row][4].barImage = "";

			// A null goal (an incomplete row) just leaves the status blank.
			if (goal != null && goal.TaskUniqueId > -1)
			{
				var task = ((List<object>)_mFile.AllTasks).Find(t => ((Task)t).UniqueID == goal.TaskUniqueId);
				if (task != null)
				{
					if (goal.Criteria.Equals(ProjectGoalCriteriaType.EndsBefore))
					{
						var taskFinishDate = ((Task)task).Finish.Date;
						var goalValue = goal.DeadlineCriteriaValue;

						if (goalValue != DateTime.MinValue && !string.IsNullOrEmpty(goalValue.ToString()) && goalValue.ToString() != NaString)
						{
							canSetStatus = true;
							// Achieved when the task finishes at or before the deadline.
							isGoalAchieved = taskFinishDate <= goalValue;
						}
					}
					else
					{
						var taskCost = ((Task)task).Cost.Cost;
						var goalValue = goal.CostCriteriaValue;

						if (goalValue > -1)
						{
							canSetStatus = true;
							// Achieved when the task cost is at most the limit; cost 900 against a
							// limit of 1000 is achieved.
							isGoalAchieved = taskCost <= goalValue;
						}
					}

					if (canSetStatus)
					{
						grid.gridContent[row][4].barImage = isGoalAchieved ? "goalsSucces.png" : "deadline.gif";
						status = isGoalAchieved ? StatusType.Achieved : StatusType.NotAchieved;
					}
				}

			}

			return status;
		}

		// Convert grid row to a Goal
		private ProjectGoalModel ConvertRowToGoal(int row, bool forStatus = false)
		{
			// Returns null as soon as any of columns 0 to 3 is empty or unparsable; forStatus
			// starts at column 1 so a missing goal name does not block status.
			if (!IsValidRow(row)) return null;

			var goal = new ProjectGoalModel();
			var rowCells = grid.gridContent[row];
			for (var i = forStatus ? 1 : 0; i < 4; i++)
			{
				var value = rowCells[i].text;
				if (string.IsNullOrEmpty(value))
					return null;

				switch (i)
				{
					case 0:
						goal.GoalName = value;
						break;
					case 1:
						var task = GetTaskByTaskNameColumnValue(_mFile, value);
						if (task != null)
						{
							goal.TaskUniqueId = task.UniqueID;
							goal.TaskName = !string.IsNullOrEmpty(task.Name) ? task.Name : "";
						}
						else
							return null;

						break;
					case 2:
						if (value.Equals(EndsBeforeString))
							goal.Criteria = ProjectGoalCriteriaType.EndsBefore;
						else if (value.Equals(CostsLessThanString))
							goal.Criteria = ProjectGoalCriteriaType.CostsLessThan;
						else
							return null;

						break;
					case 3:
						// Relies on column 2 having set Criteria earlier in this same loop.
						if (goal.Criteria.Equals(ProjectGoalCriteriaType.EndsBefore))
						{
							var deadline = GetRightDeadlineDate(value);
							if (deadline != DateTime.MinValue)
							{
								goal.DeadlineCriteriaValue = deadline;
								goal.CostCriteriaValue = -1m;
							}
							else
							{
								// When the text no longer parses, the date stored in the cell's
								// mppData is used instead.
								var mppDate = grid.gridContent[row][3].mppData as MPPDate;
								if (mppDate != null)
								{
									goal.DeadlineCriteriaValue = (DateTime)mppDate;
									goal.CostCriteriaValue = -1m;
								}
								else
									return null;
							}
						}
						else
						{
							var costCriteria = GetRightMaxCostValue(value);
							// Zero is accepted here; only a failed parse (-1) rejects the row.
							if (costCriteria > -1)
							{
								goal.DeadlineCriteriaValue = DateTime.MinValue;
								goal.CostCriteriaValue = costCriteria;
							}
							else
								return null;
						}
						break;
				}
			}

			return goal;
		}

		// Initialize OK, Cancel buttons actions
		private void InitializeDialogButtonsActions()
		{
			closeButton.Activated += (sender, e) => 
			{
				Close();
			};

			deleteRowButton.Activated += (sender, e) => 
			{
				CommonRowManagement(false);
			};

			insertRowButton.Activated += (sender, e) => 
			{
				CommonRowManagement(true);
			};

			// Opens Goals help page
			helpBtn.Activated += (sender, e) => 
			{
				MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(ExternalFunkLinkBuilder.FunkEnum.settingsProjectGoalsSummary));
			};

			// Work on OK button click
			okButton.Activated += (sender, e) =>
			{
				// Nothing is saved when restrictions exist.
				if (NoRestriction)
				{
				// Check if can get data from all rows
				if (CanGetData())
				{
					// Save test goal result in the MppFile
					var goalsList = GetCreatedGoals();

						// check rows for a problem - if have some rows but some goal is null - do not continue saving, incorrect rows
						if (grid.gridContent.Count > 0 && goalsList == null)
						{
							ShowGoalsSaveAlert();
							return;
						}

						var updatedAssignedTaskItems = GetGoalsListAfterUpdateAssignedTask();

						// Task fields tied to goals that were removed or reassigned are cleared
						// before the new list is stored.
						_mFile.DeleteTaskFieldValueAfterDeleteItsGoal(goalsList, updatedAssignedTaskItems);

						// Delete porojectGoal duplicates
						if (goalsList.Count > 1)
						{
							// Goals are grouped by criterion and task unique ID and one goal per
							// group is kept, so two "ends before" goals on the same task store
							// only one.
							var trimmedGoalsList = new HashSet<ProjectGoalModel> (goalsList)
							                       .GroupBy (goal => new {goal.Criteria, goal.TaskUniqueId})
							                       .Select (goal => goal.First())
							                       .ToList ();
							_mFile.ProjectGoalsList.SetProjectGoalsList(trimmedGoalsList);

						}
						else
						{
							_mFile.ProjectGoalsList.SetProjectGoalsList(goalsList);
						}
						// Task fields are rewritten from the list the file now holds, not from
						// goalsList.
						_mFile.UpdateTaskFieldDependingOnDefinedGoal(_mFile.ProjectGoalsList.GetViewModel().ProjectGoalsList);

					OkButtonActivated?.Invoke();
					Close();
				}
				else
				{
					ShowGoalsSaveAlert();
				}
				}
			};
		}

		//  =============== Another methods ==================	

		private void ShowGoalsSaveAlert()
		{
			// Modal warning shown when rows are incomplete; the dialog stays open afterwards.
			var Alert = new NSAlert()
			{
				AlertStyle = NSAlertStyle.Warning,
				InformativeText = _lang.ValueForKey("kGoal_Definition_Alert"),
				MessageText = _lang.ValueForKey("kProject_Goals"),
			};
			Alert.AddButton (_lang.ValueForKey("kOK").Replace("&", ""));
			Alert.RunModal ();
		}

		// Make tooltip for grid if mouse move above Status column
		private void MouseMovingInGrid(NSEvent theEvent)
		{
			// Tooltips are reset on every move and set only over the status column.
			grid.RemoveAllToolTips();
			var localPoint = grid.ConvertPointFromView(theEvent.LocationInWindow, null);

			var row = (int)grid.GetRow(localPoint);
			var col = (int)grid.GetColumn(localPoint);

			if (row >= 0 && col == 4)
			{
				var status = GetStringStatusForCurrentGoal (row);
				if (!string.IsNullOrEmpty(status))
                    grid.ToolTip = status;
			}
		}

		// Get status for tooltip
		private string GetStringStatusForCurrentGoal (int row)
		{
			// Calling SetStatusIfNeed also refreshes the row's status icon as a side effect.
			var goal = ConvertRowToGoal (row, true);
			if (goal != null && ValidGoal(goal, true))
			{
				var task = (Task)((List<object>)_mFile.AllTasks).Find(t => ((Task)t).UniqueID == goal.TaskUniqueId);
				if (task != null)
				{
					var status = SetStatusIfNeed(goal, row);
					if (!status.Equals(StatusType.Default))
					{
						var isGoalAchieved = status.Equals(StatusType.Achieved);
						if (goal.Criteria.Equals(ProjectGoalCriteriaType.EndsBefore))
							return _lang.ValueForKey (isGoalAchieved ? "kReports_Task_OnSchedule_Message" : "kReports_Task_Late_Message")
								.Replace ("%1", _lang.ValueForKey (task.UniqueID == 0 ? "TASK_PROJECT" : "kTask").ToString ())
								.Replace ("%2", task.Name)
								.Replace ("%3", task.Finish.ToString (_format))
								.Replace ("%4", new MPPDate (_mFile, goal.DeadlineCriteriaValue.ToString (), false).ToString (_format));
						else
							return _lang.ValueForKey (isGoalAchieved ? "kReports_Task_On_Budget_Message" : "kReports_Task_OverBudget_Message")
								.Replace ("%1", _mFile.Lang.ValueForKey (task.UniqueID == 0 ? "TASK_PROJECT" : "kTask").ToString ())
								.Replace ("%2", task.Name)
							    .Replace("%3", task.Cost.Cost.ToString("C", FileCurrencyFormat))
							    .Replace("%4", new MPPCost(_mFile, goal.CostCriteriaValue.ToString()).Cost.ToString("C", FileCurrencyFormat));
					}
				}
			}

			return string.Empty;
		}

		// Initialize translate language strings
		private void InitializeLanguage()
		{
			// Form title
			Window.Title = _lang.ValueForKey("kProject_Goals");

			NaString = _lang.ValueForKey("kDate_NotAvailable");
			EndsBeforeString = _lang.ValueForKey("kEnds_Before");
			CostsLessThanString = _lang.ValueForKey("kCosts_Less_Than");
			// The list order is "ends before" first, then "costs less than".
			CriteriaList.Add(AppDelegate.lang.HPVDictionary["kEnds_Before"] + "");
			CriteriaList.Add(AppDelegate.lang.HPVDictionary["kCosts_Less_Than"] + "");

			// Buttons
			closeButton.Title = _lang.ValueForKey("kFile_Close").Replace("&", "");
			helpBtn.Title = _lang.ValueForKey("kHelp").Replace ("&", "");
			okButton.Title = _lang.ValueForKey ("kOK").Replace ("&", "");
			insertRowButton.Title = _lang.ValueForKey("kFRMTable_InsertRow").Replace("&", "");
			deleteRowButton.Title = _lang.ValueForKey("kFRMTable_DeleteRow").Replace("&", "");

			protectWarningLabel.StringValue = _lang.ValueForKey("kProtectEditing_MakeChange") + "";
		}


		// Override: parent control buttons actions
		public override void KeyDown (NSEvent theEvent)
		{
			// The grid handles keys first; only unhandled keys reach the base class.
			if (grid != null && grid.PerformKeyDown (theEvent))
				return;

			base.KeyDown (theEvent);
		}

		// Parse string to get deadline date
		private DateTime GetRightDeadlineDate(string stringDate)
		{
			// Tries the field editor's ParseDate first, treating an exception as
			// DateTime.MinValue, then falls back to MPPDate's parsing; callers treat
			// DateTime.MinValue as failure.
			DateTime deadline;
			try
			{
				var goalEditField = new MPPFieldEditor(this.Handle) {parentFile = _mFile};
				goalEditField.ParseDate(stringDate, out deadline, false);
			}
			catch(Exception)
			{
				deadline = DateTime.MinValue;
			}
			// If previous method wasn't able to parse date -> try to get date throw MPPDate method
			return deadline != DateTime.MinValue ? 
				deadline : 
				new MPPDate(_mFile, stringDate, false).Date;
		}

		// Get max cost valuefrom grid cost value
		private decimal GetRightMaxCostValue(string value)
		{
			// Strips the currency symbol, then parses with the file's format in currency style,
			// then with the current culture; -1 means both failed.
			decimal maxCost;
			var costText = value.Replace(Currency, "");
			return decimal.TryParse(costText, System.Globalization.NumberStyles.Currency, FileCurrencyFormat, out maxCost) || decimal.TryParse(costText, out maxCost) ? maxCost : -1m;
		}

		/// <summary>
		/// Finds a run of digits followed by a dot, as in "7. Design"; only group 1 is read.
		/// </summary>
		public static readonly Regex TaskUniqueIdAndNameRegex = new Regex(@"([0-9]+\.)(.*?)", RegexOptions.CultureInvariant);
		/// <summary>
		/// Returns a one-entry dictionary from the leading number to the trimmed lower-case rest,
		/// so "7. Design" gives {7: "design"}; text without that pattern gives null.
		/// </summary>
		private static Dictionary<int, string> GetSeparatedTaskNameAndId(string name)
		{
			var result = TaskUniqueIdAndNameRegex.Match(name);
			if (result.Success)
			{
				var referredTaskNameAndUniqueId = new Dictionary<int, string>();

				var taskUniqueId = 0;
				var separatedId = result.Groups[1] + "";
				name = name.TrimStart(separatedId.ToCharArray());
				referredTaskNameAndUniqueId.Add(int.TryParse(separatedId.Replace(".", ""), out taskUniqueId) ? taskUniqueId : -1, TrimAndToLowerInvariant(name));

				return referredTaskNameAndUniqueId;
			}
			else
				return null;
		}

		public static string TrimAndToLowerInvariant(string str)
		{
			return str.Trim().ToLowerInvariant();
		}

		// Get task by value from columnTaskName
		public static Task GetTaskByTaskNameColumnValue(MPPFile file, string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;

			Task task = null;

			var referredTaskNameAndId = GetSeparatedTaskNameAndId(name);
			if (referredTaskNameAndId != null)
			{
				int taskId = referredTaskNameAndId.First().Key;
				if (taskId > -1)
				{
					task = file.AllTasks.Find(t => ((Task)t).ID == taskId) as Task;
					// A task found by ID with an empty name is kept without a name check.
					if (task != null && !string.IsNullOrEmpty(task.Name))
					{
						if (!TrimAndToLowerInvariant(task.Name).Equals(referredTaskNameAndId.First().Value))
							task = null;
					}
				}

				if (task == null)
				{
					task = file.AllTasks.Find(t => !string.IsNullOrEmpty(((Task)t).Name) && TrimAndToLowerInvariant(((Task)t).Name) == referredTaskNameAndId.First().Value) as Task;
				}
			}
       

			if (task == null)
			{
				task = file.AllTasks.Find(t => !string.IsNullOrEmpty(((Task)t).Name) && TrimAndToLowerInvariant(((Task)t).Name) == TrimAndToLowerInvariant(name)) as Task;
			}

			return task;
		}

		// Show dialog
		public void ShowDialog ()
		{
			// Returns without showing anything when the document lacks rights for project goals;
			// otherwise blocks until StopModal and then hides the window.
			if (! _document.CheckRightsForFunc(ToggleableFunctionalities.projectgoals)) return;

			NSApplication.SharedApplication.RunModalForWindow(Window);
			Window.OrderOut (this);
		}

		/// <summary>
		/// Stops Modal execution when the window is closed.
		/// </summary>
		/// <param name="notification">Notification.</param>
		[Export("windowWillClose:")]
		public void WindowWillClose(Foundation.NSNotification notification)
		{
			// Ends the RunModalForWindow loop so ShowDialog can continue.
			NSApplication.SharedApplication.StopModal();
		}

		// method to insert / delete row by the current grid's selection and the current button pressed:
		private void CommonRowManagement(bool forInsertAction)
		{
			// Acts only when a cell is selected, and commits that cell's pending edit first.
			if (grid.NewSelectedCell.Row > -1)
			{
				var row = grid.NewSelectedCell.Row;
				var col = grid.NewSelectedCell.Col;
				var cell = grid.GetView(col, row, false) as EditableGrid.EditableGridCell;

				if (cell != null)
				{
					cell.fieldEditor.OnDidEditing(null);
				}

				if (forInsertAction)
				{
					// Insert appends a row and shifts text down from the bottom; with rows A, B, C
					// and B selected, the result is A, blank, B, C.
					if (row < grid.gridContent.Count)
					{
						grid.gridContent.Add(CreateRow ());
						for (int i = grid.gridContent.Count - 1; i > row; i--)
						{
							for (int k = 0; k < 5; k++)
							{
								// Only cell text moves; other cell properties stay with their row
								// position.
								grid.SetValueForCell(i, k, grid.gridContent[i - 1][k].text, _textStyle);
								if (i == row + 1)
									grid.SetValueForCell(i - 1, k, "", _textStyle);
							}
						}
					}
					else
					{
						for (int i = row; i < grid.gridContent.Count; i++)
						{
							grid.gridContent.Add(CreateRow ());
						}
					}
						
				}
				else if (row < grid.gridContent.Count)
				{
					// Delete shifts text up one row from the selection, then removes the last row.
					for (int i = row; i < grid.gridContent.Count - 1; i++)
					{
						for (int k = 0; k < 5; k++)
						{
							grid.SetValueForCell(i, k, grid.gridContent[i + 1][k].text, _textStyle);
						}
					}
					grid.gridContent.Remove(grid.gridContent[grid.gridContent.Count - 1]);
				}
				grid.ReloadData();

				// Every row's status is recomputed because rows have moved, then the selection is
				// restored to the same coordinates.
				for (int i = 0; i < grid.gridContent.Count; i++)
				{
					SetStatusIfNeed(ConvertRowToGoal(i, true), i);
				}

				grid.DeselectAll();
				grid.SelectionFocus = new Coord(row, col);
				grid.SetSelectedStateForCell(row, col, true);
				grid.NewSelectedCell = new EditableGrid.GridPoint(row, col);
			}
		}

		// Create row for inserting
		private List<GridCellViewModelPackage> CreateRow()
		{
			// New rows start with a plain string value cell until a criterion is chosen, and a
			// locked status cell.
			var row = new List<GridCellViewModelPackage>();
			for (var i = 0; i < 5; i++)
			{
				var cell = new GridCellViewModelPackage
				{
					isEditable = true,
					textStyle = _textStyle
				};
				switch (i)
				{
					case 0:
					case 3:
						cell.dataType = MPPFieldType.STRING;
						break;
					case 1:
						cell.dataType = default(MPPFieldType);
						cell.fieldType = 14;
						break;
					case 2:
						cell.dataType = default(MPPFieldType);
						cell.ItemList = CriteriaList;
						break;
					case 4:
						cell.isEditable = false;
						break;
				}

				row.Add(cell);
			}
			return row;
		}

		// Checked all row cells depend on "insert or delete row"
		public bool CanGetData()
		{
			// An empty grid passes; otherwise every row must be either fully empty or have columns
			// 0 to 3 filled.
			if (grid.gridContent.Count == 0) return true;

			for (var i = 0; i < grid.gridContent.Count; i++)
			{
				if (!NonStringEmptyRowCellsValue(i))
					return false;
			}
			return true;
		}

		// Get all goals in the file
		public List<ProjectGoalModel> GetCreatedGoals()
		{
			// A null result means at least one non-empty row is incomplete or invalid.
			var goalsList = new List<ProjectGoalModel>();
			for (var i = 0; i < grid.gridContent.Count; i++)
			{
				if (!EmptyStringRow(i))
				{
					var goal = ConvertRowToGoal(i, false);

					if (goal == null) return null;

					goalsList.Add(goal);
				}
			}
			return goalsList;
		}

		// Check goal for empty
		public bool ValidGoal(ProjectGoalModel goal, bool checkGoalForStatusTooltip = false)
		{
			// checkGoalForStatusTooltip waives the name requirement; the value check then depends
			// on the criterion: a cost of at least 0, or a deadline other than DateTime.MinValue.
			if (goal.TaskUniqueId > -1 && ((!string.IsNullOrEmpty(goal.GoalName) && !string.IsNullOrEmpty(goal.GoalName.Trim())) || checkGoalForStatusTooltip))
			{
				return goal.Criteria.Equals(ProjectGoalCriteriaType.CostsLessThan)
				       ? goal.CostCriteriaValue >= 0
				       : goal.DeadlineCriteriaValue != DateTime.MinValue;
			}
			return false;
		}

		// Get list of changed goals
		public List<ProjectGoalModel> GetGoalsListAfterUpdateAssignedTask()
		{
			// Returns the list field itself, which collects old task assignments made during this
			// session.
			return _goalsListAfterUpdateAssignedTask;
		}

		// Check row for validaty
		private bool IsValidRow(int row)
		{
			return grid.gridContent.Count > row && grid.gridContent[row] != null;
		}

		// Avoid NullReference expections - check cell for existance from Criteria
		private bool ValidCriteriaCell(int row)
		{
			// Checks only that criterion text is present, not that it is a known criterion.
			return grid.gridContent[row][2] != null && NonStringEmptyCellValue(row, 2);
		}

		// Check criteria for valuable values from string criteria values
		private bool ValidCriteriaCellStringValue(string value)
		{
			return value.Equals(EndsBeforeString) || value.Equals(CostsLessThanString);
		}

		// Check cell for empty
		private bool NonStringEmptyCellValue(int row, int col)
		{
			return !string.IsNullOrEmpty(grid.gridContent[row][col].text);
		}

		// Check row for empty
		private bool EmptyStringRow(int row)
		{
			// Checks columns 0 to 3; the status column is excluded by stopping one short of the
			// header count.
			for (int i = 0; i < grid.headerContent.Count - 1; i++)
			{
				if (NonStringEmptyCellValue(row, i))
					return false;
			}
			return true;
		}

		// Check row cells for nonempty
		private bool NonStringEmptyRowCellsValue(int row)
		{
			// True for rows that are entirely empty or fully filled; a row with only a name
			// returns false.
			if (!IsValidRow(row)) return false;
			if (EmptyStringRow(row)) return true;

			for (int i = 0; i < grid.headerContent.Count - 1; i++)
			{
				if (!NonStringEmptyCellValue(row, i))
					return false;
			}
			return true;
		}

		[Outlet]
		private NSButton closeButton { get; set; }

		[Outlet]
		private NSButton deleteRowButton { get; set; }

		[Outlet]
		private EditableGrid grid { get; set; }

		[Outlet]
		private NSButton helpBtn { get; set; }

		[Outlet]
		private NSButton insertRowButton { get; set; }

		[Outlet]
		private NSButton okButton { get; set; }

		[Outlet]
		private NSTextField protectWarningLabel { get; set; }

		/// <summary>
		/// Disposes each connected outlet and sets it to null.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (closeButton != null)
			{
				closeButton.Dispose();
				closeButton = null;
			}

			if (grid != null)
			{
				grid.Dispose();
				grid = null;
			}

			if (deleteRowButton != null)
			{
				deleteRowButton.Dispose();
				deleteRowButton = null;
			}

			if (helpBtn != null)
			{
				helpBtn.Dispose();
				helpBtn = null;
			}

			if (okButton != null)
			{
				okButton.Dispose();
				okButton = null;
			}

			if (insertRowButton != null)
			{
				insertRowButton.Dispose();
				insertRowButton = null;
			}

			if (protectWarningLabel != null)
			{
				protectWarningLabel.Dispose();
				protectWarningLabel = null;
			}
		}

    }
}
