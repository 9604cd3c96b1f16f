/*
 * Logs indenting tasks by unique ID; the constructor marks the entry V19 instead of the base
 * default V20.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace ValdeTra.support.UserActivity.Activities
{
    public class IndentTasksActivity : UserActivityEntry
    {
        public List<int> UniqueIds { get; set; }

        public IndentTasksActivity(String user) : base(user)
            => this.Version = ActivityEntryVersion.V19;

        public override string GetAction()
        {
            return "Indent";
        }

        /// <summary>
        /// One ID gives "Task with unique ID 7". Several are comma-joined, so 3, 5 and 9 give
        /// "Tasks with unique IDs: 3, 5, 9", and an empty list gives the prefix alone.
        /// </summary>
        public override string GetDetails()
        {
            if (this.UniqueIds.Count == 1)
                return "Task with unique ID " + this.UniqueIds[0];

            var builder = new StringBuilder();

            foreach (var uniqueId in this.UniqueIds)
            {
                if (builder.Length != 0)
                    builder.Append(", ");

                builder.Append(uniqueId);
            }

            return "Tasks with unique IDs: " + builder.ToString();
        }
    }
}
