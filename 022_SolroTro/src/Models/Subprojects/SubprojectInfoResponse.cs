/*
 * One item of GetSubprojectsInfo's reply: a subproject and its master.
 */
namespace SolroTro.src.Models.Subprojects
{
    public class SubprojectInfoResponse
    {
        public string SubprojectGuid { get; set; }
        public string MasterProjectGuid { get; set; }
    }
}
