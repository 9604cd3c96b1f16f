/*
 * Provides a text field with a dropdown tree of the project's tasks, used to edit a task's
 * predecessors or successors or, in project-goals mode, to pick a single task. Initialize builds
 * an outline view fed by TasksTreeViewDataSource and TasksTreeViewDelegate, whose checkbox rows
 * set TaskNode.Checked. When the popover closes, TasksPickerPopoverDelegate rewrites the field
 * text from the checked nodes, or in goals mode dismisses with -1. Validation compares the text
 * with the relations the task had when the control was built and checks only the ids added since.
 * In goals mode, typing also autocompletes task IDs and names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using ValdeTra.Mpp;
using ValdeTra.support.Validators;
using Velvario.ProjectMac.CustomViews.TasksPicker.TreeView;

namespace Velvario.ProjectMac.CustomViews.TasksPicker
{
    [Register("PredecessorsPickerEditControl")]
    public class TasksPickerEditControl : TextFieldWithDropdown
    {
		public NSOutlineView TreeView { get; private set; }

		public readonly Task Task;
		private MPPFile _mFile;
		private PickerType pickerType;
		/// <summary>
		/// Receives the chosen task's UniqueID in goals mode, or -1 when the popover closes in that
		/// mode.
		/// </summary>
		public Action<int> Dismissed;
		private PredecessorsValidator m_Validator;
		/// <summary>
		/// Relation strings are captured at construction, before any edit, so GetExceptionIfExists
		/// can tell newly typed ids from existing ones. They are empty when there is no task or the
		/// list is null.
		/// </summary>
		private string _initialSuccessors;
		private string _initialPredecessors;

		#region Initialization

		#region Constructors
		public TasksPickerEditControl() { Initialize(); }
		public TasksPickerEditControl(CGRect frame) : base(frame) { Initialize(); }
		/// <summary>
		/// Initialize is not called here; a control loaded from a nib initializes in AwakeFromNib
		/// instead.
		/// </summary>
		public TasksPickerEditControl(NativeHandle handle) : base(handle) { }

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			Initialize();
		}

		/// <summary>
		/// Fields are assigned before Initialize because the data source, tree delegate and
		/// validator it creates read Task, pickerType, ProjectGoalsFlag and the file when they are
		/// built.
		/// </summary>
		public TasksPickerEditControl(MPPFile file, CGRect frame, Task task, EditableGrid editableGrid, PickerType type, Task checkedTask = null, bool projectGoalsFlag = false) : base(frame) 
		{
			Task = task;
			ProjectGoalsFlag = projectGoalsFlag;
			CheckedTask = checkedTask;
			ParentGrid = editableGrid;
			pickerType = type;
			_initialSuccessors = Task?.Successors != null ? Task.Successors.ToString() : "";
			_initialPredecessors = Task?.Predecessors != null ? Task.Predecessors.ToString() : "";
			_mFile = file;
			Initialize();
		}
		#endregion

		private void Initialize()
		{
			Completes = true;
			UsesDataSource = true;

			var scrollView = new NSScrollView(new CGRect(0, 0, 400, 300)) { BackgroundColor = NSColor.White };

			// A single fixed 400-point column with no header serves as the outline column, so rows
			// indent by nesting level.
			TreeView = new NSOutlineView(new CGRect(0, 0, 400, 300)) { BackgroundColor = NSColor.White, GridStyleMask = NSTableViewGridStyle.None, HeaderView = null };
			var column1 = new NSTableColumn("") { Editable = false, ResizingMask = NSTableColumnResizing.Autoresizing, Width = 400 };
			TreeView.AddColumn(column1);
			TreeView.OutlineTableColumn = column1;
			TreeView.DataSource = new TasksTreeViewDataSource(this, pickerType);
			var treeDelegate = new TasksTreeViewDelegate(this, pickerType);
			TreeView.Delegate = treeDelegate;

			// Only goals mode dismisses the editor as soon as a box is checked; in other modes the
			// checked tasks are read when the popover closes.
			if (ProjectGoalsFlag)
				treeDelegate.OnChecked += id => { DismissEditor(id); };

			scrollView.DocumentView = TreeView;

			var miniView = new CustomBackgroundNSView(new CGRect(0, 0, 400, 300)) { backgroundColor = NSColor.White };
			scrollView.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin;
			TreeView.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin;

			scrollView.Frame = miniView.Frame;
			miniView.AddSubview(scrollView);

			popupView = miniView;

			popover.Delegate = new TasksPickerPopoverDelegate(this);

			//// Setup validators.
			m_Validator = new PredecessorsValidator(_mFile, Task);
		}
		#endregion

		/// <summary>
		/// Text identical to the task's current relation string is accepted without validation.
		/// Empty text, and text whose newly added ids produce no exception type, are also valid.
		/// Otherwise errorMsg holds the message for that exception type in the file's language.
		/// </summary>
		public bool IsValid(out string errorMsg)
		{
			errorMsg = null;
			if (Task != null && !string.IsNullOrEmpty(StringValue))
			{
				if (pickerType == PickerType.Predecessors && StringValue == Task.Predecessors?.ToString())
					return true;
				if (pickerType == PickerType.Successors && StringValue == Task.Successors?.ToString())
					return true;
			}
			MPPPredecessorExceptionType exceptionType = GetExceptionIfExists();
			if (exceptionType == MPPPredecessorExceptionType.None)
				return true;
			errorMsg = new MPPPredecessorsException(exceptionType).GetPredecessorExceptionMessage(_mFile.Lang);
			return false;
		}

		/// <summary>
		/// Returns None in goals mode, when there is no task, or for blank text. Otherwise only ids
		/// added since the initial string are validated: initial "1,2" and text "2, 3" give {2,3}
		/// minus {1,2} = {3}, so only "3" reaches the validator. Removed ids are never checked.
		/// </summary>
		public MPPPredecessorExceptionType GetExceptionIfExists()
		{
			if (ProjectGoalsFlag || Task == null || string.IsNullOrWhiteSpace(StringValue))
				return MPPPredecessorExceptionType.None;

            var comparisionString = pickerType == PickerType.Predecessors ? _initialPredecessors : _initialSuccessors;
            var newIds = new HashSet<string>(StringValue.Split(',').Select(id => id.Trim()));
            var previousIds = new HashSet<string>(comparisionString.Split(',').Select(id => id.Trim()));

            // Find ids, which not exists in initial string.
            newIds.ExceptWith(previousIds);

            var newTasksString = String.Join(",", newIds);

            return m_Validator.GetPredecessorsExceptionsIfExists(Task, newTasksString);
		}	

	
		public void DismissEditor(int id)
		{
			Dismissed?.Invoke(id);
		}

		// Used to set up control state because
		// EditableNSTextField for some reason calls this
		// right BEFORE becomming first responder
		// in MakeFirstResponder.
		public void SetInitialState(bool selectText = true)
		{
			// Expanding first gives nested tasks row indices, so InitializeSelectedRow can find a
			// row for a task deep in the tree. When selectText is true all the text is selected;
			// when false the caret goes to the end.
			ExpandAll();
			InitializeSelectedRow();
			if (CurrentEditor != null)
				CurrentEditor.SelectedRange = selectText ? new NSRange(0, StringValue.Length) : new NSRange(StringValue.Length, 0);
		}

		/// <summary>
		/// Goals mode highlights the row of CheckedTask, matched by UniqueID; other modes highlight
		/// the row of the task being edited. Nothing is selected when no node matches.
		/// </summary>
		private void InitializeSelectedRow()
		{
			var nodes = GetAllTaskNodes();
			TaskNode node = null;
			if (ProjectGoalsFlag)
			{
				if (CheckedTask != null)
					node = nodes.FirstOrDefault(n => n.Task.UniqueID == CheckedTask.UniqueID);
			}
			else
			{
				node = nodes.FirstOrDefault(n => n.Task == Task);
			}

			if (node != null)
			{
				var row = TreeView.RowForItem(node);
				if (row >= 0)
				{
					TreeView.SelectRow(row, false);
					// Scrolls up to three rows past the selection, clamped to the last row, so a
					// few following rows also show: row 5 of 7 scrolls to row 6, and row 2 of 20
					// scrolls to row 5.
					TreeView.ScrollRowToVisible(Math.Max(row, Math.Min(row + 3, TreeView.RowCount - 1)));
				}
			}
		}

		/// <summary>
		/// Returns the checked tasks in tree pre-order.
		/// </summary>
		public Task[] GetTasks()
		{
			return GetSelectedTasks().ToArray();
		}

		private List<Task> GetSelectedTasks()
		{
			return GetAllTaskNodes().Where(node => node.Checked).Select(node => node.Task).ToList();
		}

		/// <summary>
		/// Flattens the tree depth-first in pre-order, each node before its children: roots A(B,C)
		/// and D give A, B, C, D. Without startNode it starts from the data source's top-level
		/// nodes, so TreeView.DataSource must be a TasksTreeViewDataSource.
		/// </summary>
		public List<TaskNode> GetAllTaskNodes(TaskNode startNode = null)
		{
			var result = new List<TaskNode>();
			foreach (var node in (startNode == null ? ((TasksTreeViewDataSource)TreeView.DataSource).Nodes : startNode.Nodes))
			{
				result.Add(node);
				result.AddRange(GetAllTaskNodes(node));
			}
			return result;
		}

		public void ExpandAll()
		{
			// Walks row indices from the top-level node count down to 1 and expands each item with
			// all its descendants. Going downward means that expanding a row, which inserts rows
			// below it, does not shift the rows still to be visited.
			for (int row = ((TasksTreeViewDataSource)TreeView.DataSource).Nodes.Count; row >= 1; row--)
			{
				TreeView.ExpandItem(TreeView.ItemAtRow(row), true);
			}
		}

		// This is for client-side predictive filtering
		public override void KeyUp(NSEvent theEvent)
		{
			// Autocomplete applies only in goals mode; other modes get base handling alone.
			if (!ProjectGoalsFlag) return;
			var keycode = theEvent.KeyCode;
			switch (keycode)
			{
				// These listed key codes get no suggestion and go straight to base handling.
				case 36: break;
				case 48: break;
				case 123: break;
				case 124: break;
				case 125: break;
				case 126: break;
				default:
					{
						if (theEvent.Characters.ToLower().Length == 0) return;
						try
						{
							Task nextTask = null;
							// A digit suggests a task by ID: the editor shows "ID. Name" with the
							// ". Name" part selected, so typing another digit replaces it. For
							// task 12 named Build the value is "12. Build" with the range (2, 7).
							if (Char.IsDigit(theEvent.CharactersIgnoringModifiers.ToLower(), 0))
							{
								int id = -1;
								// Characters holds only what this key produced; earlier digits are
								// joined in SuggestTaskById.
								if (int.TryParse(theEvent.Characters, out id) && id > -1)
								{
									nextTask = SuggestTaskById(id);
									if (nextTask != null)
									{
										var suffix = ". " + nextTask.Name;
										CurrentEditor.Value = nextTask.ID.ToString() + suffix;
										CurrentEditor.SelectedRange = new NSRange(nextTask.ID.ToString().Length, suffix.Length);
										return;
									}
								}
							}
							else 
							{ 
								// Other characters match, ignoring case, the first task in file
								// order whose trimmed name starts with the prefix. The editor then
								// shows the full name with the untyped tail selected: prefix "de"
								// and name "Design" give the range (2, 4).
								var prefix = GetPreffix(theEvent);
								if (!String.IsNullOrEmpty(prefix))
								{
									foreach (Task task in _mFile.AllTasks)
									{
										var nameString = task.Name;
										if (string.IsNullOrEmpty(nameString))
											continue;
										nameString = nameString.ToLowerInvariant().Trim();
										if (nameString.StartsWith(prefix))
										{
											nextTask = task;
											break;
										}
									}

									if (nextTask != null)
									{
										var name = nextTask.Name;
										CurrentEditor.Value = name;
										CurrentEditor.SelectedRange = new NSRange(prefix.Length, name.Length - prefix.Length);
										return;
									}
								}
							}
						}
						catch
						{

						}
						// Reached when no suggestion was applied or an exception was swallowed;
						// the key then goes to base handling.
						break;
					}
			}
			base.KeyUp(theEvent);
		}

		/// <summary>
		/// Combines the digits before the caret with the typed number; Location - 1 leaves out the
		/// character just before the caret. For example, value "12" with the caret at 2 gives
		/// pre-text "1" and the candidate ID "12". Returns null if the pre-text holds a non-digit
		/// or no task has that ID.
		/// </summary>
		private Task SuggestTaskById(int number)
		{
			var curIndex = number.ToString();
			var preText = CurrentEditor.SelectedRange.Location > 0 ? CurrentEditor.Value.Substring(0, (int)CurrentEditor.SelectedRange.Location - 1) : "";
			if (preText.Length > 0)
			{
				if (String.IsNullOrEmpty(GetDigits()))
					return null;
				curIndex = GetDigits() + curIndex;
			}

			int id = -1;
			Task nextTask = null;
			if (int.TryParse(curIndex, out id) && id >= 0)
			{
				nextTask = (Task)_mFile.AllTasks.Find(t => ((Task)t).ID == id);
			}
			return nextTask;
		}

		/// <summary>
		/// Returns the text before the caret, minus the character just before it, when all of it is
		/// ASCII digits, and an empty string otherwise. An empty pre-text also yields an empty
		/// string.
		/// </summary>
		private string GetDigits()
		{
			var preText = CurrentEditor.SelectedRange.Location > 0 ? CurrentEditor.Value.Substring(0, (int)CurrentEditor.SelectedRange.Location - 1) : "";
			preText.Trim();
			foreach (char c in preText)
				if (c < '0' || c > '9')
					return String.Empty;
			return preText;
		}

		/// <summary>
		/// Builds the lower-case search prefix from the text before the caret, minus the character
		/// just before it, plus this key event's characters.
		/// </summary>
		private string GetPreffix(NSEvent theEvent)
		{
			var preText = CurrentEditor.SelectedRange.Location > 0 ? CurrentEditor.Value.Substring(0, (int)CurrentEditor.SelectedRange.Location - 1) : "";
			var prefix = (preText + theEvent.Characters).ToLowerInvariant();
			if ((int)theEvent.KeyCode != 49) ///space KeyCode
				prefix.Trim();
			return prefix;
		}
	}

	/// <summary>
	/// Carries popover closing back to the edit control: outside goals mode it syncs the text, and
	/// in goals mode it dismisses with -1.
	/// </summary>
	public class TasksPickerPopoverDelegate : NSPopoverDelegate
	{
		public readonly TasksPickerEditControl EditCtrl;

		public TasksPickerPopoverDelegate(TasksPickerEditControl editCtrl)
		{
			EditCtrl = editCtrl;
		}

		[Export("popoverWillClose:")]
		public void WillClose(NSNotification notification)
		{
			if (!EditCtrl.ProjectGoalsFlag)
			{
				var str = GetTasksString();
				// Assigns only when the text actually differs.
				if (str != EditCtrl.StringValue)
					EditCtrl.StringValue = str;
			} else
				EditCtrl.DismissEditor(-1);
		}

		/// <summary>
		/// Parses the current text into relations and drops those whose task is no longer checked.
		/// It then appends a plain relation for each checked task not yet listed, so relations that
		/// stay checked keep their parsed form and position while new ones follow in tree order.
		/// Text "3,5" with tasks 5 and 7 checked yields relations for 5 and then 7.
		/// </summary>
		private string GetTasksString()
		{
			var predecessorsList = new MPPRelationList(EditCtrl.Task.ParentFile, EditCtrl.StringValue, null);
			var selectedTasks = EditCtrl.GetTasks();

			predecessorsList.RemoveIf(relation => !selectedTasks.Contains(relation.RelTask));
			foreach (var task in selectedTasks)
			{
				if (!predecessorsList.Contains(task))
					predecessorsList.add(new MPPRelation(EditCtrl.Task.ParentFile) { RelTask = task });
			}
			return predecessorsList.ToString();
		}
	}
}
