/*
 * Division reply with nothing beyond the inherited error list.
 */
namespace SolroTro.Models
{
    public class RemoveDivisionResponse : BaseDivisionResponse
    {
    }
}
