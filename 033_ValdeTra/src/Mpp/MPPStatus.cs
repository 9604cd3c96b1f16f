/*
 * Task status field: a schedule status and a budget status held side by side, shown as labels
 * looked up through the owning file, and compared, equated and hashed on both values together. A
 * new status starts with both set to NONE.
 */
using System;
using System.Collections.Generic;

namespace ValdeTra.Mpp
{
    public enum MPPStatusTypeEnum { COMPLETE = 0, ON_SCHEDULE = 1, LATE = 2, FUTURE_TASK = 3, IN_PROGRESS = 4, NONE = 5 }

    public enum MPPBudgetStatusTypeEnum { NONE = 0, ON_BUDGET = 1, OVER_BUDGET = 2 }

    /// <summary>
    /// The status of a task, worked out by Task.SetStatus: its schedule status and, with the
    /// deadline and maximum cost status method, its budget status.
    /// </summary>
    public class MPPStatus : MPPField, IComparable
    {
        private MPPFile m_file;

        public MPPStatus(MPPFile _file)
        {
            m_file = _file;
            StatusType = MPPStatusTypeEnum.NONE;
            BudgetStatusType = MPPBudgetStatusTypeEnum.NONE;
        }

        public MPPStatusTypeEnum StatusType { get; set; }

        public MPPBudgetStatusTypeEnum BudgetStatusType { get; set; }

        public MPPFile ParentFile
        {
            get { return m_file; }
            set { m_file = value; }
        }

        public string MppStatusTypeToString()
        {
            switch (StatusType)
            {
                case MPPStatusTypeEnum.COMPLETE:
                    return MPPEnumField<MPPStatusTypeEnum>.GetText(m_file, "kTaskStatus_Complete", "Complete");
                case MPPStatusTypeEnum.ON_SCHEDULE:
                // IN_PROGRESS shows the same label as ON_SCHEDULE, but the two still differ in
                // comparison, equality and hashing.
                case MPPStatusTypeEnum.IN_PROGRESS:
                    return MPPEnumField<MPPStatusTypeEnum>.GetText(m_file, "kTaskStatus_OnSchedule", "On Schedule");
                case MPPStatusTypeEnum.LATE:
                    return MPPEnumField<MPPStatusTypeEnum>.GetText(m_file, "kTaskStatus_Late", "Late");
                case MPPStatusTypeEnum.FUTURE_TASK:
                    return MPPEnumField<MPPStatusTypeEnum>.GetText(m_file, "kTaskStatus_FutureTask", "Future Task");
                default:
                    // NONE, and any value without a case, shows as an empty string.
                    return "";
            }
        }

        public string MppBudgetStatusTypeToString()
        {
            switch (BudgetStatusType)
            {
                case MPPBudgetStatusTypeEnum.ON_BUDGET:
                    return MPPEnumField<MPPStatusTypeEnum>.GetText(m_file, "kTaskStatus_OnBudget", "On Budget");
                case MPPBudgetStatusTypeEnum.OVER_BUDGET:
                    return MPPEnumField<MPPStatusTypeEnum>.GetText(m_file, "kTaskStatus_OverBudget", "Over Budget");
                default:
                    return "";
            }
        }

        public override string ToString()
        {
            return MppStatusTypeToString();
        }

        public int CompareTo(object obj)
        {
            MPPStatus other = obj as MPPStatus;
            if (other != null)
            {
                // Orders by schedule status first, then by budget status, each by its enum number:
                // e.g. LATE (2) with OVER_BUDGET sorts after LATE with ON_BUDGET and before
                // FUTURE_TASK (3) with NONE.
                int c = StatusType.CompareTo(other.StatusType);
                return c != 0 ? c : BudgetStatusType.CompareTo(other.BudgetStatusType);
            }
            // Objects that are not statuses are compared by their displayed text; null sorts
            // first, because any status is greater than null.
            return obj == null ? 1 : String.Compare(ToString(), obj.ToString(), StringComparison.CurrentCulture);
        }

        public override bool Equals(object obj)
        {
            MPPStatus other = obj as MPPStatus;
            return other != null && other.StatusType == StatusType && other.BudgetStatusType == BudgetStatusType;
        }

        public override int GetHashCode()
        {
            // The budget status (0 to 2) fits below the four-bit shift, so each pair of defined
            // values hashes differently; e.g. LATE with OVER_BUDGET gives 2<<4|2 = 34.
            return ((int)StatusType << 4) | (int)BudgetStatusType;
        }
    }
}
