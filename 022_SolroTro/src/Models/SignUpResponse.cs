/*
 * Sign-up reply with email, token and an error list that starts empty.
 */
using System.Collections.Generic;

namespace SolroTro.Models
{
    public class SignUpResponse
    {
        public string Email { get; set; }
        public string Token { get; set; }
        public List<string> Errors { get; set; } = new List<string>();
    }
}
