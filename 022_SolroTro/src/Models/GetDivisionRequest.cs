/*
 * Division request that names one division by its integer id.
 */
namespace SolroTro.Models
{
    public class GetDivisionRequest : BaseDivisionRequest
    {
        public int DivisionId { get; set; }
    }
}
