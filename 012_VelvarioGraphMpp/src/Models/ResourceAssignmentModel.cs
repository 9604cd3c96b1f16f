/*
 * Converts one resource assignment into a record holding a full resource model plus the task's ID,
 * trimmed name, dates, work span and overallocation flag.
 */
using System;
using ValdeTra.Mpp;

namespace Velvario.Graph.Mpp.Models;

public class ResourceAssignmentModel
{
    public ResourceModel Resource { get; set; }
    public int TaskId { get; set; }
    public string TaskName { get; set; }
    public DateTime Start { get; set; }
    public DateTime Finish { get; set; }
    public TimeSpan Work { get; set; }
    public bool IsOverallocated { get; set; }

    public static ResourceAssignmentModel FromMpp(MPPFile file,ResourceAssignment mppResourceAssignment)
    {
        // Building the nested ResourceModel scans all tasks of the file, so converting many
        // assignments repeats that scan for each one.
        var resourceAssignmentModel = new ResourceAssignmentModel()
        {
            Resource = ResourceModel.FromMpp(file, mppResourceAssignment.Resource),
            TaskId = mppResourceAssignment.Task.ID,
            TaskName = mppResourceAssignment.Task.Name.Trim(),
            Start = mppResourceAssignment.Start,
            Finish = mppResourceAssignment.Finish,
            Work = mppResourceAssignment.Work.Span(),
            IsOverallocated = mppResourceAssignment.Overallocated,
        };

        return resourceAssignmentModel;
    }
}
