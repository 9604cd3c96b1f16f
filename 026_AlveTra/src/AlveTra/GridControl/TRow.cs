/*
 * A grid row that wraps a Task or Resource in Tag and, on usage screens, a ResourceAssignment in
 * Tag2, with one TCell per column. The constructor links the row into its parent's SubRows, works
 * out its outline Level from the item and the grid's screen type, computes its line count through
 * SetRows, and registers each new cell both in the row and in its column. Height, Indent, Visible
 * and HasPlusMinus are derived from the parent chain, the view layout and the MPP project header.
 * GetText, GetFieldID and GetCellType choose between task, resource and assignment data depending
 * on the screen type. Setting Selected pushes the selection into the cells and the grid's
 * SelectedCells.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Linq;
using System.Text;
using AlveTra.Screens;
using ValdeTra.Mpp;
using System.Globalization;
using AlveTra.PseudoDrawing;
using ValdeTra.Support.Collections;

namespace AlveTra.GridControl
{
	public class TRow : IDisposable
	{
		public GridControl ParentGrid = null;

		public int RowIndex { get; set; } = -1;
		private int _NumberOfChildren = -1;
		/// <summary>
		/// Uses the larger of the view's minimum row height and its bar height, taking the team
		/// planner bar height on that screen. For example, MinRowHeight 17 and BarHeight 21 give
		/// 21. The result is 19 when the grid, its screen control or its view is missing.
		/// </summary>
		public int RowHeight
		{
			
			get
			{
				if (ParentGrid != null && ParentGrid.ScreenControlParent != null && ParentGrid.ScreenControlParent.View != null) {
					var parentView = ParentGrid.ScreenControlParent;

					if (ParentGrid.ScreenControlParent.View.ScreenType == ScreenTypes.TeamPlannerGantt)
					{
				        return Math.Max(parentView.View.MinRowHeight, parentView.View.TPLayout.BarHeightTeamPlanner);
					}

					return Math.Max(parentView.View.MinRowHeight, parentView.View.GLayout.BarHeight);
				}

				return 19;
			}
		}

		/// <summary>
		/// Indent step per outline level, used by Indent.
		/// </summary>
		internal static int IndentStep = 14;
		

		/// <summary>
		/// Counts all descendants recursively, with each subrow adding itself plus its own
		/// descendants. For example, two subrows, one of which has three descendants, give
		/// (3+1)+(0+1)=5. The value is computed on the first read and cached in _NumberOfChildren,
		/// where -1 means not yet computed.
		/// </summary>
		public int NumberOfChildren
		{
			get
			{
				if (_NumberOfChildren == -1)
				{
					int mNumber = 0;
					if (SubRows != null)
					{
						foreach (TRow mRow in SubRows)
						{
							mNumber += mRow.NumberOfChildren + 1;
						}
					}
					_NumberOfChildren = mNumber;
					return mNumber;
				}
				return _NumberOfChildren;
			}
		}
        public bool _Selected = false;
        /// <summary>
        /// Selecting adds every cell to the grid's SelectedCells, but deselecting removes nothing
        /// here. The grid reorders its selection when deselecting or when this row lies above the
        /// current row; otherwise it only refreshes the selection borders. The grid is then
        /// redrawn.
        /// </summary>
        public bool Selected
		{
			get
			{
				return _Selected;
			}
			set
			{
				_Selected = value;
				foreach (TCell mCell in Cells)
				{
					mCell.Selected = value;
					if (ParentGrid!=null)
					{
						if (value)
						{
							ParentGrid.SelectedCells.Add(mCell, false);
						}
					}
					
				}
			
				if (ParentGrid != null)
				{
					if ((ParentGrid.CurrentRow != null && RowIndex < ParentGrid.CurrentRow.RowIndex)
						|| !_Selected)
					{
						ParentGrid.ReorderCellsInSelection();
					}
					else
					{
						ParentGrid.SelectedCells.ForceUpdateBorders();
					}
					ParentGrid.Invalidate(true);
				}
			}
		}

		public bool ConcurentEditable = false;

		/// <summary>
		/// Needs ParentGrid to be set. Returns -1 when the stored index is at or past the end of
		/// the grid's TRows.
		/// </summary>
		public int RowIndexOrMinusOneIfNotInRows
		{
			get
			{
				if (RowIndex < ParentGrid.TRows.Count) return RowIndex;
				return -1;
			}
		}

		/// <summary>
		/// A top-level row is always visible. Any other row needs its parent to be both expanded
		/// and visible, so the check walks up the whole parent chain.
		/// </summary>
		public bool Visible
		{
			get
			{
				return (Parent == null || (Parent.Visible && Parent.Expanded));
			}
		}

		bool _Expanded= false;
		public bool Expanded
		{
			get
			{
				return _Expanded;
			}
			set
			{
				_Expanded = value;
			}
		}

		/// <summary>
		/// In the team planner, a resource row gets a symbol when its rollup has more than one
		/// scheduled or unscheduled row, regardless of ShowOutlineSymbols. Otherwise the row needs
		/// subrows, an unloaded subproject, or a summary task in a task view, and outline symbols
		/// must be switched on.
		/// </summary>
		public bool HasPlusMinus
		{
			get
			{
				var hasPlusMinus = false;
				if (ParentGrid.ScreenControlParent.View != null && ParentGrid.ScreenControlParent.View.ScreenType == ScreenTypes.TeamPlannerGantt) {
					hasPlusMinus |= Tag != null && (((Resource)Tag).RollupAssignments.RowsUnscheduled > 1 || ((Resource)Tag).RollupAssignments.RowsScheduled > 1);
				}

				hasPlusMinus |= (SubRows.Count > 0 || MustLoadSubProject || (ParentGrid.mView != null && ParentGrid.mView.ItemsType == ClassType.TASK && Tag is Task && ((Task)Tag).Summary.Bool == true)) && ShowOutlineSymbols;
				return hasPlusMinus;
			}
		}

		/// <summary>
		/// Adds one level when the project summary row is shown in a task view, and one more for
		/// level 0 in the team planner. For example, Level 2 with the summary shown gives 3 × 14 =
		/// 42.
		/// </summary>
		public int Indent
		{
			get
			{
				int mLevel = Level;
				if (ShowProjectSummary && ParentGrid.mView != null && ParentGrid.mView.ItemsType == ClassType.TASK) mLevel++;
				if (mLevel == 0 && ParentGrid.mView != null && ParentGrid.mView.ScreenType == ScreenTypes.TeamPlannerGantt) mLevel++;
				return IndentStep * mLevel;
			}
		}

		public TRow Parent;
		public List<TCell> Cells;
		public List<TRow> SubRows;

		public bool Highlighted = false;

		RowType Type;
		/// <summary>
		/// For example, 2 text rows at a RowHeight of 21 give 42.
		/// </summary>
		public int Height
		{
			get
			{
				return Rows * RowHeight;
			}
		}
		public bool External = false;

		public int Level = 0;
		public int LevelMax = 0;

		int mrows = 1;
		
		public int Rows
		{
			get
			{
				return mrows;
			}
			set
			{
				mrows = value;
			}
		}


		//-----------------------------------------------------------
		public bool ShowProjectSummary
		{
			// False when the row has no MPP file, which is the case for rows whose Tag is neither
			// a Task nor a Resource.
			get
			{
				if (mppFile!=null)
				{
					return mppFile.ProjectHeader.ShowProjectSummaryTask;
				}
				return false;
			}
		}
		/// <summary>
		/// With no MPP file, outline symbols and name indenting both default to on.
		/// </summary>
		public bool ShowOutlineSymbols
		{
			get
			{
				if (mppFile==null)
				{
					return true;
				}
				return mppFile.ProjectHeader.ShowOutlineSymbol;
			}
		}
		public bool IndentName
		{
			get
			{
				if (mppFile==null)
				{
					return true;
				}
				return mppFile.ProjectHeader.IndentName;
			}
		}

		public MPPFile mppFile = null;

		/// <summary>
		/// Only task rows qualify, and only when the task is a subproject that has not been loaded
		/// yet.
		/// </summary>
		public bool MustLoadSubProject
		{
			get
			{
				if (Type == RowType.TASK)
				{
					if (Tag != null)
					{
						if (((Task)Tag).IsSubproject && !((Task)Tag).IsSubprojectLoaded)
						{
							return true;
						}
					}
				}

				return false;
			}
		}

		public object Tag;
		public object Tag2;

		enum RowType
		{
			TASK,
			RESOURCE
		}

		/// <summary>
		/// The parent link is made first so the parent's SubRows already holds this row before the
		/// cells are built.
		/// </summary>
		public TRow(GridControl grid, object _Value, IEnumerable<object> _Columns, TRow _ParentRow, object _Tag2)
		{
			ParentGrid = grid;
			Tag = _Value;
			Tag2 = _Tag2;



			SubRows = new List<TRow>();
			Parent = null;
			Parent = _ParentRow;
			if (Parent != null)
			{
				Parent.SubRows.Add(this);
			}

			TCell c;
			if (Tag != null)
			{
				if (Tag is Task)
				{
					Type = RowType.TASK;
					Task contents = (Task)Tag;
					
					mppFile = contents.ParentFile;

					// Gantt Usage uses Level instead of VisibleOutlineLevel
					if (ParentGrid.ScreenType == ScreenTypes.GanttResourceUsage)
					{
						// On the resource usage Gantt, a task's level is its depth below the
						// parent row, with top-level rows at 1.
						Level = Parent != null ? Parent.Level + 1 : 1;
					}
					else
					{
						// A null task gets level 0 when the project summary is shown and 1
						// otherwise. Risk views use the plain outline level instead of the visible
						// one.
						Level = contents.IsNull ? (ShowProjectSummary ? 0 : 1) : (!ParentGrid.mView.IsRisk ? contents.VisibleOutlineLevel : contents.OutlineLevel);
						LevelMax = contents.IsNull ? (ShowProjectSummary ? 0 : 1) : (!ParentGrid.mView.IsRisk ? contents.VisibleOutlineLevelMax : contents.OutlineLevelMax);
					}

					Expanded = !contents.IsSubproject;
					External = contents.IsSubprojectTask;
				}
				if (Tag is Resource)
				{
					mppFile = ((Resource)Tag).ParentFile;

					Type = RowType.RESOURCE;
					// Resources take their parent's level plus one (or 1 at the top) on the
					// resource usage Gantt or when the grid uses levels; otherwise a top-level
					// resource stays at 0.
					if (ParentGrid.ScreenType == ScreenTypes.GanttResourceUsage || ParentGrid.UseLevel)
						Level = (Parent != null ? Parent.Level + 1 : 1);
					else
					{
						if (Parent != null) Level = Parent.Level + 1;
					}
				}
			}

			Expanded = true;

			SetRows(false);
			Cells = new List<TCell>();
			foreach (TColumn mCol in _Columns)
			{
				c = new TCell(mCol, this);
				c.Tag = Tag;

				// Only the first column's cell is marked fixed.
				c.Fixed = Cells.Count == 0;
				Cells.Add(c);
				// Each cell is also appended to its column's list, which is why the collection
				// clears the column lists before rebuilding rows.
				mCol.Cells.Add(c);
			}
            // sets row to be collapsed if the team planner screen and Resource.Collapsed

			if (ParentGrid.ScreenType == ScreenTypes.TeamPlannerGantt)
			    if (Tag is Resource) Expanded = !((Resource) Tag).Collapsed;

		}

		/// <summary>
		/// Changes Rows only on the Gantt chart, Gantt team planner and bar layout screens, and
		/// only when the grid has a view; otherwise Rows keeps its value (1 by default).
		/// </summary>
		public void SetRows(bool ignoreCurrentHeight = false)
        {
            if (this.ParentGrid.mView != null)
            {

                if (this.ParentGrid.mView.ScreenType == ScreenTypes.GanttChart || 
                    this.ParentGrid.mView.ScreenType == ScreenTypes.GanttTeamPlanner || 
                    this.ParentGrid.mView.ScreenType==ScreenTypes.LayoutBars)
                {
                    int myrows = 0;
                    if (this.Tag is Task)
                    {
                        Task myTask = (Task)this.Tag;
                        if (myTask.Styles.Contains(this.ParentGrid.mView.Name))
                        {
                            myrows = ((Format)myTask.Styles[this.ParentGrid.mView.Name]).Rows;
                        }
                    }

                    // Text rows are the bar row count plus the text lines above and below each bar
                    // row. For example, BarRows 1 with TextTop[0]=1 and TextBottom[0]=0 gives 2.
                    int mTextRows = this.ParentGrid.mView.BarRows;

                    for (int i = 0; i < this.ParentGrid.mView.BarRows; i++)
                    {
                        mTextRows += this.ParentGrid.mView.TextTop[i] + this.ParentGrid.mView.TextBottom[i];
                    }
                    
                    int mBarRows = this.ParentGrid.mView.Table.RowHeight;

                    // A task style for this view with a nonzero row count competes with the text
                    // rows. Otherwise, or when ignoreCurrentHeight is set, the table row height
                    // competes. For example, 2 text rows against a table height of 1 give Rows 2.
                    Rows = ((myrows == 0) | ignoreCurrentHeight) ? Math.Max(mTextRows, mBarRows) : Math.Max(mTextRows, myrows);
                }
            }
        }

        /// <summary>
        /// Field 65535 and unmatched tags give an empty string.
        /// </summary>
        public string GetText(int mFieldType, bool IsFixed)
        {
            string result = "";

            if (mFieldType != 65535)
            {

                if (Tag != null && Tag is Task)
                {
                    Task mTask = (Task)Tag;

					// A null task shows only its ID. On the resource usage Gantt, task text comes
					// from the Tag2 assignment read as a resource field; otherwise it comes from
					// the task itself. Note fields have their newlines stripped.
					if (!mTask.IsNull || mFieldType == Column.TASK_ID)
						{
                        if (this.ParentGrid != null && this.ParentGrid.ScreenType == ScreenTypes.GanttResourceUsage)
                        {
                            if (this.Tag2 != null && this.Tag2 is ResourceAssignment)
                            {
                                ResourceAssignment mAssignment = (ResourceAssignment)Tag2;

                                result = mAssignment.GetAssignmentFieldText(mFieldType, mAssignment, ClassType.RESOURCE,
                                                                            ParentGrid.DatePattern,
                                                                            Global.lang);
                            }
                        }
                        else
                        {
                            result = mTask.GetTaskFieldText(mFieldType, ParentGrid.DatePattern, Global.lang);
                            if (mFieldType == Column.TASK_NOTES)
                            {
                                result = result.Replace("\n", "");
                            }
                        }


                    }
                }
                if (Tag != null && Tag is Resource)
                {
                    Resource mResource = (Resource)Tag;

                    if (this.ParentGrid != null && this.ParentGrid.ScreenType == ScreenTypes.ResourceUsage)
                    {
                        if (this.Tag2 != null && this.Tag2 is ResourceAssignment)
                        {
                            ResourceAssignment mAssignment = (ResourceAssignment)Tag2;

                            result = mAssignment.GetAssignmentFieldText(mFieldType, mAssignment, ClassType.TASK,
                                                                        ParentGrid.DatePattern, Global.lang);
                        }
                    }
                    else
                    {
                        if (!mResource.IsNull || mFieldType == Column.RESOURCE_ID)
                        {
                            result = mResource.GetResourceFieldText(mFieldType, ParentGrid.DatePattern, Global.lang);


                            if (mFieldType == Column.RESOURCE_NOTES)
                            {
                                result = result.Replace("\n", "");
                            }

                        }
                    }
                }
            }
            return result;
        }
         

        /// <summary>
        /// On the resource usage Gantt, resource ID, name, work and cost columns map to the task
        /// equivalents for task rows. On the resource usage screen, resource rows map the task
        /// equivalents back, including start and finish. Other fields and 65535 come back
        /// unchanged.
        /// </summary>
        public int GetFieldID(int mFieldType)
        {
            int result = mFieldType;
            if (mFieldType != 65535)
            {
                if (Tag != null && Tag is Task)
                {
                    if (this.ParentGrid != null && this.ParentGrid.ScreenType == ScreenTypes.GanttResourceUsage)
                    {
                        switch (mFieldType)
                        {
                            case Column.RESOURCE_ID:
                                result = Column.TASK_ID;
                                break;
                            case Column.RESOURCE_NAME:
                                result = Column.TASK_NAME;
                                break;
                            case Column.RESOURCE_WORK:
                                result = Column.TASK_WORK;
                                break;
                            case Column.RESOURCE_COST:
                                result = Column.TASK_COST;
                                break;
                            default:
                                break;
                        }


                    }
                }
                if (Tag != null && Tag is Resource)
                {
                    if (this.ParentGrid != null && this.ParentGrid.ScreenType == ScreenTypes.ResourceUsage)
                    {
                        switch (mFieldType)
                        {
                            case Column.TASK_ID:
                                result = Column.RESOURCE_ID;
                                break;
                            case Column.TASK_NAME:
                                result = Column.RESOURCE_NAME;
                                break;
                            case Column.TASK_COST:
                                result = Column.RESOURCE_COST;
                                break;
                            case Column.TASK_WORK:
                                result = Column.RESOURCE_WORK;
                                break;
                            case 29:
                                result = 29;
                                break;
                            case Column.TASK_START:
                                result = Column.RESOURCE_START;
                                break;
                            case Column.TASK_FINISH:
                                result = Column.RESOURCE_FINISH;
                                break;
                                
                            default:
                                break;
                        }

                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The checks run in order and later ones override earlier ones, so an assignment in Tag2
        /// decides the type over the task or resource; with none of them the type is object.
        /// </summary>
        public Type GetCellType(int mFieldType, ClassType mClassType)
        {
            Type result = typeof(object);
            if (Tag != null  && Tag is Task)
            {
                Task mTask = (Task)Tag;
                result = mTask.GetTaskFieldType(mFieldType);
            }
            if (Tag != null && Tag is Resource)
            {
                Resource mResource = (Resource)Tag;
                result = mResource.GetResourceFieldType(mFieldType);
            }
            if (Tag2 != null && Tag2 is ResourceAssignment)
            {
                ResourceAssignment mAssignment = (ResourceAssignment)Tag2;
                result = mAssignment.GetAssignmentFieldType(mFieldType, mClassType);
            }
            return result;
        }

		/// <summary>
		/// Joins the cell texts with the current culture's list separator and ends the line with a
		/// newline. A row without cells yields only a newline.
		/// </summary>
		public override string ToString()
		{
			StringBuilder value = null;
			if (this.Cells.Count > 0)
			{
				value = new StringBuilder(Cells[0].ToString());
				for (int index = 1; index < this.Cells.Count; index++)
				{
					value.Append(CultureInfo.CurrentCulture.TextInfo.ListSeparator.ToString());
					value.Append(Cells[index].ToString());
				}
				value.Append(Environment.NewLine);
			}

			return value != null ? value.ToString() : Environment.NewLine;
		}

		/// <summary>
		/// For each cell, this empties the column's whole Cells list and breaks the links between
		/// the cell, its column and this row, then empties the row's own cell and subrow lists.
		/// </summary>
		public void Dispose()
        {
			
            foreach (TCell c in this.Cells)
            {
                c.PColumn.Cells.Clear();
				c.PColumn = null;
				c.PRow = null;
            }
            this.Cells.Clear();
            this.SubRows.Clear();

        }


		
	}
}
