/*
 * Decides the relative order of two tasks or two resources from a view's sort fields: criteria 1,
 * 2 and 3, then the alternate criterion, each consulted only while the earlier ones tie. The
 * per-criterion helpers store the field in _FieldID and then call Compare, which reads that field
 * from both items and hands the values to MPPTypes.Compare. Order returns a signed result; the
 * Swappable overloads, used by SortFunctions, answer whether the first item must move after the
 * second.
 */
using System;
using System.Collections.Generic;
using ValdeTra;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
    public class MPPComparer : IComparer<object>
    {
        private ViewData View = null;
        /// <summary>
        /// Shared state: set by GetCriteria and CheckCriteria right before they call Compare, so a
        /// direct call to Compare uses the field tested last, or None before any criterion has run.
        /// </summary>
        private int _FieldID = (int)MPPFields.SortCriteria.None;
        internal MPPComparer(ViewData _View)
        {
            View = _View;
        }

        /// <summary>
        /// Returns the first non-zero, direction-adjusted criterion result; nulls, ties on all
        /// criteria and None fields give zero.
        /// </summary>
        internal int Order(object o1, object o2)
        {
            if (o1 == null || o2 == null)
                return 0;
            int Criteria = 0;
            Criteria = GetCriteria(o1, o2, View.Sort_Criteria_1, View.Sort_Criteria_1_Ascending);
            if (Criteria != 0)
            {
                return Criteria;
            }
            Criteria = GetCriteria(o1, o2, View.Sort_Criteria_2, View.Sort_Criteria_2_Ascending);
            if (Criteria != 0)
            {
                return Criteria;
            }
            Criteria = GetCriteria(o1, o2, View.Sort_Criteria_3, View.Sort_Criteria_3_Ascending);
            if (Criteria != 0)
            {
                return Criteria;
            }
            Criteria = GetCriteria(o1, o2, View.Alternate_Criteria, View.Alternate_Criteria_Ascending);
            return Criteria;
        }

        internal int OrderWithCheckCriteria(object o1, object o2)
        {
            if (o1 == null || o2 == null)
                return 0;
            int Criteria = 0;
            if ((Criteria = CheckCriteria(o1, o2, View.Sort_Criteria_1, View.Sort_Criteria_1_Ascending)) == 0)
                if ((Criteria = CheckCriteria(o1, o2, View.Sort_Criteria_2, View.Sort_Criteria_2_Ascending)) == 0)
                    if ((Criteria = CheckCriteria(o1, o2, View.Sort_Criteria_3, View.Sort_Criteria_3_Ascending)) == 0)
                        if ((Criteria = CheckCriteria(o1, o2, View.Alternate_Criteria, View.Alternate_Criteria_Ascending)) == 0)
                        { }

            return Criteria;
        }
        /// <summary>
        /// A None field returns zero so it never breaks a tie; descending negates the result,
        /// turning 1 into -1.
        /// </summary>
        private int GetCriteria(object o1, object o2, int FieldID, bool Ascending)
        {
            int Criteria = 0;
            if (FieldID != (int)MPPFields.SortCriteria.None)
            {
                _FieldID = FieldID;
                Criteria = Compare(o1, o2);
                Criteria = Ascending ? Criteria : -Criteria;
            }
            return Criteria;
        }

        /// <summary>
        /// True only for a positive cascade result, meaning o1 belongs after o2; ties and nulls
        /// return false, so equal items stay where they are.
        /// </summary>
        internal bool Swappable(object o1, object o2)
        {
            if (o1 == null || o2 == null)
                return false;
            int Criteria;
            try
            {
                // If either task is unnamed, the pair stays put unless criterion 1 alone separates
                // them. The casts throw for resources; the catch drops that and the ordinary
                // cascade below runs.
                if (((Task)o1).Name == "" || ((Task)o2).Name == "")
                {
                    if ((Criteria = CheckCriteria(o1, o2, View.Sort_Criteria_1, View.Sort_Criteria_1_Ascending)) == 0)
                    {
                        return false;
                    }
                }
            }
            catch (Exception) { }
            if ((Criteria = CheckCriteria(o1, o2, View.Sort_Criteria_1, View.Sort_Criteria_1_Ascending)) == 0)
                if ((Criteria = CheckCriteria(o1, o2, View.Sort_Criteria_2, View.Sort_Criteria_2_Ascending)) == 0)
                    if ((Criteria = CheckCriteria(o1, o2, View.Sort_Criteria_3, View.Sort_Criteria_3_Ascending)) == 0)
                        if ((Criteria = CheckCriteria(o1, o2, View.Alternate_Criteria, View.Alternate_Criteria_Ascending)) == 0)
                        { }
            return Criteria > 0;
        }

        /// <summary>
        /// Compares precomputed values, slots 0 to 3 matching criteria 1, 2, 3 and the alternate,
        /// so fields are not fetched again per comparison; it skips the None check and never
        /// touches _FieldID.
        /// </summary>
        internal bool Swappable(object[] o1, object[] o2)
        {
            int Criteria;
            if ((Criteria = CheckCriteria(o1[0], o2[0], View.Sort_Criteria_1_Ascending)) == 0)
                if ((Criteria = CheckCriteria(o1[1], o2[1], View.Sort_Criteria_2_Ascending)) == 0)
                    if ((Criteria = CheckCriteria(o1[2], o2[2], View.Sort_Criteria_3_Ascending)) == 0)
                        if ((Criteria = CheckCriteria(o1[3], o2[3], View.Alternate_Criteria_Ascending)) == 0)
                        { }
            return Criteria > 0;
        }

        private int CheckCriteria(object o1, object o2, int FieldID, bool Ascending)
        {
            int Criteria = 0;
            if (FieldID != (int)MPPFields.SortCriteria.None)
            {
                _FieldID = FieldID;
                Criteria = Ascending ? Compare(o1, o2) : Compare(o2, o1);
            }
            return Criteria;
        }
        /// <summary>
        /// Descending swaps the operands, so values 3 and 5 are compared as (5, 3).
        /// </summary>
        private int CheckCriteria(object o1, object o2, bool Ascending)
        {
            int Criteria = 0;
            if (!Ascending)
            {
                object o = o1;
                o1 = o2;
                o2 = o;
            }
            Criteria = ValdeTra.MPPTypes.Compare(o1, o2);
            return Criteria;
        }

        #region IComparer<object> Members

        /// <summary>
        /// Items that are not both tasks or both resources leave both values null. Failures are
        /// rethrown as a plain Exception holding only the prefixed message.
        /// </summary>
        public int Compare(object x, object y)
        {
            try
            {
                if (x == null || y == null)
                    return 0;
                object somex = null;
                object somey = null;
                if (x is Task && y is Task)
                {
                    somex = MPPFields.GetTaskPropertyValue(_FieldID, (Task)x);
                    somey = MPPFields.GetTaskPropertyValue(_FieldID, (Task)y);
                    Task t1 = (Task)x;
                    // When the risk field is being sorted, each string is replaced by its outline
                    // definition's Item, so items sort by that number rather than by text; a value
                    // without a definition becomes -1.
                    if(t1.ParentFile.RiskManagement.Enabled)
                    {
                        if (_FieldID == t1.ParentFile.RiskManagement.RiskFieldId)
                        {
                            // & binds tighter than |, so only the field ID is masked to its low 16
                            // bits before the OR.
                            OutlineCode.OutlineDefinition ocd = t1.ParentFile.Outline_Code.GetDefByValue(0xB400000 | _FieldID & 0xFFFF, (string)somex);
                            OutlineCode.OutlineDefinition ocd2 = t1.ParentFile.Outline_Code.GetDefByValue(0xB400000 | _FieldID & 0xFFFF, (string)somey);
                            somex = ocd != null ? ocd.Item : -1;
                            somey = ocd2 != null ? ocd2.Item : -1;
                        }
                    }
                }
                else if (x is Resource && y is Resource)
                {
                    somex = MPPFields.GetResourcePropertyValue(_FieldID, (Resource)x);
                    somey = MPPFields.GetResourcePropertyValue(_FieldID, (Resource)y);
                }
                return ValdeTra.MPPTypes.Compare(somex, somey);
            }
            catch (Exception ex)
            {
                throw new Exception("MPPComparer.Compare: " + ex.Message);
            }
        }
        #endregion
    }
}
