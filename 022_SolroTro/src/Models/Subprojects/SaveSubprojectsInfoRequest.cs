using System.Collections.Generic;

namespace SolroTro.src.Models.Subprojects
{
    /// <summary>
    /// The cloud subprojects a master project, saved to the cloud, holds.
    /// </summary>
    public class SaveSubprojectsInfoRequest
    {
        public string Email { get; set; }
        public string Token { get; set; }
        public string MasterProjectGuid { get; set; }
        public List<string> SubprojectGuids { get; set; }
    }
}
