/*
 * Runs a fixed set of health checks over a loaded MPPFile and collects what each finds into one
 * ProjectHealthCheckResult. Analyze creates the result and passes it to five private scans, each
 * of which walks the project's tasks, resources or assignments on its own and appends only to its
 * own lists. The scans share IsEligibleTask and CreateTaskFinding, so every task list applies the
 * same exclusions and stores trimmed names. Each scan keeps its own set of unique IDs, so an item
 * that the project returns twice is reported once per check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;

namespace ValdeTra.src.support.ProjectHealth
{
    /// <summary>
    /// Filled by ProjectHealthAnalyzer.Analyze. Every list starts empty, and an empty list means
    /// that check found nothing.
    /// </summary>
    public sealed class ProjectHealthCheckResult
    {
        public string ProjectName { get; set; }
        public List<TaskFinding> LateTasks { get; } = new List<TaskFinding>();
        public List<TaskFinding> LateCriticalTasks { get; } = new List<TaskFinding>();
        public List<TaskFinding> LateMilestones { get; } = new List<TaskFinding>();
        public List<ResourceFinding> OverallocatedResources { get; } = new List<ResourceFinding>();
        public List<TaskFinding> LongDurationTasks { get; } = new List<TaskFinding>();
        public List<TaskFinding> UnassignedTasks { get; } = new List<TaskFinding>();
        public List<DuplicateTaskNameGroup> DuplicateTaskNameGroups { get; } = new List<DuplicateTaskNameGroup>();
        public bool HasIssues => TotalIssueCount > 0;
        /// <summary>
        /// LateCriticalTasks and LateMilestones are not added here because they hold the same
        /// finding objects that are already in LateTasks. A duplicate-name group counts as one
        /// issue, however many tasks it holds. Example: three late tasks (one of them critical) and
        /// one group of four same-named tasks give 3 + 1 = 4.
        /// </summary>
        public int TotalIssueCount =>
            LateTasks.Count +
            OverallocatedResources.Count +
            LongDurationTasks.Count +
            UnassignedTasks.Count +
            DuplicateTaskNameGroups.Count;
    }

    public sealed class TaskFinding
    {
        public TaskFinding( int uniqueId, int id, string name )
        {
            UniqueID = uniqueId;
            ID = id;
            Name = name;
        }

        public int UniqueID { get; }
        public int ID { get; }
        public string Name { get; }
    }

    public sealed class ResourceFinding
    {
        public ResourceFinding( int uniqueId, string name )
        {
            UniqueID = uniqueId;
            Name = name;
        }

        public int UniqueID { get; }
        public string Name { get; }
    }

    public sealed class DuplicateTaskNameGroup
    {
        public DuplicateTaskNameGroup( string normalizedName, string displayName, IList<TaskFinding> tasks )
        {
            NormalizedName = normalizedName;
            DisplayName = displayName;
            // The tasks are copied into a new list, so later changes to the caller's list do not
            // show up in the group.
            Tasks = new List<TaskFinding>( tasks );
        }

        public string NormalizedName { get; }
        public string DisplayName { get; }
        public IReadOnlyList<TaskFinding> Tasks { get; }
    }

    public sealed class ProjectHealthAnalyzer
    {
        /// <summary>
        /// This count is in working days. AddLongDurationTaskFindings turns it into the project's
        /// own duration value through MPPDuration.
        /// </summary>
        private const int TwoWeeksInWorkingDays = 10;

        /// <summary>
        /// project must not be null. A missing ProjectHeader gives an empty ProjectName. The scans
        /// do not read each other's output, so their order only sets the order in which the lists
        /// are filled.
        /// </summary>
        public ProjectHealthCheckResult Analyze( MPPFile project )
        {
            var result = new ProjectHealthCheckResult
            {
                ProjectName = project.ProjectHeader == null ? string.Empty : project.ProjectHeader.ProjectTab
            };

            this.AddLateTaskFindings( project, result );
            this.AddOverallocatedResourceFindings( project, result );
            this.AddLongDurationTaskFindings( project, result );
            this.AddUnassignedTaskFindings( project, result );
            this.AddDuplicateTaskNameFindings( project, result );

            return result;
        }

        private void AddLateTaskFindings( MPPFile project, ProjectHealthCheckResult result )
        {
            // GetAllTasks may yield the same task more than once. Set.Add returns false on a
            // repeat, so each unique ID is reported at most once.
            var seenUniqueIds = new HashSet<int>();

            foreach ( Task task in project.GetAllTasks() )
            {
                if ( !IsEligibleTask( task ) ||
                     task.Status == null ||
                     task.Status.StatusType != MPPStatusTypeEnum.LATE )
                {
                    continue;
                }

                if ( !seenUniqueIds.Add( task.UniqueID ) )
                {
                    continue;
                }

                TaskFinding finding = CreateTaskFinding( task );
                result.LateTasks.Add( finding );

                // A null Critical or Milestone flag counts as false. The same finding instance
                // goes into the sub-list, so the sub-lists stay subsets of LateTasks.
                if ( task.Critical != null && task.Critical.Bool )
                {
                    result.LateCriticalTasks.Add( finding );
                }

                if ( task.Milestone != null && task.Milestone.Bool )
                {
                    result.LateMilestones.Add( finding );
                }
            }
        }

        private void AddOverallocatedResourceFindings( MPPFile project, ProjectHealthCheckResult result )
        {
            var seenUniqueIds = new HashSet<int>();

            foreach ( Resource resource in project.GetAllResources() )
            {
                // Null is tested here because IsEligibleResource reads resource.Name without a
                // null check of its own.
                if ( resource == null ||
                     !IsEligibleResource( resource ) ||
                     resource.Overallocated == null ||
                     !resource.Overallocated.Bool )
                {
                    continue;
                }

                if ( !seenUniqueIds.Add( resource.UniqueID ) )
                {
                    continue;
                }

                result.OverallocatedResources.Add( new ResourceFinding( resource.UniqueID, resource.Name ) );
            }
        }

        private void AddLongDurationTaskFindings( MPPFile project, ProjectHealthCheckResult result )
        {
            // The threshold is built through MPPDuration with this project, so the comparison uses
            // the same MppValue scale as task.Duration.
            double durationThreshold = new MPPDuration( project, TwoWeeksInWorkingDays, TimeUnitsEnum.DAYS ).MppValue;
            var seenUniqueIds = new HashSet<int>();

            foreach ( Task task in project.GetAllTasks() )
            {
                // The test is strictly greater than. A task of exactly ten working days is not
                // reported, but one of even slightly more is.
                if ( !IsEligibleTask( task ) ||
                     task.Duration == null ||
                     task.Duration.MppValue <= durationThreshold )
                {
                    continue;
                }

                if ( !seenUniqueIds.Add( task.UniqueID ) )
                {
                    continue;
                }

                result.LongDurationTasks.Add( CreateTaskFinding( task ) );
            }
        }

        private void AddUnassignedTaskFindings( MPPFile project, ProjectHealthCheckResult result )
        {
            // Only assignments that link both a task and a resource count. An assignment with a
            // null Resource leaves its task eligible for the unassigned list.
            var assignedTaskUniqueIds = new HashSet<int>(
                project.GetAllAssignments()
                    .Where( assignment => assignment != null && assignment.Task != null && assignment.Resource != null )
                    .Select( assignment => assignment.Task.UniqueID ) );

            var seenUniqueIds = new HashSet<int>();

            // Tasks from GetAllUnassignedTasks are checked again against real assignments. A task
            // that still has an assignment with a resource is dropped, and the short-circuit order
            // means seenUniqueIds only records tasks that passed the first two tests.
            foreach ( Task task in project.GetAllUnassignedTasks() )
            {
                if ( !IsEligibleTask( task ) ||
                     assignedTaskUniqueIds.Contains( task.UniqueID ) ||
                     !seenUniqueIds.Add( task.UniqueID ) )
                {
                    continue;
                }

                result.UnassignedTasks.Add( CreateTaskFinding( task ) );
            }
        }

        private void AddDuplicateTaskNameFindings( MPPFile project, ProjectHealthCheckResult result )
        {
            // Keys compare ordinal and case-insensitive, so "Design" and "DESIGN" fall into one
            // group.
            var tasksByName = new Dictionary<string, List<TaskFinding>>( StringComparer.OrdinalIgnoreCase );

      ArrayList tasks = project.GetAllTasks();
      if ( tasks.Count < 1 ) { return; }

      foreach ( Task task in tasks )
            {
                if ( !IsEligibleTask( task ) )
                {
                    continue;
                }

                // The name is trimmed before lookup, so " Design " and "design" share a key.
                string normalizedName = task.Name.Trim();
                if ( normalizedName.Length == 0 )
                {
                    continue;
                }

                if ( !tasksByName.TryGetValue( normalizedName, out List<TaskFinding> tasksWithName ) )
                {
                    tasksWithName = new List<TaskFinding>();
                    tasksByName.Add( normalizedName, tasksWithName );
                }

                // A linear scan of the group keeps a task that appears twice in GetAllTasks from
                // being counted as its own duplicate.
                if ( tasksWithName.All( finding => finding.UniqueID != task.UniqueID ) )
                {
                    tasksWithName.Add( CreateTaskFinding( task ) );
                }
            }

            foreach ( KeyValuePair<string, List<TaskFinding>> tasksWithName in tasksByName )
            {
                // Only names held by two or more distinct tasks become a group. DisplayName takes
                // the trimmed name of the first task met, so its casing follows task order.
                if ( tasksWithName.Value.Count < 2 )
                {
                    continue;
                }

                result.DuplicateTaskNameGroups.Add(
                    new DuplicateTaskNameGroup( tasksWithName.Key, tasksWithName.Value[0].Name, tasksWithName.Value ) );
            }
        }

        /// <summary>
        /// A task is eligible when it is not null, has a non-zero UniqueID and a non-blank name, is
        /// active, and is not a summary. A null Active flag counts as active and a null Summary
        /// flag counts as not summary.
        /// </summary>
        private static bool IsEligibleTask( Task task )
        {
            return task != null &&
                   task.UniqueID != 0 &&
                   !string.IsNullOrWhiteSpace( task.Name ) &&
                   ( task.Active == null || task.Active.Bool ) &&
                   ( task.Summary == null || !task.Summary.Bool );
        }

        /// <summary>
        /// The name is trimmed, with null treated as empty. A resource is skipped when its UniqueID
        /// is 0, when its name is blank, or when the name contains "&lt;New Resource" in any letter
        /// case.
        /// </summary>
        private static bool IsEligibleResource( Resource resource )
        {
            string resourceName = resource.Name == null ? string.Empty : resource.Name.Trim();

            return resource.UniqueID != 0 &&
                   resourceName.Length > 0 &&
                   resourceName.IndexOf( "<New Resource", StringComparison.OrdinalIgnoreCase ) < 0;
        }

        /// <summary>
        /// A null name becomes an empty string, and all other names are trimmed.
        /// </summary>
        private static TaskFinding CreateTaskFinding( Task task )
        {
            return new TaskFinding( task.UniqueID, task.ID, task.Name == null ? string.Empty : task.Name.Trim() );
        }
    }
}
