/*
 * Generated task as sent in JSON: id, name, notes, an optional parent, duration, predecessor ids,
 * resource names, and an optional milestone flag and start date.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace SolroTro.src.Models.Onboarding
{
    public class CreateProjectWithErixTaskModel 
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("notes")]
        public string Notes { get; set; }

        [JsonProperty("parent_task_id")]
        public int? ParentTaskId { get; set; }

        [JsonProperty("duration")]
        public int Duration { get; set; }

        [JsonProperty("predecessors")]
        public List<int> Predecessors { get; set; }

        [JsonProperty("resource_names")]
        public List<string> ResourceNames { get; set; }

        [JsonProperty("is_milestone")]
        public bool? IsMilestone { get; set; }

        [JsonProperty("start_date")]
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// Returns 1 for a root task and for a task whose parent is missing from the map; otherwise
        /// it returns the parent's level plus one, found recursively. Example: task 5 under 3,
        /// which is under root 1, gets (1 + 1) + 1 = 3.
        /// </summary>
        public int GetOutlineLevel(Dictionary<int, CreateProjectWithErixTaskModel> taskById)
        {
            if (ParentTaskId == null)
                return 1;

            int parentId = ParentTaskId.Value;
            if (!taskById.ContainsKey(parentId))
                return 1; // orphaned task, default to root level

            // Recursively get the parent's level and add 1
            return taskById[parentId].GetOutlineLevel(taskById) + 1;
        }
    }
}
