using ValdeTra.Mpp;

namespace ValdeTra.src.support.ProjectGoals
{
    /// <summary>
    /// The fields a goal shows in reports and field lists, by id: 1 name, 2 task, 3 criteria,
    /// 4 the date it must end before, 5 the sum it must cost less than, 6 status.
    /// </summary>
    public static class ProjectGoalFields
    {
        public const int Name = 1;
        public const int Task = 2;
        public const int Criteria = 3;
        public const int DeadlineValue = 4;
        public const int CostValue = 5;
        public const int Status = 6;

        private static readonly string[] m_keys = { null, "KGoal_Name", "kTaskFieldColumn_Name", "kCriteria", "kEnds_Before", "kCosts_Less_Than", "kStatus_Goal" };

        public static string GetFieldKey(int field)
        {
            return field >= Name && field <= Status ? m_keys[field] : null;
        }

        public static string GetFieldName(Lang lang, int field)
        {
            string key = GetFieldKey(field);
            return key == null ? null : lang.ValueForKey(key);
        }

        /// <summary>
        /// The id of the goal field shown under this name, or -1.
        /// </summary>
        public static int GetFieldIdByName(Lang lang, string name)
        {
            for (int field = Name; field <= Status; field++)
            {
                if (GetFieldName(lang, field) == name)
                    return field;
            }
            return -1;
        }
    }
}
