/*
 * Shared file's to and from emails, plus the file's id.
 */
namespace SolroTro.Models
{
    public class GetSharedFileInfoResponse
    {
        public string ToEmail { get; set; }
        public string FromEmail { get; set; }
        public string Drive365FileId { get; set; }
    }
}
