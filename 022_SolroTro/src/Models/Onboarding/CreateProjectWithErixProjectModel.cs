/*
 * Generated project with a title, a start date and a flat task list whose parent ids form a tree;
 * GetTasksOrderedByHierarchy rebuilds an order from the roots downward.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolroTro.src.Models.Onboarding
{
    public sealed class CreateProjectWithErixProjectModel
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("start_date")]
        public DateTime StartDate { get; set; }

        [JsonProperty("tasks")]
        public CreateProjectWithErixTaskModel[] Tasks { get; set; }

        /// <summary>
        /// Groups the tasks by ParentTaskId and starts at null, so root tasks come first. Tasks
        /// whose parent id matches no task are never reached and are left out. A null Tasks makes
        /// ToLookup throw.
        /// </summary>
        public CreateProjectWithErixTaskModel[] GetTasksOrderedByHierarchy()
        {
            var lookup = Tasks.ToLookup(t => t.ParentTaskId);

            var result = new List<CreateProjectWithErixTaskModel>();
            AppendChildren(null, lookup, result);
            return result.ToArray();
        }

        /// <summary>
        /// Adds all children of a parent in id order, then descends into each in turn. Example:
        /// roots 1 and 2, task 3 under 1, task 4 under 2 and task 5 under 3 give 1, 2, 3, 5, 4.
        /// </summary>
        private static void AppendChildren(
            int? parentId,
            ILookup<int?, CreateProjectWithErixTaskModel> lookup,
            List<CreateProjectWithErixTaskModel> result)
        {
            // The lookup returns an empty sequence for a key with no tasks, which ends the
            // recursion; OrderBy is deferred, so each loop sorts the children again.
            var children = lookup[parentId].OrderBy(t => t.Id);

            foreach (var child in children)
            {
                result.Add(child);
            }

            foreach (var child in children)
            {
                AppendChildren(child.Id, lookup, result);
            }
        }
    }
}
