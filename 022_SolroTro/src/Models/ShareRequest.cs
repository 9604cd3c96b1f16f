/*
 * Carries one sharing request as plain settable strings; nothing here validates, decodes or sets
 * defaults, so any of them may be null.
 */
namespace SolroTro.Models
{
    public class ShareRequest
    {
        public string Email { get; set; }
        public string Token { get; set; }
        public string ShareAs { get; set; }
        public string Base64FileContent { get; set; }
        /// <summary>
        /// Held as one string; nothing here splits it into separate addresses.
        /// </summary>
        public string ToEmails { get; set; }
        public string ProjectName { get; set; }
        public string ProjectLink { get; set; }
        public string Message { get; set; }
    }
}
