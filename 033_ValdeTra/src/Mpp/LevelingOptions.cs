/*
 * Collects which tasks and resources a leveling run covers and labels the scope. The scope is the
 * whole project from a file, or only the given tasks, or only the given resources, and the unused
 * list is left empty. Tasks are limited to real, non-summary tasks outside subprojects. Resources
 * are limited to distinct public work resources that are summaries.
 */
using System.Collections.Generic;
using System.Linq;

namespace ValdeTra.Mpp
{
    public class LevelingOptions
    {
        public enum LevelingGroup { EntireProject, SelectedTasks, SelectedResources }
        public List<Task> RequestedTasks { get; private set; }

        public List<Resource> RequestedResources { get; private set; }

        public LevelingGroup Group { get; private set; }

        /// <summary>
        /// For the whole project both lists are filled, but Group stays EntireProject, so
        /// LevelingData levels against the requested resources.
        /// </summary>
        public LevelingOptions(MPPFile file)
        {
            this.RequestedTasks = this.LevelGetTasks(file);

            this.RequestedResources = this.LevelGetResources(file);

            this.Group = LevelingGroup.EntireProject;
        }

        public LevelingOptions(List<Task> tasks)
        {
            this.RequestedTasks = this.LevelGetTasks(tasks);

            this.RequestedResources = new List<Resource>();

            this.Group = LevelingGroup.SelectedTasks;
        }

        public LevelingOptions(List<Resource> resources)
        {
            this.RequestedTasks = new List<Task>();

            this.RequestedResources = this.LevelGetResources(resources);

            this.Group = LevelingGroup.SelectedResources;
        }

        private List<Task> LevelGetTasks(MPPFile file)
        {
            var result = file.GetAllTasks().Cast<Task>().ToList();

            return LevelGetTasks(result);
        }

        /// <summary>
        /// Drops summary, null, subproject and subproject-child tasks, which are never leveled.
        /// </summary>
        private List<Task> LevelGetTasks(List<Task> tasks)
        {
            return tasks.Where(t => !t.IsSummary && !t.IsNull && !t.IsSubproject && !t.IsSubprojectTask).ToList();
        }

        private List<Resource> LevelGetResources(MPPFile file)
        {
            var result =  file.GetAllResources().Cast<Resource>().ToList();

            return this.LevelGetResources(result);
        }

        private List<Resource> LevelGetResources(List<Resource> resources)
        {
            // Each resource is first mapped to its public resource, so two entries sharing one
            // public resource count once.
            return resources.Select(r=> r.GetPublicResource()).Where(r => r != null && r.IsSummary && r.IsWork()).Distinct().ToList();
        }
    }
}
