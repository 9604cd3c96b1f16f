/*
 * Combines one project's metadata with its task, resource and assignment sequences; because these
 * are IEnumerable, a lazy query assigned here runs again on each enumeration.
 */
using ValdeTra.support;
using System.Collections.Generic;

namespace CollaborationService.Shared.Models
{
    public class ProjectModel
    {
        public ProjectMetaDataModel ProjectMetaDataModel { set; get; }
        public IEnumerable<TaskModel> TasksModel { set; get; }
        public IEnumerable<ResourceModel> ResourcesModel { set; get; }
        public IEnumerable<ResourceAssignmentModel> ResourceAssignmentsModel { set; get; }
    }
}
