/*
 * Builds the grid's ordered row list from an ArrayList of tasks, resources or assignments.
 * ShareConstructor first empties every column's cell list. On the ungrouped resource usage Gantt
 * it may prepend an unassigned-resource row with its assignment rows. It then adds one row per
 * item, plus assignment child rows on the task usage and resource usage Gantt screens. Afterwards
 * it links parents and children through each item's ParentItem entry for the view name, and may
 * drop the project summary row. Finally it re-registers the grid's empty rows' cells and has the
 * grid renumber rows and columns. Highlight moves the Highlighted flag between rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using AlveTra;
using AlveTra.Screens;
using AlveTra.PseudoInteractions;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using AlveTra.Gantt_Chart;




namespace AlveTra.GridControl
{
    public class TRowsCollection : List<TRow>, IDisposable
    {
		public GridControl ParentGrid = null;
        TColumnsCollection mColumns;

        int mHighlight = -1;
        /// <summary>
        /// Clears the flag on the old row and sets it on the new one. Indexes of -1 or past the end
        /// are stored but flag no row.
        /// </summary>
        public int Highlight
        {
            get
            {
                return mHighlight;
            }
            set
            {
                if (mHighlight != -1 && mHighlight < this.Count) this[mHighlight].Highlighted = false;
                mHighlight = value;
                if (mHighlight != -1 && mHighlight < this.Count) this[mHighlight].Highlighted = true;
            }
        }

        public TRowsCollection(GridControl grid,TColumnsCollection _Columns)
        {
            mColumns = _Columns;
			ParentGrid = grid;
        }

        /// <summary>
        /// Passes -1 cast to ScreenTypes, and ShareConstructor writes that value into the grid's
        /// ScreenType.
        /// </summary>
        public TRowsCollection(GridControl grid, ArrayList _Rows, TColumnsCollection _Columns, bool _ShowProjectSummary)
        {
            ShareConstructor(grid, _Rows, _Columns, _ShowProjectSummary, (ScreenTypes)(-1));
        }

        public TRowsCollection(GridControl grid, ArrayList _Rows, TColumnsCollection _Columns, bool _ShowProjectSummary, ScreenTypes ScreenType)
        {
            ShareConstructor(grid, _Rows, _Columns, _ShowProjectSummary, ScreenType);
        }

        /// <summary>
        /// Overwrites the grid's ScreenType with the given value before any row is built, since
        /// TRow constructors read it.
        /// </summary>
        public void ShareConstructor(GridControl grid, ArrayList _Rows, TColumnsCollection _Columns, bool _ShowProjectSummary, ScreenTypes ScreenType)
        {

            // The view name is the key into each item's ParentItem. An empty name skips the
            // parent-linking pass further down.
            string mParentField = grid.mView != null ? grid.mView.Name : "";

            this.ParentGrid = grid;
            ParentGrid.ScreenType = ScreenType;
            mColumns = _Columns;
            // Cleared because every TRow constructor appends its cells to the columns.
            foreach (TColumn mCol in mColumns)
            {
                mCol.Cells.Clear();
            }
            IEnumerable<object> mColumnsList = mColumns.GetList();

            TRow mLU = null;

            // The unassigned-resource block applies only on the resource usage Gantt with no
            // grouping, and only when that resource passes both the view filter and the auto
            // filter.
            if (ScreenType == ScreenTypes.GanttResourceUsage && grid.mView != null && grid.mView.Group.IsNoGroup)
            {
                bool mShowLU = true;
                Resource mUnassignedRes = Global.app.UnassignedRes;


                mShowLU = ParentGrid.mView.Filter.Passes(mUnassignedRes);
                	mShowLU = mShowLU && ParentGrid.mView.AutoFilter.Passes(mUnassignedRes, null);

                // In the lower view the block is shown only when the first incoming item is the
                // unassigned resource itself; with no items it is never shown.
                if (grid.ScreenControlParent == Global.app.lowerView)
                {
                    if (_Rows.Count > 0)
                    {
                        mShowLU = mShowLU && (_Rows[0] == Global.app.UnassignedRes);
                    }
                    else mShowLU = false;
                }


                if (mShowLU)
                {
                    ArrayList mLUAssignments = new ArrayList();
                    bool mLUPassesByDefault = ParentGrid.mView.AutoFilter.PassesByDefault(mUnassignedRes);
                    
                    // Keeps assignments without a resource whose task UniqueID is not 0 and that
                    // pass the auto filter, then sorts them.
                    foreach (ResourceAssignment mRA in Global.app.mFile.GetAllUnassigned())
                        if (mRA.Resource == null && mRA.Task.UniqueID != 0)
                            if (ParentGrid.mView.AutoFilter.Passes(mRA, null)) mLUAssignments.Add(mRA);
                                                        

                    SortFunctions mLUSorter = new SortFunctions(ClassType.RESOURCE, ParentGrid.mFile);

                    mLUAssignments = mLUSorter.SortUnassignedAssignments(ParentGrid.mView, mLUAssignments);

                    // The unassigned-resource row is added only when at least one assignment
                    // survives. It is forced to level 1, and each assignment becomes a child row
                    // under it.
                    if (mLUAssignments.Count > 0)
                    {
                        mLU = new TRow(ParentGrid, mUnassignedRes, mColumnsList, null, null);
                        mLU.Level = 1;
                        base.Add(mLU);


                        foreach (ResourceAssignment ra in mLUAssignments)
                        {
                            TRow mAss = new TRow(ParentGrid, ra.Task, mColumnsList, mLU, ra.Task.ResourceAssignments[0]);
                            base.Add(mAss);
                        }
                       
                    }

                }



            }

            // Maps each item to the first row built for it so that later assignments and resources
            // can find their parent row; a parent must therefore come before its children in the
            // list.
            TRow lastRow = null;
            Hashtable RowsHashtable = new Hashtable();
            foreach (object c in (List<object>)_Rows)
            {

				// In the lower view on the resource usage Gantt, the unassigned resource is
				// skipped here because the block above already handles it.
				if (grid.ScreenControlParent == Global.app.lowerView && c == Global.app.UnassignedRes && grid.ScreenControlParent.View.ScreenType == ScreenTypes.GanttResourceUsage)
				{
					
				}
				else if (ScreenType != ScreenTypes.TaskUsage || c is Task)
				{
                    TRow nw;
                    // An assignment row shows its task and keeps the assignment in Tag2. Its
                    // parent row is looked up through ParentItem and may be null.
                    if (c is ResourceAssignment)
                    {
                        lastRow = null;
                        if (((ResourceAssignment)c).ParentItem[mParentField] != null)
                            lastRow = (TRow)RowsHashtable[((ResourceAssignment)c).ParentItem[mParentField]];

                        nw = new TRow(ParentGrid, ((ResourceAssignment)c).Task, mColumnsList, lastRow, c);
                    }
                    else
                    {
                        // A resource row is built at the top level and only takes its level from
                        // the looked-up parent. The SubRows link is made in the linking pass
                        // below.
                        if (c is Resource)
                        {
                            lastRow = null;
                            if (((Resource) c).ParentItem[mParentField] != null)
                            {
                                lastRow = (TRow)RowsHashtable[((Resource)c).ParentItem[mParentField]];
                            }
                            nw = new TRow(ParentGrid, c, mColumnsList, null, null);                         
                            if (lastRow != null)
                            {
                                nw.Level = lastRow.Level + 1;
                            }
                        }
                        else
                        {
                            nw = new TRow(ParentGrid, c, mColumnsList, null, null);
                        }
                    }
                    // Only the first row per item is kept, so duplicate items map to their first
                    // row.
                    if (!RowsHashtable.Contains(c)) RowsHashtable.Add(c, nw);
                    base.Add(nw);

					// Each resource assignment of a non-null task adds a child resource row, in
					// sorted order, when it has a resource and passes the auto filter.
					if (ScreenType == ScreenTypes.TaskUsage)
					{
						if (c is Task && !((Task)c).IsNull)
						{
							Task t = (Task)c;
							if (t.ResourceAssignments != null && t.ResourceAssignments.Count>0)
							{
								foreach (ResourceAssignment s in t.ResourceAssignmentsSorted())
								{
									if (s.Resource!=null)
										if (ParentGrid.mView.AutoFilter.Passes(s, null))
										{
												TRow s2 = new TRow(ParentGrid, s.Resource, mColumnsList, nw, s);
												base.Add(s2);
										}
								}
							}
						}
					}

                    // Each resource gets child task rows for its assignments that pass the auto
                    // filter, unless group assignments are applied in the parent screen control.
                    if (ScreenType == ScreenTypes.GanttResourceUsage && c is Resource)
                    {
                        if (grid.mView != null && !grid.ScreenControlParent.HasGroupAssignmentsApplied)
                        {
                            Resource mResource = (Resource)c;
                            if (mResource.ResourceAssignments != null && mResource.ResourceAssignments.Count > 0)
                            {
                                foreach (ResourceAssignment s in mResource.ResourceAssignments)
                                {
                                    if (s != null)
                                        if (ParentGrid.mView.AutoFilter.Passes(s, null))
                                        {
                                            TRow s2 = new TRow(ParentGrid, s.Task, mColumnsList, nw, s);
                                            base.Add(s2);
                                        }
                                }
                            }
                        }
                    }
                }
            }

            // Task rows are keyed by VisibleUniqueID and resource rows by UniqueID, and the first
            // row per key wins. A row whose ParentItem parent has a row becomes that row's child.
            // Only resource rows get their level recomputed here.
            if (mParentField!="")
            {

                if (ParentGrid.mView.ItemsType == ClassType.TASK)
                {
                    Hashtable mTasksHashtable = new Hashtable();
                    foreach (TRow mRow in this)
                    {
                        if (mRow.Tag is Task)
                        {
                            if (!mTasksHashtable.ContainsKey(((Task)mRow.Tag).VisibleUniqueID))
                            {
                                mTasksHashtable.Add(((Task)mRow.Tag).VisibleUniqueID, mRow);
                            }
                        }
                    }

                    foreach (TRow mRowValue in mTasksHashtable.Values)
                    {
                        Task val = (Task)mRowValue.Tag;
                        Task parent = (Task)val.ParentItem[mParentField];

                        if (parent != null)
                        {
                            if (mTasksHashtable.Contains(parent.VisibleUniqueID))
                            {
                                TRow mRowParent = (TRow)mTasksHashtable[parent.VisibleUniqueID];
                                mRowValue.Parent = mRowParent;
                                mRowParent.SubRows.Add(mRowValue);
                            }
                        }
                    }
                }
                else
                {
                    
                    Hashtable mResourcesHashtable = new Hashtable();
                    foreach (TRow mRow in this)
                    {
                        if (mRow.Tag is Resource)
                        {
                            if (!mResourcesHashtable.ContainsKey(((Resource)mRow.Tag).UniqueID))
                            {
                                mResourcesHashtable.Add(((Resource)mRow.Tag).UniqueID, mRow);
                            }
                        }
                    }

                    foreach (TRow mRowValue in mResourcesHashtable.Values)
                    {
                        Resource val = (Resource)mRowValue.Tag;
                        Resource parent = (Resource)val.ParentItem[mParentField];

                        if (parent != null)
                        {

                            if (mResourcesHashtable.Contains(parent.UniqueID))
                            {
                                TRow mRowParent = (TRow)mResourcesHashtable[parent.UniqueID];
                                mRowValue.Parent = mRowParent;
                                mRowParent.SubRows.Add(mRowValue);
                                mRowValue.Level = mRowParent.Level + 1;
                                
                            }
                        }
                        
                    }
                }


            }




            // When the summary row is hidden and the first item is the task with UniqueID 0, its
            // row is removed here.
            bool Projected = false;

            if (!_ShowProjectSummary)
            {
                if (this.Count > 0)
                {
                    if (_Rows.Count > 0)
                    {
                        if (_Rows[0] is Task && ((Task)_Rows[0]).UniqueID == 0)
                        {
                            Projected = true;
                            this.RemoveAt(0);
                        }
                    }
                }
            }




            // Cells of the grid's empty rows are put back into their columns, since every column
            // list was cleared at the start.
            foreach (TRow row in ParentGrid.TRowsEmpty)
            {
				foreach (TCell c in row.Cells)
				{
					c.PColumn.Cells.Add(c);
				}
            }

            // Removes the summary row's cell, which is still the first entry in every column list.
            if (Projected)
            {
                foreach (TColumn mCol in mColumns)
                {
                    mCol.Cells.RemoveAt(0);
                }
            }

            // Runs last so the row and column indexes match the final lists.
            ParentGrid.UpdateRowIndexes(this);
            ParentGrid.UpdateColumnIndexes();

		}

        /// <summary>
        /// Adds a top-level row with no parent and no Tag2, using the current columns.
        /// </summary>
        public void Add(object _Value)
        {
            base.Add(new TRow(ParentGrid, _Value, mColumns.GetList(), null, null));
        }

        public ArrayList GetListClone()
        {
            return new ArrayList(this);
        }
        /// <summary>
        /// Returns this collection itself rather than a copy.
        /// </summary>
        public IEnumerable<object> GetList()
        {
            return (IEnumerable<object>)this;
        }
        /// <summary>
        /// Disposes every row; the list itself keeps its entries.
        /// </summary>
        public void Dispose()
        {
            foreach (TRow r in this) r.Dispose();
        }
    }
}
