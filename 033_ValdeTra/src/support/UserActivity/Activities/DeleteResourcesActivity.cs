/*
 * Records deletion of one or more resources by unique ID, phrasing the detail in singular or
 * plural form.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ValdeTra.support.UserActivity.Activities
{
    public class DeleteResourcesActivity : UserActivityEntry
    {
        public DeleteResourcesActivity(string user) : base(user)
        {
            // Marking the entry V19 keeps it in the history's export that serializes only V19
            // entries.
            Version = ActivityEntryVersion.V19;
        }

        public List<int> UniqueIds { get; set; }

        public override string GetAction()
        {
            return "Delete";
        }

        public override string GetDetails()
        {
            // One ID gets the singular text; UniqueIds must not be null, and an empty list falls
            // through to the plural text with no IDs.
            if (UniqueIds.Count == 1)
            {
                return "Resource with unique ID " + UniqueIds[0];
            }
            var sb = new StringBuilder();
            foreach(var uid in UniqueIds)
            {
                // A separator goes before every ID but the first, so [3, 7] gives "Resources with
                // unique IDs: 3, 7".
                if (sb.Length != 0) sb.Append(", ");
                sb.Append(uid);
            }
            return "Resources with unique IDs: " + sb;
        }
    }
}
