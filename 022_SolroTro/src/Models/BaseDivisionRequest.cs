/*
 * Email, token and app secret, common to the division requests that derive from it.
 */
namespace SolroTro.Models
{
    public class BaseDivisionRequest
    {
        public string Email { get; set; }
        public string Token { get; set; }
        public string AppSecret { get; set; }
    }
}
