/*
 * Holds project-level dates and undo and redo availability flags; unset DateTime values stay at
 * DateTime.MinValue.
 */
using System;

namespace CollaborationService.Shared.Models
{
    public class ProjectMetaDataModel
    {
        public DateTime EarliestStart { get; set; }
        public DateTime ProjectHeaderFinishDate { get; set; }
        public bool CanUndo { set; get; }
        public bool CanRedo { set; get; }
    }
}
