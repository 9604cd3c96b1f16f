/*
 * Bundles a selection matrix, an ordered task id list, collapsed task ids and per-column field
 * types into one settable object.
 */
using ValdeTra;
using System.Collections.Generic;

namespace CollaborationService.Shared.Models
{
    public class CollaborationViewModel
    {
        public SharedBitMatrix Selection { set; get; }
        public List<int> TaskUniqueIdList { set; get; }
        /// <summary>
        /// A HashSet, so adding the same id twice keeps one entry.
        /// </summary>
        public HashSet<int> CollapsedTasksUniqueIds { set; get; }
        public int[] ColumnsFieldType { set; get; }
    }
}
