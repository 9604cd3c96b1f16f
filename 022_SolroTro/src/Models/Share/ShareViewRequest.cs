/*
 * Property bag for a share request: caller Email and Token plus recipients, message, project,
 * file, view details and AppCode, all strings.
 */
namespace SolroTro.Models.Share
{
    public class ShareViewRequest
    {
        public string Email {get; set;}
        public string Token {get; set;}
        public string ToEmails {get; set;}
        public string Message {get; set;}
        public string ProjectName {get; set;}
        public string FileId {set; get;}
        public string ViewType {set; get;}
        public string ViewName {set; get;}
        public string AppCode { get; set; }
    }
}
