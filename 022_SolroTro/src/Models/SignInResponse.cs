/*
 * Email and token from signing in; Errors starts as an empty list, not null.
 */
using System.Collections.Generic;

namespace SolroTro.Models
{
    public class SignInResponse
    {
        public string Email { get; set; }
        public string Token { get; set; }
        public List<string> Errors { get; set; } = new List<string>();
    }
}
