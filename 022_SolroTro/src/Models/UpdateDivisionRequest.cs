/*
 * Division request with a division id and a new name, as public fields.
 */
namespace SolroTro.Models
{
    public class UpdateDivisionRequest : BaseDivisionRequest
    {
        public int DivisionId;
        public string DivisionName;
    }
}
