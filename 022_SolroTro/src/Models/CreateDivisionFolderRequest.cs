/*
 * Request body naming a division by id, with the caller's email and token.
 */
namespace SolroTro.Models
{
    public class CreateDivisionFolderRequest
    {
        public string Email { get; set; }
        public string Token { get; set; }
        public int DivisionId { get; set; }
    }
}
