/*
 * Holds the auto-filter state for one column: a field number, a class type, the screen it is shown
 * on, and the item picked in its drop-down. The picked item decides whether the filter is active.
 * When it is active, the candidate values are rebuilt from the active view's filtered tasks or
 * resources, plus assignment values on usage screens. When it is not, the values come from the
 * items the caller passes in. The fixed drop-down choices, the column's relation list and the
 * values picked from a tree all come from the same field number, class type and file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
    public class ColumnAutoFilter
    {
        /// <summary>
        /// The item picked in the column's drop-down; a generic tag of type All means no filtering.
        /// </summary>
        private AutoFilterListItem mSelectedItem;
        private AFList mListParticularItems;
        private AFList mListFilteredItems;
        private ArrayList mAllItems;
        private ColumnRelationList mRelationList;
        private int mFieldType;
        private ClassType mClassType;
        private ScreenTypes mScreenTypes;
        /// <summary>
        /// Passed on to every sorted-list build, both in GetList and in ListParticularItems.
        /// </summary>
        public bool GroupActive;
        public MPPFile mFile;

        public AutoFilterListItem SelectedItem { get { return mSelectedItem; } set { mSelectedItem = value; } }
        /// <summary>
        /// Only a generic tag of type All makes the filter inactive; any other item, and also a
        /// null selection, counts as active.
        /// </summary>
        public bool IsActive
        {
            get
            {
                if (mSelectedItem is AutoFilterListItemGenericTag)                
                    if (((AutoFilterListItemGenericTag)mSelectedItem).InformationType == AutoFilterListItemGenericTag.GenericInformationTypes.All)                
                        return false;                                    
                return true;
            }
        }
        /// <summary>
        /// When active, Items is ignored and the list is rebuilt from the active view through
        /// ListParticularItems. Otherwise Items is sorted for this column's field and class type.
        /// </summary>
        public AFList GetList(ArrayList Items)
        {            
            if (IsActive) return ListParticularItems;
            else
            {                
                return MPPTextList.GetAFSortedList(mFieldType, mClassType, Items, mFile, GroupActive);
            }
        }

        /// <summary>
        /// The cached field is cleared before the null check, so every read rescans the active
        /// view. The screen type decides whether tasks or resources are sorted, and usage screens
        /// then add one value per qualifying assignment. Screens not listed in the switch yield
        /// null.
        /// </summary>
        public AFList ListParticularItems
        {
            get
            {
                mListParticularItems = null;
                if (mListParticularItems == null)
                {
                    switch (ScreenTypes)
                    {
                        case ScreenTypes.GANTT_CHART:
                        case ScreenTypes.TASK_SHEET:
                            mListParticularItems = MPPTextList.GetAFSortedList(FieldType, ClassType.TASK, mFile.ActiveViewData.AllFiltredTasks, mFile, GroupActive);                            
                            break;
                        case ScreenTypes.RESOURCE_SHEET:
                            mListParticularItems = MPPTextList.GetAFSortedList(FieldType, ClassType.RESOURCE, mFile.ActiveViewData.AllFiltredResource, mFile, GroupActive);
                            break;
                        case ScreenTypes.TASK_USAGE:
                            mListParticularItems = MPPTextList.GetAFSortedList(FieldType, ClassType.TASK, mFile.ActiveViewData.AllFiltredTasks, mFile, GroupActive);
                            // Only tasks with Collapsed and HasACollapsedParent both false add
                            // assignment values, and their assignments with no resource are
                            // skipped.
                            foreach (Task t in mFile.ActiveViewData.AllFiltredTasks)                            
                                if (t.Collapsed == false && t.HasACollapsedParent == false)
                                    if (t.ResourceAssignments != null && t.ResourceAssignments.Count > 0)
                                    {
                                        foreach (ResourceAssignment a in t.ResourceAssignments)
                                        {
                                            if (a.Resource == null) continue;
                                            // Values are read as task-side assignment values; a
                                            // null value adds nothing, so empty cells do not
                                            // appear as choices.
                                            Object oValor = MPPFields.GetAssignmentPropertyValue(FieldType, a, ClassType.TASK);
                                            if (oValor != null) mListParticularItems.Add(null, mFieldType, ClassType.TASK, oValor);
                                        }
                                    }
                            break;
                        case ScreenTypes.RESOURCE_USAGE:
                            mListParticularItems = MPPTextList.GetAFSortedList(FieldType, ClassType.RESOURCE, mFile.ActiveViewData.AllFiltredResource, mFile, GroupActive);

                            // Resources with CollapsedInResourceUsage set add none of their
                            // assignments.
                            foreach (Resource r in mFile.ActiveViewData.AllFiltredResource)
                                if (r.ResourceAssignments != null && r.CollapsedInResourceUsage == false && r.ResourceAssignments.Count > 0)
                                {
                                    foreach (ResourceAssignment a in r.ResourceAssignments)
                                    {                                        
                                        Object oValor = MPPFields.GetAssignmentPropertyValue(FieldType, a, ClassType.RESOURCE);
                                        if (oValor != null) mListParticularItems.Add(null, mFieldType, ClassType.RESOURCE, oValor);
                                    }
                                }

                            // Task assignments with no resource are added here as resource values,
                            // on top of those read from the resources above.
                            foreach (Task t in mFile.ActiveViewData.AllFiltredTasks)
                                if (t.ResourceAssignments != null && t.ResourceAssignments.Count > 0)
                                {
                                    foreach (ResourceAssignment a in t.ResourceAssignments)
                                    {
                                        if (a.Resource == null)
                                        {
                                            Object oValor = MPPFields.GetAssignmentPropertyValue(FieldType, a, ClassType.RESOURCE);
                                            if (oValor != null) mListParticularItems.Add(null, mFieldType, ClassType.RESOURCE, oValor);
                                        }
                                    }
                                }

                            // For field 1 only, one more value is read from a new Resource built
                            // with mFile and true. It is added under ClassType.TASK rather than
                            // RESOURCE.
                            if(FieldType == 1)
                            {
                                Resource r = new Resource(mFile, true);
                                Object oValor = MPPFields.GetResourcePropertyValue(mFieldType, r);
                                if (oValor != null) mListParticularItems.Add(null, mFieldType, ClassType.TASK, oValor);                                
                            }
                            break;
                        case ScreenTypes.TEAM_PLANNER:
                            mListParticularItems = MPPTextList.GetAFSortedList(FieldType, ClassType.RESOURCE, mFile.ActiveViewData.AllFiltredResource, mFile, GroupActive);                            
                            break;
                        default:
                            break;
                    }                    
                }
                return mListParticularItems;
            }
            set
            {
                mListParticularItems = value;
            }
        }
        public AFList ListFilteredItems { get { return mListFilteredItems; } set { mListFilteredItems = value; } }

        /// <summary>
        /// Built on the first read and cached after that. It holds the All tag first, then the
        /// Custom tag typed for this column's field, then any field-specific value filters. A null
        /// filter array leaves just the two tags.
        /// </summary>
        public ArrayList AllItems
        {
            get
            {
                if (mAllItems == null)
                {
                    mAllItems = new ArrayList();
                    AutoFilterListItemGenericTag all = new AutoFilterListItemGenericTag(mFile, AutoFilterListItemGenericTag.GenericInformationTypes.All, MPPFieldType.NONE);
                    AutoFilterListItemGenericTag custom = new AutoFilterListItemGenericTag(mFile, AutoFilterListItemGenericTag.GenericInformationTypes.Custom, GetFieldType.GetType(FieldType, ClassType, null));
                    AutoFilterListItemValueTag[] filters = AutoFilterListItemValueTag.CreateArrayWithSpecificFilter(mFile, ClassType, FieldType);
                    mAllItems.Add(all);
                    mAllItems.Add(custom);
                    if (filters != null) mAllItems.AddRange(filters);
                }
                return mAllItems;
            }
        }
        /// <summary>
        /// Looked up in the file's column relationships for this field and class type. A missing
        /// entry leaves the field null, so the lookup runs again on the next read.
        /// </summary>
        public ColumnRelationList RelationList
        {
            get
            {
                if (mRelationList == null)
                {
                    ColumnRelationshipValue colRelatiohsip = mFile.ColumnRelationship.getRelationshipValue(FieldType, ClassType);
                    if (colRelatiohsip != null) mRelationList = colRelatiohsip.RelationList;
                    else mRelationList = null;
                }
                return mRelationList;
            }
        }
        public int FieldType { get { return mFieldType; } }
        public ClassType ClassType { get { return mClassType; } }
        public ScreenTypes ScreenTypes { get { return mScreenTypes; } }

        /// <summary>
        /// Takes the selected item as given; the cached lists start null and are filled by their
        /// properties when read.
        /// </summary>
        public ColumnAutoFilter(MPPFile mFile, AutoFilterListItem mSelectedItem, int mFieldType, ClassType mClassType, ScreenTypes mScreenTypes)
        {
            this.mFieldType = mFieldType;
            this.mClassType = mClassType;
            this.mSelectedItem = mSelectedItem;
            this.mScreenTypes = mScreenTypes;
            this.mFile = mFile;
            mListParticularItems = null;
            mListFilteredItems = null;
            mAllItems = null;
            mRelationList = null;
        }
        /// <summary>
        /// Builds the selection as a generic tag of the given information type, typed from the
        /// field and class type. The two fields are set first because the FieldType and ClassType
        /// properties passed to GetFieldType read them.
        /// </summary>
        public ColumnAutoFilter(MPPFile mFile, AutoFilterListItemGenericTag.GenericInformationTypes InformationTypes, int mFieldType, ClassType mClassType, ScreenTypes mScreenTypes)
        {
            this.mFieldType = mFieldType;
            this.mClassType = mClassType;
            MPPFieldType oMPPFieldType = GetFieldType.GetType(FieldType, ClassType, null);
            AutoFilterListItemGenericTag aux = new AutoFilterListItemGenericTag(mFile, InformationTypes, oMPPFieldType);
            mSelectedItem = aux;            
            this.mScreenTypes = mScreenTypes;
            this.mFile = mFile;
            mListParticularItems = null;
            mListFilteredItems = null;
            mAllItems = null;
            mRelationList = null;
        }
        /// <summary>
        /// Replaces the selection with a new All tag, which turns IsActive false. The cached
        /// AllItems and RelationList are kept.
        /// </summary>
        public void Reset()
        {
            MPPFieldType oMPPFieldType = GetFieldType.GetType(FieldType, ClassType, null);            
            AutoFilterListItemGenericTag aux = new AutoFilterListItemGenericTag(mFile, AutoFilterListItemGenericTag.GenericInformationTypes.All, oMPPFieldType);
            mSelectedItem = aux;   
        }

        /// <summary>
        /// Returns the values checked in a tree-style pick. That needs an active filter with a
        /// single condition: AndOr DEFAULT, Value2 of type NONE, and Value1 of type EQUALS_ARRAY
        /// whose First is an ArrayList. For example, First holding {"A","B"} returns ["A","B"]. Any
        /// other selection returns an empty list, never null.
        /// </summary>
        public List<Object> GetTreeItems()
        {
            List<Object> list = new List<Object>();
            if (IsActive && SelectedItem != null && SelectedItem.AndOr == AutoFilter.AndOrEnum.DEFAULT && SelectedItem.Value1 != null && SelectedItem.Value2 != null && SelectedItem.Value1.FilterType == AutoFilter.FilterType.FilterTypesEnum.EQUALS_ARRAY && SelectedItem.Value2.FilterType == AutoFilter.FilterType.FilterTypesEnum.NONE)                
                if (SelectedItem.Value1.First != null && SelectedItem.Value1.First is ArrayList)
                    list.AddRange((ArrayList)SelectedItem.Value1.First);
            return list;
        }
    }    
}
