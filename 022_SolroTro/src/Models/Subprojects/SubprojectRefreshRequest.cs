using System;
using System.Collections.Generic;

namespace SolroTro.src.Models.Subprojects
{
    /// <summary>
    /// Asks which of the cloud subprojects changed after LastUpdateRequestTime.
    /// </summary>
    public class SubprojectRefreshRequest
    {
        public string Email { get; set; }
        public string Token { get; set; }
        public DateTime LastUpdateRequestTime { get; set; }
        public List<string> SubprojectGuids { get; set; }
    }
}
