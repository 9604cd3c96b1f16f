/*
 * Division reply adding nothing to the inherited error list.
 */
using SolroTro.Models.Share;
using static SolroTro.Models.BaseDivisionResponse;

namespace  SolroTro.Models
{
    public class SetDivisionsResponse : BaseDivisionResponse
    {
    }
}
