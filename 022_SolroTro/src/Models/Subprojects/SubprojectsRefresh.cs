/*
 * One item of ShouldRefreshSubprojects' reply: a subproject and its refresh flag.
 */
namespace SolroTro.src.Models.Subprojects
{
    public class SubprojectsRefresh
    {
        public string SubprojectGuid { get; set; }
        public bool ShouldBeRefreshed { get; set; }
    }
}
