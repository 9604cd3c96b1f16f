using System;
using System.Collections.Generic;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// IComparer[Task] implementation to sort tasks by Name.
    /// </summary>
    public class TaskNameComparer
        : IComparer<Task>
    {
        /// <summary>
        /// The sort direction of the comparison.
        /// TRUE to sort descending, FALSE to sort ascending (default)
        /// </summary>
        public bool SortDescending = false;

        /// <summary>
        /// Creates a new instance of the Comparison object.
        /// Sorts in ascending order by default.
        /// </summary>
        public TaskNameComparer() : base()
        {
        }

        /// <summary>
        /// Initializes the Comparison with the sort order.
        /// </summary>
        /// <param name="sortDescending">Whether to sort descending (TRUE) or ascending (FALSE)</param>
        public TaskNameComparer(bool sortDescending) : base()
        {
            // Stored on the public field, so a caller can still flip the direction after
            // construction and the next Compare call uses the new value.
            this.SortDescending = sortDescending;
        }

        /// <summary>
        /// The comparison method. Compares Task by Name 
        /// </summary>
        /// <param name="left">The first Task object.</param>
        /// <param name="right">The second Task object</param>
        /// <returns>An integer [-1, 0, 1] where -1 if left less than right, 0 if left equals right, 1 if left is greater than right.</returns>
        public int Compare(Task left, Task right)
        {
            // Name is boxed to object so the type tests below can accept either a plain string or
            // an MPPText without a separate overload for each.
            object LValue = left.Name;
            object RValue = right.Name;

            // Stays 0 when the invalid-data branch runs, so after InvalidComparison returns the
            // pair is treated as equal unless that call throws.
            int rtnValue = 0;

            // Compare null order.

            if (LValue is null && RValue is null)
                rtnValue = 0;
            else if (LValue is null)
                rtnValue = -1;
            else if (RValue is null)
                rtnValue = 1;

            // Same types, compare values.

            else if (LValue is string leftString && RValue is string rightString)
                rtnValue = leftString.CompareTo(rightString);

            else if (LValue is MPPText leftText && RValue is MPPText rightText)
                rtnValue = leftText.Value.CompareTo(rightText.Value);

            // Different types but can be cast..

            else if (LValue is string leftMixedString && RValue is MPPText rightMixedText)
                rtnValue = leftMixedString.CompareTo(rightMixedText.Value);

            else if (LValue is MPPText leftMixedText && RValue is string rightMixedString)
                rtnValue = leftMixedText.Value.CompareTo(rightMixedString);

            // Invalid data, pull out.

            else
            {
                // Reached when either name is neither a string nor an MPPText; the sort direction
                // is passed through so the handler can see it.
                TaskStaticComparer.InvalidComparison(SortDescending, true);
            }

            // Check for descending...
            if (SortDescending) return rtnValue * -1;

            // Otherwise return results...
            return rtnValue;
        }
    }
}
