using System;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Holds a collection of Split objects.
    /// </summary>
    public class MPXTaskSplits : ArrayList
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public MPXTaskSplits()
        {
        }

        /// <summary>
        /// Retrieves a reference to a split by specific index.
        /// </summary>
        public new MPXTaskSplit this[int index] => (MPXTaskSplit)base[index];

        /// <summary>
        /// Add a Split to the collection. If the split is already in the
        /// collection then return its index.
        /// </summary>
        /// <param name="taskSplit">Split object to add.</param>
        internal int Add(MPXTaskSplit taskSplit)
        {
            // A split equal in all fields to one already held is not stored again; the index of
            // the existing one is returned instead.
            if (Contains(taskSplit) == false)
            {
                // The cast to object sends this to the base Add instead of back into this
                // overload.
                return (Add((object)taskSplit));
            }
            else
            {
                return (IndexOf(taskSplit));
            }
        }

        /// <summary>
        /// Returns a collection of task splits for a particular unique ID.
        /// </summary>
        /// <param name="uid">unique Id of task</param>
        /// <returns></returns>

        public MPXTaskSplits SelectByUniqueID(int uid)
        {
            try
            {
                // Returns an empty collection, never null, when no split has this ID; matches keep
                // their order in this collection.
                MPXTaskSplits subTable = new MPXTaskSplits();
                foreach (object taskSplit in this)
                {
                    if (((MPXTaskSplit)taskSplit).TaskId == uid)
                        subTable.Add(taskSplit);
                }
                return subTable;
            }
            catch (Exception e)
            {
                // Callers get a plain Exception that carries only the message, prefixed with the
                // method name.
                throw new Exception("MPXTaskSplits.SelectByUniqueID: " + e.Message);
            }
        }
    } // End MPXTaskSplits class
} // End Namespace
