/*
 * Reply with a status and message. Drive365FolderId is a public field, which Json.NET fills just
 * like the properties.
 */
namespace UPSWebSite.Api.Models
{
    public class CreateDrive365FolderResponse
    {
        public CreateDrive365FolderStatus Status { get; set; }
        public string Message { get; set; }
        public string Drive365FolderId;
    }
}
