/*
 * Links a task to a resource by their unique ids, with units kept as a string, a decimal cost and
 * an optional calendar id.
 */
using System;

namespace CollaborationService.Shared.Models
{
    public class ResourceAssignmentModel
    {
        public int AssignmentUniqueID { set; get; }
        public int TaskUniqueId { set; get; }
        public int ResourceUniqueId { set; get; }
        public string Units { set; get; }
        public Decimal Cost { set; get; }
        public int? CalendarId { set; get; }
    }
}
