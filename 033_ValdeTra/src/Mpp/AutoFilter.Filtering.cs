/*
 * Decides which task, resource and assignment rows stay visible under per-column auto-filters and
 * tree filters, and writes the tree filters out as a binary block. AutoFilterList walks the rows
 * in order and hands each row to Passes. Passes checks every active ColumnAutoFilter through
 * PassesRow, and for usage screens it falls back to PassesUsage. Rows that clear the columns then
 * go to the shared TreeFilterEngine in TreeFilterInstance, which judges them by the screen type of
 * the active or named view. SetData and its helpers turn the engine's per-field value lists into
 * header, filter and value records, with a length word written after the records are joined.
 */
using ValdeTra.Support.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Holds column filters keyed by field number, the owning MPPFile and one TreeFilterEngine. The
    /// row-filtering methods read mFile, so they must be called before Dispose clears it.
    /// </summary>
    public class AutoFilter : IDisposable
    {
        /// <summary>
        /// Owning file, read for the active view, the view table, unassigned tasks and localized
        /// labels. Dispose sets it to null.
        /// </summary>
        public MPPFile mFile;

        /// <summary>
        /// Backing flag for GroupActive; AutoFilterList treats it like an expanded parent so that
        /// rows under collapsed parents can still pass.
        /// </summary>
        private bool mGroupActive;
        public bool GroupActive
        {
            get { return mGroupActive; }
            // Only the columns registered at the moment of the set receive the new flag. A column
            // added afterwards through AddColumn keeps its own value until GroupActive is set
            // again.
            set
            {
                mGroupActive = value;
                foreach (ColumnAutoFilter cAutoFilter in mColumns.Values)
                    cAutoFilter.GroupActive = mGroupActive;
            }
        }

        /// <summary>
        /// When true, AutoFilterList keeps summary tasks that fail the filter as group headers
        /// above the rows that pass, and lets rows under collapsed parents through.
        /// </summary>
        private bool mShowSummaryRows;
        public bool ShowSummaryRows
        {
            get { return mShowSummaryRows; }
            set
            {
                mShowSummaryRows = value;
            }
        }



        /// <summary>
        /// Maps a field number to its ColumnAutoFilter. AddColumn fills it and Dispose clears it.
        /// </summary>
        private ValdeTra.Support.Collections.Hashtable mColumns;
        public ValdeTra.Support.Collections.Hashtable Columns
        {
            get{ return mColumns; }
        }


        /// <summary>
        /// True as soon as any registered column reports IsActive. With no columns registered it is
        /// false, so GetList returns each column's unfiltered list.
        /// </summary>
        public bool ContainActiveColumn{
            get {
                foreach (ColumnAutoFilter mColumnAutoFilter in mColumns.Values)
                    if (mColumnAutoFilter.IsActive)
                        return true;
                return false;
            }
        }

        /// <summary>
        /// Numeric codes run NONE 0, AND_OR 1, TEST 2, FIELD_NAME 3, VALUES 4; the declaration
        /// order is not the numeric order.
        /// </summary>
        public enum ColumnTypes
        {
            NONE = 0,
            AND_OR = 1,
            FIELD_NAME = 3,
            TEST = 2,
            VALUES = 4
        }

        /// <summary>
        /// Passes and PassesByDefault handle DEFAULT the same way as AND. Any other value, OR
        /// included, takes the OR branch, where either of the column's two conditions is enough.
        /// </summary>
        public enum AndOrEnum
        {
            DEFAULT = 0,
            AND = 25,
            OR = 26
        }

        /// <summary>
        /// Starts with an empty column table; columns must be registered with AddColumn before any
        /// filtering has an effect.
        /// </summary>
        public AutoFilter(MPPFile mFile)
        {
            mColumns = new ValdeTra.Support.Collections.Hashtable();
            this.mFile = mFile;
        }

        /// <summary>
        /// Shared tree-filter engine used by Passes and both usage helpers. It is also the source
        /// of the columns that InitData serializes.
        /// </summary>
        public TreeFilterEngine TreeFilterInstance = new TreeFilterEngine();

        /// <summary>
        /// Builds the list for one column's drop-down, then converts its sorted entries to value
        /// tags. The conversion uses the file passed in as a parameter, not the mFile field.
        /// </summary>
        public AutoFilterListItemValueTag[] GetObjectList(MPPFile mFile, ArrayList Items, int FieldType)
        {
            AFList list = GetList(Items, FieldType);

            // convert to object array
            AutoFilterListItemValueTag[] objectList = AutoFilterListItemValueTag.CreateArrayFromArrayListOfObject(mFile, FieldType, list.SortedList);

            return objectList;
        }

        /// <summary>
        /// Looks up the column registered for FieldType. While any column is active, the column
        /// rebuilds its list from Items so that the list reflects rows other filters have already
        /// narrowed. Otherwise it returns its ListParticularItems as stored.
        /// </summary>
        public AFList GetList(ArrayList Items, int FieldType)
        {
            ColumnAutoFilter cAutoFilter = Columns[FieldType] as ColumnAutoFilter;

            return ContainActiveColumn ?
                    cAutoFilter.GetList(Items) :
                    cAutoFilter.ListParticularItems;
        }


        /// <summary>
        /// Returns false when no column is registered for the field, so unknown fields count as
        /// inactive rather than failing.
        /// </summary>
        public bool isActive(int FieldType)
        {
            return mColumns[FieldType] != null ? ((ColumnAutoFilter)mColumns[FieldType]).IsActive : false;
        }

        /// <summary>
        /// The first column registered for a field wins. Later calls with the same field number are
        /// ignored without replacing it.
        /// </summary>
        public void AddColumn(int FieldType, ColumnAutoFilter Column)
        {
            if (!mColumns.ContainsKey(FieldType))
                mColumns.Add(FieldType, Column);
        }

        /// <summary>
        /// apply autofilter and return new list
        /// </summary>
        /// <param name="mItems">the list</param>
        /// <returns></returns>
        public ArrayList AutoFilterList(ArrayList mItems, string viewName)
        {
            // Runs in three passes. The first keeps rows that pass and sets aside failing summary
            // tasks in htGroupOnly. The second re-inserts those summary tasks above their kept
            // descendants. The third rewires ParentItem for the view so that tree display matches
            // the filtered list.
            ArrayList ret = new ArrayList();
            // Keyed by UniqueID. A key is removed once its task has been inserted, so a summary
            // task appears only once, above its first kept descendant.
            Hashtable htGroupOnly = new Hashtable();

            foreach (object o in mItems)
            {
                // first check if not expanded
                bool bExpanded = true;
                Task mTask = o as Task;
                bool bIsTask = mTask != null;

                // A task counts as hidden when any ancestor in this view is collapsed, however far
                // up; the walk stops at the first collapsed one.
                if (bIsTask)
                {
                    // visit each parent and see whether it is collapsed
                    for (Task parentTask = mTask.ParentItem[viewName] as Task; parentTask != null; parentTask = parentTask.ParentItem[viewName] as Task)
                        if (parentTask.Collapsed)
                        {
                            bExpanded = false;
                            break;
                        }
                }
    
                // A hidden row can still be kept when summary rows or grouping are on, but it
                // always has to pass Passes. Expansion alone never keeps a row that fails the
                // filter.
                if ((bExpanded || ShowSummaryRows || GroupActive) && Passes(o, viewName))
                {
                    ret.Add(o);
                }
                else
                {
                    // Failing rows are only reconsidered for tasks with ShowSummaryRows on.
                    // Resources and assignments that fail are dropped.
                    if (ShowSummaryRows && bIsTask)
                    {
                        // first add only summary rows, and then
                        // at the last phase add summary rows of grandchildren
                        if (mTask.Summary.Bool)
                        {
                            htGroupOnly.Add(mTask.UniqueID, o);
                        }
                        else
                        {
                            // A failing non-summary task that is an expanded, loaded subproject is
                            // kept when its subfile has at least one task in the same view name.
                            // Its contents can then still be shown under it.
                            if (mTask.IsSubprojectLoaded && !mTask.Collapsed && mTask.SubPrjInfo.subFile != null)
                            {
                                if (mTask.SubPrjInfo.subFile.subViews.ContainsKey(viewName) && mTask.SubPrjInfo.subFile.subViews[viewName].AllTasks.Count > 0)
                                    ret.Add(o);
                            }

                        }
                    }
                }
            }

            // Second pass: copies ret into tmpRet and, after each task, climbs its ancestors to
            // pull in summary tasks that were set aside.
            if (ShowSummaryRows) // add parents' summary rows
            {
                ArrayList tmpRet = new ArrayList();
                foreach (object o in ret)
                {
                    tmpRet.Add(o);
                    if (o is Task)
                    {
                        // go up until group-only task
                        int index = 1;
                        // Inserting at Count - index puts each newly found ancestor before the
                        // ones already inserted. For row R with parent P and grandparent G both
                        // set aside, tmpRet goes from [.., R] to [.., P, R] (index 1), then to
                        // [.., G, P, R] (index 2), so the outer group comes first.
                        for (Task mTask = (o as Task).ParentItem[viewName] as Task; mTask != null; mTask = (mTask as Task).ParentItem[viewName] as Task)
                        {
                            if (htGroupOnly.Contains(mTask.UniqueID))
                            {
                                tmpRet.Insert(tmpRet.Count - index, mTask);
                                htGroupOnly.Remove(mTask.UniqueID); // no duplication
                                index++;
                            }
                        }
                    }
                }
                // The list walked by the foreach (ret) is left untouched during the loop; tmpRet
                // takes its place only once the loop is done.
                ret = tmpRet;
            }

            // check parent
            if (ret.Count > 0 && ret[0] is Task)
            {
                foreach (Task mTask in ret)
                    if (ret.Contains(mTask.ParentTask))
                        mTask.ParentItem[viewName] = mTask.ParentTask;
                    else
                        mTask.ParentItem[viewName] = null;
            }

            return ret;
        }


        /// <summary>
        /// Gives usage screens a second chance for a row that failed its column directly, by
        /// testing the rows linked to it. Each test is built as a fresh EQUALS/VALUE condition with
        /// the column's First and Second. Whatever comparison the column chose is replaced by plain
        /// equality here.
        /// </summary>
        public bool PassesUsage(object item, int mFieldType, ClassType mClassType, AutoFilterValue Value)
        {
            if (item is Task)
            {
                Task task = item as Task;
                // For a task, any one of its assignments is enough. For resource columns the
                // assignment's resource is tried first, then the assignment itself.
                if (task.ResourceAssignments != null && task.ResourceAssignments.Count > 0)
                {
                    foreach (ResourceAssignment ra in task.ResourceAssignments)
                    {
                        AutoFilterValue mValue = new AutoFilterValue();
                        mValue.First = Value.First;
                        mValue.Second = Value.Second;
                        mValue.FilterType = FilterType.FilterTypesEnum.EQUALS;
                        mValue.ValueType = AutoFilterValue.ValueEnum.VALUE;
                        if (ra.Resource != null && mClassType==ClassType.RESOURCE && PassesRow(ra.Resource, mValue, mFieldType, mClassType))
                            return true;
                        if (PassesRow(ra, mValue, mFieldType, mClassType))
                            return true;
                    }
                }
            }
            if (item is Resource)
            {
                Resource resource = item as Resource;
                // The resource with ID -1 stands for unassigned work. It is matched through the
                // first assignment of each unassigned task in the file, using the column's
                // original Value rather than the equality copy.
                if (resource.ID == -1)
                {
                    foreach (Task mTask in mFile.AllTasks)
                        if (mTask.IsUnassigned)
                        {
                            if (mTask.ResourceAssignments != null && mTask.ResourceAssignments.Count > 0)
                                if (PassesRow(mTask.ResourceAssignments[0], Value, mFieldType, mClassType))
                                    return true;
                        }
                }
                // Resource
                if (resource.ResourceAssignments != null && resource.ResourceAssignments.Count > 0)
                {
                    // For a real resource, assignments without a resource are skipped. For task
                    // columns the assignment's task is tried, then the assignment.
                    foreach (ResourceAssignment mRA in resource.ResourceAssignments)
                        if (mRA.Resource != null)
                        {
                            AutoFilterValue mValue = new AutoFilterValue();
                            mValue.First = Value.First;
                            mValue.Second = Value.Second;
                            mValue.FilterType = FilterType.FilterTypesEnum.EQUALS;
                            mValue.ValueType = AutoFilterValue.ValueEnum.VALUE;

                            if (mClassType == ClassType.TASK && PassesRow(mRA.Task, mValue, mFieldType, mClassType))
                                return true;
                            if (PassesRow(mRA, mValue, mFieldType, mClassType))
                                return true;
                        }
                }
            }
            return false;
        }

        /// <summary>
        /// this is the main function, where Autofilter code for any given task items is called
        /// </summary>
        /// <param name="item">a Task item</param>
        /// <returns></returns>
        public bool Passes(object item, string viewName = null)
        {
            // Works in two stages. The column filters are checked first, and each column must pass
            // on its own, so columns are joined by AND whatever their AndOr. Only then does the
            // tree filter for the current screen decide. With no registered columns, the first
            // stage passes everything.
            ViewData view;
            bool ret = true;
            // continue to check autofilter
            foreach (ColumnAutoFilter mColumn in mColumns.Values)
            {
                if (mColumn.IsActive)
                {
                    // ret is reset for each column: true for AND/DEFAULT, false for OR, which are
                    // the neutral starting values for && and ||. Example: OR with Value1 "A" and
                    // Value2 "B" on a row holding "B" gives false || false, then || true, so the
                    // row passes.
                    ret = mColumn.SelectedItem.AndOr == AndOrEnum.AND || mColumn.SelectedItem.AndOr == AndOrEnum.DEFAULT;

                    if (mColumn.SelectedItem.AndOr == AndOrEnum.AND || mColumn.SelectedItem.AndOr == AndOrEnum.DEFAULT)
                    {
                        ret = ret &&
                                PassesRow(item, mColumn.SelectedItem.Value1, mColumn.FieldType, mColumn.ClassType);

                        // A second condition whose FilterType is NONE is unused and skipped, so a
                        // column with one condition depends on Value1 alone.
                        if (mColumn.SelectedItem.Value2.FilterType != AutoFilter.FilterType.FilterTypesEnum.NONE)
                            ret = ret &&
                                PassesRow(item, mColumn.SelectedItem.Value2, mColumn.FieldType, mColumn.ClassType);
                    }
                    else
                    {
                        ret = ret ||
                                PassesRow(item, mColumn.SelectedItem.Value1, mColumn.FieldType, mColumn.ClassType);

                        if (mColumn.SelectedItem.Value2.FilterType != AutoFilter.FilterType.FilterTypesEnum.NONE)
                            ret = ret ||
                                    PassesRow(item, mColumn.SelectedItem.Value2, mColumn.FieldType, mColumn.ClassType);
                    }

                    // if not passed and screen is task or resource usage
                    switch (mColumn.ScreenTypes)
                    {
                        case ScreenTypes.TASK_USAGE:
                        case ScreenTypes.RESOURCE_USAGE:
                            if (!ret)
                                ret = PassesUsage(item, mColumn.FieldType, mColumn.ClassType, mColumn.SelectedItem.Value1);
                            break;
                        default:
                            break;
                    }
                }
                // has failed
                if (!ret)
                    return ret;
            }
            view = null;

            // ActiveViewData takes priority. The viewName argument is used only when no view is
            // active, and only if the file has a view of that name.
            if (mFile.ActiveViewData == null)
            {
                if (viewName != null && mFile.Views.ContainsKey(viewName))
                {
                    view = mFile.Views[viewName];
                }
            }
            else
            {
                view = mFile.ActiveViewData;
            }

            if (view != null && view.ScreenType == ScreenTypes.RESOURCE_USAGE)
            {
                return PassesAutoFilterTreeResourceUsage(item);
            }
            else if (view != null && view.ScreenType == ScreenTypes.TASK_USAGE)
            {
                return PassesAutoFilterTreeTaskUsage(item);
            }
            else if (((item is Task) || (item is Resource)) || (item is ResourceAssignment))
                return TreeFilterInstance.IsItemValid(item, ClassType.NONE);
            else
                return ret;

        }

        /// <summary>
        /// On resource usage screens a resource also passes when any of its assignments passes the
        /// RESOURCE tree filter, so a resource stays visible above its matching assignments.
        /// </summary>
        private bool PassesAutoFilterTreeResourceUsage(object item)
        {
            if (item is Resource)
            {
                // The unassigned pseudo-resource is recognised by both its name and ID -1. It
                // passes only when some unassigned assignment with no resource and a task whose
                // UniqueID is not 0 passes the filter.
                if ((((Resource)item).Name == "Unassigned") && (((Resource)item).ID == -1))
                {
                    foreach (var assignment in mFile.GetAllUnassigned())
                    {
                        ResourceAssignment resourceAssignment = (ResourceAssignment)assignment;
                        if (resourceAssignment.Resource == null && resourceAssignment.Task.UniqueID != 0)
                        {
                            if (TreeFilterInstance.IsItemValid(assignment, ClassType.RESOURCE))
                            {
                                return true;
                            }
                        }
                    }
                    return false;
                }
                else
                {
                    if (!TreeFilterInstance.IsItemValid(item, ClassType.NONE))
                    {
                        var resourceAssignments = ((Resource)item).ResourceAssignments.Cast<ResourceAssignment>();
                        if (resourceAssignments.Any(ra => TreeFilterInstance.IsItemValid(ra, ClassType.RESOURCE)))
                        {
                            return true;
                        }
                    }
                }
            }

            // Objects that are neither resources nor assignments always pass here. Resources that
            // reach this line, and assignments, are judged directly with the RESOURCE class.
            return !(item is Resource || item is ResourceAssignment) ?
                true : TreeFilterInstance.IsItemValid(item, ClassType.RESOURCE);
        }

        /// <summary>
        /// Mirror of the resource helper for task usage: a task that fails directly is kept when
        /// any of its assignments passes the TASK tree filter.
        /// </summary>
        private bool PassesAutoFilterTreeTaskUsage(object item)
        {
            if (item is Task)
            {
                Task task = (Task)item;
                if (!TreeFilterInstance.IsItemValid(item, ClassType.NONE))
                {
                    var taskAssignments = task.ResourceAssignments.Cast<ResourceAssignment>();

                    // The engine flag is switched off only while this task's assignments are
                    // tested, and is set back to true on both the success and failure path. Other
                    // callers of the engine then see it true afterwards, whatever it was before.
                    TreeFilterInstance.LetEmptyValuesForResourceAssignmentInTaskUsage = false;
                    if (taskAssignments.Any(ra => TreeFilterInstance.IsItemValid(ra, ClassType.TASK)))
                    {
                        TreeFilterInstance.LetEmptyValuesForResourceAssignmentInTaskUsage = true;
                        return true;
                    }
                    TreeFilterInstance.LetEmptyValuesForResourceAssignmentInTaskUsage = true;
                }
            }
            // Non-task, non-assignment objects pass; tasks and assignments are judged by the TASK
            // tree filter.
            return !(item is Task || item is ResourceAssignment) ?
                true : TreeFilterInstance.IsItemValid(item, ClassType.TASK);
        }

        /// <summary>
        /// Same column logic as the first stage of Passes, without the usage fallback and without
        /// the tree filter. Each active column must pass its AND/OR pair, and an empty or inactive
        /// column set lets every item through.
        /// </summary>
        public bool PassesByDefault(object item)
        {
            bool ret = true;

            // continue to check autofilter
            foreach (ColumnAutoFilter mColumn in mColumns.Values)
            {
                if (mColumn.IsActive)
                {

                    ret = mColumn.SelectedItem.AndOr == AndOrEnum.AND || mColumn.SelectedItem.AndOr == AndOrEnum.DEFAULT;

                    if (mColumn.SelectedItem.AndOr == AndOrEnum.AND || mColumn.SelectedItem.AndOr == AndOrEnum.DEFAULT)
                    {
                        ret = ret &&
                                PassesRow(item, mColumn.SelectedItem.Value1, mColumn.FieldType, mColumn.ClassType);

                        if (mColumn.SelectedItem.Value2.FilterType != AutoFilter.FilterType.FilterTypesEnum.NONE)
                            ret = ret &&
                                PassesRow(item, mColumn.SelectedItem.Value2, mColumn.FieldType, mColumn.ClassType);
                    }
                    else
                    {
                        ret = ret ||
                                PassesRow(item, mColumn.SelectedItem.Value1, mColumn.FieldType, mColumn.ClassType);

                        if (mColumn.SelectedItem.Value2.FilterType != AutoFilter.FilterType.FilterTypesEnum.NONE)
                            ret = ret ||
                                    PassesRow(item, mColumn.SelectedItem.Value2, mColumn.FieldType, mColumn.ClassType);
                    }
                }
                // has failed
                if (!ret)
                    return ret;
            }
            return ret;
        }


        /// <summary>
        /// check if a raw row passes the autofilter
        /// </summary>
        /// <param name="m_Item">the row of mpx that wait to check</param>
        /// <param name="mValue">the filtered value</param>
        /// <param name="m_FieldType"></param>
        /// <returns></returns>
        private bool PassesRow(object m_Item, AutoFilterValue mValue, int m_FieldType, ClassType m_ClassType)
        {
            // Reads the filtered field from the item, prepares the condition operands Value1 and
            // Value2, and applies the condition's FilterType. Any item or operand that cannot be
            // read gives false, as does a FilterType not handled below, NONE included.
            bool ret = false;

            object Value = null;
            object Value1 = null;
            object Value2 = null;


            if (m_Item != null)
                if (m_Item is Task)
                {
                    // Null placeholder tasks and resources never match, whatever the condition.
                    if ((m_Item as Task).IsNull)
                        return false;

                    Value = MPPFields.GetTaskPropertyValue(m_FieldType, (m_Item as Task));
                    // For field 402 a missing task value is replaced by the text "None", so such
                    // tasks can still be matched against that text.
                    if (Value == null && m_FieldType == 402)
                        Value = "None";
                }
                else
                {
                    if (m_Item is Resource)
                    {
                        if ((m_Item as Resource).IsNull)
                            return false;

                        Value = MPPFields.GetResourcePropertyValue(m_FieldType, (m_Item as Resource));
                    }
                    else
                    if (m_Item is ResourceAssignment)
                    {
                        // Assignments pass the class type on, so the same field number can be read
                        // through the assignment's task or resource side.
                        Value = MPPFields.GetAssignmentPropertyValue(m_FieldType, (m_Item as ResourceAssignment), m_ClassType);
                    }
                }
            // An item with no value for the field fails every condition, even negative ones such
            // as DOES_NOT_EQUAL.
            if (Value == null)
                return ret;


            switch (mValue.ValueType)
            {
                // READ is treated like VALUE, so the condition's stored values are compared
                // directly.
                case AutoFilterValue.ValueEnum.READ:
                case AutoFilterValue.ValueEnum.VALUE:
                    Value1 = mValue.First;
                    Value2 = mValue.Second;
                    // A condition with neither operand set matches every item that has a value.
                    if (Value1 == null && Value2 == null)
                        return true;
                    break;
                // FIELD conditions compare against another field of the same item, whose number is
                // held in First. Value2 stays null, and for assignments Value1 is never read, so
                // the check fails.
                case AutoFilterValue.ValueEnum.FIELD:
                    if (m_Item is Task)
                        Value1 = MPPFields.GetTaskPropertyValue((int)mValue.First, (Task)m_Item);
                    else if (m_Item is Resource)
                        Value1 = MPPFields.GetResourcePropertyValue((int)mValue.First, (Resource)m_Item);
                    if (Value1 == null)
                        return ret;
                    break;
            }


            // Date operands are rebuilt as DateTime values carrying the condition's day and the
            // item's time of day. Only the calendar day decides the comparison: an item at 14:30
            // and a condition day stored at midnight compare as equal.
            if (Value is MPPDate)
            {
                MPPDate mDate = Value as MPPDate;
                if (Value1 != null && Value1 is MPPDate)
                {
                    MPPDate mDate1 = Value1 as MPPDate;
                    Value1 = new DateTime(mDate1.Date.Year, mDate1.Date.Month, mDate1.Date.Day, mDate.Date.Hour, mDate.Date.Minute,
                    mDate.Date.Second);
                }
                if (Value2 != null && Value2 is MPPDate)
                {
                    MPPDate mDate2 = Value2 as MPPDate;
                    Value2 = new DateTime(mDate2.Date.Year, mDate2.Date.Month, mDate2.Date.Day, mDate.Date.Hour, mDate.Date.Minute,
                        mDate.Date.Second);
                }
            }




            switch (mValue.FilterType)
            {
                // First holds an ArrayList of accepted values, and the item matches when any one
                // of them compares equal. An empty list gives false. Each entry gets the same date
                // handling as single operands.
                case AutoFilter.FilterType.FilterTypesEnum.EQUALS_ARRAY:
                    bool anyMatch = false;
                    foreach (var mValue1 in (ArrayList)mValue.First)
                    {
                        Value1 = mValue1;

                        if (Value is MPPDate)
                        {
                            MPPDate mDate = Value as MPPDate;
                            if (Value1 != null && Value1 is MPPDate)
                            {
                                MPPDate mDate1 = Value1 as MPPDate;
                                Value1 = new DateTime(mDate1.Date.Year, mDate1.Date.Month, mDate1.Date.Day, mDate.Date.Hour, mDate.Date.Minute,
                                mDate.Date.Second);
                            }

                        }

                        // Only relation-list fields need the per-field branches below; every other
                        // type is compared with MPPTypes.Compare.
                        switch (GetFieldType.GetType(m_FieldType, m_ClassType))
                        {
                            case MPPFieldType.MPPRelationList:
                                // Each pair of field numbers selects how relations are rendered:
                                // ID for 47 and 48, UNIQUEID for 95 and 96, WBS for 449 and 450. A
                                // relation-list field outside these pairs leaves ret unchanged.
                                switch (m_FieldType)
                                {
                                    case 47:
                                    case 48:
                                        // A list operand is matched by comparing the two rendered
                                        // strings; a single relation uses the list's own Compare.
                                        // Anything else goes to the generic comparison.
                                        if (Value1 is MPPRelationList)
                                            ret = (Value as MPPRelationList).ToString(RelationTypeEnum.ID).CompareTo((Value1 as MPPRelationList).ToString(RelationTypeEnum.ID)) == 0;
                                        else if (Value1 is MPPRelation)
                                            ret = (Value as MPPRelationList).Compare((Value1 as MPPRelation), RelationTypeEnum.ID) == 0;
                                        else
                                            ret = MPPTypes.Compare(Value, Value1) == 0;
                                        break;
                                    case 95:
                                    case 96:
                                        if (Value1 is MPPRelationList)
                                            ret = (Value as MPPRelationList).ToString(RelationTypeEnum.UNIQUEID).CompareTo((Value1 as MPPRelationList).ToString(RelationTypeEnum.UNIQUEID)) == 0;
                                        else if (Value1 is MPPRelation)
                                            ret = (Value as MPPRelationList).Compare((Value1 as MPPRelation), RelationTypeEnum.UNIQUEID) == 0;
                                        else
                                            ret = MPPTypes.Compare(Value, Value1) == 0;
                                        break;
                                    case 449:
                                    case 450:
                                        if (Value1 is MPPRelationList)
                                            ret = (Value as MPPRelationList).ToString(RelationTypeEnum.WBS).CompareTo((Value1 as MPPRelationList).ToString(RelationTypeEnum.WBS)) == 0;
                                        else if (Value1 is MPPRelation)
                                            ret = (Value as MPPRelationList).Compare((Value1 as MPPRelation), RelationTypeEnum.WBS) == 0;
                                        else
                                            ret = MPPTypes.Compare(Value, Value1) == 0;
                                        break;
                                }
                                break;

                            default:
                                ret = MPPTypes.Compare(Value, Value1) == 0;
                                break;
                        }
                        // ret holds the result of this entry only; anyMatch keeps any earlier
                        // success.
                        anyMatch |= ret;
                    }
                    ret = anyMatch;
                    break;
                // Single-value equality, using the same rendering rules for relation lists as
                // EQUALS_ARRAY.
                case AutoFilter.FilterType.FilterTypesEnum.EQUALS:
                    switch (GetFieldType.GetType(m_FieldType, m_ClassType))
                    {

                        case MPPFieldType.MPPRelationList:
                            switch (m_FieldType)
                            {
                                case 47:
                                case 48:
                                    if (Value1 is MPPRelationList)
                                        ret = (Value as MPPRelationList).ToString(RelationTypeEnum.ID).CompareTo((Value1 as MPPRelationList).ToString(RelationTypeEnum.ID)) == 0;
                                    else if (Value1 is MPPRelation)
                                        ret = (Value as MPPRelationList).Compare((Value1 as MPPRelation), RelationTypeEnum.ID) == 0;
                                    else
                                        ret = MPPTypes.Compare(Value, Value1) == 0;
                                    break;
                                case 95:
                                case 96:
                                    if (Value1 is MPPRelationList)
                                        ret = (Value as MPPRelationList).ToString(RelationTypeEnum.UNIQUEID).CompareTo((Value1 as MPPRelationList).ToString(RelationTypeEnum.UNIQUEID)) == 0;
                                    else if (Value1 is MPPRelation)
                                        ret = (Value as MPPRelationList).Compare((Value1 as MPPRelation), RelationTypeEnum.UNIQUEID) == 0;
                                    else
                                        ret = MPPTypes.Compare(Value, Value1) == 0;
                                    break;
                                case 449:
                                case 450:
                                    if (Value1 is MPPRelationList)
                                        ret = (Value as MPPRelationList).ToString(RelationTypeEnum.WBS).CompareTo((Value1 as MPPRelationList).ToString(RelationTypeEnum.WBS)) == 0;
                                    else if (Value1 is MPPRelation)
                                        ret = (Value as MPPRelationList).Compare((Value1 as MPPRelation), RelationTypeEnum.WBS) == 0;
                                    else
                                        ret = MPPTypes.Compare(Value, Value1) == 0;
                                    break;
                            }
                            break;
                        default:
                            ret = MPPTypes.Compare(Value, Value1) == 0;
                            break;
                    }
                    break;
                // Negation of the EQUALS branch, built the same way with != 0.
                case AutoFilter.FilterType.FilterTypesEnum.DOES_NOT_EQUAL:
                    switch (GetFieldType.GetType(m_FieldType, m_ClassType))
                    {
                        case MPPFieldType.MPPRelationList:
                            switch (m_FieldType)
                            {
                                case 47:
                                case 48:
                                    if (Value1 is MPPRelationList)
                                        ret = (Value as MPPRelationList).ToString(RelationTypeEnum.ID).CompareTo((Value1 as MPPRelationList).ToString(RelationTypeEnum.ID)) != 0;
                                    else if (Value1 is MPPRelation)
                                        ret = (Value as MPPRelationList).Compare((Value1 as MPPRelation), RelationTypeEnum.ID) != 0;
                                    else
                                        ret = MPPTypes.Compare(Value, Value1) != 0;
                                    break;
                                case 95:
                                case 96:
                                    if (Value1 is MPPRelationList)
                                        ret = (Value as MPPRelationList).ToString(RelationTypeEnum.UNIQUEID).CompareTo((Value1 as MPPRelationList).ToString(RelationTypeEnum.UNIQUEID)) != 0;
                                    else if (Value1 is MPPRelation)
                                        ret = (Value as MPPRelationList).Compare((Value1 as MPPRelation), RelationTypeEnum.UNIQUEID) != 0;
                                    else
                                        ret = MPPTypes.Compare(Value, Value1) != 0;
                                    break;
                                case 449:
                                case 450:
                                    if (Value1 is MPPRelationList)
                                        ret = (Value as MPPRelationList).ToString(RelationTypeEnum.WBS).CompareTo((Value1 as MPPRelationList).ToString(RelationTypeEnum.WBS)) != 0;
                                    else if (Value1 is MPPRelation)
                                        ret = (Value as MPPRelationList).Compare((Value1 as MPPRelation), RelationTypeEnum.WBS) != 0;
                                    else
                                        ret = MPPTypes.Compare(Value, Value1) != 0;
                                    break;
                            }
                            break;
                        default:
                            ret = MPPTypes.Compare(Value, Value1) != 0;
                            break;
                    }
                    break;
                // The ordering cases test comparison results against exactly 1 and -1, so they
                // rely on Compare and CompareTo returning values only in -1..1.
                case AutoFilter.FilterType.FilterTypesEnum.IS_GREATER_THAN:
                    switch (GetFieldType.GetType(m_FieldType, m_ClassType))
                    {

                        case MPPFieldType.MPPRelationList:
                            switch (m_FieldType)
                            {
                                case 47:
                                case 48:
                                    if (Value1 is MPPRelationList)
                                        ret = (Value as MPPRelationList).ToString(RelationTypeEnum.ID).CompareTo((Value1 as MPPRelationList).ToString(RelationTypeEnum.ID)) == 1;
                                    else if (Value1 is MPPRelation)
                                        ret = (Value as MPPRelationList).Compare((Value1 as MPPRelation), RelationTypeEnum.ID) == 1;
                                    else
                                        ret = MPPTypes.Compare(Value, Value1) == 1;
                                    break;
                                case 95:
                                case 96:
                                    if (Value1 is MPPRelationList)
                                        ret = (Value as MPPRelationList).ToString(RelationTypeEnum.UNIQUEID).CompareTo((Value1 as MPPRelationList).ToString(RelationTypeEnum.UNIQUEID)) == 1;
                                    else if (Value1 is MPPRelation)
                                        ret = (Value as MPPRelationList).Compare((Value1 as MPPRelation), RelationTypeEnum.UNIQUEID) == 1;
                                    else
                                        ret = MPPTypes.Compare(Value, Value1) == 1;
                                    break;
                                case 449:
                                case 450:
                                    if (Value1 is MPPRelationList)
                                        ret = (Value as MPPRelationList).ToString(RelationTypeEnum.WBS).CompareTo((Value1 as MPPRelationList).ToString(RelationTypeEnum.WBS)) == 1;
                                    else if (Value1 is MPPRelation)
                                        ret = (Value as MPPRelationList).Compare((Value1 as MPPRelation), RelationTypeEnum.WBS) == 1;
                                    else
                                        ret = MPPTypes.Compare(Value, Value1) == 1;
                                    break;
                            }
                            break;
                        default:
                            ret = MPPTypes.Compare(Value, Value1) == 1;
                            break;
                    }
                    break;
                // "Not less than" is written as != -1, so results of 0 and 1 both pass.
                case AutoFilter.FilterType.FilterTypesEnum.IS_GREATER_THAN_OR_EQUAL_TO:
                    switch (GetFieldType.GetType(m_FieldType, m_ClassType))
                    {
                        case MPPFieldType.MPPRelationList:
                            switch (m_FieldType)
                            {
                                case 47:
                                case 48:
                                    if (Value1 is MPPRelationList)
                                        ret = (Value as MPPRelationList).ToString(RelationTypeEnum.ID).CompareTo((Value1 as MPPRelationList).ToString(RelationTypeEnum.ID)) != -1;
                                    else if (Value1 is MPPRelation)
                                        ret = (Value as MPPRelationList).Compare((Value1 as MPPRelation), RelationTypeEnum.ID) != -1;
                                    else
                                        ret = MPPTypes.Compare(Value, Value1) != -1;
                                    break;
                                case 95:
                                case 96:
                                    if (Value1 is MPPRelationList)
                                        ret = (Value as MPPRelationList).ToString(RelationTypeEnum.UNIQUEID).CompareTo((Value1 as MPPRelationList).ToString(RelationTypeEnum.UNIQUEID)) != -1;
                                    else if (Value1 is MPPRelation)
                                        ret = (Value as MPPRelationList).Compare((Value1 as MPPRelation), RelationTypeEnum.UNIQUEID) != -1;
                                    else
                                        ret = MPPTypes.Compare(Value, Value1) != -1;
                                    break;
                                case 449:
                                case 450:
                                    if (Value1 is MPPRelationList)
                                        ret = (Value as MPPRelationList).ToString(RelationTypeEnum.WBS).CompareTo((Value1 as MPPRelationList).ToString(RelationTypeEnum.WBS)) != -1;
                                    else if (Value1 is MPPRelation)
                                        ret = (Value as MPPRelationList).Compare((Value1 as MPPRelation), RelationTypeEnum.WBS) != -1;
                                    else
                                        ret = MPPTypes.Compare(Value, Value1) != -1;
                                    break;
                            }
                            break;
                        default:
                            ret = MPPTypes.Compare(Value, Value1) != -1;
                            break;
                    }
                    break;
                case AutoFilter.FilterType.FilterTypesEnum.IS_LESS_THAN:
                    switch (GetFieldType.GetType(m_FieldType, m_ClassType))
                    {
                        case MPPFieldType.MPPRelationList:
                            switch (m_FieldType)
                            {
                                case 47:
                                case 48:
                                    if (Value1 is MPPRelationList)
                                        ret = (Value as MPPRelationList).ToString(RelationTypeEnum.ID).CompareTo((Value1 as MPPRelationList).ToString(RelationTypeEnum.ID)) == -1;
                                    else if (Value1 is MPPRelation)
                                        ret = (Value as MPPRelationList).Compare((Value1 as MPPRelation), RelationTypeEnum.ID) == -1;
                                    else
                                        ret = MPPTypes.Compare(Value, Value1) == -1;
                                    break;
                                case 95:
                                case 96:
                                    if (Value1 is MPPRelationList)
                                        ret = (Value as MPPRelationList).ToString(RelationTypeEnum.UNIQUEID).CompareTo((Value1 as MPPRelationList).ToString(RelationTypeEnum.UNIQUEID)) == -1;
                                    else if (Value1 is MPPRelation)
                                        ret = (Value as MPPRelationList).Compare((Value1 as MPPRelation), RelationTypeEnum.UNIQUEID) == -1;
                                    else
                                        ret = MPPTypes.Compare(Value, Value1) == -1;
                                    break;
                                case 449:
                                case 450:
                                    if (Value1 is MPPRelationList)
                                        ret = (Value as MPPRelationList).ToString(RelationTypeEnum.WBS).CompareTo((Value1 as MPPRelationList).ToString(RelationTypeEnum.WBS)) == -1;
                                    else if (Value1 is MPPRelation)
                                        ret = (Value as MPPRelationList).Compare((Value1 as MPPRelation), RelationTypeEnum.WBS) == -1;
                                    else
                                        ret = MPPTypes.Compare(Value, Value1) == -1;
                                    break;

                            }
                            break;
                        default:
                            ret = MPPTypes.Compare(Value, Value1) == -1;
                            break;
                    }
                    break;
                // "Not greater than" is written as != 1, so results of -1 and 0 both pass.
                case AutoFilter.FilterType.FilterTypesEnum.IS_LESS_THAN_OR_EQUAL_TO:
                    switch (GetFieldType.GetType(m_FieldType, m_ClassType))
                    {
                        case MPPFieldType.MPPRelationList:
                            switch (m_FieldType)
                            {
                                case 47:
                                case 48:
                                    if (Value1 is MPPRelationList)
                                        ret = (Value as MPPRelationList).ToString(RelationTypeEnum.ID).CompareTo((Value1 as MPPRelationList).ToString(RelationTypeEnum.ID)) != 1;
                                    else if (Value1 is MPPRelation)
                                        ret = (Value as MPPRelationList).Compare((Value1 as MPPRelation), RelationTypeEnum.ID) != 1;
                                    else
                                        ret = MPPTypes.Compare(Value, Value1) != 1;
                                    break;
                                case 95:
                                case 96:
                                    if (Value1 is MPPRelationList)
                                        ret = (Value as MPPRelationList).ToString(RelationTypeEnum.UNIQUEID).CompareTo((Value1 as MPPRelationList).ToString(RelationTypeEnum.UNIQUEID)) != 1;
                                    else if (Value1 is MPPRelation)
                                        ret = (Value as MPPRelationList).Compare((Value1 as MPPRelation), RelationTypeEnum.UNIQUEID) != 1;
                                    else
                                        ret = MPPTypes.Compare(Value, Value1) != 1;
                                    break;
                                case 449:
                                case 450:
                                    if (Value1 is MPPRelationList)
                                        ret = (Value as MPPRelationList).ToString(RelationTypeEnum.WBS).CompareTo((Value1 as MPPRelationList).ToString(RelationTypeEnum.WBS)) != 1;
                                    else if (Value1 is MPPRelation)
                                        ret = (Value as MPPRelationList).Compare((Value1 as MPPRelation), RelationTypeEnum.WBS) != 1;
                                    else
                                        ret = MPPTypes.Compare(Value, Value1) != 1;
                                    break;
                            }
                            break;
                        default:
                            ret = MPPTypes.Compare(Value, Value1) != 1;
                            break;
                    }
                    break;
                // All text matching here ignores case (OrdinalIgnoreCase). Text lists are matched
                // as a substring of their joined ToString form.
                case AutoFilter.FilterType.FilterTypesEnum.CONTAINS:
                    switch (GetFieldType.GetType(m_FieldType, m_ClassType))
                    {
                        case MPPFieldType.MPPTextList:
                            ret = (Value as MPPTextList).ToString().IndexOf(Value1.ToString(), StringComparison.OrdinalIgnoreCase) != -1;
                            break;
                        case MPPFieldType.MPPRelationList:
                            switch (m_FieldType)
                            {
                                case 47:
                                case 48:
                                    // An empty condition list, or an empty text operand, means the
                                    // item must have no relations or an empty rendering. Otherwise
                                    // the condition's rendering must occur inside the item's
                                    // rendering.
                                    if (Value1 is MPPRelationList)
                                        if ((Value1 as MPPRelationList).Count == 0)//this is to check whether the filter box is empty.
                                            ret = (Value as MPPRelationList).Count == 0;//if yes then check for any relations.
                                        else
                                            ret = (Value as MPPRelationList).ToString(RelationTypeEnum.ID).IndexOf((Value1 as MPPRelationList).ToString(RelationTypeEnum.ID), StringComparison.OrdinalIgnoreCase) != -1;
                                    else if (Value1 is MPPRelation)
                                        ret = (Value as MPPRelationList).ToString(RelationTypeEnum.ID).IndexOf((Value1 as MPPRelation).ToString(RelationTypeEnum.ID), StringComparison.OrdinalIgnoreCase) != -1;
                                    else if (Value1.ToString().Length == 0)
                                        ret = (Value as MPPRelationList).ToString(RelationTypeEnum.ID).Length == Value1.ToString().Length;
                                    else
                                        ret = (Value as MPPRelationList).ToString(RelationTypeEnum.ID).IndexOf(Value1.ToString(), StringComparison.OrdinalIgnoreCase) != -1;
                                    break;
                                case 95:
                                case 96:
                                    if (Value1 is MPPRelationList)
                                        if ((Value1 as MPPRelationList).Count == 0)//this is to check whether the filter box is empty.
                                            ret = (Value as MPPRelationList).Count == 0;//if yes then check for any relations.
                                        else
                                            ret = (Value as MPPRelationList).ToString(RelationTypeEnum.UNIQUEID).IndexOf((Value1 as MPPRelationList).ToString(RelationTypeEnum.UNIQUEID), StringComparison.OrdinalIgnoreCase) != -1;
                                    else if (Value1 is MPPRelation)
                                        ret = (Value as MPPRelationList).ToString(RelationTypeEnum.UNIQUEID).IndexOf((Value1 as MPPRelation).ToString(RelationTypeEnum.UNIQUEID), StringComparison.OrdinalIgnoreCase) != -1;
                                    else if (Value1.ToString().Length == 0)
                                        ret = (Value as MPPRelationList).ToString(RelationTypeEnum.UNIQUEID).Length == Value1.ToString().Length;
                                    else
                                        ret = (Value as MPPRelationList).ToString(RelationTypeEnum.UNIQUEID).IndexOf(Value1.ToString(), StringComparison.OrdinalIgnoreCase) != -1;
                                    break;
                                case 449:
                                case 450:
                                    if (Value1 is MPPRelationList)
                                        if ((Value1 as MPPRelationList).Count == 0)//this is to check whether the filter box is empty.
                                            ret = (Value as MPPRelationList).Count == 0;//if yes then check for any relations.
                                        else
                                            ret = (Value as MPPRelationList).ToString(RelationTypeEnum.WBS).IndexOf((Value1 as MPPRelationList).ToString(RelationTypeEnum.WBS), StringComparison.OrdinalIgnoreCase) != -1;
                                    else if (Value1 is MPPRelation)
                                        ret = (Value as MPPRelationList).ToString(RelationTypeEnum.WBS).IndexOf((Value1 as MPPRelation).ToString(RelationTypeEnum.WBS), StringComparison.OrdinalIgnoreCase) != -1;
                                    else if (Value1.ToString().Length == 0)
                                        ret = (Value as MPPRelationList).ToString(RelationTypeEnum.WBS).Length == Value1.ToString().Length;
                                    else
                                        ret = (Value as MPPRelationList).ToString(RelationTypeEnum.WBS).IndexOf(Value1.ToString(), StringComparison.OrdinalIgnoreCase) != -1;
                                    break;
                            }
                            break;
                        default:
                            // Default: case-insensitive substring test on the two values' ToString
                            // forms. For example, "Design review" contains "REVIEW".
                            ret = Value.ToString().IndexOf(Value1.ToString(), StringComparison.OrdinalIgnoreCase) != -1;
                            break;
                    }
                    break;
                // Whole-value match instead of a substring. Text lists use their own
                // ContainsExactly, and the default compares complete strings ignoring case.
                case AutoFilter.FilterType.FilterTypesEnum.CONTAINS_EXACTLY:
                    switch (GetFieldType.GetType(m_FieldType, m_ClassType))
                    {

                        case MPPFieldType.MPPTextList:
                            ret = (Value as MPPTextList).ContainsExactly(Value1.ToString());
                            break;
                        case MPPFieldType.MPPRelationList:
                            // An empty text operand matches only items with no relations. A list
                            // operand also matches only empty relation lists, whatever it holds. A
                            // single relation must appear in the list under the field's rendering.
                            if (Value1 is string && (string)Value1 == "")//if filter box is empty
                                ret = (Value as MPPRelationList).Count == 0;//match only if there are no relations
                            else
                                switch (m_FieldType)
                                {

                                    case 47:
                                    case 48:
                                        if (Value1 is MPPRelationList)
                                            ret = (Value as MPPRelationList).Count == 0;
                                        else if (Value1 is MPPRelation)
                                            ret = (Value as MPPRelationList).ContainsExactly(Value1 as MPPRelation, RelationTypeEnum.ID);
                                        break;
                                    case 95:
                                    case 96:
                                        if (Value1 is MPPRelationList)
                                            ret = (Value as MPPRelationList).Count == 0;
                                        else if (Value1 is MPPRelation)
                                            ret = (Value as MPPRelationList).ContainsExactly(Value1 as MPPRelation, RelationTypeEnum.UNIQUEID);
                                        break;
                                    case 449:
                                    case 450:
                                        if (Value1 is MPPRelationList)
                                            ret = (Value as MPPRelationList).Count == 0;
                                        else if (Value1 is MPPRelation)
                                            ret = (Value as MPPRelationList).ContainsExactly(Value1 as MPPRelation, RelationTypeEnum.WBS);
                                        break;

                                }
                            break;
                        default:
                            if (Value == null)
                                ret = (Value1 == null) && ((string)Value1).Length == 0;
                            else
                                ret = string.Compare(Value.ToString(), Value1.ToString(), StringComparison.OrdinalIgnoreCase) == 0;//ignore case
                            break;
                    }
                    break;
                // Inverse of CONTAINS, with the same case-insensitive substring search.
                case AutoFilter.FilterType.FilterTypesEnum.DOES_NOT_CONTAIN:
                    switch (GetFieldType.GetType(m_FieldType, m_ClassType))
                    {
                        case MPPFieldType.MPPTextList:
                            ret = (Value as MPPTextList).ToString().IndexOf(Value1.ToString(), StringComparison.OrdinalIgnoreCase) == -1;
                            break;
                        case MPPFieldType.MPPRelationList:
                            switch (m_FieldType)
                            {
                                case 47:
                                case 48:
                                    // An empty condition list is handled as in CONTAINS: it still
                                    // matches only items with no relations, not their opposite.
                                    if (Value1 is MPPRelationList)
                                        if ((Value1 as MPPRelationList).Count == 0)//this is to check whether the filter box is empty.
                                            ret = (Value as MPPRelationList).Count == 0;//if yes then check for any relations.
                                        else
                                            ret = (Value as MPPRelationList).ToString(RelationTypeEnum.ID).IndexOf((Value1 as MPPRelationList).ToString(RelationTypeEnum.ID), StringComparison.OrdinalIgnoreCase) == -1;
                                    else if (Value1 is MPPRelation)
                                        ret = (Value as MPPRelationList).ToString(RelationTypeEnum.ID).IndexOf((Value1 as MPPRelation).ToString(RelationTypeEnum.ID), StringComparison.OrdinalIgnoreCase) == -1;
                                    else if (Value1.ToString().Length == 0)
                                        ret = (Value as MPPRelationList).ToString(RelationTypeEnum.ID).Length == Value1.ToString().Length;
                                    else
                                        ret = Value.ToString().IndexOf(Value1.ToString(), StringComparison.OrdinalIgnoreCase) == -1;
                                    break;
                                case 95:
                                case 96:
                                    if (Value1 is MPPRelationList)
                                        if ((Value1 as MPPRelationList).Count == 0)//this is to check whether the filter box is empty.
                                            ret = (Value as MPPRelationList).Count == 0;//if yes then check for any relations.
                                        else
                                            ret = (Value as MPPRelationList).ToString(RelationTypeEnum.UNIQUEID).IndexOf((Value1 as MPPRelationList).ToString(RelationTypeEnum.UNIQUEID), StringComparison.OrdinalIgnoreCase) == -1;
                                    else if (Value1 is MPPRelation)
                                        ret = (Value as MPPRelationList).ToString(RelationTypeEnum.UNIQUEID).IndexOf((Value1 as MPPRelation).ToString(RelationTypeEnum.UNIQUEID), StringComparison.OrdinalIgnoreCase) == -1;
                                    else if (Value1.ToString().Length == 0)
                                        ret = (Value as MPPRelationList).ToString(RelationTypeEnum.UNIQUEID).Length == Value1.ToString().Length;
                                    else
                                        ret = (Value as MPPRelationList).ToString(RelationTypeEnum.UNIQUEID).IndexOf(Value1.ToString(), StringComparison.OrdinalIgnoreCase) == -1;
                                    break;
                                case 449:
                                case 450:
                                    if (Value1 is MPPRelationList)
                                        if ((Value1 as MPPRelationList).Count == 0)//this is to check whether the filter box is empty.
                                            ret = (Value as MPPRelationList).Count == 0;//if yes then check for any relations.
                                        else
                                            ret = (Value as MPPRelationList).ToString(RelationTypeEnum.WBS).IndexOf((Value1 as MPPRelationList).ToString(RelationTypeEnum.WBS), StringComparison.OrdinalIgnoreCase) == -1;
                                    else if (Value1 is MPPRelation)
                                        ret = (Value as MPPRelationList).ToString(RelationTypeEnum.WBS).IndexOf((Value1 as MPPRelation).ToString(RelationTypeEnum.WBS), StringComparison.OrdinalIgnoreCase) == -1;
                                    else if (Value1.ToString().Length == 0)
                                        ret = (Value as MPPRelationList).ToString(RelationTypeEnum.WBS).Length == Value1.ToString().Length;
                                    else
                                        ret = (Value as MPPRelationList).ToString(RelationTypeEnum.WBS).IndexOf(Value1.ToString(), StringComparison.OrdinalIgnoreCase) == -1;
                                    break;
                            }
                            break;
                        default:
                            ret = Value.ToString().IndexOf(Value1.ToString(), StringComparison.OrdinalIgnoreCase) == -1;
                            break;
                    }
                    break;
                // Strictly outside the range: below Value1 or above Value2. Example with 3..5: the
                // value 5 gives false and false, so it fails; 6 gives Compare(6,5) == 1, so it
                // passes.
                case AutoFilter.FilterType.FilterTypesEnum.IS_NOT_WITHIN:
                    ret = MPPTypes.Compare(Value, Value1) == -1;
                    ret = MPPTypes.Compare(Value, Value2) == 1 || ret;
                    break;
                // Inclusive range Value1 <= Value <= Value2. Example with 3..5: the value 5 gives
                // Compare(5,3) = 1 (not -1) and Compare(5,5) = 0 (not 1), so it passes.
                case AutoFilter.FilterType.FilterTypesEnum.IS_WITHIN:
                    ret = MPPTypes.Compare(Value, Value1) != -1;
                    ret = MPPTypes.Compare(Value, Value2) != 1 && ret;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Lets each registered column reset itself; the registration table and the tree filter are
        /// left as they are.
        /// </summary>
        public void Reset()
        {
            foreach (ColumnAutoFilter mColumn in Columns.Values)
                mColumn.Reset();
        }

        /// <summary>
        /// Pairs a filter kind with the file whose language table supplies its display label.
        /// </summary>
        public class FilterType
        {
            /// <summary>
            /// Numbers are codes, not an order. IS_WITHIN is 1000 and IS_NOT_WITHIN is 1008, so
            /// code must not assume related kinds sit next to each other.
            /// </summary>
            public enum FilterTypesEnum
            {
                NONE = 0,
                EQUALS = 1005,
                DOES_NOT_EQUAL = 1006,
                IS_GREATER_THAN = 1001,
                IS_GREATER_THAN_OR_EQUAL_TO = 1003,
                IS_LESS_THAN = 1002,
                IS_LESS_THAN_OR_EQUAL_TO = 1004,
                IS_WITHIN = 1000,
                IS_NOT_WITHIN = 1008,
                CONTAINS = 1007,
                DOES_NOT_CONTAIN = 1009,
                CONTAINS_EXACTLY = 1010,
                EQUALS_ARRAY = 1011
            }

            private FilterTypesEnum mFilterTypesEnum;
            private MPPFile mFile;

            public FilterType(MPPFile mFile, FilterTypesEnum FilterTypesEnum)
            {
                this.mFile = mFile;
                mFilterTypesEnum = FilterTypesEnum;
            }

            /// <summary>
            /// Returns the localized label through mFile.Lang. EQUALS_ARRAY shares the label of
            /// EQUALS and NONE gives an empty string. Any value not listed returns a fixed English
            /// fallback text.
            /// </summary>
            public override String ToString()
            {
                switch (mFilterTypesEnum)
                {
                    case FilterTypesEnum.NONE:
                        return "";

                    case FilterTypesEnum.EQUALS:
                    case FilterTypesEnum.EQUALS_ARRAY:
                        return mFile.Lang.ValueForKey("kEquals");

                    case FilterTypesEnum.DOES_NOT_EQUAL:
                        return mFile.Lang.ValueForKey("kDoesNotEquals");

                    case FilterTypesEnum.IS_GREATER_THAN:
                        return mFile.Lang.ValueForKey("kGreater");

                    case FilterTypesEnum.IS_GREATER_THAN_OR_EQUAL_TO:
                        return mFile.Lang.ValueForKey("kGreaterOrEqual");

                    case FilterTypesEnum.IS_LESS_THAN:
                        return mFile.Lang.ValueForKey("kLess");

                    case FilterTypesEnum.IS_LESS_THAN_OR_EQUAL_TO:
                        return mFile.Lang.ValueForKey("kLessOrEqual");

                    case FilterTypesEnum.IS_WITHIN:
                        return mFile.Lang.ValueForKey("kWithin");

                    case FilterTypesEnum.IS_NOT_WITHIN:
                        return mFile.Lang.ValueForKey("kNotWithin");

                    case FilterTypesEnum.CONTAINS:
                        return mFile.Lang.ValueForKey("kContains");

                    case FilterTypesEnum.DOES_NOT_CONTAIN:
                        return mFile.Lang.ValueForKey("kDoesNotContain");

                    case FilterTypesEnum.CONTAINS_EXACTLY:
                        return mFile.Lang.ValueForKey("kContainExactly");
                }
                return "FilterType.toString: unknown type";
            }

            /// <summary>
            /// This method hides object.GetType only when called through a FilterType reference.
            /// Through an object reference the runtime type is returned instead.
            /// </summary>
            public FilterTypesEnum GetType()
            {
                return mFilterTypesEnum;
            }
        }

        /// <summary>
        /// Drops the file reference and empties both the column table and the tree filters. Passes
        /// and AutoFilterList read mFile, so they cannot be used on this instance afterwards.
        /// </summary>
        public void Dispose()
        {
            mFile = null;
            if (mColumns != null)
            {
                mColumns.Clear();
            }
            if (TreeFilterInstance != null)
            {
                TreeFilterInstance.ClearAllFilters();
            }
        }

        /// <summary>
        /// Serializes the current tree filters for the given item class. type must be set before
        /// InitData runs, because SetColumnData reads it to choose the field mapping and value
        /// source.
        /// </summary>
        internal void SetData(ref byte[] newData, ClassType itemsType)
        {
            type = itemsType;
            InitData();
            newData = data;
        }

        /// <summary>
        /// Result buffer of the last InitData call; SetData hands it back through newData.
        /// </summary>
        private byte[] data = null;
        private ClassType type;

        /// <summary>
        /// Layout: a 16-byte header, then one block per tree-filter column, then a 4-byte zero
        /// trailer. The column count goes in the header at offset 8, and the total length at offset
        /// 12. With no columns the buffer is 16 + 4 = 20 bytes and offset 12 holds 20.
        /// </summary>
        private void InitData()
        {
            byte[] h2 = new byte[16];
            byte[] h3 = new byte[4];
            List<byte[]> columnsData = new List<byte[]>();

            foreach (var i in TreeFilterInstance.Columns)
            {
                SetColumnData(columnsData, i.Key, i.Value);
            }

            MPPUtility.setShort(h2, 8, (short)TreeFilterInstance.Columns.Count);// number of columns
            data = h2.Concat(columnsData.SelectMany(x => x).ToArray()).Concat(h3).ToArray();
            // The length is written after all parts are joined, so it counts the header, every
            // column block and the trailer.
            MPPUtility.setInt(data, 12, data.Length);
        }

        /// <summary>
        /// Builds one column block: a 32-byte header, three 36-byte filter records, a 4-byte zero
        /// trailer, then the value list. The value list starts with a 2-byte count followed by one
        /// record per value.
        /// </summary>
        private void SetColumnData(List<byte[]> columns, int field, List<object> valuesList)
        {
            byte[] tmpArray = new byte[32];
            byte[] h3 = new byte[4];
            byte[] filtersData = new byte[0];
            byte[] valuesData = new byte[2];
            byte[] filterTablesData;
            int fieldType = 0xC40;

            // Task columns go through SwitchScheduled before being written, and their source code
            // changes from 0xC40 to 0xB40. The same remapped field is then written into filter
            // record 1.
            if (type == ClassType.TASK)
            {
                field = SwitchScheduled(field);
                fieldType = 0xB40;
            }

            MPPUtility.setInt(tmpArray, 0 + 0, field);// field(column) number
            MPPUtility.setInt(tmpArray, 0 + 2, fieldType); // value source : for tasks - 0x0b40, for resources - 0x0c40
            MPPUtility.setInt(tmpArray, 0 + 8, 2); // always 2
            MPPUtility.setInt(tmpArray, 0 + 20, 20); // always 20
            // The block always carries three filter records, built by GetFilterData with indexes
            // 0, 1 and 2.
            int filtersCount = 3;
            MPPUtility.setInt(tmpArray, 0 + 26, filtersCount);// number of filters for field

            for (int i = 0; i < filtersCount; i++)
            {
                filtersData = filtersData.Concat(GetFilterData(i, field, fieldType)).ToArray();
            }

            // values data
            MPPUtility.setShort(valuesData, 0, (short)valuesList.Count); //number of filtering values
            // Values are written in list order; GetValueData decides each record's size.
            foreach (object val in valuesList)
            {
                valuesData = valuesData.Concat(GetValueData(val)).ToArray();
            }

            // columns data
            filterTablesData = tmpArray.Concat(filtersData).Concat(h3).ToArray();
            // The length at offset 4 is taken before the values are appended, so it covers only
            // header, filters and trailer: 32 + 3 × 36 + 4 = 144 in every case.
            MPPUtility.setInt(filterTablesData, 4, filterTablesData.Length);
            filterTablesData = filterTablesData.Concat(valuesData).ToArray();

            columns.Add(filterTablesData);
        }

        /// <summary>
        /// Returns one 36-byte record whose content depends on its position. Only index 1 carries
        /// the column's field and value source, and every record ends with a condition word at
        /// offset 32.
        /// </summary>
        private byte[] GetFilterData(int index, int field, int fieldType)
        {
            byte[] filterData = new byte[36];
            // Indexes other than 0–2 keep the all-ones starting value and an otherwise zero
            // record.
            uint filterConditions = uint.MaxValue;
            switch (index)
            {
                case 0:
                    MPPUtility.setInt(filterData, 0, 1011);
                    filterConditions = 0xFFFF0038;
                    break;
                case 1:
                    MPPUtility.setInt(filterData, 0, 7);
                    MPPUtility.setInt(filterData, 4, 3);
                    MPPUtility.setInt(filterData, 8, field);
                    MPPUtility.setInt(filterData, 10, fieldType);
                    filterConditions = 0x5CFFFF;
                    break;
                case 2:
                    MPPUtility.setInt(filterData, 0, 1);
                    filterConditions = uint.MaxValue;
                    break;
            }
            MPPUtility.setInt(filterData, 32, (int)filterConditions);
            return filterData;
        }

        /// <summary>
        /// Each value starts as a 10-byte record: a type tag at offset 0 and the payload from
        /// offset 2. The first matching case wins, so the case order decides which tag a value
        /// gets. An unsupported value is written as 10 zero bytes.
        /// </summary>
        private byte[] GetValueData(object value)
        {
            byte[] h = new byte[10];

            switch (value)
            {
                // Durations and dates share tag 0x13 but store different payloads: the raw
                // duration number or an encoded date.
                case MPPDuration v:
                    MPPUtility.setInt(h, 0, 0x13);
                    MPPUtility.setLong(h, 2, (long)v.MppValue);
                    break;
                case MPPDate v:
                    MPPUtility.setInt(h, 0, 0x13);
                    MPPUtility.setDate2(h, 2, v.Date);
                    break;
                case MPPPercent v:
                    MPPUtility.setInt(h, 0, 2);
                    MPPUtility.setInt(h, 2, (int)v.Percent);
                    break;
                case MPPResourceType v:
                    MPPUtility.setInt(h, 0, 2);
                    MPPUtility.setInt(h, 2, (int)v.ResourceType);
                    break;
                // Strings and text lists get tag 8, and their UTF-16 text is appended after the 10
                // bytes. The room reserved is (Length + 1) × 2 bytes, one extra character for a
                // terminator, so "ab" adds 6 bytes and the record is 16 bytes long.
                case string v:
                    MPPUtility.setInt(h, 0, 8);
                    byte[] tmpArr = new byte[(v.Length + 1) * 2];
                    MPPUtility.setUnicode(tmpArr, 0, v);
                    h = h.Concat(tmpArr).ToArray();
                    break;
                case MPPTextList v:
                    MPPUtility.setInt(h, 0, 8);
                    string tmpStr = v.ToString();
                    byte[] tmpArr1 = new byte[(tmpStr.Length + 1) * 2];
                    MPPUtility.setUnicode(tmpArr1, 0, tmpStr);
                    h = h.Concat(tmpArr1).ToArray();
                    break;
                case MPPTaskMode v:
                    MPPUtility.setInt(h, 0, 0xb);
                    MPPUtility.setInt(h, 2, (int)v.TaskMode);
                    break;
                // Work, units, rates and costs all use tag 5 with a double payload. Units
                // contribute their Percent, and rates and costs their Cost.
                case MPPWork v:
                    MPPUtility.setInt(h, 0, 5);
                    MPPUtility.setDouble(h, 2, v.MppValueRaw);
                    break;
                case MPPUnits v:
                    MPPUtility.setInt(h, 0, 5);
                    MPPUtility.setDouble(h, 2, (double)v.Percent);
                    break;
                case MPPRate v:
                    MPPUtility.setInt(h, 0, 5);
                    MPPUtility.setDouble(h, 2, (double)v.Cost);
                    break;
                case MPPCost v:
                    MPPUtility.setInt(h, 0, 5);
                    MPPUtility.setDouble(h, 2, (double)v.Cost);
                    break;
                default:
                    break;
            }

            return h;
        }

        /// <summary>
        /// Swaps the members of six field-number pairs (1285/35, 1286/36, 1287/29, 1299/43,
        /// 1300/44, 1301/27) and returns any other number unchanged. Each swap undoes itself: 35
        /// becomes 1285, and 1285 becomes 35 again.
        /// </summary>
        private int SwitchScheduled(int field)
        {
            int ret = field;
            switch (field)
            {
                case 1285: ret = 35; break;
                case 1286: ret = 36; break;
                case 1287: ret = 29; break;
                case 35: ret = 1285; break;
                case 36: ret = 1286; break;
                case 29: ret = 1287; break;
                case 1299: ret = 43; break;
                case 1300: ret = 44; break;
                case 1301: ret = 27; break;
                case 43: ret = 1299; break;
                case 44: ret = 1300; break;
                case 27: ret = 1301; break;
            }
            return ret;
        }
    }
}
