/*
 * Pairs a task unique id with a list of extra field type and value entries.
 */
using System.Collections.Generic;
using ValdeTra.support.SharedMPPFieldTypes;

namespace CollaborationService.Shared.Models
{
    public class TaskOtherFields
    {
        public int UniqueId { set; get; }
        public List<FieldTypeAndValue> FieldTypeAndValues { set; get; }
    }
}
