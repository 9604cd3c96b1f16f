/*
 * Reply pairing a division id with the string id of its folder.
 */
namespace SolroTro.Models
{
    public class CreateDivisionFolderResponse
    {
        public int DivisionId { get; set; }
        public string FolderId { get; set; }
    }
}
