using ValdeTra.Mpp;

namespace ValdeTra.src.support.ProjectGoals
{
    /// <summary>
    /// The fields of a project goal as a report table or chart lists them: 1 name, 2 task,
    /// 3 criteria, 4 deadline, 5 cost, 6 status (whether the goal is met).
    /// </summary>
    public static class ProjectGoalFields
    {
        public const int Name = 1;
        public const int Task = 2;
        public const int Criteria = 3;
        public const int Deadline = 4;
        public const int Cost = 5;
        public const int Status = 6;

        static readonly string[] Keys = { null, "KGoal_Name", "kTask", "kCriteria", "kEnds_Before", "kCosts_Less_Than", "kStatus_Goal" };

        public static string GetFieldKey(int id)
        {
            return id > 0 && id < Keys.Length ? Keys[id] : null;
        }

        public static string GetFieldName(Lang lang, int id)
        {
            string key = GetFieldKey(id);
            return key == null ? null : lang.ValueForKey(key);
        }

        public static int GetFieldIdByName(Lang lang, string name)
        {
            for (int id = Name; id <= Status; id++)
            {
                if (GetFieldName(lang, id) == name)
                {
                    return id;
                }
            }
            return -1;
        }
    }
}
