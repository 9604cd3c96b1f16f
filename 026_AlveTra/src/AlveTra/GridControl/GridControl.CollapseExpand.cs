/*
 * Collapses and expands grid rows and keeps each row in step with the Task or Resource held in its
 * Tag. Collapse and Expand update the model object, record task activity, repaint, and return the
 * row's child count; Expand returns 0 when it only loads a subproject.
 * CollapseAndExpandBecauseOfTags works the other way: it compares each model's Collapsed flag with
 * the row's Expanded flag. Where they differ, it raises the before-collapse or before-expand event
 * for that row.
 */
using System;

using ValdeTra.Mpp;


namespace AlveTra.GridControl
{
    public partial class GridControl : AlveTra.Screens.UserControl
    {//context menu
        private void SetCollapse(object sender, Task task, bool value)
        {
            // The value goes through SetField on the TASK_COLLAPSED column only when there is a
            // sender, no collaboration and the task is not a subproject; otherwise the Collapsed
            // property is set directly.
            if (sender != null && !(Global.app?.InCollaboration ?? false) && !task.IsSubproject)
            {
                task.SetField(Column.TASK_COLLAPSED, value.ToString(), false, false);
            }
            else
            {
                task.Collapsed = value;
            }
        }
        public int Collapse(int e, object s = null)
        {
            int res = 0;
            TRow Row = TRows[e];

            res = Row.NumberOfChildren;
            Row.Expanded = false;

            if (Row.Tag != null && Row.Tag is Task)
            {
                SetCollapse(s, Row.Tag as Task, true);
                // Only tasks with a non-negative UniqueID are recorded in the user activity
                // history.
                if (((Task)Row.Tag).UniqueID >= 0)
                    mFile.UserActivityHistory.AddCollapseTaskActivity(((Task)Row.Tag).UniqueID);
            }
            
            if (Row.Tag != null && Row.Tag is Resource)
            {
                // Group resources use Collapsed; other resources use CollapsedInResourceUsage.
                if (((Resource)Row.Tag).IsGroup)
                    ((Resource)Row.Tag).Collapsed = true;
                else
                    ((Resource)Row.Tag).CollapsedInResourceUsage = true;
            }

            if (mView.ScreenType == ScreenTypes.TimeCellsResourses)
            {
                // In the TimeCellsResourses screen a collapsed row shrinks to one sub-row, and the
                // parent grid is told the new count for this row index.
                Row.Rows = 1;
                Row.ParentGrid.RaiseNumberOfRowsForRowChanged(Row.RowIndex, Row.Rows, true);
            }

            // Assigns the stored scroll value back through its property before repainting the
            // control and its children.
            vScrollBar_Value_Real = mVScrollBar_Value_Real;
            Invalidate(true);
            return res;
        }
        public int Expand(int e, object s = null)
        {
            int res = 0;
            TRow Row = TRows[e];


            Boolean mustLoadSybProject = Row.MustLoadSubProject;
            if (mustLoadSybProject)
            {
                Task t = (Task)Row.Tag;
                try
                {
                    if (t.SubPrjInfo != null &&
                        t.SubPrjInfo.BrowsePath != null)
                        if (t.SubPrjInfo.BrowsePath.StartsWith("<>"))
                        {
                            ScreenControlParent.LoadSubproject(t);
                        }
                        else
                        {
                            Row.Expanded = false;
                            SetCollapse(s, t, false);
                        }
                }
                catch (NotSupportedException)
                {
                    Row.Expanded = false;
                    SetCollapse(s, t, false);
                }
                return res;
            }
            else
            {
                res = Row.NumberOfChildren;
                Row.Expanded = true;
                
                if (Row.Tag != null && Row.Tag is Task)
                {
                    SetCollapse(s, Row.Tag as Task, false);
                    if (((Task)Row.Tag).UniqueID >= 0)
                        mFile.UserActivityHistory.AddExpandTaskActivity(((Task)Row.Tag).UniqueID);
                }
                if (Row.Tag != null && Row.Tag is Resource)
                {
                    if (((Resource)Row.Tag).IsGroup)
                        ((Resource)Row.Tag).Collapsed = false;
                    else
                        ((Resource)Row.Tag).CollapsedInResourceUsage = false;
                }
                
                vScrollBar_Value_Real = mVScrollBar_Value_Real;
                Invalidate(true);
                return res;
            }
        }


        public void CollapseAndExpandBecauseOfTags()
        {
            int iRow = -1;
            foreach (TRow r in TRows)
            {
                iRow++;
                // Because && binds tighter than ||, this reads Summary.Bool || (IsSubproject &&
                // IsSubprojectLoaded).
                if (r.Tag != null && r.Tag is Task && (((Task)r.Tag).Summary.Bool || ((Task)r.Tag).IsSubproject && ((Task)r.Tag).IsSubprojectLoaded))
                {
                    Task t = (Task)r.Tag;
                    if (t.Collapsed && r.Expanded)
                        RaiseBeforeCollapse(iRow);
                    else if (!t.Collapsed && (!r.Expanded || r.MustLoadSubProject))
                        RaiseBeforeExpand(iRow);
                }
                if (r.Tag != null && r.Tag is Resource)
                {
                    Resource res = (Resource)r.Tag;
                    if (res.Collapsed && r.Expanded)
                        RaiseBeforeCollapse(iRow);
                    else if (!res.Collapsed && !r.Expanded)
                        RaiseBeforeExpand(iRow);
                }
            }
        }
    }
}
