/*
 * Converts a resource into a record with its type, rates and two figures derived by scanning the
 * file's tasks: whether any late task is assigned to it, and how many hours of overallocated work
 * it carries. The two scans identify the resource differently, the late check by ID and the hours
 * by name. Costs appear both as decimals and as current-culture currency strings.
 */
using System.Linq;
using ValdeTra.Mpp;

namespace Velvario.Graph.Mpp.Models;

public sealed class ResourceModel
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Email { get; set; }
    public decimal Cost { get; set; }
    public decimal StandardRate { get; set; }
    public string CostString { get; set; }
    public string StandardRateString { get; set; }
    public bool HasLateTasks { get; set; }
    public ResourceTypes ResourceType { get; set; }
    public bool IsOverallocated { get; set; }
    public bool IsWorkResource { get; set; }
    public bool IsCostResource { get; set; }
    public bool IsMaterialResource { get; set; }
    public decimal OverallocationHours { get; set; }
    
    /// <summary>
    /// COST and MATERIAL map to their own types, and every other MPP type becomes Work, so
    /// ResourceType can say Work while IsWorkResource is false.
    /// </summary>
    private static ResourceTypes GetResourceTypeFromMppType(MPPResourceTypeEnum mppResourceType)
    {
        switch (mppResourceType)
        {
            case MPPResourceTypeEnum.COST:
                return ResourceTypes.Cost;
            case MPPResourceTypeEnum.MATERIAL:
                return ResourceTypes.Material;
            default:
                return ResourceTypes.Work;
        }
    }
    
    public static ResourceModel FromMpp(MPPFile file, Resource mppResource)
    {
        var resourceModel = new ResourceModel()
        {
            Id = mppResource.ID,
            Name = ProjectModel.GetCorrectItemName( mppResource.Name),
            Email = mppResource.EmailAddress,
            ResourceType = GetResourceTypeFromMppType(mppResource.Type.ResourceType),
            IsOverallocated = mppResource.Overallocated,
            HasLateTasks = HasLateTasksAssigned(file, mppResource.ID),
            IsWorkResource = mppResource.Type.ResourceType == MPPResourceTypeEnum.WORK,
            IsCostResource = mppResource.Type.ResourceType == MPPResourceTypeEnum.COST,
            IsMaterialResource = mppResource.Type.ResourceType == MPPResourceTypeEnum.MATERIAL,
            Cost = mppResource.Cost.Cost,
            StandardRate = mppResource.StandardRate.Cost,
            CostString = mppResource.Cost.Cost.ToString("C", System.Globalization.CultureInfo.CurrentCulture),
            StandardRateString = mppResource.StandardRate.Cost.ToString("C", System.Globalization.CultureInfo.CurrentCulture),
            OverallocationHours = GetOverallocationHours(file, mppResource.Name)
        };
        
        return resourceModel;
    }
    
    /// <summary>
    /// Returns true at the first Task that is not null, not a summary, has LATE status and has an
    /// assignment with a matching ResourceID. An empty task list returns false.
    /// </summary>
    private static bool HasLateTasksAssigned(MPPFile file, int resourceID)
    {
        if (file.AllTasks.Count < 1)
        {
            return false;
        }
        foreach (var item in file.AllTasks)
        {
            if (!(item is Task task))
                continue;

            if (task.IsNull || task.Summary.Bool)
                continue;

            if (task.Status.StatusType != MPPStatusTypeEnum.LATE)
                continue;

            var assign =
                task.ResourceAssignments.OfType<ResourceAssignment>().Any(ra => ra.ResourceID == resourceID);

            if (assign)
                return true;
        }

        return false;
    }
    
    /// <summary>
    /// Sums work hours over non-summary, overallocated tasks that have an assignment to a resource
    /// of exactly this name, compared on the raw name rather than the cleaned one.
    /// </summary>
    public static decimal GetOverallocationHours(MPPFile file, string resourceName)
    {
        // Each task's hours are truncated to int before summing, so tasks of 7.5 and 2.5 hours
        // give 9, not 10; the first GetAllTasks entry is skipped, as in ProjectModel.
        int output =
            file.GetAllTasks().Skip(1).Cast<Task>().Where(t =>
                t != null && t.Summary == false && t.IsNull == false && t.ResourceAssignments != null
                && t.Overallocated.Bool &&
                t.ResourceAssignments.Any(ra => ra != null &&
                                                (ra as ResourceAssignment) != null &&
                                                (ra as ResourceAssignment).Resource != null &&
                                                (ra as ResourceAssignment).Resource.Name == resourceName))
                .Sum(t => (int)TaskModel.GetTaskWorkInHours(t));

        return (decimal)output;
    }
}
