/*
 * Turns a flat sequence of tasks and resources into report grid rows. The shared constructor path
 * first drops tasks hidden under a collapsed summary task. Except on the resource status screen,
 * it then links each task row to the row of its outline parent through SubRows and Parent. Finally
 * it may remove a leading project summary row. The column collection is kept so that rows added
 * later get the same cells.
 */
using System;
using System.Collections.Generic;
using ValdeTra.Support.Collections;
using ValdeTra.Mpp;

namespace CylaNex {
    public class RRowsCollection : List<RRow>, IDisposable {
        public RGridControl ParentGrid;
        private RColumnsCollection mColumns;

        /// <summary>
        /// Reports constructor
        /// </summary>
        public RRowsCollection(RGridControl grid, RColumnsCollection _Columns) {
            mColumns = _Columns;
            ParentGrid = grid;
        }

        /// <summary>
        /// HPViewer constructor
        /// </summary>
        public RRowsCollection(RGridControl grid, ArrayList _Rows, RColumnsCollection _Columns, bool _ShowProjectSummary) {
            this.ShareConstructor(grid,_Rows,_Columns,_ShowProjectSummary, ScreenTypes.No);
        }

        /// <summary>
        /// HPViewer constructor
        /// </summary>
        public RRowsCollection(RGridControl grid, ArrayList _Rows, RColumnsCollection _Columns, bool _ShowProjectSummary, ScreenTypes ScreenType) {
            this.ShareConstructor(grid, _Rows, _Columns, _ShowProjectSummary, ScreenType);
        }

        /// <summary>
        /// The grid's ScreenType is set before any row is built, because each RRow constructor
        /// reads it to choose its level.
        /// </summary>
        public void ShareConstructor(RGridControl grid, ArrayList _Rows, RColumnsCollection _Columns, bool _ShowProjectSummary, ScreenTypes ScreenType) {
            ParentGrid = grid;
            ParentGrid.ScreenType = ScreenType;
            Task outlineParent = null;
            // 1000 means no collapse is in force; after a collapsed summary task it holds that
            // task's outline level, and deeper tasks are skipped. With a collapsed summary at
            // level 2, following tasks at levels 3 and 4 are dropped until a task at level 2 or
            // above is reached, which then sets the value again. Null tasks leave it unchanged.
            int prevLevel = 1000;

            mColumns = _Columns;

            IEnumerable<object> columnList = mColumns.GetList();
            foreach (object o in _Rows) {
                if (o is Task) {
                    outlineParent = ((Task)o);
                    if (outlineParent.OutlineLevel > prevLevel)
                        continue;
                }
                else
                    outlineParent = null;
                if (o is Task || o is Resource) {
                    RRow r = new RRow(ParentGrid, o, columnList, null, null);
                    base.Add(r);
                    if (o != null) {
                        if (!(o is Task) || !((Task)o).IsNull) {
                            if (outlineParent != null && outlineParent.Summary.Bool) {
                                prevLevel = outlineParent.Collapsed ? outlineParent.OutlineLevel : 1000;
                            }
                            else
                                prevLevel = 1000;
                        }
                    }
                }
            }
            if (ScreenType != ValdeTra.Mpp.ScreenTypes.ResourceStatus) {
                // Keyed by UniqueID; when two rows share one, only the first is linked.
                Hashtable taskToRRow = new Hashtable();
                foreach (RRow r in this) {
                    if (r.Tag is Task)
                        if (!taskToRRow.ContainsKey(((Task)r.Tag).UniqueID))
                            taskToRRow.Add(((Task)r.Tag).UniqueID, r);
                }
                foreach (RRow r in taskToRRow.Values) {
                    RRow r2;
                    Task parent;
                    if (r.Tag is Task) {
                        // A row gets linked only when its outline parent was itself kept as a row.
                        // A row whose parent was skipped, or whose task is its own parent, stays at
                        // the top level.
                        parent = (Task)((Task)r.Tag).ParentItem[""];
                        if (parent != null && parent != r.Tag && taskToRRow.Contains(parent.UniqueID)) {
                            r2 = (RRow)taskToRRow[parent.UniqueID];
                            r.Parent = r2;
                            r2.SubRows.Add(r);
                        }
                    }
                }
            }
            // The first row is dropped only when summaries are hidden and the first input item is
            // a task with UniqueID 0.
            if (!_ShowProjectSummary && base.Count > 0 && _Rows.Count > 0 && _Rows[0] is Task) {
                if (((Task)_Rows[0]).UniqueID == 0) {
                    base.RemoveAt(0);
                }
            }
        }


        /// <summary>
        /// Wraps a value in a new top-level row with the stored columns; the value is not checked
        /// to be a task or resource.
        /// </summary>
        public void Add(object _Value) {
            base.Add(new RRow(ParentGrid, _Value, mColumns.GetList(), null, null));
        }
        public void InsertAt(int index, RRow row) {
            base.Insert(index, row);
        }
        public ArrayList GetListClone() {
            return new ArrayList(this);
        }
        public IEnumerable<object> GetList() {
            return this;
        }
        #region IDisposable Members
        /// <summary>
        /// Disposes each row but keeps the rows in this list.
        /// </summary>
        public void Dispose() {
            foreach (RRow r in this) {
                r.Dispose();
            }
        }
        #endregion
    }
}
