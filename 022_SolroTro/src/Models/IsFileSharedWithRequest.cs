/*
 * Request body asking about a file id and a target email, with the caller's email and token.
 */
using SolroTro.Models;

namespace SolroTro.Models
{
	public class IsFileSharedWithRequest
	{
        public string Email { get; set; }

        public string Token { get; set; }

		public string FileId { get; set; }

		public string ToEmail { get; set; }
	}
}
