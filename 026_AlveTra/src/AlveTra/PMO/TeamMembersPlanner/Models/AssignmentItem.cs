/*
 * Holds one assignment bar of the team members planner: the scheduling assignment it shows, its
 * row and the rectangle it was last drawn in. GetLocalTask resolves the assignment's team task and
 * project through the TeamWorkSchedule singleton. It returns the project-file task only when that
 * project is the file now open, and DrawAssignment_Selected uses this to decide whether to draw a
 * resize handle.
 */
namespace AlveTra.PMO.TeamMembersPlanner.Models
{
    using ValdeTra.Mpp;
    using Velvario.TeamScheduling;

    public class AssignmentItem
    {
        public ResourceAssignment ResourceAssignment { get; set; }
        
        public int Row { get; set; }

        
        /// <summary>
        /// Any failure along the lookup chain ends in null: a Tag that is not AssignmentInfo or a
        /// null lookup result throws inside the try, and the empty catch swallows it.
        /// </summary>
        public Task GetLocalTask()
        {
            try
            {
                var assignmentInfo = ResourceAssignment.Tag as Velvario.TeamScheduling.API.Models.AssignmentInfo; 
                var taskInfo = Velvario.TeamScheduling.TeamWorkSchedule.Instance.GetTaskById(assignmentInfo.TeamTaskId);
                var projectInfo = TeamWorkSchedule.Instance.GetProjectById(taskInfo.TeamProjectId);
            
                var currentDrive365FileId = Velvario.TeamScheduling.TeamSchedulingAppInterop.GetDrive365FileId();
                // The project counts as local when its GUID equals the open file's id or is the
                // literal marker "local-file".
                bool isLocal = currentDrive365FileId == projectInfo.GUID || projectInfo.GUID == "local-file";
                if (isLocal)
                {
                    var project = Velvario.TeamScheduling.TeamSchedulingAppInterop.GetProjectFile();
                    var task = project.getTaskByUniqueID(taskInfo.TaskUniqueId);
                    return task;
                }
            }
            catch (System.Exception)
            {}

            return null;
        }

        /// <summary>
        /// The clone shares the same ResourceAssignment but gets its own DrawingInfo copy, so
        /// moving the clone's rectangle during a drag leaves the original's untouched; DrawingInfo
        /// must already be set.
        /// </summary>
        public AssignmentItem Clone()
        {
            return new AssignmentItem
            {
                ResourceAssignment = ResourceAssignment,
                Row = Row,
                DrawingInfo = DrawingInfo.Clone()
            };
        }
        
        /// <summary>
        /// Null until a renderer lays the bar out and assigns a fresh rectangle.
        /// </summary>
        public DrawingInfo DrawingInfo { get; set; } = null;
    }
}
