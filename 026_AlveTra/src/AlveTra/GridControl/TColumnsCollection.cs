/*
 * Keeps the grid's list of TColumn objects in step with the column list of a Table, so that moving
 * or removing a grid column also changes the table, and picks the text style for each grid header,
 * cell or tier. TColumnsCollection builds one TColumn per table column and pushes one shared
 * height to every column. When the application's upper view has an auto filter, it also registers
 * a filter for each column's field type. Its list positions must stay aligned with the table's
 * column positions, because RemoveAt and Move address both lists by the same index. TextStyles
 * first reduces a cell to a fixed flag, a field type and a task, resource or assignment, then
 * applies the view's per-screen style array, highlight, group style and per-item format entries in
 * order, later steps replacing earlier ones; GetTierStyle maps tier numbers to slots of the same
 * array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AlveTra.GridControl;
using VelvarioMPP = ValdeTra.Mpp;
using ValdeTra.Mpp;

namespace AlveTra.GridControl {
    /// <summary>
    /// A List of TColumn that mirrors the columns of mTable. Insert, Remove and RemoveAt are
    /// declared with new, so they run only when called through a TColumnsCollection reference. Add
    /// and Clear still go straight to the list without touching the table or the height.
    /// </summary>
    public class TColumnsCollection : List<TColumn>, IDisposable
    {
        /// <summary>
        /// Backing table whose Columns list is edited together with this list; only the
        /// three-argument constructor sets it, and Refresh, Move, Remove and RemoveAt use it.
        /// VelvarioMPP is an alias for ValdeTra.Mpp, so this is the same Table type as the
        /// constructor parameter.
        /// </summary>
        VelvarioMPP.Table mTable = null;
        public GridControl ParentGrid = null;
        /// <summary>
        /// Last height given through Height; Insert copies it onto each column it places, so a
        /// moved column matches the height of the rest.
        /// </summary>
        private int mHeight = 0;
        public int Height
        {
            get
            {
                return mHeight;
            }
            set
            {
                // Stores the value, then writes it to every column now in the list; columns added
                // later with Add do not pick it up.
                mHeight = value;
                foreach (TColumn mColumn in this)
                {
                    mColumn.Height = mHeight;
                }
            }
        }

        /// <summary>
        /// Border updating on the grid's selected cells is stopped before the loop and started
        /// again after it, so every per-column Selected change happens while it is paused.
        /// ParentGrid must be set.
        /// </summary>
        public void SelectAll()
        {
            ParentGrid.SelectedCells.StopUpdatingBorders();
            foreach (TColumn mColumn in this)
                mColumn.Selected = true;
            ParentGrid.SelectedCells.StartUpdatingBorders();
        }

        /// <summary>
        /// Creates an empty collection tied only to the grid; mTable stays null and Height stays 0
        /// until set.
        /// </summary>
        public TColumnsCollection(GridControl grid)
        {
            this.ParentGrid = grid;
        }

        /// <summary>
        /// Runs in three steps: it registers auto-filters, then adds one TColumn per table column
        /// in table order so that list index i matches table column i, and finally records the
        /// table and applies _Height to all columns.
        /// </summary>
        public TColumnsCollection(GridControl grid, Table _Table, int _Height) 
        {
            
            // Filters are registered only when the application's upper view, its View and that
            // View's AutoFilter all exist and the grid has an mFile; otherwise the columns are
            // still built.
            if ((Global.app.upperView != null && Global.app.upperView.View != null)&&Global.app.upperView.View.AutoFilter!=null)
            {
                if (grid.mFile != null)
                {
                    foreach (Column column in _Table.Columns)
                    {
                        // One ColumnAutoFilter per table column, built from the grid's file and
                        // from the item type and screen type of the grid's view, then added under
                        // the column's FieldType.
                        ColumnAutoFilter mfil = new ColumnAutoFilter(grid.mFile, AutoFilterListItemGenericTag.GenericInformationTypes.All, column.FieldType, grid.mView.ItemsType, grid.mView.ScreenType);
                        Global.app.upperView.View.AutoFilter.AddColumn(column.FieldType, mfil);
                    }
                }
            }
            
            this.ParentGrid = grid;
            // Only the first TColumn is created with IsFirst true. E.g. a table with columns X, Y,
            // Z yields TColumn(X, true), TColumn(Y, false), TColumn(Z, false).
            bool IsFirst = true;
            foreach (Column mColumn in _Table.Columns)
            {
                this.Add(new TColumn(ParentGrid, mColumn, IsFirst));
                IsFirst = false;
            }
            mTable = _Table;
            // Assigned after the loop because Add does not set a column's height; the Height
            // setter then writes _Height to every column just added.
            this.Height = _Height;

        }

        /// <summary>
        /// Rebuilds the list from mTable.Columns in table order, which restores index alignment
        /// with the table, and then marks the first column Fixed.
        /// </summary>
        public void Refresh()
        {
            bool IsFirst = true;
            this.Clear();
            foreach (Column mColumn in mTable.Columns)
            {
                this.Add(new TColumn(ParentGrid, mColumn, IsFirst));
                IsFirst = false;
            }
            // With an empty mTable.Columns, this[0] throws ArgumentOutOfRangeException after the
            // list has already been cleared.
            this[0].Fixed = true;
        }
        /// <summary>
        /// Puts mColumn at the index afterColumn holds once mColumn has been taken out, which
        /// places it just before afterColumn, in both this list and mTable.Columns. E.g. [A,B,C,D]
        /// with Move(D,B): removing D gives [A,B,C], B is at 1, result [A,D,B,C]; Move(A,C):
        /// [B,C,D], C at 1, result [B,A,C,D]. Moving a column onto itself does nothing.
        /// </summary>
        public void Move(TColumn mColumn, TColumn afterColumn)
        {
            if (mColumn != afterColumn)
            {
                // Goes through the Remove below, so mColumn also leaves mTable.Columns. The index
                // has to be read after this call, because the removal shifts later columns down by
                // one.
                this.Remove(mColumn);
                // afterColumn must be in the list; IndexOf returns -1 otherwise.
                int index = this.IndexOf(afterColumn);
                // The table is updated at the same index as the list so their positions stay
                // aligned; GetColumnBase gives the object that goes into the table's column list.
                mTable.Columns.Insert(index, mColumn.GetColumnBase());
                // Goes through the Insert below, which also gives the moved column the
                // collection's current Height.
                this.Insert(index, mColumn);
            }
        }

        /// <summary>
        /// Sets the column's Height to the collection's before inserting it and leaves mTable
        /// unchanged. Callers other than Move must update the table themselves to keep the two
        /// lists aligned.
        /// </summary>
        public new void Insert(int index, TColumn column)
        {
            column.Height = Height;
            base.Insert(index, column);
        }

        /// <summary>
        /// Removes from the list, then removes the column's GetColumnBase object from
        /// mTable.Columns. The bool from base.Remove is ignored, so the table removal is attempted
        /// even when mColumn was not in the list.
        /// </summary>
        public new void Remove(TColumn mColumn)
        {
            base.Remove(mColumn);
            mTable.Columns.Remove(mColumn.GetColumnBase());
        }

        /// <summary>
        /// Removes the same index from both lists, relying on list index i matching table column i.
        /// An index outside the list throws from base.RemoveAt before the table is touched.
        /// </summary>
        public new void RemoveAt(int index)
        {
            base.RemoveAt(index);
            mTable.Columns.RemoveAt(index);
        }

        /// <summary>
        /// Returns a ValdeTra.Support.Collections.ArrayList constructed from the current columns.
        /// </summary>
        public ValdeTra.Support.Collections.ArrayList GetListClone()
        {
            return new ValdeTra.Support.Collections.ArrayList(this);
        }

        /// <summary>
        /// Returns this same collection, seen as IEnumerable&lt;object&gt; through covariance, so
        /// later changes to the collection show through the result.
        /// </summary>
        public IEnumerable<object> GetList()
        {
            return this;
        }

        /// <summary>
        /// Disposes each column's RightButton where one exists. The references stay in place and
        /// the columns themselves are not disposed.
        /// </summary>
        public void DisposeRightButtons()
        {
            foreach(TColumn mc in this)
                if (mc.RightButton != null)
                    mc.RightButton.Dispose();
        }

        /// <summary>
        /// Disposes every TColumn but leaves the columns in the list; it neither clears the
        /// collection nor touches mTable.
        /// </summary>
        public void Dispose()
        {
            foreach (TColumn tc in this)
                tc.Dispose();
        }
    }

    /// <summary>
    /// Static helpers that pick a TextStyle from a view's TextStyles array by screen type, item
    /// kind and item flags.
    /// </summary>
    public class TextStyles
    {
        public static TextStyle AllStyle=new TextStyle();

        /// <summary>
        /// Same as the three-argument overload with highlighting allowed.
        /// </summary>
        public static TextStyle GetStyle(object mItem, ViewData mView)
        {
            return GetStyle(mItem, mView, true);
        }

        /// <summary>
        /// Reads mItem as a TColumn header, a TCell, a Task or a Resource, and passes Gantt and
        /// PERT views to the view's own task styling. For other screen types it chooses a slot of
        /// mView.TextStyles in a switch. Within each block that runs, later assignments override
        /// earlier ones, and a TextStyleEx from the item's Format for this view is applied last. A
        /// style that is still null gets the default at the end.
        /// </summary>
        public static TextStyle GetStyle(object mItem, ViewData mView, bool AllowHighlight)
        {
            TextStyle mStyle = null;
            TextStyle[] mTextStyles = null;
            bool isFixedCol=false;
            // Field type of the cell's column. It stays 0 when mItem is not a TCell, so Format
            // lookups then use key 0.
            int FT = 0;
            Task mTask = null;
            Resource mResource = null;
            ResourceAssignment mAssignment = null;
            if (mItem != null)
            {
                // A column header gets the fixed-column style.
                if (mItem is TColumn)
                {
                    isFixedCol = true;
                }
                else if (mItem is TCell)
                {
                    TCell mCell = (TCell)mItem;
                    FT = mCell.PColumn.FieldType;
                    // Cells in a Fixed column get the fixed style, and the row objects are not
                    // read.
                    if (mCell.PColumn.Fixed)
                    {
                        isFixedCol=true;
                    }
                    else
                    {
                        // Tag2 takes precedence. When it is set, Tag is not read at all, and a
                        // Tag2 that is not a ResourceAssignment leaves the cell with no task,
                        // resource or assignment.
                        if (mCell.PRow.Tag2 != null)
                        {
                            if (mCell.PRow.Tag2 is ResourceAssignment)
                            {
                                mAssignment = (ResourceAssignment)mCell.PRow.Tag2;
                            }
                        }
                        else
                        {
                            if (mCell.PRow.Tag != null)
                            {
                                if (mCell.PRow.Tag is Task)
                                {
                                    mTask = (Task)mCell.PRow.Tag;
                                }
                                else
                                {
                                    // Any Tag that is not a Task is cast to Resource, so a Tag of
                                    // another type throws InvalidCastException.
                                    mResource = (Resource)mCell.PRow.Tag;
                                }
                            }
                        }
                    }
                }
                else
                {
                    if(mItem is Task){
                        mTask=(Task)mItem;
                    }
                    else
                    {
                        // A bare item follows the same rule: anything not a Task is cast to
                        // Resource.
                        mResource=(Resource)mItem;
                    }
                }
            }
            if (mView != null)
            {
                // Gantt and PERT views hand the task, field type, fixed flag and highlight flag to
                // the view's GetTaskTextStyle. That result is returned as it is, without the
                // default below.
                if(mView.ScreenType==ScreenTypes.Gantt || mView.ScreenType==ScreenTypes.PERT)
                    return (mView.GetTaskTextStyle(mTask, FT, isFixedCol, AllowHighlight));
                mTextStyles = mView.TextStyles;
            }
            // mTextStyles is non-null only when mView is, so the switch can read mView.ScreenType.
            // Screen types without a case leave mStyle null for the default.
            if (mTextStyles != null)
            {
                switch (mView.ScreenType)
                {
                    case ScreenTypes.Gantt:
                        if (isFixedCol) //                  Fixed Columns
                        {
                            mStyle = mTextStyles[1];
                        }
                        else if (mTask != null && mTask.IsNull == false) //              Not Fixed Columns
                        {
                            if (mTask.Milestone.Bool) mStyle = mTextStyles[5];
                            if (mTask.Summary.Bool) mStyle =  mTextStyles[4];
                            if (mTask.UniqueID == 0 || mTask.IsSubproject) mStyle =  mTextStyles[14];
                            if (mTask.Marked.Bool) mStyle =  mTextStyles[13];
                            if (mTask.ExternalTask.Bool) mStyle =  mTextStyles[15];
                            bool isInactive=false;
                            if (mTask.IsActive == false)
                            {
                                if (mTextStyles.Length > 18)
                                {
                                    mStyle = mTextStyles[18];
                                    isInactive = true;
                                }
                            }
                            if (mStyle == null)
                            {
                                if (mTask.Critical.Bool) mStyle =  mTextStyles[3]; else mStyle = mTextStyles[2];
                            }
                            if (mTask.Highlighted.Contains(mView.Name) && AllowHighlight)
                            {
                                mStyle = mTextStyles[0];
                            }
                            Format mFormat = (Format)mTask.Styles[mView.Name];
                            bool searchFT = mFormat != null && mFormat.HasTextStyles;
                            TextStyleEx mTextStyleEx=null;
                            if (searchFT){
                                if (mFormat.TextStyles.ContainsKey(FT))
                                {
                                    mTextStyleEx = (TextStyleEx)mFormat.TextStyles[FT];
                                    if (!mTask.IsActive)
                                    {
                                        mTextStyleEx.Strike = mStyle.Strike;
                                        mTextStyleEx.Underline = mStyle.Underline;
                                    }
                                }
                                else if (mFormat.TextStyles.ContainsKey(65535) && !isInactive)
                                {
                                    mTextStyleEx = (TextStyleEx)mFormat.TextStyles[65535];
                                }
                            }
                            if (mTask.UniqueID < 0 && mTask.GroupStyle != null)
                            {
                                mStyle = mTask.GroupStyle.Style;
                            }
                            if (mTextStyleEx != null)
                            {
                                mStyle = new TextStyle(mTextStyleEx.FontName, mTextStyleEx.FontSize, mTextStyleEx.color, mTextStyleEx.backColor, mTextStyleEx.backPattern, mTextStyleEx.Bold, mTextStyleEx.Italic, mTextStyleEx.Underline, mTextStyleEx.Strike, mTextStyleEx.colorRGB);
                            }
                        }
                        break;
                    // Needs at least four slots. E.g. an overallocated resource that is
                    // highlighted in this view, with highlighting allowed, gets slot 3 and then
                    // slot 0. A negative UniqueID with a GroupStyle replaces that, and a matching
                    // Format entry replaces everything.
                    case ScreenTypes.Resource:
                        if (isFixedCol) //                  Fixed Columns
                        {
                            mStyle = mTextStyles[1];
                        }
                        else if (mResource != null && mResource.IsNull == false) //              Not Fixed Columns
                        {
                            if (mResource.Overallocated.Bool)
                            {
                                mStyle = mTextStyles[3];
                            }
                            else
                            {
                                mStyle = mTextStyles[2];
                            }
                            if (mResource.Highlighted.Contains(mView.Name) && AllowHighlight)
                            {
                                mStyle = mTextStyles[0];
                            }
                            if (mResource.UniqueID < 0 && mResource.GroupStyle != null)
                            {
                                mStyle = mResource.GroupStyle.Style;
                            }
                            // The Format is looked up by the view's Name. An entry under the exact
                            // field type is used first, and the 65535 entry only when FT has none;
                            // the later cases repeat this lookup.
                            Format mFormat = (Format)mResource.Styles[mView.Name];
                            bool searchFT = mFormat != null && mFormat.HasTextStyles;
                            TextStyleEx mTextStyleEx = null;
                            if (searchFT)
                            {
                                if (mFormat.TextStyles.ContainsKey(FT))
                                    mTextStyleEx = (TextStyleEx)mFormat.TextStyles[FT];
                                else if (mFormat.TextStyles.ContainsKey(65535))
                                    mTextStyleEx = (TextStyleEx)mFormat.TextStyles[65535];
                            }
                            if (mResource.UniqueID < 0 && mResource.GroupStyle != null)
                            {
                                mStyle = mResource.GroupStyle.Style;
                            }
                            if (mTextStyleEx != null)
                            {
                                // Returns a new TextStyle built from the entry's fields, not the
                                // entry itself.
                                mStyle = new TextStyle(mTextStyleEx.FontName, mTextStyleEx.FontSize, mTextStyleEx.color, mTextStyleEx.backColor, mTextStyleEx.backPattern, mTextStyleEx.Bold, mTextStyleEx.Italic, mTextStyleEx.Underline, mTextStyleEx.Strike, mTextStyleEx.colorRGB);
                            }
                        }
                        break;
                    // Assignment rows start from slot 4 and then pass through the task block with
                    // the assignment's Task, so an inactive task, the task's group style or the
                    // task's Format entry can still change the result. Rows holding a Task reach
                    // that block with no base style.
                    case ScreenTypes.ResourceUsage:
                        if (isFixedCol) //                  Fixed Columns
                        {
                            mStyle = mTextStyles[1];
                        }
                        else
                        {
                            if (mAssignment != null)
                            {
                                mStyle = mTextStyles[4];
                                // Setting mTask here is what sends assignment rows into the mTask
                                // block after the resource block.
                                mTask = mAssignment.Task;
                            }
                            // Resource rows follow the same order as the Resource screen: slot 3
                            // or 2 by overallocation, highlight slot 0, group style, then the
                            // Format entry.
                            if (mResource != null && mResource.IsNull == false) //              Not Fixed Columns
                            {
                                if (mResource.Overallocated.Bool)
                                {
                                    mStyle = mTextStyles[3];
                                }
                                else
                                {
                                    mStyle = mTextStyles[2];
                                }
                                if (mResource.Highlighted.Contains(mView.Name) && AllowHighlight)
                                {
                                    mStyle = mTextStyles[0];
                                }
                                Format mFormat1 = (Format)mResource.Styles[mView.Name];
                                bool searchFT1 = mFormat1 != null && mFormat1.HasTextStyles;
                                TextStyleEx mTextStyleEx1 = null;
                                if (searchFT1)
                                {
                                    if (mFormat1.TextStyles.ContainsKey(FT))
                                        mTextStyleEx1 = (TextStyleEx)mFormat1.TextStyles[FT];
                                    else if (mFormat1.TextStyles.ContainsKey(65535))
                                        mTextStyleEx1 = (TextStyleEx)mFormat1.TextStyles[65535];
                                }
                                if (mResource.UniqueID < 0 && mResource.GroupStyle != null)
                                {
                                    mStyle = mResource.GroupStyle.Style;
                                }
                                if (mTextStyleEx1 != null)
                                {
                                    mStyle = new TextStyle(mTextStyleEx1.FontName, mTextStyleEx1.FontSize, mTextStyleEx1.color, mTextStyleEx1.backColor, mTextStyleEx1.backPattern, mTextStyleEx1.Bold, mTextStyleEx1.Italic, mTextStyleEx1.Underline, mTextStyleEx1.Strike, mTextStyleEx1.colorRGB);
                                }
                            }
                            if (mTask != null)
                            {
                                Format mFormat = (Format)mTask.Styles[mView.Name];
                                bool searchFT = mFormat != null && mFormat.HasTextStyles;
                                TextStyleEx mTextStyleEx=null;
                                // Slot 9 is used for an inactive task only when the array has more
                                // than nine entries; otherwise the earlier choice stays.
                                if (!mTask.IsActive)
                                {
                                    if (mTextStyles.Length>9)
                                        mStyle = mTextStyles[9];
                                }
                                if (searchFT)
                                {
                                    if (mFormat.TextStyles.ContainsKey(FT))
                                        mTextStyleEx = (TextStyleEx)mFormat.TextStyles[FT];
                                    else if (mFormat.TextStyles.ContainsKey(65535))
                                        mTextStyleEx = (TextStyleEx)mFormat.TextStyles[65535];
                                }
                                if (mTask.UniqueID < 0 && mTask.GroupStyle != null)
                                {
                                    mStyle = mTask.GroupStyle.Style;
                                }
                                if (mTextStyleEx != null)
                                {
                                    mStyle = new TextStyle(mTextStyleEx.FontName, mTextStyleEx.FontSize, mTextStyleEx.color, mTextStyleEx.backColor, mTextStyleEx.backPattern, mTextStyleEx.Bold, mTextStyleEx.Italic, mTextStyleEx.Underline, mTextStyleEx.Strike, mTextStyleEx.colorRGB);
                                }
                            }
                        }
                        break;
                    case ScreenTypes.PERT:
                        if (isFixedCol) //                  Fixed Columns
                        {
                            mStyle = mTextStyles[1];
                        }
                        else
                        {
                            if (mTask != null && mTask.IsNull == false) //              Not Fixed Columns
                            {
                                if (mTask.Milestone.Bool) mStyle = mTextStyles[5];
                                if (mTask.Summary.Bool) mStyle =  mTextStyles[4];
                                if (mTask.UniqueID == 0 || mTask.IsSubproject) mStyle =  mTextStyles[7];
                                if (mTask.Marked.Bool) mStyle =  mTextStyles[6];
                                if (mTask.ExternalTask.Bool) mStyle =  mTextStyles[8];
                                if (mTask.IsActive == false)
                                {
                                    if (mTextStyles.Length>10)
                                        mStyle = mTextStyles[10];
                                }
                                if (mStyle == null)
                                {
                                    if (mTask.Critical.Bool) mStyle =  mTextStyles[3]; else mStyle = mTextStyles[2];
                                }

                                if (mTask.Highlighted.Contains(mView.Name) && AllowHighlight)
                                {
                                    mStyle = mTextStyles[0];
                                }
                                Format mFormat = (Format)mTask.Styles[mView.Name];
                                bool searchFT = mFormat != null && mFormat.HasTextStyles;
                                TextStyleEx mTextStyleEx=null;
                                if (searchFT)
                                {
                                    if (mFormat.TextStyles.ContainsKey(FT))
                                        mTextStyleEx = (TextStyleEx)mFormat.TextStyles[FT];
                                    else if (mFormat.TextStyles.ContainsKey(65535))
                                        mTextStyleEx = (TextStyleEx)mFormat.TextStyles[65535];
                                }
                                if (mTask.UniqueID < 0 && mTask.GroupStyle != null)
                                {
                                    mStyle = mTask.GroupStyle.Style;
                                }
                                if (mTextStyleEx != null)
                                {
                                    mStyle = new TextStyle(mTextStyleEx.FontName, mTextStyleEx.FontSize, mTextStyleEx.color, mTextStyleEx.backColor, mTextStyleEx.backPattern, mTextStyleEx.Bold, mTextStyleEx.Italic, mTextStyleEx.Underline, mTextStyleEx.colorRGB);
                                }
                            }
                        }
                        break;
                    // The assignment case needs at least nine slots. An assignment row starts at
                    // slot 8 and continues with the assignment's Resource. WoT records whether the
                    // assignment's Task exists and is inactive; mTask stays null for such rows, so
                    // only the resource block runs.
                    case ScreenTypes.Calendar:
                        if (isFixedCol) //                  Fixed Columns
                        {
                            mStyle = mTextStyles[1];
                        }
                        else
                        {
                            bool WoT = false;
                            if (mAssignment != null)
                            {
                                mStyle = mTextStyles[8];
                                mResource = mAssignment.Resource;
                                WoT = mAssignment.Task != null && mAssignment.Task.IsActive == false;
                            }
                            // Task flags are tested in sequence and the last true one wins. E.g.
                            // an active milestone that is also marked gets slot 5 and then slot 6.
                            // With none of these flags and no inactivity, the Critical flag picks
                            // slot 3 or 2.
                            if (mTask != null)
                            {
                                if (mTask.Milestone.Bool) mStyle = mTextStyles[5];
                                if (mTask.Summary.Bool) mStyle =  mTextStyles[4];
                                if (mTask.UniqueID == 0 || mTask.IsSubproject) mStyle =  mTextStyles[7];
                                if (mTask.Marked.Bool) mStyle =  mTextStyles[6];
                                // Slot 14 for inactive tasks is used only when the array has more
                                // than fourteen entries.
                                if (mTask.IsActive == false)
                                {
                                    if (mTextStyles.Length>14)
                                        mStyle = mTextStyles[14];
                                }
                                if (mStyle == null)
                                {
                                    if (mTask.Critical.Bool) mStyle =  mTextStyles[3]; else mStyle = mTextStyles[2];
                                }

                                if (mTask.Highlighted.Contains(mView.Name) && AllowHighlight)
                                {
                                    mStyle = mTextStyles[0];
                                }
                                Format mFormat = (Format)mTask.Styles[mView.Name];
                                bool searchFT = mFormat != null && mFormat.HasTextStyles;
                                TextStyleEx mTextStyleEx=null;
                                if (searchFT)
                                {
                                    if (mFormat.TextStyles.ContainsKey(FT))
                                        mTextStyleEx = (TextStyleEx)mFormat.TextStyles[FT];
                                    else if (mFormat.TextStyles.ContainsKey(65535))
                                        mTextStyleEx = (TextStyleEx)mFormat.TextStyles[65535];
                                }
                                if (mTask.UniqueID < 0 && mTask.GroupStyle != null)
                                {
                                    mStyle = mTask.GroupStyle.Style;
                                }
                                if (mTextStyleEx != null)
                                {
                                    mStyle = new TextStyle(mTextStyleEx.FontName, mTextStyleEx.FontSize, mTextStyleEx.color, mTextStyleEx.backColor, mTextStyleEx.backPattern, mTextStyleEx.Bold, mTextStyleEx.Italic, mTextStyleEx.Underline, mTextStyleEx.Strike, mTextStyleEx.colorRGB);
                                }
                            }
                            // Runs for resource rows and for assignment rows, through the
                            // assignment's resource. It has no overallocation or highlight step,
                            // so a resource row with no group style or Format entry ends at the
                            // default.
                            if (mResource != null)
                            {
                                Format mFormat = (Format)mResource.Styles[mView.Name];
                                bool searchFT = mFormat != null && mFormat.HasTextStyles;
                                TextStyleEx mTextStyleEx = null;
                                if (searchFT)
                                {
                                    if (mFormat.TextStyles.ContainsKey(FT))
                                        mTextStyleEx = (TextStyleEx)mFormat.TextStyles[FT];
                                    else if (mFormat.TextStyles.ContainsKey(65535))
                                        mTextStyleEx = (TextStyleEx)mFormat.TextStyles[65535];
                                }
                                // For assignment rows whose task is inactive, slot 14 is used
                                // under the same length guard, and the group style and Format
                                // entry can still replace it.
                                if (WoT)
                                {
                                    if (mTextStyles.Length>14)
                                        mStyle = mTextStyles[14];
                                }
                                
                                if (mResource.UniqueID < 0 && mResource.GroupStyle != null)
                                {
                                    mStyle = mResource.GroupStyle.Style;
                                }
                                if (mTextStyleEx != null)
                                {
                                    mStyle = new TextStyle(mTextStyleEx.FontName, mTextStyleEx.FontSize, mTextStyleEx.color, mTextStyleEx.backColor, mTextStyleEx.backPattern, mTextStyleEx.Bold, mTextStyleEx.Italic, mTextStyleEx.Underline, mTextStyleEx.Strike, mTextStyleEx.colorRGB);
                                }
                            }
                        }
                        break;
                    // Fixed columns use slot 9 here rather than slot 1. Resource cells get slot 0
                    // when the field type is 1 and slot 5 otherwise; rows holding a task or
                    // assignment get no style from this case and end at the default.
                    case ScreenTypes.PageBreakLong:
                        if (isFixedCol) //                  Fixed Columns
                        {
                            mStyle = mTextStyles[9];
                        }
                        else if (mResource != null && mResource.IsNull == false) //              Not Fixed Columns
                        {
                            if (FT == 1)
                            {
                                mStyle = mTextStyles[0];
                            }
                            else
                            {
                                mStyle = mTextStyles[5];
                            }
                            if (mResource.UniqueID < 0 && mResource.GroupStyle != null)
                            {
                                mStyle = mResource.GroupStyle.Style;
                            }
                            Format mFormat = (Format)mResource.Styles[mView.Name];
                            bool searchFT = mFormat != null && mFormat.HasTextStyles;
                            TextStyleEx mTextStyleEx = null;
                            if (searchFT)
                            {
                                if (mFormat.TextStyles.ContainsKey(FT))
                                    mTextStyleEx = (TextStyleEx)mFormat.TextStyles[FT];
                                else if (mFormat.TextStyles.ContainsKey(65535))
                                    mTextStyleEx = (TextStyleEx)mFormat.TextStyles[65535];
                            }
                            if (mResource.UniqueID < 0 && mResource.GroupStyle != null)
                            {
                                mStyle = mResource.GroupStyle.Style;
                            }
                            if (mTextStyleEx != null)
                            {
                                mStyle = new TextStyle(mTextStyleEx.FontName, mTextStyleEx.FontSize, mTextStyleEx.color, mTextStyleEx.backColor, mTextStyleEx.backPattern, mTextStyleEx.Bold, mTextStyleEx.Italic, mTextStyleEx.Underline, mTextStyleEx.Strike, mTextStyleEx.colorRGB);
                            }
                        }
                        break;
                }
            }
            // Default when no rule set a style, e.g. a null view, a view without TextStyles, a
            // screen type without a case, or an item with no task or resource. A new instance is
            // made on each call; GetTierStyle uses the same arguments except for size 8.
            if (mStyle == null) mStyle = new TextStyle("Arial", (float)(7.9), 0, 16, 1, false, false, false);
            return mStyle;
        }

        /// <summary>
        /// Returns the style for tier 1, 2 or 3 of the view. Tiers 1 and 2 use fixed slots per
        /// screen type, and tier 3 takes a higher slot when the array is long enough. Other tier
        /// numbers, and screen types without a case, get the default at the end.
        /// </summary>
        public static TextStyle GetTierStyle(ViewData mView, int mTier)
        {
            TextStyle mStyle = null;
            TextStyle[] mTextStyles = null;
            if (mView != null)
            {
                mTextStyles = mView.TextStyles;
            }
            if (mTextStyles != null)
            {
                switch (mView.ScreenType)
                {
                    case ScreenTypes.Gantt:
                        switch (mTier)
                        {
                            case 1:
                                mStyle = mTextStyles[7];
                                break;
                            case 2:
                                mStyle =  mTextStyles[6];
                                break;
                            case 3:
                                // E.g. with 17 or more styles tier 3 uses slot 16; with 15 styles
                                // it uses slot 6, the same as tier 2.
                                int i=16;
                                if (i > mTextStyles.Length-1)
                                {
                                    i = 6;
                                }
                                mStyle = mTextStyles[i];
                                break;
                            default:
                                break;
                        }
                        break;
                    case ScreenTypes.ResourceUsage:
                        switch (mTier)
                        {
                            case 1:
                                mStyle = mTextStyles[6];
                                break;
                            case 2:
                                mStyle =  mTextStyles[5];
                                break;
                            case 3:
                                // Slot 7 when the array has at least eight entries, else slot 5 as
                                // for tier 2.
                                int i=7;
                                if (i > mTextStyles.Length-1)
                                {
                                    i = 5;
                                }
                                mStyle = mTextStyles[i];
                                break;
                            default:
                                break;
                        }
                        break;
                    case ScreenTypes.Calendar:
                        switch (mTier)
                        {
                            case 1:
                                mStyle = mTextStyles[10];
                                break;
                            case 2:
                                mStyle =  mTextStyles[9];
                                break;
                            case 3:
                                // Slot 12 when the array has at least thirteen entries, else slot
                                // 9 as for tier 2.
                                int i=12;
                                if (i > mTextStyles.Length-1)
                                {
                                    i = 9;
                                }
                                mStyle = mTextStyles[i];
                                break;
                            default:
                                break;
                        }
                        break;
                    // Page-break views use slot 8 for tier 1 and slot 7 for tier 2.
                    case ScreenTypes.PageBreakLong:
                        switch (mTier)
                        {
                            case 1:
                                mStyle = mTextStyles[8];
                                break;
                            case 2:
                                mStyle =  mTextStyles[7];
                                break;
                            case 3:
                                int i=6;
                                if (i > mTextStyles.Length-1)
                                {
                                    i = 7;
                                }
                                mStyle = mTextStyles[i];
                                break;
                            default:
                                break;
                        }
                        break;
                }
            }
            // Default when the view or its styles are missing or no tier case matched; a new
            // TextStyle is made on each call.
            if (mStyle == null) mStyle = new TextStyle("Arial", (float)(8), 0, 16, 1, false, false, false);
            return mStyle;
        }
    }
}
