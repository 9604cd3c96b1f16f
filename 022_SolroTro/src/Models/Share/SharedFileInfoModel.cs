/*
 * Same three fields as GetSharedFileInfoResponse: to, from, file id.
 */
namespace SolroTro.src.Models.Share
{
    public class SharedFileInfoModel
    {
        public string ToEmail { get; set; }
        public string FromEmail { get; set; }
        public string Drive365FileId { get; set; }
    }
}
