using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{



    using System;

    using ArrayList = ValdeTra.Support.Collections.ArrayList;

    /// <summary>
    /// This class represents a list of task relations as found in an MPP file. 
    /// It is a subclass of a relationlist.
    /// </summary>
    public class MPPRelationList :IEnumerable<Object>//needs to be an iterable to enumerate through the list. 
    {

        /// <summary>
        /// The relations of this list.
        /// </summary>
        private ArrayList m_list;


        /// <summary>
        /// Initialize this relation list
        /// </summary>
        public MPPRelationList()
        {
            m_list = new ArrayList();
        }

        /// <summary>
        /// Initialize this relation list from a comma separated string of relations
        /// </summary>
        public MPPRelationList(MPPFile _file, string _relations, Dictionary<int, int> taskIdMapping = null)
        {
            m_list = new ArrayList();
            // The text is split on commas only. Blank pieces are skipped and spaces removed, so
            // "5SS + 2d" reads as "5SS+2d".
            var sRelations = _relations.Split(",".ToCharArray());
            var existingRelatedTaskIds = new HashSet<int>();
            foreach (var rel in sRelations)
            {
                if (!String.IsNullOrWhiteSpace(rel))
                {
                    var relationPayload = rel.Replace(" ", string.Empty);
                    var relation = new MPPRelation(_file, relationPayload, taskIdMapping);
                    // Relations whose task could not be resolved are dropped, and so is any later
                    // relation to a task already in the list. From "5SS,5FF+1d" only the 5SS entry
                    // is kept.
                    if (relation.RelTask != null && !existingRelatedTaskIds.Contains(relation.RelTask.UniqueID))
                    {
                        m_list.Add(relation);
                        existingRelatedTaskIds.Add(relation.RelTask.UniqueID);
                    }
                }
            }
        }


        /// <summary>Outputs the Relationlist in the string format in term of given type or by default ID 
        /// <param name="val">type of representation to be used </param>
        /// <returns> String representation of this relationlist </returns>
        /// </summary>
        internal string ToString(RelationTypeEnum _RelType)
        {
            var strBldr = new StringBuilder();
            var itr = (IEnumerator<Object>)m_list.GetEnumerator();
            while ((itr).MoveNext())
            {
                // The separator depends on the builder being non-empty. A relation that prints as
                // empty at the start therefore adds neither text nor a leading comma.
                if (strBldr.Length != 0)
                {
                    strBldr.Append(',');
                }
                strBldr.Append(((MPPRelation)itr.Current).ToString(_RelType));
            }
            return strBldr.ToString();
        }

        /// <summary>
        /// Relation to array
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // With no type given, relations are formatted by visible id.
            return ToString(RelationTypeEnum.ID);
        }

        /// <summary>Outputs the Relationlist in the string format in term of given type or by default ID 
        /// <param name="val">type of representation to be used </param>
        /// <returns> String representation of this relationlist </returns>
        /// </summary>
        public string ToString(RelationTypeEnum _RelType, Lang mLang)
        {
            var strBldr = new StringBuilder();
            var itr = (IEnumerator<Object>)m_list.GetEnumerator();
            while ((itr).MoveNext())
            {
                if (strBldr.Length != 0)
                {
                    strBldr.Append(',');
                }
                strBldr.Append(((MPPRelation)itr.Current).ToString(_RelType, mLang));
            }
            return strBldr.ToString();
        }

        /// <summary>
        /// Gets method for an enumerator to the list containing the Relations of this relationlist 
        /// </summary>
        /// <returns> Iterator to the elements of the list  </returns>
        internal IEnumerator<Object> iterator()
        {
            return (IEnumerator<Object>)m_list.GetEnumerator();
        }

        /// <summary>
        /// Add a new relation to the list
        /// </summary>
        /// <param name="parameterValue"> value to be added as a new relation to the list </param>
        /// <return> none
        /// </return>
        public void add(MPPRelation relation)
        {
            m_list.Add(relation);
        }

        /// <summary>
        /// Remove a relation from the list
        /// </summary>
        /// <param name="parameterValue"> relation to be removed from the list </param>
        /// <return> none
        /// </return>
        public void remove(MPPRelation relation)
        {
            m_list.Remove(relation);
        }

        public void removeAll()
        {
            int count = m_list.Count;
            m_list.RemoveRange(0, count);
        }

        public int RemoveIf(Predicate<MPPRelation> predicate)
        {
            return m_list.RemoveAll((r) =>
            {
                MPPRelation relation = (MPPRelation)r;
                if (predicate(relation))
                    return true;
                return false;
            });
        }

        /// <summary>
        /// Gets method for the MPPRelation relative to the task param
        /// </summary>
        /// <param name="parameterValue"> task to look for </param>
        /// <return> The MPPRelation for the Task or NULL 
        /// </return>
        public MPPRelation RelationForTask(Task task)
        {
            var itr = (IEnumerator<Object>)m_list.GetEnumerator();
            while ((itr).MoveNext())
            {
                var relation = (MPPRelation)itr.Current;
                // Matching is by reference and returns the first hit, so with several entries for
                // one task only the first is ever found.
                if (ReferenceEquals(relation.RelTask, task))
                    return relation;
            }
            return null;
        }

        /// <summary>
        /// Gets method for an array list containing the Relations of this relationlist in the string format in term of given type or by default ID 
        /// <param name="val">type of representation to be used </param>
        /// </summary>
        /// <returns> Array of the String representation of this relationlist </returns>
        internal ArrayList GetList(RelationTypeEnum _RelType)
        {
            var rellist = new ArrayList();
            var itr = (IEnumerator<Object>)m_list.GetEnumerator();
            while ((itr).MoveNext())
            {
                rellist.Add(((MPPRelation)itr.Current).ToString(_RelType));
            }
            return rellist;
        }

        /// <summary>
        /// Gets method for an array list containing the Relations of this relationlist
        /// </summary>
        /// <returns> Array of the Relations in MPPRelation representation of this relationlist </returns>
        internal ArrayList GetListAsRelation()
        {
            var rellist = new ArrayList();
            var itr = (IEnumerator<Object>)m_list.GetEnumerator();
            while ((itr).MoveNext())
                rellist.Add(itr.Current as MPPRelation);
            return rellist;
        }

        /// <summary>
        /// <see cref="List{T}.Count"/>
        /// </summary>
        public int Count
        {
            get { return this.m_list.Count; }
        }

        /// <summary>
        /// <see cref="List{T}.this[int]"/>
        /// </summary>
        public MPPRelation this[int index]
        {
            get { return (MPPRelation)this.m_list[index]; }
        }


        /// <summary>
        /// Compares two elements to determine which is greater than the other.
        /// <param name="x"> POJO of the type List of Relation</param>
        /// <param name="y"> POJO of the type Relation</param>
        /// <return>Int meaning the following:
        /// if x is null and y is not null then -1 
        /// if x is not null and y is null then 1 
        /// if x is null and y is null then 0  
        /// else x is not null and y is not null then  
        /// return MPP.Compare( x,y) where x and y are the appropriate types
        /// </return>
        /// </summary>
        internal int Compare(MPPRelation mRelation, RelationTypeEnum mRelType)
        {
            // Only the first relation of the list is compared; the rest are ignored.
            if (m_list.Count == 0 && mRelation != null)
                return -1;
            else if (m_list.Count != 0 && mRelation == null)
                return 1;
            else if (m_list.Count == 0 && mRelation == null)
                return 0;
            else
                return MPPRelation.Compare(mRelType, m_list[0], mRelation);
        }

        /// <summary>
        /// Determines if this list contains the given relation
        /// <param name="x"> MPPRelationList</param>
        /// <param name="y"> MPPRelation</param>
        /// <return>Boolean meaning the following:
        /// if x is empty and y is null then true
        /// </return>
        /// </summary>
        internal bool ContainsExactly(MPPRelation mValue, RelationTypeEnum mRelType)
        {
            var bRetVal = false;
            // An empty list matches a null relation. Otherwise entries are compared by their
            // string form, ignoring case, so two distinct relations with the same task text, type
            // and lag count as a match.
            if (m_list.Count == 0 && mValue == null)
                return true;
            if (mValue == null)
                return false;
            foreach (MPPRelation item in m_list)
            {
                if (String.Compare(item.ToString(mRelType), mValue.ToString(mRelType), StringComparison.OrdinalIgnoreCase) == 0)
                {
                    bRetVal = true;
                    break;
                }
            }
            return bRetVal;
        }

        /// <summary>
        /// Determines if the task exists in the predecessors of this task.
        /// </summary>
        /// <param name="task">Task || null</param>
        /// <returns>a boolean</returns>
        public bool Contains(Task task)
        {
            var bRetVal = false;

            // A null task counts as contained. Otherwise tasks are matched by ID, not by
            // reference, and every entry must have a RelTask.
            if (task == null)
                return true;

            foreach (MPPRelation relation in m_list)
            {
                if (relation.RelTask.ID == task.ID)
                {
                    bRetVal = true;
                    break;
                }

            }
            return bRetVal;

        }

        public IEnumerator<object> GetEnumerator()
        {
            return iterator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return iterator();
        }
    }
}
