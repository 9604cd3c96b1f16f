/*
 * Division reply listing DivisionInformation entries; the array has no default and can be null.
 */
namespace SolroTro.Models
{
    public class GetDivisionsForTeamResponse : BaseDivisionResponse
    {
        public DivisionInformation[] Divisions { get; set; }
    }
}
