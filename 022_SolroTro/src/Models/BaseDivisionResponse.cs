/*
 * Base for division replies: a list of error kinds that starts empty rather than null, so callers
 * can read Count without a null check.
 */
using System.Collections.Generic;

namespace SolroTro.Models
{
    public class BaseDivisionResponse
    {
        public enum ErrorTypes
        {
            Unauthorized,
            DivisionNameFormat,
            NotMemberOfATeam,
            DivisionNameAlreadyUsed,
            OtherErrors,
        }

        public List<ErrorTypes> Errors { get; set; } = new List<ErrorTypes>();
    }
}
