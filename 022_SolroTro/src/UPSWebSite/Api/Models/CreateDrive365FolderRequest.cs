/*
 * Body posted by CreateAndAssignDrive365OrganizationFolder: email, token and organization id.
 */
namespace UPSWebSite.Api.Models
{
    public class CreateDrive365FolderRequest
    {
        public string Email { get; set; }
        public string Token { get; set; }
        public int OrganizationID { get; set; }
    }
}
