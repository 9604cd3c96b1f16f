/*
 * Filters tasks, resources and resource assignments against per-field lists of accepted values.
 * Filters live in one dictionary that maps a field-type number to its value list; AddFilter,
 * ModifyFilter, RemoveFilter and ClearAllFilters edit it, and IsItemValid and
 * IsItemValidExcepField read it. An item passes when, for every field in the dictionary, its own
 * value for that field is found in the list, so separate fields combine as AND and the values
 * within one field as OR. All matching goes through MppFieldEqualityComparer, which loosens
 * equality for percent, work and date values. TreeFilterInstances pairs one engine for tasks with
 * one for resources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
    public class TreeFilterEngine
    {
        /// <summary>
        /// Exposes the live dictionary, not a copy; after ClearAllFilters swaps in a new
        /// dictionary, a reference taken earlier still shows the old filters.
        /// </summary>
        internal Dictionary<int, List<object>> Columns => m_FilterValues;

        /// <summary>
        /// Keys are field-type numbers and each list holds every value accepted for that field;
        /// ModifyFilter drops a key whose list ends up empty.
        /// </summary>
        private Dictionary<int, List<object>> m_FilterValues = new Dictionary<int, List<object>>();

        /// <summary>
        /// When true, an assignment whose property value comes back null passes that field's filter
        /// outright instead of being searched for in the value list.
        /// </summary>
        public bool LetEmptyValuesForResourceAssignmentInTaskUsage { get; set; } = true;

        public TreeFilterEngine() { }


        /// <summary>
        /// AddFilter adds a new filter to the list and will cause aggragation for the total result
        /// </summary>
        /// <param name="fieldType"></param>
        /// <param name="value"></param>
        public void AddFilter(int fieldType, object value)
        {
            // Values are appended without a duplicate check, so adding the same value twice stores
            // it twice; the first value for a field creates its list.
            if (m_FilterValues.ContainsKey(fieldType))
                m_FilterValues[fieldType].Add(value);
            else
                m_FilterValues.Add(fieldType, new List<object> { value });
        }


        /// <summary>
        /// Clears list
        /// </summary>
        public void ClearAllFilters()
        {
            // Replaces the dictionary rather than clearing it, so lists already handed out by
            // GetList or Columns keep their contents.
            m_FilterValues = new Dictionary<int, List<object>>();
        }


        /// <summary>
        /// Removes one filter
        /// </summary>
        /// <param name="fieldType"></param>
        public void RemoveFilter(int fieldType)
        {
            // Removing a field that has no filter does nothing.
            m_FilterValues.Remove(fieldType);
        }


        /// <summary>
        /// Modify the value without aggragation effects, used for min/max
        /// </summary>
        /// <param name="fieldType"></param>
        /// <param name="values"></param>
        public void ModifyFilter(int fieldType, List<object> values)
        {
            // A null values argument leaves the stored list as it is, but the count check below
            // still reads it by key, so the field must already have a filter.
            if (values != null)
            {
                // Collects clones of MPPField values so the stored filter does not share those
                // objects with the caller's list.
                List<object> erasedValues = new List<object>();

                // Only the first element's type is checked; the whole list is then walked as
                // MPPField values.
                if (values.Any() && values.First() is MPPField)
                    foreach (MPPField mppField in values)
                    {
                        var clonedField = MPPField.Clone(mppField);
                        // Where Clone returns null the original field is kept, so the clone list
                        // has the same length as the input.
                        erasedValues.Add(clonedField ?? mppField);
                    }

                // For an empty input or non-MPPField values erasedValues stays empty and the
                // caller's list object is stored directly. Example: three MPPField items store
                // three clones; two strings store the very list passed in.
                m_FilterValues[fieldType] = erasedValues.Any() ? erasedValues : values;
            }

            // A field left with no values is dropped, so an empty list turns the filter off
            // instead of rejecting every item.
            if (m_FilterValues[fieldType].Count == 0)
                m_FilterValues.Remove(fieldType);
        }


        /// <summary>
        /// is filter on for the field?
        /// </summary>
        /// <param name="fieldType"></param>
        /// <returns></returns>
        public bool IsFilterOn(int fieldType) //i.e. aggregation has happened
        {
            // True as long as the field has a key, which ModifyFilter keeps only while the list
            // has at least one value.
            return m_FilterValues.ContainsKey(fieldType);
        }


        /// <summary>
        /// Retrieves the list object
        /// </summary>
        /// <param name="fieldType"></param>
        /// <returns></returns>
        public List<object> GetList(int fieldType) //i.e. aggregation has happened
        {
            // Returns the stored list itself, so changes the caller makes to it alter the filter.
            if (m_FilterValues.ContainsKey(fieldType))
                return m_FilterValues[fieldType];

            // Null, not an empty list, marks a field with no filter;
            // TreeFilterInstances.IsFilterOn tests for that null.
            return null;
        }

        /// <summary>
        /// Returns whether the item passes all filters except the one for the given field
        /// </summary>
        /// <param name="taskResourceOrAssignment">must be either task, resource or assignment</param>
        /// <returns></returns>
        public bool IsItemValidExcepField(object taskResourceOrAssignment, int fieldType, bool includeAssignments = false, ClassType classType = ClassType.NONE)
        {
            // Each filter except fieldType is tested in turn; an item that matches all of them, or
            // an empty filter set, reaches the final true.
            foreach (var mppfield in m_FilterValues)
            {
                if (mppfield.Key.Equals(fieldType))
                    continue;

                // The direct test always uses ClassType.NONE; the classType argument is passed on
                // only for a ResourceAssignment in the branch below.
                if (IsItemInDictionary(taskResourceOrAssignment, mppfield, ClassType.NONE)) //field may return valid if we exlude the assignment
                    continue;

                // When the item itself fails a filter its assignments may still let it through: a
                // resource or task passes if any one of its assignments passes every filter, the
                // excluded field included, and the method returns at once without testing the
                // remaining filters.
                if (includeAssignments)
                {
                    if (taskResourceOrAssignment is Resource)
                    {
                        var resource = (Resource)taskResourceOrAssignment;
                        var erations = resource.ResourceAssignments.Cast<ResourceAssignment>();
                        // Passes ClassType.RESOURCE on so each assignment's value is read through
                        // MPPFields.GetAssignmentPropertyValue with that class type.
                        if (erations.Any(ra => IsItemValid(ra, ClassType.RESOURCE)))
                            return true;
                    }
                    else if (taskResourceOrAssignment is Task)
                    {
                        var task = (Task)taskResourceOrAssignment;
                        var erations = task.ResourceAssignments.Cast<ResourceAssignment>();
                        // Same check for a task's assignments, with ClassType.TASK.
                        if (erations.Any(ra => IsItemValid(ra, ClassType.TASK)))
                            return true;
                    }
                    else if (taskResourceOrAssignment is ResourceAssignment)
                    {
                        var assignment = (ResourceAssignment)taskResourceOrAssignment;
                        // An assignment is judged against all filters with the caller's classType,
                        // so here too the excluded field is checked.
                        return IsItemValid(assignment, classType);
                    }
                }
                // Reached when the item fails a filter and nothing lets it through, either because
                // includeAssignments is off or because no assignment passes.
                return false;
            }

            return true;

        }

        /// <summary>
        /// The item must match every filter field, and an empty filter set passes everything;
        /// assignmentClassType only matters when the item is a ResourceAssignment.
        /// </summary>
        public bool IsItemValid(object taskResourceOrAssignment, ClassType assignmentClassType = ClassType.NONE)
        {

            foreach (var mppfield in m_FilterValues)
            {
                if (!IsItemInDictionary(taskResourceOrAssignment, mppfield, assignmentClassType))
                    return false;
            }

            return true;
        }

        private bool IsItemInDictionary(object taskResourceOrAssignment, KeyValuePair<int, List<object>> filterValue, ClassType assignmentClassType)
        {
            int fieldType = filterValue.Key;
            List<object> values = filterValue.Value;

            // A new comparer is built on each call; it holds no state.
            MppFieldEqualityComparer comparer = new MppFieldEqualityComparer();

            if (taskResourceOrAssignment is Task)
            {
                var task = (taskResourceOrAssignment as Task);

                // For this field the task value is a text list: an empty list matches at once if
                // the filter contains string.Empty, a non-empty list matches if any element is
                // among the filter values, and an empty list without string.Empty falls through to
                // the general comparison at the end of the Task branch.
                if (fieldType.Equals(49))
                {
                    var textlist = (MPPTextList)MPPFields.GetTaskPropertyValue(fieldType, task);
                    ArrayList list = textlist.GetList(false);
                    if (list.Count == 0)
                    {
                        if (values.Contains(string.Empty)) return true;
                    }
                    else
                    {
                        return list.Any(valueInList => values.Contains(valueInList, comparer));
                    }
                }

                if (fieldType.Equals(94)) //notes work too
                {
                    object taskPropertyValue = MPPFields.GetTaskPropertyValue(fieldType, task);
                    // The stored value is rich text and is converted with MPPFile.RtfToText before
                    // matching; a null property passes null to RtfToText.
                    return values.Contains(MPPFile.RtfToText(taskPropertyValue?.ToString()), comparer);
                }

                // Applies only when the project's status method reports
                // IsDeadlineAndMaxCostAsTaskMethod, and compares upper-cased text: the task
                // matches if either its status or its budget status text is among the filter
                // values. Example: filter values "late" and "x" become LATE and X, and a task
                // whose status text is Late matches.
                if (fieldType.Equals(543) &&
                    task.ParentFile.ProjectTaskStatusMethod.IsDeadlineAndMaxCostAsTaskMethod)
                {
                    string status = task.Status.MppStatusTypeToString().ToUpperInvariant();
                    string budgetStatus = task.Status.MppBudgetStatusTypeToString().ToUpperInvariant();
                    var statuses = values.Select(item => item.ToString().ToUpperInvariant()).ToList();
                    bool isAny = (status != null && statuses.Contains(status)) || (budgetStatus != null && statuses.Contains(budgetStatus));
                    return isAny;
                }

                // Every other task field is matched by reading the task's value and searching the
                // filter list with the comparer.
                if (!values.Contains(MPPFields.GetTaskPropertyValue(fieldType, task), comparer)) return false;
            }

            if (taskResourceOrAssignment is Resource)
            {
                // A null resource value becomes string.Empty, so a filter that lists the empty
                // string selects resources with no value.
                object resourceTaskProperty = MPPFields.GetResourcePropertyValue(fieldType, taskResourceOrAssignment as Resource) ?? string.Empty;

                if (!values.Contains(resourceTaskProperty, comparer)) return false;
            }

            if (taskResourceOrAssignment is ResourceAssignment)
            {
                var assignment = (taskResourceOrAssignment as ResourceAssignment);
                object assignmentProperty = MPPFields.GetAssignmentPropertyValue(fieldType, assignment, assignmentClassType);

                // With the flag on, a null assignment value passes whatever the filter holds; with
                // it off, null matches only a null entry in the list, since the comparer treats
                // two nulls as equal.
                if (LetEmptyValuesForResourceAssignmentInTaskUsage)
                {
                    if (assignmentProperty == null)
                    {
                        return true;
                    }
                }

                if (!values.Contains(assignmentProperty, comparer))
                {
                    return false;
                }
            }

            // Items of any other type, and items that pass their branch, count as a match.
            return true;
        }




        /// <summary>
        /// Treats both DateTime.MinValue and DateTime.MaxValue as no date.
        /// </summary>
        public static bool IsDateNa(DateTime dateTime)
        {
            return dateTime == DateTime.MaxValue || dateTime == DateTime.MinValue;
        }



        /// <summary>
        /// Orders values through MPPTypes.Compare, but negates the result when both are MPPPercent,
        /// so percent values sort in reverse while other types keep the normal order.
        /// </summary>
        public class MppFieldComparer : IComparer<object>
        {
            public int Compare(object x, object y)
            {
                int ret = MPPTypes.Compare(x, y);
                if (x is MPPPercent && y is MPPPercent) //since %Complete have a 5 variant, % Work Complete have 2 and % is not divisible by 5, we become strange results. 
                {
                    return -ret;//so we use here different Compare than in equality comparer
                }
                return ret;

            }
        }

        /// <summary>
        /// Looser equality than MPPTypes.Compare, used by every Contains call in
        /// IsItemInDictionary. Two nulls are equal, and a null never equals a value.
        /// </summary>
        public class MppFieldEqualityComparer : IEqualityComparer<object>
        {
            public bool Equals(object x, object y)
            {
                if (x == null && y == null) return true;
                if (x != null && y != null)
                {
                    if (x is MPPPercent && y is MPPPercent) //since %Complete have a 5 variant, % Work Complete have 2 and % is not divisible by 5, we become strange results. 
                    {
                        // Percent and work values whose text forms match are equal even when
                        // MPPTypes.Compare reports a difference; if the text differs they fall to
                        // the general Compare test at the end. Example: two work values that print
                        // the same rounded text match.
                        if (x.ToString() == y.ToString() && MPPTypes.Compare(x, y) != 0) //then show only values that rounded from 2 to 5
                        {
                            return true;
                        }
                    }

                    if (x is MPPWork && y is MPPWork)
                    {
                        if (x.ToString() == y.ToString() && MPPTypes.Compare(x, y) != 0) //then show only values that rounded from minutes to hours and minutes
                        {
                            return true;
                        }
                    }

                    // Dates are equal on calendar day alone, ignoring the time, and any two
                    // no-date values, MinValue and MaxValue in any mix, are equal. Example: 10:00
                    // and 23:00 on the same day match.
                    if (x is MPPDate && y is MPPDate) //to prevent dates that differ in 1 hour but are equal from displaying them
                    {
                        var d1 = ((MPPDate)x).Date;
                        var d2 = ((MPPDate)y).Date;
                        if (IsDateNa(d1) && IsDateNa(d2)) return true;

                        return d1.Day.Equals(d2.Date.Day) && d1.Date.Month.Equals(d2.Date.Month) && d1.Date.Year.Equals(d2.Date.Year);
                    }

                    // All other pairs are equal only when MPPTypes.Compare returns 0.
                    return MPPTypes.Compare(x, y) == 0;
                }

                return false;
            }

            public int GetHashCode(object obj) { return obj.GetHashCode(); }
        }
    }


    /// <summary>
    /// Plain equality on MPPTypes.Compare; unlike MppFieldEqualityComparer it treats two nulls as
    /// unequal.
    /// </summary>
    [Obsolete("Use TreeFilterEngine.MppFieldEqualityComparer")]
    public class MppFieldComparer : IEqualityComparer<object>
    {
        public bool Equals(object x, object y)
        {
            if (x != null && y != null) return MPPTypes.Compare(x, y) == 0;
            return false;
        }

        public int GetHashCode(object obj) { return obj.GetHashCode(); }
    }


    /// <summary>
    /// Matches two MPPDate values on day, month and year alone and treats two nulls as equal; a
    /// non-null argument must be an MPPDate, since each is cast directly.
    /// </summary>
    public class MppDateComparer : IEqualityComparer<object>
    {
        public bool Equals(object x, object y)
        {
            if (x == null && y == null) return true;
            if (x == null) return false;
            if (y == null) return false;
            return ((MPPDate)x).Date.Day.Equals(((MPPDate)y).Date.Day) &&
                   ((MPPDate)x).Date.Month.Equals(((MPPDate)y).Date.Month) &&
                   ((MPPDate)x).Date.Year.Equals(((MPPDate)y).Date.Year);
        }

        public int GetHashCode(object obj) { return obj.GetHashCode(); }
    }

    /// <summary>
    /// Keeps one filter engine for tasks and one for resources, each created once in the
    /// constructor.
    /// </summary>
    public class TreeFilterInstances
    {
        public TreeFilterEngine TaskInstance { get; }
        public TreeFilterEngine ResourceInstance { get; }
        public bool IsFilterOn(int fieldType)  //i.e. aggregation has happened
        {
            // A field counts as filtered when either engine holds a list for it.
            return TaskInstance.GetList(fieldType) != null || ResourceInstance.GetList(fieldType) != null;
        }

        public TreeFilterInstances()
        {
            TaskInstance = new TreeFilterEngine();
            ResourceInstance = new TreeFilterEngine();
        }
    }

}
