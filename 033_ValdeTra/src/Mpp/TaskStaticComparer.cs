using System;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// What the task comparers share.
    /// </summary>
    public static class TaskStaticComparer
    {
        /// <summary>
        /// Called when two values can't be compared: throws when throwException is set, else the
        /// pair counts as equal.
        /// </summary>
        public static void InvalidComparison(bool sortDescending, bool throwException)
        {
            if (throwException)
            {
                throw new ArgumentException("Tasks hold values that can't be compared (" + (sortDescending ? "descending" : "ascending") + " sort).");
            }
        }
    }
}
