/*
 * Describes one resource by unique id, with name, email, resource type, an IsNull flag, optional
 * max units and calendar id, and a material label.
 */
using ValdeTra.Mpp;

namespace CollaborationService.Shared.Models
{
    public class ResourceModel
    {
        public int UniqueId { set; get; }
        public string Name { set; get; }
        public string EmailAddress { set; get; }
        public bool IsNull { set; get; }
        public MPPResourceTypeEnum MppResourceTypeEnum { set; get; }
        public decimal? MaxUnits { set; get; }
        public int? CalendarId { set; get; }
        public string MaterialLabel { get; set; }
    }
}
