/*
 * Carries just an Email and Token pair; plain data, no logic.
 */
namespace SolroTro.src.Models
{
    public class WhyUpgradeSignInRequest
    {
        public string Email {get; set;}
        public string Token {get; set;}
    }
}
