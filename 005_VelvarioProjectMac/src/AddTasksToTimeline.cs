/*
 * Dialog controller that lets the user choose which tasks of the document's project appear on the
 * timeline. When the window loads, AddTasks flattens every task, including the tasks of loaded
 * subprojects, into _tasks. AddItemsToOutlineTree then builds a tree of TimelineOutlineNode
 * objects from that list and attaches the data source and delegate. Initial check marks come from
 * the active view's tasks, or from TimelineTasksIds when that list is set. Pressing OK walks the
 * tree and maps each checked node's Tag back to a task. It stores the accepted tasks as the active
 * view's sorted items and passes the same list to OkButtonWasPressed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using AppKit;
using ObjCRuntime;
using ValdeTra.Mpp;
using AlveTra;
using Velvario.Views.Timeline.src.Data;
using ValdeTra.Support.Collections;
using SolroTro.Funks;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac
{
	[Register ("AddTasksToTimeline")]
	public class AddTasksToTimeline : NSWindowController
	{
         private TimelineOutlineDataSource _dataSource;
		 /// <summary>
		 /// Flat list of every task that may appear. A task gets a node only if it is in this list.
		 /// </summary>
		 private System.Collections.ArrayList _tasks;
		 private MPPFile _mppFile;
         private MyDocument _document;
         /// <summary>
         /// Stays -1 when the file has no project task. Otherwise CreateNodesForTasksOutline sets
         /// it to that task's ID.
         /// </summary>
         private int _projectTaskId = -1;
         /// <summary>
         /// Ids to compare with node Tags. The list must be assigned before the window loads,
         /// because AwakeFromNib decides from it which check-state rule to use.
         /// </summary>
         public List<long> TimelineTasksIds;

		#region Constructors
    
		/// <summary>
		/// Only this constructor stores the document that AddTasks reads its file from.
		/// </summary>
		public AddTasksToTimeline (MyDocument document) : base ("AddTasksToTimeline")
		{
			_document = document;
		}

		// Called when created from unmanaged code
		public AddTasksToTimeline (NativeHandle handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public AddTasksToTimeline (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();

            Tracking.Track_DialogOpened(this.GetType().Name);
        }

        #endregion

        #region Events

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // The order matters: _tasks must be filled before the tree is built, and id-based
            // check states can only be applied once the nodes exist.
            AddTasks();
            InitEvents();
            AddItemsToOutlineTree();
            SetLanguage();

            if (TimelineTasksIds != null)
            {
                CheckTreeTasksBasedOnTimelineTasksIdList();
            }
        }

		public void AddTasks()
		{
			_mppFile = _document.mppFile;
			_tasks = new System.Collections.ArrayList();

			foreach (Task t in _mppFile.AllTasks)
			{
				AddTaskRecursive(t);
			}
		}

		/// <summary>
		/// Adds a task, then descends into the file of a loaded subproject, so the list holds
		/// main-file and subproject tasks together.
		/// </summary>
		private void AddTaskRecursive(Task task)
		{
			if (task == null || task.IsNull) return;
			// A loaded subproject whose UniqueID is 0 is neither added nor expanded.
			if (task.UniqueID == 0 && task.IsSubproject && task.IsSubprojectLoaded) return;
			_tasks.Add(task);
			if (task.IsSubproject && task.IsSubprojectLoaded)
			{
				foreach (Task t in task.SubPrjInfo.subFile.AllTasks.Cast<Task>().ToList())
					AddTaskRecursive(t);
			}
		}

		public void InitEvents()
		{
            closeButton.Activated += (s, e) => { this.Close(); };

            helpBtn.Activated += (s, e) => {
                MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(146));
            };

            okButton.Activated += ButtonOkActivated;
		}

		public void AddItemsToOutlineTree()
		{
            // The delegate gets the subproject tasks so it can resolve node Tags against both the
            // main file and its subprojects.
            var subprojectsTasks = TimelineDataExtractor.GetSubprojectsTasks(_mppFile);
			_dataSource = new TimelineOutlineDataSource();
			CreateNodesForTasksOutline();
			taskOutlineView.DataSource = _dataSource;
            taskOutlineView.Delegate = new TimelineOutlineDelegate(_dataSource, _mppFile, subprojectsTasks);

			// Rows are expanded from the highest index down. Expanding a row inserts rows only
			// below it, so the indices of rows still to be visited stay valid.
			for (int i = _dataSource.Nodes.Count; i >= 1; i--)
			{
				taskOutlineView.ExpandItem(taskOutlineView.ItemAtRow(i), true);
			}
		}

		private void CreateNodesForTasksOutline()
		{
			bool subprojectShown = false;

            if (_tasks.Count == 0) return;

            if (_mppFile.ProjectTask != null)
                _projectTaskId = _mppFile.ProjectTask.ID;

			// Only tasks at the shallowest outline level become roots. For example, with levels 1,
			// 2 and 3 in _tasks, only level-1 tasks start trees, and deeper tasks are reached
			// through recursion.
			int minOutlineLevel = _tasks.Cast<Task>().Select(task => task.OutlineLevel).Min();

			foreach (Task task in _tasks)
			{
				// After the first root with UniqueID 0 is added, any later task with UniqueID 0 is
				// skipped.
				if (task.UniqueID == 0 && subprojectShown) continue;
				if (task.OutlineLevel == minOutlineLevel)
				{
					// The Tag holds VisibleUniqueID in HPP mode and ID otherwise.
					// AddCheckedNodesToTaskList and the delegate read it back as an int.
					var outlineNode = new TimelineOutlineNode(task.Name)
					{
						Tag = Global.HPPMode ? task.VisibleUniqueID : task.ID
					};
					if (!task.IsActive)
						outlineNode.ForeColor = NSColor.Gray;

					// Nodes are pre-checked from the active view only when no id list was
					// supplied. Otherwise CheckTreeTasksBasedOnTimelineTasksIdList sets the states
					// after the tree is built.
					if (TimelineTasksIds == null && Global.app.activeView.AllTasks != null && Global.app.activeView.AllTasks.Contains(task))
						outlineNode.State = NodeState.Checked;
						

					if (task.UniqueID == 0) subprojectShown = true;
					_dataSource.Nodes.Add(outlineNode);
					AddChildrenInTreeForTaskName(task, outlineNode);
				}
			}
		}

		/// <summary>
		/// Adds nodes for a task's children and recurses into each one. For a loaded subproject,
		/// the children come from the subproject's own file.
		/// </summary>
		private void AddChildrenInTreeForTaskName(Task task, TimelineOutlineNode parentNode)
		{
            if (task == null) return;

			var childTasks = task.ChildTasks;

			if (task.IsSubproject && task.IsSubprojectLoaded)
			{
				childTasks = task.SubPrjInfo.subFile.AllTasks.Cast<Task>().ToList();
				// The subproject file's UniqueID 0 task is removed, so it never appears under its
				// subproject node.
				childTasks.Remove(childTasks.Find(t => t.UniqueID == 0));
			}

			// With no children, this stays 0 and the loop below adds nothing.
			int minOutlineLevel = 0;
			if (childTasks.Count() != 0)
			{
				minOutlineLevel = childTasks.Cast<Task>().Select(child => child.OutlineLevel).Min();
			}

			foreach (Task child in childTasks)
			{
				if (_tasks.Contains(child))
				{
                    // Under a loaded subproject, only the file's shallowest tasks attach directly.
                    // Deeper ones arrive later through their own parents' ChildTasks.
                    if (!task.IsSubproject || !task.IsSubprojectLoaded || child.OutlineLevel == minOutlineLevel)
                    {
						var outlineNode = new TimelineOutlineNode(child.Name)
						{
                            Tag = Global.HPPMode ? child.VisibleUniqueID : child.ID
						};

                        if (TimelineTasksIds == null && Global.app.activeView.AllTasks != null && Global.app.activeView.AllTasks.Contains(child))
                            outlineNode.State = NodeState.Checked;
                        if (!child.IsActive)
                        	outlineNode.ForeColor = NSColor.Gray;
						parentNode.ChildNodes.Add(outlineNode);


						AddChildrenInTreeForTaskName(child, outlineNode);
					}
				}
			}
		}

		/// <summary>
		/// Walks the tree depth-first, parent before children. Each checked node is mapped back to
		/// a task and kept only if CanAddTask accepts it, so the list follows the tree's display
		/// order.
		/// </summary>
		private void AddCheckedNodesToTaskList(TimelineOutlineNode node, ArrayList list, List<Task> subprojectsTasks)
		{
			if (node.State == NodeState.Checked)
            {
				var id = (int)node.Tag;
                Task task;
                if (Global.HPPMode)
                {
                    task = TimelineDataExtractor.GetTaskFromMainFile(_mppFile, subprojectsTasks, id);
                }
                else
                {
                    task = _mppFile.getTaskByID(id);
                }

                if (_projectTaskId != -1 && _projectTaskId == id)
                {
                    if (CanAddTask(task))
                    {
                        list.Add(task);
                    }
                }
               else if (CanAddTask(task))
                {
                    list.Add(task);
                }
            }
			foreach (TimelineOutlineNode childNode in node.ChildNodes)
			{	
				AddCheckedNodesToTaskList(childNode, list, subprojectsTasks);
			}
		}

        /// <summary>
        /// Accepts active tasks that are auto scheduled, or manual tasks where at least one date is
        /// not a manual value. For example, a manual task with a manual start but a computed finish
        /// is accepted, while one with both dates manual is rejected.
        /// </summary>
        private bool CanAddTask(Task task)
        {
            if (task == null) return false;
            if (!task.IsActive) return false;
            if (!task.IsManual) return true;
            return !task.Start.IsManualValue() || !task.Finish.IsManualValue();
        }

		private void ButtonOkActivated(object sender, EventArgs e)
		{
			ArrayList newTasks = new ArrayList();

            // The subproject tasks are rebuilt here so that HPP-mode Tags can be mapped back to
            // tasks.
            var subprojectsTasks = TimelineDataExtractor.GetSubprojectsTasks(_mppFile);
			foreach (TimelineOutlineNode node in _dataSource.Nodes)
			{
                AddCheckedNodesToTaskList(node, newTasks, subprojectsTasks);
			}


            // The active view receives exactly the checked, accepted tasks in tree order.
            _mppFile.ActiveViewData.AllItemsSorted = newTasks;

			OkButtonWasPressed?.Invoke(newTasks);

			// Closing raises windowWillClose, which stops the modal loop started in showDialog.
			this.Close();
		}

        /// <summary>
        /// Receives the same list that was stored in AllItemsSorted.
        /// </summary>
        public Action<ArrayList> OkButtonWasPressed;

        /// <summary>
        /// An empty list leaves every node in its initial state. No active-view pre-check was
        /// applied either, because the list was not null.
        /// </summary>
        public void CheckTreeTasksBasedOnTimelineTasksIdList()
        {
            if (TimelineTasksIds.Count > 0)
            {
                foreach (TimelineOutlineNode child in _dataSource.Nodes)
                {
                    CheckNodeTasksBasedOnTimelineTasksList(child);
                }
            }
        }

        private void CheckNodeTasksBasedOnTimelineTasksList(TimelineOutlineNode node)
        {
            try
            {
                // A failing cast ends only this node's call, so its subtree keeps its states while
                // siblings are still processed.
                var id = (int)node.Tag;

                // Nodes absent from the list are explicitly unchecked. The int Tag is widened to
                // long for the lookup.
                node.State = (TimelineTasksIds.Contains(id))
                    ? NodeState.Checked
                    : NodeState.UnChecked;

                foreach (TimelineOutlineNode child in node.ChildNodes)
                {
                    CheckNodeTasksBasedOnTimelineTasksList(child);
                }

                taskOutlineView.ReloadData();
            }
            catch (Exception)
            {
                //ignore cast exception thrown in some cases where the set of tasks are not correct compared to outlineview 
            }
        }

		#endregion

        #region Custom UI

        private void SetLanguage()
        {
            Window.Title = Global.app.Lang.ValueForKey("kTimeline_AddTasks");
            closeButton.Title = Global.lang.HPVDictionary["kCancel"].ToString().RemoveAmp();
            okButton.Title = Global.lang.HPVDictionary["kOK"].ToString().RemoveAmp();
            selectTasksLabel.StringValue = Global.app.Lang.ValueForKey("kTimeline_SelectTasks");
            helpBtn.Title = Global.app.Lang.ValueForKey("kHelp").RemoveAmp();
        }

        /// <summary>
        /// Blocks until StopModal is called from windowWillClose, then hides the window.
        /// </summary>
        public void showDialog()
        {
            NSApplication.SharedApplication.RunModalForWindow(Window);
            Window.OrderOut(this);
        }

        [Export ("windowWillClose:")]
        public void WindowWillClose (NSNotification notification)
        {
            NSApplication.SharedApplication.StopModal();
        }

        #endregion

        #region Outlets

        [Outlet]
        private NSButton closeButton { get; set; }

        [Outlet]
        private NSButton helpBtn { get; set; }

        [Outlet]
        private NSButton okButton { get; set; }

        [Outlet]
        private NSTextField selectTasksLabel { get; set; }

        [Outlet]
        private NSOutlineView taskOutlineView { get; set; }

        /// <summary>
        /// Disposes each outlet and clears it. A second call finds them null and does nothing.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (closeButton != null)
            {
                closeButton.Dispose();
                closeButton = null;
            }

            if (okButton != null)
            {
                okButton.Dispose();
                okButton = null;
            }

            if (selectTasksLabel != null)
            {
                selectTasksLabel.Dispose();
                selectTasksLabel = null;
            }

            if (taskOutlineView != null)
            {
                taskOutlineView.Dispose();
                taskOutlineView = null;
            }

            if (helpBtn != null)
            {
                helpBtn.Dispose();
                helpBtn = null;
            }
        }

        #endregion
    }
}
