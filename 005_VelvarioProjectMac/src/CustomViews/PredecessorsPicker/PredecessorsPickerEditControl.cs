/*
 * A checkbox tree of the project's tasks that drops down under a text field, used in one of two
 * modes chosen by ProjectGoalsFlag. In predecessor mode the boxes start checked for tasks that
 * already precede Task, and the checked set becomes the field's text when the popover closes. In
 * goals mode only one task can be checked at a time, and checking one reports its UniqueID through
 * Dismissed. The data source, the cell delegate and the popover delegate all hold this control and
 * read its Task, flags and TreeView. In goals mode, typing in the field also fills in a matching
 * task by ID or by name prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using AppKit;
using CoreGraphics;
using ValdeTra.Mpp;
using Velvario.ProjectMac.CustomViews.PredecessorsPicker.TreeView;
namespace Velvario.ProjectMac.CustomViews.PredecessorsPicker
{
    [Register ("PredecessorsPickerEditControl")]
    public class PredecessorsPickerEditControl : TextFieldWithDropdown
    {
        public NSOutlineView TreeView { get; private set; }

        /// <summary>
        /// The task being edited; the data source reads its ParentFile to build the tree, and each
        /// node starts checked if it is already a predecessor of this task.
        /// </summary>
        public readonly Task Task;

        private MPPFile _mFile;

        /// <summary>
        /// Receives a task's UniqueID when a box is checked in goals mode, or -1 when the popover
        /// closes in that mode.
        /// </summary>
        public Action<int> Dismissed;

        public PredecessorsPickerEditControl() 
        {
            this.Initialize ();
        }

        public PredecessorsPickerEditControl (CGRect frame) : base (frame)
        {
            this.Initialize ();
        }

        public PredecessorsPickerEditControl (IntPtr handle) : base (handle) { }

        public override void AwakeFromNib ()
        {
            base.AwakeFromNib ();

            Initialize ();
        }

        public PredecessorsPickerEditControl(MPPFile file, CGRect frame, Task task, EditableGrid editableGrid, Task checkedTask = null, bool projectGoalsFlag = false) : base(frame)
        {
            // These fields are set before Initialize, because the data source and delegate created
            // there read Task and ProjectGoalsFlag straight away.
            Task = task;
            ProjectGoalsFlag = projectGoalsFlag;
            CheckedTask = checkedTask;
			ParentGrid = editableGrid;
            _mFile = file;
            Initialize();
        }

        /// <summary>
        /// Builds a 400x300 outline view with one column and no header, puts it in a scroll view
        /// inside a white background view, and hands that view to the dropdown as popupView.
        /// </summary>
        private void Initialize()
        {
            Completes = true;
            UsesDataSource = true;

            var scrollView = new NSScrollView (new CGRect (0, 0, 400, 300)) { BackgroundColor = NSColor.White };

            TreeView = new NSOutlineView (new CGRect (0, 0, 400, 300)) { BackgroundColor = NSColor.White, GridStyleMask = NSTableViewGridStyle.None, HeaderView = null };
            var column = new NSTableColumn("") { Editable = false, ResizingMask = NSTableColumnResizing.Autoresizing, Width = 400};
            TreeView.AddColumn(column);
            TreeView.OutlineTableColumn = column;
            TreeView.DataSource = new PredecessorsTreeViewDataSource(this);
            var predecessorsTreeViewDelegte = new PredecessorsTreeViewDelegate (this);
            TreeView.Delegate = predecessorsTreeViewDelegte;
            // The checkbox delegate is wired to DismissEditor only in goals mode, so in
            // predecessor mode checking a box only changes node state.
            if (ProjectGoalsFlag)
            {
                predecessorsTreeViewDelegte.OnChecked += (id) =>
                {
                    DismissEditor(id);
                };
            }

            scrollView.DocumentView = TreeView;

            var customBackgroundView = new CustomBackgroundNSView (new CGRect (0, 0, 400, 300)) { backgroundColor = NSColor.White };

            scrollView.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.WidthSizable |NSViewResizingMask.MaxXMargin;
            TreeView.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.WidthSizable |NSViewResizingMask.MaxXMargin;

            scrollView.Frame = customBackgroundView.Frame;
            customBackgroundView.AddSubview (scrollView);

            popupView = customBackgroundView;

            popover.Delegate = new PredecessorsPopoverDelegate(this);
        }

        public void DismissEditor(int id)
        {
            Dismissed?.Invoke(id);
        }

        /// <summary>
        /// With selectText true the whole text is selected; with false the caret goes to the end of
        /// the text.
        /// </summary>
        public void SetInitialState(bool selectText = true)
        {
            ExpandAll();
            InitializeSelectedRow();
            if (this.CurrentEditor!=null) {
                this.CurrentEditor.SelectedRange = selectText ? new Foundation.NSRange(0, this.StringValue.Length) : new Foundation.NSRange(this.StringValue.Length, 0);
            }
        }

        private void InitializeSelectedRow ()
        {
            // Goals mode finds the row by CheckedTask's UniqueID, while predecessor mode finds the
            // node that holds the edited Task itself.
            var allNodes = this.GetAllTaskNodes();
            TaskNode selectedNode = null;
            if (ProjectGoalsFlag)
            {
                if (CheckedTask != null)
                {
                    selectedNode = allNodes.FirstOrDefault(n => n.Task.UniqueID == CheckedTask.UniqueID);
                }
            }
            else
            {
                selectedNode = allNodes.FirstOrDefault(n => n.Task == Task);
            }
            if(selectedNode != null)
            {
                var rowIndex = TreeView.RowForItem(selectedNode);
                if(rowIndex >= 0)
                {
                    TreeView.SelectRow(rowIndex, false);
                    // Scrolls up to three rows past the selection so some rows below it are
                    // visible: row 5 of 20 scrolls to row 8, and row 18 of 20 stops at the last
                    // row, 19.
                    TreeView.ScrollRowToVisible((nint)Math.Max((long)rowIndex, Math.Min((long)(rowIndex+3),        (long)(TreeView.RowCount-1))));
                }
            }
        }

        public Task[] GetPredecessors()
        {
            return this.GetSelectedTasks().ToArray();
        }

        private List<ValdeTra.Mpp.Task> GetSelectedTasks()
        {
            // Checked tasks come back in tree order, parents before their children.
            return GetAllTaskNodes().Where(node => node.Checked).Select(node => node.Task).ToList();
        }

        /// <summary>
        /// Flattens the tree depth-first, each node followed by its whole subtree; a null start
        /// means all root nodes, so roots A(B) and C give A, B, C.
        /// </summary>
        public List<TaskNode> GetAllTaskNodes(TaskNode startNode = null)
        {
            var nodes = new List<TaskNode>();
            foreach(var n in startNode == null ? (TreeView.DataSource as PredecessorsTreeViewDataSource).Nodes : startNode.Nodes)
            {
                nodes.Add(n);
                nodes.AddRange(GetAllTaskNodes(n));
            }
            return nodes;
        }

        public void ExpandAll()
        {
            // Works from the higher row numbers down, because expanding a row inserts rows only
            // below it and leaves the indices of earlier rows unchanged.
            for (int i = (TreeView.DataSource as PredecessorsTreeViewDataSource).Nodes.Count; i >= 1; i--)
            {
                TreeView.ExpandItem(TreeView.ItemAtRow(i), true);
            }
        }

		public override void KeyUp(NSEvent theEvent)
		{
            // Outside goals mode this override returns without calling base.KeyUp.
            if (!ProjectGoalsFlag)
            {
                return;
            }
            switch (theEvent.KeyCode)
            {
                case 36: //Enter
                case 48: //Tab
                case 123: //LeftArrow
                case 124: //RightArrow
                case 125: //DownArrow
                case 126: //UPArrow
                    // Enter, Tab and the arrow keys go straight to the base class and get no
                    // suggestion.
                    base.KeyUp(theEvent);
                    return;
            }

			if (theEvent.Characters.ToLower().Length > 0)
			{
				try
				{
					Task task = null;
					// A typed digit is matched against task IDs; any other character is matched as
					// a prefix of task names.
					if (char.IsDigit(theEvent.CharactersIgnoringModifiers.ToLower(), 0))
					{
						var number = -1;
						if (Int32.TryParse(theEvent.Characters,out number) && number > -1)
						{
							task = SuggestTaskById(number);
                            if (task != null)
                            {
                                var suffix = ". " + task.Name;
                                // For ID 12 named Design the field becomes "12. Design" with ".
                                // Design" selected from offset 2, so the next key replaces the
                                // suggestion.
                                this.CurrentEditor.Value = task.ID.ToString() + suffix;
                                this.CurrentEditor.SelectedRange = new Foundation.NSRange(task.ID.ToString().Length, suffix.Length);
                                return;
                            }
						}
					}
					else
					{
						// Uses the text before the character just typed, plus the typed
						// characters, as the prefix to search for.
						var target = ((this.CurrentEditor.SelectedRange.Location > 0 ? this.CurrentEditor.Value.Substring (0, (int)this.CurrentEditor.SelectedRange.Location - 1) : "") + theEvent.Characters);
						if (theEvent.KeyCode != 49) {
							target.Trim ();
						}
						var lower = target.ToLowerInvariant ();
						if (!string.IsNullOrEmpty (lower))
						{
							// The first task in AllTasks whose trimmed, lower-cased name starts
							// with the prefix wins.
							foreach (Task t in _mFile.AllTasks)
							{
								var sentence = t.Name;
								if (!string.IsNullOrEmpty (sentence))
								{
									sentence = sentence.ToLowerInvariant ().Trim ();
									if (sentence.StartsWith (lower))
									{
										task = t;
										break;
									}
								}
							}
							if (task != null)
							{
								var suffix = task.Name;
								this.CurrentEditor.Value = suffix;
								// Typing "de" against a task named Design sets the text to
								// "Design" and selects the last four characters.
								this.CurrentEditor.SelectedRange = new Foundation.NSRange (lower.Length, suffix.Length - lower.Length);
								return;
							}
						}
					}
				}
				catch {}
				// When no suggestion is applied, or an exception is caught, the key goes to the
				// base class.
				base.KeyUp (theEvent);
			}
		}

		/// <summary>
		/// Joins the digits before the typed one with the new digit, so typing 1 then 2 looks up ID
		/// 12; if the earlier text holds any non-digit, no task is suggested.
		/// </summary>
		private Task SuggestTaskById (int number)
		{
			var id = number.ToString ();
			var target = ((this.CurrentEditor.SelectedRange.Location > 0 ? this.CurrentEditor.Value.Substring (0, (int)this.CurrentEditor.SelectedRange.Location - 1) : ""));
			if (target.Length > 0)
			{
				if (string.IsNullOrEmpty (GetDigits ()))
				{
					return null;
				}
				id = GetDigits () + id;
			}
			var idValue = -1;
			Task task = null;
			if (int.TryParse (id, out idValue) && idValue >= 0)
			{
				task = (Task)_mFile.AllTasks.Find (t => ((Task)t).ID == idValue);
			}
			return task;
		}

		private string GetDigits ()
		{
			// Reads the same text as SuggestTaskById, which is the editor text before the caret
			// minus the character just typed.
			var target = ((this.CurrentEditor.SelectedRange.Location > 0 ? this.CurrentEditor.Value.Substring (0, (int)this.CurrentEditor.SelectedRange.Location - 1) : ""));
			target.Trim ();
			foreach (var c in target)
			{
				if (c < '0' || c > '9')
				{
					// One non-digit character makes the whole result empty, which SuggestTaskById
					// takes as no match.
					return string.Empty;
				}
			}
			return target;
		}
    }
}
