/*
 * Describes one user's focused cell; TaskUniqueId and EmptyRowIndex start at -1 rather than 0, and
 * InEdit starts false.
 */
namespace CollaborationService.Shared.Models
{
    public class FocusCellModel
    {
        public int UserId { set; get; }
        public int TaskUniqueId { set; get; } = -1;
        public int EmptyRowIndex { set; get; } = -1;
        public int Color { set; get; }
        public int FieldType { set; get; }
        public bool InEdit { set; get; } = false;
    }
}
