/*
 * Two folder-creation outcomes; Ok, listed first, is the default value.
 */
namespace UPSWebSite.Api.Models
{
    public enum CreateDrive365FolderStatus
    {
        Ok,
        Error
    }
}
