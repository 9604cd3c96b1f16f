/*
 * Division request naming a division by id and what to do with its files.
 */
namespace SolroTro.Models
{
    public class RemoveDivisionRequest : BaseDivisionRequest
    {
        /// <summary>
        /// Members start at 1, so an unset FilesAction holds 0, which matches none of them; NotSet
        /// is 3, not the default.
        /// </summary>
        public enum FilesActions
        {
            MoveToRoot = 1,
            DeleteAll = 2,
            NotSet = 3
        }

        public int DivisionId { get; set; }
        public FilesActions FilesAction { get; set; }
    }
}
