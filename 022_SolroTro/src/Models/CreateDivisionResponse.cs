/*
 * Division reply with the new division's id, name and folder id.
 */
namespace SolroTro.Models
{
    public class CreateDivisionResponse : BaseDivisionResponse
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string FolderId { get; set; }
    }
}
