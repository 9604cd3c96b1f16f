/*
 * Carries the two identifiers deserialized from a share link's JSON payload.
 */
namespace SolroTro.src.Models.Share
{
    public class ShareProtocolDataModel
    {
        public string FileId { get; set; }
        public string ExternalId { get; set; }
    }
}
