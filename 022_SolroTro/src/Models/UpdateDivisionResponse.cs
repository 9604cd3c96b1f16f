/*
 * Division reply returning the division name besides the error list.
 */
namespace SolroTro.Models
{
    public class UpdateDivisionResponse : BaseDivisionResponse
    {
        public string DivisionName { get; set; }
    }
}
