/*
 * Email and password credentials; unlike most requests here, no token.
 */
namespace SolroTro.Models
{
    public class SignInRequest
    {
        public string Email { get; set; }
        public string Password { get; set; }
    }
}
