/*
 * Division request that adds the name for a new division.
 */
namespace SolroTro.Models
{
    public class CreateDivisionRequest : BaseDivisionRequest
    {
        public string Name { get; set; }
    }
}
