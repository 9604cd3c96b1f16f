/*
 * Serialized as the JSON body by MasterSubprojectsClient.GetSubprojectsInfo; its property names
 * become the JSON keys.
 */
using System.Collections.Generic;

namespace SolroTro.src.Models.Subprojects
{
    public class GetSubprojectsInfoRequest
    {
        public string Email { get; set; }
        public string Token { get; set; }
        public List<string> SubprojectGuids { get; set; }
    }
}
