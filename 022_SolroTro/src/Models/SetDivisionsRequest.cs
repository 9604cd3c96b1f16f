/*
 * Division request giving one user's email and the list of division ids for that user.
 */
using System.Collections.Generic;
using static SolroTro.Models.BaseDivisionResponse;

namespace SolroTro.Models
{
    public class SetDivisionsRequest : BaseDivisionRequest
    {
        public string UserEmail { get; set; }
        public List<int> Divisions { get; set; }
    }
}
