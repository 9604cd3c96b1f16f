/*
 * Request body sending a project to recipients: Base64 file content, a ShareAs format, project
 * name and link, a message and an app code, with the caller's email and token.
 */
namespace SolroTro.Models.Share
{
    public class ShareRequest
    {
        public string Email { get; set; }
        public string Token { get; set; }
        public string ShareAs { get; set; }
        public string Base64FileContent { get; set; }
        public string ToEmails { get; set; }
        public string ProjectName { get; set; }
        public string ProjectLink { get; set; }
        public string Message { get; set; }
        public string AppCode { get; set; }
    }
}
