using System;
using System.Collections.Generic;
using System.Linq;

using ValdeTra.Mpp;
using Velvario.TeamScheduling.API.Models;

namespace Velvario.TeamScheduling.Metadata
{
    /// <summary>
    /// Extracts team scheduling metadata from a project file.
    /// </summary>
    public class ProjectFileProcessor
    {
        /// <summary>
        /// Extracts team scheduling metadata from an MPP file.
        /// </summary>
        public static ProjectInfo ExtractProjectMetadata(MPPFile projectFile, string[] teamMembersEmail, string drive365FileId)
        {
            if (projectFile == null)
                throw new ArgumentNullException(nameof(projectFile));

            if (teamMembersEmail == null)
                throw new ArgumentNullException(nameof(teamMembersEmail));

            // Id -1 stays until SetProjectId is called; until then task TeamProjectId is -1 as
            // well.
            var project = new ProjectInfo
            {
                // not yet synced?
                Id = -1,

                GUID = drive365FileId,

                Name = projectFile.ProjectHeader.ProjectTab,

                // manually provide an updated at since we're using GTMPP
                UpdatedAt = DateTime.UtcNow,

                // current code version
                APIVersion = 2,

                // GTMPP must be provided by GTPCL, even if the current password is incorrect
                IsPasswordProtected = false
            };

            // MPP365 tab information is ok
            if (string.IsNullOrEmpty(project.Name))
                project.Name = projectFile.ProjectTask.Name;

            var tasks = new List<TaskInfo>();
            var assignments = new List<AssignmentInfo>();

            // skip some stuff in the calculations
            var minimumDate = DateTime.UtcNow.Date.AddMonths(-3);

            var assignedTeamMembers = GetAssignedTeamMembers(projectFile, teamMembersEmail);

            // process assignments
            foreach (var assignment in assignedTeamMembers)
            {
                var task = assignment.Task;

                if (task == null)
                    continue;

                // One TaskInfo per task unique id, even when several team members share the task.
                var teamTask = tasks.FirstOrDefault(c => c.TaskUniqueId == task.UniqueID);

                // create team task if it does not exist
                if (teamTask == null)
                {
                    // important: create fake but unique id, IT MUST NOT USE .NET GetHashCode(),
                    // it is different on each application execution
                    teamTask = new TaskInfo
                    {
                        Id = (tasks.Count + 1)*-1,
                        TaskUniqueId = task.UniqueID,
                        Name = task.Name,
                        PercentComplete = (double)task.PercentComplete.Percent/100.0,
                        TeamProjectId = project.Id,
                        HasAssignments = false, // see below
                        FinishDate = (DateTime)task.Finish
                    };

                    tasks.Add(teamTask);
                }

                // add new assignment
                var newAssignment = new AssignmentInfo
                {
                    Id = (assignments.Count + 1) * -1,
                    Email = assignment.Resource.EmailAddress.ToLower(),
                    TeamTaskId = teamTask.Id,
                    StartDate = assignment.Start.Date,
                    FinishDate = assignment.Finish.Date,
                    Peak = (double)assignment.AssignmentPeakUnits,

                    IsPast = 0,

                    // preset and ignore
                    SkipTeamScheduling = false
                };

                if (assignment.Start.Date < minimumDate)
                    newAssignment.SkipTeamScheduling = true;

                // Any one of the three rules flags the assignment; HasAssignments stays false when
                // every assignment of the task is flagged.
                if (!task.IsActive)
                    newAssignment.SkipTeamScheduling = true;

                if (task.PercentComplete.IsCompleted)
                    newAssignment.SkipTeamScheduling = true;

                // hint that there are actual assignments in task
                if (!newAssignment.SkipTeamScheduling)
                    teamTask.HasAssignments = true;

                // add
                assignments.Add(newAssignment);
            }

            project.Tasks = tasks.ToArray();
            project.Assignments = assignments.ToArray();

            return project;
        }

        /// <summary>
        /// Returns team member assignments.
        /// </summary>
        static ResourceAssignment[] GetAssignedTeamMembers(MPPFile projectFile, string[] teamMembersEmail)
        {
            // retrive assignments for team members
            var allAssignments = projectFile.GetAllAssignments();

            // Assignments whose ParentFile is null are excluded as well. The email match
            // lower-cases only the assignment side, so the list passed in must already be lower
            // case.
            return allAssignments.Where(ra =>
            {
                // ignore sub projects
                if ((ra.ParentFile?.IsSubProject ?? true) == false)
                {
                    // if there is no resource, skip whait
                    if (!string.IsNullOrEmpty(ra.Resource?.EmailAddress))
                    {
                        return teamMembersEmail.Contains(ra.Resource.EmailAddress.ToLower());
                    }
                }

                return false;
            })
            .ToArray();
        }
    }
}
