using System;

namespace Velvario.TeamScheduling.API.Models
{
    /// <summary>
    /// Represents team scheduling project information.
    /// </summary>
    public class ProjectInfo
    {
        /// <summary>
        /// Service provided id : MPP365 PROJECT_ID or GT generated id (if project not uploaded yet).
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Service provided unique id by MPP365 (for the service only) : Drive365 FileGUID.
        /// </summary>
        public string GUID { get; set; }

        /// <summary>
        /// Project name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Last update date - Service provided : PROJECT_FILES.UpdatedAt.
        /// </summary>
        public DateTime UpdatedAt { get; set; }

        /// <summary>
        /// User provided api version - no idea why we need this...
        /// </summary>
        public int APIVersion { get; set; }

        /// <summary>
        /// Is project password protected? Ignored if false.
        /// </summary>
        public bool IsPasswordProtected { get; set; }

        // set by gt : tasks
        public TaskInfo[] Tasks { get; set; }

        // set by gt : queried assignments
        public AssignmentInfo[] Assignments { get; set; }

        /// <summary>
        /// Sets team project id.
        /// </summary>
        public static void SetProjectId(ProjectInfo project, int projectId)
        {
            // update project
            project.Id = projectId;

            // update tasks
            foreach (var task in project.Tasks)
            {
                // Tasks and assignments must be non-null here; ExtractProjectMetadata always sets
                // both.
                task.TeamProjectId = projectId;

                // update assignments
                var taskId = int.MinValue | ((projectId << 16) & 0x7fff0000) | (task.Id & 0x0000ffff);

                foreach (var assignment in project.Assignments)
                {
                    if (assignment.TeamTaskId == task.Id)
                    {
                        // Links are matched by the old id before the task takes its new one, so
                        // the order here matters.
                        assignment.TeamTaskId = taskId;
                    }
                }

                task.Id = taskId;
            }
        }
    }
}
